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
            public override bool MoveNext()
            {
                // State 1 is the finished state. State 2 is the resume after the post-hit wait,
                // which goes straight to cleanup.
                if (_state == 1)
                    return false;
                if (_state != 2)
                {
                    kh.last_hit_time = Time.time;
                    kh.num_attacks = kh.num_attacks + 1;
                    if (kh.didhit)
                        print("didhit!");
                    if ((kh.target.animation).IsPlaying("spinJump"))
                        print("player is spin jumping! (whoa snap)");
                    if (kh.player.is_dead)
                        print("he's dead Jim");
                    // Each call lands at most one hit. didhit is set further down on success, and
                    // a spinning, dead or (for melee) already-hit player ends the call before any
                    // effect.
                    if (kh.didhit || (kh.player.being_hit && kh.is_melee) || (kh.target.animation).IsPlaying("spinJump") || kh.player.is_dead)
                    {
                        print("returning!");
                        return false;
                    }
                    if (kh.name.Contains("sasuke") && (kh.transform.animation).IsPlaying("attack6"))
                        return false;
                    jk = (InteractiveObject) kh.target_go.GetComponent(typeof (InteractiveObject));
                    if (kh.name.Equals("ogre"))
                        kh.didPlayerGetSmacked = false;
                    // Power attacks, block and openwell cancel the hit. Only a block by the player
                    // (no InteractiveObject on the target) still plays the unhurt GetHit and
                    // flash, so companions take nothing.
                    if ((kh.target.animation).IsPlaying("powerattack1") || (kh.target.animation).IsPlaying("powerattack2") || (kh.target.animation).IsPlaying("powerattack3") || (kh.target.animation).IsPlaying("powerattack4") || (kh.target.animation).IsPlaying("block") || (kh.target.animation).IsPlaying("openwell"))
                    {
                        if ((kh.target.animation).IsPlaying("block") && jk == null)
                        {
                            kh.StartCoroutine_Auto(kh.player.GetHit(false));
                            if (kh.name.Equals("ogre"))
                                kh.didPlayerGetSmacked = false;
                            kh.DoPlayerFlash(kh.target, false);
                        }
                        return false;
                    }
                    // Set only after every cancel check has passed, so a blocked or ignored swing
                    // leaves didhit false and a later call can still connect.
                    kh.didhit = true;
                    if (kh.is_melee)
                        kh.player.being_hit = true;
                    if (kh.is_melee)
                    {
                        if (!kh.name.Contains("neko_2") || kh.anm != "attack4")
                            if (kh.attack_sound != null)
                                kh.sfx.PlayOneShot(kh.attack_sound);
                        if (kh.hit1_sound != null && kh.anm == "attack1")
                            kh.sfx.PlayOneShot(kh.hit1_sound);
                        else if (kh.hit2_sound != null && kh.anm == "attack2")
                            kh.sfx.PlayOneShot(kh.hit2_sound);
                        else if (kh.hit3_sound != null && kh.anm == "attack3")
                            kh.sfx.PlayOneShot(kh.hit3_sound);
                        else if (kh.hit4_sound != null && kh.anm == "attack4")
                            kh.sfx.PlayOneShot(kh.hit4_sound);
                        else if (kh.hit5_sound != null && kh.anm == "attack5")
                            kh.sfx.PlayOneShot(kh.hit5_sound);
                        else if (kh.hit6_sound != null && kh.anm == "attack6")
                            kh.sfx.PlayOneShot(kh.hit6_sound);
                        // Hit test: within 1.25x attack_distance on x (e.g. 4 becomes 5) and
                        // y_attack_range of the offset y, or the ronin attack2 band of 8.25 to
                        // 9.75 on x. The second half requires the enemy to face the target, where
                        // facing is the sign of localScale.x and reverse_animations inverts it.
                        if (((Mathf.Abs(kh.target.position.x - kh.transform.position.x) < kh.attack_distance * 1.25f && Mathf.Abs(kh.target.position.y - (kh.transform.position.y - kh.y_offset)) < kh.y_attack_range) || (kh.name.Contains("ronin") && (kh.transform.animation).IsPlaying("attack2") && Mathf.Abs(kh.target.position.x - kh.transform.position.x) > 8.25f && Mathf.Abs(kh.target.position.x - kh.transform.position.x) <= 9.75f && Mathf.Abs(kh.target.position.y - (kh.transform.position.y - kh.y_offset)) < 1f))
                            && ((kh.target.position.x < kh.transform.position.x && ((kh.transform.localScale.x < 0 && !kh.reverse_animations) || (kh.transform.localScale.x > 0 && kh.reverse_animations))) || (kh.target.position.x > kh.transform.position.x && ((kh.transform.localScale.x > 0 && !kh.reverse_animations) || (kh.transform.localScale.x < 0 && kh.reverse_animations)))))
                        {
                            if (kh.is_boss)
                            {
                                if (kf)
                                {
                                    // Turn the target toward the enemy before it falls: flip its
                                    // localScale.x when it stands left of the enemy facing left,
                                    // or right facing right.
                                    if (kh.target.position.x < kh.transform.position.x && kh.target.localScale.x < 0)
                                    {
                                        jt = 0 - kh.target.localScale.x;
                                        ju = kh.target.localScale;
                                        ju.x = jt;
                                        kh.target.localScale = ju;
                                    }
                                    else if (kh.target.position.x > kh.transform.position.x && kh.target.localScale.x > 0)
                                    {
                                        jv = 0 - kh.target.localScale.x;
                                        jw = kh.target.localScale;
                                        jw.x = jv;
                                        kh.target.localScale = jw;
                                    }
                                    (kh.target.animation).Play("fallDown");
                                    kh.camera_script.DoShake(0.4f);
                                }
                                else if (kg)
                                {
                                    if (kh.target.position.x < kh.transform.position.x && kh.target.localScale.x < 0)
                                    {
                                        jx = 0 - kh.target.localScale.x;
                                        jy = kh.target.localScale;
                                        jy.x = jx;
                                        kh.target.localScale = jy;
                                    }
                                    else if (kh.target.position.x > kh.transform.position.x && kh.target.localScale.x > 0)
                                    {
                                        jz = 0 - kh.target.localScale.x;
                                        ka = kh.target.localScale;
                                        ka.x = jz;
                                        kh.target.localScale = ka;
                                    }
                                    // Push the target 6 units away from the enemy over 0.25 s. The
                                    // tween sets x directly and does not check for walls.
                                    if (kh.target.position.x < kh.transform.position.x)
                                    {
                                        Hash easeOptions = new Hash();
                                        easeOptions.Add("ease", new Func<float, float, float, float>(LeanTween.easeOutQuad));
                                        LeanTween.moveX(kh.target.gameObject, kh.target.position.x - 6f, 0.25f, easeOptions);
                                    }
                                    else
                                    {
                                        Hash easeOptions = new Hash();
                                        easeOptions.Add("ease", new Func<float, float, float, float>(LeanTween.easeOutQuad));
                                        LeanTween.moveX(kh.target.gameObject, kh.target.position.x + 6f, 0.25f, easeOptions);
                                    }
                                    (kh.target.animation).Play("fallDown");
                                    kh.camera_script.DoShake(0.4f);
                                }
                                else if (!((kh.target.animation).IsPlaying("powerattack1") || (kh.target.animation).IsPlaying("powerattack2") || (kh.target.animation).IsPlaying("powerattack3") || (kh.target.animation).IsPlaying("powerattack4") || (kh.target.animation).IsPlaying("block") || (kh.target.animation).IsPlaying("fallDown")))
                                    (kh.target.animation).Play("flinch");
                            }
                            else if (!((kh.target.animation).IsPlaying("powerattack1") || (kh.target.animation).IsPlaying("powerattack2") || (kh.target.animation).IsPlaying("powerattack3") || (kh.target.animation).IsPlaying("powerattack4") || (kh.target.animation).IsPlaying("block") || (kh.target.animation).IsPlaying("fallDown")))
                            {
                                if (kf)
                                {
                                    if (kh.target.position.x < kh.transform.position.x && kh.target.localScale.x < 0)
                                    {
                                        kb = 0 - kh.target.localScale.x;
                                        kc = kh.target.localScale;
                                        kc.x = kb;
                                        kh.target.localScale = kc;
                                    }
                                    else if (kh.target.position.x > kh.transform.position.x && kh.target.localScale.x > 0)
                                    {
                                        kd = 0 - kh.target.localScale.x;
                                        ke = kh.target.localScale;
                                        ke.x = kd;
                                        kh.target.localScale = ke;
                                    }

                                    // Target rigs name this clip in either case; try "fallDown"
                                    // first. If neither exists, nothing plays.
                                    if (!(kh.target.animation["fallDown"] == null))
                                        kh.target.animation.Play("fallDown");
                                    else if (!(kh.target.animation["falldown"] == null))
                                        kh.target.animation.Play("falldown");
                                }
                                else if (!((kh.target.animation).IsPlaying("powerattack1") || (kh.target.animation).IsPlaying("powerattack2") || (kh.target.animation).IsPlaying("powerattack3") || (kh.target.animation).IsPlaying("powerattack4") || (kh.target.animation).IsPlaying("block") || (kh.target.animation).IsPlaying("fallDown")))
                                    (kh.target.animation).Play("flinch");
                            }

                            // Named enemies are left out here because they shake the camera in
                            // their own code or should not shake at all.
                            if ((kh.is_boss || kh.shake_attack) && kh.name != "ogre" && kh.name != "obakemono_1" && !kh.name.Contains("ronin") && !kh.name.Contains("assassin"))
                                kh.camera_script.DoShake(0.25f);
                            if (jk == null)
                            {
                                jl = kh.damage;
                                jl -= kh.player.armor;
                                // This override comes after armor is subtracted, so this attack
                                // always deals the fixed amount whatever the player's armor.
                                if (kh.name.Contains("yokaisal_") && (kh.transform.animation).IsPlaying("attack2"))
                                    jl = 5;
                                // Pre-decrement before the test: damage d after armor reduces
                                // health d-2 times. Damage 5 gives 3 calls, and anything at 2 or
                                // below gives none, so a minimum hit only flinches.
                                while ((jl -= 1) > 1)
                                    kh.player.ReduceHealth();
                                kh.StartCoroutine_Auto(kh.player.GetHit(true));
                                if (kh.name.Equals("ogre"))
                                    kh.didPlayerGetSmacked = true;
                                kh.DoPlayerFlash(kh.target, true);
                            }
                            else if (kh.is_companion)
                            {
                                // A companion's hit is passed to non-boss enemies only, so
                                // companions can never damage a boss.
                                if (!jk.is_boss)
                                    kh.player.HitEnemy(kh.target_go, jk, false, false, false);
                            }
                            else
                                kh.player.HitEnemy(kh.target_go, jk, false, false, false);
                            if (kh.hit_sound != null)
                                kh.sfx.PlayOneShot(kh.hit_sound);
                        }
                        else if (Mathf.Abs(kh.target.position.x - kh.transform.position.x) < kh.attack_distance && Mathf.Abs(kh.target.position.y - kh.transform.position.y) < 1f && kh.name == "nue")
                        {
                            Debug.Log("Mathf.Abs(target.position.x - transform.position.x) " + Mathf.Abs(kh.target.position.x - kh.transform.position.x) + ", attack_distance: " + kh.attack_distance + ", Mathf.Abs(target.position.y - transform.position.y): " + Mathf.Abs(kh.target.position.y - kh.transform.position.y));
                            (kh.target.animation).Play("fallDown");
                            kh.camera_script.DoShake(0.25f);
                            jm = (InteractiveObject) kh.target_go.GetComponent(typeof (InteractiveObject));
                            if (jm == null)
                            {
                                print("hit usagi!");
                                jn = kh.damage;
                                // Unlike the main branch, armor is not subtracted here, so damage
                                // 4 always gives 2 ReduceHealth calls.
                                while ((jn -= 1) > 1)
                                    kh.player.ReduceHealth();
                                kh.StartCoroutine_Auto(kh.player.GetHit(true));
                                if (kh.name.Equals("ogre"))
                                    kh.didPlayerGetSmacked = true;
                                // being_hit is cleared right away here, unlike the main branch,
                                // which clears it when the coroutine ends.
                                kh.player.being_hit = false;
                                kh.DoPlayerFlash(kh.target, true);
                            }
                        }
                        else if (kh.name == "nue" && kh.anm == "attack1")
                        {
                            Debug.Log("Mathf.Abs(target.position.x - transform.position.x) " + Mathf.Abs(kh.target.position.x - kh.transform.position.x) + ", attack_distance: " + kh.attack_distance + ", Mathf.Abs(target.position.y - transform.position.y): " + Mathf.Abs(kh.target.position.y - kh.transform.position.y));
                            (kh.target.animation).Play("fallDown");
                            kh.camera_script.DoShake(0.25f);
                            jo = (InteractiveObject) kh.target_go.GetComponent(typeof (InteractiveObject));
                            if (jo == null)
                            {
                                jp = kh.damage;
                                while ((jp -= 1) > 1)
                                    kh.player.ReduceHealth();
                                kh.StartCoroutine_Auto(kh.player.GetHit(true));
                                if (kh.name.Equals("ogre"))
                                    kh.didPlayerGetSmacked = true;
                                kh.player.being_hit = false;
                                kh.DoPlayerFlash(kh.target, true);
                            }
                        }
                        else if (kh.name == "nue" && Mathf.Abs(kh.target.position.x - kh.transform.position.x) < 1f && Mathf.Abs(kh.target.position.y - kh.transform.position.y) < 0.9f)
                        {
                            Debug.Log("Mathf.Abs(target.position.x - transform.position.x) " + Mathf.Abs(kh.target.position.x - kh.transform.position.x) + ", attack_distance: " + kh.attack_distance + ", Mathf.Abs(target.position.y - transform.position.y): " + Mathf.Abs(kh.target.position.y - kh.transform.position.y));
                            if (kh.anm == "attack5")
                                kh.camera_script.DoShake(0.25f);
                            (kh.target.animation).Play("fallDown");
                            jq = (InteractiveObject) kh.target_go.GetComponent(typeof (InteractiveObject));
                            if (jq == null)
                            {
                                jr = kh.damage;
                                while ((jr -= 1) > 1)
                                    kh.player.ReduceHealth();
                                kh.StartCoroutine_Auto(kh.player.GetHit(true));
                                if (kh.name.Equals("ogre"))
                                    kh.didPlayerGetSmacked = true;
                                kh.player.being_hit = false;
                                kh.DoPlayerFlash(kh.target, true);
                            }
                        }
                        else
                            js = Mathf.Abs(kh.target.position.x - kh.transform.position.x) < kh.attack_distance;

                        // Resume after hit_wait_after in state 2, which skips the attack block and
                        // runs the cleanup below.
                        return Yield(2, new WaitForSeconds(kh.hit_wait_after));
                    }
                }

                // The ogre's big-smack tracking closes only if this attack actually reached the
                // player. The hit count is kept as the baseline for the next smack.
                if (kh.name.Equals("ogre"))
                    if (kh.lookingForOgreBigSmack)
                        if (kh.didPlayerGetSmacked)
                        {
                            kh.lookingForOgreBigSmack = false;
                            kh.lastSmackDownHits = kh.hits;
                        }

                // Release the player's being_hit flag so the next melee or boss attack can land.
                // Other ranged attackers never set it here.
                if (kh.is_melee)
                    kh.player.being_hit = false;
                else if (kh.is_boss)
                    kh.player.being_hit = false;

                YieldDefault(1);
                return false;
            }
        }
    }

    public IEnumerator DoPlayerHit(bool knockback, bool knockdown, bool kickback)
    {
        return new DoPlayerHitGenerator(knockdown, kickback, this).GetEnumerator();
    }

    [Serializable]
    internal sealed partial class DoPlayerHitGenerator : GenericGenerator<WaitForSeconds>
    {
        internal bool kf;
        internal bool kg;
        internal AIFollow kh;

        public DoPlayerHitGenerator(bool in_knockdown, bool in_kickback, AIFollow self_)
        {
            kf = in_knockdown;
            kg = in_kickback;
            kh = self_;
        }

        public override IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new DoPlayerHitGenerator.Enumerator(kf, kg, kh);
        }

        [Serializable]
        internal sealed partial class Enumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
        {
            internal InteractiveObject jk;
            internal int jl;
            internal InteractiveObject jm;
            internal int jn;
            internal InteractiveObject jo;
            internal int jp;
            internal InteractiveObject jq;
            internal int jr;
            internal bool js;
            internal float jt;
            internal Vector3 ju;
            internal float jv;
            internal Vector3 jw;
            internal float jx;
            internal Vector3 jy;
            internal float jz;
            internal Vector3 ka;
            internal float kb;
            internal Vector3 kc;
            internal float kd;
            internal Vector3 ke;
            internal bool kf;
            internal bool kg;
            internal AIFollow kh;

            public Enumerator(bool in_knockdown, bool in_kickback, AIFollow self_)
            {
                kf = in_knockdown;
                kg = in_kickback;
                kh = self_;
            }
        }
    }

    [Serializable]
    internal sealed class FlashGenerator : GenericGenerator<WaitForSeconds>
    {
        internal AIFollow owner;

        public FlashGenerator(AIFollow self_)
        {
            owner = self_;
        }

        public override IEnumerator<WaitForSeconds> GetEnumerator() { return new Enumerator(owner); }

        [Serializable]
        internal sealed class Enumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
        {
            internal int moguraPreviousHits;
            internal int obakemonoPreviousHits;
            internal int shadowPreviousHits;
            internal int hebiPreviousHits;
            internal AIFollow owner;

            public Enumerator(AIFollow self_)
            {
                owner = self_;
            }

            /// <summary>
            /// Enemy reaction to being hit. States: 2 waits 0.25 s, 3 and 4 poll every 0.1 s until
            /// the knockdown clip ends, and 1 is finished.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        return Yield(3, new WaitForSeconds(0.25f));
                    case 3:
                    case 4:
                        {
                            // State 4 always re-checks the knockdown clip. State 3 skips the wait
                            // when the hit turned into a death animation.
                            if (_state == 4 || owner.anm != owner.death_anim)
                                if ((owner.transform.animation).IsPlaying(owner.knockdown_anim))
                                    return Yield(4, new WaitForSeconds(0.1f));
                            if (owner.name == "nue")
                                ((NueBossAI)(owner.transform.gameObject.GetComponent(typeof(NueBossAI))) ).GoToIdle();
                            YieldDefault(1);
                            return false;
                        }
                }

                // Hits are ignored while dying or knocked down, so the fall cannot restart or
                // stack.
                if ((owner.transform.animation).IsPlaying(owner.death_anim) || owner.anm == owner.death_anim || (owner.transform.animation).IsPlaying(owner.knockdown_anim) || owner.anm == owner.knockdown_anim)
                {
                    YieldDefault(1);
                    return false;
                }

                if (owner.get_hit_sound != null)
                    owner.sfx.PlayOneShot(owner.get_hit_sound);
                owner.tint_time = Time.time;
                if (owner.do_knockdown && owner.knockdown_anim != string.Empty)
                {
                    // Rewind so a repeated knockdown starts from frame 0 instead of holding the
                    // last pose.
                    owner.ChangeState(owner.knockdown_anim);
                    (owner.transform.animation).Rewind();
                }
                else if (owner.hit_anim != string.Empty)
                    owner.ChangeState(owner.hit_anim);
                owner.num_times_successful_hit = owner.num_times_successful_hit + 1;
                if (owner.name.Contains("moguraboss"))
                {
                    // Keep the count from before this hit. From the second consecutive hit on, the
                    // mole boss digs away instead of flinching.
                    owner.num_hits_in_a_row = ((moguraPreviousHits = owner.num_hits_in_a_row) + 1);
                    if (moguraPreviousHits >= 1)
                    {
                        owner.anm = "dig";
                        (owner.transform.animation).Play("dig");
                        owner.camera_script.DoShake(0.85f, 0.97f);
                        owner.sfx.PlayOneShot(owner.dig_sound);
                        return Yield(2, new WaitForSeconds(0.25f));
                    }

                }

                if (owner.name.Contains("obakemono_2") && owner.is_boss)
                {
                    owner.num_hits_in_a_row = ((obakemonoPreviousHits = owner.num_hits_in_a_row) + 1);
                    if (obakemonoPreviousHits >= 1)
                    {
                        owner.anm = "attack1";
                        (owner.transform.animation).Play("attack1");
                        owner.state = "attacking";
                        // target_position is set to the current spot so the enemy counter-attacks
                        // where it stands instead of moving.
                        owner.target_position.x = owner.transform.position.x;
                        owner.target_position.y = owner.transform.position.y;
                        // The counter is reset only when the counter-attack fires. These bosses
                        // strike back on the 2nd (obakemono) or 3rd (shadow, hebi) hit in a row.
                        owner.num_hits_in_a_row = 0;
                        return Yield(2, new WaitForSeconds(0.25f));
                    }

                }

                if (owner.name.Contains("shadowdemon"))
                {
                    owner.num_hits_in_a_row = ((shadowPreviousHits = owner.num_hits_in_a_row) + 1);
                    if (shadowPreviousHits >= 2)
                    {
                        owner.anm = "attack2";
                        (owner.transform.animation).Play("attack2");
                        owner.state = "attacking";
                        owner.target_position.x = owner.transform.position.x;
                        owner.target_position.y = owner.transform.position.y;
                        owner.num_hits_in_a_row = 0;
                        return Yield(2, new WaitForSeconds(0.25f));
                    }

                }

                if (owner.name.Contains("hebi"))
                {
                    owner.num_hits_in_a_row = ((hebiPreviousHits = owner.num_hits_in_a_row) + 1);
                    if (!(hebiPreviousHits < 2))
                    {
                        owner.anm = "attack1";
                        (owner.transform.animation).Play("attack1");
                        owner.state = "attacking";
                        owner.target_position.x = owner.transform.position.x;
                        owner.target_position.y = owner.transform.position.y;
                        // Unlike the branches above, this does not return early. It falls through
                        // to the same 0.25 s wait.
                        owner.num_hits_in_a_row = 0;
                    }

                }

                return Yield(2, new WaitForSeconds(0.25f));
            }

        }

    }

    [Serializable]
    internal sealed class OgreStalagtiteRainGenerator : GenericGenerator<WaitForEndOfFrame>
    {
        internal AIFollow owner;

        public OgreStalagtiteRainGenerator(AIFollow self_)
        {
            owner = self_;
        }

        public override IEnumerator<WaitForEndOfFrame> GetEnumerator() { return new Enumerator(owner); }

        [Serializable]
        internal sealed class Enumerator : GenericGeneratorEnumerator<WaitForEndOfFrame>, IEnumerator
        {
            internal GameObject playerObject;
            internal float dropTimer;
            internal Transform droppedObject;
            internal Bomb bomb;
            internal AIFollow owner;

            public Enumerator(AIFollow self_)
            {
                owner = self_;
            }

            /// <summary>
            /// Boss bomb phase: loops clubidle for three clip lengths and drops a bomb above the
            /// player about every 0.75 s, then goes to attack3.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 0:
                        {
                            playerObject = GameObject.FindWithTag("Player");
                            // Starting at 1 (above 0.75) makes the first bomb drop on the first
                            // frame.
                            dropTimer = 1f;
                            owner.nekobossTimer = 0;
                            owner.stalagRainBegun = true;
                            ((owner.transform.animation)["clubidle"]).wrapMode = WrapMode.Loop;
                            owner.ChangeState("clubidle");
                            break;
                        }
                }

                // nekobossTimer advances by frame time, so the phase lasts 3x the clubidle length
                // in seconds whatever the frame rate.
                if (owner.nekobossTimer < ((owner.transform.animation)["clubidle"]).length * 3)
                {
                    owner.nekobossTimer += Time.deltaTime;
                    dropTimer += Time.deltaTime;
                    if (!(dropTimer <= 0.75f))
                    {
                        dropTimer = 0;
                        droppedObject = null;
                        // Range(0,100) is exclusive of 100, so even and odd are each 50 of 100
                        // values, a fair pick between the two drop objects.
                        if (UnityEngine.Random.Range(0, 100) % 2 == 0)
                            droppedObject = ((Transform) Instantiate(owner.drop_object, new Vector3(playerObject.transform.position.x, (playerObject.transform.position.y + 9), playerObject.transform.position.z), Quaternion.identity));
                        else
                            droppedObject = ((Transform) Instantiate(owner.drop_object2, new Vector3(playerObject.transform.position.x, (playerObject.transform.position.y + 9), playerObject.transform.position.z), Quaternion.identity));
                        // Both drop prefabs must carry a Bomb component, or the Drop call below
                        // fails.
                        bomb = ((Bomb) (droppedObject.GetComponent(typeof(Bomb))) );
                        bomb.Drop(6.54f, 0.75f);
                    }

                    return Yield(2, new WaitForEndOfFrame());
                }

                owner.ChangeState("attack3");
                ((owner.transform.animation)["attack3"]).time = 0.65f;
                owner.bossTakingOver = false;
                YieldDefault(1);
                return false;
            }

        }

    }

    [Serializable]
    internal sealed class HebiLeapGenerator : GenericGenerator<YieldInstruction>
    {
        internal AIFollow owner;

        public HebiLeapGenerator(AIFollow self_)
        {
            owner = self_;
        }

        public override IEnumerator<YieldInstruction> GetEnumerator() { return new Enumerator(owner); }

        [Serializable]
        internal sealed class Enumerator : GenericGeneratorEnumerator<YieldInstruction>, IEnumerator
        {
            internal GameObject playerObject;
            internal Vector3 startPosition;
            internal Vector3 endPosition;
            internal AIFollow owner;

            public Enumerator(AIFollow self_)
            {
                owner = self_;
            }

            /// <summary>
            /// Lunge: plays attack4, waits 1.06 s, then slides from the start spot to where the
            /// player stood at that moment until the clip reaches 1.44 s.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 0:
                        {
                            owner.ChangeState("attack4");
                            (owner.audio).PlayOneShot(owner.attack4_sound);
                            return Yield(2, new WaitForSeconds(1.06f));
                        }

                    case 2:
                        {
                            playerObject = GameObject.FindWithTag("Player");
                            startPosition = owner.transform.position;
                            endPosition = playerObject.transform.position;
                            break;
                        }
                }

                if (_state != 4)
                    if (((owner.transform.animation)["attack4"]).time < 1.44f)
                    {
                        // Maps clip time 1.06 to 1.44 s onto 0 to 1. Lerp clamps, so a late frame
                        // ends exactly on endPosition.
                        owner.transform.position = Vector3.Lerp(startPosition, endPosition, (((owner.transform.animation)["attack4"]).time - 1.06f) / 0.38f);
                        return Yield(3, new WaitForEndOfFrame());
                    }

                // State 4 only waits for the clip to finish before returning to idle.
                if ((owner.transform.animation).IsPlaying("attack4"))
                    return Yield(4, new WaitForEndOfFrame());

                owner.ChangeState("idle");
                YieldDefault(1);
                return false;
            }

        }

    }

    [Serializable]
    internal sealed partial class NekoBossTeleportGenerator : GenericGenerator<YieldInstruction>
    {
        internal AIFollow owner;

        public NekoBossTeleportGenerator(AIFollow self_)
        {
            owner = self_;
        }

        public override IEnumerator<YieldInstruction> GetEnumerator() { return new Enumerator(owner); }
    }
}
