/*
 * Holds the board and the turn and applies the capture rules of the game. board is 9x9 and uses
 * cells 1 to 8: 0 is empty, 1 and 2 are each player's pieces, and 3 marks a legal move for the
 * side to play. After a piece is placed, Field calls SelectToFlip, which gathers the captured
 * cells in forFlip, writes them and passes the turn through ChangePlayer. OnChange then clears old
 * marks and recounts. It ends the game when the board is full or a side has no pieces, and
 * otherwise marks the new player's moves. In CPU mode, passing the turn to P2 also starts the
 * CPU's timed move.
 */
using UnityEngine;
using System.Collections;

public class Game : MonoBehaviour 
{
	/// <summary>
	/// Values 1 and 2 match the piece codes written into board.
	/// </summary>
	public enum Player {P1 = 1, P2 = 2}

	public Color fieldColor;

	/// <summary>
	/// Index 0 on each axis is unused, so coordinates match the one-digit cell names 1 to 8.
	/// </summary>
	public int[,] board = new int[9,9];

	public Sprite[] pieceAnim;

	public Sprite touchPoint;

	public int p1Score;
	public int p2Score;
	/// <summary>
	/// Number of cells marked 3 for that player at the last CreatePossibleMoves.
	/// </summary>
	public int p1movesLeft;
	public int p2movesLeft;
	public float flipDelayTime;

	public Player player;
	public bool pause;
	public bool canPlace = true;
	/// <summary>
	/// 0 while playing. SelectWinner sets 1 or 2 for the winner and 3 for a draw, and CPU stops
	/// moving once it is not 0.
	/// </summary>
	public int gameOver;
	public bool cpuMode;
	public int cpuLevel;
	public int firstToPlay;

	private CPU cscript;
	private UIControl uiscript;
	private Settings sscript;
	private AdsControl adsScript;


	/// <summary>
	/// Cell names ("xy") to turn over for the current placement. Only SelectToFlip clears it, while
	/// CreatePossibleMoves also appends to it during its searches.
	/// </summary>
	public ArrayList forFlip = new ArrayList();

	void Awake()
	{
		// The four starting pieces in the centre. Field.Start reads them, so they are set in
		// Awake, which runs before any Start in the scene.
		board[4,4] = 1;
		board[5,5] = 1;
		board[4,5] = 2;
		board[5,4] = 2;
		
		cscript = GameObject.Find("CPU").GetComponent<CPU>();
		uiscript =  GameObject.Find("Canvas").GetComponent<UIControl>();
		sscript = GameObject.Find("Settings").GetComponent<Settings>();
		adsScript = GameObject.Find("Ads").GetComponent<AdsControl>();

		// Settings carries the menu's choice into this scene.
		cpuMode = sscript.vsCPU;
		adsScript.RequestBanner();
	}

// Use this for initialization
	void Start () 
	{
		ResetPossibleMoves();
		CreatePossibleMoves();
		CountPieces();
		adsScript.RequestInterstitial();
		adsScript.RequestBanner();
	}

	public void OnChange()
	{
		ResetPossibleMoves();
		CountPieces();
		// Counted after ResetPossibleMoves, so cells that were marked 3 count as empty.
		int emptyFields = CountEmptyFields();

		if(emptyFields == 0)
		{
			//End
			SelectWinner();
			uiscript.ShowWinner();
		}
		else
		{
			// A side with no pieces left ends the game even with empty cells remaining.
			if(p1Score == 0 || p2Score == 0)
			{
				SelectWinner();
				uiscript.ShowWinner();
			}
			else
			{
				CreatePossibleMoves();
			}
		}
	}

	void CreatePossibleMoves()
	{
		// A cell is legal for the side to play if, in any of the eight directions, a run of the
		// other side's pieces is closed by one of its own.
		int playerForSearch = 0;
		int playerToFlip = 0;

		if(player == Player.P1)
		{
			playerForSearch = 1;
			playerToFlip = 2;
			p1movesLeft = 0;
		}
		else
		{ 
			playerForSearch = 2;
			playerToFlip = 1;
			p2movesLeft =0;
		}

		for(int tx = 1; tx < 9; tx++)
		{
			for(int ty = 1; ty < 9; ty++)
			{
				//Search
				bool possibleMove = false;
				int fieldValue = board[tx,ty];

				// Only empty or already-marked cells are tested; occupied cells are skipped.
				if(fieldValue == 0 || fieldValue == 3)
				{	
					//Jezici
					if(SearchRight(playerForSearch, playerToFlip, tx, ty))
					{
						possibleMove = true;
					}
				
					if(SearchUp(playerForSearch, playerToFlip, tx, ty))
					{
						possibleMove = true;
					}

					if(SearchLeft(playerForSearch, playerToFlip, tx, ty))
					{
						possibleMove = true;
					}

					if(SearchDown(playerForSearch, playerToFlip, tx, ty))
					{
						possibleMove = true;
					}

					if(SearchUpRight(playerForSearch, playerToFlip, tx, ty))
					{
						possibleMove = true;
					}

					if(SearchUpLeft(playerForSearch, playerToFlip, tx, ty))
					{
						possibleMove = true;
					}

					if(SearchDownRight(playerForSearch, playerToFlip, tx, ty))
					{
						possibleMove = true;
					}

					if(SearchDownLeft(playerForSearch, playerToFlip, tx, ty))
					{
						possibleMove = true;
					}

					if(possibleMove)
					{
						//Dodadi mozen potez
						board[tx,ty] = 3;

						if(playerForSearch == 1)
						{
							p1movesLeft++;
						}
						else
						{
							p2movesLeft++;
						}
					}
				}
			}
		}

		if(playerForSearch == 1)
		{
			// With no legal cell, ShowNoMoves is called; the turn is not changed here.
			if(p1movesLeft < 1)
			{
				//Nemase mozen potez
				uiscript.ShowNoMoves();
			}
		}
		else
		{
			if(p2movesLeft < 1)
			{
				//Nemase mozen potez
				uiscript.ShowNoMoves();
			}
		}
	}

	public string CPUEvaluate(int tx, int ty, int player, int playerForFlip)
	{
		return string.Empty;
	}

	/// <summary>
	/// Called after the placing side's value is written at (tx, ty). It clears forFlip, collects
	/// captures from all eight directions, then DoFlip writes them and passes the turn. From the
	/// start position, P1 placing at (3,5) finds (4,5)=2 closed by (5,5)=1, so SearchRight adds
	/// "45" and that cell becomes 1.
	/// </summary>
	public void SelectToFlip(int playerForSearch, int playerToFlip, int tx, int ty)
	{
		forFlip = new ArrayList();
		
		SearchRight(playerForSearch, playerToFlip, tx, ty);
		SearchUp(playerForSearch, playerToFlip, tx, ty);
		SearchLeft(playerForSearch, playerToFlip, tx, ty);
		SearchDown(playerForSearch, playerToFlip, tx, ty);
		SearchUpLeft(playerForSearch, playerToFlip, tx, ty);
		SearchUpRight(playerForSearch, playerToFlip, tx, ty);
		SearchDownLeft(playerForSearch, playerToFlip, tx, ty);
		SearchDownRight(playerForSearch, playerToFlip, tx, ty);

		DoFlip(playerForSearch);
	}

	/// <summary>
	/// Walks right from (tx, ty), collecting playerToFlip cells in flipList. Only if a player piece
	/// closes the run are they added to forFlip and true returned. The border, a 0 or 3 cell, or a
	/// player piece with nothing between returns false and adds nothing.
	/// </summary>
	bool SearchRight( int player, int playerToFlip, int tx, int ty )
	{
		ArrayList flipList = new ArrayList();
		bool doSearch = true;
		bool cantFlip = false;
		int fieldValue = 0;
		int count = 0;

		while(doSearch)
		{
			// Steps first, so the starting cell is not read.
			tx++;

			if(tx > 8)
			{
				doSearch = false;
				cantFlip = true;
			}
			else
			{
				fieldValue = board[tx, ty];
				
				// 3 counts as empty, so marks from the current turn do not close a run.
				if(fieldValue == 0 || fieldValue == 3)
				{
					doSearch = false;
					cantFlip = true;
				}
				
				if(fieldValue == playerToFlip)
				{
					//Seet flip
					count++;
					// Same "xy" form that DoFlip parses back.
					string fName = string.Empty;
					fName += tx.ToString();
					fName += ty.ToString();
					flipList.Add(fName);
				}
				
				if(fieldValue == player && count == 0)
				{
					//Cant flip
					doSearch = false;
					cantFlip = true;
				}
				
				if(fieldValue == player && count > 0)
				{
					//Selecieted
					doSearch = false;
				}
			}
		}

		if(!cantFlip)
		{
			AddForFlip(flipList);
			//Can place
			return true;
		}

		return false;
	}

	/// <summary>
	/// Same walk as SearchRight, stepping y up by one.
	/// </summary>
	bool SearchUp( int player, int playerToFlip, int tx, int ty )
	{
		ArrayList flipList = new ArrayList();
		bool doSearch = true;
		bool cantFlip = false;
		int fieldValue = 0;
		int count = 0;

		while(doSearch)
		{
			ty++;

			if(ty > 8)
			{
				doSearch = false;
				cantFlip = true;
			}
			else
			{
				fieldValue = board[tx, ty];

				if(fieldValue == 0 || fieldValue == 3)
				{
					doSearch = false;
					cantFlip = true;
				}

				if(fieldValue == playerToFlip)
				{
					//Seet flip
					count++;
					string fName = string.Empty;
					fName += tx.ToString();
					fName += ty.ToString();
					flipList.Add(fName);
				}

				if(fieldValue == player && count == 0)
				{
					//Cant flip
					doSearch = false;
					cantFlip = true;
				}

				if(fieldValue == player && count > 0)
				{
					//Selecieted
					doSearch = false;
				}
			}
		}
		
		if(!cantFlip)
		{
			AddForFlip(flipList);
			//Can place
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Same walk as SearchRight, stepping x down by one.
	/// </summary>
	bool SearchLeft( int player, int playerToFlip, int tx, int ty )
	{
		ArrayList flipList = new ArrayList();
		bool doSearch = true;
		bool cantFlip = false;
		int fieldValue = 0;
		int count = 0;

		while(doSearch)
		{
			tx--;

			if(tx < 1)
			{
				doSearch = false;
				cantFlip = true;
			}
			else
			{
				fieldValue = board[tx, ty];

				if(fieldValue == 0 || fieldValue == 3)
				{
					doSearch = false;
					cantFlip = true;
				}

				if(fieldValue == playerToFlip)
				{
					//Seet flip
					count++;
					string fName = string.Empty;
					fName += tx.ToString();
					fName += ty.ToString();
					flipList.Add(fName);
				}

				if(fieldValue == player && count == 0)
				{
					//Cant flip
					doSearch = false;
					cantFlip = true;
				}

				if(fieldValue == player && count > 0)
				{
					//Selecieted
					doSearch = false;
				}
			}
		}
		
		if(!cantFlip)
		{
			AddForFlip(flipList);
			//Can place
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Same walk as SearchRight, stepping y down by one.
	/// </summary>
	bool SearchDown( int player, int playerToFlip, int tx, int ty )
	{
		ArrayList flipList = new ArrayList();
		bool doSearch = true;
		bool cantFlip = false;
		int fieldValue = 0;
		int count = 0;

		while(doSearch)
		{
			ty--;

			if(ty < 1)
			{
				doSearch = false;
				cantFlip = true;
			}
			else
			{
				fieldValue = board[tx, ty];

				if(fieldValue == 0 || fieldValue == 3)
				{
					doSearch = false;
					cantFlip = true;
				}

				if(fieldValue == playerToFlip)
				{
					//Seet flip
					count++;
					string fName = string.Empty;
					fName += tx.ToString();
					fName += ty.ToString();
					flipList.Add(fName);
				}

				if(fieldValue == player && count == 0)
				{
					//Cant flip
					doSearch = false;
					cantFlip = true;
				}

				if(fieldValue == player && count > 0)
				{
					//Selecieted
					doSearch = false;
				}
			}
		}
		
		if(!cantFlip)
		{
			AddForFlip(flipList);
			//Can place
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Diagonal walk with x down and y up; it stops when either coordinate leaves 1 to 8.
	/// </summary>
	bool SearchUpLeft( int player, int playerToFlip, int tx, int ty )
	{
		ArrayList flipList = new ArrayList();
		bool doSearch = true;
		bool cantFlip = false;
		int fieldValue = 0;
		int count = 0;

		while(doSearch)
		{
			tx--;
			ty++;

			if(tx < 1 || ty > 8)
			{
				doSearch = false;
				cantFlip = true;
			}
			else
			{
				fieldValue = board[tx, ty];

				if(fieldValue == 0 || fieldValue == 3)
				{
					doSearch = false;
					cantFlip = true;
				}

				if(fieldValue == playerToFlip)
				{
					//Seet flip
					count++;
					string fName = string.Empty;
					fName += tx.ToString();
					fName += ty.ToString();
					flipList.Add(fName);
				}

				if(fieldValue == player && count == 0)
				{
					//Cant flip
					doSearch = false;
					cantFlip = true;
				}

				if(fieldValue == player && count > 0)
				{
					//Selecieted
					doSearch = false;
				}
			}
		}
		
		if(!cantFlip)
		{
			AddForFlip(flipList);
			//Can place
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Diagonal walk with both x and y up.
	/// </summary>
	bool SearchUpRight( int player, int playerToFlip, int tx, int ty )
	{
		ArrayList flipList = new ArrayList();
		bool doSearch = true;
		bool cantFlip = false;
		int fieldValue = 0;
		int count = 0;

		while(doSearch)
		{
			tx++;
			ty++;

			if(tx > 8 || ty > 8)
			{
				doSearch = false;
				cantFlip = true;
			}
			else
			{
				fieldValue = board[tx, ty];

				if(fieldValue == 0 || fieldValue == 3)
				{
					doSearch = false;
					cantFlip = true;
				}

				if(fieldValue == playerToFlip)
				{
					//Seet flip
					count++;
					string fName = string.Empty;
					fName += tx.ToString();
					fName += ty.ToString();
					flipList.Add(fName);
				}

				if(fieldValue == player && count == 0)
				{
					//Cant flip
					doSearch = false;
					cantFlip = true;
				}

				if(fieldValue == player && count > 0)
				{
					//Selecieted
					doSearch = false;
				}
			}
		}
		
		if(!cantFlip)
		{
			AddForFlip(flipList);
			//Can place
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Diagonal walk with both x and y down.
	/// </summary>
	bool SearchDownLeft( int player, int playerToFlip, int tx, int ty )
	{
		ArrayList flipList = new ArrayList();
		bool doSearch = true;
		bool cantFlip = false;
		int fieldValue = 0;
		int count = 0;

		while(doSearch)
		{
			tx--;
			ty--;

			if(tx < 1 || ty < 1)
			{
				doSearch = false;
				cantFlip = true;
			}
			else
			{
				fieldValue = board[tx, ty];

				if(fieldValue == 0 || fieldValue == 3)
				{
					doSearch = false;
					cantFlip = true;
				}

				if(fieldValue == playerToFlip)
				{
					//Seet flip
					count++;
					string fName = string.Empty;
					fName += tx.ToString();
					fName += ty.ToString();
					flipList.Add(fName);
				}

				if(fieldValue == player && count == 0)
				{
					//Cant flip
					doSearch = false;
					cantFlip = true;
				}

				if(fieldValue == player && count > 0)
				{
					//Selecieted
					doSearch = false;
				}
			}
		}
		
		if(!cantFlip)
		{
			AddForFlip(flipList);
			//Can place
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Diagonal walk with x up and y down.
	/// </summary>
	bool SearchDownRight( int player, int playerToFlip, int tx, int ty )
	{
		ArrayList flipList = new ArrayList();
		bool doSearch = true;
		bool cantFlip = false;
		int fieldValue = 0;
		int count = 0;

		while(doSearch)
		{
			tx++;
			ty--;

			if(tx > 8 || ty < 1)
			{
				doSearch = false;
				cantFlip = true;
			}
			else
			{
				fieldValue = board[tx, ty];

				if(fieldValue == 0 || fieldValue == 3)
				{
					doSearch = false;
					cantFlip = true;
				}

				if(fieldValue == playerToFlip)
				{
					//Seet flip
					count++;
					string fName = string.Empty;
					fName += tx.ToString();
					fName += ty.ToString();
					flipList.Add(fName);
				}

				if(fieldValue == player && count == 0)
				{
					//Cant flip
					doSearch = false;
					cantFlip = true;
				}

				if(fieldValue == player && count > 0)
				{
					//Selecieted
					doSearch = false;
				}
			}
		}
		
		if(!cantFlip)
		{
			AddForFlip(flipList);
			//Can place
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Appends rather than replaces, so captures from several directions add up for one placement.
	/// </summary>
	void AddForFlip(ArrayList flipList)
	{
		foreach(string s in flipList)
		{
			forFlip.Add(s);
		}
	}

	/// <summary>
	/// newPiece is the placing side, and every listed cell takes its value. Each name is parsed one
	/// character per coordinate, so names must stay two digits.
	/// </summary>
	void DoFlip(int newPiece)
	{
		foreach(string s in forFlip)
		{
			int x = int.Parse(s[0].ToString());
			int y = int.Parse(s[1].ToString());
			board[x,y] = newPiece;
		}
		CountPieces();
		ChangePlayer();
	}

	/// <summary>
	/// Passes the turn and runs OnChange for the new player. In CPU mode PlayCPUMove only starts a
	/// timer, so the CPU moves on a later frame, after this call chain returns.
	/// </summary>
	public void ChangePlayer()
	{
		if(player == Player.P1)
		{
			player = Player.P2;
			OnChange();

			if(cpuMode)
			{
				//P2 igra
				cscript.PlayCPUMove();
			}
		}
		else
		{
			player = Player.P1;
			OnChange();
		}
	}

	void CountPieces()
	{
		int p1Val = 0;
		int p2Val = 0;

		for(int tx = 1; tx < 9; tx++)
		{
			for(int ty = 1; ty < 9; ty++)
			{
				int fValue = board[tx,ty];
				
				if(fValue == 1)
				{
					p1Val++;
				}
				
				if(fValue == 2)
				{
					p2Val++;
				}
			}
		}

		p1Score = p1Val;
		p2Score = p2Val;
	}

	/// <summary>
	/// Runs before each new move search so marks from the previous player's turn are not taken as
	/// the new player's moves.
	/// </summary>
	void ResetPossibleMoves()
	{
		//Reset all possible moves to type 0
		
		for(int tx = 1; tx < 9; tx++)
		{
			for(int ty = 1; ty < 9; ty++)
			{
				int fVal = board[tx, ty];

				if(fVal == 3)
				{
					board[tx,ty] = 0;
				}
			}
		}
	}

	/// <summary>
	/// Counts only 0, so marked cells are missed unless ResetPossibleMoves has run first.
	/// </summary>
	public int CountEmptyFields()
	{
		//Get the number of empty fields left
		int empty = 0;
		for(int tx = 1; tx < 9; tx++)
		{
			for(int ty = 1; ty < 9; ty++)
			{
				int fVal = board[tx, ty];

				if(fVal == 0)
				{
					empty++;
				}
			}
		}

		return empty;
	}

	/// <summary>
	/// Recounts the board instead of using p1Score and p2Score. Every outcome shows the
	/// interstitial ad.
	/// </summary>
	public void SelectWinner()
	{
		int p1Count = 0;
		int p2Count = 0;

		for(int tx = 1; tx < 9; tx++)
		{
			for(int ty = 1; ty < 9; ty++)
			{
				int fValue = board[tx,ty];

				if(fValue == 1)
				{
					p1Count++;
				}

				if(fValue == 2)
				{
					p2Count++;
				}
			}
		}

		if(p1Count > p2Count)
		{
			//P1 win
			gameOver = 1;
			adsScript.ShowInterstitial();
		}
		else if(p2Count > p1Count)
		{
			//P2 win
			gameOver = 2;
			adsScript.ShowInterstitial();
		}
		else if(p1Count == p2Count)
		{
			//Draw
			gameOver = 3;
			adsScript.ShowInterstitial();
		}
	}
}
