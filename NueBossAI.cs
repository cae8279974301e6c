/*
 * Runs a boss that picks the nearest enemy each frame and alternates between pausing and
 * attacking. Targets come from enemy_list, skipping "tomoe". A distance of 7.3 or more counts as
 * long range, anything closer as short range. Short range gives a melee attack. Long range gives a
 * leap toward the player's position, followed by a 3 s stun. A looping growl on the object's
 * AudioSource stops whenever a one-shot attack sound plays and restarts once that clip's length
 * has passed.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;
using Array = UnityScript.Lang.Array;

[Serializable]
public class NueBossAI : AIFollow
{
	public float closestDistance;
	/// <summary>
	/// Behaviour state. The same enum also labels the range class through SHORT_ATTACK and
	/// LONG_ATTACK.
	/// </summary>
	public eNueStates nueState;
	public float attackDelayTimer;
	public float stunnedTimer;
	public int curAttack;
	public eNueStates enemyAttackRange;
	public eNueStates prevEnemyAttackRange;
	/// <summary>
	/// Seconds the current range class has held. It chooses between light and heavy melee attacks.
	/// </summary>
	public float enemyAttackRangeTimer;
	public bool isLeaping;
	public bool hitUsagiDuringLeap;
	private AudioSource growlLoop;
	/// <summary>
	/// Counts up from 0 after a one-shot sound. A negative value means the growl is already playing
	/// again.
	/// </summary>
	private float curSFXTimer;
	private float curSFXTime;
	private Array lightShortAttacks;
	private Array heavyShortAttacks;
	/// <summary>
	/// Leap target. It is captured once at leap start, so the boss lands where the player stood
	/// then, not where they are now.
	/// </summary>
	public Vector3 endLoc;
	public Vector3 startLoc;
	public NueBossAI()
	{
		nueState = eNueStates.IDLE;
		curAttack = 1;
		lightShortAttacks = new Array(new object[]{"attack2", "attack3"});
		heavyShortAttacks = new Array(new object[]{"attack4", "attack5"});
	}
	public virtual void PlaySFX(AudioClip clip)
	{
		ToggleRoar(false);
		curSFXTimer = 0;
		curSFXTime = clip.length;
		audio.PlayOneShot(clip);
	}
	public virtual void ToggleRoar(bool isActive)
	{
		if (growlLoop == null)
		{
			growlLoop = (AudioSource)GetComponent(typeof(AudioSource));
		}
		
		if (isActive)
		{
			growlLoop.Play();
		}
		else
		{
			growlLoop.Stop();
		}
	}
	public virtual void GoToIdle()
	{
		ChangeState("idle");
		nueState = eNueStates.IDLE;
	}
	public virtual void HandleIdle()
	{
		GameObject local_player = GameObject.FindWithTag("Player");
		
		Vector3 scale = transform.localScale;
		// Scale is set to ±45 so the boss faces the player. If the x values are equal, the
		// previous scale is kept.
		if (transform.position.x - local_player.transform.position.x > 0)
		{
			scale.x = -45;
		}
		else if (transform.position.x - local_player.transform.position.x < 0)
		{
			scale.x = 45;
		}
		
		if (reverse_animations)
		{
			scale.x = 0 - scale.x;
		}
		
		transform.localScale = scale;
		attackDelayTimer += Time.deltaTime;
		// The boss launches an attack after each 1.2 s spent idle.
		if (attackDelayTimer > 1.2f)
		{
			string anim = null;
			attackDelayTimer = 0;
			if (enemyAttackRange == eNueStates.SHORT_ATTACK)
			{
				nueState = eNueStates.SHORT_ATTACK;
				// Light attacks are used while short range has lasted under 5 s. After 5 s heavy
				// attacks are used, e.g. a target kept close for 6 s draws attack4 or attack5.
				if (enemyAttackRangeTimer < 5)
				{
					// The integer Random.Range(0, 2) gives index 0 or 1.
					object coerced = lightShortAttacks[UnityEngine.Random.Range(0, 2)];
					if (!(coerced is string))
					{
						coerced = RuntimeServices.Coerce(coerced, typeof(string));
					}
					anim = (string)coerced;
					PlaySFX(attack2_sound);
				}
				else
				{
					object coerced = heavyShortAttacks[UnityEngine.Random.Range(0, 2)];
					if (!(coerced is string))
					{
						coerced = RuntimeServices.Coerce(coerced, typeof(string));
					}
					anim = (string)coerced;
					PlaySFX(attack4_sound);
				}
				
			}
			else
			{
				nueState = eNueStates.LONG_ATTACK;
				isLeaping = false;
				hitUsagiDuringLeap = false;
				anim = "attack1";
				PlaySFX(attack1_sound);
			}
			
			ChangeState(anim);
		}
	}
	public override void Update()
	{
		// Bails out during death, knockdown, before the kill gate opens, or once the boss is dead.
		if (anm == death_anim || (is_enemy && player.num_kills < enemy_count) || anm == knockdown_anim || already_dead)
		{
			return;
		}
		
		if (curSFXTimer >= 0)
		{
			curSFXTimer += Time.deltaTime;
			if (curSFXTimer >= curSFXTime)
			{
				ToggleRoar(true);
				// The large negative value stops the timer until PlaySFX resets it to 0.
				curSFXTimer = -9999;
			}
		}
		
		target = null;
		enemyAttackRangeTimer += Time.deltaTime;
		closestDistance = 999999;
		IEnumerator enemyEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(enemy_list);
		while (enemyEnumerator.MoveNext())
		{
			object current = enemyEnumerator.Current;
			if (!(current is GameObject))
			{
				current = RuntimeServices.Coerce(current, typeof(GameObject));
			}
			GameObject enemy = (GameObject)current;
			// "tomoe" is never chosen as a target.
			if (enemy.name.Equals("tomoe"))
			{
				continue;
			}
			
			float dist;
			dist = Vector2.Distance(new Vector2(transform.position.x, transform.position.y), new Vector2(enemy.transform.position.x, enemy.transform.position.y));
			if (dist < closestDistance)
			{
				closestDistance = dist;
				target_go = enemy;
				target = enemy.transform;
			}
		}
		
		enemyAttackRange = (closestDistance >= (float)7.3 ? eNueStates.LONG_ATTACK : eNueStates.SHORT_ATTACK);
		if (enemyAttackRange != prevEnemyAttackRange)
		{
			// A change in range class restarts the timer, so a target that steps out and back in
			// gets light attacks again.
			enemyAttackRangeTimer = 0;
		}
		
		prevEnemyAttackRange = enemyAttackRange;
		eNueStates state = nueState;
		if (state == eNueStates.IDLE)
		{
			HandleIdle();
		}
		else if (state == eNueStates.STUNNED)
		{
			stunnedTimer += Time.deltaTime;
			if (stunnedTimer >= (float)3)
			{
				GoToIdle();
			}
		}
		else if (state == eNueStates.SHORT_ATTACK)
		{
			DoTiming();
			if (!transform.animation.IsPlaying(anm))
			{
				GoToIdle();
			}
		}
		else if (state == eNueStates.LONG_ATTACK)
		{
			DoTiming();
			if (didhit)
			{
				hitUsagiDuringLeap = true;
			}
			
			if (isLeaping && !transform.animation.IsPlaying(anm))
			{
				transform.animation["stun"].wrapMode = WrapMode.Loop;
				ChangeState("stun");
				nueState = eNueStates.STUNNED;
				stunnedTimer = 0;
				isLeaping = false;
			}
			else if (!isLeaping && transform.animation[anm].time > 0.26f)
			{
				isLeaping = true;
				GameObject local_player;
				local_player = GameObject.FindWithTag("Player");
				startLoc = transform.position;
				endLoc = local_player.transform.position;
			}
			else if (isLeaping && transform.animation[anm].time < 0.68f)
			{
				// Maps animation time 0.26–0.68 onto 0–1 of the leap. For example, time 0.47 gives
				// (0.21/0.42) = 0.5, halfway.
				transform.position = Vector3.Lerp(startLoc, endLoc, (transform.animation[anm].time - 0.26f) / 0.42f);
			}
		}
		
		is_active = true;
		GameObject mcp;
		if (!uiContainer.bossHealth.active)
		{
			mcp = GameObject.FindGameObjectWithTag("MCP");
			if (mcp != null)
			{
				((MCP)mcp.GetComponent(typeof(MCP))).PlayBossMusic();
			}
		}
		
		uiContainer.bossHealth.active = true;
		camera_target_zoom = (float)6.25;
		if (camera_zoom != camera_target_zoom)
		{
			camera_zoom += (camera_target_zoom - camera_zoom) * (Time.deltaTime * (float)8);
			Camera.main.orthographicSize = camera_zoom;
		}
		
		// didhit stays set until no attack clip is playing. This holds one hit per attack
		// animation and lets the leap record it.
		if (didhit && !transform.animation.IsPlaying("attack1") && !transform.animation.IsPlaying("attack2") && !transform.animation.IsPlaying("attack3") && !transform.animation.IsPlaying("attack4") && !transform.animation.IsPlaying("attack5") && !transform.animation.IsPlaying("attack6"))
		{
			didhit = false;
		}
	}
	public override bool IsHit()
	{
		// The boss reports no hit for the whole leap.
		return !isLeaping;
	}
	[Serializable]
	public enum eNueStates
	{
		IDLE = 0,
		SHORT_ATTACK = 1,
		LONG_ATTACK = 2,
		STUNNED = 3,
		/// <summary>
		/// Count of the states, not a state itself.
		/// </summary>
		NUM_NUE_STATES = 4,
	}
}
