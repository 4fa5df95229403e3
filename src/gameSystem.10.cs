/*
 * Draws the field menu, answers quest and menu-lock queries, and runs the moving-floor and
 * ice-floor gimmicks. Floor gimmicks track at most two characters in the two slots of
 * mov_yuka_chk_chr, where 200 marks a free slot, and each slot has a per-step displacement in
 * mov_yuka_x/mov_yuka_y. mov_yuka_chk_init must run first: it clears both slots and puts the
 * player in slot 0, and the checks rely on the player being in slot 0. Each frame,
 * jidou_yuka_mov_chk and ice_yuka_mov_chk call their _sub methods only for characters standing at
 * their target (object position equals current position). The _sub methods choose the
 * displacement, then push the target one snapped grid step further.
 */
using UnityEngine;
using UnityEngine.UI;




public partial class gameSystem
{
	//-------------------------------------------------------------------------
	//デフォルト(16:9 1280x720)の時(1でフォント8/16)
	public float[] layer_zoom = new float[] {
		0.75f,
		0.5833333f,
		1f, 1f, 1f, 1f, 1f, 1f
	};


	//-------------------------------------------------------------------------
	// 床ギミック

	//-------------------------------------------
	// forクエスト解放
	//-------------------------------------------

	// メニュー関連

	//-------------------------------------------------------------------------
	// フィールドメニュー描画
	//-------------------------------------------------------------------------
	private void menu_main_draw(GameLib app, int mode, int flg)
	{
		// Draws the menu in a fixed order: the back, an optional bust-up and 3D model, the sliding
		// panels and buttons, the party status, and a final 2D flush on layer 3.
		int idx, alpha, touch_no, slide, px, py, ofs_x, ofs_y;
		int win_flg, push_ofs;
		bool bup_draw_flg = false;

		slide = 0;
		ofs_x = ofs_y = 0;
		draw_menu_back(app);

		// The bust-up and its 3D model are drawn only when no bit of 532496 is set in flg, no
		// character is being selected and the open/close animation has stopped.
		if ((flg & 532496) == 0 && app.show_chr_sel == 0 && app.menu_act_time == 0) {
			if (menu_stat_img_set_flg != 0) {
				__setColor(app, 0xffffff);
				setHutiColor(app, 0);
				drawString_sub(app, GTEXT.TEXT.no379, 480, 268, 9);
			} else {
				menu_bup_draw_sub(app, 560, 523, app.scr_hensu[1219], 4, 0, 0, 0, 0, 0, 2, 0, 0);
				draw_ptn(app, 358, 300, 330);
				bup_draw_flg = true;
			}
		}

		// 3Dモデル表示
		if (bup_draw_flg) {
			// The 2D batch is flushed and reset at the layer zoom before the 3D pass, so the model
			// is drawn over what was queued so far.
			req_flush(1);
			g2d_req_init(layer_zoom[cam_layer]);
			// The camera position is fixed. Rotation and field of view come from row 0, columns 3
			// to 6, of zukan_cam_tbl. The orthographic size grows with screen_ofy, so screen_ofy
			// 20 gives 3.2.
			_cam = new Vector3(-1.2f, 0.3f, 12f);
			_rot = Quaternion.Euler(zukan_cam_tbl[0, 3], zukan_cam_tbl[0, 4], zukan_cam_tbl[0, 5]);
			field_of_view = zukan_cam_tbl[0, 6];
			draw3d_start(0, 0, 960, 640, true);
			draw3d_camera2(_cam, _rot, app._up, field_of_view);
			gcam.GetComponent<Camera>().orthographicSize = 3f + screen_ofy / 100f;
			// A model is requested only when object slot 4 is loaded; otherwise the 3D pass draws
			// nothing.
			if (GSYS.cobj_data_obj[4] != null) {
				g3d_req(GSYS.cobj_data_obj[4], -1);
			}
			draw3d_end();
		}

		// 開閉中
		if (app.menu_act_time != 0) {
			// While opening or closing, the 2D batch is re-initialised with an offset. ofs_x and
			// ofs_y take the negative of that offset so that later positions cancel it.
			req_flush(1);
			g2d_req_init(layer_zoom[cam_layer], KEY_DIR_2 + screen_ofx, -screen_ofy, 928f, 616f, 464f, 308f);
			ofs_x -= KEY_DIR_2 + screen_ofx;
			ofs_y -= screen_ofy;
		}

		if ((flg & 532496) == 0 && app.show_chr_sel == 0) {
			int[] menu_ofs_tbl = new int[] { 0, KEY_DIR_14, KEY_DIR_MENU, KEY_DIR_14, 0 };
			int[] bound_tbl = new int[] { 0, -1, -2, -1, 0, 1, 2, 1 };

			// A positive menu_act_time (opening) gives slide = -(MENU_OPEN_TIME - menu_act_time);
			// a negative one (closing) is used as it stands. With slide -3, the left parts move by
			// -3*KEY_DIR_30, the right parts by +3*KEY_DIR_30, and the bottom buttons move down
			// 90.
			if (app.menu_act_time > 0) {
				slide = -(MENU_OPEN_TIME - app.menu_act_time);
			} else if (app.menu_act_time < 0) {
				slide = app.menu_act_time;
			}

			// 背景パーツ (右側は反転)
			for (idx = 0; idx < 6; idx++) {
				// Each of the 6 back parts is drawn twice. The second copy reads the right-hand
				// coordinates at KEY_DIR_SC_UP and is drawn mirrored. The flip flag is cleared at
				// once so no later draw inherits it.
				draw_ptn(app, 332 + idx, fld_menu_parts_pos_tbl[idx * 2] + slide * KEY_DIR_30 + ofs_x, fld_menu_parts_pos_tbl[idx * 2 + 1] + ofs_y);
				shared_data.sprite_hanten_flg = 1;
				draw_ptn(app, 332 + idx, fld_menu_parts_pos_tbl[KEY_DIR_SC_UP + idx * 2] - slide * KEY_DIR_30 + ofs_x, fld_menu_parts_pos_tbl[KEY_DIR_SC_UP + idx * 2 + 1] + ofs_y);
				shared_data.sprite_hanten_flg = 0;
			}

			// メニュー項目
			for (idx = 0; idx < 10; idx++) {
				// Even items form the left column and odd items the right one, with row idx/2
				// spaced 98 apart. menu_ofs_tbl indents the rows symmetrically: it is subtracted
				// on the left and added on the right. For example, idx 5 is in the right column at
				// row 2 with indent KEY_DIR_MENU.
				alpha = 100;
				if (idx % 2 == 0) {
					win_flg = 32768;
					px = USER_KEY_BUTTON_MAX - menu_ofs_tbl[idx / 2] + slide * KEY_DIR_30 + ofs_x;
				} else {
					win_flg = 65536;
					px = 658 + menu_ofs_tbl[idx / 2] - slide * KEY_DIR_30 + ofs_x;
				}
				py = KEY_DIR_28 + idx / 2 * 98 + ofs_y;

				// The cursor bit 1048576 marks the selected item only when the menu is still,
				// sys_save[KEY_DIR_17] is set, and neither the top-change nor the trophy menu is
				// active.
				if (idx == app.selMnu && app.menu_act_time == 0 && app.sys_save[KEY_DIR_17] != 0 && app.top_change_menu_flg == 0 && app.trophy_menu_flg == 0) {
					win_flg |= 1048576;
				}
				// ロック中は半透明
				if (shared_data.crack_flg != 0 && idx == 9 || main_menu_lock_chk(app, idx) == 0) {
					// The condition reads (crack_flg set and idx 9) or locked. Locked items are
					// drawn translucent, but the cursor bit is still applied even while the menu
					// animates.
					alpha = KEY_DIR_ANA_ALL;
					if (idx == app.selMnu && app.sys_save[KEY_DIR_17] != 0 && app.top_change_menu_flg == 0 && app.trophy_menu_flg == 0) {
						win_flg |= 1048576;
					}
				}

				// This block runs only with show_chr_sel 0, so touch_no here is 14+idx. It becomes
				// 0, which disables touch, while a dialog is open or the menu is moving.
				touch_no = app.show_chr_sel == 0 ? 14 + idx : KEY_DIR_6 + idx;
				if (app.dialogFlg != 0 || app.menu_act_time != 0) {
					touch_no = 0;
				}

				// push_ofs is the press offset of the window. It is added to the icon and the
				// label so they sink with the button.
				push_ofs = draw_win_cur_area(app, px, py, 236, 76, win_flg, 2, 100, touch_no);
				if (idx % 2 == 0) {
					draw_ptn_sub2(app, fld_menu_idx_tbl[idx * 2], px + 10 + push_ofs, py + 10 + push_ofs, 80, 80, 0, 100, alpha, 0, 0, 0, 0, 0, 0);
					draw_ptn_sub2(app, fld_menu_idx_tbl[idx * 2 + 1], px + 89 + push_ofs, py + KEY_DIR_14 + push_ofs, 100, 100, 0, 100, alpha, 0, 0, 0, 0, 0, 0);
				} else {
					// In the right column the 80-size icon moves 160 to the right and the label
					// moves left, mirroring the left column.
					draw_ptn_sub2(app, fld_menu_idx_tbl[idx * 2], px + 10 + 160 + push_ofs, py + 10 + push_ofs, 80, 80, 0, 100, alpha, 0, 0, 0, 0, 0, 0);
					draw_ptn_sub2(app, fld_menu_idx_tbl[idx * 2 + 1], px + KEY_DIR_21 + push_ofs, py + KEY_DIR_14 + push_ofs, 100, 100, 0, 100, alpha, 0, 0, 0, 0, 0, 0);
				}

				// 達成マーク
				if (idx == 3 && trophy_jyouken_clear_chk(app) != 0) {
					// The badge on items 3 and 5 bobs through bound_tbl. Its index changes every 6
					// ticks (sysTim/6 % 8), so the cycle is 48 ticks with offsets 0, -1, -2, -1,
					// 0, 1, 2, 1.
					draw_ptn_sub2(app, 261, px - KEY_DIR_19 + 247 + push_ofs, py - KEY_DIR_14 + KEY_DIR_3 + bound_tbl[app.sysTim / 6 % 8] + push_ofs, 100, 100, 0, 100, alpha, 0, 0, 0, 0, 0, 0);
				}
				if (idx == 5 && SubQuestClearCheck(app)) {
					draw_ptn_sub2(app, 261, px - KEY_DIR_19 + 247 + push_ofs, py - KEY_DIR_14 + KEY_DIR_3 + bound_tbl[app.sysTim / 6 % 8] + push_ofs, 100, 100, 0, 100, alpha, 0, 0, 0, 0, 0, 0);
				}
			}

			// キャラ切り替えボタン
			alpha = 100;
			// The character-switch button is dimmed with only one player. It gets touch id
			// KEY_DIR_21 only when the menu is still and player_max > 1.
			win_flg = 262144;
			if (app.player_max == 1) {
				alpha = KEY_DIR_ANA_ALL;
			}
			if (app.top_change_menu_flg != 0 && idxTopChangeMenu == 0) {
				win_flg |= 1048576;
			}
			push_ofs = draw_win_cur_area(app, KEY_DIR_4 + ofs_x, 525 + slide * -30 + ofs_y, 70, 90, win_flg, alpha, 100, app.menu_act_time == 0 && app.player_max > 1 ? KEY_DIR_21 : 0);
			draw_ptn_sub2(app, KEY_DIR_29, KEY_DIR_6 + push_ofs + ofs_x, 536 + push_ofs + slide * -30 + ofs_y, 100, 100, 0, 100, alpha, 0, 0, 0, 0, 0, 0);

			// 畑ボタン
			int farm_x = 872 + ofs_x;
			// The farm button has touch id 0 and is highlighted when idxTopChangeMenu is 1. The
			// harvest mark 216 is drawn at the unpressed position.
			int farm_y = 525 + slide * -30 + ofs_y;
			alpha = 100;
			win_flg = 262144;
			if (app.top_change_menu_flg != 0 && idxTopChangeMenu == 1) {
				win_flg |= 1048576;
			}
			push_ofs = draw_win_cur_area(app, farm_x, farm_y, 70, 90, win_flg, alpha, 100, 0);
			draw_ptn_sub2(app, 352, farm_x + push_ofs + 2, farm_y + push_ofs + 11, 100, 100, 0, 100, alpha, 0, 0, 0, 0, 0, 0);
			if (farm_syuukaku_chk(app) != 0) {
				draw_ptn_sub2(app, 216, farm_x, farm_y, 100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
			}
		}

		// パーティステータス
		idx = -1;
		// idx -1 asks party_stat_draw for no particular member; during character selection it is
		// the shown character.
		if (app.show_chr_sel != 0) {
			idx = app.show_chr;
		}
		if (mode == 0 && app.sub_cock_draw_cancel_flg == 0) {
			if ((flg & KEY_DIR_2) == 0) {
				party_stat_draw(app, idx, -1, 0, 0, ofs_x, slide * -30 + ofs_y, 0);
			} else if (app.selMnu != 7) {
				// While an item is being chosen (mnuFlg bits 8320, no dialog), item-use modes 6
				// and 2 pass 99, and other modes pass the chosen target selUse.
				if ((app.mnuFlg & 8320) != 0 && app.dialogFlg == 0) {
					if (app.item_use_mode == 6 || app.item_use_mode == 2) {
						idx = 99;
					} else {
						idx = app.selUse;
					}
				}
				// Party status is skipped while any bit of 268443776 is set in mnuFlg. Menu 8
				// passes 1 as the third argument.
				if ((app.mnuFlg & 268443776) == 0) {
					if (app.selMnu == 8) {
						party_stat_draw(app, idx, -1, 1, 0, 0, 0, 0);
					} else {
						party_stat_draw(app, idx, -1, 0, 0, 0, 0, 0);
					}
				}
			}
			// Time and gold move with slide*10, so closing with slide -3 lifts them by 30.
			if ((flg & KEY_DIR_2) == 0 && app.show_chr_sel == 0 || app.selMnu == 1) {
				menu_time_gold_draw(app, 260 + ofs_x - KEY_DIR_21, KEY_DIR_6 + slide * 10 + ofs_y, 0);
			}
		}

		// The final flush resets the zoom without the open/close offset, enables clipping and
		// draws the queued layer-3 requests.
		req_flush(1);
		g2d_req_init(layer_zoom[cam_layer]);
		clip_enable_flg = true;
		draw_2d_req_draw_sub(app, 3, 0);
	}

	//-------------------------------------------------------------------------
	// 所持リスト中で先頭のクエスト (状態1→2→3の順に探す)
	//-------------------------------------------------------------------------
	private short get_top_quest_no(GameLib app)
	{
		// Returns a position in have_item_list, not a quest number. It takes the first entry whose
		// quest flag is 1, else 2, else 3. For a list [5, 9] with flag 3 for quest 5 and flag 2
		// for quest 9, the result is 1. It returns -1 for an empty list or no match.
		short top_idx = -1;

		for (int stat = 1; stat <= 3 && top_idx == -1; stat++) {
			for (int i = 0; i < app.have_item_list_max; i++) {
				if (app.scr_flg[400 + app.have_item_list[i]] == stat) {
					top_idx = (short)i;
					break;
				}
			}
		}
		return top_idx;
	}

	//-------------------------------------------------------------------------
	// 進行中のクエスト番号
	//-------------------------------------------------------------------------
	private short get_now_quest(GameLib app, sbyte[] flg, int mode)
	{
		// Mode 1 scans quest_narabi_tbl entries 72 to 81 and any other mode scans 0 to 71. The
		// first quest whose flag (offset 400) is 1 wins. Otherwise quest 72 or then 63 is returned
		// if its flag is 2, else -1.
		int start = 0;
		int end = 72;
		if (mode == 1) {
			start = 72;
			end = 82;
		}

		short quest_no = -1;
		for (int i = start; i < end; i++) {
			if (flg[400 + quest_narabi_tbl[i]] == 1) {
				quest_no = quest_narabi_tbl[i];
				break;
			}
		}
		if (quest_no == -1) {
			if (flg[472] == 2) {
				quest_no = 72;
			} else if (flg[463] == 2) {
				quest_no = 63;
			}
		}
		return quest_no;
	}

	//-------------------------------------------------------------------------
	// メニューのロックチェック 0:ロック中
	//-------------------------------------------------------------------------
	private int main_menu_lock_chk(GameLib app, int menu_idx)
	{
		// 変数番号, 必要値
		int[] lock_tbl = new int[] {
			-1, -1,  -1, -1,  -1, -1,  -1, -1,  -1, -1,
			-1, -1,  -1, -1,  -1, -1,  -1, -1,  -1, -1
		};

		// lock_tbl holds pairs (scr_hensu index, minimum value), so menu_idx must be 0 to 9. With
		// every pair -1, only the menu-7 check can lock. The method returns 0 when locked and 1
		// when open.
		if (lock_tbl[menu_idx * 2] != -1 && app.scr_hensu[lock_tbl[menu_idx * 2]] < lock_tbl[menu_idx * 2 + 1]) {
			return 0;
		}
		// Menu 7 is locked when tairetu_idx_get(app, 0) finds no entry.
		if (menu_idx == 7 && tairetu_idx_get(app, 0) == -1) {
			return 0;
		}
		return 1;
	}

	/// <summary>
	/// Same scheme for the sub menu with 6 pairs (menu_idx 0 to 5). Menu 0 is also locked while
	/// scr_hensu[422] is non-zero.
	/// </summary>
	private int sub_menu_lock_chk(GameLib app, int menu_idx)
	{
		// 変数番号, 必要値
		int[] lock_tbl = new int[] {
			-1, -1,  -1, -1,  -1, -1,  -1, -1,  -1, -1,  -1, -1
		};

		if (menu_idx == 0 && app.scr_hensu[422] != 0) {
			return 0;
		}
		if (lock_tbl[menu_idx * 2] != -1 && app.scr_hensu[lock_tbl[menu_idx * 2]] < lock_tbl[menu_idx * 2 + 1]) {
			return 0;
		}
		return 1;
	}

	//-------------------------------------------------------------------------
	// 動く床
	//-------------------------------------------------------------------------
	private void mov_yuka_chk_init(GameLib app)
	{
		// Frees both slots and zeroes their displacement, then reserves slot 0 for the player.
		for (int slot = 0; slot < 2; slot++) {
			app.mov_yuka_x[slot] = 0;
			app.mov_yuka_y[slot] = 0;
			app.mov_yuka_chk_chr[slot] = 200;		// 未使用
		}
		app.mov_yuka_chk_chr[0] = (short)app.plyIdx;
	}

	private int mov_yuka_ctrl_idx_get(GameLib app, int cidx)
	{
		for (int slot = 0; slot < 2; slot++) {
			if (app.mov_yuka_chk_chr[slot] == cidx) {
				return slot;
			}
		}
		return -1;
	}

	/// <summary>
	/// Reuses the slot already holding cidx, otherwise takes the first free one, so a character
	/// never occupies two slots. Slots [200, 7] with cidx 7 give 1, not 0. The method returns -1
	/// when both slots hold other characters.
	/// </summary>
	private int mov_yuka_ctrl_chr_set(GameLib app, int cidx)
	{
		int found = -1;

		for (int slot = 0; slot < 2; slot++) {
			if (app.mov_yuka_chk_chr[slot] == 200) {
				if (found == -1) {
					found = slot;
				}
			} else if (app.mov_yuka_chk_chr[slot] == cidx) {
				found = slot;
				break;
			}
		}
		if (found != -1) {
			app.mov_yuka_chk_chr[found] = (short)cidx;
		}
		return found;
	}

	/// <summary>
	/// Releasing a slot also zeroes its displacement, so the freed slot does not count as moving
	/// when reused.
	/// </summary>
	private int mov_yuka_ctrl_chr_clr(GameLib app, int cidx)
	{
		for (int slot = 0; slot < 2; slot++) {
			if (app.mov_yuka_chk_chr[slot] == cidx) {
				app.mov_yuka_chk_chr[slot] = 200;
				app.mov_yuka_x[slot] = 0;
				app.mov_yuka_y[slot] = 0;
				return slot;
			}
		}
		return -1;
	}

	// 床ギミックの上にいるか 1:いる
	private int mov_yuka_chk(GameLib app, int cidx)
	{
		// Returns 1 when the character stands aligned on a belt tile or an ice tile, or is still
		// being carried. Only slot members count, and the player always uses slot 0.
		int ptn_no;
		int ret = 0;
		int slot = 0;

		if (cidx != app.plyIdx) {
			slot = mov_yuka_ctrl_idx_get(app, cidx);
			if (slot == -1) {
				return 0;
			}
		}

		if (app.scr_hensu[460] > 0) {
			// The player is exempt when scr_hensu[465] is set or equipment effect 210 applies.
			// Other characters are always checked.
			if (cidx != app.plyIdx || app.scr_hensu[465] == 0 && soubi_kouka_chk(app, -1, 210) == 0) {
				int map_idx = gctrl_map_png_idx_get(app);

				ptn_no = map_ptn_no_get(app, app.gchr_x[cidx], app.gchr_y[cidx], MyukaTbl[map_idx][2]);
				// A first entry of -1 in MyukaTbl means the map has no belt. A non-zero
				// displacement still enters the check, so a character already carried stays
				// detected.
				if (MyukaTbl[map_idx][0] != -1 && ptn_no >= MyukaTbl[map_idx][0] && ptn_no <= MyukaTbl[map_idx][1] || app.mov_yuka_x[slot] != 0 || app.mov_yuka_y[slot] != 0) {
					if (app.gchr_x[cidx] % 60 == 0 && app.gchr_y[cidx] % 60 == 0) {
						// Of the belt range, only the four direction tiles (first entry plus 0 to
						// 3) count, and only on exact 60-pixel cell corners.
						for (int dir = 0; dir < 4; dir++) {
							if (ptn_no == MyukaTbl[map_idx][0] + dir) {
								ret = 1;
								break;
							}
						}
						if (ret != 0) {
							return ret;
						}
					}
				}

				// 氷の床
				if (KyukaTbl[map_idx][0] != -1 || app.mov_yuka_x[slot] != 0 || app.mov_yuka_y[slot] != 0) {
					ptn_no = map_ptn_no_get(app, app.gchr_x[cidx], app.gchr_y[cidx], KyukaTbl[map_idx][1]);
					if (app.gchr_x[cidx] % 60 == 0 && app.gchr_y[cidx] % 60 == 0 && ptn_no == KyukaTbl[map_idx][0]) {
						ret = 1;
					}
				}

				// 移動中
				if (ret == 0) {
					// Between cells, a non-zero displacement or a target different from the
					// current position still reports 1.
					if (app.mov_yuka_x[slot] != 0 || app.mov_yuka_y[slot] != 0 || app.gchr_object_x[cidx] != app.gchr_x[cidx] || app.gchr_object_y[cidx] != app.gchr_y[cidx]) {
						ret = 1;
					}
				}
			}
		}
		return ret;
	}

	private void jidou_yuka_mov_chk(GameLib app)
	{
		// Does nothing while scr_hensu[460] is 0 or below, and only handles characters that have
		// reached their target, so each belt step is decided once per cell.
		if (app.scr_hensu[460] <= 0) {
			return;
		}

		for (int slot = 0; slot < 2; slot++) {
			int chr = app.mov_yuka_chk_chr[slot];
			if (chr == 200) {
				continue;
			}
			if (slot != app.plyIdx || soubi_kouka_chk(app, -1, 210) == 0) {
				if (app.gchr_object_x[chr] == app.gchr_x[chr] && app.gchr_object_y[chr] == app.gchr_y[chr]) {
					jidou_yuka_mov_chk_sub(app, chr, slot);
				}
			}
		}
	}

	private void jidou_yuka_mov_chk_sub(GameLib app, int cidx, int midx)
	{
		int ptn_no, map_idx, move_ok;
		int cel_size = 60;
		sbyte force_mov = 0;
		int[] belt_x = new int[] { 60, 0, -60, 0 };		// 右, 上, 左, 下
		int[] belt_y = new int[] { 0, -60, 0, 60 };

		map_idx = gctrl_map_png_idx_get(app);
		if (map_idx == -1) {
			return;
		}
		short[] yuka = MyukaTbl[map_idx];

		// The tile is sampled at the centre of the 60-pixel cell.
		ptn_no = map_ptn_no_get(app, app.gchr_x[cidx] + cel_size / 2, app.gchr_y[cidx] + cel_size / 2, yuka[2]);
		if (yuka[0] != -1 && ptn_no >= yuka[0] && ptn_no <= yuka[1] || app.mov_yuka_x[midx] != 0 || app.mov_yuka_y[midx] != 0) {
			GSYS.route_ctrl_init(1);
			ply_next_pos_init(app);

			move_ok = 0;
			if (app.mov_yuka_x[midx] == 0 && app.mov_yuka_y[midx] == 0) {
				// 乗った直後は床の中心に合わせる
				if (ptn_no == yuka[0] || ptn_no == yuka[0] + 2) {
					// On first contact, the axis across the belt is snapped to the nearest cell. A
					// horizontal belt with y = 95 sets the target y to (95+30)/60*60 = 120.
					app.gchr_object_y[cidx] = (short)((app.gchr_y[cidx] + cel_size / 2) / cel_size * cel_size);
				} else if (ptn_no == yuka[0] + 1 || ptn_no == yuka[0] + 3) {
					app.gchr_object_x[cidx] = (short)((app.gchr_x[cidx] + cel_size / 2) / cel_size * cel_size);
				}
				// Movement starts only once the current position is already aligned across the
				// belt, so the snap finishes first.
				if ((ptn_no == yuka[0] + 1 || ptn_no == yuka[0] + 3) && app.gchr_x[cidx] % cel_size == 0 || (ptn_no == yuka[0] || ptn_no == yuka[0] + 2) && app.gchr_y[cidx] % cel_size == 0) {
					move_ok = 1;
				}
			} else {
				move_ok = 1;
			}

			if (move_ok != 0) {
				// The tile offset from the first belt tile gives the direction: 0 right, 1 up, 2
				// left, 3 down. It also sets the facing. With flag 2048 set, force_mov still
				// allows the push below.
				int dir = ptn_no - yuka[0];
				if (dir >= 0 && dir < 4) {
					app.mov_yuka_x[midx] = (short)belt_x[dir];
					app.mov_yuka_y[midx] = (short)belt_y[dir];
					app.gchr_move_muki[cidx] = (sbyte)dir;
					if ((app.gchr_flg[cidx] & 2048) != 0) {
						force_mov = 1;
					}
				} else if ((app.gchr_flg[cidx] & SYS_KEY_BUTTON_MOVE_END) != 0) {
					// 床から降りた
					app.mov_yuka_x[midx] = 0;
					app.mov_yuka_y[midx] = 0;
					// Leaving the belt clears flag bits 1024 and 64 (-1089 is ~1088). The fairy
					// follow may also be re-initialised.
					app.gchr_flg[cidx] &= -1089;
					if (app.sys_save[KEY_DIR_16] == 0 && app.fairy_narabi[0] >= 0 && app.scr_flg[KEY_DIR_23] == 0) {
						app.scr_flg[74] = 1;
						fairy_init(app);
					}
				}

				if (app.sys_save[KEY_DIR_16] == 0 && (app.gchr_flg[cidx] & SYS_KEY_BUTTON_MOVE_END) == 0) {
					app.genCnt = 0;
					if (app.mov_yuka_x[midx] != 0 || app.mov_yuka_y[midx] != 0) {
						if (cidx == app.plyIdx && app.scr_flg[74] != 0) {
							for (int f = 2; f >= 0; f--) {
								if (app.fairy_narabi[f] >= 0) {
									// Fairies get staggered counters -4, -8 and -12 for positions
									// 0, 1 and 2.
									app.fairy_rot_cnt[f] = (sbyte)((f + 1) * -4);
								}
							}
						}
					}
				}
			}
		}

		if ((app.gchr_flg[cidx] & 2048) == 0 || force_mov == 1) {
			if (app.mov_yuka_x[midx] != 0 || app.mov_yuka_y[midx] != 0) {
				// The target moves one displacement, then both axes snap to the grid. The speed is
				// 60/cel_move_cnt*2, so cel_move_cnt 6 gives 20.
				app.gchr_object_x[cidx] += app.mov_yuka_x[midx];
				app.gchr_object_y[cidx] += app.mov_yuka_y[midx];
				app.gchr_object_x[cidx] = (short)((app.gchr_object_x[cidx] + cel_size / 2) / cel_size * cel_size);
				app.gchr_object_y[cidx] = (short)((app.gchr_object_y[cidx] + cel_size / 2) / cel_size * cel_size);
				app.gchr_spd[cidx] = (short)(60 / cel_move_cnt * 2);
				if (app.sys_save[KEY_DIR_16] == 0 && (app.gchr_flg[cidx] & SYS_KEY_BUTTON_MOVE_END) == 0) {
					// mov_yuka_wait stays 1 only while scr_flg[74] is set, together with
					// fairy_end_flg. Otherwise it is reset to 0 straight away.
					app.mov_yuka_wait = 1;
					if (app.scr_flg[74] != 0) {
						app.fairy_end_flg = 1;
					} else {
						app.mov_yuka_wait = 0;
					}
				}
				app.gchr_flg[cidx] |= 1088;
				if (cidx == app.plyIdx) {
					app.sftKeyChg = 0;
					app.sftKeyChg2 = 0;
					app.jidou_muki = -1;
				}
			}
		}
	}

	//-------------------------------------------------------------------------
	// 氷の床
	//-------------------------------------------------------------------------
	// 斜め入力を進める方向に直す
	private int ice_yuka_mov_chk(GameLib app, int mvc)
	{
		// Turns a diagonal code 4 to 7 into a straight one when one axis is blocked. A position
		// counts as blocked when the hit value is at least atrWlk[1] or has bit 8192.
		int hit;
		int add_x = 0;
		int add_y = 0;

		// Only diagonal codes 4 to 7 get a horizontal and a vertical probe; every other code keeps
		// add_x and add_y at 0.
		if (mvc == 4 || mvc == 7) {
			add_x = 60;
		} else if (mvc == 5 || mvc == 6) {
			add_x = -60;
		}
		if (mvc == 4 || mvc == 5) {
			add_y = -60;
		} else if (mvc == 6 || mvc == 7) {
			add_y = 60;
		}

		hit = 0;
		// The horizontal probe runs first. Only if it is clear does the vertical probe run, so hit
		// 1 means the horizontal is blocked and hit 2 means the vertical is blocked.
		for (int i = 0; i < cel_move_cnt; i++) {
			hit = mov_hit_chk(app, app.plyIdx, (short)(app.gchr_x[app.plyIdx] + add_x), app.gchr_y[app.plyIdx], app.gchr_move_muki[app.plyIdx], 0);
			if (hit >= app.atrWlk[1] || (hit & 8192) != 0) {
				hit = 1;
			} else {
				hit = 0;
				break;
			}
		}
		if (hit == 0) {
			for (int i = 0; i < cel_move_cnt; i++) {
				hit = mov_hit_chk(app, app.plyIdx, app.gchr_x[app.plyIdx], (short)(app.gchr_y[app.plyIdx] + add_y), app.gchr_move_muki[app.plyIdx], 0);
				if (hit >= app.atrWlk[1] || (hit & 8192) != 0) {
					hit = 2;
				} else {
					hit = 0;
					break;
				}
			}
		}

		// A blocked axis is replaced by the other one. Code 4 (right-up) becomes 1 (up) when the
		// horizontal is blocked, or 0 (right) when the vertical is blocked. With both clear, the
		// diagonal code is returned unchanged.
		if (hit != 0) {
			if (mvc == 4) {
				mvc = hit == 1 ? 1 : 0;
			} else if (mvc == 7) {
				mvc = hit == 1 ? 3 : 0;
			} else if (mvc == 5) {
				mvc = hit == 1 ? 1 : 2;
			} else if (mvc == 6) {
				mvc = hit == 1 ? 3 : 2;
			}
		}
		return mvc;
	}

	// 氷の床の上にいるか 1:いる
	private int ice_yuka_chk(GameLib app)
	{
		// Returns 1 if any tracked, non-exempt character stands on the ice tile. The exemption
		// uses effect 211, unlike 210 for belts. The method returns 0 while mnuFlg has KEY_DIR_18
		// set or the gimmick is off.
		int ret = 0;

		if (app.scr_hensu[460] <= 0) {
			return 0;
		}

		if ((app.mnuFlg & KEY_DIR_18) == 0) {
			for (int slot = 0; slot < 2; slot++) {
				int chr = app.mov_yuka_chk_chr[slot];
				if (chr == 200) {
					continue;
				}
				if (slot != app.plyIdx || app.scr_hensu[465] == 0 && soubi_kouka_chk(app, -1, 211) == 0) {
					int map_idx = gctrl_map_png_idx_get(app);
					int ptn_no = map_ptn_no_get(app, app.gchr_x[chr] + KEY_DIR_16, app.gchr_y[chr] + KEY_DIR_16, KyukaTbl[map_idx][1]);
					if (KyukaTbl[map_idx][0] != -1 || app.mov_yuka_x[slot] != 0 || app.mov_yuka_y[slot] != 0) {
						if (ptn_no == KyukaTbl[map_idx][0]) {
							ret = 1;
							break;
						}
					}
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// Like jidou_yuka_mov_chk, this only acts on characters at their target, with the ice
	/// exemption rule.
	/// </summary>
	private void ice_yuka_mov_chk(GameLib app)
	{
		if (app.scr_hensu[460] <= 0) {
			return;
		}

		for (int slot = 0; slot < 2; slot++) {
			int chr = app.mov_yuka_chk_chr[slot];
			if (chr == 200) {
				continue;
			}
			if (slot != app.plyIdx || app.scr_hensu[465] == 0 && soubi_kouka_chk(app, -1, 211) == 0) {
				if (app.gchr_object_x[chr] == app.gchr_x[chr] && app.gchr_object_y[chr] == app.gchr_y[chr]) {
					ice_yuka_mov_chk_sub(app, chr, slot);
				}
			}
		}
	}

	private void ice_yuka_mov_chk_sub(GameLib app, int cidx, int midx)
	{
		if ((app.mnuFlg & KEY_DIR_18) != 0) {
			return;
		}

		int cel_size = 60;
		// 向きごとの滑る量 (0:右 1:上 2:左 3:下 4:右上 5:左上 6:左下 7:右下)
		int[] slide_x = new int[] { 60, 0, -60, 0, 60, -60, -60, 60 };
		int[] slide_y = new int[] { 0, -60, 0, 60, -60, -60, 60, 60 };

		if (app.scr_hensu[460] <= 0) {
			return;
		}
		int map_idx = gctrl_map_png_idx_get(app);
		if (map_idx == -1) {
			return;
		}
		int ice_ptn = KyukaTbl[map_idx][0];

		// Any tile counts as ice when the map's ice pattern is 0.
		int ptn_no = map_ptn_no_get(app, app.gchr_x[cidx] + cel_size / 2, app.gchr_y[cidx] + cel_size / 2, KyukaTbl[map_idx][1]);
		if (ice_ptn != -1 || app.mov_yuka_x[midx] != 0 || app.mov_yuka_y[midx] != 0) {
			if (ptn_no == ice_ptn || ice_ptn == 0) {
				int add_x = 0;
				int add_y = 0;
				int hit;

				GSYS.route_ctrl_init(1);
				ply_next_pos_init(app);

				if (app.gchr_move_muki[cidx] >= 0 && app.gchr_move_muki[cidx] < 8) {
					add_x = slide_x[app.gchr_move_muki[cidx]];
					add_y = slide_y[app.gchr_move_muki[cidx]];
				}

				// 進めるだけ進む
				hit = 0;
				// The method tries a full cell in the facing direction and shrinks the step by
				// 60/cel_move_cnt after each block. With cel_move_cnt 6 it tries 60, 50, ..., 10.
				// If all six are blocked, hit ends as 1.
				for (int i = 0; i < cel_move_cnt; i++) {
					hit = mov_hit_chk(app, cidx, (short)(app.gchr_x[cidx] + add_x), (short)(app.gchr_y[cidx] + add_y), app.gchr_move_muki[cidx], 0);
					if (hit >= app.atrWlk[1] || (hit & 8192) != 0) {
						hit = 1;
					} else {
						hit = 0;
						break;
					}
					if (add_x > 0) {
						add_x -= 60 / cel_move_cnt;
					} else if (add_x < 0) {
						add_x += 60 / cel_move_cnt;
					}
					if (add_y > 0) {
						add_y -= 60 / cel_move_cnt;
					} else if (add_y < 0) {
						add_y += 60 / cel_move_cnt;
					}
				}

				// 斜めで止まったら縦か横に逃がす
				if (hit != 0 && app.gchr_move_muki[cidx] >= 4 && app.gchr_move_muki[cidx] <= 7) {
					// A blocked diagonal probes one sub-step horizontally, then vertically. It
					// picks the first free axis, zeroes the other component and repeats the
					// shrinking search along it.
					int step_x, step_y, muki_v, muki_h;

					hit = 0;
					if (app.gchr_move_muki[cidx] == 4) {
						add_x = 60;
						add_y = -60;
						step_x = 60 / cel_move_cnt;
						step_y = -(60 / cel_move_cnt);
						muki_v = 1;
						muki_h = 0;
					} else if (app.gchr_move_muki[cidx] == 7) {
						add_x = 60;
						add_y = 60;
						step_x = 60 / cel_move_cnt;
						step_y = 60 / cel_move_cnt;
						muki_v = 3;
						muki_h = 0;
					} else if (app.gchr_move_muki[cidx] == 5) {
						add_x = -60;
						add_y = -60;
						step_x = -(60 / cel_move_cnt);
						step_y = -(60 / cel_move_cnt);
						muki_v = 1;
						muki_h = 2;
					} else {
						add_x = -60;
						add_y = 60;
						step_x = -(60 / cel_move_cnt);
						step_y = 60 / cel_move_cnt;
						muki_v = 3;
						muki_h = 2;
					}

					hit = mov_hit_chk(app, cidx, (short)(app.gchr_x[cidx] + step_x), app.gchr_y[cidx], app.gchr_move_muki[cidx], 0);
					if (hit >= app.atrWlk[1] || (hit & 8192) != 0) {
						hit = mov_hit_chk(app, cidx, app.gchr_x[cidx], (short)(app.gchr_y[cidx] + step_y), app.gchr_move_muki[cidx], 0);
						if (hit >= app.atrWlk[1] || (hit & 8192) != 0) {
							hit = 1;
						} else {
							hit = 0;
							app.gchr_move_muki[cidx] = (sbyte)muki_v;
							add_x = 0;
						}
					} else {
						hit = 0;
						app.gchr_move_muki[cidx] = (sbyte)muki_h;
						add_y = 0;
					}

					if (hit == 0) {
						for (int i = 0; i < cel_move_cnt; i++) {
							hit = mov_hit_chk(app, cidx, (short)(app.gchr_x[cidx] + add_x), (short)(app.gchr_y[cidx] + add_y), app.gchr_move_muki[cidx], 0);
							if (hit >= app.atrWlk[1] || (hit & 8192) != 0) {
								hit = 1;
							} else {
								hit = 0;
								break;
							}
							if (add_x > 0) {
								add_x -= 60 / cel_move_cnt;
							} else if (add_x < 0) {
								add_x += 60 / cel_move_cnt;
							}
							if (add_y > 0) {
								add_y -= 60 / cel_move_cnt;
							} else if (add_y < 0) {
								add_y += 60 / cel_move_cnt;
							}
						}
					}
				}

				// 斜めのままなら横方向に直す
				if (app.gchr_move_muki[cidx] == 4 || app.gchr_move_muki[cidx] == 7) {
					// A diagonal that is still set keeps only its horizontal part, so the ice
					// slide always runs along one axis.
					add_y = 0;
					app.gchr_move_muki[cidx] = 0;
				} else if (app.gchr_move_muki[cidx] == 5 || app.gchr_move_muki[cidx] == 6) {
					add_y = 0;
					app.gchr_move_muki[cidx] = 2;
				}

				if (hit == 0) {
					app.mov_yuka_x[midx] = (short)add_x;
					app.mov_yuka_y[midx] = (short)add_y;
				} else {
					// When blocked, the slide ends: the displacement is cleared and flag bits 2048
					// and 64 are dropped (-2113 is ~2112).
					GSYS.route_key_wait = 0;
					app.mov_yuka_x[midx] = 0;
					app.mov_yuka_y[midx] = 0;
					app.gchr_flg[cidx] &= -2113;
				}
			} else if ((app.gchr_flg[cidx] & 2048) != 0) {
				// 氷から出た
				app.mov_yuka_x[midx] = 0;
				// Leaving the ice records the target as the previous player position.
				app.mov_yuka_y[midx] = 0;
				app.gchr_flg[cidx] &= -2113;
				app.ply_old_x = app.gchr_object_x[cidx];
				app.ply_old_y = app.gchr_object_y[cidx];
			}
		}

		if ((app.gchr_flg[cidx] & SYS_KEY_BUTTON_MOVE_END) == 0) {
			if (app.mov_yuka_x[midx] != 0 || app.mov_yuka_y[midx] != 0) {
				// Only the moving axis is snapped, which rounds partial steps. From x = 120, a
				// step of 40 gives (160+30)/60*60 = 180, while a step of 20 gives 120, so the
				// character does not move.
				app.gchr_object_x[cidx] += app.mov_yuka_x[midx];
				app.gchr_object_y[cidx] += app.mov_yuka_y[midx];
				if (app.gchr_move_muki[cidx] == 0 || app.gchr_move_muki[cidx] == 2) {
					app.gchr_object_x[cidx] = (short)((app.gchr_object_x[cidx] + cel_size / 2) / cel_size * cel_size);
				} else if (app.gchr_move_muki[cidx] == 1 || app.gchr_move_muki[cidx] == 3) {
					app.gchr_object_y[cidx] = (short)((app.gchr_object_y[cidx] + cel_size / 2) / cel_size * cel_size);
				}
				app.gchr_flg[cidx] |= 2112;
				app.sftKeyChg = 0;
				app.sftKeyChg2 = 0;
				app.joy_wait = 5;
			}
		}
	}
}
