/*
 * Manages a fixed pool of 200 effect slots held in parallel arrays, plus the 2D drawing, font,
 * file and sound helpers the game logic calls. effect_request and effect_request2 go through
 * effect_request_sub. That method either fills one slot with efe_req or, for numbers 5100 and up,
 * expands a row of anime_link_tbl into several slots through ani_link_req. Each frame,
 * draw_req_effect counts down slot waits, restores the actor context captured at request time, and
 * passes ready slots to efe_particle_set_sub, which builds the particle. efe_control empties the
 * pool once no counted request remains. Most 2D wrappers double coordinates when draw_pos_bai_flg
 * is set and then add the shared 2D offset, so the offset is never doubled.
 */
using System;
using UnityEngine;
using SD = Slb.AudioTable;

public partial class gameSystem
{
    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    private int efe_req(int efe_file_no, int efe_no, int x, int y, int z, int mode, int wait, int pal, float size, Vector3 tag, Vector3 tag2, int mo_flg = 1)
    {
        // Scan start index for the free-slot search.
        short si;

        // The start index comes from efe_req_idx_start, which ani_link_req restores before each
        // linked request so that every entry of one link row scans from the same point.
        si = shared_data.efe_req_idx_start;
        // Cleared right after it is read, so a start index applies to one request only and later
        // plain requests scan from slot 0.
        shared_data.efe_req_idx_start = 0;

        // Linear search for the first free slot in the 200-slot pool. If every slot from si onward
        // is taken, the loop ends and -1 is returned.
        for (int idx = si; idx < 200; idx++)
        {
            // A slot is free when its effect number is -1. efe_init is run on the slot before any
            // field is written.
            if (shared_data.efe_buff_data_efe_no[idx] == -1)
            {
                efe_init(idx);
                shared_data.efe_buff_data_efe_no[idx] = (short)efe_no;
                // Positions are kept as shorts in hundredths of a unit, since draw_req_effect
                // divides them by 100. Values outside the short range wrap when narrowed.
                shared_data.efe_buff_data_x[idx] = (short)x;
                shared_data.efe_buff_data_y[idx] = (short)y;
                shared_data.efe_buff_data_z[idx] = (short)z;
                efe_buff_data_mode[idx] = (sbyte)mode;
                efe_buff_data_efe_file_no[idx] = (short)efe_file_no;
                // A positive wait is a frame countdown handled in draw_req_effect. A zero or
                // negative wait fires at once, with the negated value divided by 100 used as the
                // particle delay; for example, -150 gives a delay of 1.5.
                efe_buff_data_mk_wait[idx] = (short)wait;
                efe_buff_hatudou_pos[idx] = tag;
                efe_buff_target_pos[idx] = tag2;
                efe_buff_data_size[idx] = size;
                efe_buff_data_act_mode[idx] = (sbyte)pal;
                efe_buff_data_mo_flg[idx] = (sbyte)mo_flg;

                // effect_req_cnt counts occupied slots; efe_kill decrements it.
                shared_data.efe_buff_data_flg[idx] = 0;
                shared_data.effect_req_cnt += 1;

                // Snapshot the current actor context per slot. The slot may fire frames later,
                // after now_act_ply_* has changed, and draw_req_effect reloads these values then.
                kp_now_act_ply_obj_idx[idx] = now_act_ply_obj_idx;
                kp_now_act_ply_obj[idx] = now_act_ply_obj;
                kp_now_ply_motion_name[idx] = now_ply_motion_name;
                kp_now_act_ply_pos[idx] = now_act_ply_pos;
                kp_now_act_ply_scale[idx] = now_act_ply_scale;
                // Only numbers below 5000 raise req_efe_idx, the counter efe_control uses to
                // decide whether the pool stays alive.
                if (efe_no < 5000)
                {
                    req_efe_idx++;
                }
                // Returns the slot index so the caller can kill it later with efe_kill.
                return idx;
            }
        }
        return -1;
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    private void efe_kill(int buff_no)
    {
        // -1 is ignored, so a failed efe_req result can be passed straight in.
        if (buff_no != -1)
        {
            efe_init(buff_no);
            // Keeps the occupied-slot counter from going below zero.
            if (shared_data.effect_req_cnt > 0)
            {
                shared_data.effect_req_cnt--;
            }
        }
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    private void efe_control()
    {
        // Both draw flags are cleared on every call. now_effect_draw_flg becomes 1 again only when
        // counted requests remain.
        shared_data.now_effect_draw_flg = 0;
        shared_data.efe_chr_draw_flg = 0;
        // With no counted request left, the pool is cleared. If req_efe_idx2 is positive at the
        // first occupied slot, battle_efe_idx is set to -1 and the loop stops, so no slot is
        // killed at all. Otherwise every occupied slot is killed.
        if (req_efe_idx <= 0)
        {
            for (int idx = 0; idx < 200; idx++)
            {
                if (shared_data.efe_buff_data_efe_no[idx] != -1)
                {
                    if (req_efe_idx2 > 0) {
                        Glb.Wk.game_system.gameLibWork.battle_efe_idx = -1;
                        break;
                    }
                    efe_kill(idx);
                    req_efe_idx2 = 0;
                }
            }
            // Reset to zero, because effect_request2 decrements this counter and can push it below
            // zero.
            req_efe_idx = 0;
            return;
        }
        shared_data.now_effect_draw_flg = 1;
    }

    /*-------------------------------------------------
     * セキュにケータイエフェクトを呼び出すです
     *-------------------------------------------------
     */
    private int effect_request2(int efe_no, int x, int y, int z, int mode, int wait, float size, Vector3 tag, Vector3 tag2, int mo_flg = 1)
    {
        // Always passes a_tag 0, so relocation uses mode as the target slot.
        int backup = effect_request_sub(efe_no, x, y, z, mode, wait, size, 0, tag, tag2, 0, mo_flg);
        // Moves one count from req_efe_idx to req_efe_idx2. For a single request below 5000 this
        // cancels the increment made by efe_req, so the effect does not keep efe_control's draw
        // flag set, but it does stop efe_control from clearing the pool.
        req_efe_idx--;
        req_efe_idx2++;
        return backup;
    }

    /*-------------------------------------------------
     * ケータイエフェクトを呼び出すです
     *-------------------------------------------------
     */
    private int effect_request(int efe_no, int x, int y, int z, int mode, int wait, float size, Vector3 tag, Vector3 tag2, int a_tag = 0, int mo_flg = 1)
    {
        // Same path as effect_request2, without touching the request counters.
        return effect_request_sub(efe_no, x, y, z, mode, wait, size, 0, tag, tag2, a_tag, mo_flg);
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    private int effect_request_sub(int efe_no, int x, int y, int z, int mode, int wait, float size, int act_mode, Vector3 tag, Vector3 tag2, int a_tag, int mo_flg)
    {
        // When efe_pos_hosei_chk reports nonzero for battle slot mode-1, the caller's position is
        // replaced by gameLibWork.efe_pos, which is in the same hundredths units.
        if (Glb.Wk.game_system.efe_pos_hosei_chk(gameLibWork, mode - 1, efe_no) != 0)
        {
            x = gameLibWork.efe_pos[0];
            y = gameLibWork.efe_pos[1];
            z = gameLibWork.efe_pos[2];
        }
        // Camera-related effect state is reset on every request.
        efe_cam_idx = -1;
        efe_cam_time = 2;
        efe_cam_idx_off_flg = false;
        // effect_data_num counts the entries touched by this request: 1 for a single effect, or
        // one per row entry in ani_link_req.
        shared_data.effect_data_num = 0;
        // Numbers of 5100 and up index anime_link_tbl at efe_no-5100. Every smaller number,
        // including 5000–5099, fills one slot with file number 0.
        if (efe_no >= 5100)
        {
            return ani_link_req(efe_no, x, y, z, mode, wait, size, tag, tag2, a_tag, mo_flg);
        }

        shared_data.effect_data_num += 1;
        return efe_req(0, efe_no, x, y, z, mode, wait, 0, size, tag, tag2, mo_flg);
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    private void draw_req_effect(int mode, int z_mode)
    {
        byte idx_backup;
        GameObject obj_backup;
        string motion_name_backup;
        Vector3 pos_backup;

        int idx;
        bool hanten;

        // Actor context backups, used to undo the secondary-context swap below.
        idx_backup = now_act_ply_obj_idx;
        obj_backup = now_act_ply_obj;
        motion_name_backup = now_ply_motion_name;
        pos_backup = now_act_ply_pos;

        // Occlusion culling is disabled while either request counter is nonzero.
        if (req_efe_idx != 0 || req_efe_idx2 != 0)
        {
            gcam.GetComponent<Camera>().useOcclusionCulling = false;
        }
        else
        {
            gcam.GetComponent<Camera>().useOcclusionCulling = true;
        }

        // Set back to true below if any slot is still counting down this frame.
        gameLibWork.efe_req_wait_chk = false;
        for (idx = 0; idx < 200; idx++)
        {
            // efe_buff_data_efe_file_no is set to -1 once a slot fires. A slot therefore fires
            // only once, even though it stays occupied until it is killed.
            if (shared_data.efe_buff_data_efe_no[idx] != -1 && efe_buff_data_efe_file_no[idx] != -1)
            {
                if (efe_buff_data_mk_wait[idx] <= 0)
                {
                    // Reload the actor context captured by efe_req when the slot was filled.
                    now_act_ply_obj_idx = kp_now_act_ply_obj_idx[idx];
                    now_act_ply_obj = kp_now_act_ply_obj[idx];
                    now_ply_motion_name = kp_now_ply_motion_name[idx];
                    now_act_ply_pos = kp_now_act_ply_pos[idx];
                    now_act_ply_scale = kp_now_act_ply_scale[idx];
                    // A nonzero act_mode (the pal argument of efe_req) swaps in the secondary
                    // actor context (the *2 fields) for this slot.
                    if (efe_buff_data_act_mode[idx] != 0)
                    {
                        now_act_ply_obj_idx = now_act_ply_obj_idx2;
                        now_act_ply_obj = now_act_ply_obj2;
                        now_ply_motion_name = now_ply_motion_name2;
                        now_act_ply_pos = now_act_ply_pos2;
                    }
                    // hanten is passed on as the particle's mo_flg. It is cleared when the slot's
                    // battle index still has a pending btl_req_wait_time, or when the request was
                    // made with mo_flg 0.
                    hanten = true;

                    if ((efe_buff_data_mode[idx] > 0 && gameLibWork.btl_req_wait_time[efe_buff_data_mode[idx] - 1] != 0)
                        || efe_buff_data_mo_flg[idx] == 0)
                    {
                        hanten = false;
                    }

                    // A player-side slot (mode 1..btl_ply_max) whose effect is not listed in
                    // efe_non_hanten_chk gets rotation 0 and x_vec -1. Every other slot, including
                    // mode 0, gets rotation 180 and x_vec 1.
                    if (((efe_buff_data_mode[idx] - 1) < gameLibWork.btl_ply_max) && efe_buff_data_mode[idx] != 0 && (efe_non_hanten_chk(shared_data.efe_buff_data_efe_no[idx]) == 0))
                    {
                        // Hundredths are converted to units, so x 250 becomes 2.5. A ready slot
                        // has mk_wait of 0 or less, so mk_wait/-100 gives a delay of 0 or more;
                        // -150 gives 1.5.
                        efe_particle_set_sub(shared_data.efe_buff_data_efe_no[idx]
                            , (shared_data.efe_buff_data_x[idx] / 100.0f)
                            , (shared_data.efe_buff_data_y[idx] / 100.0f)
                            , (shared_data.efe_buff_data_z[idx] / 100.0f)
                            , 0, -1, efe_buff_data_size[idx]
                            , (efe_buff_data_mk_wait[idx] / -100.0f)
                            , efe_buff_hatudou_pos[idx], efe_buff_target_pos[idx]
                            , "", efe_buff_data_mode[idx], hanten);
                    }
                    else
                    {
                        efe_particle_set_sub(shared_data.efe_buff_data_efe_no[idx]
                            , (shared_data.efe_buff_data_x[idx] / 100.0f)
                            , (shared_data.efe_buff_data_y[idx] / 100.0f)
                            , (shared_data.efe_buff_data_z[idx] / 100.0f)
                            , 180, 1, efe_buff_data_size[idx]
                            , (efe_buff_data_mk_wait[idx] / -100.0f)
                            , efe_buff_hatudou_pos[idx], efe_buff_target_pos[idx]
                            , "", efe_buff_data_mode[idx], hanten);
                    }

                    // Puts back the context saved at entry if the secondary context was swapped in
                    // for this slot.
                    if (efe_buff_data_act_mode[idx] != 0)
                    {
                        now_act_ply_obj_idx = idx_backup;
                        now_act_ply_obj = obj_backup;
                        now_ply_motion_name = motion_name_backup;
                        now_act_ply_pos = pos_backup;
                    }
                    // Marks the slot as fired (see the condition above).
                    efe_buff_data_efe_file_no[idx] = (-1);
                }
                else
                {
                    // Counts down by ply_speed, truncated to a short. A wait that crosses zero is
                    // clamped to 0 so the slot fires on the next call. For example, wait 5 with
                    // speed 2 goes 3, 1, then 0, and fires on the call after that.
                    efe_buff_data_mk_wait[idx] -= (short)(1f * ply_speed);
                    if (efe_buff_data_mk_wait[idx] <= 0)
                    {
                        efe_buff_data_mk_wait[idx] = 0;
                    }
                    gameLibWork.efe_req_wait_chk = true;
                }
            }
        }
        shared_data.draw_counter = 0;
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    private int efe_non_hanten_chk(int efe_no)
    {
        // Effect numbers that always get the rotation-180, x_vec 1 orientation in draw_req_effect.
        int[] efe_chg_tbl = new int[] {
            442,
            85,
            86,
            703
        };
        int idx, max;

        // Returns 1 if efe_no is in the table, 0 otherwise.
        int ret = 0;
        for (max = efe_chg_tbl.Length, idx = 0; idx < max; ++idx)
        {
            if (efe_chg_tbl[idx] == efe_no)
            {
                ret = 1;
                break;
            }
        }
        return ret;
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    private void effect_work_init()
    {
        efe_all_reset(0, 0);
    }

    /*-------------------------------------------------
     * １回だけリクエストするエフェクト番をセットしておきます
     * 
     * no : セットするエフェクト番号
     * wait : リクエストするタイミング
     *-------------------------------------------------
     */
    private void one_draw_efe_no_set(int no, int wait)
    {
        // The once-only list stores (number, wait) pairs at even and odd indices, with room for
        // KEY_DIR_3 pairs. The first pair whose number is -1 is used. If none is free, the pair is
        // not stored.
        for (int idx = 0; idx < KEY_DIR_3; idx++)
        {
            if (shared_data.one_draw_efe_idx[idx * 2] == -1)
            {
                shared_data.one_draw_efe_idx[idx * 2] = (short)no;
                shared_data.one_draw_efe_idx[idx * 2 + 1] = (short)wait;
                return;
            }
        }
    }

    /*-------------------------------------------------
     * １回だけリクエストするエフェクト番かチェック(すでにリクされていたらダメー)
     *-------------------------------------------------
     */
    private int one_draw_efe_chk(int no, int wait)
    {
        int ret;

        int idx;
        ret = 0;

        // A match needs both the number and the wait. The same number with a different wait counts
        // as a different entry.
        for (idx = 0; idx < KEY_DIR_3; idx++)
        {
            if (shared_data.one_draw_efe_idx[idx * 2] == no && shared_data.one_draw_efe_idx[idx * 2 + 1] == wait)
            {
                ret = 1;
                break;
            }
        }
        return ret;
    }

    /*-------------------------------------------------
     * エフェクトが移動マスもちかチェックする
     * 
     *-------------------------------------------------
     */
    private void pos_mov_efe_chk(int efe_idx, int tag, int[] epos)
    {
        // tag is a 1-based battle slot. Zero or below leaves epos as the caller set it.
        if (tag > 0)
        {
            tag--;

            int ecit, ecic, bp;
            // Each mov_efe_tbl row holds an effect number and a position kind. The first row
            // matching efe_idx decides the position, and the loop then ends.
            ecic = mov_efe_tbl.Length;
            for (ecit = 0; ecit < ecic; ecit++)
            {
                if (mov_efe_tbl[ecit][0] == efe_idx)
                {
                    if (mov_efe_tbl[ecit][1] == 0)
                    {//自分マス目数取得
                        // For an enemy slot, kind 0 takes the row start from the area:
                        // (area-6)/3*3. For example, area 10 gives 4/3=1, so bp is 3.
                        if (tag >= gameLibWork.btl_ply_max)
                        {
                            bp = (gameLibWork.btl_chr_area[tag] - 6) / 3 * 3;
                            epos[0] = ((int)(emy_pos_get(gameLibWork, tag, bp, 0) * 100.0f));
                            epos[1] = ((int)(emy_pos_get(gameLibWork, tag, bp, 1) * 100.0f));
                            epos[2] = ((int)(emy_pos_get(gameLibWork, tag, bp, 2) * 100.0f));
                        }
                        else
                        {
                            // For a player slot only y and z are zeroed; x keeps the caller's
                            // value.
                            epos[1] = 0;
                            epos[2] = 0;
                        }
                    }
                    else if (mov_efe_tbl[ecit][1] == 1)
                    {//相手マス目数取得
                        if (tag >= gameLibWork.btl_ply_max)
                        {
                            // Kind 1 uses the column within the area instead: area 10 gives
                            // (10-6)%3 = 1.
                            bp = (gameLibWork.btl_chr_area[tag] - 6) % 3;
                            epos[0] = ((int)(emy_pos_get(gameLibWork, tag, bp, 0) * 100.0f));
                            epos[1] = ((int)(emy_pos_get(gameLibWork, tag, bp, 1) * 100.0f));
                            epos[2] = ((int)(emy_pos_get(gameLibWork, tag, bp, 2) * 100.0f));
                        }
                        else
                        {
                            // A player slot uses its stored battle position, converted to
                            // hundredths.
                            epos[0] = ((int)(gameLibWork.btl_chr_pos_dat[tag, 0] * 100.0f));
                            epos[1] = ((int)(gameLibWork.btl_chr_pos_dat[tag, 1] * 100.0f));
                            epos[2] = ((int)(gameLibWork.btl_chr_pos_dat[tag, 2] * 100.0f));
                        }
                    }
                    else if (mov_efe_tbl[ecit][1] == 2)
                    {//全体センターエフェクト
                        // Kind 2 uses a fixed center point in hundredths.
                        epos[0] = 0;
                        epos[1] = 0;
                        epos[2] = 1130;
                    }
                    else if (mov_efe_tbl[ecit][1] == 3)
                    {//貫通エフェクト(味方から)
                        // Kind 3 places the effect on the side of the slot: x -360 for a player
                        // slot, 350 for an enemy slot.
                        if (tag < gameLibWork.btl_ply_max)
                        {
                            epos[0] = -360;
                            epos[1] = 0;
                            epos[2] = 1130;
                        }
                        else
                        {
                            epos[0] = 350;
                            epos[1] = 0;
                            epos[2] = 1130;
                        }
                    }
                    else if (mov_efe_tbl[ecit][1] == 4)
                    {//貫通エフェクト(相手から)
                        // Kind 4 is the mirror of kind 3: an enemy slot gets 350 and a player slot
                        // gets -360.
                        if (tag >= gameLibWork.btl_ply_max)
                        {
                            epos[0] = 350;
                            epos[1] = 0;
                            epos[2] = 1130;
                        }
                        else
                        {
                            epos[0] = -360;
                            epos[1] = 0;
                            epos[2] = 1130;
                        }
                    }
                    else
                    {
                        // An unknown kind leaves epos unchanged.
                        break;
                    }
                    break;
                }
            }
        }
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    private int ani_link_req(int ani_no, int x, int y, int z, int mode, int wait, float size, Vector3 tag, Vector3 tag2, int a_tag, int mo_flg)
    {
        int backup = -1;

        int i;
        int efe_buff_num;
        int mode_bk;
        int[] epos = new int[3];

        // Converts to the anime_link_tbl row index.
        ani_no -= 5100;
        // Saved so that efe_req_idx_start, which efe_req clears, can be restored before each
        // entry.
        efe_buff_num = shared_data.efe_req_idx_start;

        mode_bk = mode;

        // A row is a list of (effect, wait) pairs ended by -1 in an effect position. A negative
        // effect marks a once-only entry. A value of 8192 or more takes a special path.
        for (i = 0; anime_link_tbl[ani_no][i * 2] != -1; i++)
        {
            int efe_no;

            efe_no = anime_link_tbl[ani_no][i * 2];
            // The absolute value is used for the once-only list and for the relocation lookup.
            if (efe_no < 0)
            {
                efe_no *= -1;
            }

            // An entry whose (number, wait) pair is already in the once-only list is skipped. Only
            // negative entries add themselves to that list.
            if (one_draw_efe_chk(efe_no, anime_link_tbl[ani_no][i * 2 + 1]) == 0)
            {
                if (anime_link_tbl[ani_no][i * 2] < 0)
                {
                    // Registering a once-only entry also clears btl_req_wait_time for slot mode-1,
                    // which lets draw_req_effect flip that slot's effect.
                    one_draw_efe_no_set(efe_no, anime_link_tbl[ani_no][i * 2 + 1]);
                    gameLibWork.btl_req_wait_time[mode - 1] = 0;
                }
                mode = mode_bk;
                // The caller's position is reloaded for each entry, so one entry's relocation does
                // not carry over to the next.
                epos[0] = x;
                epos[1] = y;
                epos[2] = z;
                // A nonzero a_tag replaces mode as the slot used for relocation.
                if (a_tag == 0)
                {
                    pos_mov_efe_chk(efe_no, mode, epos);
                }
                else
                {
                    pos_mov_efe_chk(efe_no, a_tag, epos);
                }
                // For entries of 8192 or more, 8192 is removed to get the effect number. The
                // request is made only when slot mode-1 is not at the head of btl_act_que_tbl.
                if (anime_link_tbl[ani_no][i * 2] >= 8192)
                {
                    efe_no = anime_link_tbl[ani_no][i * 2] - 8192;
                    //水晶許してンゴ(攻撃したら戦闘スクリプト押し待ちでMKがKillされていまい、のこった静止絵が動いてしまう)
                    if ((mode - 1) != gameLibWork.btl_act_que_tbl[0])
                    {
                        // Negative wait means the effect fires at once with a delay. For example,
                        // table wait 30 and wait 60 give (30+100)*-1 = -130, a 1.3 delay. The
                        // *100/60 uses integer division, so wait 1 adds 1.
                        backup = efe_req(0, efe_no, epos[0], epos[1], epos[2], mode, (anime_link_tbl[ani_no][1 + i * 2] + wait * 100 / 60) * -1, 0, size, tag, tag2, mo_flg);
                    }
                }
                else if (anime_link_tbl[ani_no][1 + i * 2] < 0)
                {
                    // A negative table wait becomes a frame countdown: table -20 with wait 5 gives
                    // 25 frames.
                    backup = efe_req(0, efe_no, epos[0], epos[1], epos[2], mode, (anime_link_tbl[ani_no][1 + i * 2] * -1) + wait, 0, size, tag, tag2, mo_flg);
                }
                else
                {
                    backup = efe_req(0, efe_no, epos[0], epos[1], epos[2], mode, (anime_link_tbl[ani_no][1 + i * 2] + wait * 100 / 60) * -1, 0, size, tag, tag2, mo_flg);
                }
            }
            // Restored because efe_req clears it. effect_data_num is counted for every entry,
            // including skipped ones.
            shared_data.efe_req_idx_start = (short)efe_buff_num;
            shared_data.effect_data_num += 1;
        }

        // Cleared so later single requests scan from slot 0.
        shared_data.efe_req_idx_start = 0;

        // Slot index of the last entry requested, or -1 if no entry was requested.
        return backup;
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    private void efe_particle_set(int no, float x, float y, float z, float rot_y, float x_vec, float size, float wait, Vector3 tag, Vector3 tag2, string par_name)
    {
        // Plain entry point: no battle slot (mode 0) and flipping enabled.
        efe_particle_set_sub(no, x, y, z, rot_y, x_vec, size, wait, tag, tag2, par_name, 0, true);
    }

    /*-------------------------------------------------
     * エフェクトナンバーを指定して、該当のParticleを出す
     *-------------------------------------------------
     */
    private void efe_particle_set_sub(int no, float x, float y, float z, float rot_y, float x_vec, float size, float wait, Vector3 tag, Vector3 tag2, string par_name, int mode, bool mo_flg)
    {
        Vector3 pos = new Vector3(x, y, z);

        // Delay and size are passed to the particle layer through these fields, not as arguments.
        req_efe_delay = wait;
        req_efe_size = (1.0f * size);
        // In a non-Japanese build, numbers of 500 and up are mapped through two parallel tables.
        // Setting idx to 9999 stops the loop, so the replaced number is never matched again.
        if (japan == false)
        {
            if (no >= 500)
            {
                for (int idx = 0; idx < jpn_efe_chgtbl.Length; idx++)
                {
                    if (jpn_efe_chgtbl[idx] == no)
                    {
                        no = eng_efe_chgtbl[idx];
                        idx = 9999;
                    }
                }
            }
        }

        if (mode > 0)
        {
            // efe_pos_set fills gameLibWork.efe_pos for slot mode-1, which is read back in
            // hundredths as the target position.
            Glb.Wk.game_system.efe_pos_set(gameLibWork, mode - 1, 0);

            now_tag_pos = new Vector3(((float)gameLibWork.efe_pos[0] / 100.0f), ((float)gameLibWork.efe_pos[1] / 100.0f), ((float)gameLibWork.efe_pos[2] / 100.0f));
            if ((mode - 1) < gameLibWork.btl_ply_max)
            {
                // A player slot finds its object through scr_hensu[1211 + area]. An enemy slot
                // uses 8 plus its enemy ordinal; for example, btl_ply_max 3 and mode 5 give index
                // 9.
                now_tag_obj = GSYS.cobj_data_obj[(int)gameLibWork.scr_hensu[1211 + gameLibWork.btl_chr_area[mode - 1]]];
            }
            else
            {
                now_tag_obj = GSYS.cobj_data_obj[8 + (mode - 1) - gameLibWork.btl_ply_max];
            }
        }

        {
            tag.x += 0;
            tag.y += 0.0f;
            tag.z += 0.0f;

            tag2.x += 0.0f;
            tag2.y += 0.0f;
            tag2.z += 0.0f;
        }

        // The resource path is "efe/ef" plus the number padded to three digits: 7 gives
        // "efe/ef007", and 1234 gives "efe/ef1234". The normal path also receives
        // sys_save[KEY_DIR_12]/100, the same setting entry that gates non-BGM sounds.
        if (LiteParticleReqChk(no) == true)
        {
            particleReqObj.make_particle2_lite("efe/ef" + string.Format("{0:D3}", no), x, y, z, (1f * size), (1f * size), (1f * size), rot_y, x_vec, tag, tag2, pos, par_name, mode, mo_flg);
        }
        else
        {
            particleReqObj.make_particle2("efe/ef" + string.Format("{0:D3}", no), x, y, z, (1f * size), (1f * size), (1f * size), rot_y, x_vec, tag, tag2, pos, gameLibWork.sys_save[KEY_DIR_12] / 100f, par_name, mode, mo_flg);
        }
    }

    /*-------------------------------------------------
     * エフェクトナンバーをチェックして、軽く小さく動かしたいエフェクトにするか判定
     *-------------------------------------------------
     */
    private bool LiteParticleReqChk(int no)
    {
        int idx;
        // Linear membership test against liteParticleTbl.
        int chkTblMax = liteParticleTbl.Length;
        bool ret = false;
        for (idx = 0; idx < chkTblMax; idx++)
        {
            if (liteParticleTbl[idx] == no)
            {
                ret = true;
                break;
            }
        }
        return ret;
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    private void init_req_efe()
    {
        int idx;

        // The request log holds 100 entries; set_req_efe uses the same limit.
        for (idx = 0; idx < 100; idx++)
        {
            buf_req_efe_tbl[idx] = -1;
        }

        buf_req_cnt = 0;
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    private int first_req_efe(int no)
    {
        // Only the buf_req_cnt recorded entries are searched. Returns 1 when the number has not
        // been recorded yet.
        for (int i = 0; i < buf_req_cnt; i++)
        {
            if (buf_req_efe_tbl[i] == no)
            {
                return 0;//リクされていた
            }
        }

        return 1;//リクされていない
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    private void set_req_efe(int no)
    {
        // Once 100 entries are recorded, further numbers are dropped. Duplicates are not checked
        // here, so callers pair this with first_req_efe.
        if (buf_req_cnt >= 100)
        {
            return;
        }
        buf_req_efe_tbl[buf_req_cnt] = no;
        buf_req_cnt++;
    }

    //------------------------
    //色をセットする
    //------------------------
    private void _setColor(int col)
    {
        setColor((col));
    }

    //------------------------
    //a=[0:透明〜100:アルファ無し]
    //------------------------
    private void _setColor(int col, int a)
    {
        setColor((col), a);
    }

    //------------------------
    //写真描画
    //------------------------
    private void java__drawImageNum(int idx, int x, int y)
    {

        // Coordinates are doubled first and the 2D offset is added after, so the offset stays in
        // final pixels. For example, x 10 with offset 20 gives 40.
        if (draw_pos_bai_flg != 0)
        {
            x = (int)(x * 2);
            y = (int)(y * 2);
        }

        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;

        // -1 in all_img means no texture is loaded. Otherwise the whole texture is drawn at scale
        // 1 with a white tint, flipped according to sprite_hanten_flg.
        if (shared_data.all_img[idx] != -1)
        {
            Color color = new Color(1f, 1f, 1f, 1f);
            drawImage(shared_data.all_img[idx], x, y, 0f, 0f, tex_getWidth(shared_data.all_img[idx]), tex_getHeight(shared_data.all_img[idx]), (1f), (1f), 0.0f, 0, 0, color, color, color, color, 0, shared_data.sprite_hanten_flg);
        }
    }

    //------------------------
    //矩形塗りつぶし
    //------------------------
    private void fillRect(int x1, int y1, int sx, int dankai_sz)
    {
        __fillRect((int)x1, (int)y1, (int)sx, (int)dankai_sz);
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    private int cos_get(int ang)
    {
        // Uses cos(a) = sin(90-a) with one wrap. For example, 400 gives -310, then 50, and sin 50
        // equals cos 400.
        ang = 90 - ang;
        if (ang < 0)
        {
            ang += 360;
        }

        return sin_get(ang);
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    private int sin_get(int ang)
    {
        // The result is the sin90_tbl value with a sign, so it has the table's integer scale.
        int sin_min = 1;

        // Only one wrap is applied, so the input must lie in -360..719.
        if (ang < 0)
        {
            ang += 360;
        }
        else if (ang >= 360)
        {
            ang -= 360;
        }

        // The second half-turn reuses the first with the sign flipped: 270 becomes 90 with sign
        // -1.
        if (ang > 180)
        {
            ang -= 180;
            sin_min = -1;
        }

        // The table covers 0..90. Angles from 91 to 180 are mirrored, so 135 reads entry 45.
        if (ang <= 90)
        {
            sin_min *= sin90_tbl[ang];
        }
        else if (ang <= 180)
        {
            sin_min *= sin90_tbl[180 - ang];
        }
        return sin_min;
    }

    //------------------------
    //矩形塗りつぶし
    //------------------------
    private void _fillRect(int x, int y, int sx, int sy)
    {
        //全画面塗りつぶしの時、(御剣バトル)
        if (x == 0 && y == 0 && sx == 960 && sy == 640)
        {
            // For a full-screen 960x640 request, the rectangle is widened to the whole screen when
            // the screen is offset, starting at minus the offset.
            if (screen_ofx != 0)
            {
                x = -screen_ofx;
                sx = screen_width;
            }
            if (screen_ofy != 0)
            {
                y = -screen_ofy;
                sy = screen_height;
            }
        }

        // Sizes are doubled here as well as positions, after the full-screen widening.
        if (draw_pos_bai_flg != 0)
        {
            x = (int)(x * 2);
            y = (int)(y * 2);
            sx = (int)(sx * 2);
            sy = (int)(sy * 2);
        }

        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;

        __fillRect(x, y, sx, sy);
    }

    //------------------------
    //ライン描画
    //------------------------
    private void _drawLine(int sx, int sy, int ex, int ey)
    {
        drawLine(sx, sy, ex, ey);
    }

    //-----------------------
    //アセットマネージャのファイルからbufferのデータを取得します.
    //-----------------------
    private int file_read(string fname, sbyte[] data, int sta_idx, int data_size, int res_mode = 0)
    {
        int fsize;
        byte[] read_buf;

        // fread_buff returns the bytes and their size. japan and res_mode are passed through to
        // it.
        read_buf = sysFile.fread_buff(fname, out fsize, japan, res_mode);

        // A zero size, whether from a failed read or an empty file, returns -1.
        if (fsize == 0)
        {// 読み込み失敗
            return -1;
        }

        // The copy is limited to the file size: asking for 1000 bytes of a 600-byte file copies
        // and returns 600.
        if (data_size > fsize)
        {
            data_size = fsize;
        }

        // Bytes are copied into the sbyte array unchanged, so values of 128 and up read as
        // negative. Buffer.BlockCopy throws if data has no room from sta_idx onward.
        Buffer.BlockCopy(read_buf, 0, data, sta_idx, data_size);

        read_buf = null;
        return data_size;// 正常終了、サイズを返す
    }

    //------------------------
    //文字列描画(センタリング)
    //------------------------
    private int _drawStringWidthCenter(string str, int x, int y)
    {
        // Same doubling-then-offset rule as the other wrappers. The return value is always 0.
        if (draw_pos_bai_flg != 0)
        {
            x = (int)(x * 2);
            y = (int)(y * 2);
        }

        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;

        _drawStringCenter(str, x, y);
        return 0;
    }

    //------------------------
    //文字列描画
    //------------------------
    private void _drawStringWidth(string str, int x, int y)
    {
        if (draw_pos_bai_flg != 0)
        {
            x = (int)(x * 2);
            y = (int)(y * 2);
        }

        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;

        drawString(str, x, y);
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    void drawAtPointMapBuff_Write(int tex_idx, int x, int y, int wx, int wy, int szx, int szy, int mode)
    {
        // draw_pos_bai_flg doubles the destination point, while draw_cut_bai_flg separately
        // doubles the source rectangle and size.
        if (draw_pos_bai_flg != 0)
        {
            x = (int)(x * 2.0f);
            y = (int)(y * 2.0f);
        }

        if (draw_cut_bai_flg != 0)
        {
            wx = (int)(wx * 2.0f);
            wy = (int)(wy * 2.0f);
            szx = (int)(szx * 2.0f);
            szy = (int)(szy * 2.0f);
        }

        // Only a nonzero mode adds the 2D offset plus offwidth/offheight. Mode 0 draws with no
        // offset at all.
        if (mode != 0)
        {
            x += shared_data.sys_2d_ofs_x + shared_data.offwidth;
            y += shared_data.sys_2d_ofs_y + shared_data.offheight;
        }

        // -1 means no texture, and nothing is drawn.
        if (tex_idx != -1)
        {
            Color color = new Color(1f, 1f, 1f, 1f);
            drawImage(tex_idx, x, y, wx, wy, szx, szy, (1f), (1f), 0.0f, 0, 0, color, color, color, color, 0, 0);
        }
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    void drawAtPointMapBuff_WriteScale(int tex_idx, int x, int y, int wx, int wy, int szx, int szy, int dsx, int dsy, int mode)
    {
        if (draw_pos_bai_flg != 0)
        {
            x = (int)(x * 2.0f);
            y = (int)(y * 2.0f);
        }

        if (draw_cut_bai_flg != 0)
        {
            wx = (int)(wx * 2.0f);
            wy = (int)(wy * 2.0f);
            szx = (int)(szx * 2.0f);
            szy = (int)(szy * 2.0f);
        }

        if (mode != 0)
        {
            x += shared_data.sys_2d_ofs_x + shared_data.offwidth;
            y += shared_data.sys_2d_ofs_y + shared_data.offheight;
        }

        if (tex_idx != -1)
        {
            float scale_x, scale_y;
            scale_x = scale_y = 1.0f;

            // Scaling uses the possibly doubled source size against the undoubled destination
            // size. For example, szx 32 doubled to 64 with dsx 64 gives scale 1.
            if (szx != dsx || szy != dsy)
            {
                scale_x = (float)dsx / (float)szx;
                scale_y = (float)dsy / (float)szy;
            }

            Color color = new Color(1f, 1f, 1f, 1f);
            drawImage(tex_idx, x, y, wx, wy, szx, szy, (scale_x), (scale_y), 0.0f, 0, 0, color, color, color, color, 0, 0);
        }
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    private void fillRectPolyAng(int x, int y, int z, int wh, int ht, int color, int flg, int ang)
    {
        if (flg == 1)
        {
            // The masks keep the low 24 bits of color, and alpha 0x80 is added, so 0x123456
            // becomes 0x80123456 drawn with normal blending. Other flg values draw nothing.
            fillRectRGB(x, y, wh, ht, (color & 0xff) | ((color >> 8) & 0xff) << 8 | ((color >> 16) & 0xff) << 16 | unchecked((int)0x80000000), 0, 1);
        }
        else if (flg == 2)
        {
            // alpha_mode 1 makes fillRectRGB use additive blending, at full alpha. It is reset
            // right after so later fills are not affected.
            shared_data.alpha_mode = 1;
            fillRectRGB(x, y, wh, ht, (color & 0xff) | ((color >> 8) & 0xff) << 8 | ((color >> 16) & 0xff) << 16 | unchecked((int)0xff000000), 0, 1);
            shared_data.alpha_mode = 0;
        }
    }


    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    void drawPoly_col(int x, int y, int szx, int szy, int deg, int[] col, int col_cnt, int blend_mode)
    {
        if (blend_mode == 1)
        {//normal
            // Only col[0] is used, with the same half-alpha normal fill as fillRectPolyAng.
            fillRectRGB(x, y, szx, szy, (col[0] & 0xff) | ((col[0] >> 8) & 0xff) << 8 | ((col[0] >> 16) & 0xff) << 16 | unchecked((int)0x80000000), 0, 1);
        }
        else if (blend_mode == 2)
        {//ADD
            shared_data.alpha_mode = 1;
            fillRectRGB(x, y, szx, szy, (col[0] & 0xff) | ((col[0] >> 8) & 0xff) << 8 | ((col[0] >> 16) & 0xff) << 16 | unchecked((int)0xff000000), 0, 1);
            shared_data.alpha_mode = 0;
        }
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    void drawTriangle_col(int[] point, int point_cnt, int deg, int[] col, int col_cnt, int blend_mode)
    {
        int idx;

        int add = 100;
        int spr_blend = Glb.Def.SPR_BLEND_NORMAL;

        // Only the first point_cnt entries are doubled. fillTriangle reads six entries as three
        // x,y pairs.
        if (draw_pos_bai_flg != 0)
        {
            for (idx = 0; idx < point_cnt; idx++)
            {
                point[idx] = (int)(point[idx] * 2.0f);
            }
        }

        // Normal blending takes its alpha percent from KEY_DIR_ANA_ALL. Additive blending and any
        // other mode use 100, which is opaque.
        if (blend_mode == 1)
        {//normal
            add = KEY_DIR_ANA_ALL;
        }
        else if (blend_mode == 2)
        {//ADD
            spr_blend = Glb.Def.SPR_BLEND_ADD;
        }

        // col[0] is read as 0xRRGGBB, and each channel is scaled to 0..1 by dividing by 255.
        Color col1 = new Color((col[0] >> 16 & 0xff) / 255f, (col[0] >> 8 & 0xff) / 255f, (col[0] & 0xff) / 255f, (add / 100f));
        fillTriangle(point[0], point[1], point[2], point[3], point[4], point[5], spr_blend, col1, col1, col1);
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    void drawPoly_alpha(int x, int y, int szx, int szy, int col, int alpha)
    {
        // alpha is a percentage turned into a byte: 50 gives 127, and 100 gives 255.
        fillRectRGB(x, y, szx, szy, (col & 0xff) | ((col >> 8) & 0xff) << 8 | ((col >> 16) & 0xff) << 16 | ((alpha * 255 / 100) & 0xff) << 24, 0, 1);
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    private void setColor(int r, int g, int b, int a)
    {
        // Packs r, g and b into 0xRRGGBB for the single-value setColor.
        setColor((r & 0xff) << 16 | (g & 0xff) << 8 | (b & 0xff));
    }


    //-----------------------
    //唯一、時間取ってくる関数です
    //-----------------------
    public long currentTimeMillis()
    {
        // Unity's realtimeSinceStartup is in seconds and is not affected by Time.timeScale. It is
        // multiplied by 1000 for milliseconds.
        return (long)(Time.realtimeSinceStartup * 1000);
    }

    //------------------------
    //Font種類と文字サイズを指定
    // size 999 : フォント文字サイズ変更しない
    // size < 0 : 現在のフォント文字サイズ - size
    //------------------------
    private int setFont(int fno, int size)
    {
        // The previous size is returned so the caller can restore it. With an old size of 20, a
        // request of -2 sets 18 and returns 20.
        if (size == 999)
        {//現状変更しない
            size = old_font_size;
        }
        else if (size < 0)
        {
            size = old_font_size + size;
        }

        //変更する
        int ret = old_font_size;
        old_font_size = size;

        //文字サイズセットする
        set_font_type2(size);
        return ret;
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    private void _setSoftLabel(GameLib app, int mode, string msg)
    {
        int idx;

        // Mode 0 sets the first soft label; any other mode sets the second.
        if (mode == 0)
        {
            app.soft_label[0] = msg;
            // c_menu_return gets the index of the matching entry among the first KEY_DIR_28 of
            // sftKeyTbl. If nothing matches, the old value is kept.
            for (idx = 0; idx < KEY_DIR_28; idx++)
            {
                if (msg == sftKeyTbl[idx])
                {
                    app.c_menu_return[0] = (sbyte)idx;
                    break;
                }
            }
        }
        else
        {
            app.soft_label[1] = msg;
            for (idx = 0; idx < KEY_DIR_28; idx++)
            {
                if (msg == sftKeyTbl[idx])
                {
                    app.c_menu_return[1] = (sbyte)idx;
                    break;
                }
            }
        }
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    private void clearCheckBaion()
    {
        // Clears the played-once marks so every guarded sound can play again.
        for (int idx = 0; idx < checkBaionTbl.Length; idx++)
        {
            checkBaionTbl[idx] = false;
        }
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    private void setCheckBaion(int no)
    {
        // Only numbers in [KEY_DIR_1, KEY_DIR_24) are tracked, stored at no-KEY_DIR_1. Other
        // numbers are ignored.
        if (no >= KEY_DIR_1 && no < KEY_DIR_24)
        {
            int set_no = no - KEY_DIR_1;
            checkBaionTbl[set_no] = true;
        }
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    private bool isCheckBaion(int no)
    {
        // A number outside the tracked range always reads false, so it is never suppressed.
        bool ret = false;
        if (no >= KEY_DIR_1 && no < KEY_DIR_24)
        {
            int chk_no = no - KEY_DIR_1;
            ret = checkBaionTbl[chk_no];
        }
        return ret;
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    private void snd_req_sub(GameLib app, int no, int ch)
    {
        // The BGM channel is gated by sys_save[2], the same entry bgm_req checks. Every other
        // channel is gated by sys_save[KEY_DIR_12].
        int chk_ch = 2;
        if (ch != SD.CH_BGM)
        {
            chk_ch = KEY_DIR_12;
            // resetAmplitude runs before the setting checks, so it happens even when sound is off.
            if (no == KEY_DIR_9)
            {//押し待ち連打停止
                resetAmplitude();
            }
        }

        // A sound plays only when its channel setting is nonzero and sys_save[KEY_DIR_6] is zero.
        if (app.sys_save[chk_ch] != 0 && app.sys_save[KEY_DIR_6] == 0)
        {
            // A tracked number plays at most once until clearCheckBaion is called.
            if (isCheckBaion(no) == true)
            {//再生済み=ボツ
                return;
            }
            setCheckBaion( no );
            Slb.SndDrv.se_req(no, ch);
        }

    }

    //-----------------------
    //矩形塗りつぶし
    //-----------------------
    public void fillRectRGB(int sx, int sy, int szx, int szy, int col, int pri, int buff_mode)
    {
        // Full-screen widening, as in _fillRect.
        if (sx == 0 && sy == 0 && szx == 960 && szy == 640)
        {
            if (screen_ofx != 0)
            {
                sx = -screen_ofx;
                szx = screen_width;
            }
            if (screen_ofy != 0)
            {
                sy = -screen_ofy;
                szy = screen_height;
            }

        }

        int alpha;
        int rgb;

        // col is split as 0xAARRGGBB.
        rgb = col & 0xffffff;
        alpha = (col >> 24) & 0xff;

        // Doubling comes after the widening, so the widened screen size is doubled too.
        if (draw_pos_bai_flg != 0)
        {
            sx = sx * 2;
            sy = sy * 2;
            szx = szx * 2;
            szy = szy * 2;
        }

        sx += shared_data.sys_2d_ofs_x;
        sy += shared_data.sys_2d_ofs_y;

        // alpha_mode 1 selects additive blending; any other value selects normal blending.
        if (shared_data.alpha_mode == 1)
        {// 加算
            fillRect_halfRGB(sx, sy, szx, szy, rgb, alpha, Glb.Def.SPR_BLEND_ADD);
        }
        else
        {
            fillRect_halfRGB(sx, sy, szx, szy, rgb, alpha, Glb.Def.SPR_BLEND_NORMAL);
        }
    }

    /*-------------------------------------------------
     * alpha_mode 3 横単位グラデ
     *-------------------------------------------------
     */
    private void fillRectGradationRGB(int sx, int sy, int szx, int szy, int rgb0, int rgb1, int alpha0, int alpha1, int vec)
    {

        // Unlike fillRectRGB, no full-screen widening is done here.
        if (draw_pos_bai_flg != 0)
        {
            sx = sx * 2;
            sy = sy * 2;
            szx = szx * 2;
            szy = szy * 2;
        }

        sx += shared_data.sys_2d_ofs_x;
        sy += shared_data.sys_2d_ofs_y;

        // alpha_mode 1 selects additive blending, 3 selects the YOKO mode, and anything else
        // selects normal blending.
        if (shared_data.alpha_mode == 1)
        {// 加算
            fill_gradation(sx, sy, szx, szy, rgb0, rgb1, alpha0, alpha1, Glb.Def.SPR_BLEND_ADD, vec);
        }
        else if (shared_data.alpha_mode == 3)
        {// 横単位グラデ
            fill_gradation(sx, sy, szx, szy, rgb0, rgb1, alpha0, alpha1, Glb.Def.SPR_BLEND_YOKO, vec);
        }
        else
        {
            fill_gradation(sx, sy, szx, szy, rgb0, rgb1, alpha0, alpha1, Glb.Def.SPR_BLEND_NORMAL, vec);
        }
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    private void java_string_field_get(string field_name, int static_flg, string data)
    {
        return;
    }

    //------------------------
    //SE停止
    //------------------------
    private void snd_stop(GameLib app, int ch)
    {//chはソフト

        // Stops the channel without checking the sound settings.
        Slb.SndDrv.se_stop(ch);
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    private void bgm_req(GameLib app, int no)
    {
        int chk_ch = 2;

        // Playback is gated by the BGM setting, but bgm_no below is recorded whether or not
        // playback happens.
        if (app.sys_save[chk_ch] != 0 && app.sys_save[KEY_DIR_6] == 0)
        {
            Slb.SndDrv.bgm_req(no);
        }

        // ジングル管理のために
        // bgm_req_sub で保管していたbgm_noのセットをここに移動しました
        shared_data.bgm_no = no;
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    private void jingle_play_chk()
    {
        // The jingle check is gated by the non-BGM sound setting (KEY_DIR_12), not the BGM one.
        int chk_ch = KEY_DIR_12;

        if (gameLibWork.sys_save[chk_ch] != 0 && gameLibWork.sys_save[KEY_DIR_6] == 0)
        {
            Slb.SndDrv.jingle_play_chk();
        }
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    void voi_stop(GameLib app)
    {
        return;
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    void voice_req_trans(string name, int no)
    {
        return;
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    int boss_voi_tbl_idx_get(int boss_idx)
    {
        return -1;
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    private void voice_req(int no)
    {
        return;
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    void btl_voi_all_release()
    {
        return;
    }

    /*-------------------------------------------------
     *
     *-------------------------------------------------
     */
    private void btl_voi_data_set(GameLib app, int btl_no)
    {
        return;
    }

    //------------------------
    //左上原点で文字列描画
    //------------------------
    private void _drawString(string str, int x, int y)
    {
        // Doubling, then the 2D offset, as in the other text wrappers.
        if (draw_pos_bai_flg != 0)
        {
            x = (int)(x * 2);
            y = (int)(y * 2);
        }

        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;

        drawString(str, x, y);
    }


    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    void drawStringCenter(String str, int x, int y)
    {
        // Same scaling and offset as _drawString, then draws centered.
        if (draw_pos_bai_flg != 0)
        {
            x = (int)(x * 2);
            y = (int)(y * 2);
        }

        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;

        _drawStringCenter(str, x, y);
    }

    //------------------------
    //右詰め文字列描画
    //------------------------
    private void _drawStringRight(string str, int x, int y)
    {
        // Same scaling and offset, then draws right-aligned at x.
        if (draw_pos_bai_flg != 0)
        {
            x = (int)(x * 2);
            y = (int)(y * 2);
        }

        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;

        drawStringRight(str, x, y);
    }

    /*-------------------------------------------------
     * 
     *-------------------------------------------------
     */
    private void drawStringRight_sub(GameLib app, string str, int x, int y, int type)
    {
        // Bit 8 of type draws the text twice: first in shadow_col one pixel right and down, then
        // in the current color. Both passes are moved down by fonty. The plain path draws at y
        // with no fonty shift.
        if ((type & 8) != 0)
        {
            _setColor(app.shadow_col);
            _drawStringRight(str, x + 1, y + 1 + app.fonty);
            // Restores the current color after the shadow pass.
            __setColor(app, shared_data.now_col);
            _drawStringRight(str, x, y + app.fonty);
        }
        else
        {
            _drawStringRight(str, x, y);
        }
    }
}
