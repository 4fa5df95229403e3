/*
 * Interprets one script message string: it draws the visible text and carries out the control
 * codes embedded in it. Plain characters collect into a pending run, menu_str, which goes to
 * code_string_draw when a newline, color, button or icon code, the reveal limit or the end of the
 * text forces a flush. Each '%' code is dispatched on its letter. It reads its arguments either as
 * fixed-width digits or through str_num_get, which shares the cursor app.str_num_idx and the
 * terminator in app.str_end_cod, so every code sets that cursor before reading and copies it back
 * into the loop index afterward. put_cnt selects the pass: 0xfffe draws nothing, 0xfffe and 0xffff
 * let state-changing codes run, and smaller values draw only that many characters. Most state
 * changes check and then set a bit mask or once-flag kept on app before they apply.
 */
using System;
using UnityEngine;

public partial class gameSystem
{
    /// <summary>
    /// Walks menustr from start for at most len loop steps, with lines addH apart (the font height
    /// when 0). When strW is positive, a run that reaches strW wraps onto the next line. Returns 1
    /// when an E, e or T code was read, -1 when the loop index ran past the end of menustr, and
    /// otherwise 0, for example when len or the reveal limit stopped the walk.
    /// </summary>
    private int _code_drawString(GameLib app, string menustr, int start, int len, int x, int y, int put_flg, int put_cnt, int addH = 0, int strW = 0)
    {
        // Set to 1 by the E, e and T codes and returned before the end-of-text result is
        // considered.
        int ret = 0;
        // Style value handed to every code_string_draw call: taken from the 0x7000 bits of
        // put_flg, replaced by %B, and set to 2 by the opening %@ mark of the selected choice.
        int num;
        // Low byte of put_flg. While it is nonzero, the per-character draw at the loop end is held
        // back, and a later code or the first plain character after %G recomputes x from
        // app.cur_msg_len and clears it.
        int center;
        // Color index for drawing: bits 8-11 of put_flg at first, then replaced by %C (the item
        // color for %C7) and by %w when variable 479 is set.
        int col;
        // Width passed to NumKeta and StrKeta; nothing in this method changes it from 0.
        int keta;
        // Left margin: every newline puts the pen back here.
        int stockX;
        // Cached length of menustr; the main loop and the %m continuation scan stop at it.
        int men_max;
        int i, j;
        int k = 0;
        // Main argument of the current code. It starts as the single digit after the code letter
        // (0 when there is none), is then overwritten by whatever the code parses, and %j reuses
        // it as a failed-condition marker.
        int number = 0;
        // Second argument of most codes, such as a flag value, a bust-up image, a sound id or a
        // warp map.
        int taihi = 0;
        // Further parsed arguments. The jump codes put x, y and facing in prm_c, prm_b and prm_a,
        // and %j also uses prm_d and prm_e for map and label.
        int prm_a = 0;
        int prm_b = 0;
        int prm_c = 0;
        int prm_d = 0;
        int prm_e = 0;
        int idx = 0;
        // Character index that a %m code moves, after the 249-256 indirections.
        int target = 0;
        int val_x = 0;
        int val_y = 0;
        int work = 0;
        // Number of waypoints built in the app.wk_move_* arrays for the current %m code; it
        // becomes the path length on commit.
        int move_cnt = 0;
        // Facing 0-3 for %t, and the value OR-ed into app.move_act_flg by %m.
        int dir_act = 0;
        // Set by a '+L' continuation in %m; it is stored per movement slot and names the looping
        // character.
        int loop_flg = 0;
        // Pixel fractions of a tile for %t, from the decimal part of its X and Y values.
        int fx = 0;
        int fy = 0;
        // Set when an 'H' follows the opening character of a jump code, so the label number is
        // used as a variable index instead.
        int jmpH = 0;
        // Set when the jump label is preceded by a quote; it selects jump kind 3.
        int jmpOld = 0;
        // Cursor saved before each optional %Z argument so it can be restored when the argument is
        // absent.
        int strNumIdxBak = 0;
        int ofs_y = 0;
        // Count of plain characters gathered so far; the draw check at the loop end compares it
        // with put_cnt to stop after that many.
        int put_cnt_new = 0;
        // Set only when put_cnt arrives as 0xfffff. It enables %v, %l, the %E set-up, %a and the
        // commit of %m paths.
        int do_put_flg;
        // Set by %v when do_put_flg is on. Later %l codes then take their shake path, and %N skips
        // its name-window change.
        int shake_flg = 0;
        // Three-digit code from the latest %N in this call, passed to req_name_bust_up by %l; it
        // stays -1 until a %N is read.
        int name_cod = -1;
        // The shake fields stay -1 unless a shaking %l fills them for req_name_bust_up.
        int shk_pos = -1;
        int shk_num = -1;
        int shk_type = -1;
        int shk_prm1 = -1;
        int shk_prm2 = -1;
        // Shake offsets read by %l; they stay -1 outside the shake path.
        int dx = -1;
        int dy = -1;
        string menu_str;
        char ch;
        char end_cod;
        char sub_cod;
        bool move_go;
        bool move_next;
        // Scratch builder used to append to menu_str. Its length is reset to 0 after each use, so
        // no text carries from one append to the next.
        System.Text.StringBuilder x_old_str = new System.Text.StringBuilder();
        // Set by %G so that the first plain character, not the code itself, computes the centered
        // x from app.cur_msg_len.
        bool center_wait = false;
        // Set by the width wrap. It makes the next step act as '\n' without consuming a character.
        bool new_line = false;

        if (addH == 0)
        {
            addH = app.fontHeight;
        }

        do_put_flg = 0;
        // 0xffffffff >> 12 is 0xfffff. That value turns on do_put_flg and is replaced by 0xffff -
        // 1 = 0xfffe, so the call runs the no-draw, state-changing pass with the do_put_flg codes
        // enabled as well.
        if (put_cnt == (0xffffffff >> 12))
        {
            do_put_flg = 1;
            put_cnt = (0xffff - 1);
        }

        if (len == 0)
        {
            // A zero len is replaced by SYS_KEY_BUTTON_OFF as the step limit.
            len = SYS_KEY_BUTTON_OFF;
        }
        stockX = x;
        // put_flg packs four fields. For example 0x8305 gives center 5, col 3 and num 0, and
        // leaves put_flg at 0x8000. Only bit 15 survives, and from here on put_flg > 0 means each
        // character is drawn as soon as it is gathered.
        num = (put_flg & 0x7000) >> KEY_DIR_SC_UP;
        center = put_flg & 0xff;
        col = (put_flg & 0xf00) >> 8;
        put_flg &= 0x8000;
        menu_str = "";
        keta = 0;
        // With bit 15 set and a centering value, half the width of the raw menustr is taken off x
        // up front, so the whole string is centered on the given x.
        if (put_flg > 0 && center != 0)
        {
            x -= get_str_width(menustr) >> 1;
        }

        men_max = menustr.Length;
        // j counts loop steps, not characters: a whole control code with its arguments is one
        // step. i starts at start and is moved by each code past what it reads.
        for (i = start, j = 0; i < men_max && j < len; i++, j++)
        {
            ch = menustr[i];
            // After a wrap, i steps back so the character at this position is read again on the
            // next step, and this step is treated as a newline instead.
            if (new_line)
            {
                new_line = false;
                i--;
                ch = '\n';
            }
            else if (ch == '\\')
            {
                // A backslash makes the following character the one handled. 'n' becomes a
                // newline; any other character goes through the switch as if it had no backslash,
                // so a backslash before '%' still starts a code.
                i++;
                ch = menustr[i];
                if (ch == 'n')
                {
                    ch = '\n';
                }
            }
            switch (ch)
            {
                case '\n':
                    // The pending run is drawn unless drawing is suppressed. It is then cleared in
                    // every pass, so text never carries from one line to the next.
                    if (put_cnt != 0xfffe && menu_str.Length > 0)
                    {
                        code_string_draw(
                            app,
                            menu_str,
                            x,
                            y,
                            col,
                            center,
                            num
                        );
                    }
                    // The pen moves down by addH and back to the left margin kept in stockX.
                    y += addH;
                    x = stockX;
                    menu_str = "";
                    break;
                case '%':
                    // The loop index moves to the code letter, so the text must have a letter
                    // after '%'. If the character after the letter is a digit, number is that
                    // character minus KEY_DIR_SHARP, and otherwise 0. i is left on the character
                    // after the letter: one-digit codes let the loop increment skip it, and codes
                    // without arguments step back with i--.
                    ch = menustr[++i];
                    if (menustr.Length > i + 1 && menustr[i + 1] >= '0' && menustr[i + 1] <= '9')
                    {
                        number = menustr[i + 1] - KEY_DIR_SHARP;
                    }
                    else
                    {
                        number = 0;
                    }
                    i++;
                    switch (ch)
                    {
                        // %v takes no argument and only acts when do_put_flg is set. It must come
                        // before %l or %N in the text to affect them.
                        case 'v':
                            if (do_put_flg != 0)
                            {
                                shake_flg = 1;
                            }
                            i--;
                            break;
                        // Each %@ stores a screen point for a choice. An even app.uin_cnt writes
                        // x,y into slots 0-1 of row uin_cnt / 2 and an odd one into slots 2-3, so
                        // two marks bracket one choice; uin_cnt 3, for instance, writes row 1,
                        // slots 2 and 3. x is measured after the pending run, so the point is
                        // where the next character would be drawn.
                        case '@':
                            if (put_cnt != 0xfffe)
                            {
                                ofs_y = 0;
                                k = (app.uin_cnt & 1) * 2;
                                app.uin_posi[app.uin_cnt / 2][k] = (short)(get_str_width(menu_str) + x);
                                app.uin_posi[app.uin_cnt / 2][k + 1] = (short)y;
                                // The opening mark of the row equal to app.sel_idx switches the
                                // draw style to 2 for the text drawn after it in this call.
                                if (app.uin_cnt % 2 == 0 && app.sel_idx == app.uin_cnt / 2)
                                {
                                    num = 2;
                                }
                                app.uin_cnt++;
                                // In a partial reveal pass (put_cnt below 0xfffe), reaching a
                                // choice mark sets the message counter to its max. It also raises
                                // put_cnt to 1980, so the remaining characters are no longer held
                                // back by the reveal limit.
                                if (put_cnt < 0xffff)
                                {
                                    app.scr_msg_put_cnt = app.scr_msg_cnt_max;
                                    put_cnt = 1980;
                                }
                            }
                            i--;
                            break;
                        // %~ consumes the three characters that follow the letter: the one i
                        // already points at, two more here, and the loop increment.
                        case '~':
                            i += 2;
                            break;
                        case 'F':
                        case 'f':
                        case 'U':
                        case 'D':
                            // Flag codes take parenthesized arguments. %F(n,v) sets flag n to v,
                            // %f(n,v) adds v to it, %U(n) sets it to 1 and %D(n) to 0. The
                            // arguments are parsed in every pass, so the loop index always moves
                            // past them even when the change is skipped.
                            app.str_num_idx = i + 1;
                            taihi = 0;
                            switch (ch)
                            {
                                case 'f':
                                case 'F':
                                    number = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                    taihi = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                    break;
                                default:
                                    number = str_num_get(app, menustr, app.str_num_idx, ")", 0);
                                    break;
                            }
                            // str_num_get leaves app.str_num_idx after the arguments. i is set one
                            // before it because the loop increment adds one.
                            i = (app.str_num_idx - 1);
                            // Flags change only in state-changing passes and only when bit
                            // mes_flg_cnt of app.mes_flg_bit is clear. Applying a change sets that
                            // bit, advances the counter and raises app.chrMakChk; a skipped
                            // occurrence leaves the counter where it is.
                            if (put_cnt >= 0xfffe && (app.mes_flg_bit & (1 << app.mes_flg_cnt)) == 0)
                            {
                                switch (ch)
                                {
                                    case 'U':
                                        taihi = 1;
                                        break;
                                    case 'f':
                                        // Example: with flag 12 holding 3, %f(12,2) stores 5
                                        // through scr_flg_set.
                                        taihi += app.scr_flg[number];
                                        break;
                                }
                                scr_flg_set(app, number, taihi);
                                app.chrMakChk = true;
                                app.mes_flg_bit |= (1 << app.mes_flg_cnt);
                                app.mes_flg_cnt++;
                            }
                            break;
                        // %H(n,v) sets variable n to v. %A(n,v) adds v to the current value and
                        // passes the sum through hensu_min_max_chk for variable n before storing
                        // it. The guard uses app.mes_hen_bit and app.mes_hen_cnt in the same
                        // set-then-advance way as the flag codes.
                        case 'A':
                        case 'H':
                            app.str_num_idx = i + 1;
                            number = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                            taihi = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                            i = (app.str_num_idx - 1);
                            if (put_cnt >= 0xfffe && (app.mes_hen_bit & (1 << app.mes_hen_cnt)) == 0)
                            {
                                if (ch == 'A')
                                {
                                    taihi += app.scr_hensu[number];
                                    taihi = hensu_min_max_chk(number, taihi);
                                }
                                scr_hensu_set(app, number, taihi);
                                app.chrMakChk = true;
                                app.mes_hen_bit |= (1 << app.mes_hen_cnt);
                                app.mes_hen_cnt++;
                            }
                            break;
                        // %Wd appends the number in app.code_put_work[d], formatted by NumKeta, to
                        // the pending run, so it is drawn together with the surrounding text.
                        case 'W':
                            x_old_str.Append(menu_str);
                            x_old_str.Append(NumKeta(app, app.code_put_work[number], keta));
                            menu_str = x_old_str.ToString();
                            x_old_str.Length = 0;
                            break;
                        // %wd appends text from app.code_put_work_str. Digits 0 and 1 use that
                        // index and shift x left by half the width of the whole pending run,
                        // centering it on the current x. Digits 2-4 map to indexes 0-2 without the
                        // shift, and 5 and above keep their value and also skip the shift.
                        case 'w':
                            k = 0;
                            if (number >= 2)
                            {
                                if (number < 5)
                                {
                                    number -= 2;
                                }
                                k = 1;
                            }
                            x_old_str.Append(menu_str);
                            x_old_str.Append(StrKeta(app, app.code_put_work_str[number], keta));
                            menu_str = x_old_str.ToString();
                            x_old_str.Length = 0;
                            if (k == 0)
                            {
                                x -= get_str_width(menu_str) >> 1;
                            }
                            //宝箱（武器チェンジ）
                            if (app.scr_hensu[479] != 0 && put_cnt != 0xfffe)
                            {
                                // When variable 479 is nonzero and drawing is on, the run takes
                                // the item color. If app.tbox_wep_idx is set, bits 8-15 of
                                // variable 1865 + tbox_wep_idx - 1 go to get_wep_slot_num, and a
                                // positive count draws the option panel at x 409 - (count - 1) *
                                // 84, y 336: 1 slot draws at 409 and 3 at 241.
                                col = app.item_col_idx;
                                if (app.tbox_wep_idx > 0)
                                {
                                    taihi = get_wep_slot_num(app, (short)((app.scr_hensu[1865 + app.tbox_wep_idx - 1] >> 8) & 0xff));
                                    if (taihi > 0)
                                    {
                                        wep_option_draw(
                                            app,
                                            409 - (taihi - 1) * 84,
                                            336,
                                            (short)((app.scr_hensu[1865 + app.tbox_wep_idx - 1] >> 8) & 0xff),
                                            3,
                                            100
                                        );
                                    }
                                }
                            }
                            break;
                        // %Cd changes the text color. Text gathered before it is drawn first in
                        // the old color, but only when drawing is on, the run is not empty and bit
                        // 15 of put_flg is clear. That holds before the first color, button or
                        // icon code or after %G; with bit 15 set each character has already been
                        // drawn.
                        case 'C':
                            if (put_cnt != 0xfffe && put_flg == 0 && menu_str.Length > 0)
                            {
                                if (center != 0)
                                {
                                    // For %C7 with no item icon pattern, the icon width is taken
                                    // off the measured length before centering, since the icon
                                    // draw below needs a pattern.
                                    if (number == 7 && app.item_col_idx2 == -1)
                                    {
                                        app.cur_msg_len -= (short)getItemIconSize();
                                    }
                                    //横幅を考慮した中央揃えにする
                                    x = 0 - screen_ofx + (961 + screen_ofx * 2) / 2 - app.cur_msg_len / 2;
                                    // In this window state the center is taken as 480 directly,
                                    // without screen_ofx.
                                    if (app.scr_msg_disp_up_flg == 0 && app.scr_msg_wait == 2)
                                    {
                                        //会話ウインドウが出ている
                                        x = 480 - app.cur_msg_len / 2;
                                    }
                                    // The measured length and the centering value are used once.
                                    // After this the text runs left to right from the new x.
                                    app.cur_msg_len = 0;
                                    center = 0;
                                }
                                code_string_draw(
                                    app,
                                    menu_str,
                                    x,
                                    y + ofs_y,
                                    col,
                                    center,
                                    num
                                );
                                // x advances by the drawn width so the next run starts where this
                                // one ended.
                                x += get_str_width(menu_str);
                                menu_str = "";
                            }
                            else if (center != 0)
                            {
                                // Without a pending run to draw, the color code settles any
                                // pending centering itself, using the same icon-width adjustment.
                                if (number == 7 && app.item_col_idx2 == -1)
                                {
                                    app.cur_msg_len -= (short)getItemIconSize();
                                }
                                center = 0;
                                //横幅を考慮した中央揃えにする
                                x = 0 - screen_ofx + (961 + screen_ofx * 2) / 2 - app.cur_msg_len / 2;
                                // With the window shown, centering uses row uin_cnt_max - 2 of
                                // sel_btn_pos_tbl instead, and keeps the screen-center x when that
                                // row index would be negative.
                                if (app.scr_msg_disp_up_flg == 0 && app.scr_msg_wait == 2)
                                {
                                    //会話ウインドウが出ている
                                    k = app.uin_cnt_max - 2;
                                    if (k >= 0)
                                    {
                                        // x = base + choice * step + width / 2 - cur_msg_len / 2 -
                                        // cur_msg_len / 2, taking the choice from uin_cnt / 2. For
                                        // example base 100, step 250, width 200, uin_cnt 2 and
                                        // cur_msg_len 60 give 100 + 250 + 100 - 30 - 30 = 390.
                                        x = sel_btn_pos_tbl[k, 0] + app.uin_cnt / 2 * sel_btn_pos_tbl[k, 2] +
                                       sel_btn_pos_tbl[k, 1] / 2 - app.cur_msg_len / 2 - app.cur_msg_len / 2;
                                    }
                                }
                                app.cur_msg_len = 0;
                            }
                            // %C7 uses the colors set by %i or %I. If an icon pattern is known, it
                            // is drawn 3 pixels above the line at x + app.cur_ofs_x (moved by %L)
                            // with size KEY_DIR_26, and x advances by KEY_DIR_16 for the text
                            // after it. Other digits pick that color number directly.
                            if (number == 7)
                            {
                                if (put_cnt != 0xfffe && app.item_col_idx2 != -1)
                                {
                                    if (app.scr_hensu[479] == 0)
                                    {
                                        draw_ptn_sub(app, app.item_col_idx2, x + app.cur_ofs_x, y + ofs_y - 3, KEY_DIR_26, KEY_DIR_26, 0);
                                        x += KEY_DIR_16;
                                    }
                                    else
                                    {
                                        draw_ptn_sub(app, app.item_col_idx2, x + app.cur_ofs_x, y + ofs_y - 3, KEY_DIR_26, KEY_DIR_26, 0);
                                        x += KEY_DIR_16;
                                    }
                                }
                                col = app.item_col_idx;
                            }
                            else
                            {
                                col = number;
                            }
                            // Setting bit 15 makes each following character draw as it is
                            // gathered, through the check at the loop end, as long as center is 0.
                            put_flg = 0x8000;
                            break;
                        // %Y0 and %Y1 draw pattern 236 or 235 at full scale in the text flow and
                        // advance x by KEY_DIR_16. Other digits only do the flush and centering
                        // shared with %C.
                        case 'Y':
                            if (put_cnt != 0xfffe && put_flg == 0 && menu_str.Length > 0)
                            {
                                if (center != 0)
                                {
                                    //横幅を考慮した中央揃えにする
                                    x = 0 - screen_ofx + (961 + screen_ofx * 2) / 2 - app.cur_msg_len / 2;
                                    if (app.scr_msg_disp_up_flg == 0 && app.scr_msg_wait == 2)
                                    {
                                        //会話ウインドウが出ている
                                        x = 480 - app.cur_msg_len / 2;
                                    }
                                    app.cur_msg_len = 0;
                                    center = 0;
                                }
                                code_string_draw(
                                    app,
                                    menu_str,
                                    x,
                                    y + ofs_y,
                                    col,
                                    center,
                                    num
                                );
                                x += get_str_width(menu_str);
                                menu_str = "";
                            }
                            else if (center != 0)
                            {
                                center = 0;
                                //横幅を考慮した中央揃えにする
                                x = 0 - screen_ofx + (961 + screen_ofx * 2) / 2 - app.cur_msg_len / 2;
                                if (app.scr_msg_disp_up_flg == 0 && app.scr_msg_wait == 2)
                                {
                                    //会話ウインドウが出ている
                                    k = app.uin_cnt_max - 2;
                                    if (k >= 0)
                                    {
                                        x = sel_btn_pos_tbl[k, 0] + app.uin_cnt / 2 * sel_btn_pos_tbl[k, 2] +
                                       sel_btn_pos_tbl[k, 1] / 2 - app.cur_msg_len / 2 - app.cur_msg_len / 2;
                                    }
                                }
                                app.cur_msg_len = 0;
                            }
                            if (number == 0)
                            {
                                if (put_cnt != 0xfffe)
                                {
                                    draw_ptn_sub(app, 236, x, y + ofs_y, 100, 100, 0);
                                    x += KEY_DIR_16;
                                }
                            }
                            else if (number == 1 && put_cnt != 0xfffe)
                            {
                                draw_ptn_sub(app, 235, x, y + ofs_y, 100, 100, 0);
                                x += KEY_DIR_16;
                            }
                            put_flg = 0x8000;
                            break;
                        // %G starts a centered line. x goes to the screen center (480 with the
                        // window shown) and bit 15 of put_flg is cleared so characters are held.
                        // center_wait then defers the final x to the first plain character, which
                        // subtracts half of app.cur_msg_len.
                        case 'G':
                            x = 0 - screen_ofx + (961 + screen_ofx * 2) / 2;
                            if (app.scr_msg_disp_up_flg == 0 && app.scr_msg_wait == 2)
                            {
                                //会話ウインドウが出ている
                                x = 480;
                            }
                            put_flg = 0;
                            center = 1;
                            center_wait = true;
                            // %G0 in a partial reveal pass with scr_msg_wait 2 sets the message
                            // counter to its max and drops the deferred x. center stays 1 and is
                            // passed to code_string_draw with the center x.
                            if (put_cnt < 0xfffd && number == 0 && app.scr_msg_wait == 2)
                            {
                                app.scr_msg_put_cnt = app.scr_msg_cnt_max;
                                center_wait = false;
                            }
                            break;
                        // %Bd draws the pending run in the current style, switches the style for
                        // later runs to d, and sets bit 15 so later characters draw as they come.
                        case 'B':
                            if (put_cnt != 0xfffe && put_flg == 0 && menu_str.Length > 0)
                            {
                                code_string_draw(
                                    app,
                                    menu_str,
                                    x,
                                    y + ofs_y,
                                    col,
                                    center,
                                    num
                                );
                                x += get_str_width(menu_str);
                                menu_str = "";
                            }
                            num = number;
                            put_flg = 0x8000;
                            break;
                        case 'K':
                            // %K(n) changes the count kept in variable 416, only while
                            // app.mes_medal_flg is 0, which it then sets. Without an opening
                            // parenthesis the code does nothing.
                            end_cod = menustr[i];
                            if (end_cod == '(')
                            {
                                app.str_num_idx = (i + 1);
                                number = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                i = (app.str_num_idx - 1);
                                if (put_cnt >= 0xfffe && app.mes_medal_flg == 0)
                                {
                                    sint_add(app, app.scr_hensu, 416, number);
                                    // A gain also adds n times the held count of item 376: n 10
                                    // with two of that item adds 10 + 20 = 30.
                                    if (number > 0 && get_have_item_num(app, 376, 1) > 0)
                                    {
                                        sint_add(app, app.scr_hensu, 416, (number * get_have_item_num(app, 376, 1)));
                                    }
                                    //メダルの上限と下限
                                    if (sint_get(app, app.scr_hensu, 416) >= 99999)
                                    {
                                        sint_set(app, app.scr_hensu, 416, 99999);
                                    }
                                    else if (sint_get(app, app.scr_hensu, 416) < 0)
                                    {
                                        sint_set(app, app.scr_hensu, 416, 0);
                                    }
                                    // A loss also adds |n| to the running total in variable 1168,
                                    // capped at 99999999; n -50 adds 50.
                                    if (number < 0)
                                    {
                                        sint_add(app, app.scr_hensu, 1168, (number * -1));
                                        if (sint_get(app, app.scr_hensu, 1168) > 99999999)
                                        {
                                            sint_set(app, app.scr_hensu, 1168, 99999999);
                                        }
                                    }
                                    app.mes_medal_flg = 1;
                                }
                            }
                            break;
                        case 'h':
                            // %h sets a bust-up slot. changeBustupPosition fills number (the slot)
                            // and taihi (the image) from the code's characters, and either one
                            // left at -1 skips everything.
                            if (put_cnt >= 0xfffe)
                            {
                                number = taihi = -1;
                                changeBustupPosition(app, menustr, i, ref number, ref taihi);
                                if (number != -1 && taihi != -1)
                                {
                                    // Slot 3 clears the face, mouth and tere values of all three
                                    // slots and sets app.bup_all_clr_flg; it is ignored while that
                                    // flag is set.
                                    if (number != 3 || app.bup_all_clr_flg == 0)
                                    {
                                        if (number == 3)
                                        {
                                            for (k = 0; k < 3; k++)
                                            {
                                                app.face_type[k] = 0;
                                                app.mouth_type[k] = 0;
                                                app.tere_type[k] = 0;
                                            }
                                            app.bup_all_clr_flg = 1;
                                        }
                                        else
                                        {
                                            // Slots above 3 fold onto 0-2 through (n - 4) % 3, so
                                            // 5 and 8 both clear slot 1.
                                            k = number;
                                            if (k > 3)
                                            {
                                                k -= 4;
                                                k %= 3;
                                            }
                                            app.face_type[k] = 0;
                                            app.mouth_type[k] = 0;
                                            app.tere_type[k] = 0;
                                        }
                                        // For %h, slots 4 and up mark slot number - 4 with
                                        // tere_type 1 after the clear; 5 marks slot 1.
                                        if (number > 3)
                                        {
                                            number -= 4;
                                            app.tere_type[number] = 1;
                                        }
                                        // A different image, or slot 3, goes through bup_set. The
                                        // same image only requests a redraw through bits 512 and 1
                                        // of app.cptDrw, and when the old image number is nonzero
                                        // and below KEY_DIR_SC_DN it makes that slot active.
                                        if (number == 3 || app.bupOldNum[number] != taihi)
                                        {
                                            //立ち絵画像をセットする
                                            bup_set(app, taihi, number);
                                        }
                                        else
                                        {
                                            app.cptDrw |= (512 + 1);
                                            if (app.bupOldNum[number] != 0 && app.bupOldNum[number] < KEY_DIR_SC_DN)
                                            {
                                                app.bup_active_pos = (short)number;
                                            }
                                        }
                                    }
                                }
                            }
                            // %h consumes three characters after the letter: two here plus the
                            // loop increment.
                            i += 2;
                            break;
                        case 'l':
                            // %l is the face-setting form of %h and only runs when do_put_flg is
                            // set. Counting from the character after the letter, the digits at
                            // offsets 3-4 give the face and 5-6 the mouth; this code also clears
                            // the sub types.
                            if (do_put_flg != 0)
                            {
                                number = taihi = -1;
                                changeBustupPosition(app, menustr, i, ref number, ref taihi);
                                if (number != -1 && taihi != -1)
                                {
                                    if (number != 3 || app.bup_all_clr_flg == 0)
                                    {
                                        if (number == 3)
                                        {
                                            for (k = 0; k < 3; k++)
                                            {
                                                app.face_type[k] = 0;
                                                app.mouth_type[k] = 0;
                                                app.tere_type[k] = 0;
                                                app.face_sub_type[k] = 0;
                                                app.mouth_sub_type[k] = 0;
                                            }
                                            app.bup_all_clr_flg = 1;
                                        }
                                        else
                                        {
                                            k = number;
                                            if (k > 3)
                                            {
                                                k -= 4;
                                                k %= 3;
                                            }
                                            app.face_type[k] = 0;
                                            app.mouth_type[k] = 0;
                                            app.tere_type[k] = 0;
                                            app.face_sub_type[k] = 0;
                                            app.mouth_sub_type[k] = 0;
                                            // After %v, the two fields become shake offsets dx and
                                            // dy, and the slot's face and mouth stay cleared.
                                            if (shake_flg != 0)
                                            {
                                                dx = int.Parse(menustr.Substring(i + 3, 2));
                                                dy = int.Parse(menustr.Substring(i + 5, 2));
                                            }
                                            else
                                            {
                                                app.face_type[k] = (sbyte)int.Parse(menustr.Substring(i + 3, 2));
                                                app.mouth_type[k] = (sbyte)int.Parse(menustr.Substring(i + 5, 2));
                                            }
                                        }
                                        // Shake path: slots 7 and up give shake type 2 with dx and
                                        // dy cut to their ones digits, 4-6 give type 1, and 0-3
                                        // keep type -1 and pass the image in shk_num. Everything
                                        // then goes to req_name_bust_up with the %N code.
                                        if (shake_flg != 0)
                                        {
                                            if (number > 3)
                                            {
                                                if (number >= 7)
                                                {
                                                    number -= 7;
                                                    shk_pos = number;
                                                    shk_type = 2;
                                                    shk_prm1 = shk_prm1 / 10;
                                                    shk_prm2 = shk_prm2 / 10;
                                                    dx %= 10;
                                                    dy %= 10;
                                                }
                                                else
                                                {
                                                    number -= 4;
                                                    shk_pos = number;
                                                    shk_type = 1;
                                                }
                                            }
                                            else
                                            {
                                                shk_pos = number;
                                                shk_num = taihi;
                                            }
                                            req_name_bust_up(app, name_cod, shk_num, shk_pos, dx, dy, shk_type, shk_prm1, shk_prm2);
                                        }
                                        else
                                        {
                                            // Slots 7-9 set tere_type 2 and split each two-digit
                                            // value into tens (sub type) and ones: face 23 gives
                                            // sub type 2 and face 3. Slots 4-6 set tere_type 1.
                                            if (number > 3)
                                            {
                                                if (number >= 7)
                                                {
                                                    number -= 7;
                                                    app.tere_type[number] = 2;
                                                    app.face_sub_type[number] = (sbyte)(app.face_type[number] / 10);
                                                    app.mouth_sub_type[number] = (sbyte)(app.mouth_type[number] / 10);
                                                    app.face_type[number] %= 10;
                                                    app.mouth_type[number] %= 10;
                                                }
                                                else
                                                {
                                                    number -= 4;
                                                    app.tere_type[number] = 1;
                                                }
                                            }
                                            // A new image also reports the name code and the
                                            // slot's face data to req_name_bust_up before bup_set
                                            // loads it.
                                            if (number == 3 || app.bupOldNum[number] != taihi)
                                            {
                                                req_name_bust_up(app, name_cod, taihi, number, app.face_type[number], app.mouth_type[number], app.tere_type[number], app.face_sub_type[number], app.mouth_sub_type[number]);
                                                //立ち絵画像をセットする
                                                bup_set(app, taihi, number);
                                            }
                                            else
                                            {
                                                app.cptDrw |= (512 + 1);
                                                if (app.bupOldNum[number] != 0 && app.bupOldNum[number] < KEY_DIR_SC_DN)
                                                {
                                                    app.bup_active_pos = (short)number;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // %l consumes seven characters after the letter: six here plus the
                            // loop increment.
                            i += 6;
                            break;
                        // %E starts a screen effect and always makes the method return 1. The
                        // set-up branch runs only with do_put_flg and while app.efe_draw_flg is 0.
                        case 'E':
                            ret = 1;
                            end_cod = menustr[i];
                            if (do_put_flg != 0 && app.efe_draw_flg == 0)
                            {
                                // The parenthesized form reads five numbers and passes them to
                                // efe_set in that order.
                                if (end_cod == '(')
                                {
                                    app.str_num_idx = (i + 1);
                                    taihi = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                    number = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                    prm_a = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                    prm_b = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                    prm_c = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                    i = (app.str_num_idx - 1);
                                    if (put_cnt >= 0xfffe)
                                    {
                                        efe_set(app, taihi, number, prm_a, prm_b, prm_c);
                                    }
                                }
                                else
                                {
                                    if (put_cnt >= 0xfffe)
                                    {
                                        // The fixed form reads nine digits, one then four pairs:
                                        // '3' '01' '20' '05' '10' calls efe_set(3, 1, 20, 5, 10).
                                        // i += 8 plus the loop increment skips all nine.
                                        number = int.Parse(menustr.Substring(i, 1));
                                        efe_set(
                                            app,
                                            number,
                                            int.Parse(menustr.Substring(i + 1, 2)),
                                            int.Parse(menustr.Substring(i + 3, 2)),
                                            int.Parse(menustr.Substring(i + 5, 2)),
                                            int.Parse(menustr.Substring(i + 7, 2))
                                        );
                                    }
                                    i += 8;
                                }
                                // After an effect is set, a next-background value of 99 becomes 0
                                // and 9 becomes the value of variable 1251.
                                if (put_cnt >= 0xfffe)
                                {
                                    if (app.efe_draw_next_bg == 99)
                                    {
                                        app.efe_draw_next_bg = 0;
                                    }
                                    else if (app.efe_draw_next_bg == 9)
                                    {
                                        app.efe_draw_next_bg = app.scr_hensu[1251];
                                    }
                                }
                            }
                            else
                            {
                                // With an effect already drawing, a state-changing pass advances
                                // it once through disp_efe_ctrl unless bit 0x80 of efe_draw_flg is
                                // set. If that call sets the bit while efe_draw_key_wait is
                                // nonzero, the key wait becomes 2.
                                if (put_cnt >= 0xfffe && (app.efe_draw_flg & 0x80) == 0)
                                {
                                    disp_efe_ctrl(app);
                                    if ((app.efe_draw_flg & 0x80) != 0 && app.efe_draw_key_wait != 0)
                                    {
                                        app.efe_draw_key_wait = 2;
                                    }
                                }
                                // The arguments are skipped in either form, so the loop index
                                // always ends after them.
                                if (end_cod == '(')
                                {
                                    app.str_num_idx = (i + 1);
                                    str_num_get(app, menustr, app.str_num_idx, ")", 0);
                                    i = (app.str_num_idx - 1);
                                }
                                else
                                {
                                    i += 8;
                                }
                            }
                            break;
                        case 'M':
                            // %M reads one digit for the channel and two for the sound; i += 2
                            // plus the loop increment consumes all three.
                            if (put_cnt >= 0xfffe)
                            {
                                number = int.Parse(menustr.Substring(i, 1));
                                taihi = int.Parse(menustr.Substring(i + 1, 2));
                                // Sound 97 stores the last played sound number in scr_snd_memo
                                // instead of playing; 96 plays that stored number.
                                if (taihi == 97)
                                {
                                    scr_snd_memo = Slb.SndDrv.last_snd_no;
                                }
                                else
                                {
                                    if (taihi == 96)
                                    {
                                        taihi = scr_snd_memo;
                                    }
                                    // Channel 0 plays only while app.scr_bgm_req_flg is 0 and
                                    // other channels only while app.scr_snd_req_flg is 0; each
                                    // request then sets its flag.
                                    if (number == 0)
                                    {
                                        if (app.scr_bgm_req_flg == 0)
                                        {
                                            scr_snd_req(app, number, taihi);
                                            app.scr_bgm_req_flg = 1;
                                        }
                                    }
                                    else if (app.scr_snd_req_flg == 0)
                                    {
                                        scr_snd_req(app, number, taihi);
                                        app.scr_snd_req_flg = 1;
                                    }
                                }
                            }
                            i += 2;
                            break;
                        case 'N':
                            // %N reads a three-digit name code in state-changing passes and keeps
                            // it in name_cod for later %l codes, even when the name window is left
                            // as it is.
                            if (put_cnt >= 0xfffe)
                            {
                                number = int.Parse(menustr.Substring(i, 3));
                                name_cod = number;
                                // The window changes only when %v has not been read,
                                // app.msg_not_clr_cnt is 0 and the code differs from the current
                                // one.
                                if (shake_flg == 0 && app.msg_not_clr_cnt == 0 && app.name_win_cod != number)
                                {
                                    app.name_win_cod = (short)number;
                                    // 999 clears the active bust-up to -1 and skips
                                    // set_name_bust_up. Codes below 11 become the active bust-up
                                    // number directly, and other codes use KEY_DIR_SC_DN.
                                    if (app.name_win_cod != 999)
                                    {
                                        app.name_win_idx = app.name_win_cod;
                                        if (app.name_win_cod < 11)
                                        {
                                            app.bup_active_num = app.name_win_cod;
                                        }
                                        else
                                        {
                                            app.bup_active_num = KEY_DIR_SC_DN;
                                        }
                                    }
                                    else
                                    {
                                        app.bup_active_num = -1;
                                    }
                                    if (name_cod != 999)
                                    {
                                        set_name_bust_up(app, name_cod);
                                    }
                                }
                            }
                            // Three digits are consumed: two here plus the loop increment.
                            i += 2;
                            break;
                        case 'i':
                            // %i(c,n[,k]) gives an item with id item_base_tbl[c] + n. k defaults
                            // to 1 when ')' directly follows n.
                            end_cod = menustr[i];
                            if (end_cod == '(')
                            {
                                app.str_num_idx = (i + 1);
                                prm_a = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                number = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                taihi = 1;
                                if (app.str_end_cod != ')')
                                {
                                    taihi = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                }
                                i = app.str_num_idx - 1;
                                // Once per app.item_set_flg bit, the icon pattern and the %C7
                                // color are set from the id, the color falling back to 10 + c when
                                // the table returns -1. item_chk's result is stored in flag 1.
                                if (put_cnt >= 0xfffe && (app.item_set_flg & (1 << app.item_set_cnt)) == 0)
                                {
                                    app.item_col_idx2 = item_icon_ptn_get(app, item_base_tbl[prm_a] + number);
                                    app.item_col_idx = getColIdxItemTbxPicChangeTbl(app, item_base_tbl[prm_a] + number, 1);
                                    if (app.item_col_idx == -1)
                                    {
                                        app.item_col_idx = 10 + prm_a;
                                    }
                                    app.item_chk_cnt = taihi;
                                    app.scr_flg[1] = (sbyte)item_chk(app, item_base_tbl[prm_a] + number, 1);
                                    app.item_set_flg |= (1 << app.item_set_cnt);
                                    app.item_set_cnt++;
                                }
                            }
                            else
                            {
                                // The short form %iNN uses a two-digit item id directly with no
                                // icon or color change; i++ plus the loop increment consume both
                                // digits.
                                if (put_cnt >= 0xfffe && (app.item_set_flg & (1 << app.item_set_cnt)) == 0)
                                {
                                    number = int.Parse(menustr.Substring(i, 2));
                                    app.scr_flg[1] = (sbyte)item_chk(app, number, 1);
                                    app.item_set_flg |= (1 << app.item_set_cnt);
                                    app.item_set_cnt++;
                                }
                                i++;
                            }
                            break;
                        case 'I':
                            end_cod = menustr[i];
                            if (end_cod == '(')
                            {
                                app.str_num_idx = (i + 1);
                                prm_a = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                number = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                taihi = 1;
                                if (app.str_end_cod != ')')
                                {
                                    taihi = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                }
                                i = (app.str_num_idx - 1);
                                if (put_cnt >= 0xfffe && (app.item_clr_flg & (1 << app.item_clr_cnt)) == 0)
                                {
                                    app.item_col_idx2 = item_icon_ptn_get(app, item_base_tbl[prm_a] + number);
                                    app.item_col_idx = getColIdxItemTbxPicChangeTbl(app, item_base_tbl[prm_a] + number, 1);
                                    if (app.item_col_idx == -1)
                                    {
                                        app.item_col_idx = 10 + prm_a;
                                    }
                                    app.item_chk_cnt = taihi;
                                    app.scr_flg[1] = (sbyte)item_chk(app, item_base_tbl[prm_a] + number, 0);
                                    app.item_clr_flg |= (1 << app.item_clr_cnt);
                                    app.item_clr_cnt++;
                                }
                            }
                            else
                            {
                                // In the short form the guard is checked after the id is read; the
                                // two digits are skipped in every pass.
                                if (put_cnt >= 0xfffe)
                                {
                                    number = int.Parse(menustr.Substring(i, 2));
                                    if ((app.item_clr_flg & (1 << app.item_clr_cnt)) == 0)
                                    {
                                        app.scr_flg[1] = (sbyte)item_chk(app, number, 0);
                                        app.item_clr_flg |= (1 << app.item_clr_cnt);
                                        app.item_clr_cnt++;
                                    }
                                }
                                i++;
                            }
                            break;
                        case 'j':
                            // %j evaluates conditions and records jump targets in the
                            // app.msg_if_jmp_* arrays. It runs only in a state-changing pass while
                            // msg_if_jyoken is still -1. number becomes 1 as soon as any condition
                            // fails, and taihi switches from reading conditions to reading
                            // targets.
                            app.str_num_idx = i + 1;
                            app.str_end_cod = '\0';
                            prm_e = 0;
                            prm_d = 0;
                            number = 0;
                            taihi = 0;
                            if (put_cnt >= 0xfffe && app.msg_if_jyoken == -1)
                            {
                                app.msg_if_jmp_cnt = 0;
                                while (app.str_end_cod != ')')
                                {
                                    if (taihi == 0)
                                    {
                                        // One condition per call: msg_cmd_get puts the name in
                                        // app.msg_cmd_str and its numbers n0, n1, n2 in
                                        // app.msg_num. Conditions are joined by '&' and end at
                                        // ':'.
                                        msg_cmd_get(app, menustr, app.str_num_idx, "&:,)");
                                        if (app.msg_num_cnt > 0)
                                        {
                                            // FON needs bit 0 of flag n0 set, and FOF or FOFF
                                            // needs it clear.
                                            if (app.msg_cmd_str == "FON")
                                            {
                                                if ((app.scr_flg[app.msg_num[0]] & 0x01) == 0)
                                                {
                                                    number = 1;
                                                }
                                            }
                                            else if (app.msg_cmd_str == "FOF" || app.msg_cmd_str == "FOFF")
                                            {
                                                if ((app.scr_flg[app.msg_num[0]] & 0x01) != 0)
                                                {
                                                    number = 1;
                                                }
                                            }
                                            else if (app.msg_cmd_str == "FEQ")
                                            {
                                                // FEQ needs flag n0 equal to n1, FDE needs it at
                                                // least n1, and FSE at most n1.
                                                if (app.scr_flg[app.msg_num[0]] != app.msg_num[1])
                                                {
                                                    number = 1;
                                                }
                                            }
                                            else if (app.msg_cmd_str == "FDE")
                                            {
                                                if (app.scr_flg[app.msg_num[0]] < app.msg_num[1])
                                                {
                                                    number = 1;
                                                }
                                            }
                                            else if (app.msg_cmd_str == "FSE")
                                            {
                                                if (app.scr_flg[app.msg_num[0]] > app.msg_num[1])
                                                {
                                                    number = 1;
                                                }
                                            }
                                            else if (app.msg_cmd_str == "HEQ")
                                            {
                                                // The H conditions first refresh variable n0 with
                                                // hen_calc_chk, then compare hensu_chk_data_get(n0,
                                                // n1) with n1: HEQ needs equality, HNE inequality,
                                                // HDE at least n1 and HSE at most n1.
                                                hen_calc_chk(app, app.msg_num[0]);
                                                if (hensu_chk_data_get(app, app.msg_num[0], app.msg_num[1]) != app.msg_num[1])
                                                {
                                                    number = 1;
                                                }
                                            }
                                            else if (app.msg_cmd_str == "HNE")
                                            {
                                                hen_calc_chk(app, app.msg_num[0]);
                                                if (hensu_chk_data_get(app, app.msg_num[0], app.msg_num[1]) == app.msg_num[1])
                                                {
                                                    number = 1;
                                                }
                                            }
                                            else if (app.msg_cmd_str == "HDE")
                                            {
                                                hen_calc_chk(app, app.msg_num[0]);
                                                if (hensu_chk_data_get(app, app.msg_num[0], app.msg_num[1]) < app.msg_num[1])
                                                {
                                                    number = 1;
                                                }
                                            }
                                            else if (app.msg_cmd_str == "HSE")
                                            {
                                                hen_calc_chk(app, app.msg_num[0]);
                                                if (hensu_chk_data_get(app, app.msg_num[0], app.msg_num[1]) > app.msg_num[1])
                                                {
                                                    number = 1;
                                                }
                                            }
                                            else if (app.msg_cmd_str == "HBIT")
                                            {
                                                hen_calc_chk(app, app.msg_num[0]);
                                                // HBIT needs sint_bit_get(n0, n1, n2 + 1) to be
                                                // nonzero.
                                                if (sint_bit_get(app, app.scr_hensu, app.msg_num[0], app.msg_num[1], (app.msg_num[2] + 1)) == 0)
                                                {
                                                    number = 1;
                                                }
                                            }
                                            else if (app.msg_cmd_str == "IEQ2")
                                            {
                                                // The conditions ending in 2 compare the held count
                                                // of item item_base_tbl[n0] + n1 with n2: equal, at
                                                // least or at most. i is borrowed as scratch here
                                                // and rebuilt from the cursor when the code ends.
                                                i = app.msg_num[0];
                                                prm_d = item_base_tbl[i] + app.msg_num[1];
                                                if (get_have_item_num(app, (short)prm_d, 0) != app.msg_num[2])
                                                {
                                                    number = 1;
                                                }
                                            }
                                            else if (app.msg_cmd_str == "IDE2")
                                            {
                                                i = app.msg_num[0];
                                                prm_d = item_base_tbl[i] + app.msg_num[1];
                                                if (get_have_item_num(app, (short)prm_d, 0) < app.msg_num[2])
                                                {
                                                    number = 1;
                                                }
                                            }
                                            else if (app.msg_cmd_str == "ISE2")
                                            {
                                                i = app.msg_num[0];
                                                prm_d = item_base_tbl[i] + app.msg_num[1];
                                                if (get_have_item_num(app, (short)prm_d, 0) > app.msg_num[2])
                                                {
                                                    number = 1;
                                                }
                                            }
                                            else if (app.msg_cmd_str == "IEQ")
                                            {
                                                // IEQ, IDE and ISE read the low byte of a flag
                                                // instead. Ids below 330 use flag 720 + id and the
                                                // rest flag 600 + id - 330, so id 10 checks flag 730
                                                // and id 335 checks flag 605.
                                                i = app.msg_num[0];
                                                if (item_base_tbl[i] + app.msg_num[1] < 330)
                                                    prm_d = 720 + item_base_tbl[i] + app.msg_num[1];
                                                else
                                                    prm_d = 600 + item_base_tbl[i] + app.msg_num[1] - 330;
                                                if ((app.scr_flg[prm_d] & 0xff) != app.msg_num[2])
                                                {
                                                    number = 1;
                                                }
                                            }
                                            else if (app.msg_cmd_str == "IDE")
                                            {
                                                i = app.msg_num[0];
                                                if (item_base_tbl[i] + app.msg_num[1] < 330)
                                                    prm_d = 720 + item_base_tbl[i] + app.msg_num[1];
                                                else
                                                    prm_d = 600 + item_base_tbl[i] + app.msg_num[1] - 330;
                                                if ((app.scr_flg[prm_d] & 0xff) < app.msg_num[2])
                                                {
                                                    number = 1;
                                                }
                                            }
                                            else if (app.msg_cmd_str == "ISE")
                                            {
                                                i = app.msg_num[0];
                                                if (item_base_tbl[i] + app.msg_num[1] < 330)
                                                    prm_d = 720 + item_base_tbl[i] + app.msg_num[1];
                                                else
                                                    prm_d = 600 + item_base_tbl[i] + app.msg_num[1] - 330;
                                                if ((app.scr_flg[prm_d] & 0xff) > app.msg_num[2])
                                                {
                                                    number = 1;
                                                }
                                            }
                                            else if (app.msg_cmd_str == "GEQ")
                                            {
                                                // The G conditions compare variable 469, read with
                                                // sint_get, with n0: equal, at least or at most.
                                                if (sint_get(app, app.scr_hensu, 469) != app.msg_num[0])
                                                {
                                                    number = 1;
                                                }
                                            }
                                            else if (app.msg_cmd_str == "GDE")
                                            {
                                                if (sint_get(app, app.scr_hensu, 469) < app.msg_num[0])
                                                {
                                                    number = 1;
                                                }
                                            }
                                            else if (app.msg_cmd_str == "GSE")
                                            {
                                                if (sint_get(app, app.scr_hensu, 469) > app.msg_num[0])
                                                {
                                                    number = 1;
                                                }
                                            }
                                            else if (app.msg_cmd_str == "SKLCHK")
                                            {
                                                // SKLCHK needs sint_bit_get(763 + n0 * KEY_DIR_1,
                                                // KEY_DIR_1, n1 + 1) to be nonzero, the same bit
                                                // that SKLSET sets.
                                                if (sint_bit_get(app, app.scr_hensu, 763 + app.msg_num[0] * KEY_DIR_1, KEY_DIR_1, app.msg_num[1] + 1) == 0)
                                                {
                                                    number = 1;
                                                }
                                            }
                                            // A ':' after a condition ends the condition list, and
                                            // the parts after it are read as targets.
                                            if (app.str_end_cod == ':')
                                            {
                                                taihi = 1;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Each target takes the next slot; a quote before it sets
                                        // its msg_if_jmp_lavel_adr entry to 1.
                                        app.msg_if_jmp_lavel_adr[app.msg_if_jmp_cnt] = 0;
                                        if (menustr[app.str_num_idx] == '\'')
                                        {
                                            app.msg_if_jmp_lavel_adr[app.msg_if_jmp_cnt] = 1;
                                        }
                                        // The map defaults to the current one in variable 460,
                                        // with x, y and dir at -1. A ',' after the first number
                                        // means that number was the map, followed by x, y, dir and
                                        // the label.
                                        prm_d = app.scr_hensu[460];
                                        prm_e = str_num_get(app, menustr, app.str_num_idx, "#:,)", 0);
                                        prm_c = -1;
                                        prm_b = -1;
                                        prm_a = -1;
                                        if (app.str_end_cod == ',')
                                        {
                                            prm_d = prm_e;
                                            prm_c = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                            prm_b = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                            prm_a = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                            prm_e = str_num_get(app, menustr, app.str_num_idx, "#:,)", 0);
                                        }
                                        app.msg_if_jmp_map[app.msg_if_jmp_cnt] = prm_d;
                                        app.msg_if_jmp_lavel[app.msg_if_jmp_cnt] = prm_e;
                                        app.msg_if_jmp_x[app.msg_if_jmp_cnt] = prm_c;
                                        app.msg_if_jmp_y[app.msg_if_jmp_cnt] = prm_b;
                                        app.msg_if_jmp_muki[app.msg_if_jmp_cnt] = prm_a;
                                        app.msg_if_jmp_cnt++;
                                        // '#' closes one condition group. If its conditions held
                                        // and its first label is nonzero, the rest up to ')' is
                                        // skipped and only that target is kept. Otherwise
                                        // everything resets and reading continues with the next
                                        // group's conditions, so '(A:L1#B:L2)' tries A and then B.
                                        if (app.str_end_cod == '#')
                                        {
                                            if (number == 0)
                                            {
                                                if (app.msg_if_jmp_lavel[number] != 0)
                                                {
                                                    str_num_get(app, menustr, app.str_num_idx, ")", 0);
                                                    app.msg_if_jmp_cnt = 1;
                                                }
                                                else
                                                {
                                                    prm_e = prm_d = number = taihi = 0;
                                                    app.msg_if_jmp_cnt = 0;
                                                }
                                            }
                                            else
                                            {
                                                prm_e = prm_d = number = taihi = 0;
                                                app.msg_if_jmp_cnt = 0;
                                            }
                                        }
                                    }
                                }
                                // Target 0 is chosen when every condition held, and target 1 when
                                // one failed, if that many targets were read. '(A:L1:L2)'
                                // therefore picks L1 or L2, while '(A:L1)' with A false picks
                                // nothing. A chosen label of 0 clears the target count instead.
                                if (number < app.msg_if_jmp_cnt)
                                {
                                    if (app.msg_if_jmp_lavel[number] != 0)
                                    {
                                        app.msg_if_jyoken = number;
                                    }
                                    else
                                    {
                                        app.msg_if_jmp_cnt = 0;
                                    }
                                }
                            }
                            else
                            {
                                // Passes that do not evaluate still skip the whole argument list.
                                str_num_get(app, menustr, app.str_num_idx, ")", 0);
                            }
                            i = app.str_num_idx - 1;
                            break;
                        case 'z':
                            // %z(n) changes the fairy state only while save slot KEY_DIR_16 is 0
                            // and only in state-changing passes.
                            end_cod = menustr[i];
                            if (end_cod == '(')
                            {
                                app.str_num_idx = (i + 1);
                                number = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                if (app.sys_save[KEY_DIR_16] == 0 && put_cnt >= 0xfffe)
                                {
                                    switch (number)
                                    {
                                        // n 0 or 2 calls fairy_init, and 2 also copies the
                                        // player's facing into fairy_vec_log[0]. Flag 74 is set
                                        // when fairy_narabi[0] is not negative. Any other n sets
                                        // fairy_end_flg when flag 74 is set.
                                        case 0:
                                        case 2:
                                            fairy_init(app);
                                            if (number == 2)
                                            {
                                                app.fairy_vec_log[0] = app.gchr_muki[app.plyIdx];
                                            }
                                            if (app.fairy_narabi[0] >= 0)
                                            {
                                                app.scr_flg[74] = 1;
                                            }
                                            break;
                                        default:
                                            if (app.scr_flg[74] != 0)
                                            {
                                                app.fairy_end_flg = 1;
                                            }
                                            break;
                                    }
                                }
                                i = (app.str_num_idx - 1);
                            }
                            break;
                        case 'J':
                        // %J, %R and %Z record a jump. An 'H' right after the opening character
                        // makes the label a variable index, so %J(H12) jumps to the label
                        // scr_hensu[12] & 0xffff.
                        case 'R':
                        case 'Z':
                            jmpH = 0;
                            end_cod = menustr[i];
                            if ((i + 1) < menustr.Length && menustr[i + 1] == 'H')
                            {
                                jmpH++;
                                i++;
                            }
                            if (end_cod == '(')
                            {
                                jmpOld = 0;
                                app.str_num_idx = (i + 1);
                                taihi = app.scr_hensu[460];
                                // A quote before the first number marks the target as kind 3 for J
                                // and R.
                                if (menustr[app.str_num_idx] == '\'')
                                {
                                    jmpOld = 1;
                                }
                                number = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                prm_c = -1;
                                prm_b = -1;
                                prm_a = -1;
                                // With one number it is the label in the current map. With more, J
                                // and R read map, x, y, dir and label, while Z keeps the first
                                // number as its label and reads an optional character and return
                                // key.
                                if (app.str_end_cod == ',')
                                {
                                    taihi = number;
                                    if (ch != 'Z')
                                    {
                                        prm_c = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                        prm_b = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                        prm_a = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                        number = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                    }
                                    else
                                    {
                                        strNumIdxBak = app.str_num_idx;
                                        // Each optional Z argument is read with -1 as default, and
                                        // a -1 result restores the saved cursor.
                                        prm_c = str_num_get(app, menustr, app.str_num_idx, ",)", -1);
                                        if (prm_c == -1)
                                        {
                                            app.str_num_idx = strNumIdxBak;
                                        }
                                        else
                                        {
                                            strNumIdxBak = app.str_num_idx;
                                            prm_b = str_num_get(app, menustr, app.str_num_idx, ",)", -1);
                                            if (prm_b == -1)
                                            {
                                                app.str_num_idx = strNumIdxBak;
                                            }
                                        }
                                    }
                                }
                                i = app.str_num_idx - 1;
                                // A jump is recorded only while app.msg_jmp_flg is 0, so later
                                // jump codes in the same message are ignored once one is recorded.
                                if (put_cnt >= 0xfffe && app.msg_jmp_flg == 0)
                                {
                                    if (jmpH != 0)
                                    {
                                        number = app.scr_hensu[number] & 0xffff;
                                    }
                                    // Z stores kind 4 for label 0 and 5 otherwise, sets
                                    // msg_not_clr_cnt to 1, increments not_flip_cnt and sets
                                    // scr_msg_wait to 6.
                                    if (ch == 'Z')
                                    {
                                        if (number == 0)
                                        {
                                            app.msg_jmp_flg = 4;
                                            app.msg_not_clr_cnt = 1;
                                            app.not_flip_cnt++;
                                        }
                                        else
                                        {
                                            app.msg_jmp_flg = 5;
                                            app.msg_not_clr_cnt = 1;
                                            app.not_flip_cnt++;
                                        }
                                        // The gosub character is replaced when one was given or
                                        // when wk_scr_gosub_cnt is negative; the return key is
                                        // always stored, -1 when absent.
                                        if (app.wk_scr_gosub_cnt < 0 || prm_c != -1)
                                        {
                                            app.wk_scr_gosub_chr = prm_c;
                                        }
                                        app.wk_scr_gosub_ret_key = prm_b;
                                        app.msg_jmp_lavel = number;
                                        app.scr_msg_wait = 6;
                                    }
                                    else
                                    {
                                        // J and R store kind 3 for a quoted target, else 2 for R
                                        // and 1 for J, together with map, x, y and dir.
                                        if (jmpOld != 0)
                                        {
                                            app.msg_jmp_flg = 3;
                                        }
                                        else if (ch == 'R')
                                        {
                                            app.msg_jmp_flg = 2;
                                        }
                                        else
                                        {
                                            app.msg_jmp_flg = 1;
                                        }

                                        app.msg_jmp_lavel = number;
                                        app.msg_jmp_map = taihi;
                                        app.msg_jmp_x = prm_c;
                                        app.msg_jmp_y = prm_b;
                                        app.msg_jmp_muki = prm_a;
                                    }
                                }
                            }
                            break;
                        case 'c':
                            // %c runs named system commands in a list that ends at ')'. Each
                            // msg_cmd_get call reads one command with its numbers n0, n1... into
                            // app.msg_num and app.msg_num_cnt.
                            app.str_num_idx = i + 1;
                            app.str_end_cod = '\0';
                            while (app.str_end_cod != ')')
                            {
                                msg_cmd_get(app, menustr, app.str_num_idx, ",)");
                                // A command runs only in a state-changing pass and only when it
                                // carries at least one number.
                                if (put_cnt >= 0xfffe && app.msg_num_cnt > 0)
                                {
                                    if (app.msg_cmd_str == "YAD")
                                    {
                                        // YAD runs once while app.scr_yad_flg is 0. Variables
                                        // 430-435 hold the party member ids, with a negative value
                                        // for an empty slot.
                                        if (app.scr_yad_flg == 0)
                                        {
                                            // With a single number every member k is treated: the
                                            // pair 555 + k / 1276 + k comes from chr_para_get(k,
                                            // 8), variable 571 + k becomes the sum of 579 + k, 715
                                            // + k and 891 + k, and 1201 + k is cleared.
                                            if (app.msg_num_cnt == 1)
                                            {
                                                for (i = 0; i < 6; i++)
                                                {
                                                    k = app.scr_hensu[430 + i];
                                                    if (k >= 0)
                                                    {
                                                        sint_set2(
                                                            app,
                                                            app.scr_hensu,
                                                            555 + k,
                                                            1276 + k,
                                                            chr_para_get(app, k, 8)
                                                        );
                                                        app.scr_hensu[571 + k] = ((short)(app.scr_hensu[579 + k] + app.scr_hensu[715 + k] + app.scr_hensu[891 + k]));
                                                        app.scr_hensu[1201 + k] = 0;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // With more numbers, only members matching
                                                // msg_num[1] onward are treated; n0 is not used as a
                                                // member id.
                                                for (idx = 1; idx < app.msg_num_cnt; idx++)
                                                {
                                                    for (i = 0; i < 6; i++)
                                                    {
                                                        k = app.scr_hensu[430 + i];
                                                        if (k >= 0 && k == app.msg_num[idx])
                                                        {
                                                            sint_set2(
                                                                app,
                                                                app.scr_hensu,
                                                                555 + k,
                                                                1276 + k,
                                                                chr_para_get(app, k, 8)
                                                            );
                                                            app.scr_hensu[571 + k] = ((short)(app.scr_hensu[579 + k] + app.scr_hensu[715 + k] + app.scr_hensu[891 + k]));
                                                            app.scr_hensu[1201 + k] = 0;
                                                        }
                                                    }
                                                }
                                            }
                                            app.scr_yad_flg = 1;
                                        }
                                    }
                                    else if (app.msg_cmd_str == "FOG_OFF")
                                    {
                                        // FOG_OFF disables the camera's WaveFog component.
                                        GetCamera<WaveFog>().enabled = false;
                                    }
                                    else if (app.msg_cmd_str == "FOG_ON")
                                    {
                                        // FOG_ON enables WaveFog with color col_tbl[n0] and three
                                        // values n1 / 100, n2 and n3 / 1000, so 50, 3 and 250
                                        // become 0.5, 3 and 0.25.
                                        var waveFog = GetCamera<WaveFog>();
                                        uint color = (uint)(col_tbl[app.msg_num[0]]);
                                        float s1 = app.msg_num[1] / 100f;
                                        float s2 = app.msg_num[2];
                                        float s3 = app.msg_num[3] / 1000f;
                                        waveFog.enabled = true;
                                        waveFog.SetParamater(color, s1, s2, s3);
                                    }
                                    else if (app.msg_cmd_str == "TWIRL")
                                    {
                                        // TWIRL, VORTEX, VIGNETTE, SEPIA and BLOOM each wrap the
                                        // matching image effect component found on the camera. The
                                        // wrapper reads all the command's numbers through Init and
                                        // is then added to ImageEffect._list.
                                        var twirl = new Twirl();
                                        twirl.effect = GetCamera<UnityStandardAssets.ImageEffects.Twirl>();
                                        twirl.Init(app.msg_num);
                                        ImageEffect._list.Add(twirl);
                                    }
                                    else if (app.msg_cmd_str == "VORTEX")
                                    {
                                        var vortex = new Vortex();
                                        vortex.effect = GetCamera<UnityStandardAssets.ImageEffects.Vortex>();
                                        vortex.Init(app.msg_num);
                                        ImageEffect._list.Add(vortex);
                                    }
                                    else if (app.msg_cmd_str == "VIGNETTE")
                                    {
                                        var vignette = new Vignette();
                                        vignette.effect = GetCamera<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>();
                                        vignette.Init(app.msg_num);
                                        ImageEffect._list.Add(vignette);
                                    }
                                    else if (app.msg_cmd_str == "SEPIA")
                                    {
                                        var sepia = new SepiaTone();
                                        sepia.effect = GetCamera<UnityStandardAssets.ImageEffects.SepiaTone>();
                                        sepia.Init(app.msg_num);
                                        ImageEffect._list.Add(sepia);
                                    }
                                    else if (app.msg_cmd_str == "BLOOM")
                                    {
                                        var bloom = new Bloom();
                                        bloom.effect = GetCamera<UnityStandardAssets.ImageEffects.Bloom>();
                                        bloom.Init(app.msg_num);
                                        ImageEffect._list.Add(bloom);
                                    }
                                    else if (app.msg_cmd_str == "PARTICLE")
                                    {
                                        // PARTICLE calls draw_2d_req with n0 at a point offset by
                                        // (n1, n2) from the screen center; on a 1920x1080 screen,
                                        // 0,0 gives (960, 540).
                                        draw_2d_req_init(app);
                                        draw_2d_req(app,
                                                app.msg_num[0],
                                                app.msg_num[1] + UnityEngine.Screen.width / 2,
                                                app.msg_num[2] + UnityEngine.Screen.height / 2,
                                                0, 1);
                                        // n3 is passed to draw_2d_req_draw_sub, and 2 is used when
                                        // n3 is 0.
                                        work = app.msg_num[3];
                                        if (work == 0)
                                        {
                                            work = 2;
                                        }
                                        draw_2d_req_draw_sub(app, work, 0);
                                    }
                                    else if (app.msg_cmd_str == "CSTC")
                                    {
                                        // CSTC clears variable 1201 + slot for the first party
                                        // slot holding member n0.
                                        for (i = 0; i < 6; i++)
                                        {
                                            if (app.scr_hensu[430 + i] == app.msg_num[0])
                                            {
                                                app.scr_hensu[1201 + i] = 0;
                                                break;
                                            }
                                        }
                                    }
                                    else if (app.msg_cmd_str == "PRSET")
                                    {
                                        // PRSET only calls tairetu_koritu_chk.
                                        tairetu_koritu_chk(app);
                                    }
                                    else if (app.msg_cmd_str == "COF")
                                    {
                                        // COF removes member n0 from the party when found.
                                        for (i = 0; i < 6; i++)
                                        {
                                            if (app.scr_hensu[430 + i] == app.msg_num[0])
                                            {
                                                break;
                                            }
                                        }
                                        if (i < 6)
                                        {
                                            // Its formation entry 1211 + tairetu_idx_get becomes
                                            // -1. Later slots shift up one place and the last
                                            // becomes -1: [0,2,5,-1,-1,-1] without 2 becomes
                                            // [0,5,-1,-1,-1,-1].
                                            app.scr_hensu[1211 + tairetu_idx_get(app, app.scr_hensu[430 + i])] = -1;
                                            for (k = i; k < 5; k++)
                                            {
                                                app.scr_hensu[430 + k] = app.scr_hensu[430 + k + 1];
                                            }
                                            app.scr_hensu[430 + k] = -1;
                                            // The members left are counted together with those
                                            // whose pair at 555/1276 is 0 or less. When the two
                                            // counts match, the first member's pair is set to 1.
                                            k = 0;
                                            for (i = 0; i < 6; i++)
                                            {
                                                if (app.scr_hensu[430 + i] < 0)
                                                {
                                                    break;
                                                }
                                                if (sint_get2(app, app.scr_hensu, 555 + app.scr_hensu[430 + i], 1276 + app.scr_hensu[430 + i]) <= 0)
                                                {
                                                    k++;
                                                }
                                            }
                                            if (i == k)
                                            {
                                                sint_set2(app, app.scr_hensu, 555 + app.scr_hensu[430], 1276 + app.scr_hensu[430], 1);
                                            }
                                            // When btl_narabi_idx_get2 returns other than -1 for
                                            // variable 1219, that variable becomes the first party
                                            // member, and with save slot KEY_DIR_16 at 0 the fairy
                                            // order is reset.
                                            if (btl_narabi_idx_get2(app, app.scr_hensu[1219]) != -1)
                                            {
                                                app.scr_hensu[1219] = app.scr_hensu[430];
                                                if (app.sys_save[KEY_DIR_16] == 0)
                                                {
                                                    fairy_narabi_reset(app);
                                                }
                                            }
                                        }
                                        else if (app.msg_num[0] >= 4)
                                        {
                                            // A member not in the party with id 4 or more only
                                            // loses its formation entry, if it has one, before
                                            // tairetu_tandoku_chk and hen_player_reset run.
                                            if (tairetu_idx_get(app, app.msg_num[0]) != -1)
                                            {
                                                app.scr_hensu[1211 + tairetu_idx_get(app, app.msg_num[0])] = -1;
                                            }
                                            tairetu_tandoku_chk(app);
                                            hen_player_reset(app);
                                        }
                                    }
                                    else if (app.msg_cmd_str == "CON")
                                    {
                                        // CON searches the party for n0: finding it forces i to 6
                                        // so nothing is added, and otherwise the search stops at
                                        // the first empty slot.
                                        for (i = 0; i < 6; i++)
                                        {
                                            if (app.scr_hensu[430 + i] == app.msg_num[0])
                                            {
                                                i = 6;
                                                break;
                                            }
                                            if (app.scr_hensu[430 + i] < 0)
                                            {
                                                break;
                                            }
                                        }
                                        // Only ids 0-3 are added, into that empty slot. A full
                                        // party with no empty slot also ends with i at 6.
                                        if (i < 6 && app.msg_num[0] < 4)
                                        {
                                            app.scr_hensu[430 + i] = ((short)app.msg_num[0]);
                                            // Each of the member's ten soubi_idx_tbl variables
                                            // holding an item of which more than 99 are held goes
                                            // through item_chk with 0.
                                            for (i = 0; i < 10; i++)
                                            {
                                                if (app.scr_hensu[soubi_idx_tbl[i] + app.msg_num[0]] >= 0 && get_have_item_num(app, app.scr_hensu[soubi_idx_tbl[i] + app.msg_num[0]], 0) > 99)
                                                {
                                                    item_chk(app, app.scr_hensu[soubi_idx_tbl[i] + app.msg_num[0]], 0);
                                                }
                                            }
                                            // The new member then takes the first formation entry
                                            // at -1. hen_player_reset runs whether or not anyone
                                            // was added.
                                            for (k = 0; k < 6; k++)
                                            {
                                                if (app.scr_hensu[1211 + k] == -1)
                                                {
                                                    app.scr_hensu[1211 + k] = ((short)app.msg_num[0]);
                                                    break;
                                                }
                                            }
                                        }
                                        hen_player_reset(app);
                                    }
                                    else if (app.msg_cmd_str == "S_SOUBI")		/* 装備セット */
                                    {
                                        // S_SOUBI equips members 0-3 from ini_ply_data rows 8-11:
                                        // column 4 into slot 0, column 5 into slot 1 and column 9
                                        // into slot 5, skipping negative entries.
                                        for (i = 0; i < 4; i++)
                                        {
                                            if (ini_ply_data[8 + i][4] >= 0)
                                            {
                                                item_soubi(app, 0, -1, i, ini_ply_data[8 + i][4], 0);
                                            }
                                            if (ini_ply_data[8 + i][5] >= 0)
                                            {
                                                item_soubi(app, 1, -1, i, ini_ply_data[8 + i][5], 0);
                                            }
                                            if (ini_ply_data[8 + i][9] >= 0)
                                            {
                                                item_soubi(app, 5, -1, i, ini_ply_data[8 + i][9], 0);
                                            }
                                        }
                                    }
                                    else if (app.msg_cmd_str == "PSAV")
                                    {
                                        // PSAV 0 copies the party slots, formation entries,
                                        // per-member value 699 + id and variables 703-705 into
                                        // flags, and variables 1219 and 1161 into 1220 and 1233.
                                        // Flags are sbyte, so only values in -128..127 come back
                                        // unchanged.
                                        if (app.msg_num[0] == 0)
                                        {
                                            app.scr_hensu[1220] = app.scr_hensu[1219];
                                            for (i = 0; i < 6; i++)
                                            {
                                                app.scr_flg[KEY_DIR_27 + i] = ((sbyte)app.scr_hensu[430 + i]);
                                                app.scr_flg[KEY_DIR_5 + i] = ((sbyte)app.scr_hensu[1211 + i]);
                                                if (app.scr_hensu[430 + i] >= 0)
                                                {
                                                    app.scr_flg[KEY_DIR_ASTER + i] = ((sbyte)app.scr_hensu[699 + app.scr_hensu[430 + i]]);
                                                }
                                            }
                                            app.scr_flg[KEY_DIR_11] = ((sbyte)app.scr_hensu[703]);
                                            app.scr_flg[KEY_DIR_20] = ((sbyte)app.scr_hensu[704]);
                                            app.scr_flg[57] = ((sbyte)app.scr_hensu[705]);
                                            app.scr_hensu[1233] = app.scr_hensu[1161];
                                        }
                                        else if (app.msg_num[0] == 1)
                                        {
                                            // PSAV 1 copies the same values back and resets the
                                            // fairy order when save slot KEY_DIR_16 is 0.
                                            app.scr_hensu[1219] = app.scr_hensu[1220];
                                            for (i = 0; i < 6; i++)
                                            {
                                                app.scr_hensu[430 + i] = app.scr_flg[KEY_DIR_27 + i];
                                                app.scr_hensu[1211 + i] = app.scr_flg[KEY_DIR_5 + i];
                                                if (app.scr_hensu[430 + i] >= 0)
                                                {
                                                    app.scr_hensu[699 + app.scr_hensu[430 + i]] = app.scr_flg[KEY_DIR_ASTER + i];
                                                }
                                            }
                                            app.scr_hensu[703] = app.scr_flg[KEY_DIR_11];
                                            app.scr_hensu[704] = app.scr_flg[KEY_DIR_20];
                                            app.scr_hensu[705] = app.scr_flg[57];
                                            app.scr_hensu[1161] = app.scr_hensu[1233];
                                            if (app.sys_save[KEY_DIR_16] == 0)
                                            {
                                                fairy_narabi_reset(app);
                                            }
                                        }
                                    }
                                    else if (app.msg_cmd_str == "CSET")
                                    {
                                        // CSET sets player image pattern 1 from member n0 when it
                                        // is below 8, from variable 5821 when it is 99, and from
                                        // variable 1219 otherwise.
                                        if (app.msg_num[0] == 99)
                                        {
                                            app.image_ptn[1] = get_ply_ptn(app, app.scr_hensu[5821]);
                                        }
                                        else if (app.msg_num[0] < 8)
                                        {
                                            app.image_ptn[1] = get_ply_ptn(app, app.msg_num[0]);
                                        }
                                        else
                                        {
                                            app.image_ptn[1] = get_ply_ptn(app, app.scr_hensu[1219]);
                                        }
                                    }
                                    else if (app.msg_cmd_str == "VLOCK")
                                    {
                                        // VLOCK flips flag KEY_DIR_SC_DN whenever n0 differs from
                                        // it, so n0 5 with the flag at 0 sets it to 1. Switching
                                        // on also snaps the view and its target to the current
                                        // scroll position.
                                        if (app.scr_flg[KEY_DIR_SC_DN] != (sbyte)app.msg_num[0])
                                        {
                                            if (app.scr_flg[KEY_DIR_SC_DN] == 0)
                                            {
                                                app.scr_flg[KEY_DIR_SC_DN] = 1;
                                                app.view_x = (app.view_object_x = app.scr_x);
                                                app.view_y = (app.view_object_y = app.scr_y);
                                            }
                                            else
                                            {
                                                app.scr_flg[KEY_DIR_SC_DN] = 0;
                                            }
                                        }
                                    }
                                    else if (app.msg_cmd_str == "VCHAR")
                                    {
                                        // VCHAR points view slot n1 (0 when absent) at character
                                        // n0.
                                        number = 0;
                                        if (app.msg_num_cnt >= 2)
                                        {
                                            number = app.msg_num[1];
                                        }
                                        // Only a change of variable 452 + slot does the work: the
                                        // scroll base is computed from the character's position,
                                        // copied into that slot's scroll and mini-scroll arrays,
                                        // and the scroll limits are refreshed.
                                        if (app.scr_hensu[452 + number] != (short)app.msg_num[0])
                                        {
                                            taihi = app.msg_num[0];
                                            scroll_base_pos_get(app, app.gchr_x[taihi], app.gchr_y[taihi]);
                                            app.v2_scr_x[number] = app.scr_x;
                                            app.v2_scr_y[number] = app.scr_y;
                                            app.v2_mini_scr_x[number] = app.mini_scr_x;
                                            app.v2_mini_scr_y[number] = app.mini_scr_y;
                                            app.scr_hensu[452 + number] = ((short)taihi);
                                            v2_scr_stop_set(app, 0, app.scr_min_x, app.scr_min_y, app.scr_max_x, app.scr_max_y);
                                        }
                                    }
                                    else if (app.msg_cmd_str == "LSET")
                                    {
                                        // LSET changes variable 899 + n0 for members below 8,
                                        // using mode n1 and value n2.
                                        if (app.msg_num[0] < 8)
                                        {
                                            i = app.msg_num[2];
                                            if (app.msg_num[1] == 0)
                                            {
                                                // Mode 0 takes the highest value among party
                                                // members. Only when it exceeds the member's own is
                                                // n2 added, and the result is capped at 998 and
                                                // dropped if not above the member's own: own 10,
                                                // highest 15 and n2 2 give 17.
                                                number = app.scr_hensu[899 + app.msg_num[0]];
                                                for (k = 0; k < 6; k++)
                                                {
                                                    if (app.scr_hensu[430 + k] >= 0)
                                                    {
                                                        if (number < app.scr_hensu[899 + app.scr_hensu[430 + k]])
                                                        {
                                                            number = app.scr_hensu[899 + app.scr_hensu[430 + k]];
                                                        }
                                                    }
                                                }
                                                if (number > app.scr_hensu[899 + app.msg_num[0]])
                                                {
                                                    number += i;
                                                    if (number <= app.scr_hensu[899 + app.msg_num[0]])
                                                    {
                                                        number = -1;
                                                    }
                                                    else if (number >= 998)
                                                    {
                                                        number = 998;
                                                    }
                                                    i = number;
                                                }
                                                else
                                                {
                                                    i = -1;
                                                }
                                            }
                                            else if (app.msg_num[1] == 1)
                                            {
                                                // Mode 1 copies the value of member n2, dropped when
                                                // it is lower than the member's own.
                                                i = app.scr_hensu[899 + i];
                                                if (i < app.scr_hensu[899 + app.msg_num[0]])
                                                {
                                                    i = -1;
                                                }
                                            }
                                            else
                                            {
                                                // Other modes use n2 - 1, dropped when it is below
                                                // the current value: 20 gives 19.
                                                i--;
                                                if (i < app.scr_hensu[899 + app.msg_num[0]])
                                                {
                                                    i = -1;
                                                }
                                            }
                                            // A kept value is stored, then lvup_dat_set and
                                            // bskill_master_chk run for the member with 2.
                                            if (i >= 0)
                                            {
                                                app.scr_hensu[899 + app.msg_num[0]] = ((short)i);
                                                lvup_dat_set(app, app.msg_num[0], 2);
                                                bskill_master_chk(app, app.msg_num[0], 2);
                                            }
                                        }
                                    }
                                    else if (app.msg_cmd_str == "YDPLT")
                                    {
                                        // YDPLT stores n0 in yad_plate_flg, and MWIN stores it in
                                        // scr_msg_disp_up_flg, the flag the centering code tests.
                                        app.yad_plate_flg = ((sbyte)app.msg_num[0]);
                                    }
                                    else if (app.msg_cmd_str == "MWIN")
                                    {
                                        if (app.scr_msg_disp_up_flg != app.msg_num[0])
                                        {
                                            app.scr_msg_disp_up_flg = ((sbyte)app.msg_num[0]);
                                        }
                                    }
                                    else if (app.msg_cmd_str == "MBIT")
                                    {
                                        // MBIT sets and MBITCLR clears the bit chosen by n0
                                        // through sint_bit_set(473, 3, n0, ...).
                                        sint_bit_set(
                                            app,
                                            app.scr_hensu,
                                            473,
                                            3,
                                            app.msg_num[0],
                                            1
                                        );
                                    }
                                    else if (app.msg_cmd_str == "CLRSAV")
                                    {
                                        // CLRSAV runs once while mes_clear_save_flg is 0. It
                                        // writes a snapshot into mem_flg and mem_hensu, leaving
                                        // the live arrays as they are, by copying all 7000 flags
                                        // and 6000 variables first.
                                        if (app.mes_clear_save_flg == 0)
                                        {
                                            for (i = 0; i < 7000; i++)
                                            {
                                                app.mem_flg[i] = app.scr_flg[i];
                                            }
                                            for (i = 0; i < 6000; i++)
                                            {
                                                app.mem_hensu[i] = app.scr_hensu[i];
                                            }

                                            // For members 0-7 the snapshot's pair 555/1276 becomes
                                            // the sum of pairs 563/1284, 707/1292 and 883/1300.
                                            // Variable 571 becomes the sum of 579, 715 and 891,
                                            // 961 becomes 100 and 1201 is cleared.
                                            for (i = 0; i < 8; i++)
                                            {
                                                sint_set2(
                                                    app,
                                                    app.mem_hensu,
                                                    555 + i,
                                                    1276 + i,
                                                    (sint_get2(
                                                        app,
                                                        app.mem_hensu,
                                                        563 + i,
                                                        1284 + i
                                                    ) + sint_get2(
                                                        app,
                                                        app.mem_hensu,
                                                        707 + i,
                                                        1292 + i
                                                    ) + sint_get2(
                                                        app,
                                                        app.mem_hensu,
                                                        883 + i,
                                                        1300 + i
                                                    ))
                                                );
                                                app.mem_hensu[571 + i] = ((short)(app.mem_hensu[579 + i] + app.mem_hensu[715 + i] + app.mem_hensu[891 + i]));
                                                app.mem_hensu[961 + i] = 100;
                                                app.mem_hensu[1201 + i] = 0;
                                            }
                                            app.mem_hensu[254] = 0;
                                            app.mem_hensu[251] = 0;
                                            app.mem_hensu[253] = 0;
                                            app.mem_flg[KEY_DIR_22] = 0;
                                            app.mem_hensu[261] = 200;
                                            app.mem_hensu[262] = 200;
                                            app.mem_hensu[258] = 1;
                                            app.mem_hensu[455] = 780;
                                            app.mem_hensu[456] = 4920;
                                            app.mem_hensu[1271] = 1;
                                            // Variable 371 in the snapshot is 1 when n0 is 0 and 2
                                            // otherwise.
                                            if (app.msg_num[0] == 0)
                                            {
                                                app.mem_hensu[371] = 1;
                                            }
                                            else
                                            {
                                                app.mem_hensu[371] = 2;
                                            }
                                            app.mes_clear_save_flg = 1;
                                        }
                                    }
                                    else if (app.msg_cmd_str == "TKSAV")
                                    {
                                        // TKSAV takes the same copy without the per-member sums,
                                        // with other values for 455 and 456 and variable 1271 set
                                        // to 0. It shares the once-flag with CLRSAV, so only one
                                        // of them runs while the flag stays set.
                                        if (app.mes_clear_save_flg == 0)
                                        {
                                            for (i = 0; i < 7000; i++)
                                            {
                                                app.mem_flg[i] = app.scr_flg[i];
                                            }
                                            for (i = 0; i < 6000; i++)
                                            {
                                                app.mem_hensu[i] = app.scr_hensu[i];
                                            }
                                            app.mem_hensu[254] = 0;
                                            app.mem_hensu[251] = 0;
                                            app.mem_hensu[253] = 0;
                                            app.mem_flg[KEY_DIR_22] = 0;
                                            app.mem_hensu[261] = 200;
                                            app.mem_hensu[262] = 200;
                                            app.mem_hensu[258] = 1;
                                            app.mem_hensu[455] = 1620;
                                            app.mem_hensu[456] = 1380;
                                            app.mem_hensu[1271] = 0;
                                            app.mes_clear_save_flg = 1;
                                        }
                                    }
                                    else if (app.msg_cmd_str == "SKLSET")
                                    {
                                        // SKLSET sets the bit that SKLCHK tests, for member n0 and
                                        // bit n1 + 1, when it is clear.
                                        if (sint_bit_get(app, app.scr_hensu, 763 + app.msg_num[0] * KEY_DIR_1, KEY_DIR_1, app.msg_num[1] + 1) == 0)
                                        {
                                            sint_bit_set(app, app.scr_hensu, 763 + app.msg_num[0] * KEY_DIR_1, KEY_DIR_1, app.msg_num[1] + 1, 1);
                                        }
                                    }
                                    else if (app.msg_cmd_str == "EQU_SET")
                                    {
                                        // EQU_SET equips member n0 when it is below 8. Category n1
                                        // 1-3 selects slot 0-2, and other categories do nothing.
                                        number = app.msg_num[0];
                                        if (number < 8)
                                        {
                                            int k2 = app.msg_num[2];
                                            int k3 = app.msg_num[1];
                                            int slot = -1;
                                            if (k3 == 1)
                                            {
                                                slot = 0;
                                            }
                                            else if (k3 == 2)
                                            {
                                                slot = 1;
                                            }
                                            else if (k3 == 3)
                                            {
                                                slot = 2;
                                            }
                                            if (slot != -1)
                                            {
                                                // Item n2 is offset by item_base_tbl[n1]. For n2
                                                // 9999 the value is passed as the second argument
                                                // with item -1 instead.
                                                if (k2 != 9999)
                                                {
                                                    k2 = item_base_tbl[k3] + app.msg_num[2];
                                                    item_soubi(app, slot, -1, number, k2, 0);
                                                }
                                                else
                                                {
                                                    item_soubi(app, slot, k2, number, -1, 0);
                                                }
                                            }
                                        }
                                    }
                                    else if (app.msg_cmd_str == "MSG_UP")
                                    {
                                        // MSG_UP sets scr_msg_up_flg, DQ_RESET calls
                                        // day_quest_reset, and JIN_SET calls jinkei_set with n0.
                                        app.scr_msg_up_flg = 1;
                                    }
                                    else if (app.msg_cmd_str == "DQ_RESET")
                                    {
                                        day_quest_reset(app);
                                    }
                                    else if (app.msg_cmd_str == "JIN_SET")
                                    {
                                        jinkei_set(app, app.msg_num[0]);
                                    }
                                    else if (app.msg_cmd_str == "HALF")
                                    {
                                        // HALF acts when mode n0 differs from flag KEY_DIR_MAX,
                                        // or, for a nonzero mode, when variable 423 differs from
                                        // n1 or flag USER_KEY_BUTTON_MAX differs from n2. Any
                                        // change stops a running fade by zeroing its wait.
                                        if (app.scr_flg[KEY_DIR_MAX] != app.msg_num[0] || (app.msg_num_cnt >= 2 && app.msg_num[0] >= 1 && (sint_cmp(app, app.scr_hensu, 423, app.msg_num[1]) != 0 || app.scr_flg[USER_KEY_BUTTON_MAX] != app.msg_num[2])) || app.msg_num[0] >= 1 && sint_cmp(app, app.scr_hensu, 423, app.msg_num[1]) != 0)
                                        {
                                            app.data_FlgHalfDrawAlphaWait = 0;
                                            app.scr_flg[KEY_DIR_MAX] = ((sbyte)app.msg_num[0]);
                                            // A nonzero mode stores n1 in variable 423. With n2
                                            // given, the level is clamped to 0..100 and becomes
                                            // the target.
                                            if (app.scr_flg[KEY_DIR_MAX] != 0)
                                            {
                                                sint_set(app, app.scr_hensu, 423, app.msg_num[1]);
                                                if (app.msg_num_cnt > 2)
                                                {
                                                    app.scr_flg[USER_KEY_BUTTON_MAX] = ((sbyte)app.msg_num[2]);
                                                    if (app.scr_flg[USER_KEY_BUTTON_MAX] < 0)
                                                    {
                                                        app.scr_flg[USER_KEY_BUTTON_MAX] = 0;
                                                    }
                                                    else if (app.scr_flg[USER_KEY_BUTTON_MAX] > 100)
                                                    {
                                                        app.scr_flg[USER_KEY_BUTTON_MAX] = 100;
                                                    }
                                                    app.data_FlgHalfDrawAlphaObj = app.scr_flg[USER_KEY_BUTTON_MAX];
                                                    // With five numbers a fade runs from n2 to n3 over
                                                    // n4 steps in values shifted by KEY_DIR_SC_UP: n2
                                                    // 20, n3 80 and n4 30 add 2 per step before the
                                                    // shift. A zero step count stops the fade.
                                                    if (app.msg_num_cnt > 4)
                                                    {
                                                        app.data_FlgHalfDrawAlphaWork = app.data_FlgHalfDrawAlphaObj << KEY_DIR_SC_UP;
                                                        app.data_FlgHalfDrawAlphaObj = app.msg_num[3];
                                                        if (app.data_FlgHalfDrawAlphaObj < 0)
                                                        {
                                                            app.data_FlgHalfDrawAlphaObj = 0;
                                                        }
                                                        else if (app.data_FlgHalfDrawAlphaObj > 100)
                                                        {
                                                            app.data_FlgHalfDrawAlphaObj = 100;
                                                        }
                                                        app.data_FlgHalfDrawAlphaAdd = ((app.data_FlgHalfDrawAlphaObj << KEY_DIR_SC_UP) - app.data_FlgHalfDrawAlphaWork);
                                                        app.data_FlgHalfDrawAlphaWait = app.msg_num[4];
                                                        if (app.data_FlgHalfDrawAlphaWait > 0)
                                                        {
                                                            app.data_FlgHalfDrawAlphaAdd /= app.data_FlgHalfDrawAlphaWait;
                                                        }
                                                        else
                                                        {
                                                            app.data_FlgHalfDrawAlphaWait = 0;
                                                        }
                                                    }
                                                }
                                                else if (app.scr_flg[KEY_DIR_MAX] == 1)
                                                {
                                                    // Without a level, mode 1 uses KEY_DIR_ANA_ALL and
                                                    // other modes use 100.
                                                    app.scr_flg[USER_KEY_BUTTON_MAX] = KEY_DIR_ANA_ALL;
                                                }
                                                else
                                                {
                                                    app.scr_flg[USER_KEY_BUTTON_MAX] = 100;
                                                }
                                            }
                                            else if (app.msg_num_cnt > 1)
                                            {
                                                // Mode 0 with a step count n1 fades from the low
                                                // byte of the current level to 0. The flag goes back
                                                // to 1, so level 60 with n1 20 steps by -3 before
                                                // the shift; a count of 0 stops any fade.
                                                app.data_FlgHalfDrawAlphaWait = app.msg_num[1];
                                                if (app.data_FlgHalfDrawAlphaWait > 0)
                                                {
                                                    app.data_FlgHalfDrawAlphaWork = ((app.scr_flg[USER_KEY_BUTTON_MAX] & 0xff) << KEY_DIR_SC_UP);
                                                    app.data_FlgHalfDrawAlphaObj = 0;
                                                    app.data_FlgHalfDrawAlphaAdd = ((0 - app.data_FlgHalfDrawAlphaWork) / app.data_FlgHalfDrawAlphaWait);
                                                    app.scr_flg[KEY_DIR_MAX] = 1;
                                                }
                                                else
                                                {
                                                    app.data_FlgHalfDrawAlphaWait = 0;
                                                }
                                            }
                                        }
                                    }
                                    else if (app.msg_cmd_str == "WIN_PUT")
                                    {
                                        // WIN_PUT stores n0 in scr_msg_win_put_flg.
                                        if (app.scr_msg_win_put_flg != app.msg_num[0])
                                        {
                                            app.scr_msg_win_put_flg = ((sbyte)app.msg_num[0]);
                                        }
                                    }
                                    else if (app.msg_cmd_str == "SH_MSG")
                                    {
                                        // SH_MSG stores n0 in scr_msg_shop_msg_flg. Switching it
                                        // on sets not_flip_cnt to 2, and while it is on, every
                                        // executed SH_MSG sets the message counter to its max.
                                        if (app.scr_msg_shop_msg_flg != ((sbyte)app.msg_num[0]))
                                        {
                                            app.scr_msg_shop_msg_flg = ((sbyte)app.msg_num[0]);
                                            if (app.scr_msg_shop_msg_flg != 0)
                                            {
                                                app.not_flip_cnt = 2;
                                            }
                                        }
                                        if (app.scr_msg_shop_msg_flg != 0)
                                        {
                                            app.scr_msg_put_cnt = app.scr_msg_cnt_max;
                                        }
                                    }
                                    else if (app.msg_cmd_str == "ENC_LOK")
                                    {
                                        // ENC_LOK, TRE_LOK and ESCNUM store n0 in variables 1249,
                                        // 1250 and 429. %t matches variable 429 against the
                                        // extended escape entries.
                                        if (app.scr_hensu[1249] != app.msg_num[0])
                                        {
                                            app.scr_hensu[1249] = ((short)app.msg_num[0]);
                                        }
                                    }
                                    else if (app.msg_cmd_str == "TRE_LOK")
                                    {
                                        if (app.scr_hensu[1250] != app.msg_num[0])
                                        {
                                            app.scr_hensu[1250] = ((short)app.msg_num[0]);
                                        }
                                    }
                                    else if (app.msg_cmd_str == "ESCNUM")
                                    {
                                        if (app.scr_hensu[429] != app.msg_num[0])
                                        {
                                            app.scr_hensu[429] = ((short)app.msg_num[0]);
                                        }
                                    }
                                    else if (app.msg_cmd_str == "B_OFF")
                                    {
                                        // B_OFF acts only when flag KEY_DIR_23 is nonzero.
                                        if (app.scr_flg[KEY_DIR_23] != 0)
                                        {
                                            switch (app.scr_flg[KEY_DIR_23])
                                            {
                                                // For 1 or 2, ride character 1 or 2 and its saved
                                                // variables take the player's position and facing,
                                                // and world_ride_pos_set records them for ride 0 or
                                                // 1.
                                                case 1:
                                                    app.scr_flg[KEY_SENSOR_INIT] = 1;
                                                    app.scr_flg[KEY_DIR_25] = app.gchr_muki[app.plyIdx];
                                                    app.scr_hensu[414] = (app.gchr_x[1] = app.gchr_x[app.plyIdx]);
                                                    app.scr_hensu[415] = (app.gchr_y[1] = app.gchr_y[app.plyIdx]);
                                                    world_flg_ride_map_set(app, 1, 1);
                                                    world_ride_pos_set(app, 0, 0, app.scr_hensu[414]);
                                                    world_ride_pos_set(app, 0, 1, app.scr_hensu[415]);
                                                    world_ride_pos_set(app, 0, 2, app.scr_flg[KEY_DIR_25]);
                                                    break;
                                                case 2:
                                                    app.air_ship_ofy = 0;
                                                    app.scr_flg[58] = 1;
                                                    app.scr_flg[KEY_DIR_26] = app.gchr_muki[app.plyIdx];
                                                    app.scr_hensu[405] = (app.gchr_x[2] = app.gchr_x[app.plyIdx]);
                                                    app.scr_hensu[406] = (app.gchr_y[2] = app.gchr_y[app.plyIdx]);
                                                    world_flg_ride_map_set(app, 2, 1);
                                                    world_ride_pos_set(app, 1, 0, app.scr_hensu[405]);
                                                    world_ride_pos_set(app, 1, 1, app.scr_hensu[406]);
                                                    world_ride_pos_set(app, 1, 2, app.scr_flg[KEY_DIR_26]);
                                                    break;
                                            }
                                            // The flag is then cleared, the player image is
                                            // reloaded from variable 1219 and app.chrMakChk is
                                            // raised.
                                            app.scr_flg[KEY_DIR_23] = 0;
                                            app.image_ptn[1] = get_ply_ptn(app, app.scr_hensu[1219]);
                                            app.chrMakChk = true;
                                        }
                                    }
                                    else if (app.msg_cmd_str == "FUKI")
                                    {
                                        // FUKI sets a balloon once per mes_fuki bit.
                                        if ((app.mes_fuki_bit & (1 << app.mes_fuki_cnt)) == 0)
                                        {
                                            prm_d = app.msg_num[0];
                                            // Codes 249-255 pick the character indirectly. 255 is
                                            // the gosub character. For 249-254, variable 5822-5827
                                            // holds s: when s is not 99 the character is variable
                                            // 5828 + s, and when it is 99 it is variable 5828 +
                                            // (code - 249), so 251 with variable 5824 at 99 reads
                                            // 5830.
                                            switch (prm_d)
                                            {
                                                case 255: prm_d = app.wk_scr_gosub_chr; break;
                                                case 249: prm_d = app.scr_hensu[5822];
                                                    if (prm_d != 99)
                                                        prm_d = app.scr_hensu[5828 + prm_d];
                                                    else
                                                        prm_d = app.scr_hensu[5828];
                                                    break;
                                                case 250: prm_d = app.scr_hensu[5823];
                                                    if (prm_d != 99)
                                                        prm_d = app.scr_hensu[5828 + prm_d];
                                                    else
                                                        prm_d = app.scr_hensu[5829];
                                                    break;
                                                case 251: prm_d = app.scr_hensu[5824];
                                                    if (prm_d != 99)
                                                        prm_d = app.scr_hensu[5828 + prm_d];
                                                    else
                                                        prm_d = app.scr_hensu[5830];
                                                    break;
                                                case 252: prm_d = app.scr_hensu[5825];
                                                    if (prm_d != 99)
                                                        prm_d = app.scr_hensu[5828 + prm_d];
                                                    else
                                                        prm_d = app.scr_hensu[5831];
                                                    break;
                                                case 253: prm_d = app.scr_hensu[5826];
                                                    if (prm_d != 99)
                                                        prm_d = app.scr_hensu[5828 + prm_d];
                                                    else
                                                        prm_d = app.scr_hensu[5832];
                                                    break;
                                                case 254: prm_d = app.scr_hensu[5827];
                                                    if (prm_d != 99)
                                                        prm_d = app.scr_hensu[5828 + prm_d];
                                                    else
                                                        prm_d = app.scr_hensu[5833];
                                                    break;
                                            }
                                            // Characters 190 and above are skipped, but the guard
                                            // bit is still set and the counter advanced.
                                            if (prm_d < 190)
                                            {
                                                app.gchr_fuk[prm_d] = ((sbyte)app.msg_num[1]);
                                                app.gchr_fuk_mode[prm_d] = ((sbyte)app.msg_num[2]);
                                                app.gchr_fuk_move_cnt[prm_d] = KEY_DIR_SC_UP;
                                            }
                                            app.mes_fuki_bit |= (1 << app.mes_fuki_cnt);
                                            app.mes_fuki_cnt++;
                                        }
                                    }
                                    else if (app.msg_cmd_str == "MCKL")
                                    {
                                        // MCKL acts only while some movement exists and
                                        // move_chr_chk finds one for n0.
                                        if (app.move_chr_cnt > 0)
                                        {
                                            // The after-event marker is cleared when it belongs to
                                            // n0, and the movement is killed.
                                            if (move_chr_chk(app, app.msg_num[0]) != -1)
                                            {
                                                if (app.move_aft_eve == app.msg_num[0])
                                                {
                                                    app.move_aft_eve = -1;
                                                }
                                                move_chr_kill(app, app.msg_num[0]);
                                                // The target x and y snap to the current position,
                                                // and a raised z is reset to its base.
                                                if (app.gchr_object_x[app.msg_num[0]] != app.gchr_x[app.msg_num[0]])
                                                {
                                                    app.gchr_object_x[app.msg_num[0]] = app.gchr_x[app.msg_num[0]];
                                                }

                                                if (app.gchr_object_y[app.msg_num[0]] != app.gchr_y[app.msg_num[0]])
                                                {
                                                    app.gchr_object_y[app.msg_num[0]] = app.gchr_y[app.msg_num[0]];
                                                }

                                                if (app.gchr_old_z[app.msg_num[0]] != 0)
                                                {
                                                    app.gchr_old_z[app.msg_num[0]] = 0;
                                                    app.gchr_z[app.msg_num[0]] = 0;
                                                    app.gchr_object_z[app.msg_num[0]] = app.gchr_make_z[app.msg_num[0]];
                                                }
                                            }
                                        }
                                    }
                                    else if (app.msg_cmd_str == "MYCS")
                                    {
                                        // MYCS registers n0 with the moving-floor control only
                                        // when it is not already there; MYCC removes it only when
                                        // it is.
                                        if (mov_yuka_ctrl_idx_get(app, app.msg_num[0]) == -1)
                                        {
                                            mov_yuka_ctrl_chr_set(app, app.msg_num[0]);
                                        }
                                    }
                                    else if (app.msg_cmd_str == "MYCC")
                                    {
                                        if (mov_yuka_ctrl_idx_get(app, app.msg_num[0]) != -1)
                                        {
                                            mov_yuka_ctrl_chr_clr(app, app.msg_num[0]);
                                        }
                                    }
                                    else if (app.msg_cmd_str == "MSG_F_POS")
                                    {
                                        // Values above 240 set the balloon cancel flag; 240 or
                                        // less clear it and set the balloon x.
                                        if (app.msg_num[0] > 240)
                                        {
                                            app.scr_msg_fuki_cancel_flg = 1;
                                        }
                                        else
                                        {
                                            app.scr_msg_fuki_cancel_flg = 0;
                                            app.scr_msg_fuki_pos_x = ((short)app.msg_num[0]);
                                        }
                                    }
                                    else if (app.msg_cmd_str == "PTRST")
                                    {
                                        // PTRST copies the pattern counter of character n1 to
                                        // character n0.
                                        app.gchr_ptn_cnt[app.msg_num[0]] = app.gchr_ptn_cnt[app.msg_num[1]];
                                    }
                                    else if (app.msg_cmd_str == "ICH")
                                    {
                                        // ICH sets the image number of character n0 to n1.
                                        int k0 = app.msg_num[0];
                                        int k1 = app.msg_num[1];
                                        if (app.gchr_image_num[k0] != k1)
                                        {
                                            app.gchr_image_num[k0] = ((short)k1);
                                        }
                                    }
                                    else if (app.msg_cmd_str == "KP_ADD")
                                    {
                                        // KP_ADD adds n0 through kakin_dat_add once while
                                        // mes_kakin_point_flg is 0.
                                        if (app.mes_kakin_point_flg == 0)
                                        {
                                            kakin_dat_add(app, app.msg_num[0], 1);
                                            app.mes_kakin_point_flg = 1;
                                        }
                                    }
                                    else if (app.msg_cmd_str == "FRND" || app.msg_cmd_str == "HRND")//変数をランダムに設定
                                    {
                                        // FRND and HRND pass 0 for flags or -1 for variables,
                                        // together with n0-n2, to flg_hen_rnd_set, guarded by
                                        // their own set-then-advance bits; a nonzero n3 also
                                        // raises chrMakChk.
                                        if ((app.mes_flg_hen_rnd_bit & (1 << app.mes_flg_hen_rnd_cnt)) == 0)
                                        {
                                            flg_hen_rnd_set(
                                                app,
                                                app.msg_cmd_str == "FRND" ? 0 : -1,
                                                app.msg_num[0],
                                                app.msg_num[1],
                                                app.msg_num[2]
                                            );
                                            if (app.msg_num[3] != 0)
                                            {
                                                app.chrMakChk = true;
                                            }
                                            app.mes_flg_hen_rnd_bit |= (1 << app.mes_flg_hen_rnd_cnt);
                                            app.mes_flg_hen_rnd_cnt++;
                                        }
                                    }

                                    else if (app.msg_cmd_str == "ENC_RESET")
                                    {
                                        // ENC_RESET sets encounter_init_flg to 1.
                                        if (app.encounter_init_flg == 0)
                                        {
                                            app.encounter_init_flg = 1;
                                        }
                                    }
                                    else if (app.msg_cmd_str == "MBITCLR")
                                    {
                                        // MBITCLR clears the bit that MBIT sets.
                                        sint_bit_set(app, app.scr_hensu, 473, 3, app.msg_num[0], 0);
                                    }

                                    else if (app.msg_cmd_str == "SAVPOS")
                                    {
                                        // SAVPOS stores the player's x, y and facing in variables
                                        // 426-428. %t returns there when flag KEY_DIR_13 is set,
                                        // and %e uses 426 and 427 for -1 arguments.
                                        app.scr_hensu[426] = app.gchr_x[app.plyIdx];
                                        app.scr_hensu[427] = app.gchr_y[app.plyIdx];
                                        app.scr_hensu[428] = app.gchr_muki[app.plyIdx];
                                    }

                                    else if (app.msg_cmd_str == "MAPOBJCLR")
                                    {
                                        // MAPOBJCLR calls map_top_obj_init.
                                        map_top_obj_init(app);
                                    }
                                    // Runs after every executed command.
                                    ace_soubi_hensu_chk(app);
                                }
                            }
                            // Several commands borrow i as a counter, so it is rebuilt from the
                            // cursor here.
                            i = app.str_num_idx - 1;
                            break;
                        case 'V':
                            // %V reads two digits as a vibration time and applies it once while
                            // mes_vib_flg is 0; i++ plus the loop increment consume both digits.
                            if (put_cnt >= 0xfffe)
                            {
                                number = int.Parse(menustr.Substring(i, 2));
                                if (app.mes_vib_flg == 0)
                                {
                                    vib_time_set(app, number);
                                    app.mes_vib_flg = 1;
                                }
                            }
                            i++;
                            break;
                        case 'X':
                            // %X reads one digit. An opening parenthesis right after it starts the
                            // arguments, so the cursor begins two places on.
                            number = int.Parse(menustr.Substring(i, 1));
                            end_cod = menustr[i + 1];
                            // %X0 splits the view between two characters, 0 and 1 by default or a
                            // and b from (a,b). Nothing changes when variable 451 is nonzero and
                            // 452/453 already hold them.
                            if (number == 0)
                            {
                                int[] view_chr = new int[2];
                                view_chr[0] = 0;
                                view_chr[1] = 1;
                                if (end_cod == '(')
                                {
                                    app.str_num_idx = (i + 2);
                                    view_chr[0] = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                    view_chr[1] = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                    i = (app.str_num_idx - 1);
                                }
                                if (app.scr_hensu[451] == 0 || app.scr_hensu[452] != view_chr[0] || app.scr_hensu[453] != view_chr[1])
                                {
                                    // Each half gets half the columns, rounded up: screen_width
                                    // 960 gives (960 + 59) / 60 = 16, then (16 + 1) / 2 = 8. Rows
                                    // are (screen_height + 59) / 60, which is 9 for 540.
                                    v2_scr_cnt_set(app, 1);
                                    v2_scr_data_set(
                                        app,
                                        0,
                                        view_chr[0],
                                        0,
                                        0,
                                        ((screen_width + 59) / 60 + 1) / 2,
                                        (screen_height + 59) / 60
                                    );
                                    v2_scr_data_set(
                                        app,
                                        1,
                                        view_chr[1],
                                        140,
                                        0,
                                        ((screen_width + 59) / 60 + 1) / 2,
                                        (screen_height + 59) / 60
                                    );
                                    char_view_change(app, view_chr[0]);
                                    char_view_change(app, view_chr[1]);
                                    app.scr_flg[KEY_DIR_SC_DN] = 0;
                                    app.map_rewrite_flg = 1;
                                }
                            }
                            else
                            {
                                // Any other digit shows one view of character k (0 by default) at
                                // full width. Nothing changes when variable 451 is 0 and variable
                                // 452 already holds k.
                                int k2 = 0;
                                if (end_cod == '(')
                                {
                                    app.str_num_idx = (i + 2);
                                    k2 = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                    i = (app.str_num_idx - 1);
                                }
                                if (app.scr_hensu[451] != 0 || app.scr_hensu[452] != k2)
                                {
                                    v2_scr_cnt_set(app, 0);
                                    v2_scr_data_set(
                                        app,
                                        0,
                                        k2,
                                        0,
                                        0,
                                        (screen_width + 59) / 60,
                                        (screen_height + 59) / 60
                                    );
                                    char_view_change(app, k2);
                                    app.map_rewrite_flg = 1;
                                }
                            }
                            break;
                        case 'e':
                            // %e(a,b,c,d,s) always makes the method return 1. -1 for b or c is
                            // replaced by the SAVPOS x or y in variables 426 and 427.
                            ret = 1;
                            end_cod = menustr[i];
                            if (end_cod == '(')
                            {
                                app.str_num_idx = (i + 1);
                                taihi = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                number = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                prm_a = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                prm_b = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                prm_c = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                i = (app.str_num_idx - 1);
                                if (number == -1)
                                {
                                    number = app.scr_hensu[426];
                                }
                                if (prm_a == -1)
                                {
                                    prm_a = app.scr_hensu[427];
                                }
                                // Once per tefe bit in a state-changing pass: a = 9999 kills the
                                // effect stored in lock slot s - 1, if any, clears
                                // shared_data.back_shake and frees the slot, while any other a
                                // with s above 0 stores app.battle_efe_idx in slot s - 1.
                                if (put_cnt >= 0xfffe && (app.tefe_set_flg & (1 << app.tefe_set_cnt)) == 0)
                                {
                                    if (taihi == 9999)
                                    {
                                        if (app.tefe_lock_tbl[prm_c - 1] >= 0)
                                        {
                                            efe_kill(app.tefe_lock_tbl[prm_c - 1]);
                                            shared_data.back_shake = 0;
                                            app.tefe_lock_tbl[prm_c - 1] = -1;
                                            app.tefe_lock_cnt--;
                                        }
                                    }
                                    else
                                    {
                                        if (prm_c > 0)
                                        {
                                            app.tefe_lock_tbl[prm_c - 1] = app.battle_efe_idx;
                                            app.tefe_lock_cnt++;
                                        }
                                    }
                                    app.tefe_set_flg |= (1 << app.tefe_set_cnt);
                                    app.tefe_set_cnt++;
                                }
                            }
                            break;
                        case 't':
                            // %t warps the player. The defaults are map 207 and the player's
                            // current tile and facing.
                            app.str_num_idx = (i + 1);
                            taihi = 207;
                            val_x = app.gchr_x[app.plyIdx] / 60;
                            val_y = app.gchr_y[app.plyIdx] / 60;
                            fx = fy = 0;
                            dir_act = app.gchr_muki[app.plyIdx];
                            app.str_end_cod = '\0';
                            while (app.str_end_cod != ')')
                            {
                                app.str_end_cod = menustr[app.str_num_idx];
                                app.str_num_idx++;
                                switch (app.str_end_cod)
                                {
                                    // A token starting '0x' is read by str_num_get from the '0'
                                    // and used as the map; a '0' not followed by 'x' is read and
                                    // dropped.
                                    case '0':
                                        end_cod = menustr[app.str_num_idx];
                                        work = str_num_get(
                                            app,
                                            menustr,
                                            app.str_num_idx - 1,
                                            ",)",
                                            0
                                        );
                                        if (end_cod == 'x')
                                        {
                                            taihi = work;
                                        }
                                        break;
                                    // X and Y set the tile, with a fraction of str_num_dec * 60 /
                                    // str_num_car pixels; str_num_dec 5 and str_num_car 10 add 30.
                                    case 'X':
                                        val_x = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                        fx = (app.str_num_dec * 60 / app.str_num_car);
                                        break;
                                    case 'Y':
                                        val_y = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                        fy = (app.str_num_dec * 60 / app.str_num_car);
                                        break;
                                    // R, U, L and D set facing 0, 1, 2 and 3 and consume the
                                    // following terminator.
                                    case 'R':
                                        dir_act = 0;
                                        app.str_end_cod = menustr[app.str_num_idx];
                                        app.str_num_idx++;
                                        break;
                                    case 'U':
                                        dir_act = 1;
                                        app.str_end_cod = menustr[app.str_num_idx];
                                        app.str_num_idx++;
                                        break;
                                    case 'L':
                                        dir_act = 2;
                                        app.str_end_cod = menustr[app.str_num_idx];
                                        app.str_num_idx++;
                                        break;
                                    case 'D':
                                        dir_act = 3;
                                        app.str_end_cod = menustr[app.str_num_idx];
                                        app.str_num_idx++;
                                        break;
                                }
                            }
                            i = (app.str_num_idx - 1);
                            // Applied once while mes_worp_flg is 0. The position is tile * 60 +
                            // fraction, so X5.5 read as 5 and 5/10 gives 330.
                            if (put_cnt >= 0xfffe && app.mes_worp_flg == 0)
                            {
                                app.worpPosX = val_x * 60 + fx;
                                app.worpPosY = val_y * 60 + fy;
                                app.worpMuki = (sbyte)dir_act;
                                app.worpMap = taihi;
                                app.worpFlg = 2;
                                app.mes_worp_flg = 1;
                                // With flag KEY_DIR_ANA_ALL4 at 1, the destination comes from
                                // map_escape_tbl row (variable 421) instead. Table maps are
                                // shifted left by 2 and tiles multiplied by 60: map 5 at tile (3,
                                // 4) gives 20, 180 and 240.
                                if (app.scr_flg[KEY_DIR_ANA_ALL4] == 1)
                                {
                                    // A row whose first column is 9999 lists column-2 extended
                                    // entries starting at column 1. The entry whose index plus 1
                                    // equals variable 429 is used, and with no match the player
                                    // stays where it is on the current map.
                                    if (map_escape_tbl[app.scr_hensu[421]][0] == 9999)
                                    {
                                        k = map_escape_tbl[app.scr_hensu[421]][1];
                                        for (idx = 0; idx < map_escape_tbl[app.scr_hensu[421]][2]; idx++)
                                        {
                                            if (map_escape_ex_idx_tbl[k + idx] + 1 == app.scr_hensu[429])
                                            {
                                                break;
                                            }
                                        }
                                        if (idx < map_escape_tbl[app.scr_hensu[421]][2])
                                        {
                                            app.worpMap = map_escape_ex_tbl[k + idx][0] << 2;
                                            app.worpPosX = map_escape_ex_tbl[k + idx][1] * 60;
                                            app.worpPosY = map_escape_ex_tbl[k + idx][2] * 60;
                                            // A non-negative fourth column replaces variable 421,
                                            // and new values from 1 to 8 are also copied to
                                            // variable 1275.
                                            if (map_escape_ex_tbl[k + idx][3] >= 0)
                                            {
                                                app.scr_hensu[421] = map_escape_ex_tbl[k + idx][3];
                                                if (app.scr_hensu[421] <= 8 || app.scr_hensu[421] == 8)
                                                {
                                                    if (app.scr_hensu[421] > 0)
                                                    {
                                                        app.scr_hensu[1275] = app.scr_hensu[421];
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            app.worpPosX = app.gchr_x[app.plyIdx];
                                            app.worpPosY = app.gchr_y[app.plyIdx];
                                            app.worpMuki = app.gchr_muki[app.plyIdx];
                                            app.worpMap = app.scr_hensu[460] << 2;
                                        }
                                    }
                                    else
                                    {
                                        app.worpMap = map_escape_tbl[app.scr_hensu[421]][0] << 2;
                                        app.worpPosX = map_escape_tbl[app.scr_hensu[421]][1] * 60;
                                        app.worpPosY = map_escape_tbl[app.scr_hensu[421]][2] * 60;
                                        if (map_escape_tbl[app.scr_hensu[421]][3] >= 0)
                                        {
                                            app.scr_hensu[421] = map_escape_tbl[app.scr_hensu[421]][3];
                                            if (app.scr_hensu[421] <= 8 || app.scr_hensu[421] == 8)
                                            {
                                                if (app.scr_hensu[421] > 0)
                                                {
                                                    app.scr_hensu[1275] = app.scr_hensu[421];
                                                }
                                            }
                                        }
                                    }
                                    // An escape warp uses worpFlg 4 and moves the flag to 2.
                                    // Otherwise flag 62 moves it to 3, or flag KEY_DIR_13 returns
                                    // to the SAVPOS point and is cleared.
                                    app.worpFlg = 4;
                                    app.scr_flg[KEY_DIR_ANA_ALL4] = 2;
                                }
                                else if (app.scr_flg[62] != 0)
                                {
                                    app.scr_flg[KEY_DIR_ANA_ALL4] = 3;
                                }
                                else if (app.scr_flg[KEY_DIR_13] != 0)
                                {
                                    app.worpPosX = app.scr_hensu[426];
                                    app.worpPosY = app.scr_hensu[427];
                                    app.worpMuki = (sbyte)app.scr_hensu[428];
                                    app.scr_flg[KEY_DIR_13] = 0;
                                }
                                // Unless variable 436 is 9999, flg_eve_sys_set runs with it after
                                // every applied warp.
                                if (app.scr_hensu[436] != 9999)
                                {
                                    flg_eve_sys_set(app, app.scr_hensu[436]);
                                }
                            }
                            break;
                        case 'a':
                            {
                                int chr_no;
                                int ofs_val;
                                int ofs_time;
                                int z_mode = 0;
                                // %a(c,v,t) sets character c's vertical draw offset to v over time
                                // t. When the first character inside is 't', it and the next
                                // character are skipped and the code starts a z motion for c
                                // instead.
                                app.str_num_idx = (i + 1);
                                end_cod = menustr[app.str_num_idx];
                                ofs_time = 0;
                                if (end_cod == 't')
                                {
                                    z_mode = 1;
                                    app.str_num_idx += 2;
                                }
                                // Missing values come back as -9999, and a missing c does nothing.
                                // The arguments are skipped in every pass, but the change needs
                                // do_put_flg.
                                chr_no = str_num_get(app, menustr, app.str_num_idx, ",)", -9999);
                                ofs_val = str_num_get(app, menustr, app.str_num_idx, ",)", -9999);
                                if (z_mode == 0)
                                {
                                    ofs_time = str_num_get(app, menustr, app.str_num_idx, ",)", -9999);
                                }
                                if (do_put_flg != 0)
                                {
                                    if (chr_no != -9999)
                                    {
                                        // z mode: gchr_old_z becomes KEY_DIR_19, and row
                                        // KEY_DIR_19 / 10 of pyon_spd_tbl gives the starting z for
                                        // both the object and make values; the rotation counters
                                        // are reset.
                                        if (z_mode != 0)
                                        {
                                            app.gchr_old_z[chr_no] = KEY_DIR_19;
                                            int pyon_idx = app.gchr_old_z[chr_no] / 10;
                                            app.gchr_object_z[chr_no] = app.gchr_make_z[chr_no] = pyon_spd_tbl[pyon_idx][0];
                                            app.gchr_bef_z[chr_no] = 0;
                                            app.gchr_rot_add_frame[chr_no] = 1;
                                            app.gchr_rot_add_frame_add[chr_no] = 0;
                                        }
                                        else
                                        {
                                            app.gchr_ofy[chr_no] = ((short)ofs_val);
                                            app.gchr_ofy_tim[chr_no] = ((sbyte)ofs_time);
                                        }
                                    }
                                }
                                i = (app.str_num_idx - 1);
                            }
                            break;
                        case 'm':
                            {
                                int party_flg = 0;
                                int btl_idx = 0;
                                int[] para_idx = new int[2];
                                int aft_eve_flg = 0;
                                int cut_flg = 0;
                                int cmd_idx = 0;
                                int ofs_set_flg = 0;
                                int muki_mode = 0;
                                app.str_num_idx = i;
                                loop_flg = dir_act = move_cnt = 0;
                                // When the character two places after 'm' is 'w', the number up to
                                // ')' goes to app.scr_msg_wait_time instead, but only with
                                // do_put_flg.
                                if (app.str_num_idx + 1 < len && menustr.Substring(app.str_num_idx + 1, 1) == "w")
                                {
                                    app.str_num_idx += 2;
                                    if (do_put_flg != 0)
                                    {
                                        app.scr_msg_wait_time = str_num_get(app, menustr, app.str_num_idx, ")", 0);
                                    }
                                    i = app.str_num_idx - 1;
                                }
                                else
                                {
                                    // Otherwise the digits right after 'm' up to '(' name the
                                    // target.
                                    target = str_num_get(app, menustr, app.str_num_idx, "(", 0);
                                    switch (target)
                                    {
                                        // Targets 249-256 resolve like the FUKI indirection. 256
                                        // also sets party_flg, which repeats the committed path
                                        // for character 0.
                                        case 256:
                                            party_flg = 1;
                                            target = app.scr_hensu[5822];
                                            if (target != 99)
                                                target = app.scr_hensu[5828 + target];
                                            else
                                                target = app.scr_hensu[5828];
                                            break;
                                        case 255:
                                            target = app.wk_scr_gosub_chr;
                                            break;
                                        case 249:
                                            target = app.scr_hensu[5822];
                                            if (target != 99)
                                                target = app.scr_hensu[5828 + target];
                                            else
                                                target = app.scr_hensu[5828];
                                            break;
                                        case 250:
                                            target = app.scr_hensu[5823];
                                            if (target != 99)
                                                target = app.scr_hensu[5828 + target];
                                            else
                                                target = app.scr_hensu[5829];
                                            break;
                                        case 251:
                                            target = app.scr_hensu[5824];
                                            if (target != 99)
                                                target = app.scr_hensu[5828 + target];
                                            else
                                                target = app.scr_hensu[5830];
                                            break;
                                        case 252:
                                            target = app.scr_hensu[5825];
                                            if (target != 99)
                                                target = app.scr_hensu[5828 + target];
                                            else
                                                target = app.scr_hensu[5831];
                                            break;
                                        case 253:
                                            target = app.scr_hensu[5826];
                                            if (target != 99)
                                                target = app.scr_hensu[5828 + target];
                                            else
                                                target = app.scr_hensu[5832];
                                            break;
                                        case 254:
                                            target = app.scr_hensu[5827];
                                            if (target != 99)
                                                target = app.scr_hensu[5828 + target];
                                            else
                                                target = app.scr_hensu[5833];
                                            break;
                                    }
                                    // Each pass of this loop builds one waypoint at index
                                    // move_cnt.
                                    move_go = true;
                                    while (move_go)
                                    {
                                        if (move_cnt == 0)
                                        {
                                            // The first waypoint starts from the target's current
                                            // point. Battle targets 210-219 use the order slot
                                            // from btl_narabi_idx_get and 220-223 use slot target
                                            // - 220, both at speed 8.
                                            if (target >= 210 && target <= 223)
                                            {
                                                if (target < 220)
                                                {
                                                    btl_idx = btl_narabi_idx_get(app, target - 210);
                                                }
                                                else
                                                {
                                                    btl_idx = target - 220;
                                                }
                                                app.wk_move_pos_x[move_cnt] = app.btl_chr_cen_x[btl_idx];
                                                app.wk_move_pos_y[move_cnt] = app.btl_chr_cen_y[btl_idx];
                                                app.wk_move_spd[move_cnt] = 8;
                                            }
                                            else if (target == 200 || target == 201)
                                            {
                                                // Camera targets 200 and 201 start at view 0's
                                                // scroll position, also moving the view there, with
                                                // speed 60 / cel_move_cnt. Any other target uses its
                                                // character position and base speed.
                                                app.view_x = app.view_object_x = app.wk_move_pos_x[move_cnt] = (short)app.v2_scr_x[0];
                                                app.view_y = app.view_object_y = app.wk_move_pos_y[move_cnt] = (short)app.v2_scr_y[0];
                                                app.wk_move_spd[move_cnt] = (short)(60 / cel_move_cnt);
                                            }
                                            else
                                            {
                                                app.wk_move_pos_x[move_cnt] = app.gchr_x[target];
                                                app.wk_move_pos_y[move_cnt] = app.gchr_y[target];
                                                app.wk_move_spd[move_cnt] = app.gchr_bas_spd[target];
                                            }
                                        }
                                        else
                                        {
                                            // Later waypoints start as copies of the previous
                                            // one's position and speed.
                                            app.wk_move_pos_x[move_cnt] = app.wk_move_pos_x[move_cnt - 1];
                                            app.wk_move_pos_y[move_cnt] = app.wk_move_pos_y[move_cnt - 1];
                                            app.wk_move_spd[move_cnt] = app.wk_move_spd[move_cnt - 1];
                                        }
                                        // Every other attribute is reset: facing 127, alpha, blend
                                        // and pattern -1, sound 99, z speed 1, and the rest 0.
                                        app.wk_move_muki[move_cnt] = 127;
                                        app.wk_move_ang[move_cnt] = 0;
                                        app.wk_move_wait[move_cnt] = 0;
                                        app.wk_move_jmp[move_cnt] = 0;
                                        app.wk_move_flg_set[move_cnt] = app.wk_move_flg_clr[move_cnt] = 0;
                                        app.wk_move_pyon_cnt[move_cnt] = 0;
                                        app.wk_move_pyon_rot[move_cnt] = 0;
                                        app.wk_move_pyon_rot_frame[move_cnt] = 0;
                                        app.wk_move_draw_ofx[move_cnt] = 0;
                                        app.wk_move_draw_ofy[move_cnt] = 0;
                                        app.wk_move_ang_cnt[move_cnt] = 0;
                                        app.wk_move_pru_cnt[move_cnt] = 0;
                                        app.wk_move_efe_para[move_cnt][0] = 0;
                                        app.wk_move_snd_para[move_cnt][0] = 99;
                                        app.wk_move_alpha[move_cnt] = -1;
                                        app.wk_move_alpha_time[move_cnt] = 0;
                                        app.wk_move_blend_add[move_cnt] = -1;
                                        app.wk_move_blend_add_cnt[move_cnt] = 0;
                                        app.wk_move_blend_add_time[move_cnt] = 0;
                                        app.wk_move_pos_z[move_cnt] = 0;
                                        app.wk_move_zspd[move_cnt] = 1;
                                        app.wk_move_kubifuri_cnt[move_cnt] = 0;
                                        app.wk_move_kubifuri_wait[move_cnt] = 0;
                                        app.wk_move_kubifuri_img[move_cnt] = 0;
                                        for (int para_cnt = 0; para_cnt < 1; para_cnt++)
                                        {
                                            app.wk_move_fset_para[move_cnt][para_cnt][0] = -1;
                                            app.wk_move_hset_para[move_cnt][para_cnt][0] = -1;
                                        }
                                        for (int para_cnt = 0; para_cnt < 2; para_cnt++)
                                        {
                                            para_idx[para_cnt] = 0;
                                        }
                                        for (int para_cnt = 0; para_cnt < 1; para_cnt++)
                                        {
                                            app.wk_move_cmd_para[move_cnt][para_cnt][0] = 0;
                                        }
                                        cmd_idx = 0;
                                        app.wk_move_ptn_num[move_cnt] = -1;
                                        // After a PC or PD token the loop returns here to append
                                        // one extra waypoint at (0, 0) marked as a jump.
                                        // app.str_end_cod is not reset, so if PC/PD closed the
                                        // list with ')' this waypoint takes no tokens; otherwise
                                        // the remaining tokens go to it.
                                        if (cut_flg != 0)
                                        {
                                            cut_flg = 0;
                                            app.wk_move_pos_x[move_cnt] = 0;
                                            app.wk_move_pos_y[move_cnt] = 0;
                                            app.wk_move_jmp[move_cnt] = 1;
                                        }
                                        else
                                        {
                                            app.str_end_cod = '\0';
                                        }

                                        // Tokens are single letters followed by values, separated
                                        // by ',' and ended by ')'.
                                        while (app.str_end_cod != ')')
                                        {
                                            end_cod = menustr[app.str_num_idx];
                                            app.str_num_idx++;
                                            switch (end_cod)
                                            {
                                                // V plus a direction measures from the scroll
                                                // position: R from scr_x + scr_put_dot_size_x, L
                                                // from scr_x - 60, U from scr_y - 60 and D from
                                                // scr_y + scr_put_dot_size_y, then n tiles of 60
                                                // further out. VR2 with scr_x 600 and size 960 gives
                                                // 1680.
                                                case 'V':
                                                    end_cod = menustr[app.str_num_idx];
                                                    app.str_num_idx++;
                                                    number = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                                    switch (end_cod)
                                                    {
                                                        case 'R':
                                                            app.wk_move_pos_x[move_cnt] = (short)(app.scr_x + app.scr_put_dot_size_x);
                                                            app.wk_move_pos_x[move_cnt] += (short)(number * 60);
                                                            app.wk_move_pos_x[move_cnt] += (short)(app.str_num_dec * 60 / app.str_num_car);
                                                            break;
                                                        case 'U':
                                                            app.wk_move_pos_y[move_cnt] = (short)(app.scr_y - 60);
                                                            app.wk_move_pos_y[move_cnt] -= (short)(number * 60);
                                                            app.wk_move_pos_y[move_cnt] -= (short)(app.str_num_dec * 60 / app.str_num_car);
                                                            break;
                                                        case 'L':
                                                            app.wk_move_pos_x[move_cnt] = (short)(app.scr_x - 60);
                                                            app.wk_move_pos_x[move_cnt] -= (short)(number * 60);
                                                            app.wk_move_pos_x[move_cnt] -= (short)(app.str_num_dec * 60 / app.str_num_car);
                                                            break;
                                                        case 'D':
                                                            app.wk_move_pos_y[move_cnt] = (short)(app.scr_y + app.scr_put_dot_size_y);
                                                            app.wk_move_pos_y[move_cnt] += (short)(number * 60);
                                                            app.wk_move_pos_y[move_cnt] += (short)(app.str_num_dec * 60 / app.str_num_car);
                                                            break;
                                                    }
                                                    break;
                                                // G sets a move angle: R 1, U 0, L 3 and D 2, while
                                                // GM with a direction gives 5, 4, 7 and 6.
                                                case 'G':
                                                    end_cod = menustr[app.str_num_idx];
                                                    app.str_num_idx++;
                                                    switch (end_cod)
                                                    {
                                                        case 'R':
                                                            app.wk_move_ang[move_cnt] = 1;
                                                            break;
                                                        case 'U':
                                                            app.wk_move_ang[move_cnt] = 0;
                                                            break;
                                                        case 'L':
                                                            app.wk_move_ang[move_cnt] = 3;
                                                            break;
                                                        case 'D':
                                                            app.wk_move_ang[move_cnt] = 2;
                                                            break;
                                                        case 'M':
                                                            end_cod = menustr[app.str_num_idx];
                                                            app.str_num_idx++;
                                                            switch (end_cod)
                                                            {
                                                                case 'R':
                                                                    app.wk_move_ang[move_cnt] = 5;
                                                                    break;
                                                                case 'U':
                                                                    app.wk_move_ang[move_cnt] = 4;
                                                                    break;
                                                                case 'L':
                                                                    app.wk_move_ang[move_cnt] = 7;
                                                                    break;
                                                                case 'D':
                                                                    app.wk_move_ang[move_cnt] = 6;
                                                                    break;
                                                            }
                                                            break;
                                                    }
                                                    // A number after the angle sets wk_move_ang_cnt;
                                                    // otherwise the next ',' or ')' is consumed as the
                                                    // terminator.
                                                    if (menustr[app.str_num_idx] != ',' && menustr[app.str_num_idx] != ')')
                                                    {
                                                        app.wk_move_ang_cnt[move_cnt] = (sbyte)str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                                    }
                                                    else
                                                    {
                                                        app.str_end_cod = menustr[app.str_num_idx];
                                                        app.str_num_idx++;
                                                    }
                                                    break;
                                                // X sets the waypoint x. For battle targets the
                                                // value is a pixel x, and 255 means the battler's
                                                // center minus the x offset.
                                                case 'X':
                                                    val_x = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                                    if (target >= 210 && target <= 223)
                                                    {
                                                        if (val_x != 255)
                                                        {
                                                            app.wk_move_pos_x[move_cnt] = (short)val_x;
                                                        }
                                                        else
                                                        {
                                                            app.wk_move_pos_x[move_cnt] = (short)(app.btl_chr_cen_x[btl_idx] - app.wk_scr_ofs_x);
                                                        }
                                                    }
                                                    else if (val_x == 257)
                                                    {
                                                        // 257 aligns with the center tile of the event
                                                        // character: tile x plus half its width in tiles,
                                                        // times 60. x 600 and width 180 give (10 + 1) * 60 =
                                                        // 660.
                                                        int center_pos = app.gchr_x[app.eve_chr_num] / 60 + app.gchr_atr_size_x[app.eve_chr_num] / 60 / 2;
                                                        center_pos *= 60;
                                                        app.wk_move_pos_x[move_cnt] = (short)center_pos;
                                                        // muki_mode adds up over all waypoints of this code.
                                                        // A 257 axis makes it at least 1, and each axis that
                                                        // lands on the player's coordinate adds one, so only
                                                        // both axes matching gives 3.
                                                        if (muki_mode == 0)
                                                        {
                                                            muki_mode = 1;
                                                        }
                                                        if (center_pos == app.gchr_x[app.plyIdx])
                                                        {
                                                            muki_mode++;
                                                        }
                                                    }
                                                    else if (val_x == SYS_KEY_BUTTON_ON)
                                                    {
                                                        // SYS_KEY_BUTTON_ON takes the x and facing of the
                                                        // character chosen through variable 5822, the same
                                                        // lookup as code 249.
                                                        int chr_no = app.scr_hensu[5822];
                                                        if (chr_no == 99)
                                                        {
                                                            chr_no = app.scr_hensu[5828];
                                                        }
                                                        else
                                                        {
                                                            chr_no = app.scr_hensu[5828 + chr_no];
                                                        }
                                                        app.wk_move_pos_x[move_cnt] = (short)(app.gchr_x[chr_no] - app.wk_scr_ofs_x);
                                                        app.wk_move_muki[move_cnt] = app.gchr_muki[chr_no];
                                                    }
                                                    else if (val_x != 255)
                                                    {
                                                        // A plain value is a tile plus fraction: 3 with no
                                                        // fraction gives 180.
                                                        app.wk_move_pos_x[move_cnt] = (short)(val_x * 60);
                                                        app.wk_move_pos_x[move_cnt] += (short)(app.str_num_dec * 60 / app.str_num_car);
                                                    }
                                                    else
                                                    {
                                                        // 255 keeps the player's current x minus the x
                                                        // offset; the commit adds that offset back.
                                                        app.wk_move_pos_x[move_cnt] = (short)(app.gchr_x[app.plyIdx] - app.wk_scr_ofs_x);
                                                    }
                                                    // For target 0 the 255 value is snapped down to a
                                                    // multiple of 60, so 187 becomes 180.
                                                    if (target == 0 && val_x == 255)
                                                    {
                                                        app.wk_move_pos_x[move_cnt] = (short)(app.wk_move_pos_x[move_cnt] / 60 * 60);
                                                    }
                                                    break;
                                                // Y mirrors X on the vertical axis with the same
                                                // special values.
                                                case 'Y':
                                                    val_y = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                                    if (target >= 210 && target <= 223)
                                                    {
                                                        if (val_y != 255)
                                                        {
                                                            app.wk_move_pos_y[move_cnt] = (short)val_y;
                                                        }
                                                        else
                                                        {
                                                            app.wk_move_pos_y[move_cnt] = (short)(app.btl_chr_cen_y[btl_idx] - app.wk_scr_ofs_y);
                                                        }
                                                    }
                                                    else if (val_y == 257)
                                                    {
                                                        int center_pos = app.gchr_y[app.eve_chr_num] / 60 + app.gchr_atr_size_y[app.eve_chr_num] / 60 / 2;
                                                        center_pos *= 60;
                                                        app.wk_move_pos_y[move_cnt] = (short)center_pos;
                                                        if (muki_mode == 0)
                                                        {
                                                            muki_mode = 1;
                                                        }
                                                        if (center_pos == app.gchr_y[app.plyIdx])
                                                        {
                                                            muki_mode++;
                                                        }
                                                    }
                                                    else if (val_y == SYS_KEY_BUTTON_ON)
                                                    {
                                                        int chr_no = app.scr_hensu[5822];
                                                        if (chr_no == 99)
                                                        {
                                                            chr_no = app.scr_hensu[5828];
                                                        }
                                                        else
                                                        {
                                                            chr_no = app.scr_hensu[5828 + chr_no];
                                                        }
                                                        app.wk_move_pos_y[move_cnt] = (short)(app.gchr_y[chr_no] - app.wk_scr_ofs_y);
                                                        app.wk_move_muki[move_cnt] = app.gchr_muki[chr_no];
                                                    }
                                                    else if (val_y != 255)
                                                    {
                                                        app.wk_move_pos_y[move_cnt] = (short)(val_y * 60);
                                                        app.wk_move_pos_y[move_cnt] += (short)(app.str_num_dec * 60 / app.str_num_car);
                                                    }
                                                    else
                                                    {
                                                        app.wk_move_pos_y[move_cnt] = (short)(app.gchr_y[app.plyIdx] - app.wk_scr_ofs_y);
                                                    }
                                                    if (target == 0 && val_y == 255)
                                                    {
                                                        app.wk_move_pos_y[move_cnt] = (short)(app.wk_move_pos_y[move_cnt] / 60 * 60);
                                                    }
                                                    break;
                                                // S sets the waypoint speed and W its wait.
                                                case 'S':
                                                    app.wk_move_spd[move_cnt] = (short)str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                                    break;
                                                case 'W':
                                                    app.wk_move_wait[move_cnt] = (short)str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                                    break;
                                                // f skips one character, then reads a fade alpha and
                                                // an optional time, which is KEY_DIR_SC_UP when
                                                // absent. An alpha also sets the wait to -1; a
                                                // missing alpha leaves the waypoint unchanged.
                                                case 'f':
                                                    {
                                                        int uNumX, uNumY;
                                                        uNumX = uNumY = -1;
                                                        app.str_num_idx++;
                                                        uNumX = str_num_get(app, menustr, app.str_num_idx, ",)", -9999);
                                                        if (uNumX != -9999)
                                                        {
                                                            uNumY = str_num_get(app, menustr, app.str_num_idx, ",)", -9999);
                                                        }
                                                        if (uNumX == -9999)
                                                        {
                                                            break;
                                                        }
                                                        if (uNumY == -9999)
                                                        {
                                                            uNumY = KEY_DIR_SC_UP;
                                                        }
                                                        app.wk_move_wait[move_cnt] = -1;
                                                        app.wk_move_alpha[move_cnt] = ((sbyte)uNumX);
                                                        app.wk_move_alpha_time[move_cnt] = ((sbyte)uNumY);
                                                        break;
                                                    }
                                                // R, U, L and D with a number move that many tiles
                                                // from the point so far; right and down add, up and
                                                // left subtract. Without a number they set the
                                                // facing, R 0, U 1, L 2, D 3, an order different
                                                // from G's angle values.
                                                case 'R':
                                                    if (menustr[app.str_num_idx] != ',' && menustr[app.str_num_idx] != ')')
                                                    {
                                                        val_x = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                                        app.wk_move_pos_x[move_cnt] += (short)(val_x * 60);
                                                        app.wk_move_pos_x[move_cnt] += (short)(app.str_num_dec * 60 / app.str_num_car);
                                                    }
                                                    else
                                                    {
                                                        app.wk_move_muki[move_cnt] = 0;
                                                        app.str_end_cod = menustr[app.str_num_idx];
                                                        app.str_num_idx++;
                                                    }
                                                    break;
                                                case 'U':
                                                    if (menustr[app.str_num_idx] != ',' && menustr[app.str_num_idx] != ')')
                                                    {
                                                        val_y = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                                        app.wk_move_pos_y[move_cnt] -= (short)(val_y * 60);
                                                        app.wk_move_pos_y[move_cnt] -= (short)(app.str_num_dec * 60 / app.str_num_car);
                                                    }
                                                    else
                                                    {
                                                        app.wk_move_muki[move_cnt] = 1;
                                                        app.str_end_cod = menustr[app.str_num_idx];
                                                        app.str_num_idx++;
                                                    }
                                                    break;
                                                case 'L':
                                                    if (menustr[app.str_num_idx] != ',' && menustr[app.str_num_idx] != ')')
                                                    {
                                                        val_x = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                                        app.wk_move_pos_x[move_cnt] -= (short)(val_x * 60);
                                                        app.wk_move_pos_x[move_cnt] -= (short)(app.str_num_dec * 60 / app.str_num_car);
                                                    }
                                                    else
                                                    {
                                                        app.wk_move_muki[move_cnt] = 2;
                                                        app.str_end_cod = menustr[app.str_num_idx];
                                                        app.str_num_idx++;
                                                    }
                                                    break;
                                                case 'D':
                                                    if (menustr[app.str_num_idx] != ',' && menustr[app.str_num_idx] != ')')
                                                    {
                                                        val_y = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                                        app.wk_move_pos_y[move_cnt] += (short)(val_y * 60);
                                                        app.wk_move_pos_y[move_cnt] += (short)(app.str_num_dec * 60 / app.str_num_car);
                                                    }
                                                    else
                                                    {
                                                        app.wk_move_muki[move_cnt] = 3;
                                                        app.str_end_cod = menustr[app.str_num_idx];
                                                        app.str_num_idx++;
                                                    }
                                                    break;
                                                // F moves to the point saved in variables 1272 and
                                                // 1273 with facing from 477. Both F and J mark the
                                                // waypoint as a jump and set quick_save_flg to 2,
                                                // and for camera targets they also set map_jamp_flg.
                                                case 'F':
                                                case 'J':
                                                    if (end_cod == 'F')
                                                    {
                                                        app.wk_move_pos_x[move_cnt] = (short)(app.scr_hensu[1272] - app.wk_scr_ofs_x);
                                                        app.wk_move_pos_y[move_cnt] = (short)(app.scr_hensu[1273] - app.wk_scr_ofs_y);
                                                        app.wk_move_muki[move_cnt] = (sbyte)app.scr_hensu[477];
                                                    }
                                                    app.wk_move_jmp[move_cnt] = 1;
                                                    app.str_end_cod = menustr[app.str_num_idx];
                                                    app.str_num_idx++;
                                                    app.quick_save_flg = 2;
                                                    if (target == 200 || target == 201)
                                                    {
                                                        app.map_jamp_flg = true;
                                                    }
                                                    break;
                                                // T, Q, C and H each set one bit of the waypoint
                                                // flags when the value is 1 and otherwise schedule
                                                // it for clearing. The bits are SYS_KEY_BUTTON_ON,
                                                // USER_KEY_BUTTON_MAX, KEY_DIR_18 and 1 << 30.
                                                case 'T':
                                                    val_x = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                                    if (val_x == 1)
                                                    {
                                                        app.wk_move_flg_set[move_cnt] |= SYS_KEY_BUTTON_ON;
                                                    }
                                                    else
                                                    {
                                                        app.wk_move_flg_clr[move_cnt] |= SYS_KEY_BUTTON_ON;
                                                    }
                                                    break;
                                                // P has sub forms: PT sets a pattern number, PC and
                                                // PD aim at a character, PO snaps to the player, and
                                                // PR sets wk_move_pru_cnt. Anything else starts a
                                                // number for wk_move_pyon_cnt.
                                                case 'P':
                                                    sub_cod = menustr[app.str_num_idx];
                                                    if (sub_cod == 'T')
                                                    {
                                                        app.str_num_idx++;
                                                        app.wk_move_ptn_num[move_cnt] = (short)str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                                    }
                                                    else if (sub_cod == 'C' || sub_cod == 'D')
                                                    {
                                                        // PC and PD set cut_flg so an extra jump waypoint
                                                        // follows. An 'N' after the letter skips the
                                                        // position and facing and keeps only that.
                                                        cut_flg = 1;
                                                        if (menustr[app.str_num_idx + 1] == 'N')
                                                        {
                                                            app.str_num_idx++;
                                                        }
                                                        else if (sub_cod == 'C')
                                                        {
                                                            // PC moves to the player's position; the facing
                                                            // comes from pos_vec_get from the target (plus
                                                            // wk_scr_ofs_chr) toward the player, with the event
                                                            // character's facing as the last argument.
                                                            app.wk_move_pos_x[move_cnt] = (short)(app.gchr_x[app.plyIdx] - app.wk_scr_ofs_x);
                                                            app.wk_move_pos_y[move_cnt] = (short)(app.gchr_y[app.plyIdx] - app.wk_scr_ofs_y);
                                                            app.wk_move_muki[move_cnt] = (sbyte)pos_vec_get(app.gchr_x[target + app.wk_scr_ofs_chr], app.gchr_y[target + app.wk_scr_ofs_chr], app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], app.gchr_muki[app.eve_chr_num]);
                                                        }
                                                        else if (sub_cod == 'D')
                                                        {
                                                            // PD does the same toward the character chosen
                                                            // through variable 5822.
                                                            int chr_no = app.scr_hensu[5822];
                                                            if (chr_no == 99)
                                                            {
                                                                chr_no = app.scr_hensu[5828];
                                                            }
                                                            else
                                                            {
                                                                chr_no = app.scr_hensu[5828 + chr_no];
                                                            }
                                                            app.wk_move_pos_x[move_cnt] = (short)(app.gchr_x[chr_no] - app.wk_scr_ofs_x);
                                                            app.wk_move_pos_y[move_cnt] = (short)(app.gchr_y[chr_no] - app.wk_scr_ofs_y);
                                                            app.wk_move_muki[move_cnt] = (sbyte)pos_vec_get(
                                                                app.gchr_x[target + app.wk_scr_ofs_chr],
                                                                app.gchr_y[target + app.wk_scr_ofs_chr],
                                                                app.gchr_x[chr_no],
                                                                app.gchr_y[chr_no],
                                                                app.gchr_muki[app.eve_chr_num]
                                                            );
                                                        }
                                                        app.str_num_idx++;
                                                        app.str_end_cod = menustr[app.str_num_idx];
                                                        app.str_num_idx++;
                                                    }
                                                    else if (sub_cod == 'O')
                                                    {
                                                        // PO takes the player's position and facing as a
                                                        // jump waypoint and consumes the following
                                                        // terminator.
                                                        app.wk_move_pos_x[move_cnt] = (short)(app.gchr_x[app.plyIdx] - app.wk_scr_ofs_x);
                                                        app.wk_move_pos_y[move_cnt] = (short)(app.gchr_y[app.plyIdx] - app.wk_scr_ofs_y);
                                                        app.wk_move_muki[move_cnt] = app.gchr_muki[app.plyIdx];
                                                        app.wk_move_jmp[move_cnt] = 1;
                                                        app.str_num_idx++;
                                                        app.str_end_cod = menustr[app.str_num_idx];
                                                        app.str_num_idx++;
                                                    }
                                                    else if (sub_cod == 'R')
                                                    {
                                                        app.str_num_idx++;
                                                        app.wk_move_pru_cnt[move_cnt] = (sbyte)str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                                    }
                                                    else
                                                    {
                                                        app.wk_move_pyon_cnt[move_cnt] = (sbyte)str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                                    }
                                                    break;
                                                // KO starts a head shake of n + 2 counts with wait
                                                // 10 and image 100. It is skipped when
                                                // all_chr_soubi_chk returns nonzero for item 205 or
                                                // 206; other K forms set wk_move_pyon_rot.
                                                case 'K':
                                                    sub_cod = menustr[app.str_num_idx];
                                                    if (sub_cod == 'O')
                                                    {
                                                        app.str_num_idx++;
                                                        val_x = str_num_get(app, menustr, app.str_num_idx, ",)", 0) + 2;
                                                        if (all_chr_soubi_chk(app, 205, 0) != 0 || all_chr_soubi_chk(app, 206, 0) != 0)
                                                        {
                                                            break;
                                                        }
                                                        app.wk_move_kubifuri_cnt[move_cnt] = ((short)val_x);
                                                        app.wk_move_kubifuri_wait[move_cnt] = 10;
                                                        app.wk_move_kubifuri_img[move_cnt] = 100;
                                                    }
                                                    else
                                                    {
                                                        app.wk_move_pyon_rot[move_cnt] = (sbyte)str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                                    }
                                                    break;
                                                // k sets the rotation frame count for the waypoint.
                                                case 'k':
                                                    app.wk_move_pyon_rot_frame[move_cnt] = (sbyte)str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                                    break;
                                                case 'Q':
                                                    val_x = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                                    if (val_x == 1)
                                                    {
                                                        app.wk_move_flg_set[move_cnt] |= USER_KEY_BUTTON_MAX;
                                                    }
                                                    else
                                                    {
                                                        app.wk_move_flg_clr[move_cnt] |= USER_KEY_BUTTON_MAX;
                                                    }
                                                    break;
                                                case 'C':
                                                    val_x = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                                    if (val_x == 1)
                                                    {
                                                        app.wk_move_flg_set[move_cnt] |= KEY_DIR_18;
                                                    }
                                                    else
                                                    {
                                                        app.wk_move_flg_clr[move_cnt] |= KEY_DIR_18;
                                                    }
                                                    break;
                                                // AL sets alpha clamped to 0..100, and AS sets its
                                                // time with negatives raised to 0. AAN, AAC and AAS
                                                // set the additive blend amount (0..100), count and
                                                // time.
                                                case 'A':
                                                    sub_cod = menustr[app.str_num_idx];
                                                    if (sub_cod == 'L')
                                                    {
                                                        app.str_num_idx++;
                                                        val_x = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                                        if (val_x > 100)
                                                        {
                                                            val_x = 100;
                                                        }
                                                        else if (val_x < 0)
                                                        {
                                                            val_x = 0;
                                                        }
                                                        app.wk_move_alpha[move_cnt] = ((sbyte)val_x);
                                                    }
                                                    else if (sub_cod == 'S')
                                                    {
                                                        app.str_num_idx++;
                                                        val_x = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                                        if (val_x < 0)
                                                        {
                                                            val_x = 0;
                                                        }
                                                        app.wk_move_alpha_time[move_cnt] = ((sbyte)val_x);
                                                    }
                                                    else if (sub_cod == 'A')
                                                    {
                                                        app.str_num_idx++;
                                                        sub_cod = menustr[app.str_num_idx];
                                                        if (sub_cod == 'N')
                                                        {
                                                            app.str_num_idx++;
                                                            val_x = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                                            if (val_x > 100)
                                                            {
                                                                val_x = 100;
                                                            }
                                                            else if (val_x < 0)
                                                            {
                                                                val_x = 0;
                                                            }
                                                            app.wk_move_blend_add[move_cnt] = ((sbyte)val_x);
                                                        }
                                                        else if (sub_cod == 'C')
                                                        {
                                                            app.str_num_idx++;
                                                            val_x = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                                            if (val_x < 0)
                                                            {
                                                                val_x = 0;
                                                            }
                                                            app.wk_move_blend_add_cnt[move_cnt] = ((sbyte)val_x);
                                                        }
                                                        else if (sub_cod == 'S')
                                                        {
                                                            app.str_num_idx++;
                                                            val_x = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                                            if (val_x < 0)
                                                            {
                                                                val_x = 0;
                                                            }
                                                            app.wk_move_blend_add_time[move_cnt] = ((sbyte)val_x);
                                                        }
                                                    }
                                                    break;
                                                case 'H':
                                                    val_x = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                                    if (val_x == 1)
                                                    {
                                                        app.wk_move_flg_set[move_cnt] |= (1 << 30);
                                                    }
                                                    else
                                                    {
                                                        app.wk_move_flg_clr[move_cnt] |= (1 << 30);
                                                    }
                                                    break;
                                                // '*' forms pass parameters to
                                                // scr_eve_move_para_set: *E with index 0 and last
                                                // argument 5, *D and *U with 1, and *F with 2, those
                                                // three sharing counter para_idx[0]. *H uses 2 with
                                                // its own counter para_idx[1].
                                                case '*':
                                                    end_cod = menustr[app.str_num_idx];
                                                    app.str_num_idx++;
                                                    switch (end_cod)
                                                    {
                                                        case 'E':
                                                            scr_eve_move_para_set(
                                                                app,
                                                                menustr,
                                                                menustr,
                                                                end_cod,
                                                                move_cnt,
                                                                0,
                                                                5
                                                            );
                                                            break;
                                                        case 'M':
                                                            val_x = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                                            // *M n splits a sound value into n / 100 and n %
                                                            // 100, so 1203 gives 12 and 3.
                                                            app.wk_move_snd_para[move_cnt][0] = ((sbyte)((val_x / 100) & 0xff));
                                                            app.wk_move_snd_para[move_cnt][1] = ((sbyte)((val_x % 100) & 0xff));
                                                            break;
                                                        case 'D':
                                                        case 'U':
                                                            scr_eve_move_para_set(
                                                                app,
                                                                menustr,
                                                                menustr,
                                                                end_cod,
                                                                move_cnt,
                                                                para_idx[0],
                                                                1
                                                            );
                                                            para_idx[0]++;
                                                            break;
                                                        case 'F':
                                                            scr_eve_move_para_set(
                                                                app,
                                                                menustr,
                                                                menustr,
                                                                end_cod,
                                                                move_cnt,
                                                                para_idx[0],
                                                                2
                                                            );
                                                            para_idx[0]++;
                                                            break;
                                                        case 'H':
                                                            scr_eve_move_para_set(
                                                                app,
                                                                menustr,
                                                                menustr,
                                                                end_cod,
                                                                move_cnt,
                                                                para_idx[1],
                                                                2
                                                            );
                                                            para_idx[1]++;
                                                            break;
                                                        // *V n records the pair ('V', n) in the waypoint's
                                                        // command list at cmd_idx.
                                                        case 'V':
                                                            val_x = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                                            app.wk_move_cmd_para[move_cnt][cmd_idx][0] = ((short)end_cod);
                                                            app.wk_move_cmd_para[move_cnt][cmd_idx][1] = ((short)val_x);
                                                            cmd_idx++;
                                                            break;
                                                        default:
                                                            break;
                                                    }
                                                    break;
                                                // c, B and b set the character, x and y offsets kept
                                                // on app; B and b count in tiles of 60. They stay
                                                // set after this call, and a waypoint that sets any
                                                // of them is not counted and blocks this code's
                                                // commit.
                                                case 'c':
                                                    app.wk_scr_ofs_chr = (short)str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                                    ofs_set_flg = 1;
                                                    break;
                                                // BU starts a head shake like KO but with image 98.
                                                case 'B':
                                                    sub_cod = menustr[app.str_num_idx];
                                                    if (sub_cod == 'U')
                                                    {
                                                        app.str_num_idx++;
                                                        val_x = str_num_get(app, menustr, app.str_num_idx, ",)", 0) + 2;
                                                        if (all_chr_soubi_chk(app, 205, 0) != 0 || all_chr_soubi_chk(app, 206, 0) != 0)
                                                        {
                                                            break;
                                                        }
                                                        app.wk_move_kubifuri_cnt[move_cnt] = ((short)val_x);
                                                        app.wk_move_kubifuri_wait[move_cnt] = 10;
                                                        app.wk_move_kubifuri_img[move_cnt] = 98;
                                                    }
                                                    else
                                                    {
                                                        app.wk_scr_ofs_x = (short)str_num_get(app, menustr, app.str_num_idx, ",)", 0) * 60;
                                                        ofs_set_flg = 1;
                                                    }
                                                    break;
                                                case 'b':
                                                    app.wk_scr_ofs_y = (short)str_num_get(app, menustr, app.str_num_idx, ",)", 0) * 60;
                                                    ofs_set_flg = 1;
                                                    break;
                                                // O and o set the waypoint's draw offsets.
                                                case 'O':
                                                    app.wk_move_draw_ofx[move_cnt] = ((sbyte)str_num_get(app, menustr, app.str_num_idx, ",)", 0));
                                                    break;
                                                case 'o':
                                                    app.wk_move_draw_ofy[move_cnt] = ((sbyte)str_num_get(app, menustr, app.str_num_idx, ",)", 0));
                                                    break;
                                                // za and zs set z position and z speed: the whole
                                                // part shifted by KEY_DIR_SC_UP plus the fraction
                                                // scaled the same way.
                                                case 'z':
                                                    sub_cod = menustr[app.str_num_idx];
                                                    app.str_num_idx++;
                                                    if (sub_cod == 'a')
                                                    {
                                                        app.wk_move_pos_z[move_cnt] = str_num_get(app, menustr, app.str_num_idx, ",)", 0) << KEY_DIR_SC_UP;
                                                        app.wk_move_pos_z[move_cnt] += ((app.str_num_dec << KEY_DIR_SC_UP) / app.str_num_car);
                                                        break;
                                                    }
                                                    if (sub_cod == 's')
                                                    {
                                                        app.wk_move_zspd[move_cnt] = str_num_get(app, menustr, app.str_num_idx, ",)", 0) << KEY_DIR_SC_UP;
                                                        app.wk_move_zspd[move_cnt] += ((app.str_num_dec << KEY_DIR_SC_UP) / app.str_num_car);
                                                    }
                                                    break;
                                                // r 2 sets 0x10000000 and r 1 sets 1 << 23; any
                                                // other value schedules both for clearing.
                                                case 'r':
                                                    val_x = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                                    if (val_x == 2)
                                                    {
                                                        app.wk_move_flg_set[move_cnt] |= 0x10000000;
                                                    }
                                                    else if (val_x == 1)
                                                    {
                                                        app.wk_move_flg_set[move_cnt] |= (1 << 23);
                                                    }
                                                    else
                                                    {
                                                        app.wk_move_flg_clr[move_cnt] |= (1 << 23);
                                                        app.wk_move_flg_clr[move_cnt] |= 0x10000000;
                                                    }
                                                    break;
                                                // pr 1 sets 1 << 12 with pru count 1, and other pr
                                                // values clear that bit. p followed by any other
                                                // character skips that character; a nonzero value
                                                // then sets the sign bit with that pyon count, and 0
                                                // clears it.
                                                case 'p':
                                                    sub_cod = menustr[app.str_num_idx];
                                                    if (sub_cod == 'r')
                                                    {
                                                        app.str_num_idx++;
                                                        val_x = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                                        if (val_x == 1)
                                                        {
                                                            app.wk_move_flg_set[move_cnt] |= (1 << 12);
                                                            app.wk_move_pru_cnt[move_cnt] = ((sbyte)val_x);
                                                        }
                                                        else
                                                        {
                                                            app.wk_move_flg_clr[move_cnt] |= (1 << 12);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        app.str_num_idx++;
                                                        val_x = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                                        if (val_x != 0)
                                                        {
                                                            app.wk_move_flg_set[move_cnt] |= int.MinValue;
                                                            app.wk_move_pyon_cnt[move_cnt] = ((sbyte)val_x);
                                                        }
                                                        else
                                                        {
                                                            app.wk_move_flg_clr[move_cnt] |= int.MinValue;
                                                        }
                                                    }
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }

                                        // A character target whose waypoint is not at its current
                                        // position gets speed KEY_DIR_SC_UP when the speed is
                                        // still 0.
                                        if (target < 190)
                                        {
                                            if (app.wk_move_pos_x[move_cnt] != app.gchr_x[target] || app.wk_move_pos_y[move_cnt] != app.gchr_y[target])
                                            {
                                                if (app.wk_move_spd[move_cnt] == 0)
                                                {
                                                    app.wk_move_spd[move_cnt] = KEY_DIR_SC_UP;
                                                }
                                            }
                                        }
                                        // Offset-only waypoints are not counted.
                                        if (ofs_set_flg == 0)
                                        {
                                            move_cnt++;
                                        }
                                        // After ')', a '+' continues the path. '+(' opens the next
                                        // waypoint, while '+E', '+A' and '+L' skip four characters
                                        // and set the after-event marker with act flag 1, the act
                                        // flag alone, or looping. Anything else, or the end of the
                                        // text, ends the path.
                                        move_next = true;
                                        while (move_next)
                                        {
                                            // A pending PC/PD cut goes straight back to build its
                                            // extra waypoint.
                                            if (cut_flg != 0)
                                            {
                                                move_next = false;
                                            }
                                            else if (app.str_num_idx >= men_max)
                                            {
                                                move_go = move_next = false;
                                            }
                                            else
                                            {
                                                end_cod = menustr[app.str_num_idx];
                                                if (end_cod == '+')
                                                {
                                                    end_cod = menustr[app.str_num_idx + 1];
                                                    switch (end_cod)
                                                    {
                                                        case '(':
                                                            app.str_num_idx += 2;
                                                            move_next = false;
                                                            break;
                                                        case 'E':
                                                            aft_eve_flg = 1;
                                                            app.str_num_idx += 4;
                                                            dir_act = 1;
                                                            break;
                                                        case 'A':
                                                            app.str_num_idx += 4;
                                                            dir_act = 1;
                                                            break;
                                                        case 'L':
                                                            app.str_num_idx += 4;
                                                            loop_flg = 1;
                                                            break;
                                                        default:
                                                            break;
                                                    }
                                                }
                                                else
                                                {
                                                    move_go = move_next = false;
                                                }
                                            }
                                        }
                                    }
                                    // The loop resumes after the last character read.
                                    i = app.str_num_idx - 1;
                                    // The path is committed only with do_put_flg and no offset
                                    // token, into the slot that move_chr_make_idx_get returns for
                                    // target + wk_scr_ofs_chr. A negative slot drops the path.
                                    if (do_put_flg != 0 && ofs_set_flg == 0)
                                    {
                                        work = move_chr_make_idx_get(app, target + app.wk_scr_ofs_chr);
                                        if (work >= 0)
                                        {
                                            int next_chr = -1;
                                            do
                                            {
                                                if (next_chr != -1)
                                                {
                                                    work = move_chr_make_idx_get(app, next_chr + app.wk_scr_ofs_chr);
                                                }
                                                next_chr = -1;
                                                // With party_flg the loop runs once more for
                                                // character 0, and the flag is cleared so it runs
                                                // only once more.
                                                if (party_flg != 0)
                                                {
                                                    next_chr = 0;
                                                }
                                                party_flg = 0;
                                                if (aft_eve_flg != 0)
                                                {
                                                    app.move_aft_eve = target;
                                                }
                                                app.move_act_flg |= dir_act;
                                                app.move_lop_flg[work] = loop_flg;
                                                if (loop_flg != 0)
                                                {
                                                    app.move_lop_chr = target;
                                                }
                                                // The slot restarts at waypoint 0 with no wait and
                                                // holds move_cnt waypoints.
                                                app.move_wait_time[work] = 0;
                                                app.move_pos_idx[work] = 0;
                                                app.move_pos_cnt[work] = move_cnt;
                                                // Camera targets set flag KEY_DIR_SC_DN, and
                                                // character targets below 190 keep their speed in
                                                // move_chr_spd_mem.
                                                if (target == 200 || target == 201)
                                                {
                                                    app.scr_flg[KEY_DIR_SC_DN] = 1;
                                                }
                                                else if (target + app.wk_scr_ofs_chr < 190)
                                                {
                                                    app.move_chr_spd_mem[work] = app.gchr_spd[target];
                                                }
                                                // Each waypoint is copied with the scroll offsets
                                                // added back to x and y.
                                                for (int move_count = 0; move_count < move_cnt; move_count++)
                                                {
                                                    app.move_pos_x[work][move_count] = (short)(app.wk_move_pos_x[move_count] + app.wk_scr_ofs_x);
                                                    app.move_pos_y[work][move_count] = (short)(app.wk_move_pos_y[move_count] + app.wk_scr_ofs_y);
                                                    app.move_spd[work][move_count] = app.wk_move_spd[move_count];
                                                    app.move_ang[work][move_count] = app.wk_move_ang[move_count];
                                                    app.move_ang_cnt[work][move_count] = app.wk_move_ang_cnt[move_count];
                                                    // Facing follows muki_mode: 3 uses the event
                                                    // character's facing, any other nonzero value uses
                                                    // 127, and 0 uses the waypoint's own.
                                                    if (muki_mode == 3)
                                                    {
                                                        app.move_muki[work][move_count] = app.gchr_muki[app.eve_chr_num];
                                                    }
                                                    else if (muki_mode != 0)
                                                    {
                                                        app.move_muki[work][move_count] = 127;
                                                    }
                                                    else
                                                    {
                                                        app.move_muki[work][move_count] = app.wk_move_muki[move_count];
                                                    }
                                                    app.move_wait[work][move_count] = app.wk_move_wait[move_count];
                                                    app.move_jmp[work][move_count] = app.wk_move_jmp[move_count];
                                                    app.move_flg_set[work][move_count] = app.wk_move_flg_set[move_count];
                                                    app.move_flg_clr[work][move_count] = app.wk_move_flg_clr[move_count];
                                                    app.move_pyon_cnt[work][move_count] = app.wk_move_pyon_cnt[move_count];
                                                    app.move_pyon_rot[work][move_count] = app.wk_move_pyon_rot[move_count];
                                                    app.move_pyon_rot_frame[work][move_count] = app.wk_move_pyon_rot_frame[move_count];
                                                    app.move_draw_ofx[work][move_count] = app.wk_move_draw_ofx[move_count];
                                                    app.move_draw_ofy[work][move_count] = app.wk_move_draw_ofy[move_count];
                                                    app.move_pru_cnt[work][move_count] = app.wk_move_pru_cnt[move_count];
                                                    app.move_ptn_num[work][move_count] = app.wk_move_ptn_num[move_count];
                                                    app.move_alpha[work][move_count] = app.wk_move_alpha[move_count];
                                                    app.move_alpha_time[work][move_count] = app.wk_move_alpha_time[move_count];
                                                    app.move_blend_add[work][move_count] = app.wk_move_blend_add[move_count];
                                                    app.move_blend_add_cnt[work][move_count] = app.wk_move_blend_add_cnt[move_count];
                                                    app.move_blend_add_time[work][move_count] = app.wk_move_blend_add_time[move_count];
                                                    app.move_pos_z[work][move_count] = app.wk_move_pos_z[move_count];
                                                    app.move_zspd[work][move_count] = app.wk_move_zspd[move_count];
                                                    app.move_kubifuri_cnt[work][move_count] = app.wk_move_kubifuri_cnt[move_count];
                                                    app.move_kubifuri_wait[work][move_count] = app.wk_move_kubifuri_wait[move_count];
                                                    app.move_kubifuri_img[work][move_count] = app.wk_move_kubifuri_img[move_count];
                                                    int efe_count;
                                                    for (efe_count = 0; efe_count < 7; efe_count++)
                                                    {
                                                        app.move_efe_para[work][move_count][efe_count] = app.wk_move_efe_para[move_count][efe_count];
                                                    }
                                                    for (efe_count = 0; efe_count < 2; efe_count++)
                                                    {
                                                        app.move_snd_para[work][move_count][efe_count] = app.wk_move_snd_para[move_count][efe_count];
                                                    }
                                                    int size_count;
                                                    for (size_count = 0; size_count < 1; size_count++)
                                                    {
                                                        for (efe_count = 0; efe_count < 2; efe_count++)
                                                        {
                                                            app.move_fset_para[work][move_count][size_count][efe_count] = app.wk_move_fset_para[move_count][size_count][efe_count];
                                                        }
                                                        for (efe_count = 0; efe_count < 2; efe_count++)
                                                        {
                                                            app.move_hset_para[work][move_count][size_count][efe_count] = app.wk_move_hset_para[move_count][size_count][efe_count];
                                                        }
                                                    }
                                                    for (size_count = 0; size_count < 1; size_count++)
                                                    {
                                                        for (efe_count = 0; efe_count < 2; efe_count++)
                                                        {
                                                            app.move_cmd_para[work][move_count][size_count][efe_count] = app.wk_move_cmd_para[move_count][size_count][efe_count];
                                                        }
                                                    }
                                                }
                                            } while (next_chr != -1);
                                        }
                                    }
                                }
                            }
                            break;
                        case 'y':
                            // %y(n) passes n to hen_gold_add once while mes_gold_flg is 0.
                            end_cod = menustr[i];
                            if (end_cod == '(')
                            {
                                app.str_num_idx = (i + 1);
                                number = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                i = (app.str_num_idx - 1);
                                if (put_cnt >= 0xfffe && app.mes_gold_flg == 0)
                                {
                                    hen_gold_add(app, number);
                                    app.mes_gold_flg = 1;
                                }
                            }
                            break;
                        case 'T':
                            // %T adds a top message and always makes the method return 1. It reads
                            // seven numbers and then tries an eighth.
                            ret = 1;
                            end_cod = menustr[i];
                            if (end_cod == '(')
                            {
                                app.str_num_idx = (i + 1);
                                taihi = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                number = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                prm_a = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                prm_b = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                prm_c = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                prm_d = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                prm_e = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                i = (app.str_num_idx - 1);
                                // If the eighth value is 0 or less, the cursor goes back so the
                                // loop index stays after the seventh value.
                                idx = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                if (idx > 0)
                                {
                                    i = (app.str_num_idx - 1);
                                }
                                else
                                {
                                    app.str_num_idx = (i + 1);
                                }
                                // Once per top_msg bit in a state-changing pass, the slot from
                                // get_top_msg_idx (negative means none) stores a, b, its own
                                // index, d, e, f, g twice and the eighth value. It also resets
                                // key_zero_cnt_time and sets not_key_zero_cnt_time to 200.
                                if (put_cnt >= 0xfffe && (app.top_msg_set_flg & (1 << app.top_msg_set_cnt)) == 0)
                                {
                                    work = get_top_msg_idx(app);
                                    if (work >= 0)
                                    {
                                        app.top_msg_tbl[work][0] = ((short)taihi);
                                        app.top_msg_tbl[work][1] = ((short)number);
                                        app.top_msg_tbl[work][2] = ((short)work);
                                        app.top_msg_tbl[work][3] = ((short)prm_b);
                                        app.top_msg_tbl[work][4] = ((short)prm_c);
                                        app.top_msg_tbl[work][5] = ((short)prm_d);
                                        app.top_msg_tbl[work][6] = (app.top_msg_tbl[work][7] = ((short)prm_e));
                                        app.top_msg_tbl[work][8] = ((short)idx);
                                        app.top_msg_tbl_cnt++;
                                        app.top_msg_set_flg |= (1 << app.top_msg_set_cnt);
                                        app.top_msg_set_cnt++;
                                        app.key_zero_cnt_time = 0;
                                        app.not_key_zero_cnt_time = 200;
                                    }
                                }
                            }
                            break;
                        case 'd':
                            // %d sets app.gamPha to 5 in every pass, whether drawing or not.
                            app.gamPha = 5;
                            break;
                        case 'O':
                            // %O(n) calls setFont(0, n) in passes that draw.
                            end_cod = menustr[i];
                            if (end_cod == '(')
                            {
                                app.str_num_idx = (i + 1);
                                number = str_num_get(app, menustr, app.str_num_idx, ",)", 0);

                                if (put_cnt != 0xfffe)
                                {
                                    setFont(0, number);
                                }
                                i = (app.str_num_idx - 1);
                            }
                            break;
                        case 'L':
                            // %L(n) stores -n in app.cur_ofs_x, which shifts the %C7 item icon
                            // left by n pixels.
                            end_cod = menustr[i];
                            if (end_cod == '(')
                            {
                                app.str_num_idx = (i + 1);
                                number = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                if (put_cnt != 0xfffe)
                                {
                                    app.cur_ofs_x = (short)(number * -1);
                                }
                                i = (app.str_num_idx - 1);
                            }
                            break;
                        case 'p':
                            // %p(x,y) moves the pen to (x - screen_ofx, 490 + screen_ofy + y) in
                            // passes with put_cnt 0xfffe or above and keeps x and y in
                            // scr_msg_user_x/y. %p(100,20) with zero offsets gives (100, 510).
                            end_cod = menustr[i];
                            if (end_cod == '(')
                            {
                                app.str_num_idx = (i + 1);
                                number = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                taihi = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                if (put_cnt >= 0xfffe)
                                {
                                    app.scr_msg_user_x = number;
                                    app.scr_msg_user_y = taihi;
                                    x = 0 - screen_ofx + number;
                                    y = 490 + screen_ofy + taihi;
                                }
                                i = (app.str_num_idx - 1);
                            }
                            break;
                        case 'o':
                            // %o(n) requests voice n from the "evoi" set once while
                            // scr_voice_req_flg is 0.
                            end_cod = menustr[i];
                            if (end_cod == '(')
                            {
                                app.str_num_idx = (i + 1);
                                number = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
                                if (put_cnt >= 0xfffe && app.scr_voice_req_flg == 0)
                                {
                                    voice_req_trans("evoi", number);
                                    app.scr_voice_req_flg = 1;
                                }
                                i = (app.str_num_idx - 1);
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    // A plain character settles any %G centering deferred until now: x becomes 480
                    // - cur_msg_len / 2, after removing the icon width when the text contains "C7"
                    // anywhere and no icon is set.
                    if (center != 0 && center_wait)
                    {
                        center = 0;
                        if (menustr.IndexOf("C7") >= 0 && app.item_col_idx2 == -1)
                        {
                            app.cur_msg_len -= (short)getItemIconSize();
                        }
                        x = 0 - screen_ofx + (961 + screen_ofx * 2) / 2 - app.cur_msg_len / 2;
                        center_wait = false;
                    }
                    // menu_str is rebuilt through x_old_str to append the character, and
                    // put_cnt_new counts it toward the reveal limit.
                    x_old_str.Append(menu_str);
                    x_old_str.Append(ch);
                    menu_str = x_old_str.ToString();
                    x_old_str.Length = 0;
                    put_cnt_new++;
                    // Wrap check: with strW 300, font_size 24 and a run measuring 280, 280 + 24 >=
                    // 300 sets new_line, so a newline is emitted before the following character.
                    if (strW > 0 && get_str_width(menu_str) + font_size >= strW)
                    {
                        new_line = true;
                    }
                    break;
            }
            // Characters are drawn step by step when bit 15 of put_flg is set or in a partial
            // reveal pass (put_cnt below 0xfffe), and only when no centering is pending. && binds
            // tighter than ||, so center must be 0 in both cases.
            if (put_flg > 0 && center == 0 || put_cnt < 0xfffe && center == 0)
            {
                if (put_cnt != 0xfffe && menu_str.Length > 0)
                {
                    // With put_cnt 3 in a reveal pass, the first three plain characters are drawn
                    // one by one and the loop stops right after the third; put_cnt 0xffff draws
                    // without a limit.
                    if (put_cnt == 0xffff || put_cnt_new <= put_cnt)
                    {
                        code_string_draw(
                            app,
                            menu_str,
                            x,
                            y + ofs_y,
                            col,
                            center,
                            num
                        );
                        x += get_str_width(menu_str);
                        menu_str = "";
                        if (put_cnt == 0xffff || put_cnt_new != put_cnt)
                        {
                            continue;
                        }
                        // Stopping here leaves i on the last drawn character, so the method
                        // returns 0 unless a code set ret.
                        break;
                    }
                    // A run that has already passed the limit, for instance one gathered while
                    // centering was pending, is discarded unseen.
                    if (put_cnt_new > put_cnt)
                    {
                        menu_str = "";
                        break;
                    }
                }
            }
        }
        // What remains is drawn at the end unless drawing is suppressed. This covers held centered
        // lines and text gathered in a 0xffff pass without bit 15.
        if (put_cnt != 0xfffe && menu_str.Length > 0)
        {
            code_string_draw(
                app,
                menu_str,
                x,
                y + ofs_y,
                col,
                center,
                num
            );
        }
        // E, e and T take precedence over the end-of-text result.
        if (ret != 0)
        {
            return ret;
        }
        // i reaches men_max only when the loop ran off the end of menustr; stops caused by len or
        // by the reveal limit return 0.
        if (i >= men_max)
        {
            return -1;
        }
        return 0;
    }
}
