// Stand-in for LeanTween (a tween library, its old Hashtable-options API): tweens run by a LeanTweenRunner component on the tweened object.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class LeanTween
{
	// Options the game passes: "ease" (a Func<float,float,float,float> such as easeOutQuad; linear if
	// absent) and "delay" (seconds before the tween starts).
	public static void moveX(GameObject gameObject, float to, float time, Hashtable options) { Add(gameObject, LeanTweenRunner.Property.MoveX, to, time, options); }
	public static void moveY(GameObject gameObject, float to, float time, Hashtable options) { Add(gameObject, LeanTweenRunner.Property.MoveY, to, time, options); }
	public static void scaleX(GameObject gameObject, float to, float time, Hashtable options) { Add(gameObject, LeanTweenRunner.Property.ScaleX, to, time, options); }
	public static void scaleY(GameObject gameObject, float to, float time, Hashtable options) { Add(gameObject, LeanTweenRunner.Property.ScaleY, to, time, options); }
	public static void alpha(GameObject gameObject, float to, float time, Hashtable options) { Add(gameObject, LeanTweenRunner.Property.Alpha, to, time, options); }

	// Stops every tween on the object where it is.
	public static void cancel(GameObject gameObject)
	{
		LeanTweenRunner runner = gameObject.GetComponent<LeanTweenRunner>();
		if (runner != null) runner.tweens.Clear();
	}

	// Ease functions: the value between start and end at progress t (0..1).
	public static float linear(float start, float end, float t) { return start + (end - start) * t; }
	public static float easeInQuad(float start, float end, float t) { return start + (end - start) * t * t; }
	public static float easeOutQuad(float start, float end, float t) { return start - (end - start) * t * (t - 2f); }

	public static float easeOutBounce(float start, float end, float t)
	{
		end -= start;
		if (t < 1f / 2.75f) return end * (7.5625f * t * t) + start;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return end * (7.5625f * t * t + 0.75f) + start; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return end * (7.5625f * t * t + 0.9375f) + start; }
		t -= 2.625f / 2.75f;
		return end * (7.5625f * t * t + 0.984375f) + start;
	}

	static void Add(GameObject gameObject, LeanTweenRunner.Property property, float to, float time, Hashtable options)
	{
		LeanTweenRunner runner = gameObject.GetComponent<LeanTweenRunner>();
		if (runner == null) runner = gameObject.AddComponent<LeanTweenRunner>();
		LeanTweenRunner.Tween tween = new LeanTweenRunner.Tween { property = property, to = to, time = time, ease = linear };
		if (options != null && options["ease"] is Func<float, float, float, float>) tween.ease = (Func<float, float, float, float>)options["ease"];
		if (options != null && options["delay"] != null) tween.delay = Convert.ToSingle(options["delay"]);
		runner.tweens.Add(tween);
	}
}

// Runs the tweens of one GameObject: each Update moves them on by Time.deltaTime. A tween takes its
// start value when its delay is over and ends exactly on its target.
public class LeanTweenRunner : MonoBehaviour
{
	public enum Property { MoveX, MoveY, ScaleX, ScaleY, Alpha }

	public class Tween
	{
		public Property property;
		public float from, to, time, delay, elapsed;
		public bool started;
		public Func<float, float, float, float> ease;
	}

	public readonly List<Tween> tweens = new List<Tween>();

	public void Update()
	{
		foreach (Tween tween in tweens.ToArray())
		{
			tween.elapsed += Time.deltaTime;
			if (tween.elapsed < tween.delay) continue;
			if (!tween.started) { tween.from = Get(tween.property); tween.started = true; }
			float t = tween.time > 0f ? Math.Min(1f, (tween.elapsed - tween.delay) / tween.time) : 1f;
			Set(tween.property, t >= 1f ? tween.to : tween.ease(tween.from, tween.to, t));
			if (t >= 1f) tweens.Remove(tween);
		}
	}

	float Get(Property property)
	{
		switch (property)
		{
			case Property.MoveX: return transform.position.x;
			case Property.MoveY: return transform.position.y;
			case Property.ScaleX: return transform.localScale.x;
			case Property.ScaleY: return transform.localScale.y;
			default: return renderer != null ? renderer.material.color.a : 1f;
		}
	}

	void Set(Property property, float value)
	{
		Vector3 v;
		switch (property)
		{
			case Property.MoveX: v = transform.position; v.x = value; transform.position = v; break;
			case Property.MoveY: v = transform.position; v.y = value; transform.position = v; break;
			case Property.ScaleX: v = transform.localScale; v.x = value; transform.localScale = v; break;
			case Property.ScaleY: v = transform.localScale; v.y = value; transform.localScale = v; break;
			default:
				if (renderer == null) break;
				Color c = renderer.material.color;
				c.a = value;
				renderer.material.color = c;
				break;
		}
	}
}
