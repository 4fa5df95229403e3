using System.IO;
using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void TitleShowsSixItemsAndConfirmOpensOptions()
	{
		var run = GameRunner.AtTitle();
		run.Press(KeyCode.Return);
		var texts = DrawRecord.Texts();
		foreach (string item in new[] { "no98", "no97", "no99", "no93", "no92", "no8000" })
		{
			Assert.Contains(item, texts);
		}
		// Item 3 is the options.
		run.Press(KeyCode.DownArrow);
		run.Press(KeyCode.DownArrow);
		run.Press(KeyCode.DownArrow);
		Assert.Equal(3, run.app.selNum);
		run.Press(KeyCode.Return);
		Assert.True(run.Until(() => run.app.gamPha == 17 || run.app.gamPha == 19, 60));
	}

	[Fact]
	public void GreyedItemsRefuseAndChosenScreensComeBack()
	{
		var run = new GameRunner();
		// One save slot on disk enables load; there is no quick save, so continue stays greyed.
		File.WriteAllBytes(Path.Combine(run.dataDir, "savedata1"), new byte[19000]);
		run.PastSignIn();
		run.Press(KeyCode.Return);
		// With a save the cursor starts on load (item 2, top right); left twice is continue.
		Assert.Equal(2, run.app.selNum);
		run.Press(KeyCode.LeftArrow);
		run.Press(KeyCode.LeftArrow);
		Assert.Equal(1, run.app.selNum);
		run.Press(KeyCode.Return, 10);
		Assert.Equal(7, run.app.gamPha);
		// Item 0, new game: the difficulty screen, and back.
		run.Press(KeyCode.RightArrow);
		run.Press(KeyCode.Return);
		Assert.Equal(57, run.app.gamPha);
		run.Frames(10);
		run.Press(KeyCode.Escape);
		Assert.True(run.Until(() => run.OnTitle, 30));
		// Item 2, load: the slot list, not a slot picked by the same press, and back.
		run.Frames(10);
		run.Press(KeyCode.RightArrow);
		run.Press(KeyCode.Return, 10);
		Assert.Equal(21, run.app.gamPha);
		Assert.Equal(21, run.app.sys_menu_pha);
		run.Press(KeyCode.Escape);
		Assert.True(run.Until(() => run.OnTitle, 30));
	}

	static void AskExit(GameRunner run)
	{
		run.Press(KeyCode.Return);
		run.Press(KeyCode.DownArrow);
		run.Press(KeyCode.RightArrow);
		run.Press(KeyCode.RightArrow);
		Assert.Equal(5, run.app.selNum);
		run.Press(KeyCode.Return, 10);
		Assert.Contains("game_end_msg", DrawRecord.Texts());
	}

	[Fact]
	public void ExitAnsweredNoLeavesANewGameWithoutQuestion()
	{
		var run = GameRunner.AtTitle();
		AskExit(run);
		// The cursor starts on no: the title menu comes back.
		run.Press(KeyCode.Return, 10);
		Assert.Contains("no8000", DrawRecord.Texts());
		// Item 0, a new game, to the first map: no question there.
		run.Press(KeyCode.UpArrow);
		run.Press(KeyCode.LeftArrow);
		run.Press(KeyCode.Return);
		Assert.True(run.Until(() => run.app.gamPha == 57, 30));
		run.Frames(10);
		run.Press(KeyCode.Return);
		Assert.True(run.Until(() => run.app.gamPha == 13, 300));
		run.Frames(30);
		Assert.Equal(0, run.app.game_end_flg);
		Assert.DoesNotContain("game_end_msg", DrawRecord.Texts());
	}

	[Fact]
	public void ExitAnsweredYesEndsTheRun()
	{
		var run = GameRunner.AtTitle();
		AskExit(run);
		run.Press(KeyCode.LeftArrow);
		run.Press(KeyCode.Return);
		Assert.True(EngineLoop.quit);
	}
}
