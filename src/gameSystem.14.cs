/*
 * Runs one step of the script engine. While a message is open or a wait is pending, it parses
 * message bytes from scr_data into up to four lines and acts on escape and inline codes. It then
 * drives whichever wait state the parse left in scr_msg_wait. When no message is open, it executes
 * script opcodes from scr_idx until one opens a message or stops. The branches share state on app:
 * a message opcode sets scr_msg_idx so the next call parses text, and the end of the text sets
 * scr_msg_idx to -1 with the position kept in scr_msg_idx_mem. Text goes into scr_msg, which holds
 * raw code text, and a_msg, which holds display text; scr_msg_cnt_max and scr_msg_put_cnt govern
 * how much is revealed.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class gameSystem
{
	/// <summary>
	/// Returns 1 whenever the message branch runs, including its early exits, and 0 after the
	/// script branch. Input for choices, skip and history is read only when mode is 0. In mode 1
	/// the parse loop keeps going until scr_msg_idx becomes -1.
	/// </summary>
	private int scr_go_sub(GameLib app, int mode)
	{
		// 0 while no top-message code has been read in this pass, 1 after one has been read, and 2
		// once a byte after it has been rewound so it is not appended.
		int topMsgState = 0;
		int ch = 0;
		// Set by a digit escape so that the next line-break byte rewrites the current line instead
		// of moving down.
		int keepLine = 0;
		// msgEmpty, hasCode and autoNext describe the current page. A page that read inline codes
		// but no visible character, with autoNext still 1, is codes-only: it goes to wait 6
		// instead of waiting for the player.
		int msgEmpty = 1;
		int hasCode = 1;
		// msgParsed tells the wait handling below whether any byte was consumed this call. msgRead
		// is used to spot a page that ended with nothing on it.
		int msgParsed = 0;
		int msgRead = 0;
		StringBuilder stringBuilder = new StringBuilder();
		string text = null;
		int autoNext = 1;
		// Set after a codes-only page is applied, so the text that follows is parsed in the same
		// call.
		int again = 0;
		int result = 0;
		// A message is active while scr_msg_idx points into scr_data, or while a wait state is
		// still pending after the index was cleared.
		if (app.scr_msg_idx != -1 || app.scr_msg_wait != 0)
		{
			// While map_name_pha is nonzero and scr_flg[71] is 0, parsing is held. Only a running
			// effect is stepped, and an effect with bit 0x80 set is cleared instead.
			if (app.map_name_pha != 0 && app.scr_flg[71] == 0)
			{
				if (app.efe_draw_flg != 0)
				{
					if ((app.efe_draw_flg & 0x80) == 0)
					{
						disp_efe_ctrl(app);
					}
					else
					{
						app.efe_draw_flg = 0;
					}
				}
				return 1;
			}
			// Delays the whole message branch by whole calls; a value of 3 makes the next three
			// calls return at once.
			if (app.scr_msg_wait_time > 0)
			{
				app.scr_msg_wait_time--;
				return 1;
			}
			// The outer loop repeats only when a codes-only page was auto-advanced through wait 6.
			do
			{
				// Per-page state is reset on each pass of the outer loop.
				autoNext = 1;
				msgEmpty = 1;
				hasCode = 0;
				msgParsed = 0;
				topMsgState = 0;
				msgRead = 0;
				do
				{
					// Each pass of the inner loop takes one byte step, which is a character, an
					// escape or a whole inline code.
					if (app.scr_msg_idx != -1)
					{
						ch = (app.scr_data[app.scr_msg_idx] & 0xFF);
						// A 255 byte followed by one of 252 or more ends the message text. The
						// position is kept in scr_msg_idx_mem and scr_msg_idx becomes -1, which
						// ends the inner loop. A key wait (1) is requested unless old_scr_msg_wait
						// shows the page was already handed to a wait.
						if (ch == 255 && (app.scr_data[app.scr_msg_idx + 1] & 0xFF) >= 252)
						{
							if (app.old_scr_msg_wait == 0)
							{
								app.scr_msg_wait_mode = 0;
								app.scr_msg_wait = 1;
							}
							app.scr_msg_idx_mem = app.scr_msg_idx;
							app.scr_msg_idx = -1;
						}
						if (app.scr_msg_idx != -1 && app.scr_msg_wait == 0)
						{
							msgRead = 1;
							msgParsed = 1;
							// Counts down once per byte parsed. While it is nonzero the inner loop
							// stops after each byte in mode 0, which is how the pause from escape
							// 87 works.
							if (app.scr_msg_wait_cnt != 0)
							{
								app.scr_msg_wait_cnt--;
							}
							if (ch == 0)
							{
								if (app.old_scr_msg_wait == 0)
								{
									if (app.scr_msg_line < 4)
									{
										if (app.scr_msg[app.scr_msg_line] != "" && keepLine == 0)
										{
											app.scr_msg_line++;
										}
										else
										{
											app.scr_msg[app.scr_msg_line] = "";
											app.a_msg[app.scr_msg_line].Length = 0;
											app.scr_msg_cnt[app.scr_msg_line] = 0;
											if (app.scr_msg_line == 0)
											{
												msgEmpty = 1;
												hasCode = 0;
												msgParsed = 0;
												autoNext = 1;
												app.scr_msg_cnt_max = 0;
											}
										}
									}
									else
									{
										app.scr_msg_wait_mode = 0;
										app.scr_msg_wait = 1;
									}
								}
								app.scr_msg_idx++;
								keepLine = 0;
							}
							else
							{
								// Any other byte starts a character or code. msgStart keeps its
								// position so the top-message handling below can rewind to it.
								// scr_msg_idx already points at the following byte (ch2) when the
								// branches run.
								text = "";
								int addLen = 0;
								int msgStart = app.scr_msg_idx;
								app.scr_msg_idx++;
								int ch2 = app.scr_data[app.scr_msg_idx] & 0xFF;
								// A lead byte from 129 to 251 with a second byte of at least
								// USER_KEY_BUTTON_MAX is one two-byte Shift-JIS character. Both
								// bytes are consumed.
								if (USER_KEY_BUTTON_MAX <= ch2 && 129 <= ch && ch <= 251)
								{
									text = sjis_to_unicode(app.scr_data, app.scr_msg_idx - 1, 2);
									app.scr_msg_idx++;
									msgEmpty = 0;
									app.msg_null_flg = 0;
									// addLen is the number of display units this byte adds. Each
									// unit adds KEY_DIR_6 to scr_msg_cnt_max below.
									addLen = 1;
									app.a_msg[app.scr_msg_line].Append(text);
								}
								else if (ch == 92)
								{
									// Byte 92 is an escape, and ch2 selects the command. Each
									// command moves scr_msg_idx past the bytes it reads itself.
									if (ch2 == 71)
									{
										// Command 71 calls msg_game_set and parks the message in
										// wait 5. The mode-0 handling releases it when
										// scr_hensu[437] is 1.
										msg_game_set(app);
										app.scr_msg_wait_mode = 0;
										app.scr_msg_wait = 5;
									}
									else if (ch2 == 80)
									{
										// Command 80 marks a choice. "%@" goes into the raw line
										// only, and a_msg gets nothing. sel_cnt counts the
										// markers, and rnd_line_sta and rnd_line_end widen to
										// cover every line holding one, ready for shuffling by
										// command 82.
										text = "%@";
										app.scr_msg_idx++;
										app.sel_cnt++;
										if (app.rnd_line_sta > app.scr_msg_line)
										{
											app.rnd_line_sta = app.scr_msg_line;
										}
										if (app.rnd_line_end < app.scr_msg_line)
										{
											app.rnd_line_end = app.scr_msg_line;
										}
									}
									else if (ch2 == 85)
									{
										// Command 85 opens choice input (wait 2). An optional next
										// byte from KEY_DIR_SHARP to 57 sets uin_sindo to its
										// offset plus 1; otherwise it is 1, so an offset of 2
										// gives 3. uin_sindo later selects the answer block
										// through 4000 + sel_idx + (uin_sindo - 1) * 10.
										int depth = app.scr_data[app.scr_msg_idx + 1] & 0xFF;
										app.uin_sindo = 0;
										if (depth >= KEY_DIR_SHARP && depth <= 57)
										{
											app.uin_sindo = (short)(depth - KEY_DIR_SHARP);
											app.scr_msg_idx++;
										}
										app.uin_sindo++;
										app.scr_msg_wait_mode = 0;
										app.scr_msg_wait = 2;
										app.scr_msg_idx++;
										// While not_flip_cnt is nonzero the reveal counter below
										// does not advance. A nonzero shop_sel_wait replaces the
										// default of 1.
										app.not_flip_cnt = 1;
										if (app.shop_sel_wait != 0)
										{
											app.not_flip_cnt = app.shop_sel_wait;
										}
									}
									else if (ch2 == 67)
									{
										// Command 67 stores one digit as can_idx, the choice taken
										// by the cancel soft key. When can_idx is -1 that key
										// picks a choice from sel_cnt instead.
										app.can_idx = int.Parse(sjis_to_unicode(app.scr_data, app.scr_msg_idx + 1, 1));
										app.scr_msg_idx += 2;
									}
									else if (ch2 == 81)
									{
										// Command 81 sets mes_quest_data_draw. This enables the
										// sub-quest check that can strip a key press from choices
										// other than index 1.
										app.mes_quest_data_draw = 1;
										app.scr_msg_idx++;
									}
									else if (ch2 == 82)
									{
										// Command 82 shuffles the choice lines. It copies lines
										// rnd_line_sta to rnd_line_end into rnd_msg_tmp, picks a
										// row of rnd_sel_tbl (0–1 for two lines, 0–7 otherwise),
										// and rewrites each line from the copy through that row.
										// rnd_idx keeps the row so a confirmed index can be mapped
										// back; only scr_msg is reordered.
										int lineCnt = app.rnd_line_end - app.rnd_line_sta + 1;
										for (int i = 0; i < lineCnt; i++)
										{
											app.rnd_msg_tmp[i] = app.scr_msg[app.rnd_line_sta + i];
										}
										if (lineCnt == 2)
										{
											app.rnd_idx = srnd(app) & 1;
										}
										else
										{
											app.rnd_idx = srnd(app) & 7;
										}
										for (int i = 0; i < lineCnt; i++)
										{
											app.scr_msg[app.rnd_line_sta + i] = app.rnd_msg_tmp[rnd_sel_tbl[app.rnd_idx][i]];
										}
										app.scr_msg_idx++;
									}
									else if (ch2 == 84)
									{
										// Command 84 starts a timed choice. kaiwa_time restarts at
										// 0, and once it reaches 270 the choice handling treats it
										// like a select press.
										app.kaiwa_sel_flg = 1;
										app.kaiwa_time = 0;
										// Three digits are divided by 10 with integer division before
										// the narrowing and capped at KEY_DIR_16, so "120" gives 12.
										app.kaiwa_time_add = (sbyte)(int.Parse(sjis_to_unicode(app.scr_data, app.scr_msg_idx + 1, 3)) / 10);
										if (app.kaiwa_time_add > KEY_DIR_16)
										{
											app.kaiwa_time_add = KEY_DIR_16;
										}
										// Skips the command byte and its three digits.
										app.scr_msg_idx += 4;
									}
									else if (ch2 == 83)
									{
										// Command 83 preselects a choice from one digit and clears
										// entry 2 of that choice's uin_posi row.
										app.sel_idx = (sbyte)int.Parse(sjis_to_unicode(app.scr_data, app.scr_msg_idx + 1, 1));
										app.scr_msg_idx += 2;
										app.uin_posi[(int)app.sel_idx][2] = 0;
									}
									else
									{
										// Commands 75, 78, 66 and 107 end a page and wait. 78 also
										// sets mov_next_chk so the wait can end when movement
										// finishes, and 66 sets bup_not_clr, which is passed to
										// cptDraw_clr.
										if (ch2 == 75 || ch2 == 78 || ch2 == 66 || ch2 == 107)
										{
											if (ch2 == 78)
											{
												app.mov_next_chk = true;
											}
											else if (ch2 == 66)
											{
												app.bup_not_clr = true;
											}
											app.scr_msg_idx++;
											if (app.top_msg_flg == 0)
											{
												app.scr_msg_wait_mode = 0;
												app.scr_msg_wait = 1;
												// A page with codes but no visible text skips the
												// key wait. It goes to wait 4 (with mode 1 for 107),
												// or to wait 6 when autoNext is still 1, so its
												// codes are applied and parsing continues.
												if (msgEmpty != 0 && hasCode != 0)
												{
													if (ch2 == 107)
													{
														app.scr_msg_wait_mode = 1;
														app.scr_msg_wait = 4;
													}
													else
													{
														app.scr_msg_wait_mode = 0;
														app.scr_msg_wait = 4;
													}
													if (autoNext == 1)
													{
														app.scr_msg_wait = 6;
													}
												}
											}
											else
											{
												// Inside a top message the line is stripped of
												// codes, first by del_msg_com and then by
												// del_msg_str into trimmed. It is joined onto the
												// line above and the line returns to 0. top_msg_flg
												// 2 then keeps later text out of scr_msg.
												StringBuilder trimmed = new StringBuilder();
												del_msg_com(app, app.scr_msg[app.scr_msg_line]);
												del_msg_str(app, trimmed, app.scr_msg[app.scr_msg_line]);
												app.scr_msg[app.scr_msg_line] = trimmed.ToString();
												if (app.scr_msg_line > 0)
												{
													app.scr_msg[app.scr_msg_line - 1] += app.scr_msg[app.scr_msg_line];
													app.scr_msg[app.scr_msg_line] = "";
													app.scr_msg_line = 0;
												}
												app.top_msg_flg = 2;
												topMsgState = 0;
											}
										}
										else if (ch2 == 87)
										{
											// Command 87 pauses with a key wait and a
											// scr_msg_wait_cnt of KEY_DIR_16. In mode 0 this also
											// stops multi-byte parsing until the count runs down.
											app.scr_msg_wait_cnt = KEY_DIR_16;
											app.scr_msg_wait_mode = 0;
											app.scr_msg_wait = 1;
											app.scr_msg_idx++;
										}
										else if (ch2 == 77)
										{
											// Command 77 stores one digit as uin_cnt_max.
											app.uin_cnt_max = (sbyte)int.Parse(sjis_to_unicode(app.scr_data, app.scr_msg_idx + 1, 1));
											app.scr_msg_idx += 2;
										}
										else if (ch2 == 69 || ch2 == 70)
										{
											// Commands 69 and 70 end the message text like the 255
											// marker and reset the work offsets; 70 also sets
											// not_flip_cnt to 3. When neither a key wait nor a
											// codes-only wait applies, because the page was
											// already handed over, bup_set finishes the display at
											// once.
											if (ch2 == 70)
											{
												app.not_flip_cnt = 3;
											}
											app.wk_scr_ofs_x = 0;
											app.wk_scr_ofs_y = 0;
											app.wk_scr_ofs_chr = 0;
											app.scr_msg_idx_mem = app.scr_msg_idx;
											app.scr_msg_idx = -1;
											if (app.old_scr_msg_wait == 0)
											{
												app.scr_msg_wait_mode = 0;
												app.scr_msg_wait = 1;
											}
											if (msgEmpty != 0 && hasCode != 0)
											{
												app.scr_msg_wait_mode = 0;
												app.scr_msg_wait = 4;
											}
											if (app.scr_msg_wait == 0)
											{
												bup_set(app, 0, 3);
												app.msg_not_clr_cnt = 0;
												app.not_flip_cnt++;
											}
										}
										else if (ch2 >= KEY_DIR_SHARP && ch2 <= 57)
										{
											// A digit after the escape sets keepLine, so the next
											// line break rewrites the current line.
											keepLine = 1;
										}
									}
								}
								else
								{
									// Single-byte text. A KEY_DIR_23 byte opens an inline code
									// whose text keeps the opening marker, so text[1] is the code
									// byte and its arguments start at text[2].
									text = sjis_to_unicode(app.scr_data, app.scr_msg_idx - 1, 1);
									if (ch == KEY_DIR_23)
									{
										int workCode = 0;
										int codeEnd = 0;
										int nameCode = 0;
										int workStrCode = 0;
										int valueCode = 0;
										int code = app.scr_data[app.scr_msg_idx] & 0xFF;
										// Any inline code marks the page as having codes. autoNext
										// follows the last code read: 1 for codes 106, 90 and 82,
										// and 0 for any other.
										hasCode = 1;
										if (code == 106)
										{
											autoNext = 1;
										}
										if (code != 106)
										{
											autoNext = 0;
										}
										if (code == 90 || code == 82)
										{
											autoNext = 1;
										}
										if (code == 110)
										{
											nameCode = 1;
										}
										else if (code == 84)
										{
											app.top_msg_flg = 1;
											topMsgState = 1;
										}
										else if (code == 98)
										{
											workStrCode = 1;
										}
										else if (code == 81)
										{
											valueCode = 1;
										}
										else if (code == 113)
										{
											valueCode = 2;
										}
										else if (code == 87)
										{
											workCode = 1;
										}
										else if (code == 119)
										{
											workCode = 2;
										}
										else if (code == 77)
										{
											// Code 77 followed by KEY_DIR_ANA_ALL turns off the
											// per-character message sound. The bounds test keeps
											// the lookahead inside scr_data.
											int nextIdx = app.scr_msg_idx + 1;
											if (nextIdx >= 0 && nextIdx < app.scr_data.Length && (app.scr_data[nextIdx] & 0xFF) == KEY_DIR_ANA_ALL)
											{
												isDisableMessageSound = true;
											}
										}
										// Collects the rest of the code into text. It stops at a
										// closing KEY_DIR_23, which is consumed but not kept, or
										// at a 0 or 255 byte, which is left for the next pass.
										do
										{
											code = app.scr_data[app.scr_msg_idx] & 0xFF;
											if (code == 0 || code == 255)
											{
												codeEnd = 1;
											}
											else
											{
												if (code != KEY_DIR_23)
												{
													stringBuilder.Append(text);
													stringBuilder.Append(sjis_to_unicode(app.scr_data, app.scr_msg_idx, 1));
													text = stringBuilder.ToString();
													stringBuilder.Length = 0;
												}
												else
												{
													codeEnd = 1;
												}
												app.scr_msg_idx++;
											}
										}
										while (codeEnd == 0);
										if (nameCode != 0)
										{
											// Code 110 replaces itself with a name or number.
											// text[2] picks the source and text[3] the length
											// limit, where "A" means 10. Sources below 8 give a
											// player name cut to the limit, so a limit of 3 on a
											// five-character name keeps three. Source 8 gives a
											// number chosen by scr_flg 201, 202, 221 or 222, in
											// that order. Higher sources give the item named by
											// scr_hensu[627], or GTEXT.TEXT.no415 when that is -1.
											int nameIdx = int.Parse(text.Substring(2, 1));
											string lenText = text.Substring(3, 1);
											int nameLen;
											if (lenText == "A")
											{
												nameLen = 10;
											}
											else
											{
												nameLen = int.Parse(lenText);
											}
											if (nameIdx < 8)
											{
												if (nameLen > app.ply_name_tbl[nameIdx].Length)
												{
													nameLen = app.ply_name_tbl[nameIdx].Length;
												}
												text = app.ply_name_tbl[nameIdx].Substring(0, nameLen);
											}
											else if (nameIdx == 8)
											{
												if (app.scr_flg[201] != 0)
												{
													text = "" + slong_get(app, app.scr_hensu, 1240);
												}
												else if (app.scr_flg[202] != 0)
												{
													text = "" + app.btl_total_dam;
												}
												else if (app.scr_flg[221] != 0)
												{
													text = "" + (app.scr_hensu[925] + 1);
												}
												else if (app.scr_flg[222] != 0)
												{
													text = "" + (app.btl_toppa_klv + 1);
												}
											}
											else if (app.scr_hensu[627] != -1)
											{
												text = item_nam_tbl[(int)app.scr_hensu[627]];
											}
											else
											{
												text = GTEXT.TEXT.no415;
											}
											addLen = text.Length;
											app.a_msg[app.scr_msg_line].Append(text);
										}
										else if (workStrCode != 0)
										{
											// Code 98 shows the string in work slot text[2]. A
											// value containing "%C" is cut to the part from its
											// fourth character up to the next "%C" and written
											// back, so later uses show the plain part; "%C5abc%C"
											// gives "abc", and digit 5 is compared with
											// col_idx_tbl[0] when isGetItemTbox is set. The raw
											// line gets "%w2", whose length of three is what is
											// counted.
											int slot = int.Parse(text.Substring(2, 1));
											string workStr = (text = app.code_put_work_str[slot]);
											addLen = text.Length;
											if (text.IndexOf("%C") >= 0)
											{
												int pos = text.IndexOf("%C", 3);
												workStr = text.Substring(3, pos - 3);
												addLen = workStr.Length;
												app.code_put_work_str[slot] = workStr;
												int colIdx;
												try
												{
													colIdx = int.Parse(text.Substring(2, 1));
												}
												catch (System.Exception)
												{
													colIdx = 0;
												}
												if (colIdx != col_idx_tbl[0] && isGetItemTbox)
												{
													app.tbox_scr_msg_up_flg = 1;
												}
											}
											text = "%w2";
											addLen = text.Length;
											app.a_msg[app.scr_msg_line].Append(workStr);
										}
										else if (valueCode != 0)
										{
											try
											{
												// Codes 81 and 113 show a flag or a variable.
												// text[3] selects scr_flg when it is 0 and scr_hensu
												// otherwise, and text[4] is a one-digit offset added
												// to the value. The index runs from text[6] up to
												// but not including the last character, so a
												// 10-character text uses characters 6 to 8. 81
												// formats through get_str_large_num and 113 as plain
												// digits; any parse or range failure shows an error
												// text.
												int kind = int.Parse(text.Substring(3, 1));
												int offset = int.Parse(text.Substring(4, 1));
												int hensuIdx = int.Parse(text.Substring(6, text.Length - 6 - 1));
												if (kind == 0)
												{
													if (valueCode == 1)
													{
														text = get_str_large_num(app, app.scr_flg[hensuIdx] + offset, 1);
													}
													else
													{
														text = "" + (app.scr_flg[hensuIdx] + offset);
													}
												}
												else if (valueCode == 1)
												{
													text = get_str_large_num(app, app.scr_hensu[hensuIdx] + offset, 1);
												}
												else
												{
													text = "" + (app.scr_hensu[hensuIdx] + offset);
												}
												addLen = text.Length;
												app.a_msg[app.scr_msg_line].Append(text);
											}
											catch (System.Exception)
											{
												text = "##エラー##";
												addLen = text.Length;
												app.a_msg[app.scr_msg_line].Append(text);
											}
										}
										else if (workCode != 0)
										{
											// Codes 87 and 119 show work slot text[2]. 87 shows a
											// number through NumKeta, and 119 a string, with slots
											// 2 to 4 read from string slots 0 to 2. After a code
											// 84 in the same pass, the value replaces the raw code
											// in scr_msg, so the joined top line carries it.
											int slot = int.Parse(text.Substring(2, 1));
											string workText;
											if (workCode == 1)
											{
												workText = NumKeta(app, app.code_put_work[slot], 0);
											}
											else
											{
												if (slot >= 2 && slot < 5)
												{
													slot -= 2;
												}
												workText = app.code_put_work_str[slot];
												if (app.top_msg_flg == 1 && topMsgState == 1)
												{
													text = workText;
												}
											}
											addLen = workText.Length;
											app.a_msg[app.scr_msg_line].Append(workText);
										}
									}
									else
									{
										// A visible character makes the page non-empty and clears
										// msg_null_flg.
										msgEmpty = 0;
										app.msg_null_flg = 0;
										addLen = 1;
										app.a_msg[app.scr_msg_line].Append(text);
									}
									// A top message from an earlier call ends at the first byte
									// read without a new code 84 in this pass. top_msg_flg is
									// cleared, wait 4 is requested, and scr_msg_idx is rewound to
									// msgStart so the byte is parsed again after the wait.
									// topMsgState 2 keeps it out of scr_msg now.
									if (app.top_msg_flg != 0 && topMsgState == 0)
									{
										app.top_msg_flg = 0;
										app.scr_msg_wait = 4;
										topMsgState = 2;
										app.scr_msg_idx = msgStart;
									}
								}
								// Parsing any byte clears old_scr_msg_wait, so the next line break
								// or end marker can request a key wait again.
								app.old_scr_msg_wait = 0;
								// The raw text is appended to the current line unless the top line
								// was collapsed, the byte was rewound, or four lines are used.
								// Each display unit adds KEY_DIR_6 to scr_msg_cnt_max, the reveal
								// target, so a page of 10 units needs scr_msg_put_cnt to reach 10
								// * KEY_DIR_6.
								if (app.top_msg_flg != 2 && topMsgState != 2 && app.scr_msg_line < 4)
								{
									stringBuilder.Append(app.scr_msg[app.scr_msg_line]);
									stringBuilder.Append(text);
									app.scr_msg[app.scr_msg_line] = stringBuilder.ToString();
									stringBuilder.Length = 0;
									app.scr_msg_cnt[app.scr_msg_line] += addLen;
									app.scr_msg_cnt_max += addLen * KEY_DIR_6;
								}
							}
						}
					}
				}
				while (app.scr_msg_idx != -1 && (mode == 1 || (app.scr_msg_spd == 0 && app.scr_msg_wait == 0 && app.scr_msg_wait_cnt == 0)));
				if (msgRead != 0 && app.scr_msg_wait == 1 && app.scr_msg_line == 0 && app.scr_msg[app.scr_msg_line] == "")
				{
					app.wk_scr_ofs_x = 0;
					app.wk_scr_ofs_y = 0;
					app.wk_scr_ofs_chr = 0;
					app.scr_msg_idx_mem = app.scr_msg_idx;
					app.scr_msg_idx = -1;
					app.scr_msg_wait_mode = 0;
					next_msg_set(app, 0);
					scr_msg_clr(app, 1);
					bup_set(app, 0, 3);
					app.msg_not_clr_cnt = 0;
					app.not_flip_cnt++;
				}
				again = 0;
				// Wait 6 is a codes-only page with autoNext. scr_msg_code_set applies its codes.
				// If that sets msg_not_clr_cnt, the screen is cleared and msg_jmp_chk runs;
				// otherwise next_msg_set advances. Clearing the wait and setting again parses what
				// follows in the same call.
				if (app.scr_msg_wait == 6)
				{
					app.msg_not_clr_cnt = 0;
					scr_msg_code_set(app);
					if (app.msg_not_clr_cnt != 0)
					{
						scr_msg_clr(app, 1);
						msg_jmp_chk(app);
					}
					else
					{
						next_msg_set(app, 0);
					}
					app.scr_msg_wait = 0;
					again = 1;
				}
				_ = app.wk_scr_gosub_ret_key;
			}
			while (again != 0);
			// The soft-key hints are reset on every call except while wait 5 holds, and the input
			// code below sets them again when they apply.
			if (app.scr_msg_wait != 5)
			{
				app.sftKeyChg = 0;
				app.sftKeyChg2 = 0;
			}
			// While an effect of kind 1, 2 or 3 runs, or effect requests exceed tefe_lock_cnt
			// outside phase KEY_DIR_MAX, bits 8 and 512 of cptDrw are cleared (-521 is ~520),
			// unless mov_next_flg is set.
			app.cptDrw |= app.msgFlg;
			if ((app.efe_draw_flg & 0x7F) == 2 || (app.efe_draw_flg & 0x7F) == 3 || (app.efe_draw_flg & 0x7F) == 1 || (shared_data.effect_req_cnt > app.tefe_lock_cnt && app.gamPha != KEY_DIR_MAX))
			{
				if (!app.mov_next_flg)
				{
					app.cptDrw &= -521;
				}
			}
			// Only mode 0 reads input and moves the wait states on.
			if (mode == 0)
			{
				app.map_rewrite_flg = 1;
				// The skip soft key is offered only when scr_hensu[254] is 4 or KEY_DIR_8. scr_flg
				// 137 and 136, scr_hensu[437], rireki_disp_flg and mes_worp_flg must also all be
				// zero.
				if (app.scr_flg[137] == 0 && (app.scr_hensu[254] == 4 || app.scr_hensu[254] == KEY_DIR_8) && app.rireki_disp_flg == 0 && app.mes_worp_flg == 0 && app.scr_hensu[437] == 0 && app.scr_flg[136] == 0)
				{
					app.sftKeyChg = KEY_DIR_3;
					if (IsButtonDownSoftKey(KEY_DIR_3, true))
					{
						// Skipping sets scr_flg[136] to 2, drops the current message and stops
						// character movement. For each of the KEY_DIR_16 top-message slots it caps
						// entry 6 at 2, and where entry 5 is positive it sets entry 0 to 9999 and
						// empties the text. scr_flg[136] at 2 also keeps the history button below
						// from being checked.
						snd_req_sub(app, KEY_DIR_10, 1);
						app.scr_flg[136] = 2;
						app.scr_msg_wait_mode = 0;
						app.old_scr_msg_wait = 0;
						app.scr_msg_wait = 1;
						app.scr_msg_idx = -1;
						app.move_chr_cnt = 0;
						app.move_act_flg = 0;
						next_msg_set(app, 1);
						for (int i = 0; i < KEY_DIR_16; i++)
						{
							if (app.top_msg_tbl[i][6] > 2)
							{
								app.top_msg_tbl[i][6] = 2;
							}
							if (app.top_msg_tbl[i][5] > 0)
							{
								app.top_msg_tbl[i][0] = 9999;
								app.top_msg[i] = "";
							}
						}
						move_chr_kill(app, 0);
						double_touch_init(false);
						return 1;
					}
				}
				// The history button is checked only outside skip, and only when scr_hensu[438] is
				// not in the listed states. Opening it keeps genFlg and sets itemIdxKeepFlag. A
				// pending choice keeps its count in uin_cnt_copy, and page waits clear their
				// drawing before returning.
				if (app.scr_flg[177] == 0 && app.scr_flg[136] != 2)
				{
					if (app.rireki_disp_flg == 0 && app.yad_plate_flg == 0 && app.scr_hensu[438] != 5 && app.scr_hensu[462] == 0 && app.scr_msg_shop_msg_flg == 0 && app.scr_hensu[438] != 8 && app.scr_hensu[438] != 9 && app.scr_hensu[438] != 4 && app.scr_hensu[438] != 10 && app.scr_hensu[438] != 11 && app.scr_hensu[438] != KEY_DIR_SC_UP && (app.scr_hensu[437] == 0 || (app.scr_hensu[438] != 0 && app.scr_hensu[438] != 2)))
					{
						if (isDrawMenuIcon(KEY_DIR_27))
						{
							app.sftKeyChg2 = KEY_DIR_27;
						}
						if ((app.joyTrg & 512L) != 0L || hp_history_btn_chk(1))
						{
							snd_req_sub(app, KEY_DIR_10, 1);
							app.genFlgKeep = app.genFlg;
							app.itemIdxKeepFlag = true;
							rireki_init(app);
							if (app.scr_msg_wait == 2)
							{
								if (app.uin_cnt > 0)
								{
									app.uin_cnt_copy = app.uin_cnt;
								}
								app.uin_cnt = 0;
							}
							else if (app.scr_msg_wait == 3 || app.scr_msg_wait == 9 || app.scr_msg_wait == 4 || app.scr_msg_wait == 8)
							{
								cptDraw_clr(app, app.bup_not_clr);
							}
							return 1;
						}
					}
				}
				// Wait 2 is choice input. uin_cnt is zeroed after every pass here, so input is
				// handled only when uin_cnt has been set above 0 again before the next call.
				if (app.scr_msg_wait == 2)
				{
					if (app.uin_cnt > 0)
					{
						bool softKey = false;
						int keySelect = 0;
						// A scr_msg_sel_wait of 0 means no confirmation is pending. Soft keys pick
						// a fixed choice. With the cancel menu bit, the pick is can_idx, or when
						// that is -1 it is sel_cnt / 2 - 1 for four or more markers (6 gives 2)
						// and 0 otherwise. Listed scr_hensu[254] states pick 9 or 3, and state 4
						// with scr_flg[KEY_DIR_ALL] set picks 9.
						if (app.scr_msg_sel_wait == 0)
						{
							if ((app.mnuFlg & KEY_DIR_2) != 0)
							{
								long buttonOn = SYS_KEY_BUTTON_ON;
								app.sftKeyChg = 3;
								if ((app.joyTrg & buttonOn) != 0L)
								{
									if (app.can_idx == -1)
									{
										if (app.sel_cnt >= 4)
										{
											app.sel_idx = (short)(app.sel_cnt / 2 - 1);
										}
										else
										{
											app.sel_idx = 0;
										}
									}
									else
									{
										app.sel_idx = (short)app.can_idx;
									}
									softKey = true;
								}
							}
							else if (app.scr_hensu[254] == KEY_DIR_9 || app.scr_hensu[254] == KEY_DIR_10 || app.scr_hensu[254] == KEY_DIR_11 || app.scr_hensu[254] == KEY_DIR_17 || app.scr_hensu[254] == KEY_DIR_18 || app.scr_hensu[254] == KEY_DIR_16 || app.scr_hensu[254] == KEY_DIR_22)
							{
								long buttonOn = SYS_KEY_BUTTON_ON;
								app.sftKeyChg = 3;
								if ((app.joyTrg & buttonOn) != 0L)
								{
									if (app.scr_hensu[254] == KEY_DIR_16)
									{
										app.sel_idx = 9;
									}
									else
									{
										app.sel_idx = 3;
									}
									softKey = true;
								}
							}
							else if (app.scr_hensu[254] == 4 && app.scr_flg[KEY_DIR_ALL] != 0)
							{
								app.sftKeyChg = 3;
								if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L)
								{
									app.sel_idx = 9;
									softKey = true;
								}
							}
							// Releasing a key in mask 114688 (bits 14 to 16) while no key in mask
							// 1225 is held picks that key's choice through get_sc_key_idx.
							if ((app.joyCnt & 1225L) == 0L && !softKey && (app.joyOldOffTrg & 114688L) != 0L)
							{
								int scKeyIdx = get_sc_key_idx(app.joyOldOffTrg & 114688L);
								keySelect = 1;
								app.sel_idx = (short)scKeyIdx;
							}
						}
						else
						{
							// A pending confirmation counts down by one per call. Reaching 0 sets
							// keySelect to 2, which commits the choice below.
							app.scr_msg_sel_wait--;
							if (app.scr_msg_sel_wait == 0)
							{
								keySelect = 2;
							}
						}
						if (app.scr_msg_sel_wait == 0 && app.scr_msg_draw_chk == 0)
						{
							// When scr_hensu[249] minus 1 is 110 or more, quest data is shown, and
							// the sub-quest 100 lower is not cleared, bit 1024 is removed from
							// this call's joyTrg for any choice other than 1. For example, 115
							// checks sub-quest 14.
							int questNo = app.scr_hensu[249] - 1;
							if (app.sel_idx != 1 && questNo >= 110 && app.mes_quest_data_draw != 0 && !SubQuestClearCheck(app, questNo - 100))
							{
								app.joyTrg &= -1025L;
							}
							if (softKey || keySelect != 0 || (app.joyTrg & _KEY_DIR_SELECT) != 0L || (app.kaiwa_sel_flg != 0 && app.kaiwa_time >= 270))
							{
								// Confirmation takes two steps. The first select that is not a
								// soft key plays the sound and starts scr_msg_sel_wait, at 1 in
								// the listed shop states and KEY_DIR_1 otherwise; the choice
								// commits when that count runs out. Soft keys, and selects while
								// yad_plate_flg is outside 0 to 2, commit at once.
								if (keySelect != 2 && !softKey && (app.yad_plate_flg == 0 || app.yad_plate_flg == 1 || app.yad_plate_flg == 2))
								{
									if (!softKey)
									{
										snd_req_sub(app, KEY_DIR_10, 1);
									}
									else
									{
										snd_req_sub(app, KEY_DIR_10, 1);
									}
									app.tap_key_select = false;
									if (keySelect != 0 || (app.joyTrg & _KEY_DIR_SELECT) != 0L)
									{
										if (app.scr_msg_shop_msg_flg == 1 && (app.scr_hensu[464] == 0 || app.scr_hensu[464] == 1 || app.scr_hensu[464] == 3))
										{
											app.scr_msg_sel_wait = 1;
											if ((app.joyTrg & _KEY_DIR_SELECT) != 0L)
											{
												app.tap_key_select = true;
											}
										}
										else
										{
											app.scr_msg_sel_wait = KEY_DIR_1;
										}
									}
								}
								else
								{
									if (softKey || keySelect == 1 || (keySelect == 0 && (app.joyTrg & _KEY_DIR_SELECT) != 0L))
									{
										if (!softKey)
										{
											snd_req_sub(app, KEY_DIR_10, 1);
										}
										else
										{
											snd_req_sub(app, KEY_DIR_10, 1);
										}
									}
									// On commit, the index is mapped back through rnd_sel_tbl when
									// lines were shuffled, except for soft-key picks, and stored
									// in scr_hensu[255]. The message jumps to block 4000 + sel_idx
									// + (uin_sindo - 1) * 10 found by chk_scr_msg, so uin_sindo 2
									// with choice 1 gives 4011. The per-message request flags are
									// then reset for the answer.
									app.scr_msg_wait_mode = 0;
									app.scr_msg_wait = 0;
									if (!softKey && app.rnd_idx != -1)
									{
										app.sel_idx = (short)rnd_sel_tbl[app.rnd_idx][(int)app.sel_idx];
									}
									app.scr_hensu[255] = app.sel_idx;
									app.scr_msg_idx = chk_scr_msg(app, app.scr_msg_idx, 4000 + app.sel_idx + (app.uin_sindo - 1) * 10);
									scr_msg_clr(app, 0);
									app.scr_bgm_req_flg = 0;
									app.scr_snd_req_flg = 0;
									app.mes_medal_flg = 0;
									app.mes_gold_flg = 0;
									app.mes_vib_flg = 0;
									app.mes_fuki_bit = 0;
									app.tefe_set_flg = 0;
									app.top_msg_set_flg = 0;
									app.item_clr_flg = 0;
									app.item_set_flg = 0;
									app.mes_befe_bit = 0;
									app.mes_hen_bit = 0;
									app.mes_flg_bit = 0;
									app.mes_flg_hen_rnd_cnt = 0;
									app.mes_flg_hen_rnd_bit = 0;
									app.mes_kakin_point_flg = 0;
									app.mes_quest_data_draw = 0;
									app.cptDrw &= -9;
									if (app.scr_hensu[258] == 0)
									{
										app.map_rewrite_flg = 1;
									}
									// After a commit the reveal is held for 3 steps, or for 0 or 4
									// in the listed scr_hensu[254] states.
									bup_set(app, 0, 3);
									app.not_flip_cnt = 3;
									if (app.scr_hensu[254] == KEY_DIR_19)
									{
										app.not_flip_cnt = 0;
									}
									else if (app.scr_hensu[254] == KEY_DIR_9 || app.scr_hensu[254] == KEY_DIR_10)
									{
										app.not_flip_cnt = 4;
									}
									// If mnuFlg has the USER_KEY_BUTTON_MAX bit, bit 64 is cleared
									// from mnuFlg and cptDrw, and cur_col goes back to
									// last_cur_col.
									if ((app.mnuFlg & USER_KEY_BUTTON_MAX) != 0)
									{
										app.mnuFlg &= -65;
										app.cptDrw &= -65;
										app.cur_col = app.last_cur_col;
										app.map_rewrite_flg = 1;
									}
								}
							}
							else if (app.scr_msg_shop_msg_flg == 1 && (app.scr_hensu[464] == 0 || app.scr_hensu[464] == 1 || app.scr_hensu[464] == 3))
							{
								// Cursor movement: joyCnt bit 8 moves forward and bit 1 moves
								// back, wrapping over uin_cnt / 2 choices. With uin_cnt 6, index 2
								// forward becomes 0 and index 0 back becomes 2. The shop branch
								// below behaves the same way.
								if ((app.joyCnt & 8L) != 0L)
								{
									app.sel_idx++;
									app.sel_idx %= (short)(app.uin_cnt / 2);
									snd_req_sub(app, KEY_DIR_9, 1);
								}
								else if ((app.joyCnt & 1L) != 0L)
								{
									app.sel_idx--;
									if (app.sel_idx < 0)
									{
										app.sel_idx += (short)(app.uin_cnt / 2);
									}
									snd_req_sub(app, KEY_DIR_9, 1);
								}
							}
							else if ((app.joyCnt & 8L) != 0L)
							{
								app.sel_idx++;
								app.sel_idx %= (short)(app.uin_cnt / 2);
								snd_req_sub(app, KEY_DIR_9, 1);
							}
							else if ((app.joyCnt & 1L) != 0L)
							{
								app.sel_idx--;
								if (app.sel_idx < 0)
								{
									app.sel_idx += (short)(app.uin_cnt / 2);
								}
								snd_req_sub(app, KEY_DIR_9, 1);
							}
						}
						// uin_cnt_copy keeps the last count of choice entries.
						app.uin_cnt_copy = app.uin_cnt;
					}
					app.uin_cnt = 0;
				}
				else if (app.scr_msg_wait == 5)
				{
					// Wait 5 ends when scr_hensu[437] is 1. That value is cleared, the message
					// advances, and the choice state and drawing are reset.
					if (app.scr_hensu[437] == 1)
					{
						app.scr_hensu[437] = 0;
						next_msg_set(app, 0);
						bup_init(app);
						app.uin_cnt_copy = 0;
						app.uin_cnt_max = 0;
						app.uin_cnt = 0;
						app.sel_idx = 0;
						app.uin_sindo = 0;
						app.map_rewrite_flg = 1;
						app.cptDrw &= -9;
					}
				}
				else if (app.scr_msg_wait == 3 || app.scr_msg_wait == 9)
				{
					// Waits 3 and 9 follow a shown page. A running effect is stepped first. Once
					// no effect requests are pending, the fairy follow-up runs if it is active.
					// Otherwise the message advances when no character is moving (or one is, with
					// move_aft_eve set), the wait mode is nonzero, or mov_next_chk was requested.
					bool bup_not_clr = app.bup_not_clr;
					if (app.efe_draw_flg != 0)
					{
						if ((app.efe_draw_flg & 0x80) == 0)
						{
							disp_efe_ctrl(app);
						}
						else
						{
							app.efe_draw_flg = 0;
						}
					}
					else if (shared_data.effect_req_cnt <= app.tefe_lock_cnt)
					{
						// With sys_save[KEY_DIR_16] at 0 and fairy_end_flg set, the fairies are
						// brought back behind the player. If scr_flg[74] is clear this ends at
						// once; state 1 builds the targets, and any other state waits for them to
						// arrive.
						if (app.sys_save[KEY_DIR_16] == 0 && app.fairy_end_flg != 0)
						{
							if (app.scr_flg[74] == 0)
							{
								app.fairy_end_flg = 0;
							}
							else if (app.fairy_end_flg == 1)
							{
								// State 1 steps fairy movement three times. It then moves each
								// logged position, starting next to the player, by the remainder
								// of its gap to the one ahead modulo 60, leaving each gap a whole
								// multiple of 60. A gap of 65 moves the log by 5, while a gap of
								// 120 leaves it in place.
								fairy_move_chk(app, app.gchr_spd[app.plyIdx], 0);
								fairy_move_chk(app, app.gchr_spd[app.plyIdx], 0);
								fairy_move_chk(app, app.gchr_spd[app.plyIdx], 0);
								int prevX = app.gchr_x[app.plyIdx];
								int prevY = app.gchr_y[app.plyIdx];
								for (int i = 0; i < 3; i++)
								{
									if (app.fairy_log_x[i] != -1)
									{
										int dx = (prevX - app.fairy_log_x[i]) % 60;
										int dy = (prevY - app.fairy_log_y[i]) % 60;
										if (dx != 0 || dy != 0)
										{
											app.fairy_log_x[i] += dx;
											app.fairy_log_y[i] += dy;
										}
										prevX = app.fairy_log_x[i];
										prevY = app.fairy_log_y[i];
									}
								}
								// Targets are taken from the logs. A log of -1 keeps the fairy's
								// current position, and a logged direction at index i+1 of 0 or
								// more sets its facing. State 3 then waits for arrival.
								app.fairy_obj_x[0] = (short)app.fairy_log_x[0];
								app.fairy_obj_y[0] = (short)app.fairy_log_y[0];
								app.fairy_obj_x[1] = (short)app.fairy_log_x[1];
								app.fairy_obj_y[1] = (short)app.fairy_log_y[1];
								app.fairy_obj_x[2] = (short)app.fairy_log_x[2];
								app.fairy_obj_y[2] = (short)app.fairy_log_y[2];
								for (int i = 0; i < 3; i++)
								{
									if (app.fairy_obj_x[i] == -1)
									{
										app.fairy_obj_x[i] = app.fairy_x[i];
										app.fairy_obj_y[i] = app.fairy_y[i];
									}
									if (app.fairy_vec_log[i + 1] >= 0)
									{
										app.fairy_muki[i] = app.fairy_vec_log[i + 1];
										app.fairy_disp_muki[i] = app.fairy_muki[i];
									}
								}
								app.fairy_end_flg = 3;
							}
							else
							{
								// Counts fairies that have reached their target or have
								// fairy_narabi -1. When fairy_narabi[0] is negative, all three
								// count as done.
								int doneCnt = 0;
								if (app.fairy_narabi[0] >= 0)
								{
									for (int i = 0; i < 3; i++)
									{
										if ((app.fairy_x[i] == app.fairy_obj_x[i] && app.fairy_y[i] == app.fairy_obj_y[i]) || app.fairy_narabi[i] == -1)
										{
											doneCnt++;
										}
									}
								}
								else
								{
									doneCnt = 3;
								}
								if (doneCnt >= 3)
								{
									// Once all are at their targets they are checked against the
									// player's position. If all have arrived, scr_flg[74] and
									// fairy_end_flg are cleared. Otherwise, going from the back,
									// each target not already on the player takes the one ahead of
									// it, so the line closes up one place per pass.
									doneCnt = 0;
									if (app.fairy_narabi[0] >= 0)
									{
										for (int i = 0; i < 3; i++)
										{
											if ((app.fairy_x[i] == app.gchr_x[app.plyIdx] && app.fairy_y[i] == app.gchr_y[app.plyIdx]) || app.fairy_narabi[i] == -1)
											{
												doneCnt++;
											}
										}
									}
									else
									{
										doneCnt = 3;
									}
									if (doneCnt >= 3)
									{
										app.scr_flg[74] = 0;
										app.fairy_end_flg = 0;
									}
									else
									{
										for (int i = 2; i >= 1; i--)
										{
											if (app.fairy_obj_x[i] != app.gchr_x[app.plyIdx] || app.fairy_obj_y[i] != app.gchr_y[app.plyIdx])
											{
												app.fairy_obj_x[i] = app.fairy_obj_x[i - 1];
												app.fairy_obj_y[i] = app.fairy_obj_y[i - 1];
												app.fairy_muki[i] = app.fairy_muki[i - 1];
												app.fairy_disp_muki[i] = app.fairy_muki[i];
											}
										}
									}
								}
							}
						}
						else if (app.move_chr_cnt == 0 || app.scr_msg_wait_mode != 0 || (app.move_aft_eve != -1 && app.move_chr_cnt == 1) || app.mov_next_chk)
						{
							// mov_next_chk becomes mov_next_flg as the message advances. The text
							// branch below then moves on by itself once movement has finished.
							if (app.mov_next_chk)
							{
								app.mov_next_flg = true;
								app.mov_next_chk = false;
							}
							next_msg_set(app, 0);
						}
					}
					// In this wait, drawing is cleared on every call and bit 0 of
					// shared_data.sys_window_flg is set.
					cptDraw_clr(app, bup_not_clr);
					shared_data.sys_window_flg |= 1;
				}
				else if (app.scr_msg_wait == 4 || app.scr_msg_wait == 8)
				{
					// Waits 4 and 8 apply the page's codes and clear it. The wait and mode are
					// saved before scr_msg_clr and restored after it, as 9 for 8 and as 3 with its
					// mode for 4. old_scr_msg_wait 1 keeps the next end marker from adding a key
					// wait.
					scr_msg_code_set(app);
					cptDraw_clr(app, app.bup_not_clr);
					app.old_scr_msg_wait = 1;
					int scr_msg_wait = app.scr_msg_wait;
					int scr_msg_wait_mode = app.scr_msg_wait_mode;
					scr_msg_clr(app, 0);
					if (scr_msg_wait == 8)
					{
						app.scr_msg_wait = 9;
					}
					else
					{
						app.scr_msg_wait = 3;
						app.scr_msg_wait_mode = scr_msg_wait_mode;
					}
					mes_chr_make_chk(app);
					shared_data.sys_window_flg |= 1;
				}
				else if (msgParsed == 0 && (app.efe_draw_flg == 0 || (app.efe_draw_flg & 0x80) != 0) && (shared_data.effect_req_cnt <= app.tefe_lock_cnt || app.gamPha == KEY_DIR_MAX))
				{
					// Text advance happens when nothing was parsed this call and no effect is
					// running. The trigger is a held select without mov_next_flg, finished
					// movement with mov_next_flg, or a null message whose 0x80 effect has no key
					// wait. A trigger first completes the reveal and sets joy_wait to 3. Only a
					// later one, with the text fully shown, stops the sound and calls
					// next_msg_set. None of this happens while scr_msg_draw_chk is above 0.
					if ((app.msg_null_flg == 0 && !app.mov_next_flg && ((app.joyCntPad & _KEY_DIR_SELECT) != 0L || (app.joyCnt & _KEY_DIR_SELECT) != 0L)) || (app.mov_next_flg && (app.move_chr_cnt == 0 || (app.move_aft_eve != -1 && app.move_chr_cnt == 1))) || (app.msg_null_flg == 1 && (app.efe_draw_flg & 0x80) != 0 && app.efe_draw_key_wait == 0))
					{
						if (app.joyCntPad == 0L)
						{
							app.joyCntPadCnt = 10L;
						}
						if ((app.efe_draw_flg & 0x80) != 0 && app.efe_draw_key_wait == 0)
						{
							app.scr_msg_put_cnt = app.scr_msg_cnt_max;
						}
						app.mov_next_flg = false;
						if (app.scr_msg_draw_chk <= 0)
						{
							if (app.scr_msg_put_cnt < app.scr_msg_cnt_max)
							{
								app.scr_msg_put_cnt = app.scr_msg_cnt_max;
								app.joy_wait = 3L;
							}
							else
							{
								snd_stop(app, 1);
								next_msg_set(app, 1);
							}
						}
					}
					else
					{
						// Otherwise the reveal grows by scr_msg_cnt_add per call unless
						// not_flip_cnt holds it, and it is clamped to scr_msg_cnt_max. sys_save[6]
						// of 2 shows the whole page at once. The count from before the step goes
						// to isPlayMessageSound, and Time.time is stored when that returns true.
						int scr_msg_put_cnt = app.scr_msg_put_cnt;
						if (app.not_flip_cnt == 0)
						{
							app.scr_msg_put_cnt += app.scr_msg_cnt_add;
						}
						if (app.scr_msg_put_cnt >= app.scr_msg_cnt_max || app.sys_save[6] == 2)
						{
							app.scr_msg_put_cnt = app.scr_msg_cnt_max;
						}
						if (isPlayMessageSound(scr_msg_put_cnt))
						{
							app.time_f = Time.time;
						}
					}
				}
				else
				{
					// The same reveal step is used when bytes were parsed this call or an effect
					// is running. With mov_next_flg set, the effect is stepped here as well.
					int scr_msg_put_cnt = app.scr_msg_put_cnt;
					if (app.not_flip_cnt == 0)
					{
						app.scr_msg_put_cnt += app.scr_msg_cnt_add;
					}
					if (app.scr_msg_put_cnt >= app.scr_msg_cnt_max || app.sys_save[6] == 2)
					{
						app.scr_msg_put_cnt = app.scr_msg_cnt_max;
					}
					if (app.mov_next_flg && app.efe_draw_flg != 0)
					{
						if ((app.efe_draw_flg & 0x80) == 0)
						{
							disp_efe_ctrl(app);
						}
						else
						{
							app.efe_draw_flg = 0;
						}
					}
					if (isPlayMessageSound(scr_msg_put_cnt))
					{
						app.time_f = Time.time;
					}
				}
			}
			// Reached after every path of the message branch that does not return early.
			result = 1;
		}
		else
		{
			// No message is open, so script opcodes are run from scr_idx. Operands are read with
			// get_scr_code at scr_idx, +2, +4 and so on. Each handler moves scr_idx past its
			// operands or to a jump target. The loop ends when an opcode opens a message
			// (scr_msg_idx no longer -1) or sets stop.
			int arg0 = 0;
			int arg1 = 0;
			int arg2 = 0;
			int arg3 = 0;
			int arg4 = 0;
			int actionIdx = 0;
			int setValue = 0;
			int tableAddr = 0;
			int indexAddr = 0;
			int tableIdx = 0;
			int workIdx = 0;
			int stop = 0;
			// Choice numbering starts fresh for each script run.
			app.uin_sindo = 0;
			// The shop message flag is dropped once no message is open.
			if (app.scr_msg_idx == -1 && app.scr_msg_shop_msg_flg != 0)
			{
				app.scr_msg_shop_msg_flg = 0;
			}
			do
			{
				// scr_idx moves past the opcode before its handler runs. A handler that must run
				// again on the next call steps it back by one and sets stop.
				int op = get_scr_code(app, app.scr_idx++, 0);
				switch (op)
				{
				// Opcode 23 sets scr_flg[arg0] to arg1. Flags 230 to 399 get a nonzero value only
				// when flg_eve_sys_set_chk allows index arg0 - 230, while writing 0 always goes
				// through. KEY_SENSOR_INIT and 65 are also passed to scr_flg_set.
				case 23:
					arg0 = get_scr_code(app, app.scr_idx, 1);
					arg1 = get_scr_code(app, app.scr_idx + 2, 1);
					if (arg1 == 0 || arg0 < 230 || arg0 >= 400 || flg_eve_sys_set_chk(app, arg0 - 230))
					{
						app.scr_flg[arg0] = (sbyte)arg1;
						if (arg0 == KEY_SENSOR_INIT || arg0 == 65)
						{
							scr_flg_set(app, arg0, arg1);
						}
					}
					// Writing flag 1 turns the eve_chr_num character one direction back, wrapping
					// from 0 to 3. Flags KEY_SENSOR_INIT, 58 and 65 set to 1 with the matching
					// scr_flg[KEY_DIR_23] state record the player's direction and call
					// world_ride_pos_set. Flag KEY_DIR_23 set to 2 with kakoi_hit_chk positive
					// resets the air ship offset.
					if (arg0 == 1)
					{
						app.gchr_muki[app.eve_chr_num]--;
						if (app.gchr_muki[app.eve_chr_num] < 0)
						{
							app.gchr_muki[app.eve_chr_num] = 3;
						}
					}
					else if (arg0 == KEY_SENSOR_INIT && arg1 == 1 && app.scr_flg[KEY_DIR_23] == 1)
					{
						app.scr_flg[KEY_DIR_25] = app.gchr_muki[app.plyIdx];
						world_ride_pos_set(app, 0, 2, app.gchr_muki[app.plyIdx]);
					}
					else if (arg0 == 58 && arg1 == 1 && app.scr_flg[KEY_DIR_23] == 2)
					{
						app.scr_flg[KEY_DIR_26] = app.gchr_muki[app.plyIdx];
						world_ride_pos_set(app, 1, 2, app.gchr_muki[app.plyIdx]);
					}
					else if (arg0 == 65 && arg1 == 1 && app.scr_flg[KEY_DIR_23] == 5)
					{
						app.scr_flg[KEY_DIR_17] = app.gchr_muki[app.plyIdx];
						world_ride_pos_set(app, 2, 2, app.gchr_muki[app.plyIdx]);
					}
					else if (arg0 == KEY_DIR_23 && arg1 == 2 && kakoi_hit_chk(app, 2) > 0)
					{
						app.air_ship_ofy = 0;
						app.air_ship_addy = KEY_DIR_SC_UP;
					}
					// Every flag write except to KEY_DIR_22 sets chrMakChk, which the end opcode
					// uses to refresh characters.
					app.scr_idx += 4;
					if (arg0 != KEY_DIR_22)
					{
						app.chrMakChk = true;
					}
					break;
				// Opcode 24 sets scr_hensu[arg0]. 4080 stores a trophy number and 4081 applies it
				// through scr_trophy_set, and both skip the store by making arg0 -1. For 263, a
				// value of 3 becomes srnd modulo scr_hensu[459] + 1 and 14 becomes 30000 +
				// makParDat[0]. Any other value except 2 becomes 0.
				case 24:
					arg0 = get_scr_code(app, app.scr_idx, 3);
					arg1 = get_scr_code(app, app.scr_idx + 2, 1);
					if (arg0 == 4080)
					{
						code_trophy_num = arg1;
						arg0 = -1;
					}
					else if (arg0 == 4081)
					{
						scr_trophy_set(app, code_trophy_num, arg1);
						arg0 = -1;
					}
					else if (arg0 == 263 && arg1 != 2)
					{
						if (arg1 == 3)
						{
							arg1 = srnd(app) % (app.scr_hensu[459] + 1);
						}
						else if (arg1 == 14)
						{
							arg1 = 30000 + app.makParDat[0];
						}
						else
						{
							arg1 = 0;
						}
					}
					if (arg0 >= 0)
					{
						app.scr_hensu[arg0] = (short)arg1;
					}
					// Writing 439 drives event selection. 0 sets scr_hensu[436] to 9999, runs
					// eve_msg_go_chk_sub, and sets flag 230 + map_msg_eve when it is below 7000
					// and allowed. 1 runs eve_msg_go_chk, and 2 runs the sub check on
					// scr_hensu[436]. Writing 9998 to 436 replaces it with chk_event's result, and
					// writing 462 builds the shop menu.
					if (arg0 == 439)
					{
						if (arg1 == 0)
						{
							arg2 = 9999;
							app.scr_hensu[436] = (short)arg2;
							eve_msg_go_chk_sub(app, (short)arg2);
							if (arg2 == 9999)
							{
								arg3 = 230 + app.map_msg_eve;
								if (arg3 < 7000 && flg_eve_sys_set_chk(app, arg3 - 230))
								{
									app.scr_flg[arg3] = 1;
								}
							}
						}
						else if (arg1 == 1)
						{
							eve_msg_go_chk(app);
						}
						else if (arg1 == 2)
						{
							eve_msg_go_chk_sub(app, app.scr_hensu[436]);
						}
					}
					else if (arg0 == 436 && arg1 == 9998)
					{
						app.scr_hensu[436] = chk_event(app, 0, app.scr_hensu[1251]);
					}
					else if (arg0 == 462)
					{
						shop_menu_make(app, app.scr_hensu[462], app.makParDat[0]);
					}
					app.scr_idx += 4;
					app.chrMakChk = true;
					break;
				case 25:
					// Opcode 25 jumps to the third operand when scr_flg[arg0] equals arg1.
					// Otherwise it skips its three operands.
					arg0 = get_scr_code(app, app.scr_idx, 1);
					arg1 = get_scr_code(app, app.scr_idx + 2, 1);
					arg2 = get_scr_code(app, app.scr_idx + 4, 2);
					if (app.scr_flg[arg0] == arg1)
					{
						app.scr_idx = arg2;
					}
					else
					{
						app.scr_idx += 6;
					}
					break;
				case 26:
					// Opcode 26 jumps when chk_hensu, given the second, third and first operands,
					// returns nonzero.
					arg0 = get_scr_code(app, app.scr_idx, 1);
					arg1 = get_scr_code(app, app.scr_idx + 2, 3);
					arg2 = get_scr_code(app, app.scr_idx + 4, 1);
					arg3 = get_scr_code(app, app.scr_idx + 6, 2);
					if (chk_hensu(app, arg1, arg2, arg0) != 0)
					{
						app.scr_idx = arg3;
					}
					else
					{
						app.scr_idx += 8;
					}
					break;
				case 27:
				case 28:
					// Opcodes 27 and 28 copy a flag, when op equals KEY_DIR_13, or otherwise a
					// variable into work slot arg0.
					arg0 = get_scr_code(app, app.scr_idx, 2);
					if (op == KEY_DIR_13)
					{
						arg1 = get_scr_code(app, app.scr_idx + 2, 1);
						arg1 = app.scr_flg[arg1];
					}
					else
					{
						arg1 = get_scr_code(app, app.scr_idx + 2, 3);
						arg1 = app.scr_hensu[arg1];
					}
					set_scr_work(app, arg0, arg1);
					app.scr_idx += 4;
					break;
				case 22:
				case 37:
					// Opcodes 22 and 37 look up a message by two values through chk_scr_msg. A
					// value above 65535 left in scr_work32 by opcode 38 replaces the second
					// operand once and is then cleared. When a message is found the buffers are
					// cleared, which ends the loop.
					app.joy_wait = 3L;
					arg0 = get_scr_code(app, app.scr_idx, (op == KEY_DIR_8) ? 2 : 1);
					if (app.scr_work32 != 0)
					{
						arg1 = app.scr_work32;
						app.scr_work32 = 0;
					}
					else
					{
						arg1 = get_scr_code(app, app.scr_idx + 2, 1);
					}
					app.scr_msg_idx = chk_scr_msg(app, arg0, arg1);
					if (app.scr_msg_idx != -1)
					{
						scr_msg_clr(app, 0);
					}
					app.scr_idx += 4;
					break;
				case 21:
				case 32:
					// Opcodes 21 and 32 store an operand in a work slot; the operand width depends
					// on whether op equals KEY_DIR_7.
					arg1 = get_scr_code(app, app.scr_idx + 2, (op == KEY_DIR_7) ? 1 : 2);
					arg0 = get_scr_code(app, app.scr_idx, 2);
					set_scr_work(app, arg0, arg1);
					app.scr_idx += 4;
					break;
				case 9:
					// Opcodes 9 to 14 compare two operands (==, !=, <, >, <=, >=) and jump to the
					// third when the test holds, otherwise they skip six positions.
					arg0 = get_scr_code(app, app.scr_idx, 1);
					arg1 = get_scr_code(app, app.scr_idx + 2, 1);
					if (arg0 == arg1)
					{
						app.scr_idx = get_scr_code(app, app.scr_idx + 4, 2);
					}
					else
					{
						app.scr_idx += 6;
					}
					break;
				case 10:
					arg0 = get_scr_code(app, app.scr_idx, 1);
					arg1 = get_scr_code(app, app.scr_idx + 2, 1);
					if (arg0 != arg1)
					{
						app.scr_idx = get_scr_code(app, app.scr_idx + 4, 2);
					}
					else
					{
						app.scr_idx += 6;
					}
					break;
				case 11:
					arg0 = get_scr_code(app, app.scr_idx, 1);
					arg1 = get_scr_code(app, app.scr_idx + 2, 1);
					if (arg0 < arg1)
					{
						app.scr_idx = get_scr_code(app, app.scr_idx + 4, 2);
					}
					else
					{
						app.scr_idx += 6;
					}
					break;
				case 12:
					arg0 = get_scr_code(app, app.scr_idx, 1);
					arg1 = get_scr_code(app, app.scr_idx + 2, 1);
					if (arg0 > arg1)
					{
						app.scr_idx = get_scr_code(app, app.scr_idx + 4, 2);
					}
					else
					{
						app.scr_idx += 6;
					}
					break;
				case 13:
					arg0 = get_scr_code(app, app.scr_idx, 1);
					arg1 = get_scr_code(app, app.scr_idx + 2, 1);
					if (arg0 <= arg1)
					{
						app.scr_idx = get_scr_code(app, app.scr_idx + 4, 2);
					}
					else
					{
						app.scr_idx += 6;
					}
					break;
				case 14:
					arg0 = get_scr_code(app, app.scr_idx, 1);
					arg1 = get_scr_code(app, app.scr_idx + 2, 1);
					if (arg0 >= arg1)
					{
						app.scr_idx = get_scr_code(app, app.scr_idx + 4, 2);
					}
					else
					{
						app.scr_idx += 6;
					}
					break;
				case 15:
				case 16:
				case 17:
				case 18:
				case 19:
					// Arithmetic opcodes read the first operand field twice, once as the value
					// (arg0) and once as the destination (arg2), so the result goes back to the
					// same slot. Division or remainder by zero gives 0.
					arg0 = get_scr_code(app, app.scr_idx, 1);
					arg2 = get_scr_code(app, app.scr_idx, 2);
					arg1 = get_scr_code(app, app.scr_idx + 2, 1);
					switch (op)
					{
					case 15:
						arg0 += arg1;
						break;
					case 16:
						arg0 -= arg1;
						break;
					case 17:
						arg0 *= arg1;
						break;
					case 18:
						if (arg1 == 0)
						{
							arg0 = 0;
						}
						else
						{
							arg0 /= arg1;
						}
						break;
					case 19:
						if (arg1 == 0)
						{
							arg0 = 0;
						}
						else
						{
							arg0 %= arg1;
						}
						break;
					}
					set_scr_work(app, arg2, arg0);
					app.scr_idx += 4;
					break;
				case 255:
					// Opcode 255 only skips one operand.
					app.scr_idx += 2;
					break;
				case 0:
					// Opcode 0 ends the run. If a flag write asked for it and scr_hensu[252] is
					// nonzero, characters are rebuilt when scr_action_chk matches the first make
					// table; chrMakChk is cleared either way.
					if (app.chrMakChk && app.scr_hensu[252] != 0)
					{
						if (scr_action_chk(app, app.scr_hensu[252], tbl_make_base[0], tbl_make_makFlg[0]) >= 0)
						{
							char_make_ctrl(app);
						}
						app.chrMakChk = false;
					}
					stop = 1;
					break;
				case 4:
					// Opcode 4 is a table jump. It reads an index at indexAddr and jumps to the
					// address stored at tableAddr + index * 2, so base 100 with index 3 reads
					// address 106.
					tableAddr = get_scr_code(app, app.scr_idx, 2);
					indexAddr = get_scr_code(app, app.scr_idx + 2, 2);
					tableIdx = get_scr_code(app, indexAddr, 1);
					tableAddr += tableIdx * 2;
					app.scr_idx = get_scr_code(app, tableAddr, 2);
					break;
				case 1:
					app.scr_idx = get_scr_code(app, app.scr_idx, 2);
					break;
				case 35:
					// Opcode 35 is a table call, with the same lookup as opcode 4, that pushes
					// scr_idx + 4 as its return address. Calls are made only while fewer than
					// seven return addresses are stacked in ret_idx.
					if (app.ret_cnt < 7)
					{
						tableAddr = get_scr_code(app, app.scr_idx, 2);
						indexAddr = get_scr_code(app, app.scr_idx + 2, 2);
						tableIdx = get_scr_code(app, indexAddr, 1);
						tableAddr += tableIdx * 2;
						app.ret_idx[app.ret_cnt++] = app.scr_idx + 4;
						app.scr_idx = get_scr_code(app, tableAddr, 2);
					}
					break;
				case 29:
				case 30:
					// Opcodes 29 and 30 call the address in their operand and return to scr_idx +
					// 2; the operand width depends on whether op equals KEY_DIR_15.
					if (app.ret_cnt < 7)
					{
						app.ret_idx[app.ret_cnt++] = app.scr_idx + 2;
						app.scr_idx = get_scr_code(app, app.scr_idx, (op == KEY_DIR_15) ? 2 : 1);
					}
					break;
				case 31:
					// Opcode 31 returns to the last pushed address and does nothing when the stack
					// is empty.
					if (app.ret_cnt > 0)
					{
						app.scr_idx = app.ret_idx[--app.ret_cnt];
					}
					break;
				case 2:
					// Opcode 2 opens the message at the operand address directly and clears the
					// buffers.
					app.joy_wait = 3L;
					app.scr_msg_idx = get_scr_code(app, app.scr_idx, 2);
					app.scr_idx += 2;
					scr_msg_clr(app, 0);
					break;
				case 3:
					// Opcode 3 stores a value in a work slot, where a value of 0 is stored as 1
					// and a negative slot is skipped.
					setValue = get_scr_code(app, app.scr_idx, 1);
					if (setValue == 0)
					{
						setValue = 1;
					}
					workIdx = get_scr_code(app, app.scr_idx + 2, 2);
					if (workIdx >= 0)
					{
						set_scr_work(app, workIdx, setValue);
					}
					app.scr_idx += 4;
					break;
				case 6:
				case 7:
				case 8:
				{
					// Opcodes 6 to 8 check an action against the make tables picked by op - 6.
					// Without a match nothing else happens. On a match, actionIdx + 1 is the
					// address of its data: 6 rebuilds characters, 7 reads a state into
					// scr_hensu[254], and 8 reads a message address.
					int actionNo = get_scr_code(app, app.scr_idx, 2);
					app.scr_idx += 2;
					int makeBase = tbl_make_base[op - 6];
					actionIdx = scr_action_chk(app, actionNo, makeBase, tbl_make_makFlg[op - 6]);
					if (actionIdx < 0)
					{
						break;
					}
					actionIdx++;
					switch (op)
					{
					case 6:
						char_make_ctrl(app);
						break;
					case 7:
						app.scr_hensu[254] = (short)get_byte_code(app, actionIdx);
						if (app.gchr_flg[app.plyIdx] == 0)
						{
							int scr_hensu = app.scr_hensu[254];
							// State 4 or KEY_DIR_8, with the player's gchr_flg at 0, rebuilds
							// characters and stops the run.
							if (scr_hensu == 4 || scr_hensu == KEY_DIR_8)
							{
								char_make_ctrl(app);
								stop = 1;
							}
						}
						break;
					case 8:
						app.scr_msg_idx = get_scr_code(app, actionIdx, 2);
						break;
					}
					break;
				}
				case 33:
					// Opcode 33 is a warp. It clears warp characters, routes and zoom, and reads
					// its operand only while the player's hp is nonzero; 99 gives worpFlg 3 and
					// anything else 4.
					worp_chr_clr(app);
					GSYS.route_ctrl_init(1);
					zoom_ty = (zoom_tx = -1);
					if (app.gchr_hp[app.plyIdx] != 0)
					{
						efe_wait_set(app, 1);
						arg0 = get_scr_code(app, app.scr_idx, 1);
						app.worpPosX = -1;
						if (arg0 == 99)
						{
							app.worpFlg = 3;
						}
						else
						{
							app.worpFlg = 4;
						}
						// One parameter names a map, or sets only scr_hensu[257] to 3 for 192 to
						// 196. More than three give position, direction and map. Exactly three
						// warp the character at once with chara_worp. None rebuild the map from
						// scr_hensu[460] * 4 + scr_hensu[461], so 2 and 1 give 9.
						if (app.makParCnt == 1)
						{
							if (app.makParDat[0] >= 192 && app.makParDat[0] <= 196)
							{
								app.scr_hensu[257] = (short)3;
							}
							else
							{
								app.worpMap = app.makParDat[0];
								app.scr_hensu[257] = (short)6;
							}
						}
						else if (app.makParCnt > 3)
						{
							app.worpPosX = app.makParDat[0];
							app.worpPosY = app.makParDat[1];
							app.worpMuki = (sbyte)app.makParDat[2];
							app.worpMap = app.makParDat[3];
							app.scr_hensu[257] = (short)6;
						}
						else if (app.makParCnt == 3)
						{
							chara_worp(app, (short)app.makParDat[0], (short)app.makParDat[1], (sbyte)app.makParDat[2]);
							if (app.scr_tobi_flg != 0)
							{
								app.scr_tobi_flg = 2;
							}
						}
						else if (app.makParCnt == 0)
						{
							app.worpMap = (app.scr_hensu[460] << 2) + app.scr_hensu[461];
							app.scr_hensu[257] = (short)6;
						}
						app.scr_idx += 2;
					}
					break;
				case 34:
					// Opcode 34 repeats on later calls until chr_mov_ctrl reports the movement
					// done.
					arg0 = get_scr_code(app, app.scr_idx, 2);
					if (chr_mov_ctrl(app, arg0))
					{
						app.scr_idx += 2;
					}
					else
					{
						app.scr_idx--;
						stop = 1;
					}
					break;
				case 36:
					// Opcode 36 sets item_chk_cnt from its third operand and, unless the item is
					// 65535, stores item_chk's result in scr_flg[1].
					arg0 = get_scr_code(app, app.scr_idx, 1);
					arg1 = get_scr_code(app, app.scr_idx + 2, 1);
					app.item_chk_cnt = get_scr_code(app, app.scr_idx + 4, 1);
					if (arg0 != 65535)
					{
						app.scr_flg[1] = (sbyte)item_chk(app, arg0, arg1);
					}
					app.scr_idx += 6;
					break;
				case 38:
					arg0 = get_scr_code(app, app.scr_idx, 1);
					// Opcode 38 with 6666 packs scr_hensu[449] as 20000 + high byte * 1000 + low
					// byte, so 0x0203 gives 22003.
					if (arg0 == 6666)
					{
						arg0 = get_scr_code(app, app.scr_idx, 2);
						arg1 = 20000 + ((app.scr_hensu[449] >> 8) & 0xFF) * 1000 + (app.scr_hensu[449] & 0xFF);
						set_scr_work(app, arg0, arg1);
						app.scr_idx += 2;
						break;
					}
					// Otherwise the base value is scr_hensu[261], with 200 read as 0.
					arg0 = get_scr_code(app, app.scr_idx, 2);
					arg1 = app.scr_hensu[261];
					if (arg1 == 200)
					{
						arg1 = 0;
					}
					sbyte useParams = 1;
					// With four or more parameters, makParDat[2] names a flag and makParDat[3] a
					// rule. Rule 0 needs the flag clear, and any other rule needs it to be 1, 2 or
					// 4. A failed rule gives 8888.
					if (app.makParCnt >= 4)
					{
						if (app.makParDat[3] == 0)
						{
							if (app.scr_flg[app.makParDat[2]] != 0)
							{
								useParams = 0;
							}
						}
						else if (app.scr_flg[app.makParDat[2]] != 1 && app.scr_flg[app.makParDat[2]] != 2 && app.scr_flg[app.makParDat[2]] != 4)
						{
							useParams = 0;
						}
					}
					if (useParams != 0)
					{
						// Three or more parameters give 30000 + p0 * 10000 + p1 * 100 + p2 % 100,
						// so 1, 2 and 3 give 40203. Fewer give (p1 or the base) % 1000 + p0 *
						// 1000, so p0 2 and p1 1500 give 2500.
						if (app.makParCnt >= 3)
						{
							arg1 = app.makParDat[2] % 100;
							arg1 += 30000 + app.makParDat[0] * 10000 + app.makParDat[1] * 100;
						}
						else
						{
							if (app.makParCnt >= 2)
							{
								arg1 = app.makParDat[1];
							}
							arg1 %= 1000;
							if (app.makParCnt >= 1)
							{
								arg1 += app.makParDat[0] * 1000;
							}
						}
					}
					else
					{
						arg1 = 8888;
					}
					// A result over 65535 cannot be set as work, so it waits in scr_work32 for the
					// next message opcode; for example p0 of 4 with three parameters gives at
					// least 70000.
					app.scr_work32 = 0;
					if (arg1 > 65535)
					{
						app.scr_work32 = arg1;
					}
					else
					{
						set_scr_work(app, arg0, arg1);
					}
					app.scr_idx += 2;
					break;
				case 39:
				{
					// Opcode 39 opens a treasure box. Its row of 14 entries in tbox_data starts at
					// makParDat[0] * 14, with the item at entry 3, the count at 4, and a
					// multiplier or ticket value at 5. scr_flg[3] set to 99 beforehand makes this
					// a check without giving anything.
					arg0 = get_scr_code(app, app.scr_idx, 2);
					int checkOnly = 0;
					int isPoint = 0;
					int isMoney = 0;
					int isNothing = 0;
					int isTicket = 0;
					int itemId = -1;
					int tboxOfs = app.makParDat[0] * 14;
					int itemNo = (itemId = tbox_data[tboxOfs + 3]);
					int itemCnt = tbox_data[tboxOfs + 4];
					app.scr_tbox_msg_flg = 1;
					if (app.scr_flg[3] == 99)
					{
						checkOnly = 1;
					}
					// 3000 is an empty box, 4000 money, 4001 a ticket, and a number past
					// item_dat_tbl is points. tboxOfs is reused as the category written to
					// scr_flg[3]: 10 empty, 6 money, 5 points, 11 ticket, 1 weapon, or the item
					// group.
					if (itemNo == 3000)
					{
						isNothing = 1;
					}
					else if (itemNo == 4000)
					{
						isMoney = 1;
					}
					else if (itemNo == 4001)
					{
						isTicket = 1;
					}
					else if (item_dat_tbl.Length <= itemNo)
					{
						isPoint = 1;
					}
					if (isNothing != 0)
					{
						if (checkOnly != 0)
						{
							app.scr_flg[2] = 1;
						}
						app.item_col_idx2 = -1;
						app.item_col_idx = 10;
						app.code_put_work_str[0] = "";
						app.code_put_work[0] = itemCnt;
						tboxOfs = 10;
						itemId = 65535;
					}
					else if (isMoney != 0)
					{
						// Money is the count times a nonzero multiplier, plus the count times the
						// number of item 376 held; 50 with multiplier 2 and one item 376 gives
						// 200. The total is capped at 99999 when given. A check reports 2 when the
						// cap would be passed, and a zero amount reports 3.
						int total = sint_get(app, app.scr_hensu, 416);
						if (tbox_data[tboxOfs + 5] != 0)
						{
							itemCnt *= tbox_data[tboxOfs + 5];
						}
						itemCnt += itemCnt * get_have_item_num(app, 376, 1);
						total += itemCnt;
						if (checkOnly == 0)
						{
							if (total > 99999)
							{
								total = 99999;
							}
							sint_set(app, app.scr_hensu, 416, total);
							app.scr_flg[2] = 1;
						}
						else
						{
							app.scr_flg[2] = 1;
							if (total > 99999)
							{
								app.scr_flg[2] = 2;
							}
						}
						app.item_col_idx2 = -1;
						app.item_col_idx = 14;
						if (itemCnt == 0)
						{
							app.scr_flg[2] = 3;
							app.code_put_work_str[0] = "";
						}
						else
						{
							app.code_put_work_str[0] = string.Format(GTEXT.TEXT.no426, itemCnt);
						}
						app.code_put_work[0] = 1;
						tboxOfs = 6;
						itemId = 65535;
					}
					else if (isPoint != 0)
					{
						// Points follow the same rules without the item bonus, capped at 99999999.
						int total = sint_get(app, app.scr_hensu, 469);
						if (tbox_data[tboxOfs + 5] != 0)
						{
							itemCnt *= tbox_data[tboxOfs + 5];
						}
						total += itemCnt;
						if (checkOnly == 0)
						{
							if (total > 99999999)
							{
								total = 99999999;
							}
							sint_set(app, app.scr_hensu, 469, total);
							app.scr_flg[2] = 1;
						}
						else
						{
							app.scr_flg[2] = 1;
							if (total > 99999999)
							{
								app.scr_flg[2] = 2;
							}
						}
						app.item_col_idx2 = -1;
						app.item_col_idx = 14;
						if (itemCnt == 0)
						{
							app.scr_flg[2] = 3;
							app.code_put_work_str[0] = "";
						}
						else
						{
							app.code_put_work_str[0] = string.Format(GTEXT.TEXT.no428, itemCnt);
						}
						app.code_put_work[0] = 1;
						tboxOfs = 5;
						itemId = 65535;
					}
					else if (isTicket != 0)
					{
						// A ticket reports 2, stores its count in scr_hensu[478], and puts entry 5
						// minus 1 (or 0) in work slot arg0. checkOnly 2 lets the box open without
						// storing an item id.
						app.scr_flg[2] = 2;
						app.scr_hensu[478] = (short)itemCnt;
						app.scr_tbox_msg_flg = 0;
						checkOnly = 2;
						if (tbox_data[tboxOfs + 5] != 0)
						{
							set_scr_work(app, arg0, tbox_data[tboxOfs + 5] - 1);
						}
						else
						{
							set_scr_work(app, arg0, 0);
						}
						app.item_col_idx2 = -1;
						app.item_col_idx = 10;
						app.code_put_work_str[0] = "";
						app.code_put_work[0] = itemCnt;
						tboxOfs = 11;
					}
					else if (item_dat_tbl[itemNo][0] == 1)
					{
						// A weapon copies the nine bytes from entry 5 into tbox_wep_param[1..9],
						// with [0] set to 1 if any is nonzero. More than two nonzero bytes give
						// quality paramCnt / 2, so 5 gives 2, and the quality selects the
						// col_idx_tbl entry.
						int quality = 0;
						int paramCnt = 0;
						for (int i = 0; i < app.tbox_wep_param.Length; i++)
						{
							app.tbox_wep_param[i] = 0;
						}
						for (int i = 0; i < 9; i++)
						{
							app.tbox_wep_param[i + 1] = (short)(tbox_data[tboxOfs + 5 + i] & 0xFF);
							if (app.tbox_wep_param[i + 1] != 0)
							{
								app.tbox_wep_param[0] = 1;
								paramCnt++;
							}
						}
						if (paramCnt > 2)
						{
							quality = paramCnt / 2;
						}
						app.item_col_idx2 = item_icon_ptn_get(app, itemNo);
						app.item_col_idx = col_idx_tbl[quality];
						item_chk(app, itemId, 2);
						app.code_put_work_str[0] = get_wep_name_code(app, itemId, app.tbox_wep_param[1], quality, 1);
						app.code_put_work[0] = itemCnt;
						tboxOfs = 1;
					}
					else
					{
						// Other items take colour index 10 plus their group, and item_chk mode 3
						// uses the box count.
						app.item_col_idx2 = item_icon_ptn_get(app, itemNo);
						app.item_col_idx = 10 + get_item_group(app, itemNo);
						app.item_chk_cnt = itemCnt;
						item_chk(app, itemId, 3);
						app.code_put_work_str[0] = item_nam_tbl[itemId];
						app.code_put_work[0] = itemCnt;
						tboxOfs = get_item_group(app, itemNo);
					}
					checkDisableMessageSound();
					checkGetItemTbox();
					// scr_hensu[479] and scr_flg[3] pass the shown amount and the category on to
					// the message.
					app.scr_hensu[479] = (short)app.code_put_work[0];
					app.scr_flg[3] = (sbyte)tboxOfs;
					// Unless only checking, a sound plays, which is sound 11 except for an empty
					// result or a ticket. When eve_chr_num - tboxIdx is below KEY_DIR_18 and below
					// the map's item count, the box is marked open, counter 1267 is raised by 1,
					// and the mini map is updated.
					if (checkOnly == 0 || checkOnly == 2)
					{
						if (app.scr_flg[2] != 3 && tboxOfs != 11)
						{
							snd_req_sub(app, 11, 3);
						}
						else
						{
							snd_req_sub(app, KEY_DIR_10, 1);
						}
						int eve_chr_num = app.eve_chr_num;
						int boxNo = eve_chr_num - app.tboxIdx;
						int mapItemCnt = get_map_item_cnt(app, app.scr_hensu[460], app.scr_hensu[461]);
						if (boxNo < KEY_DIR_18 && mapItemCnt > 0 && eve_chr_num - app.tboxIdx < mapItemCnt)
						{
							tbox_open(app, app.scr_hensu[460], boxNo);
							Update_Counter(app, 1267, 1);
							tbx_open_set(app, eve_chr_num);
							mini_map_point_set(app, app.gchr_x[eve_chr_num], app.gchr_y[eve_chr_num], app.gchr_atr_size_x[eve_chr_num], app.gchr_atr_size_y[eve_chr_num], -1);
						}
					}
					// Work slot arg0 gets the item id, which is 65535 for empty, money and points.
					if (checkOnly == 0)
					{
						arg1 = itemId;
						set_scr_work(app, arg0, arg1);
					}
					app.scr_idx += 2;
					break;
				}
				case 40:
					// Opcode 40 stores the table entry chosen as in opcode 4 in a work slot.
					arg0 = get_scr_code(app, app.scr_idx, 2);
					tableAddr = get_scr_code(app, app.scr_idx + 2, 2);
					indexAddr = get_scr_code(app, app.scr_idx + 4, 2);
					tableIdx = get_scr_code(app, indexAddr, 1);
					tableAddr += tableIdx * 2;
					arg1 = get_scr_code(app, tableAddr, 2);
					set_scr_work(app, arg0, arg1);
					app.scr_idx += 6;
					break;
				case 41:
					// Opcode 41 copies makParDat[arg1] into a work slot when that many parameters
					// exist.
					arg1 = get_scr_code(app, app.scr_idx, 1);
					if (app.makParCnt > arg1)
					{
						arg0 = get_scr_code(app, app.scr_idx + 2, 2);
						set_scr_work(app, arg0, app.makParDat[arg1]);
					}
					app.scr_idx += 4;
					break;
				case 42:
					// Opcode 42 runs an effect over several calls. The first call starts it and
					// repeats the opcode, and later calls step disp_efe_ctrl until it returns
					// true, then skip the five operands and clear efe_draw_flg.
					arg0 = get_scr_code(app, app.scr_idx, 1);
					if (app.efe_draw_flg == 0)
					{
						arg1 = get_scr_code(app, app.scr_idx + 2, 1);
						arg2 = get_scr_code(app, app.scr_idx + 4, 1);
						arg3 = get_scr_code(app, app.scr_idx + 6, 1);
						arg4 = get_scr_code(app, app.scr_idx + 8, 1);
						efe_set(app, arg0, arg1, arg2, arg3, arg4);
						app.scr_idx--;
						stop = 1;
					}
					else if (disp_efe_ctrl(app))
					{
						app.scr_idx += 10;
						app.efe_draw_flg = 0;
					}
					else
					{
						app.scr_idx--;
						stop = 1;
					}
					break;
				case 45:
					// Opcode 45 plays a sound below KEY_DIR_24, where 5555 takes the low byte of
					// makParDat[0].
					arg0 = get_scr_code(app, app.scr_idx, 1);
					if (arg0 == 5555)
					{
						arg0 = app.makParDat[0] & 0xFF;
					}
					if (arg0 < KEY_DIR_24)
					{
						snd_req_sub(app, arg0, 1);
					}
					app.scr_idx += 2;
					break;
				case 43:
					// Opcode 43 controls music. 9996 replays scr_snd_memo, 9997 saves the last
					// sound number into it, 9999 stops, 9998 plays the map's music, and any other
					// value plays that number.
					arg0 = get_scr_code(app, app.scr_idx, 1);
					if (arg0 == 9996)
					{
						bgm_req(app, scr_snd_memo);
					}
					else if (arg0 == 9997)
					{
						scr_snd_memo = Slb.SndDrv.last_snd_no;
					}
					else if (arg0 == 9999)
					{
						snd_stop(app, 0);
					}
					else if (arg0 == 9998)
					{
						map_bgm_req_set(app);
					}
					else
					{
						bgm_req(app, arg0);
					}
					app.scr_idx += 2;
					break;
				case 44:
					// Opcode 44 skips one operand without acting on it.
					app.scr_idx += 2;
					break;
				case 46:
					// Opcode 46 builds a table: 0 builds the event field map table for the work
					// index, and 1 builds the item count table.
					setValue = get_scr_code(app, app.scr_idx, 1);
					workIdx = get_scr_code(app, app.scr_idx + 2, 2);
					if (workIdx >= 0)
					{
						switch (setValue)
						{
						case 0:
							make_eve_field_map_tbl(app, workIdx);
							break;
						case 1:
							makeItemNumTbxTbl(app);
							break;
						}
					}
					app.scr_idx += 4;
					break;
				case 5:
					// Opcodes 5 and 20 do nothing and read no operand.
					break;
				case 20:
					break;
				}
			}
			while (app.scr_msg_idx == -1 && stop == 0);
			// scr_flg[KEY_DIR_21] is cleared after every script run.
			app.scr_flg[KEY_DIR_21] = 0;
		}
		// 1 after the message branch and 0 after the script branch.
		return result;
	}
}
