using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game the way Unity does, through the engine stand-in's frame loop, with its saves
// in a fresh folder, and runs it frame by frame.
public class GameRunner
{
	public gameSystem game;
	public string dataDir;

	public GameRunner(string dataDir = null)
	{
		EngineLoop.Reset();
		this.dataDir = dataDir ?? NewDataDir();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", this.dataDir);
		game = new GameObject("gameSystem").AddComponent<gameSystem>();
	}

	// A fresh, empty save folder.
	public static string NewDataDir()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	// The title, up and taking keys, once the sign-in message (Steam is never signed in here) is
	// closed.
	public static GameRunner AtTitle()
	{
		return new GameRunner().PastSignIn();
	}

	// The title shows the sign-in message once; confirm closes it.
	public GameRunner PastSignIn()
	{
		Assert.True(Until(() => app.gamPha == 7 && app.dialogFlg != 0, 400));
		Frames(10);
		Press(KeyCode.Return, 20);
		Assert.Equal(0, app.dialogFlg);
		return this;
	}

	// A new game (title item 0, the first difficulty) up to the first map, its opening message
	// typed out and closed: the player stands at tile 3,3.
	public static GameRunner InField(GameRunner run = null)
	{
		run = run ?? AtTitle();
		run.Press(KeyCode.Return);
		run.Frames(10);
		run.Press(KeyCode.Return);
		Assert.True(run.Until(() => run.app.gamPha == 57, 30));
		run.Frames(10);
		run.Press(KeyCode.Return);
		Assert.True(run.Until(() => run.app.gamPha == 13 && run.app.scr_msg_wait != 0, 300));
		Assert.True(run.Until(() => run.app.scr_msg_put_cnt == run.app.scr_msg_cnt_max, 200));
		run.Frames(10);
		run.Press(KeyCode.Return, 10);
		return run;
	}

	// InField, then right to 6,3; down faces the chest at 6,4: confirm opens it and closes its
	// message. Weapon 90 is in the first weapon slot (scr_hensu[1865], its number less 90 in the
	// low byte).
	public static GameRunner WithTheChestWeapon()
	{
		var run = InField();
		for (int i = 0; i < 3; i++)
		{
			run.Press(KeyCode.RightArrow, 20);
		}
		run.Press(KeyCode.DownArrow, 20);
		run.Press(KeyCode.Return);
		Assert.True(run.Until(() => run.app.scr_msg[0] == "scr004_msg3" && run.app.scr_msg_put_cnt == run.app.scr_msg_cnt_max, 200));
		run.Frames(10);
		run.Press(KeyCode.Return, 20);
		return run;
	}

	public gameSystem.GameLib app { get { return game.gameLibWork; } }

	// The title's phase: 7, or 240 once the sign-in message has closed (its way back, bk_gamPha).
	public bool OnTitle { get { return app.gamPha == 7 || app.gamPha == 240; } }

	public void Frames(int n)
	{
		for (int i = 0; i < n; i++)
		{
			EngineLoop.RunFrame();
		}
	}

	// Runs frames until cond holds; false if it never does within max frames.
	public bool Until(Func<bool> cond, int max = 600)
	{
		for (int i = 0; i < max; i++)
		{
			if (cond())
			{
				return true;
			}
			EngineLoop.RunFrame();
		}
		return cond();
	}

	// One press, then a few frames for the game to take it.
	public void Press(KeyCode key, int frames = 4)
	{
		Input.Press(key);
		Frames(frames);
	}
}
