public partial class gameSystem
{





    private void fast_tag_set_sub(gameSystem.GameLib app, int mode, int sel_mode, int target) {
        int i, chr = btl_area_chr_get(app, 0);
        int leader_num = leader_num_get(app);
        // Picks a default target for the current command and applies it through the target-set
        // routines. With mode 0 the pick is a player-side character index chosen by scanning
        // areas; otherwise it is an enemy index relative to btl_ply_max. In both cases area_check
        // is left on the chosen target's area.
        btl_target_reset(app);
        app.area_check = 0;
        if (mode == 0) {
            // A non-zero sel_mode skips the search and keeps the selUse already set; only the
            // target application below runs.
            if (sel_mode == 0) {
                bool found = false;
                do {
                    chr = btl_area_chr_get(app, app.area_check);
                    // Target 2, or skill column 11 equal to -2, selects the acting character at
                    // the head of btl_act_que_tbl, whatever the area scan would have found.
                    if (target == 2 || skill_data_tbl[app.skillIdxSta][11] == -2) {
                        app.selUse = app.btl_act_que_tbl[0];
                        app.area_check = (sbyte) app.btl_chr_area[app.btl_act_que_tbl[0]];
                        found = true;
                        break;
                    }
                    // Negative chr means the area has no character. Characters with any bit of
                    // mask 17301504 set are skipped in this first pass.
                    if (chr >= 0 && (app.btl_chr_flg[chr] & 17301504) == 0) {
                        int com_dat = app.btl_com_dat;
                        // An item whose column 2 equals KEY_DIR_25 takes the first unflagged
                        // character, with no HP test.
                        if (com_dat == 3 && (item_dat_tbl[app.have_item_list[app.itemIdx]][2]) == KEY_DIR_25) {
                            app.selUse = chr;
                            found = true;
                            break;
                        }
                        // Items with KEY_DIR_13 or KEY_DIR_14 in column 2, and skills with
                        // KEY_DIR_8 in column 8, want a character with HP at or below 0 and bit
                        // 524288 clear. Every other command wants HP above 0.
                        if (com_dat == 3 && (item_dat_tbl[app.have_item_list[app.itemIdx]][2] == KEY_DIR_13 || item_dat_tbl[app.have_item_list[app.itemIdx]][2] == KEY_DIR_14) || (com_dat == 2 || com_dat == 10) && (skill_data_tbl[app.skillIdxSta][8]) == KEY_DIR_8) {
                            if (app.btl_chr_hp[chr] <= 0 && (app.btl_chr_flg[chr] & 524288) == 0) {
                                app.selUse = chr;
                                found = true;
                                break;
                            }
                        } else if (app.btl_chr_hp[chr] > 0) {
                            // Targets 4, 5 and 6 accept only characters whose btl_chr_pos is 0;
                            // any other character leaves found false, and the scan moves on.
                            switch (target) {
                                case 4:
                                case 6:
                                case 5:
                                    if (app.btl_chr_pos[chr] == 0) {
                                        app.selUse = chr;
                                        found = true;
                                    }
                                    break;
                                default:
                                    app.selUse = chr;
                                    found = true;
                                    break;
                            }
                            // The break inside the switch only leaves the switch, so this second
                            // break is what ends the do-while.
                            if (found) break;
                        }
                    }
                    ++app.area_check;
                } while (app.area_check < leader_num);
                // The fallback pass drops the btl_chr_pos rule and the KEY_DIR_25 case. The flag
                // mask is tested only on the HP-above-0 branch. If this pass also finds nothing,
                // selUse keeps whatever value it had before the call.
                if (!found) {
                    app.area_check = 0;
                    while (app.area_check < leader_num) {
                        chr = btl_area_chr_get(app, app.area_check);
                        if (chr >= 0) {
                            int com_dat = app.btl_com_dat;
                            if (com_dat == 3 && (item_dat_tbl[app.have_item_list[app.itemIdx]][2] == KEY_DIR_13 || item_dat_tbl[app.have_item_list[app.itemIdx]][2] == KEY_DIR_14) || (com_dat == 2 || com_dat == 10) && (skill_data_tbl[app.skillIdxSta][8]) == KEY_DIR_8) {
                                if (app.btl_chr_hp[chr] <= 0 && (app.btl_chr_flg[chr] & (524288)) == 0) {
                                    app.selUse = chr;
                                    break;
                                }
                            } else if (app.btl_chr_hp[chr] > 0 && (app.btl_chr_flg[chr] & 17301504) == 0) {
                                app.selUse = chr;
                                break;
                            }
                        }
                        ++app.area_check;
                    }
                }
            }
            // The same item and skill tests as in the scan decide how the choice is applied:
            // btl_target_set for those commands, and skl_target_set with the target kind for the
            // rest.
            if (app.btl_com_dat == 3 && (item_dat_tbl[app.have_item_list[app.itemIdx]][2]) == KEY_DIR_25) {
                btl_target_set(app, app.selUse);
            } else if (app.btl_com_dat == 3 && (item_dat_tbl[app.have_item_list[app.itemIdx]][2] == KEY_DIR_13 || item_dat_tbl[app.have_item_list[app.itemIdx]][2] == KEY_DIR_14) || (app.btl_com_dat == 2 || app.btl_com_dat == 10) && skill_data_tbl[app.skillIdxSta][8] == KEY_DIR_8) {
                btl_target_set(app, app.selUse);
            } else {
                skl_target_set(app, app.selUse, target);
            }
            app.area_check = (sbyte) app.btl_chr_area[app.selUse];
            return;
        }
        // A stored choice in com_set_selUse, when not -1, overrides the search and brings back its
        // saved area.
        if (app.com_set_selUse != -1) {
            app.selUse = app.com_set_selUse;
            app.area_check = app.com_set_area_check;
        } else {
            if (sel_mode == 0) {
                if (target == 4 || target == 6) {
                    // fast_area_tag_get yields an absolute character index, so subtracting
                    // btl_ply_max makes it enemy-relative. For example, with btl_ply_max 4, a
                    // result of 6 gives selUse 2. Targets 4 and 6 pass 1 as the last argument.
                    app.selUse = fast_area_tag_get(app, 1, 0, 1) - app.btl_ply_max;
                } else {
                    app.selUse = fast_area_tag_get(app, 1, 0, 0) - app.btl_ply_max;
                }
            }
            // A negative result falls back to enemy 0 in area 0.
            if (app.selUse < 0) {
                app.selUse = 0;
                app.area_check = 0;
            } else {
                // Enemy areas are stored 6 higher than area_check counts them. For example, a
                // btl_chr_area of 8 gives area_check 2.
                app.area_check = (sbyte) (app.btl_chr_area[app.selUse + app.btl_ply_max] - 6);
            }
        }
        // Items with bit 8388608 in effect column 2 may only hit certain enemy numbers. Column 3
        // equal to 1 wants btl_emy_no from 160 to 165. Otherwise the scan accepts 150 to 159, or
        // 999. When the current pick fails the test, enemies are scanned in order and the first
        // live, unflagged one in range is taken, with not_flip_cnt set to 1. If none qualifies,
        // the pick is unchanged.
        if (app.btl_com_dat == 3 && (item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 8388608) != 0) {
            if (item_effect_no_tbl[app.have_item_list[app.itemIdx]][3] == 1) {
                if (app.btl_emy_no[app.selUse] < 160 || app.btl_emy_no[app.selUse] >= 166 || app.btl_chr_hp[app.selUse + app.btl_ply_max] <= 0 || (app.btl_chr_flg[app.selUse + app.btl_ply_max] & 17301504) != 0) {
                    i = app.btl_ply_max;
                    while (i < app.btl_chr_max) {
                        if (app.btl_emy_no[i - app.btl_ply_max] >= 160 && app.btl_emy_no[i - app.btl_ply_max] < 166 && app.btl_chr_hp[i] > 0 && (app.btl_chr_flg[i] & 17301504) == 0) {
                            app.selUse = i - app.btl_ply_max;
                            app.area_check = (sbyte) (app.btl_chr_area[app.selUse + app.btl_ply_max] - 6);
                            app.not_flip_cnt = 1;
                            break;
                        }
                        ++i;
                    }
                }
            } else if (app.btl_emy_no[app.selUse] != 999 && app.btl_emy_no[app.selUse] < 150 || (app.btl_emy_no[app.selUse] >= 160 || app.btl_chr_hp[app.selUse + app.btl_ply_max] <= 0 || (app.btl_chr_flg[app.selUse + app.btl_ply_max] & 17301504) != 0)) {
                i = app.btl_ply_max;
                while (i < app.btl_chr_max) {
                    if ((app.btl_emy_no[i - app.btl_ply_max] >= 150 && app.btl_emy_no[i - app.btl_ply_max] < 160 || app.btl_emy_no[i - app.btl_ply_max] == 999) && app.btl_chr_hp[i] > 0 && (app.btl_chr_flg[i] & 17301504) == 0) {
                        app.selUse = i - app.btl_ply_max;
                        app.area_check = (sbyte) (app.btl_chr_area[app.selUse + app.btl_ply_max] - 6);
                        app.not_flip_cnt = 1;
                        break;
                    }
                    ++i;
                }
            }
        }
        // selUse is enemy-relative here, so btl_ply_max is added back to form the absolute index.
        skl_target_set(app, app.selUse + app.btl_ply_max, target);
    }

    /// <summary>
    /// Redraws target markers for the current battle phase. tag_set_flg is set at the end for every
    /// phase, including ones with no case here.
    /// </summary>
    private void tag_sel_draw(gameSystem.GameLib app) {
        switch (app.btl_pha) {
            case 6: {
                this.btl_pha_com_sel_chr_set(app);
                break;
            }
            case 7: {
                this.btl_pha_com_sel_emy_set(app);
                break;
            }
            case 4:
            case 23: {
                this.tag_area_draw_sub(app, 0);
                break;
            }
            case 2: {
                // In phase 2, the stored choice is drawn only while bit 4 of the acting
                // character's flags is clear. Colors are reset first, so earlier tints do not
                // remain.
                if (app.com_set_selUse != -1 && (app.btl_chr_flg[app.btl_act_que_tbl[0]] & 4) == 0) {
                    this.btl_chr_icade_reset(app);
                    this.tag_area_draw(app, app.com_set_selUse + app.btl_ply_max, 0);
                }
                break;
            }
            // Phases 3 and 5 draw nothing but still reach the tag_set_flg assignment.
            case 3:
            case 5: {
                break;
            }
        }
        app.tag_set_flg = true;
    }

    /// <summary>
    /// Clears targets and tints, then rebuilds the player-side target set from selUse. Items take
    /// the kind from effect column 1 and skills from skill column 3, and markers are then drawn for
    /// every filled slot.
    /// </summary>
    private void btl_pha_com_sel_chr_set(gameSystem.GameLib app) {
        this.btl_target_reset(app);
        this.btl_chr_icade_reset(app);
        if (app.btl_com_dat == 3) {
            this.skl_target_set(app, app.selUse, this.item_effect_no_tbl[app.have_item_list[app.itemIdx]][1]);
        } else {
            this.skl_target_set(app, app.selUse, this.skill_data_tbl[app.skillIdxSta][3]);
        }
        this.tag_area_draw_sub(app, 0);
    }

    /// <summary>
    /// Enemy-side version of the rebuild. Colors are reset before enemies are dimmed, so repeated
    /// calls do not darken them further.
    /// </summary>
    private void btl_pha_com_sel_emy_set(gameSystem.GameLib app) {
        this.btl_target_reset(app);
        this.btl_chr_icade_reset(app);
        if (app.btl_com_dat == 3) {
            for (int chr = app.btl_ply_max; chr < app.btl_chr_max; ++chr) {
                // For item kinds 4 to 6, enemies that are not size 2 and have a non-zero
                // btl_chr_pos are drawn at half their base color.
                if (app.btl_chr_size[chr] != 2 && this.item_effect_no_tbl[app.have_item_list[app.itemIdx]][1] >= 4 && this.item_effect_no_tbl[app.have_item_list[app.itemIdx]][1] <= 6 && app.btl_chr_pos[chr] != 0) {
                    this.g3d_col_set_chr(app, app.btl_chr_area[chr], app.btl_chr_col[chr, 0] * 0.5f, app.btl_chr_col[chr, 1] * 0.5f, app.btl_chr_col[chr, 2] * 0.5f, app.btl_chr_alpha_now[chr], 0);
                }
            }
            this.skl_target_set(app, app.selUse + app.btl_ply_max, this.item_effect_no_tbl[app.have_item_list[app.itemIdx]][1]);
        } else {
            for (int chr = app.btl_ply_max; chr < app.btl_chr_max; ++chr) {
                // Dims enemies when the command is 1 or skill kind 5 and btl_atk_chk returns 0. It
                // also dims them for non-command-1 skills of kind 4 or 6, for enemies not of size
                // 2 with a non-zero btl_chr_pos. For example, a base color of (1, 1, 1) becomes
                // (0.5, 0.5, 0.5).
                if ((app.btl_com_dat == 1 || this.skill_data_tbl[app.skillIdxSta][3] == 5) && this.btl_atk_chk(app, chr) == 0 || app.btl_com_dat != 1 && app.btl_chr_size[chr] != 2 && (this.skill_data_tbl[app.skillIdxSta][3] == 4 || this.skill_data_tbl[app.skillIdxSta][3] == 6) && app.btl_chr_pos[chr] != 0) {
                    this.g3d_col_set_chr(app, app.btl_chr_area[chr], app.btl_chr_col[chr, 0] * 0.5f, app.btl_chr_col[chr, 1] * 0.5f, app.btl_chr_col[chr, 2] * 0.5f, app.btl_chr_alpha_now[chr], 0);
                }
            }
            this.skl_target_set(app, app.selUse + app.btl_ply_max, this.skill_data_tbl[app.skillIdxSta][3]);
        }
        this.tag_area_draw_sub(app, 0);
    }

    /// <summary>
    /// Walks the first tag_set_idx_max slots of btl_tag_set_tbl and draws each slot that is not -1.
    /// </summary>
    private void tag_area_draw_sub(gameSystem.GameLib app, int mode) {
        for (int tag = 0; tag < app.tag_set_idx_max; ++tag) {
            if (app.btl_tag_set_tbl[tag] != -1) {
                this.tag_area_draw(app, app.btl_tag_set_tbl[tag], mode);
            }
        }
    }

    /// <summary>
    /// Restores base colors. Once btl_short_cut_num reaches KEY_DIR_2, only player characters are
    /// restored and enemies keep their current tint.
    /// </summary>
    private void btl_chr_icade_reset(gameSystem.GameLib app) {
        for (int chr = 0; chr < app.btl_chr_max; ++chr) {
            if (app.btl_short_cut_num < KEY_DIR_2 || chr < app.btl_ply_max) {
                this.g3d_col_set_chr(app, app.btl_chr_area[chr], app.btl_chr_col[chr, 0], app.btl_chr_col[chr, 1], app.btl_chr_col[chr, 2], app.btl_chr_alpha_now[chr], 0);
            }
        }
    }

    /// <summary>
    /// Drawing uses a zero offset, and screen_ofx and screen_ofy are restored at the end, so marker
    /// coordinates are computed in screen space.
    /// </summary>
    private void tag_area_draw(gameSystem.GameLib app, int idx, int mode) {
        this.set_draw_ofs(0.0f, 0.0f);
        // Because && binds tighter than ||, phase 6 also needs skill column 11 not equal to -2 and
        // column 3 not equal to 2, and phase 4 needs moji bit 2048. Phases 7, 2 and KEY_DIR_9
        // always pass.
        if (app.btl_pha == 7 || app.btl_pha == KEY_DIR_9 || app.btl_pha == 2 || app.btl_pha == 6 && this.skill_data_tbl[app.skillIdxSta][11] != -2 && this.skill_data_tbl[app.skillIdxSta][3] != 2 || app.btl_pha == 4 && (app.btl_moji_flg & 2048) != 0) {
            int x = this.pos_x_get(app, idx, app.btl_chr_down_x[idx]);
            int y = this.pos_y_get(app, idx, app.btl_chr_down_y[idx]) - this.screen_ofy;
            if (mode == 0) {
                // Only mode 0 records the marked character in Attack_Target and may raise moji bit
                // 512.
                app.Attack_Target = (sbyte)idx;
            }
            if (app.btl_pha == 7 || app.btl_pha == KEY_DIR_9 || app.btl_pha == 6 || app.btl_pha == 2) {
                if ((app.btl_moji_flg & 16785408) == 0 && app.btl_pha != KEY_DIR_9 && mode == 0) {
                    app.btl_moji_flg |= 512;
                    app.moji_time = 1;
                }
                // For players, the marker sits above the head by the scaled height plus
                // KEY_DIR_16. For enemies, the position is rebuilt from the foot point using the
                // emy_draw_rate_get percentage and the per-image offset table, the same base that
                // emy_hp_bar_draw uses.
                if (idx < app.btl_ply_max) {
                    y = y - (int)(app.btl_chr_height[idx] * app.btl_chr_scale[idx, 1]) - KEY_DIR_16;
                } else {
                    x = app.btl_chr_down_x[idx] - (app.btl_chr_width[idx] >> 1) * this.emy_draw_rate_get(app, idx) / 100 + this.shared_data.btl_scr_ofs_x + this.btl_mon_tap_aera_ofs_tbl[app.btl_chr_img_no[idx]][0];
                    y = app.btl_chr_down_y[idx] - app.btl_chr_height[idx] * this.emy_draw_rate_get(app, idx) / 100 + this.btl_mon_tap_aera_ofs_tbl[app.btl_chr_img_no[idx]][1] - this.screen_ofy;
                    int ofs_w = this.btl_mon_tap_aera_ofs_tbl[app.btl_chr_img_no[idx]][2];
                    y -= (int)(app.btl_chr_pos_ofsz[idx] * 90.0f);
                    if ((app.btl_chr_flg2[idx] & 4194304) != 0) {
                        y += this.btl_mon_tap_aera_ofs_tbl[app.btl_chr_img_no[idx]][4];
                    }
                    x += (app.btl_chr_width[idx] + ofs_w) / 2;
                    y = y - KEY_DIR_11;
                }
                // The marker's y is clamped so it never goes above 92.
                if (y < 92) {
                    y = 92;
                }
                int ofs_y = 0;
                if ((app.btl_chr_flg2[idx] & 32896) != 0) {
                    ofs_y -= 9;
                }
                // Adding curTim2 makes the marker's height follow that counter. Flags in mask
                // 32896 raise it 9 pixels higher.
                this.draw_ptn_sub(app, 241, x - 11, y + app.curTim2 - 4 + ofs_y, KEY_DIR_ANA_ALL, KEY_DIR_ANA_ALL, 0);
            }
            // With a rate of 1.0, the target is put back to its full base color after any dimming.
            float rate = 1.0f;
            this.g3d_col_set_chr(app, app.btl_chr_area[idx], app.btl_chr_col[idx, 0] * rate, app.btl_chr_col[idx, 1] * rate, app.btl_chr_col[idx, 2] * rate, app.btl_chr_alpha_now[idx], 0);
        }
        this.set_draw_ofs(this.screen_ofx, this.screen_ofy);
    }

    /// <summary>
    /// Draws an enemy's attribute icon, level-difference icon and HP gauge, and returns the gauge's
    /// x offset so the caller can place text after it. x is clamped at 0 first.
    /// </summary>
    private int stat_emy_hp_draw(gameSystem.GameLib app, int num, int num_max, int zoku, int x, int y, int idx) {
        int zoku_w = KEY_DIR_6;
        int rate_w = 100;
        int rate_h = 100;
        int gauge_ofs = KEY_DIR_10;
        if (x < 0) {
            x = 0;
        }
        // zoku selects icon pattern 75 + zoku - 1, so zoku 3 uses 77. zoku 0 draws no icon and
        // sets zoku_w to 0.
        if (zoku != 0) {
            this.draw_ptn_sub(app, 75 + (zoku - 1), x + 4, y + 2, KEY_DIR_11, KEY_DIR_11, 0);
        } else {
            zoku_w = 0;
        }
        // The level difference is btl_chr_lv minus monster_dat_tbl column 3. For example, 12 minus
        // 10 draws pattern 493. When there is neither an attribute icon nor a level difference,
        // the gauge moves to KEY_DIR_SC_UP.
        if (app.btl_chr_lv[idx] - app.monster_dat_tbl[idx - app.btl_ply_max][3] != 0) {
            this.draw_ptn_sub(app, 492 + (app.btl_chr_lv[idx] - app.monster_dat_tbl[idx - app.btl_ply_max][3] - 1), x + 4 - zoku_w, y + 2, KEY_DIR_31, KEY_DIR_31, 0);
        } else if (zoku_w == 0) {
            gauge_ofs = KEY_DIR_SC_UP;
        }
        this.stat_gauge_draw_sub(app, num, num_max, x + gauge_ofs, y + 3, 0, rate_w, rate_h);
        return gauge_ofs;
    }

    /// <summary>
    /// Places an enemy's HP bar above the sprite and draws the gauge, a flag-dependent label and
    /// the status icons.
    /// </summary>
    private void emy_hp_bar_draw(gameSystem.GameLib app, int idx) {
        int x = app.btl_chr_down_x[idx] - (app.btl_chr_width[idx] >> 1) * this.emy_draw_rate_get(app, idx) / 100 + this.shared_data.btl_scr_ofs_x + this.btl_mon_tap_aera_ofs_tbl[app.btl_chr_img_no[idx]][0];
        int y = app.btl_chr_down_y[idx] - app.btl_chr_height[idx] * this.emy_draw_rate_get(app, idx) / 100 + this.btl_mon_tap_aera_ofs_tbl[app.btl_chr_img_no[idx]][1] - this.screen_ofy;
        int ofs_w = this.btl_mon_tap_aera_ofs_tbl[app.btl_chr_img_no[idx]][2];
        int width;
        int gauge_ofs;
        float def_w = this.btl_mon_def_size_get(app, idx - app.btl_ply_max, 0) * -1.0f;
        float def_h = this.btl_mon_def_size_get(app, idx - app.btl_ply_max, 1);
        // def_w is the negated default width from btl_mon_def_size_get. When the x scale is below
        // it, position and width are adjusted by the scale difference. For example, with width
        // 100, ofs_w 0 and a difference of 0.2, width becomes 120.
        if (app.btl_chr_scale[idx, 0] >= def_w) {
            y -= (int)(app.btl_chr_pos_ofsz[idx] * 90.0f);
            width = app.btl_chr_width[idx] + ofs_w;
        } else {
            if ((app.btl_chr_flg2[idx] & 4194304) != 0) {
                y += this.btl_mon_tap_aera_ofs_tbl[app.btl_chr_img_no[idx]][4];
            }
            x -= (int)((app.btl_chr_scale[idx, 0] - def_w) * (float)app.btl_chr_width[idx]) / 2;
            y -= (int)((app.btl_chr_scale[idx, 1] - def_h) * (float)app.btl_chr_height[idx]) / 2 - (int)(app.btl_chr_pos_ofsz[idx] * 90.0f);
            width = app.btl_chr_width[idx] + ofs_w + (int)((app.btl_chr_scale[idx, 0] - def_w) * (float)(app.btl_chr_width[idx] + ofs_w));
        }
        // The bar is centered on the adjusted width, less KEY_DIR_MENU.
        x += width / 2 - KEY_DIR_MENU;
        if (y < 126) {
            y = 126;
        }
        // The top limit is 140 when bits of 32896 are set, and 126 otherwise.
        if ((app.btl_chr_flg2[idx] & 32896) != 0) {
            if (y < 140) {
                y = 140;
            }
        } else if (y < 126) {
            y = 126;
        }
        // With flag2 bit 2097152 or flg bit 131072 set, the gauge is drawn with 0 as its current
        // value. Otherwise it uses btl_chr_hp_write, not btl_chr_hp.
        if ((app.btl_chr_flg2[idx] & 2097152) != 0 || (app.btl_chr_flg[idx] & 131072) != 0) {
            gauge_ofs = this.stat_emy_hp_draw(app, 0, app.btl_chr_hp_max[idx], app.btl_mst_zoku[idx - app.btl_ply_max], x, y, idx);
        } else {
            gauge_ofs = this.stat_emy_hp_draw(app, app.btl_chr_hp_write[idx], app.btl_chr_hp_max[idx], app.btl_mst_zoku[idx - app.btl_ply_max], x, y, idx);
        }
        this.__setColor(app, 16776960);
        this.setHutiColor(app, 0);
        this.setFont(0, 14);
        // When KEY_DIR_18 bits are set, text no1306 shows for bit 128 and no1307 for bit 32768.
        // Otherwise no1308 shows for either bit. Text x is placed from gauge_ofs, so it lines up
        // with the gauge.
        if ((app.btl_chr_flg2[idx] & KEY_DIR_18) != 0) {
            if ((app.btl_chr_flg2[idx] & 128) != 0) {
                this.drawString_sub(app, GTEXT.TEXT.no1306, x + gauge_ofs + KEY_DIR_25 - this.screen_ofx, y - 9 - this.screen_ofy, 5);
            } else if ((app.btl_chr_flg2[idx] & 32768) != 0) {
                this.drawString_sub(app, GTEXT.TEXT.no1307, x + gauge_ofs + KEY_DIR_25 - this.screen_ofx, y - 9 - this.screen_ofy, 5);
            }
        } else if ((app.btl_chr_flg2[idx] & 32896) != 0) {
            this.drawString_sub(app, GTEXT.TEXT.no1308, x + gauge_ofs + KEY_DIR_25 - this.screen_ofx, y - 9 - this.screen_ofy, 5);
        }
        this.setFont(0, KEY_DIR_6);
        this.btl_stat_ptn_draw(app, idx, x + KEY_DIR_MENU, y + KEY_DIR_3, app.btl_chr_stat[idx]);
    }

    private void cha_btl_trans_obj_reset(gameSystem.GameLib app, int chr) {
    }

    /// <summary>
    /// Returns 1 when flag2 bits 2304 are set, when konran_bousou_flg is on, or when
    /// soubi_kouka_chk with KEY_DIR_8 is non-zero; otherwise it returns 0.
    /// </summary>
    private int berserker_chk(gameSystem.GameLib app, int idx) {
        int result = 0;
        if ((app.btl_chr_flg2[idx] & 2304) != 0 || app.konran_bousou_flg || this.soubi_kouka_chk(app, idx, KEY_DIR_8) != 0) {
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Always returns 0, whatever idx is passed.
    /// </summary>
    private int supporter_chk(gameSystem.GameLib app, int idx) {
        return 0;
    }

    /// <summary>
    /// The wait is cast to a byte, so only values 0 to 255 are kept. For example, 300 becomes 44.
    /// </summary>
    private void ran_critical_flash_req(gameSystem.GameLib app, int wait) {
        app.ran_critical_flash_wait = (byte)wait;
    }

    /// <summary>
    /// Counts the wait down once per call. On reaching 0 it sets SYS_KEY_BUTTON_OFF and starts a
    /// vibration of 3, exactly once. A request of 1 fires on the next call, and 0 does nothing.
    /// </summary>
    private void ran_critical_flash_chk(gameSystem.GameLib app) {
        if (app.ran_critical_flash_wait != 0) {
            --app.ran_critical_flash_wait;
            if (app.ran_critical_flash_wait == 0) {
                app.other_flg |= SYS_KEY_BUTTON_OFF;
                this.vib_time_set(app, 3);
            }
        }
    }
}
