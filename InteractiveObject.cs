/*
 * Base Unity component holding shared health, role and flinch fields, with empty virtual hooks for
 * subclasses to override; on its own it does nothing per frame.
 */
using UnityEngine;
using System.Collections;
	
[System.Serializable] public class InteractiveObject : MonoBehaviour
{
	// Universal object properties
	public int hitPoints = 3;
	public int hits = 0;
	public bool is_boss;
	public bool do_knockdown;
	public bool already_dead = false;
	public bool is_enemy = true;
	public bool is_companion;
	public bool ignore_pause_toggle = false;
	public bool is_active = true;
	public bool dont_attack = false;

	public bool isCutsceneCharacter = false;

	public int flinch_count = 0;
	public bool flinch_holding = false;
	protected float[] flinch_hold_timing = new float[]{.4f, .7f};

	public virtual void Awake() {}

	/// <summary>
	/// Unity runs a Start that returns IEnumerator as a coroutine; this one ends at once.
	/// </summary>
	public virtual IEnumerator Start() {
		yield break;
	}
	
	public virtual void Update()
	{
	}

	public virtual IEnumerator Flash() {
		yield break;
	}
	
	public virtual IEnumerator DoDeath() {
		yield break;
	}
	
	/// <summary>
	/// The default accepts every hit.
	/// </summary>
	public virtual bool IsHit() {
		return true;
	}
}
