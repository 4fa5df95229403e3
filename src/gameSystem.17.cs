/*
 * Runs script-driven world upkeep on the shared GameLib state: it sets random flag and variable
 * values, routes sound requests, parses numbers from script text, draws message text, builds and
 * removes map characters, warps and treasure boxes from byte code, starts events, and steps
 * scripted character movement. Every method reads and writes the arrays in app (scr_hensu,
 * scr_flg, gchr_*, worp_*). char_make_ctrl fixes eveChrCnt before it calls the warp, monster,
 * object and treasure-box builders. The parsers return their end position and terminator through
 * app.str_num_idx and app.str_end_cod. chr_mov_ctrl and chr_mov_code_get take turns through
 * app.chr_mov_flg: 0 is idle, 2 reads the next command and 1 is a move in progress.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem
{
	/// <summary>
	/// Filled by tbox_chr_make with entry 3 of each treasure-box record it builds, in build order;
	/// itemNumTbxTblMax holds how many entries are valid.
	/// </summary>
	private int[] itemNumTbxTbl;







	/// <summary>
	/// Both branches give 30, so the result is 30 whatever scr_hensu[479] holds.
	/// </summary>
	private int getItemIconSize()
	{
		gameSystem.GameLib lib = gameLibWork;
		int result = 0;
		if (lib.scr_hensu[479] == 0)
		{
			result = 30;
		}
		else
		{
			result = 30;
		}
		return result;
	}

	/// <summary>
	/// When tairetu_num_get reports one member, finds the first of the six slots
	/// scr_hensu[1211..1216] that is not -1, clears it, and writes its value into slot 1211. A lone
	/// value already in 1211 is cleared and then written back, so it stays the same.
	/// </summary>
	private void tairetu_tandoku_chk(gameSystem.GameLib app)
	{
		if (tairetu_num_get(app) == 1)
		{
			for (int i = 0; i < 6; i++)
			{
				if (app.scr_hensu[1211 + i] != -1)
				{
					int num = (int)app.scr_hensu[1211 + i];
					app.scr_hensu[1211 + i] = -1;
					app.scr_hensu[1211] = (short)num;
					break;
				}
			}
		}
	}

	private void tairetu_koritu_chk(gameSystem.GameLib app)
	{
		hen_player_reset(app);
	}

	/// <summary>
	/// typ 0 targets scr_flg (index below 7000, stored as sbyte); any other typ targets scr_hensu
	/// (index below 6000, stored as short). An index out of range changes nothing. The new value is
	/// srnd % rmax, drawn again while it equals rnot, and rnot -2 means the current value. Example:
	/// rmax 3, rnot -2 and a current value of 1 give 0 or 2.
	/// </summary>
	private void flg_hen_rnd_set(gameSystem.GameLib app, int typ, int ridx, int rmax, int rnot)
	{
		int num = 0;
		if (typ == 0)
		{
			if (ridx < 0 || ridx >= 7000)
			{
				num = 1;
			}
		}
		else if (ridx < 0 || ridx >= 6000)
		{
			num = 1;
		}
		if (num == 0)
		{
			if (rmax <= 0)
			{
				rmax = 1;
			}
			// With a single outcome (0) the default exclusion of 0, or of a current value of 0,
			// would reroll forever, so the exclusion is dropped.
			if (rmax == 1 && (rnot == 0 || rnot == -2))
			{
				rnot = -1;
			}
			if (rnot == -2)
			{
				if (typ == 0)
				{
					// Masking to a byte turns a stored -1 into 255, which a small rmax can never
					// produce, so such a value excludes nothing.
					rnot = ((int)app.scr_flg[ridx] & 255);
				}
				else
				{
					rnot = ((int)app.scr_hensu[ridx] & 65535);
				}
			}
			int num2;
			do
			{
				num2 = this.srnd(app) % rmax;
			}
			while (num2 == rnot);
			if (typ == 0)
			{
				app.scr_flg[ridx] = (sbyte)num2;
			}
			else
			{
				app.scr_hensu[ridx] = (short)num2;
			}
		}
	}

	/// <summary>
	/// Track 0 is background music. 99 saves shared_data.bgm_no into bk_bgm and stops playback, 98
	/// requests the saved number again, and any other number is requested directly. Track 1 passes
	/// 1 to snd_req_sub and every other track passes 3.
	/// </summary>
	private void scr_snd_req(gameSystem.GameLib app, int track, int num)
	{
		if (track == 0)
		{
			if (num == 99)
			{
				app.bk_bgm = this.shared_data.bgm_no;
				this.bgm_stop(app);
				return;
			}
			if (num == 98)
			{
				this.bgm_req(app, app.bk_bgm);
				return;
			}
			this.bgm_req(app, num);
			return;
		}
		else
		{
			if (track == 1)
			{
				this.snd_req_sub(app, num, 1);
				return;
			}
			this.snd_req_sub(app, num, 3);
			return;
		}
	}

	/// <summary>
	/// After variable 450 is written, a nonzero scr_hensu[419] replaces 450 with srnd %
	/// scr_hensu[419] and resets 419, so the range applies to one write only.
	/// </summary>
	private void hen_calc_chk(gameSystem.GameLib app, int idx)
	{
		if (idx == 450 && app.scr_hensu[419] != 0)
		{
			app.scr_hensu[450] = (short)(this.srnd(app) % (int)app.scr_hensu[419]);
			app.scr_hensu[419] = 0;
		}
	}

	/// <summary>
	/// Parses "name=v1,v2,...t" from idx. The text before '=' goes to msg_cmd_str, and a second '='
	/// stops parsing. Each value ends at a character from end, is read as hex after "0x" or by
	/// int.Parse (0 on failure), and is appended to msg_num. Parsing goes on only after ','.
	/// Example: "abc=3,0x1F;" with end ",;" gives "abc", msg_num {3, 31}, str_end_cod ';' and
	/// str_num_idx 11.
	/// </summary>
	private void msg_cmd_get(gameSystem.GameLib app, string str, int idx, string end)
	{
		int num = idx;
		app.str_end_cod = '\0';
		app.msg_num_cnt = 0;
		char c2 = '\0';
		int length = str.Length;
		for (; idx < length; idx++)
		{
			char c3 = str[idx];
			if (c3 == '=')
			{
				// c2 marks that the name was already taken.
				if (c2 != '\0')
				{
					return;
				}
				app.msg_cmd_str = str.Substring(num, idx - num);
				num = idx + 1;
				c2 = '\u0001';
			}
			int length2 = end.Length;
			for (int i = 0; i < length2; i++)
			{
				if (c3 == end[i])
				{
					int c;
					// The 'x' of the prefix falls through every digit range and adds a zero digit,
					// so the leading "0x" leaves the value unchanged.
					if (str.Substring(num, 2) == "0x")
					{
						c = 0;
						for (int j = num; j < idx; j++)
						{
							char c4 = str[j];
							int num3 = 0;
							if (c4 >= '0' && c4 <= '9')
							{
								num3 = (int)(c4 - '0');
							}
							else if (c4 >= 'A' && c4 <= 'F')
							{
								num3 = (int)(c4 - 'A' + '\n');
							}
							else if (c4 >= 'a' && c4 <= 'f')
							{
								num3 = (int)(c4 - 'a' + '\n');
							}
							c *= 16;
							c += num3;
						}
					}
					else
					{
						try
						{
							c = int.Parse(str.Substring(num, idx - num));
						}
						catch (Exception)
						{
							c = 0;
						}
					}
					app.str_num_idx = idx + 1;
					app.str_end_cod = c3;
					app.msg_num[app.msg_num_cnt] = c;
					app.msg_num_cnt++;
					if (c3 != ',')
					{
						return;
					}
					num = idx + 1;
				}
			}
		}
	}

	/// <summary>
	/// Reads one number from idx, up to a character from end, skipping a leading '+'. A leading
	/// apostrophe or "0x" selects base 16 in str_num_car. A '.' splits off a fraction: the integer
	/// part is returned, str_num_dec holds the fraction digits as an integer, and str_num_car
	/// becomes the base raised to their count. Example: "12.34;" returns 12 with str_num_dec 34 and
	/// str_num_car 100. With no terminator, or when int.Parse fails, def_ret is returned.
	/// </summary>
	private int str_num_get(gameSystem.GameLib app, string str, int idx, string end, int def_ret = 0)
	{
		string text = "";
		int length = str.Length;
		int length2 = end.Length;
		if (idx < length && str[idx] == '+')
		{
			idx++;
		}
		// num is taken before the apostrophe is skipped, so the apostrophe is scanned as a zero
		// digit and does not change the hex value.
		int num = idx;
		app.str_end_cod = '\0';
		int num2 = 0;
		app.str_num_dec = 0;
		app.str_num_car = 10;
		if (idx < length && str[idx] == '\'')
		{
			app.str_num_car = 16;
			idx++;
		}
		text = str;
		while (idx < length)
		{
			char c = text[idx];
			for (int i = 0; i < length2; i++)
			{
				if (c == end[i] || c == '.')
				{
					int num3;
					if (str.Substring(num, 2) == "0x" || app.str_num_car == 16)
					{
						app.str_num_car = 16;
						num3 = 0;
						for (int j = num; j < idx; j++)
						{
							char c2 = text[j];
							int num4 = 0;
							if (c2 >= '0' && c2 <= '9')
							{
								num4 = (int)(c2 - '0');
							}
							else if (c2 >= 'A' && c2 <= 'F')
							{
								num4 = (int)(c2 - 'A' + '\n');
							}
							else if (c2 >= 'a' && c2 <= 'f')
							{
								num4 = (int)(c2 - 'a' + '\n');
							}
							num3 *= 16;
							num3 += num4;
						}
					}
					else
					{
						try
						{
							num3 = int.Parse(str.Substring(num, idx - num));
						}
						catch (Exception)
						{
							num3 = def_ret;
						}
					}
					// The integer part is kept in num2 and scanning restarts after the dot, so the
					// next terminator parses only the fraction digits.
					if (c == '.')
					{
						num2 = num3;
						num = idx + 1;
						app.str_num_dec = 1;
						break;
					}
					else
					{
						if (app.str_num_dec != 0)
						{
							app.str_num_dec = num3;
							num3 = num2;
							num2 = app.str_num_car;
							// Starting from the base, multiplies once more for each fraction digit
							// after the first, giving base^digits.
							for (int j = num + 1; j < idx; j++)
							{
								num2 *= app.str_num_car;
							}
							app.str_num_car = num2;
						}
						app.str_num_idx = idx + 1;
						app.str_end_cod = c;
						return num3;
					}
				}
			}
			idx++;
		}
		return def_ret;
	}

	/// <summary>
	/// Draws nothing while scr_msg_wait is 4 or 8. In normal message display, str is appended to
	/// the kept message line only once scr_keep_msg_line has reached that line's stored length, and
	/// the count always grows by str.Length. Color indexes 1 to 9 add option bit 8. Each bold style
	/// from 2 to 6 calls setHutiColor with 0 and draws with option 4. Other nonzero bold values use
	/// 2 or 3. cen adds bit 1.
	/// </summary>
	private void code_string_draw(gameSystem.GameLib app, string str, int x, int y, int col, int cen, int bold)
	{
		int num = 4;
		int num2 = 0;
		if (app.scr_msg_wait == 4 || app.scr_msg_wait == 8)
		{
			return;
		}
		if (app.gamPha != 34 && app.mnuFlg == 0 && app.scr_msg_shop_msg_flg == 0 && app.scr_msg_wait != 2 && (int)app.scr_keep_msg_idx2 < app.now_scr_msg.Length)
		{
			if ((int)app.scr_keep_msg_line[(int)app.scr_keep_msg_idx2] >= app.now_scr_msg[(int)app.scr_keep_msg_idx2].Length)
			{
				app.now_scr_msg[(int)app.scr_keep_msg_idx2] += str;
			}
			app.scr_keep_msg_line[(int)app.scr_keep_msg_idx2] += str.Length;
		}
		if (app.scr_voice_req_flg != 0 && col == 0)
		{
			col = 15;
		}
		if (app.scr_msg_wait == 2 && col == 0)
		{
			this.__setColor(app, 16777215);
		}
		else
		{
			// An index outside col_tbl throws, and the catch then uses entry 0.
			try
			{
				this.__setColor(app, this.col_tbl[col]);
				if (col != 0 && col < 10)
				{
					num2 |= 8;
				}
			}
			catch (Exception)
			{
				this.__setColor(app, this.col_tbl[0]);
			}
		}
		// Applies the cursor offset after the color choice, so every style is shifted alike.
		x += app.cur_ofs_x;
		if (bold != 0)
		{
			if (bold == 2 || bold == 3 || bold == 4 || bold == 5 || bold == 6)
			{
				if (bold == 2)
				{
					if (app.quest_gray_flg)
					{
						this.__setColor(app, 8947848);
					}
					else
					{
						this.__setColor(app, 16776960);
					}
					this.setHutiColor(app, 0);
					num = 4;
				}
				else if (bold == 5)
				{
					this.__setColor(app, 16776960);
				}
				if (bold == 3)
				{
					this.setHutiColor(app, 0);
				}
				else if (bold == 4 || bold == 5 || bold == 6)
				{
					this.setHutiColor(app, 0);
				}
				if (cen != 0)
				{
					this.drawString_sub(app, str, x, y, num | 1);
					return;
				}
				this.drawString_sub(app, str, x, y, num);
				return;
			}
			else
			{
				if (cen != 0)
				{
					this.drawString_sub(app, str, x, y, 3);
					return;
				}
				this.drawString_sub(app, str, x, y, 2);
			}
		}
		else
		{
			if (app.quest_gray_flg)
			{
				this.__setColor(app, 8947848);
			}
			if (cen != 0)
			{
				this.drawString_sub(app, str, x, y, num2 | 1);
				return;
			}
			this.drawString_sub(app, str, x, y, num2);
		}
	}

	/// <summary>
	/// eveChrCnt is makFlgCnt plus the number of treasure boxes already built, so box slots after
	/// the script slots stay inside the loop. An active slot (bit 1) whose byte-code index is 0 is
	/// removed, but only within the makFlgCnt range. An inactive slot with an index is built by
	/// gchr_Chara from bytes 1 to 15 at that index. The warp, monster and object builders then run.
	/// Boxes are built only while the static gchr_tbox_flg is 0.
	/// </summary>
	private void char_make_ctrl(gameSystem.GameLib app)
	{
		app.eveChrCnt = (short)(app.makFlgCnt + this.itemNumTbxTblMax);
		for (int i = 0; i < (int)app.eveChrCnt; i++)
		{
			int num = app.makFlgIdx[i];
			short num2 = (short)i;
			if ((app.gchr_flg[(int)num2] & 1) != 0)
			{
				if (num == 0 && i < app.makFlgCnt)
				{
					app.gchr_flg[(int)num2] = 0;
					// Clears the collision cells at the previous position before the slot can be
					// reused.
					this.set_hit_atr(app, app.gchr_old_x[(int)num2], app.gchr_old_y[(int)num2], app.gchr_atr_size_x[(int)num2], app.gchr_atr_size_y[(int)num2], false);
					app.map_rewrite_flg = 1;
					if (app.gchr_char_type[(int)num2] == 12)
					{
						this.mini_map_point_set(app, app.gchr_x[(int)num2], app.gchr_y[(int)num2], app.gchr_atr_size_x[(int)num2], app.gchr_atr_size_y[(int)num2], 1);
					}
					if (app.gchr_move_type[(int)num2] == 5)
					{
						this.kotei_flo_free(app, num2);
					}
				}
			}
			else if (num != 0)
			{
				// Byte 3 packs two 4-bit values, high nibble first. For example 0x31 gives 3 and
				// 1.
				sbyte by_idx = (sbyte)this.get_byte_code(app, num + 3);
				this.gchr_Chara(app, i, (short)this.get_byte_code(app, num + 4), (short)this.get_byte_code(app, num + 5), (sbyte)this.get_byte_code(app, num + 1), (sbyte)this.get_byte_code(app, num + 2), (sbyte)(by_idx >> 4 & 15), (sbyte)(by_idx & 15), (short)this.get_byte_code(app, num + 6), (short)this.get_byte_code(app, num + 7), (short)this.get_byte_code(app, num + 8), (short)this.get_byte_code(app, num + 9), (short)this.get_byte_code(app, num + 10), (sbyte)this.get_byte_code(app, num + 11), (sbyte)this.get_byte_code(app, num + 12), (sbyte)this.get_byte_code(app, num + 14), (short)this.get_byte_code(app, num + 13), (sbyte)this.get_byte_code(app, num + 15));
			}
		}
		app.con_mst_flg = 0;
		if (app.eveChrCnt > 0)
		{
			this.worp_make_ctrl(app);
			this.sub_mst_make_ctrl(app);
			this.sub_obj_make_ctrl(app);
			if (gameSystem.gchr_tbox_flg == 0)
			{
				gameSystem.gchr_tbox_flg = 1;
				this.tbox_chr_make(app);
			}
		}
	}

	/// <summary>
	/// Walks tbox_data in 14-entry records until a -1 first entry or the end of the array. Each
	/// record whose first entry equals scr_hensu[460] becomes a character with image 62 in the next
	/// eveChrCnt slot and is given num5, its record index over all records. Scr_event_go_chk
	/// multiplies gchr_para1 by 14 to read a record back. When a picture-change entry exists,
	/// tbox_open_chk chooses the open or the closed picture.
	/// </summary>
	private void tbox_chr_make(gameSystem.GameLib app)
	{
		int num = 0;
		int num2 = (int)app.scr_hensu[460];
		int i = 0;
		int num5 = 0;
		while (i < this.tbox_data.Length && this.tbox_data[i] != -1)
		{
			int num6 = (int)this.tbox_data[i];
			int x = (int)this.tbox_data[i + 1];
			int y = (int)this.tbox_data[i + 2];
			int num7 = (int)this.tbox_data[i + 3];
			int item_num = (int)this.tbox_data[i + 5];
			if (num2 == num6)
			{
				int eveChrCnt = (int)app.eveChrCnt;
				this.gchr_Chara(app, (int)app.eveChrCnt, (short)x, (short)y, 62, 3, 8, 1, (short)num5, 0, (short)item_num, 0, 0, 0, 0, 0, 0, 0);
				this.itemNumTbxTbl[num] = num7;
				gameSystem.ItemTbxPicChangeTbl classItemTbxPicChangeTbl = this.getClassItemTbxPicChangeTbl(app, num, -1);
				// itemNumTbxTblMax must track num here, because char_make_ctrl adds it to
				// eveChrCnt on later calls.
				num++;
				this.itemNumTbxTblMax = num;
				if (classItemTbxPicChangeTbl != null)
				{
					if (this.tbox_open_chk(app, (int)app.scr_hensu[460], num - 1) != 0)
					{
						app.gchr_image_num[eveChrCnt] = (short)classItemTbxPicChangeTbl.picOp;
					}
					else
					{
						app.gchr_image_num[eveChrCnt] = (short)classItemTbxPicChangeTbl.picCl;
					}
				}
				app.eveChrCnt += 1;
			}
			num5++;
			i += 14;
		}
	}

	/// <summary>
	/// The first makWorpCnt slots come from byte code, and a slot is removed when its index turns
	/// 0. A size byte above 50 means size minus 50 cells plus a half-cell shift. For example, 52
	/// gives 120 pixels and x + 30. Destination offsets are floored to multiples of 15 and clamped
	/// at 0. Warps defined by the map are appended once, marked 8. worp_chr_cnt always grows by
	/// map_worp_cnt, including calls where they were built earlier.
	/// </summary>
	private void worp_make_ctrl(gameSystem.GameLib app)
	{
		app.worp_chr_cnt = app.makWorpCnt;
		for (int i = 0; i < app.worp_chr_cnt; i++)
		{
			int num = app.makWorpIdx[i];
			if (app.worp_flg[i] != 0)
			{
				if (num == 0)
				{
					app.worp_flg[i] = 0;
					this.mini_map_point_set(app, app.worp_x[i], app.worp_y[i], app.worp_atr_size_x[i], app.worp_atr_size_y[i], 1);
					if (app.worp_image_num[i] != 0)
					{
						app.map_rewrite_flg = 1;
					}
				}
			}
			else if (num != 0)
			{
				int num2 = this.get_byte_code(app, num + 4);
				int num3 = this.get_byte_code(app, num + 5);
				app.worp_flg[i] = 1;
				app.worp_x[i] = (short)(num2 * 60);
				app.worp_y[i] = (short)(num3 * 60);
				app.worp_image_num[i] = (sbyte)this.get_byte_code(app, num + 1);
				app.worp_muki[i] = (sbyte)this.get_byte_code(app, num + 2);
				app.worp_height[i] = (sbyte)((int)app.map_dat_height[num2][num3] & 15);
				if (this.get_byte_code(app, num + 6) > 50)
				{
					app.worp_atr_size_x[i] = (short)((this.get_byte_code(app, num + 6) - 50) * 60);
					app.worp_x[i] += 30;
				}
				else
				{
					app.worp_atr_size_x[i] = (short)(this.get_byte_code(app, num + 6) * 60);
				}
				if (this.get_byte_code(app, num + 7) > 50)
				{
					app.worp_atr_size_y[i] = (short)((this.get_byte_code(app, num + 7) - 50) * 60);
					app.worp_y[i] += 30;
				}
				else
				{
					app.worp_atr_size_y[i] = (short)(this.get_byte_code(app, num + 7) * 60);
				}
				int num4 = this.get_byte_code(app, num + 12) / 15 * 15;
				int num5 = this.get_byte_code(app, num + 13) / 15 * 15;
				if (num4 < 0)
				{
					num4 = 0;
				}
				if (num5 < 0)
				{
					num5 = 0;
				}
				app.worp_para[i][0] = this.get_byte_code(app, num + 8) * 60 + num4;
				app.worp_para[i][1] = this.get_byte_code(app, num + 9) * 60 + num5;
				app.worp_para[i][2] = (sbyte)this.get_byte_code(app, num + 10);
				app.worp_para[i][3] = (sbyte)this.get_byte_code(app, num + 11);
				// A fourth parameter of -49 limits the warp to three parameters.
				if (app.worp_para[i][3] == -49)
				{
					app.worp_para_cnt[i] = 3;
				}
				else
				{
					app.worp_para_cnt[i] = 4;
				}
				app.worp_map_name[i] = (sbyte)this.get_byte_code(app, num + 14);
				app.worp_bit_num[i] = (sbyte)this.get_byte_code(app, num + 15);
				if (app.worp_bit_num[i] != 0)
				{
					this.mini_map_point_set(app, app.worp_x[i], app.worp_y[i], app.worp_atr_size_x[i], app.worp_atr_size_y[i], 2);
				}
				app.worp_target_atr_size_x[i] = 60;
				app.worp_target_atr_size_y[i] = 60;
			}
		}
		if (app.map_worp_make_flg == 0)
		{
			int num = app.worp_chr_cnt;
			for (int i = 0; i < (int)app.map_worp_cnt; i++)
			{
				app.worp_flg[num] = 8;
				app.worp_x[num] = (short)((app.map_worp[i][0] & 255) * (int)app.map_cel_size);
				app.worp_y[num] = (short)((app.map_worp[i][1] & 255) * (int)app.map_cel_size);
				app.worp_image_num[num] = 0;
				app.worp_muki[num] = app.map_worp[i][2];
				app.worp_height[num] = app.map_worp[i][5];
				app.worp_atr_size_x[num] = (short)(app.map_worp[i][3] * 60);
				app.worp_atr_size_y[num] = (short)(app.map_worp[i][4] * 60);
				// Centres the arrival point on a target area (size-1)*60/2 pixels across. For
				// example, a 3-cell target gives 60, and a 1-cell target gives 0.
				int num6 = ((int)app.map_worp[i][9] - 1) * 60 / 2;
				int num7 = ((int)app.map_worp[i][10] - 1) * 60 / 2;
				if (num6 < 0)
				{
					num6 = 0;
				}
				if (num7 < 0)
				{
					num7 = 0;
				}
				app.worp_para[num][0] = (app.map_worp[i][6] & 255) * (int)app.map_cel_size + num6;
				app.worp_para[num][1] = (app.map_worp[i][7] & 255) * (int)app.map_cel_size + num7;
				app.worp_para[num][2] = (int)app.map_worp[i][2];
				app.worp_para_cnt[num] = 3;
				app.worp_map_name[num] = 0;
				app.worp_bit_num[num] = 0;
				app.worp_target_atr_size_x[num] = (short)((int)app.map_worp[i][9] * 60);
				app.worp_target_atr_size_y[num] = (short)((int)app.map_worp[i][10] * 60);
				this.mini_map_point_set(app, app.worp_x[num], app.worp_y[num], app.worp_atr_size_x[num], app.worp_atr_size_y[num], 2);
				num++;
			}
			app.map_worp_make_flg = 1;
		}
		app.worp_chr_cnt += app.map_worp_cnt;
	}

	/// <summary>
	/// Monster slots start at mst_chr_idx. An active slot not yet parked, whose index turns 0, is
	/// parked with gchr_flg 17, gchr_flg2 2 and type 2. Only a parked slot (flg2 bit 2) with a
	/// nonzero index is reset and rebuilt, using bytes 1 to 12 and fixed 0, -1, 0 for the last
	/// three arguments. An inactive slot that was never parked is not built here.
	/// </summary>
	private void sub_mst_make_ctrl(gameSystem.GameLib app)
	{
		app.mst_chr_cnt = app.makMstCnt;
		for (int i = 0; i < app.mst_chr_cnt; i++)
		{
			int num = app.makMstIdx[i];
			int mst_chr_idx = i + app.mst_chr_idx;
			if ((app.gchr_flg[mst_chr_idx] & 1) != 0 && (app.gchr_flg2[mst_chr_idx] & 2) == 0)
			{
				if (num == 0)
				{
					app.gchr_flg[mst_chr_idx] = 17;
					app.gchr_flg2[mst_chr_idx] = 2;
					app.gchr_char_type[mst_chr_idx] = 2;
					app.map_rewrite_flg = 1;
				}
			}
			else if (num != 0 && (app.gchr_flg2[mst_chr_idx] & 2) != 0)
			{
				app.gchr_flg[mst_chr_idx] = 0;
				app.gchr_flg2[mst_chr_idx] = 0;
				sbyte by_idx = (sbyte)this.get_byte_code(app, num + 3);
				this.gchr_Chara(app, mst_chr_idx, (short)this.get_byte_code(app, num + 4), (short)this.get_byte_code(app, num + 5), (sbyte)this.get_byte_code(app, num + 1), (sbyte)this.get_byte_code(app, num + 2), (sbyte)(by_idx >> 4 & 15), (sbyte)(by_idx & 15), (short)this.get_byte_code(app, num + 6), (short)this.get_byte_code(app, num + 7), (short)this.get_byte_code(app, num + 8), (short)this.get_byte_code(app, num + 9), (short)this.get_byte_code(app, num + 10), (sbyte)this.get_byte_code(app, num + 11), (sbyte)this.get_byte_code(app, num + 12), 0, -1, 0);
			}
		}
	}

	/// <summary>
	/// Follows the same park and rebuild rules as sub_mst_make_ctrl, for object slots starting at
	/// obj_chr_idx.
	/// </summary>
	private void sub_obj_make_ctrl(gameSystem.GameLib app)
	{
		app.obj_chr_cnt = app.makObjCnt;
		for (int i = 0; i < app.obj_chr_cnt; i++)
		{
			int num = app.makObjIdx[i];
			int num2 = i + app.obj_chr_idx;
			if ((app.gchr_flg[num2] & 1) != 0 && (app.gchr_flg2[num2] & 2) == 0)
			{
				if (num == 0)
				{
					app.gchr_flg[num2] = 17;
					app.gchr_flg2[num2] = 2;
					app.gchr_char_type[num2] = 2;
					app.map_rewrite_flg = 1;
				}
			}
			else if (num != 0 && (app.gchr_flg2[num2] & 2) != 0)
			{
				app.gchr_flg[num2] = 0;
				app.gchr_flg2[num2] = 0;
				sbyte by_idx = (sbyte)this.get_byte_code(app, num + 3);
				this.gchr_Chara(app, num2, (short)this.get_byte_code(app, num + 4), (short)this.get_byte_code(app, num + 5), (sbyte)this.get_byte_code(app, num + 1), (sbyte)this.get_byte_code(app, num + 2), (sbyte)(by_idx >> 4 & 15), (sbyte)(by_idx & 15), (short)this.get_byte_code(app, num + 6), (short)this.get_byte_code(app, num + 7), (short)this.get_byte_code(app, num + 8), (short)this.get_byte_code(app, num + 9), (short)this.get_byte_code(app, num + 10), (sbyte)this.get_byte_code(app, num + 11), (sbyte)this.get_byte_code(app, num + 12), 0, -1, 0);
			}
		}
	}

	private bool Scr_event_go_chk(gameSystem.GameLib app, short ev_num)
	{
		return this.Scr_event_go_chk_sub(app, ev_num, 0);
	}

	/// <summary>
	/// Refuses when the character has bit 0x20000000 set, scr_flg[36] is set, event scr_hensu[254]
	/// is pending, or the character type is 1. Images 62 and 60 give event 13 with the box record
	/// in makParDat. Other images take their event byte from scr_action_chk_sub. Event 22 also
	/// needs eve_msg_go_chk. Only mode 0 commits the event and locks the script with flag 36. Other
	/// modes only report, but the writes to 253, 261, 455, 456 and makParDat still happen.
	/// </summary>
	private bool Scr_event_go_chk_sub(gameSystem.GameLib app, short ev_num, sbyte mode)
	{
		bool result = false;
		if ((app.gchr_flg[(int)ev_num] & 536870912) == 0 && app.scr_flg[36] == 0 && app.scr_hensu[254] == 0 && app.gchr_char_type[(int)ev_num] != 1)
		{
			app.scr_hensu[253] = app.scr_hensu[266];
			app.scr_hensu[261] = (short)(ev_num & 255);
			app.scr_hensu[455] = (short)app.gchr_object_x[(int)app.plyIdx];
			app.scr_hensu[456] = (short)app.gchr_object_y[(int)app.plyIdx];
			int num = -1;
			int num2 = -1;
			if (app.gchr_image_num[(int)ev_num] == 62 || app.gchr_image_num[(int)ev_num] == 60)
			{
				num = 13;
				int num3 = (int)(app.gchr_para1[(int)ev_num] * 14);
				app.makParDat[0] = (short)app.gchr_para1[(int)ev_num];
				app.makParDat[1] = this.tbox_data[num3 + 3];
				app.makParDat[2] = this.tbox_data[num3 + 4];
			}
			else
			{
				num2 = this.scr_action_chk_sub(app, (int)app.scr_hensu[266], (int)this.tbl_make_base[1], (int)this.tbl_make_makFlg[1], mode);
			}
			if (num2 >= 0 || num != -1)
			{
				if (num == -1)
				{
					num = (int)this.get_byte_code(app, num2 + 1);
				}
				if (num != 0)
				{
					int num4 = 1;
					if (num == 22 && !this.eve_msg_go_chk(app))
					{
						num4 = 0;
					}
					if (num4 == 1)
					{
						if (num == 4 && app.set_par_flg == 0)
						{
							app.makParCnt = 0;
						}
						if (mode == 0)
						{
							app.movKey = 0;
							app.eve_chr_num = ev_num;
							app.scr_hensu[254] = (short)num;
							app.scr_hensu[251] = 2;
							app.scr_flg[36] = 1;
						}
						result = true;
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Returns true while scripts or messages must block input. A running message timer, or an NPC
	/// event request before player_walk_end_flg reaches 7, locks. Wait states 3 and 9 are tested
	/// before the general test and unlock unless mov_next_chk is set. Any pending event, move,
	/// message index or wait locks and sets sys_window_flg bit 256, and wait state 2 clears that
	/// bit again.
	/// </summary>
	private bool Scr_lock_chk(gameSystem.GameLib app)
	{
		if ((int)app.scr_msg_wait_time > 0)
		{
			return true;
		}
		if (app.npc_eve_req != -1 && app.player_walk_end_flg != 7)
		{
			this.shared_data.sys_window_flg |= 256;
			return true;
		}
		if ((app.scr_msg_wait == 3 || app.scr_msg_wait == 9) && !app.mov_next_chk)
		{
			return false;
		}
		if (app.scr_flg[36] != 0 || app.scr_hensu[254] != 0 || app.chr_mov_flg != 0 || app.scr_msg_idx != -1 || app.scr_msg_wait != 0)
		{
			this.shared_data.sys_window_flg |= 256;
			if (app.scr_msg_wait == 2)
			{
				this.shared_data.sys_window_flg &= -257;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// On first entry, sets up the player as mover with one-cell (60 pixel) steps at
	/// 60/cel_move_cnt speed. In state 2, reads signed command bytes at idx+chr_mov_idx. -127
	/// switches the mover to the index in the next byte, -126 and -125 set and clear bits 192, and
	/// other codes start a move and hand over to state 1. -128 ends the sequence, returning true
	/// only once the mover stands on its object position.
	/// </summary>
	private bool chr_mov_ctrl(gameSystem.GameLib app, int idx)
	{
		bool result = false;
		if (app.chr_mov_flg == 0)
		{
			app.chr_mov_ply = 0;
			app.chr_mov_idx = 0;
			app.chr_mov_flg = 2;
			app.chr_mov_num = (sbyte)app.plyIdx;
			app.chr_mov_spd = (sbyte)(60 / gameSystem.cel_move_cnt);
			app.chr_mov_dis = 60;
			app.gchr_flg[(int)app.chr_mov_num] |= 262144;
			app.chr_mov_y = -1;
			app.chr_mov_x = -1;
		}
		if (app.chr_mov_flg == 2)
		{
			bool flag = true;
			while (flag)
			{
				sbyte b = (sbyte)this.get_byte_code(app, idx + (int)app.chr_mov_idx);
				switch (b)
				{
				case -128:
					if ((int)app.gchr_x[(int)app.chr_mov_num] == app.gchr_object_x[(int)app.chr_mov_num] && (int)app.gchr_y[(int)app.chr_mov_num] == app.gchr_object_y[(int)app.chr_mov_num])
					{
						if (app.chr_mov_ply != 0)
						{
							app.player_walk_end_flg = 7;
						}
						// -262337 is the complement of 262144|192, clearing the mover mark and the
						// bits set by -126.
						app.gchr_flg[(int)app.chr_mov_num] &= -262337;
						app.chr_mov_flg = 0;
						result = true;
					}
					else
					{
						app.map_rewrite_flg = 1;
					}
					flag = false;
					break;
				case -127:
					app.gchr_flg[(int)app.chr_mov_num] &= -262337;
					app.chr_mov_idx += 1;
					app.chr_mov_num = (sbyte)this.get_byte_code(app, idx + (int)app.chr_mov_idx);
					app.gchr_flg[(int)app.chr_mov_num] |= 262144;
					app.chr_mov_idx += 1;
					break;
				case -126:
					app.gchr_flg[(int)app.chr_mov_num] |= 192;
					app.chr_mov_idx += 1;
					break;
				case -125:
					app.gchr_flg[(int)app.chr_mov_num] &= -193;
					app.chr_mov_idx += 1;
					break;
				// Turns the mover toward character 1 and targets its object position, except for
				// events 27 (ride setup) and 41 (faces direction 2, records the old player
				// position, and doubles speed when sys_save[24] has low bits set).
				case -123:
					if (app.scr_hensu[254] == 27)
					{
						app.scr_flg[39] = (app.gchr_muki[1] = app.gchr_muki[(int)app.chr_mov_num]);
						this.world_ride_pos_set(app, 0, 2, (int)app.scr_flg[39]);
					}
					else if (app.scr_hensu[254] == 41)
					{
						app.gchr_muki[(int)app.chr_mov_num] = 2;
						if ((app.sys_save[24] & 15) != 0)
						{
							app.chr_mov_spd = (sbyte)(60 / gameSystem.cel_move_cnt * 2);
						}
						app.ply_old_x = app.gchr_x[(int)app.plyIdx];
						app.ply_old_y = app.gchr_y[(int)app.plyIdx];
					}
					else
					{
						int idx2 = 1;
						if (app.gchr_move_muki[(int)app.chr_mov_num] != app.gchr_muki[(int)app.chr_mov_num])
						{
							app.gchr_muki[(int)app.chr_mov_num] = this.move_muki_get(app, (int)app.gchr_x[(int)app.plyIdx], (int)app.gchr_y[(int)app.plyIdx], (int)app.gchr_x[idx2], (int)app.gchr_y[idx2]);
						}
						app.chr_mov_x = (short)app.gchr_object_x[idx2];
						app.chr_mov_y = (short)app.gchr_object_y[idx2];
					}
					app.chr_mov_dis = 60;
					app.chr_mov_cod = app.gchr_muki[(int)app.chr_mov_num];
					app.map_rewrite_flg = 1;
					app.chr_mov_ply = 1;
					app.chr_mov_flg = 1;
					app.chr_mov_idx += 1;
					flag = false;
					break;
				case -122:
				case -121:
					if (app.scr_hensu[254] == 29 || app.scr_hensu[254] == 40)
					{
						if (app.scr_hensu[254] == 40)
						{
							app.scr_flg[31] = (app.gchr_muki[3] = app.gchr_muki[(int)app.chr_mov_num]);
							this.world_ride_pos_set(app, 2, 2, (int)app.scr_flg[31]);
						}
						else
						{
							app.scr_flg[40] = (app.gchr_muki[2] = app.gchr_muki[(int)app.chr_mov_num]);
							this.world_ride_pos_set(app, 1, 2, (int)app.scr_flg[40]);
						}
					}
					else
					{
						// talk_chk picks the character in front of the mover, and its object
						// position becomes the move target.
						int num3 = this.talk_chk(app, (int)app.plyIdx, (int)app.gchr_x[(int)app.chr_mov_num], (int)app.gchr_y[(int)app.chr_mov_num], (int)app.gchr_move_muki[(int)app.chr_mov_num], 256);
						if (app.gchr_move_muki[(int)app.chr_mov_num] != app.gchr_muki[(int)app.chr_mov_num])
						{
							app.gchr_muki[(int)app.chr_mov_num] = this.move_muki_get(app, (int)app.gchr_x[(int)app.plyIdx], (int)app.gchr_y[(int)app.plyIdx], (int)app.gchr_x[num3], (int)app.gchr_y[num3]);
						}
						app.chr_mov_x = (short)app.gchr_object_x[num3];
						app.chr_mov_y = (short)app.gchr_object_y[num3];
					}
					app.chr_mov_dis = 60;
					app.chr_mov_cod = app.gchr_muki[(int)app.chr_mov_num];
					app.map_rewrite_flg = 1;
					app.chr_mov_ply = 1;
					app.chr_mov_flg = 1;
					app.chr_mov_idx += 1;
					flag = false;
					break;
				default:
					// -124 walks the mover off screen at double speed in its current direction.
					// For direction 0 with a 480-pixel screen, the distance is scr_x + 8*60 - x,
					// where 8 is (480+59)/60 rounded down.
					if (b == -124)
					{
						app.scr_flg[13] = 1;
						app.view_x = (app.view_object_x = app.scr_x);
						app.view_y = (app.view_object_y = app.scr_y);
						app.chr_mov_spd = (sbyte)(60 / gameSystem.cel_move_cnt * 2);
						switch (app.chr_mov_cod)
						{
						case 0:
							app.chr_mov_dis = (short)(app.scr_x + (short)((this.screen_width + 59) / 60) * 60 - app.gchr_x[(int)app.chr_mov_num]);
							break;
						case 1:
							app.chr_mov_dis = (short)(app.gchr_y[(int)app.chr_mov_num] - app.scr_y + 60);
							break;
						case 2:
							app.chr_mov_dis = (short)(app.gchr_x[(int)app.chr_mov_num] - app.scr_x + 60);
							break;
						case 3:
							app.chr_mov_dis = (short)(app.scr_y + (short)((this.screen_height + 59) / 60) * 60 - app.gchr_y[(int)app.chr_mov_num]);
							break;
						}
						b = app.chr_mov_cod;
					}
					app.map_rewrite_flg = 1;
					if (app.chr_mov_num == app.plyIdx)
					{
						app.chr_mov_ply = 1;
					}
					app.chr_mov_cod = b;
					app.chr_mov_flg = 1;
					app.chr_mov_idx += 1;
					flag = false;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Returns true while character num is the mover in state 1. With no target (-1), or once the
	/// target pixel is reached, it moves back to state 2 so chr_mov_ctrl reads the next command,
	/// and still returns true for that frame.
	/// </summary>
	private bool chr_mov_code_get(gameSystem.GameLib app, int num)
	{
		bool result = false;
		if (app.chr_mov_flg == 1 && (int)app.chr_mov_num == num)
		{
			if ((int)app.chr_mov_x == -1 || (int)app.chr_mov_y == -1 || ((int)app.chr_mov_x == (int)app.gchr_x[num] && (int)app.chr_mov_y == (int)app.gchr_y[num]))
			{
				app.chr_mov_flg = 2;
			}
			result = true;
		}
		return result;
	}

	private bool eve_msg_go_chk(gameSystem.GameLib app)
	{
		// The event found by chk_event type 4 for scr_hensu[460] is stored in both map_msg_eve and
		// scr_hensu[436].
		app.map_msg_eve = (app.scr_hensu[436] = this.chk_event(app, 4, (int)app.scr_hensu[460]));
		return this.eve_msg_go_chk_sub(app, app.scr_hensu[436]);
	}

	/// <summary>
	/// 9999 means no event. Otherwise the message key is 10000 + ev_num, so event 12 gives 10012.
	/// When chk_scr_msg finds that key, it is stored in scr_hensu[439] and messages are cleared. In
	/// every other case 439 is set to 9999.
	/// </summary>
	private bool eve_msg_go_chk_sub(gameSystem.GameLib app, short ev_num)
	{
		if (ev_num != 9999)
		{
			int num = this.map_eve_msg_key_get(app, (int)ev_num);
			if (this.chk_scr_msg(app, (int)app.scr_hensu[467], num) != -1)
			{
				app.scr_hensu[439] = (short)num;
				this.scr_msg_clr(app, 0);
				return true;
			}
		}
		app.scr_hensu[439] = 9999;
		return false;
	}

	private int map_eve_msg_key_get(gameSystem.GameLib app, int ev_num)
	{
		return 10000 + ev_num;
	}
}
