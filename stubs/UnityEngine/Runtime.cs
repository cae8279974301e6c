// Stand-in for Unity 4's player services (UnityEngine): Time, Input, Screen, Application, Resources,
// PlayerPrefs, Debug, device info and the touch keyboard. The host sets what a device would report.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Static values the host sets stand in for device, screen and input state. Time.Advance moves
	/// the clock one fixed step per frame, scaled by timeScale, whereas Unity measures each frame's
	/// real duration. realtimeSinceStartup also grows by that unscaled step, not by the wall clock.
	/// Input.EndFrame copies the held keys and buttons, so the Down and Up queries compare this
	/// frame with the copy.
	/// </summary>
	public static class Time
	{
		/// <summary>The host's fixed frame step, in real seconds.</summary>
		public static float fixedStep = 1f / 60f;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		/// <summary>
		/// This stub returns deltaTime unchanged, while Unity smooths it over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float timeScale = 1;
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get { return Engine.frameCount; } }
		internal static void Reset() { time = deltaTime = realtimeSinceStartup = 0; timeScale = 1; fixedStep = 1f / 60f; }
		internal static void Advance()
		{
			deltaTime = fixedStep * timeScale;
			time += deltaTime;
			realtimeSinceStartup += fixedStep;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	/// <summary>Input the host sets before each frame: held keys, buttons, mouse and touches.</summary>
	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), was = new HashSet<KeyCode>();
		static HashSet<string> buttons = new HashSet<string>(), buttonsWere = new HashSet<string>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];
		public static int touchCount { get { return touches.Length; } }

		internal static void Reset()
		{
			held.Clear(); was.Clear(); buttons.Clear(); buttonsWere.Clear(); axes.Clear();
			mousePosition = Vector3.zero; touches = new Touch[0];
		}
		internal static void EndFrame()
		{
			was = new HashSet<KeyCode>(held);
			buttonsWere = new HashSet<string>(buttons);
		}

		// ---- the host's side ----
		public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
		public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }
		/// <summary>A named button of the input manager ("Block", "Start", ...); "Jump" is also the space key.</summary>
		public static void SetButton(string name, bool down) { if (down) buttons.Add(name); else buttons.Remove(name); }
		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static KeyCode KeyFromName(string name)
		{
			switch (name)
			{
				case "space": return KeyCode.Space;
				case "escape": return KeyCode.Escape;
				case "return": case "enter": return KeyCode.Return;
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
			}
			if (name.StartsWith("joystick button ")) return KeyCode.JoystickButton0 + int.Parse(name.Substring(16));
			if (name.Length == 1) return (KeyCode)char.ToLowerInvariant(name[0]);
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		// ---- the scripts' side ----
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !was.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && was.Contains(key); }
		public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }
		public static bool anyKeyDown { get { return held.Any(k => !was.Contains(k)); } }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		static bool Button(string name, HashSet<string> set, HashSet<KeyCode> keys)
		{
			return set.Contains(name) || (name == "Jump" && keys.Contains(KeyCode.Space));
		}
		/// <summary>
		/// A name the host never set reads as not pressed here (Jump also follows the space key),
		/// whereas Unity throws an ArgumentException for a button not defined in the input manager.
		/// </summary>
		public static bool GetButton(string name) { return Button(name, buttons, held); }
		public static bool GetButtonDown(string name) { return Button(name, buttons, held) && !Button(name, buttonsWere, was); }
		public static bool GetButtonUp(string name) { return !Button(name, buttons, held) && Button(name, buttonsWere, was); }

		/// <summary>Horizontal and Vertical follow the arrow keys unless the host set them; other axes are 0 unless set.</summary>
		public static float GetAxis(string name)
		{
			float v;
			if (axes.TryGetValue(name, out v)) return v;
			// Arrow keys give -1, 0 or 1 at once here, while Unity smooths keyboard axes by
			// sensitivity and gravity and throws for an undefined axis.
			if (name == "Horizontal") return (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);
			if (name == "Vertical") return (GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.DownArrow) ? 1 : 0);
			return 0;
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		LeftBracket = 91, Backslash = 92, RightBracket = 93,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
		JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
		JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14,
		JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19
	}

	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

	public static class Screen
	{
		public static int width = 1024, height = 768;
		public static float dpi = 160;
		public static int sleepTimeout;
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }
	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	public static class SystemInfo
	{
		public static string deviceModel = "PC";
		public static string deviceName = Environment.MachineName;
		public static DeviceType deviceType = DeviceType.Desktop;
		public static string graphicsDeviceName = "none";
	}

	public static class iPhoneSettings
	{
		public static string model = "", name = "", systemName = "", systemVersion = "";
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		public static int loadedLevel { get; internal set; }
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string dataPath = AppContext.BaseDirectory.TrimEnd('/');
		public static int targetFrameRate;
		public static bool isPlaying { get { return true; } }

		/// <summary>Loads at the end of the frame: objects not kept by DontDestroyOnLoad go, the host's builder makes the new scene.</summary>
		public static void LoadLevel(string name) { Debug.Log("LoadLevel " + name); Engine.pendingLevel = name; }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			LoadLevel(name);
			Engine.pendingLoad = new AsyncOperation();
			return Engine.pendingLoad;
		}
		/// <summary>
		/// This stub only logs the call, while Unity opens the address in the system browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogError(object message) { Write("Error: " + message); }
		public static void LogException(Exception e) { Write("Exception: " + e); }
		/// <summary>
		/// This stub draws nothing.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		static void Write(string line) { Engine.log.Add(line); Console.WriteLine(line); }
	}

	public static class Resources
	{
		/// <summary>What the host registered under the path, else a text file under the game's Resources folder, else null.</summary>
		public static Object Load(string path)
		{
			Object asset;
			if (Engine.assets.TryGetValue(path, out asset)) return asset;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
		}
		/// <summary>
		/// This stub unloads nothing and returns an operation that is already done, while Unity's
		/// runs asynchronously.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	/// <summary>Kept in a file in the folder the PLAYERPREFS_DIR environment variable names (else beside the program).</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR");
				return Path.Combine(string.IsNullOrEmpty(dir) ? AppContext.BaseDirectory : dir, "playerprefs.txt");
			}
		}

		internal static void Reload() { values = null; }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] p = line.Split('\t');
						string text = Uri.UnescapeDataString(p[2]);
						values[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(text) : p[0] == "f" ? float.Parse(text, System.Globalization.CultureInfo.InvariantCulture) : (object)text;
					}
				return values;
			}
		}

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllLines(FilePath, Values.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" +
				Uri.EscapeDataString(Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture))));
		}

		/// <summary>
		/// Each Set, DeleteKey and DeleteAll writes the file at once here, while Unity keeps
		/// changes in memory until Save or quit.
		/// </summary>
		static void Set(string key, object value) { Values[key] = value; Save(); }
		static T Get<T>(string key, T defaultValue) { object v; return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	/// <summary>The on-screen keyboard; the host types into the open one and closes it.</summary>
	public class TouchScreenKeyboard
	{
		public static TouchScreenKeyboard current;
		public string text;
		public bool active, done;
		public static bool visible { get { return current != null && current.active; } }
		public static TouchScreenKeyboard Open(string text)
		{
			current = new TouchScreenKeyboard { text = text, active = true };
			return current;
		}
		/// <summary>The host's side: types the text and closes the keyboard as done.</summary>
		public static void Type(string text)
		{
			if (current == null) return;
			current.text = text; current.active = false; current.done = true;
		}
		internal static void Reset() { current = null; }
	}
}
