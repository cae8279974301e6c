// Builds a boss level the way its scene holds it: the camera with its scroll script, the UI with the boss
// bars, the MCP with its music, the effects manager with its effect prefabs, the pickups, the pooled
// projectiles and the player (Usagi) with the clips his scripts read. UI and camera scripts stay disabled:
// their own set-up is another scene's content; the boss code only calls into them.
using System.Reflection;
using UnityEngine;

public static class BossKit
{
	static readonly string[] playerClips = { "idle", "walk", "flinch", "fallDown", "block", "spinJump", "lightAttack", "doubleHit",
		"LLLcombo", "heavyAttack", "chopThrust", "leapingUppercut", "doubleSlash", "overheadChop", "tripleThreat", "chopThrustHack", "jumpingAttack" };

	public static GameObject bossBar, secondBossBar;
	public static MCP mcp;

	/// <summary>Loads a level of that name (its mission is the number after "Level ") and builds its shared objects and the player at x.</summary>
	public static PlayerAttack Level(string levelName, float playerX, float playerY = 0)
	{
		Engine.LoadScene(levelName);
		Camera cam = Scene.MainCamera();
		cam.gameObject.AddComponent<CameraScroll>().enabled = false;

		GameObject ui = Scene.Make("UI", "UI", 0, 0);
		UIContainer container = ui.AddComponent<UIContainer>();
		container.enabled = false;
		container.bossHealth = bossBar = Scene.Make("BossHealth");
		container.bossHealth1 = secondBossBar = Scene.Make("BossHealth1");
		bossBar.SetActive(false);
		secondBossBar.SetActive(false);

		GameObject m = Scene.Make("_MCP", "MCP", 0, 0);
		AudioSource music = m.AddComponent<AudioSource>();
		mcp = m.AddComponent<MCP>();
		mcp.mainMusicClip = music.clip = new AudioClip { name = "main", length = 60 };
		mcp.bossMusicClip = new AudioClip { name = "boss", length = 60 };

		SpecialFXManager fx = Scene.Make("FX", "SpecialFXManagerInGame", 0, 0).AddComponent<SpecialFXManager>();
		foreach (FieldInfo f in typeof(SpecialFXManager).GetFields())
			if (f.FieldType == typeof(Transform)) f.SetValue(fx, Engine.CreatePrefab(f.Name).transform);

		Scene.Make("HitFlash", "Finish", 0, 0);
		Scene.Make("RyoMeter");
		GameObject coin = Engine.CreatePrefab("coin");
		GameObject label = new GameObject("CoinValText");
		label.transform.parent = coin.transform;
		label.AddComponent<MovieClipBehaviour>();
		Scene.Make("Pickups", "Pickups", 0, 0).AddComponent<Pickups>().coin = coin;
		foreach (string name in new[] { "arrow", "ThrowingStar", "arrowHanya" }) Scene.Make(name).AddComponent<Projectile>();

		GameObject player = Scene.Make("usagi", "Player", playerX, playerY);
		Animation anim = player.AddComponent<Animation>();
		foreach (string clip in playerClips) anim.AddClip(clip, 1);
		Scene.Make("unifiedMesh").transform.parent = player.transform;
		player.transform.Find("unifiedMesh").gameObject.AddComponent<SkinnedMeshRenderer>();
		return player.AddComponent<PlayerAttack>();
	}

	/// <summary>A character tagged Enemy with its clips ("name" lasts 1 s, "name=0.5" half a second) and its mesh, then its script.</summary>
	public static T Boss<T>(string name, float x, float y, string clips) where T : Component
	{
		GameObject go = Scene.Make(name, "Enemy", x, y);
		Animation anim = go.AddComponent<Animation>();
		foreach (string clip in clips.Split(' '))
		{
			string[] c = clip.Split('=');
			anim.AddClip(c[0], c.Length > 1 ? float.Parse(c[1], System.Globalization.CultureInfo.InvariantCulture) : 1);
		}
		GameObject mesh = Scene.Make("unifiedMesh");
		mesh.transform.parent = go.transform;
		mesh.AddComponent<SkinnedMeshRenderer>();
		return go.AddComponent<T>();
	}

	/// <summary>The player's own hit path: PlayerAttack.HitEnemy on the character, then the frames for its wait.</summary>
	public static void Strike(PlayerAttack player, InteractiveObject enemy)
	{
		player.HitEnemy(enemy.gameObject, enemy, false, false, false);
		Engine.Run(0.3f);
	}

	public static int Health() { return (int)StorageManager.Get("PlayerHealth", 0); }

	public static int Count(string name) { return System.Array.FindAll(GameObject.FindGameObjectsWithTag("Untagged"), g => g.name == name).Length; }
}
