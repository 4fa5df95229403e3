/// <summary>
/// ワーク配列の確保
/// </summary>
public partial class gameSystem
{
	/// <summary>
	/// 起動時に一度だけワーク配列を確保する。各 init (drag_area_init, dim_key_work_init,
	/// initImgCtrl, version_data_init, initMessageGameWait, initTrophyTblUnlock, makeOptNarabiTbl ...)
	/// より先に呼ぶこと。
	/// </summary>
	private void work_tbl_init()
	{
		int i;

		// タッチ (TOUCH_MAX 3)。-1 は離している
		touch_pos_x = new int[] { -1, -1, -1 };
		// Every move history slot starts at -1 as well, one entry per touch.
		old_mv_x = new int[] { -1, -1, -1 };
		old_mv_y = new int[] { -1, -1, -1 };
		old_mv_x2 = new int[] { -1, -1, -1 };
		old_mv_y2 = new int[] { -1, -1, -1 };
		touch_pos_y = new int[] { -1, -1, -1 };
		last_touch_pos_x = new int[] { -1, -1, -1 };
		last_touch_pos_y = new int[] { -1, -1, -1 };
		first_touch_pos_x = new int[] { -1, -1, -1 };
		first_touch_pos_y = new int[] { -1, -1, -1 };
		// Double-tap timers and states start at zero for each of the three touches.
		double_touch_chk_time = new float[3];
		double_touch_stat = new byte[3];

		// フリック (key_idx - KEY_DIR_ANA_ALL)
		flick_start_x = new int[] { -1, -1, -1, -1 };
		flick_start_y = new int[] { -1, -1, -1, -1 };
		// Flick timers start at zero, one per flick key.
		flick_time = new int[4];

		// ドラッグエリア (drag_id 0〜2)
		drag_set_flg = new int[3];
		drag_reset_flg = new int[3];
		drag_start_x = new int[3];
		drag_start_y = new int[3];
		drag_end_x = new int[3];
		drag_end_y = new int[3];
		drag_idx = new int[3];
		drag_mode = new int[3];
		drag_time = new int[3];
		drag_wait = new int[3];
		drag_sub_dist_x = new int[3];
		drag_sub_dist_y = new int[3];
		drag_area_x = new int[3];
		drag_area_y = new int[3];
		drag_area_wh = new int[3];
		drag_area_ht = new int[3];
		drag_area_x2 = new int[3];
		drag_area_y2 = new int[3];
		drag_area_wh2 = new int[3];
		drag_area_ht2 = new int[3];
		drag_key_area_max = new int[3];
		drag_key_area_xlen = new int[3];
		drag_key_area_addx = new int[3];
		drag_key_area_addy = new int[3];
		drag_key_area_width = new int[3];
		drag_key_area_height = new int[3];
		drag_key_area_ofx = new int[3];
		drag_key_area_ofy = new int[3];

		// ドラッグボタン・ドラムロール (drag_id 0〜2)
		drag_btn_mode = new int[3];
		drag_btn_stat = new int[3];
		drag_btn_width = new int[3];
		drag_btn_height = new int[3];
		drag_btn_list_all_num = new int[3];
		drag_btn_retu = new int[3];
		drag_btn_gyo = new int[3];
		drag_btn_idx = new int[3];
		drag_btn_add_idx = new int[3];
		drag_btn_spdx = new int[3];
		drag_btn_spdy = new int[3];
		drag_btn_addx = new int[3];
		drag_btn_addy = new int[3];
		drag_btn_hoseix = new int[3];
		drag_btn_hoseiy = new int[3];
		drag_btn_hosei_addx = new int[3];
		drag_btn_hosei_addy = new int[3];
		drag_btn_add_posx = new int[3];
		drag_btn_add_posy = new int[3];
		drag_btn_select_idx = new int[3];
		drag_btn_select_roll_cnt = new int[3];
		// Only the outer arrays are created; each row stays null until a list is assigned to it.
		dram_roll_list = new short[3][];
		dram_roll_str_list = new string[3][];
		dram_roll_icon_list = new short[3][];
		dram_roll_width = new int[3];
		dram_roll_height = new int[3];
		dram_roll_move_flg = new sbyte[3];

		// キーマップ (行は dim_key_work_init が確保する)
		check_key_dim_tbl = new int[10][];

		// スクリプト表示待ち条件は2つまで
		messageGameWaitPara = new MessageGameWaitPara[2];
		// Only the eight-slot arrays are made here; initImgCtrl and version_data_init, which run
		// after this method, work on these slots.
		imgCtrl = new ImgCtrl[8];
		ver_data = new VersionData[8];

		// キャラごとのバストアップ位置 (-1:未設定)
		charBusupPosion = new int[64];
		// All 64 characters start unset.
		for (i = 0; i < charBusupPosion.Length; i++)
		{
			charBusupPosion[i] = -1;
		}
		// One entry per KEY_DIR_18 slot, sized from that constant.
		itemNumTbxTbl = new int[KEY_DIR_18];

		// トロフィーのチェック種別ごとの一覧
		trophyTblIdxScrFlag = new int[trophyTbl.Length];
		trophyTblIdxScrHensu = new int[trophyTbl.Length];
		trophyTblIdxPrize = new int[trophyTbl.Length];

		// オプションの並び (opt_dat_idx_nor の位置ごと)
		statOptEnable = new bool[opt_dat_idx_nor.Length];
		statOptNarabi = new bool[opt_dat_idx_nor.Length];
		optNarabiTbl = new sbyte[opt_dat_idx_nor.Length];

		// アイテムごとの値段 (item_nam_tbl は static なのでここで)
		item_price_tbl = new int[item_nam_tbl.Length];
		// どの店にもあるアイテム 0 と武器 90 の値段
		item_price_tbl[0] = 10;
		// Writing indices 90 and 368 needs item_nam_tbl to hold at least 369 entries, or these
		// assignments throw.
		item_price_tbl[90] = 5000;
		// くじの券 (課金データの枚数を写したもの) は売れない
		item_price_tbl[368] = -1;
	}
}
