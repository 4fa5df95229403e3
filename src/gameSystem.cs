using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class gameSystem
{
	private gameSystem.SHARED_DATA shared_data = null;
	/// <summary>
	/// Returns 1 while a dialog is up and 0 otherwise. A confirm press closes the dialog, clears
	/// its strings and hands the soft keys and input focus back to the screen underneath.
	/// </summary>
	private int drawDialog(gameSystem.GameLib app)
	{
		int num = 0;
		if (app.dialogFlg != 0)
		{
			num = 1;
			this.dialog(app, GTEXT.TEXT.no160);
			if ((app.joyTrg & 1024L) != 0L || (app.joyOldOffTrg & 17179869184L) != 0L)
			{
				if (app.gamPha == 13 || app.gamPha == 10)
				{
					app.not_flip_cnt = 2;
				}
				app.diaSubStr = GTEXT.TEXT.no161;
				app.diaTtlStr = GTEXT.TEXT.no162;
				int num2 = 0;
				while (num2 < 2)
				{
					app.dia_sub_str[num2] = GTEXT.TEXT.no163;
					num2++;
				}
				app.dia_sub_str_col_num = 0;
				app.dia_str_col_num = 0;
				app.map_rewrite_flg = 1;
				app.dialogFlg = 0;
				app.dialog_disp_flg = 0;
				app.joy_wait = 5L;
				// dialog() saved sysTim into diaTim when the dialog opened and advances diaTim on
				// each drawn frame, so this carries those frames back into the system timer.
				app.sysTim = app.diaTim;
				if ((app.mnuFlg & 524288) != 0)
				{
					app.sftKeyChg = app.sftKeyNum;
					app.sftKeyNum = 0;
					app.sftKeyChg2 = 21;
					app.sftKeyNum2 = 21;
					this.sel_ctrl_init(app, 2, app.selUse, app.player_max);
					this.drag_ctrl_wait_set(0, 5);
				}
				else
				{
					app.sftKeyChg = app.sftKeyNum;
					app.sftKeyNum = 0;
					app.sftKeyChg2 = app.sftKeyNum2;
					app.sftKeyNum2 = 0;
					this.drag_ctrl_wait_set(0, 5);
					this.snd_req_sub(app, 24, 1);
					if (app.item_use_mode != 0)
					{
						int num4 = 0;
						if (app.item_use_mode == 1 || app.item_use_mode == 2 || app.item_use_mode == 7)
						{
							// Items whose type column 0 is 20 are counted with get_have_item_num
							// mode 1 and all others with mode 0. Item use continues only while at
							// least one is still held.
							if ((this.item_dat_tbl[(int)app.use_item_num][0] != 20 && this.get_have_item_num(app, app.use_item_num, 0) != 0) || (this.item_dat_tbl[(int)app.use_item_num][0] == 20 && this.get_have_item_num(app, app.use_item_num, 1) != 0))
							{
								num4 = 1;
								// Categories 41 and 42 always end item use after the dialog, even
								// when more are held.
								if (this.item_dat_tbl[(int)app.have_item_list[app.itemIdx]][2] == 42 || this.item_dat_tbl[(int)app.have_item_list[app.itemIdx]][2] == 41)
								{
									num4 = 0;
								}
								else
								{
									if (app.item_use_mode == 2)
									{
										this.sel_ctrl_init(app, 1, app.selUse, 2);
									}
									else if ((this.item_dat_tbl[(int)app.have_item_list[app.itemIdx]][2] >= 31 && this.item_dat_tbl[(int)app.have_item_list[app.itemIdx]][2] < 38) || this.item_dat_tbl[(int)app.have_item_list[app.itemIdx]][2] == 74 || this.item_dat_tbl[(int)app.have_item_list[app.itemIdx]][2] == 75 || this.item_dat_tbl[(int)app.have_item_list[app.itemIdx]][2] == 37 || this.item_dat_tbl[(int)app.have_item_list[app.itemIdx]][2] == 71 || this.item_dat_tbl[(int)app.have_item_list[app.itemIdx]][2] == 70)
									{
										this.sel_ctrl_init(app, 1, app.selUse, app.player_max);
									}
									else
									{
										this.sel_ctrl_init(app, 1, app.selUse, this.leader_num_get(app));
									}
								}
							}
						}
						else if (app.item_use_mode == 5 || app.item_use_mode == 6)
						{
							// In modes 5 and 6 num4 is 1 on both branches, so these modes never
							// fall into the reset below. Target selection is only re-armed when
							// the shown character's parameter 6 is positive and bit 1024 of its
							// status is clear.
							if (this.chr_para_get(app, app.scr_hensu[430 + app.show_chr], 6) > 0 && (app.scr_hensu[1201 + app.scr_hensu[430 + app.show_chr]] & 1024) == 0)
							{
								num4 = 1;
								if (app.item_use_mode == 6)
								{
									this.sel_ctrl_init(app, 1, app.selUse, 2);
								}
								else
								{
									this.sel_ctrl_init(app, 1, app.selUse, this.leader_num_get(app));
								}
							}
							else
							{
								num4 = 1;
							}
						}
						if (num4 == 0)
						{
							// -8321 is ~(8192 | 128), so only those two menu bits are cleared.
							// Item-use state is then reset, and the item menu is left if no items
							// remain.
							app.mnuFlg &= -8321;
							app.use_item_num = -1;
							app.use_item_chr = -1;
							app.item_use_mode = 0;
							app.use_item_wait_cnt = 0;
							if (app.have_item_list_max <= 0)
							{
								app.selSys = 0;
								if (app.mnuFlg != 0 && app.selMnu == 8)
								{
									this.sel_ctrl_init(app, 1, app.selGrp, 4);
								}
							}
							app.sub_cock_draw_cancel_flg = 0;
						}
					}
				}
			}
		}
		return num;
	}
	/// <summary>
	/// Removes every '.', e.g. "1.2.3" gives "123". An empty string gives an empty string.
	/// </summary>
	private string PeriodDelete(string str)
	{
		StringBuilder stringBuilder = new StringBuilder();
		StringBuilder stringBuilder2 = new StringBuilder();
		stringBuilder.Append(str);
		for (int i = 0; i < str.Length; i++)
		{
			if (stringBuilder[i] != '.')
			{
				stringBuilder2.Append(stringBuilder[i]);
			}
		}
		return stringBuilder2.ToString();
	}
	/// <summary>
	/// Grants event tickets once per EVENT number. sys_save[143] holds the last number handled, and
	/// DATE 99 marks the event as handled without granting anything.
	/// </summary>
	private bool CheckGatyaTicket(gameSystem.GameLib app)
	{
		int num = 0;
		gameSystem.VersionData versionData = this.get_VersionData("EVENT");
		gameSystem.VersionData versionData2 = this.get_VersionData("DATE");
		if (versionData == null || versionData2 == null)
		{
			return false;
		}
		if ((int)app.sys_save[143] < versionData.value[0])
		{
			int num2 = versionData2.value[0];
			if (num2 == 99)
			{
				// The stored value is an sbyte, so the comparison with the EVENT number only holds
				// while that number stays within 0..127.
				app.sys_save[143] = (sbyte)(versionData.value[0] + num);
				return false;
			}
			if (num2 > 0)
			{
				app.sys_save[143] = (sbyte)(versionData.value[0] + num);
				this.AddTicket(app, num2);
				// ticket_num drives GatyaTicketPhase. Returns true only when tickets were actually
				// added.
				app.ticket_num = (sbyte)num2;
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Reward screen for granted tickets. It stays on screen until confirm zeroes ticket_num, then
	/// moves to phase 6.
	/// </summary>
	private void GatyaTicketPhase(gameSystem.GameLib app)
	{
		if ((app.joyOldOffTrg & 16384L) != 0L || (app.joyTrg & 1024L) != 0L)
		{
			this.snd_req_sub(app, 24, 1);
			app.ticket_num = 0;
			// Clears the confirm bit so the same press is not seen again by phase 6 in this frame.
			app.joyTrg &= -1025L;
		}
		if ((int)app.ticket_num <= 0)
		{
			app.gamPha = 6;
			return;
		}
		this.window_draw(app, 0, 0, 960, 640, 32, 0, 100, 100);
		this.__setColor(app, 16776960);
		if (gameSystem.japan)
		{
			// The Japanese layout needs a taller band, so the lower rule sits at 270 instead of
			// 252.
			this._fillRect(64, 190, 832, 2);
			this._fillRect(64, 270, 832, 2);
		}
		else
		{
			this._fillRect(64, 190, 832, 2);
			this._fillRect(64, 252, 832, 2);
		}
		this.setFont(0, 40);
		// Each colour is held for two frames. With 8 colours, rainbow_loop runs 0..15 before
		// wrapping.
		this.__setColor(app, this.rainbow_col_tbl[(int)(app.rainbow_loop / 2)]);
		this.drawString_sub(app, GTEXT.TEXT.no166, 480, 40, 9);
		int num = app.rainbow_loop + 1;
		app.rainbow_loop = num;
		if (num >= this.rainbow_col_tbl.Length * 2)
		{
			app.rainbow_loop = 0;
		}
		this.setFont(0, 20);
		this.__setColor(app, 16777215);
		this.drawStringCenter(string.Format(GTEXT.TEXT.no167, this.get_str_large_num(app, (int)app.ticket_num, 1)), 480, 140);
		int num2;
		int num3 = this.ptk_text.Length;
		for (num2 = 0; num2 < num3; num2++)
		{
			// Lines start three rows below the count line. With two lines they sit at y 200 and
			// 220, and the closing text sits 16 px below the next row, at 256.
			this.drawStringCenter(this.ptk_text[num2], 480, 140 + (num2 + 3) * 20);
		}
		this.drawStringCenter(GTEXT.TEXT.no168, 480, 140 + (num2 + 3) * 20 + 16);
		this.setShadowColor(app, 0);
		this.draw_win_cur_area(app, 208, 536, 544, 80, 1050624, 3, 100, 14);
		this.drawString_sub_key(app, GTEXT.TEXT.no169, 480, 561, 9, 14);
	}
	/// <summary>
	/// Records the chosen title item, then switches phase. 0 new game, 1 load, 2 phase 20, 3
	/// options, 4 help, 5 phase 80. Any other value only records the choice.
	/// </summary>
	private void changeNextPhasePhaTit(gameSystem.GameLib app, int selNum, bool isTitle)
	{
		gameSystem._titleSelNum = selNum;
		if (selNum == 1)
		{
			// Sound is stopped and title images are freed before loading. not_flip_cnt 2 then
			// holds back buffer flips while the loaded state settles.
			this.bgm_stop(app);
			this.snd_stop(app, 0);
			this.image_delete(app, 1);
			this.image_delete(app, 2);
			this.image_delete(app, 3);
			this.image_delete(app, 10);
			this.game_load(app, 3);
			app.not_flip_cnt = 2;
			return;
		}
		if (selNum == 3)
		{
			app.sftKeyChg = 0;
			app.selOpt = 0;
			app.selOptSta = 0;
			app.gamPha = 17;
			app.selMnu = 1;
			app.title_jump = 1;
			app.selSys = (app.selGrp = 4);
			return;
		}
		if (selNum == 4)
		{
			sbyte b;
			app.help_sub_idx = (b = 0);
			app.help_idx = b;
			app.help_idx_sta = 0;
			app.sftKeyChg = 0;
			app.selMnu = 1;
			app.gamPha = 14;
			app.title_jump = 1;
			app.selSys = (app.selGrp = 3);
			return;
		}
		if (selNum == 2)
		{
			app.gamPha = 20;
			app.selMnu = 1;
			app.title_jump = 1;
			app.selSys = (app.selGrp = 1);
			return;
		}
		if (selNum == 5)
		{
			app.gamPha = 80;
			app.title_jump = 1;
			return;
		}
		if (selNum == 0)
		{
			app.gamPha = 57;
			app.sftKeyChg = 3;
			this.icade_key_csr_init();
			this.sel_ctrl_init(app, 1, 1, 2);
		}
	}
	/// <summary>
	/// Final setup after a save has been read into scr_flg and scr_hensu. qflg true skips
	/// remembering the slot and remapping the saved phase.
	/// </summary>
	private void load_set(gameSystem.GameLib app, bool qflg)
	{
		for (int i = 0; i < 4; i++)
		{
			this.name_str_set(app, i);
		}
		this.name_str_set(app, 4);
		app.fldNum = -1;
		app.plaNum = -1;
		app.continue_flg = 1;
		app.gamPha = 11;
		app.mini_map_pos = byte.MaxValue;
		app.mini_map_wait = 0;
		// Snapshot of the loaded flags and variables. The sizes 7000 and 6000 must match
		// game_data_init and the save layout in save_item_make.
		for (int j = 0; j < 7000; j++)
		{
			app.mem_flg[j] = app.scr_flg[j];
		}
		for (int k = 0; k < 6000; k++)
		{
			app.mem_hensu[k] = app.scr_hensu[k];
		}
		app.sftKeyChg = 0;
		app.btl_jump = (app.title_jump = 0);
		app.image_ptn[1] = this.get_ply_ptn(app, (int)app.scr_hensu[1219]);
		app.startGameTime = this.currentTimeMillis();
		app.suspendTime = 0L;
		app.map_name_idx = -1;
		app.map_name_idx2 = -1;
		app.map_name_cancel = 0;
		app.map_name_pha = 0;
		app.battle_flg = false;
		if (!qflg)
		{
			// Only the ten regular file slots are remembered as the last used slot.
			if (app.menu_sel < 10)
			{
				app.sys_save[4] = (sbyte)app.menu_sel;
				this.data_idx_save(app, app.sys_save, 0, 0, 452);
			}
			if (app.bk_gamPha == 34)
			{
				app.bk_gamPha = 21;
			}
		}
		// Mirrors scr_flg[140] into system save data, the same as game_data_init does for a new
		// game.
		app.sys_save[25] = app.scr_flg[140];
		app.keep_data_chk_start = 1;
		app.debComIdx = 0;
		this.msg_rireki_init(app);
	}
	/// <summary>
	/// Returns 1 only when both soft keys have a pending change. -1 means no change is requested.
	/// </summary>
	private int soft_all_chg_chk(gameSystem.GameLib app)
	{
		int num = 0;
		if (app.sftKeyChg != -1 && app.sftKeyNum != app.sftKeyChg)
		{
			num++;
		}
		if (app.sftKeyChg2 != -1 && app.sftKeyNum2 != app.sftKeyChg2)
		{
			num++;
		}
		if (num > 1)
		{
			return 1;
		}
		return 0;
	}
	/// <summary>
	/// The first call opens the dialog and stores its text. Passing "rewrite" redraws it from the
	/// stored strings, and any other string only replaces the text without drawing.
	/// </summary>
	private void dialog(gameSystem.GameLib app, string bstr)
	{
		string text = "";
		int num = 0;
		if (app.dialogFlg == 0)
		{
			app.now_not_flip_flg = true;
			app.dialogFlg = 1;
		}
		this._setSoftLabel(app, 1, "");
		this._setSoftLabel(app, 0, "");
		if (!(bstr == "rewrite"))
		{
			app.diaStr = bstr;
			app.joy_wait = 5L;
			app.diaTim = app.sysTim;
			return;
		}
		text = app.diaStr;
		app.dialog_disp_flg = 1;
		int num2 = 16;
		if (app.diaSubStr.Length > 0)
		{
			num2 += 16;
			// Moves the block up 14 px per extra line so it stays centred in the window.
			num = -14;
			if (app.dia_sub_str[0].Length > 0)
			{
				num = -28;
			}
		}
		int[] array = new int[] { 317, 317, 317, 317 };
		int num4 = 0;
		int num5 = 16777215;
		int num6;
		// In phase 0 the screen is cleared to black, and text is left-aligned (alignment 0) at an
		// x that centres the wider of the two main strings.
		if (app.gamPha == 0)
		{
			this.__setColor(app, 0);
			this._fillRect(0, 0, 960, 640);
			if (app.draw_gage_flg != 0)
			{
				this.draw_gage(app, app.draw_gage_len);
			}
			int num7 = this.get_str_width(text);
			if (num2 != 24)
			{
				int num8 = this.get_str_width(app.diaSubStr);
				if (num7 < num8)
				{
					num7 = num8;
				}
			}
			num6 = (960 - num7) / 2;
			this.__setColor(app, 16777215);
		}
		else
		{
			if (app.gamPha == 13)
			{
				this.gctrl_v2_ctrl_draw(app);
			}
			if (app.mnuFlg != 0)
			{
				app.cptDrw |= app.mnuFlg;
			}
			if (app.scr_hensu[462] != 0)
			{
				this.select_shop_item(app, (int)app.scr_hensu[462]);
			}
			this.cock_disp(app);
			// While suspended, the background is drawn but the dialog window and text are not.
			if (app.dialogSuspendWait)
			{
				return;
			}
			this.back_mesh_draw(app);
			if (app.dialogFlg == 1)
			{
				this.window_draw(app, 0, 220, 960, 216, 32, 0, 100, 100);
				// Cycles patterns 366..370, changing every 4 frames.
				this.draw_ptn(app, 217, 902, (int)(366 + (long)(app.diaTim / 4) % 5L));
				num6 = 480;
				num4 = 1;
				num5 = 16776960;
				if (app.dia_str_col_num != 0)
				{
					num4 = 1;
					num5 = 16777215;
				}
				// -1 leaves the current colour in place, so sub lines share the main text colour
				// outside phase 0.
				app.dia_sub_str_col_num = -1;
				this.sys_key_req(34, -this.screen_ofx, -this.screen_ofy, this.screen_width, 640 + this.screen_ofy * 2, 1, 2);
			}
			else if (app.dialogFlg == 2)
			{
				this.back_mesh_draw(app);
				this.window_draw(app, 0, 220, 960, 216, 32, 0, 100, 100);
				this.draw_ptn(app, 217, 902, (int)(366 + (long)(app.diaTim / 4) % 5L));
				num6 = 480;
				num4 = 1;
				num5 = 16776960;
				if (app.dia_str_col_num != 0)
				{
					num4 = 1;
					num5 = 16777215;
				}
				app.dia_sub_str_col_num = -1;
				this.sys_key_req(34, -this.screen_ofx, -this.screen_ofy, this.screen_width, 640 + this.screen_ofy * 2, 1, 2);
			}
			else if (app.dialogFlg == 3)
			{
				this.back_mesh_draw(app);
				this.window_draw(app, 0, 220, 960, 216, 32, 0, 100, 100);
				this.draw_ptn(app, 217, 902, (int)(366 + (long)(app.diaTim / 4) % 5L));
				num6 = 480;
				num4 = 1;
				num5 = 16776960;
				if (app.dia_str_col_num != 0)
				{
					num4 = 1;
					num5 = 16777215;
				}
				app.dia_sub_str_col_num = -1;
				this.sys_key_req(34, -this.screen_ofx, -this.screen_ofy, this.screen_width, 640 + this.screen_ofy * 2, 1, 2);
			}
			else
			{
				this.back_mesh_draw(app);
				this.window_draw(app, 0, 220, 960, 216, 32, 0, 100, 100);
				this.draw_ptn(app, 217, 902, (int)(366 + (long)(app.diaTim / 4) % 5L));
				num6 = 480;
				num4 = 1;
				this.setShadowColor(app, 0);
				num5 = 16776960;
				if (app.dia_str_col_num != 0)
				{
					num4 = 1;
					num5 = 16777215;
				}
				app.dia_sub_str_col_num = -1;
				this.sys_key_req(34, -this.screen_ofx, -this.screen_ofy, this.screen_width, 640 + this.screen_ofy * 2, 1, 2);
			}
			app.diaTim++;
		}
		this.setFont(0, 20);
		this.__setColor(app, num5);
		// array is indexed by dialogFlg - 1, so dialogFlg must be 1..4 when text is drawn.
		this.drawString_sub(app, text, num6, array[app.dialogFlg - 1] + num, num4);
		if (num2 != 16)
		{
			this.drawString_sub(app, app.diaSubStr, num6, array[app.dialogFlg - 1] + 28 + num, num4);
		}
		if (app.dia_sub_str_col_num == 0)
		{
			this.__setColor(app, 16766498);
		}
		else if (app.dia_sub_str_col_num != -1)
		{
			this.__setColor(app, 16777215);
		}
		for (int i = 0; i < 2; i++)
		{
			if (app.dia_sub_str[i].Length > 0)
			{
				this.drawString_sub(app, app.dia_sub_str[i], num6, array[app.dialogFlg - 1] + (i + 2) * 28 + num, num4);
			}
		}
		if (app.diaTtlStr.Length > 0)
		{
			// The title box is drawn last so it overlaps the top of the main window.
			this.window_draw(app, 180, 192, 600, 56, 32, 0, 100, 100);
			this.drawString_sub(app, app.diaTtlStr, 480, 204, 1);
		}
	}
	/// <summary>
	/// Builds a fresh new-game state. All flags and variables are cleared first, so every later
	/// write overrides a zero.
	/// </summary>
	private void game_data_init(gameSystem.GameLib app)
	{
		app.plyIdx = 0;
		for (int i = 0; i < 7000; i++)
		{
			app.scr_flg[i] = 0;
		}
		for (int i = 0; i < 6000; i++)
		{
			app.scr_hensu[i] = 0;
		}
		this.sint_set(app, app.scr_hensu, 469, 3000);
		this.wep_work_init(app);
		this.bcombo_data_init(app);
		for (int i = 0; i < 4; i++)
		{
			app.scr_hensu[899 + i] = this.ini_ply_data[i][0];
			app.scr_hensu[675 + i] = -1;
			app.scr_hensu[985 + i] = -1;
			app.scr_hensu[683 + i] = -1;
			app.scr_hensu[691 + i] = -1;
			app.scr_hensu[627 + i] = -1;
			app.scr_hensu[755 + i] = -1;
			app.scr_hensu[1025 + i * 4] = this.ini_ply_data[i][1];
			app.scr_hensu[1026 + i * 4] = this.ini_ply_data[i][2];
			app.scr_hensu[1027 + i * 4] = this.ini_ply_data[i][3];
			app.scr_hensu[1028 + i * 4] = -1;
			app.scr_hensu[699 + i] = 0;
			app.scr_hensu[1145 + i] = 0;
			app.scr_hensu[1153 + i] = 0;
			this.lvup_dat_set(app, i, 2);
			// Columns 4..9 are equipment, column 4 to slot 0, column 9 to slot 5 and columns 5..8
			// to slots 1..4. A negative value means nothing is equipped.
			if (this.ini_ply_data[i][4] >= 0)
			{
				this.item_soubi(app, 0, -1, i, (int)this.ini_ply_data[i][4], 0);
			}
			if (this.ini_ply_data[i][9] >= 0)
			{
				this.item_soubi(app, 5, -1, i, (int)this.ini_ply_data[i][9], 0);
			}
			if (this.ini_ply_data[i][5] >= 0)
			{
				this.item_soubi(app, 1, -1, i, (int)this.ini_ply_data[i][5], 0);
			}
			if (this.ini_ply_data[i][6] >= 0)
			{
				this.item_soubi(app, 2, -1, i, (int)this.ini_ply_data[i][6], 0);
			}
			if (this.ini_ply_data[i][7] >= 0)
			{
				this.item_soubi(app, 3, -1, i, (int)this.ini_ply_data[i][7], 0);
			}
			if (this.ini_ply_data[i][8] >= 0)
			{
				this.item_soubi(app, 4, -1, i, (int)this.ini_ply_data[i][8], 0);
			}
			for (int j = 10; j <= 18; j++)
			{
				if (this.ini_ply_data[i][j] >= 0)
				{
					// Columns 10..18 are skill ids stored as id + 1 in a 15-wide bit field per
					// character. Negative entries are skipped.
					this.sint_bit_set(app, app.scr_hensu, 763 + i * 15, 15, (int)(this.ini_ply_data[i][j] + 1), 1);
				}
			}
			this.bskill_master_chk(app, i, 2);
			// Taken after the level and equipment calls above.
			this.sint_set2(app, app.scr_hensu, 555 + i, 1276 + i, this.chr_para_get(app, i, 8));
			app.scr_hensu[571 + i] = (short)((int)app.scr_hensu[579 + i] + (int)app.scr_hensu[715 + i] + (int)app.scr_hensu[891 + i]);
			for (int j = 0; j < 4; j++)
			{
				app.scr_hensu[this.zoku_lv_idx[j] + i] = (short)this.ini_zoku_data[i][j];
				app.scr_hensu[587 + i + j * 8] = 0;
			}
			if (i < 4)
			{
				app.ply_name_tbl[i] = gameSystem.chr_name_tbl[i];
				this.name_data_set(app, app.ply_name_tbl[i], i);
			}
			app.scr_hensu[1174 + i] = 2;
			app.scr_hensu[937 + i] = 0;
			app.scr_hensu[945 + i] = 0;
			app.scr_hensu[929 + i] = 0;
			app.scr_hensu[1145 + i] = 0;
			app.scr_hensu[4286 + i] = 0;
		}
		// Entries 4..7 have no initial data and get only the empty defaults.
		for (int i = 4; i < 8; i++)
		{
			app.scr_hensu[675 + i] = -1;
			app.scr_hensu[985 + i] = -1;
			app.scr_hensu[683 + i] = -1;
			app.scr_hensu[691 + i] = -1;
			app.scr_hensu[627 + i] = -1;
			app.scr_hensu[755 + i] = -1;
			app.scr_hensu[937 + i] = 0;
			app.scr_hensu[945 + i] = 0;
			app.scr_hensu[929 + i] = 0;
			app.scr_hensu[1145 + i] = 0;
		}
		for (int i = 0; i < 8; i++)
		{
			app.scr_hensu[953 + i] = 100;
			app.scr_hensu[961 + i] = 30;
		}
		for (int i = 0; i < this.default_sinraido.Length; i++)
		{
			app.scr_hensu[19 + i] = (short)this.default_sinraido[i];
		}
		for (int i = 0; i < 4; i++)
		{
			app.scr_hensu[4282 + i] = -1;
		}
		// The fifth name entry reuses the fourth character's name.
		app.ply_name_tbl[4] = gameSystem.chr_name_tbl[3];
		this.name_data_set(app, app.ply_name_tbl[4], 4);
		app.scr_hensu[409] = 0;
		app.scr_hensu[410] = 3;
		app.scr_hensu[411] = 1;
		app.scr_hensu[408] = -1;
		app.scr_hensu[4235] = -1;
		app.scr_hensu[4236] = -1;
		app.scr_hensu[4237] = -1;
		app.scr_hensu[436] = 9999;
		app.scr_hensu[454] = 9999;
		app.scr_hensu[460] = 1;
		app.scr_flg[140] = 0;
		app.sys_save[25] = app.scr_flg[140];
		this.data_idx_save(app, app.sys_save, 0, 0, 452);
		app.scr_hensu[421] = 1;
		app.scr_hensu[1275] = app.scr_hensu[421];
		app.scr_hensu[1248] = 1;
		this.sint_bit_set(app, app.scr_hensu, 473, 3, 1, 1);
		for (int i = 0; i < 6; i++)
		{
			app.scr_hensu[430 + i] = -1;
			app.scr_hensu[1211 + i] = -1;
		}
		for (int i = 0; i < 40; i++)
		{
			app.scr_hensu[1396 + i] = 2;
			app.scr_hensu[1436 + i] = 50;
		}
		// All six entries are set to -1 above, and only the first is then filled.
		app.scr_hensu[430] = 0;
		app.scr_hensu[1211] = 0;
		app.encounter_init_flg = 1;
		app.scr_hensu[271] = 99;
		app.scr_hensu[420] = -1;
		app.scr_hensu[927] = -1;
		app.scr_hensu[554] = 0;
		app.scr_hensu[923] = 100;
		app.scr_hensu[1161] = 0;
		this.have_item_list_init(app);
		this.effect_work_init();
		app.scr_flg[60] = 1;
		app.scr_flg[101] = 0;
		app.keep_data_chk_start = 1;
		app.ship_chk_cancel = 0;
		app.gchr_talk_id = -1;
		if (app.sys_save[140] != 0 && this.get_have_item_num(app, 364, 0) == 0)
		{
			this.item_chk(app, 364, 1);
		}
		// Tickets granted earlier through CheckGatyaTicket carry into a new game as item 368.
		if (this.GetTicket(app) != 0)
		{
			this.item_dat_set2(app, 368, (int)this.GetTicket(app));
		}
		if (app.sys_save[193] != 0)
		{
			this.item_dat_set2(app, 387, (int)app.sys_save[193]);
		}
		this.rireki_trophy_housyuu_init(app);
		if (this.shared_data.crack_flg == 0)
		{
			app.scr_flg[29] = 0;
		}
		else
		{
			app.scr_flg[29] = 1;
		}
		app.scr_hensu[39] = 1;
		app.scr_flg[185] = 2;
		app.scr_flg[133] = 99;
		app.scr_flg[137] = 1;
		app.scr_flg[177] = 1;
		this.shop_random_wep_reset(app);
		app.quest_clear_num = 0;
		app.quest_clear_num2 = 0;
	}
	/// <summary>
	/// Fills sav_tmp_dat with per-slot summaries for the file list. An unreadable slot is marked
	/// empty in field 0 with defaults in fields 1, 105 and 121.
	/// </summary>
	private void save_item_make(gameSystem.GameLib app)
	{
		int[] array2 = new int[] { 0, 4 };
		sbyte[] array3 = new sbyte[7000];
		short[] array4 = new short[6000];
		for (int i = 0; i < 10; i++)
		{
			int num;
			if (i < 3)
			{
				app.menu_one_page_data[i] = string.Format("File {0}", this.get_str_large_num(app, i + 1, 1));
				// Slots 0..2 map to file 0..2 and slots 3..9 to file 4..10. Load index is file +
				// 1, so slot 3 reads index 5 and index 4 is never read here.
				num = array2[0] + i;
			}
			else
			{
				app.menu_one_page_data[i] = string.Format("File {0}", this.get_str_large_num(app, i + 1, 1));
				num = array2[1] + (i - 3);
			}
			// Each save is 7000 flag bytes followed by 6000 shorts, 7000 + 6000 * 2 = 19000 bytes.
			if (this.data_idx_load(app, app.any_buff, 1 + num, 19000) > 0)
			{
				gameSystem.data_move_byte2byte(array3, app.any_buff, 0, 0, 7000);
				gameSystem.data_move_byte2short(array4, app.any_buff, 0, 7000, 6000);
				// Bit 0 marks the slot as used, and bits 1..2 take the low two bits of word 371.
				// For example, 3 gives 1 | 6 = 7.
				app.sav_tmp_dat[i][0] = (short)((int)(1 | array4[371] << 1 & 6));
				app.sav_tmp_dat[i][1] = (sbyte)array4[421];
				app.sav_tmp_dat[i][105] = (sbyte)array4[407];
				app.sav_tmp_dat[i][2] = array4[445];
				// Packs quotient and remainder by 60 into the high and low byte. For example, 3725
				// gives 62 << 8 | 5 = 15877.
				app.sav_tmp_dat[i][3] = (short)((int)array4[446] / 60 << 8 | (int)array4[446] % 60);
				app.sav_tmp_dat[i][4] = array4[926];
				app.sav_tmp_dat[i][5] = 0;
				app.sav_tmp_dat[i][6] = array4[469];
				app.sav_tmp_dat[i][7] = array4[470];
				app.sav_tmp_dat[i][125] = array4[416];
				app.sav_tmp_dat[i][126] = array4[417];
				app.sav_tmp_dat[i][122] = array4[409];
				app.sav_tmp_dat[i][123] = array4[410];
				app.sav_tmp_dat[i][124] = array4[411];
				app.sav_tmp_dat[i][121] = array3[140];
				for (int j = 0; j < 6; j++)
				{
					app.sav_tmp_dat[i][8 + j] = array4[430 + j];
					int num2 = app.sav_tmp_dat[i][113 + j] = array4[1211 + j];
					if (num2 >= 0)
					{
						app.sav_tmp_dat[i][16 + j] = array4[899 + num2];
						this.sint_set2(app, app.sav_tmp_dat[i], 24 + j, 89 + j, this.sint_get2(app, array4, 555 + num2, 1276 + num2));
						app.sav_tmp_dat[i][32 + j] = array4[571 + num2];
						app.sav_tmp_dat[i][40 + j] = array4[1201 + num2];
						this.sint_set2(app, app.sav_tmp_dat[i], 48 + j, 97 + j, (int)(this.sint_get2(app, array4, 563 + num2, 1284 + num2) + (int)this.sint_get2(app, array4, 707 + num2, 1292 + num2) + this.sint_get2(app, array4, 883 + num2, 1300 + num2)));
						app.sav_tmp_dat[i][56 + j] = (short)((int)array4[579 + num2] + (int)array4[715 + num2] + (int)array4[891 + num2]);
					}
					app.sav_tmp_dat[i][64 + j] = array4[19 + num2];
				}
				for (int j = 0; j < 8; j++)
				{
					// Each of the 8 names is a length byte at a 20-byte stride, followed by that
					// many UTF-8 bytes.
					byte[] array5 = new byte[(int)array3[1272 + j * 20]];
					for (int k = 0; k < array5.Length; k++)
					{
						array5[k] = (byte)array3[1272 + j * 20 + 1 + k];
					}
					app.sav_tmp_dat_name[i][j] = Encoding.UTF8.GetString(array5);
				}
			}
			else
			{
				app.sav_tmp_dat[i][0] = 0;
				app.sav_tmp_dat[i][1] = 28;
				app.sav_tmp_dat[i][105] = 0;
				app.sav_tmp_dat[i][121] = 1;
			}
		}
	}
}
