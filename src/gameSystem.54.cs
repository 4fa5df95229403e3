/*
 * Draws the floating battle numbers and icons each frame and applies the HP and SP changes they
 * carry. dam_draw walks the shared table app.req_dam_tbl. Each row holds the target [0], attacker
 * [1], kind [2], remaining timer [3], start delay [4], multi-hit slot [5], starting timer [6] and
 * elapsed frames [7], and the signed amount sits in req_dam_tbl_num. A negative amount damages and
 * a positive one restores. Stat changes, animations, combo counts and records happen on the frame
 * where [7] is 0, while drawing repeats until the timer runs out. hako_break_chk starts a one-time
 * opening animation on qualifying enemies, and atk_hani_chg_soubi_chk maps equipment effects and
 * flags to an attack range code.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public partial class gameSystem : MonoBehaviour{
	///*****************************************************************************************************/
	///*|BTL|*         ダメージ表示の描画・制御                                                            *//
	///*****************************************************************************************************/
	private short[][] btl_mon_tap_aera_ofs_tbl;
	/// <summary>
	/// Vertical bounce offsets for short numbers, indexed by 28 minus the remaining timer; with the
	/// timer capped at 28 the index runs from 0 upward as the number ages.
	/// </summary>
	private sbyte[] dam_move;
	/// <summary>
	/// Rise offsets for the icon entries (kinds 11, 14, KEY_DIR_SC_UP, KEY_DIR_SC_DN), indexed by
	/// KEY_DIR_6 minus the remaining timer.
	/// </summary>
	private sbyte[] up_move;
	/// <summary>
	/// Pairs per multi-hit slot [5]: the even entry, divided by 4 and multiplied by the digit
	/// count, shifts the number sideways, and the odd entry is added to its y position.
	/// </summary>
	private sbyte[] multi_dam_pos;

	/// <summary>
	/// Runs once per frame. draw_dam_num_chk ends true if any row with a set target and a running
	/// timer was seen during this pass.
	/// </summary>
	void dam_draw(GameLib app){
		int i;
		int dam_x;
		int dam_y;
		int ky;
		int kx;
		int ofy;
		int ofx;
		long dam;
		int dy;
		int ky2;
		app.draw_dam_num_chk = false;
		// While sensei_msg_wait is positive, no row is drawn or advanced: each frame only counts
		// the wait down, and draw_dam_num_chk stays false.
		if(app.sensei_msg_wait > 0){
			app.sensei_msg_wait--;
			return;
		}
		for(i = 0; i < app.dam_req_idx_max; i++){
			// A row is live while both target [0] and timer [3] differ from -1. Timer -1 marks a
			// finished row even when [0] is still set.
			if(app.req_dam_tbl[i][0] != -1 && app.req_dam_tbl[i][3] != -1){
				app.draw_dam_num_chk = true;
				// Rows aimed at a unit whose current HP is 0 or less are shut down at once in the
				// else branch at the bottom.
				if(app.btl_chr_hp[app.req_dam_tbl[i][0]] > 0){
					ofx = 0;
					// [4] is a start delay counted down by ply_speed; the row draws and applies
					// only once it is 0 or less.
					if(app.req_dam_tbl[i][4] <= 0){
						// Kind 9 draws nothing: it raises SYS_KEY_BUTTON_OFF in other_flg and
						// clears the row's target, amount and kind, and its timer still runs down
						// below.
						if(app.req_dam_tbl[i][2] == 9){
							app.other_flg |= SYS_KEY_BUTTON_OFF;
							app.req_dam_tbl[i][0] = -1;
							app.req_dam_tbl_num[i] = 0;
							app.req_dam_tbl[i][2] = 0;
						}else{
						// Player units anchor the number at their screen center, raised by half
						// the height scaled by (scale - 0.4); enemies use the per-image offsets in
						// btl_mon_tap_aera_ofs_tbl.
						if(app.req_dam_tbl[i][0] < app.btl_ply_max){
							dam_x = pos_x_get(app, app.req_dam_tbl[i][0], app.btl_chr_cen_xd[ app.req_dam_tbl[i][0] ]) + shared_data.btl_scr_ofs_x - screen_ofx;
							dam_y = pos_y_get(app, app.req_dam_tbl[i][0], app.btl_chr_down_y[ app.req_dam_tbl[i][0] ]) - ((int)(app.btl_chr_height[ app.req_dam_tbl[i][0] ] * (app.btl_chr_scale[app.req_dam_tbl[i][0], 1] - 0.4f)) >> 1) - screen_ofy - KEY_DIR_6;
							// With flag bit 33554432 of set 2 on, y is recomputed as half the
							// unscaled height above the down position, dropping the scaled term
							// and the screen offset.
							if(btl_flg_chk(app, app.req_dam_tbl[i][0], 33554432, 2) != 0){
								dam_y = pos_y_get(app, app.req_dam_tbl[i][0], app.btl_chr_down_y[ app.req_dam_tbl[i][0] ]) - (app.btl_chr_height[ app.req_dam_tbl[i][0] ] >> 1);
							}
						}else{
							// Enemy anchor: start from the down position minus half the width and
							// the full height, both scaled by the emy_draw_rate_get percent, and
							// shift by table entries [0] and [1]. Then move by half of width plus
							// entry [2] and half of height plus entry [3], and raise by
							// btl_chr_pos_ofsz * 90.
							dam_x = app.btl_chr_down_x[ app.req_dam_tbl[i][0] ] - screen_ofx - ((app.btl_chr_width[ app.req_dam_tbl[i][0] ]) >> 1) * emy_draw_rate_get(app, app.req_dam_tbl[i][0]) / 100 + btl_mon_tap_aera_ofs_tbl[app.btl_chr_img_no[ app.req_dam_tbl[i][0] ]][0];
							dam_y = app.btl_chr_down_y[ app.req_dam_tbl[i][0] ] - screen_ofy - app.btl_chr_height[ app.req_dam_tbl[i][0] ] * emy_draw_rate_get(app, app.req_dam_tbl[i][0]) / 100 + btl_mon_tap_aera_ofs_tbl[app.btl_chr_img_no[ app.req_dam_tbl[i][0] ]][1];
							kx = btl_mon_tap_aera_ofs_tbl[app.btl_chr_img_no[ app.req_dam_tbl[i][0] ]][2];
							ky = btl_mon_tap_aera_ofs_tbl[app.btl_chr_img_no[ app.req_dam_tbl[i][0] ]][3];
							dam_x += (app.btl_chr_width[ app.req_dam_tbl[i][0] ] + kx) / 2;
							dam_y -= (int)(app.btl_chr_pos_ofsz[ app.req_dam_tbl[i][0] ] * 90.0f);
							dam_y += (app.btl_chr_height[ app.req_dam_tbl[i][0] ] + ky) / 2;
							}
							// dam is the magnitude used for display and records; the sign of
							// req_dam_tbl_num picks the damage, restore or zero-amount branch.
							dam = app.req_dam_tbl_num[i];
							if(dam < 0){
								dam *= -1;
							}
							// HP before this row applies, read by the equipment effect 116
							// survival check, which needs more than 1 HP beforehand.
							int hp_bak = app.btl_chr_hp_write[ app.req_dam_tbl[i][0] ];
							if(app.req_dam_tbl_num[i] < 0){
								// Damage to an enemy (not kind KEY_DIR_11) marks its HP bar for
								// redraw and raises the stored highest hit (scr_hensu 1264,
								// trophy-checked) and btl_damage_max. This runs on every drawn
								// frame, but a value only ever rises.
								if(app.req_dam_tbl[i][2] != KEY_DIR_11 && app.req_dam_tbl[i][0] >= app.btl_ply_max){
									app.dam_bar_write_flg[ app.req_dam_tbl[i][0] - app.btl_ply_max ] = true;
								//ダメージ最大値比較
									if(slong_get(app, app.scr_hensu, 1264) < dam){
										slong_set(app, app.scr_hensu, 1264, dam);
										trophy_data_chk(app, 1264);
									}
									if(app.btl_damage_max < dam){
										app.btl_damage_max = dam;
									}
								}
								// The digit count sets the horizontal clamp at 28 px per digit and
								// chooses between the static and the animated number.
								ky = kazu_keta_get(app, dam);
								ofy = multi_dam_pos[(app.req_dam_tbl[i][5] << 1)] / 4 * ky;
								ky2 = multi_dam_pos[(app.req_dam_tbl[i][5] << 1) + 1];
								kx = 0;
								if(app.req_dam_tbl[i][2] == 6){
									kx = 1;
								}
								// Keeps the number on screen. For example, 3 digits span 84 px, so
								// the half width is 42; if dam_x + ofy = 20, the left edge is -22
								// and dam_x moves right by 22. On the right side, dam_x is set so
								// the edge lands exactly at screen_width.
								if(dam_x + ofy - ky * 28 / 2 < 0){
									dam_x += (dam_x + ofy - ky * 28 / 2) * -1;
								}else if(dam_x + ofy + ky * 28 / 2 >= screen_width){
									dam_x = screen_width - (ofy + ky * 28 / 2);
								}
								// The listed kinds still apply their change but show no number.
								if(app.req_dam_tbl[i][2] != KEY_DIR_11
										&& app.req_dam_tbl[i][2] != KEY_DIR_15
										&& app.req_dam_tbl[i][2] != KEY_DIR_18
										&& app.req_dam_tbl[i][2] != KEY_DIR_14
										&& app.req_dam_tbl[i][2] != KEY_DIR_17){
									// Numbers under 4 digits, and every number in auto battle, are
									// drawn statically. The timer is capped at 28, with [6]
									// updated to match, so the dam_move index 28 - timer stays in
									// 0..28. Longer numbers go through btl_kazu_ani_draw with row
									// index i.
									if(ky < 4 || app.btl_auto_flg || app.btl_auto_flg_chg_chk_flg){
										if(app.req_dam_tbl[i][3] > 28){
											app.req_dam_tbl[i][3] = 28;
											app.req_dam_tbl[i][6] = app.req_dam_tbl[i][3];
										}
										draw_btl_kazu_img(app, dam, 1, dam_x + ofy, dam_y - 14 - dam_move[28 - app.req_dam_tbl[i][3]] + ky2, kx, 2, 0);
									}else{
										btl_kazu_ani_draw(app, i, dam_x + ofy, dam_y + 5 + ky2, ky, kx, 2);
									}
								}
								//自動戦闘中はダメージの数字を長く表示しない
								if(app.btl_auto_flg && app.req_dam_tbl[i][3] == 2){
									// Forcing timer 2 to 0 lets the doubled auto-battle decrement
									// below end the row this frame.
									app.req_dam_tbl[i][3] = 0;
								}
								// [7] is 0 only on the row's first active frame, so hit reactions,
								// hit counts and HP/SP changes happen once per row.
								if(app.req_dam_tbl[i][7] == 0){
									if(app.req_dam_tbl[i][0] < app.btl_ply_max){
										if(app.req_dam_tbl[i][2] != KEY_DIR_10
													&& app.req_dam_tbl[i][2] != 7
													&& skill_data_tbl[app.skillIdxSta][8] != 147
													&& app.req_dam_tbl[i][2] != KEY_DIR_11
													&& app.req_dam_tbl[i][2] != KEY_DIR_15
													&& app.req_dam_tbl[i][2] != KEY_DIR_18
													&& btl_stat_chk(app, app.req_dam_tbl[i][0], 8192) == 0){
											// The player hit reaction targets the object id stored
											// at scr_hensu[1211 + unit]. It is skipped for the
											// excluded kinds, when the current skill's entry [8]
											// is 147, or when status 8192 is set.
											btl_animation_req(app.scr_hensu[1211 + app.req_dam_tbl[i][0]], 1, 0, 0, 0);
											btl_n_animation_req(app, app.scr_hensu[1211 + app.req_dam_tbl[i][0]], 1, 0.0f, 0);
										}
									}else{
										// Enemies react only when btl_chr_agl is nonzero and
										// status 8192 is clear.
										if(app.btl_chr_agl[ app.req_dam_tbl[i][0] ] != 0 && btl_stat_chk(app, app.req_dam_tbl[i][0], 8192) == 0){
											btl_emy_animation_req(app.req_dam_tbl[i][0] - app.btl_ply_max, 2, 0.0f, 0);
										}
									}
									// Each counted hit adds 1 plus the attacker's equipment effect
									// 128 value. The display count is capped at 999, and the best
									// count is saved only while the acting unit is a player.
									if(app.req_dam_tbl[i][2] != KEY_DIR_10
													&& app.req_dam_tbl[i][2] != 7
													&& app.req_dam_tbl[i][2] != 8
													&& app.req_dam_tbl[i][2] != KEY_DIR_6
													&& app.req_dam_tbl[i][2] != KEY_DIR_14
													&& app.req_dam_tbl[i][2] != KEY_DIR_18
													&& app.req_dam_tbl[i][2] != KEY_DIR_15
													&& app.req_dam_tbl[i][2] != KEY_DIR_17){
										int add = 0;
										add++;
										add += (short)soubi_kouka_chk_sub(app, app.req_dam_tbl[i][1], 128, 1);
										app.skl_combo_draw_num_sub += (short)add;
										if(app.skl_combo_draw_num_sub > 999){
											app.skl_combo_draw_num_sub = 999;
										}
										total_hit_add(app, add);
										app.skl_combo_num_flg = true;
										app.dam_draw_num++;
										if(app.btl_act_que_tbl[0] < app.btl_ply_max){
											if(app.skl_combo_draw_num_max < app.skl_combo_draw_num_sub){
												app.skl_combo_draw_num_max = app.skl_combo_draw_num_sub;
												Update_Counter(app,1173, app.skl_combo_draw_num_max);
											}
										}
									}
									// Kinds outside this list change HP. Kinds 1, KEY_DIR_6 and
									// KEY_DIR_15 change SP in the else-if instead, and the
									// remaining listed kinds change neither.
									if(app.req_dam_tbl[i][2] != 1
											&& app.req_dam_tbl[i][2] != KEY_DIR_13
											&& app.req_dam_tbl[i][2] != KEY_DIR_6
											&& app.req_dam_tbl[i][2] != 10
											&& app.req_dam_tbl[i][2] != KEY_DIR_14
											&& app.req_dam_tbl[i][2] != KEY_DIR_15
											&& app.req_dam_tbl[i][2] != KEY_DIR_16
											&& app.req_dam_tbl[i][2] != KEY_DIR_17
											&& app.req_dam_tbl[i][2] != KEY_DIR_18){
										//天のいかづち以外
										if(app.btl_chr_hp_write[ app.req_dam_tbl[i][0] ] > 0){
											// Units already at 0 HP are left untouched. The
											// addition is done in long before the cast back to
											// int.
											long work = app.btl_chr_hp_write[ app.req_dam_tbl[i][0] ];
											work += app.req_dam_tbl_num[i];
											app.btl_chr_hp_write[ app.req_dam_tbl[i][0] ] = (int)work;
											// On reaching 0, HP is held at 1 for kind 8, a
											// non_death_chk hit, or equipment effect 116 with more
											// than 1 HP before. Otherwise, if the target is the
											// acting unit and bcombo_ply_flg is set,
											// bcombo_num_idx jumps to bcombo_num_max.
											if(app.btl_chr_hp_write[ app.req_dam_tbl[i][0] ] <= 0){
												//守護天使持ち
												//特性:超火事場
												if(app.req_dam_tbl[i][2] == 8 || non_death_chk(app, app.req_dam_tbl[i][0]) != 0
															|| (hp_bak > 1 && soubi_kouka_chk_sub(app, app.req_dam_tbl[i][0], 116, 1) != 0)){
													app.btl_chr_hp_write[ app.req_dam_tbl[i][0] ] = 1;
												}else if(app.req_dam_tbl[i][0] == app.btl_act_que_tbl[0]){
													if(app.bcombo_ply_flg){
														app.bcombo_num_idx = app.bcombo_num_max;
													}
												}
											}
											// A player's command 9 or 2 against an enemy with flg3
											// bit 65536 also drains that enemy's positive
											// btl_tame_hp_write, floored at 0.
											if(app.btl_act_que_tbl[0] < app.btl_ply_max
														&& app.req_dam_tbl[i][0] >= app.btl_ply_max
														&& ( (app.btl_chr_flg3[ app.req_dam_tbl[i][0] ] & 65536) != 0)){
												if(app.btl_com_dat == 9 || app.btl_com_dat == 2){
													if(app.btl_tame_hp_write[ app.req_dam_tbl[i][0] - app.btl_ply_max ] > 0){
														work = app.btl_tame_hp_write[ app.req_dam_tbl[i][0] - app.btl_ply_max ];
														work += app.req_dam_tbl_num[i];
														app.btl_tame_hp_write[ app.req_dam_tbl[i][0] - app.btl_ply_max ] = (int)work;
														if(app.btl_tame_hp_write[ app.req_dam_tbl[i][0] - app.btl_ply_max ] < 0){
															app.btl_tame_hp_write[ app.req_dam_tbl[i][0] - app.btl_ply_max ] = 0;
														}
													}
												}
											}
										}
										// With scr_hensu[478] at 215, enemy damage accumulates
										// into btl_total_dam. The best total goes to scr_hensu
										// 1240 with flag 204, plus flag 203 at 150000 or more, and
										// the enemy's HP is refilled to max so it cannot fall.
										if(app.req_dam_tbl[i][0] >= app.btl_ply_max && app.scr_hensu[478] == 215){
											app.btl_total_dam += app.req_dam_tbl_num[i] * -1;
											if(slong_get(app, app.scr_hensu, 1240) < app.btl_total_dam){
												slong_set(app, app.scr_hensu, 1240, app.btl_total_dam);
												if(app.btl_total_dam >= 150000){
													app.scr_flg[203] = 1;
												}
												app.scr_flg[204] = 1;
												trophy_data_chk(app, 1240);
											}
											app.btl_chr_hp_write[ app.req_dam_tbl[i][0] ] = app.btl_chr_hp_max[ app.req_dam_tbl[i][0] ];
										}
										// btl_total_dam2 sums all damage except kind 8, capped at
										// 999999999.
										if(app.req_dam_tbl[i][2] != 8){
											app.btl_total_dam2 += app.req_dam_tbl_num[i] * -1;
											if(app.btl_total_dam2 > 999999999){
												app.btl_total_dam2 = 999999999;
											}
										}
									}else if(app.req_dam_tbl[i][2] == 1 || app.req_dam_tbl[i][2] == KEY_DIR_6 || app.req_dam_tbl[i][2] == KEY_DIR_15){
										//天のいかづち
										{
											// SP loss, floored at 0.
											long work = app.btl_chr_sp_write[ app.req_dam_tbl[i][0] ];
											work += app.req_dam_tbl_num[i];
											app.btl_chr_sp_write[ app.req_dam_tbl[i][0] ] = (int)work;
											if(app.btl_chr_sp_write[ app.req_dam_tbl[i][0] ] < 0){
												app.btl_chr_sp_write[ app.req_dam_tbl[i][0] ] = 0;
											}
										}
									}
								}
							}else if(app.req_dam_tbl_num[i] > 0){
								// Positive amounts of kinds 1, 10 and KEY_DIR_15 restore SP up to
								// btl_chr_sp_max. The number, not drawn for KEY_DIR_15, rises 2 px
								// per timer step elapsed since [6].
								if(app.req_dam_tbl[i][2] == 1 || app.req_dam_tbl[i][2] == 10 || app.req_dam_tbl[i][2] == KEY_DIR_15){
									if(app.req_dam_tbl[i][2] != KEY_DIR_15){
										draw_btl_kazu_img(app, dam, 1, dam_x, dam_y - ( (app.req_dam_tbl[i][6] - app.req_dam_tbl[i][3]) << 1), 3, 2, 0);
									}
									if(app.req_dam_tbl[i][7] == 0){
										{
											long work = app.btl_chr_sp_write[ app.req_dam_tbl[i][0] ];
											work += app.req_dam_tbl_num[i];
											app.btl_chr_sp_write[ app.req_dam_tbl[i][0] ] = (int)work;
											if(app.btl_chr_sp_write[ app.req_dam_tbl[i][0] ] > app.btl_chr_sp_max[ app.req_dam_tbl[i][0] ]){
												app.btl_chr_sp_write[ app.req_dam_tbl[i][0] ] = app.btl_chr_sp_max[ app.req_dam_tbl[i][0] ];
											}
										}
									}
								}else{
									//回復
									if(app.req_dam_tbl[i][2] != KEY_DIR_11
											&& app.req_dam_tbl[i][2] != KEY_DIR_15
											&& app.req_dam_tbl[i][2] != KEY_DIR_18
											&& app.req_dam_tbl[i][2] != KEY_DIR_14
											&& app.req_dam_tbl[i][2] != KEY_DIR_17){
										// Heals are drawn in style 2, unlike the SP style 3 above.
										draw_btl_kazu_img(app, dam, 1, dam_x, dam_y - ( (app.req_dam_tbl[i][6] - app.req_dam_tbl[i][3]) << 1), 2, 2, 0);
									}
									// An enemy's HP bar is marked for redraw only while it still
									// has HP.
									if(app.req_dam_tbl[i][0] >= app.btl_ply_max && app.btl_chr_hp_write[ app.req_dam_tbl[i][0] ] > 0){
										app.dam_bar_write_flg[ app.req_dam_tbl[i][0] - app.btl_ply_max ] = true;
									}
									if(app.req_dam_tbl[i][7] == 0){
										if(app.req_dam_tbl[i][2] != 1
													&& app.req_dam_tbl[i][2] != 10
													&& app.req_dam_tbl[i][2] != KEY_DIR_15
													&& app.req_dam_tbl[i][2] != KEY_DIR_18){
											// Only units above 0 HP are healed, so this cannot
											// revive anyone; the cap at max HP comes after the
											// branches.
											if(app.btl_chr_hp_write[ app.req_dam_tbl[i][0] ] > 0){
												long work = app.btl_chr_hp_write[ app.req_dam_tbl[i][0] ];
												work += app.req_dam_tbl_num[i];
												app.btl_chr_hp_write[ app.req_dam_tbl[i][0] ] = (int)work;
												
											}
										}
									}
								}
							}else if(app.req_dam_tbl[i][2] == 3){
								// Zero-amount kind 3 plays effect 85 once at the target, and when
								// its timer hits 0 during a skill it raises SYS_KEY_BUTTON_OFF.
								if(app.req_dam_tbl[i][7] == 0){
									//即死
									efe_pos_set(app, app.req_dam_tbl[i][0], 0);
									effect_request2(85, app.efe_pos[0] + ofx, app.efe_pos[1], app.efe_pos[2], app.req_dam_tbl[i][0] + 1, 0, 1.0f, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1);
								}
								if(app.req_dam_tbl[i][3] == 0 && app.skill_act_flg){
									app.other_flg |= SYS_KEY_BUTTON_OFF;
								}
							}else if(app.req_dam_tbl[i][2] == 11){
								// Icon entries draw pattern 476 with a second pattern 28 px to its
								// left, both rising by up_move. Kinds KEY_DIR_1 to KEY_DIR_4 below
								// use 477 and instead move 3 px down per step, starting 30 px up.
								draw_ptn_sub(app, 476, dam_x, dam_y - up_move[KEY_DIR_6 - app.req_dam_tbl[i][3]], 100, 100, 0);
								draw_ptn_sub(app, 430, dam_x - 28, dam_y - up_move[KEY_DIR_6 - app.req_dam_tbl[i][3]], 100, 100, 0);
							}else if(app.req_dam_tbl[i][2] == KEY_DIR_SC_UP){
								draw_ptn_sub(app, 476, dam_x, dam_y - up_move[KEY_DIR_6 - app.req_dam_tbl[i][3]], 100, 100, 0);
								draw_ptn_sub(app, 428, dam_x - 28, dam_y - up_move[KEY_DIR_6 - app.req_dam_tbl[i][3]], 100, 100, 0);
							}else if(app.req_dam_tbl[i][2] == KEY_DIR_SC_DN){
								draw_ptn_sub(app, 476, dam_x, dam_y - up_move[KEY_DIR_6 - app.req_dam_tbl[i][3]], 100, 100, 0);
								draw_ptn_sub(app, 429, dam_x - 28, dam_y - up_move[KEY_DIR_6 - app.req_dam_tbl[i][3]], 100, 100, 0);
							}else if(app.req_dam_tbl[i][2] == 14){
								draw_ptn_sub(app, 476, dam_x, dam_y - up_move[KEY_DIR_6 - app.req_dam_tbl[i][3]], 100, 100, 0);
								draw_ptn_sub(app, 431, dam_x - 28, dam_y - up_move[KEY_DIR_6 - app.req_dam_tbl[i][3]], 100, 100, 0);
							}else if(app.req_dam_tbl[i][2] == KEY_DIR_1){
								draw_ptn_sub(app, 477, dam_x, dam_y - 30 + (KEY_DIR_6 - app.req_dam_tbl[i][3]) * 3, 100, 100, 0);
								draw_ptn_sub(app, 430, dam_x - 28, dam_y - 30 + (KEY_DIR_6 - app.req_dam_tbl[i][3]) * 3, 100, 100, 0);
							}else if(app.req_dam_tbl[i][2] == KEY_DIR_2){
								draw_ptn_sub(app, 477, dam_x, dam_y - 30 + (KEY_DIR_6 - app.req_dam_tbl[i][3]) * 3, 100, 100, 0);
								draw_ptn_sub(app, 428, dam_x - 28, dam_y - 30 + (KEY_DIR_6 - app.req_dam_tbl[i][3]) * 3, 100, 100, 0);
							}else if(app.req_dam_tbl[i][2] == KEY_DIR_3){
								draw_ptn_sub(app, 477, dam_x, dam_y - 30 + (KEY_DIR_6 - app.req_dam_tbl[i][3]) * 3, 100, 100, 0);
								draw_ptn_sub(app, 429, dam_x - 28, dam_y - 30 + (KEY_DIR_6 - app.req_dam_tbl[i][3]) * 3, 100, 100, 0);
							}else if(app.req_dam_tbl[i][2] == KEY_DIR_4){
								draw_ptn_sub(app, 477, dam_x, dam_y - 30 + (KEY_DIR_6 - app.req_dam_tbl[i][3]) * 3, 100, 100, 0);
								draw_ptn_sub(app, 431, dam_x - 28, dam_y - 30 + (KEY_DIR_6 - app.req_dam_tbl[i][3]) * 3, 100, 100, 0);
							}else if(app.req_dam_tbl[i][2] == KEY_DIR_7){
								//リザレクション
								if(app.req_dam_tbl[i][7] == 0){
									efe_pos_set(app, app.req_dam_tbl[i][0], 0);
									// Effect 703 plays unless sys_save[KEY_DIR_8] is 1 and
									// sys_save[145] is nonzero, in which case effect 86 plays.
									if(app.sys_save[KEY_DIR_8] != 1 || app.sys_save[145] == 0){
										effect_request2(703, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], app.req_dam_tbl[i][0] + 1, 0, 1.0f, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1);
									}else{
										effect_request2(86, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], app.req_dam_tbl[i][0] + 1, 0, 1.0f, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1);
									}
								}
							}else{
								// Any other zero-amount kind plays effect 442 once.
								if(app.req_dam_tbl[i][7] == 0){
									efe_pos_set(app, app.req_dam_tbl[i][0], 0);
									effect_request2(442, app.efe_pos[0] + ofx, app.efe_pos[1], app.efe_pos[2], app.req_dam_tbl[i][0] + 1, 0, 1.0f, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1);
								}
							}
							// Clamps HP to 0..max on every drawn frame. The same survival rules
							// lift 0 back to 1, covering branches that never checked them.
							if(app.btl_chr_hp_write[ app.req_dam_tbl[i][0] ] <= 0){
								app.btl_chr_hp_write[ app.req_dam_tbl[i][0] ] = 0;
								//守護天使持ち
								//特性:超火事場
								if(non_death_chk(app, app.req_dam_tbl[i][0]) != 0
											|| (hp_bak > 1 && soubi_kouka_chk_sub(app, app.req_dam_tbl[i][0], 116, 1) != 0)){
									app.btl_chr_hp_write[ app.req_dam_tbl[i][0] ] = 1;
								}
							}
							if(app.btl_chr_hp_write[ app.req_dam_tbl[i][0] ] > app.btl_chr_hp_max[ app.req_dam_tbl[i][0] ]){
								app.btl_chr_hp_write[ app.req_dam_tbl[i][0] ] = app.btl_chr_hp_max[ app.req_dam_tbl[i][0] ];
							}
						}
						// The timer falls by ply_speed truncated to short (1.5 gives 1), twice in
						// auto battle, and [7] rises by one step. Below 0 the row ends: the timer
						// becomes -1, the delay and elapsed count reset, and its 9 digit slots in
						// btl_dam_moji are cleared.
						app.req_dam_tbl[i][3] -= (short)(1.0f * ply_speed);
						if(app.btl_auto_flg){
							app.req_dam_tbl[i][3] -= (short)(1.0f * ply_speed);
						}
						app.req_dam_tbl[i][7] += (short)(1.0f * ply_speed);
						if(app.req_dam_tbl[i][3] < 0){
							app.req_dam_tbl[i][3] = -1;
							app.req_dam_tbl[i][7] = 0;
							app.req_dam_tbl[i][4] = 0;
							for(dy = 0; dy < 9; dy++){
								app.btl_dam_moji[i][dy][0] = -1;
								app.btl_dam_moji[i][dy][1] = -1;
								app.btl_dam_moji[i][dy][2] = 0;
							}
						}
					}else{
						app.req_dam_tbl[i][4] -= (short)(1.0f * ply_speed);
					}
				}else{
					// The target is already at 0 HP, so the row ends without drawing.
					app.req_dam_tbl[i][3] = -1;
					app.req_dam_tbl[i][6] = -1;
					app.req_dam_tbl[i][4] = 0;
				}
			}
		}
	}

	/// <summary>
	/// Acts on enemy slots only. It fires when monster data entry 20 has the SYS_KEY_BUTTON_ON bit,
	/// btl_emy_no is 150 to 159, agl is 0 and kibako_open_chr_flg is false. It then plays end
	/// animation 6 on object 8 + slot, sets agl to takara_spd, lowers takara_num and waits 60
	/// frames; the flag blocks a second run.
	/// </summary>
	void hako_break_chk(GameLib app, int idx){
		if(idx >= app.btl_ply_max){
			if( (app.monster_dat_tbl[ idx - app.btl_ply_max ][20] & SYS_KEY_BUTTON_ON) != 0
						&& app.kibako_open_chr_flg[ idx - app.btl_ply_max ] == false
						&& app.btl_emy_no[ idx - app.btl_ply_max ] >= 150 && app.btl_emy_no[ idx - app.btl_ply_max ] < 160 && app.btl_chr_agl[idx] == 0){
				obj_ani_end_set(app, 8 + (idx - app.btl_ply_max), emy_anime_name_tbl[6]);
				app.btl_chr_agl[idx] = app.takara_spd[ idx - app.btl_ply_max ];
				app.takara_num--;
				app.takara_op_ani_wait = 60;
				app.kibako_open_chr_flg[ idx - app.btl_ply_max ] = true;
			}
		}
	}
	
	//攻撃範囲変更の装備
	int atk_hani_chg_soubi_chk(GameLib app, int idx, int mode){
		// Returns 0 when btl_chr_area is 4 or more or when nothing matches. Mode -1 runs the
		// checks in the order 0, 2, 1, so later matches override: effects 5 and 6 together give 1,
		// then 3, and finally 2.
		int hani = 0;
		if(app.btl_chr_area[idx] < 4){
			if(mode == -1 || mode == 0){
				if(soubi_kouka_chk(app, idx, 5) != 0){
					hani = 1;
				}
			}
			if(mode == -1 || mode == 2){
				if(soubi_kouka_chk(app, idx, 6) != 0){
					hani = 3;
				}
			}
			if(mode == -1 || mode == 1){
				if(soubi_kouka_chk(app, idx, 4) != 0 || ((app.btl_chr_flg2[idx] & 67108864) != 0 && soubi_kouka_chk(app, idx, 288) != 0)){
					hani = 2;
				}else if(soubi_kouka_chk(app, idx, 5) != 0 && soubi_kouka_chk(app, idx, 6) != 0){
					hani = 2;
				}else if(app.nor_atk_all_flg || (app.btl_chr_flg2[idx] & 2) != 0){
					hani = 2;
				}
			}
		}
		return hani;
	}
}
