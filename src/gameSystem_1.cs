/*
 * Drives battle presentation for the scene objects in GSYS. It starts and ends Animator triggers
 * and bools, and can delay either through 23-slot request queues that a per-frame check counts
 * down. It also puts characters and their companions back at their stored battle transforms, works
 * out effect positions (optionally snapped to a model's center bone), and restores alpha, colour
 * and camera after an action. Object indices follow one layout throughout: 8 to 14 are enemies and
 * use the emy_ tables, 15 upward are companions, and the rest use the character tables. A chart
 * overlay can also suspend the battle phase until a key is pressed.
 */
using UnityEngine;

public partial class gameSystem
{
	/// <summary>
	/// Per object index, the animation index of the bool-type animation last started through the
	/// btl_*animation_req methods; queuing the end of that same index in obj_ani_end_set puts it
	/// back to 0.
	/// </summary>
	public byte[] cobj_ani_type;


	/// <summary>
	/// Indexed by an enemy's btl_chr_img_no; gives the name of the child transform that
	/// efe_pos_hosei_data_init looks for as that enemy's center.
	/// </summary>
	private string[] btl_mon_cen_bone_tbl;


	/// <summary>
	/// Parallel to anime_name_tbl: 0 drives the Animator parameter as a trigger, 1 as a bool; any
	/// other value makes the start and end methods skip the animator call.
	/// </summary>
	public byte[] anime_type_tbl;


	/// <summary>
	/// Same meaning as anime_type_tbl, but parallel to emy_anime_name_tbl for enemy objects 8 to
	/// 14.
	/// </summary>
	public byte[] emy_anime_type_tbl;


	/// <summary>
	/// One row per default camera type; btl_cam_alpha_tra_reset reads columns 3 to 5 as the
	/// rotation to roll back to.
	/// </summary>
	private float[,] btl_cam_dat;


	/// <summary>
	/// Effect numbers for which enemies keep their plain position; efe_pos_hosei_chk snaps every
	/// other effect to the enemy's center bone.
	/// </summary>
	private short[] non_center_mov_efe_tbl;

	/// <summary>
	/// Effect numbers that, for party characters, are the only ones efe_pos_hosei_chk snaps to the
	/// center bone (opposite sense to the enemy list).
	/// </summary>
	private short[] chr_center_mov_efe_tbl;

	/// <summary>
	/// Ends a named animation at once: triggers are reset, bools set false. Enemy objects (8 to 14)
	/// resolve the name in the enemy table, all others in the character table. An unknown name
	/// resolves to entry 0, because the lookups return 0 on no match. The tracked motion name is
	/// cleared only if it equals ani_name, so ending an older animation leaves a newer one
	/// recorded.
	/// </summary>
	private void obj_ani_end_set(GameLib app, int obj_idx, string ani_name)
	{
		if (!(GSYS.cobj_data_obj[obj_idx] == null))
		{
			if (obj_idx < 8 || obj_idx >= 15)
			{
				int num = btl_chr_ani_name_idx_get(ani_name);
				if ((int)anime_type_tbl[num] == 0)
				{
					GSYS.obj_animator[obj_idx].ResetTrigger(anime_name_tbl[num]);
				}
				else if ((int)anime_type_tbl[num] == 1)
				{
					GSYS.obj_animator[obj_idx].SetBool(anime_name_tbl[num], value: false);
				}
			}
			else
			{
				int num = btl_emy_ani_name_idx_get(ani_name);
				if ((int)emy_anime_type_tbl[num] == 0)
				{
					GSYS.obj_animator[obj_idx].ResetTrigger(emy_anime_name_tbl[num]);
				}
				else if ((int)emy_anime_type_tbl[num] == 1)
				{
					GSYS.obj_animator[obj_idx].SetBool(emy_anime_name_tbl[num], value: false);
				}
			}
			if (GSYS.cobj_ply_motion_name[obj_idx] == ani_name)
			{
				GSYS.cobj_ply_motion_name[obj_idx] = "";
			}
		}
	}

	/// <summary>
	/// Per-frame tick of chr_ani_end_req, whose columns are 0 animation index (-1 = free), 1 object
	/// index, 2 frames left. A slot queued with wait 2 is decremented on two calls and fires on the
	/// third.
	/// </summary>
	private void obj_ani_end_chk(GameLib app)
	{
		for (int i = 0; i < 23; i++)
		{
			if (app.chr_ani_end_req[i, 0] != -1)
			{
				if (app.chr_ani_end_req[i, 2] != 0)
				{
					app.chr_ani_end_req[i, 2]--;
					continue;
				}
				// The name always comes from anime_name_tbl, even for enemy objects;
				// obj_ani_end_set then looks that name up again in the table matching the object.
				obj_ani_end_set(app, app.chr_ani_end_req[i, 1], anime_name_tbl[app.chr_ani_end_req[i, 0]]);
				// Freeing the slot here is what lets obj_ani_end_set reuse it.
				app.chr_ani_end_req[i, 0] = -1;
				app.chr_ani_end_req[i, 1] = (app.chr_ani_end_req[i, 2] = 0);
			}
		}
	}

	/// <summary>
	/// Queues a delayed end into the first free slot. When all 23 slots are busy the request is
	/// dropped without notice. Values are stored as sbyte, so indices or waits above 127 wrap
	/// negative.
	/// </summary>
	private void obj_ani_end_set(GameLib app, int no, int obj_idx, int wait)
	{
		for (int i = 0; i < 23; i++)
		{
			if (app.chr_ani_end_req[i, 0] == -1)
			{
				app.chr_ani_end_req[i, 0] = (sbyte)no;
				app.chr_ani_end_req[i, 1] = (sbyte)obj_idx;
				app.chr_ani_end_req[i, 2] = (sbyte)wait;
				// Only when the object's recorded bool animation is the one being ended does the
				// record drop back to 0; ending a different index keeps the current record.
				if (cobj_ani_type[obj_idx] != no)
				{
					break;
				}
				cobj_ani_type[obj_idx] = 0;
				break;
			}
		}
	}

	/// <summary>
	/// Companion of party slot chr lives at object 15 + chr; the single-pass loop checks only that
	/// object and skips it when not loaded.
	/// </summary>
	private void obj_nakama_ani_end_set(GameLib app, int no, int chr, int wait)
	{
		for (int i = 0; i < 1; i++)
		{
			if (!(GSYS.cobj_data_obj[15 + chr + i] == null))
			{
				obj_ani_end_set(app, no, 15 + chr + i, wait);
			}
		}
	}

	/// <summary>
	/// Immediate-end counterpart for a companion, using the named overload of obj_ani_end_set.
	/// </summary>
	private void obj_nakama_ani_end_set(GameLib app, int chr, string ani_name)
	{
		for (int i = 0; i < 1; i++)
		{
			if (!(GSYS.cobj_data_obj[15 + chr + i] == null))
			{
				obj_ani_end_set(app, 15 + chr + i, ani_name);
			}
		}
	}

	/// <summary>
	/// Puts a character back at its stored battle translation and rotation. The object index comes
	/// from scr_hensu[1211 + idx], except idx 4, which always uses object 4. The X scale is negated
	/// while btl_vector_flg_chk is nonzero, mirroring the model. The float and mini offsets are
	/// zeroed. With n_mode nonzero and HP above 0, the companion at 15 + that object index is
	/// repositioned too.
	/// </summary>
	private void btl_chr_pos_reset(GameLib app, int idx, int mode, float ofsx, float sx, float sy, float sz, int n_mode)
	{
		int num = app.scr_hensu[1211 + idx];
		if (idx == 4)
		{
			num = 4;
		}
		M_postTranslate2(num, app.btl_chr_pos_dat[idx, 0] + ofsx, app.btl_chr_pos_dat[idx, 1], app.btl_chr_pos_dat[idx, 2]);
		M_postRotate(num, app.btl_chr_pos_dat[idx, 3], app.btl_chr_pos_dat[idx, 4], app.btl_chr_pos_dat[idx, 5]);
		if (btl_vector_flg_chk(app, idx) != 0)
		{
			M_postScale(num, sx * -1f, sy, sz);
		}
		else
		{
			M_postScale(num, sx, sy, sz);
		}
		app.kp_add_mini_ofs_x[idx] = 0f;
		app.kp_add_fuyuu_ofs_y[idx] = 0f;
		if (n_mode != 0 && app.btl_chr_hp[idx] > 0)
		{
			for (int i = 0; i < 1; i++)
			{
				if (!(GSYS.cobj_data_obj[15 + num + i] == null))
				{
					btl_nakama_pos_reset(app, num + i, idx, app.btl_nakama_scale[idx, 0], app.btl_nakama_scale[idx, 1], app.btl_nakama_scale[idx, 2]);
				}
			}
		}
	}

	/// <summary>
	/// The companion offset row is scr_hensu[691 + object index] - 260, so that entry must be at
	/// least 260 and within btl_nakama_pos_dat_sub. For example, a value of 263 selects row 3, and
	/// its three offsets are added to the owner's stored X, Y and Z.
	/// </summary>
	private void btl_nakama_pos_reset(GameLib app, int nakama_idx, int c_idx, float sx, float sy, float sz)
	{
		int num = app.scr_hensu[691 + app.scr_hensu[1211 + c_idx]] - 260;
		int idx = 15 + nakama_idx;
		float x = app.btl_chr_pos_dat[c_idx, 0];
		_ = app.btl_chr_pos[c_idx];
		M_postTranslate2(idx, x + 0f + btl_nakama_pos_dat_sub[num][0], app.btl_chr_pos_dat[c_idx, 1] + btl_nakama_pos_dat_sub[num][1], app.btl_chr_pos_dat[c_idx, 2] + btl_nakama_pos_dat_sub[num][2]);
		btl_nakama_scale_reset(app, nakama_idx, c_idx, sx, sy, sz);
	}

	/// <summary>
	/// Mirrors the companion the same way as its owner: while the owner's vector flag is set, the X
	/// scale is negated.
	/// </summary>
	private void btl_nakama_scale_reset(GameLib app, int nakama_idx, int c_idx, float sx, float sy, float sz)
	{
		if (btl_vector_flg_chk(app, c_idx) != 0)
		{
			M_postScale(15 + nakama_idx, sx * -1f, sy, sz);
		}
		else
		{
			M_postScale(15 + nakama_idx, sx, sy, sz);
		}
	}

	/// <summary>
	/// Drops every queued delayed request for obj_idx, so that an earlier queued animation cannot
	/// fire after a state change.
	/// </summary>
	private void btl_obj_animation_req_clear(GameLib app, int obj_idx)
	{
		for (int i = 0; i < 23; i++)
		{
			if (app.btl_obj_ani_req[i].obj_idx == obj_idx)
			{
				app.btl_obj_ani_req[i].obj_idx = -1;
				app.btl_obj_ani_req[i].mode = 0;
				app.btl_obj_ani_req[i].wait = 0;
				app.btl_obj_ani_req[i].fade_time = 0f;
				app.btl_obj_ani_req[i].ani_name = "";
			}
		}
	}

	/// <summary>
	/// Stores a delayed start in the first free of 23 slots (obj_idx -1 marks free); when all are
	/// taken the request is lost.
	/// </summary>
	private void btl_obj_animation_req2(GameLib app, int obj_idx, string ani_name, float fade_time, int mode, int wait)
	{
		for (int i = 0; i < 23; i++)
		{
			if (app.btl_obj_ani_req[i].obj_idx == -1)
			{
				app.btl_obj_ani_req[i].obj_idx = obj_idx;
				app.btl_obj_ani_req[i].mode = mode;
				app.btl_obj_ani_req[i].wait = wait;
				app.btl_obj_ani_req[i].fade_time = fade_time;
				app.btl_obj_ani_req[i].ani_name = ani_name;
				break;
			}
		}
	}

	/// <summary>
	/// Per-frame tick of the start queue: wait counts down by one per call, and at 0 the animation
	/// starts and the slot is freed. A wait of 0 fires on the first call after queuing.
	/// </summary>
	private void btl_obj_animation_chk(GameLib app)
	{
		for (int i = 0; i < 23; i++)
		{
			if (app.btl_obj_ani_req[i].obj_idx != -1)
			{
				if (app.btl_obj_ani_req[i].wait == 0)
				{
					btl_obj_animation_req(app.btl_obj_ani_req[i].obj_idx, app.btl_obj_ani_req[i].ani_name, app.btl_obj_ani_req[i].fade_time, app.btl_obj_ani_req[i].mode);
					app.btl_obj_ani_req[i].obj_idx = -1;
					app.btl_obj_ani_req[i].mode = 0;
					app.btl_obj_ani_req[i].wait = 0;
					app.btl_obj_ani_req[i].fade_time = 0f;
					app.btl_obj_ani_req[i].ani_name = "";
				}
				else
				{
					app.btl_obj_ani_req[i].wait--;
				}
			}
		}
	}

	/// <summary>
	/// Linear search of anime_name_tbl, compared through StringBuilder.Equals; returns the first
	/// matching index, or 0 when nothing matches, so a missing name acts as entry 0.
	/// </summary>
	public int btl_chr_ani_name_idx_get(string ani_name)
	{
		int num = 0;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		stringBuilder.Length = 0;
		stringBuilder.Append(ani_name);
		int num2 = anime_name_tbl.Length;
		for (int i = 0; i < num2; i++)
		{
			System.Text.StringBuilder stringBuilder2 = new System.Text.StringBuilder();
			stringBuilder2.Append(anime_name_tbl[i]);
			if (stringBuilder.Equals(stringBuilder2))
			{
				num = i;
				break;
			}
		}
		return num;
	}

	/// <summary>
	/// Same search as btl_chr_ani_name_idx_get, but returns -1 on no match, so callers can tell a
	/// missing name apart from entry 0.
	/// </summary>
	public int btl_chr_ani_name_idx_get2(string ani_name)
	{
		int result = -1;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		stringBuilder.Length = 0;
		stringBuilder.Append(ani_name);
		int num = anime_name_tbl.Length;
		for (int i = 0; i < num; i++)
		{
			System.Text.StringBuilder stringBuilder2 = new System.Text.StringBuilder();
			stringBuilder2.Append(anime_name_tbl[i]);
			if (stringBuilder.Equals(stringBuilder2))
			{
				result = i;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Enemy-table version of the search; like the character version it returns 0 when the name is
	/// absent.
	/// </summary>
	public int btl_emy_ani_name_idx_get(string ani_name)
	{
		int num = 0;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		stringBuilder.Length = 0;
		stringBuilder.Append(ani_name);
		int num2 = emy_anime_name_tbl.Length;
		for (int i = 0; i < num2; i++)
		{
			System.Text.StringBuilder stringBuilder2 = new System.Text.StringBuilder();
			stringBuilder2.Append(emy_anime_name_tbl[i]);
			if (stringBuilder.Equals(stringBuilder2))
			{
				num = i;
				break;
			}
		}
		return num;
	}

	/// <summary>
	/// Starts an animation immediately: a trigger is set, or a bool set true and its name recorded
	/// in cobj_ply_motion_name so obj_ani_end_set and the all-stop methods can find it later. A
	/// missing object is ignored.
	/// </summary>
	private void btl_obj_animation_req(int obj_idx, string ani_name, float fade_time, int mode)
	{
		if (GSYS.cobj_data_obj[obj_idx] == null)
		{
			return;
		}
		if (obj_idx >= 8 && obj_idx < 15)
		{
			int num = btl_emy_ani_name_idx_get(ani_name);
			if ((int)emy_anime_type_tbl[num] == 0)
			{
				GSYS.obj_animator[obj_idx].SetTrigger(Glb.Wk.game_system.emy_anime_name_tbl[num]);
			}
			else if ((int)emy_anime_type_tbl[num] == 1)
			{
				GSYS.obj_animator[obj_idx].SetBool(Glb.Wk.game_system.emy_anime_name_tbl[num], value: true);
				GSYS.cobj_ply_motion_name[obj_idx] = ani_name;
			}
		}
		else
		{
			int num = btl_chr_ani_name_idx_get(ani_name);
			if ((int)anime_type_tbl[num] == 0)
			{
				GSYS.obj_animator[obj_idx].SetTrigger(Glb.Wk.game_system.anime_name_tbl[num]);
			}
			else if ((int)anime_type_tbl[num] == 1)
			{
				GSYS.cobj_ply_motion_name[obj_idx] = ani_name;
				GSYS.obj_animator[obj_idx].SetBool(Glb.Wk.game_system.anime_name_tbl[num], value: true);
			}
		}
	}

	/// <summary>
	/// Sets every bool-type character animation false except non_ani_idx (-1 keeps none), then
	/// clears the recorded motion name. Triggers are not touched.
	/// </summary>
	private void chr_btl_animation_all_stop(GameLib app, int chr, int non_ani_idx)
	{
		if (!(GSYS.cobj_data_obj[chr] == null))
		{
			int num = anime_name_tbl.Length;
			for (int i = 0; i < num; i++)
			{
				if ((int)anime_type_tbl[i] == 1 && (non_ani_idx == -1 || non_ani_idx != i))
				{
					GSYS.obj_animator[chr].SetBool(anime_name_tbl[i], value: false);
				}
			}
			GSYS.cobj_ply_motion_name[chr] = "";
		}
	}

	/// <summary>
	/// Companion version of chr_btl_animation_all_stop, acting on object 15 + chr.
	/// </summary>
	private void nakama_btl_animation_all_stop(GameLib app, int chr, int non_ani_idx)
	{
		if (!(GSYS.cobj_data_obj[15 + chr] == null))
		{
			int num = anime_name_tbl.Length;
			for (int i = 0; i < num; i++)
			{
				if ((int)anime_type_tbl[i] == 1 && (non_ani_idx == -1 || non_ani_idx != i))
				{
					GSYS.obj_animator[15 + chr].SetBool(anime_name_tbl[i], value: false);
				}
			}
			GSYS.cobj_ply_motion_name[15 + chr] = "";
		}
	}

	/// <summary>
	/// Delayed start by table index. The object's bool-type record is updated immediately, at queue
	/// time, not when the animation fires. Index 6 is never recorded.
	/// </summary>
	private void btl_animation_req2(GameLib app, int chr, int ani_idx, float fade_time, int mode, int wait, int obj_base = 0)
	{
		btl_obj_animation_req2(app, obj_base + chr, anime_name_tbl[ani_idx], fade_time, mode, wait);
		if (!(GSYS.cobj_data_obj[obj_base + chr] == null) && (int)anime_type_tbl[ani_idx] == 1 && ani_idx != 6)
		{
			cobj_ani_type[obj_base + chr] = (byte)ani_idx;
		}
	}

	/// <summary>
	/// Immediate start by table index. obj_base 15 targets a companion; bool-type indices other
	/// than 6 are recorded in cobj_ani_type.
	/// </summary>
	private void btl_animation_req(int chr, int ani_idx, float fade_time, int mode, int obj_base = 0)
	{
		btl_obj_animation_req(obj_base + chr, anime_name_tbl[ani_idx], fade_time, mode);
		if (!(GSYS.cobj_data_obj[obj_base + chr] == null) && (int)anime_type_tbl[ani_idx] == 1 && ani_idx != 6)
		{
			cobj_ani_type[obj_base + chr] = (byte)ani_idx;
		}
	}

	/// <summary>
	/// Starts a companion animation only when object 15 + chr exists.
	/// </summary>
	private void btl_n_animation_req(GameLib app, int chr, int ani_idx, float fade_time, int mode)
	{
		if (!(GSYS.cobj_data_obj[15 + chr] == null))
		{
			btl_animation_req(chr, ani_idx, fade_time, mode, 15);
		}
	}

	/// <summary>
	/// Queues a delayed companion animation only when object 15 + chr exists.
	/// </summary>
	private void btl_n_animation_req2(GameLib app, int chr, int ani_idx, float fade_time, int mode, int wait)
	{
		if (!(GSYS.cobj_data_obj[15 + chr] == null))
		{
			btl_animation_req2(app, chr, ani_idx, fade_time, mode, wait, 15);
		}
	}

	/// <summary>
	/// Enemy slot chr maps to object 8 + chr, and the name comes from the enemy table.
	/// </summary>
	private void btl_emy_animation_req(int chr, int ani_idx, float fade_time, int mode)
	{
		btl_obj_animation_req(8 + chr, emy_anime_name_tbl[ani_idx], fade_time, mode);
		if (!(GSYS.cobj_data_obj[8 + chr] == null) && (int)emy_anime_type_tbl[ani_idx] == 1 && ani_idx != 6)
		{
			cobj_ani_type[8 + chr] = (byte)ani_idx;
		}
	}

	/// <summary>
	/// Unlike btl_emy_animation_req, this delayed version records index 6 in cobj_ani_type as well.
	/// </summary>
	private void btl_emy_animation_req2(GameLib app, int chr, int ani_idx, float fade_time, int mode, int wait)
	{
		btl_obj_animation_req2(app, 8 + chr, emy_anime_name_tbl[ani_idx], fade_time, mode, wait);
		if (!(GSYS.cobj_data_obj[8 + chr] == null) && (int)emy_anime_type_tbl[ani_idx] == 1)
		{
			cobj_ani_type[8 + chr] = (byte)ani_idx;
		}
	}

	/// <summary>
	/// Writes the effect origin into app.efe_pos as integers in hundredths, truncated toward zero;
	/// for example, X 1.257 becomes 125. Party characters and index 12 use their stored battle
	/// position, or with mode 2 the live transform of their object. All other indices use the enemy
	/// formation position from emy_pos_get plus the per-character Z offset.
	/// </summary>
	private void efe_pos_set(GameLib app, int idx, int mode)
	{
		if (idx < app.btl_ply_max || idx == 12)
		{
			int[] array = app.efe_pos;
			int num = 0;
			float x = app.btl_chr_pos_dat[idx, 0];
			_ = app.btl_chr_pos[idx];
			array[num] = (int)((x + 0f) * 100f);
			app.efe_pos[1] = (int)(app.btl_chr_pos_dat[idx, 1] * 100f);
			app.efe_pos[2] = (int)(app.btl_chr_pos_dat[idx, 2] * 100f);
			if (mode == 2 && !(GSYS.cobj_data_obj[(int)app.scr_hensu[1211 + idx]] == null))
			{
				app.efe_pos[0] = (int)(GSYS.cobj_data_obj[(int)app.scr_hensu[1211 + idx]].transform.position.x * 100f);
				app.efe_pos[1] = (int)(GSYS.cobj_data_obj[(int)app.scr_hensu[1211 + idx]].transform.position.y * 100f);
				app.efe_pos[2] = (int)(GSYS.cobj_data_obj[(int)app.scr_hensu[1211 + idx]].transform.position.z * 100f);
			}
		}
		else
		{
			app.efe_pos[0] = (int)(emy_pos_get(app, idx, app.btl_chr_area[idx] - 6, 0) * 100f);
			app.efe_pos[1] = (int)(emy_pos_get(app, idx, app.btl_chr_area[idx] - 6, 1) * 100f);
			app.efe_pos[2] = (int)((emy_pos_get(app, idx, app.btl_chr_area[idx] - 6, 2) + app.btl_chr_pos_ofsz[idx]) * 100f);
		}
	}

	/// <summary>
	/// Caches, per battle character, the index of its center transform within
	/// GetComponentsInChildren. chr_idx -1 rebuilds all characters; otherwise only that one is
	/// rebuilt. A missing object or bone leaves -1. The cached index is only valid while the
	/// model's hierarchy stays the same; efe_pos_hosei_chk bounds-checks it.
	/// </summary>
	private void efe_pos_hosei_data_init(GameLib app, int chr_idx)
	{
		int num = 0;
		int num2 = app.btl_chr_max;
		if (chr_idx != -1)
		{
			num = chr_idx;
			num2 = chr_idx + 1;
		}
		for (int i = num; i < num2; i++)
		{
			app.center_trans_idx_keep[i] = -1;
			// Enemies search for the bone named by btl_mon_cen_bone_tbl; party characters, below,
			// search for "center".
			if (i >= app.btl_ply_max && i < app.btl_chr_max)
			{
				if (!(GSYS.cobj_data_obj[8 + i - app.btl_ply_max] == null))
				{
					System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
					stringBuilder.Length = 0;
					stringBuilder.Append(btl_mon_cen_bone_tbl[app.btl_chr_img_no[i]]);
					UnityEngine.Transform[] componentsInChildren = GSYS.cobj_data_obj[8 + i - app.btl_ply_max].GetComponentsInChildren<UnityEngine.Transform>();
					int num3 = componentsInChildren.Length;
					for (int j = 0; j < num3; j++)
					{
						System.Text.StringBuilder stringBuilder2 = new System.Text.StringBuilder();
						stringBuilder2.Length = 0;
						stringBuilder2.Append(componentsInChildren[j].gameObject.name);
						if (stringBuilder.Equals(stringBuilder2))
						{
							app.center_trans_idx_keep[i] = (short)j;
							break;
						}
					}
				}
				continue;
			}
			int num4 = app.scr_hensu[1211 + i];
			if (!(GSYS.cobj_data_obj[num4] == null))
			{
				System.Text.StringBuilder stringBuilder3 = new System.Text.StringBuilder();
				stringBuilder3.Length = 0;
				stringBuilder3.Append("center");
				UnityEngine.Transform[] componentsInChildren = GSYS.cobj_data_obj[num4].GetComponentsInChildren<UnityEngine.Transform>();
				int num5 = componentsInChildren.Length;
				for (int k = 0; k < num5; k++)
				{
					System.Text.StringBuilder stringBuilder4 = new System.Text.StringBuilder();
					stringBuilder4.Length = 0;
					stringBuilder4.Append(componentsInChildren[k].gameObject.name);
					if (stringBuilder3.Equals(stringBuilder4))
					{
						app.center_trans_idx_keep[i] = (short)k;
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Decides whether effect efe_no should be anchored to the cached center bone and returns 1 if
	/// so. It returns 0 outside battle, without a cached index, or when the object is missing.
	/// Passing efe_no -1 always qualifies and turns efe_pos into an offset from the center: with
	/// efe_pos[0] at 300 and center X at 1.2, it becomes 300 - 120 = 180. Z is left unchanged in
	/// that case.
	/// </summary>
	private int efe_pos_hosei_chk(GameLib app, int idx, int efe_no)
	{
		int result = 0;
		if (!app.battle_flg || app.center_trans_idx_keep[idx] == -1)
		{
			return result;
		}
		int num;
		int num2;
		// Enemy range here ends at 12, so index 12 takes the party branch, matching efe_pos_set.
		if (idx >= app.btl_ply_max && idx < 12)
		{
			if (GSYS.cobj_data_obj[8 + idx - app.btl_ply_max] == null)
			{
				return result;
			}
			num = non_center_mov_efe_tbl.Length;
			for (num2 = 0; num2 < num; num2++)
			{
				if (non_center_mov_efe_tbl[num2] == efe_no)
				{
					break;
				}
			}
		}
		else
		{
			if (GSYS.gobj3d_tbl[(int)app.scr_hensu[1211 + idx]] == null)
			{
				return result;
			}
			num = chr_center_mov_efe_tbl.Length;
			for (num2 = 0; num2 < num; num2++)
			{
				if (chr_center_mov_efe_tbl[num2] == efe_no)
				{
					break;
				}
			}
			// Party list is inclusive: a found effect sets num2 to num, which qualifies it; a
			// missing one becomes num - 1, which does not qualify.
			if (num2 != num)
			{
				num2 = num;
			}
			else
			{
				num2 = num - 1;
			}
		}
		if (num2 == num || efe_no == -1)
		{
			UnityEngine.Transform[] componentsInChildren;
			if (idx >= app.btl_ply_max && idx < 12)
			{
				componentsInChildren = GSYS.cobj_data_obj[8 + idx - app.btl_ply_max].GetComponentsInChildren<UnityEngine.Transform>();
			}
			else
			{
				componentsInChildren = GSYS.cobj_data_obj[(int)app.scr_hensu[1211 + idx]].GetComponentsInChildren<UnityEngine.Transform>();
			}
			// If the cached index is now out of range, efe_pos stays unchanged, yet the method
			// still returns 1.
			if (app.center_trans_idx_keep[idx] < componentsInChildren.Length)
			{
				Vector3 position = componentsInChildren[app.center_trans_idx_keep[idx]].gameObject.transform.position;
				if (efe_no == -1)
				{
					app.efe_pos[0] -= (int)(position.x * 100f);
					app.efe_pos[1] -= (int)(position.y * 100f);
				}
				else
				{
					app.efe_pos[0] = (int)(position.x * 100f);
					app.efe_pos[1] = (int)(position.y * 100f);
					app.efe_pos[2] = (int)(position.z * 100f);
				}
			}
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// mode 0 covers party characters, mode 1 enemies, and mode 2 everyone. Each party character,
	/// and each enemy with HP above 0, gets its stored colour back at full alpha, and btl_chr_alpha
	/// is set to 100.
	/// </summary>
	private void btl_cha_alpha_reset(GameLib app, int mode)
	{
		int num = 0;
		int num2 = app.btl_ply_max;
		if (mode == 1)
		{
			num = app.btl_ply_max;
			num2 = app.btl_chr_max;
		}
		else if (mode == 2)
		{
			num2 = app.btl_chr_max;
		}
		for (int i = num; i < num2; i++)
		{
			if (app.btl_chr_hp[i] > 0 || i < app.btl_ply_max)
			{
				g3d_col_set_chr(app, app.btl_chr_area[i], app.btl_chr_col[i, 0], app.btl_chr_col[i, 1], app.btl_chr_col[i, 2], 1f, 0);
				app.btl_chr_alpha[i] = 100;
			}
		}
	}

	/// <summary>
	/// Queues alpha 100 for each party character, or 0 when flag 0x80000 is set. Characters with
	/// nonzero btl_chr_alpha and without 0x1000000 are then repositioned with their companions.
	/// While the camera roll is active, the acting character is also rotated back to its stored
	/// angles.
	/// </summary>
	private void btl_alpha_pos_reset(GameLib app)
	{
		for (int i = 0; i < app.btl_ply_max; i++)
		{
			if (i < app.btl_ply_max)
			{
				if ((app.btl_chr_flg[i] & 0x80000) == 0)
				{
					btl_chr_alpha_req_set(app, i, 100, 1, 0);
				}
				else
				{
					btl_chr_alpha_req_set(app, i, 0, 1, 0);
				}
			}
		}
		for (int j = 0; j < app.btl_ply_max; j++)
		{
			if (app.btl_chr_alpha[j] != 0 && (app.btl_chr_flg[j] & 0x1000000) == 0)
			{
				GameLib app2 = app;
				int chr_idx = j;
				int mode = 1;
				_ = app.btl_chr_pos[j];
				btl_chr_pos_reset(app2, chr_idx, mode, 0f, app.btl_chr_scale[j, 0], app.btl_chr_scale[j, 1], app.btl_chr_scale[j, 2], 1);
				if (app.btl_efe_cam_roll_flg && j == app.btl_act_que_tbl[0])
				{
					btl_chr_rotate_req_set(app, j, new Vector3(app.btl_chr_pos_dat[j, 3], app.btl_chr_pos_dat[j, 4], app.btl_chr_pos_dat[j, 5]), 8, 0);
				}
			}
		}
	}

	/// <summary>
	/// With camera type 0 only the acting character's colour is restored. Otherwise nothing happens
	/// outside btl_pha 6. In phase 6 each visible party character is handled: flag 0x80000 chooses
	/// between 1 and 0 for the third colour argument, which is applied to the acting character's
	/// area, and characters without 0x1000000 are repositioned.
	/// </summary>
	private void btl_alpha_pos_rreset(GameLib app)
	{
		if (app.btl_gcam_type == 0 || app.btl_gcam_type == 0 || app.btl_gcam_type == 0)
		{
			g3d_col_set_chr(app, app.btl_chr_area[(int)app.btl_act_que_tbl[0]], app.btl_chr_col[(int)app.btl_act_que_tbl[0], 0], app.btl_chr_col[(int)app.btl_act_que_tbl[0], 1], app.btl_chr_col[(int)app.btl_act_que_tbl[0], 2], 1f, 0);
		}
		else
		{
			if (app.btl_pha != 6)
			{
				return;
			}
			for (int i = 0; i < app.btl_ply_max; i++)
			{
				if (app.btl_chr_alpha[i] == 0)
				{
					continue;
				}
				if ((app.btl_chr_flg[i] & 0x80000) == 0)
				{
					g3d_col_set_chr(app, app.btl_chr_area[(int)app.btl_act_que_tbl[0]], app.btl_chr_col[(int)app.btl_act_que_tbl[0], 0], app.btl_chr_col[(int)app.btl_act_que_tbl[0], 1], 1f, 1f, 0);
				}
				else
				{
					g3d_col_set_chr(app, app.btl_chr_area[(int)app.btl_act_que_tbl[0]], app.btl_chr_col[(int)app.btl_act_que_tbl[0], 0], app.btl_chr_col[(int)app.btl_act_que_tbl[0], 1], 0f, 1f, 0);
				}
				if ((app.btl_chr_flg[i] & 0x1000000) == 0)
				{
					GameLib app2 = app;
					int chr_idx = i;
					int mode = 1;
					_ = app.btl_chr_pos[i];
					btl_chr_pos_reset(app2, chr_idx, mode, 0f, app.btl_chr_scale[i, 0], app.btl_chr_scale[i, 1], app.btl_chr_scale[i, 2], 1);
					if (app.btl_efe_cam_roll_flg && i == app.btl_act_que_tbl[0])
					{
						btl_chr_rotate_req_set(app, i, new Vector3(app.btl_chr_pos_dat[i, 3], app.btl_chr_pos_dat[i, 4], app.btl_chr_pos_dat[i, 5]), 8, 0);
					}
				}
			}
		}
	}

	/// <summary>
	/// Restores the scene after an action camera. mode 1 reapplies each character's current alpha,
	/// while other modes force 100, and hidden characters or dead enemies get 0. Enemies are
	/// skipped throughout when btl_short_cut_num is 16 or more.
	/// </summary>
	private void btl_cam_alpha_tra_reset(GameLib app, int mode)
	{
		for (int i = 0; i < app.btl_chr_max; i++)
		{
			if (app.btl_short_cut_num >= 16 && i >= app.btl_ply_max)
			{
				continue;
			}
			if ((app.btl_chr_flg[i] & 0x80000) != 0 || (app.btl_chr_hp[i] <= 0 && i >= app.btl_ply_max))
			{
				btl_chr_alpha_req_set(app, i, 0, 1, 0);
			}
			else if (mode != 1)
			{
				btl_chr_alpha_req_set(app, i, 100, 1, 0);
			}
			else
			{
				btl_chr_alpha_req_set(app, i, app.btl_chr_alpha[i], 1, 0);
			}
		}
		for (int j = 0; j < app.btl_ply_max; j++)
		{
			// 0x1080000 combines the 0x1000000 and 0x80000 bits, so a party character with either
			// flag set is not repositioned.
			if (app.btl_chr_alpha[j] != 0 && (app.btl_chr_flg[j] & 0x1080000) == 0)
			{
				GameLib app2 = app;
				int chr_idx = j;
				int mode2 = 1;
				_ = app.btl_chr_pos[j];
				btl_chr_pos_reset(app2, chr_idx, mode2, 0f, app.btl_chr_scale[j, 0], app.btl_chr_scale[j, 1], app.btl_chr_scale[j, 2], 1);
				if (app.btl_efe_cam_roll_flg && j == app.btl_act_que_tbl[0])
				{
					btl_chr_rotate_req_set(app, j, new Vector3(app.btl_chr_pos_dat[j, 3], app.btl_chr_pos_dat[j, 4], app.btl_chr_pos_dat[j, 5]), 8, 0);
				}
			}
		}
		if (app.btl_short_cut_num < 16)
		{
			for (int k = app.btl_ply_max; k < app.btl_chr_max; k++)
			{
				if (app.btl_chr_hp[k] > 0 && (app.btl_chr_flg[k] & 0x80000) == 0)
				{
					// Live, shown enemies go back to their formation position; hidden or dead ones
					// are placed 7 units higher on Y. Their float offset and status icon timer are
					// reset in both cases.
					M_postTranslate2(8 + k - app.btl_ply_max, emy_pos_get(app, k, app.btl_chr_area[k] - 6, 0), emy_pos_get(app, k, app.btl_chr_area[k] - 6, 1), emy_pos_get(app, k, app.btl_chr_area[k] - 6, 2) + app.btl_chr_pos_ofsz[k]);
				}
				else
				{
					M_postTranslate2(8 + k - app.btl_ply_max, emy_pos_get(app, k, app.btl_chr_area[k] - 6, 0), emy_pos_get(app, k, app.btl_chr_area[k] - 6, 1) + 7f, emy_pos_get(app, k, app.btl_chr_area[k] - 6, 2) + app.btl_chr_pos_ofsz[k]);
				}
				app.kp_add_fuyuu_ofs_y[k] = 0f;
				app.stat_icon_draw_time[k - app.btl_ply_max] = 0;
			}
		}
		// One-shot: the rotation request flag is cleared after the acting party character is
		// turned back to its stored angles.
		if ((app.other_flg & 16) == 0 && app.atk_rot_req_flg && app.btl_act_que_tbl[0] < app.btl_ply_max)
		{
			btl_chr_rotate_req_set(app, app.btl_act_que_tbl[0], new Vector3(app.btl_chr_pos_dat[(int)app.btl_act_que_tbl[0], 3], app.btl_chr_pos_dat[(int)app.btl_act_que_tbl[0], 4], app.btl_chr_pos_dat[(int)app.btl_act_que_tbl[0], 5]), 5, 0);
			app.atk_rot_req_flg = false;
		}
		// Any mode other than 1 also restores the default camera. An active roll is undone by
		// rotating index 22 to the camera table's angles. Otherwise mode 2 calls set_3d_camera
		// with a second argument of 1 when the default type changed, and 0 in all other cases.
		if (mode != 1)
		{
			int now_def_cam_type = app.now_def_cam_type;
			int num = btl_default_cam_type_get(app, 1);
			if (app.btl_efe_cam_roll_flg)
			{
				btl_chr_rotate_req_set(app, 22, new Vector3(btl_cam_dat[num, 3], btl_cam_dat[num, 4], btl_cam_dat[num, 5]), 8, 0);
				app.btl_efe_cam_roll_flg = false;
				app.btl_gcam_type = num;
			}
			else if (mode == 2 && num != now_def_cam_type)
			{
				set_3d_camera(app, num, 1, 0, 0);
			}
			else
			{
				set_3d_camera(app, num, 0, 0, 0);
			}
		}
		// When a skill effect was on, the ambient light change timer is set to 20 before the flag
		// is cleared.
		if (app.skl_effect_on)
		{
			app.ambient_light_chg_tim = 20;
		}
		app.skl_effect_on = false;
	}

	private void skl_item_act_set(GameLib app, int mode, byte top_target_flg, int skl_tag, int wait)
	{
	}

	private float btl_efe_size_get(GameLib app, int idx)
	{
		float result = 1f;
		return result;
	}

	/// <summary>
	/// If scr_flg at the table's first entry equals its second entry, the chart is loaded into
	/// image slot 30. The battle phase is saved and switched to 38 for a 5-frame zoom, and the flag
	/// is set to 1, so the chart shows again only if the table expects the value 1. Returns 1 when
	/// the chart was started, otherwise 0.
	/// </summary>
	private int btl_chart_draw_chk(GameLib app, int chk_no)
	{
		int result = 0;
		if (app.scr_flg[chart_chk_tbl[chk_no][0]] == chart_chk_tbl[chk_no][1])
		{
			app.soft_label[0] = "";
			app.c_menu_return[0] = 0;
			app.kepp_btl_pha = app.btl_pha;
			app.btl_pha = 38;
			app.btl_chart_draw_cnt = 5;
			app.scr_flg[chart_chk_tbl[chk_no][0]] = 1;
			image_ptn_set_name_png(app, "set1", 30, null, -1, chart_chk_tbl[chk_no][2], 120);
			result = 1;
			app.not_flip_cnt = 3;
		}
		return result;
	}

	/// <summary>
	/// Zooms a 1024x512 image centred on (480, 320). With scale num = 100 - 20 * cnt, cnt 3 gives
	/// 40%, a width of 409 and a height of 204, drawn at (276, 218). Input is read only once cnt
	/// reaches 0.
	/// </summary>
	private void btl_chart_draw(GameLib app)
	{
		int num = 100 - 20 * app.btl_chart_draw_cnt;
		int num2 = 1024 * num / 100;
		int num3 = 512 * num / 100;
		int num4 = 480 - num2 / 2;
		int num5 = 320 - num3 / 2;
		SprReq(shared_data.all_img[30], num4, num5, -1, -1, -1, -1, 0, 0, num, num, 0, -1, 0);
		if (app.btl_chart_draw_cnt != 0)
		{
			app.btl_chart_draw_cnt--;
			return;
		}
		sys_key_req(14, -screen_ofx, -screen_ofy, screen_width, screen_height, 1, 2);
		// The prompt sits near the image's lower-right corner and bobs up and down by 0 to 4
		// pixels as sysTim advances.
		draw_ptn(app, 217, 480 + num2 / 2 - 101, 320 + num3 / 2 - 22 - 34 + app.sysTim / 8 % 5);
		// Either key bit in 0x4400 closes the chart: the soft key is restored, image 30 is freed,
		// and the saved battle phase returns.
		if ((app.joyTrg & 0x4400L) != 0L)
		{
			app.sftKeyChg = app.sftKeyNum;
			app.sftKeyNum = 0;
			image_delete(app, 30);
			app.btl_pha = app.kepp_btl_pha;
			app.not_flip_cnt = 1;
			snd_req_sub(app, 24, 1);
		}
	}
}
