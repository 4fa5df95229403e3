using UnityEngine;

/// <summary>
/// 課金データ・チケット・ストア連携
/// Premium points and tickets are kept in kakin_hensu, which is saved as short record 5:
/// [0] low and [1] high 16 bits of the points, [2] set to 1 once the record has been made,
/// [3] the tickets. Tickets are shared between save files; ticket_hensu[0] is the working count.
/// </summary>
public partial class gameSystem
{
	private const int KAKIN_DAT_REC = 5;
	private const int KAKIN_HENSU_TICKET = 3;

	private CSteamCommerce ConsumerCommerce;

	/// <summary>
	/// File index the premium shop saved to last; -1 until a save is made from the shop.
	/// </summary>
	private int indexAutoSaveKakinShop = -1;

	/// <summary>
	/// Shop group to come back to once the point purchase ends; -1 for none.
	/// </summary>
	private int memoPhaseKakinShop = -1;

	private bool isGoKakinPointThread = false;

	private bool ticket_zero = false;

	private Gatya.Object GatyaObject = null;

	/// <summary>
	/// Lottery category of each lottery page (row 1 is the one the shop reads): 0 premium weapon
	/// draw, 1 seed draw paid with item 367.
	/// </summary>
	private static sbyte[,] gatya_category_tbl = new sbyte[,]
	{
		{ 0, 1 },
		{ 0, 1 }
	};

	private static int gatya_item_draw_cnt = 1;
	private static int gatya_item_page = 1;

	/// <summary>
	/// Options that are sold in the store, in store item number order.
	/// </summary>
	private static int[] opt_npcommerce_item_tbl = new int[] { 0x13, 0x1F, 0x20, 0x21, 0x22, 0x23, 0x24 };

	//-----------------------
	// 課金データ
	//-----------------------
	private void kakin_dat_init(GameLib app)
	{
		for (int i = 0; i < app.kakin_hensu.Length; i++)
		{
			app.kakin_hensu[i] = 0;
		}
	}

	private void kakin_dat_read(GameLib app)
	{
		data_idx_load_short(app, app.kakin_hensu, KAKIN_DAT_REC, 0, app.kakin_hensu.Length);
	}

	private void kakin_dat_save(GameLib app)
	{
		data_idx_save_short(app, app.kakin_hensu, KAKIN_DAT_REC, 0, app.kakin_hensu.Length);
	}

	private int kakin_dat_get(GameLib app)
	{
		return (app.kakin_hensu[0] & 0xffff) | (app.kakin_hensu[1] << 16);
	}

	/// <summary>
	/// save_flg nonzero saves the record at once; with 0 the caller saves it.
	/// </summary>
	private void kakin_dat_set(GameLib app, int num, int save_flg)
	{
		app.kakin_hensu[0] = (short)(num & 0xffff);
		app.kakin_hensu[1] = (short)(num >> 16);
		if (save_flg != 0)
		{
			kakin_dat_save(app);
		}
	}

	private void kakin_dat_add(GameLib app, int num, int save_flg)
	{
		kakin_dat_set(app, kakin_dat_get(app) + num, save_flg);
	}

	/// <summary>
	/// Compares the points with num: 1 above, 0 equal, -1 below.
	/// </summary>
	private int kakin_dat_cmp(GameLib app, int num)
	{
		int point = kakin_dat_get(app);
		if (point > num)
		{
			return 1;
		}
		if (point < num)
		{
			return -1;
		}
		return 0;
	}

	//-----------------------
	// チケット
	//-----------------------
	private void InitTicket(GameLib app)
	{
		for (int i = 0; i < app.ticket_hensu.Length; i++)
		{
			app.ticket_hensu[i] = 0;
		}
	}

	/// <summary>
	/// Takes the ticket count from the premium data read last.
	/// </summary>
	private void SetTicket(GameLib app)
	{
		app.ticket_hensu[0] = (sbyte)app.kakin_hensu[KAKIN_HENSU_TICKET];
	}

	public int GetTicket(GameLib app)
	{
		return app.ticket_hensu[0];
	}

	/// <summary>
	/// Adds num (negative to spend) to the tickets kept in the premium data and saves it.
	/// </summary>
	public void AddTicket(GameLib app, int num)
	{
		app.ticket_hensu[0] = (sbyte)(app.kakin_hensu[KAKIN_HENSU_TICKET] + num);
		app.kakin_hensu[KAKIN_HENSU_TICKET] = app.ticket_hensu[0];
		kakin_dat_save(app);
	}

	//-----------------------
	// 課金ショップ
	//-----------------------
	private bool isKakinShop(GameLib app)
	{
		return app.kakin_shop_flg == 2 || app.kakin_shop_flg == 3;
	}

	/// <summary>
	/// Menu 9: the save screen that leads into the premium shop.
	/// </summary>
	private void menu_kakin_save_init(GameLib app)
	{
		kakin_menu_save_init(app, 1);
	}

	/// <summary>
	/// Leaving the premium shop from its save screen: back to menu 9.
	/// </summary>
	private void menu_kakin_ret(GameLib app)
	{
		app.kakin_shop_flg = 0;
		app.kakin_gatya_flg = 0;
		app.selSys = 0;
		app.selGrp = 0;
		app.selMnu = 9;
		app.cptDrw &= ~67108864;
		app.sftKeyChg = 3;
		app.sftKeyChg2 = 0;
	}

	/// <summary>
	/// Enters shop group grp (1 lottery, 2 point purchase) at its first screen.
	/// </summary>
	private void changePhaseKakinShop(GameLib app, int grp)
	{
		app.selGrp = (sbyte)grp;
		app.selSys = 1;
		app.selItm = 0;
		app.selAsk = 0;
		app.sftKeyChg = 3;
		app.sftKeyChg2 = 0;
		app.not_flip_cnt = 1;
	}

	private void returnKakinTopMenu(GameLib app)
	{
		app.selSys = 0;
		app.selItm = 0;
		kakin_sel_ctrl_init(app, app.selGrp);
	}

	/// <summary>
	/// Saves the game and the premium data after a purchase in the premium shop: the file the
	/// shop saved to (else the last used one), and file 3.
	/// </summary>
	private void requestSaveKakinShop(GameLib app, bool isNotify)
	{
		long play_time = now_get_game_time(app);
		long sys_time = now_get_sys_game_time(app);
		int num = indexAutoSaveKakinShop;
		if (num < 0)
		{
			num = app.sys_save[4] < 3 ? app.sys_save[4] : app.sys_save[4] + 1;
		}
		app.startGameTime = currentTimeMillis();
		game_save(app, play_time, sys_time, num);
		game_save(app, play_time, sys_time, 3);
		kakin_dat_save(app);
		requestNotifySaveNow(app, isNotify);
	}

	/// <summary>
	/// The sys_save[109] bit of shop group grp, set once points have come in through it.
	/// </summary>
	private int getBitSysKakinPointIn(int grp)
	{
		return 1 << grp;
	}

	//-----------------------
	// ポイント購入
	//-----------------------
	/// <summary>
	/// Goes to the store for points from shop group grp; memo is the group to come back to
	/// (-1 for the top menu). The store's list is read first, and the checkout opens once it is in.
	/// </summary>
	private void requestGoKakinPointThread(GameLib app, int grp, int memo)
	{
		memoPhaseKakinShop = memo;
		isGoKakinPointThread = true;
		loadBuyItemNpCommerce();
	}

	private bool isWaitGoKakinPointThread()
	{
		return isGoKakinPointThread;
	}

	/// <summary>
	/// Runs every frame in the shop: credits points the store has granted, and opens the checkout
	/// once a requested store read has come in.
	/// </summary>
	private void checkWaitGoKakinPointThread(GameLib app)
	{
		kakin_point_add_ctrl(app);
		if (!isGoKakinPointThread)
		{
			return;
		}
		getNpCommerce();
		if (ConsumerCommerce.IsLoadBuyItem())
		{
			return;
		}
		isGoKakinPointThread = false;
		displayNpCommerce(true);
	}

	//-----------------------
	// ストア
	//-----------------------
	private void loadBuyItemNpCommerce()
	{
		ConsumerCommerce.LoadBuyItem();
	}

	private void getNpCommerce()
	{
		ConsumerCommerce.GetCommerce();
	}

	private void displayNpCommerce(bool isDisplay)
	{
		ConsumerCommerce.DisplayShop(isDisplay);
	}

	private bool isDisplayShopNpCommerce()
	{
		return ConsumerCommerce.IsDisplayShop();
	}

	private bool isFinishShopNpCommerce()
	{
		return ConsumerCommerce.IsFinishShop();
	}

	/// <summary>
	/// While the store's checkout is open the shop behind it is dimmed.
	/// </summary>
	private void displayShopNpCommerce()
	{
		back_mesh_draw(gameLibWork);
	}

	/// <summary>
	/// Closes the store's checkout. Points it sold are queued for kakin_point_add_ctrl; an unpaid
	/// checkout grants nothing. Then back to the group the purchase was asked from, or to the top.
	/// </summary>
	private void finishShopNpCommerce()
	{
		GameLib app = gameLibWork;
		int point = ConsumerCommerce.FinishShop();
		if (point > 0)
		{
			kakin_point_add(app, point, 1);
			app.sys_save[109] |= (sbyte)getBitSysKakinPointIn(app.selGrp);
			data_idx_save(app, app.sys_save, 0, 0, 452);
		}
		if (memoPhaseKakinShop >= 0)
		{
			changePhaseKakinShop(app, memoPhaseKakinShop);
			memoPhaseKakinShop = -1;
		}
		else if (app.selSys != 0)
		{
			app.selSys = 0;
			app.sftKeyChg = 4;
			kakin_sel_ctrl_init(app, app.selGrp);
		}
	}

	/// <summary>
	/// Store item number of option optIdx, or -1 when the option is not sold.
	/// </summary>
	private int getOptIdxToNpCommerceItemNum(int optIdx)
	{
		for (int i = 0; i < opt_npcommerce_item_tbl.Length; i++)
		{
			if (opt_npcommerce_item_tbl[i] == optIdx)
			{
				return i;
			}
		}
		return -1;
	}

	private bool isEnableOptionAoc(int itemNum)
	{
		return ConsumerCommerce.IsBuyItem(itemNum);
	}

	/// <summary>
	/// The last encounter setting needs its store item.
	/// </summary>
	private bool isEnableEncountNpCommerce()
	{
		int itemNum = getOptIdxToNpCommerceItemNum(KEY_DIR_5);
		return itemNum != -1 && isEnableOptionAoc(itemNum);
	}

	/// <summary>
	/// Settings of options whose store item is not bought go back to 0, and the encounter setting
	/// leaves its last value.
	/// </summary>
	private void checkDisableOptionNpCommerce()
	{
		GameLib app = gameLibWork;
		sbyte[] opt_dat = opt_dat_idx_nor;
		for (int i = 0; i < opt_dat.Length; i++)
		{
			if (statOptNarabi[i] && !statOptEnable[i])
			{
				app.sys_save[sys_sav_tbl[opt_dat[i]]] = 0;
			}
		}
		if (!isEnableEncountNpCommerce() && app.sys_save[sys_sav_tbl[KEY_DIR_5]] >= opt_idx_cnt[KEY_DIR_5] - 1)
		{
			app.sys_save[sys_sav_tbl[KEY_DIR_5]] = 1;
		}
	}
}
