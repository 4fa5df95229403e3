/*
 * Sets up a battle's combatants. btl_init clears per-battle state held in app. When
 * btl_mayose_next_btl_flg is set, it keeps the party slots, the party-level tables and the running
 * rewards. btl_chr_make then adds one combatant per call at index btl_chr_max. Players must come
 * first, since enemy code finds an enemy's slot as idx - btl_ply_max. Enemy stats are scaled by
 * level through btl_emy_stat_get and clamped, and the model and shadow are loaded through
 * btl_emy_model_set. btl_chr_pos_set runs after all combatants exist and sorts each into a row.
 */
using UnityEngine;
using UnityEngine.Rendering;

public partial class gameSystem
{
    /// <summary>
    /// Stat rows indexed [lv][mode]. btl_chr_make reads mode 0 as HP, 1 str, 2 def, 3 mnd, 4 mdef
    /// and 5 agl.
    /// </summary>
    private short[][] emy_stat_tbl;
    /// <summary>
    /// Per-mode amount added for each level past the last row of emy_stat_tbl.
    /// </summary>
    private float[] monster_lv100_parameter;
    /// <summary>
    /// Base size per enemy image number: [0] feeds btl_chr_width and [1] feeds btl_chr_height.
    /// </summary>
    private float[][] btl_mon_size_tbl;
    /// <summary>
    /// Shadow data per enemy image number: [0] and [1] are the post-scale x and y, [2] and [3] are
    /// the follow offsets ofsx and ofsz.
    /// </summary>
    private float[][] btl_mon_kage_scale_tbl;
    /// <summary>
    /// Entries packed like img in btl_chr_make: image number in the low byte, colour number in bits
    /// 8-15.
    /// </summary>
    private short[] boss_tex_chg_monster;

    /// <summary>
    /// Must run before any btl_chr_make call, because it zeroes btl_chr_max, btl_emy_max and
    /// btl_mst_max, which btl_chr_make uses as the next free slot and as counts.
    /// </summary>
    private void btl_init(GameLib app) {
        //バトルヘッダーの読み込み
        init_req_efe();

        //テンポラリのみの初期化
        for(int i = 0; i < KEY_DIR_SC_UP; i++ ) {
            // In a consecutive battle, player slots below btl_ply_max skip this reset, so their
            // HP, SP and stats carry over. Enemy slots are always cleared.
            if(app.btl_mayose_next_btl_flg!=0&&i<app.btl_ply_max)continue;
            app.btl_chr_hp_max[i] = 0;
            app.btl_chr_hp[i] = 0;
            app.btl_chr_hp_write[i] = 0;
            app.btl_chr_sp[i] = 0;
            app.btl_chr_sp_write[i] = 0;
            app.btl_chr_sp_max[i] = 0;
            app.btl_chr_str[i] = 0;
            app.btl_chr_atk2[i] = 0;
            app.btl_chr_def[i] = 0;
            app.btl_chr_def2[i] = 0;
            app.btl_chr_agl[i] = 0;
            app.btl_chr_agl2[i] = 0;
            app.btl_chr_mnd[i] = 0;
            app.btl_chr_mnd2[i] = 0;
            app.btl_chr_mdef[i] = 0;
            app.btl_chr_mdef2[i] = 0;
            app.btl_chr_str_keep[i] = 0;
            app.btl_chr_def_keep[i] = 0;
            app.btl_chr_mnd_keep[i] = 0;
            app.btl_chr_mdef_keep[i] = 0;
            app.btl_chr_agl_keep[i] = 0;
            app.btl_chr_stat[i] = 0;
            app.btl_chr_size[i] = 0;
            app.btl_chr_area[i] = 0;
            app.btl_chr_pos[i] = 0; // キャラの配置[0-2](AI用)左中右
            app.count_atk_chr[i] = 0;		//連携攻撃キャラカウント
            app.count_atk_skl[i] = 0;		//連携攻撃スキルカウント
            app.btl_act_que_time_cnt[i] = 0;          //行動順序表のカウント
            app.btl_act_que_tbl[i] = 0;		//キャラの行動順序表
            app.btl_chr_turn[i] = 0;	//キャラの行動順序を作るための行動値
            app.btl_ref_draw_time[i] = 0;     //被ダメのチカチカ
            app.btl_chr_vector[i] = 0;
            app.over_kill_num[i] = 0;
            app.renkei_atk_chr_idx[i] = 0;
            app.btl_chr_lv[i] = 0;
            app.skl_count[i] = 0;
            app.active_taiki[i] = 0;
            btl_chr_clear(app, i);
            app.btl_chr_flg2[i] = 0;
            app.btl_chr_flg3[i] = 0;
            app.nor_atk_hit_flg[i] = false;
            app.nor_atk_cri_flg[i] = false;
            app.renkei_atk_hit_flg[i] = false;
            app.renkei_atk_clr_flg[i] = false;
            app.action_two_flg[i] = false;
            app.btl_chr_drain_damage[i] = 0;
            // A colour multiplier of 1 on all three channels is the neutral tint later passed to
            // g3d_col_set_chr.
            app.btl_chr_col[i, 0] = 1;
            app.btl_chr_col[i, 1] = 1;
            app.btl_chr_col[i, 2] = 1;
            app.btl_up_damage[i] = 0;
            app.madmaddo_idx[i] = 0;
            app.btl_kaihi_flg[i] = false;
            app.btl_bkaihi_flg[i] = false;
            app.btl_efe_obj_id_ijou[i] = null;
            app.tbox_boss = 0;
            app.item_chk_cnt = 1;
        }

        // Only the first 8 effect handles are cleared here. The wb handles below survive a retry.
        for(int i = 0; i < 8; i++ ) {
            app.btl_efe_obj_id[i] = null;
        }
        //キャラクタパラメータリセット、初めてパーティに入るとき分だけリセット
        if(app.btl_mayose_next_btl_flg == 0) {
            for(int i = 0; i < 6; i++ ) {
                app.lvup_cnt[0][i] = 0;
                app.lvup_cnt[1][i] = 0;
                app.lvup_cnt[2][i] = 0;
                app.lvup_cnt[3][i] = 0;
                app.lvup_ani[0][i] = 0;
                app.lvup_ani[1][i] = 0;
                app.lvup_ani[2][i] = 0;
                app.lvup_ani[3][i] = 0;
                // Party order is copied from script variables. Index 1211 + slot is also what
                // btl_chr_make and btl_chr_pos_set use to find the character held in a slot.
                app.keep_chr_narabi[i] = app.scr_hensu[430 + i];
                app.keep_chr_tairetu[i] = (sbyte)app.scr_hensu[1211 + i];
                app.death_dam_req_flg[i] = false;
                app.btl_wbreak_use[i] = false;
                app.brain_action_time[i] = 0;
                app.auto_brain_hosei_chk[i] = 0;
                app.btl_chr_rbullet[i] = 0;
                app.btl_chr_write_rbullet[i] = 0;
                // With sys_save[362] set and isEnableRbFull() true, both counters start at 4
                // instead of 0.
                if(app.sys_save[362]!=0&&isEnableRbFull()) {
                    app.btl_chr_rbullet[i] = 4;
                    app.btl_chr_write_rbullet[i] = 4;
                }
                app.btl_ply_zoku[i] = 0;
            }
            // On a retry the wb effect handles are kept rather than nulled.
            if(app.btl_retry_flg == 0) {
                for(int i = 0; i < 10; i++ ) {
                    app.btl_efe_obj_id_wb[i] = null;
                }
            }
        }

        for(int i = 0; i < 4; i++ ) {
            // Each of the four enemy slots gets -120 in all five skill entries.
            app.btl_emy_skill[i][0] = -120;
            app.btl_emy_skill[i][1] = -120;
            app.btl_emy_skill[i][2] = -120;
            app.btl_emy_skill[i][3] = -120;
            app.btl_emy_skill[i][4] = -120;
            app.btl_mst_skl_tbl_no[i] = 0;
            app.btl_chr_death_turn[i] = 0;
            app.skill_fore_use_flg[i] = 0;
            app.btl_tame_hp_max[i] = 0;
            app.btl_tame_hp_write[i] = 0;
            app.btl_tame_skill[i] = 0;
            // -1 here and in btl_emy_atk_tag means no slot is chosen.
            app.tag_lock_idx[i] = -1;
            app.btl_emy_atk_tag[i] = -1;
            app.takara_spd[i] = 0;
            app.takara_item_idx[i, 0] = -1;
            app.takara_item_idx[i, 1] = -1;
            app.takara_kara_flg[i] = false;
            app.dam_bar_write_flg[i] = false;
            for(int j = 0; j < 7; j++ ) {
                app.steal_end_chk[i][j] = false;
            }
            app.kibako_open_chr_flg[i] = false;
            app.btl_mon_name[i] = "";
            app.keep_death_hp[i] = 0;
            app.stat_icon_draw_time[i] = 0;

            app.btl_efe_obj_id_emy[i] = null;
            // Carried loot table per enemy slot, with three entries each. A fresh first try with
            // no retry pending resets each entry to -1/false, but inside a consecutive battle it
            // leaves them. In every other case an entry holding 371 is set to 0 in both tables.
            for(int j = 0; j < 3; j++ ) {
                if(app.btl_retry_flg == 0) {
                    if((!app.mayose_btl_retry_flg ||
                        app.mayose_btl_chk_keep < app.mayose_btl_chk)) {
                        if(app.btl_mayose_next_btl_flg != 0) {
                            continue;
                        }
                        app.takara_item_idx_kp[i, j] = -1;
                        app.takara_item_idx_kp2[i, j] = -1;
                        app.takara_kara_flg_kp[i, j] = false;
                        continue;
                    }
                }
                if(app.takara_item_idx_kp[i, j] == 371) {
                    app.takara_item_idx_kp[i, j] = 0;
                    app.takara_item_idx_kp2[i, j] = 0;
                }
            }
        }
        // Nine area entries, matching enemy area values 0-8.
        for(int i = 0; i < 9; i++ ) {
            app.area_emy_idx_tbl[i] = -1;
        }

        for(int i = 0; i < KEY_DIR_16; i++ ) {
            app.btbg_act_koma[i] = 0;
        }

        for(int i = 0; i < KEY_DIR_6; i++ ) {
            for(int j = 0; j < 4; j++ ) {
                app.btl_mon_ev_cnt[j][i] = 0;
                app.btl_mon_ev_chk[j][i] = false;
            }
        }

        get_skill_tbl_clear(app);

        for(int i = 0; i < KEY_DIR_7; i++ ) {
            for(int j = 0; j < 4; j++ ) {
                app.monster_dat_tbl[j][i] = 0;
            }
        }

        // The 3000 damage request rows get -1 in columns 0, 3 and 6 and 0 elsewhere. The damage
        // digit table gets -1, -1, 0 for each of its 9 entries.
        for(int i = 0; i < 3000; i++ ) {
            app.req_dam_tbl[i][0] = -1;
            app.req_dam_tbl_num[i] = 0;
            app.req_dam_tbl[i][2] = 0;
            app.req_dam_tbl[i][3] = -1;
            app.req_dam_tbl[i][6] = -1;
            app.req_dam_tbl[i][4] = 0;
            app.req_dam_tbl[i][5] = 0;
            app.req_dam_tbl[i][7] = 0;
            app.btl_tag_set_tbl[i] = -1;
            for(int j = 0; j < 9; j++ ) {
                app.btl_dam_moji[i][j][0] = -1;
                app.btl_dam_moji[i][j][1] = -1;
                app.btl_dam_moji[i][j][2] = 0;
            }
        }

        // A new ObjAniReq is made for every slot on each battle start, with obj_idx -1 as the idle
        // value.
        for(int i = 0; i < KEY_DIR_9; i++ ) {
            app.btl_obj_ani_req[i] = null;
            app.btl_obj_ani_req[i] = new ObjAniReq();
            app.btl_obj_ani_req[i].obj_idx = -1;
            app.btl_obj_ani_req[i].mode = 0;
            app.btl_obj_ani_req[i].wait = 0;
            app.btl_obj_ani_req[i].fade_time = 0;
            app.btl_obj_ani_req[i].ani_name = "";
            app.chr_ani_end_req[i, 0] = -1;
            app.chr_ani_end_req[i, 1] = 0;
            app.chr_ani_end_req[i, 2] = 0;
        }
        // The alpha, colour and scale request tables are filled with -1, and the float scale
        // requests with zero vectors.
        for(int i = 0; i < KEY_DIR_16; i++ ) {
            for(int j = 0; j < 5; j++ ) {
                app.btl_chr_alpha_req[i, j] = -1;
            }
        }
        for(int i = 0; i < KEY_DIR_16; i++ ) {
            for(int j = 0; j < 7; j++ ) {
                app.btl_chr_color_req[i, j] = -1;
            }
        }
        for(int i = 0; i < KEY_DIR_16; i++ ) {
            for(int j = 0; j < 6; j++ ) {
                app.btl_chr_scale_req[i, j] = -1;
            }
        }
        for(int i = 0; i < KEY_DIR_16; i++ ) {
            for(int j = 0; j < 4; j++ ) {
                app.btl_chr_scale_req2[i, j] = -1;
            }
        }
        for(int i = 0; i < KEY_DIR_16; i++ ) {
            for(int j = 0; j < 2; j++ ) {
                app.btl_chr_scale_req2f[i, j] = Vector3.zero;
            }
        }

        draw_2d_req_init(app);
        mov_rol_req_reset(app);

        btl_msg_log_clear(app);

        //エフェクト全リセット
        efe_all_reset(0, 0);

        //サウンドの要求初期化
        app.req_sound[0] = -1;
        app.req_sound[1] = 0;

        app.btl_ply_death = 0;

        //バトル生成
        if(app.btl_mayose_next_btl_flg == 0) {
            // Party count and rewards reset only for a fresh battle, so a run of consecutive
            // battles accumulates EXP, gold and SP.
            app.btl_ply_max = 0;
            //EXP獲得量
            app.btl_get_exp = 0;
            //GOLD獲得量
            app.btl_get_gold = 0;
            //spポイント獲得量
            app.btl_get_skill_point = 0;
            //バトル終了後のボーナス
            app.btl_get_exp_bonus = app.btl_get_gold_bonus = app.btl_get_skill_point_bonus = 0;

            //最高Dam
            app.btl_high_total_dam2 = 0;
            //最大コンボ数
            app.skl_combo_draw_num_max = 0;
            //アイテム合計出来数
            app.get_item_cnt = 0;
            //スタンドの触媒
            app.btl_shouhi_agp_num = 0;
            //戦闘中死亡モンスターカウント
            app.btl_mst_death_cnt = 0;

            app.exp_up_item_use[0] = false;
            app.exp_up_item_use[1] = false;
            app.exp_up_item_use[2] = false;
            app.sp_up_item_use = false;
            app.sp_up_item_use2 = false;
            app.gold_up_item_use[0] = false;
            app.gold_up_item_use[1] = false;
            app.gold_up_item_use[2] = false;
            app.btl_drop_kakutei_flg = false;

            // A nonzero result from drop_item_use_time_chk turns on btl_drop_kakutei_flg for this
            // battle.
            if(drop_item_use_time_chk(app) != 0) {
                app.btl_drop_kakutei_flg = true;
            }
            //ドロップ率UP
            app.btl_exp_up_flg = app.btl_exp_up_flg2 = false;
            app.btl_gold_up_flg = app.btl_gold_up_flg2 = false;
            app.btl_sp_up_flg = app.btl_sp_up_flg2 = false;
        }

        app.a_dam_jojo_up = 0;

        // btl_chr_max doubles as the write index for btl_chr_make, so it must be 0 before
        // combatants are added.
        app.btl_emy_max = 0;
        app.btl_chr_max = 0;
        app.btl_mst_max = 0;
        app.btl_chr_death = 0;
        app.btlemyTime = 0;
        app.btlaniTime = 0;
        app.btldeathTime = 0;
        app.btl_moji_flg = 0;

        // The only counter here that starts at 1 rather than 0.
        app.btl_act_stn_time = 1;
        //全体ダメージ表示用のポイント変数
        app.btl_damage_point = 0;
        //前に進むキャラのカウント(ダメージ計算で使用)
        app.forward_cnt = 0;
        //後に下がるキャラのカウント
        app.back_cnt = 0;
        //その他フラグ(アクション選択に使用まだつかっていない)
        app.other_flg = 0;
        //ターゲットを攻撃している画面に乗せるためのフラグ
        app.Attack_Target = 0;

        //エフェクト表示フラグ
        app.efe_draw_flg = 0;
        //エフェクト管理No
        app.battle_efe_idx = -1;
        //メッセージ表示待ち時間カウンタ
        app.moji_time = 0;
        //ライフやSPを増やす、減らすアニメのカウンタ
        app.dam_ani_time = 0;
        //いくつのTURNの終わりが終わったら経験値を与えるか判断する変数
        app.loop_exp_point = 0;
        //レアドロップ率アップ
        app.rare_percentage_up = 0;
        //α点滅用
        shared_data.alpha_mode = 0;

        app.dam_draw_position = 0;	//ダメージテーブル表示先

        app.reflect_cnt = 0;		//反射回数（ダメージ合計）
        app.reflect_cnt_keep = 0;	//反射回数（カウント用）

        app.skl_combo_num = 0;
        app.skl_combo_draw_num = app.skl_combo_draw_num_sub = 0;	//表示数
        //二回攻撃用のタイマー
        app.double_atk_death_time = -1;
        //攻撃ダメージ遅延戻すためのタイマー
        app.atk_dam_late = 1;	//遅延倍率
        app.result_wait = 0;		//結果表示用ウェイト
        //取得アイテム表示ウェイト
        app.get_item_wait = 0;
        app.btl_all_trun = 0;
        app.use_zoku_max = 0;
        //戦闘中の画面振動
        shared_data.btl_scr_ofs_x = 0;
        shared_data.btl_scr_ofs_spd = 0;
        shared_data.btl_scr_ofs_x_sub = 0;
        app.btl_scr_mode = 0;
        app.keep_bgm_wait = 0;
        //ドロップする補助スキルの数 -1で出ない
        app.get_bskill_num = -1;
        app.tag_set_idx_max = app.dam_req_idx_max = 0;
        //描画用半透明値
        app.draw_req_alpha = 100;
        //ボス戦専用結果画面フェーズ
        app.result_phase = 0;
        app.takara_op_ani_wait = 0;
        app.takara_op_end = false;
        //メニュー呼び出しフラグ
        app.btl_menu_flg = false;
        app.btl_esc_flg = false;
        app.btl_all_esc_flg = false;
        app.btl_end_flg = false;
        app.ncall_flg = false;
        shared_data.back_shake = 0;
        app.attack_hit_flg = false;
        app.draw_dam_num_chk = false;

        app.battle_flg = true;
        // Auto-battle flags are cleared only when mayose_btl_num is 0, so auto mode persists
        // through later battles of a run.
        if(app.mayose_btl_num == 0) {
            app.btl_auto_flg = app.btl_auto_flg_keep = false;
        }
        app.battle_end_flg = false;
        shared_data.now_effect_draw_flg = 0;
        app.chr_move_flg = false;
        app.flash_req_flg = false;
        app.btl_ranaway_flg = false;
        app.btl_auto_flg_chg_chk_flg = false;
        app.kaiwa_flg = false;
        app.auto_moji_non_kasoku_flg = false;
        // sensei_flg and fuiuchi_flg survive a retry. They are cleared only on a first try.
        if(app.btl_retry_flg == 0) {
            app.sensei_flg = app.fuiuchi_flg = false;
        }
        app.kakuri_chk_flg = false;
        app.act_chr_flg = false;
        app.btl_result_flg = false;
        app.res_bonus_end_flg = false;
        app.btl_skl_msg_flg = false;
        app.bcombo_ply_flg = false;
        app.bcombo_ply_flg2 = false;
        app.bcombo_ply_flg2_end = false;
        app.hoshoku_flg = false;
        app.repeat_flg = false;
        app.repeat_end_flg = false;
        app.zenmetu_flg = false;
        app.skill_eisyou_flg = false;
        app.dam_ref_cnt = 0;
        app.auto_lock_flg = false;
        app.b_menu_act_time = app.b_menu_act_time_now = 0;
        app.skill_dam_up_flg = false;
        app.atk_critical_flg = false;

        app.btl_turn_cnt = 0;

        app.command_ini_wait_time = 0;

        app.btl_act_chr_idx = -1;
        app.ncall_idx = 0;

        app.btl_counter_use_idx = -1;
        app.btl_emy_sum_damage = 0;
        app.btl_skill_idx_bak = -1;
        app.btl_emy_efe_idx = -1;

        GSYS.emy_tex_png_flg = false;

        app.emy_draw_add_cnt = 0;
        app.ambient_light_chg_tim = 0;
        app.skl_effect_on = false;
        app.boss_cam_flg = false;
        app.bcombo_num_idx = 0;

        app.effect_set_flg = false;
        app.stan_button_draw_time = 0;
        app.btl_total_dam = 0;
        app.btl_toppa_klv = 0;
        app.btl_get_kp = 0;
        app.draw_stat_str_chg_tim = 0;
        app.emy_draw_stat_str_chg_tim = 0;
        app.btl_total_dam2 = 0;
        app.voice_req_dat = -1;
        app.voice_req_wait = 0;
        app.auto_chg_wait = 0;
        app.rupi_dam_goukei = 0;
        app.all_hit_count = 0;
        app.moshasu_chr_idx = -1;
        app.com_set_selUse = -1;
        app.com_set_area_check = -1;
        app.commandWait = 0;
        app.sensei_msg_wait = 0;
        app.koudou_nyuuryoku_idx = 0;
        app.koudou_use_idx = -1;
        app.renzoku_koudou_cnt = 0;
        // srnd is called and its result is discarded.
        srnd(app);
        app.chr_hanten_reset_flg = false;
        app.stan_moji_draw_flg = false;
        app.non_tex_load_flg = false;
        app.battle_kyousei_end_flg = false;
        app.resist_flg = false;
        app.ijyou_fuyo_flg = false;
        app.non_escape_flg = false;

        app.stat_msg_set = false;
        app.kiri_msg_draw_flg = false;
        app.llboss_death_flg = false;
        app.btl_tw_flg_set = false;
        app.btl_shokai_chart_flg = false;
        app.btl_damage_flg = false;
        app.btl_fever_sel_flg = false;
        app.kuishibari_chk = app.kuishibari_on_flg = false;
        app.miryou_kaisetu_flg = false;
        app.fast_pos_set_flg = false;
        btl_main_char_cmd_reset(app);
    }

    /// <summary>
    /// Returns stat_percent percent of the table value for lv. Example: row value 500 with
    /// stat_percent 120 gives 600. Past the table, the last row is extended linearly by
    /// monster_lv100_parameter[get_mode] per level. With 100 rows and lv 104, that is the last row
    /// plus 5 increments, then scaled by the percent.
    /// </summary>
    private int btl_emy_stat_get(long stat_percent, int lv, int get_mode) {
        if(lv < emy_stat_tbl.Length) {
            return (int)(emy_stat_tbl[lv][get_mode] * stat_percent / 100);
        } else {
            return (int)((emy_stat_tbl[emy_stat_tbl.Length - 1][get_mode] + (int)((float)(monster_lv100_parameter[get_mode]) * ((float)(lv + 1 - emy_stat_tbl.Length)))) * stat_percent / 100);
        }
    }

    /// <summary>
    /// Returns 1 when scr_hensu[478] is in 100-109 or 190-198, otherwise 0.
    /// </summary>
    private int otameshi_group_chk(GameLib app) {
        int otameshi_group_flg = 0;
        if((app.scr_hensu[478] >= 100 && app.scr_hensu[478] <= 109) || (app.scr_hensu[478] >= 190 && app.scr_hensu[478] <= 198)) {
            otameshi_group_flg = 1;
        }
        return otameshi_group_flg;
    }

    /// <summary>
    /// chr_flg 0 adds a player and counts it in btl_ply_max. Any other value adds an enemy whose
    /// stat arguments are percentages turned into values for lv. The slot is btl_chr_max, which is
    /// increased only at the end.
    /// </summary>
    private void btl_chr_make(GameLib app, int chr_flg, int hpmax, int hp, int spmax, int sp, int str, int def, int mnd, int mdef, int agl, int img, int ptn, int stat, int size, int area, int lv, int flg) {
        int c = app.btl_chr_max;

        if(chr_flg == 0) {
            app.btl_ply_max++;
        } else {
            app.btl_emy_max++;

            // With a full party of four, outside the groups matched by otameshi_group_chk, and
            // btl_esc_flg set, a roll of 0-99 picks a bucket. Below 70 gives +0 levels, 70-89
            // gives +1, 90-96 gives +2 with 103% scale, and 97-99 gives +3 with 105% scale. The
            // scale multiplies the values already in btl_chr_scale.
            if(app.btl_ply_max == 4 && otameshi_group_chk(app) == 0 && app.btl_esc_flg) {
                int[] monster_lvdown = new int[] { 70, 90, 97, 100 };
                float[] monster_size = new float[] { 100.0F, 100.0F, 103.0F, 105.0F };
                int monster_rnd_val = (int)(srnd(app) % 100);
                for(int rnd_idx = 0; rnd_idx < monster_lvdown.Length; rnd_idx++) {
                    if(monster_rnd_val < monster_lvdown[rnd_idx]) {
                        app.btl_chr_scale[c,0] = app.btl_chr_scale[c,0] * monster_size[rnd_idx] / 100;
                        app.btl_chr_scale[c,1] = app.btl_chr_scale[c,1] * monster_size[rnd_idx] / 100;
                        lv += rnd_idx;
                        break;
                    }
                }
            }

            // def == -1 means hpmax is an absolute value, not a percentage, and def stays -1.
            // Otherwise hpmax and def are scaled like the other stats.
            if(def == -1) {
                hp = hpmax;
            } else {
                hpmax = btl_emy_stat_get(hpmax, lv, 0);
                hp = hpmax;
                def = btl_emy_stat_get(def, lv, 2);
            }
            str = btl_emy_stat_get(str, lv, 1);
            mnd = btl_emy_stat_get(mnd, lv, 3);
            mdef = btl_emy_stat_get(mdef, lv, 4);
            agl = btl_emy_stat_get(agl, lv, 5);
        }
        // Lower bounds: agl, str, mnd and mdef become 1 when zero or below, while def is raised to
        // 1 only when exactly 0. The upper bounds of 32000 keep the later casts to short in range;
        // HP is capped at 9999999.
        if(agl <= 0) {
            agl = 1;
        }
        if(str <= 0) {
            str = 1;
        }
        if(def == 0) {
            def = 1;
        }
        if(mnd <= 0) {
            mnd = 1;
        }
        if(mdef <= 0) {
            mdef = 1;
        }
        if(agl >= 32000) {
            agl = 32000;
        }
        if(str >= 32000) {
            str = 32000;
        }
        if(def >= 32000) {
            def = 32000;
        }
        if(mnd >= 32000) {
            mnd = 32000;
        }
        if(mdef >= 32000) {
            mdef = 32000;
        }
        if(hpmax >= 9999999) {
            hpmax = 9999999;
        }
        if(hp >= 9999999) {
            hp = 9999999;
        }
        if(spmax >= 32000) {
            spmax = 32000;
        }
        if(sp >= 32000) {
            sp = 32000;
        }

        // The _write copies start equal to the real HP and SP.
        app.btl_chr_hp_max[c] = hpmax;
        app.btl_chr_hp[c] = hp;
        app.btl_chr_hp_write[c] = hp;
        app.btl_chr_sp_max[c] = spmax;
        app.btl_chr_sp[c] = sp;
        app.btl_chr_sp_write[c] = sp;
        app.btl_chr_str[c] = (short)str;            //攻撃
        app.btl_chr_def[c] = (short)def;            //防御
        app.btl_chr_mnd[c] = (short)mnd;            //霊力
        app.btl_chr_mdef[c] = (short)mdef;          //霊防
        app.btl_chr_agl[c] = (short)agl;            //素早さ

        // The _keep fields record the starting stats after clamping, separate from the live
        // values.
        app.btl_chr_str_keep[c] = app.btl_chr_str[c];
        app.btl_chr_def_keep[c] = app.btl_chr_def[c];
        app.btl_chr_mnd_keep[c] = app.btl_chr_mnd[c];
        app.btl_chr_mdef_keep[c] = app.btl_chr_mdef[c];
        app.btl_chr_agl_keep[c] = app.btl_chr_agl[c];

        app.btl_chr_size[c] = (short)size;              //キャラの大きさ
        app.btl_chr_area[c] = (short)area;				//キャラのエリア位置 (敵 0-3上 , 4-5中上 , 6-8中下)というように分かれる
        app.btl_chr_lv[c] = (short)lv;					//キャラの戦闘レベル
        btl_chr_clear(app, c);												//キャラのMISCを初期化
        app.btl_chr_stat[c] = (short)stat;              //キャラの状態

        // 画像番号の色番号
        app.btl_chr_img_no[c] = (short)((img >= 0) ? img & 0xff : -1);	//番号　　0xff-->11111111
        app.btl_chr_col_no[c] = (short)((img >> 8) & 0xff);

        // A model is loaded only for a non-negative image number and only while btl_short_cut_num
        // is below KEY_DIR_2.
        if(img >= 0 && app.btl_short_cut_num < KEY_DIR_2) {
            btl_emy_model_set(app, c, area, flg);
        }

        if(chr_flg != 0) {
            // base + base*(scale-0.5)/0.5 equals base*2*scale. Scale 0.5 keeps the table size, and
            // 1.0 doubles it. The image number indexes the table here, so an enemy needs img >= 0.
            app.btl_chr_width[c] = (short)(btl_mon_size_tbl[app.btl_chr_img_no[c]][0] + btl_mon_size_tbl[app.btl_chr_img_no[c]][0] * (app.btl_chr_scale[c,0] - 0.5f) / 0.5f);
            app.btl_chr_height[c] = (short)(btl_mon_size_tbl[app.btl_chr_img_no[c]][1] + btl_mon_size_tbl[app.btl_chr_img_no[c]][1] * (app.btl_chr_scale[c,1] - 0.5f) / 0.5f);
            app.btl_chr_pos_ofsz[c] = 0;
        } else {
            // Players use a fixed 140 x 290 box.
            app.btl_chr_width[c] = 140;
            app.btl_chr_height[c] = 290;
            app.btl_chr_pos_ofsz[c] = 0;

            // For a player, area is the party slot. scr_hensu[1211 + slot] gives the character,
            // whose value at 961 + character becomes btl_chr_bp_write.
            app.btl_chr_bp_write[c] = app.scr_hensu[961 + app.scr_hensu[1211 + area]];
        }

        app.btl_chr_max++;
    }

    /// <summary>
    /// Unpacks each boss_tex_chg_monster entry the same way as img in btl_chr_make. Returns 1 on
    /// the first entry matching both image and colour, otherwise 0.
    /// </summary>
    private int btl_boss_tex_chg_emy_chk(GameLib app, int img_no, int col_no) {
        int img, col;
        int btl_boss_tex_chg_emy_list_chk = 0;
        for(int i = 0, len = (int)(boss_tex_chg_monster.Length); i < len; i++) {
            img = (boss_tex_chg_monster[i] >= 0) ? boss_tex_chg_monster[i] & 0xff : -1;
            col = (boss_tex_chg_monster[i] >> 8) & 0xff;

            if(img == img_no && col == col_no) {
                btl_boss_tex_chg_emy_list_chk = 1;
                break;
            }
        }
        return btl_boss_tex_chg_emy_list_chk;
    }

    /// <summary>
    /// Loads the enemy model for enemy slot idx - btl_ply_max, passing area - 6. The flag bits are
    /// tested in order and the first match wins. 0x08000000 passes boss_flg (0) as the colour, and
    /// 0x80000000 passes KEY_DIR_17. For 0x00400000, an image and colour found in
    /// boss_tex_chg_monster get a neutral tint and KEY_DIR_14; otherwise the colour number is
    /// passed.
    /// </summary>
    private void btl_emy_model_set(GameLib app, int idx, int area, int flg) {
        int i;

        int boss_flg = 0;
        if((app.btl_chr_flg2[idx] & 0x08000000) != 0) {
            btl_mon_fbx_road(app, app.btl_chr_img_no[idx], boss_flg, idx - app.btl_ply_max, area - 6);
        } else if((app.btl_chr_flg2[idx] & 0x80000000) != 0) {
            btl_mon_fbx_road(app, app.btl_chr_img_no[idx], KEY_DIR_17, idx - app.btl_ply_max, area - 6);
        } else if((app.btl_chr_flg2[idx] & 0x00400000) != 0) {
            //カラー情報がテクスチャかを探して、テクスチャだったら色情報を設定して、テクスチャじゃなかったら設定しないように修正
            if(btl_boss_tex_chg_emy_chk(app, app.btl_chr_img_no[idx], app.btl_chr_col_no[idx]) == 1) {
                app.btl_chr_col[idx, 0] = 1;
                app.btl_chr_col[idx, 1] = 1;
                app.btl_chr_col[idx, 2] = 1;
                btl_mon_fbx_road(app, app.btl_chr_img_no[idx], KEY_DIR_14, idx - app.btl_ply_max, area - 6);
            } else {
                btl_mon_fbx_road(app, app.btl_chr_img_no[idx], app.btl_chr_col_no[idx], idx - app.btl_ply_max, area - 6);
            }
        } else {
            btl_mon_fbx_road(app, app.btl_chr_img_no[idx], app.btl_chr_col_no[idx], idx - app.btl_ply_max, area - 6);
        }

        // A shadow is built unless scr_hensu[478] is 999 or 167. With shadow_use_flg true, it is
        // also skipped unless sys_save[145] is 2.
        if(app.scr_hensu[478] != 999 && app.scr_hensu[478] != 167) {
            if((app.shadow_use_flg == false) || (app.sys_save[145] != 2)) {
                //敵影ロード
                GSYS.fbx_data_read(61 + (idx - app.btl_ply_max), "cha/S");
                ObjStalkerXZ objstalker = GSYS.cobj_data_obj[61 + (idx - app.btl_ply_max)].AddComponent<ObjStalkerXZ>();
                objstalker.tag_obj = GSYS.cobj_data_obj[8 + (idx - app.btl_ply_max)];
                objstalker.ofsx = btl_mon_kage_scale_tbl[app.btl_chr_img_no[idx]][2];
                objstalker.ofsz = btl_mon_kage_scale_tbl[app.btl_chr_img_no[idx]][3];
                GSYS.obj_renderer[61 + (idx - app.btl_ply_max)] = GSYS.cobj_data_obj[61 + (idx - app.btl_ply_max)].GetComponentsInChildren<Renderer>(true);

                int GSYSobj_renderer_len = GSYS.obj_renderer[61 + (idx - app.btl_ply_max)].Length;
                for(i = 0; i < GSYSobj_renderer_len; i++) {
                    GSYS.obj_renderer[61 + (idx - app.btl_ply_max)][i].receiveShadows = false;
                    GSYS.obj_renderer[61 + (idx - app.btl_ply_max)][i].castShadows = false;    //影を落とすフラグ
                    GSYS.obj_renderer[61 + (idx - app.btl_ply_max)][i].useLightProbes = false;
                    GSYS.obj_renderer[61 + (idx - app.btl_ply_max)][i].reflectionProbeUsage = ReflectionProbeUsage.Off;
                }
                M_postScale(61 + (idx - app.btl_ply_max), btl_mon_kage_scale_tbl[app.btl_chr_img_no[idx]][0], btl_mon_kage_scale_tbl[app.btl_chr_img_no[idx]][1], 1);
                M_postRotate(61 + (idx - app.btl_ply_max), -90, 0, 0);
            }
        }

        // Applies the colour tint left in btl_chr_col, which the 0x00400000 boss-texture branch
        // above may have reset to 1.
        g3d_col_set_chr(app, app.btl_chr_area[idx], app.btl_chr_col[idx, 0], app.btl_chr_col[idx, 1], app.btl_chr_col[idx, 2], 1, 0);

        // Enemies with 0x00400000 get effect pattern 382 at their world position. efe_pos is
        // stored in hundredths, hence the division by 100. The now_act_* fields are filled before
        // efe_particle_set is called.
        if((app.btl_chr_flg2[idx] & 0x00400000) != 0) {
            //定位置エフェクト
            int efeptn_monster_wait = 382;
            string setEffectName = "efe_wait" + idx;
            //キャラクタのワールド座標にセットする
            efe_pos_set(app, idx, 1);

            now_act_ply_obj_idx = (byte)(8 + (idx - app.btl_ply_max));
            now_act_ply_obj = GSYS.cobj_data_obj[8 + (idx - app.btl_ply_max)];
            now_ply_motion_name = emy_anime_name_tbl[0];
            now_act_ply_pos = new Vector3((float)(app.efe_pos[0] / 100.0f), (float)(app.efe_pos[1] / 100.0f), (float)(app.efe_pos[2] / 100.0f));
            now_act_ply_scale = new Vector3(app.btl_chr_scale[idx, 0], app.btl_chr_scale[idx, 1], app.btl_chr_scale[idx, 2]);

            efe_particle_set(
                efeptn_monster_wait,
                (float)(app.efe_pos[0] / 100.0f),
                (float)(app.efe_pos[1] / 100.0f),
                (float)(app.efe_pos[2] / 100.0f),
                0, 1f, 1f, 0f,
                new Vector3(0f, 0f, 0f),
                new Vector3(0f, 0f, 0f),
                setEffectName
                );
            // GameObject.Find looks the effect up by its name "efe_wait" + idx. It returns null if
            // no active object has that name.
            app.btl_efe_obj_id_emy[idx - app.btl_ply_max] = UnityEngine.GameObject.Find(setEffectName);
        }

        if(GSYS.cobj_data_obj[8 + (idx - app.btl_ply_max)] != null) {
            // Starts the default state at a random fixed time of (srnd % 60)/60 seconds; for
            // example, 30 gives 0.5 s. This keeps enemies from animating in step.
            GSYS.obj_animator[8 + idx - app.btl_ply_max].PlayInFixedTime(0, -1, (float)((float)(srnd(app) % 60) / 60.0f)); //ランダムでスタートする
        }
    }

    /// <summary>
    /// Call after every btl_chr_make.
    /// </summary>
    private void btl_chr_pos_set(GameLib app) {
        int i;
        //0:前 1:中 2:後
        for(i = 0; i < app.btl_ply_max; i++) {
            // A player goes to row 1 when the script value at 699 + character is nonzero,
            // otherwise to row 0. Players are never set to row 2.
            if(app.scr_hensu[699 + app.scr_hensu[1211 + i]] == 0) {
                app.btl_chr_pos[i] = 0;
            } else {
                app.btl_chr_pos[i] = 1;
            }
        }

        for(i = 0; i < app.btl_emy_max; i++) {
            // Enemy row comes from area: 0-8 is row 0, 9-11 is row 1, and 12 and above is row 2.
            if(app.btl_chr_area[i + app.btl_ply_max] <= 8) {
                app.btl_chr_pos[i + app.btl_ply_max] = 0;
            } else if(app.btl_chr_area[i + app.btl_ply_max] <= 11) {
                app.btl_chr_pos[i + app.btl_ply_max] = 1;
            } else {
                app.btl_chr_pos[i + app.btl_ply_max] = 2;
            }
        }
    }
}
