/*
 * Field and battle helpers working on the shared GameLib state: startup reset of message and
 * loading state, a two-choice quit dialog stepped by game_end_flg each frame, the script's \G
 * screens, push checks, bought-option lookups, battle counts over the btl_chr arrays, and clamping
 * of party HP and SP. Several keep state in scr_hensu slots the script also sets, such as 437 and
 * 438.
 */
using System;
using UnityEngine;

public partial class gameSystem
{
	// 読み込み (get_res_mode - 1 ごとの手順、4 で終わり)
	private static int[][] get_res_mode_tbl = new int[][] {
		new int[] { 1, 2, 3, 7, 4 },
		new int[] { 11, 8, 4 }
	};

	// 読み込みコルーチン (0:空き 1:実行中)
	private int coroutine_pha;
	private int coroutine_make_flg;

	private int msg_show_flg;
	private int msg_bust_clr_flg;
	private int msg_skip_wait = 5;
	private bool isDisableMessageSound;
	private bool isGetItemTbox;
	private bool actMessageGameWait;
	private bool isHideWindowMessageGameWait;
	private int messageGameWaitParaCnt;
	private bool isKoukokuClear;
	private bool share_req_flg;
	private int daily_bonus_flg;
	private int cntOptNarabiTbl;
	private string pack_name = "";

	// 選択肢を並べ替える順番
	private static int[][] rnd_sel_tbl = new int[][] {
		new int[] { 0, 1, 2 }, new int[] { 1, 0, 2 }, new int[] { 0, 2, 1 }, new int[] { 1, 2, 0 },
		new int[] { 2, 0, 1 }, new int[] { 2, 1, 0 }, new int[] { 0, 1, 2 }, new int[] { 2, 1, 0 }
	};

	// sin (0 ～ 90 度、4096 が 1)
	private static int[] sin90_tbl = sin90_tbl_make();
	/// <summary>
	/// Sine of each whole degree scaled by 4096 and rounded: degree 30 gives 2048, degree 90 gives
	/// 4096.
	/// </summary>
	private static int[] sin90_tbl_make()
	{
		int[] tbl = new int[91];
		for (int i = 0; i <= 90; i++)
		{
			tbl[i] = (int)Math.Round(Math.Sin(i * Math.PI / 180.0) * 4096.0);
		}
		return tbl;
	}

	// 作戦ごとの数値 [作戦][0:行動率 1:回復するＨＰ率 2:試す数 3:全体回復のＨＰ率 4:行動の倍率 5:防御率]
	private static int[][] sakusen_num_tbl = new int[][] {
		new int[] { 50, 30, 3, 50, 1, 0 },
		new int[] { 70, 20, 3, 40, 1, 0 },
		new int[] { 30, 50, 3, 60, 1, 10 },
		new int[] { 50, 30, 1, 50, 1, 0 },
		new int[] { 20, 60, 3, 70, 2, 30 }
	};

	private int abs(int a)
	{
		return a < 0 ? -a : a;
	}

	private float absf(float a)
	{
		return a < 0f ? -a : a;
	}

	//-----------------------------
	// 起動時の初期化の終わり
	//-----------------------------
	private void init_start_end()
	{
		// Same values the fields start with.
		coroutine_pha = 0;
		coroutine_make_flg = 0;
		msg_show_flg = 0;
		msg_bust_clr_flg = 0;
		msg_skip_wait = 5;
	}

	//-----------------------------
	// ゲーム終了の確認
	//  game_end_flg 1:要求 3:確認中 4:やめる 5:終了
	//-----------------------------
	private int game_end_sel = 1;

	private void game_end_chk(GameLib app)
	{
		switch (app.game_end_flg)
		{
		// Turning the request into state 3 at once makes the selection reset to choice 1 happen
		// only once; state 3 redraws the dialog every frame.
		case 1:
			game_end_sel = 1;
			app.game_end_flg = 3;
			break;
		case 3:
			window_draw(app, 180, 200, 600, 240, 0, 0, 100, 100);
			__setColor(app, 0xffffff);
			drawString_sub(app, "game_end_msg", 480, 240, 9);
			for (int i = 0; i < 2; i++)
			{
				__setColor(app, i == game_end_sel ? 0xffff00 : 0xffffff);
				drawString_sub(app, ask_str[i], 380 + i * 200, 360, 9);
			}
			// Confirming choice 0 quits and leaves the flag at 5; the other choice clears it to 0,
			// closing the dialog.
			if ((app.joyTrg & _KEY_DIR_SELECT) != 0L)
			{
				snd_req_sub(app, KEY_DIR_10, 1);
				if (game_end_sel == 0)
				{
					app.game_end_flg = 5;
					Application.Quit();
				}
				else
				{
					app.game_end_flg = 0;
				}
			}
			else if ((app.joyTrg & 192L) != 0L)
			{
				snd_req_sub(app, KEY_DIR_9, 1);
				// Flipping the low bit moves the choice between 0 and 1.
				game_end_sel ^= 1;
			}
			break;
		case 4:
			app.game_end_flg = 0;
			break;
		}
	}

	// 文中の主人公名 (名前を持つ文は無い)
	private string get_pname_chg(GameLib app, string str)
	{
		return str;
	}

	// 文中の \G で開く画面 (437 が 2 で開き、3 の間動かし、画面が 1 にして文へ戻る)。
	// 438 が 2 なら台本の戦闘、4 なら闘技場、8 なら名前入力、9 なら課金ショップ、12 なら道場
	// (4 と 8 は空いている番号 4, 8, 10, 11 から当てた)。0 を返すとフィールドは描かない
	private int msg_game_ctrl(GameLib app)
	{
		// 戦闘は P のグループで、437 が 0 でないのでイベント戦 (逃げられない)。
		// 終わりで pha_btl_end が 437 を 1 にする
		if (app.scr_hensu[438] == 2)
		{
			// 437 goes from 2 to 3 so this runs once, and the current phase is kept in bk_gamPha
			// before phase 32.
			if (app.scr_hensu[437] == 2)
			{
				app.scr_hensu[437] = 3;
				app.btl_retry_flg = 0;
				ply_next_pos_init(app);
				app.bk_gamPha = app.gamPha;
				app.gamPha = 32;
			}
			return 1;
		}
		if (app.scr_hensu[438] != 4 && app.scr_hensu[438] != 8 && app.scr_hensu[438] != 9 && app.scr_hensu[438] != 12)
		{
			return 1;
		}
		if (app.scr_hensu[437] == 2)
		{
			app.scr_hensu[437] = 3;
			if (app.scr_hensu[438] == 4)
			{
				// 闘技場の戻り道 (カップ選択へ戻る) と同じ形。出口で消す 48 番の絵 (カップの絵) を読む
				app.selGrp = 0;
				app.selEqu = 0;
				sel_ctrl_init(app, 0, app.selEqu, (app.scr_flg[128] == 0) ? 3 : 4);
				image_ptn_set_name_png(app, "set", KEY_DIR_SHARP, sys03_ptn, 501, KEY_DIR_5, KEY_ALL_WORK_IDX);
			}
			else if (app.scr_hensu[438] == 8)
			{
				name_input_init(app, 0);
			}
			else if (app.scr_hensu[438] == 9)
			{
				app.selSys = 0;
				app.selGrp = 0;
				kakin_sel_ctrl_init(app, 0);
			}
			else
			{
				mayose_init(app);
			}
		}
		// Before the screen starts, and after it sets 437 to 1, the field draws as usual.
		if (app.scr_hensu[437] != 3)
		{
			return 1;
		}
		if (app.scr_hensu[438] == 4)
		{
			tougijyou_ctrl(app);
		}
		else if (app.scr_hensu[438] == 8)
		{
			name_input_ctrl(app, 0);
		}
		else if (app.scr_hensu[438] == 9)
		{
			kakin_chk_ctrl(app);
		}
		else
		{
			mayose_ctrl(app);
		}
		return 0;
	}

	//-----------------------------
	// 移動
	//-----------------------------
	// スパイクを履いていれば滑りを止める
	private void boots_ctrl(GameLib app)
	{
		if (spike_chk(app))
		{
			spc_key_set(app, 0, 0, 2);
		}
	}

	// 速く歩く (ダッシュは無い)
	private int speed_max_chk(GameLib app)
	{
		return 0;
	}

	/// <summary>
	/// Only the low two bits are compared, so directions 5 and 1 match.
	/// </summary>
	private bool char_atr_chk(GameLib app, int num, int muki, int idx)
	{
		// 向きが合っている時だけ押せる
		return (app.gchr_muki[num] & 3) == (muki & 3);
	}

	private bool psh_chk(GameLib app, int idx)
	{
		// One step of 60 ahead in the player's facing, from character idx; dividing by 60 gives
		// the map cell.
		short x = muki_pos_get(app, 0, app.gchr_x[idx], (sbyte)(app.gchr_muki[app.plyIdx] & 3), 60);
		short y = muki_pos_get(app, 1, app.gchr_y[idx], (sbyte)(app.gchr_muki[app.plyIdx] & 3), 60);
		// A negative coordinate or a cell flagged by map_over_chk blocks the push; otherwise
		// squ_hit_chk must find nothing (-1) there.
		if (x < 0 || y < 0 || map_over_chk(app, idx, x / 60, y / 60))
		{
			return false;
		}
		return squ_hit_chk(app, idx, x, y, 0) == -1;
	}

	private bool isEnableChangeFrontCharacter()
	{
		return gameLibWork.player_max > 1 && !Scr_lock_chk(gameLibWork);
	}

	//-----------------------------
	// オプションの購入チェック
	//-----------------------------
	private bool isEnableOptionSysSave(int save_idx)
	{
		// The position of save_idx in sys_sav_tbl is the option index, which is mapped to a store
		// item; a missing table, unlisted index or unsold option gives false.
		if (sys_sav_tbl == null)
		{
			return false;
		}
		for (int i = 0; i < sys_sav_tbl.Length; i++)
		{
			if (sys_sav_tbl[i] == save_idx)
			{
				int itemNum = getOptIdxToNpCommerceItemNum(i);
				return itemNum != -1 && isEnableOptionAoc(itemNum);
			}
		}
		return false;
	}

	private bool isEnableEmyDamUp2()
	{
		return isEnableOptionSysSave(359);
	}

	private bool isEnableRbFull()
	{
		return isEnableOptionSysSave(362);
	}

	//-----------------------------
	// 戦闘
	//-----------------------------
	private int area_chr_idx_get(GameLib app, int area)
	{
		// Allies come first in index order, so a living ally is found before an enemy.
		for (int i = 0; i < app.btl_chr_max; i++)
		{
			if (app.btl_chr_area[i] == area && app.btl_chr_hp[i] > 0)
			{
				return i;
			}
		}
		return -1;
	}

	// area に居るキャラの数 (skip は数えない)
	private int area_chr_chk(GameLib app, int area, int mode, int skip)
	{
		int cnt = 0;
		for (int i = 0; i < app.btl_chr_max; i++)
		{
			if (i == skip)
			{
				continue;
			}
			// Nonzero mode counts only enemies; HP is not checked, so defeated characters still
			// count.
			if (mode != 0 && i < app.btl_ply_max)
			{
				continue;
			}
			if (app.btl_chr_area[i] == area)
			{
				cnt++;
			}
		}
		return cnt;
	}

	// 0:味方 1:敵 の生きている数
	private int living_chr_get(GameLib app, int side)
	{
		// Allies are 0 to btl_ply_max-1, enemies the rest: with 4 and 7, side 1 counts 4 to 6. Any
		// side but 0 means enemies.
		int sta = side == 0 ? 0 : app.btl_ply_max;
		int end = side == 0 ? app.btl_ply_max : app.btl_chr_max;
		int cnt = 0;
		for (int i = sta; i < end; i++)
		{
			if (app.btl_chr_hp[i] > 0)
			{
				cnt++;
			}
		}
		return cnt;
	}

	private int jyogai_chk(GameLib app, int side)
	{
		return 0;
	}

	private int reflect_chk(GameLib app, int idx)
	{
		return 0;
	}

	private int koudou_ply_chk(GameLib app, int action, int target, int chr_idx)
	{
		// action is not looked at; only the target index and the actor being alive matter.
		if (target < 0 || target >= app.btl_chr_max || app.btl_chr_hp[chr_idx] <= 0)
		{
			return 0;
		}
		return 1;
	}

	private int sakusen_num_chg_get(GameLib app, int idx, int col, int chr_idx)
	{
		// An empty slot or a strategy outside 0 to 4 falls back to row 0; strategy 4 with col 1
		// gives 60.
		int chr = app.scr_hensu[1211 + chr_idx];
		int sakusen = 0;
		if (chr >= 0)
		{
			sakusen = app.scr_hensu[1174 + chr];
		}
		if (sakusen < 0 || sakusen >= sakusen_num_tbl.Length)
		{
			sakusen = 0;
		}
		int val = sakusen_num_tbl[sakusen][col];
		// 防御 (6) 以外は倍率 1
		if (col == 4 && idx != 6)
		{
			val = 1;
		}
		return val;
	}

	private void act_time_ini(GameLib app, int mode)
	{
		if (mode == 1)
		{
			app.b_menu_act_time = 0;
		}
		else
		{
			app.b_menu_act_time_now = 0;
		}
	}

	private void checkAllPartyHpMpStatusRecovery()
	{
		GameLib app = gameLibWork;
		for (int i = 0; i < 6; i++)
		{
			int chr = app.scr_hensu[1211 + i];
			if (chr < 0)
			{
				continue;
			}
			// ＨＰ・ＳＰを最大値までに収める
			int hp_max = chr_para_get(app, chr, 8);
			// HP spans two entries read and written through sint_get2 and sint_set2; values are
			// only lowered to the maximum, never raised.
			if (sint_get2(app, app.scr_hensu, 555 + chr, 1276 + chr) > hp_max)
			{
				sint_set2(app, app.scr_hensu, 555 + chr, 1276 + chr, hp_max);
			}
			int sp_max = chr_para_get(app, chr, 9);
			if (app.scr_hensu[571 + chr] > sp_max)
			{
				app.scr_hensu[571 + chr] = (short)sp_max;
			}
		}
	}
}
