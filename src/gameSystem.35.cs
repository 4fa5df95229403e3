/*
 * Runs one frame of field control for the party member selected by scr_hensu[4085], reading and
 * writing nearly all of its state on the shared GameLib and on fields of this class. It first
 * turns soft-key presses into joy bits and drains pending quest-clear and learned-item notices,
 * handing each to the script side through scr_hensu[254] and scr_hensu[251]. Several phases then
 * each end the frame early while they run: the airship lift, follower alignment and the
 * front-change hop. When the member is idle and alive, it resolves events at its position, handles
 * the first matching button command, then works out a direction, moves the member and checks the
 * terrain it reaches. Floor damage is checked last, using dmg_yuka_chk as set earlier in the same
 * frame.
 */
using UnityEngine;

public partial class gameSystem {
	/// <summary>
	/// Returns ret. It is 0 on every path except a successful party change, which sets it to 10
	/// before control reaches the final return.
	/// </summary>
	private int gctrl_player_main (gameSystem.GameLib app)
	{
		// Only when no move key is held and the menu flag is clear, the first soft key found down
		// is injected as both a held and a triggered bit, so later branches treat it like a real
		// press this frame. The keys are checked in the order 2, KEY_DIR_6, 109.
		if (((app.joy & DEF_KEY_MOVE) == 0 && app.menu_open_flg == 0))
		{
			if (IsButtonDownSoftKey(2, true))
			{
				app.joy |= _KEY_DIR_SOFT1;
				app.joyTrg |= _KEY_DIR_SOFT1;
			}
			else if (IsButtonDownSoftKey(KEY_DIR_6, true))
			{
				app.joy |= _KEY_DIR_22;
				app.joyTrg |= _KEY_DIR_22;
			}
			else if (IsButtonDownSoftKey(109, true))
			{
				app.joy |= _KEY_DIR_25;
				app.joyTrg |= _KEY_DIR_25;
			}
		}

		int i;
		int chr, actChr, dispMuki, muki, mov, key, tx, ty, chk, ret, slideFlg, townFlg;
		sbyte spcFlg, slwFlg, eveFlg, floFlg;

		////////////////////////////////////////////////
		// バトル中じゃない
		///////////////////////////////////////////////
		if (Scr_lock_chk (app) == false && app.scr_msg_wait == 0) {
			//クエストクリアチェック	2012/04/12
			for(i = 0; i < 10; i++)									// 調査系
			{
				// Quests 0 to 9 latch on scr_hensu[221..230], so each clear is queued only once.
				// The quest id is pushed onto column 1 of que_keep_data, a stack whose depth is
				// que_keep_max.
				if (SubQuestClearCheck(app, i) && app.scr_hensu[221+i] == 0)
				{
					app.que_keep_max++;
					app.scr_hensu[221+i] = 1;
					app.que_keep_data[app.que_keep_max-1,1] = i;
				}
			}
			// Same latching for quests 10 to 12, using flags scr_hensu[231..233]. For example, i =
			// 2 stores quest id 12.
			for(i = 0; i < 3; i++)									// イタコ・ギルド系
			{
				if (SubQuestClearCheck(app, 10+i) && app.scr_hensu[231+i] == 0)
				{
					app.que_keep_max++;
					app.scr_hensu[231+i] = 1;
					app.que_keep_data[app.que_keep_max-1,1] = 10+i;
				}
			}

			// Pops one notice per frame and returns, so nothing else runs that frame. The last
			// quest pushed is announced first. For example, with quests 3 and 11 cleared together,
			// 11 comes this frame and 3 the next. Names come from quest_name_tbl offset by 100.
			if (app.que_keep_max != 0) {							/// クエストクリアのお知らせ
				int num = app.que_keep_data[app.que_keep_max - 1, 1];
				app.eve_chr_num = 0;
				app.code_put_work_str[0] = quest_name_tbl[100+num];
				app.scr_hensu[254] = KEY_DIR_24;
				app.scr_hensu[251] = 1;
				app.scr_hensu[1256] = 1;/// 台詞制御用フラグ
				app.que_keep_max--;
				return 0;
			}
			// Learned notices drain the same way, one per frame, but only after the quest stack is
			// empty. Column 0 picks the table (0 means item_nam_tbl, anything else
			// skill_name_tbl), and column 1 indexes it.
			if(app.eat_keep_max != 0){					/// 魔法覚えた・アイテム使い方わかった	2012/03/01
				app.scr_hensu[1256] = 0;							/// 台詞制御用フラグ
				if(app.eat_keep_data[app.eat_keep_max-1, 0] == 0)
				{
					app.code_put_work_str[0] = item_nam_tbl[app.eat_keep_data[app.eat_keep_max-1, 1]];
				}
				else
				{
					app.code_put_work_str[0] = skill_name_tbl[app.eat_keep_data[app.eat_keep_max-1, 1]];
				}
				app.eve_chr_num = 0;
				app.scr_hensu[254] = KEY_DIR_24;
				app.scr_hensu[251] = 1;
				app.eat_keep_max--;
				return 0;
			}
			// A daily reset only raises game_q_save_flg. The save itself happens in the walking
			// code once the player stops and game_q_save_wait has run down.
			if (day_quest_chk(app) == true) {					/// デイリークエスト
				day_quest_reset(app);
				game_q_save_flg = 1;
			}
		}

		// Clamps the wait to 0..8, then counts it down once per frame. For example, a stored 12
		// becomes 8 and then 7 within this frame.
		if (app.ply_next_pos_set_wait > 8) app.ply_next_pos_set_wait = 8;
		if (app.ply_next_pos_set_wait > 0) app.ply_next_pos_set_wait -= 1;
		if (app.ply_next_pos_set_wait < 0) app.ply_next_pos_set_wait = 0;

		floFlg = eveFlg = slwFlg = spcFlg = 0;

		// chr holds the character hit this frame. It is -1 for none and -2 after a forced action
		// while fallen, and that -2 keeps the idle branch below from running.
		chr = actChr = -1;
		ret = 0;
		slideFlg = 0;
		// Advances every frame. The command section compares it with game_synch_timer_old and adds
		// one extra tick when more than one frame has passed since that section last ran.
		game_synch_timer += 1;

		app.map_top_obj_wind = 0;
		app.dmg_yuka_chk = 0;
		if( old_select_out_flg > 0 ) old_select_out_flg = 0;

		// mag_trg_flg remembers a select trigger. On the first frame select is fully released,
		// mag_trg_cnt counts one release, capped at 2.
		if(((app.joyTrg | app.joy) & _KEY_DIR_SELECT) == 0) {
			if(mag_trg_flg != 0) {
				mag_trg_flg = 0;
				mag_trg_cnt += 1;
				if(mag_trg_cnt > 1) mag_trg_cnt = 2;
			}
		}else if((app.joyTrg & _KEY_DIR_SELECT) != 0) {
			mag_trg_flg = 1;
		}

		// chg_key_flgw is a countdown that the swap and action branches set to 5 or 7, and
		// chg_key_flg survives while it is positive. Once it is 0, chg_key_flg is cleared, but
		// only when chg_not_cnt and last_sepa_cnt are also 0. A negative value clears both at
		// once.
		if(app.chg_key_flgw == 0) {									//加速対策
			if(app.chg_not_cnt == 0 && app.last_sepa_cnt == 0) app.chg_key_flg = 0;	//加速対策
		}
		else {
			if(app.chg_key_flgw > 0) app.chg_key_flgw -= 1;
			else { app.chg_key_flgw = 0; app.chg_key_flg = 0;}//加速対策
		}

		// Decays by one per frame, floored at 0. While positive, it selects the short push-back
		// pattern in the terrain check further down.
		if(app.now_mov_flg > 0) app.now_mov_flg -= 1;
		else app.now_mov_flg = 0;

		if(app.first_suberi_flg > 0) app.first_suberi_flg -= 1;

		app.chr_ind_spd = 0;
		app.move_masu_flg = 0;
		// Set to 2 only when both bits 2 and 128 of scr_hensu[4084] are set. That is the same pair
		// that later makes the sub member copy the player's move.
		if(((app.scr_hensu[4084] & 2) != 0) && ((app.scr_hensu[4084] & 128) != 0)) app.move_masu_flg = 2;

		/// スペシャル行動キー解除制御	2010-09-28
		if((app.joy & _KEY_DIR_SELECT) == 0) app.select_cnt = 0;

		// Forced on every frame, before any of the early returns below.
		app.map_rewrite_flg = 1;

		if(app.last_sepa_cnt > 0) app.last_sepa_cnt -= 1;
		if(app.ply_next_pos_wait> 0) app.ply_next_pos_wait -= 1;///	// プレイヤー入れ替えの待ち	2013/06/04

		// Reloaded each frame, so every gchr_* index below refers to the member chosen in
		// scr_hensu[4085].
		app.plyIdx = (sbyte)app.scr_hensu[4085];		/// 味方選択フラグ	2013/08/23
		// chk starts as one step, 60 / cel_move_cnt; for example, cel_move_cnt 4 gives 15. It is
		// passed to gctrl_gchr_move unless the slide code replaces it with the result of
		// mov_srp_chk.
		chk = 60/ cel_move_cnt;

		townFlg = app.town_in_flg;
		// chk_ply_spc modes 0 and 4 for the current member also count as town. townFlg matters
		// only in the non-idle branch near the end.
		if(chk_ply_spc(app, app.plyIdx, 0) != 0 || chk_ply_spc(app, app.plyIdx, 4) != 0) townFlg = 1;

		// While move_play_chk holds, the whole frame is skipped, floor damage included.
		if(move_play_chk(app, app.plyIdx))
			return ret;

		if(app.move_aft_eve != -1 && app.move_chr_cnt == 1)
		{
			// A pending after-move event with a single moving character holds input while
			// scr_msg_wait is 3 or 9.
			if(app.scr_msg_wait == 3 || app.scr_msg_wait == 9)
			{
				return ret;
			}
		}

		if(app.scr_flg[59] != 0) app.scr_flg[59] = 0;

		//2012/04/14
		if(app.ply_atr_now_eve_set_flg)
		{
			int wp;
			// Re-finds the event character the player stands on. If the hit is the warp character,
			// the warp hit index is recorded and a second search with the extra argument 1
			// replaces wp.
			wp = gctrl_chr_idx_search(app, app.plyIdx, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], 4);
			if(wp == app.worp_chr_idx)
			{
				app.now_hit_worp_idx = (short)app.worp_hit_idx;
				wp = gctrl_chr_idx_search_sub(app, app.plyIdx, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], 4, 1);
			}

			if(wp >= 0)
			{
				// Recording this hit makes the repeat filter in the arrival code ignore the
				// character until the player steps off it.
				app.now_hit_chr_num = (short)wp;
				app.makParCnt = 0;
			}

			// One-shot: cleared so the search runs only on the frame the flag was raised.
			app.ply_atr_now_eve_set_flg = false;
		}
		// Airship phase: while addy or either target coordinate is non-zero, the player is first
		// slid toward the targets and then moved vertically. The method returns every frame of
		// this phase without reading input.
		if(app.air_ship_addy != 0 || app.air_ship_obj_x != 0 || app.air_ship_obj_y != 0)
		{
			app.sftKeyChg = 0;
			app.sftKeyChg2 = 0;
			if(app.air_ship_obj_x != 0)
			{
				// Moves one step per frame toward the x target. Within one step it snaps to the
				// target and clears air_ship_obj_x. For example, with a step of 15 and a target 20
				// away, one frame moves 15 and the next snaps the last 5.
				int jiku = app.air_ship_obj_x - app.gchr_x[app.plyIdx];
				int x, spd;
				spd = 60 / cel_move_cnt;
				// Facing while sliding: toward smaller x gives 2 and larger x gives 0. For y,
				// smaller gives 1 and larger gives 3.
				if(jiku < 0) {jiku *= -1; spd *= -1; app.gchr_muki[app.plyIdx] = 2; }
				else if(jiku > 0) app.gchr_muki[app.plyIdx] = 0;
				if(jiku <= 60/ cel_move_cnt)
				{
					x = app.air_ship_obj_x; app.air_ship_obj_x = 0;
				}else {
					x = app.gchr_x[app.plyIdx] + spd;
				}
				// Both the current and object positions are set, so no separate move toward
				// gchr_object_x follows.
				app.gchr_x[app.plyIdx] = app.gchr_object_x[app.plyIdx] = (short)x;
				// ply_fmov_x holds the position in 16.16 fixed point, so it must be rewritten as x
				// * 65536 whenever x is set directly.
				app.ply_fmov_x[app.plyIdx] = x* 65536;
			}
			if(app.air_ship_obj_y != 0)
			{
				// Same stepping and snapping as for x, applied to the y target.
				int jiku = app.air_ship_obj_y - app.gchr_y[app.plyIdx];
				int y, spd;
				spd = 60 / cel_move_cnt;
				if(jiku < 0) { jiku *= -1; spd *= -1; app.gchr_muki[app.plyIdx] = 1; }
				else if(jiku > 0) app.gchr_muki[app.plyIdx] = 3;
				if(jiku <= 60/ cel_move_cnt) { y = app.air_ship_obj_y; app.air_ship_obj_y = 0; }
				else {
					y = app.gchr_y[app.plyIdx] + spd;
				}
				app.gchr_y[app.plyIdx] = app.gchr_object_y[app.plyIdx] = (short)y;
				app.ply_fmov_y[app.plyIdx] = y* 65536;
			}
			// Vertical motion starts only after both targets are reached. air_ship_ofy changes by
			// addy each frame and is clamped to 0..96.
			if(app.air_ship_obj_x == 0 && app.air_ship_obj_y == 0)
			{

				i = app.air_ship_ofy;			/// 情報保存
				app.air_ship_ofy += app.air_ship_addy;
				if(app.air_ship_ofy <= 0)
				{
					app.air_ship_ofy = 0; 		/// 下に到着した
					// Reaching offset 0, a 0 from airship_oriru_chk reverses the motion with
					// KEY_DIR_SC_UP. Otherwise the landing sends a script request: KEY_DIR_26 when
					// scr_flg[KEY_DIR_23] is 5, else KEY_DIR_15, followed by encounter_init.
					if(airship_oriru_chk(app, 0) == 0)
					{
						app.air_ship_addy = KEY_DIR_SC_UP;		/// 元に戻す	2012/08/29
					}
					else
					{
						app.air_ship_addy = 0;
						/// 滑走路に降りた
						if(app.scr_flg[KEY_DIR_23] == 5)
						{
							app.scr_hensu[254] = KEY_DIR_26;
							app.scr_hensu[251] = 1;
						}
						else
						{
							app.scr_hensu[254] = KEY_DIR_15;
							app.scr_hensu[251] = 1;
							// The landing spot goes to scr_hensu[405]/[406] and to gchr slot 2.
							// world_ride_pos_set then stores each coordinate for ride 1.
							app.scr_hensu[405] = app.gchr_x[2] = app.gchr_x[app.plyIdx];/// 飛空挺を呼んだ位置にキーパ位置をリセット
							app.scr_hensu[406] = app.gchr_y[2] = app.gchr_y[app.plyIdx];
							world_ride_pos_set(app, 1, 0, app.scr_hensu[405]);/// 竜の位置を再度セット
							world_ride_pos_set(app, 1, 1, app.scr_hensu[406]);
							map_bgm_req_set(app);
						}
						encounter_init(app);
					}
				}
				else if(app.air_ship_ofy >= 96)
				{
					// At the top, addy becomes 0. With both targets already cleared, the phase
					// condition fails next frame and normal control resumes.
					app.air_ship_ofy = 96;
					app.air_ship_addy = 0;
				}
			}
			return ret;
		}


		// Fairy handling runs only when sys_save[KEY_DIR_16] is 0. That flag also selects cell
		// walking below, where positions are checked against multiples of 60.
		if(app.sys_save[KEY_DIR_16] == 0)
		{
			// State 2 freezes the whole frame.
			if((app.fairy_end_flg == 2)){/// 妖精イベント
				return ret;
			}
			// While mov_yuka_wait is set, the method returns after this block. fairy_end_flg 1
			// snaps and finishes the followers, another non-zero state waits for them to line up,
			// and scr_flg[74] at 0 cancels the sequence.
			if(app.mov_yuka_wait != 0)
			{
				if(app.fairy_end_flg != 0)
				{
					if(app.scr_flg[74] == 0)
					{/// 妖精イベントの強制終了	2012/06/13
						app.fairy_end_flg = 0;
					}
					else
					if(app.fairy_end_flg == 1)
					{
						int jiku, homa;
						// fairy_move_chk runs three times with the same arguments before the
						// logged positions are corrected.
						fairy_move_chk(app, app.gchr_spd[app.plyIdx], 0);
						fairy_move_chk(app, app.gchr_spd[app.plyIdx], 0);
						fairy_move_chk(app, app.gchr_spd[app.plyIdx], 0);

						/// ずれた部分を補正する	2012/03/14
						int fx, fy;
						fx = app.gchr_x[app.plyIdx];
						fy = app.gchr_y[app.plyIdx];
						for(i = 0; i < 3; i++)
						{
							if(app.fairy_log_x[i] != -1)
							{
								// Each logged position is shifted by its remainder modulo 60 from
								// the previous link, chaining back from the player, so links end a
								// whole number of cells apart. For example, player x 180 and log x
								// 95 gives 85 % 60 = 25, moving the log to 120, one cell away.
								// Entries of -1 are skipped and do not advance the chain.
								jiku = (fx - app.fairy_log_x[i])% 60;
								homa = (fy - app.fairy_log_y[i])% 60;
								if(jiku != 0 || homa != 0)
								{
									app.fairy_log_x[i] = app.fairy_log_x[i] + jiku;
									app.fairy_log_y[i] = app.fairy_log_y[i] + homa;
								}
								fx = app.fairy_log_x[i];
								fy = app.fairy_log_y[i];
							}
						}
						// The corrected logs become the targets. Targets still at -1 are replaced
						// by the follower's current position in the loop below.
						app.fairy_obj_x[0] = (short)app.fairy_log_x[0];
						app.fairy_obj_y[0] = (short)app.fairy_log_y[0];
						app.fairy_obj_x[1] = (short)app.fairy_log_x[1];
						app.fairy_obj_y[1] = (short)app.fairy_log_y[1];
						app.fairy_obj_x[2] = (short)app.fairy_log_x[2];
						app.fairy_obj_y[2] = (short)app.fairy_log_y[2];

						for(i = 0; i < 3; i++)
						{
							if(app.fairy_obj_x[i] == -1)
							{
								app.fairy_obj_x[i] = app.fairy_x[i];
								app.fairy_obj_y[i] = app.fairy_y[i];
							}
							// fairy_vec_log is read one slot ahead, at i + 1. A negative entry
							// leaves that follower's facing unchanged.
							if(app.fairy_vec_log[i+1] >= 0)
							{
								app.fairy_muki[i] = app.fairy_vec_log[i+1];			//確実に動いた向きで終わらせる
								app.fairy_disp_muki[i] = app.fairy_muki[i];
							}
						}
						// Any non-zero state other than 1 and 2 is handled by the alignment branch
						// on later frames.
						app.fairy_end_flg = 3;

					}
					else
					{
						// stop counts settled followers and must reach 3 twice: first each on its
						// own target, then each on the player's position. A follower with
						// fairy_narabi -1 counts as settled, and a negative fairy_narabi[0] skips
						// both counts.
						int stop = 0;

						/// 所定の位置に移動	2011/03/30
						if(app.fairy_narabi[0] >= 0)
						{
							for(i = 0; i < 3; i++)
							{
								if((app.fairy_x[i] == app.fairy_obj_x[i] && app.fairy_y[i] == app.fairy_obj_y[i]) || app.fairy_narabi[i] == -1) stop++;
							}
						}
						else
						{
							stop = 3;		//並び制御が無いときはスルー
						}

						if(stop >= 3)
						{

							stop = 0;
							if(app.fairy_narabi[0] >= 0)
							{
								for(i = 0; i < 3; i++)
								{
									if((app.fairy_x[i] == app.gchr_x[app.plyIdx] && app.fairy_y[i] == app.gchr_y[app.plyIdx]) || app.fairy_narabi[i] == -1) stop++;
								}
							}
							else
							{
								stop = 3;		//並び制御が無いときはスルー
							}
							if(stop >= 3)
							{						//動きの終了判定
								// Ends the sequence and clears mov_yuka_wait, so normal control
								// resumes next frame.
								app.scr_flg[74] = 0;
								app.fairy_end_flg = 0;
								app.mov_yuka_wait = 0;
							}
							else
							{
								// Targets pass one slot back from the rear (2 takes 1's, then 1
								// takes 0's), so no value is overwritten before it is copied. A
								// follower whose target already equals the player's position keeps
								// it, so the line collapses onto the player over several frames.
								for(i = 2; i >= 1; i--)			//終わっていないなら並び移動
								{
									if((app.fairy_obj_x[i] != app.gchr_x[app.plyIdx] || app.fairy_obj_y[i] != app.gchr_y[app.plyIdx]))
									{
										app.fairy_obj_x[i] = app.fairy_obj_x[i-1];
										app.fairy_obj_y[i] = app.fairy_obj_y[i-1];
										app.fairy_muki[i] = app.fairy_muki[i-1];
										app.fairy_disp_muki[i] = app.fairy_muki[i];
									}
								}
							}
						}
					}
				}
				return ret;
			}
		}

		if(app.top_chg_flg != 0)
		{//入れ替えとジャンプ移動	2012/02/21
			// Counts frames of the front-change hop after it is set to 1. Every frame returns here
			// until the height is back to 0.
			app.top_chg_flg = (sbyte)(app.top_chg_flg + 1);
			// On frames up to 3, and from KEY_DIR_SC_UP on, gchr_object_z acts as vertical speed.
			// It loses pyon_spd_tbl[5][1] per frame, is added to gchr_z, and the height is clamped
			// at 0. On other frames the height is held.
			if(app.top_chg_flg <= 3 || app.top_chg_flg >= KEY_DIR_SC_UP) {
				app.gchr_object_z[app.plyIdx] -= pyon_spd_tbl[5][1];
				app.gchr_z[app.plyIdx] += app.gchr_object_z[app.plyIdx];
				if(app.gchr_z[app.plyIdx] <= 0)
				{
					app.gchr_z[app.plyIdx] = 0;
				}
			}
			// Frames 4 to 11 turn the facing back one step per frame, wrapping -1 to 3. That is
			// eight steps, or two full turns.
			if(app.top_chg_flg >= 4 && app.top_chg_flg <= 11) {
				app.gchr_muki[app.plyIdx] = (sbyte)(app.gchr_muki[app.plyIdx] - 1);
				if(app.gchr_muki[app.plyIdx] < 0) app.gchr_muki[app.plyIdx] = 3;								//アニメーションは逆にしてみた
			}
			if(app.top_chg_flg == 7) {
				// On frame 7 the leader in scr_hensu[1219] becomes the next entry of the order
				// list scr_hensu[430 + idx], wrapping to 0 at player_num_get. For example, with 3
				// members and the leader at position 2, position 0 takes over. The pattern
				// image_ptn[1] is then refreshed.
				int idx = btl_narabi_idx_get(app, app.scr_hensu[1219]);
				idx++;
				if(idx >= player_num_get(app)) idx = 0;
				app.scr_hensu[1219] = app.scr_hensu[430+idx];
				if(app.sys_save[KEY_DIR_16] == 0)  fairy_narabi_reset(app);
				app.image_ptn[1] = get_ply_ptn(app, app.scr_hensu[1219]);
			}
			// The hop ends only when the height is exactly 0, which the clamp above guarantees
			// once the speed turns negative.
			if(app.gchr_z[app.plyIdx] == 0) { app.top_chg_flg = 0; app.gchr_object_z[app.plyIdx] = 0;}	//2012/02/21
			return ret;
		}

		// Default soft-key settings apply when the member has neither bit of 3072 set and neither
		// auto-heal nor the riremito prompt is active. scr_flg[219] turns sftKeyChg back to 0.
		if(((app.gchr_flg[app.plyIdx] & 3072) == 0) && app.heal_auto_pha == 0 && app.riremito_pha == 0)
		{
			app.sftKeyChg = 2;
			app.sftKeyChg2 = 0;
			app.sftKeyChg2 = 5;
			if(app.scr_flg[219] != 0) app.sftKeyChg = 0;
		}

		if(app.sys_save[KEY_DIR_16] == 0)
		{
			// With the auto-walk option on and sys_save[KEY_DIR_14] above 1, holding select stops
			// auto walking.
			if(Scr_lock_chk (app) == false &&  app.scr_msg_wait == 0 && app.sys_save[KEY_DIR_ANA_ALL2] != 0 && app.sys_save[KEY_DIR_14] > 1 && ((app.joy & _KEY_DIR_SELECT) != 0))
			{
				app.jidou_muki = -1;
			}
		}
		else if(((app.joy | app.joyTrg) & -202L) != 0 && GSYS.route_ctrl_init(3) != 0)
		{
			// In the other mode, a key press that matches the mask, while route_ctrl_init(3)
			// reports non-zero, ends the route. The trigger is kept in next_key_trg and replayed
			// as joy and joyTrg at the start of idle handling.
			app.next_key_trg = app.joyTrg;
			ply_next_pos_init(app);
		}
		if(app.menu_open_flg != 0) {					/// ハード的なキーの調査	2011/10/24
			hard_key_ctrl(app);
		}

		// Everything up to the matching else runs only when gctrl_gchr_think returns 0 for the
		// member and its HP is positive.
		if (gctrl_gchr_think(app, app.plyIdx, 1) == 0 && app.gchr_hp [app.plyIdx] > 0)
		{
			if(app.next_key_trg != -1)
			{
				app.joy = app.joyTrg = app.next_key_trg;
			}
			app.next_key_trg = -1;

			/// 戦闘できる場所(現在地)記憶	2013/09/24
			if(app.scr_hensu[460] <= 0)
			{
				app.scr_hensu[412] = app.gchr_x[app.plyIdx];
				app.scr_hensu[413] = app.gchr_y[app.plyIdx];
			}

			if(app.ply_efe_cnt < 0)
			{
				// Bits 64 and 128 are cleared only when no effect is running. The slide code sets
				// the same pair to mark a slide.
				app.gchr_flg[app.plyIdx] &= ~(128|64);			/// アクション中フラグ
			}
			// Stores the member as 1 + plyIdx; for example, member 0 stores 1.
			app.scr_flg[10] = (sbyte)(1+app.plyIdx);
			app.ply_fal_flg = 0;

			/// 台詞で始まるとき		2013/08/26
			if(app.iniMesFlg != 0)
			{
				// A start-up message is sent once. iniMesFlg 1 requests code 4, and any other
				// non-zero value requests KEY_DIR_8 after eve_msg_go_chk. The flag is then cleared
				// and the frame ends.
				if(app.iniMesFlg == 1)
				{
					app.scr_hensu[254] = 4;
				}
				else
				{
					app.scr_hensu[254] = KEY_DIR_8;
					eve_msg_go_chk(app);
				}
				app.scr_hensu[251] = 1;
				app.iniMesFlg= 0;
				return ret;
			}

			// floFlg is set when floors exist, status 2 holds and mov_flo_dis_chk returns
			// positive. It later blocks the forced action 9 in the swap branch.
			if(app.flo_idx_max > 0 && ply_status_chk(app, 2) && mov_flo_dis_chk(app, app.plyIdx, 0, 0) > 0)
			{
				floFlg = 1;
				app.sftKeyChg2 = 0;
			}

			// When map_fal_chk reports a fall and the fall flag is already set, the state becomes
			// 2 and SYS_KEY_BUTTON_ON is added to scr_hensu[4084], unless bit 2 is set. Otherwise
			// mov_flo_dis_chk runs.
			if(map_fal_chk(app, app.plyIdx) != 0)
			{
				if(app.ply_fal_flg != 0)
				{
					app.ply_fal_flg = 2;
					if((app.scr_hensu[4084] & 2) == 0)
					{
						app.scr_hensu[4084] |= SYS_KEY_BUTTON_ON;
					}
				}
				else
				{
					mov_flo_dis_chk(app, app.plyIdx, 0, 0);
				}
 			}
			else if(app.ply_fal_flg != 0 || ((app.ply_slw_cnt[app.plyIdx] <= 0) && app.scr_flg[KEY_DIR_3] != 0))
			{
				// Snaps back to the last step boundary. tx is taken from gchr_x but subtracted
				// from gchr_object_x, and both get the result. For example, with both at 47 and a
				// step of 15, tx is 2 and both become 45.
				tx = app.gchr_x[app.plyIdx]%(60/ cel_move_cnt);
				ty = app.gchr_y[app.plyIdx]%(60/ cel_move_cnt);

				if(tx != 0) app.gchr_x[app.plyIdx] = app.gchr_object_x[app.plyIdx] = (short)(app.gchr_object_x[app.plyIdx] - (short)tx);
				if(ty != 0) app.gchr_y[app.plyIdx] = app.gchr_object_y[app.plyIdx] = (short)(app.gchr_object_y[app.plyIdx] - (short)ty);
			}

			if(((app.ply_slw_cnt[app.plyIdx] <= 0) && (app.scr_flg[KEY_DIR_3] != 0)))
			{
				app.scr_flg[2] = 0;
			}

			// Keeps the value before the decrement below.
			app.worpWalkOld = app.worpWalk;//	2014/05/23

			// Arrival handling runs once per finished move: it needs bit 4 of player_walk_end_flg
			// and no pushed character, and that flag is cleared below.
			if(app.pshChr == -1 && (app.player_walk_end_flg & 4) != 0)
			{
				if(app.worpWalk != 0)
				{
					// worpWalk counts the warp-walk steps left. When touch_mov_cel_chk is non-zero
					// it is capped at 2 before the decrement, so 5 becomes 1.
					if(touch_mov_cel_chk(app, app.plyIdx, 0) != 0 && app.worpWalk > 2)
						app.worpWalk = 2;
					app.worpWalk = (sbyte)(app.worpWalk - 1);
				}

				app.player_walk_end_flg = 0;

				if(app.gchr_hp [app.plyIdx] <= 0)
				{
					return ret;
				}

				app.worp_on_flg = 0;

				if(app.ms_lock_cnt > 0){
					chr = -1;
				}
				else
				{
					// Looks along gchr_move_muki with mode 0. A positive hit is then filtered:
					// type 11 counts only while scr_flg[KEY_DIR_23] is 2 or 5, every other type
					// counts only while it is neither, and move type KEY_DIR_3 never counts.
					chr = talk_chk(app,app.plyIdx,app.gchr_x[app.plyIdx],app.gchr_y[app.plyIdx],app.gchr_move_muki[app.plyIdx],0);
					if(chr > 0)
					{
						if(app.scr_flg[KEY_DIR_23] != 2 && app.scr_flg[KEY_DIR_23] != 5 && app.gchr_char_type[chr] == 11)		// それ以外は制限
						{
							chr = -1;
						}
						else if((app.scr_flg[KEY_DIR_23] == 2 || app.scr_flg[KEY_DIR_23] == 5) && app.gchr_char_type[chr] != 11)	// 飛空挺なら
						{
							chr = -1;
						}
						else if(app.gchr_move_type[chr] == KEY_DIR_3)
						{
							chr = -1;
						}
					}
				}

				//同じイベントチップに当たり続けるのは回避
				int hitChr = chr;
				// Repeat filter: a hit on the warp character with the recorded warp index, or on
				// now_hit_chr_num, becomes -1. When the hit no longer matches, the matching record
				// is reset to -1, so the event can fire again after the player steps off.
				if(chr == app.worp_chr_idx)
				{
					if(app.now_hit_worp_idx == app.worp_hit_idx) chr = -1;
				}
				else if(hitChr < 0 || hitChr != app.now_hit_chr_num) app.now_hit_worp_idx = -1;
				if(chr == app.now_hit_chr_num) chr = -1;
				else if(hitChr < 0 || hitChr != app.worp_chr_idx || app.now_hit_worp_idx != app.worp_hit_idx) app.now_hit_chr_num = -1;

				if(chr < 0)
				{
					// A miss stores the negative chr in bk_talk_id, so the next hit on any
					// character can pass.
					app.bk_talk_id = chr;
					app.makParCnt = 0;
				}
				else
				{
					// Set for every surviving hit, even one dropped next. The destination check in
					// the movement code runs only while scr_move_flg is 0.
					app.scr_move_flg = 4;
					// Drops a hit equal to bk_talk_id, or one that swt_on_off_chr_chk reports
					// non-zero for against it.
					if(chr == app.bk_talk_id || swt_on_off_chr_chk(app, chr, app.bk_talk_id)!= 0) chr = -1;
				}
				if(chr != -1 && chr != app.bk_talk_id)
				{
					app.bk_talk_id = chr;
					// Move type 5, except image 8, starts no event. A positive speed sets
					// flo_ply_sub_flg to 2, and both ids are reset.
					if(app.gchr_move_type[chr] == 5 && app.gchr_image_num[chr] != 8)	// 指定方向なら
					{
						if(app.gchr_spd[chr] > 0) app.flo_ply_sub_flg = 2;
						chr = app.bk_talk_id = -1;
					}
					else if(map_floor_chk(app, app.plyIdx, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], app.gchr_muki[app.plyIdx], 2) != 0) chr = app.bk_talk_id = -1;	// 特殊エリアで動けなくなるもの
					else
					{
						// The member that triggered the event is stored in scr_hensu[262] for the
						// event handling.
						app.scr_hensu[262] = (short)app.plyIdx;
						// Move type KEY_DIR_2 sends request 58 with the character in
						// scr_hensu[261]. Any other type starts only if Scr_event_go_chk accepts,
						// and then a walk-in is requested unless it is the warp character.
						if(app.gchr_move_type[chr] == KEY_DIR_2)
						{
							app.scr_hensu[261] = (short)chr;
							app.scr_hensu[254] = 58;
							app.scr_hensu[251] = 1;
						}
						else
						if(Scr_event_go_chk (app,(short)chr)==true)
						{
							app.msg_next_lock = 1;
							app.ply_plt_cnt = 0;
							app.map_name_pha = 0;
							app.jidou_muki = -1;
							if(chr != app.worp_chr_idx)
							{
								scr_eve_move_suikomi_req(app, chr, app.plyIdx);
							}

							// In cell mode the warp clears bk_talk_id, so it can fire again
							// without the miss frame.
							if(app.sys_save[KEY_DIR_16] == 0 && chr == app.worp_chr_idx){
								app.bk_talk_id = -1;
							}
						}
						else { chr = app.bk_talk_id = -1;}
					}
				}else
				if(app.ply_fal_flg == 2)
				{
					// When fallen, bit 4 without bit 1, or bit 8, starts forced action 9. chr
					// becomes -2, so the idle branch below is skipped.
					if(((app.scr_hensu[4084] & 5) == 4) || ((app.scr_hensu[4084] & 8) != 0))
					{
						ply_act_init(app, app.plyIdx, 9);
						chr = -2;
					}
				}
				else
				{	//2012/03/12
					/// 歩行での当たり判定
					int spcchr;
					spcchr = talk_chk(app,app.plyIdx,app.gchr_x[app.plyIdx],app.gchr_y[app.plyIdx],app.gchr_muki[app.plyIdx],3);

					// Clears flag bit 32768 on each plain step.
					app.gchr_flg[app.plyIdx] &= ~32768;

					if(app.ply_act_flg == -1)
					{
						// With no action running, arrival checks for an encounter. In cell mode,
						// an exact arrival on a multiple of 60 also requests the floor check.
						encounter_chk(app);

						if(app.sys_save[KEY_DIR_16] == 0 && (app.gchr_x[app.plyIdx]%60) == 0 && (app.gchr_y[app.plyIdx]%60) == 0)
						{//床ダメージ対応
							app.dmg_yuka_chk = 1;
						}
					}
				}
				// Every fifth arrival resets the counter and calls spc_key_set with mode 2.
				app.not_srip_cnt += 1;
				if(app.not_srip_cnt > 4)
				{
					app.not_srip_cnt = 0;
					spc_key_set(app, 0, 0, 2);
				}
				tx = app.gchr_x[app.plyIdx] + app.gchr_atr_size_x[app.plyIdx]/ 2;
				ty = app.gchr_y[app.plyIdx] + app.gchr_atr_size_y[app.plyIdx]/ 2;

				// Runs on every arrival, after the checks above.
				boots_ctrl(app);

			}
			// Bit KEY_DIR_SHARP of scr_hensu[4084], or a sub jump, skips all commands and movement
			// this frame. ply_buf_chk is cleared unless bit KEY_DIR_18 is set.
			if((app.scr_hensu[4084] & KEY_DIR_SHARP) != 0 || app.ply_sub_jmp_flg != 0)
			{
				if((app.scr_hensu[4084] & KEY_DIR_18) == 0)
				{
					app.ply_buf_chk = 0;
				}
			}
			else
			if(eveFlg != 0)
			{
				// The event position is recorded before action 11 starts.
				app.chr_eve_pos_x = app.gchr_x[app.plyIdx];
				app.chr_eve_pos_y = app.gchr_y[app.plyIdx];
				ply_act_init(app, app.plyIdx, 11);
			}
			else
			if(chr == -1 &&  app.map_effect_mode == 0)
			{
				// Releases the previous partner's facing lock before looking for a new partner.
				if(app.gchr_talk_id != -1)
				{
					app.gchr_talk_flg[app.gchr_talk_id] = -1;
					app.gchr_talk_id = -1;//	2013/06/12
				}

				// A set gchr_rinsetu_idx takes priority over the talk_chk lookup along
				// gchr_move_muki. When not sliding, a second lookup along the shown facing
				// gchr_muki is tried.
				if( gchr_rinsetu_idx == -1 )
				{// 2013/09/28
					chr = talk_chk(app,app.plyIdx,app.gchr_x[app.plyIdx],app.gchr_y[app.plyIdx],app.gchr_move_muki[app.plyIdx],1);
				}
				else
				{
					chr = gchr_rinsetu_idx;
				}
				if(app.ply_srp_cnt == 0 && chr == -1)	//	2013/09/28
				{
					chr = talk_chk(app,app.plyIdx,app.gchr_x[app.plyIdx],app.gchr_y[app.plyIdx],app.gchr_muki[app.plyIdx],1);
				}
				// ship_btn_ctrl gets the partner found, or else the SYS_KEY_BUTTON_ON lookup.
				if(chr == -1)
				{
					ship_btn_ctrl(app, talk_chk(app,app.plyIdx,app.gchr_x[app.plyIdx],app.gchr_y[app.plyIdx],app.gchr_move_muki[app.plyIdx],SYS_KEY_BUTTON_ON));
				}
				else
				{
					ship_btn_ctrl(app, chr);
				}

				// Commands and movement are read only when the think count is 0, or when
				// tnk_act_chk holds and nothing is being pushed.
				if( app.gchr_think_cnt[app.plyIdx] == 0
					|| (tnk_act_chk(app, app.plyIdx) && app.pshChr == -1)
				)
				{
					if(app.move_lop_chr >= 0 && (app.scr_msg_wait == 3 || app.scr_msg_wait == 9) && ((app.joyTrg & _KEY_DIR_SELECT) != 0))
					{
						// During a message wait of 3 or 9, select on the looping character ends
						// its loop.
						chr = chr_touch_chk(app, app.plyIdx, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]);
						if(chr == app.move_lop_chr)
							move_lop_end_set(app, app.move_lop_chr);
						app.genFlg = 0;
					}
					else
					if(app.scr_msg_wait == 0 && app.play_lock_cnt == 0 && spcFlg == 0 && app.ply_efe_cnt < 0 && slwFlg == 0)
					{
						// Commands need no message wait, no play lock, no running effect and
						// neither special flag. In the else-if chain below only the first matching
						// branch acts, and a branch entered on a held key swallows the rest of the
						// chain even when its inner test fails.
						shared_data.sys_window_flg |= KEY_DIR_2;

						// Adds the extra tick when more than one frame passed since this section
						// last ran.
						if(((game_synch_timer - game_synch_timer_old) > 1)) game_synch_timer += 1;
						game_synch_timer_old = game_synch_timer;

						app.genFlg = 0;

						//ジャンプ特殊設定	2011/12/06
						if(app.plyIdx == 1 && ((app.joyTrg & (67108864L|134217728L)) != 0) && (app.move_add_lock == 0))
						{
							// For member 1, a trigger of bit 67108864 or 134217728 becomes a
							// _KEY_DIR_17 trigger while move_add_lock is 0.
							app.ply_nor_skill_button = 0;
							app.joyTrg |= _KEY_DIR_17;
						}

						if(app.sys_save[KEY_DIR_SC_DN] == 0)
						{
							// In this mode both bits are stripped from all four key words and
							// replaced by a hold counter. Reaching KEY_DIR_6 frames injects
							// 16777216 once, only while scr_flg[KEY_DIR_23] is 0. On release the
							// counter resets and member 0 gets 67108864 injected into joy and
							// joyTrg.
							if(((app.joy & 67108864L) != 0) || ((app.joyTrg & 67108864L) != 0) || ((app.joyAddTrg & 67108864L) != 0) || ((app.joyAdd & 67108864L) != 0))
							{//L
								app.joy &= ~(67108864L|134217728L);
								app.joyTrg &= ~(67108864L|134217728L);
								app.joyAddTrg &= ~(67108864L|134217728L);
								app.joyAdd &= ~(67108864L|134217728L);
								if(app.ply_up_cnt < KEY_DIR_6) {
									app.ply_up_cnt += 1;
									if(app.ply_up_cnt == KEY_DIR_6 && app.scr_flg[KEY_DIR_23] == 0)
									{
										app.joy |= 16777216L;
										app.joyTrg |= 16777216L;
										app.joyAddTrg |= 16777216L;
										app.joyAdd |= 16777216L;
									}
								}
							} else if(app.ply_up_cnt > 0) {
								app.ply_up_cnt = 0;
								/// 再びオフにしたら入れ替え	//2011.05.21
								if(app.plyIdx == 0)
								{
									app.joyTrg |= 67108864L;
									app.joy |= 67108864L;
								}
							}
						}
						else
						{
							// In the other mode, 67108864 is stripped. A 134217728 trigger is
							// turned into 67108864, and a _KEY_DIR_14 trigger into 16777216.
							app.joy &= ~67108864L;
							app.joyTrg &= ~67108864L;
							app.joyAddTrg &= ~67108864L;
							app.joyAdd &= ~67108864L;
							if(((app.joyTrg & 134217728L) != 0))
							{
								app.joy |= 67108864L;
								app.joyTrg |= 67108864L;
								app.joyAddTrg |= 67108864L;
								app.joyAdd |= 67108864L;
							}
							else if(((app.joyTrg & _KEY_DIR_14) != 0))
							{
								app.joy |= 16777216L;
								app.joyTrg |= 16777216L;
								app.joyAddTrg |= 16777216L;
								app.joyAdd |= 16777216L;
							}
						}
						//セレクト押下で入れ替え
						if(app.plyIdx == 0 && ((app.joyTrg & _KEY_DIR_SELECT) != 0) && (app.scr_hensu[4084] & KEY_DIR_SC_UP) != 0)
						{
							// Member 0 pressing select with bit KEY_DIR_SC_UP set gets the select
							// trigger swapped: bit 1024 is removed and 67108864 added.
							app.joyTrg &= ~1024L;
							app.joyTrg |= 67108864L;
						}
						if(((app.scr_hensu[4084] & 76) != 0) || app.ply_act_flg == 3 || app.ply_act_flg == 2 || app.scr_flg[1652] != 0 )
						{
							// The swap mask 566231040 is blocked for 5 frames while
							// scr_hensu[4084] has any bit of 76, the action flag is 2 or 3, or
							// scr_flg[1652] is set.
							app.joyTrg &= ~566231040L;
							app.joyAddTrg &= ~566231040L;
							app.joyAdd &= ~566231040L;
							app.chg_not_cnt = 5;
						}
						if(app.chg_not_cnt > 0)
						{//入れ替え禁止
							app.joyTrg &= ~566231040L;
							app.joyAddTrg &= ~566231040L;
							app.joyAdd &= ~566231040L;
						}
						// The decrement comes after masking, so a value of 5 blocks this frame and
						// four more.
						if(app.chg_not_cnt > 0) app.chg_not_cnt = (sbyte)(app.chg_not_cnt - 1);

						if(app.movKey == 0 && app.worpWalk == 0 && ((app.joy & DEF_KEY_MOVE)) == 0) shared_data.menuKeyChk = _KEY_DIR_SOFT1;

						// While zoomed, any trigger in mask 230144 only starts the KEY_DIR_7
						// effect and clears pinch_flg.
						if(layer_zoom[1] != 1f && (app.joyTrg & 230144L) != 0)
						{
							efe_set(app, KEY_DIR_7, 3, 100, 0, 0);
							pinch_flg = 0;
							app.joyTrg &= ~230144L;
						}
						if(app.menu_open_flg != 0 && (app.joyTrg & _KEY_DIR_SELECT) != 0)
						{
							// With the hard-key menu open, select becomes the key from sc_key_tbl
							// at hard_key_now, and its own bit 1024 is removed.
							app.joyTrg |= sc_key_tbl[app.hard_key_now];
							app.joy |= sc_key_tbl[app.hard_key_now];
							app.joyOldOffTrg |= sc_key_tbl[app.hard_key_now];
							app.joyTrg &= ~1024L;
						}

						if(app.riremito_pha != 0)
						{
							// While the prompt is open it takes all input. Keys in joyCnt mask 192
							// toggle selAsk between 0 and 1. Select, or a release in mask 262400,
							// confirms.
							if((app.joyCnt & 192L) != 0)
							{
								snd_req_sub(app, KEY_DIR_9, 1);
								app.selAsk = (app.selAsk + 1) & 1;
							}
							else if((app.joyTrg & _KEY_DIR_SELECT) != 0 || (app.joyOldOffTrg & 262400L) != 0)
							{
								shared_data.key_spr_not_draw = 0;
								// Phase 1 confirmed by anything other than the SOFT1 release
								// closes the prompt. If the choice is 0, or the release was
								// _KEY_DIR_4, request KEY_DIR_19 is also sent.
								if((app.joyOldOffTrg & _KEY_DIR_SOFT1) == 0 && app.riremito_pha == 1)
								{
									snd_req_sub(app, KEY_DIR_10, 1);
									app.riremito_pha = 0;
									if((app.joyOldOffTrg & _KEY_DIR_4) != 0 || app.selAsk == 0)
									{
										app.scr_hensu[254] = KEY_DIR_19;
										app.scr_hensu[251] = 1;
										app.scr_hensu[258] = 0;
										app.map_rewrite_flg = 1;
										app.sftKeyChg = 0;
										app.sftKeyChg2 = 0;
										app.not_flip_cnt = 2;
										// A negative first entry in map_escape_tbl forces
										// scr_hensu[425] to 2. Only while it stays 0 are
										// ply_atr_now_eve and bk_talk_id reset, so events may
										// trigger again after the request.
										if(map_escape_tbl[app.scr_hensu[421]][0] < 0 && app.scr_hensu[425] == 0)
										{
											app.scr_hensu[425] = 2;
										}
										if(app.scr_hensu[425] == 0)
										{
											app.ply_atr_now_eve = -1;
											app.bk_talk_id = -1;
										}
									}
								}
								else
								{
									snd_req_sub(app, KEY_DIR_10, 1);
									app.riremito_pha = 0;
								}
							}
							else if(app.riremito_pha == 1 && (app.joyOldOffTrg & _KEY_DIR_5) != 0)
							{
								snd_req_sub(app, KEY_DIR_10, 1);
								app.riremito_pha = 0;
								shared_data.key_spr_not_draw = 0;
							}
							if(app.riremito_pha == 0)
							{
								// Whichever way the prompt closes, the soft-key defaults return
								// and ply_next_pos_wait is set to 5.
								app.sftKeyChg = 2;
								app.sftKeyChg2 = 5;
								app.ply_next_pos_wait = 5;
							}
						}
						else
						if(app.movKey == 0 && app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1
							&& ((app.joy & _KEY_DIR_SOFT1) != 0 || (app.joyTrg & 1099511628032L) != 0) && app.scr_flg[219] == 0)
						{
							// Holding SOFT1 does nothing by itself. Only a trigger in mask
							// 1099511628032 opens this menu, with mnuFlg KEY_DIR_18 and selMnu 8.
							if((app.joyTrg & 1099511628032L) != 0)
							{
								snd_req_sub(app, KEY_DIR_10, 1);
								app.mnuFlg = KEY_DIR_18;
								app.sftKeyChg2 = 0;
								app.sftKeyChg = 0;
								app.scr_hensu[258] = 1;
								app.selMnu = 8;
								draw_2d_req_init(app);
								sel_ctrl_sub_init(app, 2, app.selMnu, 10, 2, 1);
								// Position and facing are saved in scr_hensu[455], [456] and
								// [1271] before the menu takes over.
								app.scr_hensu[455] = app.gchr_object_x[app.plyIdx];
								app.scr_hensu[456] = app.gchr_object_y[app.plyIdx];
								app.scr_hensu[1271] = app.gchr_muki[app.plyIdx];
								app.cur_col = 0;
								app.menu_soubi_jump = false;
								app.show_stat_sel = 0;
								app.show_chr = 0;
								app.show_skill_flg = 0;
								app.show_chr_sel = 0;
								app.sub_menu_flg = 0;
								app.item_chg_flg = 0;
								app.player_max = (sbyte)player_num_get(app);
								app.map_name_pha = 0;
								app.show_item_sel = 0;
								app.show_quest_sel = 0;
								app.jidou_muki = -1;
								app.genCnt = 0;
								app.menu_open_flg = 0;
								app.not_flip_cnt = 1;
								// Negative act time, as -MENU_OPEN_TIME.
								app.menu_act_time = (sbyte)(-MENU_OPEN_TIME);
								btl_chr_fbx_road_idx(app, btl_tairetu_idx_get(app, app.scr_hensu[1219]), 0);
								app.d_light.enabled = true;
								// The light is set from row 0 of btl_d_light_tbl: columns 1 to 3
								// are Euler angles, 4 is intensity, and 9 to 11 are color.
								app.d_light.transform.rotation = Quaternion.Euler(new Vector3(btl_d_light_tbl[0][1], btl_d_light_tbl[0][2], btl_d_light_tbl[0][3]));
								app.d_light.intensity = btl_d_light_tbl[0][4];
								// Dividing by 255 maps 0..255 table values to the 0..1 range of
								// UnityEngine.Color.
								app.d_light.color = new Color(btl_d_light_tbl[0][9] / 255f, btl_d_light_tbl[0][10] / 255f, btl_d_light_tbl[0][11] / 255f);
								app.d_light.cullingMask = 65535;
								app.sub_cock_draw_cancel_flg = 0;
								shared_data.key_spr_not_draw = 1;
								cock_half_wait_init(app);
								ply_next_pos_init(app);
								sp_chr_save(app, app.scr_hensu[460], app.scr_hensu[461]);
								wep_work_err_chk(app);
								app.top_change_menu_flg = 0;
								app.trophy_menu_flg = 0;
								drop_item_use_time_chk(app);
							}
						}
						else
						if(app.movKey == 0 && app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1 && (app.joy & _KEY_DIR_23) != 0 && app.sys_save[KEY_DIR_ALL] != 0)
						{
							// With sys_save[KEY_DIR_ALL] set, this key toggles menu_open_flg
							// between 0 and 1. Opening also calls hard_key_init, and closing calls
							// sys_key_req_init.
							app.pad_chg_wait = 5;
							ply_next_pos_init(app);
							if(app.menu_open_flg == 0)
							{
								snd_req_sub(app, KEY_DIR_10, 1);
								app.selMnu = 4;
								app.menu_open_flg = 1;
								app.cock_draw_alpha = 100;
								app.not_flip_cnt = 1;
								hard_key_init(app, KEY_DIR_5, 0, 1, 0, 0);
							}
							else if(app.menu_open_flg == 1)
							{
								snd_req_sub(app, KEY_DIR_10, 1);
								app.menu_open_flg = 0;
								sys_key_req_init();
								shared_data.key_spr_not_draw = 0;
							}
						}
						else
						if(app.movKey == 0 && app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1 && (app.joy & _KEY_DIR_22) != 0)
						{
							// Opens the menu with mnuFlg KEY_DIR_SHARP and selMnu 10, only on the
							// trigger frame. scr_flg[KEY_DIR_1], scr_hensu[422] and btl_jump must
							// all be 0.
							if(app.scr_flg[KEY_DIR_1] == 0 && app.scr_hensu[422] == 0 && app.btl_jump == 0 && (app.joyTrg & _KEY_DIR_22) != 0)
							{
								snd_req_sub(app, KEY_DIR_10, 1);
								app.mnuFlg = KEY_DIR_SHARP;
								app.sftKeyChg2 = 0;
								app.scr_hensu[258] = 1;
								app.scr_hensu[455] = app.gchr_object_x[app.plyIdx];
								app.scr_hensu[456] = app.gchr_object_y[app.plyIdx];
								app.scr_hensu[1271] = app.gchr_muki[app.plyIdx];
								app.selMnu = 10;
								app.selSys = 0;
								app.player_max = (sbyte)player_num_get(app);
								app.map_name_pha = 0;
								app.itemIdxSta = 0;
								app.itemIdx = 0;
								app.show_stat_sel = 0;
								app.show_chr = 0;
								app.selGrp = 0;
								app.selCurPos = -1;
								app.selCurSubPos = -1;
								app.item_use_mode = 0;
								app.use_item_num = -1;
								app.use_item_chr = -1;
								app.selEqu = 0;
								app.selUse = 0;
								app.selSubMnu = 0;
								app.jidou_muki = -1;
								app.menu_act_time = -1;
								app.sub_cock_draw_cancel_flg = 0;
								app.scut_save_flg = 1;
								shared_data.key_spr_not_draw = 1;
								cock_half_wait_init(app);
								draw_2d_req_init(app);
								ply_next_pos_init(app);
								menu_save_init(app);
								app.sftKeyChg = 0;
								app.menu_open_flg = 0;
								sys_key_req_init();
								app.not_flip_cnt = 1;
							}
						}
						else
						if(app.movKey == 0 && app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1
							&& ((app.menu_open_flg == 1 && (app.joy & _KEY_DIR_3) != 0) || IsButtonDownSoftKey(107, true)))
						{
							// With scr_flg[138] set, this switches gamPha to KEY_DIR_26 and keeps
							// the old phase in bk_gamPha. Soft key 107 works even with the menu
							// closed.
							if(app.scr_flg[138] != 0 && ((app.joyTrg & _KEY_DIR_3) != 0 || IsButtonDownSoftKey(107, true)))
							{
								snd_req_sub(app, KEY_DIR_10, 1);
								app.bk_gamPha = app.gamPha;
								app.gamPha = KEY_DIR_26;
								app.jidou_muki = -1;
								app.not_flip_cnt = 1;
								app.menu_open_flg = 0;
							}
						}
						else
						if(app.movKey == 0 && app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1 && app.menu_open_flg == 1 && (app.joy & _KEY_DIR_24) != 0)
						{
							if((app.joyTrg & _KEY_DIR_24) != 0)
							{
								ply_next_pos_init(app);
							}
						}
						else
						if(app.movKey == 0 && app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1
							&& ((app.joy & _KEY_DIR_20) != 0 || IsButtonDownSoftKey(101, true)))
						{
							// Cycles sys_save[65] through 0, 1, 2, 0 on each trigger and saves it
							// at once. This needs a loaded map and all_img[KEY_DIR_MAX] other than
							// -1.
							if(app.map_size_x != 0 && shared_data.all_img[KEY_DIR_MAX] != -1 && ((app.joyTrg & _KEY_DIR_20) != 0 || IsButtonDownSoftKey(101, true)))
							{
								snd_req_sub(app, KEY_DIR_10, 1);
								app.sys_save[65]++;
								if(app.sys_save[65] > 2) app.sys_save[65] = 0;
								data_idx_save(app, app.sys_save, 0, 0, 452);
							}
						}
						else
						if(app.movKey == 0 && (app.scr_hensu[4084] & 1) == 0
							&& app.scr_hensu[430] >= 0 && app.scr_hensu[430] < 2 && app.scr_hensu[431] >= 0 && app.scr_hensu[431] < 2
							&& app.ply_fal_flg != 2 && app.last_sepa_cnt == 0 && ((app.joyAddTrg | app.joyAdd) & 16777216L) == 16777216L)
						{
							// scr_hensu[430] and [431] must both be 0 or 1, and bit 1 of 4084 must
							// be clear. With bit 2 set and the sub member under 60 away, bit 2 is
							// cleared and sub movement stops. With bit 2 clear, action 8 starts
							// and the sub faces 3. With bit 2 set and 60 or more away, only the
							// countdowns restart.
							if((app.scr_hensu[4084] & 2) != 0 && chr_dis_get(app, app.plyIdx, app.ply_sub_num, 0) < 60)
							{
								app.scr_hensu[4084] &= ~2;
								app.ply_sub_mov_flg = 0;
								app.last_sepa_cnt = 7;
								snd_req_sub(app, KEY_DIR_10, 1);
							}
							else if((app.scr_hensu[4084] & 2) == 0)
							{
								ply_act_init(app, app.plyIdx, 8);
								app.gchr_muki[app.ply_sub_num] = 3;
								app.last_sepa_cnt = 7;
								snd_req_sub(app, KEY_DIR_10, 1);
							}
							app.chg_key_flg = 0;
							app.chg_key_flgw = 7;
						}
						else
						if(app.movKey == 0 && (app.joyTrg & _KEY_DIR_MENU) != 0)
						{
							snd_req_sub(app, KEY_DIR_9, 1);
							// magSelFlg opens the selection. The window flag bit 16 is cleared,
							// and _selNum is reset to -1.
							app.magSelFlg = 1;
							ply_efe_draw_clr(app);
							app.map_name_pha = 0;
							app.sftKeyChg = 3;
							app.sftKeyChg2 = 0;
							shared_data._selNum = -1;
							shared_data.syswindow_key_on_wait = 1;
							shared_data.sys_window_flg &= ~16;
						}
						else
						if(app.movKey == 0 && app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1 && (app.joy & _KEY_DIR_25) != 0)
						{
							// Opens the prompt with selAsk preset to 1. This needs a non-negative
							// map_escape_tbl entry, scr_hensu[425] at 0 and no prompt already
							// open.
							if((app.joyTrg & _KEY_DIR_25) != 0 && map_escape_tbl[app.scr_hensu[421]][0] >= 0 && app.scr_hensu[425] == 0 && app.riremito_pha == 0)
							{
								snd_req_sub(app, KEY_DIR_10, 1);
								app.riremito_pha = 1;
								app.selAsk = 1;
								ply_next_pos_init(app);
								app.sftKeyChg = 3;
								app.sftKeyChg2 = 0;
								app.map_name_pha = 0;
								shared_data.key_spr_not_draw = 1;
								app.menu_open_flg = 0;
							}
						}
						else
						if(app.movKey == 0 && app.worpWalk == 0 && app.last_sepa_cnt == 0
							&& ((app.joyAddTrg & 566231040L) == _KEY_DIR_8 || (app.joyAddTrg & 566231040L) == _KEY_DIR_9 || (app.joyAddTrg & 566231040L) == _KEY_DIR_15))
						{
							// The swap-masked trigger must equal exactly _KEY_DIR_8, _KEY_DIR_9 or
							// _KEY_DIR_15, so combined presses fall through.
							app.chg_key_flg = 0;
							app.chg_key_flgw = 5;
							if((app.scr_hensu[4084] & USER_KEY_BUTTON_MAX) == 0
								&& app.scr_hensu[430] >= 0 && app.scr_hensu[430] < 2 && app.scr_hensu[431] >= 0 && app.scr_hensu[431] < 2
								&& app.scr_flg[1652] == 0)
							{
								// A 16777216 trigger with bit 4 (without 1) or bit 8 set starts
								// action 9, unless floating. Otherwise member 0 swaps on
								// _KEY_DIR_9, member 1 on _KEY_DIR_8, and either member on
								// _KEY_DIR_15.
								if((app.joyTrg & 16777216L) != 0 && (((app.scr_hensu[4084] & 5) == 4) || ((app.scr_hensu[4084] & 8) != 0)))
								{
									if(floFlg == 0)
									{
										app.last_sepa_cnt = 6;
										ply_act_init(app, app.plyIdx, 9);
										snd_req_sub(app, KEY_DIR_10, 1);
										app.joyTrg = app.joy = app.joyAdd = app.joyAddTrg = 0;
									}
								}
								else if((app.scr_hensu[4084] & 1) == 0
									&& ((app.plyIdx == 0 && (app.joyAddTrg & _KEY_DIR_9) != 0)
										|| (app.plyIdx == 1 && (app.joyAddTrg & _KEY_DIR_8) != 0)
										|| (app.joyAddTrg & _KEY_DIR_15) != 0))
								{
									app.last_sepa_cnt = 6;
									ply_main_chg(app);
									// With continue_flg 2, no save is written and the longer
									// KEY_DIR_6 wait is used instead.
									if(app.continue_flg != 2)
									{
										sp_chr_save(app, app.scr_hensu[460], app.scr_hensu[461]);
									}
									else
									{
										app.last_sepa_cnt = KEY_DIR_6;
									}
									// All key words are cleared, so the new member does not
									// inherit this press.
									app.joyTrg = app.joy = app.joyAdd = app.joyAddTrg = 0;
									snd_req_sub(app, KEY_DIR_10, 1);
									ret = 10;
								}
							}
						}
						else
						if(app.movKey == 0
							&& ((app.joyTrg & 2348810240L) != 0 || (app.joy & _KEY_DIR_SELECT) != 0
								|| (app.ply_next_talk_id != -1 && app.ply_next_talk_id == chr && app.gchr_x[app.plyIdx] % 60 == 0 && app.gchr_y[app.plyIdx] % 60 == 0)
								|| app.magTrg != 0 || app.mag_atk_cnt != 0))
						{
							if(layer_zoom[1] != 1f)
							{
								// While zoomed, the press only zooms out and drops any position
								// target.
								efe_set(app, KEY_DIR_7, 3, 100, 0, 0);
								pinch_flg = 0;
								if(app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1)
								{
									ply_next_pos_init(app);/// ズームアウト
								}
							}
							else
							{
								bool eveGo = false;
								app.genFlg = 1;
								app.chg_key_flg = 0;
								app.chg_key_flgw = 5;
								// Member 0 takes chr as the action target only for types 3, 8 and
								// 10, or type 1 with flag bit 8 clear and gchr_dmg -1. gchr_weight
								// % 10 must also be above 0: weight 20 is skipped and 21
								// qualifies.
								if((app.joyTrg & 67108864L) != 0)
								{
									if(chr != -1 && app.plyIdx == 0
										&& (app.gchr_char_type[chr] == 3 || app.gchr_char_type[chr] == 8 || app.gchr_char_type[chr] == 10
											|| (app.gchr_char_type[chr] == 1 && (app.gchr_flg[chr] & 8) == 0 && app.gchr_dmg[chr] == -1))
										&& app.gchr_weight[chr] % 10 > 0)
									{
										actChr = chr;
									}
								}
								else if(((app.joyNowTrg & _KEY_DIR_SELECT) != 0 && app.menu_open_flg == 0) || (app.ply_next_talk_id != -1 && app.ply_next_talk_id == chr))
								{
									app.jidou_muki = -1;
									if(chr != -1 && app.scr_flg[KEY_DIR_23] == 0)
									{
										if(gchr_rinsetu_idx != -1)
										{
											// An adjacent character of spc type 2 turns the player
											// toward chr. The index is cleared after use.
											if(app.gchr_spc_type[gchr_rinsetu_idx] == 2)
											{
												app.gchr_muki[app.plyIdx] = (sbyte)talk_dir_chk(app, app.plyIdx, chr);
											}
											gchr_rinsetu_idx = -1;
										}
										app.scr_hensu[262] = (short)app.plyIdx;
										eveGo = Scr_event_go_chk(app, (short)chr);
										if(eveGo)
										{
											app.genFlg = 0;
											app.gchr_talk_id = chr;
											app.gchr_talk_flg[chr] = (sbyte)talk_dir_chk(app, chr, app.plyIdx);
											if(app.gchr_talk_flg[chr] != -1)
											{
												// The partner's direction d is reversed for the
												// player as (d + 2) & 3; for example, 1 gives 3 and
												// 2 gives 0.
												app.gchr_muki[app.plyIdx] = (sbyte)((app.gchr_talk_flg[chr] + 2) & 3);
											}
											else if(app.gchr_move_muki[app.plyIdx] != app.gchr_muki[app.plyIdx])
											{
												// When no direction comes back, the player faces the
												// partner's position using move_muki_get.
												app.gchr_move_muki[app.plyIdx] = app.gchr_muki[app.plyIdx] = move_muki_get(app, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], app.gchr_x[chr], app.gchr_y[chr]);
											}
											app.map_name_pha = 0;
										}
									}
									else if(app.scr_hensu[460] <= 0)
									{
										// With no partner and scr_hensu[460] at most 0, the button
										// boards or leaves a ride, depending on
										// scr_flg[KEY_DIR_23]: 0 boards ride 2 or 3, 1 leaves the
										// ship, and 2 or 5 start the airship descent.
										if(app.scr_flg[KEY_DIR_23] == 0)
										{
											chr = talk_chk(app, app.plyIdx, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], app.gchr_move_muki[app.plyIdx], SYS_KEY_BUTTON_ON);
											if(chr == 2 && world_flg_ride_map_get(app, 2) != 0)
											{
												app.scr_hensu[254] = KEY_DIR_14;
												app.scr_hensu[251] = 1;
												app.air_ship_ofy = 0;
												// Resetting the offset and setting addy makes the
												// airship phase at the top of the method run from
												// the next frame.
												app.air_ship_addy = KEY_DIR_SC_UP;
												app.jidou_muki = -1;
											}
											else if(chr == 3 && world_flg_ride_map_get(app, 3) != 0)
											{
												app.scr_hensu[254] = KEY_DIR_25;
												app.scr_hensu[251] = 1;
												app.air_ship_ofy = 0;
												app.air_ship_addy = KEY_DIR_SC_UP;
												app.jidou_muki = -1;
											}
										}
										else if(app.scr_flg[KEY_DIR_23] == 1)
										{
											if(ship_oriru_chk(app) != 0)
											{
												app.scr_hensu[254] = KEY_DIR_13;
												app.scr_hensu[251] = 1;
												// The leaving point goes to scr_hensu[414]/[415] and
												// gchr slot 1, and world_ride_pos_set stores it for
												// ride 0.
												app.scr_hensu[414] = app.gchr_x[1] = app.gchr_x[app.plyIdx];
												app.scr_hensu[415] = app.gchr_y[1] = app.gchr_y[app.plyIdx];
												world_ride_pos_set(app, 0, 0, app.scr_hensu[414]);
												world_ride_pos_set(app, 0, 1, app.scr_hensu[415]);
												app.jidou_muki = -1;
											}
										}
										else if(app.scr_flg[KEY_DIR_23] == 2)
										{
											if(airship_oriru_chk(app, 2) != 0 && airship_oriru_chk(app, 0) != 0)
											{
												airship_ori_pos_hosei(app);
												// At -12 per frame, the 96 offset reaches 0 after 8
												// frames, and then the landing check runs.
												app.air_ship_addy = -12;
												app.jidou_muki = -1;
											}
										}
										else if(app.scr_flg[KEY_DIR_23] == 5 && rikka_oriru_chk(app, 2) != 0)
										{
											airship_ori_pos_hosei(app);
											app.air_ship_addy = -12;
											app.jidou_muki = -1;
										}
									}
								}
								// If no event started and the player is not fallen, actChr falls
								// back to ply_act_num when positive, else to the sub member.
								if(!eveGo && app.ply_fal_flg != 2)
								{
									if(app.ply_act_num > 0)
									{
										actChr = app.ply_act_num;
									}
									else if(actChr < 0)
									{
										actChr = app.ply_sub_num;
									}
									app.spCnt = 0;
								}
							}
						}
						else
						if((app.gchr_flg[app.plyIdx] & SYS_KEY_BUTTON_MOVE_END) == 0)
						{
							// With no command and the move-end bit clear, a pending quick save is
							// written at the current position and facing.
							app.genFlg = 1;
							if(app.q_save_flg)
							{
								q_save(app, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], app.gchr_muki[app.plyIdx]);
								app.q_save_flg = false;
							}
						}
					}
					else
					{
						// Frames without commands still enable movement, so slides and auto moves
						// continue.
						app.genFlg = 1;
						if((app.gchr_flg[app.plyIdx] & 3072) == 0 && app.play_lock_cnt == 0)
						{
							if(spcFlg == 0 || app.ply_srp_cnt == 0)
							{
								if(slwFlg == 0 && app.movKey == 0 && app.q_save_flg)
								{
									q_save(app, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], app.gchr_muki[app.plyIdx]);
									app.q_save_flg = false;
								}
							}
						}
					}

					if(app.genFlg == 1)
					{
						// muki starts at -1, which means no move, and mov is the speed from
						// chr_mov_spd_get. Analog move bits fill in when no digital move key is
						// held.
						app.gchr_think_cnt[app.plyIdx] = 0;
						muki = -1;
						mov = chr_mov_spd_get(app);
						if((app.joy & DEF_KEY_MOVE) == 0 && (chk_real_ana_key & DEF_KEY_MOVE) != 0)
						{
							app.joy |= chk_real_ana_key & DEF_KEY_MOVE;
						}
						if(app.menu_open_flg != 0)
						{
							// With the menu open, all key state is wiped, so nothing moves the
							// player.
							app.joy = app.joyTrg = app.joyOld = app.joyCnt = app.joyCntPad = app.joyCntPadCnt = app.joy_wait = app.joy_mem = app.joyNowTrg = app.joyPad = app.joyOldOffTrg = 0;
						}
						if(spcFlg == 0) app.ply_srp_cnt = 0;

						if(app.worpWalk != 0)						/// ワープ移動中のスライドの向きを考慮
						{
							// Warp walking keeps the current facing, and joy_wait is held at 3 or
							// more.
							muki = app.gchr_muki[app.plyIdx];
							if(app.joy_wait < 3) app.joy_wait = 3;
						}
						else if(app.play_lock_cnt == 0)
						{
							if(spcFlg == 0 || app.ply_srp_cnt == 0)
							{
								// Direction reading is skipped while any key in mask 50176 is
								// held.
								if(slwFlg == 0 && app.movKey == 0 && pinch_flg == 0 && ((app.joy & 50176)== 0))	//		ボタンダメ　2013/04/23
								{
									app.itemIdx = app.itemIdxSta = 0;
									app.player_walk_end_flg_bk = 0;

									chk_ply_spc_ctrl(app);
									shared_data.sys_window_flg |= KEY_DIR_2;
									if(app.top_chg_x != app.gchr_x[app.plyIdx] || app.top_chg_y != app.gchr_y[app.plyIdx])
									{
										// First-touch coordinates are used while the player has
										// moved since the last hop reservation; otherwise the last
										// touch is used.
										tx = first_touch_pos_x[0];
										ty = first_touch_pos_y[0];
									}
									else
									{
										tx = last_touch_pos_x[0];
										ty = last_touch_pos_y[0];
									}

									bool cancelArea = isTapMoveCancelArea(tx, ty);
									clearTapMoveCancelArea();
									// A tap in the cancel area discards touch movement and raises
									// nowTapMoveCancelArea.
									if(cancelArea)
									{
										key = 0;
										touch_pos_clr();
										ply_next_pos_init(app);
										nowTapMoveCancelArea = true;
									}
									else if(app.sys_save[KEY_DIR_14] > 1)
									{
										// key keeps only move bits newly pressed this frame; for
										// example, holding 64 and adding 1 gives key 1.
										key = (int)((app.joy ^ app.mov_joy_old) & app.joy & DEF_KEY_MOVE);
									}
									else
									{
										key = (int)((app.joy ^ app.mov_joy_old) & app.joy & DEF_KEY_MOVE);
										// In cell walking, a new press yields to a pending
										// position target, and joy is cleared. Otherwise
										// route_move is reset.
										if(app.sys_save[KEY_DIR_16] == 0 && key != 0)		//歩行の時
										{
											if(app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1)	/// 位置あわせの指示を優先する	2014/03/24
											{
												key = 0;
												app.joy = 0;
												app.mov_joy_old = 0;
											}
											else
											{
												route_move = 0;
											}
										}

										// touch_pos_chg_key may rewrite key from the touch
										// position, by reference.
										touch_pos_chg_key(app, ref key, mov);
										if(app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1)
										{
											app.jidou_muki = -1;/// 位置あわせをするときオートは止める	2014/05/06
										}
									}

									// Any key or position target cancels a pending front-change
									// reservation.
									if(key != 0 || app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1)	/// 位置あわせの指示の解除	2014/04/23
									{
										app.top_chg_x = -1;
										app.top_chg_y = -1;
									}
									else
									{
										app.top_chg_flg = 0;
										// A first tap within KEY_DIR_16 of the player reserves the
										// current position. Both points are offset by KEY_DIR_16
										// and scr_x/scr_y, to compare in map coordinates.
										if(app.top_chg_x != app.gchr_x[app.plyIdx] || app.top_chg_y != app.gchr_y[app.plyIdx])
										{
											//フロントチェンジ対応
											if(tx != -1 && player_num_get(app) > 1
												&& (get_distance(app.gchr_x[app.plyIdx] + KEY_DIR_16, app.gchr_y[app.plyIdx] + KEY_DIR_16, tx+app.scr_x, ty+app.scr_y) < KEY_DIR_16))
											{
												app.top_chg_x = app.gchr_x[app.plyIdx];/// 2回目の入れ替え予約	2012/02/14
												app.top_chg_y = app.gchr_y[app.plyIdx];
											}
										}
										else if(tx != -1)
										{
											// A second tap at the reserved spot starts the hop,
											// with upward speed pyon_spd_tbl[5][0]. The
											// reservation is cleared either way.
											if(get_distance(app.gchr_x[app.plyIdx] + KEY_DIR_16, app.gchr_y[app.plyIdx] + KEY_DIR_16, tx+app.scr_x, ty+app.scr_y) < KEY_DIR_16)
											{
												app.top_chg_flg = 1;			/// 入れ替えの飛ぶ処理の予約	2012/02/21
												app.gchr_object_z[app.plyIdx] = pyon_spd_tbl[5][0];

											}
											app.top_chg_x = -1;				/// 入れ替えの完了	2012/02/21
											app.top_chg_y = -1;
										}
									}

									// Soft key 100 starts the hop directly when
									// isEnableChangeFrontCharacter allows it.
									if(IsButtonDownSoftKey(100, isEnableChangeFrontCharacter()))
									{
										app.top_chg_flg = 1;				/// 入れ替えの飛ぶ処理の予約	2012/02/21
										app.gchr_object_z[app.plyIdx] = pyon_spd_tbl[5][0];
									}
									// A key press while touching the player also starts the hop
									// and consumes all input.
									if(key != 0 && player_num_get(app) > 1
										&& (get_distance(app.gchr_x[app.plyIdx] + KEY_DIR_16, app.gchr_y[app.plyIdx] + KEY_DIR_16, tx+app.scr_x, ty+app.scr_y) < KEY_DIR_16))
									{
										app.top_chg_flg = 1;	/// 入れ替えの飛ぶ処理の予約	2012/02/21
										app.gchr_object_z[app.plyIdx] = pyon_spd_tbl[5][0];
										key = 0;
										app.joy = app.joyTrg = 0;
									}

									// While zoomed, any move attempt zooms out instead of moving.
									// With the menu open, it closes the menu.
									if((key != 0 || ((app.sys_save[KEY_DIR_14] <= 1) && touch_pos_x[0] != -1)) && layer_zoom[1] != 1f) {
										key = 0;
										app.joy = 0;
										efe_set(app, KEY_DIR_7, 3, 100, 0, 0);
										pinch_flg = 0;
										if(app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1)	/// 位置あわせの指示の解除	2014/04/23
										{
											ply_next_pos_init(app);/// ズームアウト
										}
									}
									else if((key != 0 || ((app.sys_save[KEY_DIR_14] <= 1) && touch_pos_x[0] != -1)) && app.menu_open_flg > 0) {
										///メニュー開いているときは閉じる
										app.menu_open_flg = 0;
									}
									else if((key & DEF_KEY_MOVE) == 0 && ((app.joy & DEF_KEY_MOVE)) != 0 && ((app.mov_joy_old & (DEF_KEY_MOVE)) == ((app.joy & DEF_KEY_MOVE))))	// 2013/10/23
									{
										// An unchanged held direction reuses mov_vec, so the
										// diagonal resolved earlier is kept.
										muki = app.mov_vec;
									}
									else
									{
										// backX merges held and new bits. Diagonal pairs are tried
										// first: 128+1 gives 5, 128+8 gives 6, 64+1 gives 4, and
										// 64+8 gives 7. Single new presses map 128 to 2, 64 to 0,
										// 1 to 1 and 8 to 3. On ice, ice_yuka_mov_chk may change a
										// diagonal.
										int backX = (int)((app.mov_joy_old & app.joy | key) & DEF_KEY_MOVE);
										bool flg2 = false;

										if(ice_yuka_chk(app) != 0)
										{
											flg2 = true;
										}
										if((backX & 128) != 0 && (backX & 1) != 0)
										{//歩行に斜め入力対応	2010-04-01
											muki = 5;
											if(flg2) muki = ice_yuka_mov_chk(app, muki);
										}
										else if((backX & 128) != 0 && (backX & 8) != 0)
										{
											muki = 6;
											if(flg2) muki = ice_yuka_mov_chk(app, muki);
										}
										else if((backX & 64) != 0 && (backX & 1) != 0)
										{
											muki = 4;
											if(flg2) muki = ice_yuka_mov_chk(app, muki);
										}
										else if((backX & 64) != 0 && (backX & 8) != 0)
										{
											muki = 7;
											if(flg2) muki = ice_yuka_mov_chk(app, muki);
										}
										else if((key & 128) != 0){muki = 2;}
										else if((key & 64) != 0){muki = 0;}
										else if((key & 1) != 0){muki = 1;}
										else if((key & 8) != 0){muki = 3;}

										// Cell walking has no diagonals: 5 and 6 become 2, and 4
										// and 7 become 0, keeping the x component.
										if(app.sys_save[KEY_DIR_16] == 0)
										{
											switch(muki)
											{
												case 5:
												case 6: muki = 2; break;
												case 4:
												case 7: muki = 0; break;
											}
										}

										if(muki == -1)
										{
											// Each frame with a direction adds to game_q_save_flg
											// and sets the wait to 1. The first idle frame spends
											// the wait, and the next one saves with mode 3 if
											// scr_hensu[422] is 0.
											if(game_q_save_wait > 0) game_q_save_wait -= 1;
											else if(game_q_save_flg > 0 && app.scr_hensu[422] == 0)
											{
												game_q_save_flg = 0;
												game_save(app, now_get_game_time(app), now_get_sys_game_time(app), 3);
											}
										}
										else
										{
											game_q_save_flg += 1;
											game_q_save_wait = 1;
										}
									}

									if(muki == -1)
										muki = key_vect_get (app.joy);

									// Stored for next frame's new-press test.
									app.mov_joy_old = (int)app.joy;
									app.mov_vec = muki;
								}
							}
						}

						if(muki == -1 && app.sys_save[KEY_DIR_ANA_ALL2]!= 0) {
							// When nothing was pressed, auto walking supplies the last saved
							// direction.
							muki = app.jidou_muki;						//	オート歩行が最後に保存した向きを持つ
						}
						if(muki >= 0)
						{
							if(app.scr_flg[KEY_DIR_2]!= 0) app.movKey = 1;

							app.ply_srp_flg = 0;

							if(app.ply_fal_flg == 2)
							{
								// When fallen, diagonals lose 4 and become 0 to 3; for example, 6
								// becomes 2.
								if(muki > 3)
								{
									muki -= 4;
								}

								// Script request KEY_DIR_MENU or ply_ent_flg cancels the move.
								if((app.scr_hensu[254] == KEY_DIR_MENU || app.ply_ent_flg != 0))
								{
									muki = -1;
								}
							}
							else
							if((app.scr_hensu[254] == KEY_DIR_MENU)
								|| app.ply_ent_flg != 0)
							{
								muki = -1;
							}
							else
							if(app.gchr_move_muki[app.plyIdx] != muki)
							{
								// Diagonals get a horizontal display facing: 4 and 7 give 0, and 5
								// and 6 give 2.
								dispMuki = muki;
								if(muki > 3)
								{
									switch(muki)
									{
										case 4: dispMuki = 0; break;
										case 5: dispMuki = 2; break;
										case 6: dispMuki = 2; break;
										case 7: dispMuki = 0; break;
									}
								}
								app.gchr_move_muki[app.plyIdx] = app.ply_fmov_muki [app.plyIdx] =  (sbyte)muki;
								app.gchr_muki[app.plyIdx] = (sbyte)dispMuki;

								// With player_old_mov at 0, a direction change only turns the
								// member this frame and does not move it.
								if(player_old_mov == 0)	//2014/10/25
								{
									muki = -1;
									app.movKey = 0;
								}
							}

							if(app.sys_save[KEY_DIR_ANA_ALL2] != 0 && app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1)
							{
								// Records muki for auto walking, which is -1 on a turn-only frame.
								app.jidou_muki = (sbyte)muki;
							}
						}
						else
						{
							if(app.movKey == 1 || (spcFlg != 0 && app.ply_srp_cnt > 0) || slwFlg != 0)
							{
								// Sliding sets the action bits and slideFlg, so ply_srp_cnt counts
								// down at the end of the frame.
								app.gchr_flg[app.plyIdx] |= (128|64);

								slideFlg = 1;
								if(spcFlg != 0)
								{
									// A special slide moves two steps along gchr_move_muki.
									// Because muki becomes non-negative, the move code below runs.
									mov = 60/ cel_move_cnt;
									muki = app.gchr_move_muki[app.plyIdx];

									mov *= 2;
									if(app.gchr_move_muki[app.plyIdx] <= 3)
									{
										// (d + 2) & 3 is the opposite facing. The member keeps
										// facing that way while sliding backwards, and otherwise
										// turns to the slide direction.
										dispMuki = (sbyte)(((app.gchr_move_muki[app.plyIdx])+2) & 3);
										if(app.gchr_muki[app.plyIdx] != app.gchr_move_muki[app.plyIdx]
										   && app.gchr_muki[app.plyIdx] != dispMuki
										)
										{
											app.gchr_muki[app.plyIdx] = app.gchr_move_muki[app.plyIdx];
										}
									}
								}
								else
								{
									muki = app.gchr_muki[app.plyIdx];
									mov = 60/ cel_move_cnt;
								}
								// mov_srp_chk's result is used both as speed and as chk.
								chk = mov_srp_chk(app, app.plyIdx, mov, (spcFlg!=0?0:1));
								mov = chk;
							}
							app.gchr_stp_cnt[app.plyIdx] = 0;
							app.ply_jmp_cnt = 0;
						}

						app.scr_hensu[404] = app.gchr_muki[app.plyIdx];

						if(muki >= 0)
						{
							app.player_walk_end_flg = 1;
							if(app.ply_fal_flg == 0 && spcFlg == 0)
							{
								// Position correction applies only to normal walking.
								ply_pos_correct(app, app.plyIdx, mov);
							}

							int back_move_x = app.gchr_x[app.plyIdx];
							int back_move_y = app.gchr_y[app.plyIdx];

							app.move_add_muki = (sbyte)muki;
							// After a 0 return, stuck detection runs: an unchanged position calls
							// spc_key_set with mode 4, and the fourth blocked frame in a row calls
							// chr_height_set once.
							if(gctrl_gchr_move (app, app.plyIdx,(sbyte)muki, (short)chk, 0, mov, 1) == 0)
							{
								if(app.gchr_x[app.plyIdx] == back_move_x && app.gchr_y[app.plyIdx] == back_move_y)
								{//移動できなかった時
									spc_key_set(app, 0, 0, 4);

									if(cntPlayMoveStop < 4)
									{
										cntPlayMoveStop += 1;
										if(cntPlayMoveStop == 4)
										{
											chr_height_set(app, app.plyIdx);
										}
									}
								}
								else
								{
									cntPlayMoveStop = 0;
								}

								//移動したとき
								if(app.gchr_x [app.plyIdx] != back_move_x)
								{
									// Stores muki + 1 on horizontal motion; for example, muki 2
									// stores 3.
									app.map_top_obj_wind_flg = (sbyte)(muki+1);
								}
								//キー移動で詰まった時
								if(app.sys_save[KEY_DIR_14] == 1 && app.gchr_x [app.plyIdx] == back_move_x && app.gchr_y [app.plyIdx] == back_move_y)
								{
									// With sys_save[KEY_DIR_14] at 1, six blocked frames in a row
									// drop the position target.
									app.ply_next_move_not_cnt += 1;
									if(app.ply_next_move_not_cnt > 5)
									{
										ply_next_pos_init(app);
										app.ply_next_move_not_cnt = 0;
									}
								}else
								{
									app.ply_next_move_not_cnt = 0;
								}

								if(app.scr_move_flg == 0)
								{

									if(app.ply_fal_flg != 2 || app.ply_act_flg == 11)		/// 移動地点への当たり判定	2012/09/09
									{
										int wkMoveX, wkMoveY, wkMoveMuki, move, move2, move3, k;
										// The position is moved to the object position and the
										// speed set to 2 steps, or 3 for directions 6 and 7, for
										// the mode 99 probe. Both are restored afterwards.
										move3 = app.gchr_spd[app.plyIdx];

										wkMoveX = app.gchr_x [app.plyIdx];
										app.gchr_x [app.plyIdx] = app.gchr_object_x [app.plyIdx];
										wkMoveY = app.gchr_y [app.plyIdx];
										app.gchr_y [app.plyIdx] = app.gchr_object_y [app.plyIdx];

										wkMoveMuki = muki;
										if(app.move_add_muki == 3)
										{
											k = app.gchr_spd[app.plyIdx] = (short)(60/ cel_move_cnt * 2);
										}
										else if(app.move_add_muki == 6 || app.move_add_muki == 7)
										{
											k = app.gchr_spd[app.plyIdx] = (short)(60/ cel_move_cnt * 3);
										}
										else
										{
											k = app.gchr_spd[app.plyIdx] = (short)(60/ cel_move_cnt * 2);
										}
										move = talk_chk(app, app.plyIdx, app.gchr_object_x [app.plyIdx], app.gchr_object_y [app.plyIdx], (sbyte)wkMoveMuki, 99);
										app.gchr_spd[app.plyIdx] = (short)move3;

										if(move >= 0)
										{
											// A probe value within atrWlk[3] undoes the move. The
											// frame limit is the pattern doubled: 1 while
											// now_mov_flg runs, else 6 or 7, plus 10 when
											// spc_key_info is set. For example, 7 + 10 gives 34
											// frames.
											if(app.atrWlk[3] > 0 && move <= app.atrWlk[3])
											{
												int pattn;
												if(app.now_mov_flg > 0)
												{
													if(japan) pattn = 1;else pattn = 1;
												}else
												{
													if(japan) pattn = 6; else pattn = 7;
												}
												if(spc_key_info(app) != 0) pattn += 10;
												app.gchr_x [app.plyIdx] = (short) back_move_x;
												app.gchr_y [app.plyIdx] = (short) back_move_y;
												app.ply_fmov_x [app.plyIdx] = back_move_x* 65536;
												app.ply_fmov_y [app.plyIdx] = back_move_y* 65536;

												pattn *= 2;
												if(app.ply_hit_mv_cnt < pattn)
												{
													app.ply_hit_mv_cnt += 1;
													// Past KEY_DIR_SC_UP frames, on a random frame,
													// spc_key_set mode 4 is tried, and if it clears
													// spc_key_info the count drops by 10, floored at 0.
													// Past 6 frames, spc_key_chk is tried the same way.
													if(app.ply_hit_mv_cnt > KEY_DIR_SC_UP && (srnd(app) & KEY_DIR_1) == 0)
													{
														if(spc_key_info(app) != 0)
														{
															spc_key_set(app, 0, 0, 4);
															if(spc_key_info(app) == 0) app.ply_hit_mv_cnt -= 10;
															if(app.ply_hit_mv_cnt < 0) app.ply_hit_mv_cnt = 0;
														}
													}else if(app.ply_hit_mv_cnt > 6 && spc_key_info(app) !=0)
													{
														spc_key_chk(app);
														if(spc_key_info(app) == 0) app.ply_hit_mv_cnt -= 10;
														if(app.ply_hit_mv_cnt < 0) app.ply_hit_mv_cnt = 0;
													}
													app.gchr_object_x [app.plyIdx] = (short) back_move_x;
													app.gchr_object_y [app.plyIdx] = (short) back_move_y;
												}else
												{
													// At the limit, a forced move at k * 2 with
													// move_masu_flg at 1 pushes through, and the counter
													// resets.
													app.gchr_object_x [app.plyIdx] = (short) back_move_x;
													app.gchr_object_y [app.plyIdx] = (short) back_move_y;

													move2 = app.move_masu_flg;
													app.move_masu_flg = 1;
													gctrl_gchr_move (app, app.plyIdx,(sbyte)wkMoveMuki, (short)(k*2), 0, 60/ cel_move_cnt, 1);
													app.move_masu_flg = move2;
													app.ply_hit_mv_cnt = 0;
												}
											} else if(app.atrWlk[5] > 0 && move <= app.atrWlk[5])	//炎地形
											{
												if(app.spc_key_on == 0 && !spike_chk(app))
												{
													// Within atrWlk[5], when no special key is on and
													// spike_chk fails, spc_key_set gets the held move
													// bits and KEY_ALL_WORK_IDX divided by one step.
													spc_key_set(app, app.joy & DEF_KEY_MOVE, KEY_ALL_WORK_IDX/ (60/ cel_move_cnt), 1);
												}
												app.ply_hit_mv_cnt = 0;
												app.gchr_x [app.plyIdx] = (short) wkMoveX;
												app.gchr_y [app.plyIdx] = (short) wkMoveY;
											}
											else
											{
												app.ply_hit_mv_cnt = 0;
												app.gchr_x [app.plyIdx] = (short) wkMoveX;
												app.gchr_y [app.plyIdx] = (short) wkMoveY;
											}
										}
										else
										{
											app.ply_hit_mv_cnt = 0;
											app.gchr_x [app.plyIdx] = (short) wkMoveX;
											app.gchr_y [app.plyIdx] = (short) wkMoveY;
											// A negative probe restores the moved position and
											// sets the mini map wait.
											app.mini_map_wait = KEY_DIR_2;
										}
									}
									else
									{
										app.ply_hit_mv_cnt = 0;
									}
								}
								else
								{
									app.ply_hit_mv_cnt = 0;
									// While scr_move_flg is set, only actual motion sets the mini
									// map wait.
									if(app.gchr_x [app.plyIdx] != back_move_x || app.gchr_y [app.plyIdx] != back_move_y){
										app.mini_map_wait = KEY_DIR_2;
									}
								}
							}
							else
							{
								app.ply_hit_mv_cnt = 0;
							}

							if((app.scr_hensu[4084] & 2) != 0 && (app.scr_hensu[4084] & 128) != 0)
							{
								// With bits 2 and 128 both set, the sub member repeats the move
								// with the same direction and speeds.
								gctrl_gchr_move (app, app.ply_sub_num,(sbyte)muki, (short)chk, 0, mov, 1);	//補助キャラを動かす
							}
						}
						else
						{
							cntPlayMoveStop = 0;
						}

						// Member 0 counts the skill button down only while ply_nor_skill is 0;
						// other members count it down always.
						if((app.ply_nor_skill == 0 && app.ply_nor_skill_button != 0 && app.plyIdx == 0) || (app.ply_nor_skill_button != 0 && app.plyIdx != 0))
						{
							if(app.ply_nor_skill_button > 0)
								app.ply_nor_skill_button = (sbyte)(app.ply_nor_skill_button - 1);
						}
					}
				}
			}

			app.magTrg = 0;
			if(app.scr_hensu[465] == 0 && Scr_lock_chk(app) == false && app.scr_msg_wait == 0)
			{
				// The floor check uses value 2 once the player sits exactly on its object
				// position. In cell mode it must also be on a multiple of 60.
				bool onCell = false;
				if(app.sys_save[KEY_DIR_16] == 0)
				{
					if(app.gchr_x[app.plyIdx] == app.gchr_object_x[app.plyIdx] && app.gchr_y[app.plyIdx] == app.gchr_object_y[app.plyIdx]
						&& app.gchr_x[app.plyIdx] % 60 == 0 && app.gchr_y[app.plyIdx] % 60 == 0)
					{
						onCell = true;
					}
				}
				else if(app.gchr_x[app.plyIdx] == app.gchr_object_x[app.plyIdx] && app.gchr_y[app.plyIdx] == app.gchr_object_y[app.plyIdx])
				{
					onCell = true;
				}
				if(onCell)
				{
					app.dmg_yuka_chk = 2;
				}
			}
			// With bits 2 and 4 of scr_hensu[4084] both clear, the sub member's action bits follow
			// the pair. sub and other are members 0 and 1, and flag bit 8 on other makes sub copy
			// its facing.
			if((app.scr_hensu[4084] & 6) == 0)
			{
				app.gchr_flg[app.ply_sub_num] &= ~(128|64);
				int sub = app.ply_sub_num & 1;
				int other = (sub + 1) & 1;
				if((app.gchr_flg[other] & 8) != 0)
				{
					app.gchr_flg[sub] |= (128|64);
					app.gchr_muki[sub] = app.gchr_muki[other];
				}
				if(app.ply_srp_cnt > 0 || slwFlg != 0)
				{
					app.gchr_flg[app.ply_sub_num] |= (128|64);
				}
			}
		}
		else
		{
			if(townFlg == 0 && app.player_walk_end_flg != 0 && ((app.joyTrg & _KEY_DIR_SELECT)!= 0))
			{
				// Outside town, select after a finished walk only sets magTrg.
				app.magTrg = 1;
			}
			//スライド処理
			if(app.chr_ind_spd != 0)
			{
				// Slides the sub member when chr_ind_spd was set earlier in this frame.
				gctrl_gchr_move (app, app.ply_sub_num, app.chr_ind_muki, (short)app.chr_ind_spd, 0, app.chr_ind_spd, 1);
			}

			if(app.scr_flg[KEY_DIR_23] != 0) ship_btn_ctrl(app, talk_chk(app,app.plyIdx,app.gchr_x[app.plyIdx],app.gchr_y[app.plyIdx],app.gchr_move_muki[app.plyIdx],SYS_KEY_BUTTON_ON));
		}

		// Counts the slide down only on frames that actually slid.
		if(slideFlg != 0 && app.ply_srp_cnt > 0) app.ply_srp_cnt = (sbyte)(app.ply_srp_cnt - 1);

		if(app.dmg_yuka_chk != 0)		///	床ダメージ	2012/01/12
		{
			int dmgChr, ptn;
			int posx, posy, j;
			posx = posy = 0;
			j= 0;
			// Each map row of map_dmg_ptn_tbl gives the damaging pattern range in columns 0 and 1,
			// and column 2 is passed to map_ptn_no_get. A -1 in column 0 disables damage.
			dmgChr = gctrl_map_png_idx_get(app);
				ptn = -1;
				if(dmgChr != -1 && map_dmg_ptn_tbl[dmgChr, 0] != -1)
				{
					if(app.sys_save[KEY_DIR_16] == 0)
					{		///	ドット
						// Cell mode tests the single cell under the player, except while
						// scr_flg[KEY_DIR_23] is 2.
						ptn = map_ptn_no_get(app, app.gchr_x [app.plyIdx], app.gchr_y [app.plyIdx], map_dmg_ptn_tbl[dmgChr, 2]);
						if(ptn >= map_dmg_ptn_tbl[dmgChr, 0] && ptn <= map_dmg_ptn_tbl[dmgChr, 1] && app.scr_flg[KEY_DIR_23] != 2)
						{
							j = 1;
							posx = app.gchr_x [app.plyIdx] / 60;
							posy = app.gchr_y [app.plyIdx] / 60;
						}
					}else
					{
						// The other mode probes four points in a 2 by 2 pattern. i % 2 adds 0 or
						// KEY_DIR_15 to x, and i / 2 adds 0 or KEY_DIR_6 to y. The first damaging
						// point records its cell, its coordinates divided by 60.
						for(i = 0; i < 4; i++)
						{
							ptn = map_ptn_no_get(app, app.gchr_x [app.plyIdx] + KEY_DIR_16 - KEY_DIR_1 + (i % 2)* KEY_DIR_15, app.gchr_y [app.plyIdx] + KEY_DIR_ANA_ALL - KEY_DIR_1 + (i / 2)* KEY_DIR_6, map_dmg_ptn_tbl[dmgChr, 2]);
							if(ptn >= map_dmg_ptn_tbl[dmgChr, 0] && ptn <= map_dmg_ptn_tbl[dmgChr, 1])
							{
								j = 1;
								posx = (app.gchr_x [app.plyIdx] + KEY_DIR_16 - KEY_DIR_1 + (i % 2)* KEY_DIR_15) / 60;
								posy = (app.gchr_y [app.plyIdx] + KEY_DIR_ANA_ALL - KEY_DIR_1 + (i / 2)* KEY_DIR_6) / 60;
								break;
							}
						}
					}
				}

				if(j != 0)
				{
					// A yuka_dam_ptn of -1 means no damage is recorded. On success, party_dmg with
					// KEY_DIR_1 plays the sound and effect and records the cell, so standing still
					// does not repeat it.
					if(app.yuka_dam_ptn == -1)
					{
						if(party_dmg(app, -1, KEY_DIR_1) != 0)
						{
							snd_req_sub(app, KEY_DIR_2, 1);
							efe_set(app, 1, 1, 1, 2, 0);
							app.yuka_dam_ptn = (short)ptn;
							app.yuka_dam_posx = (short)posx;
							app.yuka_dam_posy = (short)posy;
						}
					}else
					{
						// With a record present, staying on the recorded cell does nothing and
						// leaving it clears the record. In cell mode, stepping onto another
						// damaging cell applies party_dmg 5 right away.
						j = 0;
						if(app.sys_save[KEY_DIR_16] == 0)
						{
							if(app.yuka_dam_posx == (app.gchr_x [app.plyIdx] / 60) && app.yuka_dam_posy == (app.gchr_y [app.plyIdx] / 60) && app.scr_flg[KEY_DIR_23] != 2) j = 1;
						}
						else
						{
							for(i = 0; i < 4; i++)
							{
								if(app.yuka_dam_posx == (app.gchr_x [app.plyIdx] + KEY_DIR_16 - KEY_DIR_1 + (i % 2)* KEY_DIR_15) / 60
								  && app.yuka_dam_posy == (app.gchr_y [app.plyIdx] + KEY_DIR_ANA_ALL - KEY_DIR_1 + (i / 2)* KEY_DIR_6) / 60)
								{
									j = 1;
									break;
								}
							}
						}
						if(j == 0)
						{
							app.yuka_dam_posx = -1;
							app.yuka_dam_posy = -1;
							app.yuka_dam_ptn = -1;
						}
						if(app.sys_save[KEY_DIR_16] == 0 && j == 0 && party_dmg(app, -1, 5) != 0)
						{
							snd_req_sub(app, KEY_DIR_2, 1);
							efe_set(app, 1, 1, 1, 2, 0);
							app.yuka_dam_ptn = (short)ptn;
							app.yuka_dam_posx = (short)posx;
							app.yuka_dam_posy = (short)posy;
						}
					}
				}
				else
				{
					// No damaging floor under the player clears the record.
					app.yuka_dam_ptn = -1;
					app.yuka_dam_posx = -1;
					app.yuka_dam_posy = -1;
				}

				// Reset every frame, so the check runs only when something above requests it.
				app.dmg_yuka_chk = 0;
		}
		return ret;
	}
}
