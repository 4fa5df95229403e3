/*
 * Runs per-call movement for map characters, with all state in parallel arrays on the GameLib
 * instance, indexed by character number, and move-list arrays indexed by the slot that
 * move_chr_chk returns. gchr_think advances one character toward its target and steps any active
 * turn, hop, height, rise, angle or fade. Once the character rests, it reads the next entry of its
 * move list and loads that entry's target, speed, facing, flags, hop, fade, blend, effect, sound
 * and variable settings. move_char_exec_chk and move_char_exec drive the fixed-point alpha and
 * blend tweens an entry starts, and a running tween counts as movement. gchr_move turns a
 * direction code into a target one step away, checks attributes, then commits or counts a blocked
 * step, and for the player can start a push that gchr_think finishes through pshChr.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class gameSystem
{

	/// <summary>
	/// Each row is a hop profile: column 0 is the launch speed and column 1 is the per-update drop.
	/// </summary>
	/// <summary>
	/// Advances one character by one frame. It returns the result of gchr_move_add when the
	/// character moved, 2 when a push started a script event, and otherwise 0.
	/// </summary>
	private int gchr_think(GameLib app, int num, int flg)
	{
		// result stays 1 when the busy block below is skipped, so the move-list reader further
		// down runs; inside that block it drops to 0 and returns to 1 only when the character has
		// fully come to rest.
		int result = 1;
		int i;
		int j;
		int ret = 0;
		int moveChrIdx;
		// -1 means the character has no move list; every later use of the move_* arrays is guarded
		// by a check against -1.
		moveChrIdx = move_chr_chk(app, num);
		// The position is saved before any step, so the previous position stays readable after
		// gchr_move_add changes it.
		app.gchr_bef_x[num] = app.gchr_x[num];
		app.gchr_bef_y[num] = app.gchr_y[num];
		ret = 0;
		/* if mov axis is not 0,0,move chr */
		sub_dis_get(app, app.gchr_x[num],app.gchr_y[num],app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]);  //distance with player.
		// The character counts as busy while away from its target, hopping, changing height,
		// rising, turning, cycling its angle, or running an alpha or blend tween.
		if((app.gchr_x[num] != app.gchr_object_x [num])||(app.gchr_y[num] != app.gchr_object_y [num])||(app.gchr_old_z [num] != 0)||
		   (app.gchr_add_pru_cnt [num] != 0)||(app.gchr_rot_add [num] != 0)||(app.gchr_ang_idx [num] != 0) ||
		   ((move_char_exec_chk(app, moveChrIdx,num) != 0))||(app.gchr_add_z [num] != 0))
		{
			//movement chr this frame.
			result = 0;
		
		    // Only one step toward the target is taken per call; its return value goes into ret
		    // and is returned unless a push event returns 2 first.
		    ret = gchr_move_add(app, num);
		    app.gchr_stp_cnt [num] = 0;
			
		    /* player solver */ 
		    if((num == app.plyIdx)&&(ret != 0))
		    {
		        // Skipped under a script lock or while a message is waiting; when save slots 51
		        // and 28 hold the shown values and a direction key is newly pressed, jidou_muki is
		        // set to -1.
		        if((!Scr_lock_chk(app))&&(app.scr_msg_wait == 0))
		        {
		        	//player is jidou move
		            if((app.sys_save[51]!=0)&&(app.sys_save[28]>1)&&((app.joyTrg & _KEY_DIR_SELECT) != 0))
		            {
		                app.jidou_muki = -1;
		            }
		        }
		    }
		    /* only move cel */
		    if (app.pshChr == num)
		    {
		    	// A pushed character that has reached its target gets sp_chr_hensu_set, and result
		    	// goes back to 1, so the push tail below runs in this same call.
		    	if((app.gchr_x[num] == app.gchr_object_x [num])&&(app.gchr_y[num] == app.gchr_object_y [num]))
		    	{
		    		sp_chr_hensu_set(app,num);
		            result = 1;
		    	}
		    }
		    /* set prid up object */
		    if((app.gchr_add_pru_cnt [num] != 0)&&( (app.gchr_flg [num] & 0x1000)== 0))
		    {
		        // gchr_add_pru alternates between 3 and 0, and a count is used up only on calls
		        // that find it at 0. Example: count 2 with pru 3 gives pru 0, then count 1 with
		        // pru 3, then pru 0, then count 0, so each count lasts two calls. Bit 0x1000
		        // pauses this.
		        if(app.gchr_add_pru [num] == 0)
		        {
		            app.gchr_add_pru_cnt [num]--;
		            if (app.gchr_add_pru_cnt [num] == 0)
		            {
		                app.gchr_add_pru [num] = 0;
		            }
		            else
		            {
		                app.gchr_add_pru [num] = 3;
		            }
		        }
		        else
		        {
		            app.gchr_add_pru [num] = 0;
		        }
		    }
		    // Values 1 and 3 step the facing down by one and other values step it up; masking with
		    // 3 wraps the facing to 0..3.
		    if(app.gchr_rot_add [num] != 0)
		    {
		        int spd = 1;
		        if ((app.gchr_rot_add [num] == 1) || (app.gchr_rot_add [num] == 3))
		            spd = -1;
		        int	ok = 0;
		    	if (app.gchr_rot_add_frame [num] != 0)
		    	{
		    		ok = 1;
		    		app.gchr_rot_add_frame_add [num]++;
		    		if (app.gchr_rot_add_frame_add [num] >= app.gchr_rot_add_frame [num])
		    		{
		    			ok = 0;
		    			app.gchr_rot_add_frame_add [num] = 0;
		    		}
		    	}
		    	if (ok == 0)
		    	{
			        app.gchr_muki [num] += (sbyte)spd;
		    	}
		        app.gchr_muki [num] &= 3;
		        // A talk flag of -1 is left alone; any other value follows the facing.
		        if(app.gchr_talk_flg [num] != -1)
		        {
		            app.gchr_talk_flg [num] = app.gchr_muki [num];
		        }
		        if((app.gchr_muki [num] == app.gchr_rot_muki [num])&&(app.gchr_rot_add [num] < 3))
		        {
		            app.gchr_rot_add [num] = 0;
		            app.gchr_rot_add_frame [num] = 0;
		        }
		    }
		    // gchr_ang cycles through 0..3, upward for index 1 and downward otherwise, and each
		    // wrap to 0 uses up one count. Example: count 2 with index 1 gives 1,2,3,0,1,2,3,0, so
		    // it ends after eight calls.
		    if(app.gchr_ang_idx [num] != 0)
		    {
		    	int spd = 1;
		    	if (app.gchr_ang_idx [num] != 1)
		    		spd = -1;
		        app.gchr_ang [num] += (sbyte)spd;
		        app.gchr_ang [num] &= 3;
		        if(app.gchr_ang [num] == 0)
		        {
		            app.gchr_ang_cnt [num]--;
		            if(app.gchr_ang_cnt [num] <= 0)
		            {
		                app.gchr_ang_idx [num] = 0;
		            }
		        }
		    }
		    /* move mov chr */
		    move_char_exec(app, moveChrIdx, num);
		    /* pyon walk calc */
		    if((app.gchr_old_z [num] != 0)&&((app.gchr_flg [num] & 0x80000000)== 0))
		    {
		        // gchr_old_z packs the table row in its tens and the hops left in its units.
		        // Example: 23 is row 2 with three hops.
		        int pn   = app.gchr_old_z [num] / 10;
		    	int pc   = app.gchr_old_z [num] % 10;
		        int   ok  = 0;
		        if (app.gchr_rot_add_frame_add [num] == 0)
		        	ok = 1;
		        app.gchr_rot_add_frame_add [num]++;
        		if (app.gchr_rot_add_frame_add [num] >= app.gchr_rot_add_frame [num])
        			app.gchr_rot_add_frame_add [num] = 0;
        		if (ok != 0)
        		{
		        // 180 turn 
			        if (app.gchr_bef_z [num] != 0)
				    {
				        int spd = 1;
				        if (app.gchr_bef_z [num] == 1)
				            spd = -1;
				        app.gchr_muki [num] += (sbyte)spd;
				        app.gchr_muki [num] &= 3;
				    }
			        // gchr_object_z serves as vertical velocity, lowered by column 1 and then
			        // added to height. Example: launch 10 with drop 2 gives heights 8, 14, 18, 20,
			        // 20, 18 and so on, until the height falls to 0 or below.
			        app.gchr_object_z [num] -= pyon_spd_tbl[pn][1];
			        app.gchr_z [num] += app.gchr_object_z [num];
			        // On landing the height is clamped to 0 and one hop is used up; the velocity
			        // is reset to the launch value while hops remain, and otherwise the code
			        // becomes 0, which ends hopping.
			        if(app.gchr_z [num] <= 0)
			        {
			            app.gchr_z [num] = 0;
			            pc--;
			            if (pc > 0)
			            {
				            app.gchr_object_z [num] = app.gchr_make_z [num];
			            }
			            else
			            {
				            pn= 0; 
				            pc = 0;
	        				app.gchr_rot_add_frame_add [num] = 0;
			            }
			            app.gchr_old_z [num] = pn * 10 + pc;
			        }
		        }
		    }
		    else
		    {
		        /* z chr move */
		        if(app.gchr_add_z [num] != 0)
		        {
		            // gchr_add_z is the height change still to apply and gchr_add_zspd is the
		            // step; the last step is cut to exactly the remainder. Example: remaining 10
		            // with step 4 gives 4, 4, then 2.
		            i = app.gchr_add_z [num] - app.gchr_add_zspd [num];
		            j = app.gchr_add_zspd [num];
		            if((j>0)&&(i<0))
		            {
		                j = app.gchr_add_z [num];
		                i = 0;
		            }
		            else if((j<0)&&(i>0))
		            {
		                j = app.gchr_add_z [num];
		                i = 0;
		            }
		            app.gchr_z [num] += j;
		            app.gchr_add_z [num] = i;
		        }
		        else
		        {
		            // Rest handling needs a move list, arrival at the target and no rise pending;
		            // the nested checks also require no turn (continuous turns of 3 and up are
		            // allowed) and no angle cycle.
		            if((moveChrIdx != -1)&&(app.gchr_x[num] == app.gchr_object_x [num])&&(app.gchr_y[num] == app.gchr_object_y [num])
		               &&(app.gchr_add_pru_cnt [num] == 0))
		            {
		            	if((app.gchr_rot_add [num] == 0)||(app.gchr_rot_add [num] >= 3))
		            	{
		            		if(app.gchr_ang_idx [num] == 0)
		            		{
			        			// When the character's moving-floor controller has a nonzero x or
			        			// y motion, the current move-list entry's stored point is
			        			// overwritten with the character's current target.
			        			int conIdx = mov_yuka_ctrl_idx_get(app, num);
			        			if (conIdx != -1)
			        			{
			        				if ((app.mov_yuka_x [conIdx] != 0) || (app.mov_yuka_y [conIdx] != 0))
			        				{
										app.move_pos_x [moveChrIdx][app.move_pos_idx [moveChrIdx]] = app.gchr_object_x [num];
										app.move_pos_y [moveChrIdx][app.move_pos_idx [moveChrIdx]] = app.gchr_object_y [num];
			        				}
			        			}
			                	// The next entry is read only when no alpha or blend tween is
			                	// still running.
			                	if(move_char_exec_chk(app, moveChrIdx, num) == 0)
			                	{
			                    	result = 1;
			                	}
			                }
			            }
			        }
		        }
		    }
		    // The encounter check runs only when the player stands on its target and mov_yuka_chk
		    // returns 0.
		    if((num == app.plyIdx)&&(app.gchr_x[num] == app.gchr_object_x [num])&&(app.gchr_y[num] == app.gchr_object_y [num]))
		    {
		    	if(mov_yuka_chk(app, app.plyIdx)==0)
		    	{
		        	encounter_chk(app);
		    	}
		    }
		}
		
		/* if mode is non-step. */
		if((result != 0)&&((app.gchr_flg [num] & 2)== 0))
		{
		    /* code 10 is auto move and player interlock */
		    if((app.gchr_move_type [num] >= 10)&&(app.gchr_move_type [num] <= 13))
		    {
		        // Move types 10 to 13 issue another step in the stored move direction every time
		        // the character is idle, unless flag bit 2 is set.
		        gctrl_gchr_move(app, num,app.gchr_move_muki [num],60, 1,app.gchr_spd [num],60);
		    }
		    /* Is player object touch */
		    if(app.pshChr == num)
		    {
		        int pnscrNum;
		        // Facing 1 is changed to 0 and pshChr is cleared before the lookup, so the push
		        // ends whether or not an event starts.
		        if(app.gchr_muki [num] == 1)
		        {
		            app.gchr_muki [num] = 0;
		        }
		        app.pshChr = -1;
		        pnscrNum = chr_idx_search(app, num,app.gchr_object_x [num],app.gchr_object_y [num],  0);
		        if(pnscrNum != -1)
		        {
		            app.scr_flg [10] = 2;
	        		if((app.gchr_spc [num] == 5)||(app.gchr_spc [num] == 6))
	        		{
	        			// For special types 5 and 6, variable 264 is 5 plus the image number minus
	        			// 83. Example: image 84 gives 6. Other types store 3, and variable 262
	        			// receives the pushed character's number.
	        			int xg = app.gchr_image_num [num] - 83;
			            app.scr_hensu[264] = (short)(5 + xg);
	        		}
	        		else
	        		{
			            app.scr_hensu[264] = 3;
	        		}
		            app.scr_hensu[262] = (short)num;
		            if(Scr_event_go_chk(app, (short)pnscrNum) == true)
		            {
		                return 2;
		            }
	          	}
		    }
		    /* clear move flag */
		    app.gchr_flg[num] &= ~0x200;
		    /* search & set script move event request */
		    if((moveChrIdx != -1)&&(mov_yuka_chk(app, num)==0))
		    {
		    	//wait time dec
		    	if (app.move_wait_time [moveChrIdx] > 0)
		    	{
		    		// A waiting character uses up one wait count per idle call before the next
		    		// entry is read.
		    		app.move_wait_time [moveChrIdx]--;
		    	}
		    	else
		    	{
				    if(app.move_pos_idx[moveChrIdx] < app.move_pos_cnt[moveChrIdx])
				    {
				    	int y;
				    	int k = 0;
				    	// Entries whose wait is -1 only start a fade. They are used up back to
				    	// back in this one call until a normal entry or the end of the list is
				    	// reached.
				    	do
				    	{
				    		k = 0;
					        /* alpha auto kieru */
					        if(app.move_wait[moveChrIdx][app.move_pos_idx [moveChrIdx]]==-1)
					        {
					        	k = 1;
					            app.gchr_fuk[num] = app.move_alpha[moveChrIdx][app.move_pos_idx [moveChrIdx]];
					            app.gchr_fuk_mode[num] = -4;
					            app.gchr_fuk_move_cnt[num] = 12;
					            app.gchr_fuk_life_time[num] = app.move_alpha_time[moveChrIdx][app.move_pos_idx [moveChrIdx]];
					            app.move_pos_idx[moveChrIdx]++;
					            if(app.move_pos_idx[moveChrIdx] >= app.move_pos_cnt[moveChrIdx])
					            {
					            	k = 0;
					            }
					        }
				    	}while(k!=0);
				        /* calc next change position */
				        if(app.move_pos_idx[moveChrIdx] >= app.move_pos_cnt[moveChrIdx])
				        {
				            // Ending on fade-only entries returns without killing the slot; the
				            // next idle call takes the loop or kill branch below.
				            return ret;
				        }
				        // The player's target is also copied into ply_old_x and ply_old_y.
				        app.gchr_object_x [num] = app.move_pos_x[moveChrIdx][app.move_pos_idx [moveChrIdx]];
				        app.gchr_object_y [num] = app.move_pos_y[moveChrIdx][app.move_pos_idx [moveChrIdx]];
				        if(num == app.plyIdx)
				        {
				            app.ply_old_x = app.gchr_object_x [num];
				            app.ply_old_y = app.gchr_object_y [num];
				        }
				        if((app.gchr_object_x [num] != app.gchr_x [num])||(app.gchr_object_y [num] != app.gchr_y [num]))
				        {
				            // msg_bust_clr_flg is set only when the new target differs from the
				            // current position.
				            msg_bust_clr_flg = 1;
				        }
				        /* set position jump */
				        if(app.move_jmp[moveChrIdx][app.move_pos_idx [moveChrIdx]] != 0)
				        {
				            // A jump entry places the character on the target directly, so no
				            // walking follows, and clears all draw offsets. When variable 422 is
				            // 0, a player jump also sets q_save_flg.
				            app.gchr_x [num] = app.move_pos_x[moveChrIdx][app.move_pos_idx [moveChrIdx]];
				            app.gchr_y [num] = app.move_pos_y[moveChrIdx][app.move_pos_idx [moveChrIdx]];
				            app.gchr_ofy_tim [num] = 0;
				            app.gchr_ofy [num] = app.gchr_ofs_y [num] = app.gchr_ofs_x [num] = 0;
				            gctrl_play_pos_set(app, num);
				            /* add add for save */
				            if((num == app.plyIdx)&&(app.scr_hensu [422] == 0))
				            {
				                app.q_save_flg = true;
				            }
				
				            /* set chr vm height */
				            y = v2_chr_view_chk(app, num);
				            if(y != -1)
				            {
				                    if((app.v2_scr_min_x[y] > app.gchr_x [num])||(app.v2_scr_max_x[y] < app.gchr_x [num])
				                        ||(app.v2_scr_min_y[y] > app.gchr_y [num])||(app.v2_scr_max_y[y] < app.gchr_y [num]))
				                    {
				                        app.scr_flg [13] = 0;
				                    }
				                char_view_change(app, num);
				                // k records that this entry started something visible or ongoing;
				                // if it stays 0, the slot may be killed at the end of this call
				                // instead of on a later idle call.
				                k = 1;
				            }
				            /* Is player position change */
				            if(num == app.plyIdx)
				            {
				                map_name_idx2_reset(app);
				            }
				        }
				        /* set speed and angle */
				        app.gchr_spd [num] = app.move_spd [moveChrIdx][app.move_pos_idx [moveChrIdx]];
				        app.gchr_ang [num] = app.move_ang [moveChrIdx][app.move_pos_idx [moveChrIdx]];
				        /* set direction */
				        if(((app.gchr_flg [num] & 128) == 0)||((app.gchr_flg2 [num] & 8) != 0))
				        {
				            // Facing 127 means face the target through ptn_sub_deg_get. This
				            // happens only when the position differs from the entry's point, so
				            // after a jump entry the facing is kept.
				            if(app.move_muki[moveChrIdx][app.move_pos_idx [moveChrIdx]] == 127)
				            {
				            	if ((app.gchr_x [num] != app.move_pos_x [moveChrIdx] [app.move_pos_idx [moveChrIdx]]) ||
				            		(app.gchr_y [num] != app.move_pos_y [moveChrIdx] [app.move_pos_idx [moveChrIdx]]))
				            	{ 
				            		int muki;
					                muki = ptn_sub_deg_get(app, app.gchr_x [num], app.gchr_y [num],
					                    		app.gchr_object_x [num], app.gchr_object_y [num], app.gchr_muki [num]);
				            		
				            		app.gchr_muki [num] = (sbyte)muki;
			        				if (app.gchr_talk_flg [num] != -1)
			        				{
			        					app.gchr_talk_flg [num] = app.gchr_muki [num];
			        				}
				                	gctrl_play_muki_set(app, num);
				                	k= 1;
				            	}
				            }
				            else
				            {
					            app.gchr_muki [num] = app.move_muki[moveChrIdx][app.move_pos_idx [moveChrIdx]];
			        			if (app.gchr_talk_flg [num] != -1)
			        			{
			        				app.gchr_talk_flg [num] = app.gchr_muki [num];
			        			}
				                gctrl_play_muki_set(app, num);
				                k = 1;
				            }
				        }
				        /* set wait time */
				        app.move_wait_time[moveChrIdx] = app.move_wait[moveChrIdx][app.move_pos_idx [moveChrIdx]];
				        /* set script flag */
				        if(app.move_flg_set[moveChrIdx][app.move_pos_idx [moveChrIdx]] != 0)
				        {
				            // Entry flags are ORed in; bit 32 also clears the hit attribute at the
				            // old position through set_hit_atr with false.
				            app.gchr_flg[num] |= app.move_flg_set[moveChrIdx][app.move_pos_idx [moveChrIdx]];
				            if((app.move_flg_set[moveChrIdx][app.move_pos_idx [moveChrIdx]] & 32) != 0)
				            {
				                set_hit_atr(app, app.gchr_old_x [num], app.gchr_old_y [num], 
				                    app.gchr_atr_size_x [num], app.gchr_atr_size_y [num], false);
				                k = 1;
				            }
				        }
				        if(app.move_flg_clr[moveChrIdx][app.move_pos_idx [moveChrIdx]] != 0)
				        {
				            app.gchr_flg[num] &= ~app.move_flg_clr[moveChrIdx][app.move_pos_idx [moveChrIdx]];
				            k = 1;
				        }
				        if(app.move_pyon_cnt[moveChrIdx][app.move_pos_idx [moveChrIdx]] != 0)
				        {
				            // Starting a hop, both the velocity and the relaunch value take column
				            // 0 of the code's row; the entry's divider replaces the default 1 only
				            // when it is nonzero.
				            app.gchr_old_z [num] = app.move_pyon_cnt[moveChrIdx][app.move_pos_idx [moveChrIdx]];
				            int pn   = app.gchr_old_z [num] / 10;
				            app.gchr_object_z [num] = app.gchr_make_z [num] = pyon_spd_tbl[pn][0];
				            app.gchr_bef_z [num] = app.move_pyon_rot[moveChrIdx][app.move_pos_idx [moveChrIdx]];
				            app.gchr_rot_add_frame [num] = 1;
				            app.gchr_rot_add_frame_add [num] = 0;
				            if (app.move_pyon_rot_frame [moveChrIdx][app.move_pos_idx [moveChrIdx]] != 0)
				            {
				            	app.gchr_rot_add_frame [num] = app.move_pyon_rot_frame [moveChrIdx][app.move_pos_idx [moveChrIdx]];	
				            }
				            k = 1;
				        }
				        else if(app.move_pyon_rot[moveChrIdx][app.move_pos_idx [moveChrIdx]] != 0)
				        {
				            // Turn value 5 stops any turning, and any other value starts a turn
				            // measured from the current facing (the talk flag's facing when it is
				            // set).
				            if(app.move_pyon_rot[moveChrIdx][app.move_pos_idx [moveChrIdx]] != 5)
				            {
				                app.gchr_rot_add [num] = app.move_pyon_rot[moveChrIdx][app.move_pos_idx [moveChrIdx]];
				            }
				            else
				            {
				                app.gchr_rot_add [num] = 0;
				            }
				            if(app.gchr_talk_flg [num] != -1)
				            {
				                app.gchr_rot_muki [num] = app.gchr_talk_flg [num];
				                app.gchr_muki [num] = app.gchr_talk_flg [num];
				            }
				            else
				            {
				                app.gchr_rot_muki [num] = app.gchr_muki [num];
				            }
				            app.gchr_rot_add_frame [num] = 0;
				            if (app.move_pyon_rot_frame [moveChrIdx][app.move_pos_idx [moveChrIdx]] != 0)
				            {
				            	app.gchr_rot_add_frame [num] = app.move_pyon_rot_frame [moveChrIdx][app.move_pos_idx [moveChrIdx]];
				            	app.gchr_rot_add_frame_add [num] = app.gchr_rot_add_frame [num];
				            }
				            k = 1;
				        }
				        // Draw offsets add up over entries; only a jump entry resets them.
				        if(app.move_draw_ofx[moveChrIdx][app.move_pos_idx [moveChrIdx]] != 0)
				        {
				            app.gchr_ofs_x [num] += app.move_draw_ofx[moveChrIdx][app.move_pos_idx [moveChrIdx]];
				            k = 1;
				        }
				        if(app.move_draw_ofy[moveChrIdx][app.move_pos_idx [moveChrIdx]] != 0)
				        {
				            app.gchr_ofs_y [num] += app.move_draw_ofy[moveChrIdx][app.move_pos_idx [moveChrIdx]];
				            k = 1;
				        }
				        if(app.move_ang_cnt[moveChrIdx][app.move_pos_idx [moveChrIdx]] != 0)
				        {
				            app.gchr_ang_cnt [num] = app.move_ang_cnt[moveChrIdx][app.move_pos_idx [moveChrIdx]];
				            app.gchr_ang_idx [num] = 1;
				            if(app.move_ang[moveChrIdx][app.move_pos_idx [moveChrIdx]] == 3)
				            {
				                app.gchr_ang_idx [num] = 2;
				            }
				            app.gchr_ang [num] = 0;
				            k = 1;
				        }
				        /* pru high set */
				        if(app.move_pru_cnt[moveChrIdx][app.move_pos_idx [moveChrIdx]] != 0)
				        {
				            app.gchr_add_pru_cnt [num] = app.move_pru_cnt[moveChrIdx][app.move_pos_idx [moveChrIdx]];
				            app.gchr_add_pru [num] = 3;
				            k = 1;
				        }
				        // An alpha of -1 means no change, and a frame count of 0 or less applies
				        // it at once. Clearing the speed first cancels any tween still running.
				        if(app.move_alpha[moveChrIdx][app.move_pos_idx [moveChrIdx]] != -1)
				        {
				            sbyte value = app.move_alpha[moveChrIdx][app.move_pos_idx [moveChrIdx]];
				            sbyte frame = app.move_alpha_time[moveChrIdx][app.move_pos_idx [moveChrIdx]];
				
				            app.move_alpha_spd[moveChrIdx] = 0;
				            if(frame <= 0)
				            {
				                app.gchr_alpha [num] = value;
				            }
				            else
				            {
				                if(app.gchr_alpha [num] != value)
				                {
				                    // Alpha uses 12 fractional bits. Example: 0 to 100 over 10
				                    // frames gives a target of 409600 and a step of 40960, so
				                    // alpha reads 10, 20, and so on up to 100.
				                    app.move_alpha_obj[moveChrIdx] = (int)value << 12;
				                    app.move_alpha_now[moveChrIdx] = (int)app.gchr_alpha [num] << 12;
				                    app.move_alpha_spd[moveChrIdx] = 
				                        (app.move_alpha_obj[moveChrIdx] - app.move_alpha_now[moveChrIdx]) / frame;
				                    k = 1;
				                }
				            }
				        }
				        /* dot merge set */
				        if(app.move_blend_add[moveChrIdx][app.move_pos_idx [moveChrIdx]] != -1)
				        {
				            app.move_blend_add_base[moveChrIdx] = app.move_blend_add[moveChrIdx][app.move_pos_idx [moveChrIdx]];
				            int frame = app.move_blend_add_time[moveChrIdx][app.move_pos_idx [moveChrIdx]];
				            // The blend count uses the same 12-bit fixed point; move_char_exec
				            // applies the stored base number while the tween runs.
				            app.move_blend_add_cnt_max[moveChrIdx] = (int)(app.move_blend_add_cnt[moveChrIdx][app.move_pos_idx [moveChrIdx]]) << 12;
					        app.move_blend_add_cnt_now[moveChrIdx] = 0;
					        app.move_blend_add_spd[moveChrIdx] = 0;
				            if(frame <= 0)
				            {
				                app.gchr_blend_add_cnt [num] = app.move_blend_add_cnt[moveChrIdx][app.move_pos_idx [moveChrIdx]];
				                app.gchr_blend_add_num [num] = app.move_blend_add[moveChrIdx][app.move_pos_idx [moveChrIdx]];
				            }
				            else
				            {
					            app.move_blend_add_cnt_now[moveChrIdx] = app.gchr_blend_add_cnt [num] << 12;
					            app.move_blend_add_spd[moveChrIdx] = 
					                (app.move_blend_add_cnt_max[moveChrIdx] - (app.gchr_blend_add_cnt [num]<<12)) / frame;
					            k = 1;
				            }
				        }
				        if(app.move_pos_z[moveChrIdx][app.move_pos_idx [moveChrIdx]] != 0)
				        {
				            app.gchr_add_z [num] = app.move_pos_z[moveChrIdx][app.move_pos_idx [moveChrIdx]];
				            app.gchr_add_zspd [num] = app.move_zspd[moveChrIdx][app.move_pos_idx [moveChrIdx]];
				            k = 1;
				        }
				        /* effect for move char */
				        if((app.move_efe_para[moveChrIdx][app.move_pos_idx [moveChrIdx]][0] != 0)&&
				            (app.scr_flg [136] != 2))
				        {
				            int frame;
				            // Parameter byte 0 picks how frame and i are packed. For type 17,
				            // frame is byte 6 << 16 | byte 5 << 8 | byte 3; example: bytes 3=1,
				            // 5=2, 6=0 give 513. Types 11 and 12 use two bytes each, and others
				            // use one. Effects are skipped while scr_flg 136 is 2.
				            if((app.move_efe_para[moveChrIdx][app.move_pos_idx [moveChrIdx]][0] & 0xFF) == 17)
				            {
				                frame = ((app.move_efe_para[moveChrIdx][app.move_pos_idx [moveChrIdx]][6] & 0xFF) << 16) | 
				                	((app.move_efe_para[moveChrIdx][app.move_pos_idx [moveChrIdx]][5] & 0xFF) << 8) | 
				                    (app.move_efe_para[moveChrIdx][app.move_pos_idx [moveChrIdx]][3] & 0xFF);
				                i = (app.move_efe_para[moveChrIdx][app.move_pos_idx [moveChrIdx]][2] & 0xFF);
				            }
				            else if(((app.move_efe_para[moveChrIdx][app.move_pos_idx [moveChrIdx]][0] & 0xFF) == 12)
				                ||((app.move_efe_para[moveChrIdx][app.move_pos_idx [moveChrIdx]][0] & 0xFF) == 11))
				            {
				                frame = ((app.move_efe_para[moveChrIdx][app.move_pos_idx [moveChrIdx]][3] & 0xFF)) | 
				                    ((app.move_efe_para[moveChrIdx][app.move_pos_idx [moveChrIdx]][6] & 0xFF) << 8);
				                i = ((app.move_efe_para[moveChrIdx][app.move_pos_idx [moveChrIdx]][2] & 0xFF)) | 
				                    ((app.move_efe_para[moveChrIdx][app.move_pos_idx [moveChrIdx]][5] & 0xFF) << 8);
				            }
				            else
				            {
				                frame = (app.move_efe_para[moveChrIdx][app.move_pos_idx [moveChrIdx]][3] & 0xFF);
				                i = (app.move_efe_para[moveChrIdx][app.move_pos_idx [moveChrIdx]][2] & 0xFF);
				            }
				            efe_set(app, (app.move_efe_para[moveChrIdx][app.move_pos_idx [moveChrIdx]][0] & 0xFF), 
				                (app.move_efe_para[moveChrIdx][app.move_pos_idx [moveChrIdx]][1] & 0xFF), i, frame, 
				                (app.move_efe_para[moveChrIdx][app.move_pos_idx [moveChrIdx]][4] & 0xFF));
				        }
				        /* effect sound */
				        if(app.move_snd_para[moveChrIdx][app.move_pos_idx [moveChrIdx]][0] != 99)
				        {
				            // A first sound parameter of 99 means no sound.
				            scr_snd_req(app, (app.move_snd_para[moveChrIdx][app.move_pos_idx [moveChrIdx]][0] & 0xFF), 
				                (app.move_snd_para[moveChrIdx][app.move_pos_idx [moveChrIdx]][1] & 0xFF));
				        }
				        //kubifuri
				        if(app.move_kubifuri_cnt[moveChrIdx][app.move_pos_idx [moveChrIdx]] > 0)
				        {
				            // kubifuri data is copied only when the entry's count is positive.
				            app.gchr_image_num [num] = app.move_kubifuri_img[moveChrIdx][app.move_pos_idx [moveChrIdx]];
				            app.gchr_kubifuri_cnt [num] = app.move_kubifuri_cnt[moveChrIdx][app.move_pos_idx [moveChrIdx]];
				            app.gchr_kubifuri_wait [num] = app.move_kubifuri_wait[moveChrIdx][app.move_pos_idx [moveChrIdx]];
				        }
				        /* move char flag set */
				        for(i = 0;i < 1;i++)
				        {
				            // Only slot 0 of the flag and variable parameter tables is read, and
				            // -1 in its first field skips it.
				            if(app.move_fset_para[moveChrIdx][app.move_pos_idx [moveChrIdx]][i][0] != -1)
				            {
				        		scr_flg_set(app, app.move_fset_para[moveChrIdx][app.move_pos_idx [moveChrIdx]][i][0], app.move_fset_para[moveChrIdx][app.move_pos_idx [moveChrIdx]][i][1]); 
				            }
				            if(app.move_hset_para[moveChrIdx][app.move_pos_idx [moveChrIdx]][i][0] != -1)
				            {
				        		scr_hensu_set(app, app.move_hset_para[moveChrIdx][app.move_pos_idx [moveChrIdx]][i][0], app.move_hset_para[moveChrIdx][app.move_pos_idx [moveChrIdx]][i][1]); 
				            }
				        }
				        /*
				         * command like flag set
				         */
				        for(i = 0;i < 1;i++)
				        {
				            j = app.move_cmd_para[moveChrIdx][app.move_pos_idx [moveChrIdx]][i][0];
				            // Command 86 passes its parameter to vib_time_set; other commands do
				            // nothing here.
				            if(j == 86)
				            {
				        		vib_time_set(app, app.move_cmd_para[moveChrIdx][app.move_pos_idx [moveChrIdx]][i][1]);
				            }
				        }
				        // The index moves past this entry, so the checks below see whether the
				        // list is used up.
				        app.move_pos_idx[moveChrIdx]++;
				        /* add reqest for move confim */
				        if((k == 0)&&(app.move_lop_flg[moveChrIdx] == 0)&&(app.move_wait_time[moveChrIdx] == 0)&&(app.move_pos_idx[moveChrIdx] >= app.move_pos_cnt[moveChrIdx])&&
				            (app.gchr_object_x [num] == app.gchr_x [num])&&(app.gchr_object_y [num] == app.gchr_y [num]))
				        {
				            // The slot is killed at once when the list is finished, not looping,
				            // has no wait, started nothing and the character is already on its
				            // target.
				            move_chr_kill(app, num);
				        }
				    }
				    /* Is special flag */
				    else if(app.move_lop_flg[moveChrIdx] != 0)
				    {
				        // A looping list restarts from entry 0 on a later idle call.
				        app.move_pos_idx[moveChrIdx] = 0;
				    }
				    else
				    {
				        move_chr_kill(app, num);
				    }
		        }
		    }
	    }
	    return ret;
	}
	
	/* 移動chkサブ関数 */
	int move_char_exec_chk(GameLib app, int moveChrIdx, int num)
	{
		// Returns 1 while either tween still has a nonzero speed, and 0 when there is no move
		// list.
		var result = 0;
		if(moveChrIdx != -1)
		{
		    if(app.move_alpha_spd[moveChrIdx] != 0)
		    {
		        result = 1;
		    }
		    else if(app.move_blend_add_spd[moveChrIdx] != 0)
		    {
		        result = 1;
		    }
		}
		return result;
	}
	
	/* 移動execサブ関数 */
	void move_char_exec(GameLib app, int moveChrIdx, int num)
	{
		if (moveChrIdx != -1)
		{
		    // The alpha tween takes priority, so a blend tween advances only after alpha has
		    // finished.
		    if(app.move_alpha_spd[moveChrIdx] != 0)
		    {
		        app.move_alpha_now[moveChrIdx] += app.move_alpha_spd[moveChrIdx];
		        // The step is checked by sign, so overshooting or landing on the target snaps to
		        // it and a speed of 0 ends the tween.
		        if(((app.move_alpha_spd[moveChrIdx]<0)&&(app.move_alpha_now[moveChrIdx]<=app.move_alpha_obj[moveChrIdx]))
		            ||((app.move_alpha_spd[moveChrIdx]>0)&&(app.move_alpha_now[moveChrIdx]>=app.move_alpha_obj[moveChrIdx])))
		        {
		            app.move_alpha_now[moveChrIdx] = app.move_alpha_obj[moveChrIdx];
		            app.move_alpha_spd[moveChrIdx] = 0;
		        }
		        // Dividing by 4096 removes the 12 fractional bits added when the tween was set up.
		        app.gchr_alpha [num] = (sbyte)(app.move_alpha_now[moveChrIdx] / 4096.0);
		    }
		    else if(app.move_blend_add_spd[moveChrIdx] != 0)
		    {
		        app.move_blend_add_cnt_now[moveChrIdx] +=  app.move_blend_add_spd[moveChrIdx];
		        if(((app.move_blend_add_spd[moveChrIdx]<0)&&(app.move_blend_add_cnt_now[moveChrIdx]<=app.move_blend_add_cnt_max[moveChrIdx]))
		            ||((app.move_blend_add_spd[moveChrIdx]>0)&&(app.move_blend_add_cnt_now[moveChrIdx]>=app.move_blend_add_cnt_max[moveChrIdx])))
		        {
		            app.move_blend_add_cnt_now[moveChrIdx] = app.move_blend_add_cnt_max[moveChrIdx];
		            app.move_blend_add_spd[moveChrIdx] = 0;
		        }
		        // Dividing by 1024 and then by 4 equals dividing by 4096, the same fixed-point
		        // scale as alpha.
		        app.gchr_blend_add_cnt [num] = (sbyte)(app.move_blend_add_cnt_now[moveChrIdx]/1024.0/4.0);
		        app.gchr_blend_add_num [num] = app.move_blend_add_base[moveChrIdx];
		    }
		}
	}
	
	/* 基本移動処理 */
	void gchr_move(GameLib app, int num, sbyte code, short movesize, int flg, int speed, int chrSiz)
	{
		int i = 0, k = 0;
		int j = 0;

		// A negative code repeats the last direction; -2 also zeroes size and speed, so only the
		// facing is applied.
		if(code < 0)
		{
			if (code == -2)
			{
				movesize = 0;
				speed = 0;
			}
			code = app.gchr_old_move [num];
		}

	
		app.gchr_spd [num] = (short)speed;
		short x_mov = app.gchr_x [num];
		short r294 = app.gchr_y [num];
		// With bit 0x10 set, position and collision are skipped and only facing changes. Codes 0
		// and 2 change x, and 1 and 3 change y. Diagonals 4 to 7 move both axes but face 0 (for 4
		// and 7) or 2 (for 5 and 6).
		if ((code & 0x10) == 0)
		{
			switch (code & 0x0F)
			{
				case 0:
					x_mov += movesize; //add 
					break;
				case 1:
					r294 -= movesize; //sub 
					break;
				case 2:
					x_mov -= movesize; //sub 
					break;
				case 3:
					r294 += movesize; //add 
					break;
				case 4:
					x_mov += movesize; //add 
					r294 -= movesize; //sub 
					code = 0; 
					break;
				case 5:
					x_mov -= movesize; //sub 
					r294 -= movesize; //sub 
					code = 2; 
					break;
				case 6:
					x_mov -= movesize; //sub 
					r294 += movesize; //add 
					code = 2; 
					break;
				case 7:
					x_mov += movesize; //add 
					r294 += movesize; //add 
					code = 0;
					break;
			}
		}
		
		app.gchr_move_muki [num] = (sbyte)(code & 0x0F);
		// Flag bit 128 keeps the facing fixed while gchr_move_muki still records the direction.
		if ((app.gchr_flg [num] & 128) == 0)
		{
			app.gchr_muki [num] = (sbyte)(code & 0x0F);
		}
		if((code & 0x10) == 0)
		{
		    // A speed of 0 ends here, so nothing is committed and no collision is checked.
		    if(speed != 0)
		    {
		        code &= 0x0F;
		        // Sizes above 1 skip the checks, leaving i and j at 0, so the step is always
		        // committed.
		        if(chrSiz <= 1)
		        {
		            // i is the attribute at the target cell and j is the attribute seen from the
		            // move direction; j's bits 0x2 and 0x8 block all types but the listed
		            // exceptions.
		            i = hit_chk(app, x_mov,r294,0,0);
		            j = get_muki_atr(app, i, app.gchr_move_muki [num]);
		            if((num == app.plyIdx)&&(app.scr_flg[37] != 0))
		            {
		                if(app.scr_flg [37] == 1)
		                {
		                    k = chr_idx_search(app,app.plyIdx,x_mov,r294,  0);
		                    if((k == -1)||(app.gchr_char_type [k] == 2)||
		                        (app.gchr_char_type [k] == 11)||(app.gchr_char_type [k] == 12))
		                    {
		                        int z;
		                        z = hit_chk2(app, x_mov,r294,0,0);
		                        
		                        if((z >= 47)&&(z <= 136))
		                        {
		                            //p特定レイヤの場合プレイヤー移動可能
		                            i = j = 0;
		                        }
		                        else
		                        {
		                            //プレイヤーのいるレイヤ以外は何かあると思って移動経路不可
		                            i = 85;
		                        }
		                    }
		                    else
		                    {
		                        i = 85;
		                    }
		                }
		                else
		                {
		                    i = hit_chk2(app, x_mov,r294,0,0);
		                    if((i >= 60)&&(i <= 60))
		                    {
		                        i = 85;
		                    }
		                    else
		                    {
		                        i = j = 0;
		                    }
		                }
		            }
		            if((app.gchr_char_type [num] == 1)&&((i&(0x2|0x8|0x20|0x80)) == 0))
		            {
		                //重なり阻止
		                k = chr_idx_search(app, num,x_mov,r294,  (int)0);
		                if((k == 256)||((k != -1)&&((app.gchr_char_type [k] == 2)||(app.gchr_char_type [k] == 12))))
		                {
		                    i |= (0x2|0x8|0x20|0x80);
		                }
		            }
		        }
		        /* 重なり回避 or スクリプトmove or 草むら」 or プレイヤー移動かつ草原もしくはSPだった場合は移動 */
		        if(((j&(0x2|0x8)) == 0)||(flg == 2)||(app.gchr_char_type [num] == 2)||(app.gchr_char_type [num] == 9)||
		            (app.gchr_char_type [num] == 11)||(app.gchr_char_type [num] == 12))
		        {
		            // A step is allowed when i has no bit of 0x55 or flag bit 0x40000 is set; an
		            // attribute of exactly 256 returns without moving.
		            if(((i&0x55) == 0)||((app.gchr_flg [num] & 0x40000)!=0))
		            {
		                //プレイヤーが渡らないように(ＮＰＣとかを考える
		            	if(i == 256)
		                {
		                    /* 初中の吊橋で崖がdiviceと同じ値になるため */
		                    return;
		                }
		                if(num == app.plyIdx)
		                {
		                    app.player_walk_end_flg |= 2;
		                }
		                // Order matters: the direction and target are stored, the target is marked
		                // occupied (types 2, 11 and 12 do not mark it), and then the first step is
		                // taken in this same call.
		                app.gchr_old_move [num] = code;
		                app.gchr_object_x [num] = x_mov;
		                app.gchr_object_y [num] = r294;
		                if((app.gchr_char_type [num] != 2)&&(app.gchr_char_type [num] != 11)&&(app.gchr_char_type [num] != 12))
		                {
		                    set_hit_atr(app, app.gchr_object_x[num], app.gchr_object_y[num], app.gchr_atr_size_x[num], app.gchr_atr_size_y[num], true);
		                }
		                j = gchr_move_add(app, num);
		                if((num == app.plyIdx)&&(app.gchr_x[num] == app.gchr_object_x [num])&&(app.gchr_y[num] == app.gchr_object_y [num])&&
		                    (mov_yuka_chk(app, app.plyIdx) == 0))
		                {
		                    encounter_chk(app);
		                }
		            }
		            else
		            {
		                // A blocked step raises the stop count, capped at 80; for the player it
		                // also clears movKey and, when worpWalk is nonzero, sets it to 1 and ORs
		                // bit 4 into the walk-end flag.
		                if(app.gchr_stp_cnt [num] < 80)
		                {
		                    app.gchr_stp_cnt [num]++;
		                }
		                if(num == app.plyIdx)
		                {
		                    app.movKey = (int)0;
		                    if(app.worpWalk != 0)
		                    {
		                        app.worpWalk = 1;
		                        app.player_walk_end_flg |= 4;
		                    }
		                }
		            }
		        } 
		        else if(app.gchr_hp [num] > 0)//感応
		        {
		            // A directional block by a character that still has HP reaches here; for the
		            // player it may turn into a push.
		            if(app.gchr_stp_cnt [num] < 80)
		            {
		                app.gchr_stp_cnt [num]++;
		            }
		            if(num == app.plyIdx)
		            {
		                app.movKey = 0;
		                /* ＨＰが０以下なら動作させない */
		                j = talk_chk(app, app.gchr_x [app.plyIdx], app.gchr_y[app.plyIdx], app.gchr_muki [app.plyIdx], 1);
		                // The player must face a character and have neither bit of 192 set; a live
		                // type-1 character cannot be pushed.
		                if((j != -1)&&((app.gchr_flg [app.plyIdx] & 192) == 0))
		                {
		                    if((app.gchr_char_type [j] != 1)||(app.gchr_hp [j] <= 0))
		                    {
		                        if(app.gchr_char_type [j] == 4)
		                        {
		                            if(app.gchr_muki [j] != 0)
		                            {
		                                int k1;
		                                int k2;
		                                short x;                                
		                                short y;
				                    // Manhattan distance to the pushed character must be 60 or
				                    // less. Example: a gap of 60,0 passes, while 60,60 gives 120
				                    // and fails.
				                    k1 = app.gchr_x [j] - app.gchr_x [app.plyIdx];
				                    if(k1 < 0) k1 *= -1;
				                    k2 = app.gchr_y [j] - app.gchr_y [app.plyIdx];
				                    if(k2 < 0) k2 *= -1;
				                    k1 += k2;
				                    if(k1 <= 60)
				                    {
				                        x = muki_pos_get(app, 0, app.gchr_x[app.plyIdx], code, 60);
				                        y = muki_pos_get(app, 1, app.gchr_y[app.plyIdx], code, 60);
				                    	x_mov = muki_pos_get(app, 0, app.gchr_x[j], code, 60);
				                        r294 = muki_pos_get(app, 1, app.gchr_y[j], code, 60);
				                    	// The push goes ahead only when the pushed character's
				                    	// next cell has attribute 0; both characters then get
				                    	// targets one step ahead in the same direction.
				                    	i = hit_chk(app, x_mov, r294, 0, 0);
				                        if(i == 0)
				                        {
				                            app.player_walk_end_flg |= 2;
				                            app.gchr_old_move [num] = code;
				                            app.gchr_object_x [num] = x;
				                            app.gchr_object_y [num] = y;
				                            set_hit_atr(app, app.gchr_object_x[num], app.gchr_object_y[num], app.gchr_atr_size_x[num], app.gchr_atr_size_y[num], true);
				                            app.gchr_think_cnt [num] = 1;
				                            app.pshChr = j;
				                            app.gchr_think_cnt [app.pshChr] = 1;
				                            // The pushed speed is 60 divided by cel_move_cnt.
				                            // Example: cel_move_cnt 6 gives 10. gchr_think ends
				                            // the push once pshChr reaches its target.
				                            app.gchr_spd [app.pshChr] = (short)(60 / cel_move_cnt);
				                            app.gchr_ang [app.pshChr] = 0;
				                            app.gchr_old_move [app.pshChr] = code;
				                            app.gchr_object_x [app.pshChr] = x_mov;
				                            app.gchr_object_y [app.pshChr] = r294;
				                            set_hit_atr(app, app.gchr_object_x[app.pshChr], app.gchr_object_y[app.pshChr], app.gchr_atr_size_x[num], app.gchr_atr_size_y[num], true);
				                        }
				                    }
		                            }
		                        }
		                    }
		                }
		            }
		        }
		    }
		}
	}
}
