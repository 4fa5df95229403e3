/*
 * Runs two menu screens and a message log, each screen as a per-frame controller paired with a
 * draw routine that reads the same GameLib state. mayose_ctrl and tougijyou_ctrl turn key bits
 * (joyTrg, joyCnt, joyOldOffTrg) into cursor moves on selMnu, selEqu, selAsk or selGrp, and on a
 * confirmed choice write scr_hensu and scr_flg entries and return. mayose_draw and tougijyou_draw
 * rebuild the screen from those values, highlighting, dimming and disabling the same options the
 * controllers refuse. mayose_lv_min_get and mayose_lv_max_get give the level range that
 * mayose_ctrl wraps within. msg_rireki_set appends current messages to a 150-entry log that
 * msg_rireki_init clears and rireki_init scrolls.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class gameSystem
{
//************************ メニュー処理関係 *******************************


// タッチは間引き処理をしているのでキー確認動作用フラグ

// スカット道場情報
private short[][] map_monster_group_tbl;

// 闘技場情報テーブル

// 方式選択のカーソル初期値位置テーブル

// 闘技場メニューグループ名

// 闘技場のアイテム金額

// 闘技場の入場条件

// メニュー選択肢テーブル

// メニュー選択肢の答えテーブル

// スカット道場確認メニュー用文字列

//======================== スカット道場のコントロール ======================
//
private void mayose_ctrl( GameLib app)
{
	// Per-frame controller: a sub menu swallows input, otherwise selMnu 0 edits the level, 1 picks
	// one of three options and 2 asks yes/no, where yes writes the chosen result into
	// scr_hensu[1238] and leaves the screen.
	int i ;
	int flg = 0 ;
	int map_scat_code;

	int ply_x, ply_y ;
	// Player tile from pixel position by integer division, e.g. x 250 with a cell size of 32 gives
	// column 7.
	ply_x = app.gchr_x[(int)app.plyIdx] / app.map_cel_size ;
	ply_y = app.gchr_y[(int)app.plyIdx] / app.map_cel_size ;

	// スカット道場のモンスターデータ取得
	map_scat_code = monster_group_get( app, ply_x, ply_y, 1 );

	// Slot 0 is the fallback when monster_group_get gives a negative code or the pair in
	// map_mayose_dat_tbl starts with -1; only the even entry of each pair is read, and the slot
	// offsets scr_hensu 1396 (chosen level) and 1436 (range selector).
	int array_scat_code = 0;
	if(( map_scat_code >= 0 ) && ( map_mayose_dat_tbl[map_scat_code*2] != -1 )){
		array_scat_code = (int)map_mayose_dat_tbl[map_scat_code*2];
	}

	if( app.map_portal_pha == 0 ){
		app.cptDrw |= 0x400000 ;
	}

	// サブメニュー
	if( app.selSubMnu != 0 ){
		// While the sub menu is open nothing else is handled this frame; SELECT or the masked
		// release bits close it.
		if( ( ( app.joyTrg & _KEY_DIR_SELECT ) != 0 ) || ( ( app.joyOldOffTrg & 0x400000100L ) != 0 ) ){
			snd_req_sub( app, KEY_DIR_10, 1 ) ;
			app.selSubMnu = 0 ;
			return ;
		}

	} else {

		// Direct selection by key index runs only outside the yes/no step and while none of the
		// five listed held-key bits is set.
		if( ( app.selMnu != 2 ) && ( ( app.joyCnt & 0x00000001 ) == 0 ) && ( ( app.joyCnt & 0x00000008 ) == 0 ) && ( ( app.joyCnt & 0x00000040 ) == 0 ) && ( ( app.joyCnt & 0x00000080 ) == 0 ) && ( ( app.joyCnt & 0x00000400 ) == 0 ) ){
			// かーそる移動( UP/RIGHT/LEFT/DOWN )
			if( ( app.joyOldOffTrg & 0x7c000 ) != 0 ){
				app.selMnu = 0 ;
				// The key index becomes the level itself, with no clamp to the min/max helpers;
				// the sound plays only if it changed.
				i = get_sc_key_idx( app.joyOldOffTrg & 0x7c000 );
				if( app.scr_hensu[1396 + array_scat_code] != i ){
					app.scr_hensu[1396 + array_scat_code] = (short)i;
					snd_req_sub( app, KEY_DIR_9, 1 );
				}

			} else if( ( app.joyOldOffTrg & 0x380000L ) != 0 ){
				app.selMnu = 1 ;
				// Subtracting 5 makes the index from this key range line up with selEqu option
				// numbers.
				i = get_sc_key_idx( app.joyOldOffTrg & 0x380000L ) - 5 ;
				if( app.selEqu != i ){
					app.selEqu = i ;
					sel_ctrl_init( app, 1, app.selEqu, app.selMax );
					// In touch mode the sound is skipped and flg is set, so the selMnu 1 branch
					// below treats the touch as SELECT in the same frame; touching the already
					// selected option does the same.
					if( touch_mode == 0 ){
						snd_req_sub( app, KEY_DIR_9, 1 );

					} else {
						// サウンドタッチ間引き
						flg = 1 ;
					}

				} else {
					// サウンドタッチ間引き
					flg = 1 ;
				}
			}
		}

		// レベル選択
		if( app.selMnu == 0 ){

			// Back leaves the screen: when map_portal_pha is 0 scr_hensu 437/438 are set,
			// otherwise menu cursors are reset and gamPha returns to bk_gamPha.
			if( ( app.joyOldOffTrg & _KEY_DIR_SOFT1 ) != 0 ){
				// Back
				snd_req_sub( app, KEY_DIR_10, 1 ) ;
				shared_data.key_spr_not_draw = 0 ;
				if( app.map_portal_pha == 0 ){
					// 道場画面へ飛ばされた時
					app.scr_hensu[437] = 1 ;
					app.scr_hensu[438] = 0 ;

				} else {
					// メニューからで戻ってきた時
					shared_data.key_spr_not_draw = 0 ;

					app.map_portal_pha = 0 ;
					app.sftKeyChg = 2 ;
					app.sftKeyChg2 = 5;
					app.selEqu = 0 ;
					app.genCnt = 0 ;
					app.selOpt = 0 ;
					app.selMnu = 0 ;
					app.selSys = 0 ;
					app.selGrp = 0 ;
					app.gamPha = (short)app.bk_gamPha ;
				}

				app.not_flip_cnt = 1 ;

			}

			// Level decrement wraps below the minimum to max-1; e.g. with range 0..4, level 0
			// becomes -1 and then 4. The sound is played only if the value changed, which it never
			// does when min equals max-1.
			if( ( app.joyCnt & 0x00000080 ) != 0 ){
				i = app.scr_hensu[1396 + array_scat_code] ;
				app.scr_hensu[1396 + array_scat_code] -- ;
				if( app.scr_hensu[1396 + array_scat_code] < mayose_lv_min_get( app, array_scat_code ) ){
					app.scr_hensu[1396 + array_scat_code] = (short)( mayose_lv_max_get( app, array_scat_code ) - 1 ) ;
				}

				if( i != app.scr_hensu[1396 + array_scat_code] ){
					snd_req_sub( app, KEY_DIR_9, 1 ) ;
				}

			} else if( ( app.joyCnt & 0x00000040 ) != 0 ){
				i = app.scr_hensu[1396 + array_scat_code] ;
				app.scr_hensu[1396 + array_scat_code] ++ ;
				// Increment wraps at the exclusive maximum back to the minimum; with range 2..2
				// the level stays 2 and no sound plays.
				if( app.scr_hensu[1396 + array_scat_code] >= mayose_lv_max_get( app, array_scat_code ) ){
					app.scr_hensu[1396 + array_scat_code] = (short)mayose_lv_min_get( app, array_scat_code ) ;
				}

				if( i != app.scr_hensu[1396 + array_scat_code] ){
					snd_req_sub( app, KEY_DIR_9, 1 ) ;
				}

			} else if( ( app.joyTrg & 0x00000009 ) != 0 ){
				snd_req_sub( app, KEY_DIR_9, 1 ) ;
				app.selMnu = 1 ;
			}
		} else if( app.selMnu == 1 ){

			if( ( app.joyOldOffTrg & _KEY_DIR_SOFT1 ) != 0 ){
				// Back
				snd_req_sub( app, KEY_DIR_10, 1 ) ;
				shared_data.key_spr_not_draw = 0 ;
				if( app.map_portal_pha == 0 ){
					// 道場画面へ飛ばされた時
					app.scr_hensu[437] = 1 ;
					app.scr_hensu[438] = 0 ;

				} else {
					// メニューからで戻ってきた時
					shared_data.key_spr_not_draw = 0 ;

					app.map_portal_pha = 0 ;
					app.sftKeyChg = 2 ;
					app.sftKeyChg2 = 5;
					app.selEqu = 0 ;
					app.genCnt = 0 ;
					app.selOpt = 0 ;
					app.selMnu = 0 ;
					app.selSys = 0 ;
					app.selGrp = 0 ;
					app.gamPha = (short)app.bk_gamPha ;
				}

				app.not_flip_cnt = 1 ;
			}

			// 決定
			if( ( ( app.joyTrg & _KEY_DIR_SELECT ) != 0 ) || ( flg != 0 ) ){
				// Option 1 is always allowed; the other two need kakin_dat_get of at least 10,
				// otherwise the press is ignored silently, matching the dimmed options in
				// mayose_draw.
				if( ( app.selEqu == 1 ) || ( kakin_dat_get( app ) >= 10 ) ){
					snd_req_sub( app, KEY_DIR_10, 1 ) ;
					app.selMnu = 2 ;
					// The yes/no cursor keeps its previous selAsk value.
					sel_ctrl_init( app, 1, app.selAsk, 2 );
				}

			} else if( ( app.joyTrg & 0x00000009 ) != 0 ){
				snd_req_sub( app, KEY_DIR_9, 1 ) ;
				app.selMnu = 0 ;

			} else {
				// sel_ctrl returns the cursor after its own movement handling.
				app.selEqu = sel_ctrl( app );
			}

		} else if( app.selMnu == 2 ){
			// はい・いいえの選択
			if( ( app.joyCnt & 0x00000001 ) == 0 && ( app.joyCnt & 0x00000008 ) == 0 && ( app.joyCnt & 0x00000040 ) == 0 && ( app.joyCnt & 0x00000080 ) == 0 && ( app.joyCnt & 0x00000400 ) == 0 ){
				// Mask 49152 (0xC000) limits direct selection to the two answer keys.
				if( (app.joyOldOffTrg & 49152) != 0){
					i = get_sc_key_idx(app.joyOldOffTrg & 49152);
					if(app.selAsk != i){
						app.selAsk = i ;
						sel_ctrl_init( app, 1, app.selAsk, 2 );
						if( touch_mode == 0 ){
							snd_req_sub( app, KEY_DIR_9, 1 ) ;

						} else {
							// サウンドタッチ間引き
							flg = 1 ;
						}
					} else {
						// サウンドタッチ間引き
						flg = 1 ;

					}
				}
			}

			if( ( app.joyOldOffTrg & _KEY_DIR_SOFT1 ) != 0 || ( app.joyTrg & _KEY_DIR_SELECT ) != 0 || ( flg != 0 ) ){
				// Back
				if( ( app.joyOldOffTrg & _KEY_DIR_SOFT1 ) != 0 || app.selAsk == 0 ){
					// いいえ選択
					snd_req_sub( app, KEY_DIR_10, 1 ) ;
					app.selMnu = 1 ;
					sel_ctrl_init( app, 1, app.selEqu, 3 );

				} else {
					// はい選択
					snd_req_sub( app, KEY_DIR_10, 1 ) ;

					shared_data.key_spr_not_draw = 0 ;
					if( app.map_portal_pha == 0 ){
						// 道場画面へ飛ばされた時
						app.scr_hensu[437] = 1 ;
						app.scr_hensu[438] = 0 ;

					} else {
						// メニューからで戻ってきた時
						app.map_rewrite_flg = 1 ;
						efe_set( app, 22, 12, 0, 0, 0 );
						app.map_effect_mode = 1 ;
						snd_req_sub( app, KEY_DIR_16, 1 ) ;
					}

					// On yes, selEqu decides scr_hensu[1238]: 0 gives 220 plus the rock index, 1 a
					// random group member, 2 gives 226 plus the rock index; a rock index of -1
					// becomes 0, e.g. selEqu 2 with -1 stores 226.
					app.scr_flg[(int)198] = 1 ;
					if( app.selEqu == 0 ){
						// 岩配置の場合
						i = haichi_iwa_idx( app );
						if( i == -1 )
							i = 0 ;

						// 単体モンスター配置抽選Ⅱ用単体モンスターcod
						app.scr_hensu[1238] = (short)( 220 + i );

					} else if( app.selEqu == 1 ){
						// 雑魚モンスターの場合
						i = srnd( app ) % map_monster_group_tbl[map_scat_code].Length ;
						app.scr_hensu[1238] = (short)map_monster_group_tbl[map_scat_code][i ];

					} else {
						// 岩配置の場合
						i = haichi_iwa_idx( app );
						if( i == -1 )
							i = 0 ;

						// 単体モンスター配置抽選Ⅱ用単体モンスターcod
						app.scr_hensu[1238] = (short)( 226 + i );

					}

					// 道場以外の場合にスカットの場合に道場表示メニューへ飛ばす
					if( app.map_portal_pha != 0 ){
						// Set only when the screen was reached from a menu rather than by portal.
						app.scr_hensu[478] = 220 ;
					}

					app.not_flip_cnt = 1 ;
					return ;
				}

			} else {
				app.selAsk = sel_ctrl( app );
			}

		}
	}
}


//
//====================== スカット道場場の描画処理 ======================
//
private void mayose_draw( GameLib app )
{
	// s3/s4 are the two text lines per option, w/h their centre positions, and xx/yy/ww/hh the
	// option window rectangles; option 1 is taller and sits 10 higher.
	string[] s3 = { GTEXT.TEXT.no521, GTEXT.TEXT.no522, GTEXT.TEXT.no523 };
	string[] s4 = { GTEXT.TEXT.no524, GTEXT.TEXT.no525, GTEXT.TEXT.no526 };
	int[] w = { 165, 430, 695 };
	int[] h = { 290, 290, 290 };
	int[] xx = { 30, 310, 560 };
	int[] yy = { 272, 262, 272 };
	int[] ww = { 270, 240, 270 };
	int[] hh = { 80, 100, 80 };
	int i, sx, sy, flg ;

	// Same tile lookup and fallback as mayose_ctrl so both read the same level slot.
	int map_scat_code;
	int ply_x, ply_y ;
	ply_x = app.gchr_x[(int)app.plyIdx] / app.map_cel_size ;
	ply_y = app.gchr_y[(int)app.plyIdx] / app.map_cel_size ;

	// スカット道場のモンスターデータ取得
	map_scat_code = monster_group_get( app, ply_x, ply_y, 1 );

	int array_scat_code = 0;
	if(( map_scat_code >= 0 ) && ( map_mayose_dat_tbl[map_scat_code*2] != -1 )){
		array_scat_code = (int)map_mayose_dat_tbl[map_scat_code*2];
	}

	draw_menu_back( app );
	// ウィンドウ( 時間所持金表示部 )
	window_draw( app, 0, 0, 960, 70, 8, 0, 100, 100 );


	// ウィンドウ( メインメッセージ表示部 )
	sx = KEY_DIR_ANA_ALL ;
	sy = 84 ;
	window_draw( app, sx, sy, 860, 400, KEY_DIR_2, 0, 100, 100 ) ;

	// スカット道場の案内分表示
	sx = 90 ;
	sy = 112 ;
	window_draw( app, sx,	  sy,		 780, 200, KEY_DIR_18, 0, 100, 100);
	// はてなの移動パターン表示	
	window_draw( app, sx+210, sy+182, 300, 36, 131072, 0, 100, 100);
	// はてなの移動距離表示
	window_draw( app, sx+255, sy+18, 270, 28, 256, 0, 100, 100);

	// ウィンドウ３タイプ　スカット道場受付メニュー
	sx = KEY_DIR_ANA_ALL;
	sy = 84;
	for( i = 0 ; i < 3 ; i ++){
		int win_flg = 2048;
		int win_pha = 100 ;
		// Highlight follows selEqu only once focus has left the level row (selMnu at least 1).
		if( ( app.selMnu >= 1 ) && ( app.selEqu == i )){
			win_flg |= 0x00100000;
		}

		// 選択できない場合は薄く表示
		if( ( i != 1 ) && ( kakin_dat_get( app ) < 10 ) ){
			win_pha = KEY_DIR_ANA_ALL ;
		}

		if( ( i == 1 ) ||( kakin_dat_get( app ) >= 10 ) ){
			// The returned offset shifts the picture with the window when it is pressed.
			flg = draw_win_cur_area(app, sx + xx[i], sy + yy[i], ww[i], hh[i], win_flg, 3, win_pha, KEY_DIR_5 + i ) ;

		} else {
			flg = draw_win_cur_area(app, sx + xx[i], sy + yy[i], ww[i], hh[i], win_flg, 3, win_pha, 0 );
		}

		if( i != 1 ){
			// スカットの絵
			draw_ptn_sub2( app, 235, sx+xx[i]+140 + flg, sy+yy[i]+ 44 + flg, 66, 66, 0, 100, win_pha, 0, 0, 0, 0, 0, 0 );
		}
	}

	sx = 90 ;
	sy = 112 ;

	// Gauge mode 0 goes with selector value 100, the case whose range is 0..4.
	if( app.scr_hensu[1436 + array_scat_code] == 100 ){
		// はてなの移動パターン表示
		mayose_gauge_draw( app, (int)sx, (int)sy, 0, array_scat_code, app.scr_hensu[1396 + array_scat_code] ) ;
	} else {
		// はてなの移動パターン表示
		mayose_gauge_draw( app, (int)sx, (int)sy, 1, array_scat_code, app.scr_hensu[1396 + array_scat_code] ) ;
	}

	__setColor( app, 16777215 );

	// 選択中のレベルと案内を表示
	drawString_sub( app, GTEXT.TEXT.no527 + mayose_str[(int)app.scr_hensu[1396 + array_scat_code] ],	sx+210+150, sy+182+8, 1 ) ;
	drawString_sub( app, GTEXT.TEXT.no528,	sx+255+135, sy+18+4, 1 ) ;

	// メッセージを表示
	drawString_sub( app, GTEXT.TEXT.no529, 480, 10, 1 ) ;
	drawString_sub( app, GTEXT.TEXT.no530, 480, 38, 1 ) ;



	// 選択肢を表示
	sx = KEY_DIR_ANA_ALL ;
	sy = 84 ;
	setFont( 0, 18 );
	for( i = 0 ; i < 3 ; i ++){
		flg = 1 ;
		__setColor( app, 16777215 );
		// Grey for locked options is set after yellow, so a locked option is grey even when
		// selected.
		if( ( app.selMnu >= 1 ) && ( app.selEqu == i ) && ( app.selSubMnu == 0 ) ){
			__setColor( app, 16776960 );
		}

		if( ( i != 1 ) && ( kakin_dat_get( app ) < 10 ) ){
			__setColor( app, 0x888888 );
		}

		drawString_sub_key( app, s3[i], sx+w[i], sy+h[i],		flg, KEY_DIR_5 + i);
		drawString_sub_key( app, s4[i], sx+w[i], sy+h[i]+32-4,	flg, KEY_DIR_5 + i);
	}

	setFont( 0, 20 );

	// 時間表示用（黄色）所持金表示用（水色）
	menu_time_gold_draw(app, 251, 464, 0);

	// 共通パーティーステータス表示
	party_stat_draw( app, -1, -1, 0, 0, 0, 0, 0);


	// サブメニュー描画＆サブメニュー内のかーそる制御
	if( app.selMnu == 2 ){

		back_mesh_draw( app ) ;

		// The yes/no overlay chooses its question from menu_sel_str_tbl by the selected option.
		if( app.selEqu == 0 ){
			sel_window_draw( app, 5, 220, menu_sel_str_tbl[KEY_DIR_11], menu_sel_ans_str_tbl[KEY_DIR_11], 2, app.selAsk, 14 ,0, 0xffffff );

		} else if( app.selEqu == 1 ){
			sel_window_draw( app, 5, 220, menu_sel_str_tbl[KEY_DIR_12], menu_sel_ans_str_tbl[KEY_DIR_12], 2, app.selAsk, 14 ,0, 0xffffff );

		} else if( app.selEqu == 2 ){
			sel_window_draw( app, 5, 220, menu_sel_str_tbl[KEY_DIR_13], menu_sel_ans_str_tbl[KEY_DIR_13], 2, app.selAsk, 14 ,0, 0xffffff );

		}
	}

	// 上キーメニュー用メッセージ表示
	if( app.selSubMnu != 0 ){

		// 表示
		dialog_style_msg_draw( app, GTEXT.TEXT.no531, 34 );

	}
}


// モンスターグループのレベル表示最大数を返す
private int mayose_lv_max_get( GameLib app, int mayose_idx )
{
	// Exclusive upper bound for the level: selector 100 gives 5, KEY_DIR_ANA_ALL gives 4, anything
	// else 3.
	int now_lv_max = 0;

	if( app.scr_hensu[1436 + mayose_idx] == 100 ){
		now_lv_max = 5;

	} else if( app.scr_hensu[1436 + mayose_idx] == KEY_DIR_ANA_ALL ){
		now_lv_max = 4;

	} else {
		now_lv_max = 3;

	}

	return now_lv_max;
}


// モンスターグループのレベル表示最小値を返す
private int mayose_lv_min_get( GameLib app, int mayose_idx )
{
	// Inclusive lower bound, paired with the max helper: 100 gives levels 0..4, KEY_DIR_ANA_ALL
	// gives 1..3, anything else only 2.
	int now_lv_min = 0;

	if( app.scr_hensu[1436 + mayose_idx] == 100 ){
		now_lv_min = 0;

	} else if( app.scr_hensu[1436 + mayose_idx] == KEY_DIR_ANA_ALL ){
		now_lv_min = 1;

	} else {
		now_lv_min = 2;
	}

	return now_lv_min;
}


//******************************** 闘技場メニュー画面系 ********************

//============= 闘技場メニュー用カーソル制御 =============
private void tougijyou_ctrl( GameLib app )
{
	// State machine on selGrp: 0 picks a cup, 1 an opponent, 2 asks yes/no, 3 shows the
	// not-enough-coins message; confirming yes with enough coins writes the entry and returns.
	int i ;
	int flg = 0;

	app.cptDrw |= 0x40000 ;

	// 対戦カップ選択
	if( app.selGrp == 0 ){
		// かーそる移動( UP/RIGHT/LEFT/DOWN )
		if( ( app.joyCnt & 0x00000001 ) == 0 && ( app.joyCnt & 0x00000008 ) == 0 && ( app.joyCnt & 0x00000040 ) == 0 && ( app.joyCnt & 0x00000080 ) == 0 && ( app.joyCnt & 0x00000400 ) == 0 ){
			// In touch mode a touch sets flg instead of sounding, which the next block treats as
			// SELECT.
			if( ( app.joyOldOffTrg & 0x007c000 ) != 0 ){
				i = get_sc_key_idx( app.joyOldOffTrg & 0x007c000 );
				if( app.selEqu != i ){
					app.selEqu = i ;
					sel_ctrl_init( app, 0, app.selEqu, app.selMax );
					if( touch_mode == 0 ){
						snd_req_sub( app, KEY_DIR_9, 1 ) ;

					} else {
						// サウンドタッチ間引き
						flg = 1 ;
					}

				} else {
					// サウンドタッチ間引き
					flg = 1 ;
				}

			}
		}

		// 戻る
		if( ( app.joyTrg & _KEY_DIR_SOFT1 ) != 0 ){
			snd_req_sub( app, KEY_DIR_10, 1 ) ;
			// 99 goes into the slot that otherwise receives the chosen cup index, before leaving
			// the screen.
			app.scr_hensu[269] = 99 ;
			app.scr_hensu[437] = 1 ;
			app.scr_hensu[438] = 0 ;
			app.not_flip_cnt = 1 ;
			image_delete( app, KEY_DIR_SHARP );
			return ;

		}

		// 次のメニューへ
		if( ( ( app.joyTrg & _KEY_DIR_SELECT ) != 0 ) || ( flg != 0 ) ){
			// Cup 0 is always open; cup n needs scr_flg[122+(n-1)*3], e.g. cup 2 reads
			// scr_flg[125].
			if( ( app.selEqu == 0 ) || ( app.scr_flg[122 + ( app.selEqu - 1 ) * 3] != 0 ) ){
				snd_req_sub( app, KEY_DIR_10, 1 ) ;
				app.selGrp ++ ;
				app.selMnu = 0 ;
				sel_ctrl_init( app, 1, app.selMnu, 3 );
			}

		} else {
			app.selEqu = sel_ctrl( app );
		}

	// 対戦相手選択
	} else if( app.selGrp == 1 ){
		// かーそる移動
		if( ( ( app.joyCnt & 0x00000001 ) == 0 ) && ( ( app.joyCnt & 0x00000008 ) == 0 ) && ( ( app.joyCnt & 0x00000040 ) == 0 ) && ( ( app.joyCnt & 0x00000080 ) == 0 ) && ( ( app.joyCnt & 0x00000400 ) == 0 ) ){
			// This branch sounds on every change regardless of touch_mode.
			if( ( app.joyOldOffTrg & 0x001c000 ) != 0) {
				i = get_sc_key_idx( app.joyOldOffTrg & 0x001c000 );
				if( app.selMnu != i ){
					app.selMnu = i ;
					sel_ctrl_init( app, 1, app.selMnu, app.selMax );
					snd_req_sub( app, KEY_DIR_9, 1 ) ;

				} else {
					// サウンドタッチ間引き
					flg = 1 ;

				}
			}
		}

		// 戻る
		if( ( app.joyTrg & _KEY_DIR_SOFT1 ) != 0 ){
			snd_req_sub( app, KEY_DIR_10, 1 ) ;
			app.selGrp -- ;
			// The cup list is re-initialised with 4 entries when scr_flg[128] is set, else 3, the
			// same count tougijyou_draw shows.
			i = 4;
			if( app.scr_flg[128] == 0 ){
				i = 3;
			}
			sel_ctrl_init( app, 0, app.selEqu, i );

		// 決定ボタンが押されたとき
		} else if( ( ( app.joyTrg & _KEY_DIR_SELECT ) != 0 ) || ( flg != 0 ) ){
			// Opponent 0 is always open; opponent n of cup c needs scr_flg[KEY_ALL_WORK_IDX + c*3
			// + n-1], e.g. cup 1 opponent 2 reads offset 4.
			if( ( app.selMnu == 0 ) || ( app.scr_flg[KEY_ALL_WORK_IDX + ( (int)app.selEqu * 3 ) + ( app.selMnu - 1 )] != 0 ) ){
				snd_req_sub( app, KEY_DIR_10, 1 ) ;
				app.selGrp ++ ;
				app.selAsk = 0 ;
				sel_ctrl_init( app, 1, app.selAsk, 2);
			}

		} else {
			app.selMnu = sel_ctrl( app );

		}

	} else if( app.selGrp == 3 ){
		// 戻る
		if( ( ( app.joyTrg & _KEY_DIR_SELECT ) != 0 ) || ( ( app.joyOldOffTrg & _KEY_DIR_0 ) != 0 ) ){
			snd_req_sub( app, KEY_DIR_10, 1 ) ;
			app.sftKeyChg = 3 ;
			app.selGrp = 1 ;
			sel_ctrl_init( app, 1, app.selMnu, 3 );
			return ;

		}

	} else {
		// 選択肢確認メニュー
		if( ( ( app.joyCnt & 0x00000001 ) == 0 ) && ( ( app.joyCnt & 0x00000008 ) == 0 ) && ( ( app.joyCnt & 0x00000040 ) == 0 ) && ( ( app.joyCnt & 0x00000080 ) == 0 ) && ( ( app.joyCnt & 0x00000400 ) == 0 ) ){
			if( ( app.joyOldOffTrg & 0x0c000 ) != 0 ){
				i = get_sc_key_idx( app.joyOldOffTrg & 0x0c000 );
				if( app.selAsk != i ){
					app.selAsk = i ;
					sel_ctrl_init( app, 1, app.selAsk, 2 );
					if( touch_mode == 0 ){
						snd_req_sub( app, KEY_DIR_9, 1 ) ;

					} else {
						// サウンドタッチ間引き
						flg = 1 ;
					}

				} else {
					// サウンドタッチ間引き
					flg = 1 ;

				}
			}
		}

		if( ( ( app.joyTrg & _KEY_DIR_SOFT1 ) != 0 ) || ( ( app.joyTrg & _KEY_DIR_SELECT ) != 0 ) || ( flg != 0 ) ){
			// Back
			if( ( app.joyTrg & _KEY_DIR_SOFT1 ) != 0 ){
				snd_req_sub( app, KEY_DIR_10, 1 ) ;

			} else {
				snd_req_sub( app, KEY_DIR_10, 1 ) ;

			}

			// Soft key or answer 0 returns to the opponent list.
			if( ( ( app.joyTrg & _KEY_DIR_SOFT1 ) != 0 ) || ( app.selAsk == 0 ) ){
				app.selGrp -- ;
				sel_ctrl_init( app, 1, app.selMnu, 3 );

			} else {
				// 金額足りるか
				if( sint_get( app, app.scr_hensu, 469 ) >= tougijyou_info_tbl[ app.selEqu * 3 + app.selMnu, 1 ] ){
					app.scr_hensu[269] = (short)app.selEqu ;
					app.scr_hensu[270] = (short)app.selMnu ;
					app.scr_hensu[437] = 1 ;
					app.scr_hensu[438] = 0 ;
					// Chosen cup and opponent go into scr_hensu 269/270 together with the exit
					// values.
					app.scr_flg[142] = 2 ;
					app.scr_hensu[9] = 0 ;

					// 装備レベルが条件をクリアしているか
					app.scr_flg[200] = ( chk_tougijyou_souki( app, tougijyou_info_tbl[ app.selEqu * 3 + app.selMnu, 0 ], app.selEqu ) ) ? (sbyte)(1) : (sbyte)(0) ;

					// コイン支払い
					hen_gold_add( app, tougijyou_info_tbl[ app.selEqu * 3 + app.selMnu, 1 ] * (-1) );
					app.not_flip_cnt = 1 ;
					image_delete( app, KEY_DIR_SHARP );
					return ;
				}else{
					// 出場に行かない、所持金不足の表示へ
					app.sftKeyChg = 0 ;
					app.selGrp = 3 ;
					return ;
				}
			}

		} else {
			app.selAsk = sel_ctrl( app );
		}

	}
}


//========================== 判定処理：要求通りのレベル帯のカップか？ ======
private bool chk_tougijyou_souki( GameLib app, int level, int cup )
{
	// Averages (scr_hensu[899+i]+1) over the six slots whose scr_hensu[430+i] is non-negative,
	// truncating; e.g. values 4 and 7 give (5+8)/2=6, which passes level 3 in cup 1 (limit 8).
	// With no filled slot the average is 0.
	int i;
	int work_soubi_taisei = 0 ;
	int moti_soubi_num = 0 ;
	int plus_souki = 5;	// キャラの装備平均値が対戦相手のレベルとの差プラス５までの設定

	if( cup == 0 ){
		// Cup 0 allows a margin of 10 instead of 5.
		plus_souki = 10;	// 最初のカップは特別対応
	}

	// 装備スロットを確認
	for( i=0; i<6;  i++ ){
		// 格納されているかどうか
		if( app.scr_hensu[430 + i] >= 0 ){
			work_soubi_taisei += ( app.scr_hensu[899 + i] + 1 );
			moti_soubi_num ++ ;
		}
	}
	// 装備数で割る
	if( moti_soubi_num > 0 ){
		work_soubi_taisei /= moti_soubi_num;
	}

	// 平均装備強さが条件以下なら許可
	if( work_soubi_taisei <= level + plus_souki ){
		return true ;
	}

	return false;
}




//============== 闘技場メニュー用描画処理 ================
private void tougijyou_draw( GameLib app )
{
	int i, x, y, win_flg, a_pha, ex ;
	string s2;
	string[] s = new string[]{ GTEXT.TEXT.no532, GTEXT.TEXT.no533, GTEXT.TEXT.no534, GTEXT.TEXT.no535 };
	// s_col colours the three opponent rows; icon_ptn and weath_tbl are indexed by cup.
	int[] s_col = new int[]{ 16753152, 16742400, 16723968 };
	int[] icon_ptn = { 83,84,85,86 };
	int[] weath_tbl = {511,512,513,514 };

	// 選択メニュー
	__setColor( app, 0xffffff ) ;

	if( app.selGrp == 0 ){
		back_mesh_draw( app ) ;

		msg_window_draw(app, 0 - screen_ofx, 490 + screen_ofy, 0);
		setFont(0, KEY_DIR_12);
		drawString_sub( app, GTEXT.TEXT.no536, 0 - screen_ofx + KEY_ALL_WORK_IDX, 490 + screen_ofy + KEY_DIR_11, 0);
		setFont(0, KEY_DIR_6);

	} else {
		draw_menu_back( app ) ;

	}


	// カップメニュー
	if( app.selGrp == 0 ){
		int c;
		int sx = KEY_DIR_ANA_ALL3 ;
		int sy = 74 ;

		// Four cups are listed when scr_flg[128] is set, else three, as in tougijyou_ctrl.
		if (app.scr_flg [128] != 0)
			c = 4;
		else
			c = 3;

		int c_mult = 92;	// メニューの間隔

		// 先頭ボタンの表示位置
		int o_pos = sy + 400 / 2 - (c_mult * c / 2);

		window_draw( app, sx, sy, 860, 400, KEY_DIR_2, 0, 100, 100 );


		// ウィンドウ描画
		for( i=0; i<c; i++ ){
			win_flg = 2048 ;

			a_pha = 100;

			// ボタンのキー番号
			ex = 14 + i;

			if( i == app.selEqu ){
				win_flg |= 0x00100000 ;
			}

			// Locked cups, by the same flag test as the controller, get half alpha, grey text and
			// key code 0.
			if(( i != 0 ) && ( app.scr_flg[122+((int)i-1)*3] == 0 ) ){
				a_pha /= 2;
				__setColor( app, 0x949494 ) ;	// 灰色

				ex = 0;
			}

			x = 88 + sx;
			y = o_pos + i * c_mult;

			int _w = 680;
			int _h = 80;

			// ウィンドウ表示
			int a = draw_win_cur_area(app, x, y, _w, _h, win_flg, 3, a_pha, ex );

			x += a;
			y += a;

			int ua;
			// ua 1 draws the patterns dimmed for locked cups.
			if( a_pha == 100 ){
				ua = 0 ;

			} else {
				ua = 1 ;
			}

			// Centres the pattern on x 480 using its width, plus the press offset.
			draw_ptn_sub(app, weath_tbl[i], 480-(int)(get_ptn_width(app, weath_tbl[i] )/2) + a, y + 22, 100, 100, ua);

			// 表示
			draw_ptn_sub( app, icon_ptn[i], x + 34, y + 8, 100, 100, ua );
			draw_ptn_sub( app, icon_ptn[i], x + 34 + 550, y + 8, 100, 100, ua );
		}

	// メニュー（対戦相手選択）
	} else {
		// ウィンドウ（メイン）
		window_draw( app, KEY_DIR_ANA_ALL, 60, 860, 410, KEY_DIR_2, 0, 100, 100);

		// 灰色バー( カップの絵を置く場所 )
		window_draw( app, 190, KEY_DIR_12, 580, 60, KEY_DIR_2, 0, 100, 100);

		// カップの絵を表示
		draw_ptn( app, weath_tbl[app.selEqu], 480-(int)(get_ptn_width(app, weath_tbl[app.selEqu] )/2), KEY_DIR_12+10 );


		// 対戦相手一覧の表示位置
		int sx = KEY_DIR_ANA_ALL + 110 ;
		int sy = 60 + 16+60 ;

		// The multiplier is the value for item 376 plus one, capped at 4; the reward is the base
		// for cup*3+opponent times it, e.g. base 50 with result 2 gives 150.
		int mm_id = ( get_have_item_num( app, 376, 1) + 1 );
		if( mm_id > 4 ){
			mm_id = 4 ;
		}
		int item_num = ( tougijyou_syouhin_coin_num[ app.selEqu * 3+ app.selMnu ] * mm_id );

		// 表示
		setFont( 0, KEY_DIR_6 );

		int w = 640 ;
		int h = 40 ;

		int xx = 60;
		x = sx;
		y = sy;

		for( i = 0 ; i < 3 ; i ++ ){
			int btn_h = y+xx*i;

			// ウィンドウ描画
			string strs = tougijyou_emy_grp_name[app.selEqu*(3*3)+app.selMnu*3+i];
			window_draw( app, x, btn_h, w, h, 256, 0, 100, 100);

			__setColor( app, s_col[i] );
			drawString_sub( app, s[i],			x+32,	btn_h+8, 0 ) ;
			drawString_sub( app, strs,	x+152,	btn_h+8, 0 ) ;
			drawString_sub( app, GTEXT.TEXT.no537,	x+512,	btn_h+8, 0 ) ;

		}

		// ウィンドウ描画
		x = KEY_DIR_ANA_ALL + 90 ;
		y = 60 + 266 ;
		window_draw( app, x, y, 680, 100, KEY_DIR_18, 0, 100, 100);

		// 必要コイン
		x += 44 ;
		y += 14 ;
		__setColor( app, 0xffffff );
		window_draw( app, x, y, 300, 30, 256, 0, 100, 100);
		drawString_sub( app, GTEXT.TEXT.no538, x+4, y+3, 0 ) ;
		__setColor( app, 0xffffff );
		draw_ptn_sub( app, 236, x+120, y-1, 100, 100, 0 );

		s2 = string.Format(GTEXT.TEXT.no539, item_num);
		drawString_sub( app, s2, x+4+150, y+3, 0 ) ;

		// 入場条件
		y = 60 + 266 + 56 ;
		window_draw( app, x, y, 590, 30, 256, 0, 100, 100);
		drawString_sub( app, GTEXT.TEXT.no540, x+4, y+3, 0 ) ;
		__setColor( app, 0xffffff );
		drawString_sub( app, tougijyou_jyouken_list[(int)app.selEqu * 3 + app.selMnu], x+4+120, y+3, 0 ) ;


		// 反転表示
		shared_data.sprite_hanten_flg = 1 ;

		// はてな表示
		x = 48 ;
		y = 200 ;
		draw_ptn_sub( app, 515, x, y, 100, 100, 0 );

		// 反転解除
		shared_data.sprite_hanten_flg = 0 ;

		// 表示
		x += 730;
		draw_ptn_sub( app, 515, x, y, 100, 100, 0 ) ;


		// 時間所持金の表示
		menu_time_gold_draw( app, 225, 450, -1 );

		// 選択肢を表示
		string[] s3 = { GTEXT.TEXT.no541, GTEXT.TEXT.no542, GTEXT.TEXT.no543 };

		setFont( 0, KEY_DIR_6 );
		xx = 100;
		sy = 494;
		w = 240;
		h = 110;
		int c_mult = 262 ;

		for( i = 0 ; i < 3 ; i ++ ){
			// メニューのバランス
			x = xx + i*c_mult;

			__setColor( app, 0xffffff );

			win_flg = 2048 ;
			a_pha = 100 ;
			ex = 14 + i ;

			// Row highlight only while the opponent list has focus; once focus moves on, the
			// choice stays visible but unhighlighted.
			if( i == app.selMnu && app.selGrp == 1 ){
				win_flg |= 0x00100000 ;
				__setColor( app, 0xFFFF00 ) ;//黄色
			}

			// Same unlock test as tougijyou_ctrl for opponents 1 and 2; locked ones get lower
			// alpha and grey.
			if(( i != 0 ) && ( app.scr_flg[ (int)KEY_ALL_WORK_IDX + app.selEqu * 3 + ( i - 1) ] == 0 ) ){
				a_pha = KEY_DIR_ANA_ALL ;
				__setColor( app, 0x888888 ) ;//灰色
			}
			draw_win_cur_area(app, x, sy, w, h, win_flg, 1, a_pha, ex );

			window_draw( app, x + 36, sy+16, 170, KEY_DIR_12, 256, 0, 100, 100);
			drawString_sub( app, s3[i], x+36+85, sy+16+2, 1 ) ;

			setFont( 0, KEY_DIR_4 );

			// Each button lists its level and price from columns 0 and 1 of tougijyou_info_tbl.
			s2 = string.Format( GTEXT.TEXT.no544, get_str_large_num( app, tougijyou_info_tbl[ app.selEqu * 3 + i, 0], 1) ) ;
			string s5 = string.Format( GTEXT.TEXT.no545, tougijyou_info_tbl[ app.selEqu * 3 + i, 1 ] );

			window_draw( app, x+36, sy+50, 170, KEY_DIR_MENU, 256, 0, 100, 100);
			drawString_sub( app, s2, x+36+85, sy+50+3, 1 ) ;
			drawString_sub( app, s5, x+36+85, sy+50+3+22, 1 ) ;
		}


		// 選択肢確認用メニュー
		if( app.selGrp == 2 ){
			back_mesh_draw( app );

			__setColor( app, 16777215 );

			for( i=0 ; i<2 ; i++ ){
				__setColor( app, 16777215 );

				if( ( i == app.selAsk ) && ( app.sys_save[KEY_DIR_17] != 0 ) ){
					__setColor( app, 16776960 ) ;
				}


				__setColor( app, 16711680 ) ;

				string[] s4 = { GTEXT.TEXT.no546, GTEXT.TEXT.no547 };

				// The yes/no overlay uses selAsk as its cursor, the value tougijyou_ctrl updates
				// in selGrp 2.
				sel_window_draw( app, 5, 220, s4, ask_str, 2, app.selAsk, 14 ,0, 0xffffff );

			}

		} else if( app.selGrp == 3 ){
			// 所持金不足
			back_mesh_draw( app ) ;

			// ウィンドウ
			window_draw( app, 0, 205, 960, 216, KEY_DIR_18, 0, 100, 100 ) ;

			__setColor( app, 16777215 );
			drawString_sub( app, GTEXT.TEXT.no548, 480, 307, 9 ) ;
			// Bobbing offset 0..4 that advances every 4 ticks, e.g. sysTim 23 gives 23/4=5, 5%5=0.
			draw_ptn( app, 217, 960-100, 321+(app.sysTim/4%5)) ;

			// 終了ボタン押下待ち
			sys_key_req( 14,  (-screen_ofx),  (0-screen_ofy), screen_width, 640+screen_ofy*2, 1, 2) ;
		}

	}
}


//===================== メッセージ履歴用 ================================
// メッセージ履歴初期化
private void msg_rireki_init( GameLib app )
{
	int i;

	// Clears all 150 log entries and marks none as a name line.
	for( i=0 ; i<150 ; i++ ){
		app.scr_keep_msg[i] = "" ;
		app.scr_keep_name_idx[i] = -1;
	}

	app.keep_scr_name = "" ;
	app.scr_keep_msg_idx = 0 ;
	app.keep_scr_name_idx = -1 ;
}


// 会話ログに積む
private void msg_rireki_set( GameLib app )
{
	int i;

	// Each of the five message slots is appended unless it is empty or a single space, and the
	// current message slot is cleared either way.
	for( i = 0 ; i < 5 ; i ++ ){

		// 中身が有るかチェック
		if( app.save_now_scr_msg[i] != "" ){
			if( app.save_now_scr_msg[i] != " " ){
				// 最大値に到達して居たら最古のメッセージを削除してスペースを作る
				if( app.scr_keep_msg_idx == 150 ){
					for( int j = 1 ; j < 150 ; j ++ ){
						app.scr_keep_msg[j - 1] = app.scr_keep_msg[j];
						app.scr_keep_name_idx[j-1] = app.scr_keep_name_idx[j] ;
					}

					app.scr_keep_msg_idx -- ;
				}

				// 保管情報の保存
				app.scr_keep_msg[app.scr_keep_msg_idx] = app.save_now_scr_msg[i] ;
				app.scr_keep_name_idx[(int)app.scr_keep_msg_idx] = -1 ;

				// 名前表記用登録
				if( i == 0 ){
					app.scr_keep_name_idx[(int)app.scr_keep_msg_idx] = 1 ;
					app.keep_scr_name = app.save_now_scr_msg[i] ;
					app.keep_scr_name_idx = app.name_win_cod ;
				}

				// save情報初期化
				app.save_now_scr_msg[i] = "" ;
				app.scr_keep_msg_idx++;
			}
		}

		// メッセージ初期化
		app.now_scr_msg[i] = "" ;
		app.key_zero_cnt_time = 0 ;
	}
}


//====================== 会話ログ表示の初期化 ======================
private void rireki_init( GameLib app )
{
	// 会話ログ表示位置
	app.itemIdx = 0 ;
	// Starts the view KEY_DIR_3 entries before the end, scaled by KEY_DIR_18, and clamps to 0 when
	// the log is shorter.
	app.itemIdxSta = ( app.scr_keep_msg_idx - KEY_DIR_3 ) * KEY_DIR_18 ;
	if( app.itemIdxSta < 0 ){
		app.itemIdxSta = 0 ;
	}

	app.sftKeyChg2 = 0 ;
	app.sftKeyChg = 0 ;

	// 表示フラグとカウンタ
	app.rireki_disp_flg = 1 ;
	app.rireki_disp_cnt = 0 ;
	app.genCnt = 0 ;
}
}
