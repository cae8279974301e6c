// Stand-in for the Unity 4 player loop: not Unity API but the host's side of it. The host builds scene
// objects, registers prefabs and scene builders, sets input and calls Frame(); Frame does what the player
// does each frame: Start, Update, coroutines, animation, LateUpdate, end-of-frame waits, OnGUI, destroys,
// then level loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<KeyValuePair<float, Object>> delayedDestroys = new List<KeyValuePair<float, Object>>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
		internal static Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		internal static string pendingLevel;
		internal static AsyncOperation pendingLoad;
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		/// <summary>Every line Debug wrote, for the host and tests to read.</summary>
		public static readonly List<string> log = new List<string>();
		public static int frameCount { get; private set; }
		internal static bool endOfFrame;

		/// <summary>Empties the scene and the engine's clocks, input, assets and scene builders.</summary>
		public static void Reset()
		{
			objects.Clear(); destroyQueue.Clear(); delayedDestroys.Clear(); coroutines.Clear();
			assets.Clear(); sceneBuilders.Clear(); log.Clear();
			pendingLevel = null; pendingLoad = null; frameCount = 0;
			Time.Reset(); Input.Reset(); PlayerPrefs.Reload();
			Application.loadedLevelName = ""; Application.loadedLevel = 0;
			TouchScreenKeyboard.Reset();
			GUI.drawn.Clear();
		}

		/// <summary>Registers an asset that Resources.Load(path) returns, e.g. a prefab made by CreatePrefab.</summary>
		public static void RegisterAsset(string path, Object asset) { assets[path] = asset; }
		/// <summary>A GameObject outside the scene (a prefab): its scripts wake only in the copies Instantiate makes.</summary>
		public static GameObject CreatePrefab(string name) { return new GameObject(name, false); }
		/// <summary>The builder runs after Application.LoadLevel(name) has cleared the old scene.</summary>
		public static void RegisterScene(string name, Action build) { sceneBuilders[name] = build; }

		/// <summary>Loads a scene now, as the player does at start-up.</summary>
		public static void LoadScene(string name) { pendingLevel = name; LoadPendingLevel(); }

		public static void Run(float seconds)
		{
			int n = Mathf.Max(1, (int)Math.Round(seconds / Time.fixedStep));
			for (int i = 0; i < n; i++) Frame();
		}

		/// <summary>
		/// Each frame here sends only Start, Update, LateUpdate and OnGUI, with Awake coming from
		/// the object calls. Unity's player also sends FixedUpdate, OnEnable, OnDisable, OnDestroy
		/// and collision messages, and this loop never sends them.
		/// </summary>
		public static void Frame()
		{
			frameCount++;
			Time.Advance();
			List<MonoBehaviour> live = AllComponents<MonoBehaviour>();
			foreach (MonoBehaviour b in live)
				if (!b.started && Runs(b))
				{
					b.started = true;
					object r = Call(b, "Start");
					if (r is IEnumerator) StartCoroutine(b, (IEnumerator)r, "Start");
				}
			foreach (MonoBehaviour b in live) if (b.started && Runs(b)) Call(b, "Update");
			StepCoroutines(false);
			foreach (Animation a in AllComponents<Animation>()) a.Advance(Time.deltaTime);
			foreach (AudioSource a in AllComponents<AudioSource>()) a.Advance(Time.deltaTime);
			foreach (MonoBehaviour b in live) if (b.started && Runs(b)) Call(b, "LateUpdate");
			endOfFrame = true;
			StepCoroutines(true);
			endOfFrame = false;
			GUI.drawn.Clear();
			// OnGUI is called once per frame with no event pass. Unity calls it at least twice per
			// frame, for layout and for repaint, and once more for each input event.
			foreach (MonoBehaviour b in live) if (b.started && Runs(b)) Call(b, "OnGUI");
			foreach (KeyValuePair<float, Object> d in delayedDestroys.ToArray())
				if (Time.time >= d.Key) { destroyQueue.Add(d.Value); delayedDestroys.Remove(d); }
			foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
			destroyQueue.Clear();
			Input.EndFrame();
			if (pendingLevel != null) LoadPendingLevel();
		}

		static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		internal static List<T> AllComponents<T>() where T : Component
		{
			List<T> all = new List<T>();
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray()) if (c is T) all.Add((T)c);
			return all;
		}

		static void LoadPendingLevel()
		{
			string name = pendingLevel;
			pendingLevel = null;
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.dontDestroy) DestroyNow(go);
			coroutines.RemoveAll(c => c.owner.destroyed);
			Application.loadedLevelName = name;
			// The index is the name's place among the registered scene builders, or -1 for a name
			// with no builder. In Unity it is the level's place in the build settings.
			Application.loadedLevel = Array.IndexOf(new List<string>(sceneBuilders.Keys).ToArray(), name);
			Debug.Log("Loaded level " + name);
			Action build;
			// A name with no builder still destroys the old scene and leaves it empty. Unity
			// instead refuses to load a level missing from the build settings and keeps the
			// current scene.
			if (sceneBuilders.TryGetValue(name, out build)) build();
			if (pendingLoad != null) { pendingLoad.isDone = true; pendingLoad = null; }
		}

		// ---- objects ----

		internal static void Awake(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.awoken) return;
			b.awoken = true;
			Call(b, "Awake");
		}

		internal static void AwakeHierarchy(GameObject go)
		{
			if (go.isAsset || !go.activeInHierarchy) return;
			foreach (Transform t in go.transform.SelfAndDescendants())
				if (t.gameObject.activeInHierarchy)
					foreach (Component c in t.gameObject.components.ToArray()) Awake(c);
		}

		internal static void MakeAsset(GameObject go)
		{
			foreach (Transform t in go.transform.SelfAndDescendants()) { t.gameObject.isAsset = true; objects.Remove(t.gameObject); }
		}

		internal static void DestroyNow(Object o)
		{
			if (o == null) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				foreach (Transform t in go.transform.SelfAndDescendants())
				{
					objects.Remove(t.gameObject);
					t.gameObject.destroyed = true;
					foreach (Component c in t.gameObject.components) c.destroyed = true;
				}
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			}
			else if (o is Component)
			{
				((Component)o).gameObject.components.Remove((Component)o);
				o.destroyed = true;
			}
			else o.destroyed = true;
			coroutines.RemoveAll(c => c.owner.destroyed);
		}

		/// <summary>Instantiate: copies the object with its children and components, remapping references inside the copy.</summary>
		internal static Object Clone(Object original, Action<Transform> place)
		{
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyHierarchy(source, null, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Animation) ((Animation)pair.Value).CopyClips((Animation)pair.Key);
			if (place != null) place(copy.transform);
			AwakeHierarchy(copy);
			return original is GameObject ? copy : map[original];
		}

		static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, true);
			copy.tag = source.tag; copy.layer = source.layer; copy.activeSelf = source.activeSelf;
			map[source] = copy;
			map[source.transform] = copy.transform;
			Transform t = copy.transform;
			if (parent != null) { parent.children.Add(t); SetParentField(t, parent); }
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			foreach (Component c in source.components)
				if (!(c is Transform))
				{
					Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
					cc.gameObject = copy;
					copy.components.Add(cc);
					map[c] = cc;
				}
			foreach (Transform child in source.transform.children) CopyHierarchy(child.gameObject, t, map);
			return copy;
		}

		static readonly FieldInfo parentField = typeof(Transform).GetField("parentTransform", BindingFlags.Instance | BindingFlags.NonPublic);
		static void SetParentField(Transform t, Transform parent) { parentField.SetValue(t, parent); }

		/// <summary>Copies what Unity serializes: public fields and [SerializeField] ones, not [NonSerialized].</summary>
		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type type = from.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					if (typeof(IDictionary).IsAssignableFrom(f.FieldType) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null)) return map.ContainsKey(o) ? map[o] : o;
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), map), i);
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			// Objects of any other class, [Serializable] ones included, end up shared by reference
			// between the original and the copy. Unity's Instantiate gives the copy its own
			// serialized data.
			return value;
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType("UnityEngine." + name) ?? a.GetType(name);
				if (t != null) return t;
			}
			return null;
		}

		// ---- messages ----

		/// <summary>A method by name whatever its visibility, as Unity finds message methods.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			string key = type.FullName + ":" + name + ":" + args;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == args) { found = m; break; }
			if (found == null && args == 1) found = FindMethod(type, name, 0);
			methods[key] = found;
			return found;
		}

		static object Call(MonoBehaviour b, string name) { return CallMethod(b, FindMethod(b.GetType(), name, 0), null); }

		static object CallMethod(object target, MethodInfo m, object[] args)
		{
			if (m == null) return null;
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		/// <summary>SendMessage to one component: false when it has no such method. An IEnumerator result runs as a coroutine.</summary>
		internal static bool Invoke(Component c, string name, object value)
		{
			MethodInfo m = FindMethod(c.GetType(), name, 1);
			if (m == null) return false;
			object[] args = null;
			if (m.GetParameters().Length == 1)
			{
				Type p = m.GetParameters()[0].ParameterType;
				args = new[] { value is AnimationEvent ? ((AnimationEvent)value).ParameterFor(p) : value };
			}
			object r = CallMethod(c, m, args);
			if (r is IEnumerator) StartCoroutine((MonoBehaviour)c, (IEnumerator)r, name);
			return true;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = name };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void StepCoroutines(bool atEndOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && c.Ready(atEndOfFrame)) Step(c);
			coroutines.RemoveAll(c => c.done);
		}

		static void Step(Coroutine c)
		{
			if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; return; }
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) { c.done = true; return; }
			object y = c.routine.Current;
			c.Wait(y is IEnumerator ? StartCoroutine(c.owner, (IEnumerator)y, null) : y);
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		object waitingOn;
		float resumeTime;
		int yieldFrame;
		bool yieldedAtEnd;

		internal void Wait(object y)
		{
			waitingOn = y;
			yieldFrame = Engine.frameCount;
			yieldedAtEnd = Engine.endOfFrame;
			if (y is WaitForSeconds) resumeTime = Time.time + ((WaitForSeconds)y).seconds;
		}

		internal bool Ready(bool atEndOfFrame)
		{
			if (waitingOn is WaitForEndOfFrame) return atEndOfFrame && (yieldFrame < Engine.frameCount || !yieldedAtEnd);
			if (atEndOfFrame) return false;
			if (waitingOn is WaitForSeconds) return Time.time >= resumeTime;
			if (waitingOn is Coroutine) return ((Coroutine)waitingOn).done;
			if (waitingOn is AsyncOperation) return ((AsyncOperation)waitingOn).isDone;
			if (waitingOn is WWW) return ((WWW)waitingOn).isDone;
			return yieldFrame < Engine.frameCount;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
}
