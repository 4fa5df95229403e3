using UnityEngine;

/// <summary>
/// The game's 3D object registry: each slot holds the object read from a model, its renderers,
/// animator and colour, and the name it was read from. It also keeps the tap-to-move route.
/// </summary>
public class GSYS
{
	public const int OBJ_MAX = 200;

	public static GameObject[] cobj_data_obj = new GameObject[OBJ_MAX];
	public static GameObject[] gobj3d_tbl = new GameObject[OBJ_MAX];
	public static Renderer[][] obj_renderer = new Renderer[OBJ_MAX][];
	public static Animator[] obj_animator = new Animator[OBJ_MAX];
	public static Color[] obj_color = new Color[OBJ_MAX];
	public static string[] keep_read_fbx_name = new string[OBJ_MAX];
	public static string[] cobj_ply_motion_name = new string[OBJ_MAX];

	public static int res_unload_req_flg = 0;
	public static bool game_btl_flg = false;
	public static bool btl_release_tex_flg = false;
	public static bool btl_release_tex_flg2 = false;
	public static bool emy_tex_png_flg = false;
	public static int route_key_wait = 0;

	static GSYS()
	{
		for (int i = 0; i < OBJ_MAX; i++)
		{
			obj_color[i] = Color.black;
			keep_read_fbx_name[i] = "\0";
			cobj_ply_motion_name[i] = "";
		}
	}

	public static void set_fps(int fps)
	{
		Application.targetFrameRate = fps;
	}

	/// <summary>
	/// Reads the model at path (under Resources) into slot idx. A slot that already holds the same
	/// model keeps it.
	/// </summary>
	public static void fbx_data_read(int idx, string path)
	{
		if (cobj_data_obj[idx] != null && keep_read_fbx_name[idx] == path)
		{
			return;
		}
		if (cobj_data_obj[idx] != null)
		{
			Object.Destroy(cobj_data_obj[idx]);
		}
		GameObject res = Resources.Load<GameObject>(path);
		GameObject obj;
		if (res != null)
		{
			obj = (GameObject)Object.Instantiate(res);
		}
		else
		{
			obj = new GameObject();
		}
		obj.name = path;
		gobj3d_tbl[idx] = res;
		cobj_data_obj[idx] = obj;
		obj_animator[idx] = obj.GetComponentInChildren<Animator>();
		obj_renderer[idx] = obj.GetComponentsInChildren<Renderer>(true);
		obj_color[idx] = Color.white;
		keep_read_fbx_name[idx] = path;
	}

	/// <summary>
	/// Puts texture tex_idx of the game's texture table on material mat_idx of every renderer of
	/// slot obj_idx. With tex_idx -2 the tex_num textures listed in tex_list go on materials 0, 1,
	/// ... in order.
	/// </summary>
	public static void set_material(int obj_idx, int tex_idx, int mat_idx, int mode, int keep_idx = -1, int[] tex_list = null, int tex_num = 0)
	{
		Renderer[] rens = obj_renderer[obj_idx];
		if (rens == null && cobj_data_obj[obj_idx] != null)
		{
			rens = obj_renderer[obj_idx] = cobj_data_obj[obj_idx].GetComponentsInChildren<Renderer>(true);
		}
		if (rens == null)
		{
			return;
		}
		Texture2D[] tex_tbl = Glb.Wk.game_system.tex_tbl;
		for (int r = 0; r < rens.Length; r++)
		{
			Material[] mats = rens[r].materials;
			if (mats == null)
			{
				continue;
			}
			if (tex_idx == -2)
			{
				for (int i = 0; i < tex_num && i < mats.Length && tex_list != null; i++)
				{
					if (mats[i] != null)
					{
						mats[i].mainTexture = tex_tbl[tex_list[i]];
					}
				}
			}
			else if (mat_idx < mats.Length && mats[mat_idx] != null)
			{
				mats[mat_idx].mainTexture = tex_tbl[tex_idx];
			}
		}
	}

	public static void material_del_tex(int obj_idx)
	{
		Renderer[] rens = obj_renderer[obj_idx];
		if (rens == null)
		{
			return;
		}
		for (int r = 0; r < rens.Length; r++)
		{
			if (rens[r] == null || rens[r].materials == null)
			{
				continue;
			}
			foreach (Material m in rens[r].materials)
			{
				if (m != null)
				{
					m.mainTexture = null;
				}
			}
		}
	}

	//-----------------------------
	// Tap-to-move route: the goal cell and the steps toward it, one cell (60) at a time, across
	// first and then down.
	//-----------------------------
	static int route_goal_x = -1;
	static int route_goal_y = -1;
	static int old_x = -1;
	static int old_y = -1;
	static int old_cel_x = -1;
	static int old_cel_y = -1;

	/// <summary>
	/// Drops the route; returns 1 when one was running (a key press ends a tap walk with mode 3).
	/// </summary>
	public static int route_ctrl_init(int mode)
	{
		int ret = (route_goal_x >= 0 && route_goal_y >= 0) ? 1 : 0;
		route_goal_x = route_goal_y = -1;
		if (mode != 0)
		{
			old_x = old_y = -1;
			old_cel_x = old_cel_y = -1;
			route_key_wait = 0;
		}
		return ret;
	}

	public static void route_ctrl_exec()
	{
		if (route_key_wait > 0)
		{
			route_key_wait--;
		}
	}

	public static void next_map_old_set(int x, int y)
	{
		old_x = x;
		old_y = y;
	}

	public static void next_map_posi_set_old(int cel_x, int cel_y)
	{
		old_cel_x = cel_x;
		old_cel_y = cel_y;
	}

	/// <summary>
	/// Sets the goal for a tap at (tx, ty) and returns it; (-1, -1) when the player already stands
	/// there.
	/// </summary>
	public static Point2D next_map_posi_get(int x, int y, int tx, int ty, int talk_id)
	{
		Point2D ret = new Point2D();
		if (tx == x && ty == y)
		{
			route_ctrl_init(0);
			ret.x = ret.y = -1;
			return ret;
		}
		route_goal_x = tx;
		route_goal_y = ty;
		ret.x = tx;
		ret.y = ty;
		return ret;
	}

	/// <summary>
	/// The next step from (x, y) toward the goal, or (-1, -1) when there is no goal or it is
	/// reached.
	/// </summary>
	public static Point2D next_map_posi_ctrl(int x, int y)
	{
		Point2D ret = new Point2D();
		ret.x = ret.y = -1;
		if (route_goal_x < 0 || route_goal_y < 0)
		{
			return ret;
		}
		if (x == route_goal_x && y == route_goal_y)
		{
			route_ctrl_init(0);
			return ret;
		}
		ret.x = x;
		ret.y = y;
		if (x != route_goal_x)
		{
			ret.x = step(x, route_goal_x);
		}
		else
		{
			ret.y = step(y, route_goal_y);
		}
		return ret;
	}

	static int step(int now, int goal)
	{
		if (goal > now)
		{
			return (goal - now > 60) ? now + 60 : goal;
		}
		return (now - goal > 60) ? now - 60 : goal;
	}
}

/// <summary>
/// The game's settings check: the text language (sys_save[41], 0 Japanese, 1 English).
/// </summary>
public class CHK_GSYS
{
	public static int language = 0;

	public static void setLanguage(int lang, int mode)
	{
		language = lang;
	}
}

public struct Point2D
{
	public int x;
	public int y;
}
