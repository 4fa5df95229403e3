/*
 * Holds a set of gameSystem helpers that share the GameLib work area and its scr_hensu and
 * sys_save arrays. map_img_set loads images in stages chosen by map_img_set_cnt and reports
 * whether the stage was handled. The iCade screen is split in two: icade_config_init sets the
 * selection state, and icade_config_ctrl then draws and edits the options each frame. The planting
 * and harvest helpers turn game time into DateTime values and keep them in parallel scr_hensu and
 * sys_save slots. The rest covers bust-up face slots, party order, map tile drawing, and reading
 * scroll-stop and warp records for a map area.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;


public partial class gameSystem
{
    //----------------------------------------------------    
    public int map_img_set(gameSystem.GameLib app)
    {
        int i, rtn = 0;

        if (map_img_set_cnt == Glb.Def.IMG_MAP_SET_FONT) {
            // This loop runs once (i = 0 only), so only the first font is loaded. Its atlas
            // texture goes into tex_tbl slot 199.
            for (i = 0; i < 1; i++)
            {
                string itemName = "font/PixelMplusRegular_" + i + "_hi";
                tex_font_res[i] = Resources.Load(itemName) as Font;
                tex_tbl[199 + i] = (Texture2D)tex_font_res[i].material.mainTexture;
                image_size_set(199 + i);
            }
            rtn = 1;

            // The dropdown gets its font only after tex_font_res[0] has been filled above, and
            // only if a dropdown object exists.
            if( DropDown.Object != null ) {
                DropDown.FontReset(tex_font_res[0]);
            }

        } else if(map_img_set_cnt == Glb.Def.IMG_MAP_SET_JYOU){
            image_ptn_set_name_png(app, "set",  4, nsys00_ptn, 0,   7, KEY_ALL_WORK_IDX);
            if (app.sys_img_read)
            {
                // The "set1" and "set" images are loaded only when map_op_del_flg is false, and
                // "set" only outside phases 82 and 83. When the flag is set, a single "set" image
                // with sys01_ptn is loaded instead.
                if (app.map_op_del_flg == false)
                {
                    image_ptn_set_name_png(app, "set1", 25, null, -1, 11, KEY_ALL_WORK_IDX);
                    if (app.gamPha != 83 && app.gamPha != 82)
                    {
                        image_ptn_set_name_png(app, "set", 8, null, -1, KEY_DIR_SC_UP, KEY_ALL_WORK_IDX);
                    }
                }
                else
                {
                    image_ptn_set_name_png(app, "set", 30, sys01_ptn, 406, 6, KEY_ALL_WORK_IDX);
                }
            }

			if (app.gamPha == KEY_DIR_SC_DN) {
				app_image_load ();
			}

            menu_bup_img_set(app);
            app.dialogSuspendWait = false;

            rtn = 1;
        }else if(map_img_set_cnt == Glb.Def.IMG_MAP_SET_HIJYOU){
            // Character and map images are loaded only in phase KEY_DIR_SC_DN or phase 27. The
            // font set chosen depends on whether scr_hensu[460] is above zero.
            if(app.gamPha == KEY_DIR_SC_DN || app.gamPha == 27){
                map_chr_img_set(app, app.scr_hensu[460]);
                if (app.kakin_img_read) {
                    image_ptn_set_name_png(app, "set",  57, sys04_ptn, 517, 6, KEY_ALL_WORK_IDX);
                    if(japan)   image_ptn_set_name_png(app, "set",  58, sys05_ptn, 522, 7, KEY_ALL_WORK_IDX);
                    else        image_ptn_set_name_png(app, "set",  58, esys05_ptn, 522, 7, KEY_ALL_WORK_IDX);
                }
                if(app.scr_hensu[460] <= 0){
                    char_font_set(app, KEY_DIR_18);
                }else{
                    char_font_set(app, USER_KEY_BUTTON_MAX);
                }

                // rupinasLoadFlg wins over nehuthisuLoadFlg. Each loads the same slot with the
                // bup09 or bup10 table, using the same arguments as the matching bup_read_idx
                // branch further down.
                if (app.rupinasLoadFlg) {
                    image_ptn_set_name_png(app, "set1",  KEY_DIR_ANA_ALL3, bup09_ptn, 1261, 9, KEY_ALL_WORK_IDX);
                } else if (app.nehuthisuLoadFlg) {
                    image_ptn_set_name_png(app, "set1",  KEY_DIR_ANA_ALL3, bup10_ptn, 1315, 10, KEY_ALL_WORK_IDX);
                }

                gctrl_map_png_set(app, app.scr_hensu[460], app.scr_hensu[461]);
                if(app.gamPha == 27){
                    image_ptn_set_name_png(app, "set",  1, null, -1, KEY_DIR_12, KEY_ALL_WORK_IDX);
                }
            }
			rtn = 1;
        }else if(map_img_set_cnt == Glb.Def.IMG_MAP_SET_HIJYOU2){
            if(app.gamPha == KEY_DIR_SC_DN || app.gamPha == 27){
                if((app.mnuFlg & KEY_DIR_18) != 0){
                    btl_chr_fbx_road_idx(app, btl_tairetu_idx_get(app, app.scr_hensu[1219]), 0);
                }
            }
            if (app.gamPha == 83 || app.gamPha == 82) {
                image_ptn_set_name_png(app, "set", KEY_DIR_SHARP,  sys03_ptn, 501, 5, KEY_ALL_WORK_IDX);
                image_ptn_set_name_png(app, "set",  5,   null,    -1,  11, KEY_ALL_WORK_IDX);
            }

            // bup_read_idx -1 means nothing to load. Indices 0 to 10 each pick their own bupNN_ptn
            // table, and the fourth argument rises by 54 per index (775, 829, … 1315). Any other
            // index loads with no table and -1. The target slot is always 4 plus bup_read_img_idx.
            if (app.bup_read_idx != -1) {
                if (        app.bup_read_idx == 0) {
                    image_ptn_set_name_png(app, "set1",  4 + app.bup_read_img_idx, bup00_ptn,  775, 0, KEY_ALL_WORK_IDX);
                } else if(app.bup_read_idx == 1) {
                    image_ptn_set_name_png(app, "set1",  4 + app.bup_read_img_idx, bup01_ptn,  829, 1, KEY_ALL_WORK_IDX);
                } else if(app.bup_read_idx == 2) {
                    image_ptn_set_name_png(app, "set1",  4 + app.bup_read_img_idx, bup02_ptn,  883, 2, KEY_ALL_WORK_IDX);
                } else if(app.bup_read_idx == 3) {
                    image_ptn_set_name_png(app, "set1",  4 + app.bup_read_img_idx, bup03_ptn,  937, 3, KEY_ALL_WORK_IDX);
                } else if(app.bup_read_idx == 4) {
                    image_ptn_set_name_png(app, "set1",  4 + app.bup_read_img_idx, bup04_ptn,  991, 4, KEY_ALL_WORK_IDX);
                } else if(app.bup_read_idx == 5) {
                    image_ptn_set_name_png(app, "set1",  4 + app.bup_read_img_idx, bup05_ptn, 1045, 5, KEY_ALL_WORK_IDX);
                } else if(app.bup_read_idx == 6) {
                    image_ptn_set_name_png(app, "set1",  4 + app.bup_read_img_idx, bup06_ptn, 1099, 6, KEY_ALL_WORK_IDX);
                } else if(app.bup_read_idx == 7) {
                    image_ptn_set_name_png(app, "set1",  4 + app.bup_read_img_idx, bup07_ptn, 1153, 7, KEY_ALL_WORK_IDX);
                } else if(app.bup_read_idx == 8) {
                    image_ptn_set_name_png(app, "set1",  4 + app.bup_read_img_idx, bup08_ptn, 1207, 8, KEY_ALL_WORK_IDX);
                } else if(app.bup_read_idx == 9) {
                    image_ptn_set_name_png(app, "set1",  4 + app.bup_read_img_idx, bup09_ptn, 1261, 9, KEY_ALL_WORK_IDX);
                } else if(app.bup_read_idx == 10) {
                    image_ptn_set_name_png(app, "set1",  4 + app.bup_read_img_idx, bup10_ptn, 1315, 10, KEY_ALL_WORK_IDX);
                } else {
                    image_ptn_set_name_png(app, "set1",  4 + app.bup_read_img_idx, null, -1, app.bup_read_idx, KEY_ALL_WORK_IDX);
                }
            }
			rtn = 1;
        }

        System.GC.Collect();                    // ガベージコレクタを実行する
        System.GC.WaitForPendingFinalizers();   // アプリケーションルートからアクセス可能なFinalizableオブジェクトをすべて回収する
        System.GC.Collect();                    // 死亡したオブジェクトを実際に削除する

        Resources.UnloadUnusedAssets();

        if (rtn == 0) {
            app.reset_cnt++;
            if (app.reset_cnt >= 10) {
                app.reset_cnt = 0;
                rtn = 1;
            }
        } else {
            app.reset_cnt = 0;
        }

        return rtn;
    }

    //----------------------------------------------------
    // iCade設定
    //----------------------------------------------------
    private void icade_config_init(GameLib app)
    {
        app.sftKeyChg  = 3;
        app.sftKeyChg2 = 0;

        app.selOption = 0;

        shared_data._selNum = -1;

        icade_active = true;
    }

    /// <summary>
    /// Called each frame. It reconciles the cursor with the stored settings, draws three option
    /// rows, registers a touch area for every choice, and on the SOFT1 trigger leaves to phase 3.
    /// It must be preceded by icade_config_init, which sets the -1 sentinel.
    /// </summary>
    private void icade_config_ctrl( GameLib app ) {
        shared_data.key_spr_not_draw = 0;
        __setColor(app, 0xffffff);

        if (japan) drawString_sub(app, "iCade 設定", screen_width / 2, KEY_DIR_10, 1);
        else       drawString_sub(app, "iCade Setting",   screen_width / 2, KEY_DIR_10, 1);

        int i, j;
        int dimx = 176, dimy = 80, dimwidth = 608, dimheight = 60*4;

        if (shared_data.menu_select_flg != 0) {
            shared_data.menu_select_flg = 0;
        }

        int x, y;
        int chg = 0;

        // 項目選択+key操作中
        if (shared_data._selNum == -1) {
            // First frame only: chg = 1 marks that the cursor must be moved onto the saved value,
            // not that the value changed.
            shared_data._selNum = app.selOption;
            chg = 1;
            check_dem_key_csr_pos_set( shared_data._selNum, -1 );
        }

        // 数値の肯定チェック
        if( chg==0 ) {
            // icade_opt_chk may move _selNum. Any difference from selOption then counts as a
            // cursor move (chg = 2) and plays sound 9.
            icade_opt_chk( icade_opt_idx_cnt, icade_opt_syssave_idx, icade_opt_typ_tbl );

            if (app.selOption != shared_data._selNum) {
                chg = 2;
                snd_req_sub(app, 9, 1);
            }
        }

        app.selOption = shared_data._selNum;

        //=================================================
        // 設定項目名、数値をセットする
        int selOpt_selOptNum_set_bseidx = 101;
        selOpt_selOptNum_set(app, app.selOption, selOpt_selOptNum_set_bseidx, icade_opt_idx_cnt, icade_opt_syssave_idx);

        // カーソルを送った場合
        if (chg != 0) {
            // For an ON/OFF item (type 0) on the first frame, the saved column (0 = OFF, 1 = ON)
            // is added to selOption. The cursor then starts on the current value, and the position
            // is recomputed. Type 1 items stay put.
            int typ = icade_opt_typ_tbl[app.selOptIdx];
            if( chg == 1 ) {
                switch (typ) {
                case 0: app.selOption = app.selOption + app.sys_save[selOpt_selOptNum_set_bseidx + app.selOpt]; break;
                case 1:                                 break;
                }
                shared_data._selNum = app.selOption;
                selOpt_selOptNum_set(app, app.selOption, selOpt_selOptNum_set_bseidx, icade_opt_idx_cnt, icade_opt_syssave_idx);
            }
            else {
                switch (typ) {
                // Moving the cursor inside a type 0 row writes the column index as the new setting
                // and saves sys_save at once, so no separate confirm step is needed.
                case 0: app.sys_save[selOpt_selOptNum_set_bseidx + app.selOpt] = (sbyte)app.selOptNum; break;
                case 1:                                                     break;
                }
                data_idx_save(app, app.sys_save, 0, 0, 452); //設定を保存
            }

            check_dem_key_csr_pos_set( shared_data._selNum, -1 );
        }

        int linecnt=0, pocnt=0;
        x = 208;
        y = 112;
        int dy = 60;
        // Three rows, 60 dots apart. pocnt keeps counting across rows, so each choice gets a
        // unique key id of 14 + pocnt, in the same order selOpt_selOptNum_set counts options.
        for (i = 0; i < 3; i++) {
            int opt_num = app.sys_save[icade_opt_syssave_idx[i]];

            // サブタイトル描画
            __setColor(app, 0xfcff00);
            if (japan) drawString(icade_opt_str[i], x, y, -1, 1);
            else       drawString(eng_icade_opt_str[i], x, y, -1, 1);

            for (j = 0; j < icade_opt_idx_cnt[i]; j++) {
                int cx = 0;
                switch (icade_opt_typ_tbl[i]) {
                case 0:
                    // ON/OFF columns sit 128 dots apart starting 300 dots right of the label. For
                    // example, row x 208 and j = 1 give cx 636 and a text centre of 686.
                    cx = x + 300 + 128 * j;
                    dimx = cx;
                    dimy = y - KEY_DIR_2;
                    dimwidth = 100;
                    dimheight = 60;
                    int _cx = cx + dimwidth / 2;
                    linecnt = 11;
                    __setColor(app, 0xffffff);
                    if (check_dim_key_csr_x == j && check_dim_key_csr_y == i) {
                        icade_col_par_get(0);
                        __setColor(app, icade_fnt_col_get(0));
                    }
                    // The value that is not currently saved is drawn grey (0x808080), so only the
                    // active one of OFF and ON stays bright.
                    if (j == 0) {
                        if (opt_num != 0) {
                            __setColor(app, 0x808080);
                        }
                        drawString_sub(app, "OFF", _cx, y, 1);
                    }
                    else {
                        if (opt_num == 0) {
                            __setColor(app, 0x808080);
                        }
                        drawString_sub(app, "ON", _cx, y, 1);
                    }
                    break;
                case 1:
                    cx = x + 300;
                    dimx = cx;
                    dimy = y - KEY_DIR_2;
                    dimwidth = 228;
                    dimheight = 60;
                    _cx = cx + dimwidth / 2;
                    linecnt = KEY_DIR_SC_UP;
                    __setColor(app, 0xffffff);
                    if (check_dim_key_csr_x == j && check_dim_key_csr_y == i) {
                        __setColor(app, icade_fnt_col_get(0));
                    }
                    // Only saved values 4 to 11 have a label. Value v shows entry v - 4 of the
                    // button-name table, and any other value leaves the box blank.
                    if (opt_num >= 4 && opt_num <= 11) {
                        if (japan) drawString_sub(app, icade_opt_btn_str[opt_num - 4], _cx, y, 1);
                        else       drawString_sub(app, eng_icade_opt_btn_str[opt_num - 4], _cx, y, 1);
                    }
                    break;
                }
                sys_key_req_num_tag(pocnt, linecnt);
                sys_key_req(14+pocnt, dimx, dimy, dimwidth, dimheight, 1, 1);
                pocnt++;
            }
            y += dy;
        }

        menu_ckpt_item_draw(app, 0, 8, 4, 2, 0, 8, 100);

        if ((app.joyTrg & _KEY_DIR_SOFT1) != 0) {
            snd_req_sub(app, KEY_DIR_10, 1);
            app.selOption       = 0;
            app.selOpt = 0;
            app.gamPha          = 3;

            // iCade stays active after leaving only if sys_save[101], the first setting in the
            // base-101 block, is nonzero.
            if (app.sys_save[101] != 0) {
                icade_active = true;
            }
            else {
                icade_active = false;
            }
        }
    }

    //------------------------------------------
    // 項目名、数値ドット描画位置の設定
    // bseidx: assets/scene_main.scrのarrayは
    // src/com_srcのenumとはずれているため
    //----------------------------------------
    private void selOpt_selOptNum_set( GameLib app, int selOption, int bseidx, sbyte[] idx_cnt_tbl, sbyte[] syssave_idx_tbl)
    {
        int selOptIdx = 0;
        int pocnt = 0, pocnt_buf = 0;

        //--------------------------------------
        // 何番目の項目を選択しているか
        while (true) {
            pocnt_buf = idx_cnt_tbl[selOptIdx];
            if (selOption < pocnt + pocnt_buf) break;

            pocnt += pocnt_buf;
            selOptIdx++;
        }

        int opt = syssave_idx_tbl[selOptIdx];

        app.selOptIdx = selOptIdx;
        app.selOpt    = opt - bseidx;
        app.selOptNum = selOption - pocnt;
    }

    /// <summary>
    /// ゲーム時間を時分秒系長形式の日時で取得
    /// 2019/01/01 00:00:00 形式で取得
    /// </summary>
    /// <returns></returns>
    private System.DateTime getGameDateTime() {
        GameLib app = gameLibWork;
        long _lsec = now_get_game_time(app) / 1000;
        int hour   = (int)(_lsec / 3600);
        long _lmin = _lsec % 3600;
        int min = (int)(_lmin / 60);
        int sec = (int)(_lmin % 60);
        System.DateTime basedt = new System.DateTime(2019, 1, 1, 0, 0, 0);
        TimeSpan ts  = new TimeSpan(hour, min, sec);
        return basedt + ts;
    }

    /// <summary>
    /// ゲーム時間(PC時刻ベース)を時分秒系長形式の日時で取得
    /// 2019/01/01 00:00:00 形式で取得
    /// </summary>
    /// <returns></returns>
    private System.DateTime getSysGameDateTime() {
        GameLib app = gameLibWork;
        long _lsec = now_get_sys_game_time(app) / 1000;
        int hour   = (int)(_lsec / 3600);
        long _lmin = _lsec % 3600;
        int min = (int)(_lmin / 60);
        int sec = (int)(_lmin % 60);
        System.DateTime basedt = new System.DateTime(2019, 1, 1, 0, 0, 0);
        TimeSpan ts  = new TimeSpan(hour, min, sec);
        return basedt + ts;
    }

    /// <summary>
    /// 栽培時間/収穫配列から収穫時間値を
    /// 時間/分/秒系の整数で取得
    /// </summary>
    /// <param name="idx"></param>
    /// <returns></returns>
    private int getUekiSyuukakuTime(int idx, int mode) {
        int sec = ueki_syuukaku_time[idx];
        switch( mode ) {
        case 0: sec /=  60; break;
        case 2: sec *=  60; break;
        }
        return sec;
    }

    /// <summary>
    /// 種を植えた時間をセット
    /// </summary>
    /// <param name="app"></param>
    /// <param name="ueki_idx"></param>
    private void set_ueki_time( GameLib app, int ueki_idx ) {
        System.DateTime gamedt = getGameDateTime();
        app.scr_hensu[3714 + ueki_idx] = (short)gamedt.Year;
        app.scr_hensu[3720 + ueki_idx] = (short)gamedt.Month;
        app.scr_hensu[3726 + ueki_idx] = (short)gamedt.Day;
        app.scr_hensu[3732 + ueki_idx] = (short)gamedt.Hour;
        app.scr_hensu[3738 + ueki_idx] = (short)gamedt.Minute;
        app.scr_hensu[3744 + ueki_idx] = (short)gamedt.Second;
    }
        
    /// <summary>
    /// 成長剤一つ使う (1日早くする)
    /// </summary>
    /// <param name="app"></param>
    /// <param name="ueki_idx"></param>
    private void use_seichouzai( GameLib app, int ueki_idx ) {
        System.DateTime oldest = new System.DateTime( app.scr_hensu[3714 + ueki_idx], app.scr_hensu[3720 + ueki_idx], app.scr_hensu[3726 + ueki_idx],
            app.scr_hensu[3732 + ueki_idx], app.scr_hensu[3738 + ueki_idx], app.scr_hensu[3744 + ueki_idx] );
        oldest = oldest.AddDays(-1);
        app.scr_hensu[3714 + ueki_idx] = (short)oldest.Year;
        app.scr_hensu[3720 + ueki_idx] = (short)oldest.Month;
        app.scr_hensu[3726 + ueki_idx] = (short)oldest.Day;
        app.scr_hensu[3732 + ueki_idx] = (short)oldest.Hour;
        app.scr_hensu[3738 + ueki_idx] = (short)oldest.Minute;
        app.scr_hensu[3744 + ueki_idx] = (short)oldest.Second;
    }

    /// <summary>
    /// 植えた時間をチェックし、現在より未来になっていればセットし直す
    /// </summary>
    /// <param name="app"></param>
    public void ueki_time_reset_chk( GameLib app ) {
        int i;
        System.DateTime gamedt = getGameDateTime();
        System.DateTime settledt;
        TimeSpan ts;
        // Only slots where scr_hensu[3759 + i] is 1 and scr_hensu[3696 + i] is at least 1 are
        // checked. A planting time later than the current game time is reset to now, so the
        // elapsed time is never negative.
        for (i = 0; i < 6; ++i) {
            if (app.scr_hensu[3759 + i] == 1) {
                if (app.scr_hensu[3696 + i] >= 1) {
                    // 植えた時間が現在より未来になっていないか
                    settledt = new System.DateTime(app.scr_hensu[3714 + i], app.scr_hensu[3720 + i], app.scr_hensu[3726 + i],
                        app.scr_hensu[3732 + i], app.scr_hensu[3738 + i], app.scr_hensu[3744 + i] );
                    ts = gamedt - settledt;
                    if (ts.TotalSeconds < 0) {
                        set_ueki_time(app, i);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 長形式日時をゲーム日付に達するまで何hour, 何min or 何sec
    /// </summary>
    /// <returns></returns>
    private int ueki_time_get( GameLib app, int ueki_idx, int mode ) {
        int retval = 0;
        TimeSpan ts;
        System.DateTime settledt = new System.DateTime( app.scr_hensu[3714 + ueki_idx], app.scr_hensu[3720 + ueki_idx], app.scr_hensu[3726 + ueki_idx],
            app.scr_hensu[3732 + ueki_idx], app.scr_hensu[3738 + ueki_idx], app.scr_hensu[3744 + ueki_idx] );
        ts = getGameDateTime() - settledt;
        if (ts.TotalDays >= 1) {
            // 栽培完了
            retval = 0;
        } else if (mode == 0) {     // Hour
            retval = (int)((app.scr_hensu[3767 + ueki_idx] / 60.0) - ts.TotalHours);
            if (retval < 0) retval = 0;
        } else if (mode == 1) {     // Min
            retval = (int)(app.scr_hensu[3767 + ueki_idx] - ts.TotalMinutes) % 60;
            if (retval < 0) retval = 0;
        } else if (mode == 2) {     // Sec
            retval = (int)((app.scr_hensu[3767 + ueki_idx] * 60.0) - ts.TotalSeconds) % 60;
            if (retval < 0) retval = 0;
        }
        return retval;
    }

    /// <summary>
    /// 収穫時間を保存
    /// </summary>
    /// <param name="app"></param>
    private void syuukaku_time_keep(GameLib app) {
        System.DateTime gamedt = getGameDateTime();

        bdat_set(app, app.sys_save, 90, (short)(gamedt.Year  & 0xffff),   2);
        bdat_set(app, app.sys_save, 92, (short)(gamedt.Month & 0xffff),   2);
        bdat_set(app, app.sys_save, 94, (short)(gamedt.Day   & 0xffff),   2);
        bdat_set(app, app.sys_save, 96, (short)(gamedt.Hour  & 0xffff),   2);
        bdat_set(app, app.sys_save, 98, (short)(gamedt.Minute & 0xffff),  2);
        data_idx_save(app, app.sys_save, 0, 0, 452); //データ
    }

    /// <summary>
    /// 保存した収穫時間より30分を超えて戻っていれば
    /// 収穫時間を保存し直す
    /// </summary>
    /// <param name="app"></param>
    private void syuukaku_time_err_chk(GameLib app) {
        if (bdat_get(app, app.sys_save, 90, 2) != 0) {
            System.DateTime _lastdt = new System.DateTime(
                bdat_get(app, app.sys_save, 90, 2), bdat_get(app, app.sys_save, 92, 2), bdat_get(app, app.sys_save, 94, 2),
                bdat_get(app, app.sys_save, 96, 2), bdat_get(app, app.sys_save, 98, 2), 0 );
            TimeSpan ts = getGameDateTime() - _lastdt;
            if (ts.TotalMinutes < -30) {
                syuukaku_time_keep(app);
            }
        }
    }

    /// <summary>
    /// log2
    /// </summary>
    /// <param name="dat"></param>
    /// <returns></returns>
    private int math_log(int dat) {
        int retval = 0;
        while( dat > 1 ) {
            dat = dat / 2;
            retval+=1;
        }
        return retval;
    }

    /// <summary>
    /// Adds one stamp to the counter in sys_save[193], capped at 99, and mirrors the count into
    /// item 387.
    /// </summary>
    private void daily_stamp_add( GameLib app ) {
        app.sys_save[193]++;
        if (app.sys_save[193] >= 99) app.sys_save[193] = 99;
        item_dat_set2(app, 387, app.sys_save[193]);
    }

    private void push_btn_mode_init( GameLib app ) {
        int i;
        for (i = 0; i < 5; ++i) {
            app.push_button_mode[i] = false;
        }
    }

    /// <summary>
    /// Returns 60 (48 + 12) when iphoneX is 1, otherwise 0. iPhoneX1Get is identical.
    /// </summary>
    private int iPhoneX0Get()
    {
        int _ret = 0;
        if( iphoneX == 1 )
        {
            _ret = ( 48 + 12 );
        }
        return _ret;
    }

    private int iPhoneX1Get()
    {
        int _ret = 0;
        if( iphoneX == 1 )
        {
            _ret = ( 48 + 12 );
        }
        return _ret;
    }

    /// <summary>
    /// Returns KEY_SENSOR_INIT when iphoneX is 1, otherwise 0. iPhoneXCenter1Get does the same with
    /// KEY_DIR_11.
    /// </summary>
    private int iPhoneXCenter0Get()
    {
        int _ret = 0;
        if( iphoneX == 1 )
        {
            _ret = KEY_SENSOR_INIT;
        }
        return _ret;
    }

    private int iPhoneXCenter1Get()
    {
        int _ret = 0;
        if( iphoneX == 1 )
        {
            _ret = KEY_DIR_11;
        }
        return _ret;
    }

    /// <summary>
    /// Clears all download counters and progress values before a download sequence. file_down_set
    /// then prepares each single file.
    /// </summary>
    private void file_down_init( GameLib app )
    {
        data_download_idx = 0;
        data_download_max = 0;
        data_download_retry_cnt = 0;

        data_download_progress  = 0;
        data_download_progress_add = 0;
        data_download_progress_time_out = 0;
        data_download_progress_keep = 0;
        data_download_hash_chk_flg = 0;

        final_gage_len = 0;
    }

    private void file_down_set( GameLib app, string file_name )
    {
        // Sets up a one-file download and sets coroutine_make_flg to 5. It clears the end flag and
        // progress, and drops download_text so that no earlier result is read as this file's.
        data_download_max = 1;
        coroutine_make_flg = 5;
        data_download_end_flg = 0;
        data_download_progress_add = 0;
        data_download_progress_time_out = 0;
        data_download_progress_keep = 0;
        app.download_file_name = file_name;
        app.download_text = null;
    }

    /// <summary>
    /// Marks every face slot free. The other bust-up helpers treat -1 in def_face_name as an empty
    /// slot.
    /// </summary>
    private void init_name_bust_up()
    {
        for( int i = 0 ; i < KEY_DIR_ANA_ALL ; i++ )
        {
            def_face_name[i] = -1;
        }
    }

    /// <summary>
    /// Looks up the slot registered for name_no, copies its face settings to the slot's screen
    /// position and shows the character there with bup_set. If no slot matches, nothing happens.
    /// </summary>
    private void set_name_bust_up( GameLib app, int name_no )
    {
        int i;
        int wk = -1;

        for( i = 0 ; i < KEY_DIR_ANA_ALL && wk == -1 ; i++ )
        {
            if( def_face_name[i] == name_no ) wk = i;
        }

        if( wk != -1 )
        {
            int po = def_face_posi[wk];
            app.tere_type[po] = (sbyte)def_face_tere[wk];
            app.face_sub_type[po] = (sbyte)def_face_sub_type[wk];
            app.mouth_sub_type[po] = (sbyte)def_face_mouth_sub_type[wk];
            app.face_type[po] = (sbyte)def_face_type[wk];
            app.mouth_type[po] = (sbyte)def_face_mouth[wk];
            bup_set( app, def_face_chr[wk], po );
        }
    }

    /// <summary>
    /// Registers face settings for name_no. The scan stops at the first slot that is either free or
    /// already holds name_no, so a free slot before a match is the one taken. A slot already
    /// holding a different character is left alone. Negative parameters are clamped to 0, and
    /// name_no -1 is ignored.
    /// </summary>
    private void req_name_bust_up( GameLib app, int name_no , int chr_no, int posi, int face_type , int mouth_type, int tere_type, int face_sub_type, int mouth_sub_type )
    {
        int i;
        int wk = -1;

        for( i = 0 ; i < KEY_DIR_ANA_ALL && wk == -1 ; i++ )
        {
            if( def_face_name[i] == -1 ) wk = i;
            if( def_face_name[i] == name_no ) wk = i;
        }

        if( name_no !=  -1 && wk != -1 )
        {
            if( def_face_name[wk] != -1 && def_face_chr[wk] != chr_no ) return;

            if( posi < 0 ) posi = 0;
            if( face_type < 0 ) face_type = 0;
            if( mouth_type < 0 ) mouth_type = 0;
            if( tere_type < 0 ) tere_type = 0;
            if( face_sub_type < 0 ) face_sub_type = 0;
            if( mouth_sub_type < 0 ) mouth_sub_type = 0;

            def_face_name[wk] = name_no;
            def_face_chr[wk] = chr_no;
            def_face_posi[wk] = posi;
            def_face_type[wk] = face_type;
            def_face_mouth[wk] = mouth_type;
            def_face_tere[wk] = tere_type;
            def_face_sub_type[wk] = face_sub_type;
            def_face_mouth_sub_type[wk] = mouth_sub_type;
        }
    }

    /// <summary>
    /// Counts party entries scr_hensu[430] to [435] that are zero or more. A negative entry counts
    /// as an empty place.
    /// </summary>
    public int get_party_cnt( GameLib app )
    {
        int i,wk;

        int pt_max = 6;

        wk = 0;
        for( i = 0 ; i < pt_max ; i++ )
        {
            if( app.scr_hensu[430 + i] >= 0 ) wk++;
        }

        return wk;
    }
    
    /// <summary>
    /// Writes the party order into scr_hensu[5822..5827] with the leader first. A nonzero top_chr
    /// is searched in scr_hensu[5828..5833] and replaced by its index. Setting i to 9999 ends the
    /// loop, and a failed search leaves i at 6 and gives 99. The others get 0 to 5 in order,
    /// skipping the leader: for example, leader 2 gives 2,0,1,3,4,5. A leader of 99 fills every
    /// place with 99.
    /// </summary>
    public void set_party_work(GameLib app, int top_chr) {
        int i,wk;
        int pt_max = 6;

        if( top_chr == 0 ) {
            top_chr = app.scr_hensu[430] ;
        }
        else {
            for( i = 0 ; i < pt_max ; i++ )
            {
                if( top_chr == app.scr_hensu[5828+i] ) {
                    top_chr = i;
                    i = 9999;
                }
            }
            if( i == pt_max ) {
                top_chr = 99;
            }
        }

        app.scr_hensu[5822] = (short)top_chr;

        // top以外を再設定
        wk = 0;
        if( top_chr == 99 ) wk = 99;
        for( i = 1 ; i < pt_max ; i++ )
        {
            if( wk != 99 && wk == top_chr ) wk++;
            app.scr_hensu[5822 + i] = (short)wk;
            if( wk != 99 ) wk++;
        }
    }

    //-------------------------------------
    // 2点間の向きを取得
    //-------------------------------------
    private int pos_vec_get(
	        int x1, int y1,
			int x2, int y2,
			int dir2 = 1 ) {
		int a, b, c, d ;
		
        a = (int)(x2 - x1);
        if( a >= 0 ) b = a;
        else         b = -a;
        c = (int)(y2 - y1);
        if( c >= 0 ) d = c;
        else         d =-c;
        
        // 斜めの場合
        if( b == d ) return dir2;
        
       	if( b < d ) {
       		if( c < 0 ) return 1;// 上
   			return 3;// 下
       	}	else {
       		if( a < 0 ) return 2;// 左
      		return 0;// 右
      	}
	}

	
    /// <summary>
    /// True when the horizontal screen offset screen_ofx is above 88.
    /// </summary>
    bool ScreenWidth1136OverChk()
    {
        bool ret = false;

        if( screen_ofx > 88 )
        {
            ret = true;
        }

        return ret;
    }

	bool isCracked() {
      return false;
	}

	/// <summary>
	/// Draws one 60-dot map tile. The tile number picks the source cell in a sheet map_haba tiles
	/// wide: for example, width 10 and idx 23 give source (180,120). The visible area is widened by
	/// half a screen on each side while zoomed, so tiles near the edge are not dropped.
	/// </summary>
	private void drawImageMap(gameSystem.GameLib app, int idx, int x, int y, int ofsx, int ofsy, int szx, int szy) {
		// map専用 (位置を左上から起算する)
		int x0, y0 ;
		int l, t, b ;
		// 60dotを最小単位として配置
		int i, j;
		int w, z;

        l = -screen_ofx;
        t = -screen_ofy;
        b = app.scr_put_dot_size_y;
        if( layer_zoom[1] != 1 || zoom_normal_flg != 0 )
        {
            l = -screen_ofx - screen_width/2;
            t = -screen_ofy - screen_height/2;
            b = app.scr_put_dot_size_y + screen_height/2;
        }

        // 範囲外は表示せず
        if (idx < 0 || x + szx < l || y + szy < t || y >= b) return ;
        x0 = 0;
        y0 = 0;

        w = app.map_haba;
        z = idx;
        i = KEY_DIR_ANA_ALL;
        j = 1;
		x0 = x0 + (z % w) * 60;
		y0 = y0 + (z / w) * 60;
		
        // The image index is masked to its low 15 bits, and spr_req_font_set is passed the same
        // index with the 0x8000 bit added.
        if (shared_data.all_img[i] != -1)
        { //ダミーの時は表示しない
            shared_data.map_write_texture = shared_data.all_img[i] & 0x7fff;
            spr_req_font_set((int)shared_data.map_write_texture | 0x8000);
            drawAtPointMapBuff_Write(shared_data.map_write_texture, x, y,
                         x0 + ofsx, y0 + ofsy,
                         szx, szy, j);
        }
    }

    /// <summary>
    /// Same source lookup as drawImageMap, for the small map. The destination size is the tile size
    /// divided by mini_map_zoom, so 60 at zoom 4 draws as 15. Culling uses the unzoomed screen
    /// edges, and there is no check for a -1 image.
    /// </summary>
    private void drawImageMapSml(gameSystem.GameLib app, int idx, int x, int y, int ofsx, int ofsy, int szx, int szy) {
        // map専用 (位置を左上から起算する)
        int x0, y0;
        // 60dotを最小単位として配置
        int i, j;
        int w, z;

        // 範囲外は表示せず
        if (idx < 0 || x + szx < -screen_ofx || y + szy < -screen_ofy || y >= app.scr_put_dot_size_y) return;
        x0 = 0;
        y0 = 0;

        w = app.map_haba;
        z = idx;
        i = KEY_DIR_ANA_ALL;
        j = 1;
        x0 = x0 + (z % w) * 60;
        y0 = y0 + (z / w) * 60;

        shared_data.map_write_texture = shared_data.all_img[i] & 0x7fff;
        spr_req_font_set((int)shared_data.map_write_texture | 0x8000);

        drawAtPointMapBuff_WriteScale(shared_data.map_write_texture, x, y,
                x0 + ofsx, y0 + ofsy,
                szx, szy, szx / app.mini_map_zoom, szy / app.mini_map_zoom, j);
    }

    /// <summary>
    /// Same culling and tile lookup as drawImageMap, but it draws from the KEY_DIR_ANA_ALL2 sheet
    /// through SprReq at 100% scale.
    /// </summary>
    private void drawImageMapUP(gameSystem.GameLib app, int idx, int x, int y, int ofsx, int ofsy, int szx, int szy) {		// map専用 (位置を左上から起算する)
        int x0, y0 ;
        int l, t, b ;
        // 60dotを最小単位として配置
        int i;
        int w, z;

        l = -screen_ofx;
        t = -screen_ofy;
        b = app.scr_put_dot_size_y;
        if( layer_zoom[1] != 1 || zoom_normal_flg != 0 )
        {
            l = -screen_ofx - screen_width/2;
            t = -screen_ofy - screen_height/2;
            b = app.scr_put_dot_size_y + screen_height/2;
        }

        // 範囲外は表示せず
        if (idx < 0 || x + szx < l || y + szy < t || y >= b) return ;
        x0 = 0;
        y0 = 0;

        w = app.map_haba;
        z = idx;
        i = KEY_DIR_ANA_ALL2;
        x0 = x0 + (z % w) * 60;
        y0 = y0 + (z / w) * 60;

        SprReq(shared_data.all_img[i], x, y,
                     x0 + ofsx, y0 + ofsy,
                     szx, szy, 0/*sx*/, 0/*sy*/, 100, 100, 0, y, 0);
    }
	/// <summary>
	/// Draws a pattern using the image index stored for that pattern in all_idx.
	/// </summary>
	private void draw_ptn_zoom(gameSystem.GameLib app, int ptn, int x, int y, int zoom) {
		draw_ptn_sub( app, ptn, x, y, (int)app.all_idx [ptn], zoom ); 
	}


	/// <summary>
	/// all_ptn holds four values per pattern (x, y, w, h). These are divided by zoom / 100 using
	/// integer division, so zoom 200 halves them, and SprReq then draws at the given zoom. An image
	/// of -1 draws nothing.
	/// </summary>
	private void draw_ptn_sub(gameSystem.GameLib app, int ptn, int x, int y, int img, int zoom ) {
        if (shared_data.all_img[img] == -1) return;
        int src = ptn * 4;
		int _x, _y, _w, _h;
		
		int _zoom = zoom / 100;
        _x = app.all_ptn[src + 0] / _zoom; _y = app.all_ptn[src + 1] / _zoom; _w = app.all_ptn[src + 2] / _zoom; _h = app.all_ptn[src + 3] / _zoom;

        SprReq(shared_data.all_img[img], x, y, _x, _y, _w, _h, 0, 0, zoom, zoom, 0, -1, 0);
    }

    /// <summary>
    /// Width is byte 2 of the four-byte chr_ptn entry, read unsigned and doubled, so 30 gives 60.
    /// The height helper below uses byte 3 the same way.
    /// </summary>
    private int get_chr_ptn_width(gameSystem.GameLib app, int pat) {
        int src = pat * 4;
        return (chr_ptn[src + 2]&0xff)*2;
    }

    private int get_chr_ptn_height(gameSystem.GameLib app, int pat) {
        int src = pat * 4;
        return (chr_ptn[src + 3]&0xff)*2;
    }

    //-----------------------------
    // 開示フラグIDXを取得
    //-----------------------------
    private int gctrl_map_idx_get( GameLib app, int map_no, int pla_no )
    {
        int i, idx;
        idx = 0;
        for( i = 0 ; i < map_no && i < KEY_DIR_14 ; i++ )
        {
            idx = idx + map_pla_cnt_tbl[i];
        }
        idx = idx + pla_no;
        return idx;
    }

    //-----------------------------
    // ストップフレーム情報を取得
    //-----------------------------
    private void gctrl_map_stop_get( GameLib app, int map_no, int pla_no )
    {
        int rtn;
        int i,j;
        int p;

        rtn = map_data_read( app, 3, gctrl_map_idx_get( app, map_no, pla_no ), app.any_buff );

        app.map_stop_no = (sbyte)pla_no;
        app.scr_stop_cnt = 0;

        if( rtn > 0 )
        {
            app.scr_stop_cnt = app.any_buff[0];

            if( app.scr_stop_cnt <= KEY_DIR_ANA_ALL )
            {
                p = 1;
                for( i = 0 ; i < app.scr_stop_cnt ; i++ )
                {
                    for( j = 0 ; j < 4 ; j++ )
                    {
                        app.scr_stop[i][j] = (short)bdat_get(app, app.any_buff, p, 2);
                        app.scr_stop[i][j] = (short)(app.scr_stop[i][j] * 60);
                        p += 2;
                    }
                }
            }
        }

        app.scr_stop_idx = -1;
    }

    
    /// <summary>
    /// Picks the first stop area containing (x, y), with each minimum included and each maximum
    /// excluded, and uses it as the scroll limits. If none contains the point, the limits become
    /// the whole map, and scr_stop_idx is still 0.
    /// </summary>
    private void gctrl_map_stop_set( GameLib app, short x, short y )
    {
        app.scr_stop_idx = 0;
        int i;
        for( i = 0 ; i < app.scr_stop_cnt ; i++ )
        {
            if( x >= app.scr_stop[i][0] && x < app.scr_stop[i][2] && 
                y >= app.scr_stop[i][1] && y < app.scr_stop[i][3] )
            {
                app.scr_stop_idx = i;
                app.scr_min_x = app.scr_stop[i][0];
                app.scr_min_y = app.scr_stop[i][1];
                app.scr_max_x = app.scr_stop[i][2];
                app.scr_max_y = app.scr_stop[i][3];
                break;
            }
        }
        if( i >= app.scr_stop_cnt )
        {
            app.scr_min_x = app.scr_min_y = 0 ;
            app.scr_max_x = app.map_size_x * 60;
            app.scr_max_y = app.map_size_y * 60;
        }
    }



    //-----------------------------
    // ワープ情報を取得
    //-----------------------------
    private void gctrl_map_worp_get( GameLib app, int map_no, int pla_no )
    {
        int rtn;
        int i,j;
        int p;
        int q;

        rtn = map_data_read( app, 4, gctrl_map_idx_get( app, map_no, pla_no ), app.any_buff );

        app.map_worp_make_flg = 0;
        app.map_worp_cnt = 0;

        if( rtn > 0 )
        {
            app.map_worp_cnt = app.any_buff[0];

            if( app.map_worp_cnt > 102 ) return;

            p = 1;
            for( i = 0 ; i < app.map_worp_cnt ; i++ )
            {
                for( j = 0 ; j < 11 ; j++ )
                {
                    q = worp_data_get_tbl[j];
                    if( q >= 0 )
                    {
                        app.map_worp[i][q] = app.any_buff[p];
                        q++;
                    }
                    p++;
                }
            }
        }
    }
}
