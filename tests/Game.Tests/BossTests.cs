/*
 * Each test builds a boss level through BossKit (scene, shared objects, player, then the boss with
 * its clips), sets the boss's public fields before the first frame, then drives time with
 * Engine.Run and Engine.Frame and checks positions, playing clips, the player's stored health and
 * counts of spawned objects. BossKit.Level reloads the scene each time, so BossKit.bossBar,
 * secondBossBar and mcp always belong to the current test's level. Three helpers at the end do the
 * checking: Ever polls frame by frame, Near allows 0.6 units of drift, and NoFaults fails on any
 * logged exception.
 */
using UnityEngine;
using Xunit;

/// <summary>The bosses: each one's own cycle, how it hurts the player and how the player's hits hurt it.</summary>
public class BossTests : GameTest
{
	const string Level = "Level 1-3 Boss";

	[Fact]
	public void SimpleBossWakesWalksInKnocksThePlayerDownAndDiesToFrontEnd()
	{
		PlayerAttack player = BossKit.Level(Level, 0);
		SimpleBossAI boss = BossKit.Boss<SimpleBossAI>("bandit_boss", 15, 0, "idle walk attack1 death");
		// With is_active off, the boss is expected to hold x 15 while the player is at 0. Moving
		// the player to 7 is what starts the walk-in.
		boss.is_active = false;
		boss.is_boss = true;
		boss.restart_when_dead = true;
		Engine.Run(0.5f);
		Assert.Equal(15, boss.transform.position.x, 1);
		player.transform.position = new Vector3(7, 0, 0);
		Engine.Run(0.5f);
		Assert.True(boss.animation.IsPlaying("walk"));
		Engine.Run(3f);
		// After the walk-in the boss should stand 9 to 10.1 units out, which is two to three units
		// from the player at 7, with its bar shown and the camera widened.
		Assert.InRange(boss.transform.position.x, 9, 10.1);
		Assert.True(BossKit.bossBar.active);
		Assert.True(Camera.main.orthographicSize > 6);
		Assert.True(player.animation.IsPlaying("fallDown"));
		Assert.True(BossKit.Health() < 100);

		// Three strikes, each followed by 0.3 s, use up the boss's default hit points here. The
		// next checks then follow the dead boss off the field and back to the FrontEnd scene.
		for (int i = 0; i < 3; i++) BossKit.Strike(player, boss);
		Assert.True(boss.already_dead);
		Engine.Run(2f);
		Assert.Equal(-999, boss.transform.position.x);
		Assert.True(BossKit.Count("coin(Clone)") > 0);
		// The FrontEnd scene is expected 4.1 s after the kill (2 s plus 2.1 s).
		Engine.Run(2.1f);
		Assert.Equal("FrontEnd", Application.loadedLevelName);
		NoFaults();
	}

	[Fact]
	public void ABossKilledInLevel3ScoresTheLevelSquaredTimes200()
	{
		PlayerAttack player = BossKit.Level("Level 3-3 Boss", 0);
		SimpleBossAI boss = BossKit.Boss<SimpleBossAI>("bandit_boss", 2, 0, "idle walk attack1 death");
		boss.is_boss = true;
		Engine.Frame();
		int score = EnemyKit.Get<int>(player, "current_score");
		// With hitPoints 1 the single strike kills. For level 3 the expected gain is 1 plus 200 ×
		// 3² = 1 + 1800 = 1801 over the score read before.
		boss.hitPoints = 1;
		BossKit.Strike(player, boss);
		Assert.True(boss.already_dead);
		Assert.Equal(score + 1 + 200 * 9, EnemyKit.Get<int>(player, "current_score"));
	}

	/// <summary>
	/// Columns are is_boss, is_melee, name, whether the player steps away after the swing starts,
	/// and the result. For ranged rows the result is the name of the projectile GameObject that
	/// should fire; for melee rows it is the clip the player should show, or "" for no hit.
	/// </summary>
	[Theory]
	[InlineData(false, true, "bandit_x", false, "flinch")]
	[InlineData(true, true, "bandit_x", true, "")]
	[InlineData(false, false, "bandit_x", false, "arrow")]
	[InlineData(false, false, "neko_1", false, "ThrowingStar")]
	public void SimpleBossFlinchesThePlayerOnlyInReachOrShootsItsArrowOrStar(bool boss, bool melee, string name, bool stepAway, string result)
	{
		PlayerAttack player = BossKit.Level(Level, 7);
		SimpleBossAI ai = BossKit.Boss<SimpleBossAI>(name, 15, 0, "idle walk attack1 attack4 death");
		ai.is_active = false;
		ai.is_boss = boss;
		ai.is_melee = melee;
		// Ever waits up to 3 s (180 frames) for any attack clip. Stepping away only after that
		// checks that reach is judged when the blow lands, not when it starts.
		Assert.True(Ever(() => ai.anm.StartsWith("attack"), 3));
		if (stepAway) player.transform.position = new Vector3(-5, 0, 0);
		if (!melee)
		{
			Projectile shot = GameObject.Find(result).GetComponent<Projectile>();
			Assert.True(Ever(() => shot.is_attacking, 1.5f));
		}
		else
		{
			Engine.Run(0.6f);
			Assert.Equal(result == "flinch", player.animation.IsPlaying("flinch"));
			Assert.False(player.animation.IsPlaying("fallDown"));
			// A hit in reach costs exactly 1 health (100 to 99) and only flinches, with no
			// knock-down. The stepped-away row keeps all 100.
			Assert.Equal(result == "" ? 100 : 99, BossKit.Health());
		}
		NoFaults();
	}

	[Fact]
	public void AssassinLeapsBetweenItsPointsFightsBetweenLeapsAndUsesTheSecondBar()
	{
		// Player and boss share y -3.7094, so they start on one row. The z of 6 set next places
		// the boss on the depth its leap points use.
		PlayerAttack player = BossKit.Level(Level, -2, -3.7094f);
		AIFollow boss = BossKit.Boss<AssassinBossAI>("assassin", 6, -3.7094f, "idle walk leap attack1 death");
		boss.transform.position = new Vector3(6, -3.7094f, 6);
		boss.transform.localScale = new Vector3(-1, 1, 1);
		boss.is_active = false;
		boss.is_boss = true;
		boss.attack_distance = 2.5f;
		boss.y_attack_range = 0.5f;
		Engine.Run(3f);
		Assert.InRange(boss.transform.position.x, -1.3f, -0.2f);
		Assert.True(BossKit.secondBossBar.active);
		// The leap-in attack is expected to cost 9 health, leaving 91.
		Assert.Equal(91, BossKit.Health());
		player.transform.position = new Vector3(4, -3.7094f, 0);
		Engine.Run(0.2f);
		// Moving the player to the boss's right should turn it from scale -1 to 1 within 0.2 s.
		Assert.Equal(1, boss.transform.localScale.x);
		player.transform.position = new Vector3(-7, -1.00843f, 0);
		Engine.Run(3f);
		Near(new Vector3(-5.5f, -1, 6), boss.transform.position);
		Assert.True(boss.animation.IsPlaying("attack1"));

		// With 2 hit points, the two strikes kill. The test then expects the main music back and
		// 15 coins dropped, and FrontEnd 4.4 s after the kill.
		boss.hitPoints = 2;
		player.transform.position = new Vector3(-20, -1, 0);
		for (int i = 0; i < 2; i++) BossKit.Strike(player, boss);
		Engine.Run(3.4f);
		Assert.Equal(BossKit.mcp.mainMusicClip, BossKit.mcp.audio.clip);
		Assert.Equal(15, BossKit.Count("coin(Clone)"));
		Engine.Run(1f);
		Assert.Equal("FrontEnd", Application.loadedLevelName);
		NoFaults();
	}

	[Fact]
	public void NueAttacksShortLeapsToThePlayerIsStunnedAndCannotBeHitMidLeap()
	{
		PlayerAttack player = BossKit.Level(Level, 4);
		NueBossAI nue = Nue();
		Engine.Run(1.5f);
		Assert.Equal(NueBossAI.eNueStates.SHORT_ATTACK, nue.nueState);
		Assert.Contains(nue.anm, new[] { "attack2", "attack3" });
		player.transform.position = Vector3.zero;
		Engine.Run(2.57f);
		Assert.Equal(NueBossAI.eNueStates.LONG_ATTACK, nue.nueState);
		Assert.True(nue.isLeaping);
		// hitWhite objects count the hit flashes. A strike that lands mid-leap must add none,
		// while the same strike once Nue is stunned adds exactly one.
		int flashes = BossKit.Count("hitWhite");
		BossKit.Strike(player, nue);
		Assert.Equal(flashes, BossKit.Count("hitWhite"));
		Engine.Run(0.5f);
		Assert.Equal(NueBossAI.eNueStates.STUNNED, nue.nueState);
		// The stun should leave Nue within half a unit to the right of the player at 0, with the
		// player knocked down to 91 health.
		Assert.InRange(nue.transform.position.x, 0, 0.5f);
		Assert.True(player.animation.IsPlaying("fallDown"));
		Assert.Equal(91, BossKit.Health());
		BossKit.Strike(player, nue);
		Assert.Equal(flashes + 1, BossKit.Count("hitWhite"));
		Engine.Run(0.5f);
		Assert.Equal(NueBossAI.eNueStates.IDLE, nue.nueState);
		NoFaults();
	}

	[Fact]
	public void AFinishingStrikeNueRefusesMidLeapCountsNothingAndTheNextKillsIt()
	{
		PlayerAttack player = BossKit.Level(Level, 0);
		NueBossAI nue = Nue();
		nue.hitPoints = 1;
		Assert.True(Ever(() => nue.isLeaping, 3));
		BossKit.Strike(player, nue);
		// A killing strike mid-leap is refused entirely. The hit count stays 0 and hit points stay
		// at 1, so the strike after the stun is the one that kills.
		Assert.Equal(0, nue.hits);
		Assert.True(Ever(() => nue.nueState == NueBossAI.eNueStates.STUNNED, 1));
		player.transform.position = new Vector3(-20, 0, 0);
		BossKit.Strike(player, nue);
		Assert.True(nue.already_dead);
		Engine.Run(4.5f);
		Assert.Equal("FrontEnd", Application.loadedLevelName);
		NoFaults();
	}

	[Fact]
	public void RoninApproachesLungesWithAttack4AttacksInReachAndBlocksSomeHits()
	{
		PlayerAttack player = BossKit.Level(Level, -3);
		RoninBossAI ronin = BossKit.Boss<RoninBossAI>("ronin_1", 8, 0, "idle walk attack1 attack4 block death");
		ronin.is_active = false;
		ronin.is_boss = true;
		ronin.attack_distance = 2.5f;
		Engine.Run(0.5f);
		// The Ronin is expected not to move from x 8, to three decimals, while the player is at
		// -3.
		Assert.Equal(8, ronin.transform.position.x, 3);
		player.transform.position = Vector3.zero;
		Engine.Run(1.5f);
		Assert.Equal("attack4", ronin.anm);
		Assert.True(BossKit.bossBar.active);
		Engine.Run(0.5f);
		Assert.True(player.animation.IsPlaying("fallDown"));
		// The attack4 lunge knocks the player down for 8 health, leaving 92.
		Assert.Equal(92, BossKit.Health());
		Engine.Run(3f);
		Assert.InRange(ronin.transform.position.x, 0, 2.5f);
		Assert.Equal("attack1", ronin.attack_anim);

		// Each strike must either show the block clip or add a flash, never both or neither.
		// flashes is re-read after every strike so that each check compares against the previous
		// total.
		int blocks = 0, flashes = BossKit.Count("hitWhite");
		for (int i = 0; i < 8; i++)
		{
			BossKit.Strike(player, ronin);
			bool blocked = ronin.anm == "block", flashed = BossKit.Count("hitWhite") > flashes;
			Assert.NotEqual(blocked, flashed);
			if (blocked) blocks++;
			flashes = BossKit.Count("hitWhite");
			Engine.Run(1f);
		}
		// Of 8 strikes 1 s apart, between 1 and 4 should be blocked.
		Assert.InRange(blocks, 1, 4);
		NoFaults();
	}

	[Fact]
	public void TreeAttacksEveryFewSecondsRaisesATentacleAndEveryThirdHitForcesAttack2()
	{
		PlayerAttack player = BossKit.Level(Level, 1);
		TreeBoss tree = BossKit.Boss<TreeBoss>("tree", 5, 0, "idle2 attack1 attack2 attack3 death");
		// The tree faces left (scale -1) toward the player at 1. The tentacle sits between them at
		// 2.5, hidden until the tree's attack3 raises it.
		tree.numberOfAttacks = 3;
		tree.attack_distance = 4;
		tree.is_boss = true;
		tree.transform.localScale = new Vector3(-1, 1, 1);
		TreeTentacle tentacle = BossKit.Boss<TreeTentacle>("treetentacle", 2.5f, 0, "idle rise descend flinch attack1 attack2 death");
		tentacle.numberOfAttacks = 2;
		tentacle.attack_distance = 3;
		tentacle.y_attack_range = 1;
		tentacle.hit_anim = "flinch";
		Renderer tentacleMesh = tentacle.transform.Find("unifiedMesh").renderer;
		Engine.Run(1.9f);
		Assert.Equal("simmering", tree.state);
		Assert.False(tentacleMesh.enabled);
		Assert.Equal(BossKit.mcp.bossMusicClip, BossKit.mcp.audio.clip);
		Engine.Run(1.5f);
		Assert.Equal("idle2", tree.anm);
		Assert.True(player.animation.IsPlaying("fallDown"));
		// The tree's first attack costs 8 health (100 to 92). The tentacle's attack takes 5 more,
		// to 87.
		Assert.Equal(92, BossKit.Health());
		Engine.Run(2.2f);
		Assert.Equal("attack3", tree.anm);
		Assert.Equal("appearing", tentacle.state);
		Assert.True(tentacleMesh.enabled);
		Engine.Run(1.8f);
		Assert.Equal(87, BossKit.Health());

		BossKit.Strike(player, tree);
		BossKit.Strike(player, tree);
		// Two strikes keep the tree simmering; the third forces the attacking state and attack2.
		Assert.Equal("simmering", tree.state);
		BossKit.Strike(player, tree);
		Assert.Equal("attacking", tree.state);
		Assert.True(tree.animation.IsPlaying("attack2"));

		BossKit.Strike(player, tentacle);
		Assert.Equal("flinching", tentacle.state);
		Assert.True(tentacle.animation.IsPlaying("flinch"));
		Engine.Run(2.2f);
		Assert.Equal("simmering", tentacle.state);
		// After its flinch the tentacle sinks back, hides its mesh and sets dont_attack.
		Assert.True(tentacle.dont_attack);
		Assert.False(tentacleMesh.enabled);
		NoFaults();
	}

	[Fact]
	public void MizuchiSurfacesWithItsTailAttacksDivesAndTailHitsHurtTheHead()
	{
		// The head starts at 55 and the tail at 58, both submerged at y -3. After 2 s the
		// still-hidden head should have moved under the player at 57.5, marked by one bubbles
		// object.
		PlayerAttack player = BossKit.Level(Level, 57.5f, -0.5097165f);
		string clips = "idle rise descend flinch talk attack1 attack2 attack3 death";
		MizuchiHead head = BossKit.Boss<MizuchiHead>("mizuchi", 55, -3, clips);
		MizuchiTail tail = BossKit.Boss<MizuchiTail>("mizuchitail", 58, -3, clips);
		head.is_boss = true;
		head.numberOfAttacks = 3;
		head.attack_distance = 3;
		tail.numberOfAttacks = 2;
		head.hit_anim = tail.hit_anim = "flinch";
		Renderer headMesh = head.transform.Find("unifiedMesh").renderer;
		Engine.Run(2f);
		Assert.Equal(1, BossKit.Count("bubbles"));
		Assert.False(headMesh.enabled);
		Near(new Vector3(57.82f, -0.51f, 0), head.transform.position);
		Engine.Run(1.5f);
		Assert.Equal("rise", head.anm);
		Assert.True(headMesh.enabled && tail.transform.Find("unifiedMesh").renderer.enabled);
		Assert.NotEqual(head.transform.position, tail.transform.position);
		// Both parts surface apart from each other, and two splashBig objects are expected.
		Assert.Equal(2, BossKit.Count("splashBig"));
		Engine.Run(1.2f);
		Assert.StartsWith("attack", head.anm);
		Assert.True(BossKit.Health() < 100);

		// Striking the tail counts as a hit on the head: head.hits becomes 1 and the head plays
		// flinch.
		BossKit.Strike(player, tail);
		Engine.Run(0.3f);
		Assert.Equal(1, head.hits);
		Assert.Equal("flinch", head.anm);
		Engine.Run(3f);
		Assert.Equal("descend", head.anm);
		Assert.False(headMesh.enabled);
		NoFaults();
	}

	[Fact]
	public void JeiFightsAsAnEnemyAndIsPushedBackWhileHurt()
	{
		PlayerAttack player = BossKit.Level(Level, 0, -2);
		JeiBossAI jei = BossKit.Boss<JeiBossAI>("jei-1", 8, -2, "idle walk hit attack1 attack2 attack3 death");
		jei.is_boss = true;
		jei.is_active = false;
		jei.hit_anim = "hit";
		jei.numberOfAttacks = 3;
		jei.attack_distance = 3;
		Engine.Run(2f);
		Assert.StartsWith("attack", jei.anm);
		Assert.True(BossKit.Health() < 100);
		// Scale -1 means Jei faces left, toward the player at 0.
		Assert.Equal(-1, jei.transform.localScale.x);
		float x = jei.transform.position.x;
		BossKit.Strike(player, jei);
		Engine.Run(0.7f);
		Assert.Equal(1, jei.hits);
		// The hurt push-back should carry Jei 3.5 to 4.5 units to the right within 0.7 s.
		Assert.InRange(jei.transform.position.x - x, 3.5f, 4.5f);
		NoFaults();
	}

	/// <summary>
	/// The two ledges differ only in x, about 16.7 units apart.
	/// </summary>
	static readonly Vector3 topLeft = new Vector3(0.86401f, 0.54457f, 5.92426f), topRight = new Vector3(17.557f, 0.54457f, 5.92426f);

	/// <summary>Hanya as its scene holds it: its clips, flame effect and sound source; it walks in 5 units to its first ledge.</summary>
	static HanyaBossAI Hanya(Vector3 ledge)
	{
		// In BossKit's clip syntax, jump lasts 1.2 s and hit 0.5 s; every other clip lasts 1 s.
		HanyaBossAI hanya = BossKit.Boss<HanyaBossAI>("Hanya", ledge.x + 5, ledge.y, "idle walk jump=1.2 hit=0.5 attack1 attack2 attack3 attack3_2 attack4 attack4_2 death");
		hanya.transform.position = ledge + new Vector3(5, 0, 0);
		hanya.is_active = false;
		hanya.is_boss = true;
		hanya.hit_anim = "hit";
		hanya.attack_distance = 3;
		hanya.flameVFX = Scene.Make("flame");
		hanya.flameVFX.transform.parent = hanya.transform;
		hanya.sfxAudioSource = hanya.gameObject.AddComponent<AudioSource>();
		hanya.hanyaAudioClips = new[] { new AudioClip(), new AudioClip() };
		return hanya;
	}

	[Fact]
	public void HanyaShootsFromItsLedgesLeapsEverySixSecondsAndFightsOnTheGroundBetweenThreeHits()
	{
		PlayerAttack player = BossKit.Level(Level, 3, -3.45543f);
		HanyaBossAI hanya = Hanya(topLeft);
		Projectile arrow = GameObject.Find("arrowHanya").GetComponent<Projectile>();
		Engine.Run(1.6f);
		Near(topLeft, hanya.transform.position);
		// From the left ledge Hanya fires arrowHanya downward.
		Assert.True(arrow.is_attacking && arrow.shoot_down);
		Engine.Run(4.7f);
		// The jump is expected about 6.3 s in. A strike during it must not count, and 0.4 s later
		// Hanya should be near the other ledge.
		Assert.Equal("jump", hanya.anm);
		BossKit.Strike(player, hanya);
		Assert.Equal(0, hanya.hits);
		Engine.Run(0.4f);
		Near(topRight, hanya.transform.position);

		for (int i = 0; i < 3; i++) BossKit.Strike(player, hanya);
		// Three strikes bring Hanya down to melee on the ground at y about -3.45. Three more send
		// it back up, this time to the left ledge.
		Assert.True(hanya.is_melee);
		int health = BossKit.Health();
		Engine.Run(5f);
		Assert.InRange(hanya.transform.position.y, -3.5f, -3.4f);
		Assert.True(BossKit.Health() < health);
		for (int i = 0; i < 3; i++) BossKit.Strike(player, hanya);
		Assert.False(hanya.is_melee);
		Engine.Run(1.5f);
		Near(topLeft, hanya.transform.position);
		NoFaults();
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void HanyaShowsTheBowHelpAfterAMinuteUnlessTheBowWasUsed(bool shotArrow)
	{
		UIContainer ui = InLevelUIKit.Level(Level, true);
		// These are the projectiles that BossKit.Level makes for the other tests.
		foreach (string name in new[] { "ThrowingStar", "arrowHanya" }) Scene.Make(name).AddComponent<Projectile>();
		HanyaBossAI hanya = Hanya(topRight);
		Engine.Run(30f);
		// StopArrowTimer at the 30 s mark marks the bow as used. Without it, after 60.5 s the bow
		// help screen shows, the UI pauses and Hanya is disabled.
		if (shotArrow) hanya.StopArrowTimer();
		Engine.Run(30.5f);
		Assert.Equal(!shotArrow, InLevelUIKit.Shown("BowAndArrowScreen"));
		Assert.Equal(!shotArrow, ui.IsPaused());
		Assert.Equal(shotArrow, hanya.enabled);
		NoFaults();
	}

	static NueBossAI Nue()
	{
		NueBossAI nue = BossKit.Boss<NueBossAI>("nue", 10, 0, "idle attack1 attack2 attack3 attack4 attack5 stun death");
		nue.attack1_sound = nue.attack2_sound = nue.attack4_sound = new AudioClip { length = 0.5f };
		nue.is_boss = true;
		return nue;
	}

	/// <summary>
	/// The failure message carries the actual position, because the assertion alone reports only
	/// true or false.
	/// </summary>
	static void Near(Vector3 want, Vector3 got) { Assert.True(Vector3.Distance(want, got) < 0.6f, "at " + got); }

	static bool Ever(System.Func<bool> condition, float seconds)
	{
		// A second counts as 60 frames, so Ever(c, 3) polls at most 180 frames and stops at the
		// first frame where c holds. The final call also reports a condition that became true on
		// the last frame.
		for (int i = 0; i < seconds * 60 && !condition(); i++) Engine.Frame();
		return condition();
	}

	/// <summary>
	/// Any engine log line that starts with "Exception" fails the test, even when every other
	/// assertion passed.
	/// </summary>
	static void NoFaults() { Assert.DoesNotContain(Engine.log, l => l.StartsWith("Exception")); }
}
