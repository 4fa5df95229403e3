/*
 * Draws one frame's worth of overlay and menu layers from a bit set of requests: each bit or bit
 * group in flg selects a section, and the code runs these sections in a fixed order from back to
 * front. The sections cover battle status, screen fades and solid fills, paid and regular menus,
 * item-use dialogs, the shop screen, portrait busts, the message window, script text and the share
 * button. Earlier sections can remove bits from the local flg so that later ones are skipped, and
 * the script message step ORs app.cptDrw into flg so that it can switch on later sections. The
 * return value has a bit set for each section that was handled, plus any bits placed in app.clrDrw
 * during the pass, which are then cleared.
 */
using UnityEngine;

public partial class gameSystem
{

    private int cock_wrt(gameSystem.GameLib app, int flg)
    {
        int result = 0;
        // aktive_num is used twice below: it fills the allTarget selection mask for items, and it
        // sets the centring offset of the party status panels in the shop.
        int aktive_num = leader_num_get(app);
        sub_num_get(app);
        bool ssss_flag = false;
        app.clrDrw = 0;
        app.draw_name_flg = false;
        // Bit 0x1 has no drawing of its own here; it is only echoed back to the caller.
        if ((flg & 0x1) != 0x0)
        {
            result |= 0x1;
        }
        if ((flg & 0x2) != 0x0)
        {
            // The battle status overlay is drawn only in these three game phases, and only while
            // no battle result, jump or end is pending.
            if (app.gamPha == KEY_DIR_20 || app.gamPha == KEY_DIR_ALL || app.gamPha == KEY_DIR_MAX)
            {
                if (!app.btl_result_flg && app.btl_jump != 1 && !app.btl_end_flg)
                {
                    // In battle phases 8 and 9 a dimming backdrop goes first: a mesh, a
                    // full-screen window, then a fill whose colour has 127 in the top byte and
                    // zeros below, inset by 2 pixels on every side.
                    if (app.btl_pha == 0x9 || app.btl_pha == 0x8)
                    {
                        back_mesh_draw(app);
                        window_draw(app, 0, 0, 960, 640, 128 * 128, 1, 100, 100);
                        fillRectRGB(2, 2, 956, 636, 127 << 24, 0, 1);
                    }
                    ply_stat_one_draw_sub(app, 0x1);
                    draw_2d_req_draw_sub(app, 0x2, 0x0);
                    // draw_stat_str_chg_tim counts down by one per call while this overlay is
                    // visible, and it stops at zero.
                    if (app.draw_stat_str_chg_tim != 0)
                    {
                        app.draw_stat_str_chg_tim--;
                    }
                }
            }
            if ((flg & KEY_DIR_2) != 0x0)
            {
                flg &= ~0x8;
                result |= 0x8;
            }
            result |= 0x2;
        }
        if ((flg & SYS_KEY_BUTTON_MOVE_END) != 0x0)
        {
            scr_msg_code_set(app);
            if ((app.efe_draw_flg & 127) == 2 || (app.efe_draw_flg & 127) == 3 || (app.efe_draw_flg & 127) == 1 || (app.efe_draw_flg & 127) == 14 || (app.efe_draw_flg & 127) == KEY_DIR_SC_DN || (app.efe_draw_flg & 127) == KEY_DIR_2 || (app.efe_draw_flg & 127) == KEY_DIR_1)
            {
                if (!app.mov_next_flg)
                {
                    flg &= ~0x8;
                }
            }
            result |= SYS_KEY_BUTTON_MOVE_END;
        }
        // A nonzero scr_flg[KEY_DIR_MAX] turns on a full-screen tinted overlay in these three
        // phases, unless bit 4096 of cptDrw is set.
        if (app.scr_flg[KEY_DIR_MAX] != 0)
        {
            if (app.gamPha == KEY_DIR_SC_DN || app.gamPha == KEY_DIR_26 || app.gamPha == 82)
            {
                if ((app.cptDrw & 4096) == 0)
                {
                    shared_data.alpha_mode = (sbyte)(app.scr_flg[KEY_DIR_MAX] - 1);
                    int al_col = sint_get(app, app.scr_hensu, 423);
                    // The fill colour takes the low bytes of the script colour value al_col, and
                    // its alpha byte is scr_flg[USER_KEY_BUTTON_MAX] read as a percentage scaled
                    // to 0–255. For example, 50 gives 50*255/100 = 127, and 100 gives 255.
                    fillRectRGB(0, 0, 960, 640, (al_col >> 0 & 0xff) << 0 | (al_col >> 8 & 0xff) << 8 | (al_col >> KEY_DIR_2 & 0xff) << KEY_DIR_2 | ((int)((app.scr_flg[USER_KEY_BUTTON_MAX] * 0xff) / 100) & 0xff) << KEY_DIR_10, 0, 1);
                    // Fade animation: data_FlgHalfDrawAlphaWait counts down once per call, and
                    // each step before the last adds data_FlgHalfDrawAlphaAdd to a fixed-point
                    // accumulator in which 4096 means one percent unit.
                    if (app.data_FlgHalfDrawAlphaWait > 0)
                    {
                        // On the last step the percentage snaps to the exact target
                        // data_FlgHalfDrawAlphaObj, so rounding in the accumulator cannot leave it
                        // short. A target of 0 switches the overlay off entirely.
                        if (app.data_FlgHalfDrawAlphaWait == 1)
                        {
                            app.scr_flg[USER_KEY_BUTTON_MAX] = (sbyte)app.data_FlgHalfDrawAlphaObj;
                            if (app.scr_flg[USER_KEY_BUTTON_MAX] == 0)
                            {
                                app.scr_flg[KEY_DIR_MAX] = 0;
                            }
                        }
                        else
                        {
                            app.data_FlgHalfDrawAlphaWork += app.data_FlgHalfDrawAlphaAdd;
                            // Example: with Work at 0 and Add at 40960, the next call stores
                            // 40960/4096 = 10, the one after that 20, and so on. Percentages up to
                            // 100 fit the sbyte cast.
                            app.scr_flg[USER_KEY_BUTTON_MAX] = (sbyte)(app.data_FlgHalfDrawAlphaWork / 4096.0f);
                        }
                        app.data_FlgHalfDrawAlphaWait--;
                    }
                    shared_data.alpha_mode = 0;
                    // The mini map is drawn over the tint only when no menu is open, the script is
                    // not locked, no message wait is running and scr_hensu[462] is zero.
                    if (app.mnuFlg == 0 && !Scr_lock_chk(app) && app.scr_msg_wait == 0 && app.scr_hensu[462] == 0)
                    {
                        mini_map_draw(app);
                    }
                }
            }
        }
        // scr_flg[59] set to 2 blacks out the whole 960x640 screen, and 4 whites it out. This
        // happens only in the same three phases and only while no menu is open; any other value
        // draws nothing.
        if (app.scr_flg[59] == 2 || app.scr_flg[59] == 4)
        {
            if (app.gamPha == KEY_DIR_SC_DN || app.gamPha == KEY_DIR_26 || app.gamPha == 82)
            {
                if (app.mnuFlg == 0)
                {
                    if (app.scr_flg[59] == 2)
                    {
                        __setColor(app, 0);
                    }
                    else
                    {
                        __setColor(app, 0xffffff);
                    }
                    _fillRect(0, 0, 960, 640);
                }
            }
        }
        // For the 0x4000000 menu, bits 0x400, 0x20 and 0x8 are cleared first, so kakin_menu_draw
        // receives the reduced flg and the message window bit stays off for the rest of the pass.
        if ((flg & 0x4000000) != 0x0)
        {
            flg &= ~0x428;
            kakin_menu_draw(app, flg);
            if (app.menu_act_time == 0)
            {
                ssss_flag = true;
            }
            result |= 0x4000000;
        }
        // The KEY_DIR_18 menu is skipped entirely while kakin_shop_flg is set. During a world jump
        // its bit is still reported, but nothing is drawn.
        if ((flg & KEY_DIR_18) != 0x0 && app.kakin_shop_flg == 0)
        {
            if (app.world_jump_flg == 0)
            {
                menu_main_draw(app, 0, flg);
                if (app.menu_act_time == 0)
                {
                    ssss_flag = true;
                }
            }
            // When KEY_DIR_2 is also set, that bit's section reports instead, so the KEY_DIR_18
            // bit is left out of the result.
            if ((flg & KEY_DIR_2) == 0x0)
            {
                result |= KEY_DIR_18;
            }
        }
        if ((flg & KEY_DIR_2) != 0x0)
        {
            menu_exec(app, 1);
            result |= KEY_DIR_2;
        }
        if ((flg & 0x10002080) != 0x0)
        {
            int cnt;
            string item_name;
            int x;
            int y;
            // While use_item_wait_cnt is nonzero, only the result dialog is shown (for item modes
            // 1 and 2), and it names the item used. The font is switched for the dialog and set
            // back to KEY_DIR_6 afterwards.
            if (app.use_item_wait_cnt != 0)
            {
                back_mesh_draw(app);
                setFont(0, KEY_DIR_12);
                if (app.item_use_mode == 1 || app.item_use_mode == 2)
                {
                    item_name = string.Format(GTEXT.TEXT.no232, item_nam_tbl[(int)app.use_item_num]);
                    dialog_style_msg_draw(app, item_name, KEY_DIR_1);
                }
                setFont(0, KEY_DIR_6);
            }
            else
            {
                if (app.dialogFlg == 0)
                {
                    back_mesh_draw(app);
                    if (app.item_use_mode == 6 || app.item_use_mode == 2)
                    {
                        // cnt carries the highlighted target into the selection window; it becomes
                        // -1 while max_use_flg is 2 and sys_save[KEY_DIR_17] is set.
                        cnt = app.selUse;
                        if (app.max_use_flg == 2 && app.sys_save[KEY_DIR_17] != 0)
                        {
                            cnt = -1;
                        }
                        // In mode 2, item type values KEY_DIR_27 and KEY_DIR_28 use the
                        // KEY_DIR_SC_UP prompt tables; every other case in modes 6 and 2 uses
                        // table 11.
                        if (app.item_use_mode == 2 && (item_dat_tbl[(int)app.use_item_num][2] == KEY_DIR_27 || item_dat_tbl[(int)app.use_item_num][2] == KEY_DIR_28))
                        {
                            sel_window_draw(app, 5, 220, menu_sel_str_tbl[KEY_DIR_SC_UP], menu_sel_ans_str_tbl[KEY_DIR_SC_UP], 2, cnt, 14, 0, 0xffffff);
                        }
                        else
                        {
                            sel_window_draw(app, 5, 220, menu_sel_str_tbl[11], menu_sel_ans_str_tbl[11], 2, cnt, 14, 0, 0xffffff);
                        }
                    }
                    else
                    {
                        cnt = app.selUse;
                        if (app.max_use_flg == 2 && app.sys_save[KEY_DIR_17] != 0)
                        {
                            cnt = -1;
                        }
                        // For item types in the range KEY_DIR_17 to KEY_DIR_24 (upper bound
                        // excluded), or types 74, 75, KEY_DIR_23 and 71, every party slot can be
                        // picked, so no mask is passed (null). Other types build a mask that
                        // limits the choice to active members.
                        if ((item_dat_tbl[(int)app.use_item_num][2] >= KEY_DIR_17 && item_dat_tbl[(int)app.use_item_num][2] < KEY_DIR_24) || item_dat_tbl[(int)app.use_item_num][2] == 74 || item_dat_tbl[(int)app.use_item_num][2] == 75 || item_dat_tbl[(int)app.use_item_num][2] == KEY_DIR_23 || item_dat_tbl[(int)app.use_item_num][2] == 71)
                        {
                            sel_window_draw_sub(app, 0, 186, menu_sel_str_tbl[10], menu_sel_ans_str_tbl[10], null, app.player_max, cnt, 14, 0, (app.sys_save[KEY_DIR_17] == 0) ? 1 : 0, 0, 0, 1, 0xffffff);
                        }
                        else
                        {
                            // allTarget marks slots at or beyond aktive_num with 1. For example,
                            // aktive_num 4 gives {0,0,0,0,1,1}.
                            int[] allTarget = new int[6];
                            for (y = 0; y < 6; y++)
                            {
                                if (y < aktive_num)
                                {
                                    allTarget[y] = 0;
                                }
                                else
                                {
                                    allTarget[y] = 1;
                                }
                            }
                            sel_window_draw_sub(app, 0, 186, menu_sel_str_tbl[10], menu_sel_ans_str_tbl[10], allTarget, app.player_max, cnt, 14, 0, (app.sys_save[KEY_DIR_17] == 0) ? 1 : 0, 0, 1, 1, 0xffffff);
                        }
                    }
                    // A nonzero max_use_flg adds two buttons below the target list, but only for
                    // item modes 1 and 2.
                    if (app.max_use_flg != 0)
                    {
                        if (app.item_use_mode == 1 || app.item_use_mode == 2)
                        {
                            string[] fstr = new string[]
                {
                GTEXT.TEXT.no233,
                GTEXT.TEXT.no234
                };
                            // The two buttons sit at x = 114 + 184*(y+1), which is 298 and 482,
                            // each 180 wide. The label is centred at +90, and sys_key_req
                            // registers the same rectangle as key KEY_DIR_20 + y.
                            for (y = 0; y < 2; y++)
                            {
                                cnt = SYS_KEY_BUTTON_OFF;
                                x = 100;
                                __setColor(app, 0xffffff);
                                setShadowColor(app, 0);
                                // The button matching max_use_mode gets yellow text and style bit
                                // 0x100000 while max_use_flg is 2 with sys_save[KEY_DIR_17] set;
                                // otherwise it gets style bit 33554432.
                                if (app.max_use_mode == y)
                                {
                                    if (app.sys_save[KEY_DIR_17] != 0 && app.max_use_flg == 2)
                                    {
                                        __setColor(app, 0xffff00);
                                        cnt |= 0x100000;
                                    }
                                    else
                                    {
                                        cnt |= 33554432;
                                    }
                                }
                                window_draw(app, 114 + 184 * (y + 1), 429, 180, KEY_DIR_ANA_ALL, cnt, 0, x, 100);
                                drawString_sub(app, fstr[y], 114 + 184 * (y + 1) + 90, 443, 9);
                                sys_key_req(KEY_DIR_20 + y, 114 + 184 * (y + 1), 429, 180, KEY_DIR_ANA_ALL, 1, 2);
                            }
                            // For these item types a stat panel is added for the party member at
                            // slot selUse, which is read through scr_hensu[1211 + selUse].
                            if ((item_dat_tbl[(int)app.use_item_num][2] >= KEY_DIR_19 && item_dat_tbl[(int)app.use_item_num][2] <= KEY_DIR_23) || item_dat_tbl[(int)app.use_item_num][2] == 74 || item_dat_tbl[(int)app.use_item_num][2] == KEY_DIR_17 || item_dat_tbl[(int)app.use_item_num][2] == 75)
                            {
                                int x2 = 230;
                                int y2 = 494;
                                int i;
                                string[] fst = new string[]
                    {
                    GTEXT.TEXT.no235,
                    GTEXT.TEXT.no236,
                    GTEXT.TEXT.no237,
                    GTEXT.TEXT.no238
                    };
                                int[] scr = new int[]
                    {
                    get_stat(app, app.scr_hensu[(1211 + app.selUse)], 2, 2),
                    get_stat(app, app.scr_hensu[(1211 + app.selUse)], 3, 2),
                    get_stat(app, app.scr_hensu[(1211 + app.selUse)], 4, 2),
                    get_stat(app, app.scr_hensu[(1211 + app.selUse)], 5, 2)
                    };
                                window_draw(app, x2, y2, 500, KEY_ALL_WORK_IDX, 2048, 0, 100, 100);
                                __setColor(app, 0xffffff);
                                drawString_sub(app, GTEXT.TEXT.no239, x2 + 20 * 10 + 2, y2 + KEY_DIR_4, 8);
                                cnt = get_stat(app, app.scr_hensu[(1211 + app.selUse)], 0, 2);
                                if (cnt >= 99999)
                                {
                                    cnt = 99999;
                                }
                                draw_kazu_str_sub(app, cnt, 1, x2 + 20 * 10 + 2 + 7 * 10, y2 + KEY_DIR_4, 0, 8, font_size / 2, 0);
                                // The four stats form a 2x2 grid: the column is i/2 (228 apart)
                                // and the row is i%2. So i = 0 and 1 fill the left column top to
                                // bottom, and i = 2 and 3 fill the right column.
                                for (i = 0; i < 4; i++)
                                {
                                    drawString_sub(app, fst[i], x2 + 108 + i / 2 * 228, y2 + KEY_DIR_SHARP + i % 2 * KEY_DIR_16, 9);
                                    y = scr[i];
                                    if (y > 999)
                                    {
                                        y = 999;
                                    }
                                    draw_kazu_str_sub(app, y, 1, x2 + 172 + i / 2 * 228, y2 + KEY_DIR_SHARP + i % 2 * KEY_DIR_16, 0, 8, font_size / 2, 0);
                                }
                            }
                        }
                    }
                }
                // The loop variables are reused here with y holding the horizontal origin (290)
                // and x the vertical one (104), so the calls below pass y first.
                y = 290;
                x = 104;
                window_draw(app, y, x, 380, 80, 2048, 0, 100, 100);
                window_draw(app, y + KEY_DIR_8, x + 10, 58, 58, SYS_KEY_BUTTON_ON, 0, 100, 100);
                window_draw(app, y + 324, x + KEY_DIR_12, KEY_DIR_16, KEY_DIR_14, SYS_KEY_BUTTON_ON, 0, 100, 100);
                window_draw(app, y + 88, x + KEY_DIR_12, 230, KEY_DIR_14, SYS_KEY_BUTTON_ON, 0, 100, 100);
                __setColor(app, 0xffffff);
                setShadowColor(app, 0);
                // Item modes 1 and 2 show the item's icon, name and held count; any other mode
                // shows the skill record for show_chr instead.
                if (app.item_use_mode == 1 || app.item_use_mode == 2)
                {
                    draw_ptn_sub2(app, get_item_icon(app.use_item_num), y + KEY_DIR_8 + 3, x + 10 + 3, 80, 80, 0, 100, 100, 0, 0, 0, 0, 0, 0);
                    // Held counts come from two ranges of scr_flg: ids below 330 read index 720 +
                    // id, and ids from 330 read index 600 + id − 330. For example, id 335 reads
                    // index 605.
                    if (app.use_item_num < 330)
                    {
                        cnt = app.scr_flg[720 + app.use_item_num];
                    }
                    else
                    {
                        cnt = app.scr_flg[600 + app.use_item_num - 330];
                    }
                    drawString_sub(app, item_nam_tbl[(int)app.use_item_num], y + 88 + 6, x + KEY_DIR_12 + 4, 0);
                    draw_kazu_str_sub(app, cnt, 1, y + 324 + KEY_DIR_1, x + KEY_DIR_12 + 4, 0, 1, font_size / 2, 0);
                }
                else
                {
                    skill_data_draw(app, y + 8, x, app.show_chr, app.use_item_num, app.itemIdx, 0x64, -1, 8, 0);
                }
            }
            result |= 0x10002080;
        }
        // The battle result screen clears 0x4000 from the local flags before the later sections
        // are checked.
        if ((flg & 0x800) != 0x0)
        {
            btl_pha_result_draw(app);
            flg &= ~0x4000;
            result |= 0x800;
        }
        if ((flg & 0x4) != 0x0)
        {
            btl_skill_item_menu(app);
            result |= 0x4;
        }
        if ((flg & 0x40000) != 0x0)
        {
            flg &= ~0x408;
            tougijyou_draw(app);
            result |= 0x40000;
        }
        if ((flg & 0x400000) != 0x0)
        {
            flg &= ~0x408;
            mayose_draw(app);
            result |= 0x400000;
        }
        if ((flg & 0x10000) != 0x0)
        {
            flg &= ~0x408;
            name_input_draw(app, 0);
            result |= 0x10000;
        }
        if ((flg & 0x1000) != 0x0)
        {
            string[] fst2 = new string[]
            {
            GTEXT.TEXT.no240,
            GTEXT.TEXT.no241,
            GTEXT.TEXT.no242,
            GTEXT.TEXT.no243,
            GTEXT.TEXT.no244,
            GTEXT.TEXT.no245
            };
            int pmax = 8;
            int x3 = 0;
            string smessage = GTEXT.TEXT.no246;
            int x4;
            int y3;
            int x5 = 0;
            int x2;
            int num;
            int cnt;
            int x;
            // y4 and h size the page indicator; a sale screen with nonzero shop_sell_type uses the
            // smaller KEY_DIR_2 and KEY_DIR_12 pair. height is half of font_size and is used for
            // the small numbers in the detail panel.
            int y4 = KEY_DIR_8;
            int h = KEY_DIR_22;
            int height = font_size / 2;
            // ssss_flag is set on every pass through the shop block, so the share button is drawn
            // whenever the shop is shown.
            ssss_flag = true;
            if (app.shop_mode == 1)
            {
                if (app.shop_sell_type != 0)
                {
                    y4 = KEY_DIR_2;
                    h = KEY_DIR_12;
                }
                else
                {
                    pmax = 8;
                }
            }
            else if (app.shop_mode == 0 && app.scr_hensu[464] == 1)
            {
                pmax = 8;
            }
            draw_menu_back(app);
            window_draw(app, 0, 0, 960, 70, 8, 0, 100, 100);
            window_draw(app, KEY_DIR_ANA_ALL, 74, 10 * 86, 10 * 40, KEY_DIR_2, 0, 100, 100);
            // x4 becomes the left edge of the currency box, and it depends on the mode and on
            // tap_key_select. Mode 8 uses 80; key mode, or a sale with shop_sell_type 0, uses 148
            // with a second box at 564; tap mode uses 375 alone.
            if (app.shop_mode == 8)
            {
                window_draw(app, 80, 10 * 45 + 3, 220, KEY_DIR_28, 131072, 0, 100, 100);
                if (!app.tap_key_select)
                {
                    window_draw(app, 10 * 63, 10 * 45 + 3, 10 * 25, KEY_DIR_28, 131072, 0, 100, 100);
                }
                x4 = 80;
            }
            else if (!app.tap_key_select || (app.shop_mode == 1 && app.shop_sell_type == 0))
            {
                window_draw(app, 148, 10 * 45 + 3, 220, KEY_DIR_28, 131072, 0, 100, 100);
                window_draw(app, 10 * 56 + 4, 10 * 45 + 3, 10 * 25, KEY_DIR_28, 131072, 0, 100, 100);
                x4 = 148;
            }
            else
            {
                window_draw(app, 375, 10 * 45 + 3, 220, KEY_DIR_28, 131072, 0, 100, 100);
                x4 = 375;
            }
            __setColor(app, 0xffffff);
            setFont(0, KEY_DIR_10);
            // The currency shown follows shop_mode: modes 0 and 1 show pattern 234 and the
            // scr_hensu value read at 469, mode 4 shows pattern 236 and the value at 416, and mode
            // 8 shows pattern 235 and kakin_dat_get. Other modes draw no currency.
            if (app.shop_mode == 0 || app.shop_mode == 1)
            {
                draw_ptn_sub(app, 234, x4 + KEY_DIR_6, 10 * 45 + 3 + 6, 80, 80, 0);
                draw_kazu_str_sub(app, sint_get(app, app.scr_hensu, 469), 1, x4 + 174, 10 * 45 + 3 + 5, 0, 0, font_size / 2, 0);
            }
            else if (app.shop_mode == 4)
            {
                draw_ptn_sub(app, 236, x4 + KEY_DIR_6, 10 * 45 + 3 + 6, 80, 80, 0);
                draw_kazu_str_sub(app, sint_get(app, app.scr_hensu, 416), 1, x4 + 174, 10 * 45 + 3 + 5, 0, 0, font_size / 2, 0);
            }
            else if (app.shop_mode == 8)
            {
                draw_ptn_sub(app, 235, x4 + KEY_DIR_6, 10 * 45 + 3 + 6, 80, 80, 0);
                draw_kazu_str_sub(app, kakin_dat_get(app), 1, x4 + 174, 10 * 45 + 3 + 5, 0, 0, font_size / 2, 0);
            }
            setFont(0, KEY_DIR_6);
            __setColor(app, 0xffffff);
            setShadowColor(app, 0);
            // A sale with shop_sell_type 0 shows the running sale total and a confirm button at
            // the lower left.
            if (app.shop_mode == 1 && app.shop_sell_type == 0)
            {
                x4 = 10 * 56 + 4;
                y3 = 10 * 45 + 3;
                draw_ptn_sub(app, 234, x4 + KEY_DIR_6, y3 + 6, 80, 80, 0);
                __setColor(app, 0xffff00);
                drawString(GTEXT.TEXT.no247, x4 + 3 * 20, y3 + 7 - 0);
                __setColor(app, 0xffffff);
                setFont(0, KEY_DIR_10);
                draw_kazu_str_sub(app, app.shop_all_price, 1, x4 + 204, y3 + 5, 0, 0, font_size / 2, 0);
                setFont(0, KEY_DIR_6);
                // The button style starts at 262144, and bit 0x100000 is added when selOdr is
                // nonzero and sys_save[KEY_DIR_17] is set.
                cnt = 262144;
                if (app.selOdr != 0 && app.sys_save[KEY_DIR_17] != 0)
                {
                    cnt |= 0x100000;
                }
                x = 100;
                // When the total is 0 or less, the value 100 passed to both the button and its
                // icon is halved to 50.
                if (app.shop_all_price <= 0)
                {
                    x /= 2;
                }
                x5 = 0;
                // x5 is the last argument to draw_win_cur_area; it is nonzero only when no
                // selection and no dialog are active.
                if (app.shop_sel_flg == 0 && app.dialogFlg == 0)
                {
                    x5 = KEY_DIR_10;
                }
                // The offset returned by draw_win_cur_area is added to both icon coordinates so
                // that the icon follows the button.
                num = draw_win_cur_area(app, KEY_DIR_4, 525, 70, 90, cnt, x, 100, x5);
                draw_ptn_sub2(app, 401, KEY_DIR_6 + num, 536 + num, 100, 100, 0, 100, x, 0, 0, 0, 0, 0, 0);
            }
            else if (!app.tap_key_select)
            {
                x4 = 10 * 56 + 4;
                if (app.shop_mode == 8)
                {
                    x4 = 10 * 63 + 0;
                }
                y3 = 10 * 45 + 3;
                if (app.shop_mode == 8)
                {
                    draw_ptn_sub(app, 235, x4 + KEY_DIR_6, y3 + 6, 80, 80, 0);
                }
                else if (app.shop_mode == 4)
                {
                    draw_ptn_sub(app, 236, x4 + KEY_DIR_6, y3 + 6, 80, 80, 0);
                }
                else
                {
                    draw_ptn_sub(app, 234, x4 + KEY_DIR_6, y3 + 6, 80, 80, 0);
                }
                __setColor(app, 0xffff00);
                drawString(GTEXT.TEXT.no248, x4 + 3 * 20, y3 + 7 - 0);
                __setColor(app, 0xffffff);
                setFont(0, KEY_DIR_10);
                draw_kazu_str_sub(app, app.shop_all_price, 1, x4 + 204, y3 + 5, 0, 0, font_size / 2, 0);
                setFont(0, KEY_DIR_6);
                // The confirm button icon follows the mode: 401 for sale, 402 for mode 4, 403 for
                // mode 8, and 400 otherwise.
                if (app.shop_mode == 1)
                {
                    x2 = 401;
                }
                else if (app.shop_mode == 4)
                {
                    x2 = 402;
                }
                else if (app.shop_mode == 8)
                {
                    x2 = 403;
                }
                else
                {
                    x2 = 400;
                }
                cnt = 262144;
                // Unlike the sale button, this one gets bit 0x100000 only when selOdr is exactly 1
                // and selGrp is 0.
                if (app.selOdr == 1 && app.selGrp == 0 && app.sys_save[KEY_DIR_17] != 0)
                {
                    cnt |= 0x100000;
                }
                x = 100;
                if (app.shop_all_price <= 0)
                {
                    x /= 2;
                }
                x5 = 0;
                if (app.shop_sel_flg == 0 && app.dialogFlg == 0)
                {
                    x5 = KEY_DIR_12;
                }
                num = draw_win_cur_area(app, KEY_DIR_4, 525, 70, 90, cnt, x, 100, x5);
                draw_ptn_sub2(app, x2, KEY_DIR_6 + num, 536 + num, 100, 100, 0, 100, x, 0, 0, 0, 0, 0, 0);
            }
            // Page count is a ceiling division. For example, 17 items with pmax 8 gives (17+7)/8 =
            // 3 pages, and 0 items gives 0 pages.
            x5 = (app.mnuMax + pmax - 1) / pmax;
            // During a flick jump the page shown comes from menu_flick_jump_idx with no horizontal
            // offset; otherwise it comes from menu_idx_start, shifted by menu_pos_add_x.
            if (app.menu_flick_jump_idx >= 0)
            {
                page_window_draw(app, 480, 428, y4, h, x5, app.menu_flick_jump_idx / pmax, 0, 960, 0);
            }
            else
            {
                page_window_draw(app, 480, 428, y4, h, x5, app.menu_idx_start / pmax, app.menu_pos_add_x, 960, 0);
            }
            if (app.mnuMax > 0)
            {
                // With any items listed, the whole screen, offset by the screen origin, becomes a
                // drag area for scrolling.
                drag_area_set(0, -screen_ofx, -screen_ofy, screen_width, screen_height, 0, 0, 0, 0, 0, 0, 0, 0);
            }
            num = 0;
            // num is 2 while a selection or order step is active, and 0 otherwise; it is passed to
            // item_list_draw2.
            if (app.shop_sel_flg != 0 || app.selOdr != 0)
            {
                num = 2;
            }
            int num6 = 14;
            // num6 is passed as 14 to item_list_draw2, or −1 in these cases: confirmation states
            // from 11 up, and tap-mode states below KEY_DIR_8 that are not a sale with
            // shop_sell_type 0.
            if (app.shop_sel_flg >= 11 || (app.tap_key_select && app.shop_sel_flg < KEY_DIR_8 && (app.shop_mode != 1 || app.shop_sell_type != 0)))
            {
                num6 = -1;
            }
            item_list_draw2(app, 86, 86, 380, 80, 408, 84, app.shop_item_list, app.menu_one_page_data, app.menu_idx_start, pmax, app.mnuMax, 2, app.menu_csr, num, 6, 0, num6);
            // Scroll arrows are shown only when items exceed one page and no selection dialog is
            // open.
            if (app.mnuMax > pmax && app.shop_sel_flg == 0)
            {
                menu_allow_draw(app, 10, 893, 228);
            }
            // The empty-list notice, "No selectable items." or its Japanese version, is shown only
            // when nothing is listed and the list is not scrolling.
            if (app.mnuMax == 0 && app.menu_pos_spd_x == 0)
            {
                __setColor(app, 0xeeee00);
                setShadowColor(app, 0);
                if (japan)
                {
                    drawString_sub(app, "選択できるものがありません", 480, KEY_DIR_14, 1);
                }
                else
                {
                    drawString_sub(app, "No selectable items.", 480, KEY_DIR_14, 1);
                }
            }
            else if (app.mnuMax > 0 && app.menu_pos_spd_x == 0)
            {
                // In mode 8, when the held count has reached the limit from getZokuHaveItemMax,
                // red warning lines replace the description. The second line is added only when
                // the item's price table entry is 0 or more.
                if (app.shop_mode == 8 && getHaveItemCnt(app.shop_item_list[app.menu_csr], 0) >= getZokuHaveItemMax(app.shop_item_list[app.menu_csr], 1, kakin_item_para[app.menu_csr, 4]))
                {
                    __setColor(app, 0xff0000);
                    if (app.shop_item_list[app.menu_csr] < 392)
                    {
                        drawString_sub(app, GTEXT.TEXT.no249, 480, 10, 1);
                        if (item_price_tbl[(int)app.shop_item_list[app.menu_csr]] >= 0)
                        {
                            drawString_sub(app, GTEXT.TEXT.no250, 480, KEY_DIR_24, 1);
                        }
                    }
                }
                else
                {
                    __setColor(app, 0xffffff);
                    if (app.shop_item_list[app.menu_csr] < 392 && app.menu_pos_spd_x == 0)
                    {
                        // num6 is reused as a line counter here. Descriptions take two consecutive
                        // table entries per item at index id*2 and id*2+1; for example, id 10
                        // reads entries 20 and 21.
                        for (num6 = 0; num6 < 2; num6++)
                        {
                            drawString_sub(app, get_quest_setumei_chg(app, item_setumei_tbl[(app.shop_item_list[app.menu_csr] << 1) + num6]), 480, 10 + num6 * KEY_DIR_14, 1);
                        }
                    }
                }
            }
            // shop_sel_flg selects the overlay: KEY_DIR_7 shows a question dialog from table 63,
            // values below KEY_DIR_8 show the quantity and confirm screens, and anything else
            // shows a message dialog.
            if (app.shop_sel_flg != 0)
            {
                if (app.shop_sel_flg == KEY_DIR_7)
                {
                    back_mesh_draw(app);
                    sel_window_draw(app, 5, 220, menu_sel_str_tbl[63], menu_sel_ans_str_tbl[63], 2, app.selAsk, KEY_DIR_20, 0, 0xffffff);
                }
                else if (app.shop_sel_flg < KEY_DIR_8)
                {
                    // A sale with shop_sell_type 0 goes straight to a yes/no prompt from table
                    // KEY_DIR_5, with the sale total shown underneath.
                    if (app.shop_mode == 1 && app.shop_sell_type == 0)
                    {
                        back_mesh_draw(app);
                        sel_window_draw(app, 5, 220, menu_sel_str_tbl[KEY_DIR_5], menu_sel_ans_str_tbl[KEY_DIR_5], 2, app.selAsk, KEY_DIR_20, 0, 0xffffff);
                        x4 = 355;
                        y3 = 415;
                        window_draw(app, x4, y3, 250, KEY_DIR_28, 131072, 0, 100, 100);
                        draw_ptn_sub(app, 234, x4 + KEY_DIR_6, y3 + 6, 80, 80, 0);
                        __setColor(app, 0xffff00);
                        drawString(GTEXT.TEXT.no251, x4 + 3 * 20, y3 + 7 - 0);
                        __setColor(app, 0xffffff);
                        setFont(0, KEY_DIR_10);
                        draw_kazu_str_sub(app, app.shop_all_price, 1, x4 + 204, y3 + 5, 0, 0, font_size / 2, 0);
                        setFont(0, KEY_DIR_6);
                    }
                    else
                    {
                        // In tap mode a larger panel is drawn, with the currency held (same
                        // mode-to-icon mapping as above) and the running total. The total is
                        // hidden while drag button 2 reports a nonzero state, unless the flow is
                        // at the confirm stage.
                        if (app.tap_key_select)
                        {
                            if (app.shop_sel_flg < 11)
                            {
                                back_mesh_draw(app);
                            }

                            window_draw(app, 0, 170, 960, 318, 8, 0, 100, 100);
                            x4 = 370;
                            y3 = 480;
                            window_draw(app, x4, y3, 220, KEY_DIR_28, 131072, 0, 100, 100);
                            setFont(0, KEY_DIR_10);
                            if (app.shop_mode == 0 || app.shop_mode == 1)
                            {
                                draw_ptn_sub(app, 234, x4 + KEY_DIR_6, y3 + 6, 80, 80, 0);
                                draw_kazu_str_sub(app, sint_get(app, app.scr_hensu, 469), 1, x4 + 174, y3 + 5, 0, 0, font_size / 2, 0);
                            }
                            else if (app.shop_mode == 4)
                            {
                                draw_ptn_sub(app, 236, x4 + KEY_DIR_6, y3 + 6, 80, 80, 0);
                                draw_kazu_str_sub(app, sint_get(app, app.scr_hensu, 416), 1, x4 + 174, y3 + 5, 0, 0, font_size / 2, 0);
                            }
                            else if (app.shop_mode == 8)
                            {
                                draw_ptn_sub(app, 235, x4 + KEY_DIR_6, y3 + 6, 80, 80, 0);
                                draw_kazu_str_sub(app, kakin_dat_get(app), 1, x4 + 17 * 10 + 4, y3 + 5, 0, 0, font_size / 2, 0);
                            }
                            setFont(0, KEY_DIR_6);
                            x4 = 680;
                            y3 = 310;
                            window_draw(app, x4, y3, 250, KEY_DIR_28, 131072, 0, 100, 100);
                            if (app.shop_mode == 8)
                            {
                                draw_ptn_sub(app, 235, x4 + KEY_DIR_6, y3 + 6, 80, 80, 0);
                            }
                            else if (app.shop_mode == 4)
                            {
                                draw_ptn_sub(app, 236, x4 + KEY_DIR_6, y3 + 6, 80, 80, 0);
                            }
                            else
                            {
                                draw_ptn_sub(app, 234, x4 + KEY_DIR_6, y3 + 6, 80, 80, 0);
                            }
                            __setColor(app, 0xffff00);
                            drawString(GTEXT.TEXT.no252, x4 + 3 * 20, y3 + 7 - 0);
                            __setColor(app, 0xffffff);
                            if (app.shop_sel_flg >= 11 || drag_button_stat_chk(2) == 0)
                            {
                                setFont(0, KEY_DIR_10);
                                draw_kazu_str_sub(app, app.shop_all_price, 1, x4 + 204, y3 + 5, 0, 0, font_size / 2, 0);
                                setFont(0, KEY_DIR_6);
                            }
                        }
                        // num is the quantity step and x3 the holding cap. The step is 1, or
                        // kakin_item_para[menu_csr, 3] in mode 8, where the cap becomes step +
                        // para[4] − 1; for example, 5 and 3 give 7.
                        num = 1;
                        x3 = 99;
                        if (app.shop_mode == 8)
                        {
                            num = kakin_item_para[app.menu_csr, 3];
                            x3 = num + kakin_item_para[app.menu_csr, 4] - 1;
                        }
                        else if (app.shop_mode == 0)
                        {
                            if (app.have_item_list[app.menu_csr] >= 150)
                            {
                                x3 = 1;
                            }
                        }
                        // x5 becomes 1 only when one more step of the current item can be added
                        // under the mode's money and holding limits.
                        x5 = 0;
                        if (app.shop_mode == 0)
                        {
                            // Buying in mode 0 needs the stored money to cover the total plus
                            // price times step. Non-weapons, with bit 0 of the item flags clear,
                            // may not exceed 99 held plus queued; for example, 97 held and 1
                            // queued allows one more. Weapons are checked against
                            // get_now_wep_have_max.
                            if (sint_cmp(app, app.scr_hensu, 469, app.shop_all_price + app.shop_price_list[app.menu_csr] * num) >= 0)
                            {

                                if (((item_dat_tbl[(int)app.shop_item_list[app.menu_csr]][0] & 1) == 0 && get_have_item_num(app, app.shop_item_list[app.menu_csr], 0) + (app.shop_buy_num_list[app.menu_csr] + num) <= 99) || ((item_dat_tbl[(int)app.shop_item_list[app.menu_csr]][0] & 1) != 0 && get_have_wep_num(app) + (app.shop_buy_num_list[app.menu_csr] + num) <= get_now_wep_have_max(app)))
                                {
                                    x5 = 1;
                                }
                            }
                        }
                        else if (app.shop_mode == 1)
                        {
                            // Selling needs the held count to stay at 0 or above after the queued
                            // amount plus the step is taken away.
                            if (get_have_item_num(app, app.shop_item_list[app.menu_csr], 1) - (app.shop_buy_num_list[app.menu_csr] + num) >= 0)
                            {
                                x5 = 1;
                            }
                        }
                        else if (app.shop_mode == 4)
                        {
                            if (sint_get(app, app.scr_hensu, 416) >= app.shop_all_price + app.shop_price_list[app.menu_csr] * num && getHaveItemCnt(app.shop_item_list[app.menu_csr], app.shop_buy_num_list[app.menu_csr] + num) <= getHaveItemMax(app.shop_item_list[app.menu_csr]))
                            {
                                x5 = 1;
                            }
                        }
                        else if (app.shop_mode == 8 && kakin_dat_get(app) >= app.shop_all_price + app.shop_price_list[app.menu_csr] && getHaveItemCnt(app.shop_item_list[app.menu_csr], app.shop_buy_num_list[app.menu_csr] + num) <= getZokuHaveItemMax(app.shop_item_list[app.menu_csr], 1, x3))
                        {
                            if (app.scr_hensu[371] != 0 || app.menu_csr < kakin_item_para.GetLength(0))
                            {
                                x5 = 1;
                            }
                        }
                        // x picks the message set: it is 0 when another step is possible or when
                        // more than one step is already queued; otherwise it holds the step size.
                        x = 0;
                        if (x5 == 0)
                        {
                            x = num;
                        }
                        if (app.shop_buy_num_list[app.menu_csr] > num)
                        {
                            x = 0;
                        }
                        // In tap mode a quantity drum, a prompt line, a confirm button and an item
                        // card are drawn. The card shows the icon, the name (with the bundle size
                        // in mode 8 when it exceeds 1), the held count and the unit price.
                        if (app.tap_key_select)
                        {
                            dram_area_set(2, 326, 237, 213, 189, 400, 332);
                            dram_roll_item_draw(app, 2, 326, 228, ref app.itemIdxSta, 1, 4);
                            __setColor(app, 0xffffff);
                            if (x == 0)
                            {
                                if (app.shop_mode == 8)
                                {
                                    smessage = GTEXT.TEXT.no253;
                                }
                                else
                                {
                                    smessage = string.Format(GTEXT.TEXT.no254, (object)fst2[(int)app.shop_mode]);
                                }
                            }
                            else
                            {
                                if (num == 1)
                                {
                                    if (app.shop_mode == 8)
                                    {
                                        smessage = GTEXT.TEXT.no255;
                                    }
                                    else
                                    {
                                        smessage = string.Format(GTEXT.TEXT.no256, (object)fst2[(int)app.shop_mode]);
                                    }
                                }
                                else if (app.shop_mode == 8)
                                {
                                    smessage = string.Format(GTEXT.TEXT.no257, (object)get_str_large_num(app, num, 1));
                                }
                                else
                                {
                                    smessage = string.Format(GTEXT.TEXT.no258, (object)fst2[(int)app.shop_mode]);
                                }
                            }
                            drawString_sub(app, smessage, 480, 192, 1);
                            cnt = SYS_KEY_BUTTON_OFF;
                            if (app.selMnu == 0 && app.sys_save[KEY_DIR_17] != 0)
                            {
                                cnt |= 0x100000;
                            }
                            num = draw_win_cur_area(app, KEY_DIR_20, 310, 260, KEY_DIR_ANA_ALL, cnt, 100, 100, KEY_DIR_20);
                            drawString_sub(app, GTEXT.TEXT.no259, (16 + 1) * 10 - 6 + num, 324 + num, 1);
                            x4 = 290;
                            y3 = 86;
                            x2 = (int)app.shop_item_list[app.menu_csr];
                            window_draw(app, x4, y3, 380, 80, KEY_DIR_18, 0, 100, 100);
                            window_draw(app, x4 + KEY_DIR_8, y3 + 10, 58, 58, SYS_KEY_BUTTON_ON, 0, 100, 100);
                            window_draw(app, x4 + 88, y3 + KEY_DIR_SC_UP, 270, KEY_DIR_14, SYS_KEY_BUTTON_ON, 0, 100, 100);
                            window_draw(app, x4 + 88, y3 + KEY_DIR_MENU, 76, KEY_DIR_10, SYS_KEY_BUTTON_ON, 0, 100, 100);
                            window_draw(app, x4 + 168, y3 + KEY_DIR_MENU, 100, KEY_DIR_10, SYS_KEY_BUTTON_ON, 0, 100, 100);
                            x = get_item_icon(x2);
                            draw_ptn_sub2(app, x, x4 + KEY_DIR_8 + 3, y3 + 10 + 3, 80, 80, 0, 100, 100, 0, 0, 0, 0, 0, 0);
                            __setColor(app, 0xffffff);
                            if (app.shop_mode == 8 && kakin_item_para[app.menu_csr, 3] > 1)
                            {
                                drawString(app.menu_one_page_data[app.menu_csr] + GTEXT.TEXT.no260 + kakin_item_para[app.menu_csr, 3], x4 + 88 + 5, y3 + KEY_DIR_SC_UP + 4);
                            }
                            else
                            {
                                drawString(app.menu_one_page_data[app.menu_csr], x4 + 88 + 5, y3 + KEY_DIR_SC_UP + 4);
                            }
                            draw_ptn_sub2(app, x, x4 + 88 - 1, y3 + KEY_DIR_MENU, KEY_DIR_26, KEY_DIR_26, 0, 100, 100, 0, 0, 0, 0, 0, 0);
                            drawString(GTEXT.TEXT.no261, x4 + 88 + 5 * 10 + 8 - KEY_DIR_16, y3 + KEY_DIR_MENU + 2);
                            // Items with either of the low two flag bits set read the weapon count
                            // when bit 0 is set and the item count when it is not. Items with
                            // neither bit set read the item count.
                            if ((item_dat_tbl[x2][0] & 3) != 0)
                            {
                                if ((item_dat_tbl[x2][0] & 1) != 0)
                                {
                                    num = get_have_wep_num(app, x2, 0);
                                }
                                else
                                {
                                    num = get_have_item_num(app, x2, 0);
                                }
                                draw_kazu_str_sub(app, num, 1, x4 + 88 + 5 * 10 + 8, y3 + KEY_DIR_MENU + 2, 0, 0, height, 0);
                            }
                            else
                            {
                                draw_kazu_str_sub(app, get_have_item_num(app, x2, 0), 1, x4 + 88 + 5 * 10 + 8, y3 + KEY_DIR_MENU + 2, 0, 0, height, 0);
                            }
                            draw_kazu_str_sub(app, app.shop_price_list[app.menu_csr], 1, x4 + 168 + 16 * 5 + 2, y3 + KEY_DIR_MENU + 2, 0, 0, height, 0);
                            if (app.shop_mode == 8)
                            {
                                draw_ptn_sub(app, 235, x4 + 168 + 8, y3 + KEY_DIR_MENU, 80, 80, 0);
                            }
                            else if (app.shop_mode == 4)
                            {
                                draw_ptn_sub(app, 236, x4 + 168 + 8, y3 + KEY_DIR_MENU, 80, 80, 0);
                            }
                            else
                            {
                                draw_ptn_sub(app, 234, x4 + 168 + 8, y3 + KEY_DIR_MENU, 80, 80, 0);
                            }
                        }
                        // From state 11 up, the confirmation prompt is shown over a mesh. The
                        // table depends on the mode: KEY_DIR_5 for sale, KEY_DIR_6 for mode 4,
                        // USER_KEY_BUTTON_MAX for mode 8, and KEY_DIR_4 otherwise.
                        if (app.shop_sel_flg >= 11)
                        {
                            num = 0;
                            x4 = 220;
                            back_mesh_draw(app);
                            if (app.shop_mode == 1)
                            {
                                sel_window_draw(app, 5, x4, menu_sel_str_tbl[KEY_DIR_5], menu_sel_ans_str_tbl[KEY_DIR_5], 2, app.selAsk, KEY_DIR_20, 0, 0xffffff);

                            }
                            else if (app.shop_mode == 4)
                            {
                                sel_window_draw(app, 5, x4, menu_sel_str_tbl[KEY_DIR_6], menu_sel_ans_str_tbl[KEY_DIR_6], 2, app.selAsk, KEY_DIR_20, 0, 0xffffff);

                            }
                            else if (app.shop_mode == 8)
                            {
                                if (!app.tap_key_select)
                                {
                                    // In mode 8 key mode the prompt lists every queued item in
                                    // three columns. The rows are 1 + (count−1)/3, so 7 entries
                                    // give 3 rows; 0 entries give 1 row, because C# integer
                                    // division truncates −1/3 to 0.
                                    x3 = 1;
                                    x5 = 0;
                                    for (cnt = 0; cnt < app.mnuMax; cnt++)
                                    {
                                        if (app.shop_buy_num_list[cnt] > 0)
                                        {
                                            x5++;
                                        }
                                    }
                                    x3 += (x5 - 1) / 3;
                                    // Each row beyond the first adds KEY_DIR_12 of height, and the
                                    // window and its text are moved up by the same amount so that
                                    // the bottom edge stays in place.
                                    num = (x3 - 1) * KEY_DIR_12;
                                    x5 = 0;
                                    x4 = 202;
                                    int width = 960;
                                    int height2 = 72;
                                    window_draw(app, x5, x4 - num, width, height2 + num, 8, 0, 100, 100);
                                    x4 = 279;
                                    __setColor(app, 0xffffff);
                                    drawString_sub(app, GTEXT.TEXT.no262, 480, 200 - num + KEY_DIR_SC_UP, 1);
                                    setFont(0, KEY_DIR_4);
                                    x5 = 0;
                                    for (cnt = 0; cnt < app.mnuMax; cnt++)
                                    {
                                        if (app.shop_buy_num_list[cnt] > 0)
                                        {
                                            if (kakin_item_para[cnt, 3] != 1)
                                            {
                                                // Entry k goes to column k%3 (270 apart) and row
                                                // k/3. The bundle size is shown only when
                                                // kakin_item_para[cnt, 3] is not 1.
                                                drawString_sub(app, item_nam_tbl[(int)app.shop_item_list[cnt]] + GTEXT.TEXT.no263 + get_str_large_num(app, kakin_item_para[cnt, 3], 1) + GTEXT.TEXT.no264 + app.shop_buy_num_list[cnt], KEY_ALL_WORK_IDX + x5 % 3 * 270, 244 - num + x5 / 3 * KEY_DIR_12, 0);
                                            }
                                            else
                                            {
                                                drawString_sub(app, item_nam_tbl[(int)app.shop_item_list[cnt]] + GTEXT.TEXT.no265 + app.shop_buy_num_list[cnt], KEY_ALL_WORK_IDX + x5 % 3 * 270, 244 - num + x5 / 3 * KEY_DIR_12, 0);
                                            }
                                            draw_ptn_sub2(app, item_icon_ptn_get(app, app.shop_item_list[cnt]), KEY_ALL_WORK_IDX + x5 % 3 * 270 - KEY_DIR_15, 245 - num + x5 / 3 * KEY_DIR_12 - 5, KEY_DIR_26, KEY_DIR_26, 0, 100, 100, 0, 0, 0, 0, 0, 0);
                                            x5++;
                                        }
                                    }
                                    setFont(0, KEY_DIR_6);
                                    sel_window_draw_sub(app, 0, x4, menu_sel_str_tbl[USER_KEY_BUTTON_MAX], menu_sel_ans_str_tbl[USER_KEY_BUTTON_MAX], null, 2, app.selAsk, KEY_DIR_20, 0, 0, 0, 0, 4, 0xffffff);

                                }
                                else
                                {
                                    sel_window_draw(app, 5, x4, menu_sel_str_tbl[USER_KEY_BUTTON_MAX], menu_sel_ans_str_tbl[USER_KEY_BUTTON_MAX], 2, app.selAsk, KEY_DIR_20, 0, 0xffffff);

                                }
                            }
                            else
                            {
                                sel_window_draw(app, 5, x4, menu_sel_str_tbl[KEY_DIR_4], menu_sel_ans_str_tbl[KEY_DIR_4], 2, app.selAsk, KEY_DIR_20, 0, 0xffffff);

                            }
                            x4 = 355;
                            y3 = 455;
                            window_draw(app, x4, y3, 250, KEY_DIR_28, 131072, 0, 100, 100);
                            if (app.shop_mode == 8)
                            {
                                draw_ptn_sub(app, 235, x4 + KEY_DIR_6, y3 + 6, 80, 80, 0);
                            }
                            else if (app.shop_mode == 4)
                            {
                                draw_ptn_sub(app, 236, x4 + KEY_DIR_6, y3 + 6, 80, 80, 0);
                            }
                            else
                            {
                                draw_ptn_sub(app, 234, x4 + KEY_DIR_6, y3 + 6, 80, 80, 0);
                            }
                            __setColor(app, 0xffff00);
                            drawString(GTEXT.TEXT.no266, x4 + 3 * 20, y3 + 7 - 0);
                            __setColor(app, 0xffffff);
                            setFont(0, KEY_DIR_10);
                            draw_kazu_str_sub(app, app.shop_all_price, 1, x4 + 204, y3 + 5, 0, 0, font_size / 2, 0);
                            setFont(0, KEY_DIR_6);
                        }
                    }
                }
                else
                {
                    // States from KEY_DIR_8 upward show a message dialog. When shop_cheat_flag is
                    // set, a second line is shown and the two-line dialog is used; a state not
                    // listed here shows an empty message.
                    string message = "";
                    string message2 = "";
                    back_mesh_draw(app);
                    if (app.shop_sel_flg == KEY_DIR_8)
                    {
                        message = GTEXT.TEXT.no269;
                    }
                    else if (app.shop_sel_flg == KEY_DIR_11 || app.shop_sel_flg == KEY_DIR_15)
                    {
                        if (app.shop_cheat_flag)
                        {
                            message = GTEXT.TEXT.no270;
                            message2 = GTEXT.TEXT.no271;
                        }
                        else
                        {
                            message = GTEXT.TEXT.no272;
                        }
                    }
                    else if (app.shop_sel_flg == KEY_DIR_9)
                    {
                        message = GTEXT.TEXT.no273;
                    }
                    if (app.shop_cheat_flag)
                    {
                        dialog_style_msg_draw2(app, message, message2, KEY_DIR_20);
                    }
                    else
                    {
                        dialog_style_msg_draw(app, message, KEY_DIR_20);
                    }
                }
            }
            // The party status strip is drawn unless mode 8 is in a tap-mode selection.
            if (app.shop_sel_flg == 0 || app.shop_mode != 8 || !app.tap_key_select)
            {
                // Panels are 196 wide, and each extra active member shifts the start left by half
                // a panel to keep the row centred. For example, 1 member starts at 382 and 3
                // members at 186.
                x2 = 382 - (aktive_num - 1) * 98;
                ply_stat_one_draw_sub(app, 0x7);
                // Equipment comparison is shown only for item ids below 330 whose low three flag
                // bits are not all zero, and only while the list is not scrolling.
                if (app.mnuMax > 0 && app.shop_item_list[app.menu_csr] < 330 && app.menu_pos_spd_x == 0 && ((item_dat_tbl[(int)app.shop_item_list[app.menu_csr]][0] & 7) != 0))
                {
                    num = 0;
                    while (num < 6)
                    {
                        // A negative scr_hensu[1211 + num] marks an empty slot and gets no panel;
                        // the value of a filled slot is used both as the member passed to
                        // soubi_para_draw and as a bit position in the item's mask.
                        if (app.scr_hensu[1211 + num] >= 0)
                        {
                            cnt = 0;
                            // cnt is the comparison mode passed to soubi_para_draw: 2 for ids from
                            // 226, 1 for ids from 170, 180 plus the have_item_list entry for sales
                            // with shop_sell_type 0 or for held entries from 150 in mode 0, and 0
                            // otherwise.
                            if (app.shop_item_list[app.menu_csr] >= 226)
                            {
                                cnt = 2;
                            }
                            else if (app.shop_item_list[app.menu_csr] >= 170)
                            {
                                cnt = 1;
                            }
                            else if ((app.shop_mode == 1 && app.shop_sell_type == 0) || (app.shop_mode == 0 && app.have_item_list[app.menu_csr] >= 150))
                            {
                                cnt = 180 + app.have_item_list[app.menu_csr];
                            }
                            fillRectRGB(x2 + num % 4 * 196, 524, 196, 92, 127 << 24, 0, 1);
                            // In mode 0 the item's equip mask, item_dat_tbl[id][3], is tested
                            // against bit scr_hensu[1211+num]. A member value of 0 gets a
                            // two-column comparison with labels, placed differently for Japanese
                            // text.
                            if (cnt == 0 && (item_dat_tbl[abs(app.shop_item_list[app.menu_csr])][3] & 1 << app.scr_hensu[1211 + num]) != 0)
                            {
                                if (app.scr_hensu[1211 + num] == 0)
                                {
                                    soubi_para_draw(app, app.scr_hensu[1211 + num], app.shop_item_list[app.menu_csr], x2 + num % 4 * 196 - KEY_DIR_27, 548, cnt, 0);
                                    soubi_para_draw(app, app.scr_hensu[1211 + num], app.shop_item_list[app.menu_csr], x2 + num % 4 * 196 + 83 - KEY_DIR_27, 548, cnt, 1);
                                    __setColor(app, 0xffffff);
                                    if (japan)
                                    {
                                        drawStringCenter(GTEXT.TEXT.no274, x2 + num % 4 * 196 + KEY_DIR_MAX, 532);
                                        drawStringCenter(GTEXT.TEXT.no275, x2 + num % 4 * 196 + 83 + KEY_DIR_MAX, 532);
                                    }
                                    else
                                    {
                                        drawStringCenter(GTEXT.TEXT.no274, x2 + num % 4 * 196 + KEY_DIR_ANA_ALL3, 532);
                                        drawStringCenter(GTEXT.TEXT.no275, x2 + num % 4 * 196 + 83 + 58, 532);
                                    }
                                    // This branch skips the num++ at the bottom of the loop
                                    // through continue, so it has to increment num itself;
                                    // otherwise the while loop would repeat the same slot forever.
                                    num++;
                                    continue;
                                }
                                soubi_para_draw(app, app.scr_hensu[1211 + num], app.shop_item_list[app.menu_csr], x2 + num % 4 * 196, 524, cnt, 0);
                            }
                            else
                            {
                                soubi_para_draw(app, app.scr_hensu[1211 + num], app.shop_item_list[app.menu_csr], x2 + num % 4 * 196, 524, cnt, 0);
                            }
                        }
                        num++;
                    }
                }
            }
            result |= 0x1000;
        }
        if ((flg & SYS_KEY_BUTTON_OFF) != 0x0)
        {
            // Bust slots are drawn from 2 down to 0, so slot 0 ends up on top. A slot with a zero
            // bupNum is skipped.
            for (int i = 2; i >= 0; i--)
            {
                if (app.bupNum[i] != 0)
                {
                    int d = 0;
                    int x4 = app.bupPosX[i];
                    int y3 = app.bupPosY[i];
                    int dy;
                    // Images numbered from KEY_DIR_SC_DN are drawn as a plain image. Other images
                    // go through msg_bup_draw, with slot 2 moved right and slot 1 moved left by
                    // screen_ofx.
                    if (app.bupImg[i] >= KEY_DIR_SC_DN)
                    {
                        _drawImageNum(app, 4, x4, y3);
                    }
                    else
                    {
                        if (i == 2)
                        {
                            x4 += screen_ofx;
                        }
                        else if (i == 1)
                        {
                            x4 -= screen_ofx;
                        }
                        // Slot 1 is mirrored by setting sprite_hanten_flg, and the flag is cleared
                        // straight after the draw so that no other sprite is mirrored.
                        if (i == 1)
                        {
                            shared_data.sprite_hanten_flg = 1;
                        }
                        // The active speaker slot gets 100 as the last draw argument, and the
                        // others get KEY_DIR_ANA_ALL.
                        if (app.bup_active_pos == i)
                        {
                            dy = 100;
                        }
                        else
                        {
                            dy = KEY_DIR_ANA_ALL;
                        }
                        msg_bup_draw(app, x4, y3, app.bupChr[i], app.bupNum[i] + d, app.face_type[i], app.mouth_type[i], app.tere_type[i], app.bupCnt[i], dy);
                        shared_data.sprite_hanten_flg = 0;
                    }
                }
            }
        }
        // scr_msg_win_put_flg forces the message window on even when earlier sections cleared 0x8.
        // When mes_quest_data_draw is nonzero, only the result bit is set and nothing is drawn.
        if ((flg & 0x8) != 0x0 || app.scr_msg_win_put_flg != 0)
        {
            if (app.mes_quest_data_draw == 0)
            {
                // A text-box message uses a centred 800x192 window, which is left out while
                // scr_msg_wait is 2; otherwise the standard window is drawn at the bottom, shifted
                // by the screen offset.
                if (app.scr_tbox_msg_flg != 0)
                {
                    if (app.scr_msg_wait != 2)
                    {
                        window_draw(app, 80, 235, 800, 192, KEY_DIR_18, 0, 100, 100);
                    }
                }
                else
                {
                    msg_window_draw(app, 0 - screen_ofx, 490 + screen_ofy, 0);
                }
            }
            result |= 0x8;
        }
        if ((flg & SYS_KEY_BUTTON_MOVE_END) != 0x0)
        {
            scr_msg_draw(app);
            // After the script text is drawn, the cptDrw bits are merged into flg, so script state
            // can turn on the name and text sections that follow in the same pass.
            flg |= app.cptDrw;
            result |= SYS_KEY_BUTTON_MOVE_END;
        }
        if ((flg & SYS_KEY_BUTTON_MOVE_END) != 0x0)
        {
            scr_name_draw(app);
            result |= SYS_KEY_BUTTON_MOVE_END;
        }
        if ((flg & 0x8000) != 0x0)
        {
            // The four any_str lines are drawn one fontHeight apart, starting at y 186.
            for (int i = 0; i < 4; i++)
            {
                _code_drawString(app, app.any_str[i], 0, 65535, USER_KEY_BUTTON_MAX, 186 + i * app.fontHeight, 0, 65535, 0, 0);
            }
            if (app.efe_draw_flg == 0 || (app.efe_draw_flg & 128) != 0)
            {
                // The prompt icon bobs through offsets 0 to 4, changing every 4 ticks: sysTim 13
                // gives 13/4 = 3 and 3%5 = 3. It is drawn only when there is no effect or when bit
                // 128 of efe_draw_flg is set.
                draw_ptn(app, 217, 904, 490 + screen_ofy + 116 - KEY_DIR_20 + app.sysTim / 4 % 5);
            }
            result |= 0x8000;
        }
        if (ssss_flag)
        {
            share_btn_draw(app, KEY_DIR_27);
        }
        // mini_map_wait counts down once per call and stops at zero.
        if (app.mini_map_wait > 0)
        {
            app.mini_map_wait--;
        }
        // clrDrw bits set during this pass are reported to the caller, and clrDrw is then cleared
        // so that none carry into the next call.
        result |= app.clrDrw;
        app.clrDrw = 0;
        return result;
    }
}
