/*
 * Runs the tail of the same boss as a small state machine that the head triggers.
 * MizuchiHead.MoveTailRandom calls Appear, which moves the tail to a spawn point and raises it.
 * The tail then makes one attack, descends and hides until the next Appear. Damage dealt to the
 * tail goes to the "mizuchi" object, and a tail flinch also makes the head flinch. It shares the
 * head's gate on player kills.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MizuchiTail : AIFollow
{
	protected string mizuchi_state;
	protected MizuchiHead mizuchi_head;
	protected int num_times_hit;
	/// <summary>
	/// In "simmering" the tail has no branch in Update. It sits hidden until Appear is called.
	/// </summary>
	public MizuchiTail() { mizuchi_state = "simmering"; }
	public override IEnumerator Start()
	{
		StartCoroutine(base.Start());
		ForceInvisible();
		mizuchi_head = (MizuchiHead)GameObject.Find("mizuchi").GetComponent(typeof(MizuchiHead));
		target = GameObject.FindWithTag("Player").transform;
		target_go = GameObject.FindWithTag("Player");
		dont_attack = true;
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
	public override void Update()
	{
		if (player.num_kills < enemy_count)
		{
			return;
		}
		
		string state = mizuchi_state;
		if (state == "appearing")
		{
			StateAppearing();
		}
		else if (state == "attacking")
		{
			StateAttacking();
		}
		else if (state == "flinching")
		{
			StateFlinching();
		}
		else if (state == "retreating")
		{
			StateRetreating();
		}
		
		// Unlike the head, the tail plays its clips directly and never calls PlayAnimation.
		DoTiming();
	}
	public virtual void StateAppearing()
	{
		if (transform.animation.IsPlaying("rise"))
		{
			return;
		}
		
		// Makes one random attack from attack1 to attack{numberOfAttacks} per rise.
		transform.animation.Play("attack" + UnityEngine.Random.RandomRange(1, numberOfAttacks + 1));
		dont_attack = false;
		mizuchi_state = "attacking";
	}
	public virtual void StateAttacking()
	{
		// Waits only on attack1 and attack2. When neither is playing, the tail descends.
		if (transform.animation.IsPlaying("attack1") || transform.animation.IsPlaying("attack2"))
		{
			return;
		}
		
		transform.animation.Play("descend");
		mizuchi_state = "retreating";
		ShowSplash();
	}
	public virtual void StateFlinching()
	{
		// Keeps attacks off on every frame of the flinch, not just once.
		dont_attack = true;
		if (transform.animation.IsPlaying("flinch"))
		{
			return;
		}
		
		transform.animation.Play("descend");
		ShowSplash();
		mizuchi_state = "retreating";
		num_times_hit = 0;
	}
	public virtual void StateRetreating()
	{
		if (transform.animation.IsPlaying("descend"))
		{
			return;
		}
		
		ForceInvisible();
		mizuchi_state = "simmering";
	}
	public override IEnumerator Flash()
	{
		StartCoroutine(base.Flash());
		PlayerAttack player_attack_script = (PlayerAttack)target_go.GetComponent(typeof(PlayerAttack));
		// Passes the hit to the head object, so damage to the tail counts against the head's
		// health.
		player_attack_script.HitEnemy(GameObject.Find("mizuchi"), (InteractiveObject)GameObject.Find("mizuchi").GetComponent(typeof(InteractiveObject)), false, false, false);
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
	public virtual void Flinch()
	{
		transform.animation.Play("flinch");
		mizuchi_state = "flinching";
		// Logs the hit count before it is incremented.
		print(num_times_hit);
		int previous_hits = num_times_hit;
		num_times_hit = previous_hits + 1;
		if (previous_hits >= 2)
		{
			dont_attack = true;
		}
		// The head's Flinch replaces whatever state the head was in with "flinching".
		mizuchi_head.Flinch();
	}
	public virtual void Appear(Vector3 in_position)
	{
		transform.position = in_position;
		ChooseDirection();
		transform.animation.Play("rise");
		// Starts the rise 0.25 s in, so the tail surfaces quickly.
		transform.animation["rise"].time = 0.25f;
		ShowSplash();
		ForceVisible();
		mizuchi_state = "appearing";
	}
	public virtual void ShowSplash()
	{
		// Same splash as the head, without the sound.
		specialFXManager.StartFX(new Vector3(transform.position.x, transform.position.y, transform.position.z - 1), "splashBig", (float)90, (float)0, (float)0);
	}
	public virtual void ChooseDirection()
	{
		Vector3 new_scale = transform.localScale;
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
