// The three scenes, built in code as the scene files would build them.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	public static void Register()
	{
		Engine.AddScene("Loading", BuildLoading);
		Engine.AddScene("MainMenu", BuildMainMenu);
		Engine.AddScene("Game", BuildGame);
	}

	static void BuildLoading()
	{
		// Ads and Settings are built only here, in the first scene; later scenes reach them only
		// because they are kept across loads.
		new GameObject("Ads").AddComponent<AdsControl>();
		new GameObject("Settings").AddComponent<Settings>();
		Loading loading = new GameObject("Loading").AddComponent<Loading>();
		loading.logo = new GameObject("Logo").AddComponent<Image>();
		loading.logoDelay = 2f;
	}

	static void BuildMainMenu()
	{
		MainMenu menu = new GameObject("MainMenu").AddComponent<MainMenu>();
		menu.quitPanel = new GameObject("QuitPanel");
		// The quit panel starts hidden; Program and the tests read activeSelf to decide which
		// buttons are on screen.
		menu.quitPanel.SetActive(false);
		menu.closeButton = new GameObject("CloseButton");
	}

	static void BuildGame()
	{
		CPU cpu = new GameObject("CPU").AddComponent<CPU>();
		// The CPU's weights are private [SerializeField] fields, so they are set by reflection
		// rather than by assignment.
		Serialize(cpu, "cornerScore", 20);
		Serialize(cpu, "edgeScore", 5);
		Serialize(cpu, "sLine", -2);
		Serialize(cpu, "sLineCorner", -10);
		Serialize(cpu, "opponentScore", 3);

		UIControl ui = new GameObject("Canvas").AddComponent<UIControl>();
		ui.noMovesPanel = new GameObject("NoMovesPanel");
		ui.noMovesPanel.SetActive(false);
		ui.resultPanel = new GameObject("ResultPanel");
		ui.resultPanel.SetActive(false);
		ui.resultText = new GameObject("ResultText").AddComponent<Text>();
		ui.p1ScoreText = new GameObject("P1Score").AddComponent<Text>();
		ui.p2ScoreText = new GameObject("P2Score").AddComponent<Text>();

		// Game is built after Canvas, yet UIControl.Awake can still find it by name, since loading
		// builds the whole scene before running any Awake.
		Game game = new GameObject("Game").AddComponent<Game>();
		game.fieldColor = new Color(0f, 0.5f, 0f, 1f);
		// Sprites are compared by reference: 0 and 24 show P1's disc, 12 shows P2's, and the
		// frames between them are the flip.
		game.pieceAnim = new Sprite[25];
		for(int i = 0; i < game.pieceAnim.Length; i++)
		{
			game.pieceAnim[i] = new Sprite { name = "piece" + i };
		}
		game.touchPoint = new Sprite { name = "touchPoint" };
		game.flipDelayTime = 0.05f;
		game.player = Game.Player.P1;

		// Each of x and y runs from 1 to 8, giving 64 cells, each with its disc image on a
		// separate object.
		for(int x = 1; x < 9; x++)
		{
			for(int y = 1; y < 9; y++)
			{
				GameObject cell = new GameObject("Field");
				cell.AddComponent<Image>();
				Field field = cell.AddComponent<Field>();
				field.boardX = x;
				field.boardY = y;
				field.pieceImg = new GameObject("Piece").AddComponent<Image>();
			}
		}
	}

	// Sets a [SerializeField] private field, as Unity's serializer does.
	static void Serialize(object target, string field, int value)
	{
		// GetField gives null for a misspelt or public name, and SetValue then throws
		// NullReferenceException; the boxed int must match the field's type.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}
