/*
 * Moves a sprite projectile horizontally each frame and resolves hits either against the tagged
 * player or against nearby enemies found at start. While is_attacking is false it is parked far
 * below the scene. Once it is set, Update picks a target, applies a one-time tilt or a continuous
 * spin, steps the position and checks a box-shaped hit window. On a hit it calls into PlayerAttack
 * and parks itself again.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Projectile : MonoBehaviour {
	
	protected Transform target;
	
	protected Transform myTransform;
	
	protected Transform player;
	
	protected UnityScript.Lang.Array enemies;
	
	protected PlayerAttack player_code;
	
	public bool is_attacking;
	
	public float speed;
	
	public float rotate_speed;
	
	public bool attacking_player;
	
	public bool shoot_up;
	
	public bool shoot_down;
	
	public bool already_rotated;
	
	protected System.Object default_rotation;
	
	protected SpecialFXManager specialFXManager;
	
	public Vector3 start_position;
	
	public string hit_effect;
	
	public float fanEffectOffset;
	
	/// <summary>
	/// These defaults make a projectile move left 0.5 units per frame and aim at the player;
	/// hit_effect names the effect passed to the FX manager and to HitEnemy.
	/// </summary>
	public Projectile () {
		speed = -(0.5f);
		attacking_player = true;
		hit_effect = "hitWhite";
	}

	/// <summary>
	/// Needs an object tagged Player that carries PlayerAttack. The enemy list is taken once here,
	/// so enemies spawned later are never candidates. The FX manager is optional, and a missing one
	/// only skips hit effects.
	/// </summary>
	public virtual void  Start () {
		player = GameObject.FindWithTag("Player").transform;
		GameObject player_object = GameObject.FindWithTag("Player");
		player_code = (PlayerAttack)player_object.GetComponent(typeof(PlayerAttack));
		enemies = (UnityScript.Lang.Array)(((object[])GameObject.FindGameObjectsWithTag("Enemy")));
		default_rotation = transform.rotation;
		GameObject fx_manager_object = GameObject.FindGameObjectWithTag("SpecialFXManagerInGame");
		if (fx_manager_object != null) specialFXManager = (SpecialFXManager)fx_manager_object.GetComponent(typeof(SpecialFXManager));
		start_position = new Vector3(0, 0, 0);
	}
	
	/// <summary>
	/// Caches the transform before Start so Update can use myTransform.
	/// </summary>
	public virtual void  Awake () {
		myTransform = transform;
	}

	public virtual void  Update () {
		// Destroys the projectile only when start_position has nonzero x and y and the projectile
		// is more than 100 units from it; a zero x or y in start_position turns the check off.
		if (start_position.x != 0 && start_position.y != 0 && !(Vector3.Distance(start_position, transform.position) <= 100)) UnityEngine.Object.Destroy(gameObject);
		// An idle projectile is held at y = -99, out of play, every frame.
		if (!is_attacking) {
			Vector3 pos = transform.position;
			pos.y = -(99);
			transform.position = pos;
		} else {
			target = null;
			GameObject closest = null;
			GameObject enemy;
			AIFollow enemy_code;
			System.Collections.IEnumerator iterator;
			// Takes the first enemy in list order that passes all filters and then stops, so it is
			// not necessarily the nearest. Named props are skipped, and only enemies within 3
			// units in the x-y plane are considered.
			if (attacking_player) target = player; else {
				iterator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(enemies);
				while (iterator.MoveNext()) {
					object item = iterator.Current;
					if (!(item is GameObject)) item = Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(GameObject));
					enemy = (GameObject)item;
					if (enemy.name == "Crate" 
						|| enemy.name == "squidbucket"
						|| enemy.name == "bush" 
						|| enemy.name == "barrel" 
						|| enemy.name == "bucket") {

					} else if (Vector2.Distance(new Vector2(transform.position.x, transform.position.y), new Vector2(enemy.transform.position.x, enemy.transform.position.y)) >= 3) {
						//nothing
					} else {
						enemy_code = (AIFollow)enemy.GetComponent(typeof(AIFollow));
						{
							UnityScript.Lang.UnityRuntimeServices.Update(iterator, (object)enemy);
						}
						if (enemy_code == null) {
							Debug.LogError(Boo.Lang.Runtime.RuntimeServices.op_Addition("ERROR: null enemy_code on object: ", enemy.name));
							{
								UnityScript.Lang.UnityRuntimeServices.Update(iterator, (object)enemy);
							}
						} else if (enemy_code != null && ((enemy_code.is_flying && shoot_up == true) || (!enemy_code.is_flying && shoot_up == false && enemy_code.hits < enemy_code.hitPoints))) { //if flying and shooting up
							target = enemy.transform;
							{
								UnityScript.Lang.UnityRuntimeServices.Update(iterator, (object)enemy);
							}
							closest = enemy;
							{
								UnityScript.Lang.UnityRuntimeServices.Update(iterator, (object)enemy);
							}
							break;
						}
					}
				}
			}
			// With no spin, a rotation whose quaternion x is nonzero is reset to the start
			// rotation before the first frame's tilt.
			if (!already_rotated && rotate_speed == 0) if (transform.rotation.x != 0) transform.rotation = (Quaternion)default_rotation;
			// A nonzero rotate_speed spins the projectile around its local up axis at rotate_speed
			// * 100 degrees per second. Otherwise upward and downward shots get a single 35 degree
			// tilt, whose sign follows the travel direction for upward shots. The tilt happens
			// only on the first attacking frame because already_rotated is set at the end.
			if (rotate_speed != 0) transform.RotateAround(transform.position, transform.up, Time.deltaTime * -(rotate_speed) * 100); else if (shoot_up && !already_rotated && speed > 0) transform.RotateAround(transform.position, transform.forward, -(35)); else if (shoot_up && !already_rotated && speed < 0) transform.RotateAround(transform.position, transform.forward, 35); else if (shoot_down && !already_rotated) transform.RotateAround(transform.position, transform.forward, -(35));
			// Movement is per frame, not scaled by Time.deltaTime; with speed -0.5 and shoot_up
			// against an enemy, each frame moves x by -0.5 and y by 0.375.
			Vector3 temp_position = new Vector3(transform.position.x + speed, transform.position.y, transform.position.z);
			if (!attacking_player && shoot_up) temp_position.y = temp_position.y + Mathf.Abs(speed) * 0.75f; else if (shoot_down) temp_position.y = temp_position.y - Mathf.Abs(speed) * 0.75f;
			// fanEffectOffset adds a further vertical drift in proportion to the speed.
			temp_position.y = temp_position.y + Mathf.Abs(speed) * fanEffectOffset;
			if (target != null) {
				Vector3 heading = target.position - myTransform.position;
				Vector3.Normalize(heading);
				float distance = Vector3.Distance(myTransform.position, target.position);
				if (distance > 10) distance = 10;
				// A hit needs a horizontal gap under 1 and a vertical gap strictly between 2 and
				// 4.5. For example, a projectile at y 0 hits a target at y 3 but not one at y 1.
				if (!(Mathf.Abs(transform.position.x - target.position.x) >= 1)) if (!(Mathf.Abs(transform.position.y - target.position.y) >= 4.5f)) if (!(Mathf.Abs(transform.position.y - target.position.y) <= 2)) {
					if (attacking_player) {
						// The player takes no damage while any of the four power attack animations
						// is playing, yet the projectile is still spent.
						if (!player.animation.IsPlaying("powerattack1") && !player.animation.IsPlaying("powerattack2") && !player.animation.IsPlaying("powerattack3") && !player.animation.IsPlaying("powerattack4")) {
							StartCoroutine_Auto(player_code.GetHit(true));
							player.animation.Play("flinch");
							// The effect appears 2 units above the target position.
							if (specialFXManager != null) specialFXManager.StartFX(new Vector3(target.position.x, target.position.y + 2, target.position.z - 0.1f), hit_effect);
						}
					} else {
						MonoBehaviour.print(Boo.Lang.Runtime.RuntimeServices.op_Addition("HIT ENEMY",hit_effect));
						StartCoroutine_Auto(player_code.HitEnemy(closest, (InteractiveObject)closest.GetComponent(typeof(InteractiveObject)), (System.Object)false, (System.Object)false, false, hit_effect, true));
					}
					// Clearing is_attacking and parking at y -99 ends this shot, so the next frame
					// takes the idle branch.
					is_attacking = false;
					temp_position.y = -(99);
				}
			}
			Vector3 temp_scale = transform.localScale;
			// Keeps the sign of scale.x equal to the sign of speed, so the sprite faces its
			// direction of travel.
			if (speed < 0 && transform.localScale.x > 0) temp_scale.x = 0 - transform.localScale.x;
			else if (speed > 0 && transform.localScale.x < 0) temp_scale.x = 0 - transform.localScale.x;
			transform.localScale = temp_scale;
			transform.position = temp_position;
			already_rotated = true;
		}
	}

	public virtual void  Main () {
	}
}
