// A level's play objects as the movement and camera scripts look them up: the MCP, the main camera with
// CameraScroll (one kill per wave, so the kill count is the section), the player (PlayerAttack kept
// disabled, PlayerMovement, AICollision, the host's clips), the touch stick, the in-game UI and, in the
// Mansion and Yokai rooms, the room script, its exit item and an idle CutsceneManager.
using UnityEngine;

public static class MovementKit
{
	static readonly string[] clips = { "idle", "walkSwordOut", "jump", "spinJump", "fallDown", "flinch", "lightAttack", "block", "powerattack1", "sheathSword" };
	static readonly string[] uiClips = { "NavArrow", "UsagiHealth", "PauseButton", "RyoMeter", "PowerMeter", "RyoStoreText", "CurrentDamageValueText", "CurrentHealthValueText", "CurrentArmorValueText",
		"DamageUpgradeMeter", "HealthUpgradeMeter", "ArmorUpgradeMeter" };
	static readonly string[] uiObjects = { "pointer", "arrowPointerLeft", "arrowPointerRight", "circlePointer", "squarePointer" };

	/// <summary>Loads the scene and builds the level; the player stands at (x, -2) facing right.</summary>
	public static PlayerAttack Level(string scene, float x = 0)
	{
		Engine.LoadScene(scene);
		Scene.Mcp();

		CameraScroll scroll = Scene.MainCamera().gameObject.AddComponent<CameraScroll>();
		scroll.wave_1_kills = scroll.wave_2_kills = scroll.wave_3_kills = scroll.wave_4_kills = 1;
		scroll.wave_5_kills = scroll.wave_6_kills = scroll.wave_7_kills = scroll.wave_8_kills = 1;

		GameObject player = Scene.Make("Usagi", "Player", x, -2);
		Animation anim = player.AddComponent<Animation>();
		foreach (string c in clips) anim.AddClip(c, 1f);
		PlayerAttack attack = player.AddComponent<PlayerAttack>();
		attack.enabled = false;
		player.AddComponent<PlayerMovement>();
		player.AddComponent<AICollision>();

		foreach (string tag in new[] { "GameController", "Button1", "Button2" }) Scene.Make(tag, tag, 0, 0).AddComponent<MovieClipBehaviour>();
		Scene.Make("UICamera").AddComponent<Camera>();
		foreach (string name in uiClips) Scene.Make(name).AddComponent<MovieClipBehaviour>();
		foreach (string name in uiObjects) Scene.Make(name);
		foreach (string name in new[] { "UISharedInGame", "Black Panels", "UIScreens" }) Engine.RegisterAsset(name, Engine.CreatePrefab(name));
		Scene.Make("UI", "UI", 0, 0).AddComponent<UIContainer>();

		if (scene.Contains("Mansion") || scene.Contains("Yokai")) Room(scene.Contains("Mansion"));
		return attack;
	}

	static void Room(bool mansion)
	{
		if (mansion) Camera.main.gameObject.AddComponent<MansionRoom>();
		else Camera.main.gameObject.AddComponent<YokaiRoom>();
		Scene.Make("Exit Item", "Exit Item", 0, 0);
		Scene.Make("Fade").AddComponent<GUITexture>();

		GameObject manager = Scene.Make("CutsceneManager", "CutsceneManager", 0, 0);
		manager.AddComponent<Animation>();
		CutsceneManager cm = manager.AddComponent<CutsceneManager>();
		cm.letterboxTop = Scene.Make("LetterboxTop");
		cm.letterboxBottom = Scene.Make("LetterboxBottom");
		cm.cutscenes = new Cutscene[2];
		for (int i = 0; i < 2; i++)
		{
			cm.cutscenes[i] = Scene.Make("Cutscene " + i).AddComponent<Cutscene>();
			cm.cutscenes[i].animName = "cutscene" + i;
			cm.cutscenes[i].eventOrder = "";
			cm.cutscenes[i].cutsceneEvents = new CutsceneEvent[0];
		}
	}

	public static Camera Cam { get { return Camera.main; } }
	public static CameraScroll Scroll { get { return Camera.main.GetComponent<CameraScroll>(); } }
}
