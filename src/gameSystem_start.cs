using UnityEngine;

public partial class gameSystem
{
	// Unity calls Start once, before the first Update.
	private void Start()
	{
		Glb.Wk.game_system = this;
		shared_data = new SHARED_DATA();
		// The scene's objects: the camera and the 2D layers.
		gcam = new GameObject("Main Camera");
		gcam.tag = "MainCamera";
		gcam.AddComponent<Camera>();
		camPosTrans = gcam.transform;
		for (int i = 0; i < gobj2d_tbl.Length; i++)
		{
			gobj2d_tbl[i] = new GameObject("2d" + i);
		}
		work_tbl_init();
		app_mem_init(gameLibWork);
		initImgCtrl();
		version_data_init();
		initLockJoy();
		CSteamBridge.InitButton();
		drag_area_init();
		dim_key_work_init();
		check_dim_key_init();
		sys_key_work_init();
		initTrophyTblUnlock();
		CConsumerBridgeInit();
		btl_tbl_init();
	}

	// One frame: the pad state first, then the phase switch.
	private void Update()
	{
		CSteamBridge.UpdateButton();
		paint_sub(gameLibWork);
	}
}
