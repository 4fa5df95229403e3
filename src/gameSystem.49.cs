public partial class gameSystem {
    /// <summary>
    /// Resolves the on-screen result of a battle action against slot idx, choosing the path by
    /// app.btl_effect. Values 13 and 20 run the normal attack, which may hit several times. Value
    /// 14 applies the current item's effect. Any other value does nothing. When a path finishes it
    /// sets app.btl_phase to KEY_DIR_18; while an animation or effect buffer is still busy, it
    /// exits early with the phase unchanged.
    /// </summary>
    private void btl_efe_draw(GameLib app, int idx)
    {
        int value = 0;
        // hitTime is a running delay offset. Each damage number, stat change or heal adds its own
        // offset to it, so effects queued in one call appear one after another instead of all at
        // once.
        int hitTime = app.keep_atk_wait;
        // Set when at least one hit of the loop below connects; read after the loop to decide
        // whether attack_hit_flg is cleared for a surviving target.
        bool hitFlag = false;
        // Draws nothing when all of these hold: btlemyTime is running, the unit at the head of the
        // action queue is an enemy (index at or above btl_ply_max), the target idx is an enemy
        // with no HP left, auto battle is off, and the sys_save option at KEY_DIR_8 is nonzero.
        if (app.btlemyTime != 0 && app.btl_act_que_tbl[0] >= app.btl_ply_max && app.btl_chr_hp[idx] <= 0 && idx >= app.btl_ply_max && !app.btl_auto_flg && app.sys_save[KEY_DIR_8] != 0)
        {
            return;
        }
        // Only the three listed effect codes are handled; any other value falls out of the switch
        // and the method returns without changes.
        switch (app.btl_effect)
        {
            case 13:
            case 20:
                {
                    // By default the acting unit is the head of the action queue and the struck
                    // unit is idx.
                    int attacker = app.btl_act_que_tbl[0];
                    int typeIdx = idx;
                    // With bit 8 of other_flg set, the roles swap: the stored Attack_Target
                    // strikes the queue head. This only goes on if that striker matches
                    // btl_counter_use_idx; otherwise the call ends with nothing drawn.
                    if ((app.other_flg & 8) != 0)
                    {
                        attacker = app.Attack_Target;
                        typeIdx = app.btl_act_que_tbl[0];
                        if (attacker != app.btl_counter_use_idx)
                        {
                            return;
                        }
                    }
                    // -513 is the complement of 0x200, so this clears only bit 0x200 and keeps all
                    // other bits (for example 0x2FF becomes 0x0FF).
                    app.other_flg &= -513;
                    // When a hit draw is flagged, or an enemy attacker's animation timer equals
                    // KEY_DIR_SC_UP, and the SYS_KEY_BUTTON_ON bit or the target's critical flag
                    // is set, the SYS_KEY_BUTTON_OFF bit is raised. For a player attacker
                    // atk_critical_flg is also consumed, so it does not carry into the next
                    // action.
                    if ((app.atk_hit_draw_flg != false || app.atk_hit_draw_flg2 != false || (attacker >= app.btl_ply_max && app.btlaniTime == KEY_DIR_SC_UP)) && ((app.other_flg & SYS_KEY_BUTTON_ON) != 0 || app.nor_atk_cri_flg[typeIdx]))
                    {
                        app.other_flg |= SYS_KEY_BUTTON_OFF;
                        if (attacker < app.btl_ply_max && app.atk_critical_flg)
                        {
                            app.atk_critical_flg = false;
                        }
                    }
                    // Damage is not worked out while btlaniTime is still counting, unless the
                    // second hit-draw flag is already set; the switch is left and no phase change
                    // happens.
                    if (app.btlaniTime != 0 && !app.atk_hit_draw_flg2)
                    {
                        break;
                    }
                    // The hit count normally comes from nor_atk_num. When the attacker's equipment
                    // effect 7 is present it is forced to exactly 2, even if nor_atk_num was
                    // larger.
                    int attackCount = app.nor_atk_num;
                    int killChance = 0;
                    // Percentage threshold for the roll near the end of each connected hit that
                    // may attach a countdown effect through dcount_dat_set.
                    int deathCountChance = KEY_DIR_19;
                    int effectValue;
                    if (soubi_kouka_chk(app, attacker, 7) != 0)
                    {
                        attackCount = 2;
                    }
                    // One pass per hit. btl_damage_point is reused as scratch storage throughout a
                    // pass, so its value depends on which branch ran last.
                    for (int hitNo = 0; hitNo < attackCount; hitNo++)
                    {
                        if (hitNo == 0)
                        {
                            // The first hit passes -1 as the last argument. Every later hit passes
                            // atk_nakama_idx[hitNo - 1]; for example, with 3 hits, hits 1 and 2
                            // use entries 0 and 1.
                            app.btl_damage_point = btl_damage_get(app, attacker, typeIdx, 0, -1);
                        }
                        else
                        {
                            app.btl_damage_point = btl_damage_get(app, attacker, typeIdx, 0, app.atk_nakama_idx[hitNo - 1]);
                        }
                        app.atk_dam_late = 1;
                        // A hit is voided when its hit flag is false, the target has any bit of
                        // 0x1080000 in btl_chr_flg, or ace_shade_chk reports nonzero. A hit that
                        // lands has its damage raised to at least 1, except on targets whose
                        // btl_chr_def is -1; those can take 0.
                        if (app.nor_atk_hit_flg[typeIdx] == false || (app.btl_chr_flg[typeIdx] & 0x1080000) != 0 || ace_shade_chk(app, typeIdx, 0) != 0)
                        {
                            app.btl_damage_point = 0L;
                        }
                        else
                        {
                            hitFlag = true;
                            if (app.btl_damage_point <= 0 && app.btl_chr_def[typeIdx] > -1)
                            {
                                app.btl_damage_point = 1L;
                            }
                        }
                        // Only damage above 1 is passed through nor_atk_dam_chk_chk, so a hit
                        // already clamped to 1 keeps that value.
                        if (app.btl_damage_point > 1)
                        {
                            app.btl_damage_point = nor_atk_dam_chk_chk(app, attacker, typeIdx, app.btl_damage_point, hitNo);
                            // The same miss conditions as above are read again after the
                            // adjustment; if they hold, the damage goes through
                            // damage_counter_stop.
                            if (app.nor_atk_hit_flg[typeIdx] == false || (app.btl_chr_flg[typeIdx] & 0x1080000) != 0)
                            {
                                app.btl_damage_point = damage_counter_stop(app, app.btl_damage_point, 0);
                            }
                        }
                        // Cleared on every hit, so a value set while one hit was resolved is not
                        // carried into the next one.
                        app.dam_non_hendou = false;
                        // drawType 2 is the normal damage style. A SYS_KEY_BUTTON_ON bit, a
                        // combined-attack flag on the attacker or a critical on the target
                        // switches to style 6, starts a vibration of 6 and delays this hit's
                        // number by KEY_DIR_2.
                        int drawType = 2;
                        int extraTime = 0;
                        if ((app.other_flg & SYS_KEY_BUTTON_ON) != 0 || app.renkei_atk_clr_flg[attacker] || app.nor_atk_cri_flg[typeIdx])
                        {
                            vib_time_set(app, 6);
                            drawType = 6;
                            extraTime += KEY_DIR_2;
                        }
                        // Follow-up hits (any hit after the first) that deal damage only shift the
                        // draw position and show their number. They skip the on-hit effects that
                        // the first hit triggers below. In auto battle their delay restarts at 0.
                        if (hitNo != 0 && app.btl_damage_point >= 1L)
                        {
                            draw_pos_add(app);
                            if (app.btl_auto_flg)
                            {
                                hitTime = 0;
                            }
                            // Equipment effect 81, plus effect 307 when the attacker has flag2 bit
                            // 0x4000000, gives a threshold. With a nonzero total the hit goes to
                            // plu_hit_dam_set. Damage that does not exceed the total is sent as 0
                            // unless dam_non_hendou is set; for example, a total of 50 and damage
                            // of 40 sends 0.
                            effectValue = soubi_kouka_chk(app, attacker, 81);
                            if ((app.btl_chr_flg2[attacker] & 0x4000000) != 0)
                            {
                                effectValue += soubi_kouka_chk(app, attacker, 307);
                            }
                            if (effectValue != 0)
                            {
                                if (app.btl_damage_point > (long)effectValue || app.dam_non_hendou)
                                {
                                    plu_hit_dam_set(app, typeIdx, app.btl_damage_point, hitTime + extraTime, effectValue, 1, attacker, drawType);
                                }
                                else
                                {
                                    app.btl_damage_point = 0L;
                                    plu_hit_dam_set(app, typeIdx, app.btl_damage_point, hitTime + extraTime, effectValue, 1, attacker, drawType);
                                }
                            }
                            else
                            {
                                // Damage is handed to dam_draw_req_sub as a negative amount. An
                                // enemy attacker's number gets 10 more delay than a player's. The
                                // returned value is turned back to positive right after.
                                if (attacker < app.btl_ply_max)
                                {
                                    app.btl_damage_point = dam_draw_req_sub(app, typeIdx, app.btl_damage_point * -1L, hitTime + extraTime, drawType);
                                }
                                else
                                {
                                    app.btl_damage_point = dam_draw_req_sub(app, typeIdx, app.btl_damage_point * -1L, hitTime + extraTime + 10, drawType);
                                }
                                // Each shown number advances the shared delay by KEY_DIR_4, so the
                                // next hit's number appears after it.
                                hitTime += KEY_DIR_4;
                                app.btl_damage_point *= -1L;
                                // all_damage_point keeps the last shown amount. The combo counter
                                // only grows for a nonzero result.
                                app.all_damage_point = app.btl_damage_point;
                                if (app.btl_damage_point != 0L)
                                {
                                    skl_combo_num_add(app, attacker);
                                }
                            }
                        }
                        else if (app.btl_damage_point >= 1L)
                        {
                            bool killed = false;
                            if (srnd(app) % 100 < killChance && hitNo == 0 && (app.btl_esc_flg || typeIdx < app.btl_ply_max) && app.btl_chr_def[typeIdx] != -1)
                            {
                                app.btl_chr_flg2[typeIdx] |= 0x200000;
                                app.btl_chr_hp_write[typeIdx] = 0;
                                app.dam_keep_tbl[typeIdx] += app.btl_chr_hp[typeIdx];
                                if (app.btl_chr_hp[typeIdx] <= app.dam_keep_tbl[typeIdx])
                                {
                                    app.over_kill_num[typeIdx]++;
                                }
                                if (typeIdx >= app.btl_ply_max)
                                {
                                    app.dam_bar_write_flg[typeIdx - app.btl_ply_max] = true;
                                }
                                btl_msg_log_set(app, GTEXT.TEXT.no1164, GTEXT.TEXT.no1165, KEY_DIR_MAX);
                                deathCountChance = 0;
                                killed = true;
                            }
                            // Normal damage path. The number is shown the same way as for
                            // follow-up hits, then bonus damage and equipment effects are stacked
                            // after it.
                            if (!killed)
                            {
                                effectValue = soubi_kouka_chk(app, attacker, 81);
                                if ((app.btl_chr_flg2[attacker] & 0x4000000) != 0)
                                {
                                    effectValue += soubi_kouka_chk(app, attacker, 307);
                                }
                                if (effectValue != 0)
                                {
                                    if (app.btl_damage_point > (long)effectValue || app.dam_non_hendou)
                                    {
                                        plu_hit_dam_set(app, typeIdx, app.btl_damage_point, hitTime + extraTime, effectValue, 1, attacker, drawType);
                                    }
                                    else
                                    {
                                        app.btl_damage_point = 0L;
                                        plu_hit_dam_set(app, typeIdx, app.btl_damage_point, hitTime + extraTime, effectValue, 1, attacker, drawType);
                                    }
                                }
                                else
                                {
                                    if (attacker < app.btl_ply_max)
                                    {
                                        app.btl_damage_point = dam_draw_req_sub(app, typeIdx, app.btl_damage_point * -1L, hitTime + extraTime, drawType);
                                    }
                                    else
                                    {
                                        app.btl_damage_point = dam_draw_req_sub(app, typeIdx, app.btl_damage_point * -1L, hitTime + extraTime + 10, drawType);
                                    }
                                    hitTime += KEY_DIR_4;
                                    app.btl_damage_point *= -1L;
                                    app.all_damage_point = app.btl_damage_point;
                                    if (app.btl_damage_point != 0L)
                                    {
                                        skl_combo_num_add(app, attacker);
                                    }
                                }
                                // The bonus hits below overwrite btl_damage_point. The main hit's
                                // amount is kept here and put back afterwards, so later code sees
                                // the main hit's value.
                                long savedDamage = app.btl_damage_point;
                                // Bonus damage only follows the first hit, and only when it did
                                // damage or the target has flag2 bit 0x10000.
                                if (app.btl_damage_point != 0L || (app.btl_chr_flg2[typeIdx] & 0x10000) != 0)
                                {
                                    if (hitNo == 0)
                                    {
                                        // fa_tuika_dam_flg[1], [2] and [3] each add a separate
                                        // bonus hit. It takes twice the base damage (for example
                                        // 120 becomes 240), corrects it through zoku_hosei_chk
                                        // with 1, 2 or 4 in that order, then runs
                                        // damage_counter_stop. It is drawn KEY_DIR_16 after the
                                        // current delay in style 0. Outside auto battle each bonus
                                        // pushes the delay 10 further.
                                        if (app.fa_tuika_dam_flg[1])
                                        {
                                            draw_pos_add(app);
                                            app.btl_damage_point = btl_damage_get(app, attacker, typeIdx, 0, -1) * 2;
                                            app.btl_damage_point = zoku_hosei_chk(app, attacker, typeIdx, app.btl_damage_point, 1);
                                            app.btl_damage_point = damage_counter_stop(app, app.btl_damage_point, 0);
                                            app.btl_damage_point = dam_draw_req_sub(app, typeIdx, app.btl_damage_point * -1L, hitTime + KEY_DIR_16, 0);
                                            if (app.btl_damage_point != 0L)
                                            {
                                                skl_combo_num_add(app, attacker);
                                            }
                                            if (!app.btl_auto_flg)
                                            {
                                                hitTime += 10;
                                            }
                                        }
                                        if (app.fa_tuika_dam_flg[2])
                                        {
                                            draw_pos_add(app);
                                            app.btl_damage_point = btl_damage_get(app, attacker, typeIdx, 0, -1) * 2;
                                            app.btl_damage_point = zoku_hosei_chk(app, attacker, typeIdx, app.btl_damage_point, 2);
                                            app.btl_damage_point = damage_counter_stop(app, app.btl_damage_point, 0);
                                            app.btl_damage_point = dam_draw_req_sub(app, typeIdx, app.btl_damage_point * -1L, hitTime + KEY_DIR_16, 0);
                                            if (app.btl_damage_point != 0L)
                                            {
                                                skl_combo_num_add(app, attacker);
                                            }
                                            if (!app.btl_auto_flg)
                                            {
                                                hitTime += 10;
                                            }
                                        }
                                        if (app.fa_tuika_dam_flg[3])
                                        {
                                            draw_pos_add(app);
                                            app.btl_damage_point = btl_damage_get(app, attacker, typeIdx, 0, -1) * 2;
                                            app.btl_damage_point = zoku_hosei_chk(app, attacker, typeIdx, app.btl_damage_point, 4);
                                            app.btl_damage_point = damage_counter_stop(app, app.btl_damage_point, 0);
                                            app.btl_damage_point = dam_draw_req_sub(app, typeIdx, app.btl_damage_point * -1L, hitTime + KEY_DIR_16, 0);
                                            if (app.btl_damage_point != 0L)
                                            {
                                                skl_combo_num_add(app, attacker);
                                            }
                                            if (!app.btl_auto_flg)
                                            {
                                                hitTime += 10;
                                            }
                                        }
                                        // fa_tuika_dam_flg[5] works out a skill-style hit. For the
                                        // calculation, skillIdxSta is set to KEY_DIR_13 and
                                        // btl_com_dat to 2. The damage from mode 1 is scaled by
                                        // the percentage from bskill_pw_get (200 at 150 gives
                                        // 300). btl_com_dat is then set back to 1, which the
                                        // effect block below requires.
                                        if (app.fa_tuika_dam_flg[5])
                                        {
                                            draw_pos_add(app);
                                            app.skillIdxSta = KEY_DIR_13;
                                            app.btl_com_dat = 2;
                                            app.btl_damage_point = btl_damage_get(app, attacker, typeIdx, 1, -1);
                                            app.btl_damage_point = app.btl_damage_point * bskill_pw_get(app, app.scr_hensu[1211 + attacker], app.skillIdxSta, skill_data_tbl[app.skillIdxSta][7], 0) / 100L;
                                            app.btl_damage_point = damage_counter_stop(app, app.btl_damage_point, 0);
                                            dam_draw_req_sub(app, typeIdx, app.btl_damage_point * -1L, hitTime + KEY_DIR_16, 0);
                                            app.btl_com_dat = 1;
                                        }
                                    }
                                }
                                // The main hit's damage is put back and the draw position moved
                                // past the numbers just queued.
                                app.btl_damage_point = savedDamage;
                                draw_pos_add(app);
                            }
                            // Extra equipment effects run only while the command code is 1 and a
                            // nonzero amount was recorded in all_damage_point.
                            if (app.btl_com_dat == 1 && app.all_damage_point != 0L)
                            {
                                // Effect KEY_DIR_ASTER adds random extra combo hits. Level 1 rolls
                                // srnd % KEY_DIR_14 + 3; other levels roll srnd % KEY_DIR_24 + 3.
                                // So at least 3 hits are always added.
                                effectValue = soubi_kouka_chk(app, attacker, KEY_DIR_ASTER);
                                if (effectValue != 0)
                                {
                                    int addHits;
                                    if (effectValue == 1)
                                    {
                                        addHits = srnd(app) % KEY_DIR_14 + 3;
                                    }
                                    else
                                    {
                                        addHits = srnd(app) % KEY_DIR_24 + 3;
                                    }
                                    app.skl_combo_draw_num_sub = (short)(app.skl_combo_draw_num_sub + addHits);
                                    app.skl_combo_num = (short)(app.skl_combo_num + addHits);
                                    // Both combo counters are capped at 999 after the addition.
                                    // The cast to short happens before the cap.
                                    if (app.skl_combo_num > 999)
                                    {
                                        app.skl_combo_num = 999;
                                    }
                                    if (app.skl_combo_draw_num_sub > 999)
                                    {
                                        app.skl_combo_draw_num_sub = 999;
                                    }
                                    total_hit_add(app, addHits);
                                    // The log line names the equipment item stored in
                                    // kouka_hatudou_soubi, followed by a fixed text.
                                    btl_msg_log_set2(app, item_nam_tbl[app.kouka_hatudou_soubi] + GTEXT.TEXT.no1166, KEY_DIR_ANA_ALL);
                                    app.attack_hit_flg = true;
                                    app.skl_combo_num_flg = true;
                                }
                                // Stat-lowering effects are skipped for targets whose btl_chr_def
                                // is -1.
                                if (app.btl_chr_def[typeIdx] != -1)
                                {
                                    // Lowest level that the para_chg_dat_set calls below may push
                                    // a stat down to.
                                    int downLimit = -25;
                                    if (!app.btl_esc_flg && typeIdx >= app.btl_ply_max)
                                    {
                                        downLimit = -25;
                                    }
                                    // Only player attackers apply this group of equipment effects.
                                    if (attacker < app.btl_ply_max)
                                    {
                                        effectValue = soubi_kouka_chk(app, attacker, 95);
                                        if (effectValue != 0)
                                        {
                                            // Effect 95 lowers all parameters. The count returned,
                                            // times KEY_DIR_2, is added to the delay, so later
                                            // effects wait for these to show.
                                            hitTime += para_all_down_set(app, typeIdx, effectValue, 100, hitTime + 2, 0, 0) * KEY_DIR_2;
                                        }
                                        // Effect KEY_DIR_24 lowers three parameters (selectors 7,
                                        // 6 and 4) by the effect value. Each call starts later
                                        // than the previous one and adds its own returned count to
                                        // the delay.
                                        effectValue = soubi_kouka_chk(app, attacker, KEY_DIR_24);
                                        if (effectValue != 0)
                                        {
                                            hitTime += para_chg_dat_set(app, typeIdx, effectValue * -1, hitTime + 2, 7, 7, 5, KEY_DIR_4, downLimit, 0) * KEY_DIR_2;
                                            hitTime += para_chg_dat_set(app, typeIdx, effectValue * -1, hitTime + 2 + KEY_DIR_2, 6, 5, 5, KEY_DIR_3, downLimit, 0) * KEY_DIR_2;
                                            hitTime += para_chg_dat_set(app, typeIdx, effectValue * -1, hitTime + 2 + KEY_DIR_18, 4, 5, 5, KEY_DIR_1, downLimit, 0) * KEY_DIR_2;
                                        }
                                        // With flag2 bit 0x4000000 the attacker also applies
                                        // effects 277 to 280. Each lowers one parameter (selectors
                                        // 5, 6, 7 and 4). Effect 287 applies status 9 through
                                        // kyoutuu_stat_set, and effect 294 shares a heal across
                                        // the party.
                                        if ((app.btl_chr_flg2[attacker] & 0x4000000) != 0)
                                        {
                                            effectValue = soubi_kouka_chk(app, attacker, 277);
                                            if (effectValue != 0)
                                            {
                                                hitTime += para_chg_dat_set(app, typeIdx, effectValue * -1, hitTime + 2, 5, 5, 5, KEY_DIR_2, downLimit, 0) * KEY_DIR_2;
                                            }
                                            effectValue = soubi_kouka_chk(app, attacker, 278);
                                            if (effectValue != 0)
                                            {
                                                hitTime += para_chg_dat_set(app, typeIdx, effectValue * -1, hitTime + 2, 6, 5, 5, KEY_DIR_3, downLimit, 0) * KEY_DIR_2;
                                            }
                                            effectValue = soubi_kouka_chk(app, attacker, 279);
                                            if (effectValue != 0)
                                            {
                                                hitTime += para_chg_dat_set(app, typeIdx, effectValue * -1, hitTime + 2, 7, 5, 5, KEY_DIR_4, downLimit, 0) * KEY_DIR_2;
                                            }
                                            effectValue = soubi_kouka_chk(app, attacker, 280);
                                            if (effectValue != 0)
                                            {
                                                hitTime += para_chg_dat_set(app, typeIdx, effectValue * -1, hitTime + 2, 4, 5, 5, KEY_DIR_1, downLimit, 0) * KEY_DIR_2;
                                            }
                                            effectValue = soubi_kouka_chk(app, attacker, 287);
                                            if (effectValue != 0)
                                            {
                                                kyoutuu_stat_set(app, typeIdx, 9, 0, effectValue, 0, 0);
                                            }
                                            effectValue = soubi_kouka_chk(app, attacker, 294);
                                            if (effectValue != 0)
                                            {
                                                // The share is all_damage_point times the percentage
                                                // over 100, then divided by the count from
                                                // living_chr_get. For example, 900 damage at 10
                                                // percent with 3 living gives 30. It never drops
                                                // below 1.
                                                long shareHeal = app.all_damage_point * effectValue / 100;
                                                shareHeal /= living_chr_get(app, 0);
                                                if (shareHeal <= 0)
                                                {
                                                    shareHeal = 1L;
                                                }
                                                for (int i2 = 0; i2 < app.btl_ply_max; i2++)
                                                {
                                                    // Every player slot whose hp_write value is above 0
                                                    // gets the same positive amount, sent to its main
                                                    // character, each shown at the same time.
                                                    if (app.btl_chr_hp_write[i2] > 0)
                                                    {
                                                        dam_draw_req(app, btl_main_chr_get(app, i2), shareHeal, 0, KEY_DIR_14, hitTime + 2 + hitNo * KEY_DIR_4);
                                                    }
                                                }
                                                // The delay grows by one KEY_DIR_4 step however many
                                                // members received the share.
                                                hitTime += KEY_DIR_4;
                                            }
                                        }
                                        efe_pos_set(app, typeIdx, 0);
                                    }
                                }
                                // Effect 3 returns a percentage of all_damage_point to the
                                // attacker, whether player or enemy. For example, 250 at 20
                                // percent gives 50, with at least 1.
                                effectValue = soubi_kouka_chk(app, attacker, 3);
                                if (effectValue != 0)
                                {
                                    long drainHeal = app.all_damage_point * effectValue / 100;
                                    if (drainHeal <= 0)
                                    {
                                        drainHeal = 1L;
                                    }
                                    dam_draw_req(app, btl_main_chr_get(app, attacker), drainHeal, 0, KEY_DIR_14, hitTime + 2 + hitNo * KEY_DIR_4);
                                    hitTime += KEY_DIR_4;
                                }
                                // Effect 14 is used normally. For an enemy target with the sign
                                // bit (int.MinValue) set in flag2, effect 180 replaces it.
                                effectValue = soubi_kouka_chk(app, attacker, 14);
                                if (typeIdx >= app.btl_ply_max && (app.btl_chr_flg2[typeIdx] & int.MinValue) != 0)
                                {
                                    effectValue = soubi_kouka_chk(app, attacker, 180);
                                }
                                // A player target always qualifies; an enemy target qualifies only
                                // when its btl_emy_no is not 999.
                                if (effectValue != 0 && (typeIdx < app.btl_ply_max || (app.btl_emy_no[typeIdx - app.btl_ply_max] != 999 && app.btl_emy_no[typeIdx - app.btl_ply_max] != 999 && app.btl_emy_no[typeIdx - app.btl_ply_max] != 999 && app.btl_emy_no[typeIdx - app.btl_ply_max] != 999)))
                                {
                                    // The gain is a percentage of the full gauge btl_act_stn_time
                                    // * KEY_DIR_26, using integer division. It is halved for enemy
                                    // targets when btl_esc_flg is off, and the gauge is capped at
                                    // the full value.
                                    int gaugeAdd = app.btl_act_stn_time * KEY_DIR_26 * effectValue / 100;
                                    if (typeIdx >= app.btl_ply_max && !app.btl_esc_flg)
                                    {
                                        gaugeAdd /= 2;
                                    }
                                    app.btl_act_que_time_cnt[typeIdx] += gaugeAdd;
                                    if (app.btl_act_que_time_cnt[typeIdx] >= app.btl_act_stn_time * KEY_DIR_26)
                                    {
                                        app.btl_act_que_time_cnt[typeIdx] = app.btl_act_stn_time * KEY_DIR_26;
                                    }
                                    btl_msg_log_set(app, GTEXT.TEXT.no1167, GTEXT.TEXT.no1168, KEY_DIR_31);
                                }
                                // The countdown roll only applies to player targets, or to any
                                // target when btl_esc_flg is set, and never to a target with flag
                                // bit 0x4000000.
                                if (srnd(app) % 100 < deathCountChance && (app.btl_esc_flg || typeIdx < app.btl_ply_max) && (app.btl_chr_flg[typeIdx] & 0x4000000) == 0)
                                {
                                    effectValue = soubi_kouka_chk(app, attacker, KEY_DIR_26);
                                    if (effectValue != 0)
                                    {
                                        dcount_dat_set(app, typeIdx, effectValue, 0, 0);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A hit that did no damage is still shown. For an enemy attacker it is
                            // delayed KEY_DIR_16 instead of the 10 used in the other branches.
                            if (attacker < app.btl_ply_max)
                            {
                                app.btl_damage_point = dam_draw_req_sub(app, typeIdx, app.btl_damage_point * -1L, hitTime, drawType);
                            }
                            else
                            {
                                app.btl_damage_point = dam_draw_req_sub(app, typeIdx, app.btl_damage_point * -1L, hitTime + KEY_DIR_16, drawType);
                            }
                            hitTime += KEY_DIR_4;
                            app.btl_damage_point *= -1L;
                            app.all_damage_point = app.btl_damage_point;
                        }
                        // Between hits the hit check is rolled again, and its result becomes the
                        // hit flag for the next pass. The last hit does not roll.
                        if (hitNo + 1 < attackCount)
                        {
                            atk_hit_chk(app, attacker, typeIdx, 1);
                            app.nor_atk_hit_flg[typeIdx] = app.attack_hit_flg;
                        }
                        // -257 is the complement of 0x100; that bit is cleared after each hit
                        // unless the attacker has either bit of 0x20200 in flag2.
                        if ((app.btl_chr_flg2[attacker] & 0x20200) == 0)
                        {
                            app.other_flg &= -257;
                        }
                    }
                    // Effect 250 adds to a_dam_jojo_up once per attack, not per hit. The total is
                    // capped at 200; for example, 190 plus 20 is stored as 200.
                    effectValue = soubi_kouka_chk(app, attacker, 250);
                    if (effectValue != 0)
                    {
                        app.a_dam_jojo_up = (short)(app.a_dam_jojo_up + effectValue);
                        if (app.a_dam_jojo_up > 200)
                        {
                            app.a_dam_jojo_up = 200;
                        }
                    }
                    // A surviving target resets the draw position. If a player's hit landed on a
                    // target whose btl_chr_def is not -1, attack_hit_flg is cleared as well.
                    if (app.btl_chr_hp[typeIdx] > 0)
                    {
                        if (hitFlag && app.btl_chr_def[typeIdx] != -1 && attacker < app.btl_ply_max)
                        {
                            app.attack_hit_flg = false;
                        }
                        app.dam_draw_position = 0;
                    }
                    // If an animation timer is still running, the draw position becomes 1 and the
                    // hit check is rolled again for the next call. Otherwise a player with flag2
                    // bit 0x80000 passes to renkei_dam_set.
                    if (app.btlaniTime != 0)
                    {
                        app.dam_draw_position = 1;
                        atk_hit_chk(app, attacker, typeIdx, 1);
                        app.nor_atk_hit_flg[typeIdx] = app.attack_hit_flg;
                    }
                    else if (attacker < app.btl_ply_max && (app.btl_chr_flg2[attacker] & 0x80000) != 0 && app.btlaniTime == 0)
                    {
                        renkei_dam_set(app, typeIdx, attacker);
                    }
                    // The target is remembered for the next call. For an enemy, selUse gets its
                    // enemy-table index; for example, with btl_ply_max 4, slot 6 becomes 2.
                    app.Attack_Target = (short)typeIdx;
                    if (typeIdx >= app.btl_ply_max)
                    {
                        app.selUse = typeIdx - app.btl_ply_max;
                    }
                    // Once no animation is running the phase moves on. A landed hit first starts
                    // an 8-count damage animation, except when btl_effect is KEY_DIR_SC_DN.
                    if (app.btlaniTime == 0)
                    {
                        if (app.btl_effect != KEY_DIR_SC_DN && app.nor_atk_hit_flg[typeIdx] == true)
                        {
                            app.dam_ani_time = 8;
                        }
                        app.btl_pha = KEY_DIR_18;
                    }
                    break;
                }
            // Item use. item_effect_no_tbl is indexed by the held item's number: column 2 is a bit
            // set that chooses the effect, column 3 is its amount or selector, and column 4 is a
            // further selector.
            case 14:
                {
                    // Waits while an animation runs or the battle effect slot still holds an
                    // effect number.
                    if (app.btlaniTime != 0 || (app.battle_efe_idx != -1 && shared_data.efe_buff_data_efe_no[app.battle_efe_idx] != -1))
                    {
                        break;
                    }
                    app.attack_hit_flg = true;
                    // A target whose btl_chr_def is -1 ignores every item except one with bit
                    // 0x800000. A 0 is drawn, unless the current skill's type column is 1 or 2,
                    // and the phase ends.
                    if (app.btl_chr_def[idx] == -1 && (item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x800000) == 0)
                    {
                        if (skill_data_tbl[app.skillIdxSta][2] != 2 && skill_data_tbl[app.skillIdxSta][2] != 1)
                        {
                            dam_draw_req(app, idx, 0L, 0, KEY_DIR_6, 0);
                        }
                        app.btl_pha = KEY_DIR_18;
                        break;
                    }
                    // A dead target can only be revived. Items with the SYS_KEY_BUTTON_OFF bit
                    // revive with the amount from column 3; those with any 0x40080000 bit revive
                    // with 100. Any other item just ends the phase. The revival paths leave the
                    // phase unchanged here.
                    if (app.btl_chr_hp[idx] <= 0)
                    {
                        if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & SYS_KEY_BUTTON_OFF) != 0)
                        {
                            value = item_effect_no_tbl[app.have_item_list[app.itemIdx]][3];
                            revival_set(app, idx, value);
                        }
                        else if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x40080000) != 0)
                        {
                            revival_set(app, idx, 100);
                        }
                        else
                        {
                            app.btl_pha = KEY_DIR_18;
                        }
                        break;
                    }
                    // Puts the number position back to its first slot before any item result is
                    // drawn.
                    app.dam_draw_position = 0;
                    // btl_damage_point holding -1 together with no bit from 0x40480000 picks the
                    // non-damage effects. The phase is set first, and the SYS_KEY_BUTTON_OFF bit
                    // skips all of them. In the chain that follows, only the first matching bit
                    // applies, so the order of the tests decides the effect.
                    if (app.btl_damage_point == -1 && (item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x40480000) == 0)
                    {
                        app.btl_pha = KEY_DIR_18;
                        if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & SYS_KEY_BUTTON_OFF) == 0)
                        {
                            // Each of bits 0x1000, 0x2000, 0x4000 and 0x8000 raises one parameter
                            // by column 3, capped at KEY_DIR_11. Each applied raise delays the
                            // next by KEY_DIR_2; for example, with 0x1000 and 0x4000, the second
                            // starts at KEY_DIR_2.
                            if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0xF000) != 0)
                            {
                                int amount = item_effect_no_tbl[app.have_item_list[app.itemIdx]][3];
                                hitTime = 0;
                                if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x1000) != 0)
                                {
                                    para_chg_dat_set(app, idx, amount, 0, 1, 5, 5, KEY_DIR_SC_UP, KEY_DIR_11, 1);
                                    hitTime += KEY_DIR_2;
                                }
                                if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x2000) != 0)
                                {
                                    para_chg_dat_set(app, idx, amount, hitTime, 2, 5, 5, KEY_DIR_SC_DN, KEY_DIR_11, 1);
                                    hitTime += KEY_DIR_2;
                                }
                                if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x4000) != 0)
                                {
                                    para_chg_dat_set(app, idx, amount, hitTime, 0, 5, 5, 11, KEY_DIR_11, 1);
                                    hitTime += KEY_DIR_2;
                                }
                                if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x8000) != 0)
                                {
                                    para_chg_dat_set(app, idx, amount, hitTime, 3, 5, 5, 14, KEY_DIR_11, 1);
                                }
                            }
                            else if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x10000000) != 0)
                            {
                                // Raises all parameters by the column 3 amount at once.
                                int amount = item_effect_no_tbl[app.have_item_list[app.itemIdx]][3];
                                para_all_up_set(app, idx, amount, 0);
                            }
                            else if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x10000) != 0)
                            {
                                // Adds column 3 to the rare-drop bonus, capped at 100, then resets
                                // the battle target.
                                app.rare_percentage_up = (short)(app.rare_percentage_up + (short)item_effect_no_tbl[app.have_item_list[app.itemIdx]][3]);
                                if (app.rare_percentage_up > 100)
                                {
                                    app.rare_percentage_up = 100;
                                }
                                btl_target_reset(app);
                            }
                            else if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x200000) != 0)
                            {
                                // Adds the column 3 amount to the target's weapon heat gauge.
                                wep_heat_gauge_add(app, idx, item_effect_no_tbl[app.have_item_list[app.itemIdx]][3]);
                            }
                            else if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & SYS_KEY_BUTTON_ON) != 0)
                            {
                                value = item_effect_no_tbl[app.have_item_list[app.itemIdx]][3];
                            }
                            else if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & USER_KEY_BUTTON_MAX) != 0)
                            {
                                // Removes the minor status effects through stat_mini_reset.
                                stat_mini_reset(app, idx);
                            }
                            else if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & KEY_DIR_18) != 0)
                            {
                                // Clears only the status bits in mask 8192.
                                btl_statu_reset(app, idx, 8192);
                            }
                            else if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 4) != 0)
                            {
                                // Column 3 picks a flg3 flag. 262, 263, 310, 311 and 266 each
                                // first run ref_ere_del, then set a flag and put stat counter 7 at
                                // 99/99. 266 sets both flags of 262 and 263 (4194304 + 8388608 =
                                // 12582912).
                                if (item_effect_no_tbl[app.have_item_list[app.itemIdx]][3] == 262)
                                {
                                    ref_ere_del(app, idx);
                                    btl_chr_flg_set3(app, idx, 4194304);
                                    stat_counter_set(app, idx, 7, 99, 99);
                                }
                                else if (item_effect_no_tbl[app.have_item_list[app.itemIdx]][3] == 263)
                                {
                                    ref_ere_del(app, idx);
                                    btl_chr_flg_set3(app, idx, 8388608);
                                    stat_counter_set(app, idx, 7, 99, 99);
                                }
                                else if (item_effect_no_tbl[app.have_item_list[app.itemIdx]][3] == 310)
                                {
                                    ref_ere_del(app, idx);
                                    btl_chr_flg_set3(app, idx, 131072);
                                    stat_counter_set(app, idx, 7, 99, 99);
                                }
                                else if (item_effect_no_tbl[app.have_item_list[app.itemIdx]][3] == 311)
                                {
                                    ref_ere_del(app, idx);
                                    btl_chr_flg_set3(app, idx, 32768);
                                    stat_counter_set(app, idx, 7, 99, 99);
                                }
                                else if (item_effect_no_tbl[app.have_item_list[app.itemIdx]][3] == 266)
                                {
                                    ref_ere_del(app, idx);
                                    btl_chr_flg_set3(app, idx, 12582912);
                                    stat_counter_set(app, idx, 7, 99, 99);
                                }
                                else if (item_effect_no_tbl[app.have_item_list[app.itemIdx]][3] == 60 && (app.btl_chr_flg[idx] & 0x2000000) == 0 && (app.btl_chr_flg3[idx] & KEY_DIR_6) == 0)
                                {
                                    // 60 sets flg3 bit KEY_DIR_2 only if flag bit 0x2000000 and
                                    // the flg3 bits of KEY_DIR_6 are all clear; otherwise nothing
                                    // changes.
                                    btl_chr_flg_set3(app, idx, KEY_DIR_2);
                                }
                            }
                            else if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x800) != 0)
                            {
                                // Column 3 at 0 handles experience items. Column 4 values 0 and 1
                                // only mark exp_up_item_use and log a message. Any other value is
                                // added to btl_get_exp_bonus, capped at 9999999.
                                if (item_effect_no_tbl[app.have_item_list[app.itemIdx]][3] == 0)
                                {
                                    if (item_effect_no_tbl[app.have_item_list[app.itemIdx]][4] == 0)
                                    {
                                        btl_msg_log_set2(app, GTEXT.TEXT.no1156, KEY_DIR_MAX);
                                        app.exp_up_item_use[0] = true;
                                    }
                                    else if (item_effect_no_tbl[app.have_item_list[app.itemIdx]][4] == 1)
                                    {
                                        btl_msg_log_set2(app, GTEXT.TEXT.no1157, KEY_DIR_MAX);
                                        app.exp_up_item_use[1] = true;
                                    }
                                    else
                                    {
                                        app.btl_get_exp_bonus += item_effect_no_tbl[app.have_item_list[app.itemIdx]][4];
                                        if (app.btl_get_exp_bonus > 9999999)
                                        {
                                            app.btl_get_exp_bonus = 9999999;
                                        }
                                        btl_msg_log_set2(app, GTEXT.TEXT.no1158, KEY_DIR_MAX);
                                        app.exp_up_item_use[2] = true;
                                    }
                                }
                                else if (item_effect_no_tbl[app.have_item_list[app.itemIdx]][3] == 2)
                                {
                                    // Column 3 at 2 handles gold the same way: column 4 values 0
                                    // and 1 set a flag, and other values add to
                                    // btl_get_gold_bonus, capped at 9999999.
                                    if (item_effect_no_tbl[app.have_item_list[app.itemIdx]][4] == 0)
                                    {
                                        btl_msg_log_set2(app, GTEXT.TEXT.no1159, KEY_DIR_MAX);
                                        app.gold_up_item_use[0] = true;
                                    }
                                    else if (item_effect_no_tbl[app.have_item_list[app.itemIdx]][4] == 1)
                                    {
                                        btl_msg_log_set2(app, GTEXT.TEXT.no1160, KEY_DIR_MAX);
                                        app.gold_up_item_use[1] = true;
                                    }
                                    else
                                    {
                                        app.btl_get_gold_bonus += item_effect_no_tbl[app.have_item_list[app.itemIdx]][4];
                                        if (app.btl_get_gold_bonus > 9999999)
                                        {
                                            app.btl_get_gold_bonus = 9999999;
                                        }
                                        btl_msg_log_set2(app, GTEXT.TEXT.no1161, KEY_DIR_MAX);
                                        app.gold_up_item_use[2] = true;
                                    }
                                }
                                // The target is reset after either group, as after the rare-drop
                                // item.
                                btl_target_reset(app);
                            }
                            else if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x100000) != 0)
                            {
                                // Records the drop item's use and fixes the drop result for this
                                // battle.
                                drop_item_use_time_save(app);
                                app.btl_drop_kakutei_flg = true;
                            }
                            else
                            {
                                // Any other item clears the status bits named by its column 3
                                // mask.
                                btl_statu_reset(app, idx, item_effect_no_tbl[app.have_item_list[app.itemIdx]][3]);
                            }
                        }
                        // -268435457 is the complement of 0x10000000; only that flag bit of the
                        // acting unit is cleared. This path breaks here because the phase was
                        // already set above.
                        app.btl_chr_flg[app.btl_act_que_tbl[0]] &= -268435457;
                        break;
                    }
                    // Bit 2 shows btl_damage_point as a recovery number. If bit 1 is also set and
                    // the target's area is below 4, a second value is drawn first. It comes from
                    // item_heal_hmp_add_tbl, indexed by the item's data column 2 minus 14 (value
                    // 16 reads entry 2), and the recovery number follows KEY_DIR_2 later.
                    if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 2) != 0)
                    {
                        if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 1) != 0)
                        {
                            if (app.btl_chr_area[idx] < 4)
                            {
                                dam_draw_req(app, idx, item_heal_hmp_add_tbl[0][item_dat_tbl[app.have_item_list[app.itemIdx]][2] - 14], 0, KEY_DIR_6, 0);
                            }
                            app.dam_draw_position = 0;
                            dam_draw_req(app, idx, app.btl_damage_point, 1, KEY_DIR_26, KEY_DIR_2);
                        }
                        else
                        {
                            dam_draw_req(app, idx, app.btl_damage_point, 1, KEY_DIR_26, 0);
                        }
                    }
                    else if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x40080000) != 0)
                    {
                        // Any 0x40080000 bit clears status mask 48896 and the minor statuses. Bit
                        // 0x80000 also removes bad statuses. The target's maximum HP is drawn when
                        // its area is below 4.
                        btl_statu_reset(app, idx, 48896);
                        stat_mini_reset(app, idx);
                        if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x80000) != 0)
                        {
                            bad_stat_del(app, idx);
                        }
                        if (app.btl_chr_area[idx] < 4)
                        {
                            dam_draw_req(app, idx, app.btl_chr_hp_max[idx], 0, KEY_DIR_6, 0);
                        }
                        app.dam_draw_position = 0;
                    }
                    else if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x800000) != 0)
                    {
                        // Bit 0x800000 defeats certain enemies at once. Column 3 at 1 hits enemy
                        // numbers 160 to 165; column 3 at 0 hits 150 to 155 and 999. Animation
                        // timers are zeroed so the death shows right away.
                        if (idx >= app.btl_ply_max && app.btl_emy_no[idx - app.btl_ply_max] >= 160 && app.btl_emy_no[idx - app.btl_ply_max] < 166 && item_effect_no_tbl[app.have_item_list[app.itemIdx]][3] == 1)
                        {
                            app.attack_hit_flg = true;
                            app.btlaniTime = (app.dam_ani_time = 0);
                            app.turuhasi_flg = true;
                            btl_death_set(app, idx, 0);
                            btl_msg_log_set2(app, GTEXT.TEXT.no1162, 80);
                        }
                        else if (idx >= app.btl_ply_max && ((app.btl_emy_no[idx - app.btl_ply_max] >= 150 && app.btl_emy_no[idx - app.btl_ply_max] < 156) || app.btl_emy_no[idx - app.btl_ply_max] == 999) && item_effect_no_tbl[app.have_item_list[app.itemIdx]][3] == 0)
                        {
                            app.attack_hit_flg = true;
                            app.btlaniTime = (app.dam_ani_time = 0);
                            app.turuhasi_flg = true;
                            btl_death_set(app, idx, 0);
                            btl_msg_log_set2(app, GTEXT.TEXT.no1163, 80);
                        }
                        else
                        {
                            // Any other target takes exactly 1 damage. If non_death_chk returns 0,
                            // the amount is added to dam_keep_tbl with its sign flipped, and
                            // reaching the target's HP counts as an overkill.
                            app.btl_damage_point = 1L;
                            app.btl_damage_point = dam_draw_req(app, idx, app.btl_damage_point * -1L, KEY_DIR_8, KEY_DIR_14, 0);
                            if (non_death_chk(app, idx) == 0)
                            {
                                app.dam_keep_tbl[idx] += app.btl_damage_point * -1L;
                                if (app.btl_chr_hp[idx] <= app.dam_keep_tbl[idx])
                                {
                                    app.over_kill_num[idx]++;
                                }
                            }
                            if (app.btl_damage_point != 0L)
                            {
                                skl_combo_num_add(app, app.btl_act_que_tbl[0]);
                            }
                        }
                    }
                    else if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0xF000000) != 0)
                    {
                        // Bits 0x1000000 to 0x8000000 each lower one parameter (selectors 5, 6, 4
                        // and 7) by column 3, never below -25. Each applied change delays the next
                        // by KEY_DIR_2.
                        app.attack_hit_flg = true;
                        int amount = item_effect_no_tbl[app.have_item_list[app.itemIdx]][3];
                        hitTime = 0;
                        if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x1000000) != 0)
                        {
                            para_chg_dat_set(app, idx, amount * -1, hitTime, 5, 5, 5, KEY_DIR_2, -25, 1);
                            hitTime += KEY_DIR_2;
                        }
                        if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x2000000) != 0)
                        {
                            para_chg_dat_set(app, idx, amount * -1, hitTime, 6, 5, 5, KEY_DIR_3, -25, 1);
                            hitTime += KEY_DIR_2;
                        }
                        if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x4000000) != 0)
                        {
                            para_chg_dat_set(app, idx, amount * -1, hitTime, 4, 5, 5, KEY_DIR_1, -25, 1);
                            hitTime += KEY_DIR_2;
                        }
                        if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x8000000) != 0)
                        {
                            para_chg_dat_set(app, idx, amount * -1, hitTime, 7, 5, 5, KEY_DIR_4, -25, 1);
                        }
                    }
                    else if (app.btl_chr_area[idx] < 4)
                    {
                        // Otherwise btl_damage_point is shown as recovery, only for targets whose
                        // area is below 4.
                        dam_draw_req(app, idx, app.btl_damage_point, 0, KEY_DIR_26, 0);
                    }
                    // Every item path that reaches here ends the phase. The dead-target and -1
                    // paths broke out earlier.
                    app.btl_pha = KEY_DIR_18;
                    break;
                }
        }
    }
}
