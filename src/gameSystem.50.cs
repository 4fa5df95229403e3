public partial class gameSystem
{
    /// <summary>
    /// Reads the head entry of app.btl_act_que_tbl (index 0) and returns it unchanged, so it only
    /// gives a meaningful value once that queue has been filled.
    /// </summary>
    private int btl_skl_act_cha_get(gameSystem.GameLib app)
    {
        return app.btl_act_que_tbl[0];
    }

    /// <summary>
    /// Dispatches on flg. Flags 4 to 7 go to para_chg_dat_set and then set ply_stat_draw_flg. Flags
    /// 9, 10, 11, 12, 13 and 15 call btl_status_set and add a counter and effect only if
    /// attack_hit_flg is true afterwards. Any other flg changes nothing except clearing
    /// attack_hit_flg.
    /// </summary>
    private void kyoutuu_stat_set(gameSystem.GameLib app, int tag, int flg, int num, int rnd, int wait, int miss_flg)
    {
        // Stays 0 and is passed to every efe_pos_set call below.
        int posOffset = 0;
        // Only read by the flg 13 branch.
        bool alreadyAffected = false;
        // Cleared first so the hit checks after btl_status_set see only the result of this call,
        // not a hit left over from an earlier one.
        app.attack_hit_flg = false;
        if (flg == 4)
        {
            int paraValue = -25;
            if (!app.btl_esc_flg)
            {
                if (tag >= app.btl_ply_max)
                {
                    paraValue = -25;
                }
            }
            if (app.btl_com_dat == 8)
            {
                // After wait, the arguments are flg itself, 5, 5, flg + 11 (here 15) and
                // paraValue, which is -25 on every path.
                this.para_chg_dat_set(app, tag, num, wait, 4, 5, 5, 15, paraValue, miss_flg);
            }
            else
            {
                this.para_chg_dat_set(app, tag, num, wait, 4, 5, 5, 15, paraValue, miss_flg);
            }
            // Set to 1 on each of the four parameter-change paths (flg 4 to 7) and on none of the
            // status paths.
            app.ply_stat_draw_flg = 1;
        }
        else if (flg == 7)
        {
            int paraValue = -25;
            if (!app.btl_esc_flg)
            {
                if (tag >= app.btl_ply_max)
                {
                    paraValue = -25;
                }
            }
            if (app.btl_com_dat == 8)
            {
                // Same call pattern as flg 4; flg 7 maps to 18.
                this.para_chg_dat_set(app, tag, num, wait, 7, 5, 5, 18, paraValue, miss_flg);
            }
            else
            {
                this.para_chg_dat_set(app, tag, num, wait, 7, 5, 5, 18, paraValue, miss_flg);
            }
            app.ply_stat_draw_flg = 1;
        }
        else if (flg == 6)
        {
            int paraValue = -25;
            if (!app.btl_esc_flg)
            {
                if (tag >= app.btl_ply_max)
                {
                    paraValue = -25;
                }
            }
            if (app.btl_com_dat == 8)
            {
                // flg 6 maps to 17.
                this.para_chg_dat_set(app, tag, num, wait, 6, 5, 5, 17, paraValue, miss_flg);
            }
            else
            {
                this.para_chg_dat_set(app, tag, num, wait, 6, 5, 5, 17, paraValue, miss_flg);
            }
            app.ply_stat_draw_flg = 1;
        }
        else if (flg == 5)
        {
            int paraValue = -25;
            if (!app.btl_esc_flg)
            {
                if (tag >= app.btl_ply_max)
                {
                    paraValue = -25;
                }
            }
            if (app.btl_com_dat == 8)
            {
                // flg 5 maps to 16.
                this.para_chg_dat_set(app, tag, num, wait, 5, 5, 5, 16, paraValue, miss_flg);
            }
            else
            {
                this.para_chg_dat_set(app, tag, num, wait, 5, 5, 5, 16, paraValue, miss_flg);
            }
            app.ply_stat_draw_flg = 1;
        }
        else if (flg == 11)
        {
            // btl_status_set receives the same tag, flg and rnd, and its outcome is read back
            // through app.attack_hit_flg.
            this.btl_status_set(app, tag, flg, rnd);
            if (app.attack_hit_flg)
            {
                // flg 11 uses counter id 4, while flg 15 uses id 5 with the same effect 14.
                this.stat_counter_set(app, tag, 4, 3, 3);
                // efe_pos_set fills app.efe_pos[0..2], which effect_request2 reads next, so it
                // must run first. The target is passed to effect_request2 as tag + 1.
                this.efe_pos_set(app, tag, posOffset);
                this.effect_request2(14, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], tag + 1, wait, this.btl_efe_size_get(app, tag), new UnityEngine.Vector3(0f, 0f, 0f), new UnityEngine.Vector3(0f, 0f, 0f), 1);
            }
        }
        else if (flg == 15)
        {
            this.btl_status_set(app, tag, flg, rnd);
            if (app.attack_hit_flg)
            {
                this.stat_counter_set(app, tag, 5, 3, 3);
                this.efe_pos_set(app, tag, posOffset);
                this.effect_request2(14, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], tag + 1, wait, this.btl_efe_size_get(app, tag), new UnityEngine.Vector3(0f, 0f, 0f), new UnityEngine.Vector3(0f, 0f, 0f), 1);
            }
        }
        else if (flg == 13)
        {
            // Bit 8192 is tested before btl_status_set runs, because afterwards it can no longer
            // tell a fresh application from a repeated one.
            if (this.btl_stat_chk(app, tag, 8192) != 0)
            {
                alreadyAffected = true;
            }
            this.btl_status_set(app, tag, flg, rnd);
            if (app.attack_hit_flg)
            {
                if (!alreadyAffected)
                {
                    // Bit 134217728 in btl_chr_flg is set only when the status was not already
                    // present before this call.
                    app.btl_chr_flg[tag] = (app.btl_chr_flg[tag] | 134217728);
                }
                this.stat_counter_set(app, tag, 32, 3, 3);
                this.efe_pos_set(app, tag, posOffset);
                this.effect_request2(13, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], tag + 1, wait, this.btl_efe_size_get(app, tag), new UnityEngine.Vector3(0f, 0f, 0f), new UnityEngine.Vector3(0f, 0f, 0f), 1);
                // On every hit, bit 262144 is also set in btl_chr_stat after the effect is
                // requested.
                app.btl_chr_stat[tag] = (app.btl_chr_stat[tag] | 262144);
            }
        }
        else if (flg == 10)
        {
            this.btl_status_set(app, tag, flg, rnd);
            if (app.attack_hit_flg)
            {
                // Counter length for flg 10: btl_com_dat 8 gives (2, 3, 3). Otherwise rnd 200 with
                // num 0 gives (2, 2, 2). All other cases give (2, 3, 3). For example, rnd 200, num
                // 0 and btl_com_dat 5 give a length of 2.
                if (app.btl_com_dat == 8)
                {
                    this.stat_counter_set(app, tag, 2, 3, 3);
                }
                else if (rnd == 200)
                {
                    if (num == 0)
                    {
                        this.stat_counter_set(app, tag, 2, 2, 2);
                    }
                    else
                    {
                        this.stat_counter_set(app, tag, 2, 3, 3);
                    }
                }
                else
                {
                    this.stat_counter_set(app, tag, 2, 3, 3);
                }
                this.efe_pos_set(app, tag, posOffset);
                this.effect_request2(11, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], tag + 1, wait, this.btl_efe_size_get(app, tag), new UnityEngine.Vector3(0f, 0f, 0f), new UnityEngine.Vector3(0f, 0f, 0f), 1);
            }
        }
        else if (flg == 12)
        {
            this.btl_status_set(app, tag, flg, rnd);
            if (app.attack_hit_flg)
            {
                // For flg 12, only rnd 200 with btl_esc_flg true gives counters of 99. Every other
                // case uses 3.
                if (rnd == 200)
                {
                    if (app.btl_esc_flg)
                    {
                        this.stat_counter_set(app, tag, 6, 99, 99);
                    }
                    else
                    {
                        this.stat_counter_set(app, tag, 6, 3, 3);
                    }
                }
                else
                {
                    this.stat_counter_set(app, tag, 6, 3, 3);
                }
                this.efe_pos_set(app, tag, posOffset);
                this.effect_request2(15, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], tag + 1, wait, this.btl_efe_size_get(app, tag), new UnityEngine.Vector3(0f, 0f, 0f), new UnityEngine.Vector3(0f, 0f, 0f), 1);
            }
        }
        else if (flg == 9)
        {
            this.btl_status_set(app, tag, flg, rnd);
            if (app.attack_hit_flg)
            {
                // flg 9 uses counter id 1 and effect 10. It has no extra conditions on rnd, num or
                // btl_com_dat.
                this.stat_counter_set(app, tag, 1, 3, 3);
                this.efe_pos_set(app, tag, posOffset);
                this.effect_request2(10, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], tag + 1, wait, this.btl_efe_size_get(app, tag), new UnityEngine.Vector3(0f, 0f, 0f), new UnityEngine.Vector3(0f, 0f, 0f), 1);
            }
        }
    }
}
