/*
 * Sorts weapon lists, derives weapon experience thresholds and the carry limit, and runs the save
 * menu with its horizontal flick paging. menu_flick_init resets the shared app.menu_pos_* state,
 * menu_flick_chk or menu_flick_set start a slide by setting menu_pos_spd_x, and menu_flick_ctrl
 * advances it each frame and applies the cursor change when it settles. menu_save_init stores the
 * caller's selection state and enters the slot-list phase. menu_save_ctrl then moves
 * app.sys_menu_pha through the slot list, confirmation and result phases, and restores the stored
 * state when the menu is left from the title.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class gameSystem {

	// 武器ソート
	private void wep_sort_list(GameLib app, short[] list, int start_idx, int sort_max)
	{
		int i, j;
		int item;
		int work1, work2, work3, work4, work5, work6;
		int no_list_num = 0;
		// Distinct low-byte item numbers found in the range, in first-seen order until sorted;
		// no_list_num counts the used entries.
		int[] item_no_tbl = new int[150];
		// Working list of entries grouped by item number; each group stays contiguous and ordered
		// by slot count, then by weapon parameter 1.
		System.Collections.Generic.List<short> wep_home_list = new System.Collections.Generic.List<short>(150);

		// Each entry's scr_hensu word at 1865 plus the entry holds an item number in its low byte
		// and a weapon id in the next byte. The inner scan stops at an existing match or appends
		// at the first unused position, so items 7, 3, 7 yield the table 7, 3.
		for (i = start_idx; i < sort_max; i++) {
			for (j = 0; j < 150; j++) {
				if (j == no_list_num || item_no_tbl[j] == (short)(app.scr_hensu[1865 + list[i]] & 0xff)) {
					if (j != no_list_num) {
						break;
					} else {
						item_no_tbl[j] = (short)(app.scr_hensu[1865 + list[i]] & 0xff);
						no_list_num++;
						break;
					}
				}
			}
		}
		// Exchange sort puts the item numbers in ascending order, so 7, 3 becomes 3, 7; this order
		// becomes the order of the groups in the output.
		for (i = 0; i < no_list_num; i++) {
			for (j = i + 1; j < no_list_num; j++) {
				if (item_no_tbl[i] > item_no_tbl[j]) {
					work1 = item_no_tbl[i];
					item_no_tbl[i] = item_no_tbl[j];
					item_no_tbl[j] = work1;
				}
			}
		}
		// A new item number starts a group at the end of the list; otherwise the entry is placed
		// inside its group, which runs from first index work4 to last index work1.
		for (i = start_idx; i < sort_max; i++) {
			item = (short)(app.scr_hensu[1865 + list[i]] & 0xff);
			work1 = wep_home_list.FindLastIndex(delegate(short list_idx){
				return (short)(app.scr_hensu[1865 + list_idx] & 0xff) == item;
			});
			if (work1 == -1) {
				wep_home_list.Add(list[i]);
			} else {
				work2 = get_wep_slot_num(app, (short)((app.scr_hensu[1865 + list[i]] >> 8) & 0xff));
				work3 = get_wep_param(app, (short)((app.scr_hensu[1865 + list[i]] >> 8) & 0xff), 1);
				work4 = wep_home_list.FindIndex(delegate(short list_idx){
					return (short)(app.scr_hensu[1865 + list_idx] & 0xff) == item;
				});
				// Scanning back from the group's end, the entry goes after the first member it
				// beats on slot count, or ties on slot count and beats on parameter 1. With group
				// slots 1, 3, 5 and a new 4 it lands after 3; on equal keys the newer entry goes
				// before the older ones.
				for (j = work1; j >= work4; j--) {
					if (work2 > get_wep_slot_num(app, (short)((app.scr_hensu[1865 + wep_home_list[j]] >> 8) & 0xff)) || (work2 == get_wep_slot_num(app, (short)((app.scr_hensu[1865 + wep_home_list[j]] >> 8) & 0xff)) && work3 > get_wep_param(app, (short)((app.scr_hensu[1865 + wep_home_list[j]] >> 8) & 0xff), 1))) {
						wep_home_list.Insert(j + 1, list[i]);
						break;
					}
				}
				// No member was beaten, so the entry becomes the group's first.
				if (j < work4) {
					wep_home_list.Insert(work4, list[i]);
				}
			}
		}
		// Groups are copied back in ascending item order over the range starting at start_idx.
		j = 0;
		for (i = 0; i < no_list_num; i++) {
			work5 = wep_home_list.FindIndex(delegate(short list_idx){
				return (short)(app.scr_hensu[1865 + list_idx] & 0xff) == item_no_tbl[i];
			});
			if (work5 >= 0) {
				// The Count check stops the copy at the end of the list when the last group is
				// being copied.
				while (wep_home_list.Count > work5 && (short)(app.scr_hensu[1865 + wep_home_list[work5]] & 0xff) == item_no_tbl[i]) {
					list[start_idx + j] = wep_home_list[work5];
					work5++;
					j++;
				}
			}
		}
	}

	// 次の経験値取得用の関数
	private int get_wep_next_exp(int atk)
	{
		// The required experience grows with the square of attack: attack 40 gives 40 times
		// (KEY_DIR_ANA_ALL plus 20) times 2, divided by 100 in integer arithmetic. Attack 0 gives
		// 0.
		int get_exp = KEY_DIR_ANA_ALL + atk / 2;
		int next_exp = atk * get_exp * 2 / 100;
		// Only the upper end is clamped, so the result never exceeds 999.
		if (next_exp > 999) {
			next_exp = 999;
		}
		return next_exp;
	}

	/// <summary>
	/// Each of these helpers feeds an attack value into get_wep_next_exp. They differ only in
	/// whether the attack comes from the equipped weapon on side wep_LR or from a held-list entry,
	/// and in the extra add_lv argument.
	/// </summary>
	private int get_equ_wep_next_exp(GameLib app, int chr, int wep_LR)
	{
		int chr_atk = get_equ_wep_atk(app, chr, 3, wep_LR);
		//次のレベルに上がるまでに貯める必要のある経験値
		return get_wep_next_exp(chr_atk);
	}
	private int get_equ_wep_next_exp_ad(GameLib app, int chr, int add_lv, int wep_LR)
	{
		int chr_atk = get_equ_wep_atk(app, chr, 3, add_lv, wep_LR);
		//次のレベルに上がるまでに貯める必要のある経験値
		return get_wep_next_exp(chr_atk);
	}
	private int get_have_wep_next_exp(GameLib app, int list_idx)
	{
		int chr_atk = get_have_wep_atk(app, list_idx, 3);
		//次のレベルに上がるまでに貯める必要のある経験値
		return get_wep_next_exp(chr_atk);
	}
	private int get_have_wep_next_exp(GameLib app, int list_idx, int add_lv)
	{
		int chr_atk = get_have_wep_atk(app, list_idx, 3, add_lv);
		//次のレベルに上がるまでに貯める必要のある経験値
		return get_wep_next_exp(chr_atk);
	}
	// 現在のレベルの所持許容数を返す
	private int get_now_wep_have_max(GameLib app)
	{
		int i;
		// The base limit of 90 rises by 10 per held item 378. It drops by 1 for each check-table
		// entry that has a nonzero variable index and whose scr_hensu value is below its
		// threshold. Three of item 378 and two unmet checks give 90 + 30 - 2 = 118.
		int have_max = 90;
		have_max += get_have_item_num(app, 378, 0) * 10;
		for (i = 0; i < 4; i++) {
			if (soubi_wep_chk_tbl[i][0] != 0 && app.scr_hensu[soubi_wep_chk_tbl[i][0]] < soubi_wep_chk_tbl[i][1]) {
				have_max--;
			}
		}
		// Only the top is capped: six or more of item 378 with every check met reach the 150
		// limit.
		if (have_max > 150) {
			have_max = 150;
		}
		return have_max;
	}
	/// <summary>
	/// Returns 0 when nothing happens and 1 when a slide starts or is already running. It returns 2
	/// for a forward flick with sel already at max and 3 for a backward flick with sel at 0; the
	/// caller turns 2 and 3 into wrap-around jumps.
	/// </summary>
	private int menu_flick_chk(GameLib app, int sel, int max)
	{
		int i;
		int ret = 0;
		if (app.menu_pos_spd_x == 0) {
			int touch_new_x, touch_new_y;
			int touch_old_x, touch_old_y;
			int touch_spd_x;

			i = drag_ctrl(0, out touch_new_x, out touch_new_y, out touch_old_x, out touch_old_y, out touch_spd_x, true, KEY_DIR_1, 6);
			// A drag result of 0 or KEY_DIR_5 clears any leftover slide offset.
			if (i == 0 || i == KEY_DIR_5) {
				app.menu_pos_add_x = 0;
			} else if (max > 0) {
				// Codes 10 to KEY_DIR_SC_DN set speed -1, which menu_flick_ctrl turns into a
				// cursor increase; codes 2 to 5 set +1, which decreases the cursor.
				if (i >= 10 && i <= KEY_DIR_SC_DN) {
					if (sel == max) {
						ret = 2;
					} else {
						app.menu_pos_add_x = 0;
						app.menu_pos_spd_x = -1;
						ret = 1;
					}
				} else if (i >= 2 && i <= 5) {
					if (sel == 0) {
						ret = 3;
					} else {
						app.menu_pos_add_x = 0;
						app.menu_pos_spd_x = 1;
						ret = 1;
					}
				}
			}
		}else{
			ret = 1;
		}
		return ret;
	}
	/// <summary>
	/// Each frame the page offset moves 85 percent of the remaining distance toward 960 times the
	/// speed sign, at most 100 per frame. From offset 0 with speed -1, the remaining -960 gives a
	/// step clamped to -100. Once the remaining distance is within 10, the cursor moves, the slide
	/// state resets and 1 is returned.
	/// </summary>
	private int menu_flick_ctrl(GameLib app, ref int sel, int add)
	{
		int ret = 0;
		if (app.menu_pos_spd_x != 0) {
			int flick_spd_x = 960 * app.menu_pos_spd_x - app.menu_pos_add_x;
			int move_spd_x = (flick_spd_x * 85) / 100;
			if (move_spd_x > 100) {
				move_spd_x = 100;
			} else if (move_spd_x < -100) {
				move_spd_x = -100;
			}
			app.menu_pos_add_x += move_spd_x;
			if ((app.menu_pos_spd_x < 0 && flick_spd_x > -10) || (app.menu_pos_spd_x > 0 && flick_spd_x < 10)) {
				// Speed -1 adds add to sel; speed +1 subtracts it.
				sel -= (short)(app.menu_pos_spd_x * add);
				app.menu_pos_add_x = 0;
				app.menu_pos_spd_x = 0;
				ret = 1;
			}
		}
		return ret;
	}
	/// <summary>
	/// Queues a jump to index jump_idx times disp_max and picks the slide direction. With loop 0
	/// the slide follows the jump direction; a nonzero loop reverses it, so a wrap from the last
	/// page to the first keeps sliding forward. The caller replaces the cursor with
	/// menu_flick_jump_idx when the slide ends.
	/// </summary>
	private void menu_flick_set(GameLib app, int jump_idx, int idx_start, int disp_max, int loop)
	{
		app.menu_flick_jump_idx = jump_idx * disp_max;
		if (app.menu_flick_jump_idx > idx_start) {
			if (loop == 0) {
				app.menu_pos_add_x = 0;
				app.menu_pos_spd_x = -1;
			} else {
				app.menu_pos_add_x = 0;
				app.menu_pos_spd_x = 1;
			}
		} else {
			if (loop == 0) {
				app.menu_pos_add_x = 0;
				app.menu_pos_spd_x = 1;
			} else {
				app.menu_pos_add_x = 0;
				app.menu_pos_spd_x = -1;
			}
		}
	}
	private void menu_flick_init(GameLib app)
	{
		app.menu_pos_add_x = 0;
		app.menu_pos_spd_x = 0;
		// A jump index of -1 means no jump is queued.
		app.menu_flick_jump_idx = -1;
		app.menu_flick_jump_csr = -1;
	}

	// 表と裏のパターンを描画
	private void draw_menu_back(GameLib app)
	{
		// The full-screen image is drawn first so the four corner patterns appear on top of it.
		SprReqSub(shared_data.all_img[8], 0, 0, -1, -1, -1, -1, 0, 0, 100, 100, 0, -1, 0, 100, 100);

		int pingpong;
		// One value from ping_pong_num_get is shared by all four corners, so they animate in step.
		pingpong = ping_pong_num_get(app, 100, 30, 1);
		draw_ptn_sub2(app, KEY_DIR_31, 3, 3, 100, 100, 0, 100, pingpong, 0, 0, 0, 0, 0, 0);
		draw_ptn_sub2(app, KEY_DIR_31, 939, 3, 100, 100, 0, 100, pingpong, 0, 0, 0, 0, 0, 0);
		draw_ptn_sub2(app, KEY_DIR_31, 3, 620, 100, 100, 0, 100, pingpong, 0, 0, 0, 0, 0, 0);
		draw_ptn_sub2(app, KEY_DIR_31, 939, 620, 100, 100, 0, 100, pingpong, 0, 0, 0, 0, 0, 0);
	}

	private void title_menu_back(GameLib app)
	{
		// The background is skipped only while the menu is idle and title_menu_end_flg is set.
		if (app.menu_act_time != 0 || app.title_menu_end_flg == 0) {
			draw_menu_back(app);
		}
	}

	// メニューセーブの初期設定
	private void menu_save_init(GameLib app)
	{
		app.sftKeyChg = 3;
		// The caller's selection state is kept in the bk_ fields so that menu_save_ctrl can
		// restore it when the menu is closed from the title.
		app.bk_selNum = app.selNum;
		app.bk_selVec = app.selVec;
		app.bk_selMax = app.selMax;
		app.bk_selXlen = app.selXlen;
		app.bk_selLoopMode = app.selLoopMode;
		app.selSys = 0;
		// The cursor starts at the slot remembered in sys_save[4], and the page start follows it.
		app.menu_csr = app.sys_save[4];
		app.menu_idx_start = app.menu_csr;
		save_item_make(app);
		push_btn_mode_init(app);

		// Outside the title, the menu is pushed with its control, draw and return callbacks; from
		// the title, only the game phase changes.
		if (app.title_jump == 0) {
			add_menu(menu_save_ctrl, menu_save_draw, menu_save_ret);
			app.sub_cock_draw_cancel_flg = 1;
			app.save_admob_req_flg = 0;
		}else{
			app.sftKeyChg2 = 0;
			app.gamPha = KEY_DIR_11;
		}

		// Clear saves and taiken saves both force sftKeyChg to 9.
		if (app.clr_save_flg != 0) {
			app.sftKeyChg = 9;
			app.sftKeyChg2 = 0;
		}
		if (app.taiken_save_flg != 0) {
			app.sftKeyChg = 9;
			app.sftKeyChg2 = 0;
		}
		app.genCnt = 0;
		app.genFlg = 0;
		app.selGrp = 1;
		app.genCnt2 = 0;
		app.selEqu = 3;
		// selEqu ends at 10, the entry count used by the list, and a remembered cursor outside 0
		// to 9 falls back to 0.
		app.selEqu = 10;
		if (app.menu_csr >= app.selEqu) {
			app.menu_csr = 0;
		}
		menu_flick_init(app);
		page_window_touch_init(app);
		app.ShopSaveSelPos = 0;
		app.sys_menu_pha = KEY_DIR_11;
	}
	// メニューセーブのメイン処理
	private void menu_save_ctrl(GameLib app)
	{
		int i;
		int dialog_cancel = 0;
		long playTime, sysTime;
		int snd_cancel = 0;

		// The 0x4000000 draw bit is set on every frame where the shop flag is 2 or 3 or the gatya
		// flag is positive.
		if( 2 == app.kakin_shop_flg || 3 == app.kakin_shop_flg || app.kakin_gatya_flg > 0 )
		{
			app.cptDrw |= 0x4000000;
		}

		// Input is read only while menu_act_time is 0 and title_menu_end_flg is clear.
		if (app.menu_act_time == 0 && app.title_menu_end_flg == 0) {
			int ret;
			// KEY_DIR_11 is the slot list, KEY_DIR_12 the confirmation, and KEY_DIR_14 the result
			// after a failed save. The final branch handles every other phase, including
			// KEY_DIR_13 after a successful save.
			if (app.sys_menu_pha == KEY_DIR_11) {
				// While the shop dialog is open, the slot list ignores all input.
				if( !app.ShopSaveDialogFlag )
				{
					// max is the last slot index, so ret 2 wraps a forward flick to slot 0 and ret
					// 3 wraps a backward flick to the last slot.
					ret = menu_flick_chk(app, app.menu_csr, app.selEqu - 1);
					if (ret == 0) {
						// ret is the touched page plus one; touching the current page only resets
						// the touch state.
						ret = page_window_touch_ctrl(app, 480, 424, KEY_DIR_8, KEY_DIR_22, app.selEqu, app.menu_csr);
						if (ret > 0) {
							if (ret - 1 != app.menu_idx_start) {
								snd_req_sub(app, KEY_DIR_10, 1);
								menu_flick_set(app, ret - 1, app.menu_idx_start, 1, 0);
							} else {
								page_window_touch_init(app);
							}
						}
					} else if (ret == 2) {
						menu_flick_set(app, 0, app.menu_idx_start, 1, 1);
					} else if (ret == 3) {
						menu_flick_set(app, app.selEqu - 1, app.menu_idx_start, 1, 1);
					}
					// The list takes selections only when no gen prompt is open and either selGrp
					// or title_jump is set.
					if (app.genCnt == 0) {
						if (app.selGrp != 0 || app.title_jump != 0) {
							app.menu_sel = menu_proc(app, app.menu_one_page_data, app.selEqu, app.selEqu, -1, -1, 95, 0, -1, app.cur_col, -1, USER_KEY_BUTTON_MAX, 3);
						} else {
							app.menu_sel = -1;
						}
					} else {
						app.menu_sel = -1;
					}
					// This runs every frame so that a running slide continues; when it ends, a
					// queued jump overrides the step that menu_flick_ctrl applied to menu_csr.
					ret = menu_flick_ctrl(app, ref app.menu_csr, 1);
					if (ret != 0) {
						if (app.menu_flick_jump_idx >= 0) {
							app.menu_csr = app.menu_idx_start = app.menu_flick_jump_idx;
							app.menu_flick_jump_idx = -1;
						} else {
							app.menu_idx_start = app.menu_csr;
						}
					}
					if (app.selGrp != 0 || app.title_jump != 0 || app.clr_save_flg != 0 || app.taiken_save_flg != 0 || app.genCnt != 0) {
						if( isKakinShop(app) )
						{
							if( 0 != ( app.joyTrg & _KEY_DIR_4 ) )
							{
								app.ShopSaveSelPos = 0;
							}
							if( 0 != ( app.joyTrg & _KEY_DIR_9 ) )
							{
								snd_req_sub( app, KEY_DIR_10, 1 );
								app.ShopSaveDialogFlag = true;
							}
						}
						// A chosen slot opens the confirmation with selAsk 0. If the shop's second
						// position is focused, it opens the shop dialog instead. Keys 0x200 or
						// SOFT1 in the same frame block the choice.
						if (app.menu_sel != -1 && (app.joyTrg & (0x00000200 + _KEY_DIR_SOFT1)) == 0 && app.genCnt == 0) {

							if( isKakinShop(app) && 1 == app.ShopSaveSelPos )
							{
								app.ShopSaveDialogFlag = true;
							}
							else
							{
								app.selAsk = 0;
								sel_ctrl_init(app, 1, app.selAsk , 2);	// 「はい」を初期カーソルに設定
								app.sys_menu_pha = KEY_DIR_12;
								app.sftKeyChg = 3;
								app.sftKeyChg2 = 0;
								app.joy_wait = 3;
							}
						} else if (app.genCnt != 0) {
							// In the gen prompt, a released bit of 0x00600000 maps through
							// get_sc_key_idx minus 7 to genFlg. Touching the option already
							// selected, or any option in touch mode, confirms at once.
							if ((app.joyCnt & (_KEY_DIR_SELECT + 0x00000080 + 0x00000040 + 0x00000008 + 0x00000001)) == 0 && (app.joyOldOffTrg & 0x00600000L) != 0) {
								i = get_sc_key_idx(app.joyOldOffTrg & 0x00600000L) - 7;
								if (app.genFlg != i) {
									app.genFlg = (sbyte)i;
									if (touch_mode == 0) {
										snd_req_sub(app, KEY_DIR_9, 1);
									} else {
										dialog_cancel = 1;
									}
								} else {
									dialog_cancel = 1;
								}
							}
							// Confirming with genCnt 1 and genFlg 0 sets game phase 122.
							// Otherwise, confirm and SOFT1 both step genCnt down, never below 0.
							// While the shop dialog is open, confirm only closes it.
							if ((app.joyOldOffTrg & (_KEY_DIR_SELECT + _KEY_DIR_SOFT1)) != 0 || dialog_cancel != 0) {
								if ((app.joyOldOffTrg & _KEY_DIR_SELECT) != 0 || dialog_cancel != 0) {
									snd_req_sub(app, KEY_DIR_10, 1);
									if( app.ShopSaveDialogFlag )
									{
										app.ShopSaveDialogFlag = false;
									}
									else if (app.genCnt == 1 && app.genFlg == 0) {
										app.gamPha = 122;
									} else {
										if (app.clr_save_flg == 0) {
											app.sftKeyChg = 3;
										} else {
											app.sftKeyChg = 9;
											app.sftKeyChg2 = 0;
										}
										if (app.taiken_save_flg != 0) {
											app.sftKeyChg = 9;
											app.sftKeyChg2 = 0;
										}
										app.genCnt--;
										if (app.genCnt < 0) {
											app.genCnt = 0;
										}
									}
								} else {
									snd_req_sub(app, KEY_DIR_10, 1);
									if (app.clr_save_flg == 0) {
										app.sftKeyChg = 3;
									} else {
										app.sftKeyChg = 9;
										app.sftKeyChg2 = 0;
									}
									if (app.taiken_save_flg != 0) {
										app.sftKeyChg = 9;
										app.sftKeyChg2 = 0;
									}
									app.genCnt--;
									if (app.genCnt < 0) {
										app.genCnt = 0;
									}
								}
							} else if ((app.joyCnt & (0x00000040 + 0x00000080)) != 0 && app.genCnt <= 2) {
								// Keys 0x40 or 0x80 toggle genFlg between 0 and 1 while genCnt is
								// at most 2.
								app.genFlg = (sbyte)((app.genFlg + 1) & 1);
								snd_req_sub(app, KEY_DIR_9, 1);
							}
							// Returning unless genCnt is still 1 stops the SOFT1 release that just
							// closed the prompt from also reaching the title exit at the end.
							if (app.genCnt != 1) {
								return;
							}
						}
						else if( isKakinShop(app) && 0 != ( app.joyCnt & (0x00000001 + 0x00000008) ) )
						{
							// Keys 0x1 or 0x8 alternate ShopSaveSelPos between 0 and 1.
							app.ShopSaveSelPos = (sbyte)((app.ShopSaveSelPos + 1) % 2);
							snd_req_sub( app, KEY_DIR_9, 1 );
						}
					}
				}
			} else if (app.sys_menu_pha == KEY_DIR_12) {
				playTime = now_get_game_time(app);
				sysTime = now_get_sys_game_time(app);
				// Same touch handling as the gen prompt: re-touching the selected option, or any
				// touch in touch mode, confirms.
				if ((app.joyOldOffTrg & 0x00600000L) != 0) {
					i = get_sc_key_idx(app.joyOldOffTrg & 0x00600000L) - 7;
					if (app.selAsk != i) {
						app.selAsk = i;
						sel_ctrl_init(app, 1, app.selAsk, 2);
						if (touch_mode == 0) {
							snd_req_sub(app, KEY_DIR_9, 1);
						} else {
							dialog_cancel = 1;
						}
					} else {
						dialog_cancel = 1;
					}
				} else {
					app.selAsk = sel_ctrl(app);
				}
				// SOFT1 returns to the slot list; snd_cancel stops the same release from
				// triggering the title exit below.
				if ((app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0) {
					snd_req_sub(app, KEY_DIR_10, 1);
					app.sys_menu_pha = KEY_DIR_11;
					snd_cancel = 1;
					if (app.clr_save_flg != 0) {
						app.sftKeyChg = 9;
					}
					app.sftKeyChg2 = 0;
				}
                
                else if ((app.joyOldOffTrg & _KEY_DIR_SELECT) != 0 || dialog_cancel != 0) {
					app.sys_menu_pha = KEY_DIR_11;
					snd_cancel = 1;
					app.joy_wait = 3;
					snd_req_sub(app, KEY_DIR_10, 1);
					if (app.clr_save_flg != 0 || app.taiken_save_flg != 0) {
						app.sftKeyChg = 9;
					}
					// The save runs only when selAsk is 1.
					if (app.selAsk == 1) {
						// For kakin or review jumps outside the shop, scr_hensu 258, 437 and 438
						// are overwritten before saving and restored from keep_msg_game
						// afterwards, so the saved data holds the overwritten values.
						if (app.kakin_jump_flg != 0 || app.review_flg != 0 ) {
							if (app.kakin_shop_flg == 0) {
								app.scr_hensu[258] = 1;	// 記憶していたタッチしたパチスロ機 1：パチスロ
								app.scr_hensu[437] = 0;
								app.scr_hensu[438] = 0;
							}
						}

						// The shop records the same shifted slot index as game_save uses; the save
						// result below then chooses between KEY_DIR_13 and KEY_DIR_14.
						if (isKakinShop(app)) {
							if (app.menu_sel < 3) {
								indexAutoSaveKakinShop = app.menu_sel;
							} else {
								indexAutoSaveKakinShop = app.menu_sel + 1;
							}
							app.sys_menu_pha = KEY_DIR_13;
						}

						app.startGameTime = currentTimeMillis();
						// Slot indices from 3 up are shifted by one, so menu_sel 5 writes slot 6.
						// Slot 3 is written on every save by the second call, whose result is not
						// used.
						if (app.menu_sel < 3) {
							i = game_save(app, playTime, sysTime, app.menu_sel);
						} else {
							i = game_save(app, playTime, sysTime, app.menu_sel + 1);
						}
						game_save(app, playTime, sysTime, 3);
						// save_item_make refreshes the slot listing after both writes; a positive
						// result from the chosen slot selects the success phase.
						save_item_make(app);
						if (i > 0) {
							app.sys_menu_pha = KEY_DIR_13;
						} else {
							app.sys_menu_pha = KEY_DIR_14;
						}
						menu_ret_cancel_flg = 1;
						if (app.kakin_jump_flg != 0 || app.review_flg != 0 ) {
							if (app.kakin_shop_flg == 0) {
								// 記憶していた番号を復活
								app.scr_hensu[437] = app.keep_msg_game[0];
								app.scr_hensu[438] = app.keep_msg_game[1];
								app.scr_hensu[258] = app.keep_msg_game[2];
							} else {
								app.kakin_shop_flg = 3;
							}
						}
					}
				}
			} else if (app.sys_menu_pha == KEY_DIR_14) {
				// Dismissing the failure result returns to the slot list and clears any gen
				// prompt; in the kakin or review shop flow, kakin_shop_flg becomes 2.
				if ((app.joyOldOffTrg & (_KEY_DIR_0 + _KEY_DIR_SELECT + _KEY_DIR_SOFT1)) != 0) {
					if ((app.joyTrg & _KEY_DIR_SOFT1) != 0) {
						snd_req_sub(app, KEY_DIR_10, 1);
					} else {
						snd_req_sub(app, KEY_DIR_10, 1);
					}
					if (app.clr_save_flg == 0) {
						app.sftKeyChg = 3;
					} else {
						app.sftKeyChg = 9;
					}
					if (app.taiken_save_flg != 0) {
						app.sftKeyChg = 9;
					}
					app.genCnt = 0;
					app.sftKeyChg2 = 0;
					app.sys_menu_pha = KEY_DIR_11;
					app.joy_wait = 3;
					menu_ret_cancel_flg = 0;
					snd_cancel = 1;
					if ((app.kakin_jump_flg != 0 || app.review_flg != 0 ) && app.kakin_shop_flg != 0) {
						app.kakin_shop_flg = 2;
					}
				}
			} else {
				// menu_ret_snd_cancel_flg stays 1 while the result waits and is cleared when it is
				// dismissed.
				menu_ret_snd_cancel_flg = 1;
				if ((app.joyOldOffTrg & (_KEY_DIR_SELECT + _KEY_DIR_SOFT1 + _KEY_DIR_0)) != 0) {
					menu_ret_snd_cancel_flg = 0;
					if ((app.joyTrg & _KEY_DIR_SOFT1) != 0) {
						snd_req_sub(app, KEY_DIR_10, 1);
					} else {
						snd_req_sub(app, KEY_DIR_10, 1);
					}
					if (app.clr_save_flg == 0) {
						app.sftKeyChg = 3;
					} else {
						app.sftKeyChg = 9;
					}
					if (app.taiken_save_flg != 0) {
						app.sftKeyChg = 9;
					}
					app.genCnt = 0;
					app.sftKeyChg2 = 0;
					app.sys_menu_pha = KEY_DIR_11;
					app.joy_wait = 3;
					menu_ret_cancel_flg = 0;
					snd_cancel = 1;
					// After a kakin or review jump, the menu closes through menu_save_ret. A
					// review jump, or else a pending isKoukokuClear change to shop phase 2,
					// follows.
					if (app.kakin_jump_flg != 0 || app.review_flg != 0 ) {
						menu_save_ret(app);
						app.selSys = 0;
						app.selGrp = 0;
						app.kakin_jump_flg =  0;
						if (app.kakin_shop_flg == 0) {
							app.mnuFlg = 0;
							app.cptDrw &= ~0x20;
							app.scr_hensu[258] = 0;
						} else {
							app.kakin_shop_flg = 1;
						}
						app.sftKeyChg = 3;
						app.sftKeyChg2 = 0;
						if( app.review_flg != 0 )
						{
							review_jump_set(app);
						}
						else if( this.isKoukokuClear )
						{
							this.isKoukokuClear = false;
							this.changePhaseKakinShop(app, 2);
						}
						kakin_sel_ctrl_init(app, app.selGrp);
					}else if(app.kakin_gatya_flg > 0) {
						// selOpt is 1 only while menu_save_ret runs in the gatya case.
						app.selOpt = 1;
						menu_save_ret(app);
						app.selOpt = 0;
						app.sftKeyChg = 3;
						app.sftKeyChg2 = 0;
					}
				}
			}
		}
		// On the idle slot list entered from the title, a SOFT1 release leaves the menu, unless
		// this frame already used that release.
		if (app.title_jump != 0 && app.menu_act_time == 0 && snd_cancel == 0 && app.sys_menu_pha == KEY_DIR_11 && app.genCnt == 0 && (app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0) {
				snd_req_sub(app, KEY_DIR_10, 1);
				// Normal saves restore the state kept by menu_save_init, plus bk_gamPha and
				// bk_bgm. Clear and taiken saves instead open the gen prompt at step 1 with genFlg
				// 1.
				if (app.clr_save_flg == 0 && app.taiken_save_flg == 0) {
					app.selNum = app.bk_selNum;
					app.selVec = app.bk_selVec;
					app.selMax = app.bk_selMax;
					app.selXlen = app.bk_selXlen;
					app.selLoopMode = app.bk_selLoopMode;
					app.gamPha = app.bk_gamPha;
					bgm_req(app, app.bk_bgm);
					app.sftKeyChg = 3;
					app.sftKeyChg2 = 0;
					if (app.title_jump != 0) {
						app.sftKeyChg2 = KEY_DIR_6;
						app.sync_time = KEY_DIR_ALL;
						app.mnuFlg &= ~0x30;
						app.map_rewrite_flg = 1;
						app.scr_hensu[258] = 0;
					}
					sel_ctrl_sub_init(app, 2, app.selSys, 6, 2, 1);
					app.title_jump = 0;
				} else {
					app.genCnt = 1;
					app.genFlg = 1;
					app.sftKeyChg = 3;
					app.sftKeyChg2 = 0;
				}
		}
	}
}
