/*
 * Resolves the end of a battle action and the bookkeeping around it. btl_act_end drains the
 * pending damage requests into HP and SP and applies the death, survival and hit-reaction rules.
 * It then passes at most one recorded target to btl_tuigeki_chk, which may build a follow-up
 * attack after resetting per-action tables. btl_target_set_sub fills btl_tag_set_tbl and redirects
 * reflected hits back to the actor, and btl_target_reset empties that table first.
 * get_kibako_item_set rolls a box or rock enemy's drop and caches it per battle, and
 * get_takara_set later pays it out or marks the enemy.
 */
using UnityEngine;
using UnityEngine.UI;

/****************************************************************************
システム系
*****************************************************************************/

public partial class gameSystem
{
    /// <summary>
    /// Animation names indexed by slot; btl_act_end passes entry 4 when ending the animation of a
    /// party member who is above a fifth of max HP and has no status bit in mask 0xBF00.
    /// </summary>
    public string[] anime_name_tbl;
    /******************************
    戦闘アクション終了
    *******************************/
    private void btl_act_end(GameLib app, int mode)
    {
        // In each req_dam_tbl row, [0] is the target battle index (-1 means the slot is free), [2]
        // is the request kind, and req_dam_tbl_num holds the signed amount. Indices below
        // btl_ply_max are party members; enemy tables are read at index minus btl_ply_max. Every
        // occupied slot that is visited is cleared after it is handled, whether or not anything
        // was applied.
        int i, num, dat;
        // Holds the first target in this pass that qualifies for a follow-up check. top_keep_flg
        // guards it so only the first one is kept, and -1 means none, in which case
        // btl_tuigeki_chk is not called.
        int top_idx_keep = -1;
        sbyte top_keep_flg = 0;

        // btl_target_reset keeps emy_attack_flg while the phase is 5. The cleanup at the end of
        // this method also requires btl_pha to still be 5.
        app.btl_pha = 5;
        /* 連携行動時 */
        if (app.bcombo_num_idx >= app.bcombo_num_max || app.bcombo_ply_flg == false)
        {
            // Requests are applied only once the combo has run out (or no combo is active) and
            // either the second combo flag is off or every entered action has been used. Otherwise
            // the table is left untouched for a later call.
            if (app.bcombo_ply_flg2 == false || app.koudou_use_idx >= app.koudou_nyuuryoku_idx)
            {
                /**** 実際に実行する部分 *****/
                for (i = 0; i < 3000; i++)
                {
                    // The scan covers all 3000 slots rather than stopping at dam_req_idx_max, so a
                    // free slot in the middle does not end the pass.
                    if (app.req_dam_tbl[i][0] != -1)
                    {   /* ダメージリキエストがある場合 */
                        // num keeps the HP from before this request so that the equipment survival
                        // check further down can require that the target had more than 1 HP.
                        num = app.btl_chr_hp[app.req_dam_tbl[i][0]];
                        // A request changes HP or SP here only when the target is alive, lacks
                        // BF_WEAK_ATTACK_HIT, and the kind is not KEY_DIR_6, KEY_DIR_14 or
                        // KEY_DIR_17. A KEY_DIR_6 request that fails this test goes to the
                        // self-destruct branch below. Every request, skipped or not, still reaches
                        // the follow-up check and is cleared.
                        if (app.btl_chr_hp[app.req_dam_tbl[i][0]] > 0 && (app.btl_chr_flg[app.req_dam_tbl[i][0]] & (int)SYS_FLAG_FLG.BF_WEAK_ATTACK_HIT) == 0 && app.req_dam_tbl[i][2] != KEY_DIR_6 && app.req_dam_tbl[i][2] != KEY_DIR_14 && app.req_dam_tbl[i][2] != KEY_DIR_17)
                        {   /* ダメージが設定されている場合 */
                            // Kinds other than 1 and the KEY_DIR_13/15/16/18 group change HP. Kind
                            // 1 and KEY_DIR_15 change SP in the next branch, and KEY_DIR_13, 16
                            // and 18 change neither value.
                            if (app.req_dam_tbl[i][2] != 1 && app.req_dam_tbl[i][2] != KEY_DIR_13 && app.req_dam_tbl[i][2] != KEY_DIR_16 && app.req_dam_tbl[i][2] != KEY_DIR_15 && app.req_dam_tbl[i][2] != KEY_DIR_18)
                            {   /* HP回復でも連撃でもない場合 */
                                // The amount is signed, so a negative value damages and a positive
                                // one heals. The result is clamped to 0..btl_chr_hp_max; for
                                // example, 30 HP with -50 becomes 0, and 90 of 100 with +25
                                // becomes 100.
                                app.btl_chr_hp[app.req_dam_tbl[i][0]] += (int)app.req_dam_tbl_num[i];
                                if (app.btl_chr_hp[app.req_dam_tbl[i][0]] > app.btl_chr_hp_max[app.req_dam_tbl[i][0]])
                                {
                                    app.btl_chr_hp[app.req_dam_tbl[i][0]] = app.btl_chr_hp_max[app.req_dam_tbl[i][0]];
                                }
                                if (app.btl_chr_hp[app.req_dam_tbl[i][0]] < 0)
                                {
                                    app.btl_chr_hp[app.req_dam_tbl[i][0]] = 0;
                                }
                                if (app.req_dam_tbl[i][0] >= app.btl_ply_max)
                                {
                                    // An enemy is put back to full HP right after the change when
                                    // scr_hensu[478] is 215 or its enemy number is 999. Such an
                                    // enemy therefore cannot be brought to 0 by this path.
                                    if (app.scr_hensu[478] == 215 || app.btl_emy_no[app.req_dam_tbl[i][0] - app.btl_ply_max] == 999 ||
                                        app.btl_emy_no[app.req_dam_tbl[i][0] - app.btl_ply_max] == 999 || app.btl_emy_no[app.req_dam_tbl[i][0] - app.btl_ply_max] == 999 || app.btl_emy_no[app.req_dam_tbl[i][0] - app.btl_ply_max] == 999)
                                    {
                                        app.btl_chr_hp[app.req_dam_tbl[i][0]] = app.btl_chr_hp_max[app.req_dam_tbl[i][0]];
                                    }
                                }

                                // The hit reaction and the box check below apply only to damage,
                                // never to healing.
                                if (app.req_dam_tbl_num[i] < 0)
                                {
                                    // The facing vector is reset to 0 and the stored scale
                                    // reapplied only when the other_flg bit USER_KEY_BUTTON_MAX is
                                    // clear, the target has no HIT_FRONT flag, its displayed HP is
                                    // still above 0 and its vector is nonzero. A party member's
                                    // object is found through scr_hensu[1211 + idx]; an enemy's
                                    // object is 8 plus its enemy offset.
                                    if ((app.other_flg & USER_KEY_BUTTON_MAX) == 0 && (app.btl_chr_flg[app.req_dam_tbl[i][0]] & (int)SYS_FLAG_FLG.HIT_FRONT) == 0 && app.btl_chr_hp_write[app.req_dam_tbl[i][0]] > 0 && app.btl_chr_vector[app.req_dam_tbl[i][0]] != 0)
                                    {
                                        app.btl_chr_vector[app.req_dam_tbl[i][0]] = 0;
                                        if (app.req_dam_tbl[i][0] < app.btl_ply_max)
                                        {
                                            M_postScale(app.scr_hensu[1211 + app.req_dam_tbl[i][0]], app.btl_chr_scale[app.req_dam_tbl[i][0], 0],
                                                     app.btl_chr_scale[app.req_dam_tbl[i][0], 1], app.btl_chr_scale[app.req_dam_tbl[i][0], 2]);
                                            for (int i2 = 0; i2 < 1; i2++)
                                            {
                                                // The paired object at KEY_DIR_1 past the member's
                                                // object index also has its scale reset, but only
                                                // when that object exists.
                                                if (GSYS.cobj_data_obj[KEY_DIR_1 + app.scr_hensu[1211 + app.req_dam_tbl[i][0]] + i2] != null)
                                                {
                                                    btl_nakama_scale_reset(app, app.scr_hensu[1211 + app.req_dam_tbl[i][0]] + i2, app.req_dam_tbl[i][0],
                                                        app.btl_nakama_scale[app.req_dam_tbl[i][0], 0], app.btl_nakama_scale[app.req_dam_tbl[i][0], 1], app.btl_nakama_scale[app.req_dam_tbl[i][0], 2]);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            M_postScale(8 + app.req_dam_tbl[i][0] - app.btl_ply_max, app.btl_chr_scale[app.req_dam_tbl[i][0], 0],
                                                     app.btl_chr_scale[app.req_dam_tbl[i][0], 1], app.btl_chr_scale[app.req_dam_tbl[i][0], 2]);

                                        }
                                    }

                                    // An enemy hit by a non-DRAIN request is passed to
                                    // hako_break_chk when its monster_dat_tbl entry at KEY_DIR_6
                                    // has the SYS_KEY_BUTTON_ON bit and its box is not yet open.
                                    if (app.req_dam_tbl[i][0] >= app.btl_ply_max && app.req_dam_tbl[i][2] != (int)REQUEST_TARGET.DRAIN && app.req_dam_tbl[i][0] >= app.btl_ply_max && ((app.monster_dat_tbl[app.req_dam_tbl[i][0] - app.btl_ply_max][KEY_DIR_6] & SYS_KEY_BUTTON_ON) != 0) && app.kibako_open_chr_flg[app.req_dam_tbl[i][0] - app.btl_ply_max] == false)
                                    {
                                        hako_break_chk(app, app.req_dam_tbl[i][0]);
                                    }
                                }

                                // The displayed HP copies the final value, so it reflects both the
                                // clamp and the full-restore case above.
                                app.btl_chr_hp_write[app.req_dam_tbl[i][0]] = app.btl_chr_hp[app.req_dam_tbl[i][0]];
                            }
                            else if (app.req_dam_tbl[i][2] != KEY_DIR_13 && app.req_dam_tbl[i][2] != KEY_DIR_16 && app.req_dam_tbl[i][2] != KEY_DIR_18)
                            {/* 気力ダメージの場合 */
                                // SP uses the same signed add as HP, is clamped to
                                // 0..btl_chr_sp_max, and the result is mirrored into
                                // btl_chr_sp_write.
                                app.btl_chr_sp[app.req_dam_tbl[i][0]] += (int)app.req_dam_tbl_num[i];

                                if (app.btl_chr_sp[app.req_dam_tbl[i][0]] > app.btl_chr_sp_max[app.req_dam_tbl[i][0]])
                                {
                                    app.btl_chr_sp[app.req_dam_tbl[i][0]] = app.btl_chr_sp_max[app.req_dam_tbl[i][0]];
                                }
                                if (app.btl_chr_sp[app.req_dam_tbl[i][0]] < 0)
                                {
                                    app.btl_chr_sp[app.req_dam_tbl[i][0]] = 0;
                                }
                                app.btl_chr_sp_write[app.req_dam_tbl[i][0]] = app.btl_chr_sp[app.req_dam_tbl[i][0]];
                            }

                            // A target that was already at 0 never gets here because the outer
                            // test needs HP above 0. One brought to 0 by this request does, after
                            // either the HP or the SP branch.
                            if (app.btl_chr_hp[app.req_dam_tbl[i][0]] <= 0)
                            {
                                // DRAIN never kills; the target is left at 1 HP.
                                if (app.req_dam_tbl[i][2] == (int)REQUEST_TARGET.DRAIN)
                                {
                                    app.btl_chr_hp[app.req_dam_tbl[i][0]] = 1;
                                    app.btl_chr_hp_write[app.req_dam_tbl[i][0]] = 1;
                                }
                                else if (non_death_chk(app, app.req_dam_tbl[i][0]) != 0 || (num > 1 && (soubi_kouka_chk_sub(app, app.req_dam_tbl[i][0], 116, 1) != 0)))
                                { /* 復活フラグ */
                                    // The target stays at 1 HP when non_death_chk is nonzero, or
                                    // when equipment effect 116 applies and the target had more
                                    // than 1 HP before the hit. For example, 5 HP taking 9
                                    // survives at 1, but 1 HP taking 9 dies unless non_death_chk
                                    // applies.
                                    app.btl_chr_hp[app.req_dam_tbl[i][0]] = 1;
                                    app.btl_chr_hp_write[app.req_dam_tbl[i][0]] = 1;
                                }
                                else
                                {
                                    // Otherwise btl_death_set applies the defeated state.
                                    btl_death_set(app, app.req_dam_tbl[i][0], 0);
                                }
                            }
                            if (app.req_dam_tbl[i][0] < app.btl_ply_max)
                            {
                                // A party member's SP is written into the short scr_hensu slot at
                                // 571 plus the id held in scr_hensu[1211 + idx], keeping that
                                // stored SP in step with the battle value.
                                app.scr_hensu[571 + app.scr_hensu[1211 + app.req_dam_tbl[i][0]]] = (short)app.btl_chr_sp[app.req_dam_tbl[i][0]];
                            }
                        }
                        else if (app.req_dam_tbl[i][2] == KEY_DIR_6)
                        {
                            /* 自爆攻撃の場合 */
                            app.btl_chr_sp[app.req_dam_tbl[i][0]] += (int)app.req_dam_tbl_num[i];
                            // The self-destruct SP change is floored at 0 and, for party members,
                            // copied to scr_hensu like the other SP path. It runs even for a dead
                            // or flagged target, because it is reached whenever the apply test
                            // above failed.
                            if (app.btl_chr_sp[app.req_dam_tbl[i][0]] < 0)
                            {
                                app.btl_chr_sp[app.req_dam_tbl[i][0]] = 0;
                            }
                            if (app.req_dam_tbl[i][0] < app.btl_ply_max)
                            {
                                app.scr_hensu[571 + app.scr_hensu[1211 + app.req_dam_tbl[i][0]]] = (short)app.btl_chr_sp[app.req_dam_tbl[i][0]];
                            }
                        }

                        /* 突撃ができる条件のチェック */
                        if (app.req_dam_tbl[i][2] == (int)REQUEST_TARGET.ANIME || app.nor_atk_heel_flg || app.req_dam_tbl[i][2] == 6)
                        {
                            // Follow-up selection needs a request of kind ANIME or 6, or a pending
                            // nor_atk_heel_flg, and only PLAYER commands take part. The next test
                            // also requires the actor and the target to be on opposite sides of
                            // btl_ply_max, unless atk_tuigeki_flg shows a follow-up already in
                            // progress.
                            if (app.btl_com_dat == (int)COM_COM.PLAYER)
                            {
                                if ((app.btl_act_que_tbl[0] < app.btl_ply_max && app.req_dam_tbl[i][0] >= app.btl_ply_max) ||
                                    (app.btl_act_que_tbl[0] >= app.btl_ply_max && app.req_dam_tbl[i][0] < app.btl_ply_max) || app.atk_tuigeki_flg)
                                {
                                    //突撃チェック
                                    if (atk_hani_chg_soubi_chk(app, app.btl_act_que_tbl[0], -1) != 0)
                                    {
                                        // When atk_hani_chg_soubi_chk is nonzero, a follow-up
                                        // carried over from an earlier pass locks in
                                        // keep_tuigeki_idx and ends the chain. Otherwise a target
                                        // that is defeated or flagged BF_WEAK_ATTACK_HIT is
                                        // recorded (first one only), listed once in
                                        // tuigeki_tag_keep, and atk_tuigeki_flg is set for a later
                                        // pass. Clearing the other_flg bit KEY_DIR_18 undoes the
                                        // mark that btl_tuigeki_chk sets.
                                        if (top_keep_flg == 0 && app.atk_tuigeki_flg == true)
                                        {
                                            top_idx_keep = app.keep_tuigeki_idx;
                                            app.other_flg &= ~KEY_DIR_18;
                                            top_keep_flg = 1;
                                            app.atk_tuigeki_flg = false;
                                        }
                                        else if (app.btl_chr_hp[app.req_dam_tbl[i][0]] <= 0 || (((uint)app.btl_chr_flg[app.req_dam_tbl[i][0]] & (int)SYS_FLAG_FLG.BF_WEAK_ATTACK_HIT) != 0))
                                        {
                                            if (top_keep_flg == 0)
                                            {
                                                top_idx_keep = app.req_dam_tbl[i][0];
                                                app.other_flg &= ~KEY_DIR_18;
                                                top_keep_flg = 1;
                                            }
                                            app.keep_tuigeki_idx = (sbyte)app.req_dam_tbl[i][0];
                                            // This is a linear duplicate scan. dat equals
                                            // tuigeki_tag_keep_idx only when the target is not
                                            // already in the list, so each target is appended at
                                            // most once.
                                            for (dat = 0; dat < app.tuigeki_tag_keep_idx; dat++)
                                            {
                                                if (app.tuigeki_tag_keep[dat] == app.req_dam_tbl[i][0])
                                                {
                                                    break;
                                                }
                                            }
                                            if (dat == app.tuigeki_tag_keep_idx)
                                            {
                                                app.tuigeki_tag_keep[app.tuigeki_tag_keep_idx++] = app.req_dam_tbl[i][0];
                                            }
                                            app.atk_tuigeki_flg = true;
                                        }
                                    }
                                    else if (top_keep_flg == 0)
                                    {
                                        top_idx_keep = app.req_dam_tbl[i][0];
                                        app.other_flg &= ~KEY_DIR_18;
                                        top_keep_flg = 1;
                                    }
                                }
                            }

                            // The heal flag is cleared once any of the three kinds is seen, even
                            // when no target was recorded.
                            app.nor_atk_heel_flg = false;
                        }
                        // Resetting the row returns it to the free state that the top of this loop
                        // tests for.
                        app.req_dam_tbl[i][0] = -1;
                        app.req_dam_tbl[i][1] = 0;
                        app.req_dam_tbl_num[i] = 0;
                        app.req_dam_tbl[i][2] = 0;
                    }
                }
                // The counters tied to the drained table are reset before any follow-up is started
                // from the recorded target.
                app.dam_req_idx_max = 0;
                app.stan_chk_dam_idx = -1;
                app.tuigeki_set_flg = false;

                if (top_idx_keep != -1)
                {
                    btl_tuigeki_chk(app, top_idx_keep);
                }

                // Each living party member in an area below 4 that lacks BF_NOT_ANIME_CHG has its
                // animation refreshed.
                for (i = 0; i < app.btl_chr_max; i++)
                {
                    if (app.btl_chr_hp_write[i] > 0 && i < app.btl_ply_max && (app.btl_chr_flg[i] & (int)SYS_FLAG_FLG.BF_NOT_ANIME_CHG) == 0 && app.btl_chr_area[i] < 4)
                    {
                        // A member with any status bit in mask 0xBF00, or with HP below a fifth of
                        // max, gets animation request 4. Integer division is used, so a max of 103
                        // gives a threshold of 20. The next test is the exact complement and ends
                        // anime_name_tbl[4] on both the member's object and its companion object.
                        if ((app.btl_chr_stat[i] & 0xBF00) != 0 || (app.btl_chr_hp[i] < app.btl_chr_hp_max[i] / 5))
                        {
                            btl_animation_req(app.scr_hensu[1211 + i], 4, 0, 0, 0);
                        }

                        // 行動不能ステータスが無く、HPが5分の1以上なら歩行アニメ
                        if ((app.btl_chr_stat[i] & 0xBF00) == 0 && (app.btl_chr_hp[i] >= app.btl_chr_hp_max[i] / 5))
                        {
                            obj_ani_end_set(app, app.scr_hensu[1211 + i], anime_name_tbl[4]);
                            obj_nakama_ani_end_set(app, app.scr_hensu[1211 + i], anime_name_tbl[4]);
                        }
                    }
                }
            }
        }

        // The cleanup runs only for modes other than 1 and while btl_pha is still 5.
        if (mode != 1 && app.btl_pha == 5)
        {
            // The actor keeps BF_DOUBLE_ATTACK_REQ while the other_flg bit KEY_DIR_2 is set;
            // otherwise that flag is removed.
            if ((app.other_flg & KEY_DIR_2) == 0)
            {
                app.btl_chr_flg[app.btl_act_que_tbl[0]] &= ~(int)SYS_FLAG_FLG.BF_DOUBLE_ATTACK_REQ;
            }

            // HIT_CHK, HIT_GUARD and NAKAMA_KAIGETU are per-hit marks, cleared for every character
            // so the next action starts without them.
            for (i = 0; i < app.btl_chr_max; i++)
            {
                app.btl_chr_flg[i] &= ~((int)SYS_FLAG_FLG.HIT_CHK | (int)SYS_FLAG_FLG.HIT_GUARD);
                app.btl_chr_flg2[i] &= ~(int)SYS_FLAG_FLG.NAKAMA_KAIGETU;
            }
            app.other_flg &= ~SYS_KEY_BUTTON_ON;
            nor_atk_flg_reset(app);

            // dam_req_idx_max is reset here only when no combo step remains, matching the guard at
            // the top of the method.
            if (app.bcombo_num_idx >= app.bcombo_num_max || app.bcombo_ply_flg == false)
            {
                app.dam_req_idx_max = 0;
            }
        }
        // The party status redraw is requested on every path through this method, including when
        // nothing was applied.
        app.ply_stat_draw_flg = 1;
    }


    /******************************
    状態異常チェック（行動不可能）
    *******************************/
    int skl_stan_chk_sub(GameLib app)
    {
        int flg = 0;

        return flg;
    }

    int skill_use_chk(GameLib app)
    {
        // Returns 1 when the current action counts as a skill, otherwise 0. For a party actor,
        // main_koudou_data[0,1] must equal COM_ACT.SKILL. For an enemy actor, the current command
        // must be PLAYER_SKILL or PLAYER_MAGIC.
        int cnt = 0;
        if (app.btl_act_que_tbl[0] < app.btl_ply_max)
        {
            if (app.main_koudou_data[0, 1] == (int)COM_ACT.SKILL)
            {
                cnt = 1;
            }
        }
        else if (app.btl_com_dat == (int)COM_COM.PLAYER_SKILL || app.btl_com_dat == (int)COM_COM.PLAYER_MAGIC)
        {
            cnt = 1;
        }

        return cnt;
    }

    // 対象が味方か敵か
    private int chr_grp_chk(GameLib app, int idx, int idx2)
    {
        // Returns 1 when both indices fall on the same side of btl_ply_max, and 0 otherwise. With
        // btl_ply_max 4, for example, indices 1 and 3 give 1, while 2 and 5 give 0.
        int fg = 0;

        if ((idx < app.btl_ply_max && idx2 < app.btl_ply_max) || (idx >= app.btl_ply_max && idx2 >= app.btl_ply_max))
        {
            fg = 1;
        }

        return fg;
    }

    void get_kibako_item_set(GameLib app, int idx)
    {
        // idx is an enemy slot counted from 0 among enemies, not a battle index. Character flags
        // for it are therefore read at idx + btl_ply_max.
        int i, dat = 0;
        int	dat2=0;
        int	hosei=0;
        int num;
        int btl_flg = 0;
        
        // btl_flg selects the cache column for the current mayose battle; ordinary battles use
        // column 0.
        if(app.mayose_btl_flg==true)
        {
            btl_flg = app.mayose_btl_chk;
        }

        // hosei is added to the chance that the box is empty, further down.
        hosei = soubi_kouka_chk(app, -1, 181);
        // -1 in both drop slots means no item. Enemy numbers below 150 keep these cleared
        // defaults.
        app.takara_item_idx[idx, 0] = -1;
        app.takara_item_idx[idx, 1] = -1;
        app.takara_kara_flg[idx] = false;

        if (app.btl_emy_no[idx] >= 150 && app.btl_emy_no[idx] < 160)
        {
            dat2 = app.btl_emy_no[idx] - 150;
            // The roll is 0..999. LAST_TAG_SET doubles it and equipment effect 156 adds to it, and
            // the result is then capped at 999.
            num = srnd(app) % 1000;

            if ((app.btl_chr_flg2[idx + app.btl_ply_max] & (int)SYS_FLAG_FLG.LAST_TAG_SET) != 0)
            {
                num *= 2;
            }

            num += soubi_kouka_chk(app, -1, 156);
            if (num >= 1000)
            {
                num = 999;
            }
            // Each takara_tbl row holds pairs of item and weight, and weights are summed until the
            // roll falls below the running total. With row {10,600,11,300,12,100} and a roll of
            // 700, the second pair wins: slot 0 gets 11 and slot 1 the next item, 12. If the last
            // pair wins, slot 1 repeats it. If the weights total 999 or less, a high roll picks
            // nothing.
            int tekiou_max = takara_tbl[dat2].Length / 2;

            for (i = 0; i < tekiou_max; i++)
            {
                dat += takara_tbl[dat2][i * 2 + 1];
                if (num < dat)
                {
                    app.takara_item_idx[idx, 0] = takara_tbl[dat2][i * 2];
                    i++;
                    if (i >= tekiou_max)
                    {
                        i = tekiou_max - 1;
                    }
                    app.takara_item_idx[idx, 1] = takara_tbl[dat2][i * 2];
                    break;
                }

            }

            // This is an independent 0..99 roll. The box is empty when the roll falls below
            // kara_percent plus hosei; for example, 20 plus 5 gives 25 chances in 100.
            if (srnd(app) % 100 < (kara_percent[dat2] + hosei))
            {
                app.takara_kara_flg[idx] = true;
            }
        }
        else if (app.btl_emy_no[idx] >= 160)
        {
            // Rows for enemy numbers 160 and up start at index 0, so number 160 uses iwa_tbl[0]
            // and kara_percent[0].
            dat2 = app.btl_emy_no[idx] - 160;

            // A fixed 25-in-100 roll puts item 371 in both slots and skips the table.
            if (srnd(app) % 100 < 25)
            {//地龍脈
                app.takara_item_idx[idx, 0] = 371;
                app.takara_item_idx[idx, 1] = 371;
            }
            else
            {
                // Uses the same weighted pick on a 0..499 scale. LAST_TAG_SET doubles the roll,
                // effect 156 counts half (integer division), and the cap is 499.
                num = srnd(app) % 500;
                if ((app.btl_chr_flg2[idx + app.btl_ply_max] & (int)SYS_FLAG_FLG.LAST_TAG_SET) != 0)
                {
                    num *= 2;
                }

                num += soubi_kouka_chk(app, -1, 156) / 2;

                if (num >= 500)
                {
                    num = 499;
                }
                int tekiou_max = iwa_tbl[dat2].Length / 2;

                for (i = 0; i < tekiou_max; i++)
                {
                    dat += iwa_tbl[dat2][i * 2 + 1];
                    if (num < dat)
                    {
                        app.takara_item_idx[idx, 0] = iwa_tbl[dat2][i * 2];
                        i++;
                        if (i >= tekiou_max)
                        {
                            i = tekiou_max - 1;
                        }
                        app.takara_item_idx[idx, 1] = iwa_tbl[dat2][i * 2];
                        break;
                    }

                }
            }
            // Both branches index kara_percent by dat2, whether it was offset from 150 or from
            // 160.
            if (srnd(app) % 100 < (kara_percent[dat2] + hosei))
            {
                app.takara_kara_flg[idx] = true;
            }                
        }

        // On a first attempt (no battle retry, and either no mayose retry or a mayose battle
        // beyond the one last kept), the fresh roll is saved to the cache. On a retry, the cached
        // result overwrites the fresh roll, so a retried battle yields the same drop and empty
        // flag.
        if (app.btl_retry_flg == 0 && (app.mayose_btl_retry_flg == false || app.mayose_btl_chk_keep < app.mayose_btl_chk))
        {
            app.takara_item_idx_kp[idx, btl_flg] = app.takara_item_idx[idx, 0];
            app.takara_item_idx_kp2[idx, btl_flg] = app.takara_item_idx[idx, 1];
            app.takara_kara_flg_kp[idx, btl_flg] = app.takara_kara_flg[idx];
        }
        else
        {
            app.takara_item_idx[idx, 0] = app.takara_item_idx_kp[idx, btl_flg];
            app.takara_item_idx[idx, 1] = app.takara_item_idx_kp2[idx, btl_flg];
            app.takara_kara_flg[idx] = app.takara_kara_flg_kp[idx, btl_flg];
        }
    }

    void get_takara_set(GameLib app, int idx, int mode)
    {
        // hosei picks which rolled slot is paid. Slot 1 is used when takara_rare_lv_up_flg is set,
        // mode is nonzero and a 0..99 roll falls below KEY_DIR_26; otherwise slot 0 is used. idx
        // is a battle index, so enemy tables are read at idx - btl_ply_max.
        int hosei = 0;

        if (app.takara_rare_lv_up_flg == true && srnd(app) % 100 < KEY_DIR_26 && mode != 0)
        {
            hosei = 1;
        }

        // The payout branch runs when this enemy's takara_kara_flg is set or turuhasi_flg is set.
        // The else branch only shows a message.
        if (app.takara_kara_flg[idx - app.btl_ply_max] == true || app.turuhasi_flg == true)
        {
            if (mode == 0)
            {
                // In either branch, mode 0 only sets BF_WEAK_ATTACK_HIT, which btl_act_end and
                // btl_tuigeki_chk treat like a defeated target.
                app.btl_chr_flg[idx] |= (int)SYS_FLAG_FLG.BF_WEAK_ATTACK_HIT;
            }
            else
            {
                //地龍脈
                if (app.takara_item_idx[idx - app.btl_ply_max, hosei] == 371)
                {
                    // Item 371 adds a fixed 10 to btl_shouhi_agp_num, capped so that kakin_dat_get
                    // plus it never exceeds 99999. With 99995 held and 0 pending, for example, the
                    // pending amount becomes 4.
                    int earth_num = 10;
                    int num = srnd(app) % (app.btl_emy_no[idx - app.btl_ply_max] - 160 + 1);
                    btl_msg_log_set(app, item_nam_tbl[app.takara_item_idx[idx - app.btl_ply_max, hosei]], GTEXT.TEXT.no1284, 80);


                    app.btl_shouhi_agp_num += earth_num;

                    if (kakin_dat_get(app) + app.btl_shouhi_agp_num > 99999)
                    {
                        app.btl_shouhi_agp_num = 99999 - kakin_dat_get(app);
                    }
                }
                // 武器
                else if (app.takara_item_idx[idx - app.btl_ply_max, hosei] >= 90 && app.takara_item_idx[idx - app.btl_ply_max, hosei] < 170)
                {
                    int bag_idx;
                    // Items 90..169 are weapons given through btl_wep_get. A return of -1 shows
                    // the plain item name with one message; otherwise the name of the bag entry is
                    // shown with another.
                    bag_idx = btl_wep_get(app, app.takara_item_idx[idx - app.btl_ply_max, hosei], app.scr_hensu[899], 1, 0, 0);
                    if (bag_idx == -1)
                    {
                        btl_msg_log_set(app, item_nam_tbl[app.takara_item_idx[idx - app.btl_ply_max, hosei]], GTEXT.TEXT.no1285, 80);
                    }
                    else
                    {
                        btl_msg_log_set(app, get_have_wep_name_code(app, bag_idx, 2), GTEXT.TEXT.no1286, 80);
                    }
                }
                // アイテム
                else
                {
                    // Enemies numbered 160 and up use a different pickup message from the 150..159
                    // boxes.
                    if (app.btl_emy_no[idx - app.btl_ply_max] >= 160)
                    {
                        btl_msg_log_set(app, item_nam_tbl[app.takara_item_idx[idx - app.btl_ply_max, hosei]], GTEXT.TEXT.no1287, 80);
                    }
                    else
                    {
                        btl_msg_log_set(app, item_nam_tbl[app.takara_item_idx[idx - app.btl_ply_max, hosei]], GTEXT.TEXT.no1288, 80);
                    }

                    // Item 387 calls daily_stamp_add instead of going into the bag. Other items
                    // are added only when fewer than 99 are held, so a full stack still shows the
                    // message but gains nothing.
                    if (app.takara_item_idx[idx - app.btl_ply_max, hosei] == 387)
                    {
                        daily_stamp_add(app);
                    }
                    else if (app.takara_item_idx[idx - app.btl_ply_max, hosei] != -1 && get_have_item_num(app, app.takara_item_idx[idx - app.btl_ply_max, hosei], 0) < 99)
                    {
                        item_chk(app, app.takara_item_idx[idx - app.btl_ply_max, hosei], 1);
                    }
                }
                // Message display time and kaiwa_flg are set after every payout type.
                app.moji_time = 80;
                app.kaiwa_flg = true;
            }
        }
        else
        {
            if (mode == 0)
            {
                app.btl_chr_flg[idx] |= (int)SYS_FLAG_FLG.BF_WEAK_ATTACK_HIT;
            }
            else
            {
                if (app.btl_emy_no[idx - app.btl_ply_max] >= 160)
                {
                    btl_msg_log_set2(app, GTEXT.TEXT.no1289, 80);
                }
                else
                {
                    btl_msg_log_set2(app, GTEXT.TEXT.no1290, 80);
                }
                // The no-item message uses KEY_DIR_ANA_ALL as its display time instead of 80.
                app.moji_time = KEY_DIR_ANA_ALL;
                app.kaiwa_flg = true;
            }
        }
    }

    /******************************
    ステータス一部回復
    idx		:キャラＩＤ
    flg		:回復内容フラグ
    *******************************/
    void btl_statu_reset(GameLib app, int idx, int flg)
    {
        // Clears the status bits in flg through btl_stat_flg_set, then handles each bit
        // independently, so one call can clear several. SYS_KEY_BUTTON_OFF,
        // SYS_KEY_BUTTON_MOVE_END, 0x1000, 0x800 and 0x8000 zero counters 1, 2, 6, 4 and 5
        // respectively.
        btl_stat_flg_set(app, idx, flg, 1);

        if ((flg & SYS_KEY_BUTTON_OFF) != 0)
        {
            stat_counter_set(app, idx, 1, 0, 0);
        }
        if ((flg & SYS_KEY_BUTTON_MOVE_END) != 0)
        {
            stat_counter_set(app, idx, 2, 0, 0);
        }
        if ((flg & 0x1000) != 0)
        {
            stat_counter_set(app, idx, 6, 0, 0);
        }
        if ((flg & 0x2000) != 0)
        {
            // Bit 0x2000 also sets animator speed back to ply_speed before zeroing counter
            // KEY_DIR_18. For a party member this covers its own object and the paired object at
            // KEY_DIR_1 past it; for an enemy it covers object 8 plus its offset. Missing objects
            // are skipped.
            if (idx < app.btl_ply_max)
            {
                if (GSYS.cobj_data_obj[app.scr_hensu[1211 + idx]] != null)
                {
                    GSYS.obj_animator[app.scr_hensu[1211 + idx]].speed = 1.0f * ply_speed;
                }
                for (int j = 0; j < 1; j++)
                {
                    if (GSYS.cobj_data_obj[KEY_DIR_1 + app.scr_hensu[1211 + idx] + j] != null)
                    {
                        GSYS.obj_animator[KEY_DIR_1 + app.scr_hensu[1211 + idx] + j].speed = 1.0f * ply_speed;
                    }
                }
            }
            else
            {
                if (GSYS.cobj_data_obj[8 + idx - app.btl_ply_max] != null)
                {
                    GSYS.obj_animator[8 + idx - app.btl_ply_max].speed = 1.0f * ply_speed;
                }
            }
            stat_counter_set(app, idx, KEY_DIR_18, 0, 0);
        }
        if ((flg & 0x800) != 0)
        {
            stat_counter_set(app, idx, 4, 0, 0);
        }
        if ((flg & 0x8000) != 0)
        {
            stat_counter_set(app, idx, 5, 0, 0);
        }
        // Stat boosts are reset as follows: KEY_DIR_3 clears btl_chr_add_agl, KEY_DIR_20 clears
        // btl_chr_add_str, 0x04 or 0x40 clears btl_chr_add_def, and 0x08 or 0x80 clears both
        // btl_chr_add_mnd and btl_chr_add_mdef.
        if ((flg & KEY_DIR_3) != 0)
        {
            app.btl_chr_add_agl[idx] = 0;
        }
        if ((flg & KEY_DIR_20) != 0)
        {
            app.btl_chr_add_str[idx] = 0;
        }
        if ((flg & (0x04 + 0x40)) != 0)
        {
            app.btl_chr_add_def[idx] = 0;
        }
        if ((flg & (0x08 + 0x80)) != 0)
        {
            app.btl_chr_add_mnd[idx] = 0;
            app.btl_chr_add_mdef[idx] = 0;
        }
    }

    /******************************
    追撃可能チェック
    *******************************/
    void btl_tuigeki_chk(GameLib app, int idx)
    {
        int flg = 0;

        // A follow-up is considered only when idx is defeated or flagged BF_WEAK_ATTACK_HIT, the
        // other_flg bit KEY_DIR_SHARP is clear, and a 0..99 roll falls below datk_rand_get for the
        // actor; a value of 30, for example, gives 30 chances in 100.
        if (app.btl_chr_hp[idx] <= 0 || (app.btl_chr_flg[idx] & (int)SYS_FLAG_FLG.BF_WEAK_ATTACK_HIT ) != 0)
        {
            if (((app.other_flg & KEY_DIR_SHARP) == 0) && (srnd(app) % 100 < datk_rand_get(app,app.btl_act_que_tbl[0])))
            {
                // flg starts as living_chr_get(app, 1). Opened boxes are then subtracted: those
                // numbered 150..159 only when their btl_chr_agl is 0, and every other opened one
                // always. The follow-up continues only if the result is nonzero.
                flg = living_chr_get(app, 1);

                if (app.kibako_open_flg == true)
                {
                    for (int j = app.btl_ply_max; j < app.btl_chr_max; j++)
                    {
                        if (app.kibako_open_chr_flg[j - app.btl_ply_max] == true)
                        {
                            if (app.btl_emy_no[j - app.btl_ply_max] >= 150 && app.btl_emy_no[j - app.btl_ply_max] < 160)
                            {
                                if (app.btl_chr_agl[j] == 0)
                                {
                                    flg--;
                                }
                            }
                            else
                            {
                                flg--;
                            }
                        }
                    }
                }

                if (flg != 0)
                {
                    // Each target collected in tuigeki_tag_keep, or idx alone when the list is
                    // empty, gets requests for alpha 0 and for x scale 0 with y scale doubled,
                    // over KEY_DIR_28. The list is then emptied.
                    if (app.tuigeki_tag_keep_idx != 0)
                    {
                        for (int i = 0; i < app.tuigeki_tag_keep_idx; i++)
                        {
                            btl_chr_alpha_req_set(app, app.tuigeki_tag_keep[i], 0, KEY_DIR_28, 0);
                            btl_chr_scale_req_set2(app, app.tuigeki_tag_keep[i], 0.0f, app.btl_chr_scale[app.tuigeki_tag_keep[i], 1] * 2, app.btl_chr_scale[app.tuigeki_tag_keep[i], 2], KEY_DIR_28, 0);
                        }
                        app.tuigeki_tag_keep_idx = 0;
                    }
                    else
                    {
                        btl_chr_alpha_req_set(app, idx, 0, KEY_DIR_28, 0);
                        btl_chr_scale_req_set2(app, idx, 0.0f, app.btl_chr_scale[idx, 1] * 2, app.btl_chr_scale[idx, 2], KEY_DIR_28, 0);
                    }

                    app.tuigeki_tag_keep_idx = 0;
                    // KEY_DIR_18 marks idx in btl_chr_flg3 and is also set in other_flg.
                    // btl_act_end clears that other_flg bit when it records the next follow-up
                    // target.
                    app.btl_chr_flg3[idx] |= KEY_DIR_18;

                    int a;
                    // Per-action damage, overkill and combo tracking is zeroed for every character
                    // before the follow-up attack is built.
                    for (a = 0; a < app.btl_chr_max; a++)
                    {
                        app.dam_keep_tbl[a] = 0;
                        app.over_kill_num[a] = 0;
                        app.renkei_atk_chr_idx[a] = 0;
                        app.btl_chr_flg2[a] &= ~(int)SYS_FLAG_FLG.NAKAMA_KAIGETU;
                    }

                    app.other_flg |= KEY_DIR_18;
                    app.other_flg &= ~0x08;
                    app.atk_tuigeki_flg = false;

                    // A pending keep_Target replaces idx for the final test and is then consumed
                    // by resetting it to -1.
                    if (app.keep_Target != -1)
                    {
                        idx = app.keep_Target;
                    }
                    app.atk_btl_wait = 0;
                    app.damage_wait = 0;
                    app.keep_Target = -1;
                    // The new attack is built only if that target is itself defeated or flagged.
                    // For an index below btl_ply_max, fast_tag_set gets 0 and selUse is used
                    // directly. Otherwise fast_tag_set gets 1, selUse is offset by btl_ply_max,
                    // and the command is stored twice, with selBtl 0 and then 99, before
                    // btl_attack_dat_set.
                    if (app.btl_chr_hp[idx] <= 0 || (app.btl_chr_flg[idx] & (int)SYS_FLAG_FLG.BF_WEAK_ATTACK_HIT ) != 0)
                    {
                        item_kouka_msg_set(app, app.kouka_hatudou_soubi, 0);

                        if (idx < app.btl_ply_max)
                        {
                            fast_tag_set(app, 0);
                            app.Attack_Target = (short)app.selUse;
                            btl_attack_dat_set(app);
                            app.Attack_Target = (short)nor_atk_tag_set(app, app.btl_act_que_tbl[0], app.Attack_Target);
                        }
                        else
                        {
                            fast_tag_set(app, 1);
                            app.Attack_Target = (short)(app.selUse + app.btl_ply_max);

                            app.koudou_nyuuryoku_idx = 0;

                            app.selBtl = 0;
                            btl_main_char_cmd_keep(app, app.btl_act_que_tbl[0], app.selBtl, 0, app.selUse + app.btl_ply_max, 0, 0);
                            app.selBtl = 99;
                            btl_main_char_cmd_keep(app, app.btl_act_que_tbl[0], app.selBtl, 0, app.selUse + app.btl_ply_max, 0, 0);

                            btl_attack_dat_set(app);

                            app.Attack_Target = (short)nor_atk_tag_set(app, app.btl_act_que_tbl[0], app.Attack_Target);
                        }
                    }
                }
            }
        }
    }

    /******************************
    ダメージ対象設定
    *******************************/
    short btl_target_set(GameLib app, int idx)
    {
        // Uses mode 0, so the reflect effect is never requested from here, although the redirect
        // still happens.
        return btl_target_set_sub(app, idx);
    }
    short btl_target_set_sub(GameLib app, int idx, int mode = 0)
    {
        /* 反射が必要か検索 */
        if (idx >= app.btl_ply_max && app.btl_act_que_tbl[0] < app.btl_ply_max)
        {
            // emy_attack_flg records that a party actor targeted an enemy. It is cleared only by
            // btl_target_reset, and only outside phase 5.
            app.emy_attack_flg = true;
        }

        // Stores idx in the first free (-1) slot of btl_tag_set_tbl. If all 3000 slots are taken,
        // nothing is stored, but idx is still returned.
        for (int i = 0; i < 3000; i++)
        {
            if (app.btl_tag_set_tbl[i] == -1)
            {
                int saki = idx;
                // Reflection is not checked in phases 6, 7 and 22, nor when the target is the
                // actor itself.
                if (app.btl_pha != 7 && app.btl_pha != 6 && app.btl_pha != 22)
                {/* スキル結果表示中以外 */
                    /* 反射を調べる */
                    if (saki != app.btl_act_que_tbl[0])
                    {
                        // On reflection, the original target's btl_ref_draw_time is set to 6, the
                        // hit is redirected to the actor, and reflect_cnt rises by 10. When mode
                        // is nonzero, effect 438 (party target) or 439 (enemy target) is also
                        // played at the original target.
                        if (reflect_chk(app, idx) != 0)
                        {//反射が有る場合

                            if (mode != 0)
                            {
                                efe_pos_set(app, idx, 0);
                                if (idx < app.btl_ply_max)
                                {
                                    effect_request(438, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx + 1, 0, btl_efe_size_get(app, idx), tag_pos_vec_get(app, idx), tag_pos_vec_get(app, idx), 0, 1);
                                }
                                else
                                {
                                    effect_request(439, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx + 1, 0, btl_efe_size_get(app, idx), tag_pos_vec_get(app, idx), tag_pos_vec_get(app, idx), 0, 1);
                                }
                            }

                            app.btl_ref_draw_time[idx] = 6;
                            idx = app.btl_act_que_tbl[0];
                            app.reflect_cnt += 10;
                        }
                    }
                }
                // Both the stored and the returned index are the final target, after any redirect.
                app.btl_tag_set_tbl[i] = (short)idx;

                /* 使用するタグの数を調べる */
                if (app.tag_set_idx_max < i + 1)
                {
                    // tag_set_idx_max stays one past the highest slot used since the last reset.
                    app.tag_set_idx_max = (short)(i + 1);
                }

                // top_tag_idx keeps the target with the smallest (area - 6) % 3; for example,
                // areas 7 and 9 give 1 and 0, so area 9 wins. C# remainder keeps the sign, so
                // areas below 6 give 0 or negative values. Ties keep the earlier target.
                if (app.top_tag_idx == -1 || (app.btl_chr_area[idx] - 6) % 3 < (app.btl_chr_area[app.top_tag_idx] - 6) % 3)
                {
                    app.top_tag_idx = (sbyte)idx;
                }
                break;
            }
        }

        return (short)idx;
    }
    /******************************
    ダメージ対象設定リセット
    *******************************/
    void btl_target_reset(GameLib app)
    {
        // Frees all 3000 slots and resets the counters that btl_target_set_sub relies on.
        // emy_attack_flg is kept while btl_pha is 5.
        app.reflect_cnt = 0;
        app.reflect_cnt_keep = 0;
        if (app.btl_pha != 5)
        {
            app.emy_attack_flg = false;
        }

        for (int i = 0; i < 3000; i++)
        {
            app.btl_tag_set_tbl[i] = -1;
        }

        app.tag_set_idx_max = 0;
        app.top_tag_idx = -1;
    }

    void skl_target_set(GameLib app, int idx, int tag)
    {
        // Forwards to skl_target_set_sub with 0 as its last argument.
        skl_target_set_sub(app, idx, tag, 0);
    }

}
