/*
 * Supplies the low-level services of the game system class: a four-word shift-and-xor random
 * generator kept in GameLib arrays, save and record files written and read with up to five
 * attempts, sprite drawing wrappers, texture slot loading and freeing, font texture setup and
 * padded number strings. The drawing calls share one path: coordinates are doubled when
 * draw_pos_bai_flg or draw_cut_bai_flg is set, shifted by shared_data.sys_2d_ofs_x/y, and passed
 * to drawImage with colors built from percent values. Pattern drawing looks a pattern number up in
 * app.all_idx (texture slot) and app.all_ptn (four shorts per pattern), which the
 * java_image_ptn_set_file loaders fill, so a pattern can be drawn only after its loader has run.
 * Texture slots in shared_data.all_img hold -1 when empty, and Iimage_free releases a slot before
 * it is reloaded.
 */
using UnityEngine;
using System;
using System.IO; 

/// <summary>
/// ゲームシステム
/// </summary>

public partial class gameSystem {
	/// <summary>
	/// テクスチャ
	/// </summary>
	public Texture2D[] tex_tbl = new Texture2D[500];

	/// <summary>
	/// ゲームの絶対に残す部分
	/// </summary>
	public GameLib gameLibWork = new GameLib();


	/// <summary>
	/// Digit prefix that NumKeta puts in front of a number in its left-aligned branch before
	/// cutting the string at index 9 - keta.
	/// </summary>
	public string nums = "0123456789";

	/// <summary>
	/// テクスチャの読み⇔削除関数で使用する配列
	/// </summary>
	sbyte[] img_load_type = new sbyte[500];

	/// <summary>
	/// Font texture paths chosen by index when japan is true; image_set_tbl loads entry idx into
	/// texture slot 70 + idx, and the final empty entry makes that font slot -1 instead of loading
	/// anything.
	/// </summary>
	string[] texture_tbl = new string[]{
	"d/fnt/fnt_a",
	"d/fnt/fnt_b",
	"d/fnt/fnt_c",
	"d/fnt/fnt_d",
	"d/fnt/fnt_e",
	"d/fnt/fnt_f",
	"d/fnt/fnt_g",
	"",
};

	/// <summary>
	/// Font paths used when japan is false; it keeps the same eight-entry length as texture_tbl
	/// because both tables are read with the same index.
	/// </summary>
	string[] e_texture_tbl = new string[] {
	"d/fnt/fnt_a", 
	"d/fnt/fnt_b", 
	"d/fnt/fnt_c", 
	"d/fnt/fnt_d", 
	"d/fnt/fnt_e", 
	"d/fnt/fnt_f", 
	"d/fnt/fnt_g", 
	"" 
};

	/// <summary>
	/// Advances generator slot 0: x, y and z each take the next word's value, and the new w mixes
	/// the old w with a shifted and xored copy of the old x, with the masks keeping the pieces
	/// within 32 bits. The result is w masked to 31 bits, so it is never negative.
	/// </summary>
	private int srnd(GameLib app)
	{//長期間使用
		long a;
		a = app.srnd_x[0] ^ ((app.srnd_x[0] << 11) & 0xFFFFFFFF);

		app.srnd_x[0] = app.srnd_y[0];
		app.srnd_y[0] = app.srnd_z[0];
		app.srnd_z[0] = app.srnd_w[0];
		app.srnd_w[0] = (app.srnd_w[0] ^ ((app.srnd_w[0] >> KEY_DIR_5) & 0x1fff)) ^ (a ^ ((a >> 8) & 0xffffff));
		return (int)(app.srnd_w[0] & 0x7fffffff);
	}
	/// <summary>
	/// Same step as srnd on slot 0, but returns w % max; for a non-negative w the result lies in
	/// 0..max-1, and a max of zero throws DivideByZeroException.
	/// </summary>
	private int srnd_i(GameLib app, long max)//Math.random代用
	{
		long a;
		a = app.srnd_x[0] ^ ((app.srnd_x[0] << 11) & 0xFFFFFFFF);
		app.srnd_x[0] = app.srnd_y[0];
		app.srnd_y[0] = app.srnd_z[0];
		app.srnd_z[0] = app.srnd_w[0];
		app.srnd_w[0] = (app.srnd_w[0] ^ ((app.srnd_w[0] >> KEY_DIR_5) & 0x1fff)) ^ (a ^ ((a >> 8) & 0xffffff));
		return (int)(app.srnd_w[0] % max);
	}
	/// <summary>
	/// Copies the four state words of slot 0 into ret[0..3], so ret needs at least four elements;
	/// passing them back through the six-argument set_seed with idx 0 restores the sequence from
	/// that point.
	/// </summary>
	private void get_seed(GameLib app, long[] ret)
	{
		ret[0] = app.srnd_x[0];
		ret[1] = app.srnd_y[0];
		ret[2] = app.srnd_z[0];
		ret[3] = app.srnd_w[0];
	}
	/// <summary>
	/// Expands one int seed into the four state words of slot idx: each word is the previous one
	/// xored with a right-shifted copy of itself, multiplied by 1812433253, masked to 32 bits and
	/// then offset by its position (0 to 3). An idx past the end of srnd_x is ignored.
	/// </summary>
	private void set_seed(GameLib app, int idx, int seed)
	{
		if (idx >= app.srnd_x.Length)
			return;

		app.srnd_x[idx] = (1812433253 * (seed ^ (seed >> KEY_DIR_16))) & 0xFFFFFFFFL;
		app.srnd_y[idx] = ((1812433253 * (app.srnd_x[idx] ^ (app.srnd_x[idx] >> KEY_DIR_16))) & 0xFFFFFFFFL) + 1;
		app.srnd_z[idx] = ((1812433253 * (app.srnd_y[idx] ^ (app.srnd_y[idx] >> KEY_DIR_16))) & 0xFFFFFFFFL) + 2;
		app.srnd_w[idx] = ((1812433253 * (app.srnd_z[idx] ^ (app.srnd_z[idx] >> KEY_DIR_16))) & 0xFFFFFFFFL) + 3;
	}
	/// <summary>
	/// Loads four state words into slot idx directly, for example values returned by get_seed; an
	/// out-of-range idx is ignored.
	/// </summary>
	private void set_seed(GameLib app, int idx, long seed_x, long seed_y, long seed_z, long seed_w)
	{
		if (idx >= app.srnd_x.Length)
			return;

		app.srnd_x[idx] = seed_x;
		app.srnd_y[idx] = seed_y;
		app.srnd_z[idx] = seed_z;
		app.srnd_w[idx] = seed_w;
	}
	/// <summary>
	/// Steps generator slot idx and returns w % max; an idx past the array end returns 0 without
	/// touching any state. Each slot has its own four words, so draws from one slot never shift the
	/// sequence of another.
	/// </summary>
	private int srnd_i(GameLib app, int idx, long max)//Math.random代用
	{
		long a;
		if (idx >= app.srnd_x.Length)
			return 0;

		a = app.srnd_x[idx] ^ ((app.srnd_x[idx] << 11) & 0xFFFFFFFF);
		app.srnd_x[idx] = app.srnd_y[idx];
		app.srnd_y[idx] = app.srnd_z[idx];
		app.srnd_z[idx] = app.srnd_w[idx];
		app.srnd_w[idx] = (app.srnd_w[idx] ^ ((app.srnd_w[idx] >> KEY_DIR_5) & 0x1fff)) ^ (a ^ ((a >> 8) & 0xffffff));
		// For slot 1 only, the new state words are handed to bdat_set at offsets 110, 114, 118 and
		// 122 of app.sys_save, four bytes each, so that stream's position travels with the system
		// save data.
		if (idx == 1){
			bdat_set(app, app.sys_save, 110, (int)(app.srnd_x[1] & 0xffffffff), 4);
			bdat_set(app, app.sys_save, 114, (int)(app.srnd_y[1] & 0xffffffff), 4);
			bdat_set(app, app.sys_save, 118, (int)(app.srnd_z[1] & 0xffffffff), 4);
			bdat_set(app, app.sys_save, 122, (int)(app.srnd_w[1] & 0xffffffff), 4);
		}
		return (int)(app.srnd_w[idx] % max);
	}
	/// <summary>
	/// Stops whatever plays on the BGM channel and records -1 as the current track number.
	/// </summary>
	private void bgm_stop(GameLib app)
	{
		Slb.SndDrv.se_stop(Slb.AudioTable.CH_BGM);
		shared_data.bgm_no = -1;
	}
	private int get_str_width(string str){
		return str_getWidth(str);
	}


	/// <summary>
	/// Forwards to the one-argument get_sqrt; app is not read.
	/// </summary>
	private int get_sqrt(GameLib app, long r)
	{
		return get_sqrt(r);
	}
	/// <summary>
	/// Copies size bytes from sbuf[sofs..] to dbuf[dofs..]; the whole copy happens in the for
	/// header, so the loop body is empty.
	/// </summary>
	private static void data_move_byte2byte(sbyte[] dbuf, sbyte[] sbuf, int dofs, int sofs, int size)
	{
		for (int i = sofs, j = dofs; i < sofs + size; dbuf[j++] = sbuf[i++]) ;
	}
	/// <summary>
	/// Writes each short as two bytes, low byte first, so size shorts fill 2 * size bytes from
	/// bofs; for example 0x1234 becomes 0x34 then 0x12.
	/// </summary>
	private void data_move_short2byte(sbyte[] bbuf, short[] sbuf, int bofs, int sofs, int size)
	{
		for (int i = sofs, j = bofs; i < sofs + size; ++i)
		{
			bbuf[j++] = (sbyte)(sbuf[i] & 0xff);
			bbuf[j++] = (sbyte)((sbuf[i] >> 8) & 0xff);
		}
	}
	/// <summary>
	/// Inverse of data_move_short2byte: builds each short from a low and a high byte, masking with
	/// 0xff so sign-extended sbytes count as 0..255; bytes 0x34, 0x12 give 0x1234, and a high byte
	/// of 0x80 or more wraps to a negative short.
	/// </summary>
	private static void data_move_byte2short(short[] sbuf, sbyte[] bbuf, int sofs, int bofs, int size)
	{
		for (int i = bofs, j = sofs; j < sofs + size; ++j)
		{
			sbuf[j] = (short)((bbuf[i++] & 0xff) + (bbuf[i++] & 0xff) * 256);
		}
	}

	/// <summary>
	/// Writes the first len bytes of data to a file called name under
	/// Application.persistentDataPath, replacing any existing file, with up to five attempts;
	/// returns len on success or -1 once all five fail.
	/// </summary>
	public int setRecordName(GameLib app, string name, sbyte[] data, int len)
	{
		byte[] cdata = new byte[len];
		int i, err;
		System.IO.FileStream _out = null;
		string file_name;

		file_name = "/" + name;

		// Buffer.BlockCopy copies raw bytes, so sbyte values carry over bit for bit into the byte
		// array that FileStream needs.
		Buffer.BlockCopy(data, 0, cdata, 0, len);

		for (i = 0; i < 5; ++i)
		{
			err = 0;
			try
			{
				_out = new System.IO.FileStream(Application.persistentDataPath + file_name, System.IO.FileMode.Create, System.IO.FileAccess.Write);
				_out.Write(cdata, 0, len);
			}
			catch (System.Exception)
			{
				err = 1;
			}
			finally
			{
				// A failure while closing also counts as a failed attempt, so the write is tried
				// again.
				try
				{
					if (_out != null)
					{
						_out.Close();
						_out.Dispose();
					}
				}
				catch (System.Exception)
				{
					err = 1;
				}
			}

			if (err == 0)
				break;
		}

		// i reaches 5 only when no attempt broke out of the loop.
		if (i >= 5)
			return -1;
		else
			return len;
	}
	/// <summary>
	/// Reads the whole file called name from Application.persistentDataPath with up to five
	/// attempts, then copies at most len bytes into data starting at index st; returns the count
	/// copied, or -1 when every attempt fails.
	/// </summary>
	public int getRecordName(GameLib app, string name, sbyte[] data, int len, int st = 0)
	{
		byte[] cdata = null;
		int i, j, rlen, ret2, err;
		string file_name;
		FileStream _in = null;

		file_name = "/" + name;

		for (i = 0; i < 5; ++i)
		{
			err = 0;
			try
			{
				_in = new System.IO.FileStream(Application.persistentDataPath + file_name, System.IO.FileMode.Open, System.IO.FileAccess.Read);
				rlen = (int)_in.Length;
				if (cdata != null)
					cdata = null;
				cdata = new byte[rlen];
				ret2 = 0;
				// Read may return fewer bytes than asked, so the loop advances the offset until
				// the full file length is in cdata.
				while (rlen > 0)
				{
					j = _in.Read(cdata, ret2, rlen);
					ret2 += j;
					rlen -= j;
				}
			}
			catch (System.Exception)
			{
				err = 1;
			}
			finally
			{
				if (_in != null)
				{
					_in.Close();
					_in.Dispose();
				}
			}

			if (err == 0)
				break;
		}

		if (i >= 5)
			return -1;

		// Example: len 256 with a 100-byte file copies 100 bytes and returns 100.
		if (len > cdata.Length)
			len = cdata.Length;

		Buffer.BlockCopy(cdata, 0, data, st, len);

		return len;

	}

	/// <summary>
	/// Same five-attempt write as setRecordName, but the file is savedata followed by num (for
	/// example savedata3) under smem_path.
	/// </summary>
	private int setRecord(GameLib app, int num, sbyte[] data, int len)
	{
		System.IO.FileStream _out = null;
		byte[] cdata = new byte[len];
		int i, err;

		string file_name = string.Format("/savedata{0}", num);
		Buffer.BlockCopy(data, 0, cdata, 0, len);

		for (i = 0; i < 5; ++i)
		{
			err = 0;
			try
			{
				_out = new System.IO.FileStream(smem_path + file_name, System.IO.FileMode.Create, System.IO.FileAccess.Write);
				_out.Write(cdata, 0, len);

			}
			catch (System.Exception e)
			{
				err = 1;
			}
			finally
			{
				try
				{
					if (_out != null)
					{
						_out.Close();
						_out.Dispose();
					}
				}
				catch (System.Exception e)
				{
					err = 1;
				}
			}

			if (err == 0)
				break;
		}
		if (i >= 5)
			return -1;
		else
			return len;
	}
	/// <summary>
	/// Writes the byte array as it is, without the sbyte copy, to savedata plus num under mem_path;
	/// unlike setRecord the name has no leading slash, so mem_path has to end with its own
	/// separator.
	/// </summary>
	private int setRecordB(GameLib app, int num, byte[] data, int len)
	{
		System.IO.FileStream _out = null;
		int i, err;
		
		string file_name = string.Format("savedata{0}", num);

		for (i = 0; i < 5; ++i)
		{
			err = 0;
			try
			{
				_out = new System.IO.FileStream(mem_path + file_name, System.IO.FileMode.Create, System.IO.FileAccess.Write);
				_out.Write(data, 0, len);

			}
			catch (System.Exception e)
			{
				err = 1;
			}
			finally
			{
				try
				{
					if (_out != null)
					{
						_out.Close();
						_out.Dispose();
					}
				}
				catch (System.Exception e)
				{
					err = 1;
				}
			}

			if (err == 0)
				break;
		}
		if (i >= 5)
			return -1;
		else
			return len;
	}
	/// <summary>
	/// Counterpart of setRecord: reads savedata plus num from smem_path with up to five attempts
	/// and copies min(len, file size) bytes to the start of data, returning that count or -1.
	/// </summary>
	private int getRecord(GameLib app, int num, sbyte[] data, int len)
	{

		System.IO.FileStream _in = null;
		byte[] cdata = null;
		int i, j, rlen, ret2, err;
		
		string file_name = string.Format("/savedata{0}", num);


		for (i = 0; i < 5; ++i)
		{
			err = 0;
			try
			{
				_in = new System.IO.FileStream(smem_path + file_name, System.IO.FileMode.Open, System.IO.FileAccess.Read);
				rlen = (int)_in.Length;
				if (cdata != null)
					cdata = null;
				cdata = new byte[rlen];
				ret2 = 0;
				while (rlen > 0)
				{
					j = _in.Read(cdata, ret2, rlen);
					ret2 += j;
					rlen -= j;
				}
			}
			catch (System.Exception e)
			{
				err = 1;
			}
			finally
			{
				if (_in != null)
				{
					_in.Close();
					_in.Dispose();
				}
			}

			if (err == 0)
				break;
		}
		if (i >= 5)
			return -1;

		if (len > cdata.Length)
			len = cdata.Length;

		Buffer.BlockCopy(cdata, 0, data, 0, len);
		return len;
	}
	private int java_get_bar_data(GameLib app, int name, sbyte[] buff, int pack, int ofs)
	{
		return 0;
	}

	/// <summary>
	/// Draws the source rectangle (wx, wy, szx, szy) of texture tex_idx at (x, y) in plain white at
	/// scale 1; the position is doubled under draw_pos_bai_flg, the rectangle under
	/// draw_cut_bai_flg, and a nonzero mode also adds the 2D offset plus
	/// shared_data.offwidth/offheight. A tex_idx of -1 draws nothing.
	/// </summary>
	private void drawAtPointMapBuff_Write_id(int tex_idx, int x, int y, int wx, int wy, int szx, int szy, int mode)
	{
		UnityEngine.Color color;

		if (draw_pos_bai_flg != 0)
		{
			x *= 2;
			y *= 2;
		}
		if (draw_cut_bai_flg != 0)
		{
			wx *= 2;
			wy *= 2;
			szx *= 2;
			szy *= 2;
		}

		if (mode != 0)
		{
			x += shared_data.sys_2d_ofs_x + shared_data.offwidth ;
			y += shared_data.sys_2d_ofs_y + shared_data.offheight ;
		}

		if (tex_idx != -1)
		{
			color = new UnityEngine.Color(1, 1, 1, 1);
			drawImage(tex_idx, x, y, wx, wy, szx, szy, 1, 1, 0, 0, 0, color, color, color, color, 0, 0);
		}
	}
	/// <summary>
	/// Unlike the sprite paths, draw_pos_bai_flg doubles the rectangle size as well as its position
	/// here, and draw_cut_bai_flg is not checked.
	/// </summary>
	private void _drawRect(int x, int y, int sx, int sy)
	{
		if (draw_pos_bai_flg != 0)
		{
			x *= 2;
			y *= 2;
			sx *= 2;
			sy *= 2;
		}
		x += shared_data.sys_2d_ofs_x ;
		y += shared_data.sys_2d_ofs_y ;

		drawRect(x, y, sx, sy);
	}

	/// <summary>
	/// タイトルを終了するときに使う
	/// </summary>
	/// <param name="num"></param>
	private void Iimage_free(int num)
	{
		// A slot holding -1 is already empty, so a second free does nothing. Textures marked 1 in
		// img_load_type (the PNG loader) are released with deleteTexture2, all others with
		// deleteTexture.
		if (shared_data.all_img[num] != -1)
		{
			if (img_load_type[num] == 1)
			{
				deleteTexture2(shared_data.all_img[num]);
			}
			else
			{
				deleteTexture(shared_data.all_img[num]);
			}
			shared_data.all_img[num] = -1;
			img_load_type[num] = 0;
			GSYS.res_unload_req_flg = 1;
		}
	}

	public string get_data_bundle_name(string fname)
	{
		return null;
	}

	private void spr_req_font_set(int no)
	{

	}

	/// <summary>
	/// Builds the path of data00.bin: {1:D2} pads the number to two digits, and storage_mode 1
	/// selects sdcard_path while any other value selects mem_path.
	/// </summary>
	public string get_bgm_bundle_name()
	{
		string s2;
		string s1 = string.Format("{0}{1:D2}.bin", "data", 0);
		if (storage_mode == 1)
			s2 = sdcard_path;
		else
			s2 = mem_path;
		return s2 + s1;
	}

	/// <summary>
	/// Same as get_bgm_bundle_name, for data15.bin.
	/// </summary>
	public string get_bvoice_bundle_name()
	{
		string s2;
		string s1 = string.Format("{0}{1:D2}.bin", "data", 15);
		if (storage_mode == 1)
			s2 = sdcard_path;
		else
			s2 = mem_path;
		return s2 + s1;
	}

	private void vib_set()
	{
		gameLibWork.vib_cnt = 1;
	}

	private void set_tex_pofs(float _pofs)
	{
		pofs = _pofs;
	}

	private bool drawAtPointMapBuff_Write_id_init()
	{
		return true;
	}
	private void drawAtPointMapBuff_Write_id_end()
	{

	}
	private void SprReqSort(int st, int ed){

	}
	private void SprReqTrans(int st, int ed, int mode){

	}

	private void tex_req_start(int num)
	{

	}
	private void tex_req_end()
	{

	}
	private void java_image_ptn_set_sub(GameLib app, int name, int imgIdx, short[] ptnTbl, int ptnIdx, int num, int pal, int pat_cnt, int cen_flg)
	{
	}

	/// <summary>
	/// Replaces texture slot imgIdx with an image made by makeTexture from the first size bytes of
	/// buf and returns the new handle, which is also kept in shared_data.all_img. img_load_type
	/// stays 0 after the free, so this texture is later released with deleteTexture.
	/// </summary>
	private int java_image_set(sbyte[] buf, int imgIdx, int size)
	{
		Iimage_free(imgIdx);
		byte[] data = new byte[size];
		Buffer.BlockCopy(buf, 0, data, 0, size);
		shared_data.all_img[imgIdx] = makeTexture(imgIdx, data, 1);

		return shared_data.all_img[imgIdx];
	}

	/// <summary>
	/// Returns the pixel width of texture handle no, or 0 for the empty handle -1.
	/// </summary>
	private int Iget_image_width(int no)
	{
		if (no != -1)
		{
			return tex_getWidth(no);
		}
		else
		{
			return 0;
		}
	}
	/// <summary>
	/// Returns the pixel height of texture handle no, or 0 for -1.
	/// </summary>
	private int Iget_image_height(int no)
	{
		if (no != -1)
		{
			return tex_getHeight(no);
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// Draws texture handle no at (x, y), scaled by zoom percentages (100 means 1.0), in white and
	/// without rotation; a cutx of -1 selects the whole texture. The position is doubled and offset
	/// before the handle is checked, and the cut rectangle is doubled only under draw_cut_bai_flg,
	/// after the whole-texture sizes are read.
	/// </summary>
	private void SprReq(int no, int x, int y, int cutx, int cuty, int sizex, int sizey, int cenx, int ceny, int zoomx, int zoomy, int turn, int pri, int flg)
	{
		if (draw_pos_bai_flg != 0)
		{
			x *= 2;
			y *= 2;
		}
		x += shared_data.sys_2d_ofs_x ;
		y += shared_data.sys_2d_ofs_y ;

		if (no != -1)
		{
			if (cutx == -1)
			{
				cutx = 0;
				cuty = 0;
				sizex = tex_getWidth(no);
				sizey = tex_getHeight(no);
			}
			if (draw_cut_bai_flg != 0)
			{
				cutx *= 2;
				cuty *= 2;
				sizex *= 2;
				sizey *= 2;
				cenx *= 2;
				ceny *= 2;
			}

			UnityEngine.Color color2 = new UnityEngine.Color(1f, 1f, 1f, 1f);
			drawImage(no, x, y, cutx, cuty, sizex, sizey, zoomx / 100f, zoomy / 100f, 0, 0, 0, color2, color2, color2, color2, 0, shared_data.sprite_hanten_flg);
		}
	}

	/// <summary>
	/// Sprite draw with percent alpha and brightness: rgb_alpha scales red, green and blue
	/// together, so 50 gives 0.5 each, and alpha 100 stays opaque. The sprite rotates by turn
	/// around the middle of its cut rectangle, computed after any doubling.
	/// </summary>
	private void SprReqSub(int no, int x, int y, int cutx, int cuty, int sizex, int sizey, int cenx, int ceny, int zoomx, int zoomy, int turn, int pri, int flg, int alpha, int rgb_alpha)
	{
		if (draw_pos_bai_flg != 0)
		{
			x *= 2;
			y *= 2;
		}
		x += shared_data.sys_2d_ofs_x ;
		y += shared_data.sys_2d_ofs_y ;

		if (no != -1)
		{
			float a = 1f;
			float v = 1.0f;
			float r = v, g = v, b = v;

			if (cutx == -1)
			{
				cutx = 0;
				cuty = 0;
				sizex = tex_getWidth(no);
				sizey = tex_getHeight(no);
			}
			if (draw_cut_bai_flg != 0)
			{
				cutx *= 2;
				cuty *= 2;
				sizex *= 2;
				sizey *= 2;
				cenx *= 2;
				ceny *= 2;
			}

			if (rgb_alpha != 100)
			{
				float v2 = rgb_alpha / 100.0f;
				r = v2;
				g = v2;
				b = v2;
			}

			if (alpha != 100)
				a = alpha / 100f;

			// Flag 4096 becomes the draw mode KEY_DIR_2, flag 8192 is kept but dims the color to
			// 0.3 in place of rgb_alpha, and any other flag is sent as 0.
			if (flg == 4096){//SCROPCODE_SPRITEMOTION
				flg = KEY_DIR_2;
			}else if (flg == 8192){//SCROPCODE_SPRITEMOTION
				float v3 = 0.3f;
				r = v3;
				g = v3;
				b = v3;
			}else{
				flg = 0;
			}

			// The color takes b, g, r in that order; because all three hold the same value in this
			// method, the order has no effect here.
			UnityEngine.Color color1 = new UnityEngine.Color(b, g, r, a);
			drawImage(no, x, y, cutx, cuty, sizex, sizey, zoomx / 100.0f, zoomy / 100.0f, turn, sizex / 2, sizey / 2, color1, color1, color1, color1, flg, shared_data.sprite_hanten_flg);
		}
	}
	
	/// <summary>
	/// Float-zoom variant of SprReqSub: zoomx and zoomy go straight to drawImage as scale factors,
	/// so 1.0 is normal size.
	/// </summary>
	private void SprReqSubF(int no, int x, int y, int cutx, int cuty, int sizex, int sizey, int cenx, int ceny, float zoomx, float zoomy, int turn, int pri, int flg, int alpha, int rgb_alpha)
	{
		if (draw_pos_bai_flg != 0)
		{
			x *= 2;
			y *= 2;
		}
		x += shared_data.sys_2d_ofs_x ;
		y += shared_data.sys_2d_ofs_y ;

		if (no != -1)
		{
			float a = 1f;
			float v = 1f;
			float r = v, g = v, b = v;

			if (cutx == -1)
			{
				cutx = 0;
				cuty = 0;
				sizex = tex_getWidth(no);
				sizey = tex_getHeight(no);
			}
			if (draw_cut_bai_flg != 0)
			{
				cutx *= 2;
				cuty *= 2;
				sizex *= 2;
				sizey *= 2;
				cenx *= 2;
				ceny *= 2;
			}

			if (rgb_alpha != 100)
			{
				float v2 = rgb_alpha / 100.0f;
				r = v2;
				g = v2;
				b = v2;
			}

			// Here the flag cases are reached only when alpha is 100; with any other alpha flg is
			// sent unchanged, so alpha 50 with flg 4096 keeps 4096.
			if (alpha != 100)
				a = alpha / 100f;
			else if (flg == 4096){//SCROPCODE_SPRITEMOTION
				flg = KEY_DIR_2;
			} else if (flg == 8192){//SCROPCODE_SPRITEMOTION
				float v2 = 0.3f;
				r = v2;
				g = v2;
				b = v2;
			} else{
				flg = 0;
			}

			UnityEngine.Color color = new UnityEngine.Color(b, g, r, a);
			drawImage(no, x, y, cutx, cuty, sizex, sizey, zoomx, zoomy, turn, sizex / 2, sizey / 2, color, color, color, color, flg, shared_data.sprite_hanten_flg);
		}
	}
	
	/// <summary>
	/// Sprite draw tinted by a packed color: green comes from bits 8 to 15 and blue from the low
	/// byte, each divided by 255, so rgb 0x0080FF gives green 0.502 and blue 1.0; red is the byte
	/// at the KEY_DIR_2 shift.
	/// </summary>
	private void SprReqSubRGB(int no, int x, int y, int cutx, int cuty, int sizex, int sizey, int cenx, int ceny, float zoomx, float zoomy, int turn, int pri, int flg, int alpha, int rgb)
	{
		if (draw_pos_bai_flg != 0)
		{
			x *= 2;
			y *= 2;
		}
		x += shared_data.sys_2d_ofs_x ;
		y += shared_data.sys_2d_ofs_y ;

		if (no != -1)
		{
			float a = 1.0f;

			if (cutx == -1)
			{
				cutx = 0;
				cuty = 0;
				sizex = tex_getWidth(no);
				sizey = tex_getHeight(no);
			}
			if (draw_cut_bai_flg != 0)
			{
				cutx *= 2;
				cuty *= 2;
				sizex *= 2;
				sizey *= 2;
				cenx *= 2;
				ceny *= 2;
			}

			float r = ((rgb >> KEY_DIR_2) & 0xff) / 255.0f;
			float g = ((rgb >> 8) & 0xff) / 255.0f;
			float b = ((rgb >> 0) & 0xff) / 255.0f;

			// As in SprReqSubF, flag 4096 is mapped only when alpha is 100; this variant has no
			// 8192 dimming case.
			if (alpha != 100)
				a = alpha / 100f;
			else if (flg == 4096){//SCROPCODE_SPRITEMOTION
				flg = KEY_DIR_2;
			} else{
				flg = 0;
			}

			UnityEngine.Color color = new UnityEngine.Color(r, g, b, a);
			drawImage(no, x, y, cutx, cuty, sizex, sizey, zoomx, zoomy, turn, sizex / 2, sizey / 2, color, color, color, color, flg, shared_data.sprite_hanten_flg);
		}
	}
	
	/// <summary>
	/// Draws a sprite whose color changes across it: color1 fills the first two corner colors of
	/// drawImage and color2 the last two, built from rgb_alpha/alpha and rgb_alpha2/alpha2 as
	/// percentages.
	/// </summary>
	private void SprReqSubGrad(int no, int x, int y, int cutx, int cuty, int sizex, int sizey, int cenx, int ceny, int zoomx, int zoomy, int turn, int pri, int flg, int alpha, int alpha2, int rgb_alpha, int rgb_alpha2)
	{
		if (draw_pos_bai_flg != 0)
		{
			x *= 2;
			y *= 2;
		}
		x += shared_data.sys_2d_ofs_x ;
		y += shared_data.sys_2d_ofs_y ;

		if (no != -1)
		{
			float sa1 = 1f;
			float sa2 = 1f;
			float sr1 = 1.0f, sr2 = 1.0f, sg1 = 1.0f, sg2 = 1.0f, sb1 = 1.0f, sb2 = 1.0f;


			float v;

			if (cutx == -1)
			{
				cutx = 0;
				cuty = 0;
				sizex = tex_getWidth(no);
				sizey = tex_getHeight(no);
			}
			if (draw_cut_bai_flg != 0)
			{
				cutx *= 2;
				cuty *= 2;
				sizex *= 2;
				sizey *= 2;
				cenx *= 2;
				ceny *= 2;
			}

			if (rgb_alpha != 100)
			{
				v = rgb_alpha / 100.0f;
				sr1 = v;
				sg1 = v;
				sb1 = v;
			}
			if (rgb_alpha2 != 100)
			{
				v = rgb_alpha2 / 100.0f;
				sr2 = v;
				sg2 = v;
				sb2 = v;
			}

			// Both alphas are applied only when alpha differs from 100; with alpha 100 the sprite
			// stays opaque even if alpha2 is 0.
			if (alpha != 100)
			{
				sa1 = alpha / 100f;
				sa2 = alpha2 / 100f;
			}
			else if (flg == 4096){//SCROPCODE_SPRITEMOTION
				flg = KEY_DIR_2;
			}else if (flg == 8192){//SCROPCODE_SPRITEMOTION
				// Flag 8192 dims both ends to 0.3, replacing any rgb_alpha values.
				v = 0.3f;
				sr1 = v;
				sg1 = v;
				sb1 = v;
				sr2 = v;
				sg2 = v;
				sb2 = v;
			} else{
				flg = 0;
			}

			UnityEngine.Color color1 = new UnityEngine.Color(sb1, sg1, sr1, sa1);
			UnityEngine.Color color2 = new UnityEngine.Color(sb2, sg2, sr2, sa2);
			drawImage(no, x, y, cutx, cuty, sizex, sizey, zoomx / 100f, zoomy / 100f, turn, sizex / 2, sizey / 2, color1, color1, color2, color2, flg, shared_data.sprite_hanten_flg);
		}
	}

	/// <summary>
	/// Draws a cut of the texture held in slot num of shared_data.all_img (a slot number, not a
	/// handle), with optional quarter-turn rotation and shrinking.
	/// </summary>
	private void IdrawImageNumCut(int num, int x, int y, int px, int py, int sx, int sy)
	{
		int shuten = 0;
		int cx = 0, cy = 0;
		UnityEngine.Color color;
		float scale_half = 1f;

		if (draw_pos_bai_flg != 0)
		{
			x *= 2;
			y *= 2;
		}
		if (draw_cut_bai_flg != 0)
		{
			px *= 2;
			py *= 2;
			sx *= 2;
			sy *= 2;
		}
		x += shared_data.sys_2d_ofs_x ;
		y += shared_data.sys_2d_ofs_y ;

		// The low two bits of gameLibWork.trans_mode give quarter turns: 1 becomes 90, 2 becomes
		// 180 and 3 becomes 270 degrees, pivoting on the cut's center; 0 leaves the pivot at the
		// corner.
		shuten = gameLibWork.trans_mode & 3;
		if (shuten != 0)
		{
			shuten *= 90;
			cx = sx / 2;
			cy = sy / 2;
		}

		if (shared_data.all_img[num] != -1)
		{
			color = new UnityEngine.Color(1, 1, 1, 1);
			// chr_draw_scale_half_flg 2 draws at 0.3 scale, and any other nonzero value draws at
			// half size.
			if (chr_draw_scale_half_flg != 0)
			{
				scale_half = 0.5f;
				if (chr_draw_scale_half_flg == 2)
				{
					scale_half = 0.3f;
				}
			}
			drawImage(shared_data.all_img[num], x, y, px, py, sx, sy, scale_half, scale_half, shuten, cx, cy, color, color, color, color, 0, shared_data.sprite_hanten_flg);
		}
	}

	/// <summary>
	/// Loads an image file through sysFile.fread_buff into slot imgIdx and registers its cut
	/// patterns from pattern number ptnIdx on. Any exception is caught and ignored, so a failed
	/// load ends without notice.
	/// </summary>
	private void java_image_ptn_set_file(GameLib app, string file, int imgIdx, short[] ptnTbl, int ptnIdx, int pal, int cen_flg)
	{
		int i, len;
		int bufI, bufI2;
		int max = shared_data.cut_cen_idx;

		try
		{
			int rlen;
			Iimage_free(imgIdx);

			byte[] byteTmp = sysFile.fread_buff(file, out rlen, japan);

			if (rlen > 0)
			{
				shared_data.all_img[imgIdx] = makeTexture(imgIdx, byteTmp, 1);
				if (shared_data.all_img[imgIdx] != -1 && ptnTbl != null && ptnIdx != -1)
				{
					// Patterns are written only when ptnIdx is below 1643.
					if (ptnIdx < 1643)
					{
						// Each pattern takes one all_idx entry (its texture slot) and four all_ptn
						// shorts. With cen_flg set, ptnTbl rows are six shorts and only the first
						// four are kept; otherwise rows are four shorts. Example: cen_flg 1 and
						// twelve shorts give two patterns, all_ptn[ptnIdx*4..+7] receiving
						// ptnTbl[0..3] and ptnTbl[6..9].
						for (bufI = ptnIdx, bufI2 = ptnIdx * 4, len = ptnTbl.Length, i = 0; i < len; ++i)
						{
							if (cen_flg != 0)
							{
								if (i % 6 == 0)
									app.all_idx[bufI++] = (sbyte)imgIdx;
								if (i % 6 < 4)
									app.all_ptn[bufI2++] = ptnTbl[i];
							}
							else
							{
								if (i % 4 == 0)
									app.all_idx[bufI++] = (sbyte)imgIdx;
								app.all_ptn[bufI2++] = ptnTbl[i];
							}
						}
					}
				}
			}
		}
		catch (System.Exception)
		{

		}
	}
	/// <summary>
	/// PNG variant of java_image_ptn_set_file: loads through makeTexture_png, marks the slot with
	/// img_load_type 1 so Iimage_free later uses deleteTexture2, then fills the same pattern
	/// tables.
	/// </summary>
	private void java_image_ptn_set_file_png(GameLib app, string file, int imgIdx, short[] ptnTbl, int ptnIdx, int pal, int cen_flg)
	{
		int i, len;
		int bufI, bufI2;
		int max = shared_data.cut_cen_idx;

		try
		{
			Iimage_free(imgIdx);

			if (!japan)
			{

				// When japan is false, names beginning with set are first tried with an e prefix,
				// and the plain name is loaded only if that returns -1.
				if (file.IndexOf("set") == 0)
				{
					shared_data.all_img[imgIdx] = makeTexture_png(imgIdx, "e" + file, 1);
					if (shared_data.all_img[imgIdx] == -1)
					{
						shared_data.all_img[imgIdx] = makeTexture_png(imgIdx, file, 1);
					}
				}
				else
				{
					shared_data.all_img[imgIdx] = makeTexture_png(imgIdx, file, 1);
				}


					}
			else
			{
				shared_data.all_img[imgIdx] = makeTexture_png(imgIdx, file, 1);
			}
			// The mark is set even when loading failed and the slot holds -1.
			img_load_type[imgIdx] = 1;
			if (shared_data.all_img[imgIdx] != -1 && ptnTbl != null && ptnIdx != -1)
			{
				if (ptnIdx < 1643)
				{
					for (bufI = ptnIdx, bufI2 = ptnIdx * 4, len = ptnTbl.Length, i = 0; i < len; ++i)
					{
						if (cen_flg != 0)
						{
							if (i % 6 == 0)
								app.all_idx[bufI++] = (sbyte)imgIdx;
							if (i % 6 < 4)
								app.all_ptn[bufI2++] = ptnTbl[i];
						}
						else
						{
							if (i % 4 == 0)
								app.all_idx[bufI++] = (sbyte)imgIdx;
							app.all_ptn[bufI2++] = ptnTbl[i];
						}
					}
				}
			}
		}
		catch (System.Exception)
		{

		}
	}

	/// <summary>
	/// 文字列を桁数まで空白で埋める（桁数が10以上なら左寄せ）
	/// </summary>
	private string StrKeta(GameLib app, string str, int keta)
	{
		int i;
		int left_flg = 0;

		// keta of 10 or more means left-aligned with width keta % 10, so 14 pads ab to 'ab  '
		// while 4 gives '  ab'; strings already at or over the width come back unchanged.
		if (keta >= 10)
		{
			left_flg = 1;
			keta %= 10;
		}
		for (i = str.Length; i < keta; i++)
		{
			if (left_flg != 0)
				str += " ";
			else
				str = " " + str;
		}
		return str;
	}

	/// <summary>
	/// 数値を桁数に合わせた文字列にする
	/// </summary>
	private string NumKeta(GameLib app, int num, int keta)
	{
		int left_flg = 0;
		string str;

		if (keta >= 10)
		{
			left_flg = 1;
			keta %= 10;
		}

		// Right-aligned branch: num_keta_tbl[keta] is added to the number and the first character
		// of the result is dropped. A negative number is made positive and gives up one place for
		// the minus sign, which replaces that first character.
		if (left_flg == 0)
		{
			if (num < 0)
			{
				num *= -1;
				keta--;
				str = "" + (num + num_keta_tbl[keta]);
				str = "-" + str.Substring(1);
			}
			else
			{
				str = "" + (num + num_keta_tbl[keta]);
				// With keta 0 nothing is dropped.
				if (keta != 0)
					str = str.Substring(1);
			}
		}
		else
		{
			// Left-aligned branch: the number is appended to nums and the string is cut from index
			// 9 - keta, one place later for negatives.
			if (num < 0)
				keta--;
			str = nums + num;
			str = str.Substring(9 - keta);
		}
		return str;
	}

	private void key_make(GameLib app)
	{
	}

	/// <summary>
	/// Applies the usual doubling and 2D offset, then calls the three-argument drawString.
	/// </summary>
	private void drawString(string str, int x, int y, int pri, int buff_mode)
	{
		if (draw_pos_bai_flg != 0)
		{
			x *= 2;
			y *= 2;
		}
		x += shared_data.sys_2d_ofs_x ;
		y += shared_data.sys_2d_ofs_y ;

		drawString(str, x, y);
	}

	/// <summary>
	/// フォント選ぶ
	/// </summary>
	public void image_set_tbl(int idx)
	{
		string name;
		// japan picks texture_tbl, otherwise e_texture_tbl; an empty name sets font slot idx to
		// -1, and any other name is loaded as PNG into texture slot 70 + idx.
		if (japan)
		{
			name = texture_tbl[idx];
		}
		else
		{
			name = e_texture_tbl[idx];
		}
		if (name.Equals(""))
		{
			shared_data.sys_tex_font[idx] = -1;
			return;
		}
		shared_data.sys_tex_font[idx] = makeTexture_png(70 + idx, name, 1);
	}
	private void app_image_load()
	{

		// Eight passes match the eight entries of each path table, so font slots 0 to 7 are all
		// set.
		for (int i = 0; i < 8; i++)
		{
			image_set_tbl(i);
		}
	}

	private void app_image_delate(GameLib app)
	{
		// Releases all eight font slots with deleteTexture2, the release that matches PNG loads,
		// and marks each as -1.
		for (int i = 0; i < 8; i++)
		{
			deleteTexture2(shared_data.sys_tex_font[i]);
			shared_data.sys_tex_font[i] = -1;
			GSYS.res_unload_req_flg = 1;
		}
	}

	/// <summary>
	/// フォント読み込む
	/// </summary>
	/// <param name="idx"></param>
	/// <returns></returns>
	private int FontReq(int idx)
	{
		int i;
		int texNo = -1;

		// Looks for the first empty tex_tbl entry among slots 70 to 197; if all 128 are in use,
		// the method returns -1 without loading.
		for (i = 70; i < (70 + 128); i++)
		{
			if (tex_tbl[i] == null)
			{
				break;
			}
		}
		if (i < (70 + 128))
		{
			if (japan)
			{
				texNo = makeTexture(i, texture_tbl[idx], 1);
			}
			else
			{
				texNo = makeTexture(i, e_texture_tbl[idx], 1);
			}
		}

		return texNo;
	}

	/// <summary>
	/// フォントを解放する
	/// </summary>
	private void FontFree(int no)
	{
		// Uses deleteTexture, matching the makeTexture load in FontReq.
		deleteTexture(no);
	}

	/// <summary>
	/// Draws pattern img_idx through draw_ptn_sub2 with size as both zoom percentages: alpha_flg 1
	/// sets the alpha argument to KEY_DIR_ANA_ALL, 2 sends flag 4096 at alpha 100, and anything
	/// else draws opaque with flag 0.
	/// </summary>
	private void drawTex3D_old(GameLib _p_app, int img_idx, int x, int y, int z, int alpha_flg, int size, int ang, int hanten, int pri)
	{
		_ = _p_app.all_idx[img_idx];
		int a = 100;
		int b = 0;
		if (alpha_flg == 1)
			a = KEY_DIR_ANA_ALL;
		else if (alpha_flg == 2)
			b = 4096;
		// hanten turns on shared_data.sprite_hanten_flg for this one draw; afterwards it is set to
		// 0, not to its earlier value.
		if (hanten != 0)
			shared_data.sprite_hanten_flg = 1;
		draw_ptn_sub2(_p_app, img_idx, x, y, size, size, b, a, 100, 0, 0, 0, 0, ang, pri);
		if (hanten != 0)
			shared_data.sprite_hanten_flg = 0;
	}

	/// <summary>
	/// Resolves pattern ptn to its texture slot in all_idx and its cut rectangle in
	/// all_ptn[ptn*4..ptn*4+3] (x, y, width, height), adds the ofx/ofy/ofw/ofh adjustments and
	/// draws it with SprReqSub; for example ptn 3 reads all_ptn[12] to all_ptn[15]. An empty slot
	/// draws nothing.
	/// </summary>
	private void draw_ptn_sub2(GameLib _p_app, int ptn, int x, int y, int zoomx, int zoomy, int flg, int alpha, int rgb_alpha, int ofx, int ofy, int ofw, int ofh, int deg, int pri)
	{
		int bufI, tx, ty, tw, th, scale;
		int tex = _p_app.all_idx[ptn];
		if (shared_data.all_img[tex] == -1)
			return;
		bufI = ptn * 4;
		scale = 1;
		tx = _p_app.all_ptn[bufI + 0] + ofx;
		ty = _p_app.all_ptn[bufI + 1] + ofy;
		tw = _p_app.all_ptn[bufI + 2] + ofw;
		th = _p_app.all_ptn[bufI + 3] + ofh;
		SprReqSub(shared_data.all_img[tex], x, y, tx, ty, tw, th, 0, 0, zoomx * scale, zoomy * scale, deg, pri, flg, alpha, rgb_alpha);
	}

	/// <summary>
	/// Same lookup as draw_ptn_sub2, but keeps float zoom factors and draws through SprReqSubF.
	/// </summary>
	private void draw_ptn_sub2f(GameLib _p_app, int ptn, int x, int y, float zoomx, float zoomy, int flg, int alpha, int rgb_alpha, int ofx, int ofy, int ofw, int ofh, int deg, int pri)
	{
		int bufI, tx, ty, tw, th;
		int tex = _p_app.all_idx[ptn];
		if (shared_data.all_img[tex] == -1)
			return;
		bufI = ptn * 4;
		tx = _p_app.all_ptn[bufI + 0] + ofx;
		ty = _p_app.all_ptn[bufI + 1] + ofy;
		tw = _p_app.all_ptn[bufI + 2] + ofw;
		th = _p_app.all_ptn[bufI + 3] + ofh;
		SprReqSubF(shared_data.all_img[tex], x, y, tx, ty, tw, th, 0, 0, zoomx, zoomy, deg, pri, flg, alpha, rgb_alpha);
	}

	/// <summary>
	/// Draws a pattern cut off at the right and bottom edges of the clip box (cx, cy, cwh, cht). A
	/// box starting left of or above the sprite is first trimmed to begin at x or y, so the
	/// sprite's own left and top are never cut.
	/// </summary>
	private void draw_ptn_clip(GameLib _p_app, int ptn, int x, int y, int zoomx, int zoomy, int flg, int alpha, int rgb_alpha, int cx, int cy, int cwh, int cht)
	{
		int bufI, tx, ty, tw, th, scale;
		int tex = _p_app.all_idx[ptn];
		if (shared_data.all_img[tex] == -1)
			return;
		if (cx < x)
		{
			cwh -= x - cx;
			cx = x;
		}
		if (cy < y)
		{
			cht -= y - cy;
			cy = y;
		}
		bufI = ptn * 4;
		scale = 1;
		tx = _p_app.all_ptn[bufI + 0];
		ty = _p_app.all_ptn[bufI + 1];
		tw = _p_app.all_ptn[bufI + 2];
		th = _p_app.all_ptn[bufI + 3];
		// Example: x 10, pattern width 50, cx 0 and cwh 40 trim the box to start at 10 with width
		// 30, and since 40 < 60 the width drawn becomes 30.
		if (cx + cwh < x + tw)
			tw = cx + cwh - x;
		if (cy + cht < y + th)
			th = cy + cht - y;
		SprReqSub(shared_data.all_img[tex], x, y, tx, ty, tw, th, 0, 0, zoomx * scale, zoomy * scale, 0, 0, flg, alpha, rgb_alpha);
	}

}
