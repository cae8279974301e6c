/*
 * Sets the starting values for AIFollow in its parameterless constructor: movement and combat
 * numbers, default animation and state names, time and distance markers, two tint colors, and a
 * nested lookup table keyed first by enemy name and then by attack animation name. The table uses
 * Hash from Boo.Lang, a Hashtable-based dictionary, so keys are objects matched by string equality
 * and every leaf value is stored boxed. Each leaf record carries the same six keys, time, shake,
 * type, effect, effect_x and effect_y, with floats for the four numeric keys and strings for type
 * and effect. Across the table, type is empty, knockdown, kickback or knockback, and effect is
 * empty, debrisRockBrown or smokePuff2. The constructor reads no outside state beyond constants,
 * so every instance starts from the same values.
 */
using Boo.Lang;
using UnityEngine;

public partial class AIFollow : InteractiveObject {
	/// <summary>
	/// By C# rules this body runs after the InteractiveObject base constructor, so if the base
	/// constructor also assigns any of these members, the values written here are the ones that
	/// remain. No assignment reads another member, so the statements can be reordered freely
	/// without changing the result. Related defaults, such as anm and walk_anim, are separate
	/// literals rather than derived values, so changing one never updates the other.
	/// </summary>
	public AIFollow () {
		// moveSpeed starts at 1, the same number as walk_speed further down, but the two are set
		// independently. Nothing here derives one from the other, so changing either default
		// leaves the other at 1.
		moveSpeed = 1f;
		// The literal 3 carries no suffix, which C# accepts for an int field directly and for a
		// float or double field through implicit conversion. The same holds for coin_drop, damage,
		// companion_ignore_enemies, numberOfAttacks and both camera zoom values below, so changing
		// one of those field types elsewhere does not break these lines.
		rotationSpeed = 3;
		// Written as the float literal 1f, so the field must be float or double; 1f cannot be
		// assigned to an int field without a cast. This value and the two ratios below all lie
		// between 0 and 1 inclusive.
		coin_drop_odds = 1f;
		coin_drop = 3;
		damage = 1;
		companion_ignore_enemies = 2;
		// attack_target_ratio starts at 0.75 and companion_attack_ratio at 0.1, a factor of 7.5
		// apart. Both are plain constants, and no check here keeps them in any order or range.
		attack_target_ratio = 0.75f;
		companion_attack_ratio = 0.1f;
		// anm starts as "walk", the same string as walk_anim and prevOgreAnim. These are three
		// separate assignments, so a new default for walk_anim must be copied into anm and
		// prevOgreAnim by hand if they are to keep matching at start.
		anm = "walk";
		// walk_speed starts at 1 and hit_speed at 2, so hit_speed begins at exactly twice
		// walk_speed; that ratio holds only until either field is changed.
		walk_speed = 1f;
		hit_speed = 2f;
		// Starts as the empty string rather than null, so Length, Equals or == on it cannot throw
		// a NullReferenceException before other code assigns it. The same holds for hit_anim,
		// knockdown_anim, soar_anim, swoop_anim, drop_type and prev_anm below.
		alternate_attack = string.Empty;
		// "attack1" is the first inner key of every enemy entry in enemy_timing, from moguraboss
		// through foxfire, so looking up this default name under any listed enemy finds a record.
		// Higher numbers exist only for some enemies: foxfire has just attack1, and sasuke alone
		// reaches attack6.
		attack_anim = "attack1";
		// walk_anim, death_anim and idle_anim hold ordinary strings, so any comparison against
		// them must match the spelling and case exactly, for example "walk", not "Walk".
		walk_anim = "walk";
		death_anim = "death";
		hit_anim = string.Empty;
		knockdown_anim = string.Empty;
		soar_anim = string.Empty;
		swoop_anim = string.Empty;
		// "hitWhite" is the only non-empty effect name set outside the table; the effect names
		// inside enemy_timing are debrisRockBrown and smokePuff2. Nothing in this file connects
		// hit_effect to those records.
		hit_effect = "hitWhite";
		// trigger_distance (9) is six times attack_distance (1.5). The two are independent
		// literals, and no check here keeps trigger_distance above attack_distance if either one
		// is edited.
		attack_distance = 1.5f;
		trigger_distance = 9f;
		// 0.4 equals the time value of many table records, for example mogura_1 attack1, but it is
		// a separate constant. It is not read from enemy_timing, so changing a record's time does
		// not change this value.
		hit_wait_before = 0.4f;
		drop_type = string.Empty;
		is_melee = true;
		// state and flying_state are plain strings, so code that compares them must match
		// "attacking" and "hovering" exactly, case included.
		flying_state = "hovering";
		state = "attacking";
		// Starts below zero. Measured against a clock that begins at 0, the gap 0 - (-8) is
		// already 8 on the first frame. last_flap_sound, last_sasuke_fireball and tint_time start
		// lower still at -10, which gives a gap of 10.
		last_hit_time = -8f;
		// numberOfAttacks starts at 1, which matches the one attack name every enemy entry is sure
		// to have, attack1. Entries such as sasuke list up to six names, so a larger value only
		// finds records for enemies that define that many.
		numberOfAttacks = 1;
		idle_anim = "idle";
		on_screen_move = 5f;
		// camera_zoom and camera_target_zoom both start at 5, so at start there is no difference
		// between the current and target values.
		camera_zoom = 5;
		camera_target_zoom = 5;
		// mogura_emerge_delay (0.5) and mogura_emerge_delay_falloff (0.04) are independent floats;
		// neither is computed from the other, and no check here keeps either positive.
		mogura_emerge_delay = 0.5f;
		mogura_emerge_delay_falloff = 0.04f;
		prevOgreAnim = "walk";
		// Allocates a fresh two-element array for each construction, and C# zero-initialises it,
		// so both entries start false. Valid indices are 0 and 1; index 2 or above throws
		// IndexOutOfRangeException.
		ogreStomps = new bool[2];
		// 100000000f is exactly representable as a float, since 1e8 = 390625 × 2^8 and 390625 fits
		// in the 24-bit significand. It is far above attack_distance 1.5 and trigger_distance 9,
		// so a first < comparison of any such distance against it finds the distance smaller.
		last_first_spot_distance = 100000000f;
		// flinch_hold_length starts at 0.5, the same value as mogura_emerge_delay, but the two are
		// unrelated literals and changing one does not affect the other.
		flinch_hold_length = 0.5f;
		prev_anm = string.Empty;
		last_flap_sound = -10f;
		last_sasuke_fireball = -10f;
		// Collection initializers call Add for each pair, and Hashtable.Add throws
		// ArgumentException on a duplicate key, so repeating an enemy or attack name at the same
		// level fails at construction. Keys match case-sensitively ("Sanshobo", "Hanya"), and a
		// missing key gives null from the indexer. Leaf floats are boxed Single values, so they
		// need a (float) cast, and a direct (double) cast throws InvalidCastException. Many
		// entries are identical copies, such as jei-1 to jei-3 or the mogura, neko and komori
		// families, so editing one leaves its siblings unchanged.
		enemy_timing = new Hash() {
			{
				"moguraboss",
				new Hash() {
					{"attack1",new Hash() {{"time",0.65f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.25f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"armoredbandit_1",new Hash() {
					{"attack1",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.45f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack4",new Hash() {{"time",0.45f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack5",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"armoredbandit_2",new Hash() {
					{"attack1",new Hash() {{"time",0.65f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.575f},{"shake",0.4f},{"type","knockdown"},{"effect","debrisRockBrown"},{"effect_x",7f},{"effect_y",0f}}}
				}
			},
			{
				"armoredbandit_2_actor",new Hash() {
					{"attack1",new Hash() {{"time",0.65f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.575f},{"shake",0.4f},{"type","knockdown"},{"effect","debrisRockBrown"},{"effect_x",7f},{"effect_y",0f}}}
				}
			},
			{
				"assassin",new Hash() {
					{"attack1",new Hash() {{"time",0.65f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.45f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.3f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack4",new Hash() {{"time",0.45f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack5",new Hash() {{"time",0.2f},{"shake",0f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}}
				}
			},
			{
				"assassin2",new Hash() {
					{"attack1",new Hash() {{"time",0.65f},{"shake",0.45f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.65f},{"shake",0.45f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.75f},{"shake",0.45f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack4",new Hash() {{"time",0.45f},{"shake",0.45f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}}
				}
			},
			{
				"bandit_1a",new Hash() {
					{"attack1",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.45f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack4",new Hash() {{"time",0.45f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack5",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}}
				}
			},
			{
				"bandit_1b",new Hash() {
					{"attack1",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.45f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack4",new Hash() {{"time",0.45f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack5",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}}
				}
			},
			{
				"bandit_2a",new Hash() {
					{"attack1",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.45f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack4",new Hash() {{"time",0.45f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack5",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}}
				}
			},
			{
				"bandit_2b",new Hash() {
					{"attack1",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.45f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack4",new Hash() {{"time",0.45f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack5",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}}
				}
			},
			{
				"banditthug_1",new Hash() {
					{"attack1",new Hash() {{"time",0.45f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.6f},{"shake",0.4f},{"type",""},{"effect","debrisRockBrown"},{"effect_x",5f},{"effect_y",0f}}}
				}
			},
			{
				"banditthug_2",new Hash() {
					{"attack1",new Hash() {{"time",0.45f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.6f},{"shake",0.4f},{"type",""},{"effect","debrisRockBrown"},{"effect_x",5f},{"effect_y",0f}}}
				}
			},
			{
				"banditthug_3",new Hash() {
					{"attack1",new Hash() {{"time",0.45f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.6f},{"shake",0.6f},{"type",""},{"effect","debrisRockBrown"},{"effect_x",5f},{"effect_y",0f}}}
				}
			},
			{
				"jei-1",new Hash() {
					{"attack1",new Hash() {{"time",0.5f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",.45f},{"shake",0f},{"type","kickback"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.65f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack4",new Hash() {{"time",0.65f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack5",new Hash() {{"time",0.5f},{"shake",0f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}}
				}
			},
			{
				"jei-2",new Hash() {
					{"attack1",new Hash() {{"time",0.5f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",.45f},{"shake",0f},{"type","kickback"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.65f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack4",new Hash() {{"time",0.65f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack5",new Hash() {{"time",0.5f},{"shake",0f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}}
				}
			},
			{
				"jei-3",new Hash() {
					{"attack1",new Hash() {{"time",0.5f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",.45f},{"shake",0f},{"type","kickback"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.65f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack4",new Hash() {{"time",0.65f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack5",new Hash() {{"time",0.5f},{"shake",0f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}}
				}
			},
			{
				"kappa",new Hash() {
					{"attack1",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"komori_1",new Hash() {
					{"attack1",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.1f},{"shake",0f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"komori_2",new Hash() {
					{"attack1",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.1f},{"shake",0f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"komoriBoss",new Hash() {
					{"attack1",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.1f},{"shake",0f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"mizuchi",new Hash() {
					{"attack1",new Hash() {{"time",0.4f},{"shake",0.45f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect","smokePuff2"},{"effect_x",2f},{"effect_y",-3f}}},
					{"attack3",new Hash() {{"time",0.4f},{"shake",0.45f},{"type","knockdown"},{"effect","debrisRockBrown"},{"effect_x",6f},{"effect_y",0f}}}
				}
			},
			{
				"mogura_1",new Hash() {
					{"attack1",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack4",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"mogura_2",new Hash() {
					{"attack1",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack4",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"mogura_3",new Hash() {
					{"attack1",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack4",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"mogura_4",new Hash() {
					{"attack1",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack4",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"mogura_2a",new Hash() {
					{"attack1",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack4",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"mogura_2b",new Hash() {
					{"attack1",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack4",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"mogura_2c",new Hash() {
					{"attack1",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack4",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"mogura_2d",new Hash() {
					{"attack1",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack4",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"neko_1",new Hash() {
					{"attack1",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.45f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.25f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"neko_1v2",new Hash() {
					{"attack1",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.45f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.25f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"neko_1v3",new Hash() {
					{"attack1",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.45f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.25f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"neko_1v4",new Hash() {
					{"attack1",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.45f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.25f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"neko_2",new Hash() {
					{"attack1",new Hash() {{"time",0.45f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.55f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.7f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"obakemono_1",new Hash() {
					{"attack1",new Hash() {{"time",0.7f},{"shake",0.4f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"obakemono_2",new Hash() {
					{"attack1",new Hash() {{"time",0.5f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.45f},{"shake",0.4f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"obakemono_2v2",new Hash() {
					{"attack1",new Hash() {{"time",0.5f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.45f},{"shake",0.4f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"ronin_1",new Hash() {
					{"attack1",new Hash() {{"time",0.5f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.9f},{"shake",0.8f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.5f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack4",new Hash() {{"time",0.25f},{"shake",0f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"spider",new Hash() {
					{"attack1",new Hash() {{"time",0.25f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.65f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.8f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"shadowdemon-2",new Hash() {
					{"attack1",new Hash() {{"time",0.25f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.45f},{"shake",0.8f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.5f},{"shake",0.8f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack4",new Hash() {{"time",0.5f},{"shake",0.8f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"tree",new Hash() {
					{"attack1",new Hash() {{"time",0.8f},{"shake",0.45f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.8f},{"shake",0.45f},{"type","kickback"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"treetentacle",new Hash() {
					{"attack1",new Hash() {{"time",0.8f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.8f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"undead",new Hash() {
					{"attack1",new Hash() {{"time",0.6f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.6f},{"shake",0.6f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"yokaibird",new Hash() {
					{"attack1",new Hash() {{"time",0.55f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.8f},{"shake",0.25f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"yokaibird_2",new Hash() {
					{"attack1",new Hash() {{"time",0.55f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.8f},{"shake",0.25f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"yokaihorn_1a",new Hash() {
					{"attack1",new Hash() {{"time",0.6f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.55f},{"shake",0.25f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.15f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"yokaihorn_1b",new Hash() {
					{"attack1",new Hash() {{"time",0.6f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.55f},{"shake",0.25f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.15f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"yokaisal_1a",new Hash() {
					{"attack1",new Hash() {{"time",0.55f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.5f},{"shake",0f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"yokaisal_1b",new Hash() {
					{"attack1",new Hash() {{"time",0.55f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.5f},{"shake",0f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			},
			{
				"gen",new Hash() {
					{"attack1",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.55f},{"shake",0f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack4",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack5",new Hash() {{"time",0.3f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}}
				}
			},
			{
				"kitsune",new Hash() {
					{"attack1",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.6f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.25f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack4",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}}
				}
			},
			{
				"Sanshobo",new Hash() {
					{"attack1",new Hash() {{"time",0.6f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.6f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.75f},{"shake",0.25f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack4",new Hash() {{"time",0.35f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}}
				}
			},
			{
				"sasuke",new Hash() {
					{"attack1",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.5f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.75f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack4",new Hash() {{"time",0.1f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack5",new Hash() {{"time",0.5f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack6",new Hash() {{"time",0.05f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}}
				}
			},
			{
				"tomoe",new Hash() {
					{"attack1",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack4",new Hash() {{"time",0.3f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack5",new Hash() {{"time",0.4f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}}
				}
			},
			{
				"Hanya",new Hash() {
					{"attack1",new Hash() {{"time",0.25f},{"shake",0f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.25f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.25f},{"shake",0f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3_2",new Hash() {{"time",0.25f},{"shake",0f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack4",new Hash() {{"time",0.25f},{"shake",0f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack4_2",new Hash() {{"time",0.25f},{"shake",0f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}}
				}
			},
			{
				"lordhebi",new Hash() {
					{"attack1",new Hash() {{"time",0.55f},{"shake",0f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.75f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.75f},{"shake",0f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack4",new Hash() {{"time",0.75f},{"shake",0f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}}
				}
			},
			{
				"nue",new Hash() {
					{"attack1",new Hash() {{"time",0.68f},{"shake",0f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.25f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.25f},{"shake",0f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack4",new Hash() {{"time",0.25f},{"shake",0f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack5",new Hash() {{"time",0.25f},{"shake",0f},{"type","knockdown"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}}
				}
			},
			{
				"ogre",new Hash() {
					{"attack1",new Hash() {{"time",0.5f},{"shake",0.5f},{"type","knockback"},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
					{"attack2",new Hash() {{"time",0.275f},{"shake",0.5f},{"type","knockdown"},{"effect","debrisRockBrown"},{"effect_x",7f},{"effect_y",0f}}},
					{"attack3",new Hash() {{"time",0.5f},{"shake",0.5f},{"type","knockdown"},{"effect","debrisRockBrown"},{"effect_x",7f},{"effect_y",0f}}},
					{"attack4",new Hash() {{"time",0.6f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}}
				}
			},
			{
				"foxfire",new Hash() {
					{"attack1",new Hash() {{"time",0.6f},{"shake",0f},{"type",""},{"effect",""},{"effect_x",0f},{"effect_y",0f}}},
				}
			}
		};
		// 0.1 is one fifteenth of attack_distance (1.5). The two are set separately, and nothing
		// here derives one from the other.
		y_attack_range = 0.1f;
		// Unity's Color.white is (1, 1, 1, 1) and Color.red is (1, 0, 0, 1), so the two defaults
		// differ only in the green and blue channels, 1 against 0, with alpha 1 in both.
		normal_color = Color.white;
		hit_color = Color.red;
		// Starts at -10, the same value as last_flap_sound and last_sasuke_fireball, and 2 below
		// last_hit_time's -8. All four are separate literals.
		tint_time = -10f;
		// not_blinking starts true while is_melee is also true. These are the only two bool fields
		// given a default here apart from the ogreStomps array, whose entries start false.
		not_blinking = true;
	}
}
