/*
 * Drives a falling hazard: Drop tweens the object down to a fixed height and arms it, and Update
 * resolves the impact once that height is reached. On impact, a player within 3 units in the XY
 * plane is hit and knocked down, and the camera shakes. A plain bomb then explodes and is
 * destroyed; a stalactite plays crash effects and a fall animation first. Start must have cached
 * the player, its attack code, the effects manager and the camera script before any impact.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Bomb : MonoBehaviour
{
	protected Transform target;
	protected Transform player;
	protected PlayerAttack player_code;
	protected bool is_attacking = false;
	protected SpecialFXManager specialFXManager = null;
	public string hit_effect = "hitWhite";
	public string explode_effect = "explosion";
	protected float target_position;
	protected CameraScroll camera_script;
	public eBombType bombType = eBombType.BOOM;

	public virtual void Start ()
	{
		player = GameObject.FindWithTag("Player").transform;
		GameObject player_object = GameObject.FindWithTag("Player");
		player_code = (PlayerAttack) player_object.GetComponent(typeof(PlayerAttack));

		GameObject obj = GameObject.FindGameObjectWithTag("SpecialFXManagerInGame");
		if (obj != null)
			specialFXManager = (SpecialFXManager) obj.GetComponent(typeof(SpecialFXManager));

		camera_script = (CameraScroll)GameObject.FindWithTag("MainCamera").GetComponent(typeof(CameraScroll));
	}

	public virtual void Awake () {}

	public virtual void Drop(float in_distance, float in_speed)
	{
		// The destination is fixed when the drop starts: Drop(5, 1) from y=10 targets y=5 and
		// reaches it after 1 second of ease-in motion.
		target_position = transform.position.y - in_distance;

		Hashtable options = new Hashtable();
		options.Add("ease", new Func<float, float, float, float>(LeanTween.easeInQuad));
		LeanTween.moveY(transform.gameObject, target_position, in_speed, options);

		is_attacking = true;

		// Stalactites stop any playing animation for the duration of the fall.
		if (bombType == eBombType.STALAC)
			transform.animation.Stop();
	}

	public virtual IEnumerator CrackStalactite()
	{
		transform.animation.Play ("stalactiteWhiteFall");

		while(transform.animation.IsPlaying ("stalactiteWhiteFall")) 
			yield return new WaitForEndOfFrame();

		Destroy(gameObject);
	}

	public virtual void Update ()
	{
		if (!is_attacking)
			return;

		target = player;

		// Impact is detected by position rather than by tween completion, so nothing happens until
		// y is within 0.1 of the target; for a target of 5, a y of 5.08 counts.
		if (Mathf.Abs(transform.position.y - target_position) > 0.1f)
			return;

		float distance = Vector3.Distance(new Vector3(target.position.x, target.position.y, 0), new Vector3(transform.position.x,transform.position.y,0));
		
		if (Vector3.Distance(new Vector3(target.position.x, target.position.y, 0), new Vector3(transform.position.x,transform.position.y,0)) <= 3.0f)
		{
			StartCoroutine (player_code.GetHit (true));
			player.animation.Play ("fallDown");
		}

		camera_script.DoShake(0.45f);

		// Only BOOM explodes here; every other bomb type takes the stalactite path below.
		if (bombType == eBombType.BOOM)
		{
			specialFXManager.StartFX(transform.position, explode_effect, 90.0f, 0.0f, 0.0f);
			Destroy(gameObject);
		}
		else
		{
			// Crash effects spawn 2.38 units below the object's pivot.
			Vector3 start_pos = transform.position + new Vector3(0.0f, -2.38f, 0.0f);
			specialFXManager.StartFX(start_pos, "CFXM_StalactiteCrash01", 90.0f, 0.0f, 0.0f);
			specialFXManager.StartFX(start_pos, "CFXM_StalactiteCrash02", 90.0f, 0.0f, 0.0f);

			// Disarming stops later frames from repeating the hit, shake and effects while the
			// crack coroutine plays.
			is_attacking = false;
			StartCoroutine(CrackStalactite());
		}
	}
}
