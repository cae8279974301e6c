// Scene content for the menu scenes: the objects UsagiFreeAd, EVRIVIKAd and FrontEnd look up, laid out
// in front of the main camera so that clicks reach them. Map buttons stand at z 0, popup buttons at z -1.
using UnityEngine;

public static class MenusKit
{
	public static readonly string[] Arrows = { "Crossroads", "Village", "Mansion", "Forrest", "Deep Forest", "Sanshobo Temple",
		"Mines", "Swamp", "Secret Shrine", "Road To Atsuta", "Atsuta Shrine", "Yokai Hub", "Outside Cave" };

	/// <summary>Starts the game at the title screen (its MCP survives), with the ad scene and the map registered.</summary>
	public static MCP Boot(bool map = true)
	{
		SplashScene.Register();
		Engine.RegisterScene("Usagi Free Ad", FreeAd);
		if (map) Engine.RegisterScene("FrontEnd", Map);
		Engine.LoadScene("Splash");
		Engine.Run(0.2f);
		return GameObject.FindGameObjectWithTag("MCP").GetComponent<MCP>();
	}

	/// <summary>Loads a scene the way the game does and lets its scripts start.</summary>
	public static void Load(string scene)
	{
		Application.LoadLevel(scene);
		Engine.Run(0.3f);
	}

	public static void Click(string name) { Scene.Click(GameObject.Find(name)); Engine.Run(0.3f); }

	/// <summary>The ad and promo screens: a visit and a close button (and the ad's Restore).</summary>
	public static void FreeAd()
	{
		AdButtons();
		Scene.Button("Restore", 0, -3, 0);
		Scene.Make("Ad").AddComponent<UsagiFreeAd>();
	}

	public static void Promo()
	{
		AdButtons();
		Scene.Make("Promo").AddComponent<EVRIVIKAd>();
	}

	static void AdButtons()
	{
		Scene.MainCamera();
		Scene.Button("Go Button", -3, 0, 0);
		Scene.Button("Close Button", 3, 0, 0);
	}

	static GameObject In(GameObject parent, GameObject child)
	{
		child.transform.parent = parent.transform;
		return child;
	}

	static GameObject Ui(GameObject parent, string name, float x, float y)
	{
		GameObject go = Scene.Button(name, x, y, parent == null ? 0 : -1);
		go.tag = "UIButton";
		return parent == null ? go : In(parent, go);
	}

	static GameObject Popup(string name, params string[] texts)
	{
		GameObject screen = Scene.Make(name);
		foreach (string text in texts) In(screen, Scene.Button(text, 0, 4, -1, false));
		return screen;
	}

	/// <summary>The level map: arrows with labels, map buttons, the popup screens and FrontEnd's pointers.</summary>
	public static void Map()
	{
		Scene.MainCamera();
		Scene.Make("black");
		Scene.Make("Map");
		Scene.Make("MapWideScreen");
		Scene.Make("_GreyOverlay");
		for (int i = 0; i < Arrows.Length; i++)
		{
			Scene.Button(Arrows[i], -6 + 2 * (i % 7), 4 - 1.5f * (i / 7), 0);
			Scene.Make(Arrows[i] + " Label");
		}
		string[] mapButtons = { "HelpButton", "StoreButton", "BackToSplash", "MasteryButton", "EVRIVIKButton" };
		for (int i = 0; i < mapButtons.Length; i++) Ui(null, mapButtons[i], -6 + 3 * i, -4);

		GameObject play = Popup("PlayScreen", "MissionNameText", "HighScoreValueText", "MLText", "MasteryValueText", "Mastery_01", "Mastery_02", "Mastery_03");
		Ui(play, "PlayButton", -2, 0);
		Ui(play, "BackButtonPlayScreen", 2, 0);
		Popup("BuyUpgradesScreen", "RyoStoreText", "CurrentDamageValueText", "CurrentHealthValueText", "CurrentArmorValueText",
			"DamageUpgradeMeter", "HealthUpgradeMeter", "ArmorUpgradeMeter");
		GameObject help = Popup("HelpScreen", "BGMogaPro", "BGMogaPocket", "BGGameStick");
		Ui(help, "CombosButtonHelp", -2, -2);
		Ui(help, "BackButtonHelp", 2, -2);
		Popup("UnlocksScreen");
		GameObject combos = Popup("CombosScreen");
		Ui(combos, "CombosBackButton", -2, 1);
		Ui(combos, "BowButton", 2, 1);
		GameObject bow = Popup("BowAndArrowScreen", "Reward", "ExitBtn", "ControlHintText", "HowToUseContentText");
		Ui(bow, "ExitArrowHelpButton", 0, -1);
		Animation usagi = In(bow, Scene.Make("usagi BowArrow")).AddComponent<Animation>();
		foreach (string clip in new[] { "idle", "shootArrowStraight", "shootArrowUp" }) usagi.AddClip(clip, 1f);
		In(bow, Scene.Make("arrowUI"));
		In(bow, Scene.Make("ThumbBowArrow"));

		FrontEnd map = Scene.Make("FrontEnd").AddComponent<FrontEnd>();
		map.pointer = Scene.Make("pointer");
		map.uiScreensPointer = Scene.Make("uiScreensPointer");
		map.mapScreenButtons = Scene.Make("mapScreenButtons");
		map.uiScreenPointers = new GameObject[4];
		for (int i = 0; i < 4; i++) map.uiScreenPointers[i] = Scene.Make("uiScreenPointer" + i);
		map.dbgText = Scene.Make("dbgText").AddComponent<GUIText>();
	}
}
