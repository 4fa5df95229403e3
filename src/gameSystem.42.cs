public partial class gameSystem {
    /// <summary>
    /// When this is 0, tapping the other yes/no option only selects it. Any other value also
    /// confirms on that tap.
    /// </summary>
    private byte touch_mode;
    /// <summary>
    /// Maps a selection group to the list kind that item_list_make builds.
    /// </summary>
    private int[] item_grp_tbl;
    /// <summary>
    /// Rows indexed by an item value; column 1 is added to the base key layout 22 for the
    /// customizable character.
    /// </summary>
    private int[][] item_dat_tbl;

    //## メニュー・ステータス (技 選択) (ret)
    private void menu_stat_skill_ret(GameLib app)
    {
        // selPos 1 is moved to 2 and the method returns without closing the menu or clearing
        // menu_stat_skill_flg.
        if (app.selPos == 1)
        {
        	app.selPos = 2;
        	return;
        }
        // When the earlier list was on screen, it is rebuilt with its saved cursor. Otherwise
        // control returns to the calling menu.
        if (app.yousei_list_draw_flg)
        {
            if (app.selMnu == 8)
            {
                app.selGrp = 2;
                item_list_make(app, this.item_grp_tbl[(int)app.selGrp]);
                // List kind 2 gets three extra sub-lists, appended in the order 8, 3, 9.
                if (this.item_grp_tbl[(int)app.selGrp] == 2)
                {
                    item_list_make_sub(app, 8);
                    item_list_make_sub(app, 3);
                    item_list_make_sub(app, 9);
                }
            }
            else
            {
                app.selEqu = 2;
                // Builds the equipment list for slot 2 of the character whose id sits at
                // scr_hensu[1211 + show_chr].
                soubi_list_set(app, (int)app.scr_hensu[1211 + (int)app.show_chr], (int)app.selEqu);
            }
            // The Keep fields hold the cursor and the scroll start from before this step, so
            // restoring both returns to the same visible row.
            app.itemIdx = app.itemIdxKeep;
            app.itemIdxSta = app.itemIdxStaKeep;
            app.yousei_list_draw_flg = false;
        }
        else
        {
            app.selPos = 0;
            app.selGrp = app.selEqu;
            sel_ctrl_init(app, 0, (int)app.selSys, 1);
            // The party index is recomputed from the character id. menu_stat_img_set runs only
            // when that index differs from selOpt.
            app.show_chr = (sbyte)btl_tairetu_idx_get(app, app.scr_hensu[1211 + (int)app.show_chr]);
            if (app.selOpt != (int)app.show_chr)
                menu_stat_img_set(app, app.scr_hensu[1211 + (int)app.show_chr]);
        }
        // Cleared on both paths that close the menu, just before kill_menu.
        app.menu_stat_skill_flg = false;
        kill_menu();
    }
    private void menu_tactics_init(GameLib app) {
        app.sftKeyChg = 3;
        app.selSys = 0;
        app.selGrp = 0;
        app.selCurPos = -1;
        app.selPosIdxY = app.selPosIdxX = app.selPos = 0;
        app.sub_cock_draw_cancel_flg = 1;
        // One row for the whole party plus one per member, so the selection spans player_max + 1
        // rows.
        sel_ctrl_sub_init(app, 0, (int)app.selSys, (int)app.player_max + 1, 1, 1);
        app.have_item_list_max = 0;
        // Tactic indices 0..4 fill the list, so any itemIdx chosen from it fits the stored tactic
        // range.
        for (int i = 0; i < 5; i++) {
            app.have_item_list[(int)app.have_item_list_max++] = (short)i;
        }
        app.list_camera_cancel = 0;
        add_menu(new Delegate(menu_tactics_ctrl),
                 new Delegate(menu_tactics_draw),
                 new Delegate(menu_tactics_ret));
    }
    private void menu_tactics_ctrl(GameLib app) {
        // keyOfs turns the key index from get_sc_key_idx into a selSys value, with 0 for the party
        // and higher values for members. Released keys are ignored while any bit of keyMask is
        // held.
        long keyMask = 1225;
        long leaderKeys = 66060288;
        int keyOfs = 6;
        int selAns = 0;
        if ((app.joyCnt & keyMask) == 0L && (app.joyOldOffTrg & leaderKeys) != 0L) {
            int scKeyIdx = get_sc_key_idx(app.joyOldOffTrg & leaderKeys) - keyOfs;
            if ((int)app.selSys != scKeyIdx) {
                app.selSys = (sbyte)scKeyIdx;
                sel_ctrl_sub_init(app, 0, (int)app.selSys, (int)app.player_max + 1, 1, 1);
                snd_req_sub(app, KEY_DIR_9, 1);
                // 2 means the entry changed, and 1 means the selected entry was released again.
                // With 0, no leader key was seen.
                selAns = 2;
            } else
                selAns = 1;
        }
        if (selAns == 2)
            tactics_cur_init(app);
        if (app.selGrp == (sbyte)0) {
            // Trigger bit 1024 or a repeat release moves focus to the tactic list. A changed entry
            // keeps focus on the column, with the cursor already reset by tactics_cur_init.
            if (selAns != 2 && ((app.joyTrg & 1024L) != 0L || selAns == 1)) {
                snd_req_sub(app, KEY_DIR_10, 1);
                app.selGrp = (sbyte)1;
                tactics_cur_init(app);
                return;
            }
            // Frames that handled a leader key skip the rest, so sel_ctrl and item_list_ctrl
            // cannot undo the new selection.
            if (selAns != 0)
                return;
            app.selSys = sel_ctrl(app);
        } else {
            if (selAns != 0)
                return;
            app.itemIdx = item_list_ctrl(app, (int)app.itemIdx, (int)app.itemIdxSta, 0, 5, 0);
            if ((app.joyTrg & 1024L) != 0L) {
                snd_req_sub(app, KEY_DIR_10, 1);
                // Entry 0 stores itemIdx as the tactic of every member slot below player_max.
                // Otherwise only slot selSys - 1 is written. Example: selSys 1 with slot 0 holding
                // id 2 writes scr_hensu[1176].
                if ((int)app.selSys == 0) {
                    for (int index = 0; index < (int)app.player_max; ++index)
                        app.scr_hensu[1174 + app.scr_hensu[430 + index]] = (short)app.itemIdx;
                } else
                    app.scr_hensu[1174 + app.scr_hensu[430 + (int)app.selSys - 1]] = (short)app.itemIdx;
                app.selGrp = (sbyte)0;
            } else {
                // The cursor and the drag button are both driven from itemIdxSta, which keeps the
                // list and its scroll bar in step.
                item_csr_ctrl(app, 5, (int)app.have_item_list_max, 1);
                drag_button_idx_chk(0, (int)app.itemIdxSta);
            }
        }
    }
    private void menu_tactics_draw(GameLib app) {
        int listX = 280;
        int listY = 86;
        int cur_w = 640;
        int cur_h = 80;
        // A member's tactic t is shown with entry t * 3, so tactics 0..4 read entries 0, 3, 6, 9
        // and 12.
        string[] tacticsText = new string[] {
            GTEXT.TEXT.no5259, GTEXT.TEXT.no5260, GTEXT.TEXT.no5261, GTEXT.TEXT.no5262, GTEXT.TEXT.no5263,
            GTEXT.TEXT.no5264, GTEXT.TEXT.no5265, GTEXT.TEXT.no5266, GTEXT.TEXT.no5267, GTEXT.TEXT.no5268,
            GTEXT.TEXT.no5269, GTEXT.TEXT.no5270, GTEXT.TEXT.no5271, GTEXT.TEXT.no5272, GTEXT.TEXT.no5273 };
        window_draw(app, 0, 0, 960, 70, 8, 2, 100, 100);
        window_draw(app, 16, 74, 944, 440, 16, 2, 100, 100);
        for (int index = 0; index < player_num_get(app) + 1; ++index) {
            int charaSp = 2048;
            int allSp = 512;
            __setColor(app, 16777215);
            // The highlight colour needs both the row being selected and the member column having
            // focus. Bit 1048576 marks the selected row in either column.
            if (index == (int)app.selSys) {
                if (app.selGrp == (sbyte)0)
                    __setColor(app, 16776960);
                charaSp |= 1048576;
                allSp |= 1048576;
            }
            if (index == 0) {
                int ofs = draw_win_cur_area(app, 40, 96, 220, 60, allSp, KEY_DIR_6);
                drawString_sub(app, GTEXT.TEXT.no5274, 150 + ofs, 110 + ofs, 9);
            } else {
                int winX = 40;
                // Member rows start at y 170 and are 84 pixels apart; index 2 is drawn at y 254.
                int winY = 170 + (index - 1) * 84;
                int chara = app.scr_hensu[430 + (index - 1)];
                // The returned ofs shifts the row's icon and text together.
                int ofs = draw_win_cur_area(app, winX, winY, 220, 80, charaSp, KEY_DIR_6 + index);
                draw_ptn_sub2(app, 384 + chara, winX + 8 + ofs, winY + 7 + ofs, 100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub(app, 172, winX + 11 + ofs, winY + 49 + ofs, 1980, 100, 0);
                drawString_sub(app, tacticsText[(int)app.scr_hensu[1174 + chara] * 3], winX + 110 + ofs, winY + 52 + ofs, 1);
            }
        }
        __setColor(app, 16777215);
        drawString_sub(app, app.selGrp == (sbyte)0 ? GTEXT.TEXT.no5275 : GTEXT.TEXT.no5276, 480, 10, 1);
        drawString_sub(app, GTEXT.TEXT.no5277, 480, 38, 1);
        drag_area_set(0, listX, listY, cur_w, 520, 0, 0, 5, 1, cur_w, cur_h, 0, 84);
        int cur = -1;
        // -2 is passed while the member column has focus, so the list cursor is hidden.
        if (app.selGrp == (sbyte)0)
            cur = -2;
        item_list_draw(app, listX, listY, cur_w, cur_h, 0, 84, app.have_item_list, tacticsText, ref app.itemIdxSta, 5, (int)app.have_item_list_max, 1, (int)app.itemIdx, cur, 0, -1);
    }
    private void menu_tactics_ret(GameLib app) {
        // From the list, focus returns to the member column and selSys is kept. From the column,
        // the menu state is reset, the main menu selection at selMnu over 10 entries is restored,
        // and the menu closes.
        if (app.selGrp != (sbyte)0) {
            app.selGrp = (sbyte)0;
            sel_ctrl_sub_init(app, 0, (int)app.selSys, (int)app.player_max + 1, 1, 1);
        } else {
            app.selSys = (sbyte)0;
            app.sftKeyChg2 = (sbyte)0;
            app.sub_cock_draw_cancel_flg = (sbyte)0;
            sel_ctrl_sub_init(app, 2, (int)app.selMnu, 10, 2, 1);
            kill_menu();
        }
    }
    private void tactics_cur_init(GameLib app) {
        // The party entry starts at tactic 0, and a member starts at its stored tactic.
        if ((int)app.selSys == 0)
            app.itemIdx = (short)0;
        else
            app.itemIdx = app.scr_hensu[1174 + app.scr_hensu[430 + (int)app.selSys - 1]];
        // Shifts the 5-row window so itemIdx is visible. Example: itemIdx 7 with itemIdxSta 0
        // gives itemIdxSta 3, showing rows 3..7.
        if ((int)app.itemIdx >= (int)app.itemIdxSta + 5)
            app.itemIdxSta = (short)((int)app.itemIdx - 5 + 1);
        else if ((int)app.itemIdx < (int)app.itemIdxSta)
            app.itemIdxSta = app.itemIdx;
        drag_button_init(0, 1, 524, 100, (int)app.have_item_list_max, 5, 1, (int)app.itemIdxSta);
    }
    private void menu_soubi_init(GameLib app) {
        app.sftKeyChg = (sbyte)3;
        app.sftKeyChg2 = (sbyte)0;
        app.show_chr_sel = (sbyte)1;
        app.show_chr = (sbyte)0;
        app.show_equ_sel = (sbyte)0;
        app.selEqu = (sbyte)0;
        app.selAsk = (sbyte)0;
        app.genCnt = 0;
        app.selOptSta = (sbyte)1;
        app.sub_cock_draw_cancel_flg = (sbyte)1;
        app.itemIdx = (short)0;
        app.itemIdxSta = (short)0;
        app.itemIdxStaBk = (short)0;
        // The list is built for party slot 0 while selEqu is 0, before selSys and selOpt are set.
        soubi_list_set(app, (int)app.scr_hensu[1211 + (int)app.show_chr], (int)app.selEqu);
        app.selSys = (sbyte)0;
        app.selEqu = (sbyte)0;
        app.selOpt = (sbyte)1;
        // Loads the model when scr_hensu[1219] is nonzero or slot 4 of GSYS.cobj_data_obj is
        // empty, and records the request in customizeModelLoadFlg.
        if ((int)app.scr_hensu[1219] != 0 || (UnityEngine.Object)GSYS.cobj_data_obj[4] == (UnityEngine.Object)null) {
            btl_chr_fbx_road_idx(app, 0, 3);
            app.customizeModelLoadFlg = true;
        }
        // Id 0 gets layout 22, raised by column 1 of the item_dat_tbl row once scr_hensu[755]
        // reaches 226. Other ids get layout 20.
        if (app.scr_hensu[1211 + (int)app.show_chr] == 0) {
            if ((int)app.scr_hensu[755] >= 226)
                hard_key_init(app, 22 + (int)this.item_dat_tbl[(int)app.scr_hensu[755]][1], 0, 0, 0, 0);
            else
                hard_key_init(app, 22, 0, 0, 0, 0);
            if (menu_chart_check(app, 1))
                menu_chart_init(app, 1);
            else if (app.player_max > (sbyte)1 && menu_chart_check(app, 4))
                menu_chart_init(app, 4);
        } else
            hard_key_init(app, 20, 0, 0, 0, 0);
        // player_max is refreshed here, after the chart check above has read the value it held
        // before.
        app.player_max = (sbyte)player_num_get(app);
        add_menu(new Delegate(menu_soubi_ctrl),
                 new Delegate(menu_soubi_draw),
                 new Delegate(menu_soubi_ret));
        ChrTexNoKeep(app, app.scr_hensu[1219], 0);
        ChrTexNoKeep(app, 0, 1);
        menu_flick_init(app);
    }
    private void menu_soubi_ctrl(GameLib app) {
        // Result 2 jumps to the first character and 3 to the last. Only result 0 lets this frame's
        // input through.
        int flick = menu_flick_chk(app, (int)app.itemIdxStaBk, (int)app.player_max - 1);
        if (flick == 2)
            menu_flick_set(app, 0, (int)app.itemIdxStaBk, 1, 1);
        else if (flick == 3)
            menu_flick_set(app, (int)app.player_max - 1, (int)app.itemIdxStaBk, 1, 1);
        if (flick == 0) {
            if (app.scr_hensu[1211 + (int)app.show_chr] == 0) {
                app.selOpt = (sbyte)1;
                menu_customize_ctrl(app);
            } else {
                // Mask 655360 covers the two question bits of mnuFlg. Bit 524288, set below, opens
                // the question.
                if ((app.mnuFlg & 655360) == 0) {
                    if (app.dialogFlg == 0) {
                        int handled = 0;
                        int soubiMode = 0;
                        // Trigger bit 1024 is turned into a release of the highlighted on-screen
                        // key, so the release checks below also handle it.
                        if ((app.joyTrg & 1024L) != 0L)
                            app.joyOldOffTrg |= gameSystem.sc_key_tbl[(int)app.hard_key_now];
                        // selEqu 5 later applies the best equipment to the shown character only,
                        // and 6 applies it across the party.
                        if (this.IsButtonDownSoftKey(KEY_DIR_7, true)) {
                            snd_req_sub(app, KEY_DIR_10, 1);
                            app.selAsk = (sbyte)1;
                            app.selOdr = (sbyte)0;
                            app.selEqu = (sbyte)5;
                            app.mnuFlg |= 524288;
                            handled = 1;
                            hard_key_move(app, (int)app.selEqu);
                        } else if (this.IsButtonDownSoftKey(120, true)) {
                            snd_req_sub(app, KEY_DIR_10, 1);
                            app.selAsk = (sbyte)1;
                            app.selOdr = (sbyte)0;
                            app.selEqu = (sbyte)6;
                            app.mnuFlg |= 524288;
                            handled = 1;
                            hard_key_move(app, (int)app.selEqu);
                        } else if ((app.joyOldOffTrg & 2080768L) != 0L) {
                            int keyIdx = get_sc_key_idx(app.joyOldOffTrg & 2080768L);
                            handled = 1;
                            // Indices 5 and up open the question. Lower ones are equipment rows:
                            // the first release moves there, and a second release on the same row
                            // opens it through soubiMode.
                            if (keyIdx >= 5) {
                                snd_req_sub(app, KEY_DIR_10, 1);
                                app.selAsk = (sbyte)1;
                                app.selOdr = (sbyte)0;
                                app.selEqu = (sbyte)keyIdx;
                                app.mnuFlg |= 524288;
                                hard_key_move(app, (int)app.selEqu);
                            } else if ((int)app.selEqu != keyIdx) {
                                app.selEqu = (sbyte)keyIdx;
                                hard_key_move(app, (int)app.selEqu);
                                snd_req_sub(app, KEY_DIR_9, 1);
                            } else {
                                soubiMode = 1;
                                handled = 0;
                            }
                        } else if ((app.joyOldOffTrg & 2097152L) != 0L) {
                            snd_req_sub(app, KEY_DIR_10, 1);
                            // menu_soubi_jump records that customization was opened from this
                            // menu.
                            app.menu_soubi_jump = true;
                            menu_customize_init(app);
                            handled = 1;
                        }
                        if (handled == 0) {
                            if (soubiMode == 1) {
                                if ((int)app.selEqu >= 5) {
                                    snd_req_sub(app, KEY_DIR_10, 1);
                                    app.selAsk = (sbyte)1;
                                    app.selOdr = (sbyte)0;
                                    app.mnuFlg |= 524288;
                                } else {
                                    snd_req_sub(app, KEY_DIR_10, 1);
                                    menu_soubi_sub_init(app);
                                }
                            } else {
                                // With nothing handled, hard_key_ctrl moves the highlight, and
                                // selEqu follows it while hard_key_now is 0..6.
                                hard_key_ctrl(app);
                                if (app.hard_key_now >= (sbyte)0 && app.hard_key_now <= (sbyte)6)
                                    app.selEqu = app.hard_key_now;
                            }
                        }
                    }
                } else {
                    int yesNo = 0;
                    if ((app.joyCnt & 1225L) == 0L) {
                        if ((int)app.selAsk == 1) {
                            if ((app.joyOldOffTrg & 6291456L) != 0L) {
                                // Key indices from the yes/no bits, less 7, give selOdr 0 or 1.
                                // Repeating the same option always confirms.
                                int odr = get_sc_key_idx(app.joyOldOffTrg & 6291456L) - 7;
                                if ((int)app.selOdr != odr) {
                                    app.selOdr = (sbyte)odr;
                                    if ((int)this.touch_mode == 0)
                                        snd_req_sub(app, KEY_DIR_9, 1);
                                    else
                                        yesNo = 1;
                                } else
                                    yesNo = 1;
                            }
                        } else if ((app.joyTrg & 8388608L) != 0L)
                            yesNo = 1;
                    }
                    // Bit 1024 or a confirming tap acts on the choice, and a release of bit 256
                    // cancels. -655361 is the complement of 655360, so both question bits are
                    // cleared.
                    if ((app.joyTrg & 1024L) != 0L || (app.joyOldOffTrg & 256L) != 0L || yesNo != 0) {
                        if ((app.joyTrg & 1024L) != 0L || yesNo != 0) {
                            snd_req_sub(app, KEY_DIR_10, 1);
                            if ((int)app.selAsk == 1) {
                                if ((int)app.selOdr == 0) {
                                    app.mnuFlg &= -655361;
                                } else {
                                    // selEqu 5 covers the shown character. Otherwise party slots
                                    // 0..5 are walked, skipping -1 and ids of 4 or more. selAsk
                                    // then becomes 2, so the result is shown until the next
                                    // confirm.
                                    if ((int)app.selEqu == 5) {
                                        int chara = (int)app.scr_hensu[1211 + (int)app.show_chr];
                                        saikyou_soubi_set(app, chara, 0);
                                    } else {
                                        for (int index = 0; index < 6; ++index) {
                                            int chara = (int)app.scr_hensu[1211 + index];
                                            if (chara != -1 && chara < 4)
                                                saikyou_soubi_set(app, chara, 0);
                                        }
                                    }
                                    app.selAsk = (sbyte)2;
                                }
                            } else if ((int)app.selAsk == 2) {
                                app.mnuFlg &= -655361;
                                app.selAsk = (sbyte)0;
                                app.selOdr = (sbyte)0;
                            }
                        } else if ((app.joyOldOffTrg & 256L) != 0L) {
                            snd_req_sub(app, KEY_DIR_10, 1);
                            app.mnuFlg &= -655361;
                        }
                        // cptDrw bit 2 is set after every question step.
                        app.cptDrw |= 2;
                    } else if (((int)app.joyCnt & 192) != 0 && (int)app.selAsk == 1) {
                        snd_req_sub(app, KEY_DIR_9, 1);
                        // Adding 1 and masking with 1 swaps the choice between 0 and 1.
                        app.selOdr += (sbyte)1;
                        app.selOdr &= (sbyte)1;
                    }
                }
            }
            // Switching is read only while chart 1 is closed and chart 4 is closed or there is a
            // single player.
            if (!this.menu_chart_check(app, 1) && (!this.menu_chart_check(app, 4) || app.player_max == (sbyte)1)) {
                if ((app.joyTrg & 4096L) != 0L || this.IsButtonDownSoftKey(104, true)) {
                    snd_req_sub(app, KEY_DIR_9, 1);
                    // A nonzero menu_pos_spd_x starts a slide in the sign's direction. At either
                    // end, menu_flick_set wraps to the other end instead.
                    if ((int)app.show_chr > 0) {
                        app.menu_pos_add_x = 0;
                        app.menu_pos_spd_x = 1;
                    } else
                        menu_flick_set(app, (int)app.player_max - 1, (int)app.itemIdxStaBk, 1, 1);
                } else if ((app.joyTrg & 8192L) != 0L || this.IsButtonDownSoftKey(105, true)) {
                    snd_req_sub(app, KEY_DIR_9, 1);
                    if ((int)app.show_chr < (int)app.player_max - 1) {
                        app.menu_pos_add_x = 0;
                        app.menu_pos_spd_x = -1;
                    } else
                        menu_flick_set(app, 0, (int)app.itemIdxStaBk, 1, 1);
                }
            }
        }
        // A nonzero result means the slide has finished. A pending jump index is used first and
        // then reset to -1.
        flick = menu_flick_ctrl(app, ref app.itemIdxStaBk, 1);
        if (flick == 0)
            return;
        if ((int)app.menu_flick_jump_idx >= 0) {
            app.itemIdxStaBk = app.menu_flick_jump_idx;
            app.show_chr = (sbyte)app.itemIdxStaBk;
            app.menu_flick_jump_idx = (short)-1;
        } else
            app.show_chr = (sbyte)app.itemIdxStaBk;
        // The key layout is rebuilt for the new character, and the equipment cursor returns to row
        // 0.
        if (app.scr_hensu[1211 + (int)app.show_chr] == 0) {
            if ((int)app.scr_hensu[755] >= 226)
                hard_key_init(app, 22 + (int)this.item_dat_tbl[(int)app.scr_hensu[755]][1], 0, 0, 0, 0);
            else
                hard_key_init(app, 22, 0, 0, 0, 0);
        } else
            hard_key_init(app, 20, 0, 0, 0, 0);
        app.selEqu = (sbyte)0;
    }
}
