/*
 * Runs one frame of the in-game menu through menu_ctrl, which reads the shared app state and key
 * masks (joyTrg, joyOldOffTrg, joyCnt) and then takes one branch of a priority chain: the
 * open/close timer, the item-use screen, the skill-use screen, an open sub-menu, the cancel key, a
 * confirm or shortcut key, or plain cursor movement. Item and skill effects are written straight
 * into the scr_hensu array through sint_get2/sint_add2/sint_set2 and stat_add_set, and results are
 * reported through dialog. Sub-menus are entered through a table of init delegates indexed by
 * selMnu, and from then on menu_exec drives them. Every path ends by OR-ing mnuFlg into cptDrw.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class gameSystem
{
	/// <summary>
	/// Works almost entirely on the app object passed in; the instance fields menu_ret_req_flg,
	/// menu_ret_cancel_flg, menu_ret_snd_cancel_flg, delegate_idx, idxTopChangeMenu and memSelMnu,
	/// plus shared_data, are the only other state it reads or writes.
	/// </summary>
	private void menu_ctrl(gameSystem.GameLib app)
	{
		// idx is reused for several jobs: loop counter, shortcut key index and the previous cursor
		// position. Each branch assigns it before reading it.
		int idx;
		// scAct records a shortcut action for this frame. On the item screen, 1 means use on the
		// current target and 2 or 3 set max_use_mode. At the top level, 1 stops the entry from
		// opening this frame and 3 rotates the leader.
		int scAct = 0;
		// The soft-key layout is set to 3 only while bit 1048576 of mnuFlg is clear and
		// kakin_shop_flg is 0 or 2. It falls back to 0 when selMnu is 1 with an effect still
		// drawing, or while the menu is still sliding (menu_pos_spd_x non-zero).
		if ((app.mnuFlg & 1048576) == 0)
		{
			int kakin_shop_flg = app.kakin_shop_flg;
			if (kakin_shop_flg == 0 || kakin_shop_flg == 2)
			{
				app.sftKeyChg = 3;
				if (app.selMnu == 1 && app.efe_draw_flg != 0 || app.menu_pos_spd_x != 0)
				{
					app.sftKeyChg = 0;
				}
			}
		}
		// The status image loader runs every frame, before any input is handled.
		this.menu_stat_img_load(app);
		// A press of soft key 114 is turned into the _KEY_DIR_21 bit of joyOldOffTrg, so the
		// top-level branch below treats it as the leader-rotation key (scAct 3). The second
		// argument is whether mnuFlg equals KEY_DIR_18 exactly.
		if (IsButtonDownSoftKey(114, app.mnuFlg == KEY_DIR_18))
		{
			app.joyOldOffTrg |= _KEY_DIR_21;
		}
		// quickKey from soft key 115 can by itself reach the gamPha 82 switch below. That happens
		// only when no earlier branch of the chain caught the frame and show_chr_sel and
		// menu_act_time are both 0.
		bool quickKey = false;
		if (IsButtonDownSoftKey(115, true))
		{
			quickKey = true;
		}
		// menu_act_time is a frame timer. Negative values count up to 0 and positive values count
		// down. While it is non-zero, no input is processed and sftKeyChg stays 0.
		if (app.menu_act_time != 0)
		{
			app.sftKeyChg = 0;
			if (app.menu_act_time < 0)
			{
				app.menu_act_time += 1;
			}
			else if (app.menu_act_time > 0)
			{
				app.menu_act_time -= 1;
				// The timer reaching 0 from above closes the menu. mnuFlg is cleared completely,
				// and -33 and -257 are ~32 and ~256, so only those bits of cptDrw and joyTrg are
				// dropped. With MENU_OPEN_TIME - 1 set by the cancel key, closing therefore takes
				// that many frames.
				if (app.menu_act_time == 0)
				{
					app.map_rewrite_flg = 1;
					app.mnuFlg = 0;
					shared_data.key_spr_not_draw = 0;
					app.cptDrw &= -33;
					app.scr_hensu[258] = 0;
					app.joyTrg &= -257L;
					app.sftKeyChg = 2;
					// Only in phase KEY_DIR_SC_DN are the menu return chain and the top objects
					// released here. In that case sftKeyChg2 ends at 5 and the player waits 5
					// frames before the next move.
					if (app.gamPha == KEY_DIR_SC_DN)
					{
						this.kill_menu_ret_all(app);
						app.sftKeyChg2 = 0;
						app.sftKeyChg2 = 5;
						this.menuTopObjRelease(app);
						app.ply_next_pos_wait = 5;
					}
				}
			}
		}
		else if ((app.mnuFlg & 268435584) != 0)
		{
			// Entered when mnuFlg has bit 128 or bit 268435456 (together 268435584).
			// use_item_wait_cnt is started at KEY_DIR_6 after the last unit of an item is used,
			// and counts down to KEY_DIR_1. After that, a select press or a joyOldOffTrg bit in
			// 33024 (32768 + 256) leaves the item screen.
			if (app.use_item_wait_cnt != 0)
			{
				if (app.use_item_wait_cnt > KEY_DIR_1)
				{
					app.use_item_wait_cnt -= 1;
				}
				if (app.use_item_wait_cnt <= KEY_DIR_1 && ((app.joyTrg & _KEY_DIR_SELECT) != 0L || (app.joyOldOffTrg & 33024L) != 0L))
				{
					if ((app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0L)
					{
						this.snd_req_sub(app, KEY_DIR_10, 1);
					}
					else
					{
						this.snd_req_sub(app, KEY_DIR_10, 1);
					}
					// Leaving the screen resets the use state, clears bit 128 (-129 is ~128) and
					// re-initialises the selector on selGrp with 5 rows. selSys returns to 0 when
					// the held list is empty.
					app.use_item_wait_cnt = 0;
					app.use_item_num = -1;
					app.use_item_chr = -1;
					app.item_use_mode = 0;
					app.mnuFlg &= -129;
					this.efe_all_reset(0, 0);
					if (app.have_item_list_max <= 0)
					{
						app.selSys = 0;
					}
					this.sel_ctrl_init(app, 1, app.selGrp, 5);
					app.sub_cock_draw_cancel_flg = 0;
					app.sftKeyChg2 = 0;
				}
			}
			else if ((app.mnuFlg & 268435456) != 0 && app.genFlg != 0)
			{
				// Gradual-adjust mode, reached with bit 268435456 and genFlg set. selEqu is a
				// start delay counted down to 0. After that, genCnt moves one step per frame
				// toward selOpt, and 9999 marks it as arrived. Example: selOpt 3 and genCnt 0
				// reach 3 three frames after the delay, and then selEqu becomes 9999.
				if (app.selEqu != 9999 && app.selEqu > 0)
				{
					app.selEqu -= 1;
				}
				if (app.selEqu == 0)
				{
					if (app.genCnt != app.selOpt)
					{
						if (app.selOpt < 0)
						{
							app.genCnt -= 1;
						}
						else if (app.selOpt > 0)
						{
							app.genCnt += 1;
						}
					}
					else
					{
						app.selEqu = 9999;
					}
				}
				else if (app.selEqu == 9999 && app.genCnt == app.selOpt && ((app.joyTrg & _KEY_DIR_SELECT) != 0L || (app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0L || (app.joyOldOffTrg & _KEY_DIR_1) != 0L))
				{
					// On confirm, genCnt is added to slot KEY_DIR_5 + genFlg - 1 and the result is
					// clamped to 0..100, so 95 + 10 is stored as 100. If no units of the item
					// remain, item use ends by clearing bit 268435456 (-268435457 is its
					// complement).
					this.snd_req_sub(app, KEY_DIR_10, 1);
					app.scr_hensu[KEY_DIR_5 + app.genFlg - 1] += (short)app.genCnt;
					if (app.scr_hensu[KEY_DIR_5 + app.genFlg - 1] < 0)
					{
						app.scr_hensu[KEY_DIR_5 + app.genFlg - 1] = 0;
					}
					else if (app.scr_hensu[KEY_DIR_5 + app.genFlg - 1] > 100)
					{
						app.scr_hensu[KEY_DIR_5 + app.genFlg - 1] = 100;
					}
					app.genFlg = 0;
					if (this.get_have_item_num(app, app.use_item_num, 0) == 0)
					{
						app.use_item_num = -1;
						app.use_item_chr = -1;
						app.item_use_mode = 0;
						app.mnuFlg &= -268435457;
						this.efe_all_reset(0, 0);
						app.sub_cock_draw_cancel_flg = 0;
						if (app.have_item_list_max <= 0)
						{
							app.selSys = 0;
						}
					}
				}
			}
			else
			{
				// Target shortcuts only count when neither select nor soft1 is pressed. Mask
				// 51540639744 is 51539607552 + 1032192. A bit in the first part gives scAct 2 or
				// 3, because get_sc_key_idx is offset by KEY_DIR_6. A bit in 1032192 picks a party
				// slot: a new slot moves the cursor, or uses the item at once in item_use_mode 2,
				// and the slot already selected uses the item.
				scAct = 0;
				if ((app.joyTrg & _KEY_DIR_SELECT) == 0L && (app.joyOldOffTrg & _KEY_DIR_SOFT1) == 0L && (app.joyOldOffTrg & 51540639744L) != 0L)
				{
					if ((app.joyOldOffTrg & 51539607552L) != 0L)
					{
						scAct = 2 + this.get_sc_key_idx(app.joyOldOffTrg & 51539607552L) - KEY_DIR_6;
					}
					else
					{
						idx = this.get_sc_key_idx(app.joyOldOffTrg & 1032192L);
						if (app.selUse != idx)
						{
							app.selUse = idx;
							if (app.item_use_mode == 2)
							{
								scAct = 1;
							}
							else
							{
								this.sel_ctrl_init(app, 1, app.selUse, app.player_max);
							}
						}
						else
						{
							scAct = 1;
						}
					}
				}
				if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || (app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0L || scAct != 0)
				{
					int skipRedraw = 0;
					int useCount = 1;
					int sndPlayed = 0;
					// An item is applied on a select press (unless max_use_flg is 2) or on scAct
					// 1, in mode 1 or in mode 2 with a non-zero target. In mode 2 with selUse 0,
					// select falls through to the cancel branch. While max_use_flg is 2, select is
					// swallowed by the max-use branch.
					if ((((app.joyTrg & _KEY_DIR_SELECT) != 0L && app.max_use_flg != 2) || scAct == 1) && (app.item_use_mode == 1 || (app.selUse != 0 && app.item_use_mode == 2)))
					{
						if (app.max_use_flg != 0)
						{
							app.max_use_flg = 1;
						}
						// With max_use_mode on, useCount is the stored count in scr_flg[720 + item
						// id]. Each effect loop below then repeats up to that many passes, and
						// with more than one pass it stops at the first pass that changes nothing.
						if (app.max_use_mode != 0)
						{
							useCount = (int)app.scr_flg[720 + (int)app.have_item_list[app.itemIdx]];
						}
						int useOk = 1;
						int effectCnt = 0;
						int waitCancel = 0;
						int sndDone = 0;
						int usedCnt = 0;
						app.joy_wait = 3L;
						// itemAttr is column 0 of the item's row. Without its KEY_DIR_2 bit
						// nothing is applied and dialog no327 is shown. Mode 4 skips every effect.
						sbyte itemAttr = (sbyte)this.item_dat_tbl[(int)app.have_item_list[app.itemIdx]][0];
						if (app.item_use_mode != 4)
						{
							if ((itemAttr & KEY_DIR_2) != 0)
							{
								// effType is column 2 of the item's row and selects the effect
								// family. Values up to 8 heal HP by item_heal_hp_add_tbl[effType -
								// 1]. From 6 to 8 the heal targets every leader returned by
								// leader_num_get instead of the selected slot.
								int effType = (int)this.item_dat_tbl[(int)app.have_item_list[app.itemIdx]][2];
								int[] healVal = new int[2];
								int statVal = 0;
								int useLoop;
								int limit;
								int maxedCnt;
								short addVal;
								string msg;
								int leaderNum = 1;
								// scr_hensu[1211 + slot] holds the character id in each party
								// slot. -1 marks an empty slot, and the heal loops skip empty
								// slots.
								int chrId = (int)app.scr_hensu[1211 + app.selUse];
								if (effType <= 8)
								{
									if (effType >= 6)
									{
										leaderNum = this.leader_num_get(app);
									}
									for (useLoop = 0; useLoop < useCount; useLoop++)
									{
										effectCnt = 0;
										for (idx = 0; idx < leaderNum; idx++)
										{
											int slot;
											if (leaderNum > 1)
											{
												slot = idx;
											}
											else
											{
												slot = app.selUse;
											}
											// The heal amount is split into two halves. If a half
											// is larger than the missing HP (max from chr_para_get
											// param 8 minus current from sint_get2), the surplus
											// moves to the other half. Example: table 100, max 500
											// and current 480 give a half of 50 against a gap of
											// 20, so healVal becomes {20, 80}. Only k = 0 runs, so
											// only healVal[0] is applied.
											healVal[0] = (healVal[1] = (int)this.item_heal_hp_add_tbl[effType - 1] / 2);
											for (int k = 0; k < 1; k++)
											{
												chrId = (int)app.scr_hensu[1211 + (slot + k * 4)];
												if (chrId != -1)
												{
													if (healVal[k] > this.chr_para_get(app, chrId, 8) - this.sint_get2(app, app.scr_hensu, 555 + chrId, 1276 + chrId))
													{
														if (k == 0)
														{
															healVal[1] += healVal[0] - (this.chr_para_get(app, chrId, 8) - this.sint_get2(app, app.scr_hensu, 555 + chrId, 1276 + chrId));
															healVal[0] = this.chr_para_get(app, chrId, 8) - this.sint_get2(app, app.scr_hensu, 555 + chrId, 1276 + chrId);
														}
														else
														{
															healVal[0] += healVal[1] - (this.chr_para_get(app, chrId, 8) - this.sint_get2(app, app.scr_hensu, 555 + chrId, 1276 + chrId));
															healVal[1] = this.chr_para_get(app, chrId, 8) - this.sint_get2(app, app.scr_hensu, 555 + chrId, 1276 + chrId);
														}
													}
												}
												else
												{
													healVal[0] = (healVal[1] = (int)this.item_heal_hp_add_tbl[effType - 1]);
												}
											}
											// Only living characters (current HP > 0) below max HP
											// are healed, and the result is capped at max. A dead
											// or full target sets useOk to 0, but another leader
											// healed in the same pass still counts in effectCnt.
											// sndPlayed keeps the heal sound to once per use.
											for (int k = 0; k < 1; k++)
											{
												chrId = (int)app.scr_hensu[1211 + (slot + k * 4)];
												if (chrId >= 0)
												{
													limit = this.chr_para_get(app, chrId, 8);
													if (this.sint_get2(app, app.scr_hensu, 555 + chrId, 1276 + chrId) < limit)
													{
														if (this.sint_get2(app, app.scr_hensu, 555 + chrId, 1276 + chrId) > 0)
														{
															this.sint_add2(app, app.scr_hensu, 555 + chrId, 1276 + chrId, healVal[k]);
															if (this.sint_get2(app, app.scr_hensu, 555 + chrId, 1276 + chrId) > limit)
															{
																this.sint_set2(app, app.scr_hensu, 555 + chrId, 1276 + chrId, limit);
															}
															app.cptDrw |= 2;
															if (sndPlayed == 0)
															{
																this.snd_req_sub(app, KEY_DIR_4, 1);
																sndPlayed = 1;
															}
															sndDone = 1;
															effectCnt++;
														}
														else
														{
															useOk = 0;
														}
													}
													else
													{
														useOk = 0;
													}
												}
											}
										}
										// usedCnt counts passes that healed anyone. useOk can be 0
										// while usedCnt is positive, and the consumption test
										// below accepts either, so a partial heal still uses up
										// the item.
										if (effectCnt != 0)
										{
											usedCnt++;
										}
										else if (useCount > 1)
										{
											break;
										}
									}
									if (usedCnt == 0)
									{
										app.dialogFlg = 2;
										this.dialog(app, GTEXT.TEXT.no276);
									}
								}
								else if (effType == KEY_DIR_28)
								{
									// Acts only while scr_hensu[4308] is 0. Otherwise the dialog
									// flag is set without a message or sound, and the generic
									// sound at the end plays.
									app.dialogFlg = 2;
									if (app.scr_hensu[4308] == 0)
									{
										this.drop_item_use_time_save(app);
										this.snd_req_sub(app, KEY_DIR_18, 1);
										sndDone = 1;
										this.dialog(app, GTEXT.TEXT.no277);
									}
								}
								else if (effType == KEY_DIR_24)
								{
									// scr_hensu[1255] becomes 100 * 4 = 400, doubled to 800 when
									// column 1 is 1. Column 1 is also stored in encount_off_mode.
									// The whole menu then closes in this same frame.
									app.scr_hensu[1256] = 0;
									app.scr_hensu[1255] = 100;
									app.scr_hensu[1255] = (short)((int)app.scr_hensu[1255] * 4);
									if (this.item_dat_tbl[(int)app.have_item_list[app.itemIdx]][1] == 1)
									{
										app.scr_hensu[1255] = (short)((int)app.scr_hensu[1255] * 2);
									}
									this.snd_req_sub(app, KEY_DIR_18, 1);
									sndDone = 1;
									app.scr_hensu[254] = KEY_DIR_23;
									app.scr_hensu[251] = 1;
									app.map_rewrite_flg = 1;
									app.mnuFlg = 0;
									app.scr_hensu[258] = 0;
									app.sftKeyChg = 0;
									app.sftKeyChg2 = 0;
									app.not_flip_cnt = 2;
									app.encount_off_mode = (byte)this.item_dat_tbl[(int)app.have_item_list[app.itemIdx]][1];
									this.kill_menu_ret_all(app);
									shared_data.key_spr_not_draw = 0;
									this.menuTopObjRelease(app);
								}
								else if ((effType >= KEY_DIR_17 && effType < KEY_DIR_24) || effType == 71 || effType == 74 || effType == 75)
								{
									// Stat-raising family; the target must be alive, otherwise the
									// item fails with no322. The cap compared against
									// get_stat(..., 2) is 99999 for KEY_DIR_17, 9999 for
									// KEY_DIR_18 and 999 for the rest. maxedCnt counts capped
									// stats for the failure messages.
									if (this.sint_get2(app, app.scr_hensu, 555 + chrId, 1276 + chrId) > 0)
									{
										limit = 999;
										if (effType == KEY_DIR_17)
										{
											limit = 99999;
										}
										else if (effType == KEY_DIR_18)
										{
											limit = 9999;
										}
										maxedCnt = 0;
										if (effType == 74 || effType == 75)
										{
											int[] addTbl = new int[6];
											bool[] pick = new bool[4];
											int canAdd = 0;
											// For effType 74, column 1 picks KEY_DIR_SC_UP or
											// KEY_DIR_11 as the step. For effType 75 the step is
											// set again inside the loop.
											if (this.item_dat_tbl[(int)app.have_item_list[app.itemIdx]][1] == 0)
											{
												addVal = KEY_DIR_SC_UP;
											}
											else
											{
												addVal = KEY_DIR_11;
											}
											for (useLoop = 0; useLoop < useCount; useLoop++)
											{
												effectCnt = 0;
												// For effType 74, stats 2..5 still below the cap are
												// counted in pickNum and capped ones in maxedCnt. Up
												// to two distinct stats are then picked at random
												// with srnd % 4, and idx-- retries a repeat or a
												// capped stat. pickNum counts only uncapped stats,
												// so the retry loop can always finish.
												if (effType == 74)
												{
													canAdd = 0;
													int pickNum = 0;
													for (idx = 0; idx < 4; idx++)
													{
														if (this.get_stat(app, chrId, 2 + idx, 2) < limit)
														{
															canAdd = 1;
															pickNum++;
														}
														else if (this.get_stat(app, chrId, 2 + idx, 2) >= limit)
														{
															maxedCnt++;
														}
														pick[idx] = false;
													}
													if (canAdd != 0)
													{
														if (pickNum > 2)
														{
															pickNum = 2;
														}
														for (idx = 0; idx < pickNum; idx++)
														{
															int pickIdx = this.srnd(app) % 4;
															if (this.get_stat(app, chrId, 2 + pickIdx, 2) < limit && !pick[pickIdx])
															{
																pick[pickIdx] = true;
															}
															else
															{
																idx--;
															}
														}
														// Each picked stat is raised by addVal, and the
														// per-stat totals across all passes build up in
														// addTbl[2 + idx] for the message.
														for (idx = 0; idx < 4; idx++)
														{
															if (pick[idx])
															{
																statVal = this.get_stat(app, chrId, 2 + idx, 2);
																if (statVal < limit)
																{
																	this.stat_add_set(app, chrId, 2 + idx, addVal, 1);
																	effectCnt++;
																	addTbl[2 + idx] += addVal;
																}
															}
														}
													}
												}
												else
												{
													// For effType 75, only stat 0 is raised (by
													// KEY_DIR_ANA_ALL or 100) while it is below 99999,
													// and current HP is then refilled to max. A capped
													// stat 0 adds 2 to maxedCnt per pass, through the
													// else-if and the !pick[0] check, which matches the
													// "< 2" test below.
													if (this.item_dat_tbl[(int)app.have_item_list[app.itemIdx]][1] == 0)
													{
														addVal = KEY_DIR_ANA_ALL;
													}
													else
													{
														addVal = 100;
													}
													canAdd = 0;
													pick[0] = (pick[1] = false);
													if (this.get_stat(app, chrId, 0, 2) < 99999)
													{
														canAdd = 1;
														pick[0] = true;
													}
													else if (this.get_stat(app, chrId, 0, 2) >= 99999)
													{
														maxedCnt++;
													}
													if (!pick[0])
													{
														maxedCnt++;
													}
													if (canAdd != 0 && this.get_stat(app, chrId, 0, 2) < 99999 && pick[0])
													{
														this.stat_add_set(app, chrId, 0, addVal, 1);
														effectCnt++;
														addTbl[0] += addVal;
														this.sint_set2(app, app.scr_hensu, 555 + chrId, 1276 + chrId, this.chr_para_get(app, chrId, 8));
													}
												}
												if (effectCnt != 0)
												{
													usedCnt++;
												}
												else if (useCount > 1)
												{
													break;
												}
											}
											// With no successful pass, fewer capped markers than
											// the stats checked (4 for 74, 2 for 75) give no278. A
											// fully capped target instead gets no279 as the sub
											// line and no280 or no281.
											app.dialogFlg = 2;
											if (usedCnt == 0)
											{
												useOk = 0;
												if ((effType == 74 && maxedCnt < 4) || (effType == 75 && maxedCnt < 2))
												{
													this.dialog(app, GTEXT.TEXT.no278);
												}
												else
												{
													app.diaSubStr = GTEXT.TEXT.no279;
													if (effType == 74)
													{
														this.dialog(app, GTEXT.TEXT.no280);
													}
													else
													{
														this.dialog(app, GTEXT.TEXT.no281);
													}
												}
											}
											else
											{
												string subMsg = "";
												this.snd_req_sub(app, KEY_DIR_18, 1);
												sndDone = 1;
												app.cptDrw |= 2;
												msg = "";
												// The first two raised stats go into msg joined by
												// no289, and any further ones go into subMsg joined
												// by no292. Passes can pick different stats, so up
												// to four can appear. The closing text no294 goes on
												// msg when at most two were shown, and no295 goes on
												// subMsg otherwise.
												if (effType == 74)
												{
													string[] statNames = new string[]
													{
														GTEXT.TEXT.no284,
														GTEXT.TEXT.no285,
														GTEXT.TEXT.no286,
														GTEXT.TEXT.no287
													};
													int shownCnt = 0;
													for (idx = 0; idx < 4; idx++)
													{
														if (addTbl[2 + idx] != 0)
														{
															if (shownCnt < 2)
															{
																if (msg != "")
																{
																	msg += GTEXT.TEXT.no289;
																}
																msg = msg + statNames[idx] + GTEXT.TEXT.no290 + addTbl[2 + idx];
															}
															else
															{
																if (subMsg != "")
																{
																	subMsg += GTEXT.TEXT.no292;
																}
																subMsg = subMsg + statNames[idx] + GTEXT.TEXT.no293 + addTbl[2 + idx];
															}
															shownCnt++;
														}
													}
													if (shownCnt < 3)
													{
														msg += GTEXT.TEXT.no294;
													}
													else
													{
														subMsg += GTEXT.TEXT.no295;
													}
												}
												else
												{
													// effType 75 reports a single HP line built from the
													// total in addTbl[0].
													string[] hpNames = new string[]
													{
														GTEXT.TEXT.no296
													};
													for (idx = 0; idx < 1; idx++)
													{
														if (addTbl[idx] != 0)
														{
															if (msg != "")
															{
																msg += ", ";
															}
															msg = msg + hpNames[idx] + " " + addTbl[idx];
														}
													}
													msg += GTEXT.TEXT.no300;
												}
												app.diaSubStr = subMsg;
												// The empty-stock notice appears when the held count
												// minus usedCnt is 0 or less, for example holding 3
												// and using 3 passes. It goes into dia_sub_str[0]
												// when subMsg already fills diaSubStr, and into
												// diaSubStr otherwise.
												if (this.get_have_item_num(app, app.use_item_num, 0) - usedCnt <= 0)
												{
													if (subMsg != "")
													{
														app.dia_sub_str[0] = string.Format(GTEXT.TEXT.no302, item_nam_tbl[(int)app.use_item_num]);
													}
													else
													{
														app.diaSubStr = string.Format(GTEXT.TEXT.no303, item_nam_tbl[(int)app.use_item_num]);
													}
												}
												this.dialog(app, msg);
											}
										}
										else if (effType == KEY_DIR_23 || effType == 71)
										{
											// Fixed-step family. KEY_DIR_23 adds 2 or 5 (by column
											// 1) to every stat 2..5 below the cap. effType 71 adds
											// 10 or KEY_DIR_6 to stat 0 (cap 99999) and stat 1
											// (cap 9999). totalAdd grows by addVal once per
											// successful pass, not per stat, so three passes of +2
											// report 6.
											int totalAdd = 0;
											int canAdd = 0;
											if (this.item_dat_tbl[(int)app.have_item_list[app.itemIdx]][1] == 0)
											{
												addVal = 2;
											}
											else
											{
												addVal = 5;
											}
											for (useLoop = 0; useLoop < useCount; useLoop++)
											{
												effectCnt = 0;
												if (effType == KEY_DIR_23)
												{
													canAdd = 0;
													for (idx = 0; idx < 4; idx++)
													{
														if (this.get_stat(app, chrId, 2 + idx, 2) < limit)
														{
															canAdd = 1;
														}
														else if (this.get_stat(app, chrId, 2 + idx, 2) >= limit)
														{
															maxedCnt++;
														}
													}
													if (canAdd != 0)
													{
														for (idx = 0; idx < 4; idx++)
														{
															statVal = this.get_stat(app, chrId, 2 + idx, 2);
															if (statVal < limit)
															{
																this.stat_add_set(app, chrId, 2 + idx, addVal, 1);
																effectCnt++;
															}
														}
													}
												}
												else
												{
													if (this.item_dat_tbl[(int)app.have_item_list[app.itemIdx]][1] == 0)
													{
														addVal = 10;
													}
													else
													{
														addVal = KEY_DIR_6;
													}
													canAdd = 0;
													if (this.get_stat(app, chrId, 0, 2) < 99999)
													{
														canAdd = 1;
													}
													else if (this.get_stat(app, chrId, 0, 2) >= 99999)
													{
														maxedCnt++;
													}
													if (this.get_stat(app, chrId, 1, 2) < 9999)
													{
														canAdd = 1;
													}
													else if (this.get_stat(app, chrId, 1, 2) >= 9999)
													{
														maxedCnt++;
													}
													if (canAdd != 0)
													{
														if (this.get_stat(app, chrId, 0, 2) < 99999)
														{
															this.stat_add_set(app, chrId, 0, addVal, 1);
															effectCnt++;
														}
														if (this.get_stat(app, chrId, 1, 2) < 9999)
														{
															this.stat_add_set(app, chrId, 1, addVal, 1);
															effectCnt++;
														}
													}
												}
												if (effectCnt != 0)
												{
													usedCnt++;
													totalAdd += addVal;
												}
												else if (useCount > 1)
												{
													break;
												}
											}
											app.dialogFlg = 2;
											if (usedCnt == 0)
											{
												useOk = 0;
												// The failure text depends on whether every checked
												// stat was capped: 4 stats for KEY_DIR_23 and 2 for
												// effType 71.
												if ((effType == KEY_DIR_23 && maxedCnt < 4) || (effType == 71 && maxedCnt < 2))
												{
													this.dialog(app, GTEXT.TEXT.no304);
												}
												else
												{
													app.diaSubStr = GTEXT.TEXT.no305;
													if (effType == KEY_DIR_23)
													{
														this.dialog(app, GTEXT.TEXT.no306);
													}
													else
													{
														this.dialog(app, GTEXT.TEXT.no307);
													}
												}
											}
											else
											{
												this.snd_req_sub(app, KEY_DIR_18, 1);
												sndDone = 1;
												app.cptDrw |= 2;
												if (effType == KEY_DIR_23)
												{
													msg = string.Format(GTEXT.TEXT.no308, this.get_str_large_num(app, totalAdd, 1));
												}
												else
												{
													msg = string.Format(GTEXT.TEXT.no309, this.get_str_large_num(app, totalAdd, 1));
												}
												if (this.get_have_item_num(app, app.use_item_num, 0) - usedCnt <= 0)
												{
													app.diaSubStr = string.Format(GTEXT.TEXT.no310, item_nam_tbl[(int)app.use_item_num]);
												}
												this.dialog(app, msg);
											}
										}
										else
										{
											// Single-stat family. The stat index is effType -
											// KEY_DIR_17, and statNames has six entries, so that
											// index must stay below 6.
											string[] statNames = new string[]
											{
												GTEXT.TEXT.no311,
												GTEXT.TEXT.no312,
												GTEXT.TEXT.no313,
												GTEXT.TEXT.no314,
												GTEXT.TEXT.no315,
												GTEXT.TEXT.no316
											};
											int totalAdd = 0;
											for (useLoop = 0; useLoop < useCount; useLoop++)
											{
												effectCnt = 0;
												this.get_stat(app, chrId, effType - KEY_DIR_17, 0);
												statVal = this.get_stat(app, chrId, effType - KEY_DIR_17, 2);
												if (statVal < limit)
												{
													// With column 1 at 0 the step is fixed: 10 for
													// KEY_DIR_17, 5 for KEY_DIR_18 and 1 otherwise. With
													// any other value it is random: srnd % 11 +
													// KEY_DIR_6, srnd % 4 + 7 (7..10) or srnd % 2 + 2 (2
													// or 3).
													if (this.item_dat_tbl[(int)app.have_item_list[app.itemIdx]][1] == 0)
													{
														addVal = 1;
														if (effType == KEY_DIR_17)
														{
															addVal = 10;
														}
														else if (effType == KEY_DIR_18)
														{
															addVal = 5;
														}
													}
													else
													{
														addVal = (short)(this.srnd(app) % 2 + 2);
														if (effType == KEY_DIR_17)
														{
															addVal = (short)(this.srnd(app) % 11 + KEY_DIR_6);
														}
														else if (effType == KEY_DIR_18)
														{
															addVal = (short)(this.srnd(app) % 4 + 7);
														}
													}
													this.stat_add_set(app, chrId, effType - KEY_DIR_17, addVal, 1);
													// Raising either of the first two stats refills
													// current HP to the new max from chr_para_get param
													// 8.
													if (effType == KEY_DIR_17 || effType == KEY_DIR_18)
													{
														this.sint_set2(app, app.scr_hensu, 555 + chrId, 1276 + chrId, this.chr_para_get(app, chrId, 8));
													}
													app.cptDrw |= 2;
													if (sndPlayed == 0)
													{
														this.snd_req_sub(app, KEY_DIR_18, 1);
														sndPlayed = 1;
													}
													sndDone = 1;
													effectCnt++;
													totalAdd += addVal;
												}
												else
												{
													useOk = 0;
													if (statVal >= limit)
													{
														maxedCnt = 1;
													}
												}
												if (effectCnt != 0)
												{
													usedCnt++;
												}
												else if (useCount > 1)
												{
													break;
												}
											}
											app.dialogFlg = 2;
											if (usedCnt == 0)
											{
												// maxedCnt stays 0 when nothing was capped, which
												// gives no317. A capped stat shows no318 and no319
												// with the stat's name.
												if (maxedCnt == 0)
												{
													this.dialog(app, GTEXT.TEXT.no317);
												}
												else
												{
													app.diaSubStr = GTEXT.TEXT.no318;
													this.dialog(app, string.Format(GTEXT.TEXT.no319, statNames[effType - KEY_DIR_17]));
												}
											}
											else
											{
												msg = string.Format(GTEXT.TEXT.no320, statNames[effType - KEY_DIR_17], this.get_str_large_num(app, totalAdd, 1));
												if (this.get_have_item_num(app, app.use_item_num, 0) - usedCnt <= 0)
												{
													app.diaSubStr = string.Format(GTEXT.TEXT.no321, item_nam_tbl[(int)app.use_item_num]);
												}
												this.dialog(app, msg);
											}
										}
									}
									else
									{
										useOk = 0;
										app.dialogFlg = 2;
										this.dialog(app, GTEXT.TEXT.no322);
									}
								}
								else if (effType == KEY_DIR_26)
								{
									// Closes the menu at once. When the map_escape_tbl row for
									// scr_hensu[421] starts with a negative value, scr_hensu[425]
									// is set to 2 if it was 0 and the use fails. The item counts
									// as used only while scr_hensu[425] is still 0, and then
									// ply_atr_now_eve and bk_talk_id are reset to -1.
									app.scr_hensu[254] = KEY_DIR_19;
									app.scr_hensu[251] = 1;
									app.map_rewrite_flg = 1;
									app.mnuFlg = 0;
									app.scr_hensu[258] = 0;
									app.sftKeyChg = 0;
									app.sftKeyChg2 = 0;
									app.not_flip_cnt = 2;
									if (this.map_escape_tbl[(int)app.scr_hensu[421]][0] < 0)
									{
										if (app.scr_hensu[425] == 0)
										{
											app.scr_hensu[425] = 2;
										}
										useOk = 0;
									}
									app.item_use_mode = 0;
									if (app.scr_hensu[425] == 0)
									{
										app.ply_atr_now_eve = -1;
										app.bk_talk_id = -1;
									}
									else
									{
										useOk = 0;
									}
									this.kill_menu_ret_all(app);
									shared_data.key_spr_not_draw = 0;
									this.menuTopObjRelease(app);
								}
								else if (effType == KEY_DIR_27)
								{
									// Counts the unopened boxes on the map. A map with no items
									// stores 10. Remaining boxes store KEY_DIR_16 with the count
									// in code_put_work[0], for example 5 items with 2 opened gives
									// 3. None remaining stores KEY_DIR_6.
									int openedCnt = 0;
									int itemMax = this.map_item_max_get(app, app.scr_hensu[421]);
									if (itemMax == 0)
									{
										app.scr_hensu[1254] = 10;
									}
									else
									{
										openedCnt = this.tbx_open_num_get(app, app.scr_hensu[460]);
										if (itemMax - openedCnt > 0)
										{
											app.code_put_work[0] = itemMax - openedCnt;
											app.scr_hensu[1254] = KEY_DIR_16;
										}
										else
										{
											app.scr_hensu[1254] = KEY_DIR_6;
										}
									}
									app.dialogFlg = 2;
									int msgType = 0;
									// Only the stored value KEY_DIR_26 makes the use fail with
									// no323. KEY_DIR_6 shows no325, KEY_DIR_16 shows no326 with
									// the count, and any other value shows no324.
									if (app.scr_hensu[1254] == KEY_DIR_26)
									{
										useOk = 0;
										this.dialog(app, GTEXT.TEXT.no323);
									}
									else
									{
										if (app.scr_hensu[1254] == KEY_DIR_6)
										{
											msgType = 3;
										}
										else if (app.scr_hensu[1254] == KEY_DIR_16)
										{
											msgType = 4;
										}
										if (msgType == 0)
										{
											this.dialog(app, GTEXT.TEXT.no324);
										}
										else if (msgType == 3)
										{
											this.dialog(app, GTEXT.TEXT.no325);
										}
										else if (msgType == 4)
										{
											this.dialog(app, string.Format(GTEXT.TEXT.no326, app.code_put_work[0]));
										}
									}
								}
								else if (effType == 62)
								{
									// scr_hensu[1257] is 200 times cel_move_cnt, truncated to
									// short. The menu then closes in this frame, like the
									// KEY_DIR_24 effect.
									app.scr_hensu[1256] = 0;
									app.scr_hensu[1257] = 200;
									app.scr_hensu[1257] = (short)(app.scr_hensu[1257] * cel_move_cnt);
									this.snd_req_sub(app, KEY_DIR_18, 1);
									sndDone = 1;
									app.scr_hensu[254] = KEY_DIR_28;
									app.scr_hensu[251] = 1;
									app.map_rewrite_flg = 1;
									app.mnuFlg = 0;
									app.scr_hensu[258] = 0;
									app.sftKeyChg = 0;
									app.sftKeyChg2 = 0;
									app.not_flip_cnt = 2;
									this.kill_menu_ret_all(app);
									shared_data.key_spr_not_draw = 0;
									this.menuTopObjRelease(app);
								}
							}
							else
							{
								useOk = 0;
								app.dialogFlg = 2;
								this.dialog(app, GTEXT.TEXT.no327);
							}
						}
						else if (app.selUse != 0)
						{
							// In mode 4 no effect is applied. A non-zero target fails, but with
							// selUse 0 useOk stays 1, so the consumption step below still runs.
							useOk = 0;
						}
						// An effect that queued its own sound sets sndDone. Every other path gets
						// the generic KEY_DIR_10 sound here.
						if (sndDone == 0)
						{
							this.snd_req_sub(app, KEY_DIR_10, 1);
						}
						// Consumption needs itemAttr without the KEY_DIR_18 bit, or with the
						// USER_KEY_BUTTON_MAX bit; otherwise no328 is shown. For multi-pass use,
						// item_chk_cnt carries usedCnt into item_chk.
						if (useOk != 0 || effectCnt > 0 || usedCnt > 0)
						{
							if ((itemAttr & KEY_DIR_18) == 0 || (itemAttr & USER_KEY_BUTTON_MAX) != 0)
							{
								if (usedCnt > 0)
								{
									app.item_chk_cnt = usedCnt;
								}
								this.item_chk(app, (int)app.have_item_list[app.itemIdx], 0);
								this.item_reset(app, 4, 2, 1);
								// Items whose column 0 is KEY_DIR_6 check stock with
								// get_have_item_num mode 1, and all others with mode 0. At zero
								// stock, with the menu still open and no dialog, the wait
								// countdown at the top of this branch starts.
								if ((this.item_dat_tbl[(int)app.use_item_num][0] != KEY_DIR_6 && this.get_have_item_num(app, app.use_item_num, 0) == 0) || (this.item_dat_tbl[(int)app.use_item_num][0] == KEY_DIR_6 && this.get_have_item_num(app, app.use_item_num, 1) == 0))
								{
									if (waitCancel == 0 && app.mnuFlg != 0 && app.dialogFlg == 0)
									{
										app.use_item_wait_cnt = KEY_DIR_6;
									}
									app.sftKeyChg2 = 0;
								}
							}
							else
							{
								app.dialogFlg = 2;
								this.dialog(app, GTEXT.TEXT.no328);
							}
						}
						// not_flip_cnt is set to 1 whenever a dialog was raised.
						if (app.dialogFlg != 0)
						{
							app.not_flip_cnt = 1;
						}
					}
					else if (scAct >= 2 || (app.max_use_flg == 2 && (app.joyOldOffTrg & _KEY_DIR_SOFT1) == 0L))
					{
						// scAct 2 and 3 set max_use_mode to 0 and 1. With max_use_flg at 2 and no
						// soft1 press, nothing else happens.
						if (scAct == 2)
						{
							this.snd_req_sub(app, KEY_DIR_10, 1);
							app.max_use_mode = 0;
						}
						else if (scAct == 3)
						{
							this.snd_req_sub(app, KEY_DIR_10, 1);
							app.max_use_mode = 1;
						}
					}
					else
					{
						// Cancel clears the use state and one mode bit. Bit 128 is cleared (with
						// sftKeyChg2 reset) when bit 268435456 is off, and otherwise only bit
						// 268435456 is cleared.
						this.snd_req_sub(app, KEY_DIR_10, 1);
						app.use_item_num = -1;
						app.use_item_chr = -1;
						app.item_use_mode = 0;
						if ((app.mnuFlg & 268435456) == 0)
						{
							app.mnuFlg &= -129;
							app.sftKeyChg2 = 0;
						}
						else
						{
							app.mnuFlg &= -268435457;
						}
						this.efe_all_reset(0, 0);
						this.sel_ctrl_init(app, 1, app.selGrp, 5);
						app.sub_cock_draw_cancel_flg = 0;
					}
					if (skipRedraw == 0)
					{
						app.cptDrw |= 2;
					}
				}
				else if (app.max_use_flg == 2 && (app.joyTrg & 192L) != 0L)
				{
					// While max_use_flg is 2, a joyTrg bit in 192 (128 or 64) toggles max_use_mode
					// between 0 and 1 through & 1.
					this.snd_req_sub(app, KEY_DIR_9, 1);
					app.max_use_mode = (sbyte)((int)(app.max_use_mode + 1) & 1);
				}
				else
				{
					// The cursor moves with sel_ctrl unless max_use_flg is 2. If the cursor stayed
					// put, a joyTrg bit in 9 flips max_use_flg with ~x & 3, which turns 1 into 2
					// and 2 into 1.
					idx = (int)app.selUse;
					if (app.max_use_flg != 2)
					{
						app.selUse = this.sel_ctrl(app);
					}
					if (app.selUse == idx && app.max_use_flg >= 1 && (app.joyTrg & 9L) != 0L)
					{
						this.snd_req_sub(app, KEY_DIR_9, 1);
						app.max_use_flg = (sbyte)(~(int)app.max_use_flg & 3);
					}
				}
			}
		}
		else if ((app.mnuFlg & 8192) != 0)
		{
			// Skill-use screen, with the same wait-then-close pattern as items. The close key mask
			// is 34048 (32768 + 1024 + 256) on joyTrg, and the selector is rebuilt with
			// use_zoku_max rows. A non-zero selMnu returns to character selection.
			if (app.use_item_wait_cnt != 0)
			{
				if (app.use_item_wait_cnt > KEY_DIR_1)
				{
					app.use_item_wait_cnt -= 1;
				}
				if (app.use_item_wait_cnt <= KEY_DIR_1 && (app.joyTrg & 34048L) != 0L)
				{
					if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L)
					{
						this.snd_req_sub(app, KEY_DIR_10, 1);
					}
					else
					{
						this.snd_req_sub(app, KEY_DIR_10, 1);
					}
					app.use_item_wait_cnt = 0;
					app.use_item_chr = -1;
					app.use_item_num = -1;
					app.item_use_mode = 0;
					app.mnuFlg &= -8193;
					this.efe_all_reset(0, 0);
					this.sel_ctrl_init(app, 1, app.selGrp, (int)app.use_zoku_max);
					if (app.selMnu != 0)
					{
						app.show_chr_sel = 1;
						app.sub_cock_draw_cancel_flg = 0;
					}
				}
			}
			else
			{
				scAct = 0;
				// Any target shortcut sets scAct 1, so the skill fires in this same frame. Mode 5
				// also re-initialises the sub selector on the new slot first.
				if ((app.joyTrg & 1280L) == 0L && (app.joyTrg & 1032192L) != 0L)
				{
					idx = this.get_sc_key_idx(app.joyTrg & 1032192L);
					if (app.selUse != idx)
					{
						app.selUse = idx;
						if (app.item_use_mode == 5)
						{
							this.sel_ctrl_sub_init(app, 1, app.selUse, app.player_max, 1, 1);
							scAct = 1;
						}
						else
						{
							scAct = 1;
						}
					}
					else
					{
						scAct = 1;
					}
				}
				if ((app.joyTrg & 1280L) != 0L || scAct != 0)
				{
					if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || scAct != 0)
					{
						// The skill fires in mode 5, or in mode 6 with a non-zero target. cost
						// comes from ace_shouhi_sp_get for the user's battle index. healPoint
						// comes from heal_hp_damage_get using the sum of three scr_hensu values of
						// use_item_chr.
						if (app.item_use_mode == 5 || (app.selUse != 0 && app.item_use_mode == 6))
						{
							int cost = 0;
							int userChrId = (int)app.scr_hensu[1211 + app.show_chr];
							app.joy_wait = 3L;
							int waitCancel = 0;
							int skillNo = (int)app.have_item_list[app.itemIdx];
							int skillType = (int)this.skill_data_tbl[skillNo][2];
							int effect1 = (int)this.skill_data_tbl[skillNo][8];
							int effect2 = (int)this.skill_data_tbl[skillNo][9];
							cost = this.ace_shouhi_sp_get(app, this.btl_tidx_get(app, userChrId), (int)this.skill_data_tbl[skillNo][0], skillNo);
							int healPoint = this.heal_hp_damage_get(app, app.scr_hensu[659 + (int)app.use_item_chr] + (int)app.scr_hensu[747 + (int)app.use_item_chr] + (int)app.scr_hensu[1121 + (int)app.use_item_chr], skillNo, this.btl_tidx_get(app, userChrId), 0);
							int startIdx;
							int endIdx;
							// Skill type 10, or effect 133 in either effect column, targets the
							// selected slot when column 3 is 0 and the whole party (0..player_max
							// - 1) otherwise. Every other skill checks only slot 0.
							if (skillType == 10 || effect1 == 133 || effect2 == 133)
							{
								if (this.skill_data_tbl[skillNo][3] == 0)
								{
									startIdx = (int)app.selUse;
									endIdx = startIdx + 1;
								}
								else
								{
									startIdx = 0;
									endIdx = (int)app.player_max;
								}
							}
							else
							{
								startIdx = 0;
								endIdx = 1;
							}
							int effectCnt = 0;
							int memberId = 0;
							for (idx = startIdx; idx < endIdx; idx++)
							{
								memberId = (int)app.scr_hensu[1211 + idx];
								// With effect KEY_DIR_5, a member that has any bit of 15872 set
								// has its status masked down to bit 16384 alone. That counts as an
								// effect.
								if (effect1 == KEY_DIR_5 || effect2 == KEY_DIR_5)
								{
									if ((app.scr_hensu[1201 + memberId] & 15872) != 0)
									{
										app.scr_hensu[1201 + memberId] &= 16384;
										effectCnt++;
									}
								}
								// Healing uses the same half-split as item healing, with max HP
								// capped at 99999. Only living members below that cap are healed.
								if (skillType == 10 && healPoint > 0 && effect1 != KEY_DIR_5 && effect2 != KEY_DIR_5)
								{
									int[] heal = new int[2];
									heal[0] = (heal[1] = healPoint / 2);
									for (int k = 0; k < 1; k++)
									{
										int targetId = (int)app.scr_hensu[1211 + (idx + k * 4)];
										if (targetId != -1)
										{
											if (heal[k] > this.chr_para_get(app, targetId, 8) - this.sint_get2(app, app.scr_hensu, 555 + targetId, 1276 + targetId))
											{
												if (k == 0)
												{
													heal[1] += heal[0] - (this.chr_para_get(app, targetId, 8) - this.sint_get2(app, app.scr_hensu, 555 + targetId, 1276 + targetId));
													heal[0] = this.chr_para_get(app, targetId, 8) - this.sint_get2(app, app.scr_hensu, 555 + targetId, 1276 + targetId);
												}
												else
												{
													heal[0] += heal[1] - (this.chr_para_get(app, targetId, 8) - this.sint_get2(app, app.scr_hensu, 555 + targetId, 1276 + targetId));
													heal[1] = this.chr_para_get(app, targetId, 8) - this.sint_get2(app, app.scr_hensu, 555 + targetId, 1276 + targetId);
												}
											}
										}
										else
										{
											heal[0] = (heal[1] = healPoint);
										}
									}
									for (int k = 0; k < 1; k++)
									{
										int targetId = (int)app.scr_hensu[1211 + (idx + k * 4)];
										if (targetId != -1)
										{
											if (this.sint_get2(app, app.scr_hensu, 555 + targetId, 1276 + targetId) > 0)
											{
												int maxHp = this.chr_para_get(app, targetId, 8);
												if (maxHp > 99999)
												{
													maxHp = 99999;
												}
												if (this.sint_get2(app, app.scr_hensu, 555 + targetId, 1276 + targetId) < maxHp)
												{
													this.sint_add2(app, app.scr_hensu, 555 + targetId, 1276 + targetId, heal[k]);
													if (this.sint_get2(app, app.scr_hensu, 555 + targetId, 1276 + targetId) > maxHp)
													{
														this.sint_set2(app, app.scr_hensu, 555 + targetId, 1276 + targetId, maxHp);
													}
													effectCnt++;
												}
											}
										}
									}
								}
							}
							app.cptDrw |= 2;
							// No effect shows no329 when effect1 is 133 or KEY_DIR_5 and healPoint
							// is 0, and no330 otherwise. No points are spent.
							if (effectCnt == 0)
							{
								app.dialogFlg = 2;
								if ((effect1 == 133 || effect1 == KEY_DIR_5) && healPoint == 0)
								{
									this.dialog(app, GTEXT.TEXT.no329);
								}
								else
								{
									this.dialog(app, GTEXT.TEXT.no330);
								}
								this.snd_req_sub(app, KEY_DIR_10, 1);
							}
							else
							{
								// On success the cost is subtracted from scr_hensu[571 + user] and
								// skill experience is added. If what is left is below the cost and
								// no dialog is up, the wait countdown starts. Example: 12 points
								// and cost 8 leave 4, which is less than 8.
								this.snd_req_sub(app, KEY_DIR_4, 1);
								this.Update_Counter(app, 1262, 1);
								app.use_item_wait_cnt = 0;
								app.scr_hensu[571 + userChrId] -= (short)cost;
								this.bskill_exp_add(app, this.btl_tidx_get(app, userChrId), skillNo);
								if ((int)app.scr_hensu[571 + userChrId] < cost && waitCancel == 0 && app.mnuFlg != 0 && app.dialogFlg == 0)
								{
									app.use_item_wait_cnt = KEY_DIR_6;
								}
							}
							if (app.dialogFlg != 0)
							{
								app.not_flip_cnt = 1;
							}
						}
					}
					// Runs after the use block in the same frame. It leaves the skill screen on a
					// soft1 release, or in mode 6 when the target is slot 0, which skipped the use
					// block.
					if ((app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0L || (app.selUse == 0 && app.item_use_mode == 6))
					{
						this.snd_req_sub(app, KEY_DIR_10, 1);
						app.mnuFlg &= -8193;
						app.item_use_mode = 0;
						this.efe_all_reset(0, 0);
						this.sel_ctrl_init(app, 1, app.selGrp, (int)app.use_zoku_max);
						if (app.selMnu != 0)
						{
							app.show_chr_sel = 1;
							app.sub_cock_draw_cancel_flg = 0;
						}
					}
					app.cptDrw |= 2;
				}
				else
				{
					app.selUse = this.sel_ctrl(app);
				}
			}
		}
		else if ((app.mnuFlg & KEY_DIR_2) != 0)
		{
			// A sub-menu is open. Going back needs soft1 or menu_ret_req_flg, and waits while
			// menu_ret_cancel_flg is set or the menu is still sliding.
			app.cptDrw |= 2;
			if (((app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0L || menu_ret_req_flg != 0) && menu_ret_cancel_flg == 0 && app.menu_pos_spd_x == 0)
			{
				menu_ret_req_flg = 0;
				// With the USER_KEY_BUTTON_MAX bit set, going back only clears bit 64 of mnuFlg
				// (-65 is ~64). In phase KEY_DIR_20 it also sets battle_flg.
				if ((app.mnuFlg & USER_KEY_BUTTON_MAX) != 0)
				{
					this.snd_req_sub(app, KEY_DIR_10, 1);
					app.mnuFlg &= -65;
					if (app.gamPha == KEY_DIR_20)
					{
						app.battle_flg = true;
					}
				}
				else
				{
					if (app.gamPha == 10)
					{
						app.cptDrw |= 8;
					}
					// menu_exec mode 2 performs the back step. menu_ret_snd_cancel_flg suppresses
					// its sound once and is then cleared.
					this.menu_exec(app, 2);
					if (menu_ret_snd_cancel_flg == 0)
					{
						this.snd_req_sub(app, KEY_DIR_10, 1);
					}
					else
					{
						menu_ret_snd_cancel_flg = 0;
					}
					// delegate_idx 0 after the back step means the top list was reached.
					// kakin_jump or review closes everything and sets the cursors to selSys 1,
					// selGrp 0, selItm 1 and selAsk 0. scut_save_flg sets a 1-frame timer, so the
					// next frame takes the closing path. Otherwise only bit 16 is cleared and the
					// top list returns.
					if (delegate_idx == 0)
					{
						if (app.kakin_jump_flg != 0 || app.review_flg != 0)
						{
							app.sftKeyChg = 3;
							app.sftKeyChg2 = 0;
							app.review_flg = 0;
							app.kakin_jump_flg = 0;
							app.map_rewrite_flg = 1;
							app.mnuFlg = 0;
							app.cptDrw &= -33;
							app.scr_hensu[258] = 0;
							app.joyOldOffTrg &= -257L;
							app.selSys = app.selEqu;
							app.selGrp = app.selUse;
							app.selAsk = app.selSubMnu;
							app.selSys = 1;
							app.selGrp = 0;
							app.selItm = 1;
							app.selAsk = 0;
							app.sftKeyChg = 0;
						}
						else if (app.scut_save_flg != 0)
						{
							app.scut_save_flg = 0;
							app.menu_act_time = 1;
							app.not_flip_cnt = 1;
						}
						else
						{
							app.mnuFlg &= -17;
							app.map_rewrite_flg = 1;
							app.sftKeyChg2 = 0;
						}
					}
				}
			}
			else
			{
				// Without a back request, the open sub-menu runs its own frame through menu_exec
				// mode 0.
				this.menu_exec(app, 0);
			}
		}
		else if ((app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0L)
		{
			// At the top level, cancel first leaves character selection and restores the top-list
			// selector. Only when that is not active does it start the close timer.
			this.snd_req_sub(app, KEY_DIR_10, 1);
			if (app.show_chr_sel != 0)
			{
				app.show_chr_sel = 0;
				this.sel_ctrl_sub_init(app, 2, app.selMnu, 10, 2, 1);
				app.sftKeyChg2 = 0;
			}
			else
			{
				app.menu_act_time = (sbyte)(MENU_OPEN_TIME - 1);
				app.not_flip_cnt = 2;
			}
		}
		else if (quickKey || (app.joyOldOffTrg & _KEY_DIR_SELECT) != 0L || (((app.joyOldOffTrg & 1073725440L) != 0L || (app.joyOldOffTrg & 103079215104L) != 0L) && app.menu_act_time == 0))
		{
			// Reached on quickKey, on a select release, or on a shortcut bit from the masks
			// 1073725440 or 103079215104 while no timer runs.
			int locked = 0;
			if (app.show_chr_sel == 0 && (app.joyOldOffTrg & _KEY_DIR_SELECT) == 0L)
			{
				// _KEY_DIR_21 (also produced by soft key 114) asks for leader rotation. A
				// _KEY_DIR_NUM shortcut jumps to that entry and leaves scAct at 0, so the entry
				// opens in the same frame.
				if ((app.joyOldOffTrg & _KEY_DIR_21) != 0L)
				{
					scAct = 3;
				}
				else if ((app.joyOldOffTrg & _KEY_DIR_NUM) != 0L && !quickKey)
				{
					idx = this.get_sc_key_idx(app.joyOldOffTrg & _KEY_DIR_NUM);
					app.top_change_menu_flg = 0;
					app.trophy_menu_flg = 0;
					if (app.selMnu != idx)
					{
						app.selMnu = idx;
						this.sel_ctrl_sub_init(app, 2, app.selMnu, 10, 2, 1);
					}
				}
			}
			else if (app.show_chr_sel != 0 && (app.joyOldOffTrg & _KEY_DIR_SELECT) == 0L)
			{
				// In character selection, a slot shortcut changes show_chr. A menu shortcut (index
				// minus 6) switches entry and leaves selection. With touch_mode 0, a change sets
				// scAct 1, which only moves the cursor this frame; otherwise the entry opens at
				// once. Pressing the current menu's key again sets scAct 1.
				if ((app.joyTrg & 1032192L) != 0L)
				{
					idx = this.get_sc_key_idx(app.joyTrg & 1032192L);
					if (app.show_chr != idx)
					{
						app.show_chr = (sbyte)idx;
						if (touch_mode == 0)
						{
							this.snd_req_sub(app, KEY_DIR_9, 1);
							scAct = 1;
						}
					}
				}
				else if ((app.joyOldOffTrg & 1072693248L) != 0L)
				{
					idx = this.get_sc_key_idx(app.joyOldOffTrg & 1072693248L) - 6;
					if (app.selMnu != idx)
					{
						app.selMnu = idx;
						this.sel_ctrl_sub_init(app, 2, app.selMnu, 10, 2, 1);
						app.show_chr_sel = 0;
						if (touch_mode == 0)
						{
							scAct = 1;
							this.snd_req_sub(app, KEY_DIR_9, 1);
						}
					}
					else
					{
						scAct = 1;
					}
				}
			}
			bool doOpen;
			// doOpen is true only for scAct 0, 3 or 4, so scAct 1 holds the entry closed.
			switch (scAct)
			{
			case 0:
			case 3:
				doOpen = true;
				break;
			default:
				doOpen = scAct == 4;
				break;
			}
			if (doOpen || quickKey)
			{
				// The order of initTbl matches selMnu 0..9, so selMnu must stay within that range
				// before it indexes the table.
				gameSystem.Delegate[] initTbl = new gameSystem.Delegate[]
				{
					this.menu_stat_init,
					this.menu_sys_init,
					this.menu_tactics_init,
					this.menu_rireki_init,
					this.menu_custom_init,
					this.menu_memo_init,
					this.menu_soubi_init,
					this.menu_customize_init,
					this.menu_item_init,
					this.menu_kakin_save_init
				};
				if (app.show_chr_sel == 0 && app.menu_act_time == 0)
				{
					// The second top mode, or quickKey, switches gamPha to 82. The previous phase
					// is kept in bk_gamPha and the current entry in memSelMnu.
					if ((app.top_change_menu_flg != 0 && scAct == 0 && idxTopChangeMenu == 1) || quickKey)
					{
						this.snd_req_sub(app, KEY_DIR_10, 1);
						app.bk_gamPha = app.gamPha;
						app.gamPha = 82;
						app.jidou_muki = -1;
						app.not_flip_cnt = 1;
						app.menu_open_flg = 0;
						memSelMnu = app.selMnu;
					}
					else if ((app.top_change_menu_flg != 0 && scAct == 0 && idxTopChangeMenu == 0) || scAct == 3)
					{
						// Leader rotation moves to the party position after the current leader in
						// scr_hensu[1219], wrapping at player_max. With 3 members and the leader
						// at position 2, the new leader is at 0. Object slot 4 and its texture
						// records are deleted before menu_stat_img_set, and menu_fbx_load_flg
						// requests a reload. A single-member party does nothing.
						if (app.player_max > 1)
						{
							idx = this.btl_narabi_idx_get(app, (int)app.scr_hensu[1219]);
							idx++;
							if (idx >= (int)app.player_max)
							{
								idx = 0;
							}
							app.scr_hensu[1219] = app.scr_hensu[430 + idx];
							app.image_ptn[1] = this.get_ply_ptn(app, (int)app.scr_hensu[1219]);
							if (app.sys_save[KEY_DIR_16] == 0)
							{
								this.fairy_narabi_reset(app);
							}
							if (GSYS.cobj_data_obj[4] != null)
							{
								GSYS.material_del_tex(4);
								GSYS.obj_renderer[4] = null;
								this.deleteGameObjectRec(4);
								this.deleteTexRec(104);
								this.deleteTexRec(112);
								this.deleteTexRec(KEY_ALL_WORK_IDX);
								this.deleteTexRec(128);
								this.deleteTexRec(136);
							}
							this.menu_stat_img_set(app, (int)app.scr_hensu[1219]);
							app.menu_fbx_load_flg = true;
							this.snd_req_sub(app, KEY_DIR_10, 1);
						}
					}
					else
					{
						// Entry 9 is locked while shared_data.crack_flg is set, and any entry is
						// locked when main_menu_lock_chk returns 0. A locked entry ignores the
						// press silently.
						if ((app.selMnu == 9 && shared_data.crack_flg != 0) || this.main_menu_lock_chk(app, (int)app.selMnu) == 0)
						{
							locked = 1;
						}
						if (locked == 0)
						{
							// Opening from the top list resets every cursor and the item-use
							// state, so each sub-menu starts on its first row. Bit 8 of cptDrw is
							// cleared (-9 is ~8).
							this.snd_req_sub(app, KEY_DIR_10, 1);
							app.cptDrw &= -9;
							app.mnuFlg |= KEY_DIR_2;
							app.itemIdxSta = 0;
							app.itemIdx = 0;
							app.show_stat_sel = 0;
							app.show_chr = 0;
							app.selGrp = 0;
							app.selSys = 0;
							app.selCurPos = -1;
							app.selCurSubPos = -1;
							app.item_use_mode = 0;
							app.use_item_num = -1;
							app.use_item_chr = -1;
							app.selEqu = 0;
							app.selUse = 0;
							app.selSubMnu = 0;
							app.sftKeyChg2 = 0;
							if (app.gamPha == 10)
							{
								app.cptDrw |= 2;
							}
							this.LoadPlayerModelLayerEnable(app, 1);
							initTbl[(int)app.selMnu].Invoke(app);
						}
					}
				}
				else if (app.show_chr_sel != 0)
				{
					// Opening from character selection keeps the current cursors and show_chr.
					this.snd_req_sub(app, KEY_DIR_10, 1);
					app.mnuFlg |= KEY_DIR_2;
					initTbl[(int)app.selMnu].Invoke(app);
				}
			}
		}
		else if (app.show_chr_sel == 0 && app.menu_act_time == 0)
		{
			// In top-change mode, joyCnt bit 1 exits to entry 8 or 9 and bit 8 exits to entry 0 or
			// 1, chosen by idxTopChangeMenu. Bits 128 and 64 step idxTopChangeMenu with wrap. It
			// has two values, so every step changes it and plays the sound.
			if (app.top_change_menu_flg != 0)
			{
				if ((app.joyCnt & 1L) != 0L)
				{
					this.snd_req_sub(app, KEY_DIR_9, 1);
					app.selMnu = 8;
					if (idxTopChangeMenu == 1)
					{
						app.selMnu = 9;
					}
					this.sel_ctrl_sub_init(app, 2, app.selMnu, 10, 2, 1);
					app.top_change_menu_flg = 0;
				}
				else if ((app.joyCnt & 8L) != 0L)
				{
					this.snd_req_sub(app, KEY_DIR_9, 1);
					app.selMnu = 0;
					if (idxTopChangeMenu == 1)
					{
						app.selMnu = 1;
					}
					this.sel_ctrl_sub_init(app, 2, app.selMnu, 10, 2, 1);
					app.top_change_menu_flg = 0;
				}
				else if ((app.joyCnt & 128L) != 0L)
				{
					int oldIdx = idxTopChangeMenu;
					idxTopChangeMenu--;
					if (idxTopChangeMenu < 0)
					{
						idxTopChangeMenu = 1;
					}
					if (oldIdx != idxTopChangeMenu)
					{
						this.snd_req_sub(app, KEY_DIR_9, 1);
					}
				}
				else if ((app.joyCnt & 64L) != 0L)
				{
					int oldIdx = idxTopChangeMenu;
					idxTopChangeMenu++;
					if (idxTopChangeMenu >= 2)
					{
						idxTopChangeMenu = 0;
					}
					if (oldIdx != idxTopChangeMenu)
					{
						this.snd_req_sub(app, KEY_DIR_9, 1);
					}
				}
			}
			else
			{
				// idx keeps the entry before the move. Bit 1 on entry 0 or 1, or bit 8 on entry 8
				// or 9, enters top-change mode. Example: bit 8 on entry 9 sets idxTopChangeMenu to
				// 1, after which bit 1 returns to 9 and bit 8 goes to 1.
				idx = (int)app.selMnu;
				app.selMnu = this.sel_ctrl(app);
				if ((idx == 1 && (app.joyCnt & 1L) != 0L) || (idx == 9 && (app.joyCnt & 8L) != 0L))
				{
					app.top_change_menu_flg = 1;
					idxTopChangeMenu = 1;
				}
				else if ((idx == 0 && (app.joyCnt & 1L) != 0L) || (idx == 8 && (app.joyCnt & 8L) != 0L))
				{
					app.top_change_menu_flg = 1;
					idxTopChangeMenu = 0;
				}
			}
		}
		else if (app.show_chr_sel != 0 && (app.joyCnt & 192L) != 0L)
		{
			// In character selection, joyCnt bits 128 and 64 move the show_chr cursor.
			app.show_chr = (sbyte)this.sel_ctrl(app);
		}
		// Bit 1 of cptDrw is added only in phase 10 when mnuFlg equals KEY_DIR_18 exactly.
		if (app.gamPha == 10 && app.mnuFlg == KEY_DIR_18)
		{
			app.cptDrw |= 1;
		}
		// Runs on every path, so every menu bit still set in mnuFlg is also set in cptDrw at the
		// end of the frame.
		app.cptDrw |= (int)app.mnuFlg;
	}
}
