/*
 * Rolls lottery rewards from the weighted tables below, grants and charges for them, keeps the
 * paid point balance, handles the shop and review menu jumps, and runs a 400-slot pool of moving
 * sprites drawn over the map. gatya_play drives each draw: it calls gatya_item_generate, which
 * writes a reward record into a caller-supplied buffer, then turns that record into inventory
 * through add_have_wep_item or item_chk, charges points or tickets, queues the reveal and saves.
 * Point changes go through kakin_point_add, which can instead park an amount in the static
 * kakin_point_add_req for kakin_point_add_ctrl to apply later. For the sprites, map_top_obj_init
 * clears the pool and calls map_top_obj_chk to choose whether and what spawns, map_top_obj_draw
 * spawns, moves, culls and draws them each frame, and map_top_obj_draw2 paints the full-screen
 * tint for the event mode.
 */
using UnityEngine;

public partial class gameSystem
{






	/// <summary>
	/// Single-draw cost. Weapon draws index it by selOpt and seed draws read [3]; kakin_dat_add
	/// deducts it only when no event is active and the player holds no ticket.
	/// </summary>
	private short[] gatya_price_tbl = new short[] { 100, 100, 100, 100 };

	/// <summary>
	/// Multi-draw costs: [0] becomes item_chk_cnt for the item 367 check in mode 1, [1] is deducted
	/// for a weapon multi-draw and [2] for a seed multi-draw.
	/// </summary>
	private short[] gatya_10_price_tbl = new short[] { 10, 1000, 1000 };

	/// <summary>
	/// Rarity weights laid out as [table][rank][tier]. gatya_item_generate reads table 0 for weapon
	/// draws and table 3 for seed draws, and the roll walks the weights of one row.
	/// </summary>
	private short[][][] gatya_rare_tbl = new short[][][]
	{
		new short[][] { new short[] { 70, 25, 5 }, new short[] { 70, 25, 5 }, new short[] { 70, 25, 5 }, new short[] { 70, 25, 5 }, new short[] { 70, 25, 5 } },
		new short[][] { new short[] { 70, 25, 5 }, new short[] { 70, 25, 5 }, new short[] { 70, 25, 5 }, new short[] { 70, 25, 5 }, new short[] { 70, 25, 5 } },
		new short[][] { new short[] { 70, 25, 5 }, new short[] { 70, 25, 5 }, new short[] { 70, 25, 5 }, new short[] { 70, 25, 5 }, new short[] { 70, 25, 5 } },
		new short[][] { new short[] { 70, 25, 5 }, new short[] { 70, 25, 5 }, new short[] { 70, 25, 5 }, new short[] { 70, 25, 5 }, new short[] { 70, 25, 5 } }
	};

	/// <summary>
	/// Attack value copied into wep_data[1], indexed [rank][tier].
	/// </summary>
	private short[][] gatya_atk_tbl = new short[][] { new short[] { 10, 20, 30 }, new short[] { 10, 20, 30 }, new short[] { 10, 20, 30 }, new short[] { 10, 20, 30 }, new short[] { 10, 20, 30 } };

	/// <summary>
	/// Candidate reward ids laid out as [rank][weapon type][tier][choice]; gatya_item_generate
	/// picks one choice at random from the innermost array.
	/// </summary>
	private short[][][][] gatya_item_tbl = new short[][][][]
	{
		new short[][][] { new short[][] { new short[] { 260 }, new short[] { 261 }, new short[] { 262 } }, new short[][] { new short[] { 260 }, new short[] { 261 }, new short[] { 262 } }, new short[][] { new short[] { 260 }, new short[] { 261 }, new short[] { 262 } }, new short[][] { new short[] { 260 }, new short[] { 261 }, new short[] { 262 } }, new short[][] { new short[] { 260 }, new short[] { 261 }, new short[] { 262 } } },
		new short[][][] { new short[][] { new short[] { 260 }, new short[] { 261 }, new short[] { 262 } }, new short[][] { new short[] { 260 }, new short[] { 261 }, new short[] { 262 } }, new short[][] { new short[] { 260 }, new short[] { 261 }, new short[] { 262 } }, new short[][] { new short[] { 260 }, new short[] { 261 }, new short[] { 262 } }, new short[][] { new short[] { 260 }, new short[] { 261 }, new short[] { 262 } } },
		new short[][][] { new short[][] { new short[] { 260 }, new short[] { 261 }, new short[] { 262 } }, new short[][] { new short[] { 260 }, new short[] { 261 }, new short[] { 262 } }, new short[][] { new short[] { 260 }, new short[] { 261 }, new short[] { 262 } }, new short[][] { new short[] { 260 }, new short[] { 261 }, new short[] { 262 } }, new short[][] { new short[] { 260 }, new short[] { 261 }, new short[] { 262 } } },
		new short[][][] { new short[][] { new short[] { 260 }, new short[] { 261 }, new short[] { 262 } }, new short[][] { new short[] { 260 }, new short[] { 261 }, new short[] { 262 } }, new short[][] { new short[] { 260 }, new short[] { 261 }, new short[] { 262 } }, new short[][] { new short[] { 260 }, new short[] { 261 }, new short[] { 262 } }, new short[][] { new short[] { 260 }, new short[] { 261 }, new short[] { 262 } } },
		new short[][][] { new short[][] { new short[] { 260 }, new short[] { 261 }, new short[] { 262 } }, new short[][] { new short[] { 260 }, new short[] { 261 }, new short[] { 262 } }, new short[][] { new short[] { 260 }, new short[] { 261 }, new short[] { 262 } }, new short[][] { new short[] { 260 }, new short[] { 261 }, new short[] { 262 } }, new short[][] { new short[] { 260 }, new short[] { 261 }, new short[] { 262 } } }
	};

	/// <summary>
	/// Seed rewards laid out as [rank][tier][entry]. Each entry is a flat list of (item id, count)
	/// pairs, so the entries here each grant one item.
	/// </summary>
	private short[][][][] gatya_seed_item_tbl = new short[][][][]
	{
		new short[][][] { new short[][] { new short[] { 260, 1 } }, new short[][] { new short[] { 261, 1 } }, new short[][] { new short[] { 262, 1 } } },
		new short[][][] { new short[][] { new short[] { 260, 1 } }, new short[][] { new short[] { 261, 1 } }, new short[][] { new short[] { 262, 1 } } },
		new short[][][] { new short[][] { new short[] { 260, 1 } }, new short[][] { new short[] { 261, 1 } }, new short[][] { new short[] { 262, 1 } } },
		new short[][][] { new short[][] { new short[] { 260, 1 } }, new short[][] { new short[] { 261, 1 } }, new short[][] { new short[] { 262, 1 } } },
		new short[][][] { new short[][] { new short[] { 260, 1 } }, new short[][] { new short[] { 261, 1 } }, new short[][] { new short[] { 262, 1 } } }
	};


	/// <summary>
	/// Opens the store page for pack_name through Application.OpenURL, clears the review request
	/// and sets sys_save[KEY_DIR_18] before data_idx_save, so the stored block already holds the
	/// flag.
	/// </summary>
	private void review_jump_set(gameSystem.GameLib app)
	{
		Application.OpenURL("market://details?id=" + pack_name);
		app.review_flg = 0;
		back_draw_cnt = 3;
		// Script changes happen only while title_jump is 0: flag 185 is raised here, and below,
		// script variable 438 goes from 9 to 0 with 437 set to 1, and cptDrw is masked.
		if (app.title_jump == 0)
		{
			app.scr_flg[185] = 1;
		}
		app.sys_save[KEY_DIR_18] = 1;
		data_idx_save(app, app.sys_save, 0, 0, 452);
		if (app.title_jump == 0)
		{
			if ((int)app.scr_hensu[438] == 9)
			{
				app.scr_hensu[437] = 1;
				app.scr_hensu[438] = 0;
			}
			app.cptDrw &= -67108865;
		}
	}

	/// <summary>
	/// Copies selSys, selGrp and selAsk into selOpt, selUse and selSubMnu before the resets below
	/// overwrite them.
	/// </summary>
	private void kakin_menu_save_init(gameSystem.GameLib app, short mode)
	{
		app.selOpt = app.selSys;
		app.selUse = app.selGrp;
		app.selSubMnu = app.selAsk;
		// Mode 0 records a review request; any other mode is stored as kakin_jump_flg.
		if (mode == 0)
		{
			app.review_flg = 1;
		}
		else
		{
			app.kakin_jump_flg = mode;
		}
		// Outside the shop, the player's position and facing and three script variables are
		// stashed, the menu cursors and item state are reset and menu_save_init runs. Inside the
		// shop only menu_save_init runs, and kakin_shop_flg moves to 2.
		if (app.kakin_shop_flg == 0)
		{
			app.selMnu = 1;
			app.selSys = 0;
			app.not_flip_cnt = 2;
			// The player character's x, y and facing go into script variables 455, 456 and 1271.
			app.scr_hensu[455] = (short)app.gchr_object_x[(int)app.plyIdx];
			app.scr_hensu[456] = (short)app.gchr_object_y[(int)app.plyIdx];
			app.scr_hensu[1271] = (short)app.gchr_muki[(int)app.plyIdx];
			// Script variables 437, 438 and 258 are kept in keep_msg_game alongside the position.
			app.keep_msg_game[0] = (short)app.scr_hensu[437];
			app.keep_msg_game[1] = (short)app.scr_hensu[438];
			app.keep_msg_game[2] = (short)app.scr_hensu[258];
			app.mnuFlg = gameSystem.KEY_DIR_SHARP;
			app.player_max = (sbyte)this.player_num_get(app);
			app.map_name_pha = 0;
			app.itemIdxSta = 0;
			app.itemIdx = 0;
			app.show_stat_sel = 0;
			app.show_chr = 0;
			app.selGrp = 0;
			app.selCurPos = -1;
			app.selCurSubPos = -1;
			app.item_use_mode = 0;
			app.use_item_num = -1;
			app.use_item_chr = -1;
			app.sub_cock_draw_cancel_flg = 0;
			this.menu_save_init(app);
			app.sftKeyChg = 0;
		}
		else
		{
			this.menu_save_init(app);
			app.kakin_shop_flg = 2;
		}
	}

	/// <summary>
	/// Amounts of zero or less are ignored in both modes. With set_flg 0 the amount is added.
	/// Otherwise the balance is set to setPoint by adding the difference from kakin_dat_get: a
	/// balance of 300 with setPoint 500 adds 200, and a balance of 800 adds -300. The 99999 cap in
	/// kakin_point_add still applies.
	/// </summary>
	private void kakin_point_set(gameSystem.GameLib app, int setPoint, int set_flg = 0)
	{
		if (setPoint <= 0)
		{
			return;
		}
		if (set_flg == 0)
		{
			this.kakin_point_add(app, setPoint, 0);
		}
		else
		{
			int num = this.kakin_dat_get(app);
			int num2 = setPoint - num;
			this.kakin_point_add(app, num2, 0);
		}
	}

	/// <summary>
	/// Applies an amount deferred by kakin_point_add with req nonzero, then clears the request so
	/// it is added once; a zero request does nothing.
	/// </summary>
	public void kakin_point_add_ctrl(gameSystem.GameLib app)
	{
		if (gameSystem.kakin_point_add_req != 0)
		{
			this.kakin_point_add(app, gameSystem.kakin_point_add_req, 0);
			gameSystem.kakin_point_add_req = 0;
		}
	}

	/// <summary>
	/// With req nonzero the amount only replaces any pending kakin_point_add_req and the balance is
	/// left alone. Otherwise it is added to the current balance, capped at 99999 (99990 + 20 gives
	/// 99999), and written back with kakin_dat_set. Nothing bounds the result from below, so a
	/// negative addPoint lowers the balance.
	/// </summary>
	private void kakin_point_add(gameSystem.GameLib app, int addPoint, int req = 0)
	{
		int num = this.kakin_dat_get(app);
		if (req != 0)
		{
			gameSystem.kakin_point_add_req = addPoint;
			return;
		}
		num += addPoint;
		if (num > 99999)
		{
			num = 99999;
		}
		this.kakin_dat_set(app, num, 1);
	}

	/// <summary>
	/// Rolls one reward for the rank and returns its rarity tier, writing the reward into wep_data.
	/// Weapon mode layout: [0] id, [1] attack, [2] count of extra pairs, then pairs from index 3.
	/// Seed mode layout: [0] pair count, [1] entry number across tiers, then (item, count) pairs
	/// from index 2.
	/// </summary>
	private int gatya_item_generate(gameSystem.GameLib app, int wep_type, int rank, short[] wep_data)
	{
		short[,] array = new short[4, 2];
		int num = this.srnd_i(app, 1, 100L);
		int result;
		int num2;
		if (app.kakin_gatya_mode == 0)
		{
			num2 = 0;
			// Tier walk: each weight is subtracted until the roll falls below the current one.
			// With weights 70, 25, 5 a roll of 80 passes tier 0 (80 >= 70 leaves 10) and stops at
			// tier 1 because 10 < 25.
			while (num2 < this.gatya_rare_tbl[0][rank].Length)
			{
				if (num < (int)this.gatya_rare_tbl[0][rank][num2])
				{
					break;
				}
				num -= (int)this.gatya_rare_tbl[0][rank][num2];
				num2++;
			}
			// During an event the tier is forced to 0 whatever the roll gave.
			if (app.gatya_event_flg != 0)
			{
				num2 = 0;
			}
			int num3 = this.gatya_item_tbl[rank][wep_type][num2].Length;
			num = this.srnd_i(app, 1, (long)num3);
			short value = this.gatya_item_tbl[rank][wep_type][num2][num];
			short num4 = this.gatya_atk_tbl[rank][num2];
			// num5 is the count of extra pairs copied from array; it is 0, so every pair slot from
			// index 3 on is set to -1 and wep_data[2] is 0.
			int num5 = 0;
			wep_data[0] = value;
			wep_data[1] = num4;
			wep_data[2] = (short)num5;
			int num6 = 0;
			for (int i = 3; i < wep_data.Length; i += 2)
			{
				if (num6 < num5)
				{
					wep_data[i] = array[num6, 0];
					wep_data[i + 1] = array[num6, 1];
					num6++;
				}
				else
				{
					wep_data[i] = -1;
					wep_data[i + 1] = -1;
				}
			}
		}
		else
		{
			// Seed mode walks rarity table 3 in the same way.
			num2 = 0;
			while (num2 < this.gatya_rare_tbl[3][rank].Length)
			{
				if (num < (int)this.gatya_rare_tbl[3][rank][num2])
				{
					break;
				}
				num -= (int)this.gatya_rare_tbl[3][rank][num2];
				num2++;
			}
			if (app.gatya_event_flg != 0)
			{
				num2 = 0;
			}
			int num7 = this.gatya_seed_item_tbl[rank][num2].Length;
			short num8 = (short)this.srnd_i(app, 1, (long)num7);
			// The buffer is zeroed first so slots past the copied pairs read 0.
			for (int i = 0; i < wep_data.Length; i++)
			{
				wep_data[i] = 0;
			}
			// Pair count is the entry length halved; an entry {260, 1} gives 1.
			wep_data[0] = (short)((int)this.gatya_seed_item_tbl[rank][num2][(int)num8].Length / 2);
			// wep_data[1] numbers the entry across all tiers of the rank: the entry counts of
			// lower tiers are summed and the chosen index is added. With one entry per tier, a
			// pick k in tier 2 gives 2 + k.
			int num9 = 0;
			for (int i = 0; i < num2; i++)
			{
				num9 += this.gatya_seed_item_tbl[rank][i].Length;
			}
			wep_data[1] = (short)(num9 + (int)num8);
			for (int i = 0; i < this.gatya_seed_item_tbl[rank][num2][(int)num8].Length; i++)
			{
				wep_data[2 + i] = this.gatya_seed_item_tbl[rank][num2][(int)num8][i];
			}
		}
		result = num2;
		return result;
	}

	/// <summary>
	/// Performs a draw and returns the highest rarity tier obtained. ret_wep_idx receives the
	/// weapon slot from add_have_wep_item for a single weapon, renzoku_wep_idx_save[0] for a weapon
	/// multi-draw, 0 for item or seed rewards, and -1 when test_flg is set. In test mode only the
	/// roll runs: nothing is granted, charged, drawn or saved.
	/// </summary>
	private short gatya_play(gameSystem.GameLib app, byte mode, out int ret_wep_idx, bool test_flg)
	{
		short result = 0;
		if (!test_flg)
		{
			// The ticket count is cached, and the nakama counters are cleared so the check after
			// the draw reflects only this call.
			app.gatya_ticket_num = this.GetTicket(app);
			app.gatya_nakama_max_cnt = 0;
			app.gatya_nakama_max_flg = 0;
			// gatya_renzoku_flg selects the multi-draw path; the else branch below handles a
			// single draw.
			if (app.gatya_renzoku_flg != 0)
            {
                app.gatya_renzoku_idx = 1;
                app.gatya_rare_cnt = 0;
                this.draw_2d_req_init(app);
                short num = 0;
                int num2;
                if (app.kakin_gatya_mode == 0)
                {
                    // Mode 1 uses start effect 1 and rolls rank 0 with weapon type 0; other modes
                    // use effect 0, weapon type selOdr and rank selOpt + 1.
                    if (mode == 1)
                    {
                        this.GatyaObject = Gatya.Object.Init(480 + this.screen_ofx, 320 + this.screen_ofy, gameSystem.gatya_start_effect[1]);
                    }
                    else
                    {
                        this.GatyaObject = Gatya.Object.Init(480 + this.screen_ofx, 320 + this.screen_ofy, gameSystem.gatya_start_effect[0]);
                    }
                    for (int i = 0; i < gacha_renzoku_max_get(app); i++)
                    {
                        if (mode == 1)
                        {
                            app.renzoku_wep_rare_save[i] = (short)gatya_item_generate(app, 0, 0, app.generate_data);
                        }
                        else
                        {
                            app.renzoku_wep_rare_save[i] = (short)gatya_item_generate(app, (int)app.selOdr, (int)(sbyte)(app.selOpt + 1), app.generate_data);
                        }
                        // num keeps the highest tier across all rolls for the return value.
                        num = ((num < app.renzoku_wep_rare_save[i]) ? app.renzoku_wep_rare_save[i] : num);
                        app.gatya_icon_show_flg[i] = true;
                        // Ids of 170 and above are granted as plain items through item_chk, and
                        // their name is kept for the reveal text; lower ids are weapons added with
                        // add_have_wep_item.
                        if (app.generate_data[0] >= 170)
                        {
                            app.renzoku_wep_idx_save[i] = app.generate_data[0];
                            this.item_chk(app, app.renzoku_wep_idx_save[i], 1);
                            app.code_put_work_str[0] = gameSystem.item_nam_tbl[app.renzoku_wep_idx_save[i]];
                        }
                        else if (app.generate_data[2] == 1)
                        {
                            app.renzoku_wep_idx_save[i] = this.add_have_wep_item(app, (int)app.generate_data[0], 0, new short[]
                            {
    app.generate_data[1],
    app.generate_data[3],
    app.generate_data[4]
                            });
                        }
                        else if (app.generate_data[2] == 2)
                        {
                            app.renzoku_wep_idx_save[i] = this.add_have_wep_item(app, (int)app.generate_data[0], 0, new short[]
                            {
    app.generate_data[1],
    app.generate_data[3],
    app.generate_data[4],
    app.generate_data[5],
    app.generate_data[6]
                            });
                        }
                        else if (app.generate_data[2] == 3)
                        {
                            app.renzoku_wep_idx_save[i] = this.add_have_wep_item(app, (int)app.generate_data[0], 0, new short[]
                            {
    app.generate_data[1],
    app.generate_data[3],
    app.generate_data[4],
    app.generate_data[5],
    app.generate_data[6],
    app.generate_data[7],
    app.generate_data[8]
                            });
                        }
                        else
                        {
                            app.renzoku_wep_idx_save[i] = this.add_have_wep_item(app, (int)app.generate_data[0], 0, new short[]
                            {
    app.generate_data[1],
    app.generate_data[3],
    app.generate_data[4],
    app.generate_data[5],
    app.generate_data[6],
    app.generate_data[7],
    app.generate_data[8],
    app.generate_data[9],
    app.generate_data[10]
                            });
                        }
                        // The reveal card's rarity is the tier plus one, except in mode 1 where
                        // the tier is used unchanged.
                        Gatya.Item item = new Gatya.Item((mode != 1) ? (app.renzoku_wep_rare_save[i] + 1) : app.renzoku_wep_rare_save[i], app.renzoku_wep_idx_save[i]);
                        // Text depends on the id range. Ids of 260 and up use no991 with the saved
                        // name. Ids 170 to 259 use no992 with the name and amr_def_tbl[id - 170].
                        // Lower ids describe the weapon from scr_hensu[1865 + id]: its low byte
                        // plus 90 and its high byte feed the name and attack helpers.
                        if (item.ItemID >= 260)
                        {
                            item.text = string.Format(GTEXT.TEXT.no991, app.code_put_work_str[0]);
                        }
                        else if (item.ItemID >= 170)
                        {
                            item.text = string.Format(GTEXT.TEXT.no992, app.code_put_work_str[0], get_str_large_num(app, (int)amr_def_tbl[item.ItemID - 170], 1));
                        }
                        else
                        {
                            int ln = (int)(short)(app.scr_hensu[1865 + (int)item.ItemID] & 255) + 90;
                            short num3 = (short)(app.scr_hensu[1865 + (int)item.ItemID] >> 8 & 255);
                            item.text = string.Format(GTEXT.TEXT.no993, get_wep_name_code(app, ln, get_wep_param(app, (int)num3, 1), get_wep_slot_num(app, (int)num3), 0), get_str_large_num(app, get_wep_atk(app, ln, (int)num3, 3, 0), 1));
                        }
                        this.GatyaObject.SetItemList(item);
                        // Tiers 2 and above are counted in gatya_rare_cnt.
                        if (app.renzoku_wep_rare_save[i] >= 2)
                        {
                            app.gatya_rare_cnt++;
                        }
                    }
                    result = num;
                    ret_wep_idx = (int)app.renzoku_wep_idx_save[0];
                    // Mode 1 pays through item_chk on item 367 with item_chk_cnt set from
                    // gatya_10_price_tbl[0]; other modes deduct gatya_10_price_tbl[1] points.
                    if (mode == 1)
                    {
                        app.item_chk_cnt = (int)this.gatya_10_price_tbl[0];
                        this.item_chk(app, 367, 0);
                        this.Update_Counter(app, 1234, 10);
                    }
                    else
                    {
                        this.kakin_dat_add(app, (int)(this.gatya_10_price_tbl[1] * -1), 0);
                        this.Update_Counter(app, 1234, 11);
                    }
                    this.GatyaObject.StartAnimation();
                }
                else
                {
                    // The seed multi-draw always makes 11 rolls with start effect 400, and every
                    // roll uses weapon type 0.
                    this.GatyaObject = Gatya.Object.Init(480 + this.screen_ofx, 320 + this.screen_ofy, 400);
                    for (int i = 0; i < 11; i++)
                    {
                        if (mode == 1)
                        {
                            app.renzoku_wep_rare_save[i] = (short)gatya_item_generate(app, 0, 0, app.generate_data);
                        }
                        else
                        {
                            app.renzoku_wep_rare_save[i] = (short)gatya_item_generate(app, 0, (int)(sbyte)(app.selOpt + 1), app.generate_data);
                        }
                        num = ((num < app.renzoku_wep_rare_save[i]) ? app.renzoku_wep_rare_save[i] : num);
                        if (app.renzoku_wep_rare_save[i] >= 2)
                        {
                            app.gatya_rare_cnt++;
                        }
                        // Here renzoku_wep_idx_save holds the pair count. Each pair's id and count
                        // are kept in the renzoku save arrays and granted through item_chk, with
                        // item_chk_cnt set to that pair's count. j ends on the last pair's item id
                        // for the card and stays 1 when there are no pairs.
                        app.renzoku_wep_idx_save[i] = app.generate_data[0];
                        int j = 1;
                        for (num2 = 0; num2 < (int)app.generate_data[0]; num2++)
                        {
                            app.renzoku_item_no_save[i, num2] = app.generate_data[2 + num2 * 2];
                            app.renzoku_item_num_save[i, num2] = app.generate_data[3 + num2 * 2];
                            app.item_chk_cnt = (int)app.generate_data[3 + num2 * 2];
                            this.item_chk(app, (int)app.generate_data[2 + num2 * 2], 1);
                            app.code_put_work_str[0] = gameSystem.item_nam_tbl[(int)app.generate_data[2 + num2 * 2]];
                            j = (int)app.generate_data[2 + num2 * 2];
                        }
                        Gatya.Item obj = new Gatya.Item((mode != 1) ? (app.renzoku_wep_rare_save[i] + 1) : app.renzoku_wep_rare_save[i], j);
                        obj.text = app.code_put_work_str[0];
                        this.GatyaObject.SetItemList(obj);
                    }
                    result = num;
                    ret_wep_idx = 0;
                    // The seed multi-draw deducts gatya_10_price_tbl[2] points in every mode.
                    this.kakin_dat_add(app, (int)(this.gatya_10_price_tbl[2] * -1), 0);
                }
                this.GatyaObject.StartAnimation();
                // Both game times are read before startGameTime is reset. The game is saved to
                // slot sys_save[4] when that value is below 3, otherwise to the next slot up, and
                // then always to slot 3. A value of 1 saves slots 1 and 3; a value of 3 saves
                // slots 4 and 3.
                long num4 = this.now_get_game_time(app);
                long num5 = this.now_get_sys_game_time(app);
                this.ticket_zero = false;
                app.startGameTime = this.currentTimeMillis();
                if ((int)app.sys_save[4] < 3)
                {
                    this.game_save(app, num4, num5, (int)app.sys_save[4]);
                }
                else
                {
                    this.game_save(app, num4, num5, (int)(app.sys_save[4] + 1));
                }
                this.game_save(app, num4, num5, 3);
                this.data_idx_save_short(app, app.kakin_hensu, 5, 0, app.kakin_hensu.Length);
                this.requestNotifySaveNow(app, false);
            }
            else
			{
				this.draw_2d_req_init(app);
				if (app.kakin_gatya_mode == 0)
				{
					if (mode == 1)
					{
						result = (short)this.gatya_item_generate(app, 0, 0, app.generate_data);
						this.item_chk(app, 367, 0);
						this.Update_Counter(app, 1234, 1);
					}
					else
					{
						result = (short)this.gatya_item_generate(app, (int)app.selOdr, (int)(sbyte)(app.selOpt + 1), app.generate_data);
						// Points are deducted only outside events and when no ticket is held;
						// otherwise a ticket is spent further down.
						if (app.gatya_event_flg == 0 && this.GetTicket(app) <= 0)
						{
							this.kakin_dat_add(app, (int)(this.gatya_price_tbl[(int)app.selOpt] * -1), 0);
						}
						this.Update_Counter(app, 1234, 1);
					}
					// Result image id is 5100 + tier, plus 1 unless kakin_gatya_flg is 1; tier 2
					// gives 5102 or 5103.
					if (app.kakin_gatya_flg == 1)
					{
						this.draw_2d_req(app, 5100 + (int)result, 480 + this.screen_ofx, 320 + this.screen_ofy, 0, 1);
					}
					else
					{
						this.draw_2d_req(app, 5100 + (int)result + 1, 480 + this.screen_ofx, 320 + this.screen_ofy, 0, 1);
					}
					app.gatya_icon_show_flg[0] = true;
					// Same id split as the multi-draw path: item rewards report ret_wep_idx 0, and
					// weapons report the slot add_have_wep_item returns.
					if (app.generate_data[0] >= 170)
					{
						ret_wep_idx = 0;
						app.renzoku_wep_idx_save[0] = app.generate_data[0];
						this.item_chk(app, (int)app.renzoku_wep_idx_save[0], 1);
					}
					else
					{
						if (app.generate_data[2] == 1)
						{
							ret_wep_idx = this.add_have_wep_item(app, (int)app.generate_data[0], 0, new short[]
							{
								app.generate_data[1],
								app.generate_data[3],
								app.generate_data[4]
							});
						}
						else if (app.generate_data[2] == 2)
						{
							ret_wep_idx = this.add_have_wep_item(app, (int)app.generate_data[0], 0, new short[]
							{
								app.generate_data[1],
								app.generate_data[3],
								app.generate_data[4],
								app.generate_data[5],
								app.generate_data[6]
							});
						}
						else if (app.generate_data[2] == 3)
						{
							ret_wep_idx = this.add_have_wep_item(app, (int)app.generate_data[0], 0, new short[]
							{
								app.generate_data[1],
								app.generate_data[3],
								app.generate_data[4],
								app.generate_data[5],
								app.generate_data[6],
								app.generate_data[7],
								app.generate_data[8]
							});
						}
						else
						{
							ret_wep_idx = this.add_have_wep_item(app, (int)app.generate_data[0], 0, new short[]
							{
								app.generate_data[1],
								app.generate_data[3],
								app.generate_data[4],
								app.generate_data[5],
								app.generate_data[6],
								app.generate_data[7],
								app.generate_data[8],
								app.generate_data[9],
								app.generate_data[10]
							});
						}
						app.renzoku_wep_idx_save[0] = (short)ret_wep_idx;
					}
				}
				else
				{
					// In seed mode, mode 1 skips both the roll and the charge, leaving result 0.
					if (mode != 1)
					{
						result = (short)this.gatya_item_generate(app, 0, 1, app.generate_data);
						if (app.gatya_event_flg == 0 && this.GetTicket(app) <= 0)
						{
							this.kakin_dat_add(app, (int)(this.gatya_price_tbl[3] * -1), 0);
						}
					}
					if (app.kakin_gatya_flg == 1)
					{
						// Seed result images start at 5105 + tier, with the same +1 rule as weapon
						// results.
						this.draw_2d_req(app, 5105 + (int)result, 480 + this.screen_ofx, 320 + this.screen_ofy, 0, 1);
					}
					else
					{
						this.draw_2d_req(app, 5105 + (int)result + 1, 480 + this.screen_ofx, 320 + this.screen_ofy, 0, 1);
					}
					// Every (item, count) pair is granted; renzoku_wep_idx_save[0] ends holding
					// the last item id.
					for (int i = 0; i < (int)app.generate_data[0]; i++)
					{
						app.item_chk_cnt = (int)app.generate_data[3 + i * 2];
						this.item_chk(app, (int)app.generate_data[2 + i * 2], 1);
						app.renzoku_wep_idx_save[0] = app.generate_data[2 + i * 2];
					}
					ret_wep_idx = 0;
				}
				// Event draws skip the save and the ticket handling entirely.
				if (app.gatya_event_flg == 0)
				{
					long num4 = this.now_get_game_time(app);
					long num5 = this.now_get_sys_game_time(app);
					app.startGameTime = this.currentTimeMillis();
					if ((int)app.sys_save[4] < 3)
					{
						this.game_save(app, num4, num5, (int)app.sys_save[4]);
					}
					else
					{
						this.game_save(app, num4, num5, (int)(app.sys_save[4] + 1));
					}
					this.game_save(app, num4, num5, 3);
					this.ticket_zero = false;
					// When a ticket is held and kakin_gatya_flg is not 1, one ticket is spent, the
					// cached count drops and item 368 is checked; ticket_zero is set when that was
					// the last one. Otherwise kakin_hensu is saved.
					if (this.GetTicket(app) > 0 && app.kakin_gatya_flg != 1 && app.gatya_event_flg == 0)
					{
						this.AddTicket(app, -1);
						app.gatya_ticket_num--;
						this.item_chk(app, 368, 0);
						if (this.GetTicket(app) == 0)
						{
							this.ticket_zero = true;
						}
					}
					else
					{
						this.data_idx_save_short(app, app.kakin_hensu, 5, 0, app.kakin_hensu.Length);
					}
					this.requestNotifySaveNow(app, false);
				}
			}
			// If gatya_nakama_max_flg was set during this call, gatya_nakama_max_cnt is added as
			// tickets and item 368's count is set to the new ticket total.
			if (app.gatya_nakama_max_flg != 0)
			{
				this.AddTicket(app, app.gatya_nakama_max_cnt);
				app.gatya_nakama_max_cnt = 0;
				this.item_dat_set2(app, 368, this.GetTicket(app));
			}
		}
		else
		{
			// Test mode makes the same rank and type choice as a real draw but has no other
			// effects.
			if (app.kakin_gatya_mode == 0)
			{
				if (mode == 1)
				{
					result = (short)this.gatya_item_generate(app, 0, 0, app.generate_data);
				}
				else
				{
					result = (short)this.gatya_item_generate(app, (int)app.selOdr, (int)(sbyte)(app.selOpt + 1), app.generate_data);
				}
			}
			else if (mode != 1)
			{
				result = (short)this.gatya_item_generate(app, 0, 1, app.generate_data);
			}
			ret_wep_idx = -1;
		}
		return result;
	}

	/// <summary>
	/// Sets the sideways drift for type 1 sprites. vec 0 and 2 get 5 when scr_hensu[460] is
	/// positive, otherwise 4 or 8 depending on scr_flg[KEY_DIR_23]. vec 0 negates the value (for
	/// example -5), and any other vec leaves 0. map_top_obj_draw multiplies it by 65535 before
	/// adding it.
	/// </summary>
	private void map_top_obj_wind_set(gameSystem.GameLib app, int vec)
	{
		app.map_top_obj_wind = 0;
		if (vec == 0 || vec == 2)
		{
			if ((int)app.scr_hensu[460] <= 0)
			{
				if ((int)app.scr_flg[gameSystem.KEY_DIR_23] == 0)
				{
					app.map_top_obj_wind = 4;
				}
				else
				{
					app.map_top_obj_wind = 8;
				}
			}
			else
			{
				app.map_top_obj_wind = 5;
			}
			if (vec == 0)
			{
				app.map_top_obj_wind *= -1;
			}
		}
	}

	/// <summary>
	/// Returns the index of the first scr_stop rectangle containing the point, where [0] and [1]
	/// are inclusive left and top and [2] and [3] are exclusive right and bottom. It returns 0 when
	/// nothing matches, so a miss reads the same as area 0.
	/// </summary>
	private int map_stop_area_chk(gameSystem.GameLib app, int x, int y)
	{
		int i = 0;
		int result = 0;
		while (i < app.scr_stop_cnt)
		{
			if (x >= (int)app.scr_stop[i][0] && x < (int)app.scr_stop[i][2] && y >= (int)app.scr_stop[i][1] && y < (int)app.scr_stop[i][3])
			{
				result = i;
				break;
			}
			i++;
		}
		return result;
	}

	/// <summary>
	/// Same test as map_stop_area_chk, but returns -1 on a miss, so area 0 and no area stay
	/// distinct.
	/// </summary>
	private int map_stop_area_chk2(gameSystem.GameLib app, int x, int y)
	{
		int num = 0;
		int result = -1;
		while (num < app.scr_stop_cnt)
		{
			if (x >= (int)app.scr_stop[num][0] && x < (int)app.scr_stop[num][2] && y >= (int)app.scr_stop[num][1] && y < (int)app.scr_stop[num][3])
			{
				result = num;
				break;
			}
			num++;
		}
		return result;
	}

	/// <summary>
	/// Clears the event state and frees all 400 slots: use -1 marks a slot free and ptn -1 means
	/// nothing is drawn. map_top_obj_chk then decides whether spawning is on. Speeds, time, alpha
	/// and work are left alone here because map_top_obj_make sets them whenever it takes a slot.
	/// </summary>
	private void map_top_obj_init(gameSystem.GameLib app)
	{
		app.map_top_obj_on = 0;
		app.map_top_obj_make_time = 0;
		app.map_top_obj_make_time_max = 0;
		app.map_top_obj_type = 0;
		app.map_top_obj_mode = 0;
		app.map_top_obj_sub_time = 0;
		for (int i = 0; i < 400; i++)
		{
			app.map_top_obj_use[i] = -1;
			app.map_top_obj_x[i] = 0;
			app.map_top_obj_y[i] = 0;
			app.map_top_obj_ptn[i] = -1;
		}
		this.map_top_obj_chk(app);
	}

	/// <summary>
	/// Takes the first free slot and returns its index, or -1 when all 400 are in use. Callers pass
	/// positions and speeds already multiplied by 65535, and map_top_obj_draw divides by 65535 to
	/// get pixels.
	/// </summary>
	private int map_top_obj_make(gameSystem.GameLib app, int type, int x, int y, int ptn, int spdx, int spdy)
	{
		int num = 0;
		while (num < 400)
		{
			if (app.map_top_obj_use[num] == -1)
			{
				break;
			}
			num++;
		}
		int result;
		if (num < 400)
		{
			app.map_top_obj_use[num] = (sbyte)type;
			app.map_top_obj_x[num] = x;
			app.map_top_obj_y[num] = y;
			app.map_top_obj_ptn[num] = ptn;
			app.map_top_obj_spdx[num] = spdx;
			app.map_top_obj_spdy[num] = spdy;
			app.map_top_obj_time[num] = 0;
			app.map_top_obj_alpha[num] = 100;
			app.map_top_obj_work[num] = 0;
			result = num;
		}
		else
		{
			result = -1;
		}
		return result;
	}

	/// <summary>
	/// When scr_hensu[460] is 0 or less, type 0 spawning is on everywhere. Otherwise row
	/// scr_hensu[460] - 1 of top_obj_make_area_tbl is read: element 0 is the type and the rest are
	/// stop-area indices. Spawning turns on only if the player's current area is listed, and
	/// because map_stop_area_chk returns 0 on a miss, a row listing 0 also matches positions
	/// outside every area.
	/// </summary>
	private void map_top_obj_chk(gameSystem.GameLib app)
	{
		sbyte b = 0;
		if ((int)app.scr_hensu[460] <= 0)
		{
			app.map_top_obj_on = 1;
			app.map_top_obj_type = 0;
		}
		else
		{
			int num = this.map_stop_area_chk(app, (int)app.gchr_x[(int)app.plyIdx], (int)app.gchr_y[(int)app.plyIdx]);
			for (int i = 1; i < this.top_obj_make_area_tbl[(int)app.scr_hensu[460] - 1].Length; i++)
			{
				if ((int)this.top_obj_make_area_tbl[(int)app.scr_hensu[460] - 1][i] == num)
				{
					b = 1;
					app.map_top_obj_type = (int)this.top_obj_make_area_tbl[(int)app.scr_hensu[460] - 1][0];
					break;
				}
			}
			app.map_top_obj_on = b;
		}
	}

	/// <summary>
	/// Runs each frame and does nothing while scr_flg[139] is set. A nonzero rireki_disp_flg
	/// freezes spawning, the frame counter, object timers and type 1 and 2 movement, but type 0 and
	/// 3 sprites keep moving.
	/// </summary>
	private void map_top_obj_draw(gameSystem.GameLib app)
	{
		if (app.map_top_obj_on != 0 && (int)app.scr_flg[139] == 0)
		{
			if (app.rireki_disp_flg == 0)
			{
				app.map_top_obj_make_time++;
				if (app.map_top_obj_type == 0 || app.map_top_obj_type == 3)
				{
					// Spawning happens on multiples of 600 frames, and only while scr_flg[182] is
					// 0.
					if (app.map_top_obj_make_time % 600 == 0 && (int)app.scr_flg[182] == 0)
					{
						// For type 3 at a spawn tick in mode 0, a srnd(app) % 100 below KEY_DIR_16
						// with no script lock or waiting message starts the event in mode 1. The
						// check below then skips the ordinary spawn, because type 3 spawns only in
						// mode 0.
						if (app.map_top_obj_type == 3 && app.map_top_obj_mode == 0 && this.srnd(app) % 100 < gameSystem.KEY_DIR_16 && !this.Scr_lock_chk(app) && app.scr_msg_wait == 0)
						{
							app.map_top_obj_mode = 1;
						}
						if (app.map_top_obj_type == 0 || app.map_top_obj_mode == 0)
						{
							// Picks one of rows 0 to 7 of top_obj_make_tbl: [0] is an x offset,
							// [1] the base pattern (plus 0 to 2), and [2] and [3] the speeds. When
							// the layer is zoomed, the x offset is doubled and measured from half
							// a screen left of scr_x. The start then sits 320 higher, and in both
							// cases twice the pattern height above the scroll position.
							int num = this.srnd(app) & 7;
							int num2 = this.top_obj_make_tbl[num, 1] + this.srnd(app) % 3;
							int num3;
							int num4;
							if (this.layer_zoom[1] != 1f || this.zoom_normal_flg != 0)
							{
								num3 = (int)app.scr_x - this.screen_width / 2 + this.top_obj_make_tbl[num, 0] * 2 + this.srnd(app) % 120 - 60;
								num4 = (int)app.scr_y - 320 - this.get_ptn_height(app, num2) * 2;
							}
							else
							{
								num3 = (int)app.scr_x + this.top_obj_make_tbl[num, 0] + this.srnd(app) % 120 - 60;
								num4 = (int)app.scr_y - this.get_ptn_height(app, num2) * 2;
							}
							this.map_top_obj_make(app, 0, num3 * 65535, num4 * 65535, num2, this.top_obj_make_tbl[num, 2], this.top_obj_make_tbl[num, 3]);
						}
					}
					// Event state machine: mode 1 lasts 10 frames and then becomes 2. Mode 2 ends
					// in mode 3 when scripts lock or a message waits, or on a 40 percent chance
					// every 300 frames. Mode 3 lasts 20 frames and returns to 0.
					if (app.map_top_obj_type == 3 && app.map_top_obj_mode >= 1)
					{
						if (app.map_top_obj_mode == 3)
						{
							app.map_top_obj_sub_time++;
							if (app.map_top_obj_sub_time >= 20)
							{
								app.map_top_obj_mode = 0;
								app.map_top_obj_sub_time = 0;
							}
						}
						else if (app.map_top_obj_mode == 1)
						{
							app.map_top_obj_sub_time++;
							if (app.map_top_obj_sub_time >= 10)
							{
								app.map_top_obj_mode = 2;
								app.map_top_obj_sub_time = 0;
							}
						}
						else if (app.map_top_obj_mode == 2)
						{
							if (this.Scr_lock_chk(app) || app.scr_msg_wait != 0)
							{
								app.map_top_obj_mode = 3;
								app.map_top_obj_sub_time = 0;
							}
							else if (app.map_top_obj_make_time % 300 == 0 && this.srnd(app) % 100 < 40)
							{
								app.map_top_obj_mode = 3;
								app.map_top_obj_sub_time = 0;
							}
							// Every 5 frames a row of 24 type 3 sprites is spread over 1.5 screen
							// widths, starting half a screen left of the visible edge. num2 can
							// only be 0 or 5, so alternate rows shift left by half a spacing. Each
							// sprite moves about 20 right and 40 down per frame, and its work
							// value is set to 330 only when a slot was free.
							if (app.map_top_obj_make_time % 5 == 0)
							{
								int num2 = app.map_top_obj_make_time % 10;
								int num5 = 24;
								for (int i = 0; i < num5; i++)
								{
									int num = -this.screen_ofx - this.screen_width / 2 + (this.screen_width + this.screen_width / 2) / num5 * i + this.srnd(app) % 20 - 10 - (this.screen_width + this.screen_width / 2) / num5 / 10 * num2;
									int num3 = -this.screen_ofy - 50 + this.srnd(app) % 30;
									int num4 = this.map_top_obj_make(app, 3, num * 65535, num3 * 65535, -1, (20 - (this.srnd(app) % 20 - 10)) * 65535, (40 - (this.srnd(app) % 20 - 10)) * 65535);
									if (num4 >= 0)
									{
										app.map_top_obj_work[num4] = 330;
									}
								}
							}
						}
					}
				}
				else if (app.map_top_obj_type == 2 && app.map_top_obj_make_time % 600 == 0)
				{
                    // Type 2 draws from rows 8 to 15. A random variant 0 to 7 is packed into the
                    // top byte of the pattern value, and the low 24 bits keep the pattern id for
                    // the height lookup and for drawing.
                    int num7 = (this.srnd(app) & 7) + 8;
                    int num8 = this.top_obj_make_tbl[num7, 1] | (this.srnd(app) & 7) << 24;
                    int num3;
                    int num4;
                    if (this.layer_zoom[1] != 1f || this.zoom_normal_flg != 0)
                    {
                        num3 = (int)app.scr_x - this.screen_width / 2 + this.top_obj_make_tbl[num7, 0] * 2 + this.srnd(app) % 120 - 60;
                        num4 = (int)app.scr_y - 320 - this.get_ptn_height(app, num8 & 16777215);
                    }
                    else
                    {
                        num3 = (int)app.scr_x + this.top_obj_make_tbl[num7, 0] + this.srnd(app) % 120 - 60;
                        num4 = (int)app.scr_y - this.get_ptn_height(app, num8 & 16777215);
                    }
                    this.map_top_obj_make(app, 2, num3 * 65535, num4 * 65535, num8, this.top_obj_make_tbl[num7, 2], this.top_obj_make_tbl[num7, 3]);
				}
			}
			// Wind is scaled by 65535 to match the sprite coordinates.
			int num10 = (int)(app.map_top_obj_wind * 65535);
			// Clipping is off while the pool draws and is turned back on after the loop.
			this.clip_enable_flg = false;
			for (int j = 0; j < 400; j++)
			{
				if (app.map_top_obj_use[j] >= 0)
				{
					int num3 = 0;
					int num4 = 0;
					// Type 0 moves in map coordinates and is converted to screen coordinates by
					// subtracting the scroll. While the event runs its alpha drops 10 a frame, so
					// an object at 100 reaches 0 in 10 frames and is culled.
					if (app.map_top_obj_use[j] == 0)
					{
						app.map_top_obj_x[j] += app.map_top_obj_spdx[j];
						app.map_top_obj_y[j] += app.map_top_obj_spdy[j];
						num3 = app.map_top_obj_x[j] / 65535 - (int)app.scr_x;
						num4 = app.map_top_obj_y[j] / 65535 - (int)app.scr_y;
						if (app.map_top_obj_mode >= 1)
						{
							app.map_top_obj_alpha[j] -= 10;
							if (app.map_top_obj_alpha[j] <= 0)
							{
								app.map_top_obj_alpha[j] = 0;
							}
						}
					}
					else if (app.map_top_obj_use[j] == 1)
					{
						if (app.rireki_disp_flg == 0)
						{
							int[] array = new int[]
							{
								-32767,
								0,
								32767
							};
							app.map_top_obj_x[j] += array[this.srnd(app) % 3];
							app.map_top_obj_y[j] += this.srnd(app) % 3 * 65535 + app.map_top_obj_spdy[j];
							if (app.map_top_obj_x[j] / 65535 >= -this.screen_ofx && app.map_top_obj_x[j] / 65535 < 960 + this.screen_ofx)
							{
								app.map_top_obj_x[j] += num10;
							}
						}
						num3 = app.map_top_obj_x[j] / 65535;
						num4 = app.map_top_obj_y[j] / 65535;
						if (app.map_top_obj_wind != 0)
						{
							if (app.map_top_obj_x[j] / 65535 >= 960 + this.screen_ofx && app.map_top_obj_x[j] / 65535 < 960 + this.screen_ofx + 10)
							{
								app.map_top_obj_x[j] = -this.screen_ofx * 65535;
							}
							else if (app.map_top_obj_x[j] / 65535 < -this.screen_ofx && app.map_top_obj_x[j] / 65535 > -this.screen_ofx - 10)
							{
								app.map_top_obj_x[j] = (960 + this.screen_ofx - 1) * 65535;
							}
						}
					}
					else if (app.map_top_obj_use[j] == 2)
					{
						if (app.rireki_disp_flg == 0)
						{
							app.map_top_obj_x[j] += app.map_top_obj_spdx[j];
							app.map_top_obj_y[j] += app.map_top_obj_spdy[j];
						}
						num3 = app.map_top_obj_x[j] / 65535 - (int)app.scr_x;
						num4 = app.map_top_obj_y[j] / 65535 - (int)app.scr_y;
					}
					else if (app.map_top_obj_use[j] == 3)
					{
						// Type 3 moves in screen coordinates and does not read the scroll.
						app.map_top_obj_x[j] += app.map_top_obj_spdx[j];
						app.map_top_obj_y[j] += app.map_top_obj_spdy[j];
						num3 = app.map_top_obj_x[j] / 65535;
						num4 = app.map_top_obj_y[j] / 65535;
					}
					if (app.rireki_disp_flg == 0)
					{
						app.map_top_obj_time[j]++;
					}
					// A slot is freed when a type 3 sprite leaves past the bottom or right edge,
					// or when any sprite falls below 1.5 screen heights or its alpha reaches 0.
					if ((app.map_top_obj_use[j] == 3 && (num4 >= 640 + this.screen_ofy || num3 >= 960 + this.screen_ofx)) || (num4 >= this.screen_height + this.screen_height / 2 || (int)app.map_top_obj_alpha[j] == 0))
					{
						app.map_top_obj_use[j] = -1;
					}
					else if (app.map_top_obj_ptn[j] >= 0)
					{
						if (app.map_top_obj_use[j] == 2)
						{
							// The variant selects three triangle waves in kumo2_ctrl_tbl. [0] is
							// the start value, [1] the peak and [2] the period. With start 80,
							// peak 120 and period 40, time 10 gives 80 + 40 * 10 / 20 = 100 and
							// time 30 gives 120 - 40 * 10 / 20 = 100.
							int num11 = app.map_top_obj_ptn[j] >> 24 & 255;
							int num2 = app.map_top_obj_ptn[j] & 16777215;
							int[] array2 = new int[3];
							for (int k = 0; k < 3; k++)
							{
								int num12 = app.map_top_obj_time[j] % this.kumo2_ctrl_tbl[num11, k, 2];
								int num13 = this.kumo2_ctrl_tbl[num11, k, 2];
								if (num12 < num13 / 2)
								{
									array2[k] = this.kumo2_ctrl_tbl[num11, k, 0] + (this.kumo2_ctrl_tbl[num11, k, 1] - this.kumo2_ctrl_tbl[num11, k, 0]) * num12 / (num13 / 2);
								}
								else
								{
									num12 -= num13 / 2;
									array2[k] = this.kumo2_ctrl_tbl[num11, k, 1] + (this.kumo2_ctrl_tbl[num11, k, 0] - this.kumo2_ctrl_tbl[num11, k, 1]) * num12 / (num13 / 2);
								}
							}
							int num14 = (int)app.all_idx[num2];
							int num15 = num2 * 4;
							int num16 = (int)this.kumo2_col_tbl[(int)app.scr_hensu[460] - 1];
							// Values 2 and 1 are x and y scale in percent, and the sprite is
							// centred by subtracting half its scaled width and height. Value 0 and
							// the colour from kumo2_col_tbl, chosen by scr_hensu[460] - 1, are
							// passed last.
							this.SprReqSubRGB(this.shared_data.all_img[num14], num3 - (int)app.all_ptn[num15 + 2] * array2[2] / 100 / 2, num4 - (int)app.all_ptn[num15 + 3] * array2[1] / 100 / 2, (int)app.all_ptn[num15], (int)app.all_ptn[num15 + 1], (int)app.all_ptn[num15 + 2], (int)app.all_ptn[num15 + 3], 0, 0, (float)array2[2] / 100f, (float)array2[1] / 100f, 0, 0, 0, array2[0], num16);
						}
						else if (app.map_top_obj_use[j] == 0)
						{
							// Type 0 goes through draw_ptn_sub2 with its current alpha so the
							// event fade shows.
							this.draw_ptn_sub2(app, app.map_top_obj_ptn[j], num3, num4, 200, 200, 0, (int)app.map_top_obj_alpha[j], 100, 0, 0, 0, 0, 0, 0);
						}
						else
						{
							this.draw_ptn(app, app.map_top_obj_ptn[j], num3, num4);
						}
					}
				}
			}
			this.clip_enable_flg = true;
		}
	}

	/// <summary>
	/// Paints a full-screen tint for the event mode, with the alpha shifted into the top byte of
	/// the colour. In mode 1, num is sub_time / 2, so alpha rises to 4 * 10 * 255 / 100 = 102. Mode
	/// 2 uses one fixed colour.
	/// </summary>
	private void map_top_obj_draw2(gameSystem.GameLib app)
	{
		if (app.map_top_obj_on != 0 && (int)app.scr_flg[139] == 0)
		{
			if (app.map_top_obj_mode == 1)
			{
				int num = app.map_top_obj_sub_time / 2;
				this.fillRectRGB(-this.screen_ofx, -this.screen_ofy, this.screen_width, this.screen_height, 0 | num * 10 * 255 / 100 << 24, 0, 1);
			}
			else if (app.map_top_obj_mode == 3)
			{
				// Mode 3 holds 5 * 10 * 255 / 100 = 127 for the first 10 frames and then fades; at
				// sub_time 14, num is 2 and alpha is 3 * 10 * 255 / 100 = 76.
				int num = 0;
				if (app.map_top_obj_sub_time >= 10)
				{
					num = (app.map_top_obj_sub_time - 10) / 2;
				}
				this.fillRectRGB(-this.screen_ofx, -this.screen_ofy, this.screen_width, this.screen_height, 0 | (5 - num) * 10 * 255 / 100 << 24, 0, 1);
			}
			else if (app.map_top_obj_mode == 2)
			{
				this.fillRectRGB(-this.screen_ofx, -this.screen_ofy, this.screen_width, this.screen_height, 2130706432, 0, 1);
			}
			this.clip_enable_flg = false;
			this.clip_enable_flg = true;
		}
	}
}
