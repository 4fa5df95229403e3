/*
 * Runs the kakin shop screen as a state machine whose state lives entirely in app, so each call
 * handles at most one step and the next call resumes from the stored selectors. selSys 0 is the
 * top menu, where selGrp is chosen. selSys 1 dispatches on selGrp, and group 1 further dispatches
 * on selItm through the gatya flow: choice, second prompt, result, retry, notices and item list.
 * Input arrives as the joyTrg, joyCnt and joyOldOffTrg bit sets plus soft-key queries, and is
 * tested against fixed masks. Every call first syncs the input lock with the point-thread wait
 * state and releases it at the end of whichever branch runs. Some steps also hand off to other
 * phases, threads or the NpCommerce display.
 */
using System;
using UnityEngine;

public partial class gameSystem
{
    private void kakin_chk_ctrl(gameSystem.GameLib app)
    {
        // Per-call flag, reset on every call. It becomes 1 when a touch key picks the entry that
        // is already selected, or when a touch key that both selects and accepts is used. In the
        // selItm 1 dialog it becomes 2 when the 16640 bits are seen. Every accept test below is
        // written as "1024 bit or num1 != 0", so a nonzero num1 drives the same branch as the 1024
        // bit.
        int num1 = 0;
        // The wait check runs first, so isWaitGoKakinPointThread reports the refreshed state when
        // checkLockJoy reads it. Both branches of the following if end with returnLockJoy, so
        // every lock taken here is paired with a release in the same call.
        checkWaitGoKakinPointThread(app);
        checkLockJoy(app, isWaitGoKakinPointThread());
        // Sets the 67108864 bit of cptDrw on every call while this screen runs. Only the gatya
        // event exit clears it again, using the complement mask -67108865, as it leaves the shop.
        app.cptDrw |= 67108864;
        // The general menu controller takes over only when kakin_shop_flg and title_jump are both
        // 0 and mnuFlg is nonzero. Every other combination runs the shop logic below.
        if (app.kakin_shop_flg == (sbyte)0 && app.mnuFlg != 0 && app.title_jump == (sbyte)0)
        {
            this.menu_ctrl(app);
            this.returnLockJoy(app);
        }
        else
        {
            // While the NpCommerce display is shown, no shop input is read. The call only polls
            // for completion and finishes the display once it is done. The display is opened when
            // group 2 is accepted from the top menu, which also leaves selSys at 0, so this
            // polling runs on the following calls.
            if (this.isDisplayShopNpCommerce())
            {
                if (this.isFinishShopNpCommerce())
                    this.finishShopNpCommerce();
            }
            else if (app.selSys == (sbyte)0)
            {
                // Top menu (selSys 0). The 16640 bits leave the shop in one of two ways, depending
                // on kakin_shop_flg. When it is 0, scr_hensu[437] is set to 1 and scr_hensu[438]
                // to 0. Otherwise kakin_shop_flg is set to 99. not_flip_cnt is set to 1 on both
                // paths.
                if (((long)app.joyTrg & 16640L) != 0L)
                {
                    this.snd_req_sub(app, 10, 1);
                    if (app.kakin_shop_flg == (sbyte)0)
                    {
                        app.scr_hensu[437] = 1;
                        app.scr_hensu[438] = 0;
                    }
                    else
                        app.kakin_shop_flg = (sbyte)99;
                    app.not_flip_cnt = 1;
                }
                else if (app.sys_save[200] == (sbyte)0)
                {
                    // This one-time step runs only while sys_save[200] is still 0. It marks the
                    // flag, saves sys_save through data_idx_save with 0, 0 and 452 as its extra
                    // arguments, and runs menu_kakin_save_init. No menu selection is handled on
                    // that call; selection starts on the next one.
                    app.sys_save[200] = (sbyte)1;
                    this.data_idx_save(app, app.sys_save, 0, 0, 452);
                    this.menu_kakin_save_init(app);
                }
                else
                {
                    // Touch-key group selection. It is accepted only when none of the 1225 bits
                    // are held in joyCnt and a 507904 bit appears in joyOldOffTrg. get_sc_key_idx
                    // turns that bit into a group index. A different group moves the cursor,
                    // reinitialises it through kakin_sel_ctrl_init and plays sound 9. Touching the
                    // group that is already selected sets num1, so the accept block right below
                    // runs in the same call.
                    if (((long)app.joyCnt & 1225L) == 0L && ((long)app.joyOldOffTrg & 507904L) != 0L)
                    {
                        short sc_key_idx = (short)this.get_sc_key_idx(app.joyOldOffTrg & 507904L);
                        if ((int)app.selGrp != (int)sc_key_idx)
                        {
                            app.selGrp = (sbyte)sc_key_idx;
                            this.kakin_sel_ctrl_init(app, (int)app.selGrp);
                            this.snd_req_sub(app, 9, 1);
                        }
                        else
                            num1 = 1;
                    }
                    // Both a keyed 1024 bit and a repeated touch (num1) reach here.
                    if (((long)app.joyTrg & 1024L) != 0L || num1 != 0)
                    {
                        // Group 2 is refused once kakin_dat_get returns 9999999 or more; every
                        // other group always proceeds. On entry, sftKeyChg becomes 3, selSys 1 and
                        // selItm 0. selAsk defaults to 1 but starts at 0 for groups 2 and 3.
                        if ((int)app.selGrp != 2 || this.kakin_dat_get(app) < 9999999)
                        {
                            this.snd_req_sub(app, 10, 1);
                            app.sftKeyChg = (sbyte)3;
                            app.selSys = (sbyte)1;
                            app.selItm = (sbyte)0;
                            app.selAsk = (sbyte)1;
                            if ((int)app.selGrp == 2 || (int)app.selGrp == 3)
                                app.selAsk = (sbyte)0;
                            app.not_flip_cnt = 1;
                            // Group 2 opens the NpCommerce display and puts selSys back to 0.
                            // Because of that, the next calls take the NpCommerce polling path
                            // instead of the group 2 confirm screen under selSys 1.
                            if ((int)app.selGrp == 2)
                            {
                                this.displayNpCommerce(true);
                                app.selSys = (sbyte)0;
                            }
                            else if ((int)app.selGrp == 0)
                            {
                                app.selCurSubPos = (short)0;
                                // Group 0 builds the shop menu with shop_menu_make(app, 9, 0)
                                // before changing phase. tap_key_select ends true only when the
                                // 1024 bit caused the entry; it stays false when a repeated touch
                                // (num1) did.
                                this.shop_menu_make(app, 9, (short)0);
                                app.tap_key_select = false;
                                if (((long)app.joyTrg & 1024L) != 0L)
                                    app.tap_key_select = true;
                                this.changePhaseItemShop(app);
                            }
                            else if ((int)app.selGrp == 1)
                            {
                                app.selItm = (sbyte)0;
                                // Group 1 enters the gatya screen with kakin_gatya_flg 1 and all
                                // cursors reset. selSys is set to 0 before selOpt copies it, so
                                // selOpt ends at 0. selUse copies selGrp, so it holds 1 here.
                                app.kakin_gatya_flg = (sbyte)1;
                                app.selSys = (sbyte)0;
                                app.selOpt = (sbyte)((int)app.selSys & (int)byte.MaxValue);
                                app.selUse = (sbyte)((int)app.selGrp & (int)byte.MaxValue);
                                app.selCurSubPos = (short)0;
                                app.selBtl = (sbyte)0;
                                app.itemIdxSta = (sbyte)0;
                                app.kakin_gatya_level = (sbyte)0;
                                // kakin_gatya_level is 2 when scr_hensu[2] is at least 16.
                                // Otherwise it is 1 when scr_hensu[1] is at least 105, and 0 in
                                // all other cases. For example, scr_hensu[2] = 20 gives 2 whatever
                                // scr_hensu[1] holds, while scr_hensu[2] = 3 with scr_hensu[1] =
                                // 110 gives 1. This level later chooses selOpt for category 0
                                // draws and their item lists.
                                if ((int)app.scr_hensu[2] >= 16)
                                    app.kakin_gatya_level = (sbyte)2;
                                else if ((int)app.scr_hensu[1] >= 105)
                                    app.kakin_gatya_level = (sbyte)1;
                                this.changePhaseKakinShop(app, 1);
                            }
                            else if ((int)app.selGrp == 2 || (int)app.selGrp == 3)
                            {
                                // getBitSysKakinPointIn gives a bit for the group, and that bit is
                                // tested against sys_save[109] after both are narrowed to a byte.
                                // The point thread is requested, with -1 as the last argument,
                                // only when the bit is set. Otherwise nothing else happens on this
                                // call beyond the shared entry settings above.
                                int kakinPointIn = this.getBitSysKakinPointIn((int)app.selGrp);
                                if (((int)app.sys_save[109] & (int)(byte)kakinPointIn) != 0)
                                    this.requestGoKakinPointThread(app, (int)app.selGrp, -1);
                            }
                            else if ((int)app.selGrp == 4)
                                app.selSys = (sbyte)0;
                        }
                    }
                    else
                    {
                        // Without an accept, sel_ctrl moves the cursor and its result becomes
                        // selGrp. Results above 2 are folded: 3 becomes 0 and 4 becomes 2. The
                        // cursor is then reinitialised for the folded value, so a result of 3
                        // lands on group 0 with its cursor state rebuilt.
                        app.selGrp = (sbyte)this.sel_ctrl(app);
                        if ((int)app.selGrp > 2)
                        {
                            if ((int)app.selGrp == 3)
                                app.selGrp = (sbyte)0;
                            else if ((int)app.selGrp == 4)
                                app.selGrp = (sbyte)2;
                            this.kakin_sel_ctrl_init(app, (int)app.selGrp);
                        }
                    }
                }
            }
            else if (app.selSys == (sbyte)1)
            {
                // Group 0 with selItm 0 is the entry prompt of the item shop. The 16640 bits
                // return to the top menu. The 17408 bits start purchasing by moving to selItm 2
                // with selAsk 0.
                if ((int)app.selGrp == 0)
                {
                    if ((int)app.selItm == 0)
                    {
                        if (((long)app.joyTrg & 16640L) != 0L)
                        {
                            this.snd_req_sub(app, 10, 1);
                            app.selSys = (sbyte)0;
                        }
                        else if (((long)app.joyTrg & 17408L) != 0L)
                        {
                            this.snd_req_sub(app, 10, 1);
                            app.selItm = (sbyte)2;
                            app.selAsk = (sbyte)0;
                            // Before purchasing starts, the point total is stored in
                            // keep_kakin_point and the first 7000 scr_flg entries are copied into
                            // mem_flg_btl. The selItm 1 exit later compares the point total
                            // against this snapshot to tell whether anything was spent.
                            app.keep_kakin_point = this.kakin_dat_get(app);
                            for (int index = 0; index < 7000; ++index)
                                app.mem_flg_btl[index] = app.scr_flg[index];
                        }
                    }
                    else if ((int)app.selItm == 1)
                    {
                        // In the selItm 1 dialog, the 16640 bits set num1 to 2. That forces selAsk
                        // to 1 and runs the same handling as the 1024 bit. num1 = 2 also blocks
                        // the touch choice just below on that call.
                        if (((long)app.joyTrg & 16640L) != 0L)
                            num1 = 2;
                        // A touch choice of selAsk through the 49152 bits needs no 1225 bit held.
                        // Touching a different option only moves selAsk, with sound 9. Touching
                        // the current option sets num1 to 1 so it is accepted at once.
                        if (((long)app.joyCnt & 1225L) == 0L && num1 == 0 && ((long)app.joyTrg & 49152L) != 0L)
                        {
                            short sc_key_idx = (short)this.get_sc_key_idx(app.joyTrg & 49152L);
                            if ((int)app.selAsk != (int)sc_key_idx)
                            {
                                app.selAsk = (sbyte)sc_key_idx;
                                this.snd_req_sub(app, 9, 1);
                            }
                            else
                                num1 = 1;
                        }
                        if (((long)app.joyTrg & 1024L) != 0L || num1 != 0)
                        {
                            if (num1 == 2)
                            {
                                app.selAsk = (sbyte)1;
                                this.snd_req_sub(app, 10, 1);
                            }
                            else
                                this.snd_req_sub(app, 10, 1);
                            // selAsk 0 goes back to purchasing (selItm 2). Otherwise the point
                            // total is compared with keep_kakin_point. If it changed, selItm 5 is
                            // shown with selAsk 1. If it is unchanged, the screen returns to the
                            // top menu with sftKeyChg 4 and the cursor is reinitialised. For
                            // example, a snapshot of 500 and a current total of 300 leads to
                            // selItm 5.
                            if ((int)app.selAsk == 0)
                            {
                                app.selItm = (sbyte)2;
                                app.sftKeyChg = (sbyte)3;
                            }
                            else if (app.keep_kakin_point != this.kakin_dat_get(app))
                            {
                                app.selItm = (sbyte)5;
                                app.selAsk = (sbyte)1;
                                app.sftKeyChg = (sbyte)3;
                            }
                            else
                            {
                                app.sftKeyChg = (sbyte)4;
                                app.selSys = (sbyte)0;
                                this.kakin_sel_ctrl_init(app, (int)app.selGrp);
                            }
                        }
                        else if (((long)app.joyTrg & 9L) != 0L)
                        {
                            this.snd_req_sub(app, 9, 1);
                            // The 9 bits flip selAsk by adding 1 and masking with 1, so 0 becomes
                            // 1 and 1 becomes 0. The same toggle pattern is used by the other
                            // yes/no prompts below.
                            app.selAsk = (sbyte)((int)(sbyte)((uint)app.selAsk + 1U) & 1);
                        }
                    }
                    else if ((int)app.selItm >= 2 && (int)app.selItm <= 4)
                        this.select_shop_item(app, 9);
                }
                else if ((int)app.selGrp == 1)
                {
                    // Group 1 handling dispatches on selItm. selItm 8 chooses kakin_gatya_mode, 0
                    // or 1. Mode 0 goes through the weapon and armour checks below, and mode 1
                    // goes through the seed checks.
                    if ((int)app.selItm == 8)
                    {
                        // A touch on the 49152 bits picks the mode directly, with sound 9 when it
                        // changes. Touching the current mode sets num1, so the accept branch
                        // further down takes it in the same call.
                        if (((long)app.joyCnt & 1225L) == 0L && ((long)app.joyTrg & 49152L) != 0L)
                        {
                            short sc_key_idx = (short)this.get_sc_key_idx(app.joyTrg & 49152L);
                            if ((int)app.kakin_gatya_mode != (int)sc_key_idx)
                            {
                                app.kakin_gatya_mode = (byte)sc_key_idx;
                                this.snd_req_sub(app, 9, 1);
                            }
                            else
                                num1 = 1;
                        }
                        // The 16640 bits leave to the top menu with sftKeyChg 4 and the cursor
                        // reinitialised. An accept moves to selItm 0 with selAsk 0 and keeps the
                        // chosen mode.
                        if (((long)app.joyTrg & 16640L) != 0L)
                        {
                            this.snd_req_sub(app, 10, 1);
                            app.selSys = (sbyte)0;
                            app.sftKeyChg = (sbyte)4;
                            this.kakin_sel_ctrl_init(app, (int)app.selGrp);
                        }
                        else if (((long)app.joyTrg & 1024L) != 0L || num1 != 0)
                        {
                            this.snd_req_sub(app, 10, 1);
                            app.selItm = (sbyte)0;
                            app.selAsk = (sbyte)0;
                        }
                        else if (((long)app.joyCnt & 9L) != 0L)
                        {
                            this.snd_req_sub(app, 9, 1);
                            // Toggles the mode by adding 1 and masking with 1, so mode 1 becomes
                            // (2 & 1) = 0. This branch reads held joyCnt bits rather than joyTrg.
                            app.kakin_gatya_mode = (byte)((uint)app.kakin_gatya_mode + 1U & 1U);
                        }
                    }
                    else if ((int)app.selItm == 1 || (int)app.selItm == 7)
                    {
                        // selItm 7 acts for a single call only. When mode is 0 and kakin_gatya_flg
                        // is 2, it copies kakin_gatya_level into selOpt. It then becomes selItm 1
                        // and continues through the selItm 1 handling in the same call.
                        if ((int)app.selItm == 7)
                        {
                            if ((int)app.kakin_gatya_mode == 0 && (int)app.kakin_gatya_flg == 2)
                                app.selOpt = app.kakin_gatya_level;
                            app.selItm = (sbyte)1;
                        }
                        // The draw-choice prompt reads input only while genFlg is nonzero. selEqu
                        // 0 backs out and values of 1 or more start a draw. The highest value is 1
                        // when kakin_gatya_flg is 1 or gatya_event_flg is set, and 2 otherwise.
                        // The wrapping code in the two cursor branches below keeps selEqu inside
                        // that range.
                        if (app.genFlg != (sbyte)0)
                        {
                            if (((long)app.joyCnt & 1225L) == 0L && ((long)app.joyOldOffTrg & 7340032L) != 0L)
                            {
                                // Touch keys in the 7340032 mask give selEqu as the key index
                                // minus 6, so index 6 gives 0, 7 gives 1 and 8 gives 2. num1 is
                                // always set here, so a touch both selects and accepts in one
                                // call.
                                app.selEqu = (sbyte)(this.get_sc_key_idx(app.joyOldOffTrg & 7340032L) - 6);
                                num1 = 1;
                            }
                            if (((long)app.joyTrg & 16640L) != 0L)
                            {
                                this.snd_req_sub(app, 10, 1);
                                app.genFlg = (sbyte)0;
                                app.selEqu = (sbyte)0;
                                app.selItm = (sbyte)0;
                            }
                            else if (((long)app.joyTrg & 1024L) != 0L || num1 != 0)
                            {
                                // Once the 1024 bit has been acted on, it is removed from joyTrg
                                // with the mask -1025. Any later test of that bit on app.joyTrg
                                // then fails.
                                app.joyTrg &= -1025L;
                                this.snd_req_sub(app, 10, 1);
                                app.genFlg = (sbyte)0;
                                if ((int)app.selEqu == 0)
                                {
                                    app.selEqu = (sbyte)0;
                                    app.selItm = (sbyte)0;
                                }
                                else if ((int)app.selEqu >= 1)
                                {
                                    int num2 = 0;
                                    if (num2 == 0)
                                    {
                                        // When kakin_gatya_flg is 1 or an event is active,
                                        // accepting draws immediately. It moves to selItm 5 with
                                        // genCnt 0, gatya_play writes selUse through its out
                                        // parameter, and its result is stored in gatya_rare.
                                        // Otherwise the flow moves to the second prompt at selItm
                                        // 9, and selEqu 2 also sets gatya_renzoku_flg, which
                                        // chooses the multi-draw checks and result layout later
                                        // on.
                                        if ((int)app.kakin_gatya_flg == 1 || (int)app.gatya_event_flg != 0)
                                        {
                                            app.selItm = (sbyte)5;
                                            app.genCnt = (sbyte)0;
                                            app.selEqu = (sbyte)0;
                                            app.gatya_rare = (int)this.gatya_play(app, (byte)app.kakin_gatya_flg, out app.selUse, false);
                                        }
                                        else
                                        {
                                            app.selItm = (sbyte)9;
                                            if ((int)app.selEqu == 2)
                                                app.gatya_renzoku_flg = (sbyte)1;
                                            app.selEqu = (sbyte)0;
                                        }
                                    }
                                }
                            }
                            else if (((long)app.joyCnt & 128L) != 0L)
                            {
                                this.snd_req_sub(app, 9, 1);
                                // Stepping below 0 wraps to the highest value, 1 or 2, using the
                                // same rule as the upward wrap. For example, with kakin_gatya_flg
                                // 2 and no event, 0 becomes -1 and then 2.
                                --app.selEqu;
                                if ((int)app.selEqu < 0)
                                {
                                    if ((int)app.kakin_gatya_flg == 1 || (int)app.gatya_event_flg != 0)
                                        app.selEqu = (sbyte)1;
                                    else
                                        app.selEqu = (sbyte)2;
                                }
                            }
                            else if (((long)app.joyCnt & 64L) != 0L)
                            {
                                this.snd_req_sub(app, 9, 1);
                                ++app.selEqu;
                                // num2 here is the highest selEqu allowed; stepping past it wraps
                                // to 0. For example, with kakin_gatya_flg 1, 1 becomes 2, which is
                                // above the limit of 1, so it wraps to 0.
                                int num2 = (int)app.kakin_gatya_flg != 1 && (int)app.gatya_event_flg == 0 ? 2 : 1;
                                if ((int)app.selEqu > num2)
                                    app.selEqu = (sbyte)0;
                            }
                        }
                    }
                    else if ((int)app.selItm == 9)
                    {
                        // selItm 9 is the second prompt, with selEqu 0 or 1. A touch through the
                        // 3145728 mask sets selEqu to the key index minus 6 and accepts at once.
                        // num3 gathers every way out of the prompt, so that the reset at the end
                        // runs once.
                        if (((long)app.joyCnt & 1225L) == 0L && ((long)app.joyOldOffTrg & 3145728L) != 0L)
                        {
                            app.selEqu = (sbyte)(this.get_sc_key_idx(app.joyOldOffTrg & 3145728L) - 6);
                            num1 = 1;
                        }
                        int num3 = 0;
                        if (((long)app.joyTrg & 16640L) != 0L)
                        {
                            this.snd_req_sub(app, 10, 1);
                            num3 = 1;
                        }
                        else if (((long)app.joyTrg & 1024L) != 0L || num1 != 0)
                        {
                            app.joyTrg &= -1025L;
                            this.snd_req_sub(app, 10, 1);
                            // Only selEqu 1 draws, through gatya_play, moving to selItm 5 with the
                            // counters cleared. Accepting with selEqu 0 backs out the same way the
                            // 16640 bits do.
                            if ((int)app.selEqu == 1)
                            {
                                app.selItm = (sbyte)5;
                                app.genCnt = (sbyte)0;
                                app.selEqu = (sbyte)0;
                                app.gatya_rare = (int)this.gatya_play(app, (byte)app.kakin_gatya_flg, out app.selUse, false);
                            }
                            else
                                num3 = 1;
                        }
                        else if (((long)app.joyCnt & 192L) != 0L)
                        {
                            this.snd_req_sub(app, 9, 1);
                            // Toggles selEqu between 0 and 1 on the 192 bits held in joyCnt.
                            app.selEqu = (sbyte)((int)(sbyte)((uint)app.selEqu + 1U) & 1);
                        }
                        if (num3 != 0)
                        {
                            // Backing out clears gatya_renzoku_flg, genFlg and selEqu as well as
                            // selItm. The next draw therefore starts from a single-draw state with
                            // the prompt closed.
                            app.gatya_renzoku_flg = (sbyte)0;
                            app.genFlg = (sbyte)0;
                            app.selEqu = (sbyte)0;
                            app.selItm = (sbyte)0;
                        }
                    }
                    else if ((int)app.selItm == 6 || (int)app.selItm == 10)
                    {
                        // selItm 6 and 10 are notice screens. They are entered with genCnt 5, so
                        // the first calls only count it down and ignore input. After that, the
                        // 1280 bits in joyTrg or the 262144 bit in joyOldOffTrg return to selItm 0
                        // with kakin_gatya_flg 1.
                        if ((int)app.genCnt > 0)
                        {
                            --app.genCnt;
                        }
                        else
                        {
                            if (((long)app.joyTrg & 1280L) != 0L || ((long)app.joyOldOffTrg & 262144L) != 0L)
                            {
                                this.snd_req_sub(app, 10, 1);
                                app.selItm = (sbyte)0;
                                app.kakin_gatya_flg = (sbyte)1;
                                app.genFlg = (sbyte)0;
                                app.selEqu = (sbyte)0;
                            }
                        }
                    }
                    else if ((int)app.selItm == 4)
                    {
                        // selItm 4 is the paged item list, and no holds its page count from
                        // mnuMax. menu_flick_chk returns a code. Only 0 lets touch and key input
                        // act on this call. Codes 2 and 3 call menu_flick_set toward page 0 or
                        // page no - 1.
                        short no = (short)app.mnuMax;
                        int num3 = 1;
                        int num4 = this.menu_flick_chk(app, (short)app.itemIdxSta, (int)no - 1);
                        if (num4 == 0)
                        {
                            // page_window_touch_ctrl returns a 1-based page, or 0 or less when no
                            // page was touched. Touching another page starts a flick toward it
                            // with sound 10. Touching the current page only resets the touch
                            // window state.
                            int num5 = this.page_window_touch_ctrl(app, (short)480, (short)480, 8, 22, no, (short)app.itemIdxSta);
                            if (num5 > 0)
                            {
                                if (num5 - 1 != (int)app.itemIdxSta)
                                {
                                    this.snd_req_sub(app, 10, 1);
                                    this.menu_flick_set(app, num5 - 1, (int)app.itemIdxSta, 1, 0);
                                }
                                else
                                    this.page_window_touch_init(app);
                            }
                        }
                        else if (num4 == 2)
                            this.menu_flick_set(app, 0, (int)app.itemIdxSta, 1, 1);
                        else if (num4 == 3)
                            this.menu_flick_set(app, (int)no - 1, (int)app.itemIdxSta, 1, 1);
                        if (num4 == 0)
                        {
                            // The old selOdr is kept so that a change made by a 507904 touch key
                            // can be detected. The list is rebuilt only when selOdr actually
                            // changes.
                            byte selOdr = (byte)app.selOdr;
                            if (((long)app.joyCnt & 1225L) == 0L && ((long)app.joyTrg & 507904L) != 0L)
                                app.selOdr = (byte)this.get_sc_key_idx(app.joyTrg & 507904L);
                            // The 16640 bits close the list. selAsk is restored from selSubMnu and
                            // itemIdxSta from selEqu, which saved the gatya page index when the
                            // list was opened.
                            if (((long)app.joyTrg & 16640L) != 0L)
                            {
                                this.snd_req_sub(app, 10, 1);
                                app.selItm = (sbyte)0;
                                app.kakin_gatya_flg = (sbyte)1;
                                app.selAsk = app.selSubMnu;
                                app.itemIdxSta = app.selEqu;
                            }
                            else if ((int)no > 1)
                            {
                                // Paging needs more than one page. Moving left from a page above 0
                                // starts a slide with menu_pos_spd_x 1. From page 0 it flicks
                                // around to the last page. Moving right mirrors this with speed -1
                                // and wraps to page 0.
                                if (((long)app.joyCnt & 128L) != 0L || ((long)app.joyTrg & 524288L) != 0L || gameSystem.IsButtonDownSoftKey(104, true))
                                {
                                    this.snd_req_sub(app, 9, 1);
                                    if ((int)app.itemIdxSta > 0)
                                    {
                                        app.menu_pos_add_x = 0;
                                        app.menu_pos_spd_x = 1;
                                    }
                                    else
                                        this.menu_flick_set(app, (int)no - 1, (int)app.itemIdxSta, 1, 1);
                                }
                                else if (((long)app.joyCnt & 64L) != 0L || ((long)app.joyTrg & 1048576L) != 0L || gameSystem.IsButtonDownSoftKey(105, true))
                                {
                                    this.snd_req_sub(app, 9, 1);
                                    if ((int)app.itemIdxSta < (int)no - 1)
                                    {
                                        app.menu_pos_add_x = 0;
                                        app.menu_pos_spd_x = -1;
                                    }
                                    else
                                        this.menu_flick_set(app, 0, (int)app.itemIdxSta, 1, 1);
                                }
                            }
                            if (selOdr != app.selOdr)
                            {
                                this.snd_req_sub(app, 9, 1);
                                // selOpt picks the table row from the category in
                                // gatya_category_tbl[1, selEqu]. Category 0 gives
                                // kakin_gatya_level + 1, category 1 gives 1, and any other
                                // category gives 0. For example, level 2 in category 0 gives
                                // selOpt 3.
                                app.selOpt = gameSystem.gatya_category_tbl[num3, (int)app.selEqu] != 0 ? ((int)gameSystem.gatya_category_tbl[num3, (int)app.selEqu] != 1 ? (sbyte)0 : (sbyte)1) : (sbyte)((int)app.kakin_gatya_level + 1);
                                int selOdr2 = (int)app.selOdr;
                                app.have_item_list_max = (short)0;
                                app.mnuMax = (byte)0;
                                // Before rebuilding, the list length, the page count and all 240
                                // per-group counts are cleared.
                                for (int index = 0; index < 240; ++index)
                                    app.shop_price_list[index] = (sbyte)0;
                                // Categories 0 and 2 read gatya_item_tbl[selOpt][selOdr2]. Group n
                                // is written from have_item_list_max onward, and after each group
                                // that value is set to (n + 1) * 127, so group n starts at n *
                                // 127. shop_price_list[n] counts the items of group n. For
                                // example, groups of 5 and 3 items fill slots 0..4 and 127..129
                                // and leave have_item_list_max at 254.
                                if ((int)gameSystem.gatya_category_tbl[num3, (int)app.selEqu] == 0 || (int)gameSystem.gatya_category_tbl[num3, (int)app.selEqu] == 2)
                                {
                                    int index1;
                                    for (index1 = 0; index1 < this.gatya_item_tbl[(int)app.selOpt][selOdr2].Length; ++index1)
                                    {
                                        int num6 = 0;
                                        for (int index2 = 0; index2 < this.gatya_item_tbl[(int)app.selOpt][selOdr2][index1].Length; ++index2)
                                        {
                                            app.have_item_list[(int)app.have_item_list_max + num6] = this.gatya_item_tbl[(int)app.selOpt][selOdr2][index1][index2];
                                            ++app.shop_price_list[index1];
                                            ++num6;
                                        }
                                        app.have_item_list_max = (short)((index1 + 1) * (int)sbyte.MaxValue);
                                        // mnuMax counts only the groups whose
                                        // gatya_rare_tbl[0][selOpt] entry is positive. The page
                                        // adjustment below then adds to that count.
                                        if ((int)this.gatya_rare_tbl[0][(int)app.selOpt][index1] > 0)
                                            ++app.mnuMax;
                                    }
                                    // Groups are drawn two per page, so the page count is the
                                    // ceiling of groups / 2. For example, 5 groups give (5 + 1) /
                                    // 2 = 3 pages, and mnuMax grows by 3 - 1 = 2.
                                    gameSystem.gatya_item_draw_cnt = 2;
                                    gameSystem.gatya_item_page = (index1 + (gameSystem.gatya_item_draw_cnt - 1)) / gameSystem.gatya_item_draw_cnt;
                                    app.mnuMax += (short)(gameSystem.gatya_item_page - 1);
                                }
                                else
                                {
                                    // Category 1 reads gatya_seed_item_tbl[selOpt]. Each entry
                                    // takes a 7-slot record starting at selOdr2, and the slots it
                                    // does not fill are padded with -1. After each record, selOdr2
                                    // moves to have_item_list_max * 7. For example, an entry of
                                    // length 4 fills slots 0..3 and writes -1 into 4..6. Groups
                                    // with a positive gatya_rare_tbl[3] entry store their record
                                    // count in shop_price_list and add one page to mnuMax.
                                    for (int index1 = 0; index1 < this.gatya_seed_item_tbl[(int)app.selOpt].Length; ++index1)
                                    {
                                        int offset = 0;
                                        int index2;
                                        for (index2 = 0; index2 < this.gatya_seed_item_tbl[(int)app.selOpt][index1].Length; ++index2)
                                        {
                                            int index3;
                                            for (index3 = 0; index3 < this.gatya_seed_item_tbl[(int)app.selOpt][index1][index2].Length; ++index3)
                                                app.have_item_list[selOdr2 + index3] = this.gatya_seed_item_tbl[(int)app.selOpt][index1][index2][index3];
                                            for (; index3 < 7; ++index3)
                                                app.have_item_list[selOdr2 + index3] = (short)-1;
                                            ++app.have_item_list_max;
                                            selOdr2 = (int)(app.have_item_list_max * (short)7);
                                            ++offset;
                                        }
                                        if ((int)this.gatya_rare_tbl[3][(int)app.selOpt][index1] > 0)
                                        {
                                            app.shop_price_list[index1] = (sbyte)offset;
                                            ++app.mnuMax;
                                        }
                                    }
                                }
                                // After a rebuild, the flick and touch-window state are reset, so
                                // no motion or touch carries over into the new list.
                                this.menu_flick_init(app);
                                this.page_window_touch_init(app);
                            }
                        }
                        // menu_flick_ctrl runs on every call in selItm 4, even while a flick is in
                        // progress, and updates itemIdxSta through ref. When it returns nonzero
                        // and a jump index of 0 or more is pending, that index wins and is
                        // consumed by resetting it to -1.
                        int num7 = this.menu_flick_ctrl(app, ref app.itemIdxSta, 1);
                        if (num7 != 0 && (int)app.menu_flick_jump_idx >= 0)
                        {
                            app.itemIdxSta = (sbyte)app.menu_flick_jump_idx;
                            app.menu_flick_jump_idx = (short)-1;
                        }
                    }
                    else if ((int)app.selItm == 3)
                    {
                        // selItm 3 only waits for the 16640 bits, then returns to selItm 0 with
                        // kakin_gatya_flg 1.
                        if (((long)app.joyTrg & 16640L) != 0L)
                        {
                            this.snd_req_sub(app, 10, 1);
                            app.selItm = (sbyte)0;
                            app.kakin_gatya_flg = (sbyte)1;
                        }
                    }
                    else if ((int)app.selItm == 5)
                    {
                        // selItm 5 shows a result in phases selected by genCnt. Phase 0 waits for
                        // the effect to end and fills the text, phase 1 waits to go on, and phase
                        // 2 or more is the retry prompt.
                        if ((int)app.genCnt == 0)
                        {
                            // While req_efe_idx is nonzero, the 1280 bits or the 16 bit in
                            // joyOldOffTrg tear the effect down. Each object named in
                            // gatya_efe_names that exists is destroyed, the effect and
                            // camera-shake statics are reset, GatyaObject's animation is ended if
                            // present, and genCnt becomes 1. With no effect running and no
                            // GatyaObject, genCnt moves to 1 straight away.
                            if (gameSystem.req_efe_idx != 0)
                            {
                                if (((long)app.joyTrg & 1280L) != 0L || ((long)app.joyOldOffTrg & 16L) != 0L)
                                {
                                    this.snd_req_sub(app, 10, 1);
                                    this.draw_2d_req_init(app);
                                    for (int index = 0; index < gameSystem.gatya_efe_names.Length; ++index)
                                    {
                                        GameObject gameObject = GameObject.Find(gameSystem.gatya_efe_names[index]);
                                        if ((UnityEngine.Object)gameObject != (UnityEngine.Object)null)
                                            UnityEngine.Object.Destroy((UnityEngine.Object)gameObject);
                                    }
                                    gameSystem.req_efe_idx = 0;
                                    gameSystem.req_efe_idx2 = 0;
                                    gameSystem.req_star3_efe_delete = false;
                                    gameSystem.cam_shake_set_id = -1;
                                    gameSystem.cam_shake_flg = false;
                                    gameSystem.cam_shake_time = 0.0f;
                                    app.genCnt = (sbyte)1;
                                    if ((UnityEngine.Object)this.GatyaObject != (UnityEngine.Object)null)
                                        this.GatyaObject.EndAnimation();
                                }
                            }
                            else if ((UnityEngine.Object)this.GatyaObject == (UnityEngine.Object)null)
                                app.genCnt = (sbyte)1;
                            // When genCnt has reached 1, the result text is filled in during the
                            // same call. In mode 0, the index in renzoku_wep_idx_save[0] chooses
                            // the format. Index 260 or more uses no609 with the item name.
                            // 170..259 uses no610 with the amr_def_tbl entry at index - 170.
                            // Anything below 170 is formatted as a weapon.
                            if ((int)app.genCnt == 1)
                            {
                                if ((int)app.kakin_gatya_mode == 0)
                                {
                                    if ((int)app.renzoku_wep_idx_save[0] >= 260)
                                    {
                                        app.code_put_work_str[0] = string.Format(GTEXT.TEXT.no609, (object)gameSystem.item_nam_tbl[(int)app.renzoku_wep_idx_save[0]]);
                                    }
                                    else if ((int)app.renzoku_wep_idx_save[0] >= 170)
                                    {
                                        app.code_put_work_str[0] = string.Format(GTEXT.TEXT.no610, (object)gameSystem.item_nam_tbl[(int)app.renzoku_wep_idx_save[0]], (object)this.get_str_large_num(app, (int)this.amr_def_tbl[(int)app.renzoku_wep_idx_save[0] - 170], 1));
                                    }
                                    else
                                    {
                                        // The scr_hensu entry at 1865 + selUse packs two bytes.
                                        // The low byte plus 90 gives wepNum and the next byte
                                        // gives wepIdx. For example, a value of 773 (3 * 256 + 5)
                                        // gives wepNum 95 and wepIdx 3.
                                        int wepNum = (int)(short)((uint)app.scr_hensu[1865 + (int)app.selUse] & (uint)byte.MaxValue) + 90;
                                        int wepIdx = (int)(short)((uint)app.scr_hensu[1865 + (int)app.selUse] >> 8 & (uint)byte.MaxValue);
                                        app.code_put_work_str[0] = string.Format(GTEXT.TEXT.no611, (object)this.get_wep_name_code(app, wepNum, this.get_wep_param(app, wepIdx, 1), this.get_wep_slot_num(app, wepIdx), 0), (object)this.get_str_large_num(app, this.get_wep_atk(app, wepNum, wepIdx, 3, 0), 1));
                                    }
                                }
                                else
                                {
                                    // In mode 1, a multi draw reads its count from
                                    // renzoku_wep_idx_save[selUse]. It copies each name into
                                    // code_put_work_str and each amount into generate_data at
                                    // slots 3, 5, 7 and so on. A single draw uses the count
                                    // already in generate_data[0] and reads item indexes from
                                    // slots 2, 4, 6 and so on.
                                    if ((int)app.gatya_renzoku_flg != 0)
                                    {
                                        app.generate_data[0] = (short)app.renzoku_wep_idx_save[(int)app.selUse];
                                        for (int index2 = 0; index2 < (int)app.generate_data[0]; ++index2)
                                        {
                                            app.code_put_work_str[index2] = gameSystem.item_nam_tbl[(int)app.renzoku_item_no_save[(int)app.selUse, index2]];
                                            app.generate_data[3 + index2 * 2] = app.renzoku_item_num_save[(int)app.selUse, index2];
                                        }
                                    }
                                    else
                                    {
                                        for (int index2 = 0; index2 < (int)app.generate_data[0]; ++index2)
                                            app.code_put_work_str[index2] = gameSystem.item_nam_tbl[(int)app.generate_data[2 + index2 * 2]];
                                    }
                                }
                            }
                        }
                        else if ((int)app.genCnt == 1)
                        {
                            // Phase 1 moves on when the 1280 bits are in joyTrg or the 1 bit is in
                            // joyOldOffTrg.
                            if (((long)app.joyTrg & 1280L) != 0L || ((long)app.joyOldOffTrg & 1L) != 0L)
                            {
                                this.snd_req_sub(app, 10, 1);
                                int num2 = 0;
                                if (num2 == 0)
                                {
                                    // An event draw ends by leaving the shop entirely. The gatya
                                    // and shop flags are cleared, scr_hensu[437] and [438] are set
                                    // to 1 and 0 as on the top-menu exit, the cptDrw bit set at
                                    // the start is cleared, and images 57 and 58 are deleted.
                                    if ((int)app.gatya_event_flg != 0)
                                    {
                                        app.selSys = (sbyte)0;
                                        app.kakin_gatya_flg = (sbyte)0;
                                        app.kakin_shop_flg = (sbyte)0;
                                        app.gatya_event_flg = (sbyte)0;
                                        app.genFlg = (sbyte)0;
                                        app.scr_hensu[437] = 1;
                                        app.scr_hensu[438] = 0;
                                        app.cptDrw &= -67108865;
                                        this.image_delete(app, 57);
                                        this.image_delete(app, 58);
                                        app.not_flip_cnt = 1;
                                    }
                                    else if ((int)app.kakin_gatya_mode == 0)
                                    {
                                        // Mode 0 checks whether another draw is possible before
                                        // offering a retry. Full weapon storage leads to notice
                                        // selItm 6. An item at its cap leads to notice selItm 10.
                                        // The item check uses a count of 1 when selCurSubPos is 0,
                                        // otherwise gacha_renzoku_max_get. If both pass, genCnt 2
                                        // opens the retry prompt with selPos 0.
                                        if (this.get_have_wep_num(app) >= this.get_now_wep_have_max(app))
                                        {
                                            app.selItm = (sbyte)6;
                                            app.genFlg = (sbyte)1;
                                            app.genCnt = (sbyte)5;
                                            app.sftKeyChg = (sbyte)3;
                                        }
                                        else if (this.gacha_have_max_item_chk(app, (int)app.kakin_gatya_flg == 1 ? 0 : 1, (int)app.selCurSubPos == 0 ? 1 : this.gacha_renzoku_max_get(app)) != -1)
                                        {
                                            app.selItm = (sbyte)10;
                                            app.genFlg = (sbyte)1;
                                            app.genCnt = (sbyte)5;
                                            app.sftKeyChg = (sbyte)3;
                                        }
                                        else
                                        {
                                            app.genCnt = (sbyte)2;
                                            app.selPos = (short)0;
                                        }
                                    }
                                    else
                                    {
                                        // Mode 1 asks get_have_seed_max with kakin_gatya_flg - 1
                                        // as the kind, so flg 1 and 2 give 0 and 1, and a count of
                                        // 1. A nonzero result shows notice selItm 6 instead of the
                                        // retry prompt.
                                        if (this.get_have_seed_max(app, (int)app.kakin_gatya_flg - 1, 1) != 0)
                                        {
                                            app.selItm = (sbyte)6;
                                            app.genFlg = (sbyte)1;
                                            app.genCnt = (sbyte)5;
                                            app.sftKeyChg = (sbyte)3;
                                        }
                                        else
                                        {
                                            app.genCnt = (sbyte)2;
                                            app.selPos = (short)0;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The retry prompt uses selPos 0 or 1. A touch through the 51539607552
                            // mask sets selPos to the key index minus 6 and accepts at once.
                            if (((long)app.joyCnt & 1225L) == 0L && ((long)app.joyOldOffTrg & 51539607552L) != 0L)
                            {
                                app.selPos = (short)(this.get_sc_key_idx(app.joyOldOffTrg & 51539607552L) - 6);
                                num1 = 1;
                            }
                            if (((long)app.joyTrg & 1280L) != 0L || num1 != 0)
                            {
                                app.joyTrg &= -1025L;
                                this.snd_req_sub(app, 10, 1);
                                // A retry happens only for selPos 1 when none of the 16640 bits
                                // are present. For a multi draw in mode 0, the checks run in
                                // order: item 367 against gatya_10_price_tbl[0] for flg 1, then
                                // weapon room for gacha_renzoku_max_get more, then item caps, then
                                // points against gatya_10_price_tbl[1] for flg 2. The first check
                                // that fails opens a dialog with dialogFlg 4 and the state is left
                                // unchanged.
                                if (((long)app.joyTrg & 16640L) == 0L && (int)app.selPos == 1)
                                {
                                    if ((int)app.gatya_renzoku_flg != 0)
                                    {
                                        if ((int)app.kakin_gatya_mode == 0)
                                        {
                                            // If get_have_item_num returns 3 and
                                            // gatya_10_price_tbl[0] holds 10, then 3 - 10 is
                                            // negative and dialog no612 is shown.
                                            if ((int)app.kakin_gatya_flg == 1 && this.get_have_item_num(app, 367, 0) - this.gatya_10_price_tbl[0] < 0)
                                            {
                                                app.dialogFlg = (sbyte)4;
                                                this.dialog(app, GTEXT.TEXT.no612);
                                                app.not_flip_cnt = 1;
                                            }
                                            else if (this.get_have_wep_num(app) + this.gacha_renzoku_max_get(app) > this.get_now_wep_have_max(app))
                                            {
                                                app.dialogFlg = (sbyte)4;
                                                this.dialog(app, GTEXT.TEXT.no613);
                                                app.not_flip_cnt = 1;
                                            }
                                            else if (this.gacha_have_max_item_chk(app, (int)app.kakin_gatya_flg == 1 ? 0 : 1, this.gacha_renzoku_max_get(app)) != -1)
                                            {
                                                app.dialogFlg = (sbyte)4;
                                                this.dialog(app, gameSystem.item_nam_tbl[this.gacha_have_max_item_chk(app, (int)app.kakin_gatya_flg == 1 ? 0 : 1, this.gacha_renzoku_max_get(app))] + GTEXT.TEXT.no614);
                                                app.not_flip_cnt = 1;
                                            }
                                            else if ((int)app.kakin_gatya_flg == 2 && this.kakin_dat_get(app) < this.gatya_10_price_tbl[1])
                                            {
                                                app.dialogFlg = (sbyte)4;
                                                // The message formats the fixed count 11 and the
                                                // price, both through get_str_large_num.
                                                app.diaSubStr = string.Format(GTEXT.TEXT.no615, (object)this.get_str_large_num(app, 11, 1), (object)this.get_str_large_num(app, this.gatya_10_price_tbl[1], 1));
                                                this.dialog(app, GTEXT.TEXT.no616);
                                                app.not_flip_cnt = 1;
                                            }
                                            else
                                            {
                                                app.selItm = (sbyte)5;
                                                app.genFlg = (sbyte)0;
                                                app.genCnt = (sbyte)0;
                                                app.selEqu = (sbyte)0;
                                                app.gatya_rare = (int)this.gatya_play(app, (byte)app.kakin_gatya_flg, out app.selUse, false);
                                            }
                                        }
                                        else
                                        {
                                            // get_have_seed_max packs its result: the count is in
                                            // the high 16 bits and the item index in the low 16,
                                            // and 0 means no seed blocks the draw. A count above 1
                                            // picks no618, otherwise no619. For example, 131077 (2
                                            // * 65536 + 5) names item 5 and uses no618.
                                            int num2 = this.get_have_seed_max(app, (int)app.kakin_gatya_flg - 1, 11);
                                            if (num2 != 0)
                                            {
                                                app.dialogFlg = (sbyte)4;
                                                app.diaSubStr = GTEXT.TEXT.no617;
                                                if ((num2 >> 16 & (int)ushort.MaxValue) > 1)
                                                    this.dialog(app, gameSystem.item_nam_tbl[num2 & (int)ushort.MaxValue] + GTEXT.TEXT.no618);
                                                else
                                                    this.dialog(app, gameSystem.item_nam_tbl[num2 & (int)ushort.MaxValue] + GTEXT.TEXT.no619);
                                                app.not_flip_cnt = 1;
                                            }
                                            else if ((int)app.kakin_gatya_flg == 2 && this.kakin_dat_get(app) < this.gatya_10_price_tbl[2])
                                            {
                                                app.dialogFlg = (sbyte)4;
                                                app.not_flip_cnt = 1;
                                            }
                                            else
                                            {
                                                app.selItm = (sbyte)5;
                                                app.genFlg = (sbyte)0;
                                                app.genCnt = (sbyte)0;
                                                app.selEqu = (sbyte)0;
                                                app.gatya_rare = (int)this.gatya_play(app, (byte)app.kakin_gatya_flg, out app.selUse, false);
                                            }
                                        }
                                    }
                                    else if ((int)app.kakin_gatya_mode == 0)
                                    {
                                        // For a single retry in mode 0, flg 1 needs at least one
                                        // of item 367. Flg 2 is blocked only when points are below
                                        // gatya_price_tbl[selOpt] and GetTicket also returns 0 or
                                        // less, so a ticket alone lets the draw go on.
                                        if ((int)app.kakin_gatya_flg == 1 && this.get_have_item_num(app, 367, 0) <= 0)
                                        {
                                            app.dialogFlg = (sbyte)4;
                                            this.dialog(app, GTEXT.TEXT.no620);
                                            app.not_flip_cnt = 1;
                                        }
                                        else if ((int)app.kakin_gatya_flg == 2 && this.kakin_dat_get(app) < this.gatya_price_tbl[(int)app.selOpt] && this.GetTicket(app) <= 0)
                                        {
                                            app.dialogFlg = (sbyte)4;
                                            app.diaSubStr = string.Format(GTEXT.TEXT.no621, (object)this.get_str_large_num(app, this.gatya_price_tbl[(int)app.selOpt], 1));
                                            this.dialog(app, GTEXT.TEXT.no622);
                                            app.not_flip_cnt = 1;
                                        }
                                        else
                                        {
                                            app.selItm = (sbyte)5;
                                            app.genFlg = (sbyte)0;
                                            app.genCnt = (sbyte)0;
                                            app.selEqu = (sbyte)0;
                                            app.gatya_rare = (int)this.gatya_play(app, (byte)app.kakin_gatya_flg, out app.selUse, false);
                                        }
                                    }
                                    else if ((int)app.kakin_gatya_flg == 2 && this.kakin_dat_get(app) < this.gatya_price_tbl[3] && this.GetTicket(app) <= 0)
                                    {
                                        app.dialogFlg = (sbyte)4;
                                        app.not_flip_cnt = 1;
                                    }
                                    else
                                    {
                                        app.selItm = (sbyte)5;
                                        app.genFlg = (sbyte)0;
                                        app.genCnt = (sbyte)0;
                                        app.selEqu = (sbyte)0;
                                        app.gatya_rare = (int)this.gatya_play(app, (byte)app.kakin_gatya_flg, out app.selUse, false);
                                    }
                                }
                                else
                                {
                                    // selPos 0, or any 16640 bit, ends the result. It returns to
                                    // selItm 0 with the draw flags cleared.
                                    app.sftKeyChg = (sbyte)3;
                                    app.gatya_renzoku_flg = (sbyte)0;
                                    app.genFlg = (sbyte)0;
                                    app.selEqu = (sbyte)0;
                                    app.selItm = (sbyte)0;
                                }
                            }
                            else if (((long)app.joyCnt & 192L) != 0L)
                            {
                                this.snd_req_sub(app, 9, 1);
                                // Toggles selPos by adding 1 and masking with 1, so 0 becomes 1
                                // and 1 becomes 0.
                                app.selPos = (short)((int)(short)((uint)app.selPos + 1U) & 1);
                            }
                        }
                    }
                    else
                    {
                        // Any other selItm, including 0, is the gatya top screen. It has 2 pages
                        // (no) and uses row 1 (num3) of gatya_category_tbl, indexed by the page in
                        // itemIdxSta. During an event, flick checking is skipped by forcing num4
                        // to 0.
                        short no = 2;
                        int num3 = 1;
                        int num4;
                        if (app.gatya_event_flg == (sbyte)0)
                        {
                            num4 = this.menu_flick_chk(app, (short)app.itemIdxSta, (int)no - 1);
                            if (num4 != 0)
                            {
                                if (num4 == 2)
                                    this.menu_flick_set(app, 0, (int)app.itemIdxSta, 1, 1);
                                else if (num4 == 3)
                                    this.menu_flick_set(app, (int)no - 1, (int)app.itemIdxSta, 1, 1);
                            }
                        }
                        else
                            num4 = 0;
                        if (num4 == 0)
                        {
                            // selCurSubPos picks the action on this screen. 0 is a draw checked
                            // with a count of 1. 1 is a draw checked with a count of 11, or 10 for
                            // the item-367 kind. 2 only sets a joyTrg bit. At 3, selBtl chooses
                            // between selItm 3 and the item list, and any other value goes to the
                            // point shop. The old value is kept so that a change can play sound 9.
                            short selCurSubPos = app.selCurSubPos;
                            // Soft keys 121 and 122 jump to position 3 with selBtl 0 or 1 and
                            // accept at once. For key 122, gatya_event_flg == 0 is passed as the
                            // second argument. Touch keys in the 1032192 mask with an index below
                            // 2 set position 0 or 1. Higher indexes set position 3 with selBtl
                            // equal to the index minus 2.
                            if (gameSystem.IsButtonDownSoftKey(121, true))
                            {
                                app.selCurSubPos = (short)3;
                                app.selBtl = (sbyte)0;
                                num1 = 1;
                            }
                            else if (gameSystem.IsButtonDownSoftKey(122, app.gatya_event_flg == (sbyte)0))
                            {
                                app.selCurSubPos = (short)3;
                                app.selBtl = (sbyte)1;
                                num1 = 1;
                            }
                            else if (((long)app.joyCnt & 1225L) == 0L && ((long)app.joyOldOffTrg & 1032192L) != 0L)
                            {
                                int sc_key_idx = this.get_sc_key_idx(app.joyOldOffTrg & 1032192L);
                                if (sc_key_idx < 2)
                                {
                                    app.selCurSubPos = (short)sc_key_idx;
                                }
                                else
                                {
                                    app.selCurSubPos = (short)3;
                                    app.selBtl = (sbyte)(sc_key_idx - 2);
                                }
                                num1 = 1;
                            }
                            // The 16640 bits leave to the top menu only when no event is active.
                            // During an event they do nothing here.
                            if (((long)app.joyTrg & 16640L) != 0L)
                            {
                                if (app.gatya_event_flg == (sbyte)0)
                                {
                                    this.snd_req_sub(app, 10, 1);
                                    app.selSys = (sbyte)0;
                                    app.kakin_gatya_flg = (sbyte)0;
                                    app.sftKeyChg = (sbyte)4;
                                    this.kakin_sel_ctrl_init(app, (int)app.selGrp);
                                }
                            }
                            else if (((long)app.joyTrg & 1024L) != 0L || num1 != 0)
                            {
                                app.joyTrg &= -1025L;
                                // Position 2 plays no sound here; every other position plays sound
                                // 10.
                                if ((int)app.selCurSubPos != 2)
                                    this.snd_req_sub(app, 10, 1);
                                int num6 = 0;
                                // Position 0 checks depend on the page category. Category 0 checks
                                // weapon room (skipped during an event), the item cap for 1, and
                                // points or ticket against gatya_price_tbl[0] (skipped during an
                                // event); success sets flg 2. Category 1 checks seeds and
                                // gatya_price_tbl[3], with both checks skipped during an event,
                                // and also sets flg 2. Any other category checks weapon room, the
                                // cap and at least one of item 367, then sets flg 1.
                                if ((int)app.selCurSubPos == 0)
                                {
                                    if ((int)gameSystem.gatya_category_tbl[num3, (int)app.itemIdxSta] == 0)
                                    {
                                        if (app.gatya_event_flg == (sbyte)0 && this.get_have_wep_num(app) >= this.get_now_wep_have_max(app))
                                        {
                                            app.dialogFlg = (sbyte)4;
                                            this.dialog(app, GTEXT.TEXT.no633);
                                        }
                                        else if (this.gacha_have_max_item_chk(app, 1, 1) != -1)
                                        {
                                            app.dialogFlg = (sbyte)4;
                                            this.dialog(app, gameSystem.item_nam_tbl[this.gacha_have_max_item_chk(app, 1, 1)] + GTEXT.TEXT.no634);
                                        }
                                        else if (app.gatya_event_flg == (sbyte)0 && this.kakin_dat_get(app) < this.gatya_price_tbl[0] && this.GetTicket(app) <= 0)
                                        {
                                            app.dialogFlg = (sbyte)4;
                                            app.diaSubStr = string.Format(GTEXT.TEXT.no635, (object)this.get_str_large_num(app, this.gatya_price_tbl[0], 1));
                                            this.dialog(app, GTEXT.TEXT.no636);
                                        }
                                        else
                                        {
                                            app.kakin_gatya_flg = (sbyte)2;
                                            app.genFlg = (sbyte)1;
                                            app.selEqu = (sbyte)0;
                                            num6 = 1;
                                        }
                                    }
                                    else if ((int)gameSystem.gatya_category_tbl[num3, (int)app.itemIdxSta] == 1)
                                    {
                                        int seedMax = this.get_have_seed_max(app, 1, 1);
                                        if (app.gatya_event_flg == (sbyte)0 && seedMax != 0)
                                        {
                                            app.dialogFlg = (sbyte)4;
                                            app.diaSubStr = GTEXT.TEXT.no637;
                                            if ((seedMax >> 16 & (int)ushort.MaxValue) > 1)
                                                this.dialog(app, gameSystem.item_nam_tbl[seedMax & (int)ushort.MaxValue] + GTEXT.TEXT.no638);
                                            else
                                                this.dialog(app, gameSystem.item_nam_tbl[seedMax & (int)ushort.MaxValue] + GTEXT.TEXT.no639);
                                        }
                                        else if (app.gatya_event_flg == (sbyte)0 && this.kakin_dat_get(app) < this.gatya_price_tbl[3] && this.GetTicket(app) <= 0)
                                        {
                                            app.dialogFlg = (sbyte)4;
                                        }
                                        else
                                        {
                                            app.kakin_gatya_flg = (sbyte)2;
                                            app.genFlg = (sbyte)1;
                                            app.selEqu = (sbyte)0;
                                            num6 = 1;
                                        }
                                    }
                                    else if (this.get_have_wep_num(app) >= this.get_now_wep_have_max(app))
                                    {
                                        app.dialogFlg = (sbyte)4;
                                        this.dialog(app, GTEXT.TEXT.no640);
                                    }
                                    else if (this.gacha_have_max_item_chk(app, 0, 1) != -1)
                                    {
                                        app.dialogFlg = (sbyte)4;
                                        this.dialog(app, gameSystem.item_nam_tbl[this.gacha_have_max_item_chk(app, 0, 1)] + GTEXT.TEXT.no641);
                                    }
                                    else if (this.get_have_item_num(app, 367, 0) <= 0)
                                    {
                                        app.dialogFlg = (sbyte)4;
                                        this.dialog(app, GTEXT.TEXT.no642);
                                    }
                                    else
                                    {
                                        app.kakin_gatya_flg = (sbyte)1;
                                        app.genFlg = (sbyte)1;
                                        app.selEqu = (sbyte)0;
                                        num6 = 1;
                                    }
                                    // After a passing check, the flow goes to choice selItm 1 for
                                    // a single draw. Flg 2 skips that choice and goes to the
                                    // second prompt at selItm 9 with genFlg 0. Category 0 then
                                    // sets selOpt to kakin_gatya_level, and category 1 switches to
                                    // mode 1.
                                    if (num6 != 0)
                                    {
                                        app.selOpt = (sbyte)0;
                                        app.selOdr = (byte)0;
                                        app.selItm = (sbyte)1;
                                        app.gatya_renzoku_flg = (sbyte)0;
                                        app.kakin_gatya_mode = (byte)0;
                                        if ((int)app.kakin_gatya_flg == 2)
                                        {
                                            app.selItm = (sbyte)9;
                                            app.genFlg = (sbyte)0;
                                        }
                                        if ((int)gameSystem.gatya_category_tbl[num3, (int)app.itemIdxSta] == 0)
                                            app.selOpt = app.kakin_gatya_level;
                                        else if ((int)gameSystem.gatya_category_tbl[num3, (int)app.itemIdxSta] == 1)
                                            app.kakin_gatya_mode = (byte)1;
                                    }
                                }
                                else if ((int)app.selCurSubPos == 1)
                                {
                                    // Position 1 mirrors position 0 with larger counts. Category 0
                                    // checks weapon room for 11, the caps for 11 and points
                                    // against gatya_10_price_tbl[1]. Category 1 checks 11 seeds
                                    // and gatya_10_price_tbl[2]. Other categories check room for
                                    // 10 and item 367 against gatya_10_price_tbl[0]. For example,
                                    // 95 weapons with a maximum of 100 gives 95 + 11 > 100, so
                                    // no643 is shown.
                                    if ((int)gameSystem.gatya_category_tbl[num3, (int)app.itemIdxSta] == 0)
                                    {
                                        if (this.get_have_wep_num(app) + 11 > this.get_now_wep_have_max(app))
                                        {
                                            app.dialogFlg = (sbyte)4;
                                            this.dialog(app, GTEXT.TEXT.no643);
                                            app.not_flip_cnt = 1;
                                            app.genFlg = (sbyte)1;
                                        }
                                        else if (this.gacha_have_max_item_chk(app, 1, 11) != -1)
                                        {
                                            app.dialogFlg = (sbyte)4;
                                            this.dialog(app, gameSystem.item_nam_tbl[this.gacha_have_max_item_chk(app, 1, 11)] + GTEXT.TEXT.no644);
                                            app.not_flip_cnt = 1;
                                            app.genFlg = (sbyte)1;
                                        }
                                        else if (this.kakin_dat_get(app) < this.gatya_10_price_tbl[1])
                                        {
                                            app.dialogFlg = (sbyte)4;
                                            app.diaSubStr = string.Format(GTEXT.TEXT.no645, (object)this.get_str_large_num(app, 11, 1), (object)this.get_str_large_num(app, this.gatya_10_price_tbl[1], 1));
                                            this.dialog(app, GTEXT.TEXT.no646);
                                            app.not_flip_cnt = 1;
                                            app.genFlg = (sbyte)1;
                                        }
                                        else
                                        {
                                            app.kakin_gatya_flg = (sbyte)2;
                                            app.genFlg = (sbyte)1;
                                            app.selEqu = (sbyte)0;
                                            num6 = 1;
                                        }
                                    }
                                    else if ((int)gameSystem.gatya_category_tbl[num3, (int)app.itemIdxSta] == 1)
                                    {
                                        int seedMax = this.get_have_seed_max(app, 1, 11);
                                        if (seedMax != 0)
                                        {
                                            app.dialogFlg = (sbyte)4;
                                            app.diaSubStr = GTEXT.TEXT.no647;
                                            if ((seedMax >> 16 & (int)ushort.MaxValue) > 1)
                                                this.dialog(app, gameSystem.item_nam_tbl[seedMax & (int)ushort.MaxValue] + GTEXT.TEXT.no648);
                                            else
                                                this.dialog(app, gameSystem.item_nam_tbl[seedMax & (int)ushort.MaxValue] + GTEXT.TEXT.no649);
                                        }
                                        else if (this.kakin_dat_get(app) < this.gatya_10_price_tbl[2])
                                        {
                                            app.dialogFlg = (sbyte)4;
                                        }
                                        else
                                        {
                                            app.kakin_gatya_flg = (sbyte)2;
                                            app.genFlg = (sbyte)1;
                                            app.selEqu = (sbyte)0;
                                            num6 = 1;
                                        }
                                    }
                                    else if (this.get_have_wep_num(app) + 10 > this.get_now_wep_have_max(app))
                                    {
                                        app.dialogFlg = (sbyte)4;
                                        this.dialog(app, GTEXT.TEXT.no650);
                                    }
                                    else if (this.gacha_have_max_item_chk(app, 0, 10) != -1)
                                    {
                                        app.dialogFlg = (sbyte)4;
                                        this.dialog(app, gameSystem.item_nam_tbl[this.gacha_have_max_item_chk(app, 0, 10)] + GTEXT.TEXT.no651);
                                    }
                                    else if (this.get_have_item_num(app, 367, 0) - this.gatya_10_price_tbl[0] < 0)
                                    {
                                        app.dialogFlg = (sbyte)4;
                                        this.dialog(app, GTEXT.TEXT.no652);
                                    }
                                    else
                                    {
                                        app.kakin_gatya_flg = (sbyte)1;
                                        app.genFlg = (sbyte)1;
                                        app.selEqu = (sbyte)0;
                                        num6 = 1;
                                    }
                                    // Success is set up as at position 0, except that
                                    // gatya_renzoku_flg is 1. The later checks and result layout
                                    // then treat the draw as a multi draw.
                                    if (num6 != 0)
                                    {
                                        app.selOpt = (sbyte)0;
                                        app.selOdr = (byte)0;
                                        app.selItm = (sbyte)1;
                                        app.gatya_renzoku_flg = (sbyte)1;
                                        app.kakin_gatya_mode = (byte)0;
                                        if ((int)app.kakin_gatya_flg == 2)
                                        {
                                            app.selItm = (sbyte)9;
                                            app.genFlg = (sbyte)0;
                                        }
                                        if ((int)gameSystem.gatya_category_tbl[num3, (int)app.itemIdxSta] == 0)
                                            app.selOpt = app.kakin_gatya_level;
                                        else if ((int)gameSystem.gatya_category_tbl[num3, (int)app.itemIdxSta] == 1)
                                            app.kakin_gatya_mode = (byte)1;
                                    }
                                }
                                else if ((int)app.selCurSubPos == 2)
                                    app.joyTrg |= 17592186044416L;
                                else if ((int)app.selBtl == 0)
                                {
                                    // With selBtl 0, position 3 opens selItm 3, which waits only
                                    // for the 16640 bits to return.
                                    app.selItm = (sbyte)3;
                                }
                                else if ((int)app.selBtl == 1)
                                {
                                    // With selBtl 1, the item list for the current page is opened.
                                    // selEqu saves that page so that closing the list restores it.
                                    // selOpt is chosen as in the rebuild: level + 1, 1 or 0.
                                    app.selItm = (sbyte)4;
                                    app.selAsk = (sbyte)0;
                                    app.selOpt = (sbyte)0;
                                    app.selOdr = (byte)0;
                                    app.selEqu = app.itemIdxSta;
                                    this.menu_flick_init(app);
                                    this.page_window_touch_init(app);
                                    app.itemIdx = (sbyte)0;
                                    app.itemIdxSta = (sbyte)0;
                                    app.have_item_list_max = (short)0;
                                    app.mnuMax = (byte)1;
                                    if ((int)gameSystem.gatya_category_tbl[num3, (int)app.selEqu] == 0)
                                        app.selOpt = (sbyte)((int)app.kakin_gatya_level + 1);
                                    else if ((int)gameSystem.gatya_category_tbl[num3, (int)app.selEqu] == 1)
                                        app.selOpt = (sbyte)1;
                                    else
                                        app.selOpt = (sbyte)0;
                                    int selOdr = (int)app.selOdr;
                                    for (int index = 0; index < 240; ++index)
                                        app.shop_price_list[index] = (sbyte)0;
                                    if ((int)gameSystem.gatya_category_tbl[num3, (int)app.selEqu] != 1)
                                    {
                                        int index1;
                                        for (index1 = 0; index1 < this.gatya_item_tbl[(int)app.selOpt][(int)app.selOdr].Length; ++index1)
                                        {
                                            int num7 = 0;
                                            for (int index2 = 0; index2 < this.gatya_item_tbl[(int)app.selOpt][(int)app.selOdr][index1].Length; ++index2)
                                            {
                                                app.have_item_list[(int)app.have_item_list_max + num7] = this.gatya_item_tbl[(int)app.selOpt][(int)app.selOdr][index1][index2];
                                                ++app.shop_price_list[index1];
                                                ++num7;
                                            }
                                            app.have_item_list_max = (short)((index1 + 1) * (int)sbyte.MaxValue);
                                        }
                                        // With one group per page, mnuMax starts at 2, gains pages
                                        // - 1 and then loses 1, so it ends equal to the group
                                        // count. For example, 4 groups give 2 + 3 - 1 = 4 pages.
                                        // The category 1 path keeps mnuMax at 1.
                                        app.mnuMax = (byte)2;
                                        gameSystem.gatya_item_draw_cnt = 1;
                                        gameSystem.gatya_item_page = (index1 + (gameSystem.gatya_item_draw_cnt - 1)) / gameSystem.gatya_item_draw_cnt;
                                        app.mnuMax += (short)(gameSystem.gatya_item_page - 1);
                                        --app.mnuMax;
                                    }
                                    else
                                    {
                                        for (int index1 = 0; index1 < this.gatya_seed_item_tbl[(int)app.selOpt].Length; ++index1)
                                        {
                                            int offset = 0;
                                            int index2;
                                            for (index2 = 0; index2 < this.gatya_seed_item_tbl[(int)app.selOpt][index1].Length; ++index2)
                                            {
                                                int index3;
                                                for (index3 = 0; index3 < this.gatya_seed_item_tbl[(int)app.selOpt][index1][index2].Length; ++index3)
                                                    app.have_item_list[selOdr + index3] = this.gatya_seed_item_tbl[(int)app.selOpt][index1][index2][index3];
                                                for (; index3 < 7; ++index3)
                                                    app.have_item_list[selOdr + index3] = (short)-1;
                                                ++app.have_item_list_max;
                                                selOdr = (int)(app.have_item_list_max * (short)7);
                                                ++offset;
                                            }
                                            if ((int)this.gatya_rare_tbl[3][(int)app.selOpt][index1] > 0)
                                                app.shop_price_list[index1] = (sbyte)offset;
                                        }
                                    }
                                }
                                else
                                {
                                    // Any other selBtl value sets both memoPhaseKakinShop and
                                    // selGrp to 1. It then requests the point thread with that
                                    // phase as the memo before changing phase.
                                    this.memoPhaseKakinShop = app.selGrp = (sbyte)1;
                                    this.requestGoKakinPointThread(app, (int)app.selGrp, (int)this.memoPhaseKakinShop);
                                    this.changePhaseKakinShop(app, 1);
                                }
                            }
                            else if (((long)app.joyCnt & 128L) != 0L || ((long)app.joyTrg & 524288L) != 0L || gameSystem.IsButtonDownSoftKey(104, true))
                            {
                                // Moving left or right does nothing during an event. At position
                                // 3, the held 128 bit flips selBtl. Otherwise the cursor resets to
                                // position 0 and pages as in the item list. Sound 9 plays only
                                // when something changed.
                                int num6 = 0;
                                if (app.gatya_event_flg == (sbyte)0)
                                {
                                    if (((long)app.joyCnt & 128L) != 0L && (int)app.selCurSubPos == 3)
                                    {
                                        // Adds 1 to selBtl and takes it modulo 2, so 0 becomes 1
                                        // and 1 becomes 0.
                                        app.selBtl = (sbyte)((int)(sbyte)((uint)((short)((int)app.selBtl + 1)) % 2U) % 2);
                                        num6 = 1;
                                    }
                                    else
                                    {
                                        app.selCurSubPos = (short)0;
                                        if ((int)app.itemIdxSta > 0)
                                        {
                                            app.menu_pos_add_x = 0;
                                            app.menu_pos_spd_x = 1;
                                        }
                                        else
                                            this.menu_flick_set(app, (int)no - 1, (int)app.itemIdxSta, 1, 1);
                                        num6 = 1;
                                    }
                                }
                                if (num6 != 0)
                                    this.snd_req_sub(app, 9, 1);
                            }
                            else if (((long)app.joyCnt & 64L) != 0L || ((long)app.joyTrg & 1048576L) != 0L || gameSystem.IsButtonDownSoftKey(105, true))
                            {
                                int num6 = 0;
                                if (app.gatya_event_flg == (sbyte)0)
                                {
                                    if (((long)app.joyCnt & 64L) != 0L && (int)app.selCurSubPos == 3)
                                    {
                                        app.selBtl = (sbyte)((int)(sbyte)((uint)((short)((int)app.selBtl + 1)) % 2U) % 2);
                                        num6 = 1;
                                    }
                                    else
                                    {
                                        app.selCurSubPos = (short)0;
                                        if ((int)app.itemIdxSta < (int)no - 1)
                                        {
                                            app.menu_pos_add_x = 0;
                                            app.menu_pos_spd_x = -1;
                                        }
                                        else
                                            this.menu_flick_set(app, 0, (int)app.itemIdxSta, 1, 1);
                                        num6 = 1;
                                    }
                                }
                                if (num6 != 0)
                                    this.snd_req_sub(app, 9, 1);
                            }
                            else
                            {
                                // The held 1 bit steps selCurSubPos down and the 8 bit steps it
                                // up, skipping position 2 and, during an event, positions 1 and 3
                                // as well. Stepping down wraps to 3, or to 0 during an event;
                                // stepping up wraps at 4 to 0. For example, with no event, 1
                                // stepping up passes 2 and lands on 3. During an event, 0 stepping
                                // up runs past 1, 2 and 3 to 4 and wraps back to 0.
                                if (((long)app.joyCnt & 1L) != 0L)
                                {
                                    --app.selCurSubPos;
                                    if (app.gatya_event_flg != (sbyte)0 && (int)app.selCurSubPos == 2)
                                        --app.selCurSubPos;
                                    else if ((int)app.selCurSubPos == 2)
                                        --app.selCurSubPos;
                                    if (app.gatya_event_flg != (sbyte)0 && (int)app.selCurSubPos == 1)
                                        --app.selCurSubPos;
                                    if ((int)app.selCurSubPos < 0)
                                    {
                                        if (app.gatya_event_flg != (sbyte)0)
                                            app.selCurSubPos = (short)0;
                                        else
                                            app.selCurSubPos = (short)3;
                                    }
                                }
                                else if (((long)app.joyCnt & 8L) != 0L)
                                {
                                    ++app.selCurSubPos;
                                    if (app.gatya_event_flg != (sbyte)0 && (int)app.selCurSubPos == 1)
                                        ++app.selCurSubPos;
                                    if (app.gatya_event_flg != (sbyte)0 && (int)app.selCurSubPos == 2)
                                        ++app.selCurSubPos;
                                    else if ((int)app.selCurSubPos == 2)
                                        ++app.selCurSubPos;
                                    if (app.gatya_event_flg != (sbyte)0 && (int)app.selCurSubPos == 3)
                                        ++app.selCurSubPos;
                                    if ((int)app.selCurSubPos >= 4)
                                        app.selCurSubPos = (short)0;
                                }
                                // Reaching position 3 from any position other than 2 resets selBtl
                                // to 0. Any change of position plays sound 9.
                                if ((int)selCurSubPos != (int)app.selCurSubPos)
                                {
                                    if ((int)selCurSubPos != 2 && (int)app.selCurSubPos == 3)
                                        app.selBtl = (sbyte)0;
                                    this.snd_req_sub(app, 9, 1);
                                }
                            }
                        }
                        // As in the item list, menu_flick_ctrl runs on every call here, and a
                        // pending jump index of 0 or more replaces itemIdxSta and is reset to -1.
                        int num5 = this.menu_flick_ctrl(app, ref app.itemIdxSta, 1);
                        if (num5 != 0 && (int)app.menu_flick_jump_idx >= 0)
                        {
                            app.itemIdxSta = (sbyte)app.menu_flick_jump_idx;
                            app.menu_flick_jump_idx = (short)-1;
                        }
                    }
                }
                else if ((int)app.selGrp == 2)
                {
                    // Group 2 confirm screen: a touch through the 49152 mask sets selAsk and
                    // always accepts at once. The 16640 bits return to the point shop. Accepting
                    // with a nonzero selAsk requests the point thread with memoPhaseKakinShop, and
                    // selAsk 0 returns. Unlike the other prompts, the toggle tests the 192 bits in
                    // joyOldOffTrg.
                    if (((long)app.joyCnt & 1225L) == 0L && ((long)app.joyOldOffTrg & 49152L) != 0L)
                    {
                        short sc_key_idx = (short)this.get_sc_key_idx(app.joyOldOffTrg & 49152L);
                        if ((int)app.selAsk != (int)sc_key_idx)
                            app.selAsk = (sbyte)sc_key_idx;
                        num1 = 1;
                    }
                    if (((long)app.joyTrg & 16640L) != 0L)
                    {
                        this.snd_req_sub(app, 10, 1);
                        this.returnPhasePointShop(app);
                    }
                    else if (((long)app.joyTrg & 1024L) != 0L || num1 != 0)
                    {
                        this.snd_req_sub(app, 10, 1);
                        if ((int)app.selAsk != 0)
                            this.requestGoKakinPointThread(app, (int)app.selGrp, (int)this.memoPhaseKakinShop);
                        else
                            this.returnPhasePointShop(app);
                    }
                    else if (((long)app.joyOldOffTrg & 192L) != 0L)
                    {
                        this.snd_req_sub(app, 9, 1);
                        app.selAsk = (sbyte)((int)(sbyte)((uint)app.selAsk + 1U) & 1);
                    }
                }
                else if ((int)app.selGrp == 3)
                {
                    // Group 3 works the same way, but backing out returns to the top menu with
                    // sftKeyChg 4. The thread request passes -1 instead of the memo phase.
                    if (((long)app.joyCnt & 1225L) == 0L && ((long)app.joyOldOffTrg & 49152L) != 0L)
                    {
                        short sc_key_idx = (short)this.get_sc_key_idx(app.joyOldOffTrg & 49152L);
                        if ((int)app.selAsk != (int)sc_key_idx)
                            app.selAsk = (sbyte)sc_key_idx;
                        num1 = 1;
                    }
                    if (((long)app.joyTrg & 16640L) != 0L)
                    {
                        this.snd_req_sub(app, 10, 1);
                        app.selSys = (sbyte)0;
                        app.sftKeyChg = (sbyte)4;
                    }
                    else if (((long)app.joyTrg & 1024L) != 0L || num1 != 0)
                    {
                        this.snd_req_sub(app, 10, 1);
                        if ((int)app.selAsk != 0)
                            this.requestGoKakinPointThread(app, (int)app.selGrp, -1);
                        else
                        {
                            app.selSys = (sbyte)0;
                            app.sftKeyChg = (sbyte)4;
                        }
                    }
                    else if (((long)app.joyTrg & 192L) != 0L)
                    {
                        this.snd_req_sub(app, 9, 1);
                        app.selAsk = (sbyte)((int)(sbyte)((uint)app.selAsk + 1U) & 1);
                    }
                }
                else if ((int)app.selGrp == 4)
                {
                    // Group 4 only leaves to the top menu on the 16640 bits.
                    if (((long)app.joyTrg & 16640L) != 0L)
                    {
                        this.snd_req_sub(app, 10, 1);
                        app.selSys = (sbyte)0;
                        app.sftKeyChg = (sbyte)4;
                    }
                }
                else if ((int)app.selGrp == 5)
                {
                    // Group 5 is a yes/no prompt where a touch sets selAsk and accepts at once.
                    // Backing out, or selAsk 1, depends on title_jump. With title_jump 0,
                    // scr_hensu[438] equal to 9 closes the shop through 437 and 438, and otherwise
                    // the screen returns to the top menu. With title_jump set, gamPha and the BGM
                    // are restored from their bk_ copies.
                    if (((long)app.joyCnt & 1225L) == 0L && ((long)app.joyOldOffTrg & 49152L) != 0L)
                    {
                        short sc_key_idx = (short)this.get_sc_key_idx(app.joyOldOffTrg & 49152L);
                        app.selAsk = (sbyte)sc_key_idx;
                        num1 = 1;
                    }
                    if (((long)app.joyTrg & 16640L) != 0L)
                    {
                        this.snd_req_sub(app, 10, 1);
                        if ((int)app.title_jump == 0)
                        {
                            if ((int)app.scr_hensu[438] == 9)
                            {
                                app.scr_hensu[437] = 1;
                                app.scr_hensu[438] = 0;
                            }
                            else
                            {
                                app.selSys = (sbyte)0;
                                app.sftKeyChg = (sbyte)4;
                            }
                        }
                        else
                        {
                            app.title_jump = (sbyte)0;
                            app.gamPha = app.bk_gamPha;
                            this.bgm_req(app, app.bk_bgm);
                            app.selSys = (sbyte)0;
                            app.sftKeyChg = (sbyte)0;
                            app.sftKeyChg2 = (sbyte)0;
                            // Only backing out through the 16640 bits with title_jump set uses
                            // not_flip_cnt 2; the other restore paths leave it unchanged.
                            app.not_flip_cnt = 2;
                        }
                    }
                    else if (((long)app.joyTrg & 1024L) != 0L || num1 != 0)
                    {
                        this.snd_req_sub(app, 10, 1);
                        // selAsk 0 accepts. Without title_jump it runs kakin_menu_save_init(app,
                        // 0). With title_jump it calls review_jump_set first and then does the
                        // same restore of gamPha, BGM and soft keys as the back-out path.
                        if ((int)app.selAsk == 0)
                        {
                            if ((int)app.title_jump == 0)
                                this.kakin_menu_save_init(app, 0);
                            else
                            {
                                this.review_jump_set(app);
                                app.title_jump = (sbyte)0;
                                app.gamPha = app.bk_gamPha;
                                this.bgm_req(app, app.bk_bgm);
                                app.selSys = (sbyte)0;
                                app.sftKeyChg = (sbyte)0;
                                app.sftKeyChg2 = (sbyte)0;
                            }
                        }
                        else if ((int)app.title_jump == 0)
                        {
                            if ((int)app.scr_hensu[438] == 9)
                            {
                                app.scr_hensu[437] = 1;
                                app.scr_hensu[438] = 0;
                            }
                            else
                            {
                                app.selSys = (sbyte)0;
                                app.sftKeyChg = (sbyte)4;
                            }
                        }
                        else
                        {
                            app.title_jump = (sbyte)0;
                            app.gamPha = app.bk_gamPha;
                            this.bgm_req(app, app.bk_bgm);
                            app.selSys = (sbyte)0;
                            app.sftKeyChg = (sbyte)0;
                            app.sftKeyChg2 = (sbyte)0;
                        }
                    }
                    else if (((long)app.joyTrg & 9L) != 0L)
                    {
                        this.snd_req_sub(app, 9, 1);
                        // The 9 bits flip selAsk between 0 and 1 by adding 1 and masking with 1.
                        app.selAsk = (sbyte)((int)(sbyte)((uint)app.selAsk + 1U) & 1);
                    }
                }
            }
            // Releases the input lock taken by checkLockJoy at the start of this branch. It runs
            // after every shop path, including the NpCommerce polling path.
            this.returnLockJoy(app);
        }
    }
}
