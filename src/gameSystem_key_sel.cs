using UnityEngine;

public partial class gameSystem
{
	//----------------------------------------------------
	// 選択カーソル
	//----------------------------------------------------
	/// <summary>
	/// mode 0 moves with up/down, 1 with left/right, 2 over a grid of retu columns with all four.
	/// </summary>
	private void sel_ctrl_init(GameLib app, int mode, int sel, int max)
	{
		sel_ctrl_sub_init(app, mode, sel, max, 1, 1);
	}

	private void sel_ctrl_sub_init(GameLib app, int mode, int sel, int max, int retu, int loop)
	{
		sel_ctrl_mode = mode;
		shared_data._selNum = sel;
		shared_data._cur = max;
		// app.selMax is the same count, read where a tap re-inits the cursor with the current max.
		app.selMax = max;
		shared_data._cur_next = retu < 1 ? 1 : retu;
		shared_data.menu_one_select = loop;
		shared_data._cur_sel_wait = 0;
	}

	private int sel_ctrl(GameLib app)
	{
		int sel = shared_data._selNum;
		int max = shared_data._cur;
		int retu = shared_data._cur_next;
		int add = 0;
		if (max <= 0)
		{
			return sel;
		}
		switch (sel_ctrl_mode)
		{
		case 0:
			if ((app.joyCnt & 1L) != 0L)
			{
				add = -1;
			}
			else if ((app.joyCnt & 8L) != 0L)
			{
				add = 1;
			}
			break;
		case 1:
			if ((app.joyCnt & 128L) != 0L)
			{
				add = -1;
			}
			else if ((app.joyCnt & 64L) != 0L)
			{
				add = 1;
			}
			break;
		default:
			if ((app.joyCnt & 128L) != 0L)
			{
				add = -1;
			}
			else if ((app.joyCnt & 64L) != 0L)
			{
				add = 1;
			}
			else if ((app.joyCnt & 1L) != 0L)
			{
				add = -retu;
			}
			else if ((app.joyCnt & 8L) != 0L)
			{
				add = retu;
			}
			break;
		}
		if (add == 0)
		{
			return sel;
		}
		int next = sel + add;
		if (next < 0 || next >= max)
		{
			if (shared_data.menu_one_select == 0)
			{
				return sel;
			}
			if (retu > 1 && (add == retu || add == -retu))
			{
				// 縦方向は同じ列のまま反対端へ回り込む
				int rows = (max + retu - 1) / retu;
				int row = (sel / retu + (add > 0 ? 1 : -1) + rows) % rows;
				next = row * retu + sel % retu;
				if (next >= max)
				{
					next = add > 0 ? sel % retu : next - retu;
				}
			}
			else
			{
				next = (next + max) % max;
			}
		}
		if (next != sel)
		{
			snd_req_sub(app, KEY_DIR_9, 1);
		}
		shared_data._selNum = next;
		return next;
	}

	/// <summary>
	/// Moves csr[0] within max items, keeping it inside the dsp_max rows shown from csr[1]; with
	/// retu columns left/right step one item and up/down a row.
	/// </summary>
	private void item_csr_move_sub(GameLib app, int[] csr, int dsp_max, int max, int retu)
	{
		int idx = csr[0];
		int sta = csr[1];
		int add = 0;
		if (retu < 1)
		{
			retu = 1;
		}
		if (max <= 0)
		{
			csr[0] = csr[1] = 0;
			return;
		}
		if ((app.joyCnt & 1L) != 0L)
		{
			add = -retu;
		}
		else if ((app.joyCnt & 8L) != 0L)
		{
			add = retu;
		}
		else if (retu > 1 && (app.joyCnt & 128L) != 0L)
		{
			add = -1;
		}
		else if (retu > 1 && (app.joyCnt & 64L) != 0L)
		{
			add = 1;
		}
		if (add != 0 && idx + add >= 0 && idx + add < max)
		{
			idx += add;
			snd_req_sub(app, KEY_DIR_9, 1);
		}
		if (idx < sta)
		{
			sta = idx / retu * retu;
		}
		else if (idx >= sta + dsp_max * retu)
		{
			sta = (idx / retu - dsp_max + 1) * retu;
		}
		if (sta < 0)
		{
			sta = 0;
		}
		csr[0] = idx;
		csr[1] = sta;
	}

	private void item_csr_ctrl(GameLib app, int dsp_max, int max, int retu)
	{
		int[] csr = new int[] { app.itemIdx, app.itemIdxSta };
		item_csr_move_sub(app, csr, dsp_max, max, retu);
		app.itemIdx = (short)csr[0];
		app.itemIdxSta = csr[1];
	}

	private void item_csr_ctrl3(GameLib app, int dsp_max, int max, int retu, ref int csr_idx, ref int csr_sta)
	{
		int[] csr = new int[] { csr_idx, csr_sta };
		item_csr_move_sub(app, csr, dsp_max, max, retu);
		csr_idx = csr[0];
		csr_sta = csr[1];
	}

	/// <summary>
	/// The option cursor over the remax rows shown from selOptSta: up and down wrap within the
	/// page; pages turn only by the page keys (menu_flick_set: pages start at 0, 4, 8, ...).
	/// </summary>
	private void opt_csr_ctrl(GameLib app, int mode, int remax)
	{
		// The caller comes here only with up (1) or down (8) held.
		int add = (app.joyCnt & 1L) != 0L ? remax - 1 : 1;
		snd_req_sub(app, KEY_DIR_9, 1);
		app.selOpt = (sbyte)(app.selOptSta + (app.selOpt - app.selOptSta + add) % remax);
	}

	//----------------------------------------------------
	// 十字キーでのボタン選択
	//----------------------------------------------------
	/// <summary>
	/// The slot of the registered button carrying number num (sys_key_req_num_tag), or -1.
	/// </summary>
	private int dim_key_slot_get(int num)
	{
		if (num < 0)
		{
			return -1;
		}
		for (int i = 0; i < 120; i++)
		{
			if (sys_button_key[i, 0] != -1L && sys_button_key[i, KEY_DIR_SC_UP] == (long)num)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// The nearest numbered button from slot in the direction key (1 up, 8 down, 64 right, 128
	/// left), by the distance along the direction plus twice the distance across it; -1 if none.
	/// </summary>
	private int dim_key_next(int slot, long key)
	{
		long sx = sys_button_key[slot, 0] + sys_button_key[slot, 2] / 2L;
		long sy = sys_button_key[slot, 1] + sys_button_key[slot, 3] / 2L;
		check_key_dim_sx = (int)sx;
		check_key_dim_sy = (int)sy;
		check_key_dim_min_x = 9999;
		check_key_dim_min_y = 9999;
		check_key_dim_min_idx = -1;
		long min = 999999L;
		for (int i = 0; i < 120; i++)
		{
			if (i == slot || sys_button_key[i, 0] == -1L || sys_button_key[i, KEY_DIR_SC_UP] < 0L)
			{
				continue;
			}
			long dx = sys_button_key[i, 0] + sys_button_key[i, 2] / 2L - sx;
			long dy = sys_button_key[i, 1] + sys_button_key[i, 3] / 2L - sy;
			long along;
			long across;
			if ((key & 1L) != 0L)
			{
				along = -dy;
				across = dx;
			}
			else if ((key & 8L) != 0L)
			{
				along = dy;
				across = dx;
			}
			else if ((key & 64L) != 0L)
			{
				along = dx;
				across = dy;
			}
			else
			{
				along = -dx;
				across = dy;
			}
			if (along <= 0L)
			{
				continue;
			}
			if (across < 0L)
			{
				across = -across;
			}
			if (along + across * 2L < min)
			{
				min = along + across * 2L;
				check_key_dim_min_x = (int)dx;
				check_key_dim_min_y = (int)dy;
				check_key_dim_min_idx = i;
			}
		}
		return check_key_dim_min_idx;
	}

	/// <summary>
	/// Row and column of slot among the numbered buttons, rows by y and columns by x.
	/// </summary>
	private void dim_key_csr_pos_calc(int slot)
	{
		int x = 0;
		int y = 0;
		long sy = sys_button_key[slot, 1];
		long sx = sys_button_key[slot, 0];
		long[] rows = new long[120];
		int row_num = 0;
		for (int i = 0; i < 120; i++)
		{
			if (sys_button_key[i, 0] == -1L || sys_button_key[i, KEY_DIR_SC_UP] < 0L)
			{
				continue;
			}
			long by = sys_button_key[i, 1];
			if (by == sy && sys_button_key[i, 0] < sx)
			{
				x++;
			}
			int j;
			for (j = 0; j < row_num; j++)
			{
				if (rows[j] == by)
				{
					break;
				}
			}
			if (j == row_num)
			{
				rows[row_num++] = by;
				if (by < sy)
				{
					y++;
				}
			}
		}
		check_dim_key_csr_x = x;
		check_dim_key_csr_y = y;
	}

	/// <summary>
	/// Runs while a screen has placed the key cursor (check_dem_key_csr_pos_set): the arrows move
	/// it over the numbered buttons and shared_data._selNum follows it.
	/// </summary>
	private void dim_key_ctrl(GameLib app)
	{
		dim_key_flg = 0;
		if (check_dim_key_csr_num == -1)
		{
			return;
		}
		int slot = dim_key_slot_get(check_dim_key_csr_num);
		if (slot == -1)
		{
			return;
		}
		long key = app.joyCnt & DEF_KEY_MOVE;
		if (key != 0L)
		{
			int next = dim_key_next(slot, key);
			if (next != -1)
			{
				slot = next;
				check_dim_key_csr_num = (int)sys_button_key[slot, KEY_DIR_SC_UP];
				shared_data._selNum = check_dim_key_csr_num;
				dim_key_flg = 1;
				if (icade_cur_snd_ok != 0)
				{
					snd_req_sub(app, KEY_DIR_9, 1);
				}
			}
		}
		dim_key_csr_pos_calc(slot);
		icade_btn_num = slot;
		icade_btn_num_trg = -1;
		if ((app.joyTrg & _KEY_DIR_SELECT) != 0L)
		{
			// 決定キーは選んでいるボタンを離したことにする
			icade_btn_num_trg = slot;
			app.joyTrg |= key_idx_flg_tbl[slot];
		}
	}

	private void icade_key_csr_init()
	{
		check_dim_key_init();
	}

	/// <summary>
	/// Gives the screen's selection after the arrow keys; a selection the screen changed itself
	/// (a tap) moves the key cursor there.
	/// </summary>
	private int icade_key_csr_get(int sel)
	{
		GameLib app = gameLibWork;
		if (check_dim_key_csr_num == -1)
		{
			check_dem_key_csr_pos_set(sel, -1);
			dim_key_ctrl(app);
		}
		else if (dim_key_flg == 0 && check_dim_key_csr_num != sel)
		{
			check_dem_key_csr_pos_set(sel, -1);
		}
		if (dim_key_slot_get(check_dim_key_csr_num) == -1)
		{
			return sel;
		}
		return check_dim_key_csr_num;
	}

	//----------------------------------------------------
	// iCade設定
	//----------------------------------------------------
	/// <summary>
	/// True while the pad settings in sys_save still hold no valid button (never set).
	/// </summary>
	private bool icade_btn_data_init_chk()
	{
		GameLib app = gameLibWork;
		return app.sys_save[102] < 4 || app.sys_save[102] > 11 || app.sys_save[103] < 4 || app.sys_save[103] > 11;
	}

	private void icade_btn_data_init()
	{
		GameLib app = gameLibWork;
		app.sys_save[102] = (sbyte)CSteamBridge.EButton.A;
		app.sys_save[103] = (sbyte)CSteamBridge.EButton.B;
	}

	/// <summary>
	/// Starts the pad from a clean state: no held buttons and no wait.
	/// </summary>
	private void icade_joy_data_work_set()
	{
		CSteamBridge.InitButton();
		pad_key_now = pad_key_old = 0L;
		chk_real_ana_key = 0L;
	}

	/// <summary>
	/// Keeps each setting within its cells: OFF/ON 0..1, buttons A..Back (4..11).
	/// </summary>
	private void icade_opt_chk(sbyte[] idx_cnt_tbl, sbyte[] syssave_idx_tbl, sbyte[] typ_tbl)
	{
		GameLib app = gameLibWork;
		for (int i = 0; i < idx_cnt_tbl.Length; i++)
		{
			int idx = syssave_idx_tbl[i];
			switch (typ_tbl[i])
			{
			case 0:
				if (app.sys_save[idx] < 0 || app.sys_save[idx] >= idx_cnt_tbl[i])
				{
					app.sys_save[idx] = 0;
				}
				break;
			case 1:
				if (app.sys_save[idx] < 4 || app.sys_save[idx] > 11)
				{
					app.sys_save[idx] = (sbyte)(i == 1 ? 4 : 5);
				}
				break;
			}
		}
	}

	/// <summary>
	/// The blinking brightness (20..100) of the item under the key cursor.
	/// </summary>
	private int icade_col_par_get(int ofs)
	{
		return icade_col_par_get_sub(0, (int)gameLibWork.sysTim, ofs);
	}

	private int icade_col_par_get_sub(int mode, int tim, int ofs)
	{
		int frame = 30;
		if (mode != 0)
		{
			frame = 15;
		}
		float num = (float)((tim + ofs) % frame) / (float)frame;
		return 60 + (int)(System.Math.Sin((double)(num * 360f) * 3.1415926535897931 / 180.0) * 40.0);
	}

	private int b_icade_col_par_get()
	{
		return icade_col_par_get_sub(1, (int)gameLibWork.sysTim, 0);
	}

	/// <summary>
	/// The font colour of the item under the key cursor: yellow at the blinking brightness.
	/// </summary>
	private int icade_fnt_col_get(int ofs)
	{
		int par = icade_col_par_get(ofs);
		int r = 255 * par / 100;
		int g = 255 * par / 100;
		return r << 16 | g << 8;
	}

	//----------------------------------------------------
	// キー(ボタン)描画
	//----------------------------------------------------
	private void draw_ptn_key(GameLib app, string str, int x, int y, int key, int num, int sel, int mode)
	{
		draw_ptn_key_sub(app, str, x, y, 220, 60, key, num, sel, mode, 0, 1, 1, 1);
	}

	/// <summary>
	/// Like draw_ptn_key; a nonzero dark greys the button out.
	/// </summary>
	private void draw_ptn_key2(GameLib app, string str, int x, int y, int key, int num, int sel, int dark)
	{
		draw_ptn_key_sub(app, str, x, y, 220, 60, key, num, sel, 0, dark, 1, 1, 1);
	}

	/// <summary>
	/// Draws a button of wh x ht with str centred, the selected one (num == sel) lit, and registers
	/// key over it carrying num for the key cursor.
	/// </summary>
	private void draw_ptn_key_sub(GameLib app, string str, int x, int y, int wh, int ht, int key, int num, int sel, int mode, int dark, int win_flg, int key_flg, int str_flg)
	{
		if (win_flg != 0)
		{
			// 0x4000000 halves the brightness; 0x100000 lights the selected window and 0x1000000
			// blinks it like the key cursor
			int wmode = mode;
			if (dark != 0)
			{
				wmode |= 67108864;
			}
			else if (num == sel)
			{
				wmode |= 1048576 | 16777216;
			}
			window_draw(app, x, y, wh, ht, wmode, 0, 100, 100);
		}
		if (str_flg != 0 && str != null)
		{
			if (dark != 0)
			{
				__setColor(app, 8421504);
			}
			else if (num == sel)
			{
				__setColor(app, 16776960);
			}
			else
			{
				__setColor(app, 16777215);
			}
			drawString_sub(app, str, x + wh / 2, y + ht / 2 - 14, 9);
		}
		if (key_flg != 0)
		{
			sys_key_req_num_tag(num, 0);
			sys_key_req(key, x, y, wh, ht, 1, 2);
		}
	}

	/// <summary>
	/// A centred string that is also button key; pos 0 draws it greyed and without the button.
	/// </summary>
	private void drawString_sub_key(GameLib app, string str, int x, int y, int pos, int key)
	{
		int wh = get_str_width(str) + 40;
		if (pos == 0)
		{
			__setColor(app, 8421504);
			drawString_sub(app, str, x, y, 9);
			return;
		}
		drawString_sub(app, str, x, y, 9);
		sys_key_req(key, x - wh / 2, y - 10, wh, 60, 1, 2);
	}

	//----------------------------------------------------
	// フィールドの決定ボタン
	//----------------------------------------------------
	private int select_btn_chr = -1;

	/// <summary>
	/// Remembers the character the confirm button acts on (-1 none).
	/// </summary>
	private void ship_btn_ctrl(GameLib app, int chr)
	{
		select_btn_chr = chr;
	}

	/// <summary>
	/// 1 when the confirm button has a character to act on, else 0 (no button).
	/// </summary>
	private int select_btn_typ_get(GameLib app)
	{
		if (select_btn_chr != -1)
		{
			return 1;
		}
		return 0;
	}

	private void select_btn_draw(GameLib app, int typ, int x, int y, int alpha)
	{
		window_draw(app, x, y, 120, 120, 0, 0, 100, alpha);
		sys_key_req(10, x, y, 120, 120, 1, 2);
	}

	/// <summary>
	/// The character in front of character idx at (x, y), or -1.
	/// </summary>
	private int chr_touch_chk(GameLib app, int idx, int x, int y)
	{
		return talk_chk(app, (short)x, (short)y, (sbyte)app.gchr_muki[idx], 1);
	}
}
