/*
 * Runs and draws the paged options menu: each frame menu_option_ctrl reads touch, buttons and
 * flicks, and menu_option_draw renders the page from the same shared GameLib fields. The options
 * sit in pages of four rows. selOptSta is the first row of the page and selOpt the cursor, while
 * selSubMnu, selAsk and selEula mark confirmation dialogs and a secondary panel. Rows 5 and 6 are
 * volume sliders; the other rows cycle through values stored in app.sys_save, which is saved and
 * used to reapply the language after each change. menu_option_ret closes the menu, and
 * menu_setting_init opens a nested settings menu.
 */
using UnityEngine;

public partial class gameSystem
{
	/// <summary>
	/// Maps a displayed row index to an option id. That id indexes sys_sav_tbl, opt_idx_cnt,
	/// opt_idx_str, opt_dat_str and the description table, and entries equal to KEY_DIR_24 take
	/// away a visible row.
	/// </summary>
	private sbyte [] optNarabiTbl;

	void menu_option_ctrl( GameLib app)
	{
		int i, j;
		int chg_flg;
		int opt_mov_flg = 0;
		int sel_flg =0, remax;		//sel_flg・・・タッチで選択されたかどうか
		int a,b,param,delta;
		int local_max, max, last;
		// Slider key masks, indexed by j = selOpt - 5; the loops here read only the first two
		// entries.
		long[] vol_key_tbl={(long)_KEY_DIR_ANA_ALL2, (long)_KEY_DIR_ANA_ALL3, (long)_KEY_DIR_ANA_ALL4 };

		// A press consumed by the font button ends this frame's menu handling.
		if( ctrlButtonNasuFont( app)){return;}

		sbyte[] opt_narabi_tbl = optNarabiTbl;
		remax = 4;
		local_max = getOptMax();
		max = getOptMax();
		// last is the start index of the final page. With max 10, last is 8 and rows 8..9 give
		// remax 2. With max 8, the first formula also gives 8, so it is pulled back to 4.
		last = max/4*4;
		if( last == max){
			last -= 4;
		} else if( app.selOptSta >= last){
			remax = max%4;
		}
		// Page 4 shows three rows, whatever the total count.
		if( app.selOptSta == 4){ remax = 3;}
		// Each KEY_DIR_24 entry on the current page removes one row, so remax-1 is the lowest row
		// the cursor can reach.
		for( i=0;i<4 && app.selOptSta+i < max;i++){
			if( opt_narabi_tbl[app.selOptSta+i] == KEY_DIR_24){
				remax--;
			}
		}
		// Input is read only when no menu animation is running and the title-mode exit is not
		// pending.
		if( app.menu_act_time == 0 && app.title_menu_end_flg == 0){
			if( app.selGrp != 0 || app.title_jump != 0){
				if( app.vib_time_cnt == 0){
					// j ends at 2 unless the selected slider's key is held. Holding a slider
					// blocks the flick and page-touch checks below.
					for( j=0;j<2;j++){
						if(( app.selOpt == 5+j) && ( app.joy & vol_key_tbl[j]) != 0){break;}
					}
					int t_ret = 0;
					if( j >= 2){
						// menu_flick_chk returns 0 for no flick, 2 to jump to the first page and 3
						// to jump to the last page.
						t_ret = menu_flick_chk( app, app.selOptSta, last);
						if( t_ret == 0){
							// The page indicator gets the page count, rounded up (10 options give
							// 4 pages), and the current page. It returns page+1 when tapped. A
							// nonzero result also skips the button handling below for this frame.
							t_ret = page_window_touch_ctrl( app, 480, 488, KEY_DIR_8, KEY_DIR_22, (( local_max + 4 - 1)/4)	/* 0〜 */, app.selOptSta/4);
							if( t_ret > 0){
								// Tapping another page scrolls there; tapping the current page
								// only resets the indicator.
								if( (t_ret-1) != (app.selOptSta/4)){
									snd_req_sub( app, KEY_DIR_10, 1);
									menu_flick_set( app, t_ret-1, app.selOptSta, 4, 0);
								} else {
									page_window_touch_init( app);
								}
								app.selEula = 0;
							}
						} else if( t_ret == 2) {
							menu_flick_set( app, 0, app.selOptSta, 4, 1/*flick*/);
						} else if( t_ret == 3) {
							menu_flick_set( app, last/4, app.selOptSta, 4, 1/*flick*/);
						}
					}
					if( t_ret == 0)
					{
						// While select or a direction bit is still held, release events are
						// ignored.
						if(( app.joyCnt & (_KEY_DIR_SELECT | 128 | 64 | 8 | 1)) != 0){
							;
						} else {
							if( app.selSubMnu == 0){
								int sel_opt = app.selOpt;
								for( j=0;j<2;j++){
									// Pressing a slider key moves the cursor straight to that
									// slider. opt_mov_flg then stops the drag code from treating
									// the same frame as a drag.
									if(( app.joyTrg & vol_key_tbl[j]) != 0){			//音量key
										if( app.selOpt == 5+j){break;}
										opt_mov_flg = 1;
										app.selOpt = 5+j;
										snd_req_sub( app, KEY_DIR_9, 1);
										break;
									}
								}
								if( j >= 2 && ( app.joyOldOffTrg & 0x7f0000L) != 0){
									// A touch release on a row gives its row index; the -2 aligns
									// that index with selOptSta. Tapping the row that is already
									// selected confirms it through sel_flg instead of moving the
									// cursor.
									sel_opt = (app.selOptSta) + get_sc_key_idx( (app.joyOldOffTrg & 0x7f0000L)) - 2 ;
									if( app.selOpt == sel_opt){
										sel_flg = 1;
									} else {
										app.selOpt = sel_opt;
										snd_req_sub( app, KEY_DIR_9, 1);
									}
									app.selEula = 0;
								}
							} else if( app.selSubMnu == 1){
								// In the yes/no dialog, the released button bit picks the answer
								// directly and confirms it.
								if(( app.joyOldOffTrg & 0xc000L) != 0){
									app.selAsk = get_sc_key_idx( (app.joyOldOffTrg & 0xc000L));
									sel_flg = 1;
								}
							} else {
								if(( app.joyOldOffTrg & (_KEY_DIR_6)) != 0){
									sel_flg = 1;
								}
							}
						}
						if( app.selSubMnu == 0){
							if(( app.joyTrg & (1<<25)) != 0){
								snd_req_sub( app, KEY_DIR_10, 1);
								// Toggles selEqu between 0 and 1; the draw code uses it to choose
								// the version text.
								app.selEqu = (app.selEqu + 1) & 1;
							} else if(( app.joyCnt & (8|1)) != 0){
								// On the first or last visible row, bits 1 and 8 move between the
								// option list and the selEula panel instead of moving the cursor.
								// Any other press goes to opt_csr_ctrl, which stays within remax
								// rows.
								if( app.selEula == 0
								   && (app.selOpt-app.selOptSta) == 0
								   && ((app.joyCnt & 1) != 0))
								{
									snd_req_sub( app, KEY_DIR_9, 1);
									app.selEula = (byte)getInitIdxSelEula();
								} else if( app.selEula != 0
										   && (app.selOpt-app.selOptSta) == 0
										   && ((app.joyCnt & 8) != 0))
								{
									snd_req_sub( app, KEY_DIR_9, 1);
									app.selEula = 0;
								} else if( app.selEula != 0
										   && (app.selOpt-app.selOptSta) == (remax-1)
										   && ((app.joyCnt & 1) != 0))
								{
									snd_req_sub( app, KEY_DIR_9, 1);
									app.selEula = 0;
								} else if( app.selEula == 0
										   && (app.selOpt-app.selOptSta) == (remax-1)
										   && ((app.joyCnt & 8) != 0))
								{
									snd_req_sub( app, KEY_DIR_9, 1);
									app.selEula = (byte)getInitIdxSelEula();
								} else {
									opt_csr_ctrl( app, 4, remax);
									app.genCnt = 0;
									app.selEula = 0;
								}
							} else if( app.selOpt >= 5 && app.selOpt <= 6 && app.selEula == 0 && (app.joyCnt & (128|64)) != 0){
								int vol_max = 100;
								a = opt_narabi_tbl[app.selOpt];
								app.genCnt++;
								if(app.genCnt >= KEY_DIR_6) app.genCnt = KEY_DIR_6;

								if( (app.joyCnt & 128) != 0){
									if( app.sys_save[ sys_sav_tbl[a]] == 0){
										app.sys_save[ sys_sav_tbl[a]] = (sbyte)vol_max;
									} else {
										app.sys_save[ sys_sav_tbl[a]] = (sbyte)(app.sys_save[ sys_sav_tbl[a]] - KEY_DIR_11);
										if( app.sys_save[ sys_sav_tbl[a]] < 0){
											app.sys_save[ sys_sav_tbl[a]] = 0;
										}
									}
								} else {
									if( app.sys_save[ sys_sav_tbl[a]] == vol_max){
										app.sys_save[ sys_sav_tbl[a]] = 0;
									} else {
										app.sys_save[ sys_sav_tbl[a]] = (sbyte)(app.sys_save[ sys_sav_tbl[a]] + KEY_DIR_11);
										if( app.sys_save[ sys_sav_tbl[a]] > vol_max){
											app.sys_save[ sys_sav_tbl[a]] = (sbyte)vol_max;
										}
									}
								}
								snd_req_sub( app, KEY_DIR_9, 1);
								// selOpt-5 turns slider row 5 or 6 into volume channel 0 or 1.
								snd_vol_chg_idx( app.selOpt-5, app.sys_save[ sys_sav_tbl[a]]);
							} else
							if((( app.joyCnt & 128) != 0)
								|| (( app.joyTrg & _KEY_DIR_SC_UP) != 0) || IsButtonDownSoftKey( 104, true))
							{
								// Paging is disabled while the selEula panel is open. The first
								// page wraps to the last page through a flick instead of the
								// scroll animation.
								if( app.selEula == 0){
									// up
									if( app.selOptSta > 0){
										snd_req_sub( app, KEY_DIR_9, 1);
										app.menu_pos_add_x = 0;
										// A nonzero menu_pos_spd_x starts the horizontal page
										// scroll; the sign gives its direction.
										app.menu_pos_spd_x = 1;
									} else {
										snd_req_sub( app, KEY_DIR_9, 1);
										menu_flick_set( app, last/4, app.selOptSta, 4, 1);
									}
								}
							} else
							if((( app.joyCnt & 64) != 0)
								|| (( app.joyTrg & _KEY_DIR_SC_DN) != 0) || IsButtonDownSoftKey( 105, true))
							{
								if( app.selEula == 0){
									// down
									if( app.selOptSta < last){
										snd_req_sub( app, KEY_DIR_9, 1);
										app.menu_pos_add_x = 0;
										app.menu_pos_spd_x = -1;
									} else {
										snd_req_sub( app, KEY_DIR_9, 1);
										menu_flick_set( app, 0, app.selOptSta, 4, 1);
									}
								}
							}


							if( app.selEula != 0 && ( app.joyTrg & (_KEY_DIR_SELECT))!=0){
								if( selectSelEula( app.selEula &0xff)){
									snd_req_sub( app, KEY_DIR_10, 1);
								}
							} else if( app.selEula == 0){
								// Releasing the slider buttons resets the hold counter that genCnt
								// caps at KEY_DIR_6.
								if( app.selOpt >= 5 && app.selOpt <= 6 && (app.joy & (128|64)) == 0){
									app.genCnt = 0;
								}
								for( j=0;j<2;j++){
									if( opt_mov_flg == 0 && ( app.selOpt == 5+j)){		//音量スライダー
										if(( app.joy & vol_key_tbl[j]) != 0){
											int t_vol_max = 100;
											param = get_analog_item_bar_cur_pos( app, 341, 500, 1, j+1);
											// Turns the bar position (0..500 px) into a volume of
											// 0..100. For example, 250 becomes 250*65535/500 =
											// 32767, and 32767*100/65535 = 49 after integer
											// division.
											delta = param * 65535/500 * t_vol_max/65535;
											b = app.sys_save[ sys_sav_tbl[ opt_narabi_tbl[5+j]]];
											app.sys_save[ sys_sav_tbl[ opt_narabi_tbl[5+j]]] = (sbyte)delta;
											// The volume is reapplied only when the stored value
											// changed. The flag records that a preview sound is
											// still owed after release.
											if( b != app.sys_save[ sys_sav_tbl[ opt_narabi_tbl[5+j]]])
											{
												snd_vol_chg_idx( j, delta);
												app.opt_sound_chg_flg[j] = 1;
											}
											opt_mov_flg = 1;
										} else if( app.opt_sound_chg_flg[j] != 0) {
											if( j == 1){
												snd_req_sub( app, KEY_DIR_9, 1);
											} else if( j == 2){
												voice_req_trans( "voi", 1);
											}
											app.opt_sound_chg_flg[j] = 0;
										}
									}
								}
								// Sliders are excluded here. Other enabled rows react to select or
								// to a confirming tap.
								if(( ( app.selOpt < 5 || app.selOpt > 6) &&  (( app.joyTrg & (_KEY_DIR_SELECT))!=0 || sel_flg != 0)) && isEnableOption( app.selOpt)){
									// Option 3 stays silent when it is shown disabled during a
									// battle or title jump.
									if( app.selOpt != 3 || (app.btl_jump == 0 && app.title_jump == 0)){
										snd_req_sub( app, KEY_DIR_10, 1);
									}

									if( app.selOpt == 99){
										menu_setting_init( app);
									} else if( app.selOpt == 4 || app.selOpt == 99){
										// Option 4 opens the yes/no dialog for restoring defaults.
										app.selSubMnu = 1;
										app.selAsk = 0;
									} else {
										if( app.selOpt != 3 || (app.btl_jump == 0 && app.title_jump == 0)){
											j = opt_narabi_tbl[app.selOpt];
											if( app.selOpt == 99 && app.sys_save[KEY_DIR_6] != 0){
												app.sys_save[ KEY_DIR_6] = 0;
												app.sys_save[ sys_sav_tbl[j]] = 0;
												app.sys_save[ 1] = 1;
												shared_data._soundFlg = 1;
											}
											chg_flg = app.sys_save[ sys_sav_tbl[ j]];
											// Cycles to the next value and wraps to 0 after the
											// row's own maximum, which is opt_idx_cnt[j]-1. With
											// three values the order is 0,1,2,0.
											if( chg_flg < opt_idx_cnt[j]-1){//アイテム毎に最大値が違うので、その時に保存してる値を比較
												chg_flg++;
												if( app.selOpt == 99){
													app.sys_save[ sys_sav_tbl[ j]] = (sbyte)chg_flg;
													vib_time_set( app, 3);
												}
											} else {
												chg_flg = 0;
												if( app.selOpt == 99){
													app.sys_save[ sys_sav_tbl[ j]] = (sbyte)chg_flg;
													vib_time_set( app, 99);
												}
											}
											if( app.selOpt == 99) {
												ply_next_pos_init( app);
												if( chg_flg == 3){
													a = get_sys_image_size( 2,0)*KEY_ALL_WORK_IDX/100;
													b = get_sys_image_size( 2,1)*KEY_ALL_WORK_IDX/100;
													if( (KEY_DIR_30+shared_data.key_disp_ofs[0].ofsX+a) > 470){
														key_pos_chg( 426-a, 9999);
													}
													if( (340+shared_data.key_disp_ofs[0].ofsY+b) > 610){
														key_pos_chg( 9999, 270-b);
													}
													key_pos_save( app, shared_data.key_disp_ofs[0].ofsX, shared_data.key_disp_ofs[0].ofsY);
												}
												if( chg_flg > 1){
													app.sys_save[ KEY_DIR_28] = (sbyte)(chg_flg-2);
												} else {
													app.sys_save[ 62] = (sbyte)chg_flg;
												}
											} else if( app.selOpt == 99 || app.selOpt == 4){
												app.selSubMnu = 2;				// 確認メッセージ表示
											}
											if( opt_narabi_tbl[app.selOpt] == KEY_DIR_5){
												// For the KEY_DIR_5 row, when
												// isEnableEncountNpCommerce is false, a value at or
												// above the top is replaced with 1.
												if( !isEnableEncountNpCommerce() && chg_flg >= opt_idx_cnt[j]-1){chg_flg = 1;}
											} else if( app.selOpt == 99){
												QualitySettings.SetQualityLevel( chg_flg);		//  表示品質
												app.joy_wait = 10;
												for( int idx=0;idx<4;idx++){
													if( GSYS.cobj_data_obj[idx] != null){
														deleteGameObjectRec( idx);
													}
												}
												app.def_chr_obj_num = 0;
											} else if( app.selOpt == 1 && app.title_jump == 0){
												// Switching option 1 to 0 snaps the partner, fighter
												// and player onto the 60-unit grid (x 125 becomes
												// 120). Any other value clears the three
												// fairy_narabi slots.
												if( chg_flg == 0 && app.title_jump == 0){// 全キャラを足元座標に合わせて移動させる
													gctrl_chara_worp( app, 1, (short)((app.gchr_x[1]/60)*60), (short)((app.gchr_y[1]/60)*60), app.gchr_muki[1]);	// 1 パートナー
													gctrl_chara_worp( app, 2, (short)((app.gchr_x[2]/60)*60), (short)((app.gchr_y[2]/60)*60), app.gchr_muki[2]);	// 2 ファイター
													gctrl_chara_worp( app, app.plyIdx, (short)((app.gchr_x[app.plyIdx]/60)*60), (short)((app.gchr_y[app.plyIdx]/60)*60), app.gchr_muki[ app.plyIdx]);
													ply_next_pos_init( app);
													if( app.scr_flg[KEY_DIR_23] == 0 && app.scr_hensu[431] != -1){
														fairy_init( app);
														if( app.fairy_narabi[0] >= 0){app.scr_flg[74] = 1;}
													}
												} else {
													for( a=0;a<3;a++){
														app.fairy_narabi[a] = -1;
													}
												}
											}
											// Stores the new value, persists the save block and
											// reapplies the language from sys_save[KEY_DIR_27].
											app.sys_save[ sys_sav_tbl[ j]] = (sbyte)chg_flg;
											data_idx_save( app, app.sys_save, 0/*rval*/, 0/*isCap*/, 452);
											if( app.sys_save[ KEY_DIR_27] == 0){
												CHK_GSYS.setLanguage( 0, 1);
											} else {
												CHK_GSYS.setLanguage( 1, 1);
											}
										}
									}
								}
							}
						} else if( app.selSubMnu == 1 && app.selEula == 0){
							if(( app.joyTrg & _KEY_DIR_SELECT) != 0 || sel_flg != 0){
								snd_req_sub( app, KEY_DIR_10, 1);
								app.selSubMnu = 0;
								// Answer 0 restores the default volume and related entries, then
								// pushes both slider volumes to the sound system before saving.
								if( app.selAsk == 0){
									// 初期設定に戻す
									app.sys_save[ 2] = KEY_DIR_ANA_ALL;
									app.sys_save[ KEY_DIR_12] = KEY_DIR_ANA_ALL;
									app.sys_save[ KEY_DIR_13] = 0;
									for( a=0;a<2;a++){
										snd_vol_chg_idx( a, app.sys_save[ sys_sav_tbl[ opt_narabi_tbl[5+a]]]);
									}
									if( app.selOpt == 99){
										app.sys_save[ 3] = 1;
										app.sys_save[ KEY_DIR_4] = 0;
										app.sys_save[ KEY_DIR_14] = 0;
										app.sys_save[ KEY_DIR_31] = 0;
										app.sys_save[ KEY_DIR_8] = 1;
										app.sys_save[ KEY_DIR_30] = 100;
										app.sys_save[ 141] = 100;
										app.sys_save[ KEY_DIR_MENU] = 1;
										app.sys_save[ KEY_DIR_28] = 0;
										app.sys_save[ KEY_DIR_15] = 0;
										app.sys_save[ KEY_DIR_ANA_ALL2] = 0;
										app.sys_save[ KEY_DIR_ANA_ALL4] = 0;
										app.sys_save[ KEY_SENSOR_INIT] = 2;
										app.sys_save[ KEY_DIR_ALL] = 1;
										app.sys_save[ KEY_DIR_MAX] = 1;
										app.sys_save[ 62] = 0;
										app.sys_save[ 63] = 0;
										app.sys_save[ USER_KEY_BUTTON_MAX] = 1;
										app.sys_save[ 65] = 1;
										app.sys_save[ 67] = 0;
										app.sys_save[ 6] = 1;
										for( a=200;a<244;a++){
											app.sys_save[ a] = 0;
										}
										key_pos_chg( 0, 0);
									}
									data_idx_save( app, app.sys_save, 0/*rval*/, 0/*isCap*/, 452);
									if( app.sys_save[ KEY_DIR_27] == 0){
										CHK_GSYS.setLanguage( 0, 1);
									} else {
										CHK_GSYS.setLanguage( 1, 1);
									}
								}
							} else if(( app.joyCnt & (128|64)) != 0){
								snd_req_sub( app, KEY_DIR_9, 1);
								// Any held direction flips the answer between 0 and 1.
								app.selAsk = (app.selAsk + 1) & 1;
							}
						} else if(( app.joyTrg & _KEY_DIR_SELECT) != 0 || sel_flg != 0){
							snd_req_sub( app, KEY_DIR_10, 1);
							app.selSubMnu = 0;
						}
					}
					// menu_flick_ctrl can change selOptSta through ref. When the page changes, the
					// cursor moves to the first row or to the requested jump index, and the jump
					// request is cleared.
					t_ret = menu_flick_ctrl( app, ref app.selOptSta, 4);
					if( t_ret != 0){
						// selOptSta is changed !!
						if( app.menu_flick_jump_idx >= 0){
							app.selOpt = app.selOptSta = app.menu_flick_jump_idx;
							app.menu_flick_jump_idx = -1;
						} else {
							app.selOpt = app.selOptSta;
						}
						app.genCnt = 0;
						app.selEula = 0;
					}
				}else{
					// During vibration input is ignored; sysTim counts down and curTim cycles
					// 0..2.
					app.sysTim--;
					app.curTim = app.sysTim % 3;
				}
			}
		}
		// In title mode, the options menu is left in two frames. Soft key 1 first sets
		// title_menu_end_flg, which stops input above. On a later frame the previous phase, BGM,
		// soft keys and selection are restored and settings are saved.
		if( app.title_jump != 0 && app.menu_act_time == 0){
			if( app.title_menu_end_flg != 0){
				app.gamPha = app.bk_gamPha;
				bgm_req( app, app.bk_bgm);
				app.sftKeyChg = 3;
				app.sftKeyChg2 = 0;
				if( app.title_jump != 0){
					app.sftKeyChg2 = 0;
					app.sftKeyChg2 = 7;
				}
				sel_ctrl_sub_init( app, 1, app.selSys, 6, 1, 1);
				vib_time_set( app, 99);
				txt_spd_chg( app);
				app.scr_flg[140] = app.sys_save[KEY_DIR_11];
				app.title_jump = 0;
				data_idx_save( app, app.sys_save, 0/*rval*/, 0/*isCap*/, 452);
				if( app.sys_save[ KEY_DIR_27] == 0){
					CHK_GSYS.setLanguage( 0, 1);
				} else {
					CHK_GSYS.setLanguage( 1, 1);
				}
				app.title_menu_end_flg = 0;
			} else if( app.selSubMnu == 0 && (( app.joyTrg & _KEY_DIR_SOFT1) != 0) )
			{
				snd_req_sub( app,KEY_DIR_10, 1);app.title_menu_end_flg = 1;	// END
				app.sftKeyChg = 0;
			}else if( app.selSubMnu != 0 && (( app.joyTrg & _KEY_DIR_SOFT1) != 0 ))
			{
				// Soft key 1 inside a dialog only closes the dialog.
				snd_req_sub( app,KEY_DIR_10, 1);app.selSubMnu = 0;
			}
		}
	}

	/// <summary>
	/// Draws the description panel, the current page of rows and the page indicator. While a page
	/// scrolls it also draws the neighbouring page, and it adds the version text and any yes/no
	/// dialog, reading the state that menu_option_ctrl updates.
	/// </summary>
	void menu_option_draw(GameLib app){
		int i,k,j,refX,refY,cnt,p,n,m,opt_ary,cur_state,cat,key_ofs,dark,s;
		string str;
		int scr_cnt=1;			// 1: 表示面  2: 表示面+隣のページ
		int dir = 1;
		string exp_str;
		int opt_max;
		int panel_x,panel_y,panel_w,panel_h,line_h;
		sbyte[] opt_narabi_tbl = optNarabiTbl;
		opt_max = getOptMax();
		cnt = app.selOptSta;
		refX = 0;
		refY = 0;
		panel_x = KEY_DIR_2;
		panel_y = 8;
		panel_w = 928;
		panel_h = 128;
		window_draw( app, panel_x, panel_y, panel_w, panel_h, 8, 0, 100, 100);	//説明パネル

		window_draw( app, KEY_DIR_MAX, 144, 848, 380, KEY_DIR_18, 0, 100, 100);	//項目パネル
		if( app.menu_flick_jump_idx >= 0){
			// A pending flick jump shows the target page with no scroll offset.
			page_window_draw( app, 480, 488, KEY_DIR_8, KEY_DIR_22, (( opt_max + 4 - 1)/4), app.menu_flick_jump_idx/4, 0, 960, 0);
		} else {
			page_window_draw( app, 480, 488, KEY_DIR_8, KEY_DIR_22, (( opt_max + 4 - 1)/4), app.selOptSta/4, app.menu_pos_add_x, 960, 0);
		}
//#####################################
// メッセージボックス
		__setColor( app,0xffffff);
		setShadowColor( app,0x000000);
		if( !isEnableOption( app.selOpt)){
			__setColor( app,0x808080);
		}
		setFont( MessageFontType.MSG_FONT_TYPE_MGOTHIC03, KEY_DIR_6);
		// The description is hidden while pages scroll. Otherwise it shows three lines per option
		// from opt_setumei_tbl, starting at option id * 3.
		if( app.menu_pos_add_x == 0)
		{
			line_h = font_size + 6;
			if( app.selEula == 2){
				string []t_ss2 ={
					" "
				};
				drawStringsCenterV( t_ss2, panel_x+panel_w/2, panel_y, panel_h, line_h, font_size, 1/*vprop*/,0/*ofs*/, 0);
			} else if( app.selOpt == 3 && app.title_jump != 0){
				string []t_ss2 ={
					GTEXT.TEXT.no5187
				};
				drawStringsCenterV( t_ss2, panel_x+panel_w/2, panel_y, panel_h, line_h, font_size, 1/*vprop*/,0/*ofs*/, 0);
			} else {
				string []t_ss2 =opt_setumei_tbl;

				int t_line_num = 3;
				int t_os = opt_narabi_tbl[app.selOpt]*t_line_num;
				drawStringsCenterV( t_ss2, panel_x+panel_w/2, panel_y, panel_h, line_h, font_size, 1/*vprop*/,t_os, t_line_num);
			}
		}

		// Requests the stored BGM on every draw call.
		bgm_req( app, app.bk_bgm);
//#####################################
// スクロールするパネル
		drag_area_set( 0, -screen_ofx, -screen_ofy, screen_width, screen_height, 0, 0, 0, 0, 0, 0, 0, 0);
		// While scrolling, drawing is clipped to the row panel and two pages are drawn, shifted by
		// 960 px each.
		if( app.menu_pos_add_x != 0){
			req_flush( 1);
			g2d_req_init( layer_zoom[cam_layer], (float)(USER_KEY_BUTTON_MAX + screen_ofx), (float)(152 - screen_ofy), 832f, 364f, 416f, 182f);
			refX -= USER_KEY_BUTTON_MAX + screen_ofx;
			refY -= 152 + screen_ofy;
			scr_cnt = 2;
		}
		for( k=0;k<scr_cnt;k++){
			int cx = refX + app.menu_pos_add_x;
			// A positive offset puts the previous page on the left, so the second pass steps back
			// 4 rows and 960 px. From selOptSta 4 it draws rows 0..3.
			if( k != 0 && app.menu_pos_add_x > 0) {
				dir = -1;
			} else {
				dir = 1;
			}
			if( app.menu_flick_jump_idx >= 0 && k > 0){
				cnt = app.menu_flick_jump_idx;
			} else {
				cnt += (4 * k * dir);
			}
			cx += (960 * (k * dir));
			int cy = refY;
			p = 4;
			n = opt_narabi_tbl.Length;
			// Visible rows are counted by the same rule menu_option_ctrl uses, but with the table
			// length instead of getOptMax.
			m = n/4 * 4;
			if( m == n){
				m -= 4;
			} else if( cnt >= m){
				p = n%4;
			}
			if( cnt == 4){ p = 3;}
			for( i=0;i<4 && cnt+i < n;i++){
				if( opt_narabi_tbl[cnt+i] == KEY_DIR_24){
					p--;
				}
			}
			for( i=0;i<p;i++)
			{
				j = cnt+i;
				opt_ary = opt_narabi_tbl[j];
				key_ofs = 0;
				// Rows 4..7 are drawn lower by KEY_DIR_28.
				if (j >= 4 && j <= 7)key_ofs = KEY_DIR_28;
				cur_state = SYS_KEY_BUTTON_OFF;
				cat = 0;
				if( app.menu_pos_add_x == 0 && app.selSubMnu == 0){
					if( j == 5){
						cat = KEY_DIR_ANA_ALL2;
						if( app.selOpt == j && app.selEula == 0){
							// A selected slider takes a touch strip of 568 px starting at x 307;
							// an unselected slider takes the full 960 px row.
							sys_key_req( cat, 307, 260+key_ofs-11, 568, KEY_DIR_28, 1, 2);
						} else {
							sys_key_req( cat, 0, 260+key_ofs-11, 960, KEY_DIR_28, 1, 2);
						}
					} else if( j == 6){
						cat = KEY_DIR_ANA_ALL3;
						if( app.selOpt == j && app.selEula == 0){
							sys_key_req( cat, 307, 344+key_ofs-11, 568, KEY_DIR_28, 1, 2);
						} else {
							sys_key_req( cat, 0, 344+key_ofs-11, 960, KEY_DIR_28, 1, 2);
						}
					} else {
						cat = KEY_DIR_2+i;
					}
				}
				__setColor( app,0xffffff);
				setShadowColor( app,0x000000);
				// Option 3 in battle or title jumps, and any disabled option, are greyed. A cat of
				// 0 removes the row's key binding.
				if( (j == 3 && (app.btl_jump != 0 || app.title_jump != 0)) || !isEnableOption(j)){	// TITLE
					__setColor( app,0x949494);
				}
				if( j >= 5 && j <= 6){
					drawStrings( opt_idx_str[opt_ary], cx+KEY_DIR_MAX+KEY_DIR_22, cy+(176+84*i)+key_ofs, 0);
				} else {
					drawStrings( opt_idx_str[opt_ary], cx+KEY_DIR_MAX+KEY_DIR_22, cy+(186+84*i)+key_ofs, 0);
				}
				dark = 9;
				setHutiColor( app, 0x000000);
				if( app.selOpt == j && app.selEula == 0){
					if( app.selGrp != 0 || app.title_jump != 0){
						__setColor( app,0xffff00);		// 選択中は黄色
						cur_state |= (int)_KEY_DIR_6;
					}
				} else {
					__setColor( app,0xffffff);		// 文字色戻し
				}
				if( (j == 3 && (app.btl_jump != 0 || app.title_jump != 0)) || !isEnableOption(j)){	// TITLE
					__setColor( app,0x888888);
					cat = 0;
				}
				if( j < 5 || j > 6){
					int X=676;
					int Y=186+84*i+key_ofs;

					s = 0;				// opt_save
					// A negative sys_sav_tbl entry means no stored value, and the first choice is
					// shown. An out-of-range value in the KEY_DIR_14 slot is reset to 0 in the
					// save data itself.
					if( sys_sav_tbl[opt_ary] >= 0){
						s = app.sys_save[ sys_sav_tbl[opt_ary]];
						if( sys_sav_tbl[opt_ary] == KEY_DIR_14 && opt_idx_cnt[opt_ary] <= s){
							app.sys_save[ sys_sav_tbl[opt_ary]] = 0;
							s = 0;
						}
					}
					draw_win_cur_area(app, cx+508, cy+170+i*84+key_ofs, 336, KEY_DIR_ANA_ALL, cur_state, 1, 100, cat);
					if( (j == 3) && ((app.btl_jump != 0) || (app.title_jump != 0))){
						drawString_sub( app, GTEXT.TEXT.no5188, cx+X, cy+Y-2, dark);
					} else if( !isEnableOption(j)){
						drawString_sub( app, GTEXT.TEXT.no5188, cx+X, cy+Y-2, dark);
					} else {
						drawString_sub_key( app,opt_dat_str[opt_ary][s], cx+X, cy+Y-2, dark, cat);
					}
				}
				else if( (cur_state & _KEY_DIR_6) != 0){
					if( j == 5){
						// opt_cursor01
						window_draw(app, cx+341-KEY_DIR_20-6, cy+260+key_ofs-KEY_DIR_10-7, 580, 82, 4194304, 0, 100, 100);
					} else if( j == 6){
						// opt_cursor01
						window_draw(app, cx+341-KEY_DIR_20-6, cy+260+84+key_ofs-KEY_DIR_10-7, 580, 82, 4194304, 0, 100, 100);
					}
				}
				if( j == 5){
					// The gauges read sys_save[2] and sys_save[KEY_DIR_12], the slots that the
					// defaults reset also writes.
					vol_gage_draw( app, app.sys_save[ 2],	100,	cx+341, cy+260+key_ofs,		500);
				} else if( j == 6){
					vol_gage_draw( app, app.sys_save[ KEY_DIR_12],	100,	cx+341, cy+260+84+key_ofs,	500);
				}
			}
		}
		// Ends the clipped pass from the scroll branch and restores the normal layer.
		if( app.menu_pos_add_x != 0){
			req_flush( 1);
			g2d_req_init( layer_zoom[cam_layer]);
		}
//#####################################
// 矢印
		if( app.selEula == 0){
			menu_allow_draw( app, 10, 893, 296);
		}

		__setColor( app,0xffffff);		// 文字色戻し
		setShadowColor( app,0x000000);
		exp_str = "";
		// A nonzero crack_flg appends a marker to the version text.
		if( shared_data.crack_flg != 0){ exp_str += "a";}
		int t_x = KEY_DIR_26;
		int t_y = 592;
		j = 10;
		if( app.selEqu == 0){
			str =ver_str + exp_str;
		} else {
			str = "Build:2019/11/19 14:13";
		}
		drawString_sub( app,str, t_x, t_y, 8);
		// The version text gets a touch area padded by j (10 px) on every side.
		sys_key_req( KEY_DIR_11, t_x-j, t_y-j, get_str_width(str)+j*2, font_size+j*2, 1, 2);

//#####################################
// 確認ウインドウ
		if( app.selSubMnu != 0 && app.selSubMnu == 1){
			back_mesh_draw( app);
			if( app.selOpt == 4 && app.selEula == 0){
				// The dialog's highlight index is (selAsk+1)&1, so answer 0 appears as choice 1.
				sel_window_draw( app, 5, 220, menu_sel_str_tbl[8],  menu_sel_ans_str_tbl[8], 2, (app.selAsk+1)&1, KEY_DIR_1, 1, 0xffffff);
			} else {
				sel_window_draw( app, 5, 220, menu_sel_str_tbl[9], menu_sel_ans_str_tbl[9], 2, (app.selAsk+1)&1, KEY_DIR_1, 1, 0xffffff);
			}
		}
		drawButtonNasuFont(app, (app.selEula==2));
	}

	/// <summary>
	/// Handles back. With no dialog open it saves and applies the settings, resets the menu
	/// selection and removes the menu. With a dialog open it only closes the dialog.
	/// </summary>
	void menu_option_ret( GameLib app){
		if( app.selSubMnu == 0){
			data_idx_save( app, app.sys_save, 0/*rval*/, 0/*isCap*/, 452);
			if( app.sys_save[ KEY_DIR_27] == 0){
				CHK_GSYS.setLanguage( 0, 1);
			} else {
				CHK_GSYS.setLanguage( 1, 1);
			}
			vib_time_set( app, 99);
			txt_spd_chg( app);
			// Copies the stored value into script flag 140 so later scripts can read it.
			app.scr_flg[140] = app.sys_save[KEY_DIR_11];

			app.chrMakChk = true;
			app.selMnu = 1;
			sel_ctrl_sub_init( app, 2, app.selSys, 6, 2, 1);
			app.sub_cock_draw_cancel_flg = 0;

			app.selGrp = 0;
			app.selOpt = 0;
			app.genCnt = 0;
			app.selEqu = 0;
			kill_menu();
		} else {
			app.selSubMnu = 0;
		}
	}


	/// <summary>
	/// Prepares the nested settings menu. selEqu and genCnt are reused to hold the current key
	/// display offsets. In title mode only sub_menu_flg is set; elsewhere the settings handlers are
	/// pushed with add_menu.
	/// </summary>
	void menu_setting_init( GameLib app){
		app.selAsk = 0;
		app.genFlg = 0;
		app.selEqu = shared_data.key_disp_ofs[0].ofsX;
		app.genCnt = shared_data.key_disp_ofs[0].ofsY;
		app.selItm = 0;
		app.selUse = 0;
		if( app.title_jump != 0){
			app.sub_menu_flg = 1;
		} else {
			add_menu( this.menu_setting_ctrl
					, this.menu_setting_draw
					, this.menu_setting_ret
			);
		}
	}
}
