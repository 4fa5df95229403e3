using System.Reflection;
using UnityEngine;
using Xunit;

// The field menu: the back key opens it, each screen opens from its item and the back key returns.
public class MenuTests
{
	static object Call(GameRunner run, string name, params object[] args)
	{
		return typeof(gameSystem).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(run.game, args);
	}

	// Character 0's HP (two-word variable 555/1276) and attack with equipment.
	static int Hp(GameRunner run) { return (run.app.scr_hensu[555] & 0xffff) | (run.app.scr_hensu[1276] << 16); }
	static int Atk(GameRunner run) { return (int)Call(run, "chr_para_get", run.app, 0, 0); }

	// The back key opens the menu on item 8 (items); the cursor keys move in two columns.
	static void OpenMenu(GameRunner run, int item)
	{
		run.Press(KeyCode.Escape);
		Assert.True(run.Until(() => run.app.mnuFlg == 32 && run.app.menu_act_time == 0, 30));
		run.Frames(6);
		int sel = 8;
		if (item % 2 != 0)
		{
			run.Press(KeyCode.RightArrow, 6);
			sel = 9;
		}
		for (int i = sel; i > item; i -= 2)
		{
			run.Press(KeyCode.UpArrow, 6);
		}
		Assert.Equal(item, run.app.selMnu);
		run.Press(KeyCode.Return, 20);
	}

	[Fact]
	public void AHealingItemRaisesHpAndIsUsedUpWhileAFullTargetRefusesIt()
	{
		var run = GameRunner.InField();
		// Three of item 0 (heals half of 30) and a wounded leader.
		run.app.scr_flg[720] = 3;
		run.app.scr_hensu[555] = 5;
		run.app.scr_hensu[1276] = 0;
		OpenMenu(run, 8);
		Assert.Equal(0, run.app.have_item_list[0]);
		// Item, then the target.
		run.Press(KeyCode.Return, 20);
		Assert.Equal(128, run.app.mnuFlg & 128);
		run.Press(KeyCode.Return, 20);
		Assert.Equal(20, Hp(run));
		Assert.Equal(2, (int)run.app.scr_flg[720]);
		// Capped at the maximum.
		run.Press(KeyCode.Return, 20);
		Assert.Equal(30, Hp(run));
		Assert.Equal(1, (int)run.app.scr_flg[720]);
		// Full: the use is refused with a message and nothing changes.
		run.Press(KeyCode.Return, 20);
		Assert.NotEqual(0, run.app.dialogFlg);
		Assert.Contains("no276", DrawRecord.Texts());
		Assert.Equal(30, Hp(run));
		Assert.Equal(1, (int)run.app.scr_flg[720]);
		// Confirm closes it and the menu takes keys again; a second refusal draws only its text.
		run.Press(KeyCode.Return, 20);
		Assert.Equal(0, run.app.dialogFlg);
		run.Press(KeyCode.Return, 20);
		Assert.Contains("no276", DrawRecord.Texts());
		Assert.DoesNotContain("no161", DrawRecord.Texts());
		run.Press(KeyCode.Return, 20);
		run.Press(KeyCode.Escape, 20);
		Assert.Equal(0, run.app.mnuFlg & 128);
		Assert.Equal(1, (int)run.app.scr_flg[720]);
	}

	[Fact]
	public void TheSignInMessageShowsAtTheTitleAndTheMenuRefusesItemNine()
	{
		// Steam is never signed in here: the check runs out at frame 150 and the title says so.
		var run = new GameRunner();
		Assert.True(run.Until(() => run.app.dialogFlg != 0, 300));
		Assert.InRange(EngineLoop.frame, 150, 155);
		GameRunner.InField(run.PastSignIn());
		Assert.Equal(1, (int)run.app.scr_flg[29]);
		OpenMenu(run, 9);
		Assert.Equal(0, run.app.mnuFlg & gameSystem.KEY_DIR_2);
		Assert.Equal(9, run.app.selMnu);
	}

	[Fact]
	public void EquippingAWeaponRaisesAttack()
	{
		var run = GameRunner.WithTheChestWeapon();
		Assert.Equal(0, run.app.scr_hensu[1865] & 255);
		// The customised piece's slot (755) holds an accessory (226): the screen runs through it.
		run.app.scr_hensu[755] = 226;
		int atk = Atk(run);
		OpenMenu(run, 6);
		// The first visit shows a one-page guide; then the weapon slot, then the weapon.
		run.Press(KeyCode.Return, 20);
		run.Press(KeyCode.Return, 30);
		run.Press(KeyCode.Return, 20);
		Assert.Equal(90, (int)run.app.scr_hensu[675]);
		Assert.Equal(atk + 10, Atk(run));
		// The slot's list again: its second row takes the weapon off.
		run.Press(KeyCode.Return, 30);
		run.Press(KeyCode.DownArrow, 10);
		run.Press(KeyCode.Return, 20);
		Assert.Equal(-1, (int)run.app.scr_hensu[675]);
		Assert.Equal(atk, Atk(run));
		// Back closes the screen onto the menu's member choice, back leaves that, back again
		// closes the menu.
		run.Press(KeyCode.Escape, 20);
		Assert.Equal(32, run.app.mnuFlg);
		Assert.Equal(1, run.app.show_chr_sel);
		run.Press(KeyCode.Escape, 20);
		Assert.Equal(0, run.app.show_chr_sel);
		run.Press(KeyCode.Escape);
		Assert.True(run.Until(() => run.app.mnuFlg == 0, 30));
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void TacticsStoresTheChosenTacticAndALockedItemDoesNotOpen()
	{
		var run = GameRunner.InField();
		OpenMenu(run, 2);
		Assert.Equal(2, (int)run.app.scr_hensu[1174]);
		// Row 0 is the whole party; its list starts on tactic 0.
		run.Press(KeyCode.Return, 10);
		run.Press(KeyCode.DownArrow, 6);
		run.Press(KeyCode.DownArrow, 6);
		run.Press(KeyCode.DownArrow, 6);
		run.Press(KeyCode.Return, 10);
		Assert.Equal(3, (int)run.app.scr_hensu[1174]);
		run.Press(KeyCode.Escape, 20);
		Assert.Equal(32, run.app.mnuFlg);
		// Item 7, customize, is locked while character 0 is out of the battle formation.
		run.Press(KeyCode.RightArrow, 6);
		Keys(run, KeyCode.DownArrow, 2);
		Assert.Equal(7, run.app.selMnu);
		run.app.scr_hensu[1211] = -1;
		run.Press(KeyCode.Return, 20);
		Assert.Equal(32, run.app.mnuFlg);
		run.app.scr_hensu[1211] = 0;
		run.Press(KeyCode.Return, 20);
		Assert.Equal(48, run.app.mnuFlg);
	}

	[Fact]
	public void StatusHistoryAndFarmReturnToTheMenu()
	{
		var run = GameRunner.InField();
		// Status (item 0) lists the leader's two skills; back returns to the menu's cursor.
		OpenMenu(run, 0);
		Assert.True(run.app.menu_stat_skill_flg);
		Assert.Equal(2, run.app.have_item_list_max);
		run.Press(KeyCode.Escape, 20);
		Assert.Equal(32, run.app.mnuFlg);
		run.Press(KeyCode.DownArrow, 6);
		run.Press(KeyCode.RightArrow, 6);
		Assert.Equal(3, run.app.selMnu);
		// The message history is item 3; back closes it onto the menu.
		run.Press(KeyCode.Return, 20);
		Assert.Equal(1, run.app.rireki_disp_flg);
		run.Press(KeyCode.Escape, 20);
		Assert.Equal(0, run.app.rireki_disp_flg);
		Assert.Equal(32, run.app.mnuFlg);
		// Below the bottom row is a row of two; down from the right column lands on its right
		// half, the farm.
		for (int i = 0; i < 4; i++)
		{
			run.Press(KeyCode.DownArrow, 6);
		}
		Assert.Equal(1, run.app.top_change_menu_flg);
		run.Press(KeyCode.Return, 10);
		Assert.Equal(83, run.app.gamPha);
		// Its guide, then back to the field menu.
		run.Press(KeyCode.Return, 20);
		run.Press(KeyCode.Escape, 20);
		Assert.Equal(13, run.app.gamPha);
		Assert.Equal(32, run.app.mnuFlg);
	}

	static void Keys(GameRunner run, KeyCode key, int n, int frames = 6)
	{
		for (int i = 0; i < n; i++)
		{
			run.Press(key, frames);
		}
	}

	// The name keeper at 1,3 (from 3,3: left, and left again to face him): confirm talks and his
	// message opens name entry (\G, 8) for the leader, whose birthday is taken as entered already.
	[Fact]
	public void TheNameScreenRefusesAnEmptyNameAndTakesATypedOne()
	{
		var run = GameRunner.InField();
		run.app.scr_hensu[3505] = 1;
		run.Press(KeyCode.LeftArrow, 20);
		run.Press(KeyCode.LeftArrow, 20);
		run.Press(KeyCode.Return, 40);
		Assert.Equal(8, run.app.scr_hensu[438]);
		// The cursor starts on confirm (row 3, column 4); delete is row 3, column 0. The current
		// name "no1975" takes six deletes.
		Keys(run, KeyCode.LeftArrow, 4);
		Keys(run, KeyCode.Return, 6, 8);
		// Confirm with nothing typed is refused.
		Keys(run, KeyCode.RightArrow, 4);
		run.Press(KeyCode.Return, 8);
		Assert.Equal(3, run.app.scr_hensu[437]);
		Assert.Equal("no1975", run.app.ply_name_tbl[0]);
		// Row 0, column 0 picks the first keyboard (A to O on the character keys); then "A" and
		// "B", each taken once its key wait has run out.
		Keys(run, KeyCode.UpArrow, 3);
		Keys(run, KeyCode.LeftArrow, 4);
		run.Press(KeyCode.Return, 8);
		run.Press(KeyCode.RightArrow, 6);
		run.Press(KeyCode.Return, 45);
		run.Press(KeyCode.RightArrow, 6);
		run.Press(KeyCode.Return, 45);
		// Confirm, then yes: back on the field.
		Keys(run, KeyCode.DownArrow, 3);
		Keys(run, KeyCode.RightArrow, 2);
		run.Press(KeyCode.Return, 10);
		run.Press(KeyCode.RightArrow, 6);
		run.Press(KeyCode.Return, 10);
		Assert.Equal("AB", run.app.ply_name_tbl[0]);
		Assert.True(run.Until(() => run.app.scr_hensu[437] == 0 && run.app.scr_msg_wait == 0, 30));
		// The menu draws the leader's name.
		run.Press(KeyCode.Escape);
		Assert.True(run.Until(() => run.app.mnuFlg == 32 && run.app.menu_act_time == 0, 30));
		Assert.Contains("AB", DrawRecord.Texts());
	}
}
