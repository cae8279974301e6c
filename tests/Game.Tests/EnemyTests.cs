using UnityEngine;
using Xunit;
using static EnemyKit;

/// <summary>Enemies and the world: AIFollow and its parts, projectiles, bombs, skulls, breakables, drops, the summoner and effects.</summary>
public class EnemyTests : GameTest
{
	[Fact]
	public void StatsComeFromTheFileByTrimmedNameAndMission()
	{
		Level();
		AIFollow bandit = Enemy("bandit_1a", 20);
		Assert.Equal(3, bandit.hitPoints);
		Assert.Equal(3, Get<int>(bandit, "coin_drop"));
		Assert.Equal(0.5f, Get<float>(bandit, "coin_drop_odds"));
		Assert.Equal(4, Get<int>(bandit, "damage"));
		// An unknown name still spawns but logs a missing-stats warning.
		Enemy("nobody_1", 20);
		Assert.True(Logged("Warning: nobody_1 does not have base stats!"));
	}

	[Theory]
	[InlineData("Level 1", "obakemono_1", 15, 7)]
	[InlineData("Level 2", "yokaibird", 3, 4)]
	[InlineData("Level 5-1 Deep Forest", "yokaibird", 2, 8)]
	public void NameOverridesAndMissionMultipliersApply(string scene, string name, int hitPoints, int damage)
	{
		Level(scene);
		AIFollow enemy = Enemy(name, 20);
		Assert.Equal(hitPoints, enemy.hitPoints);
		Assert.Equal(damage, Get<int>(enemy, "damage"));
	}

	[Fact]
	public void AnEnemyWaitsForThePlayerWalksInAndAttacks()
	{
		PlayerAttack player = Level();
		AIFollow bandit = Enemy("bandit_1a", 12);
		Engine.Run(1);
		Assert.Equal(12f, bandit.transform.position.x);
		player.transform.position = new Vector3(4, -2, 0);
		bool attacked = false;
		for (int i = 0; i < 300 && !attacked; i++)
		{
			Engine.Frame();
			attacked = bandit.animation.IsPlaying("attack1");
		}
		Assert.True(attacked);
		// The bandit attacks from 1.5 to 4 units in front of the player rather than walking into
		// it.
		Assert.InRange(bandit.transform.position.x - player.transform.position.x, 1.5f, 4f);
	}

	[Fact]
	public void EnemiesKeepToTheGroundBand()
	{
		PlayerAttack player = Level();
		player.transform.position = new Vector3(0, 1, 0);
		AIFollow bandit = Enemy("bandit_1a", 3.2f, -2, e => e.on_screen_move = 0);
		Engine.Run(3);
		// Starting at y -2 with the player at y 1, the enemy settles at -0.32, the edge of the
		// band it may walk in.
		Assert.Equal(-0.32f, bandit.transform.position.y, 3);
	}

	[Fact]
	public void WavesWaitForTheKillCountAndOppositeEnemiesEnterFromTheirSide()
	{
		PlayerAttack player = Level();
		AIFollow wave = Enemy("bandit_1a", 8, -2, e => e.enemy_count = 1);
		AIFollow behind = Enemy("bandit_1b", -8, -2, e => e.isOppositeEnemy = true);
		Engine.Run(2);
		Assert.Equal(8f, wave.transform.position.x);
		// The opposite enemy is held at y -102, 100 below its spawn y of -2, until the wave's kill
		// count is met.
		Assert.Equal(-102f, behind.transform.position.y);
		player.num_kills = 1;
		player.transform.position = new Vector3(2, -2, 0);
		Engine.Run(2);
		Assert.True(wave.transform.position.x < 7);
		Assert.Equal(-2f, behind.transform.position.y);
		Assert.True(behind.transform.position.x > -7);
	}

	[Fact]
	public void OnlyTheTwoMeleeEnemiesNearestTheTargetEngage()
	{
		Level();
		AIFollow[] bandits = { Enemy("bandit_1a", 7), Enemy("bandit_1b", 8), Enemy("bandit_2a", 8.9f) };
		bool[] attacked = new bool[3];
		for (int i = 0; i < 180; i++)
		{
			Engine.Frame();
			for (int b = 0; b < 3; b++) attacked[b] |= bandits[b].animation.IsPlaying("attack1");
		}
		// Bandits at 7 and 8 are the two nearest and engage. The one at 8.9 must stay idle for all
		// 180 frames.
		Assert.Equal(new[] { true, true, false }, attacked);
		Assert.Equal("idle", bandits[2].anm);
	}

	/// <summary>Runs frames until the enemy has started and finished one attack clip.</summary>
	static void OneAttack(AIFollow enemy, string clip)
	{
		// The first loop waits for the clip to start and the second for it to end. Each is capped
		// at 600 frames so a clip that never plays fails the test rather than hanging it.
		for (int i = 0; i < 600 && !enemy.animation.IsPlaying(clip); i++) Engine.Frame();
		for (int i = 0; i < 600 && enemy.animation.IsPlaying(clip); i++) Engine.Frame();
	}

	[Theory]
	[InlineData("bandit_1a", 1, "", 3, "flinch")]
	[InlineData("bandit_1", 1, "", 3, "flinch")]
	[InlineData("armoredbandit_2", 2, "", 5, "fallDown")]
	[InlineData("bandit_1a", 1, "block", 0, "block")]
	[InlineData("bandit_1a", 1, "spinJump", 0, "spinJump")]
	public void AMeleeHitLandsOncePerAttackUnlessCancelled(string name, int attack, string guard, int lost, string reaction)
	{
		PlayerAttack player = Level();
		AIFollow enemy = Enemy(name, 3.2f, -2, e => { e.on_screen_move = 0; e.temp_attack_num = attack; });
		if (guard != "")
		{
			// Looping keeps the guard clip playing through the whole enemy attack. A one-shot
			// guard could end before the hit lands.
			player.animation[guard].wrapMode = WrapMode.Loop;
			player.animation.Play(guard);
		}
		// One frame lets setup finish before the starting health is read.
		Engine.Frame();
		int health = Health(player);
		OneAttack(enemy, "attack" + attack);
		Assert.Equal(health - lost, Health(player));
		Assert.True(player.animation.IsPlaying(reaction));
	}

	[Fact]
	public void ARangedEnemysArrowHitsThePlayerAndParks()
	{
		PlayerAttack player = Level();
		AIFollow archer = Enemy("bandit_2a", 3.2f, -2, e => { e.on_screen_move = 0; e.is_melee = false; });
		Projectile arrow = GameObject.Find("arrow").GetComponent<Projectile>();
		Engine.Frame();
		int health = Health(player);
		bool flew = false;
		// Keep stepping until the arrow has been seen flying and has stopped attacking. It is then
		// parked at y -99.
		for (int i = 0; i < 300 && (!flew || arrow.is_attacking); i++)
		{
			Engine.Frame();
			flew |= arrow.is_attacking;
		}
		Assert.True(flew);
		Assert.True(Health(player) < health);
		Assert.True(player.animation.IsPlaying("flinch"));
		Assert.Equal(-99f, arrow.transform.position.y);
	}

	[Theory]
	[InlineData(false, 1)]
	[InlineData(true, 15)]
	public void AKillingHitDiesDropsCoinsHidesAndReturnsToFrontEnd(bool boss, int piles)
	{
		StorageManager.Set("damageUpgradeLVL", 14);
		PlayerAttack player = Level();
		Drops();
		AudioClip ouch = new AudioClip();
		AIFollow bandit = Enemy("obakemono_1", 3.2f, -2, e => { e.on_screen_move = 0; e.is_boss = boss; e.get_hit_sound = ouch; });
		Engine.Run(0.6f);
		player.HitEnemy(bandit.gameObject, bandit, false, false, false);
		Engine.Run(0.3f);
		// With damageUpgradeLVL 14, one hit does 8 against obakemono_1's 15 hit points from Level
		// 1, so the second hit kills: 8 + 8 = 16 ≥ 15.
		Assert.Equal(8, bandit.hits);
		Assert.True(bandit.animation.IsPlaying("hit"));
		Assert.Same(ouch, bandit.GetComponent<AudioSource>().lastOneShot);
		player.HitEnemy(bandit.gameObject, bandit, false, false, false);
		Engine.Run(0.3f);
		Assert.True(bandit.already_dead);
		Assert.True(bandit.animation.IsPlaying("death"));
		Assert.Equal("Untagged", bandit.tag);
		Engine.Run(0.8f);
		Assert.NotNull(GameObject.Find("bubble(Clone)"));
		Engine.Run(2f);
		// A boss drops 15 coin piles and an ordinary enemy drops 1.
		Assert.Equal(piles, GameObject.FindGameObjectsWithTag("Coin").Length);
		Assert.Equal(-999f, bandit.transform.position.x);
		Assert.False(bandit.transform.Find("unifiedMesh").renderer.enabled);
		Engine.Run(2f);
		Assert.Equal("FrontEnd", Application.loadedLevelName);
		// Returning to FrontEnd clears the stored kill count.
		Assert.Equal(0, StorageManager.Get("NumKills"));
	}

	[Fact]
	public void CoinsBounceInAndFlyToTheRyoMeterWhenNearOrAfterFiveSeconds()
	{
		Level();
		Pickups pickups = Drops();
		Engine.Frame();
		pickups.Drop("coin", new Vector3(0.5f, -2, 0), 4);
		pickups.Drop("coin", new Vector3(6, -2, 0), 7);
		// A dropped coin starts at y 0 whatever its drop height, then bounces in.
		Assert.Equal(0f, GameObject.Find("coin(Clone)").transform.position.y);
		Engine.Run(2.5f);
		// The coin at x 0.5 is within reach and pays its 4 at once. The coin at x 6 flies in only
		// after the five-second timeout, which brings the total to 4 + 7 = 11.
		Assert.Equal(4, StorageManager.Get("ryoAmount"));
		Assert.Single(GameObject.FindGameObjectsWithTag("Coin"));
		Engine.Run(4f);
		Assert.Equal(11, StorageManager.Get("ryoAmount"));
		Assert.Empty(GameObject.FindGameObjectsWithTag("Coin"));
	}

	[Fact]
	public void HealthWithinOneUnitInItsFirst15SecondsHealsHalfTheMaximum()
	{
		PlayerAttack player = Level();
		Pickups pickups = Drops();
		Engine.Frame();
		for (int i = 0; i < 70; i++) player.ReduceHealth();
		pickups.Drop("health", new Vector3(0, -2, 0), 1);
		pickups.Drop("health", new Vector3(8, -2, 0), 1);
		Engine.Run(1.5f);
		Assert.Equal(80, Health(player));
		Engine.Run(14);
		player.transform.position = new Vector3(8, -2, 0);
		Engine.Run(1);
		// The second pack at x 8 was out of reach during its first 15 seconds and is gone by now,
		// so health stays 80.
		Assert.Equal(80, Health(player));
		Assert.Null(GameObject.Find("health(Clone)"));
	}

	[Theory]
	[InlineData(eBombType.BOOM)]
	[InlineData(eBombType.STALAC)]
	public void BombsAndStalactitesFallHitOnceShakeTheCameraAndGo(eBombType type)
	{
		PlayerAttack player = Level();
		GameObject prefab = Engine.CreatePrefab("rock");
		Clips(prefab, "stalactiteIdle stalactiteWhiteFall");
		prefab.AddComponent<Bomb>().bombType = type;
		Bomb rock = (Bomb)Object.Instantiate(prefab.GetComponent<Bomb>(), new Vector3(1, 4.54f, 0), Quaternion.identity);
		Engine.Frame();
		int health = Health(player);
		// The player is hit by the fall once. Health is checked again after another 1.2 seconds to
		// prove there is no second hit.
		rock.Drop(6.54f, 0.75f);
		Engine.Run(0.8f);
		Assert.Equal(health - 1, Health(player));
		Assert.True(player.animation.IsPlaying("fallDown"));
		Assert.True(Get<float>(Camera.main.GetComponent<CameraScroll>(), "shake_amount") > 0.1f);
		Assert.Equal(type == eBombType.BOOM, GameObject.Find("explosion") != null);
		Engine.Run(1.2f);
		// Unity's overloaded == reports a destroyed object as null, so this detects the Destroy
		// where Assert.Null would not.
		Assert.True(rock == null);
		Assert.Equal(health - 1, Health(player));
	}

	[Theory]
	[InlineData("coin", "Level 4-1 Forest", "coin(Clone)")]
	[InlineData("health", "Level 1", "health(Clone)")]
	[InlineData("key", "Level 3-2 Mansion Dojo", "KeyGreen")]
	public void BrokenObjectsDropTheirRewardPlayTheirDestructionAndHide(string reward, string scene, string dropped)
	{
		PlayerAttack player = Level(scene);
		Drops();
		Scene.Make("HitFlash", "Finish", 0, 0);
		Scene.Make("KeyGreen", "Exit Item", 0, 0);
		Scene.Make("Fade").AddComponent<GUITexture>();
		if (reward == "key")
		{
			Cutscenes();
			Camera.main.gameObject.AddComponent<MansionRoom>();
		}
		GameObject barrel = Scene.Make("barrel", "Enemy", 4, -2);
		Clips(barrel, "destruction");
		Child(barrel, "unifiedMesh").AddComponent<MeshRenderer>();
		BreakableObject breakable = barrel.AddComponent<BreakableObject>();
		breakable.reward = reward;
		breakable.hitPoints = 1;
		Engine.Run(0.1f);
		player.HitEnemy(barrel, breakable, false, false, false);
		Engine.Run(0.3f);
		Assert.Equal(4f, GameObject.Find(dropped).transform.position.x);
		Assert.True(barrel.animation.IsPlaying("destruction"));
		// A coin from a broken object in Level 4-1 Forest is worth 8.
		if (reward == "coin") Assert.Equal(8, Get<int>(GameObject.Find(dropped).GetComponent<Pickup>(), "pickupVal"));
		Engine.Run(2.5f);
		// Broken objects are parked at x -9999, whereas dead enemies go to -999.
		Assert.Equal(-9999f, barrel.transform.position.x);
		Assert.False(barrel.transform.Find("unifiedMesh").renderer.enabled);
	}

	[Fact]
	public void TheArcherWaitsForItsKillCountThenWalksUpAndPushesThePlayer()
	{
		PlayerAttack player = Level();
		GameObject go = Scene.Make("archer", "Enemy", 15, -2);
		Clips(go, "Walk Attack1 Die");
		go.AddComponent<Archer>().enemy_count = 1;
		Engine.Run(1);
		Assert.Equal(15f, go.transform.position.x);
		player.num_kills = 1;
		Engine.Run(3);
		// The archer stops short of the player, and its push leaves the player at x -0.5 or less.
		Assert.InRange(go.transform.position.x, 2f, 7.5f);
		Assert.True(go.animation.IsPlaying("Attack1"));
		Assert.True(player.transform.position.x <= -0.5f);
	}

	[Fact]
	public void EffectsPlayByNameAtAPlaceAndAnUnknownNameIsWarnedOf()
	{
		Level();
		SpecialFXManager manager = GameObject.FindWithTag("SpecialFXManagerInGame").GetComponent<SpecialFXManager>();
		Assert.True(manager.StartFX(new Vector3(3, 1, 0), "smokePuff", 270, 0, 0));
		Assert.Equal(new Vector3(3, 1, 0), GameObject.Find("smokePuff").transform.position);
		Assert.False(manager.StartFX(new Vector3(3, 1, 0), "MagicPoof", 270, 0, 0));
		Assert.True(Logged("WARNING: no available special effect named: MagicPoof"));

		GameObject spark = Scene.Make("spark");
		ParticleSystem particles = spark.AddComponent<ParticleSystem>();
		SpecialFX effect = spark.AddComponent<SpecialFX>();
		Engine.Frame();
		// SpecialFX deactivates its object until spawned, and deactivates it again once its
		// particles stop.
		Assert.False(spark.active);
		spark.SetActiveRecursively(true);
		effect.SpawnFX(new Vector3(5, 0, 0));
		Engine.Frame();
		Assert.True(spark.active && particles.isPlaying);
		Assert.Equal(5f, spark.transform.position.x);
		particles.Stop();
		Engine.Frame();
		Assert.False(spark.active);

		manager.hitRed = spark.transform;
		manager.StartFX(Vector3.zero, "hitRed");
		GameObject first = GameObject.Find("hitRed");
		Engine.Frame();
		Assert.False(first.active);
		Assert.True(manager.StartFX(new Vector3(4, 1, 0), "hitRed", 270, 0, 0));
		// A second request for hitRed reuses the same deactivated object and moves it, rather than
		// creating a new one.
		Assert.Same(first, GameObject.Find("hitRed"));
		Assert.Equal(4f, first.transform.position.x);
	}

	[Fact]
	public void AmbientEffectsAppearEveryTenSecondsAtThePlayersBand()
	{
		PlayerAttack player = Level();
		GameObject bats = Engine.CreatePrefab("bats");
		bats.tag = "Ambient";
		RandomVFXDataLoc near = new RandomVFXDataLoc { usagiMaxX = 10, vfxLoc = new Vector3(5, 3, 0) };
		RandomVFXDataLoc far = new RandomVFXDataLoc { usagiMaxX = 30, vfxLoc = new Vector3(25, 3, 0) };
		Scene.Make("Ambience").AddComponent<SpecialFXRandom>().randomVFXData = new[] { new RandomVFXData { vfxGameObject = bats, randomVFXDataLoc = new[] { near, far } } };
		Engine.Run(4.9f);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Ambient"));
		Engine.Run(0.2f);
		// The first ambient effect appears between 4.9 and 5.1 seconds. Each place is picked by
		// the player's x against usagiMaxX, so a player at x 20 passes the limit of 10 and gets
		// the place at 25.
		Assert.Equal(5f, GameObject.FindWithTag("Ambient").transform.position.x);
		player.transform.position = new Vector3(20, -2, 0);
		Engine.Run(10);
		GameObject[] shown = GameObject.FindGameObjectsWithTag("Ambient");
		Assert.Single(shown);
		Assert.Equal(25f, shown[0].transform.position.x);
	}

	[Fact]
	public void AKnockedOutCompanionWaitsForTheReviveThenFightsAgain()
	{
		Level();
		AIFollow bandit = Enemy("bandit_1a", 6, -2, e => e.on_screen_move = 0);
		AIFollow gen = Enemy("gen", 2, -2, e => { e.is_companion = true; e.is_enemy = false; e.on_screen_move = 0; }, "Companion");
		Engine.Run(1);
		gen.hits = gen.hitPoints;
		Engine.Run(2);
		Assert.True(gen.already_dead);
		Assert.NotNull(GameObject.Find("ReviveScroll"));
		// While waiting for the revive, the companion's death clip is held between 0.40 and 0.42
		// of its length.
		Assert.InRange(gen.animation["death"].normalizedTime, 0.4f, 0.42f);
		int hits = bandit.hits;
		// JoystickButton6 is the revive input.
		Scene.PressKey(KeyCode.JoystickButton6);
		Engine.Run(3);
		Assert.False(gen.already_dead);
		Assert.Null(GameObject.Find("ReviveScroll"));
		Assert.True(bandit.hits > hits);
	}

	[Fact]
	public void TheSummonerHitsNearbyCallsUpFourReplacesKillsAndTheTenthStartsTheNextCutscene()
	{
		PlayerAttack player = Level("Level 12-2 Yokai Wall");
		Cutscenes();
		Scene.Make("Summons", "SpecialFXManager", 0, 0).AddComponent<SpecialFXManager>();
		for (int i = 1; i <= 4; i++) Scene.Make("Skull" + i).AddComponent<Skull>();
		GameObject horde = Scene.Make("Horde");
		AIFollow[] undead = new AIFollow[10];
		for (int i = 0; i < 10; i++)
		{
			undead[i] = Enemy("undead", 0, -2, e => { e.isSpawnedEnemy = true; e.restart_when_dead = false; });
			undead[i].transform.parent = horde.transform;
		}
		AIFollow demon = Enemy("shadowdemon-1", 40, -2, e => e.is_boss = true, "Enemy", "idle summon attack3 death");
		// A negative x scale mirrors the demon. The player is then placed at 37, three units from
		// it, to take the nearby hit.
		demon.transform.localScale = new Vector3(-1, 1, 1);
		demon.gameObject.AddComponent<SpawnManager>().objectsToSpawn = horde;
		Engine.Run(0.5f);
		// Spawned enemies start inactive until the summoner calls them up.
		Assert.Empty(System.Array.FindAll(undead, u => u.gameObject.active));
		int health = Health(player);
		player.transform.position = new Vector3(37, -2, 0);
		Engine.Run(0.5f);
		Assert.True(Health(player) < health);
		Assert.True(player.animation.IsPlaying("fallDown"));
		player.transform.position = new Vector3(0, -2, 0);
		Engine.Run(1);
		demon.SendMessage("StartInitialSpawn");
		Engine.Run(1.5f);
		AIFollow[] up = System.Array.FindAll(undead, u => u.gameObject.active);
		Assert.Equal(4, up.Length);
		Assert.InRange(up[0].transform.position.x, 46.7f, 52.1f);
		// The summon asks for MagicPoof, which this manager lacks, so the warning is expected.
		Assert.True(Logged("WARNING: no available special effect named: MagicPoof"));
		for (int kill = 0; kill < 10; kill++)
		{
			AIFollow next = System.Array.Find(undead, u => u.gameObject.active && !u.already_dead);
			next.hits = next.hitPoints;
			// Four seconds per kill leaves time for the death and for a replacement to be called
			// up.
			Engine.Run(4);
		}
		// The tenth kill asks for cutscene 1, which is logged as invalid in this setup.
		Assert.True(Logged("Warning: invalid cutscene: 1"));
		Assert.False(demon.GetComponent<SpawnManager>().enabled);
	}

	[Fact]
	public void AWalkingOgreShakesTheCameraOncePerStomp()
	{
		Level();
		AIFollow ogre = Enemy("ogre", 8, -2, e => e.on_screen_move = 0);
		CameraScroll cam = Camera.main.GetComponent<CameraScroll>();
		bool stomped = false, shookAfter = false;
		for (int i = 0; i < 240; i++)
		{
			Engine.Frame();
			if (ogre.anm != "walk") continue;
			float time = ogre.animation["walk"].time;
			// The walk clip's stomp shakes between 0.6 and 0.8 seconds of clip time. Any shake
			// later in the clip would be a second shake for one stomp.
			stomped |= time > 0.6f && cam.shake_amount > 0;
			shookAfter |= time > 0.8f && cam.shake_amount > 0;
		}
		Assert.True(stomped);
		Assert.False(shookAfter);
	}

	[Theory]
	[InlineData("mogura_1", 7, "surface")]
	[InlineData("kappa", 7, "leap")]
	[InlineData("komoriBoss", 5, "walk")]
	[InlineData("nekoboss", 3.2f, "attack4")]
	[InlineData("nekoboss", 3.2f, "teleport")]
	[InlineData("ogre", 3.2f, "clubidle")]
	[InlineData("lordhebi", 7, "coil")]
	[InlineData("sasuke", 2, "attack6")]
	[InlineData("shadowdemon-2", 3.2f, "attack1")]
	public void CreatureSpecialsRunAsCoded(string name, float x, string clip)
	{
		Level();
		for (int i = 1; i <= 4; i++) Scene.Make("Skull" + i).AddComponent<Skull>();
		GameObject rock = Engine.CreatePrefab("rock");
		rock.AddComponent<Bomb>();
		GameObject fireball = Engine.CreatePrefab("fireball");
		fireball.AddComponent<Projectile>();
		bool companion = name == "sasuke";
		if (companion) Enemy("bandit_1a", 6, -2, e => e.on_screen_move = 0);
		// komoriBoss flies, so it starts at y 1 instead of the ground band.
		AIFollow creature = Enemy(name, x, name == "komoriBoss" ? 1 : -2, e =>
		{
			if (x < 4) e.on_screen_move = 0;
			e.is_companion = companion;
			e.is_enemy = !companion;
			e.is_flying = name == "komoriBoss";
			e.drop_object = e.drop_object2 = rock.transform;
			e.fireball_prefab = fireball;
			// temp_attack_num picks which attack clip each creature uses for its special. A value
			// of 0 leaves the choice to the creature.
			e.temp_attack_num = name == "ogre" ? 3 : clip == "attack4" ? 4 : name == "sasuke" ? 6 : name == "shadowdemon-2" ? 1 : 0;
		}, companion ? "Companion" : "Enemy", "walk idle attack1 attack2 attack3 attack4 attack6 hit death surface dig leap clubidle coil teleport");
		System.Func<bool> special = () => false;
		switch (name)
		{
			case "mogura_1": special = () => GameObject.Find("debrisRockBrownNoStrike") != null; break;
			case "kappa": special = () => GameObject.Find("splash") != null && creature.transform.position.y > -3.9f; break;
			case "komoriBoss": case "ogre": special = () => GameObject.Find("rock(Clone)") != null; break;
			// The teleport is expected to land exactly 3 units from x 0 on either side.
			case "nekoboss" when clip == "teleport": special = () => Mathf.Abs(Mathf.Abs(creature.transform.position.x) - 3) < 0.01f; break;
			case "nekoboss": special = () => System.Array.Exists(Get<Projectile[]>(creature, "throwing_stars_code"), p => p.is_attacking); break;
			case "lordhebi": special = () => creature.transform.localScale.x < 0; break;
			case "sasuke": special = () => GameObject.Find("fireball(Clone)") != null; break;
			case "shadowdemon-2": special = () => GameObject.Find("Skull1").transform.position.y == -99f; break;
		}
		bool played = false, happened = false;
		// The clip and its effect need not show on the same frame. Each is latched once seen,
		// within 1200 frames.
		for (int i = 0; i < 1200 && !(played && happened); i++)
		{
			Engine.Frame();
			played |= creature.animation.IsPlaying(clip);
			happened |= special();
		}
		Assert.True(played, clip);
		Assert.True(happened, name);
	}
}
