using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game screen's no-moves notice, result and scores.
/// </summary>
public class UIControl : MonoBehaviour 
{
	public GameObject noMovesPanel;
	public GameObject resultPanel;
	public Text resultText;
	public Text p1ScoreText;
	public Text p2ScoreText;

	private Game gscript;

	void Awake()
	{
		// Found in Awake, since Game.Start may already show the no-moves notice.
		gscript = GameObject.Find("Game").GetComponent<Game>();
	}

	void Update()
	{
		p1ScoreText.text = gscript.p1Score.ToString();
		p2ScoreText.text = gscript.p2Score.ToString();
	}

	public void ShowNoMoves()
	{
		noMovesPanel.SetActive(true);
	}

	public void OnNoMovesOK()
	{
		// Game does not switch the turn when there is no move, so it is passed here.
		noMovesPanel.SetActive(false);
		gscript.ChangePlayer();
	}

	public void ShowWinner()
	{
		if(gscript.gameOver == 1)
		{
			resultText.text = "P1 wins";
		}
		else if(gscript.gameOver == 2)
		{
			resultText.text = "P2 wins";
		}
		else
		{
			resultText.text = "Draw";
		}

		resultPanel.SetActive(true);
	}
}
