/*
 * Draws the 2D screens: the startup black screen and logo, the title with its blinking prompt,
 * padded numbers, gauges, bust-ups, the mini-map frame, top messages, battle turn order and
 * status-icon counts. It also drives the 3D side: camera start and end, and moving, rotating,
 * scaling and colouring indexed objects. Image effects sit in one static list that Draw advances
 * each frame, dropping entries once they report they are done. 2D particle requests go into fixed
 * parallel arrays, wait out their delays, and are then handed to the particle system in world
 * units. Script Shift_JIS text is decoded through a lazily created code page 932 encoding.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 画面ごとの描画 (数字・バストアップ・ミニマップ・タイトル) と3D描画の下回り
/// </summary>
public partial class gameSystem
{
	/// <summary>
	/// 画像エフェクト (スクリプトの TWIRL, VORTEX ... で積まれる)
	/// </summary>
	public class ImageEffect
	{
		/// <summary>
		/// Static, so every gameSystem shares this one list; Draw and ResetImageEfeList read it,
		/// and ResetVortex removes entries from it.
		/// </summary>
		public static List<ImageEffect> _list = new List<ImageEffect>();

		public virtual void Init(int[] prm)
		{
		}

		/// <summary>
		/// 1フレーム進める。終わったらtrue
		/// </summary>
		public virtual bool Update()
		{
			// The base effect finishes on its first Update, so Draw ends it and removes it on the
			// first frame.
			return true;
		}

		public virtual void End()
		{
		}

		public static void Draw()
		{
			// Walks from the end so RemoveAt does not shift any entry still to be visited.
			for (int i = _list.Count - 1; i >= 0; i--)
			{
				if (_list[i].Update())
				{
					// End runs before the entry leaves the list, so an effect can release what it
					// holds while it is still reachable.
					_list[i].End();
					_list.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Every entry gets End before the list is cleared, whether or not its Update had finished.
		/// </summary>
		public static void ResetImageEfeList()
		{
			for (int i = 0; i < _list.Count; i++)
			{
				_list[i].End();
			}
			_list.Clear();
		}
	}

	/// <summary>
	/// 2Dレイヤーのオブジェクト
	/// </summary>
	public GameObject[] gobj2d_tbl = new GameObject[8];

	/// <summary>
	/// 3Dカメラ
	/// </summary>
	public Quaternion _rot = Quaternion.identity;
	public Shader standardShader;
	public Shader cutoutShader;

	public Font[] tex_font_res = new Font[1];

	public string ver_str = "";

	/// <summary>
	/// バストアップの立ち位置
	/// </summary>
	public int defBustupPosion = 2;
	public int firstBustupPosion = -1;
	public int updateBustupPosion = -1;

	/// <summary>
	/// ライセンス・メッセージウィンドウ
	/// </summary>
	public bool isDrawLicensesWin = false;
	public bool isDrawMsgWin = false;
	/// <summary>
	/// Parallel arrays with 16 slots; draw_2d_req_cnt is the number of slots used, and a request
	/// past 16 is dropped.
	/// </summary>
	public int waitNasuFont = 0;

	int title_anime_cnt = 0;
	CameraClearFlags draw3d_clear_flags = CameraClearFlags.Depth;

	/// <summary>
	/// 2Dパーティクルのリクエスト
	/// </summary>
	int[] draw_2d_req_no = new int[16];
	int[] draw_2d_req_x = new int[16];
	int[] draw_2d_req_y = new int[16];
	int[] draw_2d_req_wait = new int[16];
	int[] draw_2d_req_layer = new int[16];
	int draw_2d_req_cnt = 0;

	/// <summary>
	/// ロゴの後のフェーズ
	/// </summary>
	short[] logo_pha_chg = new short[] { 5 };

	/// <summary>
	/// 点滅するマークのアルファ
	/// </summary>
	int[] mark_alpha_tbl = new int[] { 0, 10, 20, 30, 40, 50, 40, 30, 20, 10 };

	/// <summary>
	/// アイテムの品質ごとの文字色番号
	/// </summary>
	sbyte[] col_idx_tbl = new sbyte[] { 10, 10, 10, 10, 10, 10 };

	/// <summary>
	/// 3つあるフラッシュの色
	/// </summary>
	Color[] cam_flush_col = new Color[] {
		new Color(1f, 1f, 1f, 1f),
		new Color(1f, 1f, 1f, 1f),
		new Color(1f, 1f, 1f, 1f),
	};

	/// <summary>
	/// マップごとのダメージ床 (先頭パターン, 最終パターン, 取得レイヤー)
	/// </summary>
	int[,] map_dmg_ptn_tbl = map_dmg_ptn_tbl_make();

	/// <summary>
	/// Gives 100 rows (one per map); each row starts as first and last pattern -1 with layer 0.
	/// </summary>
	static int[,] map_dmg_ptn_tbl_make()
	{
		int[,] tbl = new int[100, 3];
		for (int i = 0; i < 100; i++)
		{
			tbl[i, 0] = -1;
			tbl[i, 1] = -1;
			tbl[i, 2] = 0;
		}
		return tbl;
	}

	/// <summary>
	/// 画像のパターン (x, y, w, h)。絵の無い間は 1x1
	/// </summary>
	short[] sys01_ptn = ptn_tbl_make(90);
	short[] sys03_ptn = ptn_tbl_make(16);
	short[] sys04_ptn = ptn_tbl_make(5);
	short[] sys05_ptn = ptn_tbl_make(44);
	short[] esys05_ptn = ptn_tbl_make(44);
	short[] title_new_ptn = ptn_tbl_make(6);

	/// <summary>
	/// Lays out num patterns of four shorts each (x, y, w, h), so 90 patterns take 360 shorts; w
	/// and h start at 1 and x and y at 0.
	/// </summary>
	static short[] ptn_tbl_make(int num)
	{
		short[] tbl = new short[num * 4];
		for (int i = 0; i < num; i++)
		{
			tbl[i * 4 + 2] = 1;
			tbl[i * 4 + 3] = 1;
		}
		return tbl;
	}

	/// <summary>
	/// 文字列テーブル
	/// </summary>
	string[] num_str_large = new string[] {
		"num_str_large0", "num_str_large1", "num_str_large2", "num_str_large3", "num_str_large4",
		"num_str_large5", "num_str_large6", "num_str_large7", "num_str_large8", "num_str_large9",
	};

	string[][] gatya_help_str = new string[][] {
		new string[] { "gatya_help_str0_0", "gatya_help_str0_1" },
		new string[] { "gatya_help_str1_0", "gatya_help_str1_1" },
		new string[] { "gatya_help_str2_0", "gatya_help_str2_1" },
		new string[] { "gatya_help_str3_0", "gatya_help_str3_1" },
	};

	string[] gatya_list_str = new string[] { "gatya_list_str0", "gatya_list_str1" };

	string[] gatya_rare_str_tbl = new string[] {
		"gatya_rare_str_tbl0", "gatya_rare_str_tbl1", "gatya_rare_str_tbl2", "gatya_rare_str_tbl3",
		"gatya_rare_str_tbl4", "gatya_rare_str_tbl5", "gatya_rare_str_tbl6", "gatya_rare_str_tbl7",
	};

	/*-------------------------------------------------
	 * 起動画面
	 * mode 1 : 黒で消す  0 : 読み込み中 (ロゴ)
	 *-------------------------------------------------
	 */
	private void init_start_draw(int mode)
	{
		GameLib app = gameLibWork;
		__setColor(app, 0);
		_fillRect(0, 0, 960, 640);
		if (mode == 0 && shared_data.all_img[1] != -1)
		{
			// Only for mode 0, and only once image slot 1 is loaded (not -1); otherwise the screen
			// stays black.
			SprReqSubF(shared_data.all_img[1], 0, 0, -1, -1, -1, -1, 0, 0, 1f, 1f, 0, -1, 0, 100, 100);
		}
	}

	/*-------------------------------------------------
	 * タイトル
	 *-------------------------------------------------
	 */
	private void draw_title_init(GameLib app)
	{
		// Restarting the counter at 0 makes the prompt start in its visible half of the blink
		// cycle.
		title_anime_cnt = 0;
		clip_set_flg = false;
		clip_stack.Clear();
		g2d_req_init(1f);
	}

	/// <summary>
	/// Shown each frame: black clear, stretched background, centred logo, then the blinking prompt.
	/// </summary>
	private void draw_title(GameLib app)
	{
		int w, h;

		__setColor(app, 0);
		_fillRect(0, 0, 960, 640);
		// 背景は画面いっぱいに伸ばす
		if (shared_data.all_img[2] != -1)
		{
			// The scale is screen size over image size, so a 480x320 image on a 960x640 screen is
			// drawn at 2x on both axes.
			w = Iget_image_width(shared_data.all_img[2]);
			h = Iget_image_height(shared_data.all_img[2]);
			if (w > 0 && h > 0)
			{
				SprReqSubF(shared_data.all_img[2], -screen_ofx, -screen_ofy, -1, -1, -1, -1, 0, 0, (float)screen_width / w, (float)screen_height / h, 0, -1, 0, 100, 100);
			}
			else
			{
				// A zero width or height would make the scale divide by zero, so the image is
				// drawn at 1x instead.
				SprReqSubF(shared_data.all_img[2], -screen_ofx, -screen_ofy, -1, -1, -1, -1, 0, 0, 1f, 1f, 0, -1, 0, 100, 100);
			}
		}
		// ロゴ
		draw_ptn(app, 566, 480 - get_ptn_width(app, 566) / 2, 40);
		// メニューが出るまでは押してね表示を点滅
		if (app.logo_cnt != -1)
		{
			// With 30 frames per half cycle, counts 0-29 show the prompt and 30-59 hide it, and so
			// on.
			if (title_anime_cnt / 30 % 2 == 0)
			{
				// Centred on x = 480 by taking away half the pattern's width.
				draw_ptn(app, 567, 480 - get_ptn_width(app, 567) / 2, 460);
			}
		}
		title_anime_cnt++;
	}

	/*-------------------------------------------------
	 * 数字
	 *-------------------------------------------------
	 */
	private int kazu_keta_get(GameLib app, long num)
	{
		// Counts decimal digits of the magnitude: -1234 becomes 1234 and gives 4; 0 gives 1.
		int keta = 1;
		if (num < 0)
		{
			num = -num;
		}
		while (num >= 10)
		{
			num /= 10;
			keta++;
		}
		return keta;
	}

	/// <summary>
	/// 数字を1桁ずつ描く。x は1の位の位置で、上の位は w ずつ左
	/// keta : 0で埋める桁数
	/// </summary>
	private void draw_kazu_str_sub(GameLib app, long num, int keta, int x, int y, int mode, int type, int w, int pri)
	{
		// Trace for num = -42, keta = 4, x = 300, w = 16: '2' at 300, '4' at 284, '0' at 268 and
		// 252, then '-' at 236.
		int i;
		int minus = 0;
		if (num < 0)
		{
			minus = 1;
			num = -num;
		}
		i = 0;
		do
		{
			// The digit glyph is the one-character slice of nums at position num % 10.
			drawString_sub(app, nums.Substring((int)(num % 10), 1), x - i * w, y, type);
			num /= 10;
			i++;
		}
		while (num != 0 || i < keta);
		if (minus != 0)
		{
			// The sign goes one step left of the last digit drawn, padding included.
			drawString_sub(app, "-", x - i * w, y, type);
		}
	}

	/// <summary>
	/// 数字が無いときに keta 桁ぶん - を描く
	/// </summary>
	private void minus_draw_str(GameLib app, int x, int y, int keta, int mode, int type, int w)
	{
		for (int i = 0; i < keta; i++)
		{
			// Fills keta places going left from x, the same spacing draw_kazu_str_sub uses for
			// digits.
			drawString_sub(app, "-", x - i * w, y, type);
		}
	}

	private void draw_kazu_img(GameLib app, long num, int keta, int x, int y, int mode, int type, int pri)
	{
		// Default width is half the font size per digit, at 100% zoom.
		draw_kazu_img_sub(app, num, keta, x, y, 100, 100, mode, type, font_size / 2, pri, 0);
	}

	/// <summary>
	/// 画像の数字。zoom は%、w は1桁の幅 (x は1の位の位置)
	/// </summary>
	private void draw_kazu_img_sub(GameLib app, long num, int keta, int x, int y, int zoomx, int zoomy, int mode, int type, int w, int pri, int alpha)
	{
		// Keeps the current size so it can be put back after drawing.
		int size = font_size;
		// zoomy scales the font height, e.g. font_size 24 at 150 gives 36; zoomx scales the digit
		// spacing.
		set_font_type2(font_size * zoomy / 100);
		draw_kazu_str_sub(app, num, keta, x, y, mode, type, w * zoomx / 100, pri);
		// Puts the size back so later text is not drawn at the zoomed size.
		set_font_type2(size);
	}

	/*-------------------------------------------------
	 * ゲージ
	 *-------------------------------------------------
	 */
	/// <summary>
	/// 起動中の読み込みゲージ (len は0〜100)
	/// </summary>
	private void draw_gage(GameLib app, int len)
	{
		__setColor(app, 0x404040);
		_fillRect(180, 560, 600, 12);
		__setColor(app, 0xffffff);
		// The bar width is 600 * len / 100, so len 50 fills 300 pixels over the grey track.
		_fillRect(180, 560, 600 * len / 100, 12);
	}

	/// <summary>
	/// 音量ゲージ
	/// </summary>
	private void vol_gage_draw(GameLib app, int val, int max, int x, int y, int w)
	{
		__setColor(app, 0x404040);
		_fillRect(x, y, w, 20);
		__setColor(app, 0xffff00);
		// Yellow fill of w * val / max, e.g. val 3 of max 10 on w 200 gives 60; max must be
		// non-zero, because integer division by zero throws.
		_fillRect(x, y, w * val / max, 20);
		__setColor(app, 0xffffff);
		// The value is right-aligned just past the gauge's right end.
		draw_kazu_str_sub(app, val, 1, x + w + 40, y - 2, 0, 8, font_size / 2, 0);
	}

	/// <summary>
	/// 魔寄せのゲージ。溜まり具合は scr_hensu[1436 + code] (100で満タン、mode 0)
	/// ptn : 選んでいる移動パターン
	/// </summary>
	private void mayose_gauge_draw(GameLib app, int x, int y, int mode, int code, int ptn)
	{
		int w = 240;
		// A fill level where 100 means full.
		int val = app.scr_hensu[1436 + code];
		window_draw(app, x, y, w + 8, 24, 256, 2, 100, 100);
		if (mode == 0)
		{
			__setColor(app, 0xffff00);
			_fillRect(x + 4, y + 4, w, 16);
		}
		else
		{
			__setColor(app, 0x00c0ff);
			// Other modes draw a blue bar in proportion: a level of 50 fills 120 of 240 pixels.
			_fillRect(x + 4, y + 4, w * val / 100, 16);
		}
		__setColor(app, 0xffffff);
	}

	/*-------------------------------------------------
	 * バストアップ
	 *-------------------------------------------------
	 */
	/// <summary>
	/// 会話のバストアップ。num が胴体のパターンで、顔・口・照れはその後ろに並ぶ
	/// rgb_alpha : 話していない人は暗くする
	/// </summary>
	private void msg_bup_draw(GameLib app, int x, int y, int chr, int num, int face, int mouth, int tere, int cnt, int rgb_alpha)
	{
		// Drawn body first, then face, mouth and blush, so each later layer sits on top; face,
		// mouth and blush patterns are offsets from num.
		draw_ptn_sub2(app, num, x, y, 100, 100, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
		if (face > 0)
		{
			draw_ptn_sub2(app, num + face, x, y, 100, 100, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
		}
		// The mouth is shown only on odd 8-frame blocks (cnt 8-15, 24-31, ...), which makes it
		// flap while cnt rises.
		if (mouth > 0 && cnt / 8 % 2 != 0)
		{
			draw_ptn_sub2(app, num + mouth, x, y, 100, 100, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
		}
		if (tere > 0)
		{
			draw_ptn_sub2(app, num + tere, x, y, 100, 100, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
		}
	}

	/// <summary>
	/// メニューのバストアップ
	/// </summary>
	private void menu_bup_draw(GameLib app, int x, int y, int chr, int face, int flg, int alpha)
	{
		// The pattern is the character's first bust-up pattern plus the face offset.
		draw_ptn_sub2(app, stat_bup_start_tbl[chr] + face, x, y, 100, 100, 0, alpha, 100, 0, 0, 0, 0, 0, 0);
	}

	/// <summary>
	/// キャラ顔アイコン
	/// mode 1:顔アイコン 4:3Dモデル (2Dでは描かない)
	/// alpha_mode 0:通常 1:暗い 2:選択 3:選択して暗い
	/// </summary>
	private void menu_bup_draw_sub(GameLib app, int x, int y, int chr, int mode, int face, int alpha_mode, int ofx, int ofy, int ofw, int zoom_flg, int deg, int pri)
	{
		int rgb = 100;
		int pat;
		// Mode 4 is for the 3D model, and a negative chr means no character, so neither draws
		// here.
		if (mode == 4 || chr < 0)
		{
			return;
		}
		if (alpha_mode == 1 || alpha_mode == 3)
		{
			// Dimmed modes 1 and 3 pass KEY_DIR_ANA_ALL as the colour value instead of 100.
			rgb = KEY_DIR_ANA_ALL;
		}
		pat = chr_pat_get_sub(app, get_ply_ptn(app, chr), 3, 0);
		// The half-scale flag is set just for this one draw and then put back, so other character
		// draws keep their scale.
		sbyte prevScaleFlg = chr_draw_scale_half_flg;
		chr_draw_scale_half_flg = 1;
		gchr_draw_chr(app, 0, x, y, (short)pat, 100, rgb, 0, 0);
		chr_draw_scale_half_flg = prevScaleFlg;
	}

	/*-------------------------------------------------
	 * ミニマップ
	 *-------------------------------------------------
	 */
	private void mini_map_draw(GameLib app)
	{
		int szx = 9, szy = 7;
		int x, y;
		// A non-zero wait skips drawing for that many frames.
		if (app.mini_map_draw_wait > 0)
		{
			app.mini_map_draw_wait--;
			return;
		}
		// A zoom of 0 or below is reset to 4, since the sizes below divide by it.
		if (app.mini_map_zoom <= 0)
		{
			app.mini_map_zoom = 4;
		}
		// Anchors the box 8 pixels from the right edge; at zoom 4 the 9x7 cells take 135x105
		// pixels, so x = 817 + screen_ofx.
		x = 960 + screen_ofx - szx * 60 / app.mini_map_zoom - 8;
		y = 8 - screen_ofy;
		// The backing box is 2 pixels larger on every side; unchecked is needed because 0x80000000
		// is above int.MaxValue.
		fillRectRGB(x - 2, y - 2, szx * 60 / app.mini_map_zoom + 4, szy * 60 / app.mini_map_zoom + 4, unchecked((int)0x80000000), 0, 1);
		mini_map_write(app, x, y, szx, szy);
	}

	/// <summary>
	/// ミニマップの目的地マーク
	/// </summary>
	private void mini_map_obj_pos_draw(GameLib app, int x, int y, int size)
	{
		__setColor(app, 0xffff00);
		// A filled square with a black outline of the same size.
		_fillRect(x, y, size, size);
		__setColor(app, 0);
		_drawRect(x, y, size, size);
	}

	/*-------------------------------------------------
	 * マップ
	 *-------------------------------------------------
	 */
	/// <summary>
	/// ドット位置のパーツ番号 (layer 0:下 1:上 2:さらに上) 何もない・マップの外は -1
	/// </summary>
	private int map_ptn_no_get(GameLib app, int x, int y, int layer)
	{
		int parts;
		int cx = x / app.map_cel_size;
		int cy = y / app.map_cel_size;
		// Negative x or y is rejected before the division matters, because C# division rounds
		// toward zero and -1 / 60 would give cell 0.
		if (x < 0 || y < 0 || cx >= app.map_size_x || cy >= app.map_size_y)
		{
			return -1;
		}
		if (layer == 1)
		{
			parts = (int)app.map_ex_data[cx][cy];
		}
		else if (layer == 2)
		{
			parts = (int)app.map_ex2_data[cx][cy];
		}
		else
		{
			parts = (int)app.map_data_put[cx][cy];
		}
		// Only the low 16 bits decide emptiness: 0x0001FFFF counts as -1, while 0x00010005 returns
		// 5.
		if ((short)parts == -1)
		{
			return -1;
		}
		return parts & 65535;
	}

	/// <summary>
	/// ループでワープしたとき、ワールド座標のオブジェクト (種類 0, 2) をずらす
	/// </summary>
	private void map_top_obj_ofs_add(GameLib app, int ofs_x, int ofs_y)
	{
		// Goes through all 400 slots, but moves only those whose use value is 0 or 2.
		for (int i = 0; i < 400; i++)
		{
			if (app.map_top_obj_use[i] == 0 || app.map_top_obj_use[i] == 2)
			{
				// Each unit of offset moves the object by 65535 along that axis.
				app.map_top_obj_x[i] += ofs_x * 65535;
				app.map_top_obj_y[i] += ofs_y * 65535;
			}
		}
	}

	/// <summary>
	/// 目標への向き (0:右 1:上 2:左 3:下)
	/// </summary>
	private int ptn_sub_deg_get(GameLib app, int x1, int y1, int x2, int y2, int muki)
	{
		return pos_vec_get(x1, y1, x2, y2, muki);
	}

	/// <summary>
	/// 固定小数の掛け算 (4096 が 1、sin90_tbl と同じ)
	/// </summary>
	private int mulFX(GameLib app, int a, int b)
	{
		// Fixed point with 12 fraction bits: 8192 (2.0) times 2048 (0.5) gives 16777216 >> 12 =
		// 4096 (1.0); the long product keeps the multiply from overflowing int.
		return (int)(((long)a * b) >> 12);
	}

	/// <summary>
	/// 先頭キャラのマップパターン (キャラ0が56で、キャラ順に並ぶ)
	/// </summary>
	private short get_ply_ptn(GameLib app, int chr)
	{
		// chr 3 gives pattern 59.
		return (short)(56 + chr);
	}

	/*-------------------------------------------------
	 * 上に出るメッセージ
	 * tbl : 0 x, 1 y, 2 番号, 3 色, 4 センタリング, 5 次のメッセージで消す, 6 残り時間, 7 時間, 8 位置
	 *-------------------------------------------------
	 */
	private void top_msg_draw(GameLib app)
	{
		int type;
		for (int i = 0; i < KEY_DIR_16; i++)
		{
			// Column 0 set to 9999 marks an empty slot.
			if (app.top_msg_tbl[i][0] == 9999)
			{
				continue;
			}
			__setColor(app, col_tbl[app.top_msg_tbl[i][3]]);
			setHutiColor(app, 0);
			// Type 4 is always set; bit 1 is added when column 4 asks for centring.
			type = 4;
			if (app.top_msg_tbl[i][4] != 0)
			{
				type |= 1;
			}
			drawString_sub(app, app.top_msg[i], app.top_msg_tbl[i][0], app.top_msg_tbl[i][1], type);
			// A message with time 0 in column 7 stays until something else clears it; otherwise
			// column 6 counts down one per frame.
			if (app.top_msg_tbl[i][7] > 0)
			{
				app.top_msg_tbl[i][6]--;
				if (app.top_msg_tbl[i][6] <= 0)
				{
					// When the count runs out the slot is freed the same way it is marked empty,
					// and the live count drops.
					app.top_msg_tbl[i][0] = 9999;
					app.top_msg[i] = "";
					app.top_msg_tbl_cnt--;
				}
			}
		}
		__setColor(app, 0xffffff);
	}

	/*-------------------------------------------------
	 * 画面上半分の描画 (2画面のとき)
	 *-------------------------------------------------
	 */
	private void top_half_draw(GameLib app)
	{
		// scr_hensu[451] is the split-screen count set by v2_scr_cnt_set; 0 means one screen, so
		// there is no divider.
		if (app.scr_hensu[451] == 0)
		{
			return;
		}
		__setColor(app, 0xffffff);
		// A 2-pixel white line across the screen at the second view's y offset.
		_fillRect(-screen_ofx, app.v2_scr_ofs_y[1] - 1, screen_width, 2);
	}

	/*-------------------------------------------------
	 * 戦闘の行動順
	 *-------------------------------------------------
	 */
	private void que_tbl_move_draw(GameLib app)
	{
		int x = 8 - screen_ofx;
		int y = 8 - screen_ofy;
		for (int i = 0; i < app.btl_act_que_tbl.Length; i++)
		{
			int idx = app.btl_act_que_tbl[i];
			// The queue ends at the first negative entry.
			if (idx < 0)
			{
				break;
			}
			// Indices below btl_ply_max are party members (blue); the rest are enemies (red).
			if (idx < app.btl_ply_max)
			{
				__setColor(app, 0x0080ff);
			}
			else
			{
				__setColor(app, 0xff4040);
			}
			// 24-pixel squares laid out every 28 pixels from the top-left corner.
			_fillRect(x + i * 28, y, 24, 24);
		}
		__setColor(app, 0xffffff);
	}

	/*-------------------------------------------------
	 * 状態アイコンの数
	 * mode 0:状態 1:耐性 2:気溜め
	 *-------------------------------------------------
	 */
	private int st_icon_draw_num_get(GameLib app, int stat, int mode, int idx)
	{
		int ret = 0;
		int a;
		if (mode == 0)
		{
			for (a = 0; a < stat_darw_list.Length; a++)
			{
				// Mode 0 counts the status bits of stat that appear in stat_darw_list.
				if ((stat & stat_darw_list[a]) != 0)
				{
					ret++;
				}
			}
		}
		else if (mode == 1)
		{
			for (a = 0; a < stat_taisei_darw_list.Length; a++)
			{
				if ((app.btl_chr_flg3[idx] & stat_taisei_darw_list[a]) != 0)
				{
					// The resistance at bit 29 counts only while bit 25 of flg2 is clear; any
					// other resistance counts only while its matching status is not active in
					// stat.
					if ((stat_taisei_darw_list[a] == (1 << 29) && (app.btl_chr_flg2[idx] & (1 << 25)) == 0)
						|| (stat_taisei_darw_list[a] != (1 << 29) && (stat & stat_darw_list[a]) == 0))
					{
						ret++;
					}
				}
			}
		}
		else
		{
			// Mode 2 gives at most 1: bit 26 set, and only for a party member.
			if ((app.btl_chr_flg[idx] & (1 << 26)) != 0 && idx < app.btl_ply_max)
			{
				ret++;
			}
		}
		return ret;
	}

	/*-------------------------------------------------
	 * 2Dパーティクル
	 *-------------------------------------------------
	 */
	private void draw_2d_req_init(GameLib app)
	{
		// Only the count is reset; the old entries are overwritten by the next requests.
		draw_2d_req_cnt = 0;
	}

	/// <summary>
	/// layer : 描くレイヤー
	/// </summary>
	private void draw_2d_req(GameLib app, int no, int x, int y, int wait, int layer)
	{
		// When all 16 slots are full the request is silently dropped.
		if (draw_2d_req_cnt >= draw_2d_req_no.Length)
		{
			return;
		}
		draw_2d_req_no[draw_2d_req_cnt] = no;
		draw_2d_req_x[draw_2d_req_cnt] = x;
		draw_2d_req_y[draw_2d_req_cnt] = y;
		draw_2d_req_wait[draw_2d_req_cnt] = wait;
		draw_2d_req_layer[draw_2d_req_cnt] = layer;
		draw_2d_req_cnt++;
	}

	private void draw_2d_req_draw(GameLib app)
	{
		// Uses layer 1 and mode 0.
		draw_2d_req_draw_sub(app, 1, 0);
	}

	/// <summary>
	/// 待ちの終わったリクエストをエフェクトに出す
	/// </summary>
	private void draw_2d_req_draw_sub(GameLib app, int layer, int mode)
	{
		for (int i = 0; i < draw_2d_req_cnt; i++)
		{
			if (draw_2d_req_no[i] == -1)
			{
				continue;
			}
			// A delayed request loses one frame of wait per call and is emitted on the first call
			// after the wait reaches 0.
			if (draw_2d_req_wait[i] > 0)
			{
				draw_2d_req_wait[i]--;
				continue;
			}
			// Screen pixels become world units with (480, 320) as the origin and y flipped: (580,
			// 220) becomes (1, 1).
			efe_particle_set(draw_2d_req_no[i], (draw_2d_req_x[i] - 480) / 100f, (320 - draw_2d_req_y[i]) / 100f, 0f, 0f, 1f, 1f, 0f, Vector3.zero, Vector3.zero, "");
			// Marked -1 so it is emitted only once; the slot stays counted until draw_2d_req_init.
			draw_2d_req_no[i] = -1;
		}
	}

	/*-------------------------------------------------
	 * マップエフェクト
	 *-------------------------------------------------
	 */
	/// <summary>
	/// efe_draw_time を数え、出し終わったら efe_draw_flg に 0x80 を立てて true。
	/// エフェクトが無ければ (0) 何も立てずに true
	/// </summary>
	private bool disp_efe_ctrl(GameLib app)
	{
		// Flag 0 (no effect) and flag with 0x80 (already finished) both return true straight away.
		if (app.efe_draw_flg == 0 || (app.efe_draw_flg & 0x80) != 0)
		{
			return true;
		}
		if (app.efe_draw_time > 0)
		{
			app.efe_draw_time--;
		}
		// Trace: flag 1 with time 2 returns false on the first call (time 1), then on the second
		// call time hits 0, 0x80 is set, and it returns true.
		if (app.efe_draw_time <= 0)
		{
			app.efe_draw_flg |= 0x80;
			return true;
		}
		return false;
	}

	/// <summary>
	/// efe_set で積んだエフェクトを出す
	/// </summary>
	private void efe_draw(GameLib app)
	{
		draw_req_effect(0, 0);
	}

	/// <summary>
	/// 渦のエフェクトを止める
	/// </summary>
	private void ResetVortex()
	{
		// Walks from the end so removals do not skip entries; other effect types are left running.
		for (int i = ImageEffect._list.Count - 1; i >= 0; i--)
		{
			if (ImageEffect._list[i] is Vortex)
			{
				ImageEffect._list[i].End();
				ImageEffect._list.RemoveAt(i);
			}
		}
	}

	/*-------------------------------------------------
	 * ポイントの入り方
	 * mode 1:課金 2:チケット
	 *-------------------------------------------------
	 */
	private void drawPointIn(GameLib app, int mode)
	{
		window_draw(app, 6, 130, 948, 372, KEY_DIR_18, 1, 100, 100);
		__setColor(app, 0xffffff);
		if (mode == 1)
		{
			draw_ptn_sub(app, 235, 80, 200, 65, 65, 0);
			draw_kazu_img(app, kakin_dat_get(app), 1, 300, 204, 0, 0, 0);
		}
		else
		{
			draw_ptn_sub(app, 238, 80, 200, 65, 65, 0);
			// A negative ticket count is shown as 0.
			draw_kazu_img(app, GetTicket(app) < 0 ? 0 : GetTicket(app), 1, 300, 204, 0, 0, 0);
		}
	}

	/*-------------------------------------------------
	 * 文字コード
	 * スクリプトのShift_JISを文字列にする
	 *-------------------------------------------------
	 */
	private string sjis_to_unicode(sbyte[] buf, int idx, int len)
	{
		byte[] b = new byte[len];
		// Block copying from sbyte to byte keeps the bit patterns, so -127 becomes 129; idx and
		// len count bytes.
		Buffer.BlockCopy(buf, idx, b, 0, len);
		return sjis_decode(b);
	}

	private static System.Text.Encoding sjis_enc;

	private string sjis_decode(byte[] b)
	{
		if (sjis_enc == null)
		{
			// Code page 932 is Shift_JIS. Some .NET runtimes only have it once
			// CodePagesEncodingProvider is registered, so this is done once on first use and the
			// encoding is cached in the static field.
			System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
			sjis_enc = System.Text.Encoding.GetEncoding(932);
		}
		return sjis_enc.GetString(b);
	}

	/*-------------------------------------------------
	 * 3D
	 *-------------------------------------------------
	 */
	private GameObject m_obj_get(int idx)
	{
		// An index out of range gives null, so the M_post helpers below do nothing for it.
		if (idx < 0 || idx >= GSYS.cobj_data_obj.Length)
		{
			return null;
		}
		return GSYS.cobj_data_obj[idx];
	}

	private void M_postTranslate2(int idx, float x, float y, float z)
	{
		GameObject obj = m_obj_get(idx);
		if (obj != null)
		{
			obj.transform.position = new Vector3(x, y, z);
		}
	}

	private void M_postRotate(int idx, float x, float y, float z)
	{
		GameObject obj = m_obj_get(idx);
		if (obj != null)
		{
			// Sets an absolute rotation from Euler degrees and drops any earlier rotation.
			obj.transform.rotation = Quaternion.Euler(x, y, z);
		}
	}

	/// <summary>
	/// 今の向きにさらに回す (補正)
	/// </summary>
	private void M_postRotate2(int idx, float x, float y, float z)
	{
		GameObject obj = m_obj_get(idx);
		if (obj != null)
		{
			// Multiplying on the right turns the object about its own local axes, on top of its
			// current rotation.
			obj.transform.rotation = obj.transform.rotation * Quaternion.Euler(x, y, z);
		}
	}

	private void M_postScale(int idx, float x, float y, float z)
	{
		GameObject obj = m_obj_get(idx);
		if (obj != null)
		{
			obj.transform.localScale = new Vector3(x, y, z);
		}
	}

	private void g3d_col_set(int idx, Color col)
	{
		// The colour is stored even when the object has no renderers.
		GSYS.obj_color[idx] = col;
		if (GSYS.obj_renderer[idx] == null)
		{
			return;
		}
		for (int i = 0; i < GSYS.obj_renderer[idx].Length; i++)
		{
			if (GSYS.obj_renderer[idx][i] != null)
			{
				// Reading Renderer.material gives each renderer its own material instance, so only
				// this object's colour changes.
				GSYS.obj_renderer[idx][i].material.color = col;
			}
		}
	}

	/// <summary>
	/// 戦闘の立ち位置 area のキャラに色を付ける
	/// </summary>
	private void g3d_col_set_chr(GameLib app, int area, float r, float g, float b, float a, int mode)
	{
		int obj_idx = -1;
		if (area < 6)
		{
			// Areas 0-5 take their object index from scr_hensu[1211 + area].
			obj_idx = app.scr_hensu[1211 + area];
		}
		else
		{
			for (int i = app.btl_ply_max; i < app.btl_chr_area.Length; i++)
			{
				if (app.btl_chr_area[i] == area)
				{
					// Other areas search the enemy entries; with btl_ply_max 4, a match at i = 5
					// gives object 9.
					obj_idx = 8 + i - app.btl_ply_max;
					break;
				}
			}
		}
		if (obj_idx < 0)
		{
			return;
		}
		g3d_col_set(obj_idx, new Color(r, g, b, a));
	}

	/// <summary>
	/// name を名前に含むマテリアルだけ色を変える
	/// </summary>
	private void g3d_col_set_sub3(GameObject obj, Color col, string name, int idx)
	{
		if (obj == null)
		{
			return;
		}
		GSYS.obj_color[idx] = col;
		Renderer[] rs = obj.GetComponentsInChildren<Renderer>();
		for (int i = 0; i < rs.Length; i++)
		{
			// Case-sensitive substring match on the material name; materials that don't match keep
			// their colour.
			if (rs[i].material != null && rs[i].material.name.IndexOf(name) >= 0)
			{
				rs[i].material.color = col;
			}
		}
	}

	/// <summary>
	/// 3D描画の開始 (clr で前の絵を残さず奥行きだけ消す)
	/// </summary>
	private void draw3d_start(int x, int y, int w, int h, bool clr)
	{
		Camera cam = gcam.GetComponent<Camera>();
		// Keeps the camera's clear flags so draw3d_end can put them back; each start must be
		// paired with an end.
		draw3d_clear_flags = cam.clearFlags;
		if (clr)
		{
			// Clearing depth only keeps the 2D image already drawn and lets the 3D draw over it.
			cam.clearFlags = CameraClearFlags.Depth;
		}
		cam.enabled = true;
	}

	private void draw3d_camera2(Vector3 pos, Quaternion rot, Vector3 up, float fov)
	{
		gcam.transform.position = pos;
		gcam.transform.rotation = rot;
		gcam.GetComponent<Camera>().fieldOfView = fov;
	}

	private void draw3d_end()
	{
		// Puts back the flags saved by the last draw3d_start.
		gcam.GetComponent<Camera>().clearFlags = draw3d_clear_flags;
	}

	/*-------------------------------------------------
	 * 装備テクスチャの番号を覚えておく (ChrTexReset で比べる)
	 *-------------------------------------------------
	 */
	private void ChrTexNoKeep(GameLib app, int chr, int dataIdx)
	{
		byte tex = 0;
		// Weapon values of 90 and above map into wep_tex_chg_tbl from 90, so 93 reads entry 3;
		// lower values give texture 0.
		if (app.scr_hensu[675 + chr] >= 90)
		{
			tex = wep_tex_chg_tbl[app.scr_hensu[675 + chr] - 90];
		}
		app.topChaWepTexNo[dataIdx] = tex;
		tex = 0;
		if (app.scr_hensu[985 + chr] >= 90)
		{
			tex = wep_tex_chg_tbl[app.scr_hensu[985 + chr] - 90];
		}
		app.topChaWep2TexNo[dataIdx] = tex;
		tex = 0;
		// Armour uses amr_tex_chg_tbl from value 170.
		if (app.scr_hensu[683 + chr] >= 170)
		{
			tex = amr_tex_chg_tbl[app.scr_hensu[683 + chr] - 170];
		}
		app.topChaBodyTexNo[dataIdx] = tex;
	}
}
