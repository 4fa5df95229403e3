/*
 * Builds the shop menu lists and advances the script message display, working only through fields
 * on the shared GameLib object. shop_menu_make fills parallel per-row arrays on app (names, item
 * ids, prices, buy counts, owned-slot indices) for one kind of menu, then resets cursor and touch
 * state. next_msg_set clears per-message flags and, when a message wait is pending, clears the
 * window; when the message index is -1 it also ends the conversation. scr_go wraps scr_go_sub,
 * blanking joyTrg and joyCnt during several countdowns and restoring them afterwards, so the
 * blanking reaches only that inner call.
 */
using UnityEngine;

public partial class gameSystem
{

    /// <summary>
    /// num selects the list kind: 1, 2, 7 or 9. Any other value leaves the lists empty but still
    /// runs the shared reset at the end. Rows are appended at index mnuMax, which starts at 0 and
    /// grows by one per row, so every parallel list shares the same row index.
    /// </summary>
    private void shop_menu_make(GameLib app, int num, int shop_no)
    {
        int num2 = 0;
        int num3 = 0;
        app.mnuMax = 0;
        app.selOdr = 0;
        // Stores the menu kind for later use. Case 9 overwrites it with 0.
        app.scr_hensu[462] = (short)num;
        switch (num)
        {
        case 1:

            while (num2 < 330)
            {
                // An item is listed only when its bit for shop_no is set, e.g. shop_no 2 tests
                // mask 4.
                if ((item_shop_tbl[num2] & (1 << shop_no)) != 0)
                {
                    // A second filter on the item's flag word depends on scr_hensu[464]. Value 0
                    // accepts any of bits 0xb0, value 1 any of bits 0x107, and any other value
                    // lists nothing from this loop.
                    if ((app.scr_hensu[464] == 0 && (item_dat_tbl[num2][0] & 0xb0) != 0) || (app.scr_hensu[464] == 1 && (item_dat_tbl[num2][0] & 0x107) != 0))
                    {
                        app.menu_one_page_data[(int)app.mnuMax] = gameSystem.item_nam_tbl[num2];
                        app.have_item_list[(int)app.mnuMax] = 0;
                        app.shop_item_list[(int)app.mnuMax] = (short)num2;
                        app.shop_price_list[(int)app.mnuMax] = item_price_tbl[num2];
                        app.shop_buy_num_list[(int)app.mnuMax] = 0;
                        app.mnuMax += 1;
                    }
                }
                num2++;
            }
            if (app.scr_hensu[464] == 1)
            {
                // Appends three more rows from scr_hensu[2015 + shop_no*3 + i]. The low byte is an
                // offset from item 90 and the high byte is passed to get_wep_param.
                for (num2 = 0; num2 < 3; num2++)
                {
                    int num5 = (short)(app.scr_hensu[2015 + (shop_no * 3) + num2] & 0xff);
                    int num4 = (short)((app.scr_hensu[2015 + (shop_no * 3) + num2] >> 8) & 0xff);
                    app.menu_one_page_data[(int)app.mnuMax] = gameSystem.item_nam_tbl[90 + num5];
                    // Unlike table rows, which store 0, these rows store 150 plus their slot
                    // index.
                    app.have_item_list[(int)app.mnuMax] = (short)(((shop_no * 3) + num2) + 150);
                    app.shop_item_list[(int)app.mnuMax] = (short)(90 + num5);
                    app.shop_price_list[(int)app.mnuMax] = item_price_tbl[90 + num5];
                    // Raises the price by base * param / 6 using integer division, e.g. base 600
                    // and param 2 gives 600 + 200 = 800.
                    app.shop_price_list[(int)app.mnuMax] += (app.shop_price_list[(int)app.mnuMax] * this.get_wep_param(app, num4, 1)) / 6;
                    app.shop_buy_num_list[(int)app.mnuMax] = 0;
                    app.mnuMax += 1;
                }
            }
            app.shop_mode = 0;
            app.shop_all_price = 0;
            app.shop_buy_all_wepon = 0;
            app.selSubMnu = 0;
            break;
        case 2:

            app.selGrp = 0;
            app.selOdr = 0;
            // A sell type of 0 takes the owned-weapon branch; any other value takes the item
            // branch.
            app.shop_sell_type = (sbyte)(app.scr_hensu[0x1c0] - 1);
            if (app.shop_sell_type == 0)
            {
                // Collects the indices of owned slots whose value is not -1. They are sorted
                // before prices are read, so each price matches its sorted row.
                for (num2 = 0; num2 < this.get_now_wep_have_max(app); num2++)
                {
                    if (app.scr_hensu[0x749 + num2] != -1)
                    {
                        app.have_item_list[(int)(app.mnuMax++)] = (short)num2;
                    }
                }
                this.wep_sort_list(app, app.have_item_list, 0, app.mnuMax);
                for (num2 = 0; num2 < app.mnuMax; num2++)
                {
                    // The low byte of the slot value plus 90 gives the item table index.
                    num3 = (short)(app.scr_hensu[0x749 + app.have_item_list[num2]] & 0xff) + 90;
                    app.shop_item_list[num2] = (short)num3;
                    if (item_price_tbl[num3] >= 0)
                    {
                        // Sell price is half the base plus 5% per slot, e.g. base 1000 with 2
                        // slots gives 500 + 500*10/100 = 550. A negative base gives -1, but the
                        // row stays listed.
                        app.shop_price_list[num2] = item_price_tbl[num3] / 2;
                        app.shop_price_list[num2] += (app.shop_price_list[num2] * (this.get_wep_slot_num(app, (short)((app.scr_hensu[0x749 + app.have_item_list[num2]] >> 8) & 0xff)) * 5)) / 100;
                    }
                    else
                    {
                        app.shop_price_list[num2] = -1;
                    }
                    app.shop_buy_num_list[num2] = 0;
                }
            }
            else
            {
                // Lists owned items whose flag word has bit 0 clear. mnuMax advances only inside
                // the price check, so an item with a negative price gets no row: the next match
                // overwrites its slot.
                for (num2 = 0; num2 < 330; num2++)
                {
                    if (app.scr_flg[720 + num2] != 0 && (item_dat_tbl[num2][0] & 1) == 0)
                    {
                        app.menu_one_page_data[(int)app.mnuMax] = gameSystem.item_nam_tbl[num2];
                        app.shop_item_list[(int)app.mnuMax] = (short)num2;
                        if (item_price_tbl[num2] >= 0)
                        {
                            app.shop_price_list[(int)app.mnuMax] = item_price_tbl[num2] / 2;
                            app.shop_buy_num_list[(int)app.mnuMax] = 0;
                            app.mnuMax += 1;
                        }
                    }
                }
                // A second pass covers 0x3e items with ids from 330 upward, flagged in
                // scr_flg[600+i], with the same half-price and skip rule.
                for (num2 = 0; num2 < 0x3e; num2++)
                {
                    if (app.scr_flg[600 + num2] != 0)
                    {
                        app.shop_item_list[(int)app.mnuMax] = (short)(num2 + 330);
                        app.menu_one_page_data[(int)app.mnuMax] = gameSystem.item_nam_tbl[(int)app.shop_item_list[(int)app.mnuMax]];
                        if (item_price_tbl[(int)app.shop_item_list[(int)app.mnuMax]] >= 0)
                        {
                            app.shop_price_list[(int)app.mnuMax] = item_price_tbl[(int)app.shop_item_list[(int)app.mnuMax]] / 2;
                            app.shop_buy_num_list[(int)app.mnuMax] = 0;
                            app.mnuMax += 1;
                        }
                    }
                }
            }
            app.shop_mode = 1;
            app.shop_all_price = 0;
            app.shop_buy_all_wepon = 0;
            app.sftKeyChg2 = 0x1e;
            break;
        case 7:
            // The guild table is read as (price, item id) pairs, giving Length/2 rows. Only the
            // first 0x1c pairs are used while scr_hensu[371] is 0.
            num2 = item_guild_shop_tbl.Length / 2;
            if (app.scr_hensu[371] == 0)
            {
                num2 = 0x1c;
            }
            num3 = 0;
            app.shop_mode = 4;
            while (num3 < num2)
            {
                app.menu_one_page_data[(int)app.mnuMax] = gameSystem.item_nam_tbl[(int)item_guild_shop_tbl[(num3 * 2) + 1]];
                app.shop_item_list[(int)app.mnuMax] = item_guild_shop_tbl[(num3 * 2) + 1];
                app.shop_price_list[(int)app.mnuMax] = item_guild_shop_tbl[num3 * 2];
                app.shop_buy_num_list[(int)app.mnuMax] = 0;
                app.mnuMax += 1;
                num3++;
            }
            app.shop_all_price = 0;
            app.shop_buy_all_wepon = 0;
            break;
        case 9:
            // One row per row of kakin_item_para: column 2 holds the item id and column 0 the
            // price.
            num2 = gameSystem.kakin_item_para.GetLength(0);
            for (num3 = 0; num3 < num2; num3++)
            {
                app.menu_one_page_data[(int)app.mnuMax] = gameSystem.item_nam_tbl[(int)gameSystem.kakin_item_para[num3, 2]];
                app.shop_item_list[(int)app.mnuMax] = gameSystem.kakin_item_para[num3, 2];
                app.shop_price_list[(int)app.mnuMax] = gameSystem.kakin_item_para[num3, 0];
                app.shop_buy_num_list[(int)app.mnuMax] = 0;
                app.mnuMax += 1;
            }
            app.shop_mode = 8;
            app.shop_all_price = 0;
            app.shop_buy_all_wepon = 0;
            app.selSubMnu = 0;
            app.scr_hensu[462] = 0;
            break;
        default:
            break;
        }
        // Runs for every num, including unmatched ones. Flick and touch init run only after the
        // lists and mnuMax are final.
        app.shop_sel_flg = 0;
        app.shop_sel_wait = 0;
        app.menu_csr = 0;
        app.menu_idx_start = 0;
        app.player_max = (sbyte)this.player_num_get(app);
        menu_flick_init(app);
        page_window_touch_init(app);
    }
    /// <summary>
    /// 次メッセージのセット
    /// </summary>
    private void next_msg_set(GameLib app, int snd_flg)
    {
        //最後のメッセージ音声、効果音、bgm情報を取り出す
        app.scr_voice_req_flg_bk = app.scr_voice_req_flg;
        // The voice flag is copied to its backup before all request flags are zeroed, so the last
        // message's voice request survives in scr_voice_req_flg_bk.
        app.scr_snd_req_flg = app.scr_bgm_req_flg = app.scr_voice_req_flg = 0;

        app.mes_vib_flg = 0;
        app.mes_gold_flg = 0;
        app.mes_medal_flg = 0;
        app.mes_clear_save_flg = 0;
        app.mes_kakin_point_flg = 0;
        app.bup_not_clr = false;
        isDisableMessageSound = false;
        isGetItemTbox = false;
        // Effect drawing state is kept while mov_next_flg is set.
        if (!app.mov_next_flg)
        {
            app.efe_draw_flg = 0;
            app.efe_draw_key_wait = 0;
        }
        app.msg_null_flg = 1;
        // The main work happens only while a message wait is pending. Otherwise the only step is
        // resetting a positive scr_msg_spd to 0.
        if (0 != app.scr_msg_wait)
        {
            // Phase 13 delays input by 3 through joy_wait; other phases hold flips for 2.
            if (app.gamPha == 13)
            {
                app.joy_wait = 3L;
            }
            else
            {
                app.not_flip_cnt = 2;
            }
            app.mes_fuki_bit = 0;
            app.mes_flg_bit = app.mes_hen_bit = app.mes_befe_bit = app.item_set_flg = app.item_clr_flg = app.top_msg_set_flg = app.tefe_set_flg = 0;
            app.mes_flg_hen_rnd_bit = app.mes_flg_hen_rnd_cnt = 0;
            app.old_scr_msg_wait = 1;
            // scr_msg_clr is called with the wait mode saved before it and restored after it, so
            // the mode in force before the clear is kept.
            int scr_msg_wait_md = app.scr_msg_wait_mode;
            //メッセージウィンドウを消去する。
            scr_msg_clr(app, 0);
            app.scr_msg_wait_mode = scr_msg_wait_md;
            // An index of -1 ends the conversation: window, bust-up, name plate and speech-bubble
            // state are all reset.
            if (app.scr_msg_idx == -1)
            {
                app.scr_hensu[0x105] = -1;
                app.scr_hensu[0x106] = -1;
                app.cptDrw &= ~0x08;
                if (app.scr_hensu[258] == 0)
                {
                    app.map_rewrite_flg = 1;
                }
                app.name_win_cod = 999;
                bup_set(app, 0, 3);
                app.yad_plate_flg = 0;
                app.scr_msg_disp_up_flg = 0;
                app.scr_msg_win_put_flg = 0;
                fukidasi_ctrl(app, 0xfd);
                app.scr_msg_fuki_cancel_flg = 0;
                app.scr_msg_fuki_pos_x = 0;
                // Restores the event character's facing only if it is not the player, its flag
                // bits 0xc0 are clear and its image number is in 0..0x2a.
                if ((((app.eve_chr_num != app.plyIdx) && ((app.gchr_flg[app.eve_chr_num] & 0xc0) == 0)) && (app.gchr_image_num[app.eve_chr_num] >= 0)) && (app.gchr_image_num[app.eve_chr_num] <= 0x2a))
                {
                    app.gchr_muki[app.eve_chr_num] = app.gchr_make_muki[app.eve_chr_num];
                }
                // Phase 10 frees image 4 and invalidates bup_read_idx. Phase 13 frees the control
                // images and, if loaded, image 34.
                if (app.gamPha == 10)
                {
                    app.not_flip_cnt = 3;
                    image_delete(app, 4);
                    app.bup_read_idx = -1;
                }
                else if (app.gamPha == 13)
                {
                    ctl_img_free(app);
                    if (shared_data.all_img[34] != -1)
                    {
                        image_delete(app, 34);
                    }
                }
                // If more than one character is still moving, or one is moving with no
                // after-event, the wait is set to 3 instead of finishing; otherwise scr_flg[13] is
                // cleared.
                if ((app.move_chr_cnt > 0) && ((app.move_aft_eve == -1) || (app.move_chr_cnt > 1)))
                {
                    app.scr_msg_wait = 3;
                }
                else if (app.scr_flg[13] != 0)
                {
                    app.scr_flg[13] = 0;
                }
                app.scr_unprotect_flg = 0;
                // -33 clears only bit 0x20 of sys_window_flg.
                shared_data.sys_window_flg &= -33;
                app.ply_next_pos_wait = 5;
                app.scr_hensu[0x1df] = 0;
                // Saves with mode 3 when sp_chr_save_chk is nonzero and scr_hensu[422] is 0,
                // clearing game_q_save_flg first.
                if ((this.sp_chr_save_chk(app) != 0) && (app.scr_hensu[422] == 0))
                {
                    this.game_q_save_flg = 0L;
                    this.game_save(app, this.now_get_game_time(app), this.now_get_sys_game_time(app), 3);
                }
                app.player_walk_end_flg_bk = 0;
                app.player_walk_end_flg = 0;
                // Recomputes the talk target from the player's position and move direction.
                app.bk_talk_id = this.talk_chk(app, app.plyIdx, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], app.gchr_move_muki[app.plyIdx], 0);
                app.scr_voice_req_flg = 0;
                app.scr_tbox_msg_flg = 0;
                app.mini_map_draw_wait = 3;
                clearUpdateBustupPosition();
                clearUpdateBustupPosition();
            }
            // These two checks run for any pending wait, whether or not the conversation ended.
            this.mes_worp_chk(app);
            this.msg_jmp_chk(app);
            app.scr_now_chk_msg = -1;
            app.tbox_wep_idx = 0;
        }
        else if (app.scr_msg_spd > 0)
        {
            app.scr_msg_spd = 0;
        }
    }

    /// <summary>
    /// メッセージ描画フラグをクリアする
    /// </summary>
    private void cptDraw_clr(GameLib app, bool bupNotClr)
    {
        // Clears the msgFlg bits. Because 0x200 is set afterwards, it stays set even when msgFlg
        // contains it.
        app.cptDrw &= ~app.msgFlg;
        if (bupNotClr)
        {
            app.cptDrw |= 0x200;
        }
    }

    /// <summary>
    /// メッセージ表示
    /// </summary>
    private int scr_go(GameLib app, int mode)
    {
        // When the draw count turns nonzero after a call where it was zero, input is blanked for
        // the next 3 calls.
        if ((app.scr_msg_draw_cnt_old == 0) && (app.scr_msg_draw_cnt != 0))
        {
            app.spc_key_zero_cnt_time = 3;
        }
        // The real input is saved here and restored before return, so blanking affects only
        // scr_go_sub.
        long joyTrg = app.joyTrg;
        long joyCnt = app.joyCnt;
        if (app.not_key_zero_cnt_time > 0)
        {
            app.not_key_zero_cnt_time--;
            // While the previous draw count was zero, this countdown is capped at 10.
            if ((app.scr_msg_draw_cnt_old == 0) && (app.not_key_zero_cnt_time > 10))
            {
                app.not_key_zero_cnt_time = 10;
            }
        }
        // Counts consecutive calls with no drawing, stopping at 2.
        if (app.scr_msg_draw_cnt_old == 0)
        {
            if (app.not_scr_msg_draw_cnt < 2)
            {
                app.not_scr_msg_draw_cnt++;
            }
        }
        else
        {
            app.not_scr_msg_draw_cnt = 0;
        }
        int scr_msg_put_cnt = app.scr_msg_put_cnt;
        // Arms a 2-call input blank when nothing has been put yet, the other countdown is idle and
        // fewer than 2 idle calls have passed.
        if (((app.scr_msg_put_cnt <= 0) && (app.not_key_zero_cnt_time == 0)) && (app.not_scr_msg_draw_cnt < 2))
        {
            app.key_zero_cnt_time = 2;
        }
        if ((app.key_zero_cnt_time > 0) || ((app.scr_msg_draw_flg_cnt != 0) && (app.scr_msg_draw_flg_cnt_max > 0)))
        {
            if (app.scr_msg_draw_flg_cnt_max > 0)
            {
                app.scr_msg_draw_flg_cnt_max--;
            }
            app.key_zero_cnt_time--;
            app.joyTrg = 0L;
            app.joyCnt = 0L;
        }
        if (app.spc_key_zero_cnt_time > 0)
        {
            app.spc_key_zero_cnt_time--;
            app.joyTrg = 0L;
            app.joyCnt = 0L;
        }
        // The skip countdown blanks input only while msg_null_flg is 0.
        if ((app.msg_null_flg == 0) && (this.msg_skip_wait > 0))
        {
            this.msg_skip_wait--;
            app.joyTrg = 0L;
            app.joyCnt = 0L;
        }
        int num3 = this.scr_go_sub(app, mode);
        // When this call puts the final character, 2 more calls of input blanking are added.
        if ((scr_msg_put_cnt != app.scr_msg_cnt_max) && (app.scr_msg_put_cnt == app.scr_msg_cnt_max))
        {
            this.msg_skip_wait += 2;
        }
        // Marks the message as recorded and sets scr_msg_draw_chk to 0x3e7 once it is fully put
        // and the check is 0.
        if (((app.scr_msg_record == 0) || (scr_msg_put_cnt != app.scr_msg_cnt_max)) && (((app.scr_msg_put_cnt != 0) && (app.scr_msg_put_cnt == app.scr_msg_cnt_max)) && (app.scr_msg_draw_chk == 0)))
        {
            app.scr_msg_record = 1;
            app.scr_msg_draw_chk = 0x3e7;
        }
        app.joyTrg = joyTrg;
        app.joyCnt = joyCnt;
        // Shifts this call's draw count into the old value and zeroes it, so the next call
        // compares against it.
        app.scr_msg_draw_cnt_old = app.scr_msg_draw_cnt;
        app.scr_msg_draw_cnt = 0;
        return num3;
    }





}
