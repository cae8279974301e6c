// Builders for the hub and room levels: what MansionHub, MansionRoom, YokaiHub, YokaiRoom and
// Level9Controller look up, and the scenes of the wall eye and the controller demo.
using System;
using System.Linq;
using UnityEngine;

public static class HubKit
{
	/// <summary>Loads the level with what every hub and room finds: the MCP, the player (its controller
	/// off), the UI (off), a cutscene manager with no cutscenes, the "Fade" overlay and the main camera
	/// with its scroll script (off); build adds the level's own script to the camera and its content.</summary>
	public static void Load(string level, Action<GameObject> build)
	{
		Engine.RegisterScene(level, () =>
		{
			GameObject mcp = Scene.Make("_MCP", "MCP", 0, 0);
			mcp.AddComponent<AudioSource>();
			mcp.AddComponent<MCP>();
			Scene.Make("Usagi", "Player", 0, 0).AddComponent<PlayerAttack>().enabled = false;
			Scene.Make("UI", "UI", 0, 0).AddComponent<UIContainer>().enabled = false;
			CutsceneManager cutscenes = Scene.Make("CutsceneManager", "CutsceneManager", 0, 0).AddComponent<CutsceneManager>();
			cutscenes.cutscenes = new Cutscene[0];
			cutscenes.fade = Scene.Make("CutsceneFade");
			Fade = Scene.Make("Fade").AddComponent<GUITexture>();
			Camera camera = Scene.MainCamera();
			camera.gameObject.AddComponent<CameraScroll>().enabled = false;
			build(camera.gameObject);
		});
		Engine.LoadScene(level);
	}

	/// <summary>A hub: its script on the camera, waves "Wave 1a", "Wave 1b", "Wave 2" and "HubArrows"
	/// holding the named arrows, 5 units apart from x 5.</summary>
	public static void Hub<T>(string level, params string[] arrows) where T : Component
	{
		Load(level, camera =>
		{
			camera.AddComponent<T>();
			foreach (string wave in new[] { "Wave 1a", "Wave 1b", "Wave 2" }) Scene.Make(wave);
			GameObject hub = Scene.Make("HubArrows");
			for (int i = 0; i < arrows.Length; i++) Scene.Make(arrows[i], "Untagged", 5 + 5 * i, 0).transform.parent = hub.transform;
		});
	}

	/// <summary>A room: its script on the camera and the item to carry out, tagged "Exit Item".</summary>
	public static T Room<T>(string level, string item) where T : Component
	{
		Load(level, camera =>
		{
			camera.AddComponent<T>();
			Scene.Make(item, "Exit Item", 0, 5).AddComponent<BoxCollider>();
		});
		return Camera.main.GetComponent<T>();
	}

	public static PlayerAttack Player { get { return GameObject.FindWithTag("Player").GetComponent<PlayerAttack>(); } }

	/// <summary>Puts the player so that its point 1.16 above its feet is at the offset from the object.</summary>
	public static void WalkOnto(Transform target, float dx, float dy)
	{
		Player.transform.position = target.position + new Vector3(dx, dy - 1.16f, 0);
	}

	/// <summary>The "Fade" overlay of the last level loaded.</summary>
	public static GUITexture Fade;

	/// <summary>The cutscene manager was asked to begin the cutscene of that index.</summary>
	public static bool BeganCutscene(int index) { return Cutscenes(index) > 0; }

	/// <summary>How many times the cutscene of that index was begun (the manager has none, so after one
	/// its index is back at -1 and the next cutscene is index 0 again).</summary>
	public static int Cutscenes(int index)
	{
		return Engine.log.Count(l => l.StartsWith("Being cutscene num (not index)" + (index + 1) + " "));
	}

	/// <summary>The wall eye: "WallEye" at (0, 0) with a pupil and, unless left out, a 10-frame lid clip.</summary>
	public static WallEye Eye(bool withLid)
	{
		Scene.Make("Usagi", "Player", 0, 0);
		GameObject go = Scene.Make("WallEye");
		WallEye eye = go.AddComponent<WallEye>();
		eye.pupil = Scene.Make("Pupil");
		eye.pupil.transform.parent = go.transform;
		if (withLid)
		{
			eye.lid = Scene.Make("Lid");
			eye.lid.AddComponent<MovieClipBehaviour>().movieClip.totalFrames = 10;
		}
		return eye;
	}

	/// <summary>The controller demo: both pad models with their parts, the "Detecting" plane, the light
	/// and the script with its MogaInput.</summary>
	public static void ControllerDemo()
	{
		Model("Controller_Model", "A", "B", "X", "Y", "Start", "Select", "Left_Stick", "Right_Stick", "LeftNubOrigin", "RightNubOrigin", "Left_Trigger", "Right_Trigger");
		Model("Controller_Model_Pro", "A_Pro", "B_Pro", "X_Pro", "Y_Pro", "Start_Pro", "Select_Pro", "Left_Nub_Pro", "Right_Nub_Pro", "DPadX", "DPadY", "L1_Pro", "R1_Pro", "L2_Pro", "R2_Pro");
		Scene.Make("Detecting").AddComponent<MeshRenderer>();
		Scene.Make("Directional light").AddComponent<Light>();
		GameObject demo = Scene.Make("Demo");
		demo.AddComponent<MogaInput>();
		demo.AddComponent<CharacterMovement>();
	}

	static void Model(string name, params string[] parts)
	{
		GameObject model = Scene.Make(name);
		model.AddComponent<Rigidbody>();
		foreach (string part in parts) Scene.Make(part).transform.parent = model.transform;
	}
}
