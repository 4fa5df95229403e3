/*
 * Runs the battle from the field step that starts it to the return to the field. encounter_chk
 * counts steps down on map cells that have monster groups and, when the count is spent, picks a
 * group and switches gamPha to 32. Phase 32 (or 49 for a retry) and then 33 reset the battle work
 * and read the models, while 52 begins the next fight of a chain. btl_main then drives btl_pha
 * each frame: an opening wait, choosing whose turn it is, commands and targets, the action, the
 * damage wait, the win or wipe check, the results and the escape. All state is shared through the
 * GameLib work and its scr_hensu and scr_flg arrays. The battle ends in btl_end_set (gamPha 47),
 * at gamPha 38 on a wipe, or by way of btl_game_over_end.
 */
using UnityEngine;

/****************************************************************************
戦闘メイン
*****************************************************************************/

public partial class gameSystem
{
	public partial class GameLib
	{
		/// <summary>
		/// encounter_chk counts this down only on steps in an area with monsters. The battle starts
		/// on the step where it is already 0.
		/// </summary>
		public int encount_cnt;					//	次のエンカウントまでの歩数
		public sbyte btl_com_csr;				//	コマンドカーソル
		/// <summary>
		/// Wraps the cursor in phase 2. btl_com_list_set counts every filled entry into it, the
		/// closing auto entry included.
		/// </summary>
		public sbyte btl_com_csr_max;			//	コマンド数（btl_com_tbl のコマンド＋オート）
		/// <summary>
		/// btl_com_list_set fills at most Length - 1 entries from the table, which keeps the last
		/// slot for the auto entry.
		/// </summary>
		public short[] btl_com_skl_list = new short[16];	//	コマンド窓に並べるスキル（アイテムは have_item_list の番号）
		public sbyte[] btl_com_kind = new sbyte[16];		//	コマンドの種類（btl_com_tbl：1 攻撃 2 スキル 3 アイテム 6 防御、4 オート）
		/// <summary>
		/// btl_act_start sets it to 20 and phase 3 counts it down. The frame it reaches 0 raises
		/// atk_hit_draw_flg.
		/// </summary>
		public short btl_act_wait;				//	行動演出の待ち
		/// <summary>
		/// Results phases 8 and 9 run every frame, so this makes btl_result_get_set hand out
		/// rewards once.
		/// </summary>
		public bool btl_result_get_flg;			//	経験値・お金を渡したか
	}

	/******************************
	エンカウント初期化（次の戦闘までの歩数）
	*******************************/
	void encounter_init( GameLib app )
	{
		// Steps to the next battle: 16 plus srnd modulo 16. With a non-negative srnd this gives 16
		// to 31; for example, srnd 37 gives 16 + 5 = 21.
		app.encount_cnt = 16 + srnd( app ) % 16;
	}

	/******************************
	エンカウントチェック（一歩ごと）
	*******************************/
	void encounter_chk( GameLib app )
	{
		int		grp;
		int		code;

		// No encounters while monsters are off for the map, encounters are turned off, a battle
		// jump is set, a menu is open or the script has the screen locked.
		if( app.map_emy_flg == 0 || app.encount_off_mode != 0 || app.btl_jump != 0 || app.mnuFlg != 0 || Scr_lock_chk( app ) ) {
			return;
		}
		// With this flag set the sea area table is read. The cell is the pixel position divided by
		// the cell size, so x 300 with 60-pixel cells is column 5.
		if( app.scr_flg[KEY_DIR_23] == 1 ) {
			code = sea_monster_group_get( app, app.gchr_x[app.plyIdx] / app.map_cel_size, app.gchr_y[app.plyIdx] / app.map_cel_size );
		}else{
			code = monster_group_get( app, app.gchr_x[app.plyIdx] / app.map_cel_size, app.gchr_y[app.plyIdx] / app.map_cel_size, 1 );
		}
		// Off the map, an unknown code or an empty group list returns before the count goes down,
		// so steps in safe areas do not use up the count.
		if( code < 0 || code >= map_monster_group_tbl.Length || map_monster_group_tbl[code].Length == 0 ) {
			return;
		}
		if( app.encount_cnt > 0 ) {
			app.encount_cnt--;
			return;
		}
		// The count is reset before the group is drawn, so the next battle's count is new even
		// when a negative entry below gives no battle.
		encounter_init( app );

		grp = map_monster_group_tbl[code][ srnd( app ) % map_monster_group_tbl[code].Length ];
		if( grp < 0 ) {
			return;
		}
		// 478 is the group that the battle reads. 437 = 0 marks a random battle, which pha_btl_ini
		// uses to allow escape and to pick the background.
		app.scr_hensu[478] = (short)grp;	//	戦闘グループ
		app.scr_hensu[437] = 0;				//	イベント戦ではない
		app.btl_retry_flg = 0;
		btl_wait_jyoken_reset( app );

		ply_next_pos_init( app );
		// The field phase is saved in bk_gamPha before phase 32 takes over.
		app.bk_gamPha = app.gamPha;
		app.gamPha = 32;					//	戦闘開始
	}

	/******************************
	マップのモンスター出現エリア
	*******************************/
	int monster_group_get( GameLib app, int x, int y, int mode )
	{
		// A cell outside the data gives -1, which encounter_chk treats as no monster area.
		if( x < 0 || y < 0 || x >= app.map_emy_data.Length || app.map_emy_data[x] == null || y >= app.map_emy_data[x].Length ) {
			return -1;
		}
		return app.map_emy_data[x][y];
	}

	int sea_monster_group_get( GameLib app, int x, int y )
	{
		return monster_group_get( app, x, y, 0 );
	}

	/******************************
	戦闘開始（gamPha 32）
	*******************************/
	void pha_btl_ini( GameLib app )
	{
		// Each battle set-up phase first clears the whole 960 x 640 screen to black.
		__setColor( app, 0 );
		_fillRect( 0, 0, 960, 640 );

		app.btl_retry_flg = 0;
		app.btl_short_cut_num = 0;
		app.map_op_del_flg = true;
		app.bk_layer_zoom = layer_zoom[1];

		btl_eve_work_init( app );
		btl_chr_work_init();
		btl_init( app );

		//	イベント戦でなければ逃げられる
		app.btl_esc_flg = ( app.scr_hensu[437] == 0 );

		//	イベント戦は台本の背景
		if( app.scr_hensu[437] != 0 && app.scr_btl_field > 0 ) {
			// An event battle uses the script's battle field when one is set. Every other battle
			// derives it from scr_hensu[421].
			app.keep_btl_field = app.scr_btl_field;
		}else{
			app.keep_btl_field = btl_map_num_set( app, app.scr_hensu[421] );
		}
		app.mnuFlg = 0;
		app.sftKeyChg = 0;
		app.sftKeyChg2 = 0;
		app.joyTrg = 0;
		// The key sprites stay hidden for the whole battle, and btl_end_set shows them again.
		shared_data.key_spr_not_draw = 1;

		draw_now_loading( app, app.sysTim, b_icade_col_par_get() );
		app.gamPha = 33;
	}

	/******************************
	再戦（gamPha 49）
	*******************************/
	void pha_btl_retry_ini( GameLib app )
	{
		int		i;

		__setColor( app, 0 );
		_fillRect( 0, 0, 960, 640 );

		//	並びを戦闘開始時に戻し、ＨＰ・ＭＰを戻す
		for( i = 0; i < 6; i++ ) {
			// The order and formation are restored from the copies kept in keep_chr_narabi and
			// keep_chr_tairetu. For each filled slot, the value split over 555+chr and 1276+chr is
			// set from chr_para_get(chr, 8), and 571+chr is set to the sum of the 579, 715 and 891
			// entries.
			app.scr_hensu[430 + i] = app.keep_chr_narabi[i];
			app.scr_hensu[1211 + i] = app.keep_chr_tairetu[i];
			if( app.scr_hensu[1211 + i] != -1 ) {
				sint_set2( app, app.scr_hensu, 555 + app.scr_hensu[1211 + i], 1276 + app.scr_hensu[1211 + i], chr_para_get( app, app.scr_hensu[1211 + i], 8 ) );
				app.scr_hensu[571 + app.scr_hensu[1211 + i]] = (short)( app.scr_hensu[579 + app.scr_hensu[1211 + i]] + app.scr_hensu[715 + app.scr_hensu[1211 + i]] + app.scr_hensu[891 + app.scr_hensu[1211 + i]] );
			}
		}
		// With btl_retry_flg at 1, phase 33 keeps the battle field that is already read instead of
		// setting it again.
		app.btl_retry_flg = 1;
		app.btl_short_cut_num = 0;
		app.q_active = 0;
		app.q_active2 = 0;

		// Unlike pha_btl_ini, this path does not call btl_chr_work_init.
		btl_eve_work_init( app );
		btl_init( app );
		app.btl_esc_flg = ( app.scr_hensu[437] == 0 );

		draw_now_loading( app, app.sysTim, b_icade_col_par_get() );
		app.gamPha = 33;
	}

	/******************************
	戦闘マップ・キャラ読み込み（gamPha 33）
	*******************************/
	void pha_btl_ini_map( GameLib app )
	{
		int		i;

		__setColor( app, 0 );
		_fillRect( 0, 0, 960, 640 );

		GSYS.game_btl_flg = true;
		btl_chr_obj_layer_reset();

		// The battle field is set only for a new battle, not for a retry.
		if( app.btl_retry_flg == 0 ) {
			btl_map_png_set( app, app.keep_btl_field );
		}
		//	パーティのモデル
		for( i = 0; i < 6; i++ ) {
			// -1 marks an empty formation slot, which gets no model.
			if( app.scr_hensu[1211 + i] != -1 ) {
				btl_chr_fbx_road_idx( app, i, 2 );
				btl_nakama_fbx_road_idx( app, i, 0 );
			}
		}
		btl_chr_fbx_reset( app );

		draw_now_loading( app, app.sysTim, b_icade_col_par_get() );
		// The load index starts from 0 for the loading done in phase 75.
		app.ply_fbx_load_idx = 0;
		app.gamPha = 75;
	}

	/******************************
	連戦（寄せ戦）の次の戦闘（gamPha 52）
	*******************************/
	void pha_btl_ini_map2( GameLib app )
	{
		__setColor( app, 0 );
		_fillRect( 0, 0, 960, 640 );

		// The next fight of a chain only bumps the chain counters and calls btl_init again. It
		// goes to phase 76 without reading the field or the party models.
		app.btl_mayose_next_btl_flg = 1;
		app.mayose_btl_chk++;
		app.mayose_btl_num++;

		btl_init( app );
		app.btl_esc_flg = ( app.scr_hensu[437] == 0 );

		draw_now_loading( app, app.sysTim, b_icade_col_par_get() );
		app.gamPha = 76;
	}

	/******************************
	戦闘イベントワーク初期化
	*******************************/
	void btl_eve_work_init( GameLib app )
	{
		int		i;

		app.btl_pause_flg = 0;
		app.btl_com_csr = 0;
		app.btl_com_csr_max = 0;
		app.btl_act_wait = 0;
		app.btl_result_get_flg = false;
		app.btl_end_flg = false;
		app.result_start_flg = false;
		// All three camera flash slots are cleared.
		for( i = 0; i < 3; i++ ) {
			cam_flush_flg[i] = false;
			cam_flush_num[i] = 0;
			cam_flush_tim[i] = 0;
		}
	}

	/******************************
	戦闘データ初期化（アニメ枠・表示用ワーク）
	*******************************/
	void btl_data_ini( GameLib app )
	{
		int		i;

		btl_que_chr_pos_ini_init( app );
		btl_chr_2d_pos_reset( app );
		// The drawn HP and SP start equal to the real values, so the bars do not slide at the
		// start.
		for( i = 0; i < app.btl_chr_max; i++ ) {
			app.btl_chr_hp_write[i] = app.btl_chr_hp[i];
			app.btl_chr_sp_write[i] = app.btl_chr_sp[i];
			app.btl_chr_alpha_now[i] = 1.0f;
		}
		btl_hp_hensu_set( app );
	}

	void btl_chr_2d_pos_reset( GameLib app )
	{
		int		i;

		for( i = 0; i < app.btl_chr_max; i++ ) {
			// Party slots take the character number from the formation. Enemy slots take 8 plus
			// the enemy's index: with 4 players, slot 5 is enemy 1, which gives 9.
			if( i < app.btl_ply_max ) {
				btl_chr_2d_pos_set( app, i, app.scr_hensu[1211 + i] );
			}else{
				btl_chr_2d_pos_set( app, i, 8 + i - app.btl_ply_max );
			}
		}
	}

	/******************************
	戦闘メイン（毎フレーム）
	*******************************/
	void btl_main( GameLib app )
	{
		int		act;
		int		i;

		//	戻るキーは戦闘のキー（256）：フィールドと同じく毎フレーム渡し、ゲーム終了の問いを出さない
		shared_data.menuKeyChk = _KEY_DIR_SOFT1;
		// While paused, no phase advances, though the back key above is still passed on.
		if( app.btl_pause_flg != 0 ) {
			return;
		}
		// The character at the head of the action queue is the one who acts.
		act = app.btl_act_que_tbl[0];

		//	オート中は決定キーで手動に戻す（次の味方の番から）
		if( app.btl_auto_flg && (app.joyTrg & _KEY_DIR_SELECT) != 0 ) {
			app.btl_auto_flg = false;
		}

		//	ダメージ表示待ち→行動終了
		if( app.btl_pha == KEY_DIR_18 ) {
			// The action ends only when no damage numbers are being drawn and btlaniTime has run
			// down to 0.
			if( app.draw_dam_num_chk || app.btlaniTime != 0 ) {
				if( app.btlaniTime > 0 ) app.btlaniTime--;
				return;
			}
			btl_act_end( app, 0 );
			emy_zenmetu_chk( app );
			return;
		}

		switch( app.btl_pha ) {
		case 0:	//	開始演出
			// The opening movie wait, the message wait and the command wait pass in that order.
			// btl_data_ini runs only after all three have ended.
			if( app.btl_start_mov_wait > 0 ) {
				app.btl_start_mov_wait--;
				break;
			}
			if( app.sensei_msg_wait > 0 ) {
				break;
			}
			if( app.command_ini_wait_time > 0 ) {
				app.command_ini_wait_time--;
				break;
			}
			btl_data_ini( app );
			app.btl_start_mov = false;
			app.btl_pha = 1;
			break;

		case 1:	//	行動キャラ決定
			// A dead character, or one with zero agility, moves to the last living place in the
			// queue: with 7 characters and 2 dead, that is place 4. When nobody is alive, the turn
			// goes to the check in phase 5.
			if( app.btl_chr_hp[act] <= 0 || app.btl_chr_agl[act] == 0 ) {
				btl_que_chr_pos_set( app, act, app.btl_chr_max - app.btl_chr_death - 1 );
				if( btl_living_chr_cnt( app ) == 0 ) {
					app.btl_pha = 5;
				}
				break;
			}
			btl_target_reset( app );
			app.btl_turn_cnt++;
			app.btl_chr_turn[act]++;
			app.btlaniTime = 0;
			app.atk_hit_draw_flg = app.atk_hit_draw_flg2 = false;
			app.atk_hit_draw_flg_chk = app.atk_hit_draw_flg_chk2 = false;
			app.skillIdxSta = 0;
			app.itemIdx = 0;
			app.keep_atk_wait = 0;
			app.dam_draw_position = 0;
			app.nor_atk_num = 1;
			// Guard is lifted at the start of the character's own turn, so it lasts one full
			// round.
			app.btl_chr_flg[act] &= ~1;				//	防御解除
			app.btl_chr_flg2[act] &= ~256;			//	会心解除
			app.btl_com_dat = 0;
			app.btl_act_chr_idx = (sbyte)act;

			//	状態異常のカウント（時間で治る）
			btl_stat_turn_chk( app, act );
			// The status counters run first. Any of the masked status bits (0x0100 to 0x2000, and
			// 0x8000) still set skips the action.
			if( (app.btl_chr_stat[act] & 0xBF00) != 0 ) {
				//	行動不能
				app.btl_pha = 5;
			}else if( act < app.btl_ply_max ) {
				app.ply_stat_draw_flg = 1;
				f_turn_bg_heal( app, act );
				if( app.btl_auto_flg ) {
					auto_brain_set( app, act );
					if( (app.btl_chr_flg[act] & 1) != 0 ) {
						//	防御
						app.btl_pha = 5;
					}else{
						btl_act_start( app );
					}
				}else{
					btl_com_list_set( app, act );
					app.btl_com_csr = 0;
					app.btl_pha = 2;
				}
			}else{
				btl_emy_brain( app, act );
				btl_act_start( app );
			}
			break;

		case 2:	//	コマンド選択
			// Bit 0x1 moves the cursor back and 0x8 moves it forward, both wrapping: with 4
			// entries, back from 0 goes to 3.
			if( (app.joyCnt & 0x1) != 0 ) {
				snd_req_sub( app, 9, 1 );
				app.btl_com_csr--;
				if( app.btl_com_csr < 0 ) app.btl_com_csr = (sbyte)( app.btl_com_csr_max - 1 );
			}else if( (app.joyCnt & 0x8) != 0 ) {
				snd_req_sub( app, 9, 1 );
				app.btl_com_csr++;
				if( app.btl_com_csr >= app.btl_com_csr_max ) app.btl_com_csr = 0;
			}else if( (app.joyTrg & _KEY_DIR_SELECT) != 0 ) {
				snd_req_sub( app, 10, 1 );
				// The auto entry turns auto on and acts at once in this same turn.
				if( app.btl_com_kind[app.btl_com_csr] == 4 ) {
					//	オート：この番から作戦どおりに動く
					app.btl_auto_flg = true;
					auto_brain_set( app, act );
					if( (app.btl_chr_flg[act] & 1) != 0 ) {
						app.btl_pha = 5;
					}else{
						btl_act_start( app );
					}
					break;
				}
				if( app.btl_com_kind[app.btl_com_csr] == 6 ) {
					//	防御：次の自分の番まで（作戦の防御と同じ）
					def_action_set( app );
					app.btl_pha = 5;
					break;
				}
				if( app.btl_com_kind[app.btl_com_csr] == 3 ) {
					app.btl_com_dat = 3;
					app.skillIdxSta = 0;
					app.itemIdx = app.btl_com_skl_list[app.btl_com_csr];
				}else if( app.btl_com_kind[app.btl_com_csr] == 1 ) {
					app.btl_com_dat = 1;
					app.skillIdxSta = 0;
				}else{
					app.btl_com_dat = 2;
					app.skillIdxSta = app.btl_com_skl_list[app.btl_com_csr];
				}
				// Items whose effect column 1 is 2 or more, and skills marked in column 1 or 2,
				// target allies (phase 6). Everything else targets enemies (phase 7), starting
				// from fast_area_tag_get's pick as an enemy index clamped to 0.
				if( app.btl_com_dat == 3 && item_effect_no_tbl[app.have_item_list[app.itemIdx]][1] >= 2 ) {
					//	味方に使うアイテム
					app.selUse = (short)act;
					app.btl_pha = 6;
				}else if( app.btl_com_dat == 2 && ( skill_data_tbl[app.skillIdxSta][1] == 1 || skill_data_tbl[app.skillIdxSta][2] == 1 ) ) {
					//	味方が対象
					app.selUse = (short)act;
					app.btl_pha = 6;
				}else{
					app.selUse = (short)( fast_area_tag_get( app, 1, 0, 0 ) - app.btl_ply_max );
					if( app.selUse < 0 ) app.selUse = 0;
					app.btl_pha = 7;
				}
			}else if( ( (app.joyTrg & 768) != 0 || IsButtonDownSoftKey( 6, true ) ) && app.btl_esc_flg ) {
				//	逃走（戻るキー、ソフトキー６：ヘルプの Z）
				snd_req_sub( app, 10, 1 );
				// The escape flag is taken once by phase 10 to start its wait.
				app.btl_ranaway_flg = true;
				app.btl_pha = 10;
			}
			break;

		case 6:	//	味方選択
		case 7:	//	敵選択
			if( (app.joyCnt & 0xC0) != 0 ) {
				snd_req_sub( app, 9, 1 );
				// Moves to the next valid ally or enemy, forward or back, according to bit 0x40.
				app.selUse = (short)btl_tag_next_get( app, app.selUse, app.btl_pha == 6 ? 0 : 1, (app.joyCnt & 0x40) != 0 ? 1 : -1 );
			}else if( (app.joyTrg & _KEY_DIR_SELECT) != 0 ) {
				snd_req_sub( app, 10, 1 );
				if( app.btl_pha == 6 ) {
					// selUse counts within its own side, so enemy picks add btl_ply_max to give
					// the battle index.
					app.Attack_Target = (short)app.selUse;
				}else{
					app.Attack_Target = (short)( app.selUse + app.btl_ply_max );
				}
				if( app.btl_com_dat == 1 ) {
					btl_attack_dat_set( app );
					// A normal attack's target can still be changed by nor_atk_tag_set.
					app.Attack_Target = (short)nor_atk_tag_set( app, act, app.Attack_Target );
				}else if( app.btl_com_dat == 3 ) {
					btl_item_use_dat_set( app, app.itemIdx, 0, app.Attack_Target );
					app.item_chk_cnt = 1;
					item_chk( app, app.have_item_list[app.itemIdx], 0 );
				}else{
					btl_skill_use_dat_set( app, -1, app.Attack_Target );
				}
				btl_act_start( app );
			}else if( (app.joyTrg & 768) != 0 ) {
				snd_req_sub( app, 10, 1 );
				btl_chr_icade_reset( app );
				app.btl_pha = 2;
			}
			break;

		case 3:	//	行動演出（攻撃・スキル）
			// The effect is delayed by the action wait. On the frame it reaches 0 the hit is
			// flagged, and the effect or skill damage follows on the next frame.
			if( app.btl_act_wait > 0 ) {
				app.btl_act_wait--;
				if( app.btlaniTime > 0 ) app.btlaniTime--;
				if( app.btl_act_wait == 0 ) {
					app.atk_hit_draw_flg = true;
				}
				break;
			}
			if( app.btl_com_dat == 1 ) {
				app.btl_effect = 13;
				btl_efe_draw( app, app.Attack_Target );
			}else if( app.btl_com_dat == 3 ) {
				app.btl_effect = 14;
				btl_efe_draw( app, app.Attack_Target );
			}else{
				// A skill's damage and healing are set directly, while attacks and items go
				// through btl_efe_draw.
				btl_skill_dam_set( app, act );
			}
			break;

		case 5:	//	行動終了→勝敗チェック
			// The win check comes first, so a turn that leaves neither side alive counts as a win.
			if( btl_living_emy_cnt( app ) == 0 ) {
				//	勝利
				btl_msg_log_clear( app );
				next_btl_efe_delete_wait();
				btl_end_fbx_mov( app );
				app.btl_end_flg = true;
				app.result_start_flg = true;
				app.btl_result_flg = true;
				// Inputs are ignored for 30 frames of results.
				app.result_wait = 30;
				app.btl_pha = 8;
				break;
			}
			if( btl_living_ply_cnt( app ) == 0 ) {
				//	全滅
				app.zenmetu_flg = true;
				app.btl_end_flg = true;
				app.battle_flg = false;
				snd_stop( app, 1 );
				// A wipe leaves the battle phases for gamPha 38.
				app.gamPha = 38;
				break;
			}
			//	行動したキャラを行動順の最後へ
			if( act == app.btl_act_chr_idx ) {
				// The character is re-queued only when the head of the queue is still the
				// character who acted.
				btl_que_chr_pos_set( app, act, app.btl_chr_max - app.btl_chr_death - 1 );
			}
			app.btl_pha = 1;
			break;

		case 8:	//	リザルト
		case 9:
			app.cptDrw |= 0x800;
			// The rewards are handed out on the first results frame.
			if( app.btl_result_get_flg == false ) {
				btl_result_get_set( app );
			}
			if( app.result_wait > 0 ) {
				app.result_wait--;
				break;
			}
			if( (app.joyTrg & (_KEY_DIR_SELECT | 256)) != 0 ) {
				snd_req_sub( app, 10, 1 );
				// The first press moves to page 9 with a 10-frame wait, and the next press ends
				// the battle.
				if( app.btl_pha == 8 ) {
					app.btl_pha = 9;
					app.result_wait = 10;
				}else{
					btl_end_set( app );
				}
			}
			break;

		case 10:	//	逃走
			// The escape wait is 40 frames.
			if( app.btl_ranaway_flg ) {
				app.btl_ranaway_flg = false;
				app.result_wait = 40;
			}
			if( app.result_wait > 0 ) {
				app.result_wait--;
				break;
			}
			// Bit 32 is cleared on every enemy before leaving the battle.
			for( i = app.btl_ply_max; i < app.btl_chr_max; i++ ) {
				app.btl_chr_flg[i] &= ~32;
			}
			btl_end_set( app );
			break;
		}
	}

	/// <summary>
	/// At the start of idx's turn each action-disabling status counts one turn and may clear, by
	/// its counter (the pairs of btl_statu_reset).
	/// </summary>
	void btl_stat_turn_chk( GameLib app, int idx )
	{
		// Each disabling status bit is paired with its own counter index for stat_counter_reset.
		if( (app.btl_chr_stat[idx] & SYS_KEY_BUTTON_OFF) != 0 )		stat_counter_reset( app, idx, 1, SYS_KEY_BUTTON_OFF, 0 );
		if( (app.btl_chr_stat[idx] & SYS_KEY_BUTTON_MOVE_END) != 0 )	stat_counter_reset( app, idx, 2, SYS_KEY_BUTTON_MOVE_END, 0 );
		if( (app.btl_chr_stat[idx] & 0x0800) != 0 )					stat_counter_reset( app, idx, 4, 0x0800, 0 );
		if( (app.btl_chr_stat[idx] & 0x8000) != 0 )					stat_counter_reset( app, idx, 5, 0x8000, 0 );
		if( (app.btl_chr_stat[idx] & 0x1000) != 0 )					stat_counter_reset( app, idx, 6, 0x1000, 0 );
		if( (app.btl_chr_stat[idx] & 0x2000) != 0 )					stat_counter_reset( app, idx, KEY_DIR_18, 0x2000, 0 );
	}

	/******************************
	行動開始（演出の待ちを決めて演出フェーズへ）
	*******************************/
	void btl_act_start( GameLib app )
	{
		int		act = app.btl_act_que_tbl[0];

		if( app.btl_com_dat == 1 ) {
			if( act < app.btl_ply_max ) {
				// Party members play animation 3 for an attack and 5 otherwise, while enemies play
				// 1 and 3.
				btl_animation_req( app.scr_hensu[1211 + act], 3, 0.1f, 0, 0 );
			}else{
				btl_emy_animation_req( act - app.btl_ply_max, 1, 0.1f, 0 );
			}
			atk_hit_chk( app, act, app.Attack_Target, 0 );
			// The hit and critical results are kept per target index for the drawing.
			app.nor_atk_hit_flg[app.Attack_Target] = app.attack_hit_flg;
			//	会心の一撃
			skl_critical_chk( app, act, app.Attack_Target );
			app.nor_atk_cri_flg[app.Attack_Target] = app.atk_critical_flg;
			if( app.atk_critical_flg ) {
				app.btl_chr_flg2[act] |= 256;
			}
			if( act < app.btl_ply_max ) {
				btl_atk_snd_flg_set( app, act );
			}
		}else{
			if( act < app.btl_ply_max ) {
				btl_animation_req( app.scr_hensu[1211 + act], 5, 0.1f, 0, 0 );
			}else{
				btl_emy_animation_req( act - app.btl_ply_max, 3, 0.1f, 0 );
			}
			if( app.btl_com_dat == 2 ) {
				btl_msg_log_set2( app, skill_name_tbl[app.skillIdxSta], 40 );
			}
		}
		// Every action waits 20 frames in phase 3 before its effect.
		app.btl_act_wait = 20;
		app.btlaniTime = 0;
		app.btl_pha = 3;
	}

	/******************************
	スキルの効果（ダメージ・回復）
	*******************************/
	void btl_skill_dam_set( GameLib app, int act )
	{
		int		i;
		int		tag;
		long	dam;

		app.attack_hit_flg = true;
		// Entries of -1 in the target table are skipped.
		for( i = 0; i < app.tag_set_idx_max; i++ ) {
			tag = app.btl_tag_set_tbl[i];
			if( tag == -1 ) continue;
			dam = btl_damage_get( app, act, tag, 1, -1 );
			// Damage is scaled by skill column 7 as a percent, with 0 meaning 100: for example, 50
			// at 150 gives 75.
			dam = dam * ( skill_data_tbl[app.skillIdxSta][7] == 0 ? 100 : skill_data_tbl[app.skillIdxSta][7] ) / 100;
			// Healing skills draw the amount from heal_hp_damage_get, not the damage worked out
			// above, and skip fallen targets.
			if( skill_data_tbl[app.skillIdxSta][2] == 1 ) {
				//	回復
				if( app.btl_chr_hp[tag] > 0 ) {
					dam_draw_req( app, tag, heal_hp_damage_get( app, app.btl_chr_mnd[act], app.skillIdxSta, act, 0 ), 0, 28, i * KEY_DIR_4 );
				}
			}else if( app.btl_chr_hp[tag] > 0 ) {
				// Damage is at least 1 before damage_counter_stop can change it.
				if( dam < 1 ) dam = 1;
				dam = damage_counter_stop( app, dam, 0 );
				// Damage is passed as a negative number. The offset i * KEY_DIR_4 spaces the
				// numbers of several targets apart.
				dam_draw_req_sub( app, tag, dam * -1L, i * KEY_DIR_4, 2 );
				skl_combo_num_add( app, act );
			}
		}
		if( act < app.btl_ply_max ) {
			use_skill_count_add( app, act, app.skillIdxSta );
		}
		app.dam_ani_time = 8;
		// The next phase waits for the damage display.
		app.btl_pha = KEY_DIR_18;
	}

	/******************************
	敵の行動決定
	*******************************/
	void btl_emy_brain( GameLib app, int act )
	{
		int		i, n, r;
		int		emy = act - app.btl_ply_max;
		int		skl = -1;

		//	ねらう味方（生きているキャラからランダム）
		n = btl_living_ply_cnt( app );
		// The r-th living ally is chosen: with 3 alive and r 1, the second living ally is the
		// target.
		r = ( n > 0 ) ? srnd( app ) % n : 0;
		app.Attack_Target = 0;
		for( i = 0; i < app.btl_ply_max; i++ ) {
			if( app.btl_chr_hp[i] > 0 ) {
				if( r == 0 ) {
					app.Attack_Target = (short)i;
					break;
				}
				r--;
			}
		}
		//	必殺技テーブルから
		if( app.btl_mst_skl_tbl_no[emy] != 0 && srnd( app ) % 100 < 30 ) {
			r = srnd( app ) % 5;
			if( app.btl_emy_skill[emy][r] > 0 && app.btl_chr_sp[act] >= skill_data_tbl[app.btl_emy_skill[emy][r]][0] ) {
				skl = app.btl_emy_skill[emy][r];
			}
		}
		if( skl > 0 ) {
			app.btl_com_dat = 2;
			app.skillIdxSta = (short)skl;
			btl_skill_use_dat_set( app, -1, app.Attack_Target );
		}else{
			app.btl_com_dat = 1;
			app.skillIdxSta = 0;
			btl_attack_dat_set( app );
			app.Attack_Target = (short)nor_atk_tag_set( app, act, app.Attack_Target );
		}
		// The target is kept per enemy.
		app.btl_emy_atk_tag[emy] = (sbyte)app.Attack_Target;
	}

	/******************************
	次の対象（mode 0 味方、1 敵）
	*******************************/
	int btl_tag_next_get( GameLib app, int now, int mode, int add )
	{
		int		i;
		// Indexes count within the chosen side, so the enemy side starts at btl_ply_max.
		int		top = ( mode == 0 ) ? 0 : app.btl_ply_max;
		int		num = ( mode == 0 ) ? app.btl_ply_max : app.btl_chr_max - app.btl_ply_max;
		int		idx = now;

		// At most one lap, wrapping at both ends: with 4 enemies, stepping forward from 3 reaches
		// 0. A fallen ally can be picked for a healing skill. With no valid target, the current
		// one is returned.
		for( i = 0; i < num; i++ ) {
			idx += add;
			if( idx < 0 ) idx = num - 1;
			if( idx >= num ) idx = 0;
			if( app.btl_chr_hp[top + idx] > 0 || ( mode == 0 && app.btl_com_dat == 2 && skill_data_tbl[app.skillIdxSta][2] == 1 ) ) {
				return idx;
			}
		}
		return now;
	}

	int btl_living_ply_cnt( GameLib app )
	{
		int		i, n = 0;

		for( i = 0; i < app.btl_ply_max; i++ ) {
			if( app.btl_chr_hp[i] > 0 ) n++;
		}
		return n;
	}

	int btl_living_emy_cnt( GameLib app )
	{
		int		i, n = 0;

		for( i = app.btl_ply_max; i < app.btl_chr_max; i++ ) {
			if( app.btl_chr_hp[i] > 0 ) n++;
		}
		return n;
	}

	int btl_living_chr_cnt( GameLib app )
	{
		return btl_living_ply_cnt( app ) + btl_living_emy_cnt( app );
	}

	/******************************
	コマンド窓のリスト（btl_com_tbl のコマンド順：攻撃、使えるスキル、アイテム、防御）
	*******************************/
	void btl_com_list_set( GameLib app, int act )
	{
		int		i, j;
		int		chr = app.scr_hensu[1211 + act];
		// Row 1 + koudou_nyuuryoku_idx of btl_com_tbl lists the command kinds in order.
		short[]	com = btl_com_tbl[1 + app.koudou_nyuuryoku_idx];

		app.btl_com_csr_max = 0;
		for( j = 0; j < com.Length; j++ ) {
			// Kind 2 expands into each usable skill whose SP cost from ace_shouhi_sp_get the actor
			// can pay.
			if( com[j] == 2 ) {
				app.have_item_list_max = 0;
				use_skill_list_set( app, 0, chr, 3 );
				for( i = 0; i < app.have_item_list_max && app.btl_com_csr_max < app.btl_com_skl_list.Length - 1; i++ ) {
					if( app.btl_chr_sp[act] >= ace_shouhi_sp_get( app, act, skill_data_tbl[app.have_item_list[i]][0], app.have_item_list[i] ) ) {
						app.btl_com_kind[app.btl_com_csr_max] = 2;
						app.btl_com_skl_list[app.btl_com_csr_max++] = app.have_item_list[i];
					}
				}
			}else if( com[j] == 3 ) {
				//	戦闘で使えるアイテム（have_item_list はアイテムの一覧のまま使う）
				btl_item_list_set( app, item_effect_no_tbl.Length, 0, app.have_item_list.Length );
				// Item entries store the index into have_item_list, which phase 2 turns into
				// itemIdx.
				for( i = 0; i < app.have_item_list_max && app.btl_com_csr_max < app.btl_com_skl_list.Length - 1; i++ ) {
					app.btl_com_kind[app.btl_com_csr_max] = 3;
					app.btl_com_skl_list[app.btl_com_csr_max++] = (short)i;
				}
			}else if( app.btl_com_csr_max < app.btl_com_skl_list.Length - 1 ) {
				//	攻撃（スキル０）、防御
				app.btl_com_kind[app.btl_com_csr_max] = (sbyte)com[j];
				app.btl_com_skl_list[app.btl_com_csr_max++] = 0;
			}
		}
		//	オート
		app.btl_com_kind[app.btl_com_csr_max] = 4;
		app.btl_com_skl_list[app.btl_com_csr_max++] = 0;
	}

	/******************************
	戦利品（経験値・お金）を渡す
	*******************************/
	void btl_result_get_set( GameLib app )
	{
		int		i, chr;
		// Experience and gold include their bonuses.
		int		exp = app.btl_get_exp + app.btl_get_exp_bonus;
		int		need;

		app.btl_result_get_flg = true;

		hen_gold_add( app, app.btl_get_gold + app.btl_get_gold_bonus );

		//	落とした物（item_drop_set が getItem に積んだ物）
		app.item_chk_cnt = 1;
		for( i = 0; i < app.get_item_cnt; i++ ) {
			item_chk( app, app.getItem[i], 1 );
		}

		for( i = 0; i < app.btl_ply_max; i++ ) {
			chr = app.scr_hensu[1211 + i];
			// Only living party characters 0 to 3 gain experience.
			if( chr < 0 || chr >= 4 || app.btl_chr_hp[i] <= 0 ) continue;
			//	scr_hensu[929 + chr] は次のレベルまでに貯めた経験値
			int work = app.scr_hensu[929 + chr] + exp;
			need = btl_lvup_exp_get( app.scr_hensu[899 + chr] );
			// Levels up while enough experience is stored, up to 99. At level 2 (30 needed), 25
			// stored + 20 gained = 45 gives level 3 with 15 left, and then 40 is needed.
			while( work >= need && app.scr_hensu[899 + chr] < 99 ) {
				work -= need;
				app.scr_hensu[899 + chr]++;
				app.lvup_cnt[0][i]++;
				lvup_dat_set( app, chr, 2 );
				need = btl_lvup_exp_get( app.scr_hensu[899 + chr] );
			}
			// The leftover is capped at 32000 so that it fits in the short.
			if( work > 32000 ) work = 32000;
			app.scr_hensu[929 + chr] = (short)work;
		}
	}

	/// <summary>
	/// Experience needed for the next level: 10 per level, at least 10.
	/// </summary>
	int btl_lvup_exp_get( int lv )
	{
		return ( lv + 1 ) * 10;
	}

	/******************************
	全滅の問いの後（フェードが終わったら）
	*******************************/
	void btl_game_over_end( GameLib app )
	{
		// The answer to the wipe question picks the outcome: 1 uses item 379 and retries, 2
		// retries and marks scr_flg[198], 3 goes to the title at gamPha 122.
		if( app.q_active2 == 1 ) {
			//	復活アイテムを使って再戦
			app.item_chk_cnt = 1;
			item_chk( app, 379, 0 );
			app.efe_draw_flg = 0;
			app.gamPha = 49;
		}else if( app.q_active2 == 2 ) {
			//	ポイントで再戦（ポイントは戦闘から戻る時に払う：scr_flg[198]）
			app.scr_flg[198] = 1;
			app.efe_draw_flg = 0;
			app.gamPha = 49;
		}else if( app.q_active2 == 3 ) {
			//	あきらめてタイトルへ
			app.efe_draw_flg = 0;
			app.q_active = 0;
			app.q_active2 = 0;
			app.gamPha = 122;
		}
	}

	/******************************
	戦闘終了（フィールドへ）
	*******************************/
	void btl_end_set( GameLib app )
	{
		// The flags here return the key sprites and the field to their normal state. gamPha 47
		// then leaves the battle.
		app.battle_flg = false;
		app.battle_end_flg = true;
		app.btl_result_flg = false;
		app.btl_retry_flg = 0;
		app.btl_mayose_next_btl_flg = 0;
		shared_data.key_spr_not_draw = 0;
		app.gamPha = 47;
	}
}
