/*
 * Battle helper routines on the partial gameSystem class that read and write shared GameLib state.
 * Per-character battle arrays put players first (0 to btl_ply_max-1) and enemies after them, so
 * monster_dat_tbl and btl_emy_no are indexed by idx - btl_ply_max. The six party slots
 * scr_hensu[1211..1216] map slots to member indexes. soubi_kouka_chk_sub sums soubi_kouka_tbl
 * amounts over those slots, and stat_mini_reset and f_turn_bg_heal call it. The reward getters
 * share the scr_flg[140] scaling and EmyLvHoseiLateGet's level-gap percentage.
 */
using System;
using UnityEngine;


public partial class gameSystem
{

    /// <summary>
    /// Rows of at least four monster numbers; btl_mon_stat_uwanose_chk scans rows 150 to 199,
    /// columns 0 to 3.
    /// </summary>
    short[][] monster_group_tbl;

    /// <summary>
    /// Row 1 + koudou_nyuuryoku_idx is the command list that btl_com_idx_get searches for a
    /// command's position.
    /// </summary>
    short[][] btl_com_tbl;




    /// <summary>
    /// Indexed by scr_flg[140]; btl_nanido_param_get returns these directly, or interpolates
    /// between entry 1 and the current entry.
    /// </summary>
    int[] game_lv_late;
    /// <summary>
    /// Read only when scr_flg[140] is 2 or 3, as a percentage added to the enemy level in
    /// EmyLvHoseiLateGet.
    /// </summary>
    int[] slv_late;
    int[] game_lv_def_late;
    int[] game_lv_spd_late;

    /// <summary>
    /// Per-character modulus for chr_skl_idx_get, so every entry that is read must be nonzero or
    /// the modulo throws.
    /// </summary>
    int[] skl_max_tbl;

    /// <summary>
    /// Membership lists searched linearly by hanten_emy_chk and hanten_otomo_chk.
    /// </summary>
    short[] hanten_emy_model_tbl;
    short[] hanten_otomo_model_tbl;

    /// <summary>
    /// Each row holds two codes in columns 0 and 1 and their amounts in columns 2 and 3; the row
    /// number is a stored scr_hensu value minus 90.
    /// </summary>
    int[][] soubi_kouka_tbl;

    /// <summary>
    /// Returns the sum of soubi_kouka_tbl amounts whose code equals chk_kouka, over slot idx only
    /// or over all six slots when idx is -1, and records the last matching stored value in
    /// app.kouka_hatudou_soubi. Mode 4 skips everything and returns 0. Mode 3 lets an enemy-range
    /// idx past the battle check.
    /// </summary>
    int soubi_kouka_chk_sub(GameLib app, int idx, int chk_kouka, int mode)
    {
        int ret = 0;
        int get_flg = 0;
        int kseq = idx;
        int keseq = idx + 1;

        // During battle an idx at or above btl_ply_max is an enemy slot, which has no party entry,
        // so it yields 0 unless mode is 3.
        if (app.battle_flg && idx >= app.btl_ply_max && mode != 3)
        {
            return 0;
        }

        if (mode != 4)
        {
            if (mode == 2)
            {
                if (app.skillIdxSta >= 0 && app.skillIdxSta < KEY_DIR_6)
                {
                    mode = 1;
                }
                else
                {
                    mode = 0;
                }
            }

            // idx -1 widens the scan to all six party slots.
            if (idx == -1)
            {
                kseq = 0;
                keseq = 6;
            }
            else if (app.battle_flg || app.battle_end_flg)
            {
                if (mode != 3)
                {
                    kseq = idx;
                    keseq = idx + 1;
                }
            }

            if (mode == 3)
            {
                mode = 0;
            }

            for (int i = kseq; i < keseq; i++)
            {
                // The slot holds a member index, -1 for empty; only member indexes 0 to 3 are
                // read.
                int nakama_idx = app.scr_hensu[1211 + i];
                if (nakama_idx < 4 && nakama_idx != -1)
                {
                    // Each of the six stored values minus 90 gives a table row, and a stored value
                    // below 90 becomes negative and is skipped. Example: a stored 93 reads row 3.
                    int soubi1 = app.scr_hensu[675 + nakama_idx] - 90;
                    int soubi2 = app.scr_hensu[985 + nakama_idx] - 90;
                    int soubi3 = app.scr_hensu[683 + nakama_idx] - 90;
                    int soubi4 = app.scr_hensu[691 + nakama_idx] - 90;
                    int soubi5 = app.scr_hensu[627 + nakama_idx] - 90;
                    int soubi6 = app.scr_hensu[755 + nakama_idx] - 90;

                    if (soubi1 >= 0)
                    {
                        // Column 0 is tested before column 1, so an entry matching on both adds
                        // only column 2. Example: row {203, 5, 10, 20} with chk_kouka 203 adds 10.
                        if (soubi_kouka_tbl[soubi1][0] == chk_kouka)
                        {
                            ret += soubi_kouka_tbl[soubi1][2];
                            app.kouka_hatudou_soubi = (short)(soubi1 + 90);
                            get_flg = 1;
                        }
                        else if (soubi_kouka_tbl[soubi1][1] == chk_kouka)
                        {
                            ret += soubi_kouka_tbl[soubi1][3];
                            app.kouka_hatudou_soubi = (short)(soubi1 + 90);
                            get_flg = 1;
                        }
                    }

                    if (soubi2 >= 0)
                    {
                        if (soubi_kouka_tbl[soubi2][0] == chk_kouka)
                        {
                            ret += soubi_kouka_tbl[soubi2][2];
                            app.kouka_hatudou_soubi = (short)(soubi2 + 90);
                            get_flg = 1;
                        }
                        else if (soubi_kouka_tbl[soubi2][1] == chk_kouka)
                        {
                            ret += soubi_kouka_tbl[soubi2][3];
                            app.kouka_hatudou_soubi = (short)(soubi2 + 90);
                            get_flg = 1;
                        }
                    }

                    if (soubi3 >= 0)
                    {
                        if (soubi_kouka_tbl[soubi3][0] == chk_kouka)
                        {
                            ret += soubi_kouka_tbl[soubi3][2];
                            app.kouka_hatudou_soubi = (short)(soubi3 + 90);
                            get_flg = 1;
                        }
                        else if (soubi_kouka_tbl[soubi3][1] == chk_kouka)
                        {
                            ret += soubi_kouka_tbl[soubi3][3];
                            app.kouka_hatudou_soubi = (short)(soubi3 + 90);
                            get_flg = 1;
                        }
                    }

                    if (soubi4 >= 0)
                    {
                        if (soubi_kouka_tbl[soubi4][0] == chk_kouka)
                        {
                            ret += soubi_kouka_tbl[soubi4][2];
                            app.kouka_hatudou_soubi = (short)(soubi4 + 90);
                            get_flg = 1;
                        }
                        else if (soubi_kouka_tbl[soubi4][1] == chk_kouka)
                        {
                            ret += soubi_kouka_tbl[soubi4][3];
                            app.kouka_hatudou_soubi = (short)(soubi4 + 90);
                            get_flg = 1;
                        }
                    }

                    if (soubi5 >= 0)
                    {
                        if (soubi_kouka_tbl[soubi5][0] == chk_kouka)
                        {
                            ret += soubi_kouka_tbl[soubi5][2];
                            app.kouka_hatudou_soubi = (short)(soubi5 + 90);
                            get_flg = 1;
                        }
                        else if (soubi_kouka_tbl[soubi5][1] == chk_kouka)
                        {
                            ret += soubi_kouka_tbl[soubi5][3];
                            app.kouka_hatudou_soubi = (short)(soubi5 + 90);
                            get_flg = 1;
                        }
                    }

                    if (soubi6 >= 0)
                    {
                        if (soubi_kouka_tbl[soubi6][0] == chk_kouka)
                        {
                            ret += soubi_kouka_tbl[soubi6][2];
                            app.kouka_hatudou_soubi = (short)(soubi6 + 90);
                            get_flg = 1;
                        }
                        else if (soubi_kouka_tbl[soubi6][1] == chk_kouka)
                        {
                            ret += soubi_kouka_tbl[soubi6][3];
                            app.kouka_hatudou_soubi = (short)(soubi6 + 90);
                            get_flg = 1;
                        }
                    }
                }
            }

            // When matches were found but their amounts summed to 0, 1 is returned so callers
            // testing for nonzero still see the match.
            if (get_flg != 0 && ret == 0)
            {
                ret = 1;
            }
        }

        return ret;
    }

    /// <summary>
    /// Returns 1 when model_no appears in hanten_emy_model_tbl and 0 otherwise, including for an
    /// empty table.
    /// </summary>
    int hanten_emy_chk(int model_no)
    {
        int i, imax;
        int ret_flg = 0;

        imax = hanten_emy_model_tbl.Length;
        for (i = 0; i < imax; i++)
        {
            if (model_no == hanten_emy_model_tbl[i])
            {
                ret_flg = 1;
                break;
            }
        }

        return ret_flg;
    }

    /// <summary>
    /// Same linear membership test as hanten_emy_chk, against hanten_otomo_model_tbl.
    /// </summary>
    int hanten_otomo_chk(int model_no)
    {
        int i, imax;
        int ret_flg = 0;

        imax = hanten_otomo_model_tbl.Length;
        for (i = 0; i < imax; i++)
        {
            if (model_no == hanten_otomo_model_tbl[i])
            {
                ret_flg = 1;
                break;
            }
        }

        return ret_flg;
    }

    int bonus_kibako_chk(GameLib app)
    {
        return 0;
    }

    /// <summary>
    /// Scans the enemy slots and returns 1 if any slot with enemy number emy_no still has
    /// btl_chr_hp_write above 0. The loop runs to the end, but the result is the same as stopping
    /// at the first hit.
    /// </summary>
    int living_emy_chk(GameLib app, int emy_no)
    {
        int i;

        int ret = 0;
        for (i = app.btl_ply_max; i < app.btl_chr_max; i++)
        {
            if (app.btl_emy_no[i - app.btl_ply_max] == emy_no &&
                app.btl_chr_hp_write[i] > 0)
            {
                ret = 1;
            }
        }
        return ret;
    }

    int tag_energy_get(GameLib app, int team_idx)
    {
        return -1;
    }

    /// <summary>
    /// Returns the first battle index below KEY_DIR_SC_UP whose btl_chr_area equals area, or -1
    /// when none does.
    /// </summary>
    int btl_area_chr_get(GameLib app, int area)
    {
        int i;

        int ret = -1;
        for (i = 0; i < KEY_DIR_SC_UP; i++)
        {
            if (app.btl_chr_area[i] == area)
            {
                ret = i;
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// Finds the slot holding chr and returns how many filled slots precede it, a compacted index.
    /// Example: slots {-1, 2, -1, 5, ...} with chr 5 return 1. A chr of -1 matches the first empty
    /// slot.
    /// </summary>
    int btl_tidx_get(GameLib app, int chr)
    {
        int i, set;

        int ret = -1;
        set = 0;
        for (i = 0; i < 6; i++)
        {
            if (app.scr_hensu[1211 + i] == chr)
            {
                ret = set;
                break;
            }
            // Empty slots (-1) are not counted, which is what compacts the index.
            if (app.scr_hensu[1211 + i] != -1)
            {
                set++;
            }
        }
        return ret;
    }

    /// <summary>
    /// Inverse of btl_tidx_get: returns the slot number of the idx-th filled slot, or -1 when fewer
    /// slots are filled. Example: slots {-1, 2, -1, 5, ...} with idx 1 return 3.
    /// </summary>
    int btl_tidx_get2(GameLib app, int idx)
    {
        int i, set;

        int ret = -1;
        set = 0;
        for (i = 0; i < 6; i++)
        {
            if (app.scr_hensu[1211 + i] != -1)
            {
                if (set == idx)
                {
                    ret = i;
                    break;
                }
                else
                {
                    set++;
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// A player whose btl_chr_area is 4 or more reports 0, and an enemy index always reports its
    /// stored value. btl_chr_hpw_get and btl_chr_hpmax_get apply the same rule to their arrays.
    /// </summary>
    int btl_chr_hp_get(GameLib app, int idx)
    {
        int num = 0;
        if (app.btl_chr_area[idx] < 4 || idx >= app.btl_ply_max)
        {
            num = app.btl_chr_hp[idx];
        }
        return num;
    }

    int btl_chr_hpw_get(GameLib app, int idx)
    {
        int num = 0;
        if (app.btl_chr_area[idx] < 4 || idx >= app.btl_ply_max)
        {
            num = app.btl_chr_hp_write[idx];
        }
        return num;
    }

    int btl_chr_hpmax_get(GameLib app, int idx)
    {
        int num = 0;
        if (app.btl_chr_area[idx] < 4 || idx >= app.btl_ply_max)
        {
            num = app.btl_chr_hp_max[idx];
        }
        return num;
    }

    /// <summary>
    /// For the first leader_num_get battle slots in an area below 4, writes chr_para_get parameter
    /// 8 minus the damage taken (max HP minus current) through sint_set2 at offsets 555 + chr and
    /// 1276 + chr. Example: max 120, current 90, parameter 200 gives 170. Battle arrays use the
    /// slot index and scr_hensu offsets use the member index.
    /// </summary>
    void btl_hp_hensu_set(GameLib app)
    {
        int chr;
        int settings;
        int idx;

        idx = leader_num_get(app);
        for (settings = 0; settings < idx; settings++)
        {
            chr = app.scr_hensu[1211 + settings];
            if (app.btl_chr_area[settings] < 4)
            {
                int dmg = app.btl_chr_hp_max[settings] - app.btl_chr_hp[settings];
                int kioku = chr_para_get(app, chr, 8);
                sint_set2(app, app.scr_hensu, 555 + chr,
                    1276 + chr, kioku - dmg);
            }
        }
    }

    int btl_coudou_data_idx_get(GameLib app, int idx)
    {
        return 0;
    }

    /// <summary>
    /// Stores one command row at koudou_nyuuryoku_idx. Column 2 takes tag and column 3 takes dat,
    /// the reverse of the parameter order, and every value is truncated to short.
    /// </summary>
    void btl_main_char_cmd_keep(GameLib app, int idx, int cmd_type, int dat, int tag, int nakama_idx, int nskl_idx)
    {
        app.main_koudou_data[app.koudou_nyuuryoku_idx, 0] = (short)idx;
        app.main_koudou_data[app.koudou_nyuuryoku_idx, 1] = (short)cmd_type;
        app.main_koudou_data[app.koudou_nyuuryoku_idx, 2] = (short)tag;
        app.main_koudou_data[app.koudou_nyuuryoku_idx, 3] = (short)dat;
        app.main_koudou_data[app.koudou_nyuuryoku_idx, 4] = (short)nakama_idx;
        app.main_koudou_data[app.koudou_nyuuryoku_idx, 5] = (short)nskl_idx;
    }

    /// <summary>
    /// Zeroes rows 0 and 1, the rows btl_main_char_cmd_keep writes when koudou_nyuuryoku_idx is 0
    /// or 1.
    /// </summary>
    void btl_main_char_cmd_reset(GameLib app)
    {
        int i;

        for(i=0; i<2; i++)
        {
            app.main_koudou_data[i, 0] = 0;
            app.main_koudou_data[i, 1] = 0;
            app.main_koudou_data[i, 2] = 0;
            app.main_koudou_data[i, 3] = 0;
            app.main_koudou_data[i, 4] = 0;
            app.main_koudou_data[i, 5] = 0;
        }
    }

    int btl_vector_flg_chk(GameLib app, int idx)
    {
        int ret = 0;

        if (app.btl_chr_vector[idx] != 0)
        {
            ret = 1;
        }

        return ret;
    }

    /// <summary>
    /// Returns 1 when any bit of flg is set in btl_chr_stat[idx], otherwise 0.
    /// </summary>
    int btl_stat_chk(GameLib app, int idx, int flg)
    {
        int num = 0;
        int num2 = -1;
        if ((app.btl_chr_stat[idx] & flg) != 0)
        {
            num++;
        }

        if (num2 != -1 && (app.btl_chr_stat[num2] & flg) != 0)
        {
            num++;
        }

        return num;
    }

    /// <summary>
    /// Modes 0 and 1 test btl_chr_flg, mode 2 tests btl_chr_flg2 and mode 3 tests btl_chr_flg3. Any
    /// other mode returns 0.
    /// </summary>
    int btl_flg_chk(GameLib app, int idx, int flg, int mode)
    {
        int num = 0;
        int num2 = -1;
        switch (mode)
        {
            case 0:
            case 1:
                if ((app.btl_chr_flg[idx] & flg) != 0)
                {
                    num++;
                }

                if (num2 != -1 && (app.btl_chr_flg[num2] & flg) != 0)
                {
                    num++;
                }

                break;
            case 2:
                if ((app.btl_chr_flg2[idx] & flg) != 0)
                {
                    num++;
                }

                if (num2 != -1 && (app.btl_chr_flg2[num2] & flg) != 0)
                {
                    num++;
                }

                break;
            case 3:
                if ((app.btl_chr_flg3[idx] & flg) != 0)
                {
                    num++;
                }

                if (num2 != -1 && (app.btl_chr_flg3[num2] & flg) != 0)
                {
                    num++;
                }

                break;
        }
        return num;
    }

    int partner_zoku_get(GameLib app, int act_idx)
    {
        return -1;
    }

    /// <summary>
    /// Returns 1 only when idx is at the head of the action queue btl_act_que_tbl.
    /// </summary>
    int act_chr_chk(GameLib app, int idx)
    {
        int ret = 0;

        if (idx == app.btl_act_que_tbl[0])
        {
            ret = 1;
        }
        return ret;
    }

    /// <summary>
    /// Returns com's position in the current command row. A com that is not found also returns 0,
    /// the same as a match at position 0.
    /// </summary>
    int btl_com_idx_get(GameLib app, int com)
    {
        int i, imax;

        int ret = 0;
        imax = btl_com_tbl[1 + app.koudou_nyuuryoku_idx].Length;
        for (i = 0; i < imax; i++)
        {
            if (com == btl_com_tbl[1 + app.koudou_nyuuryoku_idx][i])
            {
                ret = i;
                break;
            }
        }

        return ret;
    }

    int btl_main_chr_get(GameLib app, int idx)
    {
        return idx;
    }

    /// <summary>
    /// Counts leader slots with HP above 0 and bit 0x2000 set in btl_chr_stat.
    /// </summary>
    int btl_ply_rock_cnt_get(GameLib app)
    {
        int i;

        int ret = 0;
        int leader_num = leader_num_get(app);
        for (i = 0; i < leader_num; i++)
        {
            if (app.btl_chr_hp[i] > 0 && (app.btl_chr_stat[i] & 0x2000) != 0)
            {
                ret++;
            }
        }
        return ret;
    }






    /// <summary>
    /// True when sys_save[145] is 0, the same test ObjShaderSet uses to switch materials to the
    /// cutout shader.
    /// </summary>
    public bool SysLowQualityChk()
    {
        if (Glb.Wk.game_system.gameLibWork.sys_save[145] == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Derives a point in front of enemy tag_idx; tag_idx must be an enemy index because the
    /// monster row is tag_idx - btl_ply_max.
    /// </summary>
    public Vector3 btl_chr_ippo_temae_get(GameLib app, Vector3 vec, int tag_idx)
    {
        // For monster types 2 and 8, efe_pos is filled first and its y, kept in hundredths, is
        // subtracted as units.
        if (app.monster_dat_tbl[tag_idx - app.btl_ply_max][1] == 2 || app.monster_dat_tbl[tag_idx - app.btl_ply_max][1] == 8)
        {
            efe_pos_set(app, tag_idx, 1);
            efe_pos_hosei_chk(app, tag_idx, -1);
            vec.y -= (float)app.efe_pos[1] / 100f;
        }

        // Example: width 200 gives 200*105/100/200 = 1.05, so x drops by 2.05; the result is then
        // held at -6.36 or more.
        vec.x -= (1f + app.btl_chr_width[tag_idx] * 105 / 100 / 200f) ;
        if (vec.x < -6.36f)
        {
            vec.x = -6.36f;
        }

        vec.z += 14f;

        return vec;
    }

    int btl_support_skl_chk(GameLib app)
    {
        return -1;
    }

    /// <summary>
    /// Clears bits 0x42000000 of btl_chr_flg2 and restores position and scale only while no party
    /// entry matches code 203 in mode 1. A matching entry keeps the state. The scale request uses
    /// btl_chr_scale_kp[idx, 0] as a percentage.
    /// </summary>
    void stat_mini_reset(GameLib app, int idx)
    {
        if ((app.btl_chr_flg2[idx] & 0x42000000) != 0 && soubi_kouka_chk_sub(app, idx, 203, 1) == 0)
        {
            app.btl_chr_flg2[idx] &= ~0x42000000;
            btl_mini_pos_reset(app, idx);
            btl_chr_scale_req_set(app, idx, (int)(app.btl_chr_scale_kp[idx, 0] * 100f), 60, KEY_DIR_6);
        }
    }

    /// <summary>
    /// With btl_auto_flg set, requests animation KEY_DIR_5 for each party member and its companion,
    /// and animation 5 for each enemy. Otherwise the same animations are ended. Party objects are
    /// addressed by member index, and enemy objects by 8 plus the enemy offset.
    /// </summary>
    void btl_auto_motion_chg(GameLib app)
    {
        int i;
        int nakamaidx;
        for (i = 0; i < app.btl_ply_max; i++)
        {
            nakamaidx = app.scr_hensu[1211 + i];
            if (app.btl_auto_flg)
            {
                btl_animation_req(nakamaidx, KEY_DIR_5, 0f, 0, 0);
                btl_n_animation_req(app, nakamaidx, KEY_DIR_5, 0f, 0);
            }
            else
            {
                obj_ani_end_set(app, nakamaidx, anime_name_tbl[KEY_DIR_5]);
                obj_nakama_ani_end_set(app, nakamaidx, anime_name_tbl[KEY_DIR_5]);
            }
        }

        for (i = app.btl_ply_max; i < app.btl_chr_max; i++)
        {
            if (app.btl_auto_flg)
            {
                btl_emy_animation_req(i - app.btl_ply_max, 5, 0f, 0);
            }
            else
            {
                obj_ani_end_set(app, 8 + i - app.btl_ply_max, emy_anime_name_tbl[5]);
            }
        }
    }

    /// <summary>
    /// Sets animator speed to ply_speed for each party member object, the four objects from
    /// KEY_DIR_1 + member index onward, and each enemy object. The cobj_data_obj null checks keep
    /// animators of absent objects from being touched.
    /// </summary>
    void btl_auto_motion_reset(GameLib app)
    {
        int i, j;
        int nakamaidx;
        for (i = 0; i < app.btl_ply_max; i++)
        {
            nakamaidx = app.scr_hensu[1211 + i];
            if (GSYS.cobj_data_obj[nakamaidx] != null)
            {
                GSYS.obj_animator[nakamaidx].speed = 1f * ply_speed;
            }

            for (j = 0; j < 4; j++)
            {
                if (GSYS.cobj_data_obj[KEY_DIR_1 + nakamaidx + j] != null)
                {
                    GSYS.obj_animator[KEY_DIR_1 + nakamaidx + j].speed = 1f * ply_speed;
                }
            }
        }

        for (i = app.btl_ply_max; i < app.btl_chr_max; i++)
        {
            if (GSYS.cobj_data_obj[8 + i - app.btl_ply_max] != null)
            {
                if (app.btl_chr_img_no[i] < KEY_DIR_14)
                {
                    GSYS.obj_animator[8 + i - app.btl_ply_max].speed = 1f * ply_speed;
                }
                else
                {
                    GSYS.obj_animator[8 + i - app.btl_ply_max].speed = 1f * ply_speed;
                }
            }
        }
    }

    float btl_mon_def_size_get(GameLib app, int mon_idx, int mode)
    {
        float num = 0.5f;
        // Column 0's low byte is compared with KEY_DIR_19 only when column 0 is nonnegative; a
        // negative value becomes -1.
        if (app.monster_dat_tbl[mon_idx][1] == 8 || ((app.monster_dat_tbl[mon_idx][0] >= 0) ? ((int)(app.monster_dat_tbl[mon_idx][0] & 255)) : (-1)) == KEY_DIR_19)
        {
            num = 0.5f;
        }
        else if (app.monster_dat_tbl[mon_idx][1] == 2)
        {
            num = 0.5f;
            if (mode != 0)
            {
                num = 0.5f;
            }
        }
        else if (app.monster_dat_tbl[mon_idx][1] == 4)
        {
            num = 0.5f;
        }
        else if (app.monster_dat_tbl[mon_idx][1] == 3)
        {
            num = 0.5f;
        }

        return num;
    }

    /// <summary>
    /// Starts from the skill's column 1 value. For an enemy actor using a command whose data is 9,
    /// a nonzero btl_mst_zoku replaces it with a single bit. The shift parses as 1 &lt;&lt; (zoku -
    /// 1), so zoku 3 gives 4.
    /// </summary>
    int btl_emy_skill_zoku_get(GameLib app, int emy_idx, int skill_idx)
    {
        int num = skill_data_tbl[skill_idx][1];
        if (emy_idx >= app.btl_ply_max && btl_com_dat_get(app, skill_idx) == 9)
        {
            if (app.btl_mst_zoku[emy_idx - app.btl_ply_max] != 0)
            {
                num = 1 << app.btl_mst_zoku[emy_idx - app.btl_ply_max] - 1;
            }
        }
        return num;
    }

    /// <summary>
    /// Caps the running total at 9999; a negative add is not clamped below.
    /// </summary>
    void total_hit_add(GameLib app, int add)
    {
        app.all_hit_count += add;
        if (app.all_hit_count > 9999)
        {
            app.all_hit_count = 9999;
        }
    }

    /// <summary>
    /// Runs the code-155 check in mode 1 and discards the sum. Its only lasting effect is
    /// app.kouka_hatudou_soubi being set when an entry matches.
    /// </summary>
    void f_turn_bg_heal(GameLib app, int idx)
    {
        int chr_no = app.scr_hensu[1211 + idx];
        soubi_kouka_chk_sub(app, btl_main_chr_get(app, idx), 155, 1);
    }

    /// <summary>
    /// Destroys active objects named "ef" plus the number as three digits plus "(Clone)", for
    /// example 6 gives "ef006(Clone)". Returns 1 when anything was found, so callers can repeat
    /// until it returns 0.
    /// </summary>
    int next_btl_efe_delete_wait()
    {
        int i;
        int ret = 0;
        GameObject gameObject;
        int[] efe_no_tbl = new int[22]
        {
            18, 403, 19, 404, 20, 405, 400, 451, 454, 457,
            460, 401, 452, 455, 458, 461, 402, 453, 456, 459,
            462, 6
        };

        for (i = 0; i < efe_no_tbl.Length; i++)
        {
            // GameObject.Find returns one object per name, so each number removes at most one copy
            // per call. Unity's Destroy completes after the current update, so a second call in
            // the same frame can find the same object again.
            gameObject = GameObject.Find("ef" + string.Format("{0:D3}", efe_no_tbl[i]) + "(Clone)");
            if (gameObject != null)
            {
                UnityEngine.Object.Destroy(gameObject);
                ret = 1;
            }
        }

        return ret;
    }

    /// <summary>
    /// Returns 1 only when scr_flg[140] is 3, size exceeds 1, and mon_no is absent from
    /// monster_group_tbl rows 150 to 199. Every other case returns 0.
    /// </summary>
    int btl_mon_stat_uwanose_chk(GameLib app, int size, int mon_no)
    {
        int i, j;
        int ret = 1;
        if (app.scr_flg[140] == 3 && size > 1)
        {
            for (i = 150; i < 200; i++)
            {
                for (j = 0; j < 4; j++)
                {
                    if (monster_group_tbl[i][j] == mon_no)
                    {
                        ret = 0;
                        break;
                    }
                }

                // j stops below 4 only when the inner loop broke on a match, which also ends the
                // outer loop.
                if (j != 4)
                {
                    break;
                }
            }
        }
        else
        {
            ret = 0;
        }

        return ret;
    }

    /// <summary>
    /// Returns a percentage, 100 by default, selected by g_mode: 0 uses game_lv_late, 1 uses
    /// game_lv_spd_late, 2 uses game_lv_def_late. Any other mode returns 100. emy_lv is first
    /// capped at KEY_DIR_11.
    /// </summary>
    int btl_nanido_param_get(GameLib app, int emy_lv, int g_mode, int uwanose_flg)
    {
        int num = 100;
        if (emy_lv > KEY_DIR_11)
        {
            emy_lv = KEY_DIR_11;
        }

        if (g_mode == 0)
        {
            // When scr_flg[140] is 1 or less the table entry is returned directly. Above 1, levels
            // under 3 keep 100.
            if (app.scr_flg[140] > 1)
            {
                if (emy_lv >= 3)
                {
                    // The level is raised to at least KEY_DIR_1, and uwanose_flg adds its bonus
                    // only when the level equals KEY_DIR_1 after that raise.
                    if (emy_lv < KEY_DIR_1)
                    {
                        emy_lv = KEY_DIR_1;
                    }

                    num = game_lv_late[1];
                    // Linear interpolation with integer truncation. Example: game_lv_late[1] of
                    // 100, game_lv_late[3] of 200 and emy_lv equal to KEY_DIR_11 give 100 + 100 =
                    // 200.
                    num += (game_lv_late[app.scr_flg[140]] - game_lv_late[1]) * emy_lv / KEY_DIR_11;
                    if (emy_lv == KEY_DIR_1 && uwanose_flg != 0)
                    {
                        num += 100;
                    }
                }
            }
            else
            {
                num = game_lv_late[app.scr_flg[140]];
            }
        }
        else if (g_mode == 1)
        {
            if (app.scr_flg[140] > 1)
            {
                if (emy_lv >= 3)
                {
                    if (emy_lv < KEY_DIR_1)
                    {
                        emy_lv = KEY_DIR_1;
                    }

                    num = game_lv_late[1];
                    num += (game_lv_spd_late[app.scr_flg[140]] - game_lv_spd_late[1]) * emy_lv / KEY_DIR_11;
                    if (emy_lv == KEY_DIR_1 && uwanose_flg != 0)
                    {
                        num += KEY_DIR_ANA_ALL;
                    }
                }
            }
            else
            {
                num = game_lv_spd_late[app.scr_flg[140]];
            }
        }
        else if (g_mode == 2)
        {
            if (app.scr_flg[140] > 1)
            {
                if (emy_lv >= 3)
                {
                    if (emy_lv < KEY_DIR_1)
                    {
                        emy_lv = KEY_DIR_1;
                    }

                    num = game_lv_late[1];
                    num += (game_lv_def_late[app.scr_flg[140]] - game_lv_def_late[1]) * emy_lv / KEY_DIR_11;
                    if (emy_lv == KEY_DIR_1 && uwanose_flg != 0)
                    {
                        num += 75;
                    }
                }
            }
            else
            {
                num = game_lv_def_late[app.scr_flg[140]];
            }
        }

        return num;
    }

    /// <summary>
    /// Draws the button base (pattern 315) and then its icon 4 pixels inside it, both scaled by
    /// get_tap_icon_scale, and returns that scale.
    /// </summary>
    int btl_button_draw(GameLib app, int x, int y, int w, int h, int act_flg, int col, int key, int btn_icon, int act_win_chg = 0)
    {
        int num = get_tap_icon_scale(app, 100, key);
        int anim_num = 315;
        setColor(0xFFFFFF);
        // With sys_save[KEY_DIR_17] set and the button active, the tint becomes yellow, and the
        // base pattern becomes 360 unless act_win_chg is set.
        if (app.sys_save[KEY_DIR_17] != 0 && act_flg != 0)
        {
            setColor(0xFFFF00);
            if (act_win_chg == 0)
            {
                anim_num = 360;
            }
        }

        // set_ptn_zoom_ofs writes app.zoom_ofs, so it must run before each draw that adds zoom_ofs
        // to x and y.
        set_ptn_zoom_ofs(app, anim_num, 100, num);
        draw_ptn_sub2(app, anim_num, x + app.zoom_ofs[0], y + app.zoom_ofs[1], num, num, 0, 100, col);
        set_ptn_zoom_ofs(app, btn_icon, 100, num);
        draw_ptn_sub2(app, btn_icon, x + 4 + app.zoom_ofs[0], y + 4 + app.zoom_ofs[1], num, num, 0, 100, col);
        // A key of 0 draws the button without registering a touch area.
        if (key != 0)
        {
            sys_key_req(key, x, y, w, h, 1, 2);
        }

        return num;
    }

    int tag_chr_chk(GameLib app, int idx, int chr)
    {
        int ret = 0;

        if (app.scr_hensu[1211 + idx] == chr)
        {
            ret = 1;
        }
        return ret;
    }

    /// <summary>
    /// Swaps the stored position data, area and screen coordinates of battle indexes idx and idx2,
    /// then moves each slot's member object to its new position. The swaps must come first, or the
    /// objects would be moved to their own old places.
    /// </summary>
    void position_change_set(GameLib app, int idx, int idx2)
    {
        int i;

        for (i = 0; i < 6; i++)
        {
            float spcam = app.btl_chr_pos_dat[idx, i];
            app.btl_chr_pos_dat[idx, i] = app.btl_chr_pos_dat[idx2, i];
            app.btl_chr_pos_dat[idx2, i] = spcam;
        }

        // Values pass through the int i and are cast back to short, which keeps them unchanged
        // because they came from short arrays.
        i = app.btl_chr_area[idx];
        app.btl_chr_area[idx] = app.btl_chr_area[idx2];
        app.btl_chr_area[idx2] = (short)i;

        i = app.btl_chr_down_x[idx];
        app.btl_chr_down_x[idx] = app.btl_chr_down_x[idx2];
        app.btl_chr_down_x[idx2] = (short)i;

        i = app.btl_chr_down_y[idx];
        app.btl_chr_down_y[idx] = app.btl_chr_down_y[idx2];
        app.btl_chr_down_y[idx2] = (short)i;

        i = app.btl_chr_cen_x[idx];
        app.btl_chr_cen_x[idx] = app.btl_chr_cen_x[idx2];
        app.btl_chr_cen_x[idx2] = (short)i;

        i = app.btl_chr_cen_y[idx];
        app.btl_chr_cen_y[idx] = app.btl_chr_cen_y[idx2];
        app.btl_chr_cen_y[idx2] = (short)i;

        i = app.btl_chr_cen_xd[idx];
        app.btl_chr_cen_xd[idx] = app.btl_chr_cen_xd[idx2];
        app.btl_chr_cen_xd[idx2] = (short)i;

        short chr_set_1_add = app.scr_hensu[1211 + idx];
        float chr_set_1_add_foss = app.btl_chr_pos_dat[idx, 0];
        int chr_set_1_add_bc = app.btl_chr_pos[idx];
        M_postTranslate2(chr_set_1_add,
            chr_set_1_add_foss + 0f, app.btl_chr_pos_dat[idx, 1], app.btl_chr_pos_dat[idx, 2]);

        short chr_set_1_add_2 = app.scr_hensu[1211 + idx2];
        float chr_set_1_add_foss_2 = app.btl_chr_pos_dat[idx2, 0];
        int chr_set_1_add_bc_2 = app.btl_chr_pos[idx2];
        M_postTranslate2(chr_set_1_add_2,
            chr_set_1_add_foss_2 + 0f, app.btl_chr_pos_dat[idx2, 1], app.btl_chr_pos_dat[idx2, 2]);

    }

    /// <summary>
    /// Cycles the damage draw position through 0 to 6.
    /// </summary>
    void draw_pos_add(GameLib app)
    {
        app.dam_draw_position++;
        if (app.dam_draw_position >= 7)
        {
            app.dam_draw_position = 0;
        }
    }

    /// <summary>
    /// Wraps skl_no into 0 to skl_max_tbl[chr] - 1. Example: a maximum of 8 and skl_no 10 give 2. A
    /// negative skl_no gives a negative result under C# remainder rules.
    /// </summary>
    int chr_skl_idx_get(GameLib app, int chr, int narabi_idx, int skl_no)
    {
        return skl_no % skl_max_tbl[chr];
    }

    /// <summary>
    /// Maps srnd % 100 to a level step: 0-69 gives 0, 70-89 gives 1, 90-96 gives 2 and 97-99 gives
    /// 3. A negative rnd also lands in 0.
    /// </summary>
    int mon_lv_rand_get(GameLib app)
    {
        int i, imax;
        int[] lv_rnd = new int[4] { 70, 90, 97, 100 };
        int rnd = srnd(app) % 100;

        int ret = 0;
        imax = lv_rnd.Length;
        for (i = 0; i < imax; i++)
        {
            if (rnd < lv_rnd[i])
            {
                break;
            }
        }
        ret = i;

        return ret;
    }

    /// <summary>
    /// Experience: base from btl_emy_stat_get with type 6, times 4 when escaping with flg2 bit
    /// 0x400000, times 1.25 or 1.5 when scr_flg[140] is 2 or 3, then times the level-gap
    /// percentage, with a minimum of 1. Example: base 40 with flag 2 gives 50, and a gap percentage
    /// of 80 gives 40.
    /// </summary>
    int emy_exp_get(GameLib app, int idx)
    {
        int num = EmyLvHoseiLateGet(app, app.btl_chr_lv[idx], app.btl_chr_lv_ave);
        int num2 = btl_emy_stat_get(app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_SC_DN] * 100 / 100, app.btl_chr_lv[idx], 6);
        if (app.btl_esc_flg && (app.btl_chr_flg2[idx] & 0x400000) != 0)
        {
            num2 = num2 * 400 / 100;
        }

        if (app.scr_flg[140] == 2)
        {
            num2 = num2 * 125 / 100;
        }
        else if (app.scr_flg[140] == 3)
        {
            num2 = num2 * 150 / 100;
        }

        num2 = num2 * num / 100;
        if (num2 == 0)
        {
            num2 = 1;
        }

        return num2;
    }

    /// <summary>
    /// Same scaling as emy_exp_get, using monster column 14 and type 7, but with no minimum, so the
    /// result can be 0.
    /// </summary>
    int emy_gold_get(GameLib app, int idx)
    {
        int num = EmyLvHoseiLateGet(app, app.btl_chr_lv[idx], app.btl_chr_lv_ave);
        int num2 = btl_emy_stat_get(app.monster_dat_tbl[idx - app.btl_ply_max][14] * 100 / 100, app.btl_chr_lv[idx], 7);
        if (app.btl_esc_flg && (app.btl_chr_flg2[idx] & 0x400000) != 0)
        {
            num2 = num2 * 400 / 100;
        }

        if (app.scr_flg[140] == 2)
        {
            num2 = num2 * 125 / 100;
        }
        else if (app.scr_flg[140] == 3)
        {
            num2 = num2 * 150 / 100;
        }

        num2 = num2 * num / 100;
        return num2;
    }

    /// <summary>
    /// Returns 100 minus 10 per level that the party average is above the effective enemy level,
    /// clamped to 50-150. The average is read from app.btl_chr_lv_ave. Example: average 20, enemy
    /// 18 and no slv_late give 80.
    /// </summary>
    int EmyLvHoseiLateGet(GameLib app, int emyLv, int chrLvAve)
    {
        int num = 0;
        int num2 = 100;
        if (app.scr_flg[140] == 2 || app.scr_flg[140] == 3)
        {
            num = slv_late[app.scr_flg[140]];
        }

        num2 -= 10 * (app.btl_chr_lv_ave - (emyLv + emyLv * num / 100));
        if (num2 < 50)
        {
            num2 = 50;
        }
        else if (num2 > 150)
        {
            num2 = 150;
        }

        return num2;
    }

    /// <summary>
    /// Bits 1, 2 and 4 of monster column KEY_DIR_6 select the base, tested in that order. Otherwise
    /// outside escape the base is KEY_DIR_1 + level/4. During escape it is 1 + level/10, tripled
    /// for sizes 3, 4 and 6 or multiplied by five for size 2. Example: level 40, escape and size 2
    /// give 25, times 8 for bit 0x400000 gives 200, and flag 3 gives 300.
    /// </summary>
    int emy_sp_get(GameLib app, int idx)
    {
        int num;
        if ((app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_6] & 1) != 0)
        {
            num = 5 + app.btl_chr_lv[idx] / 4;
        }
        else if ((app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_6] & 2) != 0)
        {
            num = 10 + app.btl_chr_lv[idx] / 4;
        }
        else if ((app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_6] & 4) != 0)
        {
            num = KEY_DIR_16 + app.btl_chr_lv[idx] / 4;
        }
        else if (!app.btl_esc_flg)
        {
            num = KEY_DIR_1 + app.btl_chr_lv[idx] / 4;
        }
        else
        {
            num = 1 + app.btl_chr_lv[idx] / 10;
            if (app.btl_chr_size[idx] == 4 || app.btl_chr_size[idx] == 3 || app.btl_chr_size[idx] == 6)
            {
                num *= 3;
            }
            else if (app.btl_chr_size[idx] == 2)
            {
                num *= 5;
            }
        }

        if (app.btl_esc_flg && (app.btl_chr_flg2[idx] & 0x400000) != 0)
        {
            num *= 8;
        }

        if (app.scr_flg[140] == 2)
        {
            num = num * 125 / 100;
        }
        else if (app.scr_flg[140] == 3)
        {
            num = num * 150 / 100;
        }

        return num * 100 / 100;
    }

    /// <summary>
    /// Splits the game time, in milliseconds, into whole hours, minutes and seconds in scr_hensu
    /// 4305-4307 and sets 4308 as the active flag. Example: 3725 seconds stores 1, 2, 5. Hours
    /// above short range would wrap.
    /// </summary>
    void drop_item_use_time_save(GameLib app)
    {
        long num = now_get_game_time(app) / 1000;
        int num2 = (int)(num / 3600);
        long num3 = num % 3600;
        int num4 = (int)(num3 / 60);
        int num5 = (int)(num3 % 60);
        app.scr_hensu[4305] = (short)num2;
        app.scr_hensu[4306] = (short)num4;
        app.scr_hensu[4307] = (short)num5;
        app.scr_hensu[4308] = 1;
    }

    /// <summary>
    /// Returns 1 while the flag is set and under 3600 seconds have passed since the save. At 3600
    /// or more it clears the flag and returns 0. Example: saved 3725 and now 7325 gives a
    /// difference of 3600, so the flag is cleared.
    /// </summary>
    int drop_item_use_time_chk(GameLib app)
    {
        int num = 0;
        if (app.scr_hensu[4308] != 0)
        {
            num = 1;
            long num2 = now_get_game_time(app) / 1000;
            long num3 = app.scr_hensu[4305] * 3600 + app.scr_hensu[4306] * 60 + app.scr_hensu[4307];
            if (num2 - num3 >= 3600)
            {
                app.scr_hensu[4308] = 0;
                num = 0;
            }
        }
        return num;
    }

    /// <summary>
    /// Adds the btl_nakama_pos_dat_sub row chosen by scr_hensu[691 + chr] - 260 to efe_pos, in
    /// hundredths and truncated. The stored value must be at least 260.
    /// </summary>
    void efe_pos_n_hosei_set(GameLib app, int chr)
    {
        int num = app.scr_hensu[691 + chr] - 260;
        app.efe_pos[0] += (int)(btl_nakama_pos_dat_sub[num][0] * 100f);
        app.efe_pos[1] += (int)(btl_nakama_pos_dat_sub[num][1] * 100f);
        app.efe_pos[2] += (int)(btl_nakama_pos_dat_sub[num][2] * 100f);
    }

    /// <summary>
    /// Changes only party slots, clamping to 0-4. When sys_save[362] is set and isEnableRbFull is
    /// true, decreases are ignored. The sum is formed as an int before the sbyte cast, so 3 + 2
    /// gives 5 and then 4.
    /// </summary>
    void wep_heat_gauge_add(GameLib app, int idx, int num)
    {
        if (idx < app.btl_ply_max)
        {
            if (app.sys_save[362] != 0 && isEnableRbFull() && num < 0)
            {
                num = 0;
            }

            app.btl_chr_rbullet[idx] = (sbyte)(app.btl_chr_rbullet[idx] + num);
            if (app.btl_chr_rbullet[idx] < 0)
            {
                app.btl_chr_rbullet[idx] = 0;
            }
            else if (app.btl_chr_rbullet[idx] > 4)
            {
                app.btl_chr_rbullet[idx] = 4;
            }
        }
    }

    /// <summary>
    /// Called each frame: counts down the wait, otherwise steps the displayed value up one and
    /// draws pattern 443 in the next 16-pixel cell. A rise therefore advances one step every 11
    /// calls, while a drop snaps the display straight to the actual value.
    /// </summary>
    void wep_heat_gauge_write_chk(GameLib app, int idx, int x, int y)
    {
        if (app.btl_chr_write_rbullet_wait[idx] > 0)
        {
            app.btl_chr_write_rbullet_wait[idx]--;
        }
        else if (app.btl_chr_rbullet[idx] > app.btl_chr_write_rbullet[idx])
        {
            app.btl_chr_write_rbullet[idx]++;
            app.btl_chr_write_rbullet_wait[idx] = 10;
            draw_2d_req(app, 443, screen_ofx + x + 7 + (app.btl_chr_write_rbullet[idx] - 1) * 16, screen_ofy + y + 7, 0, 1);
        }
        else
        {
            app.btl_chr_write_rbullet[idx] = app.btl_chr_rbullet[idx];
        }

    }

    /// <summary>
    /// For every non-null shared material of object objNo: when sys_save[145] is 0 the standard
    /// shader is replaced with the cutout shader, and otherwise, only in mode 1, the cutout shader
    /// is swapped back. Shaders are matched by name. Shared materials are changed in place, so
    /// every renderer using them is affected.
    /// </summary>
    void ObjShaderSet(int objNo, int mode = 0)
    {
        int iLoop;
        int iMax;

        iMax = GSYS.obj_renderer[objNo].Length;
        for (iLoop = 0; iLoop < iMax; iLoop++)
        {
            int jLoop;
            Material[] mtrls = GSYS.obj_renderer[objNo][iLoop].sharedMaterials;

            for (jLoop = 0; jLoop < mtrls.Length; jLoop++)
            {
                if (mtrls[jLoop] != null)
                {
                    if (Glb.Wk.game_system.gameLibWork.sys_save[145] == 0)
                    {
                        if (standardShader.name == mtrls[jLoop].shader.name)
                        {
                            mtrls[jLoop].shader = Glb.Wk.game_system.cutoutShader;
                        }
                    }
                    else
                    {
                        if (mode == 1 && cutoutShader.name == mtrls[jLoop].shader.name)
                        {
                            mtrls[jLoop].shader = Glb.Wk.game_system.standardShader;
                        }
                    }
                }
            }
        }
    }

}
