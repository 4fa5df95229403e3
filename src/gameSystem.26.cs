using UnityEngine;

public partial class gameSystem
{
	private int[][] layoutItemKakinTopMenuIdxTbl;
	private gameSystem.LayoutItem[][] layoutItemKakinTopMenu;
	private short[][] gatya_non_weapon_item_list;

	/// <summary>
	/// Returns the first item id in list chkIdx whose owned count plus playNum would exceed 99, or
	/// -1 if none would; an empty list also yields -1.
	/// </summary>
	private int gacha_have_max_item_chk(gameSystem.GameLib app, int chkIdx, int playNum)
	{
		int result = -1;
		for (int i = 0; i < this.gatya_non_weapon_item_list[chkIdx].Length; i++)
		{
			int itemTbl_idxfile = (int)this.gatya_non_weapon_item_list[chkIdx][i];
			if (this.get_have_item_num(app, itemTbl_idxfile, 0) + playNum > 99)
			{
				result = (int)this.gatya_non_weapon_item_list[chkIdx][i];
				break;
			}
		}
		return result;
	}

	private void drawLayoutKakinMenuTop(gameSystem.GameLib app, int idx)
	{
		int kakinLimit = 9999999;
		bool isKakinFull = this.kakin_dat_get(app) >= kakinLimit;
		bool drawFlag = app.dialogFlg == 0;
		int scaleX;
		int scaleY = scaleX = 100;
		int itemCount = this.layoutItemKakinTopMenuIdxTbl[idx].Length;
		for (int i = 0; i < itemCount; i++)
		{
			int col_val = 16777215;
			int colPar = 100;
			int flags = KEY_DIR_2;
			bool isPointedItem = false;
			// Entry 2 is dimmed to half intensity at the balance limit, and then never gets the
			// selection highlight even when selected.
			if (i == 2 & isKakinFull)
			{
				col_val = 9737364;
				colPar /= 2;
			}
			else if (i == app.selGrp)
			{
				col_val = 16776960;
				flags |= 4;
				isPointedItem = true;
				if (app.sys_save[KEY_DIR_17] != 0)
				{
					colPar = this.icade_col_par_get(0);
				}
			}
			int grpIdx = this.layoutItemKakinTopMenuIdxTbl[idx][i];
			this.drawLayoutItem(app, this.layoutItemKakinTopMenu[grpIdx], drawFlag, scaleX, scaleY, colPar, col_val, 0, flags, isPointedItem, false);
		}
	}
}
