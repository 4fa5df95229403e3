/*
 * Turns 2D drawing calls (text, filled and framed shapes, lines, triangles and images) into
 * DrawRecord entries. Each call first maps its point through the 2D layer in g2d_pos, then tests
 * or trims the result against the clip area that clip_rect_get builds. The colour set through
 * setColor stays in shared_data and is read when each request is made, so colour, clip and layer
 * must be set before the draw calls they apply to. Textures live in numbered tex_tbl slots, and
 * the stored names let a later load of the same name into the same slot skip the reload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 2D描画の下回り (色・文字列・矩形・テクスチャ・クリップ)
/// </summary>
public partial class gameSystem
{
	/// <summary>
	/// 画面サイズ (ゲーム座標) と 960x640 からはみ出す分の片側
	/// </summary>
	public int screen_width = 960;
	/// <summary>
	/// Screen size in game units; screen_ofx and screen_ofy move the screen clip rectangle to start
	/// at minus their value.
	/// </summary>
	public int screen_height = 640;
	public int screen_ofx = 0;
	public int screen_ofy = 0;

	/// <summary>
	/// 座標・切り出しの2倍フラグ
	/// </summary>
	public int draw_pos_bai_flg = 0;
	public int draw_cut_bai_flg = 0;

	/// <summary>
	/// Drawing mode flags and offsets; only clip_enable_flg and draw_ofx/draw_ofy are read or
	/// written by the methods here.
	/// </summary>
	public sbyte chr_draw_scale_half_flg = 0;
	public bool clip_enable_flg = true;
	public int zoom_normal_flg = 0;
	public int zoom_tx = -1;
	public int zoom_ty = -1;
	public int cam_layer = 1;
	public int back_draw_cnt = 0;
	public int disp_size_ofs = 0;
	public float draw_ofx = 0f;
	public float draw_ofy = 0f;
	public float pofs = 0f;

	/// <summary>
	/// 文字サイズ
	/// </summary>
	public int font_size = 26;
	/// <summary>
	/// Font size state; only font_size is read here, by str_getWidth, drawStrings and text_req.
	/// </summary>
	private int old_font_size = 26;
	public int font_width_adjustment = 0;

	/// <summary>
	/// テクスチャ番号ごとの読み込んだ名前
	/// </summary>
	string[] tex_name_tbl = new string[500];
	/// <summary>
	/// Name last loaded by makeTexture_png per slot; a match with the requested name skips the
	/// reload, and clearing it forces the next load to read again.
	/// </summary>
	string[] keep_read_tex_name = new string[500];

	/// <summary>
	/// 2Dレイヤー (g2d_req_init)
	/// </summary>
	float g2d_zoom = 1f;
	/// <summary>
	/// Layer state read by g2d_pos and clip_rect_get; g2d_clip_flg adds the x, y, w, h window to
	/// the clip area.
	/// </summary>
	float g2d_x = 0f;
	float g2d_y = 0f;
	float g2d_w = 960f;
	float g2d_h = 640f;
	float g2d_cx = 480f;
	float g2d_cy = 320f;
	bool g2d_clip_flg = false;

	/// <summary>
	/// setClip のクリップ矩形とその退避
	/// </summary>
	int clip_x = 0;
	/// <summary>
	/// Extra clip rectangle from setClip; clip_stack holds saved copies as {x, y, w, h, set flag}.
	/// </summary>
	int clip_y = 0;
	int clip_w = 0;
	int clip_h = 0;
	bool clip_set_flg = false;
	Stack<int[]> clip_stack = new Stack<int[]>();

	//------------------------
	//色をセットする
	//------------------------
	private void __setColor(GameLib app, int col)
	{
		// Records the raw colour so drawString_sub and drawString_sub_font can restore it after a
		// temporary change.
		shared_data.now_col = col;
		setColor(col);
	}

	private void setColor(int col)
	{
		// Splits 0xRRGGBB into channels and resets alpha to full, so after any one-argument
		// setColor call the colour is opaque again.
		shared_data.old_color_r = (col >> 16) & 0xff;
		shared_data.old_color_g = (col >> 8) & 0xff;
		shared_data.old_color_b = col & 0xff;
		shared_data.old_color_a = 255;
		shared_data.now_alpha = 100;
	}

	//------------------------
	//a=[0:透明〜100:アルファ無し]
	//------------------------
	private void setColor(int col, int a)
	{
		setColor(col);
		// Alpha is given in percent and stored as 0..255 with integer division, e.g. a = 50 gives
		// 50 * 255 / 100 = 127.
		shared_data.old_color_a = a * 255 / 100;
		shared_data.now_alpha = a;
	}

	private void setShadowColor(GameLib app, int col)
	{
		app.shadow_col = col;
	}

	private void setHutiColor(GameLib app, int col)
	{
		app.huti_col = col;
	}

	/// <summary>
	/// 今の描画色
	/// </summary>
	private Color now_color_get()
	{
		return new Color(shared_data.old_color_r / 255f, shared_data.old_color_g / 255f, shared_data.old_color_b / 255f, shared_data.old_color_a / 255f);
	}

	private Color rgb_color_get(int rgb, int alpha)
	{
		// Unlike setColor, alpha here is already 0..255 and is masked to one byte, e.g. 128 gives
		// about 0.5.
		return new Color(((rgb >> 16) & 0xff) / 255f, ((rgb >> 8) & 0xff) / 255f, (rgb & 0xff) / 255f, (alpha & 0xff) / 255f);
	}

	//------------------------
	//文字サイズ
	//------------------------
	private void set_font_type2(int size)
	{
		font_size = size;
	}

	/// <summary>
	/// 文字列の幅 (半角は文字サイズの半分)
	/// </summary>
	private int str_getWidth(string str)
	{
		// Width estimate: ASCII and half-width katakana (U+FF61..U+FF9F) count font_size / 2 and
		// everything else full width, so "Aあ" at size 26 gives 13 + 26 = 39; a null string gives
		// 0.
		int w = 0;
		if (str == null)
		{
			return 0;
		}
		for (int i = 0; i < str.Length; i++)
		{
			char c = str[i];
			if (c < 0x80 || (c >= 0xff61 && c <= 0xff9f))
			{
				w += font_size / 2;
			}
			else
			{
				w += font_size;
			}
		}
		return w;
	}

	/*-------------------------------------------------
	 * 文字列描画
	 * type  1:センタリング 4:縁取り(huti_col) 8:影(shadow_col)
	 *-------------------------------------------------
	 */
	private void drawString_sub(GameLib app, string str, int x, int y, int type)
	{
		// Saves colour and alpha so they can be restored after the shadow pass.
		int col = shared_data.now_col;
		int a = shared_data.now_alpha;

		if (str == null)
		{
			return;
		}
		if ((type & 8) != 0)
		{
			// The shadow is drawn 1 pixel right and 1 + fonty down in shadow_col, then the main
			// text also moves down by fonty, so shadowed text sits fonty lower than plain text.
			_setColor(app.shadow_col, a);
			drawString_sub_pos(str, x + 1, y + 1 + app.fonty, type);
			_setColor(col, a);
			y += app.fonty;
		}
		if ((type & 4) != 0)
		{
			// The edge flag is on only for the main pass and is always cleared after it, so it
			// never carries over to the next string.
			shared_data.StringEdgeFlg = 1;
		}
		drawString_sub_pos(str, x, y, type);
		shared_data.StringEdgeFlg = 0;
	}

	private void drawString_sub_pos(string str, int x, int y, int type)
	{
		if ((type & 1) != 0)
		{
			drawStringCenter(str, x, y);
		}
		else
		{
			_drawString(str, x, y);
		}
	}

	/*-------------------------------------------------
	 * alpha : 0〜100
	 *-------------------------------------------------
	 */
	private void drawString_sub_font(GameLib app, string str, int x, int y, int type, int alpha)
	{
		// Applies the given alpha for this string only and restores the previous alpha with
		// now_col afterwards.
		int a = shared_data.now_alpha;
		_setColor(shared_data.now_col, alpha);
		drawString_sub(app, str, x, y, type);
		_setColor(shared_data.now_col, a);
	}

	/// <summary>
	/// 改行(\n)ごとに1行ずつ下げて描画
	/// </summary>
	private void drawStrings(string str, int x, int y, int type)
	{
		string[] lines = str.Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			// Each line is font_size + 4 below the one before, e.g. 30 pixels at size 26.
			drawString_sub(gameLibWork, lines[i], x, y + i * (font_size + 4), type);
		}
	}

	//------------------------
	//文字列描画 (ここが一番下)
	//------------------------
	private void drawString(string str, int x, int y)
	{
		text_req(str, x, y, 0);
	}

	//------------------------
	//x を中心に文字列描画
	//------------------------
	private void _drawStringCenter(string str, int x, int y)
	{
		text_req(str, x, y, 1);
	}

	//------------------------
	//x を右端に文字列描画
	//------------------------
	private void drawStringRight(string str, int x, int y)
	{
		text_req(str, x, y, 2);
	}

	/// <summary>
	/// 文字の並べ方はエンジン任せで、位置は上で決めた基準点 (align 0:左 1:中 2:右) のまま渡す
	/// </summary>
	private void text_req(string str, int x, int y, int align)
	{
		float fx = x;
		float fy = y;
		// Only the anchor point is moved by the layer; the width estimate is scaled by the layer
		// zoom.
		float sc = g2d_pos(ref fx, ref fy);
		float w = str_getWidth(str) * sc;
		// Shifts the box left by half the width per align step: left at fx for align 0, fx - w/2
		// for 1, fx - w for 2; "AB" at size 26 and x = 100 right-aligned tests 74..100. Text is
		// only dropped when wholly outside, never trimmed.
		if (clip_out_chk(fx - w * align / 2, fy, w, font_size * sc))
		{
			return;
		}
		DrawRecord.Text(str, fx, fy, now_color_get());
	}

	/*-------------------------------------------------
	 * 2Dレイヤー
	 *-------------------------------------------------
	 */
	private void g2d_req_init(float zoom)
	{
		// Full-screen layer with no window clip; with zoom 1, g2d_pos leaves points where they
		// are.
		g2d_zoom = zoom;
		g2d_x = 0f;
		g2d_y = 0f;
		g2d_w = 960f;
		g2d_h = 640f;
		g2d_cx = 480f;
		g2d_cy = 320f;
		g2d_clip_flg = false;
	}

	/// <summary>
	/// x,y,w,h の窓に描く (y は上向き、cx,cy は窓の中心)
	/// </summary>
	private void g2d_req_init(float zoom, float x, float y, float w, float h, float cx, float cy)
	{
		g2d_zoom = zoom;
		g2d_x = x;
		// The window's y gets twice screen_ofy added, and clip_rect_get uses this shifted y too.
		g2d_y = y + screen_ofy * 2;
		g2d_w = w;
		g2d_h = h;
		g2d_cx = cx;
		g2d_cy = cy;
		g2d_clip_flg = true;
	}

	/// <summary>
	/// ここまでのリクエストを出し切る
	/// </summary>
	private void req_flush(int mode)
	{
		// Sorts and sends the pending sprite requests, then empties the queue so the next frame
		// starts from zero.
		SprReqSort(0, shared_data.spr_req_cnt);
		SprReqTrans(0, shared_data.spr_req_cnt, mode);
		shared_data.spr_req_cnt = 0;
	}

	/// <summary>
	/// レイヤーの位置と拡大を掛けて倍率を返す
	/// </summary>
	private float g2d_pos(ref float x, ref float y)
	{
		// Scales about (cx, cy) and then moves by (g2d_x, g2d_y); zoom 2, cx 480, x 500 and g2d_x
		// 0 give 480 + 20 * 2 = 520. With zoom 1 and no offset the point stays as it is, so the
		// test only skips that identity case.
		if (g2d_zoom != 1f || g2d_x != 0f || g2d_y != 0f)
		{
			x = g2d_x + g2d_cx + (x - g2d_cx) * g2d_zoom;
			y = g2d_y + g2d_cy + (y - g2d_cy) * g2d_zoom;
		}
		return g2d_zoom;
	}

	/// <summary>
	/// クリップの外ならtrue
	/// </summary>
	private bool clip_out_chk(float x, float y, float w, float h)
	{
		float l, t, r, b;
		// With no clip rectangle active nothing counts as outside.
		if (!clip_rect_get(out l, out t, out r, out b))
		{
			return false;
		}
		// Edges touching exactly count as outside, because the right and bottom edges are
		// exclusive.
		return (x + w <= l || x >= r || y + h <= t || y >= b);
	}

	/// <summary>
	/// 今のクリップ範囲。clip_enable_flg が落ちている間は画面の端では切らない
	/// </summary>
	private bool clip_rect_get(out float l, out float t, out float r, out float b)
	{
		// Starts unbounded and intersects each active rectangle: screen, layer window, then
		// setClip. A false result means no rectangle applies.
		bool ret = false;
		l = t = float.MinValue;
		r = b = float.MaxValue;
		if (clip_enable_flg)
		{
			l = -screen_ofx;
			t = -screen_ofy;
			r = l + screen_width;
			b = t + screen_height;
			ret = true;
		}
		if (g2d_clip_flg)
		{
			l = Math.Max(l, g2d_x);
			t = Math.Max(t, g2d_y);
			r = Math.Min(r, g2d_x + g2d_w);
			b = Math.Min(b, g2d_y + g2d_h);
			ret = true;
		}
		if (clip_set_flg)
		{
			l = Math.Max(l, clip_x);
			t = Math.Max(t, clip_y);
			r = Math.Min(r, clip_x + clip_w);
			b = Math.Min(b, clip_y + clip_h);
			ret = true;
		}
		return ret;
	}

	/// <summary>
	/// 矩形をクリップで切る。全部外ならfalse
	/// </summary>
	private bool clip_rect_cut(ref float x, ref float y, ref float w, ref float h)
	{
		float l, t, r, b;
		if (!clip_rect_get(out l, out t, out r, out b))
		{
			// No active clip keeps the rectangle as given.
			return true;
		}
		// 大きさの無い絵 (読めなかった画像) は位置だけで見る
		if (w <= 0f || h <= 0f)
		{
			return (x >= l && x < r && y >= t && y < b);
		}
		// Trims each side to the clip, e.g. x = -10, w = 30 with l = 0 becomes x = 0, w = 20.
		float x2 = Math.Min(x + w, r);
		float y2 = Math.Min(y + h, b);
		x = Math.Max(x, l);
		y = Math.Max(y, t);
		w = x2 - x;
		h = y2 - y;
		return (w > 0f && h > 0f);
	}

	/*-------------------------------------------------
	 * クリップ
	 *-------------------------------------------------
	 */
	private void setClip(int x, int y, int w, int h)
	{
		// Doubles coordinates in doubled-position mode before adding the 2D offset, so the offset
		// itself is not doubled.
		if (draw_pos_bai_flg != 0)
		{
			x *= 2;
			y *= 2;
			w *= 2;
			h *= 2;
		}
		clip_x = x + shared_data.sys_2d_ofs_x;
		clip_y = y + shared_data.sys_2d_ofs_y;
		clip_w = w;
		clip_h = h;
		clip_set_flg = true;
	}

	private void setClipPush()
	{
		// Saves the flag too, so a pop can also restore the state with no clip set.
		clip_stack.Push(new int[] { clip_x, clip_y, clip_w, clip_h, clip_set_flg ? 1 : 0 });
	}

	private void setClipPop()
	{
		// Popping with nothing saved turns the extra clip off instead of failing.
		if (clip_stack.Count == 0)
		{
			clip_set_flg = false;
			return;
		}
		int[] c = clip_stack.Pop();
		clip_x = c[0];
		clip_y = c[1];
		clip_w = c[2];
		clip_h = c[3];
		clip_set_flg = (c[4] != 0);
	}

	/*-------------------------------------------------
	 * 塗りつぶし・線 (ここが一番下)
	 *-------------------------------------------------
	 */
	private void __fillRect(int x, int y, int sx, int sy)
	{
		shape_req("rect", x, y, sx, sy, now_color_get());
	}

	private void fillRect_halfRGB(int sx, int sy, int szx, int szy, int rgb, int alpha, int blend)
	{
		// Additive blend selects the "rect_add" kind; every other blend draws a plain "rect".
		shape_req(blend == Glb.Def.SPR_BLEND_ADD ? "rect_add" : "rect", sx, sy, szx, szy, rgb_color_get(rgb, alpha));
	}

	private void fill_gradation(int sx, int sy, int szx, int szy, int rgb0, int rgb1, int alpha0, int alpha1, int blend, int vec)
	{
		// vec 0 は上から下、それ以外は左から右。記録は始点の色
		string kind = "gradation";
		if (blend == Glb.Def.SPR_BLEND_ADD)
		{
			kind = "gradation_add";
		}
		else if (blend == Glb.Def.SPR_BLEND_YOKO)
		{
			kind = "gradation_yoko";
		}
		shape_req(kind, sx, sy, szx, szy, rgb_color_get(rgb0, alpha0));
	}

	private void drawRect(int x, int y, int sx, int sy)
	{
		shape_req("frame", x, y, sx, sy, now_color_get());
	}

	private void drawLine(int sx, int sy, int ex, int ey)
	{
		// A line maps both ends through the layer and records their difference as its size; it is
		// not clipped.
		float x = sx, y = sy, x2 = ex, y2 = ey;
		g2d_pos(ref x, ref y);
		g2d_pos(ref x2, ref y2);
		DrawRecord.Shape("line", x, y, x2 - x, y2 - y, now_color_get());
	}

	private void fillTriangle(int x1, int y1, int x2, int y2, int x3, int y3, int blend, Color col1, Color col2, Color col3)
	{
		// The triangle is handled as its bounding box; after g2d_pos moves l and t in place, the
		// width and height are taken from the untransformed minimums and scaled.
		float l = Math.Min(x1, Math.Min(x2, x3));
		float t = Math.Min(y1, Math.Min(y2, y3));
		float r = Math.Max(x1, Math.Max(x2, x3));
		float b = Math.Max(y1, Math.Max(y2, y3));
		float sc = g2d_pos(ref l, ref t);
		float w = (r - Math.Min(x1, Math.Min(x2, x3))) * sc;
		float h = (b - Math.Min(y1, Math.Min(y2, y3))) * sc;
		// The box is only tested and never trimmed, so a partly visible triangle is recorded
		// whole.
		if (clip_out_chk(l, t, w, h))
		{
			return;
		}
		DrawRecord.Shape("triangle", l, t, w, h, col1);
	}

	private void shape_req(string kind, int x, int y, int w, int h, Color col)
	{
		float fx = x, fy = y;
		float sc = g2d_pos(ref fx, ref fy);
		float fw = w * sc, fh = h * sc;
		if (!clip_rect_cut(ref fx, ref fy, ref fw, ref fh))
		{
			return;
		}
		DrawRecord.Shape(kind, fx, fy, fw, fh, col);
	}

	/*-------------------------------------------------
	 * 画像描画 (ここが一番下)
	 * no : テクスチャ番号 cut : 切り出し zoom : 倍率 turn : 回転角 cen : 回転中心
	 * col1〜4 : 頂点色 flg : ブレンド hanten : 左右反転
	 *-------------------------------------------------
	 */
	private void drawImage(int no, int x, int y, float cutx, float cuty, float sizex, float sizey, float zoomx, float zoomy, float turn, float cenx, float ceny, Color col1, Color col2, Color col3, Color col4, int flg, int hanten)
	{
		// Out-of-range or empty slots draw nothing.
		if (no < 0 || no >= tex_tbl.Length || tex_tbl[no] == null)
		{
			return;
		}
		float fx = x, fy = y;
		float sc = g2d_pos(ref fx, ref fy);
		float fw = sizex * zoomx * sc;
		float fh = sizey * zoomy * sc;
		// A negative zoom gives a negative size; the origin moves back by it and the size turns
		// positive, e.g. fx 100 with fw -64 becomes fx 36, fw 64.
		if (fw < 0f)
		{
			fx += fw;
			fw = -fw;
		}
		if (fh < 0f)
		{
			fy += fh;
			fh = -fh;
		}
		if (!clip_rect_cut(ref fx, ref fy, ref fw, ref fh))
		{
			return;
		}
		DrawRecord.Image(tex_name_get(no), fx, fy, fw, fh, col1);
	}

	private string tex_name_get(int no)
	{
		// Prefers the name stored at load time and falls back to the texture's own name.
		if (tex_name_tbl[no] != null)
		{
			return tex_name_tbl[no];
		}
		return tex_tbl[no].name;
	}

	/*-------------------------------------------------
	 * テクスチャ
	 *-------------------------------------------------
	 */
	/// <summary>
	/// 読み込んだpngデータから作る
	/// </summary>
	private int makeTexture(int idx, byte[] data, int mode)
	{
		// LoadImage resizes the 2x2 placeholder to the decoded image. On failure -1 is returned
		// and the slot keeps its previous texture.
		Texture2D tex = new Texture2D(2, 2);
		if (!tex.LoadImage(data))
		{
			return -1;
		}
		tex_tbl[idx] = tex;
		// Clears both names so a later makeTexture_png for this slot always reads from Resources
		// again.
		tex_name_tbl[idx] = null;
		keep_read_tex_name[idx] = null;
		return idx;
	}

	private int makeTexture(int idx, string name, int mode)
	{
		return makeTexture_png(idx, name, mode);
	}

	/// <summary>
	/// Resources から読み込む。同じ番号に同じ名前が残っていれば読み直さない
	/// </summary>
	private int makeTexture_png(int idx, string name, int mode)
	{
		// Same name already in the slot returns at once without touching Resources.
		if (tex_tbl[idx] != null && keep_read_tex_name[idx] == name)
		{
			return idx;
		}
		Texture2D tex = Resources.Load<Texture2D>(name);
		if (tex == null)
		{
			return -1;
		}
		tex_tbl[idx] = tex;
		tex_name_tbl[idx] = name;
		keep_read_tex_name[idx] = name;
		return idx;
	}

	/// <summary>
	/// 3Dオブジェクト obj_idx 用のテクスチャを tex_idx に読み込み、マテリアル mat_idx に貼る
	/// </summary>
	private void makeTexture_png_sub(int obj_idx, int tex_idx, string name, int mat_idx, int mode, int tex_release)
	{
		// Releasing first clears the cached name, so the load that follows always reads again.
		if (tex_release != 0)
		{
			deleteTexture2(tex_idx);
		}
		// If loading fails the material is left as it was.
		if (makeTexture_png(tex_idx, name, mode) == -1)
		{
			return;
		}
		GSYS.set_material(obj_idx, tex_idx, mat_idx, 99);
	}

	private void deleteTexture(int no)
	{
		if (no < 0 || no >= tex_tbl.Length)
		{
			return;
		}
		tex_tbl[no] = null;
		tex_name_tbl[no] = null;
		keep_read_tex_name[no] = null;
	}

	/// <summary>
	/// png から読んだテクスチャの解放
	/// </summary>
	private void deleteTexture2(int no)
	{
		if (no < 0 || no >= tex_tbl.Length)
		{
			return;
		}
		if (tex_tbl[no] != null)
		{
			// Unloads the asset before clearing the slot through deleteTexture.
			Resources.UnloadAsset(tex_tbl[no]);
		}
		deleteTexture(no);
	}

	/// <summary>
	/// 3Dモデル用のテクスチャの解放
	/// </summary>
	private void deleteTexRec(int no)
	{
		deleteTexture2(no);
	}

	private void keep_read_tex_name_reset()
	{
		// Forces each slot's next makeTexture_png to reload while keeping the textures now in use.
		for (int i = 0; i < keep_read_tex_name.Length; i++)
		{
			keep_read_tex_name[i] = null;
		}
	}

	private int tex_getWidth(int no)
	{
		// An empty or out-of-range slot has width 0, and the same holds for the height below.
		if (no < 0 || no >= tex_tbl.Length || tex_tbl[no] == null)
		{
			return 0;
		}
		return tex_tbl[no].width;
	}

	private int tex_getHeight(int no)
	{
		if (no < 0 || no >= tex_tbl.Length || tex_tbl[no] == null)
		{
			return 0;
		}
		return tex_tbl[no].height;
	}

	/// <summary>
	/// フォントテクスチャの大きさを画像サイズとして残す
	/// </summary>
	private void image_size_set(int no)
	{
		if (tex_tbl[no] != null)
		{
			// Stores the texture's own name for drawing and clears the cached load name, so a
			// later load by name reloads.
			tex_name_tbl[no] = tex_tbl[no].name;
			keep_read_tex_name[no] = null;
		}
	}

	/*-------------------------------------------------
	 * 画像スロット
	 * name + 番号2桁 のpngを imgIdx に読み、ptnTbl を ptnIdx からのパターンにする
	 *-------------------------------------------------
	 */
	private void image_ptn_set_name_png(GameLib app, string name, int imgIdx, short[] ptnTbl, int ptnIdx, int num, int pal)
	{
		// The number is padded to two digits: 7 gives name + "07", while 123 stays "123".
		java_image_ptn_set_file_png(app, name + string.Format("{0:D2}", num), imgIdx, ptnTbl, ptnIdx, pal, 0);
	}

	/// <summary>
	/// パターンを持たない1枚画像
	/// </summary>
	private void image_set_png(GameLib app, string name, int imgIdx)
	{
		java_image_ptn_set_file_png(app, name, imgIdx, null, -1, 0, 0);
	}

	private void image_delete(GameLib app, int imgIdx)
	{
		Iimage_free(imgIdx);
	}

	/*-------------------------------------------------
	 * パターン描画
	 *-------------------------------------------------
	 */
	private void draw_ptn(GameLib app, int ptn, int x, int y)
	{
		// Full size, full alpha, no flag, no offsets.
		draw_ptn_sub2(app, ptn, x, y, 100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
	}

	/// <summary>
	/// 切り出しをずらさず回さない draw_ptn_sub2
	/// </summary>
	private void draw_ptn_sub2(GameLib app, int ptn, int x, int y, int zoomx, int zoomy, int flg, int alpha, int rgb_alpha)
	{
		draw_ptn_sub2(app, ptn, x, y, zoomx, zoomy, flg, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
	}

	/// <summary>
	/// zoom は%、alpha_flg 1:半透明 2:加算
	/// </summary>
	private void draw_ptn_sub(GameLib app, int ptn, int x, int y, int zoomx, int zoomy, int alpha_flg)
	{
		int a = 100;
		int flg = 0;
		if (alpha_flg == 1)
		{
			// Half alpha uses KEY_DIR_ANA_ALL, which is 50.
			a = KEY_DIR_ANA_ALL;
		}
		else if (alpha_flg == 2)
		{
			// Additive mode keeps alpha 100 and passes flag 4096 instead.
			flg = 4096;
		}
		draw_ptn_sub2(app, ptn, x, y, zoomx, zoomy, flg, a, 100, 0, 0, 0, 0, 0, 0);
	}

	//------------------------
	//写真描画
	//------------------------
	private void _drawImageNum(GameLib app, int idx, int x, int y)
	{
		java__drawImageNum(idx, x, y);
	}

	/*-------------------------------------------------
	 * 描画オフセット
	 *-------------------------------------------------
	 */
	private void set_draw_ofs(float x, float y)
	{
		// Only stored here; no method in this part reads the offset.
		draw_ofx = x;
		draw_ofy = y;
	}
}
