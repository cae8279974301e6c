/*
 * Drives a boss enemy that alternates between an airborne phase and a grounded phase. In the
 * airborne phase it leaps between two fixed perches and fires arrows downward. After enough
 * counted hits it drops to the ground and fights in melee, and further hits send it back into the
 * air. Update runs each frame: it handles death and revival, the arrow-help timer, the flame
 * effect, the walk-in entrance and the boss camera and UI, then falls toward the drop point,
 * interpolates a leap, or runs the attack/retreat/flank state logic. StartLeap sets up a leap and
 * waits through the wind-up, while Update moves the boss. IsHit switches phases through shared
 * flags that Flash and Update read.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class HanyaBossAI : AIFollow
{
	/// <summary>
	/// Leap destinations. StartLeap copies one of them into leapEndPos according to jumpTarget, and
	/// the constructor supplies the default coordinates.
	/// </summary>
	public Vector3 topLeft;

	public Vector3 topRight;

	/// <summary>
	/// Shown only during a time window of the current animation in Update. Each frame it is shown,
	/// its local transform is reset from flameVFXPos, flameVFXRot and flameVFXScale.
	/// </summary>
	public GameObject flameVFX;

	public Vector3 flameVFXPos;

	public Vector3 flameVFXRot;

	public Vector3 flameVFXScale;

	public AudioSource sfxAudioSource;

	/// <summary>
	/// Index 0 plays at leap takeoff and index 1 on each arrow release, so the array needs at least
	/// two clips.
	/// </summary>
	public AudioClip[] hanyaAudioClips;

	/// <summary>
	/// True from StartLeap until the leap interpolation reaches 1 in Update. It blocks facing
	/// changes, new leaps and attack selection.
	/// </summary>
	private bool isLeaping;

	/// <summary>
	/// Set when the boss is knocked out of the air. It stays true until its y is within 0.1 of
	/// dropPoint.y.
	/// </summary>
	private bool isFalling;

	/// <summary>
	/// Marks the grounded phase, in which the boss walks and no leaps are scheduled.
	/// </summary>
	private bool isLeapDisabled;

	/// <summary>
	/// Seconds that must pass after lastLeap before Update starts another leap.
	/// </summary>
	private int leapTimer = 6;

	private float lastLeap;

	private float jumpDist = 0.5f;

	/// <summary>
	/// Rate factor for the drift toward topRight during the entrance, when a leap is already in
	/// progress on arrival.
	/// </summary>
	private float jumpspeed = 1.7f;

	/// <summary>
	/// Compared by string equality with TOPRIGHT, and flipped between TOPRIGHT and TOPLEFT each
	/// time a leap lands.
	/// </summary>
	private string jumpTarget = "topRight";

	private string TOPLEFT = "topLeft";

	private string TOPRIGHT = "topRight";

	/// <summary>
	/// hitCounter is never reset and hitCap grows by 3 at each phase switch, so phases alternate
	/// every three counted hits. For example, hit 3 grounds the boss (cap becomes 6) and hit 6
	/// sends it back up (cap becomes 9).
	/// </summary>
	private int hitCap = 3;

	private int hitCounter;

	/// <summary>
	/// Set 4 units below the boss when it is grounded, and used as the fall target.
	/// </summary>
	private Vector3 dropPoint = new Vector3(0f, 0f, 0f);

	/// <summary>
	/// Seconds accumulated in Update. Once it exceeds 60 while checkArrowUsage is set, the
	/// bow-and-arrow help screen is shown.
	/// </summary>
	private float upArrowShotTimer;

	/// <summary>
	/// Times in seconds within the jump clip: movement starts after the 0.26 wind-up and targets
	/// the 0.792 landing. The lerp rate is 1/(0.792-0.26) ≈ 1.88 per second, so travel takes about
	/// 0.53 s of frame time.
	/// </summary>
	private float JUMP_WIND_UP_LENGTH = 0.26f;

	private float JUMP_LAND_TIME = 0.792f;

	private float JUMP_ANIM_LENGTH;

	private float jumpLerpVal;

	private float lastJumpAnimTime;

	/// <summary>
	/// Endpoints fixed when the leap begins, so the path is a straight line that does not depend on
	/// where the boss is mid-flight.
	/// </summary>
	private Vector3 leapStartPos;

	private Vector3 leapEndPos;

	/// <summary>
	/// Gates the help-screen timer. It is cleared by ShowArrowHelpScreen or StopArrowTimer.
	/// </summary>
	private bool checkArrowUsage = true;

	/// <summary>
	/// Set by IsHit when the boss returns to the air. Flash reads it after the hit animation to
	/// start a leap instead of walking.
	/// </summary>
	private bool gotoLeap;

	/// <summary>
	/// While true, IsHit returns false without counting the hit. It is set at leap start and on the
	/// return to the air, and cleared on landing or when attack2 is chosen.
	/// </summary>
	private bool ignoreHitsForLeap;

	public HanyaBossAI()
	{
		topLeft = new Vector3(0.86401f, 0.54457f, 5.92426f);
		topRight = new Vector3(17.557f, 0.54457f, 5.92426f);
	}

	/// <summary>
	/// Resolves scene references by tag and name, and forces ranged, flying mode, so objects named
	/// "arrowHanya" and "ThrowingStar" must exist. It returns an empty enumerator, so the coroutine
	/// finishes at once.
	/// </summary>
	public override System.Collections.IEnumerator Start()
	{
		if (flameVFX != null)
		{
			flameVFX.SetActiveRecursively(false);
		}
		else
		{
			Debug.LogError("ERROR: null flameVFX");
		}
		GameObject found = GameObject.FindGameObjectWithTag("SpecialFXManagerInGame");
		if (found != null)
		{
			specialFXManager = (SpecialFXManager)found.GetComponent(typeof(SpecialFXManager));
		}
		is_melee = false;
		is_flying = true;
		found = GameObject.FindGameObjectWithTag("MCP");
		if (found != null)
		{
			_MCP = (MCP)found.GetComponent(typeof(MCP));
		}
		// Randomises speed to within ±20% of moveSpeed. For example, a moveSpeed of 1 gives a
		// walk_speed between 0.8 and 1.2.
		walk_speed = UnityEngine.Random.Range(0.8f * moveSpeed, 1.2f * moveSpeed);
		GameObject playerObject = GameObject.FindWithTag("Player");
		player = (PlayerAttack)playerObject.GetComponent(typeof(PlayerAttack));
		if (is_enemy)
		{
			// Companions are listed first and the player is appended as the last entry.
			enemy_list = (Array)(System.Array)GameObject.FindGameObjectsWithTag("Companion");
			enemy_list.Push(GameObject.FindWithTag("Player"));
		}
		if (!is_melee)
		{
			arrow = GameObject.Find("arrowHanya");
			arrow_code = (Projectile)arrow.GetComponent(typeof(Projectile));
			throwing_star = GameObject.Find("ThrowingStar");
			throwing_star_code = (Projectile)throwing_star.GetComponent(typeof(Projectile));
		}
		if (is_boss)
		{
			found = GameObject.FindGameObjectWithTag("UI");
			uiContainer = (UIContainer)found.GetComponent(typeof(UIContainer));
		}
		enemies = (Array)(System.Array)GameObject.FindGameObjectsWithTag("Enemy");
		// An opposite-side enemy is hidden 100 units below. Update lifts it back by 100 once the
		// player passes it.
		if (isOppositeEnemy)
		{
			Vector3 position = transform.position;
			position.y = transform.position.y - 100f;
			transform.position = position;
		}
		camera_script = (CameraScroll)GameObject.FindWithTag("MainCamera").GetComponent(typeof(CameraScroll));
		// first_spot is the walk-in destination. Update subtracts first_speed each frame, so a
		// positive speed moves the boss toward smaller x.
		if (!isOppositeEnemy)
		{
			first_spot = transform.position.x - on_screen_move;
			first_speed = 0.05f;
		}
		else
		{
			first_spot = transform.position.x + on_screen_move;
			first_speed = -0.05f;
		}
		sfx = (AudioSource)gameObject.AddComponent("AudioSource");
		if (isCutsceneCharacter)
		{
			is_triggered = true;
		}
		// Starts the help-screen countdown from zero and enables it.
		upArrowShotTimer = 0f;
		checkArrowUsage = true;
		return UnityRuntimeServices.EmptyEnumerator;
	}

	/// <summary>
	/// The code before the first yield runs inside StartCoroutine, so isLeaping is already true by
	/// the next Update check and a second leap is not started. The coroutine only waits out the
	/// wind-up before playing the debris effect and sound, and Update does the movement.
	/// </summary>
	public virtual System.Collections.IEnumerator StartLeap()
	{
		ignoreHitsForLeap = true;
		dont_attack = true;
		JUMP_ANIM_LENGTH = transform.animation["jump"].length;
		lastLeap = Time.time;
		isLeaping = true;
		jumpLerpVal = 0f;
		leapStartPos = myTransform.position;
		if (jumpTarget == TOPRIGHT)
		{
			leapEndPos = topRight;
		}
		else
		{
			leapEndPos = topLeft;
		}
		ChangeState("jump");
		// Polls once per frame until the jump clip passes the wind-up time.
		while (transform.animation["jump"].time < JUMP_WIND_UP_LENGTH)
		{
			yield return new WaitForEndOfFrame();
		}
		lastJumpAnimTime = transform.animation["jump"].time;
		specialFXManager.StartFX(transform.position, "debrisRockBrownNoStrike");
		sfxAudioSource.volume = 1f;
		sfxAudioSource.PlayOneShot(hanyaAudioClips[0]);
	}

	/// <summary>
	/// Turning checkArrowUsage off stops the timer from showing the screen again. UI input is
	/// re-enabled so the screen can be dismissed.
	/// </summary>
	public virtual void ShowArrowHelpScreen()
	{
		StartCoroutine_Auto(uiContainer.ShowBowAndArrowScreen());
		uiContainer.SetIgnoreUIInput(false);
		upArrowShotTimer = 0f;
		checkArrowUsage = false;
	}

	public virtual void StopArrowTimer()
	{
		checkArrowUsage = false;
	}

	/// <summary>
	/// The early returns run in order: death or revival handling, locked states, flinch, the
	/// entrance walk-in and the distance gate for melee. Only after these do the phase and movement
	/// logic run.
	/// </summary>
	public override void Update()
	{
		// When ranged, this 7 serves as both the horizontal and the vertical attack range.
		int rangedAttackRange = 7;
		int meleeVerticalRange = 1;
		// A dead companion is held at 0.4 normalized time of its death clip. A death clip playing
		// between 0.5 and 0.98 marks the companion revived, and the next frame resets it to idle
		// and attacking.
		if (is_companion && transform.animation.IsPlaying(death_anim) && already_dead && !(transform.animation[death_anim].normalizedTime <= 0.4f))
		{
			transform.animation[death_anim].normalizedTime = 0.4f;
		}
		else
		{
			if (is_companion && transform.animation.IsPlaying(death_anim) && !(transform.animation[death_anim].normalizedTime < 0.5f) && !(transform.animation[death_anim].normalizedTime > 0.98f))
			{
				revived = true;
				return;
			}
			if (revived)
			{
				revived = false;
				anm = idle_anim;
				state = "attacking";
			}
		}
		// Nothing runs while dead or knocked down, or, for an enemy, until the player's kill count
		// reaches enemy_count.
		if (anm == death_anim || (is_enemy && player.num_kills < enemy_count) || anm == knockdown_anim || already_dead)
		{
			return;
		}
		// The timer advances before the flinch return, so it keeps counting while the boss
		// flinches.
		upArrowShotTimer += Time.deltaTime;
		if (checkArrowUsage && upArrowShotTimer > 60f)
		{
			ShowArrowHelpScreen();
		}
		if (transform.animation.IsPlaying("flinch"))
		{
			return;
		}
		// The flame shows only while the current clip is between 0.204 and 1.25 seconds in, and
		// only when the boss is not in attack2, walk or a leap.
		if (!transform.animation.IsPlaying("attack2") && !transform.animation.IsPlaying("walk") && !isLeaping && transform.animation[anm].time > 0.204f && transform.animation[anm].time < 1.25f)
		{
			flameVFX.SetActiveRecursively(true);
			flameVFX.transform.localPosition = flameVFXPos;
			flameVFX.transform.localRotation = Quaternion.Euler(flameVFXRot);
			flameVFX.transform.localScale = flameVFXScale;
		}
		else
		{
			flameVFX.SetActiveRecursively(false);
		}
		target = null;
		target_go = GameObject.FindWithTag("Player");
		target = target_go.transform;
		following_player = false;
		if (target == null && idle_anim != string.Empty)
		{
			ChangeState(idle_anim);
			return;
		}
		float distanceToTarget = Vector3.Distance(transform.position, target.transform.position);
		if (!isCutsceneCharacter)
		{
			// The entrance is triggered once the player is within 9 units horizontally.
			if (!is_active && !isOppositeEnemy && !is_triggered && !reached_first_spot && !(Mathf.Abs(transform.position.x - target.position.x) >= 9f))
			{
				is_triggered = true;
				transform.animation.Play(walk_anim);
			}
			else if (!is_active && isOppositeEnemy && !is_triggered && !reached_first_spot && target.position.x - transform.position.x > 9f)
			{
				if (isOppositeEnemy && !did_opposite_enemy)
				{
					Vector3 position = transform.position;
					position.y = transform.position.y + 100f;
					transform.position = position;
					did_opposite_enemy = true;
				}
				if (is_companion)
				{
					is_triggered = true;
				}
				transform.animation.Play(walk_anim);
			}
			// Steps toward first_spot by first_speed × smoothDeltaTime × 100. At 60 fps with speed
			// 0.05 that is about 0.083 units per frame. It returns until within 0.1.
			if (!(Mathf.Abs(transform.position.x - first_spot) <= 0.1f) && !reached_first_spot && is_triggered)
			{
				Vector3 position = transform.position;
				position.x = transform.position.x - first_speed * (Time.smoothDeltaTime * 100f);
				transform.position = position;
				return;
			}
			// On arrival, a leap already in progress drifts toward topRight at jumpspeed.
			if (!(Mathf.Abs(transform.position.x - first_spot) > 0.1f) && is_triggered)
			{
				reached_first_spot = true;
				if (isLeaping)
				{
					myTransform.position = Vector3.Lerp(myTransform.position, topRight, Time.deltaTime * jumpspeed);
					transform.animation.Play("jump");
				}
			}
			else if (!reached_first_spot)
			{
				return;
			}
		}
		// A melee boss stays inactive until within 10 units.
		if (!is_active && !(distanceToTarget <= 10f) && is_melee)
		{
			return;
		}
		is_active = true;
		// Tracks the two smallest distances from tagged enemies to the target, skipping Untagged
		// objects.
		if (!is_companion)
		{
			float nearest = 99999f;
			float secondNearest = 99999f;
			System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(enemies);
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				if (!(current is GameObject))
				{
					current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(GameObject));
				}
				GameObject enemy = (GameObject)current;
				if (enemy.transform.tag != "Untagged")
				{
					float distance = Vector3.Distance(enemy.transform.position, target.transform.position);
					UnityRuntimeServices.Update(enumerator, enemy);
					if (!(distance >= nearest))
					{
						float previousNearest = nearest;
						nearest = distance;
						secondNearest = previousNearest;
					}
					else if (!(distance >= secondNearest))
					{
						secondNearest = distance;
					}
					if (!(nearest <= secondNearest))
					{
						float swap = nearest;
						nearest = secondNearest;
						secondNearest = swap;
					}
				}
			}
		}
		if (is_boss)
		{
			// Health-bar visibility doubles as a once-only flag for starting the boss music.
			camera_target_zoom = 6.25f;
			if (!uiContainer.bossHealth.active)
			{
				_MCP.PlayBossMusic();
			}
			uiContainer.bossHealth.active = true;
		}
		if (camera_zoom != camera_target_zoom && is_boss)
		{
			// Eases 4% of the remaining gap per frame. For example, zooming from 5 toward 6.25
			// gives 5.05 on the first frame.
			camera_zoom += (camera_target_zoom - camera_zoom) * 0.04f;
			Camera.main.orthographicSize = camera_zoom;
		}
		Vector3 direction = default(Vector3);
		// 0 when the boss is left of the target, which makes a retreat aim 8 units to the target's
		// right.
		int retreatSide = 1;
		if (myTransform.position.x - target.position.x < 0)
		{
			retreatSide = 0;
		}
		// Falling uses a fast lerp toward dropPoint and ends once y is within 0.1.
		if (isLeapDisabled && isFalling)
		{
			myTransform.position = Vector3.Lerp(myTransform.position, dropPoint, Time.deltaTime * 10f);
			if (Mathf.Abs(myTransform.position.y - dropPoint.y) < 0.1f)
			{
				isFalling = false;
			}
		}
		else
		{
			// While airborne and idle, the boss faces the target with scale ±45 and starts a leap
			// once leapTimer seconds have passed since lastLeap.
			if (!isLeaping && !isLeapDisabled && !isFalling)
			{
				Vector3 localScale = transform.localScale;
				if (myTransform.position.x - target.position.x > 0)
				{
					localScale.x = -45;
				}
				else if (myTransform.position.x - target.position.x < 0)
				{
					localScale.x = 45;
				}
				if (reverse_animations)
				{
					localScale.x = 0f - localScale.x;
				}
				transform.localScale = localScale;
				if (Time.time - lastLeap >= (float)leapTimer)
				{
					StartCoroutine(StartLeap());
				}
			}
			if (isLeaping && !isLeapDisabled && !isFalling)
			{
				// Movement waits for the wind-up. Lerp clamps its parameter, so the final frame
				// lands exactly on leapEndPos, then re-enables hits and attacks and flips the next
				// target.
				if (!(transform.animation["jump"].time <= JUMP_WIND_UP_LENGTH))
				{
					float lerpRate = 1f / (JUMP_LAND_TIME - JUMP_WIND_UP_LENGTH);
					jumpLerpVal += Time.deltaTime * lerpRate;
					myTransform.position = Vector3.Lerp(leapStartPos, leapEndPos, jumpLerpVal);
					if (!(jumpLerpVal < 1f))
					{
						ignoreHitsForLeap = false;
						dont_attack = false;
						specialFXManager.StartFX(myTransform.position, "CFXM_GroundSmokeExplosionAlt");
						isLeaping = false;
						if (jumpTarget == TOPRIGHT)
						{
							jumpTarget = TOPLEFT;
						}
						else
						{
							jumpTarget = TOPRIGHT;
						}
					}
				}
			}
			else
			{
				// State logic for when no airborne leap is interpolating. In the air, the
				// position-apply step below is skipped by its isLeapDisabled check.
				if (state == "attacking")
				{
					direction = target.position - myTransform.position;
					target_position = target.position;
					if (!is_melee && !is_companion)
					{
						// A ranged attacker aims for a point attack_distance-1 from its own x, on
						// the side away from the target, to keep its distance.
						if (!(target.position.x >= myTransform.position.x))
						{
							target_position.x = myTransform.position.x + (attack_distance - 1f);
						}
						else
						{
							target_position.x = myTransform.position.x - (attack_distance - 1f);
						}
					}
				}
				else if (state == "retreating")
				{
					// A retreat point is chosen only while new_position is zeroed. Its y jitter
					// comes from the integer Random.Range(-3, 3), which gives -3 to 2.
					if (new_position.x == 0f && new_position.y == 0f)
					{
						new_position = target.position;
						if (retreatSide == 0)
						{
							new_position.x += 8f;
						}
						else
						{
							new_position.x -= 8f;
						}
						new_position.y += (float)UnityEngine.Random.Range(-3, 3);
					}
					direction = new_position - myTransform.position;
					target_position = new_position;
				}
				else if (state == "flanking")
				{
					direction = target.position - myTransform.position;
					new_position = target.position;
					target_position = new_position;
				}
				if (Vector3.Distance(target_position, myTransform.position) < 1f && !following_player)
				{
					state = "attacking";
				}
				direction = Vector3.Normalize(direction);
				float targetDistance = Vector2.Distance(new Vector2(myTransform.position.x, myTransform.position.y), new Vector2(target_position.x, target_position.y));
				// Beyond 30 units in the x-y plane, the rest of the frame is skipped, including
				// animation playback.
				if (!(targetDistance <= 30f))
				{
					return;
				}
				float verticalDistance = Mathf.Abs(myTransform.position.y - target_position.y);
				Vector3 unscaledDirection = direction;
				// The normalized direction is scaled to a per-frame step of walk_speed × 5 ×
				// smoothDeltaTime.
				direction.x = direction.x * Time.smoothDeltaTime * walk_speed * 5f;
				direction.y = direction.y * Time.smoothDeltaTime * walk_speed * 5f;
				bool moved = false;
				// Movement is considered only when more than 2 units away in x or more than 0.4 in
				// y.
				if (Mathf.Abs(myTransform.position.x - target_position.x) > 2f || !(Mathf.Abs(myTransform.position.y - target_position.y) <= 0.4f))
				{
					Vector3 newPosition = new Vector3(transform.position.x + direction.x, transform.position.y + direction.y, transform.position.z);
					// Inside attack range, a ranged attacker moves only vertically, by a full step
					// toward the target's side.
					if (!is_melee && state == "attacking" && !isLeaping && !(Mathf.Abs(target.position.x - transform.position.x) >= attack_distance - 1f))
					{
						if (!(unscaledDirection.y >= 0f))
						{
							newPosition.y = transform.position.y - Time.smoothDeltaTime * walk_speed * 5f;
						}
						else
						{
							newPosition.y = transform.position.y + Time.smoothDeltaTime * walk_speed * 5f;
						}
						newPosition.x = transform.position.x;
					}
					if (!(Mathf.Abs(myTransform.position.x - target_position.x) >= 2f))
					{
						newPosition.x = transform.position.x;
					}
					Vector3 flippedScale = transform.localScale;
					if ((direction.x < 0f && transform.localScale.x > 0f) || (direction.x > 0f && transform.localScale.x < 0f))
					{
						flippedScale.x = 0f - transform.localScale.x;
					}
					if (reverse_animations)
					{
						flippedScale.x = 0f - flippedScale.x;
					}
					transform.localScale = flippedScale;
					// The position is applied only in the grounded phase and only when no attack,
					// hit, knockdown or death clip is playing.
					if (!transform.animation.IsPlaying(attack_anim) && !transform.animation.IsPlaying(hit_anim) && !transform.animation.IsPlaying(knockdown_anim) && !transform.animation.IsPlaying(death_anim) && !isLeaping && isLeapDisabled)
					{
						transform.position = newPosition;
						moved = true;
					}
				}
				// A melee boss reacts to the player being hit with an even chance of flanking or
				// retreating.
				if (player.being_hit && is_melee)
				{
					float roll = UnityEngine.Random.Range(0f, 1f);
					if (!(roll >= 0.5f))
					{
						state = "flanking";
					}
					else
					{
						state = "retreating";
					}
					frame_count = 0;
				}
				// frame_count counts frames and wraps to 0 after reaching 30.
				int previousFrameCount = frame_count;
				frame_count = previousFrameCount + 1;
				if (previousFrameCount >= 30 && !following_player && !isLeaping)
				{
					frame_count = 0;
				}
				int attackRange = 0;
				if (!is_melee)
				{
					attackRange = rangedAttackRange;
				}
				else
				{
					attackRange = (int)attack_distance;
				}
				if (targetDistance < attackRange && !alreadyHit && anm != death_anim && anm != hit_anim && anm != knockdown_anim && !following_player && !isLeaping)
				{
					int verticalRange = 0;
					if (!is_melee)
					{
						verticalRange = rangedAttackRange;
					}
					else
					{
						verticalRange = meleeVerticalRange;
					}
					// An attack needs no flank or retreat in progress, the hit_speed cooldown
					// since last_hit_time to have passed, and vertical distance within range.
					if (state != "flanking" && state != "retreating" && Time.time - last_hit_time > hit_speed && verticalDistance < verticalRange && !isLeaping)
					{
						bool canAttack = true;
						// While the player plays an attack clip, Random.Range(0, 20) > 1 holds for
						// 18 of 20 values, so the boss holds back 90% of the time.
						if ((target.animation.IsPlaying("lightAttack") || target.animation.IsPlaying("heavyAttack") || target.animation.IsPlaying("LLLcombo") || target.animation.IsPlaying("doubleHit") || target.animation.IsPlaying("chopThrust") || target.animation.IsPlaying("leapingUppercut") || target.animation.IsPlaying("doubleSlash") || target.animation.IsPlaying("overheadChop") || target.animation.IsPlaying("tripleThreat") || target.animation.IsPlaying("chopThrustHack") || target.animation.IsPlaying("spinJump") || target.animation.IsPlaying("jumpingAttack")) && UnityEngine.Random.Range(0, 20) > 1)
						{
							canAttack = false;
						}
						if (canAttack)
						{
							if (!transform.animation.IsPlaying("attack1") && !transform.animation.IsPlaying("attack2") && !transform.animation.IsPlaying("attack3") && !transform.animation.IsPlaying("attack3_2") && !transform.animation.IsPlaying("attack4_2") && !transform.animation.IsPlaying("attack4") && !transform.animation.IsPlaying("attack5") && !transform.animation.IsPlaying("attack6"))
							{
								if (is_melee)
								{
									// Melee picks one of five attack suffixes at random.
									Array attackSuffixes = new Array(new object[5] { "1", "3", "3_2", "4", "4_2" });
									anm = Boo.Lang.Runtime.RuntimeServices.op_Addition("attack", attackSuffixes[UnityEngine.Random.Range(0, attackSuffixes.length)]);
									sfx.loop = false;
									sfx.clip = attack_sound;
									sfx.Play();
								}
								else
								{
									// A ranged shot re-enables hit counting, so the boss can be
									// damaged while shooting.
									anm = "attack2";
									ignoreHitsForLeap = false;
								}
								attack_anim = anm;
							}
						}
						else if (!is_melee && !transform.animation.IsPlaying("attack1") && !transform.animation.IsPlaying("attack2") && !transform.animation.IsPlaying("attack3") && !transform.animation.IsPlaying("attack4") && !transform.animation.IsPlaying("attack3_2") && !transform.animation.IsPlaying("attack4_2") && !transform.animation.IsPlaying("attack5") && !transform.animation.IsPlaying("attack6"))
						{
							// A ranged boss that holds back retreats instead.
							state = "retreating";
							anm = walk_anim;
						}
					}
					// new_position is cleared so the next retreat picks a fresh point.
					state = "attacking";
					new_position.x = 0f;
					new_position.y = 0f;
				}
				else if (anm != death_anim && anm != hit_anim && anm != knockdown_anim && !isLeaping && !transform.animation.IsPlaying("attack1") && !transform.animation.IsPlaying("attack2") && !transform.animation.IsPlaying("attack3") && !transform.animation.IsPlaying("attack4") && !transform.animation.IsPlaying("attack3_2") && !transform.animation.IsPlaying("attack4_2") && !transform.animation.IsPlaying("attack5") && !transform.animation.IsPlaying("attack6"))
				{
					// Idle is shown only if the boss did not move this frame and an idle clip
					// exists.
					if (!moved && idle_anim != string.Empty)
					{
						anm = idle_anim;
					}
					else
					{
						anm = walk_anim;
					}
				}
				// A ranged boss more than 0.4 off vertically walks to line up, unless it is
				// already shooting.
				if (!is_melee && !(verticalDistance <= 0.4f) && !isLeaping && anm != "attack2")
				{
					anm = walk_anim;
					state = "attacking";
				}
				// The arrow is released in a 0.45 to 0.5 normalized-time window of attack2, on the
				// first frame inside that window only.
				bool inShotWindow = !is_melee && !(transform.animation["attack2"].normalizedTime <= 0.45f) && !(transform.animation["attack2"].normalizedTime >= 0.5f);
				// The arrow starts 3 units above the boss. Facing sets the sign of its speed, and
				// a negative x scale also shifts it 3 units left.
				if (inShotWindow && !projectile_released)
				{
					Vector3 arrowPosition = arrow.transform.position;
					arrowPosition.x = transform.position.x;
					arrowPosition.y = transform.position.y + 3f;
					arrow.transform.position = arrowPosition;
					arrow_code.shoot_down = true;
					arrow_code.is_attacking = true;
					if (transform.localScale.x < 0f)
					{
						arrow_code.speed = 0.5f;
						Vector3 shiftedArrowPosition = arrow.transform.position;
						shiftedArrowPosition.x = arrow.transform.position.x - 3f;
						arrow.transform.position = shiftedArrowPosition;
					}
					else
					{
						arrow_code.speed = -0.5f;
					}
					sfxAudioSource.volume = 0.5f;
					sfxAudioSource.PlayOneShot(hanyaAudioClips[1]);
				}
				// Storing the window flag re-arms the release once normalized time leaves the
				// window.
				projectile_released = inShotWindow;
				transform.animation.Play(anm);
				DoTiming();
				// The hit flag is cleared once none of the listed attack clips is playing.
				if (didhit && !transform.animation.IsPlaying("attack1") && !transform.animation.IsPlaying("attack2") && !transform.animation.IsPlaying("attack3") && !transform.animation.IsPlaying("attack4") && !transform.animation.IsPlaying("attack5") && !transform.animation.IsPlaying("attack6"))
				{
					didhit = false;
				}
			}
		}
	}

	/// <summary>
	/// Restarts the hit clip unless the boss is dying, waits its length plus one frame, then either
	/// starts the leap that IsHit requested or walks.
	/// </summary>
	public override System.Collections.IEnumerator Flash()
	{
		if (!transform.animation.IsPlaying(death_anim) && anm != death_anim)
		{
			transform.animation[hit_anim].time = 0f;
			ChangeState(hit_anim);
		}
		yield return new WaitForSeconds(transform.animation[hit_anim].length);
		yield return new WaitForEndOfFrame();
		if (gotoLeap)
		{
			StartCoroutine(StartLeap());
		}
		else
		{
			ChangeState(walk_anim);
		}
	}

	/// <summary>
	/// Returns false, without counting, while hits are ignored for a leap. Otherwise it counts the
	/// hit, switches phase at each multiple of three, and returns true.
	/// </summary>
	public override bool IsHit()
	{
		if (ignoreHitsForLeap)
		{
			return false;
		}
		// Cleared on every counted hit, so only the hit that returns the boss to the air requests
		// a leap.
		gotoLeap = false;
		hitCounter++;
		if (hitCounter >= hitCap && !isLeapDisabled)
		{
			isLeapDisabled = true;
			is_flying = false;
			is_melee = true;
			isFalling = true;
			dropPoint = new Vector3(myTransform.position.x, myTransform.position.y - 4f, myTransform.position.z);
			isLeaping = false;
			hitCap += 3;
			return true;
		}
		if (hitCounter >= hitCap && isLeapDisabled)
		{
			is_melee = false;
			isFalling = false;
			isLeapDisabled = false;
			hitCap += 3;
			// Hits are ignored until that leap lands. Resetting lastLeap keeps Update's timer from
			// starting a second leap alongside the one Flash starts.
			ignoreHitsForLeap = true;
			gotoLeap = true;
			lastLeap = Time.time;
			is_flying = true;
			return true;
		}
		return true;
	}
}
