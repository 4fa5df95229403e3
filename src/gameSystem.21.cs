/*
 * Draws framed windows and icon buttons, registers their tap areas, maps screen-key bitmasks to
 * table positions, scrolls lists from an analog bar, loads status portraits after a delay and
 * turns map taps into movement keys. Tap movement runs in a set order: touch_pos_chg_key snaps the
 * touch to a map cell, classifies it and stores a target through ply_next_pos_set.
 * ply_next_pos_key_get then turns that target into direction bits that replace the frame's key
 * input in mjoy. State is shared in the app.ply_next_* fields and the touch arrays, where -1 means
 * no value. When sys_save[KEY_DIR_14] is 1, these methods pass the work to their simpler "2"
 * variants.
 */
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

public partial class gameSystem {

    
    /// <summary>
    /// Slot 0 holds the start of a flick. Tap movement is only accepted while this is -1.
    /// </summary>
    private int[] flick_start_x;
    /// <summary>
    /// Current touch point in screen coordinates, with -1 meaning no touch. Only slot 0 is read
    /// here.
    /// </summary>
    private int[] touch_pos_x;
    private int[] touch_pos_y;
    /// <summary>
    /// Last touch point, copied back into touch_pos when a flick ends with no live touch. It is
    /// cleared to -1 when no route is found or on a -3 reset.
    /// </summary>
    private int[] last_touch_pos_x;
    private int[] last_touch_pos_y;

    /// <summary>
    /// Draws a drop shadow as two 3-pixel strips: one down the right edge starting 3 below the top,
    /// and one along the bottom starting 3 in from the left. alpha is a percentage of
    /// KEY_DIR_ANA_ALL, so alpha 50 halves it.
    /// </summary>
    private void draw_win_fill_kage(gameSystem.GameLib app, int x, int y, int wh, int ht, int mode, int alpha = 100) {
        drawPoly_alpha(x + wh, y + 3, 3, ht, 0, KEY_DIR_ANA_ALL * alpha / 100);
        drawPoly_alpha(x + 3, y + ht, wh - 3, 3, 0, KEY_DIR_ANA_ALL * alpha / 100);
    }

    /// <summary>
    /// Draws the shadow as a single pattern offset by 6,6. Pattern 379 is used for mode
    /// USER_KEY_BUTTON_MAX and 378 for every other mode.
    /// </summary>
    private void draw_win_kage2(gameSystem.GameLib app, int x, int y, int wh, int ht, int mode, int alpha = 100) {
        if (mode == USER_KEY_BUTTON_MAX) {
            draw_ptn_sub2(app, 379, x + 6, y + 6, 100, 100, 0, 100, alpha, 0, 0, 0, 0, 0, 0);
            return;
        }
        draw_ptn_sub2(app, 378, x + 6, y + 6, 100, 100, 0, 100, alpha, 0, 0, 0, 0, 0, 0);
    }

    /// <summary>
    /// Returns the press offset so a caller can shift content drawn on top of the window by the
    /// same amount.
    /// </summary>
    private int draw_win_cur_area(gameSystem.GameLib app, int x, int y, int wh, int ht, int mode, int key_req) {
        int press_ofs = 0;
        draw_win_kage(app, x, y, wh, ht, mode, 100);
        // The key must be held (joy bit set) but not newly triggered this frame (joyTrg bit
        // clear). So the first frame of a press still draws unpressed, and later frames shift the
        // window 3 pixels down and right. key_req 5 tests mask 1L<<5 = 32.
        if (key_req != 0 && (app.joyTrg & 1L << key_req) == 0L && (app.joy & 1L << key_req) != 0L) {
            press_ofs = 3;
        }
        window_draw(app, x + press_ofs, y + press_ofs, wh, ht, mode, 100, 100, 100);
        if (key_req != 0) {
            // The tap area is registered at the unshifted rectangle, so it does not move while
            // pressed. The correction flag is off during registration and is then set to 1, not to
            // its earlier value.
            app.sys_key_req_hosei_flg = 0;
            sys_key_req(key_req, x, y, wh, ht, 1, 2);
            app.sys_key_req_hosei_flg = 1;
        }
        return press_ofs;
    }

    /// <summary>
    /// Same as the next overload with alpha fixed at 100.
    /// </summary>
    private int draw_win_cur_area(gameSystem.GameLib app, int x, int y, int wh, int ht, int mode, int col, int rgb_alpha, int key_req) {
        return draw_win_cur_area(app, x, y, wh, ht, mode, col, rgb_alpha, 100, key_req);
    }

    private int draw_win_cur_area(gameSystem.GameLib app, int x, int y, int wh, int ht, int mode, int col, int rgb_alpha, int alpha, int key_req) {
        int press_ofs = 0;
        // Modes USER_KEY_BUTTON_MAX and 128 use the pattern shadow, and all other modes use
        // draw_win_kage. Both receive the caller's alpha, as does the window itself.
        if (mode == USER_KEY_BUTTON_MAX || mode == 128) {
            draw_win_kage2(app, x, y, wh, ht, mode, alpha);
        } else {
            draw_win_kage(app, x, y, wh, ht, mode, alpha);
        }
        if (key_req != 0 && (app.joyTrg & 1L << key_req) == 0L && (app.joy & 1L << key_req) != 0L) {
            press_ofs = 3;
        }
        window_draw(app, x + press_ofs, y + press_ofs, wh, ht, mode, col, rgb_alpha, alpha);
        if (key_req != 0) {
            app.sys_key_req_hosei_flg = 0;
            sys_key_req(key_req, x, y, wh, ht, 1, 2);
            app.sys_key_req_hosei_flg = 1;
        }
        return press_ofs;
    }

    /// <summary>
    /// Like the plain overload, but the registered tap area is moved and grown by the key_ofs
    /// values. For example, wh 100 with key_ofsw 20 gives a 120-wide area. The shadow is always
    /// drawn at alpha 100.
    /// </summary>
    private int draw_win_cur_area(gameSystem.GameLib app, int x, int y, int wh, int ht, int mode, int col, int rgb_alpha, int key_req, int key_ofsx, int key_ofsy, int key_ofsw, int key_ofsh) {
        int press_ofs = 0;
        draw_win_kage(app, x, y, wh, ht, mode, 100);
        if (key_req != 0 && (app.joyTrg & 1L << key_req) == 0L && (app.joy & 1L << key_req) != 0L) {
            press_ofs = 3;
        }
        window_draw(app, x + press_ofs, y + press_ofs, wh, ht, mode, col, rgb_alpha, 100);
        if (key_req != 0) {
            app.sys_key_req_hosei_flg = 0;
            sys_key_req(key_req, x + key_ofsx, y + key_ofsy, wh + key_ofsw, ht + key_ofsh, 1, 2);
            app.sys_key_req_hosei_flg = 1;
        }
        return press_ofs;
    }

    /// <summary>
    /// Returns the index of the first sc_key_tbl entry that shares any bit with key, so the lowest
    /// index wins when several bits are set. Returns -1 when nothing matches, including when key is
    /// 0.
    /// </summary>
    private int get_sc_key_idx(long key) {
        int i;
        int idx = -1;
        for (i = 0; i < sc_key_tbl.Length; i++) {
            if ((key & sc_key_tbl[i]) != 0L) {
                idx = i;
                break;
            }
        }
        return idx;
    }

    /// <summary>
    /// Key ids are offset by 14, so id 14 maps to table index 0. ORs keyCnt consecutive entries:
    /// keySta 16 with keyCnt 3 combines entries 2, 3 and 4. keySta - 14 + keyCnt must not exceed
    /// the table length.
    /// </summary>
    private long tap_key_get(int keySta, int keyCnt) {
        keySta -= 14;
        long key = 0L;
        for (int i = keySta; i < keySta + keyCnt; i++) {
            key |= sc_key_tbl[i];
        }
        return key;
    }

    /// <summary>
    /// Limits trg to the range and returns a position relative to its first entry: keySta 16 with
    /// entry 3 triggered gives 3 - 2 = 1. With nothing triggered the result is -1 - (keySta - 14),
    /// for example -3. Any negative value means no key.
    /// </summary>
    private int get_tap_key_idx(long trg, int keySta, int keyCnt) {
        return get_sc_key_idx(trg & tap_key_get(keySta, keyCnt)) - (keySta - 14);
    }

    /// <summary>
    /// image_file_size holds two values per image, side by side. size_flg 1 picks the second and
    /// any other value picks the first, so idx 3 with flag 1 reads element 7.
    /// </summary>
    private int get_sys_image_size(int idx, int size_flg) {
        int size_ofs = 0;
        if (size_flg == 1) {
            size_ofs = 1;
        }
        return image_file_size[idx * 2 + size_ofs];
    }

    /// <summary>
    /// Registers four PNG pattern sets from "set1". Each goes into its own slot with its own
    /// pattern table, and the numeric arguments are passed through as written.
    /// </summary>
    private void menu_bup_img_set(gameSystem.GameLib app) {
        image_ptn_set_name_png(app, "set1", KEY_DIR_21, st_bup00_ptn, 572, 11, KEY_ALL_WORK_IDX);
        image_ptn_set_name_png(app, "set1", KEY_DIR_22, st_bup01_ptn, 600, KEY_DIR_SC_UP, KEY_ALL_WORK_IDX);
        image_ptn_set_name_png(app, "set1", KEY_DIR_MENU, st_bup02_ptn, 628, KEY_DIR_SC_DN, KEY_ALL_WORK_IDX);
        image_ptn_set_name_png(app, "set1", KEY_DIR_ASTER, st_bup03_ptn, 656, 14, KEY_ALL_WORK_IDX);
    }

    private void draw_menu_icon_button(gameSystem.GameLib app, int ptn, int x, int y, int scale, int key_req, int alpha, int rgb_alpha, int menu_idx, int key_x, int key_y, int key_wh, int key_ht) {
        // Cleared first so that an icon with no tap request draws exactly at x,y. When a request
        // exists, whatever get_tap_icon_scale leaves here shifts the icon along with its returned
        // scale.
        app.zoom_ofs[0] = app.zoom_ofs[1] = 0;
        if (key_req != 0) {
            int tap_wh = key_wh;
            int tap_ht = key_ht;
            // The tap area uses its own key_* rectangle, independent of where the icon is drawn.
            sys_key_req(key_req, key_x, key_y, tap_wh, tap_ht, 1, 2);
            scale = get_tap_icon_scale(app, ptn, scale, key_req);
        }
        draw_ptn_sub2(app, ptn, x + app.zoom_ofs[0], y + app.zoom_ofs[1], scale, scale, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
    }

    /// <summary>
    /// Reads the analog gauge for ana_key_idx (y when mode is 0, x otherwise) and converts it into
    /// an offset from start, net of the screen offset, clamped to 0..dist. Gauge y 250, start 100
    /// and screen_ofy 20 give 130; with dist 120 that clamps to 120.
    /// </summary>
    private int get_analog_item_bar_cur_pos(gameSystem.GameLib app, int start, int dist, int mode, int ana_key_idx) {
        int pos;
        if (mode == 0) {
            pos = this.shared_data.analog_gage_y_w[ana_key_idx] - start - this.screen_ofy;
        } else {
            pos = this.shared_data.analog_gage_x_w[ana_key_idx] - start - this.screen_ofx;
        }
        if (pos < 0) {
            pos = 0;
        } else if (pos > dist) {
            pos = dist;
        }
        return pos;
    }

    private void draw_item_bar_analog(gameSystem.GameLib app, int x, int y, int all_ht, int base_ht, int disp_ht, int now_pos) {
        // Track drawing uses caps 169 and 171 with piece 170 stretched between them. The fill and
        // knob are drawn only when the content (base_ht) is taller than the view (disp_ht).
        int bar_ht = all_ht - 8;
        draw_ptn(app, 169, x, y);
        draw_ptn(app, 171, x, y + all_ht - 1 - 6);
        draw_ptn_sub(app, 170, x, y + 6, 100, (all_ht - KEY_DIR_SC_UP) * 100 / 6, 0);
        if (base_ht > disp_ht) {
            // Scales now_pos / (base_ht - disp_ht) onto bar_ht using 65535 as a fixed-point unit.
            // For now_pos 50, base 300, disp 200 and all_ht 108 (bar_ht 100): 50*65535/100 =
            // 32767, times 100 = 3276700, divided by 65535 = 49.
            int bar_pos = now_pos * 65535 / (base_ht - disp_ht);
            bar_pos *= bar_ht;
            bar_pos /= 65535;
            draw_ptn(app, 288, x + 3, y + 3);
            // The first 8 pixels are covered by the start piece, so the stretched fill covers only
            // bar_pos - 8. Its percentage is computed against a base of 4.
            if (bar_pos > 8) {
                draw_ptn_sub(app, 289, x + 3, y + 3 + 8, 100, (bar_pos - 8) * 100 / 4, 0);
            }
            draw_ptn(app, KEY_DIR_16, x - KEY_DIR_16, y + bar_pos - KEY_DIR_20);
            // One tap area covers the whole track widened to the knob's left edge, so a drag
            // anywhere along it is caught.
            sys_key_req(KEY_DIR_ANA_ALL3, x - KEY_DIR_16, y - KEY_DIR_20, 60, bar_ht + 68, 1, 2);
            return;
        }
        // Content fits the view, so the fill spans the full track and is closed with end piece
        // 290.
        draw_ptn(app, 288, x + 3, y + 3);
        draw_ptn_sub(app, 289, x + 3, y + 3 + 8, 100, (all_ht - 6 - KEY_DIR_2) * 100 / 4, 0);
        draw_ptn(app, 290, x + 3, y + (all_ht - 6 - 8));
    }

    /// <summary>
    /// Converts the analog bar position into the first visible list index, snapped to whole rows of
    /// retu items. dist, retu and next_dist must be nonzero because each is a divisor.
    /// </summary>
    private void analog_item_start_idx_move(gameSystem.GameLib app, int ana_key_idx, int start, int dist, int next_dist, int mode, int list_max, int disp_max, int retu, ref int idx_start) {
        int scroll_max;
        int pos = get_analog_item_bar_cur_pos(app, start, dist, mode, ana_key_idx);
        // Normalises the position to 0..65535 so that bars of any length map the same way.
        pos = pos * 65535 / dist;
        // Scrollable amount is the list length minus the view less one row. For list_max 50,
        // disp_max 12 and retu 2 this gives 40.
        scroll_max = list_max - (disp_max - retu);
        if (scroll_max < 0) {
            scroll_max = 0;
        }
        // With the values above, next_dist 40, dist 200 and the bar at 100 (32767): 40/2*40 = 800,
        // 800*32767/65535 = 399. idx_start is then 399/40*2 = 18.
        pos = scroll_max / retu * next_dist * pos / 65535;
        idx_start = pos / next_dist * retu;
        if (idx_start + disp_max > list_max) {
            // At the bottom the start would overrun: a full bar gives 40, and 40 + 12 > 50. The
            // list is rounded up to whole rows and one view is taken off: (50+1)/2*2 - 12 = 38.
            // The result is clamped to 0 when the list is shorter than the view.
            idx_start = (list_max + (retu - 1)) / retu * retu - disp_max;
            if (idx_start < 0) {
                idx_start = 0;
            }
        }
    }

    /// <summary>
    /// 9999 leaves that coordinate unchanged. Other values are cut to short and written to slot 0
    /// only.
    /// </summary>
    private void key_pos_chg(int ofx, int ofy) {
        if (ofx != 9999) {
            shared_data.key_disp_ofs[0].ofsX = (short) ofx;
        }
        if (ofy != 9999) {
            shared_data.key_disp_ofs[0].ofsY = (short) ofy;
        }
    }

    /// <summary>
    /// Stores x and y as low byte then high byte in sys_save[200..203] and saves the block. Bits
    /// above 16 are dropped; x = 300 is stored as 44 then 1.
    /// </summary>
    private void key_pos_save(gameSystem.GameLib app, int x, int y) {
        app.sys_save[200] = (sbyte)(x & 255);
        app.sys_save[201] = (sbyte)(x >> 8 & 255);
        app.sys_save[202] = (sbyte)(y & 255);
        app.sys_save[203] = (sbyte)(y >> 8 & 255);
        data_idx_save(app, app.sys_save, 0, 0, 452);
    }

    /// <summary>
    /// muki 0 and 3 test whether pos lies at or before 60 short of the screen's x or y origin. muki
    /// 2 and 1 test whether it is at or past the far edge. On a match the result is half of the
    /// display size minus 240 on that axis, for example (480-240)/2 = 120. Otherwise, and for any
    /// other muki, it returns 0.
    /// </summary>
    private short view_in_hosei_get(gameSystem.GameLib app, short pos, sbyte muki) {
        short limit;
        short hosei = 0;
        switch (muki) {
            case 0: {
                limit = (short) (app.scr_x - 60);
                if (pos <= limit) {
                    hosei = (short) ((app.scr_put_dot_size_x - 240) / 2);
                    break;
                }
                break;
            }
            case 2: {
                limit = (short) (app.scr_x + app.scr_put_dot_size_x);
                if (pos >= limit) {
                    hosei = (short) ((app.scr_put_dot_size_x - 240) / 2);
                    break;
                }
                break;
            }
            case 3: {
                limit = (short) (app.scr_y - 60);
                if (pos <= limit) {
                    hosei = (short) ((app.scr_put_dot_size_y - 240) / 2);
                    break;
                }
                break;
            }
            case 1: {
                limit = (short) (app.scr_y + app.scr_put_dot_size_y);
                if (pos >= limit) {
                    hosei = (short) ((app.scr_put_dot_size_y - 240) / 2);
                    break;
                }
                break;
            }
        }
        return hosei;
    }

    private void menu_stat_img_set(gameSystem.GameLib app, int chr) {
        // Slot 4 is freed and bup_read_idx reset here, so no portrait is considered loaded until
        // menu_stat_img_load finishes.
        image_delete(app, 4);
        app.bup_read_idx = -1;
        // Packs chr into the low bits and, through 160, a countdown into bits 4 and up, which
        // menu_stat_img_load steps down.
        menu_stat_img_set_flg = (sbyte) (chr | 160);
    }

    private void menu_stat_img_load(gameSystem.GameLib app) {
        // Runs only once menu_act_time is 0. Each call lowers the countdown by one and repacks it
        // with chr, so the load happens a few calls after menu_stat_img_set.
        if (menu_stat_img_set_flg != 0 && app.menu_act_time == 0) {
            int wait = menu_stat_img_set_flg >> 4 & KEY_DIR_1;
            int chr = menu_stat_img_set_flg & KEY_DIR_1;
            wait--;
            if (wait == 0) {
                // When menu_fbx_load_flg is set, the battle model for chr's formation index is
                // loaded instead of a portrait, and the flag is consumed.
                if (app.menu_fbx_load_flg) {
                    btl_chr_fbx_road_idx(app, btl_tairetu_idx_get(app, chr), 0);
                    app.menu_fbx_load_flg = false;
                } else {
                    app.bup_read_img_idx = 0;
                    // Characters 0 to 3 load their portrait into slot 4 and record it in
                    // bup_read_idx. Any other chr loads nothing, but the request is still cleared
                    // below.
                    if (chr == 0) {
                        image_ptn_set_name_png(app, "set1", 4, bup00_ptn, 775, 0, KEY_ALL_WORK_IDX);
                        app.bup_read_idx = 0;
                    } else if (chr == 1) {
                        image_ptn_set_name_png(app, "set1", 4, bup01_ptn, 829, 1, KEY_ALL_WORK_IDX);
                        app.bup_read_idx = 1;
                    } else if (chr == 2) {
                        image_ptn_set_name_png(app, "set1", 4, bup02_ptn, 883, 2, KEY_ALL_WORK_IDX);
                        app.bup_read_idx = 2;
                    } else if (chr == 3) {
                        image_ptn_set_name_png(app, "set1", 4, bup03_ptn, 937, 3, KEY_ALL_WORK_IDX);
                        app.bup_read_idx = 3;
                    }
                }
                menu_stat_img_set_flg = 0;
                return;
            }
            menu_stat_img_set_flg = (sbyte) ((wait & KEY_DIR_1) << 4 | chr & KEY_DIR_1);
        }
    }

    /// <summary>
    /// Scans the six party slots scr_hensu[430..435] and returns the first slot holding chr, or -1.
    /// </summary>
    private int get_party_idx(gameSystem.GameLib app, int chr) {
        int i;
        int idx = -1;
        for (i = 0; i < 6; i++) {
            if (app.scr_hensu[430 + i] == chr) {
                idx = i;
                break;
            }
        }
        return idx;
    }

    private void ply_next_pos_set(gameSystem.GameLib app, int x, int y, int talk_id) {
        if (app.sys_save[KEY_DIR_14] == 1) {
            ply_next_pos_set2(app, x, y, talk_id);
            return;
        }
        // talk_id -3 is a full reset. It clears every target field, the last touch and route
        // control, and stores no new target.
        if (talk_id == -3) {
            app.ply_next_pos_x = -1;
            app.ply_next_pos_y = -1;
            app.ply_next_pos_start_x = -1;
            app.ply_next_pos_start_y = -1;
            app.ply_next_pos_old_x = -1;
            app.ply_next_pos_old_y = -1;
            app.ply_next_key_dir = -1;
            app.ply_next_pos_disp_x = -1;
            app.ply_next_pos_disp_y = -1;
            app.ply_next_hosei_x = -1;
            app.ply_next_hosei_y = -1;
            last_touch_pos_x[0] = last_touch_pos_y[0] = -1;
            GSYS.route_ctrl_init(0);
            return;
        }
        // A new target with none pending records an alignment point by rounding the player
        // position through (pos + KEY_DIR_1) / KEY_DIR_16 * KEY_DIR_16. ply_next_pos_key_get walks
        // to that point before heading for the target.
        if (app.ply_next_pos_x == -1) {
            app.ply_next_hosei_x = (short) ((((int) app.gchr_x[app.plyIdx] + KEY_DIR_1) / KEY_DIR_16 * KEY_DIR_16));
            app.ply_next_hosei_y = (short) ((((int) app.gchr_y[app.plyIdx] + KEY_DIR_1) / KEY_DIR_16 * KEY_DIR_16));
            app.ply_next_pos_start_x = (short) (x - ((((int) app.gchr_x[app.plyIdx] + KEY_DIR_1) / KEY_DIR_16) * KEY_DIR_16));
            app.ply_next_pos_start_y = (short) (y - ((((int) app.gchr_y[app.plyIdx] + KEY_DIR_1) / KEY_DIR_16) * KEY_DIR_16));
            int dist_x = (int) app.ply_next_pos_start_x;
            int dist_y = (int) app.ply_next_pos_start_y;
            if (dist_x < 0) {
                dist_x *= -1;
            }
            if (dist_y < 0) {
                dist_y *= -1;
            }
            // The preferred axis is x (0) when the target is farther away horizontally than
            // vertically; a tie chooses y (1). The stuck counter restarts with each new target.
            if (dist_x > dist_y) {
                app.ply_next_key_dir = 0;
            } else {
                app.ply_next_key_dir = 1;
            }
            app.ply_next_key_dir_cnt = 0;
        }
        // Setting the same target again asks route control for the next waypoint and uses it when
        // valid. talk_id becomes -2 so the shown marker and talk id stay as they were.
        if (app.ply_next_pos_x == (short) x && app.ply_next_pos_y == (short) y) {
            if (app.ply_next_pos_disp_x != -1) {
                Point2D next_pos = default(Point2D);
                next_pos = GSYS.next_map_posi_ctrl((int) app.gchr_x[app.plyIdx], (int) app.gchr_y[app.plyIdx]);
                if (next_pos.x != -1) {
                    x = next_pos.x;
                    y = next_pos.y;
                }
            }
            talk_id = -2;
        }
        app.ply_next_pos_x = (short) x;
        app.ply_next_pos_y = (short) y;
        // A -2 call moves only the walking target, keeping the displayed destination and talk id
        // of the original tap.
        if (talk_id != -2) {
            app.ply_next_pos_disp_x = (short) x;
            app.ply_next_pos_disp_y = (short) y;
            app.ply_next_talk_id = (short) talk_id;
        }
    }

    private void ply_next_pos_init(gameSystem.GameLib app) {
        if (app.sys_save[KEY_DIR_14] == 1) {
            ply_next_pos_init2(app);
            return;
        }
        // Route progress (route_move and the before position) is cleared only when
        // sys_save[KEY_DIR_16] is 0. Every other target field is always reset, along with route
        // control.
        if (app.sys_save[KEY_DIR_16] == 0) {
            route_move = 0;
            app.ply_next_pos_before_x = app.ply_next_pos_before_y = -1;
        }
        app.ply_next_pos_x = -1;
        app.ply_next_pos_y = -1;
        app.ply_next_pos_start_x = -1;
        app.ply_next_pos_start_y = -1;
        app.ply_next_key_dir = -1;
        app.ply_next_pos_old_x = -1;
        app.ply_next_pos_old_y = -1;
        app.ply_next_pos_disp_x = -1;
        app.ply_next_pos_disp_y = -1;
        app.ply_next_talk_id = -1;
        app.ply_next_pos_key = 0L;
        app.ply_next_hosei_x = app.ply_next_hosei_y = -1;
        GSYS.route_ctrl_init(0);
    }

    /// <summary>
    /// Produces one direction from the stored target. Bit 128 means the target is at least spd
    /// smaller on x, USER_KEY_BUTTON_MAX at least spd larger; bits 1 and 8 do the same on y.
    /// </summary>
    private int ply_next_pos_key_get(gameSystem.GameLib app) {
        if (app.sys_save[KEY_DIR_14] == 1) {
            return ply_next_pos_key_get2(app);
        }
        int key = 0;
        int spd;
        int abs_x = 0;
        int abs_y = 0;
        spd = (int) app.gchr_spd[app.plyIdx];
        // The alignment point comes first, x before y, one axis per call. It is cleared only when
        // reached exactly; a gap under spd gives no key and falls through to the main target.
        if (app.ply_next_hosei_x != -1 && app.ply_next_hosei_y != -1) {
            int dx = (int) app.ply_next_hosei_x - (int) app.gchr_x[app.plyIdx];
            int dy = (int) app.ply_next_hosei_y - (int) app.gchr_y[app.plyIdx];
            abs_x = dx;
            if (abs_x < 0) {
                abs_x *= -1;
            }
            abs_y = dy;
            if (abs_y < 0) {
                abs_y *= -1;
            }
            if (abs_x != 0) {
                if (dx <= -spd) {
                    key |= 128;
                } else if (dx >= spd) {
                    key |= USER_KEY_BUTTON_MAX;
                }
            } else if (abs_y != 0) {
                if (dy <= -spd) {
                    key |= 1;
                } else if (dy >= spd) {
                    key |= 8;
                }
            } else {
                app.ply_next_hosei_x = app.ply_next_hosei_y = -1;
            }
        }
        if (key != 0) {
            return key;
        }
        if (app.ply_next_pos_x != -1 && app.ply_next_pos_y != -1) {
            spd = (int) app.gchr_spd[app.plyIdx];
            int dx = (int) app.ply_next_pos_x - (int) app.gchr_x[app.plyIdx];
            int dy = (int) app.ply_next_pos_y - (int) app.gchr_y[app.plyIdx];
            // Not at the target and not moved since the last call counts as blocked. The preferred
            // axis flips so the other direction is tried, and 5 blocked calls in a row abandon the
            // target.
            if ((dx != 0 || dy != 0) && app.ply_next_pos_old_x == app.gchr_x[app.plyIdx] && app.ply_next_pos_old_y == app.gchr_y[app.plyIdx]) {
                app.ply_next_key_dir = (short) (app.ply_next_key_dir + 1 & 1);
                app.ply_next_key_dir_cnt++;
                if (app.ply_next_key_dir_cnt >= 5) {
                    key = 0;
                    ply_next_pos_init(app);
                    return key;
                }
            } else {
                app.ply_next_key_dir_cnt = 0;
            }
            app.ply_next_pos_old_x = app.gchr_x[app.plyIdx];
            app.ply_next_pos_old_y = app.gchr_y[app.plyIdx];
            abs_x = dx;
            if (abs_x < 0) {
                abs_x *= -1;
            }
            abs_y = dy;
            if (abs_y < 0) {
                abs_y *= -1;
            }
            int key_x = 0;
            int key_y = 0;
            // Negative target coordinates produce no key on that axis.
            if (abs_x != 0 && (int) app.ply_next_pos_x >= 0) {
                if (dx <= -spd) {
                    key_x |= 128;
                } else if (dx >= spd) {
                    key_x |= USER_KEY_BUTTON_MAX;
                }
            }
            if (abs_y != 0 && (int) app.ply_next_pos_y >= 0) {
                if (dy <= -spd) {
                    key_y |= 1;
                } else if (dy >= spd) {
                    key_y |= 8;
                }
            }
            // Both axes within spd count as arrival, so the target is cleared and 0 is returned
            // through the checks below.
            if (key_x == 0 && key_y == 0) {
                ply_next_pos_init(app);
            }
            // The preferred axis wins when it has a key; otherwise whichever axis still has one is
            // used.
            if (app.ply_next_key_dir == 0 && key_x != 0) {
                return key_x;
            }
            if (app.ply_next_key_dir == 1 && key_y != 0) {
                return key_y;
            }
            if (key_x != 0) {
                return key_x;
            }
            if (key_y != 0) {
                return key_y;
            }
        }
        return key;
    }

    private void touch_pos_chg_key(gameSystem.GameLib app, ref int mjoy, int spd) {
        int hit_atr;
        int talk_id = -1;
        int tx = -1;
        int ty = -1;
        if (app.sys_save[KEY_DIR_14] == 1) {
            touch_pos_chg_key2(app, ref mjoy, spd);
            return;
        }
        Point2D ctrl_pos = default(Point2D);
        // While the player stands exactly on a KEY_DIR_16 cell, that cell is recorded as route
        // control's previous position.
        if (((int) app.gchr_x[app.plyIdx] % KEY_DIR_16 == 0) && ((int) app.gchr_y[app.plyIdx] % KEY_DIR_16 == 0)) {
            GSYS.next_map_posi_set_old((int) app.gchr_x[app.plyIdx] / KEY_DIR_16, (int) app.gchr_y[app.plyIdx] / KEY_DIR_16);
        }
        app.ply_next_pos_key = 0L;
        // When a flick ends with no live touch, the last touch is replayed so the tap still
        // counts.
        if (flick_end_flg != 0 && touch_pos_x[0] == -1 && last_touch_pos_x[0] != -1) {
            touch_pos_x[0] = last_touch_pos_x[0];
            touch_pos_y[0] = last_touch_pos_y[0];
        }
        // Runs for a tap with no flick, or for a target held from a zoomed tap once zoom is back
        // to 1. A fresh tap discards any held zoom target.
        if (layer_zoom[1] == 1f && zoom_tx != -1 || touch_pos_x[0] != -1 && flick_start_x[0] == -1) {
            if (touch_pos_x[0] != -1 && flick_start_x[0] == -1) {
                zoom_tx = (zoom_ty = -1);
            }
            // A held zoom target is used only once layer 1 zoom is 1, and clearing both waits lets
            // the route start at once.
            if (zoom_tx != -1) {
                if (layer_zoom[1] == 1f) {
                    tx = zoom_tx;
                    ty = zoom_ty;
                    zoom_tx = (zoom_ty = -1);
                    app.ply_next_pos_set_wait = 0;
                    GSYS.route_key_wait = 0;
                }
            } else {
                // Reverses the zoom around screen point 480,320, adds the scroll and snaps down to
                // a 60-pixel cell. Touch x 600 at zoom 2 gives 120/2 + 480 = 540; with scr_x 1000
                // that is 1540/60*60 = 1500. A zoomed target is held until zoom returns to 1.
                float dx = (float) (touch_pos_x[0] - 480);
                float dy = (float) (touch_pos_y[0] - 320);
                float zx = dx / layer_zoom[1] + 480f;
                dy = dy / layer_zoom[1] + 320f;
                tx = ((int) zx + app.scr_x) / 60 * 60;
                ty = ((int) dy + app.scr_y) / 60 * 60;
                if (layer_zoom[1] != 1f) {
                    zoom_tx = tx;
                    zoom_ty = ty;
                }
            }
            // Classifies the tapped cell as a character box, a character, or a warp (1000 plus its
            // index) on a walkable cell. A blocked cell with nothing there gives -1. When
            // scr_flg[KEY_DIR_23] is set, only a blocked cell is flagged, as 9999.
            hit_atr = map_hit_get(app, app.plyIdx, tx / 60, ty / 60, 0);
            if (app.scr_flg[KEY_DIR_23] == 0) {
                talk_id = chr_box_hit_chk(app, app.plyIdx, (short) (tx / 60 * 60), (short) (ty / 60 * 60));
                if (talk_id == -1) {
                    talk_id = chr_hit_chk(app, app.plyIdx, (short) (tx / 60 * 60), (short) (ty / 60 * 60), 0);
                    if (talk_id < 0) {
                        if (hit_atr >= app.atrWlk[1]) {
                            talk_id = -1;
                        } else {
                            int worp_idx = gctrl_worp_idx_search(app, app.plyIdx, (short) (tx / 60 * 60), (short) (ty / 60 * 60));
                            if (worp_idx >= 0) {
                                talk_id = 1000 + worp_idx;
                            }
                        }
                    } else if (((int) app.scr_hensu[460] <= 0) && talk_id == 1) {
                        if (hit_atr >= app.atrWlk[1]) {
                            talk_id = -1;
                        } else {
                            talk_id = -1;
                        }
                    }
                }
            } else if (hit_atr >= app.atrWlk[1]) {
                talk_id = 9999;
            }
            GSYS.next_map_old_set((int) app.gchr_x[app.plyIdx], (int) app.gchr_y[app.plyIdx]);
            // Route control is asked only after ply_next_pos_set_wait has run out, and a success
            // sets it to 8. A negative x in the route result means walk there without a marker, so
            // it is negated back and the displayed target cleared.
            if (app.ply_next_pos_set_wait <= 0) {
                Point2D next_pos = default(Point2D);
                next_pos = GSYS.next_map_posi_get((int) app.gchr_x[app.plyIdx], (int) app.gchr_y[app.plyIdx], tx, ty, talk_id);
                if (next_pos.x != -1 && next_pos.y != -1 && app.ply_next_pos_wait == 0) {
                    if (next_pos.x < 0) {
                        next_pos.x *= -1;
                        next_pos.y *= -1;
                        ply_next_pos_set(app, next_pos.x, next_pos.y, talk_id);
                        app.ply_next_pos_disp_x = (app.ply_next_pos_disp_y = -1);
                    } else {
                        ply_next_pos_set(app, next_pos.x, next_pos.y, talk_id);
                    }
                    tx = next_pos.x;
                    ty = next_pos.y;
                    // The route's first waypoint replaces the walking target straight away as a -2
                    // call, while the tapped destination stays displayed.
                    ctrl_pos = GSYS.next_map_posi_ctrl((int) app.gchr_x[app.plyIdx], (int) app.gchr_y[app.plyIdx]);
                    if (ctrl_pos.x != -1) {
                        ply_next_pos_set(app, ctrl_pos.x, ctrl_pos.y, -2);
                    }
                    app.ply_next_pos_wait = 0;
                    app.ply_next_pos_set_wait = 8;
                } else {
                    // No route was found, so the tap and its replay copy are both discarded.
                    touch_pos_x[0] = (touch_pos_y[0] = (last_touch_pos_x[0] = (last_touch_pos_y[0] = -1)));
                }
            }
            if (app.ply_next_pos_wait != 0) {
                GSYS.route_ctrl_init(0);
                touch_pos_x[0] = (touch_pos_y[0] = -1);
            }
        }
        // With no target on a cell boundary, or with the target reached, the next route waypoint
        // is fetched. A waypoint other than the current cell becomes the target; no waypoint
        // triggers a -3 reset.
        if (((app.ply_next_pos_x == -1 || app.ply_next_pos_y == -1) && ((int) app.gchr_x[app.plyIdx] % KEY_DIR_16 == 0) && ((int) app.gchr_y[app.plyIdx] % KEY_DIR_16 == 0)) || app.ply_next_pos_x == (int) app.gchr_x[app.plyIdx] && (int) app.ply_next_pos_y == (int) app.gchr_y[app.plyIdx]) {
            ctrl_pos = GSYS.next_map_posi_ctrl((int) app.gchr_x[app.plyIdx], (int) app.gchr_y[app.plyIdx]);
            if (ctrl_pos.x != -1) {
                if (ctrl_pos.x != (int) app.gchr_x[app.plyIdx] / KEY_DIR_16 * KEY_DIR_16 || ctrl_pos.y != (int) app.gchr_y[app.plyIdx] / KEY_DIR_16 * KEY_DIR_16) {
                    ply_next_pos_set(app, ctrl_pos.x, ctrl_pos.y, -2);
                }
            } else {
                ply_next_pos_set(app, ctrl_pos.x, ctrl_pos.y, -3);
            }
        }
        // Any real key input cancels tap movement and resets route control; otherwise the derived
        // key is substituted into mjoy.
        if (mjoy == 0 && app.ply_next_pos_wait == 0) {
            mjoy = ply_next_pos_key_get(app);
        } else if (app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1) {
            ply_next_pos_init(app);
            GSYS.route_ctrl_init(1);
        }
        // With no target left the marker and talk id are cleared; otherwise the key is kept in
        // ply_next_pos_key for this frame.
        if (app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1) {
            app.ply_next_pos_disp_x = (app.ply_next_pos_disp_y = (app.ply_next_talk_id = -1));
            return;
        }
        app.ply_next_pos_key = (long) mjoy;
    }

    /// <summary>
    /// Stores the target directly, showing it as the marker and keeping talk_id, with no alignment
    /// point or route lookup.
    /// </summary>
    private void ply_next_pos_set2(gameSystem.GameLib app, int x, int y, int talk_id) {
        app.ply_next_pos_x = (short) x;
        app.ply_next_pos_y = (short) y;
        app.ply_next_pos_disp_x = app.ply_next_pos_x;
        app.ply_next_pos_disp_y = app.ply_next_pos_y;
        app.ply_next_talk_id = (short) talk_id;
    }

    /// <summary>
    /// Moves the walking target and the displayed target together by the same offset.
    /// </summary>
    private void ply_next_pos_add(gameSystem.GameLib app, int ofx, int ofy) {
        app.ply_next_pos_x += (short) ofx;
        app.ply_next_pos_y += (short) ofy;
        app.ply_next_pos_disp_x += (short) ofx;
        app.ply_next_pos_disp_y += (short) ofy;
    }

    /// <summary>
    /// Unlike ply_next_pos_init, this also clears ply_next_move_not_cnt and leaves route control
    /// alone. Route progress is still cleared only when sys_save[KEY_DIR_16] is 0.
    /// </summary>
    private void ply_next_pos_init2(gameSystem.GameLib app) {
        if (app.sys_save[KEY_DIR_16] == 0) {
            route_move = 0;
            app.ply_next_pos_before_x = (app.ply_next_pos_before_y = -1);
        }
        app.ply_next_pos_x = app.ply_next_pos_y = (app.ply_next_pos_disp_x = (app.ply_next_pos_disp_y = (app.ply_next_talk_id = -1)));
        app.ply_next_pos_key = 0L;
        app.ply_next_move_not_cnt = 0;
    }

    /// <summary>
    /// Both axes are tested independently, so one call can return an x bit and a y bit together. An
    /// axis whose target is negative adds nothing.
    /// </summary>
    private int ply_next_pos_key_get2(gameSystem.GameLib app) {
        int key = 0;
        int spd = (int) app.gchr_spd[app.plyIdx];
        if (app.ply_next_pos_x >= 0) {
            int dist = (int) app.ply_next_pos_x - (int) app.gchr_x[app.plyIdx];
            if (dist <= -spd) {
                key |= 128;
            } else if (dist >= spd) {
                key |= USER_KEY_BUTTON_MAX;
            }
        }
        if (app.ply_next_pos_y >= 0) {
            int dist = (int) app.ply_next_pos_y - (int) app.gchr_y[app.plyIdx];
            if (dist <= -spd) {
                key |= 1;
            } else if (dist >= spd) {
                key |= 8;
            }
        }
        return key;
    }

    /// <summary>
    /// Reached from touch_pos_chg_key only when sys_save[KEY_DIR_14] is 1, so its ply_next_pos_set
    /// call forwards to ply_next_pos_set2. The touch is snapped to a 60-pixel cell without any zoom
    /// correction.
    /// </summary>
    private void touch_pos_chg_key2(gameSystem.GameLib app, ref int mjoy, int spd) {
        int hit_atr;
        int talk_id = -1;
        app.ply_next_pos_key = 0L;
        if (flick_end_flg != 0 && touch_pos_x[0] == -1 && last_touch_pos_x[0] != -1) {
            touch_pos_x[0] = last_touch_pos_x[0];
            touch_pos_y[0] = last_touch_pos_y[0];
        }
        if (touch_pos_x[0] != -1 && flick_start_x[0] == -1) {
            int tx = (touch_pos_x[0] + app.scr_x) / 60 * 60;
            int ty = (touch_pos_y[0] + app.scr_y) / 60 * 60;
            hit_atr = map_hit_get(app, app.plyIdx, tx / 60, ty / 60, 0);
            if (app.scr_flg[KEY_DIR_23] == 0) {
                talk_id = chr_hit_chk(app, app.plyIdx, (short) tx, (short) ty, 0);
                if (talk_id < 0) {
                    // A blocked cell gives 9999 here, where the routed variant gives -1.
                    if (hit_atr >= app.atrWlk[1]) {
                        talk_id = 9999;
                    } else {
                        int worp_idx = gctrl_worp_idx_search(app, app.plyIdx, (short) tx, (short) ty);
                        if (worp_idx >= 0) {
                            talk_id = 1000 + worp_idx;
                        }
                    }
                } else if (((int) app.scr_hensu[460] <= 0) && talk_id == 1) {
                    if (hit_atr >= app.atrWlk[1]) {
                        talk_id = 9999;
                    } else {
                        talk_id = -1;
                    }
                }
            } else if (hit_atr >= app.atrWlk[1]) {
                talk_id = 9999;
            }
            if (app.ply_next_pos_wait == 0) {
                ply_next_pos_set(app, tx, ty, talk_id);
            } else {
                touch_pos_x[0] = (touch_pos_y[0] = -1);
            }
        }
        // Each axis ends on its own: once within spd its target becomes -1, and movement stops
        // when both are -1.
        if (mjoy == 0) {
            if (app.ply_next_pos_x >= 0) {
                int dist = (int) app.ply_next_pos_x - (int) app.gchr_x[app.plyIdx];
                if (dist <= -spd) {
                    mjoy |= 128;
                } else if (dist >= spd) {
                    mjoy |= USER_KEY_BUTTON_MAX;
                } else {
                    app.ply_next_pos_x = -1;
                }
            }
            if (app.ply_next_pos_y >= 0) {
                int dist = (int) app.ply_next_pos_y - (int) app.gchr_y[app.plyIdx];
                if (dist <= -spd) {
                    mjoy |= 1;
                } else if (dist >= spd) {
                    mjoy |= 8;
                } else {
                    app.ply_next_pos_y = -1;
                }
            }
        } else if (app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1) {
            ply_next_pos_init2(app);
        }
        if (app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1) {
            app.ply_next_pos_disp_x = (app.ply_next_pos_disp_y = (app.ply_next_talk_id = -1));
            return;
        }
        app.ply_next_pos_key = (long) mjoy;
    }

    private void ConsoleTextInput_CtrlItemCsr(gameSystem.GameLib app, gameSystem.ConsoleTextInput c, int dsp_max, int max, int retu) {
        // Cursor index and window start are copied into an array so item_csr_move_sub can update
        // both, then written back. A single column uses cursor mode 0 and more columns use mode 1.
        int[] csr = new int[]
        {
            c.itemIdx,
            c.itemIdxSta
        };
        if (retu == 1) {
            app.item_csr_mode = 0;
        } else {
            app.item_csr_mode = 1;
        }
        item_csr_move_sub(app, csr, dsp_max, max, retu);
        c.itemIdx = csr[0];
        c.itemIdxSta = csr[1];
    }

    private int ConsoleTextInput_GetInputInfo(gameSystem.GameLib app, int moji_idx, out int btn_pos) {
        int i;
        int kind = 0;
        int[] kind_limit = new int[]
        {
            KEY_DIR_12,
            KEY_DIR_ANA_ALL3,
            67,
            148,
            277,
            9999
        };
        int count = kind_limit.Length;
        for (i = 0; i < count; i++) {
            // kind is the first i where moji_idx is below kind_limit[i]. Indices 229 to 252 are
            // forced to kind 0 and 253 to 276 to kind 1 before the limits are checked, so moji 240
            // gives kind 0. The 9999 limit makes kind 5 the catch-all.
            if ((i == 0 && moji_idx >= 229 && moji_idx < 253) || (i == 1 && moji_idx >= 253 && moji_idx < 277) || moji_idx < kind_limit[i]) {
                break;
            }
        }
        kind = i;
        btn_pos = -1;
        int btn_count;
        // Finds the row of name_input_btn_tbl[kind] that contains moji_idx. Kinds 2 and 5 are not
        // searched and keep btn_pos -1. Setting i to count together with the break ends both loops
        // at the first match.
        if (kind != 2 && kind != 5) {
            count = this.name_input_btn_tbl[kind].Length;
            for (i = 0; i < count; i++) {
                btn_count = this.name_input_btn_tbl[kind][i].Length;
                for (int j = 0; j < btn_count; j++) {
                    if (this.name_input_btn_tbl[kind][i][j] == moji_idx) {
                        btn_pos = i;
                        i = count;
                        break;
                    }
                }
            }
        }
        return kind;
    }
}
