/*
 * Draws the name-entry and birthday screens for the character index in c.showChr, and wires them
 * into the game's control and menu loops. ConsoleTextInput_Draw picks a layout from c.step: step 0
 * is character selection, steps 2 and 5 are the birthday screen, and any other step is the
 * on-screen keyboard, with a confirmation dialog drawn on top at steps 3, 4 and 6. The
 * name_input_* and menu_name_input_* pairs share one consoleTextInput instance. Their init loads
 * the character's bust image and calls ConsoleTextInput_Init, and their ctrl runs
 * ConsoleTextInput_Ctrl until ret becomes nonzero, then frees the image. birthday_set stores month
 * and day once, and fast_shougou_set turns them into a title index.
 */
using System;
using UnityEngine;

public partial class gameSystem {
	/// <summary>
	/// One instance serves both the plain and the menu entry paths, so its state persists between
	/// their init, ctrl and draw calls.
	/// </summary>
	private gameSystem.ConsoleTextInput consoleTextInput = new gameSystem.ConsoleTextInput();
















	/// <summary>
	/// Switches the font while drawing and saves font_size on entry so the last line can restore
	/// it; later drawing keeps its own font size.
	/// </summary>
	private void ConsoleTextInput_Draw(gameSystem.GameLib app, gameSystem.ConsoleTextInput c, int input_mode)
	{
		int winMode = 0;
		int baseY = 182;
		int strFlag = 0;
		int winCol = 0;
		int disabled = 0;
		int btnH = 68;
		int btnW = 112;
		int prevFontSize = this.font_size;
		this.ConsoleTextInput_DrawBack(app, c);
		if (c.step == 0)
		{
			this.ConsoleTextInput_DrawSelChr(app, c);
		}
		else if (c.step == 2 || c.step == 5)
		{
			this.ConsoleTextInput_DrawBirth(app, c);
		}
		else
		{
			// Stays 1 while buttons register touch areas, and goes back to 0 once the name row has
			// been drawn.
			app.sys_key_req_hosei_flg = 1;
			setFont(0, KEY_DIR_18);
			setHutiColor(app, 0);
			int leftX = 24;
			int gridX = 164;
			if (c.kanjiMode == 0)
			{
				// btnIdx starts at the table offset itemIdxSta and advances only in the middle
				// columns, so each row takes three labels. With itemIdxSta 0, row 0 shows labels
				// 0..2 and row 1 shows labels 3..5.
				int btnIdx = c.itemIdxSta;
				for (int i = 0; i < 5; i++)
				{
					for (int j = 0; j < 5; j++)
					{
						winMode = 2048;
						winCol = 1;
						strFlag = 0;
						disabled = 0;
						// The cursor index counts every cell of the 5x5 grid, side columns
						// included (row i, column j gives i*5+j). The highlight appears only
						// before step 3 and only while sys_save[KEY_DIR_17] is nonzero.
						if (c.itemIdx == i * 5 + j && c.step < 3 && app.sys_save[KEY_DIR_17] != 0)
						{
							// The 1048576 bit marks the selected button. Later tests of this bit
							// choose the highlighted text color and strFlag 8.
							winMode |= 1048576;
							winCol = 1;
							strFlag = 8;
						}
						// Columns 0 and 4 hold 120-wide side buttons: the left one at leftX takes
						// labels from name_input_str_tbl, the right one at leftX+512 from
						// name_input_str2_tbl.
						if (j == 0 || j == 4)
						{
							if (j == 0)
							{
								if (i < this.name_input_str_tbl.Length)
								{
									if (disabled == 0)
									{
										this.ConsoleTextInput_DrawBtnWin(app, c, leftX, baseY + i * 84, 120, 68, winMode, winCol, 100);
									}
									else
									{
										this.ConsoleTextInput_DrawBtnWin(app, c, leftX, baseY + i * 84, 120, 68, 2048, 1, 100);
									}
									if (c.step == 1)
									{
										// Touch ids are the cell index plus 14, so row 2, column 0
										// registers id 24.
										this.sys_key_req(14 + i * 5 + j, leftX, baseY + i * 84, 120, 68, 1, 2);
									}
									this.__setColor(app, 16777215);
									strFlag = 0;
									if ((winMode & 1048576) != 0)
									{
										this.__setColor(app, 16776960);
										strFlag = 8;
									}
									if (gameSystem.japan)
									{
										// The table entry "ret" is shown as a delete label in the
										// language chosen by gameSystem.japan; every other entry
										// is drawn as stored.
										if (this.name_input_str_tbl[i] == "ret")
										{
											this.ConsoleTextInput_DrawBtnStr(app, c, "削除", leftX + 60, 198 + i * 84, 1 | strFlag);
										}
										else
										{
											this.ConsoleTextInput_DrawBtnStr(app, c, this.name_input_str_tbl[i], leftX + 60, 198 + i * 84, 1 | strFlag);
										}
									}
									else if (this.name_input_str_tbl[i] == "ret")
									{
										this.ConsoleTextInput_DrawBtnStr(app, c, "Delete", leftX + 60, 198 + i * 84, 1 | strFlag);
									}
									else
									{
										this.ConsoleTextInput_DrawBtnStr(app, c, this.name_input_str_tbl[i], leftX + 60, 198 + i * 84, 1 | strFlag);
									}
								}
							}
							else if (i < this.name_input_str2_tbl.Length && (gameSystem.japan || i == 3))
							{
								if (disabled == 0)
								{
									this.ConsoleTextInput_DrawBtnWin(app, c, leftX + 512, baseY + i * 84, 120, 68, winMode, winCol, 100);
								}
								else
								{
									this.ConsoleTextInput_DrawBtnWin(app, c, leftX + 512, baseY + i * 84, 120, 68, 2048, 1, 100);
								}
								if (c.step == 1)
								{
									this.sys_key_req(14 + i * 5 + j, leftX + 512, baseY + i * 84, 120, 68, 1, 2);
								}
								this.__setColor(app, 16777215);
								strFlag = 0;
								if ((winMode & 1048576) != 0)
								{
									this.__setColor(app, 16776960);
									strFlag = 8;
								}
								// While c.inputEndChk is 0, the row-3 right button is drawn in a
								// different color and its highlight flag is dropped.
								if (i == 3 && c.inputEndChk == 0)
								{
									this.__setColor(app, 9737364);
									strFlag = 0;
								}
								this.ConsoleTextInput_DrawBtnStr(app, c, this.name_input_str2_tbl[i], leftX + 512 + 60, 198 + i * 84, 1 | strFlag);
							}
						}
						else
						{
							// Middle buttons sit at gridX + (j-1)*120, so j=1 is at x 164 and j=3
							// at x 404. Each is 112 wide, which leaves an 8-pixel gap.
							if (disabled == 0)
							{
								this.ConsoleTextInput_DrawBtnWin(app, c, gridX + (j - 1) * 120, baseY + i * 84, btnW, btnH, winMode, winCol, 100);
							}
							else
							{
								this.ConsoleTextInput_DrawBtnWin(app, c, gridX + (j - 1) * 120, baseY + i * 84, btnW, btnH, 2048, 1, 100);
							}
							if (c.step == 1)
							{
								this.sys_key_req(14 + i * 5 + j, gridX + (j - 1) * 120, baseY + i * 84, btnW, btnH, 1, 2);
							}
							int mode = c.inputMode;
							// Outside kanji mode, input mode 5 takes its labels from table 3.
							if (c.inputMode == 5 && c.kanjiMode == 0)
							{
								mode = 3;
							}
							// When btnIdx runs past the table, the button is drawn without a
							// label, but btnIdx still advances.
							if (btnIdx < this.name_input_btn_str_tbl[mode].Length)
							{
								this.__setColor(app, 16777215);
								strFlag = 0;
								if ((winMode & 1048576) != 0)
								{
									this.__setColor(app, 16776960);
									strFlag = 8;
								}
								this.ConsoleTextInput_DrawBtnStr(app, c, this.name_input_btn_str_tbl[mode][btnIdx], gridX + 56 + (j - 1) * 120, 198 + i * 84, 1 | strFlag);
							}
							btnIdx++;
						}
					}
				}
			}
			else
			{
				// In kanji mode the side buttons are drawn first without selection or touch areas:
				// the left column for rows 0..2 and the right column for row 0. The full-screen
				// fill then goes over them, and the selectable buttons are drawn afterwards.
				for (int i = 0; i < 5; i++)
				{
					for (int j = 0; j < 2; j++)
					{
						if (j == 0 && i < 3)
						{
							this.ConsoleTextInput_DrawBtnWin(app, c, leftX, baseY + i * 84, 120, 68, 2048, 1, 100);
							if (i < this.name_input_str_tbl.Length)
							{
								this.__setColor(app, 16777215);
								strFlag = 0;
								if (gameSystem.japan)
								{
									if (this.name_input_str_tbl[i] == "ret")
									{
										this.ConsoleTextInput_DrawBtnStr(app, c, "削除", leftX + 60, 198 + i * 84, strFlag);
									}
									else
									{
										this.ConsoleTextInput_DrawBtnStr(app, c, this.name_input_str_tbl[i], leftX + 60, 198 + i * 84, 1 | strFlag);
									}
								}
								else if (this.name_input_str_tbl[i] == "ret")
								{
									this.ConsoleTextInput_DrawBtnStr(app, c, "Delete", leftX + 60, 198 + i * 84, strFlag);
								}
								else
								{
									this.ConsoleTextInput_DrawBtnStr(app, c, this.name_input_str_tbl[i], leftX + 60, 198 + i * 84, 1 | strFlag);
								}
							}
						}
						else if (i == 0)
						{
							this.ConsoleTextInput_DrawBtnWin(app, c, leftX + 512, baseY + i * 84, 120, 68, 2048, 1, 100);
							if (i < this.name_input_str2_tbl.Length)
							{
								this.__setColor(app, 16777215);
								strFlag = 0;
								this.ConsoleTextInput_DrawBtnStr(app, c, this.name_input_str2_tbl[i], leftX + 512 + 60, 198 + i * 84, 1 | strFlag);
							}
						}
					}
				}
				// Covers the whole screen, starting at -screen_ofx. Only the buttons drawn after
				// this call appear above it.
				fillRectRGB(-this.screen_ofx, 0, this.screen_width, this.screen_height, -1728053248, 0, 1);
				// Four group buttons come from name_input_str3_tbl. Buttons 0..2 go in the right
				// column, rows 1..3, and button 3 goes in the left column, row 3. They register
				// ids 14..17, and the highlight follows kanjiColNum while kanjiRowNum is nonzero.
				for (int l = 0; l < 4; l++)
				{
					winMode = 2048;
					winCol = 1;
					strFlag = 0;
					disabled = 0;
					if (c.kanjiColNum == l && c.kanjiRowNum != 0 && app.sys_save[KEY_DIR_17] != 0)
					{
						winCol = 1;
						winMode |= 1048576;
						strFlag = 8;
					}
					int row;
					int btnX;
					if (l < 3)
					{
						row = l + 1;
						btnX = leftX + 512;
					}
					else
					{
						row = 3;
						btnX = leftX;
					}
					if (disabled == 0)
					{
						this.ConsoleTextInput_DrawBtnWin(app, c, btnX, baseY + row * 84, 120, 68, winMode, winCol, 100);
					}
					else
					{
						this.ConsoleTextInput_DrawBtnWin(app, c, btnX, baseY + row * 84, 120, 68, 2048, 1, 100);
					}
					this.__setColor(app, 16777215);
					strFlag = 0;
					if ((winMode & 1048576) != 0)
					{
						this.__setColor(app, 16776960);
						strFlag = 8;
					}
					this.ConsoleTextInput_DrawBtnStr(app, c, this.name_input_str3_tbl[l], btnX + 60, 198 + row * 84, 1 | strFlag);
					if (c.step == 1)
					{
						this.sys_key_req(14 + l, btnX, baseY + row * 84, 120, 68, 1, 2);
					}
				}
				// The kanji grid is 5x3 and starts at kanjiPageNum in table inputMode +
				// kanjiGrpNum. Cell ids are 18 + i*3 + j, so row 1, column 2 is id 23. The
				// highlight shows only while kanjiRowNum is 0.
				int kanjiIdx = c.kanjiPageNum;
				for (int i = 0; i < 5; i++)
				{
					for (int j = 0; j < 3; j++)
					{
						winMode = 2048;
						winCol = 1;
						strFlag = 0;
						disabled = 0;
						if (c.itemIdx == i * 3 + j && c.step < 3 && c.kanjiRowNum == 0 && app.sys_save[KEY_DIR_17] != 0)
						{
							winMode |= 1048576;
							winCol = 1;
							strFlag = 8;
						}
						if (disabled == 0)
						{
							this.ConsoleTextInput_DrawBtnWin(app, c, gridX + j * 120, baseY + i * 84, btnW, btnH, winMode, winCol, 100);
						}
						else
						{
							this.ConsoleTextInput_DrawBtnWin(app, c, gridX + j * 120, baseY + i * 84, btnW, btnH, 2048, 1, 100);
						}
						if (c.step == 1)
						{
							this.sys_key_req(18 + i * 3 + j, gridX + j * 120, baseY + i * 84, btnW, btnH, 1, 2);
						}
						if (kanjiIdx < this.name_input_btn_str_tbl[c.inputMode + c.kanjiGrpNum].Length)
						{
							this.__setColor(app, 16777215);
							if ((winMode & 1048576) != 0)
							{
								this.__setColor(app, 16776960);
							}
							this.ConsoleTextInput_DrawBtnStr(app, c, this.name_input_btn_str_tbl[c.inputMode + c.kanjiGrpNum][kanjiIdx], gridX + 56 + j * 120, 198 + i * 84, 1 | strFlag);
						}
						kanjiIdx++;
					}
				}
			}
			this.ConsoleTextInput_DrawInputWin(app, c);
			setFont(0, KEY_DIR_6);
			this.__setColor(app, 16777215);
			setShadowColor(app, 0);
			if (gameSystem.japan)
			{
				this.drawString_sub(app, "名前を決めてください", 340, 56, 9);
			}
			else
			{
				this.drawString_sub(app, "Please enter a name.", 340, 56, 9);
			}
			// Centers the name row on x 340 by shifting its start left by KEY_DIR_6*mojiMax/4.
			int nameX = 340 - KEY_DIR_6 * c.mojiMax / 4;
			for (int l = 0; l < c.mojiMax; l++)
			{
				this.__setColor(app, 16777215);
				// The cursor block blinks on sysTim/10, giving 10 ticks shown and 10 hidden. A
				// character under the visible block is then drawn in another color.
				if (c.inputIdx == l && app.sysTim / 10 % 2 == 0)
				{
					this.drawString_sub(app, "■", nameX, 104, 8);
					this.__setColor(app, 0);
				}
				// Slots holding -1 are empty and don't move nameX. Codes of 67 or more fill two
				// slots, so the following slot is skipped: a code 70 in slot 2 means slot 3 is
				// never read.
				if (c.inputName[l] != -1)
				{
					string text = this.name_str_tbl[(int)c.inputName[l]].ToString();
					this.drawString_sub(app, text, nameX, 104, 8);
					if (c.inputName[l] >= 67)
					{
						l++;
					}
					// Each character advances the pen by its own rendered width, not by a fixed
					// slot width.
					nameX += this.get_str_width(text);
				}
			}
			app.sys_key_req_hosei_flg = 0;
			// Cleared on every keyboard frame.
			c.inputOnFlg = 0;
			// The confirmation dialogs of steps 3, 4 and 6 are drawn over the finished keyboard.
			if (c.step == 3 || c.step == 4 || c.step == 6)
			{
				setFont(0, KEY_DIR_6);
				this.ConsoleTextInput_DrawDialog(app, c);
			}
		}
		setFont(0, prevFontSize);
	}

	/// <summary>
	/// The background mesh is always drawn; the bust image is added only after step 0. The bust is
	/// aligned to x 960 and y 640 by subtracting its pattern size, then shifted right by 130 plus a
	/// per-character offset (30 extra for showChr 2).
	/// </summary>
	private void ConsoleTextInput_DrawBack(gameSystem.GameLib app, gameSystem.ConsoleTextInput c)
	{
		this.back_mesh_draw(app);
		if (c.step != 0)
		{
			int[] chrOfsTbl = new int[]
			{
				0,
				0,
				30,
				0
			};
			int ofsX = 130;
			this.menu_bup_draw(app, 960 - this.get_ptn_width(app, this.stat_bup_start_tbl[(int)c.showChr]) + chrOfsTbl[(int)c.showChr] + ofsX, 640 - this.get_ptn_height(app, this.stat_bup_start_tbl[(int)c.showChr]), (int)c.showChr, 0, 0, 100);
		}
	}

	/// <summary>
	/// The small animated figure takes its frame from sysTim % KEY_DIR_26. The half-scale flag is
	/// saved and restored so other character drawing keeps its own scale.
	/// </summary>
	private void ConsoleTextInput_DrawInputWin(gameSystem.GameLib app, gameSystem.ConsoleTextInput c)
	{
		this.window_draw(app, 120, 40, 440, 108, 32, 0, 100, 100);
		int pat = this.chr_pat_get(app, 2 + (int)c.showChr, 3, app.sysTim % KEY_DIR_26);
		sbyte prevScaleFlg = this.chr_draw_scale_half_flg;
		this.chr_draw_scale_half_flg = 1;
		this.gchr_draw_chr(app, 0, 150, 86, (short)pat, 100, 100, 0, 0);
		this.chr_draw_scale_half_flg = prevScaleFlg;
	}

	private void ConsoleTextInput_DrawBtnWin(gameSystem.GameLib app, gameSystem.ConsoleTextInput c, int x, int y, int w, int h, int mode, int col, int rgb_alpha)
	{
		this.window_draw(app, x, y, w, h, mode, col, rgb_alpha, 100);
	}

	private void ConsoleTextInput_DrawBtnStr(gameSystem.GameLib app, gameSystem.ConsoleTextInput c, string str, int x, int y, int type)
	{
		this.drawString_sub(app, str, x, y, type);
	}

	/// <summary>
	/// Shows the selection window with c.playerMax choices, with the cursor on c.selNum.
	/// </summary>
	private void ConsoleTextInput_DrawSelChr(gameSystem.GameLib app, gameSystem.ConsoleTextInput c)
	{
		this.back_mesh_draw(app);
		this.party_stat_draw(app, -1, -1, 0, 0, 0, 0, 0);
		this.sel_window_draw(app, 5, 220, this.menu_sel_str_tbl[30], this.menu_sel_ans_str_tbl[30], (int)c.playerMax, c.selNum, 14, 0, 16777215);
	}

	/// <summary>
	/// Rebuilds the name using the same two-slot skip as the keyboard. birthItemIdx 0 and 2 are
	/// month up and down, 1 and 3 are day up and down, and 4 and 5 are the bottom buttons.
	/// useBirthOnly hides button 4 and moves button 5 to the middle.
	/// </summary>
	private void ConsoleTextInput_DrawBirth(gameSystem.GameLib app, gameSystem.ConsoleTextInput c)
	{
		int prevFontSize = font_size;
		this.window_draw(app, 120, 160, 440, 260, 32, 0, 100, 100);
		setFont(0, KEY_DIR_6);
		this.__setColor(app, 16777215);
		setShadowColor(app, 0);
		if (gameSystem.japan)
		{
			this.drawString_sub(app, "誕生日を決めてください", 340, 176, 9);
		}
		else
		{
			this.drawString_sub(app, "Please enter a birthday.", 340, 176, 9);
		}
		string text = "";
		for (int i = 0; i < c.mojiMax; i++)
		{
			if (c.inputName[i] != -1)
			{
				text += this.name_str_tbl[(int)c.inputName[i]].ToString();
				if (c.inputName[i] >= 67)
				{
					i++;
				}
			}
		}
		this.drawString_sub(app, text, 340, 224, 9);
		int pat = this.chr_pat_get(app, 2 + (int)c.showChr, 3, app.sysTim % KEY_DIR_26);
		sbyte prevScaleFlg = this.chr_draw_scale_half_flg;
		this.chr_draw_scale_half_flg = 1;
		this.gchr_draw_chr(app, 0, 150, 206, (short)pat, 100, 100, 0, 0);
		this.chr_draw_scale_half_flg = prevScaleFlg;
		int winX = 255;
		int winY = 300;
		int winW = 58;
		int winH = 50;
		this.__setColor(app, 16777215);
		if (c.birthItemIdx == 0 || c.birthItemIdx == 2)
		{
			this.__setColor(app, 16776960);
		}
		if (c.month == 0)
		{
			text = (gameSystem.japan ? "月" : "mm");
		}
		else
		{
			// Month 0 shows a placeholder. English months index month_en by month-1, so month 1
			// reads entry 0.
			text = (gameSystem.japan ? c.month.ToString() : (gameSystem.month_en[(int)(c.month - 1)] ?? ""));
		}
		this.window_draw(app, winX, winY, winW, winH, 256, 0, 100, 100);
		// Lowers the text by half of font_size from the window's vertical center.
		this.drawString_sub(app, text, winX + winW / 2, winY + winH / 2 - this.font_size / 2, 1);
		this.birth_arrow_draw(app, 0, winX + 6, winY - 50, c.birthItemIdx == 0);
		this.birth_arrow_draw(app, 1, winX + 6, winY + 54, c.birthItemIdx == 2);
		winX = 367;
		winY = 300;
		winW = 58;
		winH = 50;
		this.__setColor(app, 16777215);
		if (c.birthItemIdx == 1 || c.birthItemIdx == 3)
		{
			this.__setColor(app, 16776960);
		}
		if (c.day == 0)
		{
			text = (gameSystem.japan ? "日" : "dd");
		}
		else
		{
			text = c.day.ToString();
		}
		this.window_draw(app, winX, winY, winW, winH, 256, 0, 100, 100);
		this.drawString_sub(app, text, winX + winW / 2, winY + winH / 2 - this.font_size / 2, 1);
		this.birth_arrow_draw(app, 0, winX + 6, winY - 50, c.birthItemIdx == 1);
		this.birth_arrow_draw(app, 1, winX + 6, winY + 54, c.birthItemIdx == 3);
		if (!c.useBirthOnly)
		{
			winX = 120;
			winY = 460;
			winW = 170;
			winH = 50;
			int btnMode = 512;
			this.__setColor(app, 16777215);
			if (c.birthItemIdx == 4)
			{
				btnMode |= 1048576;
				this.__setColor(app, 16776960);
				setHutiColor(app, 0);
			}
			this.draw_win_cur_area(app, winX, winY, winW, winH, btnMode, 0, 100, 0);
			this.drawString_sub(app, GTEXT.TEXT.no4680, winX + winW / 2, winY + winH / 2 - this.font_size / 2, 1);
		}
		// With useBirthOnly the button starts at x 255, otherwise at x 390.
		winX = 120 + (c.useBirthOnly ? 135 : 270);
		winY = 460;
		winW = 170;
		winH = 50;
		int btnMode2 = 512;
		this.__setColor(app, 16777215);
		if (c.birthItemIdx == 5)
		{
			btnMode2 |= 1048576;
			this.__setColor(app, 16776960);
			setHutiColor(app, 0);
		}
		this.draw_win_cur_area(app, winX, winY, winW, winH, btnMode2, 0, 100, 0);
		this.drawString_sub(app, GTEXT.TEXT.no4695, winX + winW / 2, winY + winH / 2 - this.font_size / 2, 1);
		if (c.step == 5)
		{
			setFont(0, KEY_DIR_6);
			this.ConsoleTextInput_DrawDialog(app, c);
		}
		setFont(0, prevFontSize);
	}

	/// <summary>
	/// Clears to the mesh, then draws the dialog for the current step. Steps 3 and 4 use selection
	/// tables 31 and 32 with two answers. Step 5 shows a different prompt for showChr 0 while month
	/// or day is still 0. Step 6 shows a single message.
	/// </summary>
	private void ConsoleTextInput_DrawDialog(gameSystem.GameLib app, gameSystem.ConsoleTextInput c)
	{
		this.back_mesh_draw(app);
		if (c.step == 3)
		{
			this.sel_window_draw(app, 5, 220, this.menu_sel_str_tbl[31], this.menu_sel_ans_str_tbl[31], 2, c.selAsk, 14, 0, 16777215);
			return;
		}
		if (c.step == 4)
		{
			this.sel_window_draw(app, 5, 220, this.menu_sel_str_tbl[32], this.menu_sel_ans_str_tbl[32], 2, c.selAsk, 14, 0, 16777215);
			return;
		}
		if (c.step == 5)
		{
			if (c.showChr == 0)
			{
				if (c.month == 0 || c.day == 0)
				{
					string[] askStra = new string[]
					{
						GTEXT.TEXT.no492,
						GTEXT.TEXT.no493
					};
					this.sel_window_draw(app, 5, 220, askStra, this.menu_sel_ans_str_tbl[31], 2, c.selAsk, 14, 0, 16777215);
					return;
				}
			}
			string[] stra = new string[]
			{
				GTEXT.TEXT.no494,
				GTEXT.TEXT.no495
			};
			this.sel_window_draw(app, 5, 220, stra, this.menu_sel_ans_str_tbl[31], 2, c.selAsk, 14, 0, 16777215);
			return;
		}
		if (c.step == 6)
		{
			this.dialog_style_msg_draw(app, GTEXT.TEXT.no505, 0);
		}
	}
	/// <summary>
	/// Character indices 0..3 are first remapped through btl_narabi_idx_get; -1 and values of 4 or
	/// more pass through unchanged. name_bup_init loads no image for values outside 0..3.
	/// </summary>
	private void name_input_init(gameSystem.GameLib app, int chr)
	{
		if (chr != -1 && chr < 4)
		{
			chr = this.btl_narabi_idx_get(app, chr);
		}
		this.menu_stat_img_set_flg = 1;
		this.name_bup_init(app, chr);
		app.sftKeyChg = 3;
		this.ConsoleTextInput_Init(app, this.consoleTextInput, chr, 10);
	}

	/// <summary>
	/// Mode 0 sets the 65536 bit of cptDrw. When input finishes and that bit is still set,
	/// scr_hensu 437 and 438 are written and the XOR clears the bit, because it was just tested as
	/// set.
	/// </summary>
	private void name_input_ctrl(gameSystem.GameLib app, int input_mode)
	{
		if (input_mode == 0)
		{
			app.cptDrw |= 65536;
		}
		this.ConsoleTextInput_Ctrl(app, this.consoleTextInput, input_mode);
		if (this.consoleTextInput.ret != 0)
		{
			this.name_bup_free(app);
			if ((app.cptDrw & 65536) != 0)
			{
				app.scr_hensu[437] = 1;
				app.scr_hensu[438] = 0;
				app.not_flip_cnt = 1;
				app.sftKeyChg = 0;
				app.cptDrw ^= 65536;
			}
		}
	}

	private void name_input_draw(gameSystem.GameLib app, int input_mode)
	{
		this.ConsoleTextInput_Draw(app, this.consoleTextInput, input_mode);
	}

	/// <summary>
	/// Unlike name_input_init, uses chr without remapping it and registers ctrl, draw and return
	/// handlers with add_menu.
	/// </summary>
	private void menu_name_input_init(gameSystem.GameLib app, int chr)
	{
		this.menu_stat_img_set_flg = 1;
		this.name_bup_init(app, chr);
		app.sftKeyChg = 3;
		this.ConsoleTextInput_Init(app, this.consoleTextInput, chr, 10);
		this.add_menu(new gameSystem.Delegate(this.menu_name_input_ctrl), new gameSystem.Delegate(this.menu_name_input_draw), new gameSystem.Delegate(this.menu_name_input_ret));
	}

	/// <summary>
	/// Once ret is nonzero, frees the bust image and closes the menu through menu_name_input_ret.
	/// </summary>
	private void menu_name_input_ctrl(gameSystem.GameLib app)
	{
		this.ConsoleTextInput_Ctrl(app, this.consoleTextInput, 0);
		if (this.consoleTextInput.ret != 0)
		{
			this.name_bup_free(app);
			this.menu_name_input_ret(app);
		}
	}

	private void menu_name_input_draw(gameSystem.GameLib app)
	{
		this.ConsoleTextInput_Draw(app, this.consoleTextInput, 0);
	}

	private void menu_name_input_ret(gameSystem.GameLib app)
	{
		app.sftKeyChg = 3;
		app.sftKeyChg2 = 0;
		app.not_flip_cnt = 1;
		this.kill_menu();
	}

	/// <summary>
	/// Each of chr 0..3 loads into image slot 4 with its own pattern table and start number.
	/// bup_read_idx records which one was loaded; name_bup_free deletes slot 4 and resets it to -1.
	/// </summary>
	private void name_bup_init(gameSystem.GameLib app, int chr)
	{
		app.bup_read_img_idx = 0;
		switch (chr)
		{
		case 0:
			this.image_ptn_set_name_png(app, "set1", 4, this.bup00_ptn, 775, 0, 120);
			app.bup_read_idx = 0;
			break;
		case 1:
			this.image_ptn_set_name_png(app, "set1", 4, this.bup01_ptn, 829, 1, 120);
			app.bup_read_idx = 1;
			break;
		case 2:
			this.image_ptn_set_name_png(app, "set1", 4, this.bup02_ptn, 883, 2, 120);
			app.bup_read_idx = 2;
			break;
		case 3:
			this.image_ptn_set_name_png(app, "set1", 4, this.bup03_ptn, 937, 3, 120);
			app.bup_read_idx = 3;
			break;
		}
	}

	private void name_bup_free(gameSystem.GameLib app)
	{
		app.not_flip_cnt = 1;
		this.image_delete(app, 4);
		app.bup_read_idx = -1;
	}

	/// <summary>
	/// scr_hensu[3505] makes this a one-time write: later calls change nothing. Flag 77 is set only
	/// when both month and day are nonzero, and the title is then recomputed.
	/// </summary>
	private void birthday_set(gameSystem.GameLib app, int month, int day)
	{
		if (app.scr_hensu[3505] == 0)
		{
			app.scr_hensu[3503] = (short)month;
			app.scr_hensu[3504] = (short)day;
			app.scr_hensu[3505] = 1;
			if (app.scr_hensu[3503] != 0 && app.scr_hensu[3504] != 0)
			{
				app.scr_flg[77] = 1;
			}
			this.fast_shougou_set(app);
		}
	}

	/// <summary>
	/// dir 1 draws the arrow rotated 180 with sprite_hanten_flg set. The flag is cleared right
	/// after so later sprites are unaffected. An active arrow gets a 46x46 frame window around it.
	/// </summary>
	private void birth_arrow_draw(gameSystem.GameLib app, int dir, int x, int y, bool active)
	{
		int imgIdx = 143;
		int ptnIdx = imgIdx * 4;
		int rotate = 0;

		if (dir == 1)
		{
			rotate = 180;
			this.shared_data.sprite_hanten_flg = 1;
		}
		SprReqSub(this.shared_data.all_img[(int)app.all_idx[imgIdx]], x + 11, y + 12, app.all_ptn[ptnIdx], app.all_ptn[ptnIdx + 1], app.all_ptn[ptnIdx + 2], app.all_ptn[ptnIdx + 3], 0, 0, 100, 100, rotate, -1, 0, 100, 100);
		this.shared_data.sprite_hanten_flg = 0;
		if (active)
		{
			this.window_draw(app, x, y, 46, 46, 4194304, 0, 100, 100);
		}
	}

	/// <summary>
	/// With flag 77 set, (month, day) pairs in special_shougou_tbl are searched, and a match at
	/// position i gives 299 + i/2. Otherwise, if scr_hensu[627] is still -1, the date digits are
	/// summed and reduced twice. For 12/29, 1+2+2+9 gives 14, then 5, then 5, which yields 294.
	/// Without the flag the index is 311.
	/// </summary>
	private void fast_shougou_set(gameSystem.GameLib app)
	{
		if (app.scr_flg[77] != 0)
		{
			int work = this.special_shougou_tbl.Length;
			for (int i = 0; i < work; i += 2)
			{
				if ((int)this.special_shougou_tbl[i] == app.scr_hensu[3503] && (int)this.special_shougou_tbl[i + 1] == app.scr_hensu[3504])
				{
					app.scr_hensu[627] = (short)(299 + i / 2);
					break;
				}
			}
			// Runs only when the index is still -1, so a value set earlier and not matched above
			// is kept.
			if (app.scr_hensu[627] == -1)
			{
				work = app.scr_hensu[3503] / 10 + app.scr_hensu[3503] % 10 + app.scr_hensu[3504] / 10 + app.scr_hensu[3504] % 10;
				work = work / 10 + work % 10;
				work = work / 10 + work % 10;
				app.scr_hensu[627] = (short)(290 + work - 1);
			}
		}
		else
		{
			app.scr_hensu[627] = 311;
		}
		// Stores the offset from 290: 294 gives 4, 311 gives 21, and special entry k gives 9+k.
		app.scr_flg[148] = (sbyte)(app.scr_hensu[627] - 290);
	}
}
