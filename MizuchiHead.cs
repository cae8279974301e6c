/*
 * Runs the head of a boss that surfaces at random points, attacks and dives again, and drives its
 * tail. Nothing happens until the player's kill count reaches enemy_count. From then on, Update
 * runs a string state machine each frame: simmering → emerging → waiting → attacking → retreating
 * → simmering. Flinching and dying are entered from hits. The head chooses its own spawn point and
 * places the tail through MizuchiTail.Appear. A flinch on either part makes the other flinch too.
 * Both objects must exist under the names "mizuchi" and "mizuchitail".
 */
using System;
using System.Collections;
using UnityEngine;
using Array = UnityScript.Lang.Array;

[Serializable]
public class MizuchiHead : AIFollow
{
	/// <summary>
	/// Four fixed surface positions, filled in Start. The head and tail each take one of them.
	/// </summary>
	protected Array spawn_points;
	/// <summary>
	/// Time.time when the last dive finished. The simmering timers count from here.
	/// </summary>
	protected float last_appearance;
	protected string mizuchi_state;
	protected MizuchiTail mizuchi_tail;
	/// <summary>
	/// Base wait in seconds while submerged. The actual wait is this value multiplied by
	/// appearance_factor.
	/// </summary>
	protected float appearance_time;
	protected float appearance_variance;
	/// <summary>
	/// Random multiplier in [1, appearance_variance]. With the defaults 3, 2 and 1.6, the head
	/// waits 4.8 s before rising.
	/// </summary>
	protected float appearance_factor;
	/// <summary>
	/// Attacks made during the current surfacing. StateWaiting resets it after the second attack.
	/// </summary>
	protected int num_times_attacked;
	protected int num_times_hit;
	/// <summary>
	/// Lets the bubbles and the repositioning run only once per dive. StateRetreating sets it
	/// again.
	/// </summary>
	protected bool show_bubbles;
	public MizuchiHead() { mizuchi_state = "simmering"; appearance_time = (float)3; appearance_variance = (float)2; appearance_factor = (float)1; show_bubbles = true; }
	public override IEnumerator Start()
	{
		StartCoroutine(base.Start());
		spawn_points = new []
		{new Vector3((float)52.77129, (float)-4.641034, (float)0), new Vector3((float)59.30223, (float)-4.641034, (float)0), new Vector3((float)57.81792, (float)-0.5097165, (float)0), new Vector3((float)54.03295, (float)-0.5097165, (float)0)}
		;
		mizuchi_tail = (MizuchiTail)GameObject.Find("mizuchitail").GetComponent(typeof(MizuchiTail));
		// The boss starts hidden and submerged. The first rise comes after the simmering wait,
		// counted from last_appearance = 0.
		ForceInvisible();
		target = GameObject.FindWithTag("Player").transform;
		target_go = GameObject.FindWithTag("Player");
		dont_attack = true;
		damage = 20;
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
	public override void Update()
	{
		if (player.num_kills < enemy_count)
		{
			return;
		}
		
		camera_target_zoom = (float)6.25;
		GameObject mcp;
		// The music request is made only once, because the health bar is switched on right after
		// it.
		if (!uiContainer.bossHealth.active)
		{
			mcp = GameObject.FindGameObjectWithTag("MCP");
			if (mcp != null)
			{
				((MCP)mcp.GetComponent(typeof(MCP))).PlayBossMusic();
			}
		}
		
		uiContainer.bossHealth.active = true;
		if (camera_zoom != camera_target_zoom)
		{
			// Eases the zoom by 8·deltaTime of the remaining gap each frame. For example, at 60
			// fps the zoom closes about 13% of the gap per frame.
			camera_zoom += (camera_target_zoom - camera_zoom) * (Time.deltaTime * (float)8);
			Camera.main.orthographicSize = camera_zoom;
		}
		
		prev_anm = anm;
		transform.animation["rise"].wrapMode = WrapMode.Once;
		transform.animation["descend"].wrapMode = WrapMode.Once;
		transform.animation["flinch"].wrapMode = WrapMode.Once;
		transform.animation["idle"].wrapMode = WrapMode.Once;
		transform.animation["death"].wrapMode = WrapMode.Once;
		transform.animation["talk"].wrapMode = WrapMode.Once;
		transform.animation["attack1"].wrapMode = WrapMode.Once;
		transform.animation["attack2"].wrapMode = WrapMode.Once;
		transform.animation["attack3"].wrapMode = WrapMode.Once;
		// A state with no branch here, such as "dying", still reaches PlayAnimation and DoTiming
		// below.
		string state = mizuchi_state;
		if (state == "simmering")
		{
			StateSimmering();
		}
		else if (state == "emerging")
		{
			StateEmerging();
		}
		else if (state == "waiting")
		{
			StateWaiting();
		}
		else if (state == "attacking")
		{
			StartCoroutine(StateAttacking());
		}
		else if (state == "retreating")
		{
			StateRetreating();
		}
		else if (state == "flinching")
		{
			StateFlinching();
		}
		
		if (mizuchi_state != "appearing")
		{
			PlayAnimation();
			DoTiming();
		}
	}
	public virtual void StateSimmering()
	{
		// The random factor is drawn once per dive, in StateRetreating.
		if (Time.time - last_appearance > appearance_time * appearance_factor)
		{
			mizuchi_state = "appearing";
			PlayAnim("rise");
			MoveTailRandom();
			// Starts the rise 0.3 s in, so the head breaks the surface sooner.
			animation["rise"].time = 0.3f;
			ChooseDirection();
			ForceVisible();
			ShowSplash();
			// "appearing" is replaced within this call, so Update's check never sees it set.
			mizuchi_state = "emerging";
		}
		else
		{
			dont_attack = true;
			// The bubble delay is not scaled by the factor. The head therefore moves to its new
			// point 1.5 s into every dive, before it rises there.
			if (show_bubbles && Time.time - last_appearance > appearance_time / 2)
			{
				show_bubbles = false;
				MoveRandom();
				specialFXManager.StartFX(new Vector3(transform.position.x, transform.position.y + (float)2.5, transform.position.z - 1), "bubbles", (float)0, (float)0, (float)0);
			}
		}
	}
	public virtual void StateEmerging()
	{
		dont_attack = true;
		if (transform.animation.IsPlaying("rise"))
		{
			return;
		}
		
		mizuchi_state = "waiting";
	}
	public virtual void StateWaiting()
	{
		if (transform.animation.IsPlaying("attack1") || transform.animation.IsPlaying("attack2") || transform.animation.IsPlaying("attack3"))
		{
			return;
		}
		
		// The integer RandomRange excludes its upper bound. The pick is therefore attack1 to
		// attack{numberOfAttacks}.
		string attack_anim = "attack" + UnityEngine.Random.RandomRange(1, numberOfAttacks + 1);
		PlayAnim(attack_anim);
		didhit = false;
		dont_attack = false;
		int previous_attacks = num_times_attacked;
		num_times_attacked = previous_attacks + 1;
		// The first attack (previous 0) stays in waiting. The second (previous 1) moves on. The
		// result is two attacks per surfacing.
		if (previous_attacks >= 1)
		{
			mizuchi_state = "attacking";
			num_times_attacked = 0;
		}
	}
	/// <summary>
	/// Update restarts this coroutine every frame while the state is "attacking". Setting
	/// "retreating" before the yield makes only one run reach the delayed splash.
	/// </summary>
	public virtual IEnumerator StateAttacking()
	{
		if (transform.animation.IsPlaying("attack1") || transform.animation.IsPlaying("attack2") || transform.animation.IsPlaying("attack3"))
		{
			yield break;
		}
		
		PlayAnim("descend");
		mizuchi_state = "retreating";
		yield return new WaitForSeconds((float)1.5);
		ShowSplash();
	}
	public virtual void StateRetreating()
	{
		if (transform.animation.IsPlaying("descend"))
		{
			return;
		}
		
		ForceInvisible();
		mizuchi_state = "simmering";
		last_appearance = Time.time;
		// Picks the multiplier for the next dive between 1 and 2 with the defaults.
		appearance_factor = UnityEngine.Random.RandomRange((float)1, appearance_variance);
		show_bubbles = true;
	}
	public virtual void StateFlinching()
	{
		if (transform.animation.IsPlaying("flinch"))
		{
			return;
		}
		
		dont_attack = true;
		// The head dives again while hits is below hitPoints. Otherwise it stays in "dying", which
		// no state branch handles.
		if (hits < hitPoints)
		{
			PlayAnim("descend");
			mizuchi_state = "retreating";
			ShowSplash();
			num_times_hit = 0;
		}
		else
		{
			mizuchi_state = "dying";
		}
	}
	public override IEnumerator Flash()
	{
		StartCoroutine(base.Flash());
		Flinch();
		// MizuchiTail.Flinch calls this head's Flinch in turn, so one Flash runs Flinch here
		// twice.
		mizuchi_tail.Flinch();
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
	public virtual void Flinch()
	{
		PlayAnim("flinch");
		mizuchi_state = "flinching";
		int previous_hits = num_times_hit;
		num_times_hit = previous_hits + 1;
		// From the third hit since the last reset onward, attacks are switched off.
		if (previous_hits >= 2)
		{
			dont_attack = true;
		}
	}
	public override IEnumerator DoDeath()
	{
		ForceVisible();
		mizuchi_tail.Flinch();
		StartCoroutine(base.DoDeath());
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
	public virtual void MoveRandom()
	{
		dont_attack = true;
		transform.position = (Vector3)spawn_points[UnityEngine.Random.RandomRange(0, spawn_points.length)];
	}
	public virtual void MoveTailRandom()
	{
		Vector3 tail_position;
		tail_position = transform.position;
		// tail_position starts equal to the head's position, so the loop draws at least once. It
		// stops only on a point that differs in x or y. This relies on at least two distinct spawn
		// points.
		while (tail_position.x == transform.position.x && tail_position.y == transform.position.y)
		{
			tail_position = (Vector3)spawn_points[UnityEngine.Random.RandomRange(0, spawn_points.length)];
		}
		mizuchi_tail.Appear(tail_position);
	}
	public virtual void ShowSplash()
	{
		specialFXManager.StartFX(new Vector3(transform.position.x, transform.position.y, transform.position.z - 1), "splashBig", (float)90, (float)0, (float)0);
		sfx.PlayOneShot(splash_sound);
	}
	public virtual void ChooseDirection()
	{
		Vector3 new_scale = transform.localScale;
		// Flips the x scale so the head faces the player. reverse_animations swaps which sign
		// means facing left. Example: player to the left, scale.x = 1, not reversed, gives -1.
		// When x values are equal, nothing changes.
		if (player.transform.position.x < transform.position.x && ((transform.localScale.x > 0 && !reverse_animations) || (transform.localScale.x < 0 && reverse_animations)))
		{
			new_scale.x = 0 - transform.localScale.x;
		}
		else if (player.transform.position.x > transform.position.x && ((transform.localScale.x < 0 && !reverse_animations) || (transform.localScale.x > 0 && reverse_animations)))
		{
			new_scale.x = 0 - transform.localScale.x;
		}
		
		transform.localScale = new_scale;
	}
}
