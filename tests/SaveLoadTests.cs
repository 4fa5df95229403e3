using System.IO;
using UnityEngine;
using Xunit;

public class SaveLoadTests
{
	// Title menu open, ready for the next key.
	static GameRunner ToTitleMenu(string dataDir = null)
	{
		var run = new GameRunner(dataDir);
		run.PastSignIn();
		run.Press(KeyCode.Return, 12);
		return run;
	}

	// The first map, two steps walked: right, then down.
	static GameRunner ToFieldAndWalk()
	{
		var run = GameRunner.InField();
		int x0 = run.app.gchr_object_x[run.app.plyIdx];
		int y0 = run.app.gchr_object_y[run.app.plyIdx];
		run.Press(KeyCode.RightArrow, 30);
		run.Press(KeyCode.DownArrow, 30);
		Assert.Equal(x0 + 60, run.app.gchr_object_x[run.app.plyIdx]);
		Assert.Equal(y0 + 60, run.app.gchr_object_y[run.app.plyIdx]);
		return run;
	}

	[Fact]
	public void SaveInFieldThenLoadFromTitle()
	{
		var run = ToFieldAndWalk();
		// Some money and five of item 1, as a shop or a chest would give.
		run.app.scr_hensu[469] = 1234;
		run.app.scr_hensu[470] = 0;
		run.app.scr_flg[721] = 5;
		// Menu, System (item 1), File 1, yes.
		run.Press(KeyCode.Escape, 30);
		foreach (KeyCode key in new[] { KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.LeftArrow })
		{
			run.Press(key, 12);
		}
		Assert.Equal(1, run.app.selMnu);
		run.Press(KeyCode.Return, 30);
		Assert.Equal(25, run.app.sys_menu_pha);
		run.Press(KeyCode.Return, 12);
		run.Press(KeyCode.RightArrow, 12);
		run.Press(KeyCode.Return, 12);
		Assert.Equal(27, run.app.sys_menu_pha);
		Assert.True(File.Exists(Path.Combine(run.dataDir, "savedata1")));
		Assert.Empty(EngineLoop.exceptions);
		short[] hensu = (short[])run.app.scr_hensu.Clone();
		sbyte[] flg = (sbyte[])run.app.scr_flg.Clone();
		int x = run.app.gchr_object_x[run.app.plyIdx];
		int y = run.app.gchr_object_y[run.app.plyIdx];

		// A second start on the same folder: Load (the title's cursor is on it), File 1, yes.
		var again = ToTitleMenu(run.dataDir);
		Assert.Equal(2, again.app.selNum);
		again.Press(KeyCode.Return, 12);
		Assert.Equal(21, again.app.gamPha);
		again.Press(KeyCode.Return, 12);
		Assert.Equal(22, again.app.sys_menu_pha);
		again.Press(KeyCode.RightArrow, 12);
		again.Press(KeyCode.Return, 4);
		Assert.True(again.Until(() => again.app.gamPha == 13, 300));
		again.Frames(30);
		// The first map's opening message played once in this game: the load shows none.
		Assert.Equal(0, (int)again.app.scr_msg_wait);
		Assert.Equal(-1, (int)again.app.scr_msg_idx);
		// Map, place, position, party, money and items as saved.
		Assert.Equal(hensu[460], again.app.scr_hensu[460]);
		Assert.Equal(hensu[461], again.app.scr_hensu[461]);
		Assert.Equal(x, again.app.gchr_object_x[again.app.plyIdx]);
		Assert.Equal(y, again.app.gchr_object_y[again.app.plyIdx]);
		for (int i = 1211; i < 1217; i++)
		{
			Assert.Equal(hensu[i], again.app.scr_hensu[i]);
		}
		Assert.Equal(1234, (again.app.scr_hensu[469] & 0xffff) | (again.app.scr_hensu[470] << 16));
		Assert.Equal(5, again.app.scr_flg[721]);
		for (int i = 600; i < 1050; i++)
		{
			Assert.Equal(flg[i], again.app.scr_flg[i]);
		}
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void ContinueLoadsTheQuickSaveWhereThePlayerStopped()
	{
		var run = ToFieldAndWalk();
		// No save from the menu: only the quick save, made once the player stopped.
		Assert.False(File.Exists(Path.Combine(run.dataDir, "savedata1")));
		int x = run.app.gchr_object_x[run.app.plyIdx];
		int y = run.app.gchr_object_y[run.app.plyIdx];

		// Continue (item 1) is where the title's cursor starts.
		var again = ToTitleMenu(run.dataDir);
		Assert.Equal(1, again.app.selNum);
		again.Press(KeyCode.Return, 4);
		Assert.True(again.Until(() => again.app.gamPha == 13, 300));
		again.Frames(30);
		Assert.Equal(x, again.app.gchr_object_x[again.app.plyIdx]);
		Assert.Equal(y, again.app.gchr_object_y[again.app.plyIdx]);
	}

	[Fact]
	public void EmptySlotIsRefused()
	{
		string dir = GameRunner.NewDataDir();
		// File 1 holds a game, so the title offers the load screen; file 2 is empty.
		File.WriteAllBytes(Path.Combine(dir, "savedata1"), new byte[19000]);
		var run = ToTitleMenu(dir);
		Assert.Equal(2, run.app.selNum);
		run.Press(KeyCode.Return, 12);
		Assert.Equal(21, run.app.gamPha);
		run.Press(KeyCode.RightArrow, 20);
		Assert.Equal(1, run.app.menu_csr);
		run.Press(KeyCode.Return, 12);
		// No question opens for the empty file.
		Assert.Equal(21, run.app.sys_menu_pha);
		Assert.Equal(21, run.app.gamPha);
		run.Press(KeyCode.LeftArrow, 20);
		run.Press(KeyCode.Return, 12);
		Assert.Equal(22, run.app.sys_menu_pha);
	}

	[Fact]
	public void ShortQuickSaveIsRefused()
	{
		string dir = GameRunner.NewDataDir();
		// The quick save file exists, so continue is offered, but it is too short to load.
		File.WriteAllBytes(Path.Combine(dir, "savedata4"), new byte[100]);
		var run = ToTitleMenu(dir);
		Assert.Equal(1, run.app.selNum);
		run.Press(KeyCode.Return, 12);
		Assert.Equal(7, run.app.gamPha);
		Assert.Equal(0, run.app.game_load_flg);
	}

	[Fact]
	public void SystemSaveIsKeptAcrossStarts()
	{
		var first = ToTitleMenu();
		sbyte[] sys = (sbyte[])first.app.sys_save.Clone();
		int points = (first.app.kakin_hensu[0] & 0xffff) | (first.app.kakin_hensu[1] << 16);
		int tickets = first.app.kakin_hensu[3];
		var second = ToTitleMenu(first.dataDir);
		// The first start's grant of points and tickets is not made again, and the options come
		// back as they were. The random seed (110..125) is drawn only on the first start that
		// reads a kept sys_save.
		Assert.Equal(points, (second.app.kakin_hensu[0] & 0xffff) | (second.app.kakin_hensu[1] << 16));
		Assert.Equal(tickets, second.app.kakin_hensu[3]);
		for (int i = 110; i < 126; i++)
		{
			sys[i] = second.app.sys_save[i];
		}
		Assert.Equal(sys, second.app.sys_save);
	}
}
