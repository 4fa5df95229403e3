using UnityEngine;
using Xunit;

public class FieldTests
{
	static void Step(GameRunner run, KeyCode key, int n = 1)
	{
		for (int i = 0; i < n; i++)
		{
			run.Press(key, 10);
		}
	}

	[Fact]
	public void TheWallStopsThePlayer()
	{
		var run = GameRunner.InField();
		Step(run, KeyCode.UpArrow);
		Assert.Equal(120, (int)run.app.gchr_y[0]);
		// Row 0 is wall: of three more presses only the first moves him.
		Step(run, KeyCode.UpArrow, 3);
		Assert.Equal(60, (int)run.app.gchr_y[0]);
		Assert.Equal(180, (int)run.app.gchr_x[0]);
	}

	[Fact]
	public void TalkingShowsTheVillagersMessage()
	{
		var run = GameRunner.InField();
		Step(run, KeyCode.UpArrow);
		Step(run, KeyCode.RightArrow, 3);
		// The villager at 6,2 stops him at 5,2.
		Assert.Equal(300, (int)run.app.gchr_x[0]);
		run.Press(KeyCode.Return);
		Assert.True(run.Until(() => run.app.scr_msg[0] == "scr004_msg2", 60));
	}

	[Fact]
	public void TheChestGivesItsItemOnce()
	{
		var run = GameRunner.InField();
		Step(run, KeyCode.DownArrow, 2);
		Step(run, KeyCode.RightArrow, 3);
		Assert.Equal(360, (int)run.app.gchr_x[0]);
		Assert.Equal(300, (int)run.app.gchr_y[0]);
		run.Press(KeyCode.Return);
		Assert.True(run.Until(() => run.app.scr_msg[0] == "scr004_msg3", 60));
		Assert.Equal(1, (int)run.app.scr_flg[720]);
		Assert.True(run.Until(() => run.app.scr_msg_put_cnt == run.app.scr_msg_cnt_max, 200));
		run.Frames(10);
		run.Press(KeyCode.Return, 10);
		Assert.Equal(0, (int)run.app.scr_msg_wait);
		// Opened: a second confirm gives nothing more.
		run.Press(KeyCode.Return, 30);
		Assert.Equal(1, (int)run.app.scr_flg[720]);
		Assert.Equal(0, (int)run.app.scr_msg_wait);
	}

	[Fact]
	public void TheDoorLoadsTheNextMap()
	{
		var run = GameRunner.InField();
		Step(run, KeyCode.DownArrow, 3);
		Step(run, KeyCode.RightArrow, 5);
		Assert.True(run.Until(() => run.app.gamPha == 13 && run.app.scr_hensu[460] == 2 && run.app.eveChrCnt > 0, 200));
		Assert.Equal(0, (int)run.app.scr_hensu[461]);
		Assert.Equal(120, (int)run.app.gchr_x[0]);
		Assert.Equal(360, (int)run.app.gchr_y[0]);
		// Its message closed, back through its door at 1,6: map 1 at 7,6, where the opening
		// message, once played, does not play again.
		Assert.True(run.Until(() => run.app.scr_msg_wait != 0 && run.app.scr_msg_put_cnt == run.app.scr_msg_cnt_max, 200));
		run.Frames(10);
		run.Press(KeyCode.Return, 10);
		Step(run, KeyCode.LeftArrow);
		Assert.True(run.Until(() => run.app.gamPha == 13 && run.app.scr_hensu[460] == 1 && run.app.eveChrCnt > 0, 200));
		Assert.Equal(420, (int)run.app.gchr_x[0]);
		run.Frames(30);
		Assert.Equal(0, (int)run.app.scr_msg_wait);
		Assert.Equal(-1, (int)run.app.scr_msg_idx);
		// The load's fade has ended and left no effect behind: the world map opens and closes.
		Assert.Equal(0, run.app.efe_draw_flg);
		run.Press(KeyCode.V, 10);
		Assert.Equal(41, run.app.gamPha);
		run.Press(KeyCode.Escape, 10);
		Assert.Equal(13, run.app.gamPha);
	}

	[Fact]
	public void TheHelpsSaveKeyOpensTheSaveScreenFromTheField()
	{
		var run = GameRunner.InField();
		// E, bound to soft key KEY_DIR_6: the save screen's file list.
		run.Press(KeyCode.E, 30);
		Assert.Equal(48, run.app.mnuFlg);
		Assert.Equal(25, run.app.sys_menu_pha);
	}

	[Fact]
	public void WalkingTheEncounterAreaStartsABattle()
	{
		var run = GameRunner.InField();
		Step(run, KeyCode.LeftArrow);
		Step(run, KeyCode.DownArrow, 2);
		bool battle = false;
		for (int i = 0; i < 40 && !battle; i++)
		{
			run.Press(i % 2 == 0 ? KeyCode.LeftArrow : KeyCode.RightArrow, 10);
			battle = run.app.gamPha >= 32 && run.app.gamPha != 13;
		}
		Assert.True(battle);
		Assert.Equal(1, (int)run.app.scr_hensu[478]);
	}
}
