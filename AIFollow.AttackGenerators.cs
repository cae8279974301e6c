/*
 * Runs an enemy's melee hit on its target, the enemy's own reaction to being hit, and two scripted
 * boss moves, each as a hand-written coroutine enumerator driven by an integer _state. Each
 * generator holds the AIFollow that owns it in self, and each Enumerator keeps its working values
 * in fields, so they survive between MoveNext calls. Yield(n, value) records the state to resume
 * in and hands Unity the wait object. YieldDefault(1) moves to state 1, which ends the run. These
 * coroutines read and write the owner's shared fields, such as didhit, num_hits_in_a_row,
 * nekobossTimer and the player's being_hit.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Boo.Lang;

public partial class AIFollow : InteractiveObject
{
    internal sealed partial class DoPlayerHitGenerator : GenericGenerator<WaitForSeconds>
    {
        internal sealed partial class Enumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
        {
            /// <summary>
            /// One run of DoPlayerHit. State 0 does all the hit work. For melee attackers it then
            /// waits hit_wait_after seconds in state 2. Other attackers skip the wait and go
            /// straight to the cleanup after the big block.
            /// </summary>
            public override bool MoveNext()
            {
                // State 1 means the coroutine has already finished, so any later MoveNext call
                // reports the end.
                if (_state == 1)
                    return false;
                // Any state other than 2 is the first pass. State 2 is the resume after the melee
                // wait, and it only runs the cleanup below.
                if (_state != 2)
                {
                    // last_hit_time and num_attacks are updated before every bail-out test, so a
                    // swing counts as an attack even when it lands nowhere.
                    self.last_hit_time = Time.time;
                    self.num_attacks = self.num_attacks + 1;
                    if (self.didhit)
                        print("didhit!");
                    if ((self.target.animation).IsPlaying("spinJump"))
                        print("player is spin jumping! (whoa snap)");
                    if (self.player.is_dead)
                        print("he's dead Jim");
                    if (self.didhit || (self.player.being_hit && self.is_melee) || (self.target.animation).IsPlaying("spinJump") || self.player.is_dead)
                    {
                        print("returning!");
                        return false;
                    }
                    // For a name containing "sasuke", nothing happens while its own "attack6" clip
                    // plays.
                    if (self.name.Contains("sasuke") && (self.transform.animation).IsPlaying("attack6"))
                        return false;
                    // A null targetScript marks the target as the player rather than another
                    // InteractiveObject. The damage and blocking branches below test for that.
                    targetScript = (InteractiveObject) self.target_go.GetComponent(typeof (InteractiveObject));
                    // For "ogre", the smack flag is cleared first, so the check at the end only
                    // sees a smack from this hit.
                    if (self.name.Equals("ogre"))
                        self.didPlayerGetSmacked = false;
                    // While the target plays a power attack, "block" or "openwell", the hit does
                    // not land.
                    if ((self.target.animation).IsPlaying("powerattack1") || (self.target.animation).IsPlaying("powerattack2") || (self.target.animation).IsPlaying("powerattack3") || (self.target.animation).IsPlaying("powerattack4") || (self.target.animation).IsPlaying("block") || (self.target.animation).IsPlaying("openwell"))
                    {
                        // When the player is blocking, the player still gets the GetHit and flash
                        // reaction with false passed in, instead of the damaging version with
                        // true.
                        if ((self.target.animation).IsPlaying("block") && targetScript == null)
                        {
                            self.StartCoroutine_Auto(self.player.GetHit(false));
                            if (self.name.Equals("ogre"))
                                self.didPlayerGetSmacked = false;
                            self.DoPlayerFlash(self.target, false);
                        }
                        return false;
                    }
                    // Past this point the hit counts as landed, even if the range check below then
                    // fails.
                    self.didhit = true;
                    // For melee attackers, being_hit makes the next melee attacker bail out at the
                    // early check until the cleanup clears the flag.
                    if (self.is_melee)
                        self.player.being_hit = true;
                    if (self.is_melee)
                    {
                        // The general attack sound is skipped only for a name containing "neko_2"
                        // while anm is "attack4". The per-clip hit sound below is then picked by
                        // anm, and at most one plays.
                        if (!self.name.Contains("neko_2") || self.anm != "attack4")
                            if (self.attack_sound != null)
                                self.sfx.PlayOneShot(self.attack_sound);
                        if (self.hit1_sound != null && self.anm == "attack1")
                            self.sfx.PlayOneShot(self.hit1_sound);
                        else if (self.hit2_sound != null && self.anm == "attack2")
                            self.sfx.PlayOneShot(self.hit2_sound);
                        else if (self.hit3_sound != null && self.anm == "attack3")
                            self.sfx.PlayOneShot(self.hit3_sound);
                        else if (self.hit4_sound != null && self.anm == "attack4")
                            self.sfx.PlayOneShot(self.hit4_sound);
                        else if (self.hit5_sound != null && self.anm == "attack5")
                            self.sfx.PlayOneShot(self.hit5_sound);
                        else if (self.hit6_sound != null && self.anm == "attack6")
                            self.sfx.PlayOneShot(self.hit6_sound);
                        // A real hit needs two things. First, the target must be in reach:
                        // horizontally within 1.25 × attack_distance (attack_distance 2 allows
                        // 2.5), and vertically within y_attack_range after y_offset. A "ronin" in
                        // "attack2" may instead reach a band from 8.25 to 9.75 units out, with
                        // less than 1 unit of height. Second, the attacker must face the target:
                        // the sign of localScale.x must point toward it, and reverse_animations
                        // inverts which sign counts.
                        if (((Mathf.Abs(self.target.position.x - self.transform.position.x) < self.attack_distance * 1.25f && Mathf.Abs(self.target.position.y - (self.transform.position.y - self.y_offset)) < self.y_attack_range) || (self.name.Contains("ronin") && (self.transform.animation).IsPlaying("attack2") && Mathf.Abs(self.target.position.x - self.transform.position.x) > 8.25f && Mathf.Abs(self.target.position.x - self.transform.position.x) <= 9.75f && Mathf.Abs(self.target.position.y - (self.transform.position.y - self.y_offset)) < 1f))
                            && ((self.target.position.x < self.transform.position.x && ((self.transform.localScale.x < 0 && !self.reverse_animations) || (self.transform.localScale.x > 0 && self.reverse_animations))) || (self.target.position.x > self.transform.position.x && ((self.transform.localScale.x > 0 && !self.reverse_animations) || (self.transform.localScale.x < 0 && self.reverse_animations)))))
                        {
                            // Bosses apply knockdown or kickback even when the target is mid power
                            // attack or block. Non-boss attackers, below, check those animations
                            // first.
                            if (self.is_boss)
                            {
                                // When the target is left of the attacker with a negative x scale,
                                // or right of it with a positive one, its x scale is negated. The
                                // Vector3 is copied and written back whole because localScale is a
                                // struct.
                                if (knockdown)
                                {
                                    if (self.target.position.x < self.transform.position.x && self.target.localScale.x < 0)
                                    {
                                        bossKnockdownLeftScale = self.target.localScale;
                                        bossKnockdownLeftScale.x = 0 - self.target.localScale.x;
                                        self.target.localScale = bossKnockdownLeftScale;
                                    }
                                    else if (self.target.position.x > self.transform.position.x && self.target.localScale.x > 0)
                                    {
                                        bossKnockdownRightScale = self.target.localScale;
                                        bossKnockdownRightScale.x = 0 - self.target.localScale.x;
                                        self.target.localScale = bossKnockdownRightScale;
                                    }
                                    (self.target.animation).Play("fallDown");
                                    // The knockdown shakes the camera with 0.4, which is stronger
                                    // than the 0.25 used for ordinary shake attacks below.
                                    self.camera_script.DoShake(0.4f);
                                }
                                else if (kickback)
                                {
                                    if (self.target.position.x < self.transform.position.x && self.target.localScale.x < 0)
                                    {
                                        bossKickbackLeftScale = self.target.localScale;
                                        bossKickbackLeftScale.x = 0 - self.target.localScale.x;
                                        self.target.localScale = bossKickbackLeftScale;
                                    }
                                    else if (self.target.position.x > self.transform.position.x && self.target.localScale.x > 0)
                                    {
                                        bossKickbackRightScale = self.target.localScale;
                                        bossKickbackRightScale.x = 0 - self.target.localScale.x;
                                        self.target.localScale = bossKickbackRightScale;
                                    }
                                    // Kickback slides the target 6 units away from the attacker
                                    // along x over 0.25 s with easeOutQuad. For example, a target
                                    // at x = 3 left of an attacker at x = 5 ends near x = -3.
                                    if (self.target.position.x < self.transform.position.x)
                                    {
                                        Hash easeOptions = new Hash();
                                        easeOptions.Add("ease", new Func<float, float, float, float>(LeanTween.easeOutQuad));
                                        LeanTween.moveX(self.target.gameObject, self.target.position.x - 6f, 0.25f, easeOptions);
                                    }
                                    else
                                    {
                                        Hash easeOptions = new Hash();
                                        easeOptions.Add("ease", new Func<float, float, float, float>(LeanTween.easeOutQuad));
                                        LeanTween.moveX(self.target.gameObject, self.target.position.x + 6f, 0.25f, easeOptions);
                                    }
                                    (self.target.animation).Play("fallDown");
                                    self.camera_script.DoShake(0.4f);
                                }
                                else if (!((self.target.animation).IsPlaying("powerattack1") || (self.target.animation).IsPlaying("powerattack2") || (self.target.animation).IsPlaying("powerattack3") || (self.target.animation).IsPlaying("powerattack4") || (self.target.animation).IsPlaying("block") || (self.target.animation).IsPlaying("fallDown")))
                                    (self.target.animation).Play("flinch");
                            }
                            else if (!((self.target.animation).IsPlaying("powerattack1") || (self.target.animation).IsPlaying("powerattack2") || (self.target.animation).IsPlaying("powerattack3") || (self.target.animation).IsPlaying("powerattack4") || (self.target.animation).IsPlaying("block") || (self.target.animation).IsPlaying("fallDown")))
                            {
                                // Knockdown here uses the same scale flip as the boss branch. It
                                // does not slide the target or shake the camera.
                                if (knockdown)
                                {
                                    if (self.target.position.x < self.transform.position.x && self.target.localScale.x < 0)
                                    {
                                        knockdownLeftScale = self.target.localScale;
                                        knockdownLeftScale.x = 0 - self.target.localScale.x;
                                        self.target.localScale = knockdownLeftScale;
                                    }
                                    else if (self.target.position.x > self.transform.position.x && self.target.localScale.x > 0)
                                    {
                                        knockdownRightScale = self.target.localScale;
                                        knockdownRightScale.x = 0 - self.target.localScale.x;
                                        self.target.localScale = knockdownRightScale;
                                    }

                                    // The Animation indexer gives null for a missing clip, so
                                    // whichever of "fallDown" or "falldown" the target has is the
                                    // one that plays.
                                    if (!(self.target.animation["fallDown"] == null))
                                        self.target.animation.Play("fallDown");
                                    else if (!(self.target.animation["falldown"] == null))
                                        self.target.animation.Play("falldown");
                                }
                                else if (!((self.target.animation).IsPlaying("powerattack1") || (self.target.animation).IsPlaying("powerattack2") || (self.target.animation).IsPlaying("powerattack3") || (self.target.animation).IsPlaying("powerattack4") || (self.target.animation).IsPlaying("block") || (self.target.animation).IsPlaying("fallDown")))
                                    (self.target.animation).Play("flinch");
                            }

                            // Shakes the camera for bosses or shake_attack enemies, except for the
                            // listed names.
                            if ((self.is_boss || self.shake_attack) && self.name != "ogre" && self.name != "obakemono_1" && !self.name.Contains("ronin") && !self.name.Contains("assassin"))
                                self.camera_script.DoShake(0.25f);
                            if (targetScript == null)
                            {
                                // Damage to the player is reduced by armor and then applied one
                                // health step at a time. For "yokaisal_" in "attack2", it is fixed
                                // at 5 instead.
                                hitDamage = self.damage;
                                hitDamage -= self.player.armor;
                                if (self.name.Contains("yokaisal_") && (self.transform.animation).IsPlaying("attack2"))
                                    hitDamage = 5;
                                // The pre-decrement loop calls ReduceHealth hitDamage − 2 times.
                                // For example, damage 6 with armor 1 gives 5, and that gives 3
                                // calls. Any hitDamage of 2 or less gives none.
                                while ((hitDamage -= 1) > 1)
                                    self.player.ReduceHealth();
                                self.StartCoroutine_Auto(self.player.GetHit(true));
                                if (self.name.Equals("ogre"))
                                    self.didPlayerGetSmacked = true;
                                self.DoPlayerFlash(self.target, true);
                            }
                            else if (self.is_companion)
                            {
                                // A companion does not damage a boss target. Any other non-player
                                // target goes through the player's HitEnemy with all false flags.
                                if (!targetScript.is_boss)
                                    self.player.HitEnemy(self.target_go, targetScript, false, false, false);
                            }
                            else
                                self.player.HitEnemy(self.target_go, targetScript, false, false, false);
                            if (self.hit_sound != null)
                                self.sfx.PlayOneShot(self.hit_sound);
                        }
                        else if (Mathf.Abs(self.target.position.x - self.transform.position.x) < self.attack_distance && Mathf.Abs(self.target.position.y - self.transform.position.y) < 1f && self.name == "nue")
                        {
                            // This branch, for "nue", covers a target that failed the facing or
                            // range test but is within attack_distance and 1 unit of height. It
                            // still knocks the target down and, for the player, applies damage
                            // with no armor reduction.
                            Debug.Log("Mathf.Abs(target.position.x - transform.position.x) " + Mathf.Abs(self.target.position.x - self.transform.position.x) + ", attack_distance: " + self.attack_distance + ", Mathf.Abs(target.position.y - transform.position.y): " + Mathf.Abs(self.target.position.y - self.transform.position.y));
                            (self.target.animation).Play("fallDown");
                            self.camera_script.DoShake(0.25f);
                            if ((InteractiveObject) self.target_go.GetComponent(typeof (InteractiveObject)) == null)
                            {
                                print("hit usagi!");
                                nueRangeDamage = self.damage;
                                while ((nueRangeDamage -= 1) > 1)
                                    self.player.ReduceHealth();
                                self.StartCoroutine_Auto(self.player.GetHit(true));
                                if (self.name.Equals("ogre"))
                                    self.didPlayerGetSmacked = true;
                                // being_hit is cleared right after GetHit in the three "nue"
                                // branches, so the player is not left marked as being hit.
                                self.player.being_hit = false;
                                self.DoPlayerFlash(self.target, true);
                            }
                        }
                        else if (self.name == "nue" && self.anm == "attack1")
                        {
                            // For "nue" with anm "attack1", the hit lands at any distance once the
                            // facing or range test has failed.
                            Debug.Log("Mathf.Abs(target.position.x - transform.position.x) " + Mathf.Abs(self.target.position.x - self.transform.position.x) + ", attack_distance: " + self.attack_distance + ", Mathf.Abs(target.position.y - transform.position.y): " + Mathf.Abs(self.target.position.y - self.transform.position.y));
                            (self.target.animation).Play("fallDown");
                            self.camera_script.DoShake(0.25f);
                            if ((InteractiveObject) self.target_go.GetComponent(typeof (InteractiveObject)) == null)
                            {
                                nueAttack1Damage = self.damage;
                                while ((nueAttack1Damage -= 1) > 1)
                                    self.player.ReduceHealth();
                                self.StartCoroutine_Auto(self.player.GetHit(true));
                                if (self.name.Equals("ogre"))
                                    self.didPlayerGetSmacked = true;
                                self.player.being_hit = false;
                                self.DoPlayerFlash(self.target, true);
                            }
                        }
                        else if (self.name == "nue" && Mathf.Abs(self.target.position.x - self.transform.position.x) < 1f && Mathf.Abs(self.target.position.y - self.transform.position.y) < 0.9f)
                        {
                            // For "nue" very close to the target (under 1 unit across and 0.9 up),
                            // the hit lands. Only "attack5" shakes the camera here.
                            Debug.Log("Mathf.Abs(target.position.x - transform.position.x) " + Mathf.Abs(self.target.position.x - self.transform.position.x) + ", attack_distance: " + self.attack_distance + ", Mathf.Abs(target.position.y - transform.position.y): " + Mathf.Abs(self.target.position.y - self.transform.position.y));
                            // The same damage loop as above applies, so damage 5 gives 3
                            // ReduceHealth calls.
                            if (self.anm == "attack5")
                                self.camera_script.DoShake(0.25f);
                            (self.target.animation).Play("fallDown");
                            if ((InteractiveObject) self.target_go.GetComponent(typeof (InteractiveObject)) == null)
                            {
                                nueCloseDamage = self.damage;
                                while ((nueCloseDamage -= 1) > 1)
                                    self.player.ReduceHealth();
                                self.StartCoroutine_Auto(self.player.GetHit(true));
                                if (self.name.Equals("ogre"))
                                    self.didPlayerGetSmacked = true;
                                self.player.being_hit = false;
                                self.DoPlayerFlash(self.target, true);
                            }
                        }
                        else
                            withinAttackDistance = Mathf.Abs(self.target.position.x - self.transform.position.x) < self.attack_distance;

                        // Melee attackers pause for hit_wait_after seconds and resume in state 2,
                        // which leads straight to the cleanup below.
                        return Yield(2, new WaitForSeconds(self.hit_wait_after));
                    }
                }

                // An "ogre" watching for a big smack marks it found once this hit smacked the
                // player, and saves the hit count it had at that moment in lastSmackDownHits.
                if (self.name.Equals("ogre"))
                    if (self.lookingForOgreBigSmack)
                        if (self.didPlayerGetSmacked)
                        {
                            self.lookingForOgreBigSmack = false;
                            self.lastSmackDownHits = self.hits;
                        }

                // Runs after the melee wait, or at once for non-melee attackers, and releases
                // being_hit for melee and boss attackers.
                if (self.is_melee)
                    self.player.being_hit = false;
                else if (self.is_boss)
                    self.player.being_hit = false;

                // Moves to the finished state, so the enumerator keeps returning false after this.
                YieldDefault(1);
                return false;
            }
        }
    }

    /// <summary>
    /// Each call builds a new generator and enumerator, so overlapping hits never share hoisted
    /// locals. Only knockdown and kickback are handed on.
    /// </summary>
    public IEnumerator DoPlayerHit(bool knockback, bool knockdown, bool kickback)
    {
        return new DoPlayerHitGenerator(knockdown, kickback, this).GetEnumerator();
    }

    [Serializable]
    internal sealed partial class DoPlayerHitGenerator : GenericGenerator<WaitForSeconds>
    {
        /// <summary>
        /// Settings copied into every enumerator that GetEnumerator creates.
        /// </summary>
        internal bool knockdown;
        internal bool kickback;
        internal AIFollow self;

        public DoPlayerHitGenerator(bool in_knockdown, bool in_kickback, AIFollow self_)
        {
            knockdown = in_knockdown;
            kickback = in_kickback;
            self = self_;
        }

        /// <summary>
        /// Each enumeration gets a fresh Enumerator starting in state 0.
        /// </summary>
        public override IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new DoPlayerHitGenerator.Enumerator(knockdown, kickback, self);
        }

        [Serializable]
        internal sealed partial class Enumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
        {
            /// <summary>
            /// Hoisted locals of MoveNext, kept as fields so their values survive between resumes.
            /// </summary>
            internal InteractiveObject targetScript;
            internal int hitDamage;
            internal int nueRangeDamage;
            internal int nueAttack1Damage;
            internal int nueCloseDamage;
            internal bool withinAttackDistance;
            /// <summary>
            /// Scratch copies of the target's localScale, used to negate x and write the scale
            /// back.
            /// </summary>
            internal Vector3 bossKnockdownLeftScale;
            internal Vector3 bossKnockdownRightScale;
            internal Vector3 bossKickbackLeftScale;
            internal Vector3 bossKickbackRightScale;
            internal Vector3 knockdownLeftScale;
            internal Vector3 knockdownRightScale;
            internal bool knockdown;
            internal bool kickback;
            internal AIFollow self;

            public Enumerator(bool in_knockdown, bool in_kickback, AIFollow self_)
            {
                knockdown = in_knockdown;
                kickback = in_kickback;
                self = self_;
            }
        }
    }

    /// <summary>
    /// The hit reaction of the owning enemy. It plays the hit or knockdown state, counts
    /// consecutive hits for certain names, and waits for any knockdown to finish before returning
    /// "nue" to idle.
    /// </summary>
    [Serializable]
    internal sealed class FlashGenerator : GenericGenerator<WaitForSeconds>
    {
        internal AIFollow self;

        public FlashGenerator(AIFollow self_)
        {
            self = self_;
        }

        public override IEnumerator<WaitForSeconds> GetEnumerator() { return new Enumerator(self); }

        [Serializable]
        internal sealed class Enumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
        {
            /// <summary>
            /// The streak count each named enemy had before this hit, captured as num_hits_in_a_row
            /// is incremented.
            /// </summary>
            internal int moguraPreviousHits;
            internal int obakemonoPreviousHits;
            internal int shadowPreviousHits;
            internal int hebiPreviousHits;
            internal AIFollow self;

            public Enumerator(AIFollow self_)
            {
                self = self_;
            }

            /// <summary>
            /// State 0 runs the reaction. States 2, 3 and 4 are the waits that follow. An enemy
            /// that is not knocked down reaches the end after 0.25 + 0.25 s.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    // After the first 0.25 s wait, another 0.25 s passes before the knockdown
                    // check.
                    case 2:
                        return Yield(3, new WaitForSeconds(0.25f));
                    case 3:
                    case 4:
                        {
                            // In state 3, the check is skipped if anm is the death animation. Once
                            // in state 4, it polls every 0.1 s for as long as the knockdown clip
                            // plays.
                            if (_state == 4 || self.anm != self.death_anim)
                                if ((self.transform.animation).IsPlaying(self.knockdown_anim))
                                    return Yield(4, new WaitForSeconds(0.1f));
                            // The owner named "nue" must carry a NueBossAI component, which is
                            // told to go idle after the reaction.
                            if (self.name == "nue")
                                ((NueBossAI)(self.transform.gameObject.GetComponent(typeof(NueBossAI))) ).GoToIdle();
                            YieldDefault(1);
                            return false;
                        }
                }

                // An enemy already dying or knocked down gets no new reaction and ends at once.
                if ((self.transform.animation).IsPlaying(self.death_anim) || self.anm == self.death_anim || (self.transform.animation).IsPlaying(self.knockdown_anim) || self.anm == self.knockdown_anim)
                {
                    YieldDefault(1);
                    return false;
                }

                if (self.get_hit_sound != null)
                    self.sfx.PlayOneShot(self.get_hit_sound);
                // tint_time records the moment of the hit.
                self.tint_time = Time.time;
                // A knockdown needs both do_knockdown and a non-empty knockdown_anim. Rewind
                // restarts that clip from its beginning. Otherwise hit_anim is used if set.
                if (self.do_knockdown && self.knockdown_anim != string.Empty)
                {
                    self.ChangeState(self.knockdown_anim);
                    (self.transform.animation).Rewind();
                }
                else if (self.hit_anim != string.Empty)
                    self.ChangeState(self.hit_anim);
                self.num_times_successful_hit = self.num_times_successful_hit + 1;
                // A "moguraboss" hit while its streak is already 1 or more digs, with a shake and
                // the dig sound. Its streak is not reset here.
                if (self.name.Contains("moguraboss"))
                {
                    self.num_hits_in_a_row = ((moguraPreviousHits = self.num_hits_in_a_row) + 1);
                    if (moguraPreviousHits >= 1)
                    {
                        self.anm = "dig";
                        (self.transform.animation).Play("dig");
                        self.camera_script.DoShake(0.85f, 0.97f);
                        self.sfx.PlayOneShot(self.dig_sound);
                        return Yield(2, new WaitForSeconds(0.25f));
                    }

                }

                // An "obakemono_2" boss answers its second hit in a row with "attack1". Setting
                // target_position to its own position keeps it in place, and the streak is reset
                // to 0.
                if (self.name.Contains("obakemono_2") && self.is_boss)
                {
                    self.num_hits_in_a_row = ((obakemonoPreviousHits = self.num_hits_in_a_row) + 1);
                    if (obakemonoPreviousHits >= 1)
                    {
                        self.anm = "attack1";
                        (self.transform.animation).Play("attack1");
                        self.state = "attacking";
                        self.target_position.x = self.transform.position.x;
                        self.target_position.y = self.transform.position.y;
                        self.num_hits_in_a_row = 0;
                        return Yield(2, new WaitForSeconds(0.25f));
                    }

                }

                // A "shadowdemon" waits for its third hit in a row (a previous streak of 2 or
                // more) before answering with "attack2".
                if (self.name.Contains("shadowdemon"))
                {
                    self.num_hits_in_a_row = ((shadowPreviousHits = self.num_hits_in_a_row) + 1);
                    if (shadowPreviousHits >= 2)
                    {
                        self.anm = "attack2";
                        (self.transform.animation).Play("attack2");
                        self.state = "attacking";
                        self.target_position.x = self.transform.position.x;
                        self.target_position.y = self.transform.position.y;
                        self.num_hits_in_a_row = 0;
                        return Yield(2, new WaitForSeconds(0.25f));
                    }

                }

                // A "hebi" also answers on the third hit in a row. Unlike the others, it falls
                // through to the shared wait below.
                if (self.name.Contains("hebi"))
                {
                    self.num_hits_in_a_row = ((hebiPreviousHits = self.num_hits_in_a_row) + 1);
                    if (!(hebiPreviousHits < 2))
                    {
                        self.anm = "attack1";
                        (self.transform.animation).Play("attack1");
                        self.state = "attacking";
                        self.target_position.x = self.transform.position.x;
                        self.target_position.y = self.transform.position.y;
                        self.num_hits_in_a_row = 0;
                    }

                }

                // The usual path waits 0.25 s and resumes in state 2.
                return Yield(2, new WaitForSeconds(0.25f));
            }

        }

    }

    /// <summary>
    /// A boss move that stands in a looping club idle and drops objects above the player at
    /// intervals. It then switches into "attack3" partway through the clip.
    /// </summary>
    [Serializable]
    internal sealed class OgreStalagtiteRainGenerator : GenericGenerator<WaitForEndOfFrame>
    {
        internal AIFollow self;

        public OgreStalagtiteRainGenerator(AIFollow self_)
        {
            self = self_;
        }

        public override IEnumerator<WaitForEndOfFrame> GetEnumerator() { return new Enumerator(self); }

        [Serializable]
        internal sealed class Enumerator : GenericGeneratorEnumerator<WaitForEndOfFrame>, IEnumerator
        {
            internal GameObject playerObject;
            internal float dropTimer;
            internal Transform droppedObject;
            internal Bomb bomb;
            internal AIFollow self;

            public Enumerator(AIFollow self_)
            {
                self = self_;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 0:
                        {
                            // Setup runs once in state 0. The player is found by the "Player" tag,
                            // and nekobossTimer is reused as the length timer for this move.
                            playerObject = GameObject.FindWithTag("Player");
                            // Starting dropTimer at 1, above the 0.75 threshold, makes the first
                            // drop happen on the first frame.
                            dropTimer = 1f;
                            self.nekobossTimer = 0;
                            self.stalagRainBegun = true;
                            ((self.transform.animation)["clubidle"]).wrapMode = WrapMode.Loop;
                            self.ChangeState("clubidle");
                            break;
                        }
                }

                // The rain lasts three lengths of the "clubidle" clip. For example, a 2 s clip
                // gives 6 s, with a drop about every 0.75 s.
                if (self.nekobossTimer < ((self.transform.animation)["clubidle"]).length * 3)
                {
                    self.nekobossTimer += Time.deltaTime;
                    dropTimer += Time.deltaTime;
                    // Once more than 0.75 s has built up, the timer is reset to 0 and one object
                    // is spawned.
                    if (!(dropTimer <= 0.75f))
                    {
                        dropTimer = 0;
                        droppedObject = null;
                        // Random.Range(0, 100) gives 0 to 99, so drop_object and drop_object2 each
                        // come up for 50 of the 100 values. Either one appears 9 units above the
                        // player.
                        if (UnityEngine.Random.Range(0, 100) % 2 == 0)
                            droppedObject = ((Transform) Instantiate(self.drop_object, new Vector3(playerObject.transform.position.x, (playerObject.transform.position.y + 9), playerObject.transform.position.z), Quaternion.identity));
                        else
                            droppedObject = ((Transform) Instantiate(self.drop_object2, new Vector3(playerObject.transform.position.x, (playerObject.transform.position.y + 9), playerObject.transform.position.z), Quaternion.identity));
                        // The spawned prefab must have a Bomb component, whose Drop is called with
                        // fixed arguments.
                        bomb = ((Bomb) (droppedObject.GetComponent(typeof(Bomb))) );
                        bomb.Drop(6.54f, 0.75f);
                    }

                    return Yield(2, new WaitForEndOfFrame());
                }

                // Starting "attack3" at 0.65 s skips its opening part. bossTakingOver is then
                // cleared.
                self.ChangeState("attack3");
                ((self.transform.animation)["attack3"]).time = 0.65f;
                self.bossTakingOver = false;
                YieldDefault(1);
                return false;
            }

        }

    }

    /// <summary>
    /// A leap at the player timed to the "attack4" clip. The enemy moves in a straight line from
    /// where it stood to where the player was once the wind-up ends, then returns to idle.
    /// </summary>
    [Serializable]
    internal sealed class HebiLeapGenerator : GenericGenerator<YieldInstruction>
    {
        internal AIFollow self;

        public HebiLeapGenerator(AIFollow self_)
        {
            self = self_;
        }

        public override IEnumerator<YieldInstruction> GetEnumerator() { return new Enumerator(self); }

        [Serializable]
        internal sealed class Enumerator : GenericGeneratorEnumerator<YieldInstruction>, IEnumerator
        {
            internal GameObject playerObject;
            internal Vector3 startPosition;
            internal Vector3 endPosition;
            internal AIFollow self;

            public Enumerator(AIFollow self_)
            {
                self = self_;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 0:
                        {
                            // Plays "attack4" and its sound through the owner's AudioSource, then
                            // waits 1.06 s for the wind-up.
                            self.ChangeState("attack4");
                            (self.audio).PlayOneShot(self.attack4_sound);
                            return Yield(2, new WaitForSeconds(1.06f));
                        }

                    // The player's position is captured once, so the leap lands where the player
                    // was, not where the player moves to.
                    case 2:
                        {
                            playerObject = GameObject.FindWithTag("Player");
                            startPosition = self.transform.position;
                            endPosition = playerObject.transform.position;
                            break;
                        }
                }

                // State 4 skips the movement and only waits for the clip to end.
                if (_state != 4)
                    if (((self.transform.animation)["attack4"]).time < 1.44f)
                    {
                        // Progress comes from the clip's own time, not elapsed time. Clip time
                        // 1.06 maps to 0, 1.25 to 0.5 (the midpoint), and 1.44 to 1. Vector3.Lerp
                        // clamps the value to that range.
                        self.transform.position = Vector3.Lerp(startPosition, endPosition, (((self.transform.animation)["attack4"]).time - 1.06f) / 0.38f);
                        return Yield(3, new WaitForEndOfFrame());
                    }

                // After the leap, the coroutine checks every frame until "attack4" stops playing.
                if ((self.transform.animation).IsPlaying("attack4"))
                    return Yield(4, new WaitForEndOfFrame());

                self.ChangeState("idle");
                YieldDefault(1);
                return false;
            }

        }

    }

    [Serializable]
    internal sealed partial class NekoBossTeleportGenerator : GenericGenerator<YieldInstruction>
    {
        /// <summary>
        /// The owning AIFollow, handed on to the Enumerator that GetEnumerator creates.
        /// </summary>
        internal AIFollow self;

        public NekoBossTeleportGenerator(AIFollow self_)
        {
            self = self_;
        }

        public override IEnumerator<YieldInstruction> GetEnumerator() { return new Enumerator(self); }
    }
}
