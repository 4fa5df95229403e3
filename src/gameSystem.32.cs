public partial class gameSystem
{
    /// <summary>
    /// Returns 1 when the player may get off the airship at the checked spot, else 0. The spot must
    /// pass four tests: it is land per land_hit_chk, no character is there per chr_hit_chk2,
    /// nothing to talk to per talk_chk, and its map chip falls in a type-0 range of the table. In
    /// mode 2 the spot is the 60-pixel cell holding the player's centre; other modes use the raw
    /// top-left position.
    /// </summary>
    private int airship_oriru_chk(gameSystem.GameLib app, int mode)
    {
        int result = 0;
        short nx;
        short ny;
        int hit_work;
        int cnt;
        int chip_col;
        int chip_row;
        sbyte wf;
        // Each row is {kind, low, high}, an inclusive range. Kind 0 rows are tested against the
        // low 16 bits of map_data_put; kind 1 rows are tested against map_ex_data for the same
        // cell. The scans stop at the first matching row, so row order only matters for speed.
        int[,] airship_table = new int[,]
        {
            { 0, 1, 36 },
            { 0, 38, 38 },
            { 0, 40, 41 },
            { 0, 43, 43 },
            { 0, 45, 50 },
            { 0, 51, 51 },
            { 0, 63, 66 },
            { 0, 69, 69 },
            { 0, 71, 71 },
            { 0, 73, 73 },
            { 0, 75, 76 },
            { 0, 78, 78 },
            { 0, 84, 84 },
            { 0, 84, 84 },
            { 0, 90, 90 },
            { 0, 108, 111 },
            { 0, 165, 167 },
            { 0, 171, 176 },
            { 0, 186, 188 },
            { 0, 192, 197 },
            { 0, 246, 263 },
            { 1, 4, 9 },
            { 1, 108, 111 },
        };
        wf = app.scr_flg[KEY_DIR_23];
        app.scr_flg[KEY_DIR_23] = 0;
        nx = app.gchr_x[app.plyIdx];
        ny = app.gchr_y[app.plyIdx];
        if (mode == 2)
        {
            // Snaps the player's centre down to the cell grid: x=130 with width 60 gives
            // (130+30)/60*60 = 120.
            nx = (short)((int)((int)app.gchr_x[app.plyIdx] + (int)app.gchr_atr_size_x[app.plyIdx] / 2) / 60 * 60);
            ny = (short)((int)((int)app.gchr_y[app.plyIdx] + (int)app.gchr_atr_size_y[app.plyIdx] / 2) / 60 * 60);
        }
        hit_work = this.land_hit_chk(app, app.plyIdx, nx, ny);
        app.scr_flg[KEY_DIR_23] = wf;
        if (hit_work != 0 && this.chr_hit_chk2(app, app.plyIdx, nx, ny) == -1 && this.talk_chk(app, app.plyIdx, nx, ny, app.gchr_move_muki[app.plyIdx], 0) == -1)
        {
            chip_col = (int)nx / 60;
            chip_row = (int)ny / 60;
            // Only the low 16 bits of the chip value are compared with the table ranges.
            hit_work = (int)app.map_data_put[chip_col][chip_row] & 65535;
            cnt = 0;
            while (cnt < airship_table.GetLength(0))
            {
                if (airship_table[cnt, 0] == 0 && hit_work >= airship_table[cnt, 1] && hit_work <= airship_table[cnt, 2])
                {
                    // Using -1 as a found marker lets the check after the loop tell a match apart
                    // from running off the end, where cnt equals the row count.
                    cnt = -1;
                    break;
                }
                cnt++;
            }
            if (cnt == -1)
            {
                // The second pass accepts at once when the extra map value is -1; otherwise a
                // kind-1 row must contain it, or the spot is rejected even though the base chip
                // matched.
                hit_work = (int)app.map_ex_data[chip_col][chip_row];
                cnt = 0;
                while (cnt < airship_table.GetLength(0))
                {
                    if (hit_work == -1 || (airship_table[cnt, 0] == 1 && hit_work >= airship_table[cnt, 1] && hit_work <= airship_table[cnt, 2]))
                    {
                        cnt = -1;
                        break;
                    }
                    cnt++;
                }
                if (cnt == -1)
                {
                    result = 1;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Same test as airship_oriru_chk, with its own range table: returns 1 only when the spot is
    /// land, free of characters and talk targets, has a base chip in a kind-0 range, and has an
    /// extra map value of -1 or in a kind-1 range.
    /// </summary>
    private int rikka_oriru_chk(gameSystem.GameLib app, int mode)
    {
        int result = 0;
        short nx;
        short ny;
        int hit_work;
        int cnt;
        int chip_col;
        int chip_row;
        sbyte wf;
        // Rows are {kind, low, high} inclusive ranges; kind 0 is matched against the low 16 bits
        // of map_data_put, kind 1 against map_ex_data.
        int[,] rikka_table = new int[,]
        {
            { 0, 16, 35 },
            { 0, 53, 53 },
            { 0, 75, 101 },
            { 0, 112, 112 },
            { 0, 114, 115 },
            { 0, 117, 117 },
            { 0, 120, 120 },
            { 0, 122, 123 },
            { 0, 125, 125 },
            { 1, 35, 36 }
        };
        wf = app.scr_flg[KEY_DIR_23];
        app.scr_flg[KEY_DIR_23] = 0;
        nx = app.gchr_x[app.plyIdx];
        ny = app.gchr_y[app.plyIdx];
        if (mode == 2)
        {
            // Mode 2 snaps to the top-left of the 60-pixel cell under the player's centre, e.g.
            // y=75 with height 60 gives (75+30)/60*60 = 60.
            nx = (short)((int)((int)app.gchr_x[app.plyIdx] + (int)app.gchr_atr_size_x[app.plyIdx] / 2) / 60 * 60);
            ny = (short)((int)((int)app.gchr_y[app.plyIdx] + (int)app.gchr_atr_size_y[app.plyIdx] / 2) / 60 * 60);
        }
        hit_work = this.land_hit_chk(app, app.plyIdx, nx, ny);
        app.scr_flg[KEY_DIR_23] = wf;
        if (hit_work != 0 && this.chr_hit_chk2(app, app.plyIdx, nx, ny) == -1 && this.talk_chk(app, app.plyIdx, nx, ny, app.gchr_move_muki[app.plyIdx], 0) == -1)
        {
            chip_col = (int)nx / 60;
            chip_row = (int)ny / 60;
            // Masks the chip to its low 16 bits before the range scan.
            hit_work = (int)app.map_data_put[chip_col][chip_row] & 65535;
            cnt = 0;
            while (cnt < rikka_table.GetLength(0))
            {
                if (rikka_table[cnt, 0] == 0 && hit_work >= rikka_table[cnt, 1] && hit_work <= rikka_table[cnt, 2])
                {
                    cnt = -1;
                    break;
                }
                cnt++;
            }
            if (cnt == -1)
            {
                hit_work = (int)app.map_ex_data[chip_col][chip_row];
                cnt = 0;
                while (cnt < rikka_table.GetLength(0))
                {
                    // A -1 in map_ex_data passes on the first row; any other value must fall
                    // inside a kind-1 range.
                    if (hit_work == -1 || (rikka_table[cnt, 0] == 1 && hit_work >= rikka_table[cnt, 1] && hit_work <= rikka_table[cnt, 2]))
                    {
                        cnt = -1;
                        break;
                    }
                    cnt++;
                }
                if (cnt == -1)
                {
                    result = 1;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns 2 regardless of game state.
    /// </summary>
    private int airship_typ_get(gameSystem.GameLib app)
    {
        return 2;
    }

    /// <summary>
    /// Empties the kakoi list by resetting its count. It must run before a new round of kakoi_req
    /// calls, since entries are only ever appended.
    /// </summary>
    private void kakoi_init(gameSystem.GameLib app)
    {
        app.kakoi_cnt = 0;
    }

    /// <summary>
    /// Appends a character index to kakoi_num at position kakoi_cnt and bumps the count.
    /// kakoi_hit_chk and kakoi_wlk_chk read entries in this insertion order.
    /// </summary>
    private void kakoi_req(gameSystem.GameLib app, int num)
    {
        int idx;

        idx = app.kakoi_cnt;
        app.kakoi_num[idx] = num;
        app.kakoi_cnt++;
    }

    /// <summary>
    /// Returns the first registered character whose rectangle contains the top-left point of
    /// character num, or -1 when none does or the list is empty. Bounds are half-open: a point
    /// exactly at x + width is outside.
    /// </summary>
    private int kakoi_hit_chk(gameSystem.GameLib app, int num)
    {
        int result = -1;
        int cn;
        int no;
        int x;
        int y;

        x = app.gchr_x[num];
        y = app.gchr_y[num];
        cn = 0;
        while (cn < app.kakoi_cnt)
        {
            no = app.kakoi_num[cn];
            if (x >= app.gchr_x[no] && x < (int)app.gchr_x[no] + (int)app.gchr_atr_size_x[no] && y >= app.gchr_y[no] && y < (int)app.gchr_y[no] + (int)app.gchr_atr_size_y[no])
            {
                result = no;
                break;
            }
            cn++;
        }
        return result;
    }

    /// <summary>
    /// Tests a map cell (mx, my), in 60-pixel cell units, against the registered characters'
    /// rectangles converted to cells. Returns -1 if the cell is in none of them, 1 if it is the
    /// cell one column right and two rows down from the first containing rectangle's top-left cell,
    /// and 0 otherwise.
    /// </summary>
    private int kakoi_wlk_chk(gameSystem.GameLib app, int mx, int my)
    {
        int result = -1;
        int cn;
        int no;
        int wx;
        int wy;
        int wdx;
        int wdy;

        cn = 0;
        while (cn < app.kakoi_cnt)
        {
            no = app.kakoi_num[cn];
            // Floor division to cells: a character at (120,60) sized 180x180 covers cells x 2..4
            // and y 1..3, so cell (3,3) returns 1 and cell (2,1) returns 0. A size below 60 gives
            // zero width and never matches.
            wx = app.gchr_x[no] / 60;
            wy = app.gchr_y[no] / 60;
            wdx = app.gchr_atr_size_x[no] / 60;
            wdy = app.gchr_atr_size_y[no] / 60;
            if (mx >= wx && mx < wx + wdx && my >= wy && my < wy + wdy)
            {
                result = 0;
                if (mx == wx + 1 && my == wy + 2)
                {
                    result = 1;
                    break;
                }
                // Only the first containing rectangle is considered; overlapping later entries are
                // not checked.
                break;
            }
            cn++;
        }
        return result;
    }

    /// <summary>
    /// Moves the airship's object position to the cell under the player's centre when talk_chk with
    /// option 256 finds something, or when KEY_DIR_23 equals 5. In every other case the stored
    /// airship position is left as it was.
    /// </summary>
    private void airship_ori_pos_hosei(gameSystem.GameLib app)
    {
        if (this.talk_chk(app, app.plyIdx, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], app.gchr_move_muki[app.plyIdx], 256) > 0)
        {
            // Same centre-to-cell snap used by the get-off checks, so the airship lands on the
            // cell those checks tested in mode 2.
            app.air_ship_obj_x = (short)((int)((int)app.gchr_x[app.plyIdx] + (int)app.gchr_atr_size_x[app.plyIdx] / 2) / 60 * 60);
            app.air_ship_obj_y = (short)((int)((int)app.gchr_y[app.plyIdx] + (int)app.gchr_atr_size_y[app.plyIdx] / 2) / 60 * 60);
        }
        else if (app.scr_flg[KEY_DIR_23] == 5)
        {
            app.air_ship_obj_x = (short)((int)((int)app.gchr_x[app.plyIdx] + (int)app.gchr_atr_size_x[app.plyIdx] / 2) / 60 * 60);
            app.air_ship_obj_y = (short)((int)((int)app.gchr_y[app.plyIdx] + (int)app.gchr_atr_size_y[app.plyIdx] / 2) / 60 * 60);
        }
    }

    /// <summary>
    /// True only for the player character, and only when KEY_DIR_23 is 2 and the airship's y offset
    /// has reached at least KEY_DIR_SHARP.
    /// </summary>
    private bool airship_top_chk(gameSystem.GameLib app, int num)
    {
        bool result = false;
        if (num == app.plyIdx && app.scr_flg[KEY_DIR_23] == 2 && app.air_ship_ofy >= KEY_DIR_SHARP)
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Returns 1 when a touch-driven cell move applies to character num: it must be one of the
    /// first two characters, movflg must not be 4, no message wait may be pending, and a next
    /// position must be set on both axes. The KEY_DIR_14 save flag overrides all of this and forces
    /// 0.
    /// </summary>
    private int touch_mov_cel_chk(gameSystem.GameLib app, int num, int movflg)
    {
        int result = 0;
        if (app.sys_save[KEY_DIR_14] != 0)
        {
            return 0;
        }
        if (num < 2 && movflg != 4 && app.scr_msg_wait == 0 && app.ply_next_pos_x != -1 && app.ply_next_pos_y != -1)
        {
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Plans one movement step for character num in direction code and handles what happens when it
    /// is blocked. On success it writes gchr_object_x/y as the new target and lets
    /// gctrl_gchr_move_add move toward it. When blocked it may slide around the obstacle, reverse
    /// or relocate special movers, push a pushable object, turn an NPC aside, or start a jump. The
    /// return value is always 0; all effects go through app state.
    /// </summary>
    private int gctrl_gchr_move(gameSystem.GameLib app, int num, sbyte code, short movesize, int flg, int speed, int chrSiz)
    {
        int result = 0;
        int move_add_flg = 0;
        short wx;
        short wy;
        sbyte wk;
        int hit;
        int map_hit;
        int chr_idx;
        int nuru_ret;
        int control_flg;
        short nx;
        short ny;
        short px;
        short py;
        sbyte hit_row_col_flg;
        bool new_sport_emblem_move_flg;
        // org_code keeps the direction as passed (after the negative-code substitution below).
        // Diagonal codes are later collapsed into code for facing, but hit checks and nuru_chk_tbl
        // still need the original.
        sbyte org_code = code;
        if (num == 0)
        {
            this.move_time_cnter_w = this.move_time_cnter;
        }
        control_flg = 0;
        // control_flg is set when any bit of mask 1032 is present in the character's flags; it
        // forces targets onto the step grid in each direction case.
        if ((app.gchr_flg[num] & 1032) != 0)
        {
            control_flg = 1;
        }
        if (num < 2)
        {
            this.player_move_flg = 1;
        }
        new_sport_emblem_move_flg = false;
        // A pattern-lock wait of -1 on either of the first two characters is reset to 6 on every
        // move call.
        if (num < 2 && app.chr_ptn_lock_wait[num] == -1)
        {
            app.chr_ptn_lock_wait[num] = 6;
        }
        // A negative code repeats the previous move direction from gchr_old_move; -2 also zeroes
        // size and speed, so the character turns that way without moving.
        if ((int)code < 0)
        {
            if ((int)code == -2)
            {
                movesize = 0;
                speed = 0;
            }
            code = app.gchr_old_move[num];
            org_code = code;
        }
        app.gchr_spd[num] = (short)speed;
        // Only the low four bits are the direction; bit 16 of code, tested below, suppresses the
        // positional step.
        app.gchr_move_muki[num] = (sbyte)((int)code & 15);
        wx = app.gchr_x[num];
        wy = app.gchr_y[num];
        // In touch movement the start point is snapped down to a 16-pixel grid and the step is
        // fixed at 16, e.g. x=37 becomes 32.
        if (this.touch_mov_cel_chk(app, num, 0) != 0)
        {
            movesize = 16;
            wx = (short)((int)((int)wx / 16 * 16));
            wy = (short)((int)((int)wy / 16 * 16));
        }
        // The current map attribute is read from the cell under the point 16 pixels in from the
        // top-left, not from the corner itself.
        map_hit = this.map_hit_get(app, num, (int)(wx + 16) / 60, (int)(wy + 16) / 60, 0);
        app.now_worp_hit = 0;
        if (num == app.plyIdx && this.gctrl_ex_worp_hit_chk(app, num, wx, wy) == 0)
        {
            app.now_worp_hit = 1;
        }
        px = 0;
        py = 0;
        // nuru_xw/yw are cleared to -1 before any slide check, so stale slide targets from an
        // earlier call cannot be used.
        app.nuru_xw = app.nuru_yw = -1;
        nuru_ret = 0;
        if (speed == 0 || movesize == 0)
        {
            movesize = 0;
            speed = 0;
        }
        else if (new_sport_emblem_move_flg == false && flg != 4)
        {
            if (movesize == speed)
            {
                // With step = 60/cel_move_cnt, equal size and speed are rounded up to a multiple
                // of the step, e.g. with step 15 a value of 20 becomes 30.
                speed = (movesize = (short)(((int)movesize + 60 / (int)gameSystem.cel_move_cnt - 1) / (60 / (int)gameSystem.cel_move_cnt) * (60 / (int)gameSystem.cel_move_cnt)));
            }
        }
        if (app.move_masu_flg == 0 && flg != 4 && this.touch_mov_cel_chk(app, num, 0) == 0)
        {
            if ((int)speed % (60 / (int)gameSystem.cel_move_cnt) != 0)
            {
                // When speed is not a step multiple, the distance is rounded up and speed becomes
                // the distance divided by the frame count. Example with step 15 and speed 20:
                // movesize 30, frames (30+19)/20 = 2, speed 30/2 = 15.
                movesize = (short)(((int)speed + 60 / (int)gameSystem.cel_move_cnt - 1) / (60 / (int)gameSystem.cel_move_cnt) * (60 / (int)gameSystem.cel_move_cnt));
                speed = ((int)movesize + speed - 1) / speed;
                speed = (int)movesize / speed;
            }
            else
            {
                movesize = (short)speed;
            }
        }
        // Codes 0..3 move +x, -y, -x, +y. Codes 4..7 move diagonally by movesize and then rewrite
        // code to its horizontal part (0 or 2), which is what gets stored as facing and old move.
        if (((int)code & 16) == 0)
        {
            if (num < 2)
            {
                app.ply_fmov_muki[num] = (sbyte)code;
                // A per-player speed override replaces both distance and speed, but only for the
                // sub player and only when bits 2 and 128 of scr_hensu[4084] are both set.
                if (num == app.ply_sub_num && app.ply_spd_chg[num] != 0 && (app.scr_hensu[4084] & 2) != 0 && (app.scr_hensu[4084] & 128) != 0)
                {
                    movesize = app.ply_spd_chg[num];
                    speed = app.ply_spd_chg[num];
                }
            }
            switch (code)
            {
            case 0:
                // While save flag KEY_DIR_16 is 0 and route_move is 0, a cardinal step jumps a
                // whole 60-pixel cell regardless of movesize. The same rule applies to cases 1 to
                // 3.
                if (app.sys_save[KEY_DIR_16] == 0)
                {
                    if ((int)this.route_move != 0)
                    {
                        wx = (short)((int)wx + (int)movesize);
                        px = (short)((int)px + (int)movesize);
                    }
                    else
                    {
                        wx = (short)((int)wx + 60);
                        px = (short)((int)px + 60);
                    }
                }
                else
                {
                    wx = (short)((int)wx + (int)movesize);
                    px = (short)((int)px + (int)movesize);
                }
                if (control_flg != 0 || (app.move_masu_flg == 2 && num < 2) || (new_sport_emblem_move_flg != false && num == app.plyIdx))
                {
                    // Forced grid alignment: the moving axis rounds up when moving in the positive
                    // direction and down otherwise, so e.g. wx=47 with step 15 becomes 60 moving
                    // right.
                    wx = (short)(((int)wx + 60 / (int)gameSystem.cel_move_cnt - 1) / (60 / (int)gameSystem.cel_move_cnt) * (60 / (int)gameSystem.cel_move_cnt));
                    wy = (short)((int)wy / (60 / (int)gameSystem.cel_move_cnt) * (60 / (int)gameSystem.cel_move_cnt));
                }
                break;
            case 1:
                if (app.sys_save[KEY_DIR_16] == 0)
                {
                    if ((int)this.route_move != 0)
                    {
                        wy = (short)((int)wy - (int)movesize);
                        py = (short)((int)py - (int)movesize);
                    }
                    else
                    {
                        wy = (short)((int)wy - 60);
                        py = (short)((int)py - 60);
                    }
                }
                else
                {
                    wy = (short)((int)wy - (int)movesize);
                    py = (short)((int)py - (int)movesize);
                }
                if (control_flg != 0 || (app.move_masu_flg == 2 && num < 2) || (new_sport_emblem_move_flg != false && num == app.plyIdx))
                {
                    wx = (short)((int)wx / (60 / (int)gameSystem.cel_move_cnt) * (60 / (int)gameSystem.cel_move_cnt));
                    wy = (short)((int)wy / (60 / (int)gameSystem.cel_move_cnt) * (60 / (int)gameSystem.cel_move_cnt));
                }
                break;
            case 2:
                if (app.sys_save[KEY_DIR_16] == 0)
                {
                    if ((int)this.route_move != 0)
                    {
                        wx = (short)((int)wx - (int)movesize);
                        px = (short)((int)px - (int)movesize);
                    }
                    else
                    {
                        wx = (short)((int)wx - 60);
                        px = (short)((int)px - 60);
                    }
                }
                else
                {
                    wx = (short)((int)wx - (int)movesize);
                    px = (short)((int)px - (int)movesize);
                }
                if (control_flg != 0 || (app.move_masu_flg == 2 && num < 2) || (new_sport_emblem_move_flg != false && num == app.plyIdx))
                {
                    wx = (short)((int)wx / (60 / (int)gameSystem.cel_move_cnt) * (60 / (int)gameSystem.cel_move_cnt));
                    wy = (short)((int)wy / (60 / (int)gameSystem.cel_move_cnt) * (60 / (int)gameSystem.cel_move_cnt));
                }
                break;
            case 3:
                if (app.sys_save[KEY_DIR_16] == 0)
                {
                    if ((int)this.route_move != 0)
                    {
                        wy = (short)((int)wy + (int)movesize);
                        py = (short)((int)py + (int)movesize);
                    }
                    else
                    {
                        wy = (short)((int)wy + 60);
                        py = (short)((int)py + 60);
                    }
                }
                else
                {
                    wy = (short)((int)wy + (int)movesize);
                    py = (short)((int)py + (int)movesize);
                }
                if (control_flg != 0 || (app.move_masu_flg == 2 && num < 2) || (new_sport_emblem_move_flg != false && num == app.plyIdx))
                {
                    wx = (short)((int)wx / (60 / (int)gameSystem.cel_move_cnt) * (60 / (int)gameSystem.cel_move_cnt));
                    wy = (short)(((int)wy + 60 / (int)gameSystem.cel_move_cnt - 1) / (60 / (int)gameSystem.cel_move_cnt) * (60 / (int)gameSystem.cel_move_cnt));
                }
                break;
            case 4:
                wx = (short)((int)wx + (int)movesize);
                wy = (short)((int)wy - (int)movesize);
                px = (short)((int)px + (int)movesize);
                py = (short)((int)py - (int)movesize);
                code = 0;
                if (control_flg != 0 || (app.move_masu_flg == 2 && num < 2) || (new_sport_emblem_move_flg != false && num == app.plyIdx))
                {
                    // Diagonal alignment follows the same rule per axis: up for the axis moving
                    // positive, down for the one moving negative.
                    wx = (short)(((int)wx + 60 / (int)gameSystem.cel_move_cnt - 1) / (60 / (int)gameSystem.cel_move_cnt) * (60 / (int)gameSystem.cel_move_cnt));
                    wy = (short)((int)wy / (60 / (int)gameSystem.cel_move_cnt) * (60 / (int)gameSystem.cel_move_cnt));
                }
                break;
            case 5:
                wx = (short)((int)wx - (int)movesize);
                wy = (short)((int)wy - (int)movesize);
                px = (short)((int)px - (int)movesize);
                py = (short)((int)py - (int)movesize);
                code = 2;
                if (control_flg != 0 || (app.move_masu_flg == 2 && num < 2) || (new_sport_emblem_move_flg != false && num == app.plyIdx))
                {
                    wx = (short)((int)wx / (60 / (int)gameSystem.cel_move_cnt) * (60 / (int)gameSystem.cel_move_cnt));
                    wy = (short)((int)wy / (60 / (int)gameSystem.cel_move_cnt) * (60 / (int)gameSystem.cel_move_cnt));
                }
                break;
            case 6:
                wx = (short)((int)wx - (int)movesize);
                wy = (short)((int)wy + (int)movesize);
                px = (short)((int)px - (int)movesize);
                py = (short)((int)py + (int)movesize);
                code = 2;
                if (control_flg != 0 || (app.move_masu_flg == 2 && num < 2) || (new_sport_emblem_move_flg != false && num == app.plyIdx))
                {
                    wx = (short)((int)wx / (60 / (int)gameSystem.cel_move_cnt) * (60 / (int)gameSystem.cel_move_cnt));
                    wy = (short)(((int)wy + 60 / (int)gameSystem.cel_move_cnt - 1) / (60 / (int)gameSystem.cel_move_cnt) * (60 / (int)gameSystem.cel_move_cnt));
                }
                break;
            case 7:
                wx = (short)((int)wx + (int)movesize);
                wy = (short)((int)wy + (int)movesize);
                px = (short)((int)px + (int)movesize);
                py = (short)((int)py + (int)movesize);
                if (control_flg != 0 || (app.move_masu_flg == 2 && num < 2) || (new_sport_emblem_move_flg != false && num == app.plyIdx))
                {
                    wx = (short)(((int)wx + 60 / (int)gameSystem.cel_move_cnt - 1) / (60 / (int)gameSystem.cel_move_cnt) * (60 / (int)gameSystem.cel_move_cnt));
                    wy = (short)(((int)wy + 60 / (int)gameSystem.cel_move_cnt - 1) / (60 / (int)gameSystem.cel_move_cnt) * (60 / (int)gameSystem.cel_move_cnt));
                }
                code = 0;
                break;
            }
        }
        // A player with a speed override that is not a step multiple gets both target axes rounded
        // up to the step grid.
        if (num < 2 && app.ply_spd_chg[num] != 0 && (int)speed % (60 / (int)gameSystem.cel_move_cnt) != 0)
        {
            wx = (short)(((int)wx + 60 / (int)gameSystem.cel_move_cnt - 1) / (60 / (int)gameSystem.cel_move_cnt) * (60 / (int)gameSystem.cel_move_cnt));
            wy = (short)(((int)wy + 60 / (int)gameSystem.cel_move_cnt - 1) / (60 / (int)gameSystem.cel_move_cnt) * (60 / (int)gameSystem.cel_move_cnt));
        }
        // A distance that differs from speed and is not a step multiple is cut down to the step
        // grid, e.g. 40 with step 15 becomes 30.
        if ((int)movesize != (int)speed && (int)movesize % (60 / (int)gameSystem.cel_move_cnt) != 0)
        {
            movesize = (short)((int)movesize / (60 / (int)gameSystem.cel_move_cnt) * (60 / (int)gameSystem.cel_move_cnt));
        }
        hit_row_col_flg = (sbyte)1;
        // Only grid-aligned targets are checked against the map; an off-grid target is mid-step
        // and is treated as unobstructed (hit = 0).
        if ((int)wx % (60 / (int)gameSystem.cel_move_cnt) != 0 || (int)wy % (60 / (int)gameSystem.cel_move_cnt) != 0)
        {
            hit_row_col_flg = (sbyte)0;
        }
        // Bit 128 of the character's flags freezes its facing, so the facing follows the move
        // direction only while that bit is clear.
        if (((int)app.gchr_flg[num] & 128) == 0)
        {
            app.gchr_muki[num] = (sbyte)((int)code & 15);
        }
        // The hit-and-move block runs only for a real step: bit 16 of code clear and a nonzero
        // speed.
        if (((int)code & 16) == 0 && speed != 0)
        {
            bool blocked;
            if ((int)hit_row_col_flg == 0)
            {
                hit = 0;
            }
            else
            {
                hit = this.mov_hit_chk(app, num, wx, wy, org_code, 0);
                // For steps faster than one grid unit, starting from a map attribute above
                // atrWlk[8] toward an open target, a second point is tested at the offset
                // nuru_chk_tbl gives for the original direction. If that point is blocked, flag
                // 8192 marks the whole move as blocked.
                if (speed > 60 / gameSystem.cel_move_cnt && map_hit > (int)app.atrWlk[8] && hit < (int)app.atrWlk[1])
                {
                    int chk_x;
                    int chk_y;
                    chk_x = ((int)app.gchr_x[num] + (int)this.nuru_chk_tbl[(int)org_code][0][0]) / (60 / (int)gameSystem.cel_move_cnt) * (60 / (int)gameSystem.cel_move_cnt);
                    chk_y = ((int)app.gchr_y[num] + (int)this.nuru_chk_tbl[(int)org_code][0][1]) / (60 / (int)gameSystem.cel_move_cnt) * (60 / (int)gameSystem.cel_move_cnt);
                    hit = this.mov_hit_chk(app, num, (short)chk_x, (short)chk_y, org_code, 0);
                    if (hit >= (int)app.atrWlk[1])
                    {
                        hit = 8192;
                    }
                }
            }
            // From here hit is either a map attribute compared against the atrWlk thresholds, or
            // carries bit 8192, which marks a block that later code treats specially.
            if (hit >= (int)app.atrWlk[1] || (hit & 8192) != 0)
            {
                // A pending ply_hit_mst is consumed here: the player's blocked move is left
                // blocked and no slide is tried.
                if (num == app.plyIdx && app.ply_hit_mst != 0)
                {
                    app.ply_hit_mst = 0;
                }
                else if (new_sport_emblem_move_flg == false || num != app.plyIdx)
                {
                    // chr_nuru_move_chk looks for a slide target around the obstacle. A nonzero
                    // result leaves it in nuru_xw/yw and its direction in nuru_vec, and 2 means
                    // the slide itself is treated as blocked.
                    nuru_ret = this.chr_nuru_move_chk(app, num, org_code, speed);
                    if (nuru_ret != 0)
                    {
                        // Sliding is applied only when the current map attribute is not above
                        // atrWlk[3] or is above atrWlk[5]; inside that band a slide result makes
                        // the move blocked instead.
                        if (map_hit <= (int)app.atrWlk[3] || map_hit > (int)app.atrWlk[5])
                        {
                            if ((app.scr_hensu[4084] & 12) != 0)
                            {
                                // When bits 4 or 8 of scr_hensu[4084] are set, the step offsets
                                // px/py are recomputed toward the slide target through
                                // ply_mov_add_get.
                                px = (short)this.ply_mov_add_get(app, (int)app.nuru_xw - (int)app.gchr_x[num], speed);
                                py = (short)this.ply_mov_add_get(app, (int)app.nuru_yw - (int)app.gchr_y[num], speed);
                            }
                            wx = app.nuru_xw;
                            wy = app.nuru_yw;
                            if (speed > 60 / gameSystem.cel_move_cnt && num < 2 && hit >= (int)app.atrWlk[1])
                            {
                                // move_add_flg 2 is passed to gctrl_gchr_move_add for fast slides
                                // by either of the first two characters when the original target
                                // was a wall.
                                move_add_flg = 2;
                            }
                            app.move_add_muki = (sbyte)app.nuru_vec;
                            if (((int)app.gchr_flg[num] & 1160) == 0)
                            {
                                app.gchr_muki[num] = (sbyte)((int)app.nuru_vec & 3);
                            }
                            hit = 3;
                            if (nuru_ret == 2)
                            {
                                hit = 8192;
                            }
                        }
                        else
                        {
                            hit = 8192;
                        }
                    }
                }
            }
            // Type-1 characters (unless move type 14) are also blocked by another character at the
            // target. A result of 256, or a character of type 2, 9, 11 or 12, sets hit to the wall
            // threshold atrWlk[1].
            if (app.gchr_char_type[num] == 1 && app.gchr_move_type[num] != 14 && (hit & 8192) == 0)
            {
                chr_idx = this.gctrl_chr_idx_search(app, num, wx, wy, 0);
                blocked = chr_idx == 256 || (chr_idx != -1 && (app.gchr_char_type[chr_idx] == 2 || app.gchr_char_type[chr_idx] == 9 || app.gchr_char_type[chr_idx] == 11 || app.gchr_char_type[chr_idx] == 12));
                if (blocked)
                {
                    hit = (int)app.atrWlk[1];
                }
            }
            // Flag 8192 blocks everything except flg 2 and movers of type 2, 9, 11 or 12; those
            // still go on to the threshold test below.
            if ((hit & 8192) == 0 || flg == 2 || app.gchr_char_type[num] == 2 || app.gchr_char_type[num] == 9 || app.gchr_char_type[num] == 11 || app.gchr_char_type[num] == 12)
            {
                // The step is committed when hit is below the wall threshold, or when flag bit
                // 262144 or flg 3 lets the character ignore walls.
                if (hit < (int)app.atrWlk[1] || ((int)app.gchr_flg[num] & 262144) != 0 || flg == 3)
                {
                    if (app.gchr_move_type[num] == 0 && (int)app.plyIdx == num)
                    {
                        // For the player with move type 0, the position before and the target
                        // after the step are recorded.
                        app.ply_old_x = app.gchr_x[num];
                        app.ply_old_y = app.gchr_y[num];
                        app.ply_now_x = (short)wx;
                        app.ply_now_y = (short)wy;
                    }
                    if (app.gchr_move_type[num] == 5)
                    {
                        this.mov_flor_hit_chk(app, num, app.gchr_x[num], app.gchr_y[num], 0);
                    }
                    app.gchr_old_move[num] = code;
                    app.gchr_object_x[num] = (short)wx;
                    app.gchr_object_y[num] = (short)wy;
                    this.chr_height_set(app, num);
                    // The target is now in gchr_object_x/y; gctrl_gchr_move_add performs the
                    // actual motion using the offsets and move_add_flg.
                    this.gctrl_gchr_move_add(app, num, move_add_flg, -1);
                    if (app.gchr_move_type[num] == 5)
                    {
                        this.mov_flor_think(app, num, (short)wx, (short)wy);
                    }
                }
                else if (app.gchr_move_type[num] == 10)
                {
                    // Move type 10 walks back from its current target in the opposite direction,
                    // ((move_muki+2)&3), in 60-pixel hops. It keeps the last hitX/hitY until
                    // hit_chk reports at least atrWlk[2], then places the character there and
                    // records any character found at that spot in genCnt.
                    wk = (sbyte)((int)(sbyte)((int)app.gchr_move_muki[num] + 2) & 3);
                    nx = app.gchr_object_x[num];
                    ny = app.gchr_object_y[num];
                    for (; ; )
                    {
                        hit = this.hit_chk(app, nx, ny, wk, 60);
                        if (hit >= (int)app.atrWlk[2])
                        {
                            break;
                        }
                        nx = app.hitX;
                        ny = app.hitY;
                    }
                    app.gchr_x[num] = app.gchr_object_x[num] = nx;
                    app.gchr_y[num] = app.gchr_object_y[num] = ny;
                    app.genCnt = this.gctrl_chr_idx_search(app, num, nx, ny, 1);
                }
                else if (app.gchr_move_type[num] == 11)
                {
                    // Move type 11 just reverses its movement direction when blocked, e.g. 0
                    // becomes 2 and 3 becomes 1.
                    app.gchr_move_muki[num] = (sbyte)((int)(sbyte)((int)app.gchr_move_muki[num] + 2) & 3);
                }
                else if (app.gchr_move_type[num] == 12)
                {
                    // Move type 12 sets flag bit 16 and requests a map redraw.
                    app.gchr_flg[num] |= 16;
                    app.map_rewrite_flg = 1;
                }
                else if (app.gchr_move_type[num] == 13)
                {
                    // Move type 13 becomes a type-1 mover with attribute type 2 and 0 HP, and the
                    // AND mask clears a set of flag bits.
                    app.gchr_atr_type[num] = 2;
                    app.gchr_move_type[num] = 1;
                    app.gchr_hp[num] = 0;
                    app.gchr_flg[num] &= -33554561;
                }
                else
                {
                    // Blocked-step count, capped at 80.
                    if (app.gchr_stp_cnt[num] < 80)
                    {
                        app.gchr_stp_cnt[num] += 1;
                    }
                    if (num == app.plyIdx)
                    {
                        app.movKey = 0;
                        // A blocked player during worpWalk sets worpWalk and its previous value to
                        // 1 and raises bit 4 of player_walk_end_flg.
                        if (app.worpWalk != 0)
                        {
                            app.worpWalk = app.worpWalkOld = 1;
                            app.player_walk_end_flg |= 4;
                        }
                        else if ((app.scr_hensu[4084] & 16) == 0)
                        {
                            // ply_jmp_cnt goes 0, 1, 2 over blocked calls; on the next blocked
                            // call it is cleared and a jump is tried in the facing direction.
                            // Nothing happens while bit 16 of scr_hensu[4084] is already set.
                            if (app.ply_jmp_cnt > 1)
                            {
                                int jump_muki = (int)(app.gchr_muki[num] & 3);
                                app.ply_jmp_cnt = 0;
                                int jump_ret = this.ply_jump_chk(app, wx, wy, (sbyte)jump_muki);
                                if (jump_ret > 0)
                                {
                                    // A successful jump sets bit 16 of scr_hensu[4084] and flag
                                    // 64, records the jump direction, and starts action 10 on the
                                    // player. When bit 4 of scr_hensu[4084] is set, the acting
                                    // character's facing is synced as well.
                                    app.gchr_muki[num] = (sbyte)jump_muki;
                                    app.scr_hensu[4084] |= 16;
                                    app.gchr_flg[num] |= 64;
                                    if ((app.scr_hensu[4084] & 4) != 0)
                                    {
                                        app.gchr_muki[(int)app.ply_act_num] = app.gchr_move_muki[(int)app.ply_act_num] = app.gchr_muki[num];
                                    }
                                    app.ply_sub_jmp_vec = app.gchr_muki[num];
                                    this.ply_status_init(app);
                                    this.ply_act_init(app, app.plyIdx, 10);
                                }
                            }
                            else
                            {
                                app.ply_jmp_cnt++;
                            }
                        }
                    }
                    else if ((app.gchr_flg[num] & 16777216) != 0)
                    {
                        // For a non-player with flag bit 16777216, gchr_out_cnt is set to 16
                        // unless it has move type 9 or flag bit 67108864. The mask then clears
                        // several flag bits and damage and monster move state are reset.
                        if (app.gchr_move_type[num] != 9 && (app.gchr_flg[num] & 67108864) == 0)
                        {
                            app.gchr_out_cnt[num] = 16;
                        }
                        app.gchr_flg[num] &= -84410433;
                        app.gchr_dam_acm[num] = 0;
                        app.mst_mov_typ[num] = 0;
                    }
                }
            }
            else if (app.gchr_hp[num] > 0)
            {
                if (app.gchr_stp_cnt[num] < 80)
                {
                    app.gchr_stp_cnt[num] += 1;
                }
                if (num == app.plyIdx)
                {
                    app.movKey = 0;
                    // A flagged block ends worpWalk, clearing it together with worpWalkOld.
                    if ((hit & 8192) != 0 && app.worpWalk > 0)
                    {
                        app.worpWalk = app.worpWalkOld = 0;
                    }
                    // After a blocked slide (nuru_ret 2), the talk check looks along the slide
                    // direction rather than the move direction.
                    sbyte talk_muki = (sbyte)((nuru_ret != 2) ? ((int)app.gchr_move_muki[num]) : ((int)app.nuru_vec));
                    int talk_idx = this.talk_chk(app, app.plyIdx, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], talk_muki, 1);
                    // Interaction is skipped when the player has flag bits 64 or 128 set.
                    if (talk_idx != -1 && ((int)app.gchr_flg[app.plyIdx] & 192) == 0)
                    {
                        if (app.gchr_char_type[talk_idx] == 1 && app.gchr_hp[talk_idx] > 0)
                        {
                            // Character 0 bumping a live type-1 character turns it by a random ±1
                            // from the player's facing and sets flag 1024. This needs either bit 4
                            // or 8 of scr_hensu[4084], or char_atr_chk failing, and the other
                            // character must have stopped steps, no out count and a move type
                            // other than 9.
                            if ((int)num == 0 && ((app.scr_hensu[4084] & 12) != 0 || !this.char_atr_chk(app, (int)num, (int)talk_muki, talk_idx)))
                            {
                                if (app.gchr_stp_cnt[talk_idx] != 0 && (int)app.gchr_out_cnt[talk_idx] == 0 && (int)app.gchr_move_type[talk_idx] != 9)
                                {
                                    app.gchr_muki[talk_idx] = (sbyte)((int)(sbyte)((int)app.gchr_muki[(int)app.plyIdx] + (((this.srnd(app) & 1) != 0) ? 1 : -1)) & 3);
                                    app.gchr_flg[talk_idx] |= 1024;
                                    app.gchr_stp_cnt[talk_idx] = 0;
                                }
                            }
                        }
                        else if ((int)num == 0 && app.ply_efe_num < 0 && (app.scr_hensu[4084] & 12) == 0 && app.gchr_move_muki[num] < 4 && app.gchr_char_type[talk_idx] == 4 && (int)app.gchr_muki[talk_idx] != 0)
                        {
                            // Pushing a type-4 object with nonzero facing is limited to character
                            // 0 moving in a cardinal direction with no active effect. Only one
                            // object is pushed at a time; pshChr remembers which.
                            if (app.pshChr == -1 || app.pshChr == talk_idx)
                            {
                                // A push never moves faster than one grid step per frame.
                                if (speed > 60 / gameSystem.cel_move_cnt)
                                {
                                    speed = (short)(60 / gameSystem.cel_move_cnt);
                                }
                                wx = this.muki_pos_get(app, (sbyte)0, app.gchr_x[talk_idx], code, (int)speed);
                                wy = this.muki_pos_get(app, (sbyte)1, app.gchr_y[talk_idx], code, (int)speed);
                                hit = this.mov_hit_chk(app, talk_idx, wx, wy, code, 0);
                                // When the pushed object's next position is blocked or psh_chk
                                // refuses, any push in progress is cancelled by clearing pshChr
                                // and pshCnt to -1.
                                bool push_ng = hit >= (int)app.atrWlk[1] || (hit & 8192) != 0 || this.psh_chk(app, talk_idx) == false;
                                if (push_ng)
                                {
                                    if (app.pshChr >= 0)
                                    {
                                        app.pshChr = app.pshCnt = -1;
                                    }
                                }
                                else
                                {
                                    short push_obj_x;
                                    short push_obj_y;
                                    short ply_obj_x;
                                    short ply_obj_y;
                                    // Both the object and the player get object targets one full
                                    // 60-pixel cell ahead, while px/py is the player's position
                                    // after one speed-sized step.
                                    push_obj_x = this.muki_pos_get(app, (sbyte)0, app.gchr_x[talk_idx], code, 60);
                                    push_obj_y = this.muki_pos_get(app, (sbyte)1, app.gchr_y[talk_idx], code, 60);
                                    ply_obj_x = this.muki_pos_get(app, (sbyte)0, app.gchr_x[num], code, 60);
                                    ply_obj_y = this.muki_pos_get(app, (sbyte)1, app.gchr_y[num], code, 60);
                                    px = (short)this.muki_pos_get(app, (sbyte)0, app.gchr_x[num], code, (int)speed);
                                    py = (short)this.muki_pos_get(app, (sbyte)1, app.gchr_y[num], code, (int)speed);
                                    // Even codes move horizontally, so the y values of the player
                                    // step and both targets are all set to wy, the object's
                                    // computed y. Odd codes set the x values to wx.
                                    if (((int)code & 1) == 0)
                                    {
                                        py = push_obj_y = ply_obj_y = wy;
                                    }
                                    else
                                    {
                                        px = push_obj_x = ply_obj_x = wx;
                                    }
                                    if ((int)app.pshChr == -1)
                                    {
                                        // The push sound plays only when a new push starts, when
                                        // pshChr is still -1.
                                        this.snd_req_sub(app, 21, 1);
                                    }
                                    app.player_walk_end_flg |= 2;
                                    app.gchr_old_move[num] = code;
                                    app.gchr_object_x[num] = ply_obj_x;
                                    app.gchr_object_y[num] = ply_obj_y;
                                    if (app.sys_save[KEY_DIR_16] == 0)
                                    {
                                        if (app.sys_save[KEY_DIR_14] >= 1 || (int)app.sys_save[KEY_DIR_17] != 0)
                                        {
                                            app.gchr_x[num] = px;
                                            app.gchr_y[num] = py;
                                            // The fixed-point mirrors use 16 fractional bits, so
                                            // x=120 is stored as 120*65536.
                                            app.ply_fmov_x[num] = (int)px * 65536;
                                            app.ply_fmov_y[num] = (int)py * 65536;
                                        }
                                    }
                                    else
                                    {
                                        app.gchr_x[num] = px;
                                        app.gchr_y[num] = py;
                                        app.ply_fmov_x[num] = (int)px * 65536;
                                        app.ply_fmov_y[num] = (int)py * 65536;
                                    }
                                    app.gchr_think_cnt[num] = 1;
                                    app.gchr_spd[num] = (short)speed;
                                    app.pshChr = talk_idx;
                                    app.gchr_old_move[talk_idx] = code;
                                    if (app.sys_save[KEY_DIR_16] == 0)
                                    {
                                        if (app.sys_save[KEY_DIR_14] >= 1 || (int)app.sys_save[KEY_DIR_17] != 0)
                                        {
                                            app.gchr_x[talk_idx] = wx;
                                            app.gchr_y[talk_idx] = wy;
                                        }
                                    }
                                    else
                                    {
                                        app.gchr_x[talk_idx] = wx;
                                        app.gchr_y[talk_idx] = wy;
                                    }
                                    app.gchr_object_x[talk_idx] = push_obj_x;
                                    app.gchr_object_y[talk_idx] = push_obj_y;
                                    app.gchr_think_cnt[talk_idx] = 1;
                                    app.gchr_spd[talk_idx] = (short)speed;
                                    this.chr_height_set(app, num);
                                    this.chr_height_set(app, (int)app.pshChr);
                                    // A new push counts 60/speed frames, at least 1, e.g. speed 15
                                    // gives 4. A zero speed leaves -1, which is then clamped to 1.
                                    // An ongoing push keeps its count.
                                    if (app.pshCnt < 0)
                                    {
                                        if (speed > 0)
                                        {
                                            app.pshCnt = 60 / (int)speed;
                                        }
                                        if (app.pshCnt < 1)
                                        {
                                            app.pshCnt = 1;
                                        }
                                    }
                                    if (app.sys_save[KEY_DIR_16] == 0 && (app.sys_save[KEY_DIR_14] >= 1 || (int)app.sys_save[KEY_DIR_17] != 0))
                                    {
                                        // fairy_move_chk receives the player's stored speed
                                        // together with the push speed, under the same
                                        // immediate-move condition used above.
                                        this.fairy_move_chk(app, (int)app.gchr_spd[(int)app.plyIdx], (int)speed);
                                    }
                                }
                            }
                            else if (app.pshChr >= 0)
                            {
                                app.pshChr = app.pshCnt = -1;
                            }
                        }
                    }
                }
                else if ((app.gchr_flg[num] & 16777216) != 0)
                {
                    if (app.gchr_move_type[num] != 9 && (app.gchr_flg[num] & 67108864) == 0)
                    {
                        app.gchr_out_cnt[num] = 16;
                    }
                    app.gchr_flg[num] &= -84410433;
                    app.mst_mov_typ[num] = 0;
                }
                else if (app.gchr_move_type[num] >= 10)
                {
                    if (app.gchr_move_type[num] <= 13)
                    {
                        // Move types 10 to 13 blocked with flag 8192 raise worp_on_flg and look
                        // for a character at the target.
                        app.worp_on_flg = 1;
                        app.genCnt = this.gctrl_chr_idx_search(app, num, wx, wy, 1);
                        if (app.genCnt != -1)
                        {
                            // Running into a type-4 character turns the mover into a type-1 mover
                            // with 0 HP.
                            if (app.gchr_char_type[app.genCnt] == 4)
                            {
                                app.gchr_move_type[num] = 1;
                                app.gchr_hp[num] = 0;
                                app.gchr_flg[num] &= -33554561;
                            }
                            if (app.gchr_hp[app.genCnt] > 0)
                            {
                                // If the found character is alive, its index goes into
                                // scr_hensu[262] before Scr_event_go_chk runs for the mover.
                                app.scr_hensu[262] = (short)app.genCnt;
                                this.Scr_event_go_chk(app, (short)num);
                            }
                        }
                        // Move type 13 is converted to a dead type-1 mover even when no character
                        // was found at the target.
                        if (app.gchr_move_type[num] == 13)
                        {
                            app.gchr_move_type[num] = 1;
                            app.gchr_hp[num] = 0;
                            app.gchr_flg[num] &= -33554561;
                        }
                    }
                }
            }
        }
        return result;
    }
}
