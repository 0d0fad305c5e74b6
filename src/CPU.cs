/*
 * Chooses and plays P2's move when the game runs against the computer. After Game passes the turn
 * to P2 it calls PlayCPUMove, and Update waits a random 1.5 to 3 seconds. It then runs
 * FindAllCPUMoves, EvaluateMoves and SelectBestMove in that order, because each one reads the list
 * the previous one built. Legal moves are the board cells Game has marked 3, named by the
 * two-digit "xy" strings that Field objects use as their GameObject names. Each move's score is a
 * weight for its position on the 8x8 board plus a weight for each P1 piece it would capture, and
 * the best move is played through Field.OnCPUClick.
 */
using UnityEngine;
using System.Collections;

public class CPU : MonoBehaviour 
{
	/// <summary>
	/// Seconds waited so far for the pending move; it is reset to zero when the move is played.
	/// </summary>
	private float counter;
	/// <summary>
	/// Wait before the move, drawn again on each PlayCPUMove call.
	/// </summary>
	private float delayTime;
	private static bool isSelect;

	public int[,] fieldValue;

	/// <summary>
	/// Position weights added in GetMoveValue: cornerScore for the four corners, sLineCorner for
	/// (2,2), (2,7), (7,2) and (7,7), edgeScore for the other border cells, and sLine for the other
	/// cells of the second ring.
	/// </summary>
	[SerializeField]private int cornerScore;
	[SerializeField]private int edgeScore;
	[SerializeField]private int sLineCorner;
	[SerializeField]private int sLine;
	[SerializeField]private int inCDist;
	/// <summary>
	/// Multiplied by the number of P1 pieces a move would turn over in each direction.
	/// </summary>
	[SerializeField]private int opponentScore;

	/// <summary>
	/// Parallel lists: possibleMoves[i] is a field name and values[i] is its score. Indexes match
	/// only when EvaluateMoves runs right after FindAllCPUMoves.
	/// </summary>
	private ArrayList possibleMoves = new ArrayList();
	private ArrayList values = new ArrayList();

	/// <summary>
	/// Set by PlayCPUMove and cleared when the countdown ends, so each call leads to one move.
	/// </summary>
	private bool playMove;

	private UIControl uiscript;
	private Game gscript;
	private Settings sscript;

// Use this for initialization

	void Start () 
	{
		// Looked up by GameObject name, so the scene must contain objects named Game, Canvas and
		// Settings.
		gscript = GameObject.Find("Game").GetComponent<Game>();
		uiscript =  GameObject.Find("Canvas").GetComponent<UIControl>();
		sscript =  GameObject.Find("Settings").GetComponent<Settings>();
	}
	
// Update is called once per frame

	void Update () 
	{
		// All four conditions must hold for the countdown to advance; once gameOver is not 0, a
		// pending move is never played.
		if(gscript.cpuMode == true)
		{
			if(gscript.player == Game.Player.P2)
			{
				if(gscript.gameOver == 0)
				{
					if(playMove == true)
					{
						if(counter < delayTime)
						{
							// Counts real seconds, so a 2-second delay at 60 frames per second
							// takes about 120 frames.
							counter += 1f * Time.deltaTime;
						}
						else
						{
							// Cleared before the move so the search and the click run once per
							// PlayCPUMove call.
							counter = 0f;
							playMove = false;
							FindAllCPUMoves();
							EvaluateMoves();
							SelectBestMove();
						}
					}
				}
			}
		}
	
	}


	public void PlayCPUMove()
	{
		// The float overload of Random.Range includes both ends, so the wait lies between 1.5 and
		// 3 seconds.
		delayTime = Random.Range(1.5f, 3f);
		playMove = true;
	}

	void SelectBestMove()
	{
		int bestVal = -10000;
		string bestMove = string.Empty;

		for(int i = 0; i < values.Count; i++)
		{
			int val = (int)values[i];

			// Because the test is >=, the last of several equal scores wins. Moves are listed with
			// x in the outer loop, so a tie goes to the largest x, then the largest y.
			if(val >= bestVal)
			{
				bestVal = val;
				bestMove = (string)possibleMoves[i];
			}
		}

		// Found by the name the cell gave itself in Field.Start; OnCPUClick places a piece only if
		// the cell is still marked 3.
		GameObject.Find(bestMove).GetComponent<Field>().OnCPUClick();
	}

	void FindAllCPUMoves()
	{
		// Rebuilt from scratch each turn so moves from earlier turns are dropped.
		possibleMoves = new ArrayList();

		// Only cells 1 to 8 on each axis; index 0 of the 9x9 board is not read.
		for(int tx = 1; tx < 9; tx++)
		{
			for(int ty = 1; ty < 9; ty++)
			{
				int fVal = gscript.board[tx, ty];

				// 3 marks a legal move for the side to play, written by Game.CreatePossibleMoves
				// for P2 on this turn.
				if(fVal == 3)
				{
					// Name is x then y, so cell (3,6) becomes "36". Single-digit coordinates keep
					// it two characters, which GetMoveValue depends on.
					string fieldName = string.Empty;
					fieldName += tx.ToString();
					fieldName += ty.ToString();
					possibleMoves.Add(fieldName);
				}
			}
		}
	}

	void EvaluateMoves()
	{
		// Rebuilt in the same order as possibleMoves so index i of each list refers to the same
		// move.
		values = new ArrayList();

		for(int i = 0; i < possibleMoves.Count; i++)
		{
			values.Add(GetMoveValue((string)possibleMoves[i]));
		}
	}

	/// <summary>
	/// Score of one move: at most one position weight, taken from the first test that matches, plus
	/// the capture score. For example, "18" gives x=1 and y=8, a corner, so the result is
	/// cornerScore plus EatValue(1,8).
	/// </summary>
	int GetMoveValue(string mName)
	{
		//values for corner, edge, second line corner, second line
		//values for eat

		int retVal = 0;

		// Reads one character per coordinate, relying on the two-digit names from FindAllCPUMoves.
		int x = int.Parse(mName[0].ToString());
		int y = int.Parse(mName[1].ToString());

		if((x == 1 && y == 1) || (x == 1 && y == 8) || (x == 8 && y == 1) || (x == 8 && y == 8))
		{
			retVal += cornerScore;
		}
		else if((x == 2 && y == 2) || (x == 2 && y == 7) || (x == 7 && y == 7) || (x == 7 && y == 2))
		{ 
			retVal += sLineCorner;
		}
		else if((x == 1 && y > 1 && y < 8) || (x == 8 && y > 1 && y < 9) || (y == 1 && x > 1 && x < 8) || (y == 8 && x > 1 && x < 8))
		{
			// Border cells that are not corners; the corners were already taken by the first test.
			retVal += edgeScore;
		}
		else if((x > 1 && x < 8 && y == 2) || (x > 1 && x < 8 && y == 7) || (y > 1 && y < 8 && x == 2) || (y > 1 && y < 8 && x == 7))
		{
			// Second-ring cells other than its four corners. Centre cells, with both coordinates
			// from 3 to 6, get no position weight.
			retVal += sLine;
		}
		// Every move adds its capture score, whatever its position.
		retVal += EatValue(x, y);
		return retVal;
	}

	/// <summary>
	/// Sums captures in all eight directions with 2 (the CPU) as the placing side and 1 as the
	/// captured side, the same values Game uses when P2 places a piece.
	/// </summary>
	int EatValue(int x, int y)
	{
		int retVal = 0;

		retVal += SearchRight(2, 1, x, y);
		retVal += SearchUp(2, 1, x, y);
		retVal += SearchLeft(2, 1, x, y);
		retVal += SearchDown(2, 1, x, y);
		retVal += SearchUpLeft(2, 1, x, y);
		retVal += SearchUpRight(2, 1, x, y);
		retVal += SearchDownLeft(2, 1, x, y);
		retVal += SearchDownRight(2, 1, x, y);
		return retVal;
	}

	void PlayRandomMove()
	{
		// Integer Random.Range excludes its upper bound, so the index stays inside the list.
		int mToPlay = Random.Range(0, possibleMoves.Count);
		GameObject.Find((string)possibleMoves[mToPlay]).GetComponent<Field>().OnCPUClick();
	}

	/// <summary>
	/// Walks right from (tx, ty), counting consecutive pltf pieces. It returns count *
	/// opponentScore only when a pl piece closes the run. It returns 0 at the border, at a 0 or 3
	/// cell, or when a pl piece comes first. With the start position, (4,4)=1 and (5,4)=2, a search
	/// from (3,4) counts one piece and returns opponentScore.
	/// </summary>
	int SearchRight( int pl, int pltf, int tx, int ty )
	{
		bool doSearch = true;
		bool cantFlip = false;
		int tFValue = 0;
		int count = 0;

		while(doSearch)
		{
			// Steps before reading, so the starting cell itself is never counted.
			tx++;

			if(tx > 8)
			{
				doSearch = false;
				cantFlip = true;
			}
			else
			{
				tFValue = gscript.board[tx, ty];

				// 0 and 3 both count as empty and break the run.
				if(tFValue == 0 || tFValue == 3)
				{
					doSearch = false;
					cantFlip = true;
				}

				if(tFValue == pltf)
				{
					count++;

				}

				// Own piece with nothing between: no capture in this direction.
				if(tFValue == pl && count == 0)
				{
					doSearch = false;
					cantFlip = true;
				}

				if(tFValue == pl && count > 0)
				{
					doSearch = false;
				}
			}
		}

		// cantFlip covers every stop except a closed run, so any other ending scores 0.
		if(!cantFlip)
		{
			return count * opponentScore;
		}
		return 0;
	}

	/// <summary>
	/// Same walk as SearchRight, stepping y up by one.
	/// </summary>
	int SearchUp( int pl, int pltf, int tx, int ty )
	{
		bool doSearch = true;
		bool cantFlip = false;
		int tFValue = 0;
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
				tFValue = gscript.board[tx, ty];

				if(tFValue == 0 || tFValue == 3)
				{
					doSearch = false;
					cantFlip = true;
				}

				if(tFValue == pltf)
				{
					count++;
				}

				if(tFValue == pl && count == 0)
				{
					doSearch = false;
					cantFlip = true;
				}

				if(tFValue == pl && count > 0)
				{
					doSearch = false;
				}
			}
		}

		if(!cantFlip)
		{
			return count * opponentScore;
		}
		return 0;
	}

	/// <summary>
	/// Same walk as SearchRight, stepping x down by one.
	/// </summary>
	int SearchLeft( int pl, int pltf, int tx, int ty )
	{
		bool doSearch = true;
		bool cantFlip = false;
		int tFValue = 0;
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
				tFValue = gscript.board[tx, ty];

				if(tFValue == 0|| tFValue == 3)
				{
					doSearch = false;
					cantFlip = true;
				}

				if(tFValue == pltf)
				{

					count++;
				}

				if(tFValue == pl && count == 0)
				{
					doSearch = false;
					cantFlip = true;
				}

				if(tFValue == pl && count > 0)
				{
					doSearch = false;
				}
			}
		}

		if(!cantFlip)
		{
			return count * opponentScore;
		}
		return 0;
	}

	/// <summary>
	/// Same walk as SearchRight, stepping y down by one.
	/// </summary>
	int SearchDown( int pl, int pltf, int tx, int ty )
	{
		bool doSearch = true;
		bool cantFlip = false;
		int tFValue = 0;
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
				tFValue = gscript.board[tx, ty];

				if(tFValue == 0 || tFValue == 3)
				{
					doSearch = false;
					cantFlip = true;
				}

				if(tFValue == pltf)
				{

					count++;
				}

				if(tFValue == pl && count == 0)
				{
					doSearch = false;
					cantFlip = true;
				}

				if(tFValue == pl && count > 0)
				{
					doSearch = false;
				}
			}
		}

		if(!cantFlip)
		{
			return count * opponentScore;
		}
		return 0;
	}

	/// <summary>
	/// Diagonal walk with x down and y up; it stops when either coordinate leaves 1 to 8.
	/// </summary>
	int SearchUpLeft( int pl, int pltf, int tx, int ty )
	{
		bool doSearch = true;
		bool cantFlip = false;
		int tFValue = 0;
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
				tFValue = gscript.board[tx, ty];

				if(tFValue == 0|| tFValue == 3)
				{
					doSearch = false;
					cantFlip = true;
				}

				if(tFValue == pltf)
				{

					count++;
				}

				if(tFValue == pl && count == 0)
				{
					doSearch = false;
					cantFlip = true;
				}

				if(tFValue == pl && count > 0)
				{
					doSearch = false;
				}
			}
		}

		if(!cantFlip)
		{
			return count * opponentScore;
		}
		return 0;
	}

	/// <summary>
	/// Diagonal walk with both x and y up.
	/// </summary>
	int SearchUpRight( int pl, int pltf, int tx, int ty )
	{
		bool doSearch = true;
		bool cantFlip = false;
		int tFValue = 0;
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
				tFValue = gscript.board[tx, ty];

				if(tFValue == 0|| tFValue == 3)
				{
					doSearch = false;
					cantFlip = true;
				}

				if(tFValue == pltf)
				{

					count++;
				}

				if(tFValue == pl && count == 0)
				{
					doSearch = false;
					cantFlip = true;
				}

				if(tFValue == pl && count > 0)
				{
					doSearch = false;
				}
			}
		}

		if(!cantFlip)
		{
			return count * opponentScore;
		}
		return 0;
	}

	/// <summary>
	/// Diagonal walk with both x and y down.
	/// </summary>
	int SearchDownLeft( int pl, int pltf, int tx, int ty )
	{
		bool doSearch = true;
		bool cantFlip = false;
		int tFValue = 0;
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
				tFValue = gscript.board[tx, ty];

				if(tFValue == 0|| tFValue == 3)
				{
					doSearch = false;
					cantFlip = true;
				}

				if(tFValue == pltf)
				{

					count++;
				}

				if(tFValue == pl && count == 0)
				{
					doSearch = false;
					cantFlip = true;
				}

				if(tFValue == pl && count > 0)
				{
					doSearch = false;
				}
			}
		}

		if(!cantFlip)
		{
			return count * opponentScore;
		}
		return 0;
	}

	/// <summary>
	/// Diagonal walk with x up and y down.
	/// </summary>
	int SearchDownRight( int pl, int pltf, int tx, int ty )
	{
		bool doSearch = true;
		bool cantFlip = false;
		int tFValue = 0;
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
				tFValue = gscript.board[tx, ty];

				if(tFValue == 0|| tFValue == 3)
				{
					doSearch = false;
					cantFlip = true;
				}

				if(tFValue == pltf)
				{

					count++;
				}

				if(tFValue == pl && count == 0)
				{
					doSearch = false;
					cantFlip = true;
				}

				if(tFValue == pl && count > 0)
				{
					doSearch = false;
				}
			}
		}

		if(!cantFlip)
		{
			return count * opponentScore;
		}
		return 0;
	}
}
