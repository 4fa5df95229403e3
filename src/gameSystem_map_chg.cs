/// <summary>
/// マップの切り替えと敵の出るエリア
/// </summary>
public partial class gameSystem
{
	//-----------------------------
	// 別のマップへのワープ (scr_hensu[257] 6 で worpMap = マップ << 2 | 場所 へ)
	//-----------------------------
	private bool map_chg_chk(GameLib app)
	{
		// Only request code 6 in scr_hensu[257] starts a warp; any other value returns false and
		// changes nothing.
		if (app.scr_hensu[257] != 6)
		{
			return false;
		}
		// The request is cleared before anything else, so a single request starts the warp only
		// once.
		app.scr_hensu[257] = 0;
		// worpMap packs map and place as map << 2 | place; for example 13 splits into map 3 in
		// scr_hensu[460] and place 1 in scr_hensu[461].
		app.scr_hensu[460] = (short)(app.worpMap >> 2);
		app.scr_hensu[461] = (short)(app.worpMap & 3);
		// ワープの待ち (efe_wait_set 1) は読み込みの後で終わらせる (run_scr の 2)
		if (app.efe_wait_pha == 1)
		{
			app.efe_wait_pha = 2;
		}
		app.gamPha = 11;
		return true;
	}

	//-----------------------------
	// 重ねるパーツの層 (map_ex_data, map_ex2_data とその当たり) を空 (-1) に
	//-----------------------------
	private void map_ex_data_clr(GameLib app)
	{
		for (int x = 0; x < app.map_ex_data.Length; x++)
		{
			for (int y = 0; y < app.map_ex_data[x].Length; y++)
			{
				app.map_ex_data[x][y] = -1;
				app.map_ex2_data[x][y] = -1;
				app.map_ex_data_hit[x][y] = -1;
			}
		}
	}

	//-----------------------------
	// 敵の出るエリア
	//  map/map%03d_5.bytes : 0 幅, 1 高さ, 2 から１マス１バイト (y の行ごと) のモンスターグループ、255 は出ない
	//-----------------------------
	private void gctrl_map_emy_get(GameLib app, int map_no, int pla_no)
	{
		int x, y;
		// The flag stays 0 unless some cell names a group, so a missing or empty file leaves the
		// map with no encounter cells.
		app.map_emy_flg = 0;
		for (x = 0; x < app.map_emy_data.Length; x++)
		{
			for (y = 0; y < app.map_emy_data[x].Length; y++)
			{
				app.map_emy_data[x][y] = -1;
			}
		}
		int cnt = map_data_read(app, 5, gctrl_map_idx_get(app, map_no, pla_no), app.any_buff);
		if (cnt <= 0)
		{
			return;
		}
		int width = app.any_buff[0] & 255;
		int height = app.any_buff[1] & 255;
		for (y = 0; y < height; y++)
		{
			for (x = 0; x < width; x++)
			{
				// Cells follow the 2-byte header row by row: with width 10, cell x 3, y 2 is byte
				// 2 + 20 + 3 = 25, and & 255 reads it unsigned.
				int grp = app.any_buff[2 + y * width + x] & 255;
				if (grp != 255)
				{
					app.map_emy_data[x][y] = (sbyte)grp;
					app.map_emy_flg = 1;
				}
			}
		}
	}
}
