using UnityEngine;
using Xunit;

// The shops: a field shop buys and sells for gold, the premium shop sends point purchases to the
// billing service, and the lottery draws with the tickets granted at first boot.
public class ShopTests
{
	// Gold is the two-word variable at scr_hensu[469]; item 0 is counted in scr_flg[720].
	static int gold(GameRunner run) { return (run.app.scr_hensu[469] & 0xffff) | (run.app.scr_hensu[470] << 16); }
	static int points(GameRunner run) { return (run.app.kakin_hensu[0] & 0xffff) | (run.app.kakin_hensu[1] << 16); }

	static GameRunner title()
	{
		var run = new GameRunner();
		Assert.True(run.Until(() => run.app.gamPha == 7, 400));
		run.Frames(10);
		return run;
	}

	// The field as the shop needs it: a running script whose first command is the one a shop
	// keeper's script runs, op 24 setting variable 462 (1 buy, 2 sell) with variable 464 the
	// shop kind (0 items, 1 weapons). tap_key_select is what choosing the keeper's shop message
	// with the confirm key leaves, so the confirm key picks rows.
	static GameRunner field_shop(int kind, int buy_sell, int have_gold)
	{
		var run = title();
		var app = run.app;
		app.gamPha = 13;
		app.eveChrCnt = 1;
		app.scr_msg_idx = -1;
		app.scr_idx = 0;
		app.tap_key_select = true;
		app.scr_hensu[464] = (short)kind;
		app.scr_hensu[469] = (short)have_gold;
		for (int i = 0; i < 150; i++)
		{
			app.scr_hensu[1865 + i] = -1;
		}
		sbyte[] code = { 24, unchecked((sbyte)0xce), 1, (sbyte)buy_sell, 0 };
		code.CopyTo(app.scr_data, 0);
		run.Frames(20);
		Assert.Equal(buy_sell, run.app.scr_hensu[462]);
		return run;
	}

	// Row, count drum, yes on the question, confirm.
	static void buy_first_row(GameRunner run)
	{
		run.Press(KeyCode.Return, 15);
		run.Press(KeyCode.Return, 15);
		run.Press(KeyCode.RightArrow, 15);
		run.Press(KeyCode.Return, 15);
	}

	[Fact]
	public void FieldShopSellsAnItemForGoldAndBuysItBack()
	{
		var run = field_shop(0, 1, 100);
		buy_first_row(run);
		Assert.Equal(90, gold(run));
		Assert.Equal(1, run.app.scr_flg[720]);

		run = field_shop(0, 2, 100);
		run.app.scr_flg[720] = 3;
		run.app.scr_hensu[462] = 0;
		run.app.scr_idx = 0;
		run.Frames(5);
		buy_first_row(run);
		// Sold at half price, one of three.
		Assert.Equal(105, gold(run));
		Assert.Equal(2, run.app.scr_flg[720]);
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void FieldShopRefusesWithoutEnoughGold()
	{
		var run = field_shop(0, 1, 5);
		buy_first_row(run);
		Assert.Equal(5, gold(run));
		Assert.Equal(0, run.app.scr_flg[720]);
		Assert.Equal(0, (int)run.app.shop_sel_flg);
		Assert.Empty(EngineLoop.exceptions);
	}

	// The premium shop's top menu as the in-game menu 9 leaves it after its save screen.
	static GameRunner premium_shop()
	{
		var run = title();
		run.app.gamPha = 81;
		run.app.kakin_shop_flg = 1;
		run.app.sys_save[200] = 1;
		run.app.selSys = 0;
		run.app.selGrp = 0;
		// The message store that a map's script set-up clears, and an empty weapon list.
		for (int i = 0; i < 5; i++)
		{
			run.app.now_scr_msg[i] = "";
		}
		for (int i = 0; i < 150; i++)
		{
			run.app.scr_hensu[1865 + i] = -1;
		}
		run.Frames(5);
		return run;
	}

	[Fact]
	public void PremiumPointPurchaseIsRefusedUnpaid()
	{
		var run = premium_shop();
		Assert.Equal(800, points(run));
		// Group 2 buys points from the store.
		run.Press(KeyCode.DownArrow, 15);
		run.Press(KeyCode.DownArrow, 15);
		Assert.Equal(2, run.app.selGrp);
		run.Press(KeyCode.Return, 20);
		Assert.Equal(800, points(run));
		try
		{
			BillingService.SetPaidForTest(true, 500);
			run.Press(KeyCode.Return, 20);
			Assert.Equal(1300, points(run));
		}
		finally
		{
			BillingService.SetPaidForTest(false, 0);
		}
	}

	[Fact]
	public void LotteryDrawsWithATicketAndGivesItsPrize()
	{
		var run = premium_shop();
		Assert.Equal(3, run.game.GetTicket(run.app));
		// Group 1 is the lottery: draw, yes, and the result.
		run.Press(KeyCode.DownArrow, 15);
		run.Press(KeyCode.Return, 40);
		run.Press(KeyCode.Return, 40);
		Assert.Equal(9, (int)run.app.selItm);
		run.Press(KeyCode.RightArrow, 15);
		run.Press(KeyCode.Return, 20);
		Assert.Equal(5, (int)run.app.selItm);
		Assert.Equal(2, run.game.GetTicket(run.app));
		// The prize is one of the items 260..262 of the lottery table.
		Assert.Equal(1, run.app.scr_flg[720 + 260] + run.app.scr_flg[720 + 261] + run.app.scr_flg[720 + 262]);
		Assert.Empty(EngineLoop.exceptions);
	}
}
