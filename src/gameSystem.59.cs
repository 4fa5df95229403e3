public partial class gameSystem {
/// <summary>
/// Per-thickness rows indexed by btl_mst_thk; the code reads only column 0 of a row, and uses it as
/// the row number into btl_mon_tag_thk_tbl.
/// </summary>
private short[][] btl_mon_thk_tbl;
/// <summary>
/// Each row is a run of pairs: an even entry is a percent threshold checked against a random roll,
/// and the odd entry after it is the tag thickness stored when that roll passes.
/// </summary>
private sbyte[][] btl_mon_tag_thk_tbl;
/// <summary>
/// Percent factors indexed by scr_flg[140] that scale the highest enemy level; a row value of 120
/// turns level 40 into 48.
/// </summary>
private int[] emy_lv_late;

/*****************************************************************************/
/*! 戦闘パートの構築を行う初期処理
	@param app
	@retval void
*/
/*****************************************************************************/
void pha_btl_ini2(GameLib app)
{
	int i;
	int wep_atk,wep_def;
	int skl_no;
	int cnt,r;
	int emy_no;
	int id, m_num;
	bool f;	//先攻
	int emy_lv;
	int total_atk, total_matk, total_matk2, total_def, total_mdef;
	int mp, mp_max;
	int mayose_no;
	long emy_hp;
	bool leader_flg = false;
	bool wlong_flg, big_flg;

	int flg;

	//総ステ計算＆予約要請
	narabi_chk(app);	//表示順に並び替え

	// Party characters are rebuilt only when the previous battle was not a mayose fight. Otherwise
	// the character count is cut back to the party size, so the enemies made below are appended
	// right after the party members still in the arrays.
	if(app.btl_mayose_next_btl_flg == 0){	//前回戦闘は寄せ戦闘ではない
		app.nor_atk_num = 1;		//通常攻撃するキャラの前後位置補正値初期化

		// The six party slots hold a character number, or -1 when empty; cnt is the battle
		// character index returned for that number.
		for(i = 0; i < 6; i++){
			skl_no = app.scr_hensu[1211 + i];
			if(skl_no != -1){
				cnt = btl_tidx_get(app, skl_no);

				total_atk	= app.scr_hensu[635 + skl_no] + app.scr_hensu[723 + skl_no] + app.scr_hensu[1097 + skl_no] + app.scr_hensu[1129 + skl_no];	//物理攻撃
				// Magic attack is kept twice because the 999 cap below clamps both copies
				// together.
				total_matk	= total_matk2 = app.scr_hensu[659 + skl_no] + app.scr_hensu[747 + skl_no] + app.scr_hensu[1121 + skl_no];								//魔法攻撃
				// wep_def keeps the uncapped defense sum. Equipment effect 74 halves that value
				// rather than the capped one.
				total_def	= wep_def = app.scr_hensu[651 + skl_no] + app.scr_hensu[731 + skl_no] + app.scr_hensu[1105 + skl_no] + app.scr_hensu[1137 + skl_no];											//物理回避
				total_mdef	=
					app.scr_hensu[  667 + skl_no] +
					app.scr_hensu[  739 + skl_no] +
					app.scr_hensu[ 1113 + skl_no];
				//回避は上限999にする
				if(total_def > 999){
					total_def = 999;
				}

				if(total_atk > 999){
					total_atk = 999;
				}
				if(total_matk > 999){
					total_matk = 999;
					total_matk2 = 999;
				}

				flg = 0;

				// A party member's area is set to its slot number only in the first stage of a
				// mayose sequence; later stages keep the area already stored.
				if(app.mayose_btl_chk == 0){
					app.btl_chr_area[cnt] = (short)i;
				}

				// Effect 74 moves half of the defense into attack. An uncapped defense of 800
				// becomes 400, and attack gains 400.
				if(soubi_kouka_chk_sub(app, cnt, 74, 3)!=0){
					total_def = wep_def = wep_def/2;
					total_atk += wep_def;
				}

				//ファイナルスラスト
				if(app.scr_hensu[675 + skl_no] >= 90 || app.scr_hensu[985 + skl_no] >= 90){
					wep_atk = get_equ_wep_atk(app, skl_no, 3, -1);
					if(total_atk*2 < wep_atk){
						wep_atk = total_atk*2 + (wep_atk-total_atk*2)/10;
					}

					flg = soubi_kouka_chk_sub(app, cnt, 242, 3);
			        if(flg != 0){
			            wep_atk += (wep_atk * flg / 100);
			        }

					total_atk += wep_atk;
				}

				// wep_atk is reused here as the armor bonus. Values of 170 and up at 683, and 170
				// to 179 at 755, index amr_def_tbl from 170.
				wep_atk = 0;
				if(app.scr_hensu[683 + skl_no] >= 170){
					wep_atk += amr_def_tbl[app.scr_hensu[683 + skl_no]-170];
				}
				if(app.scr_hensu[755+skl_no] >= 170 && app.scr_hensu[755+skl_no] < 180){
					wep_atk += amr_def_tbl[app.scr_hensu[755 + skl_no]-170];
				}

				// Same soft cap for the armor bonus. Defense 400 with armor 1000 gives 800 +
				// 200/10 = 820. Index 683 must stay within amr_def_tbl; a 755 value past it,
				// such as an accessory, adds nothing.
				if(total_def * 2 < wep_atk){
					wep_atk = total_def * 2 + (wep_atk - total_def * 2)/10;
				}

				total_def += wep_atk;

				id = chr_para_get(app, skl_no, 8);
				m_num = chr_para_get(app, skl_no, 6);
				mp_max = app.scr_hensu[579 + skl_no] + app.scr_hensu[715 + skl_no] + app.scr_hensu[891 + skl_no];
				mp = app.scr_hensu[571 + skl_no];

				// The negative value identifies the party member: character number 0 passes -1, 1
				// passes -2, and so on.
				btl_chr_make(app, 0, id, m_num, mp_max, mp,
					total_atk, total_def, total_matk, total_matk2, total_mdef,
					-(1 + skl_no), 0, app.scr_hensu[1201 + skl_no], 1, app.btl_chr_area[cnt],
					app.scr_hensu[899 + skl_no], 0);

				// Every _kp scale is kept equal to the live scale wherever a scale changes in this
				// method.
				app.btl_chr_scale[cnt, 0] =
				app.btl_chr_scale_kp[cnt, 0] =
				app.btl_chr_scale[cnt, 1] =
				app.btl_chr_scale_kp[cnt, 1] = 0.4f;

				app.btl_chr_scale[cnt, 2] =
				app.btl_chr_scale_kp[cnt, 2] = 1.0f;

				// Character numbers from 4 upward read their flip setting from scr_hensu starting
				// at 409, and a mirrored one gets a negative x scale.
				if(skl_no >= 4){
					if(hanten_otomo_chk(app.scr_hensu[(400 + 9) + (skl_no - 4)]) != 0){
						app.btl_chr_scale[cnt, 0] *= -1;	//左に反転
						app.btl_chr_scale_kp[cnt, 0] = app.btl_chr_scale[cnt, 0];
					}
				}else{
					app.btl_ply_zoku[cnt] = 0;	// 闇フラグ
				}
			}
		}

		// This runs after the whole party exists, so the brain setup sees every member.
		btl_brain_set(app);	//周囲の脳情報設定

		cnt = 0;
	}else{
		app.btl_chr_max = app.btl_ply_max;
		app.btl_chr_death = app.btl_ply_death;
	}

	// On a mayose retry of a stage already reached, the enemy group saved for that stage is
	// restored. A plain retry keeps the current group, and only a fresh battle rolls a new one.
	if(app.mayose_btl_retry_flg && app.mayose_btl_chk_keep >= app.mayose_btl_chk){
		for(i = 0; i < 4; i++){
			app.now_monster_group_tbl[i] = app.now_monster_group_keep_tbl[i, app.mayose_btl_chk];
		}
	}else if(app.btl_retry_flg == 0){	//再戦以外
		now_monster_set(app, app.scr_hensu[478]);		//エネミー構成取得
	}

	monster_set(app, app.scr_hensu[478]);				//モンスターを最終グループグローバルエリアに格納
	btl_mon_name_get(app, app.scr_hensu[478]);
	// Old area occupancy is cleared before either pass below places enemies.
	area_data_del(app, -1);		//エリアの配置情報クリア

	cnt = 0;
	m_num = 0;
	app.wlong_emy_num = 0;

	//現在の敵の数を把握
	for(i = 0; i < 4; i++){
		// m_num counts every slot that is not -1, including negative ids that the placement loop
		// skips.
		if(app.now_monster_group_tbl[i] != -1){
			m_num++;
		}
	}

	//ボス、ギミックかどうかチェック
	emy_lv = 0;
	app.leader_kouka = -1;
	app.middle_emy_flg = false;
	app.leader_emy_flg = app.emy_taru_iwa_flg = app.emy_heni_flg = app.big_emy_flg = false;
	for(i = 0; i < 4; i++){

		// In mayose fights the group is saved per stage, so that a retry can rebuild it through
		// the branch above.
		if(app.mayose_btl_flg){
			app.now_monster_group_keep_tbl[i, app.mayose_btl_chk] = app.now_monster_group_tbl[i];
		}

		if(app.now_monster_group_tbl[i] >= 0){
			mayose_no = 0;
			if(app.mayose_btl_flg){	//寄せ戦
				mayose_no = app.mayose_btl_chk;
			}

			// emy_no is the number of enemies placed so far, not the slot. A skipped monster never
			// advances cnt, so the next slot reuses the same enemy index.
			emy_no = cnt;

			if(app.btl_retry_flg == 0){	//再戦以外
				if(!app.mayose_btl_retry_flg || app.mayose_btl_chk_keep < app.mayose_btl_chk){
					//再戦フラグオフ＆寄戦リトライ状態じゃないようならば、配置情報初期化＆リーダーフラグ、神フラグ初期化
					app.kp_mon_set_area_tbl[emy_no, mayose_no] = (short)-1;
					app.kp_leader_emy_flg[emy_no, mayose_no] = false;
					app.kp_big_emy_flg[emy_no, mayose_no] = false;
					app.kp_kachin_emy_flg[emy_no, mayose_no] = false;
					app.kp_bom_emy_flg[emy_no, mayose_no] = false;
				}
			}

			// Scenario values below 150 use random or saved placement. Higher values use fixed
			// areas instead: slots 0 to 3 map to areas 6, 7, 9 and 10.
			if(app.scr_hensu[478] < 150){
				if(app.btl_retry_flg == 0 && (!app.mayose_btl_retry_flg || app.mayose_btl_chk_keep < app.mayose_btl_chk)){	//再戦以外

					//寄戦リトライじゃないようならば

					//モンスターの配置情報をセットしていく
					//中央エリアに空きがあるならモンスターを入れる！
					flg = 0;
					// A monster with no free area is dropped for this battle, and no enemy index
					// is used up for it.
					if(area_free_chk(app, app.monster_dat_tbl[emy_no][1], m_num, emy_no)==0){
						//空きがないので、モンスター配置情報取得ルーチン終了へ
						continue;
					}else{//モンスターを入れていく

						//ボスなら予約エリア
						if(app.monster_dat_tbl[emy_no][1] == 4){
							while(true){
								flg++;
								r = 6+srnd(app)%2;
								if(flg >= 100){
									break;
								}
								if(area_chr_chk(app, r, 1, -1)!=0 || area_chr_chk(app, r+3, 1, -1) != 0){
									continue;
								}
								if(((r - 6) % 3) == 0){
									if(area_chr_chk(app, 7, 1, 0) == 0 && area_chr_chk(app, 10, 1, 0) == 0){
										break;
									}else{
										continue;
									}
								}

								break;
							}
						//ギミックなら
						}else if(app.monster_dat_tbl[emy_no][1] == 3){
							// r never changes in this loop, so it either succeeds on the first
							// pass or runs until flg reaches 100.
							while(true){
								flg++;
								r = 10;
								if(flg >= 100){
									break;
								}
								if(area_chr_chk(app, r, 1, -1)!=0 || area_chr_chk(app, r+1, 1, -1) != 0){
									continue;
								}
								break;
							}

							//Grdかどうか
						}else if(cnt == 0){
							// The first placed enemy of any other type takes area 6 or 7 without
							// an occupancy check.
							r = 6+srnd(app)%2;

							//刺客ランダム
						}else if(app.monster_dat_tbl[emy_no][1] == 1){
							while(true){
								flg++;
								r = 6+srnd(app)%5;
								if(flg >= 100){
									break;
								}
								// Candidates are areas 6 to 10, and area 8 is rejected. Areas 6
								// and 9 are accepted only when the area to their right is also
								// empty.
								if(((r - 6) % 3) == 2){							//r = 8 だと刺客はまとわり不能placeだよん☆
									continue;
								}
								if(area_chr_chk(app, r, 1, -1)!=0){
									continue;
								}
								if(((r-6)%3) == 0){
									if(area_chr_chk(app, r+1, 1, 0) == 0){
										break;
									}else{
										continue;
									}
								}

								break;
							}

							//まといランダム
						}else if(app.monster_dat_tbl[emy_no][1] == 0){
							while(true){
								flg++;	//無限ループ防止
								r = 6+srnd(app)%5;
								if(flg >= 100){
									break;
								}
								if(((r - 6) % 3) == 2){
									continue;
								}
								if(area_chr_chk(app, r, 1, -1)!=0){
									continue;
								}
								// For areas 7 and 10, the area to the left is checked with
								// arguments 1 and 3 before it is accepted.
								if(((r-6)%3) == 1){	//中央なら追加で、左右区間は埋まっていないか
									if(area_chr_chk(app, r-1, 1, 1) == 0 && area_chr_chk(app, r-1, 1, 3) == 0){
										break;
									}else{
										continue;
									}
								}
								break;
							}
						//ランダム
						}else{
							while(true){
								flg++;	//無限ループ防止
								r = 6+srnd(app)%5;
								if(flg >= 100){
									break;
								}
								if(((r - 6) % 3) == 2){
									continue;
								}
								if(area_chr_chk(app, r, 1, -1) != 0){
									continue;
								}
								break;
							}
						}

						// A lone enemy in slot 0 is forced to area 10. This override comes before
						// the failure check, so a failed search still drops the monster.
						if(m_num <= 1 && i == 0){				//敵が一体のみ
							r = 10;
						}

						if(flg >= 100){
							continue;
						}
					}
				}else{
					// The retry path reads the placement saved for this mayose stage. A negative
					// value means the monster was never placed, and it is skipped again.
					if(app.mayose_btl_flg){
						app.mon_set_area_tbl[emy_no] = app.kp_mon_set_area_tbl[emy_no, mayose_no];
					}

					//初期配置情報がある場合は、リトライようグローバルから取得。
					if(app.mon_set_area_tbl[emy_no] < 0){
						continue;
					}else{
						r = app.mon_set_area_tbl[emy_no];
					}
				}
			}else{//宿敵

				//中央
				int[] aryTbl = {0,1,3,4,6,7};
				r = 6+aryTbl[i];
			}

			app.big_emy_flg2 = false;
			app.big_emy_flg = false;
			app.mon_set_area_tbl[emy_no] = (short)r;

			// Column 2 is a percent applied to the default size. 120 with a default of 0.5 gives
			// 0.6. Enemy character slots start at btl_ply_max.
			app.btl_chr_scale[emy_no+app.btl_ply_max, 0] = app.monster_dat_tbl[emy_no][2] * btl_mon_def_size_get(app, emy_no, 0) / 100.0f;
			app.btl_chr_scale[emy_no+app.btl_ply_max, 1] = app.monster_dat_tbl[emy_no][2] * btl_mon_def_size_get(app, emy_no, 1) / 100.0f;
    		app.btl_chr_scale[emy_no+app.btl_ply_max, 2] = 1.0f;

			area_emy_idx_set(app, r, emy_no+app.btl_ply_max, app.monster_dat_tbl[emy_no][1]);

			if(app.btl_retry_flg == 0){			//再戦以外
				if(!app.mayose_btl_retry_flg || app.mayose_btl_chk_keep < app.mayose_btl_chk){
					// Fresh placements are saved per stage, so that retries reproduce the same
					// layout.
					app.kp_mon_set_area_tbl[emy_no, mayose_no] = app.mon_set_area_tbl[emy_no];
				}
			}

			//リーダー化。
			if(app.btl_esc_flg && app.scr_hensu[1] >= 60 && app.now_monster_group_tbl[i] != 999 && leader_flg == false){		//逃げれるタイプのシーンで、レベル60以上ならば
				//設定されたまわりこみ率で、リーダーor神化フラグオン
				r = 0;

				big_flg = wlong_flg = false;

				if(r != -1){

					if(app.btl_retry_flg == 0){			//再戦以外
						if(!app.mayose_btl_retry_flg || app.mayose_btl_chk_keep < app.mayose_btl_chk){
							//リトライやない。
							if(srnd(app)%100 < soubi_kouka_chk(app, -1, 85)){
								wlong_flg = true;
							}
						}
					}

					//一度に２体は神にはならん
					flg = 35;
					if(app.scr_flg[140] >= 3){
						flg -= 5;
					}
					// A retry does not roll again. It reuses the saved per-stage flag, so the same
					// enemy is upgraded again.
					if((srnd(app)%flg <= r && app.btl_retry_flg == 0 && (!app.mayose_btl_retry_flg || app.mayose_btl_chk_keep < app.mayose_btl_chk))
						|| ((app.btl_retry_flg != 0 || app.mayose_btl_retry_flg && app.mayose_btl_chk_keep >= app.mayose_btl_chk)
						&& app.kp_big_emy_flg[emy_no, mayose_no]) || wlong_flg || big_flg){
						leader_flg = true;

						flg = 0;
						if(!big_flg || app.kp_big_emy_flg[emy_no, mayose_no] || wlong_flg){

							// The upgraded enemy lowers the escape counter, gets the 4194304 bit
							// that the stat pass below checks, gets a red tint and is enlarged: 5%
							// for types 1 to 4, and 10% for any other type.
							app.btl_short_cut_num -= 5;		//すぐ逃げられないー

							app.btl_chr_flg2[emy_no+app.btl_ply_max] |= 4194304;

			    			app.btl_chr_col[emy_no+app.btl_ply_max, 0] = 1.0f;
			    			app.btl_chr_col[emy_no+app.btl_ply_max, 1] = 0.35f;
			    			app.btl_chr_col[emy_no+app.btl_ply_max, 2] = 0.35f;

							if(app.monster_dat_tbl[emy_no][1] == 1){	//刺客なら通常時より大きく
								app.btl_chr_scale[emy_no+app.btl_ply_max, 0] *= 1.05f;
								app.btl_chr_scale[emy_no+app.btl_ply_max, 1] *= 1.05f;

							}else if(app.monster_dat_tbl[emy_no][1] == 4 || app.monster_dat_tbl[emy_no][1] == 3){
								app.btl_chr_scale[emy_no+app.btl_ply_max, 0] *= 1.05f;
								app.btl_chr_scale[emy_no+app.btl_ply_max, 1] *= 1.05f;

							}else if(app.monster_dat_tbl[emy_no][1] == 2){
								app.btl_chr_scale[emy_no+app.btl_ply_max, 0] *= 1.05f;
								app.btl_chr_scale[emy_no+app.btl_ply_max, 1] *= 1.05f;
							}else{
								app.btl_chr_scale[emy_no+app.btl_ply_max, 0] *= 1.10f;
								app.btl_chr_scale[emy_no+app.btl_ply_max, 1] *= 1.10f;
							}

							app.big_emy_flg = true;
							app.emy_heni_flg = true;
		                  	app.kp_big_emy_flg[emy_no, mayose_no] = true;
						}
					}
				}
			}

			// The scale is saved only after any enlargement, so the kept value includes it.
			app.btl_chr_scale_kp[emy_no+app.btl_ply_max, 0] = app.btl_chr_scale[emy_no+app.btl_ply_max, 0];
			app.btl_chr_scale_kp[emy_no+app.btl_ply_max, 1] = app.btl_chr_scale[emy_no+app.btl_ply_max, 1];
			app.btl_chr_scale_kp[emy_no+app.btl_ply_max, 2] = app.btl_chr_scale[emy_no+app.btl_ply_max, 2];

			// emy_lv here tracks the highest btl_emy_lv among placed enemies. It is reused with
			// other meanings further down.
			if(emy_lv < app.btl_emy_lv[cnt]){
				emy_lv = app.btl_emy_lv[cnt];
			}

			cnt++;
		}
	}

	//宝箱数0
	app.takara_num = 0;

	// The escape counter rises by party size minus placed enemies, so 4 against 3 adds 1, and 3
	// against 4 subtracts 1.
	app.btl_short_cut_num += (short)(app.btl_ply_max-cnt);		//攻撃回数に応じて逃走成功率をあげる。

	cnt = 0;
	for(i = 0; i < 6; i++){
		// Only character numbers below 4 add to the level sum, each counting its stored value plus
		// 1. The result is then integer-divided by the player count, so 20 and 31 over two players
		// gives 25.
		if(app.scr_hensu[1211 + i] != -1 && app.scr_hensu[1211 + i] < 4){
			cnt += app.scr_hensu[899 + app.scr_hensu[1211 + i]] + 1;
		}
	}
	app.btl_chr_lv_ave = (short)(cnt/player_num_get(app));	//味方の平均レベルを出しておく

	app.btl_emy_max_lv = (short)(emy_lv*emy_lv_late[app.scr_flg[140]] / 100);		//一番高いレベル

	// The level difference is added only in escapable, non-mayose battles with save flag 45 bit 0
	// set, so average 50 against maximum 48 adds 2. Any other battle resets the counter to 0,
	// which discards the changes made above.
	if(app.btl_esc_flg && (app.sys_save[45] & 0x01) != 0 && app.mayose_btl_flg == false){	//逃げられるタイプかつシステムの逃げ率強化が開いている時は……
		app.btl_short_cut_num += (short)(app.btl_chr_lv_ave - app.btl_emy_max_lv);
	}else{
		app.btl_short_cut_num = 0;
	}

	app.fast_emy_num = 0;

	for(i = 0; i < 4; i++){
		//配置できたモンスターから、初期ステ設定を行う
		if(app.now_monster_group_tbl[i] >= 0){
			// The code takes btl_chr_max-1 as the character just made, so this index walks the
			// enemies in creation order. An unplaced index blocks each later slot that maps to it.
			if(app.mon_set_area_tbl[app.btl_chr_max-app.btl_ply_max] >= 0){

				emy_no = app.btl_chr_max-app.btl_ply_max;

				emy_hp		= app.monster_dat_tbl[emy_no][6];		//HP
				// These locals are reused: wep_def holds MP, skl_no holds column 12, cnt holds the
				// area, and emy_lv next holds the type.
				wep_def	= app.monster_dat_tbl[emy_no][7];		//MP
				skl_no		= app.monster_dat_tbl[emy_no][12];	//指令
				cnt			= app.mon_set_area_tbl[emy_no];			//いち

				int big_size;
				int big_ups;
				int big_upa;
				int big_upm;
				int big_upd;

				emy_lv		= app.monster_dat_tbl[emy_no][1];		//タイプ

				if(m_num <= 1 && i == 0 && emy_lv != 8){	//敵一体ならば必ず威圧可能エリアへ
					cnt			= 10;
				}

				// These are percent multipliers. big_upm scales HP, big_ups scales MP, big_upd
				// scales columns 8 and 10, big_upa scales columns 9 and 11, and big_size scales
				// column 12.
				big_size = 100;
				big_ups = big_size;
				big_upm = big_size;
				big_upa = big_size;
				big_upd = big_size;

				int badLvDiff;
				badLvDiff = btl_mon_stat_uwanose_chk(app, app.monster_dat_tbl[emy_no][1], app.now_monster_group_tbl[i]);
				// Difficulty mode 0 feeds both MP and HP, mode 1 feeds column 12 and big_upa, and
				// mode 2 feeds big_upd. A mode result of 150 makes that multiplier 150.
				big_ups = big_ups * btl_nanido_param_get(app, app.monster_dat_tbl[emy_no][3], 0, badLvDiff) / 100;
				big_size = big_size * btl_nanido_param_get(app, app.monster_dat_tbl[emy_no][3], 1, badLvDiff) / 100;

				big_upm = big_upm * btl_nanido_param_get(app, app.monster_dat_tbl[emy_no][3], 0, badLvDiff) / 100;
				big_upa = big_upa * btl_nanido_param_get(app, app.monster_dat_tbl[emy_no][3], 1, badLvDiff) / 100;
				big_upd = big_upd * btl_nanido_param_get(app, app.monster_dat_tbl[emy_no][3], 2, badLvDiff) / 100;

				big_upd = big_upd * 100 / 100;
				big_upa = big_upa * 100 / 100;

				// The mask is 4194304 plus 16777216. The upgraded enemy gets triple HP and double
				// MP and stats, with column 12 cut to 75%, and type 0 becomes type 1. Only the
				// other bit gives 75% of big_upa and double column 12.
				if((app.btl_chr_flg2[emy_no + app.btl_ply_max] & 20971520) != 0){

					if((app.btl_chr_flg2[emy_no + app.btl_ply_max] & 4194304) != 0){
						big_ups = big_ups * 200/100;
						big_size = big_size * 75 /100;
						big_upm = big_upm * 300 / 100;
						big_upa = big_upa * 200 / 100;
						big_upd = big_upd * 200 / 100;

						if(emy_lv == 0){//〃の時は刺客に
							emy_lv = 1;
						}
					}else{
						big_upa = big_upa * 75 /100;
						big_size = big_size * 200 / 100;
					}
				}

				// This replaces every multiplier set above, including the upgrade scaling, with
				// 100 plus 8 per point of scr_hensu[270]; 2 gives 116.
				if(app.scr_flg[142] != 0 && app.scr_hensu[478] != 216){
					big_size = big_ups = big_upm = big_upa = big_upd = 100;

					big_size = big_size + (app.scr_hensu[270] * 8);
					big_upa = big_upa + (app.scr_hensu[270] * 8);
					big_upm = big_upm + (app.scr_hensu[270] * 8);
					big_upd = big_upd + (app.scr_hensu[270] * 8);
					big_ups = big_ups + (app.scr_hensu[270] * 8);
				}

				//処刑モードの時はパ～フェクトにする☆
				if(app.scr_hensu[478] == 999){
					big_ups = big_upa = big_upm = big_size = 100;
					if(emy_hp == 0){
						emy_hp = 9999999;
					}
				}

				// HP uses long arithmetic because emy_hp is a long. With 2000000 it becomes 20000
				// times the table value.
				if(app.scr_flg[29] != 0 && app.scr_hensu[478] >= 1 && app.scr_hensu[478] < 50){
					big_ups = big_size = 1000000;

					big_upm = 2000000;
					big_upa = 10000;
					big_upd = 100000;
				}

				// Column 9 is scaled by big_upa, so forcing 100 keeps a -1 entry at -1 instead of
				// turning it into -2 or lower.
				if(app.monster_dat_tbl[emy_no][9] == -1){
					big_upa = 100;
				}

				mon_zukan_set(app, app.now_monster_group_tbl[i], 1);	//図鑑フラグを見つけたフラグにする

				// Only the low 8 bits of column 0 decide mirroring, and a negative entry passes
				// -1.
				if(hanten_emy_chk(app.monster_dat_tbl[emy_no][0] >= 0? app.monster_dat_tbl[emy_no][0] & 255 : -1) != 0){
					app.btl_chr_scale[emy_no+app.btl_ply_max, 0] *= -1;	//左に反転
				}

				app.btl_chr_scale_kp[emy_no+app.btl_ply_max, 0] = app.btl_chr_scale[emy_no+app.btl_ply_max, 0];
				app.btl_chr_scale_kp[emy_no+app.btl_ply_max, 1] = app.btl_chr_scale[emy_no+app.btl_ply_max, 1];
				app.btl_chr_scale_kp[emy_no+app.btl_ply_max, 2] = app.btl_chr_scale[emy_no+app.btl_ply_max, 2];

				btl_chr_make(app, 1,
					(int)(emy_hp * big_upm / 100), (int)(emy_hp * big_upm / 100),
					wep_def * big_ups / 100, wep_def * big_ups / 100,
					app.monster_dat_tbl[emy_no][8] * big_upd / 100,
					app.monster_dat_tbl[emy_no][9] * big_upa / 100,
					app.monster_dat_tbl[emy_no][10] * big_upd / 100,
					(app.monster_dat_tbl[emy_no][11] * big_upa / 100) * 100/100,
					skl_no * big_size / 100,
					app.monster_dat_tbl[emy_no][0], 0, 0, emy_lv, cnt,
					app.monster_dat_tbl[emy_no][3], app.monster_dat_tbl[emy_no][20]);

				// Slot 3 of steal_end_chk is marked done for every enemy without the upgrade bit.
				if((app.btl_chr_flg2[app.btl_chr_max-1] & 4194304) == 0){
					app.steal_end_chk[app.btl_chr_max-1-app.btl_ply_max][3] = true;
				}

				// The area is registered again because cnt may have been moved to area 10 above.
				area_emy_idx_set(app, cnt, app.btl_chr_max-1, app.monster_dat_tbl[emy_no][1]);

				app.btl_emy_no[emy_no] = app.now_monster_group_tbl[i];	//戦闘データのリスト番号

				// Column 19 is a one-based table number, where 0 means none; the call receives it
				// zero-based.
				emy_lv = app.monster_dat_tbl[emy_no][19]-1;	//必殺技テーブルNo.取得

				if(app.monster_dat_tbl[emy_no][19] == 0)
				{
					//必殺技テーブルＮｏ.なし
				}else{
					monster_skill_tbl_set(app, emy_no, emy_lv, 5);		//必殺技テーブル組み込み
				}

				// Column 20 bit 256 marks a box-type enemy. Its speed is parked in takara_spd and
				// its agility is set to 0, which stops its turn timer.
				if((app.monster_dat_tbl[emy_no][20] & 256) != 0){

					if(app.btl_emy_no[emy_no] < 999 || app.btl_emy_no[emy_no] >= 160){

						if(app.btl_emy_no[emy_no] != 999){
							get_kibako_item_set(app, emy_no);					//宝箱アイテム設定
						}else{
							app.takara_kara_flg[emy_no] = true;			//カラである
						}
					}

					btl_emy_animation_req(app.btl_chr_max-1-app.btl_ply_max, 6, 0.0f, 0);	//たるモードにして、時間カウント増加をとめる
					app.takara_spd[emy_no] = app.btl_chr_agl[app.btl_chr_max-1];
					app.btl_chr_agl[app.btl_chr_max-1] = 0;
					app.takara_num++;
					app.emy_taru_iwa_flg = true;	//たる鉄岩フラグオン
				}

				app.btl_mst_thk[emy_no] = (short)app.monster_dat_tbl[emy_no][18];	//魔物の厚さ

				r = 0;
				// The pair walk has no bound. A row needs a threshold that every roll passes, such
				// as 100 for rolls of 0 to 99. Thresholds 30 and 100 with roll 45 pick the second
				// pair's tag.
				while(true){
					skl_no = btl_mon_tag_thk_tbl[btl_mon_thk_tbl[app.btl_mst_thk[emy_no]][0]][r];

					if(srnd(app) % 100 < skl_no){
						break;
					}else{
						r += 2;
					}
				}

				app.btl_mst_tag_thk[emy_no] = btl_mon_tag_thk_tbl[btl_mon_thk_tbl[app.btl_mst_thk[emy_no]][0]][r+1];

				//モンスター基本データの、属性フラグ・タグ…を設定する
				app.btl_mst_zoku[emy_no] = (sbyte)app.monster_dat_tbl[emy_no][4];

				//魔物の先天スキル取得
				jskill_chk(app, emy_no+app.btl_ply_max, 1);

				app.btl_mst_max++;			//敵数情報追加

				//このルーチンで、配置が決定したモンスター数を格納する
				app.fast_emy_num++;
			}
		}
	}


	efe_pos_hosei_data_init(app, -1);		//エフェクト再生座標補正値初期化

	// The mode is scr_hensu[269]*3 + scr_hensu[270], so 3 and 2 give 11. Mode 1 raises every
	// enemy's parameters, and mode 11 sets flag 262144 on each enemy.
	if(app.scr_flg[142] != 0){
		if(app.scr_hensu[269] * 3 + app.scr_hensu[270] == 1){
			for(i = app.btl_ply_max; i < app.btl_chr_max; i++){
				para_all_up_set(app, i, KEY_DIR_11, 0);
			}
		}else if(app.scr_hensu[269] * 3 + app.scr_hensu[270] == 11){
			for(i = app.btl_ply_max; i < app.btl_chr_max; i++){
				app.btl_chr_flg2[i] |= 262144;
			}
		}
	}

	btl_chr_pos_set(app);			//操作キャラ・モンスターの座標情報割り出し

	obj_size_set(app);				//攻撃対象に選択されたキャラが見えやすいよう大きく調整する

	btl_cam_alpha_tra_reset(app, 0);

	que_tbl_fset(app, 0, 0, app.btl_chr_max);		//行動順テーブル初期化

	// Starting time is the mean agility of the first and last characters in queue order. With 80
	// and 40 it is 60, so every count starts at 2400.
	app.btl_act_stn_time = (short)((app.btl_chr_agl[app.btl_act_que_tbl[0]] + app.btl_chr_agl[app.btl_act_que_tbl[app.btl_chr_max-1]])/2);

	cnt = 0;
	for(;cnt < app.btl_chr_max; cnt++){
		app.btl_act_que_time_cnt[cnt] =  app.btl_act_stn_time * 40;

		// This discarded draw advances the random sequence once per character, so removing it
		// changes every later roll.
		srnd(app);
	}

	//先攻かどうか
	f = false;

	// Without item or equipment help the preemptive chance is 10 in 100, plus 2 per item 391.
	// Effect 2 can force r = cnt + 1, which guarantees it, and effect 229 rules out the ambush
	// branch.
	cnt = srnd(app)%100;

	if(app.btl_esc_flg && app.btl_retry_flg == 0 && app.btl_mayose_next_btl_flg == 0 && app.btl_short_cut_num < 16)
	{
		r = 10 + get_have_item_num(app, 391, 1)*2;
		if(srnd(app)%100 < soubi_kouka_chk(app, -1, 2)){
			r = cnt + 1;
		}

		if(soubi_kouka_chk(app, -1, 229) != 0){
			f = true;
		}
	}
	else
	{
		// With r at -200 a fresh roll can take neither special branch.
		r = -200;
	}

	// Retries always take the else branch above, so r is -200. A cnt of -201 repeats the
	// preemptive start, and -199 falls inside the ambush window.
	if(app.btl_retry_flg != 0){
		if (app.sensei_flg) {
		    cnt = r-1;
		}else if(app.fuiuchi_flg) {
		    cnt = r+1;
		}
	}

	if(cnt < r){
		btl_que_tbl_set(app, 1);
		btl_msg_log_set(app, GTEXT.TEXT.no1478, GTEXT.TEXT.no1479, 40);
		app.sensei_flg = true;		//一瞬待つー
		app.sensei_msg_wait = 40;
	}else if(cnt < r+5 && app.big_emy_flg == false && player_num_get(app) >= 3 && app.scr_flg[140] != 0 && !f){
		btl_que_tbl_set(app, 2);
		btl_msg_log_set(app, GTEXT.TEXT.no1480, GTEXT.TEXT.no1481, 40);
		app.fuiuchi_flg = true;		//一瞬待つー
		app.sensei_msg_wait = 40;
	}else{
		btl_que_tbl_set(app, 0);
	}


	for(cnt = 0; cnt < 4; cnt++){
		//パーティがいる
		if(app.scr_hensu[1211 + cnt] != -1){
			if(app.btl_mayose_next_btl_flg == 0){	//前回戦闘が寄戦ではない
				jskill_chk(app, cnt, 1);

				//粉チェック
		        flg = soubi_kouka_chk_sub(app, cnt, 82, 1);
		        if(flg != 0){
					// These entry bonuses apply only at the start of a sequence, not when
					// continuing from a mayose fight. Effect 83 clears the time count set above.
					app.btl_chr_flg[cnt] |= 33554432;
		        }

				if(get_have_item_num(app, 381, 1) > 0){
					wep_heat_gauge_add(app, cnt, 1);
				}

		        flg = soubi_kouka_chk_sub(app, cnt, 320, 1);
		        if(flg != 0){
					wep_heat_gauge_add(app, cnt, flg);
		        }

		        flg = soubi_kouka_chk_sub(app, cnt, 83, 1);
		        if(flg != 0){
					app.btl_act_que_time_cnt[cnt] = 0;
		        }
			}

			if(app.scr_flg[142] != 0){
				// The same mode number as the enemy setup picks status 15 for mode 5 and status 9
				// for mode 4.
				if(app.scr_hensu[269] * 3 + app.scr_hensu[270] == 5){
					kyoutuu_stat_set(app, cnt, 15, 0, 100, 0, 0);
				}else if(app.scr_hensu[269] * 3 + app.scr_hensu[270] == 4){
					kyoutuu_stat_set(app, cnt, 9, 0, 100, 0, 0);
				}
			}

			// HP counts as low when it is below one fifth of the maximum and not 0. With a maximum
			// of 500, HP 99 qualifies and 100 does not.
			if((app.btl_chr_stat[cnt] & 48896)!=0
				|| (app.btl_chr_hp[cnt] != 0 && app.btl_chr_hp[cnt] < app.btl_chr_hp_max[cnt]/5)){
				btl_animation_req(app.scr_hensu[1211 + cnt], 4, 0.0f, 0, 0);
				btl_n_animation_req(app, app.scr_hensu[1211 + cnt], 4, 0.0f, 0);
			}
		}
	}


	app.result_start_flg = false;		//リザルト起動フラグ
	app.btl_menu_move_time = app.btl_menu_move_time2 = 0;		//ちょっとだけ待ちができる


	app.btl_pha = 0;

	// A counter of 16 or more skips the fight. Every enemy is set dead, rewards and box state are
	// cleared, and phase 5 is used.
	if(app.btl_short_cut_num >= 16){
		//逃走成功！
		btl_data_ini(app);		//とりあえず使いそうなら、戦闘アニメーション枠作って

		for(cnt = app.btl_ply_max; cnt < app.btl_chr_max; cnt++){
			btl_death_set(app, cnt, 1);

			app.btl_chr_flg[cnt] &= ~32;
			app.btl_chr_flg3[cnt] &= ~32;
		}

		app.btldeathTime = 0;			//戦闘終了までの時間をクリア

		shared_data.btl_scr_ofs_x = 0;		//画面揺れ初期化
		shared_data.btl_scr_ofs_spd = 0;

		app.btl_pha = 5;		//演出フェーズではなく、逃走フェーズに

		btl_msg_log_clear(app);		//戦闘終了時は表示されているメッセージをクリアしておく(レベルアップ等の時間)

		app.kibako_set_flg = false;		//宝箱アニメ終了フラグ初期化
		app.kibako_open_flg = false;
		app.takara_num = 0;

		app.sftKeyChg2 = 0;
		app.get_exp_late = app.get_gold_late = app.get_exp_late2 = app.get_gold_late2 = 1;
	}

	app.sync_time = 80;				//敵グループ配置後→最初の操作の１フレームだけ戦闘クリックを無効にしちゃう
	app.command_ini_wait_time = 8;	//最初のコマンド画面の、タイトルが降りるまでの時間
	GSYS.res_unload_req_flg = 1;		//マップ関係のリソースを解放する
	// The drawing below shows the loading screen while the enemy group loads.
	app.gamPha = 77;

	//敵グループのロード開始を伝えて待つ
	__setColor(app, 0);
	_fillRect(0, 0, 960, 640);
	draw_now_loading(app, app.sysTim, b_icade_col_par_get());
}
}
