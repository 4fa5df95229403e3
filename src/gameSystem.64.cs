/*
 * Turns queued touch events and analog-pad geometry into per-frame key bitmasks, derives press and
 * release triggers and back/menu events from them, and tracks up to three drag regions that report
 * drags, taps on grid cells and flicks. Each frame sys_touch_ctrl replays the buffered touch
 * events, key_ctrl then merges analog direction flags with the key state from sys_key_ctrl, and
 * _key_set and _key_make build the trigger masks in gameLibWork. onKeyEventBack and onKeyEventMenu
 * only queue bits in backKeyTrg and menuKeyTrg, and the next _key_make folds them into joyTrg and
 * clears them. Drag slots are set with drag_area_set or drag_area_set_sub and polled with
 * drag_ctrl. drag_area_reset followed by drag_area_clr drops any slot that was neither set again
 * nor polled in between.
 */
using UnityEngine;

public partial class gameSystem {
private int[] flick_time;
/// <summary>
/// Where each pointer first went down; drag_ctrl tests these against a slot's primary rectangle.
/// </summary>
private int[] first_touch_pos_x;
private int[] first_touch_pos_y;
/// <summary>
/// Primary rectangle per drag slot, already shifted by screen_ofx/screen_ofy in drag_area_set_sub.
/// </summary>
private int[] drag_area_x;
private int[] drag_area_y;
private int[] drag_area_wh;
private int[] drag_area_ht;
/// <summary>
/// Secondary rectangle per slot; drag_ctrl uses it only once a pointer already owns the slot.
/// </summary>
private int[] drag_area_x2;
private int[] drag_area_y2;
private int[] drag_area_wh2;
private int[] drag_area_ht2;
/// <summary>
/// Pointer index that owns each drag slot, or -1 when free.
/// </summary>
private int[] drag_idx;
/// <summary>
/// Frames the owning pointer has been held, capped at 100; drag_ctrl compares it with flick_time to
/// decide whether a release counts as a flick.
/// </summary>
private int[] drag_time;
/// <summary>
/// Tap-grid layout per slot: cell count, columns per row, cell pitch, cell size and grid origin
/// offset.
/// </summary>
private int[] drag_key_area_max;
private int[] drag_key_area_xlen;
private int[] drag_key_area_addx;
private int[] drag_key_area_addy;
private int[] drag_key_area_width;
private int[] drag_key_area_height;
private int[] drag_key_area_ofx;
private int[] drag_key_area_ofy;
/// <summary>
/// Set by drag_area_reset. drag_area_clr drops a slot while this is still 1, and drag_ctrl or
/// drag_area_set_sub clear it back to 0.
/// </summary>
private int[] drag_reset_flg;
private int[] drag_end_x;
private int[] drag_end_y;
/// <summary>
/// Frames drag_ctrl still ignores this slot; init and clr set it to 5.
/// </summary>
private int[] drag_wait;
/// <summary>
/// Absolute start offsets applied by drag_ctrl_start_pos_set, subtracted from flick distances so
/// the shift is not counted as movement.
/// </summary>
private int[] drag_sub_dist_x;
private int[] drag_sub_dist_y;

/// <summary>
/// Maps a touch point relative to an analog pad button into a direction bitmask in shared_data.
/// key_mode 0x100 reads move slot 0 and 0x300 reads move slot 2. 0x200 and 0x400 only clear the
/// analog state. Any other mode changes nothing.
/// </summary>
public void key_on_proc_ana(int key_idx, int key_mode) {
		int pos_mode;
		int mov_add_idx = 0;
		switch (key_mode)
		{
		case 0x100:
			pos_mode = 1;
			mov_add_idx = 0;
			break;
		case 0x200:
		case 0x400:
			this.shared_data.analog_key_dir_flg = 0L;
			this.shared_data.analog_key_dir_flg_old = 0L;
			this.shared_data.analog_key_dir_idx_old = 0;
			pos_mode = 0;
			break;
		case 0x300:
			pos_mode = 2;
			mov_add_idx = 2;
			break;
		default:
			pos_mode = 0;
			break;
		}
		if (pos_mode != 0)
		{
			// Reference point derived from fields 4 to 9 of the button row, e.g. field4=100,
			// field8=10, field6=80 gives 100-10+(80+10)/2=135 for X.
			int paX = (int)(gameSystem.sys_button_key[key_idx, 4] - gameSystem.sys_button_key[key_idx, 8] + (gameSystem.sys_button_key[key_idx, 6] + gameSystem.sys_button_key[key_idx, 8]) / 2L);
			int paY = (int)(gameSystem.sys_button_key[key_idx, 5] - gameSystem.sys_button_key[key_idx, 9] + (gameSystem.sys_button_key[key_idx, 7] + gameSystem.sys_button_key[key_idx, 9]) / 2L);
			int dis_paX = gameSystem.sys_button_set_move[key_idx, mov_add_idx, 0] - paX;
			if (dis_paX < 0)
			{
				dis_paX *= -1;
			}
			int dis_paY = gameSystem.sys_button_set_move[key_idx, mov_add_idx, 1] - paY;
			if (dis_paY < 0)
			{
				dis_paY *= -1;
			}
			int dis_pa = (int)Mathf.Sqrt((float)(dis_paX * dis_paX + dis_paY * dis_paY));
			// The touch counts only while its distance from the reference point is within field 6
			// of the button row; otherwise the analog state is cleared below.
			if (dis_pa >= 0 && dis_pa <= gameSystem.sys_button_key[key_idx, 6])
			{
				int tmp_kay_deg;
				long tmp_key = 0L;
				int div_num;
				// The KEY_DIR_16 save setting chooses the finer banding branch; otherwise four
				// directions are used.
				if (this.gameLibWork.sys_save[gameSystem.KEY_DIR_16] == 0)
				{
					div_num = 4;
				}
				else
				{
					div_num = 8;
				}
				int tmp_lenge = get_distance(paX, paY, gameSystem.sys_button_set_move[key_idx, mov_add_idx, 0], gameSystem.sys_button_set_move[key_idx, mov_add_idx, 1]);
				// Dead zone of 20 (japan) or 22: the last direction code is repeated into both
				// flags, and old_key is cleared so the repeat happens only once.
				if (japan)
				{
					if (tmp_lenge < 20)
					{
						this.shared_data.analog_key_dir_flg = gameSystem.old_key;
						this.shared_data.analog_key_dir_flg_old = gameSystem.old_key;
						gameSystem.old_key = 0L;
						return;
					}
				}
				else if (tmp_lenge < 22)
				{
					this.shared_data.analog_key_dir_flg = gameSystem.old_key;
					this.shared_data.analog_key_dir_flg_old = gameSystem.old_key;
					gameSystem.old_key = 0L;
					return;
				}
				// Angle from search_deg4096; the wrap loops below keep it in 0..4095.
				tmp_kay_deg = search_deg4096(paX, paY, gameSystem.sys_button_set_move[key_idx, mov_add_idx, 0], gameSystem.sys_button_set_move[key_idx, mov_add_idx, 1]);
				this.shared_data.key_deg = tmp_kay_deg;
				gameSystem.gameWork.key_dis = 1000;
				// Four-way: shift by 512, wrap, divide by 1024 and double, so only cases 0, 2, 4
				// and 6 occur. E.g. angle 1000 gives 1512, then 1, then 2, giving code 8.
				if (div_num == 4)
				{
					tmp_kay_deg += 4096 / div_num / 2;
					while (tmp_kay_deg < 0)
					{
						tmp_kay_deg += 4096;
					}
					while (tmp_kay_deg >= 4096)
					{
						tmp_kay_deg -= 4096;
					}
					tmp_kay_deg /= 4096 / div_num;
					if (div_num == 4)
					{
						tmp_kay_deg *= 2;
					}
					switch (tmp_kay_deg)
					{
					// The combined codes are unions of neighbours: 72=64|8, 136=128|8, 129=128|1,
					// 65=64|1.
					case 0:
						tmp_key |= 64L;
						break;
					case 1:
						tmp_key |= 72L;
						break;
					case 2:
						tmp_key |= 8L;
						break;
					case 3:
						tmp_key |= 136L;
						break;
					case 4:
						tmp_key |= 128L;
						break;
					case 5:
						tmp_key |= 129L;
						break;
					case 6:
						tmp_key |= 1L;
						break;
					case 7:
						tmp_key |= 65L;
						break;
					default:
						break;
					}
				}
				else
				{
					// Eight-way banding: shift by half of E_DIR_4DIR, then walk bands that
					// alternate E_DIR_4DIR and E_DIR_8DIR in width. Anything past the seventh band
					// falls to 65, so the ring closes back next to 64.
					int div_8;
					int div_4;
					div_4 = gameSystem.E_DIR_4DIR;
					div_8 = gameSystem.E_DIR_8DIR;
					tmp_kay_deg += div_4 / 2;
					while (tmp_kay_deg < 0)
					{
						tmp_kay_deg += 4096;
					}
					while (tmp_kay_deg >= 4096)
					{
						tmp_kay_deg -= 4096;
					}
					if (tmp_kay_deg < div_4)
					{
						tmp_key |= 64L;
					}
					else if (tmp_kay_deg < div_4 + div_8)
					{
						tmp_key |= 72L;
					}
					else if (tmp_kay_deg < div_4 + div_8 + div_4)
					{
						tmp_key |= 8L;
					}
					else if (tmp_kay_deg < div_4 + div_8 + div_4 + div_8)
					{
						tmp_key |= 136L;
					}
					else if (tmp_kay_deg < div_4 + div_8 + div_4 + div_8 + div_4)
					{
						tmp_key |= 128L;
					}
					else if (tmp_kay_deg < div_4 + div_8 + div_4 + div_8 + div_4 + div_8)
					{
						tmp_key |= 129L;
					}
					else if (tmp_kay_deg < div_4 + div_8 + div_4 + div_8 + div_4 + div_8 + div_4)
					{
						tmp_key |= 1L;
					}
					else
					{
						tmp_key |= 65L;
					}
				}
				// Stored in old_key so the dead-zone path above can repeat it. In the banded
				// branch idx_old receives the shifted angle rather than a band number.
				gameSystem.old_key = tmp_key;
				this.shared_data.analog_key_dir_flg = tmp_key;
				this.shared_data.analog_key_dir_flg_old = tmp_key;
				this.shared_data.analog_key_dir_idx_old = tmp_kay_deg;
				return;
			}
			{
				// Touch outside the pad range: all analog flags are cleared, and idx_old is set to
				// -1.
				if (this.shared_data.analog_key_dir_idx_old != -1)
				{
					this.shared_data.analog_key_dir_flg = this.shared_data.analog_key_dir_flg_old;
				}
				gameSystem.old_key = 0L;
				this.shared_data.analog_key_dir_idx_old = -1;
				this.shared_data.analog_key_dir_flg = 0L;
				this.shared_data.analog_key_dir_flg_old = 0L;
			}
		}
	}

	/// <summary>
	/// Returns 1 if any active pointer slot (old_mv_x not -1) has its old_mv_x2/old_mv_y2 point
	/// inside [sx,ex) by [sy,ey), otherwise 0.
	/// </summary>
	private int last_move_chk(int sx, int sy, int ex, int ey) {
		int res = 0;
		for (int i = 0; i < 3; ++i)
		{
			if (this.old_mv_x [i] != -1 && sx <= this.old_mv_x2 [i] && ex > this.old_mv_x2 [i] && sy <= this.old_mv_y2 [i] && ey > this.old_mv_y2 [i])
			{
				return 1;
			}
		}
		return res;
	}

	/// <summary>
	/// Picks a pointer slot for a touch at x,y. (0,0) yields -1. The first active slot within
	/// ofs+ofs_add on both axes is returned at once. Otherwise the nearest active slot by |dx|+|dy|
	/// wins, unless ofs is nonzero and a free slot exists, in which case the first free slot is
	/// returned.
	/// </summary>
	private int getPointerId(int x, int y, int ofs, int ofs_add) {
		if (x == 0 && y == 0)
		{
			return -1;
		}
		int pa = 9999;
		int res = -1;
		int nullNo = -1;
		int ofs_range = ofs + ofs_add;
		for (int i = 0; i < 3; ++i)
		{
			if (this.old_mv_x [i] == -1)
			{
				if (nullNo == -1)
				{
					nullNo = i;
				}
			}
			else
			{
				int ax = this.old_mv_x [i] - x;
				if (ax < 0)
				{
					ax *= -1;
				}
				int ay = this.old_mv_y [i] - y;
				if (ay < 0)
				{
					ay *= -1;
				}
				if (ax <= ofs_range && ay <= ofs_range)
				{
					return i;
				}
				int tp = ax + ay;
				if (pa > tp)
				{
					res = i;
					pa = tp;
				}
			}
		}
		if (ofs == 0)
		{
			return res;
		}
		if (nullNo == -1)
		{
			return res;
		}
		return nullNo;
	}

	/// <summary>
	/// Swaps the two touch event buffers so new events go to the other buffer while this one is
	/// replayed. Each entry holds a type (0 on, 1 move, 2 off) and x, y.
	/// </summary>
	private void sys_touch_ctrl() {
		gameSystem.old_ev_time += 1L;
		gameSystem.key_up_down_flg = 0;
		this.key_ctrl_move_flg = 1;
		gameSystem.sys_touch_now_idx = gameSystem.sys_touch_swap;
		gameSystem.sys_touch_swap = (gameSystem.sys_touch_swap + 1 & 1);
		// The counts of the buffer that is now being written start from zero.
		gameSystem.sys_touch_on_cnt [gameSystem.sys_touch_swap] = 0;
		gameSystem.sys_touch_off_cnt [gameSystem.sys_touch_swap] = 0;
		gameSystem.in_key_work = (gameSystem.out_key_work = 0L);
		gameSystem.key_reset_buff_idx = 0;
		int j = 0;
		while (j < gameSystem.sys_touch_on_cnt [gameSystem.sys_touch_now_idx])
		{
			if (gameSystem.sys_touch_on_buff [gameSystem.sys_touch_now_idx, j, 0] == 0)
			{
				sys_key_button_on(gameSystem.sys_touch_on_buff [gameSystem.sys_touch_now_idx, j, 1], gameSystem.sys_touch_on_buff [gameSystem.sys_touch_now_idx, j, 2], 1);
			}
			else if (gameSystem.sys_touch_on_buff [gameSystem.sys_touch_now_idx, j, 0] == 1)
			{
				sys_key_button_move(gameSystem.sys_touch_on_buff [gameSystem.sys_touch_now_idx, j, 1], gameSystem.sys_touch_on_buff [gameSystem.sys_touch_now_idx, j, 2], 1);
			}
			else if (gameSystem.sys_touch_on_buff [gameSystem.sys_touch_now_idx, j, 0] == 2)
			{
				sys_key_button_off(gameSystem.sys_touch_on_buff [gameSystem.sys_touch_now_idx, j, 1], gameSystem.sys_touch_on_buff [gameSystem.sys_touch_now_idx, j, 2], 1);
			}
			j++;
		}
		// If button 49 is placed and no active pointer's point lies inside its rectangle while an
		// analog direction is still set, the analog state and both sys_on_key_buff entries are
		// cleared.
		if (gameSystem.sys_button_key [49, 4] != -1L)
		{
			int px = (int)gameSystem.sys_button_key [49, 4];
			int py = (int)gameSystem.sys_button_key [49, 5];
			int ex = px + (int)gameSystem.sys_button_key [49, 6];
			int ey = py + (int)gameSystem.sys_button_key [49, 7];
			int flg = this.last_move_chk(px, py, ex, ey);
			if (flg == -1 || (flg == 0 && this.shared_data.analog_key_dir_flg != 0L))
			{
				this.shared_data.analog_key_dir_flg = 0L;
				this.shared_data.analog_key_dir_flg_old = 0L;
				this.shared_data.analog_key_dir_idx_old = 0;
				for (j = 0; j < 2; j++)
				{
					gameSystem.sys_on_key_buff [j] = 0L;
				}
			}
		}
		this.key_ctrl_move_flg = 0;
	}

	/// <summary>
	/// Tests bit 256 of up_key, the same bit onKeyEventBack queues for menu_return slot 0.
	/// </summary>
	private bool isTapReturn() {
		return this.isTapButton(256L);
	}

	private bool isTapMenu() {
		long menuKey = 70368744161280L;
		return this.isTapButton(menuKey);
	}

	/// <summary>
	/// True when any bit of key is set in this frame's up_key.
	/// </summary>
	private bool isTapButton(long key) {
		bool res = false;
		if ((gameSystem.gameWork.up_key & key) != 0L)
		{
			res = true;
		}
		return res;
	}

	/// <summary>
	/// Per-frame key update. It maps soft-key labels to menu_return/menu_end, merges the analog
	/// direction with sys_key_ctrl's state, and builds triggers through _key_set and _key_make. It
	/// must run after sys_touch_ctrl has updated the analog flags.
	/// </summary>
	private void key_ctrl() {
		this.shared_data.analog_gage_y = this.shared_data.analog_gage_y_w [0];
		this.gameLibWork.menu_return [0] = (this.gameLibWork.menu_return [1] = 0);
		this.gameLibWork.menu_end [0] = (this.gameLibWork.menu_end [1] = 0);
		if (this.gameLibWork.soft_label [0] != null)
		{
			// Slot 0 treats sftKeyTbl[3] or [4] as return; slot 1 checks only sftKeyTbl[3].
			if (this.gameLibWork.soft_label [0] == gameSystem.sftKeyTbl [3] || this.gameLibWork.soft_label [0] == gameSystem.sftKeyTbl [4])
			{
				this.gameLibWork.menu_return [0] = 1;
			}
			if (this.gameLibWork.soft_label [0] == gameSystem.sftKeyTbl [1])
			{
				this.gameLibWork.menu_end [0] = 1;
			}
			if (this.gameLibWork.soft_label [0] == "BACK")
			{
				this.gameLibWork.menu_return [0] = 1;
			}
			if (this.gameLibWork.soft_label [0] == "EXIT")
			{
				this.gameLibWork.menu_end [0] = 1;
			}
		}
		if (this.gameLibWork.soft_label [1] != null)
		{
			if (this.gameLibWork.soft_label [1] == gameSystem.sftKeyTbl [3])
			{
				this.gameLibWork.menu_return [1] = 1;
			}
			if (this.gameLibWork.soft_label [1] == gameSystem.sftKeyTbl [1])
			{
				this.gameLibWork.menu_end [1] = 1;
			}
			if (this.gameLibWork.soft_label [1] == "BACK")
			{
				this.gameLibWork.menu_return [1] = 1;
			}
			if (this.gameLibWork.soft_label [1] == "EXIT")
			{
				this.gameLibWork.menu_end [1] = 1;
			}
		}
		int moveIdx = sys_key_buff_idx_chg();
		if (chk_key_req_ana() == 0)
		{
			this.shared_data.analog_key_dir_flg = 0L;
		}
		sys_katamui_sensor_ctrl();
		gameSystem.gameWork.key = this.shared_data.analog_key_dir_flg;
		// Saves last frame's trigger mask before _key_make overwrites joyTrg.
		this.gameLibWork.joyOldOffTrg = this.gameLibWork.joyTrg;
		long now_key;
		long up_key;
		// A result of -1 from sys_key_ctrl blanks every key and trigger for this frame.
		if ((now_key = sys_key_ctrl(moveIdx, out up_key)) == -1L)
		{
			this.shared_data.analog_key_dir_flg = 0L;
			gameSystem.gameWork.key = 0L;
			gameSystem.gameWork.key_trg = 0L;
			this.gameLibWork.joyTrg = 0L;
			this.gameLibWork.joyNowTrg = 0L;
			now_key = (up_key = 0L);
		}
		gameSystem.gameWork.key |= now_key;
		gameSystem.gameWork.up_key = up_key;
		this._key_set(this.gameLibWork, gameSystem.gameWork.key, gameSystem.gameWork.up_key);
		this._key_make(this.gameLibWork);
		gameSystem.gameWork.key_trg = this.gameLibWork.joyTrg;
		if (this.shared_data.not_sel_cnt > 0)
		{
			this.shared_data.not_sel_cnt--;
		}
		// 201 is 128|64|8|1, the four single direction bits, so any held direction discards the
		// remembered analog code.
		if ((this.gameLibWork.joy & 201L) != 0L)
		{
			gameSystem.old_key = 0L;
		}
	}

	/// <summary>
	/// Shifts the previous joy into joyKeyOld and stores this frame's held and released masks.
	/// </summary>
	public void _key_set(gameSystem.GameLib app, long now_key, long up_key) {
		app.joyKeyOld = app.joy;
		app.joy = now_key;
		app.joyOffTrg = up_key;
	}

	/// <summary>
	/// Builds trigger masks from joy, which _key_set must have stored first. joyNowTrg gets the
	/// press edge (bits newly set since joyOld). joyTrg becomes bits released this frame that are
	/// still in joy, plus any queued back/menu triggers, which are consumed here.
	/// </summary>
	public void _key_make(gameSystem.GameLib app) {
		long w = app.joy;
		app.joyTrg = ((w ^ app.joyOld) & w);
		app.joyAdd = (w | app.joyOld);
		app.joyAddTrg = ((app.joyAdd ^ app.joyAddOld) & app.joyAdd);
		// backKeyOnFlg is 1 only when a back trigger is pending and onKeyEventBack ran since the
		// last call; the pad flag is then reset.
		gameSystem.backKeyOnFlg = 0;
		if (gameSystem.backKeyTrg != 0L && gameSystem.backKeyPadFlg != 0)
		{
			gameSystem.backKeyOnFlg = 1;
		}
		gameSystem.backKeyPadFlg = 0;
		app.joyNowTrg = app.joyTrg;
		app.joyTrg = (app.joyOffTrg & app.joy);
		app.joyTrg |= gameSystem.backKeyTrg;
		gameSystem.backKeyTrg = 0L;
		app.joyTrg |= gameSystem.menuKeyTrg;
		gameSystem.menuKeyTrg = 0L;
		// joyJustTrg keeps the trigger mask before the suppression below.
		app.joyJustTrg = app.joyTrg;
		// While a not_flip counter is nonzero, input is blanked and joy_wait is set to 2. After
		// that, input is blanked while joy_wait, after being decremented, is still above 0, so
		// joy_wait 2 blanks one more frame.
		if (this.gameLibWork.not_flip_cnt != 0 || this.gameLibWork.not_flip_cnt_w != 0)
		{
			app.joyTrg = 0L;
			app.joy = 0L;
			app.joy_wait = 2L;
			app.joyAdd = 0L;
			app.joyAddTrg = 0L;
			app.joyNowTrg = 0L;
		}
		else if (app.joy_wait > 0L)
		{
			app.joy_wait -= 1L;
			if (app.joy_wait > 0L)
			{
				app.joyTrg = 0L;
				app.joy = 0L;
				app.joyAdd = 0L;
				app.joyAddTrg = 0L;
				app.joyNowTrg = 0L;
			}
		}
		app.joyAddOld = app.joyAdd;
		// joyOld takes the unblanked input, so edges are measured against real input even on
		// blanked frames.
		app.joyOld = w;
	}

	/// <summary>
	/// True only when no back event is queued (backKeyChk 0) and neither soft-key slot is a return
	/// key.
	/// </summary>
	public bool isKeyEventBack() {
		if (this.gameLibWork.menu_return [0] == 1)
		{
			return false;
		}
		if (this.gameLibWork.menu_return [1] == 1)
		{
			return false;
		}
		// By && precedence, dialogFlg alone returns false; the menu-selection or clr_save_flg
		// cases return false only when sys_menu_pha is KEY_DIR_13 or KEY_DIR_14.
		if (this.gameLibWork.dialogFlg != 0 || (((this.gameLibWork.mnuFlg & 16) != 0 && this.gameLibWork.selMnu == 1 && this.gameLibWork.selSys == 0) || this.gameLibWork.clr_save_flg != 0) && (this.gameLibWork.sys_menu_pha == gameSystem.KEY_DIR_13 || this.gameLibWork.sys_menu_pha == gameSystem.KEY_DIR_14))
		{
			return false;
		}
		return gameSystem.backKeyChk == 0L;
	}

	/// <summary>
	/// Queues a back trigger for the next _key_make. Checks run in priority order: return soft keys
	/// (bits 256, 512), dialogs (1024), a pending backKeyChk, and with mode 0 the game-end
	/// sequence.
	/// </summary>
	public void onKeyEventBack(int mode) {
		if (this.gameLibWork.scr_flg [137] == 0 && (this.gameLibWork.scr_hensu [254] == 4 || this.gameLibWork.scr_hensu [254] == gameSystem.KEY_DIR_8) && this.gameLibWork.mes_worp_flg == 0 && this.gameLibWork.scr_hensu [437] == 0 && this.gameLibWork.scr_flg [136] == 0)
		{
			return;
		}
		if (this.gameLibWork.menu_open_flg != 0)
		{
			return;
		}
		if (this.gameLibWork.menu_return [0] == 1)
		{
			gameSystem.backKeyTrg |= 256L;
		}
		else if (this.gameLibWork.menu_return [1] == 1)
		{
			gameSystem.backKeyTrg |= 512L;
		}
		else if (this.gameLibWork.dialogFlg != 0 || this.gameLibWork.ret_sel_flg != 0)
		{
			gameSystem.backKeyTrg |= 1024L;
		}
		else if (gameSystem.backKeyChk != 0L)
		{
			gameSystem.backKeyTrg |= gameSystem.backKeyChk;
			gameSystem.backKeyChk = 0L;
		}
		else if (mode == 0)
		{
			// First back press with back enabled starts game end (flag 1) and blanks input through
			// joy_wait 3 and not_flip_cnt 1. A flag above 2, other than 5, becomes 4 and, from
			// phase 7, resets keys and cursor and returns to phase 6.
			if (this.gameLibWork.game_end_flg == 0 && this.back_enable_flg != 0)
			{
				this.gameLibWork.game_end_flg = 1;
				this.gameLibWork.joy_wait = 3L;
				this.gameLibWork.not_flip_cnt = 1;
			}
			else if (this.gameLibWork.game_end_flg > 2 && this.gameLibWork.game_end_flg != 5)
			{
				this.gameLibWork.game_end_flg = 4;
				if (this.gameLibWork.gamPha == 7)
				{
					sys_key_work_init();
					check_dem_key_csr_pos_set(this.gameLibWork.selNum, -1);
					this.gameLibWork.gamPha = 6;
				}
			}
			// Sound 24 plays only when game_end_flg is above 1, so the first press at flag 0 is
			// silent.
			if (this.gameLibWork.game_end_flg > 1)
			{
				snd_req_sub(this.gameLibWork, 24, 1);
			}
		}
		gameSystem.backKeyPadFlg = 1;
	}

	/// <summary>
	/// Moves a pending menu event into menuKeyTrg; _key_make adds it to joyTrg and clears it.
	/// </summary>
	public void onKeyEventMenu() {
		if (this.shared_data.menuKeyChk != 0L)
		{
			gameSystem.menuKeyTrg |= this.shared_data.menuKeyChk;
			this.shared_data.menuKeyChk = 0L;
		}
	}

	/// <summary>
	/// Fully resets all three drag slots, including the set flag; each slot then waits 5 polls
	/// before drag_ctrl acts.
	/// </summary>
	public void drag_area_init() {
		for (int i = 0; i < 3; i++)
		{
			this.drag_set_flg[i] = 0;
			this.drag_reset_flg[i] = 0;
			this.drag_start_x[i] = -1;
			this.drag_start_y[i] = -1;
			this.drag_end_x[i] = -1;
			this.drag_end_y[i] = -1;
			this.drag_idx[i] = -1;
			this.drag_mode[i] = 0;
			this.drag_time[i] = 0;
			this.drag_key_area_max[i] = 0;
			this.drag_wait[i] = 5;
			this.drag_sub_dist_x[i] = 0;
			this.drag_sub_dist_y[i] = 0;
		}
	}

	public void drag_area_reset() {
		for (int i = 0; i < 3; i++)
		{
			this.drag_reset_flg[i] = 1;
		}
	}

	/// <summary>
	/// Clears pointer tracking for slots that are set and still marked by drag_area_reset. The area
	/// geometry stays, but drag_set_flg 0 makes drag_ctrl return 0.
	/// </summary>
	public void drag_area_clr() {
		for (int i = 0; i < 3; i++)
		{
			if (this.drag_set_flg[i] == 1 && this.drag_reset_flg[i] == 1)
			{
				this.drag_set_flg[i] = 0;
				this.drag_start_x[i] = -1;
				this.drag_start_y[i] = -1;
				this.drag_end_x[i] = -1;
				this.drag_end_y[i] = -1;
				this.drag_idx[i] = -1;
				this.drag_mode[i] = 0;
				this.drag_time[i] = 0;
				this.drag_key_area_max[i] = 0;
				this.drag_wait[i] = 5;
				this.drag_sub_dist_x[i] = 0;
				this.drag_sub_dist_y[i] = 0;
			}
		}
	}

	public void drag_ctrl_wait_set(int drag_id, int wait) {
		this.drag_wait [drag_id] = wait;
	}

	/// <summary>
	/// While a drag is in progress, rebases the start point on a newly pressed pointer in the
	/// slot's primary rectangle, shifted by ofx/ofy.
	/// </summary>
	public void drag_ctrl_start_pos_set(int drag_id, int ofx, int ofy) {
		if (this.drag_start_x [drag_id] != -1)
		{
			int i = 0;
			int wX = this.drag_area_x [drag_id];
			int wY = this.drag_area_y [drag_id];
			int wW = this.drag_area_wh [drag_id];
			int wH = this.drag_area_ht [drag_id];
			while (i < 3)
			{
				if (this.touch_pos_x [i] != -1 && this.last_touch_pos_x [i] == -1 && (this.drag_idx [drag_id] == -1 || this.drag_idx [drag_id] == i) && this.drag_idx [drag_id] != -1 && this.touch_pos_x [i] > wX && this.touch_pos_x [i] < wX + wW && this.touch_pos_y [i] > wY && this.touch_pos_y [i] < wY + wH)
				{
					break;
				}
				i++;
			}
			if (i < 3)
			{
				this.drag_start_x [drag_id] = this.touch_pos_x [i] + ofx;
				this.drag_start_y [drag_id] = this.touch_pos_y [i] + ofy;
				this.drag_sub_dist_x [drag_id] = 0;
				this.drag_sub_dist_y [drag_id] = 0;
				// A shift of at least 5 puts the slot straight into drag mode 1, and the absolute
				// offsets are stored so flick measurement later ignores them.
				if (ofx != 0 || ofy != 0)
				{
					if (get_distance(this.drag_start_x [drag_id], this.drag_start_y [drag_id], this.touch_pos_x [i], this.touch_pos_y [i]) >= 5)
					{
						this.drag_mode [drag_id] = 1;
						this.drag_sub_dist_x [drag_id] = ofx;
						if (this.drag_sub_dist_x [drag_id] < 0)
						{
							this.drag_sub_dist_x [drag_id] *= -1;
						}
						this.drag_sub_dist_y [drag_id] = ofy;
						if (this.drag_sub_dist_y [drag_id] < 0)
						{
							this.drag_sub_dist_y [drag_id] *= -1;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Same as drag_area_set_sub with the secondary rectangle equal to the primary one.
	/// </summary>
	public void drag_area_set(int drag_id, int x, int y, int wh, int ht, int key_area_ofx, int key_area_ofy, int key_area_max, int key_area_xlen, int key_area_width, int key_area_height, int key_area_addx, int key_area_addy) {
		this.drag_area_set_sub(drag_id, x, y, wh, ht, x, y, wh, ht, key_area_ofx, key_area_ofy, key_area_max, key_area_xlen, key_area_width, key_area_height, key_area_addx, key_area_addy);
	}

	public void drag_area_set_sub(int drag_id, int x, int y, int wh, int ht, int x2, int y2, int wh2, int ht2, int key_area_ofx, int key_area_ofy, int key_area_max, int key_area_xlen, int key_area_width, int key_area_height, int key_area_addx, int key_area_addy) {
		this.drag_set_flg [drag_id] = 1;
		this.drag_reset_flg [drag_id] = 0;
		this.drag_area_x [drag_id] = x + this.screen_ofx;
		this.drag_area_y [drag_id] = y + this.screen_ofy;
		this.drag_area_wh [drag_id] = wh;
		this.drag_area_ht [drag_id] = ht;
		this.drag_area_x2 [drag_id] = x2 + this.screen_ofx;
		this.drag_area_y2 [drag_id] = y2 + this.screen_ofy;
		this.drag_area_wh2 [drag_id] = wh2;
		this.drag_area_ht2 [drag_id] = ht2;
		this.drag_key_area_max [drag_id] = key_area_max;
		this.drag_key_area_xlen [drag_id] = key_area_xlen;
		this.drag_key_area_addx [drag_id] = key_area_addx;
		this.drag_key_area_addy [drag_id] = key_area_addy;
		this.drag_key_area_width [drag_id] = key_area_width;
		this.drag_key_area_height [drag_id] = key_area_height;
		this.drag_key_area_ofx [drag_id] = key_area_ofx;
		this.drag_key_area_ofy [drag_id] = key_area_ofy;
	}

	/// <summary>
	/// Polls one drag slot. It returns 0 when unset, waiting or idle, 19 on a held direction key,
	/// drag_mode (0 or 1) while a pointer holds the slot, and KEY_DIR_4, a flick code or 0 on
	/// release. The out values give the movement since start and the position relative to the area.
	/// </summary>
	public int drag_ctrl(int drag_id, out int move_add_pos_x, out int move_add_pos_y, out int key_on_area, out int move_ofs_x, out int move_ofs_y, bool flick_on, int flick_time, int dist) {
		move_add_pos_x = 0;
		move_add_pos_y = 0;
		key_on_area = -1;
		move_ofs_x = -1;
		move_ofs_y = -1;
		if (this.drag_set_flg [drag_id] == 0)
		{
			return 0;
		}
		if (this.drag_wait [drag_id] > 0)
		{
			this.drag_wait [drag_id]--;
			return 0;
		}
		int wX = this.drag_area_x [drag_id];
		int wY = this.drag_area_y [drag_id];
		int wW = this.drag_area_wh [drag_id];
		int wH = this.drag_area_ht [drag_id];
		int wX2 = this.drag_area_x2 [drag_id];
		int wY2 = this.drag_area_y2 [drag_id];
		int wW2 = this.drag_area_wh2 [drag_id];
		int wH2 = this.drag_area_ht2 [drag_id];
		// Polling marks the slot as in use, so the next drag_area_clr keeps it.
		this.drag_reset_flg [drag_id] = 0;
		if ((this.gameLibWork.joy & 201L) != 0L)
		{
			this.drag_start_x [drag_id] = -1;
			this.drag_start_y [drag_id] = -1;
			this.drag_idx [drag_id] = -1;
			this.drag_mode [drag_id] = 0;
			this.drag_time [drag_id] = 0;
			return 19;
		}
		int i = 0;
		// A pointer qualifies when it is valid, its last_touch_pos_x is -1 and it is free or owned
		// by this slot. It must also have first touched inside the primary rectangle, or already
		// own the slot and be inside the secondary one; bounds are strict.
		while (i < 3)
		{
			if (this.touch_pos_x [i] != -1 && this.last_touch_pos_x [i] == -1 && (this.drag_idx [drag_id] == -1 || this.drag_idx [drag_id] == i) && ((this.first_touch_pos_x [i] > wX && this.first_touch_pos_x [i] < wX + wW && this.first_touch_pos_y [i] > wY && this.first_touch_pos_y [i] < wY + wH) || (this.drag_idx [drag_id] != -1 && this.touch_pos_x [i] > wX2 && this.touch_pos_x [i] < wX2 + wW2 && this.touch_pos_y [i] > wY2 && this.touch_pos_y [i] < wY2 + wH2)))
			{
				break;
			}
			i++;
		}
		int result = 0;
		if (i < 3)
		{
			this.drag_idx [drag_id] = i;
			if (this.drag_time [drag_id] < 100)
			{
				this.drag_time [drag_id]++;
			}
			int x = this.touch_pos_x [i];
			int y = this.touch_pos_y [i];
			this.drag_end_x [drag_id] = x;
			this.drag_end_y [drag_id] = y;
			move_ofs_x = x - wX;
			move_ofs_y = y - wY;
			if (this.drag_start_x [drag_id] == -1)
			{
				this.drag_start_x [drag_id] = x;
				this.drag_start_y [drag_id] = y;
			}
			else
			{
				move_add_pos_x = x - this.drag_start_x [drag_id];
				move_add_pos_y = y - this.drag_start_y [drag_id];
				// Movement stays 0 until the pointer is at least dist from the start, then mode 1
				// locks in for the rest of the drag.
				if (this.drag_mode [drag_id] == 0)
				{
					if (get_distance(this.drag_start_x [drag_id], this.drag_start_y [drag_id], x, y) >= dist)
					{
						this.drag_mode [drag_id] = 1;
					}
					else
					{
						move_add_pos_x = 0;
						move_add_pos_y = 0;
					}
				}
			}
			result = this.drag_mode [drag_id];
		}
		else
		{
			// Release without leaving mode 0 is a tap. Its end point is hit-tested against the key
			// grid: cell j is column j % xlen and row j / xlen, e.g. xlen 3 and j 4 gives column
			// 1, row 1, at origin plus 1*addx, 1*addy.
			if (this.drag_mode [drag_id] == 0 && this.drag_start_x [drag_id] != -1)
			{
				move_ofs_x = this.drag_end_x [drag_id] - wX;
				move_ofs_y = this.drag_end_y [drag_id] - wY;
				if (this.drag_key_area_max [drag_id] > 0)
				{
					wX += this.drag_key_area_ofx [drag_id];
					wY += this.drag_key_area_ofy [drag_id];
					int j = 0;
					int max = this.drag_key_area_max [drag_id];
					while (j < max)
					{
						if (this.drag_end_x [drag_id] > wX + j % this.drag_key_area_xlen [drag_id] * this.drag_key_area_addx [drag_id] && this.drag_end_x [drag_id] < wX + j % this.drag_key_area_xlen [drag_id] * this.drag_key_area_addx [drag_id] + this.drag_key_area_width [drag_id] && this.drag_end_y [drag_id] > wY + j / this.drag_key_area_xlen [drag_id] * this.drag_key_area_addy [drag_id] && this.drag_end_y [drag_id] < wY + j / this.drag_key_area_xlen [drag_id] * this.drag_key_area_addy [drag_id] + this.drag_key_area_height [drag_id])
						{
							key_on_area = j;
							break;
						}
						j++;
					}
					if (key_on_area >= 0)
					{
						result = gameSystem.KEY_DIR_4;
					}
				}
			}
			else if (flick_on && this.drag_time [drag_id] < flick_time && this.drag_mode [drag_id] == 1)
			{
				int j;
				for (j = 0; j < 3; j++)
				{
					if (this.last_touch_pos_x [j] != -1 && this.drag_idx [drag_id] == j)
					{
						break;
					}
				}
				if (j < 3)
				{
					int key_start_x = this.drag_start_x [drag_id] - this.last_touch_pos_x [j];
					if (key_start_x < 0)
					{
						key_start_x *= -1;
					}
					int key_start_y = this.drag_start_y [drag_id] - this.last_touch_pos_y [j];
					if (key_start_y < 0)
					{
						key_start_y *= -1;
					}
					if (this.drag_sub_dist_x [drag_id] != 0)
					{
						key_start_x -= this.drag_sub_dist_x [drag_id];
					}
					if (this.drag_sub_dist_y [drag_id] != 0)
					{
						key_start_y -= this.drag_sub_dist_y [drag_id];
					}
					if (key_start_x > 20 || key_start_y > 20)
					{
						// X flick base is 10, or 2 when the last X is greater than the start. Y
						// base is 6, or 14 likewise. Add 3 above 100, 2 above 70, 1 above 30. E.g.
						// start 200, last 320 gives 120, so the result is 2+3=5.
						if (key_start_x >= key_start_y)
						{
							result = 10;
							if (this.drag_start_x [drag_id] - this.last_touch_pos_x [j] < 0)
							{
								result = 2;
							}
							if (key_start_x > 100)
							{
								result += 3;
							}
							else if (key_start_x > 70)
							{
								result += 2;
							}
							else if (key_start_x > 30)
							{
								result++;
							}
						}
						else
						{
							result = 6;
							if (this.drag_start_y [drag_id] - this.last_touch_pos_y [j] < 0)
							{
								result = 14;
							}
							if (key_start_y > 100)
							{
								result += 3;
							}
							else if (key_start_y > 70)
							{
								result += 2;
							}
							else if (key_start_y > 30)
							{
								result++;
							}
						}
					}
				}
				move_add_pos_x = this.drag_end_x [drag_id] - this.drag_start_x [drag_id];
				move_add_pos_y = this.drag_end_y [drag_id] - this.drag_start_y [drag_id];
			}
			else if (this.drag_mode [drag_id] == 1)
			{
				move_add_pos_x = this.drag_end_x [drag_id] - this.drag_start_x [drag_id];
				move_add_pos_y = this.drag_end_y [drag_id] - this.drag_start_y [drag_id];
				move_ofs_x = this.drag_end_x [drag_id] - wX;
				move_ofs_y = this.drag_end_y [drag_id] - wY;
			}
			// Every release frees the pointer and resets start, mode and timers, but keeps the
			// area so the slot can be reused.
			this.drag_idx [drag_id] = -1;
			this.drag_time [drag_id] = 0;
			this.drag_start_x [drag_id] = -1;
			this.drag_start_y [drag_id] = -1;
			this.drag_sub_dist_x [drag_id] = 0;
			this.drag_sub_dist_y [drag_id] = 0;
			this.drag_mode [drag_id] = 0;
		}
		return result;
	}

	/// <summary>
	/// Stores list layout for a drag button (dsp_max goes to drag_btn_gyo) and zeroes its state,
	/// speed, hosei and position fields.
	/// </summary>
	private void drag_button_init(int drag_id, int mode, int width, int height, int list_all_num, int dsp_max, int retu, int idx) {
		this.drag_btn_mode [drag_id] = mode;
		this.drag_btn_width [drag_id] = width;
		this.drag_btn_height [drag_id] = height;
		this.drag_btn_list_all_num [drag_id] = list_all_num;
		this.drag_btn_retu [drag_id] = retu;
		this.drag_btn_gyo [drag_id] = dsp_max;
		this.drag_btn_stat [drag_id] = 0;
		this.drag_btn_idx [drag_id] = idx;
		this.drag_btn_add_idx [drag_id] = 0;
		this.drag_btn_spdx [drag_id] = 0;
		this.drag_btn_spdy [drag_id] = 0;
		this.drag_btn_addx [drag_id] = 0;
		this.drag_btn_addy [drag_id] = 0;
		this.drag_btn_hoseix [drag_id] = 0;
		this.drag_btn_hoseiy [drag_id] = 0;
		this.drag_btn_hosei_addx [drag_id] = 0;
		this.drag_btn_hosei_addy [drag_id] = 0;
		this.drag_btn_add_posx [drag_id] = 0;
		this.drag_btn_add_posy [drag_id] = 0;
	}

	/// <summary>
	/// Moves drag_btn_idx to list_start only while the slot is set and fully at rest: stat 0 and
	/// every spd and hosei field 0.
	/// </summary>
	private void drag_button_idx_chk(int drag_id, int list_start) {
		if (this.drag_set_flg [drag_id] != 0)
		{
			if (this.drag_btn_stat [drag_id] == 0 && this.drag_btn_spdx [drag_id] == 0 && this.drag_btn_spdy [drag_id] == 0 && this.drag_btn_hoseix [drag_id] == 0 && this.drag_btn_hoseiy [drag_id] == 0 && list_start != this.drag_btn_idx [drag_id])
			{
				this.drag_btn_idx [drag_id] = list_start;
			}
		}
	}

	/// <summary>
	/// Returns 1 when the slot is set and either stat is neither 0 nor KEY_DIR_4 or any spd or
	/// hosei field is nonzero; otherwise 0.
	/// </summary>
	private int drag_button_stat_chk(int drag_id) {
		int retFlg = 0;
		if (this.drag_set_flg [drag_id] == 0)
		{
			return 0;
		}
		if ((this.drag_btn_stat [drag_id] != 0 && this.drag_btn_stat [drag_id] != gameSystem.KEY_DIR_4) || this.drag_btn_spdx [drag_id] != 0 || this.drag_btn_spdy [drag_id] != 0 || this.drag_btn_hoseix [drag_id] != 0 || this.drag_btn_hoseiy [drag_id] != 0)
		{
			retFlg = 1;
		}
		return retFlg;
	}
}
