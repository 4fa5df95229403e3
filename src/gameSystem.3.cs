/*
 * Draws the field characters, advances their animation counters and handles their speech bubbles,
 * all through the per-character arrays on GameLib that are indexed by character number. gchr_disp
 * turns one character's world position into screen space and draws it by one of three routes: map
 * objects, character chips, or a special player state that returns early. It also moves per-frame
 * state forward, such as timers, facing rotation, head-turn and bounce, so each call counts as one
 * frame for that character. gchr_cnt_ctrl and gchr_ptn_add step the animation counter that
 * gchr_disp reads. fukidasi_ctrl clears or counts down bubble slots, and fukidasi_draw uses
 * check_up_ptn to pick and draw each visible character's bubble or mark.
 */
using UnityEngine;
public partial class gameSystem
{

    void gchr_disp(GameLib app
    , int num
    )
    {
        int size_x, size_y, i, j, work, atr, target_num, draw_flg, alpha, scl_x, z_ofs;
        int num_cnt = 0;
        int img_no = app.gchr_image_num[num];

        // When the KEY_DIR_18 flag bit is set the character is neither drawn nor updated this
        // frame; gchr_cnt_ctrl tests the same bit, so its animation also stops.
        if ((app.gchr_flg[num] & KEY_DIR_18) == 0)
        {
            if (img_no != 0)
            {
                // A position of exactly (0,0) is treated as not placed, and nothing is drawn.
                if (app.gchr_x[num] == 0 && app.gchr_y[num] == 0)
                {
                    return;
                }
                // With this flag set the character is drawn only when sysTim is odd, so it blinks
                // every other frame.
                if ((app.gchr_flg[num] & SYS_KEY_BUTTON_ON) != 0 && (app.sysTim & 1) == 0)
                {
                    return;
                }
                alpha = app.gchr_alpha[num] & 0xff;
                scl_x = 100;
                // Screen position is world position minus scroll plus the map write offsets. The
                // same formula is used again in fukidasi_draw, so bubbles stay lined up with their
                // sprites.
                size_x = app.gchr_x[num] - app.scr_x + app.map_write_ofx + app.map_stop_err_ofx- screen_ofx;
                size_y = app.gchr_y[num] - app.scr_y + app.map_write_ofy - screen_ofy;
                // gchr_z is fixed-point with 4096 per pixel. For example, a z of 8192 lifts the
                // sprite 2 pixels, and gchr_ofy adds a further lift on top of that.
                size_y -= (int)(app.gchr_z[num] / 4096f) + app.gchr_ofy[num];//名前書く用。

                // gchr_ofy_tim counts down once per call. gchr_ofy was already applied above, so
                // the offset still shows on the frame on which the timer reaches 0 and is only
                // gone from the next frame.
                if (app.gchr_ofy_tim[num] > 0)//ノックバックの魔法用...
                {
                    app.gchr_ofy_tim[num]--;
                    if (app.gchr_ofy_tim[num] == 0)
                    {
                        app.gchr_ofy[num] = 0;
                    }
                }
                size_x += app.gchr_ofs_x[num];
                size_y += app.gchr_ofs_y[num];

                // Only the character-chip draw receives z_ofs; map objects get 0.
                z_ofs = (int)(app.gchr_z[num] / 4096f);

                // gchr_add_pru shifts the sprite sideways only while its counter is nonzero.
                if (app.gchr_add_pru_cnt[num] != 0)
                {
                    size_x += app.gchr_add_pru[num];
                }

                // This flag replaces the stored alpha with one driven by the zoom of layer 1. It
                // is 10 below zoom 1.05 and otherwise 10 + (zoom-1)*200, so zoom 1.3 gives 70, and
                // the value is capped at 100 from zoom 1.45 up.
                if ((app.gchr_flg[num] & 4194304) != 0)
                {
                    alpha = 10;
                    if (layer_zoom[1] >= 1.05f)
                    {
                        alpha += (int)((layer_zoom[1] - 1) * 200);
                        if (alpha > 100)
                        {
                            alpha = 100;
                        }
                    }

                }

                if (img_no >= 60)//キャラ以外...
                {
                    // Each image number maps through chr_ptn_idx_tbl to a draw target, and
                    // chr_pat_get picks the frame from the facing and the animation counter.
                    target_num = chr_ptn_idx_tbl[img_no][1];
                    work = chr_pat_get(app, img_no, app.gchr_muki[num], app.gchr_ptn_cnt[num]);
                    //マップ出力
                    if (img_no >= 81 && img_no <= 82)
                    {
                        // Images 81 and 82 are tiled in 60-pixel steps over the attribute size. A
                        // 120x60 area draws two tiles, at offsets 0 and 60, and a size of 0 draws
                        // nothing.
                        for (i = 0; i < app.gchr_atr_size_x[num]; i += 60)
                        {
                            for (j = 0; j < app.gchr_atr_size_y[num]; j += 60)
                            {
                                gchr_draw_chr(app, target_num, size_x + i, size_y + j, (short)work, alpha, scl_x, 0, 0);
                            }
                        }
                    }
                    else
                    {
                        //ここはマップ表示物となる素材(シャレードみたいな)
                        app.trans_mode = 0;
                        // trans_mode is shared drawing state read by the draw calls, so it is set
                        // just before the draw and reset to 0 afterwards.
                        if (app.gchr_ang[num] != 0)
                        {
                            app.trans_mode = app.gchr_ang[num];	//初代用角度がある場合
                        }
                        // Frames 274 and 275 are replaced by the still frame 0 of the same facing,
                        // narrowed to a horizontal scale of 70 or KEY_DIR_26.
                        if (work == 274 || work == 275)//ハアハア来たばっかり
                        {
                            scl_x = 100;
                            if (work == 274)
                            {
                                scl_x = 70;
                            }
                            else if (work == 275)
                            {
                                scl_x = KEY_DIR_26;
                            }
                            work = chr_pat_get(app, img_no, app.gchr_muki[num], 0);//静止ファイル
                        }
                        // Image 110 facing 0 is drawn mirrored (mode 4), and any angle is added to
                        // that mode.
                        if (img_no == 110 && app.gchr_muki[num] == 0)//うしろ向き
                        {
                            app.trans_mode = 4;
                            if (app.gchr_ang[num] != 0)
                            {
                                app.trans_mode = (short)(app.gchr_ang[num] + 4);
                            }
                        }
                        if (num_cnt == 0)
                        {
                            // num_cnt starts at 0 and is not changed, so this draw always runs.
                            // chr_draw_scale_half_flg is cleared afterwards.
                            gchr_draw_chr(app, target_num, size_x, size_y, (short)work, alpha, scl_x, 0, 0);
                            chr_draw_scale_half_flg = 0;
                        }

                        app.trans_mode = 0;
                    }

                    // The extra copies are drawn with alpha_mode 1, and each one uses alpha scaled
                    // by gchr_blend_add_num as a percent. Alpha 80 with num 50 gives 40 per copy.
                    // alpha_mode is shared, so it is restored to 0.
                    if (app.gchr_blend_add_cnt[num] != 0) //加算スクリーンにコピー
                    {
                        shared_data.alpha_mode = 1;
                        app.trans_mode = 0;
                        if (app.gchr_ang[num] != 0)
                        {
                            app.trans_mode = app.gchr_ang[num];	//初代用角度がある場合
                        }

                        for (i = 0; i < app.gchr_blend_add_cnt[num]; i++)
                        {
                            gchr_draw_chr(app, target_num, size_x, size_y, (short)work, (app.gchr_blend_add_num[num] * alpha / 100), scl_x, 0, 0);
                        }

                        app.trans_mode = 0;
                        shared_data.alpha_mode = 0;
                    }

                }
                else if (img_no < KEY_DIR_MAX)//キャラチップ用
                {

                    target_num = chr_ptn_idx_tbl[img_no][1];
                    // draw_flg is the facing used to pick frames; a talk facing other than -1
                    // overrides the stored one.
                    draw_flg = app.gchr_muki[num];
                    atr = 0;

                    if (app.gchr_talk_flg[num] != -1)
                    {
                        draw_flg = app.gchr_talk_flg[num];
                    }

                    // This flag turns the character one step forward through facings 0-3 on each
                    // call, wrapping 3 to 0. The flag at 178 turns it backward, so when both are
                    // set the two steps cancel.
                    if ((app.gchr_flg[num] & 8388608) != 0)
                    {
                        app.gchr_muki[num]++;
                        if (app.gchr_muki[num] > 3)
                        {
                            app.gchr_muki[num] = 0;
                        }
                        draw_flg = app.gchr_muki[num];

                    }

                    // During a head-turn the animation counter is forced to gchr_kubifuri_ptn.
                    // Each time the 10-frame wait runs out, the pattern switches between 0 and
                    // KEY_DIR_16 and one turn is used up. When none remain, the image is set to 1.
                    if (app.gchr_kubifuri_cnt[num] > 0)//首振り誘導...物とぶつかった時とか横見たとき等...
                    {
                        app.gchr_ptn_cnt[num] = (sbyte)(app.gchr_kubifuri_ptn[num]);
                        app.gchr_kubifuri_wait[num] --;
                        if (app.gchr_kubifuri_wait[num] <= 0)
                        {
                            app.gchr_kubifuri_cnt[num] --;
                            if (app.gchr_kubifuri_cnt[num] <= 0)
                            {
                                app.gchr_image_num[num] = 1;
                            }
                            else
                            {
                                app.gchr_kubifuri_ptn[num] = (short)((app.gchr_kubifuri_ptn[num] == 0) ? KEY_DIR_16 : 0);
                                app.gchr_kubifuri_wait[num] = 10;
                            }
                        }
                    }

                    if ((app.gchr_flg[num] & 268435456) != 0)
                    {
                        app.gchr_muki[num]--;
                        if (app.gchr_muki[num] < 0)
                        {
                            app.gchr_muki[num] = 3;
                        }
                        draw_flg = app.gchr_muki[num];
                    }

                    // With this flag the counter is cleared and the shift switches between 0 and 3
                    // on each call. Because the counter is now 0, the check at 45 does not apply
                    // the shift.
                    if ((app.gchr_flg[num] & 4096) != 0)
                    {
                        app.gchr_add_pru_cnt[num] = 0;
                        if (app.gchr_add_pru[num] == 0)
                        {
                            app.gchr_add_pru[num] = 3;
                        }
                        else
                        {
                            app.gchr_add_pru[num] = 0;
                        }
                    }

                    // The sign-bit flag runs a bounce. gchr_old_z packs table row and bounces left
                    // as row*10+count, so 23 means pyon_spd_tbl row 2 with 3 bounces left. Each
                    // frame the row's value is taken from the vertical speed, and the speed is
                    // added to z.
                    if ((app.gchr_flg[num] & int.MinValue) != 0)
                    {
                        int tate = app.gchr_old_z[num] / 10;
                        int tate_cnt = app.gchr_old_z[num] % 10;

                        app.gchr_object_z[num] -= pyon_spd_tbl[tate][1];

                        app.gchr_z[num] += app.gchr_object_z[num];
                        // On landing, a remaining count relaunches with gchr_make_z as the new
                        // velocity and is counted down; otherwise the packed value and the
                        // rotation step are cleared.
                        if (app.gchr_z[num] <= 0)//地面についたら
                        {
                            app.gchr_z[num] = 0;
                            if (tate_cnt > 0)
                            {
                                app.gchr_object_z[num] = app.gchr_make_z[num];
                                tate_cnt--;
                            }
                            else
                            {
                                tate = tate_cnt = 0;
                                app.gchr_rot_add_frame_add[num] = 0;
                            }
                            // The state is repacked after landing, so 23 becomes 22 and the last
                            // landing gives 0. The flag bit itself is not cleared here.
                            app.gchr_old_z[num] = tate * 10 + tate_cnt;
                        }
                    }


                    // The frame is recomputed after the facing and counter changes above.
                    work = chr_pat_get(app, img_no, draw_flg, app.gchr_ptn_cnt[num]);

                    //アイテムで釣りをするため決定は出来ないアイテムは浮遊状態で出力(キャラチップ誘導キャラ：24：どじょう)
                    if (num == app.plyIdx && app.scr_flg[KEY_DIR_23] != 0 && app.scr_hensu[460] <= 0)
                    {

                        // For the player in this scr_flg state, the code draws a special form and
                        // returns, skipping the normal chip path. Value 1 uses image 110 patterns
                        // with target 11. Value 2 draws the airship, and any other nonzero value
                        // draws nothing.
                        app.trans_mode = 0;
                        if (draw_flg == 0)//うしろ向き
                        {
                            app.trans_mode = 4;
                        }

                        if (app.scr_flg[KEY_DIR_23] == 1)
                        {				//通常釣竿状態浮遊(うしろ向き用を利用する)
                            int tmp_idx = 110;
                            target_num = 11; //うしろ向きを利用
                            work = chr_pat_get(app, tmp_idx, draw_flg, app.gchr_ptn_cnt[num]);
                            draw_chr(app, target_num, size_x, size_y, (short)work, 0, 0);

                        }
                        else if (app.scr_flg[KEY_DIR_23] == 2)
                        {			//エアシップ乗船中
                            // The default airship graphic and offsets are 260, 9 and 0; when
                            // air_ship_ofy exceeds KEY_DIR_22 they become 404, KEY_DIR_3 and 4.
                            int air_work = 260, xx = 9, tmp_top_no = 0;
                            target_num = 11;
                            if (app.air_ship_ofy > KEY_DIR_22)
                            {
                                air_work = 404;
                                xx = KEY_DIR_3;
                                tmp_top_no = 4;
                            }
                            int tmp_idx = 111; // 船
                            work = chr_pat_get(app, tmp_idx, draw_flg, app.gchr_ptn_cnt[num]);

                            // airship_top_chk chooses between sending both parts through
                            // top_draw_chr_req and drawing them directly. In both cases the
                            // character is raised by air_ship_ofy.
                            if (airship_top_chk(app, num))
                            {
                                /* 半分 */
                                top_draw_chr_req(app, KEY_DIR_4, size_x + xx, size_y + tmp_top_no + KEY_DIR_22, (short)air_work, 70, 100, 0, 1);
                                top_draw_chr_req(app, target_num, size_x, size_y - app.air_ship_ofy, (short)work, alpha, 100, 0, chr_draw_scale_half_flg == 0 ? 2 : 0);
                            }
                            else
                            {
                                /* 半分 */
                                draw_ptn_sub2(app, air_work, size_x + xx, size_y + tmp_top_no + KEY_DIR_22, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0);
                                // 通常
                                gchr_draw_chr(app, target_num, size_x, size_y - app.air_ship_ofy, (short)work, alpha, scl_x, 0, 0);
                            }
                            chr_draw_scale_half_flg = 0;
                        }

                        app.trans_mode = 0;
                        return;
                    }

                    // img_org records the image number before any equipment-based substitution.
                    int img_org = img_no;
                    // For ordinary characters the worn equipment can change the image. Item 206
                    // forces image 8, except for image 9. Item 205 picks one of three images from
                    // KEY_DIR_18 by taking the image mod 3, so image 7 becomes KEY_DIR_18+1;
                    // legacy patterns use the image_ptn value instead. Target and frame are then
                    // recomputed.
                    if (img_no <= KEY_DIR_28)
                    {//通常キャラ
                     //鎧や装備によって出力するキャラを変更 gchrDisp
                        if (all_chr_soubi_chk(app, 206, 0) != 0)
                        {
                            //微妙
                            if (img_no != 9)
                            {//ウサギ以外
                                img_no = 8;
                            }
                        }
                        else if (all_chr_soubi_chk(app, 205, 0) != 0 && img_no != 9)//水着もウサギならスルー...
                        {//水着
                            if (app.image_ptn[img_no] >= KEY_DIR_MAX && app.image_ptn[img_no] <= 59)
                            {//レガシー
                                img_no = KEY_DIR_18 + (app.image_ptn[img_no] - KEY_DIR_MAX + 2) % 3;
                            }
                            else
                            {
                                img_no = KEY_DIR_18 + img_no % 3;
                            }
                        }
                        target_num = chr_ptn_idx_tbl[img_no][1];
                        work = chr_pat_get(app, img_no, draw_flg, app.gchr_ptn_cnt[num]);
                    }
                    else if (img_org != img_no)
                    {
                        target_num = chr_ptn_idx_tbl[img_no][1];
                        work = chr_pat_get(app, img_no, draw_flg, app.gchr_ptn_cnt[num]);
                    }

                    app.trans_mode = 0;
                    if (app.gchr_ang[num] != 0)//角度回転初代用
                    {
                        app.trans_mode = app.gchr_ang[num];
                    }
                    // Facing 0 for images 1..KEY_DIR_ALL is drawn as a mirror image, with mode 4,
                    // or the angle plus 4 when an angle is set.
                    if (draw_flg == 0 && (img_no >= 1 && img_no <= KEY_DIR_ALL))
                    {//うしろ向きの場合の処理は鏡
                        app.trans_mode = 4;
                        if (app.gchr_ang[num] != 0)
                        {
                            app.trans_mode = (short)(app.gchr_ang[num] + 4);		//角度回転初代用 鏡用足す。
                        }
                    }

                    if (img_no <= KEY_DIR_SC_DN)
                    {
                        // The alternate set at image_ptn+16 is used when the position equals
                        // gchr_object_x/y, except for image 1 while mini_map_wait is nonzero, or
                        // when any bit of 2112 is set.
                        if ((app.gchr_x[num] == app.gchr_object_x[num] && app.gchr_y[num] == app.gchr_object_y[num] &&
                            (app.gchr_image_num[num] != 1 || app.mini_map_wait == 0)) ||
                            (app.gchr_flg[num] & 2112) != 0)
                        {
                            work = chr_pat_get_sub(app, app.image_ptn[img_no] + 16, draw_flg, app.gchr_ptn_cnt[num]);
                        }
                    }

                    if ((img_no >= 1 && img_no <= KEY_DIR_ALL) ||
                        (img_no == KEY_DIR_ALL || img_no == KEY_DIR_ALL || img_no == KEY_DIR_ALL))
                    {
                        // atr 1 is passed to the draw for these images, except KEY_DIR_ALL itself
                        // or when flag 1073741824 is set.
                        if (img_no != KEY_DIR_ALL && (app.gchr_flg[num] & 1073741824) == 0)
                        {
                            atr = 1;
                        }
                    }

                    // The half flag is set only for this draw and the copies after it, and it is
                    // cleared at the end so other draws are not affected.
                    chr_draw_scale_half_flg = 1;
                    gchr_draw_chr(app, target_num, size_x, size_y, (short)work, alpha, scl_x, atr, z_ofs);

                    if (app.gchr_blend_add_cnt[num] != 0) //加算スクリーンにコピー
                    {
                        shared_data.alpha_mode = 1;
                        for (i = 0; i < app.gchr_blend_add_cnt[num]; i++)
                        {
                            gchr_draw_chr(app, target_num, size_x, size_y, (short)work, (app.gchr_blend_add_num[num] * alpha / 100), scl_x, 0, 0);
                        }
                        shared_data.alpha_mode = 0;
                    }
                    app.trans_mode = 0;
                    chr_draw_scale_half_flg = 0;
                }
            }
        }
    }
    /// <summary>
    /// ﾊﾟﾀｰﾝﾌﾟﾗｽ(念のためメソッド化)
    /// </summary>
    /// <param name="app"></param>
    /// <param name="num"> キャラno</param>
    void gchr_cnt_ctrl(GameLib app, int num)
    {
        // The counter advances only for characters that gchr_disp would not skip.
        if ((app.gchr_flg[num] & KEY_DIR_18) == 0)
        {
            gchr_ptn_add(app, num, 1);
        }
    }

    void gchr_ptn_add(GameLib app, int num, int add)
    {
        // Images whose pattern entry has bit 32768 set, or characters with the USER_KEY_BUTTON_MAX
        // flag, keep their current frame.
        if ((app.image_ptn[app.gchr_image_num[num]] & 32768) == 0)
        {
            if ((app.gchr_flg[num] & USER_KEY_BUTTON_MAX) == 0)
            {
                if ((app.gchr_flg[num] & 16777216) != 0)
                {
                    add *= 2;
                }						//ファイル半分時には2倍速度
                // The counter wraps at KEY_DIR_26, and flag 16777216 doubles the step.
                app.gchr_ptn_cnt[num] = (sbyte)((app.gchr_ptn_cnt[num] + add) % KEY_DIR_26);
                // Each chr_ptn_tbl row has 4 slots per facing, and each slot covers 10 counter
                // steps. Counter 30 with facing 1 reads slot 4+3=7. A -1 entry marks the end of
                // the cycle, so the counter restarts at 0.
                if (chr_ptn_tbl[app.image_ptn[app.gchr_image_num[num]]][app.gchr_muki[num] * 4 + app.gchr_ptn_cnt[num] / 2 / 5] == -1)
                {
                    app.gchr_ptn_cnt[num] = 0;
                }
            }
        }
    }

    //セリフ位置の設定(100)
    void fukidasi_ctrl(GameLib app, int mode)
    {
        // Mode -1 clears all 190 slots, and any other mode clears the slots stored with that mode.
        // Mode 100 is also a timer tick for the remaining slots.
        for (int i = 0; i < 190; i++)
        {
            if (app.gchr_fuk_mode[i] == (sbyte)mode || mode == -1)
            {		// モードが一致
                app.gchr_fuk[i] = -1;		// 吹き出し無し
                app.gchr_fuk_move_cnt[i] = 0;
            }
            else if (mode == 100 &&
                app.gchr_fuk[i] != -1 && app.gchr_fuk_mode[i] < 100)
            {
                // A live slot with a mode below 100 counts down once per tick unless its low byte
                // is 254 or 253. A mode of 3 is removed on the fourth tick. The move counter also
                // counts down toward 0.
                if ((short)(app.gchr_fuk_mode[i] & 255) != 254 && (short)(app.gchr_fuk_mode[i] & 255) != 253)
                {
                    app.gchr_fuk_mode[i]--;
                    if (app.gchr_fuk_mode[i] < 0)
                    {
                        app.gchr_fuk_mode[i] = -1;
                        app.gchr_fuk[i] = -1;
                    }
                }
                if (app.gchr_fuk_move_cnt[i] > 0)
                { app.gchr_fuk_move_cnt[i]--; }
            }
        }         // 吹き出し番号スライド run
    }

    //吹き出しの演習
    void fukidasi_draw(GameLib app)
    {
        int j, i, wk, x, y;
        int[] pri_ptn = { 0, 1, 2, 3 };
        int[,] pri_ofs = { { 0, 0 }, { 0, 0 }, { 0, 4 }, { 0, 0 }, { 0, 0 } };
        int[] pri_hensu = { 3, 4, 3, 2 };
        // Characters are visited from the highest index down. Only live, on-screen, shown
        // characters with an image get a bubble.
        for (j = app.eveChrCnt - 1; j >= 0; j--)
        {
            if (gchr_chk_life(app, j) && chk_scr_area(app, j, app.gchr_x[j], app.gchr_y[j], 0) && (app.gchr_flg[j] & KEY_DIR_18) == 0)
            {
                // ※イベントスクリプトでメッセージ番号と参照テーブルを指定して表示
                if (app.gchr_image_num[j] != 0)
                {
                    //	キャラへの吹き出し再生分はすべてここでやる
                    //	キャラの周囲の描画は-30の所でやる
                    wk = check_up_ptn(app, j);
                    if (wk != -1)
                    {
                        x = app.gchr_x[j] - app.scr_x + app.map_write_ofx + app.map_stop_err_ofx- screen_ofx + 3;
                        y = app.gchr_y[j] - app.scr_y + app.map_write_ofy - screen_ofy;
                        y -= (int)(app.gchr_z[j] / 4096f);
                        i = 0;
                        // Pattern 135 is drawn 60 pixels above the character. The content drawn on
                        // it comes from row wk-1 of hukidasi_ptn_tbl and switches between two
                        // columns every 4 frames when the second column is not -1.
                        draw_ptn(app, 135, x, y - 60 - i);
                        // The content is drawn only while gchr_fuk_move_cnt is 0, so it stays
                        // hidden while the mark animation at 462 is running or has settled.
                        if (app.gchr_fuk_move_cnt[j] == 0)
                        {
                            int pic_num = hukidasi_ptn_tbl[wk - 1, 0];
                            if (hukidasi_ptn_tbl[wk - 1, 1] != -1)
                            {
                                pic_num = hukidasi_ptn_tbl[wk - 1, app.sysTim / 4 % 2];
                            }

                            draw_ptn(app, pic_num, x + 1, y - 60 - i);
                        }
                    }
                }
                // This mark shows only with no script lock, no message wait, and the player less
                // than 120 away. Moving out of range resets the counter to 0, so the animation
                // plays again on the next approach.
                if ((app.gchr_flg[j] & 2097152) != 0)
                {
                    // 会話が始ったら「！」ﾏｰｸ
                    if (!Scr_lock_chk(app))
                    {	// イベント実行中側帯
                        if (app.scr_msg_wait == 0)
                        {	// メッセージが待ち状態の時　kowaza
                            if (get_distance(app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], app.gchr_x[j], app.gchr_y[j]) < 120)
                            {
                                // The counter starts at 12 and counts down each frame. On reaching
                                // 0 it becomes -1, which means settled.
                                if (app.gchr_fuk_move_cnt[j] == 0)
                                {
                                    app.gchr_fuk_move_cnt[j] = 12;
                                }
                                else if (app.gchr_fuk_move_cnt[j] > 0)
                                {
                                    app.gchr_fuk_move_cnt[j] --;
                                    if (app.gchr_fuk_move_cnt[j] == 0)
                                    {
                                        app.gchr_fuk_move_cnt[j] = -1;
                                    }
                                }
                                x = app.gchr_x[j] - app.scr_x + app.map_write_ofx + app.map_stop_err_ofx - screen_ofx;
                                y = app.gchr_y[j] - app.scr_y + app.map_write_ofy - screen_ofy;
                                y -= (int)(app.gchr_z[j] / 4096f);
                                if (app.gchr_fuk_move_cnt[j] > 0)
                                {
                                    // 3 - cnt/4%4 gives pattern 0 at 12, 1 at 8, 2 at 4 and 3 at
                                    // 1-3. After settling, the mark switches between patterns 3
                                    // and 4 every 4 frames. pri_ofs lifts pattern 2 by 4 pixels.
                                    wk = pri_ptn[3 - app.gchr_fuk_move_cnt[j] / 4 % 4];
                                    draw_ptn(app, 131 + wk, x - pri_ofs[wk, 0], y - 60 - pri_ofs[wk, 1]);
                                }
                                else
                                {
                                    wk = pri_hensu[app.sysTim / 4 % 2];
                                    draw_ptn(app, 131 + wk, x - pri_ofs[wk, 0], y - 60 - pri_ofs[wk, 1]);
                                }

                                // The 137 overlay is added once the pattern reaches 3 or the
                                // animation has settled.
                                if (wk >= 3 || app.gchr_fuk_move_cnt[j] <= 0)
                                {
                                    draw_ptn(app, 137, x, y - 60);
                                }
                            }
                            else
                            {
                                app.gchr_fuk_move_cnt[j] = 0;
                            }
                        }
                    }
                }
            }
        }
    }

    int check_up_ptn(GameLib app, int chr_num)
    {
        // Later sources override earlier ones. First an event number e reads scr_hensu[272+e-1],
        // where 0 means none. Then an explicit gchr_fuk replaces it, and being gchr_rinsetu_idx
        // forces 1. A negative index returns -1.
        int ret = -1;
        if (chr_num >= 0)
        {
            if (app.gchr_eve[chr_num] != 0)
            {
                ret = app.scr_hensu[272 + app.gchr_eve[chr_num] - 1];
                if (ret == 0) ret = -1;
            }
            if (app.gchr_fuk[chr_num] != -1)
            {
                ret = app.gchr_fuk[chr_num];
            }
            if (gchr_rinsetu_idx == chr_num)
            {
                ret = 1;
            }
        }
        return ret;
    }
}
