/// <summary>
/// Drives a side-scrolling fighter that can act as an enemy, a boss or a companion, chasing and
/// striking the nearest live opponent once per frame. Start caches the player, the candidate target
/// list, shared projectile objects and the camera script, and these must exist before Update runs.
/// Update walks the unit on screen, chooses among attacking, flanking and retreating, moves it,
/// picks attack clips and fires projectiles. DoPlayerHit, Flash and DoDeath are coroutines that
/// time hits, hit reactions and death around the animation clips. The player's being_hit flag is
/// shared by every melee enemy, so only one of them lands a hit at a time.
/// </summary>
[System.Serializable]
public class SimpleBossAI : InteractiveObject {
	public UnityEngine.Transform target;
	public float moveSpeed = 1;
	public int rotationSpeed = 3;
	public UnityEngine.Transform myTransform;
	public bool isOppositeEnemy = false;
	protected UnityEngine.GameObject arrow;
	protected Projectile arrow_code;
	protected UnityEngine.GameObject throwing_star;
	protected Projectile throwing_star_code;
	private CameraScroll camera_script;
	protected PlayerAttack player;
	protected UnityScript.Lang.Array enemies;
	private UIContainer uiContainer;
	private UnityScript.Lang.Array enemy_list;
	private UnityEngine.GameObject target_go;
	public bool alreadyHit = false;
	public string anm = "walk";
	public float walk_speed = 1;
	public float hit_speed = 2;
	private UnityEngine.AudioSource sfx;
	public UnityEngine.AudioClip death_sound;
	public UnityEngine.AudioClip hit_sound;
	public UnityEngine.AudioClip attack_sound;
	public UnityEngine.AudioClip alternate_attack_sound;
	public string alternate_attack = string.Empty;
	public bool shake_attack = false;
	public string attack_anim = "attack1";
	public string walk_anim = "walk";
	public string death_anim = "death";
	public string hit_anim = string.Empty;
	public string knockdown_anim = string.Empty;
	/// <summary>
	/// Enemies stay dormant until the player's num_kills reaches this count; Update returns early
	/// while it is lower.
	/// </summary>
	public int enemy_count = 0;
	public float attack_distance = 3.5f;
	public float hit_wait_before = 0.4f;
	public float hit_wait_after;
	public bool is_melee = true;
	/// <summary>
	/// One of "attacking", "flanking" or "retreating"; Update compares against these exact strings.
	/// </summary>
	public string state = "attacking";
	/// <summary>
	/// A value of (0,0) marks that no retreat point has been chosen yet; Update resets it to that
	/// after each attack check in range.
	/// </summary>
	public UnityEngine.Vector3 new_position;
	public UnityEngine.Vector3 target_position;
	/// <summary>
	/// Counts frames spent flanking or retreating; after 30 Update switches back to attacking.
	/// </summary>
	public int frame_count = 0;
	/// <summary>
	/// Starts well below zero so the hit_speed cooldown in Update has already passed when the first
	/// attack is checked.
	/// </summary>
	public int last_hit_time = -8;
	/// <summary>
	/// Remembers whether the previous frame was inside the projectile release window, so a shot
	/// fires only when the window is entered.
	/// </summary>
	private bool projectile_released = false;
	public bool restart_when_dead = false;
	public int numberOfAttacks = 1;
	public string idle_anim = "idle";
	private float on_screen_move = 5;
	public UnityEngine.AudioClip stomp_sound;
	private float camera_zoom = 5;
	private float camera_target_zoom = 5;
	private bool is_triggered = false;
	private bool reached_first_spot = false;
	/// <summary>
	/// Entry point for the walk-on: 5 units left of the spawn x for normal enemies, 5 units right
	/// for opposite-side ones.
	/// </summary>
	private float first_spot;
	private float first_speed;
	private bool did_opposite_enemy = false;
	/// <summary>
	/// Private, and not read by any code in this class.
	/// </summary>
	private int dosound = 0;
	private bool following_player = false;
	private bool revived = false;
	private bool didhit = false;
	public UnityEngine.Color normal_color = UnityEngine.Color.white;
	public UnityEngine.Color hit_color = UnityEngine.Color.red;
	/// <summary>
	/// Cleared by DoBlink so DoDeath starts the death blink only once.
	/// </summary>
	private bool not_blinking = true;
	
	public override void Awake() {
		base.Awake();
		this.myTransform = base.transform;
	}
	
	public override System.Collections.IEnumerator Start() {
		// Randomises pace per unit: with moveSpeed 1 the walk speed falls between 0.8 and 1.2.
		this.walk_speed = UnityEngine.Random.Range(0.8f * this.moveSpeed, 1.2f * this.moveSpeed);
		UnityEngine.GameObject player = UnityEngine.GameObject.FindWithTag("Player");
		this.player = ((PlayerAttack)player.GetComponent(typeof(PlayerAttack)));
		// Companions hunt everything tagged Enemy and start walking straight away; enemies hunt
		// companions plus the player.
		if (this.is_companion) {
			this.enemy_list = ((UnityScript.Lang.Array)(UnityEngine.GameObject.FindGameObjectsWithTag("Enemy")));
			base.transform.animation.Play(this.walk_anim);
			this.is_triggered = true;
		}
		else {
			if (this.is_enemy) {
				this.enemy_list = ((UnityScript.Lang.Array)(UnityEngine.GameObject.FindGameObjectsWithTag("Companion")));
				this.enemy_list.Push(UnityEngine.GameObject.FindWithTag("Player"));
			}
		}
		// Ranged units share the single scene objects named "arrow" and "ThrowingStar" and
		// reposition them when they fire.
		if (!this.is_melee) {
			this.arrow = UnityEngine.GameObject.Find("arrow");
			this.arrow_code = ((Projectile)this.arrow.GetComponent(typeof(Projectile)));
			this.throwing_star = UnityEngine.GameObject.Find("ThrowingStar");
			this.throwing_star_code = ((Projectile)this.throwing_star.GetComponent(typeof(Projectile)));
		}
		if (this.is_boss) {
			UnityEngine.GameObject UIGameObject = UnityEngine.GameObject.FindGameObjectWithTag("UI");
			this.uiContainer = ((UIContainer)UIGameObject.GetComponent(typeof(UIContainer)));
		}
		this.enemies = ((UnityScript.Lang.Array)(UnityEngine.GameObject.FindGameObjectsWithTag("Enemy")));
		// Opposite-side enemies are hidden 100 units below the stage until Update triggers them.
		if (this.isOppositeEnemy) {
			transform.position = new UnityEngine.Vector3(transform.position.x, transform.position.y - 100, transform.position.z);
		}
		this.camera_script = ((CameraScroll)(UnityEngine.GameObject.FindWithTag("MainCamera").GetComponent(typeof(CameraScroll))));
		if (!this.isOppositeEnemy) {
			this.first_spot = transform.position.x - this.on_screen_move;
			this.first_speed = (float)0.05;
		}
		else {
			this.first_spot = transform.position.x + this.on_screen_move;
			this.first_speed = (float)-0.05;
		}
		// A fresh AudioSource is added for this unit's one-shot sounds.
		this.sfx = ((UnityEngine.AudioSource)this.gameObject.AddComponent("AudioSource"));
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
	
	public override void Update() {
		// A companion that is dead is held at 40% of its death clip, so it stays down.
		if ((this.is_companion && transform.animation.IsPlaying(this.death_anim)) && (this.already_dead && !(transform.animation[this.death_anim].normalizedTime <= (float)0.4))) {
			transform.animation[this.death_anim].normalizedTime = (float)0.4;
		}
		else {
			// Between 50% and 98% of the death clip a companion is getting up; Update does nothing
			// else until the clip leaves that range, then returns it to idle and attacking.
			if (((this.is_companion && transform.animation.IsPlaying(this.death_anim)) && !(transform.animation[this.death_anim].normalizedTime < (float)0.5)) && !(transform.animation[this.death_anim].normalizedTime > (float)0.98)) {
				this.revived = true;
				return ;
			}
			if (this.revived) {
				this.revived = false;
				this.anm = this.idle_anim;
				this.state = "attacking";
			}
		}
		// Skips all AI while dying, knocked down, already dead, or while an enemy waits for the
		// kill count.
		if (((this.anm == this.death_anim || ((this.is_enemy && this.player.num_kills < this.enemy_count) || this.anm == this.knockdown_anim)) || this.already_dead)) {
			return ;
		}
		if (this.is_companion && transform.animation.IsPlaying("flinch")) {
			return ;
		}
		// Picks the nearest candidate in the x/y plane that is the player or a live, active enemy
		// or companion; a candidate holding a PlayerAttack is accepted even without an
		// InteractiveObject.
		this.target = null;
		int distance = 999999;
		{
			UnityEngine.GameObject go;
			System.Collections.IEnumerator candidate_enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.enemy_list);
			while (candidate_enumerator.MoveNext()) {
				go = ((UnityEngine.GameObject)(candidate_enumerator.Current));
				float curDistance = UnityEngine.Vector2.Distance(new UnityEngine.Vector2(transform.position.x, transform.position.y), new UnityEngine.Vector2(go.transform.position.x, go.transform.position.y));
				UnityScript.Lang.UnityRuntimeServices.Update(candidate_enumerator, go);
				if (curDistance < distance) {
					InteractiveObject obj = ((InteractiveObject)go.GetComponent(typeof(InteractiveObject))); 
					UnityScript.Lang.UnityRuntimeServices.Update(candidate_enumerator, go);
					if (obj != null && ((obj.is_enemy || obj.is_companion) && (obj.hits < obj.hitPoints && obj.is_active)) || ((PlayerAttack)go.GetComponent(typeof(PlayerAttack))) != null) {
						distance = ((int)(curDistance));
						this.target_go = go;
						UnityScript.Lang.UnityRuntimeServices.Update(candidate_enumerator, go);
						this.target = go.transform;
						UnityScript.Lang.UnityRuntimeServices.Update(candidate_enumerator, go);
					}
				}
			}
		}
		this.following_player = false;
		// With no valid target a companion falls back to following the player, and anything else
		// idles and stops for this frame.
		if (this.target == null) {
			if (this.is_companion) {
				this.target = UnityEngine.GameObject.FindWithTag("Player").transform;
				this.following_player = true;
			}
			else {
				if (this.idle_anim != string.Empty) {
					this.ChangeState(this.idle_anim);
				}
				return ;
			}
		}
		float dist = UnityEngine.Vector3.Distance(transform.position, this.target.position);
		// A normal enemy triggers once its target comes within 9 units horizontally.
		if (((!this.is_active && !this.isOppositeEnemy) && !this.is_triggered) && !this.reached_first_spot) {
			if (!(UnityEngine.Mathf.Abs(transform.position.x - this.target.position.x) >= 9)) {
				this.is_triggered = true;
				transform.animation.Play(this.walk_anim);
			}
		}
		// An opposite-side enemy triggers only when the target is more than 9 units to its right,
		// and is then raised back up by the 100 units it was lowered in Start.
		if (((!this.is_active && this.isOppositeEnemy) && !this.is_triggered) && !this.reached_first_spot) {
			if (!(this.target.position.x - transform.position.x <= 9)) {
				if (this.isOppositeEnemy && !this.did_opposite_enemy) {
					transform.position = new UnityEngine.Vector3(transform.position.x, transform.position.y + 100, transform.position.z);
					this.did_opposite_enemy = true;
				}
				this.is_triggered = true;
				transform.animation.Play(this.walk_anim);
			}
		}
		// The walk-on moves by first_speed scaled by frame time: 0.05 × 100 × 0.0167 s ≈ 0.08
		// units per frame at 60 fps, stopping within 0.1 of first_spot.
		if ((!(UnityEngine.Mathf.Abs(transform.position.x - this.first_spot) <= (float)0.1) && !this.reached_first_spot) && this.is_triggered) {
			transform.position = new UnityEngine.Vector3(transform.position.x - (this.first_speed * (UnityEngine.Time.smoothDeltaTime * 100)), transform.position.y, transform.position.z);
		}
		else {
			if (!(UnityEngine.Mathf.Abs(transform.position.x - this.first_spot) > (float)0.1) && this.is_triggered) {
				this.reached_first_spot = true;
			}
			else {
				if (!this.reached_first_spot) {
					return ;
				}
			}
			// An inactive melee unit waits until its target is within 10 units.
			if (((!this.is_active && dist > (float)10) && this.is_melee)) {
				return ;
			}
			this.is_active = true;
			if (!this.is_companion) {
				// Finds the two smallest distances from any tagged enemy to the target. Dead
				// enemies are skipped because DoDeath untags them. A melee unit farther than the
				// second closest idles, so at most two melee enemies press one target; for
				// example, with distances 2, 5 and 9 the unit at 9 waits.
				float closest_1 = 99999f;
				float closest_2 = 99999f;
				{
					UnityEngine.GameObject enemy;
					System.Collections.IEnumerator enemy_enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.enemies);
					while (enemy_enumerator.MoveNext()) {
						enemy = ((UnityEngine.GameObject)(enemy_enumerator.Current));
						if ((enemy.transform.tag == "Untagged")) {
							continue;
						}
						float enemy_dist = UnityEngine.Vector3.Distance(enemy.transform.position, this.target.position);
						UnityScript.Lang.UnityRuntimeServices.Update(enemy_enumerator, enemy);
						if (!(enemy_dist >= closest_1)) {
							float previous_closest = closest_1;
							closest_1 = enemy_dist;
							closest_2 = previous_closest;
						}
						else {
							if (!(enemy_dist >= closest_2)) {
								closest_2 = enemy_dist;
							}
						}
						if (!(closest_1 <= closest_2)) {
							float swap = closest_1;
							closest_1 = closest_2;
							closest_2 = swap;
						}
					}
				}
				if ((!(dist <= closest_2) && this.is_melee)) {
					if (this.idle_anim != string.Empty) {
						this.ChangeState(this.idle_anim);
					}
					return ;
				}
			}
			// Bosses zoom the camera toward 6.25, closing 4% of the gap each frame: from 5 the
			// first step gives 5.05.
			if (this.is_boss) {
				this.camera_target_zoom = 6.25f;
				this.uiContainer.bossHealth.active = true;
			}
			if ((this.camera_zoom != this.camera_target_zoom && this.is_boss)) {
				this.camera_zoom += ((this.camera_target_zoom - this.camera_zoom) * (float)0.04);
				UnityEngine.Camera.main.orthographicSize = this.camera_zoom;
			}
			UnityEngine.Vector3 targetDirection = default(UnityEngine.Vector3);
			int direction = 1;
			// direction is 0 when this unit is left of its target and 1 otherwise; retreat points
			// use it.
			if (!((this.myTransform.position.x - this.target.position.x) >= 0)) {
				direction = 0;
			}
			if (this.is_companion && this.following_player) {
				this.state = "flanking";
			}
			if (this.state == "attacking") {
				targetDirection = this.target.position - this.myTransform.position;
				this.target_position = this.target.position;
				// Ranged enemies aim for a spot attack_distance − 1 units away from their own x on
				// the far side from the target, so they back off; with 3.5 that is 2.5 units.
				if ((!this.is_melee && !this.is_companion)) {
					if (!(this.target.position.x >= this.myTransform.position.x)) {
						this.target_position.x = this.myTransform.position.x + (this.attack_distance - 1);
					}
					else {
						this.target_position.x = this.myTransform.position.x - (this.attack_distance - 1);
					}
				}
			}
			else {
				if (this.state == "retreating") {
					// A retreat point is chosen once, 8 units past the target on this unit's side,
					// with y shifted by a whole number from −3 to 2.
					if ((this.new_position.x == 0 && this.new_position.y == 0)) {
						this.new_position = this.target.position;
						if (direction == 0) {
							this.new_position.x = this.new_position.x + 8;
						}
						else {
							this.new_position.x = this.new_position.x - 8;
						}
						this.new_position.y = this.new_position.y + UnityEngine.Random.Range(-3, 3);
					}
					targetDirection = this.new_position - this.myTransform.position;
					this.target_position = this.new_position;
				}
				else {
					if (this.state == "flanking") {
						targetDirection = this.target.position - this.myTransform.position;
						this.new_position = this.target.position;
						this.target_position = this.new_position;
					}
				}
			}
			// Reaching within 1 unit of the goal ends flanking or retreating, except while
			// following the player.
			if (!(UnityEngine.Vector3.Distance(this.target_position, this.myTransform.position) >= 1) && !this.following_player) {
				this.state = "attacking";
			}
			targetDirection = UnityEngine.Vector3.Normalize(targetDirection);
			float target_dist = UnityEngine.Vector2.Distance(new UnityEngine.Vector2(this.myTransform.position.x, this.myTransform.position.y), new UnityEngine.Vector2(this.target_position.x, this.target_position.y));
			float unclamped_dist = target_dist;
			// Goals over 30 units away stop the rest of the frame. The distance is clamped to 10
			// after this, and the clamped value only feeds the 5-unit melee reach check below.
			if (!(target_dist <= 30)) {
				return ;
			}
			float abs_ydiff = UnityEngine.Mathf.Abs(this.myTransform.position.y - this.target_position.y);
			if (!(target_dist <= 10)) {
				target_dist = 10;
			}
			// Each frame's step is the unit direction × frame time × walk_speed × 5.
			targetDirection.x = targetDirection.x * UnityEngine.Time.smoothDeltaTime * this.walk_speed * 5;
			targetDirection.y = targetDirection.y * UnityEngine.Time.smoothDeltaTime * this.walk_speed * 5;
			bool moving = false;
			// Moves while more than 2 units off in x or 0.4 off in y; inside 2 units in x only the
			// y position changes, to line up for an attack.
			if (((UnityEngine.Mathf.Abs(this.myTransform.position.x - this.target_position.x) > 2) || !(UnityEngine.Mathf.Abs(this.myTransform.position.y - this.target_position.y) <= (float)0.4))) {
				UnityEngine.Vector3 next_position = new UnityEngine.Vector3(transform.position.x + targetDirection.x, transform.position.y + targetDirection.y, (transform.position.z + 0));
				if (!(UnityEngine.Mathf.Abs(this.myTransform.position.x - this.target_position.x) >= 2)) {
					next_position.x = transform.position.x;
				}
				UnityEngine.Vector3 newScale = transform.localScale;
				// Flips the sign of the x scale so the model faces the way it walks; negative x
				// scale means facing left.
				if ((!(targetDirection.x >= 0) && !(transform.localScale.x <= 0))) {
					newScale.x = 0 - transform.localScale.x;
				}
				else {
					if ((!(targetDirection.x <= 0) && !(transform.localScale.x >= 0))) {
						newScale.x = 0 - transform.localScale.x;
					}
				}
				transform.localScale = newScale;
				// No movement while an attack, hit, knockdown or death clip plays.
				if ((((!transform.animation.IsPlaying(this.attack_anim) && !transform.animation.IsPlaying(this.hit_anim)) && !transform.animation.IsPlaying(this.knockdown_anim)) && !transform.animation.IsPlaying(this.death_anim))) {
					transform.position = next_position;
					moving = true;
				}
			}
			// While the player is reeling from a hit, each melee unit rolls each frame: half the
			// time it flanks, otherwise it retreats, and its frame count restarts.
			if (this.player.being_hit == true && this.is_melee) {
				float roll = UnityEngine.Random.Range(0f, 1f);
				if (!(roll >= 0.5f)) {
					this.state = "flanking";
				}
				else {
					// A flank point left in new_position is not a retreat point.
					if (this.state == "flanking") this.new_position = UnityEngine.Vector3.zero;
					this.state = "retreating";
				}
				this.frame_count = 0;
			}
			// frame_count is read before it is incremented, so the switch back to attacking
			// happens on the frame after it reaches 30.
			int last_frame_count = this.frame_count++;
			if ((last_frame_count >= 30 && !this.following_player)) {
				this.state = "attacking";
				this.frame_count = 0;
			}
			// The hit clip is kept from advancing past 0.1 seconds while anm is the hit clip.
			if (this.anm == this.hit_anim && !(transform.animation[this.hit_anim].time < (float)0.1)) {
				transform.animation[this.hit_anim].time = (float)0.1;
			}
			// The attack branch needs the goal within attack_distance, rows aligned within 0.4 in
			// y, the hit_speed cooldown elapsed, and no flank or retreat under way.
			if (((((!(unclamped_dist >= this.attack_distance) && !this.alreadyHit) && this.anm != this.death_anim) && this.anm != this.hit_anim) && this.anm != this.knockdown_anim && !this.following_player)) {
				if (((this.state != "flanking" && this.state != "retreating") && !(UnityEngine.Time.time - this.last_hit_time <= this.hit_speed))) {
					if (!(abs_ydiff >= (float)0.4)) {
						var ready_to_hit = true;
						// When the target is in one of its attack clips, Random.Range(0, 20) > 1
						// holds for 18 of 20 values, so the unit holds back 90% of the time.
						if ((((((target.animation.IsPlaying("lightAttack") || target.animation.IsPlaying("heavyAttack")) || target.animation.IsPlaying("LLLcombo")) || target.animation.IsPlaying("doubleHit")) || target.animation.IsPlaying("chopThrust")) || target.animation.IsPlaying("leapingUppercut")) || target.animation.IsPlaying("doubleSlash") || target.animation.IsPlaying("overheadChop") || target.animation.IsPlaying("tripleThreat") || target.animation.IsPlaying("chopThrustHack") || target.animation.IsPlaying("spinJump") || target.animation.IsPlaying("jumpingAttack")) {
							if (UnityEngine.Random.Range(0, 20) > 1) {
								ready_to_hit = false;
							}
						}
						if (ready_to_hit) {
							if ((((!transform.animation.IsPlaying("attack1") && !transform.animation.IsPlaying("attack2")) && !transform.animation.IsPlaying("attack3")) && !transform.animation.IsPlaying("attack4")) && !transform.animation.IsPlaying("attack5") && !transform.animation.IsPlaying("attack6")) {
								if (this.is_melee) {
									// Integer Random.Range excludes its upper bound, so
									// numberOfAttacks 3 picks attack1, attack2 or attack3.
									this.anm = (("attack" + UnityEngine.Mathf.Floor(UnityEngine.Random.Range(1, this.numberOfAttacks + 1))));
								}
								else {
									if ((this.name == "neko_1")) {
										this.anm = "attack4";
									}
									else {
										this.anm = "attack1";
									}
								}
								this.attack_anim = this.anm;
							}
							// Only melee units within 5 units start a hit; ranged units rely on
							// the projectile release below.
							if ((this.is_melee && !(target_dist >= 5))) {
								this.StartCoroutine_Auto(this.DoPlayerHit());
							}
						}
						else {
							// A ranged unit that held back retreats instead of standing still.
							if (((!this.is_melee && !transform.animation.IsPlaying("attack1")) && !transform.animation.IsPlaying("attack2")) && !transform.animation.IsPlaying("attack3") && !transform.animation.IsPlaying("attack4") && !transform.animation.IsPlaying("attack5") && !transform.animation.IsPlaying("attack6")) {
								this.state = "retreating";
								this.anm = this.walk_anim;
							}
						}
					}
				}
				// Any frame in attack range resets the state to attacking and clears the retreat
				// point.
				this.state = "attacking";
				this.new_position.x = 0;
				this.new_position.y = 0;
			}
			else {
				// Out of range, and with no attack or reaction clip playing, the unit idles if it
				// did not move this frame and walks otherwise.
				if ((((((this.anm != this.death_anim && this.anm != this.hit_anim) && this.anm != this.knockdown_anim) && !transform.animation.IsPlaying("attack1")) && !transform.animation.IsPlaying("attack2")) && !transform.animation.IsPlaying("attack3")) && !transform.animation.IsPlaying("attack4") && !transform.animation.IsPlaying("attack5") && !transform.animation.IsPlaying("attack6")) {
					if (!moving && this.idle_anim != string.Empty) {
						this.anm = this.idle_anim;
					}
					else {
						this.anm = this.walk_anim;
					}
				}
			}
			// Projectiles fire in a narrow 45%–50% window of the attack clip, on the first frame
			// inside it only, so the shared object is not reset again.
			bool in_release_window = ((!this.is_melee && !(transform.animation["attack1"].normalizedTime <= (float)0.45)) && transform.animation["attack1"].normalizedTime < (float)0.5) || (this.name == "neko_1" && !(transform.animation["attack4"].normalizedTime <= (float)0.45)) && !(transform.animation["attack4"].normalizedTime >= (float)0.5);
			if (in_release_window && !this.projectile_released) {
				if ((this.name == "neko_1")) {
					// The shared projectile is placed at this unit's x, 3 units above it, and sent
					// the way the unit faces; facing left also shifts it 3 units left and makes
					// the speed negative.
					this.throwing_star.transform.position = new UnityEngine.Vector3(this.transform.position.x, this.throwing_star.transform.position.y, this.throwing_star.transform.position.z);
					this.throwing_star.transform.position = new UnityEngine.Vector3(this.throwing_star.transform.position.x, this.transform.position.y + 3, this.throwing_star.transform.position.z);
					this.throwing_star_code.is_attacking = true;
					if (!(this.transform.localScale.x >= 0)) {
						this.throwing_star_code.speed = (float)-0.35;
						this.throwing_star.transform.position = new UnityEngine.Vector3(this.throwing_star.transform.position.x - 3, this.throwing_star.transform.position.y, this.throwing_star.transform.position.z);
					}
					else {
						this.throwing_star_code.speed = (float)0.35;
					}
				}
				else {
					this.arrow.transform.position = new UnityEngine.Vector3(this.transform.position.x, this.arrow.transform.position.y, this.arrow.transform.position.z);
					this.arrow.transform.position = new UnityEngine.Vector3(this.arrow.transform.position.x, this.transform.position.y + 3, this.arrow.transform.position.z);
					this.arrow_code.is_attacking = true;
					if (!(this.transform.localScale.x >= 0)) {
						this.arrow_code.speed = (float)-0.5;
						this.arrow.transform.position = new UnityEngine.Vector3(this.arrow.transform.position.x - 3, this.arrow.transform.position.y, this.arrow.transform.position.z);
					}
					else {
						this.arrow_code.speed = (float)0.5;
					}
				}
				if (this.attack_sound != null) {
					this.sfx.PlayOneShot(this.attack_sound);
				}
			}
			this.projectile_released = in_release_window;
			transform.animation.Play(this.anm);
			// The alternate attack sound starts between 30% and 35% of that clip, and only if the
			// audio source is silent.
			if ((((this.alternate_attack != string.Empty && transform.animation.IsPlaying(this.alternate_attack)) && !(transform.animation[this.alternate_attack].normalizedTime <= (float)0.3)) && !(transform.animation[this.alternate_attack].normalizedTime >= (float)0.35)) && !this.sfx.isPlaying) {
				this.sfx.clip = this.alternate_attack_sound;
				this.sfx.loop = false;
				this.sfx.Play();
			}
			// Named units shake the camera at set moments: 50–55% into certain attack clips and
			// 85–90% into fallDown.
			if (((this.name == "banditthug_1" || this.name == "banditthug_2" || this.name == "banditthug_3" || this.name == "armoredbandit_2" || this.name == "neko_2") && (transform.animation.IsPlaying("attack2") && !(transform.animation["attack2"].normalizedTime <= (float)0.5) && transform.animation["attack2"].normalizedTime < (float)0.55)) || (this.name == "armoredbandit_2" && transform.animation.IsPlaying("attack1") && !(transform.animation["attack1"].normalizedTime <= (float)0.5) && transform.animation["attack1"].normalizedTime < (float)0.55) || ((this.name == "banditthug_1" || this.name == "banditthug_2" || this.name == "banditthug_3" || this.name == "armoredbandit_2" || this.name == "obakemono") && (transform.animation.IsPlaying("fallDown") && !(transform.animation["fallDown"].normalizedTime <= (float)0.85) && transform.animation["fallDown"].normalizedTime < (float)0.9)) || (this.name == "obakemono" && transform.animation.IsPlaying("attack1") && !(transform.animation["attack1"].normalizedTime <= (float)0.5) && !(transform.animation["attack1"].normalizedTime >= (float)0.55))) {
				this.camera_script.DoShake();
			}
		}
	}
	
	public virtual System.Collections.IEnumerator DoPlayerHit() {
		// Stored as whole seconds for the cooldown: a hit at 12.7 s stores 12, so with hit_speed 2
		// the next attack passes the check once time exceeds 14.
		this.last_hit_time = (int)UnityEngine.Time.time;
		// didhit prevents overlapping hit coroutines on this unit. The shared being_hit flag keeps
		// a second melee enemy from hitting a player who is already reeling.
		if (((this.didhit == true || (this.player.being_hit == true && this.is_melee)) || (target.animation.IsPlaying("spinJump")) || this.player.is_dead)) { 
			yield break;
		}
		this.didhit = true;
		if (this.is_melee && !this.is_companion) {
			this.player.being_hit = true;
		}
		if (this.is_melee) {
			if (this.attack_sound != null) {
				this.sfx.PlayOneShot(this.attack_sound);
			}
			// Waits for the wind-up so damage lines up with the attack clip.
			yield return new UnityEngine.WaitForSeconds(this.hit_wait_before);
			// Range is rechecked after hit_wait_before, so stepping away during the wind-up avoids
			// the hit, and so does a change of target.
			if (this.target.gameObject == this.target_go && !(UnityEngine.Mathf.Abs(this.target.position.x - transform.position.x) >= this.attack_distance)) {
				// The target must also still share the same row, within 0.4 in y.
				if (!(UnityEngine.Mathf.Abs(this.target.position.y - transform.position.y) >= (float)0.4)) {
					// Bosses knock the target down with fallDown; others make it flinch.
					if (this.is_boss) {
						target.animation.Play("fallDown");
					}
					else {
						target.animation.Play("flinch");
					}
					if (this.is_boss || this.shake_attack) this.camera_script.DoShake(0.25f);
					// A target without an InteractiveObject is damaged through the player's
					// GetHit; any other target goes through HitEnemy.
					InteractiveObject comp = ((InteractiveObject)this.target_go.GetComponent(typeof(InteractiveObject)));
					if (comp == null) {
						this.StartCoroutine_Auto(this.player.GetHit(true));
					}
					else {
						if (this.is_companion) {
							this.player.HitEnemy(this.target_go, comp, false, false, false);
						}
						else {
							this.player.HitEnemy(this.target_go, comp, false, false, false);
						}
					}
					if (this.hit_sound != null) {
						this.sfx.PlayOneShot(this.hit_sound);
					}
				}
			}
			// The hit_wait_after recovery keeps didhit and being_hit set, so no new hit starts
			// during it.
			yield return new UnityEngine.WaitForSeconds(this.hit_wait_after);
		}
		// Both flags are cleared on every path that got past the opening check.
		this.didhit = false;
		if (this.is_melee && !this.is_companion) {
			this.player.being_hit = false;
		}
	}
	
	public virtual void ChangeState(object in_state) {
		// Once the death clip is the current animation, requests such as idle or walk are ignored,
		// so death cannot be interrupted.
		if ((this.anm == this.death_anim)) {
			return ;
		}
		this.anm = ((string)in_state);
		transform.animation.Play(this.anm);
	}
	
	/// <summary>
	/// Unlike the one-argument form, this has no death guard, and it restarts the given clip from
	/// its start while recording the state separately.
	/// </summary>
	public virtual void ChangeState(object in_state, string in_anim) {
		this.anm = ((string)in_state);
		transform.animation.Rewind(in_anim);
		transform.animation.Play(in_anim);
	}

	public override System.Collections.IEnumerator Flash() {
		if (is_companion) UnityEngine.MonoBehaviour.print("HIT COMP: " + hitPoints);
		// A unit that is dying or knocked down gets no hit reaction and only waits half a second.
		if (!transform.animation.IsPlaying(this.death_anim) && 	this.anm != this.death_anim && !transform.animation.IsPlaying(knockdown_anim) && this.anm != this.knockdown_anim) {
			
			// The single object tagged "Finish" serves as the hit spark: it sits 2 units above the
			// unit for 0.25 s, then is parked at x = −999.
			UnityEngine.Transform flash_effect = UnityEngine.GameObject.FindWithTag("Finish").transform;
			flash_effect.position = new UnityEngine.Vector3(transform.position.x, flash_effect.position.y, flash_effect.position.z);
			flash_effect.position = new UnityEngine.Vector3(flash_effect.position.x, transform.position.y + 2, flash_effect.position.z); 
			
			UnityEngine.Transform mesh = transform.FindChild("unifiedMesh");
			mesh.renderer.material.color = hit_color;
			// A knockdown takes priority over the plain hit clip when both are set; the tint lasts
			// 0.5 s in total.
			if (do_knockdown && knockdown_anim != string.Empty) {
				ChangeState(knockdown_anim);
				transform.animation.Rewind();
			}
			else if (hit_anim != string.Empty) {
				ChangeState(hit_anim);
				transform.animation.Rewind();
			}
			yield return new UnityEngine.WaitForSeconds(0.25f);
			flash_effect.position = new UnityEngine.Vector3(-999, flash_effect.position.y, flash_effect.position.z); 
			yield return new UnityEngine.WaitForSeconds(0.25f);
			mesh.renderer.material.color = normal_color;
			// Waits, polling every 0.1 s, for any knockdown clip to finish before walking again;
			// ChangeState then refuses the walk if death has begun meanwhile.
			if (this.anm != this.death_anim) {
				while (transform.animation.IsPlaying(knockdown_anim))
					yield return new UnityEngine.WaitForSeconds(0.1f);
			}
			ChangeState(walk_anim);
		} else yield return new UnityEngine.WaitForSeconds(0.5f);
	}
	
	public override System.Collections.IEnumerator DoDeath() {
		// already_dead makes repeated death calls return at once.
		if (this.already_dead) {
			yield break;
		}
		this.already_dead = true;
		{
			UnityEngine.GameObject enemy;
			System.Collections.IEnumerator enemy_enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.enemies);
			while (enemy_enumerator.MoveNext()) {
				enemy = ((UnityEngine.GameObject)(enemy_enumerator.Current));
				// Untagging this unit removes it from every unit's two-closest count in Update.
				if ((enemy.transform == this.myTransform)) {
					enemy.transform.tag = "Untagged";
					UnityScript.Lang.UnityRuntimeServices.Update(enemy_enumerator, enemy);
				}
			}
		}
		this.ChangeState(this.death_anim);
		UnityEngine.Transform flash_effect = UnityEngine.GameObject.FindWithTag("Finish").transform;
		flash_effect.position = new UnityEngine.Vector3(transform.position.x, flash_effect.position.y, flash_effect.position.z);
		flash_effect.position = new UnityEngine.Vector3(flash_effect.position.x, transform.position.y + 2, flash_effect.position.z);
		yield return new UnityEngine.WaitForSeconds(0.25f);
		flash_effect.position = new UnityEngine.Vector3(-999, flash_effect.position.y, flash_effect.position.z);
		while (transform.animation.IsPlaying(this.death_anim)) {
			// Near the end of the death clip, non-companions start blinking out once; not_blinking
			// prevents a second blink coroutine.
			if (!(transform.animation[this.death_anim].normalizedTime <= (float)0.98) && this.not_blinking && !this.is_companion) {
				this.StartCoroutine_Auto(this.DoBlink());
			}
			yield return new UnityEngine.WaitForSeconds(0.05f);
		}
		// Companions stay in place after the death clip, so Update can hold or revive them.
		if (this.is_companion) {
			yield break;
		}
		yield return new UnityEngine.WaitForSeconds(0.5f);
		if (this.death_sound != null) {
			this.sfx.PlayOneShot(this.death_sound);
		}
		UnityEngine.GameObject pickups = UnityEngine.GameObject.FindWithTag("Pickups");
		// Drops between 1 and 9 coins when a Pickups object exists.
		if (pickups != null) ((Pickups)pickups.GetComponent(typeof(Pickups))).Drop("coin", transform.position, UnityEngine.Random.Range(1, 10));
		float which_side = UnityEngine.Random.Range(0f, 1f);
		if (!(which_side <= 0.5f)) {
			transform.position = new UnityEngine.Vector3(UnityEngine.Random.Range(15, 25), transform.position.y, transform.position.z);
		}
		else {
			transform.position = new UnityEngine.Vector3(UnityEngine.Random.Range(-8, -18), transform.position.y, transform.position.z);
		}
		// The body is finally parked off screen at x = −999.
		transform.position = new UnityEngine.Vector3(-999, transform.position.y, transform.position.z);
		transform.position = new UnityEngine.Vector3(transform.position.x, UnityEngine.Random.Range(0, -3), transform.position.z);
		// Restart-on-death units wait 2 s, then run the next cutscene if a manager exists, or
		// otherwise load the FrontEnd scene.
		if (this.restart_when_dead) {
			yield return new UnityEngine.WaitForSeconds(2);
			UnityEngine.GameObject go = UnityEngine.GameObject.FindGameObjectWithTag("CutsceneManager");
			if (go != null) ((CutsceneManager)go.GetComponent(typeof(CutsceneManager))).BeginNextCutscene(false); else UnityEngine.Application.LoadLevel("FrontEnd");
		}
	}
	
	public virtual System.Collections.IEnumerator DoBlink() {
		// Each cycle hides the mesh for 0.02 s and shows it for a period that shrinks by 25%:
		// 0.15, 0.1125, 0.084… Ten cycles pass before it drops to 0.01 or below, and then the mesh
		// stays hidden.
		float death_blink = (float)0.15;
		this.not_blinking = false;
		UnityEngine.GameObject mesh = transform.Find("unifiedMesh").gameObject;
		while (death_blink > 0.01f) {
			mesh.renderer.enabled = false;
			yield return new UnityEngine.WaitForSeconds(0.02f);
			mesh.renderer.enabled = true;
			yield return new UnityEngine.WaitForSeconds(death_blink);
			death_blink *= 0.75f;
		}
		mesh.renderer.enabled = false;
	}
	
	public virtual void HandlePauseAnims(bool paused) {
		// Pausing sets every clip's speed to 0. Resuming sets it to 1, not to any earlier speed.
		float pause_val = ((!paused) ? 1 : 0);
		{
			UnityEngine.AnimationState current;
			System.Collections.IEnumerator current_enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(base.transform.animation);
			while (current_enumerator.MoveNext()) {
				current = ((UnityEngine.AnimationState)(current_enumerator.Current));
				current.speed = pause_val;
				UnityScript.Lang.UnityRuntimeServices.Update(current_enumerator, current);
			}
		}
	}
}
