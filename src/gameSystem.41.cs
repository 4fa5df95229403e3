/*
 * Runs three in-game menu screens on shared GameLib state: a settings screen for placing an
 * on-screen sprite and stepping two stored values, a scrollable help viewer, and the start of the
 * item menu. Each screen is a ctrl/draw/ret trio that add_menu registers, or that runs through
 * title_jump handling when opened from the title. The trio reuses generic GameLib fields: selAsk
 * is the highlighted row, selItm the sprite-move mode, selEqu/genCnt the sprite offsets or scroll
 * speed, and sys_menu_pha the help page phase. Changes reach persistent storage through sys_save
 * plus data_idx_save, or through key_pos_save.
 */
using System;
using System.Text;

public partial class gameSystem {








	/// <summary>
	/// Handles one frame of settings input, but only when no menu animation is running and the
	/// title menu is not closing; while selItm is 0, up/down steps selAsk through rows 0..3, and
	/// selItm 1 lets directions or analog move the sprite.
	/// </summary>
	private void menu_setting_ctrl(gameSystem.GameLib app) {
		if (app.menu_act_time == 0 && app.title_menu_end_flg == 0) {
			if (app.selGrp != 0 || app.title_jump != 0) {
				int num = 0;
				int num2 = 44;
				int num3 = 340;

				// A released touch on a settings button is handled only when no key in mask 1225
				// is held. Touching a new row selects it, but in touch mode it also activates at
				// once through num; touching the already selected row always activates it.
				if ((app.joyCnt & 1225L) == 0L && (app.joyOldOffTrg & 245760L) != 0L) {
					int num4 = this.get_sc_key_idx(app.joyOldOffTrg & 245760L);
					if (num4 != app.selAsk) {
						app.selAsk = num4;
						if (this.touch_mode == 0) {
							snd_req_sub(app, KEY_DIR_9, 1);
						} else {
							num = 1;
						}
					} else {
						num = 1;
					}
				}
				// Analog input is handled in the same branch as held directions in move mode, so
				// either one moves the sprite and skips menu navigation for this frame.
				bool flag2 = (app.joy & _KEY_DIR_ANA_ALL2) != 0L;
				if (flag2
					|| app.selItm != 0 && (app.joy & DEF_KEY_MOVE) != 0L) {

					// The sprite's width and height are read before the clamp; they are scaled to
					// 120% under the same sys_save condition that the draw routine uses to enlarge
					// the sprite.
					int num5 = get_sys_image_size(2, 0);
					int num6 = get_sys_image_size(2, 1);

					if (app.sys_save[KEY_DIR_14] == 3
						|| app.sys_save[KEY_DIR_28] == 1) {
						num5 = num5 * 120 / 100;
						num6 = num6 * 120 / 100;
					}

					if (flag2) {
						// The analog point is turned into an offset that centres the sprite on it,
						// relative to the base position (44, 340).
						app.selEqu = shared_data.analog_gage_x_w[1] - num5 / 2 - num2;
						app.genCnt = shared_data.analog_gage_y_w[1] - num6 / 2 - num3 - this.screen_ofy;
					} else {
						// Each held direction moves 10 + selUse pixels, and selUse grows by one
						// per frame up to 10, so the step ramps from 10 to 20; a diagonal
						// increments selUse twice per frame.
						if ((app.joy & 1L) != 0L) {
							app.genCnt -= 10 + app.selUse;
							app.selUse++;
							if (app.selUse > 10) {
								app.selUse = 10;
							}
						}
						if ((app.joy & 8L) != 0L) {
							app.genCnt += 10 + app.selUse;
							app.selUse++;
							if (app.selUse > 10) {
								app.selUse = 10;
							}
						}
						if ((app.joy & 128L) != 0L) {
							app.selEqu -= 10 + app.selUse;
							app.selUse++;
							if (app.selUse > 10) {
								app.selUse = 10;
							}
						}
						if ((app.joy & 64L) != 0L) {
							app.selEqu += 10 + app.selUse;
							app.selUse++;
							if (app.selUse > 10) {
								app.selUse = 10;
							}
						}
					}

					// Keeps the sprite inside its box: x from KEY_DIR_30 to 470 and y from 170 to
					// 610, counting the sprite size. Example: a 100px-high image scaled to 120
					// gives a genCnt range of -170 to 150.
					if (num2 + app.selEqu < KEY_DIR_30) {
						app.selEqu = KEY_DIR_30 - num2;
					} else if (num2 + app.selEqu + num5 > 470) {
						app.selEqu = 470 - num2 - num5;
					}
					if (num3 + app.genCnt < 170) {
						app.genCnt = 170 - num3;
					} else if (num3 + app.genCnt + num6 > 610) {
						app.genCnt = 610 - num3 - num6;
					}
				} else if (app.selItm == 0 || num == 1) {
					bool flag3 = (app.joyTrg & _KEY_DIR_SELECT) != 0L;

					// selAsk 0 commits the position, 1 resets it, 2 and 3 cycle the two stored
					// values.
					if (flag3 || num == 1) {
						snd_req_sub(app, KEY_DIR_10, 1);
						if (app.selAsk == 0) {
							// genFlg marks a pending position commit. From the title the commit
							// and save run here directly; otherwise menu_setting_ret does them
							// because selItm is already 0.
							app.genFlg = 1;
							if (app.title_jump != 0) {
								app.genFlg = 0;
								app.sub_menu_flg = 0;
								app.selItm = 0;
								app.selUse = 0;
								this.key_pos_chg(app.selEqu, app.genCnt);
								this.key_pos_save(app, app.selEqu, app.genCnt);
								data_idx_save(app, app.sys_save, 0, 0,
									452);
							} else {
								app.selItm = 0;
								app.selUse = 0;
								this.menu_setting_ret(app);
							}
						} else if (app.selAsk == 1) {
							// Reset zeroes the offsets and sets both values to 100 without saving.
							// In enlarged mode the y offset is pinned to the same bottom limit
							// that the clamp enforces.
							app.selEqu = 0;
							app.genCnt = 0;
							app.sys_save[KEY_DIR_30] = 100;
							app.sys_save[141] = 100;
							if (app.sys_save[KEY_DIR_14] == 3
								|| app.sys_save[KEY_DIR_28] == 1) {
								app.genCnt = 610 - (340 + get_sys_image_size(2,
									1) * 120 / 100);
							}
						} else if (app.selAsk == 2) {
							// Steps by 10 and wraps above 100 back to 10, so the value cycles 10,
							// 20, …, 100, 10, and it is saved at once.
							app.sys_save[KEY_DIR_30] += 10;
							if (app.sys_save[KEY_DIR_30] > 100) {
								app.sys_save[KEY_DIR_30] = 10;
							}
							data_idx_save(app, app.sys_save, 0, 0, 452);
						} else {
							app.sys_save[141] += 10;
							if (app.sys_save[141] > 100) {
								app.sys_save[141] = 10;
							}
							data_idx_save(app, app.sys_save, 0, 0, 452);
						}
					} else if ((app.joyCnt & 128L) != 0L) {
						snd_req_sub(app, KEY_DIR_9, 1);
						app.selItm = 1;
					} else if ((app.joyCnt & 9L) != 0L) {
						snd_req_sub(app, KEY_DIR_9, 1);
						if ((app.joyCnt & 8L) != 0L) {
							app.selAsk++;
							if (app.selAsk > 3) {
								app.selAsk = 0;
							}
						} else {
							app.selAsk--;
							if (app.selAsk < 0) {
								app.selAsk = 3;
							}
						}
					}
				} else if ((app.joy & DEF_KEY_MOVE) == 0L) {
					// The acceleration counter resets only when selItm is set and no move key is
					// held.
					app.selUse = 0;
				}
			}
		}

		// Title-launched settings: a pending end hands control to the option menu, and SOFT1 backs
		// out of move mode first.
		if (app.title_jump != 0 && app.menu_act_time == 0) {
			if (app.title_menu_end_flg != 0) {
				app.sub_menu_flg = 0;
				app.genFlg = 0;
				app.genCnt = 0;
				this.menu_option_ctrl(app);
			} else if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L) {
				if ((app.joyTrg & _KEY_DIR_SOFT1) == 0L) {
					snd_req_sub(app, KEY_DIR_10, 1);
					app.title_menu_end_flg = 1;
				} else {
					snd_req_sub(app, KEY_DIR_10, 1);
					if (app.selItm != 0) {
						app.selItm = 0;
						return;
					}
					// A second SOFT1 outside move mode discards the unsaved offsets and clears
					// sub_menu_flg.
					app.genFlg = 0;
					app.genCnt = 0;
					app.selEqu = 0;
					app.sub_menu_flg = 0;
				}
			}
		}
	}

	/// <summary>
	/// Draws the settings screen from the same state the ctrl routine updates; sprite offsets are
	/// added to the same bases (KEY_DIR_30, 340) and use the same 120% scale, so the picture
	/// matches the clamp box.
	/// </summary>
	private void menu_setting_draw(gameSystem.GameLib app) {
		this.window_draw(app, 0, 0, 960, 96, 8, 0, 100, 100);
		this.window_draw(app, 476, 96, 474, 428, 32, 0, 100, 100);

		fillRectRGB(KEY_DIR_30 - disp_size_ofs + this.iPhoneXCenter0Get() / 2,
			this.screen_ofy + 170, 440, 440, -855694593, 0, 1);

		int num = KEY_DIR_30 + app.selEqu - disp_size_ofs + this.iPhoneXCenter0Get() / 2;
		int num2 = 340 + app.genCnt + screen_ofy;
		int num3 = 100;

		if (app.sys_save[KEY_DIR_14] == 3
			|| app.sys_save[KEY_DIR_28] == 1) {
			num3 = num3 * 120 / 100;
		}

		SprReqSub(shared_data.sys_tex_font[2], num, num2, -1, -1, -1, -1, 0,
			0, num3, num3, 0, -1, 0, app.sys_save[KEY_DIR_30], 100);
		// Registers the 440x440 box as the analog touch area that drives the flag2 branch in
		// menu_setting_ctrl.
		sys_key_req(KEY_DIR_ANA_ALL2, KEY_DIR_30 - disp_size_ofs + this.iPhoneXCenter0Get() / 2, screen_ofy + 170, 440, 440, 1, 2);

		draw_ptn_sub2(app, 87, 44, 96, 100, 100, 0, app.sys_save[141], 100,
			0, 0, 0, 0, 0, 0);

		__setColor(app, 16777215);
		setShadowColor(app, 0);
		this.drawString_sub(app, GTEXT.TEXT.no5195, 710, 116, 1);
		this.drawString_sub(app, GTEXT.TEXT.no5196, 710, 232, 1);

		int num4 = 2048;
		int num5 = 1;
		__setColor(app, 16777215);
		setShadowColor(app, 0);
		// A row is highlighted, with flag 1048576 and yellow text, only when it matches selAsk,
		// sys_save[31] is non-zero and the sprite is not in move mode.
		if (app.selAsk == 2 && app.sys_save[31] != 0 && app.selItm == 0) {
			num4 |= 1048576;
			__setColor(app, 16776960);
		}
		this.draw_win_cur_area(app, 614, 151, 208, 70, num4, 1, 100, 16);
		this.drawString_sub_key(app, GTEXT.TEXT.no5197 + get_str_large_num(app, app.sys_save[44], 1) + GTEXT.TEXT.no5198, 718, 176, num5, 16);

		int num6 = 2048;
		int num7 = 1;
		__setColor(app, 16777215);
		if (app.selAsk == 3 && app.sys_save[31] != 0 && app.selItm == 0) {
			num6 |= 1048576;
			__setColor(app, 16776960);
		}
		this.draw_win_cur_area(app, 614, 268, 208, 70, num6, 1, 100, 17);
		this.drawString_sub_key(app, GTEXT.TEXT.no5199 + get_str_large_num(app, app.sys_save[141], 1) + GTEXT.TEXT.no5200, 718, 292, num7, 17);

		__setColor(app, 16777215);
		this.drawString_sub(app, GTEXT.TEXT.no5201, 480, 12, 9);
		this.drawString_sub(app, GTEXT.TEXT.no5202, 480, 40, 9);
		string[] array = new string[]
		{
			GTEXT.TEXT.no5193,
			GTEXT.TEXT.no5194
		};
		// The first two rows are stacked 80px apart at y 351 and 431; the last argument gives each
		// row its own touch id, 14 or 15.
		for (int i = 0; i < 2; i++) {
			int x = 564;
			int num8 = 327 + i * 80 + 24;
			int num9 = 2048;
			int num10 = 1;
			__setColor(app, 16777215);
			if (i == app.selAsk && app.sys_save[31] != 0 && app.selItm == 0) {
				num9 |= 1048576;
				__setColor(app, 16776960);
			}
			this.draw_win_cur_area(app, x, num8, 310, 70, num9, 1, 100,
				14 + i);
			this.drawString_sub_key(app, array[i], x + 155, num8 + 25,
				num10, 14 + i);
		}
	}

	/// <summary>
	/// Back handling: in move mode it only leaves that mode; otherwise it applies and saves a
	/// pending position when genFlg is set, then clears the offsets and closes the menu.
	/// </summary>
	private void menu_setting_ret(gameSystem.GameLib app) {
		if (app.selItm != 0) {
			app.selItm = 0;
			return;
		}
		if (app.genFlg != 0) {
			this.key_pos_chg(app.selEqu, app.genCnt);
			this.key_pos_save(app, app.selEqu, app.genCnt);
		}
		app.genFlg = 0;
		app.genCnt = 0;
		app.selEqu = 0;
		this.kill_menu();
	}

	/// <summary>
	/// Sets up the help viewer on its topic list (phase 0) with ten entries and no scroll;
	/// help_idx_ana_y = -1 means no drag is in progress.
	/// </summary>
	private void menu_help_init(gameSystem.GameLib app) {
		app.sftKeyChg = 3;
		app.sftKeyChg2 = 0;
		app.help_sub_idx = 0;
		app.help_idx = (sbyte)(app.help_idx_sta = 0);
		app.selGrp = 3;
		GSYS.res_unload_req_flg = 1;
		// Inside the game the viewer is pushed as a menu; from the title it runs as game phase 18.
		if (app.title_jump == 0) {
			this.add_menu(new gameSystem.Delegate(this.menu_help_ctrl),
				new gameSystem.Delegate(this.menu_help_draw),
				new gameSystem.Delegate(this.menu_help_ret));
			app.sub_cock_draw_cancel_flg = 1;
		} else {
			app.sftKeyChg2 = KEY_DIR_17;
			app.gamPha = 18;
		}
		sel_ctrl_sub_init(app, 2, (int)app.help_sub_idx, 10, 2, 1);
		app.sys_menu_pha = 0;
		app.help_idx_ana_y = -1;
		app.help_idx_ana_spd = 0;
		app.genCnt = 0;
	}

	/// <summary>
	/// Phase 0 picks one of ten topics. Phase 1 scrolls that topic's text, where help_idx_sta is a
	/// pixel offset, each line is 30px and 15 lines (450px) are visible.
	/// </summary>
	private void menu_help_ctrl(gameSystem.GameLib app) {
		if (app.menu_act_time == 0 && app.title_menu_end_flg == 0) {
			int r = 0;
			int r2 = 0;
			string[][] texts = gameSystem.japan ? gameSystem.help_jp : gameSystem.help_en;
			if (app.selGrp != 0 || app.title_jump != 0) {
				if (app.sys_menu_pha == 0) {
					if ((app.joyOldOffTrg & 1225L) == 0L && (app.joyOldOffTrg & 16760832L) != 0L) {
						int num = this.get_sc_key_idx(
							app.joyOldOffTrg & 16760832L);
						// Tapping the topic that is already selected opens it, just as confirm
						// does; tapping another one only moves the cursor.
						if (num == (int)app.help_sub_idx) {
							r2 = 1;
						} else {
							snd_req_sub(app, KEY_DIR_9, 1);
							app.help_sub_idx = (sbyte)num;
							sel_ctrl_sub_init(app, 2, (int)app.help_sub_idx, 10, 2, 1);
							r = 1;
						}
					}
					if (r == 0) {
						if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || r2 != 0) {
							snd_req_sub(app, KEY_DIR_10, 1);
							app.sys_menu_pha = 1;
							app.help_idx = (sbyte)(app.help_idx_sta = 0);
							app.help_idx_ana_spd = 0;
							// Each topic has two image slots in help_img_tbl at indices 2*topic
							// and 2*topic+1; -1 in the second one means it loads only one image.
							image_ptn_set_name_png(app, "set", KEY_DIR_26,
								help_ptn, 1458,
								help_img_tbl[(int)(app.help_sub_idx << 1)],
								120); if (help_img_tbl[(int)((app.help_sub_idx << 1) + 1)] != -1)
							{
								image_ptn_set_name_png(app, "set",
									KEY_DIR_27, help_ptn, 1518,
									help_img_tbl[(int)((app.help_sub_idx << 1)
									+ 1)], 120);
							}
						} else {
							app.help_sub_idx = (sbyte)this.sel_ctrl(app);
						}
					}
				} else {
					int num;
					if ((app.joyCnt & 1225L) == 0L) {
						// Soft keys 117 and 118 act as page-up and page-down, like left/right, but
						// only when no key in mask 1225 is held.
						if (IsButtonDownSoftKey(117, true)) {
							r2 = 1;
						} else if (IsButtonDownSoftKey(118, true)) {
							r2 = 2;
						}
					}

					var ctrlRes = drag_ctrl(0, out var _, out var r4,
						out num, out int num2, out int num3, true, 7, 6);

					// Drag and fling scrolling. While dragging, the offset is the value saved at
					// drag start plus the negated drag distance; on release, ctrlRes 6..9 or
					// 14..17 sets a fling speed in 1/65535 fixed point.
					if (r4 != 0 || app.help_idx_ana_spd != 0) {
						if (app.help_idx_ana_spd != 0) {
							// A new drag during a fling stops the fling and rebases the drag on
							// the current offset.
							if (this.drag_start_y[0] != -1) {
								app.help_idx_ana_y = 0;
								app.help_idx_sta_bk = app.help_idx_sta;
								app.help_idx_ana_spd = 0;
							} else {
								// Fling decay: each frame moves by speed/65535 and keeps 85% of
								// the speed, stopping once |speed| is at most 5px per frame.
								// Example: ctrlRes 7 gives -35*65535, so the text scrolls down 35,
								// then 29, and so on.
								app.help_idx_sta += (short)(app.help_idx_ana_spd * -1 / 65535);
								app.help_idx_ana_spd = app.help_idx_ana_spd * 85 / 100;
								if (app.help_idx_ana_spd / 65535 <= 5 && app.help_idx_ana_spd / 65535 >= -5) {
									app.help_idx_ana_spd = 0;
								}
							}
						} else {
							r4 *= -1;
							if (app.help_idx_ana_y == -1) {
								app.help_idx_ana_y = 0;
								app.help_idx_sta_bk = app.help_idx_sta;
								app.help_idx_ana_spd = 0;
							} else {
								app.help_idx_sta = (short)((int)app.help_idx_sta_bk + r4);
								if (ctrlRes >= 6 && ctrlRes <= 9) {
									app.help_idx_ana_spd = -(20 + (ctrlRes - 6)*15) * 65535;
								} else if (ctrlRes >= 14 && ctrlRes <= 17) {
									app.help_idx_ana_spd = (20 + (ctrlRes - 14)*15) * 65535;
								}
							}
						}
						// Clamps to 0 and to (lines - 15) * 30, for example 750 for 40 lines. The
						// base and the drag start are reset as well, so further dragging continues
						// from the limit.
						if (app.help_idx_sta < 0) {
							app.help_idx_sta = 0;
							app.help_idx_sta_bk = app.help_idx_sta;
							app.help_idx_ana_spd = 0;
							drag_ctrl_start_pos_set(0, 0, 0);
						} else if ((int)app.help_idx_sta > (texts[(int)app.help_sub_idx].Length - 15) * 30) {
							app.help_idx_sta = (short)((texts[(int)app.help_sub_idx].Length - 15) * 30);
							app.help_idx_sta_bk = app.help_idx_sta;
							app.help_idx_ana_spd = 0;
							drag_ctrl_start_pos_set(0, 0, 0);
						}
					} else {
						app.help_idx_ana_y = -1;
						if ((app.joy & _KEY_DIR_ANA_ALL3) != 0L) {
							// The analog scroll bar maps its cursor position (0..372) linearly
							// onto the whole scroll range, using 65535 fixed point to keep
							// precision.
							app.help_idx_sta = (short)((texts[(int)app.help_sub_idx].Length - 15) * 30 * (get_analog_item_bar_cur_pos(app, 82, 372, 0, 2) * 65535 / 372) / 65535);
						} else if ((app.joyCnt & 1L) != 0L || r2 == 3) {
							// Holding up or down speeds scrolling up: genCnt grows by 2 up to 28,
							// so the step goes 12, 24, … up to 168px per frame.
							app.genCnt += 2;
							if (app.genCnt > 28) {
								app.genCnt = 28;
							}
							if (app.help_idx_sta > 0) {
								app.help_idx_sta -= (short)(6 * app.genCnt);
								if (app.help_idx_sta < 0) {
									app.help_idx_sta = 0;
								}
							}
						} else if ((app.joyCnt & 8L) != 0L || r2 == 4) {
							app.genCnt += 2;
							if (app.genCnt > 28) {
								app.genCnt = 28;
							}
							app.help_idx_sta += (short)(6 * app.genCnt);
							if ((int)(app.help_idx_sta + 450) > texts[(int)app.help_sub_idx].Length * 30) {
								app.help_idx_sta =
									(short)(texts[(int)app.help_sub_idx].Length * 30 - 450);
							}
						} else if ((app.joyCnt & 128L) != 0L || r2 == 1) {
							// Page up moves 210px, which is seven lines; at the top it wraps to
							// the bottom.
							if (app.help_idx_sta > 0) {
								app.help_idx_sta -= 210;
								if (app.help_idx_sta < 0) {
									app.help_idx_sta = 0;
								}
							} else {
								app.help_idx_sta =
									(short)((texts[(int)app.help_sub_idx].Length - 15) * 30);
								if (app.help_idx_sta < 0) {
									app.help_idx_sta = 0;
								}
							}
						} else if ((app.joyCnt & 64L) != 0L || r2 == 2) {
							// Page down wraps to the top only when the view ends exactly at the
							// last line; otherwise it moves 210px and clamps.
							if ((int)(app.help_idx_sta + 450) == texts[(int)app.help_sub_idx].Length * 30) {
								app.help_idx_sta = 0;
							} else {
								app.help_idx_sta += 210;
								if ((int)(app.help_idx_sta + 450) > texts[(int)app.help_sub_idx].Length * 30) {
									app.help_idx_sta = (short)(texts[(int)app.help_sub_idx].Length * 30 - 450);
								}
							}
						}
						// The hold acceleration restarts whenever neither up nor down is held.
						if ((app.joy & 9L) == 0L) {
							app.genCnt = 0;
						}
					}
				}
			}
		}
		// Closing from the title restores the saved game phase, BGM and the six-item system menu
		// cursor, and clears title_jump so this block runs only once.
		if (app.title_jump != 0 && app.menu_act_time == 0) {
			if (app.title_menu_end_flg != 0) {
				app.gamPha = app.bk_gamPha;
				bgm_req(app, app.bk_bgm);
				app.sftKeyChg = 3;
				app.sftKeyChg2 = 0;
				app.not_flip_cnt = 1;
				if (app.title_jump != 0) {
					app.sftKeyChg2 = 0;
					app.sftKeyChg2 = 7;
				}
				sel_ctrl_sub_init(app, 2, app.selSys, 6, 2, 1);
				app.title_jump = 0;
				app.sys_menu_pha = 0;
				app.title_menu_end_flg = 0;
				GSYS.res_unload_req_flg = 1;
				return;
			}
			if ((app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0L) {
				snd_req_sub(app, KEY_DIR_10, 1);
				// SOFT1 in the topic list ends the title menu; inside a topic it frees both images
				// and goes back to the list.
				if (app.sys_menu_pha == 0 || (app.joyOldOffTrg & _KEY_DIR_SOFT1) == 0L) {
					app.title_menu_end_flg = 1;
					app.sftKeyChg = 0;
					return;
				}
				image_delete(app, KEY_DIR_26);
				image_delete(app, KEY_DIR_27);
				app.sys_menu_pha = 0;
			}
		}
	}

	/// <summary>
	/// Draws whichever phase is active; in phase 1 it parses each help line's leading markup to
	/// place images, indents and colours before drawing the text.
	/// </summary>
	private void menu_help_draw(gameSystem.GameLib app) {
		int num = 463;
		int num2 = KEY_DIR_30;
		int num3 = 0;
		int[] array = new int[]
		{
			16770816,
			10288896,
			16750548,
			4587517,
			4975871,
			4975871
		};
		StringBuilder sb = new StringBuilder();
		string[][] array2;
		if (japan) {
			array2 = help_jp;
		} else {
			array2 = help_en;
		}
		if (app.sys_menu_pha == 0) {
			this.window_draw(app, 0, 0, 960, 78, 8, 0, 100, 100);
			this.window_draw(app, 0, 80, 960, 560, 16, 0, 100, 100);
			int key_key_arrow_pos;
			for (int i = 0; i < 10; i++) {
				// Topic buttons form two columns 394px apart and rows 85px apart. Example: i=3
				// lands at (483, 240).
				num = 89 + i % 2 * 394;
				num2 = 155 + i / 2 * 85;
				key_key_arrow_pos = 512;
				int key_alfa = 1;
				int key_font = 9;
				__setColor(app, 16777215);
				setHutiColor(app, 0);
				if (i == (int)app.help_sub_idx) {
					key_key_arrow_pos |= 1048576;
					__setColor(app, 16776960);
					setHutiColor(app, 0);
				}
				this.draw_win_cur_area(app, num, num2, 376, 50,
					key_key_arrow_pos, key_alfa, 100, 14 + i);
				this.drawString_sub_key(app, get_pname_chg(app,
					help_head[i]), num + 200 - 12, num2 + 15, key_font,
					14 + i);
			}
			__setColor(app, 16777215);
			setShadowColor(app, 0);
			for (int i = 0; i < 2; i++) {
				this.drawString_sub(app, get_pname_chg(app,
					help_head_setumei[
						(int)(app.help_sub_idx << 1) + i]), 480, 7 + i * 31, 9);
			}
		} else {
			int key_key_arrow_pos;
			int num8;
			StringBuilder sb2 = new StringBuilder();
			StringBuilder sb3 = new StringBuilder();
			StringBuilder sb4 = new StringBuilder();
			this.window_draw(app, 5, num2 - 5, 950, 459, 32, 0,
				100, 100);
			int num4 = (int)(app.help_idx_sta / 30);
			int num5 = (int)(app.help_idx_sta % 30);
			this.drag_area_set(0, 4, 38, 863, 521, 0, 0, 0, 0, 0, 0, 0, 0);
			this.setClipPush();
			this.setClip(0, num2 + 2, 960, 444);
			int num6 = 15;
			if (num5 != 0) {
				num6++;
			}
			this.setFont(0, 18);
			int num7 = num;
			for (int i = 0; i < num6; i++) {
				if (i >= array2[(int)app.help_sub_idx].Length) {
					break;
				}
				key_key_arrow_pos = 0;
				num = num7;
				if (array2[(int)app.help_sub_idx][i + num3 + num4]
					.Length > 0) {
					__setColor(app, 16777215);
					while (key_key_arrow_pos < array2[(int)app.help_sub_idx][i + num3 + num4]
						.Length
						&& array2[(int)app.help_sub_idx][i + num3 + num4][key_key_arrow_pos]
							== '#') {
						// "#hdd" draws image dd from help_ptn_tbl, shifted right by 60px per
						// hundreds digit h, and repeats in 4-character steps. Example: "#205"
						// draws entry 5 120px to the right.
						num8 = int.Parse(array2[(int)app.help_sub_idx][i + num3 + num4]
							.Substring(key_key_arrow_pos + 1, 3));
						int num9 = num8 / 100;
						num8 -= num9 * 100;
						try {
							if (help_ptn_tbl[num8][0] >= 0) {
								this.draw_ptn(app, (int)
									(help_ptn_tbl[num8][0] + num9 * 60),
									(int)help_ptn_tbl[num8][1],
									num2 + (int)help_ptn_tbl[num8][2]
									- num5);
							}
						} catch (Exception)
						{
							UnityEngine.Debug.LogError("##### ERR PICTURE" +
								array2[(int)app.help_sub_idx]);
						}
						key_key_arrow_pos += 4;
					}
					if (key_key_arrow_pos < array2[(int)app.help_sub_idx][i + num3 + num4].Length
						&& array2[(int)app.help_sub_idx][i + num3 + num4][key_key_arrow_pos]
							== '$') {
						// "$n$" adds n to the x position; if the closing '$' is missing, the
						// marker is left in place as text.
						int num10 = 1;
						while (array2[(int)app.help_sub_idx][i + num3 + num4][
								key_key_arrow_pos + num10] != '$') {
							num10++;
							if (key_key_arrow_pos + num10 >=
								array2[(int)app.help_sub_idx][i + num3 +
								num4].Length) {
								break;
							}
						}
						num8 = 0;
						if (key_key_arrow_pos + num10 < array2[(int)app.help_sub_idx][i + num3 + num4].Length) {
							try {
								num8 = int.Parse(array2[(int)app.help_sub_idx][i + num3 + num4]
									.Substring(key_key_arrow_pos + 1, num10 - 1));
							} catch (Exception)
							{
								UnityEngine.Debug.LogError("##### ERR" +
									array2[(int)app.help_sub_idx]);
							}
							num += num8;
							key_key_arrow_pos += num10 + 1;
						}
					}
					if (key_key_arrow_pos < array2[(int)app.help_sub_idx][i + num3 + num4].Length
						&& array2[(int)app.help_sub_idx][i + num3 + num4][key_key_arrow_pos]
							== '@') {
						// "@d" picks a text colour from the six-entry local table by one digit.
						num8 = int.Parse(array2[(int)app.help_sub_idx][i + num3 + num4]
							.Substring(key_key_arrow_pos + 1, 1));
						__setColor(app, array[num8]);
						key_key_arrow_pos += 2;
					}
					if (key_key_arrow_pos
						< array2[(int)app.help_sub_idx][i + num3 + num4]
							.Length
						&& array2[(int)app.help_sub_idx][i + num3 + num4][
							key_key_arrow_pos] == '*') {
						 // '*' centres the rest of the line on x 479.
						 drawStringCenter(get_pname_chg(app,
							array2[(int)app.help_sub_idx][i + num3 + num4]
							.Substring(key_key_arrow_pos + 1)), 479, num2
							- num5);
					} else if (key_key_arrow_pos
						< array2[(int)app.help_sub_idx][i + num3 + num4]
							.Length
						&& array2[(int)app.help_sub_idx][i + num3 + num4][
							key_key_arrow_pos] == '&') {
						// '&' centres the line using the width of the text that del_com_str leaves
						// in sb2, then draws it piece by piece; each "%Cd" flushes the text so far
						// and switches to col_tbl colour d.
						int num11 = key_key_arrow_pos + 1;
						sb.Length = 0;
						sb2.Length = (sb3.Length = (sb4
							.Length = 0));
						sb4.Append(array2[(int)app.help_sub_idx][i + num3 + num4]);
						this.del_com_str(app, sb2, sb3, sb4);
						num8 = (short)this.get_str_width(sb2.ToString());
						num = 479 - num8 / 2;
						while (num11 < 
							array2[(int)app.help_sub_idx][i + num3 + num4]
							.Length) {
							if (
								array2[(int)app.help_sub_idx][i + num3 + num4]
								[num11] == '%'
								&& array2[(int)app.help_sub_idx]
								[i + num3 + num4][num11 + 1] == 'C') {
								this._drawString(get_pname_chg(app, sb
									.ToString()), num, num2 - num5);
								num += this.get_str_width(sb.ToString());
								sb.Length = 0;
								num8 = int.Parse(
									array2[(int)app.help_sub_idx]
										[i + num3 + num4].Substring(
										num11 + 2, 1));
								__setColor(app, this.col_tbl[num8]);

								num11 += 2;
							} else {
								sb.Append(array2[(int)app.help_sub_idx][
									i + num3 + num4][num11]);
							}
							num11++;
						}
						if (sb.Length > 0) {
							this._drawString(get_pname_chg(app, sb
								.ToString()), num, num2 - num5);
						}
					} else {
						this._drawString(get_pname_chg(app,
							array2[
							(int)app.help_sub_idx][i + num3 + num4].Substring(
							key_key_arrow_pos)), num, num2 - num5);
					}
				}
				num2 += 30;
			}
			this.setFont(0, 20);
			this.setClipPop();
			// The scroll bar gets the full content height (lines * 30) and the 450px visible
			// height, so its thumb follows help_idx_sta.
			this.draw_item_bar_analog(app, 910, 82, 382,
				array2[(int)app.help_sub_idx].Length * 30, 450,
				(int)app.help_idx_sta);
		}
	}

	/// <summary>
	/// Back from the topic list returns to the six-item system menu and closes the viewer; back
	/// from a topic frees its images and shows the list again, matching the title-mode SOFT1
	/// handling.
	/// </summary>
	private void menu_help_ret(gameSystem.GameLib app) {
		if (app.sys_menu_pha == 0) {
			app.selMnu = 1;
			sel_ctrl_sub_init(app, 2, app.selSys, 6, 2, 1);
			app.sub_cock_draw_cancel_flg = 0;
			app.genCnt = 0;
			this.kill_menu();
			return;
		}
		image_delete(app, KEY_DIR_26);
		image_delete(app, KEY_DIR_27);
		app.sys_menu_pha = 0;
	}

	private void setEnableDiscardButton(bool stat) {
		this.enableDiscardButton = stat;
	}

	private bool isEnableDiscardButton() {
		return this.enableDiscardButton;
	}

	/// <summary>
	/// Resets the item menu state, builds the held-item list for the current party count, and
	/// registers the item menu trio.
	/// </summary>
	private void menu_item_init(gameSystem.GameLib app) {
		app.sftKeyChg = 3;
		app.sftKeyChg2 = 0;
		app.have_item_list_max = 0;
		app.show_item_sel = 0;
		app.selGrp = 0;
		app.selSys = 0;
		app.itemIdx = 0;
		app.itemIdxSta = 0;
		app.player_max = (sbyte)player_num_get(app);
		this.item_list_make(app, 0);
		// selSys is 1 only while items exist and until add_menu returns; it is always 0 when the
		// method ends.
		if (app.have_item_list_max > 0) {
			app.selSys = 1;
		}
		this.sel_ctrl_init(app, 1, app.selGrp, 4);
		GSYS.res_unload_req_flg = 1;
		app.genCnt = 0;
		// Flick and page-touch tracking are reset before registration, so the first ctrl frame
		// starts with no gesture.
		this.menu_flick_init(app);
		this.page_window_touch_init(app);
		app.item_dust_flg = 0;
		app.genFlg = 0;
		this.add_menu(new gameSystem.Delegate(this.menu_item_ctrl),
			new gameSystem.Delegate(this.menu_item_draw),
			new gameSystem.Delegate(this.menu_item_ret));
		app.selSys = 0;
	}
}
