public partial class gameSystem
{

	/// <summary>
	/// A zero here for a drag_id makes both drag_button_ctrl and drag_button_draw_ctrl return
	/// before touching any other per-id state; none of these methods set it.
	/// </summary>
	private int[]   drag_set_flg;
	/// <summary>
	/// Drag origin per id. A value of -1 in both axes means no finger is down. Any other value
	/// during a glide or snap hands control back to the drag. When a drag hits either end, the
	/// origin is moved by the raw offset, so later movement starts from that end and no hidden
	/// offset builds up.
	/// </summary>
	private int[]   drag_start_x;
	private int[]   drag_start_y;

	/// <summary>
	/// Copied into drag_btn_stat when a drag resumes over a glide or snap; it is only read here.
	/// </summary>
	private int[]   drag_mode;
	/// <summary>
	/// Zero scrolls horizontally, one item per drag_btn_width. Any other value scrolls vertically,
	/// one row of drag_btn_retu items per drag_btn_height.
	/// </summary>
	private int[]   drag_btn_mode;
	/// <summary>
	/// Status from the last drag_ctrl result, with the idle code turned into 0.
	/// drag_button_draw_ctrl treats 1 as an active drag.
	/// </summary>
	private int[]   drag_btn_stat;
	private int[]   drag_btn_width;
	private int[]   drag_btn_height;
	private int[]   drag_btn_list_all_num;
	/// <summary>
	/// drag_btn_retu is the index step for one vertical row, and drag_btn_gyo is the visible count
	/// along the scroll axis, so the window holds gyo * retu items.
	/// </summary>
	private int[]   drag_btn_retu;
	private int[]   drag_btn_gyo;
	/// <summary>
	/// Index of the first visible item; drag_btn_add_idx is the temporary shift on top of it while
	/// an offset is pending.
	/// </summary>
	private int[]   drag_btn_idx;
	private int[]   drag_btn_add_idx;
	/// <summary>
	/// Glide speed in fixed point: pixels per frame times 65535, decaying to 85% each frame.
	/// </summary>
	private int[]   drag_btn_spdx;
	private int[]   drag_btn_spdy;
	/// <summary>
	/// Pixel offset the glide has built up so far.
	/// </summary>
	private int[]   drag_btn_addx;
	private int[]   drag_btn_addy;
	/// <summary>
	/// Remaining snap offset in pixels. hosei_add is added to it each frame until it falls below
	/// one step or reaches a whole cell.
	/// </summary>
	private int[]   drag_btn_hoseix;
	private int[]   drag_btn_hoseiy;
	private int[]   drag_btn_hosei_addx;
	private int[]   drag_btn_hosei_addy;
	/// <summary>
	/// Sub-cell draw offset saved for drag_button_draw_ctrl; the normalisation keeps it in (-width,
	/// 0] or (-height, 0].
	/// </summary>
	private int[]   drag_btn_add_posx;
	private int[]   drag_btn_add_posy;
	private int[]   drag_btn_select_idx;
	private int[]   drag_btn_select_roll_cnt;
	/// <summary>
	/// Drum-roll lists are stored by reference, and dram_roll_init may write duplicated entries
	/// into the caller's arrays.
	/// </summary>
	private short[][] dram_roll_list;
	private string[][] dram_roll_str_list;
	private short[][] dram_roll_icon_list;
	private int[]   dram_roll_width;
	private int[]   dram_roll_height;
	/// <summary>
	/// Set to 1 by dram_roll_init when the source list held exactly one item.
	/// </summary>
	private sbyte[]  dram_roll_move_flg;

	/// <summary>
	/// Runs one frame of a scrolling button list. It reads input through drag_ctrl, then continues
	/// a glide, steps a snap, snaps after release, or records a tap. Finally it splits the pixel
	/// offset into whole items and a sub-cell remainder. list_start receives the head index, and
	/// list_idx is pulled into the visible window. Returns the tapped slot's offset from the head,
	/// or -1 when nothing was selected, including while a glide or snap is running.
	/// </summary>
	private int drag_button_ctrl( int drag_id, ref int list_start, ref int list_idx, bool flick_on, int dist )
	{
        	int ret,add_posx,add_posy,topx,topy,back_addx,back_addy;
		int ctrl_flg = 0;
		int add_idx = 0;
		int width,height,list_all_num,retu,gyo;
		int select_idx = -1;
		int temp_spd;
		int move_flg = 0;
		int move_posx = 0;
		int move_posy = 0;

		// Unset ids report no selection and leave both refs untouched.
		if( drag_set_flg[ drag_id ] == 0 )
		{
			return( -1 );
		}

		width    = drag_btn_width[ drag_id ];
		height   = drag_btn_height[ drag_id ];

		list_all_num = drag_btn_list_all_num[ drag_id ];
		retu         = drag_btn_retu[ drag_id ];
		gyo          = drag_btn_gyo[ drag_id ];

		drag_btn_stat[ drag_id ] = 0;

		// drag_ctrl fills add_posx and add_posy with the drag offset and topx with the tapped
		// slot; back_addx from it is overwritten before any read.
		ret = drag_ctrl( drag_id, out add_posx, out add_posy, out topx, out topy, out back_addx, flick_on, 7, dist );

		// && binds tighter than ||. So this returns -1 when the input is idle with no snap or
		// glide pending, when the whole list fits and nothing was tapped, or when the tapped slot
		// lies past the end.
		if( ret == KEY_DIR_5 &&
			drag_btn_hoseix[ drag_id ] == 0 && drag_btn_hoseiy[ drag_id ] == 0 &&
			drag_btn_spdx[ drag_id ] == 0 && drag_btn_spdy[ drag_id ] == 0 || ( list_all_num <= gyo * retu && ret != KEY_DIR_4 ) ||
			( ret == KEY_DIR_4 && drag_btn_idx[ drag_id ] + topx >= list_all_num ) )
		{
			return -1;
		}
		// Idle input with motion pending goes on as 0, so the glide and snap branches still run.
		if( ret == KEY_DIR_5 )
		{
			ret = 0;
		}

		drag_btn_stat[ drag_id ] = ret;

		// ドラッグ中の制御
		temp_spd = 0;

		// Branch order matters: a running glide or snap takes priority over new input, so a
		// release or tap during motion is not handled this frame.
		if( drag_btn_spdx[ drag_id ] != 0 || drag_btn_spdy[ drag_id ] != 0 )
		{
			// The finger is down again during a glide: the glide offset is kept in move_pos and
			// folded into the index further down.
			if( drag_start_x[ drag_id ] != -1 ||
				drag_start_y[ drag_id ] != -1 )
			{
				// 惰性後のドラッグ検出
				ctrl_flg = 1;
				move_flg = 1;
				move_posx = drag_btn_addx[ drag_id ];
				move_posy = drag_btn_addy[ drag_id ];

				drag_btn_spdx[ drag_id ] = 0;
				drag_btn_spdy[ drag_id ] = 0;
				drag_btn_addx[ drag_id ] = 0;
				drag_btn_addy[ drag_id ] = 0;
			}
			else if( drag_btn_spdx[ drag_id ] != 0 )
			{
				// X方向の惰性
				drag_btn_addx[ drag_id ] += ( int )drag_btn_spdx[ drag_id ] / 65535;

				// Multiplies before dividing. With a speed of 20 px (1310700), the added steps run
				// 20, 17, 14 and so on, and the glide ends once the speed drops below 5 px. The
				// product overflows int above about 385 px per frame.
				drag_btn_spdx[ drag_id ] = ( int )( drag_btn_spdx[ drag_id ] * 85 / 100 );

				add_posx = drag_btn_addx[ drag_id ];

				// The glide has finished: the final offset is snapped to a whole item, toward
				// whichever item boundary is nearer.
				if( drag_btn_spdx[ drag_id ] / 65535 < 5 && drag_btn_spdx[ drag_id ] / 65535 > -5 )
				{
					drag_btn_addx[ drag_id ] = 0;
					drag_btn_spdx[ drag_id ] = 0;

					back_addx = add_posx;
					add_posx = 0;
					// 最後の制御
					if( back_addx < 0 && drag_btn_idx[ drag_id ] < list_all_num - gyo )
					{
						// Example with width 100 and back_addx -230: the head moves 2 items. The
						// remainder 30 is under half, so hoseix becomes -30 and steps back up by
						// DRAG_HOSEI_SPD. With -270 the head moves 3, and hoseix starts at +30 and
						// steps down.
						drag_btn_idx[ drag_id ] += ( ( ( int )back_addx * ( -1 ) / width ) );

						// Past the last full window the head is clamped and no snap is started.
						if( drag_btn_idx[ drag_id ] > ( list_all_num - gyo ) )
						{
							drag_btn_idx[ drag_id ] = ( list_all_num - gyo );
						}
						else
						{
							if( ( back_addx * ( -1 ) % width ) > width / 2 )
							{
								drag_btn_idx[ drag_id ] += 1;
								back_addx = ( int )( ( width ) + ( back_addx % width ) );
								drag_btn_hosei_addx[ drag_id ] = ( int )( -DRAG_HOSEI_SPD );
							}
							else
							{
								drag_btn_hosei_addx[ drag_id ] = ( int )DRAG_HOSEI_SPD;
							}

							drag_btn_hoseix[ drag_id ] = ( int )( back_addx % width );

							add_posx = ( int )drag_btn_hoseix[ drag_id ];
							ctrl_flg = 1;
						}
					}
					else if( back_addx > 0 && drag_btn_idx[ drag_id ] > 0 )
					{
						// C# division truncates toward zero, so the extra -1 and the remainder
						// minus width restate a rightward offset against an earlier head. For 230
						// the head drops by 3 and back_addx becomes -70. The more-than-half test
						// then moves the head forward one and leaves +30 to snap.
						drag_btn_idx[ drag_id ] += ( ( ( int )( back_addx * ( -1 ) / width ) - 1 ) );

						back_addx = ( int )( back_addx % width - width );

						if( drag_btn_idx[ drag_id ] < 0 )
						{
							drag_btn_idx[ drag_id ] = 0;
						}
						else
						{
							if( ( back_addx * ( -1 ) % width ) > width / 2 )
							{
								drag_btn_idx[ drag_id ] += 1;
								back_addx = ( int )( ( width ) + ( back_addx ) % width );
								drag_btn_hosei_addx[ drag_id ] = ( int )( -DRAG_HOSEI_SPD );
							}
							else
							{
								drag_btn_hosei_addx[ drag_id ] = ( int )DRAG_HOSEI_SPD;
							}
							drag_btn_hoseix[ drag_id ] = (int)( back_addx % width );
							add_posx = (int)drag_btn_hoseix[ drag_id ];
							ctrl_flg = 1;
						}
					}
				}
				else
				{
					ctrl_flg = 1;
				}
			}
			else
			{
				// Y方向の惰性
				drag_btn_addy[ drag_id ] += ( int )drag_btn_spdy[ drag_id ] / 65535;

				drag_btn_spdy[ drag_id ] = ( int )( drag_btn_spdy[ drag_id ] * 85 / 100 );

				add_posy = drag_btn_addy[ drag_id ];

				// At the end of a vertical glide, the residual speed (at least 1) becomes the snap
				// step.
				if( drag_btn_spdy[ drag_id ] / 65535 < 5 && drag_btn_spdy[ drag_id ] / 65535 > -5 )
				{
					int spd;
					spd = drag_btn_spdy[ drag_id ] / 65535;
					if( spd < 0 )
					{
						spd *= -1;
					}
					else if( spd == 0 )
					{
						spd = 1;
					}

					drag_btn_addy[ drag_id ] = 0;
					drag_btn_spdy[ drag_id ] = 0;

					back_addy = ( int )add_posy;
					add_posy = 0;
					// 最後の制御
					if( back_addy < 0 && drag_btn_idx[ drag_id ] < ( list_all_num - retu * gyo ) )
					{
						drag_btn_idx[ drag_id ] += ( ( ( int )( back_addy * ( -1 ) / height ) ) * retu );

						if( drag_btn_idx[ drag_id ] > ( list_all_num - retu * gyo ) )
						{
							drag_btn_idx[ drag_id ] = ( list_all_num - retu * gyo );
						}
						else
						{
							// Unlike the horizontal case there is no half-cell test: the head
							// always advances one more row, and the leftover glides toward zero.
							drag_btn_idx[ drag_id ] += retu;
							back_addy = (  int )( height + ( back_addy % height ) );
							drag_btn_hosei_addy[ drag_id ] = -spd;
							drag_btn_hoseiy[ drag_id ] = ( back_addy % height );

							add_posy = (int)drag_btn_hoseiy[ drag_id ];
						}
						ctrl_flg = 1;
					}
					else if( back_addy > 0 && drag_btn_idx[ drag_id ] > 0 )
					{
						// A positive vertical offset moves the head back by its rows plus one. The
						// remainder minus height leaves a negative snap offset that moves up by
						// spd.
						drag_btn_idx[ drag_id ] += ( ( ( int )( back_addy * ( -1 ) / height ) ) * retu - retu );

						back_addy = ( int )( back_addy % height - height );

						if( drag_btn_idx[ drag_id ] < 0 )
						{
							drag_btn_idx[ drag_id ] = 0;
						}
						else
						{
							drag_btn_hosei_addy[ drag_id ] = ( int )spd;
							drag_btn_hoseiy[ drag_id ] = ( back_addy % height );

							add_posy = (int)drag_btn_hoseiy[ drag_id ];
						}
						ctrl_flg = 1;
					}
				}
				else
				{
					ctrl_flg = 1;
				}
			}
		}
		else if( drag_btn_hoseix[ drag_id ] != 0 || drag_btn_hoseiy[ drag_id ] != 0 )
		{
			// A new drag during a snap keeps the remaining snap offset as the drag's starting
			// offset.
			if( drag_start_x[ drag_id ] != -1 ||
				drag_start_y[ drag_id ] != -1 )
			{
				// 微調整後のドラッグ検出
				ctrl_flg = 1;
				move_flg = 2;
				move_posx = drag_btn_hoseix[ drag_id ];
				move_posy = drag_btn_hoseiy[ drag_id ];
				drag_btn_hoseix[ drag_id ] = 0;
				drag_btn_hoseiy[ drag_id ] = 0;
				drag_btn_hosei_addx[ drag_id ] = 0;
				drag_btn_hosei_addy[ drag_id ] = 0;
			}
			else
			{
				if( drag_btn_hoseix[ drag_id ] != 0 )
				{
					drag_btn_hoseix[ drag_id ] += ( int )drag_btn_hosei_addx[ drag_id ];
					temp_spd = drag_btn_hoseix[ drag_id ];
					if( temp_spd < 0 )
					{
						temp_spd *= -1;
					}
					// The snap stops when it is less than one step from zero, or when a step has
					// reached a whole width.
					if( temp_spd < DRAG_HOSEI_SPD ||
						temp_spd >= width )
					{
						drag_btn_hoseix[ drag_id ] = 0;
						drag_btn_hosei_addx[ drag_id ] = 0;
					}
					add_posx = (int)drag_btn_hoseix[ drag_id ];

					ctrl_flg = 1;
				}
				if( drag_btn_hoseiy[ drag_id ] != 0 )
				{
					drag_btn_hoseiy[ drag_id ] += ( int )drag_btn_hosei_addy[ drag_id ];
					temp_spd = drag_btn_hoseiy[ drag_id ];
					if( temp_spd < 0 )
					{
						temp_spd *= -1;
					}
					back_addx = drag_btn_hosei_addy[ drag_id ];
					if( back_addx < 0 )
					{
						back_addx *= -1;
					}
					// Vertical snaps use their own step as the stop threshold, because that step
					// is the residual glide speed, not DRAG_HOSEI_SPD.
					if( temp_spd < back_addx ||
						temp_spd >= height )
					{
						drag_btn_hoseiy[ drag_id ] = 0;
						drag_btn_hosei_addy[ drag_id ] = 0;
					}
					add_posy = ( int )drag_btn_hoseiy[ drag_id ];

					ctrl_flg = 1;
				}
			}
		}
		else if( ret == 0 )
		{
			// 微調整
			if( add_posx != 0 || add_posy != 0 )
			{
				// Release with a leftover drag offset: the same snap as after a glide, except that
				// vertical snaps step by DRAG_HOSEI_SPD.
				topx = add_posx;
				topy = add_posy;
				add_posx = 0;
				add_posy = 0;
				if( drag_btn_mode[ drag_id ] == 0 )
				{
					if( topx < 0 && drag_btn_idx[ drag_id ] < list_all_num - gyo )
					{
						drag_btn_idx[ drag_id ] += ( ( ( int )topx * ( -1 ) / width ) );

						if( drag_btn_idx[ drag_id ] > ( list_all_num - gyo ) )
						{
							drag_btn_idx[ drag_id ] = ( list_all_num - gyo );
						}
						else
						{
							if( ( topx * ( -1 ) % width ) > width / 2 )
							{
								drag_btn_idx[ drag_id ] += 1;
								topx = ( int )( ( width ) + ( topx % width ) );
								drag_btn_hosei_addx[ drag_id ] = ( int )( -DRAG_HOSEI_SPD );
							}
							else
							{
								drag_btn_hosei_addx[ drag_id ] = ( int )DRAG_HOSEI_SPD;
							}

							drag_btn_hoseix[ drag_id ] = (int)( topx % width );

							add_posx = (int)drag_btn_hoseix[ drag_id ];
							ctrl_flg = 1;
						}
					}
					else if( topx > 0 && drag_btn_idx[ drag_id ] > 0 )
					{
						drag_btn_idx[ drag_id ] += ( ( ( int )( topx * ( -1 ) / width ) - 1 ) );

						topx = ( int )( topx % width - width );

						if( drag_btn_idx[ drag_id ] < 0 )
						{
							drag_btn_idx[ drag_id ] = 0;
						}
						else
						{
							if( ( topx * ( -1 ) % width ) > width / 2 )
							{
								drag_btn_idx[ drag_id ] += 1;
								topx = ( int )( ( width ) + ( topx ) % width );
								drag_btn_hosei_addx[ drag_id ] = ( int )( -DRAG_HOSEI_SPD );
							}
							else
							{
								drag_btn_hosei_addx[ drag_id ] = ( int )DRAG_HOSEI_SPD;
							}

							drag_btn_hoseix[ drag_id ] = ( topx % width );

							add_posx = ( int )drag_btn_hoseix[ drag_id ];
							ctrl_flg = 1;
						}
					}
				}
				else
				{
					if( topy < 0 && drag_btn_idx[ drag_id ] < ( list_all_num - retu * gyo ) )
					{
						drag_btn_idx[ drag_id ] += ( ( ( int )( topy * ( -1 ) / height ) ) * retu );

						if( drag_btn_idx[ drag_id ] > ( list_all_num - retu * gyo ) )
						{
							drag_btn_idx[ drag_id ] = ( list_all_num - retu * gyo );
						}
						else
						{
							drag_btn_idx[ drag_id ] += retu;
							topy = ( int )( height + ( topy % height ) );
							drag_btn_hosei_addy[ drag_id ] = -DRAG_HOSEI_SPD;
							drag_btn_hoseiy[ drag_id ] = ( topy % height );

							add_posy = ( int )drag_btn_hoseiy[ drag_id ];
							ctrl_flg = 1;
						}
					}
					else if( topy > 0 && drag_btn_idx[ drag_id ] > 0 )
					{
						drag_btn_idx[ drag_id ] += ( ( ( int )( topy * ( -1 ) / height ) ) * retu - retu );

						topy = ( int )( topy % height - height );

						if( drag_btn_idx[ drag_id ] < 0 )
						{
							drag_btn_idx[ drag_id ] = 0;
						}
						else
						{
							drag_btn_hosei_addy[ drag_id ] = ( int )DRAG_HOSEI_SPD;
							drag_btn_hoseiy[ drag_id ] = ( topy % height );

							add_posy = ( int )drag_btn_hoseiy[ drag_id ];
							ctrl_flg = 1;
						}
					}
				}
			}
		}
		else if( ( ret >= 2 && ret <= KEY_DIR_3 ) )
		{
			// Flick codes: ctrl_flg 3 normalises the offset and starts a glide below.
			ctrl_flg = 3;
		}
		else if( ret == 1 )
		{
			// A value of 1 is an active drag; ctrl_flg 2 also lets the end clamps move the drag
			// origin.
			ctrl_flg = 2;
		}
		else if( ret == KEY_DIR_4 )
		{
			// 剥がされた（選択された）
			select_idx = topx;
		}

		// Folds a pending offset into the head index and restarts the drag origin at the visible
		// remainder, so the list does not jump. With width 100 and offset -130, the head moves +1
		// and the drag restarts at 30.
		if( move_flg != 0 )
		{
			topx = move_posx;
			topy = move_posy;
			ctrl_flg = 1;
			if( drag_btn_mode[ drag_id ] == 0 )
			{
				drag_btn_idx[ drag_id ] += ( topx * ( -1 ) / width );
				add_posx = ( int )( topx % width );
				drag_ctrl_start_pos_set( drag_id, -add_posx, 0 );
			}
			else
			{
				drag_btn_idx[ drag_id ] += ( ( topy * ( -1 ) / height ) * retu );
				add_posy = ( int )( topy % height );

				drag_ctrl_start_pos_set( drag_id, 0, -add_posy );
			}
			// 移動時のために、上書き
			drag_btn_stat[ drag_id ] = drag_mode[ drag_id ];
		}

		// Turns the pixel offset into add_idx whole items and a remainder in (-width, 0], so the
		// caller draws from idx + add_idx shifted by the remainder.
		if( ctrl_flg != 0 )
		{
			topx = add_posx;
			topy = add_posy;
			if( drag_btn_mode[ drag_id ] == 0 )
			{
				// 横方向制御
				if( add_posx < 0 )
				{
					add_idx = ( int )( add_posx * ( -1 ) / width );
					add_posx %= width;

					// Reaching the last full window clamps to it, even with a remainder, and stops
					// any glide.
					if( ( drag_btn_idx[ drag_id ] + add_idx ) >= list_all_num - gyo )
					{
						// 下限に達した
						add_posx = 0;
						drag_btn_idx[ drag_id ] = list_all_num - gyo;

						// 位置制御用
						add_idx = 0;
						drag_btn_addx[ drag_id ] = 0;
						drag_btn_spdx[ drag_id ] = 0;

						// ドラッグ中に終端に到達した
						if( ctrl_flg == 2 )
						{
							// ドラッグ基準位置変更
							drag_start_x[ drag_id ] = topx + drag_start_x[ drag_id ];
							drag_start_y[ drag_id ] = topy + drag_start_y[ drag_id ];
						}
					}
				}
				else if( add_posx > 0 )
				{
					// Example with width 100 and add_posx 30: add_idx is -1 and add_posx is -70,
					// the same picture drawn from one item earlier.
					add_idx = ( int )( add_posx * ( -1 ) / width - 1 );
					add_posx = ( int )(  add_posx % width - width );

					if( ( drag_btn_idx[ drag_id ] + add_idx ) < 0 )
					{
						// 上限に達した
						add_posx = 0;
						drag_btn_idx[ drag_id ] = 0;

						// 位置制御用
						add_idx = 0;
						drag_btn_addx[ drag_id ] = 0;
						drag_btn_spdx[ drag_id ] = 0;

						// ドラッグ中に終端に到達した
						if( ctrl_flg == 2 )
						{
							// ドラッグ基準位置変更
							drag_start_x[ drag_id ] = topx + drag_start_x[ drag_id ];
							drag_start_y[ drag_id ] = topy + drag_start_y[ drag_id ];
						}
					}
				}

				// Flick codes start a glide from the raw offset topx. Each step of ret within a
				// group adds 10 px per frame to the speed.
				if( ret >= 10 && ret <= KEY_DIR_SC_DN )
				{
					drag_btn_spdx[ drag_id ] = -( KEY_DIR_6 + ( ret - 10 ) * 10 ) * 65535;
					drag_btn_addx[ drag_id ] = topx;
				}
				else if( ret >= 2 && ret <= 5 )
				{
					drag_btn_spdx[ drag_id ] = ( KEY_DIR_6 + ( ret - 2 ) * 10 ) * 65535;
					drag_btn_addx[ drag_id ] = topx;
				}
			}
			else
			{
				// 縦方向制御
				if( add_posy < 0 )
				{
					add_idx = ( int )( add_posy * ( -1 ) / height * retu );
					add_posy = ( int )( add_posy % height );

					// Rounds the count up to whole rows: 10 items with retu 3 gives 12, so the
					// last partial row can scroll into view.
					int temp_list_all_num = ( ( list_all_num + ( retu - 1 ) ) / retu ) * retu;

					if( ( drag_btn_idx[ drag_id ] + add_idx ) >= temp_list_all_num - retu * gyo )
					{
						// 下限に達した
						add_posy = 0;
						drag_btn_idx[ drag_id ] = temp_list_all_num - retu * gyo;

						// 位置制御用
						add_idx = 0;
						drag_btn_addy[ drag_id ] = 0;
						drag_btn_spdy[ drag_id ] = 0;

						// ドラッグ中に終端に到達した
						if( ctrl_flg == 2 )
						{
							// ドラッグ基準位置変更
							drag_start_x[ drag_id ] = topx + drag_start_x[ drag_id ];
							drag_start_y[ drag_id ] = topy + drag_start_y[ drag_id ];
						}
					}
				}
				else if( add_posy > 0 )
				{
					add_idx = ( int )( add_posy * ( -1 ) / height * retu - retu );
					add_posy = ( int )( add_posy % height - height );

					if( ( drag_btn_idx[ drag_id ] + add_idx ) < 0 )
					{
						// 上限に達した
						add_posy = 0;
						drag_btn_idx[ drag_id ] = 0;

						// 位置制御用
						add_idx = 0;
						drag_btn_addy[ drag_id ] = 0;
						drag_btn_spdy[ drag_id ] = 0;

						// ドラッグ中に終端に到達した
						if( ctrl_flg == 2 )
						{
							// ドラッグ基準位置変更
							drag_start_x[ drag_id ] = topx + drag_start_x[ drag_id ];
							drag_start_y[ drag_id ] = topy + drag_start_y[ drag_id ];
						}
					}
				}

				// Vertical flicks: codes 6 to 9 glide with negative speed, and codes 14 up to
				// KEY_DIR_3 glide with positive speed.
				if( ret >= 6 && ret <= 9 )
				{
					drag_btn_spdy[ drag_id ] = -( KEY_DIR_6 + ( ret - 6 ) * 10 ) * 65535;
					drag_btn_addy[ drag_id ] = topy;
				}
				else if( ret >= 14 && ret <= KEY_DIR_3 )
				{
					drag_btn_spdy[ drag_id ] = ( KEY_DIR_6 + ( ret - 14 ) * 10 ) * 65535;
					drag_btn_addy[ drag_id ] = topy;
				}
			}
		}

		// リストの頭位置保存
		list_start = drag_btn_idx[ drag_id ];

		// カーソル位置制御
		if( add_posx == 0 && add_posy == 0 )
		{
			// The cursor is only adjusted once the list is aligned. Below the window it moves to
			// the first row and keeps its column modulo retu. Above the window it moves up whole
			// rows: with retu 3, gyo 2, head 6 and index 14, the window ends at 12 and the result
			// is 11.
			if( list_idx < list_start + add_idx )
			{
				list_idx = list_start + add_idx + list_idx % retu;
			}
			else if( list_idx >= list_start + add_idx + gyo * retu )
			{
				list_idx = list_idx - ( ( list_idx - ( list_start + add_idx + gyo * retu ) ) / retu + 1 ) * retu;
			}
		}

		// ドラッグ用情報保存
		drag_btn_add_idx[ drag_id ] = add_idx;
		// Saved for drag_button_draw_ctrl, which applies them on the draw pass.
		drag_btn_add_posx[ drag_id ] = add_posx;
		drag_btn_add_posy[ drag_id ] = add_posy;

		// Offset of the tapped slot from the head, not an absolute index; -1 otherwise.
		return ( select_idx );
	}

	/// <summary>
	/// Draw-side partner of drag_button_ctrl. While a drag, glide or snap is active, it shifts x or
	/// y by the saved sub-cell offset, sets list_start to the head plus add_idx, and returns 1.
	/// Otherwise it returns 0 and leaves the refs unchanged. It reads only saved state, so it shows
	/// the result of the latest drag_button_ctrl call.
	/// </summary>
	private int drag_button_draw_ctrl( int drag_id, ref int x, ref int y, ref int list_start )
	{
		int move_posx;
		int move_posy;
		int ctrl_flg = 0;
		int all_gyo;
		if( drag_set_flg[ drag_id ] == 0 )
		{
			return( 0 );
		}

		int list_all_num,retu;

		list_all_num = drag_btn_list_all_num[ drag_id ];
		retu         = drag_btn_retu[ drag_id ];
		int gyo          = drag_btn_gyo[ drag_id ];

		int view_idx     = drag_btn_idx[ drag_id ];
		int view_add_idx = drag_btn_add_idx[ drag_id ];

		if( drag_btn_mode[ drag_id ] == 0 )
		{
			// 横方向
			// buttonをdrawする範囲
			all_gyo = gyo;
			if( drag_btn_add_posx[ drag_id ] != 0 ||
				drag_btn_add_posy[ drag_id ] != 0 ||
				drag_btn_hoseix[ drag_id ] != 0 ||
				drag_btn_hoseiy[ drag_id ] != 0 ||
				drag_btn_spdx[ drag_id ] != 0 ||
				drag_btn_spdy[ drag_id ] != 0 )
			{
				all_gyo++;
			}
		}
		else
		{
			// 縦方向
			// buttonをdrawする範囲
			all_gyo = gyo * retu;
			if( drag_btn_add_posx[ drag_id ] != 0 ||
				drag_btn_add_posy[ drag_id ] != 0 ||
				drag_btn_hoseix[ drag_id ] != 0 ||
				drag_btn_hoseiy[ drag_id ] != 0 ||
				drag_btn_spdx[ drag_id ] != 0 ||
				drag_btn_spdy[ drag_id ] != 0 )
			{
				all_gyo += retu;
			}
		}

		move_posx = move_posy = 0;
		// Only the axis chosen by drag_btn_mode is shifted; the other saved offset is ignored.
		if( drag_btn_stat[ drag_id ] == 1 ||
			drag_btn_spdx[ drag_id ] != 0 ||
			drag_btn_spdy[ drag_id ] != 0 ||
			drag_btn_hoseix[ drag_id ] != 0 ||
			drag_btn_hoseiy[ drag_id ] != 0 )
		{
			if( drag_btn_mode[ drag_id ] == 0 )
			{
				move_posx = drag_btn_add_posx[ drag_id ];
			}
			else
			{
				move_posy = drag_btn_add_posy[ drag_id ];
			}
			ctrl_flg = 1;
		}

		if( ( ctrl_flg != 0 ) || ( drag_btn_stat[ drag_id ] == 1 ) )
		{
			x = x + move_posx;
			y = y + move_posy;
			list_start = view_idx + view_add_idx;

			return ( 1 );
		}

		return( 0 );
	}

	/// <summary>
	/// Sets up a drum-roll list on a drag_id: one item per row (retu 1), dsp_max items visible, and
	/// all motion state cleared. Short lists are repeated in place until the count exceeds dsp_max,
	/// so the caller's arrays need room for the copies. list_all_num must be at least 1: with zero,
	/// the loop adds nothing and never ends.
	/// </summary>
	private void dram_roll_init( int drag_id,
		int mode, int dram_width, int dram_height, short[] dram_list,
		string[] dram_str_list, short[] dram_icon_list, int width, int height,
		int list_all_num, int dsp_max, int idx, int select_idx )
	{
		int i, j;

		int save_list_num = list_all_num;
		if( list_all_num <= dsp_max )
		{
			j = list_all_num;
			// Example with 2 items and dsp_max 5: copies go to slots 2-3, then 4-5, ending at 6
			// items. Only the first j entries are ever the source.
			while( list_all_num <= dsp_max )
			{
				for( i = 0; i < j; i++ )
				{
					dram_list[ i + list_all_num ] = dram_list[ i ];
					if( dram_str_list != null )
					{
						dram_str_list[ i + list_all_num ] = dram_str_list[ i ];
					}
					if( dram_icon_list != null )
					{
						dram_icon_list[ i + list_all_num ] = dram_icon_list[ i ];
					}
				}
				list_all_num += ( short )j;
			}
		}

		drag_btn_mode[ drag_id ] = mode;
		drag_btn_width[ drag_id ] = width;
		drag_btn_height[ drag_id ] = height;
		drag_btn_list_all_num[ drag_id ] = list_all_num;
		drag_btn_retu[ drag_id ] = 1;
		drag_btn_gyo[ drag_id ] = dsp_max;
		// A negative idx counts from the end of the padded list, so -1 selects the last copy.
		if( idx < 0 )
		{
			idx += list_all_num;
		}
		drag_btn_stat[ drag_id ] = 0;
		drag_btn_idx[ drag_id ] = idx;
		drag_btn_add_idx[ drag_id ] = 0;
		drag_btn_spdx[ drag_id ] = 0;
		drag_btn_spdy[ drag_id ] = 0;
		drag_btn_addx[ drag_id ] = 0;
		drag_btn_addy[ drag_id ] = 0;
		drag_btn_hoseix[ drag_id ] = 0;
		drag_btn_hoseiy[ drag_id ] = 0;
		drag_btn_hosei_addx[ drag_id ] = 0;
		drag_btn_hosei_addy[ drag_id ] = 0;
		drag_btn_add_posx[ drag_id ] = 0;
		drag_btn_add_posy[ drag_id ] = 0;
		drag_btn_select_idx[ drag_id ] = select_idx;
		drag_btn_select_roll_cnt[ drag_id ] = 0;

		dram_roll_list[ drag_id ] = dram_list;
		dram_roll_str_list[ drag_id ] = dram_str_list;
		dram_roll_icon_list[ drag_id ] = dram_icon_list;
		dram_roll_width[ drag_id ] = dram_width;
		dram_roll_height[ drag_id ] = dram_height;
		dram_roll_move_flg[ drag_id ] = 0;

		// Tests the original count, before padding.
		if( save_list_num == 1 )
		{
			dram_roll_move_flg[ drag_id ] = 1;
		}
	}

	/// <summary>
	/// Passes the drum's area to drag_area_set_sub with the button offset inside it: centred
	/// horizontally, and placed vertically so that row gyo/2 sits at the drum's centre. A drum of
	/// height 300 with buttons of 60 and gyo 5 gives 150 - 30 - 120 = 0. Reads state written by
	/// dram_roll_init, which must run first for this id.
	/// </summary>
	public void dram_area_set( int drag_id, int x, int y,
		int x2, int y2, int wh2, int ht2 )
	{
		drag_area_set_sub( drag_id, x, y,
			dram_roll_width[ drag_id ], dram_roll_height[ drag_id ],
			x2, y2, wh2, ht2, ( dram_roll_width [ drag_id ] - drag_btn_width[ drag_id ] ) / 2,
			dram_roll_height[ drag_id ] / 2 - drag_btn_height[ drag_id ] / 2 -
			( drag_btn_height [ drag_id ] * ( drag_btn_gyo[ drag_id ] / 2 ) ),
			drag_btn_gyo[ drag_id ], 1, drag_btn_width[ drag_id ],
			drag_btn_height[ drag_id ], 0, drag_btn_height[ drag_id ] );
	}
}
