/*
 * Shows one board cell's piece image from the shared Game.board array. Start names the cell "xy"
 * after its coordinates, so Game and CPU can find it, and shows the starting piece. Each frame, a
 * piece whose board value no longer matches onField plays a flip animation through pieceAnim. An
 * empty cell marked 3 on the board shows a half-transparent marker. Clicks from the player
 * (OnField) or the CPU (OnCPUClick) place a piece through CreateNewPiece, which hands the captures
 * to Game.SelectToFlip.
 */
using UnityEngine;
using UnityEngine.UI;

public class Field : MonoBehaviour 
{
	public Image pieceImg;
	public int startPiece;
	public int onField;
	public int boardX;
	public int boardY;

	private bool doFlip;
	private float flipTimer;
	public float flipDelay;
	public int startImg;
	public int endImg;
	public int currentImage;
	private int newPiece;

	private Game gscript;

// Use this for initialization

	void Start () 
	{
		gscript = GameObject.Find("Game").GetComponent<Game>();

		GetComponent<Image>().color = gscript.fieldColor;

		flipDelay = gscript.flipDelayTime;

		string boardFieldName = string.Empty;
		boardFieldName += boardX.ToString();
		boardFieldName += boardY.ToString();

		this.gameObject.name = boardFieldName;

		startPiece = gscript.board[boardX, boardY];

		// Values other than 1 and 2 leave the cell transparent; Update draws the 3 marker later.
		if(startPiece < 1 || startPiece > 2)
		{
			pieceImg.sprite = null;
			pieceImg.color = new Color(1f,1f,1f,0);
		}					            
		else if(startPiece == 1)
		{
			pieceImg.sprite = gscript.pieceAnim[0];
			pieceImg.color = new Color(1f,1f,1f,1f);
			onField = 1;
		}
		else if(startPiece == 2)
		{
			// Frame 12 is the P2 face and frame 0 the P1 face, matching the ends of the flip
			// animation.
			pieceImg.sprite = gscript.pieceAnim[12];
			pieceImg.color = new Color(1f,1f,1f,1f);
			onField = 2;
		}
	}

// Update is called once per frame

	void Update () 
	{
		if(doFlip)
		{
			//Do flip
			if(flipTimer < flipDelay)
			{
				// Each animation frame waits flipDelay seconds, so a full 12-frame flip takes
				// about 12 * flipDelay.
				flipTimer += 1f * Time.deltaTime;
			}
			else
			{
				//Update
				currentImage++;
				pieceImg.sprite = gscript.pieceAnim[currentImage];
				
				// onField changes only after the last frame, and doFlip keeps Update in this
				// branch until then.
				if(currentImage < endImg)
				{
					flipTimer = 0f;
				}					
				else
				{
					//End
					flipTimer = 0f;
					onField = newPiece;
					doFlip = false;
				}
			}
		}
		else
		{
			if(onField > 0 && onField < 3)
			{
				//One
				int status = gscript.board[boardX, boardY];
				// Game.DoFlip wrote the other player's value under this piece, so the change is
				// animated.
				if(status != onField)
				{
					//Flip
					Flip();
				}
			}
			else if(onField == 0)
			{
				//Zero
				int status = gscript.board[boardX, boardY];
				
				// A marker shows only while the cell is empty; a cell holding a piece never
				// reaches this branch.
				if(status == 3)
				{
					//Seet possible
					pieceImg.sprite = gscript.touchPoint;
					
					// Marker tint shows whose turn it is: white for P1 and black for P2.
					if(gscript.player == Game.Player.P1)
					{
						//P1
						pieceImg.color = new Color(1f,1f,1f,0.5f);
					}
					else
					{
						//P2
						pieceImg.color = new Color(0f,0f,0f,0.5f);
					}
				}
				else if(status < 1 || status > 3)
				{
					//Sklopi
					pieceImg.sprite = null;
					pieceImg.color = new Color(1f,1f,1f,0);
				}
			}
		}
	}

	public void OnField()
	{
		// Against the CPU, clicks count only on P1's turn. Cells not marked 3 ignore the click in
		// both modes.
		if(gscript.cpuMode == false)
		{
			int status = gscript.board[boardX, boardY];
			
			if(status == 3)
			{
				CreateNewPiece();
			}
		}
		else
		{
			if(gscript.player == Game.Player.P1)
			{
				int status = gscript.board[boardX, boardY];
				
				if(status == 3)
				{
					CreateNewPiece();
				}
			}
		}
	}

	public void OnCPUClick()
	{
		int status = gscript.board[boardX,boardY];

		if(status == 3)
		{
			CreateNewPiece();
		}
	}

	public void Flip()
	{
		if(onField > 0 || onField < 3)
		{
			if(onField == 1)
			{
				//Flip from P1 to P2
				startImg = 0;
				// Frames 0 to 12 turn a P1 piece into P2 and frames 12 to 24 do the reverse, so
				// pieceAnim needs at least 25 sprites.
				endImg = 12;
				pieceImg.sprite = gscript.pieceAnim[startImg];
				pieceImg.color = new Color(1f,1f,1f,1f);
				currentImage = startImg;
				newPiece = 2;
				doFlip = true;
			}
			if(onField == 2)
			{
				//Flip from P2 to P1
				startImg = 12;
				endImg = 24;
				pieceImg.sprite = gscript.pieceAnim[startImg];
				pieceImg.color = new Color(1f,1f,1f,1f);
				currentImage = startImg;
				newPiece = 1;
				doFlip = true;
			}
		}
	}

	public void CreateNewPiece()
	{
		if(gscript.player == Game.Player.P1)
		{
			//P1
			gscript.board[boardX, boardY] = 1;
			pieceImg.sprite = gscript.pieceAnim[0];
			pieceImg.color = new Color(1f,1f,1f,1f);
			// The board value is written first so the piece counts and end checks run by
			// SelectToFlip include this cell. onField is then set to match, so Update does not
			// animate the new piece as a change.
			gscript.SelectToFlip(1, 2, boardX, boardY);
			onField = 1;
		}
		else
		{
			//P2
			gscript.board[boardX, boardY] = 2;
			pieceImg.sprite = gscript.pieceAnim[12];
			pieceImg.color = new Color(1f,1f,1f,1f);
			gscript.SelectToFlip(2, 1, boardX, boardY);
			onField = 2;
		}
	}
}
