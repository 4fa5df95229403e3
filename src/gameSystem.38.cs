/*
 * Draws and drives the save and load slot menus, plus the status strip of play time and counters.
 * menu_load_init saves the selection state into the bk_ fields and positions the cursor. It then
 * registers menu_load_ctrl, menu_load_draw and menu_load_ret through add_menu, or, in the title
 * flow, switches gamPha instead. The ctrl and ret methods move sys_menu_pha between a list phase
 * and a confirm phase, and they restore the bk_ values when the list closes. Both draw methods
 * share one paging layout in which a second page, 960 pixels away, is drawn inside a clipped
 * viewport while menu_pos_add_x is nonzero.
 */
using System;

public partial class gameSystem
{
	private void menu_save_draw(gameSystem.GameLib app)
	{
		// Holds the two text lines that sel_window_draw shows in the confirm phases; it is filled
		// per phase below.
		string[] menu_sel_str_tbl = new string[2];
		string[] array = new string[]
		{
			GTEXT.TEXT.no5157,
			GTEXT.TEXT.no5158
		};
		// Window style flags for the two bottom buttons: entries j are the plain styles and
		// entries j+2 are the highlighted ones; 1049088 is 512 | 1048576, the same bit the shop
		// button adds when highlighted.
		int[] array2 = new int[]
		{
			33554944,
			512,
			1049088,
			512
		};
		// Colours for the highlighted button labels (0xFFFF00 and 0xFFFFFF), indexed by button
		// number.
		int[] array3 = new int[]
		{
			16776960,
			16777215
		};
		// Pages drawn this frame: 1 normally, 2 while a page is being dragged.
		int num = 1;
		// Direction of the neighbour page: +1 draws the next page to the right, and -1 draws the
		// previous page to the left.
		int num2 = 1;
		// Shop mode replaces the two bottom buttons with a single centred button and adds its own
		// dialog.
		bool flag = this.isKakinShop(app);
		this.window_draw(app, 50, 74, 860, 440, 16, 0, 100, 100);
		this.window_draw(app, 190, 36, 580, 54, 8, 0, 100, 100);
		int num4 = 50;
		int y = 74;
		// Gives 68 for the inner left edge; key_button_y is 74 + 440 - 63 = 451, the top of the
		// bottom button row.
		int num5 = num4 + 18;
		int key_button_y = y + 440 - 63;
		// Integer division gives 2747, which is passed as the fourth argument of draw_ptn_sub.
		int num7 = (1800028 * 100 + 58982) / 65535;
		this.draw_ptn_sub(app, 276, num5, key_button_y, num7, 100, 0);
		// Starts at the current page and is stepped for each page drawn in the loop below.
		int menu_base_csr = app.menu_csr;
		// The buttons sit at x = 68 + 230 + j * 184, that is 298 and 482, each 180 wide, with
		// labels centred 90 in.
		if (!flag && app.clr_save_flg == 0)
		{
			for (int j = 0; j < 2; j++)
			{
				if (app.sys_save[31] != 0 && app.genCnt2 != 0)
				{
					this.__setColor(app, array3[j]);
					this.window_draw(app, num5 + 230 + j * 184, key_button_y + 6, 180, 50, array2[j + 2], 0, 100, 100);
				}
				else
				{
					this.__setColor(app, 16777215);
					this.window_draw(app, num5 + 230 + j * 184, key_button_y + 6, 180, 50, array2[j], 0, 100, 100);
				}
				this.drawString_sub(app, array[j], num5 + 230 + j * 184 + 90, key_button_y + 6 + 14, 1);
			}
		}
		if (((app.gamPha == 25 || app.gamPha == 13) && app.sys_menu_pha == 25) || app.gamPha == 16)
		{
			if (app.genCnt == 0 && !flag)
			{
				// Registers key 24 only over the second button (x 482), and only in these phases
				// while genCnt is zero.
				this.sys_key_req(24, num5 + 230 + 184, key_button_y + 6, 180, 50, 1, 2);
			}
		}
		// While a flick jump is pending, the page indicator shows the jump target with no drag
		// offset.
		if (app.menu_flick_jump_idx >= 0)
		{
			this.page_window_draw(app, 480, 424, 22, 36, app.selEqu, app.menu_flick_jump_idx, 0, 960, 0);
		}
		else
		{
			this.page_window_draw(app, 480, 424, 22, 36, app.selEqu, app.menu_csr, app.menu_pos_add_x, 960, 0);
		}
		this.drag_area_set(0, -this.screen_ofx, -this.screen_ofy, this.screen_width, this.screen_height, 0, 0, 0, 0, 0, 0, 0, 0);
		// Flushes queued draws, then opens an 824x440 clipped viewport over the list; num4 becomes
		// -18 - screen_ofx and y becomes -screen_ofy, so slot coordinates are relative to the
		// viewport.
		if (app.menu_pos_add_x != 0)
		{
			this.req_flush(1);
			this.g2d_req_init(this.layer_zoom[this.cam_layer], (float)(num5 + this.screen_ofx), (float)(y - this.screen_ofy), 824f, 440f, 412f, 220f);
			this.clip_enable_flg = false;
			num4 -= num4 + 18 + this.screen_ofx;
			y -= y + this.screen_ofy;
			num = 2;
		}
		// Page 0 is the current page shifted by the drag offset. Page 1 is its neighbour: for
		// example, with menu_csr 3 and menu_pos_add_x -200, page 4 is drawn at num4 - 200 + 960.
		for (int j = 0; j < num; j++)
		{
			int num3 = num4 + app.menu_pos_add_x;
			if (j != 0 && app.menu_pos_add_x > 0)
			{
				num2 = -1;
			}
			// During a flick jump the second page drawn is the jump target, not the adjacent page.
			if (app.menu_flick_jump_idx >= 0 && j > 0)
			{
				menu_base_csr = app.menu_flick_jump_idx;
			}
			else
			{
				menu_base_csr += j * num2;
			}
			num3 += 960 * (j * num2);
			int pos_x = num3;
			int pos_y = y;
			this.save_item_draw(app, menu_base_csr, pos_x, pos_y, menu_base_csr);
		}
		// Ends the clipped viewport and returns the layer to its normal draw state; this must pair
		// with the setup above.
		if (app.menu_pos_add_x != 0)
		{
			this.req_flush(1);
			this.g2d_req_init(this.layer_zoom[this.cam_layer]);
		}
		int item_csr = 10;
		int text_pos_x = 893;
		int text_pos_y = 234;
		this.menu_allow_draw(app, item_csr, text_pos_x, text_pos_y);
		// Shop button is centred at x 390..570; bit 1048576 and the colour 0xFFFF00 mark it when
		// sys_save[31] is set, genCnt2 is zero and ShopSaveSelPos is 1.
		if (flag)
		{
			this.__setColor(app, 16777215);
			int num8 = 512;
			if (app.sys_save[31] != 0 && app.genCnt2 == 0 && app.ShopSaveSelPos == 1)
			{
				num8 |= 1048576;
				this.__setColor(app, 16776960);
			}
			// The returned offset is added to the label position so the text moves with the
			// pressed button.
			int num9 = this.draw_win_cur_area(app, 390, key_button_y + 6, 180, 50, num8, 100, 100, 23);
			this.drawString_sub(app, GTEXT.TEXT.no5159, 480 + num9, key_button_y + 6 + 14 + num9, 1);
			this.__setColor(app, 16777215);
			// Overlay dialog with three lines spaced by h = three font lines + 10; for example,
			// font_size 20 gives font_width 22, h = 76, and lines at y 173, 249 and 325.
			if (app.ShopSaveDialogFlag)
			{
				this.back_mesh_draw(app);
				this.window_draw(app, 64, 115, 805, 410, 32, 0, 100, 100);
				int x = 480;
				int y2 = 173;
				int num10 = 65535;
				int font_width = this.font_size + 2;
				int h = font_width * 3 + 10;
				int num11 = this.get_put_flg(1, 0, 0, 0);
				this._code_drawString(app, this.kakinShopMessageTable[0], 0, 65535, x, y2, num11, 65535, font_width, num10);
				this._code_drawString(app, this.kakinShopMessageTable[1], 0, 65535, x, y2 + h, num11, 65535, font_width, num10);
				this._code_drawString(app, this.kakinShopMessageTable[2], 0, 65535, x, y2 + h * 2, num11, 65535, font_width, num10);
				// Key 21 covers the whole screen, including the offset margins, so any tap answers
				// the dialog.
				this.sys_key_req(21, -this.screen_ofx, 0 - this.screen_ofy, this.screen_width, 640 + this.screen_ofy * 2, 1, 2);
			}
		}
		if (app.sys_menu_pha == 25)
		{
			// Shows the two-choice question only when genCnt is 1; genFlg + 1 & 1 turns genFlg 0
			// into cursor 1 and genFlg 1 into cursor 0.
			if (app.genCnt != 0 && app.genCnt == 1)
			{
				menu_sel_str_tbl[0] = GTEXT.TEXT.no5160;
				menu_sel_str_tbl[1] = GTEXT.TEXT.no5161;
				this.back_mesh_draw(app);
				this.sel_window_draw(app, 5, 220, menu_sel_str_tbl, gameSystem.ask_str, 2, app.genFlg + 1 & 1, 22, 1, 16777215);
				return;
			}
		}
		else if (app.sys_menu_pha == 26)
		{
			// Confirm phase: answer table 6 is used normally and 65 in the shop. The question text
			// depends on whether word 0 of the chosen slot's record is nonzero, and the slot is
			// shown one-based (menu_sel + 1).
			int num12 = 6;
			if (this.isKakinShop(app))
			{
				num12 = 65;
				menu_sel_str_tbl[0] = string.Format(GTEXT.TEXT.no5162, this.get_str_large_num(app, app.menu_sel + 1, 1));
			}
			else if (app.sav_tmp_dat[app.menu_sel][0] != 0)
			{
				menu_sel_str_tbl[0] = string.Format(GTEXT.TEXT.no5163, this.get_str_large_num(app, app.menu_sel + 1, 1));
			}
			else
			{
				menu_sel_str_tbl[0] = string.Format(GTEXT.TEXT.no5164, this.get_str_large_num(app, app.menu_sel + 1, 1));
			}
			menu_sel_str_tbl[1] = GTEXT.TEXT.no5165;
			this.back_mesh_draw(app);
			this.sel_window_draw(app, 5, 220, menu_sel_str_tbl, this.menu_sel_ans_str_tbl[num12], 2, app.selAsk, 21, 0, 16777215);
			// An extra notice line is drawn under the question while kakin_gatya_flg is set.
			if (app.kakin_gatya_flg != 0)
			{
				this.__setColor(app, 16776960);
				this.drawString_sub(app, GTEXT.TEXT.no5166, 480, 266, 9);
				return;
			}
		}
		else if (app.sys_menu_pha == 28)
		{
			// Result message for phase 28; the tap prompt and the full-screen key 14 appear only
			// when no dialog is open.
			this.back_mesh_draw(app);
			this.window_draw(app, 0, 220, 960, 216, 32, 0, 100, 100);
			this.__setColor(app, 16777215);
			menu_sel_str_tbl[0] = string.Format(GTEXT.TEXT.no5167, this.get_str_large_num(app, app.menu_sel + 1, 1));
			this.drawString_sub(app, menu_sel_str_tbl[0], 480, 305, 1);
			this.drawString_sub(app, GTEXT.TEXT.no5168, 480, 335, 1);
			if (app.dialogFlg == 0)
			{
				// The pattern index cycles through 366..370, moving on every 4 ticks of sysTim.
				this.draw_ptn(app, 217, 902, 366 + app.sysTim / 4 % 5);
				this.sys_key_req(14, -this.screen_ofx, 0 - this.screen_ofy, this.screen_width, 640 + this.screen_ofy * 2, 1, 2);
				return;
			}
		}
		else
		{
			// Any other phase shows the finished-save message in one of three variants: shop,
			// normal, or gatya with two extra warning lines.
			this.back_mesh_draw(app);
			this.window_draw(app, 0, 220, 960, 216, 32, 0, 100, 100);
			this.__setColor(app, 16777215);
			if (this.isKakinShop(app))
			{
				menu_sel_str_tbl[0] = string.Format(GTEXT.TEXT.no5169, this.get_str_large_num(app, app.menu_sel + 1, 1));
				this.drawString_sub(app, menu_sel_str_tbl[0], 480, 320, 1);
			}
			else if (app.kakin_gatya_flg == 0)
			{
				menu_sel_str_tbl[0] = string.Format(GTEXT.TEXT.no5170, this.get_str_large_num(app, app.menu_sel + 1, 1));
				this.drawString_sub(app, menu_sel_str_tbl[0], 480, 320, 1);
			}
			else
			{
				menu_sel_str_tbl[0] = string.Format(GTEXT.TEXT.no5171, this.get_str_large_num(app, app.menu_sel + 1, 1));
				this.drawString_sub(app, menu_sel_str_tbl[0], 480, 290, 1);
				this.__setColor(app, 16742006);
				this.drawString_sub(app, GTEXT.TEXT.no5172, 480, 320, 9);
				this.drawString_sub(app, GTEXT.TEXT.no5173, 480, 350, 9);
			}
			// The tap-to-continue prompt waits until save_admob_req_wait and dialogFlg are both
			// zero.
			if (app.save_admob_req_wait == 0 && app.dialogFlg == 0)
			{
				this.draw_ptn(app, 217, 902, 366 + app.sysTim / 4 % 5);
				this.sys_key_req(14, -this.screen_ofx, 0 - this.screen_ofy, this.screen_width, 640 + this.screen_ofy * 2, 1, 2);
				return;
			}
		}
	}

	/// <summary>
	/// Handles back or close for the save menu. Sets bit 67108864 of cptDrw in shop states 2 and 3
	/// or during gatya, and does nothing more while save_admob_req_wait is nonzero.
	/// </summary>
	private void menu_save_ret(gameSystem.GameLib app)
	{
		if (app.kakin_shop_flg == 2 || app.kakin_shop_flg == 3 || app.kakin_gatya_flg > 0)
		{
			app.cptDrw |= 67108864;
		}
		if (app.save_admob_req_wait != 0)
		{
			return;
		}
		// Leaving the slot list restores the selection values saved in the bk_ fields and
		// reinitialises the selection before choosing where to return.
		if (app.sys_menu_pha == 25)
		{
			app.selNum = app.bk_selNum;
			app.selVec = app.bk_selVec;
			app.selMax = app.bk_selMax;
			app.selXlen = app.bk_selXlen;
			app.selLoopMode = app.bk_selLoopMode;
			this.sel_ctrl_sub_init(app, 2, app.selSys, 6, 2, 1);
			app.sub_cock_draw_cancel_flg = 0;
			// First back press only closes the shop dialog and keeps the menu open; the next one
			// marks the shop state 99 and hands over to menu_kakin_ret.
			if (app.kakin_shop_flg == 2 && this.menu_func_exec_idx == 2)
			{
				if (app.ShopSaveDialogFlag)
				{
					app.ShopSaveDialogFlag = false;
					return;
				}
				this.snd_req_sub(app, 24, 1);
				app.not_flip_cnt = 4;
				app.kakin_shop_flg = 99;
				this.menu_kakin_ret(app);
				app.review_flg = 0;
				app.kakin_jump_flg = 0;
			}
			else if (app.kakin_shop_flg == 2)
			{
				// Returns to shop state 1 with the selection reset to fixed values (selSys 1,
				// selGrp 0, selItm 1, selAsk 0).
				app.kakin_shop_flg = 1;
				app.sftKeyChg = 3;
				app.sftKeyChg2 = 0;
				app.review_flg = 0;
				app.kakin_jump_flg = 0;
				app.map_rewrite_flg = 1;
				app.selSys = app.selOpt;
				app.selGrp = app.selUse;
				app.selAsk = app.selSubMnu;
				app.selSys = 1;
				app.selGrp = 0;
				app.selItm = 1;
				app.selAsk = 0;
				app.sftKeyChg = 0;
			}
			else if (app.review_flg == 0)
			{
				// Outside gatya, returns to menu 1, or to menu 9 from shop state 3. In gatya,
				// selSys and selGrp are restored from selOpt and selUse, and gatya ends when
				// selSys is 0.
				if (app.kakin_gatya_flg <= 0)
				{
					app.selMnu = 1;
					if (app.kakin_shop_flg == 3)
					{
						app.selMnu = 9;
					}
					app.not_flip_cnt = 4;
					app.ply_next_pos_wait = 5;
				}
				else
				{
					app.selSys = app.selOpt;
					app.selGrp = app.selUse;
					if (app.selSys == 0)
					{
						app.kakin_gatya_flg = 0;
					}
					this.kakin_sel_ctrl_init(app, app.selGrp);
				}
			}
			this.kill_menu();
			return;
		}
		else if (app.sys_menu_pha == 26)
		{
			// Back from the confirm phase returns to the list phase without closing the menu;
			// clr_save_flg selects soft key layout 9.
			app.sys_menu_pha = 25;
			if (app.clr_save_flg != 0)
			{
				app.sftKeyChg = 9;
			}
			app.sftKeyChg2 = 0;
		}
	}

	/// <summary>
	/// Saves the current selection values into the bk_ fields, which the ret and ctrl paths later
	/// restore, and opens the list at the page stored in sys_save[4].
	/// </summary>
	private void menu_load_init(gameSystem.GameLib app)
	{
		app.bk_selNum = app.selNum;
		app.bk_selVec = app.selVec;
		app.bk_selMax = app.selMax;
		app.bk_selXlen = app.selXlen;
		app.bk_selLoopMode = app.selLoopMode;
		app.menu_csr = app.sys_save[4];
		app.selSys = 2;
		app.menu_idx_start = app.menu_csr;
		this.save_item_make(app);
		this.push_btn_mode_init(app);
		app.sftKeyChg = 3;
		app.genFlg = 0;
		app.selGrp = 1;
		app.genCnt2 = 0;
		// In the title flow no menu is pushed; gamPha 21 is set instead.
		if (app.title_jump == 0)
		{
			this.add_menu(new gameSystem.Delegate(this.menu_load_ctrl), new gameSystem.Delegate(this.menu_load_draw), new gameSystem.Delegate(this.menu_load_ret));
			app.sub_cock_draw_cancel_flg = 1;
		}
		else
		{
			app.sftKeyChg2 = 0;
			app.gamPha = 21;
		}
		// Ten pages; a stored cursor of 10 or more wraps to page 0.
		app.selEqu = 10;
		if (app.menu_csr >= app.selEqu)
		{
			app.menu_csr = 0;
		}
		this.menu_flick_init(app);
		this.page_window_touch_init(app);
		app.sys_menu_pha = 21;
	}

	/// <summary>
	/// num marks a touch that confirms the answer directly. num3 marks that cancel or confirm was
	/// handled this frame, so the title-exit check below does not reuse the same press.
	/// </summary>
	private void menu_load_ctrl(gameSystem.GameLib app)
	{
		int num = 0;
		int num3 = 0;
		// Input is read only while no menu animation runs and no title exit is pending.
		if (app.menu_act_time == 0 && app.title_menu_end_flg == 0)
		{
			if (app.sys_menu_pha == 21)
			{
				// menu_flick_chk returns 0 when there is no flick, 2 to jump to the first page and
				// 3 to jump to the last. With no flick, touching the page indicator returns a page
				// + 1, and touching the current page only resets touch tracking.
				int num2 = this.menu_flick_chk(app, app.menu_csr, app.selEqu - 1);
				if (num2 == 0)
				{
					num2 = this.page_window_touch_ctrl(app, 480, 424, 22, 36, app.selEqu, app.menu_csr);
					if (num2 > 0)
					{
						if (num2 - 1 != app.menu_idx_start)
						{
							this.snd_req_sub(app, 24, 1);
							this.menu_flick_set(app, num2 - 1, app.menu_idx_start, 1, 0);
						}
						else
						{
							this.page_window_touch_init(app);
						}
					}
				}
				else if (num2 == 2)
				{
					this.menu_flick_set(app, 0, app.menu_idx_start, 1, 1);
				}
				else if (num2 == 3)
				{
					this.menu_flick_set(app, app.selEqu - 1, app.menu_idx_start, 1, 1);
				}
				// menu_proc returns the picked slot or -1; picking is off while genCnt is nonzero,
				// or when selGrp is 0 outside the title flow.
				if (app.genCnt == 0)
				{
					if (app.selGrp != 0 || app.title_jump != 0)
					{
						app.menu_sel = this.menu_proc(app, app.menu_one_page_data, app.selEqu, app.selEqu, -1, -1, 95, 0, -1, app.cur_col, -1, 64, 3);
					}
					else
					{
						app.menu_sel = -1;
					}
				}
				else
				{
					app.menu_sel = -1;
				}
				// Once the flick settles, menu_idx_start is committed, taking the jump target when
				// a jump was pending and clearing the jump.
				num2 = this.menu_flick_ctrl(app, ref app.menu_csr, 1);
				if (num2 != 0)
				{
					if (app.menu_flick_jump_idx >= 0)
					{
						app.menu_csr = (app.menu_idx_start = app.menu_flick_jump_idx);
						app.menu_flick_jump_idx = -1;
					}
					else
					{
						app.menu_idx_start = app.menu_csr;
					}
				}
				if (app.selGrp != 0 || app.title_jump != 0)
				{
					// Confirmation opens only for a picked slot whose record word 0 is nonzero,
					// and only when no 768 bits are in joyTrg.
					if (app.menu_sel != -1 && (app.joyTrg & 768L) == 0L && app.sav_tmp_dat[app.menu_sel][0] != 0)
					{
						app.selAsk = 0;
						this.sel_ctrl_init(app, 1, app.selAsk, 2);
						app.sys_menu_pha = 22;
						app.sftKeyChg2 = 0;
					}
				}
			}
			else if (app.sys_menu_pha == 22)
			{
				// A touch on the answer buttons sets bit 6291456; the key index minus 7 is the
				// answer. A different answer is selected (touch mode also confirms it at once),
				// and the current answer is confirmed.
				if ((app.joyOldOffTrg & 6291456L) != 0L)
				{
					int sc_key_idx = this.get_sc_key_idx(app.joyOldOffTrg & 6291456L);
					int num4 = sc_key_idx - 7;
					if (app.selAsk != num4)
					{
						app.selAsk = num4;
						this.sel_ctrl_init(app, 1, app.selAsk, 2);
						if (this.touch_mode == 0)
						{
							this.snd_req_sub(app, 23, 1);
						}
						else
						{
							num = 1;
						}
					}
					else
					{
						num = 1;
					}
				}
				else
				{
					app.selAsk = this.sel_ctrl(app);
				}
				// 256 cancels back to the list; 1024 or a touch confirm acts on selAsk, where 0
				// also returns to the list.
				if ((app.joyOldOffTrg & 256L) != 0L)
				{
					this.snd_req_sub(app, 24, 1);
					app.sys_menu_pha = 21;
					num3 = 1;
					app.sftKeyChg2 = 0;
				}
				else if ((app.joyOldOffTrg & 1024L) != 0L || num != 0)
				{
					this.snd_req_sub(app, 24, 1);
					num3 = 1;
					if (app.selAsk == 0)
					{
						app.sys_menu_pha = 21;
						app.sftKeyChg2 = 0;
					}
					else
					{
						// Before loading: stops sound, frees images 1, 2, 3 and 10, and releases
						// the menu top objects.
						app.sync_time = 55;
						this.snd_stop(app, 0);
						this.image_delete(app, 1);
						this.image_delete(app, 2);
						this.image_delete(app, 3);
						this.image_delete(app, 10);
						this.menuTopObjRelease(app);
						// Credits btl_shouhi_agp_num back through kakin_dat_add when btl_jump is
						// set, then clears it so it is not added twice.
						if (app.btl_jump != 0 && app.btl_shouhi_agp_num != 0)
						{
							this.kakin_dat_add(app, app.btl_shouhi_agp_num, 1);
							app.btl_shouhi_agp_num = 0;
						}
						// Slot indices 0..2 load as 0..2 and 3 or more load one higher, so index 3
						// loads slot 4.
						if (app.menu_sel < 3)
						{
							this.game_load(app, app.menu_sel);
						}
						else
						{
							this.game_load(app, app.menu_sel + 1);
						}
						app.not_flip_cnt = 1;
						if (app.title_jump == 0)
						{
							this.kill_menu_all();
						}
					}
				}
			}
		}
		// A title exit requested on an earlier frame is carried out here: the selection values,
		// gamPha and bgm are restored, and soft keys are set to 3/7.
		if (app.title_jump != 0 && app.menu_act_time == 0)
		{
			if (app.title_menu_end_flg != 0)
			{
				app.selNum = app.bk_selNum;
				app.selVec = app.bk_selVec;
				app.selMax = app.bk_selMax;
				app.selXlen = app.bk_selXlen;
				app.selLoopMode = app.bk_selLoopMode;
				app.gamPha = app.bk_gamPha;
				this.bgm_req(app, app.bk_bgm);
				app.sftKeyChg = 3;
				app.sftKeyChg2 = 0;
				if (app.title_jump != 0)
				{
					app.sftKeyChg2 = 0;
					app.sftKeyChg2 = 7;
				}
				this.sel_ctrl_sub_init(app, 2, app.selSys, 6, 2, 1);
				app.map_rewrite_flg = 1;
				app.title_jump = 0;
				app.title_menu_end_flg = 0;
				return;
			}
			// Back on the list requests a title exit only if this frame did not already handle
			// cancel or confirm.
			if (num3 == 0 && app.sys_menu_pha == 21 && app.genCnt == 0 && (app.joyTrg & 256L) != 0L)
			{
				this.snd_req_sub(app, 24, 1);
				app.title_menu_end_flg = 1;
				app.sftKeyChg = 0;
			}
		}
	}

	/// <summary>
	/// Same layout as menu_save_draw. Here the first button is the highlighted one (styles
	/// 33554944/1049088); in the title flow only the second label is drawn, centred at x 390.
	/// </summary>
	private void menu_load_draw(gameSystem.GameLib app)
	{
		string[] menu_sel_str_tbl = new string[2];
		string[] array = new string[]
		{
			GTEXT.TEXT.no5174,
			GTEXT.TEXT.no5175
		};
		int[] array2 = new int[]
		{
			512,
			33554944,
			512,
			1049088
		};
		int[] array3 = new int[]
		{
			16777215,
			16776960
		};
		int num = 1;
		int num2 = 1;
		this.window_draw(app, 50, 74, 860, 440, 16, 0, 100, 100);
		this.window_draw(app, 190, 36, 580, 54, 8, 0, 100, 100);
		int num4 = 50;
		int y = 74;
		int num6 = num4 + 18;
		int num7 = y + 440 - 63;
		int num8 = (1800028 * 100 + 58982) / 65535;
		this.draw_ptn_sub(app, 276, num6, num7, num8, 100, 0);
		int menu_base_csr = app.menu_csr;
		if (app.title_jump != 0)
		{
			this.window_draw(app, 390, num7 + 6, 180, 50, 33554944, 0, 100, 100);
			this.__setColor(app, 16777215);
			this.drawString_sub(app, array[1], 480, num7 + 6 + 14, 1);
		}
		else
		{
			for (int j = 0; j < 2; j++)
			{
				if (app.sys_save[31] != 0 && app.genCnt2 != 0)
				{
					this.__setColor(app, array3[j]);
					this.window_draw(app, num6 + 230 + j * 184, num7 + 6, 180, 50, array2[j + 2], 0, 100, 100);
				}
				else
				{
					this.__setColor(app, 16777215);
					this.window_draw(app, num6 + 230 + j * 184, num7 + 6, 180, 50, array2[j], 0, 100, 100);
				}
				this.drawString_sub(app, array[j], num6 + 230 + j * 184 + 90, num7 + 6 + 14, 1);
			}
			if (((app.gamPha == 21 || app.gamPha == 13 || app.gamPha == 34) && app.sys_menu_pha == 21) || app.gamPha == 16)
			{
				if (app.genCnt == 0 && !this.isKakinShop(app))
				{
					// Key 24 covers the first button (x 298), and only in these phases while
					// genCnt is zero and outside the shop.
					this.sys_key_req(24, num6 + 230, num7 + 6, 180, 50, 1, 2);
				}
			}
		}
		if (app.menu_flick_jump_idx >= 0)
		{
			this.page_window_draw(app, 480, 424, 22, 36, app.selEqu, app.menu_flick_jump_idx, 0, 960, 0);
		}
		else
		{
			this.page_window_draw(app, 480, 424, 22, 36, app.selEqu, app.menu_csr, app.menu_pos_add_x, 960, 0);
		}
		this.drag_area_set(0, -this.screen_ofx, -this.screen_ofy, this.screen_width, this.screen_height, 0, 0, 0, 0, 0, 0, 0, 0);
		if (app.menu_pos_add_x != 0)
		{
			this.req_flush(1);
			this.g2d_req_init(this.layer_zoom[this.cam_layer], (float)(num6 + this.screen_ofx), (float)(y - this.screen_ofy), 824f, 440f, 412f, 220f);
			this.clip_enable_flg = false;
			num4 -= num4 + 18 + this.screen_ofx;
			y -= y + this.screen_ofy;
			num = 2;
		}
		for (int j = 0; j < num; j++)
		{
			int num3 = num4 + app.menu_pos_add_x;
			if (j != 0 && app.menu_pos_add_x > 0)
			{
				num2 = -1;
			}
			if (app.menu_flick_jump_idx >= 0 && j > 0)
			{
				menu_base_csr = app.menu_flick_jump_idx;
			}
			else
			{
				menu_base_csr += j * num2;
			}
			num3 += 960 * (j * num2);
			int pos_x = num3;
			int pos_y = y;
			this.save_item_draw(app, menu_base_csr, pos_x, pos_y, menu_base_csr);
		}
		if (app.menu_pos_add_x != 0)
		{
			this.req_flush(1);
			this.g2d_req_init(this.layer_zoom[this.cam_layer]);
		}
		// Page arrows are hidden while genCnt2 is nonzero.
		if (app.genCnt2 == 0)
		{
			this.menu_allow_draw(app, 10, 893, 234);
		}
		// Confirm dialog uses answer table 7; the second line differs between the in-game and
		// title flows.
		if (app.sys_menu_pha == 22)
		{
			menu_sel_str_tbl[0] = string.Format(GTEXT.TEXT.no5176, this.get_str_large_num(app, app.menu_sel + 1, 1));
			if (app.title_jump == 0)
			{
				menu_sel_str_tbl[1] = GTEXT.TEXT.no5177;
			}
			else
			{
				menu_sel_str_tbl[1] = GTEXT.TEXT.no5178;
			}
			this.back_mesh_draw(app);
			this.sel_window_draw(app, 5, 220, menu_sel_str_tbl, this.menu_sel_ans_str_tbl[7], 2, app.selAsk, 21, 0, 16777215);
		}
	}

	private void menu_load_ret(gameSystem.GameLib app)
	{
		// In the list phase, restores the selection, clears title_jump, returns to menu 1 and
		// closes this menu; in the confirm phase, only steps back to the list.
		if (app.sys_menu_pha == 21)
		{
			app.selNum = app.bk_selNum;
			app.selVec = app.bk_selVec;
			app.selMax = app.bk_selMax;
			app.selXlen = app.bk_selXlen;
			app.selLoopMode = app.bk_selLoopMode;
			this.sel_ctrl_sub_init(app, 2, app.selSys, 6, 2, 1);
			app.title_jump = 0;
			app.sub_cock_draw_cancel_flg = 0;
			app.selMnu = 1;
			this.kill_menu();
			return;
		}
		if (app.sys_menu_pha == 22)
		{
			app.sys_menu_pha = 21;
		}
	}

	private void menu_time_gold_draw(gameSystem.GameLib app, int x, int y, int mode)
	{
		int num4;
		int num;
		int num2 = 0;
		long num3;
		// Mode 1 draws -1 placeholders and zero counters.
		if (mode == 1)
		{
			int num12 = -1;
			num4 = num12;
			num = num12;
			num3 = num12;
		}
		else if (mode >= 2)
		{
			num4 = app.sav_tmp_dat[mode - 2][2];
			num = app.sav_tmp_dat[mode - 2][3] >> 8 & 255;
			num3 = app.sav_tmp_dat[mode - 2][3] & 255;
		}
		else
		{
			num3 = this.now_get_game_time(app);
			num3 /= 1000L;
			num4 = (int)(num3 / 3600L);
			num3 %= 3600L;
			num = (int)(num3 / 60L);
			num3 %= 60L;
			if (app.scr_hensu[4308] != 0)
			{
				num2 = 110;
			}
		}
		// When scr_hensu[4308] is set, the strip widens by 110 for the extra timer and moves left
		// by 55 to stay centred.
		x -= num2 / 2;
		this.window_draw(app, x, y, 510 + num2, 36, 131072, 2, 100, 100);
		int num5 = x + 386;
		int num6 = y + 8;
		this.window_draw(app, num5, num6, 100, 20, 256, 2, 100, 100);
		this.draw_ptn_sub(app, 237, num5 + 4, num6, 65, 65, 0);
		this.__setColor(app, 16777215);
		// The value returned here is handed back to setFont at the end; num7, half of it minus 1,
		// spaces the time digits.
		int fontMode = this.setFont(0, 16);
		int num7 = fontMode / 2 - 1;
		// An hours value of -1 (the mode 1 placeholder) makes all three time fields use
		// minus_draw_str.
		if (num4 == -1)
		{
			this.minus_draw_str(app, num5 + 86 - num7 * 6 + 10, num6, 2, 0, 8, num7);
		}
		else
		{
			this.draw_kazu_str_sub(app, num4, 2, num5 + 86 - num7 * 6 + 8, num6 + 1, 0, 8, num7, 0);
		}
		this.drawString(GTEXT.TEXT.no5179, num5 + 86 - num7 * 5 + 5 + 4, num6);
		if (num4 == -1)
		{
			this.minus_draw_str(app, num5 + 86 - num7 * 3 + 7, num6, 2, 0, 8, num7);
		}
		else
		{
			this.draw_kazu_str_sub(app, num, 2, num5 + 86 - num7 * 3 + 5, num6 + 1, 0, 8, num7, 0);
		}
		this.drawString(GTEXT.TEXT.no5180, num5 + 86 - num7 * 2 + 6, num6);
		num5 += 2;
		if (num4 == -1)
		{
			this.minus_draw_str(app, num5 + 86 + 2, num6, 2, 0, 8, num7);
		}
		else
		{
			this.draw_kazu_str_sub(app, num3, 2, num5 + 86, num6 + 1, 0, 8, num7, 0);
		}
		num5 = x + 24;
		num6 = y + 8;
		this.window_draw(app, num5, num6, 104, 20, 256, 2, 100, 100);
		this.draw_ptn_sub(app, 234, num5 + 4, num6, 65, 65, 0);
		if (mode == 1)
		{
			this.draw_kazu_str_sub(app, 0L, 1, num5 + 90, num6 + 1, 0, 8, num7, 0);
		}
		else if (mode >= 2)
		{
			// Joins two 16-bit words into one value, word 7 high and word 6 low; for example, 1
			// and 0x86A0 give 100000.
			this.draw_kazu_str_sub(app, (app.sav_tmp_dat[mode - 2][7] & 65535) << 16 | app.sav_tmp_dat[mode - 2][6] & 65535, 1, num5 + 90, num6 + 1, 0, 8, num7, 0);
		}
		else
		{
			this.draw_kazu_str_sub(app, this.sint_get(app, app.scr_hensu, 469), 1, num5 + 90, num6 + 1, 0, 8, num7, 0);
		}
		num5 = x + 224;
		num6 = y + 8;
		this.window_draw(app, num5, num6, 80, 20, 256, 2, 100, 100);
		this.draw_ptn_sub(app, 235, num5 + 4, num6, 65, 65, 0);
		this.draw_kazu_str_sub(app, this.kakin_dat_get(app), 1, num5 + 66, num6 + 1, 0, 8, num7, 0);
		num5 = x + 316;
		num6 = y + 8;
		this.window_draw(app, num5, num6, 58, 20, 256, 2, 100, 100);
		this.draw_ptn_sub(app, 238, num5 + 4, num6, 65, 65, 0);
		this.draw_kazu_str_sub(app, this.GetTicket(app), 1, num5 + 40, num6 + 1, 0, 8, num7, 0);
		num5 = x + 138;
		num6 = y + 8;
		this.window_draw(app, num5, num6, 75, 20, 256, 2, 100, 100);
		this.draw_ptn_sub(app, 236, num5 + 4, num6, 65, 65, 0);
		if (mode == 1)
		{
			this.draw_kazu_str_sub(app, 0L, 1, num5 + 60, num6 + 1, 0, 8, num7, 0);
		}
		else if (mode >= 2)
		{
			// Same 16-bit join, using words 126 (high) and 125 (low).
			this.draw_kazu_str_sub(app, (app.sav_tmp_dat[mode - 2][126] & 65535) << 16 | app.sav_tmp_dat[mode - 2][125] & 65535, 1, num5 + 60, num6 + 1, 0, 8, num7, 0);
		}
		else
		{
			this.draw_kazu_str_sub(app, this.sint_get(app, app.scr_hensu, 416), 1, num5 + 60, num6 + 1, 0, 8, num7, 0);
		}
		// Live-only countdown: the stored h/m/s in 4305..4307 plus 3600 s, minus now. For example,
		// stored 1:00:00 and now 1:30:00 give 1800 s, shown as 0 h and 30 min; negative parts are
		// clamped to 0.
		if (app.scr_hensu[4308] != 0 && mode < 2)
		{
			num5 = x + 386 + 110;
			num6 = y + 8;
			this.window_draw(app, num5, num6, 100, 20, 256, 2, 100, 100);
			this.draw_ptn_sub(app, 42, num5 + 4, num6, 65, 65, 0);
			long num8 = this.now_get_game_time(app) / 1000L;
			long num9 = app.scr_hensu[4305] * 3600L + app.scr_hensu[4306] * 60L + app.scr_hensu[4307] + 3600L - num8;
			long num10 = num9 / 3600L;
			long num11 = num9 / 60L;
			long num12 = num9 % 60L;
			if (num10 < 0L)
			{
				num10 = 0L;
			}
			if (num11 < 0L)
			{
				num11 = 0L;
			}
			if (num12 < 0L)
			{
				num12 = 0L;
			}
			this.__setColor(app, 16777215);
			this.draw_kazu_str_sub(app, num10, 2, num5 + 86 - num7 * 6 + 8, num6 + 1, 0, 8, num7, 0);
			this.drawString(GTEXT.TEXT.no5181, num5 + 86 - num7 * 5 + 5 + 4, num6);
			this.draw_kazu_str_sub(app, num11, 2, num5 + 86 - num7 * 3 + 5, num6 + 1, 0, 8, num7, 0);
			this.drawString(GTEXT.TEXT.no5182, num5 + 86 - num7 * 2 + 6, num6);
			num5 += 2;
			this.draw_kazu_str_sub(app, num12, 2, num5 + 86, num6 + 1, 0, 8, num7, 0);
		}
		// Restores the font mode that was active before this strip was drawn.
		this.setFont(0, fontMode);
	}

	/// <summary>
	/// Resets the message window flag, the license window flag and the wait counter, and sets key
	/// 28 for this button.
	/// </summary>
	private void initButtonNasuFont(gameSystem.GameLib app)
	{
		this.isDrawMsgWin = false;
		this.waitNasuFont = 0;
		this.isDrawLicensesWin = false;
		this.keyButtonNasuFont = 28;
	}

	/// <summary>
	/// True while the message window is shown or the wait counter is still positive.
	/// </summary>
	private bool isActiveButtonNasuFont()
	{
		bool flag = false;
		if (this.isDrawMsgWin || this.waitNasuFont > 0)
		{
			flag = true;
		}
		return flag;
	}




	/// <summary>
	/// The three lines drawn in the shop save dialog, in order.
	/// </summary>
	private string[] kakinShopMessageTable = new string[] { "kakinShopMessageTable0", "kakinShopMessageTable1", "kakinShopMessageTable2" };
}
