/*
 * Game-side helpers that share one GameLib instance. They cover shop and weapon inventory checks,
 * one frame of cursor input for a ten-row save/load list, bulk allocation of the inner rows of
 * GameLib's jagged arrays, volume conversion, and pattern and icon drawing. The field overlay path
 * runs from cock_waku_draw, which steps the cock_draw_alpha fade each call, into
 * menu_ckpt_item_draw. That method reads the same fade through get_top_field_menu_icon_alpha and
 * the pressed-key shrink through get_tap_icon_scale. Several drawing wrappers clear
 * draw_cut_bai_flg and draw_pos_bai_flg only for the duration of one call and then put the
 * caller's values back.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem {
	/// <summary>
	/// Returns 1 by default and 0 as soon as one priced slot maps to a weapon whose parameter 14 is
	/// 0 and whose shop_buy_num_list entry is 0; the loop stops at that first match.
	/// </summary>
	private int all_wep_sell_chk(GameLib app) {
		int result = 1;
		for (int i = 0; i < app.mnuMax; i++) {
			// A negative shop price skips the slot entirely, so unpriced rows can never produce a
			// 0 result.
			if (app.shop_price_list[i] >= 0) {
				int wepNo;
				// Items numbered 180 and up read their weapon number straight from a table
				// starting at 1855, offset by the item number minus 180; for example, 182 reads
				// scr_hensu[1857].
				if (app.have_item_list[i] >= 180) {
					wepNo = app.scr_hensu[1855 + (app.have_item_list[i] - 180)];
				}
				else {
					// Shift binds tighter than &, so this takes bits 8 to 15 of the entry. For
					// example, 0x1234 at scr_hensu[1865 + item] gives (0x1234 >> 8) & 255 = 0x12 =
					// 18.
					wepNo = (short)(app.scr_hensu[1865 + app.have_item_list[i]] >> 8 & 255);
				}
				if (get_wep_param(app, wepNo, 14) == 0 && app.shop_buy_num_list[i] == 0) {
					result = 0;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Tests zoku as a bit mask against column 0 of the item's row; any shared bit counts, so a
	/// multi-bit zoku is true if even one bit matches.
	/// </summary>
	private bool isZokuItem(int num, int zoku) {
		bool result = false;
		if ((item_dat_tbl[num][0] & zoku) != 0) {
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Items with bit 1 set get the current weapon carry limit; every other item is capped at 99.
	/// </summary>
	private int getHaveItemMax(int num) {
		GameLib app = gameLibWork;
		int result = 99;
		if (this.isZokuItem(num, 1)) {
			result = get_now_wep_have_max(app);
		}
		return result;
	}

	/// <summary>
	/// Leaves the caller's max unchanged unless the item shares a bit with zoku. On a match it
	/// takes getHaveItemMax, which is still 99 unless bit 1 is also set.
	/// </summary>
	private int getZokuHaveItemMax(int num, int zoku, int max) {
		if (this.isZokuItem(num, zoku)) {
			max = this.getHaveItemMax(num);
		}
		return max;
	}

	/// <summary>
	/// Bit-1 items are counted as the total number of weapons held, whatever num is; other items
	/// use their own count. add is then added in both cases, so callers can test a count after a
	/// planned gain.
	/// </summary>
	private int getHaveItemCnt(int num, int add = 0) {
		GameLib app = gameLibWork;
		int result = 0;
		if (this.isZokuItem(num, 1)) {
			result = get_have_wep_num(app) + add;
		}
		else {
			result = get_have_item_num(app, num, 0) + add;
		}
		return result;
	}

	/// <summary>
	/// Handles at most one input action per frame for the ten-row list. It returns menu_csr when a
	/// row is confirmed and -1 otherwise, so a caller sees a choice only on the frame it happens.
	/// </summary>
	private int menu_proc(GameLib app,string[] tbl,int dsp_max,int max,int x,int y,int sizex,int sizey,int bcol,int scol,int ncol,int height,int flg) {
		int decided = 0;
		int result = -1;
		// Passing -1 as bcol skips the background fill.
		if (bcol != -1) {
			__setColor(app,bcol);
			_fillRect(x,y,sizex,sizey);
		}
		int csr;
		// Input is read only when no dialog is open, the list is non-empty and no scroll animation
		// is running (menu_pos_spd_x is 0).
		if (app.dialogFlg == 0) {
			if (max > 0) {
				if (app.menu_pos_spd_x == 0) {
					// The released-key path runs only when none of the joyCnt bits in mask 1225
					// are set; otherwise only the alternate toggle check below applies.
					if ((app.joyCnt & 1225L) == 0L) {
						if ((app.joyOldOffTrg & 3932160L) != 0L) {
							// The released key's index picks a row relative to menu_idx_start; for
							// example, with a start of 2 and a key index of 5, csr is 3. Releasing
							// the key for the row already under the cursor confirms it instead of
							// moving.
							csr = app.menu_idx_start + get_sc_key_idx(app.joyOldOffTrg & 3932160L) - 4;
							if (app.menu_csr != csr) {
								app.menu_csr = csr;
								snd_req_sub(app,KEY_DIR_9,1);
							}
							else {
								decided = 1;
							}
						}
						else if (((app.gamPha == KEY_DIR_7 || app.gamPha == KEY_DIR_SC_DN
								|| app.gamPha == KEY_DIR_20) && app.sys_menu_pha == KEY_DIR_7
								|| ((app.gamPha == KEY_DIR_11 || app.gamPha == KEY_DIR_SC_DN)
								&& app.sys_menu_pha == KEY_DIR_11 || app.gamPha == KEY_DIR_2))
							&& (app.genCnt == 0 && !isKakinShop(app))
							&& ((app.joyOldOffTrg & 16777216L) != 0L)
						)
						{
							// Switches lists: from the KEY_DIR_7 phase the load side is returned
							// from and the save side initialized, and from any other phase the
							// reverse, always tearing down before the other side is set up.
							snd_req_sub(app,KEY_DIR_10,1);
							if (app.sys_menu_pha == KEY_DIR_7) {
								menu_load_ret(app);
								menu_save_init(app);
							}
							else {
								menu_save_ret(app);
								menu_load_init(app);
							}
						}
					}
					else if ((app.gamPha == KEY_DIR_7 || app.gamPha == KEY_DIR_SC_DN
							|| app.gamPha == KEY_DIR_20)
							&& app.sys_menu_pha == KEY_DIR_7
							|| ((app.gamPha == KEY_DIR_11 || app.gamPha == KEY_DIR_SC_DN)
							&& app.sys_menu_pha == KEY_DIR_11 || app.gamPha == KEY_DIR_2)
					)
					{
						// A second way to switch lists, taken only while genCnt2 is nonzero and a
						// bit of mask 192 triggers. Afterwards genCnt2 is forced to 1.
						if (app.genCnt == 0 && !isKakinShop(app) && app.genCnt2 != 0 && (app.joyTrg & 192L) != 0L) {
							snd_req_sub(app,KEY_DIR_9,1);
							// The cursor is captured before the switch and written back
							// afterwards, with menu_idx_start aligned to it, so the same row stays
							// selected in the other list.
							csr = app.menu_csr;
							if (app.sys_menu_pha == KEY_DIR_7) {
								menu_load_ret(app);
								menu_save_init(app);
							}
							else {
								menu_save_ret(app);
								menu_load_init(app);
							}
							app.genCnt2 = 1;
							app.menu_csr = csr;
							app.menu_idx_start = app.menu_csr;
							app.not_flip_cnt = 1;
						}
					}
					// Confirms on a select-key release while genCnt2 is 0, or on the tap decided
					// above. The early return skips the movement checks for this frame.
					if ((app.joyOldOffTrg & _KEY_DIR_SELECT) != 0L && app.genCnt2 == 0 || decided != 0) {
						snd_req_sub(app,KEY_DIR_10,1);
						return app.menu_csr;
					}
					// Moving up from row 0 wraps to row 9 through menu_flick_set; from any other
					// row it starts a scroll with speed +1 from offset 0.
					if (app.genCnt2 == 0 && ((app.joyCnt & 128L) != 0L || (app.joyTrg & _KEY_DIR_SC_UP) != 0L
						|| IsButtonDownSoftKey(104, true))) {
						snd_req_sub(app,KEY_DIR_9,1);
						if (app.menu_csr == 0) {
							menu_flick_set(app,9,app.menu_csr,1,1);
						}
						else {
							app.menu_pos_add_x = 0;
							app.menu_pos_spd_x = 1;
						}
					}
					else if (app.genCnt2 == 0 && ((app.joyCnt & 64L) != 0L || (app.joyTrg & _KEY_DIR_SC_DN) != 0L || IsButtonDownSoftKey(105, true))
					) {
						snd_req_sub(app,KEY_DIR_9,1);
						// Moving down from row 9 wraps to row 0; from any other row it starts a
						// scroll with speed -1.
						if (app.menu_csr == 9) {
							menu_flick_set(app,0,app.menu_csr,1,1);
						}
						else {
							app.menu_pos_add_x = 0;
							app.menu_pos_spd_x = -1;
						}
					}
					else if (app.title_jump == 0 && !isKakinShop(app) && app.clr_save_flg == 0
							&& (app.joyTrg & 9L) != 0L
					)
					{
						snd_req_sub(app,KEY_DIR_9,1);
						// + binds before &, so genCnt2 flips 0 to 1 and 1 to 0. While it is 1,
						// confirm and up/down movement are ignored.
						app.genCnt2 = app.genCnt2 + 1 & 1;
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Fills every outer slot of GameLib's jagged arrays with fresh zeroed rows of fixed sizes;
	/// string rows start as null entries. The outer arrays must already exist and be at least as
	/// long as each loop bound. Calling it again discards any data already held in those rows.
	/// </summary>
	private void app_mem_init(GameLib app) {
		for (int i = 0; i < SYS_KEY_BUTTON_ON; i++) {
			app.map_emy_data[i] = new sbyte[SYS_KEY_BUTTON_ON];
			app.map_ex_data[i] = new short[SYS_KEY_BUTTON_ON];
			app.map_ex2_data[i] = new short[SYS_KEY_BUTTON_ON];
			app.map_ex_data_hit[i] = new short[SYS_KEY_BUTTON_ON];
			app.map_data[i] = new int[SYS_KEY_BUTTON_ON];
			app.map_data_put[i] = new int[SYS_KEY_BUTTON_ON];
			app.map_atr_cnt[i] = new sbyte[SYS_KEY_BUTTON_ON];
			app.map_dat_height[i] = new sbyte[SYS_KEY_BUTTON_ON];
		}
		for (int i = 0; i < KEY_DIR_ANA_ALL; i++) {
			app.scr_stop[i] = new short[4];
		}
		for (int i = 0; i < 102; i++) {
			app.map_worp[i] = new sbyte[11];
		}
		for (int i = 0; i < 190; i++) {
			app.gchr_height[i] = new sbyte[4];
		}
		for (int i = 0; i < 10; i++) {
			app.sav_tmp_dat[i] = new short[136];
			app.sav_tmp_dat_name[i] = new string[8];
		}
		for (int i = 0; i < 4; i++) {
			app.map_item_max_keep_tbl[i] = new sbyte[2];
			app.lvup_cnt[i] = new sbyte[6];
			app.lvup_ani[i] = new sbyte[6];
			app.nakama_lvup_cnt[i] = new sbyte[1];
			app.nakama_lvup_ani[i] = new sbyte[1];
		}
		for (int i = 0; i < 4; i++) {
			app.monster_dat_tbl[i] = new int[KEY_DIR_7];
			app.btl_mon_ev_cnt[i] = new sbyte[KEY_DIR_6];
			app.steal_end_chk[i] = new bool[7];
			app.btl_mon_ev_chk[i] = new bool[KEY_DIR_6];
			app.btl_emy_skill[i] = new short[5];
		}
		for (int i = 0; i < 300; i++) {
			app._tex_size[i] = new short[2];
		}
		for (int i = 0; i < 6; i++) {
			app.btl_get_skill[i] = new short[KEY_DIR_16];
			app.btl_get_skill_idx[i] = new short[KEY_DIR_16];
		}
		for (int i = 0; i < 100; i++) {
			app.draw_2d_req_efe_tbl[i] = new int[5];
		}
		for (int i = 0; i < 3000; i++) {
			app.req_dam_tbl[i] = new short[9];
			// Damage text storage is 3000 entries of 9 slots, each slot a 3-element row, allocated
			// eagerly in nested loops.
			app.btl_dam_moji[i] = new sbyte[9][];
			for (int j = 0; j < 9; j++) {
				app.btl_dam_moji[i][j] = new sbyte[3];
			}
		}
		for (int i = 0; i < KEY_DIR_SC_UP; i++) {
			app.btl_chr_stat_counter[i] = new sbyte[KEY_DIR_25];
			app.btl_stat_chk_start_cnt[i] = new sbyte[KEY_DIR_25];
			app.btl_stat_chk_max_cnt[i] = new sbyte[KEY_DIR_25];
		}
		for (int i = 0; i < KEY_DIR_2; i++) {
			app.move_pos_x[i] = new short[KEY_DIR_6];
			app.move_pos_y[i] = new short[KEY_DIR_6];
			app.move_spd[i] = new short[KEY_DIR_6];
			app.move_wait[i] = new short[KEY_DIR_6];
			app.move_muki[i] = new sbyte[KEY_DIR_6];
			app.move_jmp[i] = new sbyte[KEY_DIR_6];
			app.move_pyon_cnt[i] = new sbyte[KEY_DIR_6];
			app.move_flg_set[i] = new int[KEY_DIR_6];
			app.move_flg_clr[i] = new int[KEY_DIR_6];
			app.move_pyon_rot[i] = new sbyte[KEY_DIR_6];
			app.move_pru_cnt[i] = new sbyte[KEY_DIR_6];
			app.move_ptn_num[i] = new short[KEY_DIR_6];
			app.move_ang[i] = new sbyte[KEY_DIR_6];
			app.move_ang_cnt[i] = new sbyte[KEY_DIR_6];
			app.move_alpha[i] = new sbyte[KEY_DIR_6];
			app.move_alpha_time[i] = new sbyte[KEY_DIR_6];
			app.move_kubifuri_cnt[i] = new short[KEY_DIR_6];
			app.move_kubifuri_wait[i] = new short[KEY_DIR_6];
			app.move_kubifuri_img[i] = new short[KEY_DIR_6];
			app.move_efe_para[i] = new sbyte[KEY_DIR_6][];
			app.move_snd_para[i] = new sbyte[KEY_DIR_6][];
			for (int j = 0; j < KEY_DIR_6; j++) {
				app.move_efe_para[i][j] = new sbyte[7];
				app.move_snd_para[i][j] = new sbyte[2];
			}
			// Each of the KEY_DIR_6 move entries holds exactly one row of two shorts for these
			// three parameter tables. The k loop runs a single time.
			app.move_fset_para[i] = new short[KEY_DIR_6][][];
			app.move_hset_para[i] = new short[KEY_DIR_6][][];
			app.move_cmd_para[i] = new short[KEY_DIR_6][][];
			for (int j = 0; j < KEY_DIR_6; j++) {
				app.move_fset_para[i][j] = new short[1][];
				app.move_hset_para[i][j] = new short[1][];
				app.move_cmd_para[i][j] = new short[1][];
				for (int k = 0; k < 1; k++) {
					app.move_fset_para[i][j][k] = new short[2];
					app.move_hset_para[i][j][k] = new short[2];
					app.move_cmd_para[i][j][k] = new short[2];
				}
			}
			app.move_pyon_rot_frame[i] = new sbyte[KEY_DIR_6];
			app.move_draw_ofx[i] = new sbyte[KEY_DIR_6];
			app.move_draw_ofy[i] = new sbyte[KEY_DIR_6];
			app.move_blend_add[i] = new sbyte[KEY_DIR_6];
			app.move_blend_add_cnt[i] = new sbyte[KEY_DIR_6];
			app.move_blend_add_time[i] = new sbyte[KEY_DIR_6];
			app.move_pos_z[i] = new int[KEY_DIR_6];
			app.move_zspd[i] = new int[KEY_DIR_6];
		}
		// The wk_ tables repeat the per-entry shape of one move row: 7 effect bytes, 2 sound
		// bytes, and one 2-short row for each of the three parameter tables.
		for (int i = 0; i < KEY_DIR_6; i++) {
			app.wk_move_efe_para[i] = new sbyte[7];
			app.wk_move_snd_para[i] = new sbyte[2];
			app.wk_move_fset_para[i] = new short[1][];
			app.wk_move_hset_para[i] = new short[1][];
			app.wk_move_cmd_para[i] = new short[1][];
			for (int j = 0; j < 1; j++) {
				app.wk_move_fset_para[i][j] = new short[2];
				app.wk_move_hset_para[i][j] = new short[2];
				app.wk_move_cmd_para[i][j] = new short[2];
			}
		}
		for (int i = 0; i < KEY_ALL_WORK_IDX; i++) {
			app.worp_para[i] = new int[4];
		}
		for (int i = 0; i < 4; i++) {
			app.uin_posi[i] = new short[4];
		}
		for (int i = 0; i < KEY_DIR_16; i++) {
			app.top_msg_tbl[i] = new short[9];
		}
		for (int i = 0; i < 11; i++) {
			// The 11 key offset objects live on shared_data rather than on app, so they are
			// replaced for every user of shared_data, not just this GameLib.
			shared_data.key_disp_ofs[i] = new gameSystem.KeyOfs();
		}
		// Effect work is set up last, after all the rows above are allocated.
		effect_work_init();
	}

	private int SndVolGet(GameLib app) {
		// Integer math multiplies before dividing so truncation happens only once; the result is
		// later divided by 100f to give a fraction.
		return KEY_DIR_26 * app.sys_save[2] / KEY_DIR_ANA_ALL;
	}

	private int SeVolGet(GameLib app) {
		return KEY_DIR_26 * app.sys_save[KEY_DIR_12] / KEY_DIR_ANA_ALL;
	}

	/// <summary>
	/// Converts the main and effect settings to fractions of 100 and keeps the main one in
	/// shared_data.sound_main_vol. The third channel passes sys_save[KEY_DIR_13] over 100 directly,
	/// without the KEY_DIR_26 scaling.
	/// </summary>
	private void snd_vol_chg(GameLib app) {
		shared_data.sound_main_vol = this.SndVolGet(app) / 100f;
		Slb.SndDrv.vol_set(shared_data.sound_main_vol, (float)this.SeVolGet(app) / 100f, (float)app.sys_save[KEY_DIR_13] / 100f);
	}

	/// <summary>
	/// Only channel idx gets a value (vol divided by 100); the other two are passed as -1. idx must
	/// be 0 to 2 or the array write throws.
	/// </summary>
	private void snd_vol_chg_idx(int idx, float vol) {
		float[] array = new float[]{-1f, -1f, -1f};
		array[idx] = vol / 100f;
		Slb.SndDrv.vol_set(array[0], array[1], array[2]);
		// Only exactly 0 on channel 0 also calls se_stop(0); any nonzero value, however small,
		// just sets the volume.
		if (vol == 0f) {
			if (idx == 0) {
				Slb.SndDrv.se_stop(0);
			}
		}
	}

	/// <summary>
	/// Runs draw_ptn with both bai flags cleared, then restores the caller's values so later draws
	/// are unaffected.
	/// </summary>
	private void draw_ptn2(GameLib app, int ptn, int x, int y) {
		int mode_all = draw_cut_bai_flg;
		int mode_all2 = draw_pos_bai_flg;
		draw_cut_bai_flg = 0;
		draw_pos_bai_flg = 0;
		draw_ptn(app,ptn,x,y);
		draw_cut_bai_flg = mode_all;
		draw_pos_bai_flg = mode_all2;
	}

	private void draw_ptn_center2(GameLib app,int ptn,int x,int y) {
		int idx = ptn * 4;
		// Shifts x left by half the pattern width, taken from the low 16 bits of entry ptn*4+2; y
		// stays as given. For example, width 64 moves x by 32.
		x -= (app.all_ptn[idx + 2] & 65535) / 2;
		this.draw_ptn2(app,ptn,x,y);
	}

	/// <summary>
	/// Centers on both axes using the low 16 bits of width and height, then draws at 100 percent
	/// scale and alpha with colour col, clearing and restoring the bai flags as draw_ptn2 does.
	/// </summary>
	private void draw_ptn_center3(GameLib app, int ptn, int x, int y, int col) {
		int mode_all = draw_cut_bai_flg;
		int mode_all2 = draw_pos_bai_flg;
		int idx = ptn * 4;
		x -= (app.all_ptn[idx + 2] & 65535) / 2;
		y -= (app.all_ptn[idx + 3] & 65535) / 2;
		draw_cut_bai_flg = 0;
		draw_pos_bai_flg = 0;
		draw_ptn_sub2(app,ptn,x,y,100,100,0,100,col,0,0,0,0,0,0);
		draw_cut_bai_flg = mode_all;
		draw_pos_bai_flg = mode_all2;
	}

	private void window_draw3(GameLib app,int x,int y,int wh,int ht,int mode) {
		window_draw(app,x,y,wh,ht,mode,2,100,100);
	}

	/// <summary>
	/// Reports false only when type is KEY_DIR_27 and scr_hensu[254] equals one of six listed
	/// values; every other type is always drawn.
	/// </summary>
	private bool isDrawMenuIcon(int type) {
		GameLib app = gameLibWork;
		bool result = true;
		if (type == KEY_DIR_27) {
			if (app.scr_hensu[254] == KEY_DIR_12
				|| app.scr_hensu[254] == KEY_DIR_13
				|| app.scr_hensu[254] == KEY_DIR_14
				|| app.scr_hensu[254] == KEY_DIR_15
				|| app.scr_hensu[254] == KEY_DIR_25
				|| app.scr_hensu[254] == KEY_DIR_26) {
				result = false;
			}
		}
		return result;
	}

	/// <summary>
	/// Draws the field overlay for the current frame: the select button, the remote prompt, the
	/// share button and the left and right menu slots chosen by c_menu_return[0] and [1]. It
	/// advances the cock_draw_alpha fade by one step per call, so the fade speed depends on how
	/// often it is called.
	/// </summary>
	private void cock_waku_draw(GameLib app, int mode) {
		int xpos, ypos;
		int drawMenu = 1;
		int drawKey = 1;
		int menuLock = 0;
		int alpha = 100;
		int winAlpha = 100;
		xpos = 0;
		ypos = 0;
		// && binds tighter than ||, so the final low-7-bit test against KEY_DIR_SC_UP stands alone
		// and is not guarded by efe_draw_flg being nonzero.
		if (app.efe_wait_pha != 0 || (app.efe_draw_flg != 0 && (app.efe_draw_flg & 127) == 11 || (app.efe_draw_flg & 127) == KEY_DIR_SC_UP)) {
			drawMenu = 0;
		}
		else if (app.gamPha == KEY_DIR_SC_DN && (app.gchr_flg[app.plyIdx] & SYS_KEY_BUTTON_MOVE_END) != 0) {
			drawMenu = 0;
			drawKey = 0;
		}
		int curOfs;
		// This branch runs outside KEY_DIR_SC_DN. Inside that phase it runs only when no script
		// lock, message wait or airship offset is active, or when scr_hensu[254] is 14 or
		// KEY_DIR_1, or an effect wait is on.
		if (app.gamPha != KEY_DIR_SC_DN || (!Scr_lock_chk(app)
			&& app.scr_msg_wait == 0
			&& app.air_ship_addy == 0 && app.air_ship_obj_x == 0
			&& app.air_ship_obj_y == 0 || (app.scr_hensu[254] == 14
			|| app.scr_hensu[254] == KEY_DIR_1
			|| app.efe_wait_pha != 0)))
		{
			if (shared_data.key_spr_not_draw == 0 && drawKey != 0
				&& app.heal_auto_pha == 0
				&& app.riremito_pha == 0
				&& app.map_portal_pha == 0)
			{
				if (shared_data.syswindow_key_on_wait > 0 || (shared_data.sys_window_flg & 257) == 0
					&& ((shared_data.sys_window_flg & KEY_DIR_18) == 0
					&& (shared_data.sys_window_flg & KEY_DIR_2) != 0 || (shared_data.sys_window_flg & KEY_DIR_ASTER) == 0))
				{
					// While the menu is closed the fade steps by 10 per call: down toward a floor
					// of KEY_DIR_26 while cock_half_wait is below KEY_DIR_6, otherwise up toward
					// 100. A step can pass the bound for one call before the next call clamps it.
					if (app.menu_open_flg == 0) {
						if (app.cock_half_wait < KEY_DIR_6) {
							if (app.cock_draw_alpha > KEY_DIR_26) {
								app.cock_draw_alpha -= 10;
							}
							else {
								app.cock_draw_alpha = KEY_DIR_26;
							}
							alpha = app.cock_draw_alpha;
						}
						else if (app.cock_draw_alpha != 100) {
							if (app.cock_draw_alpha < 100) {
								app.cock_draw_alpha += 10;
							}
							else {
								app.cock_draw_alpha = 100;
							}
							alpha = app.cock_draw_alpha;
						}
					}
					// The fade is scaled by a saved percentage; for example, alpha 60 with a
					// setting of 50 gives 30. With the menu open, the unscaled value stays 100.
					alpha = alpha * app.sys_save[KEY_DIR_30] / 100;
					int btnType = select_btn_typ_get(app);
					// The select button sits at a fixed point shifted by disp_size_ofs and
					// screen_ofy, and is skipped while share_req_flg is set.
					if (btnType != 0 && !share_req_flg) {
						xpos = 746 + disp_size_ofs;
						ypos = 468 + screen_ofy;
						select_btn_draw(app, btnType, xpos, ypos, alpha);
					}
				}
			}
			if (app.riremito_pha != 0) {
				__setColor(app,16777215);
				if (app.riremito_pha == 1) {
					// + binds before &, so the window receives the opposite low bit of selAsk; for
					// example, 0 becomes 1.
					sel_window_draw(app,5,220,menu_sel_str_tbl[KEY_DIR_1],
						menu_sel_ans_str_tbl[KEY_DIR_1],2,app.selAsk + 1 & 1,KEY_DIR_5,1,16777215);
				}
			}
		}
		else if (Scr_lock_chk(app) || app.scr_msg_wait != 0)
		{
			if (app.c_menu_return[1] != KEY_DIR_27 && app.yad_plate_flg == 0
				&& app.scr_msg_shop_msg_flg != 1) {
				share_btn_draw(app,-1);
			}
		}
		// menuLock is always 0 here, so c_menu_return[0] of 2 or c_menu_return[1] of 5 always
		// hides the menu icons.
		if (menuLock == 0 && (app.c_menu_return[0] == 2
			|| app.c_menu_return[1] == 5)) {
			drawMenu = 0;
		}
		// Icons need all three airship values at 0. They also need either no lock or message wait,
		// or scr_hensu[254] to be neither KEY_DIR_12 nor KEY_DIR_13.
		if (drawMenu != 0 && app.air_ship_addy == 0
			&& app.air_ship_obj_x == 0 && app.air_ship_obj_y == 0
			&& (!Scr_lock_chk(app) && app.scr_msg_wait == 0
			|| app.scr_hensu[254] != KEY_DIR_12
			&& app.scr_hensu[254] != KEY_DIR_13))
		{
			// In mode 1 only the left-slot item for c_menu_return[0] == 3 is drawn, and the right
			// slot is not touched.
			if (mode != 1) {
				if (app.c_menu_return[0] != 0) {
					// Outside KEY_DIR_20, or with mnuFlg set, left icons go at 872,525. Otherwise
					// values 3 and 4 are drawn near the top left, shifted back by disp_size_ofs
					// and screen_ofy.
					if (app.gamPha != KEY_DIR_20 || app.mnuFlg != 0) {
						if (app.c_menu_return[0] == 3) {
							if (app.menu_act_time == 0) {
								menu_ckpt_item_draw(app,0,872,525,2,0,8,100);
							}
						}
						else if (app.c_menu_return[0] == 2
							&& !share_req_flg) {
							if (app.menu_open_flg != 0) {
								xpos = 876 + screen_ofx - iPhoneXCenter0Get();
								ypos = 356 + screen_ofy;
								if (app.sys_save[KEY_DIR_17] != 0
									&& app.menu_open_flg != 0
									&& app.hard_key_now == KEY_DIR_12) {
									curOfs = draw_win_cur_area(app, xpos, ypos, 70, 70, 1048704, 0, 1000, winAlpha, 8);
								}
								else {
									curOfs = draw_win_cur_area(app, xpos, ypos, 70, 70, 128, 0, 1000, winAlpha, 8);
								}
								menu_ckpt_item_draw(app, 1, xpos + KEY_DIR_21 + curOfs, ypos + KEY_DIR_21 + curOfs, 2, 0, 0, 100);
							}
						}
						else if (app.c_menu_return[0] == 4) {
							menu_ckpt_item_draw(app,0,872,525,0,0,8,100);
						}
						else if (app.c_menu_return[0] == 9) {
							menu_ckpt_item_draw(app,3,872,525,2,0,8,100);
						}
						else if (app.c_menu_return[0] == KEY_DIR_3) {
							// double_touch_init runs only when double_touch_chk_flg is false, so
							// repeated frames do not reinitialise it. The text is drawn every
							// frame.
							if (!double_touch_chk_flg) {
								double_touch_init(true);
							}
							__setColor(app,16777215);
							_drawString(GTEXT.TEXT.no474, 720, 6);
						}
					}
					else if (app.c_menu_return[0] == 3) {
						menu_ckpt_item_draw(app,0,14 - disp_size_ofs,6 - screen_ofy,0,0,8,100);
					}
					else if (app.c_menu_return[0] == 4) {
						menu_ckpt_item_draw(app,0,14 - disp_size_ofs,6 - screen_ofy,0,0,8,100);
					}
				}
				if (app.c_menu_return[1] != 0)
				{
					// The right slot is skipped when its value is 5 while the menu is open.
					if (app.c_menu_return[1] != 5
						|| app.menu_open_flg <= 0) {
						// Each matched right-slot case returns right after drawing; for KEY_DIR_27
						// it returns only when the share button was drawn.
						if (app.c_menu_return[1] == KEY_DIR_27) {
							if (!share_req_flg) {
								menu_ckpt_item_draw(app, 5, KEY_DIR_1 - screen_ofx, KEY_DIR_1 - screen_ofy, 3, 0, 9, 100);
							}
							if (app.yad_plate_flg == 0 && app.scr_msg_shop_msg_flg != 1)
							{
								share_btn_draw(app,KEY_DIR_27);
								return;
							}
						}
						else if (app.c_menu_return[1] == 6) {
							menu_ckpt_item_draw(app,7,685,KEY_DIR_4,3,0,9,100);
							return;
						}
						else if (app.c_menu_return[1] == KEY_DIR_2) {
							menu_ckpt_item_draw(app,0,685,KEY_DIR_4,3,0,9,100);
							return;
						}
					}
				}
			}
			else {
				if (app.c_menu_return[0] != 0
					&& app.c_menu_return[0] == 3) {
					if (app.gamPha != KEY_DIR_20 || app.btl_pha == 9
						|| app.btl_pha == 8) {
						menu_ckpt_item_draw(app,0,872,525,2,0,8,100);
					}
					else {
						menu_ckpt_item_draw(app,0,872,525,2,0,8,100);
					}
				}
			}
		}
	}

	/// <summary>
	/// Every branch yields cock_draw_alpha before scaling by sys_save[141]. Unlike cock_waku_draw,
	/// it does not check menu_open_flg and never steps the fade.
	/// </summary>
	private int get_top_field_menu_icon_alpha(GameLib app) {
		int alpha = 100;
		if (app.cock_half_wait < KEY_DIR_6) {
			alpha = app.cock_draw_alpha;
		}
		else if (app.cock_draw_alpha != 100) {
			alpha = app.cock_draw_alpha;
		}
		alpha = alpha * app.sys_save[141] / 100;
		return alpha;
	}

	/// <summary>
	/// Prepends one large-digit string per decimal digit, least significant first. zketa sets a
	/// minimum digit count, padded with leading zeros, and never truncates. The do-while yields a
	/// single zero for 0. For example, -42 with zketa 3 gives zero, four, two, and then the minus
	/// text no475 is put in front.
	/// </summary>
	private string get_str_large_num(GameLib app,int data,int zketa) {
		int minus = 0;
		StringBuilder stringBuilder = new StringBuilder();
		if (data < 0) {
			minus = 1;
			data *= -1;
		}
		do {
			int digit = data % 10;
			data /= 10;
			stringBuilder.Insert(0,num_str_large[digit]);
			if (zketa != 0) {
				zketa--;
			}
		}
		while (data != 0 || zketa != 0);
		if (minus != 0) {
			stringBuilder.Insert(0,GTEXT.TEXT.no475);
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Works like get_str_large_num for longs, with no sign handling; the long digit indexes
	/// num_str_large directly.
	/// </summary>
	private string get_str_large_numL(GameLib app,long data,int zketa) {
		StringBuilder stringBuilder = new StringBuilder();
		do {
			long digit = data % 10L;
			data /= 10L;
			stringBuilder.Insert(0,num_str_large[digit]);
			if (zketa != 0) {
				zketa--;
			}
		}
		while (data != 0L || zketa != 0);
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Counts decimal digits from 1 to 6 by comparing against 9, 99 and so on. For example, 150
	/// stops at 999 and gives 3; any value of 0 or less gives 1, and anything above 99999 gives 6.
	/// </summary>
	private int get_num_keta(GameLib app,int data) {
		int[] array = new int[]{
			9,
			99,
			999,
			9999,
			99999,
			999999
		};
		int i = 0;
		while (i < array.Length - 1) {
			if (data <= array[i]) {
				break;
			}
			i++;
		}
		return i + 1;
	}

	private int get_tap_icon_scale(GameLib app, int ptn, int scale, int key_req)
	{
		// Gets the held-key scale, then stores in zoom_ofs the offset that keeps the shrunken
		// pattern centred.
		int scale2 = this.get_tap_icon_scale(app,scale,key_req);
		this.set_ptn_zoom_ofs(app,ptn,scale,scale2);
		return scale2;
	}

	/// <summary>
	/// Shrinks to 80 percent only while the key bit is held but did not trigger this frame; for
	/// example, 100 becomes 80 and 90 becomes 72. key_req 0 disables the check.
	/// </summary>
	private int get_tap_icon_scale(GameLib app, int scale, int key_req)
	{
		if (key_req != 0
			&& (app.joyTrg & 1L << key_req) == 0L
			&& (app.joy & 1L << key_req) != 0L)
		{
			scale = scale * 80 / 100;
		}
		return scale;
	}

	private void set_ptn_zoom_ofs(GameLib app, int ptn, int def_scale, int after_scale)
	{
		// zoom_ofs is reset first, so equal scales leave a zero offset rather than one left over
		// from an earlier call.
		app.zoom_ofs[0] = 0;
		app.zoom_ofs[1] = 0;
		if (def_scale != after_scale)
		{
			int ptn_width = this.get_ptn_width(app, ptn);
			int ptn_height = this.get_ptn_height(app, ptn);
			// Half the size lost to shrinking; for example, width 60 going from 100 to 80 gives
			// (60 - 48) / 2 = 6.
			app.zoom_ofs[0] = (ptn_width * def_scale / 100
				- ptn_width * after_scale / 100) / 2;
			app.zoom_ofs[1] = (ptn_height * def_scale / 100
				- ptn_height * after_scale / 100) / 2;
		}
	}

	private int ping_pong_num_get(GameLib app, int max, float num, int spd = 1)
	{
		// sysTim/spd modulo 91 runs 0 to 90. Doubled into degrees and converted to radians, that
		// traces a sine from 0 up to 1 and back, so the result dips from max to max-(num+1) and
		// returns every 91 steps. For example, at step 45 the angle is 90 degrees and the result
		// is max-(num+1).
		return max - (int)(Mathf.Sin(180f * (app.sysTim / spd % 91) / 90f * 0.017453292f) * (num + 1f));
	}

	private void share_btn_draw(GameLib app, int key = 15)
	{
	}

	/// <summary>
	/// Each table row holds a normal pattern, a selected pattern and a soft-key label index, with
	/// -1 meaning none. Items 0 and 3 draw nothing. Except for KEY_DIR_21, the table lookups need
	/// menu_item in the range 0 to 9.
	/// </summary>
	private void menu_ckpt_item_draw(GameLib app,int menu_item,int x,int y,int menu_item_type,int menu_item_sel,int key_req,int def_scale = 100) {
		int[][] array = new int[][]{
			new int[]{-1, -1, 3},
			new int[]{-1, -1, -1},
			new int[]{265, 265, -1},
			new int[]{-1, -1, -1},
			new int[]{-1, -1, -1},
			new int[]{71, 71, KEY_DIR_27},
			new int[]{72, 72, -1},
			new int[]{-1, -1, -1},
			new int[]{70, 70, KEY_DIR_SC_UP},
			new int[]{61, 61, KEY_DIR_SC_DN}
		};
		int bright;
		int width;
		int height;
		// Every icon uses the shared fade alpha and the held-key scale, so all icons fade together
		// and shrink only while their own key is held.
		int top_field_menu_icon_alpha = this.get_top_field_menu_icon_alpha(app);
		int scale = def_scale;
		scale = this.get_tap_icon_scale(app,scale,key_req);
		switch (menu_item) {
		case 0:
		case 3:
			break;
		default:
			if (menu_item == KEY_DIR_21) {
				if (scale != 100) {
					// The scaled size is used to centre the pattern on x,y. For example, a 64-wide
					// pattern at 80 percent is 51 wide and is drawn from x-25.
					width = get_ptn_width(app, 72) * scale / 100;
					height = get_ptn_height(app, 72) * scale / 100;
				}
				else {
					width = get_ptn_width(app, 72);
					height = get_ptn_height(app, 72);
				}
				// The icon is shown at full brightness only when the map_escape_tbl row for
				// scr_hensu[421] has a non-negative first entry and scr_hensu[425] is 0; otherwise
				// it uses KEY_DIR_ANA_ALL. Its 70x70 touch area is registered either way.
				if (map_escape_tbl[app.scr_hensu[421]][0] >= 0 && app.scr_hensu[425] == 0) {
					draw_ptn_sub2(app, 72, x - width / 2, y - height / 2, scale, scale, 0, top_field_menu_icon_alpha, 100, 0, 0, 0, 0, 0, 0);
				}
				else {
					draw_ptn_sub2(app, 72, x - width / 2, y - height / 2, scale, scale, 0, top_field_menu_icon_alpha, KEY_DIR_ANA_ALL, 0, 0, 0, 0, 0, 0);
				}
				if (key_req != 0) {
					sys_key_req(key_req, x - KEY_DIR_21, y - KEY_DIR_21, 70, 70, 1, 2);
				}
			}
			else if (menu_item == 2) {
				if (scale != 100) {
					width = get_ptn_width(app, array[menu_item][0]) * scale / 100;
					height = get_ptn_height(app, array[menu_item][0]) * scale / 100;
				}
				else {
					width = get_ptn_width(app, array[menu_item][0]);
					height = get_ptn_height(app, array[menu_item][0]);
				}
				bright = 100;
				// Any of these four flags dims the icon, and a dimmed icon registers no touch
				// area.
				if (app.scr_flg[KEY_DIR_1] != 0 || app.scr_hensu[422] != 0 || app.btl_jump != 0 || app.sys_save[KEY_DIR_ALL] == 0) {
					bright = KEY_DIR_ANA_ALL;
				}
				draw_ptn_sub2(app, array[menu_item][0], x - width / 2, y - height / 2, scale, scale, 0, top_field_menu_icon_alpha, bright, 0, 0, 0, 0, 0, 0);
				if (key_req != 0 && bright == 100) {
					sys_key_req(key_req, x - KEY_DIR_21, y - KEY_DIR_21, 70, 70, 1, 2);
				}
			}
			else if (menu_item == 8 || menu_item == 9) {
				// Items 8 and 9 ignore the held-key scale and are anchored at their top-left
				// corner, with a touch area that matches the pattern size.
				draw_ptn_sub2(app, array[menu_item][0], x, y, 100, 100, 0, top_field_menu_icon_alpha, 100, 0, 0, 0, 0, 0, 0);
				if (key_req != 0) {
					sys_key_req(key_req, x, y, get_ptn_width(app, array[menu_item][0]), get_ptn_height(app, array[menu_item][0]), 1, 2);
				}
			}
			else if (menu_item != 1 && menu_item != 5) {
				width = height = 0;
				// Bit 0 of menu_item_sel chooses between the normal and selected pattern. A -1
				// pattern leaves width and height at 0, so the touch area below is registered with
				// zero size.
				if (array[menu_item][menu_item_sel & 1] >= 0) {
					draw_ptn(app, array[menu_item][menu_item_sel & 1], x, y);
					if (array[menu_item][2] >= 0) {
						__setColor(app, 16777215);
						setHutiColor(app, 0);
						drawString_sub(app, sftKeyTbl[array[menu_item][2]], x + KEY_DIR_ANA_ALL, y + KEY_DIR_14, 9);
					}
					width = get_ptn_width(app, array[menu_item][menu_item_sel & 1]);
					height = get_ptn_height(app, array[menu_item][menu_item_sel & 1]);
				}
				if (key_req != 0) {
					sys_key_req(key_req, x, y, width, height, 1, 2);
				}
			}
			else if (menu_item == 1) {
				if (scale != 100) {
					width = get_ptn_width(app, 87) * scale / 100;
					height = get_ptn_height(app, 87) * scale / 100;
				}
				else {
					width = get_ptn_width(app, 87);
					height = get_ptn_height(app, 87);
				}
				draw_ptn_sub2(app, 87, x - width / 2, y - height / 2, scale, scale, 0, top_field_menu_icon_alpha, 100, 0, 0, 0, 0, 0, 0);
				// The 216 badge is aligned to the icon's top-right corner at full scale. When
				// neither the trophy condition nor the sub-quest condition holds,
				// quest_clear_reset runs instead.
				if (trophy_jyouken_clear_chk(app) != 0
					|| SubQuestClearCheck(app)) {
					draw_ptn_sub2(app, 216, x + width / 2 - get_ptn_width(app, 216), y - height / 2, 100, 100, 0, top_field_menu_icon_alpha, 100, 0, 0, 0, 0, 0, 0);
				}
				else {
					quest_clear_reset(app);
				}
				// This touch area always uses key 8, whatever key_req was passed.
				sys_key_req(8, x - KEY_DIR_21, y - KEY_DIR_21, 70, 70, 1, 2);
			}
			break;
		}
	}

	/// <summary>
	/// Returns 0 when the image for the pattern's all_idx entry is -1. Otherwise it returns entry
	/// ptn*4+2 unmasked, unlike the centring helpers, which keep only the low 16 bits.
	/// </summary>
	private int get_ptn_width(GameLib app, int ptn) {
		int idx = ptn * 4;
		int imgIdx = app.all_idx[ptn];
		int result;
		if (shared_data.all_img[imgIdx] == -1)
		{
			result = 0;
		}
		else
		{
			result = app.all_ptn[idx + 2];
		}
		return result;
	}

	/// <summary>
	/// Mirrors get_ptn_width, reading entry ptn*4+3 for the height.
	/// </summary>
	private int get_ptn_height(GameLib app, int ptn) {
		int idx = ptn * 4;
		int imgIdx = app.all_idx[ptn];
		int result;
		if (shared_data.all_img[imgIdx] == -1)
		{
			result = 0;
		}
		else
		{
			result = app.all_ptn[idx + 3];
		}
		return result;
	}

	private void draw_win_kage(GameLib app, int x, int y, int wh, int ht, int mode, int alpha = 100) {
		// Draws the same window shape moved 3 to the right and 3 down, with the passed percentage
		// scaled into KEY_DIR_ANA_ALL; for example, an alpha of 50 gives half of KEY_DIR_ANA_ALL.
		window_draw(app, x + 3, y + 3, wh, ht, mode, 2, 0, KEY_DIR_ANA_ALL * alpha / 100);
	}

}
