/*
 * Holds the per-frame movement logic for the game's characters: a screen-visibility test, a think
 * step that moves a character slot or runs its scripted move table, and map-cell hit lookups.
 * gctrl_gchr_think uses chk_scr_area and move_chr_chk to decide whether a slot runs this frame. It
 * then moves the slot through ply_act_go, gctrl_gchr_move or gctrl_gchr_move_add, and once nothing
 * is pending it applies the next entry of its move table. map_data_get also writes map_hit_base
 * and map_hit_umi onto app, and toti_kaidan_chk and map_hit_get read these afterwards, so they
 * belong to the cell looked up last. ship_oriru_chk holds ship_chk_cancel at 1 while it runs,
 * which makes map_hit_get skip its scr_flg[KEY_DIR_23] branch.
 */
using UnityEngine;


public partial class gameSystem {




	// 画面内判定
	bool chk_scr_area( GameLib app, int num, int x, int y, int ofs, int mod )
	{
		// In mode 0 the tested box is the character's own attribute size; any other mode tests a
		// bare point (size 0 by 0).
		int sx, sy;
		int i;

		if( mod == 0 )
		{
			// Slots below 2 while scr_flg[15] is set, the current ply_act_num, and characters with
			// flag bit 0x00002000 count as on screen without any geometry test.
			if( ( num < 2 && app.scr_flg[15] != 0 ) || app.ply_act_num == num || ( app.gchr_flg[num] & 0x00002000 ) != 0 )
			{
				return true;
			}
			sx = app.gchr_atr_size_x[num];
			sy = app.gchr_atr_size_y[num];
			// A non-positive width means no size is set, so a 60 by 60 box is used; a character at
			// (300,120) then spans 300..360 by 120..180.
			if( sx <= 0 )
			{
				sx = sy = 60;
			}
		}
		else
		{
			sx = 0;
			sy = 0;
		}

		// Windows 0 through scr_hensu[451] inclusive are tried, so that value is the last index,
		// not a count. Each window is widened by ofs on every side plus another 60 on the left and
		// top: with window x 0, width 480 and ofs 0, x passes when x+sx > -60 and x < 480.
		for( i = 0; i <= app.scr_hensu[451]; i++ )
		{
			if( x + sx > app.v2_scr_x[i] - ofs - 60 && x < app.v2_scr_x[i] + ofs + app.v2_scr_put_dot_size_x[i] &&
				y + sy > app.v2_scr_y[i] - ofs - 60 && y < app.v2_scr_y[i] + ofs + app.v2_scr_put_dot_size_y[i] )
			{
				return true;
			}
		}
		return false;
	}


	/// <summary>
	/// Runs one frame of thinking for slot num. Early exits return 1; otherwise it returns wd,
	/// which starts at 0 and is set by ply_act_go, gctrl_gchr_move_add, or to 1 when plyIdx
	/// reverses at a move end.
	/// </summary>
	int gctrl_gchr_think( GameLib app, int num, int flg )
	{
		sbyte	mu, xt;
		int		ret, wd, albi_flg, talk_idx, sn, yt;
		short	r;
		int		v, hd, limit_flg;
		int		i;
		int cel_idx;

		int ret_flg = 1;	// 戻り値 1:移動終了 0:移動中

		// ルート案内用ワーク更新
		if( app.sys_save[KEY_DIR_16] == 0 )
		{
			// While either ply_next_pos coordinate is not -1, route_move is held at 3; after both
			// become -1 it runs down 2, 1, 0, and while it sits at 0 the fairy recheck state is
			// reset every frame.
			if( route_move > 0 )
			{
				route_move--;
			}
			else if( route_move == 0 )
			{
				fairy_rechk_distance = -1;
				fairy_rechk_dir      = -1;
				fairy_last_jump_flg  = 0;
			}
			if( app.sys_save[KEY_DIR_14] == 0 )
			{
				if( app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1 )
				{
					route_move = 3;
				}
			}
		}
		
		// limit_flg 1 skips the slot this frame; 0 and -1 both let it think.
		limit_flg = 0;
		if( num >= 2 )	// 味方以外なら
		{
			// Non-party slots of char_type 1 that are not acting are skipped whenever
			// scroll_area_chk reports 0 for their position.
			if( app.gchr_move_type[num] != 9 &&
				app.gchr_char_type[num] == 1 &&
				app.ply_act_num != num &&
				scroll_area_chk( app, app.gchr_x[num], app.gchr_y[num] ) == 0 )
			{
				limit_flg = 1;
			}
		}
		// Off-screen slots that lack the exemptions here think on alternate frames only, skipped
		// when slot parity matches game_think_cnt parity: with a count of 6, slot 4 is skipped and
		// slot 3 runs.
		if( app.gchr_move_type[num] != 9 &&
			( app.gchr_flg[num] & 0x00010000 ) == 0 &&
			app.gchr_atr_type[num] != 1 &&
			!chk_scr_area( app, num, ( int )app.gchr_x[num], ( int )app.gchr_y[num], KEY_ALL_WORK_IDX, 0 )	) 
		{
			if( ( app.game_think_cnt & 1 ) == ( num & 1 ) )
			{
				limit_flg = 1;
			}
			else
			{
				limit_flg = -1;
			}
		}

		// ret is this slot's move-table index, -1 when it has none; it selects the rows of
		// move_pos_x, move_wait_time and the other move arrays used below.
		ret = move_chr_chk( app, num );
		// Also bails out for dead slots, and for slots with no table, no 0x00002000 flag and a
		// move type other than 5 that are off screen.
		if( limit_flg == 1 ||
			!gchr_chk_life( app, num ) || 
			( ( ( app.gchr_flg[num] & 0x00002000 ) == 0 && ret == -1 ) && app.gchr_move_type[num] != 5 &&
			!chk_scr_area( app, num, ( int )app.gchr_x[num], ( int )app.gchr_y[num], KEY_ALL_WORK_IDX, 0 )  ) )
		{
			// A pending out count is turned into flag KEY_DIR_2 plus a think count of
			// KEY_ALL_WORK_IDX, and is cleared before the early return.
			if( app.gchr_out_cnt[num] > 0 ) 
			{
					app.gchr_flg[num] |= KEY_DIR_2;
					app.gchr_think_cnt[num] = KEY_ALL_WORK_IDX;
					app.gchr_out_cnt[num] = 0;
			}
			return 1;
		}

		// Move type 5 keeps its earlier bef_x and bef_y; every other slot records its position
		// before moving.
		if( app.gchr_move_type[num] != 5 ) 
		{
			app.gchr_bef_x[num] = app.gchr_x[num];
			app.gchr_bef_y[num] = app.gchr_y[num];
		}

		wd = 0;
		xt = 1;
		// xt is the step multiplier passed to gctrl_gchr_move: 2 for image numbers below 60 that
		// are wider than 60, otherwise 1.
		if( app.gchr_image_num[num] < 60 && app.gchr_atr_size_x[num] > 60 ) 
		{
			xt = 2;
		}

		// While ply_act_flg is positive only the slots let through below act, and they move
		// through ply_act_go; a flag of 10 stops every non-party slot except the acting one.
		if( app.ply_act_flg > 0 ) 
		{
			if( app.ply_act_flg == 10 && num >= 2 && app.ply_act_num != num )
			{
				return 1;
			}
			if( ( app.ply_act_flg != 11 || num >= 2 ) &&
				( app.scr_hensu[4084] & KEY_DIR_SHARP ) != 0 )
			{
				// With KEY_DIR_SHARP bits in scr_hensu[4084], outside the case of flag 11 with a
				// party slot, both the acting slot and plyIdx may act.
				if( num != app.ply_act_num && num != app.plyIdx )
				{
					return 1;
				}
			}
			else
			{
				// Otherwise only ply_act_num acts, except that flag 11 with move_masu_flg 2 also
				// lets party slots through; flag 11 always stops slots 2 and above.
				if( app.ply_act_flg != 11 || app.move_masu_flg != 2 )
				{
					if( num != app.ply_act_num )
					{
						return 1;
					}
				}
				if( app.ply_act_flg == 11 && num >= 2 )
				{
					return 1;
				}
			}

			wd = ply_act_go( app, num );
		}
		else
		{
			if( ( app.ply_efe_num >= 3 && app.ply_efe_num <= 5 ) &&
				app.ply_efe_cnt >= 0 )
			{
				// While ply_efe_num is 3 to 5 and ply_efe_cnt is not negative, every slot except
				// plyIdx is frozen.
				if( num != app.plyIdx )
				{
					return 1;
				}
			}
			else if( app.gchr_move_type[num] == 5 )
			{
				// Move type 5 acts only while plyDth is 0. With positive speed it steps in
				// gchr_move_muki once gchr_think_cnt reaches 0, counting that down (clamped at 0)
				// until then. Zero or negative speed goes to mov_flor_flg_chk instead.
				if( app.plyDth == 0 ) 
				{
					r = app.gchr_spd[num];
					if( r > 0 ) 
					{
						if( app.gchr_think_cnt[num] == 0 ) 
						{
							gctrl_gchr_move( app, (int)num, (sbyte)app.gchr_move_muki[num], r, 3, app.gchr_spd[num], ( int )xt );
						}
						else 
						{
							app.gchr_think_cnt[num]--;
							if( app.gchr_think_cnt[num] < 0 ) {
								app.gchr_think_cnt[num] = 0;
							}
						}
					}
					else
					{
						mov_flor_flg_chk( app, num );
					}
				}
			}
			else if ( ( num == app.plyIdx && ( app.ply_fmov_x[num] != app.gchr_object_x[num] * 65536 || app.ply_fmov_y[num] != app.gchr_object_y[num] * 65536 ) ) ||
				( ( num != app.plyIdx && ( app.gchr_x[num] != app.gchr_object_x[num] || app.gchr_y[num] != app.gchr_object_y[num] ) ) ||
				( app.gchr_old_z[num] != 0 || app.gchr_add_pru_cnt[num] != 0 || app.gchr_rot_add[num] != 0 ) ) ) 
			{
				// Reached while the slot is away from its object position or has a hop, spin or
				// gchr_add_pru count pending. plyIdx is compared in 16.16 fixed point (object
				// times 65536), others in whole units. The move is unfinished, so ret_flg drops to
				// 0.
				ret_flg = 0;
				
				// Near ply_next_pos, the key bits for an axis are dropped once the distance left
				// on it is below gchr_spd: x clears 0xc0, y clears 0x09. With speed 4 and 3 left
				// in x, only the x bits go.
				if( num == app.plyIdx && app.sys_save[KEY_DIR_14] <= 1 && app.ply_next_pos_key != 0 )
				{
					int	sz0, sz1;
					sz0 = app.ply_next_pos_x - app.gchr_x[num];
					sz1 = app.ply_next_pos_y - app.gchr_y[num];
					if( sz0 < 0 ) sz0 *= -1;
					if( sz1 < 0 ) sz1 *= -1;
					if( sz0 < app.gchr_spd[num] )
					{
						app.ply_next_pos_key &= ~0x000000c0;
					}
					if( sz1 < app.gchr_spd[num] )
					{
						app.ply_next_pos_key &= ~0x00000009;
					}
				}

				wd = gctrl_gchr_move_add( app, num, 1, ret );

				app.gchr_stp_cnt[num] = 0;
				// For plyIdx with chg_key_flgw at -1, chg_key_flgw is set to 6 and wd is zeroed on
				// both paths. With chg_key_flg bits 0x20c00000 and scr_hensu[430] and [431] each 0
				// or 1, chg_key_flg is also cleared and last_sepa_cnt becomes 6.
				if( num == app.plyIdx && app.chg_key_flgw == -1 ) {
					if( ( app.chg_key_flg & 0x20c00000 ) != 0 && app.scr_hensu[430] >= 0 && app.scr_hensu[430] < 2 && app.scr_hensu[431] >= 0 && app.scr_hensu[431] < 2 ) {
						app.chg_key_flgw = 6;
						app.chg_key_flg  = 0;
						app.last_sepa_cnt = 6;
						// Unless scr_hensu[4084] has bits 76 or scr_flg[1652] is set, ply_main_chg
						// runs, then sp_chr_save, or last_sepa_cnt KEY_DIR_6 when continue_flg is
						// 2; all pad state is cleared and sound KEY_DIR_10 requested.
						if( ( app.scr_hensu[4084] & 76 ) == 0 && app.scr_flg[1652] == 0 ) {
							ply_main_chg( app );
							if( app.continue_flg != 2 ) {
								sp_chr_save( app, app.scr_hensu[460], app.scr_hensu[461] );
							} else {
								app.last_sepa_cnt = KEY_DIR_6;
							}
							app.joyTrg = app.joy = app.joyAdd = app.joyAddTrg = 0;
							snd_req_sub( app, KEY_DIR_10, 1 );
							wd = 0;
						}
					} else {
						app.chg_key_flgw = 6;
						app.joy = app.joyTrg = 0;
						wd = 0;
					}
				}

				app.gchr_stp_cnt[num] = 0;
				// gchr_add_pru alternates 3 and 0, and the count drops each time it is 0. Count 2
				// with pru 3 gives pru 0, then count 1 and pru 3, then pru 0, then count 0 with
				// pru left at 0.
				if( app.gchr_add_pru_cnt[num] != 0 ) {
					if( app.gchr_add_pru[num] == 0 ) {
						app.gchr_add_pru_cnt[num]--;
						if( app.gchr_add_pru_cnt[num] == 0 ) {
							app.gchr_add_pru[num] = 0;
						} else {
							app.gchr_add_pru[num] = 3;
						}
					} else {
						app.gchr_add_pru[num] = 0;
					}
				}
				if( app.gchr_rot_add[num] != 0 ) 
				{
					// The last digit of gchr_rot_add is the frame gap between quarter turns, and
					// the comparison with KEY_DIR_6 sets the turn sign. With digit 2, rot_cnt goes
					// 0, 1, 2 and turns on the third frame. The spin stops when gchr_muki comes
					// back to gchr_rot_muki.
					v = app.gchr_rot_add[num] % 10;
					hd = 1;
					if( app.gchr_rot_add[num] < KEY_DIR_6 ) hd = -1;
					if( ( app.gchr_rot_cnt[num] & 0xff ) >= v ) {
						app.gchr_muki[num] = ( sbyte )( app.gchr_muki[num] + hd );
						app.gchr_muki[num] = ( sbyte )( app.gchr_muki[num] & 3 );
						
						if( app.gchr_muki[num] == app.gchr_rot_muki[num] ) {
							app.gchr_rot_add[num] = 0;
						}
						app.gchr_rot_cnt[num] = 0;
					} else {
						app.gchr_rot_cnt[num]++;
					}
				}
				if( app.gchr_old_z[num] != 0 ) {
					
					// A nonzero gchr_bef_z turns the slot a quarter every hop frame, the other way
					// when it is 1.
					if( app.gchr_bef_z[num] != 0 ) 
					{
						hd = 1;
						if( app.gchr_bef_z[num] == 1 ) hd = -1;
						app.gchr_muki[num] = ( sbyte )( app.gchr_muki[num] + hd );
						app.gchr_muki[num] = ( sbyte )( app.gchr_muki[num] & 3 );
					}

					// gchr_object_z acts as vertical speed, falling 0x100 per frame and added to
					// gchr_z. From 0x240, z goes 0x140, 0x180, 0xc0, then -0x100 clamped to 0.
					// That landing uses one of gchr_old_z's hops, and the next hop restarts from
					// gchr_make_z.
					app.gchr_object_z[num] -= 0x00000100;
					app.gchr_z[num] += app.gchr_object_z[num];
					if( app.gchr_z[num] <= 0 ) {
						app.gchr_z[num] = 0;
						app.gchr_old_z[num]--;
						if( app.gchr_old_z[num] > 0 ) {
							app.gchr_object_z[num] = app.gchr_make_z[num];
						}
					}
				}
				else if( ret != -1 && app.gchr_x[num] == app.gchr_object_x[num] && app.gchr_y[num] == app.gchr_object_y[num] &&
						 app.gchr_old_z[num] != 0 && app.gchr_add_pru_cnt[num] == 0 && app.gchr_rot_add[num] == 0 ) {
					ret_flg = 1;
				}
			}
			else if( app.ply_act_num == num && ply_status_chk( app, 0 ) )
			{
				// The acting slot is pinned to plyIdx: slot 1 copies its facing, and y is lifted
				// by its own height minus 1, then lowered by 8. A height of 60 and a player y of
				// 300 give 300-59+8 = 249. Party slots also resync ply_fmov in 16.16 fixed point.
				if( app.ply_act_num == 1 ) 
				{
					app.gchr_move_muki[num] = app.gchr_muki[num] = app.gchr_muki[app.plyIdx];
				}
				
				yt = 8;
				
				app.gchr_object_x[app.ply_act_num] = app.gchr_x[app.ply_act_num] = app.gchr_x[app.plyIdx];

				app.gchr_object_y[app.ply_act_num] = (short)(app.gchr_y[app.plyIdx]-(app.gchr_atr_size_y[app.ply_act_num]-1)+yt);
				app.gchr_y[app.ply_act_num] = (short)(app.gchr_y[app.plyIdx]-(app.gchr_atr_size_y[app.ply_act_num]-1)+yt);
				if( app.ply_act_num < 2 ) 
				{
					app.ply_fmov_x[app.ply_act_num] = app.gchr_x[app.ply_act_num] * 65536;
					app.ply_fmov_y[app.ply_act_num] = app.gchr_y[app.ply_act_num] * 65536;
				}
			}
		}
		
		// End-of-move handling runs only when nothing is pending and flag bit 2 is clear.
		if( ret_flg != 0 && ( app.gchr_flg[num] & 0x00000002 ) == 0 )
		{
			app.gchr_flg[num] &= ~0x00000200;
			if( ( app.gchr_flg[num] & SYS_KEY_BUTTON_MOVE_END ) != 0 ) 
			{
				talk_idx = -1;
				app.gchr_flg[num] |= 0x000000c0;
				// A move end makes the slot step in the opposite facing, (muki+2)&3, so 1 gives 3.
				// The step length is 60 / cel_move_cnt, so cel_move_cnt must not be 0.
				mu = ( sbyte )( ( app.gchr_muki[num] + 2 ) & 3 );
				cel_idx = 60 / cel_move_cnt;
				gctrl_gchr_move( app, num, mu, (short)cel_idx, 1, cel_idx, xt );
				if( num == app.plyIdx ) 
				{
					// ply_srp_flg and ply_srp_cnt become 1 and 8 when the faced index is within
					// 0..atrWlk[5] but not within 0..atrWlk[3]; wd is 1 for plyIdx either way.
					talk_idx = talk_chk( app, num, app.gchr_x[num], app.gchr_y[num], app.gchr_muki[num], 3 );
					if( !( app.atrWlk[3] > 0 && talk_idx >= 0 && talk_idx <= app.atrWlk[3] ) &&
						( app.atrWlk[5] > 0 && talk_idx >= 0 && talk_idx <= app.atrWlk[5] ) )
					{
						app.ply_srp_flg = 1;
						app.ply_srp_cnt = 8;
					}
					wd = 1;
				}
				// With no talk target and flag 0x00100000, the 0x0010f801 bits stay until
				// gchr_stp_cnt is positive. Otherwise they clear at once, gchr_move_muki takes the
				// facing unless ply_srp_flg is set, and gchr_dam_cnt is capped at 6.
				if( talk_idx < 0 && ( app.gchr_flg[num] & 0x00100000 ) != 0 ) 
				{
					if( app.gchr_stp_cnt[num] > 0 ) 
					{
						app.gchr_flg[num] &= ~0x0010f801;
					}
				} 
				else 
				{
					app.gchr_flg[num] &= ~0x0010f801;
					if( app.ply_srp_flg == 0 ) 
					{
						app.gchr_move_muki[num] = app.gchr_muki[num];
					}
					if( app.gchr_dam_cnt[num] > 6 ) 
					{
						app.gchr_dam_cnt[num] = 6;
					}
				}
			} 
			else if( app.gchr_out_cnt[num] != 0 ) 
			{
				// The out count is not changed here; the slot turns to (muki+1)&3 whenever the
				// count is a multiple of 4.
				if( ( app.gchr_out_cnt[num] & 0x00000003 ) == 0 ) 
				{
					app.gchr_move_muki[num] = app.gchr_muki[num] = ( sbyte )( ( app.gchr_muki[num] + 1 ) & 3 );
				}

			} 
			// Move-table step. A positive wait only counts down. Otherwise the entry at
			// move_pos_idx is applied and the index advances; past the end, the index wraps to 0
			// when move_lop_flg is set, else move_chr_kill removes the slot.
			if( ret != -1 ) 
			{
				if( app.move_wait_time[ret] > 0 ) 
				{
					app.move_wait_time[ret]--;
					// Slot 0 holding _KEY_DIR_SELECT while scr_flg[59] is set raises
					// shared_data.frate_high to 200 during the wait.
					if( ( app.joy & _KEY_DIR_SELECT ) != 0 && app.scr_flg[59] != 0 && num == 0 ) {
						shared_data.frate_high = 200;
					}
				} 
				else if( app.move_pos_idx[ret] < app.move_pos_cnt[ret] ) 
				{
					albi_flg = 0;
					// The entry's coordinates become the new target, and move_jmp 2 places the
					// slot there at once.
					app.gchr_object_x[num] = app.move_pos_x[ret][app.move_pos_idx[ret]];
					app.gchr_object_y[num] = app.move_pos_y[ret][app.move_pos_idx[ret]];
					if( app.move_jmp[ret][app.move_pos_idx[ret]] == 2 ) 
					{
						app.gchr_x[num] = app.move_pos_x[ret][app.move_pos_idx[ret]];
						app.gchr_y[num] = app.move_pos_y[ret][app.move_pos_idx[ret]];
						if( num < 2 ) {
							app.ply_fmov_x[num] = app.gchr_x[num] * 65536;
							app.ply_fmov_y[num] = app.gchr_y[num] * 65536;
						}
					} 
					else if( app.move_jmp[ret][app.move_pos_idx[ret]] != 0 ) 
					{
						// For any other nonzero jump, plyIdx does not move but records a warp
						// target (position, facing, map), with local_map_jmp 2 and scr_hensu[257]
						// 6. Other slots are placed directly and get gctrl_char_view_change when
						// v2_chr_view_chk returns a value other than -1.
						if( app.plyIdx == num ) {
							app.player_walk_end_flg_bk = app.player_walk_end_flg;
							app.worpPosX = app.move_pos_x[ret][app.move_pos_idx[ret]];
							app.worpPosY = app.move_pos_y[ret][app.move_pos_idx[ret]];
							app.worpMuki = app.gchr_muki[num];
							app.worpMap  = app.mapNum;
							app.local_map_jmp = 2;
							app.scr_hensu[257] = 6;
							if( app.scr_hensu[422] == 0 ) {
								app.q_save_flg = true;
							}
						} else {
							app.gchr_x[num] = app.move_pos_x[ret][app.move_pos_idx[ret]];
							app.gchr_y[num] = app.move_pos_y[ret][app.move_pos_idx[ret]];
							if( num < 2 ) 
							{
								app.ply_fmov_x[num] = app.gchr_x[num] * 65536;
								app.ply_fmov_y[num] = app.gchr_y[num] * 65536;
							}

							i = v2_chr_view_chk( app, num );
							if( i != -1 ) {
								gctrl_char_view_change( app, num );
							}
						}
						albi_flg = 1;
					}
					app.gchr_spd[num] = app.move_spd[ret][app.move_pos_idx[ret]];
					// The entry's facing is used only when flag 0x80 is clear or gchr_flg2 bit 8
					// is set.
					if( ( app.gchr_flg[num] & 0x00000080 ) == 0 || ( app.gchr_flg2[num] & 0x00000008 ) != 0 ) 
					{	// 動き変更参照可能
						// Facing 127 means face the new target: sub_deg_get's angle is rounded to
						// a quarter by (r+45)/90&3, so 100 gives 1 and 350 gives 4&3 = 0. Nothing
						// changes when the slot already stands on the target.
						if( app.move_muki[ret][app.move_pos_idx[ret]] == 127 ) {
							if( app.gchr_x[num] != app.move_pos_x[ret][app.move_pos_idx[ret]] || app.gchr_y[num] != app.move_pos_y[ret][app.move_pos_idx[ret]] ) {
								r = sub_deg_get( app, app.gchr_x[num], app.gchr_y[num], app.gchr_object_x[num], app.gchr_object_y[num] );
								app.gchr_move_muki[num] = app.gchr_muki[num] = ( sbyte )( ( r + 45 ) / 90 & 3 );
								if( num == app.plyIdx ) {
									app.worpMuki = app.gchr_move_muki[num];
								}
								app.gchr_talk_flg[num] = -1;
								if( num < 2 ) {
									app.ply_fmov_muki[num] = app.gchr_move_muki[num];
								}
							}
						} else {
							app.gchr_move_muki[num] = app.gchr_muki[num] = app.move_muki[ret][app.move_pos_idx[ret]];
							if( num == app.plyIdx )
							{
								app.worpMuki = app.gchr_move_muki[num];
								// A facing change for plyIdx also cancels the talk flag of
								// gchr_talk_id and resets that id to -1.
								if ( app.gchr_talk_id != -1 )
								{
									app.gchr_talk_flg[app.gchr_talk_id] = -1;
									app.gchr_talk_id = -1;
								}
							}
							if( num < 2 ) {
								app.ply_fmov_muki[num] = app.gchr_move_muki[num];
							}
						}
					}

					// After a jump, the ply_sub_num slot's new facing and position are kept in the
					// worp Sub fields.
					if( albi_flg != 0 && num == app.ply_sub_num ) 
					{
						app.worpMukiSub = app.gchr_move_muki[num];
						app.worpPosXSub = app.gchr_x[num];
						app.worpPosYSub = app.gchr_y[num];
					}
	
					sn = ply_npc_get( app );
					if( sn > 0 && sn == num ) {
						app.ply_npc_muki = app.gchr_muki[num];
					}
					// The wait comes from the entry. The set mask is applied before the clear
					// mask, so a bit in both ends up cleared.
					app.move_wait_time[ret] = app.move_wait[ret][app.move_pos_idx[ret]];
					if( app.move_flg_set[ret][app.move_pos_idx[ret]] != 0 ) 
					{
						app.gchr_flg[num] |= app.move_flg_set[ret][app.move_pos_idx[ret]];
					}
					if( app.move_flg_clr[ret][app.move_pos_idx[ret]] != 0 ) 
					{
						app.gchr_flg[num] &= ~app.move_flg_clr[ret][app.move_pos_idx[ret]];
					}
					if( app.move_pyon_cnt[ret][app.move_pos_idx[ret]] != 0 ) 
					{
						// A hop count starts a hop with speed 0x240 and uses move_pyon_rot as its
						// turn mode.
						app.gchr_old_z[num] = app.move_pyon_cnt[ret][app.move_pos_idx[ret]];
						app.gchr_object_z[num] = app.gchr_make_z[num] = 0x00000240;
						app.gchr_bef_z[num] = app.move_pyon_rot[ret][app.move_pos_idx[ret]];
					} 
					else if( app.move_pyon_rot[ret][app.move_pos_idx[ret]] != 0 ) 
					{
						// Without hops, a nonzero move_pyon_rot starts a spin from its low byte,
						// with single digits multiplied by 10. A value of 3 gives 30, whose last
						// digit 0 turns the slot a quarter every frame until it is back at its
						// starting facing.
						yt = app.move_pyon_rot[ret][app.move_pos_idx[ret]] & 255;
						if( yt < 10 ) 
						{
							yt *= 10;
						}
						app.gchr_rot_add[num] = (sbyte)yt;
						app.gchr_rot_cnt[num] = 0;
						app.gchr_rot_muki[num] = app.gchr_muki[num];
					}
					if( app.move_pru_cnt[ret][app.move_pos_idx[ret]] != 0 ) 
					{
						app.gchr_add_pru_cnt[num] = app.move_pru_cnt[ret][app.move_pos_idx[ret]];
						app.gchr_add_pru[num] = 3;
					}
					if( app.move_kubifuri_cnt[ret][app.move_pos_idx[ret]] > 0 ) 
					{
						app.gchr_image_num[num] = app.move_kubifuri_img[ret][app.move_pos_idx[ret]];
						app.gchr_kubifuri_cnt[num] = app.move_kubifuri_cnt[ret][app.move_pos_idx[ret]];
						app.gchr_kubifuri_wait[num] = app.move_kubifuri_wait[ret][app.move_pos_idx[ret]];
					}

					// Only command slot 0 of the entry runs: element 0 picks the action and later
					// elements are its arguments, and unlisted values do nothing.
					for( i = 0; i < 1; i++ ) 
					{
						switch( app.move_cmd_para[ret][app.move_pos_idx[ret]][i][0] ) 
						{
						case 69:
							efe_set( app, app.move_cmd_para[ret][app.move_pos_idx[ret]][i][1], ( int )app.move_cmd_para[ret][app.move_pos_idx[ret]][i][2], app.move_cmd_para[ret][app.move_pos_idx[ret]][i][3], ( int )app.move_cmd_para[ret][app.move_pos_idx[ret]][i][4], app.move_cmd_para[ret][app.move_pos_idx[ret]][i][5] );
							break;
						case 68:
						case 70:
							scr_flg_set( app, app.move_cmd_para[ret][app.move_pos_idx[ret]][i][1], app.move_cmd_para[ret][app.move_pos_idx[ret]][i][2] );
							break;
						case 72:
							scr_hensu_set( app, app.move_cmd_para[ret][app.move_pos_idx[ret]][i][1], app.move_cmd_para[ret][app.move_pos_idx[ret]][i][2] );
							break;
						case 77:
							scr_snd_req( app, app.move_cmd_para[ret][app.move_pos_idx[ret]][i][1], app.move_cmd_para[ret][app.move_pos_idx[ret]][i][2] );
							break;
						case 85:
							scr_flg_set( app, app.move_cmd_para[ret][app.move_pos_idx[ret]][i][1], app.move_cmd_para[ret][app.move_pos_idx[ret]][i][2]);
							break;
						case 86:
							vib_time_set( app, app.move_cmd_para[ret][app.move_pos_idx[ret]][i][1] );
							break;
						}
					}

					app.move_pos_idx[ret]++;
					// A non-looping table that is finished with no wait removes the slot at once
					// if it is on target with no hop, pru or spin left.
					if( app.move_lop_flg[ret] == 0 && app.move_wait_time[ret] == 0 && app.move_pos_idx[ret] >= app.move_pos_cnt[ret] && 
						app.gchr_object_x[num] == app.gchr_x[num] && app.gchr_object_y[num] == app.gchr_y[num] && app.gchr_old_z[num] == 0 && app.gchr_add_pru_cnt[num] == 0 && app.gchr_rot_add[num] == 0 ) 
					{
						move_chr_kill( app, num );
					}
				} 
				else if( app.move_lop_flg[ret] != 0 ) 
				{
					app.move_pos_idx[ret] = 0;
				} 
				else 
				{
					move_chr_kill( app, num );
				}
			} 
			else if( tnk_act_chk( app, num ) && muki_chg_chk( app, num ) )
			{
				// Without a table, muki_chg_chk uses up one frame of gchr_muki_chg before this
				// branch can run; types KEY_DIR_3 and KEY_DIR_5 go to their own think routines.
				if( app.gchr_move_type[num] == KEY_DIR_3 ) 
				{
					switch_on_chr_chk( app, num );
				} 
				else if( app.gchr_move_type[num] == KEY_DIR_5 ) 
				{
					tbox_tmp_think( app, num );
				} 
				else if( app.gchr_move_type[num] > 1 && ( app.gchr_flg[num] & SYS_KEY_BUTTON_OFF ) == 0 && app.worpWalkOld == 0 )
				{
					yt = 0;
					sn = 0;
					r = 0;

					if( app.gchr_move_type[num] >= 10 && app.gchr_move_type[num] <= KEY_DIR_SC_UP ) {
						r = app.gchr_spd[num];
						sn = r;
						yt = r;
					} else if( app.gchr_move_type[num] <= KEY_DIR_SC_DN ) {
						yt = KEY_DIR_SC_UP;
					}
				}
			}
		}

		if( app.sys_save[KEY_DIR_16] == 0 && num == app.plyIdx )
		{
			// fairy_last_jump_flg tracks plyIdx's MOVE_END bit. On each change, fairy_move_chk
			// runs three times at player speed and all three fairy_obj points snap to the player.
			if( ( app.gchr_flg[num] & SYS_KEY_BUTTON_MOVE_END ) == 0 && fairy_last_jump_flg != 0 )
			{
				fairy_move_chk( app, app.gchr_spd[app.plyIdx], 0 );
				fairy_move_chk( app, app.gchr_spd[app.plyIdx], 0 );
				fairy_move_chk( app, app.gchr_spd[app.plyIdx], 0 );
				app.fairy_obj_x[0] = app.gchr_x[num];
				app.fairy_obj_y[0] = app.gchr_y[num];
				app.fairy_obj_x[1] = app.gchr_x[num];
				app.fairy_obj_y[1] = app.gchr_y[num];
				app.fairy_obj_x[2] = app.gchr_x[num];
				app.fairy_obj_y[2] = app.gchr_y[num];
				fairy_last_jump_flg = 0;
			}
			else if ( ( app.gchr_flg[num] & SYS_KEY_BUTTON_MOVE_END ) != 0 && fairy_last_jump_flg == 0 )
			{
				fairy_move_chk( app, app.gchr_spd[app.plyIdx], 0 );
				fairy_move_chk( app, app.gchr_spd[app.plyIdx], 0 );
				fairy_move_chk( app, app.gchr_spd[app.plyIdx], 0 );
				app.fairy_obj_x[0] = app.gchr_x[num];
				app.fairy_obj_y[0] = app.gchr_y[num];
				app.fairy_obj_x[1] = app.gchr_x[num];
				app.fairy_obj_y[1] = app.gchr_y[num];
				app.fairy_obj_x[2] = app.gchr_x[num];
				app.fairy_obj_y[2] = app.gchr_y[num];
				fairy_last_jump_flg = 1;
			}
		}

		
		return wd;
	}




	// 移動キャラの向きを変えるかチェック
	bool muki_chg_chk( GameLib app, int num )
	{
		// gchr_muki_chg counts refused calls: each one uses a unit and returns false, so a value
		// of 3 blocks the next three calls.
		if( app.gchr_muki_chg[num] != 0 ) {
			app.gchr_muki_chg[num]--;

			return false;
		}

		return true;
	}

	// 進入可能地形のヒット番号を取得
	int move_ok_hit_get( GameLib app )
	{
		int num;
		// Returns atrWlk[1] minus 1, clamped at 0, so 0 gives 0; map_hit_get puts this value in
		// place of the cell's hit in its overriding cases.
		num = app.atrWlk[1] - 1;
		if( num < 0 ) {
			num = 0;
		}
		return num;
	}

	// ヒット番号が騎空挺進入可能地形化チェック
	public bool toti_kaidan_chk( GameLib app, int hit )
	{
		bool flg = false;

		// True when either the given hit or map_hit_base from the last map_data_get lies in the
		// half-open range atrWlkStiStart up to atrWlk[KEY_DIR_9].
		if( hit >= app.atrWlkStiStart && hit < app.atrWlk[KEY_DIR_9] )
		{
			flg = true;
		}
		if( hit != app.map_hit_base )
		{
			hit = app.map_hit_base;
			if( hit >= app.atrWlkStiStart && hit < app.atrWlk[KEY_DIR_9] )
			{
				flg = true;
			}
		}

		return flg;
	}




	// マップ用IDX取得
	public int map_data_get( GameLib app,
		int mx,		// マップＩＤＸＸ
		int my		// マップＩＤＸＹ
	)
	{
		int	hit;

		// Cells outside the map return atrWlk[1] and leave map_hit_base and map_hit_umi as the
		// previous lookup set them.
		if( mx < 0 || my < 0 || mx >= app.map_size_x || my >= app.map_size_y )
		{
			hit = app.atrWlk[1];
			return hit;
		}

		hit = app. map_data[mx][my] & 0x0fff;

		int	wk = -1;
		if( app.map_ex_data[mx][my] != -1 )
		{
			// wk is the extra layer's hit, dropped to -1 when it falls in the last
			// atrWlkCnt[KEY_DIR_10] values up to atrWlk[KEY_DIR_10]; with 50 and 5, values 46 to
			// 50 are dropped.
			wk = app.map_ex_data_hit[mx][my] & 0x0fff;
			if( app.atrWlkCnt[KEY_DIR_10] > 0 && wk > app.atrWlk[KEY_DIR_10]-app.atrWlkCnt[KEY_DIR_10] && wk <= app.atrWlk[KEY_DIR_10] )
			{
				wk = -1;
			}
		}

		app.map_hit_base = hit;
		app.map_hit_umi = 0;
		// map_hit_umi is 1 when the base or extra hit lies above atrWlk[1] and at most atrWlk[3],
		// provided atrWlkCnt[3] is positive.
		if( app.atrWlkCnt[3] > 0 && hit > app.atrWlk[1] && hit <= app.atrWlk[3] )
		{
			app.map_hit_umi = 1;
		}
		else if( wk != -1 && app.atrWlkCnt[3] > 0 && wk > app.atrWlk[1] && wk <= app.atrWlk[3] )
		{
			app.map_hit_umi = 1;
		}
		// The extra hit replaces the base when the base is below atrWlk[1], the extra itself is
		// below it, or map_hit_umi is set.
		if( (hit < app.atrWlk[1] || app.map_hit_umi != 0 ) && wk != -1 )
		{
			hit = app.map_ex_data_hit[mx][my] & 0x0fff;
		}
		else if( wk != -1 && ( wk < app.atrWlk[1] || app.map_hit_umi != 0 ) )
		{
			hit = wk;
		}
		
		return hit;
	}

	// マップ用IDX取得
	public int map_hit_get( GameLib app,
		int num,	// キャラクター番号
		int mx,		// マップＩＤＸＸ
		int my,		// マップＩＤＸＹ
		int mode = 0	// モード
	)
	{
		// Only plyIdx gets the overrides below; other slots get the raw map_data_get value.
		int hit = map_data_get( app, mx, my );

		if( num == app.plyIdx ) 
		{
			if( kotei_flo_chk( app, mx, my ) != 0 )
			{
				hit = move_ok_hit_get( app );
			}
			// In this branch kakoi_wlk_chk decides: -1 keeps the hit, 0 gives atrWlk[1], and any
			// other value gives move_ok_hit_get.
			if( mode != 0 || app.scr_flg[KEY_DIR_23] == 0 )
			{
				int i = kakoi_wlk_chk( app, mx, my );
				if( i != -1 )
				{
					if( i != 0 )
					{
						hit = move_ok_hit_get( app );
					}
					else
					{
						hit = app.atrWlk[1];
					}
				}
			}
			else if( app.ship_chk_cancel == 0 )
			{
				// Mode 2 overrides every cell. Mode 5 overrides the KEY_DIR_7..3 and 8..KEY_DIR_5
				// bands and placed tile 128. Other modes override the KEY_DIR_7..3 band, pass
				// marked cells above atrWlk[3] through map_toti_hanten, and map the rest, except
				// exactly atrWlk[1], to atrWlk[1].
				if( app.scr_flg[KEY_DIR_23] == 2 )
				{
					hit = move_ok_hit_get( app );
				}
				else if( app.scr_flg[KEY_DIR_23] == 5 ) 
				{
					int put = app.map_data_put[mx][my] & 0xffff;
					if( ( hit >= app.atrWlk[KEY_DIR_7] && hit <= app.atrWlk[3] ) ||
						( hit >= app.atrWlk[8] && hit <= app.atrWlk[KEY_DIR_5] ) ||
						put == 128 )
					{
						hit = move_ok_hit_get( app );
					}
				}
				else if( hit >= app.atrWlk[KEY_DIR_7] && hit <= app.atrWlk[3] ) 
				{
					hit = move_ok_hit_get( app );
				} else if( app.map_hit_umi != 0 && hit > app.atrWlk[3] && hit <= app.atrWlk[KEY_DIR_5] ) 
				{
					hit = map_toti_hanten( app, hit );
				} else if( hit < app.atrWlk[1] || ( hit > app.atrWlk[1] && app.map_hit_umi == 0 ) ) 
				{
					hit = app.atrWlk[1];
				}
			}
		}
		return hit;
	}

	int map_toti_hanten( GameLib app, int hit )
	{
		// Each band is tested in this order, and the first bound at or above hit with a positive
		// count maps it to its paired bound, e.g. the band up to atrWlk[8] gives atrWlk[9] and the
		// reverse. Values past every tested bound are returned unchanged.
		if( hit <= app.atrWlk[KEY_DIR_8] && app.atrWlkCnt[KEY_DIR_8] > 0 ) 
		{
			hit = app.atrWlk[1];
		} 
		else if( hit <= app.atrWlk[8] && app.atrWlkCnt[8] > 0 ) 
		{
			hit = app.atrWlk[9];
		} 
		else if( hit <= app.atrWlk[9] && app.atrWlkCnt[9] > 0 ) 
		{
			hit = app.atrWlk[8];
		} 
		else if( hit <= app.atrWlk[10] && app.atrWlkCnt[10] > 0 ) 
		{
			hit = app.atrWlk[11];
		} 
		else if( hit <= app.atrWlk[11] && app.atrWlkCnt[11] > 0 ) 
		{
			hit = app.atrWlk[10];
		} 
		else if( hit <= app.atrWlk[KEY_DIR_SC_UP] && app.atrWlkCnt[KEY_DIR_SC_UP] > 0 ) 
		{
			hit = app.atrWlk[KEY_DIR_5];
		} 
		else if( hit <= app.atrWlk[KEY_DIR_SC_DN] && app.atrWlkCnt[KEY_DIR_SC_DN] > 0 ) 
		{
			hit = app.atrWlk[KEY_DIR_4];
		} 
		else if( hit <= app.atrWlk[14] && app.atrWlkCnt[14] > 0 ) {
			hit = app.atrWlk[KEY_DIR_3];
		} 
		else if( hit <= app.atrWlk[KEY_DIR_1] && app.atrWlkCnt[KEY_DIR_1] > 0 ) 
		{
			hit = app.atrWlk[KEY_DIR_2];
		} 
		else if( hit <= app.atrWlk[KEY_DIR_2] && app.atrWlkCnt[KEY_DIR_2] > 0 ) 
		{
			hit = app.atrWlk[KEY_DIR_1];
		} 
		else if( hit <= app.atrWlk[KEY_DIR_3] && app.atrWlkCnt[KEY_DIR_3] > 0 ) 
		{
			hit = app.atrWlk[14];
		} else if( hit <= app.atrWlk[KEY_DIR_4] && app.atrWlkCnt[KEY_DIR_4] > 0 ) 
		{
			hit = app.atrWlk[KEY_DIR_SC_DN];
		} else if( hit <= app.atrWlk[KEY_DIR_5] && app.atrWlkCnt[KEY_DIR_5] > 0 ) 
		{
			hit = app.atrWlk[KEY_DIR_SC_UP];
		}
		return hit;
	}

	void ply_efe_draw_clr( GameLib app )
	{
		app.ply_plt_cnt = 0;
	}





	int ship_oriru_chk( GameLib	app )
	{
		// Held at 1 while the checks run so map_hit_get skips its scr_flg[KEY_DIR_23] branch; it
		// is reset to 0 before the return.
		app.ship_chk_cancel = 1;

		int hanten = 0;
		int num = app.plyIdx;

		// mx and my are pixel coordinates one 60-unit step ahead in the player's facing; dividing
		// by 60 below gives cell indices.
		int mx = muki_pos_get( app, 0, app.gchr_x[num], app.gchr_muki[num], 60 );
		int my = muki_pos_get( app, 1, app.gchr_y[num], app.gchr_muki[num], 60 );

		if( land_hit_chk( app, num, mx, my ) != 0 )
		{
			int i;

			i = chr_idx_search( app, num, (short)mx, (short)my, 1 );
			// The result can only become 1 when that cell passes land_hit_chk and holds no
			// character, or only one of char_type 11 or image 111.
			if( i < 0 || app.gchr_char_type[i] == 11 || app.gchr_image_num[i] == 111 )
			{
				int	hit;
				// Each row holds a layer selector (0 placed tiles, 1 map_ex_data, 2 map_ex2_data)
				// and an inclusive range; a match in any tested layer sets the result back to 0.
				int[,] seach =
				{
					{0,0x3b,0x3b},
					{2,0x29,0x29},
				};
				
				hanten = 1;
				hit = app.map_data_put[mx/60][my/60] & 0xffff;
				for( i = 0; i < seach.GetLength( 0 ); i++ )
				{
					if( seach[i,0] == 0 )
					{
						if( hit >= seach[i,1] && hit <= seach[i,2] )
						{
							hanten = 0;
							break;
						}
					}
				}

				if ( hanten != 0 )
				{
					// Each later layer is tested only while no earlier layer matched.
					hit = app.map_ex_data[mx/60][my/60];
					for( i = 0; i < seach.GetLength( 0 ); i++ )
					{
						if( seach[i,0] == 1 )
						{
							if( hit >= seach[i,1] && hit <= seach[i,2] )
							{
								hanten = 0;
								break;
							}
						}
					}
					if ( hanten != 0 )
					{
						hit = app.map_ex2_data[mx/60][my/60];
						for( i = 0; i < seach.GetLength( 0 ); i++ )
						{
							if( seach[i,0] == 2 )
							{
								if( hit >= seach[i,1] && hit <= seach[i,2] )
								{
									hanten = 0;
									break;
								}
							}
						}
					}
				}
			}
		}

		app.ship_chk_cancel = 0;
		return hanten;
	}
}
