/*
 * Builds the skill menu screen and, from the selected skill's target type and the enemies on the
 * field, a four-area target map; maps skill numbers to icon patterns; counts filled party slots;
 * previews equipment stat changes; and picks the best gear per slot. All state is read from and
 * written to app.scr_hensu and the app menu fields. The preview and the best-gear search both work
 * the same way: they equip a candidate through item_soubi_sub, read the stats, then put the
 * earlier slot value back. Weapon candidates go through the scr_hensu entries at 1865 onward,
 * which hold packed pairs of bytes, and are rebuilt into a combined index before use.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem
{



    /// <summary>
    /// Defense bonus added when an armor slot value is 170 or more, indexed by value minus 170: a
    /// value of 173 adds amr_def_tbl[3], which is 20.
    /// </summary>
    private short[] amr_def_tbl = new short[]{0, 5, 10, 20, 40, 80, 160, 400, 1000, 2500};

    /// <summary>
    /// Draws one frame of a skill list screen for the character in slot show_chr. m_mode picks the
    /// layout: tabs plus a target-area map for mode 1, plain tabs for the others, and a second item
    /// list with no tabs for KEY_DIR_2.
    /// </summary>
    private void chr_skill_draw(GameLib app, int m_mode)
    {
        int i, j, k, l, m, n;
        int icon1, icon2, pal;
        int col = 0, col_ofs = 0, col_add = 0, item_tbl_mode = 0, item_x_num = 1, num_x_max = 6;
        int skill_tab_mode = 0;

        // Both branches read the same party slot, so j is the character number in every mode until
        // it is reused further down.
        if (m_mode == 1)
        {
            j = app.scr_hensu[1211 + app.show_chr];
        }
        else
        {
            j = app.scr_hensu[1211 + app.show_chr];
        }
        pal = app.itemIdxSta;
        // item_x_num and item_tbl_mode are only passed on to item_list_draw2, and bit 8192 of
        // mnuFlg switches the table mode to 0 in modes 0, KEY_DIR_2 and 4.
        if (m_mode == 0 || m_mode == 1 || m_mode == KEY_DIR_3)
        {
            item_tbl_mode = 1;
            if (m_mode == 0)
            {
                item_x_num = 2;
                if ((app.mnuFlg & 8192) != 0)
                {
                    item_tbl_mode = 0;
                }
            }
            else if (m_mode == 1)
            {
                skill_tab_mode = 1;
                if (app.selGrp < app.use_zoku_max)
                {
                    item_x_num = 2;
                }
            }
            else if (m_mode == KEY_DIR_3)
            {
                item_x_num = KEY_DIR_6;
            }
        }
        else if (m_mode == KEY_DIR_2)
        {
            num_x_max = 6;
            item_x_num = 3;
            item_tbl_mode = 1;
            if ((app.mnuFlg & 8192) != 0)
            {
                item_tbl_mode = 0;
            }
        }
        else if (m_mode == 4)
        {
            num_x_max = 6;
            item_x_num = 3;
            item_tbl_mode = 1;
            if ((app.mnuFlg & 8192) != 0)
            {
                item_tbl_mode = 0;
            }
        }
        // The fairy list (group 0) and any tab that trust_skill_tab_chk accepts move the list down
        // 116 pixels and fit two entries per page in place of six.
        if (app.yousei_list_draw_flg)
        {
            if (app.selGrp == 0)
            {
                col_ofs = 0;
                col_add = 116;
                num_x_max = 2;
            }
        }
        else if (trust_skill_tab_chk(app, j, app.selGrp))
        {
            col_ofs = 0;
            col_add = 116;
            num_x_max = 2;
        }

        window_draw(app, 0, 0, 960, 70, 2 + 6, 0, 100, 100);
        window_draw(app, KEY_DIR_ANA_ALL, 74, 860, 448, KEY_DIR_2, 0, 100, 100);
        icon1 = 68;
        icon2 = 456 + 3;
        pal = (1800028 * 100 + 58982) / 65535;
        draw_ptn_sub(app, 276, icon1, icon2, pal, 100, 0);




      // Resets drag area 0 to cover the whole screen, offset by the current screen shift.
      drag_area_set(0, -screen_ofx, -screen_ofy, screen_width, screen_height, 0, 0, 0, 0, 0, 0, 0, 0);
        if (m_mode == 1)
        {
            m = skill_tab_num_get(app, j);
            for (i = 0; i < m; i++)
            {
                pal = 100;
                col = SYS_KEY_BUTTON_OFF;
                // Tabs are 180 wide on a 184 step, centred on the 960-wide screen: with m = 3, l
                // is 206, 390 and 574, so the row runs from 206 to 754 with its middle at 480.
                l = (390 - (m - 1) * 92) + (i * 184);
                k = icon2 + 6;
                if (i == app.selGrp)
                {
                    // The selected tab gets flag 0x100000 and a yellow color only when
                    // sys_save[31] is set and selSys is 0; otherwise it gets flag 0x2000000.
                    if (app.sys_save[31] != 0 && app.selSys == 0)
                    {
                        __setColor(app, 0xffff00);
                        col |= 0x100000;
                    }
                    else
                    {
                        col |= 0x2000000;
                    }
                }
                window_draw(app, l, k, 180, KEY_DIR_ANA_ALL, col, 0, pal, 100);//select
                // Tab use_zoku_max shows a pattern offset by the character number, a trust tab
                // shows pattern 68, and tab use_zoku_max + 1 shows 355; the earlier tabs get no
                // icon here.
                if (i == app.use_zoku_max)
                {
                    draw_ptn_sub2(app, KEY_SENSOR_INIT + j, l + 74, k + 9, KEY_DIR_ANA_ALL, KEY_DIR_ANA_ALL, 0, 100, pal, 0, 0, 0, 0, 0, 0);
                }
                else if (trust_skill_tab_chk(app, j, i))
                {
                    draw_ptn_sub2(app, 68, l + 74, k + 9, KEY_DIR_ANA_ALL, KEY_DIR_ANA_ALL, 0, 100, pal, 0, 0, 0, 0, 0, 0);
                }
                else if (i == app.use_zoku_max + 1)
                {
                    draw_ptn_sub2(app, 355, l + 74, k + 9, KEY_DIR_ANA_ALL, KEY_DIR_ANA_ALL, 0, 100, pal, 0, 0, 0, 0, 0, 0);
                }
                // Each tab's rectangle is registered as touch key 14 plus its index.
                sys_key_req(14 + i, l, k, 180, KEY_DIR_ANA_ALL, 1, 2);
            }
            // The target map is drawn only while the list has entries and is not scrolling, and
            // never for skills whose type in column 2 is 10 or 11.
            if (app.have_item_list_max != 0 && app.menu_pos_spd_x == 0)
            {
                n = app.have_item_list[app.itemIdx];
                int dat_type = skill_data_tbl[n][2];
                if (dat_type != 10 && dat_type != 11)
                {
                    int[] a_tbl = new int[] {0, 1, 3, 4};
                    int[] type_tbl = new int[] {0, 0, 0, 0};
                    int[] tgt_type_tbl = new int[] {0, 0, 0, 0};
                    int tgt_type = skill_data_tbl[n][3];
                    // During a combo the area comes from the stun target's area minus 6. Area
                    // values 0, 1, 3 and 4 are then folded into 0 to 3 by removing the 2, which
                    // matches a_tbl.
                    sbyte area = app.com_set_area_check;
                    if (app.bcombo_ply_flg2)
                    {
                        area = (sbyte)(app.btl_chr_area[app.stan_target] - 6);
                    }
                    if (area >= 3)
                    {
                        area--;
                    }
                    // Target types up to 3 light one area. Types 7 to 9 add (area+2)%4, which
                    // pairs 0 with 2 and 1 with 3. Types 10 and 11 add (5-area)%4, which pairs 0
                    // with 1 and 2 with 3. Types 12 and above light all four.
                    if (tgt_type <= 3)
                    {
                        tgt_type_tbl[area] = 1;
                    }
                    else if (tgt_type >= 7 && tgt_type <= 9)
                    {
                        tgt_type_tbl[area] = 1;
                        tgt_type_tbl[(area + 2) % 4] = 1;
                    }
                    else if (tgt_type >= 10 && tgt_type <= 11)
                    {
                        tgt_type_tbl[area] = 1;
                        tgt_type_tbl[(5 - area) % 4] = 1;
                    }
                    else if (tgt_type >= 12)
                    {
                        for (int q = 0; q < 4; q++)
                        {
                            tgt_type_tbl[q] = 1;
                        }
                    }
                    // An area is marked 1 when its enemy slot is filled and that enemy has HP
                    // above 0, or 2 when that enemy is the combo stun target; the inner loop exits
                    // on its first pass, so no area is marked when btl_ply_max is not below
                    // btl_chr_max.
                    for (int area_no = 0; area_no < 4; area_no++)
                    {
                        for (int q = app.btl_ply_max; q < app.btl_chr_max; q++)
                        {
                            if (app.area_emy_idx_tbl[a_tbl[area_no]] != -1 && app.btl_chr_hp[app.area_emy_idx_tbl[a_tbl[area_no]]] > 0)
                            {
                                if (app.bcombo_ply_flg2 && app.stan_target == app.area_emy_idx_tbl[a_tbl[area_no]])
                                {
                                    type_tbl[area_no] = 2;
                                    break;
                                }
                                else
                                {
                                    type_tbl[area_no] = 1;
                                    break;
                                }
                            }
                        }
                    }
                    window_draw(app, KEY_DIR_6, 442, 80, 80, 0 + KEY_DIR_18, 0, 100, 100);
                    int n_mae = 165;
                    // Areas 0 and 1 share one x column and areas 2 and 3 the next, each a
                    // KEY_DIR_18 step apart; occupied areas use pattern 166 and the stun target
                    // gets the color from icade_col_par_get.
                    for (int area_no = 0; area_no < 4; area_no++)
                    {
                        n_mae = 165;
                        if (type_tbl[area_no] != 0) n_mae = 166;
                        draw_ptn_sub2(app, n_mae, 68 - (KEY_DIR_18 * (area_no / 2)), 490 - (KEY_DIR_18 * (area_no % 2)), 100, 100, 0, 100, type_tbl[area_no] == 2 ? icade_col_par_get(0) : 100, 0, 0, 0, 0, 0, 0);
                    }
                    for (int area_no = 0; area_no < 4; area_no++)
                    {
                        if (type_tbl[area_no] != 0 && tgt_type_tbl[area_no] == 1)
                        {
                            // The marker goes only on areas that are both occupied and targeted;
                            // sysTim % 10 / 5 is 0 for five ticks and 1 for the next five, so it
                            // moves one pixel up and down.
                            draw_ptn(app, 167, 69 - (KEY_DIR_18 * (area_no / 2)), (482 - (KEY_DIR_18 * (area_no % 2))) - app.sysTim % 10 / 5);
                        }
                    }
                }
            }
            draw_ptn_sub(app, KEY_DIR_30, KEY_DIR_5, 550, 80, 80, 0);
        }
        else if (m_mode != KEY_DIR_2)
        {
            // Mode 4 shows every tab from skill_tab_num_get, the fairy list shows two tabs, and
            // the other modes show only the use_zoku_max tabs.
            m = app.use_zoku_max;
            if (app.yousei_list_draw_flg)
            {
                m = 2;
            }
            else if (m_mode == 4)
            {
                m = skill_tab_num_get(app, j);
            }
            for (i = 0; i < m; i++)
            {
                pal = 100;
                col = SYS_KEY_BUTTON_OFF;
                l = (390 - (m - 1) * 92) + (i * 184);
                k = icon2 + 6;
                if (i == app.selGrp)
                {
                    // In mode 4 the yellow highlight appears only while selPos is 2, meaning the
                    // tab row is the active row there.
                    if (app.sys_save[31] != 0 && ((m_mode != 4) || (m_mode == 4 && app.selPos == 2)))
                    {
                        __setColor(app, 0xffff00);
                        col |= 0x100000;
                    }
                    else
                    {
                        col |= 0x2000000;
                    }
                }
                window_draw(app, l, k, 180, KEY_DIR_ANA_ALL, col, 0, pal, 100);//select
                // Tabs below use_zoku_max get a frame only; the icons and touch keys belong to the
                // tabs past that point.
                if (i >= app.use_zoku_max)
                {
                    if (app.yousei_list_draw_flg)
                    {
                        if (i == 0)
                        {
                            draw_ptn_sub2(app, 68, l + 74, k + 9, KEY_DIR_ANA_ALL, KEY_DIR_ANA_ALL, 0, 100, pal, 0, 0, 0, 0, 0, 0);
                        }
                        else
                        {
                            draw_ptn_sub2(app, 79, l + 74, k + 9, KEY_DIR_ANA_ALL, KEY_DIR_ANA_ALL, 0, 100, pal, 0, 0, 0, 0, 0, 0);
                        }
                    }
                    else if (i == app.use_zoku_max)
                    {
                        draw_ptn_sub2(app, KEY_SENSOR_INIT + j, l + 74, k + 9, KEY_DIR_ANA_ALL, KEY_DIR_ANA_ALL, 0, 100, pal, 0, 0, 0, 0, 0, 0);
                    }
                    else if (trust_skill_tab_chk(app, j, i))
                    {
                        draw_ptn_sub2(app, 68, l + 74, k + 9, KEY_DIR_ANA_ALL, KEY_DIR_ANA_ALL, 0, 100, pal, 0, 0, 0, 0, 0, 0);
                    }
                    else if (i == app.use_zoku_max + 1)
                    {
                        draw_ptn_sub2(app, 355, l + 74, k + 9, KEY_DIR_ANA_ALL, KEY_DIR_ANA_ALL, 0, 100, pal, 0, 0, 0, 0, 0, 0);
                    }
                    // Touch keys are registered only when none of the masked mnuFlg bits are set,
                    // no dialog is open and the list is not scrolling.
                    if ((app.mnuFlg & 135274624) == 0 && app.dialogFlg == 0 && app.menu_pos_spd_x == 0)
                    {
                        sys_key_req(14 + i, l, k, 180, KEY_DIR_ANA_ALL, 1, 2);
                    }
                }
            }
            draw_ptn_sub(app, KEY_DIR_30, KEY_DIR_11, 541, 80, 80, 0);
        }

        if (m_mode != KEY_DIR_2)
        {
            // The page indicator is skipped in mode 1 when selBtl is 99; the two inner branches
            // make the same calls.
            if (m_mode != 1 || app.selBtl != 99)
            {
                if (m_mode == 1)
                {
                    if (app.menu_flick_jump_idx >= 0)
                    {
                        // Page count rounds up: 13 entries at 6 per page gives (13+5)/6 = 3. A
                        // pending flick jump sets the page with no scroll offset; otherwise the
                        // first shown entry and menu_pos_add_x set it.
                        page_window_draw(app, 480, 433, KEY_DIR_8, KEY_DIR_22, (app.have_item_list_max + num_x_max - 1) / num_x_max, app.menu_flick_jump_idx / num_x_max, 0, 960, 0);
                    }
                    else
                    {
                        page_window_draw(app, 480, 433, KEY_DIR_8, KEY_DIR_22, (app.have_item_list_max + num_x_max - 1) / num_x_max, app.itemIdxSta / num_x_max, app.menu_pos_add_x, 960, 0);
                    }
                }
                else
                {
                    if (app.menu_flick_jump_idx >= 0)
                    {
                        page_window_draw(app, 480, 433, KEY_DIR_8, KEY_DIR_22, (app.have_item_list_max + num_x_max - 1) / num_x_max, app.menu_flick_jump_idx / num_x_max, 0, 960, 0);
                    }
                    else
                    {
                        page_window_draw(app, 480, 433, KEY_DIR_8, KEY_DIR_22, (app.have_item_list_max + num_x_max - 1) / num_x_max, app.itemIdxSta / num_x_max, app.menu_pos_add_x, 960, 0);
                    }
                }
            }
        }

        // The two description lines appear only for a non-empty, still list. In mode 4 they also
        // need selPos 1.
        if (m_mode != KEY_DIR_2 && app.have_item_list_max > 0 && app.menu_pos_spd_x == 0)
        {
            if (m_mode != 4 || (m_mode == 4 && app.selPos == 1))
            {
                __setColor(app, 0xffffff);
                setShadowColor(app, 0);
                // Skill numbers below 500 take lines n*2 and n*2+1 of skill_setumei_tbl, each
                // passed through skl_setumei_chk; 500 and above show one fixed text.
                if (app.have_item_list[app.itemIdx] < 500)
                {
                    n = app.have_item_list[app.itemIdx];
                    for (i = 0; i < 2; i++)
                    {
                        drawString_sub(app, skl_setumei_chk(app, j, skill_setumei_tbl[n * 2 + i], n), 480, 10 + i * KEY_DIR_14, 1);
                    }
                }
                else
                {
                    drawString_sub(app, GTEXT.TEXT.no360, 480, KEY_DIR_10, 9);
                }
            }
        }

        // j no longer holds the character: it becomes the mode handed to item_list_draw2, 2 when
        // the table mode is 0, 1 under the listed focus conditions, else 0.
        j = 0;
        if (item_tbl_mode == 0)
        {
            j = 2;
        }
        else if ((m_mode != 4 && m_mode != 1) || (m_mode == 4 && app.selPos != 1) || (m_mode == 1 && app.selSys == 0))
        {
            j = 1;
        }

        if (m_mode == KEY_DIR_2)
        {
            // In the KEY_DIR_2 list no entry is marked as current while selPos is 0, since index
            // -1 is passed.
            int index = app.selPos == 0 ? -1 : app.itemIdx;

            item_list_draw2(app, 98 + col_ofs, 87 + col_add, 368, 106, 396, 116, app.have_item_list2, skill_name_tbl, app.itemIdxSta, num_x_max, app.have_item_list_max2, 2, index, 0, item_x_num, skill_tab_mode, KEY_DIR_7);
        }
        else
        {
            if (m_mode != 1 || app.selBtl != 99)
            {
                item_list_draw2(app, 98 + col_ofs, 90 + col_add, 368, 106, 396, 116, app.have_item_list, skill_name_tbl, app.itemIdxSta, num_x_max, app.have_item_list_max, 2, app.itemIdx, j, item_x_num, skill_tab_mode, KEY_DIR_7);
            }
            else
            {
                item_list_draw2(app, 98 + col_ofs, 90 + col_add, 368, 106, 396, 116, app.have_item_list, skill_name_tbl, app.itemIdxSta, num_x_max, app.have_item_list_max, 2, app.itemIdx, j, item_x_num, skill_tab_mode, KEY_DIR_7);
            }
        }

        // Paging arrows appear only when the active list holds more than one page and, in mode 4,
        // only while selPos is 1.
        if (m_mode != KEY_DIR_2 && app.have_item_list_max > num_x_max || m_mode == KEY_DIR_2 && app.have_item_list_max2 > num_x_max)
        {
            if ((m_mode == 4 && app.selPos == 1) || (m_mode == KEY_DIR_2 || m_mode == 1))
            {
                menu_allow_draw(app, 10, 893, 228);
            }
        }
    }

    /// <summary>
    /// Returns an icon pattern for a skill, or -1. Fixed ranges come first, 75 to 104 and then 68
    /// to 74. Next, skills with command type 2 whose column 1 is 1, 2, 4 or 8 map to 75 to 78.
    /// Last, the first skill_icon_idx_tbl row whose half-open range [col 1, col 2) holds the number
    /// supplies column 0.
    /// </summary>
    private int get_skill_icon(GameLib app, int skill_no)
    {
        int i;
        int ret = -1;

        if (skill_no >= 75 && skill_no < 105)
        {
            if (btl_com_dat_get(app, skill_no) == 2)
            {
                ret = 81;
            }
            else
            {
                ret = 80;
            }
        }
        else  if (skill_no >= 68 && skill_no < 75)
        {
            ret = 79;
        }
        else if (btl_com_dat_get(app, skill_no) == 2)
        {
            if (skill_data_tbl[skill_no][1] == 1)
            {
                ret = 75;
            }
            else if (skill_data_tbl[skill_no][1] == 2)
            {
                ret = 76;
            }
            else if (skill_data_tbl[skill_no][1] == 4)
            {
                ret = 77;
            }
            else if (skill_data_tbl[skill_no][1] == 8)
            {
                ret = 78;
            }
        }
        else
        {
            for (i = 0; i < skill_icon_idx_tbl.GetLength(0); i++)
            {
                if (skill_no >= skill_icon_idx_tbl[i, 1] && skill_no < skill_icon_idx_tbl[i, 2])
                {
                    ret = skill_icon_idx_tbl[i, 0];
                    break;
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Counts the six scr_hensu entries from 430 that are zero or above.
    /// </summary>
    private int player_num_get(GameLib app)
    {
        int i;
        int ret = 0;

        for (i = 0; i < 6; i++)
        {
            if (app.scr_hensu[430 + i] >= 0)
            {
                ret++;
            }
        }

        return ret;
    }

    /// <summary>
    /// Counts the six party slots from 1211 that hold a character, meaning zero or above.
    /// </summary>
    private int tairetu_num_get(GameLib app)
    {
        int i;
        int ret = 0;

        for (i = 0; i < 6; i++)
        {
            if (app.scr_hensu[1211 + i] >= 0)
            {
                ret++;
            }
        }

        return ret;
    }

    /// <summary>
    /// Checks only the first four party slots, and unlike tairetu_num_get counts any value except
    /// -1, including other negatives.
    /// </summary>
    private int leader_num_get(GameLib app)
    {
        int i;
        int ret = 0;

        for (i = 0; i < 4; i++)
        {
            if (app.scr_hensu[1211 + i] != -1)
            {
                ret++;
            }
        }

        return ret;
    }

    /// <summary>
    /// Always returns 0.
    /// </summary>
    private int sub_num_get(GameLib app)
    {
        return 0;
    }

    /// <summary>
    /// Previews how equipping item i_idx in slot mode would change one character's attack, defense,
    /// hit, evasion and spirit. It reads the stats, equips the item with item_soubi_sub, reads them
    /// again, draws each difference and puts the old slot value back.
    /// </summary>
    private void soubi_para_draw(GameLib app, int chr, int i_idx, int x, int y, int mode, int wep_LR_mode)
    {
        int i, j, k;
        int wep_mode = -1;
        int at_bef, at_aft, df_bef, df_aft, hit_bef, hit_aft, avo_bef, avo_aft, rei_bef, rei_aft;
        string mes;

        __setColor(app, 0xffffff);
        i_idx = abs(i_idx);
        // Modes of 180 and above stand for a weapon store entry: wep_mode is the entry number, and
        // the slot becomes 0, or 5 when wep_LR_mode is set.
        if (mode >= 180)
        {
            wep_mode = mode - 180;
            mode = 0;
            if (wep_LR_mode != 0)
            {
                mode = 5;
            }
        }
        // Slot 2 is compared against three slot entries in a row (mode, mode+1, mode+2), while
        // slots other than 0 and 2 compare one; a match shows the equipped text in yellow and
        // draws no stats.
        if ((i_idx == app.scr_hensu[soubi_idx_tbl[mode] + chr] && mode != 0 && mode != 2) || (mode == 2 && (i_idx == app.scr_hensu[soubi_idx_tbl[mode] + chr] || i_idx == app.scr_hensu[soubi_idx_tbl[mode + 1] + chr] || i_idx == app.scr_hensu[soubi_idx_tbl[mode + 2] + chr])))
        {
            __setColor(app, 0xffff00);

            drawString_sub(app, GTEXT.TEXT.no361, x + 98, y + KEY_DIR_22, 1);
        }
        else if ((item_dat_tbl[i_idx][3] & (1 << chr)) == 0)
        {
            // Bit chr of column 3 is the per-character equip flag; when it is clear a single
            // pattern is drawn in place of the numbers.
            draw_ptn(app, 95, x + 98 - KEY_DIR_20, y + KEY_DIR_MENU - KEY_DIR_20);
        }
        else if (i_idx < 260)
        {
            bool wep_cage = false;
            bool item_mg_changed = false;
            int pama_max, wep_idx = 0;

            setFont(0, KEY_DIR_4);
            // Defense is four summed entries plus the amr_def_tbl bonus. The second armor bonus
            // applies only for values from 170 to 179.
            at_bef = df_bef = hit_bef = avo_bef = rei_bef = 0;
            at_bef = get_equ_wep_atk(app, chr, 0, wep_LR_mode);//攻撃力
            df_bef = app.scr_hensu[651 + chr] + app.scr_hensu[731 + chr] + app.scr_hensu[1105 + chr] + app.scr_hensu[1137 + chr];//防御力
            if (app.scr_hensu[683 + chr] >= 170) df_bef += amr_def_tbl[app.scr_hensu[683 + chr] - 170];
            if (app.scr_hensu[755 + chr] >= 170 && app.scr_hensu[755 + chr] < 180) df_bef += amr_def_tbl[app.scr_hensu[755 + chr] - 170];
            hit_bef = app.scr_hensu[667 + chr] + app.scr_hensu[739 + chr] + app.scr_hensu[1113 + chr]; //命中率
            avo_bef = app.scr_hensu[659 + chr] + app.scr_hensu[747 + chr] + app.scr_hensu[1121 + chr]; //回避率
            rei_bef = sint_get2(app, app.scr_hensu, 563 + chr, 1284 + chr) + sint_get2(app, app.scr_hensu, 707 + chr, 1292 + chr) + sint_get2(app, app.scr_hensu, 883 + chr, 1300 + chr);//霊符
            // i keeps the current slot value so it can be put back after the preview.
            i = app.scr_hensu[soubi_idx_tbl[mode] + chr];
            if (mode == 0 || mode == 5)
            {
                if (mode == 0)
                {
                    wep_idx = app.scr_hensu[1855 + chr];
                }
                else
                {
                    wep_idx = app.scr_hensu[1860 + chr];
                }
                if (i_idx != 9999 && wep_mode != -1)
                {
                    // A store entry packs two bytes: the low byte plus 90 becomes the item number,
                    // and the high byte is shifted left by KEY_DIR_2 above it. An entry with low
                    // byte 5 therefore gives item 95.
                    pama_max = app.scr_hensu[1865 + wep_mode] & 0xff;
                    i_idx = (((app.scr_hensu[1865 + wep_mode] >> 8) & 0xff) << KEY_DIR_2) | ((pama_max & 0xff) + 90);

                    wep_cage = true;
                }
            }

            _ = font_size / 2;
            // After this call every stat read below reflects the previewed item, and it stays
            // equipped until the last item_soubi_sub call.
            item_soubi_sub(app, mode, i_idx, chr, -1, 1, 1);
            // j counts the stats that will be drawn; attack is always counted for slots 675 and
            // 985, and defense for slot 683, even with no change. More than three switches the
            // text to a two-column grid.
            j = 0;

            if ((get_equ_wep_atk(app, chr, 0, wep_LR_mode) - at_bef) != 0 || (soubi_idx_tbl[mode] == 675 || soubi_idx_tbl[mode] == 985))
            {
                j++;
            }
            df_aft = app.scr_hensu[651 + chr] + app.scr_hensu[731 + chr] + app.scr_hensu[1105 + chr] + app.scr_hensu[1137 + chr];
            if (app.scr_hensu[683 + chr] >= 170) df_aft += amr_def_tbl[app.scr_hensu[683 + chr] - 170];
            if (app.scr_hensu[755 + chr] >= 170 && app.scr_hensu[755 + chr] < 180) df_aft += amr_def_tbl[app.scr_hensu[755 + chr] - 170];
            if ((df_aft - df_bef) != 0 || soubi_idx_tbl[mode] == 683)
            {
                j++;
            }
            if ((app.scr_hensu[667 + chr] + app.scr_hensu[739 + chr] + app.scr_hensu[1113 + chr] - hit_bef) != 0)
            {
                j++;
            }
            if ((app.scr_hensu[659 + chr] + app.scr_hensu[747 + chr] + app.scr_hensu[1121 + chr] - avo_bef) != 0)
            {
                j++;
            }
            if ((sint_get2(app, app.scr_hensu, 563 + chr, 1284 + chr) + sint_get2(app, app.scr_hensu, 707 + chr, 1292 + chr) + sint_get2(app, app.scr_hensu, 883 + chr, 1300 + chr) - rei_bef) != 0)
            {
                j++;
                item_mg_changed = true;
            }
            k = 0;
            at_aft = get_equ_wep_atk(app, chr, 0, wep_LR_mode);
            if ((at_aft - at_bef) != 0 || (soubi_idx_tbl[mode] == 675 || soubi_idx_tbl[mode] == 985))
            {
                // Store weapons and items 90 to 169 use one attack label, all other items use the
                // other.
                if (wep_cage || (i_idx >= 90 && i_idx < 170))
                {
                    mes = (GTEXT.TEXT.no362);
                }
                else
                {
                    mes = (GTEXT.TEXT.no363);
                }
                int d = at_aft - at_bef;
                // The size of the change is drawn as a positive number, and the sign is shown by
                // color and text: red 0xff0000 for a drop, cyan 0x00ffff for a gain.
                if (d < 0)
                {
                    d *= -1;
                }
                get_num_keta(app, d);
                if (at_aft < at_bef)
                {
                    __setColor(app, 0xff0000);
                    mes += GTEXT.TEXT.no364 + d;
                }
                else
                {
                    __setColor(app, 0x00ffff);
                    mes += GTEXT.TEXT.no365 + d;
                }

                // In the grid attack takes the first cell; in one column it starts the stack, and
                // k moves each later line down one KEY_DIR_10 step.
                if (j > 3)
                {
                    drawStringCenter(mes, x + KEY_DIR_SHARP, y + KEY_DIR_SC_UP);
                }
                else
                {
                    drawStringCenter(mes, x + 98, y + KEY_DIR_SC_UP);
                }
                k++;
            }

            df_aft = app.scr_hensu[651 + chr] + app.scr_hensu[731 + chr] + app.scr_hensu[1105 + chr] + app.scr_hensu[1137 + chr];//防御力
            if (app.scr_hensu[683 + chr] >= 170) df_aft += amr_def_tbl[app.scr_hensu[683 + chr] - 170];
            if (app.scr_hensu[755 + chr] >= 170 && app.scr_hensu[755 + chr] < 180) df_aft += amr_def_tbl[app.scr_hensu[755 + chr] - 170];
            // Items 170 to 329 that are not store weapons always show a defense line, even with no
            // change; 330 and above use the second label.
            if ((df_aft - df_bef) != 0 || (!wep_cage && i_idx >= (90 + 80) && i_idx < (170 + 160)))
            {
                if (i_idx < (170 + 160))
                {
                    mes = (GTEXT.TEXT.no366);
                }
                else
                {
                    mes = (GTEXT.TEXT.no367);
                }
                int d = df_aft - df_bef;
                if (d < 0)
                {
                    d *= -1;
                }
                get_num_keta(app, d);
                if (df_aft < df_bef)
                {
                    __setColor(app, 0xff0000);
                    mes += GTEXT.TEXT.no368 + d;
                }
                else
                {
                    __setColor(app, 0x00ffff);
                    mes += GTEXT.TEXT.no369 + d;
                }

                // Grid cells go left to right by k % 2 at 98 pixels apart, with rows set by k / 2
                // elsewhere.
                if (j > 3)
                {
                    drawStringCenter(mes, x + KEY_DIR_SHARP + ((k % 2) * 98), y + KEY_DIR_SC_UP);
                }
                else
                {
                    drawStringCenter(mes, x + 98, y + KEY_DIR_SC_UP +(k * KEY_DIR_10));
                }
                k++;
            }

            hit_aft = app.scr_hensu[667 + chr] + app.scr_hensu[739 + chr] + app.scr_hensu[1113 + chr];
            if ((hit_aft - hit_bef) != 0)
            {
                mes = (GTEXT.TEXT.no370);
                int d = hit_aft - hit_bef;
                if (d < 0)
                {
                    d *= -1;
                }
                get_num_keta(app, d);
                if (hit_aft < hit_bef)
                {
                    __setColor(app, 0xff0000);
                    mes += GTEXT.TEXT.no371 + d;
                }
                else
                {
                    __setColor(app, 0x00ffff);
                    mes += GTEXT.TEXT.no372 + d;
                }

                if (j > 3)
                {
                    // With exactly four lines, spirit among them, the hit or evasion line that is
                    // third is centred on row 1.
                    if (j == 4 && k == 2 && item_mg_changed != false)
                    {
                        drawStringCenter(mes, x + 98, y + KEY_DIR_SC_UP + ((k / 2) * KEY_DIR_10));
                    }
                    else
                    {
                        drawStringCenter(mes, x + KEY_DIR_SHARP + ((k % 2) * 98), y + KEY_DIR_SC_UP + ((k / 2) * KEY_DIR_10));
                    }
                }
                else
                {
                    drawStringCenter(mes, x + 98, y + KEY_DIR_SC_UP +(k * KEY_DIR_10));
                }
                k++;
            }

            avo_aft = app.scr_hensu[659 + chr] + app.scr_hensu[747 + chr] + app.scr_hensu[1121 + chr];
            if ((avo_aft - avo_bef) != 0)
            {
                mes = (GTEXT.TEXT.no373);
                int d = avo_aft - avo_bef;
                if (d < 0)
                {
                    d *= -1;
                }
                get_num_keta(app, d);
                if (avo_aft < avo_bef)
                {
                    __setColor(app, 0xff0000);
                    mes += GTEXT.TEXT.no374 + d;
                }
                else
                {
                    __setColor(app, 0x00ffff);
                    mes += GTEXT.TEXT.no375 + d;
                }

                if (j > 3)
                {
                    if (j == 4 && k == 2 && item_mg_changed != false)
                    {
                        drawStringCenter(mes, x + 98, y + KEY_DIR_SC_UP + ((k / 2) * KEY_DIR_10));
                    }
                    else
                    {
                        drawStringCenter(mes, x + KEY_DIR_SHARP + ((k % 2) * 98), y + KEY_DIR_SC_UP + ((k / 2) * KEY_DIR_10));
                    }
                }
                else
                {
                    drawStringCenter(mes, x + 98, y + KEY_DIR_SC_UP + (k * KEY_DIR_10));
                }
                k++;
            }

            rei_aft = sint_get2(app, app.scr_hensu, 563 + chr, 1284 + chr) + sint_get2(app, app.scr_hensu, 707 + chr, 1292 + chr) + sint_get2(app, app.scr_hensu, 883 + chr, 1300 + chr);
            if ((rei_aft - rei_bef) != 0)
            {
                mes = (GTEXT.TEXT.no376);
                int d = rei_aft - rei_bef;
                if (d < 0)
                {
                    d *= -1;
                }
                get_num_keta(app, d);
                if (rei_aft < rei_bef)
                {
                    __setColor(app, 0xff0000);
                    mes += GTEXT.TEXT.no377 + d;
                }
                else
                {
                    __setColor(app, 0x00ffff);
                    mes += GTEXT.TEXT.no378 + d;
                }

                // In the grid the spirit line sits a fixed KEY_DIR_SHARP lower in place of
                // following k's row.
                if (j > 3)
                {
                    drawStringCenter(mes, x + KEY_DIR_SHARP + ((k % 2) * 98), y + KEY_DIR_SC_UP + KEY_DIR_SHARP);
                }
                else
                {
                    drawStringCenter(mes, x + 98, y + KEY_DIR_SC_UP + k * KEY_DIR_10);
                }
            }

            setFont(0, KEY_DIR_6);
            // A weapon slot with a store entry recorded is rebuilt in the same packed form before
            // being put back; an empty slot (negative i) is restored as 9999.
            if (i >= 0)
            {
                if (mode == 0 || mode == 5)
                {
                    if (wep_idx > 0)
                    {
                        i = ((wep_idx & 0xff) << KEY_DIR_2) | (i & 0xffff);
                    }
                }
                item_soubi_sub(app, mode, i, chr, -1, 1, 1);
            }
            else
            {
                item_soubi_sub(app, mode, 9999, chr, -1, 1, 1);
            }
        }
	}

	/// <summary>
	/// Returns true only when soubi_idx is one of the eight listed item numbers; any other value,
	/// including 9999 or a negative, gives false.
	/// </summary>
	private bool curse_soubi_chk(GameLib app, int soubi_idx)
	{
		int[] curse_tbl = new int[]{108, 128, 148, 168, 203, 204, 224, 238};
		int i, kazu;
		bool ret = false;

		for (i = 0, kazu = curse_tbl.Length; i < kazu; i++)
		{
			if (curse_tbl[i] == soubi_idx)
			{
				ret = true;
				break;
			}
		}

		return ret;
	}

	/// <summary>
	/// For slots 0, 1, 4 and 5, swaps in whichever listed candidate beats the current slot; slots 4
	/// and 5 are handled only for character 0. Weapon slots compare attack measured with the
	/// candidate equipped, and other slots compare get_soubi_dat values.
	/// </summary>
	private void saikyou_soubi_set(GameLib app, int chr, int mode)
	{
		int i, j, k, soubi, soubi_para, soubi_no;
		int slot_num = 4;
		int slot_idx, slot_wep_cage;
    int[] slot_tbl = new int[]{0, 1, 4, 5};

		for (i = 0; i < slot_num; i++)
		{
			if (slot_tbl[i] >= 4 && chr != 0)
			{
				break;
			}
			soubi_list_set_sub(app, chr, slot_tbl[i]);
			// soubi_list_set_sub fills have_item_list with the candidates for this slot; when it
			// is empty the slot is left as it is.
			if (app.have_item_list_max > 0)
			{
				if (slot_tbl[i] == 0 || slot_tbl[i] == 5)
				{
					soubi_para = get_equ_wep_atk(app, chr, 0, -1);
				}
				else
				{
					soubi_para = get_soubi_dat(app, app.scr_hensu[soubi_idx_tbl[slot_tbl[i]] + chr]);
				}
				// For weapon slots the current item comes from 675 or 985 and its store entry from
				// 1855 or 1860, so it can be put back after the trials.
				bool cage = false;
        int slot_no = -1;
        slot_wep_cage = slot_no;
        slot_idx = slot_no;
        soubi_no = slot_no;
				if (slot_tbl[i] == 0)
				{
					slot_idx = app.scr_hensu[675 + chr];
					slot_wep_cage = app.scr_hensu[1855 + chr];
				}
				else if (slot_tbl[i] == 5)
				{
					slot_idx = app.scr_hensu[985 + chr];
					slot_wep_cage = app.scr_hensu[1860 + chr];
				}
				else
				{
					slot_idx = app.scr_hensu[soubi_idx_tbl[slot_tbl[i]] + chr];
				}
				// Cursed items are skipped unless the slot already holds a cursed item, so a
				// non-cursed slot never gains one.
				bool curse_soubi_chkd = curse_soubi_chk(app, slot_idx);
				for (j = 0; j < app.have_item_list_max; j++)
				{
					if (app.have_item_list[j] != 9999)
					{
						if (!curse_soubi_chk(app, app.have_item_list[j]) || curse_soubi_chkd)
						{
							// For weapon slots each list entry is an offset from 1865 into
							// scr_hensu, unpacked the same way as in soubi_para_draw, then
							// equipped so get_equ_wep_atk can measure it.
							if (slot_tbl[i] == 0 || slot_tbl[i] == 5)
							{
								k = app.scr_hensu[1865 + app.have_item_list[j]] & 0xff;
								k = (((app.scr_hensu[1865 + app.have_item_list[j]] >> 8) & 0xff) << KEY_DIR_2) | ((k & 0xff) + 90);
								item_soubi_sub(app, slot_tbl[i], k, chr, -1, 1, 1);
								soubi = get_equ_wep_atk(app, chr, 0, -1);
								cage = true;
							}
							else
							{
								soubi = get_soubi_dat(app, app.have_item_list[j]);
							}
							// Only a strictly higher value replaces the best, so ties keep the
							// current item or the earlier candidate.
							if (soubi > soubi_para)
							{
								soubi_no = j;
								soubi_para = soubi;
							}
						}
					}
				}
				// After any weapon trial the original weapon goes back, packed with its store
				// entry, or 9999 when the slot was empty, so the final equip starts from the
				// original state.
				if (slot_tbl[i] == 0 || slot_tbl[i] == 5)
				{
					if (cage)
					{
						if (slot_idx >= 0)
						{
							item_soubi_sub(app, slot_tbl[i], ((slot_wep_cage & 0xff) << KEY_DIR_2) | (slot_idx & 0xffff), chr, -1, 1, 1);
						}
						else
						{
							item_soubi_sub(app, slot_tbl[i], 9999, chr, -1, 1, 1);
						}
					}
				}
				// The winner is equipped through item_soubi, not item_soubi_sub; weapon winners
				// are unpacked again from their store entry first.
				if (soubi_no >= 0)
				{
					k = app.have_item_list[soubi_no];
					if (slot_tbl[i] == 0 || slot_tbl[i] == 5)
					{
						if (k != 9999)
						{
							k = app.scr_hensu[1865 + app.have_item_list[soubi_no]] & 0xff;
							k = (((app.scr_hensu[1865 + app.have_item_list[soubi_no]] >> 8) & 0xff) << KEY_DIR_2) | ((k & 0xff) + 90);
						}
					}
					item_soubi(app, slot_tbl[i], k, chr, -1, 0);
					// When character 0's fifth equip position is active, the hard key set follows
					// the item in scr_hensu[755]: for 226 and above its column 1 is added to
					// KEY_DIR_8.
					if (chr == 0 && app.selEqu == 4)
					{
						if (app.scr_hensu[755] >= 226)
						{
							hard_key_init(app, KEY_DIR_8 + item_dat_tbl[app.scr_hensu[755]][1], app.hard_key_x, app.hard_key_y, 0, 0);
						}
						else
						{
							hard_key_init(app, KEY_DIR_8, app.hard_key_x, app.hard_key_y, 0, 0);
						}
					}
				}
			}
		}
		// Stores the character's parameter 8 from chr_para_get through sint_set2, so it reflects
		// the new gear.
		sint_set2(app, app.scr_hensu, 555 + chr, 1276 + chr, chr_para_get(app, chr, 8));

		// A nonzero mode also resets the character texture: ChrTexReset gets (0, 0) when
		// scr_hensu[1219] is set, and (0, 4) when it is 0.
		if (mode != 0)
		{
			if (app.scr_hensu[1219] != 0)
			{
				ChrTexReset(app, 0, 0, 1);
			}
			else
			{
				ChrTexReset(app, app.scr_hensu[1219], 4, 1);
			}
		}
	}

}
