using System.Reflection;
using UnityEngine;
using Xunit;

public class BattleTests
{
	// Into the map's monster area (tiles 1..2 of row 5, from tile 3,3), then back and forth in it
	// (Return between the steps, as the key scripts do) until the steps run out and a battle starts.
	static void Encounter(GameRunner run, bool enter = true)
	{
		if (enter)
		{
			run.Press(KeyCode.LeftArrow, 20);
			run.Press(KeyCode.DownArrow, 20);
			run.Press(KeyCode.DownArrow, 20);
		}
		KeyCode[] walk = { KeyCode.LeftArrow, KeyCode.Return, KeyCode.RightArrow, KeyCode.Return };
		for (int i = 0; run.app.gamPha == 13 && i < 400; i++)
		{
			run.Press(walk[i % 4], 15);
		}
		Assert.True(run.Until(() => run.app.gamPha == 34, 60));
	}

	// The challenger at 4,1 (from 3,3: up, right, up to face him): talking shows his first page;
	// confirm closes it and his \G 2 starts the scripted battle with its own group (P=50).
	static void Challenge(GameRunner run)
	{
		run.Press(KeyCode.UpArrow, 20);
		run.Press(KeyCode.RightArrow, 20);
		run.Press(KeyCode.UpArrow, 20);
		run.Press(KeyCode.Return, 10);
		Assert.True(run.Until(() => run.app.scr_msg[0] == "scr004_btl0" && run.app.scr_msg_put_cnt == run.app.scr_msg_cnt_max, 200));
		run.Frames(10);
		run.Press(KeyCode.Return, 4);
		Assert.True(run.Until(() => run.app.gamPha == 34, 60));
	}

	// A leader at 1 HP: the challenger's first blow fells him, and the game over asks.
	static void LoseTheChallenge(GameRunner run)
	{
		run.app.scr_hensu[555] = 1;
		run.app.scr_hensu[1276] = 0;
		Challenge(run);
		Fight(run);
		Assert.True(run.Until(() => run.app.gamPha == 39 && run.app.q_active == 1, 60));
	}

	// Attack (command 0) and confirm the target whenever the party is asked, until the battle
	// leaves its fighting phases.
	static void Fight(GameRunner run, int max = 3000)
	{
		Assert.True(run.Until(() =>
		{
			if (run.app.gamPha != 34 || run.app.btl_pha == 8)
			{
				return true;
			}
			if (run.app.btl_pha == 2 || run.app.btl_pha == 7)
			{
				run.Press(KeyCode.Return, 2);
			}
			return false;
		}, max));
	}

	// Battles in the area until the strong group fells the party and the game over asks.
	static void Defeat(GameRunner run)
	{
		for (int n = 0; n < 5; n++)
		{
			Encounter(run, n == 0);
			Fight(run);
			if (run.app.gamPha != 34)
			{
				break;
			}
			run.Frames(40);
			run.Press(KeyCode.Return, 15);
			run.Press(KeyCode.Return, 4);
			Assert.True(run.Until(() => run.app.gamPha == 13, 60));
			run.Frames(10);
		}
		Assert.True(run.Until(() => run.app.gamPha == 39 && run.app.q_active == 1, 30));
	}

	// The game over screen is touched: option i of the two at y 312 + i * 82.
	static void Tap(GameRunner run, int i)
	{
		var pos = new Vector2(480, 640 - (338 + 82 * i));
		Input.SetTouches(new Touch { position = pos, phase = TouchPhase.Began });
		run.Frames(1);
		Input.SetTouches(new Touch { position = pos, phase = TouchPhase.Ended });
		run.Frames(6);
	}

	[Fact]
	public void AWonBattleGrantsExperienceAndGoldAndReturnsToTheMessage()
	{
		var run = GameRunner.InField();
		var app = run.app;
		int gold = (app.scr_hensu[469] & 0xffff) | (app.scr_hensu[470] << 16);
		Challenge(run);
		Assert.Equal(50, app.scr_hensu[478]);
		Assert.False(app.btl_esc_flg);
		Fight(run);
		Assert.Equal(8, app.btl_pha);
		Assert.True(app.btl_chr_hp[0] > 0);
		run.Frames(2);
		// One monster of level 1: its level's 8 exp at 300% (24) and 5 gold, each at the level
		// factor of EmyLvHoseiLateGet (90% here).
		Assert.Equal(21, app.btl_get_exp);
		Assert.Equal(4, app.btl_get_gold);
		Assert.Equal(gold + 4, (app.scr_hensu[469] & 0xffff) | (app.scr_hensu[470] << 16));
		// 21 exp passes the 20 that level 1 needs: level 2 with 1 over.
		Assert.Equal(2, app.scr_hensu[899]);
		Assert.Equal(1, app.scr_hensu[929]);
		run.Frames(40);
		run.Press(KeyCode.Return, 15);
		run.Press(KeyCode.Return, 4);
		Assert.True(run.Until(() => app.gamPha == 13, 60));
		Assert.False(app.battle_flg);
		// The message goes on after the battle, and confirm closes it (no battle effect is left
		// holding it).
		Assert.True(run.Until(() => app.scr_msg[0] == "scr004_btl1" && app.scr_msg_put_cnt == app.scr_msg_cnt_max, 200));
		Assert.Equal(0, app.scr_hensu[437]);
		run.Frames(10);
		run.Press(KeyCode.Return, 10);
		Assert.Equal(0, app.scr_msg_wait);
	}

	[Fact]
	public void AFallenPartyReachesGameOverAndGivingUpReturnsToTheTitle()
	{
		var run = GameRunner.InField();
		var app = run.app;
		Defeat(run);
		// Behind the sign-in check (scr_flg[29]) the groups below 50 are scaled up: the first
		// group met fells the party.
		Assert.Equal(1, app.scr_hensu[478]);
		Assert.Equal(0, app.btl_chr_hp[0]);
		// Option 1 gives up: touched once to pick it (it is preselected, so once confirms), then
		// "yes" on the question that follows. It is held while a first finger lifts elsewhere,
		// which releases nothing on it.
		var off = new Touch { fingerId = 0, position = new Vector2(10, 630), phase = TouchPhase.Began };
		var on = new Touch { fingerId = 1, position = new Vector2(480, 640 - (338 + 82)), phase = TouchPhase.Began };
		Input.SetTouches(off, on);
		run.Frames(1);
		off.phase = TouchPhase.Ended;
		on.phase = TouchPhase.Stationary;
		Input.SetTouches(off, on);
		run.Frames(1);
		for (int i = 0; i < 6; i++)
		{
			Input.SetTouches(on);
			run.Frames(1);
		}
		Assert.NotEqual(3, app.q_active2);
		on.phase = TouchPhase.Ended;
		Input.SetTouches(on);
		run.Frames(6);
		Assert.Equal(3, app.q_active2);
		Tap(run, 0);
		Tap(run, 0);
		Assert.True(run.Until(() => app.gamPha == 7, 120));
	}

	[Fact]
	public void TheScriptedBattleCanBeLost()
	{
		var run = GameRunner.InField();
		var app = run.app;
		LoseTheChallenge(run);
		Assert.Equal(0, app.btl_chr_hp[0]);
	}

	[Fact]
	public void ARevivalItemRetriesTheBattle()
	{
		var run = GameRunner.InField();
		var app = run.app;
		// Item 379 is the revival item the game over asks about (carried count at scr_flg[649]).
		app.scr_flg[600 + 379 - 330] = 1;
		Defeat(run);
		Tap(run, 0);
		Tap(run, 0);
		Assert.Equal(1, app.q_active2);
		Tap(run, 0);
		Tap(run, 0);
		Assert.True(run.Until(() => app.gamPha == 49, 60));
		Assert.True(run.Until(() => app.gamPha == 34, 30));
		Assert.Equal(app.btl_chr_hp_max[0], app.btl_chr_hp[0]);
		Assert.Equal(0, app.scr_flg[600 + 379 - 330]);
	}

	// The premium points (two words, kakin_hensu[0] and [1]); a new install starts with 800.
	static int Points(GameRunner run) { return (run.app.kakin_hensu[0] & 0xffff) | (run.app.kakin_hensu[1] << 16); }

	[Fact]
	public void ReviveWithPointsRetriesTheBattleAndChargesThemOnTheWayBack()
	{
		var run = GameRunner.InField();
		var app = run.app;
		Assert.Equal(800, Points(run));
		// No revival item.
		LoseTheChallenge(run);
		// "Revive" without the item asks about the points (question 2); yes retries the battle
		// with the party whole.
		Tap(run, 0);
		Tap(run, 0);
		Assert.Equal(2, app.q_active2);
		Tap(run, 0);
		Tap(run, 0);
		Assert.True(run.Until(() => app.gamPha == 49, 60));
		Assert.True(run.Until(() => app.gamPha == 34, 30));
		Assert.Equal(app.btl_chr_hp_max[0], app.btl_chr_hp[0]);
		Assert.Equal(800, Points(run));
		// Won this time: back on the map the price (10) is paid.
		Fight(run);
		Assert.Equal(8, app.btl_pha);
		run.Frames(40);
		run.Press(KeyCode.Return, 15);
		run.Press(KeyCode.Return, 4);
		Assert.True(run.Until(() => app.gamPha == 13, 60));
		Assert.Equal(790, Points(run));
		Assert.Equal(0, app.scr_flg[198]);
		// The map's fade runs out before the test ends (the effect buffers are static, shared with
		// the next test's game).
		run.Frames(10);
	}

	[Fact]
	public void ReviveIsRefusedWithoutTheItemOrThePoints()
	{
		var run = GameRunner.InField();
		var app = run.app;
		// 5 points, under the price (10); no revival item.
		app.kakin_hensu[0] = 5;
		LoseTheChallenge(run);
		// Confirming "revive" does nothing; giving up still answers.
		Tap(run, 0);
		Tap(run, 0);
		Assert.Equal(0, app.q_active2);
		Tap(run, 1);
		Tap(run, 1);
		Assert.Equal(3, app.q_active2);
		Assert.Equal(5, Points(run));
	}

	[Fact]
	public void GuardIsACommandAndHalvesTheNextHit()
	{
		var run = GameRunner.InField();
		var app = run.app;
		Challenge(run);
		// One attack, then guard (after the two skills): the command list follows btl_com_tbl.
		Assert.True(run.Until(() => app.btl_pha == 2, 600));
		run.Press(KeyCode.Return, 2);
		run.Press(KeyCode.Return, 2);
		Assert.True(run.Until(() => app.btl_pha == 2, 600));
		Assert.Equal(5, app.btl_com_csr_max);
		Assert.Equal(6, app.btl_com_kind[3]);
		Assert.Equal(4, app.btl_com_kind[4]);
		for (int i = 0; i < 3; i++)
		{
			run.Press(KeyCode.DownArrow, 4);
		}
		int hp = app.btl_chr_hp[0];
		run.Press(KeyCode.Return, 2);
		Assert.Equal(1, app.btl_chr_flg[0] & 1);
		Assert.True(run.Until(() => app.btl_pha == 2, 600));
		// The monster's blow, power squared over defence (5 unguarded), is halved by the guard
		// (btl_damage_get); the guard ends at the leader's next turn.
		Assert.Equal(app.btl_chr_str[1] * app.btl_chr_str[1] / app.btl_chr_def[0] / 2, hp - app.btl_chr_hp[0]);
		Assert.Equal(0, app.btl_chr_flg[0] & 1);
	}

	[Fact]
	public void ARandomBattleIsFledWithTheBackKeyAndWithZ()
	{
		var run = GameRunner.InField();
		var app = run.app;
		// 45 of item 391 make every random battle a first strike (r = 10 + 2 per item), so the
		// party is asked before the scaled-up monster moves.
		app.scr_flg[600 + 391 - 330] = 45;
		Encounter(run);
		Assert.True(app.btl_esc_flg);
		Assert.True(run.Until(() => app.btl_pha == 2, 200));
		run.Press(KeyCode.Escape, 4);
		Assert.Equal(10, app.btl_pha);
		Assert.Equal(0, app.game_end_flg);
		Assert.True(run.Until(() => app.gamPha == 13, 200));
		run.Frames(20);
		Encounter(run, false);
		Assert.True(run.Until(() => app.btl_pha == 2, 200));
		run.Press(KeyCode.Z, 4);
		Assert.Equal(10, app.btl_pha);
		Assert.True(run.Until(() => app.gamPha == 13, 200));
		// The map's fade runs out before the test ends (the effect buffers are static).
		run.Frames(10);
	}

	[Fact]
	public void TheItemCommandHealsAndUsesTheItemUp()
	{
		var run = GameRunner.InField();
		var app = run.app;
		// One of item 0, the heal (carried count at scr_flg[720]).
		app.scr_flg[720] = 1;
		Challenge(run);
		Assert.True(run.Until(() => app.btl_pha == 2, 600));
		// Attack, the two skills, the item, guard, auto.
		Assert.Equal(6, app.btl_com_csr_max);
		Assert.Equal(3, app.btl_com_kind[3]);
		int hp = app.btl_chr_hp[0];
		Assert.True(hp < app.btl_chr_hp_max[0]);
		run.Press(KeyCode.DownArrow, 4);
		run.Press(KeyCode.DownArrow, 4);
		run.Press(KeyCode.DownArrow, 4);
		run.Press(KeyCode.Return, 4);
		Assert.Equal(6, app.btl_pha);
		run.Press(KeyCode.Return, 4);
		Assert.True(run.Until(() => app.btl_pha == 5, 200));
		Assert.Equal(System.Math.Min(hp + 30, app.btl_chr_hp_max[0]), app.btl_chr_hp[0]);
		Assert.Equal(0, app.scr_flg[720]);
	}

	[Fact]
	public void ANormalAttackDealsPowerSquaredOverDefence()
	{
		var run = GameRunner.InField();
		var app = run.app;
		Challenge(run);
		Assert.True(run.Until(() => app.btl_pha == 2, 600));
		int hp = app.btl_chr_hp[1];
		int expect = app.btl_chr_str[0] * app.btl_chr_str[0] / app.btl_chr_def[1];
		run.Press(KeyCode.Return, 2);
		run.Press(KeyCode.Return, 2);
		Assert.True(run.Until(() => app.btl_pha == 5 || app.btl_pha == 8, 200));
		// Below 10 the damage has no spread; a miss or a critical would show as 0 or 1.5 times.
		Assert.Equal(expect, hp - app.btl_chr_hp[1]);
	}

	// An effect whose particle still plays keeps its count (req_efe_idx); it ends once played.
	[Fact]
	public void AnEffectEndsOnlyOnceItsParticleHasPlayed()
	{
		var run = GameRunner.InField();
		Resources.Load<GameObject>("efe/ef001").AddComponent<ParticleSystem>();
		gameSystem.req_efe_idx = 1;
		typeof(gameSystem).GetMethod("efe_particle_set_sub", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(run.game, new object[] { 1, 0f, 0f, 0f, 0f, 0f, 1f, 0f, Vector3.zero, Vector3.zero, "", 0, false });
		run.Frames(3);
		Assert.Equal(1, gameSystem.req_efe_idx);
		Object.FindObjectOfType<ParticleEnd>().GetComponent<ParticleSystem>().Stop();
		run.Frames(1);
		Assert.Equal(0, gameSystem.req_efe_idx);
	}
}
