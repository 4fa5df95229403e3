//gameSystem.cs
using UnityEngine;

public partial class gameSystem
{

	private long dam_draw_req(GameLib app, int idx, long damage, int flg, int time, int wait)
	{
		int work = 0;
		// The attacker index comes from the head of btl_act_que_tbl. When bit 8 of other_flg is
		// set, Attack_Target replaces it. This index is used for every redirect to the attacker
		// and is stored in column 1 of the queued entry.
		int atk_idx = (int)app.btl_act_que_tbl[0];
		if ((app.other_flg & 8) != 0)
		{
			atk_idx = app.Attack_Target;
		}
		if (damage < 0L)
		{
			if (flg != KEY_DIR_12 && flg != 8)
			{
				// damage_counter_stop is given the magnitude, and the sign is put back afterwards.
				// The rest of this branch then works on the negative value.
				damage = damage_counter_stop(app, damage * -1L, 0) * -1L;
				if (damage < 0L && flg != KEY_DIR_11 && flg != KEY_DIR_15 && flg != KEY_DIR_18)
				{
					// An enemy target (idx at or above btl_ply_max) with bit 1 of btl_chr_flg set
					// is clamped to -1.
					if ((app.btl_chr_flg[idx] & 1) != 0 && idx >= app.btl_ply_max)
					{
						damage = -1L;
					}
					if (app.btl_com_dat == 1 || app.btl_com_dat == 9)
					{
						// The guards on KEY_DIR_10 and 7 keep these redirects off requests that
						// already carry the redirect flag. Each redirect itself uses KEY_DIR_10.
						if ((app.btl_chr_flg2[idx] & 65536) != 0 && flg != KEY_DIR_10 && flg != 7)
						{
							this.dam_draw_req_sub(app, this.btl_main_chr_get(app, atk_idx), damage, wait, KEY_DIR_10);
							damage = 0L;
						}
						else if ((app.btl_chr_flg[idx] & 536870912) != 0 && flg != KEY_DIR_10 && flg != 7)
						{
							this.dam_draw_req_sub(app, this.btl_main_chr_get(app, atk_idx), damage, wait, KEY_DIR_10);
							// This mask is 536870912 + 8192. It clears the bit just tested and
							// also the bit that btl_com_dat 2 tests, so one use spends both.
							app.btl_chr_flg[idx] &= ~536879104;
							damage = 0L;
						}
						else if (this.btl_flg_chk(app, idx, -2139095040, 3) != 0 || (idx >= app.btl_ply_max && (app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_6] & 8192) != 0))
						{
							app.btl_chr_flg3[idx] &= ~12582912;
							damage = 0L;
						}
						else if ((app.btl_chr_flg2[idx] & 128) != 0 && (int)this.skill_data_tbl[app.skillIdxSta][9] != 314)
						{
							damage = -1L;
						}
						else if (app.btl_com_dat == 1 && idx < app.btl_ply_max)
						{
							// The effect value is a percent sent to the attacker while the target
							// still takes the full amount. For example, damage -200 at rate 30
							// sends -60.
							int rate = this.soubi_kouka_chk_sub(app, idx, 147, 1);
							if (rate != 0 && flg != KEY_DIR_10 && flg != 7)
							{
								this.dam_draw_req_sub(app, this.btl_main_chr_get(app, atk_idx), damage * (long)rate / 100L, wait, KEY_DIR_10);
							}
						}
						if (damage != 0L && this.soubi_kouka_chk_sub(app, idx, 241, 1) != 0 && flg != KEY_DIR_10 && flg != 7)
						{
							// Integer division truncates toward zero. For example, -95 sends -9 to
							// the attacker, and the target keeps -86.
							this.dam_draw_req_sub(app, this.btl_main_chr_get(app, atk_idx), damage / 10L, wait, KEY_DIR_10);
							damage -= damage / 10L;
						}
					}
					else if (app.btl_com_dat == 2)
					{
						if ((app.btl_chr_flg[idx] & 8192) != 0 && flg != KEY_DIR_10 && flg != 7)
						{
							this.dam_draw_req_sub(app, this.btl_main_chr_get(app, atk_idx), damage, wait, KEY_DIR_10);
							app.btl_chr_flg[idx] &= ~536879104;
							damage = 0L;
						}
						else if ((app.btl_chr_flg2[idx] & 16384) != 0 && flg != KEY_DIR_10 && flg != 7)
						{
							this.dam_draw_req_sub(app, this.btl_main_chr_get(app, atk_idx), damage, wait, KEY_DIR_10);
							damage = 0L;
						}
						else if (this.btl_flg_chk(app, idx, -2143289344, 3) != 0)
						{
							app.btl_chr_flg3[idx] &= ~12582912;
							damage = 0L;
						}
						else if (this.soubi_kouka_chk_sub(app, idx, 139, 1) != 0 && this.btl_chr_hpw_get(app, idx) < this.btl_chr_hpmax_get(app, idx) / 5)
						{
							damage = 0L;
						}
						else if ((app.btl_chr_flg2[idx] & 32768) != 0)
						{
							damage = -1L;
						}
						else if (this.soubi_kouka_chk_sub(app, idx, 187, 1) != 0 && (int)this.skill_data_tbl[app.skillIdxSta][9] == 137)
						{
							damage = -1L;
						}
						else if ((this.soubi_kouka_chk_sub(app, idx, 253, 1) != 0 && (int)this.skill_data_tbl[app.skillIdxSta][1] == 1) || (this.soubi_kouka_chk_sub(app, idx, 254, 1) != 0 && (int)this.skill_data_tbl[app.skillIdxSta][1] == 2) || (this.soubi_kouka_chk_sub(app, idx, 255, 1) != 0 && (int)this.skill_data_tbl[app.skillIdxSta][1] == 4))
						{
							damage = -1L;
						}
					}
					// This check runs after the command-specific branches, so these bits zero the
					// value whatever those branches decided.
					if ((app.btl_chr_flg[idx] & 1077936128) != 0)
					{
						damage = 0L;
					}
					switch (flg)
					{
						case 25:
						case 27:
						case 28:
						case KEY_DIR_15:
						case KEY_DIR_18:
						case KEY_DIR_6:
						case 1:
						case KEY_DIR_16:
						case KEY_DIR_17:
							break;
						default:
							if (damage != 0L)
							{
								if (atk_idx >= app.btl_ply_max)
								{
									// A monster attacker whose btl_mst_zoku value matches one of
									// four btl_chr_flg3 bits flips the sign and sets flg to 0. All
									// four bits are then cleared: 16384 + 262144 + 16777216 +
									// 67108864 = 84164608.
									if (((app.btl_chr_flg3[idx] & 16384) != 0 && app.btl_mst_zoku[atk_idx - app.btl_ply_max] == 1) || ((app.btl_chr_flg3[idx] & 262144) != 0 && app.btl_mst_zoku[atk_idx - app.btl_ply_max] == 2) || ((app.btl_chr_flg3[idx] & 16777216) != 0 && app.btl_mst_zoku[atk_idx - app.btl_ply_max] == 3) || ((app.btl_chr_flg3[idx] & 67108864) != 0 && app.btl_mst_zoku[atk_idx - app.btl_ply_max] == 4))
									{
										if (flg == 2)
										{
											app.nor_atk_heel_flg = true;
										}
										damage *= -1L;
										flg = 0;
										app.btl_chr_flg3[idx] &= ~84164608;
									}
								}
								if ((app.btl_chr_stat[idx] & 8192) != 0 && damage < 0L && (app.btl_chr_flg[idx] & 134217728) == 0)
								{
									// With stat bit 8192 set and btl_chr_flg bit 134217728 clear,
									// any remaining negative amount becomes minus the full max HP.
									damage = (long)(app.btl_chr_hp_max[idx] * -1);
								}
							}
							break;
					}
				}
				if (damage < 0L && flg != KEY_DIR_11 && flg != KEY_DIR_13 && flg != KEY_DIR_14 && flg != KEY_DIR_15 && flg != KEY_DIR_18 && flg != KEY_DIR_6 && flg != 1 && flg != KEY_DIR_16 && flg != KEY_DIR_17)
				{
					if (app.btl_com_dat == 1 || app.btl_com_dat == 9)
					{
						// This is a second, one-shot sign flip. The tested btl_chr_flg3 bit is
						// cleared once it is used.
						if (this.btl_flg_chk(app, idx, 131072, 3) != 0)
						{
							if (flg == 2)
							{
								app.nor_atk_heel_flg = true;
							}
							damage *= -1L;
							flg = 0;
							app.btl_chr_flg3[idx] &= ~131072;
						}
					}
					if (app.btl_com_dat == 2 && this.btl_flg_chk(app, idx, 32768, 3) != 0)
					{
						damage *= -1L;
						flg = 0;
						app.btl_chr_flg3[idx] &= ~32768;
					}
				}
				damage = this.damage_counter_stop2(app, damage, 1);
			}
			if (app.scr_hensu[478] == 215 && damage < 0L && idx >= app.btl_ply_max)
			{
				app.btl_damage_flg = true;
			}
		}
		else if (damage > 0L)
		{
			// The attacker's effect 129 raises a positive amount by a percent before it is capped.
			// For example, 100 at 20 gives 120.
			work = this.soubi_kouka_chk_sub(app, atk_idx, 129, 1);
			if (work != 0)
			{
				damage += damage * (long)work / 100L;
			}
			damage = this.damage_counter_stop(app, damage, 1);
			if ((app.btl_chr_stat[idx] & 32768) != 0)
			{
				damage = 0L;
			}
			switch (flg)
			{
				case 8:
				case 25:
				case 27:
				case 28:
				case KEY_DIR_15:
				case KEY_DIR_18:
				case KEY_DIR_6:
				case 1:
				case KEY_DIR_16:
				case KEY_DIR_17:
					break;
				default:
					// Unless flg is one of the excluded cases, btl_chr_flg2 bit 1048576 turns a
					// positive amount negative.
					if ((app.btl_chr_flg2[idx] & 1048576) != 0)
					{
						damage *= -1L;
					}
					break;
			}
		}
		// Column 0 holding -1 marks a free slot, and the first free slot of the 3000 is filled. If
		// none is free, nothing is queued, but the adjusted value is still returned.
		for (work = 0; work < 3000; work++)
		{
			if (app.req_dam_tbl[work][0] == -1)
			{
				app.req_dam_tbl[work][0] = (short)idx;
				app.req_dam_tbl_num[work] = damage;
				app.req_dam_tbl[work][2] = (short)flg;
				app.req_dam_tbl[work][3] = (short)time;
				// Column 6 keeps a copy of the display time, and it is kept equal to column 3
				// after any lengthening.
				app.req_dam_tbl[work][6] = app.req_dam_tbl[work][3];
				app.req_dam_tbl[work][4] = (short)(wait + app.btl_req_wait_time[idx]);
				app.req_dam_tbl[work][5] = (short)app.dam_draw_position;
				app.req_dam_tbl[work][1] = (short)atk_idx;
				app.req_dam_tbl[work][7] = 0;
				if (app.btl_auto_flg)
				{
					if ((int)app.req_dam_tbl[work][4] < 0)
					{
						// In auto battle, a negative wait becomes half its magnitude. For example,
						// -10 becomes 5. A non-negative wait becomes 0.
						app.req_dam_tbl[work][4] = (short)((int)app.req_dam_tbl[work][4] * -1 / 2);
					}
					else
					{
						app.req_dam_tbl[work][4] = 0;
					}
				}
				else
				{
					if ((int)app.req_dam_tbl[work][4] < 0)
					{
						app.req_dam_tbl[work][4] = (short)((int)app.req_dam_tbl[work][4] * -1);
					}
					int digits = this.damage_bunkai_set(app, work, damage);
					if (digits >= 4)
					{
						// For values of four or more digits, the display time grows by the digit
						// count minus 2. For example, 5 digits add 3.
						app.req_dam_tbl[work][3] += (short)(digits - 2);
						app.req_dam_tbl[work][6] = app.req_dam_tbl[work][3];
					}
				}
				if ((int)app.dam_req_idx_max < work + 1)
				{
					app.dam_req_idx_max = (short)(work + 1);
				}
				break;
			}
		}
		if (damage < 0L && flg != KEY_DIR_11 && flg != KEY_DIR_13 && flg != KEY_DIR_14 && flg != KEY_DIR_15 && flg != KEY_DIR_18 && flg != KEY_DIR_6 && flg != 1 && flg != KEY_DIR_16 && flg != KEY_DIR_17)
		{
			// Equipment effect 330 on the target queues an extra positive entry worth a percent of
			// the magnitude, delayed by KEY_DIR_SC_UP. For example, -150 at 20 queues 30.
			work = this.soubi_kouka_chk_sub(app, idx, 330, 1);
			// A target whose heals turn into damage (btl_chr_flg2 bit 1048576) gets none: the
			// queued heal would come back negative and run this block again without end.
			if (work != 0 && (app.btl_chr_flg2[idx] & 1048576) == 0)
			{
				long add_damage = damage * -1L * (long)work / 100L;
				if (add_damage > 0L)
				{
					this.dam_draw_req(app, idx, add_damage, 0, time, wait + KEY_DIR_SC_UP);
				}
			}
		}
		// The return value is the same figure stored in req_dam_tbl_num when a slot was found.
		return damage;
	}

	private int d_flg_chr_get(GameLib app, int tag_idx, int flg_chk, int mode)
	{
		// The search returns the first party member other than tag_idx whose btl_chr_flg3 matches
		// flg_chk and whose kabau_idx points at tag_idx. Only mode 3 can match, and -1 means none
		// was found.
		int result = -1;
		for (int i = 0; i < (int)app.btl_ply_max; i++)
		{
			if (i != tag_idx && mode == 3 && (app.btl_chr_flg3[i] & flg_chk) != 0 && (int)app.kabau_idx[i] == tag_idx)
			{
				result = i;
				break;
			}
		}
		return result;
	}
}
