/*
 * Loads a map's per-cell heights, tile pattern and tile-attribute tables into the shared GameLib
 * state, positions the scroll camera, and draws the visible map cells. gctrl_map_png_set builds
 * chgWlk, which maps each raw part number to a renumbered part index, plus the per-attribute
 * ranges in atrWlk; gctrl_map_ptn_tbl_get reads chgWlk to fill map_data, so for the current map's
 * values it has to run after png_set. gctrl_scroll_map and its helpers set the target camera
 * position in scr_now_x/scr_now_y and raise map_rewrite_flg. gctrl_scr_map_write then eases
 * scr_x/scr_y toward that target and hands the result to gctrl_map_write, which walks the screen
 * in 60-dot cells. Both png_set and map_write save shared_data.sys_flag_3gs, change it while they
 * work and restore it before returning.
 */
using UnityEngine;

public partial class gameSystem
{










    /// <summary>
    /// Fills map_dat_height with one 4-bit height per cell from map data block 7. If every read
    /// attempt returns nothing, width and height stay 0 and no cell is written.
    /// </summary>
    private void gctrl_map_height_get(gameSystem.GameLib app, int map_no, int pla_no)
    {
        int height;
        int width;

        int cnt, n;
        cnt = n = 0;
        width = height = 0;
        // Retries the read while it returns 0 bytes, up to KEY_DIR_ANA_ALL attempts; the loop ends
        // on the first read that returns data.
        while (cnt == 0 && n < gameSystem.KEY_DIR_ANA_ALL)
        {
            cnt = map_data_read(app, 7, gctrl_map_idx_get(app, map_no, pla_no), app.any_buff);
            if (cnt > 0)
            {
                // The first two bytes hold the grid width and height, one unsigned byte each, so
                // each ranges 0–255.
                width = (short)(app.any_buff[0] & 255);
                height = (short)(app.any_buff[1] & 255);
            }
            else
            {
                n++;
            }
        }
        int pos, x, y, val;
        int packed = 0;
        pos = 2;
        // The nibble counter is not reset per row, so when the width is odd a row can start in the
        // low half of a byte shared with the previous row.
        int nibble_cnt = 0;
        for (y = 0; y < height; y++)
        {
            for (x = 0; x < width; x++)
            {
                // Even counts take the high nibble of a new byte and odd counts the low nibble of
                // that same byte; for the byte 0x3A, the first cell gets 3 and the next gets 10.
                if ((nibble_cnt & 1) == 0)
                {
                    packed = (app.any_buff[pos++] & 255);
                    val = packed >> 4;
                }
                else
                {
                    val = (packed & 15);
                }
                nibble_cnt++;
                // A stored 0 is written as 14, so the heights that end up in the table range 1–15.
                if (val == 0)
                {
                    val = 14;
                }
                app.map_dat_height[x][y] = (sbyte)val;
            }
        }
    }

    /// <summary>
    /// Reads map data block 0 into map_size_x/map_size_y and, for each cell, map_data_put (the raw
    /// part number) and map_data (that number translated through chgWlk).
    /// </summary>
    private void gctrl_map_ptn_tbl_get(gameSystem.GameLib app, int map_no, int pla_no)
    {
        int x;
        int y;

        int cnt, n;
        cnt = n = 0;
        while (cnt == 0 && n < gameSystem.KEY_DIR_ANA_ALL)
        {
            cnt = map_data_read(app, 0, gctrl_map_idx_get(app, map_no, pla_no), app.any_buff);
            if (cnt > 0)
            {
                // The size comes from bytes 0 and 2 only, and the pattern starts after a 4-byte
                // header. If every read fails, the sizes keep whatever values they held before.
                app.map_size_x = (short)(app.any_buff[0] & 255);
                app.map_size_y = (short)(app.any_buff[2] & 255);
            }
            else
            {
                n++;
            }
        }
        int pos = 4;
        for (y = 0; y < (int)app.map_size_y; y++)
        {
            for (x = 0; x < (int)app.map_size_x; x++)
            {
                // Each cell is a little-endian 16-bit value: with the bytes 0x34, 0x12 it becomes
                // 0x1234.
                app.map_data_put[x][y] = ((app.any_buff[pos + 1] & 255) << 8 | (app.any_buff[pos] & 255));
                // 65535 marks an empty cell and takes the translation of part 1499, the last
                // chgWlk slot.
                if (app.map_data_put[x][y] == 65535)
                {
                    app.map_data[x][y] = app.chgWlk[1499];
                }
                else if (app.map_data_put[x][y] >= 1500)
                {
                    // Part numbers from 1500 up are outside chgWlk. They are only logged, and
                    // map_data keeps its previous value for that cell.
                    Debug.LogError("Basic MAP Parts err =" + x + " " + y + " " + app.map_data_put[x][y]);
                }
                else
                {
                    app.map_data[x][y] = app.chgWlk[app.map_data_put[x][y]];
                }
                pos += 2;
            }
        }
    }

    /// <summary>
    /// Returns the image/attribute file index for a map. It uses a row of map_file_chg_tbl when
    /// that row's key matches, and otherwise returns map_no itself.
    /// </summary>
    private int map_file_tbl_idx_get(gameSystem.GameLib app, int map_no, int pla_no)
    {
        int i;
        int file_idx = map_no;
        // pla_no goes into the low two bits of the key: map_no 5 with pla_no 1 gives 5<<2|1 = 21.
        // The scan stops at the first row whose key column is -1.
        int key = map_no << 2 | pla_no;
        for (i = 0; this.map_file_chg_tbl[i][0] != -1; i++)
        {
            if (key == (int)this.map_file_chg_tbl[i][0])
            {
                file_idx = (int)this.map_file_chg_tbl[i][1];
                break;
            }
        }
        return file_idx;
    }

    /// <summary>
    /// Prepares the attribute tables and map images for a map. It rebuilds chgWlk from the
    /// attribute file, renumbers the parts grouped by attribute, fills atrWlk/atrWlkCnt with each
    /// group's range, and loads the image slots 50, 51 and 56.
    /// </summary>
    private void gctrl_map_png_set(gameSystem.GameLib app, int map_no, int pla_no)
    {
        int file_idx, k, j;

        GSYS.route_ctrl_init(1);
        this.game_q_save_wait = 3L;
        app.scr_loop_flg = 0;
        // Maps numbered 0 or below turn on scroll looping, which gctrl_scroll_map reads through
        // scr_loop_flg.
        if (map_no <= 0)
        {
            app.scr_loop_flg = 1;
        }
        // The 3gs flag is saved here and restored at the end, so it is 0 only while the images
        // below are loaded.
        int old_flag_3gs = this.shared_data.sys_flag_3gs;
        this.shared_data.sys_flag_3gs = 0;
        this.shared_data.sys_spc_col_flg = 2;
        app.mini_map_wait = (this.kumo_stop = 0);
        file_idx = this.map_file_tbl_idx_get(app, map_no, pla_no);
        int tbl_ofs = 0;
        app.map_png_num = (sbyte)file_idx;
        this.Iimage_free(50);
        int cash_size = 0;
        // Attribute data is taken from the file cache. When file_cash_set returns -1, no chgWlk
        // entry is filled and every entry stays -1.
        int cash_idx = this.file_cash_set(this.map_atr_file_table[file_idx][0]);
        sbyte[] cash_buff = null;
        if (cash_idx != -1)
        {
            cash_size = this.file_cash_size_get(cash_idx);
            cash_buff = this.file_cash_buff_get(cash_idx);
        }
        app.chgWlkCnt = 0;
        // Clears all 1500 slots and copies byte k+123 of the cached file into chgWlk[k] for each k
        // below cash_size-123. chgWlkCnt ends as the number of bytes copied.
        for (k = 0; k < 1500; k++)
        {
            app.atrWlk[k] = 0;
            app.atrWlkCnt[k] = 0;
            app.chgWlk[k] = -1;
            if (cash_idx != -1 && k < cash_size - 123)
            {
                app.chgWlk[(int)app.chgWlkCnt] = (short)(cash_buff[k + 123] & 255);
                app.chgWlkCnt += 1;
            }
        }
        int parts_cnt = 0;
        // The attribute groups are renumbered in this order, so parts with attribute 23 get the
        // lowest indexes, then 0, 2, 21, 3 and so on. The trailing -1 ends the list.
        int[] atr_order = new int[]
        {
            23,
            0,
            2,
            21,
            3,
            4,
            5,
            6,
            7,
            1,
            20,
            22,
            8,
            9,
            10,
            11,
            12,
            13,
            14,
            15,
            16,
            17,
            18,
            19,
            24,
            25,
            26,
            27,
            -1
        };
        // For each attribute, every chgWlk slot holding that attribute, or the same attribute plus
        // 34, receives the next part index in parts_cnt. That makes each group a contiguous run of
        // indexes.
        for (k = 0; atr_order[k] != -1; k++)
        {
            int atr = atr_order[k];
            int atr_alt = atr + 34;
            int atr_cnt = 0;
            int first_idx = -1;
            app.atrWlk[atr] = 0;
            app.atrWlkCnt[atr] = 0;
            for (j = 0; j < 1500; j++)
            {
                if (app.chgWlk[j] == atr || app.chgWlk[j] == atr_alt)
                {
                    // If attribute 1 had no parts, atrWlk[1] is set to the index of the first
                    // attribute-20 part, provided at least one part precedes it.
                    if (atr == 20 && app.atrWlk[1] == 0 && parts_cnt > 0)
                    {
                        app.atrWlk[1] = (short)parts_cnt;
                    }
                    if (first_idx == -1)
                    {
                        first_idx = parts_cnt;
                    }
                    // Bit 15 marks a slot as already renumbered, so a new index that happens to
                    // equal a later attribute number is not matched again. Bit 14 also records the
                    // plus-34 variant and survives the cleanup pass below.
                    if ((int)app.chgWlk[j] == atr_alt)
                    {
                        app.chgWlk[j] = (short)(parts_cnt | 49152);
                    }
                    else
                    {
                        app.chgWlk[j] = (short)(parts_cnt | 32768);
                    }
                    parts_cnt++;
                    atr_cnt++;
                }
            }
            if (atr_cnt > 0)
            {
                // For attribute 23, atrWlkStiStart is its first index and atrWlk[23] is one past
                // its last index. Every other attribute stores its last index.
                if (atr == 23)
                {
                    app.atrWlkStiStart = (short)first_idx;
                    app.atrWlk[atr] = (short)parts_cnt;
                }
                else
                {
                    // For example, attribute 3 with parts at indexes 10–14 gives atrWlk[3] = 14
                    // and atrWlkCnt[3] = 5.
                    app.atrWlk[atr] = (short)(parts_cnt - 1);
                }
                app.atrWlkCnt[atr] = (short)atr_cnt;
            }
            else if (atr == 22)
            {
                // When attribute 22 has no parts, first_idx is still -1 here, so atrWlk[22] gets
                // parts_cnt, the index the next part would receive. The 8–19 fill below starts
                // from this value plus one.
                if (first_idx != -1)
                {
                    app.atrWlk[atr] = (short)first_idx;
                }
                else
                {
                    app.atrWlk[atr] = (short)parts_cnt;
                }
            }
        }
        // A missing attribute 21 falls back to atrWlk[3] - atrWlkCnt[3], which is one before the
        // first attribute-3 index (14 - 5 = 9 in the example above). If that is not positive it
        // uses atrWlk[7], then 1499.
        if (app.atrWlk[21] == 0)
        {
            app.atrWlk[21] = (short)((int)app.atrWlk[3] - (int)app.atrWlkCnt[3]);
            if ((int)app.atrWlk[21] <= 0)
            {
                app.atrWlk[21] = app.atrWlk[7];
                if (app.atrWlk[21] == 0)
                {
                    app.atrWlk[21] = 1499;
                }
            }
        }
        // A missing attribute 20 borrows atrWlk[7], and if that is 0, the value just settled for
        // 21.
        if (app.atrWlk[20] == 0)
        {
            app.atrWlk[20] = app.atrWlk[7];
            if (app.atrWlk[20] == 0)
            {
                app.atrWlk[20] = app.atrWlk[21];
            }
        }
        // A missing attribute 1 borrows attribute 20. If that is the 1499 fallback, it uses
        // attribute 0 instead.
        if (app.atrWlk[1] == 0)
        {
            app.atrWlk[1] = app.atrWlk[20];
            if (app.atrWlk[1] == 1499)
            {
                app.atrWlk[1] = app.atrWlk[0];
            }
        }
        // When attribute 3 has parts but attribute 1 has none, ranges for 1 and 21 that point past
        // attribute 3 or attribute 0 are pulled back to attribute 0's value.
        if (app.atrWlkCnt[3] > 0 && app.atrWlkCnt[1] == 0)
        {
            if (app.atrWlk[1] > app.atrWlk[3])
            {
                app.atrWlk[1] = app.atrWlk[0];
            }
            if (app.atrWlkCnt[21] == 0 && app.atrWlk[21] > app.atrWlk[0])
            {
                app.atrWlk[21] = app.atrWlk[0];
            }
        }
        if (app.atrWlk[2] == 0)
        {
            app.atrWlk[2] = app.atrWlk[1];
        }
        // Strips the bit-15 marker but keeps bit 14, so plus-34 variants read as 0x4000|index.
        // Bytes that were not in atr_order stay as their raw values.
        for (k = 0; k < 1500; k++)
        {
            if (app.chgWlk[k] != -1 && (app.chgWlk[k] & 32768) != 0)
            {
                app.chgWlk[k] &= 32767;
            }
        }
        // When atrWlk[12] exceeds atrWlk[15], every zero among entries 12–15 is set to the largest
        // of the four.
        if (app.atrWlk[12] > app.atrWlk[15])
        {
            short max_atr = -1;
            for (int r = 12; r <= 15; r++)
            {
                if ((int)max_atr < (int)app.atrWlk[r])
                {
                    max_atr = app.atrWlk[r];
                }
            }
            for (int r = 12; r <= 15; r++)
            {
                if (app.atrWlk[r] == 0)
                {
                    app.atrWlk[r] = max_atr;
                }
            }
        }
        // Zeros in entries 8–19 take the nearest earlier non-zero value, starting from
        // atrWlk[22]+1. For example, with atrWlk[22]=40, [8]=0, [9]=45 and [10]=0, entry 8 becomes
        // 41 and entry 10 becomes 45.
        short fill_atr = (short)((int)app.atrWlk[22] + 1);
        for (int t = 8; t <= 19; t++)
        {
            if (app.atrWlk[t] == 0)
            {
                app.atrWlk[t] = fill_atr;
            }
            else
            {
                fill_atr = app.atrWlk[t];
            }
        }
        // Part counts are totalled for the groups 8–11, 12–15 and 16–19 separately.
        app.atrCnt_hedge_hit = (int)app.atrWlkCnt[8] + (int)app.atrWlkCnt[9] + (int)app.atrWlkCnt[10] + (int)app.atrWlkCnt[11];
        app.atrCnt_L_hit = (int)app.atrWlkCnt[12] + (int)app.atrWlkCnt[13] + (int)app.atrWlkCnt[14] + (int)app.atrWlkCnt[15];
        app.atrCnt_blk_hit = (int)app.atrWlkCnt[16] + (int)app.atrWlkCnt[17] + (int)app.atrWlkCnt[18] + (int)app.atrWlkCnt[19];
        this.Iimage_free(51);
        // Columns 2 and 1 of the file table row go into slots 51 and 50. Slot 56 is emptied first,
        // so it stays empty when the row has no column 3.
        this.image_set_png(app, this.map_atr_file_table[file_idx][2 + tbl_ofs], 51);
        this.image_set_png(app, this.map_atr_file_table[file_idx][1 + tbl_ofs], 50);
        this.image_delete(app, 56);
        if (this.map_atr_file_table[file_idx].Length > 3)
        {
            this.image_set_png(app, this.map_atr_file_table[file_idx][3 + tbl_ofs], 56);
        }
        app.map_haba = 17;
        // Restores the 3gs flag saved on entry and clears the special-colour flag set at the
        // start.
        this.shared_data.sys_flag_3gs = old_flag_3gs;
        this.shared_data.sys_spc_col_flg = 0;
    }

    /// <summary>
    /// Sets the camera target scr_now_x/scr_now_y, then marks the map for redraw. In follow mode it
    /// tracks view_x/view_y; otherwise it centres on a position and, on looping maps, wraps the
    /// player across the loop seam.
    /// </summary>
    private void gctrl_scroll_map(gameSystem.GameLib app, int xpos, int ypos, int sofsx, int sofsy, int ssizex, int ssizey, int mode)
    {
        int old_x, free_x, free_y;
        // Follow mode clamps only in the direction of movement, and only when scr_flg[63] is 0. A
        // move right is limited to scr_max_x - scr_put_dot_size_x, and a move left to scr_min_x.
        if (mode == 0 && app.scr_flg[13] != 0)
        {
            old_x = app.scr_now_x;
            int delta = (int)app.view_x - app.scr_now_x;
            if (delta > 0)
            {
                app.scr_now_x = (int)app.view_x;
                if (app.scr_flg[63] == 0 && app.scr_now_x > app.scr_max_x - app.scr_put_dot_size_x)
                {
                    app.scr_now_x = app.scr_max_x - app.scr_put_dot_size_x;
                }
            }
            else if (delta < 0)
            {
                app.scr_now_x = (int)app.view_x;
                if (app.scr_flg[63] == 0 && app.scr_now_x < app.scr_min_x)
                {
                    app.scr_now_x = app.scr_min_x;
                }
            }
            delta = (int)app.view_y - app.scr_now_y;
            if (delta > 0)
            {
                app.scr_now_y = (int)app.view_y;
                if (app.scr_flg[63] == 0 && app.scr_now_y > app.scr_max_y - app.scr_put_dot_size_y)
                {
                    app.scr_now_y = app.scr_max_y - app.scr_put_dot_size_y;
                }
            }
            else if (delta < 0)
            {
                app.scr_now_y = (int)app.view_y;
                if (app.scr_flg[63] == 0 && app.scr_now_y < app.scr_min_y)
                {
                    app.scr_now_y = app.scr_min_y;
                }
            }
        }
        else
        {
            bool wrap = false;
            old_x = app.scr_now_x;
            // The +30 is half of a 60-dot cell, so the screen centre falls on the middle of the
            // cell at xpos/ypos.
            app.scr_now_x = xpos - app.scr_put_dot_size_x / 2 + 30;
            app.scr_now_y = ypos - app.scr_put_dot_size_y / 2 + 30;
            int loop_bits = 0;
            int loop_margin = 720;
            int ply_x = (int)app.gchr_x[(int)app.plyIdx];
            int ply_y = (int)app.gchr_y[(int)app.plyIdx];
            // Wrapping applies on looping maps. With sys_save[30] at 0, it also requires the
            // player's object position to equal its character position on that axis.
            if (app.sys_save[30] == 0)
            {
                if (app.scr_loop_flg != 0 && (int)app.gchr_object_x[(int)app.plyIdx] == ply_x)
                {
                    wrap = true;
                }
            }
            else if (app.scr_loop_flg != 0)
            {
                wrap = true;
            }
            if (wrap)
            {
                // A player within 720 dots of the near edge is moved the same distance short of
                // the far edge's margin: with min 0, max 6000 and x 700, over is 20 and x becomes
                // 5260.
                if (ply_x < app.scr_min_x + loop_margin)
                {
                    int over = app.scr_min_x + loop_margin - ply_x;
                    ply_x = app.scr_max_x - loop_margin - over;
                    loop_bits |= 1;
                }
                else if (ply_x > app.scr_max_x - (loop_margin + 1))
                {
                    // Past the far edge the margin is 721. With max 6000, x 5300 gives over 21 and
                    // moves the player to 0 + 721 + 21 = 742.
                    int over = ply_x - (app.scr_max_x - (loop_margin + 1));
                    ply_x = app.scr_min_x + (loop_margin + 1) + over;
                    loop_bits |= 4;
                }
            }
            else if (app.scr_flg[63] == 0)
            {
                if (app.scr_now_x < app.scr_min_x)
                {
                    app.scr_now_x = app.scr_min_x;
                }
                else if (app.scr_now_x + app.scr_put_dot_size_x >= app.scr_max_x)
                {
                    app.scr_now_x = app.scr_max_x - app.scr_put_dot_size_x;
                }
            }
            // The same wrap test is repeated for the vertical axis, using bits 2 and 8 and a
            // margin of 720 on both sides.
            wrap = false;
            if (app.sys_save[30] == 0)
            {
                if (app.scr_loop_flg != 0 && (int)app.gchr_object_y[(int)app.plyIdx] == ply_y)
                {
                    wrap = true;
                }
            }
            else if (app.scr_loop_flg != 0)
            {
                wrap = true;
            }
            if (wrap)
            {
                if (ply_y < app.scr_min_y + loop_margin)
                {
                    int over = app.scr_min_y + loop_margin - ply_y;
                    ply_y = app.scr_max_y - loop_margin - over;
                    loop_bits |= 2;
                }
                else if (ply_y > app.scr_max_y - loop_margin)
                {
                    int over = ply_y - (app.scr_max_y - loop_margin);
                    ply_y = app.scr_min_y + loop_margin + over;
                    loop_bits |= 8;
                }
            }
            else if (app.scr_flg[63] == 0)
            {
                if (app.scr_now_y < app.scr_min_y)
                {
                    app.scr_now_y = app.scr_min_y;
                }
                else if (app.scr_now_y + app.scr_put_dot_size_y >= app.scr_max_y)
                {
                    app.scr_now_y = app.scr_max_y - app.scr_put_dot_size_y;
                }
            }
            // Any wrap moves the player by the jump distance and shifts the top objects by the
            // same offset. It also shifts the queued next position when one is set and
            // sys_save[28] is 1, or re-runs route search when sys_save[28] is 0.
            if (loop_bits != 0)
            {
                app.map_loop_worp_flg = true;
                int ofs_x, ofs_y;
                ofs_x = (ofs_y = 0);
                if ((loop_bits & 5) != 0)
                {
                    // Each offset is the wrapped position minus the current one, and it is only
                    // non-zero on an axis that wrapped.
                    ofs_x = ply_x - (int)app.gchr_x[(int)app.plyIdx];
                }
                if ((loop_bits & 10) != 0)
                {
                    ofs_y = ply_y - (int)app.gchr_y[(int)app.plyIdx];
                }
                this.map_top_obj_ofs_add(app, ofs_x, ofs_y);
                if (app.sys_save[28] == 1)
                {
                    if ((int)app.ply_next_pos_x != -1 || (int)app.ply_next_pos_y != -1)
                    {
                        this.ply_next_pos_add(app, ofs_x, ofs_y);
                    }
                }
                this.gctrl_chara_worp(app, app.plyIdx, (short)ply_x, (short)ply_y, (int)app.gchr_muki[(int)app.plyIdx]);
                if (app.sys_save[28] == 0)
                {
                    this.route_search_loop(app, loop_bits, loop_margin);
                }
            }
        }
        // A map narrower than the view is centred: a 600-dot-wide map with a 720-dot view gives
        // free_x = -120, so scr_now_x = scr_min_x - 60.
        free_x = app.scr_max_x - app.scr_min_x - ssizex;
        free_y = app.scr_max_y - app.scr_min_y - ssizey;
        if (free_x <= 0)
        {
            free_x /= 2;
            app.scr_now_x = app.scr_min_x + free_x;
        }
        if (free_y <= 0)
        {
            free_y /= 2;
            app.scr_now_y = app.scr_min_y + free_y;
        }
        // Wind on top objects is refreshed only when the horizontal camera position changed.
        if (app.map_top_obj_wind_flg != 0 && old_x != app.scr_now_x)
        {
            this.map_top_obj_wind_set(app, app.map_top_obj_wind_flg - 1);
        }
        app.add_scr_x_work = (app.add_scr_y_work = 0);
        if ((int)app.next_sroll_init > 0)
        {
            app.add_scr_y = (app.add_scr_x = 0);
        }
        // Setting mini_map_posi to -1 and map_rewrite_flg to 1 makes the next scr_map_write
        // recompute and redraw.
        this.mini_map_posi = -1;
        if (mode != 0)
        {
            app.add_scr_y_work = (app.add_scr_x_work = 0);
            app.add_scr_x = (app.add_scr_y = 0);
        }
        app.map_rewrite_flg = 1;
    }

    /// <summary>
    /// Moves the camera only as far as needed to keep (xpos, ypos) within half a cell of the screen
    /// centre. With a 60-dot cell and the centre at 500, xpos 560 gives diff 60 and the camera
    /// moves 30.
    /// </summary>
    private void gctrl_scroll_base_pos_get(gameSystem.GameLib app, int xpos, int ypos)
    {
        int diff = xpos - (app.scr_now_x + app.scr_put_dot_size_x / 2);
        if (diff > app.map_cel_size / 2)
        {
            app.scr_now_x += diff - app.map_cel_size / 2;
            if (app.scr_now_x > app.scr_max_x - app.scr_put_dot_size_x)
            {
                app.scr_now_x = app.scr_max_x - app.scr_put_dot_size_x;
            }
        }
        if (diff < -app.map_cel_size / 2)
        {
            // Here -map_cel_size / 2 is -30, so a diff of -50 moves the camera by -20. The camera
            // is then clamped at scr_min_x.
            app.scr_now_x += diff - -app.map_cel_size / 2;
            if (app.scr_now_x < app.scr_min_x)
            {
                app.scr_now_x = app.scr_min_x;
            }
        }
        diff = ypos - (app.scr_now_y + app.scr_put_dot_size_y / 2);
        if (diff > app.map_cel_size / 2)
        {
            app.scr_now_y += diff - app.map_cel_size / 2;
            if (app.scr_now_y > app.scr_max_y - app.scr_put_dot_size_y)
            {
                app.scr_now_y = app.scr_max_y - app.scr_put_dot_size_y;
            }
        }
        if (diff < -app.map_cel_size / 2)
        {
            app.scr_now_y += diff - -app.map_cel_size / 2;
            if (app.scr_now_y < app.scr_min_y)
            {
                app.scr_now_y = app.scr_min_y;
            }
        }
    }

    /// <summary>
    /// Returns the left camera edge that centres an object of width siz starting at xpos. With a
    /// 720-dot screen, xpos 1000 and siz 60, the result is 1000 - 330 = 670, clamped to the scroll
    /// range.
    /// </summary>
    private int gctrl_scroll_base_x_get(gameSystem.GameLib app, int xpos, int siz)
    {
        int pos = xpos - (app.scr_put_dot_size_x - siz) / 2;
        if (pos > app.scr_max_x - app.scr_put_dot_size_x)
        {
            pos = app.scr_max_x - app.scr_put_dot_size_x;
        }
        else if (pos < app.scr_min_x)
        {
            pos = app.scr_min_x;
        }
        return pos;
    }

    /// <summary>
    /// Vertical counterpart of gctrl_scroll_base_x_get, clamped to scr_min_y and scr_max_y -
    /// scr_put_dot_size_y.
    /// </summary>
    private int gctrl_scroll_base_y_get(gameSystem.GameLib app, int ypos, int siz)
    {
        int pos = ypos - (app.scr_put_dot_size_y - siz) / 2;
        if (pos > app.scr_max_y - app.scr_put_dot_size_y)
        {
            pos = app.scr_max_y - app.scr_put_dot_size_y;
        }
        else if (pos < app.scr_min_y)
        {
            pos = app.scr_min_y;
        }
        return pos;
    }

    /// <summary>
    /// Does nothing until a map is loaded. It draws on a mini-map request (999), a pending rewrite,
    /// or bit 0 of cptDrw. Before drawing, it moves scr_x/scr_y toward the target and applies the
    /// screen-shake offset.
    /// </summary>
    private void gctrl_scr_map_write(gameSystem.GameLib app, int xpos, int ypos, int put_mode)
    {
        if (app.map_size_x == 0)
        {
            return;
        }
        if (put_mode == 999 || app.map_rewrite_flg != 0 || (app.cptDrw & 1) != 0)
        {
            if (put_mode == 0 || put_mode == 999)
            {
                int delta_x = app.scr_now_x + app.add_scr_x - app.scr_x;
                int delta_y = app.scr_now_y + app.add_scr_y - app.scr_y;
                int dist_x = delta_x;
                int dist_y = delta_y;
                if (dist_x < 0)
                {
                    dist_x *= -1;
                }
                if (dist_y < 0)
                {
                    dist_y *= -1;
                }
                // The camera jumps straight to its target on a scroll-init request, on the -9999
                // unset marker, or when it is more than 300 dots away. Each jump uses up one
                // pending scroll-init count.
                if (app.next_sroll_init != 0 || app.scr_x == -9999 || dist_x > 300 || dist_y > 300)
                {
                    app.scr_x = app.scr_now_x + app.add_scr_x;
                    app.scr_y = app.scr_now_y + app.add_scr_y;
                    if (app.next_sroll_init > 0)
                    {
                        app.next_sroll_init -= 1;
                    }
                }
                else
                {
                    int max_step;
                    if (put_mode == 0 && app.scr_flg[13] != 0)
                    {
                        max_step = 600;
                    }
                    else
                    {
                        // The per-call step limit is 600 in follow mode, otherwise
                        // 60/cel_move_cnt. For example, cel_move_cnt 6 gives 10 dots, or 20 when
                        // running, when scr_flg[37] is set, or when player flag 1024 is set.
                        max_step = 60 / (int)gameSystem.cel_move_cnt;
                        if (app.worpWalk == 0 && !this.Scr_lock_chk(app) && app.pshChr == -1)
                        {
                            if (this.speed_max_chk(app) != 0 || app.scr_flg[37] != 0 || ((int)app.gchr_flg[(int)app.plyIdx] & 1024) != 0)
                            {
                                max_step = 60 / (int)gameSystem.cel_move_cnt * 2;
                            }
                        }
                    }
                    if (dist_x + (int)app.add_scr_x_work <= max_step)
                    {
                        app.scr_x = app.scr_now_x + app.add_scr_x;
                    }
                    else
                    {
                        // A step that would go past the limit is cut to max_step minus the work
                        // offset, and then given the sign of the remaining distance.
                        if (dist_x + (int)app.add_scr_x_work > max_step)
                        {
                            dist_x = max_step - (int)app.add_scr_x_work;
                        }
                        if (delta_x < 0)
                        {
                            dist_x *= -1;
                        }
                        app.scr_x += dist_x + (int)app.add_scr_y_work;
                    }
                    if (dist_y + (int)app.add_scr_y_work <= max_step)
                    {
                        app.scr_y = app.scr_now_y + app.add_scr_y;
                    }
                    else
                    {
                        if (dist_y + (int)app.add_scr_y_work > max_step)
                        {
                            dist_y = max_step - (int)app.add_scr_y_work;
                        }
                        if (delta_y < 0)
                        {
                            dist_y *= -1;
                        }
                        // Vertically the step is applied together with add_scr_y_work.
                        app.scr_y += dist_y + (int)app.add_scr_y_work;
                    }
                }
            }
            int shake_x;
            int shake_y;
            shake_x = (shake_y = 0);
            if (put_mode == 0 || put_mode == 1 || put_mode == 2 || put_mode == 3)
            {
                // While effect 7 runs, the map is offset by one of six shake_pos_tbl entries,
                // chosen by the elapsed effect time modulo 6.
                if (app.efe_draw_flg == 7 && app.efe_draw_time > 1)
                {
                    int shake_idx = (int)((int)app.efe_draw_st_time - app.efe_draw_time) % 6;
                    shake_x = (int)this.shake_pos_tbl[shake_idx][0];
                    shake_y = (int)this.shake_pos_tbl[shake_idx][1];
                    if (put_mode == 0)
                    {
                        // In the main layer, the whole screen is first filled with colour 0 so the
                        // strip exposed by the shake offset is covered.
                        this.__setColor(app, 0);
                        this.shared_data.fill_tex_no = -1;
                        this._fillRect(-this.screen_ofx, -this.screen_ofy, this.screen_width, this.screen_height);
                    }
                }
            }
            this.gctrl_map_write(app, (int)app.map_rewrite_flg, xpos, ypos, app.scr_x + shake_x, app.scr_y + shake_y, (int)app.scr_put_size_x, (int)app.scr_put_size_y, put_mode);
        }
    }

    /// <summary>
    /// Draws the cells covering sizex by sizey cells, starting at screen position (wx, wy) for
    /// world dot position (sx, sy). The first row and column are clipped to the sub-cell offset.
    /// Modes: 0 is the base layer, 1–3 are overlay layers, 999 is the scaled mini map and 99 skips
    /// the clipped last cells.
    /// </summary>
    private void gctrl_map_write(gameSystem.GameLib app, int mode, int wx, int wy, int sx, int sy, int sizex, int sizey, int put_mode)
    {
        if (app.map_size_x == 0)
        {
            return;
        }
        // Screen offsets are subtracted so the coordinates match the screen-relative fill and draw
        // calls.
        wx -= this.screen_ofx;
        wy -= this.screen_ofy;
        int end_x = wx + 60 * sizex;
        int end_y = wy + 60 * sizey;
        int put_w = 60;
        int put_h = 60;
        int ofs_x;
        // The offset inside a cell is kept in 0–59 for negative positions too: sx = -70 gives 70 %
        // 60 = 10, then 60 - 10 = 50, and -70 = -2*60 + 50.
        if (sx < 0)
        {
            ofs_x = 60 - -sx % 60;
            ofs_x %= 60;
        }
        else
        {
            ofs_x = sx % 60;
        }
        if (ofs_x != 0)
        {
            put_w = 60 - ofs_x;
        }
        int ofs_y;
        if (sy < 0)
        {
            ofs_y = 60 - -sy % 60;
            ofs_y %= 60;
        }
        else
        {
            ofs_y = sy % 60;
        }
        if (ofs_y != 0)
        {
            put_h = 60 - ofs_y;
        }
        int first_put_h = put_h;
        // Cell indexes use floor division: (-70 - 59) / 60 = -2 and (-60 - 59) / 60 = -1, where
        // plain C# division would give -1 and -1.
        if (sx < 0)
        {
            sx = (sx - 59) / 60;
        }
        else
        {
            sx /= 60;
        }
        if (sy < 0)
        {
            sy = (sy - 59) / 60;
        }
        else
        {
            sy /= 60;
        }
        int start_wy = wy;
        int start_sy = sy;
        int first_ofs_y = ofs_y;
        // Cells outside the scroll range in cell units count as off-map and use the off-map rules
        // below.
        int min_cx = app.scr_min_x / 60;
        int max_cx = app.scr_max_x / 60;
        int min_cy = app.scr_min_y / 60;
        int max_cy = app.scr_max_y / 60;
        this.__setColor(app, 0);
        if (put_mode == 999)
        {
            // For the mini map the drawn extent shrinks by the zoom factor, and each cell advances
            // by 60 / zoom dots.
            end_x /= (int)app.mini_map_zoom;
            end_y /= (int)app.mini_map_zoom;
        }
        int old_flag_3gs = this.shared_data.sys_flag_3gs;
        int anim_mode = put_mode;
        int png_idx = 0;
        int anim_tbl_idx = 9999;
        if (put_mode == 999)
        {
            // The mini map keeps 3gs enabled when it was on, reduced to 1. Other modes draw with
            // it off, and the saved value is restored at the end.
            if (old_flag_3gs != 0)
            {
                this.shared_data.sys_flag_3gs = 1;
            }
            else
            {
                this.shared_data.sys_flag_3gs = 0;
            }
        }
        else
        {
            this.shared_data.sys_flag_3gs = 0;
            // Modes 2 and 3 share animation table 2.
            if (anim_mode >= 2)
            {
                anim_mode = 2;
            }
            png_idx = this.gctrl_map_png_idx_get(app);
            // Tile animation is used only when scr_flg[139] is 0, png_idx is in the table, and its
            // first entry is not the -1 sentinel. Otherwise anim_tbl_idx stays 9999, meaning none.
            if (app.scr_flg[139] == 0 && png_idx >= 0 && png_idx < this.map_ani_ofs_tbl.Length)
            {
                if (this.map_ani_ofs_tbl[png_idx][anim_mode][0][0] != -1)
                {
                    anim_tbl_idx = png_idx;
                }
            }
        }
        // When zoomed, the drawn area grows by half the cell count on each side: sizex 12 adds 6
        // cells (360 dots) to the left and 6 to the right.
        if (this.layer_zoom[1] != 1f || this.zoom_normal_flg != 0)
        {
            int extra = (sizex + 1) / 2;
            wx -= extra * 60;
            sx -= extra;
            end_x += extra * 60;
            extra = (sizey + 1) / 2;
            wy -= extra * 60;
            sy -= extra;
            end_y += extra * 60;
            start_wy = wy;
            start_sy = sy;
        }
        int k;
        // 65535 reads as -1 when cast to short, so off-map cells count as empty unless an area
        // pattern is found.
        int over_ptn = 65535;
        if (put_mode == 0)
        {
            // map_over_ptn_tbl rows hold (area, pattern) pairs, matched against the player's area.
            // A pattern of 500 or more selects a looping row whose entry 0 is the frame wait: with
            // {10, a, b, c} and sysTim 25, it picks 25/10 % 3 = 2, which is c.
            int area = this.map_stop_area_chk(app, (int)app.gchr_x[(int)app.plyIdx], (int)app.gchr_y[(int)app.plyIdx]);
            k = 0;
            while (k < this.map_over_ptn_tbl[(int)app.scr_hensu[460]].Length)
            {
                if (this.map_over_ptn_tbl[(int)app.scr_hensu[460]][k] == area)
                {
                    over_ptn = (int)this.map_over_ptn_tbl[(int)app.scr_hensu[460]][k + 1];
                    if (over_ptn < 500)
                    {
                        break;
                    }
                    over_ptn -= 500;
                    over_ptn = (int)this.map_over_loop_ptn_tbl[over_ptn][1 + (int)(app.sysTim / (int)this.map_over_loop_ptn_tbl[over_ptn][0]) % (this.map_over_loop_ptn_tbl[over_ptn].Length - 1)];
                    break;
                }
                else
                {
                    k += 2;
                }
            }
        }
        this.set_tex_pofs(0.5f);
        // Columns are the outer loop. Each column restarts the row state, so only the first row of
        // every column is clipped by the vertical offset.
        int px = wx;
        while (px < end_x)
        {
            wy = start_wy;
            sy = start_sy;
            ofs_y = first_ofs_y;
            put_h = first_put_h;
            int py = wy;
            while (py < end_y)
            {
                int parts;
                // Off-map cells draw nothing in overlay modes 1–3. In other modes they take the
                // area pattern.
                if (sy < min_cy || sy >= max_cy || sx < min_cx || sx >= max_cx)
                {
                    if (put_mode == 1 || put_mode == 2 || put_mode == 3)
                    {
                        parts = -1;
                    }
                    else
                    {
                        parts = over_ptn;
                    }
                }
                else if (put_mode == 1 || put_mode == 2)
                {
                    parts = (int)app.map_ex_data[sx][sy];
                    // The -1 empty marker is kept as int -1 for the later parts != -1 test, and
                    // other values are reduced to 16 bits.
                    if ((short)parts != -1)
                    {
                        parts &= 65535;
                    }
                }
                else if (put_mode == 3)
                {
                    parts = (int)app.map_ex2_data[sx][sy];
                    if ((short)parts != -1)
                    {
                        parts &= 65535;
                    }
                }
                else
                {
                    parts = ((int)app.map_data_put[sx][sy] & 65535);
                    // While scr_hensu[1257] is positive, the part listed in this map's
                    // kakusi_yuka_tbl row is drawn as its replacement part.
                    if (app.scr_hensu[1257] > 0 && parts == (int)this.kakusi_yuka_tbl[png_idx][0])
                    {
                        parts = (int)this.kakusi_yuka_tbl[png_idx][1];
                    }
                }
                // Empty cells in the base layer use this map's null part from
                // map_null_parts_idx_tbl.
                if ((short)parts == -1 && put_mode == 0)
                {
                    parts = ((int)this.map_null_parts_idx_tbl[(int)app.null_parts_map_num] & 65535);
                }
                // A part that is still empty is passed as -1 in modes 0 and 999. Overlay modes
                // skip it.
                if ((short)parts == -1)
                {
                    if (put_mode == 0)
                    {
                        this.drawImageMap(app, -1, px, py, ofs_x, ofs_y, put_w, put_h);
                    }
                    else if (put_mode == 999)
                    {
                        this.drawImageMapSml(app, -1, px, py, ofs_x, ofs_y, put_w, put_h);
                    }
                }
                else
                {
                    if (put_mode != 999 && anim_tbl_idx != 9999)
                    {
                        for (int u = 0; u < this.map_ani_ofs_tbl[anim_tbl_idx][anim_mode].Length; u++)
                        {
                            // An entry holds the base part, the wait, then the alternate frames,
                            // and the base counts as frame 0. For {100, 8, 101, 102}, sysTim 20
                            // gives 20/8 % 3 = 2, so part 102 is drawn.
                            int frames = this.map_ani_ofs_tbl[anim_tbl_idx][anim_mode][u].Length - 2 + 1;
                            short ani_parts = this.map_ani_ofs_tbl[anim_tbl_idx][anim_mode][u][0];
                            int wait = (int)this.map_ani_ofs_tbl[anim_tbl_idx][anim_mode][u][1];
                            if (ani_parts == parts)
                            {
                                // Frame 0 keeps the base part and does not stop the scan, so later
                                // entries are still checked.
                                k = app.sysTim / wait % frames;
                                if (k != 0)
                                {
                                    parts = (int)this.map_ani_ofs_tbl[anim_tbl_idx][anim_mode][u][2 + k - 1];
                                    break;
                                }
                            }
                        }
                    }
                    if (put_mode == 0)
                    {
                        this.drawImageMap(app, parts, px, py, ofs_x, ofs_y, put_w, put_h);
                    }
                    else if (put_mode == 999)
                    {
                        this.drawImageMapSml(app, parts, px, py, ofs_x, ofs_y, put_w, put_h);
                    }
                    else if (sx >= 0 && sy >= 0)
                    {
                        if (parts != -1)
                        {
                            // Layers 1 and 2 split the overlay at map_kabuse_start_tbl times 17:
                            // with an entry of 5, layer 1 draws parts 85 and up, and layer 2 draws
                            // parts below 85.
                            if (put_mode == 1 && parts >= (int)this.map_kabuse_start_tbl[(int)app.null_parts_map_num] * 17)
                            {
                                this.drawImageMapUP(app, parts, px, py, ofs_x, ofs_y, put_w, put_h);
                            }
                            else if (put_mode == 2 && parts < (int)this.map_kabuse_start_tbl[(int)app.null_parts_map_num] * 17)
                            {
                                this.drawImageMapUP(app, parts, px, py, ofs_x, ofs_y, put_w, put_h);
                            }
                            else if (put_mode == 3)
                            {
                                this.drawImageMapUP(app, parts, px, py, ofs_x, ofs_y, put_w, put_h);
                            }
                        }
                    }
                }
                // Only the first cell uses the sub-cell offset. The last cell's height is cut so
                // drawing stops at end_y.
                ofs_y = 0;
                // On the mini map, advances are divided by the zoom, and the overflow is scaled
                // back to source dots: with zoom 2, a full cell advances 30.
                if (put_mode == 999)
                {
                    py += put_h / (int)app.mini_map_zoom;
                    put_h = 60;
                    if (py + 60 / (int)app.mini_map_zoom > end_y)
                    {
                        int over = py + 60 / (int)app.mini_map_zoom - end_y;
                        over *= (int)app.mini_map_zoom;
                        put_h -= over;
                    }
                }
                else
                {
                    py += put_h;
                    put_h = 60;
                    if (py + 60 > end_y)
                    {
                        // Mode 99 jumps to the end instead of drawing a clipped last cell, which
                        // ends the loop.
                        if (put_mode != 99)
                        {
                            int over = py + 60 - end_y;
                            put_h -= over;
                        }
                        else
                        {
                            py = end_y;
                        }
                    }
                }
                sy++;
            }
            ofs_x = 0;
            if (put_mode == 999)
            {
                px += put_w / (int)app.mini_map_zoom;
                put_w = 60;
                if (px + 60 / (int)app.mini_map_zoom > end_x)
                {
                    int over = px + 60 / (int)app.mini_map_zoom - end_x;
                    over *= (int)app.mini_map_zoom;
                    put_w -= over;
                }
            }
            else
            {
                px += put_w;
                put_w = 60;
                if (px + 60 > end_x)
                {
                    if (put_mode != 99)
                    {
                        int over = px + 60 - end_x;
                        put_w -= over;
                    }
                    else
                    {
                        px = end_x;
                    }
                }
            }
            sx++;
        }
        this.set_tex_pofs(0f);
        // Only the base layer sorts and sends the sprite requests queued while drawing.
        if (put_mode == 0)
        {
            this.SprReqSort(0, (int)this.shared_data.spr_req_cnt);
            this.SprReqTrans(0, (int)this.shared_data.spr_req_cnt, 0);
        }
        this.shared_data.sys_flag_3gs = old_flag_3gs;
    }
}
