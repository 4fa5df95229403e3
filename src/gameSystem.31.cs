/*
 * Draws the map and characters for one full-width view or two half-width views, plus a mini map,
 * and keeps the character and scroll state that this drawing needs. scr_hensu[451] holds the last
 * screen index and scr_hensu[452 + i] holds the character that screen i follows. gctrl_v2_scr_push
 * and gctrl_v2_scr_pop copy one slot of the v2_ arrays into the shared scroll fields on app and
 * back again. The mini map reuses the same scroll code: it saves every scroll field, points them
 * at a smaller window, draws, and then restores them. The rest places characters, resets per-map
 * state, and clips character sprites into the sprite request list that SprReqSort and SprReqTrans
 * flush.
 */
using System;
using UnityEngine;


public partial class gameSystem
{ 
    /// <summary>
    /// Draws the map around the followed character into a box of szx by szy cells at screen point
    /// (x, y). It returns at once when there is more than one screen. Every scroll field it changes
    /// is saved first and restored at the end, so the caller's view is unchanged afterwards.
    /// </summary>
    void mini_map_write(GameLib app, int x, int y, int szx, int szy)
    {
        if(app.scr_hensu[451] != 0) return;

        int i;
        int save_scr_put_size_x = app.scr_put_size_x;
        int save_scr_put_size_y = app.scr_put_size_y;
        // Only the two offset slots are saved, which matches the two screens that scr_hensu[452]
        // and scr_hensu[453] can describe.
        int[] save_scr_ofs_x = new int[2];
        int[] save_scr_ofs_y = new int[2];
        for(i = 0;i < 2;i++)
        {
            save_scr_ofs_x[i] = app.v2_scr_ofs_x[i];
            save_scr_ofs_y[i] = app.v2_scr_ofs_y[i];
        }
        int save_next_sroll_init = app.next_sroll_init;
        int save_view_x = app.view_x;
        int save_view_y = app.view_y;
        int save_scr_now_x = app.scr_now_x;
        int save_scr_now_y = app.scr_now_y;
        int save_scr_put_dot_size_x = app.scr_put_dot_size_x;
        int save_scr_put_dot_size_y = app.scr_put_dot_size_y;
        int save_scr_max_x = app.scr_max_x;
        int save_scr_max_y = app.scr_max_y;
        int save_min_x = app.scr_min_x;
        int save_scr_min_y = app.scr_min_y;
        int save_add_scr_x = app.add_scr_x;
        int save_add_scr_y = app.add_scr_y;
        int save_add_scr_x_work = app.add_scr_x_work;
        int save_add_scr_y_work = app.add_scr_y_work;
        int save_scr_x = app.scr_x;
        int save_scr_y = app.scr_y;
        
        app.scr_put_size_x = szx;
        app.scr_put_size_y = szy;
        // Cells are 60 pixels, so szx of 8 gives a window 480 pixels wide.
        app.scr_put_dot_size_x = szx * 60;
        app.scr_put_dot_size_y = szy * 60;
        app.add_scr_x = app.add_scr_y = 0;
        app.add_scr_x_work = app.add_scr_y_work = 0;
        // Centres the window on the character: at x 1000 with a 480 pixel window, scr_now_x
        // becomes 1000 - 240 = 760.
        app.scr_now_x = app.gchr_x[app.v2_scr_chr] - app.scr_put_dot_size_x / 2;
        app.scr_now_y = app.gchr_y[app.v2_scr_chr] - app.scr_put_dot_size_y / 2;
        app.scr_x = app.scr_now_x;
        app.scr_y = app.scr_now_y;

        gctrl_scroll_base_pos_get(app, app.gchr_x[app.v2_scr_chr], app.gchr_y[app.v2_scr_chr]);
        // Setting this before gctrl_scroll_map, which gets the final argument 1 here instead of
        // the 0 the main view passes, makes the scroll jump to the new window instead of easing
        // from the saved view.
        app.next_sroll_init = 1;
        gctrl_scroll_map(app, app.gchr_x[app.v2_scr_chr],app.gchr_y[app.v2_scr_chr],0,0,
            app.scr_put_size_x * 60,app.scr_put_size_y * 60,1);

        app.scr_x = app.scr_now_x;
        app.scr_y = app.scr_now_y;
        // The map writer adds this 2D offset to every tile. The offset is cleared right after the
        // write so that later drawing is not shifted.
        shared_data.sys_2d_ofs_x = x - 1;
        shared_data.sys_2d_ofs_y = y - 1;
        gctrl_scr_map_write(app, 0, 0, 999);
        shared_data.sys_2d_ofs_x = 0;
        shared_data.sys_2d_ofs_y = 0;
        // The queued map tiles are flushed here so that the marker fill rectangles drawn next land
        // on top of them.
        SprReqSort(0, shared_data.spr_req_cnt);
        SprReqTrans(0, shared_data.spr_req_cnt, 1);
        {
            
            int aa, ab;
            int sav_tex;
            sav_tex = shared_data.fill_tex_no;
            
            // Moves the character's offset inside the window into mini map scale by dividing by
            // mini_map_zoom, after adding KEY_DIR_18 - 2. The result is then shifted by the box
            // origin.
            aa = x + (app.gchr_x[app.v2_scr_chr] - app.scr_x + (KEY_DIR_18 - 2)) / app.mini_map_zoom;
            ab = y + (app.gchr_y[app.v2_scr_chr] - app.scr_y + (KEY_DIR_18 - 2)) / app.mini_map_zoom;
            
            
            // Shift binds tighter than &, so this tests bit 2 of sysTim. The marker colour
            // therefore switches every 4 ticks, which makes it blink.
            if ((app.sysTim >> 2 & 1) != 0)
            {
                shared_data.fill_tex_no = -1;
                __setColor(app,0xFF19E7);
            }
            else
            {
                __setColor(app,0);
                shared_data.fill_tex_no = -1;
            }

            // The marker is one cell scaled down and centred on (aa, ab). With mini_map_zoom 4 it
            // is 15 pixels wide and starts 7 pixels left and up of the point, because integer
            // division gives 15 / 2 = 7.
            _fillRect(aa - ((60) / app.mini_map_zoom / 2), ab - ((60) / app.mini_map_zoom / 2),
                (60 / app.mini_map_zoom), (60 / app.mini_map_zoom));
            __setColor(app,0);
            
            // fill_tex_no is forced to -1 in both branches while the marker fill is drawn. It is
            // put back here so later fills use the texture the caller set.
            shared_data.fill_tex_no = sav_tex;
            // A second mark is drawn only on the map whose number is in scr_hensu[3868]. Its cell
            // comes from scr_hensu[3869] and scr_hensu[3870].
            if (app.mapNum == app.scr_hensu[3868])
            {
                int re_x = app.scr_hensu[3869] * 60;
                int re_y = app.scr_hensu[3870] * 60;
                int gx = re_x - app.scr_x;
                int gy = re_y - app.scr_y;

                // The test lets the mark through when any part of its scaled size overlaps the
                // window. The left and top edges allow for that size; the right and bottom edges
                // are compared against the window origin only.
                if (gx + ((60) / app.mini_map_zoom) > 0 && gx < app.scr_put_dot_size_x &&
                    gy + ((60) / app.mini_map_zoom) > 0 && gy < app.scr_put_dot_size_y)
                {
                    aa = x + gx / app.mini_map_zoom;
                    ab = y + gy / app.mini_map_zoom;
                    mini_map_obj_pos_draw(app, aa, ab, ((60) / app.mini_map_zoom));
                }
            }
            // The restore runs after all drawing that depends on the mini map window. Running it
            // earlier would place the marker and the mark using the main view's scroll.
            app.next_sroll_init = save_next_sroll_init;
            app.view_x = save_view_x;
            app.view_y = save_view_y;
            app.scr_now_x = save_scr_now_x;
            app.scr_now_y = save_scr_now_y;
            app.scr_put_dot_size_x = save_scr_put_dot_size_x;
            app.scr_put_dot_size_y = save_scr_put_dot_size_y;
            app.scr_max_x = save_scr_max_x;
            app.scr_max_y = save_scr_max_y;
            app.scr_min_x = save_min_x;
            app.scr_min_y = save_scr_min_y;
            app.add_scr_x = save_add_scr_x;
            app.add_scr_y = save_add_scr_y;
            app.add_scr_x_work = save_add_scr_x_work;
            app.add_scr_y_work = save_add_scr_y_work;
            app.scr_x = save_scr_x;
            app.scr_y = save_scr_y;
            for(i = 0;i < 2;i++)
            {
                app.v2_scr_ofs_x[i] = save_scr_ofs_x[i];
                app.v2_scr_ofs_y[i] = save_scr_ofs_y[i];
            }
            app.scr_put_size_x = save_scr_put_size_x;
            app.scr_put_size_y = save_scr_put_size_y;
        }
    }

    /// <summary>
    /// Draws every screen in turn. Each screen is wrapped in a push and pop of its scroll slot, and
    /// its map layers and character passes are interleaved with sprite flushes. After that come the
    /// mini map, the divider between screens and the overlays on the top layer.
    /// </summary>
    void gctrl_v2_ctrl_draw(GameLib app)
    {
        int i;
        top_draw_chr_init(app);
        // The loop runs once when scr_hensu[451] is 0 and twice when it is 1. v2_scr_idx and
        // v2_scr_chr tell the drawing code called below which screen is current.
        for(i = 0;i <= app.scr_hensu[451];i ++)
        {
            app.v2_scr_idx = i;
            app.v2_scr_chr = app.scr_hensu[452 + i];
            
            v2_scr_push(app, i);

            // Clipping is turned off while a zoom is active and turned back on after the screen is
            // drawn, under the same condition.
            if(layer_zoom[1] != 1.0f || zoom_normal_flg != 0)
            {
                clip_enable_flg = false;
            }
            if(app.scr_hensu[451] == 0)
            {
                gctrl_scroll_map(app, app.gchr_x[app.v2_scr_chr], app.gchr_y[app.v2_scr_chr], 0, 0, screen_width, screen_height, 0);
            }
            else
            {
                // With two screens, each scroll covers half the screen width, starting at half the
                // width.
                gctrl_scroll_map(app, app.gchr_x[app.v2_scr_chr], app.gchr_y[app.v2_scr_chr], screen_width / 2, 0, screen_width / 2, screen_height, 0);
            }
            mini_map_posi_w = mini_map_posi;
            if (app.scr_flg[59] == 0)
            {
                // The layers are drawn in a fixed order: layer 0, then characters from
                // char_disp_sub2, then layer 2, then a flush and ImageEffect.Draw, then characters
                // from char_disp, then layers 1 and 3, then char_disp_sub. Changing this order
                // changes what overlaps what.
                gctrl_scr_map_write(app, app.v2_scr_ofs_x[i], app.v2_scr_ofs_y[i], 0);
                char_disp_sub2(app);
                gctrl_scr_map_write(app, app.v2_scr_ofs_x[i], app.v2_scr_ofs_y[i], 2);
                
                SprReqSort(0, shared_data.spr_req_cnt);
                SprReqTrans(0, shared_data.spr_req_cnt, 1);
                
                ImageEffect.Draw();
                
                char_disp(app);
                gctrl_scr_map_write(app, app.v2_scr_ofs_x[i], app.v2_scr_ofs_y[i], 1);
                gctrl_scr_map_write(app, app.v2_scr_ofs_x[i], app.v2_scr_ofs_y[i], 3);
                char_disp_sub(app);


                // The next-position mark needs both coordinates non-negative and ply_next_talk_id
                // other than 9999. It is placed in world coordinates minus the scroll, plus the
                // map write offsets.
                if (app.ply_next_pos_disp_x >= 0 && app.ply_next_pos_disp_y >= 0 && app.ply_next_talk_id != 9999)
                {
                    int draw_x3 = app.ply_next_pos_disp_x - app.scr_x + app.map_write_ofx + app.map_stop_err_ofx - screen_ofx;
                    int draw_y3 = app.ply_next_pos_disp_y - app.scr_y + app.map_write_ofy - screen_ofy;
                    // Its alpha steps through 10 entries of mark_alpha_tbl, holding each one for 4
                    // ticks, so one cycle takes 40 ticks. Its offset depends on
                    // sys_save[KEY_DIR_16].
                    if (app.sys_save[KEY_DIR_16] == 0) draw_ptn_sub2(app, 146, draw_x3 + 3, draw_y3 + 10, 100, 100, 0, 100 - mark_alpha_tbl[app.sysTim / 4 % 10], 100, 0, 0, 0, 0, 0, 0);
                    else draw_ptn_sub2(app, 146, draw_x3 + 4, draw_y3 + KEY_DIR_18, 100, 100, 0, 100 - mark_alpha_tbl[app.sysTim / 4 % 10], 100, 0, 0, 0, 0, 0, 0);
                }
                
                if (shared_data.sys_flag_3gs != 0)
                {
                    // sys_flag_3gs is zeroed only for the length of this flush and then restored.
                    int save_fill_tex = shared_data.sys_flag_3gs;
                    shared_data.sys_flag_3gs = 0;
                    SprReqSort(0, shared_data.spr_req_cnt);
	                SprReqTrans(0, shared_data.spr_req_cnt, 1);
                    shared_data.sys_flag_3gs = save_fill_tex;
                }

                fukidasi_draw(app);
                map_top_obj_chk(app);
                map_top_obj_draw(app);
                top_draw_chr_disp(app);
		
		        SprReqSort(0, shared_data.spr_req_cnt);
                SprReqTrans(0, shared_data.spr_req_cnt, 1);

                // mini_map_posi was copied into mini_map_posi_w before the layers were drawn. It
                // is reset here so each screen starts with a fresh value.
                mini_map_posi = -1;
            }
            else
            {
                __setColor(app,0);
                // When scr_flg[59] is set, a single black pixel is filled instead of the map and
                // characters.
                _fillRect(0,0,1,1);
            }
            if (layer_zoom[1] != 1.0f || zoom_normal_flg != 0)
            {
                clip_enable_flg = true;
            }
            v2_scr_pop(app, i);
        }
        
        if (app.gamPha != KEY_DIR_27)
        {
            // && binds before ||. The mini map therefore passes this test whenever gamPha is not
            // KEY_DIR_SC_DN, and in that phase only when no menu is open and scr_flg[KEY_DIR_MAX]
            // is clear.
            if (app.mnuFlg == 0 && app.scr_flg[KEY_DIR_MAX] == 0 || app.gamPha != KEY_DIR_SC_DN)
            {
                if (app.scr_hensu[462] == 0)
                {
                    // The mini map also appears while scripts are locked or a message is waiting,
                    // as long as scr_hensu[254] holds one of the four listed values.
                    if (!Scr_lock_chk(app) && app.scr_msg_wait == 0 || (app.scr_hensu[254] == KEY_DIR_25 || app.scr_hensu[254] == KEY_DIR_26 || app.scr_hensu[254] == KEY_DIR_12 || app.scr_hensu[254] == 27))
                    {
                        if (app.scr_hensu[451] > 0)
                        {
                            // With two screens, the mini map is drawn only inside the slot of the
                            // screen that follows plyIdx. That slot is pushed first so the mini
                            // map reads that screen's scroll.
                            for (i = app.scr_hensu[451]; i >= 0; i--)//スレーブ（レム）が先に描

                            {
                                app.v2_scr_idx = i;
                                app.v2_scr_chr = app.scr_hensu[452 + i];

                                v2_scr_push(app, i);
                                
                                if (app.v2_scr_chr == app.plyIdx)
                                {
                                    mini_map_draw(app);
                                }

                                v2_scr_pop(app, i);

                            }
                        }
                        else
                        {
                            mini_map_draw(app);
                        }
                    }
                }
            }
        }

        // The divider is a white band 2 pixels wide, centred on the left edge of the second screen
        // and as tall as that screen.
        if (app.scr_hensu[451] != 0)
        {
            __setColor(app,0xFFFFFF);
            _fillRect(app.v2_scr_ofs_x[1] - 1, app.v2_scr_ofs_y[1],
                2, app.v2_scr_put_dot_size_y[1]);
        }
        
        req_flush(1);
        g2d_req_init(layer_zoom[cam_layer]);

        map_top_obj_draw2(app);

        top_half_draw(app);
    }

    /// <summary>
    /// Loads slot idx into the shared scroll fields before a screen is drawn. The shared scroll
    /// position comes from v2_old_scr_x and v2_old_scr_y, and the scroll target comes from v2_scr_x
    /// and v2_scr_y.
    /// </summary>
    void gctrl_v2_scr_push(GameLib app, int idx)
    {
        app.add_scr_x = app.v2_add_scr_x[idx];
        app.add_scr_y = app.v2_add_scr_y[idx];
        app.scr_x = app.scr_y = -1;
        app.scr_now_x = app.v2_scr_x[idx];
        app.scr_now_y = app.v2_scr_y[idx];
        app.scr_x = app.v2_old_scr_x[idx];
        app.scr_y = app.v2_old_scr_y[idx];
        app.scr_min_x = app.v2_scr_min_x[idx];
        app.scr_min_y = app.v2_scr_min_y[idx];
        app.scr_max_x = app.v2_scr_max_x[idx];
        app.scr_max_y = app.v2_scr_max_y[idx];
        app.scr_put_size_x = app.v2_scr_put_size_x[idx];
        app.scr_put_size_y = app.v2_scr_put_size_y[idx];
        app.scr_put_dot_size_x = app.v2_scr_put_dot_size_x[idx];
        app.scr_put_dot_size_y = app.v2_scr_put_dot_size_y[idx];
        app.scr_ofs_x = app.v2_scr_ofs_x[idx];
        app.scr_ofs_y = app.v2_scr_ofs_y[idx];
    }

    /// <summary>
    /// Writes the shared scroll fields back into slot idx. It is the counterpart of push, so a
    /// screen's scroll progress carries over to the next frame. scr_now_x is stored in both
    /// v2_scr_x and v2_scr_now_x.
    /// </summary>
    void gctrl_v2_scr_pop(GameLib app, int idx)
    {
        app.v2_old_scr_x[idx] = app.scr_x;
        app.v2_old_scr_y[idx] = app.scr_y;
        app.v2_scr_x[idx] = app.scr_now_x;
        app.v2_scr_y[idx] = app.scr_now_y;
        app.v2_add_scr_x[idx] = app.add_scr_x;
        app.v2_add_scr_y[idx] = app.add_scr_y;
        app.v2_scr_now_x[idx] = app.scr_now_x;
        app.v2_scr_now_y[idx] = app.scr_now_y;
        app.v2_scr_min_x[idx] = app.scr_min_x;
        app.v2_scr_min_y[idx] = app.scr_min_y;
        app.v2_scr_max_x[idx] = app.scr_max_x;
        app.v2_scr_max_y[idx] = app.scr_max_y;
        app.v2_scr_put_size_x[idx] = app.scr_put_size_x;
        app.v2_scr_put_size_y[idx] = app.scr_put_size_y;
        app.v2_scr_put_dot_size_x[idx] = app.scr_put_dot_size_x;
        app.v2_scr_put_dot_size_y[idx] = app.scr_put_dot_size_y;
        app.v2_scr_ofs_x[idx] = app.scr_ofs_x;
        app.v2_scr_ofs_y[idx] = app.scr_ofs_y;
    }

    /// <summary>
    /// Stores only the scroll bounds of slot idx. The bounds take effect on the next push of that
    /// slot.
    /// </summary>
    void gctrl_v2_scr_stop_set(GameLib app, int idx, int min_x, int min_y, int max_x, int max_y)
    {
        app.v2_scr_min_x[idx] = min_x;
        app.v2_scr_min_y[idx] = min_y;
        app.v2_scr_max_x[idx] = max_x;
        app.v2_scr_max_y[idx] = max_y;
    }

    /// <summary>
    /// Assigns character chr and the window size and offset to screen idx. Those fields are written
    /// only when map_continue_flg is set or bit 2048 of scr_hensu[4084] is clear. The scroll
    /// position is reset to the character's position in every case.
    /// </summary>
    void gctrl_v2_scr_data_set(GameLib app, int idx, int chr, int ofs_x, int ofs_y, int put_x,
        int put_y, int put_dot_x, int put_dot_y)
    {
        if (app.map_continue_flg != 0 || (app.scr_hensu[4084] & 2048) == 0)
        {
            app.scr_hensu[452 + idx] = (short)chr;
            app.v2_scr_put_size_x[idx] = put_x;
            app.v2_scr_put_size_y[idx] = put_y;
            app.v2_scr_put_dot_size_x[idx] = put_dot_x;
            app.v2_scr_put_dot_size_y[idx] = put_dot_y;
            app.v2_scr_ofs_x[idx] = ofs_x;
            app.v2_scr_ofs_y[idx] = ofs_y;
        }
        app.v2_scr_x[idx] = app.gchr_x[chr];
        app.v2_scr_y[idx] = app.gchr_y[chr];
    }

    int gctrl_v2_chr_view_idx_get(GameLib app, int chr)
    {
        // スルーではメインよりスレーブが描画順が後なので常に後ろに表示されてしまうため、
        // スレーブにいる場合は常に前を向くように表示するように変更
        if (app.scr_hensu[453] == chr && app.scr_hensu[452] != chr)  // スレーブ
            return (1);
        else
            return (0);
    }

    //------------------------------------------------------------------------
    // 自分がどの位置にいるか取得
    //------------------------------------------------------------------------
    int gctrl_v2_chr_view_idx_area_get(GameLib app, int chr)
    {
        int i;
        
        // The character's box is its position plus its attribute size, tested against each
        // screen's rectangle.
        int ax = app.gchr_x[chr];
        int ay = app.gchr_y[chr];
        int asx = app.gchr_atr_size_x[chr];
        int asy = app.gchr_atr_size_y[chr];

        for (i = 0; i <= app.scr_hensu[451]; i ++)
        {
            
            // A 60 pixel margin on the left and top means a character just outside a screen still
            // counts as inside it. For example, with v2_scr_x at 0, a character at x -50 that is
            // 20 wide passes, because -30 > -60. The first screen that matches wins.
            if (ax + asx > app.v2_scr_x[i] - 60 && ax < app.v2_scr_x[i] + app.v2_scr_put_dot_size_x[i] &&
                ay + asy > app.v2_scr_y[i] - 60 && ay < app.v2_scr_y[i] + app.v2_scr_put_dot_size_y[i])
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Moves the view to character num. gctrl_map_stop_set and gctrl_scroll_base_pos_get compute
    /// the scroll position and bounds into the shared fields, which are then copied into the
    /// matching v2_ slot.
    /// </summary>
    void gctrl_char_view_change(GameLib app, int num)
    {
        gctrl_map_stop_set(app, app.gchr_x[num], app.gchr_y[num]);
        if (app.scr_hensu[451] == 0)
        {
            gctrl_scroll_base_pos_get(app, app.gchr_x[num], app.gchr_y[num]);

            app.v2_scr_x[0] = app.scr_now_x;
            app.v2_scr_y[0] = app.scr_now_y;
            app.scr_hensu[452] = (short)num;
            gctrl_v2_scr_stop_set(app, 0, app.scr_min_x, app.scr_min_y, app.scr_max_x, app.scr_max_y);
        }
        else
        {
            // In split mode only a screen that already follows num is updated. If neither screen
            // follows num, no slot changes, but next_sroll_init is still raised.
            for (int i = 0; i < 2; i ++)
            {
                if (app.scr_hensu[452 + i] == num)
                {
                    gctrl_scroll_base_pos_get(app, app.gchr_x[num], app.gchr_y[num]);

                    app.v2_scr_x[i] = app.scr_now_x;
                    app.v2_scr_y[i] = app.scr_now_y;
                    gctrl_v2_scr_stop_set(app, i, app.scr_min_x, app.scr_min_y, app.scr_max_x, app.scr_max_y);
                    break;
                }
            }
        }
        // The value is added to, not assigned, so any count that is already pending is kept.
        app.next_sroll_init += 5;
    }

    /// <summary>
    /// Returns 0 for the character of the first screen and 1 for the character of the second screen
    /// when two screens are open. Any other character gets -1.
    /// </summary>
    int gctrl_v2_chr_view_chk(GameLib app, int chr)
    {
        if(app.scr_hensu[452] == chr)//主キャラ//
        {
            return 0;
        }
        if(app.scr_hensu[451] == 1 && app.scr_hensu[453] == chr)//スレ―ブスレ―ブ//
        {
            return 1;
        }
        return -1;
    }

    /// <summary>
    /// Resets per-map character, player, warp and event state before characters are placed.
    /// </summary>
    void gctrl_gchr_init(GameLib app)
    {
        int i, j;
        gchr_rinsetu_idx = -1;
        app.move_masu_flg = 0;
        
        app.chr_disp_off_x = app.chr_disp_off_y = 0;
        app.omori_wit_old = app.omori_wit = -1;
        app.not_worp_dialog_flg = 0;

        ply_efe_draw_clr(app);

        app.movKey = app.magTrg = app.play_lock_cnt = app.sikake_idx_max = app.lif_idx_max = 0;
        app.mst_idx_sta = 0;
        app.mst_idx_max = -1;
        app.brk_idx_sta = 0;
        app.brk_idx_max = -1;
        app.flo_idx_max = 0;
        app.flo_ply_sub_flg = 0;
        app.scr_flg[KEY_DIR_1] = 0;
        app.iniMesFlg = 0;
        app.selSys = app.selMnu = app.selItm = app.selEqu = 0;
        app.mnuFlg = 0;
        app.plyDth = 0;
        app.magSelFlg = 0;
        app.squ_hit_cnt = 0;
        app.brkChrIdx = -1;
        app.item_chk_cnt = 1;

        for (i = 0; i < 2; i++)
        {
            app.ply_rep_pos_flg[i] = 0;
        }
        // Clears both flag words for a fixed 190 character slots.
        for (i = 0; i < 190; i ++)
        {
            
            app.gchr_flg[i] = 0;
            app.gchr_flg2[i] = 0;
        }
        app.draw_chr_zoom = 100;
        // Rounds screen_height up to a whole number of 60 pixel cells, for example 640 becomes
        // 660. draw_chr_sub_sub and draw_chr_cut use this value as their bottom clip line.
        app.draw_chr_line = ((((screen_height + 59) / 60) * 60));
        app.draw_fall_line = 0;
        app.draw_chr_line_fall[0] = app.draw_chr_line_fall[1] = (((screen_height + 59) / 60) * 60);
        app.draw_chr_zoom_fall[0] = app.draw_chr_zoom_fall[1] = 100;
        app.draw_chr_zoom_idx = app.draw_chr_zoom_idx_sub = -1;
        app.draw_fall_line_fall[0] = app.draw_fall_line_fall[1] = 0;
        app.pshChr = app.pshCnt = -1;
        app.eveChrCnt = 0;
        app.tboxIdx = -1;
        gchr_tbox_flg = 0;
        itemNumTbxTblMax = 0;
        app.mov_vec = app.mov_joy_old = 0;
        move_chr_init(app);
        // The restore from the backup has to come before the backup is cleared, or the saved value
        // would be lost.
        app.player_walk_end_flg = app.player_walk_end_flg_bk;
        app.player_walk_end_flg_bk = 0;
        for (i = 0; i < app.map_size_x; i ++)
        {
            
            for (j = 0; j < app.map_size_y; j ++)
            {
                // Clears bit 0x2000 in every map cell and leaves the other bits untouched.
                app.map_data[i][j] &= ~0x2000;
            }
        }
        app.next_sroll_init = 2;
        app.scr_x = app.scr_y = -9999;
        app.map_jamp_flg = true;
        app.add_scr_x = app.add_scr_y = 0;
        app.ply_sub_jmp_flg_wait = 0;
        app.ply_sub_num = app.ply_sub_jmp_flg = app.ply_sub_mov_flg = app.ply_sub_jmp_vec =
            app.ply_chg_flg = app.ply_ent_flg = app.ply_srp_flg = app.ply_sub_srp_flg = app.ply_buf_chk = 0;
        app.ply_act_flg = app.ply_act_num = -1;
        app.old_ply_act_num = -1;
        app.ply_efe_dis = 0;
        app.chr_eve_num = app.chr_eve_num_sub = -1;
        app.ply_jmp_cnt = 0;
        app.ply_hit_mst = 0;
        app.ply_srp_cnt = app.ply_sub_srp_cnt = app.ply_wit_cnt = 0;
        app.chr_eve_fal_siz = 0;
        // While effect 5 is running, its number, counter, direction and level are kept across the
        // reset.
        if (app.ply_efe_num != 5)
        {
            app.ply_efe_num =  app.ply_efe_cnt = -1;
            app.ply_efe_vec = app.ply_efe_level = 0;
        }
        app.mag_atk_cnt = 0;
        app.not_mag_cnt = 0;
        app.worp_chr_idx = -1;
        app.ship_chr_idx = -1;
        app.ship_ori_idx = -1;
        app.flo_start_idx = get_map_item_num2(app, app.scr_hensu[460], app.scr_hensu[461], 0);
        app.lif_thw_flg = 0;
        app.mst_eve_cnt = app.mst_eve_suc = 0;
        for (i = 0; i < KEY_DIR_6; i ++)
        {
            app.mst_eve_pat[i] = 0;
        }
        for (i = 0; i < 10; i ++)
        {
            app.brk_hit_atr[i] = app.brk_hit_cnt[i] = 0;
        }
        for (i = 0; i < KEY_ALL_WORK_IDX; i ++)
        {
            app.worp_flg[i] = 0;
        }
        app.bk_talk_id = -1;
        app.now_hit_worp_idx = app.now_hit_chr_num = -1;
        app.worpMukiSub = -1;
        app.worpPosXSub= app.worpPosYSub = -1;
        app.worpPosAddX = app.worpPosAddY = 0;
        ply_npc_init(app);
        app.worp_name_bk = -1;
        app.worp_bit_bk = -1;
        ply_next_pos_init(app);
        app.top_chg_flg = 0;
        app.top_chg_x = -1;
        app.top_chg_y = -1;
        app.yuka_dam_posx = app.yuka_dam_posy = app.yuka_dam_ptn = -1;
        // A positive scr_hensu[1243] moves the stored pattern and position into the yuka_dam
        // fields once. The source is then zeroed so the values are used only one time.
        if(app.scr_hensu[1243] > 0)
        {
            app.yuka_dam_posx = app.scr_hensu[1244];
            app.yuka_dam_posy = app.scr_hensu[1245];
            app.yuka_dam_ptn = app.scr_hensu[1243];
            app.scr_hensu[1243] = 0;
        }
        if(app.sys_save[KEY_DIR_16] == 0)
        {
            app.mov_yuka_wait = 0;
        }
        // Marks any current talk partner's talk flag as -1 and forgets the partner.
        if(app.gchr_talk_id != -1)
        {
            app.gchr_talk_flg[app.gchr_talk_id] = -1;
            app.gchr_talk_id = -1;
        }
        cntPlayMoveStop = 0;
    }
    void gctrl_game_init(GameLib app)
    {
        sys_dialog_ctrl_init(app);
        app.mst_lok_fall = 0;
        app.map_png_num = -1;
        app.worpMuki2 = 3;
        app.local_map_jmp = 0;
        app.chr_make_pos_typ = 0;
    }
    /// <summary>
    /// Places character num at its own position, or at the warp position if worp_char_make_set ran
    /// before. The position is snapped down to a grid of 60 / cel_move_cnt pixels, and the position
    /// copies and the fixed-point movement state are seeded from it.
    /// </summary>
    void gctrl_play_make(GameLib app, int num)
    {
        int pos_x = app.gchr_x[num];
        int pos_y = app.gchr_y[num];
        if (app.chr_make_pos_typ == 1)
        {
            pos_x = app.worpPosX;
            pos_y = app.worpPosY;
        }
        // Clearing the type here makes the warp placement apply to one call only.
        app.chr_make_pos_typ = 0;
        // Integer division snaps the position to the grid: with cel_move_cnt 4 the step is 15, so
        // 47 becomes 45. Negative positions round toward zero.
        pos_x = (pos_x / (60 / cel_move_cnt)) * (60 / cel_move_cnt);
        pos_y = (pos_y / (60 / cel_move_cnt)) * (60 / cel_move_cnt);
        app.gchr_old_x[num] = app.gchr_object_x[num] = app.gchr_x[num] = app.gchr_make_x[num] = (short)pos_x;
        app.gchr_old_y[num] = app.gchr_object_y[num] = app.gchr_y[num] = app.gchr_make_y[num] = (short)pos_y;
        if (num == app.plyIdx)
        {
            app.ply_sub_num = 189;
        }
        // Shifting left by 16 stores the position as a 16.16 fixed-point value. For example, 120
        // becomes 7864320.
        app.ply_fmov_x[num] = app.gchr_x[num] << 16;
        app.ply_fmov_y[num] = app.gchr_y[num] << 16;
        app.ply_fmov_muki[num] = app.gchr_muki[num];
        // Packs the low 6 bits of scr_hensu[460] above scr_hensu[461]. For example, 5 and 2 give 5
        // << 2 | 2 = 22.
        int map_num = ((app.scr_hensu[460]) & 0x3F)<<2 | app.scr_hensu[461];
        // These groups of slots are two entries apart, so only num 0 and 1 get their own entries.
        app.scr_hensu[3890 + num] = (short)map_num;
        app.scr_hensu[3892 + num] = app.gchr_x[num];
        app.scr_hensu[3894 + num] = app.gchr_y[num];
    }
    /// <summary>
    /// Only characters 0 and 1 have fixed-point movement state to resync. Any other num is ignored.
    /// </summary>
    void gctrl_play_pos_set(GameLib app, int num)
    {
        if (num < 2)
        {
            app.ply_fmov_x[num] = app.gchr_x[num] << 16;
            app.ply_fmov_y[num] = app.gchr_y[num] << 16;
            gchr_hig_get(app, num, app.gchr_x[num], app.gchr_y[num]);
        }
    }
    void gctrl_play_muki_set(GameLib app, int num)
    {
        if (num < 2)
        {
            app.ply_fmov_muki[num] = app.gchr_muki[num];
        }
    }
    /// <summary>
    /// Makes the next gctrl_play_make place the character at worpPosX and worpPosY. It also resets
    /// the route and the next-position state.
    /// </summary>
    void worp_char_make_set(GameLib app)
    {
        app.chr_make_pos_typ = 1;
        GSYS.route_ctrl_init(1);
        ply_next_pos_init(app);
    }


    /// <summary>
    /// Moves pos by size along one axis, chosen by the direction muki and the axis code cod. When
    /// bit 0 of muki equals cod, bit 1 of muki + 1 picks the sign: with cod 0, muki 0 adds and muki
    /// 2 subtracts; with cod 1, muki 1 subtracts and muki 3 adds. Otherwise, if bit 2 is set, bit 1
    /// picks the sign: muki 4 subtracts and muki 6 adds. In every other case pos is returned
    /// unchanged.
    /// </summary>
    short muki_pos_get2(GameLib app, int cod, short pos, sbyte muki, int size)
    {
        if ((muki & 1) == cod)
        {
            if ((muki + 1 & 0x02) == 0)
            {
                pos += (short)(size);
            }
            else
            {
                pos -= (short)(size);
            }
        }
        else if ((muki & 0x04) != 0)
        {
            if ((muki & 0x02) == 0)
            {
                pos -= (short)(size);
            }
            else
            {
                pos += (short)(size);
            }
        }
        
        return pos;
    }

    /// <summary>
    /// Returns the Manhattan distance between the two points: (1, 5) and (4, 2) give 3 + 3 = 6.
    /// </summary>
    int sub_dis_get2(GameLib app, int x1, int y1, int x2, int y2)
    {
        int x = x1 - x2;
        if (x < 0)
        {
            x *= -1;
        }
        int y = y2 - y1;
        if (y < 0)
        {
            y *= -1;
        }
        return x + y;
    }

    /// <summary>
    /// Splits speed spd along angle deg with mulFX. The sine part is negated, so the vertical speed
    /// has the opposite sign to the sine.
    /// </summary>
    void chr_spd_set(GameLib app, int num, short deg, int spd)
    {
        app.gchr_spd_x[num] = (short)(mulFX(app, spd, cos_get(deg)));
        app.gchr_spd_y[num] = (short)(mulFX(app, spd, sin_get(deg)) * -1);
    }


    void draw_chr(GameLib app, int idx, int x, int y, int pat, int pri)
    {
        draw_chr_sub(app, idx, x, y, pat, pri, 100, 100);
    }
    /// <summary>
    /// chr_ptn stores each pattern as four bytes at half scale. Here the size bytes are masked to 0
    /// to 255 and doubled, and the sprite is shifted by half its size so (x, y) becomes its centre.
    /// </summary>
    void draw_chr_center(GameLib app, int idx, int x, int y, int pat, int pri, int alpha, int zoom)
    {
        int size_x, size_y;
        int p = pat * 4;
        size_x = (chr_ptn[p + 2] & 0xff) * 2;
        size_y = (chr_ptn[p + 3] & 0xff) * 2;
        x -= size_x / 2;
        y -= size_y / 2;
        draw_chr_sub_sub(app, idx, x, y, pat, pri, alpha, zoom, zoom, 0);
    }
    void draw_chr_sub(GameLib app, int idx, int x, int y, int pat, int pri, int alpha, int zoom)
    {
        draw_chr_sub_sub(app, idx, x, y, pat, pri, alpha, zoom, zoom, 0);
    }
    /// <summary>
    /// Clips pattern pat to the current window and queues it as a sprite. Priority 0 becomes y,
    /// which sorts by depth. A positive priority gets 9216 added, anything below -10000 becomes -1,
    /// and other negative values pass through unchanged.
    /// </summary>
    void draw_chr_sub_sub(GameLib app, int idx, int x, int y, int pat, int pri, int alpha, int zoomX, int zoomY, int zoomFlg)
    {
        int size_x, size_y;
        int cx = app.chr_disp_off_x;
        int cy = app.chr_disp_off_y;
        int disp_line = app.draw_chr_line;
        if (pri < -10000)
        {
            pri = -1;
        }
        else if (pri >= 0)
        {
            if (pri == 0)
            {
                pri = y;
            }
            else
            {
                pri += 9216;
            }
        }
        pat *= 4;
        size_x = chr_ptn[pat + 2] * 2;
        int si_mi_x = 0;
        // When zoomFlg is non-zero, no clipping or zoom re-centring is done and the sprite is
        // queued at its raw position.
        if (zoomFlg == 0)
        {
            // The right edge is clipped to the window width and the bottom edge to draw_chr_line.
            // The amount cut from the left or top is kept in si_mi_x and si_mi_y so the source
            // rectangle can be shifted by the same amount.
            if (x + size_x > app.scr_put_dot_size_x)
            {
                size_x = app.scr_put_dot_size_x - x;
                if (size_x <= 0)
                {
                    return;
                }
            }
            else if (x + size_x <= 0)
            {
                return;
            }
            si_mi_x = 0;
            if (x < 0)
            {
                si_mi_x = 0 - x;
                x = 0;
            }
        }
        size_y = chr_ptn[pat + 3] * 2;
        int si_mi_y = 0;
        if (zoomFlg == 0)
        {
            if (y + size_y > disp_line)
            {
                size_y = disp_line - y;
                if (size_y <= 0)
                {
                    return;
                }
            }
            else if (y + size_y <= 0)
            {
                return;
            }
            si_mi_y = 0;
            if (y < 0)
            {
                si_mi_y = 0 - y;
                y = 0;
            }
        }
        x += app.scr_ofs_x;
        y += app.scr_ofs_y;
        if (zoomX < 100 || zoomY < 100)
        {
            if (zoomX < 1 || zoomY < 1)
            {
                return;
            }
            if (zoomFlg == 0)
            {
                // Below 100 percent the sprite is shifted so it keeps its horizontal centre and
                // its bottom edge. For example, a size of 40 by 60 at zoom 50 moves x by 20 - 10 =
                // 10 and y by 60 - 30 = 30.
                x += size_x / 2 - (size_x / 2 - si_mi_x) * zoomX / 100;
                y += size_y - (size_y - si_mi_y) * zoomY / 100;
            }
        }
        // At least 2 visible pixels are needed on each axis, and image slot idx must be loaded,
        // that is, not -1.
        if (si_mi_x >= 0 && si_mi_y >= 0 && (size_y - si_mi_y > 1) && (size_x - si_mi_x > 1) &&
	        idx >= 0 && shared_data.all_img[idx] != -1)
        {
	        // Source coordinates and sizes are halved back to the pattern table's scale. The zoom
	        // is doubled when passed on.
	        SprReqSub(shared_data.all_img[idx], x, y,
                (chr_ptn[pat + 0] * 2 + si_mi_x + cx) / 2, (chr_ptn[pat + 1] * 2 + si_mi_y + cy) / 2,
                (size_x - si_mi_x) / 2, (size_y - si_mi_y) / 2, 0, 0, zoomX * 2, zoomY * 2, 0, pri, 0, alpha, 100);
        }
    }
    /// <summary>
    /// Like draw_chr_sub_sub, but the source rectangle (sx, sy, sizX, sizY) is given directly, the
    /// position is first shifted back by (ofsx, ofsy), and one zoom applies to both axes. Here
    /// every priority other than -1 is remapped, so -5 becomes 9211.
    /// </summary>
    void draw_chr_cut(GameLib app, int idx, int x, int y, int sx, int sy, int sizX, int sizY, int ofsx, int ofsy, int pri, int alpha, int zoom)
    {
        x -= ofsx;
        y -= ofsy;
        int disp_line = app.draw_chr_line;
        if (pri < -10000)
        {
            pri = -1;
        }
        else if (pri != -1)
        {
            if (pri == 0)
            {
                pri = y;
            }
            else
            {
                pri += 9216;
            }
        }
        if (x + sizX > app.scr_put_dot_size_x)
        {
            sizX = app.scr_put_dot_size_x - x;
            if (sizX <= 0)
            {
                return;
            }
        }
        else if (x + sizX <= 0)
        {
            return;
        }
        int si_mi_x = 0;
        if (x < 0)
        {
            si_mi_x = 0 - x;
            x = 0;
        }
        if (y + sizY > disp_line)
        {
            sizY = disp_line - y;
            if (sizY <= 0)
            {
                return;
            }
        }
        else if (y + sizY <= 0)
        {
            return;
        }
        int si_mi_y = 0;
        if (y < 0)
        {
            si_mi_y = 0 - y;
            y = 0;
        }
        x += app.scr_ofs_x;
        y += app.scr_ofs_y;
        if (zoom < 100)
        {
            if (zoom < 1)
            {
                return;
            }
            // For zoom below 100 the sprite keeps its horizontal centre and bottom edge: sizX 40
            // at zoom 50 moves x by 10.
            x += sizX / 2 - (sizX / 2 - si_mi_x) * zoom / 100;
            y += sizY - (sizY - si_mi_y) * zoom / 100;
        }
        if (si_mi_x >= 0 && si_mi_y >= 0 && (sizY - si_mi_y > 1) && (sizX - si_mi_x > 1) &&
	        idx >= 0 && shared_data.all_img[idx] != -1)
        {
	        SprReq(shared_data.all_img[idx], x, y,
                (sx + si_mi_x) / 2, (sy + si_mi_y) / 2, (sizX - si_mi_x) / 2, (sizY - si_mi_y) / 2,
                0, 0, zoom * 2, zoom * 2, 0, pri, 0);
        }
    }
    /// <summary>
    /// Returns false for the acting character num, unless ply_act_flg is 4 or 11. It also returns
    /// false for any character other than 1 while effect 3 or 4 is counting. Otherwise it returns
    /// true.
    /// </summary>
    bool obj_draw_chk(GameLib app, int num)
    {
        if (num == app.ply_act_num && app.ply_act_flg != 4 && app.ply_act_flg != 11 ||
            (app.ply_efe_cnt >= 0 && num != 1 &&
            (app.ply_efe_num == 3 || app.ply_efe_num == 4)))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns 1 only when bit 0 of the character's flags is set and its type is 1, and -1
    /// otherwise.
    /// </summary>
    int ply_disp_chk(GameLib app, int num)
    {
        if ((app.gchr_flg[num] & 0x0001) == 0 || app.gchr_char_type[num] != 1/*PLAYER*/)
        {
            return -1;
        }
        return 1;
    }

    
}
