/*
 * Runs a scrollable font-license window and the option menu's list of entries. Pressing the button
 * starts an 8-frame countdown in ctrlButtonNasuFont and raises isDrawMsgWin; drawButtonNasuFont
 * then turns that request into an open window and resets the scroll. While the window is open,
 * ctrlButtonNasuFont moves the pixel offset help_idx_sta by drag with inertia, by held keys with
 * acceleration, or by page keys, and wraps at the ends. menu_option_init builds the visible-option
 * table through makeOptNarabiTbl before it sizes the selection control.
 */
using System;
using UnityEngine;
public partial class gameSystem
{
    /// <summary>
    /// Both arrays run parallel to opt_dat_idx_nor: statOptEnable marks an entry as usable and
    /// statOptNarabi marks it as listed in the menu.
    /// </summary>
    private bool[] statOptEnable;
    private bool[] statOptNarabi;

    /// <summary>
    /// Returns true whenever the license window was open on entry, so the caller can skip its own
    /// input handling that frame; it returns false otherwise.
    /// </summary>
    private bool ctrlButtonNasuFont(GameLib app)
    {
        bool ret = false;
        // The chosen array's length sets the scroll limits, which are measured in pixels as lines
        // times DrawLineSize.
        string[] fontLicensesStr = (japan) ? FontLicensesStr : eFontLicensesStr;
        if (isDrawLicensesWin)
        {
            // Soft key 1 clears both flags, so drawButtonNasuFont does not reopen the window on
            // the next draw.
            if ((app.joyTrg & _KEY_DIR_SOFT1) != 0)
            {
                snd_req_sub(app, 24, 1);
                isDrawLicensesWin = false;
                isDrawMsgWin = false;
                ret = true;
            }
            else
            {
                int drag_result;
                int drag_work_01;
                int drag_moves;
                int drag_work_02;
                int drag_work_03;
                int work0 = 0;
                // Direction triggers 4 and 5 become page requests only while none of the masked
                // joyCnt bits are held.
                if ((app.joyCnt & 1225) == 0)
                {
                    if ((app.joyTrg & _KEY_DIR_4) != 0)
                        work0 = 1;
                    else
                    if ((app.joyTrg & _KEY_DIR_5) != 0)
                        work0 = 2;
                }
                // Drag area 1 is the same area that drawButtonNasuFont registers; drag_moves is
                // the drag distance and draglen selects the flick speed.
                int draglen = drag_ctrl(1, out drag_result, out drag_moves, out drag_work_01, out drag_work_02, out drag_work_03, true, 7, 6);
                int disp_line = DrawLineMax;
                int linesize = DrawLineSize;
                // Drag or running inertia takes priority over every key path below.
                if (drag_moves != 0 || app.help_idx_ana_spd != 0)
                {
                    if (app.help_idx_ana_spd != 0)
                    {
                        // A drag_start_y[1] value other than -1 stops the inertia and rebases
                        // help_idx_sta_bk, so a new drag continues from the current offset.
                        if (drag_start_y[1] != -1)
                        {
                            app.help_idx_ana_y = 0;
                            app.help_idx_sta_bk = (short)(app.help_idx_sta);
                            app.help_idx_ana_spd = 0;
                        }
                        else
                        {
                            // The speed is scaled by 65535; each frame moves by the whole part and
                            // keeps 85%. For example, -20*65535 moves 20 px and then about 17, 14,
                            // 12 and so on, stopping once the magnitude is 5 or less.
                            app.help_idx_sta += (short)(app.help_idx_ana_spd * -1 / 65535);
                            app.help_idx_ana_spd = (int)(app.help_idx_ana_spd * 85 / 100);
                            if ((app.help_idx_ana_spd / 65535) >= -5 && (app.help_idx_ana_spd / 65535) <= 5)
                                app.help_idx_ana_spd = 0;
                        }
                    }
                    else
                    {
                        // The sign is inverted, so dragging the content one way moves the offset
                        // the other way.
                        drag_moves *= -1;
                        // A value of -1 is set by the idle branch and marks the first frame of a
                        // drag, when only the base offset is recorded.
                        if (app.help_idx_ana_y == -1)
                        {
                            app.help_idx_ana_y = 0;
                            app.help_idx_sta_bk = (short)(app.help_idx_sta);
                            app.help_idx_ana_spd = 0;
                        }
                        else
                        {
                            app.help_idx_sta = (short)(app.help_idx_sta_bk + drag_moves);
                            // Only these draglen bands start a flick. For draglen 8 the speed is
                            // -(20+2*15)*65535, which moves the offset forward 50 px on the first
                            // inertia frame; the 14–17 band moves it backward.
                            if (draglen >= 6 && draglen <= 9)
                                app.help_idx_ana_spd = -(20 + (draglen - 6) * 15) * 65535;
                            else
                            if (draglen >= 14 && draglen <= 17)
                                app.help_idx_ana_spd = (20 + (draglen - 14) * 15) * 65535;
                        }
                    }
                    // Clamping also zeroes the speed and resets the drag start, so motion stops at
                    // the top or bottom instead of pressing past it.
                    if (app.help_idx_sta < 0)
                    {
                        app.help_idx_sta = 0;
                        app.help_idx_sta_bk = (short)(app.help_idx_sta);
                        app.help_idx_ana_spd = 0;
                        drag_ctrl_start_pos_set(1, 0, 0);
                    }
                    else
                    if (app.help_idx_sta > (fontLicensesStr.Length - disp_line) * linesize)
                    {
                        app.help_idx_sta = (short)((fontLicensesStr.Length - disp_line) * linesize);
                        app.help_idx_sta_bk = (short)(app.help_idx_sta);
                        app.help_idx_ana_spd = 0;
                        drag_ctrl_start_pos_set(1, 0, 0);
                    }
                }
                else
                {
                    // Re-arms the first-drag-frame marker for the next drag.
                    app.help_idx_ana_y = -1;
                    // While bit 1 is held, genCnt grows by 2 per frame up to 28, so the step
                    // 6*genCnt accelerates from 12 px to 168 px per frame. At the top the offset
                    // jumps to the bottom.
                    if ((app.joyCnt & 1L) != 0)
                    {
                        app.genCnt += 2;
                        if (app.genCnt > 28) app.genCnt = 28;
                        if (app.help_idx_sta > 0)
                        {
                            app.help_idx_sta -= (short)(6 * app.genCnt);
                            if (app.help_idx_sta < 0) app.help_idx_sta = 0;
                        }
                        else
                        {
                            app.help_idx_sta = (short)((fontLicensesStr.Length - disp_line) * linesize);
                            if (app.help_idx_sta < 0) app.help_idx_sta = 0;
                        }
                    }
                    else
                    if ((app.joyCnt & 8L) != 0)
                    {
                        app.genCnt += 2;
                        if (app.genCnt > 28) app.genCnt = 28;
                        // The offset wraps to the top only when it sits exactly at the bottom;
                        // otherwise it steps and clamps, so the next press at the end hits the
                        // equality.
                        if (app.help_idx_sta + disp_line * linesize == fontLicensesStr.Length * linesize)
                        {
                            app.help_idx_sta = 0;
                        }
                        else
                        {
                            app.help_idx_sta += (short)(6 * app.genCnt);
                            if (app.help_idx_sta + disp_line * linesize > fontLicensesStr.Length * linesize)
                                app.help_idx_sta = (short)(fontLicensesStr.Length * linesize - disp_line * linesize);
                        }
                    }
                    else
                    if ((app.joyCnt & 128L) != 0 || work0 == 1 || IsButtonDownSoftKey(117, true))
                    {
                        if (app.help_idx_sta > 0)
                        {
                            app.help_idx_sta -= (short)(PageMoveLine * linesize);
                            if (app.help_idx_sta < 0) app.help_idx_sta = 0;
                        }
                        else
                        {
                            app.help_idx_sta = (short)((fontLicensesStr.Length - disp_line) * linesize);
                            if (app.help_idx_sta < 0) app.help_idx_sta = 0;
                        }
                    }
                    else
                    if ((app.joyCnt & 64L) != 0 || work0 == 2 || IsButtonDownSoftKey(118, true))
                    {
                        if (app.help_idx_sta + disp_line * linesize == fontLicensesStr.Length * linesize)
                        {
                            app.help_idx_sta = 0;
                        }
                        else
                        {
                            app.help_idx_sta += (short)(PageMoveLine * linesize);
                            if (app.help_idx_sta + disp_line * linesize > fontLicensesStr.Length * linesize)
                                app.help_idx_sta = (short)(fontLicensesStr.Length * linesize - disp_line * linesize);
                        }
                    }
                    // The acceleration restarts once neither held-scroll bit is down.
                    if ((app.joy & 9L) == 0)
                        app.genCnt = 0;
                }
            }
            // On close, key state and the cancel flag are cleared so the closing press does not
            // reach the menu underneath.
            if (!isDrawLicensesWin)
            {
                menu_ret_cancel_flg = 0;
                clearKeyData();
            }
            ret = true;
        }
        else
        if (waitNasuFont == 0)
        {
            // keyButtonNasuFont is a bit index into joyTrg; soft key 144 is the touch equivalent.
            if ((app.joyTrg & (1L << keyButtonNasuFont)) != 0 || IsButtonDownSoftKey(144, true))
            {
                snd_req_sub(app, 24, 1);
                // While waitNasuFont counts down, the last branch zeroes joyTrg each frame,
                // swallowing input during the opening.
                waitNasuFont = 8;
                isDrawMsgWin = true;
                menu_ret_cancel_flg = 1;
            }
        }
        else
        {
            waitNasuFont--;
            app.joyTrg = 0;
        }
        return ret;
    }

    /// <summary>
    /// On a 960x640 screen, draws either the license window or, when idle and not counting down,
    /// the centred button along the bottom edge.
    /// </summary>
    private void drawButtonNasuFont(GameLib app, bool isActCur)
    {
        int x, y, left, i, high, width, hight, pw, ph;
        string[] fontLicensesStr;
        int back_font_size = font_size;
        // The open request raised by ctrlButtonNasuFont or selectSelEula becomes an open window
        // here, starting at the top of the text.
        if (!isDrawLicensesWin && isDrawMsgWin)
        {
            isDrawLicensesWin = true;
            isDrawMsgWin = false;
            app.help_idx_sta = 0;
            app.help_idx = app.help_sub_idx = 0;
            app.help_idx_sta = 0;
        }
        if (isDrawLicensesWin)
        {
            fontLicensesStr = (japan) ? FontLicensesStr : eFontLicensesStr;
            setFont(0, 18);
            int area_offset = KEY_DIR_14;
            int addY = DrawLineSize;
            width = 960 - area_offset * 2;
            // The window body holds exactly DrawLineMax lines.
            hight = DrawLineMax * addY;
            pw = width + area_offset * 2;
            ph = hight + area_offset * 2;
            x = (960 - pw) / 2;
            y = (640 - ph) / 2;
            // Dims the whole screen behind the window.
            fillRectRGB(0, 0, 960, 640, unchecked((int)0xE5000000), 0, 1);
            window_draw(app, x, y, pw, ph, 32, 0, 100, 100);
            __setColor(app, 0xffffff);
            setShadowColor(app, 0);
            int sta = (app.help_idx_sta / addY);
            int ysta = (app.help_idx_sta % addY);
            drag_area_set(1, x, y, pw, ph, 0, 0, 0, 0, 0, 0, 0, 0);
            setClipPush();
            setClip(x + area_offset, y + area_offset, width, hight);
            int disp_line = DrawLineMax;
            // With a partial shift, one extra line is drawn to fill the bottom gap, and the clip
            // trims it.
            if (ysta != 0) disp_line += 1;
            for (i = 0; i < disp_line; i++)
            {
                if (i + sta >= fontLicensesStr.Length) break;
                if (fontLicensesStr[i + sta].Length > 0)
                    drawString_sub(app, fontLicensesStr[i + sta], x + area_offset, y + area_offset + i * addY - ysta, 8);
            }
            setClipPop();
            // The scrollbar gets the total text height, the visible height and the current offset.
            draw_item_bar_analog(app, x + pw - KEY_DIR_ANA_ALL, y + area_offset + addY, hight - addY * 2, fontLicensesStr.Length * addY, DrawLineMax * addY, app.help_idx_sta);
            setFont(0, back_font_size);
        }
        else
        if (waitNasuFont == 0)
        {
            setFont(0, 20);
            fontLicensesStr = (japan) ? FontLicenseButtonStr : eFontLicenseButtonStr;
            left = 0;
            high = font_size + KEY_DIR_16;
            // The button is the text width plus KEY_DIR_26 padding, centred horizontally.
            x = ((960 - (width = get_str_width(fontLicensesStr[0]) + KEY_DIR_26 + left)) / 2) + left;
            y = 640 - (high + KEY_DIR_14);
            int type = 512; //0x200
            int kind = 0;
            int param = 100;
            __setColor(app, 0xffffff);
            setShadowColor(app, 0);
            i = keyButtonNasuFont;
            // It is highlighted (flag 0x100000 and yellow text) only when the cursor is on it and
            // sys_save[31] is nonzero.
            if (isActCur && app.sys_save[31] != 0)
            {
                type |= 0x100000;
                __setColor(app, 0xffff00);
            }
            draw_win_cur_area(app, x, y, width, high, type, kind, param, i);
            drawString_sub(app, fontLicensesStr[0], x + width / 2, y + (high - font_size) / 2, 9);
        }
        // Restores the caller's font size on every path.
        setFont(0, back_font_size);
    }

    /// <summary>
    /// With a maximum of 1, getMoveIdxSelEula never moves the index.
    /// </summary>
    private int getMaxSelEula()
    {
        return 0 + 1;
    }

    /// <summary>
    /// The initial index is 2, which selectSelEula treats as the license entry.
    /// </summary>
    private int getInitIdxSelEula()
    {
        int ret = 0;
        if (ret == 0) ret = 2;
        return ret;
    }

    /// <summary>
    /// idx is 1-based with 0 meaning none; it is shifted to 0-based for the wrap and then shifted
    /// back.
    /// </summary>
    private int getMoveIdxSelEula(long key, int idx)
    {
        int max = getMaxSelEula();
        if (max > 1 && idx > 0)
        {
            idx -= 1;
            if ((key & 128L) != 0)
            {
                idx -= 1;
                if (idx < 0) idx = (max - 1);
            }
            else
            if ((key & 64L) != 0)
            {
                idx += 1;
                if (idx >= max) idx = 0;
            }
            idx += 1;
        }
        return idx;
    }

    /// <summary>
    /// Index 2 queues the license window exactly as a button press does and reports the selection
    /// as handled.
    /// </summary>
    private bool selectSelEula(int idx)
    {
        bool ret = false;
        if (idx == 2)
        {
            waitNasuFont = 8;
            isDrawMsgWin = true;
            menu_ret_cancel_flg = 1;
            ret = true;
        }
        return ret;
    }

    /// <summary>
    /// Counts the non-null, non-empty strings in the range; a cnt of 0 means the array length.
    /// </summary>
    private int getLineStrings(string[] strs, int start = 0, int cnt = 0)
    {
        int ret = 0;
        if (cnt == 0) cnt = strs.Length;
        for (int i = start; i < start + cnt; i++)
        {
            if (strs[i] == null || strs[i].Equals("")) continue;
            ret++;
        }
        return ret;
    }

    private int getPosYLineStrings(int fsize, int addY, int line, int high)
    {
        // Centres a text block; with fsize 20, addY 30, 3 lines and high 120, the block is
        // 60+2*10=80 and the top is (120-80)/2=20.
        return (high - (fsize * line + (line - 1) * (addY - fsize))) / 2;
    }

    private void drawStringsCenterV(string[] strs, int x, int y, int high, int addY, int fsize, int type, int start = 0, int cnt = 0)
    {
        var app = gameLibWork;
        if (cnt == 0) cnt = strs.Length;
        int lines, sty;
        lines = getLineStrings(strs, start, cnt);
        // Only non-empty lines size the block, but every entry in the range takes an addY step.
        sty = y + getPosYLineStrings(fsize, addY, lines, high);
        for (int i = 0; i < cnt; i++)
        {
            drawString_sub(app, strs[start + i], x, sty + i * addY, type);
        }
    }

    private void clearKeyData()
    {
        var app = gameLibWork;
        // Zeros every input-state field so no held or triggered key carries over.
        app.joy = app.joyTrg = app.joyOld = app.joyCnt = app.joyCntPad = app.joyCntPadCnt = app.joy_wait = app.joy_mem = app.joyNowTrg = app.joyPad = app.joyOldOffTrg = 0;
        key_buf_clear();
        touch_pos_clr();
        // The tap-move cancel area covers the full screen plus the screen offsets on each side.
        setTapMoveCancelArea(0 - screen_ofx, 0 - screen_ofy, 960 + screen_ofx * 2, 640 + screen_ofy * 2);
        setWaitPadButton(1);
    }

    /// <summary>
    /// The first pass sets flags per entry; the second copies listed ids into optNarabiTbl in their
    /// original order, counting them in cntOptNarabiTbl, and the rest is padded with KEY_DIR_24.
    /// </summary>
    private void makeOptNarabiTbl()
    {
        var app = gameLibWork;
        int i, optIdx;
        sbyte[] opt_dat = opt_dat_idx_nor;
        for (i = 0; i < opt_dat.Length; ++i)
        {
            optIdx = opt_dat[i];
            statOptEnable[i] = true;
            switch (optIdx)
            {
                case 0x13:
                case 0x1F:
                case 0x20:
                case 0x21:
                case 0x22:
                case 0x23:
                case 0x24:
                    // These options depend on a commerce item: -1 hides and disables the entry,
                    // otherwise the entry is listed and its enabled state comes from
                    // isEnableOptionAoc.
                    int adddat = getOptIdxToNpCommerceItemNum(optIdx);
                    if (adddat == -1)
                    {
                        statOptNarabi[i] = false;
                        statOptEnable[i] = false;
                    }
                    else
                    {
                        statOptNarabi[i] = true;
                        statOptEnable[i] = isEnableOptionAoc(adddat);
                    }
                    break;
                default:
                    statOptNarabi[i] = true;
                    break;
            }
        }
        cntOptNarabiTbl = 0;
        for (i = 0; i < opt_dat.Length; ++i)
        {
            if (!statOptNarabi[i]) continue;
            optNarabiTbl[cntOptNarabiTbl] = opt_dat[i];
            cntOptNarabiTbl++;
        }
        for (i = cntOptNarabiTbl; i < opt_dat.Length; ++i)
        {
            optNarabiTbl[i] = KEY_DIR_24;
        }
    }

    private bool isEnableOption(int opt)
    {
        bool ret = false;
        // An index outside statOptEnable reports the option as disabled.
        if (opt >= 0 && opt < statOptEnable.Length) ret = statOptEnable[opt];
        return ret;
    }

    private int getOptMax()
    {
        return cntOptNarabiTbl;
    }

    private void menu_option_init(GameLib app)
    {
        // The table must be built first, because sel_ctrl_init is sized by getOptMax.
        makeOptNarabiTbl();
        sel_ctrl_init(app, 0, 0, getOptMax());
        app.selOptSta = 0;
        app.selOpt = 0;
        app.sftKeyChg = 3;
        app.sftKeyChg2 = 0;
        app.selGrp = 4;
        app.selSubMnu = 0;
        app.genCnt = 0;
        app.selEqu = 0;
        app.selEula = 0;
        app.bk_bgm = shared_data.bgm_no;
        // sys_save[22] is kept to 0 or 1, and any other value is reset to 1.
        if (app.sys_save[22] < 0 || 1 < app.sys_save[22])
            app.sys_save[22] = 1;
        app.sys_save[145] = 2;
        for (int i = 0; i < 2; ++i)
        {
            app.opt_sound_chg_flg[i] = 0;
        }
        // With no title jump the option menu is pushed; otherwise only the game phase is set to
        // 19.
        if (app.title_jump == 0)
        {
            add_menu(menu_option_ctrl, menu_option_draw, menu_option_ret);
            app.sub_cock_draw_cancel_flg = 1;
        }
        else
        {
            app.sftKeyChg2 = 0;
            app.gamPha = 19;
        }
        menu_flick_init(app);
        page_window_touch_init(app);
        initButtonNasuFont(app);
        checkDisableOptionNpCommerce();
    }
}
