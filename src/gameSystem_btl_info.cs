/*
 * Works out the final damage of one battle hit and draws the status icons over a fighter.
 * add_para_hosei_dam_get takes a base damage and runs it through a long chain of percentage
 * adjustments. These come from buff arrays, equipment effects queried through soubi_kouka_chk and
 * soubi_kouka_chk_sub, elements, status and flag bits, combo count and the current skill's
 * skill_data_tbl row picked by app.skillIdxSta. It also advances app.dam_req_num for repeated
 * hits. btl_stat_ptn_draw lays out status, resistance and stat up/down icons for one fighter and
 * returns how many icons st_icon_draw_num_get reported. In both methods, indexes below
 * app.btl_ply_max are party members and indexes at or above it are monsters, offset by btl_ply_max
 * into the monster arrays.
 */
using UnityEngine;

public partial class gameSystem {

#region 味方出撃


	/// <summary>
	/// Read in parallel in btl_stat_ptn_draw: slot a pairs an up bit (1&lt;&lt;12, 1&lt;&lt;11,
	/// 1&lt;&lt;13, 1&lt;&lt;14) and a down bit (1&lt;&lt;24, 1&lt;&lt;23, 1&lt;&lt;25,
	/// 1&lt;&lt;26) of the stat word with the icon pattern drawn for that slot.
	/// </summary>
	int[] stat_up_flg_list = new int[]{4096, 2048, 8192, 16384};
	int[] stat_down_flg_list = new int[]{16777216, 8388608, 33554432, 67108864};
	int[] stat_icon_list = new int[]{243, 244, 245, 246};



#endregion


#region プレイヤー整数値取得
	// ダメージ補正
	long add_para_hosei_dam_get( GameLib app, int use_idx, int target_idx, long dam, int mode )
	{
		// Scratch variables; a also holds the agility total and combo cap later, and e/f
		// accumulate HP sums.
		int a, b, c, d, e, f;
		// Every step scales the running value, so adjustments compound and their order matters:
		// 1000 with +20% then -10% gives 1200 then 1080, and integer division truncates at each
		// step.
		long ret_num = dam;
		// With c set to 1 the loop body runs exactly once.
		for( c=1,b=0;b<c;b++ ){
			// Mode 0 reads the str/def buff arrays and mode 1 the mnd/mdef arrays; any other mode
			// skips both blocks and goes straight to the shared steps.
			if( mode == 0 ){
				// The buff arrays are indexed by the btl_main_chr_get result, not by use_idx
				// itself.
				d = btl_main_chr_get( app, use_idx );
				if( app.btl_chr_add_str[d]+app.btl_chr_add_str2[d] != 0 ){
					// A positive total counts the first array twice: add_str 10 and add_str2 5
					// give +25%, so 1000 becomes 1250; a negative total uses the plain sum.
					if( app.btl_chr_add_str[d]+app.btl_chr_add_str2[d] > 0 )
						ret_num += ret_num*(app.btl_chr_add_str[d]*2+app.btl_chr_add_str2[d])/100;
					else
						ret_num += ret_num*(app.btl_chr_add_str[d]+app.btl_chr_add_str2[d])/100;
				}
				d = btl_main_chr_get( app, target_idx );
				// When skill column 8 is 174, a positive defense bonus on the target is ignored,
				// while a negative one still applies.
				if( skill_data_tbl[app.skillIdxSta][8] != 174 || app.btl_chr_add_def[d]+app.btl_chr_add_def2[d] < 0 ){
					if( app.btl_chr_add_def[d]+app.btl_chr_add_def2[d] != 0 )
						ret_num -= ret_num*(app.btl_chr_add_def[d]+app.btl_chr_add_def2[d])/100;
				}
				// Only for command 9 from a party member; effect 170 also needs the first
				// main_koudou_data entry to be flagged 1 and to resolve to command 9.
				if( app.btl_com_dat == 9 && use_idx < app.btl_ply_max ){
					long work;
					work = soubi_kouka_chk_sub( app, use_idx, 170, 1 );
					if( work != 0 && app.main_koudou_data[0,1] == 1 && btl_com_dat_get( app, app.main_koudou_data[0,3] ) == 9 ){
						ret_num += ret_num*work/100;
					}
					work = soubi_kouka_chk( app, use_idx, 69 );
					if( work != 0 ){
						ret_num += ret_num*work/100;
					}
					// At or below one fifth of max HP, any nonzero effect 179 doubles the damage
					// whatever its size.
					if( btl_chr_hp_get( app, use_idx ) <= btl_chr_hpmax_get( app, use_idx )/5 ){
						work = soubi_kouka_chk( app, use_idx, 179 );
						if( work != 0 ){
							ret_num += ret_num;
						}
					}
				}
				long work3;
				// Target-side effects 113 and 150 reduce damage; attacker effect 66 raises it.
				work3 = soubi_kouka_chk_sub( app, target_idx, 113, 1 );
				if( work3 != 0 ){
					ret_num -= ret_num*work3/100;
				}
				work3 = soubi_kouka_chk( app, use_idx, 66 );
				if( work3 != 0 ){
					ret_num += ret_num*work3/100;
				}
				work3 = soubi_kouka_chk_sub( app, target_idx, 150, 1 );
				if( work3 != 0 ){
					ret_num -= ret_num*work3/100;
				}
			}else if( mode == 1 ){
				d = btl_main_chr_get( app, use_idx );
				if( app.btl_chr_add_mnd[d]+app.btl_chr_add_mnd2[d] != 0 ){
					if( app.btl_chr_add_mnd[d]+app.btl_chr_add_mnd2[d] > 0 )
						ret_num += ret_num*(app.btl_chr_add_mnd[d]*2+app.btl_chr_add_mnd2[d])/100;
					else
						ret_num += ret_num*(app.btl_chr_add_mnd[d]+app.btl_chr_add_mnd2[d])/100;
				}
				d = btl_main_chr_get( app, target_idx );
				if( app.btl_chr_add_mdef[d]+app.btl_chr_add_mdef2[d] != 0 ){
					// When skill column 8 is 220, a positive target bonus is skipped. A negative
					// total doubles its first array before being subtracted, so add_mdef -10 gives
					// +20%.
					if( skill_data_tbl[app.skillIdxSta][8] != 220 || app.btl_chr_add_mdef[d]+app.btl_chr_add_mdef2[d] < 0 ){
						if( app.btl_chr_add_mdef[d]+app.btl_chr_add_mdef2[d] < 0 )
							ret_num -= ret_num*(app.btl_chr_add_mdef[d]*2+app.btl_chr_add_mdef2[d])/100;
						else
							ret_num -= ret_num*(app.btl_chr_add_mdef[d]+app.btl_chr_add_mdef2[d])/100;
					}
				}
				// The whole block is skipped for command 3; skill column 1 values 1, 2, 4 and 8
				// each select one of effects 117 to 120.
				if( app.btl_com_dat != 3 ){		// 列攻撃
					if( app.btl_com_dat == 2 ){	// 全体攻撃
						long work;
						work = soubi_kouka_chk( app, use_idx, 252 );
						if( work != 0 ){
							ret_num += ret_num*work/100;
						}
					}
					if( skill_data_tbl[app.skillIdxSta][1] == 1 ){
						long work;
						work = soubi_kouka_chk( app, use_idx, 117 );
						if( work != 0 ){
							ret_num += ret_num*work/100;
						}
					}else if( skill_data_tbl[app.skillIdxSta][1] == 2 ){
						long work;
						work = soubi_kouka_chk( app, use_idx, 118 );
						if( work != 0 ){
							ret_num += ret_num*work/100;
						}
					}else if( skill_data_tbl[app.skillIdxSta][1] == 4 ){
						long work;
						work = soubi_kouka_chk( app, use_idx, 119 );
						if( work != 0 ){
							ret_num += ret_num*work/100;
						}
					}else if( skill_data_tbl[app.skillIdxSta][1] == 8 ){
						long work;
						work = soubi_kouka_chk( app, use_idx, 120 );
						if( work != 0 ){
							ret_num += ret_num*work/100;
						}
					}
					long work3;
					work3 = soubi_kouka_chk( app, use_idx, 23 );
					if( work3 != 0 ){
						ret_num += ret_num*work3/100;
					}
					if( btl_stat_chk( app, use_idx, 7680 ) != 0
						|| btl_flg_chk( app, use_idx, 1<<26, 1 ) != 0
						|| btl_flg_chk( app, use_idx, 1<<25, 2 ) != 0 ){
						long work;
						work = soubi_kouka_chk( app, use_idx, 235 );
						if( work != 0 ){
							ret_num += ret_num*work/100;
						}
					}
				}
				// Effect 149 is checked on both the attacker and the target, and each one reduces
				// the damage.
				long work2;
				work2 = soubi_kouka_chk( app, use_idx, 149 );
				if( work2 != 0 ){
					ret_num -= ret_num*work2/100L;
				}
				work2 = soubi_kouka_chk_sub( app, target_idx, 149, 1 );
				if( work2 != 0 ){
					ret_num -= ret_num*work2/100L;
				}
				work2 = soubi_kouka_chk_sub( app, target_idx, 200, 1 );
				if( work2 != 0 ){
					ret_num -= ret_num*work2/100L;
				}
				// Monster attackers only; the monster's element value selects one of target
				// effects 196 to 199 as a reduction.
				if( use_idx >= app.btl_ply_max ){
					if( app.btl_mst_zoku[use_idx-app.btl_ply_max] == 1 ){		// 地属性
						long work;
						work = soubi_kouka_chk_sub( app, target_idx, 196, 1 );
						if( work != 0 ){
							ret_num -= ret_num*work/100;
						}
					}else if( app.btl_mst_zoku[use_idx-app.btl_ply_max] == 2 ){	// 風属性
						long work;
						work = soubi_kouka_chk_sub( app, target_idx, 197, 1 );
						if( work != 0 ){
							ret_num -= ret_num*work/100;
						}
					}else if( app.btl_mst_zoku[use_idx-app.btl_ply_max] == 3 ){	// 火属性
						long work;
						work = soubi_kouka_chk_sub( app, target_idx, 198, 1 );
						if( work != 0 ){
							ret_num -= ret_num*work/100;
						}
					}else if( app.btl_mst_zoku[use_idx-app.btl_ply_max] == 4 ){	// 水属性
						long work;
						work = soubi_kouka_chk_sub( app, target_idx, 199, 1 );
						if( work != 0 ){
							ret_num -= ret_num*work/100;
						}
					}
				}
			}
			// Against a monster, the attacker's effects are matched to the target's element;
			// effect 178 applies to any nonzero element, while element 0 instead gets effect 15
			// and, for skill column 9 value 270, +25%.
			if( target_idx >= app.btl_ply_max ){
				long work;
				work = soubi_kouka_chk( app, use_idx, 16 );
				if( work != 0 && app.btl_mst_zoku[target_idx-app.btl_ply_max] == 1 ){
					ret_num += ret_num*work/100;
				}
				work = soubi_kouka_chk( app, use_idx, 17 );
				if( work != 0 && app.btl_mst_zoku[target_idx-app.btl_ply_max] == 2 ){
					ret_num += ret_num*work/100;
				}
				work = soubi_kouka_chk( app, use_idx, 177 );
				if( work != 0 && app.btl_mst_zoku[target_idx-app.btl_ply_max] == 3 ){
					ret_num += ret_num*work/100;
				}
				work = soubi_kouka_chk( app, use_idx, 178 );
				if( work != 0 && app.btl_mst_zoku[target_idx-app.btl_ply_max] != 0 ){
					ret_num += ret_num*work/100;
				}
				if( app.btl_mst_zoku[target_idx-app.btl_ply_max] == 0 ){
					work = soubi_kouka_chk( app, use_idx, 15 );
					if( work != 0 ){
						ret_num += ret_num*work/100;
					}
					if( skill_data_tbl[app.skillIdxSta][9] == 270 ){
						ret_num += ret_num/4;
					}
				}
				// Monster table column 20 bit 1<<10 enables effect 140 and, for skill column 8
				// value 43, +50%.
				if( (app.monster_dat_tbl[target_idx-app.btl_ply_max][20]&1024) != 0 ){
					work = soubi_kouka_chk( app, use_idx, 140 );
					if( work != 0 ){
						ret_num += ret_num*work/100;
					}
					if( skill_data_tbl[app.skillIdxSta][8] == 43 ){
						ret_num += ret_num/2;
					}
				}
				if( (app.btl_chr_flg3[use_idx]&(1<<27)) != 0 ){
					// Flag3 bit 27 on the attacker scales by 2.5: 1000 becomes 2500.
					ret_num = ret_num*25/10;
				}
			}else{
				if( app.btl_com_dat == 9 || app.btl_com_dat == 2 ){
					// Called for its effect on battle state; its return value is not used here.
					btl_emy_skill_zoku_get( app, use_idx, app.skillIdxSta );
				}
				long work2;
				work2 = soubi_kouka_chk( app, target_idx, 195 );
				// scr_hensu[1211+idx] gives a per-member offset into scr_hensu from 691; effect
				// 195 only applies while that slot is -1.
				if( work2 != 0 && app.scr_hensu[691+app.scr_hensu[1211+target_idx]] == -1 ){
					ret_num -= ret_num*work2/100;
				}
				work2 = soubi_kouka_chk_sub( app, target_idx, 75, 1 );
				if( work2 != 0 ){
					ret_num += ret_num*work2/100;
				}
				if( skill_data_tbl[app.skillIdxSta][1] == 1 ){
					work2 = soubi_kouka_chk_sub( app, target_idx, 260, 1 );
					if( work2 != 0 ){
						ret_num -= ret_num*work2/100;
					}
				}else if( skill_data_tbl[app.skillIdxSta][1] == 2 ){
					work2 = soubi_kouka_chk_sub( app, target_idx, 261, 1 );
					if( work2 != 0 ){
						ret_num -= ret_num*work2/100;
					}
				}else if( skill_data_tbl[app.skillIdxSta][1] == 4 ){
					work2 = soubi_kouka_chk_sub( app, target_idx, 262, 1 );
					if( work2 != 0 ){
						ret_num -= ret_num*work2/100;
					}
				}else if( skill_data_tbl[app.skillIdxSta][1] == 8 ){
					work2 = soubi_kouka_chk_sub( app, target_idx, 263, 1 );
					if( work2 != 0 ){
						ret_num -= ret_num*work2/100;
					}
				}

				// Two percent per held item 389: holding 5 cuts damage by 10%.
				work2 = (int)get_have_item_num( app, 389, 1 )*2;
				if( work2 != 0 ){
					ret_num -= ret_num*work2/100;
				}
				// Only when the target's flg2 bit 26 is set; effect 296 is added to 303 for
				// command 2 or 318 for command 9 before being applied as one reduction.
				if( (app.btl_chr_flg2[target_idx]&(1<<26)) != 0 ){
					work2 = soubi_kouka_chk_sub( app, target_idx, 296, 1 );
					if( app.btl_com_dat == 2 ){
						work2 += soubi_kouka_chk_sub( app, target_idx, 303, 1 );
					}else if( app.btl_com_dat == 9 ){
						work2 += soubi_kouka_chk_sub( app, target_idx, 318, 1 );
					}
					if( work2 != 0 ){
						ret_num -= ret_num*work2/100;
					}
				}
			}
			if( use_idx >= app.btl_ply_max ){
				// Monster attackers gain +25% when scr_flg[142] is set and
				// scr_hensu[269]*3+scr_hensu[270] equals 7; skill column 9 value 297 adds 15% per
				// skl_count, so 3 gives +45%.
				if( app.scr_flg[142] != 0 && app.scr_hensu[269]*3+app.scr_hensu[270] == 7 ){
					ret_num += ret_num/4;
				}
				if( skill_data_tbl[app.skillIdxSta][9] == 297 ){
					ret_num += ret_num*(app.skl_count[use_idx]*15)/100;
				}
				if( app.btl_mst_zoku[use_idx-app.btl_ply_max] == 4 ){		// 水属性
					long work;
					work = soubi_kouka_chk_sub( app, target_idx, 321, 1 );
					if( work != 0 ){
						ret_num -= ret_num*work/100;
					}
				}
			}else{
				// Skill column 8 value 209 boosts targets at position 0 and value 210 boosts all
				// others, each by 25%.
				if( skill_data_tbl[app.skillIdxSta][8] == 209 ){
					if( app.btl_chr_pos[target_idx] == 0 ){
						ret_num += ret_num/4;
					}
				}else if( skill_data_tbl[app.skillIdxSta][8] == 210 ){
					if( app.btl_chr_pos[target_idx] != 0 ){
						ret_num += ret_num/4;
					}
				}
				long work2;
				work2 = soubi_kouka_chk_sub( app, use_idx, 75, 1 );
				if( work2 != 0 ){
					ret_num += ret_num*work2/100;
				}

				// With flg2 bit 26, the damage first gains 25%, then every matching effect below
				// is summed into work2 and applied as a single percentage, so these bonuses add
				// rather than compound.
				if( (app.btl_chr_flg2[use_idx]&(1<<26)) != 0 ){
					ret_num += ret_num/4;
					work2 = 0;
					if( mode == 0 ){
						work2 += soubi_kouka_chk( app, use_idx, 276 );
						if( app.btl_com_dat == 9 ){
							work2 += soubi_kouka_chk( app, use_idx, 302 );
						}
					}else{
						work2 += soubi_kouka_chk( app, use_idx, 292 );
					}
					work2 += soubi_kouka_chk( app, use_idx, 293 );
					if( app.scr_hensu[691+app.scr_hensu[1211+use_idx]] == -1 ){
						work2 += soubi_kouka_chk( app, use_idx, 295 );
					}
					if( app.skillIdxSta == 20 || app.skillIdxSta == 23 || app.skillIdxSta == 25 || app.skillIdxSta == 28 || app.skillIdxSta == 31 ){
						work2 += soubi_kouka_chk( app, use_idx, 312 );
					}
					// e and f grow across the party and work2 gains a third of the running
					// missing-HP percent on every iteration. With two members of max 100 at 50 and
					// 100 written HP, this adds 16 then 8, for 24.
					if( soubi_kouka_chk( app, use_idx, 284 ) != 0 ){
						e = f = 0;
						for( a=0;a<app.btl_ply_max;a++ ){
							e += app.btl_chr_hp_max[a];
							f += app.btl_chr_hp_write[a];
							work2 += ((e-f)*100/e)/3;
						}
					}
					// All four low status bits set selects effect 301; otherwise any of bits 4 to
					// 7 selects effect 309.
					if( (app.btl_chr_stat[use_idx]&15) == 15 ){
						work2 += soubi_kouka_chk( app, use_idx, 301 );
					}else if( (app.btl_chr_stat[use_idx]&240) != 0 ){
						work2 += soubi_kouka_chk( app, use_idx, 309 );
					}
					if( app.btl_com_dat == 9 || app.btl_com_dat == 2 ){
						if( skill_data_tbl[app.skillIdxSta][1] == 1 ){
							work2 += soubi_kouka_chk( app, use_idx, 289 );
						}
					}
					if( target_idx >= app.btl_ply_max ){
						if( app.btl_mst_zoku[target_idx-app.btl_ply_max] == 4 ){
							work2 += soubi_kouka_chk( app, use_idx, 286 );
						}else if( app.btl_mst_zoku[target_idx-app.btl_ply_max] == 1 ){
							work2 += soubi_kouka_chk( app, use_idx, 313 );
						}else if( app.btl_mst_zoku[target_idx-app.btl_ply_max] == 2 ){
							work2 += soubi_kouka_chk( app, use_idx, 314 );
						}else if( app.btl_mst_zoku[target_idx-app.btl_ply_max] == 3 ){
							work2 += soubi_kouka_chk( app, use_idx, 315 );
						}
					}
					if( work2 != 0 ){
						ret_num += ret_num*work2/100;
					}
				}
				work2 = (int)get_have_item_num( app, 388, 1 )*2;
				if( work2 != 0 ){
					ret_num += ret_num*work2/100;
				}
			}
			if( skill_data_tbl[app.skillIdxSta][8] == 73 ){
				// Skill column 8 value 73 adds 50% when the target has any status bit in mask
				// 0xbe00.
				if( (app.btl_chr_stat[target_idx]&0xbe00) != 0 ){
					ret_num += ret_num/2;
				}
			}
			if( skill_data_tbl[app.skillIdxSta][8] == 68 ){
				// Adds the held count of the item named in skill column 11 times the percent in
				// column 12, multiplying left to right before the division.
				ret_num += ret_num*(int)get_have_item_num( app, skill_data_tbl[app.skillIdxSta][11], 0 )*skill_data_tbl[app.skillIdxSta][12]/100;
			}
			if( (app.btl_chr_flg3[target_idx]&(1<<6)) != 0 ){
				ret_num /= 2;
			}
			if( skill_data_tbl[app.skillIdxSta][8] == 190 ){
				// Uses raw use_idx for agility. The total over 200 scales the damage, so agility
				// 100 with no bonuses halves it and 400 doubles it.
				a = app.btl_chr_agl[use_idx] + app.btl_chr_agl2[use_idx] + app.btl_chr_agl[use_idx]*(app.btl_chr_add_agl[use_idx]+app.btl_chr_add_agl2[use_idx])/100;
				ret_num = ret_num*a/200;
			}
			if( (app.btl_chr_flg2[use_idx]&(1<<11)) != 0 ){
				ret_num += ret_num*30/100;
			}
			if( (app.btl_chr_flg2[target_idx]&(1<<22)) != 0 ){
				long work;
				work = soubi_kouka_chk( app, use_idx, 37 );
				if( work != 0 ){
					ret_num += ret_num*work/100;
				}
			}
			long work1;
			work1 = soubi_kouka_chk_sub( app, target_idx, 21, 1 );
			if( work1 != 0 ){
				ret_num += ret_num*work1/100;
			}
			work1 = soubi_kouka_chk( app, use_idx, 239 );
			// Effect 239 counts only when it equals exactly 2: +10% on the attacker, -10% for each
			// target-side match.
			if( work1 == 2 ){
				ret_num += ret_num/10;
			}
			work1 = soubi_kouka_chk( app, target_idx, 239 );
			if( work1 == 2 ){
				ret_num -= ret_num/10;
			}
			work1 = soubi_kouka_chk_sub( app, target_idx, 239, 4 );
			if( work1 == 2 ){
				ret_num -= ret_num/10;
			}
			work1 = soubi_kouka_chk( app, use_idx, 222 );
			if( work1 != 0 ){
				// Effect 222 gives that many percent per slot counted by otachidai_cnt_get.
				ret_num += ret_num*work1*otachidai_cnt_get( app )/100L;
			}
			// Status bit 16 adds 30% and takes priority over bit 8, which removes a quarter.
			if( (app.btl_chr_stat[use_idx]&(1<<16)) != 0 ){
				ret_num += ret_num*30/100;
			}else if( (app.btl_chr_stat[use_idx]&(1<<8)) != 0 ){
				ret_num -= ret_num>>2;
			}
			if( (app.btl_chr_stat[target_idx]&(1<<16)) != 0 ){
				ret_num += ret_num*30/100;
			}
			// Doubling for btl_chr_vector only applies when attacker and target are on opposite
			// sides.
			if( target_idx < app.btl_ply_max && use_idx >= app.btl_ply_max
				|| target_idx >= app.btl_ply_max && use_idx < app.btl_ply_max ){
				if( app.btl_chr_vector[target_idx] != 0 ){
					ret_num *= 2;
				}
			}
			// The combo count is capped at 200, so at most 40 units, divided by KEY_MANUVA, scale
			// the damage.
			if( app.skl_combo_num > 0 ){
				int wk = app.skl_combo_num;
				if( wk >= 200 ){
					wk = 200;
				}
				ret_num += ret_num*(wk/5)/(int)KEY_MANUVA;
			}
			// For commands 9 and 2: unless btl_esc_flg is set, skill column 9 value 160 halves and
			// 161 adds half; then effect 213 or 214 applies, depending on column 3 and column 2.
			if( app.btl_com_dat == 9 || app.btl_com_dat == 2 ){
				if( app.btl_esc_flg == false ){
					if( skill_data_tbl[app.skillIdxSta][9] == 160 ){
						ret_num >>= 1;
					}else if( skill_data_tbl[app.skillIdxSta][9] == 161 ){
						ret_num += ret_num>>1;
					}
				}
				if( skill_data_tbl[app.skillIdxSta][3] == KEY_DIR_SC_DN
					|| skill_data_tbl[app.skillIdxSta][2] == 2
					|| skill_data_tbl[app.skillIdxSta][2] == 1){
					long work;
					work = soubi_kouka_chk( app, use_idx, 213 );
					if( work != 0 ){
						ret_num += ret_num*work/100;
					}
				}else{
					long work;
					work = soubi_kouka_chk( app, use_idx, 214 );
					if( work != 0 ){
						ret_num += ret_num*work/100;
					}
				}
			}
			if( skill_data_tbl[app.skillIdxSta][8] == 189 || skill_data_tbl[app.skillIdxSta][9] == 189 ){
				if( app.btl_chr_pos[target_idx] != 0 ){
					ret_num >>= 1;
				}
			}
			// Needs the first queued actor to be a party member whose scr_hensu value matches
			// skill column 13, or is 4 or more when column 13 is 6.
			if( skill_data_tbl[app.skillIdxSta][9] == 284 && app.btl_act_que_tbl[0] < app.btl_ply_max ){
				if( app.scr_hensu[1211+app.btl_act_que_tbl[0]] == skill_data_tbl[app.skillIdxSta][13]
					|| skill_data_tbl[app.skillIdxSta][13] == 6 && app.scr_hensu[1211+app.btl_act_que_tbl[0]] >= 4 ){
					ret_num += ret_num>>1;
				}
			}
			if( (app.btl_chr_flg[use_idx]&(1<<23)) != 0 ){
				ret_num *= 2;
			}
			if( (app.btl_chr_flg[target_idx]&(1<<21)) != 0 ){
				if( (app.btl_chr_flg2[target_idx]&(1<<26)) != 0 ){
					// A target flg bit 21 normally adds 50%; with flg2 bit 26 effect 275 lowers
					// that, so 20 gives +30%.
					ret_num += ret_num*(50-soubi_kouka_chk( app, target_idx, 275 ))/100;
				}else{
					ret_num += ret_num/2;
				}
			}
			// The same flag check halves damage on the attacker and doubles it on the target.
			if( btl_flg_chk( app, use_idx, 1<<25, 2 ) != 0 ){
				ret_num /= 2;
			}
			if( btl_flg_chk( app, target_idx, 1<<25, 2 ) != 0 ){
				ret_num *= 2;
			}
			if( app.btl_up_damage[use_idx] != 0 ){
				ret_num += ret_num*app.btl_up_damage[use_idx]/100;
			}
			if( soubi_kouka_chk( app, use_idx, 80 ) != 0 ){
				// Effect 80 adds one percent per combo hit, capped at 400: a combo of 150 makes
				// 1000 into 2500.
				a = app.skl_combo_num;
				if( a > 400 ){
					a = 400;
				}
				ret_num += ret_num*a/100;
			}
			work1 = soubi_kouka_chk_sub( app, target_idx, 115, 1 );
			if( work1 != 0 ){
				ret_num -= ret_num*work1/100;
			}
			work1 = soubi_kouka_chk_sub( app, target_idx, 167, 1 );
			// Effect 167 on the target cuts a quarter only when it is 2 or more.
			if( work1 >= 2 ){
				ret_num -= ret_num/4;
			}
			if( app.btl_com_dat == 9 ){
				work1 = soubi_kouka_chk( app, use_idx, 28 );
				if( work1 != 0 ){
					ret_num += ret_num*work1/100;
				}
			}
			if( app.ouen_flg == 1 ){
				ret_num += ret_num/2;
			}
			// The adjusted value replaces dam before the repeated-hit step below.
			dam = ret_num;
		}
		// For skills with 187 in column 8 or 9 and a matching column 3 or column 2, damage depends
		// on dam_req_num, which this code only increments, so each later call in a sequence sees a
		// larger count.
		if( skill_data_tbl[app.skillIdxSta][8] == 187 || skill_data_tbl[app.skillIdxSta][9] == 187 ){
			if( skill_data_tbl[app.skillIdxSta][3] == 13
				|| skill_data_tbl[app.skillIdxSta][3] == 15
				|| skill_data_tbl[app.skillIdxSta][3] == 11
				|| skill_data_tbl[app.skillIdxSta][3] == 6
				|| skill_data_tbl[app.skillIdxSta][3] == 8
				|| skill_data_tbl[app.skillIdxSta][2] == 2
				|| skill_data_tbl[app.skillIdxSta][2] == 1){
				if( skill_data_tbl[app.skillIdxSta][9] == 226 ){
					// Column 9 value 226 grows damage by half per earlier hit: with dam_req_num 3,
					// 1000 becomes 2000.
					dam += (dam>>1)*(app.dam_req_num-1);
				}else{
					// Otherwise each counted hit removes 5%: dam_req_num 2 cuts 10%. The counter
					// then advances on every call, or, in the 197/direction case, only when
					// dam_req_idx matches this target.
					dam -= dam*(app.dam_req_num*5)/100;
					if( skill_data_tbl[app.skillIdxSta][9] == 197
						|| ((skill_data_tbl[app.skillIdxSta][2] == 2
						|| skill_data_tbl[app.skillIdxSta][2] == 1)
						&& skill_data_tbl[app.skillIdxSta][3] != 0) ){
						if( app.dam_req_idx == target_idx ){
							app.dam_req_num++;
						}
					}else{
						app.dam_req_num++;
					}
				}
			}
		}
		// Against monsters, damage doubles when sys_save[359] is set and isEnableEmyDamUp2 allows
		// it.
		if( target_idx >= app.btl_ply_max ){
			if( app.sys_save[359] != 0 ){
				if( isEnableEmyDamUp2() ){
					dam *= 2;
				}
			}
		}


		// damage_counter_stop with mode 0 gives the returned value.
		dam = damage_counter_stop( app, dam, 0 );

		return dam;
	}


	/// <summary>
	/// Counts how many of six slots have a positive scr_hensu[3696+a] together with
	/// scr_hensu[3759+a] equal to 2, so the result is 0 to 6.
	/// </summary>
	int otachidai_cnt_get( GameLib app )
	{
		int a, ret_num = 0;
		for( a=0;a<6;a++ ){
			if( app.scr_hensu[3696+a] > 0 && app.scr_hensu[3759+a] == 2 ){
				ret_num ++;
			}
		}
		return ret_num;
	}
#endregion

#region 敵出現

	/// <summary>
	/// b counts icons placed so far. Monster icons go three to a row, 25 px apart and centred on x
	/// using m, the icons still to place: with 2 they sit at x-25 and x, with 3 or more at x-37,
	/// x-12, x+13. Party icons form one row from x+4.
	/// </summary>
	int btl_stat_ptn_draw( GameLib app, int idx, int x, int y, int stat )
	{
		int a, b, c, d, e, f, g, h, i, l, m;
		int n = 3;
		bool batch_disp = false;

		b = 0;
		i = st_icon_draw_num_get( app, stat, 0, idx );
		l = st_icon_draw_num_get( app, stat, 1, idx );
		l += st_icon_draw_num_get( app, stat, 2, idx );

		// With batch_disp true, the three display conditions below always pass, so the sysTim%120
		// alternation never hides a group.
		batch_disp = true;
		m = l;
		d = c = 25;
		e = 25;
		if( batch_disp || i == 0 && l != 0 || app.sysTim%120 < 60 ){
			f = stat_taisei_darw_list.Length;
			for( a=0;a<f;a++ ){
				// A resistance icon, with pattern 95 laid over it at half scale, is shown only for
				// monsters and only when its matching status is not itself in stat; entry 1<<29
				// instead needs flg2 bit 25 clear. b still advances for party members.
				if( (app.btl_chr_flg3[idx]&stat_taisei_darw_list[a]) != 0 ){
					if( ( stat_taisei_darw_list[a] == (1<<29) && (app.btl_chr_flg2[idx]&(1<<25)) == 0 )
						|| (stat_taisei_darw_list[a] != (1<<29) && (stat&stat_darw_list[a]) == 0) ){
						if( idx >= app.btl_ply_max ){
							draw_ptn_sub( app, (int)stat_taisei_darw_icon_tbl[a], x+b%3*d-(m<=2?d*m/2:d*3/2), y+b/3*e, 75, 75, 0 );
							draw_ptn_sub2( app, 95, x+b%3*d-(m<=2?d*m/2:d*3/2), y+b/3*e, 38, 38, 0, 100, 100 );
						}
						b++;
						// After every third icon, m drops by 3 so the next row centres on the
						// icons left.
						if( (b)%n == 0 ){
							m -= n;
						}
					}
				}
			}
			f = stat_darw_list.Length;
			for( a=0;a<f;a++ ){
				if( (stat&(stat_darw_list[a])) != 0 ){
					if( idx >= app.btl_ply_max ){
						draw_ptn_sub( app, (int)stat_darw_icon_tbl[a], x+b%3*d-(m<=2?d*m/2:d*3/2), y+b/3*e, 75, 75, 0 );
					}else{
						draw_ptn_sub( app, (int)stat_darw_icon_tbl[a], x+4+b*d,y+4, 75, 75, 0 );
					}
					b++;
					if( (b)%n == 0 ){
						m -= n;
					}
				}
			}
		}
		if( batch_disp || i == 0 && l != 0 || app.sysTim%120 < 60 ){
			// The two branches are exclusive, so at most one of icons 119 and 118 is drawn even
			// when flags for both are set.
			if( (app.btl_chr_flg[idx]&((1<<14)|(1<<22)|(1<<30)))!=0 || (app.btl_chr_flg2[idx]&((1<<7)|(1<<15)|(1<<20)))!=0
				|| (app.btl_chr_flg3[idx]&((1<<6)|(1<<8)|(1<<14)|(1<<15)|(1<<17)|(1<<18)|(1<<20)|(1<<21)|(1<<22)|(1<<23)|(1<<24)|(1<<26)|(1<<31)))!=0
				|| (idx >= app.btl_ply_max && (app.monster_dat_tbl[idx-app.btl_ply_max][20]&(1<<13))!=0)){		// 力ダウン
				if( idx >= app.btl_ply_max ){
					draw_ptn_sub( app, 119, x+b%3*d-(m<=2?d*m/2:d*3/2), y+b/3*e, 75, 75, 0 );
				}else{
					draw_ptn_sub( app, 119, x+4+b*d,y+4, 75, 75, 0 );
				}
				b++;
				if( (b)%n == 0 ){
					m -= n;
				}
			}else if( (app.btl_chr_flg[idx]&((1<<13)|(1<<29)))!=0 || (app.btl_chr_flg2[idx]&((1<<14)|(1<<16)))!=0 ){		// 魔力ダウン
				if( idx >= app.btl_ply_max ){
					draw_ptn_sub( app, 118, x+b%3*d-(m<=2?d*m/2:d*3/2), y+b/3*e, 75, 75, 0 );
				}else{
					draw_ptn_sub( app, 118, x+4+b*d,y+4, 75, 75, 0 );
				}
				b++;
				if( (b)%n == 0 ){
					m -= n;
				}
			}
			if( (app.btl_chr_flg[idx]&(1<<25))!=0 || (app.btl_chr_flg3[idx]&((1<<2)|(1<<4)))!=0 ){	// 攻撃までできない
				if( idx >= app.btl_ply_max ){
					draw_ptn_sub( app, 117, x+b%3*d-(m<=2?d*m/2:d*3/2), y+b/3*e, 75, 75, 0 );
				}else{
					draw_ptn_sub( app, 117, x+4+b*d,y+4, 75, 75, 0 );
				}
				b++;
				if( (b)%n == 0 ){
					m -= n;
				}
			}
			// Party only; with more than four icons it sits in a fixed fourth column on a second
			// row. The number shows the remaining turns as max count minus counter at index 16.
			if( (app.btl_chr_flg[idx]&(1<<26)) != 0 && idx < app.btl_ply_max ){							// 気溜め
				if( l > 4 ){
					draw_ptn_sub( app, 310, x+4+3*d,y+4+c, 75, 75, 0 );
					draw_kazu_img_sub( app, app.btl_stat_chk_max_cnt[idx][16]-app.btl_chr_stat_counter[idx][16], 1, x+4+3*d+27,y+4+c, 167, 167, 0, 1, 20, 0, 0 );
				}else{
					draw_ptn_sub( app, 310, x+4+b*d,y+4, 75, 75, 0 );
					draw_kazu_img_sub( app, app.btl_stat_chk_max_cnt[idx][16]-app.btl_chr_stat_counter[idx][16], 1, x+4+b*d+27,y+4, 167, 167, 0, 1, 20, 0, 0 );
				}
			}
		}
		// c now counts stat up/down icons.
		c = 0;
		if( batch_disp || i != 0 && l == 0 || app.sysTim%120 >= 60 ){
			g = h = 0;
			int fy = 0;

			// For monsters, fy pushes these icons below the status rows: 27 px for one row, 52 px
			// when l is 3 or more.
			if( l > 0 && idx >= app.btl_ply_max ){
				fy = e+2;
				if( l >= 3 ){
					fy += e;
				}
			}

			m = i;
			n = 2;
			sbyte pm;
			pm = 1;
			for( a=0;a<4;a++ ){
				if( (stat&(stat_up_flg_list[a] | stat_down_flg_list[a])) != 0 ){
					pm = 1;
					b = 476;
					// A down bit takes priority over an up bit in the same slot and swaps arrow
					// 476 for 477.
					if( (stat&stat_down_flg_list[a]) != 0 ){
						pm = -1;
						b = 477;
					}
					// Party icons stack vertically 20 px apart at a fixed x offset; monster icons
					// go two per row, 34 px apart, centred by 17 px when only one remains.
					if( idx < app.btl_ply_max ){
						g = (int)(x + 196-10 -15-15);
						h = y+2 + c*20;
					}else{
						g = x-32 + c%2*34 + (m <= 1 ? 17:0);
						h = y + fy + c/2*18;
					}
					// sysTim%40/20 is 0 or 1, so the arrow bobs by one pixel, downward for up bits
					// and upward for down bits.
					draw_ptn_sub( app, b, g+15,h+app.sysTim%40/20*pm, 75, 75, 0 );
					draw_ptn_sub( app, (int)stat_icon_list[a], g,h, 75, 75, 0 );
					c++;
					if( (c)%n == 0 ){
						m -= n;
					}
				}
			}
		}
		// The return counts the icons st_icon_draw_num_get reported, not the ones actually drawn
		// above.
		return i+l;
	}
#endregion
}
