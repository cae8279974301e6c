// The host's tools for scene content and input: objects, clickable buttons, the main camera, clicks,
// key presses and the touch keyboard, each done the way a player's device would.
using UnityEngine;

public static class Scene
{
	public static GameObject Make(string name) { return new GameObject(name); }

	public static GameObject Make(string name, string tag, float x, float y)
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.transform.position = new Vector3(x, y, 0);
		return go;
	}

	/// <summary>The persistent object tagged MCP: the MCP script with its MogaInput and music AudioSource.</summary>
	public static MCP Mcp()
	{
		GameObject go = Make("_MCP", "MCP", 0, 0);
		go.AddComponent<MogaInput>();
		go.AddComponent<AudioSource>();
		return go.AddComponent<MCP>();
	}

	/// <summary>An orthographic camera tagged MainCamera at z -10, looking down +z.</summary>
	public static Camera MainCamera()
	{
		GameObject go = Make("Main Camera", "MainCamera", 0, 0);
		go.transform.position = new Vector3(0, 0, -10);
		return go.AddComponent<Camera>();
	}

	/// <summary>A 2 by 1 box collider with a blank movie clip, like the game's Flash buttons.</summary>
	public static GameObject Button(string name, float x, float y, float z, bool clickable = true)
	{
		GameObject go = Make(name);
		go.transform.position = new Vector3(x, y, z);
		go.AddComponent<MovieClipBehaviour>();
		if (clickable) go.AddComponent<BoxCollider>().size = new Vector3(2, 1, 0.1f);
		return go;
	}

	/// <summary>Presses and releases the mouse over the object, as seen by the main camera.</summary>
	public static void Click(GameObject go)
	{
		Input.mousePosition = Camera.main.WorldToScreenPoint(go.transform.position);
		Input.SetMouseButton(0, true);
		Engine.Frame();
		Input.SetMouseButton(0, false);
		Engine.Frame();
	}

	public static void PressKey(KeyCode key)
	{
		Input.SetKey(key, true);
		Engine.Frame();
		Input.SetKey(key, false);
		Engine.Frame();
	}

	/// <summary>Runs one typed line: click NAME, key NAME, type TEXT, wait SECONDS; false for quit.</summary>
	public static bool Command(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2);
		string arg = words.Length > 1 ? words[1] : "";
		switch (words[0])
		{
			case "click":
				GameObject go = GameObject.Find(arg);
				if (go == null) Debug.Log("No active object named " + arg);
				else Click(go);
				break;
			case "key": PressKey(Input.KeyFromName(arg)); break;
			case "type": TouchScreenKeyboard.Type(arg); Engine.Frame(); break;
			case "wait": Engine.Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
			case "quit": return false;
			case "": break;
			default: Debug.Log("Commands: click NAME, key NAME, type TEXT, wait SECONDS, quit"); break;
		}
		return true;
	}
}
