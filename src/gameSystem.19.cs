/*
 * Runs one frame of the shop item screen for the buying, selling and other shops picked by
 * app.shop_mode, driven by the input bit masks in app.joyTrg, app.joyCnt and app.joyOldOffTrg.
 * Progress is kept in app.shop_sel_flg: 0 is the item list, non-zero values below 11 show a
 * quantity drum, values from 11 up to KEY_DIR_8 ask a yes/no question answered in app.selAsk,
 * KEY_DIR_7 asks whether to leave with a pending order, and KEY_DIR_8 or above show a result until
 * dismissed. Each row's pending count lives in app.shop_buy_num_list beside a running total in
 * app.shop_all_price and a pending weapon count in app.shop_buy_all_wepon. Confirming walks every
 * row with a positive count, adds or removes the items, moves the currency for the mode and then
 * rebuilds or resets the list.
 */
using UnityEngine;

public partial class gameSystem
{
    /// <summary>
    /// Handles one call's worth of input for the current app.shop_sel_flg value. Most branches
    /// return right after changing that state, so the new state's own input handling first runs on
    /// the next call.
    /// </summary>
    private void select_shop_item(GameLib app, int mode)
    {
        // Every branch below leaves the page size at 8 rows. pageArg1 and pageArg2 are the only
        // values that vary: they change when the selling shop (mode 1) lists items rather than
        // weapons (shop_sell_type not 0). Both are passed to page_window_touch_ctrl in the list
        // branch.
        int pageSize = 8;
        int tapAction = 0;
        int pageArg1 = KEY_DIR_8;
        int pageArg2 = KEY_DIR_22;
        if (app.shop_mode == 1)
        {
            if (app.shop_sell_type != 0)
            {
                pageArg1 = KEY_DIR_2;
                pageArg2 = KEY_DIR_12;
            }
            else
            {
                pageSize = 8;
            }
        }
        else if (app.shop_mode == 0 && app.scr_hensu[464] == 1)
        {
            pageSize = 8;
        }
        // Sets bit 4096 of app.cptDrw on every call. Both routes that leave the shop clear the
        // same bit with the mask -4097, which is its bitwise complement.
        app.cptDrw |= 4096;
        // While a dialog is open (dialogFlg not 0), the call sets that bit and handles no input at
        // all.
        if (app.dialogFlg == 0)
        {
            // Touch shortcuts are read only when none of the held bits in mask 1225 are set in
            // joyCnt. This block only records a result in tapAction or in the selection fields,
            // and the state branches below carry out the action. tapAction 1 marks a repeated tap
            // on the same target, and 10 marks a tap on one of the two group buttons.
            if ((app.joyCnt & 1225L) == 0L)
            {
                // In the list state, and only while the list is not scrolling sideways, the
                // weapon-selling shop (mode 1, sell type 0) lets soft keys 128 and 127 or the
                // touch buttons in mask 50331648 pick group 0 or 1. The touch index minus 10 gives
                // the group number. Every path ends with tapAction 10, whether or not the group
                // changed.
                if (app.shop_sel_flg == 0 && app.menu_pos_spd_x == 0)
                {
                    if (app.shop_mode == 1 && app.shop_sell_type == 0)
                    {
                        if (IsButtonDownSoftKey(128, true))
                        {
                            if (app.selGrp != 0)
                            {
                                app.selGrp = 0;
                            }
                            tapAction = 10;
                        }
                        else if (IsButtonDownSoftKey(127, true))
                        {
                            if (app.selGrp != 1)
                            {
                                app.selGrp = 1;
                            }
                            tapAction = 10;
                        }
                        else if ((app.joyTrg & 50331648L) != 0L)
                        {
                            int keyIdx = get_sc_key_idx(app.joyTrg & 50331648L) - 10;
                            if (app.selGrp != keyIdx)
                            {
                                app.selGrp = keyIdx;
                                tapAction = 10;
                            }
                            else
                            {
                                tapAction = 10;
                            }
                        }
                    }
                }
                else if ((int)app.shop_sel_flg < 11)
                {
                    // In the quantity states (non-zero and below 11), releasing a touch button in
                    // mask 51539607552 selects option index minus KEY_DIR_6 in selMnu. A new
                    // option reinitialises the selector. With touch_mode 0 it only plays a sound;
                    // otherwise one tap both selects and confirms by setting tapAction 1. Tapping
                    // the option that is already selected confirms it.
                    if ((app.joyOldOffTrg & 51539607552L) != 0L)
                    {
                        int keyIdx = get_sc_key_idx(app.joyOldOffTrg & 51539607552L) - KEY_DIR_6;
                        if (app.selMnu != keyIdx)
                        {
                            app.selMnu = keyIdx;
                            sel_ctrl_init(app, 1, (int)app.selMnu, 2);
                            if (touch_mode == 0)
                            {
                                snd_req_sub(app, KEY_DIR_9, 1);
                            }
                            else
                            {
                                tapAction = 1;
                            }
                        }
                        else
                        {
                            tapAction = 1;
                        }
                    }
                }
                else if ((int)app.shop_sel_flg < KEY_DIR_8 && (app.joyOldOffTrg & 51539607552L) != 0L)
                {
                    // In the yes/no states, the released button index minus KEY_DIR_6 becomes the
                    // answer in selAsk and is confirmed in the same call through tapAction 1.
                    app.selAsk = (sbyte)(get_sc_key_idx(app.joyOldOffTrg & 51539607552L) - KEY_DIR_6);
                    tapAction = 1;
                }
            }
            // The _KEY_DIR_SOFT1 trigger steps back one level and is ignored while the list
            // scrolls sideways. The state handling below is the else branch of this test, so none
            // of it runs in a call where this trigger fires.
            if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L && app.menu_pos_spd_x == 0)
            {
                snd_req_sub(app, KEY_DIR_10, 1);
                if ((int)app.shop_sel_flg < KEY_DIR_8)
                {
                    // From the leave question (KEY_DIR_7), this returns straight to the list and
                    // keeps the pending order.
                    if ((int)app.shop_sel_flg == KEY_DIR_7)
                    {
                        app.shop_sel_flg = 0;
                        return;
                    }
                    // In key mode, stepping back from the list or a quantity drum with a non-zero
                    // total first asks the leave question instead of going on. In tap mode, or
                    // with a zero total, the code below runs without asking.
                    if (!app.tap_key_select && app.shop_all_price != 0 && (int)app.shop_sel_flg < 11)
                    {
                        app.shop_sel_flg = KEY_DIR_7;
                        return;
                    }
                    // From the list, the shop is left. Mode 8 returns to its own top menu.
                    // Otherwise the exit target is written into scr_hensu: slot 437 equal to 3
                    // takes a separate route, modes 2 to 7 use KEY_DIR_18, and the rest use
                    // KEY_DIR_11 plus shop_sel_wait 3. A 'yes' to the leave question below repeats
                    // this same four-way exit line for line.
                    if (app.shop_sel_flg == 0)
                    {
                        if (app.shop_mode == 8)
                        {
                            this.returnKakinTopMenu(app);
                            app.sftKeyChg = 3;
                            // When kakin_shop_flg is set, the menu cursor is placed on entry 9
                            // after the return.
                            if (app.kakin_shop_flg != 0)
                            {
                                app.selMnu = 9;
                            }
                        }
                        else if (app.scr_hensu[437] == 3)
                        {
                            app.scr_hensu[462] = 0;
                            app.scr_hensu[437] = 1;
                            app.not_flip_cnt = 1;
                        }
                        else if (app.shop_mode == 4 || app.shop_mode == 5 || app.shop_mode == 6 || app.shop_mode == 7 || app.shop_mode == 3 || app.shop_mode == 2)
                        {
                            app.scr_hensu[254] = KEY_DIR_18;
                            app.scr_hensu[251] = 1;
                            app.not_flip_cnt = 3;
                        }
                        else
                        {
                            app.scr_hensu[254] = KEY_DIR_11;
                            app.scr_hensu[251] = 1;
                            app.not_flip_cnt = 3;
                            app.shop_sel_wait = 3;
                            app.scr_flg[KEY_DIR_12] = 0;
                        }
                        // Both exit routes set map_rewrite_flg and clear the cptDrw bit set at the
                        // top of the call before returning.
                        app.map_rewrite_flg = 1;
                        app.cptDrw &= -4097;
                        return;
                    }
                    // In tap mode, a yes/no state steps back to its quantity drum by subtracting
                    // the 11 that was added on entry, so 12 goes back to 1. The weapon-selling
                    // shop is excluded because it enters its question by setting KEY_DIR_SC_UP
                    // directly, not by adding 11.
                    if ((app.shop_mode != 1 || app.shop_sell_type != 0) && (int)app.shop_sel_flg >= 11 && (int)app.shop_sel_flg < KEY_DIR_8 && app.tap_key_select)
                    {
                        app.shop_sel_flg -= 11;
                        return;
                    }
                    // Every other step back returns to the list. In tap mode outside weapon
                    // selling, the row under the cursor loses its count and the total and pending
                    // weapon count are zeroed. In key mode, the counts on all rows are kept.
                    app.selOdr = 0;
                    app.shop_sel_flg = 0;
                    if (app.shop_mode == 1 && app.shop_sell_type == 0)
                    {
                        if (app.selOdr != 0 && app.sys_save[KEY_DIR_17] == 0)
                        {
                            app.selOdr = 0;
                            return;
                        }
                    }
                    else if (app.tap_key_select)
                    {
                        app.shop_buy_num_list[(int)app.menu_csr] = 0;
                        app.shop_all_price = 0;
                        app.shop_buy_all_wepon = 0;
                        return;
                    }
                }
                else
                {
                    // From a result state (KEY_DIR_8 or above), the trigger simply returns to the
                    // list.
                    app.shop_sel_flg = 0;
                    return;
                }
            }
            else
            {
                // buyUnit is the number of units one step of the quantity drum stands for. Only
                // mode 8 uses a value other than 1, read from column 3 of kakin_item_para for the
                // cursor row, and only while the list is not scrolling.
                int buyUnit = 1;
                if (app.shop_mode == 8 && app.menu_pos_spd_x == 0)
                {
                    buyUnit = (int)gameSystem.kakin_item_para[(int)app.menu_csr, 3];
                }
                if ((int)app.shop_sel_flg != 0)
                {
                    if ((int)app.shop_sel_flg < KEY_DIR_8)
                    {
                        // The leave question. 'No' (selAsk 0) returns to the list with the order
                        // intact. 'Yes' leaves the shop by the same four-way route as the
                        // step-back from the list above.
                        if ((int)app.shop_sel_flg == KEY_DIR_7)
                        {
                            if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || tapAction != 0)
                            {
                                snd_req_sub(app, KEY_DIR_10, 1);
                                if (app.selAsk == 0)
                                {
                                    app.shop_sel_flg = 0;
                                    return;
                                }
                                if (app.shop_mode == 8)
                                {
                                    this.returnKakinTopMenu(app);
                                    app.sftKeyChg = 3;
                                    if (app.kakin_shop_flg != 0)
                                    {
                                        app.selMnu = 9;
                                    }
                                }
                                else if (app.scr_hensu[437] == 3)
                                {
                                    app.scr_hensu[462] = 0;
                                    app.scr_hensu[437] = 1;
                                    app.not_flip_cnt = 1;
                                }
                                else if (app.shop_mode == 4 || app.shop_mode == 5 || app.shop_mode == 6 || app.shop_mode == 7 || app.shop_mode == 3 || app.shop_mode == 2)
                                {
                                    app.scr_hensu[254] = KEY_DIR_18;
                                    app.scr_hensu[251] = 1;
                                    app.not_flip_cnt = 3;
                                }
                                else
                                {
                                    app.scr_hensu[254] = KEY_DIR_11;
                                    app.scr_hensu[251] = 1;
                                    app.not_flip_cnt = 3;
                                    app.shop_sel_wait = 3;
                                    app.scr_flg[KEY_DIR_12] = 0;
                                }
                                app.map_rewrite_flg = 1;
                                app.cptDrw &= -4097;
                                return;
                            }
                            else if ((app.joyTrg & 192L) != 0L)
                            {
                                // Bits 192 of joyTrg flip the answer: (selAsk + 1) & 1 turns 0
                                // into 1 and 1 into 0.
                                app.selAsk = (sbyte)((int)(app.selAsk + 1) & 1);
                                snd_req_sub(app, KEY_DIR_9, 1);
                                return;
                            }
                        }
                        else if ((int)app.shop_sel_flg < 11)
                        {
                            // The quantity drum reacts to joyCnt only while selMnu is not 0; with
                            // selMnu 0 it is fed 0 and stays put. The row's count and the total
                            // are rewritten from the chosen drum entry on every call, so they
                            // always match the drum.
                            app.itemIdx = this.dram_item_list_ctrl(app, 2, (app.selMnu == 0) ? 0L : app.joyCnt);
                            // In mode 8, drum entries are unit totals (multiples of buyUnit), so
                            // the price is the step price times the number of steps. With buyUnit
                            // 10 and entry 30, the total is 3 times the row price, while the count
                            // stored for the row is 30.
                            if (app.shop_mode == 8)
                            {
                                app.shop_buy_num_list[(int)app.menu_csr] = (short)app.have_item_list2[(int)app.itemIdx];
                                app.shop_all_price = app.shop_price_list[(int)app.menu_csr] * (int)(app.have_item_list2[(int)app.itemIdx] / (short)buyUnit);
                            }
                            else
                            {
                                app.shop_buy_num_list[(int)app.menu_csr] = (short)app.have_item_list2[(int)app.itemIdx];
                                app.shop_all_price = app.shop_price_list[(int)app.menu_csr] * (int)app.have_item_list2[(int)app.itemIdx];
                            }
                            // Confirming with selMnu 0 discards this row's order and returns to
                            // the list. Otherwise it moves to the matching yes/no state by adding
                            // 11, with the answer preset to 0.
                            if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || tapAction != 0)
                            {
                                snd_req_sub(app, KEY_DIR_10, 1);
                                if (app.selMnu == 0)
                                {
                                    app.shop_buy_num_list[(int)app.menu_csr] = 0;
                                    app.shop_all_price = 0;
                                    app.shop_buy_all_wepon = 0;
                                    app.shop_sel_flg = 0;
                                    return;
                                }
                                app.shop_sel_flg += 11;
                                app.selAsk = 0;
                                return;
                            }
                            else
                            {
                                // Bit 128 selects option 0 and bit 64 selects option 1, each
                                // reinitialising the selector. A sound plays only when selMnu
                                // actually changed.
                                int prevSelMnu = (int)app.selMnu;
                                if ((app.joyTrg & 128L) != 0L)
                                {
                                    app.selMnu = 0;
                                    sel_ctrl_init(app, 1, (int)app.selMnu, 2);
                                }
                                else if ((app.joyTrg & 64L) != 0L)
                                {
                                    app.selMnu = 1;
                                    sel_ctrl_init(app, 1, (int)app.selMnu, 2);
                                }
                                if (prevSelMnu != (int)app.selMnu)
                                {
                                    snd_req_sub(app, KEY_DIR_9, 1);
                                    return;
                                }
                            }
                        }
                        else if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || tapAction != 0)
                        {
                            // The answer is acted on only when selAsk is not negative: 1 carries
                            // out the transaction and 0 steps back.
                            if (app.selAsk >= 0)
                            {
                                snd_req_sub(app, KEY_DIR_10, 1);
                                if (app.selAsk == 1)
                                {
                                    // In mode 8, ShopCheatCheck runs before anything is applied.
                                    // When it returns true, the whole pending order is wiped, no
                                    // items or currency move, shop_cheat_flag stays true and the
                                    // state jumps to KEY_DIR_11.
                                    app.shop_cheat_flag = false;
                                    if (app.shop_mode == 8 && this.ShopCheatCheck(app))
                                    {
                                        app.shop_cheat_flag = true;
                                        app.shop_sel_flg = KEY_DIR_11;
                                        app.shop_all_price = 0;
                                        app.shop_buy_all_wepon = 0;
                                        // The wipe covers the whole shop_buy_num_list array, not
                                        // only the first mnuMax rows.
                                        int clearIdx = 0;
                                        while (clearIdx < app.shop_buy_num_list.Length)
                                        {
                                            app.shop_buy_num_list[clearIdx] = 0;
                                            clearIdx++;
                                        }
                                        return;
                                    }
                                    // Modes 0, 4 and 8 take currency, so the total is negated
                                    // before it is added to the balance below. Other modes add it
                                    // unchanged.
                                    if (app.shop_mode == 0 || app.shop_mode == 4 || app.shop_mode == 8)
                                    {
                                        app.shop_all_price *= -1;
                                    }
                                    // Applies every row below mnuMax that has a positive count,
                                    // then zeroes that count, so no row is applied twice.
                                    int idx = 0;
                                    while (idx < (int)app.mnuMax)
                                    {
                                        if ((int)app.shop_buy_num_list[idx] > 0)
                                        {
                                            // Modes 0, 4, 6 and 8 give items to the player. In
                                            // mode 8 key presses count steps, so the count is
                                            // multiplied by column 3 of kakin_item_para: 3 steps
                                            // of 5 give item_chk_cnt 15. In tap mode the count
                                            // already holds units from the drum, so the multiplier
                                            // stays 1.
                                            if (app.shop_mode == 0 || app.shop_mode == 4 || app.shop_mode == 6 || app.shop_mode == 8)
                                            {
                                                int unit = 1;
                                                if (app.shop_mode == 8)
                                                {
                                                    if (app.tap_key_select)
                                                    {
                                                        unit = 1;
                                                    }
                                                    else
                                                    {
                                                        unit = (int)gameSystem.kakin_item_para[idx, 3];
                                                    }
                                                }
                                                // In mode 0, a list entry of 150 or more is a
                                                // one-off weapon. bonusIdx is the entry minus 150,
                                                // the weapon id is the high byte of scr_hensu[2015 +
                                                // bonusIdx], and that weapon's parameters are copied
                                                // into the new weapon. Its bought mark is then set
                                                // as bit bonusIdx % 3 of scr_hensu[4320 + bonusIdx /
                                                // 3]: entry 157 gives bonusIdx 7, word 4322, bit
                                                // value 2. The list branch reads this bit to refuse
                                                // a second purchase.
                                                if (app.shop_mode == 0 && app.have_item_list[idx] >= 150)
                                                {
                                                    int bonusIdx = app.have_item_list[idx] - 150;
                                                    int wepId = (int)(app.scr_hensu[2015 + bonusIdx] >> 8 & 255);
                                                    this.add_have_wep_item(app, app.shop_item_list[idx], 0, new short[]
                                                    {
                                                        (short)this.get_wep_param(app, wepId, 1),
                                                        (short)this.get_wep_param(app, wepId, 10),
                                                        (short)this.get_wep_param(app, wepId, 2),
                                                        (short)this.get_wep_param(app, wepId, 11),
                                                        (short)this.get_wep_param(app, wepId, 3),
                                                        (short)this.get_wep_param(app, wepId, KEY_DIR_SC_UP),
                                                        (short)this.get_wep_param(app, wepId, 4),
                                                        (short)this.get_wep_param(app, wepId, KEY_DIR_SC_DN),
                                                        (short)this.get_wep_param(app, wepId, 5)
                                                    });
                                                    app.scr_hensu[4320 + bonusIdx / 3] |= (short)(1 << bonusIdx % 3);
                                                }
                                                else
                                                {
                                                    app.item_chk_cnt = (int)app.shop_buy_num_list[idx] * unit;
                                                    this.item_chk(app, (int)app.shop_item_list[idx], 1);
                                                }
                                            }
                                            else if (app.shop_mode == 1 || app.shop_mode == 5 || app.shop_mode == 7)
                                            {
                                                // Modes 1, 5 and 7 take items from the player.
                                                // Weapon selling deletes by the weapon slot index
                                                // stored in have_item_list with flag 0, and after
                                                // the loop calls del_have_wep_item_list again with
                                                // -1 and 1. Other sales go through item_chk with
                                                // flag 0.
                                                if (app.shop_mode == 1 && app.shop_sell_type == 0)
                                                {
                                                    this.del_have_wep_item_list(app, (int)app.have_item_list[idx], 0);
                                                }
                                                else
                                                {
                                                    app.item_chk_cnt = (int)app.shop_buy_num_list[idx];
                                                    this.item_chk(app, (int)app.shop_item_list[idx], 0);
                                                }
                                            }
                                            app.shop_buy_num_list[idx] = 0;
                                        }
                                        idx++;
                                    }
                                    // Currency moves once for the whole order. Modes outside 4 to
                                    // 8 use hen_gold_add. Modes 4 and 6 adjust the value kept at
                                    // scr_hensu slot 416, and on a purchase (negative total) they
                                    // also add the amount spent to the counter at slot 1168,
                                    // capped at 99999999. Mode 8 uses kakin_dat_add.
                                    if (app.shop_mode != 4 && app.shop_mode != 5 && app.shop_mode != 6 && app.shop_mode != 7 && app.shop_mode != 8)
                                    {
                                        this.hen_gold_add(app, app.shop_all_price);
                                    }
                                    else if (app.shop_mode == 4 || app.shop_mode == 6)
                                    {
                                        this.sint_add(app, app.scr_hensu, 416, app.shop_all_price);
                                        if (app.shop_all_price < 0)
                                        {
                                            this.sint_add(app, app.scr_hensu, 1168, app.shop_all_price * -1);
                                            if (this.sint_get(app, app.scr_hensu, 1168) > 99999999)
                                            {
                                                this.sint_set(app, app.scr_hensu, 1168, 99999999);
                                            }
                                        }
                                    }
                                    else if (app.shop_mode == 8)
                                    {
                                        this.kakin_dat_add(app, app.shop_all_price, 0);
                                    }
                                    // Mode 8 requests a save of its shop data right after its
                                    // balance changed.
                                    if (app.shop_mode == 8)
                                    {
                                        this.requestSaveKakinShop(app, false);
                                    }
                                    // Clears the order summary; the per-row counts were already
                                    // zeroed in the loop. Mode 0 then shows its result state
                                    // KEY_DIR_8.
                                    app.selOdr = 0;
                                    app.shop_all_price = 0;
                                    app.shop_buy_all_wepon = 0;
                                    if (app.shop_mode == 0)
                                    {
                                        app.shop_sel_flg = KEY_DIR_8;
                                        return;
                                    }
                                    // The selling shop rebuilds its list from scratch because the
                                    // player's stock has changed. Weapon selling first makes the
                                    // closing del_have_wep_item_list call, then the list is reset
                                    // and mnuMax restarts at 0.
                                    if (app.shop_mode == 1)
                                    {
                                        if (app.shop_mode == 1 && app.shop_sell_type == 0)
                                        {
                                            this.del_have_wep_item_list(app, -1, 1);
                                        }
                                        this.have_item_list_reset(app);
                                        app.mnuMax = 0;
                                        // Weapon list: every slot below get_now_wep_have_max whose
                                        // scr_hensu[1865 + slot] is not -1 is added by its slot
                                        // index, and wep_sort_list then orders the entries.
                                        if (app.shop_sell_type == 0)
                                        {
                                            idx = 0;
                                            while (idx < this.get_now_wep_have_max(app))
                                            {
                                                if (app.scr_hensu[1865 + idx] != -1)
                                                {
                                                    app.have_item_list[(int)app.mnuMax++] = (short)idx;
                                                }
                                                idx++;
                                            }
                                            this.wep_sort_list(app, app.have_item_list, 0, (int)app.mnuMax);
                                            idx = 0;
                                            while (idx < (int)app.mnuMax)
                                            {
                                                // Each weapon's item number is its low byte plus 90.
                                                // The sell price is half the table price plus 5
                                                // percent of that half for each slot
                                                // get_wep_slot_num reports for the weapon id in the
                                                // high byte: table price 1000 with 2 slots gives 500
                                                // + 500 * 10 / 100 = 550. A negative table price
                                                // stores -1, which the list branch treats as
                                                // unsellable.
                                                int itemNo = (int)(app.scr_hensu[1865 + (int)app.have_item_list[idx]] & 255) + 90;
                                                app.shop_item_list[idx] = (short)itemNo;
                                                if (gameSystem.item_price_tbl[itemNo] >= 0)
                                                {
                                                    app.shop_price_list[idx] = gameSystem.item_price_tbl[itemNo] / 2;
                                                    app.shop_price_list[idx] += app.shop_price_list[idx] * (this.get_wep_slot_num(app, (short)(app.scr_hensu[1865 + (int)app.have_item_list[idx]] >> 8 & 255)) * 5) / 100;
                                                }
                                                else
                                                {
                                                    app.shop_price_list[idx] = -1;
                                                }
                                                app.shop_buy_num_list[idx] = 0;
                                                idx++;
                                            }
                                            app.selOdr = 0;
                                        }
                                        else
                                        {
                                            // Item list: ids 0 to 329 come from scr_flg[720 + id].
                                            // Ids whose item_dat_tbl flag bit 1 is set are
                                            // skipped; that same bit marks the items counted as
                                            // weapons elsewhere. Listed items sell for half their
                                            // table price. Ids with a negative price are left out,
                                            // because mnuMax only advances for listed items.
                                            idx = 0;
                                            while (idx < 330)
                                            {
                                                if (app.scr_flg[720 + idx] != 0 && (item_dat_tbl[idx][0] & 1) == 0)
                                                {
                                                    app.menu_one_page_data[(int)app.mnuMax] = gameSystem.item_nam_tbl[idx];
                                                    app.shop_item_list[(int)app.mnuMax] = (short)idx;
                                                    if (gameSystem.item_price_tbl[idx] >= 0)
                                                    {
                                                        app.shop_price_list[(int)app.mnuMax] = gameSystem.item_price_tbl[idx] / 2;
                                                        app.shop_buy_num_list[(int)app.mnuMax] = 0;
                                                        app.mnuMax += 1;
                                                    }
                                                }
                                                idx++;
                                            }
                                            // Ids 330 to 391 come from scr_flg[600 + idx]. The id
                                            // and name are written at slot mnuMax before the price
                                            // test, so an unsellable entry is simply overwritten
                                            // by the next one.
                                            idx = 0;
                                            while (idx < 62)
                                            {
                                                if (app.scr_flg[600 + idx] != 0)
                                                {
                                                    app.shop_item_list[(int)app.mnuMax] = (short)(idx + 330);
                                                    app.menu_one_page_data[(int)app.mnuMax] = gameSystem.item_nam_tbl[(int)app.shop_item_list[(int)app.mnuMax]];
                                                    if (gameSystem.item_price_tbl[(int)app.shop_item_list[(int)app.mnuMax]] >= 0)
                                                    {
                                                        app.shop_price_list[(int)app.mnuMax] = gameSystem.item_price_tbl[(int)app.shop_item_list[(int)app.mnuMax]] / 2;
                                                        app.shop_buy_num_list[(int)app.mnuMax] = 0;
                                                        app.mnuMax += 1;
                                                    }
                                                }
                                                idx++;
                                            }
                                        }
                                        // Keeps the page start valid for the shorter list. If the
                                        // list fits on one page, the start is 0. If the current
                                        // page runs past the end, the start snaps to mnuMax / 8 *
                                        // 8, and steps back a page with the cursor moved up one
                                        // when that equals mnuMax. With mnuMax 16 and start 16,
                                        // the start becomes 8; with mnuMax 13 and start 8, it
                                        // stays 8.
                                        if ((int)app.mnuMax <= pageSize)
                                        {
                                            app.menu_idx_start = 0;
                                        }
                                        else if ((int)(app.menu_idx_start + (short)pageSize) > (int)app.mnuMax)
                                        {
                                            app.menu_idx_start = (short)(app.mnuMax / pageSize * pageSize);
                                            if ((int)app.menu_idx_start == (int)app.mnuMax)
                                            {
                                                app.menu_idx_start -= (short)pageSize;
                                                app.menu_csr -= 1;
                                            }
                                        }
                                        // Pulls the cursor back onto the last entry; with an empty
                                        // list it is left where it is.
                                        while (app.mnuMax > 0 && (int)app.menu_csr >= (int)app.mnuMax)
                                        {
                                            app.menu_csr -= 1;
                                        }
                                        // The selling shop shows its result state KEY_DIR_9, mode
                                        // 4 uses KEY_DIR_11 and mode 8 uses KEY_DIR_15.
                                        app.selAsk = 0;
                                        app.shop_sel_flg = KEY_DIR_9;
                                        return;
                                    }
                                    if (app.shop_mode == 4)
                                    {
                                        app.shop_sel_flg = KEY_DIR_11;
                                        return;
                                    }
                                    if (app.shop_mode == 8)
                                    {
                                        app.shop_sel_flg = KEY_DIR_15;
                                        return;
                                    }
                                }
                                else
                                {
                                    // A 'no' answer. In tap mode outside weapon selling it returns
                                    // to the drum by subtracting 11; otherwise it returns to the
                                    // list with selOdr cleared and all counts kept.
                                    if ((app.shop_mode != 1 || app.shop_sell_type != 0) && app.tap_key_select)
                                    {
                                        app.shop_sel_flg -= 11;
                                        return;
                                    }
                                    app.selOdr = 0;
                                    app.shop_sel_flg = 0;
                                    return;
                                }
                            }
                        }
                        else if ((app.joyTrg & 192L) != 0L)
                        {
                            // Bits 192 flip the yes/no answer, as in the leave question.
                            app.selAsk = (sbyte)((int)(app.selAsk + 1) & 1);
                            snd_req_sub(app, KEY_DIR_9, 1);
                            return;
                        }
                    }
                    else if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || (app.joyOldOffTrg & _KEY_DIR_20) != 0L)
                    {
                        // Result states wait for the select trigger or a release of the
                        // _KEY_DIR_20 bit, then return to the list.
                        app.sftKeyChg = 3;
                        snd_req_sub(app, KEY_DIR_10, 1);
                        app.shop_sel_flg = 0;
                        return;
                    }
                }
                else
                {
                    // List state. sftKeyChg is 0 while the list scrolls sideways and 3 otherwise.
                    if (app.menu_pos_spd_x != 0)
                    {
                        app.sftKeyChg = 0;
                    }
                    else
                    {
                        app.sftKeyChg = 3;
                    }
                    // lastPageStart is the index of the first row on the last page. mnuMax 13
                    // gives 8. mnuMax 16 first gives 16, which equals mnuMax, so one page is taken
                    // off to give 8.
                    int lastPageStart = (int)(app.mnuMax / (short)pageSize * (short)pageSize);
                    if (lastPageStart == (int)app.mnuMax)
                    {
                        lastPageStart -= pageSize;
                    }
                    // menu_flick_chk is asked first, and 0 means it took no input, which gives the
                    // page buttons a chance. Results 2 and 3 start a flick to the first or the
                    // last page.
                    int touchResult = this.menu_flick_chk(app, (int)app.menu_idx_start, lastPageStart);
                    if (touchResult == 0)
                    {
                        // The page window receives the page count rounded up, (mnuMax + 7) / 8 for
                        // 8 rows (13 rows give 2), and the current page. A positive result is a
                        // 1-based page number. A different page starts a flick to it with a sound;
                        // the current page only reinitialises the window.
                        touchResult = this.page_window_touch_ctrl(app, 480, 428, pageArg1, pageArg2, ((int)app.mnuMax + pageSize - 1) / pageSize, (int)(app.menu_idx_start / (short)pageSize));
                        if (touchResult > 0)
                        {
                            if (touchResult - 1 != (int)(app.menu_idx_start / (short)pageSize))
                            {
                                snd_req_sub(app, KEY_DIR_10, 1);
                                this.menu_flick_set(app, touchResult - 1, (int)app.menu_idx_start, pageSize, 0);
                            }
                            else
                            {
                                this.page_window_touch_init(app);
                            }
                        }
                    }
                    else if (touchResult == 2)
                    {
                        this.menu_flick_set(app, 0, (int)app.menu_idx_start, pageSize, 1);
                    }
                    else if (touchResult == 3)
                    {
                        this.menu_flick_set(app, lastPageStart / pageSize, (int)app.menu_idx_start, pageSize, 1);
                    }
                    // List input is handled only while touchResult is still 0, that is when
                    // neither the flick check nor the page window used this call's input.
                    if (touchResult == 0)
                    {
                        if ((app.joyCnt & 1225L) == 0L)
                        {
                            // Releasing a touch row in mask 4177920 gives its slot on the page,
                            // and adding menu_idx_start turns that slot into a list index. Tapping
                            // a new row moves the cursor; tapping the cursor row again sets
                            // tapAction 1, which opens it below.
                            if ((app.joyOldOffTrg & 4177920L) != 0L)
                            {
                                int keyIdx = get_sc_key_idx(app.joyOldOffTrg & 4177920L) + (int)app.menu_idx_start;
                                if ((int)app.menu_csr != keyIdx)
                                {
                                    snd_req_sub(app, KEY_DIR_9, 1);
                                    app.menu_csr = (short)keyIdx;
                                }
                                else
                                {
                                    tapAction = 1;
                                }
                            }
                            else if ((app.joyCnt & _KEY_DIR_8) != 0L)
                            {
                                // While _KEY_DIR_8 is held in joyCnt, a row with a count loses one
                                // step: its price comes off the total and, for a weapon, one comes
                                // off the pending weapon count. A row at 0 is instead filled to
                                // the most the player can take.
                                if (app.shop_buy_num_list[(int)app.menu_csr] > 0)
                                {
                                    snd_req_sub(app, KEY_DIR_10, 1);
                                    app.shop_buy_num_list[(int)app.menu_csr] -= 1;
                                    app.shop_all_price -= app.shop_price_list[(int)app.menu_csr];
                                    if ((item_dat_tbl[(int)app.shop_item_list[(int)app.menu_csr]][0] & 1) != 0)
                                    {
                                        app.shop_buy_all_wepon -= 1;
                                    }
                                }
                                else
                                {
                                    // haveMax is the holding cap for the tests below: 99 by
                                    // default, column 4 of kakin_item_para in mode 8, and 1 for
                                    // mode 0's one-off weapon entries.
                                    int haveMax = 99;
                                    int cmpResult = 0;
                                    if (app.shop_mode == 8)
                                    {
                                        haveMax = (int)gameSystem.kakin_item_para[(int)app.menu_csr, 4];
                                    }
                                    else if (app.shop_mode == 0 && app.have_item_list[(int)app.menu_csr] >= 150)
                                    {
                                        haveMax = 1;
                                    }
                                    if (app.shop_mode != 1)
                                    {
                                        // Adds one step at a time until the next step is
                                        // unaffordable or a cap is reached. Affordability compares
                                        // the total plus one more price against scr_hensu slot 416
                                        // in mode 4, against kakin_dat_cmp in mode 8, and against
                                        // slot 469 otherwise; a negative result stops the loop.
                                        for (;;)
                                        {
                                            // unitNum is the step size in units for the cap tests:
                                            // 1 in every mode except 8.
                                            int unitNum = 1;
                                            if (app.shop_mode == 4)
                                            {
                                                cmpResult = this.sint_cmp(app, app.scr_hensu, 416, app.shop_all_price + app.shop_price_list[(int)app.menu_csr]);
                                            }
                                            else if (app.shop_mode == 8)
                                            {
                                                cmpResult = this.kakin_dat_cmp(app, app.shop_all_price + app.shop_price_list[(int)app.menu_csr]);
                                                unitNum = (int)gameSystem.kakin_item_para[(int)app.menu_csr, 3];
                                            }
                                            else
                                            {
                                                cmpResult = this.sint_cmp(app, app.scr_hensu, 469, app.shop_all_price + app.shop_price_list[(int)app.menu_csr]);
                                            }
                                            if (cmpResult < 0)
                                            {
                                                break;
                                            }
                                            // The caps work as follows. An item that is not a
                                            // weapon needs owned plus count times unitNum below
                                            // haveMax. A weapon under the default cap needs owned
                                            // weapons plus pending weapons below
                                            // get_now_wep_have_max, and a weapon with its own cap
                                            // needs both tests. With 95 owned, a cap of 99 and
                                            // unitNum 1, counts 0 to 3 pass, so the row ends at 4.
                                            if (((item_dat_tbl[(int)app.shop_item_list[(int)app.menu_csr]][0] & 1) == 0 && this.get_have_item_num(app, (int)app.shop_item_list[(int)app.menu_csr], 0) + (int)app.shop_buy_num_list[(int)app.menu_csr] * unitNum < haveMax) || ((item_dat_tbl[(int)app.shop_item_list[(int)app.menu_csr]][0] & 1) != 0 && haveMax == 99 && this.get_have_wep_num(app) + (int)app.shop_buy_all_wepon < this.get_now_wep_have_max(app)) || ((item_dat_tbl[(int)app.shop_item_list[(int)app.menu_csr]][0] & 1) != 0 && haveMax != 99 && this.get_have_wep_num(app) + (int)app.shop_buy_all_wepon < this.get_now_wep_have_max(app) && (int)app.shop_buy_num_list[(int)app.menu_csr] * unitNum < haveMax))
                                            {
                                                app.shop_buy_num_list[(int)app.menu_csr] += 1;
                                                app.shop_all_price += app.shop_price_list[(int)app.menu_csr];
                                                if ((item_dat_tbl[(int)app.shop_item_list[(int)app.menu_csr]][0] & 1) != 0)
                                                {
                                                    app.shop_buy_all_wepon += 1;
                                                }
                                                continue;
                                            }
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // The selling shop instead sets the row to everything the
                                        // player owns (get_have_item_num with flag 1) and adds
                                        // that many prices to the total.
                                        app.shop_buy_num_list[(int)app.menu_csr] = (short)this.get_have_item_num(app, (int)app.shop_item_list[(int)app.menu_csr], 1);
                                        app.shop_all_price += app.shop_price_list[(int)app.menu_csr] * (int)app.shop_buy_num_list[(int)app.menu_csr];
                                    }
                                    // The confirming sound plays only when the fill added at least
                                    // one step.
                                    if (app.shop_buy_num_list[(int)app.menu_csr] != 0)
                                    {
                                        snd_req_sub(app, KEY_DIR_10, 1);
                                    }
                                }
                            }
                            else if ((app.joyCnt & _KEY_DIR_9) != 0L)
                            {
                                // While _KEY_DIR_9 is held, the row grows by one step under the
                                // same affordability test and similar caps, or in the selling shop
                                // up to the owned amount. When no step fits, the row wraps to 0,
                                // taking its whole count times price, and its weapons, back out of
                                // the totals. The sound plays on every path.
                                int haveMax = 99;
                                int cmpResult = 0;
                                int unitNum = 1;
                                if (app.shop_mode != 1)
                                {
                                    if (app.shop_mode == 4)
                                    {
                                        cmpResult = this.sint_cmp(app, app.scr_hensu, 416, app.shop_all_price + app.shop_price_list[(int)app.menu_csr]);
                                    }
                                    else if (app.shop_mode == 8)
                                    {
                                        haveMax = (int)gameSystem.kakin_item_para[(int)app.menu_csr, 4];
                                        unitNum = (int)gameSystem.kakin_item_para[(int)app.menu_csr, 3];
                                        cmpResult = this.kakin_dat_cmp(app, app.shop_all_price + app.shop_price_list[(int)app.menu_csr]);
                                    }
                                    else if (app.shop_mode == 0 && app.have_item_list[(int)app.menu_csr] >= 150)
                                    {
                                        haveMax = 1;
                                        cmpResult = this.sint_cmp(app, app.scr_hensu, 469, app.shop_all_price + app.shop_price_list[(int)app.menu_csr]);
                                    }
                                    else
                                    {
                                        cmpResult = this.sint_cmp(app, app.scr_hensu, 469, app.shop_all_price + app.shop_price_list[(int)app.menu_csr]);
                                    }
                                }
                                snd_req_sub(app, KEY_DIR_10, 1);
                                if (app.shop_mode != 1 && cmpResult >= 0 && ((item_dat_tbl[(int)app.shop_item_list[(int)app.menu_csr]][0] & 1) == 0 && this.get_have_item_num(app, (int)app.shop_item_list[(int)app.menu_csr], 0) + (int)app.shop_buy_num_list[(int)app.menu_csr] * unitNum < haveMax || ((item_dat_tbl[(int)app.shop_item_list[(int)app.menu_csr]][0] & 1) != 0 && haveMax == 99 && this.get_have_wep_num(app) + (int)app.shop_buy_all_wepon < this.get_now_wep_have_max(app) || (item_dat_tbl[(int)app.shop_item_list[(int)app.menu_csr]][0] & 1) != 0 && haveMax != 99 && (int)app.shop_buy_num_list[(int)app.menu_csr] * unitNum < haveMax)))
                                {
                                    app.shop_buy_num_list[(int)app.menu_csr] += 1;
                                    app.shop_all_price += app.shop_price_list[(int)app.menu_csr];
                                    if ((item_dat_tbl[(int)app.shop_item_list[(int)app.menu_csr]][0] & 1) != 0)
                                    {
                                        app.shop_buy_all_wepon += 1;
                                    }
                                }
                                else if (app.shop_mode == 1 && (int)app.shop_buy_num_list[(int)app.menu_csr] < this.get_have_item_num(app, (int)app.shop_item_list[(int)app.menu_csr], 1))
                                {
                                    app.shop_buy_num_list[(int)app.menu_csr] += 1;
                                    app.shop_all_price += app.shop_price_list[(int)app.menu_csr];
                                }
                                else
                                {
                                    if ((item_dat_tbl[(int)app.shop_item_list[(int)app.menu_csr]][0] & 1) != 0)
                                    {
                                        app.shop_buy_all_wepon -= (int)app.shop_buy_num_list[(int)app.menu_csr];
                                    }
                                    app.shop_all_price -= (int)app.shop_buy_num_list[(int)app.menu_csr] * app.shop_price_list[(int)app.menu_csr];
                                    app.shop_buy_num_list[(int)app.menu_csr] = 0;
                                }
                            }
                            else if ((app.joyOldOffTrg & 67108864L) != 0L && app.shop_all_price != 0)
                            {
                                // Releasing touch bit 67108864 with a non-zero total opens the
                                // yes/no question for the whole order: state 11, or KEY_DIR_SC_UP
                                // in the selling shop, with the answer, group and selOdr preset.
                                snd_req_sub(app, KEY_DIR_10, 1);
                                app.shop_sel_flg = 11;
                                if (app.shop_mode == 1)
                                {
                                    app.shop_sel_flg = KEY_DIR_SC_UP;
                                }
                                app.selAsk = 0;
                                app.selGrp = 0;
                                app.selOdr = 1;
                            }
                        }
                        // Select in tap mode, or any tap recorded above, opens the cursor row;
                        // nothing happens when the list is empty.
                        if ((app.joyTrg & _KEY_DIR_SELECT) != 0L && app.tap_key_select || tapAction != 0)
                        {
                            if (app.mnuMax > 0)
                            {
                                // A repeated row tap in the weapon-selling shop sets selOdr back
                                // to 0 before the checks below.
                                if (tapAction == 1 && app.shop_mode == 1 && app.shop_sell_type == 0 && app.selOdr != 0)
                                {
                                    app.selOdr = 0;
                                }
                                // In the weapon-selling shop, with selOdr set or a group button
                                // tapped, group 0 opens the sell question with the selector on
                                // option 1. This happens only when something is marked, so that
                                // the total is positive.
                                if (app.shop_mode == 1 && app.shop_sell_type == 0 && (app.selOdr != 0 || tapAction == 10))
                                {
                                    if (app.selGrp == 0 && app.shop_all_price > 0)
                                    {
                                        app.shop_sel_flg = KEY_DIR_SC_UP;
                                        snd_req_sub(app, KEY_DIR_10, 1);
                                        app.selMnu = 1;
                                        sel_ctrl_init(app, 1, (int)app.selMnu, 2);
                                    }
                                }
                                else if (app.shop_mode == 8 && app.selOdr != 0 && ((app.selGrp == 1 && !app.tap_key_select) || (app.selGrp == 0 && app.tap_key_select)))
                                {
                                    // In mode 8 with selOdr set, group 1 in key mode or group 0 in
                                    // tap mode ORs bit 17592186044416 into joyTrg instead of
                                    // opening a drum.
                                    app.joyTrg |= 17592186044416L;
                                }
                                else if ((app.shop_mode == 0 && this.sint_cmp(app, app.scr_hensu, 469, (int)app.shop_price_list[(int)app.menu_csr]) >= 0 && (((item_dat_tbl[(int)app.shop_item_list[(int)app.menu_csr]][0] & 1) == 0 && this.get_have_item_num(app, (int)app.shop_item_list[(int)app.menu_csr], 0) < 99) || ((item_dat_tbl[(int)app.shop_item_list[(int)app.menu_csr]][0] & 1) != 0 && this.get_have_wep_num(app) < this.get_now_wep_have_max(app) && (app.have_item_list[(int)app.menu_csr] < 150 || (app.have_item_list[(int)app.menu_csr] >= 150 && (app.scr_hensu[4320 + (app.have_item_list[(int)app.menu_csr] - 150) / 3] & 1 << (app.have_item_list[(int)app.menu_csr] - 150) % 3) == 0))))) || (app.shop_mode == 1 && app.shop_price_list[(int)app.menu_csr] >= 0))
                                {
                                    // Mode 0 opens a drum when one unit is affordable against slot
                                    // 469 and one of two cases holds. Either the item is not a
                                    // weapon and fewer than 99 are owned, or it is a weapon, there
                                    // is weapon room, and it is not a one-off entry (150 or more)
                                    // whose bought bit in scr_hensu[4320 + (entry - 150) / 3] is
                                    // set. Mode 1 opens any row with a non-negative price.
                                    int count = 0;
                                    // Weapon selling toggles the row between 0 and 1 instead of
                                    // opening a drum. For entries of 180 or more the weapon id is
                                    // read directly from scr_hensu[1855 + entry - 180]; otherwise
                                    // it is the high byte of scr_hensu[1865 + entry]. Nothing
                                    // happens when that weapon's parameter 14 is non-zero.
                                    if (app.shop_mode == 1 && app.shop_sell_type == 0)
                                    {
                                        int wepId;
                                        if (app.have_item_list[(int)app.menu_csr] >= 180)
                                        {
                                            wepId = (int)app.scr_hensu[1855 + (app.have_item_list[(int)app.menu_csr] - 180)];
                                        }
                                        else
                                        {
                                            wepId = (int)(app.scr_hensu[1865 + (int)app.have_item_list[(int)app.menu_csr]] >> 8 & 255);
                                        }
                                        if (this.get_wep_param(app, wepId, 14) == 0)
                                        {
                                            snd_req_sub(app, KEY_DIR_10, 1);
                                            if (app.shop_buy_num_list[(int)app.menu_csr] == 0)
                                            {
                                                app.shop_buy_num_list[(int)app.menu_csr] = 1;
                                                app.shop_all_price += app.shop_price_list[(int)app.menu_csr];
                                            }
                                            else
                                            {
                                                app.shop_buy_num_list[(int)app.menu_csr] = 0;
                                                app.shop_all_price -= app.shop_price_list[(int)app.menu_csr];
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Only modes 0 and 1 reach this point. The order is reset
                                        // to a single unit of this row, replacing any previous
                                        // total, and the selector starts on option 1.
                                        snd_req_sub(app, KEY_DIR_10, 1);
                                        app.shop_buy_num_list[(int)app.menu_csr] = 1;
                                        app.shop_all_price = app.shop_price_list[(int)app.menu_csr];
                                        app.selMnu = 1;
                                        sel_ctrl_init(app, 1, (int)app.selMnu, 2);
                                        if (app.shop_mode == 0)
                                        {
                                            // Mode 0 enters state 1 and counts how many units fit,
                                            // starting from one. It adds more while sint_cmp on
                                            // slot 469 is not negative for the next total, the
                                            // item stays below 99 owned or weapon room remains,
                                            // and the entry is below 150. A one-off entry
                                            // therefore stops at 1, because buyCount already
                                            // starts at 1. The count becomes the drum length.
                                            app.shop_sel_flg = 1;
                                            int totalPrice = app.shop_all_price;
                                            int buyCount = (int)app.shop_buy_num_list[(int)app.menu_csr];
                                            while (this.sint_cmp(app, app.scr_hensu, 469, totalPrice + (int)app.shop_price_list[(int)app.menu_csr]) >= 0 && (app.have_item_list[(int)app.menu_csr] < 150 || buyCount == 0) && ((item_dat_tbl[(int)app.shop_item_list[(int)app.menu_csr]][0] & 1) != 0 || this.get_have_item_num(app, (int)app.shop_item_list[(int)app.menu_csr], 0) + buyCount < 99) && ((item_dat_tbl[(int)app.shop_item_list[(int)app.menu_csr]][0] & 1) == 0 || this.get_have_wep_num(app) + buyCount < this.get_now_wep_have_max(app)))
                                            {
                                                buyCount++;
                                                totalPrice += (int)app.shop_price_list[(int)app.menu_csr];
                                            }
                                            app.have_item_list_max2 = (short)buyCount;
                                        }
                                        else if (app.shop_mode == 1)
                                        {
                                            // Mode 1 enters state 2, and its drum runs up to the
                                            // owned amount.
                                            app.shop_sel_flg = 2;
                                            app.have_item_list_max2 = (short)this.get_have_item_num(app, (int)app.shop_item_list[(int)app.menu_csr], 1);
                                        }
                                        // Drum entries run from 1 to have_item_list_max2, and the
                                        // drum starts on the first entry.
                                        count = 0;
                                        while (count < (int)app.have_item_list_max2)
                                        {
                                            app.have_item_list2[count] = (short)(count + 1);
                                            count++;
                                        }
                                        app.itemIdxSta = 0;
                                        app.itemIdx = 0;
                                        this.dram_roll_init(2, 1, 300, 232, app.have_item_list2, null, null, 300, KEY_DIR_26, (int)app.have_item_list_max2, 5, -2, 2);
                                    }
                                }
                                else if (app.shop_mode == 1 && app.shop_price_list[(int)app.menu_csr] < 0)
                                {
                                    // A negative price marks an item the selling shop will not
                                    // take, so a dialog is shown instead. Because dialogFlg is now
                                    // 3, later calls skip all input handling at the top until it
                                    // is cleared.
                                    snd_req_sub(app, KEY_DIR_10, 1);
                                    app.dialogFlg = 3;
                                    this.dialog(app, GTEXT.TEXT.no473);
                                }
                                else if (app.shop_mode == 4 && this.sint_get(app, app.scr_hensu, 416) >= (int)app.shop_price_list[(int)app.menu_csr] && this.getHaveItemCnt((int)app.shop_item_list[(int)app.menu_csr], 0) < this.getHaveItemMax((int)app.shop_item_list[(int)app.menu_csr]))
                                {
                                    // Mode 4 pays from scr_hensu slot 416 and caps holdings with
                                    // getHaveItemMax. The drum length grows while the balance
                                    // covers the next total and getHaveItemCnt, given the units
                                    // counted so far, stays under the cap. Price 100 and balance
                                    // 350 accept totals 200 and 300 and refuse 400, giving 3
                                    // entries if the cap allows.
                                    int count = 0;
                                    app.shop_sel_flg = 4;
                                    snd_req_sub(app, KEY_DIR_10, 1);
                                    app.selMnu = 1;
                                    sel_ctrl_init(app, 1, (int)app.selMnu, 2);
                                    app.shop_buy_num_list[(int)app.menu_csr] = 1;
                                    app.shop_all_price = app.shop_price_list[(int)app.menu_csr];
                                    int totalPrice = app.shop_all_price;
                                    count = (int)app.shop_buy_num_list[(int)app.menu_csr];
                                    while (this.sint_get(app, app.scr_hensu, 416) >= totalPrice + (int)app.shop_price_list[(int)app.menu_csr] && this.getHaveItemCnt((int)app.shop_item_list[(int)app.menu_csr], count) < this.getHaveItemMax((int)app.shop_item_list[(int)app.menu_csr]))
                                    {
                                        count++;
                                        totalPrice += (int)app.shop_price_list[(int)app.menu_csr];
                                    }
                                    app.have_item_list_max2 = (short)count;
                                    count = 0;
                                    while (count < (int)app.have_item_list_max2)
                                    {
                                        app.have_item_list2[count] = (short)(count + 1);
                                        count++;
                                    }
                                    app.itemIdxSta = 0;
                                    app.itemIdx = 0;
                                    this.dram_roll_init(2, 1, 300, 232, app.have_item_list2, null, null, 300, KEY_DIR_26, (int)app.have_item_list_max2, 5, -2, 2);
                                }
                                else if (app.shop_mode == 8 && this.kakin_dat_get(app) >= (int)app.shop_price_list[(int)app.menu_csr] && this.getHaveItemCnt((int)app.shop_item_list[(int)app.menu_csr], 0) < this.getZokuHaveItemMax((int)app.shop_item_list[(int)app.menu_csr], 1, (int)gameSystem.kakin_item_para[(int)app.menu_csr, 4]) && (app.scr_hensu[371] != 0 || (int)app.menu_csr < gameSystem.kakin_item_para.GetLength(0)))
                                {
                                    // Mode 8 also needs the row to lie within kakin_item_para
                                    // unless scr_hensu[371] is set, and it caps holdings with
                                    // getZokuHaveItemMax and column 4. Counts advance by buyUnit
                                    // and drum entries are multiples of it: buyUnit 5 with room
                                    // for three steps gives count 15, length 15 / 5 = 3 and
                                    // entries 5, 10, 15. The total stays at one step's price until
                                    // the drum moves.
                                    app.shop_sel_flg = 8;
                                    snd_req_sub(app, KEY_DIR_10, 1);
                                    app.selMnu = 1;
                                    sel_ctrl_init(app, 1, (int)app.selMnu, 2);
                                    app.shop_buy_num_list[(int)app.menu_csr] = (short)buyUnit;
                                    app.shop_all_price = app.shop_price_list[(int)app.menu_csr];
                                    int totalPrice = app.shop_all_price;
                                    int count = (int)app.shop_buy_num_list[(int)app.menu_csr];
                                    while (this.kakin_dat_cmp(app, totalPrice + (int)app.shop_price_list[(int)app.menu_csr]) >= 0 && this.getHaveItemCnt((int)app.shop_item_list[(int)app.menu_csr], count) < this.getZokuHaveItemMax((int)app.shop_item_list[(int)app.menu_csr], 1, (int)gameSystem.kakin_item_para[(int)app.menu_csr, 4]))
                                    {
                                        count += buyUnit;
                                        totalPrice += (int)app.shop_price_list[(int)app.menu_csr];
                                    }
                                    app.have_item_list_max2 = (short)(count / buyUnit);
                                    count = 0;
                                    while (count < (int)app.have_item_list_max2)
                                    {
                                        app.have_item_list2[count] = (short)((count + 1) * buyUnit);
                                        count++;
                                    }
                                    app.itemIdxSta = 0;
                                    app.itemIdx = 0;
                                    this.dram_roll_init(2, 1, 300, 232, app.have_item_list2, null, null, 300, KEY_DIR_26, (int)app.have_item_list_max2, 5, -2, 2);
                                }
                            }
                        }
                        else if (app.shop_mode == 1 && app.shop_sell_type == 0 && app.selOdr != 0)
                        {
                            // Weapon-selling shop with selOdr set: bits 128 and 64 move selGrp
                            // within 0 to 1. Bit 1 returns to the list near the bottom of the
                            // page, and bit 8 returns to the page's first row.
                            if ((app.joyCnt & 128L) != 0L)
                            {
                                if (app.selGrp > 0)
                                {
                                    app.selGrp--;
                                    snd_req_sub(app, KEY_DIR_9, 1);
                                }
                            }
                            else if ((app.joyCnt & 64L) != 0L)
                            {
                                if (app.selGrp < 1)
                                {
                                    app.selGrp++;
                                    snd_req_sub(app, KEY_DIR_9, 1);
                                }
                            }
                            else if ((app.joyCnt & 1L) != 0L)
                            {
                                app.selOdr = 0;
                                snd_req_sub(app, KEY_DIR_9, 1);
                                // The cursor goes to menu_idx_start + pageSize - 2 and steps back
                                // by 2 while it is past the end, which keeps its parity. Start 8
                                // with 11 entries gives 14, then 12, then 10.
                                app.menu_csr = (short)(app.menu_idx_start + (short)pageSize - 2);
                                while ((int)app.menu_csr >= (int)app.mnuMax)
                                {
                                    app.menu_csr -= 2;
                                }
                            }
                            else if ((app.joyCnt & 8L) != 0L)
                            {
                                app.selOdr = 0;
                                snd_req_sub(app, KEY_DIR_9, 1);
                                app.menu_csr = app.menu_idx_start;
                            }
                        }
                        else if (app.shop_mode != 8 || app.selOdr == 0)
                        {
                            // For any shop except mode 8 with selOdr set, the same two ways out of
                            // selOdr apply, without the group buttons.
                            if (app.selOdr != 0)
                            {
                                if ((app.joyCnt & 1L) != 0L)
                                {
                                    app.selOdr = 0;
                                    snd_req_sub(app, KEY_DIR_9, 1);
                                    app.menu_csr = (short)(app.menu_idx_start + (short)pageSize - 2);
                                    while ((int)app.menu_csr >= (int)app.mnuMax)
                                    {
                                        app.menu_csr -= 2;
                                    }
                                }
                                else if ((app.joyCnt & 8L) != 0L)
                                {
                                    app.selOdr = 0;
                                    snd_req_sub(app, KEY_DIR_9, 1);
                                    app.menu_csr = app.menu_idx_start;
                                }
                            }
                            else
                            {
                                // item_csr_ctrl3 moves the cursor and the page start; the two
                                // calls are identical. prevCsr shows whether the cursor actually
                                // moved.
                                int prevCsr = (int)app.menu_csr;
                                if (app.shop_mode == 1 && app.shop_sell_type == 0 || (app.shop_mode == 0 && app.scr_hensu[464] == 1))
                                {
                                    this.item_csr_ctrl3(app, 4, (int)app.mnuMax, 2, ref app.menu_csr, ref app.menu_idx_start);
                                }
                                else
                                {
                                    this.item_csr_ctrl3(app, 4, (int)app.mnuMax, 2, ref app.menu_csr, ref app.menu_idx_start);
                                }
                                // In the weapon-selling shop and in key mode, pressing bit 1 or 8
                                // when the cursor cannot move further sets selOdr 1 and selGrp 0.
                                // This hands input to the selOdr branches above from the next
                                // call.
                                if (app.shop_mode == 1 && app.shop_sell_type == 0)
                                {
                                    if (app.mnuMax > 0 && (app.joyCnt & 9L) != 0L && prevCsr == (int)app.menu_csr)
                                    {
                                        if (prevCsr == (int)app.menu_csr)
                                        {
                                            snd_req_sub(app, KEY_DIR_9, 1);
                                        }
                                        app.selOdr = 1;
                                        app.selGrp = 0;
                                        app.menu_csr = (short)prevCsr;
                                    }
                                }
                                else if (!app.tap_key_select)
                                {
                                    if (app.mnuMax > 0 && (app.joyCnt & 9L) != 0L && prevCsr == (int)app.menu_csr)
                                    {
                                        if (prevCsr == (int)app.menu_csr)
                                        {
                                            snd_req_sub(app, KEY_DIR_9, 1);
                                        }
                                        app.selOdr = 1;
                                        app.selGrp = 0;
                                        app.menu_csr = (short)prevCsr;
                                    }
                                }
                                else if (prevCsr == (int)app.menu_csr && app.mnuMax > 0)
                                {
                                    // In tap mode, a blocked bit 1 jumps down by pageSize - 2 rows
                                    // and steps back by 2 while past the end. A blocked bit 8 goes
                                    // to the page start with the same parity: start 8 and cursor
                                    // 13 give 9.
                                    if ((app.joyCnt & 1L) != 0L)
                                    {
                                        snd_req_sub(app, KEY_DIR_9, 1);
                                        app.menu_csr += (short)(pageSize - 2);
                                        while ((int)app.menu_csr >= (int)app.mnuMax)
                                        {
                                            app.menu_csr -= 2;
                                        }
                                    }
                                    else if ((app.joyCnt & 8L) != 0L)
                                    {
                                        snd_req_sub(app, KEY_DIR_9, 1);
                                        app.menu_csr = (short)(app.menu_idx_start + app.menu_csr % 2);
                                    }
                                }
                            }
                        }
                    }
                    // menu_flick_ctrl advances any flick in progress and updates menu_idx_start; a
                    // non-zero result means the page start changed.
                    int prevIdxStart = (int)app.menu_idx_start;
                    touchResult = this.menu_flick_ctrl(app, ref app.menu_idx_start, pageSize);
                    if (touchResult != 0)
                    {
                        // A pending jump sets both the page start and the cursor to
                        // menu_flick_jump_idx, and menu_flick_jump_csr overrides the cursor when
                        // it is not negative. Both fields are then reset to -1, so each jump is
                        // used only once.
                        if (app.menu_flick_jump_idx >= 0)
                        {
                            app.menu_csr = (app.menu_idx_start = (short)app.menu_flick_jump_idx);
                            if (app.menu_flick_jump_csr >= 0)
                            {
                                app.menu_csr = (short)app.menu_flick_jump_csr;
                            }
                            app.menu_flick_jump_idx = -1;
                            app.menu_flick_jump_csr = -1;
                        }
                        else
                        {
                            // Otherwise the cursor keeps its place on the page by moving as far as
                            // the page start did: a start moving from 0 to 8 with cursor 3 gives
                            // 11.
                            app.menu_csr += (short)(app.menu_idx_start - prevIdxStart);
                        }
                        // Finally the cursor is clamped to the last entry, since the last page may
                        // hold fewer rows than the page before it.
                        if ((int)app.menu_csr >= (int)app.mnuMax)
                        {
                            app.menu_csr = (short)(app.mnuMax - 1);
                        }
                    }
                }
            }
        }
    }
}
