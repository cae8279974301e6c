/*
 * Drives a melee boss enemy each frame, overriding the Update of its AIFollow base. The flow runs
 * in order: a set of gates decides whether it acts at all, then the player becomes the only
 * candidate target, and a scripted entry walk runs until the boss reaches first_spot. After that,
 * crowding checks against other enemies, boss camera zoom, movement toward the target and choice
 * of an attack or idle animation follow. Frames share the fields state ("attacking", "retreating",
 * "flanking"), frame_count, new_position and anm. Any early return skips every later step,
 * including the final DoTiming call.
 */
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class RoninBossAI : AIFollow {

public string attack_anim2;
public string attack_anim3;
public string attack_anim4;
/// <summary>
/// Sets the default animation names for the extra attack fields; being public serialized fields,
/// values set in the inspector can replace them.
/// </summary>
public RoninBossAI() {
	this.attack_anim2 = "attack2";
	this.attack_anim3 = "attack3";
	this.attack_anim4 = "attack4";
}

public override void Update() {
	// Does nothing while the boss is dying, dead or knocked down. An enemy also waits until the
	// player's num_kills reaches enemy_count.
	if (this.anm == this.death_anim || (this.is_enemy && this.player.num_kills < this.enemy_count) || this.anm == this.knockdown_anim || this.already_dead) return;
	this.target = null;
	int nearestDistance = 999999;
	GameObject playerObject = GameObject.FindWithTag("Player");
	float playerDistance = Vector2.Distance(new Vector2(this.transform.position.x, this.transform.position.y), new Vector2(playerObject.transform.position.x, playerObject.transform.position.y));
	if (playerDistance < nearestDistance)
	{
		InteractiveObject interactive = (InteractiveObject)playerObject.GetComponent(typeof(InteractiveObject));
		// The player is accepted if it has a PlayerAttack component, or if its InteractiveObject
		// is an active enemy or companion with hits still below hitPoints.
		if ((interactive != null && (interactive.is_enemy || interactive.is_companion) && interactive.hits < interactive.hitPoints && interactive.is_active) || (PlayerAttack)playerObject.GetComponent(typeof(PlayerAttack)) != null)
		{
			this.target_go = playerObject;
			this.target = playerObject.transform;
		}
	}
	// Reset every frame, so the later checks that require following_player to be false all pass
	// within this method.
	this.following_player = false;
	if (this.target == null)
	{
		if (this.idle_anim != string.Empty) this.ChangeState(this.idle_anim);
	}
	else
	{
		float targetDistance = Vector3.Distance(this.transform.position, this.target.transform.position);
		if (!this.isCutsceneCharacter)
		{
			// Ordinary trigger: the boss wakes once the target is within 9 units horizontally, on
			// either side.
			if (!this.is_active && !this.isOppositeEnemy && !this.is_triggered && !this.reached_first_spot && Mathf.Abs(this.transform.position.x - this.target.position.x) < 9f)
			{
				this.is_triggered = true;
				this.transform.animation.Play(this.walk_anim);
			}
			else if (!this.is_active && this.isOppositeEnemy && !this.is_triggered && !this.reached_first_spot && this.target.position.x - this.transform.position.x > 9f)
			{
				// An opposite enemy wakes only when the target is more than 9 units to its right.
				// The first time, it is lifted 100 units in y, and did_opposite_enemy keeps that
				// lift from repeating.
				if (this.isOppositeEnemy && !this.did_opposite_enemy)
				{
					float raisedY = this.transform.position.y + 100;
					Vector3 raised = this.transform.position;
					raised.y = raisedY;
					this.transform.position = raised;
					this.did_opposite_enemy = true;
				}
				this.is_triggered = true;
				this.transform.animation.Play(this.walk_anim);
			}
			// Entry walk: x decreases by first_speed times smoothDeltaTime times 100 per frame.
			// For example, first_speed 0.05 at a 0.0167 s delta moves about 0.083 units. The
			// method returns until the boss is within 0.1 of first_spot.
			if (Mathf.Abs(this.transform.position.x - this.first_spot) > 0.1f && !this.reached_first_spot && this.is_triggered)
			{
				float walkedX = this.transform.position.x - this.first_speed * (Time.smoothDeltaTime * 100);
				Vector3 walked = this.transform.position;
				walked.x = walkedX;
				this.transform.position = walked;
				return;
			}
			// Arrival is latched in reached_first_spot. An untriggered boss that hasn't arrived
			// returns here, so nothing below runs.
			if (Mathf.Abs(this.transform.position.x - this.first_spot) <= 0.1f && this.is_triggered) this.reached_first_spot = true; else if (!this.reached_first_spot) return;
		}
		// A melee boss that is not yet active stays dormant while the target is over 10 units
		// away. Once is_active is set, this gate no longer applies.
		if (!this.is_active && targetDistance > 10f && this.is_melee) return;
		this.is_active = true;
		if (!this.is_companion)
		{
			// Keeps the two smallest distances from tagged enemies to the target. For distances 5,
			// 3, 8 the pair goes (5, 99999), then (3, 5), then stays (3, 5). With fewer than two
			// tagged enemies, secondDistance stays 99999.
			float closestDistance = 99999;
			float secondDistance = 99999;
			IEnumerator enemyEnumerator = UnityRuntimeServices.GetEnumerator(this.enemies);
			while (enemyEnumerator.MoveNext())
			{
				object current = enemyEnumerator.Current;
				if (!(current is GameObject)) current = RuntimeServices.Coerce(current, typeof(GameObject));
				GameObject enemy = (GameObject)current;
				if (enemy.transform.tag == "Untagged") continue;
				float enemyDistance = Vector3.Distance(enemy.transform.position, this.target.transform.position);
				// Writes the element back into the enemies collection through the enumerator.
				UnityRuntimeServices.Update(enemyEnumerator, enemy);
				if (enemyDistance < closestDistance)
				{
					float previousClosest = closestDistance;
					closestDistance = enemyDistance;
					secondDistance = previousClosest;
				}
				else if (enemyDistance < secondDistance) secondDistance = enemyDistance;
				if (closestDistance > secondDistance)
				{
					float swap = closestDistance;
					closestDistance = secondDistance;
					secondDistance = swap;
				}
			}
			// A melee boss farther from the target than the second-closest enemy gives way and
			// idles this frame.
			if (targetDistance > secondDistance && this.is_melee)
			{
				if (this.idle_anim != string.Empty) this.ChangeState(this.idle_anim);
				return;
			}
		}
		if (this.is_boss)
		{
			this.camera_target_zoom = 6.25f;
			this.uiContainer.bossHealth.active = true;
		}
		if (this.camera_zoom != this.camera_target_zoom && this.is_boss)
		{
			// Eases the zoom 4% of the remaining gap per frame. For example, 5 becomes 5 + (6.25 −
			// 5) × 0.04 = 5.05.
			this.camera_zoom += (this.camera_target_zoom - this.camera_zoom) * 0.04f;
			Camera.main.orthographicSize = this.camera_zoom;
		}
		Vector3 move = default(Vector3);
		int side = 1;
		// side is 0 when the boss is left of the target and 1 otherwise; it picks the retreat
		// direction below.
		if (this.myTransform.position.x - this.target.position.x < 0) side = 0;
		if (this.state == "attacking")
		{
			move = this.target.position - this.myTransform.position;
			this.target_position = this.target.position;
			// The x of target_position is placed attack_distance − 1 from the boss, on the side
			// away from the target.
			if (this.target.position.x < this.myTransform.position.x) this.target_position.x = this.myTransform.position.x + (this.attack_distance - 1); else this.target_position.x = this.myTransform.position.x - (this.attack_distance - 1);
		}
		else if (this.state == "retreating")
		{
			// A zero new_position marks "no retreat point yet". It is cleared again after each
			// close-range attack window.
			if (this.new_position.x == 0 && this.new_position.y == 0)
			{
				this.new_position = this.target.position;
				// The retreat point is 8 units right of the target when the boss is on its left,
				// and 8 units left otherwise. The integer Random.Range adds a y offset from −3 to
				// 2.
				if (side == 0) this.new_position.x = this.new_position.x + 8; else this.new_position.x = this.new_position.x - 8;
				this.new_position.y = this.new_position.y + Random.Range(-3, 3);
			}
			move = this.new_position - this.myTransform.position;
			this.target_position = this.new_position;
		}
		else if (this.state == "flanking")
		{
			move = this.target.position - this.myTransform.position;
			this.new_position = this.target.position;
			this.target_position = this.new_position;
		}
		bool moved = false;
		// Reaching within 1 unit of target_position switches the state to attacking.
		if (Vector3.Distance(this.target_position, this.myTransform.position) < 1 && !this.following_player) this.state = "attacking";
		move = this.target.position - this.myTransform.position;
		move = Vector3.Normalize(move);
		// Speed scales with distance, capped at 10; beyond 20 units the method returns without
		// touching animations. At distance 4, walk_speed 1 and a 0.02 s delta, the step is 0.08
		// along the unit direction.
		float speedFactor = Vector3.Distance(this.myTransform.position, this.target.position);
		float distance = speedFactor;
		if (speedFactor > 20) return;
		if (speedFactor > 10) speedFactor = 10;
		move.x = speedFactor * move.x * Time.smoothDeltaTime * this.walk_speed;
		move.y = speedFactor * move.y * Time.smoothDeltaTime * this.walk_speed;
		// Movement only happens while the horizontal gap exceeds 2. The sprite flips by negating
		// localScale.x to face the motion, and reverse_animations inverts that flip.
		if (Mathf.Abs(this.myTransform.position.x - this.target.position.x) > 2)
		{
			float newX = this.transform.position.x + move.x;
			float newY = this.transform.position.y + move.y;
			Vector3 newPosition = new Vector3(newX, newY, this.transform.position.z);
			Vector3 scale = this.transform.localScale;
			if (move.x < 0 && this.transform.localScale.x > 0) scale.x = 0 - this.transform.localScale.x; else if (move.x > 0 && this.transform.localScale.x < 0) scale.x = 0 - this.transform.localScale.x;
			if (this.reverse_animations) scale.x = 0 - scale.x;
			this.transform.localScale = scale;
			// The position is applied only when no attack or block animation is playing. moved is
			// still set, so the walk animation is chosen below.
			if (!this.transform.animation.IsPlaying("attack1") && !this.transform.animation.IsPlaying("attack2") && !this.transform.animation.IsPlaying("attack3") && !this.transform.animation.IsPlaying("attack4") && !this.transform.animation.IsPlaying("attack5") && !this.transform.animation.IsPlaying("attack6") && !this.transform.animation.IsPlaying("block")) this.transform.position = newPosition;
			moved = true;
		}
		// When the player is being hit, a melee boss picks flanking or retreating with equal odds
		// and restarts the frame counter.
		if (this.player.being_hit && this.is_melee)
		{
			float roll = Random.Range(0f, 1f);
			if (roll < 0.5f) this.state = "flanking"; else this.state = "retreating";
			this.frame_count = 0;
		}
		int previousFrameCount = this.frame_count;
		this.frame_count = previousFrameCount + 1;
		// The check reads the value before the increment, so the 31st Update after a reset forces
		// the attacking state.
		if (previousFrameCount >= 30 && !this.following_player)
		{
			this.state = "attacking";
			this.frame_count = 0;
		}
		// Holds the hit animation at 0.1 s for as long as anm stays on hit_anim.
		if (this.anm == this.hit_anim && this.animation[this.hit_anim].time >= 0.1f)
		{
			this.animation[this.hit_anim].time = 0.1f;
		}
		if (distance < this.attack_distance && !this.alreadyHit && this.anm != this.death_anim && this.anm != this.hit_anim && this.anm != "block" && this.anm != this.knockdown_anim && !this.following_player)
		{
			// Attacks only outside flanking or retreating, and only once hit_speed seconds have
			// passed since last_hit_time.
			if (this.state != "flanking" && this.state != "retreating" && Time.time - this.last_hit_time > this.hit_speed)
			{
				MonoBehaviour.print("normal attack!");
				MonoBehaviour.print("dist2 is: " + distance);
				MonoBehaviour.print("attack_distance is: " + this.attack_distance);
				bool shouldDoHit = true;
				// Random.Range(0, 20) yields 0 to 19, so while the target plays any listed attack,
				// 18 of 20 rolls skip the boss's hit.
				if ((this.target.animation.IsPlaying("lightAttack") || this.target.animation.IsPlaying("heavyAttack") || this.target.animation.IsPlaying("LLLcombo") || this.target.animation.IsPlaying("doubleHit") || this.target.animation.IsPlaying("chopThrust") || this.target.animation.IsPlaying("leapingUppercut") || this.target.animation.IsPlaying("doubleSlash") || this.target.animation.IsPlaying("overheadChop") || this.target.animation.IsPlaying("tripleThreat") || this.target.animation.IsPlaying("chopThrustHack") || this.target.animation.IsPlaying("spinJump") || this.target.animation.IsPlaying("jumpingAttack") || this.target.animation.IsPlaying("shootArrowStraight") || this.target.animation.IsPlaying("shootArrowUp")) && Random.Range(0, 20) > 1)
				{
					shouldDoHit = false;
					MonoBehaviour.print("should_do_hit set to false");
				}
				if (shouldDoHit)
				{
					if (!this.transform.animation.IsPlaying("attack1") && !this.transform.animation.IsPlaying("attack2") && !this.transform.animation.IsPlaying("attack3") && !this.transform.animation.IsPlaying("attack4") && !this.transform.animation.IsPlaying("attack5") && !this.transform.animation.IsPlaying("attack6") && !this.transform.animation.IsPlaying("block"))
					{
						if (this.is_melee && !this.dragging)
						{
							// The integer range excludes its max, giving 1 to numberOfAttacks.
							// With 3 attacks, a roll of 2 gives "attack2".
							this.anm = "attack" + Mathf.Floor((float)Random.Range(1, this.numberOfAttacks + 1));
							MonoBehaviour.print("anm is: " + this.anm);
						}
						else if (this.is_melee && this.dragging)
						{
							MonoBehaviour.print("dragging! do attack 3");
							this.anm = "attack3";
						}
						else this.anm = "attack1";
						this.attack_anim = this.anm;
						MonoBehaviour.print("attack_anim is: " + this.anm);
					}
					if (this.is_melee && speedFactor < 5) MonoBehaviour.print("DoPlayerHit!"); else if (this.anm == "attack4") MonoBehaviour.print("attack4!");
				}
				else if (!this.transform.animation.IsPlaying("attack1") && !this.transform.animation.IsPlaying("attack2") && !this.transform.animation.IsPlaying("attack3") && !this.transform.animation.IsPlaying("attack4") && !this.transform.animation.IsPlaying("attack5") && !this.transform.animation.IsPlaying("attack6") && !this.transform.animation.IsPlaying("block"))
				{
					MonoBehaviour.print("retreating!");
					this.state = "retreating";
					this.anm = this.walk_anim;
				}
			}
			// Runs after either branch, so a retreat chosen just above is replaced by attacking.
			// The retreat point is cleared so a later retreat computes a new one.
			this.state = "attacking";
			this.new_position.x = 0;
			this.new_position.y = 0;
		}
		else if (distance > this.attack_distance && distance < 7.5f && !this.alreadyHit && this.anm != this.death_anim && this.anm != this.hit_anim && this.anm != "block" && this.anm != this.knockdown_anim && !this.following_player && !this.dragging && Time.time - this.last_hit_time > this.hit_speed)
		{
			if (!this.transform.animation.IsPlaying("attack1") && !this.transform.animation.IsPlaying("attack2") && !this.transform.animation.IsPlaying("attack3") && !this.transform.animation.IsPlaying("attack4") && !this.transform.animation.IsPlaying("attack5") && !this.transform.animation.IsPlaying("attack6") && !this.transform.animation.IsPlaying("block"))
			{
				if (this.is_melee && !this.dragging) MonoBehaviour.print("DOING LONG RANGE ATTACK!");
				MonoBehaviour.print("dist2 is: " + distance);
				this.anm = "attack4";
			}
		}
		else if (this.anm != this.death_anim && this.anm != this.hit_anim && this.anm != this.knockdown_anim && !this.transform.animation.IsPlaying("attack1") && !this.transform.animation.IsPlaying("attack2") && !this.transform.animation.IsPlaying("attack3") && !this.transform.animation.IsPlaying("attack4") && !this.transform.animation.IsPlaying("attack5") && !this.transform.animation.IsPlaying("attack6") && !this.transform.animation.IsPlaying("block"))
		{
			// When no attack, block, hit, death or knockdown animation holds the boss, it idles if
			// it didn't move and walks otherwise.
			if (!moved && this.idle_anim != string.Empty) this.anm = this.idle_anim; else this.anm = this.walk_anim;
		}
		this.transform.animation.Play(this.anm);
		// The narrow window from 0.3 to 0.35 normalized time, plus the sfx.isPlaying check, plays
		// the alternate attack sound about once per swing.
		if (this.alternate_attack != string.Empty && this.transform.animation.IsPlaying(this.alternate_attack) && this.transform.animation[this.alternate_attack].normalizedTime > 0.3f && this.transform.animation[this.alternate_attack].normalizedTime < 0.35f && !this.sfx.isPlaying)
		{
			this.sfx.clip = this.alternate_attack_sound;
			this.sfx.loop = false;
			this.sfx.Play();
		}
		// Shakes the camera during the 0.5 to 0.55 normalized window of attack3.
		if (this.transform.animation.IsPlaying("attack3") && this.transform.animation["attack3"].normalizedTime > 0.5f && this.transform.animation["attack3"].normalizedTime < 0.55f)
		{
			this.camera_script.DoShake();
		}
		// Reached only on frames that pass every early return above.
		this.DoTiming();
	}
}
}
