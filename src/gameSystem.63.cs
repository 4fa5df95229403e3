/*
 * Runs the touch-button and tilt-sensor input for the game. Buttons are registered as screen
 * rectangles in the shared static tables sys_button_key, sys_button_set_move, sys_button_set_idx
 * and sys_key_proc. The down, move and up handlers hit-test each touch against those rectangles.
 * They keep per-key bitmasks (taken from key_idx_flg_tbl) in the double-buffered on/off buffers
 * and send press (256), release (512) or hold (768) to a per-key handler chosen by sys_key_proc.
 * The tilt half turns the current sensor vector into three angles and captures a baseline after a
 * short countdown. Each frame it then turns angle offsets beyond the dead zones into direction
 * bits in _katamuki_key_work._katamuki_key.
 */
using UnityEngine;

public partial class gameSystem
{

	/// <summary>
	/// Registers or releases the button slot key_dir, or acts on slots 0–55 when key_dir is
	/// negative. Each handled slot gets its clipped rectangle, analog values, draw and proc handler
	/// ids, and request tags. A rectangle of all -1 releases the slot instead of placing it.
	/// </summary>
	public void sys_key_req_sub(int key_dir, int x, int y, int szx, int szy, int ana_x, int ana_y, int draw_prog, int proc_prog)
	{
		int clip_y;
		int i;
		int clip_x;
		int was_free;
		int end;
		// The base copies matter because clipping below changes x, y, szx and szy. Each loop pass
		// restores them, so every slot in a multi-slot pass starts from the caller's values.
		int base_x = x;
		int base_y = y;
		int base_szx = szx;
		int base_szy = szy;
		int base_ana_x = ana_x;
		int base_ana_y = ana_y;
		// Only -2 and -3 return early. Other negative values, such as -5, leave the switch and run
		// the main loop over all 56 slots without the draw offset.
		if (key_dir < 0)
		{
			i = 0;
			end = 56;
			switch (key_dir)
			{
			// Marks every slot 0–55 as pending release. Nothing is freed until a later call with
			// -3.
			case -2:
				while (i < end)
				{
					gameSystem.sys_req_release_req[i] = 1L;
					i++;
				}
				return;
			// Releases only the slots marked by -2, through sys_key_req with an all -1 rectangle,
			// then clears each mark.
			case -3:
				while (i < end)
				{
					if (gameSystem.sys_req_release_req[i] != 0L)
					{
						this.sys_key_req(i, -1, -1, -1, -1, 0, 0);
						gameSystem.sys_req_release_req[i] = 0L;
					}
					i++;
				}
				return;
			}
		}
		else
		{
			// Single-slot registration is given in draw coordinates. It is shifted by draw_ofx and
			// draw_ofy before any clipping or hit data is stored.
			x += (int)this.draw_ofx;
			y += (int)this.draw_ofy;
			base_x = x;
			base_y = y;
			i = key_dir;
			end = key_dir + 1;
		}
		// Runs once for a non-negative key_dir, or 56 times for a negative one.
		while (i < end)
		{
			clip_y = (clip_x = 0);
			x = base_x;
			y = base_y;
			szx = base_szx;
			szy = base_szy;
			ana_x = base_ana_x;
			ana_y = base_ana_y;
			// Any slot written here stops being pending release, so a -3 pass will not free it
			// again.
			gameSystem.sys_req_release_req[i] = 0L;
			was_free = 0;
			// A slot is free when column 0 is -1, the marker every hit test in this file skips.
			if (gameSystem.sys_button_key[i, 0] == -1L)
			{
				was_free = 1;
			}
			// The test is made on x and y as they stand at this point, so for a single slot they
			// already include the draw offset.
			if (x == -1 && y == -1 && szx == -1 && szy == -1)
			{
				// Slots 50–53 own analog gauges 0–3. Releasing one zeroes its gauge work values
				// and clears its current touch point in sys_button_set_move[i, 2].
				if (i >= 50 && i <= 53)
				{
					int gage_idx = i - 50;
					gameSystem.gameWork.analog_gage_x = 0;
					this.shared_data.analog_gage_y = 0;
					this.shared_data.analog_gage_x_w[gage_idx] = 0;
					this.shared_data.analog_gage_y_w[gage_idx] = 0;
					gameSystem.sys_button_set_move[i, 2, 0] = -1;
					gameSystem.sys_button_set_move[i, 2, 1] = -1;
				}
				else if (i == 49)
				{
					this.shared_data.analog_key_dir_flg = 0L;
					this.shared_data.analog_key_dir_flg_old = 0L;
					this.shared_data.analog_key_dir_idx_old = 0;
				}
				// Except in mode -5, a released key is forced to "off" in both halves of the
				// on/off buffers, so neither buffer still reports it held.
				if (key_dir != -5)
				{
					gameSystem.sys_off_key_buff[0] |= gameSystem.key_idx_flg_tbl[i];
					gameSystem.sys_off_key_buff[1] |= gameSystem.key_idx_flg_tbl[i];
					gameSystem.sys_on_key_buff[0] &= ~gameSystem.key_idx_flg_tbl[i];
					gameSystem.sys_on_key_buff[1] &= ~gameSystem.key_idx_flg_tbl[i];
				}
			}
			else
			{
				// The rectangle is cut at the left and top screen edge. Example with screen_ofx 0,
				// x -10, szx 50: szx becomes 40, clip_x becomes -10 and x becomes 0, so column 8
				// later stores 10, the hidden width. Right and bottom edges are not clipped.
				if (x < -this.screen_ofx)
				{
					szx += x - -this.screen_ofx;
					clip_x = x - -this.screen_ofx;
					x = -this.screen_ofx;
				}
				if (y < -this.screen_ofy)
				{
					szy += y - -this.screen_ofy;
					clip_y = y - -this.screen_ofy;
					y = -this.screen_ofy;
				}
			}
			// Layout of sys_button_key: columns 0–3 hold the live x, y, width and height used by
			// hit tests. Columns 4–7 hold a copy of them, and columns 8–9 hold the clipped-off
			// amounts as positive numbers.
			gameSystem.sys_button_key[i, 4] = (long)x;
			gameSystem.sys_button_key[i, 5] = (long)y;
			gameSystem.sys_button_key[i, 6] = (long)szx;
			gameSystem.sys_button_key[i, 7] = (long)szy;
			gameSystem.sys_button_key[i, 8] = (long)(-clip_x);
			gameSystem.sys_button_key[i, 9] = (long)(-clip_y);
			gameSystem.sys_button_key[i, 0] = (long)x;
			gameSystem.sys_button_key[i, 1] = (long)y;
			gameSystem.sys_key_ana[i, 0] = ana_x;
			gameSystem.sys_key_ana[i, 1] = ana_y;
			gameSystem.sys_button_key[i, 2] = (long)szx;
			gameSystem.sys_button_key[i, 3] = (long)szy;
			// A slot that was free has no press state yet. Setting it to -1 lets the next
			// touch-down record a fresh current point.
			if (was_free != 0)
			{
				gameSystem.sys_button_set_idx[i] = -1;
			}
			gameSystem.sys_key_proc[i] = proc_prog;
			gameSystem.sys_key_draw_proc[i] = draw_prog;
			// Columns 11–13 remember how the slot was requested (mode, request number and tag).
			// Column 14 is set to 2 on every registration.
			gameSystem.sys_button_key[i, 11] = (long)key_dir;
			gameSystem.sys_button_key[i, 12] = (long)this.sys_key_req_num;
			gameSystem.sys_button_key[i, 13] = (long)this.sys_key_req_tag;
			gameSystem.sys_button_key[i, 14] = 2L;
			i++;
		}
		this.sys_key_req_num_tag(-1, 0);
	}

	/// <summary>
	/// Resets all touch input. Every occupied slot of the 120 gets a release (512) sent to its
	/// handler, and then the key buffers are cleared. The registered rectangles stay in place.
	/// </summary>
	public void sys_key_req_init()
	{
		this.touch_ctrl_init();
		int i = 0;
		while (i < 120)
		{
			if (gameSystem.sys_button_key[i, 0] != -1L)
			{
				switch (gameSystem.sys_key_proc[i])
				{
				case 0:
					break;
				case 1:
					this.key_on_proc_menu(i, 512);
					break;
				case 2:
					this.key_on_proc(i, 512);
					break;
				case 3:
					this.key_on_proc_ana(i, 512);
					break;
				default:
					break;
				}
			}
			i++;
		}
		// Off buffers are set to -1, with all bits set, so every key reads as released. On,
		// last-pressed and tapped-up bits are all cleared, and the registration wait flag is
		// lifted.
		gameSystem.sys_on_key_buff[0] = 0L;
		gameSystem.sys_off_key_buff[0] = -1L;
		gameSystem.sys_on_key_buff[1] = 0L;
		gameSystem.sys_off_key_buff[1] = -1L;
		gameSystem.last_sys_key_buff[0] = 0L;
		gameSystem.last_sys_key_buff[1] = 0L;
		gameSystem.up_sys_key_buff[0] = 0L;
		gameSystem.up_sys_key_buff[1] = 0L;
		this.shared_data.sys_key_req_wait = 0;
	}

	/// <summary>
	/// Frees slot key_dir by setting rectangle columns 0–7 and all three move points to -1 and its
	/// handler to 0. Columns 8 and up are left as they are. Indices outside 0–119 are ignored.
	/// </summary>
	public void sys_key_release(int key_dir)
	{
		int key = key_dir;
		if (key >= 0 && key < 120)
		{
			int i = 0;
			while (i < 8)
			{
				// Column 0 becoming -1 is what makes every hit test skip this slot from now on.
				gameSystem.sys_button_key[key, i] = -1L;
				i++;
			}
			i = 0;
			while (i < 3)
			{
				for (int j = 0; j < 2; j++)
				{
					gameSystem.sys_button_set_move[key, i, j] = -1;
				}
				i++;
			}
			gameSystem.sys_key_proc[key] = 0;
		}
	}

	/// <summary>
	/// Handles a touch-down at x, y. With mode not 0, the first button whose rectangle contains the
	/// point is pressed. With mode 0, every containing button's bit is gathered into in_key_work
	/// instead.
	/// </summary>
	public void sys_key_button_on(int x, int y, int mode)
	{
		// touch_posi_idx_chk gives the touch's slot. Its result indexes sys_buton_old_posi,
		// last_sys_key_buff and up_sys_key_buff, so -1 must stop here.
		int touch_idx = this.touch_posi_idx_chk(x, y, mode);
		if (touch_idx == -1)
		{
			return;
		}
		// While a registration wait is pending, all touch events are dropped.
		if (this.shared_data.sys_key_req_wait != 0)
		{
			return;
		}
		int px = x;
		int py = y;
		if (touch_idx != -1)
		{
			// Records the touch position and unlinks it from any button, so a touch outside every
			// button leaves no link behind.
			if (mode != 0)
			{
				gameSystem.sys_buton_old_posi[touch_idx, 0] = px;
				gameSystem.sys_buton_old_posi[touch_idx, 1] = py;
				gameSystem.sys_buton_old_posi[touch_idx, 2] = -1;
				if (this.icade_btn_on_cnt > 2)
				{
					this.icade_btn_on_cnt = 2;
				}
			}
			for (int i = 0; i < 120; i++)
			{
				// The hit test includes both edges. Example with x0 100 and width 40: px 100
				// through 140 hits, while 99 and 141 miss.
				if (gameSystem.sys_button_key[i, 0] != -1L && (long)px >= gameSystem.sys_button_key[i, 0] && (long)px <= gameSystem.sys_button_key[i, 0] + gameSystem.sys_button_key[i, 2] && (long)py >= gameSystem.sys_button_key[i, 1] && (long)py <= gameSystem.sys_button_key[i, 1] + gameSystem.sys_button_key[i, 3])
				{
					if (mode != 0)
					{
						gameSystem.sys_buton_old_posi[touch_idx, 2] = i;
						gameSystem.sys_button_set_move[i, 0, 0] = x;
						gameSystem.sys_button_set_move[i, 0, 1] = y;
						gameSystem.sys_button_set_move[i, 1, 0] = -1;
						gameSystem.sys_button_set_move[i, 1, 1] = -1;
						// The current point is only seeded when the key is not already held, so a
						// second press does not move it.
						if (gameSystem.sys_button_set_idx[i] == -1)
						{
							gameSystem.sys_button_set_move[i, 2, 0] = x;
							gameSystem.sys_button_set_move[i, 2, 1] = y;
						}
						switch (gameSystem.sys_key_proc[i])
						{
						case 0:
							break;
						case 1:
							this.key_on_proc_menu(i, 256);
							break;
						case 2:
							this.key_on_proc(i, 256);
							break;
						case 3:
							this.key_on_proc_ana(i, 256);
							break;
						default:
							break;
						}
						// The key's off bit is cleared in both buffer halves (current and (idx +
						// 1) & 1, so 0 pairs with 1). The on bit is set only in the current half.
						// last_sys_key_buff ties the key to this touch so release can clear it
						// later.
						gameSystem.sys_off_key_buff[(int)gameSystem.sys_key_buff_idx] &= ~gameSystem.key_idx_flg_tbl[i];
						gameSystem.sys_off_key_buff[(int)(gameSystem.sys_key_buff_idx + 1L & 1L)] &= ~gameSystem.key_idx_flg_tbl[i];
						gameSystem.sys_on_key_buff[(int)gameSystem.sys_key_buff_idx] |= gameSystem.key_idx_flg_tbl[i];
						gameSystem.last_sys_key_buff[touch_idx] = gameSystem.key_idx_flg_tbl[i];
						gameSystem.sys_button_set_idx[i] = 256;
						// Stops after the first hit, so overlapping buttons are pressed in slot
						// order and only the lowest index counts.
						break;
					}
					else
					{
						// Mode 0 does not stop at the first hit: all overlapping buttons add their
						// bits.
						gameSystem.in_key_work |= gameSystem.key_idx_flg_tbl[i];
					}
				}
			}
		}
	}

	/// <summary>
	/// Handles a drag to x, y. It finds the button now under the touch and compares it with the
	/// button stored for this touch in touch_posi_work[touch_idx, 4]. The button left behind is
	/// released, and the new one is pressed or held.
	/// </summary>
	public void sys_key_button_move(int x, int y, int mode)
	{
		int touch_idx = this.touch_posi_idx_chk(x, y, mode);
		if (touch_idx == -1)
		{
			return;
		}
		if (this.shared_data.sys_key_req_wait != 0)
		{
			return;
		}
		int px = x;
		int py = y;
		int idx = 0;
		int hit_idx = -1;
		// Only the lowest-index button containing the point is taken.
		while (idx < 120 && hit_idx == -1)
		{
			if (gameSystem.sys_button_key[idx, 0] != -1L && (long)px >= gameSystem.sys_button_key[idx, 0] && (long)px <= gameSystem.sys_button_key[idx, 0] + gameSystem.sys_button_key[idx, 2] && (long)py >= gameSystem.sys_button_key[idx, 1] && (long)py <= gameSystem.sys_button_key[idx, 1] + gameSystem.sys_button_key[idx, 3])
			{
				hit_idx = idx;
			}
			idx++;
		}
		int leave_idx = -1;
		// Moving onto a different button than before makes the previous one the button to release.
		if (hit_idx != -1)
		{
			if ((long)hit_idx != gameSystem.touch_posi_work[touch_idx, 4])
			{
				leave_idx = (int)gameSystem.touch_posi_work[touch_idx, 4];
			}
		}
		else
		{
			leave_idx = (int)gameSystem.touch_posi_work[touch_idx, 4];
			// This only runs when the touch had no stored button and hits nothing now. In that
			// case every button within 320 pixels of the point on both axes is released.
			if (leave_idx != 49 && leave_idx == -1)
			{
				int i = 0;
				while (i < 120)
				{
					if (gameSystem.sys_button_key[i, 0] != -1L)
					{
						// The gaps start at 0, so an axis on which the point lies within the
						// button's span counts as distance 0. Example: a point beside a button at
						// the same height has dist_y 0, and only dist_x is tested.
						int dist_x = 0;
						int dist_y = 0;
						if ((long)px < gameSystem.sys_button_key[i, 0])
						{
							dist_x = (int)(gameSystem.sys_button_key[i, 0] - (long)px);
						}
						else if ((long)px > gameSystem.sys_button_key[i, 0] + gameSystem.sys_button_key[i, 2])
						{
							dist_x = (int)((long)px - (gameSystem.sys_button_key[i, 0] + gameSystem.sys_button_key[i, 2]));
						}
						if ((long)py < gameSystem.sys_button_key[i, 1])
						{
							dist_y = (int)(gameSystem.sys_button_key[i, 1] - (long)py);
						}
						else if ((long)py > gameSystem.sys_button_key[i, 1] + gameSystem.sys_button_key[i, 3])
						{
							dist_y = (int)((long)py - (gameSystem.sys_button_key[i, 1] + gameSystem.sys_button_key[i, 3]));
						}
						if (dist_x < 320 && dist_y < 320)
						{
							gameSystem.sys_button_set_move[i, 1, 0] = x;
							gameSystem.sys_button_set_move[i, 1, 1] = y;
							gameSystem.sys_button_set_move[i, 2, 0] = x;
							gameSystem.sys_button_set_move[i, 2, 1] = y;
							switch (gameSystem.sys_key_proc[i])
							{
							case 0:
								break;
							case 1:
								this.key_on_proc_menu(i, 512);
								break;
							case 2:
								this.key_on_proc(i, 512);
								break;
							case 3:
								this.key_on_proc_ana(i, 512);
								break;
							default:
								break;
							}
							gameSystem.sys_off_key_buff[(int)gameSystem.sys_key_buff_idx] |= gameSystem.key_idx_flg_tbl[i] | gameSystem.last_sys_key_buff[touch_idx];
							gameSystem.last_sys_key_buff[touch_idx] = 0L;
							gameSystem.sys_button_set_idx[i] = -1;
							gameSystem.sys_buton_old_posi[touch_idx, 2] = -1;
						}
					}
					i++;
				}
			}
		}
		// Key 49 is never released by a move. Leaving it turns it back into the hit key, which
		// then goes through the hold path, or falls through when the point is outside its x range.
		if (leave_idx == 49)
		{
			leave_idx = -1;
			hit_idx = 49;
		}
		gameSystem.sys_buton_old_posi[touch_idx, 0] = px;
		gameSystem.sys_buton_old_posi[touch_idx, 1] = py;
		gameSystem.sys_buton_old_posi[touch_idx, 2] = -1;
		// Releasing the left button also sets the off bit of whatever key this touch last pressed,
		// then clears that link.
		if (leave_idx != -1 && mode != 0)
		{
			int key = leave_idx;
			gameSystem.sys_button_set_move[key, 1, 0] = x;
			gameSystem.sys_button_set_move[key, 1, 1] = y;
			gameSystem.sys_button_set_move[key, 2, 0] = x;
			gameSystem.sys_button_set_move[key, 2, 1] = y;
			switch (gameSystem.sys_key_proc[key])
			{
			case 0:
				break;
			case 1:
				this.key_on_proc_menu(key, 512);
				break;
			case 2:
				this.key_on_proc(key, 512);
				break;
			case 3:
				this.key_on_proc_ana(key, 512);
				break;
			default:
				break;
			}
			gameSystem.sys_off_key_buff[(int)gameSystem.sys_key_buff_idx] |= gameSystem.key_idx_flg_tbl[key] | gameSystem.last_sys_key_buff[touch_idx];
			gameSystem.last_sys_key_buff[touch_idx] = 0L;
			gameSystem.sys_button_set_idx[key] = -1;
			gameSystem.sys_buton_old_posi[touch_idx, 2] = -1;
		}
		if (hit_idx != -1)
		{
			int key = hit_idx;
			if ((long)px >= gameSystem.sys_button_key[key, 0] && (long)px <= gameSystem.sys_button_key[key, 0] + gameSystem.sys_button_key[key, 2])
			{
				if ((long)py >= gameSystem.sys_button_key[key, 1] && (long)py <= gameSystem.sys_button_key[key, 1] + gameSystem.sys_button_key[key, 3])
				{
					if (mode != 0)
					{
						// The constant equals 1L << 49, so this tests that bit of the key's flag.
						// A key with the bit that is not yet pressed or held (set_idx -1, or
						// neither 256 nor 512 set) gets a full touch-down through
						// sys_key_button_on.
						if ((gameSystem.key_idx_flg_tbl[key] & 562949953421312L) != 0L && (gameSystem.sys_button_set_idx[key] == -1 || (gameSystem.sys_button_set_idx[key] & 768) == 0))
						{
							this.sys_key_button_on(px, py, mode);
						}
						else if ((gameSystem.key_idx_flg_tbl[key] & 562949953421312L) != 0L || (gameSystem.sys_button_set_idx[key] != -1 && (gameSystem.sys_button_set_idx[key] & 768) != 0))
						{
							gameSystem.sys_on_key_buff[(int)gameSystem.sys_key_buff_idx] |= gameSystem.key_idx_flg_tbl[key];
							gameSystem.last_sys_key_buff[touch_idx] = gameSystem.key_idx_flg_tbl[key];
							gameSystem.sys_button_set_idx[key] = 768;
							gameSystem.sys_button_set_move[key, 2, 0] = x;
							gameSystem.sys_button_set_move[key, 2, 1] = y;
							switch (gameSystem.sys_key_proc[key])
							{
							case 0:
								break;
							case 1:
								this.key_on_proc_menu(key, 768);
								break;
							case 2:
								this.key_on_proc(key, 768);
								break;
							case 3:
								this.key_on_proc_ana(key, 768);
								break;
							default:
								break;
							}
							gameSystem.sys_buton_old_posi[touch_idx, 2] = key;
						}
						return;
					}
					else
					{
						// Mode 0 only gathers the bit of the button under the point into
						// in_key_work.
						gameSystem.in_key_work |= gameSystem.key_idx_flg_tbl[key];
						return;
					}
				}
				return;
			}
		}
		if (mode != 0)
		{
			gameSystem.sys_buton_old_posi[touch_idx, 0] = px;
			gameSystem.sys_buton_old_posi[touch_idx, 1] = py;
			gameSystem.sys_buton_old_posi[touch_idx, 2] = -1;
		}
	}

	/// <summary>
	/// Handles a touch-up. It releases the button under the point, or failing that the button
	/// linked to this touch. If neither exists, it releases nearby buttons.
	/// </summary>
	public void sys_key_button_off(int x, int y, int mode)
	{
		int touch_idx = this.touch_posi_idx_chk(x, y, mode);
		if (touch_idx == -1)
		{
			return;
		}
		if (this.shared_data.sys_key_req_wait != 0)
		{
			return;
		}
		int px = x;
		int py = y;
		if (mode != 0)
		{
			gameSystem.sys_buton_old_posi[touch_idx, 0] = px;
			gameSystem.sys_buton_old_posi[touch_idx, 1] = py;
		}
		int i = 0;
		int hit_idx = -1;
		int inside_idx = -1;
		while (i < 120 && hit_idx == -1)
		{
			if (gameSystem.sys_button_key[i, 0] != -1L && (long)px >= gameSystem.sys_button_key[i, 0] && (long)px <= gameSystem.sys_button_key[i, 0] + gameSystem.sys_button_key[i, 2] && (long)py >= gameSystem.sys_button_key[i, 1] && (long)py <= gameSystem.sys_button_key[i, 1] + gameSystem.sys_button_key[i, 3])
			{
				hit_idx = i;
				inside_idx = i;
			}
			i++;
		}
		// Falls back to the button this touch last pressed, so lifting a finger that slid off
		// still releases it.
		if (hit_idx == -1)
		{
			hit_idx = gameSystem.sys_buton_old_posi[touch_idx, 2];
		}
		if (hit_idx != -1)
		{
			int key = hit_idx;
			// The touch slot is only freed when a button was found. touch_idx is still used as an
			// array index after this.
			if (touch_idx != -1)
			{
				this.touch_posi_idx_free(touch_idx);
			}
			if (mode != 0)
			{
				gameSystem.sys_button_set_move[key, 1, 0] = x;
				gameSystem.sys_button_set_move[key, 1, 1] = y;
				gameSystem.sys_button_set_move[key, 2, 0] = x;
				gameSystem.sys_button_set_move[key, 2, 1] = y;
				switch (gameSystem.sys_key_proc[key])
				{
				case 0:
					break;
				case 1:
					this.key_on_proc_menu(key, 512);
					break;
				case 2:
					this.key_on_proc(key, 512);
					break;
				case 3:
					this.key_on_proc_ana(key, 512);
					break;
				default:
					break;
				}
				gameSystem.sys_off_key_buff[(int)gameSystem.sys_key_buff_idx] |= gameSystem.key_idx_flg_tbl[key] | gameSystem.last_sys_key_buff[touch_idx];
				gameSystem.last_sys_key_buff[touch_idx] = 0L;
				gameSystem.sys_button_set_idx[key] = -1;
				gameSystem.sys_buton_old_posi[touch_idx, 2] = -1;
				// A tap counts only when the finger lifts inside the button. That sets its bit in
				// up_sys_key_buff for this touch. A release found only through the link does not
				// set it.
				if (inside_idx >= 0)
				{
					gameSystem.up_sys_key_buff[touch_idx] |= gameSystem.key_idx_flg_tbl[key];
				}
			}
			else
			{
				// In mode 0, the found key's bit goes into out_key_work.
				gameSystem.out_key_work |= gameSystem.key_idx_flg_tbl[hit_idx];
			}
		}
		else
		{
			// The gaps here start at 9999, so a button is only released when the point lies
			// outside it on both axes and within 160 pixels on each. Example: a point directly
			// above a button keeps dist_x 9999 and does not release it.
			i = 0;
			while (i < 120)
			{
				if (gameSystem.sys_button_key[i, 0] != -1L)
				{
					int dist_x = 9999;
					int dist_y = 9999;
					if ((long)px < gameSystem.sys_button_key[i, 0])
					{
						dist_x = (int)(gameSystem.sys_button_key[i, 0] - (long)px);
					}
					else if ((long)px > gameSystem.sys_button_key[i, 0] + gameSystem.sys_button_key[i, 2])
					{
						dist_x = (int)((long)px - (gameSystem.sys_button_key[i, 0] + gameSystem.sys_button_key[i, 2]));
					}
					if ((long)py < gameSystem.sys_button_key[i, 1])
					{
						dist_y = (int)(gameSystem.sys_button_key[i, 1] - (long)py);
					}
					else if ((long)py > gameSystem.sys_button_key[i, 1] + gameSystem.sys_button_key[i, 3])
					{
						dist_y = (int)((long)py - (gameSystem.sys_button_key[i, 1] + gameSystem.sys_button_key[i, 3]));
					}
					if (dist_x < 160 && dist_y < 160)
					{
						gameSystem.sys_button_set_move[i, 1, 0] = x;
						gameSystem.sys_button_set_move[i, 1, 1] = y;
						gameSystem.sys_button_set_move[i, 2, 0] = x;
						gameSystem.sys_button_set_move[i, 2, 1] = y;
						switch (gameSystem.sys_key_proc[i])
						{
						case 0:
							break;
						case 1:
							this.key_on_proc_menu(i, 512);
							break;
						case 2:
							this.key_on_proc(i, 512);
							break;
						case 3:
							this.key_on_proc_ana(i, 512);
							break;
						default:
							break;
						}
						gameSystem.sys_off_key_buff[(int)gameSystem.sys_key_buff_idx] |= gameSystem.key_idx_flg_tbl[i] | gameSystem.last_sys_key_buff[touch_idx];
						gameSystem.last_sys_key_buff[touch_idx] = 0L;
						gameSystem.sys_button_set_idx[i] = -1;
						gameSystem.sys_buton_old_posi[touch_idx, 2] = -1;
					}
				}
				i++;
			}
		}
	}

	/// <summary>
	/// Starts tilt input. It arms the 10-frame baseline countdown and zeroes all angle work. It
	/// stores the x and y dead zones (asobix, asobiy), sets the position records to the 9999
	/// marker, and runs one sensor pass.
	/// </summary>
	public void sys_katamuki_init(int asobix, int asobiy)
	{
		int wait_count = 0;
		gameSystem._sys_katamuki.x = 9999f;
		gameSystem._sys_katamuki.init_wait = 10;
		// Waits until _sys_katamuki.x no longer holds 9999, giving up after 5000 passes. Nothing
		// in this loop changes x itself.
		while (gameSystem._sys_katamuki.x == 9999f)
		{
			wait_count++;
			if (wait_count >= 5000)
			{
				break;
			}
		}
		gameSystem._katamuki_key_work.now_degx = (gameSystem._katamuki_key_work.now_degy = (gameSystem._katamuki_key_work.now_degz = 0));
		gameSystem._katamuki_key_work.base_degx = (gameSystem._katamuki_key_work.base_degy = (gameSystem._katamuki_key_work.base_degz = 0));
		gameSystem._katamuki_key_work.mv_degx = (gameSystem._katamuki_key_work.mv_degy = (gameSystem._katamuki_key_work.mv_degz = 0));
		gameSystem._katamuki_key_work._katamuki_key = 0L;
		gameSystem._katamuki_key_work._key_asobix = asobix;
		gameSystem._katamuki_key_work._key_asobiy = asobiy;
		// 9999 is the "no reading yet" marker used for positions here and for _sys_katamuki.x.
		gameSystem._katamuki_key_work._katamuki_key_pos.x = (gameSystem._katamuki_key_work._katamuki_key_pos.y = (gameSystem._katamuki_key_work._katamuki_key_pos.z = 9999f));
		gameSystem._katamuki_key_work._katamuki_key_pos_old.x = (gameSystem._katamuki_key_work._katamuki_key_pos_old.y = (gameSystem._katamuki_key_work._katamuki_key_pos_old.z = 9999f));
		gameSystem._katamuki_key_work._katamuki_key_move_spd.x = (gameSystem._katamuki_key_work._katamuki_key_move_spd.y = (gameSystem._katamuki_key_work._katamuki_key_move_spd.z = 0f));
		gameSystem._katamuki_key_work._katamuki_power_right_left = 0;
		gameSystem._katamuki_key_work._katamuki_power_up_down = 0;
		// With sensor_data_in at 0, this pass only clears the tilt key bits.
		this.sys_katamui_sensor_ctrl();
	}

	/// <summary>
	/// Returns Mathf.Atan2(ex - sx, ey) in radians, between -π and π. Every caller here passes 0, 0
	/// for the start point, so the result is Atan2(ex, ey).
	/// </summary>
	public float line_rad_get(int sx, int sy, int ex, int ey)
	{
		sx = ex - sx;
		sy = ey - sy;
		return Mathf.Atan2((float)sx, (float)ey);
	}

	/// <summary>
	/// Turns a tilt vector into three whole degrees from 0 to 359. The components are scaled by
	/// 1000 and truncated first, so changes below 0.001 are lost.
	/// </summary>
	public void sys_katamuki_deg_calc(gameSystem.KATAMUKI katamuki, short[] degxyz)
	{
		int ix = (int)(katamuki.x * 1000f);
		int iy = (int)(katamuki.y * 1000f);
		int iz = (int)(katamuki.z * 1000f);
		int sign;
		if (iy < 0)
		{
			sign = -1;
		}
		else
		{
			sign = 1;
		}
		// The first angle compares x with the length of the x–z part, signed by y. Example: x 0.5,
		// y -0.2, z 0 gives 500 against -500, so Atan2 is 135°, and adding 180 gives 315.
		degxyz[0] = (short)(this.line_rad_get(0, 0, ix, (int)((float)sign * Mathf.Sqrt((float)(ix * ix + iz * iz)))) * 180f / 3.141592f);
		degxyz[0] += 180;
		while (degxyz[0] < 0)
		{
			degxyz[0] = (short)((int)degxyz[0] + 360);
		}
		// Adding 180 moves Atan2's -180 to 180 range into 0 to 360, and % 360 folds an exact 360
		// back to 0.
		degxyz[0] = (short)((int)degxyz[0] % 360);
		degxyz[1] = (short)(this.line_rad_get(0, 0, ix, iz) * 180f / 3.141592f);
		degxyz[1] += 180;
		while (degxyz[1] < 0)
		{
			degxyz[1] = (short)((int)degxyz[1] + 360);
		}
		degxyz[1] = (short)((int)degxyz[1] % 360);
		degxyz[2] = (short)(this.line_rad_get(0, 0, iz, iy) * 180f / 3.141592f);
		degxyz[2] += 180;
		while (degxyz[2] < 0)
		{
			degxyz[2] = (short)((int)degxyz[2] + 360);
		}
		degxyz[2] = (short)((int)degxyz[2] % 360);
	}

	/// <summary>
	/// Like sys_katamuki_deg_calc, but the first angle uses y directly instead of the signed x–z
	/// length. The three angles are x against y, x against z, and z against y.
	/// </summary>
	public void sys_katamuki_deg_calc2(gameSystem.KATAMUKI katamuki, short[] degxyz)
	{
		int ix = (int)(katamuki.x * 1000f);
		int iy = (int)(katamuki.y * 1000f);
		int iz = (int)(katamuki.z * 1000f);
		degxyz[0] = (short)(this.line_rad_get(0, 0, ix, iy) * 180f / 3.141592f);
		degxyz[0] += 180;
		while (degxyz[0] < 0)
		{
			degxyz[0] = (short)((int)degxyz[0] + 360);
		}
		degxyz[0] = (short)((int)degxyz[0] % 360);
		degxyz[1] = (short)(this.line_rad_get(0, 0, ix, iz) * 180f / 3.141592f);
		degxyz[1] += 180;
		while (degxyz[1] < 0)
		{
			degxyz[1] = 360;
		}
		degxyz[1] = (short)((int)degxyz[1] % 360);
		degxyz[2] = (short)(this.line_rad_get(0, 0, iz, iy) * 180f / 3.141592f);
		degxyz[2] += 180;
		while (degxyz[2] < 0)
		{
			degxyz[2] = (short)((int)degxyz[2] + 360);
		}
		degxyz[2] = (short)((int)degxyz[2] % 360);
	}

	/// <summary>
	/// Gives the same three angle pairs as sys_katamuki_deg_calc2 (x–y, x–z, z–y), each folded into
	/// 0 to 359.
	/// </summary>
	public void sys_katamuki_nor_deg_calc(gameSystem.KATAMUKI katamuki, short[] degxyz)
	{
		int ix = (int)(katamuki.x * 1000f);
		int iy = (int)(katamuki.y * 1000f);
		int iz = (int)(katamuki.z * 1000f);
		degxyz[0] = (short)(this.line_rad_get(0, 0, ix, iy) * 180f / 3.141592f);
		degxyz[0] += 180;
		while (degxyz[0] < 0)
		{
			degxyz[0] = (short)((int)degxyz[0] + 360);
		}
		degxyz[0] = (short)((int)degxyz[0] % 360);
		degxyz[1] = (short)(this.line_rad_get(0, 0, ix, iz) * 180f / 3.141592f);
		degxyz[1] += 180;
		while (degxyz[1] < 0)
		{
			degxyz[1] = (short)((int)degxyz[1] + 360);
		}
		degxyz[1] = (short)((int)degxyz[1] % 360);
		degxyz[2] = (short)(this.line_rad_get(0, 0, iz, iy) * 180f / 3.141592f);
		degxyz[2] += 180;
		while (degxyz[2] < 0)
		{
			degxyz[2] = (short)((int)degxyz[2] + 360);
		}
		degxyz[2] = (short)((int)degxyz[2] % 360);
	}

	/// <summary>
	/// Returns the signed shortest turn between two angles from 0 to 359, with positive meaning
	/// ddeg lies ahead of sdeg. Examples: (350, 10) gives 20, (10, 350) gives -20, and equal inputs
	/// give 0. A tie, such as (0, 180), returns 180.
	/// </summary>
	public int deg_ofs_calc(int sdeg, int ddeg)
	{
		if (sdeg > ddeg)
		{
			int back = sdeg - ddeg;
			int forward = 360 - sdeg + ddeg;
			if (back < forward)
			{
				return -back;
			}
			return forward;
		}
		else
		{
			int back = sdeg + (360 - ddeg);
			int forward = ddeg - sdeg;
			if (back < forward)
			{
				return -back;
			}
			return forward;
		}
	}

	/// <summary>
	/// Gives the size of the shortest turn between two angles, using the same back and forward
	/// arithmetic as deg_ofs_calc. Example: (350, 10) and (10, 350) both return 20.
	/// </summary>
	public int abs_deg_ofs_calc(int sdeg, int ddeg)
	{
		if (sdeg > ddeg)
		{
			int back = sdeg - ddeg;
			int forward = 360 - sdeg + ddeg;
			if (back < forward)
			{
				if (back < 0)
				{
					return -back;
				}
				return back;
			}
			else
			{
				if (forward < 0)
				{
					return -forward;
				}
				return forward;
			}
		}
		else
		{
			int back = sdeg + (360 - ddeg);
			int forward = ddeg - sdeg;
			if (back < forward)
			{
				if (back < 0)
				{
					return -back;
				}
				return back;
			}
			else
			{
				if (forward < 0)
				{
					return -forward;
				}
				return forward;
			}
		}
	}

	/// <summary>
	/// Re-arms the baseline countdown and marks sensor data absent, so sys_katamui_sensor_ctrl does
	/// nothing until sensor_data_in is set again.
	/// </summary>
	public void sys_katamuki_deg_init()
	{
		gameSystem.sensor_data_in = 0;
		gameSystem._sys_katamuki.x = 9999f;
		gameSystem._sys_katamuki.init_wait = 10;
	}

	/// <summary>
	/// Returns 1 while the baseline countdown is still running, otherwise 0.
	/// </summary>
	public int sys_katamui_sensor_init_chk()
	{
		if (gameSystem._sys_katamuki.init_wait > 0)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Returns 1 only when degx is at most 90 or at least 270, degy is at most 45 or at least 295,
	/// and degz lies from 30 to 70. Otherwise it returns 0.
	/// </summary>
	public int chk_sensor_deg(int degx, int degy, int degz)
	{
		if ((degx <= 90 || degx >= 270) && (degy <= 45 || degy >= 295) && degz >= 30 && degz <= 70)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Runs once per frame. It clears the tilt key bits and then either captures the baseline
	/// during the countdown or turns the offset from the baseline into direction bits.
	/// </summary>
	public void sys_katamui_sensor_ctrl()
	{
		gameSystem._katamuki_key_work._katamuki_key = 0L;
		if (gameSystem.sensor_data_in == 0)
		{
			return;
		}
		short[] degs = new short[3];
		// During the countdown, the current reading becomes the baseline on every frame. The
		// baseline that stays is therefore the reading from the frame on which init_wait drops
		// from 1 to 0.
		if (gameSystem._sys_katamuki.x == 9999f || gameSystem._sys_katamuki.init_wait > 0)
		{
			gameSystem._sys_katamuki = gameSystem._sys_now_katamuki;
			this.sys_katamuki_deg_calc(gameSystem._sys_katamuki, degs);
			gameSystem._katamuki_key_work.base_degx = degs[0];
			gameSystem._katamuki_key_work.base_degy = degs[1];
			gameSystem._katamuki_key_work.base_degz = degs[2];
			this.sys_katamuki_deg_calc(gameSystem._sys_now_katamuki, degs);
			gameSystem._katamuki_key_work.now_degx = degs[0];
			gameSystem._katamuki_key_work.now_degy = degs[1];
			gameSystem._katamuki_key_work.now_degz = degs[2];
			gameSystem._katamuki_key_work.mv_degx = gameSystem._katamuki_key_work.now_degx;
			gameSystem._katamuki_key_work.mv_degy = gameSystem._katamuki_key_work.now_degy;
			gameSystem._katamuki_key_work.mv_degz = gameSystem._katamuki_key_work.now_degz;
			this.sys_katamuki_deg_calc2(gameSystem._sys_now_katamuki, degs);
			gameSystem._katamuki_key_work.nor_degx = degs[0];
			gameSystem._katamuki_key_work.nor_degy = degs[1];
			gameSystem._katamuki_key_work.nor_degz = degs[2];
			this.chk_sensor_deg(gameSystem._katamuki_key_work.nor_degx, gameSystem._katamuki_key_work.nor_degy, gameSystem._katamuki_key_work.nor_degz);
		}
		// With init_wait at 10, the first 10 frames with sensor data only capture and count down.
		// Direction bits start on the next frame.
		if (gameSystem._sys_katamuki.init_wait > 0)
		{
			gameSystem._sys_katamuki.init_wait--;
			return;
		}
		if (gameSystem._sys_katamuki.x != 9999f)
		{
			this.sys_katamuki_deg_calc(gameSystem._sys_now_katamuki, degs);
			gameSystem._katamuki_key_work.now_degx = degs[0];
			gameSystem._katamuki_key_work.now_degy = degs[1];
			gameSystem._katamuki_key_work.now_degz = degs[2];
			// Offsets run from the current angle toward the baseline. Example: now_degz 115 and
			// base_degz 100 give -15, so abs_z is 15.
			int ofs_x = this.deg_ofs_calc((int)gameSystem._katamuki_key_work.now_degx, (int)gameSystem._katamuki_key_work.base_degx);
			int ofs_y = this.deg_ofs_calc((int)gameSystem._katamuki_key_work.now_degy, (int)gameSystem._katamuki_key_work.base_degy);
			int ofs_z = this.deg_ofs_calc((int)gameSystem._katamuki_key_work.now_degz, (int)gameSystem._katamuki_key_work.base_degz);
			int abs_x = ofs_x;
			int abs_z = ofs_z;
			int abs_y = ofs_y;
			if (abs_x < 0)
			{
				abs_x *= -1;
			}
			if (abs_y < 0)
			{
				abs_y *= -1;
			}
			if (abs_z < 0)
			{
				abs_z *= -1;
			}
			gameSystem._katamuki_key_work._katamuki_key = 0L;
			// The z offset drives bits 1 and 8 against the asobiy dead zone. Continuing the
			// example with asobiy 10, -15 sets bit 1 and _katamuki_power_up_down becomes 15. The
			// power fields are only written when their axis passes its threshold.
			if (abs_z >= (int)gameSystem._katamuki_key_work._key_asobiy)
			{
				if (ofs_z < 0)
				{
					gameSystem._katamuki_key_work._katamuki_key |= 1L;
				}
				else
				{
					gameSystem._katamuki_key_work._katamuki_key |= 8L;
				}
				gameSystem._katamuki_key_work._katamuki_power_up_down = (short)abs_z;
			}
			// While bit 1 or 8 is set, the x dead zone grows by 20% (asobix 20 becomes 24), which
			// makes diagonal input harder to trigger.
			int asobi_x = (int)gameSystem._katamuki_key_work._key_asobix;
			if ((gameSystem._katamuki_key_work._katamuki_key & 9L) != 0L)
			{
				asobi_x = asobi_x * 120 / 100;
			}
			// The x offset sets bit 128 when negative and bit 64 when positive, and its size is
			// stored in _katamuki_power_right_left.
			if (abs_x >= asobi_x)
			{
				if (ofs_x < 0)
				{
					gameSystem._katamuki_key_work._katamuki_key |= 128L;
				}
				else
				{
					gameSystem._katamuki_key_work._katamuki_key |= 64L;
				}
				gameSystem._katamuki_key_work._katamuki_power_right_left = (short)abs_x;
			}
		}
		else
		{
			gameSystem._katamuki_key_work._katamuki_key = 0L;
		}
	}

	/// <summary>
	/// Is the handler for proc type 2 buttons. It overwrites gameWork.msg with msg on every event.
	/// For keys 50–53 it also moves the gauge work values to the key's current touch point.
	/// </summary>
	public void key_on_proc(int key_idx, int key_mode)
	{
		string msg = "";
		gameSystem.gameWork.msg = msg;
		int use_gage = 0;
		int gage_idx = 0;
		switch (key_mode)
		{
		case 256:
			// Gauges follow the touch on press (256) and hold (768) only. Release (512) leaves the
			// last values, which the release path of sys_key_req_sub zeroes.
			if (key_idx >= 50 && key_idx <= 53)
			{
				use_gage = 1;
				gage_idx = key_idx - 50;
			}
			break;
		case 512:
			break;
		case 768:
			if (key_idx >= 50 && key_idx <= 53)
			{
				use_gage = 1;
				gage_idx = key_idx - 50;
			}
			break;
		case 1024:
			break;
		}
		// sys_button_set_move[key_idx, 2] holds the latest touch point, which the move and press
		// paths update before calling here.
		if (use_gage != 0)
		{
			this.shared_data.analog_gage_x_w[gage_idx] = gameSystem.sys_button_set_move[key_idx, 2, 0];
			this.shared_data.analog_gage_y_w[gage_idx] = gameSystem.sys_button_set_move[key_idx, 2, 1];
		}
	}

	public void key_on_proc_menu(int key_idx, int key_mode)
	{
	}
}
