using System;
using System.Collections.Generic;

/// <summary>
/// セーブデータ関連の表示・クエスト・宝箱・押せるキャラ
/// </summary>
public partial class gameSystem
{
	private int itemNumTbxTblMax = 0;

	//-----------------------
	// 宝箱数
	//-----------------------
	/// <summary>
	/// Builds the chest count of each of the 100 maps once, and the first chest flag of each map
	/// in the bit field from scr_hensu[481] (-1 for a map without chests).
	/// </summary>
	private void get_map_item_init(GameLib app)
	{
		if (map_item_max_tbl != null && map_item_max_sum != null)
		{
			return;
		}
		map_item_max_tbl = new int[100];
		map_item_max_sum = new int[100];
		// tbox_data の 14 個ずつの組の先頭がマップ
		for (int i = 0; i < tbox_data.Length && tbox_data[i] != -1; i += 14)
		{
			map_item_max_tbl[tbox_data[i]]++;
		}
		int sum = 0;
		for (int i = 0; i < 100; i++)
		{
			if (map_item_max_tbl[i] > 0)
			{
				map_item_max_sum[i] = sum;
				sum += map_item_max_tbl[i];
			}
			else
			{
				map_item_max_sum[i] = -1;
			}
		}
	}

	private int get_map_item_cnt(GameLib app, int map_num, int area)
	{
		get_map_item_init(app);
		if (map_num < 0 || map_num >= map_item_max_tbl.Length)
			return 0;
		return map_item_max_tbl[map_num];
	}

	/// <summary>
	/// The first character index after the chests of the map.
	/// </summary>
	private int get_map_item_num2(GameLib app, int map_num, int area, int mode)
	{
		return get_map_item_cnt(app, map_num, area);
	}

	//-----------------------
	// 押せるキャラの位置 (マップごと)
	//-----------------------
	private Dictionary<int, int[]> sp_chr_pos_tbl = new Dictionary<int, int[]>();
	private int sp_chr_move_flg = 0;

	private int sp_chr_key(GameLib app, int num)
	{
		return app.scr_hensu[460] * 100000 + app.scr_hensu[461] * 1000 + num;
	}

	/// <summary>
	/// Puts a pushable character where it was last left on this map.
	/// </summary>
	private void sp_chr_req(GameLib app, int num)
	{
		int[] pos;
		if (sp_chr_pos_tbl.TryGetValue(sp_chr_key(app, num), out pos))
		{
			app.gchr_x[num] = app.gchr_object_x[num] = (short)pos[0];
			app.gchr_y[num] = app.gchr_object_y[num] = (short)pos[1];
		}
	}

	/// <summary>
	/// A pushed character has arrived: its place is kept and a save is due.
	/// </summary>
	private void sp_chr_hensu_set(GameLib app, int num)
	{
		sp_chr_pos_tbl[sp_chr_key(app, num)] = new int[] { app.gchr_x[num], app.gchr_y[num] };
		sp_chr_move_flg = 1;
	}

	/// <summary>
	/// Keeps the place of every pushable character (char_type 4) of the map.
	/// </summary>
	private void sp_chr_save(GameLib app, int map_num, int area)
	{
		for (int num = 0; num < app.eveChrCnt && num < app.gchr_x.Length; num++)
		{
			if (app.gchr_char_type[num] == 4)
			{
				sp_chr_pos_tbl[map_num * 100000 + area * 1000 + num] = new int[] { app.gchr_object_x[num], app.gchr_object_y[num] };
			}
		}
	}

	/// <summary>
	/// 1 once after a pushed character has moved.
	/// </summary>
	private int sp_chr_save_chk(GameLib app)
	{
		int ret = sp_chr_move_flg;
		sp_chr_move_flg = 0;
		return ret;
	}

	//-----------------------
	// クエスト (scr_flg[400 + no]: 1 受注, 2 達成, 3 報告済)
	//-----------------------
	/// <summary>
	/// have_item_list gets the quests taken: mode 0 the quests below 110, mode 1 the sub quests.
	/// </summary>
	private void set_quest_list(GameLib app, int mode)
	{
		have_item_list_reset(app);
		int st = (mode == 0) ? 0 : 110;
		int ed = (mode == 0) ? 110 : 200;
		for (int i = st; i < ed; i++)
		{
			if (app.scr_flg[400 + i] != 0)
			{
				app.have_item_list[app.have_item_list_max++] = (short)i;
			}
		}
	}

	/// <summary>
	/// True when a sub quest is achieved and not yet reported.
	/// </summary>
	private bool SubQuestClearCheck(GameLib app)
	{
		for (int i = 110; i < 200; i++)
		{
			if (app.scr_flg[400 + i] == 2)
				return true;
		}
		return false;
	}

	/// <summary>
	/// True when sub quest no (quest 100 + no) is achieved or reported.
	/// </summary>
	private bool SubQuestClearCheck(GameLib app, int no)
	{
		if (no < 0 || 100 + no >= 200)
			return false;
		return app.scr_flg[400 + 100 + no] >= 2;
	}

	private string get_quest_setumei_chg(GameLib app, string str)
	{
		return get_pname_chg(app, str);
	}

	/// <summary>
	/// True when the PC date differs from the date of the last daily quest update, kept in
	/// sys_save[300..303] as yyyymmdd.
	/// </summary>
	private bool day_quest_chk(GameLib app)
	{
		DateTime now = DateTime.Now;
		int today = now.Year * 10000 + now.Month * 100 + now.Day;
		return bdat_get(app, app.sys_save, 300, 4) != today;
	}

	/// <summary>
	/// Daily update: the extermination counts start again and today is kept as the update date.
	/// </summary>
	private void day_quest_reset(GameLib app)
	{
		DateTime now = DateTime.Now;
		if (sub_quest_mon_cnt != null && sub_quest_mon_cnt.GetLength(1) > 3)
		{
			for (int i = 0; i < sub_quest_mon_cnt.GetLength(0); i++)
			{
				app.scr_flg[sub_quest_mon_cnt[i, 3]] = 0;
			}
		}
		bdat_set(app, app.sys_save, 300, now.Year * 10000 + now.Month * 100 + now.Day, 4);
		data_idx_save(app, app.sys_save, 0, 0, 452);
	}

	//-----------------------
	// カスタマイズ
	//-----------------------
	/// <summary>
	/// True when every customise parameter (0..4) is at its level limit or its value limit.
	/// </summary>
	private bool AllCustomizeMaxChk(GameLib app)
	{
		for (int i = 0; i < 5; i++)
		{
			if (app.scr_hensu[3489 + i] != next_para_lv_max(i) && get_stat(app, 0, param_idx_get(i), 0) < max_para_get(i))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// True when an owned weapon is free to be absorbed.
	/// </summary>
	private bool FreeWepChk(GameLib app)
	{
		return get_have_wep_list_top(app) > 0;
	}

	/// <summary>
	/// 0 when the gacha type can give num of each of its seeds; else the first seed id that would
	/// pass 99.
	/// </summary>
	private int get_have_seed_max(GameLib app, int type, int num)
	{
		if (gatya_seed_item_tbl == null || type < 0 || type >= gatya_seed_item_tbl.Length || gatya_seed_item_tbl[type] == null)
			return 0;
		foreach (short[][] a in gatya_seed_item_tbl[type])
		{
			if (a == null)
				continue;
			foreach (short[] b in a)
			{
				if (b == null)
					continue;
				foreach (short item in b)
				{
					if (item > 0 && item < item_dat_tbl.Length && get_have_item_num(app, item, 0) + num > 99)
						return item;
				}
			}
		}
		return 0;
	}

	private void menu_customize_ret(GameLib app)
	{
		app.selSys = 0;
		app.sftKeyChg2 = 0;
		app.sub_cock_draw_cancel_flg = 0;
		sel_ctrl_sub_init(app, 2, app.selMnu, 10, 2, 1);
		kill_menu();
	}

	/// <summary>
	/// Customise parameters 0..4: level and value, 40 px apart from (x, y).
	/// </summary>
	private void menu_customize_draw_sub(GameLib app, int x, int y)
	{
		window_draw(app, x + 40, y + 80, 880, 300, 2048, 2, 100, 100);
		for (int i = 0; i < 5; i++)
		{
			__setColor(app, (i == app.selEqu) ? 16776960 : 16777215);
			drawString_sub(app, get_str_large_num(app, app.scr_hensu[3489 + i], 1), x + 200, y + 100 + i * 40, 0);
			drawString_sub(app, get_str_large_num(app, get_stat(app, 0, param_idx_get(i), 0), 1), x + 400, y + 100 + i * 40, 0);
		}
		__setColor(app, 16777215);
	}

	//-----------------------
	// 装備メニュー
	//-----------------------
	/// <summary>
	/// Attack, defence, evasion and stance of character chr, 30 px apart from (x, y).
	/// </summary>
	private void soubi_param_draw(GameLib app, int x, int y, int chr)
	{
		int[] mode_tbl = new int[] { 0, 1, 4, 5 };
		__setColor(app, 16777215);
		for (int i = 0; i < mode_tbl.Length; i++)
		{
			drawString_sub(app, get_str_large_num(app, chr_para_get(app, chr, mode_tbl[i]), 1), x, y + i * 30, 0);
		}
	}

	private void menu_soubi_draw(GameLib app)
	{
		int chr = app.scr_hensu[1211 + app.show_chr];
		window_draw(app, KEY_DIR_2, 74, 944, 440, KEY_DIR_2, 2, 100, 100);
		if (chr < 0)
			return;
		for (int slot = 0; slot < 6; slot++)
		{
			int item = app.scr_hensu[soubi_idx_tbl[slot] + chr];
			__setColor(app, (slot == app.selEqu) ? 16776960 : 16777215);
			drawString_sub(app, (item >= 0 && item < item_nam_tbl.Length) ? item_nam_tbl[item] : "-", 520, 100 + slot * 40, 0);
		}
		__setColor(app, 16777215);
		soubi_param_draw(app, 520, 360, chr);
		if (app.selSys != 0)
		{
			item_list_draw2(app, 86, 86, 380, 80, 408, 84, app.have_item_list, item_nam_tbl, app.itemIdxSta, 10, app.have_item_list_max, 2, app.itemIdx, 0, 5, 0, 14);
		}
	}

	private void menu_soubi_ret(GameLib app)
	{
		// From the list, back returns to the slots; from the slots it closes.
		if (app.selSys != 0)
		{
			app.selSys = 0;
			return;
		}
		app.sftKeyChg2 = 0;
		app.sub_cock_draw_cancel_flg = 0;
		sel_ctrl_sub_init(app, 2, app.selMnu, 10, 2, 1);
		kill_menu();
	}

	//-----------------------
	// アイテムメニュー
	//-----------------------
	private void menu_item_ctrl(GameLib app)
	{
		if (app.have_item_list_max <= 0)
		{
			return;
		}
		// 決定: 使う相手を選ぶ (使えるかどうかは menu_ctrl の使用処理が決める)
		if (app.selGrp == 0 && !app.yousei_list_draw_flg && (app.joyTrg & _KEY_DIR_SELECT) != 0L)
		{
			snd_req_sub(app, KEY_DIR_10, 1);
			app.use_item_num = app.have_item_list[app.itemIdx];
			app.item_use_mode = 1;
			app.max_use_flg = 0;
			app.max_use_mode = 0;
			app.selUse = 0;
			app.mnuFlg |= 128;
			sel_ctrl_init(app, 1, app.selUse, app.player_max);
			return;
		}
		item_csr_ctrl3(app, 4, app.have_item_list_max, 2, ref app.itemIdx, ref app.itemIdxSta);
	}

	private void menu_item_draw(GameLib app)
	{
		window_draw(app, KEY_DIR_2, 74, 944, 440, KEY_DIR_2, 2, 100, 100);
		item_list_draw2(app, 86, 86, 380, 80, 408, 84, app.have_item_list, item_nam_tbl, app.itemIdxSta, 8, app.have_item_list_max, 2, app.itemIdx, 0, 0, 0, 14);
	}

	private void menu_item_ret(GameLib app)
	{
		app.sftKeyChg2 = 0;
		app.sub_cock_draw_cancel_flg = 0;
		sel_ctrl_sub_init(app, 2, app.selMnu, 10, 2, 1);
		kill_menu();
	}

	/// <summary>
	/// After an item is used: the list is made again and the cursor kept within it, rows rows
	/// of cols.
	/// </summary>
	private void item_reset(GameLib app, int rows, int cols, int grp)
	{
		item_list_make(app, 0);
		if (app.itemIdx >= app.have_item_list_max)
			app.itemIdx = app.have_item_list_max - 1;
		if (app.itemIdx < 0)
			app.itemIdx = 0;
		if (app.itemIdxSta > app.itemIdx)
			app.itemIdxSta = app.itemIdx / cols * cols;
		if (app.itemIdxSta + rows * cols <= app.itemIdx)
			app.itemIdxSta = (app.itemIdx / cols - rows + 1) * cols;
	}

	/// <summary>
	/// Battle log: the equipment piece whose effect worked.
	/// </summary>
	private void item_kouka_msg_set(GameLib app, int item, int mode)
	{
		if (item < 0 || item >= item_nam_tbl.Length)
			return;
		btl_msg_log_set(app, item_nam_tbl[item], "", 80);
	}

	//-----------------------
	// 数量ドラム
	//-----------------------
	/// <summary>
	/// Rolls the quantity drum over the have_item_list_max2 values of have_item_list2: up adds
	/// one step, down takes one, wrapping. Returns the drum position.
	/// </summary>
	private int dram_item_list_ctrl(GameLib app, int idx, long joy)
	{
		int max = app.have_item_list_max2;
		int now = app.itemIdx;
		if (max <= 0)
			return 0;
		if ((joy & 1L) != 0L)
		{
			snd_req_sub(app, KEY_DIR_9, 1);
			now++;
			if (now >= max)
				now = 0;
		}
		else if ((joy & 8L) != 0L)
		{
			snd_req_sub(app, KEY_DIR_9, 1);
			now--;
			if (now < 0)
				now = max - 1;
		}
		return now;
	}

	private void dram_roll_item_draw(GameLib app, int idx, int x, int y, ref int sta, int mode, int keta)
	{
		if (app.itemIdx < 0 || app.itemIdx >= app.have_item_list2.Length)
			return;
		sta = app.itemIdx;
		__setColor(app, 16777215);
		draw_kazu_str_sub(app, app.have_item_list2[app.itemIdx], keta, x, y, 0, 1, 0, 0);
	}

	//-----------------------
	// ロード中表示
	//-----------------------
	private void draw_now_loading(GameLib app, int tim, int col_par)
	{
		string str = "Now Loading";
		for (int i = 0; i < tim / 8 % 4; i++)
		{
			str += ".";
		}
		__setColor(app, 16777215);
		drawString_sub(app, str, 760, 590, 0);
	}

	//-----------------------
	// セーブ一覧の1ページ
	//-----------------------
	/// <summary>
	/// Page idx of the file list from sav_tmp_dat, 960 wide from x: the file name, play time and
	/// money, then a line per party member (name, level, HP), or a blank line for an empty file.
	/// A page outside the 10 files draws nothing.
	/// </summary>
	private void save_item_draw(GameLib app, int idx, int x, int y, int csr)
	{
		if (idx < 0 || idx >= app.sav_tmp_dat.Length || app.sav_tmp_dat[idx] == null)
			return;
		short[] dat = app.sav_tmp_dat[idx];
		window_draw(app, x + 80, y + 80, 800, 420, 2048, 2, 100, 100);
		__setColor(app, 16777215);
		drawString_sub(app, app.menu_one_page_data[idx], x + 480, y + 100, 9);
		if (dat[0] == 0)
		{
			drawString_sub(app, "----------", x + 480, y + 260, 9);
			return;
		}
		drawString_sub(app, string.Format("{0}:{1:D2}:{2:D2}", dat[2], (dat[3] >> 8) & 0xff, dat[3] & 0xff), x + 140, y + 150, 0);
		drawString_sub(app, get_str_large_num(app, sint_get(app, dat, 6), 1), x + 540, y + 150, 0);
		for (int j = 0; j < 6; j++)
		{
			int chr = dat[113 + j];
			if (chr < 0 || chr >= 8)
				continue;
			drawString_sub(app, app.sav_tmp_dat_name[idx][chr], x + 140, y + 200 + j * 44, 0);
			drawString_sub(app, "Lv" + get_str_large_num(app, dat[16 + j], 1), x + 400, y + 200 + j * 44, 0);
			drawString_sub(app, get_str_large_num(app, sint_get2(app, dat, 24 + j, 89 + j), 1), x + 540, y + 200 + j * 44, 0);
		}
	}
}
