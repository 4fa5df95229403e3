using UnityEngine;

public partial class gameSystem
{
	/* バックキー、メニューキー */
	public static long backKeyChk = 0L;
	public static long backKeyTrg = 0L;
	public static long menuKeyTrg = 0L;
	public static int backKeyOnFlg = 0;
	public static int backKeyPadFlg = 0;
	private int back_enable_flg = 0;

	/* タッチボタンの作業 */
	public static long in_key_work = 0L;
	public static long out_key_work = 0L;
	public static int key_reset_buff_idx = 0;
	public static long sys_key_buff_idx = 0L;
	public static int sys_touch_now_idx = 0;
	public static int sys_touch_swap = 0;
	public static int sensor_data_in = 0;
	private int key_ctrl_move_flg = 0;
	private int sys_key_req_num = -1;
	private int sys_key_req_tag = 0;
	private int sys_msg_key_wait_req = 0;
	private int icade_btn_on_cnt = 0;

	/* タッチ位置 */
	private int last_tap_x = -1;
	private int last_tap_y = -1;
	private int flick_end_flg = 0;
	private int pinch_flg = 0;
	private bool double_touch_chk_flg = false;
	private int page_window_touch_id = -1;
	private int page_window_touch_idx = -1;
	private bool nowTapMoveCancelArea = false;
	private int tapCancelAreaX = 0;
	private int tapCancelAreaY = 0;
	private int tapCancelAreaW = 0;
	private int tapCancelAreaH = 0;
	private int mag_trg_flg = 0;
	private int mag_trg_cnt = 0;

	/* 十字キーでのボタン選択 */
	private int dim_key_flg = 0;
	private int sys_key_flg = 0;
	private int sys_key_wait = 0;
	private int sys_menu_csr_add_x = 0;
	private int sys_menu_csr_add_y = 0;
	private int sys_menu_csr_add_x_old = 0;
	private int sys_menu_csr_add_y_old = 0;
	private int sys_menu_csr_select = 0;
	private int check_key_dim_sx = 0;
	private int check_key_dim_sy = 0;
	private int check_key_dim_min_x = 9999;
	private int check_key_dim_min_y = 9999;
	private int check_key_dim_min_idx = -1;
	private int check_dim_key_csr_x = 0;
	private int check_dim_key_csr_y = 0;
	private int check_dim_key_csr_num = -1;
	private int check_dim_key_csr_num_chg_wait = 0;

	/* iCade(パッド) */
	private bool icade_active = false;
	private int icade_btn_num = -1;
	private int icade_btn_num_trg = -1;
	private int icade_cur_snd_ok = 1;
	private int icade_cur_loop_typ = 0;
	// 項目ごとのマス数、sys_saveの格納先、種類(0:OFF/ON 1:ボタン)
	private static sbyte[] icade_opt_idx_cnt = new sbyte[] { 2, 1, 1 };
	private static sbyte[] icade_opt_syssave_idx = new sbyte[] { 101, 102, 103 };
	private static sbyte[] icade_opt_typ_tbl = new sbyte[] { 0, 1, 1 };
	private long chk_real_ana_key = 0L;
	private long pad_key_now = 0L;
	private long pad_key_old = 0L;
	private int key_cnt_time = 0;
	private int pad_cnt_time = 0;

	/* 入力ロック */
	private bool isJoyLock = false;
	private long memJoy = 0L;
	private long memJoyTrg = 0L;
	private long memJoyCnt = 0L;

	/* メニュー関連 */
	private int memSelMnu = 0;
	private bool enableDiscardButton = false;
	private int keyButtonNasuFont = 28;

	/* 特殊キー(強制移動) */
	private long spc_key_data = 0L;

	/* 選択カーソル */
	private int sel_ctrl_mode = 0;

	//----------------------------------------------------
	// 毎フレームのキー処理
	//----------------------------------------------------
	private void key_proc(GameLib app)
	{
		if (waitPadButton > 0)
		{
			waitPadButton--;
			nowWaitPadButton = true;
		}
		else
		{
			nowWaitPadButton = false;
		}
		// 前フレームで登録されなかったボタンを解放して、今フレームの登録を待つ
		sys_key_req_sub(-3, 0, 0, 0, 0, 0, 0, 0, 0);
		sys_key_req_sub(-2, 0, 0, 0, 0, 0, 0, 0, 0);
		touch_event_set();
		sys_touch_ctrl();
		pad_key_set(app);
		key_ctrl();
		key_cnt_make(app);
		if (app.spc_key_on > 0)
		{
			// 強制移動中は方向キーを差し替える
			app.joy = (app.joy & ~DEF_KEY_MOVE) | spc_key_data;
			app.joyCnt = (app.joyCnt & ~DEF_KEY_MOVE) | spc_key_data;
		}
		dim_key_ctrl(app);
	}

	/// <summary>
	/// Reads the engine's touches into the event buffer that sys_touch_ctrl replays, and keeps the
	/// per-touch positions: touch_pos while held, last_touch_pos only on the frame after the lift.
	/// </summary>
	private void touch_event_set()
	{
		int i;
		int[] now_x = new int[3];
		int[] now_y = new int[3];
		int[] phase = new int[3];
		for (i = 0; i < 3; i++)
		{
			now_x[i] = -1;
			now_y[i] = -1;
			phase[i] = -1;
		}
		int num = Input.touchCount;
		// Each finger keeps its slot (its fingerId) while it is down, whatever its place in the list.
		for (i = 0; i < num; i++)
		{
			Touch t = Input.GetTouch(i);
			int f = t.fingerId;
			if (f >= 3)
			{
				continue;
			}
			now_x[f] = (int)t.position.x;
			now_y[f] = Screen.height - (int)t.position.y;
			switch (t.phase)
			{
			case TouchPhase.Began:
				phase[f] = 0;
				break;
			case TouchPhase.Ended:
			case TouchPhase.Canceled:
				phase[f] = 2;
				break;
			default:
				phase[f] = 1;
				break;
			}
		}
		for (i = 0; i < 3; i++)
		{
			int type = phase[i];
			// 押されていなかった指の移動は押下として扱う
			if (type == 1 && touch_pos_x[i] == -1)
			{
				type = 0;
			}
			if (type == -1 && touch_pos_x[i] != -1)
			{
				type = 2;
				now_x[i] = touch_pos_x[i];
				now_y[i] = touch_pos_y[i];
			}
			last_touch_pos_x[i] = -1;
			last_touch_pos_y[i] = -1;
			if (type == -1)
			{
				continue;
			}
			if (type == 1 && now_x[i] == touch_pos_x[i] && now_y[i] == touch_pos_y[i])
			{
				continue;
			}
			int cnt = sys_touch_on_cnt[sys_touch_swap];
			if (cnt < SYS_TOUCH_MAX)
			{
				sys_touch_on_buff[sys_touch_swap, cnt, 0] = type;
				sys_touch_on_buff[sys_touch_swap, cnt, 1] = now_x[i];
				sys_touch_on_buff[sys_touch_swap, cnt, 2] = now_y[i];
				sys_touch_on_cnt[sys_touch_swap]++;
			}
			if (type == 0)
			{
				first_touch_pos_x[i] = now_x[i];
				first_touch_pos_y[i] = now_y[i];
			}
			if (type == 2)
			{
				last_touch_pos_x[i] = now_x[i];
				last_touch_pos_y[i] = now_y[i];
				last_tap_x = now_x[i];
				last_tap_y = now_y[i];
				touch_pos_x[i] = -1;
				touch_pos_y[i] = -1;
				old_mv_x[i] = -1;
				old_mv_y[i] = -1;
			}
			else
			{
				touch_pos_x[i] = now_x[i];
				touch_pos_y[i] = now_y[i];
				old_mv_x[i] = now_x[i];
				old_mv_y[i] = now_y[i];
				old_mv_x2[i] = now_x[i];
				old_mv_y2[i] = now_y[i];
			}
		}
	}

	/// <summary>
	/// Puts the pad (or the keyboard's arrows and WASD, Return and Space) into the soft-key buffers,
	/// so a pad key is held like a touched button and its trigger fires on release. Bits: up 1,
	/// down 8, right 64, left 128, confirm 1024 (_KEY_DIR_SELECT). The back/menu button and the back
	/// keys go to onKeyEventMenu where a screen offers the menu key, else to onKeyEventBack.
	/// </summary>
	private void pad_key_set(GameLib app)
	{
		long key = 0L;
		if (CSteamBridge.IsButton(CSteamBridge.EButton.Up) || Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
		{
			key |= 1L;
		}
		if (CSteamBridge.IsButton(CSteamBridge.EButton.Down) || Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
		{
			key |= 8L;
		}
		if (CSteamBridge.IsButton(CSteamBridge.EButton.Right) || Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
		{
			key |= 64L;
		}
		if (CSteamBridge.IsButton(CSteamBridge.EButton.Left) || Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
		{
			key |= 128L;
		}
		int ok_btn = app.sys_save[102];
		int back_btn = app.sys_save[103];
		if (ok_btn < 4 || ok_btn > 11)
		{
			ok_btn = (int)CSteamBridge.EButton.A;
		}
		if (back_btn < 4 || back_btn > 11)
		{
			back_btn = (int)CSteamBridge.EButton.B;
		}
		if (CSteamBridge.IsButton((CSteamBridge.EButton)ok_btn) || Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.Space))
		{
			key |= _KEY_DIR_SELECT;
		}
		if (CSteamBridge.IsButtonDown((CSteamBridge.EButton)back_btn) || CSteamBridge.IsBackKey())
		{
			// 戻る/メニュー: メニューを開ける画面ではメニュー、ほかは戻る
			if (this.shared_data.menuKeyChk != 0L)
			{
				onKeyEventMenu();
			}
			else
			{
				onKeyEventBack(0);
			}
		}
		// アナログスティック
		chk_real_ana_key = 0L;
		float ax = CSteamBridge.GetAnalogX();
		float ay = CSteamBridge.GetAnalogY();
		if (ay > 0.5f)
		{
			chk_real_ana_key |= 1L;
		}
		else if (ay < -0.5f)
		{
			chk_real_ana_key |= 8L;
		}
		if (ax > 0.5f)
		{
			chk_real_ana_key |= 64L;
		}
		else if (ax < -0.5f)
		{
			chk_real_ana_key |= 128L;
		}
		pad_key_old = pad_key_now;
		pad_key_now = key;
		long on = key & ~pad_key_old;
		long off = pad_key_old & ~key;
		int idx = (int)sys_key_buff_idx;
		if (on != 0L)
		{
			sys_off_key_buff[idx] &= ~on;
			sys_off_key_buff[idx + 1 & 1] &= ~on;
			sys_on_key_buff[idx] |= on;
		}
		if (key != 0L)
		{
			sys_on_key_buff[idx] |= key;
		}
		if (off != 0L)
		{
			sys_on_key_buff[idx] |= off;
			sys_off_key_buff[idx] |= off;
			up_sys_key_buff[0] |= off;
		}
	}

	/// <summary>
	/// joyCnt is the cursor key: set on the press, then repeated every 4 frames after 15 held
	/// frames. joyPad/joyCntPad are the same for the pad alone.
	/// </summary>
	private void key_cnt_make(GameLib app)
	{
		app.joyCnt = app.joyNowTrg;
		if (app.joy != 0L && (app.joy & app.joyKeyOld) == app.joy)
		{
			key_cnt_time++;
			if (key_cnt_time >= 15 && (key_cnt_time - 15) % 4 == 0)
			{
				app.joyCnt |= app.joy;
			}
		}
		else
		{
			key_cnt_time = 0;
		}
		app.joyPad = pad_key_now;
		app.joyCntPad = pad_key_now & ~pad_key_old;
		if (pad_key_now != 0L && pad_key_now == pad_key_old)
		{
			pad_cnt_time++;
			if (pad_cnt_time >= 15 && (pad_cnt_time - 15) % 4 == 0)
			{
				app.joyCntPad |= pad_key_now;
			}
		}
		else
		{
			pad_cnt_time = 0;
		}
	}

	//----------------------------------------------------
	// タッチボタン
	//----------------------------------------------------
	public void sys_key_req(int key_dir, int x, int y, int szx, int szy, int draw_prog, int proc_prog)
	{
		this.sys_key_req_sub(key_dir, x, y, szx, szy, 0, 0, draw_prog, proc_prog);
	}

	public void sys_key_req_num_tag(int num, int tag)
	{
		this.sys_key_req_num = num;
		this.sys_key_req_tag = tag;
	}

	/// <summary>
	/// Frees every button slot and the key buffers, as at start-up or a screen change.
	/// </summary>
	public void sys_key_work_init()
	{
		for (int i = 0; i < 120; i++)
		{
			this.sys_key_release(i);
			sys_button_key[i, KEY_DIR_SC_UP] = -1L;
			sys_req_release_req[i] = 0L;
		}
		this.sys_key_req_init();
		this.key_buf_clear();
		this.dim_key_reset();
		this.check_dim_key_init();
		in_key_work = out_key_work = 0L;
		key_reset_buff_idx = 0;
		gameWork.key = gameWork.key_trg = gameWork.up_key = 0L;
		old_key = 0L;
	}

	public int chk_key_req_ana()
	{
		if (sys_button_key[49, 0] != -1L)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Swaps the double buffer: the touch events of this frame went into the current half, which
	/// is returned for sys_key_ctrl, and new events go into the other half.
	/// </summary>
	public int sys_key_buff_idx_chg()
	{
		int idx = (int)sys_key_buff_idx;
		sys_key_buff_idx = sys_key_buff_idx + 1L & 1L;
		return idx;
	}

	/// <summary>
	/// Returns the keys held or pressed in half idx, and in up_key the buttons whose tap ended
	/// inside them. Keys not released carry over into the other half.
	/// </summary>
	public long sys_key_ctrl(int idx, out long up_key)
	{
		int next = idx + 1 & 1;
		long now_key = sys_on_key_buff[idx];
		sys_on_key_buff[next] |= sys_on_key_buff[idx] & ~sys_off_key_buff[idx];
		sys_on_key_buff[idx] = 0L;
		sys_off_key_buff[idx] = 0L;
		up_key = up_sys_key_buff[0] | up_sys_key_buff[1];
		up_sys_key_buff[0] = 0L;
		up_sys_key_buff[1] = 0L;
		if (this.shared_data.sys_key_req_wait != 0)
		{
			this.shared_data.sys_key_req_wait = 0;
			return -1L;
		}
		return now_key | up_key;
	}

	/// <summary>
	/// Finds the touch slot (0 or 1) for the point: a slot already following a nearby point, else a
	/// free one. Mode 0 only probes and never takes a slot.
	/// </summary>
	public int touch_posi_idx_chk(int x, int y, int mode)
	{
		int i;
		int free = -1;
		int near = -1;
		long near_len = 999999L;
		for (i = 0; i < 2; i++)
		{
			if (touch_posi_work[i, 2] == 0L)
			{
				if (free == -1)
				{
					free = i;
				}
			}
			else
			{
				long dx = touch_posi_work[i, 0] - (long)x;
				long dy = touch_posi_work[i, 1] - (long)y;
				long len = dx * dx + dy * dy;
				if (len < near_len)
				{
					near_len = len;
					near = i;
				}
			}
		}
		int idx = near;
		if (idx == -1 || (free != -1 && near_len > 160L * 160L))
		{
			idx = free;
		}
		if (idx == -1)
		{
			return mode == 0 ? 0 : -1;
		}
		if (mode != 0)
		{
			touch_posi_work[idx, 0] = (long)x;
			touch_posi_work[idx, 1] = (long)y;
			touch_posi_work[idx, 2] = 1L;
			touch_posi_work[idx, 3] = old_ev_time;
			touch_posi_work[idx, 4] = (long)sys_buton_old_posi[idx, 2];
		}
		return idx;
	}

	public void touch_posi_idx_free(int idx)
	{
		touch_posi_work[idx, 0] = -1L;
		touch_posi_work[idx, 1] = -1L;
		touch_posi_work[idx, 2] = 0L;
		touch_posi_work[idx, 3] = 0L;
		touch_posi_work[idx, 4] = -1L;
	}

	public void touch_ctrl_init()
	{
		int i;
		for (i = 0; i < TOUCH_CTRL_MAX; i++)
		{
			this.touch_posi_idx_free(i);
			sys_buton_old_posi[i, 0] = -1;
			sys_buton_old_posi[i, 1] = -1;
			sys_buton_old_posi[i, 2] = -1;
		}
		sys_touch_on_cnt[0] = sys_touch_on_cnt[1] = 0;
		sys_touch_off_cnt[0] = sys_touch_off_cnt[1] = 0;
		this.icade_btn_on_cnt = 0;
		this.flick_end_flg = 0;
	}

	/// <summary>
	/// Forgets the touches in progress, so the next touch starts afresh.
	/// </summary>
	private void touch_pos_clr()
	{
		for (int i = 0; i < 3; i++)
		{
			touch_pos_x[i] = touch_pos_y[i] = -1;
			last_touch_pos_x[i] = last_touch_pos_y[i] = -1;
			first_touch_pos_x[i] = first_touch_pos_y[i] = -1;
		}
	}

	//----------------------------------------------------
	// パッド待ち
	//----------------------------------------------------
	public static void setWaitPadButton(int wait)
	{
		waitPadButton = wait;
		nowWaitPadButton = wait > 0;
	}

	public static bool isWaitPadButton()
	{
		return nowWaitPadButton;
	}

	// ヘルプのキー: ソフトキー番号とキーボードのキー (メニュー F、セーブ E、脱出 R、マップ V、
	// ミニマップ Q、先頭キャラ X、会話履歴 Q、守護石の情報 C、戦闘の逃げる Z)
	private static int[] soft_key_num_tbl = new int[] { 2, KEY_DIR_6, 109, 107, 101, 100, KEY_DIR_27, 103, 6 };
	private static KeyCode[] soft_key_code_tbl = new KeyCode[] { KeyCode.F, KeyCode.E, KeyCode.R, KeyCode.V, KeyCode.Q, KeyCode.X, KeyCode.Q, KeyCode.C, KeyCode.Z };

	/// <summary>
	/// Soft keys are on-screen keys that a keyboard key also presses: true on the frame the key
	/// bound to the soft-key number goes down, while enable is true. Numbers the help names no key
	/// for are never down, and the screens take them from the tap.
	/// </summary>
	public static bool IsButtonDownSoftKey(int key, bool enable)
	{
		for (int i = 0; i < soft_key_num_tbl.Length; i++)
		{
			if (soft_key_num_tbl[i] == key)
			{
				return enable && Input.GetKeyDown(soft_key_code_tbl[i]);
			}
		}
		return false;
	}

	//----------------------------------------------------
	// 方向
	//----------------------------------------------------
	/// <summary>
	/// Direction bits to muki: 0 right, 1 up, 2 left, 3 down, 4 up-right, 5 up-left, 6 down-left,
	/// 7 down-right; -1 with no direction.
	/// </summary>
	private int key_vect_get(long key)
	{
		key &= 201L;
		if ((key & 65L) == 65L)
		{
			return 4;
		}
		if ((key & 129L) == 129L)
		{
			return 5;
		}
		if ((key & 136L) == 136L)
		{
			return 6;
		}
		if ((key & 72L) == 72L)
		{
			return 7;
		}
		if ((key & 64L) != 0L)
		{
			return 0;
		}
		if ((key & 1L) != 0L)
		{
			return 1;
		}
		if ((key & 128L) != 0L)
		{
			return 2;
		}
		if ((key & 8L) != 0L)
		{
			return 3;
		}
		return -1;
	}

	private static long[] muki_key_tbl = new long[] { 64L, 1L, 128L, 8L, 65L, 129L, 136L, 72L };

	private bool icade_move_key_on()
	{
		return (pad_key_now & DEF_KEY_MOVE) != 0L || (chk_real_ana_key & DEF_KEY_MOVE) != 0L;
	}

	/// <summary>
	/// A touch switches the screens to touch mode and a pad key back to key mode; the frames after
	/// the switch drop touch positions.
	/// </summary>
	private void pad_chg_chk(GameLib app)
	{
		if (touch_mode == 0)
		{
			if (touch_pos_x[0] != -1 && pad_key_now == 0L)
			{
				touch_mode = 1;
				app.key_pad_chg_draw = 1;
			}
		}
		else if ((pad_key_now & ~pad_key_old) != 0L)
		{
			touch_mode = 0;
			app.key_pad_chg_draw = 1;
			app.pad_chg_wait = 5;
		}
	}

	//----------------------------------------------------
	// 特殊キー(地形による強制移動)
	//----------------------------------------------------
	/// <summary>
	/// mode 1 holds key as the direction for cnt frames; 2 and 4 end it.
	/// </summary>
	private void spc_key_set(GameLib app, long key, int cnt, int mode)
	{
		switch (mode)
		{
		case 1:
			spc_key_data = key & DEF_KEY_MOVE;
			app.spc_key_on = cnt;
			if (spc_key_data == 0L)
			{
				app.spc_key_on = 0;
			}
			break;
		default:
			spc_key_data = 0L;
			app.spc_key_on = 0;
			break;
		}
	}

	private int spc_key_info(GameLib app)
	{
		if (app.spc_key_on > 0)
		{
			return 1;
		}
		return 0;
	}

	private void spc_key_chk(GameLib app)
	{
		if (app.spc_key_on > 0)
		{
			app.spc_key_on--;
			if (app.spc_key_on == 0)
			{
				spc_key_data = 0L;
			}
		}
	}

	private void srip_spc_key_set(GameLib app)
	{
		if (app.spc_key_on != 0)
		{
			return;
		}
		int muki = app.ply_fmov_muki[app.plyIdx];
		if (muki < 0 || muki >= 8)
		{
			return;
		}
		spc_key_set(app, muki_key_tbl[muki], KEY_ALL_WORK_IDX / (60 / cel_move_cnt), 1);
	}

	private void chk_ply_spc_ctrl(GameLib app)
	{
		if (app.spc_key_on > 0)
		{
			spc_key_chk(app);
		}
	}
}
