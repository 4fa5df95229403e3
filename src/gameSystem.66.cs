/*
 * Drives scrolling button lists from touch drags, flicks and keys, detects the direction of a
 * single-touch flick, and resets key, touch and cursor-map state. For one drag slot,
 * dram_button_ctrl reads the gesture from drag_ctrl. It then advances either inertia motion
 * (spd/add) or snap motion (hosei), turns pixel offsets into whole-item steps of drag_btn_idx plus
 * a leftover offset, and stores both in per-slot arrays. dram_button_draw_ctrl later reads those
 * arrays to shift the draw origin and pick the first item to draw. Mode 0 scrolls horizontally by
 * item width w; other modes scroll vertically by row height h, move colum items per row and wrap
 * the index around the list length.
 */
using UnityEngine;
public partial class gameSystem {

	/// <summary>
	/// Three entries of each are set to -1 by key_buf_clear. volatile applies to the array
	/// references, not to their elements.
	/// </summary>
	public volatile int[] old_mv_x, old_mv_y, old_mv_x2, old_mv_y2;

	/// <summary>
	/// Returns hosei_flag (the item drag_ctrl reports) only when the call ends as a KEY_DIR_4 on
	/// the selected item with no motion active, otherwise -1. Past the early checks, list_start
	/// always gets the new top index; list_idx is written only when no leftover offset remains.
	/// </summary>
	private int dram_button_ctrl(int drag_id, ref int list_start, ref int list_idx,bool flick_on, long key)
	{
		var retflag=0;
		int ret=0,ret2=0,ret3=0;
		GameLib gameLib=null;
		int flick_val;
		int add_posx,add_posy;
		int mv_x=0,mv_y=0,hosei_x=0,hosei_y=0;
		int return_flick=-1;
		int drag_stop_flg=0;
		int key_check_up=0;
		int old_drag_btn_idx;
		int colum,line,w,h,all_count,hosei_flag;

		// An unset slot returns at once, leaving every output and array untouched.
		if (drag_set_flg[drag_id] == 0) {
			return -1;
		}
		gameLib = gameLibWork;
		old_drag_btn_idx = drag_btn_idx[drag_id];
	
		w = drag_btn_width[drag_id];
		h = drag_btn_height[drag_id];
		all_count = drag_btn_list_all_num[drag_id];
		colum = drag_btn_retu[drag_id];
		line = drag_btn_gyo[drag_id];

		// Cleared before the checks below, so the two early returns leave the slot's state at 0.
		drag_btn_stat[drag_id] = 0;

		flick_val = drag_ctrl(drag_id, out add_posx, out add_posy,
				 out hosei_flag, out hosei_x, out hosei_y,
				 flick_on, 7, 6);

		// When every item fits, e.g. 6 items in 2 rows of 3, nothing scrolls and only KEY_DIR_4
		// gets past this point.
		if ( (all_count <= (line*colum)) && flick_val != KEY_DIR_4){
			return -1;
		}
		if (dram_roll_move_flg[drag_id]!=0 && flick_val != KEY_DIR_4) {
			return -1;
		}

		if (flick_val == KEY_DIR_4)
		{
			if (drag_btn_select_idx[drag_id]!= -1) {
				// Drops a KEY_DIR_4 that misses the selection: with the roll flag set, any other
				// index; without it, anything over one away (select 5 keeps 4, 5 and 6, drops 7).
				if ((dram_roll_move_flg[drag_id] != 0 && drag_btn_select_idx[drag_id]!=hosei_flag)
					||(dram_roll_move_flg[drag_id]==0 && (drag_btn_select_idx[drag_id]-1 > hosei_flag || drag_btn_select_idx[drag_id]+1 < hosei_flag))) {
					flick_val = 0;
				}
			}
		}

		if (flick_val == KEY_DIR_5)
			flick_val = 0;

		drag_btn_stat[drag_id] = flick_val;
		ret3=0;

		// Three exclusive phases follow: inertia while a speed is nonzero, snap while a hosei
		// offset is nonzero, otherwise idle handling of gestures and keys.
		if (drag_btn_spdx[drag_id] != 0 || drag_btn_spdy[drag_id] != 0) {
			// A touch in progress (start not -1) halts inertia; the offset so far goes to
			// mv_x/mv_y and is applied further down through drag_stop_flg.
			if (drag_start_x[drag_id] != -1 || drag_start_y[drag_id] != -1) {
				retflag=1;
				drag_stop_flg=1;
				mv_x=drag_btn_addx[drag_id];
				mv_y=drag_btn_addy[drag_id];
				drag_btn_spdx[drag_id]=0;
				drag_btn_spdy[drag_id]=0;
				drag_btn_addx[drag_id]=0;
				drag_btn_addy[drag_id]=0;
				drag_btn_select_roll_cnt[drag_id]=0;
			}
			else {
				// The speed is added to the offset on every call and moves 5 toward zero each
				// time.
				if (drag_btn_spdx[drag_id] != 0) {
					drag_btn_addx[drag_id]+=drag_btn_spdx[drag_id];
					if (drag_btn_spdx[drag_id]>0) drag_btn_spdx[drag_id] -= 5;
					else if (drag_btn_spdx[drag_id]<0) drag_btn_spdx[drag_id] += 5;
					add_posx=drag_btn_addx[drag_id];
					// Once the speed is within ±4, the offset becomes whole items. With w=100 and
					// -270: idx += 2, 70 > 50 so idx += 1, ret2 = 30, and the snap walks 30 down
					// at -DRAG_HOSEI_SPD.
					if (drag_btn_spdx[drag_id]<5 && drag_btn_spdx[drag_id]>-5) {
						drag_btn_addx[drag_id]=0;
						drag_btn_spdx[drag_id]=0;
						ret2=add_posx;
						add_posx=0;
						// A negative offset scrolls forward, clamped to all_count-line, the last
						// start index that still fills the view.
						if (ret2 < 0 && drag_btn_idx[drag_id] < (all_count-line)) {
							drag_btn_idx[drag_id]+=((ret2*-1)/w);
							if (drag_btn_idx[drag_id] > (all_count-line)) {
								drag_btn_idx[drag_id] = (all_count-line);
							}
							else {
								if (((ret2*-1)%w) > (w/2)) {
									drag_btn_idx[drag_id]+=1;
									ret2 = w + (ret2 % w);
									drag_btn_hosei_addx[drag_id] = -DRAG_HOSEI_SPD;
								}
								else {
									drag_btn_hosei_addx[drag_id] = DRAG_HOSEI_SPD;
								}
								drag_btn_hoseix[drag_id] = (ret2%w);
								add_posx=drag_btn_hoseix[drag_id];
								retflag=1;
							}
						}
						else if (ret2 > 0 && drag_btn_idx[drag_id] > 0){
							// C# division truncates, so w=100 and 130 gives idx += -2 and ret2 =
							// -70; 70 > 50 then adds 1 back, leaving a net -1 and a snap offset of
							// 30.
							drag_btn_idx[drag_id] += (((ret2*-1)/w)-1);
							ret2=(ret2%w)-w;
							if (drag_btn_idx[drag_id] < 0) {
								drag_btn_idx[drag_id] = 0;
							}
							else {
								if (((ret2*-1)%w) > (w/2)) {
									drag_btn_idx[drag_id] += 1;
									ret2 = w + (ret2 % w);
									drag_btn_hosei_addx[drag_id] = -DRAG_HOSEI_SPD;
								}
								else {
									drag_btn_hosei_addx[drag_id] = DRAG_HOSEI_SPD;
								}
								drag_btn_hoseix[drag_id] = (ret2%w);
								add_posx=drag_btn_hoseix[drag_id];
								retflag=1;
							}
						}
					}
					else {
						retflag=1;
					}
				}
				else {
					// Vertical speed is held scaled by 0xffff; the integer quotient is the pixel
					// step, and the speed falls to 85% each call, e.g. 20 then 17.
					drag_btn_addy[drag_id] += (drag_btn_spdy[drag_id]/0xffff);
					drag_btn_spdy[drag_id] = ((drag_btn_spdy[drag_id]*85)/100);
					add_posy=drag_btn_addy[drag_id];
					// Below 5 pixels per call the motion settles; its magnitude becomes the snap
					// step, raised to 1 if it reached 0 so the snap still moves.
					if ((drag_btn_spdy[drag_id]/0xffff)<5 && (drag_btn_spdy[drag_id]/0xffff)>-5) {
						var roll_spd=(drag_btn_spdy[drag_id]/0xffff);
						if (roll_spd < 0) {
							roll_spd=roll_spd*-1;
						}
						else if (roll_spd == 0) {
							roll_spd=1;
						}
						drag_btn_addy[drag_id]=0;
						drag_btn_spdy[drag_id]=0;
						ret2=add_posy;
						add_posy=0;
						// Forward by whole rows plus one more for a partial row, wrapping once
						// past the end. h=50 and -120 gives 3 rows, ret2 = 30, and a snap offset
						// of 30 moving down.
						if (ret2 < 0) {
							drag_btn_idx[drag_id]+=(((ret2*-1)/h)*colum);
							if ((ret2 % h) != 0) {
								drag_btn_idx[drag_id]+=colum;
							}
							ret2 = h + (ret2 % h);
							drag_btn_hosei_addy[drag_id] = -roll_spd;
							if (drag_btn_idx[drag_id] >= drag_btn_list_all_num[drag_id]) {
								drag_btn_idx[drag_id] -= drag_btn_list_all_num[drag_id];
							}
							drag_btn_hoseiy[drag_id] = (ret2%h);
							add_posy=drag_btn_hoseiy[drag_id];
							retflag=1;
						}
						else if (ret2 > 0 && (drag_btn_idx[drag_id] > 0 || drag_btn_add_idx[drag_id] < 0)){
							if ((ret2 % h) == 0)
								drag_btn_idx[drag_id] += (((ret2*-1)/h)*colum);
							else
								drag_btn_idx[drag_id] += ((((ret2*-1)/h)*colum)-colum);
							ret2=(ret2%h)-h;
							if (drag_btn_idx[drag_id] < 0) {
								drag_btn_idx[drag_id] += drag_btn_list_all_num[drag_id];
							}
							drag_btn_hosei_addy[drag_id] = roll_spd;
							drag_btn_hoseiy[drag_id] = (ret2%h);
							add_posy=drag_btn_hoseiy[drag_id];
							retflag=1;
						}
					}
					else {
						retflag=1;
					}
				}
			}
		}
		else if (drag_btn_hoseix[drag_id] != 0 || drag_btn_hoseiy[drag_id] != 0) {
			// A touch stops the snap, and its offset is kept through drag_stop_flg=2 so the list
			// does not jump.
			if (drag_start_x[drag_id] != -1 || drag_start_y[drag_id] != -1) {
				retflag=1;
				drag_stop_flg=2;
				mv_x=drag_btn_hoseix[drag_id];
				mv_y=drag_btn_hoseiy[drag_id];
				drag_btn_hoseix[drag_id]=0;
				drag_btn_hoseiy[drag_id]=0;
				drag_btn_hosei_addx[drag_id]=0;
				drag_btn_hosei_addy[drag_id]=0;
				drag_btn_select_roll_cnt[drag_id]=0;
			}
			else {
				if (drag_btn_hoseix[drag_id] != 0) {
					// The snap offset moves by its step each call and ends when its magnitude
					// drops under DRAG_HOSEI_SPD or reaches a full width.
					drag_btn_hoseix[drag_id]+=drag_btn_hosei_addx[drag_id];
					ret=drag_btn_hoseix[drag_id];
					if (ret < 0) {
						ret=ret*-1;
					}
					if (ret < DRAG_HOSEI_SPD || ret >= w) {
						drag_btn_hoseix[drag_id]=0;
						drag_btn_hosei_addx[drag_id]=0;
					}
					add_posx=drag_btn_hoseix[drag_id];
					retflag=1;
				}
				if (drag_btn_hoseiy[drag_id] != 0) {
					drag_btn_hoseiy[drag_id]+=drag_btn_hosei_addy[drag_id];
					ret=drag_btn_hoseiy[drag_id];
					if (ret < 0) {
						ret=ret*-1;
					}
					ret2=drag_btn_hosei_addy[drag_id];
					if (ret2 < 0) {
						ret2=ret2*-1;
					}
					// Compared with the step itself, because a vertical snap may use roll_spd
					// rather than DRAG_HOSEI_SPD.
					if (ret < ret2 || ret >= h) {
						drag_btn_hoseiy[drag_id]=0;
						drag_btn_hosei_addy[drag_id]=0;
					}
					add_posy=drag_btn_hoseiy[drag_id];
					retflag=1;
				}
			}
		}
		else {
			// A pending roll count turns this idle call into a KEY_DIR_4 on the selected item,
			// which runs the step-toward logic again.
			if (drag_btn_select_roll_cnt[drag_id] > 0) {
				drag_btn_select_roll_cnt[drag_id]=0;
				hosei_flag=drag_btn_select_idx[drag_id];
				drag_btn_stat[drag_id]=KEY_DIR_4;
				flick_val=KEY_DIR_4;
			}

			if (flick_val == 0 || (flick_val==KEY_DIR_4 && drag_btn_select_idx[drag_id]!= -1 &&(drag_btn_select_idx[drag_id]-1 >= hosei_flag || drag_btn_select_idx[drag_id]+1 <= hosei_flag))) {
				// Key bits 1 or 8 with no drag delta make a one-step offset: bit 1 gives positive
				// (back), else negative. key_check_up forces a full row below.
				if ((key & 9L) != 0 && add_posx == 0 && add_posy == 0) {
					if ((key & 1)!=0)
						add_posy=DRAG_HOSEI_SPD;
					else
						add_posy=-DRAG_HOSEI_SPD;
					key_check_up=1;
				} else if (flick_val==KEY_DIR_4 && drag_btn_select_idx[drag_id]!= -1) {
					if (drag_btn_select_idx[drag_id]-1 >= hosei_flag) {
						add_posy=DRAG_HOSEI_SPD;
					} else if (drag_btn_select_idx[drag_id]+1 <= hosei_flag) {
						add_posy=-DRAG_HOSEI_SPD;
					}
					key_check_up=1;
					flick_val=0;
					drag_btn_stat[drag_id] = flick_val;
					drag_btn_select_roll_cnt[drag_id]=1;
				}

				if (add_posx != 0 || add_posy!=0) {
					ret = add_posx;
					ret2 = add_posy;
					add_posx=0;
					add_posy=0;

					// Mode 0 uses the same half-width rounding as the horizontal inertia branch.
					if (drag_btn_mode[drag_id] == 0) {
						if (ret < 0 && drag_btn_idx[drag_id] < (all_count-line)) {
							drag_btn_idx[drag_id]+=((ret*-1)/w);
							if (drag_btn_idx[drag_id] > (all_count-line)) {
								drag_btn_idx[drag_id] = (all_count-line);
							}
							else {
								if (((ret*-1)%w) > (w/2)) {
									drag_btn_idx[drag_id]+=1;
									ret = w + (ret % w);
									drag_btn_hosei_addx[drag_id] = -DRAG_HOSEI_SPD;
								}
								else {
									drag_btn_hosei_addx[drag_id] = DRAG_HOSEI_SPD;
								}
								drag_btn_hoseix[drag_id] = (ret%w);
								add_posx=drag_btn_hoseix[drag_id];
								retflag=1;
							}
						}
						else if (ret > 0 && drag_btn_idx[drag_id] > 0){
							drag_btn_idx[drag_id] += (((ret*-1)/w)-1);
							ret=(ret%w)-w;
							if (drag_btn_idx[drag_id] < 0) {
								drag_btn_idx[drag_id] = 0;
							}
							else {
								if (((ret*-1)%w) > (w/2)) {
									drag_btn_idx[drag_id] += 1;
									ret = w + (ret % w);
									drag_btn_hosei_addx[drag_id] = -DRAG_HOSEI_SPD;
								}
								else {
									drag_btn_hosei_addx[drag_id] = DRAG_HOSEI_SPD;
								}
								drag_btn_hoseix[drag_id] = (ret%w);
								add_posx=drag_btn_hoseix[drag_id];
								retflag=1;
							}
						}
					}
					else {
						if (ret2 < 0) {
							drag_btn_idx[drag_id]+=(((ret2*-1)/h)*colum);
							// The partial row is taken when more than half a row has passed or the
							// move came from a key, so a small key step still moves a whole row.
							if (((ret2*-1)%h) > (h/2) ||	key_check_up==1) {
								if ((ret2 % h) != 0) {
									drag_btn_idx[drag_id]+=colum;
								}
								if (drag_btn_idx[drag_id] >= drag_btn_list_all_num[drag_id]) {
									drag_btn_idx[drag_id] -= drag_btn_list_all_num[drag_id];
								}
								ret2 = h + (ret2 % h);
								drag_btn_hosei_addy[drag_id] = -DRAG_HOSEI_SPD;
							}
							else {
								drag_btn_hosei_addy[drag_id] = DRAG_HOSEI_SPD;
							}
							drag_btn_hoseiy[drag_id] = (ret2%h);
							add_posy=drag_btn_hoseiy[drag_id];
							retflag=1;
						}
						else if (ret2 > 0){
							if ((ret2 % h) == 0)
								drag_btn_idx[drag_id] += (((ret2*-1)/h)*colum);
							else
								drag_btn_idx[drag_id] += ((((ret2*-1)/h)*colum)-colum);
							ret2=(ret2%h)-h;
							if (drag_btn_idx[drag_id] < 0) {
								drag_btn_idx[drag_id] += drag_btn_list_all_num[drag_id];
							}
							// More than half a row back, without a key step, rounds to the nearer
							// row and reverses the snap direction.
							if (((ret2*-1)%h) > (h/2) &&	key_check_up==0) {
								drag_btn_idx[drag_id]+=colum;
								ret2 = h + (ret2 % h);
								drag_btn_hosei_addy[drag_id] = -DRAG_HOSEI_SPD;
							}
							else {
								drag_btn_hosei_addy[drag_id] = DRAG_HOSEI_SPD;
							}
							drag_btn_hoseiy[drag_id] = (ret2%h);
							add_posy=drag_btn_hoseiy[drag_id];
							retflag=1;
						}
					}
				}
			}
			else if (flick_val >= 2 && flick_val <= KEY_DIR_3) {
				retflag=3;
			}
			else if (flick_val == 1) {
				retflag=2;
			}
			else if (flick_val == KEY_DIR_4) {
				return_flick = hosei_flag;
			}
		}

		// Converts the offset kept when a touch stopped motion into whole steps.
		// drag_ctrl_start_pos_set gets the remainder so the new drag continues from the same
		// on-screen position.
		if (drag_stop_flg != 0) {
			ret = mv_x;
			ret2 = mv_y;
			retflag=1;
			
			if (drag_btn_mode[drag_id] == 0) {
				drag_btn_idx[drag_id]+=((ret*-1)/w);
				add_posx=ret%w;
				drag_ctrl_start_pos_set(drag_id,-add_posx,0);
			}
			else {
				drag_btn_idx[drag_id]+=(((ret2*-1)/h)*colum);
				add_posy=ret2%h;
				drag_ctrl_start_pos_set(drag_id,0,-add_posy);
			}
			// Wraps once in either direction, so the index stays within 0 to all_count-1 only if
			// it overshot by less than one list length.
			if (drag_btn_idx[drag_id] >= drag_btn_list_all_num[drag_id]) {
				drag_btn_idx[drag_id] -= drag_btn_list_all_num[drag_id];
			}
			else if (drag_btn_idx[drag_id] < 0) {
				drag_btn_idx[drag_id] += drag_btn_list_all_num[drag_id];
			}
			drag_btn_stat[drag_id]=drag_mode[drag_id];
		}

		// Splits the offset into a pending step ret3 and a leftover, e.g. w=100 and -250 gives
		// ret3=2 and -50, then clamps at the list ends.
		if (retflag!= 0) {
			ret = add_posx;
			ret2 = add_posy;
			if (drag_btn_mode[drag_id] == 0) {
				if (add_posx < 0) {
					ret3=add_posx*-1/w;
					add_posx%=w;
					if (drag_btn_idx[drag_id]+ret3 >= (all_count-line)) {
						add_posx=0;
						drag_btn_idx[drag_id]=(all_count-line);
						ret3=0;
						if (retflag == 2) {
							// When clamped, the drag start shifts by the full delta, so dragging
							// further past the end builds up no hidden offset.
							drag_start_x[drag_id]=ret + drag_start_x[drag_id];
							drag_start_y[drag_id]=ret2 + drag_start_y[drag_id];
						}
					}
				}
				else if (add_posx > 0) {
					// 130 gives ret3=-2 and -70: drawing starts two items back and shifted -70.
					ret3=((add_posx*-1)/w)-1;
					add_posx=(add_posx%w)-w;
					if (drag_btn_idx[drag_id]+ret3 < 0) {
						add_posx=0;
						drag_btn_idx[drag_id]=0;
						ret3=0;
						if (retflag == 2) {
							drag_start_x[drag_id]=ret + drag_start_x[drag_id];
							drag_start_y[drag_id]=ret2 + drag_start_y[drag_id];
						}
					}
				}
				// Flick values start horizontal inertia at a fixed speed, doubled for one value in
				// each range. The current offset becomes the starting point.
				if (flick_val >= 10 && flick_val <= KEY_DIR_SC_DN) {
					drag_btn_spdx[drag_id] = -30;
					if (flick_val == 11)
						drag_btn_spdx[drag_id] *= 2;
					drag_btn_addx[drag_id] = ret;
				}
				else if (flick_val >= 2 && flick_val <= 5) {
					drag_btn_spdx[drag_id] = KEY_DIR_16;
					if (flick_val == 3)
						drag_btn_spdx[drag_id] *= 2;
					drag_btn_addx[drag_id] = ret;
				}
			}
			else {
				if (add_posy < 0) {
					ret3=add_posy*-1/h*colum;
					add_posy%=h;
					// Reuses hosei_x as the list length rounded up to whole rows: 10 items in 3
					// columns gives 12.
					hosei_x=((all_count+(colum-1))/colum)*colum;
					// During inertia, forward motion stops at full rows minus line-line/2 rows;
					// with line=5 and colum=3 that is 12-9=3, and the index is set there.
					if ((drag_btn_spdx[drag_id] != 0 || drag_btn_spdy[drag_id] != 0)
						&& (drag_btn_idx[drag_id]+ret3 >= hosei_x-((line-(line/2))*colum)) && (drag_btn_idx[drag_id] < hosei_x-((line-(line/2))*colum)-colum)) {
						add_posy=0;
						drag_btn_idx[drag_id]=hosei_x-((line-(line/2))*colum);
						ret3=0;

						drag_btn_addy[drag_id]=0;
						drag_btn_spdy[drag_id]=0;
						if (retflag == 2) {
							drag_start_x[drag_id]=ret + drag_start_x[drag_id];
							drag_start_y[drag_id]=ret2 + drag_start_y[drag_id];
						}
					}
				}
				else if (add_posy > 0) {
					ret3=((add_posy*-1)/h*colum)-colum;
					add_posy=(add_posy%h)-h;
					if (drag_btn_spdx[drag_id] != 0 || drag_btn_spdy[drag_id] != 0) {
						// Backward inertia stops below -(line/2)*colum, then jumps to that plus
						// all_count: line=5, colum=3 and 10 items give a bound of -6 and an index
						// of 4.
						if (drag_btn_idx[drag_id]+ret3 < (line/2)*colum*-1) {
							add_posy=0;
							drag_btn_idx[drag_id]=((line/2)*colum*-1)+all_count;
							ret3=0;

							drag_btn_addy[drag_id]=0;
							drag_btn_spdy[drag_id]=0;
							if (retflag == 2) {
								drag_start_x[drag_id]=ret + drag_start_x[drag_id];
								drag_start_y[drag_id]=ret2 + drag_start_y[drag_id];
							}
						}
					}
				}
				if (flick_val >= 6 && flick_val <= 9) {
					// Vertical flick speed grows by 10 per flick value step and is scaled by
					// 0xffff to match the inertia decoding; one range is negative, the other
					// positive.
					drag_btn_spdy[drag_id] = -(KEY_DIR_6+(flick_val-6)*10)*0xffff;
					drag_btn_addy[drag_id]=ret2;
				}
				else if (flick_val >= 14 && flick_val <= KEY_DIR_3) {
					drag_btn_spdy[drag_id]=(KEY_DIR_6+(flick_val-14)*10)*0xffff;
					drag_btn_addy[drag_id]=ret2;
				}
			}
		}

		list_start = drag_btn_idx[drag_id];
		if (add_posx == 0 && add_posy == 0) {
			// Wraps only once, so it assumes select index plus start stays below twice the list
			// length.
			list_idx = list_start + drag_btn_select_idx[drag_id];
			if (list_idx >= all_count) {
				list_idx=list_idx-all_count;
			}
		}
		// These three values are what dram_button_draw_ctrl reads to place the list.
		drag_btn_add_idx[drag_id]=ret3;
		drag_btn_add_posx[drag_id]=add_posx;
		drag_btn_add_posy[drag_id]=add_posy;

		// Plays a sound whenever the top index changed during this call, from any phase.
		if (old_drag_btn_idx != drag_btn_idx[drag_id]) {
			snd_req_sub(gameLib, KEY_DIR_9, 1);
		}

		return return_flick;
	}

	/// <summary>
	/// Returns 1 while a drag (stat 1), inertia or snap is active; it then shifts x (mode 0) or y
	/// by the stored offset and sets list_start to top index plus pending step. Otherwise returns 0
	/// with list_start at the top index.
	/// </summary>
	private int dram_button_draw_ctrl(int drag_id, ref int x, ref int y, ref int list_start)
	{
		int ret=0,ret2;
		int retflag=0,all_count=0;
		int colum=0,line=0;
		GameLib gameLib=null;

		if (drag_set_flg[drag_id] == 0) {
			return 0;
		}

		gameLib = gameLibWork;

		all_count = drag_btn_list_all_num[drag_id];
		colum = drag_btn_retu[drag_id];
		line = drag_btn_gyo[drag_id];

		var list_idx=drag_btn_idx[drag_id];
		var list_add_idx=drag_btn_add_idx[drag_id];

		if (drag_btn_mode[drag_id] == 0) {
			// Visible item count, plus one item, or one row of colum items in vertical mode, while
			// any offset, snap or speed is nonzero.
			var key_pos_list_max=line;
			if (drag_btn_add_posx[drag_id] != 0 || drag_btn_add_posy[drag_id] != 0
				 || drag_btn_hoseix[drag_id] != 0 || drag_btn_hoseiy[drag_id] != 0
				 || drag_btn_spdx[drag_id] != 0 || drag_btn_spdy[drag_id] != 0) {
				key_pos_list_max++;
			}
		}
		else {
			var key_pos_list_max=line*colum;
			if (drag_btn_add_posx[drag_id] != 0 || drag_btn_add_posy[drag_id] != 0
				 || drag_btn_hoseix[drag_id] != 0 || drag_btn_hoseiy[drag_id] != 0
				 || drag_btn_spdx[drag_id] != 0 || drag_btn_spdy[drag_id] != 0) {
				key_pos_list_max+=colum;
			}
		}

		ret = ret2 = 0;

		if (drag_btn_stat[drag_id] == 1 || drag_btn_spdx[drag_id] != 0 || drag_btn_spdy[drag_id] != 0
			 || drag_btn_hoseix[drag_id] != 0 || drag_btn_hoseiy[drag_id] != 0) {
			if (drag_btn_mode[drag_id] == 0) {
				ret = drag_btn_add_posx[drag_id];
			}
			else {
				ret2 = drag_btn_add_posy[drag_id];
			}
			retflag=1;
		}

		if (retflag != 0 || drag_btn_stat[drag_id] == 1) {
			x = x + ret;
			y = y + ret2;
			/* 表示リストポジション設定 */
			list_start = list_idx + list_add_idx;
			return 1;
		}
		list_start = list_idx;
		return 0;
	}
	/// <summary>
	/// Returns -1 while touching or after a short move. On release within 10 counts it returns 2 or
	/// 0 for motion toward smaller or larger x, and 1 or 3 for smaller or larger y; ties go to the
	/// x axis.
	/// </summary>
	public int flick_chk(int key_idx, int x, int y, int wh, int ht, int st_x, int st_y, int st_wh, int st_ht)
	{
		int flick_num;
		int key_num = key_idx - KEY_DIR_ANA_ALL;

		int ret=-1;
		int xx,yy;

		// Set to 1 only when a release is evaluated with a valid last touch, even if the move was
		// too short to count.
		flick_end_flg=0;
		// /* ボタン操作中はフリックを無効に */
		if ((gameLibWork.joy & DEF_KEY_MOVE)!=0){
			flick_start_x[key_num] = -1;
			flick_start_y[key_num] = -1;
			flick_time[key_num] = 0;
			return -1;
		}
		if (touch_pos_x[0] != -1) {
			xx = touch_pos_x[0];
			yy = touch_pos_y[0];
			// The touch minus the screen offset must lie strictly inside the start rectangle. The
			// raw start is stored, and the raw last touch is compared with it.
			if (xx - screen_ofx > st_x && xx - screen_ofx < st_x + st_wh &&
					yy - screen_ofy > st_y && yy - screen_ofy < (st_y + st_ht)) {
				// The start is recorded only on entry; the counter stays at 1 while the touch
				// remains inside.
				if (flick_time[key_num] == 0) {
					flick_start_x[key_num] = xx;
					flick_start_y[key_num] = yy;
				}
				flick_time[key_num] = 1;
			}
			else if (flick_time[key_num] < 10){
				flick_time[key_num]++;
			}
		}
		else {
			if (flick_start_x[key_num] >= 0 && flick_time[key_num] < 10) {
				if (last_touch_pos_x[0] != -1) {
					flick_num = flick_start_x[key_num] - last_touch_pos_x[0];
					if (flick_num < 0 ) {
						flick_num *= -1;
					}
					xx = flick_num;
					flick_num = flick_start_y[key_num] - last_touch_pos_y[0];
					if (flick_num < 0 ) {
						flick_num *= -1;
					}
					yy = flick_num;
					if  (xx > KEY_DIR_6 || yy > KEY_DIR_6) {
						if (xx >= yy) {
							ret=2;
							if (flick_start_x[key_num] - last_touch_pos_x[0] < 0) {
								ret=0;
							}
						}
						else {
							ret=1;
							if (flick_start_y[key_num] - last_touch_pos_y[0] < 0) {
								ret=3;
							}
						}
					}
					flick_end_flg=1;
				}
			}
			// Every release clears the slot, with or without a result.
			flick_start_x[key_num] = -1;
			flick_start_y[key_num] = -1;
			flick_time[key_num] = 0;
		}
		return ret;
	}


	private void key_buf_clear()
	{
		int idx;

		shared_data.analog_key_dir_flg =0;
		shared_data.analog_key_dir_flg_old =0;
		shared_data.analog_key_dir_idx_old = 0;
		sys_key_old_cnt = 0;
		sys_key_old_cnt_w = 0;

		// Touch state is reset first, then the key buffers. Off buffers use -1 and on buffers use
		// 0.
		touch_ctrl_init();

		sys_on_key_buff[0] = 0;
		sys_off_key_buff[0] = -1;
		sys_on_key_buff[1] = 0;
		sys_off_key_buff[1] = -1;
		last_sys_key_buff[0] = 0;
		last_sys_key_buff[1] = 0;
		up_sys_key_buff[0] = 0;
		up_sys_key_buff[1] = 0;
		sys_key_buff_idx = 0;

		for (idx=0;idx<KEY_ALL_WORK_IDX;idx++) {
			int num;
			for (num=0;num < 8;num++) {
				// KEY_DIR_SC_UP is cleared again below, and check_dim_csr_idx reads that column,
				// so it is -1 until assigned.
				sys_button_key[idx,num] = -1;
			}
			sys_key_ana[idx,0] = 0;
			sys_key_ana[idx,1] = 0;
			for (num=0;num<3;num++) {
				sys_button_set_move[idx,num,0] = -1;
				sys_button_set_move[idx,num,1] = -1;
			}
			sys_key_proc[idx] = 0;
			sys_key_draw_proc[idx] = 0;

			sys_button_set_idx[idx] = -1;
			sys_button_key[idx,KEY_DIR_SC_UP] = -1;
		}

		for (idx=0;idx<3;idx++) {
			// Needs all four arrays allocated with at least three entries.
			old_mv_x[idx] = -1;
			old_mv_y[idx] = -1;
			old_mv_x2[idx] = -1;
			old_mv_y2[idx] = -1;
		}
	}

	/// <summary>
	/// Paired with flick_start_x for each key slot; -1 means no flick is being tracked.
	/// </summary>
	private int[] flick_start_y;
	private float[] double_touch_chk_time;
	private byte[] double_touch_stat;
	private void double_touch_init(bool mode){
		double_touch_chk_flg = mode;
		for (int i = 0; i < 3; i++) { // TOUCH_MAX
			double_touch_chk_time[i] = 0;
			double_touch_stat[i] = 0;
		}
	}
	/// <summary>
	/// True only when enabled and a slot's state is 2: slot tid when it is 0 to 2, otherwise any of
	/// the three slots, e.g. for tid -1.
	/// </summary>
	private bool double_touch_chk(int tid){
		bool f = false;
		if (double_touch_chk_flg) {
			if (tid >= 0 && tid < 3) { // TOUCH_MAX
				if (double_touch_stat[tid] == 2) {
					f = true;
				}
			}else{
				for (int i = 0; i < 3; i++) { // TOUCH_MAX
					if (double_touch_stat[i] == 2) {
						f = true;
						break;
					}
				}
			}
		}
		return f;
	}

	private void double_touch_ctrl()
	{
		/* 免除 */
	}
	private void dim_key_work_init()
	{
		int i;

		// The outer array must already exist with at least 10 entries; only the rows are allocated
		// here.
		for (i = 0;i < 10;i++){	//最大マス
			check_key_dim_tbl[i] = new int[10];	//マスあたりの最大ボタン数り
		}
	}

	private void dim_key_work_free()
	{
		int i;

		for (i = 0;i < 10;i++){	//最大マス
			// After this, check_dim_csr_idx throws until dim_key_work_init runs again.
			check_key_dim_tbl[i] = null;
		}
	}

	private void dim_key_reset()
	{
		sys_key_flg = sys_key_wait = 0;
		sys_menu_csr_add_x = sys_menu_csr_add_y = 0;
		sys_menu_csr_add_x_old = sys_menu_csr_add_y_old = 0;
	}

	private void check_dim_key_init()
	{
		check_key_dim_sx = check_key_dim_sy = 0;
		check_key_dim_min_x = 9999;
		check_key_dim_min_y = 9999;
		check_key_dim_min_idx = -1;
		sys_menu_csr_select = 0;
		sys_menu_csr_add_x = 0;
		sys_menu_csr_add_y = 0;
		sys_menu_csr_add_x_old = sys_menu_csr_add_y_old = 0;

		// Also puts the cursor at cell (0,0) with no number.
		check_dim_key_csr_init();

		dim_key_flg = 0;
		icade_btn_num = icade_btn_num_trg = -1;
		icade_cur_snd_ok = 1;
		icade_cur_loop_typ = 0;

		menu_ok_wait = 0;	/* OK反応不可 */
	}

	/* キーマップ情報 */
	private int[][] check_key_dim_tbl;

	private void check_dim_key_csr_init()
	{
		check_dim_key_csr_x = 0;
		check_dim_key_csr_y = 0;
		check_dim_key_csr_num = -1;
		check_dim_key_csr_num_chg_wait = 0;
	}
	private void check_dem_key_csr_pos_set(int num, int wait)
	{
		check_dim_key_csr_num = num;
		check_dim_key_csr_num_chg_wait = wait;
	}
	/// <summary>
	/// Maps the cursor cell to a work index, then to its KEY_DIR_SC_UP entry. The cell must lie in
	/// the 10 by 10 table, and the entry must be a valid first index of sys_button_key.
	/// </summary>
	private int check_dim_csr_idx()
	{
		var ret = check_key_dim_tbl[check_dim_key_csr_x][check_dim_key_csr_y];
		ret = (int)sys_button_key[ret, KEY_DIR_SC_UP];
		return ret;
	}
}
