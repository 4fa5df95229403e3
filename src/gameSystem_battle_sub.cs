/*
 * Holds the battle rules for gameSystem: putting skill-driven state flags on a combatant, rolling
 * hits and criticals, working out damage with element adjustment, recruiting combo partners,
 * moving a target away from a fallen character, and ordering turns by agility. All combatants
 * share one index space on GameLib. Indices below btl_ply_max are players and the rest are
 * monsters, whose monster_dat_tbl row is the index minus btl_ply_max. atk_hit_chk leaves its
 * result in attack_hit_flg and bit 256 of other_flg, and btl_damage_get and renkei_set read those
 * later, so the hit roll must come before damage. atk_hit_chk can call renkei_set, which calls
 * atk_hit_chk back with mode 2 for each partner; mode 2 is what stops a second round of recursion.
 */
using UnityEngine;

public partial class gameSystem
{
    /// <summary>
    /// Flag values ORed into btl_chr_flg3. Picks drawn modulo this array's length choose a case,
    /// and mon_taisei_set uses the same index, so this array must be at least as long as
    /// mon_taisei_set and must not be empty.
    /// </summary>
    private int[] stat_taisei_darw_list;
    /// <summary>
    /// Bit masks tested against column 20 of a monster's data row. A match at position q ORs
    /// stat_taisei_darw_list[q] into that monster's btl_chr_flg3.
    /// </summary>
    private int[] mon_taisei_set;
    /// <summary>
    /// Rows of element triples: [0] is the attacking element, [1] the target element that takes
    /// +25% and [2] the target element that takes -25%. Each row needs at least three entries.
    /// </summary>
    private sbyte[][] zoku_pw_chk;

    /// <summary>
    /// Adds skill and equipment effects to combatant idx: players through equipment effects 84 and
    /// 203, monsters through column 20 of their data row and btl_chr_flg2 bits. A nonzero mode
    /// makes the random count reproducible across battle retries through btl_keep_d_count.
    /// </summary>
    void jskill_chk(GameLib app, int idx, int mode = 0)
    {

        int w;
        int q;
        // Second index into btl_keep_d_count and kp_btl_chr_flg3. It is 0 unless mayose_btl_flg is
        // set, and then it is mayose_btl_chk, which must be a valid column.
        int mayose_ex_flg = 0;
        if (app.mayose_btl_flg)
        {
            mayose_ex_flg = app.mayose_btl_chk;
        }
        
        // Raised only while this method runs and cleared again at the end.
        app.jskl_set_flg = true;

        if (idx < app.btl_ply_max)
        {
            
            w = app.scr_hensu[1211 + idx];
            // Equipment effect 84 gives a random count of 3 to 5 for a non-negative draw; for
            // example, a draw of 7 gives 3 + 7 % 3 = 4.
            if (0 != soubi_kouka_chk_sub(app, idx, 84, 1))
            {
                //sATBランダムダメージ付与
                w = 3 + srnd(app) % 3;

                // On a normal retry, or a mayose retry whose kept check is at least the current
                // one, the stored count is used again so the retried battle repeats the same
                // value. Otherwise the new draw is stored; the sbyte cast is safe for 3 to 5.
                if (mode != 0)
                {
                    if (app.btl_retry_flg != 0)
                    {
                        w = app.btl_keep_d_count[idx, mayose_ex_flg];
                    }
                    else if (app.mayose_btl_retry_flg && app.mayose_btl_chk_keep >= app.mayose_btl_chk)
                    {
                        w = app.btl_keep_d_count[idx, mayose_ex_flg];
                    }
                    else
                    {
                        app.btl_keep_d_count[idx, mayose_ex_flg] = (sbyte)w;
                    }
                }

                // The count, fresh or restored, is passed on with the same fixed trailing
                // arguments in both the player and the monster branch.
                dcount_dat_set(app, idx, w, 0, 1);
            }
            if (0 != soubi_kouka_chk_sub(app, idx, 203, 1))
            {
                //sミニになる(味方)
                btl_mini_dat_set(app, idx, 1);
            }

        }
        else
        {
            //技属性判定
            if ((app.monster_dat_tbl[idx - app.btl_ply_max][20] & KEY_DIR_2) != 0)
            {
                // Each bit in column 20 maps to a battle flag. Two of them also call
                // stat_counter_set with the same 7, 99, 99 arguments.
                app.btl_chr_flg2[idx] |= 262144;
            }
            if ((app.monster_dat_tbl[idx - app.btl_ply_max][20] & KEY_DIR_18) != 0)
            {
                app.btl_chr_flg[idx] |= 8192;
                stat_counter_set(app, idx, 7, 99, 99);
            }
            if ((app.monster_dat_tbl[idx - app.btl_ply_max][20] & 64) != 0)
            {
                app.btl_chr_flg[idx] |= 536870912;
                stat_counter_set(app, idx, 7, 99, 99);
            }

            // The monster version of the random count uses 2 or 3 instead of 3 to 5, with the same
            // keep and restore rules.
            if ((app.btl_chr_flg2[idx] & 0x80000000) != 0)
            {
                //2/3(ATBランダムダメージ付与)
                w = 2 + srnd(app) % 2;

                if (mode != 0)
                {
                    if (app.btl_retry_flg != 0)
                    {
                        w = app.btl_keep_d_count[idx, mayose_ex_flg];
                    }
                    else if (app.mayose_btl_retry_flg && app.mayose_btl_chk_keep >= app.mayose_btl_chk)
                    {
                        w = app.btl_keep_d_count[idx, mayose_ex_flg];
                    }
                    else
                    {
                        app.btl_keep_d_count[idx, mayose_ex_flg] = (sbyte)w;
                    }
                }

                dcount_dat_set(app, idx, w, 0, 1);
            }
            // Two picks modulo the list length choose debuff flags. Only pick values 0 to 6 set a
            // bit, and two equal picks set a single bit. A retry restores the saved value instead
            // of drawing again.
            if ((app.btl_chr_flg2[idx] & 0x00400000) != 0)
            {
                if (app.btl_retry_flg != 0)
                {
                    // This assigns the whole saved flg3 value instead of ORing, so the restored
                    // value replaces every bit set on flg3 before this point.
                    app.btl_chr_flg3[idx] = app.kp_btl_chr_flg3[idx, mayose_ex_flg];
                }
                else if (app.mayose_btl_retry_flg && app.mayose_btl_chk_keep >= app.mayose_btl_chk)
                {
                    app.btl_chr_flg3[idx] = app.kp_btl_chr_flg3[idx, mayose_ex_flg];
                }
                else
                {
                    int[] wk_rnd = new int[2];
                    // A zero-length list would make the modulo below throw DivideByZeroException.
                    int rmax = stat_taisei_darw_list.Length;
                    wk_rnd[0] = srnd(app) % rmax;
                    wk_rnd[1] = srnd(app) % rmax;
                    // w is reused here as the loop counter; its count value has already been used
                    // by this point.
                    for (w = 0; w < 2; w++)
                    {
                        if (wk_rnd[w] == 0)
                        {
                            //atk/def -150%
                            app.btl_chr_flg3[idx] |= 8192;
                        }
                        else if (wk_rnd[w] == 1)
                        {
                            //mnd -150%
                            app.btl_chr_flg3[idx] |= 4096;
                        }
                        else if (wk_rnd[w] == 2)
                        {
                            //matk/def -150%
                            app.btl_chr_flg3[idx] |= 8192;
                        }
                        else if (wk_rnd[w] == 3)
                        {
                            //str -150%
                            app.btl_chr_flg3[idx] |= 4096;
                        }
                        else if (wk_rnd[w] == 4)
                        {
                            //sMDEF -75%
                            app.btl_chr_flg3[idx] |= 0x10000000;
                        }
                        else if (wk_rnd[w] == 5)
                        {
                            //sDEX -75%
                            app.btl_chr_flg3[idx] |= 0x40000000;
                        }
                        else if (wk_rnd[w] == 6)
                        {
                            //sDEF -75%
                            app.btl_chr_flg3[idx] |= 0x10000000;
                        }
                    }
                    // Saves the drawn flags so a later retry can restore exactly the same debuffs.
                    app.kp_btl_chr_flg3[idx, mayose_ex_flg] = app.btl_chr_flg3[idx];
                }
            }
            //技属性判定
            w = mon_taisei_set.Length;
            // Runs on the monster path in every case, including after a restore, so the resistance
            // flags from mon_taisei_set are ORed on top of restored or drawn flg3 bits.
            for (q = 0; q < w; q++)
            {
                if ((app.monster_dat_tbl[idx - app.btl_ply_max][20] & mon_taisei_set[q]) != 0)
                {
                    app.btl_chr_flg3[idx] |= stat_taisei_darw_list[q];
                }
            }
        }

        // Cleared on the single exit path; the method has no early return.
        app.jskl_set_flg = false;
    }

    // 仕様：
    // - 技の計算式から魔力or物理力に差し替えて ダメージ量を決定
    long btl_damage_get(gameSystem.GameLib app, int use_idx, int target_idx, int mode, int nakama_idx = -1)
    {
        // Effective defence is base plus bonus. The base part alone is the one tested against -1
        // below as the special-target marker.
        int def = app.btl_chr_def[target_idx] + app.btl_chr_def2[target_idx];
        int MIND = app.btl_chr_mnd[use_idx] + app.btl_chr_mnd2[use_idx];
        int MDef = app.btl_chr_mdef[target_idx] + app.btl_chr_mdef2[target_idx];
        int ComMode;
        int work;
        int rnd;
        long damage = 0;

        //物理力にして計算
        ComMode = app.btl_chr_str[use_idx] + app.btl_chr_atk2[use_idx];
        //会心発動の時のみ
        if ((app.btl_chr_flg2[use_idx] & 256) != 0)
        {
            // Critical state bit 256 in btl_chr_flg2 raises physical power by 40% with integer
            // division: 123 becomes 123 + 492 / 10 = 123 + 49 = 172.
            ComMode += (ComMode * 4) / 10;
        }
        //範囲ウィジャマン(強or弱)
        if (skill_data_tbl[app.skillIdxSta][8] == 117)
        {
            // Skill effect 117 adds a percentage of the user's mind, taken from column 11: mind
            // 200 with 50 adds 100.
            ComMode += MIND * skill_data_tbl[app.skillIdxSta][11] / 100;
        }
        //共闘
        if (app.btl_com_dat == 9 || app.btl_com_dat == 2)
        {
            // For command types 9 and 2 with a skill index of 68 or more, the caller's mode is
            // replaced. It becomes magic (1) if column 9 is 118, column 12 is -9 or the command is
            // 2, and physical (0) otherwise.
            if (app.skillIdxSta >= 68)
            {
                mode = 0;
                if (skill_data_tbl[app.skillIdxSta][9] == 118 || skill_data_tbl[app.skillIdxSta][12] == -9
                     || app.btl_com_dat == 2)
                {
                    mode = 1;
                }
            }
        }

        // Physical path. A target whose base defence is -1 or lower bypasses the normal formula
        // unless the hit is critical, a combo hit or protected by effect 112.
        if (mode == 0)
        {
            //弱点で倍率無し
            if (app.btl_chr_def[target_idx] <= -1)
            {
                //マスターセフェルはminに固定
                if (app.btl_com_dat == 1)
                {
                    // For command 1, a nonzero equipment effect 48 value is returned directly as
                    // the damage.
                    damage = soubi_kouka_chk(app, use_idx, 48);
                    if (damage != 0)
                    {
                        return damage;
                    }
                }

                //会心or連携or弱点でなく「シルバー以外」ならsMissチェック
                if ((app.other_flg & 256) == 0 && !app.renkei_atk_clr_flg[use_idx] &&
                    !app.nor_atk_cri_flg[target_idx] && !app.atk_critical_flg &&
                    soubi_kouka_chk(app, use_idx, 112) == 0)
                {
                    // Skill effect 235 does not roll a miss; it fixes defence at 125 and goes on
                    // to the normal formula.
                    if (skill_data_tbl[app.skillIdxSta][8] == 235)
                    {
                        def = 125;
                    }
                    else
                    {
                        if (skill_data_tbl[app.skillIdxSta][8] == 79)
                        {
                            // Skill effect 79 returns column 11 as flat damage.
                            damage = skill_data_tbl[app.skillIdxSta][11];
                            return damage;
                        }

                        //miss判定
                        work = 1;
                        // A 70% miss: attack_hit_flg is cleared and 0 damage is returned.
                        // Otherwise the return is 1, so these targets take 0 or 1 damage from this
                        // path.
                        if ((srnd(app) % 100) < 70)
                        {
                            app.attack_hit_flg = false;
                            work = 0;
                        }
                        //共闘はミス表示
                        if (app.btl_com_dat == 1 && soubi_kouka_chk(app, use_idx, 67) != 0)
                        {
                            // For command 1 with equipment effect 67 the result becomes 1 even
                            // after a miss roll.
                            work = 1;
                        }
                        return work;
                    }
                }
                else
                {
                    // Critical or combo hits on these targets use a fixed defence of 125, so
                    // physical power 250 gives 250 * 250 / 125 = 500 before adjustments.
                    def = 125;
                }
            }
        }
        else
        {
            // The magic path tests only for exactly -1, not for any negative value, and its miss
            // check ignores the combo and bit-256 conditions.
            if (app.btl_chr_def[target_idx] == -1)
            {
                //会心or連携でないならmissチェック
                if (soubi_kouka_chk(app, use_idx, 112) == 0 && !app.atk_critical_flg)
                {
                    work = 1;
                    //miss判定
                    if ((srnd(app) % 100) < 70)
                    {
                        app.attack_hit_flg = false;
                        work = 0;
                    }
                    return work;
                }
            }
        }


        //与えられるダメージを一律hpandmhpにする
        if (skill_data_tbl[app.skillIdxSta][8] == 38)
        {
            // Skill effect 38 deals a percentage of the target's hp_write, but only when fleeing
            // or hitting a player: 800 with 25 gives 200. A player user with scr_hensu at 1211
            // plus their index at 4 or more uses column 12 instead of column 11.
            if (app.btl_esc_flg || target_idx < app.btl_ply_max)
            {
                damage = skill_data_tbl[app.skillIdxSta][11];
                if (use_idx < app.btl_ply_max)
                {
                    if (app.scr_hensu[1211 + use_idx] >= 4)
                    {
                        damage = skill_data_tbl[app.skillIdxSta][12];
                    }
                }
                damage = app.btl_chr_hp_write[target_idx] * damage / 100;
                damage = damage_counter_stop(app, damage);

                // A player target with flag bit 1 takes half damage when btl_flg_chk returns 1 and
                // a quarter otherwise. The general path below repeats this rule with shifts.
                if ((app.btl_chr_flg[target_idx] & 1) != 0)
                {
                    if (target_idx < app.btl_ply_max)
                    {
                        if (btl_flg_chk(app, target_idx, 1, 0) == 1)
                        {
                            damage /= 2;
                        }
                        else
                        {
                            damage /= 4;
                        }
                    }
                }
                return damage;
            }
        }
        //味方スキル技そのものを返す、それ以外は最大値になる
        if (skill_data_tbl[app.skillIdxSta][8] == 291)
        {
            // Skill effect 291 multiplies column 11 by all_hit_count: 30 per hit over 4 hits gives
            // 120.
            damage = skill_data_tbl[app.skillIdxSta][11];
            damage = app.all_hit_count * damage;
            damage = damage_counter_stop(app, damage);
            if ((app.btl_chr_flg[target_idx] & 1) != 0)
            {
                if (target_idx < app.btl_ply_max)
                {
                    if (btl_flg_chk(app, target_idx, 1, 0) == 1)
                    {
                        damage /= 2;
                    }
                    else
                    {
                        damage /= 4;
                    }
                }
            }
            return damage;
        }
        if (skill_data_tbl[app.skillIdxSta][8] == 51)
        {
            // Skill effect 51 returns the user's own hp_write and skips both the limit and the
            // guard reduction.
            return app.btl_chr_hp_write[use_idx];
        }

        //賢者の石専用の100万ダメージ技
        if (skill_data_tbl[app.skillIdxSta][8] == 44)
        {
            // Skill effect 44 returns a fixed tier, divided by 20 for targets with flag bit 1:
            // 99999 / 20 = 4999. Column 11 value 3 picks its tier from scr_flg[140].
            work = 1;
            if ((app.btl_chr_flg[target_idx] & 1) != 0)
            {
                work = 20;
            }
            app.dam_limit_flg = true;
            if (skill_data_tbl[app.skillIdxSta][11] == 0)
            {
                return 9999 / work;
            }
            else if (skill_data_tbl[app.skillIdxSta][11] == 2)
            {
                return 99999 / work;
            }
            else if (skill_data_tbl[app.skillIdxSta][11] == 3)
            {
                if (app.scr_flg[140] == 0)
                {
                    return 99999 / work;
                }
                else if (app.scr_flg[140] == 1)
                {
                    return 200000 / work;
                }
                else if (app.scr_flg[140] == 2)
                {
                    return 999999 / work;
                }
                else
                {
                    return 2000000 / work;
                }
            }
            else
            {
                return 99999 / work;
            }
        }
        // === ハインラインヒット便利追加 ===
        if (skill_data_tbl[app.skillIdxSta][8] == 70 && srnd(app) % 100 < skill_data_tbl[app.skillIdxSta][11])
        {
            // The roll above is drawn before this check, so it is used up even when the target is
            // not a player and there is no escape. A column 11 of 100 always passes, and 0 never
            // does.
            if (app.btl_esc_flg || target_idx < app.btl_ply_max)
            {
                app.dam_limit_flg = true;
                app.hinshi_hit_flg = true;
                // Leaves the target at exactly 1 HP.
                work = app.btl_chr_hp_write[target_idx] - 1;
                // 敵用技は即死しない
                if (skill_data_tbl[app.skillIdxSta][11] != 100)
                {
                    // The log message is skipped only when column 11 is 100.
                    btl_msg_log_set(app, GTEXT.TEXT.no1271, GTEXT.TEXT.no1272, 60);  // 部分即死or強制即死
                }
                return work;
            }
        }
        //==================================

        //与えれるダメージ制限の表示を出す
        app.dam_limit_flg = true;

        //魔力ver
        if (mode != 0)
        {
            //与ダメージ計算式
            damage = ((MIND * MIND) / MDef);
            //拡充isPARAHOSEI()という関数を作成して属性補正を
            //3倍にする物にactionに記載
            damage = add_para_hosei_dam_get(app, use_idx, target_idx, damage, mode);
        }
        else
        {
            //通常ver
            //与ダメージ計算式
            damage = ((ComMode * ComMode) / def);
            //拡充isPARAHOSEI()という関数を作成して属性補正を
            //3倍にする物にactionに記載
            damage = add_para_hosei_dam_get(app, use_idx, target_idx, damage, mode);
        }

        // Before this point damage is stat squared over defence, computed from mind and magic
        // defence on the magic path: physical power 300 against defence 125 gives 720 before
        // add_para_hosei_dam_get. A defence or magic defence of 0 would throw
        // DivideByZeroException.
        if (use_idx < app.btl_ply_max)
        {
            work = app.scr_hensu[1211 + use_idx];
            // A player hitting another player, which happens in combos, deals a quarter: 720
            // becomes 180.
            if (target_idx < app.btl_ply_max)
            {
                //プレイヤーから味方への攻撃は1/4(連携専用なので味方スキル使用されない)
                damage /= 4;
            }
        }
        // The element adjustment applies to command types 9 and 2 and to any magic attack. The
        // element comes from skill column 1.
        if (app.btl_com_dat == 9 || app.btl_com_dat == 2 || mode != 0)
        {
            //武器の属性値を取得
            int zoku = skill_data_tbl[app.skillIdxSta][1];
            if (use_idx >= app.btl_ply_max)
            {
                //味方技は属性武器を弱による判定でなく
                //常に武器の属性がどのパラメータレベルか取得する
                if (9 == btl_com_dat_get(app, app.skillIdxSta) && app.btl_mst_zoku[use_idx - app.btl_ply_max] != 0)
                {
                    // Turns a 1-based element number into a single bit: 3 gives 1 << 2 = 4. This
                    // happens only when the monster's btl_mst_zoku is nonzero and the skill's
                    // command type is 9.
                    zoku = 1 << (app.btl_mst_zoku[use_idx - app.btl_ply_max] - 1);
                }
            }
            damage = zoku_hosei_chk(app, use_idx, target_idx, damage, zoku);
        }

        // The same four conditions that skipped the miss roll above mark a critical hit here.
        if ((app.other_flg & 256) != 0 || app.renkei_atk_clr_flg[use_idx] ||
             app.nor_atk_cri_flg[target_idx] || app.atk_critical_flg)
        {
            work = 0;
            if (skill_data_tbl[app.skillIdxSta][8] == 258)
            {
                work = 50;
            }

            // Bonus percentage is equipment effect 186 if nonzero, otherwise 50, plus 50 more for
            // skill effect 258. 400 damage with no effects becomes 400 + 400 * 50 / 100 = 600.
            rnd = (int)soubi_kouka_chk(app, use_idx, 186);
            if (rnd != 0)
            {
                damage = damage + ((damage * (rnd + work)) / 100);
            }
            else
            {
                damage = damage + ((damage * (50 + work)) / 100);
            }

            // Random spread of plus or minus 10%: 600 gives d = 60 and a draw modulo 121 minus 60,
            // so -60 to +60. Under 10 damage, d is 0 and nothing changes.
            damage += ((srnd(app) % ((damage / 10) * 2 + 1))) - (damage / 10);
            // The critical effect is drawn unless column 3 is one of the listed categories or
            // column 2 is 1 or 2; command 1 always draws it.
            if (app.btl_com_dat == 1 ||
                (skill_data_tbl[app.skillIdxSta][3] != 13 &&
                 skill_data_tbl[app.skillIdxSta][3] != 15 &&
                 skill_data_tbl[app.skillIdxSta][3] != 11 &&
                 skill_data_tbl[app.skillIdxSta][3] != 8 &&
                 skill_data_tbl[app.skillIdxSta][3] != 6 &&
                 skill_data_tbl[app.skillIdxSta][2] != 2 &&
                 skill_data_tbl[app.skillIdxSta][2] != 1))
            {
                dam_draw_req(app, target_idx, 0, 3, 8, 0);
            }
        }
        else
        {
            damage += ((srnd(app) % ((damage / 10) * 2 + 1))) - (damage / 10);
        }

        //ダメージ計算(与)
        //防御力+防御力の殻の値を記憶
        //前衛:ダメージ激減
        if ((app.btl_chr_flg[target_idx] & 1) != 0)
        {
            // Guard reduction for player targets with flag bit 1: a shift by 1 halves and a shift
            // by 2 quarters, so 600 becomes 300 or 150.
            if (target_idx < app.btl_ply_max)
            {
                if (btl_flg_chk(app, target_idx, 1, 0) == 1)//預魔神
                {
                    damage >>= 1;
                }
                else
                {
                    damage >>= 2;
                }
            }
        }

        //与えれるダメージ制限の処理
        damage = damage_counter_stop(app, damage);
        // Every path that reaches here has passed through damage_counter_stop and set
        // dam_limit_flg.
        return damage;
    }

    //与えれるダメージ量を属性補正により変化させる
    long zoku_hosei_chk(GameLib app, int use_idx, int target_idx, long damage, int zoku)
    {
        //属性で補正ナシだったらキャンセル
        if (zoku == 0)
        {
            // An element of 0 leaves damage unchanged without searching the table.
            return damage;
        }

        int w, max, target_zoku;
        // Keeps the starting damage so each adjustment is a quarter of the original value rather
        // than compounding: 400 against a weak target becomes 500.
        long work = damage;
        //テーブル数を計算
        max = zoku_pw_chk.Length;
        // Every row is checked, so several rows for the same attacking element can each add or
        // subtract a quarter.
        for (w = 0; w < max; w++)
        {
            if (zoku == zoku_pw_chk[w][0])
            {
                // The target's element is fetched inside the loop, only for rows whose attacking
                // element matches.
                target_zoku = target_zoku_get(app, target_idx);
                if (target_zoku == zoku_pw_chk[w][1])
                {
                    //プレイヤー補正と敵補正は別
                    if (target_idx < app.btl_ply_max)
                    {
                        // The player and enemy branches give the same +25% here.
                        damage += (work / 4);
                    }
                    else
                    {
                        damage += (work / 4);
                    }
                }
                else if (target_zoku == zoku_pw_chk[w][2])
                {
                    //プレイヤー補正と敵補正は別
                    if (target_idx < app.btl_ply_max)
                    {
                        // A resisting target loses a quarter of the original damage: 400 becomes
                        // 300.
                        damage -= (work / 4);
                    }
                    else
                    {
                        damage -= (work / 4);
                    }
                }
            }
        }

        return damage;
    }

    //同士撃ち連携のために必要な処理
    //連携情報をセットしてダメージ処理は行わない
    //act_idx : アクション実行者
    //tag : アタックされる予定のキャラ
    //氷菓も連携に取り込むことにした
    int renkei_set(GameLib app, int act_idx, int tag, int mode, int atk_chr_idx)
    {
        // Callers receive the number of partners that joined the combo.
        int w;
        int cnt = 0;
        int sta = 0;
        int max = app.btl_ply_max;
        // other_flg and atk_btl_wait are saved because atk_hit_chk below changes other_flg bit 256
        // for each partner; both are put back before returning.
        short other = app.other_flg;
        sbyte wait = app.atk_btl_wait;

        // An act_idx of -1 scans every player from 0 to btl_ply_max - 1, and otherwise only
        // act_idx itself is checked.
        if (act_idx != -1)//mode=0 通常  mode=1 連携 
        {
            sta = act_idx;
            max = sta + 1;
        }

        //プレイヤーの行動を最大数(ギル盛り上がり追加5人対応
        for (w = sta; w < max; w++)
        {
            // A nonzero mode skips every eligibility test. Otherwise a partner must pass all
            // listed checks, including having equipment effect 79, not already carrying combo bit
            // 0x00080000 and not being the target.
            if ((mode != 0) || //連携レベルMAX
                                                        (act_chr_chk(app, w) == 0 &&
                                                         btl_chr_hp_get(app, w) > 0 &&

                                                                                                       //sぼうそう出ない
                                                                          btl_stat_chk(app, w, 9216) == 0 &&

                                                                                                       //どうしても出ない
                                                                                       soubi_kouka_chk(app, w, 79) != 0 &&

                                                                                                       //完全逃亡しない
                                                                        btl_flg_chk(app, w, 0x42000000, 2) == 0 &&
                                                         //烈火反撃は出ない
                                                                                    (app.btl_chr_flg2[w] & 0x00080000) == 0 &&
                                                         //アタックキャラと同じではない
                                                                                  (tag != w) &&

                                                         //カウンター出ていない
                                                                                 btl_vector_flg_chk(app, w) == 0 &&

                                                         //最強のシールド,完全ガード
                                                                                 (app.btl_chr_flg[w] & 0x010A0004) == 0))
            {

                // Each eligible partner joins with a 50% chance, or always in combo mode or with
                // equipment effect 108.
                if ((mode != 0 || srnd(app) % 100 < 50 || soubi_kouka_chk(app, w, 108) != 0))//魂の武器はさとり100%
                {
                    //act_idxにこれを登録する事で連携できるキャラとする
                    app.btl_chr_flg2[w] |= 0x00080000;
                    // -257 is the complement of 256, so this clears only the critical bit.
                    app.other_flg &= -257;

                    // Mode 2 keeps atk_hit_chk from calling renkei_set again, because that call
                    // needs mode 0.
                    atk_hit_chk(app, w, tag, 2);
                    // Each partner's hit and critical results are stored per partner, since the
                    // shared flags are overwritten by the next partner.
                    app.renkei_atk_hit_flg[w] = app.attack_hit_flg;

                    //会心の一撃判定
                    app.renkei_atk_clr_flg[w] = false;
                    if ((app.other_flg & 256) != 0)
                    {
                        app.renkei_atk_clr_flg[w] = true;
                    }

                    //act_idxの攻撃を受けたキャラがtagであると登録
                    app.renkei_atk_chr_idx[w] = (sbyte)tag;
                    // A partner that joins gets bit 0x00080000, so it fails the eligibility test
                    // on a later call.
                    cnt++;
                }
            }
        }

        // The caller's other_flg is restored, so the critical test below reads the original
        // attack's critical bit, not a partner's.
        app.other_flg = other;
        //ここでatk_hit_chkの集中を外す
        app.attack_hit_flg = true;

        //連携直接攻撃の成約登録
        if (cnt != 0)
        {
            //act_idx キャラの通常攻撃フラグOFF
            app.btl_chr_flg[atk_chr_idx] &= -3;

            //ここでact_idxを連携で待つキャラにする
            app.btl_chr_flg2[atk_chr_idx] |= 0x00080000;

            //act_idx の単発アタックは命令者として会心の一撃は反映させない
            app.renkei_atk_clr_flg[atk_chr_idx] = false;
            //とりあえず連携中の会心の一撃はいつでも出るになった
            if ((app.other_flg & 256) != 0)
            {
                // The leading attacker's critical depends on the caller's own roll.
                app.renkei_atk_clr_flg[atk_chr_idx] = true;
            }

            // Only a normal combo (mode 0) starts the attack effect; tag is passed one-based.
            if (mode == 0)
            {
                app.battle_efe_idx = (short)btl_nor_atk_efe_set(app, atk_chr_idx, tag + 1, 0, Vector3.zero);
            }

            // After a successful combo the caller's critical bit is cleared once it has been
            // recorded.
            app.other_flg &= -257;
        }
        app.atk_btl_wait = wait;
        // A return of 0 means no partner joined and atk_chr_idx was not changed.
        return cnt;
    }

    //sクリティカル率アップ(プレイヤーのみ)
    //強いオナカマの武器：MindさとりBのクリティカル率アップ
    //よわいオナカマの武器：通常攻撃力アップ(通常攻撃に会心の一撃が出ると与えられるダメージが大きくなる)
    //もろはの剣：会心の一撃率アップ（ノーマルクリティカル率に加算）
    void skl_critical_chk(GameLib app, int idx, int tag)
    {

        // Base critical chance in percent; it can go past 100, and from 100 on the roll below
        // always succeeds.
        int cut_rate = 3;
        app.atk_critical_flg = false;
        //プレイヤーの場合
        if (idx < app.btl_ply_max)
        {
            // The player bonuses apply outside combo input, or once every queued input has been
            // used.
            if (!app.bcombo_ply_flg2 || app.koudou_use_idx >= app.koudou_nyuuryoku_idx)
            {
                // Each held item 390 adds 2 percent: holding 3 gives 3 + 6 = 9.
                cut_rate += (((int)(get_have_item_num(app, 390, 1) * 2)));

                //みやぶる
                if ((app.btl_chr_flg2[idx] & 0x04000000) != 0)
                {
                    // With btl_chr_flg2 bit 0x04000000, equipment effect 285 adds to the rate, and
                    // effect 304 adds more against a marked target or one with base defence -1 or
                    // lower.
                    cut_rate += soubi_kouka_chk(app, idx, 285);
                    if ((app.btl_chr_flg2[tag] & 0x08000000) != 0 || app.btl_chr_def[tag] <= -1)
                    {
                        cut_rate += soubi_kouka_chk(app, idx, 304);
                    }
                }

                //武器会心アップ
                cut_rate += soubi_kouka_chk(app, idx, 236);

                //弱点をつく系は判定上がる
                if ((app.btl_chr_flg2[tag] & 0x20000000) != 0)
                {
                    // A target with btl_chr_flg2 bit 0x20000000 adds a flat 25 percent.
                    cut_rate += 25;
                }
            }
        }

        if ((app.btl_chr_flg2[idx] & 512) != 0)
        {
            // Bit 512 sets the rate to 100, yet the skill bonuses below are still added on top.
            cut_rate = 100;
        }

        //纏死がかかったら強制クリティカル
        if ((app.btl_chr_flg2[tag] & 0x08000000) != 0 || app.btl_chr_def[tag] <= -1)
        {
            if (skill_data_tbl[app.skillIdxSta][8] == 256)
            {
                // Skill effect 256 adds column 11 against a marked target or one with base defence
                // -1 or lower, for players and monsters alike.
                cut_rate += skill_data_tbl[app.skillIdxSta][11];
            }
        }

        //sたたかう（ノーマル）クリティカル率アップ
        if (skill_data_tbl[app.skillIdxSta][8] == 257)
        {
            // Skill effect 257 adds column 12 for any user.
            cut_rate += skill_data_tbl[app.skillIdxSta][12];
        }

        // A successful roll sets atk_critical_flg and a 6-unit vibration; a failed one leaves the
        // flag false, as set at the start.
        if (srnd(app) % 100 < cut_rate)
        {
            // バイブ対応
            app.atk_critical_flg = true;
            vib_time_set(app, 6);
        }
    }

    //攻撃が入ったかどうかを判定(Hit=true)
    //ミス時は消えてしまうので、判定が必要な技は保存しておくこと(シルバーの蹴り出し飛び掛り判定など)
    //戦闘時間が終わっている時は、他の敵への飛び火
    void atk_hit_chk(GameLib app, int idx, int target, int mode)
    {

        // command_num is the percent chance of setting other_flg bit 256 on a hit, and
        // enemy_hit_down is the percent chance of a miss.
        int command_num, enemy_hit_down;

        //通常攻撃の命中アップ
        command_num = 3 + app.cr_rnd_ofs;

        //連携が入った時は必ず入る
        if ((app.btl_chr_flg2[idx] & 0x00020200) != 0)
        {
            // Either bit in 0x00020200, which includes 512, the bit that also forces criticals,
            // sets this chance to 100 before the player bonuses are added.
            command_num = 100;
        }

        //プレイヤーの場合
        if (idx < app.btl_ply_max)
        {
            //命中アップオプションを足す(100%まで)
            command_num += (((int)(get_have_item_num(app, 390, 1) * 2)));

            //命中率アップ状態
            if ((app.btl_chr_flg2[idx] & 0x04000000) != 0)
            {
                // The player bonuses mirror those in skl_critical_chk: items, effects 285, 304 and
                // 236, and +25 against a target with bit 0x20000000.
                command_num += soubi_kouka_chk(app, idx, 285);

                if ((app.btl_chr_flg2[target] & 0x08000000) != 0 || app.btl_chr_def[target] <= -1)
                {
                    //命中の剣
                    command_num += soubi_kouka_chk(app, idx, 304);
                }
            }

            //武器よる食い込み
            command_num += soubi_kouka_chk(app, idx, 236);

            //弱点をつく系 (判定上がる)
            if ((app.btl_chr_flg2[target] & 0x20000000) != 0)
            {
                command_num += 25;
            }
        }

        //強いオナカマ武器、勇者の刃による敵の命中率ダウン
        if (target >= app.btl_ply_max)
        {
            if ((app.btl_chr_flg2[target] & 0x08000000) != 0 || app.btl_chr_def[target] == -1)
            {
                // Equipment effect 86 applies only against a monster target that is marked or has
                // base defence exactly -1.
                command_num += soubi_kouka_chk(app, idx, 86);
            }
        }

        // ハインラインヒット回避用一時フラグで頑強上昇
        enemy_hit_down = 2;
        if (soubi_kouka_chk(app, idx, 67) != 0)
        {
            // Equipment effect 67 removes the base 2% miss chance; the target's effect 148 is
            // still added on top.
            enemy_hit_down = 0;
        }

        // 複合パラ頑強
        enemy_hit_down += (int)soubi_kouka_chk_sub(app, target, 148, 1);

        // The outputs are reset before any roll, so each call starts from a hit with no critical.
        app.other_flg &= -257;
        app.nor_atk_hit_flg[target] = false;
        app.nor_atk_cri_flg[target] = false;
        app.attack_hit_flg = true;

        // In a tutorial the call ends here: the attack always hits, with no critical and no combo
        // attempt.
        if (app.btl_tut_flg != 0)
        {
            return;
        }

        // A missed attack skips the critical roll completely.
        if (srnd(app) % 100 < enemy_hit_down)
        {
            app.attack_hit_flg = false;
        }
        else
        {
            if (srnd(app) % 100 < command_num)
            {
                app.other_flg |= 256;
            }
        }

        // Status 9472 on the target turns any miss back into a hit, but without the critical bit,
        // because that roll was skipped.
        if (0 != btl_stat_chk(app, target, 9472))
        {
            app.attack_hit_flg = true;
        }

        //ここでダメージがない場合連携に加える
        if (idx < app.btl_ply_max &&
             (app.other_flg & 8) == 0 &&
             mode == 0 &&
             app.attack_hit_flg &&
             target >= app.btl_ply_max)
        { //連携
            // A player's direct hit on a monster can draw other players into a combo. The leading
            // attacker is the first entry of btl_act_que_tbl, and renkei_set resets attack_hit_flg
            // to true on return.
            renkei_set(app, -1, target, 0, app.btl_act_que_tbl[0]);
        }
    }

    //死んでいるキャラの場合に、表示するキャラにカーソルを向かわせる
    // mode=3 特別指定
    // mode=0 敵がプレイヤーを狙う時に生き残ったプレイヤーをランダムで狙うか
    // mode=1 プレイヤーが敵を狙う モード
    // mode=2 敵が敵を狙うモード
    short target_reset(GameLib app, int idx, int mode)
    {

        // Returns idx unchanged when that character is alive and lacks flag 0x01000000; otherwise
        // it returns a living character from the same side.
        int w;
        int item_chr_start, item_chr_end;
        int w_start;
        int dead_cnt = 0;
        // Monster areas from 6 up to 14 are searched in order; renkei is the exclusive upper
        // bound, 15.
        int area_w_count = 6;
        int renkei;

        renkei = area_w_count + 9;

        // 生きていないキャラ
        if (app.btl_chr_hp[idx] <= 0 || (app.btl_chr_flg[idx] & 16777216) != 0)
        {//対象キャラが戦闘不能

            // The replacement is searched on idx's own side: btl_ply_max to btl_chr_max for
            // monsters, 0 to btl_ply_max for players.
            item_chr_start = app.btl_ply_max;
            item_chr_end = app.btl_chr_max;
            if (idx < app.btl_ply_max)
            {
                item_chr_start = 0;
                item_chr_end = app.btl_ply_max;
            }

            w_start = item_chr_start;

            // 周囲の指定
            if (mode == 3)
            { //特別指定(前or後ろ思考無し)
                // Mode 3 takes the first living member whose position is neither 1 nor 2.
                for (; item_chr_start < item_chr_end; item_chr_start += 1)
                {
                    if (app.btl_chr_hp[item_chr_start] > 0 &&         //死んでない
                         ((app.btl_chr_flg[item_chr_start] & 0x01000000) == 0) &&//生き残ってる
                         app.btl_chr_pos[item_chr_start] != 2 &&      //キャラが後衛ではない
                         app.btl_chr_pos[item_chr_start] != 1)        //キャラが前衛ではない
                    {
                        break;
                    }
                }

                // If mode 3 finds no one, the start is reset and the random search below runs,
                // because mode 3 is not 0.
                if (item_chr_start != item_chr_end)
                {
                    return (short)item_chr_start;
                }
                else
                {
                    //どちらでも無い場合はまた近い生き残りを見ていくモードになる
                    item_chr_start = w_start;
                }
            }

            //プレイヤー意図しない、連携時で近い人を探す
            if (mode == 0)
            {
                // On the player side, mode 0 returns the first living player in index order. If no
                // candidate qualifies, the result stays 0.
                idx = 0;
                for (; item_chr_start < item_chr_end; item_chr_start += 1)
                {
                    w = item_chr_start;

                    if (w_start == app.btl_ply_max)
                    {
                        //数値で指定した区域の人物に変更
                        do
                        {
                            // On the monster side, this finds the first living monster in the
                            // lowest-numbered area from 6 to 14. If none is found it falls back to
                            // the first monster, so every pass of the outer loop checks the same
                            // candidate.
                            w = w_start;
                            for (; w < item_chr_end; w += 1)
                            {
                                if ((area_w_count == app.btl_chr_area[w]) &&//地域が現在力る区域
                                     app.btl_chr_hp[w] > 0 &&//死んでない
                                     ((app.btl_chr_flg[w] & 0x01000000) == 0))//生き残ってる
                                {
                                    break;
                                }
                            }

                            if (w != item_chr_end)
                            {
                                break;
                            }

                            area_w_count += 1;
                        }
                        while (area_w_count < renkei);

                        if (w == item_chr_end)
                        {
                            //最初の人数が最初の区域
                            if (w_start == app.btl_ply_max)
                            {
                                area_w_count = 6;
                            }
                            else
                            {
                                area_w_count = 0;
                            }

                            w = w_start;
                        }
                    }

                    //5キャラ以上或いは(1プレイヤー5キャラ、敵は5キャラ2状態)
                    if (app.btl_chr_hp[w] > 0 &&         //死んでない
                         ((app.btl_chr_flg[w] & 0x01000000) == 0))//生き残ってる
                    {
                        idx = w;
                        break;
                    }
                }
            }
            else
            {
                for (; ; )
                {
                    // Each pass walks the side in order and takes each living character with a 50%
                    // chance. The first is picked 50% of the time and the second 25%, so earlier
                    // indices are favoured.
                    idx = -1;
                    w = w_start;
                    dead_cnt = 0;
                    for (; w < item_chr_end; w += 1)
                    {
                        if (app.btl_chr_hp[w] > 0 &&         //死んでない
                             ((app.btl_chr_flg[w] & 0x01000000) == 0))//生き残ってる
                        {
                            dead_cnt += 1;
                            if (srnd(app) % 100 < 50)
                            {
                                idx = w;
                                break;
                            }
                        }
                    }

                    // 例により4人にしても50%しか当たらない
                    if (idx == -1)
                    {
                        if (dead_cnt != 0)
                        {
                            // If someone is alive but no roll succeeded, the scan starts again.
                            continue;
                        }
                        else
                        {
                            // When nobody on the side is alive, the first index of the side is
                            // returned.
                            idx = w_start;
                        }
                    }
                    break;
                }
            }
        }

        return (short)idx;
    }

    //行動順を決定して設定する (mode=0 全体、mode=1 プレイヤー、mode=2 は敵)
    void btl_que_tbl_set(GameLib app, int mode)
    {

        // Every mode starts by setting moji_time to 12; the all-character mode then sets it to 0.
        app.moji_time = 12;
        //プレイヤー側から行動させる場合
        if (mode == 1)
        {
            app.btl_moji_flg |= 4;//プレイヤーのターン
            // que_tbl_fset needs the first slot of each segment filled with that segment's first
            // candidate, so each sort is seeded before it runs.
            app.btl_act_que_tbl[0] = 0;

            //プレイヤーの通常攻撃の順番を決定する
            que_tbl_fset(app, 0, 0, app.btl_ply_max);

            // The monster segment starts right after the btl_ply_max player slots, seeded with the
            // first monster index.
            app.btl_act_que_tbl[app.btl_ply_max] = (short)app.btl_ply_max;

            //敵の通常攻撃の順番を決定する
            que_tbl_fset(app, app.btl_ply_max, app.btl_ply_max, app.btl_emy_max);

            // Mode 1 puts players first, then monsters, each group sorted by agility.
            act_time_ini(app, 2);//プレイヤーから行動
        }
        else if (mode == 2)
        {
            app.btl_moji_flg |= 8;//敵のターン
            app.btl_act_que_tbl[0] = (short)app.btl_ply_max;//敵から行動

            //敵の通常攻撃の順番を決定する
            que_tbl_fset(app, 0, app.btl_ply_max, app.btl_emy_max);

            // In mode 2 the monsters fill the first btl_emy_max slots, and the player segment is
            // seeded with player 0.
            app.btl_act_que_tbl[app.btl_emy_max] = 0;
            //プレイヤーの通常攻撃の順番を決定する
            que_tbl_fset(app, app.btl_emy_max, 0, app.btl_ply_max);

            act_time_ini(app, 3);//敵から行動
        }
        else
        {
            // In mode 0 players and monsters are sorted together across all btl_chr_max slots.
            app.btlaniTime = 0;
            app.moji_time = 0;
            app.btl_act_que_tbl[0] = 0;//通常攻撃開始全キャラから

            //全キャラの通常攻撃の順番を決定する
            que_tbl_fset(app, 0, 0, app.btl_chr_max);

            // Both ATB counters are started in this mode.
            act_time_ini(app, 0);//全体ＡＴＢ
            act_time_ini(app, 1);//自分のＡＴＢカウント表示
        }
    }

    //素早さの高い順に行動順テーブルへ並べる
    void que_tbl_fset(GameLib app, int str_idx, int min_idx, int max)
    {
        //① 候補の選定
        for (int ix = 1; ix < max; ix += 1)
        {
            // An insertion sort into descending agility over max candidates, from min_idx onward,
            // written into slots from str_idx onward. For agilities 5, 9 and 7 the order becomes
            // [1, 0] and then [1, 2, 0].
            int wk = ix - 1;
            //② 候補よりも速い行動キャラが
            for (; wk >= 0; wk--)
            {
                // The agility is read through the queue slot, so it is the agility of the
                // character already placed there.
                short agl = app.btl_chr_agl[app.btl_act_que_tbl[wk + str_idx]];
                int agl_search = app.btl_chr_agl[ix + min_idx];
                if (agl >= agl_search)
                {
                    // Stopping at an equal agility keeps the earlier index ahead of the later one.
                    break;
                }
                
                //③ 速い候補が見つからなかった時は、その候補を一つ後ろにずらす
                app.btl_act_que_tbl[ix - (ix - (wk + 1)) + str_idx] = app.btl_act_que_tbl[wk + str_idx];
            }

            //見つかっている時は、検索したあと(最速キャラが表示される)にソートする
            app.btl_act_que_tbl[wk + 1 + str_idx] = (short)(ix + min_idx);
        }
    }
}
