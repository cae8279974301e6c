// A fighting level for the player's combat: the MCP, the main camera with its scroll, the in-level HUD
// and screens, the effects manager, the player (PlayerMovement and PlayerAttack, the host's clips) with
// the scene's arrow, and enemies and companions built as the game's prefabs are (fields set before Awake).
using System;
using System.Reflection;
using UnityEngine;

public static class CombatKit
{
	static readonly string[] playerClips = { "idle", "walk", "walkSwordOut", "jump", "flinch", "block", "lightAttack", "doubleHit",
		"LLLcombo", "heavyAttack", "chopThrust", "leapingUppercut", "doubleSlash", "overheadChop", "tripleThreat", "chopThrustHack",
		"jumpingAttack", "shootArrowStraight", "shootArrowUp" };
	static readonly string[] hud = { "UsagiHealth", "BossHealth", "NavArrow", "RyoMeter", "RyoText", "PowerMeter", "pointer",
		"arrowPointerLeft", "arrowPointerRight", "circlePointer", "squarePointer", "RyoStoreText", "CurrentDamageValueText",
		"CurrentHealthValueText", "CurrentArmorValueText", "DamageUpgradeMeter", "HealthUpgradeMeter", "ArmorUpgradeMeter",
		"RyoValueUITextVictory", "TotalScoreValue" };
	static readonly string[] screens = { "MainPauseScreen", "BuyUpgradesScreen", "PlayScreen", "SupportScreen", "DefeatScreen",
		"VictoryScreen", "HelpScreen", "UnlocksScreen", "BowAndArrowScreen", "PowerAttackSelectScreen", "AttackUnlockInGameScreen",
		"CombosScreen", "UnlockCodeScreen" };
	static readonly string[] unlockPopup = { "UnlockNameText", "ToUseText", "PowerMeterButton", "ButtonRB", "ButtonY",
		"ThumbAttackUnlock", "MoreCombosPlay", "Light_01", "Light_02", "Light_03", "Heavy_01", "Heavy_02", "Heavy_03" };

	/// <summary>Loads the level with the given content and runs half a second; gives the player's PlayerAttack.</summary>
	public static PlayerAttack Load(string level, Action content = null)
	{
		Engine.RegisterScene(level, () => { Hud(); Player(); if (content != null) content(); });
		Engine.LoadScene(level);
		Engine.Run(0.5f);
		return GameObject.FindWithTag("Player").GetComponent<PlayerAttack>();
	}

	static GameObject Clip(string name, Transform parent = null)
	{
		GameObject go = Scene.Make(name);
		go.AddComponent<MovieClipBehaviour>();
		if (parent != null) go.transform.parent = parent;
		return go;
	}

	static void Hud()
	{
		MCP script = Scene.Mcp();
		script.mainMusicClip = new AudioClip { name = "main music", length = 60 };
		script.audio.clip = script.bossMusicClip = new AudioClip { name = "level music", length = 60 };
		Scene.MainCamera().gameObject.AddComponent<CameraScroll>().wave_1_kills = 99;
		GameObject uiCamera = Scene.Make("UICamera");
		uiCamera.transform.position = new Vector3(100, 0, -10);
		uiCamera.AddComponent<Camera>();
		Scene.Button("Button1", 102, -3, 0).tag = "Button1";
		Scene.Button("Button2", 104, -3, 0).tag = "Button2";
		Scene.Button("PauseButton", 104, 4, 0);
		Clip("GameController").tag = "GameController";
		foreach (string name in hud) Clip(name);
		foreach (string name in screens) Clip(name);
		Clip("RyoValueUITextDefeat", GameObject.Find("DefeatScreen").transform);
		Transform popup = GameObject.Find("AttackUnlockInGameScreen").transform;
		foreach (string name in unlockPopup) Clip(name, popup);
		Animation preview = Clip("usagi UI", popup).AddComponent<Animation>();
		foreach (string name in new[] { "idle", "spinJump", "powerattack1" }) preview.AddClip(name, 1f);
		GameObject revive = Scene.Make("ReviveScroll");
		revive.AddComponent<ReviveScroll>();
		Clip("ReviveText", revive.transform);
		foreach (string name in new[] { "UISharedInGame", "Black Panels", "UIScreens" }) Engine.RegisterAsset(name, Engine.CreatePrefab(name));
		Scene.Make("UI", "UI", 0, 0).AddComponent<UIContainer>();
		SpecialFXManager fx = Scene.Make("SpecialFX", "SpecialFXManagerInGame", 0, 0).AddComponent<SpecialFXManager>();
		foreach (FieldInfo f in typeof(SpecialFXManager).GetFields())
			if (f.FieldType == typeof(Transform)) f.SetValue(fx, Engine.CreatePrefab(f.Name).transform);
		foreach (string name in new[] { "CFXM_SwordFlame_Blue", "InnerFlame" }) Scene.Make(name).AddComponent<ParticleSystem>();
	}

	static void Player()
	{
		GameObject player = Scene.Make("Usagi", "Player", 0, -2);
		Animation anim = player.AddComponent<Animation>();
		foreach (string name in playerClips) anim.AddClip(name, 0.6f);
		foreach (string name in new[] { "spinJump", "fallDown", "powerattack1", "powerattack2", "powerattack3", "powerattack4" }) anim.AddClip(name, 1.2f);
		Scene.Make("unifiedMesh").transform.parent = player.transform;
		player.transform.Find("unifiedMesh").gameObject.AddComponent<SkinnedMeshRenderer>();
		player.AddComponent<PlayerMovement>();
		player.AddComponent<PlayerAttack>().grasscutter_material = new[] { new Material { name = "grasscutter" } };
		Scene.Make("arrow", "Untagged", 0, -99).AddComponent<Projectile>();
	}

	/// <summary>An idle melee enemy (or, tagged Companion, a companion) facing left, its fields set before it wakes.</summary>
	public static AIFollow Enemy(string name, float x, float y = -2, Action<AIFollow> setup = null, string tag = "Enemy")
	{
		GameObject go = Scene.Make(name, tag, x, y);
		go.SetActive(false);
		go.transform.localScale = new Vector3(-1, 1, 1);
		Animation anim = go.AddComponent<Animation>();
		foreach (string clip in new[] { "idle", "walk", "hit", "death", "attack1" }) anim.AddClip(clip, 0.8f);
		Scene.Make("unifiedMesh").transform.parent = go.transform;
		go.transform.Find("unifiedMesh").gameObject.AddComponent<SkinnedMeshRenderer>();
		go.AddComponent<BoxCollider>().size = new Vector3(2, 3, 1);
		AIFollow ai = go.AddComponent<AIFollow>();
		ai.is_melee = true;
		ai.restart_when_dead = false;
		ai.is_companion = tag == "Companion";
		ai.is_enemy = !ai.is_companion;
		if (setup != null) setup(ai);
		go.SetActive(true);
		return ai;
	}

	/// <summary>Presses the mouse at a screen point, holds it for the given seconds (at least a frame) and releases it there.</summary>
	public static void Press(Vector3 at, float hold = 0, Vector3? release = null)
	{
		Input.mousePosition = at;
		Input.SetMouseButton(0, true);
		Engine.Run(hold);
		Input.mousePosition = release ?? at;
		Input.SetMouseButton(0, false);
		Engine.Frame();
	}

	/// <summary>A finger on the screen point for a frame, lifted the next.</summary>
	public static void Tap(Vector3 at)
	{
		foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Ended })
		{
			Input.touches = new[] { new Touch { position = at, phase = phase } };
			Engine.Frame();
		}
		Input.touches = new Touch[0];
	}

	/// <summary>Where a touch button shows on the screen, through the UI camera.</summary>
	public static Vector3 OnScreen(string tag)
	{
		return GameObject.Find("UICamera").camera.WorldToScreenPoint(GameObject.FindWithTag(tag).transform.position);
	}
}
