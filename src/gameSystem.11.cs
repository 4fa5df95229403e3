public partial class gameSystem {






	/// <summary>
	/// When sp is -1 the method returns the stored value instead of a cost. In battle that is
	/// btl_chr_sp_write, or btl_chr_bp_write for skl_idx in [KEY_DIR_6, 68). Outside battle it
	/// reads scr_hensu at 571 plus the slot number stored at 1211 + idx. For any other sp, the cost
	/// is scaled by equipment-effect percentages from soubi_kouka_chk, flat amounts may be taken
	/// off, and the result is clamped to 0..999.
	/// </summary>
	private int ace_shouhi_sp_get(gameSystem.GameLib app, int idx, int sp, int skl_idx) {
		if (sp == -1) {
			if (app.battle_flg) {
				sp = app.btl_chr_sp_write[idx];
				if (skl_idx >= KEY_DIR_6 && skl_idx < 68) {
					sp = app.btl_chr_bp_write[idx];
				}
			} else {
				sp = app.scr_hensu[571 + app.scr_hensu[1211 + idx]];
			}
			return sp;
		}
		// Skills in [KEY_DIR_6, 68), and skills from 105 up whose btl_com_dat_get kind is 9, get
		// one percentage cut from effect 1. Integer division truncates: sp 40 with effect 25 gives
		// 40 - 1000/100 = 30.
		if (skl_idx >= KEY_DIR_6 && skl_idx < 68 || skl_idx >= 105 && btl_com_dat_get(app, skl_idx) == 9) {
			sp = sp - sp * soubi_kouka_chk(app, idx, 1) / 100;
		} else
		if (skl_idx < KEY_DIR_6 || skl_idx >= 105 && btl_com_dat_get(app, skl_idx) == 2) {
			// The three percentages apply in sequence, each to the already changed value, so their
			// order affects the result. For sp 100 with effects 10, 20, 10: 100 + 10 = 110, then
			// 110 - 22 = 88, then 88 - 8 = 80.
			sp = sp + sp * soubi_kouka_chk(app, idx, 99) / 100;
			sp = sp - sp * soubi_kouka_chk(app, idx, 136) / 100;
			sp = sp - sp * soubi_kouka_chk(app, idx, 63) / 100;
		}
		// Flat reductions apply only while sp is still positive, in battle, with bit 67108864 set
		// in btl_chr_flg2. Indices below 68 use effect 282 and 75..104 use effect 283; 68..74 and
		// 105 upward get no flat cut.
		if (sp > 0 && app.battle_flg && (app.btl_chr_flg2[idx] & 67108864) != 0) {
			if (skl_idx < 68) {
				sp -= soubi_kouka_chk(app, idx, 282);
			} else if (skl_idx >= 75 && skl_idx < 105) {
				sp -= soubi_kouka_chk(app, idx, 283);
			}
		}
		// The clamp also catches a flat reduction that pushed sp below zero, so callers always get
		// 0..999.
		if (sp > 999) {
			sp = 999;
		} else if (sp < 0)
			{
			sp = 0;
		}
		return sp;
	}

	/// <summary>
	/// Returns chr as given; neither app nor mode is read.
	/// </summary>
	private int get_wep_type(gameSystem.GameLib app, int chr, int mode) {
		return chr;
	}

	/// <summary>
	/// Draws hours, minutes and seconds at x, y, right-aligned in fields measured back from x. Mode
	/// 0 first draws a window and shifts x by 170 so the digits land inside it. An hour of -1
	/// switches all three fields to placeholder text and leaves minute and second unread. The
	/// separators no381 and no383 are drawn in both cases.
	/// </summary>
	private void time_draw(gameSystem.GameLib app, int x, int y, int mode, int hour, int minute, int
		 second) {
		int i;
		if (mode == 0) {
			window_draw(app, x, y, 212, KEY_SENSOR_INIT, 2048, 0, 100, 100);
			x += 170;
		}
		__setColor(app, 16777215);
		if (hour == -1) {
			// Three placeholder glyphs fill the hour field, stepping left from x - 114 by
			// KEY_DIR_5 each; minutes and seconds get two each.
			for (i = 0; i < 3; i++) {
				drawString_sub(app, GTEXT.TEXT.no380, x - 114 - i * KEY_DIR_5, y + 14, 8);
			}
		} else {
			// システム残り時間桁合わせ表示
			draw_kazu_str_sub(app, hour, 1, x - 114, y + 14, 1, 8, font_size - 3, 0);
		}
		drawString_sub(app, GTEXT.TEXT.no381, x - 95, y + 14, 8);
		if (hour == -1) {
			for (i = 0; i < 2; i++) {
				drawString_sub(app, GTEXT.TEXT.no382, x - 57 - i * KEY_DIR_5, y + 14, 8);
			}
		} else {
			// システム残り時間桁合わせ表示
			draw_kazu_str_sub(app, minute, 2, x - 57, y + 14, 1, 8, font_size - 3, 0);
		}
		drawString_sub(app, GTEXT.TEXT.no383, x - KEY_DIR_24, y + 14, 8);
		if (hour == -1) {
			for (i = 0; i < 2; i++) {
				drawString_sub(app, GTEXT.TEXT.no384, x - i * KEY_DIR_5, y + 14, 8);
			}
			// The early return keeps the seconds value from being drawn over the placeholders.
			return;
		}
		// システム残り時間桁合わせ表示
		draw_kazu_str_sub(app, second, 2, x, y + 14, 1, 8, font_size - 3, 0);
	}

	/// <summary>
	/// For each of the four characters, five equipment slots in scr_hensu are checked: 675, 683,
	/// 691, 627 and 755, each plus the character index. A negative slot is left alone. A slot whose
	/// id is outside its allowed range is restored from the matching keep table filled by
	/// chr_soubi_keep, or set to -1 when the saved id fails too. Ranges: 675 must hold 90..169, 683
	/// must hold 170..225, and the other three reject 90..225 and 330 upward.
	/// </summary>
	private void ijyou_soubi_chk(gameSystem.GameLib app) {
		for (int n = 0; n < 4; n++) {
			if (app.scr_hensu[675 + n] >= 0) {
				// 武装
				if (app.scr_hensu[675 + n] < 90 || app.scr_hensu[675 + n] >= 170)			// 範囲外から来たら
				{
					if (app.keep_wep_tbl[n] < 90 || app.keep_wep_tbl[n] >= 170)
					{
						app.scr_hensu[675 + n] = -1;
					} else
					//記録を参照
					{
						app.scr_hensu[675 + n] = app.keep_wep_tbl[n];
					}
				}
			}
			if (app.scr_hensu[683 + n] >= 0) {
				// 鎧
				if (app.scr_hensu[683 + n] < 170 || app.scr_hensu[683 + n] >= 226)			// 範囲外から来たら
				{
					if (app.keep_amr_tbl[n] < 170 || app.keep_amr_tbl[n] >= 226)
					{
						app.scr_hensu[683 + n] = -1;
					} else
					//記録を参照
					{
						app.scr_hensu[683 + n] = app.keep_amr_tbl[n];
					}
				}
			}
			if (app.scr_hensu[691 + n] >= 0) {
				// 装飾品
				if (app.scr_hensu[691 + n] >= 90 && app.scr_hensu[691 + n] < 226 || app.scr_hensu[691
					 + n] >= 330)			// 範囲外から来たら
				{
					// For this slot only a saved id in 226..329 is restored; any other saved
					// value, including one below 90, clears the slot to -1.
					if (app.keep_ace_tbl[n] < 226 || app.keep_ace_tbl[n] >= 330)
					{
						app.scr_hensu[691 + n] = -1;
					} else
					//記録を参照
					{
						app.scr_hensu[691 + n] = app.keep_ace_tbl[n];
					}
				}
			}
			if (app.scr_hensu[627 + n] >= 0) {
				// 3つめの装飾品
				if (app.scr_hensu[627 + n] >= 90 && app.scr_hensu[627 + n] < 226 || app.scr_hensu[627
					 + n] >= 330)			// 範囲外から来たら
				{
					// The third and fourth slots test the saved id with the same rule as the slot
					// itself. A saved id below 90 is therefore copied back here, unlike the 691
					// slot.
					if (app.keep_ace2_tbl[n] >= 90 && app.keep_ace2_tbl[n] < 226 || app.keep_ace2_tbl
						[n] >= 330)
					{
						app.scr_hensu[627 + n] = -1;
					} else
					//記録を参照
					{
						app.scr_hensu[627 + n] = app.keep_ace2_tbl[n];
					}
				}
			}
			if (app.scr_hensu[755 + n] >= 0) {
				// 4つめの装飾品
				if (app.scr_hensu[755 + n] >= 90 && app.scr_hensu[755 + n] < 226 || app.scr_hensu[755
					 + n] >= 330)			// 範囲外から来たら
				{
					if (app.keep_ace3_tbl[n] >= 90 && app.keep_ace3_tbl[n] < 226 || app.keep_ace3_tbl
						[n] >= 330)
					{
						app.scr_hensu[755 + n] = -1;
					} else
					//記録を参照
					{
						app.scr_hensu[755 + n] = app.keep_ace3_tbl[n];
					}
				}
			}
		}
	}

	/// <summary>
	/// Snapshots all five equipment slots of the four characters into the keep tables.
	/// ijyou_soubi_chk can only fall back to what was last saved here.
	/// </summary>
	private void chr_soubi_keep(gameSystem.GameLib app) {
		for (int n = 0; n < 4; n++) {
			app.keep_wep_tbl[n] = app.scr_hensu[675 + n];
			app.keep_amr_tbl[n] = app.scr_hensu[683 + n];
			app.keep_ace_tbl[n] = app.scr_hensu[691 + n];
		}
		for (int n = 0; n < 4; n++) {
			app.keep_ace2_tbl[n] = app.scr_hensu[627 + n];
		}
		for (int n = 0; n < 4; n++) {
			app.keep_ace3_tbl[n] = app.scr_hensu[755 + n];
		}
	}

	/// <summary>
	/// Returns one stat for party slot chr, chosen by mode. Most stats add three scr_hensu entries.
	/// HP values are read with sint_get2 from pairs of indices. Mode 0 adds weapon attack and mode
	/// 1 adds armor defense; modes 2 and 3 give the same sums without that bonus. An unknown mode
	/// returns 0.
	/// </summary>
	private int chr_para_get(gameSystem.GameLib app, int chr, int mode) {
		int ret = 0;
		if (mode == 6) {
			// HP
			ret = sint_get2(app, app.scr_hensu, 555 + chr, 1276 + chr);
		} else if (mode == 8) {
			// 残りHP
			ret = sint_get2(app, app.scr_hensu, 563 + chr, 1284 + chr) + sint_get2(app, app.scr_hensu
				, 707 + chr, 1292 + chr) + sint_get2(app, app.scr_hensu, 883 + chr, 1300 + chr);
		} else if (mode == 7) {
			// 本来のSP
			ret = app.scr_hensu[571 + chr];
		} else if (mode == 9) {
			// 残りSP
			ret = app.scr_hensu[579 + chr] + app.scr_hensu[715 + chr] + app.scr_hensu[891 + chr]
				;
		} else if (mode == 0 || mode == 2) {
			// 攻撃
			ret = app.scr_hensu[635 + chr] + app.scr_hensu[723 + chr] + app.scr_hensu[1097 + chr
				];
			// The weapon bonus needs an id of 90 or above, so an empty slot (-1) adds nothing.
			if (mode == 0 && app.scr_hensu[675 + chr] >= 90) {
				ret += get_equ_wep_atk(app, chr, 3, -1);
			}
		} else if (mode == 1 || mode == 3) {
			// 守備・魔防
			ret = app.scr_hensu[651 + chr] + app.scr_hensu[731 + chr] + app.scr_hensu[1105 + chr
				];
			if (mode == 1) {
				// Armor ids index amr_def_tbl with 170 subtracted, so armor 172 adds
				// amr_def_tbl[2]. The 755 slot adds from the same table only for ids 170..179.
				if (app.scr_hensu[683 + chr] >= 170) {
					ret += amr_def_tbl[app.scr_hensu[683 + chr] - 170];
				}
				if (app.scr_hensu[755 + chr] >= 170 && app.scr_hensu[755 + chr] < 180) {
					ret += amr_def_tbl[app.scr_hensu[755 + chr] - 170];
				}
			}
		} else if (mode == 4) {
			// 回避
			ret = app.scr_hensu[659 + chr] + app.scr_hensu[747 + chr] + app.scr_hensu[1121 + chr
				];
		} else if (mode == 5) {
			// 構え
			ret = app.scr_hensu[667 + chr] + app.scr_hensu[739 + chr] + app.scr_hensu[1113 + chr
				];
		}
		// HP modes 6 and 8 cap at 99999 and every other mode at 999. There is no lower bound, so
		// negative sums pass through.
		if (mode == 2 || mode == 3 || mode == 4 || mode == 5) {
			if (ret > 999) {
				ret = 999;
			}
		} else if (mode == 6 || mode == 8) {
			if (ret > 99999) {
				ret = 99999;
			}
		} else {
			if (ret > 999) {
				ret = 999;
			}
		}
		return ret;
	}

	/// <summary>
	/// Takes the first of four rows whose key is 0 or equals tbox_pla_no. It stores the key there,
	/// adds one to that row's count and records the key for box tbox_idx. A tbox_pla_no of -1 uses
	/// the map number in scr_hensu[421] and always takes row 0. When no row qualifies, nothing is
	/// recorded.
	/// </summary>
	private void map_item_max_add(gameSystem.GameLib app, int tbox_pla_no, int tbox_idx)

    {
		for (int n = 0; n < 4; n++) {
			if (app.map_item_max_keep_tbl[n][0] == 0 || app.map_item_max_keep_tbl[n][0] == tbox_pla_no
				 || tbox_pla_no == -1) {
				if (tbox_pla_no == -1) {
					tbox_pla_no = app.scr_hensu[421];
				}
				// Keys are stored as sbyte, so numbers outside -128..127 wrap and can then miss
				// the equality test in map_item_max_get.
				app.tbox_map_idx_tbl[tbox_idx] = unchecked((sbyte)tbox_pla_no);
				app.map_item_max_keep_tbl[n][0] = unchecked((sbyte)tbox_pla_no);
				app.map_item_max_keep_tbl[n][1]++;
				return;
			}
		}
	}

	/// <summary>
	/// Returns the count of the first row keyed sav_pla_no, or 0 when no row has that key.
	/// </summary>
	private int map_item_max_get(gameSystem.GameLib app, int sav_pla_no) {
		int n;
		int ret = 0;
		for (n = 0; n < 4; n++) {
			if (app.map_item_max_keep_tbl[n][0] == sav_pla_no) {
				ret = app.map_item_max_keep_tbl[n][1];
				break;
			}
		}
		return ret;
	}

	/// <summary>
	/// Adds gold to the 32-bit balance at 469 and caps it at 99999999. On spending, a balance that
	/// would drop to zero or below is set to 0. The spent amount is then cut to the old balance and
	/// added to the running total at 1166, also capped, before trophy_data_chk sees it.
	/// </summary>
	private void hen_gold_add(gameSystem.GameLib app, int gold) {
		int save_gold = sint_get(app, app.scr_hensu, 469);
		save_gold += gold;
		if (save_gold >= 99999999) {
			save_gold = 99999999;
		}
		if (gold < 0) {
			if (save_gold <= 0) {
				save_gold = 0;
				// Index 469 still holds the old balance here, because the new one is written only
				// at the end. With a balance of 300 and gold -500, the balance becomes 0 and 300
				// is added to 1166.
				gold = sint_get(app, app.scr_hensu, 469) * -1;
			}
			sint_add(app, app.scr_hensu, 1166, gold * -1);
			if (sint_get(app, app.scr_hensu, 1166) > 99999999) {
				sint_set(app, app.scr_hensu, 1166, 99999999);
			}
			trophy_data_chk(app, 1166);
		}
		sint_set(app, app.scr_hensu, 469, save_gold);
	}

	/// <summary>
	/// Works like hen_gold_add but sums in long, so a large amount cannot overflow before the cap.
	/// The clamped result fits the int store. On spending it caps the value at 1166 and calls
	/// trophy_data_chk.
	/// </summary>
	private void hen_gold_addL(gameSystem.GameLib app, long gold) {
		long save_gold = sint_get(app, app.scr_hensu, 469);
		save_gold += gold;
		if (save_gold >= 99999999L) {
			save_gold = 99999999L;
		}
		if (gold < 0L) {
			if (save_gold <= 0L) {
				save_gold = 0L;
				gold = sint_get(app, app.scr_hensu, 469) * -1;
			}
			if (sint_get(app, app.scr_hensu, 1166) > 99999999) {
				sint_set(app, app.scr_hensu, 1166, 99999999);
			}
			trophy_data_chk(app, 1166);
		}
		sint_set(app, app.scr_hensu, 469, (int)save_gold);
	}

	/// <summary>
	/// Sets the bit at index mon_num * 2 through byte_bit_set, so consecutive monsters are two bits
	/// apart; flg is not read.
	/// </summary>
	private void mon_zukan_set(gameSystem.GameLib app, int mon_num, int flg) {
		byte_bit_set(app, app.scr_flg, 1449, 90, mon_num * 2, 1);
	}

	/// <summary>
	/// Copies the first 7000 flags and 6000 variables into the quick-save buffers. It then
	/// overwrites 455, 456 and 1271 in the copy only, so the live position and direction values
	/// stay as they are.
	/// </summary>
	private void q_save(gameSystem.GameLib app, int x, int y, int muki) {
		int i = 0;
		for (i = 0; i < 7000; i++) {
			app.mem_flg_q[i] = app.scr_flg[i];
		}
		for (i = 0; i < 6000; i++) {
			app.mem_hensu_q[i] = app.scr_hensu[i];
		}
		app.mem_hensu_q[455] = unchecked((short)x);
		app.mem_hensu_q[456] = unchecked((short)y);
		app.mem_hensu_q[1271] = unchecked((short)muki);
	}

	/// <summary>
	/// Runs only while scr_flg[74] is set. When fairy_end_flg is 1 or 2 and all three followers sit
	/// on their targets, it shifts a -1 into the direction log and recomputes targets with
	/// fairy_move_chk. Mode 2 clears the flag once all three arrive again, and mode 1 pins the
	/// targets to the current positions. After that each follower steps, may turn, and the shared
	/// animation counter advances.
	/// </summary>
	private void fairy_ctrl(gameSystem.GameLib app) {
		if (app.scr_flg[74] != 0) {
			int i;
			int stop_flg;
			int num = 3;
			int flg;
			if (app.fairy_end_flg != 0 && app.fairy_end_flg != 3) {
				// ３人のキャラの座標と目的の座標が一緒なら
				stop_flg = 0;
				for (i = 0; i < 3; i++) {
					if (app.fairy_x[i] == app.fairy_obj_x[i] && app.fairy_y[i] == app.fairy_obj_y[i]
						) {
						stop_flg++;
					}
				}
				// num is 3, so this passes only when every follower has arrived.
				if (stop_flg >= num) {
					// Follower i reads log entry i + 1, so this shift hands each follower its
					// predecessor's direction. fairy_move_chk skips its own push while
					// fairy_end_flg is set, so the -1 reaches follower 0 on the next round and
					// stops it.
					for (i = 2; i >= 0; i--) {
						app.fairy_vec_log[i + 1] = app.fairy_vec_log[i];
					}
					app.fairy_vec_log[0] = -1;
					fairy_move_chk(app, app.gchr_spd[app.plyIdx], ply_move_size);
					if (app.fairy_end_flg == 2) {
						stop_flg = 0;
						for (i = 0; i < 3; i++) {
							if (app.fairy_x[i] == app.fairy_obj_x[i] && app.fairy_y[i] == app.fairy_obj_y[i]
								) {
								stop_flg++;
							}
						}
						if (stop_flg >= num) {
							app.fairy_end_flg = 0;
						}
					} else if (app.fairy_end_flg == 1) {
						for (i = 0; i < 3; i++) {
							app.fairy_obj_x[i] = app.fairy_x[i];
							app.fairy_obj_y[i] = app.fairy_y[i];
						}
					}
				}
			}
			// fairy_stat is one value shared by all three; 4 is what fairy_init sets. During the
			// SYS_KEY_BUTTON_MOVE_END state or end mode 2, the facing turns.
			for (i = 0; i < 3; i++) {
				short stat = app.fairy_stat;
				if (stat == 4) {
					fairy_move(app, i);
					if ((app.gchr_flg[app.plyIdx] & SYS_KEY_BUTTON_MOVE_END) != 0 || app.fairy_end_flg == 2) {
						flg = 1;
						// rot_cnt counts 0, 1, 2, so the facing turns one quarter every third
						// frame and wraps through & 3.
						if (app.fairy_rot_cnt[i] >= 2) {
							app.fairy_disp_muki[i] += unchecked((sbyte)flg);
							app.fairy_disp_muki[i] &= 3;
							app.fairy_rot_cnt[i] = 0;
						}
						else {
							app.fairy_rot_cnt[i]++;
						}
					}
				}
			}
			// fairy_cnt cycles 0..KEY_DIR_26 - 1, and the frame number is fairy_cnt / 10, so a
			// count of 25 shows frame 2. Only fairy_muki[0] picks the row for all three followers.
			app.fairy_cnt = unchecked((sbyte)((app.fairy_cnt + 1) % KEY_DIR_26));
			// A -1 in the pattern table ends a shorter animation early by restarting the count at
			// 0.
			if (chr_ptn_tbl[app.image_ptn[2]][app.fairy_muki[0] * 4 + app.fairy_cnt / 2 / 5]
				 == -1) {
				app.fairy_cnt = 0;
			}
		}
	}

	/// <summary>
	/// Moves follower num toward its target by at most fairy_move_spd on each axis per call,
	/// keeping the sign of each difference. A difference of (-7, 3) at speed 4 steps by (-4, 3).
	/// </summary>
	private void fairy_move(gameSystem.GameLib app, int num) {
		if (app.fairy_obj_x[num] != app.fairy_x[num] || app.fairy_obj_y[num] != app.fairy_y[
			num]) {
			// ０ではない
			short obj_dis_x = unchecked((short)(app.fairy_obj_x[num] - app.fairy_x[num]));
			int x;
			int mem_x;
			mem_x = x = obj_dis_x;
			short obj_dis_y = unchecked((short)(app.fairy_obj_y[num] - app.fairy_y[num]));
			int y;
			y = obj_dis_y;
			if (x < 0) {
				x *= -1;
			}
			if (y < 0) {
				y *= -1;
			}
			if (x > app.fairy_move_spd) {
				x = app.fairy_move_spd;
			}
			if (y > app.fairy_move_spd) {
				y = app.fairy_move_spd;
			}
			if (mem_x < 0) {
				x *= -1;
			}
			if (obj_dis_y < 0) {
				y *= -1;
			}
			app.fairy_x[num] += unchecked((short)x);
			app.fairy_y[num] += unchecked((short)y);
		}
	}

	/// <summary>
	/// Decides whether to refresh the follower targets. Both settings of sys_save[KEY_DIR_16] react
	/// when scr_flg[KEY_DIR_23] is clear and the player's old position differs from its target
	/// position, or when fairy_end_flg is set. Setting 0 also reacts when sys_save[KEY_DIR_14] is 0
	/// and cel_move_cnt is 2.
	/// </summary>
	private void fairy_move_chk(gameSystem.GameLib app, int spd, int move_size) {
		if (app.scr_flg[74] != 0) {
			int i;
			bool flg = false;
			if (app.sys_save[KEY_DIR_16] == 0) {
				if (app.scr_flg[KEY_DIR_23] == 0 && (app.ply_old_x != app.gchr_object_x[app.plyIdx] || app.ply_old_y
					 != app.gchr_object_y[app.plyIdx]) || (app.sys_save[KEY_DIR_14] == 0 && cel_move_cnt == 2) || app.fairy_end_flg
					 != 0) {
					flg = true;
				}
			} else if (app.scr_flg[KEY_DIR_23] == 0 && (app.ply_old_x != app.gchr_object_x[app.plyIdx] || app.ply_old_y
				 != app.gchr_object_y[app.plyIdx]) || app.fairy_end_flg != 0) {
				flg = true;
			}
			// In normal mode the player's target position, direction and move_size are pushed onto
			// the four-entry logs. Each follower then takes the entry one place behind it, forming
			// a trail.
			if (flg) {
				if (app.fairy_end_flg == 0) {
					for (i = 2; i >= 0; i--) {
						app.fairy_vec_log[i + 1] = app.fairy_vec_log[i];
						app.fairy_vec_dis[i + 1] = app.fairy_vec_dis[i];
						app.fairy_log_x[i + 1] = app.fairy_log_x[i];
						app.fairy_log_y[i + 1] = app.fairy_log_y[i];
					}
					app.fairy_log_x[0] = app.gchr_object_x[app.plyIdx];
					app.fairy_log_y[0] = app.gchr_object_y[app.plyIdx];
					app.fairy_vec_log[0] = unchecked((sbyte)chk_ply_move_dir(app));
					app.fairy_vec_dis[0] = move_size;
				}
				app.fairy_move_spd = unchecked((short)spd);
				for (i = 0; i < 3; i++) {
					// Direction 0 moves +x, 1 moves -y, 2 moves -x and 3 moves +y by the logged
					// distance from the follower's own position. With no distance, the follower
					// falls back to the logged player position when one exists.
					if (app.fairy_vec_log[1 + i] >= 0) {
						move_size = app.fairy_vec_dis[i + 1];
						// Clearing the distance after use means a repeated call without a new push
						// sends the follower to the logged position, not another step further.
						app.fairy_vec_dis[i + 1] = 0;
						if (move_size != 0 && move_size != -1) {
							switch (app.fairy_vec_log[1 + i]) {
							case 0:
								app.fairy_obj_x[i] = unchecked((short)(app.fairy_x[i] + move_size));
								break;
							case 1:
								app.fairy_obj_y[i] = unchecked((short)(app.fairy_y[i] - move_size));
								break;
							case 2:
								app.fairy_obj_x[i] = unchecked((short)(app.fairy_x[i] - move_size));
								break;
							case 3:
								app.fairy_obj_y[i] = unchecked((short)(app.fairy_y[i] + move_size));
								break;
							}
						}
						else if (app.fairy_log_x[i + 1] != -1) {
							app.fairy_obj_x[i] = unchecked((short)app.fairy_log_x[i + 1]);
							app.fairy_obj_y[i] = unchecked((short)app.fairy_log_y[i + 1]);
						}
						app.fairy_muki[i] = app.fairy_vec_log[1 + i];
						// Facing is copied only outside the turning state, so fairy_ctrl's
						// rotation is not overwritten.
						if ((app.gchr_flg[app.plyIdx] & SYS_KEY_BUTTON_MOVE_END) == 0 && app.fairy_end_flg != 2) {
							app.fairy_disp_muki[i] = app.fairy_muki[i];
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Draws follower num at half scale. The screen position comes from its world position minus
	/// scroll, plus map offsets. It is lifted by the player's height (gchr_z / 4096) and shifted by
	/// the player's draw offsets. trans_mode and the scale flag go back to 0 afterwards.
	/// </summary>
	private void fairy_draw(gameSystem.GameLib app, int num) {
		int x;
		int y;
		int chr_no;
		int img_idx;
		int ptn;
		int muki;
		bool f2_flg = true;
		if (app.scr_flg[74] != 0) {
			x = app.fairy_x[num] - app.scr_x + app.map_write_ofx + app.map_stop_err_ofx - screen_ofx;
			y = app.fairy_y[num] - app.scr_y + app.map_write_ofy - screen_ofy;
			y -= (int)(app.gchr_z[app.plyIdx] / 4096f);
			x += app.gchr_ofs_x[app.plyIdx];
			y += app.gchr_ofs_y[app.plyIdx];
			app.trans_mode = 0;
			chr_draw_scale_half_flg = 1;
			if (app.top_chg_flg != 0) {
				muki = app.gchr_muki[app.plyIdx];
			} else {
				muki = app.fairy_disp_muki[num];
			}
			// A negative facing, such as an unused log slot, borrows the nearest earlier
			// follower's valid facing and then the player's.
			if (muki < 0) {
				int i;
				for (i = num - 1; i >= 0; i--) {
					if (app.fairy_disp_muki[i] >= 0) {
						muki = app.fairy_disp_muki[i];
						break;
					}
				}
				if (muki < 0) {
					muki = app.gchr_muki[app.plyIdx];
				}
			}
			// The sprite is the follower's party member plus 2, unless the equipment checks for
			// 206 or 205 replace it. The 205 case uses KEY_DIR_18 plus the number modulo 3 and
			// turns off the alternate pattern.
			chr_no = app.fairy_narabi[num];
			chr_no += 2;
			if (all_chr_soubi_chk(app, 206, 0) != 0) {
				chr_no = 8;
			} else
			if (all_chr_soubi_chk(app, 205, 0) != 0) {
				chr_no = KEY_DIR_18 + (chr_no % 3);
				f2_flg = false;
			}
			img_idx = chr_ptn_idx_tbl[chr_no][1];
			ptn = chr_pat_get(app, chr_no, muki, app.gchr_ptn_cnt[app.plyIdx]);
			// Facing 0 draws with trans_mode 4.
			if (muki == 0) {
				app.trans_mode = 4;
			}
			// While the player stands on its target (not during the mini map wait) or has a bit of
			// 2112 set, the pattern switches to the one at image_ptn + KEY_DIR_2.
			if ((app.gchr_x[app.plyIdx] == app.gchr_object_x[app.plyIdx] && app.gchr_y[app.plyIdx] == app.gchr_object_y[
				app.plyIdx]) && (app.gchr_image_num[app.plyIdx] != 1 || app.mini_map_wait == 0) || (app.gchr_flg[app.plyIdx] &
				 2112) != 0) {
				if (f2_flg) {
					ptn = chr_pat_get_sub(app, app.image_ptn[chr_no] + KEY_DIR_2, muki, app.gchr_ptn_cnt[app.plyIdx]);
				}
			}
			gchr_draw_chr(app, img_idx, x, y, unchecked((short)ptn), 100, 100, 1, (int)(app
				.gchr_z[app.plyIdx] / 4096f));
			app.trans_mode = 0;
			chr_draw_scale_half_flg = 0;
		}
	}

	/// <summary>
	/// Puts all three followers on the player with matching targets and facing, and zeroes the
	/// counters. It stores the player's position from index 0 as the old position and rebuilds the
	/// order.
	/// </summary>
	private void fairy_init(gameSystem.GameLib app) {
		int i;
		for (i = 0; i < 3; i++) {
			app.fairy_obj_x[i] = app.fairy_x[i] = app.gchr_x[app.plyIdx];
			app.fairy_obj_y[i] = app.fairy_y[i] = app.gchr_y[app.plyIdx];
			app.fairy_disp_muki[i] = app.fairy_muki[i] = app.gchr_muki[app.plyIdx];
			app.fairy_stat = 4;
			// フェアリーステータス初期化
			app.fairy_cnt = 0;
			app.fairy_rot_cnt[i] = 0;
		}
		// Filling the logs with -1 makes fairy_move_chk skip every follower until a real move is
		// pushed.
		for (i = 0; i < 4; i++) {
			app.fairy_vec_log[i] = -1;
			app.fairy_vec_dis[i] = -1;
			app.fairy_log_x[i] = -1;
			app.fairy_log_y[i] = -1;
		}
		app.ply_old_x = app.gchr_x[0];
		app.ply_old_y = app.gchr_y[0];
		fairy_narabi_reset(app);
	}

	/// <summary>
	/// Clears the three order slots to -1, then fills player_num_get - 1 of them with party
	/// members. Filling starts after the position btl_narabi_idx_get gives for scr_hensu[1219] and
	/// wraps at the party size. Four members starting at 1 gives members 2, 3 and 0; unused slots
	/// stay -1.
	/// </summary>
	private void fairy_narabi_reset(gameSystem.GameLib app) {
		int idx;
		for (idx = 0; idx < 3; idx++) {
			app.fairy_narabi[idx] = -1;
		}
		idx = 0;
		int n;
		int cnt = player_num_get(app) - 1;
		for (n = 0, idx = btl_narabi_idx_get(app, app.scr_hensu[1219]); n < cnt; )
		{
			idx++;
			if (idx >= player_num_get(app)) {
				idx = 0;
			}
			app.fairy_narabi[n] = app.scr_hensu[430 + idx];
			n++;
		}
	}

	/// <summary>
	/// Returns the player's last move direction, read by the direction switch in fairy_move_chk.
	/// </summary>
	private int chk_ply_move_dir(gameSystem.GameLib app) {
		return app.ply_fmov_muki[app.plyIdx];
	}

	/// <summary>
	/// Counts the leading non-negative entries of the six-entry party list at 430 and stops at the
	/// first negative one. For each counted member, it lowers that member's value at 699 to 2 when
	/// it is higher.
	/// </summary>
	private void narabi_chk(gameSystem.GameLib app) {
		int pri = 0;
		while (pri < 6)
        {
			if (app.scr_hensu[430 + pri] < 0) {
				break;
			}
			pri++;
		}
		int n;
		for (n = 0; n < pri; n++) {
			if (app.scr_hensu[699 + app.scr_hensu[430 + n]] >= 2) {
				app.scr_hensu[699 + app.scr_hensu[430 + n]] = 2;
			}
		}
	}

	/// <summary>
	/// True only when message sound is not disabled and sys_save[6] is not 2. wCntOld must be
	/// strictly between 0 and scr_msg_cnt_max, and at least 0.24 seconds of Unity time must have
	/// passed since time_f.
	/// </summary>
	private bool isPlayMessageSound(int wCntOld) {
		gameSystem.GameLib app = this.gameLibWork;
		bool ret = false;

		if (!isDisableMessageSound && app.sys_save[6] != 2 && wCntOld > 0 && wCntOld < app.scr_msg_cnt_max && UnityEngine.Time.time - app.time_f >= 0.24f) {
			ret = true;
		}
		return ret;
	}

	/// <summary>
	/// This only ever sets the flag; scr_init is what clears it back to false.
	/// </summary>
	private void checkDisableMessageSound() {
		gameSystem.GameLib app = this.gameLibWork;

		if (app.scr_flg[2] == 0 || app.scr_flg[2] == 1) {
			this.isDisableMessageSound = true;
		}
		return;
	}

	/// <summary>
	/// Unlike checkDisableMessageSound, this clears the flag first, so it always reflects the
	/// current scr_flg[2].
	/// </summary>
	private void checkGetItemTbox() {
		gameSystem.GameLib app = this.gameLibWork;
		this.isGetItemTbox = false;
		if (app.scr_flg[2] == 0 || app.scr_flg[2] == 1) {
			this.isGetItemTbox = true;
		}
	}

	/// <summary>
	/// Resets interpreter state before running scr_size bytes of scr_data: message and choice
	/// counters, request flags, gosub tracking, effect locks, top messages and several script flags
	/// and variables. It then rebuilds the label cache.
	/// </summary>
	private void scr_init(gameSystem.GameLib app, int datIdx, int scr_size) {
		this.init_name_bust_up();
		this.msg_show_flg = 0;
		this.msg_bust_clr_flg = 0;
		this.isDisableMessageSound = false;
		this.isGetItemTbox = false;
		app.short_menu_dis = 0;
		app.msg_not_clr_cnt = 0;
		this.sys_msg_key_wait_req = 0;
		this.scr_msg_clr(app, 0);
		app.scr_msg_wait_time = 0;
		app.uin_sindo = (app.sel_idx = app.uin_cnt = app.uin_cnt_max = app.uin_cnt_copy =
			 0);
		app.scr_idx = -1;
		app.scr_msg_idx_mem = -1;
		app.scr_msg_idx = -1;
		app.scr_msg_wait_cnt = 0;
		app.scr_msg_wait_mode = (app.old_scr_msg_wait = (app.scr_msg_wait = 0));
		app.scr_msg_spd = 0;
		app.mes_fuki_bit = (app.mes_fuki_cnt = 0);
		app.mes_flg_bit = (app.mes_hen_bit = (app.mes_befe_cnt = (app.item_set_cnt = (app
			.item_clr_cnt = (app.top_msg_set_cnt = (app.tefe_set_cnt = 0))))));
		app.mes_flg_cnt = (app.mes_hen_cnt = (app.mes_befe_bit = (app.item_set_flg = (app
			.item_clr_flg = (app.top_msg_set_flg = (app.tefe_set_flg = 0))))));
		app.mes_flg_hen_rnd_bit = (app.mes_flg_hen_rnd_cnt = 0);
		app.mes_medal_flg = (app.mes_vib_flg = (app.mes_gold_flg = 0));
		app.mes_clear_save_flg = 0;
		app.mes_kakin_point_flg = 0;
		app.wk_scr_ofs_x = 0;
		app.wk_scr_ofs_y = 0;
		app.wk_scr_ofs_chr = 0;
		app.wk_scr_gosub_cnt = -1;
		app.wk_scr_gosub_chr = -1;
		app.wk_scr_gosub_ret_key = 0;
		app.scr_voice_req_flg = (app.scr_bgm_req_flg = (app.scr_snd_req_flg = (app.scr_voice_req_flg_bk
			 = 0)));
		int n;
		// Every effect lock slot is emptied to -1 and every top message gets the key 9999 and an
		// empty string.
		for (n = 0; n < 200; n++) {
			app.tefe_lock_tbl[n] = -1;
		}
		app.tefe_lock_cnt = 0;
		for (n = 0; n < 30; n++) {
			app.top_msg_tbl[n][0] = 9999;
			app.top_msg[n] = "";
		}
		app.top_msg_tbl_cnt = 0;
		app.top_msg_flg = 0;
		app.top_msg_id = 0;
		app.mes_worp_flg = 0;
		app.msg_null_flg = 1;
		app.mini_map_wait = 0;
		// txt_spd_chg runs after the message speed fields are zeroed.
		txt_spd_chg(app);
		//ループ中に毎回サイズを調べるのは無駄なので
		int i;
		int scr_byte_size = scr_size;
		//イベントラベルのリセット
		for (n = 0; n < 200; n++) {
			app.scr_label[n] = 0;
		}
		// スクリプト上の文字列を格納しておく場所の初期化
		for (n = 0; n < 5; n++) {
			app.now_scr_msg[n] = "";
			app.save_now_scr_msg[n] = "";
			app.scr_keep_msg_line[n] = 0;
		}
		app.scr_keep_msg_idx2 = 0;
		// ラベルのキャッシュ
		for (n = 0; n < scr_byte_size - 3; n++) {
			// The marker is byte 255 followed by 252, and the third byte is the label number.
			// scr_label then stores the index just past the marker: bytes 255 252 5 at 10 give
			// scr_label[5] = 13. The loop ends at scr_size - 3 so n + 2 stays inside the data.
			if ((app.scr_data[n] & 255) == 255 && (app.scr_data[n + 1] & 255) == 252) {
				int wk;
				// The second byte is always 252 here, so its low two bits are 0 and label numbers
				// span 0..255.
				wk = ((app.scr_data[n + 1] & 3) << 8) + (app.scr_data[n + 2] & 255);
				app.scr_label[wk] = n + 3;
				// The first label found becomes the start position for scr_idx and scr_idxw.
				if (app.scr_idx == -1) {
					app.scr_idxw = (app.scr_idx = n + 3);
				}
				n += 2;
			}
		}
		app.chrMakChk = false;
		app.mov_next_chk = (app.mov_next_flg = (app.bup_not_clr = false));
		app.ret_cnt = 0;
		// These script flags are cleared along with flags 6 to 9.
		app.scr_flg[KEY_DIR_22] = (app.scr_flg[0] = (app.scr_flg[KEY_DIR_SC_DN] = (app.scr_flg[KEY_DIR_2
			] = (app.scr_flg[KEY_DIR_3] = unchecked((sbyte)0)))));
		for (i = 6; i <= 9; i++) {
			app.scr_flg[i] = 0;
		}
		app.scr_hensu[251] = 0;
		app.scr_hensu[257] = (app.scr_hensu[258] = 0);
		app.scr_hensu[439] = 9999;
		app.makParCnt = (app.set_par_flg = 0);
		app.name_win_cod = 999;
		app.yad_plate_flg = (app.scr_tbox_msg_flg = 0);
		app.scr_msg_disp_up_flg = (app.scr_msg_win_put_flg = 0);
		app.msg_jmp_flg = 0;
		app.msg_if_jyoken = -1;
		app.msg_jmp_x = (app.msg_jmp_y = (app.msg_jmp_muki = -1));
		app.ply_atr_now_eve_set_flg = true;
		app.scr_msg_fuki_cancel_flg = (app.scr_msg_fuki_pos_x = 0);
		app.scr_hensu[250] = 0;
		app.scr_unprotect_flg = 0;
		app.scr_work32 = 0;
		app.scr_hensu[479] = 0;
		app.data_FlgHalfDrawAlphaWait = 0;
		app.rireki_disp_flg = 0;
		this.initScrSub(app);
		this.delete_eve_field_map_tbl(app);
		this.initTapMoveCancelArea();
		this.initConsumerString();
		app.scr_hensu[4079] = 0;
		app.scr_hensu[4079] = 1;
	}

	/// <summary>
	/// Copies the button names into code_put_work_str from index 5 on, using the Japanese or
	/// English list as gameSystem.japan selects. It stops at the end of the shorter array and
	/// leaves entries 0..4 untouched.
	/// </summary>
	private void initConsumerString() {
		gameSystem.GameLib app = this.gameLibWork;
		string[] a_button = gameSystem.japan ? namePsxButton : e_namePsxButton;
		int i = 0, j = 5;
		while (i < a_button.Length && j < app.code_put_work_str.Length)
        {
			app.code_put_work_str[j] = a_button[i];
			j++;
			i++;
		}
	}

	//指定インデックスに数値をストア

	private void set_scr_work(gameSystem.GameLib app, int idx, int num) {
		// Stores num as two bytes, low byte first, and drops everything above 16 bits: 0x1234
		// becomes 0x34 then 0x12.
		app.scr_data[idx] = unchecked((sbyte)(num & 255));
		app.scr_data[idx + 1] = unchecked((sbyte)((num >> 8) & 255));
	}

	//コードを取得処理

	private int get_scr_code(gameSystem.GameLib app, int idx, int mode) {
		// Reads two bytes at idx. It also leaves them, and any label number, in get_w, get_w2 and
		// get_lidx for callers to reuse.
		app.get_w = app.scr_data[idx] & 255;
		app.get_w2 = app.scr_data[idx + 1] & 255;
		// Mode 0 returns 255 for a label marker and otherwise one byte. A first byte of 252..254
		// is a reference: the low two bits shifted left 8 plus the second byte name a label, and
		// the first byte at that label is returned.
		if (mode == 0) {
			if (app.get_w == 255 && app.get_w2 == 252) {
				return 255;
			}
			//ラベル名は少し特殊なので先にチェックを
			if (app.get_w != 255 && app.get_w >= 252) {
				// Bytes 253 and 7 give label (1 << 8) + 7 = 263.
				app.get_lidx = ((app.get_w & 3) << 8) + app.get_w2;
				app.get_w = app.scr_data[app.scr_label[app.get_lidx]] & 255;
			}
		} else if (app.get_w != 255 && app.get_w >= 252 && mode != 3) {
			app.get_lidx = ((app.get_w & 3) << 8) + app.get_w2;
			// Mode 2 wants only the label's start index; other modes except 3 read the 16-bit
			// little-endian word stored at the label.
			if (mode == 2) {
				//文頭インデックスだけ欲しいとき
				return app.scr_label[app.get_lidx];
			} else {
				app.get_w = app.scr_data[app.scr_label[app.get_lidx]] & 255;
				app.get_w += (app.scr_data[app.scr_label[app.get_lidx] + 1] & 255) << 8;
				app.get_w &= 65535;
			}
		} else {
			// Mode 2 returns -1 when the bytes are no reference.
			if (mode == 2) {
				return -1;
			}
			// A plain value is the little-endian word at idx: bytes 0x10 0x27 give 0x2710, 10000.
			// Mode 3 always lands here and never follows references.
			app.get_w += app.get_w2 << 8;
			app.get_w &= 65535;
		}
		return app.get_w;
	}

	//１バイト分のコードを取得処理

	private int get_byte_code(gameSystem.GameLib app, int idx) {
		// Masking turns the signed script byte into 0..255.
		return app.scr_data[idx] & 255;
	}
}
