/*
 * Declares the settings and running state of a character that moves toward a `target` Transform.
 * It is a serializable subclass of `InteractiveObject`: inspector-tunable speeds, distances,
 * animation names and audio clips sit beside protected and private counters, timers, flags and
 * cached references kept between frames. Unity serializes the public fields, so values saved on a
 * prefab or scene object replace the initializers written here. Protected and private fields are
 * not serialized, so they start from these defaults on every instance. A name-keyed table supplies
 * a timing factor per character type.
 */
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public partial class AIFollow : InteractiveObject
{

	/// <summary>
	/// The delay and its timer both start at 0, so with no other assignment there is no wait before
	/// start.
	/// </summary>
	protected float start_delay = 0;
    protected float start_delay_timer = 0;
    /// <summary>
    /// Public, so it stays null unless assigned in the inspector or at runtime; read it only after
    /// checking.
    /// </summary>
    public Transform target;

    public float moveSpeed = 0;

    /// <summary>
    /// Rotation speed is an `int`, unlike the float `moveSpeed`, so inspector values are whole
    /// numbers.
    /// </summary>
    public int rotationSpeed = 80;

    public Transform myTransform;
    public bool isOppositeEnemy = false;
    protected float coin_drop_odds = 0;
    protected int coin_drop = 0;
    protected int damage = 0;
    protected bool is_emerging = false;
    protected bool projectile_released = false;
    protected GameObject arrow = null;
    protected Projectile arrow_code = null;
    protected GameObject throwing_star = null;
    protected Projectile throwing_star_code = null;
    /// <summary>
    /// Both arrays start null and must be allocated before any element is read or written.
    /// </summary>
    protected GameObject[] throwing_stars = null;
    protected Projectile[] throwing_stars_code = null;
    protected GameObject skull = null;
    protected Skull skull_code = null;
    /// <summary>
    /// One `skull` GameObject field sits beside four separate `Skull` references, so each can point
    /// at a different instance.
    /// </summary>
    protected Skull skull_code2 = null;
    protected Skull skull_code3 = null;
    protected Skull skull_code4 = null;
    protected MCP _MCP = null;
    protected SpecialFXManager specialFXManager;
    protected bool dragging = false;
    protected bool pouncing = false;
    protected float y_offset = 0;
    protected float prev_y_offset = 0;
    protected int attack_counter = 0;
    /// <summary>
    /// An `int` rather than a `bool`, so it can hold counts or levels and not just on and off.
    /// </summary>
    public int companion_ignore_enemies = 0;
    public bool isSpawnedEnemy = false;
    public Transform drop_object;
    public Transform drop_object2;
    public AudioClip drop_sound;
    /// <summary>
    /// Defaults of 0.8 and 1 keep the two ratios distinct until an inspector value overrides either
    /// one.
    /// </summary>
    public float attack_target_ratio = 0.8f;
    public float companion_attack_ratio = 1;
    public bool use_death_bubble = true;

    private bool soundPlayedForThisAttack = false;

    protected CameraScroll camera_script;	

    protected PlayerAttack player;
	
    /// <summary>
    /// These are UnityScript dynamic `Array` objects, not `System.Array`, so they resize and hold
    /// untyped elements.
    /// </summary>
    protected Array enemies;

    protected UIContainer uiContainer;

    protected Array enemy_list;

    protected GameObject target_go;

    public bool alreadyHit = false;

    /// <summary>
    /// Starts as "walk", the same string as the `walk_anim` default; changing one default does not
    /// change the other.
    /// </summary>
    public string anm = "walk";


    public float walk_speed = 0;
    public float hit_speed = 0;

    protected AudioSource sfx;

    public GameObject fireball_prefab;

    public AudioClip death_sound;
	
    public AudioClip hit_sound;
	
    public AudioClip attack_sound;
	
    public AudioClip attack1_sound;
	
    public AudioClip attack2_sound;
	
    public AudioClip attack3_sound;

    public AudioClip attack4_sound;

    public AudioClip attack5_sound;

    public AudioClip attack6_sound;
	
    public AudioClip hit1_sound;
	
    public AudioClip hit2_sound;
	
    public AudioClip hit3_sound;

    public AudioClip hit4_sound;

    public AudioClip hit5_sound;

    public AudioClip hit6_sound;

    public AudioClip alternate_attack_sound;

    public AudioClip get_hit_sound;

    public AudioClip battle_cry;

    public AudioClip flap_sound;

    public AudioClip swoop_sound;

    public AudioClip dig_sound;

    public AudioClip splash_sound;

    public string alternate_attack = "";

    public bool shake_attack = false;

    /// <summary>
    /// Animation names are plain strings, so a name that matches no clip is only found at runtime.
    /// </summary>
    public string attack_anim = "turbo";
	public string walk_anim = "walk";
	public string death_anim = "death";
	public string hit_anim = "hit";
    public string knockdown_anim = "";
    public string soar_anim = "";
    public string swoop_anim = "";
	public string hit_effect = "effect_hit";

	public int enemy_count;
	
	/// <summary>
	/// By default the attack range of 8 lies inside the trigger range of 12. Nothing here keeps
	/// that order once inspector values are set.
	/// </summary>
	public float attack_distance = 8;

	public float trigger_distance = 12;

    public float hit_wait_before = 0.3f;

    public float hit_wait_after = 0.3f;

    public string drop_type = "normal";

    private bool bossTakingOver = false;

    public bool is_melee = false;

    public bool is_flying = false;

    protected string flying_state = "";
	
	public string state = "norm";

    /// <summary>
    /// All three position vectors start at the origin, the same as `Vector3.zero`.
    /// </summary>
    public Vector3 new_position = new Vector3(0, 0, 0);

    public Vector3 target_position = new Vector3(0, 0, 0);

    public Vector3 current_position = new Vector3(0, 0, 0);

    public int frame_count = 0;

    protected float last_hit_time = 0;

    public bool restart_when_dead = true;

    public int numberOfAttacks = 2;

    private int lastSmackDownHits = 0;

    private bool lookingForOgreBigSmack = false;

    public string idle_anim = "";

    public float on_screen_move = 0f;

    public AudioClip stomp_sound;

    public bool reverse_animations = false;

    protected float camera_zoom = 1;
    protected float camera_target_zoom = 1;
    protected bool is_triggered = false;
    protected bool reached_first_spot = false;
    protected float first_spot = -1;
    protected float first_speed = 0;
    protected bool did_opposite_enemy = false;
    protected int dosound = 0;
    protected bool following_player = false;
    public bool revived = false;
    protected GameObject last_target = null;
    protected float last_target_time = 0;
    protected float last_facing = 0;
    protected float last_facing_time = 0;
    protected string last_state = "";
    protected float last_state_time = 0;
    protected float last_mogura_emerge_effect = 0;
    protected float original_scale_x = 0;
    protected float original_scale_y = 0;
    protected float mogura_emerge_delay = 0;
    protected float mogura_emerge_delay_falloff = 0;
    protected int num_hits_in_a_row = 0;
    protected bool kappa_inited = false;
	protected float kappa_start_y = 0;
    protected int num_attacks = 0;
    protected bool made_visible = false;
    protected Vector3 stuck_position = Vector3.zero;
    protected float stuck_counter = 0;
    private int nekobossCount = 0;
    private float nekobossTimer = 204;
    protected float last_bomb_drop = 0;
    private float attackSoundTimer = 0;
    private string prevOgreAnim = "";
    /// <summary>
    /// Two flags, both false, are fixed at two elements, so indexes 0 and 1 are the only valid
    /// ones.
    /// </summary>
    private bool[] ogreStomps = new bool[]{false, false};
    private float prevOgreWalkTime = 0;

    private int cheat_keys = 0;

    private float last_first_spot_distance = 999;

    private float last_bounce = 0;

    protected Transform mesh;

    protected float flinch_hold_time = 0;
    protected float flinch_hold_length = 1;
    protected string prev_anm = "";

    private float last_flap_sound = 0;

    private float last_sasuke_fireball = 0;

    private int attack_num = 0;

    /// <summary>
    /// Starts at -1 while `attack_num` starts at 0, so the two begin with different values.
    /// </summary>
    public int temp_attack_num = -1;


    private Hash enemy_timing = new Hash {
        { "BossKappa", 1.08 },
        { "BossShachihoko", 0.92 },
        { "BossSasuke", 0.8 },
        { "BossSasukeGhost1", 1.1 },
        { "BossSasukeGhost2", 1.1 },
        { "BossSasukeGhost3", 1.1 },
        { "BossSasukeGhost4", 1.1 },
        { "BossNeko", 1 },
        { "BossFinalBoss", 0.9 },
        { "BossInuAttack", 0.9 },
        { "BossInuWave", 0.9 },
        { "Ninja1", 1 },
        { "Ninja2", 1 },
        { "Ninja3", 1 },
        { "Ninja4", 1 },
        { "NinjaBlue1", 1.1 },
        { "NinjaBlue2", 1.1 },
        { "NinjaBlue3", 1.1 },
        { "NinjaBlue4", 1.1 },
        { "NinjaBlue5", 1.1 },
        { "NinjaBlue6", 1.1 },
        { "NinjaRed1", 1.1 }, 
        { "NinjaRed2", 1.1 },
        { "NinjaRed3", 1.1 },
        { "NinjaRed4", 1.1 },
        { "NinjaRed5", 1.1 },
        { "NinjaRed6", 1.1 },
        { "NinjaGreen1", 1.1 },
        { "NinjaGreen2", 1.1 },
        { "NinjaGreen3", 1.1 },
        { "NinjaGreen4", 1.1 },
        { "NinjaGreen5", 1.1 },
        { "NinjaGreen6", 1.1 },
        { "Samurai1", 1.05 },
        { "Samurai2", 1.05 },
        { "Samurai3", 1.05 },
        { "Samurai4", 1.05 },
        { "Bunny", 2.2 },
        { "HonorGate", 1.25 },
        { "HostFighter", 1 },
        { "RedWarrior1", 1 },
        { "RedWarrior2", 1 },
        { "Blob", 1.15 },
        { "Mogura", 0.98 },
        { "HorseHead", 1 },
        { "HorseHand", 1 },
        { "HorseBody", 1 },
        { "KappaSmall", 1 },
        { "Kokeshi", 0.95 },
        { "Mouse", 1 },
        { "Pirate", 1 },
        { "Aun", 0.93 },
        { "Cook", 1 },
        { "Nyoreyan", 0.88 },
        { "DevilCook", 0.95 },
        { "StationEnemy1", 1 },
        { "StationEnemy2", 1 },
        { "StationEnemy3", 1 },
        { "FinalBossIntro", 1 }
    };

    protected int num_times_successful_hit = 0;

    private bool did_special_fx = false;

    protected bool didhit = false;

    public float y_attack_range = 0.5f;

    public bool didPlayerGetSmacked = false;

    /// <summary>
    /// The three-argument `Color` constructor sets alpha to 1, so the normal tint is opaque
    /// mid-grey and the hit tint is opaque white.
    /// </summary>
    public Color normal_color = new Color(0.5f, 0.5f, 0.5f);

    public Color hit_color = new Color(1, 1, 1);

    /// <summary>
    /// The tint time starts at 0, and `not_blinking` starts false.
    /// </summary>
    protected float tint_time = 0;

    protected bool not_blinking = false;

    private bool stalagRainBegun = false;

    /// <summary>
    /// Stored as a float starting at 0.0.
    /// </summary>
    private float lastHebiTurnAround = 0.0f;
}
