using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The player's combat (PlayerAttack, the player's arrow, Mastery) against AIFollow enemies in a level.</summary>
public class CombatTests : GameTest
{
	static Animation PlayerAnim { get { return GameObject.FindWithTag("Player").animation; } }

	static int Frame(string clip) { return GameObject.Find(clip).GetComponent<MovieClipBehaviour>().movieClip.getCurrentFrame(); }

	[Fact]
	public void SwordTapsHitTheFirstTargetInFrontAQuarterSecondLaterAndScoreByTheMultiplier()
	{
		StorageManager.Set("damageUpgradeLVL", 2);
		AIFollow behind = null, high = null, near = null, far = null;
		PlayerAttack player = CombatKit.Load("Level 2", () =>
		{
			behind = CombatKit.Enemy("bandit_1", -2);
			high = CombatKit.Enemy("bandit_1", 2, -0.4f);
			near = CombatKit.Enemy("bandit_2", 3, -2, e => e.hitPoints = 4);
			far = CombatKit.Enemy("banditthug_1", 5.2f, -2, e => e.hitPoints = 20);
		});
		CombatKit.Tap(CombatKit.OnScreen("Button2"));
		Assert.True(PlayerAnim.IsPlaying("lightAttack"));
		Engine.Run(0.2f);
		Assert.Equal(0, near.hits);
		Engine.Run(0.1f);
		Assert.Equal(new[] { 0, 0, 2, 0 }, new[] { behind.hits, high.hits, near.hits, far.hits });
		Assert.Equal(1, player.GetCurrentScore());

		Engine.Run(0.5f);
		Scene.PressKey(KeyCode.JoystickButton1);
		Assert.True(PlayerAnim.IsPlaying("heavyAttack"));
		Engine.Run(0.3f);
		Assert.Equal(4, near.hits);
		Assert.Equal(1 + 2 + 200 * 2, player.GetCurrentScore());
		Assert.Equal(1, player.num_kills);
		Assert.Equal(1, player.GetComponent<PlayerMovement>().num_kills);

		player.StartCoroutine(player.GetHit(true));
		Engine.Run(0.5f);
		player.transform.position = new Vector3(1, -2, 0);
		for (int i = 0; i < 6; i++)
		{
			Scene.PressKey(KeyCode.Z);
			Engine.Run(0.5f);
		}
		Assert.Equal(12, far.hits);
		Assert.Equal(403 + 1 + 2 + 3 + 4 + 5 + 5, player.GetCurrentScore());
	}

	static readonly string[] attacks = { "lightAttack", "doubleHit", "heavyAttack", "chopThrust", "overheadChop", "doubleSlash",
		"tripleThreat", "chopThrustHack", "leapingUppercut", "jumpingAttack", "LLLcombo" };

	/// <summary>Presses each key (L light, H heavy) 0.3 s apart and gives the attacks that played, in order.</summary>
	static List<string> Swing(string keys)
	{
		List<string> played = new List<string>();
		string last = null;
		for (int i = 0; i < keys.Length + 4; i++)
		{
			if (i < keys.Length) Scene.PressKey(keys[i] == 'L' ? KeyCode.Z : KeyCode.JoystickButton1);
			for (int f = 0; f < 18; f++)
			{
				string now = System.Array.Find(attacks, PlayerAnim.IsPlaying);
				if (now != null && now != last) played.Add(now);
				last = now;
				Engine.Frame();
			}
		}
		return played;
	}

	[Theory]
	[InlineData("HL", "chopThrust", true, 2, false)]
	[InlineData("LH", "overheadChop", true, 2, false)]
	[InlineData("HH", "doubleSlash", true, 2, true)]
	[InlineData("LLH", "tripleThreat", true, 5.5f, true)]
	[InlineData("HLH", "chopThrustHack", true, 2, true)]
	[InlineData("LHL", "leapingUppercut", true, 2, true)]
	[InlineData("HHL", "jumpingAttack", true, 2, true)]
	[InlineData("LLL", "LLLcombo", true, 2, true)]
	[InlineData("HLH", "chopThrustHack", false, 2, false)]
	public void CombosPlayOnlyWhenUnlockedAndFinishersKnockBack(string keys, string combo, bool unlocked, float at, bool knockback)
	{
		if (unlocked) Mastery.UnlockCombo(combo);
		AIFollow enemy = null;
		CombatKit.Load("Level 2", () => enemy = CombatKit.Enemy("bandit_1", at, -2, e => e.hitPoints = 20));
		List<string> played = Swing(keys);
		Assert.Equal(unlocked, played.Contains(combo));
		Assert.Equal(keys.Length, played.Count);
		Assert.Equal(knockback, enemy.transform.position.x > at + 2.5f);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void HoldingAttackOrBlockBlocksAndEnemyHitsAreCancelledWhileItPlays(bool blockButton)
	{
		AIFollow enemy = null;
		CombatKit.Load("Level 1", () => enemy = CombatKit.Enemy("bandit_1", 1.5f));
		Input.mousePosition = CombatKit.OnScreen("Button2");
		Input.SetButton("Block", blockButton);
		Input.SetMouseButton(0, !blockButton);
		Engine.Run(0.3f);
		Assert.Equal(blockButton, PlayerAnim.IsPlaying("block"));
		Engine.Run(1f);
		Assert.True(PlayerAnim.IsPlaying("block"));
		enemy.SendMessage("DoPlayerHit");
		Engine.Run(0.5f);
		Assert.Equal(1, Frame("UsagiHealth"));

		Input.SetButton("Block", false);
		Input.SetMouseButton(0, false);
		Engine.Run(0.5f);
		Assert.False(PlayerAnim.IsPlaying("block"));
		enemy.SendMessage("DoPlayerHit");
		Engine.Run(0.5f);
		Assert.Equal(3, Frame("UsagiHealth"));
	}

	[Fact]
	public void AFullMeterPowersAnAttackOnEveryEnemyInReachAndCCyclesTheUnlockedOnes()
	{
		Mastery.UnlockCombo("powerattack1");
		Mastery.UnlockCombo("powerattack3");
		StorageManager.Set("CurrentPowerAttack", 1);
		List<AIFollow> enemies = new List<AIFollow>();
		PlayerAttack player = CombatKit.Load("Level 2", () =>
		{
			foreach (Vector2 at in new[] { new Vector2(2, -2), new Vector2(5.3f, -2), new Vector2(3, 1), new Vector2(5.8f, -2), new Vector2(-2, -2) })
				enemies.Add(CombatKit.Enemy("bandit_1", at.x, at.y, e => e.hitPoints = 10));
		});
		Assert.Equal(100, Frame("PowerMeter"));
		CombatKit.Press(new Vector3(100, 700));
		Assert.True(PlayerAnim.IsPlaying("powerattack1"));
		Engine.Run(0.3f);
		Assert.Equal(new[] { 1, 1, 1, 0, 0 }, enemies.ConvertAll(e => e.hits));
		Assert.Equal(15, Frame("PowerMeter"));

		Scene.PressKey(KeyCode.C);
		Assert.Equal(3, StorageManager.Get("CurrentPowerAttack"));
		player.SetCurrentPowerAttack(5);
		player.SetCurrentPowerAttack(2);
		Assert.True(Logged("ERROR: invalid power attack: 5"));
		Engine.Run(1.5f);
		Scene.PressKey(KeyCode.V);
		Assert.False(PlayerAnim.IsPlaying("powerattack3"));
		player.GivePowerLevel(100f);
		Scene.PressKey(KeyCode.V);
		Assert.True(PlayerAnim.IsPlaying("powerattack3"));
	}

	[Theory]
	[InlineData("Level 2", 800f, 305f, false)]
	[InlineData("Level 4", 705f, 400f, true)]
	public void ABowSwipeShootsTheArrowAtTheFirstFittingEnemyOncePerSecond(string level, float upX, float upY, bool up)
	{
		StorageManager.Set("HasBow", 1);
		AIFollow enemy = null;
		HanyaBossAI hanya = null;
		CombatKit.Load(level, () =>
		{
			enemy = CombatKit.Enemy("bandit_1", 4, up ? 1.3f : -1.5f, e => e.is_flying = up);
			CombatKit.Enemy("bandit_2", 2, -1.5f, e => e.is_flying = !up);
			GameObject boss = Scene.Make("hanya");
			boss.transform.parent = Scene.Make("Wave 5").transform;
			hanya = boss.AddComponent<HanyaBossAI>();
			hanya.enabled = false;
		});
		Engine.Run(0.5f);
		Vector3 from = new Vector3(700, 300), to = new Vector3(upX, upY);
		System.Reflection.FieldInfo arrowTimer = typeof(HanyaBossAI).GetField("checkArrowUsage", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		CombatKit.Press(from, 0.1f, to);
		Assert.True(PlayerAnim.IsPlaying(up ? "shootArrowUp" : "shootArrowStraight"));
		Engine.Run(0.6f);
		Assert.Equal(1, enemy.hits);
		Assert.Equal(!up, (bool)arrowTimer.GetValue(hanya));
		CombatKit.Press(from, 0.1f, to);
		Engine.Run(0.6f);
		Assert.Equal(1, enemy.hits);
		CombatKit.Press(from, 0.1f, to);
		Engine.Run(0.6f);
		Assert.Equal(2, enemy.hits);
	}

	class DeathProbe : MonoBehaviour
	{
		public bool died;
		void DoDeath() { died = true; }
	}

	[Theory]
	[InlineData("Level 3", 170)]
	[InlineData("Level 99", 200)]
	public void HealthComesFromLevelAndUpgradeAndAtZeroThePlayerFallsAndLoses(string level, int max)
	{
		StorageManager.Set("healthUpgradeLVL", 2);
		PlayerAttack player = CombatKit.Load(level);
		DeathProbe probe = player.gameObject.AddComponent<DeathProbe>();
		Assert.Equal(max, player.max_health);
		Assert.Equal(max == 200, Logged("logPageView: /evrivik/play"));
		for (int i = 1; i < max / 2; i++) player.ReduceHealth();
		player.StartCoroutine(player.GetHit(true));
		Assert.Equal(50, Frame("UsagiHealth"));
		Assert.Equal(max / 2, StorageManager.Get("PlayerHealth"));
		player.GiveHealth(max);
		Assert.Equal(1, Frame("UsagiHealth"));

		for (int i = 1; i < max; i++) player.ReduceHealth();
		player.StartCoroutine(player.GetHit(true));
		Assert.True(player.IsDead() && probe.died && PlayerAnim.IsPlaying("fallDown"));
		Assert.Equal(100, Frame("UsagiHealth"));
		Engine.Run(4.1f);
		Assert.Null(GameObject.Find("DefeatScreen"));
		Engine.Run(0.3f);
		Assert.NotNull(GameObject.Find("DefeatScreen"));
		Assert.Equal("main music", GameObject.FindWithTag("MCP").audio.clip.name);
	}

	[Fact]
	public void KillsCountAndEachClearedWaveIsSavedAndLevel1WavesUnlockSpinJumpAndThePowerAttack()
	{
		StorageManager.Set("damageUpgradeLVL", 4);
		List<AIFollow> enemies = new List<AIFollow>();
		PlayerAttack player = CombatKit.Load("Level 1", () =>
		{
			foreach (int wave in new[] { 0, 0, 2, 3 })
				enemies.Add(CombatKit.Enemy("bandit_1", 2 + enemies.Count * 0.5f, -2, e => e.enemy_count = wave));
		});
		UIContainer ui = GameObject.FindWithTag("UI").GetComponent<UIContainer>();
		System.Func<int, string> kill = n =>
		{
			Scene.PressKey(KeyCode.Z);
			Engine.Run(0.5f);
			Assert.Equal(n, player.num_kills);
			return GameObject.Find("UnlockNameText") == null ? null : Text("UnlockNameText");
		};
		Assert.Null(kill(1));
		Assert.Equal(0, StorageManager.Get("NumKills"));
		Assert.Null(kill(2));
		Assert.Equal(2, StorageManager.Get("NumKills"));
		Assert.Equal("You have unlocked a new combo!", kill(3));
		Assert.Equal(1, Mastery.IsComboUnlocked("spinJump"));
		ui.HandlePause(false, eUIScreens.POWER_ATTACK_UNLOCK);
		Assert.Equal("You have unlocked a power attack!", kill(4));
		Assert.Equal(1, Mastery.IsComboUnlocked("powerattack1"));
		Assert.Equal(1, StorageManager.Get("CurrentPowerAttack"));
		ui.HandlePause(false, eUIScreens.POWER_ATTACK_UNLOCK);
		Scene.PressKey(KeyCode.V);
		Engine.Run(0.3f);
		Assert.True(PlayerAnim.IsPlaying("powerattack1"));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void AClickOnAKnockedOutCompanionOrThePadButtonRevivesIt(bool pad)
	{
		AIFollow gen = null;
		CombatKit.Load("Level 2", () => gen = CombatKit.Enemy("gen", -3, -2, null, "Companion"));
		gen.hits = gen.hitPoints;
		Engine.Run(1f);
		Assert.True(gen.already_dead);
		Assert.NotNull(GameObject.Find("ReviveScroll"));
		if (pad) Scene.PressKey(KeyCode.JoystickButton6);
		else Scene.Click(gen.gameObject);
		Assert.Equal(0, gen.hits);
		Assert.False(gen.already_dead);
		Assert.Null(GameObject.Find("ReviveScroll"));
	}

	[Fact]
	public void TheGrasscutterGlowsOnAFullMeterWithFullHealthAndFullDamageToTheShadowDemon()
	{
		StorageManager.Set("damageUpgradeLVL", 10);
		AIFollow demon = null;
		PlayerAttack player = CombatKit.Load("Level 13", () =>
		{
			for (int i = 1; i <= 4; i++) Scene.Make("Skull" + i, "Untagged", -50, -2).AddComponent<Skull>().is_active = false;
			demon = CombatKit.Enemy("shadowdemon-2", 2, -2, e => e.hitPoints = 30);
		});
		ParticleSystem flame = GameObject.Find("InnerFlame").particleSystem;
		Assert.False(flame.enableEmission);
		player.UseGrasscutter();
		Assert.Equal("grasscutter", player.transform.Find("unifiedMesh").renderer.material.name);
		for (int i = 0; i < 100; i++) player.ReduceHealth();
		player.StartCoroutine(player.GetHit(true));
		Assert.Equal(46, Frame("UsagiHealth"));

		List<int> hits = new List<int>();
		for (int i = 0; i < 21; i++)
		{
			// A retreat keeps this demon out of reach until its next move, which this one, standing still, never makes.
			demon.dont_attack = false;
			Scene.PressKey(KeyCode.Z);
			Engine.Run(0.5f);
			hits.Add(demon.hits);
			if (i == 7) Assert.Equal("retreating", demon.state);
		}
		Assert.Equal(new[] { 2, 4, 6, 8, 10, 12, 14, 8, 10, 12, 14, 16, 18, 14, 16, 18, 20, 22, 18, 20, 26 }, hits);
		Assert.True(flame.enableEmission);
		Assert.Equal(1, Frame("UsagiHealth"));
		Engine.Run(30f);
		Assert.False(flame.enableEmission);
	}
}
