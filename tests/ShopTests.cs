using UnityEngine;
using Xunit;

// The shops of the first map, from the title as the player goes: the item shop keeper at tile 7,2
// and the weapon shop keeper at 7,4 (both talked to from 7,3) buy and sell for gold; the premium
// terminal at 8,3 opens the premium shop, whose point purchase goes to the billing service, and
// its lottery draws with the tickets granted at first boot.
public class ShopTests
{
	// Gold is the two-word variable at scr_hensu[469]; item 0 is counted in scr_flg[720].
	static int gold(GameRunner run) { return (run.app.scr_hensu[469] & 0xffff) | (run.app.scr_hensu[470] << 16); }
	static int points(GameRunner run) { return (run.app.kakin_hensu[0] & 0xffff) | (run.app.kakin_hensu[1] << 16); }

	// Title, new game, first difficulty, the first map with its opening message closed; then four
	// steps right to tile 7,3.
	static GameRunner at_the_shops()
	{
		var run = GameRunner.InField();
		for (int i = 0; i < 4; i++)
		{
			run.Press(KeyCode.RightArrow, 20);
		}
		Assert.Equal(420, (int)run.app.gchr_x[0]);
		Assert.Equal(180, (int)run.app.gchr_y[0]);
		return run;
	}

	// Face the keeper, talk, pick the choice (0 buy, 1 sell) and close the keeper's last page.
	static void open_shop(GameRunner run, KeyCode face, int choice)
	{
		run.Press(face, 20);
		run.Press(KeyCode.Return, 60);
		for (int i = 0; i < choice; i++)
		{
			run.Press(KeyCode.DownArrow, 20);
		}
		run.Press(KeyCode.Return, 60);
		run.Press(KeyCode.Return, 20);
		Assert.Equal(choice + 1, run.app.scr_hensu[462]);
	}

	// The first row, one on the count drum, yes, and the result closed.
	static void deal_first_row(GameRunner run)
	{
		run.Press(KeyCode.Return, 20);
		run.Press(KeyCode.Return, 20);
		run.Press(KeyCode.RightArrow, 20);
		run.Press(KeyCode.Return, 20);
		run.Press(KeyCode.Return, 20);
	}

	[Fact]
	public void FieldShopSellsAnItemForGoldAndBuysItBack()
	{
		var run = at_the_shops();
		Assert.Equal(3000, gold(run));
		open_shop(run, KeyCode.UpArrow, 0);
		deal_first_row(run);
		Assert.Equal(2990, gold(run));
		Assert.Equal(1, run.app.scr_flg[720]);
		// Leaving closes the shop and the keeper can be talked to again.
		run.Press(KeyCode.Escape, 20);
		Assert.Equal(0, run.app.scr_hensu[462]);
		open_shop(run, KeyCode.UpArrow, 1);
		deal_first_row(run);
		// Sold at half price.
		Assert.Equal(2995, gold(run));
		Assert.Equal(0, run.app.scr_flg[720]);
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void FieldShopRefusesAWeaponWithoutEnoughGold()
	{
		var run = at_the_shops();
		open_shop(run, KeyCode.DownArrow, 0);
		Assert.Equal(90, run.app.shop_item_list[0]);
		// 5000 gold against 3000: the row is not taken.
		run.Press(KeyCode.Return, 20);
		Assert.Equal(0, (int)run.app.shop_sel_flg);
		Assert.Equal(3000, gold(run));
		// With the gold the same row sells.
		run.app.scr_hensu[469] = 6000 & 0xffff;
		run.app.scr_hensu[470] = 0;
		deal_first_row(run);
		Assert.Equal(1000, gold(run));
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void WeaponSaleFocusMovesAlongItsButtons()
	{
		// The chest's weapon 90; then right to 7,3.
		var run = GameRunner.WithTheChestWeapon();
		run.Press(KeyCode.RightArrow, 20);
		// A keeper that buys weapons from their slots (scr_hensu[448] 1) lists the weapon.
		run.app.scr_hensu[448] = 1;
		open_shop(run, KeyCode.DownArrow, 1);
		Assert.Equal(1, (int)run.app.mnuMax);
		// Down past the list goes to the buttons, right to the second one.
		run.Press(KeyCode.DownArrow, 20);
		Assert.Equal(1, (int)run.app.selOdr);
		run.Press(KeyCode.RightArrow, 20);
		Assert.Equal(1, (int)run.app.selGrp);
	}

	// The terminal at 8,3: the first visit shows the save screen and the item shop question;
	// leaving both closes it. The second visit opens on the shop's top menu.
	static GameRunner premium_top()
	{
		var run = at_the_shops();
		run.Press(KeyCode.RightArrow, 20);
		run.Press(KeyCode.Return, 40);
		Assert.Equal(3, run.app.scr_hensu[437]);
		run.Press(KeyCode.Escape, 40);
		run.Press(KeyCode.Return, 40);
		run.Press(KeyCode.Escape, 40);
		Assert.Equal(0, run.app.scr_hensu[437]);
		run.Press(KeyCode.Return, 40);
		Assert.Equal(3, run.app.scr_hensu[437]);
		Assert.Equal(0, (int)run.app.selSys);
		return run;
	}

	[Fact]
	public void PremiumPointPurchaseIsRefusedUnpaid()
	{
		var run = premium_top();
		Assert.Equal(800, points(run));
		// Group 2 buys points from the store.
		run.Press(KeyCode.DownArrow, 10);
		run.Press(KeyCode.DownArrow, 10);
		Assert.Equal(2, (int)run.app.selGrp);
		run.Press(KeyCode.Return, 40);
		Assert.Equal(800, points(run));
		try
		{
			BillingService.SetPaidForTest(true, 500);
			run.Press(KeyCode.Return, 40);
			Assert.Equal(1300, points(run));
		}
		finally
		{
			BillingService.SetPaidForTest(false, 0);
		}
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void LotteryDrawsWithATicketAndGivesItsPrize()
	{
		var run = premium_top();
		Assert.Equal(3, run.game.GetTicket(run.app));
		// Group 1 is the lottery: its list, draw, yes.
		run.Press(KeyCode.DownArrow, 10);
		run.Press(KeyCode.Return, 40);
		run.Press(KeyCode.Return, 40);
		Assert.Equal(9, (int)run.app.selItm);
		run.Press(KeyCode.RightArrow, 20);
		run.Press(KeyCode.Return, 80);
		Assert.Equal(5, (int)run.app.selItm);
		Assert.Equal(2, run.game.GetTicket(run.app));
		// No points were spent; the prize is one of the items 260..262 of the lottery table.
		Assert.Equal(800, points(run));
		Assert.Equal(1, run.app.scr_flg[720 + 260] + run.app.scr_flg[720 + 261] + run.app.scr_flg[720 + 262]);
		Assert.Empty(EngineLoop.exceptions);
	}
}
