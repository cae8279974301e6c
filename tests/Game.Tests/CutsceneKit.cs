// The host's content for a level with cutscenes: the MCP, camera, UI, player and the cutscene manager
// with its master clips, fade, letterbox bars and press-to-advance prompt, and the actors its events name.
using UnityEngine;

public static class CutsceneKit
{
	static readonly string[] hudNames = "UsagiHealth BossHealth BossHealth1 NavArrow PauseButton RyoMeter RyoText PowerMeter Button1 Button2".Split(' ');
	static readonly string[] uiNames = ("pointer arrowPointerLeft arrowPointerRight circlePointer squarePointer RyoValueUITextVictory " +
		"RyoValueUITextDefeat TotalScoreValue RyoStoreText CurrentDamageValueText CurrentHealthValueText CurrentArmorValueText DamageUpgradeMeter HealthUpgradeMeter ArmorUpgradeMeter " +
		"MainPauseScreen BuyUpgradesScreen PlayScreen SupportScreen DefeatScreen VictoryScreen HelpScreen UnlocksScreen BowAndArrowScreen " +
		"PowerAttackSelectScreen AttackUnlockInGameScreen CombosScreen UnlockCodeScreen").Split(' ');

	public static GameObject Mcp()
	{
		MCP mcp = Scene.Mcp();
		mcp.mainMusicClip = mcp.audio.clip = new AudioClip { name = "main music", length = 60 };
		return mcp.gameObject;
	}

	/// <summary>The in-level UI: the container, its shared prefabs and the screens it looks up by name.</summary>
	public static UIContainer Ui()
	{
		GameObject hud = Engine.CreatePrefab("UISharedInGame");
		foreach (string name in hudNames) Clip(name, hud.transform).tag = name.StartsWith("Button") ? name : "Untagged";
		Engine.RegisterAsset("UISharedInGame", hud);
		Engine.RegisterAsset("Black Panels", Engine.CreatePrefab("Black Panels"));
		GameObject screens = Engine.CreatePrefab("UIScreens");
		foreach (string name in uiNames) Clip(name, screens.transform);
		foreach (string name in new[] { "BGGameStick", "BGTouch", "BGMogaPro", "BGMogaPocket" })
			Clip(name, screens.transform.Find("HelpScreen"));
		Clip("BackButtonHelp", screens.transform.Find("HelpScreen")).AddComponent<BoxCollider>().tag = "UIButton";
		Scene.Make("UICamera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
		foreach (string name in new[] { "NextMasteryText", "NextMasteryValue" }) Clip(name, screens.transform.Find("VictoryScreen"));
		Engine.RegisterAsset("UIScreens", screens);
		Clip("GameController", null).tag = "GameController";
		GameObject ui = Scene.Make("UI");
		ui.tag = "UI";
		return ui.AddComponent<UIContainer>();
	}

	public static GameObject Clip(string name, Transform parent)
	{
		GameObject go = Scene.Make(name);
		go.AddComponent<MovieClipBehaviour>();
		go.transform.parent = parent;
		return go;
	}

	public static Animation Clips(GameObject go, params string[] clips)
	{
		Animation anim = go.AddComponent<Animation>();
		foreach (string clip in clips) anim.AddClip(clip, 1f);
		return anim;
	}

	/// <summary>An actor with its clips and a speech bubble shown through ActorAssets.</summary>
	public static GameObject Actor(string name, float x, params string[] clips)
	{
		GameObject actor = Scene.Make(name, "Untagged", x, 0);
		actor.transform.localScale = new Vector3(45, 45, 1);
		Clips(actor, clips);
		actor.AddComponent<ActorAssets>().speechBubble = Clip(name + "Bubble", actor.transform);
		return actor;
	}

	public static GameObject Player()
	{
		GameObject usagi = Actor("usagi", 0, "idle", "talk", "walk", "sheathSword", "drawSword", "heavyAttack",
			"lightAttack", "doubleHit", "doubleSlash", "LLLcombo", "chopThrust", "chopThrustHack", "jumpingAttack", "leapingUppercut", "overheadChop", "tripleThreat");
		usagi.tag = "Player";
		usagi.AddComponent<PlayerAttack>();
		usagi.AddComponent<PlayerMovement>();
		usagi.AddComponent<AICollision>();
		Scene.Make("arrow").AddComponent<Projectile>();
		return usagi;
	}

	public static CutsceneEventData Data(eCutsceneEventType type, GameObject actor, string anim, string line = null)
	{
		return new CutsceneEventData { cutsceneEventType = type, actor = actor, animToPlay = anim, dir = eDirection.RIGHT,
			actionUponCompletion = eActorCompletionActions.NOTHING, completionArg = "",
			dialogueData = line == null ? null : new CutsceneDialogueData { actor = actor, text = line } };
	}

	public static CutsceneEvent Event(eEventActions action, params CutsceneEventData[] data)
	{
		return new CutsceneEvent { eventAction = action, cutsceneEventData = data };
	}

	public static Cutscene Cutscene(string animName, string order, params CutsceneEvent[] events)
	{
		Cutscene cs = Scene.Make("Cutscene " + animName).AddComponent<Cutscene>();
		cs.animName = animName;
		cs.eventOrder = order;
		cs.cutsceneEvents = events;
		return cs;
	}

	/// <summary>Loads the level: MCP, camera, UI, player, then the manager whose master clips are the cutscenes' animNames.</summary>
	public static CutsceneManager Level(string level, System.Func<Cutscene[]> cutscenes)
	{
		CutsceneManager csm = null;
		Engine.RegisterScene(level, () =>
		{
			if (GameObject.FindGameObjectWithTag("MCP") == null) Mcp();
			Scene.MainCamera().gameObject.AddComponent<CameraScroll>();
			Ui();
			Player();
			GameObject go = Scene.Make("CutsceneManager");
			go.tag = "CutsceneManager";
			Animation master = go.AddComponent<Animation>();
			go.AddComponent<AudioSource>();
			csm = go.AddComponent<CutsceneManager>();
			csm.objectsToDeactivate = new GameObject[0];
			csm.cutscenes = cutscenes();
			foreach (Cutscene cs in csm.cutscenes) master.AddClip(cs.animName, 10f);
			csm.audioClips = new AudioClip[10];
			for (int i = 0; i < 10; i++) csm.audioClips[i] = new AudioClip { name = "clip" + i, length = 1 };
			csm.fade = Scene.Make("Fade");
			csm.fade.AddComponent<GUITexture>().color = Color.black;
			csm.letterboxTop = Scene.Make("LetterboxTop");
			csm.letterboxBottom = Scene.Make("LetterboxBottom");
			Scene.Make("PressToAdvanceText").AddComponent<GUITexture>();
		});
		Engine.LoadScene(level);
		return csm;
	}
}
