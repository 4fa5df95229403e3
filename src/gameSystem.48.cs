/*
 * Loads and sets up battle models and textures, times attack hit flags from animation playback,
 * and picks an automatic battle action for a party member. Models sit in numbered slots of
 * GSYS.cobj_data_obj, with their Animator and Renderer arrays in GSYS.obj_animator and
 * GSYS.obj_renderer. Party members mostly use their character number as the slot, and monsters use
 * 8 plus their index. Textures go to slots at fixed offsets from the model slot. Most choices read
 * shared state on app: scr_hensu, sys_save, battle flags and per-character tables, where a
 * monster's entry sits at its index plus btl_ply_max.
 */
using UnityEngine;

public partial class gameSystem {
	/// <summary>
	/// Three rotation values per monster image number, read by btl_mon_fbx_road through
	/// app.btl_chr_img_no.
	/// </summary>
	private float[][] monster_rotate_hosei;
	/// <summary>
	/// Indexed by animator slot. Column 0 is the elapsed time that sets atk_hit_draw_flg and column
	/// 1 the time that sets atk_hit_draw_flg2; -1 in column 1 turns the second flag off. Times are
	/// for speed 1 and are divided by the play speed.
	/// </summary>
	private float[,] btl_atk_snd_req_tbl;
	/// <summary>
	/// Ids searched in order by auto_brain_set; the first id found by have_item_list_idx_get is
	/// used, so order sets priority.
	/// </summary>
	private short[] revival_item_tbl;
	private short[] revival_skl_tbl;
	private short[] zen_revival_skl_tbl;

	/// <summary>
	/// Loads or restarts the model of party position idx. Mode 0 loads into slot 4 as a standalone
	/// 0.4-scale display. Mode 3 does the same in the character's own slot and can reuse a loaded
	/// object when sys_save[43] is nonzero. Mode 1 only restarts an existing object, and mode 2
	/// always loads. Modes 1 and 2 place the model in battle, add a ground shadow object and then
	/// load the companion through btl_nakama_fbx_road_idx.
	/// </summary>
	private void btl_chr_fbx_road_idx(
	  gameSystem.GameLib app,
	  int idx,
	  int read_mode)
	{
		// The character number doubles as the model slot; -1 marks an empty position, and then
		// nothing is done.
		int hensu = (int)app.scr_hensu[1211 + idx];
		int obj_idx = hensu;
		int chr_no = hensu;
		if (chr_no != -1)
		{
			int tidx = this.btl_tidx_get(app, chr_no);
			// && binds tighter than ||, so the full load runs on a fresh battle (both retry and
			// mayose flags zero) or in modes 0 and 3 whatever the flags; otherwise only an
			// existing object is restarted.
			if (app.btl_retry_flg == 0 && app.btl_mayose_next_btl_flg == 0 || read_mode == 0 || read_mode == 3)
			{
				if (read_mode == 0)
					obj_idx = 4;
				if (read_mode != 1)
				{
					// The file read is skipped only in mode 3 with sys_save[43] set and an object
					// already present; that object is then rebound below instead of restarted at a
					// random time.
					if (read_mode != 3 || app.sys_save[43] == 0 || (Object)GSYS.cobj_data_obj[obj_idx] == (Object)null)
					{
						// sys_save[145] == 0 selects the low folders here and for every texture
						// below, e.g. character 2 reads "cha_low/cha02" instead of "cha/cha02".
						if (app.sys_save[145] == 0)
							GSYS.fbx_data_read(obj_idx, "cha_low/cha0" + (object)chr_no);
						else
							GSYS.fbx_data_read(obj_idx, "cha/cha0" + (object)chr_no);
						if ((Object)GSYS.cobj_data_obj[obj_idx] != (Object)null)
							GSYS.cobj_data_obj[obj_idx].AddComponent<AnimatorUpdate>();
					}
					if ((Object)GSYS.cobj_data_obj[obj_idx] != (Object)null)
					{
						GSYS.obj_animator[obj_idx] = GSYS.cobj_data_obj[obj_idx].GetComponentsInChildren<Animator>()[0];
						if (read_mode == 3 && app.sys_save[43] != 0)
						{
							GSYS.obj_animator[obj_idx].Rebind();
							GSYS.obj_animator[obj_idx].speed = 1f;
						}
						else
						{
							GSYS.obj_animator[obj_idx].speed = 1f * this.ply_speed;
							// Starts the first state at a random fixed time, e.g. srnd 125 gives
							// 125 % 60 = 5, so 5/60 ≈ 0.083 s in, which keeps several models out
							// of step.
							GSYS.obj_animator[obj_idx].PlayInFixedTime(0, -1, (int)this.srnd(app) % 60 / 60f);
						}
					}
				}
				else if ((Object)GSYS.cobj_data_obj[obj_idx] != (Object)null)
				{
					GSYS.obj_animator[obj_idx].Rebind();
					GSYS.obj_animator[obj_idx].speed = 1f * this.ply_speed;
					GSYS.obj_animator[obj_idx].PlayInFixedTime(0, -1, (int)this.srnd(app) % 60 / 60f);
					// Rotation comes from columns 3 to 5 of the character's btl_chr_pos_dat row.
					this.M_postRotate(obj_idx, (float)app.btl_chr_pos_dat[tidx, 3], (float)app.btl_chr_pos_dat[tidx, 4], (float)app.btl_chr_pos_dat[tidx, 5]);
				}
				string name_chk = "cha";
				if (app.sys_save[145] == 0)
					name_chk = "cha_low";
				// Character 0 uses a leg texture at slot 116 and two weapon textures, at slots 132
				// and 108. Every other character uses a and b textures at 116 and 124 and one
				// weapon at 108.
				if (chr_no == 0)
				{
					this.makeTexture_png(100 + obj_idx, name_chk + "/cha0" + (object)chr_no + "p0", 1);
					string name_chk1 = "leg";
					if (app.sys_save[145] == 0)
						name_chk1 = "leg_low";
					// Values of 170 or more choose a variant through amr_tex_chg_tbl, e.g. 172
					// uses amr_tex_chg_tbl[2]; lower values use variant p0.
					if ((int)app.scr_hensu[683 + chr_no] >= 170)
						this.makeTexture_png(116 + obj_idx, name_chk1 + "/leg00p" + (object)this.amr_tex_chg_tbl[(int)app.scr_hensu[683 + chr_no] - 170], 1);
					else
						this.makeTexture_png(116 + obj_idx, name_chk1 + "/leg00p0", 1);
				}
				else if ((int)app.scr_hensu[683 + chr_no] >= 170)
				{
					this.makeTexture_png(100 + obj_idx, name_chk + "/cha0" + (object)chr_no + "p" + this.amr_tex_chg_tbl[(int)app.scr_hensu[683 + chr_no] - 170], 1);
					this.makeTexture_png(116 + obj_idx, name_chk + "/a0" + (object)chr_no + "p" + this.amr_tex_chg_tbl[(int)app.scr_hensu[683 + chr_no] - 170], 1);
					this.makeTexture_png(124 + obj_idx, name_chk + "/b0" + (object)chr_no + "p" + this.amr_tex_chg_tbl[(int)app.scr_hensu[683 + chr_no] - 170], 1);
				}
				else
				{
					this.makeTexture_png(100 + obj_idx, name_chk + "/cha0" + (object)chr_no + "p0", 1);
					this.makeTexture_png(116 + obj_idx, name_chk + "/a0" + (object)chr_no + "p0", 1);
					this.makeTexture_png(124 + obj_idx, name_chk + "/b0" + (object)chr_no + "p0", 1);
				}
				string name_chk2 = "weapon";
				if (app.sys_save[145] == 0)
					name_chk2 = "weapon_low";
				if (chr_no == 0)
				{
					// -1 means no weapon and gives variant p0; otherwise the value minus 90
					// indexes wep_tex_chg_tbl, e.g. 93 uses entry 3.
					if ((int)app.scr_hensu[675 + chr_no] != -1)
						this.makeTexture_png(132 + obj_idx, name_chk2 + "/w0" + (object)chr_no + "p" + this.wep_tex_chg_tbl[(int)app.scr_hensu[675 + chr_no] - 90], 1);
					else
						this.makeTexture_png(132 + obj_idx, name_chk2 + "/w0" + (object)chr_no + "p0", 1);
					if ((int)app.scr_hensu[985 + chr_no] != -1)
						this.makeTexture_png(108 + obj_idx, name_chk2 + "/w0" + (object)chr_no + "p" + this.wep_tex_chg_tbl[(int)app.scr_hensu[985 + chr_no] - 90], 1);
					else
						this.makeTexture_png(108 + obj_idx, name_chk2 + "/w0" + (object)chr_no + "p0", 1);
				}
				else if ((int)app.scr_hensu[675 + chr_no] != -1)
					this.makeTexture_png(108 + obj_idx, name_chk2 + "/w0" + (object)chr_no + "p" + this.wep_tex_chg_tbl[(int)app.scr_hensu[675 + chr_no] - 90], 1);
				else
					this.makeTexture_png(108 + obj_idx, name_chk2 + "/w0" + (object)chr_no + "p0", 1);
				if (read_mode == 0)
					GSYS.set_material(obj_idx, -2, 0, 1, obj_idx, null, 0);
				else
					GSYS.set_material(obj_idx, -2, 0, 1, -1, null, 0);
				// The flat shadow object goes to slot 44 + obj_idx only in modes 1 and 2, and only
				// when rendered shadows are off (shadow_use_flg false or sys_save[145] not 2).
				// ObjStalkerXZ gets the character as tag_obj.
				if ((Object)GSYS.cobj_data_obj[obj_idx] != (Object)null && (!app.shadow_use_flg || app.sys_save[145] != 2) && (read_mode != 0 && read_mode != 3))
				{
					GSYS.fbx_data_read(44 + obj_idx, "cha/S");
					ObjStalkerXZ stalker = GSYS.cobj_data_obj[44 + obj_idx].AddComponent<ObjStalkerXZ>();
					stalker.tag_obj = GSYS.cobj_data_obj[obj_idx];
					GSYS.obj_renderer[44 + obj_idx] = GSYS.cobj_data_obj[44 + obj_idx].GetComponentsInChildren<Renderer>(true);
					int length = GSYS.obj_renderer[44 + obj_idx].Length;
					for (int index = 0; index < length; ++index)
					{
						GSYS.obj_renderer[44 + obj_idx][index].receiveShadows = false;
						GSYS.obj_renderer[44 + obj_idx][index].castShadows = false;
						GSYS.obj_renderer[44 + obj_idx][index].useLightProbes = false;
						GSYS.obj_renderer[44 + obj_idx][index].reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
					}
					// The shadow is stretched to 1.5 by 2 and turned -90 about X so it lies flat.
					this.M_postScale(44 + obj_idx, 1.5f, 2f, 1f);
					this.M_postRotate(44 + obj_idx, -90f, 0.0f, 0.0f);
				}
				if (read_mode == 1 || read_mode == 2)
					this.btl_nakama_fbx_road_idx(app, idx, 0);
			}
			else if ((Object)GSYS.cobj_data_obj[obj_idx] != (Object)null)
			{
				GSYS.obj_animator[obj_idx].Rebind();
				GSYS.obj_animator[obj_idx].speed = 1f * this.ply_speed;
				GSYS.obj_animator[obj_idx].PlayInFixedTime(0, -1, (int)this.srnd(app) % 60 / 60f);
				this.M_postRotate(obj_idx, (float)app.btl_chr_pos_dat[tidx, 3], (float)app.btl_chr_pos_dat[tidx, 4], (float)app.btl_chr_pos_dat[tidx, 5]);
				if (read_mode == 1 || read_mode == 2)
					this.btl_nakama_fbx_road_idx(app, idx, 0);
			}
			// Modes 0 and 3 show the model at the origin at scale 0.4, turned 180 to face the
			// camera; mode 3 also resets its colour to opaque white.
			if (read_mode == 0 || read_mode == 3)
			{
				if ((Object)GSYS.cobj_data_obj[obj_idx] != (Object)null)
				{
					GSYS.obj_renderer[obj_idx] = GSYS.cobj_data_obj[obj_idx].GetComponentsInChildren<Renderer>(true);
					this.M_postTranslate2(obj_idx, 0.0f, 0.0f, 0.0f);
					this.M_postScale(obj_idx, 0.4f, 0.4f, 1f);
					this.M_postRotate(obj_idx, 10f, 180f, 0.0f);
					if (read_mode == 3)
						this.g3d_col_set(obj_idx, new Color(1f, 1f, 1f, 1f));
				}
			}
			else
			{
				// Battle modes reset the character's position entry at scale 0.4 and make it fully
				// opaque.
				this.btl_chr_pos_reset(app, tidx, 0, 0, 0.4f, 0.4f, 1f, 0);
				app.btl_chr_alpha_now[tidx] = 1f;
				if (app.btl_retry_flg != 0 || app.btl_mayose_next_btl_flg != 0)
				{
					if ((Object)GSYS.cobj_data_obj[obj_idx] != (Object)null)
						this.chr_btl_animation_all_stop(app, obj_idx, -1);
				}
				if ((Object)GSYS.cobj_data_obj[obj_idx] != (Object)null)
				{
					// AlwaysAnimate keeps the animator running while offscreen.
					GSYS.obj_animator[obj_idx].cullingMode = AnimatorCullingMode.AlwaysAnimate;
					GSYS.obj_renderer[obj_idx] = GSYS.cobj_data_obj[obj_idx].GetComponentsInChildren<Renderer>(true);
					int length = GSYS.obj_renderer[obj_idx].Length;
					for (int index = 0; index < length; ++index)
					{
						// Same rule as the shadow object above, so a character never gets both a
						// cast shadow and the flat shadow.
						if (!app.shadow_use_flg || app.sys_save[145] != 2)
							GSYS.obj_renderer[obj_idx][index].castShadows = false;
						// Sorting layer follows party position: 0 TopLayer, 2 TopBack, 3
						// DefaultBack and the rest Default.
						if (idx == 0)
							GSYS.obj_renderer[obj_idx][index].sortingLayerName = "TopLayer";
						else if (idx == 2)
							GSYS.obj_renderer[obj_idx][index].sortingLayerName = "TopBack";
						else if (idx == 3)
							GSYS.obj_renderer[obj_idx][index].sortingLayerName = "DefaultBack";
						else
							GSYS.obj_renderer[obj_idx][index].sortingLayerName = "Default";
					}
				}
				this.g3d_col_set_chr(app, app.btl_chr_area[tidx], 1f, 1f, 1f, 1f, 6);
				GSYS.res_unload_req_flg = 1;
			}
		}
	}

	/// <summary>
	/// Applies the current ply_speed to every particle system under the 12 btl_efe_obj_id_ijou
	/// effects, skipping empty entries, so running effects follow a speed change.
	/// </summary>
	private void btl_jyou_efe_speed_reset(gameSystem.GameLib app)
	{
		for (int index = 0; index < 12; ++index)
		{
			if ((Object)app.btl_efe_obj_id_ijou[index] != (Object)null)
			{
				ParticleSystem[] particles = app.btl_efe_obj_id_ijou[index].GetComponentsInChildren<ParticleSystem>();
				int length = particles.Length;
				for (int i = 0; i < length; ++i)
				{
					if ((Object)particles[i] != (Object)null)
						particles[i].playbackSpeed = this.ply_speed;
				}
			}
		}
	}

	/// <summary>
	/// Loads monster no into model slot 8 + no with its texture in slot 140 + no. When pos is -1
	/// the model is not read and only the texture and animation are redone. tex_release is 1 when
	/// pos is -1 or GSYS.btl_release_tex_flg2 is set.
	/// </summary>
	private void btl_mon_fbx_road(
	  gameSystem.GameLib app,
	  int img_no,
	  int col,
	  int no,
	  int pos)
	{
		int tex_release = 0;
		if (pos == -1 || GSYS.btl_release_tex_flg2)
			tex_release = 1;
		if (pos != -1)
		{
			// Image numbers are padded to two digits: img_no 7 and col 2 give model "mon/mon07"
			// and texture "mon/mon07p2".
			GSYS.fbx_data_read(8 + no, "mon/mon" + string.Format("{0:D2}", (object)img_no));
			if ((Object)GSYS.cobj_data_obj[8 + no] != (Object)null)
				GSYS.cobj_data_obj[8 + no].AddComponent<AnimatorUpdate>();
		}
		this.makeTexture_png_sub(8 + no, 140 + no, "mon/mon" + string.Format("{0:D2}", (object)img_no) + "p" + (object)col, 0, 1, tex_release);
		if ((Object)GSYS.cobj_data_obj[8 + no] != (Object)null)
		{
			// Unlike party models, the Animator is taken from the root object, not from its
			// children.
			GSYS.obj_animator[8 + no] = GSYS.cobj_data_obj[8 + no].GetComponent<Animator>();
			GSYS.obj_animator[8 + no].speed = 1f * this.ply_speed;
			GSYS.obj_animator[8 + no].PlayInFixedTime(0, -1, (int)this.srnd(app) % 60 / 60f);
		}
		// Texture-only reloads stop here and keep the current placement.
		if (pos < 0)
			return;
		// Position comes from emy_pos_get for formation slot pos, and scale from btl_chr_scale,
		// both under battle index no + btl_ply_max.
		this.M_postTranslate2(8 + no, this.emy_pos_get(app, no + app.btl_ply_max, pos, 0), this.emy_pos_get(app, no + app.btl_ply_max, pos, 1), this.emy_pos_get(app, no + app.btl_ply_max, pos, 2));
		this.M_postRotate2(8 + no, this.monster_rotate_hosei[(int)app.btl_chr_img_no[no + app.btl_ply_max]][0], this.monster_rotate_hosei[(int)app.btl_chr_img_no[no + app.btl_ply_max]][1], this.monster_rotate_hosei[(int)app.btl_chr_img_no[no + app.btl_ply_max]][2]);
		this.M_postScale(8 + no, app.btl_chr_scale[no + app.btl_ply_max, 0], app.btl_chr_scale[no + app.btl_ply_max, 1], app.btl_chr_scale[no + app.btl_ply_max, 2]);
		if (!((Object)GSYS.cobj_data_obj[8 + no] != (Object)null))
			return;
		GSYS.obj_animator[8 + no].cullingMode = AnimatorCullingMode.AlwaysAnimate;
		GSYS.obj_renderer[8 + no] = GSYS.cobj_data_obj[8 + no].GetComponentsInChildren<Renderer>(true);
		int length = GSYS.obj_renderer[8 + no].Length;
		for (int index = 0; index < length; ++index)
		{
			if (!app.shadow_use_flg || app.sys_save[145] != 2)
				GSYS.obj_renderer[8 + no][index].castShadows = false;
			// pos % 3 == 0 gives a Top layer and other slots a Default layer; pos below 3 is the
			// front row, 3 and up the back row, e.g. pos 3 gives TopEBack, pos 4 DefaultEBack and
			// pos 1 Default.
			if (pos % 3 == 0)
			{
				if (pos < 3)
					GSYS.obj_renderer[8 + no][index].sortingLayerName = "TopLayer";
				else
					GSYS.obj_renderer[8 + no][index].sortingLayerName = "TopEBack";
			}
			else if (pos < 3)
				GSYS.obj_renderer[8 + no][index].sortingLayerName = "Default";
			else
				GSYS.obj_renderer[8 + no][index].sortingLayerName = "DefaultEBack";
		}
	}

	private void obj_size_set(gameSystem.GameLib app)
	{
	}

	private int btl_emy_ani_idx_chk(gameSystem.GameLib app, int eidx, int eani_idx) => eani_idx;

	private void btl_emy_ani_ctrl(gameSystem.GameLib app, int emy_idx, int type)
	{
	}

	/// <summary>
	/// Requests deletion of the objects in slots 0 to 5, skipping empty ones.
	/// </summary>
	private void btl_chr_obj_layer_reset()
	{
		for (int index = 0; index < 6; ++index)
		{
			if ((Object)GSYS.cobj_data_obj[index] != (Object)null)
				this.g3d_del_req(GSYS.cobj_data_obj[index], -1);
		}
	}

	/// <summary>
	/// Sets the hit flags once the current animation state has played long enough. Example: a table
	/// time of 0.6 with ply_speed 2 fires at 0.3 s elapsed. Each flag is paired with a _chk flag,
	/// so it is set only once until those are cleared. With no animator, atk_hit_draw_flg is set at
	/// once but flg2 is not.
	/// </summary>
	private void btl_atk_snd_flg_set(gameSystem.GameLib app, int idx)
	{
		float anim_speed = 1f * this.ply_speed;
		if (app.btl_auto_flg)
			anim_speed *= 1f;
		// The character number is used directly as the animator slot, matching the slot
		// btl_chr_fbx_road_idx loads in battle modes.
		int chr_no = (int)app.scr_hensu[1211 + idx];
		if ((Object)GSYS.obj_animator[chr_no] != (Object)null)
		{
			AnimatorStateInfo state_info = GSYS.obj_animator[chr_no].GetCurrentAnimatorStateInfo(0);
			// The time played so far in the current state, in seconds.
			float length = state_info.normalizedTime * state_info.length;
			if (this.btl_atk_snd_req_tbl[chr_no, 1] != -1f && !app.atk_hit_draw_flg_chk2 && length >= this.btl_atk_snd_req_tbl[chr_no, 1] / anim_speed)
				app.atk_hit_draw_flg_chk2 = app.atk_hit_draw_flg2 = true;
			if (app.atk_hit_draw_flg_chk || length < this.btl_atk_snd_req_tbl[chr_no, 0] / anim_speed)
				return;
			app.atk_hit_draw_flg_chk = app.atk_hit_draw_flg = true;
		}
		else
			app.atk_hit_draw_flg_chk = app.atk_hit_draw_flg = true;
	}

	/// <summary>
	/// Chooses and stores an automatic action for party member chr_idx. A rolled action that finds
	/// nothing to do sets action back to -1, restores the starting target and rolls again, until an
	/// action sticks. Actions 0 and 6 always stick; the skill cases (1, 2, 3) and the item case (5)
	/// stick only when they register a use. brain_action_time and auto_brain_hosei_chk carry over
	/// between calls and bias later choices.
	/// </summary>
	private void auto_brain_set(gameSystem.GameLib app, int chr_idx)
	{
		int use_mode = 3;
		int chr_no = (int)app.scr_hensu[1211 + chr_idx];
		app.skillIdxSta = (short)0;
		app.k_skl_idx = (short)0;
		app.k_nakama_idx = (short)0;
		app.k_skl_tbl_idx = (short)0;
		int action = -1;
		this.btl_target_reset(app);
		int area_idx = 6;
		short Attack_Target = -1;
		// Bit mask of the allowed element numbers, e.g. entries 0 and 3 give 1 | 8 = 9.
		int zoku_bits = 0;
		this.use_zoku_set(app, chr_no, 0);
		for (int index = 0; index < (int)app.use_zoku_max; ++index)
			zoku_bits |= 1 << (int)app.use_zoku_tbl[index];
		// Takes the first area from 6 to 9 whose area_emy_idx_get is not -1. If none gives a
		// target, it falls back to btl_ply_max, the first monster index.
		do
		{
			Attack_Target = (short)this.area_emy_idx_get(app, area_idx);
			++area_idx;
			if (area_idx > 10)
			{
				area_idx = 6;
				Attack_Target = (short)app.btl_ply_max;
				break;
			}
		}
		while (Attack_Target == (short)-1);
		// This target is kept in the local Attack_Target and restored to app after each failed
		// attempt.
		Attack_Target = app.Attack_Target = this.target_reset(app, (int)Attack_Target, 0);
		while (true)
		{
			// With no combo and state 0 or 6, a positive auto_brain_hosei_chk forces the action in
			// job_brain_tbl column 1 and clears the counter, so the next pass rolls normally.
			if (!app.bcombo_ply_flg && (app.scr_hensu[1174 + chr_no] == 0 || app.scr_hensu[1174 + chr_no] == 6) && app.auto_brain_hosei_chk[chr_idx] > 0)
			{
				action = (int)app.job_brain_tbl[chr_no, 1];
				app.auto_brain_hosei_chk[chr_idx] = 0;
			}
			else
			{
				// job_brain_tbl holds 7 (rate, action) pairs per character. Each rate is scaled by
				// sakusen_num_chg_get and passes when srnd % 100 + 1 < rate, so rate 50 passes 49
				// times in 100. Actions 1, 2 and 3 are refused under status bit 2048, and the
				// pairs are retried until one passes.
				while (action == -1)
				{
					for (int index = 0; index < 7; ++index)
					{
						int rate = (int)app.job_brain_tbl[chr_no, index * 2];
						int act = (int)app.job_brain_tbl[chr_no, index * 2 + 1];
						rate *= this.sakusen_num_chg_get(app, act, 4, chr_idx);
						if ((int)this.srnd(app) % 100 + 1 < rate)
						{
							action = act;
							if (action == 3 && this.btl_stat_chk(app, chr_idx, 2048) != 0)
							{
								action = -1;
							}
							else
							{
								if (action != 1 && action != 2 || this.btl_stat_chk(app, chr_idx, 2048) == 0)
									break;
								action = -1;
							}
						}
					}
				}
			}
			// btl_flg_chk forces action 0; otherwise states 4 and 10 turn action 0 into 6.
			if (this.btl_flg_chk(app, chr_idx, 1107296256, 2) != 0)
				action = 0;
			else if (app.scr_hensu[1174 + chr_no] == 4 || app.scr_hensu[1174 + chr_no] == 10)
			{
				if (action == 0)
					action = 6;
			}
			// In states 0 and 1, action 0 with btl_chr_rbullet 4 becomes the job_brain_tbl column
			// 1 action.
			if ((app.scr_hensu[1174 + chr_no] == 0 || app.scr_hensu[1174 + chr_no] == 1) && action == 0 && app.btl_chr_rbullet[chr_idx] == (byte)4)
				action = (int)app.job_brain_tbl[chr_no, 1];
			if (action == -1)
				continue;
			app.have_item_list_max = (short)0;
			app.itemIdx = app.itemIdxSta = (short)0;
			bool no_skill_flg = false;
			switch (action)
			{
				case 0:
					app.btl_com_dat = 1;
					app.area_check = 0;
					this.fast_tag_set(app, 1);
					this.btl_attack_dat_set(app);
					this.btl_target_reset(app);
					app.Attack_Target = this.target_reset(app, (int)app.selUse + (int)app.btl_ply_max, 0);
					app.Attack_Target = (short)this.nor_atk_tag_set(app, chr_idx, (int)app.Attack_Target);
					break;
				case 6:
					this.def_action_set(app);
					app.btl_pha = (byte)5;
					break;
				case 2:
					app.have_item_list_max = (short)0;
					this.use_skill_list_set(app, zoku_bits, chr_no, use_mode);
					if ((int)app.have_item_list_max != 0)
					{
						this.have_skill_list_data_get(app, 10, 11);
						if ((int)app.bh_item_list_max != 0)
						{
							app.skillIdxSta = (short)-1;
							app.k_skl_idx = (short)-1;
							app.k_nakama_idx = (short)-1;
							app.k_skl_tbl_idx = (short)-1;
							int skill_idx = -1;
							// Priority order: heal someone under 30, using mode 1 when at least
							// two are under the hp_rate from sakusen_num_chg_get. Then revive,
							// trying zen_revival_skl_tbl first when more than one is down. Then
							// the status-cure case, then a heal under the sakusen threshold, then
							// skill_all_up_kouka_tag_chk.
							int tag_id = this.hp_down_chr_get(app, 30, -1);
							if (tag_id != -1)
							{
								int hp_rate = this.sakusen_num_chg_get(app, 0, 3, chr_idx);
								if (this.hp_down_chr_get(app, hp_rate, 0) >= 2)
									skill_idx = this.best_heel_skill_get(app, tag_id, 1, chr_idx);
								if (skill_idx == -1)
									skill_idx = this.best_heel_skill_get(app, tag_id, 0, chr_idx);
								if (skill_idx != -1)
									Attack_Target = app.Attack_Target = (short)tag_id;
							}
							if (skill_idx == -1)
							{
								tag_id = this.hp_down_chr_get(app, 0, -1);
								if (tag_id != -1)
								{
									if (this.hp_down_chr_get(app, 0, 0) > 1)
									{
										for (int index = 0; index < this.zen_revival_skl_tbl.Length; ++index)
										{
											skill_idx = this.have_item_list_idx_get(app, (int)this.zen_revival_skl_tbl[index]);
											if (skill_idx != -1)
												break;
										}
									}
									if (skill_idx == -1)
									{
										for (int index = 0; index < this.revival_skl_tbl.Length; ++index)
										{
											skill_idx = this.have_item_list_idx_get(app, (int)this.revival_skl_tbl[index]);
											if (skill_idx != -1)
												break;
										}
									}
									if (skill_idx != -1)
										Attack_Target = app.Attack_Target = (short)tag_id;
								}
							}
							if (skill_idx == -1)
							{
								if (this.stat_abnormal_chr_get(app, 1) != -1)
								{
									// Uses app.itemIdx, which is set to 0 at the start of each
									// attempt, as left by the calls above.
									skill_idx = (int)app.itemIdx;
								}
								else
								{
									tag_id = this.hp_down_chr_get(app, this.sakusen_num_chg_get(app, 0, 1, chr_idx), -1);
									if (tag_id != -1)
									{
										skill_idx = this.best_heel_skill_get(app, tag_id, 0, chr_idx);
										if (skill_idx != -1)
											Attack_Target = app.Attack_Target = (short)tag_id;
									}
									if (skill_idx == -1)
									{
										tag_id = this.skill_all_up_kouka_tag_chk(app, 0);
										if (tag_id != -1)
										{
											Attack_Target = app.Attack_Target = (short)tag_id;
											skill_idx = (int)app.itemIdx;
										}
									}
								}
							}
							if (skill_idx != -1)
							{
								app.k_skl_idx = app.have_item_list[skill_idx];
								app.k_nakama_idx = app.have_item_list3[skill_idx];
								app.skillIdxSta = app.have_item_list[skill_idx];
								app.k_skl_tbl_idx = (short)-1;
								// The skill is stored only when koudou_ply_chk accepts it;
								// otherwise the fields are cleared and action becomes -1.
								if (this.koudou_ply_chk(app, action, (int)app.Attack_Target, chr_idx) != 0)
								{
									// Party skills pass the list index as the last argument;
									// skills with a nonzero k_nakama_idx pass it along with
									// k_skl_tbl_idx, which is -1 here.
									if ((int)app.k_nakama_idx == 0)
										this.btl_main_char_cmd_keep(app, chr_idx, 1, (int)app.skillIdxSta, (int)app.Attack_Target, 0, skill_idx);
									else
										this.btl_main_char_cmd_keep(app, chr_idx, 1, (int)app.skillIdxSta, (int)app.Attack_Target, (int)app.k_nakama_idx, (int)app.k_skl_tbl_idx);
									app.selUse = app.Attack_Target;
									this.btl_target_set(app, (int)app.Attack_Target);
									this.btl_skill_use_dat_set(app, skill_idx, (int)app.Attack_Target);
									break;
								}
							}
						}
					}
					app.k_nakama_idx = app.k_skl_tbl_idx = app.k_skl_idx = app.skillIdxSta = (short)0;
					action = -1;
					break;
				case 1:
				case 3:
					app.have_item_list_max = (short)0;
					this.use_skill_list_set(app, zoku_bits, chr_no, use_mode);
					if ((int)app.have_item_list_max != 0)
					{
						int wait_time = 6;
						bool self_target_flg = false;
						// About 60% of the time, when there is no combo and no escape and
						// brain_action_time has reached 6 (or btl_chr_turn is 1), the list is
						// built in mode 0 and the skill aims at the character itself, which also
						// resets the counter.
						if (!app.bcombo_ply_flg && ((int)app.brain_action_time[chr_idx] >= wait_time || app.btl_chr_turn[chr_idx] == (byte)1) && !app.btl_esc_flg && (int)this.srnd(app) % 100 < 60)
						{
							this.have_skill_list_data_get_sub(app, action, 0, chr_idx);
							app.brain_action_time[chr_idx] = (sbyte)0;
							self_target_flg = true;
						}
						else
							this.have_skill_list_data_get_sub(app, action, 1, chr_idx);
						if ((int)app.bh_item_list_max != 0)
						{
							app.k_skl_idx = (short)-1;
							app.k_nakama_idx = (short)-1;
							app.k_skl_tbl_idx = (short)-1;
							app.skillIdxSta = (short)-1;
							int try_max = this.sakusen_num_chg_get(app, 0, 2, chr_idx);
							// Tries up to try_max entries, taking entry index with a chance of its
							// rate in percent; the entry at bh_item_list_max - 1 is always taken
							// when reached. A taken skill is stored only when the target is valid,
							// koudou_ply_chk accepts it and skill_data_tbl column 8 is not 22.
							for (int index = 0; index < try_max; ++index)
							{
								int rate = this.sakusen_num_chg_get(app, index, 0, chr_idx);
								if ((int)this.srnd(app) % 100 < rate || index == (int)app.bh_item_list_max - 1)
								{
									app.k_nakama_idx = app.have_item_list3[(int)app.bh_item_list[index]];
									app.k_skl_idx = app.have_item_list[(int)app.bh_item_list[index]];
									app.skillIdxSta = app.have_item_list[(int)app.bh_item_list[index]];
									app.k_skl_tbl_idx = (short)-1;
									if ((int)app.Attack_Target != -1 && this.koudou_ply_chk(app, action, (int)app.Attack_Target, chr_idx) != 0 && this.skill_data_tbl[(int)app.skillIdxSta][8] != 22)
									{
										// During a combo the chosen skill is left in the fields
										// without storing a command.
										if (app.bcombo_ply_flg)
											break;
										if (!self_target_flg)
											app.selUse = (short)(app.Attack_Target - app.btl_ply_max);
										else
											app.selUse = app.Attack_Target = (short)chr_idx;
										if ((int)app.k_nakama_idx == 0)
											this.btl_main_char_cmd_keep(app, chr_idx, 1, (int)app.skillIdxSta, (int)app.Attack_Target, 0, (int)app.bh_item_list[index]);
										else
											this.btl_main_char_cmd_keep(app, chr_idx, 1, (int)app.skillIdxSta, (int)app.Attack_Target, (int)app.k_nakama_idx, (int)app.k_skl_tbl_idx);
										this.btl_skill_use_dat_set(app, (int)app.bh_item_list[index], (int)app.Attack_Target);
										app.btl_pha = (byte)5;
										break;
									}
									app.k_nakama_idx = app.k_skl_tbl_idx = app.k_skl_idx = app.skillIdxSta = (short)-1;
								}
							}
							// skillIdxSta other than -1 means a skill was stored, so action keeps
							// its value.
							if ((int)app.skillIdxSta != -1)
								break;
						}
						else if (app.scr_hensu[1174 + chr_no] != 3 && app.scr_hensu[1174 + chr_no] != 9)
							no_skill_flg = true;
					}
					else if (app.scr_hensu[1174 + chr_no] != 3 && app.scr_hensu[1174 + chr_no] != 9)
						no_skill_flg = true;
					app.k_nakama_idx = app.k_skl_tbl_idx = app.k_skl_idx = app.skillIdxSta = (short)0;
					action = -1;
					break;
				case 5:
					app.have_item_list_max = (short)0;
					this.btl_item_list_set(app, 90, 1, 27);
					app.itemIdx = (short)-1;
					if ((int)app.have_item_list_max != 0)
					{
						do
						{
							// Priority order: heal someone under 30, then stop when
							// stat_abnormal_chr_get finds a target, then heal under the sakusen
							// threshold, then revive from revival_item_tbl. Last comes a support
							// item once brain_action_time reaches 2, or 4 while escaping. Each
							// success breaks out.
							int tag_id = this.hp_down_chr_get(app, 30, -1);
							if (tag_id != -1)
							{
								app.itemIdx = this.best_heel_item_get(app, tag_id, 30);
								if (app.itemIdx != (short)-1)
								{
									Attack_Target = app.Attack_Target = (short)tag_id;
									break;
								}
							}
							if (this.stat_abnormal_chr_get(app, 0) != -1)
								break;
							tag_id = this.hp_down_chr_get(app, this.sakusen_num_chg_get(app, 0, 1, chr_idx), -1);
							if (tag_id != -1)
							{
								app.itemIdx = this.best_heel_item_get(app, tag_id, this.sakusen_num_chg_get(app, 0, 1, chr_idx));
								if (app.itemIdx != (short)-1)
								{
									Attack_Target = app.Attack_Target = (short)tag_id;
									break;
								}
							}
							tag_id = this.hp_down_chr_get(app, 0, -1);
							if (tag_id != -1)
							{
								for (int index = 0; index < this.revival_item_tbl.Length; ++index)
								{
									app.itemIdx = this.have_item_list_idx_get(app, (int)this.revival_item_tbl[index]);
									if (app.itemIdx != (short)-1)
										break;
								}
								if (app.itemIdx != (short)-1)
								{
									Attack_Target = app.Attack_Target = (short)tag_id;
									break;
								}
							}
							int wait_time = 4;
							if (!app.btl_esc_flg)
								wait_time = 2;
							if ((int)app.brain_action_time[chr_idx] >= wait_time)
							{
								app.itemIdx = this.support_item_tag_set(app);
								if (app.itemIdx != (short)-1)
								{
									Attack_Target = app.Attack_Target;
									break;
								}
							}
						}
						while (app.itemIdx != (short)-1);
						// Registers the found item with semi_auto_dat_set and btl_item_use_dat_set
						// and keeps its index in itemIdxKeep.
						if (app.itemIdx != (short)-1)
						{
							this.semi_auto_dat_set(app, chr_idx, 2, (int)app.have_item_list[(int)app.itemIdx]);
							app.selUse = app.Attack_Target;
							this.btl_target_set(app, (int)app.Attack_Target);
							this.btl_item_use_dat_set(app, (int)app.itemIdx, 1, (int)app.Attack_Target);
							app.itemIdxKeep = app.itemIdx;
							break;
						}
					}
					action = -1;
					break;
			}
			if (action != -1)
				break;
			// Failed attempt: 90% (or always with no_skill_flg) becomes attack; otherwise two
			// rolls of 5% and 50% give action 6 about 2.5% of the time, else the next pass rolls
			// the table again. When sakusen_num_chg_get(app, 6, 4, chr_idx) is 2, a further
			// def_rate roll can switch to 6.
			app.Attack_Target = Attack_Target;
			if (!app.bcombo_ply_flg)
			{
				if ((int)this.srnd(app) % 100 < 90 || no_skill_flg)
					action = 0;
				else if ((int)this.srnd(app) % 100 < 5 && (int)this.srnd(app) % 100 < 50)
					action = 6;
				if (this.sakusen_num_chg_get(app, 6, 4, chr_idx) == 2)
				{
					int def_rate = this.sakusen_num_chg_get(app, 0, 5, chr_idx);
					if ((int)this.srnd(app) % 100 < def_rate)
						action = 6;
				}
			}
		}
		// Counts chosen actions other than 0, 6 and 7; this count gates self-targeted skills and
		// support items above.
		if (!app.bcombo_ply_flg && action != 0 && action != 6 && action != 7)
			++app.brain_action_time[chr_idx];
		// In states 0 and 6, each choice other than the column 1 action raises the counter that
		// forces that action on the next call.
		if (!app.bcombo_ply_flg && (app.scr_hensu[1174 + chr_no] == 0 || app.scr_hensu[1174 + chr_no] == 6) && action != (int)app.job_brain_tbl[chr_no, 1])
			++app.auto_brain_hosei_chk[chr_idx];
	}
}
