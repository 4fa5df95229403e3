/*
 * Manages the weapon inventory kept inside the shared app.scr_hensu short array. It holds a
 * 150-entry list at 1865 whose entries pack a weapon id offset with a 1-based record number,
 * 8-word parameter records at 2045 (player) and 3245 (shop stock) with a level and four typed
 * option pairs, and two equipped slots per character. get_wep_param and set_wep_param decode and
 * encode those records, and the attack, count and slot checks build on them. Add and delete calls
 * keep the list packed with empty (-1) entries at the end, list builders fill app's menu arrays,
 * and the last helpers give parameter caps and next-level experience.
 */
using UnityEngine;
using System;

public partial class gameSystem {
	/// <summary>
	/// Experience needed for the next parameter level, indexed by current level; next_para_exp_get
	/// reads it only for levels below 99.
	/// </summary>
	private short[] param_up_next_exp;

	/// <summary>
	/// Draws a weapon name at x,y for a list index: 185 and up is the second equipped slot of
	/// character list_idx-185, 180 and up the first slot, and anything lower is a packed list
	/// entry. An equipped id outside 90..169 falls back to id 0 with record -1, so get_wep_param
	/// returns -1 and the plain name is drawn.
	/// </summary>
	private void wep_name_draw(GameLib app, int  list_idx, int x, int y, int col_mode, int mode) {
		int wep_id;
		int param_idx;
		string item_name;
		int col;
		int huti_col;
		int wep_lvup;
		int calc_price;
		int draw_ct;
		int dec_work;
		int dec_work2;
		int[] dec_tbl = { 1, 10, 100 };
			
		col = shared_data.now_col;
		huti_col = app.huti_col;
		if (list_idx >= 185) {
			list_idx -= 185;
			wep_id = app.scr_hensu[985 + list_idx];
			if (app.scr_hensu[985 + list_idx] >= 90 && app.scr_hensu[985 + list_idx] < 170) {
				param_idx = app.scr_hensu[1860 + list_idx];
			} else {
				wep_id = 0;
				param_idx = -1;
			}
		} else if (list_idx >= 180) {
			list_idx -= 180;
			wep_id = app.scr_hensu[675 + list_idx];
			if (app.scr_hensu[675 + list_idx] >= 90 && app.scr_hensu[675 + list_idx] < 170) {
				param_idx = app.scr_hensu[1855 + list_idx];
			} else {
				wep_id = 0;
				param_idx = -1;
			}
		} else {
			// A list entry keeps the weapon id minus 90 in its low byte and the 1-based record
			// number in its high byte; e.g. 0x0405 gives weapon 95 and record 4.
			wep_id = (short)(app.scr_hensu[1865 + list_idx] & 255) + 90;
			param_idx = (short)((app.scr_hensu[1865 + list_idx] >> 8) & 255);
		}

		// col_mode 0 colors the text by ownership and restores the saved color and border color at
		// the end; other modes leave the current colors untouched.
		if (col_mode == 0) {
			if (list_idx < 0) {
				__setColor(app, col_tbl[shop_have_wep_col_num(app, param_idx)]);
			} else {
				__setColor(app, col_tbl[get_have_wep_col_num(app, param_idx)]);
			}
		}

		if (list_idx < 0) {
			wep_lvup = get_wep_param(app, param_idx, 1);
		} else {
			wep_lvup = get_wep_param(app, param_idx, 1);
		}
		// A level above 0 wraps the name in the no5151 format, and the level's digits are then
		// drawn one by one after the name.
		if (wep_lvup <= 0) {
			item_name = item_nam_tbl[wep_id];
		} else {
			item_name = string.Format(GTEXT.TEXT.no5151, item_nam_tbl[wep_id]);
		}
		drawString_sub(app, item_name, x, y, mode);
		if (wep_lvup > 0) {
			draw_ct = 0;
			dec_work2 = kazu_keta_get(app, wep_lvup);
			// dec_tbl holds place values, so kazu_keta_get must yield 1..3 here. For level 23 with
			// a count of 2: dec_work 10 draws 2 and leaves 3, dec_work 1 draws 3, then dec_work
			// reaches 0 and the loop ends.
			dec_work = dec_tbl[dec_work2 - 1];
			do {
				if (dec_work2 != 0) {
					if (japan) {
						// Each digit is offset by the item_name width plus a fixed per-digit step
						// that differs between Japanese and other text.
						calc_price = str_getWidth(item_name) + draw_ct * KEY_DIR_7;
					} else {
						calc_price = str_getWidth(item_name) + draw_ct * KEY_DIR_SC_UP;
					}
					drawString_sub(app, get_str_large_num(app, wep_lvup / dec_work, 1), x + calc_price, y, mode);
					wep_lvup %= dec_work;
					draw_ct++;
					dec_work2--;
				}
				dec_work /= 10;
			} while (dec_work != 0);
		}
		if (col_mode == 0) {
			__setColor(app, col);
			setHutiColor(app, huti_col);
		}
	}
	/// <summary>
	/// Finds which of the record's four option type fields equals mode and returns the value paired
	/// with it: type mode 10 pairs with value mode 2, 11 with 3, KEY_DIR_SC_UP with 4, and
	/// KEY_DIR_SC_DN with 5. Only the first matching type counts, and if none matches or its value
	/// is 0, ret is returned (-1 by default).
	/// </summary>
	private int get_wep_param_chk(GameLib  app, int param_idx, int mode, int ret =- 1) {
		int work;
		
		work  =  0;
		if (get_wep_param(app, param_idx, 10) == mode) {
			work = get_wep_param(app, param_idx, 2);
		} else if (get_wep_param(app, param_idx, 11) == mode) {
			work  =  get_wep_param(app, param_idx, 3);
		} else if (get_wep_param(app, param_idx, KEY_DIR_SC_UP) == mode) {
			work = get_wep_param(app, param_idx, 4);
		} else if (get_wep_param(app, param_idx, KEY_DIR_SC_DN) == mode) {
			work = get_wep_param(app, param_idx, 5);
		}
		if (work == 0) {
			work = ret;
		}
		return work;
	}
	/// <summary>
	/// Same lookup as get_wep_param_chk, but it adds the matching value from the record five
	/// numbers after param_idx, so two records feed one total. Values are signed, so a sum of zero
	/// such as +3 and -3 also returns ret.
	/// </summary>
	private int get_wep_param_chk_LR(GameLib  app, int param_idx, int mode, int ret = -1) {
		int loop;
		int work;
		
		work = 0;
		if (get_wep_param(app, param_idx, 10) == mode) {
			work = get_wep_param(app, param_idx, 2);
		} else if (get_wep_param(app, param_idx, 11) == mode) {
			work = get_wep_param(app, param_idx, 3);
		} else if (get_wep_param(app, param_idx, KEY_DIR_SC_UP) == mode) {
			work = get_wep_param(app, param_idx, 4);
		} else if (get_wep_param(app, param_idx, KEY_DIR_SC_DN) == mode) {
			work = get_wep_param(app, param_idx, 5);
		}
		loop = 5;
		if (get_wep_param(app, param_idx + loop, 10) == mode) {
			work += get_wep_param(app, param_idx + loop, 2);
		} else if (get_wep_param(app, param_idx + loop, 11) == mode) {
			work += get_wep_param(app, param_idx + loop, 3);
		} else if (get_wep_param(app, param_idx + loop, KEY_DIR_SC_UP) == mode) {
			work += get_wep_param(app, param_idx + loop, 4);
		} else if (get_wep_param(app, param_idx + loop, KEY_DIR_SC_DN) == mode) {
			work += get_wep_param(app, param_idx + loop, 5);
		}
		if (work == 0) {
			work = ret;
		}
		return work;
	}
	/// <summary>
	/// Reads one field of the 8-word record for 1-based param_idx 1..180, found at 2045 +
	/// (param_idx-1)*8; any other index or an unknown mode returns -1. Record numbers 151..180 land
	/// at 3245 onward, the area shop_wep_data_set writes.
	/// </summary>
	private int get_wep_param(GameLib  app, int param_idx, int mode) {
		int param_addr;
		int ret_val  =  -1;
		
		param_addr  =  param_idx - 1;
		if (param_addr >= 0 && param_addr < 180) {
			param_addr = 2045 + param_addr * 8;
			switch (mode) {
				case 0:
					ret_val = app.scr_hensu[param_addr];
					break;
				case 1:
					// Word 1 packs the level in its low 12 bits (mode 1, 0..4095) and a 4-bit
					// field in its top bits (mode 14).
					ret_val = app.scr_hensu[param_addr + 1] & 4095;
					break;
				case 14:
					ret_val = (app.scr_hensu[param_addr + 1] & 61440) >> KEY_DIR_SC_UP;
					break;
				case 2:
					// Words 2..7 each hold two signed bytes that read as -128..127. High bytes of
					// words 2..5 are the option values (modes 2..5), their low bytes are modes
					// 6..9, and the bytes of words 6..7 are the four option types (modes 10..13).
					ret_val = (sbyte)((app.scr_hensu[param_addr + 2] >> 8) & 255);
					break;
				case 6:
					ret_val = (sbyte)(app.scr_hensu[param_addr + 2] & 255);
					break;
				case 3:
					ret_val = (sbyte)((app.scr_hensu[param_addr + 3] >> 8) & 255);
					break;
				case 7:
					ret_val = (sbyte)(app.scr_hensu[param_addr + 3] & 255);
					break;
				case 4:
					ret_val = (sbyte)((app.scr_hensu[param_addr + 4] >> 8) & 255);
					break;
				case 8:
					ret_val = (sbyte)(app.scr_hensu[param_addr + 4] & 255);
					break;
				case 5:
					ret_val = (sbyte)((app.scr_hensu[param_addr + 5] >> 8) & 255);
					break;
				case 9:
					ret_val = (sbyte)(app.scr_hensu[param_addr + 5] & 255);
					break;
				case 10:
					ret_val = (sbyte)((app.scr_hensu[param_addr + 6 ] >> 8) & 255);
					break;
				case 11:
					ret_val = (sbyte)(app.scr_hensu[param_addr + 6] & 255);
					break;
				case 12:
					ret_val = (sbyte)((app.scr_hensu[param_addr + 7] >> 8) & 255);
					break;
				case 13:
					ret_val = (sbyte)(app.scr_hensu[param_addr + 7]  &  255);
					break;
			}
		}
		return ret_val;
	}
	/// <summary>
	/// Writes one field of the layout get_wep_param reads, replacing only that field's bits and
	/// keeping the other byte or bit group of the word. Byte fields store value cast to sbyte, so
	/// only its low 8 bits survive, and an index below 1 writes nothing.
	/// </summary>
	private void set_wep_param(GameLib  app, int param_idx, int mode, int value) {
		int param_addr;
		int work;
		
		param_addr  =  param_idx - 1;
		if (param_addr >= 0) {
			param_addr = 2045 + param_addr * 8;
			switch (mode) {
				case 0:
					app.scr_hensu[param_addr] = (short)value;
					break;
				case 1:
					app.scr_hensu[param_addr + 1] = (short)((value & 4095) | (app.scr_hensu[param_addr + 1] & 61440));
					break;
				case 14:
					app.scr_hensu[param_addr + 1] = (short)((((value & KEY_DIR_1) << KEY_DIR_SC_UP)) | (app.scr_hensu[param_addr + 1] & 4095));
					break;
				case 2:
					// The kept byte is masked with 255 again before combining, so its sign
					// extension cannot spill into the byte being written.
					work = (sbyte)(app.scr_hensu[param_addr + 2] & 255);
					app.scr_hensu[param_addr + 2] = (short)((((sbyte)value & 255) << 8) | work & 255);
					break;
				case 6:
					work = (sbyte)((app.scr_hensu[param_addr + 2] >> 8) & 255);
					app.scr_hensu[param_addr + 2] = (short)(((work & 255) << 8) | ((sbyte)value & 255));
					break;
				case 3:
					work = (sbyte)(app.scr_hensu[param_addr + 3] & 255);
					app.scr_hensu[param_addr + 3] = (short)(((((sbyte)value & 255) << 8) | work & 255));
					break;
				case 7:
					work = (sbyte)((app.scr_hensu[param_addr + 3] >> 8) & 255);
					app.scr_hensu[param_addr + 3] = (short)(((work & 255) << 8) | ((sbyte)value & 255));
					break;
				case 4:
					work = (sbyte)(app.scr_hensu[param_addr + 4] & 255);
					app.scr_hensu[param_addr + 4] = (short)(((((sbyte)value & 255) << 8) | work & 255));
					break;
				case 8:
					work = (sbyte)((app.scr_hensu[param_addr + 4] >> 8) & 255);
					app.scr_hensu[param_addr + 4] = (short)(((work & 255) << 8) | ((sbyte)value & 255));
					break;
				case 5:
					work = (sbyte)(app.scr_hensu[param_addr + 5] & 255);
					app.scr_hensu[param_addr + 5] = (short)((((sbyte)value & 255) << 8) | work & 255);
					break;
				case 9:
					work = (sbyte)((app.scr_hensu[param_addr + 5] >> 8) & 255);
					app.scr_hensu[param_addr + 5] = (short)(((work & 255) << 8) | (sbyte)value & 255);
					break;
				case 10:
					work = app.scr_hensu[param_addr + 6] & 255;
					app.scr_hensu[param_addr + 6] = (short)((((sbyte)value & 255) << 8) | work & 255);
					break;
				case 11:
					work = (sbyte)((app.scr_hensu[param_addr + 6 ] >> 8) & 255);
					app.scr_hensu[param_addr + 6] = (short)(((work & 255) << 8) | (sbyte)value & 255);
					break;
				case 12:
					work = (sbyte)(app.scr_hensu[param_addr + 7] & 255);
					app.scr_hensu[param_addr + 7] = (short)(((((sbyte)value & 255) << 8) | work & 255));
					break;
				case 13:
					work = (sbyte)((app.scr_hensu[param_addr + 7] >> 8) & 255);
					app.scr_hensu[param_addr + 7] = (short)(((work & 255) << 8) | (sbyte)value & 255);
					break;
			}
		}
	}
	/// <summary>
	/// Attack of a character's equipped weapons. wep_LR 0 takes the first slot (id at 675+chr,
	/// record at 1855+chr), 1 takes the second (985+chr, 1860+chr), and -1 takes both. mode 0 sums
	/// wep_str_tbl base strength, record level and four per-character bonuses; mode 1 gives base
	/// strength only; mode 2 gives level only. For example, base 30, level 5 and bonuses of 12 give
	/// 47, 30 and 5.
	/// </summary>
	private int get_equ_wep_atk(GameLib  app, int chr, int mode, int wep_LR = -1) {
		int wep_id;
		int work2;
		int atk_pt =  0;
		if (wep_LR == 0 || wep_LR == -1) {
			wep_id  =  app.scr_hensu[675 + chr];
			if (wep_id >= 90 && wep_id < 170) {
				if (mode != 2) {
					atk_pt += wep_str_tbl[wep_id - 90];
				}
				if (app.scr_hensu[1855 + chr] > 0 && mode != 1) {
					work2  =  get_wep_param(app, app.scr_hensu[1855 + chr], 1);
					// Mode 2 assigns rather than adds, so with both slots the second slot's level
					// replaces the first's.
					if (mode == 2) {
						atk_pt  =  work2;
					} else {
						atk_pt += work2;
					}
				}
			}
		}
		if (wep_LR == 1 || wep_LR == -1) {
			wep_id = app.scr_hensu[985 + chr];
			if (wep_id >= 90 && wep_id < 170) {
				if (mode != 2) {
					atk_pt += wep_str_tbl[wep_id - 90];
				}
				if (app.scr_hensu[1860 + chr] > 0 && mode != 1) {
					work2 = get_wep_param(app, app.scr_hensu[1860 + chr], 1);
					if (mode == 2) {
						atk_pt = work2;
					} else {
						atk_pt += work2;
					}
				}
			}
		}
		if (mode == 0) {
			atk_pt += app.scr_hensu[635 + chr]  +  app.scr_hensu[723 + chr]  +  app.scr_hensu[1097 + chr]  +  app.scr_hensu[1129 + chr];
		}
		return atk_pt;
	}
	/// <summary>
	/// Same as the overload above, with add_lv added to each level read. A slot whose record number
	/// is 0 or below gets no add_lv.
	/// </summary>
	private int get_equ_wep_atk(GameLib  app, int chr, int mode, int add_lv, int wep_LR =- 1) {
		int wep_id;
		int work2;
		int atk_pt =  0;
		if (wep_LR == 0 || wep_LR == -1) {
			wep_id  =  app.scr_hensu[675 + chr];
			if (wep_id >= 90 && wep_id < 170) {
				if (mode != 2) {
					atk_pt += wep_str_tbl[wep_id - 90];
				}
				if (app.scr_hensu[1855 + chr] > 0 && mode != 1) {
					work2 = get_wep_param(app, app.scr_hensu[1855 + chr], 1);
					work2 += add_lv;
					if (mode == 2) {
						atk_pt = work2;
					} else {
						atk_pt += work2;
					}
				}
			}
		}
		if (wep_LR == 1 || wep_LR == -1) {
			wep_id = app.scr_hensu[985 + chr];
			if (wep_id >= 90 && wep_id < 170) {
				if (mode != 2) {
					atk_pt += wep_str_tbl[wep_id - 90];
				}
				if (app.scr_hensu[1860 + chr] > 0 && mode != 1) {
					work2 = get_wep_param(app, app.scr_hensu[1860 + chr], 1);
					work2 += add_lv;
					if (mode == 2) {
						atk_pt = work2;
					} else {
						atk_pt += work2;
					}
				}
			}
		}
		if (mode == 0) {
			atk_pt += app.scr_hensu[635 + chr] + app.scr_hensu[723 + chr]  +  app.scr_hensu[1097 + chr]  +  app.scr_hensu[1129 + chr];
		}
		return atk_pt;
	}
	/// <summary>
	/// Attack of one weapon id and record number with the same mode rules as get_equ_wep_atk but no
	/// character bonuses; ids outside 90..169 give 0.
	/// </summary>
	private int get_wep_atk(GameLib  app, int wep, int param, int mode, int add_lv) {
		int work;
		int atk_pt  =  0;
		if (wep >= 90 && wep < 170) {
			if (mode != 2) {
				atk_pt += wep_str_tbl[wep - 90];
			}
			if (param > 0 && mode != 1) {
				work = get_wep_param(app, param, 1);
				work += add_lv;
				if (mode == 2) {
					atk_pt = work;
				} else {
					atk_pt += work;
				}
			}
		}
		return atk_pt;
	}
	/// <summary>
	/// Same computation as get_wep_atk; get_shop_wep_atk reaches it.
	/// </summary>
	private int shop_wep_atk(GameLib  app, int wep, int param, int mode, int add_lv) {
		int work;
		int atk_pt =  0;
		
		if (wep >= 90 && wep < 170) {
			if (mode != 2) {
				atk_pt  +=  wep_str_tbl[wep - 90];
			}
			if (param > 0 && mode != 1) {
				work  =  get_wep_param(app, param, 1);
				work += add_lv;
				if (mode == 2) {
					atk_pt  =  work;
				} else {
					atk_pt += work;
				}
			}
		}
		return atk_pt;
	}
	/// <summary>
	/// Decodes a list index (185 and up second equipped slot, 180 and up first slot, else packed
	/// entry) into weapon id and record number, then delegates to get_wep_atk with no level offset.
	/// </summary>
	private int get_have_wep_atk(GameLib  app, int list_idx, int mode) {
		int wep;
		int param;
		
		if (list_idx >= 185) {
			wep = app.scr_hensu[985 + (list_idx - 185)];
			param = app.scr_hensu[1860 + (list_idx - 185)];
		} else if (list_idx >= 180) {
			wep = app.scr_hensu[675 + (list_idx - 180)];
			param = app.scr_hensu[1855 + (list_idx - 180)];
		} else {
			wep = (short)(app.scr_hensu[1865 + list_idx] & 255) + 90;
			param = (short)((app.scr_hensu[1865  +  list_idx] >> 8)  &  255);
		}
		return get_wep_atk(app, wep, param, mode, 0);
	}
	/// <summary>
	/// Reads a packed list entry only; there is no equipped-slot branch.
	/// </summary>
	private int get_shop_wep_atk(GameLib  app, int list_idx, int mode) {
		int wep;
		int param;
		
		wep  =  (short)(app.scr_hensu[1865 + list_idx] & 255) + 90;
		param  =  (short)((app.scr_hensu[1865 + list_idx] >> 8) & 255);
		return shop_wep_atk(app, wep, param, mode, 0);
	}
	private int get_have_wep_atk(GameLib  app, int list_idx, int mode, int add_lv) {
		int wep;
		int param;
		
		if (list_idx >= 185) {
			wep  =  app.scr_hensu[985 + (list_idx - 185)];
			param = app.scr_hensu[1860 + (list_idx - 185)];
		} else if (list_idx >= 180) {
			wep = app.scr_hensu[675 + (list_idx - 180)];
			param = app.scr_hensu[1855 + (list_idx - 180)];
		} else {
			wep = (short)(app.scr_hensu[1865 + list_idx] & 255) +  90;
			param = (short)((app.scr_hensu[1865 + list_idx] >> 8) & 255);
		}
		return get_wep_atk(app, wep, param, mode, add_lv);
	}
	/// <summary>
	/// Counts weapons held: each equipped slot of the six characters with a set id and positive
	/// record number, plus list entries up to the first -1. One is subtracted for each of the four
	/// soubi_wep_chk_tbl rows whose variable is below its threshold, the same test wep_list_set
	/// uses to leave out equipped weapons. add_have_wep_item compares this count with the capacity.
	/// </summary>
	private int get_have_wep_num(GameLib  app) {
		int work;
		int have_ct =  0;

		work = 0;
		for (; work < 6; work++) {
			if (app.scr_hensu[675 + work] != -1 && app.scr_hensu[1855 + work] > 0) {
				have_ct++;
			}
			if (app.scr_hensu[985 + work] != -1 && app.scr_hensu[1860 + work] > 0) {
				have_ct++;
			}
		}
		work = 0;
		for (; work < 150; work++) {
			if (app.scr_hensu[1865 + work] == -1) {
				break;
			}
			have_ct++;
		}
		work = 0;
		for (; work< 4; work++) {
			if (soubi_wep_chk_tbl[work][0] != 0 && app.scr_hensu[soubi_wep_chk_tbl[work][0]] < soubi_wep_chk_tbl[work][1]) {
				have_ct--;
			}
		}
		return have_ct;
	}
	/// <summary>
	/// Counts copies of weapon id item_no. Mode 0 includes equipped slots; other modes check only
	/// the packed list, comparing each entry's low byte with item_no - 90.
	/// </summary>
	private int get_have_wep_num(GameLib  app, int item_no, int mode) {
		int work;
		int item_ct  =  0;
		if(mode == 0){
			work  =  0;
			for (; work < 6; work++) {
				if (app.scr_hensu[675 + work] == item_no && app.scr_hensu[1855 + work] > 0) {
					item_ct++;
				}
				if (app.scr_hensu[985 + work] == item_no && app.scr_hensu[1860 + work] > 0) {
					item_ct++;
				}
			}
		}
		work = 0;
		for (; work < 150; work++) {
			if (app.scr_hensu[1865 + work] == -1) {
				break;
			}
			if (((short)(app.scr_hensu[1865 + work] & 255)) == (item_no - 90)) {
				item_ct++;
			}
		}
		return item_ct;
	}
	/// <summary>
	/// True when idx names a packed entry below the list top or an equipped slot, and one of its
	/// four option types (modes 10..13) equals slot_type. Only slot_type in 1..KEY_DIR_7-1 can
	/// match, and an index past the packed entries returns false.
	/// </summary>
	private bool chk_have_wep_slot(GameLib  app, int idx, int slot_type) {
		int loop;
		int work  =  -1;
		int have_item_param;
		bool ret  =  false;
		if (idx < get_have_wep_list_top(app) || idx >=  180) {
			if (idx >= 185) {
				have_item_param = app.scr_hensu[1860 + (idx - 185)];
			} else if (idx >= 180) {
				have_item_param = app.scr_hensu[1855 + (idx - 180)];
			} else {
				have_item_param = (short)((app.scr_hensu[1865 + idx] >> 8) & 255);
			}
			loop = 0;
			for (; loop < 4; loop++) {
				work = get_wep_param(app, have_item_param, 10 + loop);
				if (work > 0 && work < KEY_DIR_7 && work ==  slot_type) {
					ret  =  true;
					break;
				}
			}
		}
		return ret;
	}
	/// <summary>
	/// Like chk_have_wep_slot, but returns the 0..3 position of the first matching type or -1; here
	/// a type of 0 can also match.
	/// </summary>
	private int chk_have_wep_slot_pos(GameLib  app, int idx, int slot_type) {
		int loop;
		int work  =  -1;
		int have_item_param;
		int ret  =  -1;
		if (idx < get_have_wep_list_top(app) || idx >= 180) {
			if (idx >= 185) {
				have_item_param = app.scr_hensu[1860 + (idx - 185)];
			} else if (idx >= 180) {
				have_item_param = app.scr_hensu[1855 + (idx - 180)];
			} else {
				have_item_param = (short)((app.scr_hensu[1865 + idx] >> 8) & 255);
			}
			loop  =  0;
			for (; loop < 4; loop++) {
				work = get_wep_param(app, have_item_param, 10 + loop);
				if (work >= 0 && work < KEY_DIR_7 && work ==  slot_type) {
					ret  =  loop;
					break;
				}
			}
		}
		return ret;
	}
	/// <summary>
	/// Index of the first empty list entry, which also equals the number of packed entries; 150
	/// when the list is full.
	/// </summary>
	private int get_have_wep_list_top(GameLib  app) {
		int work;
		int ret  =  150;
		
		work  =  0;
		for (; work < 150; work++) {
			if (app.scr_hensu[1865 + work] ==  -1) {
				ret  =  work;
				break;
			}
		}
		return ret;
	}
	/// <summary>
	/// Finds the first list entry whose whole 16-bit value equals item, so item must carry both the
	/// record number (high byte) and id - 90 (low byte); returns -1 when absent.
	/// </summary>
	private int get_have_wep_list_idx(GameLib  app, int item) {
		int work;
		int ret  =  -1;
		
		work  =  0;
		for (; work < 150; work++) {
			if (app.scr_hensu[1865 + work] != -1 && (((app.scr_hensu[1865 + work])) & 65535) ==  item) {
				ret  =  work;
				break;
			}
		}
		return ret;
	}
	/// <summary>
	/// Appends a weapon to the packed list and returns its list index, or -1 when the held count is
	/// at get_now_wep_have_max or no record is free. Mode 0 zeroes and fills a free record pos
	/// (0-based) from get_empty_wep_work: para[0] is the level, then (para[1],para[2]),
	/// (para[3],para[4]), (para[5],para[6]) and (para[7],para[8]) are option type/value pairs.
	/// Other modes take an existing record number from higher bits of item instead.
	/// </summary>
	private int add_have_wep_item(GameLib  app, int item, int mode, params short[] para) {
		int idx;
		int pos;
		int work;
		int work2 = -1;
		short[] tmp = new short[8];
		
		if (mode == 0) {
			wep_work_err_chk(app);
		}
		if (get_have_wep_num(app) + 1 <= get_now_wep_have_max(app)) {
			idx = get_have_wep_list_top(app);
			if (mode == 0) {
				work = item & 65535;
				pos = get_empty_wep_work(app);
				if (pos >= 0 && idx >= 0) {
					tmp[0] = 0;
					tmp[1] = 0;
					tmp[2] = 0;
					tmp[3] = 0;
					tmp[4] = 0;
					tmp[5] = 0;
					tmp[6] = 0;
					tmp[7] = 0;
					if (para.Length != 0) {
						tmp[1] = (short)(para[0] & 4095);
						if (para.Length > 1) {
							tmp[2] = (short)(((sbyte)para[2] & 255) << 8);
							tmp[6] |= (short)(((sbyte)para[1] & 255) << 8);
						}
						if (para.Length > 3) {
							tmp[3] = (short)(((sbyte)para[4] & 255) << 8);
							tmp[6] |= (sbyte)(para[3] & 255);
						}
						if (para.Length > 5) {
							tmp[4] = (short)(((sbyte)para[6] & 255) << 8);
							tmp[7] |= (short)(((sbyte)para[5] & 255) << 8);
						}
						if (para.Length > 7) {
							tmp[5] = (short)(((sbyte)para[8] & 255) << 8);
							tmp[7] |= (sbyte)(para[7] & 255);
						}
					}
					// The 8 words go to 2045 + pos*8 and the entry stores pos+1, since record
					// numbers are 1-based; item 95 into pos 3 writes 2069..2076 and entry (4 << 8)
					// | 5 = 1029.
					Array.Copy(tmp, 0, app.scr_hensu, 2045 + pos * 8, tmp.Length);
					pos++;
					app.scr_hensu[1865 + idx] = (short)(((pos & 255) << 8) | (work - 90) & 255);
					work2 = idx;
				}
			} else {
				work = item & 65535;
				pos = (item >> KEY_DIR_2) & 65535;
				app.scr_hensu[1865 + idx] = (short)(((pos & 255) << 8) | ((work - 90) & 255));
				work2 = idx;
			}
		}
		return work2; 
	}
	/// <summary>
	/// Writes a shop stock weapon, with the record at 3245 + param_idx*8 and the entry at 2015 +
	/// param_idx holding record number param_idx + 151 in its high byte. get_wep_param maps that
	/// number back to the same address, but only for param_idx 0..29. For example, param_idx 2
	/// writes 3261..3268 and high byte 153; a negative param_idx writes nothing and returns -1.
	/// </summary>
	private int shop_wep_data_set(GameLib app, int item, int param_idx, params short[] para) {
		int work2 = -1;
		int work;
		int pos = param_idx;
		short[] tmp = new short[8];
		
		work = item & 65535;
		if (pos >= 0) {
			tmp[0] = 0;
			tmp[1] = 0;
			tmp[2] = 0;
			tmp[3] = 0;
			tmp[4] = 0;
			tmp[5] = 0;
			tmp[6] = 0;
			tmp[7] = 0;
			if (para.Length != 0) {
				tmp[1] = (short)(para[0] & 4095);
				if (para.Length > 1) {
					tmp[2] = (short)(((sbyte)para[2] & 255) << 8);
					tmp[6] |= (short)(((sbyte)para[1] & 255) << 8);
				}
				if (para.Length > 3) {
					tmp[3] = (short)(((sbyte)para[4] & 255) << 8);
					tmp[6] |= (sbyte)(para[3] & 255);
				}
				if (para.Length > 5) {
					tmp[4] = (short)(((sbyte)para[6] & 255) << 8);
					tmp[7] |= (short)(((sbyte)para[5] & 255) << 8);
				}
				if (para.Length > 7) {
					tmp[5] = (short)(((sbyte)para[8] & 255) << 8);
					tmp[7] |= (sbyte)(para[7] & 255);
				}
			}
			Array.Copy(tmp, 0, app.scr_hensu, 3245 + pos * 8, tmp.Length);
			param_idx += 1;
			app.scr_hensu[2015 + pos] = (short)((((param_idx + 150) & 255) << 8) | ((work - 90) & 255));
			work2 = pos;
		}
		return work2; 
	}
	/// <summary>
	/// Lists in have_item_list every weapon id 90..169 whose item_shop_tbl entry shares a bit with
	/// shop_id, with have_item_list_max as the count.
	/// </summary>
	private void shop_wep_list_init(GameLib app, int shop_id) {
		int work;
		
		app.have_item_list_max = 0;
		for (work = 90; work < 170; work++) {
			if ((item_shop_tbl[work] & shop_id) != 0) {
				app.have_item_list[app.have_item_list_max++] = (short)work;
			}
		}
	}
	/// <summary>
	/// Restocks eight shops, one per bit 1 &lt;&lt; loop, with three random weapons each via
	/// btl_wep_get at indices -(loop*3+work+1), i.e. -1..-24. The level starts from scr_hensu[899],
	/// capped at loop*KEY_DIR_1 and at 100. Each shop bit needs at least one weapon because the
	/// pick takes a modulo by the list count. The method ends by zeroing scr_hensu[4320..4329].
	/// </summary>
	private void shop_random_wep_reset(GameLib app) {
		int loop;
		int item_lv;
		int work;
		
		loop  =  0;
		for (; loop < 8; loop++) {
			item_lv = app.scr_hensu[899];
			work = loop * KEY_DIR_1;
			if (work > 100) {
				work = 100;
			}
			if (item_lv > work) {
				item_lv = work;
			}
			shop_wep_list_init(app, 1 << loop);
			work = 0;
			for (; work < 3; work++) {
				btl_wep_get(app, app.have_item_list[srnd(app) % app.have_item_list_max], item_lv, 1, ((loop * 3 + work + 1) * -1), 0);
			}
		}
		loop = 0;
		for (; loop < 10; loop++) {
			app.scr_hensu[4320 + loop] = 0;
		}
	}
	/// <summary>
	/// Removes list entry list_idx and keeps the list packed. Mode 0 also frees its record, setting
	/// word 0 to -1 and zeroing the other seven, but only for record numbers 1..150.
	/// </summary>
	private void del_have_wep_item(GameLib  app, int list_idx, int mode) {
		int ref_idx;
		int wep_idx;
		int work;
		
		if (list_idx >= 0 && app.scr_hensu[1865 + list_idx] != -1) {
			if (mode == 0) {
				wep_idx = ((short)((app.scr_hensu[1865 + list_idx] >> 8) & 255) - 1) * 8;
				if(wep_idx >= 0 && wep_idx < 1200){
					app.scr_hensu[2045 + wep_idx] = (short)-1;
					ref_idx = 1;
					for (; ref_idx < 8; ref_idx++) {
						app.scr_hensu[2045 + wep_idx + ref_idx] = 0;
					}
				}
			}
			app.scr_hensu[1865 + list_idx] = -1;
			// Each empty slot from list_idx on is swapped with the next occupied one after it,
			// shifting later entries up one place in order.
			for (wep_idx = list_idx; wep_idx < 150; wep_idx++) {
				if (app.scr_hensu[1865 + wep_idx] == -1) {
					ref_idx = wep_idx + 1;
					for (; ref_idx < 150; ref_idx++) {
						if (app.scr_hensu[1865 + ref_idx] != -1) {
							work = app.scr_hensu[1865 + wep_idx];
							app.scr_hensu[1865 + wep_idx] = app.scr_hensu[1865 + ref_idx];
							app.scr_hensu[1865 + ref_idx] = (short)work;
							break;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Mode 0 clears one entry and its record without compacting, so later indices stay valid while
	/// removing several; any other mode only compacts the whole list. get_have_wep_list_top and the
	/// counting loops stop at the first -1, so a compacting call must follow.
	/// </summary>
	private void del_have_wep_item_list(GameLib  app, int list_idx, int mode) {
		int max;
		int wep_idx;
		int idx;
		
		if (mode == 0) {
			if (list_idx >= 0 && app.scr_hensu[1865 + list_idx] != -1) {
				wep_idx = ((short)((app.scr_hensu[1865 + list_idx] >> 8) & 255) - 1) * 8;
				if(wep_idx >= 0 && wep_idx < 1200){
					app.scr_hensu[2045 + wep_idx] = (short)-1;
					idx = 1;
					for (; idx < 8; idx++) {
						app.scr_hensu[2045 + wep_idx + idx] = 0;
					}
				}
				app.scr_hensu[1865 + list_idx] = -1;
				return;
			}
		} else {
			max = 0;
			for (; max < 150; max++) {
				if (app.scr_hensu[1865 + max] == -1) {
					wep_idx = max + 1;
					for (; wep_idx < 150; wep_idx++) {
						if (app.scr_hensu[1865 + wep_idx] != -1) {
							idx = app.scr_hensu[1865 + max];
							app.scr_hensu[1865 + max] = app.scr_hensu[1865 + wep_idx];
							app.scr_hensu[1865 + wep_idx] = (short)idx;
							break;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Saves font and color, sets white (or gray when rgb equals KEY_DIR_ANA_ALL), scans the four
	/// option types until one is 0 or below outside mode 2 or equals 21, then restores font and
	/// color.
	/// </summary>
	private void wep_option_draw(GameLib  app, int x, int y, int param_idx, int mode, int rgb = 100) {
		int[] opt_wdt_tbl = { 78, 166, 166, 166, 78 };

		int loop;
		int work;
		int tmp;
		int init_font;
		int col;

		init_font = setFont(0, KEY_DIR_6);
		col = shared_data.now_col;
		__setColor(app, 16777215);
		if (rgb == KEY_DIR_ANA_ALL) {
			__setColor(app, 9737364);
		}
		tmp = font_size / 2;
		for (loop = 0; loop < 4; loop++) {
			work = get_wep_param(app, param_idx, 10 + loop);
			if ((mode != 2 && work <= 0) || work == 21) {
				break;
			}
		} 
		__setColor(app, col);
		setFont(0, init_font);
	}
	/// <summary>
	/// Puts every occupied list index into shop_item_list at price 0 with mnuMax as the count, then
	/// sorts with no fixed leading entries.
	/// </summary>
	private void wep_list_set2(GameLib app, int chr, int sel_list_idx, int mode) {
		int work;
		int	mix_list_max;
		
		mix_list_max = 0;
		app.mnuMax = 0;
		for (work = 0; work < 150; work++) {
			if (app.scr_hensu[1865 + work] != -1) {
				app.shop_price_list[app.mnuMax] = 0;
				app.shop_item_list[app.mnuMax++] = (short)work;
			}
		}
		wep_sort_list(app, app.shop_item_list, mix_list_max, app.mnuMax);
	}
	/// <summary>
	/// Builds have_item_list for character chr. Mode 0 first adds its equipped weapons as 180+chr
	/// and 185+chr, unless the character's soubi_wep_chk_tbl row names a variable below its
	/// threshold, and mix_list_max counts them for wep_sort_list. Packed entries follow; in mode 0
	/// only weapons whose item_dat_tbl[id][3] has bit chr set are added.
	/// </summary>
	private void wep_list_set(GameLib app, int chr, int mode =  0) {
		int work;
		int work2;
		int mix_list_max  =  0;
		app.have_item_list_max = 0;
		if (mode == 1) {
			app.mnuMax = 0;
		}
		if (mode == 0) {
			if (app.scr_hensu[675 + chr] >= 90 && app.scr_hensu[675 + chr] < 170) {
				if (soubi_wep_chk_tbl[chr][0] == 0 || app.scr_hensu[soubi_wep_chk_tbl[chr][0]] >= soubi_wep_chk_tbl[chr][1]) {
					app.have_item_list[app.have_item_list_max++] = (short)(180 + chr);
					mix_list_max = 1;
				}
			}
			if (app.scr_hensu[985 + chr] >= 90 && app.scr_hensu[985 + chr] < 170) {
				if (soubi_wep_chk_tbl[chr][0] == 0 || app.scr_hensu[soubi_wep_chk_tbl[chr][0]] >= soubi_wep_chk_tbl[chr][1]) {
					app.have_item_list[app.have_item_list_max++] = (short)(185 + chr);
					mix_list_max++;
				}
			}
		}
		work = 0;
		for (; work < 150; work++) {
			if (app.scr_hensu[1865 + work] != -1) {
				work2 = (short)(app.scr_hensu[1865 + work] & 255) + 90;
				if ((item_dat_tbl[work2][3] & (1 << chr)) != 0 || mode == 1) {
					app.have_item_list[app.have_item_list_max++] = (short)work;
					// Mode 1 also fills the shop menu arrays with an experience value of level*6
					// plus the weapon's wep_add_exp_rate, at least 1; level 3 and rate 10 give 28.
					if (mode == 1) {
						app.shop_item_list[app.mnuMax] = (short)work;
						app.shop_price_list[app.mnuMax] = 0;
						app.shop_buy_num_list[app.mnuMax] = 0;
						app.custom_exp_list[app.mnuMax] = get_have_wep_atk(app, work, 2) * 6 + wep_add_exp_rate[work2 - 90];
						if (app.custom_exp_list[app.mnuMax] <= 0) {
							app.custom_exp_list[app.mnuMax] = 1;
						}
						app.mnuMax++;
					}
				}
			}
		}
		wep_sort_list(app, app.have_item_list, mix_list_max, app.have_item_list_max);
	}
	/// <summary>
	/// Highest level the next-experience lookup accepts: 998 for parameter 0, 99 for the rest.
	/// </summary>
	int next_para_lv_max(int para_idx) {
		int ret_val  =  99;
		if (para_idx == 0) {
			ret_val  =  998;
		}
		return ret_val;
	}
	/// <summary>
	/// Value cap for a parameter: 99999 for index 0, 999 otherwise.
	/// </summary>
	int max_para_get(int para_idx) {
		int ret_val  =  999;
		if (para_idx == 0) {
			ret_val  =  99999;
		}
		return ret_val;
	}
	/// <summary>
	/// Maps parameter index 0 to 0 and n to n + 1, so 1 becomes 2 and 2 becomes 3.
	/// </summary>
	int param_idx_get(int para_idx) {
		int work;
		work  =  para_idx;
		if (para_idx != 0) {
			work  =  2 + (para_idx - 1);
		}
		return work;
	}
	/// <summary>
	/// Bonus for paramLv levels: 60 per level for parameter 0, 4 otherwise; level 5 gives 300 or
	/// 20.
	/// </summary>
	int param_add_dat_get(int para_idx, int paramLv) {
		int work  =  paramLv * 4;
		if (para_idx == 0) {
			work  =  paramLv * 60;
		}
		return work;
	}
	/// <summary>
	/// Experience to the next level of parameter para_idx, whose level is scr_hensu[3489 +
	/// para_idx], plus add_lv. Below 99 it comes from the table; from 99 up to next_para_lv_max it
	/// is 999; at the limit it is 0. Parameter 0 is capped at 200, so level 150 gives 200, while
	/// parameter 1 at level 99 gives 0.
	/// </summary>
	int next_para_exp_get(GameLib  app, int para_idx, int add_lv =  0) {
		int tmp;
		int param_up_next_exp  =  0;
		tmp  =  next_para_lv_max(para_idx);
		if (app.scr_hensu[3489  +  para_idx] + add_lv < 99) {
			// this. is needed because the local of the same name hides the field.
			param_up_next_exp = this.param_up_next_exp[app.scr_hensu[3489 + para_idx] + add_lv];
		} else if (app.scr_hensu[3489 + para_idx] + add_lv < tmp) {
			param_up_next_exp = 999;
		} else {
			param_up_next_exp = 0;
		}
		if (param_up_next_exp != 0 && para_idx == 0 && param_up_next_exp > 200) {
			param_up_next_exp = 200;
		}
		return param_up_next_exp;
	}
}
