/// <summary>
/// 画面・メニュー・フィールドのデータテーブル
/// </summary>
public partial class gameSystem
{
	//-----------------------------
	// 画像のパターン (x, y, w, h)。絵の無い間は 1x1
	//-----------------------------
	private short[] nsys00_ptn = ptn_tbl_make(406);
	private short[] sys02_ptn = ptn_tbl_make(5);
	private short[] kumo00_ptn = ptn_tbl_make(3);
	private short[] kumo01_ptn = ptn_tbl_make(3);
	private short[] kumo02_ptn = ptn_tbl_make(2);
	private short[] st_bup00_ptn = ptn_tbl_make(28);
	private short[] st_bup01_ptn = ptn_tbl_make(28);
	private short[] st_bup02_ptn = ptn_tbl_make(28);
	private short[] st_bup03_ptn = ptn_tbl_make(28);
	private short[] bup00_ptn = ptn_tbl_make(54);
	private short[] bup01_ptn = ptn_tbl_make(54);
	private short[] bup02_ptn = ptn_tbl_make(54);
	private short[] bup03_ptn = ptn_tbl_make(54);
	private short[] bup04_ptn = ptn_tbl_make(54);
	private short[] bup05_ptn = ptn_tbl_make(54);
	private short[] bup06_ptn = ptn_tbl_make(54);
	private short[] bup07_ptn = ptn_tbl_make(54);
	private short[] bup08_ptn = ptn_tbl_make(54);
	private short[] bup09_ptn = ptn_tbl_make(54);
	private short[] bup10_ptn = ptn_tbl_make(54);
	private short[] help_ptn = ptn_tbl_make(60);

	/// <summary>
	/// 画像サイズ (画像ごとに w, h)
	/// </summary>
	private int[] image_file_size = new int[8 * 2];

	//-----------------------------
	// バストアップ
	//-----------------------------
	/// <summary>
	/// 表示位置ごとの中心 x
	/// </summary>
	private int[] bup_pos_tbl = new int[] { 240, 480, 720 };

	/// <summary>
	/// bup_set の num - 1 ごと: 0 先頭パターン, 1 未使用, 2 キャラ, 3 x補正, 4 y補正。
	/// 1〜11 は bup00〜bup10 のパターン先頭 (775 + 54 * n)。
	/// </summary>
	private short[][] bup_num_tbl = bup_num_tbl_make();

	private static short[][] bup_num_tbl_make()
	{
		short[][] tbl = new short[13][];
		for (int i = 0; i < tbl.Length; i++)
		{
			int n = (i < 11) ? i : 10;
			tbl[i] = new short[] { (short)(775 + 54 * n), 0, (short)i, 0, 0 };
		}
		tbl[12][0] = 0;
		return tbl;
	}

	/// <summary>
	/// ステータス画面のバストアップ先頭パターン (st_bup00〜03)
	/// </summary>
	private short[] stat_bup_start_tbl = new short[] { 572, 600, 628, 656 };

	//-----------------------------
	// 選択ウィンドウ
	//-----------------------------
	/// <summary>
	/// ボタン配置 (0 x, 1 幅, 2 間隔)。行 0〜4 は文字ボタン 1〜5個、行 5〜11 は顔ボタン 1〜7個、
	/// 行 12〜13 は 4列折り返し。
	/// </summary>
	private short[,] sel_btn_pos_tbl = sel_btn_pos_tbl_make();

	private static short[,] sel_btn_pos_tbl_make()
	{
		short[,] tbl = new short[14, 3];
		int n, s, w;
		for (int i = 0; i < 14; i++)
		{
			if (i < 5)
			{
				n = i + 1;
				s = (n <= 4) ? 220 : 880 / n;
				w = s - 20;
			}
			else if (i < 12)
			{
				n = i - 4;
				s = 130;
				w = 120;
			}
			else
			{
				n = 4;
				s = 130;
				w = 120;
			}
			tbl[i, 0] = (short)(480 - ((n - 1) * s + w) / 2);
			tbl[i, 1] = (short)w;
			tbl[i, 2] = (short)s;
		}
		return tbl;
	}

	/// <summary>
	/// 選択ウィンドウの質問文と答え (番号ごと)
	/// </summary>
	private string[][] menu_sel_str_tbl = str_tbl2_make("menu_sel_str_tbl", 66, 2);
	private string[][] menu_sel_ans_str_tbl = str_tbl2_make("menu_sel_ans_str_tbl", 66, 7);

	private static string[][] str_tbl2_make(string name, int num, int len)
	{
		string[][] tbl = new string[num][];
		for (int i = 0; i < num; i++)
		{
			tbl[i] = new string[len];
			for (int j = 0; j < len; j++)
			{
				tbl[i][j] = name + i + "_" + j;
			}
		}
		return tbl;
	}

	private static string[] str_tbl_make(string name, int num)
	{
		string[] tbl = new string[num];
		for (int i = 0; i < num; i++)
		{
			tbl[i] = name + i;
		}
		return tbl;
	}

	//-----------------------------
	// オプション
	//-----------------------------
	/// <summary>
	/// 項目ごとの sys_save 番号。0 (初期設定に戻す) は -1 (保存しない)、音量の 1, 2 は 2 と
	/// KEY_DIR_12、26 は KEY_DIR_12 を空けて 39 (項目番号の次)、他は項目番号のまま。
	/// </summary>
	private short[] sys_sav_tbl = sys_sav_tbl_make();

	private static short[] sys_sav_tbl_make()
	{
		short[] tbl = new short[39];
		for (int i = 0; i < tbl.Length; i++)
		{
			tbl[i] = (short)i;
		}
		tbl[0] = -1;
		tbl[1] = 2;
		tbl[2] = (short)KEY_DIR_12;
		tbl[26] = 39;
		return tbl;
	}

	/// <summary>
	/// 項目ごとの選択肢の数 (opt_dat_str の行の長さ)
	/// </summary>
	private sbyte[] opt_idx_cnt = opt_idx_cnt_make();

	private static sbyte[] opt_idx_cnt_make()
	{
		sbyte[] tbl = new sbyte[39];
		for (int i = 0; i < tbl.Length; i++)
		{
			tbl[i] = (sbyte)((i < opt_dat_str.Length) ? opt_dat_str[i].Length : 1);
		}
		return tbl;
	}

	public string[] opt_idx_str = str_tbl_make("opt_idx_str", 39);

	/// <summary>
	/// 項目ごとに3行
	/// </summary>
	private string[] opt_setumei_tbl = str_tbl_make("opt_setumei_tbl", 39 * 3);

	private string[] FontLicensesStr = str_tbl_make("FontLicensesStr", 3);
	private string[] eFontLicensesStr = str_tbl_make("eFontLicensesStr", 3);
	private string[] FontLicenseButtonStr = str_tbl_make("FontLicenseButtonStr", 1);
	private string[] eFontLicenseButtonStr = str_tbl_make("eFontLicenseButtonStr", 1);

	private string[] namePsxButton = str_tbl_make("namePsxButton", 8);
	private string[] e_namePsxButton = str_tbl_make("e_namePsxButton", 8);

	//-----------------------------
	// 名前入力
	//-----------------------------
	private string[] name_input_str_tbl = str_tbl_make("name_input_str_tbl", 5);
	private string[] name_input_str2_tbl = str_tbl_make("name_input_str2_tbl", 5);
	private string[] name_input_str3_tbl = str_tbl_make("name_input_str3_tbl", 4);
	private string[][] name_input_btn_str_tbl = str_tbl2_make("name_input_btn_str_tbl", 6, 15);

	/// <summary>
	/// 入力モードごとに 15キー、キーごとの文字コード。モード n のコードは
	/// ConsoleTextInput_GetInputInfo の種類 n の範囲の先頭から。
	/// </summary>
	private short[][][] name_input_btn_tbl = name_input_btn_tbl_make();

	private static short[][][] name_input_btn_tbl_make()
	{
		int[] kind_sta = new int[] { 0, KEY_DIR_12, KEY_DIR_ANA_ALL3, 67, 148, 277 };
		short[][][] tbl = new short[kind_sta.Length][][];
		for (int i = 0; i < tbl.Length; i++)
		{
			tbl[i] = new short[15][];
			for (int j = 0; j < 15; j++)
			{
				tbl[i][j] = new short[] { (short)(kind_sta[i] + j) };
			}
		}
		return tbl;
	}

	//-----------------------------
	// ヘルプ
	//-----------------------------
	/// <summary>
	/// 項目ごとに画像セット2枚 (2枚目 -1 は無し)
	/// </summary>
	private short[] help_img_tbl = new short[] { 0, -1, 0, -1, 0, -1, 0, -1, 0, -1, 0, -1, 0, -1, 0, -1 };

	/// <summary>
	/// "#nnn" の絵: 0 パターン, 1 x, 2 y
	/// </summary>
	private short[][] help_ptn_tbl = help_ptn_tbl_make();

	private static short[][] help_ptn_tbl_make()
	{
		short[][] tbl = new short[60][];
		for (int i = 0; i < tbl.Length; i++)
		{
			tbl[i] = new short[] { (short)(1458 + i), 0, 0 };
		}
		return tbl;
	}

	private string[] help_head_setumei = str_tbl_make("help_head_setumei", 8 * 2);

	//-----------------------------
	// メニュー
	//-----------------------------
	/// <summary>
	/// フィールドメニュー 10項目の (アイコン, 文字) パターン
	/// </summary>
	private short[] fld_menu_idx_tbl = new short[10 * 2];

	/// <summary>
	/// 背景パーツ 6個の (x, y)、左側と KEY_DIR_SC_UP からの右側
	/// </summary>
	private short[] fld_menu_parts_pos_tbl = new short[24];

	/// <summary>
	/// 装備欄ごとの種類 (soubi_idx_tbl の順: 0 武器, 1 防具, 2 3 装飾品, 6 カスタム, 5 サブ武器)
	/// </summary>
	private int[] soubi_type_tbl = new int[] { 0, 1, 2, 3, 6, 5 };
	/// <summary>
	/// 装備欄ごとの一覧の中身 (1: 武器の所持記録番号, 0: アイテム番号)
	/// </summary>
	private int[] item_type_tbl = new int[] { 1, 0, 0, 0, 0, 1 };

	/// <summary>
	/// キー操作のカーソル配置 (表ごとの行・列のキー番号)
	/// </summary>
	private short[][][] hard_key_tbl = hard_key_tbl_make();

	private static short[][][] hard_key_tbl_make()
	{
		short[][][] tbl = new short[32][][];
		for (int i = 0; i < tbl.Length; i++)
		{
			tbl[i] = new short[8][];
			for (int j = 0; j < 8; j++)
			{
				tbl[i][j] = new short[8];
			}
		}
		// 12 畑: 箱の取り出しボタン (キー 4～6) と妖精 (キー 7～9)
		tbl[12] = new short[][] { new short[] { 4, 5, 6 }, new short[] { 7, 8, 9 } };
		return tbl;
	}

	/// <summary>
	/// チャート (モードごとの画像セットと文)
	/// </summary>
	public MenuChartData[][] MenuChart = MenuChart_make();

	private static MenuChartData[][] MenuChart_make()
	{
		MenuChartData[][] tbl = new MenuChartData[5][];
		for (int i = 0; i < tbl.Length; i++)
		{
			MenuChartData data = new MenuChartData();
			data.Image = 0;
			data.str = new string[] { "MenuChart" + i + "_0" };
			tbl[i] = new MenuChartData[] { data };
		}
		return tbl;
	}

	/// <summary>
	/// 図鑑の開放条件 (種別, 番号, 値)
	/// </summary>
	short[] mon_zukan_kaihou_tbl = new short[] { -1, 0, 0 };
	short[] tougijyou_senyou_monster = new short[0];
	short[] trophy_housyuu_get_hen_tbl = new short[100];
	private short[] special_shougou_tbl = new short[0];
	private short[] monsterGroupZukanIdxTbl = new short[0];

	//-----------------------------
	// ショップ・アイテム
	//-----------------------------
	/// <summary>
	/// アイテムごとの値段 (負は売れない)。work_tbl_init で確保
	/// </summary>
	private static int[] item_price_tbl;

	/// <summary>
	/// アイテムごとの置いている店 (ビット)。アイテム 0 と武器 90 はどの店にも
	/// </summary>
	private int[] item_shop_tbl = item_shop_tbl_make();

	private static int[] item_shop_tbl_make()
	{
		int[] tbl = new int[item_nam_tbl.Length];
		tbl[0] = -1;
		tbl[90] = -1;
		return tbl;
	}

	/// <summary>
	/// (値段, アイテム) の組
	/// </summary>
	private short[] item_guild_shop_tbl = new short[0];

	/// <summary>
	/// 戦闘でのアイテム効果: 0 -1 は戦闘で使えない, 1 対象, 2 効果ビット, 3 値
	/// </summary>
	private int[][] item_effect_no_tbl = item_effect_no_tbl_make();

	private static int[][] item_effect_no_tbl_make()
	{
		int[][] tbl = new int[item_nam_tbl.Length][];
		for (int i = 0; i < tbl.Length; i++)
		{
			tbl[i] = new int[] { -1, 0, 0, 0 };
		}
		// 0 効果番号 1 対象 (2 味方１人) 2 効果ビット (0 は HP 回復) 3 量: アイテム 0 は戦闘でも HP 30 回復
		tbl[0] = new int[] { 0, 2, 0, 30 };
		return tbl;
	}

	/// <summary>
	/// 武器 (90〜169) ごと
	/// </summary>
	private short[] wep_str_tbl = wep_str_tbl_make();
	private short[] wep_add_exp_rate = new short[80];
	private byte[] wep_tex_chg_tbl = new byte[80];

	/// <summary>
	/// 武器の攻撃力: 武器 90 だけ
	/// </summary>
	private static short[] wep_str_tbl_make()
	{
		short[] tbl = new short[80];
		tbl[0] = 10;
		return tbl;
	}

	/// <summary>
	/// 防具 (170〜225) ごと
	/// </summary>
	private byte[] amr_tex_chg_tbl = new byte[56];

	/// <summary>
	/// 宝箱: 14個ずつ (マップ, x, y, アイテム, 個数, 倍率・武器の値 ...)、-1 で終わり。
	/// マップ 1 (x 7, y 5) にアイテム 0 を１個、(x 6, y 4) に武器 90 を１本
	/// </summary>
	private short[] tbox_data = new short[] {
		1, 7, 5, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0,
		1, 6, 4, 90, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0,
		-1
	};
	private ItemTbxPicChangeTbl[] itemTbxPicChangeTbl = new ItemTbxPicChangeTbl[0];

	/// <summary>
	/// 敵 150〜159 の宝、160〜 の岩 ((アイテム, 重み) の組) と空の確率
	/// </summary>
	short[][] takara_tbl = short_tbl2_make(10, 0);
	short[][] iwa_tbl = short_tbl2_make(10, 0);
	short[] kara_percent = new short[10];

	private static short[][] short_tbl2_make(int num, int len)
	{
		short[][] tbl = new short[num][];
		for (int i = 0; i < num; i++)
		{
			tbl[i] = new short[len];
		}
		return tbl;
	}

	//-----------------------------
	// 闘技場・魔寄せ
	//-----------------------------
	/// <summary>
	/// 闘技場 4カップ x 3ランク: 0 相手のレベル (装備の平均強さの上限の元), 1 参加費
	/// </summary>
	private int[,] tougijyou_info_tbl = new int[4 * 3, 2] {
		{ 1, 10 }, { 3, 20 }, { 5, 30 },
		{ 10, 50 }, { 13, 80 }, { 16, 100 },
		{ 20, 150 }, { 25, 200 }, { 30, 300 },
		{ 40, 500 }, { 45, 700 }, { 50, 1000 }
	};
	private string[] tougijyou_emy_grp_name = str_tbl_make("tougijyou_emy_grp_name", 4 * 3 * 3);
	/// <summary>
	/// 闘技場の賞品のコイン数 (カップ x 3 + ランク)
	/// </summary>
	private short[] tougijyou_syouhin_coin_num = new short[4 * 3] { 1, 2, 3, 3, 4, 5, 5, 6, 8, 8, 10, 12 };
	private string[] tougijyou_jyouken_list = str_tbl_make("tougijyou_jyouken_list", 4 * 3);
	private string[] mayose_str = str_tbl_make("mayose_str", 5);

	/// <summary>
	/// 出現グループごとに2つ、先頭は道場 (-1:無し)
	/// </summary>
	private short[] map_mayose_dat_tbl = map_mayose_dat_tbl_make();

	private static short[] map_mayose_dat_tbl_make()
	{
		short[] tbl = new short[128 * 2];
		for (int i = 0; i < tbl.Length; i++)
		{
			tbl[i] = -1;
		}
		// 最初のマップの出現グループ 1 は道場 0
		tbl[1 * 2] = 0;
		return tbl;
	}

	//-----------------------------
	// フィールド
	//-----------------------------
	/// <summary>
	/// ジャンプ (初速, 減速)
	/// </summary>
	private int[][] pyon_spd_tbl = pyon_spd_tbl_make();

	private static int[][] pyon_spd_tbl_make()
	{
		int[][] tbl = new int[10][];
		for (int i = 0; i < tbl.Length; i++)
		{
			tbl[i] = new int[] { 20, 4 };
		}
		return tbl;
	}

	/// <summary>
	/// 向き (0 右, 1 上, 2 左, 3 下) ごとに調べる四隅の順 (0 左上, 1 右上, 2 左下, 3 右下)
	/// </summary>
	private sbyte[][] move_point_tbl2 = new sbyte[][]
	{
		new sbyte[] { 1, 3, 0, 2 },
		new sbyte[] { 0, 1, 2, 3 },
		new sbyte[] { 0, 2, 1, 3 },
		new sbyte[] { 2, 3, 0, 1 },
	};

	/// <summary>
	/// キャラのパターン (x, y, w, h, ofs_x, ofs_y)
	/// </summary>
	private short[] chr_ptn = new short[1024 * 6];

	/// <summary>
	/// image_ptn ごとに 向き4 x 4コマのパターン番号 (-1 で終わり)
	/// </summary>
	private short[][] chr_ptn_tbl = short_tbl2_make(256, 16);

	/// <summary>
	/// image_ptn の番号ごと: 0 chr_ptn_tbl の行, 1 画像番号
	/// </summary>
	private short[][] chr_ptn_idx_tbl = short_tbl2_make(114, 2);

	/// <summary>
	/// 吹き出し番号 - 1 ごとのパターン (2つ目 -1 は動かない)
	/// </summary>
	int[,] hukidasi_ptn_tbl = hukidasi_ptn_tbl_make();

	private static int[,] hukidasi_ptn_tbl_make()
	{
		int[,] tbl = new int[16, 2];
		for (int i = 0; i < 16; i++)
		{
			tbl[i, 1] = -1;
		}
		return tbl;
	}

	/// <summary>
	/// Both tables are indexed by map index, and -1 in the first column means the map has no such
	/// floor. In MyukaTbl the four patterns starting at the first are the directions right, up,
	/// left, down.
	/// </summary>
	private short[][] MyukaTbl = MyukaTbl_make();		// 動く床 (先頭パターン, 最終パターン, 取得レイヤー)

	private static short[][] MyukaTbl_make()
	{
		short[][] tbl = new short[100][];
		for (int i = 0; i < tbl.Length; i++)
		{
			tbl[i] = new short[] { -1, -1, 0 };
		}
		return tbl;
	}

	private sbyte[][] KyukaTbl = KyukaTbl_make();		// 氷の床 (パターン, 取得レイヤー)

	private static sbyte[][] KyukaTbl_make()
	{
		sbyte[][] tbl = new sbyte[100][];
		for (int i = 0; i < tbl.Length; i++)
		{
			tbl[i] = new sbyte[] { -1, 0 };
		}
		return tbl;
	}

	/// <summary>
	/// 図鑑カメラ (位置 x y z, 回転 x y z, 画角)
	/// </summary>
	private float[,] zukan_cam_tbl = new float[,] { { 0f, 0f, 0f, 0f, 0f, 0f, 60f } };

	/// <summary>
	/// マップ上空の物 (雲など)。0 x, 1 パターン, 2 3 map_top_obj_make の引数。種類 0 は 0〜7、2 は 8〜15
	/// </summary>
	private int[,] top_obj_make_tbl = new int[16, 4];

	/// <summary>
	/// マップごと: 0 種類, 1〜 エリア
	/// </summary>
	private short[][] top_obj_make_area_tbl = short_tbl2_make(100, 1);
	private int[] kumo2_col_tbl = new int[100];

	/// <summary>
	/// 変化 8種 x (透明度, 縦倍率, 横倍率) の {from, to, 周期}
	/// </summary>
	private int[,,] kumo2_ctrl_tbl = kumo2_ctrl_tbl_make();

	private static int[,,] kumo2_ctrl_tbl_make()
	{
		int[,,] tbl = new int[8, 3, 3];
		for (int i = 0; i < 8; i++)
		{
			for (int k = 0; k < 3; k++)
			{
				tbl[i, k, 0] = 100;
				tbl[i, k, 1] = 100;
				tbl[i, k, 2] = 40;
			}
		}
		return tbl;
	}

	/// <summary>
	/// マップファイル: 0 属性, 1 2 (3) 画像。番号はマップ番号
	/// </summary>
	private string[][] map_atr_file_table = map_atr_file_table_make();

	private static string[][] map_atr_file_table_make()
	{
		string[][] tbl = new string[100][];
		for (int i = 0; i < tbl.Length; i++)
		{
			tbl[i] = new string[] { "map_atr_file_table" + i + "_0", "map_atr_file_table" + i + "_1", "map_atr_file_table" + i + "_2" };
		}
		return tbl;
	}

	/// <summary>
	/// (map_no << 2 | pla_no, ファイル番号)、-1 で終わり
	/// </summary>
	private short[][] map_file_chg_tbl = new short[][] { new short[] { -1, -1 } };

	/// <summary>
	/// ファイルごと: (隠し床パーツ, 置き換えパーツ)
	/// </summary>
	private short[][] kakusi_yuka_tbl = kakusi_yuka_tbl_make();

	private static short[][] kakusi_yuka_tbl_make()
	{
		short[][] tbl = new short[100][];
		for (int i = 0; i < tbl.Length; i++)
		{
			tbl[i] = new short[] { -1, 0 };
		}
		return tbl;
	}

	/// <summary>
	/// Indexed by image number, then draw mode 0..2, then row.
	/// </summary>
	private short[][][][] map_ani_ofs_tbl = map_ani_ofs_tbl_make();

	private static short[][][][] map_ani_ofs_tbl_make()
	{
		short[][][][] tbl = new short[100][][][];
		for (int i = 0; i < tbl.Length; i++)
		{
			tbl[i] = new short[3][][];
			for (int j = 0; j < 3; j++)
			{
				tbl[i][j] = new short[][] { new short[] { -1, 1 } };
			}
		}
		return tbl;
	}

	/// <summary>
	/// Rows of {x, y} shake offsets, indexed 0..5.
	/// </summary>
	private sbyte[][] shake_pos_tbl = new sbyte[][]
	{
		new sbyte[] { 0, 0 },
		new sbyte[] { 0, 0 },
		new sbyte[] { 0, 0 },
		new sbyte[] { 0, 0 },
		new sbyte[] { 0, 0 },
		new sbyte[] { 0, 0 },
	};

	/// <summary>
	/// マップごとの (エリア, 上に重ねるパターン) の組と、ループするパターン (ウェイト, パターン...)
	/// </summary>
	private short[][] map_over_ptn_tbl = short_tbl2_make(100, 0);
	private short[][] map_over_loop_ptn_tbl = new short[][] { new short[] { 1, 0 } };
	private short[] map_null_parts_idx_tbl = new short[100];
	private sbyte[] map_kabuse_start_tbl = new sbyte[100];

	//-----------------------------
	// 戦闘の表示
	//-----------------------------
	int[] stat_darw_list = new int[0];
	short[] stat_darw_icon_tbl = new short[0];

	/// <summary>
	/// stat_darw_list is indexed with the same a as this list, so this list must not be longer than
	/// it.
	/// </summary>
	short[] stat_taisei_darw_icon_tbl = new short[0];

	private int[,] skill_icon_idx_tbl = new int[0, 3]; // [0]=ptn, [1]=play_start_idx, [2]=play_end_idx

	/// <summary>
	/// チャート: (フラグ, 表示する値, 画像セット)。値 -1 は表示しない
	/// </summary>
	private int[][] chart_chk_tbl = chart_chk_tbl_make();

	private static int[][] chart_chk_tbl_make()
	{
		int[][] tbl = new int[16][];
		for (int i = 0; i < tbl.Length; i++)
		{
			tbl[i] = new int[] { 0, -1, 0 };
		}
		return tbl;
	}

	//-----------------------------
	// 妖精
	//-----------------------------
	public string[] yousei_anime_name_tbl = str_tbl_make("yousei_anime_name_tbl", 16);
	public byte[] yousei_anime_type_tbl = new byte[16]; // 0:Triger, 1:Bool

	//-----------------------------
	// その他
	//-----------------------------
	/// <summary>
	/// 文字色
	/// </summary>
	private int[] col_tbl = new int[] {
		0xffffff, 0xffffff, 0xffffff, 0xffffff, 0xffffff, 0xffffff, 0xffffff, 0xffffff,
		0xffffff, 0xffffff, 0xffffff, 0xffffff, 0xffffff, 0xffffff, 0xffffff, 0xffffff,
	};

	/// <summary>
	/// 8色を2フレームずつ
	/// </summary>
	private int[] rainbow_col_tbl = new int[] { 0xff0000, 0xff8000, 0xffff00, 0x00ff00, 0x00ffff, 0x0000ff, 0x8000ff, 0xff00ff };
	private string[] ptk_text = str_tbl_make("ptk_text", 2);

	/// <summary>
	/// スクリプトの行動表 (op 6〜8) の１件の見出しからのバイト数と作り方。
	/// 0 キャラ (見出し + gchr_Chara の 15 個、全件を並べる)、1 イベント (見出し + イベント番号)、2 メッセージ (見出し + ラベル)
	/// </summary>
	private int[] tbl_make_base = new int[] { 16, 2, 3 };
	private int[] tbl_make_makFlg = new int[] { 1, 0, 0 };

	short[] flg_eve_sys_set_cancel_tbl = new short[0];

	private byte[][] chkAreaList = new byte[][] { new byte[0], new byte[0], new byte[0], new byte[0] };
	private byte[][] emyAreaList = new byte[][] { new byte[0], new byte[0], new byte[0], new byte[0] };

	//-----------------------------
	// はじめから
	//-----------------------------
	/// <summary>
	/// キャラごと: 0 レベル, 1〜3, 4〜9 装備 (-1:無し), 10〜18 スキル (-1:無し)。8〜11 は 16.cs の加入用
	/// </summary>
	private short[][] ini_ply_data = ini_ply_data_make();

	private static short[][] ini_ply_data_make()
	{
		short[][] tbl = new short[12][];
		for (int i = 0; i < tbl.Length; i++)
		{
			tbl[i] = new short[19];
			tbl[i][0] = 1;
			for (int j = 4; j < 19; j++)
			{
				tbl[i][j] = -1;
			}
		}
		return tbl;
	}

	/// <summary>
	/// キャラごとの属性4つ
	/// </summary>
	private sbyte[][] ini_zoku_data = new sbyte[][] { new sbyte[4], new sbyte[4], new sbyte[4], new sbyte[4] };

	/// <summary>
	/// 属性ごとの scr_hensu 先頭 (キャラ 8人分)
	/// </summary>
	private short[] zoku_lv_idx = new short[] { 587, 595, 603, 611 };
	private short[] default_sinraido = new short[4];
}
