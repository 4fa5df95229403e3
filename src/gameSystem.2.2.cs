public partial class gameSystem {
    /// <summary>
    /// Chooses how a tap on a yes/no option behaves in the equipment question. When it is 0,
    /// tapping the other option only moves the choice and plays a sound. Otherwise the same tap
    /// also confirms it.
    /// </summary>
    private byte touch_mode;

    //## メニュー・ステータス (技 選択) (ret)
    private void menu_stat_skill_ret(GameLib app)
    {
        // When selPos is 1, it is advanced to 2 and the method returns at once. The menu stays
        // open and menu_stat_skill_flg stays set, so a later return press is needed to leave.
        if( 1 == app.selPos ) {        /* 技変更選択        */
        	app.selPos = 2;
        	return;
        }else{
            // When yousei_list_draw_flg is set, the list shown before this step is rebuilt and the
            // saved cursor is put back. Otherwise control goes back to the menu that opened this
            // one.
            if( app.yousei_list_draw_flg != false ) {
                if( 8 == app.selMnu ) {   /* 技欄 */
                    app.selGrp = 2;   /* 技選択へ */
                    // item_grp_tbl maps group 2 to a list kind. When that kind is 2, three more
                    // sub-lists (8, 3, 9) are appended after the main list, in that order.
                    item_list_make( app, item_grp_tbl[app.selGrp] );      /* 技リスト生成 */
                    if( item_grp_tbl[app.selGrp] == 2 ) {
                        item_list_make_sub( app, 8 );                     /* 技リスト生成（実行） */
                        item_list_make_sub( app, 3 );                     /* 技リスト生成（強化実行） */
                        item_list_make_sub( app, 9 );                     /* 技リスト生成（その他実行） */
                    }
                }else{                    /* 装備 */
                    // The equipment list is rebuilt for slot 2 of the shown character. The
                    // character id is read from the party table at scr_hensu[1211 + show_chr].
                    app.selEqu = 2;                        /* 項目へ移動(アイコン) */
                    soubi_list_set( app, app.scr_hensu[1211 + app.show_chr], (int)app.selEqu );    /* 装備リスト生成 */
                }
                // Restoring both the index and the scroll start from the Keep fields puts the
                // cursor back on the row it was on before this step opened.
                app.itemIdx = app.itemIdxKeep;
                app.itemIdxSta = app.itemIdxStaKeep;
                app.yousei_list_draw_flg = false;
            }else{
                /* 表示元メニューへ戻る */
                app.selPos = 0;
                // selEqu holds the group that the calling menu showed, so copying it into selGrp
                // reselects that group.
                app.selGrp = app.selEqu;
                sel_ctrl_init( app, 0, app.selSys, 1 );
                // show_chr is rebuilt from the character id through btl_tairetu_idx_get. The
                // portrait is reloaded only when the resulting index differs from selOpt, which
                // avoids a redundant image set.
                app.show_chr = (sbyte)btl_tairetu_idx_get( app, app.scr_hensu[1211 + app.show_chr] );
                if( app.selOpt != app.show_chr ) {
                    menu_stat_img_set( app, app.scr_hensu[1211 + app.show_chr] );
                }
            }
        }

        // Both branches above reach this point, but the early return does not. The flag is cleared
        // before kill_menu removes this handler set.
        app.menu_stat_skill_flg = false;

        kill_menu();
    }

    /* タクティクスの初期化 */
    private void menu_tactics_init(GameLib app) {
        // The tactics menu opens on selSys 0, the whole-party entry, with selGrp 0, the member
        // column. sel_ctrl_sub_init spans player_max + 1 rows: one for the party and one per
        // member.
        app.sftKeyChg = 3;
        app.selSys = 0;
        app.selGrp = 0;
        app.selCurPos = -1;
        app.selPosIdxY = app.selPosIdxX = app.selPos = 0;
        app.sub_cock_draw_cancel_flg = 1;
        sel_ctrl_sub_init( app, 0, app.selSys, app.player_max+1, 1, 1 );

        // The list is filled with the five tactic indices 0..4. An itemIdx picked from it can
        // therefore be stored directly as a character's tactic.
        app.have_item_list_max = 0;
        for( int i=0; i<5; i++ ) {
            app.have_item_list[ app.have_item_list_max++ ] = (short)i;
        }

        app.list_camera_cancel = 0;

        // These three handlers stay active until menu_tactics_ret calls kill_menu.
        add_menu( new Delegate( menu_tactics_ctrl ),
                  new Delegate( menu_tactics_draw ),
                  new Delegate( menu_tactics_ret  ) );
    }

    /* タクティクスの制御 */
    private void menu_tactics_ctrl( GameLib app ) {
        // selAns holds the leader-key result. It is 0 when no such key was released, 1 when the
        // entry already selected was released again, and 2 when a different entry was picked.
        int selAns = 0;

        {   /* タクティクスの制御 */
            const long check = 1225L;
            const int dec = 6;

            // Released keys are read only while no bit of mask 1225 is held, so a tap is not mixed
            // with a held key.
            if ( ( app.joyCnt & check ) == 0 ) {
                if ( ( app.joyOldOffTrg & (66060288L) ) != 0 ) {         /* リーダー選択 */
                    int sc_key_idx;

                    // Subtracting dec makes the key index line up with selSys: 0 is the party
                    // entry, and 1..player_max are the members.
                    sc_key_idx = get_sc_key_idx( app.joyOldOffTrg & (66060288L) );
                    sc_key_idx -= dec;

                    if ( app.selSys != sc_key_idx ) {
                        app.selSys = (sbyte)sc_key_idx;
                        sel_ctrl_sub_init( app, 0, app.selSys, (int)app.player_max + 1, 1, 1 );
                        snd_req_sub(app, KEY_DIR_9, 1);

                        selAns = 2;     /* 移動有 */
                    }
                    else selAns = 1;        // 移動なし
                }
            }

            // A newly picked entry moves the list cursor to that entry's stored tactic.
            if ( selAns == 2 ) tactics_cur_init( app );      /* リーダー選択時にカーソルの初期化 */
        }

        if ( 0 == app.selGrp ) {        /* 操作エリア */
            // In the member column, SELECT or a repeat release of the selected entry moves focus
            // to the tactic list. A change of entry (selAns 2) stays in the column.
            if ( ( selAns != 2 ) && ( ( ( app.joyTrg & (_KEY_DIR_SELECT) ) != 0 ) || (selAns == 1) ) ) {  /* アイテム欄に移動 */
                snd_req_sub(app, KEY_DIR_10, 1);
                app.selGrp = 1;
                tactics_cur_init( app );
            }else{
                // On a frame where a leader key was handled, sel_ctrl is skipped so it cannot
                // override the entry just set.
                if ( selAns != 0 ) return;
                app.selSys = sel_ctrl(app);
            }
        }else{                                  /* アイテム欄 */
            // Any leader-key frame also ends list handling, so a release meant for the column does
            // not move the list.
            if ( selAns != 0 ) return;
            app.itemIdx = item_list_ctrl( app, app.itemIdx, app.itemIdxSta, 0, 5, 0 );

            if ( ( app.joyTrg & (_KEY_DIR_SELECT) ) != 0 ) {      /* SELキー（登録） */
                snd_req_sub(app, KEY_DIR_10, 1);

                // scr_hensu[430 + slot] gives the character id in a party slot, and scr_hensu[1174
                // + id] holds that character's tactic. Example: selSys 2 reads slot 1; if that
                // slot holds id 3, the tactic goes to index 1177. Entry 0 writes the same tactic
                // for every slot below player_max.
                if ( app.selSys == 0 ) {    /* 全体 */
                    for ( int i=0; i<app.player_max; i++ ) {
                        int scr_hensu = app.scr_hensu[430 + i];
                        app.scr_hensu[1174 + scr_hensu] = (short)app.itemIdx;
                    }
                }else{
                    int scr_hensu = app.scr_hensu[430 + app.selSys - 1];
                    app.scr_hensu[1174 + scr_hensu] = (short)app.itemIdx;
                }
                // After storing, focus returns to the member column, with selSys kept.
                app.selGrp = 0;
            }else{
                // Without SELECT, the cursor and the drag button are updated from the same scroll
                // start, so the list and its scroll bar move together.
                item_csr_ctrl( app, 5, app.have_item_list_max, 1 );
                drag_button_idx_chk( 0, (int)app.itemIdxSta );
            }
        }
    }

    /* タクティクスの描画 */
    private void menu_tactics_draw( GameLib app ) {
        int start_x = 280;
        int start_y = 86;
        int cur_w = 640;
        int cur_h = 80;
        // Fifteen strings. A member row shows the string at three times the stored tactic, so
        // tactics 0..4 use entries 0, 3, 6, 9 and 12. The whole array is also handed to
        // item_list_draw.
        string[] decTgtDrw = {GTEXT.TEXT.no5259, GTEXT.TEXT.no5260, GTEXT.TEXT.no5261, GTEXT.TEXT.no5262, GTEXT.TEXT.no5263, GTEXT.TEXT.no5264, GTEXT.TEXT.no5265, GTEXT.TEXT.no5266, GTEXT.TEXT.no5267, GTEXT.TEXT.no5268, GTEXT.TEXT.no5269, GTEXT.TEXT.no5270, GTEXT.TEXT.no5271, GTEXT.TEXT.no5272, GTEXT.TEXT.no5273};

        window_draw( app, 0, 0, 960, 70, 8, 2, 100, 100 ); // 位置情報表示背景

        window_draw( app, KEY_DIR_2, 74, 944, 440, KEY_DIR_2, 2, 100, 100 );

        // Row 0 is the whole-party box. Rows from 1 up show the member in party slot i - 1, placed
        // 84 pixels apart from y 170; for example, row 3 starts at y 338.
        for ( int i = 0; i < ( player_num_get( app ) + 1 ); i++ ) {
            int sp = 2048;
            int sp2 = SYS_KEY_BUTTON_OFF;

            __setColor(app, 16777215);
            // The selected row gets the highlight colour only while the member column has focus.
            // Bit 20 is added to its draw flags whenever it is selected, so it stays marked while
            // the list is being edited.
            if ( i == app.selSys ) {  /* 選択項目 */
                if ( app.selGrp == 0 ) {
                    __setColor(app, 16776960);
                }
                sp |= ( 1 * (1 << 20) );
                sp2 |= ( 1 * (1 << 20) );
            }

            int xx;
            int yy;
            int ofs;
    
            if ( i == 0 ) {
                // draw_win_cur_area returns an offset that is added to every text and icon
                // position in that row.
                ofs = draw_win_cur_area ( app, KEY_DIR_26, 96, 220, 60, sp2, KEY_DIR_6 );
    
                drawString_sub( app, GTEXT.TEXT.no5274, 150 + ofs, 110 + ofs, 9 );
            }else{
                xx = KEY_DIR_26;
                yy = 170 + ( i - 1 ) * 84;
    
                    int scr_hensu = app.scr_hensu[430 + ( i - 1 )];
                    ofs = draw_win_cur_area ( app, xx, yy, 220, 80, sp, KEY_DIR_6 + i );
    
                    draw_ptn_sub2( app, ( 384 + scr_hensu ), xx + 8 + ofs, yy + 7 + ofs, 100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0 );
                    draw_ptn_sub( app, 172, xx + 11 + ofs, yy + 49 + ofs, 1980, 100, 0 );
    
                    // Looks up the member's stored tactic at scr_hensu[1174 + id] and shows the
                    // matching string.
                    drawString_sub( app, decTgtDrw[app.scr_hensu[1174+scr_hensu]*3], xx + 110 + ofs, yy + 52 + ofs, 1 );
            }
        }

        __setColor(app, 16777215);
        // The header text changes with the column that has focus.
        drawString_sub( app, ( ( app.selGrp == 0 ) ? GTEXT.TEXT.no5275 : GTEXT.TEXT.no5276 ), 480, 10, 1 );
        drawString_sub( app, GTEXT.TEXT.no5277, 480, KEY_DIR_24, 1 );

        /* ドラッグエリア生成 */
        drag_area_set( 0, start_x, start_y, cur_w, 520, 0, 0, 5, 1, cur_w, cur_h, 0, 84 );
        int cur = -1;
        if( app.selGrp == 0 ) {
            cur = -2;       /* 操作側がアクティブな時はカーソルを表示しない */
        }

        item_list_draw( app, start_x, start_y, cur_w, cur_h, 0, 84, 
                    app.have_item_list, decTgtDrw, ref app.itemIdxSta, 5, app.have_item_list_max, 1, app.itemIdx, cur, 0, -1 );
    }

    /* タクティクスを戻る */
    private void menu_tactics_ret( GameLib app ) {
        // Returning from the tactic list goes back to the member column and keeps selSys.
        // Returning from the column resets the menu state, restores the main menu selection at
        // selMnu over 10 entries, and closes the menu.
        if ( 0 != app.selGrp ) {
            app.selGrp = 0;
            sel_ctrl_sub_init( app, 0, app.selSys, (int)app.player_max+1, 1, 1 );
        }
        else {
            app.selSys = 0;
            app.sftKeyChg2 = 0;
            app.sub_cock_draw_cancel_flg = 0;
            sel_ctrl_sub_init( app, 2, app.selMnu, 10, 2, 1 );
            kill_menu();
        }
    }

    private void tactics_cur_init( GameLib app ) {
        // The party entry starts the cursor at tactic 0. A member entry starts it at that member's
        // stored tactic.
        if (app.selSys == 0 ) app.itemIdx = 0;
        else app.itemIdx = app.scr_hensu[ 1174 + app.scr_hensu[ 430 + app.selSys - 1 ] ];
        // The visible window is 5 rows and is shifted so that itemIdx is in view. Example: itemIdx
        // 6 with itemIdxSta 0 gives itemIdxSta 2, which shows rows 2..6. An itemIdx above the
        // window becomes its first row.
        if ( app.itemIdx >= app.itemIdxSta + 5 ) {
            app.itemIdxSta = (short)(app.itemIdx - 5 + 1);
        }else if ( app.itemIdx < app.itemIdxSta ) app.itemIdxSta = app.itemIdx;
        drag_button_init(0, 1, 524, 100, app.have_item_list_max, 5, 1, app.itemIdxSta );
    }


    /* 装備の初期化 */
    private void menu_soubi_init(GameLib app) {
        // Resets every cursor and flag, then builds the equipment list for party slot 0 before
        // selSys, selEqu and selOpt are fixed.
        app.sftKeyChg = 3;
        app.sftKeyChg2 = 0;
        app.show_chr_sel = 1;
        app.show_chr = 0;
        app.show_equ_sel = 0;
        app.selEqu = 0;
        app.selAsk = 0;
        app.genCnt = 0;
        app.selOptSta = 1;
        app.sub_cock_draw_cancel_flg = 1;
        app.itemIdx = 0;
        app.itemIdxSta = 0;
        app.itemIdxStaBk = 0;
        soubi_list_set( app, app.scr_hensu[ 1211 + app.show_chr ], (int)app.selEqu );

        app.selSys = 0;
        app.selEqu = 0;
        app.selOpt = 1;

        /* カスタマイズ関係の処理 */
        if( app.scr_hensu[1219] != 0 || GSYS.cobj_data_obj[4] == null ) {                           /* 特殊用途ワーク更新 */
            // A model is loaded when scr_hensu[1219] is nonzero or slot 4 of GSYS.cobj_data_obj is
            // empty. customizeModelLoadFlg records that the load was requested.
            btl_chr_fbx_road_idx( app, 0, 3 );
            app.customizeModelLoadFlg = true;
        }

        // Character id 0 is handled as the customizable one. Its key layout depends on
        // scr_hensu[755]: from 226 up, column 1 of that item_dat_tbl row is added to the base.
        // Chart 1, or else chart 4 when there is more than one player, is then started if its
        // check passes.
        if( app.scr_hensu[ 1211 + app.show_chr ] == 0 ) { 
            if( app.scr_hensu[ 755 ] >= 226 ) {
                hard_key_init( app, KEY_DIR_8 + item_dat_tbl[app.scr_hensu[755]][1], 0, 0, 0, 0 );   /* とりあえず表示の為に初期化 */
            }else{
                hard_key_init( app, 22, 0, 0, 0, 0 );   /* とりあえず表示の為に初期化 */
            }
            if( menu_chart_check( app, 1 ) ) {
                menu_chart_init( app, 1 );
            }else if( app.player_max > 1 && menu_chart_check( app, 4 ) ) {
                menu_chart_init( app, 4 );
            }
        }else{
            hard_key_init( app, 20, 0, 0, 0, 0 );   /* とりあえず表示の為に初期化 */
        }

        // player_max is refreshed here, after the chart check above has read the value it held
        // before.
        app.player_max = (sbyte)player_num_get( app );  /* プレイヤー人数取得 */

        add_menu( new Delegate( menu_soubi_ctrl ),
                  new Delegate( menu_soubi_draw ),
                  new Delegate( menu_soubi_ret  ) );

        /* 装備データテクスチャを非破棄して読み込みセット */
        ChrTexNoKeep( app, app.scr_hensu[ 1219 ], 0 );
        ChrTexNoKeep( app, 0, 1 );

        menu_flick_init( app );          /* メニュー移動用の初期化 */
    }

    /* 装備の制御 */
    private void menu_soubi_ctrl(GameLib app) {
        // menu_flick_chk returns 2 to jump to the first character and 3 to jump to the last. Any
        // nonzero result skips the input handling below for this frame.
        int selAns = menu_flick_chk( app, app.itemIdxStaBk, app.player_max - 1 );
        if ( selAns == 2 ) menu_flick_set( app, 0, app.itemIdxStaBk, 1, 1 );
        else if ( selAns == 3 ) menu_flick_set( app, app.player_max - 1, app.itemIdxStaBk, 1, 1 );

        if( selAns == 0 ) {
            if( app.scr_hensu[ 1211 + app.show_chr ] == 0 ) {               /* トレーナーはカスタマイズ */
                app.selOpt = 1;
                menu_customize_ctrl( app );
            }else{
                // Bits 0x80000 and 0x20000 of mnuFlg mark the open question. While either is set,
                // input goes to the yes/no branch.
                if( ( app.mnuFlg & 0x000a0000 ) == 0 ) {                        /* 項目表示中 */
                    if( app.dialogFlg == 0 ) {
                        int soubiMode;
                        int chk = 0;
                        soubiMode = 0;
                        int i;

                        // SELECT is turned into a release of the on-screen key under hard_key_now,
                        // so keyboard and touch input go through the same release checks below.
                        if( ( app.joyTrg & _KEY_DIR_SELECT ) != 0 ) {
                            app.joyOldOffTrg |= sc_key_tbl[app.hard_key_now];
                        }

                        // These two soft keys open the question directly. selEqu 5 later applies
                        // only to the shown character, and selEqu 6 to the whole party. selOdr 0
                        // starts on the first option.
                        if (IsButtonDownSoftKey(KEY_DIR_7, true)) {
                            snd_req_sub(app, KEY_DIR_10, 1);

                            app.selAsk = 1;
                            app.selOdr = 0;
                            app.selEqu = 5;
                            app.mnuFlg |= 0x00080000;           /* 確認項目表示 */
                            chk = 1;

                            hard_key_move( app, app.selEqu );
                        } else if (IsButtonDownSoftKey(KEY_ALL_WORK_IDX, true)) {
                            snd_req_sub(app, KEY_DIR_10, 1);

                            app.selAsk = 1;
                            app.selOdr = 0;
                            app.selEqu = 6;
                            app.mnuFlg |= 0x00080000;           /* 確認項目表示 */
                            chk = 1;

                            hard_key_move( app, app.selEqu );
                        } else if( ( app.joyOldOffTrg & ( 2080768L ) ) != 0 ) {
                            i = get_sc_key_idx( app.joyOldOffTrg & ( 2080768L ) );
                            chk = 1;
                            // Indices 5 and up go straight to the question. Lower ones are
                            // equipment rows that need a second release to open.
                            if( i >= 5 ) {
                                snd_req_sub(app, KEY_DIR_10, 1);

                                app.selAsk = 1;
                                app.selOdr = 0;
                                app.selEqu = (sbyte)i;

                                app.mnuFlg |= 0x00080000;           /* 確認項目表示 */

                                hard_key_move( app, app.selEqu );
                            }else{
                                if( app.selEqu != i ) {
                                    app.selEqu = (sbyte)i;
                                    hard_key_move( app, app.selEqu );
                                    snd_req_sub(app, KEY_DIR_9, 1);
                                }else{
                                    soubiMode = 1;
                                    chk = 0;
                                }
                            }
                        } else if( ( app.joyOldOffTrg & _KEY_DIR_7 ) != 0 ) {
                            // This release opens customization. menu_soubi_jump records that it
                            // was entered from this menu.
                            snd_req_sub(app, KEY_DIR_10, 1);

                            app.menu_soubi_jump = true;

                            menu_customize_init( app );
                            chk = 1;
                        }

                        // When no key was handled, a repeat release (soubiMode) opens the
                        // equipment row. Otherwise hard_key_ctrl moves the highlight, and selEqu
                        // follows it for indices 0..6.
                        if ( chk == 0 ) {
                            if ( soubiMode == 1 ) {
                                if ( app.selEqu >= 5 ) {
                                    snd_req_sub(app, KEY_DIR_10, 1);

                                    app.selAsk = 1;
                                    app.selOdr = 0;
                                    app.mnuFlg |= 0x00080000;           /* 確認項目表示 */
                                }else{
                                    snd_req_sub(app, KEY_DIR_10, 1);
                                    menu_soubi_sub_init( app );
                                }
                            }else{
                                hard_key_ctrl( app );
                                if( app.hard_key_now >= 0 && app.hard_key_now <= 6 ) {
                                    app.selEqu = app.hard_key_now;
                                }
                            }
                        }
                    }
                }else{                                              /* 確認項目表示中 */
                    int i = 0;
                    int touchYesNoCtrl = 0;

                    // The two yes/no key bits in 6291456 give key indices that become selOdr 0 or
                    // 1 once 7 is subtracted.
                    if( ( app.joyCnt & ( 1225L ) ) == 0 ) {
                        if( app.selAsk == 1 ) {
                            if( ( app.joyOldOffTrg & ( 6291456L ) ) != 0 ) {
                                int j = get_sc_key_idx( app.joyOldOffTrg & ( 6291456L ) ) - 7;
                                // A tap on the option already chosen confirms in any touch_mode.
                                if ( (int)app.selOdr != j ) {
                                    app.selOdr = (sbyte)j;
                                    if(touch_mode == 0 )
                                        snd_req_sub(app, KEY_DIR_9, 1);
                                    else
                                        touchYesNoCtrl = 1;
                                }else{
                                    touchYesNoCtrl = 1;
                                }
                            }
                        }else{
                            // With selAsk 2, the result message is shown, and only this key
                            // advances it.
                            if( ( app.joyTrg & _KEY_DIR_9 ) != 0 ) {  /* 自動 */
                                touchYesNoCtrl = 1;
                            }
                        }
                    }

                    // SELECT or a confirming tap acts on the current choice, while a SOFT1 release
                    // just closes the question. selOdr 0 closes without change. Otherwise the best
                    // equipment is applied and selAsk becomes 2, so the result stays up until the
                    // next confirm clears the flags.
                    if( ( app.joyTrg & _KEY_DIR_SELECT ) != 0 || ( app.joyOldOffTrg & _KEY_DIR_SOFT1 ) != 0 || touchYesNoCtrl != 0 ) {    /* 確認項目削除 */
                        if( ( app.joyTrg & _KEY_DIR_SELECT ) != 0 || touchYesNoCtrl != 0 ) {
                            snd_req_sub(app, KEY_DIR_10, 1);
                            if( app.selAsk == 1 ) {
                                if ( app.selOdr == 0 ) {
                                    app.mnuFlg &= ~0x000a0000;          /* 確認項目終了 */
                                }else{
                                    int set;

                                    // selEqu 5 applies only to the shown character. Any other
                                    // value walks party slots 0..5 and skips entries that hold -1
                                    // or an id of 4 or more.
                                    if( app.selEqu == 5 ) {
                                        set = app.scr_hensu[ 1211 + app.show_chr ];
                                        saikyou_soubi_set( app, set, 0 );
                                    }else{
                                        for( i=0; i<6; i++ ) {
                                            set = app.scr_hensu[ 1211 + i ];
                                            if( set != -1 && set < 4 ) {
                                                saikyou_soubi_set( app, set, 0 );
                                            }
                                        }
                                    }
                                    app.selAsk = 2;
                                }
                            }else if( app.selAsk == 2 ) {
                                app.mnuFlg &= ~0x000a0000;              /* 確認項目終了 */
                                app.selAsk = 0;
                                app.selOdr = 0;
                            }
                        }else if( ( app.joyOldOffTrg & _KEY_DIR_SOFT1 ) != 0 ) {
                            snd_req_sub(app, KEY_DIR_10, 1);
                            app.mnuFlg &= ~0x000a0000;              /* 確認項目終了 */
                        }

                        // cptDrw bit 2 is set after every close, cancel or advance of the
                        // question.
                        app.cptDrw |= 2;
                    } else if( ( (int)( app.joyCnt & ( 192L ) ) != 0 ) &&
                               ( (int)app.selAsk == 1 ) ) {         /* 確認項目左右操作で、YES/NO切り替え */
                        snd_req_sub(app, KEY_DIR_9, 1);
                        // Left or right flips the choice: adding 1 and then masking with 1 turns 0
                        // into 1 and 1 into 0.
                        app.selOdr += 1;
                        app.selOdr = (sbyte)(app.selOdr & 1);
                    }
                }
            }
    
            // Character switching is read only while chart 1 is not open and chart 4 is either not
            // open or there is a single player.
            if (!menu_chart_check(app, 1)) {
                if (!menu_chart_check(app, 4) || app.player_max == 1) {
                    if ( ( ( app.joyTrg & _KEY_DIR_SC_UP          ) != 0 ) ||
                         IsButtonDownSoftKey(104, true)) {
                        snd_req_sub(app, KEY_DIR_9, 1);
    
                        /* １人の時はトレーナー以外を表示 */
                        if ( app.show_chr > 0 ) {
    
                            // A nonzero menu_pos_spd_x starts the slide, and its sign gives the
                            // direction. Up on the first character wraps to the last through
                            // menu_flick_set, and down on the last wraps to the first.
                            app.menu_pos_add_x = 0;
                            app.menu_pos_spd_x = 1;
                        }else{
                            menu_flick_set( app, app.player_max - 1, app.itemIdxStaBk, 1, 1 );
                        }
                    }else if( ( ( app.joyTrg & _KEY_DIR_SC_DN          ) != 0 ) ||
                             IsButtonDownSoftKey(105, true)) {

                        snd_req_sub(app, KEY_DIR_9, 1);
    
                        /* １人の時はトレーナー以外を表示 */
                        if ( app.show_chr < ( app.player_max - 1 ) ) {
    
                            app.menu_pos_add_x = 0;
                            app.menu_pos_spd_x = -1;
                        }else{
                            menu_flick_set( app, 0, app.itemIdxStaBk, 1, 1 );
                        }
                    }
                }
            }
        }

        // menu_flick_ctrl moves the slide on and updates itemIdxStaBk. A nonzero result means a
        // change of character has completed. A pending jump index takes precedence and is reset to
        // -1 once used.
        selAns = menu_flick_ctrl( app, ref app.itemIdxStaBk, 1 );
        if( selAns != 0 ) {
            if ( (int)app.menu_flick_jump_idx >= 0 ) {
                app.itemIdxStaBk = app.menu_flick_jump_idx;
                app.show_chr = (sbyte)app.itemIdxStaBk;
                app.menu_flick_jump_idx = -1;
            }else 
                app.show_chr = (sbyte)app.itemIdxStaBk;

            // The key layout is rebuilt for the new character, and the equipment cursor goes back
            // to row 0.
            if( app.scr_hensu[ 1211 + app.show_chr ] == 0 ) { 
                if( app.scr_hensu[ 755 ] >= 226 ) {
                    hard_key_init( app, 22 + item_dat_tbl[app.scr_hensu[755]][1], 0, 0, 0, 0 );   /* とりあえず表示の為に初期化 */
                }else{
                    hard_key_init( app, KEY_DIR_8, 0, 0, 0, 0 );   /* とりあえず表示の為に初期化 */
                }
            }else{
                hard_key_init( app, KEY_DIR_6, 0, 0, 0, 0 );   /* とりあえず表示の為に初期化 */
            }
            app.selEqu = 0;
        }
    }
}
