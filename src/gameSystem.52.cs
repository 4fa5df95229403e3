/*
 * Handles a combatant's death in battle. It zeroes the combatant's HP, clears its per-battle state
 * and removes it from the action queue, then branches on whether the index is a party member
 * (below btl_ply_max) or an enemy. For party members it stops animations and effects, releases
 * enemy targeting on them and caps their SP. For enemies it plays death effects, tallies
 * experience, gold and skill points, rolls item drops through item_drop_set and advances sub-quest
 * kill counters. The queue helpers keep btl_act_que_tbl and btl_act_que_tbl_back packed by
 * shifting entries down, bounded by btl_chr_max - btl_chr_death, so a removal has to happen before
 * the death count is raised.
 */
using UnityEngine;

public partial class gameSystem
{
    /// <summary>
    /// Indices below btl_ply_max are party members; an enemy's local index into the enemy tables is
    /// idx - btl_ply_max. Mode 3 skips the pre-death bookkeeping, the flag snapshot and restore,
    /// and the lowering of the companion object. Mode 2 skips enemy death effects and rewards. Only
    /// mode 0 handles the chest case, and in that case the method can return without killing the
    /// enemy at all.
    /// </summary>
    private void btl_death_set(gameSystem.GameLib app, int idx, int mode)
    {
        // j and k multiply the extra experience and gold bonus, which is added as (j - 1) and (k -
        // 1) times the base amount.
        int j = 1;
        int k = 1;
        // Set once any drop has been recorded for this enemy, so that each later drop stage is
        // skipped.
        bool flag = false;
        // flag2 to flag6 snapshot bits that btl_chr_clear wipes. It zeroes btl_chr_flg and
        // btl_chr_flg3 and masks btl_chr_flg2. The block at the end restores these bits when mode
        // is not 3.
        bool flag2 = false;
        bool flag3 = false;
        bool flag4 = false;
        bool flag5 = false;
        bool flag6 = false;
        // Read from a btl_chr_flg2 bit that btl_chr_clear's mask clears; for a party member it
        // triggers a scale request back to the kept scale.
        bool flag8 = false;
        if (mode != 3)
        {
            if ((app.btl_chr_flg2[idx] & 33554432) != 0)
            {
                flag8 = true;
            }
            // When the dying combatant is the current actor at the head of the queue, KEY_DIR_2 is
            // set in other_flg and the chained-action state is reset. The later actor-based drop
            // bonus and heat gauge gain are gated on that bit.
            if (idx == (int)app.btl_act_que_tbl[0])
            {
                app.other_flg |= KEY_DIR_2;
                app.renzoku_koudou_cnt = 0;
                app.active_taiki[idx] = 0;
                app.bcombo_ply_flg = false;
                app.two_active_flg = false;
                app.skill_kasoku_num = 0;
            }
            if ((app.btl_chr_flg[idx] & 33554432) != 0)
            {
                flag2 = true;
            }
            if ((app.btl_chr_flg3[idx] & 128) != 0)
            {
                flag3 = true;
            }
            if ((app.btl_chr_flg3[idx] & KEY_DIR_2) != 0)
            {
                flag4 = true;
            }
            if ((app.btl_chr_flg3[idx] & 4) != 0)
            {
                flag5 = true;
            }
            if ((app.btl_chr_flg2[idx] & 8) != 0)
            {
                flag6 = true;
            }
            // A mode 0 death of an enemy whose monster data has SYS_KEY_BUTTON_ON in column
            // KEY_DIR_6 goes through the chest handling.
            if (mode == 0 && idx >= app.btl_ply_max && (app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_6] & SYS_KEY_BUTTON_ON) != 0)
            {
                if ((int)app.btl_emy_no[idx - app.btl_ply_max] < 999 || (int)app.btl_emy_no[idx - app.btl_ply_max] >= 160)
                {
                    // On the first death of such an enemy, treasure is granted and HP is set to 1
                    // so the enemy stays alive. The enemy is marked opened, its selection is
                    // cleared and animation 1 plays on object slot 8 plus its local index. The
                    // method then returns, so none of the death processing below runs.
                    if (!app.kibako_open_chr_flg[idx - app.btl_ply_max])
                    {
                        get_takara_set(app, idx, 0);
                        app.btl_chr_hp[idx] = 1;
                        app.kibako_open_flg = true;
                        app.kibako_open_chr_flg[idx - app.btl_ply_max] = true;
                        app.kibako_set_flg = false;
                        app.kibako_idx = (sbyte)idx;
                        app.takara_num -= 1;
                        if (app.com_set_selUse == idx - app.btl_ply_max)
                        {
                            app.com_set_selUse = -1;
                            app.com_set_area_check = -1;
                        }
                        btl_obj_animation_req(8 + (idx - app.btl_ply_max), this.emy_anime_name_tbl[1], 0f, 0);
                        return;
                    }
                }
                else
                {
                    hako_break_chk(app, idx);
                }
            }
            // When btl_vector_flg_chk reports a vector state, it is cleared. For a party member
            // the model's kept scale is reapplied, and so is the companion object's scale, if that
            // object exists. The loop runs once, for offset 0.
            if (btl_vector_flg_chk(app, idx) != 0)
            {
                app.btl_chr_vector[idx] = 0;
                if (idx < app.btl_ply_max)
                {
                    M_postScale(app.scr_hensu[1211 + idx], app.btl_chr_scale[idx, 0], app.btl_chr_scale[idx, 1], app.btl_chr_scale[idx, 2]);
                    for (int l = 0; l < 1; l++)
                    {
                        if (GSYS.cobj_data_obj[KEY_DIR_1 + app.scr_hensu[1211 + idx] + l] != null)
                        {
                            btl_nakama_scale_reset(app, app.scr_hensu[1211 + idx] + l, idx, app.btl_nakama_scale[idx, 0], app.btl_nakama_scale[idx, 1], app.btl_nakama_scale[idx, 2]);
                        }
                    }
                }
            }
            if (idx >= app.btl_ply_max)
            {
                // Keeps the enemy's HP as it was just before it is zeroed below.
                app.keep_death_hp[idx - app.btl_ply_max] = app.btl_chr_hp[idx];
            }
        }
        // Every mode reaches this point. btl_que_chr_del runs before btl_chr_death is incremented,
        // so its shift covers the queue's length as it was before this death.
        app.btl_chr_hp[idx] = 0;
        app.btl_chr_hp_write[idx] = 0;
        btl_chr_clear(app, idx);
        btl_que_chr_del(app, idx);
        // Clears the sign bit of btl_chr_flg2, which btl_chr_clear's mask keeps.
        if (!app.death_set_flg)
        {
            app.btl_chr_flg2[idx] &= int.MaxValue;
        }
        // Destroys the status effect object attached to this combatant and requests a resource
        // unload.
        if (app.btl_efe_obj_id_ijou[idx] != null)
        {
            Object.Destroy(app.btl_efe_obj_id_ijou[idx]);
            app.btl_efe_obj_id_ijou[idx] = null;
            GSYS.res_unload_req_flg = 1;
        }
        app.btl_chr_death++;
        // Party branch. scr_hensu[1211 + idx] is used as this member's object slot, and KEY_DIR_1
        // plus that slot addresses a companion object tied to it.
        if (idx < app.btl_ply_max)
        {
            if (GSYS.cobj_data_obj[(int)app.scr_hensu[1211 + idx]] != null)
            {
                GSYS.obj_animator[(int)app.scr_hensu[1211 + idx]].speed = 1f * this.ply_speed;
            }
            for (int m = 0; m < 1; m++)
            {
                if (GSYS.cobj_data_obj[KEY_DIR_1 + app.scr_hensu[1211 + idx] + m] != null)
                {
                    if (mode != 3)
                    {
                        // The companion object is moved down by its btl_nakama_pos_dat_sub row's
                        // column 1 minus 0.05. With an offset of 1.0, y drops by 0.95.
                        Vector3 v = GSYS.cobj_data_obj[KEY_DIR_1 + app.scr_hensu[1211 + idx] + m].transform.position;
                        v.y -= this.btl_nakama_pos_dat_sub[app.scr_hensu[691 + app.scr_hensu[1211 + idx]] - 260][1] - 0.05f;
                        btl_chr_trans_req_set(app, KEY_DIR_10 + app.scr_hensu[1211 + idx] + m, v, 20f, KEY_DIR_26, 0);
                    }
                    GSYS.obj_animator[KEY_DIR_1 + app.scr_hensu[1211 + idx] + m].speed = 1f * this.ply_speed;
                }
            }
            app.btl_ply_death++;
            // Frees every enemy lock and attack target that points at the dead member. For an
            // attacking enemy, bit 512 of btl_chr_flg3 is also cleared (-513 is ~512).
            for (int n = app.btl_ply_max; n < app.btl_chr_max; n++)
            {
                if ((int)app.tag_lock_idx[n - app.btl_ply_max] == idx)
                {
                    app.tag_lock_idx[n - app.btl_ply_max] = -1;
                }
                if ((int)app.btl_emy_atk_tag[n - app.btl_ply_max] == idx)
                {
                    app.btl_chr_flg3[n] &= -513;
                    app.btl_emy_atk_tag[n - app.btl_ply_max] = -1;
                }
            }
            // A member with equipment effect 250 resets a_dam_jojo_up when it dies.
            if (soubi_kouka_chk(app, idx, 250) != 0)
            {
                app.a_dam_jojo_up = 0;
            }
            // Stops running animations, clears pending requests and queues animations 3 then 1,
            // first for the model and then for the companion.
            chr_btl_animation_all_stop(app, app.scr_hensu[1211 + idx], -1);
            btl_obj_animation_req_clear(app, app.scr_hensu[1211 + idx]);
            btl_animation_req(app.scr_hensu[1211 + idx], 3, 0f, 0, 0);
            btl_animation_req(app.scr_hensu[1211 + idx], 1, 0f, 0, 0);
            for (int num2 = 0; num2 < 1; num2++)
            {
                if (GSYS.cobj_data_obj[KEY_DIR_1 + app.scr_hensu[1211 + idx] + num2] != null)
                {
                    nakama_btl_animation_all_stop(app, app.scr_hensu[1211 + idx] + num2, -1);
                    btl_obj_animation_req_clear(app, KEY_DIR_1 + app.scr_hensu[1211 + idx] + num2);
                }
            }
            btl_n_animation_req(app, app.scr_hensu[1211 + idx], 3, 0f, 0);
            btl_n_animation_req(app, app.scr_hensu[1211 + idx], 1, 0f, 0);
            // A death in area 0 resets btl_jinkei_type to -1.
            if (app.btl_chr_area[idx] == 0)
            {
                app.btl_jinkei_type = -1;
            }
            // Destroys the effect object indexed by the member's object slot, as opposed to the
            // one indexed by idx below.
            if (app.btl_efe_obj_id[(int)app.scr_hensu[1211 + idx]] != null)
            {
                Object.Destroy(app.btl_efe_obj_id[(int)app.scr_hensu[1211 + idx]]);
                app.btl_efe_obj_id[(int)app.scr_hensu[1211 + idx]] = null;
                GSYS.res_unload_req_flg = 1;
            }
            if (app.btl_efe_obj_id_wb[idx] != null)
            {
                Object.Destroy(app.btl_efe_obj_id_wb[idx]);
                app.btl_efe_obj_id_wb[idx] = null;
            }
            // Caps SP max at the sum of three scr_hensu entries for this slot. For example,
            // entries 50, 20 and 10 give a cap of 80, so an SP max of 95 drops to 80. The written
            // SP is then clamped to that cap and copied into btl_chr_sp.
            if (app.btl_chr_sp_max[idx] > app.scr_hensu[579 + (int)app.scr_hensu[1211 + idx]] + app.scr_hensu[715 + (int)app.scr_hensu[1211 + idx]] + app.scr_hensu[891 + (int)app.scr_hensu[1211 + idx]])
            {
                app.btl_chr_sp_max[idx] = app.scr_hensu[579 + (int)app.scr_hensu[1211 + idx]] + app.scr_hensu[715 + (int)app.scr_hensu[1211 + idx]] + app.scr_hensu[891 + (int)app.scr_hensu[1211 + idx]];
            }
            if (app.btl_chr_sp_write[idx] > app.btl_chr_sp_max[idx])
            {
                app.btl_chr_sp_write[idx] = app.btl_chr_sp_max[idx];
            }
            app.btl_chr_sp[idx] = app.btl_chr_sp_write[idx];
            if (flag8)
            {
                // The kept scale is passed as an integer percentage; 1.2 becomes 120.
                btl_chr_scale_req_set(app, idx, (int)(app.btl_chr_scale_kp[idx, 0] * 100f), 60, KEY_DIR_6);
            }
        }
        else
        {
            // Enemy branch. Enemy objects live at slot 8 plus the local index, so idx =
            // btl_ply_max + 2 uses slot 10.
            if (GSYS.cobj_data_obj[8 + idx - app.btl_ply_max] != null)
            {
                GSYS.obj_animator[8 + idx - app.btl_ply_max].speed = 1f * this.ply_speed;
            }
            // Drops the command selection if it pointed at this enemy.
            if (app.com_set_selUse == idx - app.btl_ply_max)
            {
                app.com_set_selUse = -1;
                app.com_set_area_check = -1;
            }
            if (mode != 2)
            {
                // Enemy numbers below 150, or 166 and above, play death animations 1 and 2 and get
                // an effect at their position. Mode 2 skips this.
                if ((int)app.btl_emy_no[idx - app.btl_ply_max] < 150 || ((int)app.btl_emy_no[idx - app.btl_ply_max] >= 999 && (int)app.btl_emy_no[idx - app.btl_ply_max] < 160) || (int)app.btl_emy_no[idx - app.btl_ply_max] >= 166)
                {
                    btl_emy_animation_req(idx - app.btl_ply_max, 1, 0f, 0);
                    btl_emy_animation_req(idx - app.btl_ply_max, 2, 0f, 0);
                    efe_pos_set(app, idx, 0);
                    // Numbers 219, 225, 228 and 999 get six bursts of effect 6 at offset positions
                    // with different delays instead of one.
                    if (app.btl_emy_no[idx - app.btl_ply_max] == 219 || app.btl_emy_no[idx - app.btl_ply_max] == 225 || app.btl_emy_no[idx - app.btl_ply_max] == 228 || app.btl_emy_no[idx - app.btl_ply_max] == 999)
                    {
                        effect_request2(6, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx + 1, 0, btl_efe_size_get(app, idx), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 1);
                        effect_request2(6, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx + 1, 10, btl_efe_size_get(app, idx), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 1);
                        effect_request2(6, app.efe_pos[0] + KEY_DIR_6, app.efe_pos[1], app.efe_pos[2], idx + 1, 10, btl_efe_size_get(app, idx), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 1);
                        effect_request2(6, app.efe_pos[0] + 10, app.efe_pos[1] - KEY_DIR_6, app.efe_pos[2], idx + 1, KEY_DIR_6, btl_efe_size_get(app, idx), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 1);
                        effect_request2(6, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx + 1, KEY_DIR_6, btl_efe_size_get(app, idx), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 1);
                        effect_request2(6, app.efe_pos[0] - 10, app.efe_pos[1] + KEY_DIR_6, app.efe_pos[2], idx + 1, KEY_DIR_16, btl_efe_size_get(app, idx), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 1);
                    }
                    else
                    {
                        effect_request2(6, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx + 1, 0, btl_efe_size_get(app, idx), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 1);
                    }
                }
            }
            // btl_mst_max counts remaining enemies; the running death count is capped at 100.
            app.btl_mst_max--;
            app.btl_mst_death_cnt++;
            if (app.btl_mst_death_cnt > 100)
            {
                app.btl_mst_death_cnt = 100;
            }
            area_data_del(app, idx);
            // Rewards and drops are skipped when hoshoku_flg is set or the mode is 2.
            if (!app.hoshoku_flg && mode != 2)
            {
                // num3 is a level-based percentage. num5 (experience) and num6 (gold) come from
                // monster columns KEY_DIR_SC_DN and 14 scaled by level. For example, base 200 with
                // the escape bit becomes 800, scr_flg[140] == 2 raises it to 1000, and num3 = 80
                // gives 800.
                int num3 = EmyLvHoseiLateGet(app, app.btl_chr_lv[idx], app.btl_chr_lv_ave);
                int num4 = 0;
                long num5 = btl_emy_stat_get(app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_SC_DN] * 100 / 100, app.btl_chr_lv[idx], 6);
                long num6 = btl_emy_stat_get(app.monster_dat_tbl[idx - app.btl_ply_max][14] * 100 / 100, app.btl_chr_lv[idx], 7);
                // btl_chr_clear keeps bit 4194304 of btl_chr_flg2, so this check still sees it
                // after the clear above.
                if (app.btl_esc_flg && (app.btl_chr_flg2[idx] & 4194304) != 0)
                {
                    num5 = num5 * 400L / 100L;
                    num6 = num6 * 400L / 100L;
                }
                if ((int)app.scr_flg[140] == 2)
                {
                    num5 = num5 * 125L / 100L;
                    num6 = num6 * 125L / 100L;
                }
                else if ((int)app.scr_flg[140] == 3)
                {
                    num5 = num5 * 150L / 100L;
                    num6 = num6 * 150L / 100L;
                }
                num5 = num5 * (long)num3 / 100L;
                // Experience is floored at 1, but gold can stay 0.
                if (num5 == 0L)
                {
                    num5 = 1L;
                }
                num6 = num6 * (long)num3 / 100L;
                // Each overkill beyond the first adds 5 percent to the bonus pools, with a floor
                // of 1. With over_kill_num 3 and experience 800, the bonus is 800 × 10 / 100 = 80.
                if ((long)app.over_kill_num[idx] > 1L)
                {
                    long num7 = num5 * (5L * ((long)app.over_kill_num[idx] - 1L)) / 100L;
                    if (num7 <= 0L)
                    {
                        num7 = 1L;
                    }
                    app.btl_get_exp_bonus += (int)num7;
                    num7 = num6 * (5L * ((long)app.over_kill_num[idx] - 1L)) / 100L;
                    if (num7 <= 0L)
                    {
                        num7 = 1L;
                    }
                    app.btl_get_gold_bonus += (int)num7;
                }
                app.btl_get_exp += (int)num5;
                app.btl_get_gold += (int)num6;
                app.btl_get_exp_bonus += (int)(num5 * (long)(j - 1));
                app.btl_get_gold_bonus += (int)(num6 * (long)(k - 1));
                // Each tally is clamped to 9,999,999 after this enemy's share is added.
                if (app.btl_get_exp > 9999999)
                {
                    app.btl_get_exp = 9999999;
                }
                if (app.btl_get_gold > 9999999)
                {
                    app.btl_get_gold = 9999999;
                }
                if (app.btl_get_exp_bonus > 9999999)
                {
                    app.btl_get_exp_bonus = 9999999;
                }
                if (app.btl_get_gold_bonus > 9999999)
                {
                    app.btl_get_gold_bonus = 9999999;
                }
                // Skill points use the first match among bits 1, 2 and 4 of column KEY_DIR_6.
                // Without those bits the base is KEY_DIR_1 + level/4. When btl_esc_flg is set the
                // base is 1 + level/10, tripled for sizes 3, 4 and 6 and quintupled for size 2.
                // Level 20 at size 2 gives (1 + 2) × 5 = 15.
                if ((app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_6] & 1) != 0)
                {
                    num4 = 5 + (int)app.btl_chr_lv[idx] / 4;
                }
                else if ((app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_6] & 2) != 0)
                {
                    num4 = 10 + (int)app.btl_chr_lv[idx] / 4;
                }
                else if ((app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_6] & 4) != 0)
                {
                    num4 = KEY_DIR_16 + (int)app.btl_chr_lv[idx] / 4;
                }
                else if (!app.btl_esc_flg)
                {
                    num4 = KEY_DIR_1 + (int)app.btl_chr_lv[idx] / 4;
                }
                else
                {
                    num4 = 1 + (int)app.btl_chr_lv[idx] / 10;
                    if ((int)app.btl_chr_size[idx] == 4 || (int)app.btl_chr_size[idx] == 3 || (int)app.btl_chr_size[idx] == 6)
                    {
                        num4 *= 3;
                    }
                    else if ((int)app.btl_chr_size[idx] == 2)
                    {
                        num4 *= 5;
                    }
                }
                // The escape bit multiplies skill points by 8 and bumps counter 924. A defense of
                // -1 or lower bumps counter 3499.
                if (app.btl_esc_flg && (app.btl_chr_flg2[idx] & 4194304) != 0)
                {
                    num4 *= 8;
                    Update_Counter(app, 924, 1);
                }
                if (app.btl_chr_def[idx] <= -1)
                {
                    Update_Counter(app, 3499, 1);
                }
                if ((int)app.scr_flg[140] == 2)
                {
                    num4 = num4 * 125 / 100;
                }
                else if ((int)app.scr_flg[140] == 3)
                {
                    num4 = num4 * 150 / 100;
                }
                // Each overkill beyond the first adds one bonus skill point; both skill point
                // tallies are clamped to 9999.
                if ((int)app.over_kill_num[idx] > 0)
                {
                    app.btl_get_skill_point_bonus += (int)(app.over_kill_num[idx] - 1);
                }
                app.btl_get_skill_point += (int)((long)num4 * 100L / 100L);
                if (app.btl_get_skill_point >= 9999)
                {
                    app.btl_get_skill_point = 9999;
                }
                if (app.btl_get_skill_point_bonus >= 9999)
                {
                    app.btl_get_skill_point_bonus = 9999;
                }
                // Drops are only rolled while fewer than KEY_DIR_10 items are collected,
                // scr_hensu[478] is none of the listed values and scr_flg[142] is zero.
                if (app.get_item_cnt < KEY_DIR_10 && (int)app.scr_hensu[478] != 164 && (int)app.scr_hensu[478] != 167 && (int)app.scr_hensu[478] != 999 && (int)app.scr_hensu[478] != 216 && (int)app.scr_flg[142] == 0)
                {
                    // Without btl_esc_flg, drops are certain for each column that is not -1.
                    // Column KEY_DIR_3 needs scr_flg[140] == 3, column KEY_DIR_2 needs nothing
                    // more, and column KEY_DIR_1 needs scr_flg[140] >= 2. One enemy can therefore
                    // add up to three items.
                    if (!app.btl_esc_flg)
                    {
                        if ((int)app.scr_flg[140] == 3 && (int)app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_3] != -1)
                        {
                            this.item_drop_set(app, idx, 2);
                            flag = true;
                        }
                        if ((int)app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_2] != -1)
                        {
                            this.item_drop_set(app, idx, 1);
                            flag = true;
                        }
                        if ((int)app.scr_flg[140] >= 2 && (int)app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_1] != -1)
                        {
                            this.item_drop_set(app, idx, 0);
                            flag = true;
                        }
                    }
                    else
                    {
                        // With btl_esc_flg, the drop chance is KEY_DIR_6 percent plus one per
                        // extra overkill. Each srnd call is a fresh roll: the first picks a branch
                        // against KEY_DIR_ANA_ALL, and the next is checked against the
                        // btl_drop_rnd_tbl row for scr_flg[140].
                        num4 = KEY_DIR_6;
                        if ((int)app.over_kill_num[idx] > 1)
                        {
                            num4 += (int)(app.over_kill_num[idx] - 1);
                        }
                        if (srnd(app) % 100 < num4)
                        {
                            if (srnd(app) % 100 < (int)KEY_DIR_ANA_ALL)
                            {
                                if (srnd(app) % 100 < (int)this.btl_drop_rnd_tbl[(int)app.scr_flg[140]][0] && (int)app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_2] != -1)
                                {
                                    this.item_drop_set(app, idx, 1);
                                    flag = true;
                                }
                            }
                            else if (srnd(app) % 100 < (int)this.btl_drop_rnd_tbl[(int)app.scr_flg[140]][1])
                            {
                                if ((int)app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_3] != -1)
                                {
                                    this.item_drop_set(app, idx, 2);
                                    flag = true;
                                }
                            }
                            else if ((int)app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_1] != -1)
                            {
                                this.item_drop_set(app, idx, 0);
                                flag = true;
                            }
                        }
                    }
                    // Equipment effect 92 on the party gives a second chance. A winning roll
                    // splits 66 to 34 between columns KEY_DIR_2 and KEY_DIR_3, and nothing drops
                    // if the chosen column is -1.
                    if (!flag)
                    {
                        if (app.get_item_cnt < KEY_DIR_10)
                        {
                            num4 = soubi_kouka_chk(app, -1, 92);
                            if (srnd(app) % 100 < num4)
                            {
                                if (srnd(app) % 100 < 66)
                                {
                                    if ((int)app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_2] != -1)
                                    {
                                        this.item_drop_set(app, idx, 1);
                                        flag = true;
                                    }
                                }
                                else if ((int)app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_3] != -1)
                                {
                                    this.item_drop_set(app, idx, 2);
                                    flag = true;
                                }
                            }
                        }
                    }
                    if (!flag)
                    {
                        if (app.get_item_cnt < KEY_DIR_10)
                        {
                            // The actor's equipment effect 300 adds to rare_percentage_up only
                            // while the actor is still alive and has the 67108864 bit.
                            // btl_drop_kakutei_flg forces the chance to 100.
                            if ((app.other_flg & KEY_DIR_2) == 0 && (app.btl_chr_flg2[(int)app.btl_act_que_tbl[0]] & 67108864) != 0)
                            {
                                app.rare_percentage_up += (short)soubi_kouka_chk(app, (int)app.btl_act_que_tbl[0], 300);
                            }
                            if (app.btl_drop_kakutei_flg)
                            {
                                app.rare_percentage_up = 100;
                            }
                            if (srnd(app) % 100 < (int)app.rare_percentage_up)
                            {
                                // One roll picks the column: under 70 tries KEY_DIR_1, under 95
                                // tries KEY_DIR_2, and anything else tries KEY_DIR_3. A roll of 80
                                // takes KEY_DIR_2 if that column is set; otherwise it falls
                                // through to KEY_DIR_3.
                                int num8 = srnd(app) % 100;
                                if ((int)app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_1] != -1 && num8 < 70)
                                {
                                    this.item_drop_set(app, idx, 0);
                                    flag = true;
                                }
                                else if ((int)app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_2] != -1 && num8 < 95)
                                {
                                    this.item_drop_set(app, idx, 1);
                                    flag = true;
                                }
                                else if ((int)app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_3] != -1)
                                {
                                    this.item_drop_set(app, idx, 2);
                                    flag = true;
                                }
                            }
                        }
                    }
                    if (!flag)
                    {
                        // Last chance: item ids in KEY_DIR_1 from 90 up to 169 drop with
                        // KEY_DIR_26 percent.
                        if ((int)app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_1] >= 90 && (int)app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_1] < 170 && srnd(app) % 100 < KEY_DIR_26)
                        {
                            this.item_drop_set(app, idx, 0);
                            flag = true;
                        }
                    }
                    // Reset so an accumulated rare bonus never carries over to the next enemy.
                    app.rare_percentage_up = 0;
                }
                // Counter 1260 counts kills that reached the reward stage.
                Update_Counter(app, 1260, 1);
            }
            // Marks the enemy dead and sets the death timer; the listed enemy numbers get the
            // longer KEY_DIR_28.
            app.btl_chr_flg[idx] |= KEY_DIR_18;
            app.btldeathTime = KEY_DIR_7;
            if ((int)app.btl_emy_no[idx - app.btl_ply_max] == 219 || (int)app.btl_emy_no[idx - app.btl_ply_max] == 225 || (int)app.btl_emy_no[idx - app.btl_ply_max] == 228 || (int)app.btl_emy_no[idx - app.btl_ply_max] == 999)
            {
                app.btldeathTime = KEY_DIR_28;
            }
            // Killing 219 or 225 kills every other living enemy through recursive mode 0 calls,
            // each with its own rewards. This enemy's HP is already 0, so the HP check skips it.
            if ((int)app.btl_emy_no[idx - app.btl_ply_max] == 219 || (int)app.btl_emy_no[idx - app.btl_ply_max] == 225)
            {
                for (int num9 = app.btl_ply_max; num9 < app.btl_chr_max; num9++)
                {
                    if (app.btl_chr_hp[num9] > 0)
                    {
                        this.btl_death_set(app, num9, 0);
                    }
                }
            }
            else if ((int)app.scr_hensu[478] == 999)
            {
                app.btl_act_que_time_cnt[app.btl_ply_max + 1] = 0;
            }
            // The monster group comes from the player's map cell, or from the sea table when
            // scr_flg[KEY_DIR_23] is 1. A negative group skips the sub-quest counting.
            int num10 = monster_group_get(app, app.gchr_x[app.plyIdx] / app.map_cel_size, app.gchr_y[app.plyIdx] / app.map_cel_size, 1);
            if ((int)app.scr_flg[KEY_DIR_23] == 1)
            {
                num10 = sea_monster_group_get(app, app.gchr_x[app.plyIdx] / app.map_cel_size, app.gchr_y[app.plyIdx] / app.map_cel_size);
            }
            if (num10 >= 0)
            {
                // sub_quest_mon_cnt rows are scanned in order, and the first active matching row
                // takes the kill. Its counter is incremented only while below the row's target,
                // and the loop stops either way.
                for (int num11 = 0; num11 < this.sub_quest_mon_cnt.GetLength(0); num11++)
                {
                    if ((int)app.scr_flg[(int)this.sub_quest_mon_cnt[num11, 1]] == 1)
                    {
                        if (((int)this.sub_quest_mon_cnt[num11, 0] < 110 && (int)app.btl_emy_no[idx - app.btl_ply_max] == (int)this.sub_quest_mon_cnt[num11, 4]) || ((int)this.sub_quest_mon_cnt[num11, 0] >= 110 && (int)this.monsterGroupZukanIdxTbl[num10] == (int)app.scr_hensu[(int)this.sub_quest_mon_cnt[num11, 4]]))
                        {
                            if ((int)app.scr_flg[(int)this.sub_quest_mon_cnt[num11, 3]] >= (int)this.sub_quest_mon_cnt[num11, 2])
                            {
                                break;
                            }
                            app.scr_flg[(int)this.sub_quest_mon_cnt[num11, 3]] += 1;
                            break;
                        }
                    }
                }
            }
            if (app.btl_efe_obj_id_emy[idx - app.btl_ply_max] != null)
            {
                Object.Destroy(app.btl_efe_obj_id_emy[idx - app.btl_ply_max]);
                app.btl_efe_obj_id_emy[idx - app.btl_ply_max] = null;
                GSYS.res_unload_req_flg = 1;
            }
            // Adds heat to the current actor's weapon unless other_flg has KEY_DIR_2, which is set
            // above when the dying combatant was itself the current actor.
            if ((app.other_flg & KEY_DIR_2) == 0)
            {
                wep_heat_gauge_add(app, (int)app.btl_act_que_tbl[0], 1);
            }
        }
        // Restores the snapshot bits cleared by btl_chr_clear, reports overkills beyond the first
        // to counter 1170 for enemies and resets the overkill count.
        if (mode != 3)
        {
            if (flag2)
            {
                app.btl_chr_flg[idx] |= 33554432;
            }
            if (flag3)
            {
                app.btl_chr_flg3[idx] |= 128;
            }
            if (flag4)
            {
                app.btl_chr_flg3[idx] |= KEY_DIR_2;
            }
            if (flag5)
            {
                app.btl_chr_flg3[idx] |= 4;
            }
            if (flag6)
            {
                app.btl_chr_flg2[idx] |= 8;
            }
            if ((int)app.over_kill_num[idx] > 1 && idx >= app.btl_ply_max)
            {
                Update_Counter(app, 1170, (int)(app.over_kill_num[idx] - 1));
            }
            app.over_kill_num[idx] = 0;
        }
    }

    /// <summary>
    /// Appends one drop to the parallel getItem arrays, taking the item from column KEY_DIR_1,
    /// KEY_DIR_2 or KEY_DIR_3 for rare 0, 1 or 2. Any other rare value adds nothing. pCnt is 1 only
    /// for the first drop effect until item_drop_efe_req_flg is cleared elsewhere; later drops pass
    /// 0.
    /// </summary>
    private void item_drop_set(gameSystem.GameLib app, int idx, int rare)
    {
        int pCnt = 1;
        if (app.item_drop_efe_req_flg)
        {
            pCnt = 0;
        }
        if (rare == 0)
        {
            app.getItemEmyLv[(int)app.get_item_cnt] = app.btl_chr_lv[idx];
            app.getItemRareLv[(int)app.get_item_cnt] = 0;
            app.getItemWepOfs[(int)app.get_item_cnt] = 0;
            // Post-increment idiom: with get_item_cnt at 2, the item is stored at slot 2 and the
            // count becomes 3, matching the slots written just above.
            app.getItem[(int)((app.get_item_cnt += 1) - 1)] = (short)app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_1];
            efe_pos_set(app, idx, 0);
            effect_request2(drop_item_efe_no_get(app, app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_1], 0), app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx + 1, 0, btl_efe_size_get(app, idx), tag_pos_vec_get(app, idx), tag_pos_vec_get(app, idx), pCnt);
            app.item_drop_efe_req_flg = true;
            return;
        }
        if (rare == 1)
        {
            app.getItemEmyLv[(int)app.get_item_cnt] = app.btl_chr_lv[idx];
            app.getItemRareLv[(int)app.get_item_cnt] = 1;
            app.getItemWepOfs[(int)app.get_item_cnt] = 0;
            app.getItem[(int)((app.get_item_cnt += 1) - 1)] = (short)app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_2];
            efe_pos_set(app, idx, 0);
            effect_request2(drop_item_efe_no_get(app, app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_2], 1), app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx + 1, 0, btl_efe_size_get(app, idx), tag_pos_vec_get(app, idx), tag_pos_vec_get(app, idx), pCnt);
            app.item_drop_efe_req_flg = true;
            return;
        }
        if (rare == 2)
        {
            app.getItemEmyLv[(int)app.get_item_cnt] = app.btl_chr_lv[idx];
            app.getItemRareLv[(int)app.get_item_cnt] = 2;
            app.getItemWepOfs[(int)app.get_item_cnt] = 0;
            app.getItem[(int)((app.get_item_cnt += 1) - 1)] = (short)app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_3];
            efe_pos_set(app, idx, 0);
            effect_request2(drop_item_efe_no_get(app, app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_3], 2), app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx + 1, 0, btl_efe_size_get(app, idx), tag_pos_vec_get(app, idx), tag_pos_vec_get(app, idx), pCnt);
            app.item_drop_efe_req_flg = true;
        }
    }

    /// <summary>
    /// Removes idx from both queues by shifting later entries left within the live length
    /// btl_chr_max - btl_chr_death. For example, [3,5,1,7] with 5 removed becomes [3,1,7,7]; the
    /// last slot keeps its old value. An absent idx yields position KEY_DIR_SC_UP, and then nothing
    /// moves as long as the live length does not exceed that.
    /// </summary>
    private void btl_que_chr_del(gameSystem.GameLib app, int idx)
    {
        int num = que_tbl_pos_get(app, idx);
        num++;
        while (num < app.btl_chr_max - app.btl_chr_death)
        {
            app.btl_act_que_tbl[num - 1] = app.btl_act_que_tbl[num];
            num++;
        }
        num = que_tbl_pos_get2(app, idx);
        num++;
        while (num < app.btl_chr_max - app.btl_chr_death)
        {
            app.btl_act_que_tbl_back[num - 1] = app.btl_act_que_tbl_back[num];
            num++;
        }
    }

    /// <summary>
    /// Linear search of the front queue; returns KEY_DIR_SC_UP when idx is not present.
    /// </summary>
    private int que_tbl_pos_get(gameSystem.GameLib app, int idx)
    {
        int num = 0;
        while (num < KEY_DIR_SC_UP && (int)app.btl_act_que_tbl[num] != idx)
        {
            num++;
        }
        return num;
    }

    /// <summary>
    /// Same search over the back queue.
    /// </summary>
    private int que_tbl_pos_get2(gameSystem.GameLib app, int idx)
    {
        int num = 0;
        while (num < KEY_DIR_SC_UP && (int)app.btl_act_que_tbl_back[num] != idx)
        {
            num++;
        }
        return num;
    }

    /// <summary>
    /// Moves idx to position set_idx. Negative HP or absence from the queue leaves everything
    /// unchanged, while HP 0 still passes. The combatant is removed first, then entries from the
    /// end down to set_idx shift right. For example, [3,5,1,7] with 7 moved to 1 becomes [3,7,5,1].
    /// While btl_tut_flg is set, every queue time counter is zeroed.
    /// </summary>
    private void btl_que_chr_pos_set(gameSystem.GameLib app, int idx, int set_idx)
    {
        if (app.btl_chr_hp[idx] < 0)
        {
            return;
        }
        if (que_tbl_pos_get(app, idx) >= KEY_DIR_SC_UP)
        {
            return;
        }
        btl_que_chr_del(app, idx);
        int num = app.btl_chr_max - app.btl_chr_death - 1;
        while (num >= 0)
        {
            if (num <= set_idx)
            {
                app.btl_act_que_tbl[num] = (short)idx;
                break;
            }
            if (num > 0)
            {
                app.btl_act_que_tbl[num] = app.btl_act_que_tbl[num - 1];
            }
            num--;
        }
        if (app.btl_tut_flg != 0)
        {
            for (int i = 0; i < KEY_DIR_SC_UP; i++)
            {
                app.btl_act_que_time_cnt[i] = 0;
            }
        }
    }

    /// <summary>
    /// Marks every initial queue position as unset with -1.
    /// </summary>
    private void btl_que_chr_pos_ini_init(gameSystem.GameLib app)
    {
        for (int i = 0; i < KEY_DIR_SC_UP; i++)
        {
            app.btl_que_chr_pos_ini[i] = -1;
        }
    }

    /// <summary>
    /// Resets a combatant's battle modifiers: flags, stat additions, alpha (100 and 1f) and
    /// offsets. Base stats are restored from their _keep copies, and each of KEY_DIR_25 status
    /// counters is zeroed.
    /// </summary>
    private void btl_chr_clear(gameSystem.GameLib app, int idx)
    {
        app.btl_chr_flg[idx] = 0;
        // The mask keeps only bits 31, 27, 24, 22 and 10 of btl_chr_flg2 and clears the rest.
        app.btl_chr_flg2[idx] &= -1992293376;
        app.btl_chr_flg3[idx] = 0;
        app.btl_chr_stat[idx] = 0;
        app.btl_chr_add_str[idx] = 0;
        app.btl_chr_add_def[idx] = 0;
        app.btl_chr_add_agl[idx] = 0;
        app.btl_chr_add_mnd[idx] = 0;
        app.btl_chr_add_mdef[idx] = 0;
        app.btl_chr_add_str2[idx] = 0;
        app.btl_chr_add_def2[idx] = 0;
        app.btl_chr_add_agl2[idx] = 0;
        app.btl_chr_add_mnd2[idx] = 0;
        app.btl_chr_add_mdef2[idx] = 0;
        app.btl_chr_atk2[idx] = 0;
        app.btl_chr_mnd2[idx] = 0;
        app.btl_chr_mdef2[idx] = 0;
        app.btl_chr_alpha[idx] = 100;
        app.btl_chr_alpha_now[idx] = 1f;
        app.btl_chr_str[idx] = app.btl_chr_str_keep[idx];
        app.btl_chr_def[idx] = app.btl_chr_def_keep[idx];
        app.btl_chr_mnd[idx] = app.btl_chr_mnd_keep[idx];
        app.btl_chr_mdef[idx] = app.btl_chr_mdef_keep[idx];
        app.btl_chr_agl[idx] = app.btl_chr_agl_keep[idx];
        app.kp_add_fuyuu_ofs_y[idx] = 0f;
        app.kp_add_mini_ofs_x[idx] = 0f;
        app.btl_up_damage[idx] = 0;
        for (int i = 0; i < KEY_DIR_25; i++)
        {
            stat_counter_set(app, idx, i, 0, 0);
        }
    }

    /// <summary>
    /// Each row gives the kind in column 0, the active flag index in 1, the target count in 2, the
    /// counter flag index in 3 and a match key in 4. Rows with kind below 110 match enemy numbers;
    /// the others compare the group's zukan index with scr_hensu at the key.
    /// </summary>
    private short[,] sub_quest_mon_cnt;


    /// <summary>
    /// Entry 1 is the animation played when a chest enemy opens.
    /// </summary>
    private string[] emy_anime_name_tbl;

    /// <summary>
    /// Indexed by a party member's scr_hensu value minus 260; column 1 gives the vertical drop for
    /// the companion object on death.
    /// </summary>
    private float[][] btl_nakama_pos_dat_sub;

    /// <summary>
    /// One row per scr_flg[140] value; columns 0 and 1 are the percentages used for drops during
    /// btl_esc_flg.
    /// </summary>
    private byte[][] btl_drop_rnd_tbl;
}
