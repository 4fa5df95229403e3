/*
 * Per-frame message helpers: each pending-flag check (character make, warp) acts at most once and
 * then clears its flag. Text helpers split scripted message strings at "T(" / "%T" markers and '%'
 * spans, and fill the first free top-message slot. The shop check recomputes a purchase total and
 * compares it with the stored one.
 */
using System;
using System.Text;

public partial class gameSystem
{



	void mes_chr_make_chk(GameLib app)
	{
		if (app.chrMakChk && app.scr_hensu[252 + 0] != 0) {
			if (scr_action_chk(app, app.scr_hensu[252 + 0], tbl_make_base[0], tbl_make_makFlg[0]) >= 0) {
				char_make_ctrl(app);
			}
			// Cleared even when the action check fails, so the make check is not retried.
			app.chrMakChk = false;
		}
	}

	void mes_worp_chk(GameLib app)
	{
		if (app.mes_worp_flg != 0) {
			// A matching map warps in place; otherwise the map position is reloaded.
			if ((app.worpMap == 0xCF || app.worpMap == app.mapNum) && app.scr_flg[1448 + 0] == 0) {
				chara_worp(app, (short)app.worpPosX, (short)app.worpPosY, app.worpMuki);
				if (app.scr_flg[KEY_DIR_ANA_ALL4 + 0] == 2) {
					efe_set(app, 0xB, 4, 480, 320, 0);
					app.scr_flg[KEY_DIR_ANA_ALL4 + 0] = 0;
				}
				if (app.scr_hensu[271 + 0] != -1) {
					map_bgm_req_set(app);
				}
			} else {
				set_map_pos(app, app.scr_hensu[421 + 0]);
				app.scr_hensu[257 + 0] = 6;
				if (app.scr_flg[71 + 0] == 0) {
					app.map_name_cancel = 1;
				}
				app.worp_name_bk = -1;
				app.worp_bit_bk = -1;
			}
			// Reset in both branches, so one request gives one warp.
			app.mes_worp_flg = 0;
		}
	}

	bool flg_eve_sys_set_chk(GameLib app, int eve)
	{
		bool flg = true;
		// Valid events are 0 to 0xA9 and must not appear in the cancel table.
		if (0 <= eve && eve < 0xAA) {
			int j, n;
			n = flg_eve_sys_set_cancel_tbl.Length;
			for (j = 0; j < n; j++) {
				if (eve == flg_eve_sys_set_cancel_tbl[j]) {
					flg = false;
					break;
				}
			}
		} else {
			flg = false;
		}

		return flg;
	}

	void flg_eve_sys_set(GameLib app, int eve)
	{
		if (flg_eve_sys_set_chk(app, eve)) {
			app.scr_flg[230 + eve] = 1;
		}
	}

	void txt_spd_chg(GameLib app)
	{
		if (app.sys_save[6] == 1) {
			app.scr_msg_cnt_add = 10;
		} else if (app.sys_save[6] == 0) {
			app.scr_msg_cnt_add = 5;
		}
	}

	int get_top_msg_idx(GameLib app)
	{
		int j;
		int ret = -1;
		for (j = 0; j < KEY_DIR_16; j++) {
			// 9999 in the first entry marks a free slot; -1 means none is free.
			if (app.top_msg_tbl[j][0] == 9999) {
				ret = j;
				break;
			}
		}

		return ret;
	}

	int get_top_msg_idx2(GameLib app)
	{
		int j;
		int ret = -1;

		for (j = 0; j < KEY_DIR_16; j++) {
			if (app.top_msg[j].Length <= 0) {
				ret = j;
				break;
			}
		}

		return ret;
	}

	void del_msg_com(GameLib app, string msg)
	{
		int i, len, idx, j;

		string s = msg;
		len = msg.Length;
		// If there is no "T(", i ends at len and nothing is stored.
		for (i = 0; i < len; i++) {
			if (s[i] == 'T' && i + 1 < len && s[i + 1] == '(') {
				break;
			}
		}

		j = 0;
		for (; i < len; i++) {
			// j stops later ')' characters from storing again.
			if (j == 0 && s[i] == ')') {
				if (i < len) {
					idx = get_top_msg_idx2(app);
					if (idx >= 0) {
						app.top_msg[idx] = msg.Substring(i + 1);
					}
				}
				j = 1;
			}
		}
	}

	void del_msg_str(GameLib app, StringBuilder ret_msg, string msg)
	{
		int idx = msg.IndexOf("%T");
		if (idx >= 0) {
			int idx2 = msg.IndexOf(")", idx);
			if (idx2 >= 0) {
				// Keeps the prefix up to and including the first ')' after "%T", or everything
				// before "%T" if there is no ')'.
				ret_msg.Append(msg.Substring(0, idx2 + 1));
			} else {
				ret_msg.Append(msg.Substring(0, idx));
			}
		} else {
			ret_msg.Append(msg);
		}
	}

	void del_com_str(GameLib app, StringBuilder ret_msg, StringBuilder ret_msg2, StringBuilder msg)
	{
		int i, len;

		len = msg.Length;
		for (i = 0; i < len; i++) {
			// "a%b%c" gives ret_msg "ac" and ret_msg2 "a%bc"; the closing '%' is dropped from
			// both.
			if (msg[i] == '%') {
				ret_msg2.Append(msg[i]);
				i++;
				for (; i < len; i++) {
					if (msg[i] == '%') {
						break;
					}
					ret_msg2.Append(msg[i]);
				}
				continue;
			}

			ret_msg.Append(msg[i]);
			ret_msg2.Append(msg[i]);
		}
	}

	bool ShopCheatCheck(GameLib app)
	{
		int sum = 0;
		if (app.tap_key_select) {
			for (int i = 0; i < kakin_item_para.Length; i++) {
				if (app.shop_buy_num_list[i] > 0) {
					sum += kakin_item_para[i, 0] * (app.shop_buy_num_list[i] / kakin_item_para[i, 3]);
				}
			}
		} else {
			for (int i = 0; i < kakin_item_para.Length; i++) {
				sum += app.shop_price_list[i] * app.shop_buy_num_list[i];
			}
		}

		// True when the stored total differs from the recomputed sum.
		return (app.shop_all_price != sum);
	}
}
