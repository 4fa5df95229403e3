using System.Reflection;
using UnityEngine;
using Xunit;

public class WorldTests
{
	static object Call(GameRunner run, string name, params object[] args)
	{
		return typeof(gameSystem).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(run.game, args);
	}

	static GameRunner AtTitle()
	{
		var run = new GameRunner();
		Assert.True(run.Until(() => run.app.gamPha == 7, 400));
		run.Frames(10);
		return run;
	}

	// Nothing in the code calls tougijyou_ctrl or mayose_ctrl (their opener, the script's game
	// mode, is missing), so these run them each frame from a phase that does nothing of its own.
	static void Ctrl(GameRunner run, string ctrl, KeyCode key)
	{
		Input.Press(key);
		for (int i = 0; i < 4; i++)
		{
			run.Frames(1);
			Call(run, ctrl, run.app);
		}
	}

	[Fact]
	public void ArenaRefusesLockedCupsLockedRanksAndShortGoldThenTakesTheFee()
	{
		var run = AtTitle();
		run.app.gamPha = 999;
		Call(run, "hen_gold_add", run.app, 25);
		Call(run, "sel_ctrl_init", run.app, 0, 0, 3);
		// Cup 1 is locked until scr_flg[122] (cup 0's last rank won).
		Ctrl(run, "tougijyou_ctrl", KeyCode.DownArrow);
		Ctrl(run, "tougijyou_ctrl", KeyCode.Return);
		Assert.Equal(0, run.app.selGrp);
		Ctrl(run, "tougijyou_ctrl", KeyCode.UpArrow);
		Ctrl(run, "tougijyou_ctrl", KeyCode.Return);
		Assert.Equal(1, run.app.selGrp);
		// Rank 1 is locked until scr_flg[120].
		Ctrl(run, "tougijyou_ctrl", KeyCode.RightArrow);
		Ctrl(run, "tougijyou_ctrl", KeyCode.Return);
		Assert.Equal(1, run.app.selGrp);
		run.app.scr_flg[120] = 1;
		Ctrl(run, "tougijyou_ctrl", KeyCode.Return);
		Assert.Equal(2, run.app.selGrp);
		// Yes: rank 1 of cup 0 costs 20 of the 25 held.
		Ctrl(run, "tougijyou_ctrl", KeyCode.RightArrow);
		Ctrl(run, "tougijyou_ctrl", KeyCode.Return);
		Assert.Equal(1, run.app.scr_hensu[437]);
		Assert.Equal(0, run.app.scr_hensu[269]);
		Assert.Equal(1, run.app.scr_hensu[270]);
		Assert.Equal(5, Call(run, "sint_get", run.app, run.app.scr_hensu, 469));
		// Again with 5 left: the shortage notice (selGrp 3), nothing paid.
		run.app.scr_hensu[437] = 0;
		Ctrl(run, "tougijyou_ctrl", KeyCode.Return);
		Assert.Equal(3, run.app.selGrp);
		Assert.Equal(0, run.app.scr_hensu[437]);
		Assert.Equal(5, Call(run, "sint_get", run.app, run.app.scr_hensu, 469));
	}

	[Fact]
	public void TrainingHallPicksTheGroupOfThePlaceAndRocksNeedPoints()
	{
		var run = AtTitle();
		run.app.gamPha = 999;
		// The player stands on a cell of monster area 3.
		for (int x = 0; x < 4; x++)
		{
			run.app.map_emy_data[x] = new sbyte[] { 3, 3, 3, 3 };
		}
		run.app.map_cel_size = 60;
		run.app.gchr_x[run.app.plyIdx] = 120;
		run.app.gchr_y[run.app.plyIdx] = 120;
		Call(run, "mayose_init", run.app);
		// Rocks (type 0) need 10 paid points.
		Call(run, "kakin_dat_set", run.app, 5, 0);
		Ctrl(run, "mayose_ctrl", KeyCode.LeftArrow);
		Ctrl(run, "mayose_ctrl", KeyCode.Return);
		Assert.Equal(1, run.app.selMnu);
		// Monsters (type 1), yes: one of area 3's groups.
		Ctrl(run, "mayose_ctrl", KeyCode.RightArrow);
		Ctrl(run, "mayose_ctrl", KeyCode.Return);
		Assert.Equal(2, run.app.selMnu);
		Ctrl(run, "mayose_ctrl", KeyCode.RightArrow);
		Ctrl(run, "mayose_ctrl", KeyCode.Return);
		Assert.Equal(1, run.app.scr_hensu[437]);
		Assert.Equal(1, run.app.scr_flg[198]);
		var groups = (short[][])typeof(gameSystem).GetField("map_monster_group_tbl", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(run.game);
		Assert.Contains(run.app.scr_hensu[1238], groups[3]);
	}

	[Fact]
	public void TreasureBoxReadyGivesItsHarvestAndShowsIt()
	{
		var run = AtTitle();
		// Box 0 holds type 1, planted long ago: ready. Its harvest is item 1 x 3.
		run.app.scr_hensu[3696] = 1;
		run.app.scr_hensu[3702] = 1;
		run.app.scr_hensu[3708] = 3;
		run.app.scr_hensu[3714] = 2000;
		run.app.scr_hensu[3720] = 1;
		run.app.scr_hensu[3726] = 1;
		run.app.bk_gamPha = 13;
		run.app.gamPha = 82;
		run.Frames(12);
		// The first visit shows the chart; confirm closes it, then confirm opens box 0.
		run.Press(KeyCode.Return, 8);
		run.Press(KeyCode.Return, 8);
		Assert.Equal(3, run.app.selSubMnu);
		Assert.Equal(3, Call(run, "get_have_item_num", run.app, 1, 0));
		Assert.Contains("no2112no516num_str_large3no517", DrawRecord.Texts());
		// It grows again; back leaves for the field.
		Assert.Equal(1, run.app.scr_hensu[3696]);
		run.Press(KeyCode.Return, 8);
		run.Press(KeyCode.Escape, 8);
		Assert.Equal(13, run.app.gamPha);
	}
}
