/**
 * [Ulysses]メイン動作処理
 */

using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

//[Ulysses]システム＋イベントメイン動作処理
public partial class gameSystem
{
    /// <summary>
    /// Sets up characters in numbered slots of the per-slot arrays on the GameLib object, tracks
    /// which treasure boxes are open, and draws character sprites from pattern tables. gchr_Chara
    /// turns tile coordinates into position units, applies warp and continue overrides for the
    /// player slot, and then hands each character to a helper chosen by its image number, character
    /// type and move type. Treasure-box state is kept as bits in 16-bit words from scr_hensu[481],
    /// indexed through the per-map offset and count arrays, which are read after get_map_item_init
    /// is called. Front-most characters are queued by top_draw_chr_req and drawn later by
    /// top_draw_chr_disp, which restores each one's saved trans_mode. gchr_draw_chr takes the
    /// opaque path only for fully opaque draws and the alpha path otherwise.
    /// </summary>
    private int[] map_item_max_sum;
    /// <summary>
    /// Box count per map; a box index at or above this value is ignored by the open, close and
    /// check routines.
    /// </summary>
    private int[] map_item_max_tbl;

    //キャラクター配置
    private void gchr_Chara(GameLib app, int num, short x, short y, short image_num, sbyte muki, sbyte char_type, sbyte move_type, short char_hp, short char_str, short char_def1, short char_def2, short char_spd, sbyte char_think, sbyte char_dam, sbyte char_alp, short char_eve, sbyte char_ang)
    {
        // Row char_think - 1 is used for char_think 1 to 8: the first value is ORed into gchr_flg
        // and the second into gchr_flg2; zero adds no think bits.
        int[][] think_flg_tbl = new int[][] {
            new int[] { 64, 0 },
            new int[] { 256, 0 },
            new int[] { 128, 0 },
            new int[] { 128, 8 },
            new int[] { 192, 8 },
            new int[] { 2097152, 0 },
            new int[] { 4194304, 0 },
            new int[] { 8388608, 0 }
        };
        // Slots 190 and above are skipped entirely.
        if (num >= 190) {
            return;
        }
        // Tiles are 60 position units, so tile 3 becomes 180.
        x *= 60;
        y *= 60;

        //ワープ後のプレイヤー位置
        if (num == app.plyIdx && app.worpFlg != 0) {
            // The map-given position and facing are kept in scr_hensu before any warp target
            // replaces them.
            app.scr_hensu[1272] = x;
            app.scr_hensu[1273] = y;
            app.scr_hensu[477] = muki;
            // A negative worpPosX means the map position is kept.
            if (app.worpPosX >= 0) {
                x = (short)app.worpPosX;
                y = (short)app.worpPosY;
                muki = app.worpMuki;
            }
            // Warp kinds 2 and 4 cancel the walk-in offset and set quick_save_flg to 2; worpFlg is
            // then cleared so this runs once per warp.
            if (app.worpFlg == 2 || app.worpFlg == 4) {
                app.worpWalk = 0;
                app.quick_save_flg = 2;
            }
            app.worpFlg = 0;
        }

        // gchr_spc is -1 unless char_type is 5, in which case it holds move_type; move types 5 and
        // 6 are remapped to type 4, move 1, so the char_type 4 branch below calls sp_chr_req for
        // them.
        app.gchr_spc[num] = -1;
        if (char_type == 5) {
            app.gchr_spc[num] = move_type;
            if (move_type == 5 || move_type == 6) {
                char_type = 4;
                move_type = 1;
            }
        }
        app.gchr_eve[num] = (sbyte)char_eve;
        app.gchr_flg[num] |= 1;
        app.gchr_image_num[num] = (short)(image_num & 255);
        app.gchr_ofs_x[num] = 0;
        app.gchr_ofs_y[num] = 0;
        // For image 62, char_hp goes to para1 and no offset is applied. For other images,
        // char_def2 and char_spd give a fine offset: above 100 it becomes a draw offset (130 gives
        // 30), otherwise it is added to the position.
        if (image_num == 62) {
            app.gchr_para1[num] = char_hp;
        } else {
            if (char_def2 > 100) {
                app.gchr_ofs_x[num] = (sbyte)(char_def2 - 100);
            } else {
                x += char_def2;
            }
            if (char_spd > 100) {
                app.gchr_ofs_y[num] = (sbyte)(char_spd - 100);
            } else {
                y += char_spd;
            }
        }

        // make_x and make_y keep the spawn point, which gchr_Reset returns the character to.
        short make_x = x;
        short make_y = y;
        app.gchr_make_x[num] = make_x;
        app.gchr_make_y[num] = make_y;
        app.gchr_make_muki[num] = app.gchr_muki[num] = app.gchr_move_muki[num] = muki;
        app.gchr_make_ang[num] = app.gchr_ang[num] = char_ang;
        app.gchr_move_type[num] = move_type;
        app.gchr_ptn_cnt[num] = 0;
        app.gchr_think_cnt[num] = 0;
        app.gchr_muki_chg[num] = app.gchr_act_cnt[num] = app.gchr_stp_cnt[num] = 0;
        app.gchr_old_x[num] = app.gchr_object_x[num] = app.gchr_x[num] = x;
        app.gchr_old_y[num] = app.gchr_object_y[num] = app.gchr_y[num] = y;
        app.gchr_char_type[num] = char_type;
        app.gchr_atr_type[num] = 1;
        // Image 62 gets a one-tile hit box; other images use char_str and char_def1 as tile
        // counts, so 2 gives 120 units.
        if (image_num == 62) {
            app.gchr_atr_size_x[num] = 60;
            app.gchr_atr_size_y[num] = 60;
        } else {
            app.gchr_atr_size_x[num] = char_str * 60;
            app.gchr_atr_size_y[num] = char_def1 * 60;
        }
        if (char_think != 0) {
            app.gchr_flg[num] |= think_flg_tbl[char_think - 1][0];
            app.gchr_flg2[num] |= think_flg_tbl[char_think - 1][1];
        }

        //半透明設定
        if (char_alp != 0) {
            // The byte is read unsigned. Values 101 to 255 set flag bit 30 and are reduced by 100,
            // so sbyte -106 reads as 150 and becomes 50.
            int alp = char_alp & 255;
            if (alp > 100) {
                char_alp = (sbyte)(alp - 100);
                app.gchr_flg[num] |= 1073741824;
            }
        }
        // Zero, negative or above-100 alpha becomes 100 (opaque), and 1 becomes 0, so 2 to 100
        // pass through unchanged.
        if (char_alp <= 0 || char_alp > 100) {
            char_alp = 100;
        } else if (char_alp == 1) {
            char_alp = 0;
        }
        app.gchr_alpha[num] = char_alp;

        // Image 62 is given 1 hp and special type 0; for other images, char_hp is used as the
        // special type and hp stays 0.
        if (image_num == 62) {
            app.gchr_spc_type[num] = 0;
            app.gchr_hp[num] = app.gchr_hp_max[num] = 1;
        } else {
            app.gchr_spc_type[num] = (sbyte)char_hp;
            app.gchr_hp[num] = app.gchr_hp_max[num] = 0;
        }
        // Default speeds; move types 10 to 13 lower both to 6 further down.
        app.gchr_spd[num] = 12;
        app.gchr_bas_spd[num] = 8;
        app.gchr_make_z[num] = app.gchr_old_z[num] = app.gchr_object_z[num] = app.gchr_z[num] = app.gchr_bef_z[num] = 0;
        app.gchr_add_pru[num] = 0;
        app.gchr_add_pru_cnt[num] = app.gchr_rot_add[num] = app.gchr_rot_add_frame[num] = 0;
        app.gchr_talk_flg[num] = -1;
        app.gchr_ang_idx[num] = 0;
        app.gchr_blend_add_cnt[num] = 0;

        // The player slot takes its position from the continue save when continue_flg is set;
        // otherwise a nonzero worpWalk shifts it back along its facing.
        if (num == app.plyIdx) {
            //プレイヤー
            app.con_mst_flg = 0;
            if (app.continue_flg != 0) {
                // scr_hensu 455 to 458 and 1271 hold the saved position, spawn point and facing,
                // which are written back below.
                x = app.scr_hensu[455];
                app.gchr_old_x[num] = app.gchr_object_x[num] = app.gchr_x[num] = x;
                y = app.scr_hensu[456];
                app.gchr_old_y[num] = app.gchr_object_y[num] = app.gchr_y[num] = y;
                make_x = app.scr_hensu[457];
                make_y = app.scr_hensu[458];
                muki = (sbyte)app.scr_hensu[1271];
                app.gchr_make_muki[num] = app.gchr_muki[num] = app.gchr_move_muki[num] = muki;
                app.gchr_make_ang[num] = app.gchr_ang[num] = 0;
                app.con_mst_flg = 1;
                app.continue_flg = 0;
                app.quick_save_cansel = 0;
                app.ply_old_x = x;
                app.ply_old_y = y;
            } else if (app.worpWalk != 0) {
                // Even facings move along x by (muki - 1) steps and odd ones along y by (2 - muki)
                // steps, each step worpWalk / 4 tiles: muki 2 with worpWalk 8 adds 120 to x, and
                // muki 1 adds 120 to y.
                if ((muki & 1) == 0) {
                    x += (short)((muki - 1) * (app.worpWalk / 4) * 60);
                    app.gchr_old_x[num] = app.gchr_object_x[num] = app.gchr_x[num] = x;
                } else {
                    y += (short)((2 - muki) * (app.worpWalk / 4) * 60);
                    app.gchr_old_y[num] = app.gchr_object_y[num] = app.gchr_y[num] = y;
                }
            }
            // While the map index in scr_hensu[460] is zero or negative, the player position is
            // also copied into scr_hensu 412 and 413.
            if (app.scr_hensu[460] <= 0) {
                app.scr_hensu[412] = app.gchr_x[app.plyIdx];
                app.scr_hensu[413] = app.gchr_y[app.plyIdx];
            }
            app.gchr_hp[num] = 1;
            app.gchr_hp_max[num] = 1;
            // The final position, spawn point and facing are stored, so a later continue restores
            // exactly this placement.
            app.scr_hensu[455] = x;
            app.scr_hensu[456] = y;
            app.scr_hensu[457] = app.gchr_make_x[app.plyIdx] = make_x;
            app.scr_hensu[458] = app.gchr_make_y[app.plyIdx] = make_y;
            app.scr_hensu[1271] = muki;
            // chara_worp runs on the settled position, before the player flags are set and before
            // gctrl_play_make builds the player.
            chara_worp(app, app.gchr_object_x[app.plyIdx], app.gchr_object_y[app.plyIdx], app.gchr_muki[app.plyIdx]);
            app.gchr_flg[num] |= 24576;
            app.gchr_atr_type[num] = 1;
            app.scr_hensu[404] = app.gchr_muki[app.plyIdx];
            gctrl_play_make(app, num);
        } else if (num == 1 && app.gchr_image_num[num] == 110) {
            //乗り物1
            x = world_ride_pos_get(app, 0, 0);
            // world_ride_pos_get with ride 0 and fields 0, 1 and 2 supplies x, y and facing; the
            // vehicle is used only when slot 1 has image 110.
            app.gchr_make_x[num] = app.gchr_old_x[num] = app.gchr_object_x[num] = app.gchr_x[num] = x;
            y = world_ride_pos_get(app, 0, 1);
            app.gchr_make_y[num] = app.gchr_old_y[num] = app.gchr_object_y[num] = app.gchr_y[num] = y;
            muki = (sbyte)world_ride_pos_get(app, 0, 2);
            app.gchr_make_muki[num] = app.gchr_muki[num] = app.gchr_move_muki[num] = muki;
            app.gchr_make_ang[num] = app.gchr_ang[num] = 0;
        } else if (num == 2 && app.gchr_image_num[num] == 111) {
            //乗り物2
            x = world_ride_pos_get(app, 1, 0);
            // Same as vehicle 1 with ride index 1, for slot 2 with image 111; it also sets flag
            // 64.
            app.gchr_make_x[num] = app.gchr_old_x[num] = app.gchr_object_x[num] = app.gchr_x[num] = x;
            y = world_ride_pos_get(app, 1, 1);
            app.gchr_make_y[num] = app.gchr_old_y[num] = app.gchr_object_y[num] = app.gchr_y[num] = y;
            muki = (sbyte)world_ride_pos_get(app, 1, 2);
            app.gchr_make_muki[num] = app.gchr_muki[num] = app.gchr_move_muki[num] = muki;
            app.gchr_make_ang[num] = app.gchr_ang[num] = 0;
            app.gchr_flg[num] |= 64;
        } else if (image_num == 62 || image_num == 60) {
            //宝箱
            if (app.tboxIdx == -1) {
                // The first box slot placed becomes tboxIdx, and later boxes are numbered from it,
                // so slot tboxIdx + 3 is box 3.
                app.tboxIdx = num;
            }
            int tbox_no = num - app.tboxIdx;
            int item_cnt = get_map_item_cnt(app, app.scr_hensu[460], app.scr_hensu[461]);
            // Only the first 32 boxes below the map's item count can show as open; open boxes get
            // the open picture and minimap mark -1, closed ones mark 3 and may swap to a closed
            // picture.
            if (tbox_no < 32 && tbox_no < item_cnt && tbox_open_chk(app, app.scr_hensu[460], tbox_no) != 0) {
                tbx_open_set(app, num);
                mini_map_point_set(app, x, y, app.gchr_atr_size_x[num], app.gchr_atr_size_y[num], -1);
            } else {
                ItemTbxPicChangeTbl pic_tbl = getClassItemTbxPicChangeTbl(app, num, 0);
                if (pic_tbl != null) {
                    app.gchr_image_num[num] = (short)pic_tbl.picCl;
                }
                mini_map_point_set(app, x, y, app.gchr_atr_size_x[num], app.gchr_atr_size_y[num], 3);
            }
            // char_dam - 1 is passed with the box number to map_item_max_add.
            map_item_max_add(app, char_dam - 1, tbox_no);
        } else if (char_type == 12) {
            mini_map_point_set(app, app.gchr_x[num], app.gchr_y[num], app.gchr_atr_size_x[num], app.gchr_atr_size_y[num], 2);
        } else if (char_type == 13) {
            // This assignment replaces any think bits set in gchr_flg2. Move types 0 to 2 mark a
            // warp, a lowest-slot mst_chr_idx and a lowest-slot obj_chr_idx; each becomes type 2,
            // move 1, flag 16, while other move types only get the flg2 value.
            app.gchr_flg2[num] = 2;
            switch (move_type) {
            case 0:
                app.worp_chr_idx = num;
                app.gchr_flg[num] |= 16;
                app.gchr_char_type[num] = 2;
                app.gchr_move_type[num] = 1;
                break;
            case 1:
                if (app.mst_chr_idx > num) {
                    app.mst_chr_idx = num;
                }
                app.gchr_flg[num] |= 16;
                app.gchr_char_type[num] = 2;
                app.gchr_move_type[num] = 1;
                break;
            case 2:
                if (app.obj_chr_idx > num) {
                    app.obj_chr_idx = num;
                }
                app.gchr_flg[num] |= 16;
                app.gchr_char_type[num] = 2;
                app.gchr_move_type[num] = 1;
                break;
            }
        } else if (char_type == 4) {
            sp_chr_req(app, num);
        } else if (move_type == 5) {
            mov_flor_init(app, num);
        } else if (move_type >= 10 && move_type <= 13) {
            app.gchr_hp[num] = 1;
            app.gchr_spd[num] = app.gchr_bas_spd[num] = 6;
        }
        // Height is read at the final position, after any player or vehicle override.
        gchr_hig_get(app, num, app.gchr_x[num], app.gchr_y[num]);
    }

    //宝箱を開いた絵にする
    private void tbx_open_set(GameLib app, int num)
    {
        // Closed-to-open picture pairs, ended by -1; a change-table entry takes priority, and an
        // image matching no pair gets picture 0.
        sbyte[][] pic_tbl = new sbyte[][] {
            new sbyte[] { 62, 63 },
            new sbyte[] { 60, 61 },
            new sbyte[] { -1, 0 }
        };
        sbyte open_pic = 0;
        ItemTbxPicChangeTbl change_tbl = getClassItemTbxPicChangeTbl(app, num, 0);
        if (change_tbl != null) {
            open_pic = (sbyte)change_tbl.picOp;
        } else {
            for (int i = 0; pic_tbl[i][0] != -1; i++) {
                if (app.gchr_image_num[num] == pic_tbl[i][0]) {
                    open_pic = pic_tbl[i][1];
                    break;
                }
            }
        }
        app.gchr_image_num[num] = (short)(open_pic & 255);
        // Flag bit 29 marks the box as shown open.
        app.gchr_flg[num] |= 536870912;
    }

    private void tbox_open(GameLib app, int map_num, int cnt)
    {
        // A sum of -1 means the map has no boxes. The flag number is cnt plus the map's offset;
        // with offset 20 and cnt 5 it is 25, giving word 1 and bit 9, so scr_hensu[482].
        if (map_item_max_sum[map_num] != -1) {
            if (map_item_max_tbl[map_num] <= cnt) {
                return;
            }
            int base_idx = 481;
            int flg_no = cnt + map_item_max_sum[map_num];
            int bit = flg_no % 16;
            int word = flg_no / 16;
            // The mask and the short cast keep each word at 16 bits.
            app.scr_hensu[base_idx + word] = (short)((app.scr_hensu[base_idx + word] & 65535 | 1 << bit) & 65535);
        }
    }

    private void tbox_all_close(GameLib app)
    {
        // Clears the flags of every box on maps 0 to 99.
        get_map_item_init(app);
        for (int map_num = 0; map_num < 100; map_num++) {
            for (int cnt = 0; cnt < map_item_max_tbl[map_num]; cnt++) {
                tbox_close(app, map_num, cnt);
            }
        }
    }

    private void tbox_close(GameLib app, int map_num, int cnt)
    {
        if (map_item_max_sum[map_num] != -1) {
            if (map_item_max_tbl[map_num] <= cnt) {
                return;
            }
            int base_idx = 481;
            int flg_no = cnt + map_item_max_sum[map_num];
            int bit = flg_no % 16;
            int word = flg_no / 16;
            // Clears the same bit that tbox_open sets.
            app.scr_hensu[base_idx + word] = (short)(app.scr_hensu[base_idx + word] & 65535 & ~(1 << bit) & 65535);
        }
    }

    private int tbox_open_chk(GameLib app, int map_num, int cnt)
    {
        // Returns 1 if the box's bit is set, else 0; maps without boxes and out-of-range counts
        // give 0.
        get_map_item_init(app);
        if (map_item_max_sum[map_num] == -1) {
            return 0;
        }
        // A nonzero scr_hensu[480] requests a reset: all flags are cleared once and the request is
        // dropped before the bit is read.
        if (app.scr_hensu[480] != 0) {
            tbox_all_close(app);
            app.scr_hensu[480] = 0;
        }
        if (map_item_max_tbl[map_num] <= cnt) {
            return 0;
        }
        int base_idx = 481;
        int flg_no = cnt + map_item_max_sum[map_num];
        int bit = flg_no % 16;
        int word = flg_no / 16;
        if (app.scr_hensu[480] != 0) {
            tbox_all_close(app);
        }
        if ((app.scr_hensu[base_idx + word] & 65535 & 1 << bit) != 0) {
            return 1;
        }
        return 0;
    }

    private int tbx_open_num_get(GameLib app, int map_num)
    {
        int open_num = 0;
        get_map_item_init(app);
        // Each check calls get_map_item_init again through tbox_open_chk.
        for (int cnt = 0; cnt < map_item_max_tbl[map_num]; cnt++) {
            if (tbox_open_chk(app, map_num, cnt) != 0) {
                open_num++;
            }
        }
        return open_num;
    }

    private bool gchr_chk_life(GameLib app, int num)
    {
        // Mask 17 tests bits 0 and 4: flags 1 give true, while 17 or 0 give false.
        if ((app.gchr_flg[num] & 17) == 1) {
            return true;
        }
        return false;
    }

    private void gchr_Reset(GameLib app, int num)
    {
        // The hit attribute is cleared at the current area before the character is moved, and it
        // is not set again here.
        set_hit_atr(app, app.gchr_object_x[num], app.gchr_object_y[num], app.gchr_atr_size_x[num], app.gchr_atr_size_y[num], false);
        app.gchr_old_x[num] = app.gchr_object_x[num] = app.gchr_x[num] = app.gchr_make_x[num];
        app.gchr_old_y[num] = app.gchr_object_y[num] = app.gchr_y[num] = app.gchr_make_y[num];
        app.gchr_muki[num] = app.gchr_move_muki[num] = app.gchr_make_muki[num];
        app.gchr_ang[num] = app.gchr_make_ang[num];
    }

    //最前面描画キャラ
    private void top_draw_chr_init(GameLib app)
    {
        // Empties the front-most draw queue.
        app.top_draw_cnt = 0;
    }

    private void top_draw_chr_req(GameLib app, int idx, int x, int y, short pat, int alpha, int rgb_alpha, int kage, int img_mode)
    {
        // The queue holds two entries; extra requests are dropped. The trans_mode in force at
        // request time is stored with each entry.
        if (app.top_draw_cnt < 2) {
            int cnt = app.top_draw_cnt;
            app.top_draw_idx[cnt] = idx;
            app.top_draw_x[cnt] = x;
            app.top_draw_y[cnt] = y;
            app.top_draw_pat[cnt] = pat;
            app.top_draw_alpha[cnt] = alpha;
            app.top_draw_rgb_alpha[cnt] = rgb_alpha;
            app.top_draw_kage[cnt] = kage;
            app.top_draw_mode[cnt] = app.trans_mode;
            app.top_draw_img_mode[cnt] = (short)img_mode;
            app.top_draw_cnt++;
        }
    }

    private void top_draw_chr_disp(GameLib app)
    {
        for (int i = 0; i < app.top_draw_cnt; i++) {
            // Each entry restores its own trans_mode, and it is reset to 0 after the loop.
            app.trans_mode = app.top_draw_mode[i];
            // Image mode 0 draws at half scale and 2 at full scale through the character routines;
            // any other mode draws the pattern number directly with draw_ptn_sub2.
            if (app.top_draw_alpha[i] == 100 && app.top_draw_rgb_alpha[i] == 100) {
                if (app.top_draw_img_mode[i] == 0 || app.top_draw_img_mode[i] == 2) {
                    if (app.top_draw_img_mode[i] == 0) {
                        chr_draw_scale_half_flg = 1;
                    }
                    draw_chr(app, app.top_draw_idx[i], app.top_draw_x[i], app.top_draw_y[i], app.top_draw_pat[i], app.top_draw_kage[i], 0);
                    chr_draw_scale_half_flg = 0;
                } else {
                    draw_ptn_sub2(app, app.top_draw_pat[i], app.top_draw_x[i], app.top_draw_y[i], 100, 100, 0, app.top_draw_alpha[i], app.top_draw_rgb_alpha[i], 0, 0, 0, 0, 0, 0);
                }
            } else if (app.top_draw_img_mode[i] == 0 || app.top_draw_img_mode[i] == 2) {
                if (app.top_draw_img_mode[i] == 0) {
                    chr_draw_scale_half_flg = 1;
                }
                draw_chr_alpha(app, app.top_draw_idx[i], app.top_draw_x[i], app.top_draw_y[i], app.top_draw_pat[i], app.top_draw_alpha[i], app.top_draw_rgb_alpha[i], app.top_draw_kage[i], 0);
                chr_draw_scale_half_flg = 0;
            } else {
                draw_ptn_sub2(app, app.top_draw_pat[i], app.top_draw_x[i], app.top_draw_y[i], 100, 100, 0, app.top_draw_alpha[i], app.top_draw_rgb_alpha[i], 0, 0, 0, 0, 0, 0);
            }
        }
        app.trans_mode = 0;
    }

    //キャラ描画(半透明)
    private void draw_chr_alpha(GameLib app, int idx, int x, int y, short pat, int alpha, int rgb_alpha, int kage, int kage_ofy)
    {
        int w, h, ofs_x, ofs_y;
        int clip_l, clip_r;
        int rot_x, rot_y, rot, flags;
        int scale = 100;
        // chr_ptn holds six values per pattern: source x, source y, width, height, x offset and y
        // offset.
        pat *= 6;
        h = chr_ptn[pat + 3];
        ofs_x = chr_ptn[pat + 4];
        ofs_y = chr_ptn[pat + 5];
        w = chr_ptn[pat + 2];
        clip_l = -screen_ofx;
        clip_r = app.scr_put_dot_size_x;
        // Only the horizontal extent is tested; when zoomed, the visible range widens by half a
        // screen on each side.
        if (layer_zoom[1] != 1f || zoom_normal_flg != 0) {
            clip_l = -screen_ofx - screen_width / 2;
            clip_r = app.scr_put_dot_size_x + screen_width / 2;
        }
        if (x - ofs_x + w > clip_r) {
            w = clip_r - (x - ofs_x);
            if (w <= 0) {
                return;
            }
        } else if (x - ofs_x + w <= clip_l) {
            return;
        }
        x += app.scr_ofs_x;
        y += app.scr_ofs_y;
        if (kage != 0) {
            // The shadow, pattern 260, is drawn at 70 percent of the sprite's alpha, so alpha 50
            // gives 35.
            int kage_alpha = 70 * alpha / 100;
            draw_ptn_sub2(app, 260, x + 8 - ofs_x, y + 35 + kage_ofy, 100, 100, 0, kage_alpha, 100, 0, 0, 0, 0, 0, 0);
        }
        if (app.trans_mode == 4) {
            shared_data.sprite_hanten_flg = 1;
        }
        rot_x = rot_y = 0;
        // The low two bits of trans_mode give a rotation in 90-degree steps about the sprite
        // centre, and mode 4 sets the mirror flag.
        rot = app.trans_mode & 3;
        if (rot != 0) {
            w = chr_ptn[pat + 2];
            rot *= 90;
            rot_x = w / 2;
            rot_y = h / 2;
        }
        flags = 0;
        if (shared_data.alpha_mode == 1) {
            flags = 4096;
        }
        // A half-scale flag of 1 draws at 50 percent and 2 at 30 percent.
        if (chr_draw_scale_half_flg != 0) {
            scale = 50;
            if (chr_draw_scale_half_flg == 2) {
                scale = 30;
            }
        }
        SprReqSub(shared_data.all_img[idx], x - ofs_x, y - ofs_y, chr_ptn[pat], chr_ptn[pat + 1], chr_ptn[pat + 2], h, rot_x, rot_y, scale, scale, rot, -1, flags, alpha, rgb_alpha);
        // The mirror flag is cleared after each draw so it does not carry over to the next sprite.
        shared_data.sprite_hanten_flg = 0;
    }

    //キャラ描画
    private void draw_chr(GameLib app, int idx, int x, int y, short pat, int kage, int kage_ofy)
    {
        int w, h, ofs_x, ofs_y;
        pat *= 6;
        h = chr_ptn[pat + 3];
        ofs_x = chr_ptn[pat + 4];
        ofs_y = chr_ptn[pat + 5];
        w = chr_ptn[pat + 2];
        // When title_jump is nonzero, clipping and scroll offsets are skipped and the given
        // coordinates are used as they are.
        if (app.title_jump == 0) {
            int clip_l = -screen_ofx;
            int clip_r = app.scr_put_dot_size_x;
            if (layer_zoom[1] != 1f || zoom_normal_flg != 0) {
                clip_l = -screen_ofx - screen_width / 2;
                clip_r = app.scr_put_dot_size_x + screen_width / 2;
            }
            if (x - ofs_x + w > clip_r) {
                w = clip_r - (x - ofs_x);
                if (w <= 0) {
                    return;
                }
            } else if (x - ofs_x + w <= clip_l) {
                return;
            }
            x += app.scr_ofs_x;
            y += app.scr_ofs_y;
        }
        if (kage != 0) {
            draw_ptn_sub2(app, 260, x + 8 - ofs_x, y + 35 + kage_ofy, 100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
        }
        if (app.trans_mode == 4) {
            shared_data.sprite_hanten_flg = 1;
        }
        // Only images of type 1 are drawn, and always at full opacity.
        if (app.img_type_tbl[idx] == 1) {
            IdrawImageNumCut(idx, x - ofs_x, y - ofs_y, chr_ptn[pat], chr_ptn[pat + 1], chr_ptn[pat + 2], h);
        }
        shared_data.sprite_hanten_flg = 0;
    }

    private void draw_chr_trans(GameLib app, int idx, int x, int y, short[] tbl, int flg, int alpha)
    {
        int h = tbl[3];
        int ofs_x = tbl[4];
        int ofs_y = tbl[5];
        // Flag 8 mirrors the image; for type 2 images, flags 1 to 64 map to trans modes 1 to 7 and
        // any other value maps to 0.
        if (flg == 8) {
            shared_data.sprite_hanten_flg = 1;
        }
        if (app.img_type_tbl[idx] == 1) {
            IdrawImageNumCut(idx, x - ofs_x, y - ofs_y, tbl[0], tbl[1], tbl[2], h);
        } else if (app.img_type_tbl[idx] == 2) {
            switch (flg) {
            case 1:
                app.trans_mode = 1;
                break;
            case 2:
                app.trans_mode = 2;
                break;
            case 4:
                app.trans_mode = 3;
                break;
            case 8:
                app.trans_mode = 4;
                break;
            case 16:
                app.trans_mode = 5;
                break;
            case 32:
                app.trans_mode = 6;
                break;
            case 64:
                app.trans_mode = 7;
                break;
            default:
                app.trans_mode = 0;
                break;
            }
            int draw_x = x - ofs_x;
            int draw_y = y - ofs_y;
            int draw_w = tbl[2];
            int draw_h = tbl[3];
            // Negative positions are clipped to 0 by shrinking the size, and odd modes swap width
            // and height.
            if (draw_x < 0) {
                draw_w += draw_x;
                draw_x = 0;
            }
            if (draw_y < 0) {
                draw_h += draw_y;
                draw_y = 0;
            }
            if (app.trans_mode == 1 || app.trans_mode == 3 || app.trans_mode == 5 || app.trans_mode == 7) {
                int tmp = draw_w;
                draw_w = draw_h;
                draw_h = tmp;
            }
            if (draw_w > 0 && draw_h > 0) {
                app.trans_mode = 0;
            }
        }
        shared_data.sprite_hanten_flg = 0;
    }

    private void draw_chr_tbl(GameLib app, int idx, int x, int y, short[] tbl)
    {
        int h = tbl[3];
        int ofs_x = tbl[4];
        int ofs_y = tbl[5];
        // Draws like draw_chr from a caller-supplied six-value table, without clipping, scroll
        // offset or shadow.
        if (app.img_type_tbl[idx] == 1) {
            IdrawImageNumCut(idx, x - ofs_x, y - ofs_y, tbl[0], tbl[1], tbl[2], h);
        }
    }

    //キャラのパターン番号取得
    private int chr_pat_get(GameLib app, int chr, int muki, int cnt)
    {
        // image_ptn gives the character's pattern entry, which chr_pat_get_sub resolves to a
        // frame.
        int pat = app.image_ptn[chr];
        pat = chr_pat_get_sub(app, pat, muki, cnt);
        return pat;
    }

    private int chr_pat_get_sub(GameLib app, int pat, int muki, int cnt)
    {
        // With bit 15 clear, the table holds four frames per facing, each lasting 10 counts: muki
        // 2 with cnt 25 reads index 10. With bit 15 set, the low 15 bits are the pattern number
        // itself.
        if ((pat & 32768) == 0) {
            pat = chr_ptn_tbl[pat][muki * 4 + cnt / 2 / 5];
        } else {
            pat &= 32767;
        }
        return pat;
    }

    private void gchr_draw_chr(GameLib app, int idx, int x, int y, short pat, int alpha, int rgb_alpha, int kage, int kage_ofy)
    {
        // The opaque path is taken only when both alphas are 100 and alpha_mode is not 1.
        if (alpha == 100 && rgb_alpha == 100 && shared_data.alpha_mode != 1) {
            draw_chr(app, idx, x, y, pat, kage, kage_ofy);
            return;
        }
        draw_chr_alpha(app, idx, x, y, pat, alpha, rgb_alpha, kage, kage_ofy);
    }
}
