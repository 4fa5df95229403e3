/*
 * Keeps a stack of up to eight menus, each a triple of control, draw and return delegates, and
 * runs only the topmost one. add_menu pushes, kill_menu pops, and kill_menu_ret_all unwinds by
 * calling each top menu's return handler in turn. The same part of the class holds the screens
 * opened from the top menu, the teardown of the top menu's model, the revive-or-quit prompt and
 * two shop phase helpers. menu_work_init empties the stack and zeroes the shared menu flags.
 */
using UnityEngine;

public partial class gameSystem
{
	public delegate void Delegate(GameLib app);

	// メニューの積み重ね [段][0:制御 1:描画 2:戻る]
	private const int MENU_STACK_MAX = 8;
	/// <summary>
	/// A row is allocated only when a menu is pushed, and slots at or above delegate_idx are null.
	/// </summary>
	private Delegate[][] menu_func_tbl = new Delegate[MENU_STACK_MAX][];
	/// <summary>
	/// Number of pushed menus; the top menu sits at delegate_idx - 1.
	/// </summary>
	private int delegate_idx;
	// 実行中の関数 (0:制御 1:描画 2:戻る)
	private int menu_func_exec_idx = -1;

	private int menu_ret_cancel_flg;
	private int menu_ret_req_flg;
	private int menu_ret_snd_cancel_flg;
	private int menu_ok_wait;
	private int old_select_out_flg;
	private int idxTopChangeMenu;

	// 難易度の説明 (２行ずつ)
	private static string[] nannido_setumei = new string[] {
		"nannido_setumei0", "nannido_setumei1",
		"nannido_setumei2", "nannido_setumei3",
		"nannido_setumei4", "nannido_setumei5",
		"nannido_setumei6", "nannido_setumei7"
	};

	//-----------------------------
	// メニューの登録
	//-----------------------------
	private void add_menu(Delegate ctrl, Delegate draw, Delegate ret)
	{
		// A ninth push is dropped without notice, so the stack never exceeds MENU_STACK_MAX
		// entries.
		if (delegate_idx >= MENU_STACK_MAX)
		{
			return;
		}
		menu_func_tbl[delegate_idx] = new Delegate[] { ctrl, draw, ret };
		delegate_idx++;
	}

	//-----------------------------
	// メニューの解除
	//-----------------------------
	private void kill_menu()
	{
		if (delegate_idx > 0)
		{
			delegate_idx--;
			// Nulling the slot releases the popped menu's delegates.
			menu_func_tbl[delegate_idx] = null;
		}
	}

	private void kill_menu_all()
	{
		while (delegate_idx > 0)
		{
			kill_menu();
		}
	}

	// 積んだ順に戻る処理を呼んで全部閉じる
	private void kill_menu_ret_all(GameLib app)
	{
		while (delegate_idx > 0)
		{
			// The depth is taken before the return handler runs; without the pop below, a handler
			// that leaves its menu in place would be called again forever.
			int idx = delegate_idx;
			menu_exec(app, 2);
			// 戻る処理が閉じなかった段は外す
			if (delegate_idx == idx)
			{
				kill_menu();
			}
		}
	}

	//-----------------------------
	// 一番上のメニューを実行
	//-----------------------------
	private void menu_exec(GameLib app, int type)
	{
		if (delegate_idx <= 0)
		{
			return;
		}
		// type picks from the triple: 0 control, 1 draw, 2 return. A null slot is skipped, but
		// menu_func_exec_idx is still set and reset.
		Delegate func = menu_func_tbl[delegate_idx - 1][type];
		menu_func_exec_idx = type;
		if (func != null)
		{
			func(app);
		}
		// If the handler pushed or popped menus, the next menu_exec call reads the new top.
		menu_func_exec_idx = -1;
	}

	private void menu_work_init()
	{
		kill_menu_all();
		menu_func_exec_idx = -1;
		menu_ret_cancel_flg = 0;
		menu_ret_req_flg = 0;
		menu_ret_snd_cancel_flg = 0;
		menu_ok_wait = 0;
		old_select_out_flg = 0;
		idxTopChangeMenu = 0;
	}

	//-----------------------------
	// トップメニューの３Ｄモデル解放
	//-----------------------------
	private void menuTopObjRelease(GameLib app)
	{
		// Slot 4 holds the top menu model; its textures are released only when the model exists,
		// but the load flag is cleared either way.
		if (GSYS.cobj_data_obj[4] != null)
		{
			GSYS.material_del_tex(4);
			GSYS.obj_renderer[4] = null;
			deleteGameObjectRec(4);
			deleteTexRec(104);
			deleteTexRec(112);
			deleteTexRec(KEY_ALL_WORK_IDX);
			deleteTexRec(128);
			deleteTexRec(136);
		}
		app.menu_fbx_load_flg = false;
	}

	//-----------------------------
	// トップメニューから開く画面
	//-----------------------------
	// システム (セーブ・ロード)
	private void menu_sys_init(GameLib app)
	{
		menu_save_init(app);
	}

	// 会話ログ
	private void menu_rireki_init(GameLib app)
	{
		app.menu_memo_jump = false;
		// 会話ログは積まない画面なので、閉じるとトップメニューに戻る
		app.mnuFlg &= ~KEY_DIR_2;
		rireki_init(app);
	}

	// 育成
	private void menu_custom_init(GameLib app)
	{
		menu_madou_labo_init(app);
	}

	// ステータス: 技の一覧を閉じたらトップメニューのカーソルに戻す
	private void menu_stat_top_ret(GameLib app)
	{
		menu_stat_skill_ret(app);
		// The top menu cursor is restored only when closing the skill list left the stack empty.
		if (delegate_idx == 0)
		{
			sel_ctrl_sub_init(app, 2, app.selMnu, 10, 2, 1);
		}
	}

	// メモ (会話ログをメモから開く)
	private void menu_memo_init(GameLib app)
	{
		app.menu_memo_jump = true;
		// Same as the log opened from the top menu except that menu_memo_jump is true.
		app.mnuFlg &= ~KEY_DIR_2;
		rireki_init(app);
	}

	//-----------------------------
	// システムダイアログ
	//-----------------------------
	private void sys_dialog_ctrl_init(GameLib app)
	{
		sys_dialog_titile = "";
		sys_dialog_msg = "";
		app.dialogFlg = 0;
	}

	//-----------------------------
	// 全滅時の問い
	//-----------------------------
	private void q_select(GameLib app)
	{
		int i;
		int ud_flg = 0;
		int shift;
		for (i = 0; i < 2; i++)
		{
			int sys_key_add = 0x20000000;
			int draw_mode = 0;
			int draw_col = 1;
			__setColor(app, 0x00FFFFFF);
			// Only the selected answer gets the 0x00100000 key bit, yellow text and the outline
			// color.
			if (i == app.q_selAsk)
			{
				sys_key_add |= 0x00100000;
				__setColor(app, 0x00FFFF00);
				draw_mode = 3;
				draw_col |= 4;
				setHutiColor(app, 0);
			}
			app.sys_key_req_hosei_flg = 0;
			// Rows are 82 pixels apart, so the boxes start at y 305 and 387.
			draw_win_cur_area(app, 80, 312 + i * 82 - 7, 800, 66, sys_key_add, draw_mode, 100, 14 + i);
			app.sys_key_req_hosei_flg = 1;
			drawString_sub_key(app, ask_str[i], 480, 318 + i * 82, draw_col, 14 + i);
		}
		// While a map effect is drawing, the prompt is shown but reads no input.
		if (app.efe_draw_flg != 0)
		{
			return;
		}
		if ((app.joyCnt & 1225) == 0)
		{
			if ((app.joyOldOffTrg & (1 << 14 | 1 << 15)) != 0)
			{
				shift = app.q_selAsk;
				// Releasing a touch on key 14 or 15 picks that answer: on the answer already
				// selected it counts as a confirm (ud_flg 1), on the other it only moves the
				// cursor with a sound and returns (ud_flg 2).
				app.q_selAsk = (sbyte)get_sc_key_idx(app.joyOldOffTrg & (1 << 14 | 1 << 15));
				if (shift == app.q_selAsk)
				{
					ud_flg = 1;
				}
				else
				{
					snd_req_sub(app, 9, 1);
					ud_flg = 2;
				}
			}
		}
		if (ud_flg == 2)
		{
			return;
		}
		if ((app.joyTrg & 1 << 11) != 0 || ud_flg != 0)
		{
			// アイテムもポイント(10)も足りなければ、復活は決定しても何もしない
			if (app.q_selAsk == 0 && get_have_item_num(app, 379, 1) <= 0 && kakin_dat_get(app) < 10)
			{
				return;
			}
			snd_req_sub(app, 10, 1);
			// 0:アイテム(無ければポイント)で復活 1:やめる
			if (app.q_selAsk == 0)
			{
				app.q_active2 = 1;
				// q_active2 1 pays with item 379; 2 means no item is held, so points are used.
				if (get_have_item_num(app, 379, 1) <= 0)
				{
					app.q_active2 = 2;
				}
			}
			else
			{
				app.q_active2 = 3;
			}
			// After a decision the cursor goes back to answer 1.
			app.q_selAsk = 1;
			// この決定で次の問いに答えないよう、押したキーを消す
			app.joyTrg = 0;
			app.joyOldOffTrg = 0;
		}
		else if ((app.joyCnt & 0x9) != 0)
		{
			snd_req_sub(app, 9, 1);
			// Masking with 1 toggles the choice: 0 becomes 1 and 1 becomes 0.
			app.q_selAsk = (sbyte)((app.q_selAsk + 1) & 0x01);
		}
	}

	//-----------------------------
	// ショップ
	//-----------------------------
	private void changePhaseItemShop(GameLib app)
	{
		changePhaseKakinShop(app, 0);
	}

	private void returnPhasePointShop(GameLib app)
	{
		// A saved shop phase (>= 0) is used once and cleared; without one the kakin top menu is
		// shown.
		if (memoPhaseKakinShop >= 0)
		{
			changePhaseKakinShop(app, memoPhaseKakinShop);
			memoPhaseKakinShop = -1;
		}
		else
		{
			returnKakinTopMenu(app);
		}
	}
}
