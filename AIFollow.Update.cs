/*
 * Runs one frame of behaviour for an AI-controlled fighter, companion or boss. Update first
 * handles per-name special cases, the entrance walk to first_spot and target choice. It then picks
 * a destination for the current state ("attacking", "retreating", "flanking" or "bombing"), steps
 * toward it, chooses and plays an attack animation, releases pooled projectiles and applies swoop
 * offsets. A new_position of (0,0) is the shared signal that the next frame must compute a fresh
 * destination, so every state change resets it. Many steps return early, so the order of checks
 * decides which behaviour wins in a given frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;
using UnityScript;
using UnityScript.Lang;

public partial class AIFollow : InteractiveObject
{
	/// <summary>
	/// Each phase below can end the frame with a return: death and special animations, entrance,
	/// crowd control, destination choice, movement, attack choice, projectile release, then facing,
	/// swoop offsets and stuck detection. The vertical swoop offset is removed near the start and
	/// added back near the end, so the movement code always works on the unshifted position.
	/// </summary>
	public override void Update()
	{
		// Each "]" press while alive adds one to cheat_keys. A non-boss, non-companion drops to
		// hitPoints 1 with hits 0 from the fifth press on, and a boss from the sixth. hits then
		// stays below hitPoints, so death is not triggered this frame.
		if (Input.GetKeyDown("]"))
		{
			// The increment sits behind !already_dead, so presses made after death are not
			// counted.
			if (!already_dead && ++cheat_keys >= 5 && !is_boss && !is_companion)
			{
				hitPoints = 1;
				hits = 0;
			}
			else if (!already_dead && cheat_keys >= 6 && is_boss && !is_companion)
			{
				hitPoints = 1;
				hits = 0;
			}
		}
		// For objects named "jei", during the first 70% of hit_anim the body slides 0.1 units each
		// frame against its scale sign. A negative x scale moves it +x and a positive one -x. The
		// step is per frame and not scaled by time.
		if (base.transform.name.Contains("jei") && base.transform.animation.IsPlaying(hit_anim) && base.transform.animation[hit_anim].normalizedTime <= 0.7f)
		{
			Vector3 jeiPosition = base.transform.position;
			if (base.transform.localScale.x < 0f)
			{
				jeiPosition.x += 0.1f;
			}
			else
			{
				jeiPosition.x -= 0.1f;
			}
			base.transform.position = jeiPosition;
		}
		// The world-space view corners are taken at the near clip plane, and both x values are
		// shifted by +2. Later clamps use screenMax.x - 2 and screenMin.x + 2. If the view spans x
		// -10 to 10, screenMin.x becomes -8 and screenMax.x becomes 12, so positions are kept
		// within -6 to 10.
		GameObject mainCamera = GameObject.FindWithTag("MainCamera");
		Vector3 screenMin = mainCamera.camera.ViewportToWorldPoint(new Vector3(0, 0, mainCamera.camera.nearClipPlane));
		Vector3 screenMax = mainCamera.camera.ViewportToWorldPoint(new Vector3(1, 1, mainCamera.camera.nearClipPlane));
		screenMin.x += 2f;
		screenMax.x += 2f;
		// These are the vertical walk band limits. maxY is raised to 0 on levels whose name
		// contains "Level 8".
		float maxY = -0.32f;
		float minY = -4.4f;
		if (Application.loadedLevelName.Contains("Level 8"))
		{
			maxY = 0f;
		}
		// While knocked down, a body pushed to either clamp edge is tweened back inside over 0.15
		// s, at most once every 0.5 s. With the -10 to 10 view above, a body past x 10 is sent to
		// 8, and one below -6 is sent to -4.
		if (base.transform.animation.IsPlaying(knockdown_anim))
		{
			if (base.transform.position.x > screenMax.x - 2f && Time.time - last_bounce > 0.5f)
			{
				// Cancelling first stops any tween already running on this object, so it cannot
				// fight the bounce tween.
				LeanTween.cancel(base.transform.gameObject);
				LeanTween.moveX(base.transform.gameObject, screenMax.x - 4f, 0.15f, new Hash { 
				{
					"ease",
					new Func<float, float, float, float>(LeanTween.easeOutQuad)
				} });
				last_bounce = Time.time;
			}
			else if (base.transform.position.x < screenMin.x + 2f && Time.time - last_bounce > 0.5f)
			{
				LeanTween.cancel(base.transform.gameObject);
				LeanTween.moveX(base.transform.gameObject, screenMin.x + 4f, 0.15f, new Hash { 
				{
					"ease",
					new Func<float, float, float, float>(LeanTween.easeOutQuad)
				} });
				last_bounce = Time.time;
			}
		}
		// Once the "surface" clip of moguraboss is 90% done, anm switches to walk and the clip is
		// stopped. PlayAnimation can then start the walk later this frame.
		if (base.name == "moguraboss" && base.transform.animation.IsPlaying("surface") && base.transform.animation["surface"].normalizedTime >= 0.9f)
		{
			anm = walk_anim;
			base.transform.animation.Stop();
		}
		// dont_attack keeps other AIs from picking this object as a target in the search further
		// down. shadowdemon-2 is left alone here; its flag is cleared only when a fresh
		// destination is chosen.
		if (base.transform.animation.IsPlaying("openwell") || base.transform.animation.IsPlaying("surface") || base.transform.animation.IsPlaying("dig"))
		{
			dont_attack = true;
		}
		else if (base.transform.name != "shadowdemon-2")
		{
			dont_attack = false;
		}
		// While "dig" plays, the whole Update stops. When it ends, the body reappears up to 9
		// units away on each axis, clamped to the walk band and view. For example, starting at (3,
		// -2) with rolls (+8, +5) gives (11, 3), and y is then clamped to maxY. The "surface" clip
		// starts there and the scale pops from 1 back to its original values.
		if (anm == "dig")
		{
			if (base.transform.animation.IsPlaying("dig"))
			{
				return;
			}
			anm = "surface";
			base.transform.animation.Play("surface");
			Vector3 digPosition = base.transform.position;
			digPosition.x += UnityEngine.Random.RandomRange(-9f, 9f);
			digPosition.y += UnityEngine.Random.RandomRange(-9f, 9f);
			if (digPosition.y > maxY)
			{
				digPosition.y = maxY;
			}
			else if (digPosition.y < minY)
			{
				digPosition.y = minY;
			}
			if (digPosition.x > screenMax.x - 2f)
			{
				digPosition.x = screenMax.x - 2f;
			}
			else if (digPosition.x < screenMin.x + 2f)
			{
				digPosition.x = screenMin.x + 2f;
			}
			base.transform.position = digPosition;
			// "surface" starts at a quarter of its length. In the entrance branch this lands
			// within the 0.5 window where the debris effect fires.
			base.transform.animation["surface"].normalizedTime = 0.25f;
			Vector3 surfaceScale = base.transform.localScale;
			surfaceScale.x = 1f;
			surfaceScale.y = 1f;
			base.transform.localScale = surfaceScale;
			sfx.PlayOneShot(dig_sound);
			LeanTween.scaleX(base.transform.gameObject, original_scale_x, 0.25f, new Hash { 
			{
				"ease",
				new Func<float, float, float, float>(LeanTween.easeOutQuad)
			} });
			LeanTween.scaleY(base.transform.gameObject, original_scale_y, 0.25f, new Hash { 
			{
				"ease",
				new Func<float, float, float, float>(LeanTween.easeOutQuad)
			} });
			// The hit streak and a strong camera shake mark the re-emergence.
			num_hits_in_a_row = 0;
			camera_script.DoShake(0.85f, 0.97f);
		}
		// The death check runs before the bossTakingOver return, so a boss can still die while its
		// takeover coroutine runs.
		if (!already_dead && hits >= hitPoints)
		{
			StartCoroutine_Auto(DoDeath());
		}
		// bossTakingOver is set just before OgreStalagtiteRain starts. Until it is cleared, none
		// of the code below runs, including movement and animation selection.
		if (bossTakingOver)
		{
			return;
		}
		// The ogre shakes the camera twice per walk cycle, at 0.6 s and 1.2 s of the walk clip.
		// The else-if chain allows at most one shake per frame. Example: clip time 0.65 fires the
		// first shake and 1.25 fires the second. A clip time lower than last frame's (the loop
		// wrapped) re-arms both.
		if (base.name.Equals("ogre"))
		{
			if ((prevOgreAnim == "walk" && anm != "walk") || (anm == "walk" && prevOgreAnim != "walk"))
			{
				ogreStomps[0] = false;
				ogreStomps[1] = false;
				prevOgreWalkTime = 0f;
			}
			else if (anm == "walk" && prevOgreAnim == "walk")
			{
				float time = base.transform.animation["walk"].time;
				if (time < prevOgreWalkTime)
				{
					ogreStomps[0] = false;
					ogreStomps[1] = false;
				}
				else if (!ogreStomps[0] && time > 0.6f)
				{
					ogreStomps[0] = true;
					camera_script.DoShake(0.1f, 0.1f);
				}
				else if (!ogreStomps[1] && time > 1.2f)
				{
					ogreStomps[1] = true;
					camera_script.DoShake(0.1f, 0.1f);
				}
				prevOgreWalkTime = time;
			}
		}
		// hebi loops dig_sound for as long as "walk" plays. It restarts the clip only when the
		// source is idle or holding a different clip, and it stops it once walk ends.
		if (base.name.Contains("hebi"))
		{
			if (base.transform.animation.IsPlaying("walk"))
			{
				if (!sfx.isPlaying || (sfx.isPlaying && sfx.clip != dig_sound))
				{
					sfx.loop = true;
					sfx.clip = dig_sound;
					sfx.Play();
				}
			}
			else if (!base.transform.animation.IsPlaying("walk") && sfx.isPlaying && sfx.clip == dig_sound)
			{
				sfx.loop = false;
				sfx.Stop();
			}
		}
		// prev_anm is stored before anm can change this frame. The facing code after PlayAnimation
		// compares the two to spot a newly started attack.
		prev_anm = anm;
		int side = 1;
		// This removes the swoop offset added at the end of the previous frame. prev_y_offset is
		// zeroed right away, so an early return later in this frame cannot subtract the same
		// offset twice.
		Vector3 offsetPosition = base.transform.position;
		offsetPosition.y -= prev_y_offset;
		base.transform.position = offsetPosition;
		prev_y_offset = 0f;
		// While a mogura surfaces, debris bursts at first_spot, and each burst shortens
		// mogura_emerge_delay by the falloff. Alpha is normalizedTime / 0.7 capped at 1, so 0.35
		// gives 0.5. The return keeps the body still until the clip leaves "surface".
		if (base.name.Contains("mogura") && base.transform.animation.IsPlaying("surface"))
		{
			if (Time.time - last_mogura_emerge_effect > mogura_emerge_delay && base.transform.animation["surface"].normalizedTime <= 0.5f)
			{
				last_mogura_emerge_effect = Time.time;
				specialFXManager.StartFX(new Vector3(first_spot, base.transform.position.y, base.transform.position.z - 0.1f), "debrisRockBrownNoStrike");
				mogura_emerge_delay -= mogura_emerge_delay_falloff;
			}
			SetAlpha(Mathf.Min(0.7f, base.transform.animation["surface"].normalizedTime) / 0.7f);
			return;
		}
		if (base.name.Contains("kappa"))
		{
			if (base.transform.animation.IsPlaying("leap"))
			{
				// During "leap", y rises linearly from kappa_start_y by 2 units over the clip;
				// halfway through it is kappa_start_y + 1.
				float y = kappa_start_y + base.transform.animation["leap"].normalizedTime * 2f;
				Vector3 leapPosition = base.transform.position;
				leapPosition.y = y;
				base.transform.position = leapPosition;
				return;
			}
			// The AICollision component is switched on once, the first frame after the kappa has
			// reached first_spot.
			if (!kappa_inited && reached_first_spot)
			{
				AICollision aICollision = (AICollision)GetComponent(typeof(AICollision));
				if (aICollision != null)
				{
					aICollision.enabled = true;
				}
				kappa_inited = true;
			}
		}
		// After triggering, the body waits start_delay seconds from start_delay_timer. With a
		// delay of 2 and a trigger at t = 10, it holds until t passes 12. A zero in either value
		// skips the wait.
		if (start_delay != 0 && start_delay_timer != 0f && !(Time.time - start_delay_timer > start_delay))
		{
			return;
		}
		// A dead companion's death clip is held at 40%. Once already_dead is cleared and the clip
		// plays on into the 50%–90% window, revived is flagged and the frame ends. The next frame
		// resets the companion to attacking.
		if (is_companion && base.transform.animation.IsPlaying(death_anim) && already_dead && base.transform.animation[death_anim].normalizedTime > 0.4f)
		{
			base.transform.animation[death_anim].normalizedTime = 0.4f;
		}
		else if (is_companion && base.transform.animation.IsPlaying(death_anim) && base.transform.animation[death_anim].normalizedTime >= 0.5f && base.transform.animation[death_anim].normalizedTime <= 0.9f && !revived)
		{
			revived = true;
			return;
		}
		if (revived)
		{
			revived = false;
			hits = 0;
			already_dead = false;
			anm = idle_anim;
			state = "attacking";
			// The zero destination forces a fresh attack position to be computed.
			new_position.x = 0f;
			new_position.y = 0f;
		}
		// Dead, hit or knocked-down bodies stop here, and so do enemies while player.num_kills is
		// below enemy_count (for example 2 kills with enemy_count 3). The only way through is a
		// finished hit or knockdown clip, which restarts walk and lets the frame continue.
		if (anm == death_anim || (is_enemy && player.num_kills < enemy_count) || anm == knockdown_anim || already_dead || anm == hit_anim)
		{
			if ((anm == hit_anim && !base.transform.animation.IsPlaying(hit_anim)) || (anm == knockdown_anim && !base.transform.animation.IsPlaying(knockdown_anim)))
			{
				base.transform.animation.Play(walk_anim);
			}
			else
			{
				return;
			}
		}
		// tomoe on "Level 13" also waits for the kill count.
		if (base.name.Contains("tomoe") && Application.loadedLevelName.Contains("Level 13") && player.num_kills < enemy_count)
		{
			return;
		}
		// Bodies named mogura_ or kappa are skipped here; they become visible through
		// ToggleVisibility when they reach first_spot.
		if (!made_visible && !base.name.Contains("mogura_") && !base.name.Contains("kappa"))
		{
			ForceVisible();
			made_visible = true;
		}
		if (is_companion && base.transform.animation.IsPlaying("flinch"))
		{
			return;
		}
		// The target is the nearest valid object in enemy_list by 2D distance. An object with
		// PlayerAttack has 5 subtracted, so it wins unless another is more than 5 units closer: a
		// player at 8 counts as 3 and beats an enemy at 4. Other candidates must be living,
		// active, not dont_attack, and enemy or companion.
		target = null;
		int closestTargetDistance = 999999;
		foreach (object item in enemy_list)
		{
			// enemy_list entries that are not already GameObjects are converted through the Boo
			// runtime's Coerce.
			GameObject candidate = ((!(item is GameObject)) ? ((GameObject)Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(GameObject))) : ((GameObject)item));
			float candidateDistance = Vector2.Distance(new Vector2(base.transform.position.x, base.transform.position.y), new Vector2(candidate.transform.position.x, candidate.transform.position.y));
			InteractiveObject interactiveObject = (InteractiveObject)candidate.GetComponent(typeof(InteractiveObject));
			if ((PlayerAttack)candidate.GetComponent(typeof(PlayerAttack)) != null)
			{
				candidateDistance -= 5f;
			}
			if (candidateDistance < (float)closestTargetDistance && ((interactiveObject != null && (interactiveObject.is_enemy || interactiveObject.is_companion) && interactiveObject.hits < interactiveObject.hitPoints && interactiveObject.is_active && !interactiveObject.dont_attack) || (PlayerAttack)candidate.GetComponent(typeof(PlayerAttack)) != null))
			{
				// The best distance is stored as an int, so later candidates are compared against
				// the truncated value. After a candidate at 6.9 the bar is 6, and one at 6.2 does
				// not replace it.
				closestTargetDistance = (int)candidateDistance;
				target_go = candidate;
				target = candidate.transform;
			}
		}
		// last_target_time marks when the target last changed.
		if (last_target != target_go)
		{
			last_target_time = Time.time;
		}
		last_target = target_go;
		following_player = false;
		// Without a target, a companion falls back to the object tagged "Player" and flags
		// following_player. Any other body idles and ends the frame.
		if (target == null)
		{
			if (is_companion)
			{
				target = GameObject.FindWithTag("Player").transform;
				following_player = true;
			}
			else
			{
				if (idle_anim != string.Empty)
				{
					ChangeState(idle_anim);
				}
				return;
			}
		}
		float distanceToTarget = Get2DDistance(base.transform.position, target.transform.position);
		// The entrance sequence is skipped for cutscene characters. A normal body triggers when
		// the target comes within trigger_distance on x. An isOppositeEnemy triggers once the
		// target is more than trigger_distance to its right, and is first lifted 100 units up.
		if (!isCutsceneCharacter)
		{
			if (!is_active && !isOppositeEnemy && !is_triggered && !reached_first_spot && Mathf.Abs(base.transform.position.x - target.position.x) < trigger_distance)
			{
				is_triggered = true;
				if (base.name.Contains("mogura_"))
				{
					HandlePauseAnims(false);
				}
				else if (base.name.Contains("kappa"))
				{
					HandlePauseAnims(false);
				}
				else
				{
					base.transform.animation.Play(walk_anim);
				}
				// start_delay_timer begins here, so the start_delay wait counts from the trigger
				// frame.
				start_delay_timer = Time.time;
				base.transform.animation.Play(walk_anim);
				return;
			}
			if (!is_active && isOppositeEnemy && !is_triggered && !reached_first_spot && target.position.x - base.transform.position.x > trigger_distance)
			{
				if (isOppositeEnemy && !did_opposite_enemy)
				{
					Vector3 hiddenPosition = base.transform.position;
					hiddenPosition.y += 100f;
					base.transform.position = hiddenPosition;
					did_opposite_enemy = true;
				}
				is_triggered = true;
				start_delay_timer = Time.time;
				base.transform.animation.Play(walk_anim);
				return;
			}
			// The entrance walk always moves toward -x by first_speed × smoothDeltaTime × 100;
			// first_speed 0.05 at 0.016 s gives 0.08 per frame. It continues only while the gap to
			// first_spot keeps shrinking, so an overshoot ends the walk.
			if (Mathf.Abs(base.transform.position.x - first_spot) > 0.1f && Mathf.Abs(base.transform.position.x - first_spot) < last_first_spot_distance && !reached_first_spot && is_triggered)
			{
				last_first_spot_distance = Mathf.Abs(base.transform.position.x - first_spot);
				Vector3 enterPosition = base.transform.position;
				enterPosition.x -= first_speed * (Time.smoothDeltaTime * 100f);
				base.transform.position = enterPosition;
				if (base.name.Contains("mogura_"))
				{
					if (Time.time - last_mogura_emerge_effect > mogura_emerge_delay)
					{
						mogura_emerge_delay -= mogura_emerge_delay_falloff;
						last_mogura_emerge_effect = Time.time;
						specialFXManager.StartFX(new Vector3(first_spot, base.transform.position.y, base.transform.position.z - 0.1f), "debrisRockBrownNoStrike");
					}
					// The shake grows as the mogura nears its spot. With on_screen_move 10 and 4
					// units left, the factor is 0.6 and the shake is 0.15.
					float shakeAmount = Mathf.Abs(base.transform.position.x - first_spot);
					shakeAmount = (on_screen_move - shakeAmount) / on_screen_move;
					camera_script.DoShake(shakeAmount * 0.25f);
				}
				base.transform.animation.Play(walk_anim);
				return;
			}
			// Arrival is within 0.1 of first_spot, or the first frame the gap grows. mogura_ and
			// kappa then play their emergence and end the frame, and everything else falls
			// through.
			if ((Mathf.Abs(base.transform.position.x - first_spot) <= 0.1f || Mathf.Abs(base.transform.position.x - first_spot) > last_first_spot_distance) && is_triggered && !reached_first_spot)
			{
				reached_first_spot = true;
				if (base.name.Contains("mogura_"))
				{
					ToggleVisibility();
					base.transform.animation.Play("surface");
					base.transform.animation["surface"].normalizedTime = 0.25f;
					Vector3 emergeScale = base.transform.localScale;
					emergeScale.x = 1f;
					emergeScale.y = 1f;
					base.transform.localScale = emergeScale;
					sfx.PlayOneShot(dig_sound);
					LeanTween.scaleX(base.transform.gameObject, original_scale_x, 0.25f, new Hash { 
					{
						"ease",
						new Func<float, float, float, float>(LeanTween.easeOutQuad)
					} });
					LeanTween.scaleY(base.transform.gameObject, original_scale_y, 0.25f, new Hash { 
					{
						"ease",
						new Func<float, float, float, float>(LeanTween.easeOutQuad)
					} });
					return;
				}
				if (base.name.Contains("kappa"))
				{
					ToggleVisibility();
					base.transform.animation.Play("leap");
					specialFXManager.StartFX(new Vector3(first_spot, kappa_start_y, base.transform.position.z - 0.1f), "splash", 90f, 0f, 0f);
					sfx.PlayOneShot(splash_sound);
					return;
				}
			}
			// Until first_spot is reached, no targeting, movement or attack runs.
			if (!reached_first_spot)
			{
				return;
			}
		}
		// An inactive grounded melee body wakes only within 15 units of its target. After that,
		// is_active stays set.
		if (!is_active && distanceToTarget > 15f && is_melee && !is_flying)
		{
			return;
		}
		is_active = true;
		// The boss bar is refreshed to full every frame until the boss takes its first hit.
		if (is_boss && hits == 0)
		{
			uiContainer.UpdateBossBar(1);
		}
		// Crowd control: among active, non-boss melee enemies with a tag, the two smallest
		// distances to this target are tracked. A melee enemy farther away than the second
		// smallest idles. For example, with others at 3 and 5, one at 7 waits.
		if (!is_companion)
		{
			float closestDistance = 99999f;
			float secondDistance = 99999f;
			foreach (object enemy in enemies)
			{
				GameObject other = ((!(enemy is GameObject)) ? ((GameObject)Boo.Lang.Runtime.RuntimeServices.Coerce(enemy, typeof(GameObject))) : ((GameObject)enemy));
				if (other.transform.tag == "Untagged")
				{
					continue;
				}
				AIFollow otherAI = (AIFollow)other.GetComponent(typeof(AIFollow));
				if (otherAI == null || !otherAI.is_enemy || !otherAI.is_active || !otherAI.is_melee || otherAI.is_boss)
				{
					continue;
				}
				float otherDistance = Get2DDistance(other.transform.position, target.transform.position);
				if (otherDistance < closestDistance)
				{
					secondDistance = closestDistance;
					closestDistance = otherDistance;
				}
				else if (otherDistance < secondDistance)
				{
					secondDistance = otherDistance;
				}
				if (closestDistance > secondDistance)
				{
					float swap = closestDistance;
					closestDistance = secondDistance;
					secondDistance = swap;
				}
			}
			// These loops replay swoop_sound once per clip length while walking or idle.
			// shadowdemon instead uses a fixed 0.75 s gap during the second half of its walk and
			// shakes the camera.
			if (base.name.Contains("ronin") && (anm == walk_anim || anm == idle_anim) && Time.time - last_flap_sound >= swoop_sound.length)
			{
				sfx.PlayOneShot(swoop_sound, 0.85f);
				last_flap_sound = Time.time;
			}
			if (base.name.Contains("foxfire") && (anm == walk_anim || anm == idle_anim) && Time.time - last_flap_sound >= swoop_sound.length)
			{
				sfx.PlayOneShot(swoop_sound, 0.85f);
				last_flap_sound = Time.time;
			}
			if (base.name.Contains("spider") && anm == walk_anim && Time.time - last_flap_sound >= swoop_sound.length)
			{
				sfx.PlayOneShot(swoop_sound, 1f);
				last_flap_sound = Time.time;
			}
			if (base.name.Contains("shadowdemon") && anm == walk_anim && Time.time - last_flap_sound >= 0.75f && base.transform.animation[walk_anim].normalizedTime > 0.5f)
			{
				sfx.PlayOneShot(swoop_sound, 1f);
				last_flap_sound = Time.time;
				camera_script.DoShake(0.4f);
			}
			// The waiting melee enemy keeps its looping swoop sound while walking and stops here,
			// before picking a destination.
			if (distanceToTarget > secondDistance && is_melee)
			{
				if (idle_anim != string.Empty)
				{
					ChangeState(idle_anim);
				}
				if (anm == walk_anim && swoop_sound != null && Time.time - last_flap_sound >= swoop_sound.length)
				{
					sfx.PlayOneShot(swoop_sound);
					last_flap_sound = Time.time;
				}
				return;
			}
		}
		// Bosses other than the listed names zoom the camera to 6.25. Boss music starts only on
		// the frame the boss health bar turns from inactive to active.
		if (is_boss)
		{
			if (!base.name.Equals("tree") && !base.name.Equals("jei-1") && !base.name.Equals("jei-2") && !base.name.Equals("assassin") && !base.name.Equals("assassin2"))
			{
				camera_target_zoom = 6.25f;
			}
			if (!uiContainer.bossHealth.active)
			{
				_MCP.PlayBossMusic();
			}
			uiContainer.bossHealth.active = true;
			if (base.name.Contains("assassin") && uiContainer.bossHealth1 != null)
			{
				uiContainer.bossHealth1.active = true;
			}
		}
		if (camera_zoom != camera_target_zoom && is_boss)
		{
			// The zoom closes deltaTime × 8 of the remaining gap each frame: from 5 toward 6.25 at
			// 0.02 s, it moves to 5.2.
			camera_zoom += (camera_target_zoom - camera_zoom) * (Time.deltaTime * 8f);
			Camera.main.orthographicSize = camera_zoom;
		}
		Vector3 moveDirection = default(Vector3);
		// side is 0 when the target is to the right. The melee retreat uses it to pick the x
		// offset.
		if (myTransform.position.x - target.position.x < 0f)
		{
			side = 0;
		}
		// A companion following the player gets a fresh flanking destination every frame.
		if (is_companion && following_player)
		{
			state = "flanking";
			new_position.x = 0f;
			new_position.y = 0f;
		}
		// A non-companion attacker within 1 unit of its target backs off into "retreating" unless
		// an attack clip is already running.
		if (!is_companion && state == "attacking" && Vector2.Distance(new Vector2(myTransform.position.x, myTransform.position.y), new Vector2(target.position.x, target.position.y)) < 1f)
		{
			Animation animation = base.transform.animation;
			if (!animation.IsPlaying("attack1") && !animation.IsPlaying("attack2") && !animation.IsPlaying("attack3") && !animation.IsPlaying("attack4") && !animation.IsPlaying("attack5") && !animation.IsPlaying("attack6"))
			{
				state = "retreating";
				last_state = "retreating";
				last_state_time = Time.time;
				new_position.x = 0f;
				new_position.y = 0f;
			}
		}
		// With no destination yet and standing over 0.5 above the target, komoriBoss has a 75%
		// chance to start bombing. It flies to the view edge on the target's side and rises 2 to 5
		// units, capped at maxY + 5.
		if (state == "attacking" && base.name.Contains("komoriBoss"))
		{
			if (new_position.x == 0f && new_position.y == 0f && base.transform.position.y - target.position.y > 0.5f && UnityEngine.Random.RandomRange(0f, 1f) > 0.25f)
			{
				state = "bombing";
				new_position.x = ((target.position.x < base.transform.position.x) ? screenMin.x : screenMax.x);
				new_position.y = base.transform.position.y + UnityEngine.Random.Range(2f, 5f);
				if (new_position.y > maxY + 5f)
				{
					new_position.y = maxY + 5f;
				}
				target_position = new_position;
			}
			moveDirection = new_position - base.transform.position;
		}
		else if (state == "bombing")
		{
			moveDirection = new_position - base.transform.position;
		}
		if (state == "attacking")
		{
			// A fresh attack spot is the target's position offset by standOff, which is 0.8 ×
			// attack_distance. ronin uses 9.25 three times in four, which matches its long-range
			// attack band. With attack_distance 5 and the target at x 10 on its left, the spot is
			// x 14.
			if (new_position.x == 0f && new_position.y == 0f)
			{
				if (base.transform.name == "shadowdemon-2")
				{
					dont_attack = false;
				}
				moveDirection = target.position - myTransform.position;
				target_position = target.position;
				float standOff = attack_distance * 0.8f;
				if (base.name.Contains("ronin"))
				{
					standOff = ((UnityEngine.Random.RandomRange(0f, 1f) <= 0.75f) ? 9.25f : standOff);
				}
				// When the target is to the left, the offset is + and last_facing becomes 1;
				// otherwise it is - and last_facing becomes -1. A side is kept until more than a
				// second has passed since it was chosen, and in the case where neither branch
				// applies, no offset is added.
				if (target.position.x < myTransform.position.x && (last_facing == 0f || last_facing > 0f || (last_facing < 0f && Time.time - last_facing_time > 1f)))
				{
					target_position.x += standOff;
					last_facing_time = Time.time;
					last_facing = 1f;
				}
				else if (last_facing == 0f || last_facing < 0f || (last_facing > 0f && Time.time - last_facing_time > 1f))
				{
					target_position.x -= standOff;
					last_facing_time = Time.time;
					last_facing = -1f;
				}
				new_position = target_position;
				// Destinations are clamped to the walk band on y and to the adjusted view on x.
				if (new_position.y > maxY)
				{
					new_position.y = maxY;
					target_position.y = maxY;
				}
				else if (new_position.y < minY)
				{
					new_position.y = minY;
					target_position.y = minY;
				}
				if (new_position.x > screenMax.x - 2f)
				{
					new_position.x = screenMax.x - 2f;
					target_position.x = new_position.x;
				}
				else if (target_position.x < screenMin.x + 2f)
				{
					new_position.x = screenMin.x + 2f;
					target_position.x = new_position.x;
				}
			}
			// Direction is recomputed each frame from the stored new_position, so a destination
			// persists until something resets it to (0,0).
			moveDirection = new_position - myTransform.position;
		}
		else if (state == "retreating")
		{
			// A fresh melee retreat point is 8 units beyond the target on x, + when the target is
			// to the right. Ranged retreats move away from the target: Range(int, int) excludes
			// its maximum, so the offset is 5 to 9 on one side and 6 to 10 on the other. y varies
			// by ±5.
			if (new_position.x == 0f && new_position.y == 0f)
			{
				if (base.transform.name == "shadowdemon-2")
				{
					dont_attack = false;
				}
				new_position = target.position;
				if (is_melee)
				{
					if (side == 0)
					{
						new_position.x += 8f;
					}
					else
					{
						new_position.x -= 8f;
					}
				}
				else if (target.position.x < myTransform.position.x)
				{
					new_position.x += 8 + UnityEngine.Random.Range(-3, 2);
				}
				else
				{
					new_position.x -= 8 + UnityEngine.Random.Range(-2, 3);
				}
				new_position.y += UnityEngine.Random.Range(-5f, 5f);
			}
			// Unlike the attack branch, the clamps here and in flanking also rerun on frames that
			// keep an existing destination.
			target_position = new_position;
			if (new_position.y > maxY)
			{
				new_position.y = maxY;
				target_position.y = maxY;
			}
			else if (new_position.y < minY)
			{
				new_position.y = minY;
				target_position.y = minY;
			}
			if (new_position.x > screenMax.x - 2f)
			{
				new_position.x = screenMax.x - 2f;
				target_position.x = new_position.x;
			}
			else if (target_position.x < screenMin.x + 2f)
			{
				new_position.x = screenMin.x + 2f;
				target_position.x = new_position.x;
			}
			moveDirection = new_position - myTransform.position;
		}
		else if (state == "flanking")
		{
			moveDirection = target.position - myTransform.position;
			// A fresh flank point is 8 units from the target on x, with the direction picked by
			// the sign of the target's x scale.
			if (new_position.x == 0f && new_position.y == 0f)
			{
				if (base.transform.name == "shadowdemon-2")
				{
					dont_attack = false;
				}
				new_position = target.position;
				if (target.localScale.x < 0f)
				{
					new_position.x += 8f;
				}
				else
				{
					new_position.x -= 8f;
				}
				target_position = new_position;
				if (new_position.y > maxY)
				{
					new_position.y = maxY;
					target_position.y = maxY;
				}
				else if (new_position.y < minY)
				{
					new_position.y = minY;
					target_position.y = minY;
				}
				if (new_position.x > screenMax.x - 2f)
				{
					new_position.x = screenMax.x - 2f;
					target_position.x = new_position.x;
				}
				else if (target_position.x < screenMin.x + 2f)
				{
					new_position.x = screenMin.x + 2f;
					target_position.x = new_position.x;
				}
			}
			moveDirection = new_position - myTransform.position;
		}
		// In "bombing", a bomb is spawned and dropped every 0.55 s.
		if (state == "bombing" && Time.time - last_bomb_drop >= 0.55f)
		{
			print("BOMB");
			Transform bombTransform = (Transform)UnityEngine.Object.Instantiate(drop_object, base.transform.position, Quaternion.identity);
			Bomb bomb = (Bomb)bombTransform.GetComponent(typeof(Bomb));
			bomb.Drop(3f, 0.75f);
			last_bomb_drop = Time.time;
			sfx.PlayOneShot(drop_sound);
		}
		// Within 1 unit of the destination, the body switches to attacking with a fresh spot. A
		// ranged body must also have passed its hit_speed cooldown, and a companion following the
		// player never switches.
		if (Get2DDistance(target_position, myTransform.position) < 1f && !following_player && (is_melee || (!is_melee && Time.time - last_hit_time > hit_speed)))
		{
			state = "attacking";
			last_state = "attacking";
			last_state_time = Time.time;
			new_position.x = 0f;
			new_position.y = 0f;
		}
		// The assassin's attack5 jumps from the 30%–50% span to 55%.
		if (base.name.Contains("assassin") && base.transform.animation.IsPlaying("attack5") && base.transform.animation["attack5"].normalizedTime > 0.3f && base.transform.animation["attack5"].normalizedTime < 0.5f)
		{
			base.transform.animation["attack5"].normalizedTime = 0.55f;
		}
		// Beyond 30 units from the destination, grounded bodies stop here. The distance is then
		// capped at 10 for the melee hit check further down.
		moveDirection = Vector3.Normalize(moveDirection);
		float positionDistance = Vector2.Distance(new Vector2(myTransform.position.x, myTransform.position.y), new Vector2(target_position.x, target_position.y));
		if (!(positionDistance <= 30f) && !is_flying)
		{
			return;
		}
		float verticalGap = Mathf.Abs(myTransform.position.y - target_position.y);
		if (positionDistance > 10f)
		{
			positionDistance = 10f;
		}
		Vector3 direction = moveDirection;
		// The step per axis is direction × smoothDeltaTime × walk_speed × 5, with a minimum size
		// of 0.01. Direction (0.8, 0.6) at walk_speed 2 and 0.02 s gives (0.16, 0.12). A component
		// of exactly 0 falls into the else branch and becomes -0.01.
		moveDirection.x = moveDirection.x * Time.smoothDeltaTime * walk_speed * 5f;
		moveDirection.y = moveDirection.y * Time.smoothDeltaTime * walk_speed * 5f;
		float minStep = 0.01f;
		if (moveDirection.x > 0f)
		{
			moveDirection.x = Mathf.Max(moveDirection.x, minStep);
		}
		else
		{
			moveDirection.x = Mathf.Min(moveDirection.x, 0f - minStep);
		}
		if (moveDirection.y > 0f)
		{
			moveDirection.y = Mathf.Max(moveDirection.y, minStep);
		}
		else
		{
			moveDirection.y = Mathf.Min(moveDirection.y, 0f - minStep);
		}
		bool moved = false;
		// Movement is skipped once the body is within 0.2 of the destination on both axes.
		if (Mathf.Abs(myTransform.position.x - target_position.x) > 0.2f || Mathf.Abs(myTransform.position.y - target_position.y) > 0.2f)
		{
			Vector3 nextPosition = new Vector3(base.transform.position.x + moveDirection.x, base.transform.position.y + moveDirection.y, base.transform.position.z);
			// A ranged attacker already inside attack_distance − 1 on x only lines up vertically
			// at full speed. It holds its x unless it is within 0.2 of the target x.
			if (!is_melee && state == "attacking" && Mathf.Abs(target.position.x - base.transform.position.x) < attack_distance - 1)
			{
				if (direction.y < 0f)
				{
					nextPosition.y = base.transform.position.y - Time.smoothDeltaTime * walk_speed * 5f;
				}
				else
				{
					nextPosition.y = base.transform.position.y + Time.smoothDeltaTime * walk_speed * 5f;
				}
				if (Mathf.Abs(nextPosition.y - target_position.y) <= 0.2f)
				{
					nextPosition.y = target_position.y;
				}
				if (Mathf.Abs(nextPosition.x - target_position.x) <= 0.2f)
				{
					nextPosition.x = target_position.x;
				}
				else
				{
					nextPosition.x = base.transform.position.x;
				}
			}
			// Within 0.1 on an axis, the body snaps exactly onto the destination.
			if (Mathf.Abs(myTransform.position.x - target_position.x) < 0.1f)
			{
				nextPosition.x = target_position.x;
			}
			if (Mathf.Abs(myTransform.position.y - target_position.y) < 0.1f)
			{
				nextPosition.y = target_position.y;
			}
			// Facing follows the step direction, but not during a swoop or any attack, surface,
			// hit, knockdown or death clip. reverse_animations inverts the result, and hebi turns
			// through its own coroutine instead of flipping the scale.
			if (flying_state != "swooping" && !base.transform.animation.IsPlaying("attack1") && !base.transform.animation.IsPlaying("attack2") && !base.transform.animation.IsPlaying("attack3") && !base.transform.animation.IsPlaying("attack4") && !base.transform.animation.IsPlaying("attack5") && !base.transform.animation.IsPlaying("attack6") && !base.transform.animation.IsPlaying("surface") && !base.transform.animation.IsPlaying(hit_anim) && !base.transform.animation.IsPlaying(knockdown_anim) && !base.transform.animation.IsPlaying(death_anim))
			{
				Vector3 moveScale = base.transform.localScale;
				if (moveDirection.x < 0f)
				{
					if (base.transform.localScale.x > 0f)
					{
						moveScale.x = 0f - base.transform.localScale.x;
					}
				}
				else if (moveDirection.x > 0f && base.transform.localScale.x < 0f)
				{
					moveScale.x = 0f - base.transform.localScale.x;
				}
				if (reverse_animations)
				{
					moveScale.x = 0f - moveScale.x;
				}
				if (base.transform.localScale != moveScale && base.name.Contains("hebi"))
				{
					StartCoroutine_Auto(TurnHebiAround());
				}
				else
				{
					base.transform.localScale = moveScale;
				}
			}
			// The same clip list blocks the position change. moved then decides below between the
			// idle and walk animations.
			if (!base.transform.animation.IsPlaying("attack1") && !base.transform.animation.IsPlaying("attack2") && !base.transform.animation.IsPlaying("attack3") && !base.transform.animation.IsPlaying("attack4") && !base.transform.animation.IsPlaying("attack5") && !base.transform.animation.IsPlaying("attack6") && !base.transform.animation.IsPlaying("surface") && !base.transform.animation.IsPlaying(hit_anim) && !base.transform.animation.IsPlaying(knockdown_anim) && !base.transform.animation.IsPlaying(death_anim))
			{
				base.transform.position = nextPosition;
				moved = true;
			}
		}
		// After landing a hit, a melee body whose target is out of range picks flanking or
		// retreating at even odds with a fresh destination.
		if (didhit && is_melee && Get2DDistance(target.position, myTransform.position) > attack_distance)
		{
			if (!base.transform.animation.IsPlaying("attack1") && !base.transform.animation.IsPlaying("attack2") && !base.transform.animation.IsPlaying("attack3") && !base.transform.animation.IsPlaying("attack4") && !base.transform.animation.IsPlaying("attack5") && !base.transform.animation.IsPlaying("attack6"))
			{
				float roll = UnityEngine.Random.Range(0f, 1f);
				if (roll < 0.5f)
				{
					state = "flanking";
				}
				else
				{
					state = "retreating";
				}
				last_state = state;
				last_state_time = Time.time;
				new_position.x = 0f;
				new_position.y = 0f;
				frame_count = 0;
			}
		}
		else if (state == "bombing" && Get2DDistance(new_position, base.transform.position) <= 0.25f)
		{
			last_state = state;
			last_state_time = Time.time;
			state = ((UnityEngine.Random.Range(0f, 1f) <= 0.5f) ? "flanking" : "retreating");
			new_position.x = 0f;
			new_position.y = 0f;
		}
		// While anm is the hit clip, its time is held at 0.1 s.
		if (anm == hit_anim && base.animation[hit_anim].time >= 0.1f)
		{
			base.animation[hit_anim].time = 0.1f;
		}
		// An attack is considered when the target is between 1.5 and attack_distance away, or when
		// temp_attack_num forces one. The body must also be within 0.1 of its destination's y and
		// not moving between spots.
		if ((Get2DDistance(target.position, myTransform.position) < attack_distance && Get2DDistance(target.position, myTransform.position) >= 1.5f) || temp_attack_num > 0)
		{
			if (!alreadyHit && anm != death_anim && anm != knockdown_anim && !following_player && state != "flanking" && state != "retreating" && verticalGap < 0.1f && state != "bombing")
			{
				bool canAttack = true;
				if (!is_melee && Mathf.Abs(target.position.y - myTransform.position.y) >= 0.2f)
				{
					canAttack = false;
				}
				// A melee hit lands through DoPlayerHit when any attack clip is in its 10%–35%
				// window, hit_speed has passed since last_hit_time, and HasTiming is false.
				if ((is_melee && positionDistance < attack_distance && !(Time.time - last_hit_time <= hit_speed) && !HasTiming()) && ((base.transform.animation.IsPlaying("attack1") && base.transform.animation["attack1"].normalizedTime >= 0.1f && base.transform.animation["attack1"].normalizedTime <= 0.35f) || (base.transform.animation.IsPlaying("attack2") && base.transform.animation["attack2"].normalizedTime >= 0.1f && base.transform.animation["attack2"].normalizedTime <= 0.35f) || (base.transform.animation.IsPlaying("attack3") && base.transform.animation["attack3"].normalizedTime >= 0.1f && base.transform.animation["attack3"].normalizedTime <= 0.35f) || (base.transform.animation.IsPlaying("attack4") && base.transform.animation["attack4"].normalizedTime >= 0.1f && base.transform.animation["attack4"].normalizedTime <= 0.35f) || (base.transform.animation.IsPlaying("attack5") && base.transform.animation["attack5"].normalizedTime >= 0.1f && base.transform.animation["attack5"].normalizedTime <= 0.35f) || (base.transform.animation.IsPlaying("attack6") && base.transform.animation["attack6"].normalizedTime >= 0.1f && base.transform.animation["attack6"].normalizedTime <= 0.35f)))
				{
					DoPlayerHit();
				}
				if (canAttack)
				{
					Animation animation = base.transform.animation;
					// A new attack is chosen only while no attack clip is playing. Range(1, n + 1)
					// on ints yields 1 to n, so n = 3 produces "attack1" to "attack3".
					if (!animation.IsPlaying("attack1") && !animation.IsPlaying("attack2") && !animation.IsPlaying("attack3") && !animation.IsPlaying("attack4") && !animation.IsPlaying("attack5") && !animation.IsPlaying("attack6"))
					{
						if (is_melee)
						{
							if (base.name.Equals("nekoboss"))
							{
								// nekoboss teleports instead of attacking when attack_counter is
								// 3, 6 and so on. The counter is bumped first so the teleport does
								// not repeat next frame. attack3 becomes attack4, and attack4
								// resets the star-throw counters.
								if (attack_counter > 0 && attack_counter % 3 == 0)
								{
									attack_counter++;
									StartCoroutine_Auto(NekoBossTeleport());
									return;
								}
								anm = "attack" + Mathf.Floor(UnityEngine.Random.Range(1, numberOfAttacks + 1));
								if (anm == "attack3")
								{
									anm = "attack4";
								}
								if (anm == "attack4")
								{
									nekobossCount = 0;
									nekobossTimer = 0f;
								}
								soundPlayedForThisAttack = false;
							}
							else if (base.name.Contains("hebi"))
							{
								anm = "attack" + Mathf.Floor(UnityEngine.Random.Range(1, numberOfAttacks + 1));
								// hebi's attack3 becomes attack1 when its x scale sign and the
								// target's side match either listed pairing. attack4 hands control
								// to the HebiLeap coroutine.
								if (anm == "attack3" && ((base.transform.localScale.x > 0f && target.position.x < base.transform.position.x) || (base.transform.localScale.x < 0f && target.position.x > base.transform.position.x)))
								{
									anm = "attack1";
								}
								if (anm == "attack4")
								{
									StartCoroutine("HebiLeap");
									return;
								}
							}
							else if (base.name.Equals("ogre"))
							{
								// The ogre rolls 1 to 4 and maps attack4 onto attack3, so attack3
								// comes up half the time. Its enemy_timing entry for the chosen
								// clip is then set to "kickback" once hits exceed
								// lastSmackDownHits by 2. Otherwise it is "knockback" for attack1
								// and "knockdown" for the rest.
								numberOfAttacks = 4;
								anm = "attack" + Mathf.Floor(UnityEngine.Random.Range(1, numberOfAttacks + 1));
								if (anm.Equals("attack4"))
								{
									anm = "attack3";
								}
								IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(enemy_timing["ogre"]);
								while (enumerator.MoveNext())
								{
									DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
									if (!dictionaryEntry.Key.Equals(anm))
									{
										continue;
									}
									object value = dictionaryEntry.Value;
									Hashtable hashtable = ((!(value is Hashtable)) ? ((Hashtable)Boo.Lang.Runtime.RuntimeServices.Coerce(value, typeof(Hashtable))) : ((Hashtable)value));
									if (hits - lastSmackDownHits >= 2)
									{
										lookingForOgreBigSmack = true;
										hashtable["type"] = "kickback";
									}
									else
									{
										hashtable["type"] = ((!anm.Equals("attack1")) ? "knockdown" : "knockback");
									}
								}
								if (anm.Equals("attack3"))
								{
									// Clearing stalagRainBegun lets this attack3 start the
									// takeover check further down.
									stalagRainBegun = false;
								}
							}
							else
							{
								anm = "attack" + Mathf.Floor(UnityEngine.Random.Range(1, numberOfAttacks + 1));
								if (base.name == "neko_1" && anm == "attack4")
								{
									anm = "attack1";
								}
							}
						}
						else if (base.name == "neko_1")
						{
							anm = "attack4";
						}
						else if (base.name == "ronin_1" && dragging)
						{
							anm = "attack4";
						}
						else if (base.name == "Chizu" && anm == "attack3")
						{
							anm = "attack1";
						}
						else
						{
							anm = "attack1";
						}
						// Overrides apply in order: sasuke switches to attack6 at even odds, and
						// attack_num always wins. temp_attack_num is used once and then cleared,
						// and it also turns a shadowdemon to negative x scale. The assassin takes
						// attack5 one time in four, or instead of attack4.
						if (base.name.Contains("sasuke") && anm != "attack6" && UnityEngine.Random.RandomRange(0f, 1f) > 0.5f)
						{
							anm = "attack6";
						}
						if (attack_num > 0)
						{
							anm = "attack" + attack_num;
						}
						else if (temp_attack_num > 0)
						{
							anm = "attack" + temp_attack_num;
							if (base.transform.name.Contains("shadowdemon") && base.transform.localScale.x > 0f)
							{
								Vector3 demonScale = base.transform.localScale;
								demonScale.x = 0f - base.transform.localScale.x;
								base.transform.localScale = demonScale;
							}
							temp_attack_num = 0;
						}
						if (base.name == "assassin" && (UnityEngine.Random.RandomRange(0f, 1f) > 0.75f || anm == "attack4"))
						{
							anm = "attack5";
						}
						attack_anim = anm;
						attack_counter++;
						// battle_cry plays on every third chosen attack.
						if (attack_counter > 0 && attack_counter % 3 == 0 && battle_cry != null)
						{
							print("playing battlecry!");
							sfx.PlayOneShot(battle_cry);
						}
					}
				}
				else if (!is_melee)
				{
					Animation animation = base.transform.animation;
					if (!animation.IsPlaying("attack1") && !animation.IsPlaying("attack2") && !animation.IsPlaying("attack3") && !animation.IsPlaying("attack4") && !animation.IsPlaying("attack5") && !animation.IsPlaying("attack6") && !(Time.time - last_state_time < 1f))
					{
						state = "retreating";
						last_state = "retreating";
						new_position.x = 0f;
						new_position.y = 0f;
						last_state_time = Time.time;
						anm = walk_anim;
					}
				}
			}
		}
		else if (base.name.Contains("ronin") && Get2DDistance(target.position, myTransform.position) >= 8.25f && Get2DDistance(target.position, myTransform.position) < 9.75f && Mathf.Abs(myTransform.position.y - target.position.y) < 1f && !alreadyHit && anm != death_anim && anm != knockdown_anim && !following_player)
		{
			// ronin's long attack fires when the target is 8.25 to 9.75 away and within 1 unit
			// vertically, the band around its 9.25 stand-off.
			if (!base.transform.animation.IsPlaying("attack1") && !base.transform.animation.IsPlaying("attack2") && !base.transform.animation.IsPlaying("attack3") && !base.transform.animation.IsPlaying("attack4") && !base.transform.animation.IsPlaying("attack5") && !base.transform.animation.IsPlaying("attack6") && !base.transform.animation.IsPlaying("block"))
			{
				if (is_melee && !dragging)
				{
					print("DOING LONG RANGE ATTACK!");
				}
				anm = "attack2";
			}
		}
		else if (anm != death_anim && anm != hit_anim && anm != knockdown_anim && !base.transform.animation.IsPlaying("attack1") && !base.transform.animation.IsPlaying("attack2") && !base.transform.animation.IsPlaying("attack3") && !base.transform.animation.IsPlaying("attack4") && !base.transform.animation.IsPlaying("attack5") && !base.transform.animation.IsPlaying("attack6"))
		{
			// Outside attack range, a body shows walk when it moved this frame and idle otherwise.
			if (!moved && idle_anim != string.Empty)
			{
				anm = idle_anim;
			}
			else
			{
				anm = walk_anim;
			}
		}
		// Moving states always show the walk clip.
		if (state == "flanking" || state == "retreating" || state == "bombing")
		{
			if (anm != walk_anim)
			{
				anm = walk_anim;
			}
		}
		// A ranged body that has been more than 0.4 off its destination's y for over 2 s resets to
		// a fresh attack spot. Setting last_hit_time also restarts its fire cooldown.
		if (!is_melee && verticalGap > 0.4f && Time.time - last_state_time > 2f && !base.transform.animation.IsPlaying("attack1") && !base.transform.animation.IsPlaying("attack2") && !base.transform.animation.IsPlaying("attack3") && !base.transform.animation.IsPlaying("attack4") && !base.transform.animation.IsPlaying("attack5") && !base.transform.animation.IsPlaying("attack6"))
		{
			anm = walk_anim;
			last_hit_time = Time.time;
			state = "attacking";
			last_state = "attacking";
			last_state_time = Time.time;
			new_position.x = 0f;
			new_position.y = 0f;
		}
		// Past 58% of attack3, the ogre hands the frame over to OgreStalagtiteRain, and
		// bossTakingOver stops all later frames at its early return.
		if (base.name.Equals("ogre") && base.animation["attack3"].normalizedTime > 0.58f && !stalagRainBegun)
		{
			bossTakingOver = true;
			StartCoroutine_Auto(OgreStalagtiteRain());
			return;
		}
		if (base.name.Equals("nekoboss"))
		{
			// While attack4 runs, nekoboss throws up to eight stars at the listed times, in
			// seconds counted from nekobossTimer's reset. At most one star is thrown per frame,
			// indexed by nekobossCount. After the eighth throw the frame ends here.
			if (base.animation["attack4"].normalizedTime > 0f)
			{
				float[] throwTimes = new float[] { 0.5f, 0.8f, 1.17f, 1.466f, 1.84f, 2.12f, 2.5f, 2.8f };
				if (nekobossCount >= throwTimes.Length)
				{
					return;
				}
				nekobossTimer += Time.deltaTime;
				float nextThrowTime = throwTimes[nekobossCount];
				if (nekobossTimer >= nextThrowTime)
				{
					sfx.PlayOneShot(dig_sound);
					Vector3 starPosition = throwing_stars[nekobossCount].transform.position;
					starPosition.x = base.transform.position.x;
					starPosition.y = base.transform.position.y + 3f;
					throwing_stars[nekobossCount].transform.position = starPosition;
					throwing_stars_code[nekobossCount].is_attacking = true;
					throwing_stars_code[nekobossCount].attacking_player = true;
					throwing_stars_code[nekobossCount].fanEffectOffset = UnityEngine.Random.Range(-0.35f, 0.35f);
					// With a positive x scale, the star flies at -0.45 and starts 3 units further
					// left; otherwise it flies at +0.45.
					if (base.transform.localScale.x > 0f)
					{
						throwing_stars_code[nekobossCount].speed = -0.45f;
						Vector3 shiftedStarPosition = throwing_stars[nekobossCount].transform.position;
						shiftedStarPosition.x -= 3f;
						throwing_stars[nekobossCount].transform.position = shiftedStarPosition;
					}
					else
					{
						throwing_stars_code[nekobossCount].speed = 0.45f;
					}
					nekobossCount++;
				}
			}
			else if ((base.animation.IsPlaying("attack1") || base.animation.IsPlaying("attack2") || base.animation.IsPlaying("attack3") || base.animation.IsPlaying("attack5") || base.animation.IsPlaying("attack6")) && !soundPlayedForThisAttack)
			{
				// Each other nekoboss attack plays swoop_sound once, plus flap_sound at even odds.
				// soundPlayedForThisAttack is cleared when the next attack is chosen.
				soundPlayedForThisAttack = true;
				if (UnityEngine.Random.RandomRange(0, 10000) % 2 == 0)
				{
					sfx.PlayOneShot(flap_sound);
				}
				sfx.PlayOneShot(swoop_sound);
			}
		}
		// Ranged shots fire in the 45% to 50% window of the clip. This can span several frames, so
		// the pooled projectile is released on the first of them only.
		bool inReleaseWindow = (!is_melee && base.animation["attack1"].normalizedTime > 0.45f && base.animation["attack1"].normalizedTime < 0.5f) || (base.name.Contains("neko_1") && base.animation["attack4"].normalizedTime > 0.45f && base.animation["attack4"].normalizedTime < 0.5f) || (base.name.Contains("neko_2") && base.animation["attack4"].normalizedTime > 0.45f && base.animation["attack4"].normalizedTime < 0.5f) || (base.name.Contains("shadowdemon") && base.animation["attack1"].normalizedTime > 0.45f && base.animation["attack1"].normalizedTime < 0.5f);
		if (inReleaseWindow && !projectile_released)
		{
			if (base.name.Contains("neko_1") || base.name.Contains("neko_2"))
			{
				Vector3 throwPosition = throwing_star.transform.position;
				throwPosition.x = base.transform.position.x;
				throwPosition.y = base.transform.position.y + 3f;
				throwing_star.transform.position = throwPosition;
				throwing_star_code.is_attacking = true;
				// neko_2 uses the opposite scale sign from neko_1 to decide a leftward throw.
				if ((base.transform.localScale.x < 0f && !base.name.Contains("neko_2")) || (base.transform.localScale.x > 0f && base.name.Contains("neko_2")))
				{
					throwing_star_code.speed = -0.35f;
					Vector3 shiftedThrowPosition = throwing_star.transform.position;
					shiftedThrowPosition.x -= 3f;
					throwing_star.transform.position = shiftedThrowPosition;
				}
				else
				{
					throwing_star_code.speed = 0.35f;
				}
			}
			else if (base.name.Contains("shadowdemon"))
			{
				// Up to four skulls are placed 7 units on the side picked by scale, each jittered
				// ±2 on x and y. Any that are already active are left in place.
				float skullOffset = ((base.transform.localScale.x > 0f) ? -7f : 7f);
				if (!skull_code.is_active)
				{
					skull_code.Place(base.transform.position.x + skullOffset + UnityEngine.Random.RandomRange(-2f, 2f), base.transform.position.y + 1f + UnityEngine.Random.RandomRange(-2f, 2f));
				}
				if (!skull_code2.is_active)
				{
					skull_code2.Place(base.transform.position.x + skullOffset + UnityEngine.Random.RandomRange(-2f, 2f), base.transform.position.y + 1f + UnityEngine.Random.RandomRange(-2f, 2f));
				}
				if (!skull_code3.is_active)
				{
					skull_code3.Place(base.transform.position.x + skullOffset + UnityEngine.Random.RandomRange(-2f, 2f), base.transform.position.y + 1f + UnityEngine.Random.RandomRange(-2f, 2f));
				}
				if (!skull_code4.is_active)
				{
					skull_code4.Place(base.transform.position.x + skullOffset + UnityEngine.Random.RandomRange(-2f, 2f), base.transform.position.y + 1f + UnityEngine.Random.RandomRange(-2f, 2f));
				}
			}
			else
			{
				Vector3 arrowPosition = arrow.transform.position;
				arrowPosition.x = base.transform.position.x;
				arrowPosition.y = base.transform.position.y + 3f;
				arrow.transform.position = arrowPosition;
				arrow_code.is_attacking = true;
				arrow_code.attacking_player = true;
				if (base.transform.localScale.x < 0f)
				{
					arrow_code.speed = -0.5f;
					Vector3 shiftedArrowPosition = arrow.transform.position;
					shiftedArrowPosition.x -= 3f;
					arrow.transform.position = shiftedArrowPosition;
				}
				else
				{
					arrow_code.speed = 0.5f;
				}
			}
			if (attack_sound != null)
			{
				sfx.PlayOneShot(attack_sound);
			}
			// Recording last_hit_time starts the ranged cooldown that the arrival and melee checks
			// read.
			last_hit_time = Time.time;
		}
		else if (base.name.Contains("sasuke") && anm == "attack6" && base.animation["attack6"].normalizedTime >= 0.15f && base.animation["attack6"].normalizedTime <= 0.2f && Time.time - last_sasuke_fireball > base.animation["attack6"].time / 2f)
		{
			Quaternion fireballRotation = Quaternion.Euler(0f, 270f, 90f);
			if (base.transform.localScale.x < 0f)
			{
				fireballRotation = Quaternion.Euler(0f, 450f, 90f);
			}
			GameObject fireball = (GameObject)UnityEngine.Object.Instantiate(fireball_prefab, new Vector3(0f, 0f, 0f), fireballRotation);
			Projectile projectile = (Projectile)fireball.GetComponent(typeof(Projectile));
			Vector3 fireballPosition = fireball.transform.position;
			fireballPosition.x = base.transform.position.x;
			fireballPosition.y = base.transform.position.y + 2.5f;
			fireball.transform.position = fireballPosition;
			projectile.start_position = fireball.transform.position;
			projectile.is_attacking = true;
			projectile.attacking_player = false;
			projectile.hit_effect = "flamePurpleBig";
			if (base.transform.localScale.x < 0f)
			{
				projectile.speed = -0.15f;
				Vector3 shiftedFireballPosition = projectile.transform.position;
				shiftedFireballPosition.x -= 3f;
				projectile.transform.position = shiftedFireballPosition;
			}
			else
			{
				projectile.speed = 0.15f;
			}
			last_sasuke_fireball = Time.time;
		}
		// Leaving the release window re-arms projectile_released for the next attack.
		projectile_released = inReleaseWindow;
		bool startedRetreat = false;
		// A ranged attacker retreats once attack1 passes 80%, or neko_1's attack4 passes 70%.
		// startedRetreat stops the arrival check just below from switching it straight back to
		// attacking.
		if (!is_melee && (base.animation["attack1"].normalizedTime > 0.8f || (base.name == "neko_1" && base.animation["attack4"].normalizedTime > 0.7f)))
		{
			state = "retreating";
			last_state = state;
			last_state_time = Time.time;
			anm = walk_anim;
			new_position.x = 0f;
			new_position.y = 0f;
			startedRetreat = true;
		}
		// On reaching a flank or retreat point, the body idles, turns toward its target and
		// resumes attacking.
		if ((state == "flanking" || state == "retreating") && Get2DDistance(target_position, myTransform.position) <= 0.2f && flying_state != "swooping")
		{
			anm = idle_anim;
			Vector3 faceScale = base.transform.localScale;
			if (target.position.x < myTransform.position.x && base.transform.localScale.x > 0f)
			{
				faceScale.x = 0f - base.transform.localScale.x;
			}
			else if (target.position.x > myTransform.position.x && base.transform.localScale.x < 0f)
			{
				faceScale.x = 0f - base.transform.localScale.x;
			}
			if (reverse_animations)
			{
				faceScale.x = 0f - faceScale.x;
			}
			if (base.transform.localScale != faceScale && base.name.Contains("hebi"))
			{
				StartCoroutine_Auto(TurnHebiAround());
			}
			else
			{
				base.transform.localScale = faceScale;
			}
			if (!startedRetreat)
			{
				state = "attacking";
				last_state = "attacking";
				new_position.x = 0f;
				new_position.y = 0f;
				last_state_time = Time.time;
			}
		}
		if (didhit && !base.transform.animation.IsPlaying("attack1") && !base.transform.animation.IsPlaying("attack2") && !base.transform.animation.IsPlaying("attack3") && !base.transform.animation.IsPlaying("attack4") && !base.transform.animation.IsPlaying("attack5") && !base.transform.animation.IsPlaying("attack6"))
		{
			didhit = false;
		}
		// RandomRange(0, 4) yields 0 to 3, so num_attacks 2 breaks off half the time and 4 or more
		// always breaks off, sending the body to a fresh flank or retreat.
		if (is_melee && num_attacks > UnityEngine.Random.RandomRange(0, 4) && !base.transform.animation.IsPlaying("attack1") && !base.transform.animation.IsPlaying("attack2") && !base.transform.animation.IsPlaying("attack3") && !base.transform.animation.IsPlaying("attack4") && !base.transform.animation.IsPlaying("attack5") && !base.transform.animation.IsPlaying("attack6"))
		{
			num_attacks = 0;
			new_position.x = 0f;
			new_position.y = 0f;
			if (UnityEngine.Random.RandomRange(0f, 1f) <= 0.5f)
			{
				state = "retreating";
			}
			else
			{
				state = "flanking";
			}
			anm = walk_anim;
		}
		// PlayAnimation runs once anm is final for the frame. A newly started attack then turns
		// the body toward its target, with the side inverted by reverse_animations.
		PlayAnimation();
		if ((anm == "attack1" || anm == "attack2" || anm == "attack3" || anm == "attack4" || anm == "attack5" || anm == "attack6") && prev_anm != anm)
		{
			Vector3 attackScale = base.transform.localScale;
			if (target.position.x < myTransform.position.x)
			{
				if (base.transform.localScale.x > 0f && !reverse_animations)
				{
					attackScale.x = 0f - base.transform.localScale.x;
				}
				else if (base.transform.localScale.x < 0f && reverse_animations)
				{
					attackScale.x = 0f - base.transform.localScale.x;
				}
			}
			else if (target.position.x > myTransform.position.x)
			{
				if (base.transform.localScale.x < 0f && !reverse_animations)
				{
					attackScale.x = 0f - base.transform.localScale.x;
				}
				else if (base.transform.localScale.x > 0f && reverse_animations)
				{
					attackScale.x = 0f - base.transform.localScale.x;
				}
			}
			if (base.transform.localScale != attackScale && base.name.Contains("hebi"))
			{
				StartCoroutine_Auto(TurnHebiAround());
			}
			else
			{
				base.transform.localScale = attackScale;
			}
		}
		if (is_flying && base.name.Contains("komori") && base.transform.animation.IsPlaying("attack3"))
		{
			// The komori dive offset is |t − 0.5| × 2. It is 1 at both ends of attack3, 0.5 at t =
			// 0.25 and 0 at the midpoint, so the body dips to its real height mid-swoop.
			y_offset = base.transform.animation["attack3"].normalizedTime;
			y_offset = Mathf.Abs(y_offset - 0.5f) * 2f;
			flying_state = "swooping";
			if (anm == "attack3" && swoop_sound != null && Time.time - last_flap_sound >= swoop_sound.length)
			{
				sfx.PlayOneShot(swoop_sound);
				last_flap_sound = Time.time;
			}
		}
		else if (base.name.Contains("assassin") && base.transform.animation.IsPlaying("attack5"))
		{
			flying_state = "swooping";
			print("SWOOP");
		}
		else
		{
			y_offset = 0f;
			flying_state = "hovering";
		}
		// The offset is stored so the next frame can remove it before moving.
		prev_y_offset = y_offset;
		Vector3 swoopPosition = base.transform.position;
		swoopPosition.y += y_offset;
		float swoopSpeed = 0f;
		// Swoops also push the body sideways each frame: the assassin by 0.18, then 0.045 after
		// 70%, and komoriBoss by 0.13, then 0.025. The direction follows the scale sign, inverted
		// by reverse_animations.
		if (is_flying && flying_state == "swooping" && base.name.Contains("assassin") && base.transform.animation.IsPlaying("attack5"))
		{
			if (Time.time - last_flap_sound >= swoop_sound.length + 1f)
			{
				sfx.PlayOneShot(swoop_sound);
				last_flap_sound = Time.time;
			}
			swoopSpeed = 0.18f;
			if (base.transform.animation["attack5"].normalizedTime > 0.7f)
			{
				swoopSpeed = 0.045f;
			}
			if ((base.transform.localScale.x < 0f && !reverse_animations) || (base.transform.localScale.x > 0f && reverse_animations))
			{
				swoopPosition.x -= swoopSpeed;
			}
			else
			{
				swoopPosition.x += swoopSpeed;
			}
		}
		else if (is_flying && flying_state == "swooping" && base.name.Contains("komoriBoss") && base.transform.animation.IsPlaying("attack3"))
		{
			swoopSpeed = 0.13f;
			if (base.transform.animation["attack3"].normalizedTime > 0.7f)
			{
				swoopSpeed = 0.025f;
			}
			if ((base.transform.localScale.x < 0f && !reverse_animations) || (base.transform.localScale.x > 0f && reverse_animations))
			{
				swoopPosition.x -= swoopSpeed;
			}
			else
			{
				swoopPosition.x += swoopSpeed;
			}
		}
		base.transform.position = swoopPosition;
		// The alternate attack sound starts in the 30%–35% window of that clip, and only when the
		// source is idle.
		if (alternate_attack != string.Empty && base.transform.animation.IsPlaying(alternate_attack) && base.transform.animation[alternate_attack].normalizedTime > 0.3f && base.transform.animation[alternate_attack].normalizedTime < 0.35f && !sfx.isPlaying)
		{
			sfx.clip = alternate_attack_sound;
			sfx.loop = false;
			sfx.Play();
		}
		current_position = base.transform.position;
		DoTiming();
		// Every 0.5 s the position is sampled. A body that moved less than 0.1 since the last
		// sample while not attacking picks a fresh flank or retreat. A stored (0,0) counts as no
		// sample yet.
		if (!(Time.time - stuck_counter < 0.5f))
		{
			stuck_counter = Time.time;
			if (stuck_position.x == 0f && stuck_position.y == 0f)
			{
				stuck_position = base.transform.position;
			}
			else if (!(Get2DDistance(stuck_position, base.transform.position) > 0.1f) && !base.transform.animation.IsPlaying("attack1") && !base.transform.animation.IsPlaying("attack2") && !base.transform.animation.IsPlaying("attack3") && !base.transform.animation.IsPlaying("attack4") && !base.transform.animation.IsPlaying("attack5") && !base.transform.animation.IsPlaying("attack6"))
			{
				state = ((UnityEngine.Random.RandomRange(0f, 1f) <= 0.5f) ? "retreating" : "flanking");
				new_position.x = 0f;
				new_position.y = 0f;
			}
			stuck_position = base.transform.position;
		}
	}
}
