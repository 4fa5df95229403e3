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
		gameLibWork.d_light = new GameObject("Directional Light").AddComponent<Light>();
		for (int i = 0; i < gobj2d_tbl.Length; i++)
		{
			gobj2d_tbl[i] = new GameObject("2d" + i);
		}
		work_tbl_init();
		app_mem_init(gameLibWork);
		// Generator 0 (srnd) is seeded at each start from the engine's random (1..1000, as the boot
		// seeds generator 1); the engine stand-in's random is fixed, so runs repeat.
		set_seed(gameLibWork, 0, Random.Range(1, 1001));
		initImgCtrl();
		version_data_init();
		initLockJoy();
		CSteamBridge.InitButton();
		CSteamBridge.crack_err_timer = 150;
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
		// The sign-in check: when the timer runs out, a game not signed in to Steam is marked.
		if (CSteamBridge.crack_err_timer > 0 && --CSteamBridge.crack_err_timer == 0 && !CSteamBridge.IsSteamActive())
		{
			CSteamBridge.crack_err = 1;
			shared_data.crack_flg = 1;
		}
		// The map-load coroutine is started from here: paint_sub returns early while loading.
		coroutine_ctrl(gameLibWork);
		paint_sub(gameLibWork);
		// A frame held back from the screen (not flipped) counts down not_flip_cnt.
		if (gameLibWork.not_flip_cnt > 0)
		{
			gameLibWork.not_flip_cnt--;
		}
	}
}
