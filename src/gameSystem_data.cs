using UnityEngine;
using System;
using System.IO;

/// <summary>
/// セーブデータ
/// Records are files under Application.persistentDataPath: savedata0 is sys_save (452 bytes),
/// savedata1..savedata11 are the game files (file n is record n + 1, file 3 is the quick save),
/// each 7000 scr_flg bytes followed by 6000 scr_hensu shorts, low byte first (19000 bytes).
/// Short records (data_idx_save_short) are the files shortdataN.
/// </summary>
public partial class gameSystem
{
	/// <summary>
	/// Reads the game's shipped data files. Stands where the platform file reader was.
	/// </summary>
	public class SysFile
	{
		public byte[] fread_buff(string fname, out int fsize, bool japan, int res_mode = 0)
		{
			byte[] buff = null;
			string path = fname;
			int dot = path.LastIndexOf('.');
			if (dot > path.LastIndexOf('/'))
				path = path.Substring(0, dot);
			TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
			if (asset != null)
				buff = asset.bytes;
			if (buff == null)
			{
				fsize = 0;
				return new byte[0];
			}
			fsize = buff.Length;
			return buff;
		}
	}

	private SysFile sysFile = new SysFile();

	/// <summary>
	/// 1 reads the bundles from sdcard_path, otherwise from mem_path.
	/// </summary>
	private int storage_mode = 0;
	private string mem_path = "";
	private string smem_path = "";
	private string sdcard_path = "";

	private long game_q_save_flg = 0;
	private long game_q_save_wait = 0;
	private long game_q_save_data = -1;
	private int game_synch_timer = 0;
	private int game_synch_timer_old = 0;

	private int code_trophy_num = 0;
	private int cntTrophyTblIdxScrFlag = 0;
	private int cntTrophyTblIdxScrHensu = 0;
	private int cntTrophyTblIdxPrize = 0;

	private int data_download_idx = 0;
	private int data_download_max = 0;
	private int data_download_retry_cnt = 0;
	private int data_download_progress = 0;
	private int data_download_progress_add = 0;
	private int data_download_progress_time_out = 0;
	private int data_download_progress_keep = 0;
	private int data_download_hash_chk_flg = 0;
	private int data_download_end_flg = 0;

	//-----------------------
	// レコードストア初期化
	//-----------------------
	private void _initRecordStore(GameLib app)
	{
		storage_mode = 0;
		smem_path = Application.persistentDataPath;
		mem_path = Application.persistentDataPath + "/";
		sdcard_path = mem_path;
		try
		{
			if (!Directory.Exists(smem_path))
				Directory.CreateDirectory(smem_path);
		}
		catch (System.Exception)
		{
			shared_data.err_code = 1;
		}
	}

	/// <summary>
	/// Writes len bytes of data from ofs as record idx. Returns len, or -1 when the write fails.
	/// </summary>
	private int data_idx_save(GameLib app, sbyte[] data, int idx, int ofs, int len)
	{
		sbyte[] buf = data;
		if (ofs != 0)
		{
			buf = new sbyte[len];
			data_move_byte2byte(buf, data, 0, ofs, len);
		}
		return setRecord(app, idx, buf, len);
	}

	/// <summary>
	/// Writes len shorts of data from ofs, two bytes each, low byte first, as the short record idx
	/// (file "shortdataN", apart from the savedataN records, whose numbers the game files use).
	/// </summary>
	private int data_idx_save_short(GameLib app, short[] data, int idx, int ofs, int len)
	{
		sbyte[] buf = new sbyte[len * 2];
		data_move_short2byte(buf, data, 0, ofs, len);
		return setRecordName(app, string.Format("shortdata{0}", idx), buf, len * 2);
	}

	/// <summary>
	/// Reads the short record idx into len shorts of data from ofs. Returns the count of shorts
	/// read, or -1 when the record does not exist; data is then left as it was.
	/// </summary>
	private int data_idx_load_short(GameLib app, short[] data, int idx, int ofs, int len)
	{
		sbyte[] buf = new sbyte[len * 2];
		int ret = getRecordName(app, string.Format("shortdata{0}", idx), buf, len * 2);
		if (ret < 0)
			return -1;
		data_move_byte2short(data, buf, ofs, 0, ret / 2);
		return ret / 2;
	}

	/// <summary>
	/// Reads at most len bytes of record idx into data. Returns the count read, or -1 when the
	/// record does not exist; data is then left as it was.
	/// </summary>
	private int data_idx_load(GameLib app, sbyte[] data, int idx, int len)
	{
		return getRecord(app, idx, data, len);
	}

	//-----------------------
	// セーブ
	//-----------------------
	private int game_save(GameLib app, long play_time, long sys_time, int num)
	{
		long sec = play_time / 1000;
		// Play time is kept as hours in 445 and the seconds of the running hour in 446. The clock
		// restarts from here, so what is saved is what now_get_game_time goes on from.
		app.scr_hensu[445] = (short)(sec / 3600);
		app.scr_hensu[446] = (short)(sec % 3600);
		app.startGameTime = currentTimeMillis() - play_time % 1000;
		app.suspendTime = 0;
		// In the field the player's place and facing are taken as they stand, so the quick save
		// made once the player stops walking comes back where the player stood.
		if (app.gamPha == KEY_DIR_SC_DN)
		{
			app.scr_hensu[455] = (short)app.gchr_object_x[app.plyIdx];
			app.scr_hensu[456] = (short)app.gchr_object_y[app.plyIdx];
			app.scr_hensu[1271] = app.gchr_muki[app.plyIdx];
		}
		sbyte[] buf = new sbyte[19000];
		data_move_byte2byte(buf, app.scr_flg, 0, 0, 7000);
		data_move_short2byte(buf, app.scr_hensu, 7000, 0, 6000);
		return data_idx_save(app, buf, 1 + num, 0, 19000);
	}

	//-----------------------
	// ロード
	//-----------------------
	private int game_load(GameLib app, int num)
	{
		if (data_idx_load(app, app.any_buff, 1 + num, 19000) < 19000)
		{
			return 0;
		}
		data_move_byte2byte(app.scr_flg, app.any_buff, 0, 0, 7000);
		data_move_byte2short(app.scr_hensu, app.any_buff, 0, 7000, 6000);
		// File 3 is the quick save, the one a load from the title continues.
		load_set(app, num == 3);
		app.game_load_flg = 1;
		return 1;
	}

	/// <summary>
	/// 1 when the quick save file (file 3) exists.
	/// </summary>
	private int quick_save_chk(GameLib app)
	{
		if (File.Exists(smem_path + string.Format("/savedata{0}", 1 + 3)))
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// True when any file that the load list shows (files 0..2 and 4..10) exists.
	/// </summary>
	private bool isThereSaveData()
	{
		for (int i = 0; i < 11; i++)
		{
			if (i == 3)
				continue;
			if (File.Exists(smem_path + string.Format("/savedata{0}", 1 + i)))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Play time in milliseconds: the saved hours and seconds plus the time since the clock was
	/// last started, less the time the game was suspended.
	/// </summary>
	private long now_get_game_time(GameLib app)
	{
		long base_ms = ((long)app.scr_hensu[445] * 3600 + app.scr_hensu[446]) * 1000;
		if (app.startGameTime == 0)
		{
			return base_ms;
		}
		return base_ms + currentTimeMillis() - app.startGameTime - app.suspendTime;
	}

	/// <summary>
	/// Play time by the PC clock: as now_get_game_time, but the suspended time counts.
	/// </summary>
	private long now_get_sys_game_time(GameLib app)
	{
		long base_ms = ((long)app.scr_hensu[445] * 3600 + app.scr_hensu[446]) * 1000;
		if (app.startGameTime == 0)
		{
			return base_ms;
		}
		return base_ms + currentTimeMillis() - app.startGameTime;
	}

	/// <summary>
	/// A loaded sys_save takes this build's language: KEY_DIR_27 is 0 for Japanese, 1 otherwise,
	/// as a fresh sys_save is made.
	/// </summary>
	private void setPlatform_sys_save(GameLib app)
	{
		if (japan)
		{
			app.sys_save[KEY_DIR_27] = 0;
		}
		else
		{
			app.sys_save[KEY_DIR_27] = 1;
		}
	}

	/// <summary>
	/// After the ending: counts the clear in scr_hensu[371] (the save list shows its low two bits)
	/// before the save list that follows writes the clear file.
	/// </summary>
	private void clear_save_make(GameLib app)
	{
		if (app.scr_hensu[371] < 3)
		{
			app.scr_hensu[371]++;
		}
	}

	//-----------------------
	// 2ワード変数 (下位ワード idx, 上位ワード idx + 1)
	//-----------------------
	private int sint_get(GameLib app, short[] buf, int idx)
	{
		return (buf[idx] & 0xffff) | (buf[idx + 1] << 16);
	}

	private void sint_set(GameLib app, short[] buf, int idx, int val)
	{
		buf[idx] = (short)(val & 0xffff);
		buf[idx + 1] = (short)((val >> 16) & 0xffff);
	}

	private void sint_add(GameLib app, short[] buf, int idx, int val)
	{
		sint_set(app, buf, idx, sint_get(app, buf, idx) + val);
	}

	/// <summary>
	/// Returns 1, 0 or -1 as the stored value is above, equal to or below val.
	/// </summary>
	private int sint_cmp(GameLib app, short[] buf, int idx, int val)
	{
		int now = sint_get(app, buf, idx);
		if (now > val)
			return 1;
		if (now < val)
			return -1;
		return 0;
	}

	/// <summary>
	/// As sint_get, with the low word at lo and the high word at hi.
	/// </summary>
	private int sint_get2(GameLib app, short[] buf, int lo, int hi)
	{
		return (buf[lo] & 0xffff) | (buf[hi] << 16);
	}

	private void sint_set2(GameLib app, short[] buf, int lo, int hi, int val)
	{
		buf[lo] = (short)(val & 0xffff);
		buf[hi] = (short)((val >> 16) & 0xffff);
	}

	private void sint_add2(GameLib app, short[] buf, int lo, int hi, int val)
	{
		sint_set2(app, buf, lo, hi, sint_get2(app, buf, lo, hi) + val);
	}

	/// <summary>
	/// Bit n of a field of num words from idx: word idx + n / 16, bit n % 16.
	/// </summary>
	private int sint_bit_get(GameLib app, short[] buf, int idx, int num, int bit)
	{
		if (bit < 0 || bit >= num * 16)
			return 0;
		return (buf[idx + bit / 16] >> (bit % 16)) & 1;
	}

	private void sint_bit_set(GameLib app, short[] buf, int idx, int num, int bit, int val)
	{
		if (bit < 0 || bit >= num * 16)
			return;
		if (val != 0)
			buf[idx + bit / 16] = (short)(buf[idx + bit / 16] | (1 << (bit % 16)));
		else
			buf[idx + bit / 16] = (short)(buf[idx + bit / 16] & ~(1 << (bit % 16)));
	}

	/// <summary>
	/// Bit n of a field of num bytes from idx: byte idx + n / 8, bit n % 8.
	/// </summary>
	private void byte_bit_set(GameLib app, sbyte[] buf, int idx, int num, int bit, int val)
	{
		if (bit < 0 || bit >= num * 8)
			return;
		if (val != 0)
			buf[idx + bit / 8] = (sbyte)(buf[idx + bit / 8] | (1 << (bit % 8)));
		else
			buf[idx + bit / 8] = (sbyte)(buf[idx + bit / 8] & ~(1 << (bit % 8)));
	}

	/// <summary>
	/// 3ワード変数 (idx, idx + 1, idx + 2 の順に下位から)
	/// </summary>
	private long slong_get(GameLib app, short[] buf, int idx)
	{
		return (buf[idx] & 0xffffL) | ((buf[idx + 1] & 0xffffL) << 16) | ((long)buf[idx + 2] << 32);
	}

	private void slong_set(GameLib app, short[] buf, int idx, long val)
	{
		buf[idx] = (short)(val & 0xffff);
		buf[idx + 1] = (short)((val >> 16) & 0xffff);
		buf[idx + 2] = (short)((val >> 32) & 0xffff);
	}

	/// <summary>
	/// size bytes from ofs, low byte first. Sizes below 4 come back without sign.
	/// </summary>
	private int bdat_get(GameLib app, sbyte[] buf, int ofs, int size)
	{
		int ret = 0;
		for (int i = size - 1; i >= 0; i--)
		{
			ret = (ret << 8) | (buf[ofs + i] & 0xff);
		}
		return ret;
	}

	private void bdat_set(GameLib app, sbyte[] buf, int ofs, int val, int size)
	{
		for (int i = 0; i < size; i++)
		{
			buf[ofs + i] = (sbyte)((val >> (i * 8)) & 0xff);
		}
	}

	//-----------------------
	// カウンタ (2ワード変数, 99999999 まで)
	//-----------------------
	private void Update_Counter(GameLib app, int idx, int add)
	{
		long val = (long)sint_get(app, app.scr_hensu, idx) + add;
		if (val > 99999999)
			val = 99999999;
		if (val < 0)
			val = 0;
		sint_set(app, app.scr_hensu, idx, (int)val);
		trophy_data_chk(app, idx);
	}

	//-----------------------
	// トロフィー
	//-----------------------
	/// <summary>
	/// Offers the two-word value now at idx to the variable trophies.
	/// </summary>
	private void trophy_data_chk(GameLib app, int idx)
	{
		checkScrHensuTrophyTblUnlock(idx, sint_get(app, app.scr_hensu, idx));
	}

	private void trophy_req(int tidx)
	{
		CSteamBridge.UpdateAchievement(tidx);
	}

	/// <summary>
	/// Script request: a nonzero data grants trophy num.
	/// </summary>
	private void scr_trophy_set(GameLib app, int num, int data)
	{
		if (data != 0)
		{
			setTrophyTblUnlock(num);
		}
	}

	/// <summary>
	/// True while a frame belongs to the trophy notice. The notice is the platform's own, so
	/// no frame is taken here.
	/// </summary>
	private bool scr_trophy_ctrl(GameLib app)
	{
		return false;
	}

	/// <summary>
	/// Nonzero when a trophy reward is waiting: a granted trophy (scr_flg[6900 + i]) whose reward
	/// variable (trophy_housyuu_hen_get) is still 0.
	/// </summary>
	private int trophy_jyouken_clear_chk(GameLib app)
	{
		if (trophy_housyuu_get_hen_tbl == null)
			return 0;
		for (int i = 0; i < trophy_housyuu_get_hen_tbl.Length && i < 100; i++)
		{
			if (app.scr_flg[6900 + i] != 0 && trophy_housyuu_hen_get(i) > 0 && app.scr_hensu[trophy_housyuu_hen_get(i)] == 0)
			{
				return 1;
			}
		}
		return 0;
	}

	/// <summary>
	/// A new game starts with no trophy reward taken.
	/// </summary>
	private void rireki_trophy_housyuu_init(GameLib app)
	{
		if (trophy_housyuu_get_hen_tbl == null)
			return;
		for (int i = 0; i < trophy_housyuu_get_hen_tbl.Length; i++)
		{
			if (trophy_housyuu_hen_get(i) > 0)
				app.scr_hensu[trophy_housyuu_hen_get(i)] = 0;
		}
	}

	//-----------------------
	// セーブ中表示
	//-----------------------
	private int notify_save_now_cnt = 0;

	/// <summary>
	/// Asks for the saving notice; long_flg keeps it twice as long.
	/// </summary>
	private void requestNotifySaveNow(GameLib app, bool long_flg)
	{
		notify_save_now_cnt = long_flg ? 120 : 60;
	}

	/// <summary>
	/// Counts the saving notice down once per frame. The notice itself is the platform's.
	/// </summary>
	private void ctrlNotifySaveNow(GameLib app)
	{
		if (notify_save_now_cnt > 0)
		{
			notify_save_now_cnt--;
		}
	}
}
