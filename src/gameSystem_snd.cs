/*
 * Camera, 3D model, particle, map effect, vibration and sound helpers that share gameSystem and
 * GameLib state. Models are shown or hidden by switching every child Renderer and torn down
 * through the GSYS slot arrays by index. Particles are loaded from Resources by name and always
 * get a ParticleEnd component; make_particle2 adds an AudioSource volume on top of the lite
 * variant. efe_wait_set with mode 1 holds back a warp, and a later call with any other mode
 * performs the stored warp.
 */
using System;
using UnityEngine;

public partial class gameSystem
{
	//-----------------------------
	// カメラ
	//-----------------------------
	private GameObject gcam;
	private Transform camPosTrans;
	private Vector3 _cam;
	private float field_of_view = 60f;

	public static bool cam_shake_flg;
	public static int cam_shake_set_id = -1;
	public static float cam_shake_time;

	private bool[] cam_flush_flg = new bool[4];
	private int[] cam_flush_num = new int[4];
	private int[] cam_flush_tim = new int[4];

	// カメラに付いている画面効果を取る (無ければ付ける)
	private T GetCamera<T>() where T : Component
	{
		// Repeated calls reuse one component of each type on the camera object rather than adding
		// duplicates.
		T comp = gcam.GetComponent<T>();
		if (comp == null)
		{
			comp = gcam.AddComponent<T>();
		}
		return comp;
	}

	//-----------------------------
	// 3D モデル
	//-----------------------------
	private void g3d_req(GameObject obj, int layer)
	{
		if (obj == null)
		{
			return;
		}
		obj.SetActive(true);
		// Passing true includes inactive children, so their renderers are switched on as well.
		foreach (Renderer r in obj.GetComponentsInChildren<Renderer>(true))
		{
			r.enabled = true;
		}
		// A negative layer keeps the object's current layer.
		if (layer >= 0)
		{
			obj.layer = layer;
		}
	}

	// 描画から外すだけ (モデルは動いたまま、次の戦闘の読み込みでアニメーターが探せる)
	private void g3d_del_req(GameObject obj, int layer)
	{
		if (obj == null)
		{
			return;
		}
		// The object stays active; only its renderers are switched off.
		foreach (Renderer r in obj.GetComponentsInChildren<Renderer>(true))
		{
			r.enabled = false;
		}
	}

	private void deleteGameObjectRec(int idx)
	{
		// The gobj3d entry and the cached FBX name are reset whether or not an object was present
		// in the slot.
		GSYS.gobj3d_tbl[idx] = null;
		if (GSYS.cobj_data_obj[idx] != null)
		{
			GSYS.obj_animator[idx] = null;
			GSYS.obj_renderer[idx] = null;
			GSYS.obj_color[idx] = Color.black;
			// Unity destroys the object at the end of the frame, so the cached animator, renderer
			// and color are cleared here and the slot is nulled right after.
			GameObject.Destroy(GSYS.cobj_data_obj[idx]);
			GSYS.cobj_data_obj[idx] = null;
		}
		GSYS.keep_read_fbx_name[idx] = "\0";
	}

	//-----------------------------
	// エフェクト
	//-----------------------------
	public static int req_efe_idx;
	public static int req_efe_idx2;
	public static bool req_star3_efe_delete;
	private float req_efe_delay;
	private float req_efe_size = 1f;
	private int efe_cam_idx = -1;
	private int efe_cam_time;
	private bool efe_cam_idx_off_flg;
	private Vector3[] efe_buff_hatudou_pos = new Vector3[200];
	private Vector3[] efe_buff_target_pos = new Vector3[200];
	private int buf_req_cnt;

	// 英語版で差し替えるエフェクト番号 (日本語版の番号と同じ並び)
	private int[] jpn_efe_chgtbl = new int[] { };
	private int[] eng_efe_chgtbl = new int[] { };
	// 軽く小さく出すエフェクト
	private int[] liteParticleTbl = new int[] { };
	// 位置を取り直すエフェクト {エフェクト, 種類}
	private int[][] mov_efe_tbl = new int[][] { };
	// 連続エフェクト (番号 - 5100) {エフェクト, 待ち, ..., -1}
	private int[][] anime_link_tbl = new int[][] { new int[] { -1, 0 } };

	/// <summary>
	/// A single shared instance serves every particle request; the class keeps no fields.
	/// </summary>
	private ParticleSclipt particleReqObj = new ParticleSclipt();

	/// <summary>
	/// エフェクトの Particle を出す
	/// </summary>
	public class ParticleSclipt
	{
		public GameObject particle_obj_req(string name)
		{
			GameObject res = Resources.Load<GameObject>(name);
			GameObject obj = (GameObject)UnityEngine.Object.Instantiate(res);
			// Renaming drops the "(Clone)" suffix Unity adds, so the object carries its resource
			// name.
			obj.name = name;
			return obj;
		}

		public GameObject make_particle2_lite(string name, float x, float y, float z, float sx, float sy, float sz, float rot_y, float x_vec, Vector3 tag, Vector3 tag2, Vector3 pos, string par_name, int mode, bool mo_flg)
		{
			GameObject obj = particle_obj_req(name);
			obj.transform.position = new Vector3(x, y, z);
			obj.transform.localScale = new Vector3(sx, sy, sz);
			obj.transform.rotation = Quaternion.Euler(0f, rot_y, 0f);
			obj.AddComponent<ParticleEnd>();
			return obj;
		}

		public GameObject make_particle2(string name, float x, float y, float z, float sx, float sy, float sz, float rot_y, float x_vec, Vector3 tag, Vector3 tag2, Vector3 pos, float vol, string par_name, int mode, bool mo_flg)
		{
			GameObject obj = make_particle2_lite(name, x, y, z, sx, sy, sz, rot_y, x_vec, tag, tag2, pos, par_name, mode, mo_flg);
			AudioSource src = obj.GetComponent<AudioSource>();
			if (src != null)
			{
				src.volume = vol;
			}
			return obj;
		}
	}

	//-----------------------------
	// マップエフェクト
	//  type:種類 number:時間 a,b,c:引数
	//-----------------------------
	private void efe_set(GameLib app, int type, int number, int prm_a, int prm_b, int prm_c)
	{
		// Only the low 7 bits choose the effect; 0x80 is the marker written for type 0.
		app.efe_draw_flg = type & 127;
		// 種類 0 は出すものが無いので終わった印だけ立てる
		if (app.efe_draw_flg == 0)
		{
			app.efe_draw_flg = 0x80;
		}
		app.efe_draw_time = number;
		// The start time comes from sysTim, and efe_draw_time holds the duration passed as number.
		app.efe_draw_st_time = app.sysTim;
		app.efe_draw_key_wait = 0;
		app.map_rewrite_flg = 1;
	}

	//-----------------------------
	// ワープをエフェクトの後にする
	//  1:待ちに入る 3:待っていたワープをする
	//-----------------------------
	private void efe_wait_set(GameLib app, int mode)
	{
		// Mode 1 arms the wait and clears the stored target so an older warp is not replayed.
		if (mode == 1)
		{
			app.efe_wait_pha = 1;
			app.efe_wait_worp_x = -1;
			app.efe_wait_worp_y = -1;
			return;
		}
		// Any other mode ends the wait; a warp stored meanwhile (x >= 0) runs now, and x is reset
		// so it runs only once.
		app.efe_wait_pha = 0;
		if (app.efe_wait_worp_x >= 0)
		{
			chara_worp(app, app.efe_wait_worp_x, app.efe_wait_worp_y, app.efe_wait_worp_muki);
			app.efe_wait_worp_x = -1;
		}
	}

	//-----------------------------
	// 振動 (99:止める)
	//-----------------------------
	private void vib_time_set(GameLib app, int time)
	{
		// 99 stops vibration by zeroing both counters; any other value calls vib_set.
		if (time == 99)
		{
			app.vib_time_cnt = 0;
			app.vib_cnt = 0;
			return;
		}
		vib_set();
	}

	//-----------------------------
	// サウンド
	//-----------------------------
	private bool[] checkBaionTbl = new bool[256];

	// 連打で重なったカーソル音を止めてから鳴らし直す
	private void resetAmplitude()
	{
		Slb.SndDrv.se_stop(1);
	}

	// 毎フレーム、鳴らした音の記録を消す
	private void snd_req_chk(GameLib app)
	{
		clearCheckBaion();
		jingle_play_chk();
	}

	//-----------------------------
	// 使える属性
	//-----------------------------
	private void use_zoku_set(GameLib app, int chr_no, int mode)
	{
		app.use_zoku_max = 0;
		// Slot 0 always holds attribute 0; the character's own attribute is added second only for
		// an index in range with a positive value, so use_zoku_max ends at 1 or 2.
		app.use_zoku_tbl[app.use_zoku_max++] = 0;
		if (chr_no >= 0 && chr_no < app.btl_ply_zoku.Length && app.btl_ply_zoku[chr_no] > 0)
		{
			app.use_zoku_tbl[app.use_zoku_max++] = app.btl_ply_zoku[chr_no];
		}
	}
}
