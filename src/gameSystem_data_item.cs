using System.Text;

/// <summary>
/// アイテム・装備データ
/// Counts: scr_flg[720 + id] for ids below 330, scr_flg[600 + id - 330] from 330, 0..99.
/// Weapons (item_dat_tbl[id][0] bit 0) are entries of the owned list at scr_hensu[1865..2014]
/// ((record << 8) | id - 90), each with an 8-word record at 2045 + (record - 1) * 8.
/// Equipment of character c: scr_hensu[soubi_idx_tbl[slot] + c]; the weapon slots 0 and 5 keep
/// their record in 1855 + c and 1860 + c.
/// </summary>
public partial class gameSystem
{
	private static int item_num_idx(int item)
	{
		if (item < 330)
		{
			return 720 + item;
		}
		return 600 + item - 330;
	}

	private bool item_wep_chk(int item)
	{
		return item >= 0 && item < item_dat_tbl.Length && (item_dat_tbl[item][0] & 1) != 0;
	}

	/// <summary>
	/// mode 0 counts what is carried, mode 1 also what the party has equipped.
	/// </summary>
	private int get_have_item_num(GameLib app, int item, int mode)
	{
		int ret;
		if (item < 0 || item >= item_dat_tbl.Length)
		{
			return 0;
		}
		if (item_wep_chk(item))
		{
			return get_have_wep_num(app, item, mode == 0 ? 1 : 0);
		}
		ret = app.scr_flg[item_num_idx(item)] & 0xff;
		if (mode == 1)
		{
			for (int chr = 0; chr < 8; chr++)
			{
				for (int slot = 1; slot < 5; slot++)
				{
					if (app.scr_hensu[soubi_idx_tbl[slot] + chr] == item)
					{
						ret++;
					}
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// Sets the carried count of item to num, within 0..99.
	/// </summary>
	private void item_dat_set2(GameLib app, int item, int num)
	{
		if (item < 0 || item >= item_dat_tbl.Length || item_wep_chk(item))
		{
			return;
		}
		if (num > 99)
			num = 99;
		if (num < 0)
			num = 0;
		app.scr_flg[item_num_idx(item)] = (sbyte)num;
	}

	/// <summary>
	/// Gives or takes app.item_chk_cnt of item. mode 0 takes, 1 and 3 give, 2 gives a weapon with
	/// the chest parameters in tbox_wep_param and, for other items, tells whether at least
	/// item_chk_cnt are carried. Returns 1 when all of it was done, else 0.
	/// </summary>
	private int item_chk(GameLib app, int item, int mode)
	{
		int cnt = app.item_chk_cnt;
		int have;
		int ret = 1;
		if (cnt <= 0)
			cnt = 1;
		if (item < 0 || item >= item_dat_tbl.Length)
		{
			return 0;
		}
		if (item_wep_chk(item))
		{
			if (mode == 0)
			{
				for (int i = 0; i < cnt; i++)
				{
					int idx = -1;
					for (int work = 0; work < 150; work++)
					{
						if (app.scr_hensu[1865 + work] != -1 && (app.scr_hensu[1865 + work] & 255) == item - 90)
						{
							idx = work;
							break;
						}
					}
					if (idx < 0)
					{
						ret = 0;
						break;
					}
					del_have_wep_item(app, idx, 0);
				}
			}
			else if (mode == 2)
			{
				short[] para = new short[app.tbox_wep_param.Length - 1];
				for (int i = 0; i < para.Length; i++)
				{
					para[i] = app.tbox_wep_param[i + 1];
				}
				if (add_have_wep_item(app, item, 0, para) < 0)
					ret = 0;
			}
			else
			{
				for (int i = 0; i < cnt; i++)
				{
					if (add_have_wep_item(app, item, 0) < 0)
					{
						ret = 0;
						break;
					}
				}
			}
			return ret;
		}
		have = app.scr_flg[item_num_idx(item)] & 0xff;
		if (mode == 0)
		{
			if (have < cnt)
			{
				ret = 0;
				cnt = have;
			}
			item_dat_set2(app, item, have - cnt);
		}
		else if (mode == 2)
		{
			if (have < cnt)
				ret = 0;
		}
		else
		{
			if (have + cnt > 99)
				ret = 0;
			item_dat_set2(app, item, have + cnt);
		}
		return ret;
	}

	/// <summary>
	/// 0 items, 1 weapons, 2 armour, 3 accessories: the colour and chest category of an item.
	/// </summary>
	private int get_item_group(GameLib app, int item)
	{
		if (item < 0 || item >= item_dat_tbl.Length)
			return 0;
		if ((item_dat_tbl[item][0] & 1) != 0)
			return 1;
		if ((item_dat_tbl[item][0] & 2) != 0)
			return 2;
		if ((item_dat_tbl[item][0] & 4) != 0)
			return 3;
		return 0;
	}

	/// <summary>
	/// Icon pattern of an item: one per group, from pattern 88.
	/// </summary>
	private int item_icon_ptn_get(GameLib app, int item)
	{
		return 88 + get_item_group(app, item);
	}

	private int get_item_icon(int item)
	{
		return item_icon_ptn_get(gameLibWork, item);
	}

	private int tex_fbx_chg_soubi_chk(int item)
	{
		if (item >= 0 && item < item_dat_tbl.Length && (item_dat_tbl[item][0] & 3) != 0)
			return 1;
		return 0;
	}

	//-----------------------
	// 所持リスト
	//-----------------------
	private void have_item_list_reset(GameLib app)
	{
		for (int i = 0; i < app.have_item_list.Length; i++)
		{
			app.have_item_list[i] = 9999;
		}
		app.have_item_list_max = 0;
	}

	/// <summary>
	/// A new game: the counts were cleared with scr_flg, so the list starts empty.
	/// </summary>
	private void have_item_list_init(GameLib app)
	{
		have_item_list_reset(app);
	}

	private int have_item_list_idx_get(GameLib app, int item)
	{
		for (int i = 0; i < app.have_item_list_max; i++)
		{
			if (app.have_item_list[i] == item)
				return i;
		}
		return -1;
	}

	/// <summary>
	/// grp 0: the carried items that are not equipment; 1: the carried equipment (weapons as owned
	/// list indices); 2: the skills of the shown character.
	/// </summary>
	private void item_list_make(GameLib app, int grp)
	{
		have_item_list_reset(app);
		if (grp == 2)
		{
			int chr = app.scr_hensu[1211 + app.show_chr];
			if (chr < 0)
				chr = 0;
			for (int i = 1; i < 15 * 16 && app.have_item_list_max < app.have_item_list.Length; i++)
			{
				if (sint_bit_get(app, app.scr_hensu, 763 + chr * 15, 15, i) != 0)
				{
					app.have_item_list[app.have_item_list_max++] = (short)(i - 1);
				}
			}
			return;
		}
		if (grp == 1)
		{
			for (int work = 0; work < 150; work++)
			{
				if (app.scr_hensu[1865 + work] == -1)
					break;
				app.have_item_list[app.have_item_list_max++] = (short)work;
			}
		}
		for (int i = 0; i < item_dat_tbl.Length && app.have_item_list_max < app.have_item_list.Length; i++)
		{
			if ((item_dat_tbl[i][0] & 1) != 0)
				continue;
			if ((grp == 0) == ((item_dat_tbl[i][0] & 6) != 0))
				continue;
			if ((app.scr_flg[item_num_idx(i)] & 0xff) > 0)
			{
				app.have_item_list[app.have_item_list_max++] = (short)i;
			}
		}
	}

	/// <summary>
	/// Adds the skills of kind type (skill_data_tbl column 0) that the list does not yet hold.
	/// </summary>
	private void item_list_make_sub(GameLib app, int type)
	{
		int chr = app.scr_hensu[1211 + app.show_chr];
		if (chr < 0 || skill_data_tbl == null)
			return;
		for (int i = 1; i < 15 * 16 && i - 1 < skill_data_tbl.Length && app.have_item_list_max < app.have_item_list.Length; i++)
		{
			if (sint_bit_get(app, app.scr_hensu, 763 + chr * 15, 15, i) != 0 && skill_data_tbl[i - 1] != null
				&& skill_data_tbl[i - 1].Length > 0 && skill_data_tbl[i - 1][0] == type && have_item_list_idx_get(app, i - 1) < 0)
			{
				app.have_item_list[app.have_item_list_max++] = (short)(i - 1);
			}
		}
	}

	/// <summary>
	/// Keeps the cursor of a one-column list of lines rows from sta in view. Returns the cursor;
	/// the keys move it in item_csr_ctrl, which the caller runs after this.
	/// </summary>
	private int item_list_ctrl(GameLib app, int idx, int sta, int ofs, int lines, int mode)
	{
		int max = app.have_item_list_max;
		if (max <= 0)
			return 0;
		if (idx < sta)
			app.itemIdxSta = idx;
		else if (idx >= sta + lines)
			app.itemIdxSta = idx - lines + 1;
		return idx;
	}

	/// <summary>
	/// Draws lines rows of list from sta, each the text str_tbl[list[n]], pitch apart; the row cur
	/// gets the cursor (cur -2 hides it).
	/// </summary>
	private void item_list_draw(GameLib app, int x, int y, int w, int h, int ofsx, int pitch, short[] list, string[] str_tbl, ref int sta, int lines, int max, int col_num, int idx, int cur, int mode, int opt)
	{
		if (sta > max - lines)
			sta = max - lines;
		if (sta < 0)
			sta = 0;
		for (int i = sta; i < sta + lines && i < max; i++)
		{
			int yy = y + (i - sta) * pitch;
			int flg = 2048;
			if (i == idx && cur != -2)
			{
				flg |= 1 << 20;
			}
			int ofs = draw_win_cur_area(app, x + ofsx, yy, w, h, flg, KEY_DIR_6);
			__setColor(app, (i == idx && cur != -2) ? 16776960 : 16777215);
			if (list[i] >= 0 && list[i] < str_tbl.Length)
			{
				drawString_sub(app, str_tbl[list[i]], x + ofsx + 20 + ofs, yy + h / 2 - 10 + ofs, 0);
			}
		}
		__setColor(app, 16777215);
	}

	/// <summary>
	/// Battle use: the first carried item of the healing kinds (item_dat_tbl column 2 from 1 to 5)
	/// when character chr is below hp_per percent of its HP. -1 when none is to be used.
	/// </summary>
	private int best_heel_item_get(GameLib app, int chr, int hp_per)
	{
		int best = -1;
		int best_kind = 0;
		if (app.btl_chr_hp_max[chr] <= 0 || app.btl_chr_hp[chr] * 100 / app.btl_chr_hp_max[chr] >= hp_per)
			return -1;
		item_list_make(app, 0);
		for (int i = 0; i < app.have_item_list_max; i++)
		{
			int kind = item_dat_tbl[app.have_item_list[i]][2];
			if (kind >= 1 && kind <= 5 && kind > best_kind)
			{
				best = i;
				best_kind = kind;
			}
		}
		return best;
	}

	//-----------------------
	// 装備
	//-----------------------
	private void wep_work_init(GameLib app)
	{
		for (int i = 0; i < 180; i++)
		{
			app.scr_hensu[1865 + i] = -1;
		}
		for (int i = 0; i < 180; i++)
		{
			app.scr_hensu[2045 + i * 8] = -1;
			for (int j = 1; j < 8; j++)
			{
				app.scr_hensu[2045 + i * 8 + j] = 0;
			}
		}
		for (int i = 0; i < 5; i++)
		{
			app.scr_hensu[1855 + i] = 0;
			app.scr_hensu[1860 + i] = 0;
		}
	}

	/// <summary>
	/// First free owned weapon record (word 0 is -1), 0-based; -1 when all 150 are used.
	/// </summary>
	private int get_empty_wep_work(GameLib app)
	{
		for (int i = 0; i < 150; i++)
		{
			if (app.scr_hensu[2045 + i * 8] == -1)
				return i;
		}
		return -1;
	}

	/// <summary>
	/// Frees the owned records that neither the owned list nor an equipped weapon points at.
	/// </summary>
	private void wep_work_err_chk(GameLib app)
	{
		bool[] used = new bool[150];
		int rec;
		for (int work = 0; work < 150; work++)
		{
			if (app.scr_hensu[1865 + work] == -1)
				continue;
			rec = ((app.scr_hensu[1865 + work] >> 8) & 255) - 1;
			if (rec >= 0 && rec < 150)
				used[rec] = true;
		}
		for (int chr = 0; chr < 5; chr++)
		{
			rec = app.scr_hensu[1855 + chr] - 1;
			if (app.scr_hensu[675 + chr] >= 0 && rec >= 0 && rec < 150)
				used[rec] = true;
			rec = app.scr_hensu[1860 + chr] - 1;
			if (app.scr_hensu[985 + chr] >= 0 && rec >= 0 && rec < 150)
				used[rec] = true;
		}
		for (int i = 0; i < 150; i++)
		{
			if (!used[i] && app.scr_hensu[2045 + i * 8] != -1)
			{
				app.scr_hensu[2045 + i * 8] = -1;
				for (int j = 1; j < 8; j++)
				{
					app.scr_hensu[2045 + i * 8 + j] = 0;
				}
			}
		}
	}

	/// <summary>
	/// Number of option slots of weapon record param_idx (types 10..13 that are set).
	/// </summary>
	private int get_wep_slot_num(GameLib app, int param_idx)
	{
		int ret = 0;
		for (int i = 0; i < 4; i++)
		{
			if (get_wep_param(app, param_idx, 10 + i) > 0)
				ret++;
		}
		return ret;
	}

	/// <summary>
	/// Weapon name with its upgrade level and quality marks: "+lv" after the name, a star per
	/// quality step.
	/// </summary>
	private string get_wep_name_code(GameLib app, int item, int lv, int quality, int mode)
	{
		StringBuilder sb = new StringBuilder();
		if (item >= 0 && item < item_nam_tbl.Length)
			sb.Append(item_nam_tbl[item]);
		if (lv > 0)
			sb.Append("+" + lv);
		for (int i = 0; i < quality; i++)
			sb.Append("*");
		return sb.ToString();
	}

	/// <summary>
	/// Name of owned list entry list_idx (180 up: equipped weapons as chk_have_wep_slot reads
	/// them).
	/// </summary>
	private string get_have_wep_name_code(GameLib app, int list_idx, int mode)
	{
		int item;
		int param;
		if (list_idx >= 185)
		{
			item = app.scr_hensu[985 + (list_idx - 185)];
			param = app.scr_hensu[1860 + (list_idx - 185)];
		}
		else if (list_idx >= 180)
		{
			item = app.scr_hensu[675 + (list_idx - 180)];
			param = app.scr_hensu[1855 + (list_idx - 180)];
		}
		else
		{
			item = (app.scr_hensu[1865 + list_idx] & 255) + 90;
			param = (app.scr_hensu[1865 + list_idx] >> 8) & 255;
		}
		return get_wep_name_code(app, item, get_wep_param(app, param, 1), get_wep_slot_num(app, (short)param), mode);
	}

	/// <summary>
	/// Colour index for an owned weapon: the number of its option slots.
	/// </summary>
	private int get_have_wep_col_num(GameLib app, int param_idx)
	{
		return get_wep_slot_num(app, (short)param_idx);
	}

	private int shop_have_wep_col_num(GameLib app, int param_idx)
	{
		return get_wep_slot_num(app, (short)param_idx);
	}

	/// <summary>
	/// Defence value of an armour or accessory piece; 0 for anything else.
	/// </summary>
	private int get_soubi_dat(GameLib app, int item)
	{
		if (item >= 170 && item < 226 && item - 170 < amr_def_tbl.Length)
			return amr_def_tbl[item - 170];
		return 0;
	}

	/// <summary>
	/// Equips item on slot of character chr. item is a carried item, or for the weapon slots the
	/// packed (record &lt;&lt; KEY_DIR_2) | id; 9999 takes the slot off. A new_item from 0 is put
	/// on as a new piece, not taken from the bag.
	/// </summary>
	private void item_soubi(GameLib app, int slot, int item, int chr, int new_item, int mode)
	{
		item_soubi_sub(app, slot, item, chr, new_item, 0, mode);
	}

	/// <summary>
	/// As item_soubi. no_bag 1 leaves the bag as it is (a trial fitting); tex_skip 1 leaves the
	/// model textures.
	/// </summary>
	private void item_soubi_sub(GameLib app, int slot, int item, int chr, int new_item, int no_bag, int tex_skip)
	{
		int base_idx = soubi_idx_tbl[slot];
		bool wep = (slot == 0 || slot == 5);
		int cage = (slot == 0) ? 1855 : 1860;
		int old = app.scr_hensu[base_idx + chr];
		if (no_bag == 0 && old >= 0)
		{
			if (wep)
			{
				int rec = app.scr_hensu[cage + chr];
				app.scr_hensu[base_idx + chr] = -1;
				if (rec > 0)
				{
					add_have_wep_item(app, (rec << KEY_DIR_2) | old, 1);
				}
			}
			else
			{
				item_dat_set2(app, old, (app.scr_flg[item_num_idx(old)] & 0xff) + 1);
			}
		}
		app.scr_hensu[base_idx + chr] = -1;
		if (wep)
		{
			app.scr_hensu[cage + chr] = 0;
		}
		if (new_item >= 0)
		{
			app.scr_hensu[base_idx + chr] = (short)new_item;
			if (wep)
			{
				int pos = get_empty_wep_work(app);
				if (pos >= 0)
				{
					app.scr_hensu[2045 + pos * 8] = 0;
					for (int j = 1; j < 8; j++)
					{
						app.scr_hensu[2045 + pos * 8 + j] = 0;
					}
					app.scr_hensu[cage + chr] = (short)(pos + 1);
				}
			}
		}
		else if (item >= 0 && item != 9999)
		{
			if (wep)
			{
				int id = item & 65535;
				int rec = (item >> KEY_DIR_2) & 65535;
				app.scr_hensu[base_idx + chr] = (short)id;
				app.scr_hensu[cage + chr] = (short)rec;
				if (no_bag == 0)
				{
					int list_idx = get_have_wep_list_idx(app, ((rec & 255) << 8) | ((id - 90) & 255));
					if (list_idx >= 0)
					{
						del_have_wep_item(app, list_idx, 1);
					}
				}
			}
			else
			{
				app.scr_hensu[base_idx + chr] = (short)item;
				if (no_bag == 0)
				{
					item_dat_set2(app, item, (app.scr_flg[item_num_idx(item)] & 0xff) - 1);
				}
			}
		}
	}

	/// <summary>
	/// Number of characters (ids 0..7) that wear item; mode 0 counts every slot.
	/// </summary>
	private int all_chr_soubi_chk(GameLib app, int item, int mode)
	{
		int ret = 0;
		for (int chr = 0; chr < 8; chr++)
		{
			for (int slot = 0; slot < 6; slot++)
			{
				if (app.scr_hensu[soubi_idx_tbl[slot] + chr] == item)
				{
					ret++;
					break;
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// 1 when the character at formation position pos wears item on one of its slots.
	/// </summary>
	private int chr_soubi_chk(GameLib app, int pos, int item)
	{
		int chr = app.scr_hensu[1211 + pos];
		if (chr < 0)
			return 0;
		for (int slot = 0; slot < 6; slot++)
		{
			if (app.scr_hensu[soubi_idx_tbl[slot] + chr] == item)
				return 1;
		}
		return 0;
	}

	/// <summary>
	/// Fills have_item_list with what slot of character chr can take: owned weapons for the
	/// weapon slots, carried pieces of the slot's kind otherwise, then 9999 to take it off.
	/// </summary>
	private void soubi_list_set(GameLib app, int chr, int slot)
	{
		soubi_list_set_sub(app, chr, slot);
		if (app.have_item_list_max < app.have_item_list.Length)
		{
			app.have_item_list[app.have_item_list_max++] = 9999;
		}
	}

	private void soubi_list_set_sub(GameLib app, int chr, int slot)
	{
		have_item_list_reset(app);
		if (slot == 0 || slot == 5)
		{
			for (int work = 0; work < 150; work++)
			{
				if (app.scr_hensu[1865 + work] == -1)
					break;
				int id = (app.scr_hensu[1865 + work] & 255) + 90;
				if (id < item_dat_tbl.Length && (item_dat_tbl[id][3] & (1 << chr)) != 0)
				{
					app.have_item_list[app.have_item_list_max++] = (short)work;
				}
			}
			return;
		}
		int kind = (slot == 1) ? 2 : 4;
		for (int i = 0; i < item_dat_tbl.Length && app.have_item_list_max < app.have_item_list.Length; i++)
		{
			if ((item_dat_tbl[i][0] & kind) != 0 && (item_dat_tbl[i][3] & (1 << chr)) != 0 && (app.scr_flg[item_num_idx(i)] & 0xff) > 0)
			{
				app.have_item_list[app.have_item_list_max++] = (short)i;
			}
		}
	}

	/// <summary>
	/// Stat idx of character chr as chr_para_get mode idx (0 attack, 1 defence, 2..5 without
	/// equipment). mode 2 gives the value without its limit.
	/// </summary>
	private int get_stat(GameLib app, int chr, int idx, int mode)
	{
		if (chr < 0)
			return 0;
		return chr_para_get(app, chr, idx);
	}

	/// <summary>
	/// The level-up record of character chr: the base stats at its level (scr_hensu[899 + chr])
	/// from the growth tables. mode 2 also fills HP and SP.
	/// </summary>
	private void lvup_dat_set(GameLib app, int chr, int mode)
	{
		int lv = app.scr_hensu[899 + chr];
		if (lv < 1)
			lv = 1;
		sint_set2(app, app.scr_hensu, 563 + chr, 1284 + chr, 20 + lv * 10);
		app.scr_hensu[579 + chr] = (short)(5 + lv * 2);
		app.scr_hensu[635 + chr] = (short)(5 + lv * 2);
		app.scr_hensu[651 + chr] = (short)(3 + lv * 2);
		app.scr_hensu[659 + chr] = (short)(3 + lv);
		app.scr_hensu[667 + chr] = (short)(3 + lv);
		if (mode == 2)
		{
			sint_set2(app, app.scr_hensu, 555 + chr, 1276 + chr, chr_para_get(app, chr, 8));
			app.scr_hensu[571 + chr] = (short)chr_para_get(app, chr, 9);
		}
	}

	//-----------------------
	// 名前 (scr_flg[1272 + n * 20]: 長さ, UTF-8)
	//-----------------------
	private void name_data_set(GameLib app, string name, int idx)
	{
		byte[] b = Encoding.UTF8.GetBytes(name == null ? "" : name);
		int len = b.Length;
		if (len > 19)
			len = 19;
		app.scr_flg[1272 + idx * 20] = (sbyte)len;
		for (int i = 0; i < 19; i++)
		{
			app.scr_flg[1272 + idx * 20 + 1 + i] = (sbyte)(i < len ? b[i] : 0);
		}
	}

	private void name_str_set(GameLib app, int idx)
	{
		int len = app.scr_flg[1272 + idx * 20];
		if (len < 0)
			len = 0;
		byte[] b = new byte[len];
		for (int i = 0; i < len; i++)
		{
			b[i] = (byte)app.scr_flg[1272 + idx * 20 + 1 + i];
		}
		app.ply_name_tbl[idx] = Encoding.UTF8.GetString(b);
	}
}
