// The host's content for the first scene, "Splash": the objects Splash.Start and MCP look up, laid out
// in front of an orthographic main camera so that clicks reach them. The art is missing: buttons are
// boxes with blank movie clips.
using UnityEngine;

public static class SplashScene
{
	public static void Register() { Engine.RegisterScene("Splash", Build); }

	public static void Build()
	{
		if (GameObject.FindGameObjectWithTag("MCP") == null)
		{
			MCP script = Scene.Mcp();
			AudioSource music = script.audio;
			script.mainMusicClip = music.clip = new AudioClip { name = "main music", length = 60 };
			script.bossMusicClip = new AudioClip { name = "boss music", length = 60 };
			music.loop = true;
		}
		Scene.MainCamera();

		Scene.Button("Play", 0, -2, 0);
		Scene.Button("Extras", 4, -3, 0);
		Scene.Button("PlayWideScreen", 0, -2, 1);
		Scene.Button("ExtrasWideScreen", 4, -3, 1);
		Scene.Make("SplashWideScreen");
		Scene.Make("VersionTextWideScreen");

		GameObject submenu = Scene.Make("ExtrasSubmenu");
		Scene.Button("ExtrasBack", -4, -3, -1).transform.parent = submenu.transform;
		Scene.Button("EnterCode", 0, 1, -1).transform.parent = submenu.transform;
		Scene.Make("EnterEVRIVIK").transform.parent = submenu.transform;
		Scene.Make("TextField").transform.parent = submenu.transform;
		Scene.Button("TextFieldText", 0, 0, -1, false).transform.parent = submenu.transform;
		Scene.Button("ResultText", 0, -1, -1, false).transform.parent = submenu.transform;

		GameObject splash = Scene.Make("Splash");
		Splash title = splash.AddComponent<Splash>();
		title.dbgText = Scene.Make("DebugText").AddComponent<GUIText>();
		title.dbgText2 = Scene.Make("DebugText2").AddComponent<GUIText>();
	}
}
