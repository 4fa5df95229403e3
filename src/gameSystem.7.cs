/*
 * Manages the three on-screen bust-up portrait positions (0 to 2) and searches the six-entry
 * lineup arrays. bup_set loads a portrait's pattern into image slot 4 plus its position, computes
 * its screen position and sets draw flag bit 512. bup_clr and bup_init reset position state, and
 * bup_clr drops that bit once all three positions are empty. hen_player_reset rebuilds a compact
 * copy of the lineup and keeps scr_hensu[1219] pointing at a member of it.
 */
using UnityEngine;

public partial class gameSystem
{

	/// <summary>
	/// Resets position state first, then deletes image slots 4 to 6 and slot 3, and marks no
	/// pattern as read.
	/// </summary>
	private void ctl_img_free(gameSystem.GameLib app)
	{
		this.bup_init(app);
		for (int i = 0; i < 3; i++)
		{
			image_delete(app, 4 + i);
		}
		app.bup_read_idx = -1;
		image_delete(app, 3);
	}

	/// <summary>
	/// Empty positions hold bupNum 0 and bupChr 30, and no position is active (bup_active_pos -1).
	/// </summary>
	private void bup_init(gameSystem.GameLib app)
	{
		for (int num = 0; num < 3; num++)
		{
			app.bupNum[num] = 0;
			app.bupChr[num] = 30;
			app.bupOldNum[num] = (app.bupImg[num] = 0);
			app.face_type[num] = 0;
			app.mouth_type[num] = 0;
			app.tere_type[num] = 0;
			app.face_sub_type[num] = 0;
			app.mouth_sub_type[num] = 0;
		}
		app.bup_active_num = 99;
		app.bup_active_pos = -1;
	}

	/// <summary>
	/// num 0 clears pos, and pos 3 clears all three positions. Any other num selects row num-1 of
	/// bup_num_tbl. Every num of 13 or more shares row 12, loads into slot 4 alone and leaves no
	/// position active.
	/// </summary>
	private void bup_set(gameSystem.GameLib app, int num, int pos)
	{
		int i;
		int num2 = 0;
		int num3 = 0;
		app.map_rewrite_flg = 1;
		if (num != 0)
		{
			int num4 = num - 1;
			i = (int)app.bupNum[pos];
			if (num < 13)
			{
				app.bupNum[pos] = bup_num_tbl[num4][0];
				app.bupChr[pos] = bup_num_tbl[num4][2];
				num2 = bup_num_tbl[num4][3];
				num3 = bup_num_tbl[num4][4];
				app.bup_active_pos = (short)pos;
			}
			else
			{
				app.bupNum[pos] = bup_num_tbl[12][0];
				app.bupChr[pos] = bup_num_tbl[12][2];
				num2 = bup_num_tbl[12][3];
				num3 = bup_num_tbl[12][4];
				app.bup_active_pos = -1;
			}
			// Images are reloaded only when the requested num differs from the one already shown
			// at pos.
			if (app.bupImg[pos] != (sbyte)num)
			{
				if (num <= 12)
				{
					// The other positions' slots are deleted only when they showed the same bupNum
					// this position is replacing.
					if (i != (int)app.bupNum[pos])
					{
						int num5 = -1;
						int num6 = -1;
						switch (pos)
						{
							case 0:
								num5 = 1;
								num6 = 2;
								break;
							case 1:
								num5 = 0;
								num6 = 2;
								break;
							case 2:
								num5 = 0;
								num6 = 1;
								break;
						}

						if (num5 >= 0 && app.bupNum[num5] == i)
						{
							image_delete(app, 4 + num5);
						}
						if (num6 >= 0 && app.bupNum[num6] == i)
						{
							image_delete(app, 4 + num6);
						}						
						image_delete(app, 4 + pos);

						app.bup_read_img_idx = (short)pos;
						if (num <= 1)
						{
							image_ptn_set_name_png(app, "set1", 4 + pos, this.bup00_ptn, 775, 0, 120);
							app.bup_read_idx = 0;
						}
						else if (num <= 2)
						{
							image_ptn_set_name_png(app, "set1", 4 + pos, this.bup01_ptn, 829, 1, 120);
							app.bup_read_idx = 1;
						}
						else if (num <= 3)
						{
							image_ptn_set_name_png(app, "set1", 4 + pos, this.bup02_ptn, 883, 2, 120);
							app.bup_read_idx = 2;
						}
						else if (num <= 4)
						{
							image_ptn_set_name_png(app, "set1", 4 + pos, this.bup03_ptn, 937, 3, 120);
							app.bup_read_idx = 3;
						}
						else if (num <= 5)
						{
							image_ptn_set_name_png(app, "set1", 4 + pos, this.bup04_ptn, 991, 4, 120);
							app.bup_read_idx = 4;
						}
						else if (num <= 6)
						{
							image_ptn_set_name_png(app, "set1", 4 + pos, this.bup05_ptn, 1045, 5, 120);
							app.bup_read_idx = 5;
						}
						else if (num <= 7)
						{
							image_ptn_set_name_png(app, "set1", 4 + pos, this.bup06_ptn, 1099, 6, 120);
							app.bup_read_idx = 6;
						}
						else if (num <= 8)
						{
							image_ptn_set_name_png(app, "set1", 4 + pos, this.bup07_ptn, 1153, 7, 120);
							app.bup_read_idx = 7;
						}
						else if (num <= 9)
						{
							image_ptn_set_name_png(app, "set1", 4 + pos, this.bup08_ptn, 1207, 8, 120);
							app.bup_read_idx = 8;
						}
						else if (num <= 10)
						{
							image_ptn_set_name_png(app, "set1", 4 + pos, this.bup09_ptn, 1261, 9, 120);
							app.bup_read_idx = 9;
						}
						else if (num <= 11)
						{
							image_ptn_set_name_png(app, "set1", 4 + pos, this.bup10_ptn, 1315, 10, 120);
							app.bup_read_idx = 10;
						}
					}
				}
				else if (num >= 13)
				{
					// Pattern index starts at 28, so num 13 gives 28 and num 15 gives 30.
					image_ptn_set_name_png(app, "set1", 4, null, -1, 28 + (num - 13), 120);
					app.bup_read_img_idx = 0;
					app.bup_read_idx = (short)(28 + (num - 13));
				}
				app.bupImg[pos] = (sbyte)num;
				app.bupCnt[pos] = 0;
			}
			app.bupOldNum[pos] = (sbyte)num;
			if (num < 13)
			{
				if (num <= 12)
				{
					// all_ptn holds four values per pattern, with the width at +2 and the height
					// at +3. Example: pattern width 200 at pos 1 gives X = bup_pos_tbl[1] - 100 +
					// the table's X offset. The bottom edge sits at 640 + screen_ofy.
					app.bupPosX[pos] = (short)(this.bup_pos_tbl[pos] - (app.all_ptn[app.bupNum[pos] * 4 + 2] / 2 & 65535) + num2);
					app.bupPosY[pos] = (short)(640 + this.screen_ofy - (app.all_ptn[app.bupNum[pos] * 4 + 3] & 65535) + num3);
				}
				else
				{
					app.bupPosY[pos] = 64;
				}
			}
			else
			{
				// Centres the portrait on x 480 using the width of the loaded slot 4.
				app.bupPosX[pos] = (short)(480 - this.Iget_image_width(4) / 2);
				app.bupPosY[pos] = 0;
			}
			app.cptDrw |= 512;
			return;
		}
		if (pos == 3)
		{
			for (i = 0; i < 3; i++)
			{
				this.bup_clr(app, i);
			}
		}
		else
		{
			this.bup_clr(app, pos);
		}
	}

	private void bup_clr(gameSystem.GameLib app, int pos)
	{
		app.bupNum[pos] = 0;
		app.bupChr[pos] = 30;
		app.bupOldNum[pos] = (app.bupImg[pos] = 0);
		if (app.bup_active_pos == pos)
		{
			app.bup_active_pos = -1;
		}
		for (int i = 0; i < 3; i++)
		{
			if (app.bupNum[i] != 0)
			{
				return;
			}
		}
		// Clears bit 512 (-513 is ~512), but only when every position is empty.
		app.cptDrw &= -513;
	}

	/// <summary>
	/// Returns 1 only while the script is locked or a message is waiting and at least one portrait
	/// is present.
	/// </summary>
	private int bup_disp_chk(gameSystem.GameLib app)
	{
		int result = 0;
		if (this.Scr_lock_chk(app) || app.scr_msg_wait != 0)
		{
			for (int i = 0; i < 3; i++)
			{
				if (app.bupNum[i] != 0)
				{
					return 1;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the first index 0 to 5 whose lineup entry scr_hensu[1211 + i] equals chr, or -1 if
	/// none does.
	/// </summary>
	private int tairetu_idx_get(gameSystem.GameLib app, int chr)
	{
		int result = -1;
		for (int i = 0; i < 6; i++)
		{
			if (app.scr_hensu[1211 + i] == chr)
			{
				result = i;
				break;
			}
		}
		return result;
	}

	private void hen_player_reset(gameSystem.GameLib app)
	{
		int i;
		for (i = 0; i < 6; i++)
		{
			app.scr_hensu[430 + i] = -1;
		}
		i = 0;
		int num = 0;
		while (i < 6)
		{
			// Copies the lineup entries below 4 in order and skips -1 gaps. Example: lineup {5, 2,
			// -1, 0, ...} gives {2, 0, -1, ...}.
			if (app.scr_hensu[1211 + i] != -1 && app.scr_hensu[1211 + i] < 4)
			{
				app.scr_hensu[430 + num] = app.scr_hensu[1211 + i];
				num++;
			}
			i++;
		}
		for (i = 0; i < 6; i++)
		{
			if (app.scr_hensu[430 + i] == app.scr_hensu[1219])
			{
				break;
			}
		}
		// If scr_hensu[1219] is not in the compacted list, it takes the first entry, which is -1
		// when the list is empty.
		if (i == 6)
		{
			app.scr_hensu[1219] = app.scr_hensu[430];
			if (app.sys_save[30] == 0)
			{
				this.fairy_narabi_reset(app);
			}
		}
	}

	/// <summary>
	/// Same search as tairetu_idx_get, run on the lineup stored at offsets 113 to 118 of save slot
	/// idx.
	/// </summary>
	private int sav_tairetu_idx_get(gameSystem.GameLib app, int chr, int idx)
	{
		int result = -1;
		for (int i = 0; i < 6; i++)
		{
			if (app.sav_tmp_dat[idx][113 + i] == chr)
			{
				result = i;
				break;
			}
		}
		return result;
	}
}
