/*
 * Runs a three-slot box screen: takara_draw renders it each frame, takara_ctrl reads input each
 * frame, and mayose_init separately resets selection state for another menu. app.genCnt picks the
 * view: 0 is the slot view, 1 is a list of held items 360 to 363 to place in an empty slot, and 2
 * is a yes/no prompt for placing one. The two methods share per-slot state in app.scr_hensu
 * (3696+i box kind, 0 meaning empty and 1 to 4 a box; 3773+i a held item id; 3779+i its count;
 * 3785+i a tap counter capped by 3791+i) and in per-slot timers and Animator state. A slot is
 * ready when all three ueki_time_get parts are 0. While app.farm_efe_set is nonzero a queued
 * effect plays, and takara_ctrl waits for req_efe_idx to reach 0 before applying the result and
 * unlocking input.
 */
using UnityEngine;
using Glb;

public partial class gameSystem {







    private void takara_draw(gameSystem.GameLib app) {
        SprReqSub(shared_data.all_img[19], 0, 0, -1, -1, -1, -1, 0, 0, 100, 100, 0, -1, 0, 100, 100);

        window_draw(app, 0, 0, 960, 70, 8, 0, 100, 100);
        __setColor(app, 0xffffff);
        drawString_sub(app, GTEXT.TEXT.no506, 480, 10, 1);
        drawString_sub(app, GTEXT.TEXT.no507, 480, 38, 1);

        _cam = new Vector3(-1.2f, 0.3f, 12);
        // Camera rotation comes from row 0, columns 3 to 5 of zukan_cam_tbl, and the field of view
        // from column 6; the position is fixed.
        _rot = Quaternion.Euler((float)(zukan_cam_tbl[0, 3]), (float)(zukan_cam_tbl[0, 4]), (float)zukan_cam_tbl[0, 5]);
        field_of_view = zukan_cam_tbl[0, 6];
        draw3d_start(0, 0, 960, 640, true);
        draw3d_camera2(_cam, _rot, app._up, field_of_view);
        // Orthographic size grows with the vertical screen offset, e.g. screen_ofy 40 gives 3 +
        // 0.4 = 3.4.
        gcam.GetComponent<Camera>().orthographicSize = 3f + ((float)screen_ofy) / 100;
        for (int i = 0; i < 3; i++) {
            // Slot objects sit at indices 23 to 25; a null slot is skipped.
            if (GSYS.cobj_data_obj[23 + i] != null) g3d_req(GSYS.cobj_data_obj[23 + i], -1);
        }
        draw3d_end();

        int zoom;
        string str;
        bool ful_flg;

        if (app.genCnt == 0) {
            for (int i = 0; i < 3; i++) {
                // Slot button x positions are 92, 378 and 664, the same 286-pixel pitch used by
                // every per-slot coordinate below.
                int x = 92 + i * (146 + 140);
                int y = 560;

                int param = 512;
                __setColor(app, 0xffffff);
                // With the hardware cursor on (sys_save[31]), hard_key_now 4 to 6 highlights slot
                // buttons 0 to 2, and the extra bit tells draw_win_cur_area to draw that button as
                // focused.
                if (app.sys_save[31] != 0 && app.hard_key_now == 4 + i) {
                    param |= 0x100000;
                    __setColor(app, 0xffff00);
                }
                ful_flg = false;

                draw_ptn(app, 510, 84 + i * 286, 442);

                // A slot whose sys_save[129+i] flag is nonzero is not drawn at all.
                if (app.sys_save[129 + i] == 0) {
                    if (app.scr_hensu[3696 + i] > 0) {
                        int plm = ueki_time_get(app, i, 0);
                        int hur = ueki_time_get(app, i, 1);
                        int man = ueki_time_get(app, i, 2);
                        
                        // Any nonzero time part means the box is still waiting; its picture is 504
                        // plus kind-1, i.e. 504 to 507.
                        if (plm != 0 || hur != 0 || man != 0) {
                            str = GTEXT.TEXT.no508;
                            draw_ptn(app, 504 + (app.scr_hensu[3696 + i] - 1), 122 + i * 286, 406);
                        } else {
                            str = GTEXT.TEXT.no509;
                            draw_ptn(app, 508, 122 + i * 286, 406);
                            ful_flg = true;

                            // Only a ready box registers a touch area, id 24+i, which takara_ctrl
                            // reads as bits 24 to 26.
                            sys_key_req(24 + i, 122 + i * 286, 406, 140, 108, 1, 2);

                            if (app.farm_efe_set == 0 && app.scr_hensu[3773 + i] != 0) {
                                // The idle animation 0 restarts only once another animation is set
                                // and its countdown in y_joy_off_time has run out.
                                if (app.y_anime_type[i] != 0 && app.y_joy_off_time[i] <= 0) {
                                    yousei_obj_animation_req(app, 0, i);
                                }

                                // Ids 21+i cover the companion object above the box and match bits
                                // 21 to 23 tested in takara_ctrl.
                                sys_key_req(i + 21, 115 + i * 286, 80 + 20, 165, 255, 1, 2);

                                if (app.selSubMnu == 0) {
                                    if (app.y_anime_type[i] == 0) {
                                        // Ambient sparkles: while idle, at most once per 60 frames
                                        // with a 1 in 4 chance; while animation 1 plays, every 30
                                        // frames. Kinds 3 and up use a separate effect set.
                                        if (app.sysTim % 60 == 0 && srnd(app) % 4 == 0) {
                                            int effIdx88 = 601;
                                            if (app.scr_hensu[3696 + i] >= 3) effIdx88 = 616;

                                            if (srnd(app) % 100 < 50) {
                                                // Left side of slot 0: x is 192 - 110 + 0..20, i.e.
                                                // 82 to 102; y is 60 + 0..180 above screen_ofy. The
                                                // right branch mirrors this to 282 to 302.
                                                draw_2d_req(app, effIdx88 + (srnd(app) % 3),
                                                                                screen_ofx + 115 + i * (146 + 140) + 82 - 20 + 15 - (110) + (srnd(app) % 21),
                                                                                screen_ofy + (80 + 20) + 152 - 7 + 15 - (200) + (srnd(app) % 181), 0, 1);
                                            } else {
                                                draw_2d_req(app, effIdx88 + (srnd(app) % 3),
                                                                                screen_ofx + 115 + i * (146 + 140) + 82 - 20 + 15 + (110) - (srnd(app) % 21),
                                                                                screen_ofy + (80 + 20) + 152 - 7 + 15 - (200) + (srnd(app) % 181), 0, 1);
                                            }
                                        }
                                    } else if (app.y_anime_type[i] == 1) {
                                        if (app.sysTim % 30 == 0) {
                                            int effIdx92 = 604;
                                            if (app.scr_hensu[3696 + i] >= 3) effIdx92 = 619;

                                            if (srnd(app) % 100 < 50) {
                                                draw_2d_req(app, effIdx92 + (srnd(app) % 3),
                                                                                screen_ofx + 115 + i * (146 + 140) + 82 - 20 + 15 - (110) + (srnd(app) % 21),
                                                                                screen_ofy + (80 + 20) + 152 - 7 + 15 - (200) + (srnd(app) % 181), 0, 1);
                                            } else {
                                                draw_2d_req(app, effIdx92 + (srnd(app) % 3),
                                                                                screen_ofx + 115 + i * (146 + 140) + 82 - 20 + 15 + (110) - (srnd(app) % 21),
                                                                                screen_ofy + (80 + 20) + 152 - 7 + 15 - (200) + (srnd(app) % 181), 0, 1);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    } else {
                        str = GTEXT.TEXT.no510;
                    }

                    // Passing 18+i registers the button as a key that takara_ctrl reads from bits
                    // 18 to 20; while an effect is locked, 0 is passed instead, so no key is
                    // registered.
                    zoom = draw_win_cur_area(app, x, y, 200, 50, param, 0, 100, 100, (app.farm_efe_set == 0) ? (18 + i) : 0);
                    drawString_sub(app, str, x + 100 + zoom, y + 15 + zoom, 1);

                    // hard_key_now 7 to 9 puts a pointer over companion i. It is drawn at 45
                    // instead of 50 on the frame select is pressed while that box is ready and
                    // holding an item.
                    if (app.sys_save[31] != 0 && app.hard_key_now == 7 + i) {
                        if (ful_flg && (app.joyTrg & _KEY_DIR_SELECT) != 0 && app.scr_hensu[3773 + i] != 0) {
                            draw_ptn_sub(app, 516, 115 + i * (146 + 140) + 82 - 20, 245, 45, 45, 0);
                        } else {
                            draw_ptn_sub(app, 516, 115 + i * (146 + 140) + 82 - 20, 245, 50, 50, 0);
                        }
                    }
                }
            }

            // Queued 2D effects are drawn and flushed, and the queue is restarted, before the menu
            // chart and dialogs are issued.
            draw_2d_req_draw_sub(app, 4, 0);
            req_flush(1);
            g2d_req_init(layer_zoom[cam_layer]);

            menu_chart_draw(app);

            if (app.selSubMnu == 1) {
                back_mesh_draw(app);
                // selSubMnu 1 is the yes/no prompt for taking a box back. selSubMnu 3 is a message
                // box that uses one or two lines, depending on whether sys_msg[1] is empty.
                sel_window_draw(app, 5, 220, menu_sel_str_tbl[52], menu_sel_ans_str_tbl[52], 2, app.selAsk, 14, 0);
            } else if (app.selSubMnu == 3) {
                if (app.sys_msg[1] == "") dialog_style_msg_draw(app, app.sys_msg[0], 14);
                else dialog_style_msg_draw2(app, app.sys_msg[0], app.sys_msg[1], 14);
            }

            // The animation-1 countdown runs here, so it only advances while the slot view is
            // shown. When it reaches 0, the animation's bool is cleared.
            for (int i = 0; i < 3; i++) {
                if (app.y_joy_off_time[i] > 0) {
                    app.y_joy_off_time[i]--;
                    if (app.y_joy_off_time[i] == 0) {
                        yousei_ani_end_set(app, 1, i);
                    }
                }
            }
        } else { // 取り出し
            // dx is the page size of the item list: 8 entries in 2 columns.
            int dx = 8;
            int mdx = 0;

            window_draw(app, 0, 0, 960, 70, 8, 0, 100, 100);
            window_draw(app, 50, 90 - 16, 860, 432 + 16, 16, 0, 100, 100);

            int px0 = 86;
            int py0 = 86;
            int pw = 380;
            int ph = 80;
            int ph2 = 408;
            int dph = 84;

            int cx = 68;
            int cy = 59 + 400;
            // Integer division makes this 2747.
            int jj = (1800028 * 100 + 58982) / 65535;
            draw_ptn_sub(app, 276, cx, cy, jj, 100, 0);
            window_draw(app, 390, cy + 6, 180, 50, 0x02000200, 0, 100, 100);

            __setColor(app, 0xffffff);
            drawStringCenter(GTEXT.TEXT.no512, 480, cy + 6 + 14);

            __setColor(app, 0xffffff);
            // Two description lines for the selected item come from item_setumei_tbl at id*2 and
            // id*2+1; the guard avoids reading an empty list.
            if (app.have_item_list_max > 0) {
                for (int i = 0; i < 2; i++) {
                    drawString_sub(app, get_quest_setumei_chg(app, item_setumei_tbl[app.have_item_list[app.itemIdx] * 2 + i]), 480, 10 + (i * 28), 9);
                }
            }

            // Page count rounds up, e.g. 9 items give (9+7)/8 = 2 pages; the current page is
            // itemIdxSta/8.
            page_window_draw(app, 480, 428, 22, 36, (app.have_item_list_max + dx - 1) / dx, app.itemIdxSta / dx, app.menu_pos_add_x, 960, 0);

            if (app.genCnt == 2) {
                // In the confirm view the list stays visible behind the prompt that uses table 51.
                item_list_draw2(app, px0, py0, pw, ph, ph2, dph, app.have_item_list, item_nam_tbl, app.itemIdxSta, dx, app.have_item_list_max, 2, app.itemIdx, 1, mdx, 0, 14);

                back_mesh_draw(app);
                sel_window_draw(app, 5, 220, menu_sel_str_tbl[51], menu_sel_ans_str_tbl[51], 2, app.selAsk, 29, 0);
            } else {
                item_list_draw2(app, px0, py0, pw, ph, ph2, dph, app.have_item_list, item_nam_tbl, app.itemIdxSta, dx, app.have_item_list_max, 2, app.itemIdx, 0, mdx, 0, 14);
            }
        }
    }

    private void takara_ctrl(gameSystem.GameLib app) {
        // While the menu chart claims input, nothing else on this screen is handled this frame.
        if (menu_chart_check(app, 3)) {
            menu_chart_ctrl(app, 3);
            return;
        }

        if (app.farm_efe_set != 0) { // エフェクト固定中
            // The wait counts down for the slot in selMnu; if every queued effect has already
            // finished, it is cut to 0 so the follow-up effect still fires.
            if (app.farm_yend_efe_wait[app.selMnu] != 0) {
                app.farm_yend_efe_wait[app.selMnu]--;
                if (0 == req_efe_idx) {
                    app.farm_yend_efe_wait[app.selMnu] = 0;
                }
                if (app.farm_yend_efe_wait[app.selMnu] == 0) {
                    // Effects 607 to 609 are used, or 622 to 624 for box kind 3 and up; clearing
                    // byeEfeReqFlg then allows companion taps again.
                    int effIdx110 = 607;
                    if (app.scr_hensu[3696 + app.selMnu] >= 3) effIdx110 = 622;

                    if (srnd(app) % 100 < 50) {
                        draw_2d_req(app, effIdx110 + srnd(app) % 3,
                                                        screen_ofx + 115 + app.selMnu * (146 + 140) + 82 - 20 + 15,
                                                        screen_ofy + 80, 0, 1);
                    } else {
                        draw_2d_req(app, effIdx110 + srnd(app) % 3,
                                                        screen_ofx + 115 + app.selMnu * (146 + 140) + 82 - 20 + 15,
                                                        screen_ofy + 80, 0, 1);
                    }
                    app.byeEfeReqFlg = false;
                }
            }

            // Results apply only once req_efe_idx is back to 0, i.e. once every effect queued on
            // the lock has been consumed.
            if (0 == req_efe_idx) {
                if (app.farm_efe_set == 2) {
                    // farm_efe_set 2 is a companion's item appearing: the count is passed through
                    // item_chk_cnt, then the slot's item, count and cap are zeroed.
                    app.sys_msg[0] = item_nam_tbl[app.scr_hensu[3773 + app.selMnu]] + GTEXT.TEXT.no513 + get_str_large_num(app, app.scr_hensu[3779 + app.selMnu], 1) + GTEXT.TEXT.no514;
                    app.sys_msg[1] = GTEXT.TEXT.no515;
                    app.selSubMnu = 3;
                    app.item_chk_cnt = app.scr_hensu[3779 + app.selMnu];
                    item_chk(app, app.scr_hensu[3773 + app.selMnu], 1);
                    
                    app.scr_hensu[3773 + app.selMnu] = 0;
                    app.scr_hensu[3779 + app.selMnu] = 0;
                    app.scr_hensu[3791 + app.selMnu] = 0;
                    // selectWait makes the message ignore input for 20 frames so it is not
                    // dismissed at once.
                    app.selectWait = 20;
                } else {
                    // farm_efe_set 1 is an opened box; the message reads the item and count stored
                    // at 3702 and 3708 plus selPos before tbox_SetItem runs.
                    app.sys_msg[0] = item_nam_tbl[app.scr_hensu[3702 + app.selPos]] + GTEXT.TEXT.no516 + get_str_large_num(app, app.scr_hensu[3708 + app.selPos], 1) + GTEXT.TEXT.no517;
                    app.sys_msg[1] = GTEXT.TEXT.no518;
                    app.selSubMnu = 3;
                    tbox_SetItem(app, app.selPos);

                    app.scr_hensu[3773 + app.selPos] = 0;
                    app.scr_hensu[3779 + app.selPos] = 0;
                    app.scr_hensu[3791 + app.selPos] = 0;

                    syuukaku_time_keep(app);
                }
                app.farm_efe_set = 0;
            }
            return;
        }

        if (app.selSubMnu != 0) {
            // While selectWait runs, the whole frame is skipped.
            if (app.selectWait > 0) { app.selectWait--; return; }

            int old_sc_key_chg = 0;
            if ((app.joyOldOffTrg & 0xc000) != 0) {
                // A touch released on bit 14 or 15 picks the answer directly and counts as
                // confirming it.
                app.selAsk = get_sc_key_idx(app.joyOldOffTrg & 0xc000);
                old_sc_key_chg = 1;
            }

            if ((app.joyTrg & _KEY_DIR_SELECT) != 0 || old_sc_key_chg != 0) {
                snd_req_sub(app, 24, 1);

                if (app.selAsk != 0 && app.selSubMnu == 1) { // 実際に取得したとき
                    // Saying yes to taking a box back returns item 360+kind-1 to the inventory,
                    // then empties the slot.
                    item_chk(app, 360 + app.scr_hensu[3696 + app.selPos] - 1, 1);
                    app.scr_hensu[3696 + app.selPos] = 0;
                }

                app.selSubMnu = 0;
            } else if ((app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0) { // キャンセルボタン
                snd_req_sub(app, 24, 1);
                app.selSubMnu = 0;
            } else if ((app.joyCnt & 192L) != 0 && app.selSubMnu < 3) {
                snd_req_sub(app, 23, 1);
                app.selAsk = ((app.selAsk + 1) & 0x1);
            }
        } else if (app.genCnt == 2) {
            int old_sc_key_chg = 0;
            // Touch answers are read only while no move or select key is held. Bits 29 and 30 give
            // answers 0 and 1 after the offset of 15.
            if ((app.joyCnt & (DEF_KEY_MOVE | _KEY_DIR_SELECT)) == 0) {
                if ((app.joyOldOffTrg & 0x60000000L) != 0) {
                    int a = get_sc_key_idx(app.joyOldOffTrg & 0x60000000L) - (12 + 3);
                    if (app.selAsk != a) {
                        app.selAsk = a;
                        // In key mode, touching a different answer only moves the cursor. In touch
                        // mode, or when touching the current answer, it confirms.
                        if(touch_mode == 0)
                            snd_req_sub(app, 23, 1);
                        else
                            old_sc_key_chg = 1;
                    } else {
                        old_sc_key_chg = 1;
                    }
                }
            }
            if ((app.joyTrg & _KEY_DIR_SELECT) != 0 || old_sc_key_chg != 0) {
                snd_req_sub(app, 24, 1);
                if (app.selAsk == 1) { // 取り出し実行
                    app.selAsk = 0;
                    app.genCnt = 0;
                    app.joy_wait = 5;
                    // The held count for item id lives at scr_flg[600+id-330], e.g. item 361 at
                    // 631.
                    app.scr_flg[600 + app.have_item_list[app.itemIdx] - 330]--;
                    tbox_DropSet(app, app.have_item_list[app.itemIdx] - 360);
                    tbox_SetArea(app, app.selPos);

                    // The slot texture is rebuilt from "bup06p" plus kind-1, reading
                    // scr_hensu[3696+selPos] after the two tbox calls.
                    GSYS.material_del_tex(23 + app.selPos);
                    deleteTexture2(146 + app.selPos);
                    makeTexture_png(146 + app.selPos, "bup06p" + (app.scr_hensu[3696 + app.selPos] - 1), 1);
                    GSYS.set_material(23 + app.selPos, 146 + app.selPos, 0, 99);
                } else {
                    app.genCnt = 1;
                }
            } else if ((app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0) { // 前の画面へ
                snd_req_sub(app, 24, 1);
                app.genCnt = 1;
            } else if ((app.joyTrg & 192L) != 0) {
                snd_req_sub(app, 23, 1);
                app.selAsk = ((app.selAsk + 1) & 0x1);
            }
        } else if (app.genCnt == 1) {
            int old_sc_key_chg = 0;
            // The eight bits 14 to 21 select list positions 0 to 7 directly; tapping the already
            // selected entry confirms it.
            if ((app.joyCnt & (DEF_KEY_MOVE | _KEY_DIR_SELECT)) == 0 && (app.joyOldOffTrg & 0x3fc000L) != 0) {
                int a = get_sc_key_idx(app.joyOldOffTrg & 0x3fc000L);
                if (app.itemIdx != a) {
                    snd_req_sub(app, 23, 1);
                    app.itemIdx = a;
                } else {
                    old_sc_key_chg = 1;
                }
            }
            if ((app.joyTrg & _KEY_DIR_SELECT) != 0 || old_sc_key_chg != 0) {
                // Confirming an empty list does nothing.
                if (app.have_item_list_max > 0) {
                    snd_req_sub(app, 24, 1);
                    app.selAsk = 0;
                    app.genCnt = 2;
                }
            } else if ((app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0) { // 前の画面へ
                snd_req_sub(app, 24, 1);
                app.genCnt = 0;
            } else {
                int old_select = app.itemIdx;
                // When item_csr_ctrl3 leaves the cursor in place, two extra jumps apply. Key bit 1
                // adds 8 and then steps back a row at a time until in range, e.g. 4 items from
                // index 1: 9, 7, 5, 3. Key bit 8 returns to the first row in the same column.
                item_csr_ctrl3(app, 4, app.have_item_list_max, 2, ref app.itemIdx, ref app.itemIdxSta);
                if (old_select == app.itemIdx) {
                    if ((app.joyCnt & 1L) != 0) {
                        app.itemIdx += 10-2;
                        while (app.itemIdx >= app.have_item_list_max) app.itemIdx -= 2;
                    } else if ((app.joyCnt & 8L) != 0) {
                        app.itemIdx = app.itemIdx % 2;
                    }

                    if (old_select != app.itemIdx && app.have_item_list_max > 0) {
                        snd_req_sub(app, 23, 1);
                    }
                }
            }
        } else if ((app.joyCnt & DEF_KEY_MOVE) == 0) {
            if ((app.joyTrg & _KEY_DIR_SELECT) != 0) {
                // Hardware select is turned into the release bit of the focused key, so keys and
                // touches share the paths below.
                app.joyOldOffTrg |= sc_key_tbl[app.hard_key_now];
            }

            int cmd = 0;
            if ((app.joyOldOffTrg & (7L << 18)) != 0) {
                // Slot buttons: subtracting 4 matches the hard_key_now 4+i numbering used for
                // highlighting in takara_draw.
                app.selPos = (short)(get_sc_key_idx(app.joyOldOffTrg & (7L << 18)) - 4);
                cmd = 1;
            } else if ((app.joyOldOffTrg & (7L << 24)) != 0) {
                app.selPos = (short)(get_sc_key_idx(app.joyOldOffTrg & (7L << 24)) - 10);
                cmd = 1;
            } else {
                // While byeEfeReqFlg is set, companion taps are ignored until the follow-up effect
                // has been queued.
                if (app.byeEfeReqFlg == false) {
                    // A key press on the companion starts cmd 2 at once. A touch release does so
                    // only when the slot holds an item.
                    if ((app.joyTrg & _KEY_DIR_SELECT) == 0 && (app.joyTrg & (7L << 21)) != 0) { // キー
                        app.selMnu = get_sc_key_idx(app.joyTrg & (7L << 21)) - 7;
                        cmd = 2;
                    } else if ((app.joyTrg & _KEY_DIR_SELECT) != 0 && (app.joyOldOffTrg & (7L << 21)) != 0) { // タッチ
                        app.selMnu = get_sc_key_idx(app.joyOldOffTrg & (7L << 21)) - 7;
                        if (app.scr_hensu[3773 + app.selMnu] != 0) cmd = 2;
                    }
                }
            }

            if (cmd == 2) {
                int plm = ueki_time_get(app, app.selMnu, 0);
                int hur = ueki_time_get(app, app.selMnu, 1);
                int man = ueki_time_get(app, app.selMnu, 2);

                // Each tap on a ready companion holding an item lowers the tap counter. At 0 or
                // below, the item-appearance lock starts; otherwise animation 1 runs for 20 more
                // frames per tap, capped at KEY_ALL_WORK_IDX.
                if (plm == 0 && hur == 0 && man == 0 && app.scr_hensu[3773 + app.selMnu] != 0) { // アイテム出現
                    snd_req_sub(app, 22, 1);
                    app.scr_hensu[3785 + app.selMnu]--;
                    if (app.scr_hensu[3785 + app.selMnu] <= 0) {
                        app.farm_efe_set = 2; // アイテム出現エフェクト固定
                        draw_2d_req_init(app);
                        // Lock effects are placed at x 240, 480 or 720 and counted in req_efe_idx,
                        // which the farm_efe_set branch waits on.
                        draw_2d_req(app, 490, screen_ofx + 240 + app.selMnu * 240, screen_ofy + 430, 0, 1);
                        req_efe_idx++;

                        yousei_obj_animation_req(app, 2, app.selMnu);
                        yousei_ani_end_set(app, 0, app.selMnu);
                        yousei_ani_end_set(app, 1, app.selMnu);
                        app.y_joy_off_time[app.selMnu] = 0;

                        // The 40-frame wait delays the follow-up effect spawned in the
                        // farm_efe_set branch.
                        app.farm_yend_efe_wait[app.selMnu] = 40;
                        app.byeEfeReqFlg = true;

                    } else {
                        yousei_obj_animation_req(app, 1, app.selMnu);
                        app.y_joy_off_time[app.selMnu] += 20;
                        if (app.y_joy_off_time[app.selMnu] >= KEY_ALL_WORK_IDX) app.y_joy_off_time[app.selMnu] = KEY_ALL_WORK_IDX;
                    }

                    // The tap mark goes on the box centre for a key press, or at the last touch
                    // point.
                    if ((app.joyTrg & _KEY_DIR_SELECT) != 0) {
                        draw_2d_req(app, 630, screen_ofx + 115 + app.selMnu * (146 + 140) + 82 - 20 + 15, screen_ofy + (80 + 20) + 152 - 7 + 15, 0, 1);
                    } else {
                        draw_2d_req(app, 630, last_tap_x, last_tap_y, 0, 1);
                    }
                }
            } else if (cmd == 1) { // 取り出し開始
                snd_req_sub(app, 24, 1);

                // A box present: if ready, it opens with the eff_tbl effect for kind 1 to 4. If
                // not ready, it offers to take the box back, unless 99 or more of that box item
                // are already held, in which case it shows a message instead.
                if (app.scr_hensu[3696 + app.selPos] > 0) {
                    int plm = ueki_time_get(app, app.selPos, 0);
                    int hur = ueki_time_get(app, app.selPos, 1);
                    int man = ueki_time_get(app, app.selPos, 2);

                    if (plm == 0 && hur == 0 && man == 0) {
                        int[] eff_tbl ={ 490, 433, 434, 491 };
                        app.farm_efe_set = 1; // 宝箱エフェクト固定
                        draw_2d_req_init(app);
                        draw_2d_req(app, eff_tbl[app.scr_hensu[3696 + app.selPos] - 1], screen_ofx + 240 + app.selPos * 240, screen_ofy + 430, 0, 1);
                        req_efe_idx++;

                        if (app.scr_hensu[3773 + app.selPos] != 0) {
                            yousei_obj_animation_req(app, 2, app.selPos);
                            yousei_ani_end_set(app, 0, app.selPos);
                            yousei_ani_end_set(app, 1, app.selPos);
                        }
                    } else {
                        if (get_have_item_num(app, 360 + app.scr_hensu[3696 + app.selPos] - 1, 0) >= 99) {
                            app.selSubMnu = 3;
                            app.sys_msg[0] = item_nam_tbl[360 + app.scr_hensu[3696 + app.selPos] - 1] + GTEXT.TEXT.no519;
                            app.sys_msg[1] = GTEXT.TEXT.no520;
                        } else {
                            app.selSubMnu = 1;
                        }
                    }
                } else {
                    // An empty slot opens the item list, built from items 360 to 363 with a held
                    // count above 0.
                    app.genCnt = 1;
                    app.itemIdx = 0;
                    app.itemIdxSta = 0;

                    app.selGrp = 3;

                    app.have_item_list_max = 0;
                    for (int i = 360; i <= 363; i++) {
                        if (app.scr_flg[600 + i - 330] > 0) {
                            app.have_item_list[app.have_item_list_max++] = (short)i;
                        }
                    }
                }
            } else if ((app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0) { // 前の画面へ
                // Leaving restores the previous phase, music and key state, and releases the slot
                // objects 23 to 25 and textures 146 to 148 that this screen used.
                snd_req_sub(app, 24, 1);
                shared_data.key_spr_not_draw = 0;
                app.map_portal_pha = 0;
                app.sftKeyChg = 2;
                app.sftKeyChg2 = 5;
                app.selEqu = 0;

                app.genCnt = 0;
                app.selMnu = 0;
                app.selSys = 0;
                app.selGrp = 0;
                app.gamPha = (short)app.bk_gamPha;
                app.not_flip_cnt = 1;
                app.ply_next_pos_wait = 5;
                image_delete(app, 19);
                image_delete(app, 48);

                for (int i = 0; i < 3; i++) {
                    GSYS.material_del_tex(23 + i);
                    GSYS.obj_renderer[23 + i] = null;
                    deleteGameObjectRec(23 + i);
                    deleteTexRec(146 + i);
                }

                image_ptn_set_name_png(app, "set", 8, null, -1, 12, KEY_ALL_WORK_IDX);

                bgm_req(app, app.bk_bgm);

                syuukaku_time_err_chk(app);

                app.selMnu = memSelMnu;
                sel_ctrl_sub_init(app, 2, app.selMnu, 10, 2, 1);

                if (GSYS.cobj_data_obj[4] != null) {
                    GSYS.cobj_data_obj[4].SetActive(true);
                }
                GSYS.set_fps(Def.FPS);

            } else {
                // Once per 60 frames, each slot with no running countdown and a held item regains
                // one tap, up to its cap at 3791+i.
                if (app.sysTim % 60 == 0) {
                    for (int i = 0; i < 3; i++) {
                        if (app.y_joy_off_time[i] <= 0 && app.scr_hensu[3773 + i] != 0 && app.scr_hensu[3785 + i] < app.scr_hensu[3791 + i]) {
                            app.scr_hensu[3785 + i]++;
                        }
                    }
                }
            }
        } else {
            // While a move key is held, the hardware cursor moves instead.
            hard_key_ctrl(app);
        }
    }

    /// <summary>
    /// Returns 1 when all three time parts of the slot are 0, the same ready test used inline
    /// above, and 0 otherwise.
    /// </summary>
    private int takara_op_chk(gameSystem.GameLib app, int takara_idx) {
        if (ueki_time_get(app, takara_idx, 0) == 0 && ueki_time_get(app, takara_idx, 1) == 0 && ueki_time_get(app, takara_idx, 2) == 0) {
            return 1;
        } else {
            return 0;
        }
    }

    /// <summary>
    /// Per yousei_anime_type_tbl, type 0 entries fire a trigger and type 1 entries set a bool; the
    /// type is recorded only when the slot object exists.
    /// </summary>
    private void yousei_obj_animation_req(gameSystem.GameLib app, int ani_idx, int anime_tbl_idx) {
        if (GSYS.cobj_data_obj[23 + anime_tbl_idx] != null) {
            if (yousei_anime_type_tbl[ani_idx] == 0) {
                app.y_anime[anime_tbl_idx].SetTrigger(yousei_anime_name_tbl[ani_idx]);
            } else if (yousei_anime_type_tbl[ani_idx] == 1) {
                app.y_anime[anime_tbl_idx].SetBool(yousei_anime_name_tbl[ani_idx], true);
            }
            app.y_anime_type[anime_tbl_idx] = (byte)ani_idx;
        }
    }

    /// <summary>
    /// Only bool-type animations need clearing; triggers are left as they are.
    /// </summary>
    private void yousei_ani_end_set(gameSystem.GameLib app, int ani_idx, int anime_tbl_idx) {
        if (GSYS.cobj_data_obj[23 + anime_tbl_idx] != null && yousei_anime_type_tbl[ani_idx] == 1) {
            app.y_anime[anime_tbl_idx].SetBool(yousei_anime_name_tbl[ani_idx], false);
        }
    }

    /// <summary>
    /// Resets the selection state and sets the sub-menu and group for a menu keyed on the player's
    /// map cell.
    /// </summary>
    private void mayose_init(gameSystem.GameLib app) {
        app.selGrp = 0;
        app.selMnu = 1;
        app.selEqu = 1;
        app.selAsk = 0;
        app.selSubMnu = 0;

        int n_idx = 0;
        if (app.scr_hensu[460] > 0) {
            // The player's position is divided by the cell size to get map cell coordinates.
            int map_adv_place = monster_group_get(app, app.gchr_x[app.plyIdx] / app.map_cel_size, app.gchr_y[app.plyIdx] / app.map_cel_size, 1);
            // As in mayose_ctrl, no group or a -1 entry falls back to slot 0.
            if (map_adv_place >= 0 && map_mayose_dat_tbl[map_adv_place * 2] != -1) {
                n_idx = map_mayose_dat_tbl[map_adv_place * 2];
            }
            // Under scr_hensu[438] 12, the first visit sets the entry at 1436+n_idx to 100 and
            // opens sub-menu 1; later visits skip this.
            if (app.scr_hensu[438] == 12 && app.scr_hensu[1436 + n_idx] != 100) {
                app.scr_hensu[1436 + n_idx] = 100;
                app.selSubMnu = 1;
            }
        }

        // With scr_hensu[460] at 0, n_idx stays 0 and slot 0's group is used.
        app.selGrp = app.scr_hensu[1396 + n_idx];
        sel_ctrl_init(app, 1, app.selEqu, 3);

        app.sftKeyChg = 3;
        shared_data.key_spr_not_draw = 1;
        app.scr_flg[177] = 3;
    }
}
