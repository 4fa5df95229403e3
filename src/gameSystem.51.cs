/*
 * Battle helpers for a turn. They find a target's attribute bit and clear its reflect flags, apply
 * reflected or self damage once per action, and find an effect's world position. They count a
 * skill's hits, work out and roll a status-ailment chance, and pick the effect number for a
 * dropped item. Most of them index the shared GameLib battle arrays, where indexes below
 * btl_ply_max are players and the rest are monsters offset by btl_ply_max.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem
{
    
    private int target_zoku_get(GameLib app, int idx)
    {
        int zoku = 0;
        // Players store their attribute already as a bit value and return it directly.
        if(idx < app.btl_ply_max) {
            zoku = app.btl_ply_zoku[idx];
            return zoku;
        }
        // Shift binds looser than subtraction, so this is 1 << (zoku - 1): a monster attribute of
        // 3 gives bit value 4.
        return 1 << app.btl_mst_zoku[idx - app.btl_ply_max] - 1;
    }
    
    private void ref_ere_del(GameLib app, int idx)
    {
        // Each flag word is ANDed with a fixed mask, which clears the bits the mask lacks for this
        // character and leaves all other bits as they were.
        app.btl_chr_flg[idx] = app.btl_chr_flg[idx] & -541089793;
        app.btl_chr_flg2[idx] = app.btl_chr_flg2[idx] & -81921;
        app.btl_chr_flg3[idx] = app.btl_chr_flg3[idx] & 2050572031;
    }
    
    private void ref_dam_set(GameLib app, int idx)
    {
        // dam_ref_flg is checked only on entry, so both damage blocks below can still run in a
        // single call that starts with it clear.
        if(app.dam_ref_flg) {
            return;
        }
        if(skill_data_tbl[app.skillIdxSta][9] == 82) {
            // The acting character (head of btl_act_que_tbl) takes a fiftieth of its own max HP:
            // 60000 max HP gives 1200, which is over 950 and is replaced by 950 plus a random
            // spread; 40 max HP gives 0, raised to 1.
            int dam_pt = (int)app.btl_chr_hp_max[(int)app.btl_act_que_tbl[0]] / 50;
            if(dam_pt > 950) {
                dam_pt = 950 + srnd(app) % 100 - 50;
            }
            else if(dam_pt <= 0) {
                dam_pt = 1;
            }
            if(app.btl_act_que_tbl[0] >= app.btl_ply_max) {
                // Monsters get the value negated and a last argument of 8, while players take the
                // positive value with 0.
                dam_draw_req_sub(app, (int)app.btl_act_que_tbl[0], dam_pt * -1, 3, 8);
            }
            else {
                int num = soubi_kouka_chk(app, (int)app.btl_act_que_tbl[0], 98);
                if(num != 0) {
                    // A nonzero result from equipment effect 98 replaces the amount with that
                    // percent of max HP: 10 on 3000 max HP gives 300.
                    dam_pt = (int)app.btl_chr_hp_max[(int)app.btl_act_que_tbl[0]] * num / 100;
                }
                dam_draw_req_sub(app, (int)app.btl_act_que_tbl[0], dam_pt, 3, 0);
            }
            app.dam_ref_flg = true;
        }
        if(app.ref_dam_pt != 0L) {
            // The pending amount is negated for damage_counter_stop and negated back, so its sign
            // is the same before and after the call.
            app.ref_dam_pt = damage_counter_stop(app, app.ref_dam_pt * -1L, 0) * -1L;
            dam_draw_req_sub(app, (int)app.btl_act_que_tbl[0], app.ref_dam_pt, 3, 8);
            app.dam_ref_flg = true;
            // Clearing the pending amount stops a later call from applying the same reflected
            // damage again.
            app.ref_dam_pt = 0L;
        }
    }
    
    private Vector3 tag_pos_vec_get(GameLib app, int idx)
    {
        // efe_pos is shared scratch state that efe_pos_set overwrites, so it is saved here and
        // restored after the read.
        int[] numArray = new int[3]
        {
            app.efe_pos[0],
            app.efe_pos[1],
            app.efe_pos[2]
        };
        efe_pos_set(app, idx, 0);
        // Positions are held in hundredths, so a stored 250 becomes 2.5f.
        Vector3 vector3 = new Vector3(app.efe_pos[0] / 100f, app.efe_pos[1] / 100f, app.efe_pos[2] / 100f);
        app.efe_pos[0] = numArray[0];
        app.efe_pos[1] = numArray[1];
        app.efe_pos[2] = numArray[2];
        return vector3;
    }
    
    private int skl_atk_num_get(GameLib app, int skl_no, int hp, int sp, int mode, int chr_idx)
    {
        // Column 11 is the base hit count for all skill types except the HP-digit type 172.
        int num = (int)skill_data_tbl[skl_no][11];
        if(skill_data_tbl[skl_no][8] == KEY_ALL_WORK_IDX || skill_data_tbl[skl_no][9] == KEY_ALL_WORK_IDX || skill_data_tbl[skl_no][8] == 114) {
            // Mode 0 rolls a random count, mode 1 gives the fixed low value, and any other mode
            // gives the top of the mode-0 range (base + column 13, or 5 when column 13 is 99).
            if(mode == 0) {
                if(skill_data_tbl[skl_no][13] == 99) {
                    num = 3 + srnd(app) % 3;
                }
                else {
                    num += srnd(app) % (skill_data_tbl[skl_no][13] + 1);
                }
            }
            else if(mode == 1) {
                if(skill_data_tbl[skl_no][13] == 99) {
                    num = 3;
                }
            }
            else if(skill_data_tbl[skl_no][13] == 99) {
                num = 5;
            }
            else {
                num += skill_data_tbl[skl_no][13];
            }
            if(skill_data_tbl[skl_no][8] == 114) {
                // Type 114 adds half of a scr_hensu value, itself chosen through another scr_hensu
                // entry for this character, then caps the total at column 12.
                num += app.scr_hensu[899 + app.scr_hensu[1211 + chr_idx]] / 2;
                if(num > skill_data_tbl[skl_no][12]) {
                    num = skill_data_tbl[skl_no][12];
                }
            }
        }
        else if(skill_data_tbl[skl_no][8] == 172) {
            if(skill_data_tbl[skl_no][11] == 0) {
                num = hp % 10;
            }
            else if(skill_data_tbl[skl_no][11] == 1) {
                num = (hp % 100 / 10);
            }
            else if(skill_data_tbl[skl_no][11] == 2) {
                num = (hp % 100 / 10) * 10;
            }
            else if(skill_data_tbl[skl_no][11] == 3) {
                num = (hp % 100 / 10) * KEY_DIR_6;
            }
            else if(skill_data_tbl[skl_no][11] == 4) {
                num = hp % 100 / 10 + skill_data_tbl[skl_no][13];
            }
            else if(skill_data_tbl[skl_no][11] == 5) {
                num = (hp % 100 / 10);
            }
            else if(skill_data_tbl[skl_no][11] == 6) {
                num = (hp % 10) * 2;
            }
            else if(skill_data_tbl[skl_no][11] == 7) {
                num = (hp % 100 / 10) * 6;
            }
            else if(skill_data_tbl[skl_no][11] == 8) {
                num = (hp % 1000 / 100) * 10;
            }
            else {
                num = (hp % 1000 / 100) * 2;
            }
            if(num <= 0) {
                num = 1;
            }
        }
        else if(skill_data_tbl[skl_no][8] == 188) {
            // Type 188 uses the tens digit of sp: 456 gives 5.
            num = sp % 100 / 10;
        }
        // A skill never returns zero hits; any zero is raised to 1.
        if(num == 0) {
            num = 1;
        }
        return num;
    }
    
    private int btl_status_rnd_get(GameLib app, int idx, int status_idx, int rnd)
    {
        // A chance of 200 skips the immunity bits and resistance reductions below and also escapes
        // the monster halving.
        if(rnd != 200) {
            if(idx >= app.btl_ply_max && (status_idx == 10 && (app.btl_chr_flg3[idx] & 8192U) != 0U || status_idx == 9 && (app.btl_chr_flg3[idx] & 4096U) != 0U || (status_idx == 11 && (app.btl_chr_flg3[idx] & 524288U) != 0U || status_idx == KEY_DIR_SC_UP && (app.btl_chr_flg3[idx] & 33554432U) != 0U) || status_idx == KEY_DIR_12 && (app.btl_chr_flg3[idx] & 536870912U) != 0U || (status_idx == KEY_DIR_1 && (app.btl_chr_flg3[idx] & 268435456U) != 0U || status_idx == KEY_DIR_SC_DN && (app.btl_chr_flg3[idx] & 1073741824U) != 0U))) {
                rnd = 0;
            }
            if(idx < app.btl_ply_max) {
                // Equipment effect 70 lowers the chance by its percent: 60 with 25 gives 60 - 15 =
                // 45.
                rnd -= rnd * soubi_kouka_chk_sub(app, idx, 70, 1) / 100;
                if(soubi_kouka_chk_sub(app, idx, 111, 1) != 0) {
                    rnd /= 2;
                }
                if(status_idx == 9) {
                    // Each status has its own resistance effect; 152 on the target and 153 checked
                    // with index -1 are added for every status listed.
                    rnd -= rnd * (soubi_kouka_chk_sub(app, idx, KEY_DIR_ANA_ALL3, 1) + soubi_kouka_chk_sub(app, idx, 152, 1) + soubi_kouka_chk_sub(app, -1, 153, 1)) / 100;
                }
                else if(status_idx == 10) {
                    rnd -= rnd * (soubi_kouka_chk_sub(app, idx, 151, 1) + soubi_kouka_chk_sub(app, idx, 152, 1) + soubi_kouka_chk_sub(app, -1, 153, 1)) / 100;
                }
                else if(status_idx == KEY_DIR_SC_DN) {
                    rnd -= rnd * (soubi_kouka_chk_sub(app, idx, 57, 1) + soubi_kouka_chk_sub(app, idx, 152, 1) + soubi_kouka_chk_sub(app, -1, 153, 1)) / 100;
                }
                else if(status_idx == KEY_DIR_1) {
                    rnd -= rnd * (soubi_kouka_chk_sub(app, idx, 267, 1) + soubi_kouka_chk_sub(app, idx, 152, 1) + soubi_kouka_chk_sub(app, -1, 153, 1)) / 100;
                }
            }
        }
        if(idx >= app.btl_ply_max) {
            // Monsters outside btl_esc_flg have ordinary chances halved, and status KEY_DIR_SC_DN
            // always fails against them.
            if(!app.btl_esc_flg) {
                if(rnd != 200) {
                    rnd /= 2;
                }
                if(status_idx == KEY_DIR_SC_DN) {
                    rnd = 0;
                }
            }
            if((app.monster_dat_tbl[idx - app.btl_ply_max][20] & 256) != 0 && app.btl_emy_no[idx - app.btl_ply_max] != 999 && (app.btl_emy_no[idx - app.btl_ply_max] < 999 || app.btl_emy_no[idx - app.btl_ply_max] >= 160)) {
                rnd = 0;
            }
            else if(app.btl_emy_no[idx - app.btl_ply_max] == 999 || app.btl_emy_no[idx - app.btl_ply_max] == 999 || (app.btl_emy_no[idx - app.btl_ply_max] == 999 || app.btl_emy_no[idx - app.btl_ply_max] == 999)) {
                rnd = 0;
            }
        }
        if(rnd != 0) {
            // Boosts come from the attacker's equipment, not the target's, and only raise a chance
            // that is still nonzero.
            int num = soubi_kouka_chk(app, (int)app.btl_act_que_tbl[0], KEY_DIR_MOVE);
            if(num != 0) {
                rnd += rnd * num / 100;
            }
            if(status_idx == 9) {
                int num2 = soubi_kouka_chk(app, (int)app.btl_act_que_tbl[0], 194);
                if(num2 != 0) {
                    rnd += rnd * num2 / 100;
                }
            }
        }
        // These checks run last, so target effect 60, an ailment already in btl_chr_stat, or bit 1
        // of flg3 gives zero even after the boosts.
        if(soubi_kouka_chk_sub(app, idx, 60, 1) != 0) {
            rnd = 0;
        }
        if(status_idx == 10 && (app.btl_chr_stat[idx] & 1024U) != 0U || status_idx == 9 && (app.btl_chr_stat[idx] & 512U) != 0U || (status_idx == 11 && (app.btl_chr_stat[idx] & 2048U) != 0U || status_idx == KEY_DIR_SC_UP && (app.btl_chr_stat[idx] & 4096U) != 0U) || status_idx == KEY_DIR_12 && (app.btl_chr_flg2[idx] & 33554432U) != 0U) {
            rnd = 0;
        }
        if((app.btl_chr_flg3[idx] & 1U) != 0U) {
            rnd = 0;
        }
        return rnd;
    }
    
    private void btl_status_set(GameLib app, int idx, int status_idx, int rnd)
    {
        rnd = btl_status_rnd_get(app, idx, status_idx, rnd);
        // The status lands only when the roll is under the adjusted chance, so a chance of 100 or
        // more passes every roll from 0 to 99.
        if(srnd(app) % 100 >= rnd) {
            return;
        }
        // The status number is the bit position within the ailment flags.
        btl_stat_flg_set(app, idx, 1 << status_idx, 0);
        app.attack_hit_flg = true;
    }
    
    private int drop_item_efe_no_get(GameLib app, int item_no, int rare)
    {
        int[] numArray1 = new int[3]
        {
            KEY_DIR_4,
            KEY_DIR_5,
            KEY_DIR_6
        };
        int[] numArray2 = new int[12]
        {
            400,
            451,
            454,
            457,
            401,
            452,
            455,
            458,
            402,
            453,
            456,
            459
        };
        int[] numArray3 = new int[3]
        {
            460,
            461,
            462
        };
        int[] numArray4 = new int[3]
        {
            403,
            404,
            405
        };
        // rare indexes each table by itself, so it must be 0 to 2.
        int num;
        if(item_no >= 90 && item_no < 170) {
            // For items 90 to 169, rare picks a row of four entries and (item_no - 90) / KEY_DIR_6
            // picks the column within it, so that quotient must stay below 4.
            num = numArray2[rare * 4 + (item_no - 90) / KEY_DIR_6];
        }
        else if(item_no >= 170 && item_no < 240) {
            num = numArray3[rare];
        }
        else if(item_no >= 260 && item_no < 290) {
            num = numArray4[rare];
        }
        else {
            // Items outside the listed ranges, including 240 to 259, use the default table.
            num = numArray1[rare];
        }
        return num;
    }
}
