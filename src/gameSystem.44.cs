/*
 * Draws one screen of a list of entries as a grid of framed windows. Each entry gets icons, names,
 * counts and prices. Entries that cannot currently be used, equipped or bought are dimmed. The
 * single method chooses its dimming rules and layout by draw_type: 0 and 9, 5, 1 to 3, 6, the
 * KEY_DIR_1/KEY_DIR_2/13/14/15 group, and KEY_DIR_7. Slots are laid out row-major, x_line columns
 * of xwh by yht pixels. While menu_pos_add_x is nonzero the list is being slid sideways, so two
 * neighbouring pages 960 pixels apart are drawn inside a separate g2d request batch, and that
 * batch is flushed and reset at the end. Per-slot key regions are registered through sys_key_req
 * on the unslid grid unless skipKeyReq suppresses them, and text colour set per slot is read back
 * through shared_data.now_col.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class gameSystem{ 
		/// <summary>
		/// list holds entry numbers and draw_idx_sta is the first list index shown. list_max bounds
		/// the valid indexes, now_sel is the highlighted index, and stop_sel 0 or 2 enables the
		/// highlight. sys_key_st is the base key id for slot regions, or -1 for none. option 1
		/// turns on the skill cost check. The method returns nothing; its effects are draw
		/// requests, key registrations and, for draw_type 14, a decrement of app.lock_ani_time.
		/// </summary>
		private void item_list_draw2(gameSystem.GameLib app, int sx, int sy, int wh, int ht, int xwh, int yht, short[] list, string[] draw_str_tbl, int draw_idx_sta, int draw_dip_max, int list_max, int x_line, int now_sel, int stop_sel, int draw_type, int option, int sys_key_st) {
			int baseX, baseY, keyX, keyY, slot, fade, page, value, idx;
			// When nonzero, the end of each slot skips sys_key_req. The value carries over from
			// one slot to the next, and some shop and weapon branches reset it to 0 or set it to 1
			// part-way through the loop.
			int skipKeyReq = 0;
			int skillLocked;
			// Stays -1 except for draw_type 1, 2 and 3, where it comes from scr_hensu[1211 +
			// show_chr]. It is only passed to skill_use_chk.
			int charIdx = -1;
			int itemNo, winFlag, winFrame, icon, strFlag, pageX, pageY, drawX, drawY, offX, offY, pageTop;
			// pageCount becomes 2 only while the list is sliding. pageDir turns to -1 for the
			// second page when the slide is to the right.
			int pageCount = 1;
			int pageDir = 1;
			int wepIdx = 0;
			int itemIdx;
			// Left margin subtracted from the rectangle origin when the sliding batch is opened;
			// skill lists widen it by KEY_DIR_SC_UP.
			int clipOffset = KEY_DIR_3;
			// Per-type suppression of slot key regions: any set bit of app.mnuFlg under the given
			// mask, a nonzero shop_sel_flg for the shop, or a nonzero selSys for
			// KEY_DIR_1/KEY_DIR_2 turns registration off for this draw.
			if ((draw_type == 0) || (draw_type == 9)) {
				if ((app.mnuFlg & 403710080) != 0)
					skipKeyReq = 1;
			} else if ((draw_type == 2) || ((draw_type == 1) || (draw_type == 3))) {
				if ((app.mnuFlg & 8320) != 0)
					skipKeyReq = 1;
				clipOffset += KEY_DIR_SC_UP;
				charIdx = app.scr_hensu[1211 + app.show_chr];
			} else if (draw_type == 6) {
				if (app.shop_sel_flg != 0)
					skipKeyReq = 1;
			} else if ((draw_type == KEY_DIR_1) || (draw_type == KEY_DIR_2)) {
				if (app.selSys != 0)
					skipKeyReq = 1;
			}
			// An open dialog suppresses slot key regions for every draw_type.
			if (app.dialogFlg != 0) {
				skipKeyReq = 1;
			}
			baseX = sx;
			baseY = sy;
			// Sliding case. Pending requests are flushed first so earlier drawing is not caught in
			// the new batch. The batch origin is (sx - clipOffset + screen_ofx, sy - screen_ofy),
			// the size is 820 by yht times the row count (draw_dip_max / x_line), and the last two
			// arguments are half of each.
			if (app.menu_pos_add_x != 0) {
				this.req_flush(1);
				this.g2d_req_init(layer_zoom[cam_layer], (float)((baseX - clipOffset) + screen_ofx), (float)(baseY - screen_ofy), 820f, (float)((yht * (draw_dip_max / x_line))), 410f, (float)(((yht * (draw_dip_max / x_line)) / 2)));
				// Rebases coordinates to the new batch. baseX becomes clipOffset - screen_ofx and
				// baseY becomes -screen_ofy. For example, sx 100, clipOffset 10 and screen_ofx 0
				// give a batch at x 90 and a baseX of 10.
				baseX -= (baseX - clipOffset) + screen_ofx;
				baseY -= baseY + screen_ofy;
				pageCount = 2;
				// No slot key regions are registered while the list is moving.
				skipKeyReq = 1;
			}
			pageY = baseY;
			pageTop = draw_idx_sta;
			// Page 0 is the current page, shifted by menu_pos_add_x. Page 1 exists only while
			// sliding and is the neighbour the slide is revealing.
			for (page = 0; page < pageCount; page++) {
				pageX = baseX + app.menu_pos_add_x;
				// A positive slide uncovers the previous page on the left, so the second page
				// steps backwards both in index and in x.
				if ((page != 0) && (app.menu_pos_add_x > 0)) {
					pageDir = -1;
				}
				// A pending flick jump (menu_flick_jump_idx >= 0) makes the neighbour start at
				// that index instead of one page away.
				if ((app.menu_flick_jump_idx >= 0) && (page > 0)) {
					pageTop = app.menu_flick_jump_idx;
				} else {
					// On page 0 this adds nothing; on page 1 it steps one page. Example:
					// draw_idx_sta 12, draw_dip_max 6 and pageDir -1 give a neighbour starting at
					// 6.
					pageTop += (draw_dip_max * page) * pageDir;
				}
				// The neighbour sits a fixed 960 pixels away. Example: menu_pos_add_x 200 puts
				// page 0 at baseX + 200 and a previous page at baseX - 760.
				pageX += 960 * (page * pageDir);
				idx = pageTop;
				// idx advances with slot, so each slot shows list[pageTop + slot].
				for (slot = 0; slot < draw_dip_max; slot++, idx++) {
					// Row-major placement. With x_line 2, slot 5 lands in column 1 and row 2, so
					// offX is xwh and offY is 2 * yht.
					offX = (slot % x_line) * xwh;
					offY = (slot / x_line) * yht;
					// Key regions use the caller's sx/sy rather than the slid page position, so
					// they stay on the resting grid.
					keyX = sx + offX;
					keyY = sy + offY;
					drawX = pageX + offX;
					drawY = pageY + offY;
					// Slots past the list end get an empty window drawn at KEY_DIR_ANA_ALL fade.
					// They get no content and no key region.
					if (idx >= list_max) {
						this.window_draw(app, drawX, drawY, wh, ht, 0x800, 0, KEY_DIR_ANA_ALL, 100);
						continue;
					}
					// Per-slot defaults: fade 100 (undimmed), window flag 0x800, frame on, string
					// flag 8, and white text on a black shadow.
					fade = 100;
					itemNo = list[idx];
					winFlag = 0x800;
					winFrame = 1;
					strFlag = 8;
					this.__setColor(app, 0xffffff);
					this.setShadowColor(app, 0);
					// The selected entry turns yellow only when it is not sliding and stop_sel is
					// 0 or 2. Only stop_sel 0 also sets the 0x100000 window bit, which later code
					// tests to draw the name in its highlighted style.
					if (idx == now_sel) {
						if ((stop_sel == 0) || (stop_sel == 2)) {
							if (app.menu_pos_add_x == 0) {
								if (stop_sel == 0) {
									winFlag = winFlag | 0x100000;
								}
								this.__setColor(app, 0xffff00);
							}
						}
					}
					if (draw_type == 0) {
						// Outside battle and group selection, entries whose item_dat_tbl flag word
						// lacks the KEY_DIR_2 bit are dimmed.
						if ((((item_dat_tbl[itemNo][0] & KEY_DIR_2) == 0) && (app.selGrp == 0)) && (!app.battle_flg)) {
							fade = KEY_DIR_ANA_ALL;
						}
						// In battle, entries of kind KEY_DIR_25 are exempt. Kinds
						// KEY_DIR_13/KEY_DIR_14 dim when living_chr_get plus jyogai_chk equals
						// btl_ply_max. Others dim if exp_up_item_use_chk returns 0, or if the
						// effect table has bit 0x10000 and scr_hensu[478] is one of the three
						// listed values.
						if (app.battle_flg && (item_dat_tbl[itemNo][2] != KEY_DIR_25)) {
							if (((item_dat_tbl[itemNo][2] == KEY_DIR_13) || (item_dat_tbl[itemNo][2] == KEY_DIR_14)) && (this.living_chr_get(app, 0) + this.jyogai_chk(app, 0) == app.btl_ply_max)) {
								fade = KEY_DIR_ANA_ALL;
							} else if (this.exp_up_item_use_chk(app, itemNo) == 0) {
								fade = KEY_DIR_ANA_ALL;
							} else if ((item_effect_no_tbl[itemNo][2] & 0x10000) != 0) {
								if (((app.scr_hensu[478] == 164) || (app.scr_hensu[478] == 167)) || (app.scr_hensu[478] == 999)) {
									fade = KEY_DIR_ANA_ALL;
								}
							}
						}
						// Kind KEY_DIR_28 is dimmed whenever scr_hensu[4308] is nonzero, in or out
						// of battle.
						if ((item_dat_tbl[itemNo][2] == KEY_DIR_28) && (app.scr_hensu[4308] != 0)) {
							fade = KEY_DIR_ANA_ALL;
						}
					} else if ((draw_type == 2) || (draw_type == 1)) {
						skillLocked = 0;
						// The cost check runs only for option 1 and uses the first character in
						// btl_act_que_tbl. Entries KEY_DIR_6 through 67 are checked against its bp
						// value, the rest against sp. The lock is lifted when bcombo_ply_flg is
						// set or skill_use_chk returns 0.
						if ((option != 0) && (option == 1)) {
							int point = app.btl_chr_sp_write[app.btl_act_que_tbl[0]];
							if ((itemNo >= KEY_DIR_6) && (itemNo < 68)) {
								point = app.btl_chr_bp_write[app.btl_act_que_tbl[0]];
							}
							skillLocked = 1;
							if (app.bcombo_ply_flg || (this.skill_use_chk(app, charIdx, itemNo, idx, (int)app.have_item_list3[idx], point, 1) == 0)) {
								skillLocked = 0;
							}
						}
						if (skillLocked != 0) {
							fade = KEY_DIR_ANA_ALL;
						}
						// Skills whose data column 8 is KEY_DIR_8 dim in battle under the same
						// party-count test used for items above.
						if ((app.battle_flg && (skill_data_tbl[itemNo][8] == KEY_DIR_8)) && (this.living_chr_get(app, 0) + this.jyogai_chk(app, 0) == app.btl_ply_max)) {
							fade = KEY_DIR_ANA_ALL;
						}
					} else if (draw_type == 6) {
						// An entry dims when any of these hold. Its price is negative. In mode 0,
						// the cart total plus its price fails sint_cmp against scr_hensu[469], a
						// non-weapon would reach 99 held, or weapons would reach
						// get_now_wep_have_max. In mode 4, scr_hensu[416] minus the new total is
						// negative or the count reaches getHaveItemMax. Mode 8 has the same kind
						// of test against kakin_dat_get and getZokuHaveItemMax. Mode 8 also dims
						// entries past the kakin_item_para rows while scr_hensu[371] is 0.
						if ((app.shop_price_list[idx] < 0)
							|| ((app.shop_mode == 0) && ((this.sint_cmp(app, app.scr_hensu, 469, app.shop_all_price + app.shop_price_list[idx]) < 0)
								|| (((item_dat_tbl[list[idx]][0] & 1) == 0) && ((this.get_have_item_num(app, list[idx], 0) + app.shop_buy_num_list[idx]) >= 99))
								|| (((item_dat_tbl[list[idx]][0] & 1) != 0) && ((this.get_have_wep_num(app) + app.shop_buy_all_wepon) >= this.get_now_wep_have_max(app)))))
							|| ((app.shop_mode == 4) && (((this.sint_get(app, app.scr_hensu, 416) - (app.shop_all_price + app.shop_price_list[idx])) < 0) || (this.getHaveItemCnt(itemNo, app.shop_buy_num_list[idx]) >= this.getHaveItemMax(itemNo))))
							|| ((app.shop_mode == 8) && (((this.kakin_dat_get(app) - (app.shop_all_price + app.shop_price_list[idx])) < 0) || (this.getHaveItemCnt(itemNo, app.shop_buy_num_list[idx]) >= this.getZokuHaveItemMax(itemNo, 1, kakin_item_para[idx, 4]))))
							|| ((app.shop_mode == 8) && (app.scr_hensu[371] == 0) && (idx >= kakin_item_para.GetLength(0)))) {
							// Entries already in the cart stay bright, so the player can still
							// reduce the amount.
							if (app.shop_buy_num_list[idx] == 0) {
								fade = KEY_DIR_ANA_ALL;
							}
						}
						// Selling mode with selOdr and sys_save[KEY_DIR_17] set removes the
						// highlight. -1048577 is ~0x100000, which clears the window bit, and -5 is
						// ~4, which clears the name-style bit.
						if (((app.shop_mode == 1) && (app.shop_sell_type == 0)) && ((app.selOdr != 0) && (app.sys_save[KEY_DIR_17] != 0))) {
							winFlag &= -1048577;
							strFlag &= -5;
							this.__setColor(app, 0xffffff);
						}
						if ((app.shop_mode == 1) && (app.shop_sell_type == 0)) {
							// scr_hensu[1865 + n] packs two bytes: bits 8 to 15 give the weapon
							// index and the low byte plus 90 gives the item number. For example
							// 0x0305 gives wepIdx 3 and item 95. A nonzero get_wep_param column 14
							// dims the entry for sale.
							wepIdx = (short)((app.scr_hensu[1865 + app.have_item_list[idx]] >> 8) & 255);
							if (this.get_wep_param(app, wepIdx, 14) != 0) {
								fade = KEY_DIR_ANA_ALL;
							}
						} else if (((app.shop_mode == 0) && (app.have_item_list[idx] >= 150)) && ((app.scr_hensu[4320 + ((app.have_item_list[idx] - 150) / 3)] & (1 << ((app.have_item_list[idx] - 150) % 3))) != 0)) {
							fade = KEY_DIR_ANA_ALL;
						}
						if (((app.shop_mode == 8) && (app.selOdr != 0)) && (app.sys_save[KEY_DIR_17] != 0)) {
							winFlag &= -1048577;
							strFlag &= -5;
							this.__setColor(app, 0xffffff);
						}
					} else if (draw_type == 5) {
						// Equipment list: in slots from 2 up, a non-9999 entry with kind 0 dims
						// when chr_soubi_chk is nonzero, unless it is the entry already stored in
						// that slot for the shown character.
						if ((itemNo != 9999) && ((app.selEqu >= 2) && ((item_dat_tbl[itemNo][2] == 0) && ((this.chr_soubi_chk(app, app.show_chr, itemNo) != 0) && (app.scr_hensu[soubi_idx_tbl[app.selEqu] + app.scr_hensu[1211 + app.show_chr]] != itemNo))))) {
							fade = KEY_DIR_ANA_ALL;
						}
					} else if ((draw_type == KEY_DIR_1) || (draw_type == KEY_DIR_2)) {
						// Like the sell case, but the frame is turned off too and strFlag is left
						// as is.
						if ((app.selOpt != 0) && (app.sys_save[KEY_DIR_17] != 0)) {
							winFlag &= -1048577;
							winFrame = 0;
							this.__setColor(app, 0xffffff);
						}
						itemIdx = app.shop_item_list[idx];
						wepIdx = (short)((app.scr_hensu[1865 + itemIdx] >> 8) & 255);
						// Dims when the custom level already equals next_para_lv_max, or the stat
						// plus this level's addition reaches max_para_get. Either way the entry
						// stays bright if it is in the cart. Otherwise it dims when the packed
						// weapon has column 14 set.
						if ((((app.custom_base_lv + app.custom_add_lv) == this.next_para_lv_max(app.selEquKeep)) || ((this.get_stat(app, 0, this.param_idx_get(app.selEquKeep), 0) + this.param_add_dat_get(app.selEquKeep, app.custom_add_lv)) >= this.max_para_get(app.selEquKeep))) && (app.shop_buy_num_list[idx] == 0)) {
							fade = KEY_DIR_ANA_ALL;
						} else if (this.get_wep_param(app, wepIdx, 14) != 0) {
							fade = KEY_DIR_ANA_ALL;
						}
					}
					this.draw_win_kage(app, drawX, drawY, wh, ht, 4, 100);
					// While the slot's key bit (sys_key_st + slot) is held in joy but not newly
					// set in joyTrg, the window shifts 3 pixels down-right. The bit matches the id
					// registered at the end of the slot.
					if ((sys_key_st != -1) && (((app.joyTrg & (1L << (sys_key_st + slot))) == 0L) && ((app.joy & (1L << (sys_key_st + slot))) != 0L))) {
						drawX += 3;
						drawY += 3;
					}
					this.window_draw(app, drawX, drawY, wh, ht, winFlag, winFrame, fade, 100);
					// Any dimmed entry draws its text grey and drops the name-style bit 4.
					if (fade != 100) {
						this.__setColor(app, 0x888888);
						strFlag &= -5;
					}
					// draw_type KEY_DIR_7 draws only the frame and shadow.
					if (draw_type != KEY_DIR_7) {
						if ((draw_type == 0) || (draw_type == 5) || (draw_type == 9)) {
							int halfFont = (font_size / 2);
							// 9999 marks the empty slot, which is drawn by the final else further
							// down.
							if (itemNo != 9999) {
								if (draw_type == 5) {
									// For slot kinds 0 and 5 the list holds packed owned-weapon
									// words, so the displayed item number comes from the low byte
									// plus 90.
									if ((soubi_type_tbl[app.selEqu] == 0) || (soubi_type_tbl[app.selEqu] == 5)) {
										itemNo = (short)(app.scr_hensu[1865 + list[idx]] & 255) + 90;
									}
								}
								icon = this.get_item_icon(itemNo);
								// A negative icon means none of the boxes or the icon are drawn,
								// but the text below is still drawn.
								if (icon >= 0) {
									this.window_draw(app, (drawX + KEY_DIR_8), (drawY + 10), 58, 58, SYS_KEY_BUTTON_ON, 0, 100, 100);
									// Weapons (90 to 169) and draw_type 9 get a name box and a
									// stat box. Entries 170 to 239 and 260 to 289 get two lines
									// plus a count box at x 324, and everything else gets one line
									// plus the count box.
									if ((draw_type == 9) || ((itemNo >= 90) && (itemNo < 170))) {
										this.window_draw(app, (drawX + 88), (drawY + KEY_DIR_SC_UP), 250, KEY_DIR_14, SYS_KEY_BUTTON_ON, 0, 100, 100);
										this.window_draw(app, (drawX + 88), (drawY + KEY_DIR_28), 132, KEY_DIR_10, SYS_KEY_BUTTON_ON, 0, 100, 100);
										this.draw_ptn_sub2(app, icon, (drawX + KEY_DIR_8) + 3, (drawY + 10) + 3, 80, 80, 0, 100, fade, 0, 0, 0, 0, 0, 0);
									} else {
										this.window_draw(app, (drawX + 324), (drawY + KEY_DIR_12), KEY_DIR_16, KEY_DIR_14, SYS_KEY_BUTTON_ON, 0, 100, 100);
										if ((itemNo >= 170) && (itemNo < 240)) {
											this.window_draw(app, (drawX + 88), (drawY + KEY_DIR_SC_UP), 230, KEY_DIR_14, SYS_KEY_BUTTON_ON, 0, 100, 100);
											this.window_draw(app, (drawX + 88), (drawY + KEY_DIR_28), 92, KEY_DIR_10, SYS_KEY_BUTTON_ON, 0, 100, 100);
										} else if ((itemNo >= 260) && (itemNo < 290)) {
											this.window_draw(app, (drawX + 88), (drawY + KEY_DIR_SC_UP), 230, KEY_DIR_14, SYS_KEY_BUTTON_ON, 0, 100, 100);
											this.window_draw(app, (drawX + 88), (drawY + KEY_DIR_28), 140, KEY_DIR_12, SYS_KEY_BUTTON_ON, 0, 100, 100);
										} else {
											this.window_draw(app, (drawX + 88), (drawY + KEY_DIR_12), 230, KEY_DIR_14, SYS_KEY_BUTTON_ON, 0, 100, 100);
										}
										if ((itemNo >= 170) && (itemNo < 330)) {
											this.draw_ptn_sub2(app, icon, (drawX + KEY_DIR_8) + 3, (drawY + 10) + 3, 80, 80, 0, 100, fade, 0, 0, 0, 0, 0, 0);
										} else {
											this.draw_ptn_sub2(app, icon, (drawX + KEY_DIR_8) + 3, (drawY + 10) + 3, 80, 80, 0, 100, fade, 0, 0, 0, 0, 0, 0);
										}
									}
								}
							}
							// The weapon text path, used for every draw_type 9 entry and for item
							// numbers 90 to 169.
							if ((draw_type == 9) || ((itemNo >= 90) && (itemNo < 170))) {
								if (draw_type == 9) {
									// Column 14 of the weapon parameters selects pattern 141;
									// otherwise pattern 208 is drawn, with 209 over it when the
									// price entry is nonzero. This path also clears skipKeyReq, so
									// this slot and later ones register key regions even when
									// earlier checks suppressed them.
									if (this.get_wep_param(app, (short)((app.scr_hensu[1865 + app.shop_item_list[idx]] >> 8) & 255), 14) != 0) {
										this.draw_ptn_sub(app, 141, (drawX + 334) + 10, (drawY + KEY_DIR_SC_UP) + 14, 70, 70, 0);
									} else {
										skipKeyReq = 0;
										this.draw_ptn(app, 208, (drawX + 334) + 10, (drawY + KEY_DIR_SC_UP) + KEY_DIR_3);
										if (app.shop_price_list[idx] != 0) {
											this.draw_ptn(app, 209, (drawX + 334) + 10, (drawY + KEY_DIR_SC_UP) + KEY_DIR_3);
										}
									}
									// The name uses the highlighted style only when the window
									// carries the selection bit.
									if ((winFlag & 0x100000) != 0) {
										this.wep_name_draw(app, app.shop_item_list[idx], (drawX + 88) + 5, (drawY + KEY_DIR_SC_UP) + 4, 1, strFlag);
									} else {
										this.wep_name_draw(app, app.shop_item_list[idx], (drawX + 88) + 5, (drawY + KEY_DIR_SC_UP) + 4, 0, 0);
									}
									// Yellow selection colour is reset to white so the labels and
									// numbers after the name are not yellow.
									if (shared_data.now_col == 0xffff00) {
										this.__setColor(app, 0xffffff);
									}
									// The value from get_have_wep_atk with argument 2 is drawn
									// with its label after the base number from wep_str_tbl, but
									// only when it is positive.
									value = this.get_have_wep_atk(app, (int)app.shop_item_list[idx], 2);
								} else {
									if ((strFlag & 4) != 0) {
										this.wep_name_draw(app, list[idx], (drawX + 88) + 5, (drawY + KEY_DIR_SC_UP) + 4, 1, strFlag);
									} else {
										this.wep_name_draw(app, list[idx], (drawX + 88) + 5, (drawY + KEY_DIR_SC_UP) + 4, 0, 0);
									}
									value = this.get_have_wep_atk(app, (int)list[idx], 2);
								}
								if (shared_data.now_col == 0xffff00) {
									this.__setColor(app, 0xffffff);
								}
								this.drawString_sub(app, GTEXT.TEXT.no5485, (drawX + 88) + 5, (drawY + KEY_DIR_28) + 2, 0);
								this.draw_kazu_str_sub(app, wep_str_tbl[itemNo - 90], 1, ((drawX + 88) + 116) - KEY_DIR_26, (drawY + KEY_DIR_28) + 2, 0, 0, halfFont, 0);
								if (value > 0) {
									this.drawString_sub(app, GTEXT.TEXT.no5486, ((drawX + 88) + 116) - KEY_DIR_16, (drawY + KEY_DIR_28) + 2, 0);
									this.draw_kazu_str_sub(app, value, 1, (drawX + 88) + 116, (drawY + KEY_DIR_28) + 2, 0, 0, halfFont, 0);
								}
							} else if ((draw_type == 0) || (itemNo != 9999)) {
								if (itemNo < 330) {
									fade = app.scr_flg[720 + itemNo];
								} else {
									fade = app.scr_flg[600 + itemNo - 330];
								}
								// Entries 170 to 239 show a base value from amr_def_tbl[n - 170]
								// under the name, with the count in the right box.
								if ((itemNo >= 170) && (itemNo < 240)) {
									this.drawString_sub(app, draw_str_tbl[itemNo], (drawX + 88) + 5, (drawY + KEY_DIR_SC_UP) + 4, strFlag);
									if (shared_data.now_col == 0xffff00) {
										this.__setColor(app, 0xffffff);
									}
									this.drawString_sub(app, GTEXT.TEXT.no5487, (drawX + 88) + 5, (drawY + KEY_DIR_28) + 2, 0);
									this.draw_kazu_str_sub(app, amr_def_tbl[itemNo - 170], 1, ((drawX + 88) + 116) - KEY_DIR_26, (drawY + KEY_DIR_28) + 2, 0, 0, halfFont, 0);
									this.draw_kazu_str_sub(app, fade, 1, (drawX + 324) + KEY_DIR_1, (drawY + KEY_DIR_12) + 4, 0, 1, halfFont, 0);
								} else if ((itemNo >= 260) && (itemNo < 290)) {
									this.drawString_sub(app, draw_str_tbl[itemNo], (drawX + 88) + 6, (drawY + KEY_DIR_SC_UP) + 4, strFlag);
									this.draw_kazu_str_sub(app, fade, 1, (drawX + 324) + KEY_DIR_1, (drawY + KEY_DIR_12) + 4, 0, 1, halfFont, 0);
									this.draw_star_ptn(app, (drawX + 88) + 70, (drawY + KEY_DIR_28) + 1, item_dat_tbl[itemNo][1] + 1, 0, 1, 100);
								} else {
									this.drawString_sub(app, draw_str_tbl[itemNo], (drawX + 88) + 6, (drawY + KEY_DIR_12) + 4, strFlag);
									this.draw_kazu_str_sub(app, fade, 1, (drawX + 324) + KEY_DIR_1, (drawY + KEY_DIR_12) + 4, 0, 1, halfFont, 0);
								}
							} else {
								// Empty slot. With nowSoubiIdx -1 it shows a fixed icon and text
								// chosen by whether soubi_idx_tbl[selEqu] is 627. Otherwise it
								// shows the nowSoubiIdx icon, its name and a second line, using
								// strFlag | 1.
								this.window_draw(app, (drawX + KEY_DIR_8), (drawY + ((ht / 2) - KEY_DIR_15)), 58, 58, SYS_KEY_BUTTON_ON, 0, 100, 100);
								if (app.nowSoubiIdx == -1) {
									this.window_draw(app, (drawX + 88), (drawY + ((ht / 2) - 14)), 230, KEY_DIR_14, SYS_KEY_BUTTON_ON, 0, 100, 100);
									if (soubi_idx_tbl[app.selEqu] == 627) {
										this.draw_ptn_sub2(app, KEY_DIR_MENU, (drawX + KEY_DIR_8) + 3, (drawY + ((ht / 2) - KEY_DIR_15)) + 3, 80, 80, 0, 100, fade, 0, 0, 0, 0, 0, 0);
										this.drawString_sub(app, GTEXT.TEXT.no5488, (drawX + 88) + 6, (drawY + ((ht / 2) - 14)) + 4, strFlag);
									} else {
										this.draw_ptn_sub2(app, 339, (drawX + KEY_DIR_8) + 3, (drawY + ((ht / 2) - KEY_DIR_15)) + 3, 80, 80, 0, 100, fade, 0, 0, 0, 0, 0, 0);
										this.drawString_sub(app, GTEXT.TEXT.no5489, (drawX + 88) + 6, (drawY + ((ht / 2) - 14)) + 4, strFlag);
									}
								} else {
									this.window_draw(app, (drawX + 88), (drawY + ((ht / 2) - 14)) - KEY_DIR_SC_UP, 230, KEY_DIR_ANA_ALL3, SYS_KEY_BUTTON_ON, 0, 100, 100);
									icon = this.get_item_icon((int)app.nowSoubiIdx);
									this.draw_ptn_sub2(app, icon, (drawX + KEY_DIR_8) + 3, (drawY + ((ht / 2) - KEY_DIR_15)) + 3, 80, 80, 0, 100, fade, 0, 0, 0, 0, 0, 0);
									this.drawString_sub(app, draw_str_tbl[(int)app.nowSoubiIdx], (((drawX + 88) + 6) + 115), (((drawY + ((ht / 2) - 14)) - KEY_DIR_SC_UP) + 4), strFlag | 1);
									this.drawString_sub(app, GTEXT.TEXT.no5490, (((drawX + 88) + 6) + 115), ((((drawY + ((ht / 2) - 14)) - KEY_DIR_SC_UP) + 4) + KEY_DIR_10), strFlag | 1);
								}
							}
						} else if (((draw_type == 2) || (draw_type == 1)) || (draw_type == 3)) {
							// Skill lists. Numbers from 500 up draw get_skill_icon(n - 500) with a
							// fixed label. 69 to 74 draw the name from skill_name_tbl only. All
							// others get four boxes filled by skill_data_draw.
							this.window_draw(app, (drawX + KEY_DIR_8), (drawY + KEY_DIR_9), 58, 58, SYS_KEY_BUTTON_ON, 0, 100, 100);
							if (itemNo >= 500) {
								this.window_draw(app, (drawX + 88), (drawY + ((ht / 2) - 14)), 240, KEY_DIR_14, SYS_KEY_BUTTON_ON, 0, 100, 100);
								this.drawString_sub(app, GTEXT.TEXT.no5491, ((drawX + 88) + 10), (drawY + ((ht / 2) - 14)) + 4, strFlag);
								this.draw_ptn_sub2(app, this.get_skill_icon(app, itemNo - 500), (drawX + KEY_DIR_8) + 3, (drawY + KEY_DIR_9) + 3, 80, 80, 0, 100, fade, 0, 0, 0, 0, 0, 0);
							} else if ((itemNo < 69) || (itemNo >= 75)) {
								this.window_draw(app, (drawX + 88), (drawY + KEY_DIR_SC_DN), 245, KEY_DIR_14, SYS_KEY_BUTTON_ON, 0, 100, 100);
								this.window_draw(app, (drawX + 88), (drawY + KEY_DIR_29), 140, KEY_DIR_10, SYS_KEY_BUTTON_ON, 0, 100, 100);
								this.window_draw(app, (drawX + 88), (drawY + 69), 190, KEY_DIR_10, SYS_KEY_BUTTON_ON, 0, 100, 100);
								this.window_draw(app, drawX + 88 + 145, (drawY + KEY_DIR_29), 100, KEY_DIR_10, SYS_KEY_BUTTON_ON, 0, 100, 100);
								this.skill_data_draw(app, drawX, drawY, app.show_chr, itemNo, idx, fade, option, strFlag, app.selGrp);
							} else {
								this.window_draw(app, (drawX + 88), (drawY + ((ht / 2) - 14)), 245, KEY_DIR_14, SYS_KEY_BUTTON_ON, 0, 100, 100);
								this.drawString_sub(app, skill_name_tbl[itemNo], (drawX + 88) + 10, (drawY + ((ht / 2) - 14)) + 4, strFlag);
								this.draw_ptn_sub2(app, this.get_skill_icon(app, itemNo), (drawX + KEY_DIR_8) + 3, (drawY + KEY_DIR_9) + 3, 80, 80, 0, 100, fade, 0, 0, 0, 0, 0, 0);
							}
						} else if (((draw_type == 13) || (draw_type == 15)) || ((draw_type == KEY_DIR_2) || (draw_type == 14))) {
							int origNo = itemNo;
							int halfFont = (font_size / 2);
							// KEY_DIR_SC_DN and 14 read owned entries, and the other types read
							// the shop list.
							if ((draw_type == KEY_DIR_SC_DN) || (draw_type == 14)) {
								itemIdx = app.have_item_list[idx];
							} else {
								itemIdx = app.shop_item_list[idx];
							}
							// Display number mapping. 9999 shows item 369. Entries from 185 and
							// from 180 look up scr_hensu tables offset by the entry, and take
							// wepIdx from tables offset by itemIdx. Smaller entries decode the
							// packed word as above.
							if (itemNo == 9999) {
								itemNo = 369;
							} else if (itemNo >= 185) {
								itemNo = app.scr_hensu[985 + (itemNo - 185)];
								wepIdx = app.scr_hensu[1860 + (itemIdx - 185)];
							} else if (itemNo >= 180) {
								itemNo = app.scr_hensu[675 + (itemNo - 180)];
								wepIdx = app.scr_hensu[1855 + (itemIdx - 180)];
							} else {
								itemNo = (short)(app.scr_hensu[1865 + itemIdx] & 255) + 90;
								wepIdx = (short)((app.scr_hensu[1865 + itemIdx] >> 8) & 255);
							}
							icon = this.get_item_icon(itemNo);
							this.window_draw(app, (drawX + KEY_DIR_8), (drawY + 10), 58, 58, SYS_KEY_BUTTON_ON, 0, 100, 100);
							if (itemIdx != 9999) {
								this.window_draw(app, (drawX + 88), (drawY + KEY_DIR_SC_UP), 250, KEY_DIR_14, SYS_KEY_BUTTON_ON, 0, 100, 100);
							} else {
								this.window_draw(app, (drawX + 88), (drawY + KEY_DIR_SC_UP), 250, KEY_DIR_14, SYS_KEY_BUTTON_ON, 0, 100, 100);
								this.window_draw(app, (drawX + 324), (drawY + KEY_DIR_12), KEY_DIR_16, KEY_DIR_14, SYS_KEY_BUTTON_ON, 0, 100, 100);
							}
							this.window_draw(app, (drawX + 88), (drawY + KEY_DIR_28), 132, KEY_DIR_10, SYS_KEY_BUTTON_ON, 0, 100, 100);
							// The 9999 slot has no weapon, so it goes to the else branch, which
							// shows item 369 with the count in scr_flg[639] (600 + 369 - 330).
							if (itemIdx != 9999) {
								if (icon >= 0) {
									this.draw_ptn_sub2(app, icon, (drawX + KEY_DIR_8) + 3, (drawY + 10) + 3, 80, 80, 0, 100, fade, 0, 0, 0, 0, 0, 0);
								}
								if ((strFlag & 4) != 0) {
									this.wep_name_draw(app, itemIdx, (drawX + 88) + 5, (drawY + KEY_DIR_SC_UP) + 4, 1, strFlag);
								} else {
									this.wep_name_draw(app, itemIdx, (drawX + 88) + 5, (drawY + KEY_DIR_SC_UP) + 4, 0, 0);
								}
								if (shared_data.now_col == 0xffff00) {
									this.__setColor(app, 0xffffff);
								}
								this.drawString_sub(app, GTEXT.TEXT.no5492, (drawX + 88) + 5, (drawY + KEY_DIR_28) + 2, 0);
								this.draw_kazu_str_sub(app, wep_str_tbl[itemNo - 90], 1, ((drawX + 88) + 116) - KEY_DIR_26, (drawY + KEY_DIR_28) + 2, 0, 0, halfFont, 0);
								value = this.get_have_wep_atk(app, itemIdx, 2);
								if (value > 0) {
									this.drawString_sub(app, GTEXT.TEXT.no5493, ((drawX + 88) + 116) - KEY_DIR_16, (drawY + KEY_DIR_28) + 2, 0);
									this.draw_kazu_str_sub(app, value, 1, (drawX + 88) + 116, (drawY + KEY_DIR_28) + 2, 0, 0, halfFont, 0);
								}
								// Entries from 180 up, before mapping, get an extra text marker
								// over the corner of the icon.
								if (origNo >= 180) {
									this.setHutiColor(app, 0);
									this.drawString_sub(app, GTEXT.TEXT.no5494, (drawX + KEY_DIR_8) + 58 - KEY_DIR_8, (drawY + 10) + 58 - KEY_DIR_8, 4);
								}
								// Pattern 141 is drawn when column 14 is set. In the KEY_DIR_1
								// list the other case draws 208, plus 209 when the cart count is
								// nonzero. Types 16, 132 and KEY_DIR_SC_DN draw 142 in the other
								// case, with no cart marker.
								if (draw_type == KEY_DIR_1) {
									if (this.get_wep_param(app, wepIdx, 14) != 0) {
										this.draw_ptn_sub(app, 141, (drawX + 334) + 14, (drawY + KEY_DIR_SC_UP) + 10, 70, 70, 0);
									} else {
										this.draw_ptn(app, 208, (drawX + 334) + 14, (drawY + KEY_DIR_SC_UP) + KEY_DIR_3);
										if (app.shop_buy_num_list[idx] != 0) {
											this.draw_ptn(app, 209, (drawX + 334) + 14, (drawY + KEY_DIR_SC_UP) + KEY_DIR_3);
										}
									}
								} else if (((draw_type == 16) || (draw_type == 132)) || (draw_type == KEY_DIR_SC_DN)) {
									if (this.get_wep_param(app, wepIdx, 14) != 0) {
										this.draw_ptn_sub(app, 141, (drawX + 334) + 10, (drawY + KEY_DIR_SC_UP) + 14, 70, 70, 0);
									} else {
										this.draw_ptn_sub(app, 142, (drawX + 334) + 10, (drawY + KEY_DIR_SC_UP) + 14, 70, 70, 0);
									}
								} else if (draw_type == 14) {
									if (this.get_wep_param(app, wepIdx, 14) == 0) {
										this.draw_ptn_sub(app, 142, (drawX + 334) + 10, (drawY + KEY_DIR_SC_UP) + 14, 70, 70, 0);
									} else if ((app.lock_ani_time != 0) && (app.lock_ani_wep_idx == wepIdx)) {
										int[] shake = new int[] { -1, 1, -1, 1 };
										this.draw_ptn_sub(app, 141, (drawX + 334) + 10 + shake[app.lock_ani_time - 1], (drawY + KEY_DIR_SC_UP) + 14, 70, 70, 0);
										app.lock_ani_time--;
									} else {
										this.draw_ptn_sub(app, 141, (drawX + 334) + 10, (drawY + KEY_DIR_SC_UP) + 14, 70, 70, 0);
									}
								}
							} else {
								if (icon >= 0) {
									this.draw_ptn_sub2(app, icon, (drawX + KEY_DIR_8) + 3, (drawY + 10) + 3, 80, 80, 0, 100, fade, 0, 0, 0, 0, 0, 0);
								}
								this.drawString_sub(app, draw_str_tbl[itemNo], (drawX + 88) + 6, (drawY + KEY_DIR_12) + 4, strFlag);
								this.draw_kazu_str_sub(app, app.scr_flg[600 + itemNo - 330], 1, (drawX + 324) + KEY_DIR_1, (drawY + KEY_DIR_12) + 4, 0, 1, halfFont, 0);
							}
						} else if (draw_type == 6) {
							// The absolute value is used only to pick the icon. The kind tests
							// below still use the signed entry.
							int absNo = this.abs(itemNo);
							int buyLocked;
							int cmp = 0;
							int halfFont = font_size / 2;
							icon = this.get_item_icon(absNo);
							this.window_draw(app, (drawX + KEY_DIR_8), (drawY + 10), 58, 58, SYS_KEY_BUTTON_ON, 0, 100, 100);
							this.window_draw(app, (drawX + 88), (drawY + KEY_DIR_SC_UP), 250, KEY_DIR_14, SYS_KEY_BUTTON_ON, 0, 100, 100);
							this.window_draw(app, (drawX + 88), (drawY + KEY_DIR_28), 76, KEY_DIR_10, SYS_KEY_BUTTON_ON, 0, 100, 100);
							this.window_draw(app, (drawX + 168), (drawY + KEY_DIR_28), 98, KEY_DIR_10, SYS_KEY_BUTTON_ON, 0, 100, 100);
							if (icon >= 0) {
								this.draw_ptn_sub2(app, icon, (drawX + KEY_DIR_8) + 3, (drawY + 10) + 3, 80, 80, 0, 100, fade, 0, 0, 0, 0, 0, 0);
							}
							// For weapon selling, and for mode 0 while scr_hensu[464] is 1, the
							// name comes from wep_name_draw, except mode 0 entries below 150,
							// which take draw_str_tbl[idx]. value 1 passes the dimmed state to the
							// name.
							if (((app.shop_mode == 1) && (app.shop_sell_type == 0)) || ((app.shop_mode == 0) && (app.scr_hensu[464] == 1))) {
								value = 0;
								if (fade != 100) {
									value = 1;
								}
								if ((app.shop_mode == 0) && (app.have_item_list[idx] < 150)) {
									this.drawString_sub(app, draw_str_tbl[idx], (drawX + 88) + 5, (drawY + KEY_DIR_SC_UP) + 4, 0);
								} else {
									this.wep_name_draw(app, app.have_item_list[idx], (drawX + 88) + 5, (drawY + KEY_DIR_SC_UP) + 4, value, 0);
								}
							} else {
								string suffix = GTEXT.TEXT.no5495;
								// In mode 8, rows whose kakin_item_para column 3 is above 1 append
								// that count after the name.
								if ((app.shop_mode == 8) && (kakin_item_para[idx, 3] > 1)) {
									suffix = GTEXT.TEXT.no5496 + this.get_str_large_num(app, kakin_item_para[idx, 3], 1);
								}
								this.drawString_sub(app, (draw_str_tbl[idx] + suffix), (drawX + 88) + 5, (drawY + KEY_DIR_SC_UP) + 4, strFlag);
							}
							if (shared_data.now_col == 0xffff00) {
								this.__setColor(app, 0xffffff);
							}
							// Applies to entries with any of the low three kind bits set, except
							// in modes 4 and 8, and in mode 1 only for sell type 0.
							if (((item_dat_tbl[itemNo][0] & 7) != 0) && (app.shop_mode != 4) && (app.shop_mode != 8) && ((app.shop_mode != 1) || (app.shop_sell_type == 0))) {
								if (((app.shop_mode == 1) && (app.shop_sell_type == 0)) || ((app.shop_mode == 0) && (app.scr_hensu[464] == 1))) {
									buyLocked = 1;
									skipKeyReq = 0;
									if ((item_dat_tbl[itemNo][0] & 1) != 0) {
										value = this.get_have_wep_num(app, itemNo, 0);
										// Lowers the held count by one when this entry is the one
										// named in its soubi_wep_chk_tbl row and the linked
										// scr_hensu value is below that row's limit.
										if ((soubi_wep_chk_tbl[item_dat_tbl[itemNo][1]][2] == itemNo) && (app.scr_hensu[soubi_wep_chk_tbl[item_dat_tbl[itemNo][1]][0]] < soubi_wep_chk_tbl[item_dat_tbl[itemNo][1]][1])) {
											value--;
										}
									} else {
										value = this.get_have_item_num(app, itemNo, 0);
									}
									this.draw_ptn_sub2(app, icon, (drawX + 88) - 1, (drawY + KEY_DIR_28), KEY_DIR_26, KEY_DIR_26, 0, 100, fade, 0, 0, 0, 0, 0, 0);
									this.drawString(GTEXT.TEXT.no5497, ((drawX + 88) + 58) - KEY_DIR_16, (drawY + KEY_DIR_28) + 2);
									this.draw_kazu_str_sub(app, value, 1, (drawX + 88) + 58, (drawY + KEY_DIR_28) + 2, 0, 0, halfFont, 0);
									// Same bit-array test as the dimming step. It draws a red
									// label and sets buyLocked to 2; the later unlock test only
									// clears a value of 1, so no arrows appear.
									if (((app.shop_mode == 0) && (app.have_item_list[idx] >= 150)) && ((app.scr_hensu[4320 + ((app.have_item_list[idx] - 150) / 3)] & (1 << ((app.have_item_list[idx] - 150) % 3))) != 0)) {
										this.__setColor(app, 0xff0000);
										this.drawString_sub(app, GTEXT.TEXT.no5498, ((drawX + 168) + 9), (drawY + KEY_DIR_28) + 1, 8);
										buyLocked = 2;
									} else {
										this.draw_ptn_sub2(app, icon, (drawX + 88) - 1, (drawY + KEY_DIR_28), KEY_DIR_26, KEY_DIR_26, 0, 100, fade, 0, 0, 0, 0, 0, 0);
										this.drawString(GTEXT.TEXT.no5499, ((drawX + 88) + 58) - KEY_DIR_16, (drawY + KEY_DIR_28) + 2);
										this.draw_kazu_str_sub(app, value, 1, (drawX + 88) + 58, (drawY + KEY_DIR_28) + 2, 0, 0, halfFont, 0);
										if (shared_data.now_col == 0xffffff) {
											this.__setColor(app, 0xffffff);
										}
										if (app.shop_price_list[idx] >= 0) {
											this.draw_kazu_str_sub(app, app.shop_price_list[idx], 1, ((drawX + 168) + 82), (drawY + KEY_DIR_28) + 2, 0, 0, halfFont, 0);
										} else {
											this.minus_draw_str(app, (drawX + 168) + 82, (drawY + KEY_DIR_28) + 2, 6, 0, 8, halfFont);
										}
										this.draw_ptn_sub(app, 234, (drawX + 168) + 8, (drawY + KEY_DIR_28), 80, 80, 0);
									}
									if (app.shop_mode == 1) {
										wepIdx = (short)((app.scr_hensu[1865 + app.have_item_list[idx]] >> 8) & 255);
										if (this.get_wep_param(app, wepIdx, 14) != 0) {
											this.draw_ptn_sub(app, 141, (drawX + 334) + 10, (drawY + KEY_DIR_SC_UP) + 14, 70, 70, 0);
										} else {
											this.draw_ptn(app, 208, (drawX + 334) + 10, (drawY + KEY_DIR_SC_UP) + KEY_DIR_3);
											if (app.shop_buy_num_list[idx] != 0) {
												this.draw_ptn(app, 209, (drawX + 334) + 10, (drawY + KEY_DIR_SC_UP) + KEY_DIR_3);
											}
										}
									}
									// The amount stepper appears only for mode 0 with
									// scr_hensu[464] set, and not in tap selection. buyLocked
									// clears when the entry fits the balance and limits, or when
									// some of it is already in the cart so the amount can be
									// lowered.
									if ((!app.tap_key_select) && (app.shop_mode == 0) && (app.scr_hensu[464] == 1)) {
										cmp = this.sint_cmp(app, app.scr_hensu, 469, app.shop_all_price + app.shop_price_list[idx]);
										if (buyLocked == 1) {
											if ((cmp >= 0) && ((((item_dat_tbl[itemNo][0] & 1) == 0) && ((this.get_have_item_num(app, itemNo, 0) + app.shop_buy_num_list[idx]) < 99)) || (((item_dat_tbl[itemNo][0] & 1) != 0) && ((this.get_have_wep_num(app) + app.shop_buy_all_wepon) < this.get_now_wep_have_max(app))))) {
												buyLocked = 0;
											} else if (app.shop_buy_num_list[idx] > 0) {
												buyLocked = 0;
											}
										}
										this.window_draw(app, (drawX + 296), (drawY + KEY_DIR_28), KEY_DIR_22, KEY_DIR_10, SYS_KEY_BUTTON_ON, 0, 100, 100);
										if (shared_data.now_col == 0xffffff) {
											this.__setColor(app, 0xffffff);
										}
										this.draw_kazu_str_sub(app, app.shop_buy_num_list[idx], 1, (drawX + 296) + KEY_DIR_4, (drawY + KEY_DIR_28) + 2, 0, 1, halfFont, 0);
										// On the selected entry the whole-slot key is suppressed.
										// Instead, two arrow patterns swing by curTim2 and get
										// their own regions KEY_DIR_8 and KEY_DIR_9, but only when
										// shop_sel_flg is clear, the entry is unlocked and
										// menu_pos_spd_x is 0.
										if (idx == now_sel) {
											skipKeyReq = 1;
											if (((app.shop_sel_flg == 0) && (buyLocked == 0)) && (app.menu_pos_spd_x == 0)) {
												this.draw_ptn_sub(app, 258, ((drawX + 272) + app.curTim2), (drawY + KEY_DIR_28), 70, 70, 0);
												this.draw_ptn_sub(app, 259, ((drawX + 272) + 62) - app.curTim2, (drawY + KEY_DIR_28), 70, 70, 0);
												this.sys_key_req(KEY_DIR_8, ((drawX + 272) - 14), ((drawY + KEY_DIR_28) - 5), 57, KEY_DIR_22, 1, 2);
												this.sys_key_req(KEY_DIR_9, ((drawX + 272) + 57) - 14, ((drawY + KEY_DIR_28) - 5), 57, KEY_DIR_22, 1, 2);
											}
										}
									}
								} else {
									// Other shops allow 99 per entry by default. In mode 8 the
									// limit is kakin_item_para[idx, 4].
									int maxNum = 99;
									if ((item_dat_tbl[itemNo][0] & 1) != 0) {
										value = this.get_have_wep_num(app, itemNo, 0);
										this.get_have_wep_num(app, itemNo, 1);
										if ((soubi_wep_chk_tbl[item_dat_tbl[itemNo][1]][2] == itemNo) && (app.scr_hensu[soubi_wep_chk_tbl[item_dat_tbl[itemNo][1]][0]] < soubi_wep_chk_tbl[item_dat_tbl[itemNo][1]][1])) {
											value--;
										}
									} else {
										value = this.get_have_item_num(app, itemNo, 0);
										this.get_have_item_num(app, itemNo, 1);
									}
									if (shared_data.now_col == 0xffffff) {
										this.__setColor(app, 0xffffff);
									}
									this.draw_ptn_sub2(app, icon, (drawX + 88) - 1, (drawY + KEY_DIR_28), KEY_DIR_26, KEY_DIR_26, 0, 100, fade, 0, 0, 0, 0, 0, 0);
									this.drawString(GTEXT.TEXT.no5500, ((drawX + 88) + 58) - KEY_DIR_16, (drawY + KEY_DIR_28) + 2);
									this.draw_kazu_str_sub(app, value, 1, (drawX + 88) + 58, (drawY + KEY_DIR_28) + 2, 0, 0, halfFont, 0);
									buyLocked = 1;
									skipKeyReq = 0;
									if (!app.tap_key_select) {
										if (app.shop_mode != 1) {
											// Mode 4 compares the cart total with scr_hensu[416],
											// mode 8 uses kakin_dat_cmp, and others use
											// scr_hensu[469]. In mode 1, a positive price alone
											// unlocks the stepper.
											if (app.shop_mode == 4) {
												cmp = this.sint_cmp(app, app.scr_hensu, 416, app.shop_all_price + app.shop_price_list[idx]);
											} else if (app.shop_mode == 8) {
												maxNum = kakin_item_para[idx, 4];
												cmp = this.kakin_dat_cmp(app, app.shop_all_price + app.shop_price_list[idx]);
											} else {
												cmp = this.sint_cmp(app, app.scr_hensu, 469, app.shop_all_price + app.shop_price_list[idx]);
											}
											if ((cmp >= 0) && ((((item_dat_tbl[itemNo][0] & 1) == 0) && ((this.get_have_item_num(app, itemNo, 0) + app.shop_buy_num_list[idx]) < maxNum)) || (((item_dat_tbl[itemNo][0] & 1) != 0) && ((this.get_have_wep_num(app) + app.shop_buy_all_wepon) < this.get_now_wep_have_max(app))))) {
												buyLocked = 0;
											} else if (app.shop_buy_num_list[idx] > 0) {
												buyLocked = 0;
											}
										} else if (app.shop_price_list[idx] > 0) {
											buyLocked = 0;
										}
										this.window_draw(app, (drawX + 296), (drawY + KEY_DIR_28), KEY_DIR_22, KEY_DIR_10, SYS_KEY_BUTTON_ON, 0, 100, 100);
										if (shared_data.now_col == 0xffffff) {
											this.__setColor(app, 0xffffff);
										}
										this.draw_kazu_str_sub(app, app.shop_buy_num_list[idx], 1, (drawX + 296) + KEY_DIR_4, (drawY + KEY_DIR_28) + 2, 0, 1, halfFont, 0);
										if (idx == now_sel) {
											skipKeyReq = 1;
											if (((app.shop_sel_flg == 0) && (buyLocked == 0)) && (app.menu_pos_spd_x == 0)) {
												this.draw_ptn_sub(app, 258, ((drawX + 272) + app.curTim2), (drawY + KEY_DIR_28), 70, 70, 0);
												this.draw_ptn_sub(app, 259, ((drawX + 272) + 62) - app.curTim2, (drawY + KEY_DIR_28), 70, 70, 0);
												this.sys_key_req(KEY_DIR_8, ((drawX + 272) - 14), ((drawY + KEY_DIR_28) - 5), 57, KEY_DIR_22, 1, 2);
												this.sys_key_req(KEY_DIR_9, ((drawX + 272) + 57) - 14, ((drawY + KEY_DIR_28) - 5), 57, KEY_DIR_22, 1, 2);
											}
										}
									}
								}
							} else {
								// The same stepper logic for entries without the kind bits. Unlike
								// the branches above, its arrows do not wait for menu_pos_spd_x to
								// be 0.
								int maxNum = 99;
								if (shared_data.now_col == 0xffffff) {
									this.__setColor(app, 0xffffff);
								}
								this.draw_ptn_sub2(app, icon, (drawX + 88) - 1, (drawY + KEY_DIR_28), KEY_DIR_26, KEY_DIR_26, 0, 100, fade, 0, 0, 0, 0, 0, 0);
								this.drawString(GTEXT.TEXT.no5501, ((drawX + 88) + 58) - KEY_DIR_16, (drawY + KEY_DIR_28) + 2);
								if ((item_dat_tbl[itemNo][0] & 1) != 0) {
									this.draw_kazu_str_sub(app, this.get_have_wep_num(app, itemNo, 0), 1, (drawX + 88) + 58, (drawY + KEY_DIR_28) + 2, 0, 0, halfFont, 0);
								} else {
									this.draw_kazu_str_sub(app, this.get_have_item_num(app, itemNo, 0), 1, (drawX + 88) + 58, (drawY + KEY_DIR_28) + 2, 0, 0, halfFont, 0);
								}
								buyLocked = 1;
								skipKeyReq = 0;
								if (!app.tap_key_select) {
									if (app.shop_mode != 1) {
										if (app.shop_mode == 4) {
											cmp = this.sint_cmp(app, app.scr_hensu, 416, app.shop_all_price + app.shop_price_list[idx]);
										} else if (app.shop_mode == 8) {
											maxNum = kakin_item_para[idx, 4];
											cmp = this.kakin_dat_cmp(app, app.shop_all_price + app.shop_price_list[idx]);
										} else {
											cmp = this.sint_cmp(app, app.scr_hensu, 469, app.shop_all_price + app.shop_price_list[idx]);
										}
										if ((cmp >= 0) && ((((item_dat_tbl[itemNo][0] & 1) == 0) && ((this.get_have_item_num(app, itemNo, 0) + app.shop_buy_num_list[idx]) < maxNum)) || (((item_dat_tbl[itemNo][0] & 1) != 0) && ((this.get_have_wep_num(app) + app.shop_buy_all_wepon) < this.get_now_wep_have_max(app))))) {
											buyLocked = 0;
										} else if (app.shop_buy_num_list[idx] > 0) {
											buyLocked = 0;
										}
									} else if (app.shop_price_list[idx] > 0) {
										buyLocked = 0;
									}
									this.window_draw(app, (drawX + 296), (drawY + KEY_DIR_28), KEY_DIR_22, KEY_DIR_10, SYS_KEY_BUTTON_ON, 0, 100, 100);
									if (shared_data.now_col == 0xffffff) {
										this.__setColor(app, 0xffffff);
									}
									this.draw_kazu_str_sub(app, app.shop_buy_num_list[idx], 1, (drawX + 296) + KEY_DIR_4, (drawY + KEY_DIR_28) + 2, 0, 1, halfFont, 0);
									if (idx == now_sel) {
										skipKeyReq = 1;
										if ((app.shop_sel_flg == 0) && (buyLocked == 0)) {
											this.draw_ptn_sub(app, 258, ((drawX + 272) + app.curTim2), (drawY + KEY_DIR_28), 70, 70, 0);
											this.draw_ptn_sub(app, 259, ((drawX + 272) + 62) - app.curTim2, (drawY + KEY_DIR_28), 70, 70, 0);
											this.sys_key_req(KEY_DIR_8, ((drawX + 272) - 14), ((drawY + KEY_DIR_28) - 5), 57, KEY_DIR_22, 1, 2);
											this.sys_key_req(KEY_DIR_9, ((drawX + 272) + 57) - 14, ((drawY + KEY_DIR_28) - 5), 57, KEY_DIR_22, 1, 2);
										}
									}
								}
							}
							// The price column is drawn for every case except weapon selling and
							// mode 0 with scr_hensu[464] set. A negative price draws the
							// minus_draw_str placeholder, and the pattern beside it is 235 for
							// mode 8, 236 for mode 4 and 234 otherwise.
							if ((app.shop_mode != 1) || (app.shop_sell_type != 0)) {
								if ((app.shop_mode != 0) || (app.scr_hensu[464] != 1)) {
									if (shared_data.now_col == 0xffffff) {
										this.__setColor(app, 0xffffff);
									}
									if (app.shop_price_list[idx] >= 0) {
										this.draw_kazu_str_sub(app, app.shop_price_list[idx], 1, (drawX + 168) + 82, (drawY + KEY_DIR_28) + 2, 0, 0, halfFont, 0);
									} else {
										this.minus_draw_str(app, (drawX + 168) + 82, (drawY + KEY_DIR_28) + 2, 6, 0, 8, halfFont);
									}
									if (app.shop_mode == 8) {
										this.draw_ptn_sub2(app, 235, (drawX + 168) + 8, (drawY + KEY_DIR_28), 80, 80, 0, 100, fade, 0, 0, 0, 0, 0, 0);
									} else if (app.shop_mode == 4) {
										this.draw_ptn_sub2(app, 236, (drawX + 168) + 8, (drawY + KEY_DIR_28), 80, 80, 0, 100, fade, 0, 0, 0, 0, 0, 0);
									} else {
										this.draw_ptn_sub2(app, 234, (drawX + 168) + 8, (drawY + KEY_DIR_28), 80, 80, 0, 100, fade, 0, 0, 0, 0, 0, 0);
									}
								}
							}
						}
					}
					// Registers the slot key with id sys_key_st + slot at the resting grid
					// position. This id is the same bit tested for the pressed offset.
					if ((sys_key_st >= 0) && (skipKeyReq == 0)) {
						this.sys_key_req((sys_key_st + slot), keyX, keyY, wh, ht, 1, 2);
					}
				}
			}
			// Matches the batch opened for sliding: the sliding requests are flushed and the batch
			// is reset to the plain layer zoom, so later drawing is not placed in it.
			if (app.menu_pos_add_x != 0) {
				this.req_flush(1);
				this.g2d_req_init(layer_zoom[cam_layer]);
			}
		}
}	
