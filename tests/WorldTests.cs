using System.Reflection;
using UnityEngine;
using Xunit;

public class WorldTests
{
	static object Call(GameRunner run, string name, params object[] args)
	{
		return typeof(gameSystem).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(run.game, args);
	}

	// The arena keeper at 2,1 (from 3,3: up, left, and up to face him): confirm talks and his
	// message opens the arena (\G, 4) on its cups.
	static void ToArena(GameRunner run)
	{
		foreach (KeyCode key in new[] { KeyCode.UpArrow, KeyCode.LeftArrow, KeyCode.UpArrow })
		{
			run.Press(key, 20);
		}
		run.Press(KeyCode.Return, 40);
		Assert.Equal(4, run.app.scr_hensu[438]);
		Assert.Equal(3, run.app.scr_hensu[437]);
	}

	[Fact]
	public void ArenaRefusesLockedCupsLockedRanksAndShortGoldThenTakesTheFee()
	{
		var run = GameRunner.InField();
		var app = run.app;
		Call(run, "sint_set", app, app.scr_hensu, 469, 25);
		ToArena(run);
		// Cup 1 is locked until scr_flg[122] (cup 0's last rank won).
		run.Press(KeyCode.DownArrow);
		run.Press(KeyCode.Return);
		Assert.Equal(0, app.selGrp);
		run.Press(KeyCode.UpArrow);
		run.Press(KeyCode.Return);
		Assert.Equal(1, app.selGrp);
		// Rank 1 is locked until scr_flg[120].
		run.Press(KeyCode.RightArrow);
		run.Press(KeyCode.Return);
		Assert.Equal(1, app.selGrp);
		app.scr_flg[120] = 1;
		run.Press(KeyCode.Return);
		Assert.Equal(2, app.selGrp);
		// Yes: rank 1 of cup 0 costs 20 of the 25 held, and the arena closes onto the field.
		run.Press(KeyCode.RightArrow);
		run.Press(KeyCode.Return);
		Assert.Equal(0, app.scr_hensu[269]);
		Assert.Equal(1, app.scr_hensu[270]);
		Assert.Equal(5, Call(run, "sint_get", app, app.scr_hensu, 469));
		Assert.True(run.Until(() => app.scr_hensu[437] == 0 && app.scr_msg_wait == 0, 30));
		// Again with 5 left: the shortage notice (selGrp 3), nothing paid, the arena still open.
		run.Frames(10);
		run.Press(KeyCode.Return, 40);
		run.Press(KeyCode.Return);
		run.Press(KeyCode.RightArrow);
		run.Press(KeyCode.Return);
		run.Press(KeyCode.RightArrow);
		run.Press(KeyCode.Return);
		Assert.Equal(3, app.selGrp);
		Assert.Equal(3, app.scr_hensu[437]);
		Assert.Equal(5, Call(run, "sint_get", app, app.scr_hensu, 469));
	}

	[Fact]
	public void TrainingHallPicksTheGroupOfThePlaceAndRocksNeedPoints()
	{
		var run = GameRunner.InField();
		// From 1,5 (monster area 1) up to the keeper at 1,4: his message opens the hall (\G, 12)
		// with its first visit's guide, which confirm closes.
		foreach (KeyCode key in new[] { KeyCode.LeftArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.UpArrow })
		{
			run.Press(key, 20);
		}
		run.Press(KeyCode.Return, 40);
		Assert.Equal(12, run.app.scr_hensu[438]);
		run.Press(KeyCode.Return, 10);
		// Rocks (type 0) need 10 paid points.
		Call(run, "kakin_dat_set", run.app, 5, 0);
		run.Press(KeyCode.LeftArrow);
		run.Press(KeyCode.Return);
		Assert.Equal(1, run.app.selMnu);
		// Monsters (type 1), yes: one of area 1's groups, and the script goes on.
		run.Press(KeyCode.RightArrow);
		run.Press(KeyCode.Return);
		Assert.Equal(2, run.app.selMnu);
		run.Press(KeyCode.RightArrow);
		run.Press(KeyCode.Return);
		Assert.Equal(0, run.app.scr_hensu[437]);
		Assert.Equal(1, run.app.scr_flg[198]);
		var groups = (short[][])typeof(gameSystem).GetField("map_monster_group_tbl", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(run.game);
		Assert.Contains(run.app.scr_hensu[1238], groups[1]);
	}

	[Fact]
	public void TreasureBoxFromTheMenuIsPlantedAndGivesItsHarvest()
	{
		var run = GameRunner.InField();
		// One box (item 360) in stock.
		run.app.scr_flg[630] = 1;
		// The menu, then its change row's second button (right of the bottom row).
		run.Press(KeyCode.Escape, 40);
		run.Press(KeyCode.RightArrow, 15);
		run.Press(KeyCode.DownArrow, 15);
		run.Press(KeyCode.Return, 10);
		Assert.True(run.Until(() => run.app.gamPha == 83, 30));
		run.Frames(20);
		// The first visit shows the chart; confirm closes it. Box 0 is empty: its list holds the box.
		run.Press(KeyCode.Return, 20);
		run.Press(KeyCode.Return, 10);
		Assert.Equal(1, run.app.genCnt);
		Assert.Equal(360, run.app.have_item_list[0]);
		run.Press(KeyCode.Return, 10);
		run.Press(KeyCode.RightArrow, 10);
		run.Press(KeyCode.Return, 10);
		Assert.Equal(1, run.app.scr_hensu[3696]);
		Assert.Equal(0, run.app.scr_flg[630]);
		Assert.Contains("no508", DrawRecord.Texts());
		// A day later it is ready; confirm opens it and shows what it gave.
		run.app.scr_hensu[3714]--;
		run.Frames(2);
		Assert.Contains("no509", DrawRecord.Texts());
		int item = run.app.scr_hensu[3702];
		int have = (int)Call(run, "get_have_item_num", run.app, item, 0);
		run.Press(KeyCode.Return, 10);
		Assert.True(run.Until(() => run.app.selSubMnu == 3, 60));
		Assert.Equal(have + run.app.scr_hensu[3708], Call(run, "get_have_item_num", run.app, item, 0));
		Assert.Contains(run.app.sys_msg[0], DrawRecord.Texts());
		// Back to the field.
		run.Press(KeyCode.Return, 30);
		run.Press(KeyCode.Escape, 10);
		Assert.Equal(13, run.app.gamPha);
	}

	[Fact]
	public void WorldMapShowsTheMapWithThePlayerAndTheChestAndClosesBackToTheField()
	{
		var run = GameRunner.InField();
		// V, the help's map key (gameSystem.35.cs), once the first map's script has set scr_flg[138].
		run.Press(KeyCode.V, 10);
		Assert.Equal(41, run.app.gamPha);
		// The 10 x 8 map at 15 dots a tile, centred: origin 405, 260. The player stands on 3,3
		// (his mark blinks); the unopened chest on 7,5 is marked yellow.
		Assert.Equal(80, DrawRecord.items.FindAll(i => i.kind == "image").Count);
		Assert.True(DrawRecord.items.Exists(i => i.kind == "rect" && i.x == 510 && i.y == 335 && i.color == new Color(1f, 1f, 0f, 1f)));
		Assert.True(run.Until(() => DrawRecord.items.Exists(i => i.kind == "rect" && i.x == 450 && i.y == 305), 10));
		run.Press(KeyCode.Escape, 10);
		Assert.Equal(13, run.app.gamPha);
		// Confirm closes it the same way.
		run.Press(KeyCode.V, 10);
		run.Press(KeyCode.Return, 10);
		Assert.Equal(13, run.app.gamPha);
	}
}
