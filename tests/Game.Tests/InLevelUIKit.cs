// The host's content for a level's UI: the prefabs UIContainer.Start instantiates by Resources.Load
// ("_MCP", "UISharedInGame", "Black Panels", "UIScreens", "GUIDebug") holding the children it looks up,
// and a level scene with the camera, the UI object, the player and enemies. The art is missing:
// buttons are boxes with blank movie clips on the UI layer, laid out in front of the camera.
using pumpkin.display;
using UnityEngine;

/// <summary>
/// Builds the prefabs that UIContainer's start-up instantiates and the level it starts in, with the
/// buttons and texts looked up by name.
/// </summary>
public static class InLevelUIKit
{
	/// <summary>
	/// Every Child and Button is put on this layer.
	/// </summary>
	public const int UILayer = 8;
	/// <summary>
	/// UIScreens takes screens by index, so order matters: s[0] is MainPauseScreen, s[3]
	/// SupportScreen, s[8] BowAndArrowScreen and s[11] CombosScreen; PlayScreen and UnlocksScreen
	/// get no children.
	/// </summary>
	public static readonly string[] Screens = { "MainPauseScreen", "BuyUpgradesScreen", "PlayScreen", "SupportScreen", "DefeatScreen",
		"VictoryScreen", "HelpScreen", "UnlocksScreen", "BowAndArrowScreen", "PowerAttackSelectScreen", "AttackUnlockInGameScreen",
		"CombosScreen", "UnlockCodeScreen" };
	/// <summary>
	/// Each element becomes a child of CombosScreen, holding its own "&lt;name&gt;Text" child.
	/// </summary>
	public static readonly string[] ComboElements = { "OverheadChop", "TripleHit", "ChopThrust", "DoubleSlash", "ChopThrustHack",
		"TripleThreat", "LeapingUppercut", "JumpingAttack" };
	/// <summary>
	/// Each clip is added at 0.8 s to the player and to both UI copies.
	/// </summary>
	static readonly string[] usagiClips = { "idle", "lightAttack", "heavyAttack", "doubleHit", "doubleSlash", "spinJump", "LLLcombo",
		"overheadChop", "chopThrust", "chopThrustHack", "tripleThreat", "leapingUppercut", "jumpingAttack",
		"powerattack1", "powerattack2", "powerattack3", "powerattack4", "shootArrowStraight", "shootArrowUp" };

	/// <summary>Registers the prefabs and loads the level scene; runs a few frames so Start has finished.</summary>
	public static UIContainer Level(string sceneName, bool mcpInScene = false)
	{
		// Prefabs are registered before the scene loads, because the UI's start-up instantiates
		// them from Resources.
		RegisterPrefabs();
		Engine.RegisterScene(sceneName, () => BuildLevel(mcpInScene));
		Engine.LoadScene(sceneName);
		Engine.Run(0.1f);
		return GameObject.FindWithTag("UI").GetComponent<UIContainer>();
	}

	static void BuildLevel(bool mcpInScene)
	{
		// With mcpInScene, MCP and GUIDebug exist before the UI starts; tests expect one of each
		// either way.
		if (mcpInScene)
		{
			Object.Instantiate(Resources.Load("_MCP"));
			Object.Instantiate(Resources.Load("GUIDebug"));
		}
		Scene.MainCamera();
		GameObject ui = Scene.Make("UI", "UI", 0, 0);
		ui.AddComponent<UIContainer>();
		// The level's controls and enemies are off, as a cutscene leaves them (CutsceneManager.PauseGameplay).
		GameObject player = Scene.Make("Usagi", "Player", 0, -2);
		UsagiClips(player);
		Scene.Make("arrow").AddComponent<Projectile>();
		// Added disabled, so a resume that enables them shows in the checks.
		player.AddComponent<PlayerAttack>().enabled = false;
		player.AddComponent<PlayerMovement>().enabled = false;
		Scene.Make("unifiedMesh").transform.parent = player.transform;
		// Only bandit_2 has ignore_pause_toggle, so after a resume its AIFollow stays off while
		// bandit_1's is turned on.
		Enemy("bandit_1", false);
		Enemy("bandit_2", true);
	}

	static void Enemy(string name, bool ignoresPause)
	{
		GameObject enemy = Scene.Make(name, "Enemy", 10, -2);
		enemy.AddComponent<Animation>().AddClip("walk", 1f);
		// Left playing so that pausing can be seen stopping it.
		enemy.animation.Play("walk");
		AIFollow ai = enemy.AddComponent<AIFollow>();
		ai.enabled = false;
		ai.ignore_pause_toggle = ignoresPause;
	}

	/// <summary>The "_MCP" prefab that scripts load when they find no MCP in the scene.</summary>
	public static MCP McpPrefab()
	{
		GameObject mcp = Prefab("_MCP");
		// Tagged so that FindWithTag("MCP") finds the instance.
		mcp.tag = "MCP";
		mcp.AddComponent<MogaInput>();
		mcp.AddComponent<AudioSource>();
		return mcp.AddComponent<MCP>();
	}

	static void RegisterPrefabs()
	{
		MCP script = McpPrefab();
		script.mainMusicClip = new AudioClip { name = "main music", length = 60 };
		script.bossMusicClip = new AudioClip { name = "boss music", length = 60 };

		Prefab("GUIDebug").AddComponent<GUIDebug>();
		Prefab("Black Panels");
		Hud(Prefab("UISharedInGame"));
		UIScreens(Prefab("UIScreens"));
	}

	static GameObject Prefab(string name)
	{
		GameObject prefab = Engine.CreatePrefab(name);
		// Only GUIDebug is tagged, so FindGameObjectsWithTag can count its instances.
		if (name == "GUIDebug") prefab.tag = name;
		Engine.RegisterAsset(name, prefab);
		return prefab;
	}

	static void Hud(GameObject hud)
	{
		GameObject uiCamera = Child(hud, "UICamera", false);
		uiCamera.AddComponent<Camera>();
		// Ten units in front of the buttons at z 0.
		uiCamera.transform.position = new Vector3(0, 0, -10);
		foreach (string name in new[] { "UsagiHealth", "BossHealth", "BossHealth1", "NavArrow", "RyoMeter", "RyoText", "PowerMeter" })
			Child(hud, name);
		Child(hud, "Button1").tag = "Button1";
		Child(hud, "Button2").tag = "Button2";
		Child(hud, "GameController").tag = "GameController";
		// Button tags it "UIButton"; PauseButton is set back to "Untagged" afterwards.
		Button(hud, "PauseButton", -6, 4).tag = "Untagged";
		// Kept without a movie clip; its ReviveScroll drives the art and text children.
		GameObject scroll = Child(hud, "ReviveScroll", false);
		scroll.AddComponent<ReviveScroll>();
		Child(scroll, "ReviveScrollArt");
		Child(scroll, "ReviveScrollText");
	}

	static void UIScreens(GameObject root)
	{
		foreach (string name in new[] { "pointer", "arrowPointerLeft", "arrowPointerRight", "circlePointer", "squarePointer" })
			Child(root, name, false);
		GameObject[] s = new GameObject[Screens.Length];
		for (int i = 0; i < Screens.Length; i++) s[i] = Child(root, Screens[i], false);

		Buttons(s[0], "ResumeButton", "HelpButton", "SupportButton", "PowerAttack01Button", "PowerAttack02Button",
			"PowerAttack03Button", "PowerAttack04Button", "BackToMapButtonMain");
		Child(s[0], "MissionNameText");
		foreach (string name in new[] { "RyoStoreText", "CurrentDamageValueText", "CurrentHealthValueText", "CurrentArmorValueText",
			"DamageUpgradeMeter", "HealthUpgradeMeter", "ArmorUpgradeMeter" })
			Child(s[1], name);
		Buttons(s[3], "SupportBackButton", "AboutButton", "NewsletterButton", "SuggestionButton", "RateButton");
		Buttons(s[4], "PlayAgainButton", "PurchaseUpgradesButton", "BackToMapButtonDefeat");
		Child(s[4], "RyoValueUITextDefeat");
		Buttons(s[5], "MapButton", "NextLevelButton");
		foreach (string name in new[] { "RyoValueUITextVictory", "TotalScoreValue", "NextMasteryText", "NextMasteryValue", "Mastery_01", "Mastery_02", "Mastery_03" })
			Child(s[5], name);
		Buttons(s[6], "BackButtonHelp", "CombosButton");
		foreach (string name in new[] { "BGGameStick", "BGTouch", "BGMogaPro", "BGMogaPocket" })
			Child(s[6], name, false);

		Buttons(s[8], "ExitBtn", "ExitArrowHelpButton");
		foreach (string name in new[] { "Reward", "ControlHintText", "HowToUseContentText", "ThumbBowArrow", "arrowUI" })
			Child(s[8], name);
		UsagiClips(Child(s[8], "usagi BowArrow", false));

		Buttons(s[9], "PAB_1", "PAB_2", "PAB_3", "PAB_4");
		Buttons(s[10], "UnlockOkButton");
		foreach (string name in new[] { "UnlockNameText", "ToUseText", "PowerMeterButton", "ButtonRB", "ButtonY", "ThumbAttackUnlock",
			"MoreCombosPlay", "Light_01", "Light_02", "Light_03", "Heavy_01", "Heavy_02", "Heavy_03" })
			Child(s[10], name);
		UsagiClips(Child(s[10], "usagi UI", false));

		Buttons(s[11], "CombosBackButton", "BowButton");
		foreach (string name in ComboElements) Child(Child(s[11], name), name + "Text");
		Buttons(s[12], "UnlockCodeOkButton");
	}

	static void UsagiClips(GameObject usagi)
	{
		Animation anim = usagi.AddComponent<Animation>();
		foreach (string clip in usagiClips) anim.AddClip(clip, 0.8f);
	}

	/// <summary>A screen's buttons in a row across the middle of the view.</summary>
	static void Buttons(GameObject screen, params string[] names)
	{
		// Buttons step 2.2 across and alternate rows: names 0, 1 and 2 land at (-7, -1), (-4.8,
		// 0.5) and (-2.6, -1), so the 2-wide boxes never overlap.
		for (int i = 0; i < names.Length; i++) Button(screen, names[i], -7 + 2.2f * i, (i % 2) * 1.5f - 1);
	}

	static GameObject Button(GameObject parent, string name, float x, float y)
	{
		GameObject go = Child(parent, name);
		go.transform.position = new Vector3(x, y, 0);
		go.tag = "UIButton";
		go.layer = UILayer;
		go.AddComponent<BoxCollider>().size = new Vector3(2, 1, 0.1f);
		return go;
	}

	static GameObject Child(GameObject parent, string name, bool clip = true)
	{
		// Made directly, not through Scene.Make, so it keeps the default tag.
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.layer = UILayer;
		if (clip) go.AddComponent<MovieClipBehaviour>();
		return go;
	}

	public static void Click(string name)
	{
		Scene.Click(GameObject.Find(name));
		// Running 0.2 s lets the click's effects happen before the next check.
		Engine.Run(0.2f);
	}

	/// <summary>
	/// A hidden object counts as not shown, since Find does not return it.
	/// </summary>
	public static bool Shown(string name) { return GameObject.Find(name) != null; }

	public static MovieClip Clip(string name) { return GameObject.Find(name).GetComponent<MovieClipBehaviour>().movieClip; }
}
