using UnityEngine;
using Xunit;

public class NewGameTests
{
	// Title item 0, the difficulty choice, then the first map: the new party stands in the field.
	static GameRunner NewGame(int difficulty)
	{
		var run = GameRunner.AtTitle();
		run.Press(KeyCode.Return);
		run.Frames(10);
		run.Press(KeyCode.Return);
		Assert.True(run.Until(() => run.app.gamPha == 57, 30));
		run.Frames(10);
		for (int i = 0; i < difficulty; i++)
		{
			run.Press(KeyCode.RightArrow, 6);
		}
		run.Press(KeyCode.Return);
		Assert.True(run.Until(() => run.app.gamPha == 13 && run.app.eveChrCnt > 0, 120));
		return run;
	}

	[Fact]
	public void NewGameReachesTheFieldWithTheFirstParty()
	{
		var run = NewGame(0);
		var app = run.app;
		// Map 1, place 0 (file 004); the player is character 0 at tile 3,3.
		Assert.Equal(1, (int)app.scr_hensu[460]);
		Assert.Equal(0, (int)app.scr_hensu[461]);
		Assert.Equal(0, app.plyIdx);
		Assert.Equal(180, (int)app.gchr_x[0]);
		Assert.Equal(180, (int)app.gchr_y[0]);
		// The party is character 0 alone, at level 1 with the level's base values.
		Assert.Equal(0, (int)app.scr_hensu[430]);
		Assert.Equal(-1, (int)app.scr_hensu[431]);
		Assert.Equal(1, (int)app.scr_hensu[899]);
		Assert.Equal(7, (int)app.scr_hensu[635]);
		Assert.Equal(7, (int)app.scr_hensu[571]);
		Assert.Equal(0, (int)app.scr_flg[140]);
		// The map's first message comes after the map name.
		Assert.True(run.Until(() => app.scr_msg[0] == "scr004_msg0" && app.scr_msg[1] == "scr004_msg1", 200));
	}

	[Fact]
	public void TheChosenDifficultyIsKept()
	{
		var run = NewGame(2);
		Assert.Equal(2, (int)run.app.scr_flg[140]);
		Assert.Equal(2, (int)run.app.sys_save[gameSystem.KEY_DIR_11]);
	}
}
