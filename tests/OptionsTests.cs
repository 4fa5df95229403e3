using UnityEngine;
using Xunit;

public class OptionsTests
{
	static void OpenTitleMenu(GameRunner run)
	{
		run.PastSignIn();
		run.Press(KeyCode.Return);
	}

	[Fact]
	public void OptionChangedFromTitleIsKeptAfterRestart()
	{
		var run = new GameRunner();
		OpenTitleMenu(run);
		run.Press(KeyCode.DownArrow);
		run.Press(KeyCode.Return, 10);
		Assert.Equal(19, run.app.gamPha);
		// Row 1 (opt_idx_str7) shows its first value; confirm moves it to the next.
		Assert.Contains("no1646", DrawRecord.Texts());
		run.Press(KeyCode.DownArrow);
		run.Press(KeyCode.Return);
		Assert.Contains("no1647", DrawRecord.Texts());
		run.Press(KeyCode.Escape);
		Assert.True(run.Until(() => run.OnTitle, 30));

		// A fresh start on the same saves shows the changed value.
		var again = new GameRunner(run.dataDir);
		OpenTitleMenu(again);
		again.Press(KeyCode.DownArrow);
		again.Press(KeyCode.Return, 10);
		Assert.Equal(19, again.app.gamPha);
		Assert.Contains("no1647", DrawRecord.Texts());
	}

	[Fact]
	public void EveryPageDrawsAfterAVolumeChange()
	{
		var run = new GameRunner();
		OpenTitleMenu(run);
		run.Press(KeyCode.DownArrow);
		run.Press(KeyCode.Return, 10);
		// Page 2: the reset row, the sliders and the version line; the effects volume one step up.
		run.Press(KeyCode.RightArrow, 20);
		Assert.Equal(4, run.app.selOptSta);
		Assert.Contains("no1634", DrawRecord.Texts());
		Assert.Contains("Ver:1.0.0a", DrawRecord.Texts());
		run.Press(KeyCode.DownArrow);
		run.Press(KeyCode.DownArrow);
		run.Press(KeyCode.RightArrow);
		Assert.Equal(25, run.app.sys_save[gameSystem.KEY_DIR_12]);
		// From the reset row: pages 3 and 4, and round to page 1, whose first row keeps its value.
		run.Press(KeyCode.UpArrow);
		run.Press(KeyCode.UpArrow);
		run.Press(KeyCode.RightArrow, 20);
		Assert.Contains("no1666", DrawRecord.Texts());
		run.Press(KeyCode.RightArrow, 20);
		run.Press(KeyCode.RightArrow, 20);
		Assert.Equal(0, run.app.selOptSta);
		Assert.Contains("no1703", DrawRecord.Texts());
		run.Press(KeyCode.Escape);
		Assert.True(run.Until(() => run.OnTitle, 30));
		run.Frames(2);
		Assert.Contains("no8000", DrawRecord.Texts());
		Assert.Empty(EngineLoop.exceptions);
		// A fresh start sets the effects volume from its own setting (25 of 50), not the music's.
		new GameRunner(run.dataDir).Frames(5);
		Assert.Equal(0.2f, Slb.SndDrv.se_vol, 3);
	}

	[Fact]
	public void CursorStaysInItsPage()
	{
		var run = new GameRunner();
		OpenTitleMenu(run);
		run.Press(KeyCode.DownArrow);
		run.Press(KeyCode.Return, 10);
		// Down past the last row reaches the licence button, then the first row again.
		for (int i = 0; i < 5; i++)
		{
			run.Press(KeyCode.DownArrow);
		}
		Assert.Equal(0, run.app.selOptSta);
		Assert.Equal(0, run.app.selOpt);
		// Page 2 has three rows: up from its first row, through the button, to its last.
		run.Press(KeyCode.RightArrow, 20);
		run.Press(KeyCode.UpArrow);
		run.Press(KeyCode.UpArrow);
		Assert.Equal(4, run.app.selOptSta);
		Assert.Equal(6, run.app.selOpt);
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void HelpPagesAndTheTitleTakesKeysAgain()
	{
		var run = new GameRunner();
		OpenTitleMenu(run);
		run.Press(KeyCode.DownArrow);
		run.Press(KeyCode.LeftArrow);
		run.Press(KeyCode.Return, 10);
		Assert.Equal(18, run.app.gamPha);
		// The first topic's page, one page on, and back to the top.
		run.Press(KeyCode.Return, 10);
		Assert.Equal(1, run.app.sys_menu_pha);
		run.Press(KeyCode.RightArrow);
		Assert.Equal(210, run.app.help_idx_sta);
		run.Press(KeyCode.LeftArrow);
		Assert.Equal(0, run.app.help_idx_sta);
		run.Press(KeyCode.Escape, 10);
		Assert.Equal(0, run.app.sys_menu_pha);
		run.Press(KeyCode.Escape);
		Assert.True(run.Until(() => run.OnTitle, 30));
		// Leaving the help held the screen one frame (not_flip_cnt); the title still moves.
		run.Frames(10);
		run.Press(KeyCode.RightArrow);
		Assert.Equal(3, run.app.selNum);
	}

	[Fact]
	public void PadConfigSettingIsKept()
	{
		var run = GameRunner.AtTitle();
		// Nothing in the game opens the pad configuration (58); the test does.
		run.app.gamPha = 58;
		run.Frames(10);
		Assert.Equal(59, run.app.gamPha);
		Assert.Equal(0, run.app.sys_save[101]);
		// Row 0 is OFF / ON: the cursor on ON stores it and saves.
		run.Press(KeyCode.RightArrow);
		Assert.Equal(1, run.app.sys_save[101]);
		// The ok and back buttons stay the pad's A and B.
		Assert.Equal((int)gameSystem.CSteamBridge.EButton.A, run.app.sys_save[102]);
		Assert.Equal((int)gameSystem.CSteamBridge.EButton.B, run.app.sys_save[103]);
		run.Press(KeyCode.Escape);
		Assert.True(run.Until(() => run.OnTitle, 30));

		var again = new GameRunner(run.dataDir);
		again.PastSignIn();
		Assert.Equal(1, again.app.sys_save[101]);
	}
}
