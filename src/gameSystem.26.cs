/*
 * Draws a top menu of up to five selectable entries and checks whether a batch of gacha items
 * would push a held count past 99. Index tables pick which layout entries are drawn, and the
 * current selection and a threshold on kakin_dat_get decide each entry's colour and flags.
 */
using UnityEngine;

public partial class gameSystem
{
	/// <summary>
	/// Row 0 is empty, so drawing with idx 0 draws nothing; row 1 maps slots 0 to 4 onto the five
	/// menu entries.
	/// </summary>
	private int[][] layoutItemKakinTopMenuIdxTbl = new int[][]
	{
		new int[] { },
		new int[] { 0, 1, 2, 3, 4 }
	};
	/// <summary>
	/// Each entry pairs a box item with a text item; rows step 76 units down, from 130 to 434.
	/// </summary>
	private gameSystem.LayoutItem[][] layoutItemKakinTopMenu = new gameSystem.LayoutItem[][]
	{
		new gameSystem.LayoutItem[] { new gameSystem.LayoutItem(8, 130, 130, 700, 64, 100, 14), new gameSystem.LayoutItem("layoutItemKakinTopMenu0", 480, 150, 20, 16777215, 0, 1) },
		new gameSystem.LayoutItem[] { new gameSystem.LayoutItem(8, 130, 206, 700, 64, 100, 15), new gameSystem.LayoutItem("layoutItemKakinTopMenu1", 480, 226, 20, 16777215, 0, 1) },
		new gameSystem.LayoutItem[] { new gameSystem.LayoutItem(8, 130, 282, 700, 64, 100, 16), new gameSystem.LayoutItem("layoutItemKakinTopMenu2", 480, 302, 20, 16777215, 0, 1) },
		new gameSystem.LayoutItem[] { new gameSystem.LayoutItem(8, 130, 358, 700, 64, 100, 17), new gameSystem.LayoutItem("layoutItemKakinTopMenu3", 480, 378, 20, 16777215, 0, 1) },
		new gameSystem.LayoutItem[] { new gameSystem.LayoutItem(8, 130, 434, 700, 64, 100, 18), new gameSystem.LayoutItem("layoutItemKakinTopMenu4", 480, 454, 20, 16777215, 0, 1) }
	};
	private short[][] gatya_non_weapon_item_list = new short[][] { new short[] { 260, 261, 262 }, new short[] { 260, 261, 262 } };

	/// <summary>
	/// Returns the first id whose held count plus playNum exceeds 99, else -1; for example, holding
	/// 95 with playNum 5 gives 100, so that id is returned.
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
			// Checked before selection, so slot 2 stays dimmed at half colPar even when selected
			// once the limit is reached.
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
			// drawFlag is false while a dialog is open.
			this.drawLayoutItem(app, this.layoutItemKakinTopMenu[grpIdx], drawFlag, scaleX, scaleY, colPar, col_val, 0, flags, isPointedItem, false);
		}
	}
}
