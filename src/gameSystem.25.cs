/*
 * Draws a scrollable message-history window and handles its input once per call: stored lines from
 * scr_keep_msg are drawn 32 pixels apart, 17 rows to a view, at a pixel offset of itemIdxSta plus
 * the uncommitted drag delta itemIdx. Cancel input closes the window; otherwise drag results,
 * flick momentum in genCnt, the analog bar and the joyCnt step bits move the offset, which is
 * clamped to the range 0 to scr_keep_msg_idx*32-544. Small helpers follow for a gacha batch limit,
 * a five-entry selection init and 2D draw requests.
 */
using System;using System.Collections.Generic;using System.IO;using System.Text; using UnityEngine;using UnityEngine.SceneManagement; public partial class gameSystem{
private void rireki_draw(GameLib app)
{
    int			i;
	int x, len;
	int		lastItemNo, lastItemNoCont;
	int		maxCnt;
	int		barColNo;
	int			windowY;
	int		skipNo;
	const int ITEM_H = 32;

	windowY = 92;
	len = 382;
	app.not_key_zero_cnt_time = 3;

	app.key_zero_cnt_time = 0;
	app.scr_msg_draw_cnt =
	app.scr_msg_draw_cnt_old = 0;

	shared_data.sys_window_flg &= ~1;
	shared_data.sys_window_flg |= 32;

	// 背景描画
	back_mesh_draw(app);

	// ウィンドウ描画
	window_draw(app, 96, 6, 768, 568, 18, 0, 100, 100);

	maxCnt = 17;
	lastItemNo = (app.itemIdxSta + app.itemIdx)/ITEM_H;
	lastItemNoCont = (app.itemIdxSta + app.itemIdx)%ITEM_H;
	skipNo = maxCnt;
	if(lastItemNoCont != 0)
	{
		skipNo++;
	}
	setClipPush();
	setClip(120, 14, 800, ITEM_H * maxCnt + 8);
	for(i=0; i<skipNo; i++)
	{
		if(i >= app.scr_keep_msg_idx)				break;
		if(lastItemNo < 0)	break;
		__setColor(app, 0xffffff);
		if(app.scr_keep_name_idx[i+lastItemNo] != -1)
		{
			__setColor(app, 0xffff00);
		}
		_drawString(app.scr_keep_msg[i+lastItemNo], 124, 14+i*ITEM_H-lastItemNoCont);
	}
	setClipPop();

	// The scroll bar and drag area appear only when at least 17 lines are stored.
	if(app.scr_keep_msg_idx >= maxCnt)
	{
		// スクロールバー描画
		draw_item_bar_analog(app, 802, windowY, len, app.scr_keep_msg_idx*ITEM_H, ITEM_H*maxCnt, app.itemIdxSta);
		// スクロール取得
        drag_area_set(0, -screen_ofx, -screen_ofy,
             760 + screen_ofx, screen_height, 0, 0,  0, 0, 0, 0, 0, 0);
	}

	app.sftKeyChg = 3;

	bool btnB_chk = false;
	// rireki_disp_cnt is set to 1 only at the end of this method, so cancel input is ignored on
	// the first call after it is reset.
	if (app.rireki_disp_cnt == 1)
	{
		/*	キャンセルボタン済み	----- ここから	*/
		if ( (app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0) {
			btnB_chk = true;
		} else if (IsButtonDownSoftKey(3, true)) {
			btnB_chk = true;
		} else if (IsButtonDownSoftKey(app.menu_memo_jump  ? (13*10+4) : 41, true)) {
			btnB_chk = true;
		}
	}
	if (btnB_chk) {
/*	キャンセルボタン済み	終了	*/

		clearKeyData();

		// キャンセル音
		snd_req_sub(app, 10, 1);

		app.rireki_disp_flg = 0;
		if ( Scr_lock_chk(app) ) {
            app.sftKeyChg = 0;
			app.sftKeyChg2 = 41;
		}


		// genFlg is restored from genFlgKeep only when the keep flag is set and the menu_memo_jump
		// path is not active.
		if(app.itemIdxKeepFlag && !app.menu_memo_jump)
		{
			app.genFlg = app.genFlgKeep;
			app.itemIdxKeepFlag = false;
		}
	} else {
		/*------------------------------------*/
		/*	スクロールチェック				  */
		/*------------------------------------*/
		/* バー押しチェック */
		// ドラッグ処理
		if(app.scr_keep_msg_idx < maxCnt)
		{
			drag_wait[0] = 1;
		}
		{
			i = drag_ctrl(0, out _, out int yMove, out int nowPos, out int endPos, out _, true, 7, 6);
			if (yMove != 0 || app.genCnt != 0)
			{
				if (app.genCnt != 0)
				{
					// A drag in progress cancels momentum. Otherwise the offset moves by
					// -genCnt/65535 pixels and genCnt decays to 85%: 20*65535 moves it 20 pixels
					// back and leaves 17*65535. Momentum stops once it falls within 5 pixels per
					// frame.
					if (drag_start_y[0] != -1)
					{
						app.genCnt = 0;
					}
					else
					{
						app.itemIdxSta += (app.genCnt * -1) / 65535;
						app.genCnt = app.genCnt * 85 / 100;
						if (app.genCnt / 65535 <= 5 && app.genCnt / 65535 >= -5)
						{
							app.genCnt = 0;
						}
					}
					if (app.itemIdxSta + app.itemIdx < 0)
					{
						app.itemIdxSta = 0;
						app.itemIdx = 0;
						app.genCnt = 0;
						drag_ctrl_start_pos_set(0, 0, 0);
					}
					else if (app.itemIdxSta + app.itemIdx + ITEM_H*maxCnt > app.scr_keep_msg_idx * ITEM_H)
					{
						app.itemIdxSta = app.scr_keep_msg_idx * ITEM_H - (ITEM_H*maxCnt);
						app.itemIdx = 0;
						app.genCnt = 0;
						drag_ctrl_start_pos_set(0, 0, 0);
					}
				}
				else
				{
					// The drag delta is negated before being stored in itemIdx. Result 0 commits
					// it into itemIdxSta; result 1 keeps it provisional and only clamps the sum.
					yMove *= -1;
					app.itemIdx = (short)yMove;
					if (i == 0)
					{
						app.itemIdxSta += app.itemIdx;
						app.itemIdx = 0;
						if (app.itemIdxSta < 0)
						{
							app.itemIdxSta = 0;
						}
						else if (app.itemIdxSta + ITEM_H*maxCnt > app.scr_keep_msg_idx * ITEM_H)
						{
							app.itemIdxSta = app.scr_keep_msg_idx * ITEM_H - (ITEM_H*maxCnt);
						}
					}
					else if (i == 1)
					{
						if (app.itemIdxSta + app.itemIdx < 0)
						{
							app.itemIdxSta = 0;
							app.itemIdx = 0;
							drag_ctrl_start_pos_set(0, 0, 0);
						}
						else if (app.itemIdxSta + app.itemIdx + ITEM_H*maxCnt > app.scr_keep_msg_idx * ITEM_H)
						{
							app.itemIdxSta = app.scr_keep_msg_idx * ITEM_H- (ITEM_H*maxCnt);
							app.itemIdx = 0;
							drag_ctrl_start_pos_set(0, 0, 0);
						}
					}
					else if (i >= 6 && i <= 9)
					{
						// Results 6 to 9 start momentum of 20, 30, 40 or 50 pixels per frame
						// toward larger offsets; for example, result 8 gives +40 on the next
						// frame. Results 14 to 17 do the same toward smaller offsets.
						app.genCnt = -(20 + (i - 6) * 10) * 65535;
						app.itemIdxSta += app.itemIdx;
						app.itemIdx = 0;
					}
					else if (i >= 14 && i <= 17)
					{
						app.genCnt = (20 + (i - 14) * 10) * 65535;
						app.itemIdxSta += app.itemIdx;
						app.itemIdx = 0;
					}

				}
			}
			// 以下、ドラッグさせていない場合の動き
			else if ((app.joy & _KEY_DIR_ANA_ALL3) != 0)
			{
				barColNo = get_analog_item_bar_cur_pos(app, windowY, len - 10, 0, 2);		// ここで取得した値は小数第３位
				// The bar position over 372 pixels is scaled to a 0..65535 fraction. With 27
				// lines, position 186 gives x=32767 and an offset of 10*32*32767/65535 = 159.
				x = barColNo * 65535 / (len - 10);										// x…小数第５位
				app.itemIdxSta = (app.scr_keep_msg_idx - maxCnt) * ITEM_H * x / 65535;
				if (app.itemIdxSta < 0)
				{
					app.itemIdxSta = 0;
				}
			}

			else if (app.scr_keep_msg_idx > maxCnt)
			{
				// Bit 1 steps one line back and wraps from the top to the last page. Bit 8 steps
				// one line forward and wraps from the last page to 0.
				if ((app.joyCnt & 1) != 0)
				{
					if (app.itemIdxSta > 0)
					{
						app.itemIdxSta -= ITEM_H;
						if (app.itemIdxSta < 0)
						{
							app.itemIdxSta = 0;
						}
					}
					else
					{
						app.itemIdxSta = (app.scr_keep_msg_idx - maxCnt) * ITEM_H;
						if (app.itemIdxSta < 0)
						{
							app.itemIdxSta = 0;
						}
					}
					app.itemIdx = 0;
				}
				else if ((app.joyCnt & 8) != 0)
				{
					if (app.itemIdxSta + ITEM_H*maxCnt == app.scr_keep_msg_idx * ITEM_H)
					{
						app.itemIdxSta = 0;
					}
					else
					{
						app.itemIdxSta += ITEM_H;
						if (app.itemIdxSta + ITEM_H*maxCnt > app.scr_keep_msg_idx * ITEM_H)
						{
							app.itemIdxSta = app.scr_keep_msg_idx * ITEM_H - (ITEM_H*maxCnt);
						}
					}
					app.itemIdx = 0;
				}
			}
		}
	}

	// メニュー描画
	cock_waku_draw(app, 0);
	app.rireki_disp_cnt = 1;
}
private int gacha_renzoku_max_get(GameLib app)
{
    int num = 11;
    if (app.kakin_gatya_flg == 1) num = 10;		//魔神石ｶﾞﾁｬは 10連がMax
    return num;
}
private void kakin_sel_ctrl_init(GameLib app, int sel)
{
    int max_num = 5;
    // The selection is initialised with five entries, starting at sel.
    sel_ctrl_init(app, 0, sel, max_num);
}
public void DrawInit2D(GameLib app) {
    draw_2d_req_init(app);
}
public void Draw2D(GameLib app, int efe_no, int x, int y, int wait = 0) {
    draw_2d_req(app, efe_no, x, y, wait, 1);
}
}
