/*
 * Runs one frame of the game's top-level state machine. It starts with housekeeping for message
 * timers, first-call setup, blanking frames, the trophy screen, input and dialogs, and any of
 * these can end the frame early. While app.get_res_mode is nonzero, a table-driven loading
 * sequence owns the frame. Otherwise app.gamPha picks a phase (boot, logos, title, difficulty
 * choice, prologue, credits, title sub-menus, map loading, field script, battles, farm, world
 * map), and that phase writes the gamPha for the next call. Several phases are a pair of values:
 * the first runs setup and then carries on into the body of the second. After the switch, shared
 * work updates soft-key labels and draws a deferred dialog.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class gameSystem
{
	/// <summary>
	/// Returns early, skipping the phase switch and everything after it, in these cases: on the
	/// first call, during blanking frames, while the trophy screen or a dialog drawn before the
	/// phase takes the frame, and during resource loading.
	/// </summary>
	private void paint_sub(GameLib app)
	{

		// msg_show_flg counts down by one per call. Only when it is zero are the bust-up images
		// reset (if msg_bust_clr_flg is set) and msg_skip_wait put back to 5, and this repeats on
		// every call while it stays zero.
		if (msg_show_flg > 0)
		{
			msg_show_flg--;
		}
		else
		{
			if (msg_bust_clr_flg != 0)
			{
				initBustupPosition(app);
				bup_set(app,  0, 3);
			}
			msg_skip_wait = 5;
		}
		// The very first call only sets init_flg and draws the start screen; nothing else runs
		// until the next call.
		if (app.init_flg == 0)
		{
			app.init_flg = 1;
			init_start_draw(1);
			return;
		}
		// Each pending back_draw_cnt costs one whole call that only clears the 960x640 screen, so
		// a count of 3 blanks three calls before any phase code runs again.
		if (back_draw_cnt > 0)
		{
			__setColor(app,  0);
			_fillRect(0, 0, 960, 640);
			back_draw_cnt--;
			return;
		}
		// When scr_trophy_ctrl returns true, the trophy screen owns the frame.
		if (scr_trophy_ctrl(app))
		{
			return;
		}
		setFont(0, KEY_DIR_6);
		// key_proc must run here, before any phase reads joy, joyTrg or joyOldOffTrg for this
		// frame.
		key_proc(app);
		// keep_data_chk_start pairs with the ijyou_soubi_chk call after the switch; both run only
		// while it is nonzero.
		if (app.keep_data_chk_start != 0)
		{
			chr_soubi_keep(app);
		}
		zoom_normal_flg = 0;
		// A dialog is drawn either before the phase (dialog_draw_out 0), where a nonzero
		// drawDialog result skips the phase entirely, or after it. In the second case the trigger
		// bits are kept in dialog_trg and the joystick fields are zeroed here, so the phase
		// underneath sees no input while the dialog is up.
		if (dialog_draw_out == 0)
		{
			dialog_trg = app.joyTrg;
			if (drawDialog(app) != 0)
			{
				return;
			}
		}
		else if (app.dialogFlg != 0)
		{
			dialog_trg = app.joyTrg;
			app.joy = (app.joyOld = (app.joyCnt = (app.joyCntPad = (app.joyCntPadCnt = (app.joy_wait = (app.joy_mem = (app.joyPad =  0L)))))));
			app.joyTrg =  0L;
		}
		// Loading mode. get_res_mode selects a row of get_res_mode_tbl (1-based, so mode 1 reads
		// row 0), and get_res_mode_idx walks that row's entries, one or more per call, with the
		// entry 4 acting as the end. Nothing below this block runs while a mode is set.
		if (app.get_res_mode != 0)
		{
			shared_data.sys_window_flg = KEY_DIR_18;
			int resStep = get_res_mode_tbl[app.get_res_mode - 1][(int) app.get_res_mode_idx];
			// Steps 1, 2, 3 and 7 fall through the chain of blocks below, each block advancing the
			// index once. Entering at step 1 therefore advances it four times in one call, and the
			// gauge values 0, 90, 180 and 270 are each overwritten, so every case here leaves
			// draw_gage_len at 360. Step 9 only sets the gauge.
			switch (resStep)
			{
			case 1:
			case 2:
			case 3:
			case 7:
			case 9:
				if (resStep == 1)
				{
					app.curTim = app.sysTim;
					app.draw_gage_len =  0;
					app.get_res_mode_idx += 1;
				}
				if (resStep <= 2)
				{
					app.draw_gage_len =  90;
					app.get_res_mode_idx += 1;
				}
				if (resStep <= 3)
				{
					char_font_set(app,  1);
					char_font_set(app,  SYS_KEY_BUTTON_ON);
					char_font_set(app,  2);
					app.datIni = 1;
					app.draw_gage_len =  180;
					app.get_res_mode_idx += 1;
				}
				if (resStep <= 7)
				{
					app.draw_gage_len =  270;
					app.get_res_mode_idx += 1;
				}
				app.draw_gage_len =  360;
				break;
			// Step 11 restarts curTim and the gauge, then moves on. On step 8, a coroutine_pha of
			// 1 takes one off the index, and the advance below puts it back, so the sequence waits
			// on step 8 for the coroutine, provided the entry before step 8 is not 4.
			case 8:
			case 11:
				if (resStep == 11)
				{
					app.curTim = app.sysTim;
					app.draw_gage_len =  0;
					app.get_res_mode_idx += 1;
				}
				if (coroutine_pha == 1)
				{
					app.get_res_mode_idx -= 1;
				}
				break;
			}
			// Any entry other than the terminator 4 advances the index once more, so the index
			// never moves past a 4.
			if (get_res_mode_tbl[app.get_res_mode - 1][(int) app.get_res_mode_idx] != 4)
			{
				app.get_res_mode_idx += 1;
			}
			// Mode 1 keeps showing the start screen. Other modes fill the screen with a color
			// chosen by scr_flg[101], and draw the loading animation only when that flag is 0.
			if (app.get_res_mode == 1)
			{
				init_start_draw(1);
			}
			else
			{
				if (app.scr_flg[101] == 2)
				{
					__setColor(app,  16777215);
				}
				else
				{
					__setColor(app,  0);
				}
				_fillRect(0, 0, 960, 640);
				if (app.scr_flg[101] == 0)
				{
					draw_now_loading(app, app.curTim, icade_col_par_get_sub(1, app.curTim, 0));
				}
			}
			// The mode ends only once the index rests on 4 and curTim, which grows by one per
			// loading call, matches sysTim modulo 8. Example: sysTim 13 with curTim 10 ends on the
			// fourth call, when curTim is 13. sysTim then carries on from curTim, and
			// sys_window_flg loses the bit of value 32 (&= -33).
			if (get_res_mode_tbl[app.get_res_mode - 1][(int) app.get_res_mode_idx] == 4 && app.sysTim % 8 == app.curTim % 8)
			{
				app.get_res_mode =  0;
				app.get_res_mode_idx =  0;
				shared_data.sys_window_flg &= -33;
				app.sysTim = app.curTim;
			}
			app.curTim++;
			return;
		}
		// sysTim counts frames. curTim cycles 0..2, changing every 2 frames, and curTim2 cycles
		// 0..2, changing every 8. For example, sysTim 17 gives curTim 8 % 3 = 2 and curTim2 2 % 3
		// = 2.
		app.sysTim++;
		app.curTim = app.sysTim / 2 % 3;
		app.curTim2 = app.sysTim / 8 % 3;
		app.key_pad_chg_draw =  0;
		// While pad_chg_wait is nonzero, each call discards touch input and the movement target,
		// one call per count. Otherwise, after a tap in the move-cancel area, touches are
		// discarded on every call until touch_pos_x[0] reads -1, and that final call still clears
		// them.
		if (app.pad_chg_wait != 0)
		{
			touch_pos_clr();
			ply_next_pos_init(app);
			app.pad_chg_wait--;
		}
		else if (nowTapMoveCancelArea)
		{
			if (touch_pos_x[0] == -1)
			{
				nowTapMoveCancelArea = false;
			}
			touch_pos_clr();
			ply_next_pos_init(app);
		}
		// pha keeps the entry value, so case bodies shared by several labels can tell which one
		// they came in through even after they change gamPha.
		int pha = app.gamPha;
		switch (pha)
		{
		// Boot phase. gamMod records how far startup got, and modStep maps it (0→0, 20→1, 3→2,
		// 1→3, 2→4) onto a chain of blocks that run in order from that point, so one call can go
		// from a fresh start to the end. Any other gamMod leaves the phase at 0 after clearing the
		// labels and the screen.
		case  0:
		{
			_setSoftLabel(app, 0, "");
			app.sftKeyChg =  -1;
			app.sftKeyNum =  0;
			_setSoftLabel(app, 1, "");
			app.sftKeyChg2 =  -1;
			app.sftKeyNum2 =  0;
			__setColor(app, 0);
			_fillRect(0, 0, 960, 640);
			init_start_draw(1);
			__setColor(app, 16777215);
			int modStep = -1;
			switch (app.gamMod)
			{
			case   0:
				modStep = 0;
				break;
			case  20:
				modStep = 1;
				break;
			case   3:
				modStep = 2;
				break;
			case   1:
				modStep = 3;
				break;
			case   2:
				modStep = 4;
				break;
			}
			if (modStep < 0)
			{
				break;
			}
			if (modStep <= 0)
			{
				shared_data.sys_window_flg =  2;
				app.gamMod = KEY_DIR_6;
			}
			if (modStep <= 1)
			{
				_initRecordStore(app);
				// A nonzero err_code after _initRecordStore aborts the call before gamMod is set
				// to 3, so the next call retries from the step gamMod already names.
				if (shared_data.err_code != 0)
				{
					return;
				}
				app.gamMod =  3;
			}
			// The start of the system save is read into any_buff. A zero first byte, or gamIniFlg,
			// starts fresh: all script flags, variables and the 10 blocks of 136 temporary
			// variables are cleared, the kakin and ticket data are set up, and sys_save is written
			// anew.
			if (modStep <= 2)
			{
				data_idx_load(app, app.any_buff, 0, app.sys_save.Length);
				app.gage_disp_flg =  1;
				if (app.gamIniFlg || app.any_buff[0] == 0)
				{
					app.gamIniFlg =  false;
					for (int i = 0; i < 7000; i++)
					{
						app.scr_flg[i] =  0;
					}
					for (int i = 0; i < 6000; i++)
					{
						app.scr_hensu[i] =  0;
					}
					for (int j = 0; j < 10; j++)
					{
						for (int i = 0; i < 136; i++)
						{
							app.tmp_hensu[j * 136 + i] =  0;
						}
					}
					kakin_dat_init(app);
					InitTicket(app);
					kakin_dat_read(app);
					// kakin_hensu[2] becomes 1 only while it is still 0, so the matching
					// kakin_dat_set happens once. Item 368 is set to the ticket count after three
					// tickets are added.
					if (app.kakin_hensu[2] == 0)
					{
						app.kakin_hensu[2] =  1;
						kakin_dat_set(app, 0, 1);
					}
					kakin_point_set(app,  800, 0);
					AddTicket(app,  3);
					item_dat_set2(app, 368, GetTicket(app));
					if (japan)
					{
						app.sys_save[KEY_DIR_27] =  0;
					}
					else
					{
						app.sys_save[KEY_DIR_27] =  1;
					}
					data_idx_save(app, app.sys_save,  0,  0, 452);
					snd_vol_chg(app);
					app.gamMod =  1;
				}
				else
				{
					// With an existing save, sys_save is reloaded and its settings applied.
					// key_pos_chg takes two 16-bit values built little-endian from byte pairs
					// 200/201 and 202/203; for example, byte 201 = 1 and byte 200 = 44 give 1 << 8
					// | 44 = 300.
					data_idx_load(app, app.sys_save,  0, app.sys_save.Length);
					setPlatform_sys_save(app);
					snd_vol_chg(app);
					key_pos_chg(((int) app.sys_save[201] & 255) << 8 | ((int) app.sys_save[200] & 255), ((int) app.sys_save[203] & 255) << 8 | ((int) app.sys_save[202] & 255));
					// Four 32-bit seeds sit at offsets 110, 114, 118 and 122, and the mask keeps
					// each one unsigned inside a long. If all four are zero, a seed is made from
					// the current millisecond plus 1 (never 0) and written back at once; otherwise
					// the stored seeds are restored.
					long seedX = bdat_get(app, app.sys_save,  110,  4) & 4294967295L;
					long seedY = bdat_get(app, app.sys_save,  114,  4) & 4294967295L;
					long seedZ = bdat_get(app, app.sys_save,  118,  4) & 4294967295L;
					long seedW = bdat_get(app, app.sys_save,  122,  4) & 4294967295L;
					if (seedX == 0L && seedY == 0L && seedZ == 0L && seedW == 0L)
					{
						set_seed(app,  1, DateTime.Now.Millisecond + 1);
						bdat_set(app, app.sys_save,  110, (int) (app.srnd_x[1] & 4294967295L),  4);
						bdat_set(app, app.sys_save,  114, (int) (app.srnd_y[1] & 4294967295L),  4);
						bdat_set(app, app.sys_save,  118, (int) (app.srnd_z[1] & 4294967295L),  4);
						bdat_set(app, app.sys_save,  122, (int) (app.srnd_w[1] & 4294967295L),  4);
						data_idx_save(app, app.sys_save,  0,  0, 452);
					}
					else
					{
						set_seed(app,  1, seedX, seedY, seedZ, seedW);
					}
					// A sys_save[0] of 0 sets gamMod 1 and lets the next block mark the save. A
					// nonzero value jumps modStep to 4, so that block is skipped.
					if (app.sys_save[0] == 0)
					{
						app.gamMod =  1;
					}
					else
					{
						app.gamMod =  2;
						modStep = 4;
					}
				}
			}
			// sys_save[0] is written as 1 and saved only when it differs, so later boots do not
			// rewrite it.
			if (modStep <= 3)
			{
				if (app.sys_save[0] != 1)
				{
					app.sys_save[0] = 1;
					data_idx_save(app, app.sys_save,  0,  0, 452);
				}
				app.gamMod =  2;
			}
			// A boot that gets this far starts loading mode 1 from its first entry and moves to
			// phase 9. fade_cnt -1 means the first increment there leaves it at 0, with no
			// overlay.
			app.get_res_mode =  1;
			app.get_res_mode_idx =  0;
			app.draw_gage_len =  0;
			app.gamPha =  9;
			app.gage_disp_flg =  0;
			app.fade_cnt =  -1;
			app.fade_read_flg = false;
			shared_data.key_spr_not_draw =  1;
			if (icade_btn_data_init_chk())
			{
				icade_btn_data_init();
			}
			icade_joy_data_work_set();
			// A nonzero sys_save[101] turns on icade_active; the title menu build repeats the same
			// test.
			if (app.sys_save[101] != 0)
			{
				icade_active = true;
			}
			else
			{
				icade_active = false;
			}
			icade_key_csr_init();
			break;
		}
		case 116:
			GatyaTicketPhase(app);
			break;
		// Logo wait. The first call runs char_font_set with 128 and loadBtlModel, and stamps
		// logoTime. After 2 seconds of real time, fade_cnt rises once per call and an overlay of
		// strength 255 * fade_cnt / 5 is drawn (fade_cnt 3 gives 153). At 5 the phase moves to 2.
		case   9:
		{
			bool keepLogo = true;
			if (!app.fade_read_flg)
			{
				char_font_set(app, 128);
				loadBtlModel(app);
				app.fade_read_flg = true;
				app.logoTime = UnityEngine.Time.realtimeSinceStartup;
			}

			if (UnityEngine.Time.realtimeSinceStartup - app.logoTime >= 2.0f) app.fade_cnt++;

			if (app.fade_cnt >= 5 && UnityEngine.Time.realtimeSinceStartup - app.logoTime >= 2.0f)
			{
				app.gamPha =  2;
				keepLogo = false;
				app.gamIniFlg3 =  false;
			}
			if (keepLogo)
			{
				if (!app.fade_read_flg)
				{
					init_start_draw(1);
				}
				else
				{
					init_start_draw(0);
				}
				if (app.fade_cnt > 0)
				{
					fillRectRGB(0, 0, 960, 640, 0 | (255 * app.fade_cnt / 5 & 255) << KEY_DIR_10, 0, 1);
				}
			}
			break;
		}
		// The background is stretched to 1386 wide at x -213, or 1136 wide at x -88. Both centre
		// on x 480 of the 960-wide screen (-213 + 693 = 480, -88 + 568 = 480).
		case   4:
			__setColor(app,  16777215);
			_fillRect(0, 0, 960, 640);
			clip_enable_flg = false;
			if (ScreenWidth1136OverChk())
			{
				SprReqSubF(shared_data.all_img[1], -213,  0,  -1,  -1,  -1,  -1,  0,  0, 1386f / (float) Iget_image_width(1), 640f / (float) Iget_image_height(1), 0,  -1,  0,  100,  100);
			}
			else
			{
				SprReqSubF(shared_data.all_img[1],  -88,  0,  -1,  -1,  -1,  -1,  0,  0, 1136f / (float) Iget_image_width(1), 640f / (float) Iget_image_height(1), 0,  -1,  0,  100,  100);
			}
			clip_enable_flg = true;
			fillRectRGB(0, 0, 960, 640, 0 | (255 * app.fade_cnt / 5 & 255) << KEY_DIR_10, 0, 1);
			// logo_cnt counts down by one per call. While it is 5 or more, a nonzero fade_cnt
			// falls; below 5, fade_cnt rises, so the overlay clears and then returns. A matching
			// key at fade_cnt 0 sets logo_cnt to 5, so the fade-out starts at once.
			if (app.logo_cnt != 0)
			{
				sys_key_req( 14, -screen_ofx, -screen_ofy, screen_width, screen_height,  1,  2);
				if (app.fade_cnt == 0 && (app.joyTrg & 17408L) != 0L)
				{
					app.logo_cnt =  5;
				}
				app.logo_cnt--;
				if (app.logo_cnt < 5)
				{
					app.fade_cnt++;
				}
				else if (app.fade_cnt != 0)
				{
					app.fade_cnt--;
				}
			}
			else
			{
				// logo_cnt 0 ends this logo: logo_pha_chg[logo_idx] gives the next phase and
				// logo_idx steps on. Reaching phase 5 also clears the screen and calls
				// loadBuyItemNpCommerce and getNpCommerce, as title step 1 does.
				app.gamPha = logo_pha_chg[app.logo_idx];
				app.logo_idx++;
				if (app.gamPha == 5)
				{
					__setColor(app,  0);
					_fillRect(0, 0, 960, 640);
					app.gamPha =  5;
					app.genCnt =  0;
					
					loadBuyItemNpCommerce();
					getNpCommerce();
				}
			}
			break;
		// The title phases share one body. titleStep maps 2→0, 3→1, 5→2, 6→3, and 7 or 240→4, and
		// the setup blocks run in order from that step. Entering through 2 therefore does every
		// setup, while 7 or 240 does none. A gamPha written by a setup step only takes effect on
		// the next call.
		case   2:
		case   3:
		case   5:
		case   6:
		case   7:
		case 240:
		{
			int titleStep;
			if (pha == 2)
			{
				titleStep = 0;
			}
			else if (pha == 3)
			{
				titleStep = 1;
			}
			else if (pha == 5)
			{
				titleStep = 2;
			}
			else if (pha == 6)
			{
				titleStep = 3;
			}
			else
			{
				titleStep = 4;
			}
			if (titleStep <= 0)
			{
				game_q_save_data = -1L;
				_setSoftLabel(app, 0, "");
				app.sftKeyChg =  -1;
				app.sftKeyNum =  0;
				app.logo_idx =  0;
				app.fade_cnt =  0;
				ver_str = "Ver:1.0.0";
				init_start_end();
			}
			if (titleStep <= 1)
			{
				app.gamPha =  5;
				app.genCnt =  0;
				loadBuyItemNpCommerce();
				getNpCommerce();
			}
			// Full return-to-title reset. Battle and map assets are released when map_op_del_flg
			// is set, and any pending btl_shouhi_agp_num is handed back through kakin_dat_add. The
			// quality level is forced to 2 and kept in sys_save[145], script, battle and menu
			// state is cleared, and the title images are set up with image_ptn_set_name_png.
			// fade_cnt 5 fades the title in over five calls.
			if (titleStep <= 2)
			{
				iphoneX = 0;
				GSYS.set_fps(Glb.Def.FPS);
				day_quest_chk(app);
				if (app.map_op_del_flg)
				{
					if (app.btl_shouhi_agp_num != 0)
					{
						kakin_dat_add(app, app.btl_shouhi_agp_num,  1);
						app.btl_shouhi_agp_num =  0;
					}
					image_ptn_set_name_png(app, "set1",  KEY_DIR_25,  null,  -1,  KEY_DIR_11,  KEY_ALL_WORK_IDX);
					image_ptn_set_name_png(app, "set",  KEY_DIR_31, sys02_ptn,  496,  KEY_DIR_4,  KEY_ALL_WORK_IDX);
					image_ptn_set_name_png(app, "set",  8,  null,  -1,  KEY_DIR_SC_UP,  KEY_ALL_WORK_IDX);
					app_image_load();
					FogControl.FogEnd();
					iCamera.EndMove();
					LoadPlayerModelLayerEnable(app,  0);
					GSYS.game_btl_flg = false;
					app.map_op_del_flg =  false;
					app.d_light.enabled = false;
					map_chr_img_set(app,  0);
				}
				ply_speed =  1f;
				if (app.kakin_img_read)
				{
					image_delete(app,  57);
					image_delete(app,  58);
				}
				app.sys_save[145] =  2;
				QualitySettings.SetQualityLevel(app.sys_save[145]);
				app.menu_fbx_load_flg = false;
				app.sys_menu_jump_flg = false;
				app.kakin_img_read = false;
				game_q_save_data = -1L;
				app.world_jump_flg =  0;
				app.zoom_ofs[0] =  0;
				app.zoom_ofs[1] =  0;
				app.selectWait =  0;
				push_btn_mode_init(app);
				kakin_dat_read(app);
				SetTicket(app);
				gobj2d_tbl[1].transform.localScale = new Vector3(1f, 1f, 1f);
				gobj2d_tbl[3].transform.localScale = new Vector3(1f, 1f, 1f);
				shared_data.sys_window_flg =  4;
				app.joy_wait =  6L;
				app.joyTrg =  0L;
				app.selOpt =  0;
				app.selOptSta =  0;
				snd_stop(app,  0);
				snd_stop(app,  1);
				delete_eve_field_map_tbl(app);
				image_delete(app,  4);
				image_delete(app,  5);
				app.bup_read_idx =  -1;
				ctl_img_free(app);
				btl_chr_img_init(app);
				btl_voi_all_release();
				ResetVortex();
				ImageEffect.ResetImageEfeList();
				GSYS.game_btl_flg = false;
				app.fldNum =  -1;
				app.plaNum =  -1;
				app.startGameTime = (app.suspendTime =  0L);
				app.battle_end_flg = false;
				app.cur_col =  0;
				app.clr_save_flg =  0;
				if (icade_btn_data_init_chk())
				{
					icade_btn_data_init();
				}
				icade_joy_data_work_set();
				app.keep_data_chk_start =  0;
				image_ptn_set_name_png(app, "set",  1, title_new_ptn,  566,  0,  KEY_ALL_WORK_IDX);
				image_ptn_set_name_png(app, "set",  2,  null,  -1,  3,  KEY_ALL_WORK_IDX);
				image_ptn_set_name_png(app, "set",  3,  null,  -1,  10,  KEY_ALL_WORK_IDX);
				image_ptn_set_name_png(app, "set",  10,  null,  -1,  8,  KEY_ALL_WORK_IDX);
				draw_title_init(app);
				app.logo_cnt =  0;
				app.fade_cnt =  5;
				for (int i = 1; i < 8; i++)
				{
					layer_zoom[i] =  1f;
				}
				app.bk_layer_zoom =  0f;
				app.game_load_flg =  0;
				app.kakin_shop_flg =  0;
				app.review_flg =  0;
				app.kakin_jump_flg =  0;
				menu_ret_cancel_flg =  0;
				chr_draw_scale_half_flg =  0;
				app.mayose_btl_num =  0;
				back_enable_flg =  1;
				cock_half_wait_init(app);
				GC.Collect();
				GC.WaitForPendingFinalizers();
				app.now_loading_type =  0;
				app.menu_pos_add_x =  0;
				app.menu_pos_spd_x =  0;
				app.soft_key_ret_hide =  0;
				app.zukan_jump_flg =  0;
				app.kakin_gatya_flg =  0;
				app.otomon_zukan_flg = false;
				app.otomon_zukan_all_flg = false;
				app.otomon_haken_flg = false;
				app.otomon_otachidai_flg = false;
				app.otomon_labo_flg = false;
				app.menu_save_otomo_img_keep[0] =  -1;
				app.menu_save_otomo_img_keep[1] =  -1;
				app.menu_save_otomo_img_keep[2] =  -1;
				menu_work_init();
				app.map_warp_fade_in_req =  0;
				app.mini_map_draw_wait =  0;
				_titleSelNum = -1;
			}
			// Builds the title menu. Any of the 10 save slots with a nonzero first byte sets
			// ttlDsp and puts the cursor on item 2. The cursor then follows this order: a
			// remembered _titleSelNum wins, then isThereSaveData gives item 2, then a quick save
			// gives item 1.
			if (titleStep <= 3)
			{
				game_q_save_flg = 1L;
				game_q_save_data = -1L;
				int csrPos = 0;
				int csrInit = 0;
				app.ttlDsp =  0;
				app.worpWalk =  0;
				app.mini_map_wait =  0;
				app.mini_map_pos =  255;
				int haveSave = 0;
				save_item_make(app);
				for (int i = 0; i < 10; i++)
				{
					if (app.sav_tmp_dat[i][0] != 0)
					{
						haveSave = 1;
						break;
					}
				}
				if (haveSave != 0)
				{
					app.ttlDsp =  1;
					csrInit = 2;
					csrPos = 2;
				}
				sel_ctrl_init(app, 0, csrInit, 5);
				if (_titleSelNum != -1)
				{
					app.selNum = _titleSelNum;
				}
				else if (isThereSaveData())
				{
					csrPos = 2;
					app.selNum = csrPos;
				}
				else if (quick_save_chk(app) != 0)
				{
					app.selNum =  1;
					csrPos = 1;
				}
				if (app.sys_save[101] != 0)
				{
					icade_active = true;
				}
				else
				{
					icade_active = false;
				}
				icade_key_csr_init();
				app.genFlg =  0;
				app.genCnt =  0;
				app.sftKeyChg =  0;
				app.sftKeyChg2 =  0;
				app.taiken_save_flg =  0;
				app.efe_wait_pha =  0;
				app.efe_wait_worp_x =  -1;
				app.debComIdx =  0;
				app.bk_bgm =  0;
				app.bk_gamPha =  6;
				app.gamPha =  7;
				app.keep_data_chk_start =  0;
				shared_data.sys_window_flg = KEY_DIR_2;
				shared_data.key_spr_not_draw =  1;
				app.menu_act_time =  0;
				gctrl_game_init(app);
				app.review_flg =  0;
				movie_loop_cnt = UnityEngine.Time.realtimeSinceStartup;
				app.mnuFlg =  0;
				app.efe_end_next_pha =  0;
				// The roll list holds item numbers. With a quick save it is 0 to 5. Without one it
				// is 0, 2, 3, 4, 5, so every item after 0 moves up one place and a nonzero cursor
				// becomes 1. have_item_list_max ends one below the count, at 5 or 4.
				if (quick_save_chk(app) != 0)
				{
					for (int i = 0; i < 6; i++)
					{
						app.have_item_list[i] = (short) i;
					}
					app.have_item_list_max =  6;
					app.have_item_list_max--;
				}
				else
				{
					app.have_item_list[0] =  0;
					app.have_item_list[1] =  2;
					app.have_item_list[2] =  3;
					app.have_item_list[3] =  4;
					app.have_item_list[4] =  5;
					app.have_item_list_max =  5;
					if (csrPos != 0)
					{
						csrPos = 1;
					}
					app.have_item_list_max--;
				}
				app.itemIdxSta =  0;
				app.itemIdx =  0;
				dram_roll_init(0, 1, 300, 262, app.have_item_list, null, null, 300, 60, app.have_item_list_max, 5, csrPos - 2, 2);
				daily_bonus_flg =  0;
			}
			// When CSteamBridge.CheckCrack returns nonzero, it is reset, a login message in the
			// current language is logged and shown with dialog, and bk_gamPha is set to 240.
			if (CSteamBridge.CheckCrack() != 0)
			{
				CSteamBridge.ResetCrack();
				if (japan)
				{
					UnityEngine.Debug.LogError("スチームにログインして下さい。");
					dialog(app, "スチームにログインして下さい。");
				}
				else
				{
					UnityEngine.Debug.LogError("Please login to Steam.");
					dialog(app, "Please login to Steam.");
				}
				app.bk_gamPha =  240;
			}
			// game_q_save_data -1 means not yet checked, and the setup steps put it at -1. Here it
			// becomes 1 if quick_save_chk finds a quick save and 0 otherwise, and item 1 is drawn
			// with a last argument of 1 when it is 0.
			if (game_q_save_data == -1L)
			{
				game_q_save_data = 0L;
				if (quick_save_chk(app) != 0)
				{
					game_q_save_data = 1L;
				}
			}
			shared_data.enable_vol =  1;
			app.title_jump =  0;
			app.btl_jump =  0;
			app.kakin_jump_flg =  0;
			app.sync_time =  90;
			bgm_req(app, 0);
			// The exit request (item 5) asks over the title; the menu waits for the answer.
			if (app.game_end_flg != 0)
			{
				draw_title(app);
				game_end_chk(app);
				break;
			}
			// This runs on every title call, including phases 7 and 240.
			app.selNum = icade_key_csr_get(app.selNum);
			draw_title(app);
			__setColor(app,  16776960);
			setHutiColor(app,  0);
			int keyLock = 0;
			// logo_cnt -1 means the menu is open. Any other value shows the press-key screen and
			// sets keyLock, until the select trigger sets logo_cnt to -1.
			if (app.logo_cnt == -1)
			{
				if (CheckGatyaTicket(app))
				{
					app.gamPha =  116;
					app.rainbow_loop =  0;
					break;
				}
				// The six items sit in two rows of three (x 90, 370, 650; y 414 and 514). Item 1
				// gets a last argument of 1 with no quick save, and item 2 gets 1 when ttlDsp is
				// 0.
				draw_ptn_key(app, GTEXT.TEXT.no92,  90,  514,  KEY_DIR_1,  4, app.selNum,  0);
				draw_ptn_key(app, GTEXT.TEXT.no93,  370,  514,  KEY_DIR_3,  3, app.selNum,  0);
				draw_ptn_key(app, GTEXT.TEXT.no8000,  650,  514,  KEY_DIR_9,  5, app.selNum,  0);
				draw_ptn_key2(app, GTEXT.TEXT.no97,  90,  414,  KEY_DIR_12,  1, app.selNum, game_q_save_data != 0L ? 0 : 1);
				draw_ptn_key(app, GTEXT.TEXT.no98,  370,  414,  14,  0, app.selNum,  0);
				draw_ptn_key2(app, GTEXT.TEXT.no99,  650,  414,  KEY_DIR_2,  2, app.selNum, app.ttlDsp != 0 ? 0 : 1);
				// A held exit key, or select on item 5, starts the quit flow. Input is cleared,
				// game_end_flg is set, and phase 6 rebuilds the menu, with _titleSelNum keeping
				// the cursor on item 5.
				if ((app.joy & _KEY_DIR_9) != 0L || (app.selNum == 5 && (app.joyTrg & _KEY_DIR_SELECT) != 0L))
				{
					app.joyTrg = 0L;
					app.joy = 0L;
					gameLibWork.game_end_flg =  1;
					app.joy_wait =  3L;
					app.selNum =  5;
					app.gamPha =  6;
					snd_req_sub(app, KEY_DIR_10,  1);
					_titleSelNum = app.selNum;
				}
			}
			else
			{
				keyLock = 1;
				sys_key_req( 10, -screen_ofx, -screen_ofy, screen_width, screen_height,  1,  2);
				if ((app.joyTrg & _KEY_DIR_SELECT) != 0L)
				{
					app.logo_cnt =  -1;
				}
			}
			// A menu choice acts on keys just released, and only when the menu is not animating,
			// no fade runs, keyLock is 0 and no daily bonus shows. selChg 1 means the cursor
			// moved; 0 means the already-selected item was pressed again and is confirmed; 2 means
			// that item is unavailable, and nothing more happens.
			if (app.menu_act_time == 0 && (app.joyOldOffTrg & 68141056L) != 0L && app.fade_cnt == 0 && keyLock == 0 && daily_bonus_flg == 0)
			{
				int selChg = 0;
				if ((app.joyOldOffTrg & _KEY_DIR_0) != 0L)
				{
					if (app.selNum != 0)
					{
						app.selNum =  0;
						shared_data._selNum =  0;
						selChg =  1;
					}
				}
				else if ((app.joyOldOffTrg & _KEY_DIR_1) != 0L)
				{
					if (app.selNum != 4)
					{
						app.selNum =  4;
						shared_data._selNum =  4;
						selChg =  1;
					}
				}
				else if ((app.joyOldOffTrg & _KEY_DIR_2) != 0L)
				{
					if (app.selNum != 2)
					{
						app.selNum =  2;
						shared_data._selNum =  2;
						selChg =  1;
					}
					if (app.ttlDsp == 0)
					{
						selChg =  2;
					}
				}
				else if ((app.joyOldOffTrg & _KEY_DIR_3) != 0L)
				{
					if (app.selNum != 3)
					{
						app.selNum =  3;
						shared_data._selNum =  3;
						selChg =  1;
					}
				}
				else if ((app.joyOldOffTrg & _KEY_DIR_5) != 0L)
				{
					if (app.selNum != 5)
					{
						app.selNum =  5;
						shared_data._selNum =  5;
						selChg =  1;
					}
				}
				else if ((app.joyOldOffTrg & 67108864L) != 0L)
				{
					if (app.selNum != 1)
					{
						app.selNum =  1;
						shared_data._selNum =  1;
						selChg =  1;
					}
					if (game_q_save_data == 0L)
					{
						selChg =  2;
					}
				}
				// In touch mode, a tap that moves the cursor also confirms. A single tap on item 3
				// sets selNum 3 and goes straight to changeNextPhasePhaTit.
				if (touch_mode != 0 && selChg == 1)
				{
					selChg =  0;
				}
				if (selChg == 0)
				{
					_setSoftLabel(app, 1, "");
					app.sftKeyChg2 =  -1;
					app.sftKeyNum2 =  0;
					_setSoftLabel(app, 0, "");
					app.sftKeyChg =  -1;
					app.sftKeyNum =  0;
					app.joy_wait =  2L;
					app.continue_flg =  0;
					app.con_mst_flg =  0;
					app.worpFlg =  0;
					app.efe_draw_flg =  0;
					snd_req_sub(app, KEY_DIR_10,  1);
					changeNextPhasePhaTit(app, app.selNum, true);
				}
				else if (selChg == 1)
				{
					snd_req_sub(app, KEY_DIR_9,  1);
				}
			}
			else if (app.fade_cnt != 0)
			{
				if (app.fade_cnt > 0)
				{
					fillRectRGB(0, 0, 960, 640, 0 | (255 * app.fade_cnt / 5 & 255) << KEY_DIR_10, 0, 1);
					app.fade_cnt--;
				}
				else
				{
					fillRectRGB(0, 0, 960, 640, 0 | (255 * (5 + app.fade_cnt) / 5 & 255) << KEY_DIR_10, 0, 1);
					app.fade_cnt++;
					if (app.fade_cnt == 0)
					{
						app.fade_cnt =  9999;
					}
				}
			}
			// While menu_act_time is nonzero, title_menu_back runs each call.
			if (app.menu_act_time != 0)
			{
				title_menu_back(app);
			}
			break;
		}
		// Entering 122 sets a countdown of KEY_DIR_2 calls. 123 then shows a cleared screen until
		// genCnt is 0, and continues with phase 5, the title reset.
		case 122:
		case 123:
			if (pha == 122)
			{
				app.genCnt = KEY_DIR_2;
				app.gamPha =  123;
			}
			__setColor(app,  0);
			_fillRect(0, 0, 960, 640);
			if (app.genCnt == 0)
			{
				app.gamPha =  5;
			}
			else
			{
				app.genCnt--;
			}
			break;
		// Difficulty choice. The description pair for option n is nannido_setumei[2n] and [2n +
		// 1], so option 2 shows entries 4 and 5.
		case  57:
			bgm_req(app, 0);
			app.selNum = icade_key_csr_get(app.selNum);
			draw_title(app);
			window_draw(app,  0,  289,  960,  92,  8,  0,  100,  100);
			window_draw(app,  0,  385,  960,  135,  KEY_DIR_18,  0,  100,  100);
			draw_ptn_key_sub(app, GTEXT.TEXT.no122,  KEY_DIR_11,  445,  220,  KEY_DIR_ANA_ALL,  KEY_DIR_10,  0, app.selNum,  0,  0,  1,  1,  1);
			draw_ptn_key_sub(app, GTEXT.TEXT.no123,  255,  445,  220,  KEY_DIR_ANA_ALL,  KEY_DIR_11,  1, app.selNum,  0,  0,  1,  1,  1);
			draw_ptn_key_sub(app, GTEXT.TEXT.no124,  485,  445,  220,  KEY_DIR_ANA_ALL,  KEY_DIR_12,  2, app.selNum,  0,  0,  1,  1,  1);
			draw_ptn_key_sub(app, GTEXT.TEXT.no125,  715,  445,  220,  KEY_DIR_ANA_ALL,  KEY_DIR_13,  3, app.selNum,  0,  0,  1,  1,  1);
			__setColor(app,  16774950);
			drawString_sub(app, GTEXT.TEXT.no126,  480,  403, 9);
			__setColor(app,  16777215);
			drawString_sub(app, nannido_setumei[app.selNum * 2],  480,  304, 9);
			drawString_sub(app, nannido_setumei[app.selNum * 2 + 1],  480,  342, 9);
			// This uses the same released-key rule as the title menu, without the touch shortcut:
			// pressing the selected option again confirms it. Confirming frees the title images,
			// runs game_data_init, stores the choice in scr_flg[140] and sys_save[KEY_DIR_11] and
			// saves, then starts the play clock and map loading in phase 11. A stored map name
			// index of 999 becomes 0.
			if ((app.joyOldOffTrg & 251658240L) != 0L)
			{
				int idx = get_sc_key_idx(app.joyTrg & 251658240L) - 10;
				int selChg =  0;
				if ((app.joyOldOffTrg & 16777216L) != 0L)
				{
					if (app.selNum != 0)
					{
						app.selNum =  0;
						shared_data._selNum =  0;
						selChg =  1;
					}
				}
				else if ((app.joyOldOffTrg & 33554432L) != 0L)
				{
					if (app.selNum != 1)
					{
						app.selNum =  1;
						shared_data._selNum =  1;
						selChg =  1;
					}
				}
				else if ((app.joyOldOffTrg & 67108864L) != 0L)
				{
					if (app.selNum != 2)
					{
						app.selNum =  2;
						shared_data._selNum =  2;
						selChg =  1;
					}
				}
				else if ((app.joyOldOffTrg & 134217728L) != 0L && app.selNum != 3)
				{
					app.selNum =  3;
					shared_data._selNum =  3;
					selChg =  1;
				}
				if (selChg == 0)
				{
					snd_req_sub(app, KEY_DIR_10,  1);
					snd_stop(app,  0);
					image_delete(app,  1);
					app.sync_time = KEY_DIR_ALL;
					image_delete(app,  2);
					image_delete(app,  3);
					image_delete(app,  10);
					__setColor(app,  0);
					_fillRect(0, 0, 960, 640);
					game_data_init(app);
					app.scr_flg[140] = (sbyte) app.selNum;
					app.sys_save[KEY_DIR_11] = app.scr_flg[140];
					data_idx_save(app, app.sys_save,  0,  0, 452);
					app.map_name_idx = app.scr_hensu[421];
					if (app.map_name_idx == 999)
					{
						app.map_name_idx =  0;
					}
					app.map_name_idx2 = app.scr_hensu[407];
					app.map_name_cancel =  0;
					app.map_name_pha =  0;
					app.battle_flg = false;
					app.jskl_set_flg = false;
					app.sftKeyChg =  0;
					
					app.gamPha = 11;
					app.genCnt =  0;
					app.genFlg =  0;
					app.image_ptn[1] = get_ply_ptn(app, app.scr_hensu[1219]);
					app.startGameTime = currentTimeMillis();
					app.suspendTime =  0L;
					msg_rireki_init(app);
				}
				else if (selChg == 1)
				{
					snd_req_sub(app, KEY_DIR_9,  1);
				}
			}
			else if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L)
			{
				snd_req_sub(app, KEY_DIR_10,  1);
				app.gamPha =  6;
				app.sftKeyChg =  0;
			}
			cock_waku_draw(app,  0);
			break;
		// Prologue. draw_pos_bai_flg is held at 0 for the phase and put back at the end. genCnt
		// drives the scroll and grows by 8 per call while select is held, so holding it runs the
		// text eight times faster.
		case  42:
		case  43:
		{
			if (pha == 42)
			{
				app.gamPha = KEY_DIR_29;
				app.proPha =  0;
			}
			int baiFlg = draw_pos_bai_flg;
			draw_pos_bai_flg =  0;
			__setColor(app,  788026);
			_fillRect(0, 0, 960, 640);
			sys_key_req( 10, -screen_ofx, -screen_ofy, screen_width, screen_height,  1,  2);
			if ((app.joy & _KEY_DIR_SELECT) != 0L || (app.joyPad & _KEY_DIR_SELECT) != 0L)
			{
				app.genCnt += 8;
			}
			else
			{
				app.genCnt++;
			}
			switch (app.proPha)
			{
			// proPha 0 starts the music and an effect, then moves to 5. Phase 5 draws the
			// background until bit 128 of efe_draw_flg shows the effect ended, then switches to
			// the text scroll with genCnt reset and pro_str_idx -9.
			case  0:
			case  5:
				if (app.proPha == 0)
				{
					bgm_req(app,  8);
					app.proPha =  5;
					app.pro_fill_ht = KEY_DIR_26;
					efe_set(app,  KEY_DIR_SC_DN,  10,  0,  0,  0);
				}
				// The background is 768 high at y -64, so it centres on y 320 of the 640-high
				// screen (-64 + 384 = 320). The width rule matches the logo screen.
				if (ScreenWidth1136OverChk())
				{
					SprReqSubF(shared_data.all_img[1], -213,  -64,  -1,  -1,  -1,  -1,  0,  0, 1386f / (float) Iget_image_width(1), 768f / (float) Iget_image_height(1), 0,  -1,  0,  100,  100);
				}
				else
				{
					SprReqSubF(shared_data.all_img[1],  -88,  -64,  -1,  -1,  -1,  -1,  0,  0, 1136f / (float) Iget_image_width(1), 768f / (float) Iget_image_height(1), 0,  -1,  0,  100,  100);
				}
				disp_efe_ctrl(app);
				if ((app.efe_draw_flg & 128) != 0)
				{
					app.genCnt =  0;
					app.pro_str_idx =  -9;
					app.proPha =  6;
				}
				else
				{
					efe_draw(app);
				}
				break;
			case  6:
				if (ScreenWidth1136OverChk())
				{
					SprReqSubF(shared_data.all_img[1], -213,  -64,  -1,  -1,  -1,  -1,  0,  0, 1386f / (float) Iget_image_width(1), 768f / (float) Iget_image_height(1), 0,  -1,  0,  100,  100);
				}
				else
				{
					SprReqSubF(shared_data.all_img[1],  -88,  -64,  -1,  -1,  -1,  -1,  0,  0, 1136f / (float) Iget_image_width(1), 768f / (float) Iget_image_height(1), 0,  -1,  0,  100,  100);
				}
				// Text is clipped to y 115 to 544. pro_str_idx is the first of nine visible lines,
				// and it rises by one each time genCnt reaches another KEY_DIR_12 step, e.g. from
				// -9 once genCnt is KEY_DIR_12. Indices below 0 or past the end are skipped.
				// Between steps, y drops with genCnt % KEY_DIR_12, so lines glide upward. Each
				// prologue2_str entry holds a color index as text, read with int.Parse, and then
				// the line.
				setClipPush();
				setClip(0, 115, 960, 429);
				if (app.genCnt >= (app.pro_str_idx + 10) * KEY_DIR_12)
				{
					app.pro_str_idx++;
				}
				for (int i = 0; i < 9; i++)
				{
					if (i + app.pro_str_idx >= 0)
					{
						if (i + app.pro_str_idx < prologue2_str.Length)
						{
							int colIdx = int.Parse(prologue2_str[i + app.pro_str_idx][0]);
							__setColor(app, col_tbl[colIdx]);
							drawString_sub(app, prologue2_str[i + app.pro_str_idx][1], 480, (USER_KEY_BUTTON_MAX + i * KEY_DIR_12 - app.genCnt % KEY_DIR_12) * 2, 1);
						}
					}
				}
				setClipPop();
				// The scroll ends once genCnt passes (length + 8) * KEY_DIR_12 + KEY_DIR_16, and
				// the closing effect 14 starts.
				if (app.genCnt > (prologue2_str.Length + 8) * KEY_DIR_12 + KEY_DIR_16)
				{
					app.proPha =  7;
					efe_set(app, 14, 10, 0, 0, 0);
				}
				break;
			case  7:
				if (ScreenWidth1136OverChk())
				{
					SprReqSubF(shared_data.all_img[1], -213, -64, -1, -1, -1, -1, 0, 0, 1386f / (float) Iget_image_width(1), 768f / (float) Iget_image_height(1), 0,  -1,  0,  100,  100);
				}
				else
				{
					SprReqSubF(shared_data.all_img[1],  -88,  -64,  -1,  -1,  -1,  -1,  0,  0, 1136f / (float) Iget_image_width(1), 768f / (float) Iget_image_height(1), 0,  -1,  0,  100,  100);
				}
				disp_efe_ctrl(app);
				// After the closing effect, a scr_hensu[371] of 0 goes to phase KEY_DIR_30.
				// Otherwise a clear save is made, sys_save[KEY_DIR_5] is marked and saved,
				// title_jump is set, and phase KEY_DIR_10 follows.
				if ((app.efe_draw_flg & 128) != 0)
				{
					__setColor(app,  0);
					_fillRect(0, 0, 960, 640);
					image_delete(app,  1);

					if (app.scr_hensu[371] == 0)
					{
						app.gamPha =  KEY_DIR_30;
						app.credit_idx =  0;
						app.sftKeyChg =  KEY_DIR_4;
						app.sftKeyChg2 =  0;
					}
					else
					{
						app.gamPha =  KEY_DIR_10;
						app.clr_save_flg =  1;
						app.title_jump =  1;
						clear_save_make(app);
						app.sys_save[KEY_DIR_5] =  1;
						data_idx_save(app, app.sys_save,  0,  0, 452);
						app.sftKeyChg =  9;
					}
					app.efe_draw_flg =  0;
					snd_stop(app,  0);
					app.sftKeyChg =  0;
				}
				else
				{
					efe_draw(app);
				}
				break;
			// proPha 8 goes straight to map loading in phase 11.
			case  8:
				__setColor(app,  0);
				_fillRect(0, 0, 960, 640);
				image_delete(app,  1);
				app.gamPha =  11;
				app.efe_draw_flg =  0;
				snd_stop(app,  0);
				app.sftKeyChg =  0;
				break;
			}
			draw_pos_bai_flg = baiFlg;
			break;
		}
		// Credit pages: credit_idx 0 and 1 each show one page. genCnt counts down first and blocks
		// input. Releasing select advances the page, and after the second page the same clear save
		// as at the end of the prologue is made, moving on to KEY_DIR_10.
		case  44:
			__setColor(app,  0);
			_fillRect(0, 0, 960, 640);
			window_draw(app,  0,  0,  960,  640,  KEY_DIR_18,  0,  100,  100);
			setFont( 0,  KEY_DIR_6);
			__setColor(app,  16777215);
			if (app.credit_idx == 0)
			{
				drawStringCenter(GTEXT.TEXT.no131,  480,  190);
				drawStringCenter(GTEXT.TEXT.no132,  480,  230);
				drawStringCenter(GTEXT.TEXT.no133,  480,  270);
				drawStringCenter(get_pname_chg(app, GTEXT.TEXT.no134),  480,  310);
				drawStringCenter(GTEXT.TEXT.no135,  480,  350);
			}
			else
			{
				__setColor(app,  65280);
				drawStringCenter(GTEXT.TEXT.no136,  480,  KEY_ALL_WORK_IDX);
				__setColor(app,  16777215);
				drawStringCenter(GTEXT.TEXT.no137,  480,  160);
				drawStringCenter(GTEXT.TEXT.no138,  480,  200);
				drawStringCenter(GTEXT.TEXT.no139,  480,  240);
				drawStringCenter(GTEXT.TEXT.no140,  480,  280);
				drawStringCenter(GTEXT.TEXT.no141,  480,  320);
				drawStringCenter(GTEXT.TEXT.no142,  480,  360);
				drawStringCenter(GTEXT.TEXT.no143,  480,  440);
			}
			// The arrow bobs 0 to 4 pixels with sysTim / 4 % 5. The screen_ofy terms cancel,
			// leaving y 546 plus the bob.
			draw_ptn(app,  217,  904,  490 + screen_ofy + 116 - 60 + app.sysTim / 4 % 5 - screen_ofy);
			share_btn_draw(app,  KEY_DIR_27);
			sys_key_req( 10, -screen_ofx, 0 - screen_ofy, screen_width, 640 + screen_ofy * 2,  1,  2);
			if (app.genCnt > 0)
			{
				app.genCnt--;
				break;
			}
			if ((app.joyOldOffTrg & _KEY_DIR_SELECT) == 0L)
			{
				break;
			}
			snd_req_sub(app, KEY_DIR_10,  1);
			app.credit_idx++;
			if (app.credit_idx == 2)
			{
				app.gamPha = KEY_DIR_10;
				app.clr_save_flg =  1;
				app.title_jump =  1;
				clear_save_make(app);
				app.sys_save[KEY_DIR_5] =  1;
				data_idx_save(app, app.sys_save,  0,  0, 452);
				app.sftKeyChg =  9;
			}
			break;
		// Load menu; phase 20 runs menu_load_init once. After menu_load_ctrl, drawing continues
		// only while gamPha is still KEY_DIR_7. The list is drawn while menu_act_time is nonzero
		// or title_menu_end_flg is 0.
		case  20:
		case  21:
			if (pha == 20)
			{
				menu_load_init(app);
			}
			draw_title(app);
			menu_load_ctrl(app);
			if (app.gamPha == KEY_DIR_7)
			{
				title_menu_back(app);
				if (app.menu_act_time != 0 || app.title_menu_end_flg == 0)
				{
					menu_load_draw(app);
				}
				if (app.title_jump != 0)
				{
					cock_waku_draw(app,  0);
				}
			}
			break;
		// Save menu, with the same pattern. The frame is drawn when title_jump, clr_save_flg or
		// taiken_save_flg is set.
		case  24:
		case  25:
			if (pha == 24)
			{
				menu_save_init(app);
			}
			menu_save_ctrl(app);
			if (app.gamPha == KEY_DIR_11)
			{
				title_menu_back(app);
				if (app.menu_act_time != 0 || app.title_menu_end_flg == 0)
				{
					menu_save_draw(app);
				}
				if (app.title_jump != 0 || app.clr_save_flg != 0 || app.taiken_save_flg != 0)
				{
					cock_waku_draw(app,  0);
				}
			}
			break;
		// Map load start. It runs ctl_img_free and btl_chr_img_init and deletes several images,
		// zeroes every input field including joyNowTrg and joyOldOffTrg, sets up loading mode 2
		// from its first entry, and raises coroutine_make_flg. A continue with scr_flg[60] 0 sets
		// efe_wait_pha 2.
		case  11:
			ctl_img_free(app);
			btl_chr_img_init(app);
			btl_voi_all_release();
			image_delete(app,  KEY_DIR_ANA_ALL);
			image_delete(app,  KEY_DIR_ANA_ALL2);
			image_delete(app,  KEY_DIR_MAX);
			image_delete(app,  11);
			image_delete(app,  KEY_DIR_MOVE);
			if (app.continue_flg != 0 && app.scr_flg[60] == 0)
			{
				app.worpWalk =  0;
				app.efe_wait_pha =  2;
			}
			app.get_res_mode =  2;
			app.get_res_mode_idx =  0;
			app.draw_gage_len =  0;
			app.gamPha = KEY_DIR_SC_UP;
			app.sftKeyChg =  0;
			app.bk_sftKeyChg2 =  -1;
			app.bk_sftKeyChg =  -1;
			app.niku_reset_cancel_flg =  0;
			shared_data.key_spr_not_draw =  0;
			app.sub_cock_draw_cancel_flg =  0;
			app.game_load_flg =  0;
			layer_zoom[1] =  1f;
			GSYS.res_unload_req_flg =  1;
			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
			key_buf_clear();
			app.joy = app.joyTrg = app.joyOld = app.joyCnt = app.joyCntPad = app.joyCntPadCnt = app.joy_wait = app.joy_mem = app.joyNowTrg = app.joyPad = app.joyOldOffTrg =  0L;
			if (app.scr_flg[101] == 2)
			{
				__setColor(app,  16777215);
			}
			else
			{
				__setColor(app,  0);
			}
			_fillRect(0, 0, 960, 640);
			coroutine_make_flg =  1;
			break;
		// Each call draws the loading screen until both coroutine_pha and coroutine_make_flg are
		// 0. It then enters phase KEY_DIR_SC_DN with input cleared and map music requested.
		case  12:
			layer_zoom[1] =  1f;
			if (app.scr_flg[101] == 2)
			{
				__setColor(app,  16777215);
			}
			else
			{
				__setColor(app,  0);
			}
			_fillRect(0, 0, 960, 640);
			if (app.scr_flg[101] == 0)
			{
				draw_now_loading(app, app.sysTim, icade_col_par_get(0));
			}
			if (coroutine_pha == 0 && coroutine_make_flg == 0)
			{
				GSYS.route_ctrl_init(1);
				zoom_ty =  -1;
				zoom_tx =  -1;
				app.gamPha = KEY_DIR_SC_DN;
				app.scr_flg[KEY_DIR_14] = KEY_DIR_2;
				app.scr_flg[63] =  0;
				app.now_loading_type =  0;
				// cel_move_cnt 6 with the world table applies only when scr_hensu[460] and
				// sys_save[146] are 0 and scr_flg[KEY_DIR_23] is not 2. Every other case uses 4
				// with the base table.
				if (app.scr_hensu[460] == 0 && app.sys_save[146] == 0)
				{
					if (app.scr_flg[KEY_DIR_23] == 2)
					{
						cel_move_cnt =  4;
						nuru_chk_tbl = nuru_chk_tbl_base;
					}
					else
					{
						cel_move_cnt =  6;
						nuru_chk_tbl = nuru_chk_tbl_world;
					}
				}
				else
				{
					cel_move_cnt =  4;
					nuru_chk_tbl = nuru_chk_tbl_base;
				}
				map_bgm_req_set(app);
				wep_work_err_chk(app);
				if (app.map_warp_fade_in_req != 0)
				{
					app.map_warp_fade_in_req =  0;
					efe_set(app,  KEY_DIR_SC_DN,  10,  0,  0,  0);
				}
				key_buf_clear();
				app.joy = app.joyTrg = app.joyOld = app.joyCnt = app.joyCntPad = app.joyCntPadCnt = app.joy_wait = app.joy_mem = app.joyNowTrg = app.joyPad = app.joyOldOffTrg =  0L;
			}
			shared_data.sys_window_flg = KEY_DIR_2;
			break;
		// Battle start clears the mayose chain state before pha_btl_ini.
		case  32:
			app.btl_mayose_next_btl_flg =  0;
			app.mayose_btl_num =  0;
			app.mayose_btl_flg = false;
			app.mayose_btl_chk_keep =  0;
			app.mayose_btl_retry_flg = false;
			pha_btl_ini(app);
			GSYS.route_ctrl_init(1);
			zoom_ty =  -1;
			zoom_tx =  -1;
			ply_next_pos_init(app);
			break;
		case  49:
			pha_btl_retry_ini(app);
			break;
		case  33:
			pha_btl_ini_map(app);
			break;
		case  52:
			pha_btl_ini_map2(app);
			break;
		case  75:
			GSYS.game_btl_flg = true;
			char_font_set(app, KEY_DIR_2);
			__setColor(app,  0);
			_fillRect(0, 0, 960, 640);
			draw_now_loading(app, app.sysTim, icade_col_par_get(0));
			// Moves ply_fbx_load_idx to the next of six slots whose scr_hensu[1211 + idx] is not
			// -1, one slot per call. From idx 0, with slot 1 at -1 and slot 2 set, it stops at 2.
			// Reaching 6 moves on to phase 76.
			if (app.ply_fbx_load_idx < 6)
			{
				do
				{
					app.ply_fbx_load_idx++;
				}
				while (app.scr_hensu[1211 + app.ply_fbx_load_idx] == -1 && app.ply_fbx_load_idx < 6);
			}
			if (app.ply_fbx_load_idx >= 6)
			{
				app.gamPha =  76;
				app.ply_fbx_load_idx =  0;
				if (app.mayose_btl_num != 0)
				{
					btl_auto_motion_chg(app);
				}
			}
			break;
		case  76:
			pha_btl_ini2(app);
			break;
		case  77:
			pha_btl_ini3(app);
			break;
		// Battles run at BFPS; phase 47 sets FPS again.
		case  34:
			GSYS.set_fps(Glb.Def.BFPS);
			pha_btl(app);
			break;
		// Field and script phase. back_sys_key_mode stays -1 unless, with no menu open and
		// scr_flg[KEY_DIR_23] at 2, sys_save[KEY_DIR_14] is 0. In that case the old value is kept
		// and the setting is forced to 1.
		case  13:
			back_sys_key_mode =  -1;
			if (app.mnuFlg == 0 && app.scr_flg[KEY_DIR_23] == 2 && app.sys_save[KEY_DIR_14] == 0)
			{
				back_sys_key_mode = app.sys_save[KEY_DIR_14];
				app.sys_save[KEY_DIR_14] =  1;
			}
			player_move_flg =  0;
			shared_data.sys_window_flg |= KEY_DIR_2;
			app.sync_time = KEY_DIR_ALL;
			// While the message history shows, the script does not run, and message draw bits are
			// merged into cptDrw. While an effect, or a queued effect above tefe_lock_cnt, is
			// active, &= -521 clears the bits of value 512 and 8 unless mov_next_flg is set.
			// scr_msg_wait 2 saves a positive uin_cnt into uin_cnt_copy and zeroes it.
			if (app.rireki_disp_flg != 0)
			{
				if (app.menu_memo_jump)
				{
					app.cptDrw |= msgDrw[1];
				}
				else
				{
					app.cptDrw |= app.msgFlg;
				}
				if ((app.efe_draw_flg & 127) == 2 || (app.efe_draw_flg & 127) == 3 || (app.efe_draw_flg & 127) == 1 || (shared_data.effect_req_cnt > app.tefe_lock_cnt && app.gamPha != KEY_DIR_MAX))
				{
					if (!app.mov_next_flg)
					{
						app.cptDrw &= -521;
					}
				}
				if (app.scr_msg_wait == 2)
				{
					if (app.uin_cnt > 0)
					{
						app.uin_cnt_copy = app.uin_cnt;
					}
					app.uin_cnt =  0;
				}
				if (app.scr_msg_wait == 3 || app.scr_msg_wait == 9 || app.scr_msg_wait == 4 || app.scr_msg_wait == 8)
				{
					cptDraw_clr(app, app.bup_not_clr);
				}
			}
			else
			{
				// Route movement runs only when the script is unlocked, no message waits, no
				// effect runs (or it has finished, bit 128) and no menu is open; otherwise the
				// route and target are reset. An active heal_auto_pha or riremito_pha also resets
				// them after moving.
				if (!Scr_lock_chk(app) && app.scr_msg_wait == 0 && (app.efe_draw_flg == 0 || (app.efe_draw_flg & 128) != 0) && app.mnuFlg == 0)
				{
					GSYS.route_ctrl_exec();
					if (app.sys_save[KEY_DIR_17] == 0)
					{
						app.key_pad_chg_draw =  1;
					}
					if (app.heal_auto_pha != 0 || app.riremito_pha != 0)
					{
						GSYS.route_ctrl_init(1);
						ply_next_pos_init(app);
						zoom_ty =  -1;
						zoom_tx =  -1;
					}
				}
				else
				{
					GSYS.route_ctrl_init(1);
					ply_next_pos_init(app);
				}
				run_scr(app);
				// game_load_flg set during run_scr breaks out before paint_scr, so this call draws
				// nothing more.
				if (app.game_load_flg != 0)
				{
					app.game_load_flg =  0;
					break;
				}
				// sync_time is KEY_DIR_ALL from above. It drops to 90 with a menu open or cptDrw
				// bits within 5128, or to 60 while the script is locked or waiting.
				if (app.mnuFlg != 0 || (app.cptDrw & 5128) != 0)
				{
					app.sync_time =  90;
				}
				else if (Scr_lock_chk(app) || app.scr_msg_wait != 0)
				{
					app.sync_time =  60;
				}
			}
			paint_scr(app);
			game_end_chk(app);
			// cock_half_wait counts idle calls up to KEY_DIR_6 while the player neither moves nor
			// holds a direction. It returns to 0 on movement, except when no key is held and there
			// is no target (both coordinates negative).
			if (player_move_flg == 0 && shared_data.key_deg == -1 && !icade_move_key_on())
			{
				if (app.cock_half_wait < KEY_DIR_6)
				{
					app.cock_half_wait++;
				}
			}
			else if (!(shared_data.key_deg == -1 && !icade_move_key_on() && app.ply_next_pos_x < 0 && app.ply_next_pos_y < 0))
			{
				app.cock_half_wait =  0;
			}
			break;
		case  47:
			GSYS.set_fps(Glb.Def.FPS);
			pha_btl_end_ini(app);
			break;
		case  37:
			pha_btl_end(app);
			break;
		// Return from battle. The loading screen shows for genCnt calls first. Then, if
		// map_op_del_flg is set, map assets come back, with char_font_set choosing its argument by
		// scr_hensu[460]. A pending btl_shouhi_agp_num goes back through kakin_dat_add, a set
		// scr_flg[198] adds -10 once and is cleared, and a saved layer zoom is restored.
		case  71:
			__setColor(app,  0);
			_fillRect(0, 0, 960, 640);
			if (app.genCnt > 0)
			{
				app.genCnt--;
				draw_now_loading(app, app.sysTim, icade_col_par_get(0));
			}
			else
			{
				if (app.map_op_del_flg)
				{
					if (app.scr_hensu[460] <= 0)
					{
						char_font_set(app,  KEY_DIR_18);
					}
					else
					{
						char_font_set(app,  USER_KEY_BUTTON_MAX);
					}
					ply_speed =  1f;
					app.map_op_del_flg =  false;
					app.d_light.enabled = false;
					map_chr_img_set(app, app.scr_hensu[460]);
					LoadPlayerModelLayerEnable(app,  0);
					GSYS.game_btl_flg = false;
				}
				if (app.scr_hensu[422] == 2)
				{
					app.scr_hensu[422] =  0;
					efe_set(app,  KEY_DIR_SC_DN,  5,  0,  0,  0);
				}
				app.mnuFlg =  0;
				app.selMnu =  0;
				app.map_rewrite_flg =  1;
				app.gamPha = KEY_DIR_SC_DN;
				app.bk_gamPha = KEY_DIR_SC_DN;
				shared_data.sys_window_flg &= -33;
				shared_data.key_spr_not_draw =  0;

				if (app.bk_layer_zoom != 0.0f)
				{
					layer_zoom[1] = app.bk_layer_zoom;
					app.bk_layer_zoom =  0f;
				}
				key_buf_clear();
				if (app.btl_shouhi_agp_num != 0)
				{
					kakin_dat_add(app, app.btl_shouhi_agp_num,  1);
					app.btl_shouhi_agp_num =  0;
				}
				if (app.scr_flg[198] != 0)
				{
					kakin_dat_add(app,  -10,  1);
					app.scr_flg[198] =  0;
					app.not_flip_cnt =  5;
				}
			}
			break;
		// Phase 38 does the game-over setup once (fps, fog, camera, model layer) before
		// pha_btl_game_over.
		case  38:
		case  39:
			if (pha == 38)
			{
				app.gamPha = KEY_DIR_25;
				app.genCnt =  0;
				app.sftKeyChg =  0;
				app.sftKeyChg2 =  0;
				app.q_active =  0;
				app.q_active2 =  0;
				GSYS.set_fps(Glb.Def.FPS);
				FogControl.FogEnd();
				iCamera.EndMove();
				LoadPlayerModelLayerEnable(app,  0);
			}
			pha_btl_game_over(app);
			break;
		// Farm setup. For each of three plots the model is read; when present, it is textured from
		// scr_hensu[3696 + i] (n above 0 picks bup06p(n - 1), otherwise bup06p0). It is placed at
		// x 1.5, -1.2 or -3.9 (1.5 - 2.7i) and started at a random time, srnd % KEY_DIR_16 / 60
		// seconds.
		case  82:
			app.sftKeyChg2 =  0;
			app.sftKeyChg =  3;
			app.genCnt =  0;
			app.selPos =  0;
			app.selAsk =  0;
			app.selMnu =  0;
			app.selSubMnu =  0;
			app.selectWait =  0;
			app.gamPha =  83;
			app.byeEfeReqFlg = false;
			shared_data.key_spr_not_draw =  1;
			syuukaku_time_err_chk(app);
			hard_key_init(app,  KEY_DIR_SC_UP,  0,  0,  0,  0);
			if (GSYS.cobj_data_obj[4] != null)
			{
				GSYS.cobj_data_obj[4].SetActive(false);
			}
			for (int i = 0; i < 3; i++)
			{
				GSYS.fbx_data_read(KEY_DIR_9 + i, "bup06_object");
				if (GSYS.cobj_data_obj[KEY_DIR_9 + i] != null)
				{
					if (app.scr_hensu[3696 + i] > 0)
					{
						makeTexture_png(146 + i,"bup06p" + (app.scr_hensu[3696 + i] - 1),  1);
					}
					else
					{
						makeTexture_png(146 + i, "bup06p0",  1);
					}
					GSYS.set_material(KEY_DIR_9 + i, 146 + i,  0,  99,  -1,  null,  0);
					M_postTranslate2(KEY_DIR_9 + i, 1.5f + (float) i * -2.7f, 0.0f, 0.0f);
					M_postRotate2(KEY_DIR_9 + i, 0.0f, 180.0f, 0.0f);
					M_postScale(KEY_DIR_9 + i, 0.5f, 0.5f, 1.0f);
					app.y_anime[i] = GSYS.cobj_data_obj[KEY_DIR_9 + i].GetComponentsInChildren<Animator>()[0];
					app.y_anime[i].PlayInFixedTime("bup06_wait00",  -1, (float) (srnd(app) % KEY_DIR_16) / 60f);
					app.y_anime[i].speed = 0.8f;
					GSYS.obj_renderer[KEY_DIR_9 + i] = GSYS.cobj_data_obj[KEY_DIR_9 + i].GetComponentsInChildren<Renderer>();
				}
				app.y_anime_type[i] = 99;
				app.y_joy_off_time[i] =  0;
				app.farm_yend_efe_wait[i] =  0;
				// A plot with a value whose three ueki_time_get results are all 0, and whose
				// scr_hensu[3773 + i] is nonzero, switches to the wait01 animation. Plot 0 also
				// re-runs hard_key_init with a third argument of 1.
				if (app.scr_hensu[3696 + i] > 0)
				{
					int time0 = ueki_time_get(app, i,  0);
					int time1 = ueki_time_get(app, i,  1);
					int time2 = ueki_time_get(app, i,  2);
					if (time0 == 0 && time1 == 0 && time2 == 0 && app.scr_hensu[3773 + i] != 0)
					{
						yousei_obj_animation_req(app,  0, i);
						app.y_anime[i].PlayInFixedTime("bup06_wait01",  -1, (float) (srnd(app) % KEY_DIR_16) / 60f);
						if (i == 0)
						{
							hard_key_init(app,  KEY_DIR_SC_UP,  0,  1,  0,  0);
						}
					}
				}
			}
			image_ptn_set_name_png(app, "set",  KEY_DIR_SHARP, sys03_ptn,  501,  KEY_DIR_5,  KEY_ALL_WORK_IDX);
			image_ptn_set_name_png(app, "set",  KEY_DIR_5,  null,  -1,  11,  KEY_ALL_WORK_IDX);
			if (menu_chart_check(app,  3))
			{
				menu_chart_init(app,  3);
			}
			draw_2d_req_init(app);
			share_btn_draw(app,  -1);
			app.bk_bgm = shared_data.bgm_no;
			bgm_req(app,  4);
			GSYS.set_fps(Glb.Def.BFPS);
			break;
		case  83:
			paint_scr(app);
			takara_draw(app);
			cock_waku_draw(app,  0);
			share_btn_draw(app,  KEY_DIR_27);
			takara_ctrl(app);
			break;
		case  40:
			app.gamPha = KEY_DIR_27;
			app.sftKeyChg2 =  0;
			app.sftKeyChg =  3;
			app.map_name_pha =  0;
			world_map_show_init(app);
			shared_data.key_spr_not_draw =  1;
			app.genCnt =  0;
			share_btn_draw(app,  -1);
			break;
		// World map. Characters with a flag and without the KEY_DIR_SHARP bit are updated each
		// call. Releasing soft key 1 with no effect and no chart open exits: with genFlg 0 it
		// returns to bk_gamPha unless zukan_jump_flg is set; otherwise the press only clears
		// genFlg.
		case  41:
			app.sync_time =  90;
			for (int i = 0; i < app.eveChrCnt; i++)
			{
				if (app.gchr_flg[i] != 0 && (app.gchr_flg[i] & KEY_DIR_SHARP) == 0)
				{
					gchr_cnt_ctrl(app, i);
				}
			}
			paint_scr(app);
			world_map_show(app);
			cock_waku_draw(app,  0);
			if (app.efe_draw_flg == 0)
			{
				share_btn_draw(app,  KEY_DIR_27);
			}
			world_map_ctrl(app);
			if (app.efe_draw_flg != 0 || app.menu_chart_mode != -1 || (app.joyOldOffTrg & _KEY_DIR_SOFT1) == 0L)
			{
				break;
			}
			snd_req_sub(app, KEY_DIR_10,  1);
			if (app.genFlg == 0)
			{
				if (app.zukan_jump_flg == 0)
				{
					app.gamPha = app.bk_gamPha;
					app.sftKeyChg =  2;
					app.sftKeyChg2 =  5;
					app.ply_next_pos_wait =  5;
				}
				shared_data.key_spr_not_draw =  0;
				app.sync_time = KEY_DIR_ALL;
				image_delete(app,  1);
				app.not_flip_cnt =  1;
			}
			else
			{
				app.genFlg =  0;
			}
			break;
		// Controller config; draw_pos_bai_flg is held at 0 around icade_config_ctrl.
		case  58:
		case  59:
		{
			if (pha == 58)
			{
				icade_config_init(app);
				app.gamPha =  59;
			}
			int baiFlg = draw_pos_bai_flg;
			draw_pos_bai_flg =  0;
			icade_config_ctrl(app);
			draw_pos_bai_flg = baiFlg;
			break;
		}
		case  14:
		case  18:
			if (pha == 14)
			{
				menu_help_init(app);
			}
			draw_title(app);
			menu_help_ctrl(app);
			if (app.gamPha == KEY_DIR_4)
			{
				title_menu_back(app);
				if (app.menu_act_time != 0 || app.title_menu_end_flg == 0)
				{
					menu_help_draw(app);
				}
				if (app.title_jump != 0)
				{
					cock_waku_draw(app,  0);
				}
			}
			break;
		// Options. sub_menu_flg 0 runs the option list and 1 the settings. The soft key label is 0
		// while menu_pos_spd_x is nonzero and 3 otherwise.
		case  17:
		case  19:
			if (pha == 17)
			{
				menu_option_init(app);
			}
			draw_title(app);
			if (app.sub_menu_flg == 0)
			{
				menu_option_ctrl(app);
			}
			else if (app.sub_menu_flg == 1)
			{
				menu_setting_ctrl(app);
			}
			if (app.menu_pos_spd_x != 0)
			{
				app.sftKeyChg =  0;
			}
			else
			{
				app.sftKeyChg =  3;
			}
			if (app.gamPha == KEY_DIR_5)
			{
				title_menu_back(app);
				if (app.menu_act_time != 0 || app.title_menu_end_flg == 0)
				{
					if (app.sub_menu_flg == 0)
					{
						menu_option_draw(app);
					}
					else if (app.sub_menu_flg == 1)
					{
						menu_setting_draw(app);
					}
				}
				if (app.title_jump != 0)
				{
					cock_waku_draw(app,  0);
				}
			}
			break;
		// Kakin check; phase 80 sets the selection state and moves to 81 in the same call.
		case  80:
		case  81:
			if (pha == 80)
			{
				app.selGrp =  5;
				app.selSys =  1;
				app.selAsk =  0;
				app.sftKeyChg =  4;
				app.sftKeyChg2 =  0;
				app.gamPha =  81;
			}
			draw_title(app);
			kakin_chk_ctrl(app);
			if (app.gamPha == 81)
			{
				kakin_menu_draw(app,  0);
				cock_waku_draw(app,  0);
			}
			break;
		// Moves to KEY_DIR_30 with the credit timer and indices reset, music stopped and genCnt
		// set to KEY_DIR_16.
		case  50:
			app.gamPha = KEY_DIR_30;
			app.sftKeyChg =  KEY_DIR_4;
			app.sftKeyChg2 =  0;
			app.credit_timer =  -6;
			app.credit_img_idx =  0;
			app.credit_img_idx2 =  0;
			app.credit_idx =  0;
			__setColor(app,  0);
			_fillRect(0, 0, 960, 640);
			bgm_stop(app);
			app.genCnt = KEY_DIR_16;
			break;
		}
		// Shared tail for every phase that breaks rather than returns.
		ctrlNotifySaveNow(app);
		pad_chg_chk(app);
		// A back_draw_cnt set during this call blanks this frame now. The blocks at the start of
		// later calls then consume the count.
		if (back_draw_cnt > 0)
		{
			__setColor(app,  0);
			_fillRect(0, 0, 960, 640);
		}
		if (app.efe_end_next_pha == -1)
		{
			app.efe_end_next_pha =  0;
		}
		// A nonzero soft_all_chg_chk writes sftKeyTbl[0] to both labels without touching
		// sftKeyNum. A pending sftKeyChg (-1 means none) rewrites label 0 only when it differs
		// from sftKeyNum, and is cleared either way. sftKeyChg2 does the same for label 1, except
		// that 6 becomes 0 while btl_tut_flg is set.
		if (soft_all_chg_chk(app) != 0)
		{
			_setSoftLabel(app, 1, sftKeyTbl[0]);
			_setSoftLabel(app, 0, sftKeyTbl[0]);
		}
		if (app.sftKeyChg != -1)
		{
			if (app.sftKeyNum != app.sftKeyChg)
			{
				_setSoftLabel(app, 0, sftKeyTbl[app.sftKeyChg]);
				app.sftKeyNum = app.sftKeyChg;
			}
			app.sftKeyChg =  -1;
		}
		if (app.sftKeyChg2 != -1)
		{
			if (app.btl_tut_flg != 0 && app.sftKeyChg2 == 6)
			{
				app.sftKeyChg2 =  0;
			}
			if (app.sftKeyNum2 != app.sftKeyChg2)
			{
				_setSoftLabel(app, 1, sftKeyTbl[app.sftKeyChg2]);
				app.sftKeyNum2 = app.sftKeyChg2;
			}
			app.sftKeyChg2 =  -1;
		}
		if (app.keep_data_chk_start != 0)
		{
			ijyou_soubi_chk(app);
		}
		execImgCtrl();
		// A dialog deferred by dialog_draw_out is drawn last, over the phase, after the joystick
		// state is zeroed. Once no dialog is active the flag resets, so the next dialog is drawn
		// before the phase.
		if (dialog_draw_out != 0 && app.dialogFlg != 0)
		{
			app.joy = (app.joyOld = (app.joyCnt = (app.joyCntPad = (app.joyCntPadCnt = (app.joy_wait = (app.joy_mem = (app.joyPad =  0L)))))));
			app.joyTrg =  0L;
			drawDialog(app);
		}
		if (app.dialogFlg == 0)
		{
			dialog_draw_out =  0;
		}
	}
}
