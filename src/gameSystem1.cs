public partial class gameSystem
{

    /// <summary>
    /// Draws a selection window in two passes. First it draws the header text from str_tbl. Then it
    /// draws sel_max buttons, placed using row tbl_idx of sel_btn_pos_tbl: column 0 is the x
    /// offset, column 1 the width and column 2 the step between buttons. It then registers a hit
    /// area for each enabled button through sys_key_req. Labels containing "%P" are drawn as
    /// portrait or icon tiles, and other labels are drawn as text inside a cursor area.
    /// </summary>
    private void sel_window_draw_sub( gameSystem.GameLib app, int x, int y, string[] str_tbl, string[] btn_str_tbl, int[] btn_enable_tbl, int sel_max, int sel, int key_start, int key_add, int cur_use, int ico_mode, int cur_mode, int win_mode = 0, int nigyoume_col = 0xffffff )
    {
        int alpha ;
        int i ;
        int btn_flg ;
        int win_h_add = 0 ;
        int push_ofx ;
        // The layout row is chosen by button count; for example, sel_max 3 uses row 2 unless the
        // "%P" branch below moves it.
        int tbl_idx = sel_max - 1 ;
        int chara_idx = 0 ;
        int leader_num = leader_num_get( app ) ;
        int push_ofy ;
        int cnt ;
        // Generated label table for the tile modes, holding one entry per tile for up to seven
        // tiles.
        string[] btn_str_tbl2 = new string[ 7 ] ;
        // A first label of "%P", "%P2" or "%P3" turns the whole row into tiles, and the tile count
        // then comes from game state rather than from the length of btn_str_tbl.
        if ( btn_str_tbl[ 0 ] == "%P" || btn_str_tbl[ 0 ] == "%P2" || btn_str_tbl[ 0 ] == "%P3" )
        {
            // ico_mode 0 draws character portraits; any other value draws consecutive icon
            // patterns and keeps the caller's sel_max as the count.
            if ( ico_mode == 0 )
            {
                if ( btn_str_tbl[ 0 ] == "%P3" )
                {
                    cnt = player_num_get( app ) ;
                }
                else if ( cur_mode == 0 )
                {
                    cnt = tairetu_num_get( app ) ;
                }
                else
                {
                    // In the cur_mode branches other than 0, the button count is replaced by the
                    // tairetu_num_get count, so the sel_max passed in no longer applies.
                    cnt = tairetu_num_get( app ) ;
                    sel_max = cnt ;
                }
            }
            else
            {
                cnt = sel_max ;
                // Icon mode makes the window taller by win_h_add.
                win_h_add = KEY_DIR_6 ;
            }
            i = 0 ;
            while ( i < cnt )
            {
                // For "%P2", a tile whose scr_hensu slot at 430 + i is 0 is marked "%P0", which
                // later draws it with alpha KEY_DIR_ANA_ALL and color 9737364.
                if ( btn_str_tbl[ 0 ] == "%P2" && app.scr_hensu[ 430 + i ] == 0 )
                {
                    btn_str_tbl2[ i ] = "%P0" ;
                }
                else if ( btn_str_tbl[ 0 ] == "%P3" )
                {
                    btn_str_tbl2[ i ] = "%P3" ;
                }
                else
                {
                    btn_str_tbl2[ i ] = "%P" ;
                }
                i++ ;
            }
            // From here on btn_str_tbl refers to the generated table, so the caller's array is not
            // written to.
            btn_str_tbl = btn_str_tbl2 ;
            // Tile rows use their own layout rows: cur_mode 0 shifts the row by 5 (sel_max 4 gives
            // row 8), while other modes use row 10 + leader_num - 1 (one leader gives row 10).
            if ( cur_mode == 0 )
            {
                tbl_idx += 5 ;
            }
            else
            {
                tbl_idx = 10 + ( leader_num - 1 ) ;
            }
        }
        __setColor( app, 0xffffff ) ;
        // win_mode 1 and 4 draw a 960-wide window (300 high for mode 1, 240 for mode 4) with a
        // title box and a body box; mode 1 also draws pattern 276 near the bottom edge.
        if ( win_mode == 1 || win_mode == 4 )
        {
            int ptn_val = (int)unchecked( 2018478L * 100L + 58982L ) / 65535 ;
            if ( win_mode == 1 )
            {
                window_draw( app, x, y, 960, 300, KEY_DIR_2, 0, 100, 100 ) ;
                draw_ptn_sub( app, 276, x + KEY_DIR_4, y + 300 - 63, ptn_val, 100, 0 ) ;
            }
            else
            {
                window_draw( app, x, y, 960, 240, KEY_DIR_2, 0, 100, 100 ) ;
            }
            window_draw( app, x + 170, y + KEY_DIR_16, 620, 60, SYS_KEY_BUTTON_ON, 0, 100, 100 ) ;
            window_draw( app, x + 80, y + 110, 800, 110, SYS_KEY_BUTTON_ON, 0, 100, 100 ) ;
            i = 0 ;
            while ( i < str_tbl.Length )
            {
                if ( i == 1 )
                {
                    __setColor( app, nigyoume_col ) ;
                }
                // Text is drawn at horizontal position 480 whatever x is.
                drawString_sub( app, str_tbl[ i ], 480, y + KEY_DIR_16 + 5 + i * KEY_DIR_16, 1 ) ;
                i++ ;
            }
        }
        else
        {
            // The other modes draw a full-width window starting at x 0, with a height of 216 plus
            // the icon-mode extra.
            window_draw( app, 0, y, 960, 216 + win_h_add, KEY_DIR_18, 0, 100, 100 ) ;
            // win_mode 3 adds two inner boxes that are narrower than those of modes 1 and 4 and
            // uses the same line spacing; the remaining modes draw text only, with start offset
            // KEY_DIR_8 and spacing KEY_DIR_18.
            if ( win_mode == 3 )
            {
                window_draw( app, x + 130, y + KEY_DIR_16, 600, 60, SYS_KEY_BUTTON_ON, 0, 100, 100 ) ;
                window_draw( app, x + 80, y + 110, 700, 110, SYS_KEY_BUTTON_ON, 0, 100, 100 ) ;
                i = 0 ;
                while ( i < str_tbl.Length )
                {
                    if ( i == 1 )
                    {
                        __setColor( app, nigyoume_col ) ;
                    }
                    drawString_sub( app, str_tbl[ i ], 480, y + KEY_DIR_16 + 5 + i * KEY_DIR_16, 1 ) ;
                    i++ ;
                }
            }
            else
            {
                i = 0 ;
                while ( i < str_tbl.Length )
                {
                    if ( i == 1 )
                    {
                        __setColor( app, nigyoume_col ) ;
                    }
                    drawString_sub( app, str_tbl[ i ], 480, y + KEY_DIR_8 + i * KEY_DIR_18, 1 ) ;
                    i++ ;
                }
            }
        }
        i = 0 ;
        // One pass per button; the color, btn_flg and alpha are reset at the top of each pass, so
        // highlighting and dimming never carry over to the next button.
        while ( i < sel_max )
        {
            __setColor( app, 0xffffff ) ;
            btn_flg = SYS_KEY_BUTTON_OFF ;
            alpha = 100 ;
            // A button is highlighted when cur_use is not -1, when i equals sel (or, in cur_mode
            // other than 0, when i % leader_num equals sel), and when either sys_save[KEY_DIR_17]
            // or cur_use is nonzero. For example, leader_num 2 with sel 1 highlights buttons 1 and
            // 3.
            if ( cur_use != -1 && ( i == sel || cur_mode != 0 && i % leader_num == sel ) && ( app.sys_save[ KEY_DIR_17 ] != 0 || cur_use != 0 ) )
            {
                // Bit 1048576 marks the button as highlighted for the tile and key code below.
                btn_flg |= 1048576 ;
                __setColor( app, 0xffff00 ) ;
            }
            // Enabled flags can make a button dim only in cur_mode 0; a null btn_enable_tbl leaves
            // every button at full alpha.
            if ( btn_enable_tbl != null && btn_enable_tbl[ i ] != 0 && cur_mode == 0 )
            {
                alpha = KEY_DIR_ANA_ALL ;
                __setColor( app, 9737364 ) ;
            }
            int btn_x ;
            int offs2 ;
            // In cur_mode other than 0 the offset repeats every four slots. cur_mode 1 uses the
            // btl_tidx_get2 index, so chara_idx 5 gives 5 % 4 = 1, one step right. Other modes
            // look up the character at 4 + i but place the button by i.
            if ( cur_mode != 0 )
            {
                btn_x = x + sel_btn_pos_tbl[ tbl_idx, 0 ] ;
                if ( cur_mode == 1 )
                {
                    chara_idx = btl_tidx_get2( app, i ) ;
                    offs2 = chara_idx % 4 * sel_btn_pos_tbl[ tbl_idx, 2 ] ;
                }
                else
                {
                    chara_idx = btl_tairetu_idx_get2( app, 4 + i ) ;
                    offs2 = i % 4 * sel_btn_pos_tbl[ tbl_idx, 2 ] ;
                }
            }
            else
            {
                btn_x = x + sel_btn_pos_tbl[ tbl_idx, 0 ] ;
                offs2 = i * sel_btn_pos_tbl[ tbl_idx, 2 ] ;
            }
            // Any label containing "%P" is treated as a tile, including "%P0" and "%P3".
            if ( btn_str_tbl[ i ].IndexOf( "%P" ) >= 0 )
            {
                if ( win_mode == 3 )
                {
                    // In win_mode 3, tiles are shifted left by KEY_DIR_ANA_ALL.
                    offs2 -= KEY_DIR_ANA_ALL ;
                }
                if ( btn_str_tbl[ i ] == "%P0" )
                {
                    alpha = KEY_DIR_ANA_ALL ;
                    __setColor( app, 9737364 ) ;
                }
                int icon_alpha ;
                // For portraits, highlight and dimming are combined into a value from 0 to 3: 100
                // becomes 0 and a dimmed value becomes 1, plus 2 when highlighted. icon_alpha
                // keeps the original percentage for icon mode.
                if ( ( btn_flg & 1048576 ) != 0 )
                {
                    icon_alpha = alpha ;
                    alpha = ( ( alpha == 100 ) ? 2 : 3 ) ;
                }
                else
                {
                    icon_alpha = alpha ;
                    alpha = ( ( alpha == 100 ) ? 0 : 1 ) ;
                }
                push_ofx = ( push_ofy = 0 ) ;
                // When this button's key bit (key_start + i) is set in joy but not in joyTrg, the
                // tile is offset by 3 in both x and y. Key index 0 never gets this offset.
                if ( key_start + i != 0 && ( app.joyTrg & 1L << key_start + i ) == 0L && ( app.joy & 1L << key_start + i ) != 0L )
                {
                    push_ofx = ( push_ofy = 3 ) ;
                }
                // Pattern 156 is drawn first at a fixed +3 offset and then at the push offset, so
                // only the second draw moves while the key is held.
                draw_ptn_sub2( app, 156, x + sel_btn_pos_tbl[ tbl_idx, 0 ] + offs2 + 3, y + 119 + 3, 100, 100, 0, 100, 0, 0, 0, 0, 0, 0, 0 ) ;
                draw_ptn( app, 156, x + sel_btn_pos_tbl[ tbl_idx, 0 ] + offs2 + push_ofx, y + 119 + push_ofy ) ;
                if ( ico_mode == 0 )
                {
                    if ( cur_mode != 0 )
                    {
                        int chara_no ;
                        // "%P3" tiles read the character number from the scr_hensu block starting
                        // at 430, other tiles from the block at 1211. cur_mode other than 0
                        // indexes by chara_idx, and cur_mode 0 indexes by button position.
                        if ( btn_str_tbl[ i ] == "%P3" )
                        {
                            chara_no = app.scr_hensu[ 430 + chara_idx ] ;
                        }
                        else
                        {
                            chara_no = app.scr_hensu[ 1211 + chara_idx ] ;
                        }
                        // cur_mode 2 differs only by passing 1 instead of 0 as the third-from-last
                        // argument.
                        if ( cur_mode == 2 )
                        {
                            menu_bup_draw_sub( app, x + sel_btn_pos_tbl[ tbl_idx, 0 ] + offs2 + push_ofx + 5, y + 119 + push_ofy + 5, chara_no, 1, 0, alpha, 0, -1, 0, 1, 0, 0 ) ;
                        }
                        else
                        {
                            menu_bup_draw_sub( app, x + sel_btn_pos_tbl[ tbl_idx, 0 ] + offs2 + push_ofx + 5, y + 119 + push_ofy + 5, chara_no, 1, 0, alpha, 0, -1, 0, 0, 0, 0 ) ;
                        }
                    }
                    else
                    {
                        int chara_no ;
                        if ( btn_str_tbl[ i ] == "%P3" )
                        {
                            chara_no = app.scr_hensu[ 430 + i ] ;
                        }
                        else
                        {
                            chara_no = app.scr_hensu[ 1211 + i ] ;
                        }
                        if ( cur_mode == 2 )
                        {
                            menu_bup_draw_sub( app, x + sel_btn_pos_tbl[ tbl_idx, 0 ] + offs2 + push_ofx + 5, y + 119 + push_ofy + 5, chara_no, 1, 0, alpha, 0, -1, 0, 1, 0, 0 ) ;
                        }
                        else
                        {
                            menu_bup_draw_sub( app, x + sel_btn_pos_tbl[ tbl_idx, 0 ] + offs2 + push_ofx + 5, y + 119 + push_ofy + 5, chara_no, 1, 0, alpha, 0, -1, 0, 0, 0, 0 ) ;
                        }
                    }
                }
                else
                {
                    // Icon mode draws pattern KEY_SENSOR_INIT + i, so each button shows the next
                    // consecutive pattern, using the alpha before recoding.
                    draw_ptn_sub2( app, KEY_SENSOR_INIT + i, x + sel_btn_pos_tbl[ tbl_idx, 0 ] + offs2 + KEY_DIR_21 + push_ofx, y + 100 + KEY_DIR_16 + push_ofy, 100, 100, 0, 100, icon_alpha, 0, 0, 0, 0, 0, 0 ) ;
                }
                // Highlighted tiles get a 140×92 frame at the pushed position, the same size as
                // the tile hit area registered below.
                if ( ( btn_flg & 1048576 ) != 0 )
                {
                    window_draw( app, x + sel_btn_pos_tbl[ tbl_idx, 0 ] + offs2 + push_ofx, y + 119 + push_ofy, 140, 92, 4194304, 0, 100, 100 ) ;
                }
                // From here btn_flg serves as a kind tag, 1 for a tile and 0 for text, which
                // chooses the hit-area size below.
                btn_flg = 1 ;
            }
            else
            {
                int font_alpha = 100 ;
                int cur_ofs = 0 ;
                if ( win_mode == 2 )
                {
                    // draw_win_cur_area returns an offset that is added to both the label's x and
                    // y, so the text follows the cursor area. The label's x is the button's
                    // horizontal center: left edge plus width / 2.
                    cur_ofs = draw_win_cur_area( app, x + sel_btn_pos_tbl[ tbl_idx, 0 ] + offs2, y + KEY_DIR_8 + KEY_DIR_21, (int)sel_btn_pos_tbl[ tbl_idx, 1 ], KEY_DIR_ANA_ALL, btn_flg, key_start + i ) ;
                    drawString_sub_font( app, btn_str_tbl[ i ], x + sel_btn_pos_tbl[ tbl_idx, 0 ] + offs2 + (int)sel_btn_pos_tbl[ tbl_idx, 1 ] / 2 + cur_ofs, y + KEY_DIR_8 + KEY_DIR_21 + KEY_DIR_1 + cur_ofs, 9, font_alpha ) ;
                }
                else
                {
                    cur_ofs = draw_win_cur_area( app, x + sel_btn_pos_tbl[ tbl_idx, 0 ] + offs2, y + 115, (int)sel_btn_pos_tbl[ tbl_idx, 1 ], KEY_DIR_ANA_ALL, btn_flg, key_start + i ) ;
                    drawString_sub_font( app, btn_str_tbl[ i ], x + sel_btn_pos_tbl[ tbl_idx, 0 ] + offs2 + (int)sel_btn_pos_tbl[ tbl_idx, 1 ] / 2 + cur_ofs, y + 115 + KEY_DIR_1 + cur_ofs, 9, font_alpha ) ;
                }
                btn_flg = 0 ;
                // font_alpha is always 100 here, so push_button_mode[i] is always cleared for text
                // buttons.
                if ( font_alpha == 100 )
                {
                    app.push_button_mode[ i ] = false ;
                }
            }
            // Hit areas are registered only when key_start is not -1 and the button is enabled.
            // Key ids count up from key_start when key_add is 0 and down otherwise; for example,
            // key_start 10 with key_add 1 gives 10, 9, 8.
            if ( key_start != -1 && ( btn_enable_tbl == null || btn_enable_tbl[ i ] == 0 ) )
            {
                int key_y = y + 115 ;
                if ( win_mode == 2 )
                {
                    key_y = y + KEY_DIR_8 + KEY_DIR_21 ;
                }
                // Text buttons use the layout width and KEY_DIR_ANA_ALL height at key_y; tiles use
                // a fixed 140×92 box at y + 119 that does not include the push offset.
                if ( btn_flg == 0 )
                {
                    if ( key_add == 0 )
                    {
                        sys_key_req( key_start + i, btn_x + offs2, key_y, (int)sel_btn_pos_tbl[ tbl_idx, 1 ], KEY_DIR_ANA_ALL, 1, 2 ) ;
                    }
                    else
                    {
                        sys_key_req( key_start - i, btn_x + offs2, key_y, (int)sel_btn_pos_tbl[ tbl_idx, 1 ], KEY_DIR_ANA_ALL, 1, 2 ) ;
                    }
                }
                else if ( key_add == 0 )
                {
                    sys_key_req( key_start + i, x + sel_btn_pos_tbl[ tbl_idx, 0 ] + offs2, y + 119, 140, 92, 1, 2 ) ;
                }
                else
                {
                    sys_key_req( key_start - i, x + sel_btn_pos_tbl[ tbl_idx, 0 ] + offs2, y + 119, 140, 92, 1, 2 ) ;
                }
            }
            i++ ;
        }
    }

    private void sel_window_draw3( gameSystem.GameLib app, int x, int y, string[] str_tbl, string[] btn_str_tbl, int sel_max, int sel, int key_start, int key_add, int cur_use, int nigyoume_col = 0xffffff, int sangyoume_col = 0xffffff )
    {
        int offs2 ;
        int tbl_idx = sel_max - 1 ;
        leader_num_get( app ) ;
        __setColor( app, 0xffffff ) ;
        window_draw( app, 0, y, 960, 248, KEY_DIR_18, 0, 100, 100 ) ;
        int line = 0 ;
        while ( line < str_tbl.Length )
        {
            if ( line == 1 )
            {
                __setColor( app, nigyoume_col ) ;
            }
            else if ( line == 2 )
            {
                __setColor( app, sangyoume_col ) ;
            }
            drawString_sub( app, str_tbl[ line ], 480, y + KEY_DIR_8 + line * KEY_DIR_18, 1 ) ;
            line++ ;
        }
        int i = 0 ;
        while ( i < sel_max )
        {
            __setColor( app, 0xffffff ) ;
            int btn_flg = SYS_KEY_BUTTON_OFF ;
            // Same highlight rule as sel_window_draw_sub, without the i % leader_num case.
            if ( cur_use != -1 && i == sel && ( app.sys_save[ KEY_DIR_17 ] != 0 || cur_use != 0 ) )
            {
                btn_flg |= 1048576 ;
                __setColor( app, 0xffff00 ) ;
            }
            int btn_x = x + sel_btn_pos_tbl[ tbl_idx, 0 ] ;
            offs2 = i * sel_btn_pos_tbl[ tbl_idx, 2 ] ;
            // Buttons sit KEY_DIR_18 lower than the text-button row of sel_window_draw_sub.
            int cur_ofs = draw_win_cur_area( app, x + sel_btn_pos_tbl[ tbl_idx, 0 ] + offs2, y + 115 + KEY_DIR_18, (int)sel_btn_pos_tbl[ tbl_idx, 1 ], KEY_DIR_ANA_ALL, btn_flg, key_start + i ) ;
            drawString_sub_font( app, btn_str_tbl[ i ], x + sel_btn_pos_tbl[ tbl_idx, 0 ] + offs2 + (int)sel_btn_pos_tbl[ tbl_idx, 1 ] / 2 + cur_ofs, y + 115 + KEY_DIR_18 + KEY_DIR_1 + cur_ofs, 9, 100 ) ;
            app.push_button_mode[ i ] = false ;
            if ( key_start != -1 )
            {
                if ( key_add == 0 )
                {
                    sys_key_req( key_start + i, btn_x + offs2, y + 115 + KEY_DIR_18, (int)sel_btn_pos_tbl[ tbl_idx, 1 ], KEY_DIR_ANA_ALL, 1, 2 ) ;
                }
                else
                {
                    sys_key_req( key_start - i, btn_x + offs2, y + 115 + KEY_DIR_18, (int)sel_btn_pos_tbl[ tbl_idx, 1 ], KEY_DIR_ANA_ALL, 1, 2 ) ;
                }
            }
            i++ ;
        }
    }

    /// <summary>
    /// Runs these draw steps in order: cock_wrt, an optional full-screen fill, effects, the frame,
    /// map_name_ctrl, top messages and, last, rireki_draw.
    /// </summary>
    private void cock_disp( gameSystem.GameLib app )
    {
        // This method only clears the flag and does not otherwise read it.
        if ( app.map_rewrite_flg != 0 )
        {
            app.map_rewrite_flg = 0 ;
        }
        // cptDrw bits are passed to cock_wrt and cleared. Bits cock_wrt reports as not drawn are
        // restored, so they remain pending; for example, draw_flg 0110 with drawn 0010 restores
        // 0100. Bits set during the call are kept.
        int draw_flg = app.cptDrw ;
        app.cptDrw = 0 ;
        int drawn = cock_wrt( app, draw_flg ) ;
        app.cptDrw |= ( draw_flg & ~drawn ) ;
        // scr_flg[59] selects the fill: 1 and 5 fill black, 3 and 6 fill white. 5 and 6 fill only
        // down to 490 + screen_ofy, while 1 and 3 fill 960×640. Any other nonzero value only sets
        // the color to black.
        if ( app.scr_flg[ 59 ] != 0 )
        {
            __setColor( app, 0x000000 ) ;
            if ( app.scr_flg[ 59 ] == 1 || app.scr_flg[ 59 ] == 5 )
            {
                if ( app.scr_flg[ 59 ] == 5 )
                {
                    _fillRect( 0, 0, 960, 490 + screen_ofy ) ;
                }
                else
                {
                    _fillRect( 0, 0, 960, 640 ) ;
                }
            }
            else if ( app.scr_flg[ 59 ] == 3 || app.scr_flg[ 59 ] == 6 )
            {
                __setColor( app, 0xffffff ) ;
                if ( app.scr_flg[ 59 ] == 6 )
                {
                    _fillRect( 0, 0, 960, 490 + screen_ofy ) ;
                }
                else
                {
                    _fillRect( 0, 0, 960, 640 ) ;
                }
            }
        }
        // Effects are drawn when any efe_draw_flg bit is set, unless bit 0x80 is set.
        if ( app.efe_draw_flg != 0 && ( app.efe_draw_flg & 0x00000080 ) == 0 )
        {
            efe_draw( app ) ;
        }
        // The frame is skipped in phase KEY_DIR_20 and whenever rireki_disp_flg is set.
        if ( app.gamPha != KEY_DIR_20 && app.rireki_disp_flg == 0 )
        {
            cock_waku_draw( app, 0 ) ;
        }
        map_name_ctrl( app ) ;
        if ( app.top_msg_tbl_cnt > 0 )
        {
            top_msg_draw( app ) ;
        }
        if ( app.rireki_disp_flg != 0 )
        {
            rireki_draw( app ) ;
        }
    }
}
