/*
 * Moves game characters toward their target positions each step and decides whether a move may go
 * on or is blocked. For the player, when sys_save[KEY_DIR_16] is zero, gctrl_gchr_move_add tracks
 * route movement and refreshes the fairy_obj follow targets, then always hands off to
 * gctrl_gchr_move_add_sub. That method advances the player in 16.16 fixed point (ply_fmov_x/y) and
 * other characters in whole units, clamped so they never pass gchr_object_x/y. On arrival it may
 * carry the player straight on into the next cell once talk_chk, map_fal_chk and mov_hit_chk find
 * nothing in the way. chr_nuru_move_chk, squ_hit_chk and land_hit_chk answer tile and character
 * collision questions, and the two fairy_rechk fields carry state between calls.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public partial class gameSystem
{
	/// <summary>
	/// Excess distance beyond the one-cell (60-unit) fairy step still left to the route target;
	/// once the remaining distance rp drops to this value, the fairy targets are recomputed. -1
	/// means no recheck is pending.
	/// </summary>
	private int fairy_rechk_distance;
	/// <summary>
	/// Travel direction recorded at the last route step, or -1 after a reset; a change against it
	/// forces a fairy recompute.
	/// </summary>
	private int fairy_rechk_dir;
	
	/// <summary>
	/// Every path ends in gctrl_gchr_move_add_sub with unchanged arguments, so this method only
	/// updates fairy state first and returns whatever that call returns.
	/// </summary>
	private int gctrl_gchr_move_add(GameLib app, int num, int mode, int eve)
	{
		if (app.sys_save[KEY_DIR_16] == 0)
		{
			int i8, i7;
			i8 = i7 = 0;
			i8 = app.gchr_x[num];
			i7 = app.gchr_y[num];
			if (num == app.plyIdx)
			{
				// route_move drops by one per call and is reset to 3 while a next position is
				// pending, so after the target clears it stays nonzero for two more calls and
				// reaches 0 on the third.
				if (route_move > 0)
				{
					route_move--;
				}
				if (app.sys_save[KEY_DIR_14] == 0)
				{
					if (app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1)
					{
						route_move = 3;
					}
				}
			}
			if (num == app.plyIdx)
			{
				int a = 0;
				int rp = 0;
				if (route_move != 0)
				{
					// rp becomes the absolute remaining distance on the travel axis: directions 1
					// and 3 measure y, 0 and 2 measure x. Example: y 180 with next y 60 gives rp
					// 120.
					switch(chk_ply_move_dir(app))
					{
						case 1:
						case 3:
							rp = i7 - app.ply_next_pos_y;
							break;
						case 0:
						case 2:
							rp = i8 - app.ply_next_pos_x;
							break;
					}
					// A change of direction since the last route step sets a, which forces a fairy
					// recompute below.
					if (fairy_rechk_dir != -1 && fairy_rechk_dir != chk_ply_move_dir(app))
					{
						a = 1;
					}
					fairy_rechk_dir = chk_ply_move_dir(app);
					if (rp < 0)
					{
						rp *= -1;
					}
				}
				// Standing on the next position, or a move-end flag during route movement, clears
				// any pending recheck.
				if (app.ply_next_pos_x == app.gchr_x[num] && app.ply_next_pos_y == app.gchr_y[num])
				{
					fairy_rechk_distance = -1;
					fairy_rechk_dir = -1;
				}
				if ((app.gchr_flg[num] & SYS_KEY_BUTTON_MOVE_END) != 0 && route_move > 0)
				{
					fairy_rechk_distance = -1;
					fairy_rechk_dir = -1;
				}
				if ((app.gchr_flg[num] & SYS_KEY_BUTTON_MOVE_END) == 0)
				{
					// Recompute fairy targets on any of these: a direction change; no route
					// movement, standing on a 60-unit grid point and the target differs from the
					// current position; the route target moved since last recorded; or rp has
					// fallen to fairy_rechk_distance.
					if (a != 0 || (route_move == 0 && i8 % 60 == 0 && i7 % 60 == 0 && (app.gchr_object_x[num] != app.gchr_x[num] || app.gchr_object_y[num] != app.gchr_y[num]) || (route_move > 0 && (app.ply_next_pos_x != -1 && app.ply_next_pos_x != app.ply_next_pos_before_x || app.ply_next_pos_y != -1 && app.ply_next_pos_y != app.ply_next_pos_before_y) || fairy_rechk_distance != -1 && rp <= fairy_rechk_distance)))
					{
						if (route_move != 0)
						{
							int x, y;
							x = i8 - app.ply_next_pos_x;
							y = i7 - app.ply_next_pos_y;
							if (x < 0)
							{
								x *= -1;
							}
							if (y < 0)
							{
								y *= -1;
							}
							// Only the travel-axis distance is kept; the other axis is zeroed so x
							// + y is a single distance.
							fairy_rechk_distance = -1;
							switch(chk_ply_move_dir(app))
							{
								case 1:
								case 3:
									x = 0;
									break;
								case 0:
								case 2:
									y = 0;
									break;
							}
							if (x != 0 || y != 0)
							{
								// The step is capped at one cell and the rest is kept for the next
								// recheck. Example: x 150 gives fairy_rechk_distance 90 and x 60,
								// so the next recompute happens once rp is 90 or less, one cell
								// later.
								if (x != 0)
								{
									if (x > 60)
									{
										fairy_rechk_distance = x - 60;
										x = 60;
									}
									else
									{
										fairy_rechk_distance = 0;
									}
								}
								else if (y > 60)
								{
									fairy_rechk_distance = y - 60;
									y = 60;
								}
								else
								{
									fairy_rechk_distance = 0;
								}
								// A zero distance means the player is already level with the
								// target on this axis, so nothing is recomputed.
								if (x + y == 0)
								{
									fairy_rechk_distance = -1;
								}
								else
								{
									fairy_move_chk(app, app.gchr_spd[app.plyIdx], x + y);
									// Slot 0 takes the player's position and slots 1 and 2 take
									// the current positions of the first and second fairy, forming
									// a chain in which each follows the one ahead.
									app.fairy_obj_x[0] = app.gchr_x[num];
									app.fairy_obj_y[0] = app.gchr_y[num];
									app.fairy_obj_x[1] = app.fairy_x[0];
									app.fairy_obj_y[1] = app.fairy_y[0];
									app.fairy_obj_x[2] = app.fairy_x[1];
									app.fairy_obj_y[2] = app.fairy_y[1];
								}
							}
							// The next position is stored so the changed-target test above
							// compares against it on the next call.
							app.ply_next_pos_before_x = app.ply_next_pos_x;
							app.ply_next_pos_before_y = app.ply_next_pos_y;
							return gctrl_gchr_move_add_sub(app, num, mode, eve);
						}
						fairy_move_chk(app, app.gchr_spd[app.plyIdx], 60);
						app.fairy_obj_x[0] = app.gchr_x[num];
						app.fairy_obj_y[0] = app.gchr_y[num];
						app.fairy_obj_x[1] = app.fairy_x[0];
						app.fairy_obj_y[1] = app.fairy_y[0];
						app.fairy_obj_x[2] = app.fairy_x[1];
						app.fairy_obj_y[2] = app.fairy_y[1];
						return gctrl_gchr_move_add_sub(app, num, mode, eve);
					}
				}
				// Apart from the triggers above, a grid-aligned player with no route movement
				// refreshes the fairy chain on every call.
				if (route_move == 0 && i8 % 60 == 0 && i7 % 60 == 0)
				{
					fairy_move_chk(app, app.gchr_spd[app.plyIdx], 60);
					app.fairy_obj_x[0] = app.gchr_x[num];
					app.fairy_obj_y[0] = app.gchr_y[num];
					app.fairy_obj_x[1] = app.fairy_x[0];
					app.fairy_obj_y[1] = app.fairy_y[0];
					app.fairy_obj_x[2] = app.fairy_x[1];
					app.fairy_obj_y[2] = app.fairy_y[1];
				}
			}
		}
		return gctrl_gchr_move_add_sub(app, num, mode, eve);
	}
	
	/// <summary>
	/// Returns 255 while still moving, or while a pushed character waits out its think count; 2 on
	/// arrival; and 0 when the player arrives and the cell ahead is blocked by a talk target, a
	/// fall or a land range.
	/// </summary>
	private int gctrl_gchr_move_add_sub(GameLib app, int num, int mode, int eve)
	{
		int rt, af;
		short v2, v3, v0, v1;
		int i1, i0, a0, v4;
		int old_fmov_x = 0;
		int old_fmov_y = 0;
		int s2 = 0;
		int s1 = 0;
		if (eve == -1 && num == app.plyIdx)
		{
			player_old_mov = 2;
		}
		i1 = i0 = 0;
		a0 = app.gchr_spd[num];
		// eve == -1 is the normal walking call. Only then is the speed adjusted: the sub character
		// uses the player's last speed, or half a sub-cell when none is recorded (with
		// cel_move_cnt 2 that is 60/2/2 = 15), and ply_spd_chg overrides the speed for indices 0
		// and 1.
		if (eve == -1)
		{
			if (app.plyIdx == num)
			{
				app.old_speed = a0;
			}
			if (app.ply_sub_num == num && Scr_lock_chk(app) == false && app.move_chr_cnt == 0 && (app.scr_hensu[4084] & 3) == 0)
			{
				if (app.old_speed != -1)
				{
					a0 = app.old_speed;
				}
				else
				{
					a0 = 60 / cel_move_cnt / 2;
				}
			}
			if (num < 2 && app.ply_spd_chg[num] != 0)
			{
				a0 = app.ply_spd_chg[num];
			}
		}
		rt = 2;
		// A pushed character with think time left spends this call waiting and reports that it is
		// still moving, without changing its position.
		if (app.pshChr == num && app.gchr_think_cnt[num] != 0)
		{
			app.gchr_think_cnt[num]--;
			return 255;
		}
		// v0/v2 are the signed offsets to the target and v1/v3 their absolute values, used to
		// clamp and then restore the sign.
		v1 = v0 = (short)(app.gchr_object_x[num] - app.gchr_x[num]);
		v3 = v2 = (short)(app.gchr_object_y[num] - app.gchr_y[num]);
		if (v0 < 0)
		{
			v1 *= -1;
		}
		if (v2 < 0)
		{
			v3 *= -1;
		}
		if (num == app.plyIdx && eve == -1)
		{
			int fmov_deg_x, fmov_deg_y;
			// Player positions use 16.16 fixed point, so the target is scaled by 65536 to compare
			// with ply_fmov_x/y.
			fmov_deg_x = app.gchr_object_x[num] * 65536;
			fmov_deg_y = app.gchr_object_y[num] * 65536;
			old_fmov_x = app.ply_fmov_x[num];
			old_fmov_y = app.ply_fmov_y[num];
			int lw = s2 = fmov_deg_x - app.ply_fmov_x[num];
			int sw = s1 = fmov_deg_y - app.ply_fmov_y[num];
			if (app.ply_fmov_spd[num] != 0)
			{
				v4 = app.ply_fmov_spd[num];
			}
			else
			{
				v4 = a0 * 65536;
			}
			if (app.chg_key_flg == 0L)
			{
				if ((app.ply_efe_num < 3 && app.ply_efe_num > 5) || app.ply_efe_cnt < 0)
				{
					// When both axes still have distance left, the fixed-point step is scaled by
					// 49152/_KEY_DIR_2, but it is never allowed below 49152.
					if (s2 != 0 && s1 != 0)
					{
						int ax = 49152;
						v4 = (int)((long)v4 * (long)ax / _KEY_DIR_2);
						if (v4 < ax)
						{
							v4 = ax;
						}
						app.ply_buf_chk = 0;
					}
				}
			}
			// i1/i0 are the full signed step added to ply_fmov unclamped, while lw/sw are the same
			// step clamped to the remaining distance and applied to old_fmov, so gchr_x/y stop
			// exactly on the target. Example: 2 units left with a 4-unit step moves ply_fmov 4
			// units but gchr only 2.
			if (s2 > 0)
			{
				i1 = v4;
			}
			else if (s2 < 0)
			{
				i1 = v4 * -1;
			}
			if (s1 > 0)
			{
				i0 = v4;
			}
			else if (s1 < 0)
			{
				i0 = v4 * -1;
			}
			app.ply_fmov_x[num] += i1;
			app.ply_fmov_y[num] += i0;
			if (lw < 0)
			{
				lw *= -1;
			}
			if (sw < 0)
			{
				sw *= -1;
			}
			if (lw > v4)
			{
				lw = v4;
			}
			if (sw > v4)
			{
				sw = v4;
			}
			if (s2 < 0)
			{
				lw *= -1;
			}
			if (s1 < 0)
			{
				sw *= -1;
			}
			old_fmov_x += lw;
			old_fmov_y += sw;
			app.gchr_x[num] = (short)(old_fmov_x / 65536);
			app.gchr_y[num] = (short)(old_fmov_y / 65536);
			// Still short of the target: the move continues, and the tile under the player is
			// checked in talk_chk mode 3; a value in atrWlk[3]..atrWlk[5] triggers
			// srip_spc_key_set unless spike_chk is true.
			if (old_fmov_x != fmov_deg_x || old_fmov_y != fmov_deg_y)
			{
				shared_data.sys_window_flg |= KEY_DIR_2;
				rt = 255;
				if (app.atrWlk[5] > 0)
				{
					af = talk_chk(app, num, app.gchr_x[num], app.gchr_y[num], app.ply_fmov_muki[num], 3);
					if (af > app.atrWlk[3] && af <= app.atrWlk[5])
					{
						if (spike_chk(app) == false)
						{
							srip_spc_key_set(app);
						}
					}
				}
			}
			else
			{
				// On arrival, mode 2 snaps the fixed-point position back to whole units, which
				// also stops the carry-over further down.
				if (mode == 2)
				{
					app.ply_fmov_x[num] = app.gchr_x[num] * 65536;
					app.ply_fmov_y[num] = app.gchr_y[num] * 65536;
				}
				if (app.chg_key_flg != 0L)
				{
					app.chg_key_flgw = -1L;
				}
			}
		}
		else
		{
			// Other characters move at most a0 units per axis per call. Example: offset (-100, 20)
			// with a0 8 moves (-8, 8). Indices 0 and 1 keep their fixed-point copy in step.
			if (v1 > a0)
			{
				v1 = (short)a0;
			}
			if (v3 > a0)
			{
				v3 = (short)a0;
			}
			if (v0 < 0)
			{
				v1 *= -1;
			}
			if (v2 < 0)
			{
				v3 *= -1;
			}
			app.gchr_x[num] += v1;
			app.gchr_y[num] += v3;
			if (app.gchr_x[num] != app.gchr_object_x[num] || app.gchr_y[num] != app.gchr_object_y[num])
			{
				if (num == app.ply_sub_num && eve == -1)
				{
					app.old_speed = -1;
				}
				rt = 255;
			}
			if (num < 2)
			{
				app.ply_fmov_x[num] = app.gchr_x[num] * 65536;
				app.ply_fmov_y[num] = app.gchr_y[num] * 65536;
			}
		}
		// Event-driven moves return right after stepping; the arrival handling below runs only for
		// normal walking.
		if (eve != -1)
		{
			return rt;
		}
		if (rt == 2)
		{
			if (num == app.plyIdx)
			{
				bool iw = false;
				// Bit 4 marks that the walk ended; it is cleared again (&= -5) if the player
				// carries straight on.
				app.player_walk_end_flg |= 4;
				if (app.sys_save[KEY_DIR_16] == 0)
				{
					if (app.scr_hensu[465] == 0 && Scr_lock_chk(app) == false && app.scr_msg_wait == 0 && app.gchr_x[app.plyIdx] % 60 == 0 && app.gchr_y[app.plyIdx] % 60 == 0)
					{
						iw = true;
					}
				}
				else
				{
					if (app.scr_hensu[465] == 0 && Scr_lock_chk(app) == false && app.scr_msg_wait == 0)
					{
						iw = true;
					}
				}
				if (iw)
				{
					app.dmg_yuka_chk = 1;
				}
				// old_fmov holds the clamped position and ply_fmov the unclamped one, so they
				// differ only when this step overshot the target, leaving movement to carry into
				// the next cell.
				if (old_fmov_x != app.ply_fmov_x[num] || old_fmov_y != app.ply_fmov_y[num])
				{
					int w2 = -1;
					if ((app.gchr_flg[num] & SYS_KEY_BUTTON_MOVE_END) == 0)
					{
						// The wanted direction w2 comes from held keys, which also cancel any
						// pending route target, or else from the route; carrying on happens only
						// if w2 matches the current facing.
						if (app.sys_save[KEY_DIR_14] > 1 || (app.joy & DEF_KEY_MOVE) != 0L)
						{
							w2 = key_vect_get(app.joy);
							if (app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1)
							{
								ply_next_pos_init(app);
							}
						}
						else
						{
							w2 = key_vect_get(ply_next_pos_key_get(app));
						}
					}
					if (w2 == app.ply_fmov_muki[num])
					{
						int x4, y3, y4;
						bool hitTalk;
						int x5, sw;
						// x4/y3 probe one full step further ahead; wy/wx are the current
						// fixed-point position. Both are rounded to the 60/cel_move_cnt sub-cell
						// grid, up when moving positive and down when moving negative, so wy/wx
						// become the next target. Example: with a 30-unit sub-cell, x 31 moving
						// right rounds to 60.
						int wy = x5 = app.ply_fmov_x[num];
						if (i1 != 0)
						{
							x5 += i1;
 							x4 = x5 / 65536;
						}
						else
						{
							x4 = (x5) / 65536;
						}
						wy /= 65536;
						if (s2 > 0)
						{
							x4 = (x4 + (60 / cel_move_cnt - 1)) / (60 / cel_move_cnt) * (60 / cel_move_cnt);
							wy = (wy + (60 / cel_move_cnt - 1)) / (60 / cel_move_cnt) * (60 / cel_move_cnt);
						}
						else if (s2 < 0)
						{
							x4 = x4 / (60 / cel_move_cnt) * (60 / cel_move_cnt);
							wy = wy / (60 / cel_move_cnt) * (60 / cel_move_cnt);
						}
						int wx = sw = app.ply_fmov_y[num];
						if (i0 != 0)
						{
							sw += i0;
							y3 = sw / 65536;
						}
						else
						{
							y3 = (sw) / 65536;
						}
						wx /= 65536;
						if (s1 > 0)
						{
							y3 = (y3 + (60 / cel_move_cnt - 1)) / (60 / cel_move_cnt) * (60 / cel_move_cnt);
							wx = (wx + (60 / cel_move_cnt - 1)) / (60 / cel_move_cnt) * (60 / cel_move_cnt);
						}
						else if (s1 < 0)
						{
							y3 = y3 / (60 / cel_move_cnt) * (60 / cel_move_cnt);
							wx = wx / (60 / cel_move_cnt) * (60 / cel_move_cnt);
						}
						// Checks that stop carry-over, in order: a talk target of move type
						// KEY_DIR_2 or one accepted by Scr_event_go_chk_sub, map_fal_chk, then a
						// talk_chk mode 99 value in 1..atrWlk[3]. Any of them sets rt to 0.
						hitTalk = false;
						y4 = talk_chk(app, num, (short)x4, (short)y3, (sbyte)w2, 0);
						if (y4 != -1)
						{
							if (app.gchr_move_type[y4] == KEY_DIR_2)
							{
								hitTalk = true;
							}
							else
							{
								hitTalk = Scr_event_go_chk_sub(app, (short)y4, 1);
							}
						}
						else
						{
							// With no talk target ahead, bk_talk_id is set to -1 and makParCnt is
							// reset.
							app.bk_talk_id = y4;
							app.makParCnt = 0;
						}
						if (hitTalk == false)
						{
							if (map_fal_chk(app, num) != 0)
							{
								hitTalk = true;
							}
							else
							{
								y4 = talk_chk(app, num, (short)x4, (short)y3, (sbyte)w2, 99);
								if (y4 >= 0 && app.atrWlk[3] > 0 && y4 <= app.atrWlk[3])
								{
									hitTalk = true;
								}
							}
						}
						if (hitTalk == false)
						{
							y4 = mov_hit_chk(app, num, (short)x4, (short)y3, app.ply_fmov_muki[num], 0);
							// When ply_fmov_muki has bit value 4 set, a second probe at the first
							// nuru_chk_tbl offset must also be below atrWlk[1]; otherwise 8192 is
							// forced so the move is refused.
							if ((app.ply_fmov_muki[num] & 4) != 0 && y4 < app.atrWlk[1] && (y4 & 8192) == 0)
							{
								int dx, dy;
								sbyte w1 = app.ply_fmov_muki[num];
								dx = (app.gchr_x[num] + nuru_chk_tbl[w1][0][0]) / (60 / cel_move_cnt) * (60 / cel_move_cnt);
								dy = (app.gchr_y[num] + nuru_chk_tbl[w1][0][1]) / (60 / cel_move_cnt) * (60 / cel_move_cnt);
								y4 = mov_hit_chk(app, num, (short)dx, (short)dy, w1, 0);
								if (y4 >= app.atrWlk[1])
								{
									y4 = 8192;
								}
							}
							if (y4 < app.atrWlk[1] && (y4 & 8192) == 0)
							{
								// Carry on: the character is placed at its fixed-point position,
								// and the rounded next cell becomes its new target.
								app.gchr_x[num] = (short)(app.ply_fmov_x[num] / 65536);
								app.gchr_y[num] = (short)(app.ply_fmov_y[num] / 65536);
								app.gchr_object_x[num] = (short)wy;
								app.gchr_object_y[num] = (short)wx;
								app.player_walk_end_flg &= -5;
								shared_data.sys_window_flg |= KEY_DIR_2;
								rt = 255;
								if (app.atrWlk[5] > 0)
								{
									y4 = talk_chk(app, num, (short)x4, (short)y3, app.ply_fmov_muki[num], 3);
									if (y4 > app.atrWlk[3] && y4 <= app.atrWlk[5])
									{
										if(spike_chk(app) == false)
										{
											srip_spc_key_set(app);
										}
									}
								}
								boots_ctrl(app);
							}
						}
						else
						{
							rt = 0;
						}
					}
				}
				// Stop: fixed point is resynced to whole units; mode 1 still runs the tile and
				// boots checks for the final position.
				if (rt != 255)
				{
					app.ply_fmov_x[num] = app.gchr_x[num] * 65536;
					app.ply_fmov_y[num] = app.gchr_y[num] * 65536;
					if (mode == 1)
					{
						if (app.atrWlk[5] > 0)
						{
							int fl4;
							fl4 = talk_chk(app, num, app.gchr_x[num], app.gchr_y[num], app.ply_fmov_muki[num], 3);
							if (fl4 > app.atrWlk[3] && fl4 <= app.atrWlk[5])
							{
								if(spike_chk(app) == false)
								{
									srip_spc_key_set(app);
								}
							}
						}
						boots_ctrl(app);
					}
				}
			}
			else if (app.gchr_char_type[num] == 4)
			{
				// On arrival, a type-4 character with this flag that stands where hit_chk is at
				// least atrWlk[5] gets move type 1 and 0 HP, and the mask -33554561 clears both
				// its 33554432 and 128 bits.
				if ((app.gchr_flg[num] & 33554432) != 0)
				{
					int am0;
					am0 = hit_chk(app, app.gchr_x[num], app.gchr_y[num], 0, 0);
					if (am0 >= app.atrWlk[5])
					{
						app.gchr_move_type[num] = 1;
						app.gchr_hp[num] = 0;
						app.gchr_flg[num] &= -33554561;
					}
				}
			}
		}
		// While scr_hensu[4084] has both bits 2 and 128 set, the player's moving speed and facing
		// are copied out.
		if (rt == 255 && num == app.plyIdx && (app.scr_hensu[4084] & 130) == 130)
		{
			app.chr_ind_spd = a0;
			app.chr_ind_muki = app.ply_fmov_muki[num];
		}
		if (app.gchr_move_type[num] == 0 && num == app.plyIdx)
		{
			app.ply_buf_chk = 0;
		}
		return rt;
	}
	
	/// <summary>
	/// Returns 0 for no effect, 1 when one of the nuru_chk_tbl[vec] probe rows finds a way through,
	/// or 2 when the player meets a type-1 character with image 1 that char_atr_chk accepts.
	/// </summary>
	private int chr_nuru_move_chk(GameLib app, int num, int vec, int speed)
	{
		if (app.sys_save[KEY_DIR_14] == 0 && app.ply_next_pos_x != -1 || (app.gchr_char_type[num] != 0 || (app.gchr_flg[num] & SYS_KEY_BUTTON_MOVE_END) != 0 || app.worpWalkOld > 0))
		{
			return 0;
		}
		if (app.gchr_char_type[num] == 0)
		{
			if (app.ply_fal_flg >= 2 || (app.scr_hensu[4084] & 128) != 0)
			{
				return 0;
			}
		}
		if ((app.gchr_flg[num] & 262144) != 0)
		{
			return 0;
		}
		if (app.sys_save[KEY_DIR_16] == 0)
		{
			if (app.sys_save[KEY_DIR_14] != 0 || app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1)
			{
				return 0;
			}
		}
		int i2, i1;
		int i0 = 0;
		app.nuru_vec = 0;
		int s0;
		int rw = 0;
		// Fast movers (over one sub-cell per step) start at row 0 of the table; slower ones start
		// at row 2.
		if (speed > 60 / cel_move_cnt)
		{
			s0 = 0;
		}
		else
		{
			s0 = 2;
		}
		// Each table row holds an x offset, a y offset and a direction. Only rows after the first
		// are tested against land_hit_chk and squ_hit_chk. A row with x -1 is a marker: y -2 runs
		// mov_hit_chk on the last probe and skips one row if that probe is blocked, y -1 ends the
		// scan with 0, and any other y skips a row. Any marker returns 1 when rw is negative.
		while (true)
		{
			if (rw == 0)
			{
				short v1;
				app.nuru_xw = v1 = (short)((app.gchr_x[num] + nuru_chk_tbl[vec][s0][0]) / (60 / cel_move_cnt) * (60 / cel_move_cnt));
				i2 = v1;
				app.nuru_yw = v1 = (short)((app.gchr_y[num] + nuru_chk_tbl[vec][s0][1]) / (60 / cel_move_cnt) * (60 / cel_move_cnt));
				i1 = v1;
				app.nuru_vec = nuru_chk_tbl[vec][s0][2];
				if (s0 > 0)
				{
					if (app.gchr_move_muki[num] <= 3)
					{
						i2 = muki_pos_get(app, 0, app.nuru_xw, app.gchr_move_muki[num], 60 / cel_move_cnt);
						i1 = muki_pos_get(app, 1, app.nuru_yw, app.gchr_move_muki[num], 60 / cel_move_cnt);
					}
					if (land_hit_chk(app, num, i2, i1) != 0)
					{
						rw = squ_hit_chk(app, num, i2, i1, 0);
						// No character overlaps the probe, and gctrl_ex_worp_hit_chk returns zero,
						// so the scan gives up.
						if (rw == -1 && gctrl_ex_worp_hit_chk(app, num, (short)i2, (short)i1) == 0)
						{
							return 0;
						}
						if (rw >= 0)
						{
							if (app.gchr_char_type[rw] == 4 || app.scr_flg[KEY_DIR_1] != 0)
							{
								return 0;
							}
							v1 = app.gchr_image_num[rw];
							if (v1 == 1)
							{
								if (app.gchr_char_type[num] == 0 && app.gchr_char_type[rw] == 1 && char_atr_chk(app, app.plyIdx, app.nuru_vec, rw))
								{
									return 2;
								}
								return 0;
							}
							// Any other character at the probe is ignored and the scan goes on.
							rw = 0;
						}
					}
				}
			}
			s0++;
			if (nuru_chk_tbl[vec][s0][0] == -1)
			{
				if (nuru_chk_tbl[vec][s0][1] == -2)
				{
					if (rw == 0)
					{
						rw = mov_hit_chk(app, num, app.nuru_xw, app.nuru_yw, (sbyte)(vec & 3), 0);
					}
					if (rw < 0 || rw >= app.atrWlk[1] || (rw & 8192) != 0)
					{
						s0++;
						rw = 0;
						continue;
					}
					i0 = 1;
					break;
				}
				else
				{
					if (rw < 0)
					{
						i0 = 1;
						break;
					}
					if (nuru_chk_tbl[vec][s0][1] == -1)
					{
						break;
					}
					else
					{
						s0++;
						rw = 0;
					}
				}
			}
		}
		return i0;
	}
	
	/// <summary>
	/// Scans characters from eveChrCnt-1 down to 0 and returns the first whose box overlaps the
	/// probe box, or -1 if none does. The probe is inset by one unit on each side: x+1 to x+size-2.
	/// Types 2, 9, 11 and KEY_DIR_SC_UP count as a full 60×60 cell and are only considered when mod
	/// is nonzero. Mod 2 counts every overlap in squ_hit_cnt and still returns the first one found.
	/// </summary>
	private int squ_hit_chk(GameLib app, int num, int x, int y, int mod)
	{
		int i4, i3, i0, s6, s5, s1, s0, s7, s2;
		int t0 = -1;
		i3 = x + (app.gchr_atr_size_x[num] - 2);
		i0 = y + (app.gchr_atr_size_y[num] - 2);
		x++;
		y++;
		app.squ_hit_cnt = 0;
		i4 = app.eveChrCnt - 1;
		for (; i4 >= 0; i4--)
		{
			if (i4 != num && i4 != app.ply_act_num && i4 != app.ply_sub_num && app.gchr_char_type[i4] != 14)
			{
				s6 = i3;
				s5 = i0;
				if (chk_scr_area(app, i4, app.gchr_x[i4], app.gchr_y[i4], 0, 0))
				{
					if (gchr_chk_life(app, i4) && (app.gchr_flg[i4] & KEY_DIR_18) == 0)
					{
						if (mod != 0 || (app.gchr_char_type[i4] != 2 && app.gchr_char_type[i4] != 9 && app.gchr_char_type[i4] != 11 && app.gchr_char_type[i4] != KEY_DIR_SC_UP))
						{
							s1 = app.gchr_x[i4];
							s0 = app.gchr_y[i4];
							if (app.gchr_char_type[i4] != 2 && app.gchr_char_type[i4] != 9 && app.gchr_char_type[i4] != 11 && app.gchr_char_type[i4] != KEY_DIR_SC_UP)
							{
								s7 = app.gchr_x[i4] + (app.gchr_atr_size_x[i4] - 1);
								s2 = app.gchr_y[i4] + (app.gchr_atr_size_y[i4] - 1);
							}
							else
							{
								s7 = app.gchr_x[i4] + 59;
								s2 = app.gchr_y[i4] + 59;
							}
							// Example: a 60-wide probe at x 60 covers 61..118, so a character
							// starting at 118 overlaps and one at 119 does not.
							if (x <= s7 && s6 >= s1 && y <= s2 && s5 >= s0)
							{
								if (mod != 2)
								{
									break;
								}
								else
								{
									if (app.squ_hit_cnt == 0)
									{
										t0 = i4;
									}
									app.squ_hit_cnt++;
								}
							}
						}
					}
				}
			}
		}
		if (mod == 2)
		{
			i4 = t0;
		}
		return i4;
	}
	
	/// <summary>
	/// Returns 2 when the tile's height has the KEY_DIR_1 bits, 1 when map_hit_get mode 1 reaches
	/// atrWlk[1], and 0 otherwise.
	/// </summary>
	private int spc_land_hit_chk(GameLib app, int num, int x, int y)
	{
		if ((app.map_dat_height[x][y] & KEY_DIR_1) == KEY_DIR_1)
		{
			return 2;
		}
		else
		{
			if (map_hit_get(app, 0, x, y, 1) >= app.atrWlk[1])
			{
				return 1;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Tests the four corners of the character's box at (x, y), in the order move_point_tbl2 gives
	/// for its facing; corner code 1 adds width-1, 2 adds height-1 and 3 adds both. Returns 0 if
	/// any corner is blocked or a stair tile was seen, 2 if all pass and some corner had the
	/// KEY_DIR_1 height bits, else 1.
	/// </summary>
	private int land_hit_chk(GameLib app, int num, int x, int y)
	{
		int i4, i1, i0, s2, t3, s1, s0, s3, s4, s5, s6;
		int wr = 0;
		int s7 = 0;
		s3 = app.gchr_atr_size_x[num] - 1;
		s4 = app.gchr_atr_size_y[num] - 1;
		t3 = app.gchr_muki[num] & 3;
		i4 = 0;
		for (; i4 < 4; i4++)
		{
			i1 = x;
			i0 = y;
			s2 = app.gchr_x[num];
			s1 = app.gchr_y[num];
			switch(move_point_tbl2[t3][i4])
			{
				case 1:
					i1 += s3;
					s2 += s3;
					break;
				case 2:
					i0 += s4;
					s1 += s4;
					break;
				case 3:
					i1 += s3;
					i0 += s4;
					s2 += s3;
					s1 += s4;
					break;
			}
			// Tiles are 60 units: a 60-wide character at x 59 spans tile 0 (59) and tile 1 (118).
			s0 = i1 / 60;
			s6 = i0 / 60;
			bool isSkip1;
			isSkip1 = false;
			if (i1 >= 0 && i0 >= 0)
			{
				isSkip1 = map_over_chk(app, num, s0, s6);
			}
			if (i1 < 0 || i0 < 0 || isSkip1)
			{
				s5 = app.atrWlk[1];
			}
			else
			{
				s5 = map_hit_get(app, num, s0, s6, 0);
				int hy = app.map_dat_height[s0][s6] & KEY_DIR_1;
				if (hy == KEY_DIR_1)
				{
					wr = 1;
				}
				// If both the current corner tile and the target tile are at least
				// atrWlk[KEY_DIR_9] and the height differs from the one recorded for that corner,
				// the move is blocked at once.
				if (map_hit_get(app, num, s2 / 60, s1 / 60, 0) >= app.atrWlk[KEY_DIR_9] && s5 >= app.atrWlk[KEY_DIR_9] && hy != app.gchr_height[num][move_point_tbl2[t3][i4]])
				{
					s5 = app.atrWlk[1];
					break;
				}
				// Partial-block values are handed to the hedge, L or block shape tests by range; a
				// negative result makes the corner passable.
				if (s5 > app.atrWlk[KEY_DIR_8] && hy < KEY_DIR_1)
				{
					if (s5 <= app.atrWlk[11])
					{
						if (hedge_hit_chk(app, s5, move_point_tbl2[t3][i4], s2, s1, i1, i0, s0, s6) < 0)
						{
							s5 = 0;
						}
					}
					else if (s5 <= app.atrWlk[KEY_DIR_1])
					{
						if (L_hit_chk(app, s5, move_point_tbl2[t3][i4], s2, s1, i1, i0, s0, s6) < 0)
						{
							s5 = 0;
						}
					}
					else if (s5 <= app.atrWlk[KEY_DIR_5])
					{
						if (blk_hit_chk(app, s5, move_point_tbl2[t3][i4], x, y, s3, s4, s0, s6) < 0)
						{
							s5 = 0;
						}
					}
				}
				else if (hy >= KEY_DIR_1)
				{
					if (toti_kaidan_chk(app, s5))
					{
						s7 = 1;
					}
				}
			}
			if (s5 >= app.atrWlk[1])
			{
				break;
			}
		}
		if (i4 == 4)
		{
			if (s7 != 0)
			{
				return 0;
			}
			else
			{
				if (wr != 0)
				{
					return 2;
				}
				else
				{
					return 1;
				}
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Returns 1 when the cell one full 60-unit step in the facing direction passes land_hit_chk
	/// and no character overlaps it.
	/// </summary>
	private int presence_chk(GameLib app, int num)
	{
		int i3 = muki_pos_get(app, 0, app.gchr_x[num], app.gchr_muki[num], 60);
		int i2 = muki_pos_get(app, 1, app.gchr_y[num], app.gchr_muki[num], 60);
		if (land_hit_chk(app, num, i3, i2) != 0)
		{
			if (squ_hit_chk(app, num, i3, i2, 0) < 0)
			{
				return 1;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Limits pos to at most spd in size and keeps its sign. Example: pos -25 with spd 8 gives -8,
	/// and pos 5 gives 5.
	/// </summary>
	private int ply_mov_add_get(GameLib app, int pos, int spd)
	{
		int t0 = pos;
		int i3 = t0;
		if (i3 < 0)
		{
			i3 *= -1;
		}
		if (i3 > spd)
		{
			i3 = spd;
		}
		if (t0 < 0)
		{
			i3 *= -1;
		}
		return i3;
	}
	
	/// <summary>
	/// For a character with flag bit 1, stores its HP in scr_hensu[3878 + slot] when its slot,
	/// scr_hensu[430 + pidx], is 0 or 1. For the sub character, while bit 2 of scr_hensu[4084] is
	/// set, it also stores its position and clears ply_sub_mov_flg.
	/// </summary>
	private void ply_status_set(GameLib app, int pidx, int mode)
	{
		int i3 = app.scr_hensu[430 + pidx];
		if ((app.gchr_flg[pidx] & 1) != 0)
		{
			if (i3 >= 0 && i3 < 2)
			{
				app.scr_hensu[3878 + i3] = app.gchr_hp[pidx];
			}
			if (pidx == app.ply_sub_num)
			{
				if ((app.scr_hensu[4084] & 2) != 0)
				{
					app.scr_hensu[3874 + pidx] = app.gchr_x[pidx];
					app.scr_hensu[3876 + pidx] = app.gchr_y[pidx];
					app.ply_sub_mov_flg = 0;
				}
			}
		}
	}
	
	/// <summary>
	/// Returns 1 whatever the arguments are.
	/// </summary>
	private int gchr_shadow_disp(GameLib app, int num, int ChrX, int ChrY)
	{
		return 1;
	}
}
