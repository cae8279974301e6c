/*
 * Turns touch, mouse, keyboard and gamepad input into the player's melee, block, bow and power
 * attacks, and applies their hits, score, kills and wave progress to enemies. Update reads input
 * each frame and feeds string states such as "down", "up" and "block" into SetState. On a short
 * down-to-up press SetState calls DoHit; a long press blocks; a swipe fires an arrow. DoHit picks
 * an animation from the hit type and the recent combo history, then starts the HitEnemy coroutine,
 * which applies damage after a short delay. Taps made during an attack wait in hit_queue until
 * Update replays them. Awake runs before Start: Awake resets stored progress on a new level, and
 * Start derives health, damage, armor and the level number from StorageManager and the scene name.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class PlayerAttack : MonoBehaviour
{
	/// <summary>
	/// Start overwrites this with the computed starting health. GiveHealth clamps to it and the
	/// health bar is scaled against it.
	/// </summary>
	public int max_health = 100;

	protected int current_score;

	protected int max_score;

	/// <summary>
	/// Added to current_score on each damaging hit and multiplied into kill bonuses. It grows by
	/// one per HitEnemy up to 5 and drops back to 1 when the player takes a hit.
	/// </summary>
	protected int score_multiplier = 1;

	/// <summary>
	/// Parsed from the scene name in Start. It scales starting health and boss kill bonuses and
	/// gates level-specific behaviour such as levels 1, 13 and 99.
	/// </summary>
	protected int level_num;

	/// <summary>
	/// Counts the waves cleared since Start. On level 1 it is used to unlock moves at waves 2 and
	/// 3.
	/// </summary>
	protected int current_wave;

	public int armor;

	/// <summary>
	/// Added to an enemy's hits per strike. Start adds half the stored damage upgrade level,
	/// floored, so upgrade 3 gives 1 + 1 = 2.
	/// </summary>
	protected int damage = 1;

	protected bool use_grasscutter;

	public Material[] grasscutter_material;

	protected float attack_hold_time;

	protected bool attack_holding;

	/// <summary>
	/// Seconds that AttackHoldTiming keeps an attack frozen at its hold point before resuming it.
	/// </summary>
	protected float attack_hold_length = 0.1f;

	/// <summary>
	/// Maps an animation name to the normalized time at which AttackHoldTiming pauses that
	/// animation.
	/// </summary>
	protected Hash attack_hold_timing = new Hash();

	private UnityScript.Lang.Array companions;

	private GameObject uicamera;

	private CameraScroll camera_script;

	private object start_coords;

	private bool moving;

	private string animName;

	private UIContainer uiContainer;

	private bool do_hit;

	private bool do_block;

	private bool doing_hit;

	private bool doing_block;

	/// <summary>
	/// Nonzero enables arrow shots; loaded from storage in Start.
	/// </summary>
	private int has_bow;

	/// <summary>
	/// Seconds a press must be held before it counts as a block rather than a tap attack.
	/// </summary>
	protected float block_time = 0.35f;

	/// <summary>
	/// Time.time when the current press started; handlers reset it to 0 once the press is consumed.
	/// </summary>
	protected float press_time;

	protected bool use_touch;

	/// <summary>
	/// String state machine driven by SetState, using values such as "idle", "down", "up", "block",
	/// "blocking", "unblocking" and "hitting".
	/// </summary>
	protected string state = "idle";

	/// <summary>
	/// Every object tagged Enemy when Start ran. The attack loop and the wave check iterate only
	/// this list, so enemies created later are not included.
	/// </summary>
	protected UnityScript.Lang.Array targets;

	protected int health;

	protected Vector2 down_position;

	protected Vector2 up_position;

	/// <summary>
	/// Set when a right-half press misses both attack buttons. SetState measures a swipe only while
	/// this is set.
	/// </summary>
	protected bool check_for_swipe;

	protected SpecialFXManager specialFXManager;

	/// <summary>
	/// Kills so far in this level. It is compared with each enemy's enemy_count to decide when a
	/// wave is finished.
	/// </summary>
	public int num_kills;

	public Vector3 lastEnemyKillLocation;

	public GameObject dragging_enemy;

	private AudioSource sfx;

	public AudioClip hit_sound1;

	public AudioClip hit_sound2;

	public AudioClip hit_sound3;

	public AudioClip hit_sound4;

	public AudioClip arrow_sound;

	public AudioClip swipe_sound1;

	public AudioClip swipe_sound2;

	public AudioClip swipe_sound3;

	public AudioClip block_sound;

	public AudioClip jumpingAttack_sound;

	public AudioClip leapingUppercut_sound;

	public AudioClip tripleThreat_sound;

	public AudioClip powerAttack1_sound;

	public AudioClip powerAttack2_sound;

	public AudioClip powerAttack3_sound;

	public AudioClip powerAttack4_sound;

	public bool isDragged;

	public string get_hit_effect = String.Empty;

	public string get_killed_effect = String.Empty;

	/// <summary>
	/// Holds at most one attack type pressed while another attack was still playing. Update replays
	/// it through DoHit(true) once the attack animation ends.
	/// </summary>
	public UnityScript.Lang.Array hit_queue;

	public GameObject button_1;

	public GameObject button_2;

	public GameObject power_button;

	public GameObject mainCamera;

	public float dragStart;

	protected GameObject arrow;

	protected Projectile arrow_code;

	private float last_arrow_shot;

	public bool being_hit;

	/// <summary>
	/// Attack types that connected in the current chain. Two consecutive light hits (type 2) enable
	/// LLLcombo. It is emptied when a swing hits nothing.
	/// </summary>
	public UnityScript.Lang.Array successful_hit_queue = new UnityScript.Lang.Array();

	/// <summary>
	/// Recent attack types that DoHit reads to choose combo animations. It is cleared when a
	/// finisher plays or when attacks stop.
	/// </summary>
	public UnityScript.Lang.Array hit_combo = new UnityScript.Lang.Array();

	public bool is_dead;

	protected string anim_name = String.Empty;

	/// <summary>
	/// Selected power attack, 1 to 4; 0 means none has been chosen yet.
	/// </summary>
	private int current_power_attack;

	/// <summary>
	/// While true, Update first eases Time.timeScale down and then back up, and zooms the camera to
	/// match.
	/// </summary>
	private bool time_slow;

	private string time_slow_direction = "down";

	/// <summary>
	/// Cycles 1, 2, 3 to rotate the three swipe sounds on plain attacks.
	/// </summary>
	public int current_swing = 1;

	/// <summary>
	/// Type of the pending attack: 1 heavy (button 1), 2 light (button 2), 3 spin-jump hit, 4 power
	/// attack.
	/// </summary>
	public int hit_type;

	public bool doing_spin_hit;

	/// <summary>
	/// Power meter from 0 to 100. A full meter permits a power attack, and a power attack empties
	/// it.
	/// </summary>
	private float power_level = 100f;

	private float time_slow_pickup = 0.01f;

	public float time_slow_pickup_default = 0.01f;

	public float time_slow_pickup_mult = 0.2f;

	private bool do_special_attack_fx;

	private float last_frame_time;

	public int cheat_keys;

	/// <summary>
	/// Number of retreats already forced on shadow demon targets; it selects which damage threshold
	/// applies next.
	/// </summary>
	private int shadow_hits;

	/// <summary>
	/// True during the 30-second window started by StartGlowAttack. It lets hits on shadow demons
	/// do full damage and keeps the sword flames on.
	/// </summary>
	protected bool glow_attack;

	public virtual void Start()
	{
		// Enemy, button, companion and camera references are all looked up once here, so objects
		// added to the scene afterwards are not seen by the attack loop.
		targets = (UnityScript.Lang.Array)(System.Array)GameObject.FindGameObjectsWithTag("Enemy");
		button_1 = GameObject.FindGameObjectWithTag("Button1");
		button_2 = GameObject.FindGameObjectWithTag("Button2");
		companions = (UnityScript.Lang.Array)(System.Array)GameObject.FindGameObjectsWithTag("Companion");
		mainCamera = GameObject.FindWithTag("MainCamera");
		camera_script = (CameraScroll)mainCamera.GetComponent(typeof(CameraScroll));
		current_power_attack = RuntimeServices.UnboxInt32(StorageManager.Get("CurrentPowerAttack", 0));
		has_bow = RuntimeServices.UnboxInt32(StorageManager.Get("HasBow", 0));
		GameObject found = GameObject.FindGameObjectWithTag("UI");
		if (found != null)
		{
			uiContainer = (UIContainer)found.GetComponent(typeof(UIContainer));
		}
		if (uiContainer == null)
		{
			Debug.LogError("ERROR: null uiContainer" + uiContainer);
		}
		found = GameObject.FindGameObjectWithTag("SpecialFXManagerInGame");
		if (found != null)
		{
			specialFXManager = (SpecialFXManager)found.GetComponent(typeof(SpecialFXManager));
		}
		sfx = (AudioSource)gameObject.AddComponent("AudioSource");
		uicamera = GameObject.Find("UICamera");
		Debug.Log("setting num_kills to 0");
		num_kills = 0;
		if (num_kills != 0)
		{
			Vector3 position = transform.position;
			position.x = RuntimeServices.UnboxSingle(StorageManager.Get("PlayerX"));
			position.y = RuntimeServices.UnboxSingle(StorageManager.Get("PlayerY"));
			transform.position = position;
			// Enemies whose enemy_count is below the kill count are treated as already defeated:
			// marked dead, given full hits, and moved to x = -999 off the play area.
			foreach (GameObject enemy in targets)
			{
				AIFollow enemy_code = (AIFollow)enemy.GetComponent(typeof(AIFollow));
				if (enemy_code != null && enemy_code.enemy_count < num_kills)
				{
					enemy_code.already_dead = true;
					enemy_code.hits = enemy_code.hitPoints;
					Vector3 enemy_position = enemy.transform.position;
					enemy_position.x = -999f;
					enemy.transform.position = enemy_position;
				}
			}
		}
		else
		{
			// Otherwise the current position and full health are stored as the checkpoint that
			// later wave completions overwrite.
			StorageManager.Set("PlayerX", transform.position.x);
			StorageManager.Set("PlayerY", transform.position.y);
			StorageManager.Set("PlayerHealth", 100);
		}
		SendMessage("UpdateKills");
		health = RuntimeServices.UnboxInt32(StorageManager.Get("PlayerHealth", 100));
		// The scene name is read as a six-character prefix followed by the level number, with an
		// optional dash suffix. For example, "Level 4" gives Substring(6, 1) = "4", and "Level
		// 12-b" has its dash at 8, so it gives Substring(6, 2) = "12".
		int dash_index = Application.loadedLevelName.IndexOf("-");
		if (dash_index == -1)
		{
			level_num = UnityBuiltins.parseInt(Application.loadedLevelName.Substring(6, Application.loadedLevelName.Length - 6));
		}
		else
		{
			level_num = UnityBuiltins.parseInt(Application.loadedLevelName.Substring(6, dash_index - 6));
		}
		level_num = UnityBuiltins.parseInt(level_num);
		// Starting from the stored health, each level past the first adds 10 and each health
		// upgrade adds 25. For example, 100 at level 3 with upgrade 2 gives 100 + 20 + 50 = 170.
		health += (level_num - 1) * 10;
		int health_upgrade = RuntimeServices.UnboxInt32(StorageManager.Get("healthUpgradeLVL", 0));
		health += health_upgrade * 25;
		max_health = health;
		Debug.Log("Level num: " + level_num);
		// Level 99 ignores the computed value and uses a fixed 200 health.
		if (level_num == 99)
		{
			max_health = 200;
			health = 200;
			Google.analytics.logPageView("/evrivik/play");
		}
		float damage_upgrade = RuntimeServices.UnboxSingle(StorageManager.Get("damageUpgradeLVL", 0));
		// Upgrades count at half rate, floored: upgrade level 3 adds 1 and level 4 adds 2. Armor
		// follows the same rule.
		damage += Mathf.FloorToInt(damage_upgrade * 0.5f);
		float armor_upgrade = RuntimeServices.UnboxSingle(StorageManager.Get("armorUpgradeLVL", 0));
		armor += Mathf.FloorToInt(armor_upgrade * 0.5f);
		MonoBehaviour.print("******HEALTH: " + health);
		if (health >= 0 && uiContainer != null)
		{
			// The bar argument is the missing percentage, as GiveHealth computes it from 100 minus
			// the health percentage, so 0 draws a full bar.
			uiContainer.UpdateHealthBar(0);
		}
		// A single scene object named "arrow" is reused for every shot; ShootArrow repositions and
		// reconfigures it each time.
		arrow = GameObject.Find("arrow");
		arrow_code = (Projectile)arrow.GetComponent(typeof(Projectile));
		max_score = RuntimeServices.UnboxInt32(StorageManager.Get("Score" + Application.loadedLevelName, 0));
		// The meter starts full only if the first power attack is unlocked; otherwise it starts
		// empty.
		if (Mastery.IsComboUnlocked("powerattack1") == 0)
		{
			power_level = 0f;
		}
		// On level 13 the sword flame particle systems start switched off. GivePowerLevel and
		// SetSwordFlame turn them on later.
		if (level_num == 13)
		{
			((ParticleSystem)GameObject.Find("CFXM_SwordFlame_Blue").GetComponent(typeof(ParticleSystem))).particleSystem.enableEmission = false;
			((ParticleSystem)GameObject.Find("InnerFlame").GetComponent(typeof(ParticleSystem))).particleSystem.enableEmission = false;
		}
	}

	public virtual int GetCurrentScore()
	{
		return current_score;
	}

	public virtual void SetCurrentScore(int score)
	{
		current_score = score;
	}

	public virtual int GetMaxScore()
	{
		return max_score;
	}

	/// <summary>
	/// Swaps the player mesh's materials for the grasscutter set and empties the power meter. On
	/// level 13, GivePowerLevel then reads use_grasscutter to start the glow attack once the meter
	/// fills again.
	/// </summary>
	public virtual void UseGrasscutter()
	{
		use_grasscutter = true;
		transform.FindChild("unifiedMesh").renderer.materials = grasscutter_material;
		power_level = 0f;
		uiContainer.UpdatePowerMeter(Mathf.FloorToInt(power_level));
		if (!(power_level < 100f))
		{
			((ParticleSystem)GameObject.Find("InnerFlame").GetComponent(typeof(ParticleSystem))).particleSystem.enableEmission = true;
			((ParticleSystem)GameObject.Find("CFXM_SwordFlame_Blue").GetComponent(typeof(ParticleSystem))).particleSystem.enableEmission = true;
		}
	}

	public virtual void Awake()
	{
		// Entering a different level clears the stored kill count and cutscene. Reloading the same
		// level keeps them, so stored wave progress persists.
		if (!RuntimeServices.EqualityOperator(Application.loadedLevelName, StorageManager.Get("CurrentLevel")))
		{
			StorageManager.Set("NumKills", 0);
			StorageManager.Set("CurrentCutscene", 0);
		}
		StorageManager.Set("CurrentLevel", Application.loadedLevelName);
		num_kills = RuntimeServices.UnboxInt32(StorageManager.Get("NumKills"));
		hit_queue = new UnityScript.Lang.Array();
		down_position = new Vector2(0f, 0f);
	}

	/// <summary>
	/// Refills health to max_health and redraws a full bar. The cheat key in Update and
	/// StartGlowAttack also call this.
	/// </summary>
	public virtual void DBGGiveHealth()
	{
		health = max_health;
		if (uiContainer != null)
		{
			uiContainer.UpdateHealthBar(0);
		}
	}

	public virtual void DBGStartLowHealth()
	{
		health = 10;
		if (uiContainer != null)
		{
			uiContainer.UpdateHealthBar(10);
		}
	}

	/// <summary>
	/// On a "down" to "up" change, the hold length decides the outcome. A hold of at least
	/// block_time ends a block; a shorter one is a tap attack. For example, a press at 2.0 s
	/// released at 2.2 s gives 0.2 &lt; 0.35, so DoHit runs. DoBlock and DoUnblock call back in
	/// with "blocking" and "unblocking", which match none of these branches.
	/// </summary>
	public virtual void SetState(object in_state)
	{
		string previous_state = state;
		state = (string)(in_state is string ? in_state : RuntimeServices.Coerce(in_state, typeof(string)));
		if (previous_state == "down" && state == "up")
		{
			if (Time.time - press_time >= block_time)
			{
				DoUnblock();
			}
			else
			{
				DoHit(false);
			}
			press_time = 0f;
		}
		else if (state == "block" && Time.time - press_time >= block_time)
		{
			DoBlock();
		}
		if (!(state == "up") || !check_for_swipe)
		{
			return;
		}
		// Distances are normalized by screen size. On a 1920x1080 screen, moving 100 px up and 20
		// px across gives vertical 0.093 and horizontal 0.010, which counts as an upward swipe and
		// fires an arrow up. Movement that is large or small on both axes is ignored.
		float vertical = Mathf.Abs(down_position.y - up_position.y);
		float horizontal = Mathf.Abs(down_position.x - up_position.x);
		vertical /= (float)Screen.height;
		horizontal /= (float)Screen.width;
		MonoBehaviour.print("SWIPE: " + horizontal + ", " + vertical);
		if (vertical >= 0.08f && horizontal < 0.04f)
		{
			if (down_position.y < up_position.y)
			{
				StartCoroutine_Auto(DoArrowShot("up"));
			}
			else if (down_position.y > up_position.y)
			{
				MonoBehaviour.print("SWIPE DOWN");
			}
		}
		else if (vertical < 0.08f && horizontal >= 0.04f)
		{
			if (down_position.x < up_position.x)
			{
				StartCoroutine_Auto(DoArrowShot("right"));
			}
			else if (down_position.x > up_position.x)
			{
				StartCoroutine_Auto(DoArrowShot("left"));
			}
		}
	}

	/// <summary>
	/// Does nothing without a bow or within 1 second of the last shot. Clearing check_for_swipe
	/// first means even a rejected shot consumes the swipe.
	/// </summary>
	public virtual IEnumerator DoArrowShot(object direction)
	{
		if (has_bow == 0)
		{
			yield break;
		}
		check_for_swipe = false;
		if (Time.time - last_arrow_shot < 1f)
		{
			yield break;
		}
		last_arrow_shot = Time.time;
		Vector3 scale = transform.localScale;
		// Left and right shots flip the sign of localScale.x so the player faces the shot. Upward
		// shots keep the current facing. The new scale is applied after the animation starts.
		if (RuntimeServices.EqualityOperator(direction, "left"))
		{
			if (transform.localScale.x > 0f)
			{
				scale.x = 0f - transform.localScale.x;
			}
		}
		else if (RuntimeServices.EqualityOperator(direction, "right"))
		{
			if (transform.localScale.x < 0f)
			{
				scale.x = 0f - transform.localScale.x;
			}
		}
		transform.animation["shootArrowStraight"].speed = 1.5f;
		transform.animation["shootArrowUp"].speed = 1.5f;
		if (RuntimeServices.EqualityOperator(direction, "left") || RuntimeServices.EqualityOperator(direction, "right"))
		{
			transform.animation.Play("shootArrowStraight");
			StartCoroutine_Auto(ShootArrow("horizontal"));
		}
		else if (RuntimeServices.EqualityOperator(direction, "up"))
		{
			transform.animation.Play("shootArrowUp");
			StartCoroutine_Auto(ShootArrow("vertical"));
		}
		transform.localScale = scale;
		yield return new WaitForSeconds(0.25f);
		sfx.PlayOneShot(arrow_sound);
	}

	/// <summary>
	/// Setting doing_hit makes Update return the player to idle once the shoot animation ends.
	/// After 0.166 s the arrow is placed at the player's x and 3 units above, then launched.
	/// </summary>
	public virtual IEnumerator ShootArrow(object in_direction)
	{
		doing_hit = true;
		yield return new WaitForSeconds(0.166f);
		Vector3 arrow_position = arrow.transform.position;
		arrow_position.x = transform.position.x;
		arrow.transform.position = arrow_position;
		arrow_position = arrow.transform.position;
		arrow_position.y = transform.position.y + 3f;
		arrow.transform.position = arrow_position;
		arrow_code.is_attacking = true;
		arrow_code.attacking_player = false;
		if (RuntimeServices.EqualityOperator(in_direction, "horizontal"))
		{
			arrow_code.shoot_up = false;
		}
		else
		{
			arrow_code.shoot_up = true;
			if (Application.loadedLevelName.Contains("Level 4"))
			{
				((HanyaBossAI)GameObject.Find("Wave 5").GetComponentInChildren(typeof(HanyaBossAI))).StopArrowTimer();
			}
		}
		arrow_code.already_rotated = false;
		// A negative x scale means the player faces left. The arrow then moves at -0.5 and starts
		// 3 units further left, and vertical shots also start 2 units higher.
		if (transform.localScale.x < 0f)
		{
			arrow_code.speed = -0.5f;
			arrow_position = arrow.transform.position;
			arrow_position.x = arrow.transform.position.x - 3f;
			arrow.transform.position = arrow_position;
			if (RuntimeServices.EqualityOperator(in_direction, "vertical"))
			{
				arrow_position = arrow.transform.position;
				arrow_position.y = arrow.transform.position.y + 2f;
				arrow.transform.position = arrow_position;
			}
		}
		else
		{
			arrow_code.speed = 0.5f;
		}
	}

	/// <summary>
	/// Restarts the block animation from the beginning unless the player is already blocking.
	/// Update then holds it at 0.5 s until DoUnblock plays the remainder.
	/// </summary>
	public virtual void DoBlock()
	{
		if (!(state == "blocking"))
		{
			transform.animation["block"].time = 0f;
			transform.animation.Play("block");
			press_time = 0f;
			sfx.PlayOneShot(block_sound);
			SetState("blocking");
		}
	}

	/// <summary>
	/// Plays the second half of the block animation, from 0.5 s, as the release.
	/// </summary>
	public virtual void DoUnblock()
	{
		transform.animation["block"].time = 0.5f;
		transform.animation.Play("block");
		press_time = 0f;
		SetState("unblocking");
	}

	/// <summary>
	/// Accepts only 1 to 4, and only if that power attack is unlocked. An out-of-range value logs
	/// an error, and a locked one leaves the selection unchanged. The log line prints the old
	/// selection, not the requested one.
	/// </summary>
	public virtual void SetCurrentPowerAttack(int power_attack)
	{
		Debug.Log("SetCurrentPowerAttack: " + current_power_attack);
		if (power_attack < 1 || power_attack > 4)
		{
			Debug.LogError("ERROR: invalid power attack: " + power_attack);
		}
		else
		{
			if (Mastery.IsComboUnlocked("powerattack" + power_attack) == 0)
			{
				return;
			}
			current_power_attack = power_attack;
		}
	}

	/// <summary>
	/// Lowers health by one without touching the health bar or the stored health.
	/// </summary>
	public virtual void ReduceHealth()
	{
		health--;
	}

	public virtual void GiveHealth(int in_health)
	{
		MonoBehaviour.print("GIVING HEALTH: " + health + " + " + in_health);
		// Health is clamped to max_health. For example, 120 of 150 plus 50 gives 150, so the bar
		// argument is 100 - 100 = 0. At 75 of 150 it would be 100 - 50 = 50.
		health = Mathf.Min(max_health, health + in_health);
		if (uiContainer != null)
		{
			uiContainer.UpdateHealthBar((int)(100f - Mathf.Floor((float)health * 1f / ((float)max_health * 1f) * 100f)));
		}
	}

	public virtual bool IsDead()
	{
		return is_dead;
	}

	/// <summary>
	/// Coroutine that ignores hits after death or when in_was_hit is false. Each accepted hit costs
	/// exactly one health, resets the score multiplier, and stores the new health.
	/// </summary>
	public virtual IEnumerator GetHit(bool in_was_hit)
	{
		if (is_dead)
		{
			yield break;
		}
		if (!in_was_hit)
		{
			yield break;
		}
		score_multiplier = 1;
		health--;
		StorageManager.Set("PlayerHealth", health);
		if (health >= 0 && uiContainer != null)
		{
			// The bar shows the missing percentage. For example, 50 of 200 health is 25%, so 75 is
			// passed.
			uiContainer.UpdateHealthBar((int)(100f - Mathf.Floor((float)health * 1f / ((float)max_health * 1f) * 100f)));
		}
		// On death the stored kill count and cutscene are cleared so the level restarts from its
		// beginning. After about 4.25 s, and once the game is unpaused, main music resumes and the
		// defeat screen is shown.
		if (health <= 0)
		{
			uiContainer.UpdateHealthBar(100);
			transform.animation.Play("fallDown");
			is_dead = true;
			StorageManager.Set("NumKills", 0);
			StorageManager.Set("CurrentCutscene", 0);
			SendMessage("DoDeath");
			yield return new WaitForSeconds(0.25f);
			yield return new WaitForSeconds(4f);
			while (uiContainer.IsPaused())
			{
				yield return new WaitForEndOfFrame();
			}
			GameObject mcp = GameObject.FindGameObjectWithTag("MCP");
			if (mcp != null)
			{
				((MCP)mcp.GetComponent(typeof(MCP))).PlayMainMusic();
			}
			StartCoroutine_Auto(uiContainer.ShowDefeatScreen());
		}
		yield return new WaitForSeconds(0.25f);
	}

	/// <summary>
	/// Chooses and plays an attack and strikes enemies. in_do_queue is true only when Update
	/// replays a buffered tap.
	/// </summary>
	public virtual void DoHit(object in_do_queue)
	{
		if (transform.animation.IsPlaying("fallDown"))
		{
			return;
		}
		// A new press during an attack is buffered only if the queue is empty; further presses are
		// dropped until it is replayed.
		if (doing_hit && !RuntimeServices.EqualityOperator(in_do_queue, true))
		{
			if (hit_queue.length < 1)
			{
				hit_queue.push(hit_type);
			}
			return;
		}
		int attack_type = 0;
		if (RuntimeServices.ToBool(in_do_queue))
		{
			attack_type = RuntimeServices.UnboxInt32(hit_queue.shift());
		}
		else
		{
			attack_type = hit_type;
		}
		anim_name = String.Empty;
		// Combos are chosen from the last one or two entries of hit_combo. For example, with
		// tripleThreat unlocked, light, light, heavy goes: empty history gives lightAttack and
		// [2]; then [2] gives doubleHit and [2,2]; then the heavy press sees 2,2 and plays
		// tripleThreat, clearing the history.
		switch (attack_type)
		{
		case 2:
			// With two or more entries, LLLcombo needs the last two successful hits to be light.
			// leapingUppercut follows light then heavy, and jumpingAttack follows heavy then
			// heavy.
			if (hit_combo.length == 1)
			{
				if (RuntimeServices.EqualityOperator(hit_combo[0], 2))
				{
					anim_name = "doubleHit";
				}
				else if (RuntimeServices.EqualityOperator(hit_combo[0], 1) && Mastery.IsComboUnlocked("chopThrust") != 0)
				{
					anim_name = "chopThrust";
				}
				else
				{
					anim_name = "lightAttack";
				}
				hit_combo.push(attack_type);
			}
			else if (hit_combo.length >= 2)
			{
				if (successful_hit_queue.length >= 2 && RuntimeServices.EqualityOperator(successful_hit_queue[successful_hit_queue.length - 2], 2) && RuntimeServices.EqualityOperator(successful_hit_queue[successful_hit_queue.length - 1], 2) && Mastery.IsComboUnlocked("LLLcombo") != 0)
				{
					anim_name = "LLLcombo";
				}
				else if (RuntimeServices.EqualityOperator(hit_combo[hit_combo.length - 2], 2) && RuntimeServices.EqualityOperator(hit_combo[hit_combo.length - 1], 1) && Mastery.IsComboUnlocked("leapingUppercut") != 0)
				{
					anim_name = "leapingUppercut";
				}
				else if (RuntimeServices.EqualityOperator(hit_combo[hit_combo.length - 2], 1) && RuntimeServices.EqualityOperator(hit_combo[hit_combo.length - 1], 1) && Mastery.IsComboUnlocked("jumpingAttack") != 0)
				{
					anim_name = "jumpingAttack";
				}
				else
				{
					anim_name = "lightAttack";
				}
				// A plain light attack here removes the oldest entry without adding the new press.
				// Any finisher clears both the history and the pending queue, so the next press
				// starts a fresh chain.
				if (anim_name == "lightAttack")
				{
					hit_combo.shift();
				}
				else
				{
					hit_combo = new UnityScript.Lang.Array();
					hit_queue = new UnityScript.Lang.Array();
				}
			}
			else
			{
				anim_name = "lightAttack";
				hit_combo.push(attack_type);
			}
			break;
		// Heavy after heavy gives doubleSlash and heavy after light gives overheadChop. After two
		// entries, light-light gives tripleThreat and heavy-light gives chopThrustHack. Every case
		// with two or more entries clears the history.
		case 1:
			if (hit_combo.length == 1)
			{
				if (RuntimeServices.EqualityOperator(hit_combo[0], 1) && Mastery.IsComboUnlocked("doubleSlash") != 0)
				{
					anim_name = "doubleSlash";
				}
				else if (RuntimeServices.EqualityOperator(hit_combo[0], 2) && Mastery.IsComboUnlocked("overheadChop") != 0)
				{
					anim_name = "overheadChop";
				}
				else
				{
					anim_name = "heavyAttack";
				}
				hit_combo.push(attack_type);
			}
			else if (hit_combo.length >= 2)
			{
				if (RuntimeServices.EqualityOperator(hit_combo[hit_combo.length - 2], 2) && RuntimeServices.EqualityOperator(hit_combo[hit_combo.length - 1], 2) && Mastery.IsComboUnlocked("tripleThreat") != 0)
				{
					anim_name = "tripleThreat";
				}
				else if (RuntimeServices.EqualityOperator(hit_combo[hit_combo.length - 2], 1) && RuntimeServices.EqualityOperator(hit_combo[hit_combo.length - 1], 2) && Mastery.IsComboUnlocked("chopThrustHack") != 0)
				{
					anim_name = "chopThrustHack";
				}
				else
				{
					anim_name = "heavyAttack";
				}
				hit_combo = new UnityScript.Lang.Array();
				hit_queue = new UnityScript.Lang.Array();
			}
			else
			{
				anim_name = "heavyAttack";
				hit_combo.push(attack_type);
			}
			break;
		// Type 3, the spin-jump hit, has no case here. Its animation name stays empty and nothing
		// new is played, because spinJump is already running.
		case 4:
			anim_name = "powerattack" + current_power_attack;
			MonoBehaviour.print("DOING POWER");
			break;
		}
		bool combo_knockback = false;
		bool combo_knockdown = false;
		// Finishers set knockback and sometimes knockdown flags that are passed to HitEnemy.
		switch (anim_name)
		{
		case "jumpingAttack":
			sfx.PlayOneShot(jumpingAttack_sound);
			combo_knockback = true;
			combo_knockdown = true;
			break;
		case "leapingUppercut":
			sfx.PlayOneShot(leapingUppercut_sound);
			combo_knockback = true;
			break;
		case "tripleThreat":
			sfx.PlayOneShot(tripleThreat_sound);
			combo_knockback = true;
			break;
		case "chopThrustHack":
			combo_knockback = true;
			break;
		case "doubleSlash":
			combo_knockback = true;
			combo_knockdown = true;
			break;
		case "LLLcombo":
			combo_knockback = true;
			break;
		case "powerattack1":
			sfx.PlayOneShot(powerAttack1_sound);
			break;
		case "powerattack2":
			sfx.PlayOneShot(powerAttack2_sound);
			break;
		case "powerattack3":
			sfx.PlayOneShot(powerAttack3_sound);
			StartCoroutine_Auto(DoPowerAttackShakes());
			break;
		case "powerattack4":
			sfx.PlayOneShot(powerAttack4_sound);
			break;
		default:
			// Plain attacks rotate the swipe sounds: swing 3 plays the third sound and resets to
			// 0, and the increment below brings it back to 1.
			if (current_swing == 1)
			{
				sfx.PlayOneShot(swipe_sound1);
			}
			else if (current_swing == 2)
			{
				sfx.PlayOneShot(swipe_sound2);
			}
			else
			{
				sfx.PlayOneShot(swipe_sound3);
				current_swing = 0;
			}
			break;
		}
		current_swing++;
		if (attack_type != 3)
		{
			transform.animation.Play(anim_name);
		}
		bool hit_any = false;
		// Spin hits (type 3) and power attacks count as power hits: they ignore the vertical-level
		// check, reach 5.5 units, and knock enemies back and down.
		bool is_power_hit = attack_type == 3 || attack_type == 4;
		foreach (GameObject enemy in targets)
		{
			InteractiveObject enemy_code = (InteractiveObject)enemy.GetComponent(typeof(InteractiveObject));
			float distance = Vector2.Distance(new Vector2(transform.position.x, transform.position.y), new Vector2(enemy.transform.position.x, enemy.transform.position.y));
			if (enemy_code == null)
			{
				Debug.LogWarning("Target is null");
				continue;
			}
			// Facing is read from the sign of localScale.x against the enemy's side. Spin hits
			// strike either side.
			bool facing_enemy = (enemy.transform.position.x < transform.position.x && transform.localScale.x < 0f) || (enemy.transform.position.x > transform.position.x && transform.localScale.x > 0f) || attack_type == 3;
			bool level_with_enemy = is_power_hit || Mathf.Abs(transform.position.y - enemy.transform.position.y) < 1.5f;
			bool in_range = distance < 5f || (anim_name == "tripleThreat" && distance < 6f) || (is_power_hit && distance < 5.5f);
			// Ordinary attacks hit only the first qualifying enemy in targets order and then stop.
			// Power hits continue and strike every qualifying enemy. An enemy already at full hits
			// is skipped.
			if (in_range && enemy_code.hits <= enemy_code.hitPoints - 1 && level_with_enemy && facing_enemy)
			{
				HitEnemy(enemy, enemy_code, attack_type == 3, is_power_hit || combo_knockback, is_power_hit || combo_knockdown);
				hit_any = true;
				if (anim_name != "LLLcombo" && !is_power_hit)
				{
					successful_hit_queue.push(attack_type);
				}
				if (is_power_hit)
				{
					continue;
				}
				break;
			}
			// Targets whose name contains "jei" are reachable up to 6 units, but take no combo
			// knockback.
			if (enemy.name.Contains("jei") && distance < 6f && enemy_code.hits <= enemy_code.hitPoints - 1 && level_with_enemy && facing_enemy)
			{
				HitEnemy(enemy, enemy_code, attack_type == 3, is_power_hit, is_power_hit);
				hit_any = true;
				if (anim_name != "LLLcombo" && !is_power_hit)
				{
					successful_hit_queue.push(attack_type);
				}
				if (is_power_hit)
				{
					continue;
				}
				break;
			}
		}
		// A swing that connects with nothing breaks the successful-hit chain that LLLcombo depends
		// on.
		if (!hit_any)
		{
			successful_hit_queue = new UnityScript.Lang.Array();
		}
		press_time = 0f;
		// "hitting" matches no SetState branch; setting doing_hit makes Update watch for the
		// attack animation to end.
		SetState("hitting");
		doing_hit = true;
	}

	/// <summary>
	/// Shakes the camera 0.25 s, 0.95 s and 1.95 s after the third power attack starts, with the
	/// last shake stronger.
	/// </summary>
	public virtual IEnumerator DoPowerAttackShakes()
	{
		yield return new WaitForSeconds(0.25f);
		camera_script.DoShake(0.35f);
		yield return new WaitForSeconds(0.7f);
		camera_script.DoShake(0.35f);
		yield return new WaitForSeconds(1f);
		camera_script.DoShake(0.5f, 0.95f);
	}

	public virtual void EmptyActionQueue()
	{
		hit_queue = new UnityScript.Lang.Array();
	}

	public virtual void Update()
	{
		// Five presses of "]" in total raise max health to 100000 and refill it.
		if (Input.GetKeyDown("]"))
		{
			cheat_keys++;
			if (cheat_keys >= 5)
			{
				max_health = 100000;
				DBGGiveHealth();
			}
		}
		// Real time is used because Time.timeScale is being changed. Scaling by 125 makes the
		// factor 1 at 125 fps and about 2.08 at 60 fps.
		float elapsed = Time.realtimeSinceStartup - last_frame_time;
		last_frame_time = Time.realtimeSinceStartup;
		float frame_factor = elapsed * 125f;
		if (time_slow)
		{
			// In the down phase, each frame subtracts pickup times the frame factor and rescales
			// pickup by the multiplier. At 60 fps with defaults, the first frame lowers the scale
			// by about 0.021 and shrinks pickup to about 0.0042. At 0.01 or below it switches to
			// the up phase with the scale floored at 0.005.
			if (time_slow_direction == "down")
			{
				Time.timeScale -= time_slow_pickup * frame_factor;
				time_slow_pickup *= time_slow_pickup_mult * frame_factor;
				if (Time.timeScale <= 0.01f)
				{
					time_slow_direction = "up";
					time_slow_pickup = 0.002f;
					if (Time.timeScale <= 0f)
					{
						Time.timeScale = 0.005f;
					}
				}
			}
			// In the up phase the scale is raised only while it is at least 0.25, and pickup grows
			// 2% per frame. Reaching 1 restores normal time, resets pickup and refills the meter.
			if (time_slow_direction == "up")
			{
				if (Time.timeScale >= 0.25f)
				{
					Time.timeScale += time_slow_pickup * frame_factor;
				}
				time_slow_pickup *= 1.02f;
				if (Time.timeScale >= 1f)
				{
					MonoBehaviour.print(time_slow_pickup_mult);
					Time.timeScale = 1f;
					time_slow_direction = "down";
					time_slow = false;
					time_slow_pickup = time_slow_pickup_default;
					power_level = 100f;
				}
			}
			float zoom = Mathf.Min(1f, Time.timeScale);
			// The orthographic size follows the time scale: 5 at normal speed, 3.75 at 0.5, and
			// approaching 2.5 near zero.
			Camera.main.orthographicSize = (zoom / 2f + 0.5f) * 5f;
		}
		// Gamepad button 6 revives every companion whose hits have reached its hit points.
		if (Input.GetKeyDown(KeyCode.JoystickButton6))
		{
			foreach (GameObject companion in companions)
			{
				AIFollow companion_code = (AIFollow)companion.GetComponent(typeof(AIFollow));
				if (companion_code != null && companion_code.hits >= companion_code.hitPoints)
				{
					companion_code.hits = 0;
					companion_code.already_dead = false;
				}
			}
			uiContainer.StopCompanionReviveScroll();
		}
		Animation anim = transform.animation;
		// Attack speeds are reapplied every frame, but only when not 0. This leaves alone the 0
		// set by HandlePauseAnims or AttackHoldTiming.
		if (anim["lightAttack"].speed != 0f)
		{
			anim["lightAttack"].speed = 1.5f;
		}
		if (anim["doubleHit"].speed != 0f)
		{
			anim["doubleHit"].speed = 1.5f;
		}
		if (anim["LLLcombo"].speed != 0f)
		{
			anim["LLLcombo"].speed = 1.5f;
		}
		if (anim["heavyAttack"].speed != 0f)
		{
			anim["heavyAttack"].speed = 1.35f;
		}
		if (anim["chopThrust"].speed != 0f)
		{
			anim["chopThrust"].speed = 1.35f;
		}
		if (anim["leapingUppercut"].speed != 0f)
		{
			anim["leapingUppercut"].speed = 1.35f;
		}
		if (anim["doubleSlash"].speed != 0f)
		{
			anim["doubleSlash"].speed = 1.35f;
		}
		if (anim["overheadChop"].speed != 0f)
		{
			anim["overheadChop"].speed = 1.35f;
		}
		if (anim["tripleThreat"].speed != 0f)
		{
			anim["tripleThreat"].speed = 1.35f;
		}
		if (anim["chopThrustHack"].speed != 0f)
		{
			anim["chopThrustHack"].speed = 1.35f;
		}
		if (anim["jumpingAttack"].speed != 0f)
		{
			anim["jumpingAttack"].speed = 1.35f;
		}
		// Once mode lets each attack end, so IsPlaying turns false and the doing_hit check below
		// can replay the queue or return to idle.
		anim["lightAttack"].wrapMode = WrapMode.Once;
		anim["doubleHit"].wrapMode = WrapMode.Once;
		anim["LLLcombo"].wrapMode = WrapMode.Once;
		anim["heavyAttack"].wrapMode = WrapMode.Once;
		anim["chopThrust"].wrapMode = WrapMode.Once;
		anim["leapingUppercut"].wrapMode = WrapMode.Once;
		anim["doubleSlash"].wrapMode = WrapMode.Once;
		anim["overheadChop"].wrapMode = WrapMode.Once;
		anim["tripleThreat"].wrapMode = WrapMode.Once;
		anim["chopThrustHack"].wrapMode = WrapMode.Once;
		anim["jumpingAttack"].wrapMode = WrapMode.Once;
		if (uiContainer != null)
		{
			uiContainer.UpdatePowerMeter(Mathf.FloorToInt(power_level));
		}
		else
		{
			// If the UI was missing earlier, the lookup is retried here every frame until it
			// succeeds.
			uiContainer = (UIContainer)GameObject.FindGameObjectWithTag("UI").GetComponent(typeof(UIContainer));
		}
		// No input is read while flinching, jumping or at zero health.
		if (anim.IsPlaying("flinch") || anim.IsPlaying("jump") || health <= 0)
		{
			return;
		}
		RaycastHit hit = default(RaycastHit);
		use_touch = false;
		Touch[] touches = Input.touches;
		for (int i = 0; i < touches.Length; i++)
		{
			foreach (GameObject companion in companions)
			{
				// Each touch also checks whether the pointer is over a companion and revives it.
				if (companion.collider.Raycast(mainCamera.camera.ScreenPointToRay(Input.mousePosition), out hit, 900f))
				{
					AIFollow companion_code = (AIFollow)companion.GetComponent(typeof(AIFollow));
					companion_code.hits = 0;
					companion_code.already_dead = false;
					uiContainer.StopCompanionReviveScroll();
				}
			}
			// The first touch on the right half handles the attack buttons and then ends the loop,
			// so later touches are not examined this frame. A press that misses both buttons
			// starts swipe tracking.
			if (touches[i].position.x > Screen.width / 2)
			{
				use_touch = true;
				if (touches[i].phase == TouchPhase.Began)
				{
					if (button_2.collider.Raycast(uicamera.camera.ScreenPointToRay(touches[i].position), out hit, 900f))
					{
						hit_type = 2;
						press_time = Time.time;
						SetState("down");
					}
					else if (button_1.collider.Raycast(uicamera.camera.ScreenPointToRay(touches[i].position), out hit, 900f))
					{
						hit_type = 1;
						press_time = Time.time;
						SetState("down");
					}
					else
					{
						check_for_swipe = true;
						down_position = touches[i].position;
					}
				}
				else if (touches[i].phase == TouchPhase.Ended)
				{
					up_position = touches[i].position;
					SetState("up");
				}
				break;
			}
			// The power attack area is the left 24% of the width and the top 20% of the height,
			// since touch y is measured from the bottom. On 1920x1080 that is x < 460.8 and y >
			// 864. Calling down and then up at once makes SetState see a zero-length press and
			// call DoHit with type 4.
			if (touches[i].position.x < Screen.width * 0.24f && Screen.height - touches[i].position.y < Screen.height * 0.2f && current_power_attack > 0 && power_level >= 100f)
			{
				SetState("down");
				hit_type = 4;
				press_time = Time.time;
				power_level = 0f;
				SetState("up");
			}
		}
		// The mouse path runs only when no right-half touch was handled this frame.
		if (!use_touch)
		{
			if (Input.GetMouseButtonDown(0) && Input.mousePosition.x > Screen.width / 2)
			{
				if (button_2.collider.Raycast(uicamera.camera.ScreenPointToRay(Input.mousePosition), out hit, 900f))
				{
					check_for_swipe = false;
					press_time = Time.time;
					if (isDragged)
					{
						MonoBehaviour.print("Attacking! Time difference is: " + (Time.time - dragStart));
					}
					// An attack within 0.5 s of being grabbed breaks the drag. Once that window
					// has passed, the press is ignored and the rest of Update is skipped for this
					// frame.
					if (isDragged && Time.time - dragStart <= 0.5f)
					{
						AIFollow drag_code = (AIFollow)dragging_enemy.GetComponent(typeof(AIFollow));
						drag_code.DisableDrag();
						MonoBehaviour.print("yay drag broken!");
						isDragged = false;
					}
					else if (isDragged && Time.time - dragStart >= 0.5f)
					{
						MonoBehaviour.print("oh noes you are too late!");
						return;
					}
					hit_type = 2;
					SetState("down");
				}
				else if (button_1.collider.Raycast(uicamera.camera.ScreenPointToRay(Input.mousePosition), out hit, 900f))
				{
					check_for_swipe = false;
					press_time = Time.time;
					if (isDragged)
					{
						MonoBehaviour.print("Attacking! Time difference is: " + (Time.time - dragStart));
					}
					if (isDragged && Time.time - dragStart <= 0.5f)
					{
						AIFollow drag_code = (AIFollow)dragging_enemy.GetComponent(typeof(AIFollow));
						drag_code.DisableDrag();
						MonoBehaviour.print("yay drag broken!");
						isDragged = false;
					}
					else if (isDragged && Time.time - dragStart >= 0.5f)
					{
						MonoBehaviour.print("oh noes you are too late!");
						return;
					}
					hit_type = 1;
					SetState("down");
				}
				else
				{
					check_for_swipe = true;
					down_position = Input.mousePosition;
				}
			}
			else if (Input.GetMouseButtonUp(0) && Input.mousePosition.x > Screen.width / 2)
			{
				up_position = Input.mousePosition;
				SetState("up");
			}
			if (Input.GetMouseButtonDown(0))
			{
				foreach (GameObject companion in companions)
				{
					if (companion.collider.Raycast(mainCamera.camera.ScreenPointToRay(Input.mousePosition), out hit, 900f))
					{
						AIFollow companion_code = (AIFollow)companion.GetComponent(typeof(AIFollow));
						if (companion_code == null)
						{
							Debug.LogWarning("WARNING: companion_code is NULL PlayerAttack.js line 884");
						}
						else
						{
							companion_code.hits = 0;
							companion_code.already_dead = false;
							uiContainer.StopCompanionReviveScroll();
						}
					}
				}
				// A click in the same top-left area triggers a power attack when the meter is
				// full.
				if (Input.mousePosition.x < Screen.width * 0.24f && Screen.height - Input.mousePosition.y < Screen.height * 0.2f && power_level >= 100f)
				{
					SetState("down");
					hit_type = 4;
					press_time = Time.time;
					power_level = 0f;
					SetState("up");
				}
			}
			if ((Input.GetKeyDown(KeyCode.JoystickButton7) || Input.GetKeyDown("v")) && power_level >= 100f)
			{
				SetState("down");
				hit_type = 4;
				press_time = Time.time;
				power_level = 0f;
				SetState("up");
			}
		}
		// The z key or gamepad button 3 makes an instant light attack. The release then sends
		// another "up", which finds the state no longer "down" and does not attack again.
		if (Input.GetKeyDown(KeyCode.JoystickButton3) || Input.GetKeyDown("z"))
		{
			press_time = Time.time;
			if (isDragged)
			{
				if (Time.time - dragStart <= 0.5f)
				{
					isDragged = false;
					AIFollow drag_code = (AIFollow)dragging_enemy.GetComponent(typeof(AIFollow));
					drag_code.DisableDrag();
				}
				else if (Time.time - dragStart >= 0.5f)
				{
					return;
				}
			}
			SetState("down");
			hit_type = 2;
			SetState("up");
		}
		if (Input.GetKeyUp(KeyCode.JoystickButton3) || Input.GetKeyUp("z"))
		{
			SetState("up");
		}
		if (has_bow != 0)
		{
			// The look stick fires arrows at thresholds of ±0.5. DoArrowShot's 1-second cooldown
			// limits shots while the stick is held.
			float look_horizontal = Input.GetAxis("LookHorizontal");
			float look_vertical = Input.GetAxis("LookVertical");
			if (look_horizontal < -0.5f)
			{
				StartCoroutine_Auto(DoArrowShot("left"));
			}
			else if (look_vertical < -0.5f)
			{
				StartCoroutine_Auto(DoArrowShot("up"));
			}
			else if (look_horizontal > 0.5f)
			{
				StartCoroutine_Auto(DoArrowShot("right"));
			}
		}
		if (Input.GetKeyDown("p"))
		{
			do_special_attack_fx = !do_special_attack_fx;
		}
		// The Block button blocks directly, without waiting for block_time.
		if (Input.GetButtonDown("Block"))
		{
			DoBlock();
		}
		else if (Input.GetButtonUp("Block"))
		{
			DoUnblock();
		}
		if ((Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown("c")) && current_power_attack != 0)
		{
			// Cycles to the next unlocked power attack, wrapping 4 to 1. For example, at 2 with 3
			// locked and 4 unlocked, it tries 3, then selects 4. Setting next_attack to the new
			// selection ends the loop, which also ends on wrapping back to the current one.
			int next_attack = current_power_attack % 4 + 1;
			while (next_attack != current_power_attack)
			{
				if (Mastery.IsComboUnlocked("powerattack" + next_attack) != 0)
				{
					SetCurrentPowerAttack(next_attack);
					StorageManager.Set("CurrentPowerAttack", current_power_attack);
					next_attack = current_power_attack;
				}
				else
				{
					next_attack = next_attack % 4 + 1;
				}
			}
		}
		// Number keys 1 to 4 set and store a power attack directly.
		if (Input.GetKeyDown("1"))
		{
			current_power_attack = 1;
			StorageManager.Set("CurrentPowerAttack", 1);
		}
		else if (Input.GetKeyDown("2"))
		{
			current_power_attack = 2;
			StorageManager.Set("CurrentPowerAttack", 2);
		}
		else if (Input.GetKeyDown("3"))
		{
			current_power_attack = 3;
			StorageManager.Set("CurrentPowerAttack", 3);
		}
		else if (Input.GetKeyDown("4"))
		{
			current_power_attack = 4;
			StorageManager.Set("CurrentPowerAttack", 4);
		}
		if (Input.GetKeyDown(KeyCode.JoystickButton1))
		{
			press_time = Time.time;
			if (isDragged)
			{
				MonoBehaviour.print("Attacking! Time difference is: " + (Time.time - dragStart));
			}
			if (isDragged && Time.time - dragStart <= 0.5f)
			{
				MonoBehaviour.print("yay drag broken!");
				isDragged = false;
				AIFollow drag_code = (AIFollow)dragging_enemy.GetComponent(typeof(AIFollow));
				drag_code.DisableDrag();
			}
			else if (isDragged && Time.time - dragStart >= 0.5f)
			{
				MonoBehaviour.print("oh noes you are too late!");
				return;
			}
			SetState("down");
			hit_type = 1;
			SetState("up");
		}
		if (Input.GetKeyUp(KeyCode.JoystickButton1))
		{
			SetState("up");
		}
		// Between 0.1 and 0.41 s into spinJump, one type-3 hit is made per jump. doing_spin_hit
		// prevents repeats until the animation stops. Type 3 passes skip_damage, so it knocks
		// enemies back without adding hits, score or power.
		if (anim.IsPlaying("spinJump") && anim["spinJump"].time <= 0.41f && anim["spinJump"].time >= 0.1f && !doing_spin_hit)
		{
			SetState("down");
			hit_type = 3;
			press_time = Time.time;
			doing_spin_hit = true;
			SetState("up");
		}
		if (!anim.IsPlaying("spinJump"))
		{
			doing_spin_hit = false;
		}
		// A press held past block_time becomes a block through SetState("block").
		if (state == "down" && Time.time - press_time >= block_time)
		{
			SetState("block");
		}
		// While blocking, the block animation is held at 0.5 s, its guard pose, until DoUnblock
		// plays the rest.
		if (anim.IsPlaying("block") && state == "blocking" && anim["block"].time >= 0.5f)
		{
			anim["block"].time = 0.5f;
		}
		if (doing_hit)
		{
			string[] attack_anims = new string[] { "lightAttack", "heavyAttack", "LLLcombo", "doubleHit", "chopThrust", "leapingUppercut", "doubleSlash", "overheadChop", "tripleThreat", "chopThrustHack", "spinJump", "jumpingAttack", "shootArrowStraight", "shootArrowUp", "powerattack1", "powerattack2", "powerattack3", "powerattack4" };
			bool attack_playing = false;
			foreach (string attack_anim in attack_anims)
			{
				if (anim.IsPlaying(attack_anim))
				{
					attack_playing = true;
				}
			}
			// When no attack animation is playing, a buffered tap is replayed. With nothing
			// buffered, all combo state is reset and the player returns to idle.
			if (hit_queue.length > 0)
			{
				if (!attack_playing)
				{
					DoHit(true);
				}
			}
			else if (!attack_playing)
			{
				doing_hit = false;
				hit_combo = new UnityScript.Lang.Array();
				hit_queue = new UnityScript.Lang.Array();
				successful_hit_queue = new UnityScript.Lang.Array();
				anim.Play("idle");
			}
		}
		// Each window is checked every frame in normalized time, so a shake can be requested on
		// several consecutive frames inside it.
		if ((anim.IsPlaying("overheadChop") && anim["overheadChop"].normalizedTime > 0.5f && anim["overheadChop"].normalizedTime < 0.55f) || (anim.IsPlaying("leapingUppercut") && anim["leapingUppercut"].normalizedTime > 0.25f && anim["leapingUppercut"].normalizedTime < 0.3f) || (anim.IsPlaying("jumpingAttack") && anim["jumpingAttack"].normalizedTime > 0.75f && anim["jumpingAttack"].normalizedTime < 0.85f))
		{
			if (anim.IsPlaying("overheadChop"))
			{
				camera_script.DoShake(0.5f);
			}
			else if (anim.IsPlaying("jumpingAttack"))
			{
				camera_script.DoShake(0.8f);
			}
			else
			{
				camera_script.DoShake(0.85f);
			}
		}
	}

	/// <summary>
	/// Freezes the current attack when it comes within 0.05 of its configured hold point. After
	/// attack_hold_length seconds it resumes at normal speed from normalized time 0.9. Without an
	/// entry, or if the animation is not playing, the hold flag is cleared.
	/// </summary>
	public virtual void AttackHoldTiming()
	{
		if ((anim_name != String.Empty && RuntimeServices.EqualityOperator(attack_hold_timing[anim_name], null)) || !transform.animation.IsPlaying(anim_name))
		{
			attack_holding = false;
			return;
		}
		float hold_point = RuntimeServices.UnboxSingle(attack_hold_timing[anim_name]);
		AnimationState anim_state = transform.animation[anim_name];
		if (!attack_holding && anim_state.normalizedTime >= hold_point - 0.05f && anim_state.normalizedTime <= hold_point + 0.05f)
		{
			attack_holding = true;
			attack_hold_time = Time.time;
			MonoBehaviour.print("HOLDING");
		}
		else if (attack_holding && anim_state.normalizedTime > hold_point + 0.05f)
		{
			attack_holding = false;
		}
		if (attack_holding)
		{
			if (Time.time <= attack_hold_time + attack_hold_length)
			{
				anim_state.speed = 0f;
			}
			else
			{
				anim_state.speed = 1f;
				anim_state.normalizedTime = 0.9f;
			}
		}
	}

	/// <summary>
	/// Uses hitWhite by default and hitFlash during any power attack, and a non-empty in_hit_effect
	/// overrides both. A kill adds hitRed. Effects are placed 2 units above the target and 1.5
	/// units nearer the camera.
	/// </summary>
	public virtual void DoEnemyFlash(Transform target, bool do_kill_flash, string in_hit_effect)
	{
		string effect = "hitWhite";
		if (transform.animation.IsPlaying("powerattack1") || transform.animation.IsPlaying("powerattack2") || transform.animation.IsPlaying("powerattack3") || transform.animation.IsPlaying("powerattack4"))
		{
			effect = "hitFlash";
		}
		if (in_hit_effect != String.Empty)
		{
			effect = in_hit_effect;
		}
		specialFXManager.StartFX(new Vector3(target.position.x, target.position.y + 2f, target.position.z - 1.5f), effect);
		if (do_kill_flash)
		{
			specialFXManager.StartFX(new Vector3(target.position.x, target.position.y + 2f, target.position.z - 1.5f), "hitRed");
		}
	}

	/// <summary>
	/// Starts the full HitEnemy coroutine with no custom effect and the usual delay.
	/// </summary>
	public virtual void HitEnemy(GameObject etarget, InteractiveObject enemyTarget, object skip_damage, object do_knockback, bool do_knockdown)
	{
		StartCoroutine_Auto(HitEnemy(etarget, enemyTarget, skip_damage, do_knockback, do_knockdown, String.Empty, false));
	}

	/// <summary>
	/// Refills health at the start, then ends the glow and puts out the sword flames after 30
	/// seconds.
	/// </summary>
	private IEnumerator StartGlowAttack()
	{
		glow_attack = true;
		DBGGiveHealth();
		yield return new WaitForSeconds(30f);
		glow_attack = false;
		SetSwordFlame(false);
	}

	/// <summary>
	/// Enemies that are dead, inactive or flagged not to be attacked are ignored. The 0.25 s wait
	/// lines damage up with the swing; spin hits and skip_wait go immediately.
	/// </summary>
	public virtual IEnumerator HitEnemy(GameObject etarget, InteractiveObject enemyTarget, object skip_damage, object do_knockback, bool do_knockdown, string hit_effect, bool skip_wait)
	{
		if (enemyTarget.already_dead || !enemyTarget.is_active || enemyTarget.dont_attack)
		{
			yield break;
		}
		Transform target = etarget.transform;
		if (!skip_wait && !doing_spin_hit)
		{
			yield return new WaitForSeconds(0.25f);
		}
		// Checked again after the wait, because another hit may have finished this enemy in the
		// meantime.
		if (enemyTarget.hits >= enemyTarget.hitPoints)
		{
			yield break;
		}
		if (!enemyTarget.IsHit())
		{
			yield break;
		}
		enemyTarget.flinch_count++;
		enemyTarget.flinch_holding = false;
		if (!RuntimeServices.ToBool(skip_damage))
		{
			if (target.name.Contains("shadowdemon"))
			{
				// Shadow demons take full damage only with a full meter or during the glow, and a
				// full-meter hit empties the meter. Otherwise each hit adds a fixed 2.
				if (power_level >= 100f || glow_attack)
				{
					enemyTarget.hits += damage;
					power_level = 0f;
				}
				else
				{
					enemyTarget.hits += 2;
				}
			}
			else
			{
				enemyTarget.hits += damage;
			}
			if (enemyTarget.hits > enemyTarget.hitPoints)
			{
				enemyTarget.hits = enemyTarget.hitPoints;
			}
			if (target.name.Contains("shadowdemon"))
			{
				bool do_retreat = false;
				// Each forced retreat undoes part of the damage. With 40 hit points: at 20 or more
				// hits they are halved (22 becomes 11); next, at 27 or more, a third is removed;
				// then at 32 or more a quarter; then at 36 or more a sixth. After four retreats
				// damage is kept.
				if (shadow_hits == 0 && enemyTarget.hits >= enemyTarget.hitPoints / 2)
				{
					enemyTarget.hits -= enemyTarget.hits / 2;
					shadow_hits++;
					do_retreat = true;
				}
				else if (shadow_hits == 1 && !(enemyTarget.hits < enemyTarget.hitPoints / 1.5f))
				{
					enemyTarget.hits -= enemyTarget.hits / 3;
					shadow_hits++;
					do_retreat = true;
				}
				else if (shadow_hits == 2 && !(enemyTarget.hits < enemyTarget.hitPoints / 1.25f))
				{
					enemyTarget.hits -= enemyTarget.hits / 4;
					shadow_hits++;
					do_retreat = true;
				}
				else if (shadow_hits == 3 && !(enemyTarget.hits < enemyTarget.hitPoints / 1.125f))
				{
					enemyTarget.hits -= enemyTarget.hits / 6;
					shadow_hits++;
					do_retreat = true;
				}
				if (do_retreat)
				{
					MonoBehaviour.print("RETREATING");
					// The demon retreats to 2 units past the right edge of the camera view at the
					// player's height, and stops attacking.
					Vector3 right_position = GameObject.FindWithTag("MainCamera").camera.ViewportToWorldPoint(new Vector3(1f, 1f, GameObject.FindWithTag("MainCamera").camera.nearClipPlane));
					AIFollow demon_code = (AIFollow)target.GetComponent(typeof(AIFollow));
					demon_code.state = "retreating";
					demon_code.new_position.x = right_position.x + 2f;
					demon_code.new_position.y = transform.position.y;
					demon_code.target_position.x = right_position.x + 2f;
					demon_code.target_position.y = transform.position.y;
					demon_code.dont_attack = true;
					demon_code.temp_attack_num = 1;
				}
			}
			current_score += score_multiplier;
			// Skull targets give 25 power unless the glow is active; other hits give 5, so about
			// 20 ordinary hits fill the meter.
			if (target.name.Contains("Skull") && !glow_attack)
			{
				GivePowerLevel(25f);
			}
			else
			{
				GivePowerLevel();
			}
		}
		// Knockback pushes the target 3 units away from the player over 0.15 s. Non-enemies,
		// trees, mizuchi and targets playing "falldown" are excluded.
		if (RuntimeServices.ToBool(do_knockback) && !target.animation.IsPlaying("falldown") && enemyTarget.is_enemy && !target.name.Contains("tree") && !target.name.Contains("mizuchi"))
		{
			Hash tween_options = new Hash();
			tween_options.Add("ease", new Func<float, float, float, float>(LeanTween.easeOutQuad));
			if (target.position.x > transform.position.x)
			{
				LeanTween.moveX(target.gameObject, target.position.x + 3f, 0.15f, tween_options);
			}
			else
			{
				LeanTween.moveX(target.gameObject, target.position.x - 3f, 0.15f, tween_options);
			}
		}
		if (enemyTarget.is_boss && enemyTarget.name == "assassin")
		{
			// The boss bar shows the share of damage dealt, floored: 30 of 120 hits gives 25.
			uiContainer.UpdateSecondBossBar(Mathf.FloorToInt(100f * (UnityBuiltins.parseFloat(enemyTarget.hits) / UnityBuiltins.parseFloat(enemyTarget.hitPoints))));
		}
		else if (enemyTarget.is_boss)
		{
			uiContainer.UpdateBossBar(Mathf.FloorToInt(100f * (UnityBuiltins.parseFloat(enemyTarget.hits) / UnityBuiltins.parseFloat(enemyTarget.hitPoints))));
		}
		// The integer RandomRange excludes its maximum, so this picks one of the four hit sounds
		// (1 to 4).
		int which_hit = UnityEngine.Random.RandomRange(1, 5);
		AudioClip hit_sound = hit_sound1;
		if (which_hit == 2)
		{
			hit_sound = hit_sound2;
		}
		else if (which_hit == 3)
		{
			hit_sound = hit_sound3;
		}
		else if (which_hit == 4)
		{
			hit_sound = hit_sound4;
		}
		// A surviving target takes the knockdown flag, flashes, and has a 50% chance of a hit
		// sound, except on Level 4.
		if (enemyTarget.hits <= enemyTarget.hitPoints - 1)
		{
			enemyTarget.do_knockdown = do_knockdown;
			StartCoroutine_Auto(enemyTarget.Flash());
			DoEnemyFlash(target, false, hit_effect);
			if (UnityEngine.Random.RandomRange(0f, 1f) > 0.5f && enemyTarget.is_enemy && !Application.loadedLevelName.Contains("Level 4"))
			{
				sfx.PlayOneShot(hit_sound, 0.5f);
			}
		}
		if (enemyTarget.hits == enemyTarget.hitPoints && !enemyTarget.already_dead)
		{
			// Boss kills score 200 times level squared times the multiplier; level 2 gives a flat
			// 400. For example, a level 3 boss at multiplier 2 scores 200 x 9 x 2 = 3600. Other
			// kills score 200 times the multiplier.
			if (enemyTarget.is_boss)
			{
				if (level_num == 2)
				{
					current_score += 400;
				}
				else
				{
					current_score += 200 * (level_num * level_num) * score_multiplier;
				}
			}
			else
			{
				current_score += 200 * score_multiplier;
			}
			StartCoroutine_Auto(enemyTarget.DoDeath());
			DoEnemyFlash(target, true, hit_effect);
			if (UnityEngine.Random.RandomRange(0f, 1f) > 0.5f && enemyTarget.is_enemy && !Application.loadedLevelName.Contains("Level 4"))
			{
				sfx.PlayOneShot(hit_sound, 0.5f);
			}
			if (enemyTarget.is_enemy)
			{
				num_kills++;
				lastEnemyKillLocation = enemyTarget.transform.position;
				SendMessage("DoKill");
				// A wave is finished when no living tracked enemy has an enemy_count below the new
				// kill count. For example, after 5 kills, enemies numbered 0 to 4 must all be
				// dead. Position and kills are then stored as the checkpoint.
				bool is_next_wave = true;
				foreach (GameObject enemy in targets)
				{
					AIFollow enemy_code = (AIFollow)enemy.GetComponent(typeof(AIFollow));
					if (enemy_code != null && enemy_code.enemy_count < num_kills && !enemy_code.already_dead)
					{
						is_next_wave = false;
					}
				}
				if (is_next_wave)
				{
					StorageManager.Set("NumKills", num_kills);
					StorageManager.Set("PlayerX", transform.position.x);
					StorageManager.Set("PlayerY", transform.position.y);
					current_wave++;
					// Level 1 unlocks spinJump after the second wave. After the third it unlocks,
					// selects and fills the first power attack.
					if (level_num == 1 && current_wave == 2)
					{
						if (Mastery.UnlockCombo("spinJump"))
						{
							uiContainer.ShowInGamePowerAttackPopup("spinJump");
						}
					}
					else if (level_num == 1 && current_wave == 3 && Mastery.UnlockCombo("powerattack1"))
					{
						uiContainer.ShowInGamePowerAttackPopup("powerattack1");
						StorageManager.Set("CurrentPowerAttack", 1);
						current_power_attack = 1;
						power_level = 100f;
					}
				}
			}
		}
		// Every call that gets past the early checks raises the multiplier, spin hits included,
		// giving 1, 2, 3, 4, 5, 5 and so on.
		score_multiplier = Mathf.Min(5, score_multiplier + 1);
	}

	/// <summary>
	/// Lights the sword flames for one second, and leaves them on if the meter is full or the glow
	/// is active.
	/// </summary>
	public virtual IEnumerator DoCollectGlow()
	{
		SetSwordFlame(true);
		yield return new WaitForSeconds(1f);
		if (!(power_level >= 100f) && !glow_attack)
		{
			SetSwordFlame(false);
		}
	}

	public virtual void GivePowerLevel()
	{
		GivePowerLevel(5f);
	}

	/// <summary>
	/// Power is gained only once the first power attack is unlocked, or on level 13, and is clamped
	/// at 100. On level 13 with the grasscutter, a full meter starts the glow attack, and the
	/// flames follow the meter and glow state.
	/// </summary>
	public virtual void GivePowerLevel(float in_amount)
	{
		if (Mastery.IsComboUnlocked("powerattack1") != 0 || level_num == 13)
		{
			power_level += in_amount;
			if (!(power_level <= 100f))
			{
				power_level = 100f;
			}
			if (level_num == 13)
			{
				if (!(power_level < 100f) && use_grasscutter && !glow_attack)
				{
					StartCoroutine_Auto(StartGlowAttack());
				}
				if (!(power_level < 100f) && use_grasscutter && glow_attack)
				{
					((ParticleSystem)GameObject.Find("InnerFlame").GetComponent(typeof(ParticleSystem))).particleSystem.enableEmission = true;
					((ParticleSystem)GameObject.Find("CFXM_SwordFlame_Blue").GetComponent(typeof(ParticleSystem))).particleSystem.enableEmission = true;
				}
				else if (!glow_attack)
				{
					((ParticleSystem)GameObject.Find("InnerFlame").GetComponent(typeof(ParticleSystem))).particleSystem.enableEmission = false;
					((ParticleSystem)GameObject.Find("CFXM_SwordFlame_Blue").GetComponent(typeof(ParticleSystem))).particleSystem.enableEmission = false;
				}
			}
		}
	}

	/// <summary>
	/// Turns both sword flame particle systems on or off together.
	/// </summary>
	public virtual void SetSwordFlame(bool in_bool)
	{
		((ParticleSystem)GameObject.Find("InnerFlame").GetComponent(typeof(ParticleSystem))).particleSystem.enableEmission = in_bool;
		((ParticleSystem)GameObject.Find("CFXM_SwordFlame_Blue").GetComponent(typeof(ParticleSystem))).particleSystem.enableEmission = in_bool;
	}

	/// <summary>
	/// Returns the state to idle 0.3 s after starting.
	/// </summary>
	public virtual IEnumerator HitCounter()
	{
		yield return new WaitForSeconds(0.3f);
		SetState("idle");
	}

	public virtual void HandlePauseAnims(bool paused)
	{
		// Pausing sets every animation speed to 0. Unpausing sets them all to 1, and Update then
		// restores the faster attack speeds because they are no longer 0.
		float speed = ((!paused) ? 1f : 0f);
		foreach (AnimationState anim_state in transform.animation)
		{
			anim_state.speed = speed;
		}
	}

	/// <summary>
	/// Records who is dragging the player and when. An attack press within 0.5 s of this breaks the
	/// drag.
	/// </summary>
	public virtual void GetDragged(GameObject dragEnemy, bool active)
	{
		isDragged = active;
		dragging_enemy = dragEnemy;
		dragStart = Time.time;
	}
}
