// Example host: does the engine's part on the stand-in, takes typed taps and prints the screen.
using System;
using UnityEngine;
using UnityEngine.UI;

const string commands = "Commands: cpu, human, more, close, yes, no (menu); a cell such as 35, ok (game).";

// Builders must be registered before StartAt, since loading looks a scene up by name in the
// registered set and an unknown name throws KeyNotFoundException.
Scenes.Register();
Engine.StartAt("Loading");

// Find sees only active objects in the current scene, so this loop runs half-second steps (30
// frames each) until the splash has loaded the menu scene, printing the logo's fade after each
// step.
while(GameObject.Find("MainMenu") == null)
{
	Engine.Run(0.5f);
	Image logo = GameObject.Find("Logo")?.GetComponent<Image>();
	if(logo != null)
	{
		Console.WriteLine("Logo alpha " + logo.color.a.ToString("0.00"));
	}
}
PrintScreen();

string line;
// Input ends the loop at end of stream, and Application.Quit ends it by setting quitting.
while(!Engine.quitting && (line = Console.ReadLine()) != null)
{
	// Only an unknown word gives false; then the command list is printed and no frames run.
	if(!Tap(line.Trim()))
	{
		Console.WriteLine(commands);
		continue;
	}
	// 4 seconds is 240 frames of 1/60 s, which gives delays and animations started by the tap time
	// to play out before the screen is printed.
	Engine.Run(4f);
	if(!Engine.quitting)
	{
		PrintScreen();
	}
}

// A tap on a button or cell that is not on screen does nothing.
static bool Tap(string command)
{
	MainMenu menu = GameObject.Find("MainMenu")?.GetComponent<MainMenu>();
	UIControl ui = GameObject.Find("Canvas")?.GetComponent<UIControl>();

	// A scene load drops every object not kept, so the menu and the game's Canvas are never found
	// together and the menu is checked first.
	if(menu != null)
	{
		switch(command)
		{
			case "cpu":
				menu.OnVsCPU();
				return true;
			case "human":
				menu.OnVsHuman();
				return true;
			case "more":
				menu.OnMoreGames();
				return true;
			case "close":
				// A known button that is hidden still returns true, so the tap is ignored without
				// printing the command list.
				if(menu.closeButton.activeSelf)
				{
					menu.OnCloseButton();
				}
				return true;
			case "yes":
				if(menu.quitPanel.activeSelf)
				{
					menu.OnYesQuit();
				}
				return true;
			case "no":
				if(menu.quitPanel.activeSelf)
				{
					menu.OnNoQuit();
				}
				return true;
		}
	}
	else if(ui != null)
	{
		if(command == "ok")
		{
			if(ui.noMovesPanel.activeSelf)
			{
				ui.OnNoMovesOK();
			}
			return true;
		}
		// Cells are found by a two-digit name, x then y, so "35" is column 3, row 5.
		Field field = GameObject.Find(command)?.GetComponent<Field>();
		if(field != null)
		{
			field.OnField();
			return true;
		}
	}
	return false;
}

static void PrintScreen()
{
	MainMenu menu = GameObject.Find("MainMenu")?.GetComponent<MainMenu>();
	Game game = GameObject.Find("Game")?.GetComponent<Game>();

	if(menu != null)
	{
		Console.WriteLine("[Vs CPU] [Vs Human] [More games]" + (menu.closeButton.activeSelf ? " [Close]" : ""));
		if(menu.quitPanel.activeSelf)
		{
			Console.WriteLine("Quit? [Yes] [No]");
		}
	}
	else if(game != null)
	{
		// Rows print from y = 8 down to 1, so the top line is row 8 and cell names in it run 18,
		// 28 … 88.
		for(int y = 8; y > 0; y--)
		{
			string row = y + " ";
			for(int x = 1; x < 9; x++)
			{
				// The ?. cuts off the whole chain when a cell is missing, so pieceImg is null and
				// Cell prints '.'.
				row += " " + Cell(GameObject.Find(x.ToString() + y)?.GetComponent<Field>().pieceImg, game);
			}
			Console.WriteLine(row);
		}
		Console.WriteLine("   1 2 3 4 5 6 7 8");

		// No null check here: this branch runs only once Game is found, and the game scene always
		// builds Canvas alongside it.
		UIControl ui = GameObject.Find("Canvas").GetComponent<UIControl>();
		Console.WriteLine("P1 (O): " + ui.p1ScoreText.text + "   P2 (X): " + ui.p2ScoreText.text);
		if(ui.noMovesPanel.activeSelf)
		{
			Console.WriteLine("No legal move. [OK]");
		}
		if(ui.resultPanel.activeSelf)
		{
			Console.WriteLine("Game over: " + ui.resultText.text);
		}
	}
}

// Reads a cell as a renderer would: its sprite and tint.
static char Cell(Image piece, Game game)
{
	// A missing image, no sprite, or alpha 0 all count as an empty cell.
	if(piece == null || piece.sprite == null || piece.color.a == 0f)
	{
		return '.';
	}
	// A touchPoint sprite marks a legal move; P1's marker is tinted white (r = 1) and prints 'o',
	// P2's is black (r = 0) and prints 'x'.
	if(piece.sprite == game.touchPoint)
	{
		return piece.color.r > 0.5f ? 'o' : 'x';
	}
	// Frames 0 and 24 are the resting P1 disc and frame 12 the P2 disc; any other frame is a disc
	// mid-flip and prints '*'.
	if(piece.sprite == game.pieceAnim[0] || piece.sprite == game.pieceAnim[24])
	{
		return 'O';
	}
	return piece.sprite == game.pieceAnim[12] ? 'X' : '*';
}
