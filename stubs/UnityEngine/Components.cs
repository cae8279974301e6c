// Stand-in for Unity 4's built-in components (UnityEngine): legacy animation, audio, renderers, GUI
// elements, particles, lights, cameras and box-collider physics. They keep their state; nothing is drawn or heard.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
		public AnimationClip() { }
		/// <summary>The host's clip: art is missing, so only its name and length are known.</summary>
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }
		public void AddEvent(AnimationEvent e) { events.Add(e); }
	}

	public class AnimationEvent
	{
		public string functionName, stringParameter;
		public float time, floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
		internal object ParameterFor(Type t)
		{
			if (t == typeof(string)) return stringParameter;
			if (t == typeof(float)) return floatParameter;
			if (t == typeof(int)) return intParameter;
			if (t == typeof(AnimationEvent)) return this;
			return objectReferenceParameter;
		}
	}

	public class AnimationState
	{
		internal AnimationClip clip;
		internal Animation owner;
		internal bool enabled;
		public string name;
		public float time, speed = 1, weight = 1;
		public WrapMode wrapMode;
		public float length { get { return clip.length; } }
		public float normalizedTime { get { return length > 0 ? time / length : 0; } set { time = value * length; } }
		public static implicit operator bool(AnimationState s) { return s != null; }
	}

	/// <summary>Legacy animation: clips the host added play, advance each frame, end by their wrap mode and fire their events.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public WrapMode wrapMode;
		public AnimationClip clip;
		public bool playAutomatically = true;

		public AnimationState this[string name] { get { AnimationState s; return states.TryGetValue(name, out s) ? s : null; } }
		public void AddClip(AnimationClip clip, string newName)
		{
			states[newName] = new AnimationState { clip = clip, owner = this, name = newName, wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode };
		}
		/// <summary>The host's shortcut: a clip of that name and length.</summary>
		public AnimationState AddClip(string name, float length) { AddClip(new AnimationClip(name, length), name); return this[name]; }
		/// <summary>Instantiate copies an Animation's clips with it, as Unity serializes them.</summary>
		internal void CopyClips(Animation from) { foreach (AnimationState s in from.states.Values) AddClip(s.clip, s.name); }

		public bool isPlaying { get { foreach (AnimationState s in states.Values) if (s.enabled) return true; return false; } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) return false;
			foreach (AnimationState other in states.Values) if (other != s) { other.enabled = false; other.time = 0; }
			s.enabled = true;
			return true;
		}
		/// <summary>
		/// The state switches at once, as Play does, and fadeLength is ignored; Unity's CrossFade
		/// blends the animation weights over fadeLength seconds.
		/// </summary>
		public void CrossFade(string name) { Play(name); }
		public void CrossFade(string name, float fadeLength) { Play(name); }
		public void Stop() { foreach (AnimationState s in states.Values) { s.enabled = false; s.time = 0; } }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0; } }
		public void Rewind() { foreach (AnimationState s in states.Values) s.time = 0; }
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0; }
		public IEnumerator GetEnumerator() { return new List<AnimationState>(states.Values).GetEnumerator(); }

		internal void Advance(float dt)
		{
			if (!enabled) return;
			foreach (AnimationState s in new List<AnimationState>(states.Values))
			{
				if (!s.enabled) continue;
				float before = s.time;
				s.time += dt * s.speed;
				FireEvents(s, before, s.time);
				WrapMode mode = s.wrapMode == WrapMode.Default ? WrapMode.Once : s.wrapMode;
				if (mode == WrapMode.Once && s.enabled && (s.speed >= 0 ? s.time >= s.length : s.time <= 0))
				{
					s.enabled = false;
					s.time = 0;
				}
			}
		}

		void FireEvents(AnimationState s, float from, float to)
		{
			if (s.clip.events.Count == 0 || s.length <= 0 || to <= from) return;
			foreach (AnimationEvent e in s.clip.events.ToArray())
				for (float t = e.time + Mathf.Floor(from / s.length) * s.length; t <= to; t += s.length)
				{
					if (t > from || (from == 0 && t == 0)) gameObject.SendMessage(e.functionName, e, SendMessageOptions.RequireReceiver);
					if (s.wrapMode != WrapMode.Loop && s.wrapMode != WrapMode.PingPong) break;
				}
		}
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute, playOnAwake = true;
		public float volume = 1, pitch = 1, time;
		internal bool started;
		public bool isPlaying { get; private set; }
		/// <summary>The last clip played once, for the host to read.</summary>
		public AudioClip lastOneShot;
		public void Play() { isPlaying = clip != null; time = 0; }
		public void Stop() { isPlaying = false; time = 0; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }
		/// <summary>
		/// Empty, so no sound plays and nothing is created, whereas Unity makes a temporary object
		/// at position that plays the clip and then destroys itself.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
		internal void Advance(float dt)
		{
			if (!started && enabled) { started = true; if (playOnAwake && clip != null) Play(); }
			if (!isPlaying) return;
			time += dt * pitch;
			if (clip.length > 0 && time >= clip.length)
			{
				if (loop) time %= clip.length;
				else Stop();
			}
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class Texture : Object { }

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Mesh : Object
	{
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public Vector3[] vertices = new Vector3[0];
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] mats;
		public Material material
		{
			get { if (mats == null || mats.Length == 0) mats = new[] { new Material() }; return mats[0]; }
			set { mats = new[] { value }; }
		}
		/// <summary>
		/// Both properties share one material here; in Unity, material gives the renderer its own
		/// copy, while sharedMaterial is the asset that every renderer using it sees.
		/// </summary>
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Material[] materials { get { if (mats == null) mats = new[] { material }; return mats; } set { mats = value; } }
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh = new Mesh(); }

	public class GUIElement : Behaviour { }
	public class GUITexture : GUIElement
	{
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
		public Texture texture;
	}
	public class GUIText : GUIElement
	{
		public string text = "";
		public Material material = new Material();
	}

	public class GUIStyle { }

	/// <summary>Immediate-mode GUI called from OnGUI: labels are kept for the host to read; a button is hit by a mouse press in its rect.</summary>
	public static class GUI
	{
		public delegate void WindowFunction(int id);
		/// <summary>The labels and button captions drawn in this frame's OnGUI.</summary>
		public static readonly List<string> drawn = new List<string>();
		public static Color color = Color.white;

		public static void Label(Rect position, string text) { drawn.Add(text); }
		public static void Label(Rect position, string text, GUIStyle style) { drawn.Add(text); }
		public static bool Button(Rect position, string text)
		{
			drawn.Add(text);
			// True on the frame the left button goes down inside the rect; Unity's GUI.Button
			// reports a click when the button is released over it.
			return Input.GetMouseButtonDown(0) && position.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		}
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { drawn.Add(text); func(id); return clientRect; }
		/// <summary>
		/// Empty, so a window never moves, unlike Unity, where dragging inside position moves the
		/// window.
		/// </summary>
		public static void DragWindow(Rect position) { }
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public float time;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Play(bool withChildren) { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Simulate(float t, bool withChildren, bool restart) { time = restart ? t : time + t; }
	}

	public class Light : Behaviour
	{
		public float intensity = 1, range = 10;
		public Color color = Color.white;
	}

	public class Rigidbody : Component
	{
		/// <summary>
		/// Only stored: nothing here moves the object by velocity or applies gravity, as Unity's
		/// physics step would.
		/// </summary>
		public Vector3 velocity, angularVelocity;
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = Vector3.Normalize(direction); }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		/// <summary>
		/// Only BoxCollider overrides this, so a collider of any other kind is never hit in this
		/// stub.
		/// </summary>
		internal virtual bool Hit(Ray ray, float maxDistance, out float distance) { distance = 0; return false; }
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			float d;
			hitInfo = new RaycastHit();
			if (!enabled || !gameObject.activeInHierarchy || !Hit(ray, distance, out d)) return false;
			hitInfo = new RaycastHit { collider = this, distance = d, point = ray.GetPoint(d) };
			return true;
		}
	}

	/// <summary>An axis-aligned box: center and size scaled by the transform (rotation is not applied). As in Unity, a ray
	/// that starts inside the box does not hit it.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override bool Hit(Ray ray, float maxDistance, out float distance)
		{
			Vector3 s = transform.lossyScale;
			Vector3 c = transform.TransformPoint(center);
			Vector3 half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
			float near = 0, far = maxDistance;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { c.x - half.x, c.y - half.y, c.z - half.z }, hi = { c.x + half.x, c.y + half.y, c.z + half.z };
			distance = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f) { if (o[i] < lo[i] || o[i] > hi[i]) return false; continue; }
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far) return false;
			}
			distance = near;
			return near > 0;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			RaycastHit[] hits = RaycastAll(ray, distance);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}
		public static RaycastHit[] RaycastAll(Ray ray, float distance) { return RaycastAll(ray, distance, DefaultRaycastLayers); }
		/// <summary>Every active, enabled collider on a layer in the mask that the ray meets, nearest first.</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Engine.AllComponents<Collider>())
			{
				RaycastHit hit;
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out hit, distance)) hits.Add(hit);
			}
			// The hits come nearest first here; Unity does not promise any order for RaycastAll.
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}
	}

	/// <summary>An orthographic camera looking along its forward axis; the screen is Screen.width by Screen.height.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5, nearClipPlane = 0.3f;
		/// <summary>
		/// Setting this false changes nothing, because every conversion below is orthographic;
		/// Unity would then project in perspective.
		/// </summary>
		public bool orthographic = true;
		public Color backgroundColor;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main { get { GameObject go = GameObject.FindGameObjectWithTag("MainCamera"); return go == null ? null : go.camera; } }
		public static Camera mainCamera { get { return main; } }

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			return transform.position + transform.rotation * new Vector3((v.x - 0.5f) * 2 * orthographicSize * aspect, (v.y - 0.5f) * 2 * orthographicSize, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z)); }
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3((local.x / (2 * orthographicSize * aspect) + 0.5f) * Screen.width, (local.y / (2 * orthographicSize) + 0.5f) * Screen.height, local.z);
		}
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward); }
	}

	public class AssetBundle : Object { }

	/// <summary>Reads file:// URLs; anything else, or a missing file, reports an error.</summary>
	public class WWW
	{
		public string url, error;
		/// <summary>
		/// Done as soon as it is constructed, since the file is read synchronously; Unity's WWW
		/// loads in the background and isDone stays false until it finishes.
		/// </summary>
		public bool isDone = true;
		public byte[] bytes;
		public AssetBundle assetBundle;
		public WWW(string url)
		{
			this.url = url;
			string path = url.StartsWith("file://") ? url.Substring(7) : null;
			// Any readable file gives an empty bundle named after it, without its contents being
			// checked; Unity would load the assets packed in the file.
			if (path != null && File.Exists(path)) { bytes = File.ReadAllBytes(path); assetBundle = new AssetBundle { name = Path.GetFileName(path) }; }
			else error = "Couldn't open file " + url;
		}
		/// <summary>
		/// version is ignored and nothing is cached; Unity keeps the bundle in its cache and reuses
		/// it for the same version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
	}
}
