/*
 * Runs a name-entry screen, with an optional birthday picker, as a step-numbered state machine
 * stored in a ConsoleTextInput. ConsoleTextInput_Init must run first: it fills the state, hides
 * sprites through shared_data.key_spr_not_draw and sets menu_ret_cancel_flg. After that,
 * ConsoleTextInput_Ctrl is called repeatedly, once per update, and reads the app.joyTrg and
 * app.joyCnt bit masks. The steps are 0 pick a character, 1 keyboard, 2 birthday, 3 and 4 decide
 * or cancel prompts, 5 birthday prompt, and 6 a "no more characters" message. Each path that sets
 * c.ret to 1 (decided) or 2 (cancelled) also clears both shared flags first.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem {
    /// <summary>
    /// Conversion table built once per instance and passed to c.SetName and c.GetName, which move
    /// names between strings and the code array c.inputName.
    /// </summary>
    private string name_str_tbl = name_str_tbl_make();

    /// <summary>
    /// Resets every input field, then either jumps straight to editing character chr or, when chr
    /// is -1, opens the character-selection step first.
    /// </summary>
    private void ConsoleTextInput_Init(GameLib app, ConsoleTextInput c, int chr, int mojiMax) {
        c.useSelChr = false;
        c.showChr = 0;
        // Player count from player_num_get, narrowed to sbyte; step 0 runs sel_ctrl only when this
        // is above 1.
        c.playerMax = (sbyte)player_num_get(app);

        // Clamps the caller's length limit to KEY_DIR_6, so the smaller of the two becomes the
        // slot limit for c.inputName.
        c.mojiMax = (mojiMax < KEY_DIR_6) ? ((sbyte)mojiMax) : ((sbyte)KEY_DIR_6);
        c.step = 0;
        c.ret = 0;
        c.kanjiMode = 0;
        c.kanjiGrpNum = 0;
        c.kanjiPageNum = 0;
        c.kanjiRowNum = 0;
        c.kanjiColNum = 0;
        c.inputMode = 0;
        c.inputIdx = 0;
        c.inputWait = 0;
        c.inputCnt = 0;
        c.inputOnFlg = 0;
        c.inputEndChk = 0;
        // The keyboard cursor starts on grid item KEY_DIR_5; grid items are numbered row * 5 +
        // column.
        c.itemIdx = KEY_DIR_5;
        c.itemIdxSta = 0;
        c.itemIdxKeep = 0;
        c.inputModeKeep = 0;
        c.selNum = 0;
        c.selAsk = 0;
        c.month = 0;
        c.day = 0;
        c.birthItemIdx = 0;
        c.useBirthOnly = false;
        // Outside the Japanese build the keyboard is skipped and only the birthday step is used.
        if (japan == false) {
            c.useBirthOnly = true;
        }

        /* ｽﾌﾟﾗｲﾄ表示を抑止 */
        shared_data.key_spr_not_draw = 1;
        /* 空き時間表示ﾒﾆｭ-のｷｬﾝｾﾙﾌﾗｸﾞをｸﾘｱ */
        menu_ret_cancel_flg = 1;

        // A real character index skips step 0; -1 asks the player to choose a character.
        if (chr != -1) {
            /* 対象キャラが指定された時は直接文字列入力を行う */
            c.step = 1;
            c.showChr = (sbyte)chr;
            // Loads the character's current name into the buffer, so editing starts from it.
            c.SetName(name_str_tbl, get_chr_name(app, c.showChr));
            if (japan == true) {
                // inputMode selects the row of name_input_btn_tbl that the keyboard types from.
                c.inputMode = 3;
            }
            else {
                c.inputMode = 0;
            }
            // With a preloaded name the player may confirm at once without typing.
            c.inputEndChk = 1;
            if (c.useBirthOnly == true) {
                c.step = 2;
                // Puts the birthday cursor on item 5, the item that opens the step-5 confirmation.
                c.birthItemIdx = 5;
            }
        }
        else {
            /* ｽﾌﾟﾗｲﾄ番号設定 - 対象キャラ選択ｶｰｿﾙ */
            c.showChr = (sbyte)app.scr_hensu[430 + c.selNum];
            c.useSelChr = true;
            // Sets up the selection cursor that sel_ctrl reads back in step 0.
            sel_ctrl_init(app, 1, c.selNum, (int)c.playerMax);
        }
    }

    #region ConsoleTextInput_Ctrl(GameLib, ConsoleTextInput, int)関数

    /// <summary>
    /// Advances the entry screen by one update, branching on c.step. Most branches play a sound
    /// through snd_req_sub and return at once. input_mode 0 is the normal name screen; other values
    /// stop SOFT1 from opening the cancel prompt and stop step 3 from storing the name.
    /// </summary>
    private void ConsoleTextInput_Ctrl(GameLib app, ConsoleTextInput c, int input_mode) {
        int num;
        int num2;
        int num3;
        int num4;
        int num5;
        // Set to 1 when a direct index press should act as a press of the decide button this call.
        int num6 = 0;
        // Set to 1 when a character cannot be placed because it is past the table or there is no
        // room.
        int num7 = 0;

        // Step 0: choose which character to rename.
        if (c.step == 0) {
            /* 対象キャラ選択 */
            if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 507904L) != 0L) {
                /* カーソルボタンが押されたので座標を反映 */
                num = get_sc_key_idx(app.joyTrg & 507904L);
                // Without touch_mode the first press only moves the cursor, and a second press on
                // the same index confirms. In touch_mode a single press both moves and confirms.
                if (num != (int)c.showChr) {
                    c.showChr = (sbyte)num;
                    if (touch_mode == 0) {
                        snd_req_sub(app, KEY_DIR_9, 1);
                    }
                    else {
                        /* 決定ボタンを押したのと同じ扱いで処理する */
                        num6 = 1;
                    }
                }
                else {
                    /* 決定ボタンを押したのと同じ扱いで処理する */
                    num6 = 1;
                }
            }

            // Trigger bit 256 leaves the whole screen from step 0 with a cancel result.
            if ((app.joyTrg & 256L) != 0L) {
                snd_req_sub(app, KEY_DIR_10, 1);
                /* ｽﾌﾟﾗｲﾄ表示を許可 */
                shared_data.key_spr_not_draw = 0;
                /* 空き時間表示ﾒﾆｭ-のｷｬﾝｾﾙﾌﾗｸﾞを許可 */
                menu_ret_cancel_flg = 0;

                /* ｷｬﾝｾﾙ */
                c.ret = 2;
                return;
            }

            // Same setup as Init's direct path, except that the keyboard cursor starts on item 0.
            if ((app.joyTrg & 1024L) != 0L || num6 == 1) {
                /* 次に進むボタンが押された */
                snd_req_sub(app, KEY_DIR_10, 1);
                c.step = 1;
                c.itemIdx = 0;
                c.itemIdxSta = 0;
                c.SetName(name_str_tbl, get_chr_name(app, c.showChr));
                if (japan == true) {
                    c.inputMode = 3;
                }
                else {
                    c.inputMode = 0;
                }
                c.inputEndChk = 1;
                if (c.useBirthOnly == true) {
                    c.step = 2;
                    c.birthItemIdx = 5;
                }
                /* ｽﾃｰﾀｽ画像ｾｯﾄﾌﾗｸﾞON */
                menu_stat_img_set_flg = 1;
                return;
            }

            // With one player there is nothing to cycle, so the selection control is skipped.
            if (c.playerMax > 1) {
                /* 対象キャラを変更する */
                c.selNum = sel_ctrl(app);
                c.showChr = (sbyte)app.scr_hensu[430 + c.selNum];
                return;
            }
        }
        else if (c.step == 1) {
            // Step 1: the keyboard. Direct index presses apply only outside kanji mode, and only
            // while none of the joyCnt bits in 1225 are held.
            if ((app.joyCnt & 1225L) == 0L && c.kanjiMode == 0 && (app.joyTrg & 549755797504L) != 0L) {
                /* カーソルボタンが押されたので座標を反映 */
                num = get_sc_key_idx(app.joyTrg & 549755797504L);
                if (num != (int)c.itemIdx) {
                    c.itemIdx = (sbyte)num;
                    if (touch_mode == 0) {
                        snd_req_sub(app, KEY_DIR_9, 1);
                    }
                    else {
                        /* 決定ボタンを押したのと同じ扱いで処理する */
                        num6 = 1;
                    }
                }
                else {
                    /* 決定ボタンを押したのと同じ扱いで処理する */
                    num6 = 1;
                }
            }

            // num is reused as a flag: 1 means a pending character was just committed, and the
            // rest of the input handling is skipped this call.
            num = 0;

            // After a character is placed, inputWait counts down. While it runs, pressing the same
            // key again cycles inputCnt through that key's alternatives in the same slot. At zero
            // the slot is committed: inputIdx moves by 1, or by 2 for a code of 67 or more, which
            // takes two slots. For example, code 70 at index 2 moves the index to 4.
            if (c.inputWait > 0) {
                /* 文字列入力ｳｪｲﾄ中 */
                c.inputWait--;
                if (c.inputWait == 0) {
                    /* 文字列入力ｳｪｲﾄが0になった時の処理 */
                    c.inputCnt = 0;
                    // Reads the pending code before inputIdx moves, so the width check applies to
                    // the committed character.
                    num2 = (int)c.inputName[(int)c.inputIdx];
                    if (c.inputIdx < c.mojiMax) {
                        c.inputIdx++;
                        if (num2 >= 67) {
                            /* 全角文字 */
                            c.inputIdx++;
                        }
                    }
                    // In kanji mode the decide permission is restored when kanji mode is left, not
                    // here.
                    if (c.kanjiMode == 0 && c.inputIdx > 0) {
                        c.inputEndChk = 1; /* 入力された文字列があるので決定できることにする */
                    }
                    /* 文字列入力ｳｪｲﾄ中の為、ﾒﾆｭ-ﾓｰﾄﾞに移行できないようにする */
                    num = 1;
                }
            }

            if (num == 0) {
                // With input_mode not 0 and kanji mode off, SOFT1 has no effect.
                if ((app.joyTrg & 256L) != 0L) {
                    /* SOFT1ﾎﾞﾀﾝ */
                    if (input_mode == 0) {
                        snd_req_sub(app, KEY_DIR_10, 1);
                    }

                    if (c.kanjiMode == 0) {
                        /* 漢字選択時ではない */
                        if (input_mode == 0) {
                            /* ｷｬﾝｾﾙ確認画面へ移行 */
                            c.step = 4;
                            c.selAsk = 0;
                            c.inputEndChk = 0;
                            return;
                        }
                    }
                    else {
                        /* 漢字選択時 */
                        c.kanjiRowNum = 0;
                        c.kanjiMode = 0;
                        c.itemIdx = c.itemIdxKeep;
                        c.itemIdxSta = 0;
                        c.inputMode = c.inputModeKeep;

                        if (c.inputIdx > 0) {
                            c.inputEndChk = 1; /* 入力された文字列があるので決定できることにする */
                            return;
                        }
                    }
                }
                else if (c.kanjiRowNum != 0 && (app.joyCnt & DEF_KEY_MOVE) != 0L) {
                    /* 漢字選択ﾍﾟｰｼﾞ選択中に上下左右ﾎﾞﾀﾝが押された */
                    if (c.kanjiRowNum == 1) {
                        /* 漢字選択ﾍﾟｰｼﾞの行選択時に上下左右ﾎﾞﾀﾝが押された */
                        if ((app.joyCnt & 128L) != 0L) {
                            /* ｶｰｿﾙ下 */
                            c.kanjiColNum = 2;
                            // From row 1, down moves to row 2 on column 2.
                            c.kanjiRowNum = 2;
                        }
                        else if ((app.joyCnt & 64L) != 0L) {
                            /* ｶｰｿﾙ上 */
                            c.itemIdx = 9;
                            // From row 1, up moves back into the grid at item 9.
                            c.kanjiRowNum = 0;
                        }
                        else {
                            /* ｶｰｿﾙ左右はここでは無視 */
                            return;
                        }
                    }
                    else {
                        /* 漢字選択ﾍﾟｰｼﾞの列選択時に上下左右ﾎﾞﾀﾝが押された */
                        if ((app.joyCnt & 1L) != 0L) {
                            /* ｶｰｿﾙ左 */
                            c.kanjiColNum--;
                            // Left and right wrap over columns 0 to 2 of row 2.
                            if (c.kanjiColNum < 0) {
                                c.kanjiColNum = 2;
                            }
                        }
                        else if ((app.joyCnt & 8L) != 0L) {
                            /* ｶｰｿﾙ右 */
                            c.kanjiColNum++;
                            if (c.kanjiColNum >= 3) {
                                c.kanjiColNum = 0;
                            }
                        }
                        else if ((app.joyCnt & 128L) != 0L) {
                            /* ｶｰｿﾙ下 */
                            c.itemIdx = (sbyte)(3 * (c.kanjiColNum + 2) - 1);
                            // Down returns to the grid at 3 * (col + 2) - 1. For example, column 0
                            // gives item 5, column 1 gives 8 and column 2 gives 11.
                            c.kanjiRowNum = 0;
                        }
                        else if (c.kanjiColNum == 2) {
                            // Any other move key from column 2 goes to row 1, column 3. From
                            // columns 0 and 1 it returns to the grid at 3 * (col + 1), which is
                            // item 3 or 6.
                            c.kanjiColNum = 3;
                            c.kanjiRowNum = 1;
                        }
                        else {
                            c.itemIdx = (sbyte)(3 * (c.kanjiColNum + 1));
                            c.kanjiRowNum = 0;
                        }
                    }

                    // Left and right on row 1 returned early above, so they play no sound.
                    snd_req_sub(app, KEY_DIR_9, 1);
                }
                else if (c.kanjiMode == 0) {
                    /* 漢字選択時ではない */

                    if ((app.joyTrg & 1024L) != 0L || num6 != 0) {
                        /* 入力実行 */
                        num3 = c.itemIdx % 5;

                        // The grid has 5 columns. Column 0 holds mode and delete buttons, column 4
                        // holds special buttons, and columns 1 to 3 type characters.
                        if (num3 == 0) {
                            /* キーボード選択 - ｶﾞﾍﾟｷﾎﾞﾀﾝ */
                            num2 = c.itemIdx / 5;
                            // Rows 0 to 2 of column 0 choose input modes 0 to 2; row 3 deletes.
                            if (num2 < 3) {
                                c.inputMode = (short)num2;
                                snd_req_sub(app, KEY_DIR_10, 1);
                                c.inputOnFlg = 1;
                            }
                            else if (num2 == 3) {
                                /* けす */
                                if (c.inputIdx > 0) {
                                    // A committed character is removed by stepping back. If the
                                    // slot before it holds a code of 67 or more, that second slot
                                    // is cleared as well. A pending character is only cleared in
                                    // place, and the index does not move.
                                    if (c.inputWait == 0) {
                                        c.inputIdx--;
                                        c.inputName[(int)c.inputIdx] = -1;
                                        if (c.inputIdx > 0 && c.inputName[(int)(c.inputIdx - 1)] >= 67) {
                                            /* 全角文字削除 */
                                            c.inputIdx--; 
                                            c.inputName[(int)c.inputIdx] = -1;
                                        }
                                    }
                                    else {
                                        c.inputWait = 0;
                                        c.inputName[(int)c.inputIdx] = -1;
                                    }

                                    // With the buffer empty the name can no longer be confirmed.
                                    if (c.inputIdx == 0) {
                                        c.inputEndChk = 0;
                                    }

                                    snd_req_sub(app, KEY_DIR_10, 1);
                                    c.inputOnFlg = 1;
                                    return;
                                }
                            }
                        }
                        else if (num3 == 4) {
                            /* キーボード選択 - 特殊ボタン列 */
                            num2 = c.itemIdx / 5;
                            // Rows 0 to 2 of column 4 choose modes 3 to 5. Row 2 also enters kanji
                            // mode and saves the previous mode and cursor, which are restored on
                            // exit.
                            if (num2 < 3) {
                                num = c.inputMode;
                                c.inputMode = (short)(num2 + 3);
                                snd_req_sub(app, KEY_DIR_10, 1);
                                c.inputOnFlg = 1;
                                if (num2 == 2) {
                                    /* 漢字選択 */
                                    c.kanjiMode = 1;
                                    c.itemIdxKeep = c.itemIdx;
                                    c.itemIdx = 0;
                                    c.kanjiGrpNum = 0;
                                    c.inputModeKeep = (short)num;
                                    c.inputOnFlg = 0;
                                    c.inputEndChk = 0;
                                    return;
                                }
                            }
                            else if (c.inputEndChk != 0) {
                                snd_req_sub(app, KEY_DIR_10, 1);
                                // The lead character (showChr 0), while scr_hensu[3505] is 0,
                                // continues to the birthday step instead of the decide prompt.
                                if (input_mode == 0 && c.showChr == 0 && app.scr_hensu[3505] == 0) {
                                    /* 主人公用の名前入力時は生年月日画面に移行 */
                                    c.step = 2;
                                    c.birthItemIdx = 5;
                                }
                                else {
                                    /* 決定確認画面へ移行 */
                                    c.step = 3;
                                    c.selAsk = 0;
                                }
                                return;
                            }
                        }
                        else {
                            /* 文字選択 */
                            num2 = c.itemIdx / 5;
                            // Turns the grid position into a button index, row * 3 + (column - 1).
                            // For example, item 7 is row 1, column 2, so the index is 1 * 3 + 1 =
                            // 4.
                            num4 = c.itemIdx % 5 - 1;
                            num2 = num2 * 3 + num4;
                            num5 = name_input_btn_tbl[(int)c.inputMode].Length;
                            num7 = 0;

                            // Rejects buttons past the end of the mode's table. Mode 2 also
                            // rejects entries whose first code is -1, and mode 5 is bounded by
                            // KEY_DIR_1 instead of the table length.
                            if (((c.inputMode == 0 && num2 >= num5) || (c.inputMode == 1 && num2 >= num5) || (c.inputMode == 2 && (num2 >= num5 || name_input_btn_tbl[(int)c.inputMode][num2][0] == -1)) || (c.inputMode >= 3 && c.inputMode < 5 && num2 >= num5) || (c.inputMode == 5 && num2 >= KEY_DIR_1)) == true) {
                                num7 = 1;
                            }

                            if (num7 == 0) {
                                // Modes 0 to 2 need one free slot; modes 3 and up need two.
                                if ((c.inputMode < 3 && c.inputIdx < c.mojiMax) || (c.inputMode >= 3 && (c.inputIdx + 1) < c.mojiMax)) {
                                    num5 = name_input_btn_tbl[(int)c.inputMode][num2].Length;
                                    int num8 = num4 = -1;
                                    // num9 is the code at the current slot; -1 means nothing is
                                    // pending there.
                                    int num9 = (int)c.inputName[(int)c.inputIdx];
                                    if (num9 != -1) {
                                        // ConsoleTextInput_GetInputInfo returns a kind and an out
                                        // value for a code; these are compared below to decide
                                        // whether a press cycles or starts a new character.
                                        num4 = ConsoleTextInput_GetInputInfo(app, num9, out num8);
                                    }
                                    if (num9 == -1) {
                                        c.inputCnt = 0;
                                        // On an empty slot in modes 0 to 2, a first alternative of
                                        // 67 or more needs its second slot inside mojiMax, or it
                                        // is refused.
                                        if (c.inputMode < 3 && name_input_btn_tbl[(int)c.inputMode][num2][(int)c.inputCnt] >= 67 && (c.inputIdx + 1) >= c.mojiMax) {
                                            num7 = 1;
                                        }
                                    }
                                    else {
                                        // Keeps inputCnt inside this button's list when the button
                                        // differs from the one that set it.
                                        if (c.inputCnt >= num5) {
                                            c.inputCnt = 0;
                                        }
                                        int num10 = ConsoleTextInput_GetInputInfo(app, name_input_btn_tbl[(int)c.inputMode][num2][(int)c.inputCnt], out num3);
                                        // Same kind (other than kinds 2 and 5) with the same out
                                        // value cycles to the next alternative, wrapping to 0.
                                        // Anything else commits the pending character and starts a
                                        // new one at the next slot.
                                        if (num10 != 2 && num10 != 5 && num4 == num10 && num3 == num8) {
                                            /* 同じ文字種で、同じ濁点、半濁点使用の場合はｶﾞﾍﾟｷ表示の順で次のｺｰﾄﾞを入力する */
                                            c.inputCnt++;
                                            if (c.inputCnt >= num5) {
                                                /* 最後まで達したら最初のｺｰﾄﾞに戻す */
                                                c.inputCnt = 0;
                                            }
                                        }
                                        else {
                                            /* 文字を入れたら文字数分先に進める */
                                            c.inputCnt = 0;
                                            // Saves the index so the advance can be undone if the
                                            // new character does not fit.
                                            num5 = (int)c.inputIdx;
                                            if (c.inputIdx < c.mojiMax) {
                                                c.inputIdx++;
                                                if (num9 >= 67) {
                                                    /* 全角文字 */
                                                    c.inputIdx++;
                                                }
                                            }
                                            // Undoes the advance when the buffer is full, or when
                                            // a two-slot code would pass mojiMax.
                                            if (c.inputIdx >= c.mojiMax || (name_input_btn_tbl[(int)c.inputMode][num2][(int)c.inputCnt] >= 67 && (c.inputIdx + 1) >= c.mojiMax)) {
                                                /* 先に進める前の状態に戻し */
                                                c.inputIdx = (short)num5;
                                                /* もうこれ以上進めないので文字を入れない */
                                                num7 = 1;
                                            }
                                        }
                                    }

                                    if (num7 == 0) {
                                        /* 文字を入れる */
                                        c.inputName[(int)c.inputIdx] = name_input_btn_tbl[(int)c.inputMode][num2][(int)c.inputCnt];
                                        if (c.inputName[(int)c.inputIdx] >= 67) {
                                            // Clears the trailing slot of a two-slot code so it
                                            // never holds stale data.
                                            c.inputName[(int)(c.inputIdx + 1)] = -1;     /* 間があくのが嫌なので連続して文字を入れられない為 */
                                        }

                                        snd_req_sub(app, KEY_DIR_10, 1);
                                        // Opens the cycling window of KEY_DIR_21 calls for this
                                        // character.
                                        c.inputWait = KEY_DIR_21;
                                        c.inputOnFlg = 1;
                                        return;
                                    }
                                    else {
                                        // Refusals switch to the full-buffer message and block
                                        // confirming until the message is dismissed.
                                        snd_req_sub(app, KEY_DIR_10, 1);
                                        /* もう文字が入れられないメッセージ */
                                        c.step = 6;
                                        /* 決定できない */
                                        c.inputEndChk = 0;
                                    }
                                }
                                else {
                                    snd_req_sub(app, KEY_DIR_10, 1);
                                    /* もう文字が入れられないメッセージ */
                                    c.step = 6;
                                    /* 決定できない */
                                    c.inputEndChk = 0;

                                }
                            }
                        }
                    }
                    else {
                        /* ｶｰｿﾙ操作 */
                        num = c.itemIdx;

                        // In the English layout, left and right are ignored while the cursor is in
                        // column 4.
                        if (japan == false && num % 5 == 4 && (app.joyCnt & 9L) != 0L) {
                            /* EN 時に特殊ボタン列に入っていて左、又は右ﾎﾞﾀﾝが押された */
                            return;
                        }

                        /* ｶｰｿﾙ操作 */
                        ConsoleTextInput_CtrlItemCsr(app, c, 5, KEY_DIR_11, 5);

                        // num holds the position from before ConsoleTextInput_CtrlItemCsr moved
                        // the cursor, while c.itemIdx is the new one. The fixups below use the old
                        // row and column but test the new row.
                        num3 = num / 5;     /* 行番号 */
                        num4 = num % 5;     /* 列番号 */

                        // Japanese layout: moving left or right from column 0 or 4 onto row 4 is
                        // redirected, either up one row or to items 0 or 4. Moving down or up from
                        // row 4 of the typing columns into column 0 or 4 is sent to column 3 or 1
                        // of the same row.
                        if (japan == true) {
                            /* 日本版 */
                            if (num4 == 0) {
                                /* ｶﾞﾍﾟｷ列 */
                                if ((app.joyCnt & 1L) != 0L) {
                                    /* ｶｰｿﾙ左 */
                                    if (((int)c.itemIdx / 5) == 4) {
                                        /* ひらがなﾎﾞﾀﾝ列 */
                                        c.itemIdx = (sbyte)(c.itemIdx - 5);  /* ｶｰｿﾙを上へ移動 */
                                        // For example, a new item 20 becomes 15.
                                        return;
                                    }
                                }
                                else if ((app.joyCnt & 8L) != 0L) {
                                    /* ｶｰｿﾙ右 */
                                    if (((int)c.itemIdx / 5) == 4) {
                                        /* ひらがなﾎﾞﾀﾝ列 */
                                        c.itemIdx = 0;    /* ｶｰｿﾙを上へ移動 */
                                        return;
                                    }
                                }
                            }
                            else if (num4 == 4) {
                                /* 特殊ﾎﾞﾀﾝ列 */
                                if ((app.joyCnt & 1L) != 0L) {
                                    /* ｶｰｿﾙ左 */
                                    if (((int)c.itemIdx / 5) == 4) {
                                        /* ひらがなﾎﾞﾀﾝ列 */
                                        c.itemIdx = (sbyte)(c.itemIdx - 5);  /* ｶｰｿﾙを上へ移動 */
                                        return;
                                    }
                                }
                                else if ((app.joyCnt & 8L) != 0L) {
                                    /* ｶｰｿﾙ右 */
                                    if (((int)c.itemIdx / 5) == 4) {
                                        /* ひらがなﾎﾞﾀﾝ列 */
                                        c.itemIdx = 4;                    /* ｶｰｿﾙをそのまま移動 */
                                        return;
                                    }
                                }
                            }
                            else {
                                /* 入力ﾎﾞﾀﾝ列 */
                                if (num3 == 4) {
                                    /* ひらがなﾎﾞﾀﾝ列 */
                                    if ((app.joyCnt & 128L) != 0L) {
                                        /* ｶｰｿﾙ下 */
                                        if (((int)c.itemIdx % 5) == 0) {
                                            /* ｶﾞﾍﾟｷ列 */
                                            c.itemIdx = (sbyte)(((int)c.itemIdx / 5) * 5 + 3);    /* ｶｰｿﾙを上へ移動 - 大ﾎﾞﾀﾝ */
                                            return;
                                        }
                                    }
                                    if ((app.joyCnt & 64L) != 0L) {
                                        /* ｶｰｿﾙ上 */
                                        if (((int)c.itemIdx % 5) == 4) {
                                            /* 特殊ﾎﾞﾀﾝ列 */
                                            c.itemIdx = (sbyte)(((int)c.itemIdx / 5) * 5 + 1);    /* ｶｰｿﾙを上へ移動 - 特別大ﾎﾞﾀﾝ */
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                        else {
                            /* EN版 */
                            if (num4 == 0) {
                                /* ｶﾞﾍﾟｷ列 */
                                if ((app.joyCnt & 1L) != 0L) {
                                    /* ｶｰｿﾙ左 */
                                    if (((int)c.itemIdx / 5) == 4) {
                                        /* ひらがなﾎﾞﾀﾝ列 */
                                        c.itemIdx = (sbyte)(c.itemIdx - 5);      /* ｶｰｿﾙを上へ移動 */
                                        return;
                                    }
                                }
                                else if ((app.joyCnt & 8L) != 0L) {
                                    /* ｶｰｿﾙ右 */
                                    if (((int)c.itemIdx / 5) == 4) {
                                        /* ひらがなﾎﾞﾀﾝ列 */
                                        c.itemIdx = 0;        /* ｶｰｿﾙをそのまま移動 */
                                        return;
                                    }
                                }
                            }
                            else if (num3 == 4) {
                                /* ひらがなﾎﾞﾀﾝ列 */
                                if ((app.joyCnt & 128L) != 0L) {
                                    /* ｶｰｿﾙ下 */
                                    if (((int)c.itemIdx % 5) == 0) {
                                        /* ｶﾞﾍﾟｷ列 */
                                        c.itemIdx = (sbyte)(((int)c.itemIdx / 5) * 5 + 3);    /* ｶｰｿﾙを上へ移動 - 大ﾎﾞﾀﾝ */
                                        return;
                                    }
                                }
                                if ((app.joyCnt & 64L) != 0L) {
                                    /* ｶｰｿﾙ上 */
                                    if (((int)c.itemIdx % 5) == 4) {
                                        /* 特殊ﾎﾞﾀﾝ列 */
                                        c.itemIdx = (sbyte)(((int)c.itemIdx / 5) * 5 + 1);    /* ｶｰｿﾙを上へ移動 - 特別大ﾎﾞﾀﾝ */
                                        return;
                                    }
                                }
                            }
                            else {
                                /* 入力ﾎﾞﾀﾝ列 */
                                if ((app.joyCnt & 128L) != 0L) {
                                    /* ｶｰｿﾙ下 */
                                    if (((int)c.itemIdx % 5) == 4) {
                                        /* 特殊ﾎﾞﾀﾝ列 */
                                        c.itemIdx = KEY_DIR_5;
                                        return;
                                    }
                                }
                                if ((app.joyCnt & 64L) != 0L) {
                                    /* ｶｰｿﾙ上 */
                                    if (((int)c.itemIdx % 5) == 4) {
                                        // Landing in column 4 of row 4 is redirected to column 1
                                        // of that row; any other landing in column 4 goes to
                                        // KEY_DIR_5.
                                        if (((int)c.itemIdx / 5) == 4) {
                                            /* ひらがなﾎﾞﾀﾝ列 */
                                            c.itemIdx = (sbyte)(((int)c.itemIdx / 5) * 5 + 1);    /* ｶｰｿﾙを上へ移動 - 特別大ﾎﾞﾀﾝ */
                                            return;
                                        }
                                        else {
                                            /* 特殊ﾎﾞﾀﾝ列 */
                                            c.itemIdx = KEY_DIR_5;
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else {
                    /* 漢字選択時 */

                    if ((app.joyCnt & 1225L) == 0L) {
                        // With none of the 1225 bits held, a direct press on the page controls
                        // picks a column and a row: row 1 while _KEY_DIR_3 is held in joyCnt,
                        // otherwise row 2. A press on the grid picks an item from the key index
                        // minus 4. Both act as decide.
                        if ((app.joyTrg & 245760L) != 0L) {
                            /* カーソルボタンで座標が指定された */
                            c.kanjiColNum = (sbyte)get_sc_key_idx(app.joyTrg & 245760L);
                            num6 = 1;       /* 決定ボタンを押したのと同じ扱いで処理する */
                            if ((app.joyCnt & _KEY_DIR_3) != 0L) {
                                c.kanjiRowNum = 1;
                            }
                            else {
                                c.kanjiRowNum = 2;
                            }
                        }
                        else if ((app.joyTrg & 8589672448L) != 0L) {
                            /* ｶｰｿﾙボタンで座標が指定された */
                            c.itemIdx = (sbyte)(get_sc_key_idx(app.joyTrg & 8589672448L) - 4);
                            c.kanjiRowNum = 0;

                            num6 = 1;       /* 決定ボタンを押したのと同じ扱いで処理する */
                        }
                    }

                    if ((app.joyTrg & 1024L) != 0L || num6 != 0) {
                        // Row 0 places the kanji under the cursor; other rows run a page control.
                        if (c.kanjiRowNum == 0) {
                            /* 実行 */
                            if ((int)(c.inputIdx + 1) < c.mojiMax) {
                                // The entry is kanjiPageNum + itemIdx, taken from the table row
                                // inputMode + kanjiGrpNum. Entries past the end are ignored.
                                num2 = (int)(c.kanjiPageNum + (short)c.itemIdx);
                                c.inputCnt = 0;
                                if (num2 < name_input_btn_tbl[(int)(c.inputMode + c.kanjiGrpNum)].Length) {
                                    /* 文字を入れる */
                                    c.inputName[(int)c.inputIdx] = name_input_btn_tbl[(int)(c.inputMode + c.kanjiGrpNum)][num2][(int)c.inputCnt];
                                    c.inputName[(int)(c.inputIdx + 1)] = -1; /* 間があくのが嫌なので連続して文字を入れられない為 */
                                    snd_req_sub(app, KEY_DIR_10, 1);
                                    // A wait of 1 makes the next call commit this kanji through
                                    // the countdown above.
                                    c.inputWait = 1;
                                    c.inputOnFlg = 1;
                                }
                            }
                            else {
                                snd_req_sub(app, KEY_DIR_10, 1);
                                c.step = 6;
                            }
                            c.kanjiRowNum = 0;
                            return;
                        }

                        /* 操作 */
                        snd_req_sub(app, KEY_DIR_10, 1);
                        // Columns 0 and 1 page back and forward by KEY_DIR_1. Going back below 0
                        // wraps to KEY_DIR_16, and reaching KEY_DIR_31 wraps to 0. Column 2 leaves
                        // kanji mode, and column 3 deletes.
                        if (c.kanjiColNum == 0) {
                            c.kanjiPageNum -= KEY_DIR_1;
                            if (c.kanjiPageNum < 0) {
                                c.kanjiPageNum = KEY_DIR_16;
                            }
                            c.inputOnFlg = 1;
                            return;
                        }
                        else if (c.kanjiColNum == 1) {
                            c.kanjiPageNum += KEY_DIR_1;
                            if (c.kanjiPageNum >= KEY_DIR_31) {
                                c.kanjiPageNum = 0;
                            }
                            c.inputOnFlg = 1;
                            return;
                        }
                        else if (c.kanjiColNum == 2) {
                            // Exits the same way as SOFT1 does, but also resets the page to 0.
                            c.kanjiRowNum = 0;
                            c.kanjiMode = 0;
                            c.itemIdx = c.itemIdxKeep;
                            c.kanjiPageNum = 0;
                            c.inputMode = c.inputModeKeep;

                            if (c.inputIdx > 0) {
                                c.inputEndChk = 1; /* 入力された文字列があるので決定できることにする */
                                return;
                            }
                        }
                        else {
                            // Deletes with the same rules as the keyboard delete. With an empty
                            // buffer nothing happens.
                            if (c.inputIdx > 0) {
                                /* 文字を消す */
                                if (c.inputWait == 0) {
                                    c.inputIdx--;
                                    c.inputName[(int)c.inputIdx] = -1;
                                    if (c.inputIdx > 0 && c.inputName[(int)(c.inputIdx - 1)] >= 67) {
                                        /* 全角文字削除 */
                                        c.inputIdx--;
                                        c.inputName[(int)c.inputIdx] = -1;
                                    }
                                }
                                else {
                                    c.inputWait = 0;
                                    c.inputName[(int)c.inputIdx] = -1;
                                }

                                c.inputOnFlg = 1;
                                return;
                            }
                        }
                    }
                    else {
                        /* ｶｰｿﾙ操作 */
                        num = c.itemIdx;
                        // Moves the cursor over the kanji grid, which is 3 columns wide.
                        ConsoleTextInput_CtrlItemCsr(app, c, 5, KEY_DIR_1, 3);

                        // Down from column 0 of the grid goes to row 1, column 3 of the page
                        // controls.
                        if ((app.joyCnt & 128L) != 0L && num % 3 == 0) {
                            /* ｶｰｿﾙ下 & x位置が左端 */
                            if (num % 3 == 0) {
                                c.kanjiRowNum = 1;
                                c.kanjiColNum = 3;
                            }
                            else {
                                c.kanjiRowNum = 2;

                                if ((num / 3) < 2) {
                                    c.kanjiColNum = 0;
                                }
                                else if ((num / 3) >= 3) {
                                    c.kanjiColNum = 2;
                                }
                                else {
                                    c.kanjiColNum = 1;
                                }
                            }
                        }
                        else if ((app.joyCnt & 64L) != 0L && num % 3 == 2) {
                            /* ｶｰｿﾙ上 & x位置が右端 */
                            if (num % 3 == 0) {
                                c.kanjiRowNum = 1;
                                c.kanjiColNum = 3;
                            }
                            else {
                                c.kanjiRowNum = 2;

                                if ((num / 3) < 2) {
                                    c.kanjiColNum = 0;
                                }
                                else if ((num / 3) >= 3) {
                                    c.kanjiColNum = 2;
                                }
                                else {
                                    c.kanjiColNum = 1;
                                }
                            }
                        }
                    }
                }
            }
        }
        else if (c.step == 6) {
            /* もう文字が入れられないメッセージ表示中 */
            if ((app.joyTrg & 17664L) != 0L) {
                // Dismissing the message returns to the keyboard. Confirming is allowed again only
                // if the buffer is not empty.
                snd_req_sub(app, KEY_DIR_10, 1);
                c.step = 1;
                if (c.inputIdx > 0) {
                    c.inputEndChk = 1; /* 入力された文字列があるので決定できることにする */
                    return;
                }
            }
        }
        else if (c.step == 2) {
            // Step 2: the birthday. Items are numbered column * 2 + row: 0 month up, 1 day up, 2
            // month down, 3 day down, 4 back to the name, 5 confirm.
            if ((app.joyCnt & 1024L) != 0L) {
                // Highest valid day for each value of c.month, which runs from 0 to 12.
                int[] array = new int[]
                {
                    KEY_DIR_17, KEY_DIR_17, KEY_DIR_15, KEY_DIR_17, KEY_DIR_16, KEY_DIR_17, KEY_DIR_16, KEY_DIR_17, KEY_DIR_17, KEY_DIR_16,
                    KEY_DIR_17, KEY_DIR_16, KEY_DIR_17
                };
                snd_req_sub(app, KEY_DIR_10, 1);
                num2 = (int)c.birthItemIdx;
                switch (num2) {
                    case 0:
                        c.month += 1;
                        // Month wraps from 12 to 0. A day past the new month's limit is reset to
                        // 0.
                        if (c.month > 12) {
                            c.month = 0;
                        }
                        if ((int)c.day > array[(int)c.month]) {
                            c.day = 0;
                            return;
                        }
                        return;
                    case 1:
                        c.day += 1;
                        if ((int)c.day > array[(int)c.month]) {
                            c.day = 0;
                            return;
                        }
                        return;
                    case 2:
                        c.month -= 1;
                        if (c.month < 0) {
                            // Month wraps from below 0 to 12, with the same day check.
                            c.month = 12;
                        }
                        if ((int)c.day > array[(int)c.month]) {
                            c.day = 0;
                            return;
                        }
                        return;
                    case 3:
                        c.day -= 1;
                        if (c.day < 0) {
                            // Day wraps from below 0 to the current month's maximum.
                            c.day = (sbyte)array[(int)c.month];
                            return;
                        }
                        return;
                    case 4:
                        // In birthday-only mode there is no keyboard to return to, so item 4 does
                        // nothing.
                        if (c.useBirthOnly == false) {
                            c.step = 1;
                            if (c.inputIdx > 0) {
                                c.inputEndChk = 1;
                                return;
                            }
                            return;
                        }
                        return;
                    case 5:
                        /* ⇦ */
                        c.step = 5;
                        c.selAsk = 0;
                        return;
                    default:
                        return;
                }
            }
            else if ((app.joyTrg & 256L) != 0L) {
                // Cancel is ignored in birthday-only mode.
                if (c.useBirthOnly == false) {
                    snd_req_sub(app, KEY_DIR_10, 1);
                    c.step = 1;
                    if (c.inputIdx > 0) {
                        c.inputEndChk = 1;
                        return;
                    }
                }
            }
            else {
                // num11 is the row (0 or 1) and num12 the column (0 to 2). Left and right wrap the
                // column, and the bits in mask 192 toggle the row.
                num2 = (int)c.birthItemIdx;
                int num11 = c.birthItemIdx % 2;
                int num12 = c.birthItemIdx / 2;

                if ((app.joyCnt & 1L) != 0L) {
                    if (--num12 < 0) {
                        num12 = 2;
                    }
                }
                else if ((app.joyCnt & 8L) != 0L) {
                    if (++num12 > 2) {
                        num12 = 0;
                    }
                }
                else if ((app.joyCnt & 192L) != 0L) {
                    num11 = (num11 + 1) % 2;
                }

                // For example, item 5 (column 2, row 1) moved right gives column 0 and item 1.
                num2 = num12 * 2 + num11;
                // Item 4 is hidden in birthday-only mode. Toggling the row from item 5 maps back
                // to 5, so the cursor does not move and no sound plays.
                if (c.useBirthOnly == true && num2 == 4) {
                    num2 = 5;
                }

                if ((int)c.birthItemIdx != num2) {
                    snd_req_sub(app, KEY_DIR_9, 1);
                    c.birthItemIdx = (sbyte)num2;
                    return;
                }
            }
        }
        else if (c.step == 5) {
            // Step 5: confirm the birthday. selAsk 1 is yes, 0 is no.
            if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 49152L) != 0L) {
                /* カーソルボタンが押されたので座標を反映 */
                num = get_sc_key_idx(app.joyTrg & 49152L);
                if (num != (int)c.selAsk) {
                    c.selAsk = (sbyte)num;
                    if (touch_mode == 0) {
                        snd_req_sub(app, KEY_DIR_9, 1);
                    }
                    else {
                        /* 決定ボタンを押したのと同じ扱いで処理する */
                        num6 = 1;
                    }
                }
                else {
                    /* 決定ボタンを押したのと同じ扱いで処理する */
                    num6 = 1;
                }
            }

            if (((app.joyTrg & 1280L) != 0L || num6 != 0)) {
                snd_req_sub(app, KEY_DIR_10, 1);
                // Yes, chosen with any key other than trigger bit 256, stores the name, its string
                // form and the birthday. Any other choice goes back to step 2.
                if ((app.joyTrg & 256L) == 0L && c.selAsk == 1) {
                    /* 名前を記憶に設定 */
                    string str = c.GetName(name_str_tbl);
                    name_data_set(app, str, (int)c.showChr);
                    name_str_set(app, (int)c.showChr);
                    birthday_set(app, (int)c.month, (int)c.day);

                    // When a character was picked in step 0, the screen returns there for another
                    // pick instead of finishing.
                    if (c.useSelChr == true) {
                        c.step = 0;
                        c.inputEndChk = 0;
                    }
                    else {
                        /* ｽﾌﾟﾗｲﾄ表示を許可 */
                        shared_data.key_spr_not_draw = 0;
                        /* 空き時間表示ﾒﾆｭ-のｷｬﾝｾﾙﾌﾗｸﾞを許可 */
                        menu_ret_cancel_flg = 0;
                        /* 決定 */
                        c.ret = 1;
                    }
                }
                else {
                    c.step = 2;
                }
            }
            else if ((app.joyCnt & 192L) != 0L) {
                snd_req_sub(app, KEY_DIR_9, 1);
                // Toggles selAsk between 0 and 1.
                c.selAsk = (sbyte)((c.selAsk + 1) & 1);
            }
        }
        else {
            // Steps 3 (decide prompt) and 4 (cancel prompt), plus any other step value, share this
            // yes/no handling.
            if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 49152L) != 0L) {
                /* カーソルボタンが押されたので座標を反映 */
                num = get_sc_key_idx(app.joyTrg & 49152L);
                if (num != (int)c.selAsk) {
                    c.selAsk = (sbyte)num;
                    if (touch_mode == 0) {
                        snd_req_sub(app, KEY_DIR_9, 1);
                    }
                    else {
                        /* 決定ボタンを押したのと同じ扱いで処理する */
                        num6 = 1;
                    }
                }
                else {
                    /* 決定ボタンを押したのと同じ扱いで処理する */
                    num6 = 1;
                }
            }

            if ((app.joyTrg & 1280L) != 0L || num6 != 0) {
                snd_req_sub(app, KEY_DIR_10, 1);
                if ((app.joyTrg & 256L) == 0L && c.selAsk == 1) {
                    /* ⊿ﾎﾞﾀﾝは無効 or ﾒﾆｭ-選択 OK */
                    if (c.step == 4) {
                        // Cancelling for the lead character while scr_hensu[3505] is 0 reloads the
                        // stored name and goes to the birthday step instead of leaving.
                        if (c.showChr == 0 && app.scr_hensu[3505] == 0) {
                            /* 名前を漢字にキャンセルした場合は再度戻す */
                            c.SetName(name_str_tbl, get_chr_name(app, c.showChr));
                            /* 主人公用の名前入力時は生年月日画面に移行 */
                            c.step = 2;
                            c.birthItemIdx = 5;
                        }
                        else {
                            if (c.useSelChr == true) {
                                c.step = 0;
                                c.inputEndChk = 0;
                            }
                            else {
                                /* ｽﾌﾟﾗｲﾄ表示を許可 */
                                shared_data.key_spr_not_draw = 0;
                                /* 空き時間表示ﾒﾆｭ-のｷｬﾝｾﾙﾌﾗｸﾞを許可 */
                                menu_ret_cancel_flg = 0;

                                /* ｷｬﾝｾﾙ */
                                c.ret = 2;
                            }
                        }
                        return;
                    }

                    /* 名前入力画面 */
                    if (input_mode == 0) {
                        /* 名前を記憶に設定 */
                        string str = c.GetName(name_str_tbl);
                        // Yes in step 3 stores the name. With input_mode not 0, yes changes
                        // nothing and the prompt stays open.
                        name_data_set(app, str, (int)c.showChr);
                        name_str_set(app, (int)c.showChr);
                        if (c.useSelChr == true) {
                            c.step = 0;
                            c.inputEndChk = 0;
                        }
                        else {
                            /* ｽﾌﾟﾗｲﾄ表示を許可 */
                            shared_data.key_spr_not_draw = 0;
                            /* 空き時間表示ﾒﾆｭ-のｷｬﾝｾﾙﾌﾗｸﾞを許可 */
                            menu_ret_cancel_flg = 0;
                            /* 決定 */
                            c.ret = 1;
                        }
                        return;
                    }
                }
                else {
                    // No, or trigger bit 256, returns to the keyboard. Confirming is allowed again
                    // only if the buffer is not empty.
                    c.step = 1;
                    if (c.inputIdx > 0) {
                        c.inputEndChk = 1;
                        return;
                    }
                }
            }
            else if ((app.joyCnt & 192L) != 0L) {
                /* 左右ﾎﾞﾀﾝが押されていたら決定キャンセル切り替え */
                snd_req_sub(app, KEY_DIR_9, 1);
                c.selAsk = (sbyte)((c.selAsk + 1) & 1);
            }
        }
    }

    #endregion ConsoleTextInput_Ctrl(GameLib, ConsoleTextInput, int)関数

}
