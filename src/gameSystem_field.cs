/*
 * Runs the field map: loading a map's data files across several frames in a coroutine, a small
 * file cache, and collision and floor-attribute tests. Positions are pixels and cells are 60
 * pixels square, so a cell is found with / 60, and attribute classes are ranges that end at
 * atrWlk[n] and hold atrWlkCnt[n] values. Route movement uses 16 character slots in GameLib
 * arrays, with -1 for a free slot. Fixed floors, mini-map markers, vehicle positions, the per-map
 * event table and the farm boxes are kept in GameLib fields and scr_hensu slots. The load
 * coroutine must finish, clearing coroutine_make_flg and coroutine_pha, before coroutine_ctrl can
 * start another.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class gameSystem
{
	public partial class GameLib
	{
		// 移動ルートのスロットごとのキャラ番号 (-1:空き)
		public int[] move_chr_idx = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
		// 乗り物の位置 [乗り物][0:x 1:y 2:向き]
		public int[][] world_ride_pos = new int[][] { new int[3], new int[3], new int[3] };
		// 乗り物がどのマップに居るか
		public int[] world_flg_ride_map = new int[4];
		// 固定床の数
		public int kotei_flo_cnt;
		// フィールドマップ表示用のイベントテーブル
		public short[] eve_field_map_tbl;
		/// <summary>
		/// Holds the map number that eve_field_map_tbl was built for; -1 means no table.
		/// </summary>
		public int eve_field_map_idx = -1;
		// ミニマップの印 {x, y, 幅, 高さ, 種類}
		public int[][] mini_map_point = new int[64][];
		/// <summary>
		/// Number of mini_map_point entries in use, at most 64.
		/// </summary>
		public int mini_map_point_cnt;
	}

	// １マスを何フレームで移動するか
	public static int cel_move_cnt = 4;

	/// <summary>
	/// With 60-pixel cells, cel_move_cnt = 4 gives 15 pixels per frame.
	/// </summary>
	private int cntPlayMoveStop;
	private int fairy_last_jump_flg;
	private int map_img_set_cnt;
	private int mini_map_posi = -1;
	private int mini_map_posi_w = -1;
	private int kumo_stop;
	private int move_time_cnter;
	private int move_time_cnter_w;
	private float movie_loop_cnt;
	private int player_move_flg;
	private int player_old_mov;
	private int ply_move_size = 60;
	private float ply_speed = 1f;
	private int route_move;

	// 滑り込みチェックテーブル [向き][行][x, y, 向き] (-1,-1 で終了)
	private static int[][][] nuru_chk_tbl_make(int step)
	{
		// Offsets in order right, up, left, down, then the four diagonals, each scaled by step.
		int[][] ofs = new int[][] {
			new int[] { step, 0 }, new int[] { 0, -step }, new int[] { -step, 0 }, new int[] { 0, step },
			new int[] { step, -step }, new int[] { -step, -step }, new int[] { -step, step }, new int[] { step, step }
		};
		int[][][] tbl = new int[16][][];
		for (int i = 0; i < 16; i++)
		{
			// i & 7 folds directions 8-15 onto 0-7; for step 15, i = 9 gives {0, -15, 1}.
			int v = i & 7;
			tbl[i] = new int[][] {
				new int[] { ofs[v][0], ofs[v][1], v },
				new int[] { -1, -1, 0 },
				new int[] { ofs[v][0], ofs[v][1], v },
				new int[] { -1, -1, 0 }
			};
		}
		return tbl;
	}
	/// <summary>
	/// Field tables test 15 pixels ahead and world tables 10 pixels; nuru_chk_tbl is built
	/// separately from the base one, so it is its own copy.
	/// </summary>
	private int[][][] nuru_chk_tbl_base = nuru_chk_tbl_make(15);
	private int[][][] nuru_chk_tbl_world = nuru_chk_tbl_make(10);
	private int[][][] nuru_chk_tbl = nuru_chk_tbl_make(15);

	// マップごとの場所数
	private short[] map_pla_cnt_tbl = new short[] {
		4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4,
		4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4
	};

	// ワープデータ 11byte の振り分け先 (-1:読み飛ばし)
	private int[] worp_data_get_tbl = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };

	// 脱出先 {マップ, x, y, 地域} (マップ -1:脱出不可, 9999:候補 {9999, 先頭, 数, -1})
	private short[][] map_escape_tbl = map_escape_tbl_make();
	/// <summary>
	/// 128 map rows, each starting as map -1 (no escape), 0, 0 and area -1.
	/// </summary>
	private static short[][] map_escape_tbl_make()
	{
		short[][] tbl = new short[128][];
		for (int i = 0; i < tbl.Length; i++)
		{
			tbl[i] = new short[] { -1, 0, 0, -1 };
		}
		return tbl;
	}
	private short[][] map_escape_ex_tbl = new short[][] { new short[] { -1, 0, 0, -1 } };
	private short[] map_escape_ex_idx_tbl = new short[] { -1 };

	// 植木の収穫時間 (秒)
	private int[] ueki_syuukaku_time = new int[] { 3600, 7200, 10800, 14400, 21600, 28800, 43200, 86400 };

	//-----------------------------
	// マップデータ読み込み
	//  map/map%03d_%d.bytes : 種類ごとのレコード
	//-----------------------------
	private int map_data_read(GameLib app, int type, int idx, sbyte[] buff)
	{
		int size;
		// The file name is three-digit map index then type: idx 7, type 2 reads "map/map007_2".
		byte[] dat = sysFile.fread_buff(string.Format("map/map{0:D3}_{1}", idx, type), out size, japan);
		if (size <= 0)
		{
			return 0;
		}
		// Data longer than buff is cut to fit; the return value is the number of bytes copied, 0
		// if the file is empty or missing.
		if (size > buff.Length)
		{
			size = buff.Length;
		}
		Buffer.BlockCopy(dat, 0, buff, 0, size);
		return size;
	}

	//-----------------------------
	// スクリプト読み込み
	//  scr/scr%03d.bytes : マップの番号 (gctrl_map_idx_get) ごと
	//-----------------------------
	private int scr_data_read(GameLib app, int idx)
	{
		int size;
		// idx 12 reads "scr/scr012"; the size is capped at scr_data's length the same way.
		byte[] dat = sysFile.fread_buff(string.Format("scr/scr{0:D3}", idx), out size, japan);
		if (size <= 0)
		{
			return 0;
		}
		if (size > app.scr_data.Length)
		{
			size = app.scr_data.Length;
		}
		Buffer.BlockCopy(dat, 0, app.scr_data, 0, size);
		return size;
	}

	//-----------------------------
	// マップ読み込みコルーチン (coroutine_make_flg 1 で毎フレーム起こす)
	//-----------------------------
	private void coroutine_ctrl(GameLib app)
	{
		// coroutine_pha stops a second coroutine from starting while one runs; both flags are
		// cleared at the end of map_read_coroutine.
		if (coroutine_make_flg == 1 && coroutine_pha == 0)
		{
			coroutine_pha = 1;
			StartCoroutine(map_read_coroutine(app));
		}
	}

	private IEnumerator map_read_coroutine(GameLib app)
	{
		// Map and place numbers are read once at the start, so changes to them mid-load do not
		// change what gets read.
		int map_no = app.scr_hensu[460];
		int pla_no = app.scr_hensu[461];
		map_img_set_cnt = Glb.Def.IMG_MAP_SET_JYOU;
		map_img_set(app);
		// 常駐のシステム絵 (パターン 0〜405) は 18 番に戻す。4 番はバストアップが使い、会話の終わりに消える
		char_font_set(app, 1);
		// Each yield hands control back until the next frame, spreading the load over several
		// frames.
		yield return null;
		// フィールドに入る前なので、マップの絵はここで直に読む
		map_chr_img_set(app, map_no);
		gctrl_map_png_set(app, map_no, pla_no);
		yield return null;
		// The second image-set stage runs only after the map's character and map images have been
		// requested.
		map_img_set_cnt = Glb.Def.IMG_MAP_SET_HIJYOU2;
		map_img_set(app);
		yield return null;
		gctrl_map_height_get(app, map_no, pla_no);
		// The extra layer data is cleared before the pattern table and the other map tables are
		// read for the new map.
		map_ex_data_clr(app);
		gctrl_map_ptn_tbl_get(app, map_no, pla_no);
		gctrl_map_stop_get(app, map_no, pla_no);
		gctrl_map_worp_get(app, map_no, pla_no);
		gctrl_map_emy_get(app, map_no, pla_no);
		// ワープ先 (worpMap) と同じ書き方の今のマップ
		app.mapNum = (map_no << 2) + pla_no;
		// Runs after this map's tables are read, with the player's current position.
		gctrl_map_stop_set(app, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]);
		yield return null;
		// Marker and fixed-floor counts are reset just before the script loads, so the script's
		// init can register new ones.
		app.mini_map_point_cnt = 0;
		app.kotei_flo_cnt = 0;
		int idx = gctrl_map_idx_get(app, map_no, pla_no);
		scr_init(app, idx, scr_data_read(app, idx));
		gctrl_gchr_init(app);
		// Clearing both flags ends the load and lets coroutine_ctrl start the next one.
		coroutine_make_flg = 0;
		coroutine_pha = 0;
	}

	//-----------------------------
	// ファイルキャッシュ
	//-----------------------------
	private string[] file_cash_name = new string[8];
	private sbyte[][] file_cash_buff = new sbyte[8][];
	private int file_cash_cnt;

	private int file_cash_set(string fname)
	{
		int i;
		// A name already cached returns its slot and skips the file read.
		for (i = 0; i < file_cash_cnt; i++)
		{
			if (file_cash_name[i] == fname)
			{
				return i;
			}
		}
		int size;
		byte[] dat = sysFile.fread_buff(fname, out size, japan);
		if (size <= 0)
		{
			// Returns -1 when the file can't be read or is empty; callers must check this before
			// using the index.
			return -1;
		}
		i = file_cash_cnt % file_cash_name.Length;
		// The count stops at the array length of 8.
		if (file_cash_cnt < file_cash_name.Length)
		{
			file_cash_cnt++;
		}
		file_cash_name[i] = fname;
		file_cash_buff[i] = new sbyte[size];
		Buffer.BlockCopy(dat, 0, file_cash_buff[i], 0, size);
		return i;
	}

	private int file_cash_size_get(int idx)
	{
		// idx must be a slot returned by file_cash_set; -1 would throw.
		return file_cash_buff[idx].Length;
	}

	private sbyte[] file_cash_buff_get(int idx)
	{
		return file_cash_buff[idx];
	}

	private int gctrl_map_png_idx_get(GameLib app)
	{
		return app.map_png_num;
	}

	//-----------------------------
	// マップのキャラ画像
	//-----------------------------
	private void map_chr_img_set(GameLib app, int map_no)
	{
		// キャラの絵は chr_ptn_idx_tbl の画像番号ごとに "chr%02d"
		bool[] done = new bool[256];
		// done[] removes duplicates among image numbers 0-255, so an image shared by several
		// entries is requested once.
		for (int i = 0; i < chr_ptn_idx_tbl.Length; i++)
		{
			int img = chr_ptn_idx_tbl[i][1];
			// 読み込み済みの画像は残す
			if (img < 0 || img >= done.Length || done[img] || shared_data.all_img[img] != -1)
			{
				continue;
			}
			done[img] = true;
			image_ptn_set_name_png(app, "chr", img, null, -1, img, KEY_ALL_WORK_IDX);
		}
	}

	//-----------------------------
	// マップのＢＧＭ
	//-----------------------------
	private void map_bgm_req_set(GameLib app)
	{
		// A negative number keeps the current music.
		int no = app.scr_hensu[271];
		if (no < 0)
		{
			return;
		}
		// The request is made only when the number changes, so the playing track is not restarted.
		if (shared_data.bgm_no != no)
		{
			bgm_req(app, no);
		}
	}

	// ワープ先の地域
	private void set_map_pos(GameLib app, int area)
	{
		// Area 999 is shown as area 0; setting the phase to 0 lets map_name_ctrl pick up the
		// change.
		app.map_name_idx = (short)(area == 999 ? 0 : area);
		app.map_name_pha = 0;
	}

	// 地域名の表示 (map_name_pha は残りフレーム)
	private int map_name_disp_idx = -1;

	private void map_name_ctrl(GameLib app)
	{
		// Triggers only while idle and only when the area differs from the last one handled.
		if (app.map_name_pha == 0 && app.map_name_idx != map_name_disp_idx)
		{
			// The index is recorded before the cancel check, so a cancelled name stays hidden
			// until the area changes again.
			map_name_disp_idx = app.map_name_idx;
			if (app.map_name_cancel != 0)
			{
				app.map_name_cancel = 0;
				return;
			}
			if (app.map_name_idx >= 0)
			{
				// Shows the name for 90 frames; a negative index shows nothing.
				app.map_name_pha = 90;
			}
		}
		if (app.map_name_pha > 0)
		{
			app.map_name_pha--;
			window_draw(app, 280, 40, 400, 56, 0, 0, 100, 100);
			__setColor(app, 0xffffff);
			drawString_sub(app, string.Format("map_name{0}", app.map_name_idx), 480, 54, 9);
		}
	}

	private void map_name_idx2_reset(GameLib app)
	{
		app.map_name_idx2 = -1;
	}

	//-----------------------------
	// イベント
	//-----------------------------
	// まだ済んでいない (scr_flg[230 + 番号] が 0 の) イベントで、今のスクリプトにメッセージが
	// あるもの (無ければ 9999)
	private short chk_event(GameLib app, int mode, int map_no)
	{
		// Checks events 0-169 in order and returns the first that qualifies.
		for (int ev = 0; ev < 170; ev++)
		{
			if (app.scr_flg[230 + ev] != 0)
			{
				continue;
			}
			// When a table exists for this map, only events listed in it are considered; otherwise
			// all unfinished events are.
			if (app.eve_field_map_tbl != null && app.eve_field_map_idx == map_no && Array.IndexOf(app.eve_field_map_tbl, (short)ev) < 0)
			{
				continue;
			}
			if (chk_scr_msg(app, app.scr_hensu[467], map_eve_msg_key_get(app, ev)) != -1)
			{
				return (short)ev;
			}
		}
		return 9999;
	}

	// このマップで起きるイベントに workIdx を加える
	private void make_eve_field_map_tbl(GameLib app, int workIdx)
	{
		// Starting a new map number throws away the old table before appending.
		if (app.eve_field_map_tbl == null || app.eve_field_map_idx != app.scr_hensu[460])
		{
			app.eve_field_map_idx = app.scr_hensu[460];
			app.eve_field_map_tbl = new short[0];
		}
		// Grows by one entry each call; adding the same index twice stores it twice.
		short[] tbl = new short[app.eve_field_map_tbl.Length + 1];
		Array.Copy(app.eve_field_map_tbl, tbl, app.eve_field_map_tbl.Length);
		tbl[tbl.Length - 1] = (short)workIdx;
		app.eve_field_map_tbl = tbl;
	}

	private void delete_eve_field_map_tbl(GameLib app)
	{
		app.eve_field_map_tbl = null;
		app.eve_field_map_idx = -1;
	}

	//-----------------------------
	// 当たり判定
	//-----------------------------
	private int mov_hit_chk(GameLib app, int num, short x, short y, int muki, int mode)
	{
		// Negative positions and cells past the map edge give the blocking attribute atrWlk[1].
		if (x < 0 || y < 0 || map_over_chk(app, num, x / 60, y / 60))
		{
			return app.atrWlk[1];
		}
		if (land_hit_chk(app, num, x, y) == 0)
		{
			return app.atrWlk[1];
		}
		// 他のキャラの居るマス (set_hit_atr の 0x2000) は 8192 で止める
		for (int cx = x / 60; cx <= (x + app.gchr_atr_size_x[num] - 1) / 60 && cx < app.map_size_x; cx++)
		{
			for (int cy = y / 60; cy <= (y + app.gchr_atr_size_y[num] - 1) / 60 && cy < app.map_size_y; cy++)
			{
				if ((app.map_data[cx][cy] & 0x2000) != 0)
				{
					return 0x2000;
				}
			}
		}
		// With no land block and no occupant, the attribute of the top-left cell decides.
		return map_hit_get(app, num, x / 60, y / 60, mode);
	}

	private bool map_over_chk(GameLib app, int num, int cx, int cy)
	{
		// Only the upper edge is tested; callers reject negative coordinates themselves.
		return cx >= app.map_size_x || cy >= app.map_size_y;
	}

	// 部分壁 (生垣・Ｌ字・ブロック) は１マス全体で塞ぐ
	private int hedge_hit_chk(GameLib app, int atr, int pnt, int ox, int oy, int nx, int ny, int cx, int cy)
	{
		return 0;
	}

	private int L_hit_chk(GameLib app, int atr, int pnt, int ox, int oy, int nx, int ny, int cx, int cy)
	{
		return 0;
	}

	private int blk_hit_chk(GameLib app, int atr, int pnt, int x, int y, int sx, int sy, int cx, int cy)
	{
		return 0;
	}

	// num の話しかけ (mode 3 は前のマスの属性)
	private int talk_chk(GameLib app, int num, int x, int y, int muki, int mode)
	{
		if (mode == 3)
		{
			// Mode 3 looks at the cell one 60-pixel step in the facing direction.
			x = muki_pos_get(app, 0, (short)x, (sbyte)muki, 60);
			y = muki_pos_get(app, 1, (short)y, (sbyte)muki, 60);
			if (x < 0 || y < 0 || map_over_chk(app, num, x / 60, y / 60))
			{
				return app.atrWlk[1];
			}
			return map_hit_get(app, num, x / 60, y / 60, 0);
		}
		// Other modes go to the overload that takes position, direction and mode, with the mode
		// cut to its low 8 bits.
		return talk_chk(app, (short)x, (short)y, (sbyte)muki, mode & 255);
	}

	private int chr_hit_chk(GameLib app, int num, short x, short y, int mode)
	{
		return chr_idx_search(app, num, x, y, mode);
	}

	private int chr_hit_chk2(GameLib app, int num, short x, short y)
	{
		return squ_hit_chk(app, num, x, y, 0);
	}

	private int chr_box_hit_chk(GameLib app, int num, short x, short y)
	{
		// 宝箱
		for (int i = 0; i < app.eveChrCnt; i++)
		{
			// Matches live characters with image 60 or 62 at exactly the same pixel position,
			// leaving out num itself.
			if (i != num && gchr_chk_life(app, i) && (app.gchr_image_num[i] == 60 || app.gchr_image_num[i] == 62) &&
				app.gchr_x[i] == x && app.gchr_y[i] == y)
			{
				return i;
			}
		}
		return -1;
	}

	private int gctrl_chr_idx_search(GameLib app, int num, int x, int y, int mode)
	{
		return chr_idx_search(app, num, (short)x, (short)y, mode);
	}

	private int gctrl_chr_idx_search_sub(GameLib app, int num, int x, int y, int mode, int worp_skip)
	{
		// Goes from the highest index down, so the most recently added character that matches
		// wins.
		for (int idx = app.eveChrCnt - 1; idx >= 0; idx--)
		{
			if (idx == num || (worp_skip != 0 && idx == app.worp_chr_idx))
			{
				continue;
			}
			// num's box must lie wholly inside idx's box; characters flagged with KEY_DIR_18 are
			// left out.
			if (gchr_chk_life(app, idx) && (app.gchr_flg[idx] & KEY_DIR_18) == 0 &&
				x >= app.gchr_object_x[idx] && x + app.gchr_atr_size_x[num] <= app.gchr_object_x[idx] + app.gchr_atr_size_x[idx] &&
				y >= app.gchr_object_y[idx] && y + app.gchr_atr_size_y[num] <= app.gchr_object_y[idx] + app.gchr_atr_size_y[idx])
			{
				return idx;
			}
		}
		return -1;
	}

	private int gctrl_worp_idx_search(GameLib app, int num, short x, short y)
	{
		for (int i = 0; i < app.worp_chr_cnt; i++)
		{
			// Half-open ranges: a warp at x 120 with width 60 covers 120-179.
			if (app.worp_flg[i] != 0 && x >= app.worp_x[i] && x < app.worp_x[i] + app.worp_atr_size_x[i] &&
				y >= app.worp_y[i] && y < app.worp_y[i] + app.worp_atr_size_y[i])
			{
				return i;
			}
		}
		return -1;
	}

	private int gctrl_ex_worp_hit_chk(GameLib app, int num, int x, int y)
	{
		// Returns 1 for any warp hit and 0 when worp_hit_chk gives a negative result.
		return worp_hit_chk(app, num, (short)x, (short)y, 0) >= 0 ? 1 : 0;
	}

	private void gctrl_chara_worp(GameLib app, int num, short x, short y, int muki)
	{
		// Every position copy is set at once, so no interpolation or collision runs from the old
		// spot.
		app.gchr_make_x[num] = app.gchr_old_x[num] = app.gchr_object_x[num] = app.gchr_x[num] = x;
		app.gchr_make_y[num] = app.gchr_old_y[num] = app.gchr_object_y[num] = app.gchr_y[num] = y;
		app.gchr_muki[num] = app.gchr_move_muki[num] = (sbyte)muki;
		gctrl_play_pos_set(app, num);
		gctrl_play_muki_set(app, num);
		gchr_hig_get(app, num, x, y);
		// 画面が追っているキャラなら画面も移す
		if (app.scr_hensu[452] == num || (app.scr_hensu[451] != 0 && app.scr_hensu[453] == num))
		{
			gctrl_char_view_change(app, num);
		}
		app.map_rewrite_flg = 1;
	}

	// 滑らない靴 (スパイク) を履いているか (この版には無い)
	private bool spike_chk(GameLib app)
	{
		return false;
	}

	private int map_fal_chk(GameLib app, int num)
	{
		// +30 uses the centre of a 60-pixel character to choose its cell.
		int x = (app.gchr_x[num] + 30) / 60;
		int y = (app.gchr_y[num] + 30) / 60;
		if (map_over_chk(app, num, x, y))
		{
			return 0;
		}
		int hit = map_hit_get(app, num, x, y, 0);
		// 穴
		if (app.atrWlkCnt[20] > 0 && hit > app.atrWlk[20] - app.atrWlkCnt[20] && hit <= app.atrWlk[20])
		{
			return 1;
		}
		return 0;
	}

	private int map_floor_chk(GameLib app, int num, int x, int y, int muki, int mode)
	{
		int cx = (x + 30) / 60;
		int cy = (y + 30) / 60;
		if (map_over_chk(app, num, cx, cy))
		{
			return 0;
		}
		int hit = map_hit_get(app, num, cx, cy, 0);
		// Only mode 2 tests attribute class 22; every other mode returns 0.
		if (mode == 2 && app.atrWlkCnt[22] > 0 && hit > app.atrWlk[22] - app.atrWlkCnt[22] && hit <= app.atrWlk[22])
		{
			return 1;
		}
		return 0;
	}

	private int chk_ply_spc(GameLib app, int num, int type)
	{
		int cx = (app.gchr_x[num] + 30) / 60;
		int cy = (app.gchr_y[num] + 30) / 60;
		if (map_over_chk(app, num, cx, cy))
		{
			return 0;
		}
		// Types 0-4 map to classes 23-27; type 5 and above give 0.
		int atr = 23 + type;
		if (atr >= 28)
		{
			return 0;
		}
		int hit = map_hit_get(app, num, cx, cy, 0);
		return (app.atrWlkCnt[atr] > 0 && hit > app.atrWlk[atr] - app.atrWlkCnt[atr] && hit <= app.atrWlk[atr]) ? 1 : 0;
	}

	private void chr_height_set(GameLib app, int num)
	{
		gchr_hig_get(app, num, app.gchr_object_x[num], app.gchr_object_y[num]);
	}

	private void gchr_hig_get(GameLib app, int num, short x, short y)
	{
		// ４隅の高さ
		int[][] ofs = new int[][] { new int[] { 0, 0 }, new int[] { 1, 0 }, new int[] { 0, 1 }, new int[] { 1, 1 } };
		for (int i = 0; i < 4; i++)
		{
			// Corner offsets are 0 or size-1: x = 120 with width 60 gives cells 120/60 and 179/60,
			// both 2.
			int cx = (x + ofs[i][0] * (app.gchr_atr_size_x[num] - 1)) / 60;
			int cy = (y + ofs[i][1] * (app.gchr_atr_size_y[num] - 1)) / 60;
			// Corners off the map are skipped and keep their previous height.
			if (x < 0 || y < 0 || cx >= app.map_size_x || cy >= app.map_size_y)
			{
				continue;
			}
			app.gchr_height[num][i] = app.map_dat_height[cx][cy];
		}
	}

	private int chr_dis_get(GameLib app, int a, int b, int mode)
	{
		return sub_dis_get2(app, app.gchr_x[a], app.gchr_y[a], app.gchr_x[b], app.gchr_y[b]);
	}

	private int sub_dis_get(GameLib app, int x1, int y1, int x2, int y2)
	{
		return sub_dis_get2(app, x1, y1, x2, y2);
	}

	private short sub_deg_get(GameLib app, int x1, int y1, int x2, int y2)
	{
		// 右が 0、上が 90
		int r = (int)(Mathf.Atan2(y1 - y2, x2 - x1) * Mathf.Rad2Deg);
		if (r < 0)
		{
			// Negative angles wrap into 0-359.
			r += 360;
		}
		return (short)r;
	}

	private sbyte move_muki_get(GameLib app, int x1, int y1, int x2, int y2)
	{
		// Adds 45 and divides by 90 to round to a quarter: 0 gives 0 (right), 90 gives 1 (up), 330
		// gives 375 / 90 = 4, and & 3 turns that into 0.
		return (sbyte)(((sub_deg_get(app, x1, y1, x2, y2) + 45) / 90) & 3);
	}

	private int talk_dir_chk(GameLib app, int num, int tag)
	{
		return move_muki_get(app, app.gchr_x[num], app.gchr_y[num], app.gchr_x[tag], app.gchr_y[tag]);
	}

	private int chr_mov_spd_get(GameLib app)
	{
		// 15 pixels per frame at the default cel_move_cnt.
		return 60 / cel_move_cnt;
	}

	private int mov_srp_chk(GameLib app, int num, int mov, int mode)
	{
		// マス目の途中で止まらないように移動量を詰める
		int step = 60 / cel_move_cnt;
		// A move of zero or less is replaced by one step of 15.
		if (mov <= 0)
		{
			return step;
		}
		return mov;
	}

	private void ply_pos_correct(GameLib app, int num, int mov)
	{
		int step = 60 / cel_move_cnt;
		// Rounds to the nearest step: x = 37 with step 15 gives (37 + 7) / 15 * 15 = 30.
		app.gchr_x[num] = (short)((app.gchr_x[num] + step / 2) / step * step);
		app.gchr_y[num] = (short)((app.gchr_y[num] + step / 2) / step * step);
		// The object position follows so both stay on the same grid point.
		app.gchr_object_x[num] = app.gchr_x[num];
		app.gchr_object_y[num] = app.gchr_y[num];
	}

	private int ply_jump_chk(GameLib app, int x, int y, sbyte muki)
	{
		// 段差の先に着地できる時は 1
		short jx = muki_pos_get(app, 0, (short)x, muki, 60);
		short jy = muki_pos_get(app, 1, (short)y, muki, 60);
		if (jx < 0 || jy < 0 || map_over_chk(app, app.plyIdx, jx / 60, jy / 60))
		{
			return 0;
		}
		// Landing needs land at the target cell and no character there (squ_hit_chk gives -1).
		if (land_hit_chk(app, app.plyIdx, jx, jy) != 0 && squ_hit_chk(app, app.plyIdx, jx, jy, 0) == -1)
		{
			return 1;
		}
		return 0;
	}

	private int scroll_area_chk(GameLib app, short x, short y)
	{
		// 画面の外１マスまでを範囲とする
		if (x + 60 < app.scr_x || x - 60 > app.scr_x + app.scr_put_dot_size_x ||
			y + 60 < app.scr_y || y - 60 > app.scr_y + app.scr_put_dot_size_y)
		{
			return 0;
		}
		return 1;
	}

	private void view_scrl_ctrl(GameLib app)
	{
		gctrl_scroll_base_pos_get(app, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]);
	}

	private void scroll_base_pos_get(GameLib app, int x, int y)
	{
		gctrl_scroll_base_pos_get(app, x, y);
	}

	private void route_search_loop(GameLib app, int loop_bits, int loop_margin)
	{
		GSYS.route_ctrl_init(1);
	}

	//-----------------------------
	// 画面分割
	//-----------------------------
	private void v2_scr_cnt_set(GameLib app, int cnt)
	{
		app.scr_hensu[451] = (short)cnt;
	}

	private void v2_scr_data_set(GameLib app, int idx, int chr, int ofs_x, int ofs_y, int put_x, int put_y)
	{
		// Cell positions become pixels: put_x 3 gives 180.
		gctrl_v2_scr_data_set(app, idx, chr, ofs_x, ofs_y, put_x, put_y, put_x * 60, put_y * 60);
	}

	private void v2_scr_stop_set(GameLib app, int idx, int min_x, int min_y, int max_x, int max_y)
	{
		gctrl_v2_scr_stop_set(app, idx, min_x, min_y, max_x, max_y);
	}

	private void v2_scr_push(GameLib app, int idx)
	{
		gctrl_v2_scr_push(app, idx);
	}

	private void v2_scr_pop(GameLib app, int idx)
	{
		gctrl_v2_scr_pop(app, idx);
	}

	private int v2_chr_view_chk(GameLib app, int chr)
	{
		return gctrl_v2_chr_view_chk(app, chr);
	}

	private void char_view_change(GameLib app, int num)
	{
		gctrl_char_view_change(app, num);
	}

	//-----------------------------
	// ミニマップ
	//  type -1:消す 1:イベント 2:ワープ 3:宝箱
	//-----------------------------
	private void mini_map_point_set(GameLib app, short x, short y, int sx, int sy, int type)
	{
		int i;
		for (i = 0; i < app.mini_map_point_cnt; i++)
		{
			// A marker is found by exact x and y, so setting the same spot again updates it in
			// place.
			if (app.mini_map_point[i][0] == x && app.mini_map_point[i][1] == y)
			{
				break;
			}
		}
		// Only possible when all 64 entries are used and none matched; the new marker is dropped.
		if (i >= app.mini_map_point.Length)
		{
			return;
		}
		if (i == app.mini_map_point_cnt)
		{
			// Type -1 for a new spot does nothing; for an existing one it stores -1, which
			// world_map_show skips.
			if (type == -1)
			{
				return;
			}
			app.mini_map_point_cnt++;
		}
		app.mini_map_point[i] = new int[] { x, y, sx, sy, type };
	}

	//-----------------------------
	// 乗り物
	//-----------------------------
	private short world_ride_pos_get(GameLib app, int ride, int idx)
	{
		return (short)app.world_ride_pos[ride][idx];
	}

	private void world_ride_pos_set(GameLib app, int ride, int idx, int data)
	{
		app.world_ride_pos[ride][idx] = data;
	}

	private int world_flg_ride_map_get(GameLib app, int ride)
	{
		return app.world_flg_ride_map[ride];
	}

	private void world_flg_ride_map_set(GameLib app, int ride, int data)
	{
		app.world_flg_ride_map[ride] = data;
	}

	//-----------------------------
	// ワールドマップ表示
	//-----------------------------
	private void world_map_show_init(GameLib app)
	{
		// 1 マスを 15 ドットで出す
		app.mini_map_zoom = 4;
		// Zoom 4 draws each 60-pixel cell as 15 pixels.
		app.genFlg = 0;
		app.mini_map_draw_wait = 0;
	}

	private void world_map_show(GameLib app)
	{
		// Limits the width to the cells that fit: 960 * 4 / 60 = 64, so a 100-cell map shows 64
		// and x = (960 - 64 * 15) / 2 = 0.
		int szx = app.map_size_x < 960 * app.mini_map_zoom / 60 ? app.map_size_x : 960 * app.mini_map_zoom / 60;
		int szy = app.map_size_y < 640 * app.mini_map_zoom / 60 ? app.map_size_y : 640 * app.mini_map_zoom / 60;
		int x = (960 - szx * 60 / app.mini_map_zoom) / 2;
		int y = (640 - szy * 60 / app.mini_map_zoom) / 2;
		mini_map_write(app, x, y, szx, szy);
		// 印は地図と同じ原点から (mini_map_write のスクロールと同じ寄せ方)
		int ox = Mathf.Clamp(app.gchr_x[app.v2_scr_chr] - szx * 60 / 2 + 30, app.scr_min_x, app.scr_max_x - szx * 60);
		int oy = Mathf.Clamp(app.gchr_y[app.v2_scr_chr] - szy * 60 / 2 + 30, app.scr_min_y, app.scr_max_y - szy * 60);
		for (int i = 0; i < app.mini_map_point_cnt; i++)
		{
			int[] p = app.mini_map_point[i];
			if (p[4] < 0)
			{
				continue;
			}
			// Yellow for chests (3), cyan for warps (2), white for everything else.
			__setColor(app, p[4] == 3 ? 0xFFFF00 : p[4] == 2 ? 0x00FFFF : 0xFFFFFF);
			_fillRect(x + (p[0] - ox) / app.mini_map_zoom, y + (p[1] - oy) / app.mini_map_zoom,
				p[2] / app.mini_map_zoom, p[3] / app.mini_map_zoom);
		}
	}

	private void world_map_ctrl(GameLib app)
	{
		// Input is ignored while a map effect flag is set.
		if (app.efe_draw_flg != 0)
		{
			return;
		}
		// 決定も戻ると同じに閉じる (閉じるのは呼び出し元)
		if ((app.joyOldOffTrg & _KEY_DIR_SELECT) != 0L)
		{
			// Adding the SOFT1 bit makes a release of select count as a back press.
			app.joyOldOffTrg |= _KEY_DIR_SOFT1;
			app.map_rewrite_flg = 1;
		}
	}

	//-----------------------------
	// 移動ルート
	//-----------------------------
	private void move_chr_init(GameLib app)
	{
		for (int i = 0; i < app.move_chr_idx.Length; i++)
		{
			app.move_chr_idx[i] = -1;
			app.move_pos_idx[i] = 0;
			app.move_pos_cnt[i] = 0;
		}
		app.move_chr_cnt = 0;
		app.move_aft_eve = -1;
	}

	private int move_chr_chk(GameLib app, int num)
	{
		for (int i = 0; i < app.move_chr_idx.Length; i++)
		{
			if (app.move_chr_idx[i] == num)
			{
				return i;
			}
		}
		return -1;
	}

	private bool move_char_chk(GameLib app, int num)
	{
		return move_chr_chk(app, num) != -1;
	}

	private int move_chr_make_idx_get(GameLib app, int num)
	{
		// A character that already has a slot keeps it instead of taking a second one.
		int i = move_chr_chk(app, num);
		if (i >= 0)
		{
			return i;
		}
		for (i = 0; i < app.move_chr_idx.Length; i++)
		{
			if (app.move_chr_idx[i] == -1)
			{
				app.move_chr_idx[i] = num;
				app.move_chr_cnt++;
				return i;
			}
		}
		// Returns -1 when all 16 slots are taken.
		return -1;
	}

	private void move_chr_kill(GameLib app, int num)
	{
		int i = move_chr_chk(app, num);
		if (i < 0)
		{
			return;
		}
		app.move_chr_idx[i] = -1;
		app.move_pos_idx[i] = 0;
		app.move_pos_cnt[i] = 0;
		app.move_lop_flg[i] = 0;
		app.move_wait_time[i] = 0;
		// 保存していた速度に戻す
		if (num < 190)
		{
			app.gchr_spd[num] = app.move_chr_spd_mem[i];
		}
		// Characters 200 and 201 also clear scr_flg[KEY_DIR_SC_DN].
		if (num == 200 || num == 201)
		{
			app.scr_flg[KEY_DIR_SC_DN] = 0;
		}
		// Kept at 0 or above even when killing more than was counted.
		if (app.move_chr_cnt > 0)
		{
			app.move_chr_cnt--;
		}
		if (app.move_aft_eve == num)
		{
			app.move_aft_eve = -1;
		}
	}

	private void move_lop_end_set(GameLib app, int num)
	{
		int i = move_chr_chk(app, num);
		if (i >= 0)
		{
			app.move_lop_flg[i] = 0;
		}
		app.move_lop_chr = -1;
	}

	private bool move_play_chk(GameLib app, int num)
	{
		// ルート移動中のプレイヤーは操作できない
		return move_chr_chk(app, num) != -1;
	}

	private void mov_rol_req_reset(GameLib app)
	{
		for (int i = 0; i < app.move_chr_idx.Length; i++)
		{
			// Each slot in use is freed through move_chr_kill, so restored speeds and cleared
			// flags apply to every one.
			if (app.move_chr_idx[i] != -1)
			{
				move_chr_kill(app, app.move_chr_idx[i]);
			}
		}
	}

	private void scr_eve_move_suikomi_req(GameLib app, int chr, int ply)
	{
		// プレイヤーをイベントキャラの位置へ吸い込む
		app.gchr_object_x[ply] = app.gchr_x[chr];
		app.gchr_object_y[ply] = app.gchr_y[chr];
	}

	//-----------------------------
	// 動く床・固定床
	//-----------------------------
	private void mov_flor_init(GameLib app, int num)
	{
		// flo_idx_max rises even when the fixed-floor table is full and nothing is stored.
		app.flo_idx_max++;
		if (app.kotei_flo_cnt < app.kotei_flo_num.Length)
		{
			app.kotei_flo_num[app.kotei_flo_cnt] = (short)num;
			app.kotei_flo_x[app.kotei_flo_cnt] = (short)(app.gchr_x[num] / 60);
			app.kotei_flo_y[app.kotei_flo_cnt] = (short)(app.gchr_y[num] / 60);
			// The footprint rounds up to whole cells: a size of 90 gives (90 + 59) / 60 = 2.
			app.kotei_flo_sx[app.kotei_flo_cnt] = (short)((app.gchr_atr_size_x[num] + 59) / 60);
			app.kotei_flo_sy[app.kotei_flo_cnt] = (short)((app.gchr_atr_size_y[num] + 59) / 60);
			app.kotei_flo_cnt++;
		}
	}

	private void kotei_flo_free(GameLib app, int num)
	{
		for (int i = 0; i < app.kotei_flo_cnt; i++)
		{
			if (app.kotei_flo_num[i] == num)
			{
				// Freeing marks the entry -1 but keeps kotei_flo_cnt, so the slot can be reused by
				// mov_flor_think.
				app.kotei_flo_num[i] = -1;
			}
		}
	}

	private int kotei_flo_chk(GameLib app, int mx, int my)
	{
		for (int i = 0; i < app.kotei_flo_cnt; i++)
		{
			// Half-open cell ranges, and freed (-1) entries are skipped.
			if (app.kotei_flo_num[i] >= 0 && mx >= app.kotei_flo_x[i] && mx < app.kotei_flo_x[i] + app.kotei_flo_sx[i] &&
				my >= app.kotei_flo_y[i] && my < app.kotei_flo_y[i] + app.kotei_flo_sy[i])
			{
				return 1;
			}
		}
		return 0;
	}

	private void mov_flor_hit_chk(GameLib app, int num, short x, short y, int mode)
	{
		kotei_flo_free(app, num);
	}

	private void mov_flor_think(GameLib app, int num, short x, short y)
	{
		// Reuses the first freed slot and sets only its cell; the width and height stay from the
		// slot's last use.
		for (int i = 0; i < app.kotei_flo_cnt; i++)
		{
			if (app.kotei_flo_num[i] == -1)
			{
				app.kotei_flo_num[i] = (short)num;
				app.kotei_flo_x[i] = (short)(x / 60);
				app.kotei_flo_y[i] = (short)(y / 60);
				return;
			}
		}
	}

	private void mov_flor_flg_chk(GameLib app, int num)
	{
		// 止まった床の上は歩ける
		kotei_flo_free(app, num);
		mov_flor_think(app, num, app.gchr_x[num], app.gchr_y[num]);
	}

	// num が乗っている動く床 (床の番号 + 1、無ければ 0)
	private int mov_flo_dis_chk(GameLib app, int num, int mx, int my)
	{
		// Tests num's centre point against each live moving floor (move type 5).
		int x = app.gchr_x[num] + app.gchr_atr_size_x[num] / 2;
		int y = app.gchr_y[num] + app.gchr_atr_size_y[num] / 2;
		for (int i = 0; i < app.eveChrCnt; i++)
		{
			if (app.gchr_move_type[i] == 5 && gchr_chk_life(app, i) &&
				x >= app.gchr_x[i] && x < app.gchr_x[i] + app.gchr_atr_size_x[i] &&
				y >= app.gchr_y[i] && y < app.gchr_y[i] + app.gchr_atr_size_y[i])
			{
				// The floor and its position are recorded only when num fits the mov_yuka arrays.
				if (num < app.mov_yuka_chk_chr.Length)
				{
					app.mov_yuka_chk_chr[num] = (short)i;
					app.mov_yuka_x[num] = app.gchr_x[i];
					app.mov_yuka_y[num] = app.gchr_y[i];
				}
				// Adds 1 so that 0 can mean no floor.
				return i + 1;
			}
		}
		return 0;
	}

	//-----------------------------
	// プレイヤー・仲間
	//-----------------------------
	private void ply_npc_init(GameLib app)
	{
		app.ply_npc_muki = -1;
	}

	// 操作していない方の主人公
	private int ply_npc_get(GameLib app)
	{
		return app.plyIdx == 0 ? 1 : 0;
	}

	private void ply_main_chg(GameLib app)
	{
		// 操作キャラ (0 と 1) を入れ替える
		int sub = app.plyIdx == 0 ? 1 : 0;
		// The old controlled character becomes the sub, and scr_hensu[4085] mirrors the new index.
		app.ply_sub_num = app.plyIdx;
		app.plyIdx = (sbyte)sub;
		app.scr_hensu[4085] = app.plyIdx;
		gctrl_char_view_change(app, app.plyIdx);
	}

	private void switch_on_chr_chk(GameLib app, int num)
	{
		// スイッチに何か乗っていればオン
		int hit = squ_hit_chk(app, num, app.gchr_x[num], app.gchr_y[num], 2);
		// Any hit at index 0 or above turns the switch on; -1 turns it off.
		app.gchr_spc[num] = (sbyte)(hit >= 0 ? 1 : 0);
	}

	private void tbox_tmp_think(GameLib app, int num)
	{
		app.gchr_object_x[num] = app.gchr_x[num];
		app.gchr_object_y[num] = app.gchr_y[num];
	}

	private void run_scr_work_clr(GameLib app)
	{
		app.wk_scr_ofs_x = 0;
		app.wk_scr_ofs_y = 0;
		app.wk_scr_ofs_chr = 0;
	}

	private string get_chr_name(GameLib app, int idx)
	{
		// Negative indices and ones past the name table give an empty string.
		if (idx < 0)
		{
			return "";
		}
		if (idx < app.ply_name_tbl.Length)
		{
			return app.ply_name_tbl[idx];
		}
		return "";
	}

	private int haichi_iwa_idx(GameLib app)
	{
		// 配置した岩の数
		int cnt = 0;
		for (int i = 0; i < app.eveChrCnt; i++)
		{
			// Counts live characters with move type 2.
			if (gchr_chk_life(app, i) && app.gchr_move_type[i] == 2)
			{
				cnt++;
			}
		}
		return cnt;
	}

	private void yousei_list_init(GameLib app)
	{
		// The cursor and the list start are saved before being reset to 0, so they can be put back
		// later.
		app.itemIdxKeep = app.itemIdx;
		app.itemIdxStaKeep = (sbyte)app.itemIdxSta;
		app.yousei_list_draw_flg = true;
		app.selGrp = 0;
		app.itemIdx = 0;
		app.itemIdxSta = 0;
		// 閉じる時は menu_stat_skill_ret が元のリストを作り直す
		add_menu(new Delegate(menu_item_ctrl), new Delegate(menu_stat_skill_draw), new Delegate(menu_stat_skill_ret));
	}

	//-----------------------------
	// 畑の箱
	//  scr_hensu[3696 + 箱] 種類 (1～4、0:空き)  [3702] 収穫アイテム  [3708] 個数
	//  [3714～3749] 植えた時間  [3759] 植えた印  [3767] 育つ時間 (分)
	//-----------------------------
	// 箱の種類ごとの収穫 {アイテム, 個数}
	private static short[][] tbox_syuukaku_tbl = new short[][] {
		new short[] { 1, 3 }, new short[] { 2, 3 }, new short[] { 3, 2 }, new short[] { 4, 1 }
	};
	private int tbox_drop_idx;

	// 取り出した箱 (0～3)
	private void tbox_DropSet(GameLib app, int idx)
	{
		tbox_drop_idx = idx;
	}

	// 箱を置いて育て始める
	private void tbox_SetArea(GameLib app, int pos)
	{
		// Stores the type as drop index + 1, so 0 still means an empty box.
		app.scr_hensu[3696 + pos] = (short)(tbox_drop_idx + 1);
		// Planting sets the planted mark and then fills in the harvest and timer.
		app.scr_hensu[3759 + pos] = 1;
		tbox_syuukaku_set(app, pos);
	}

	// 収穫したものを受け取り、また育て始める
	private void tbox_SetItem(GameLib app, int pos)
	{
		// The harvest count has to be set before item_chk gives the item.
		app.item_chk_cnt = app.scr_hensu[3708 + pos];
		item_chk(app, app.scr_hensu[3702 + pos], 1);
		tbox_syuukaku_set(app, pos);
	}

	private void tbox_syuukaku_set(GameLib app, int pos)
	{
		// The box must hold a type of 1-4; type 0 would read row -1. Drop index 2 gives type 3,
		// row 2, item 3 and count 2.
		int type = app.scr_hensu[3696 + pos] - 1;
		app.scr_hensu[3702 + pos] = tbox_syuukaku_tbl[type][0];
		app.scr_hensu[3708 + pos] = tbox_syuukaku_tbl[type][1];
		// Stores the growth time for this type before the planting time is recorded by
		// set_ueki_time.
		app.scr_hensu[3767 + pos] = (short)getUekiSyuukakuTime(type, 0);
		set_ueki_time(app, pos);
	}
}
