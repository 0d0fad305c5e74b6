using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scenes on the engine stand-in, from Loading on, as a player would.
/// </summary>
public class JobTests
{
	/// <summary>
	/// Every Console.WriteLine in the stubs and the example lands here, because the constructor
	/// redirects the global console output to this writer.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	public JobTests()
	{
		Console.SetOut(output);
		Scenes.Register();
		Engine.StartAt("Loading");
	}

	static T Find<T>(string name) where T : MonoBehaviour
	{
		return GameObject.Find(name)?.GetComponent<T>();
	}

	int Printed(string line)
	{
		// WriteLine ends lines with Environment.NewLine, so the split on '\n' can leave a '\r',
		// which Trim removes before the exact comparison.
		return output.ToString().Split('\n').Count(l => l.Trim() == line);
	}

	// Runs the splash; the menu is then on screen.
	static MainMenu Menu()
	{
		// 2.5 s is 150 frames; the menu is loaded before about 2.1 s, as the splash test shows.
		Engine.Run(2.5f);
		return Find<MainMenu>("MainMenu");
	}

	// Presses a mode button; the game scene has had Awake but no frame yet.
	static Game OpenGame(bool vsCPU)
	{
		if(vsCPU)
		{
			Menu().OnVsCPU();
		}
		else
		{
			Menu().OnVsHuman();
		}
		// A scene change takes effect at the end of a frame, so this one Frame loads the game
		// scene and runs its Awake, while Start waits for the next frame.
		Engine.Frame();
		return Find<Game>("Game");
	}

	// Lays a position in place of the opening one, row 8 first: '.' empty, 'O' P1, 'X' P2.
	static void Lay(Game game, string[] rows)
	{
		for(int x = 1; x < 9; x++)
		{
			for(int y = 1; y < 9; y++)
			{
				// The IndexOf maps '.' to 0, 'O' to 1 and 'X' to 2, and rows[8 - y] reads row 8
				// first, so rows[7][0] is cell 11.
				game.board[x, y] = ".OX".IndexOf(rows[8 - y][x - 1]);
			}
		}
	}

	static string[] Rows(Game game)
	{
		// Markers (3) print as empty cells.
		return Enumerable.Range(1, 8).Reverse()
			.Select(y => string.Concat(Enumerable.Range(1, 8).Select(x => ".OX."[game.board[x, y]])))
			.ToArray();
	}

	// Cell names in scan order: x, then y.
	static IEnumerable<string> Cells()
	{
		// Gives 11, 12 … 18, 21 …; each name is two single digits, so c[0] - '0' is x and c[1] -
		// '0' is y.
		return Enumerable.Range(1, 8).SelectMany(x => Enumerable.Range(1, 8).Select(y => x.ToString() + y));
	}

	static string Marks(Game game)
	{
		return string.Join(" ", Cells().Where(c => game.board[c[0] - '0', c[1] - '0'] == 3));
	}

	// A two-player game from the given position, after P1's tap.
	static Game Play(string cell, params string[] rows)
	{
		Game game = OpenGame(false);
		Lay(game, rows);
		// No Start has run yet, so the game scene's first Start runs on the laid position rather
		// than the opening one.
		Engine.Frame();
		Find<Field>(cell).OnField();
		Engine.Frame();
		return game;
	}

	[Fact]
	public void SplashFadesTheLogoInThenLoadsTheMenu()
	{
		Image logo = Find<Image>("Logo");
		Assert.Equal(0f, logo.color.a);
		Engine.Run(1f);
		// After 60 of the frames the logo's alpha is about half.
		Assert.InRange(logo.color.a, 0.45f, 0.55f);
		Assert.Equal(1, Printed("Ads: interstitial requested"));
		Engine.Run(1.1f);
		Assert.Equal(1f, logo.color.a);
		Assert.NotNull(GameObject.Find("MainMenu"));
		// The Loading object was not kept, so the menu load dropped it.
		Assert.Null(GameObject.Find("Loading"));
	}

	[Fact]
	public void FirstMenuVisitShowsTheRequestedInterstitialOnce()
	{
		Menu();
		Engine.Run(1f);
		Assert.False(Find<AdsControl>("Ads").firstAd);
		Assert.Equal(1, Printed("Ads: interstitial shown"));
		// The count stays at 1: the interstitial shown on the first menu visit is the one
		// requested during the splash.
		Assert.Equal(1, Printed("Ads: interstitial requested"));
	}

	[Fact]
	public void VsCpuStartsTheGameWithTheCpuButNotWhileQuitting()
	{
		MainMenu menu = Menu();
		// With the quit panel open, the mode button loads nothing, so the menu is still found
		// after the frame.
		menu.OnCloseButton();
		menu.OnVsCPU();
		Engine.Frame();
		Assert.False(Find<Settings>("Settings").vsCPU);
		Assert.NotNull(GameObject.Find("MainMenu"));

		menu.OnNoQuit();
		menu.OnVsCPU();
		Engine.Frame();
		Assert.True(Find<Settings>("Settings").vsCPU);
		Assert.True(Find<Game>("Game").cpuMode);
	}

	[Fact]
	public void VsHumanStartsATwoPlayerGameButNotWhileQuitting()
	{
		MainMenu menu = Menu();
		// Set true beforehand so the test can see OnVsHuman reset it.
		Find<Settings>("Settings").vsCPU = true;
		menu.OnCloseButton();
		menu.OnVsHuman();
		Engine.Frame();
		Assert.NotNull(GameObject.Find("MainMenu"));

		menu.OnNoQuit();
		menu.OnVsHuman();
		Engine.Frame();
		Assert.False(Find<Settings>("Settings").vsCPU);
		Assert.False(Find<Game>("Game").cpuMode);
	}

	[Fact]
	public void MoreGamesOpensTheStoreSearch()
	{
		Menu().OnMoreGames();
		Assert.Contains("Open URL: market://search?q=", output.ToString());
	}

	[Fact]
	public void CloseOpensTheQuitPanelNoClosesItYesQuits()
	{
		MainMenu menu = Menu();
		menu.OnCloseButton();
		// Two shows: one on the first menu visit and one on opening the quit panel.
		Assert.Equal(2, Printed("Ads: interstitial shown"));
		Assert.True(menu.quitPanel.activeSelf);
		Assert.False(menu.closeButton.activeSelf);

		menu.OnNoQuit();
		Assert.False(menu.quitPanel.activeSelf);
		Assert.True(menu.closeButton.activeSelf);

		menu.OnCloseButton();
		menu.OnYesQuit();
		Assert.True(Engine.quitting);
	}

	[Fact]
	public void BoardStartsWithFourDiscsAndP1sMovesMarked()
	{
		Game game = OpenGame(false);
		Engine.Run(0.5f);
		// Discs sit on 44 and 55 (O) and 45 and 54 (X); each of P1's four marks flanks one X, for
		// example 35 takes 45 against 55.
		Assert.Equal(new[] { "........", "........", "........", "...XO...", "...OX...", "........", "........", "........" }, Rows(game));
		Assert.Equal("35 46 53 64", Marks(game));
		Image marker = Find<Field>("46").pieceImg;
		Assert.Same(game.touchPoint, marker.sprite);
		Assert.Equal(new Color(1f, 1f, 1f, 0.5f), marker.color);
		Assert.Same(game.pieceAnim[0], Find<Field>("44").pieceImg.sprite);
		Assert.Same(game.pieceAnim[12], Find<Field>("45").pieceImg.sprite);
		Assert.Equal(2, game.p1Score);
		Assert.Equal(2, game.p2Score);
		Assert.Equal(2, Printed("Ads: interstitial requested"));
		Assert.Contains("Ads: banner requested", output.ToString());
	}

	[Fact]
	public void AMoveTurnsTheCapturedDiscAndPassesTheTurn()
	{
		Game game = OpenGame(false);
		Engine.Run(0.5f);
		Find<Field>("11").OnField();
		// 11 is not marked, so the tap leaves the marks and the turn unchanged.
		Assert.Equal("35 46 53 64", Marks(game));

		Find<Field>("35").OnField();
		Engine.Run(0.3f);
		Image turned = Find<Field>("45").pieceImg;
		// Frames 13 to 23 lie between P2's disc (12) and P1's (24), so the disc is caught
		// mid-flip.
		Assert.InRange(Array.IndexOf(game.pieceAnim, turned.sprite), 13, 23);
		Engine.Run(1f);
		Assert.Same(game.pieceAnim[24], turned.sprite);
		// 35 turns 45, giving O on 35, 45, 55 and 44, and X on 54 alone: the scores are 4 and 1.
		Assert.Equal(new[] { "........", "........", "........", "..OOO...", "...OX...", "........", "........", "........" }, Rows(game));
		Assert.Equal(4, game.p1Score);
		Assert.Equal(1, game.p2Score);
		Assert.Equal(Game.Player.P2, game.player);
		Assert.Equal("34 36 56", Marks(game));
		Assert.Equal(new Color(0f, 0f, 0f, 0.5f), Find<Field>("56").pieceImg.color);
	}

	[Fact]
	public void CpuRepliesAfterItsDelayWithTheBestCell()
	{
		Game game = OpenGame(true);
		Engine.Run(0.5f);
		Find<Field>("35").OnField();
		// After 1.4 s the turn is still P2's, so the CPU has not yet replied; by 3.1 s in all it
		// has.
		Engine.Run(1.4f);
		Assert.Equal(Game.Player.P2, game.player);

		// 34, 36 and 56 each capture one disc: the tie goes to the later cell.
		Engine.Run(1.7f);
		// X played 56 and turned 55, which lies between 56 and 54.
		Assert.Equal(new[] { "........", "........", "....X...", "..OOX...", "...OX...", "........", "........", "........" }, Rows(game));
		Assert.Equal(Game.Player.P1, game.player);
	}

	[Fact]
	public void NoMovesNoticePassesTheTurn()
	{
		// P1's move at 11 turns 21; then X's only disc, 78, cannot flank 88 against the edge, so
		// P2 has no move, and after the pass P1's only move is 68.
		Game game = Play("11", "......XO", "........", "........", "........", "........", "........", "........", ".XO.....");
		UIControl ui = Find<UIControl>("Canvas");
		Assert.True(ui.noMovesPanel.activeSelf);
		Assert.Equal(Game.Player.P2, game.player);

		ui.OnNoMovesOK();
		Assert.False(ui.noMovesPanel.activeSelf);
		Assert.Equal(Game.Player.P1, game.player);
		Assert.Equal("68", Marks(game));
	}

	[Fact]
	public void AFullBoardEndsTheGameWithItsResult()
	{
		string half = "OOOOXXXX";
		// The only gap is 11; playing it turns 21, leaving 32 discs a side, which is a draw
		// (gameOver 3).
		Game game = Play("11", half, half, half, half, half, half, half, ".XOOXXXX");
		UIControl ui = Find<UIControl>("Canvas");
		Assert.Equal(3, game.gameOver);
		Assert.True(ui.resultPanel.activeSelf);
		Assert.Equal("Draw", ui.resultText.text);
		// Two shows: the first menu visit and the game's end.
		Assert.Equal(2, Printed("Ads: interstitial shown"));
	}

	[Fact]
	public void ScoresFollowEveryMove()
	{
		OpenGame(false);
		UIControl ui = Find<UIControl>("Canvas");
		Engine.Frame();
		Assert.Equal(("2", "2"), (ui.p1ScoreText.text, ui.p2ScoreText.text));
		Find<Field>("35").OnField();
		Engine.Frame();
		Assert.Equal(("4", "1"), (ui.p1ScoreText.text, ui.p2ScoreText.text));
		Find<Field>("34").OnField();
		Engine.Frame();
		// P2 at 34 turns 44 against 54, so each side holds three discs.
		Assert.Equal(("3", "3"), (ui.p1ScoreText.text, ui.p2ScoreText.text));
	}

	[Fact]
	public void AMoveCapturesInEveryClosedDirectionAndNoneThroughAGapOrToTheEdge()
	{
		Game game = Play("44",
			"........",
			"...O....",
			".O.X.O..",
			"..XXX...",
			".OX.XXXX",
			"..XXX...",
			".O...O..",
			"...O....");
		// From 44, the downward line reaches the gap at 42 and the right line runs to the edge at
		// 84, so neither turns anything; the other six lines end on an O and turn every X before
		// it.
		Assert.Equal(new[] {
			"........",
			"...O....",
			".O.O.O..",
			"..OOO...",
			".OOOXXXX",
			"..OXO...",
			".O...O..",
			"...O...." }, Rows(game));
	}

	[Fact]
	public void AgainstTheCpuTapsOffTheMarksOrOnItsTurnChangeNothing()
	{
		Game game = OpenGame(true);
		Engine.Run(0.5f);
		// 11 is unmarked, so this tap changes nothing.
		Find<Field>("11").OnField();
		Assert.Equal("35 46 53 64", Marks(game));
		Assert.Equal(Game.Player.P1, game.player);

		Find<Field>("35").OnField();
		// The tap on 56 falls in the CPU's turn, so P2's marks stay.
		Find<Field>("56").OnField();
		Assert.Equal("34 36 56", Marks(game));
		Assert.Equal(Game.Player.P2, game.player);
	}

	// Lays a position, passes the turn to the CPU and returns the cell it plays.
	static string CpuPlays(params string[] rows)
	{
		// The restart lets one test call this more than once.
		Engine.StartAt("Loading");
		Game game = OpenGame(true);
		Lay(game, rows);
		Engine.Frame();
		// Passing the turn by hand makes it P2's, the CPU's, on the laid position.
		game.ChangePlayer();
		Engine.Run(3.1f);
		// Only the CPU's own disc was empty in the laid rows and is now X; the discs it turned
		// held O before, so they are not counted.
		return string.Concat(Cells().Where(c => rows['8' - c[1]][c[0] - '1'] == '.' && game.board[c[0] - '0', c[1] - '0'] == 2));
	}

	[Fact]
	public void CpuPrefersACornerThenAnEdgeThenAPlainCellAndASecondLineCornerLast()
	{
		// Corner 11, edge 15 and plain 53 each take one disc; second-line corner 27 takes four.
		Assert.Equal("11", CpuPlays("........", "..OOOOX.", "........", ".OX.X...", "....O...", "........", "........", ".OX....."));
		// With 11's line gone, the edge cell 15 wins over 53 and over 27's four discs.
		Assert.Equal("15", CpuPlays("........", "..OOOOX.", "........", ".OX.X...", "....O...", "........", "........", "........"));
		// With the 15 line gone too, the CPU plays 53, which takes one disc, rather than 27.
		Assert.Equal("53", CpuPlays("........", "..OOOOX.", "........", "....X...", "....O...", "........", "........", "........"));
	}

	[Fact]
	public void TheGameEndsEarlyWhenASideLosesItsLastDisc()
	{
		// P1's move at 11 turns 21, P2's only disc, so the game ends at once with P1 the winner.
		Game game = Play("11", "........", "........", "........", "........", "........", "........", "........", ".XO.....");
		Assert.Equal(1, game.gameOver);
		Assert.Equal("P1 wins", Find<UIControl>("Canvas").resultText.text);
	}
}
