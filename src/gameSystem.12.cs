/*
 * Resets the message window, evaluates byte-coded script conditions against the variable array
 * scr_hensu and the flag array scr_flg, finds numbered message labels in the script bytes, reads
 * name=value command lists and resolves message jumps. scr_action_chk_sub walks a list of
 * condition entries, and each condition goes to chk_hensu, chk_flg or chk_data, which return 1
 * when the test holds and 0 otherwise. msg_jmp_chk finds its target through chk_scr_msg, which
 * scans bytes with chk_scr_dat. cmd_dat_get hands its results back through app.get_cmd,
 * app.get_dat and app.str_num_idx, so msg_game_set reads them after each call before making the
 * next. All state is kept on the GameLib passed in.
 */
using UnityEngine;

public partial class gameSystem {
    // [0] [1] (scr_hensu[258] 0, 1): message window 0x8, bust-ups 0x200, text 0x400
    private short[] msgDrw = new short[] { 
		0x608, 0x608, 0x5e, 0x44, 0x3e, 0x3c, 0x3e, 0x40, 0x3a, 0x5c, 0x56, 0x5c, 0x24, 0x28, 0x28, 0x26, 
		0x28, 0x28, 0x1c, 0x20, 0x26, 0x2c, 0x2c, 0x2c, 0x4c, 0x33, 0x46, 0x4c, 0x38, 0x40, 0x40, 0x40, 
		0x40, 0x36, 0x3a, 0x2c
	 };

    /// <summary>
    /// Base codes picked by the first operand of condition code 239. The item number is added to
    /// the base, so the operand must be 0–6. Example: category 2 with item 5 gives 0x3fc + 5 =
    /// 0x401.
    /// </summary>
    private short[] item_base_tbl = new short[] { 0, 0x298, 0x3fc, 0x59c, 0x68a, 0x678, 0x7a4
	} ;
        

    /// <summary>
    /// Before anything is cleared, each non-null scr_msg line is copied into bk_scr_msg and
    /// bk_a_msg together with the up flag and user position, so the previous message can still be
    /// shown. scr_hensu[258] picks the start position and msgFlg, and must be 0 or 1 because the
    /// tables it indexes have two entries.
    /// </summary>
    private void scr_msg_clr(gameSystem.GameLib app, int mode = 0)
	{
		int num;
		// Start x for each window layout; the next array holds the matching start y.
		int[] array = new int[]
		{
			0x40,
			0x4C
		};
		int[] array2 = new int[]
		{
			0xBA,
			0xBF
		};
		app.bk_scr_msg_up_flg = 0;
		app.bk_scr_msg_user_x = -1;
		app.bk_scr_msg_user_y = -1;
		this.msg_skip_wait = 5;
		app.scr_msg_draw_cnt_old = 0;
		app.scr_msg_draw_cnt = 0;
		app.scr_msg_record = 0;
		app.scr_msg_draw_chk = 0;
		app.scr_msg_draw_flg_cnt = 0;
		app.scr_msg_draw_flg_cnt_max = 0;
		for (num = 0; num < 5; num++)
		{
			app.scr_keep_msg_code_flg[num] = 0;
			app.now_scr_msg[num] = "";
			app.save_now_scr_msg[num] = "";
			app.scr_keep_msg_line[num] = 0;
			app.scr_msg_draw_flg[num] = 0;
		}
		for (num = 0; num < 4; num++)
		{
			app.bk_scr_msg[num] = "";
			app.bk_a_msg[num] = "";
			// A line that was never set is not backed up. The bk_ up flag and position are the
			// same values on each pass, so they end up holding the current ones.
			if (app.scr_msg[num] != null)
			{
				app.bk_scr_msg[num] = app.scr_msg[num];
				app.bk_a_msg[num] = app.a_msg[num].ToString();
				app.bk_scr_msg_up_flg = app.scr_msg_up_flg;
				app.bk_scr_msg_user_x = app.scr_msg_user_x;
				app.bk_scr_msg_user_y = app.scr_msg_user_y;
			}
			app.scr_msg[num] = "";
			app.scr_msg_cnt[num] = 0;
		}
		this.fukidasi_ctrl(app, 254);
		app.scr_msg_put_cnt = 0;
		app.scr_msg_cnt_max = 0;
		app.rnd_line_sta = 10;
		app.rnd_line_end = 0;
		app.rnd_idx = -1;
		app.can_idx = -1;
		app.mes_quest_data_draw = 0;
		app.kaiwa_sel_flg = 0;
		app.sel_cnt = 0;
		// The chained assignment sets sel_idx, uin_cnt and uin_cnt_max to 0.
		app.sel_idx = (app.uin_cnt = (app.uin_cnt_max = 0));
		app.scr_msg_wait_cnt = 0;
		app.scr_msg_wait = 0;
		app.scr_msg_wait_mode = 0;
		app.scr_msg_line = 0;
		// Example: when scr_hensu[258] is 1, the cursor starts at x 0x4C, y 0xBF and msgFlg is
		// 0x608.
		app.scr_msg_x = array[(int)app.scr_hensu[258]];
		app.scr_msg_y = array2[(int)app.scr_hensu[258]];
		app.uin_posi[0][2] = 0;
		app.msgFlg = this.msgDrw[(int)app.scr_hensu[258]];
		app.cur_ofs_x = 0;
		app.cur_msg_len = 0;
		app.msg_null_flg = 1;
		app.scr_msg_up_flg = 0;
		app.tbox_scr_msg_up_flg = 0;
		app.a_msg[0].Length = 0;
		app.a_msg[1].Length = 0;
		app.a_msg[2].Length = 0;
		app.sync_time = 90;
		app.scr_yad_flg = 0;
		app.scr_tp_add_flg = 0;
		app.scr_font_size = -1;
		app.scr_msg_user_x = -1;
		app.scr_work32 = 0;
		app.scr_msg_sel_wait = 0;
		num = 0;
		// Clears every slot of tbox_wep_param, whatever its length.
		while (num < app.tbox_wep_param.Length)
		{
			app.tbox_wep_param[num] = 0;
			num++;
		}
		app.bup_all_clr_flg = 0;
	}

    /// <summary>
    /// Gives the value a variable condition compares against. By default this is
    /// scr_hensu[hensu_no], but some variable numbers are replaced by a computed value. num is read
    /// only for 0x193.
    /// </summary>
    private int hensu_chk_data_get(gameSystem.GameLib app, int hensu_no, int num)
	{
		int i = app.scr_hensu[hensu_no];
		int num2;
		switch (hensu_no)
		{
		case 0x16BC:
			i = this.get_party_cnt(app);
			break;
		// Returns num if any of scr_hensu[430..435] equals num, and -1 otherwise, so an "==" test
		// on this variable is a membership test on those six slots.
		case 0x193:
			i = -1;
			for (int j = 0; j < 6; j++)
			{
				if (app.scr_hensu[430 + j] == num)
				{
					i = num;
					break;
				}
			}
			break;
		// Whenever the stored value differs from the player's facing, the low byte of gchr_muki is
		// used instead.
		case 0x194:
			if ((int)app.gchr_muki[(int)app.plyIdx] != i)
			{
				i = (int)(app.gchr_muki[(int)app.plyIdx] & 0xFF);
			}
			break;
		// Bubble-sorts the indices 0–4 into descending order of scr_hensu[19..23]. It swaps only
		// on strict less-than, so on a tie the lower index stays first. Example: values 50, 90,
		// 70, 90, 10 sort index 1 first; 90 >= 85 gives 1, but with scr_flg[187] set the threshold
		// is 100 and the result is 99.
		case 0x18:
		{
			int[] array = new int[]
			{
				0,
				1,
				2,
				3,
				4
			};
			int num3 = array.Length;
			for (int j = 0; j < num3 - 1; j++)
			{
				for (num2 = num3 - 1; num2 > j; num2--)
				{
					int num4 = (int)app.scr_hensu[0x13 + array[num2]];
					if ((int)app.scr_hensu[0x13 + array[num2 - 1]] < num4)
					{
						int num5 = array[num2];
						array[num2] = array[num2 - 1];
						array[num2 - 1] = (short)num5;
					}
				}
			}
			int num6 = 85;
			if (app.scr_flg[187] != 0)
			{
				num6 = 100;
			}
			if ((int)app.scr_hensu[0x13 + array[0]] >= num6)
			{
				i = (int)array[0];
			}
			else
			{
				i = 99;
			}
			break;
		}
		// Gives 1 when the weapon count has reached the limit, 2 when it is exactly one below, and
		// 0 otherwise.
		case 14:
			i = 0;
			if (this.get_have_wep_num(app) >= this.get_now_wep_have_max(app))
			{
				i = 1;
			}
			else if (this.get_have_wep_num(app) >= this.get_now_wep_have_max(app) - 1)
			{
				i = 2;
			}
			break;
		// These variable numbers always compare as the fixed values 1 and 0.
		case 12:
			i = 1;
			break;
		case 447:
			i = 0;
			break;
		case 0x1A0:
			i = (int)this.sint_get(app, app.scr_hensu, 0x1A0);
			break;
		}
		return i;
	}

    /// <summary>
    /// The mode is the condition byte code itself: 251 &gt;=, 250 &lt;=, 249 &gt;, 248 &lt;, 247
    /// ==, 246 !=, with the looked-up value on the left. An unknown mode gives 0.
    /// </summary>
    private int chk_hensu(gameSystem.GameLib app, int hensu_no, int num, int mode)
	{
		int num2 = this.hensu_chk_data_get(app, hensu_no, num);
		switch (mode)
		{
		case 251:
			if (num2 >= num)
			{
				return 1;
			}
			break;
		case 250:
			if (num2 <= num)
			{
				return 1;
			}
			break;
		case 249:
			if (num2 > num)
			{
				return 1;
			}
			break;
		case 248:
			if (num2 < num)
			{
				return 1;
			}
			break;
		case 247:
			if (num2 == num)
			{
				return 1;
			}
			break;
		case 246:
			if (num2 != num)
			{
				return 1;
			}
			break;
		}
		return 0;
	}

    /// <summary>
    /// item_chk_cnt is set before item_chk is called in mode 2, so the query uses that count. The
    /// result is 1 only when item_chk returns exactly param.
    /// </summary>
    private int chk_data(gameSystem.GameLib app, int chk_code, int param, int cnt)
	{
		int result = 0;
		app.item_chk_cnt = cnt;
		if (this.item_chk(app, chk_code, 2) == param)
		{
			result = 1;
		}
		return result;
	}

    private int flg_chk_data_get(gameSystem.GameLib app, int flg_no, int num)
	{
		return (int)app.scr_flg[flg_no];
	}

    /// <summary>
    /// Same comparisons as chk_hensu, but on codes 245–240 and on the raw scr_flg value with no
    /// substitution.
    /// </summary>
    private int chk_flg(gameSystem.GameLib app, int flg_no, int num, int mode)
	{
		int num2 = (int)app.scr_flg[flg_no];
		switch (mode)
		{
		case 245:
			if (num2 >= num)
			{
				return 1;
			}
			break;
		case 244:
			if (num2 <= num)
			{
				return 1;
			}
			break;
		case 243:
			if (num2 > num)
			{
				return 1;
			}
			break;
		case 242:
			if (num2 < num)
			{
				return 1;
			}
			break;
		case 241:
			if (num2 == num)
			{
				return 1;
			}
			break;
		case 240:
			if (num2 != num)
			{
				return 1;
			}
			break;
		}
		return 0;
	}

    /// <summary>
    /// Uses chk_mode 0, so the writes and captures inside entries that pass are carried out.
    /// </summary>
    private int scr_action_chk(gameSystem.GameLib app, int start_idx, int base_size, int makFlg)
	{
		return this.scr_action_chk_sub(app, start_idx, base_size, makFlg, 0);
	}

    /// <summary>
    /// Walks a list of entries in the script bytes. Each entry has a header of base_size bytes,
    /// then conditions and actions, until a 255, 254 or 230 code begins the next entry; 254 also
    /// ends the list. num7 stays 1 only while every condition so far in the entry has held. makFlg
    /// 1 records every entry and returns 0. Other modes return the start of the first entry that
    /// passes, or -1 if none does.
    /// </summary>
    private int scr_action_chk_sub(gameSystem.GameLib app, int start_idx, int base_size, int makFlg, int chk_mode)
	{
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		// Only the low 16 bits are kept, so an offset stored as a negative short becomes positive
		// again.
		int num4 = start_idx & 0xFFFF;
		app.set_par_flg = 0;
		app.makFlgCnt = 0;
		app.makWorpCnt = 0;
		app.makMedalCnt = (app.makObjCnt = (app.makMstCnt = 0));
		// makFlg 2 resumes from the cursor in scr_hensu[253]. When scr_hensu[262] is neither the
		// player nor 200, num marks that an entry must also contain a 238 check or a mode-0 232
		// action to pass.
		if (makFlg == 2)
		{
			num4 = (int)(app.scr_hensu[253] & 0xFFFF);
			app.scr_hensu[254] = 0;
			if (app.scr_hensu[262] != (int)app.plyIdx && app.scr_hensu[262] != 200)
			{
				num = 1;
			}
		}
		int num5 = num4;
		int num6 = this.get_byte_code(app, num4);
		// A 254 at the cursor means the list is used up, so the cursor is reset to 0.
		if (makFlg == 2 && num6 == 254)
		{
			app.scr_hensu[253] = 0;
			return -1;
		}
		int num7 = 1;
		int num8 = 0;
		// num8 is set when the byte after the header is 13 and scr_flg[2] is set. The entry's
		// conditions are still checked, but its 232–235 writes are skipped.
		if (this.get_byte_code(app, num4 + 1) == 13 && app.scr_flg[2] != 0)
		{
			num8 = 1;
		}
		num4 += base_size;
		while (true)
		{
			int byte_code = this.get_byte_code(app, num4);
			if (byte_code == 255 || byte_code == 254 || byte_code == 230)
			{
				// This applies the num rule from the makFlg 2 setup. num2 is then cleared for the
				// next entry.
				if (num7 == 1 && num == 1 && num2 == 0)
				{
					num7 = 0;
				}
				num2 = 0;
				// In makFlg 1 every entry is recorded. Otherwise a failed entry is skipped and the
				// scan moves on, unless the list has ended.
				if (makFlg == 1 || (num7 == 0 && byte_code != 254))
				{
					if (makFlg == 1)
					{
						if (num6 == 230)
						{
							// For entries whose header code was 230, the high nibble of the
							// header's fourth byte chooses the table: 1 goes to makMstIdx, 13 to
							// makWorpIdx, other values to makObjIdx. This is gated by num3 or a
							// nibble of 13. Each slot holds the entry start, or 0 if the entry
							// failed.
							int num9 = (int)this.get_byte_code(app, num5 + 3);
							num9 >>= 4;
							if (num3 != 0 || num9 == 13)
							{
								if (num9 == 1)
								{
									app.makMstIdx[app.makMstCnt] = ((num7 == 1) ? num5 : 0);
									app.makMstCnt++;
								}
								else if (num9 == 13)
								{
									app.makWorpIdx[app.makWorpCnt] = ((num7 == 1) ? num5 : 0);
									app.makWorpCnt++;
								}
								else
								{
									app.makObjIdx[app.makObjCnt] = ((num7 == 1) ? num5 : 0);
									app.makObjCnt++;
								}
							}
						}
						else if (app.makFlgCnt < 190)
						{
							app.makFlgIdx[(int)app.makFlgCnt++] = ((num7 == 1) ? num5 : 0);
						}
					}
					if (byte_code == 254)
					{
						return 0;
					}
					num7 = 1;
					num8 = 0;
					if (this.get_byte_code(app, num4 + 1) == 13 && app.scr_flg[2] != 0)
					{
						num8 = 1;
					}
					num5 = num4;
					num4 += base_size;
					num6 = byte_code;
					num3 = 0;
					continue;
				}
				else
				{
					if (makFlg == 2)
					{
						// Saves the position of the next header so the next makFlg 2 call starts
						// after this entry.
						app.scr_hensu[253] = (short)num4;
					}
					if (num7 != 0)
					{
						return num5;
					}
					return -1;
				}
			}
			int i;
			int j;
			switch (byte_code)
			{
			// Position test. The operands are tile coordinates times 60, compared with
			// scr_hensu[455] and [456]. When the low nibble is 1, a width and height follow and an
			// inclusive rectangle is tested (6 bytes). Otherwise an exact match is needed (4
			// bytes). Example: 2 and 3 require 120 and 180.
			case 231:
			{
				int num9 = byte_code = (int)this.get_byte_code(app, num4 + 1);
				bool flag = false;
				j = 4;
				int num10 = (int)this.get_byte_code(app, num4 + 2) * 60;
				int num11 = (int)this.get_byte_code(app, num4 + 3) * 60;
				if ((num9 & 15) == 1)
				{
					j = 6;
					int num12 = (int)this.get_byte_code(app, num4 + 4) * 60;
					int num13 = (int)this.get_byte_code(app, num4 + 5) * 60;
					if (app.scr_hensu[455] >= num10 && app.scr_hensu[455] <= num10 + num12 && app.scr_hensu[456] >= num11 && app.scr_hensu[456] <= num11 + num13)
					{
						flag = true;
					}
				}
				else if ((int)app.scr_hensu[455] == num10 && (int)app.scr_hensu[456] == num11)
				{
					flag = true;
				}
				if (!flag)
				{
					num7 = 0;
				}
				break;
			}
			// Copies operand bytes below 230 into makParDat, but only while the entry is still
			// passing. The copy restarts at 0 for each 236 reached in a passing entry.
			case 236:
			{
				if (num7 != 0)
				{
					app.makParCnt = 0;
					app.set_par_flg = 1;
				}
				j = 1;
				while (true)
				{
					byte_code = (int)this.get_byte_code(app, num4 + j);
					if (byte_code >= 230)
					{
						break;
					}
					if (chk_mode == 0 && num7 != 0)
					{
						app.makParDat[app.makParCnt++] = (sbyte)byte_code;
					}
					j++;
				}
				break;
			}
			// Sets scr_flg[op1] to op2. For flags 6–9, op2 instead sets (nonzero) or clears (zero)
			// bit scr_flg[10]; for example, scr_flg[10] = 3 changes bit 8. Actions fire only if
			// the earlier conditions passed, so their order in an entry matters.
			case 235:
				if (chk_mode == 0 && num7 != 0 && num8 == 0)
				{
					byte_code = (int)this.get_byte_code(app, num4 + 1);
					i = (int)this.get_byte_code(app, num4 + 2);
					if (byte_code >= 6 && byte_code <= 9)
					{
						if (i != 0)
						{
							i = (int)app.scr_flg[byte_code] | 1 << (int)app.scr_flg[10];
						}
						else
						{
							i = (int)app.scr_flg[byte_code] & ~(1 << (int)app.scr_flg[10]);
						}
					}
					app.scr_flg[byte_code] = (sbyte)i;
					app.chrMakChk = true;
				}
				j = 3;
				break;
			case 234:
				if (chk_mode == 0 && num7 != 0 && num8 == 0)
				{
					byte_code = (int)this.get_byte_code(app, num4 + 1);
					i = (int)this.get_byte_code(app, num4 + 2);
					app.scr_hensu[byte_code] = (short)i;
					app.chrMakChk = true;
				}
				j = 3;
				break;
			case 233:
				if (chk_mode == 0 && num7 != 0 && num8 == 0)
				{
					byte_code = (int)this.get_byte_code(app, num4 + 1);
					i = (int)this.get_byte_code(app, num4 + 2);
					this.item_chk(app, byte_code, i);
				}
				j = 3;
				break;
			// op1 is the mode and the character indices follow until a code of 230 or more. Mode 0
			// clears bit 16, resets the character and redraws the map, and counts for the num
			// rule. Mode 1 sets bits 194, and mode 2 clears them.
			case 232:
			{
				int num14 = (int)this.get_byte_code(app, num4 + 1);
				j = 2;
				while (true)
				{
					byte_code = (int)this.get_byte_code(app, num4 + j);
					if (byte_code >= 230)
					{
						break;
					}
					if (chk_mode == 0 && num7 != 0 && num8 == 0)
					{
						if (num14 == 0)
						{
							app.gchr_flg[byte_code] &= -17;
							this.gchr_Reset(app, byte_code);
							this.chr_idx_search(app, byte_code, app.gchr_x[byte_code], app.gchr_y[byte_code], 1);
							app.map_rewrite_flg = 1;
							num2 = 1;
						}
						else if (num14 == 1)
						{
							app.gchr_flg[byte_code] |= 194;
						}
						else if (num14 == 2)
						{
							app.gchr_flg[byte_code] &= -195;
						}
					}
					j++;
				}
				break;
			}
			// The code is the comparison mode, op1 the variable and op2 the value, 3 bytes in all.
			case 250:
			case 251:
			case 246:
			case 247:
			case 248:
			case 249:
			{
				bool flag = true;
				i = byte_code;
				byte_code = (int)this.get_byte_code(app, num4 + 1);
				int num15 = (int)this.get_byte_code(app, num4 + 2);
				// Before an "==" test on variable 468, the variable is refreshed: 9999 if
				// scr_flg[230 + op2] is set, otherwise chk_event for the current map.
				if (byte_code == 468 && i == 247)
				{
					if (app.scr_flg[230 + num15] == 0)
					{
						app.scr_hensu[468] = (short)this.chk_event(app, 4, (int)app.scr_hensu[460]);
					}
					else
					{
						app.scr_hensu[468] = 9999;
					}
				}
				if (flag && this.chk_hensu(app, byte_code, num15, i) == 0)
				{
					num7 = 0;
				}
				j = 3;
				break;
			}
			case 245:
			case 244:
			case 243:
			case 242:
			case 241:
			case 240:
			{
				i = byte_code;
				byte_code = (int)this.get_byte_code(app, num4 + 1);
				int num15 = (int)this.get_byte_code(app, num4 + 2);
				if (this.chk_flg(app, byte_code, num15, i) == 0)
				{
					num7 = 0;
				}
				j = 3;
				break;
			}
			// op1 indexes item_base_tbl, op2 is the item and op3 the expected result. An optional
			// op4 below 230 is the count (default 1), so the condition is 4 or 5 bytes.
			case 239:
			{
				int num17 = 1;
				int num18 = (int)this.get_byte_code(app, num4 + 1);
				byte_code = (int)this.get_byte_code(app, num4 + 2);
				int num15 = (int)this.get_byte_code(app, num4 + 3);
				j = 4;
				i = (int)this.get_byte_code(app, num4 + 4);
				if (i < 230)
				{
					num17 = i;
					j++;
				}
				if (this.chk_data(app, this.item_base_tbl[num18] + byte_code, num15, num17) == 0)
				{
					num7 = 0;
				}
				break;
			}
			// Passes if scr_hensu[261] (code 237) or scr_hensu[262] (code 238) equals any listed
			// ID. chkChrHit is the 0-based position of the last match, or -1 if none matched.
			case 238:
			case 237:
			{
				if (byte_code == 238)
				{
					num2 = 1;
				}
				int num20 = byte_code - 237;
				j = 1;
				bool flag2 = false;
				app.chkChrHit = -1;
				while (true)
				{
					byte_code = (int)this.get_byte_code(app, num4 + j);
					if (byte_code >= 230)
					{
						break;
					}
					if ((int)app.scr_hensu[261 + num20] == byte_code)
					{
						flag2 = true;
						app.chkChrHit = j - 1;
					}
					j++;
				}
				if (num7 != 0)
				{
					num7 = (flag2 ? 1 : 0);
				}
				break;
			}
			// Each listed flag must equal 0 for code 252. For code 253 it must equal 1, and flags
			// 6–9 must already have bit scr_flg[10] set. Flags 54, 65 and 58 are read from
			// world_flg_ride_map_get instead of scr_flg.
			case 252:
			case 253:
			{
				int num19 = 1;
				if (byte_code == 252)
				{
					num19 = 0;
				}
				i = -1;
				j = 1;
				while (true)
				{
					// Each operand is checked on the pass after it is read, and the last one
					// before the byte that ends the loop, so every operand is checked.
					if (i != -1)
					{
						if (num19 != 0)
						{
							if (i >= 6 && i <= 9)
							{
								num19 = (int)app.scr_flg[i] | 1 << (int)app.scr_flg[10];
							}
							else
							{
								num19 = 1;
							}
						}
						if (i == 54)
						{
							if (this.world_flg_ride_map_get(app, 1) != num19)
							{
								num7 = 0;
							}
						}
						else if (i == 65)
						{
							if (this.world_flg_ride_map_get(app, 3) != num19)
							{
								num7 = 0;
							}
						}
						else if (i == 58)
						{
							if (this.world_flg_ride_map_get(app, 2) != num19)
							{
								num7 = 0;
							}
						}
						else if ((int)app.scr_flg[i] != num19)
						{
							num7 = 0;
						}
					}
					byte_code = (int)this.get_byte_code(app, num4 + j);
					if (byte_code < 230)
					{
						i = (int)this.get_byte_code(app, num4 + j);
						j++;
					}
					if (byte_code >= 230)
					{
						break;
					}
				}
				break;
			}
			// An unknown code sets the step to 0. The scan then stops and returns 0, not -1.
			default:
				j = 0;
				break;
			}
			num4 += j;
			if (j == 0)
			{
				break;
			}
		}
		return 0;
	}

    /// <summary>
    /// Scans one byte at a time for the low byte of chk_dat and returns its index. The 255-then-252
    /// terminator is tested first and gives -1.
    /// </summary>
    private int chk_scr_dat(gameSystem.GameLib app, int start_idx, int chk_dat)
	{
		byte b = (byte)chk_dat;
		while (true)
		{
			int scr_code;
			if ((scr_code = this.get_scr_code(app, start_idx, 0)) == 255 && (app.scr_data[start_idx + 1] & 0xFF) == 252)
			{
				break;
			}
			if (scr_code == (int)b)
			{
				return start_idx;
			}
			start_idx++;
		}
		return -1;
	}

    /// <summary>
    /// Finds a label: byte 92, decimal digits, then a 0 byte. It matches chknum or the wildcard
    /// 9999. Example: 92 '1' '2' 0 at index 100 with chknum 12 returns 104 and sets scr_now_chk_msg
    /// to 12.
    /// </summary>
    private int chk_scr_msg(gameSystem.GameLib app, int start, int chknum)
	{
		int num = -1;
		app.scr_now_chk_msg = -1;
		if (start < 0)
		{
			start &= 65535;
		}
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder("");
		do
		{
			start = this.chk_scr_dat(app, start, 92);
			if (start >= 0)
			{
				int num2 = 1;
				bool flag = false;
				int num3;
				do
				{
					num3 = (int)this.get_scr_code(app, start + num2, 0);
					if (num3 >= 48 && num3 <= 57)
					{
						stringBuilder.Append((char)num3);
						num2++;
					}
					else
					{
						flag = true;
					}
				}
				while (!flag);
				// Digits not followed by 0 are ignored. An empty digit string makes int.Parse
				// throw and counts as 0.
				if (num3 == 0)
				{
					int num4;
					try
					{
						num4 = int.Parse(stringBuilder.ToString());
					}
					catch (System.Exception)
					{
						num4 = 0;
					}
					if (num4 == chknum || num4 == 9999)
					{
						num = start + num2 + 1;
						app.scr_now_chk_msg = num4;
					}
				}
				stringBuilder.Length = 0;
				start++;
			}
		}
		while (num == -1 && start >= 0);
		return num;
	}

    /// <summary>
    /// A state machine over the bytes: it skips to '(' or ',', reads a name up to '=', then a value
    /// up to ',' or ')' using str_num_get, and after ')' it looks for 92 or '('. It returns 0 when
    /// another pair follows and 1 when a 92 ends the list. str_num_idx marks where the next call
    /// resumes.
    /// </summary>
    private int cmd_dat_get(gameSystem.GameLib app, sbyte[] str, int idx, int mode = 0)
	{
		int num = 1;
		string text = "";
		int num2;
		app.str_num_idx = (num2 = idx);
		app.str_end_cod = '\0';
		int num3 = 0;
		while (num3 < 4)
		{
			sbyte b = str[idx];
			switch (num3)
			{
			case 0:
				if (b == 40 || b == 44)
				{
					num2 = idx;
					num3 = 1;
				}
				num2++;
				break;
			case 1:
				if (b == 61)
				{
					app.get_cmd = this.sjis_to_unicode(str, num2, idx - num2);
					num2 = idx + 1;
					num3 = 2;
				}
				else if (mode == 1 && (b == 44 || b == 41))
				{
					app.get_cmd = "";
					if ((int)b == 44 || (int)b == 41)
					{
						// The span includes the delimiter so that str_num_get finds its ",)"
						// terminator.
						text = this.sjis_to_unicode(str, num2, idx - num2 + 1);
						app.get_dat = this.str_num_get(app, text, 0, ",)", 0);
						if ((int)b == 44)
						{
							app.str_num_idx = idx;
							num = 0;
							num3 = 4;
						}
						else
						{
							num3 = 3;
						}
					}
				}
				break;
			case 2:
				if ((int)b == 44 || (int)b == 41)
				{
					text = this.sjis_to_unicode(str, num2, idx - num2 + 1);
					app.get_dat = this.str_num_get(app, text, 0, ",)", 0);
					if ((int)b == 44)
					{
						app.str_num_idx = idx;
						num = 0;
						num3 = 4;
					}
					else
					{
						num3 = 3;
					}
				}
				break;
			case 3:
				if ((int)b == 92)
				{
					app.str_num_idx = idx;
					num3 = 4;
				}
				else if ((int)b == 40)
				{
					app.str_num_idx = idx;
					num3 = 4;
					num = 0;
				}
				break;
			}
			idx++;
		}
		return num;
	}

    /// <summary>
    /// Reads the command list starting one byte past scr_msg_idx and applies each pair to the
    /// battle settings until cmd_dat_get returns 1. "W" moves on to a new wait slot, and the "D",
    /// "C" and "L" that follow fill that slot, so their order matters.
    /// </summary>
    private void msg_game_set(gameSystem.GameLib app)
	{
		int num = 0;
		this.btl_wait_jyoken_reset(app);
		app.scr_msg_idx++;
		app.scr_hensu[437] = 2;
		while (num == 0)
		{
			num = this.cmd_dat_get(app, app.scr_data, (int)app.scr_msg_idx, 0);
			if (app.get_cmd == "G")
			{
				app.scr_hensu[438] = (short)app.get_dat;
			}
			else if (app.get_cmd == "P")
			{
				app.scr_hensu[478] = (short)app.get_dat;
			}
			else if (app.get_cmd == "F")
			{
				app.scr_btl_field = (short)app.get_dat;
			}
			else if (app.get_cmd == "W")
			{
				app.scr_btl_wait_idx++;
				app.scr_btl_wait[(int)app.scr_btl_wait_idx] = (short)app.get_dat;
			}
			else if (app.get_cmd == "D")
			{
				app.scr_btl_wait_dat[(int)app.scr_btl_wait_idx] = app.get_dat;
			}
			else if (app.get_cmd == "C")
			{
				app.scr_btl_wait_chr[(int)app.scr_btl_wait_idx] = (short)this.btl_chr_idx_get(app, app.get_dat);
			}
			else if (app.get_cmd == "L")
			{
				app.scr_btl_wait_label[(int)app.scr_btl_wait_idx] = app.get_dat;
			}
			else if (app.get_cmd != "I")
			{
				if (app.get_cmd == "K" || app.get_cmd == "TOP" || app.get_cmd == "NXT")
				{
					// A character in 210–223 is placed in queue slot 0, or 1 for "NXT", and one
					// slot later when btl_pha is 5.
					if (app.get_dat >= 210 && app.get_dat <= 223)
					{
						int num2 = this.btl_chr_idx_get(app, app.get_dat);
						int num3 = 0;
						if (app.get_cmd == "NXT")
						{
							num3 = 1;
						}
						if (app.btl_pha == 5)
						{
							num3++;
						}
						app.btl_que_chr_pos_ini[num3] = num2;
						this.btl_que_chr_pos_set(app, num2, num3);
					}
				}
				else if (app.get_cmd != "KS")
				{
					if (app.get_cmd == "COM")
					{
						switch (app.get_dat)
						{
						case 4:
							app.btl_tut_flg = 1;
							app.scr_btl_sakusen_lock = 1;
							break;
						case 2:
							app.scr_btl_sakusen_lock = 1;
							break;
						case 9:
							app.btl_tut_flg = 0;
							app.scr_btl_sakusen_lock = 0;
							break;
						case 3:
							app.scr_btl_sakusen_lock = 0;
							break;
						case 5:
						case 6:
							app.btl_last_flg = (short)app.get_dat;
							break;
						case 7:
							app.que_irekae_lock = 1;
							break;
						}
					}
					else if (app.get_cmd == "US")
					{
						app.btl_skl_use_select = (short)app.get_dat;
					}
					else if (app.get_cmd == "ND")
					{
						int num4 = this.btl_chr_idx_get(app, app.get_dat);
						app.btl_chr_no_death |= 1 << num4;
					}
					else if (app.get_cmd == "OD")
					{
						int num5 = this.btl_chr_idx_get(app, app.get_dat);
						app.btl_chr_one_death |= 1 << num5;
					}
					else if (app.get_cmd == "EC")
					{
						int num4 = this.btl_chr_idx_get(app, app.get_dat);
						app.btl_end_chr = num4;
					}
					else if (app.get_cmd == "TGT")
					{
						int num4 = this.btl_chr_idx_get(app, app.get_dat);
						app.btl_eve_target = (short)num4;
					}
					else if (app.get_cmd == "SC")
					{
						int num4 = this.btl_chr_idx_get(app, app.get_dat);
						app.btl_menu_sel_chr |= 1 << num4;
					}
					else if (app.get_cmd != "EX")
					{
						if (app.get_cmd == "TK0US")
						{
							app.toki_btl_skl_use_select[0] = (short)app.get_dat;
						}
						else if (app.get_cmd == "TK1US")
						{
							app.toki_btl_skl_use_select[1] = (short)app.get_dat;
						}
					}
				}
			}
			app.scr_msg_idx = (short)app.str_num_idx;
		}
		// When the byte after the list is 75, it is stepped over. When it is 69, the position is
		// kept in scr_msg_idx_mem and the index is set to -1; msg_jmp_chk restores it.
		int num6 = (int)app.scr_data[(int)(app.scr_msg_idx + 1)] & 255;
		if (num6 != 75)
		{
			if (num6 == 69)
			{
				app.scr_msg_idx_mem = app.scr_msg_idx;
				app.scr_msg_idx = -1;
			}
		}
		else
		{
			app.scr_msg_idx += 2;
		}
		if (app.scr_hensu[438] != 5)
		{
			app.name_win_cod = 999;
		}
		this.bup_set(app, 0, 3);
		app.sftKeyChg = 0;
		app.sftKeyChg2 = 0;
	}

    /// <summary>
    /// A pending choice of 0 or 1 that has a positive label copies its branch's target into
    /// msg_jmp_*. The flag becomes 3 for a direct address and 1 for a label search. Flag 4 pops the
    /// gosub stack and flag 5 pushes onto it. A jump on the current map is resolved in place; any
    /// other map is requested through the worp fields.
    /// </summary>
    private void msg_jmp_chk(gameSystem.GameLib app)
	{
		int num = 0;
		if (app.msg_if_jyoken != -1)
		{
			if (app.msg_if_jyoken >= 0 && app.msg_if_jyoken <= 1 && app.msg_if_jyoken < app.msg_if_jmp_cnt && app.msg_if_jmp_lavel[app.msg_if_jyoken] > 0)
			{
				if (app.msg_if_jmp_lavel_adr[app.msg_if_jyoken] != 0)
				{
					app.msg_jmp_flg = 3;
				}
				else
				{
					app.msg_jmp_flg = 1;
				}
				app.msg_jmp_lavel = app.msg_if_jmp_lavel[app.msg_if_jyoken];
				app.msg_jmp_map = app.msg_if_jmp_map[app.msg_if_jyoken];
				app.msg_jmp_x = app.msg_if_jmp_x[app.msg_if_jyoken];
				app.msg_jmp_y = app.msg_if_jmp_y[app.msg_if_jyoken];
				app.msg_jmp_muki = app.msg_if_jmp_muki[app.msg_if_jyoken];
			}
			app.msg_if_jyoken = -1;
			app.uin_sindo = (app.sel_idx = app.uin_cnt = (app.uin_cnt_max = 0));
		}
		if (app.msg_jmp_flg == 4)
		{
			// If the stack is empty, the index is left as it is.
			if (app.wk_scr_gosub_cnt >= 0)
			{
				app.scr_msg_idx = (short)app.wk_scr_gosub[app.wk_scr_gosub_cnt];
				app.wk_scr_gosub_cnt--;
			}
			app.msg_jmp_flg = 0;
			num = 1;
		}
		else if (app.msg_jmp_flg == 5)
		{
			app.wk_scr_gosub_cnt++;
			app.wk_scr_gosub[app.wk_scr_gosub_cnt] = app.scr_msg_idx;
			app.msg_jmp_map = app.scr_hensu[460];
			app.msg_jmp_x = -1;
			app.msg_jmp_flg = 1;
			num = 1;
		}
		if (app.msg_jmp_flg != 0)
		{
			if (num == 0 && app.msg_jmp_flg != 3)
			{
				// Labels 10000–10169 also record the map event; for example, 10005 gives event 5.
				int num2 = app.msg_jmp_lavel - 10000;
				if (num2 >= 0 && num2 < 170)
				{
					this.flg_eve_sys_set(app, app.scr_hensu[436]);
					app.map_msg_eve = (app.scr_hensu[436] = (short)num2);
				}
				app.scr_hensu[454] = (short)app.msg_jmp_lavel;
			}
			if (app.msg_jmp_map == app.scr_hensu[460])
			{
				if (app.scr_msg_idx == -1)
				{
					app.scr_msg_idx = app.scr_msg_idx_mem;
				}
				if (app.msg_jmp_flg == 3)
				{
					app.scr_msg_idx = app.msg_jmp_lavel;
				}
				else if (app.msg_jmp_flg == 2)
				{
					app.scr_msg_idx = this.chk_scr_msg(app, (int)app.scr_hensu[467], app.msg_jmp_lavel);
				}
				else
				{
					// The label is searched from the current position, then from scr_hensu[467],
					// then from scr_hensu[5800].
					app.scr_msg_idx = this.chk_scr_msg(app, (int)app.scr_msg_idx, app.msg_jmp_lavel);
					if (app.scr_msg_idx == -1)
					{
						app.scr_msg_idx = this.chk_scr_msg(app, (int)app.scr_hensu[467], app.msg_jmp_lavel);
					}
					if (app.scr_msg_idx == -1)
					{
						app.scr_msg_idx = this.chk_scr_msg(app, (int)app.scr_hensu[5800], app.msg_jmp_lavel);
					}
				}
				if (app.msg_jmp_x >= 0)
				{
					// The jump x and y are in tiles and become pixel units when multiplied by 60.
					this.chara_worp(app, (short)(app.msg_jmp_x * 60), (short)(app.msg_jmp_y * 60), (sbyte)app.msg_jmp_muki);
					app.msg_jmp_x = -1;
				}
				app.scr_hensu[454] = 9999;
			}
			else
			{
				app.scr_hensu[257] = 6;
				app.worpPosX = app.msg_jmp_x * 60;
				app.worpPosY = app.msg_jmp_y * 60;
				app.worpMuki = (sbyte)app.msg_jmp_muki;
				app.worpMap = app.msg_jmp_map;
				app.worpFlg = 2;
				app.mes_worp_flg = 1;
			}
			app.msg_jmp_flg = 0;
			app.uin_sindo = (app.sel_idx = app.uin_cnt = (app.uin_cnt_max = 0));
		}
	}
}
