/*
 * Drives a tentacle enemy that stays hidden until the player's kill count reaches enemy_count,
 * then runs a string-keyed state machine once per frame. Start records the spawn point, targets
 * the object tagged "Player" and parks the enemy invisible in "simmering", and Update does nothing
 * else while there. Appear moves it to a jittered spot, plays "rise", and the states then run
 * appearing, waiting and attacking, with attacking returning to waiting. A hit reaches Flash,
 * which forces flinching, then retreating, and back to invisible simmering. dont_attack is true
 * only between appearing and a flinch or retreat.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class TreeTentacle : AIFollow
{
    /// <summary>
    /// Time.time when the last attack animation ended; the cooldown in StateWaiting counts from
    /// here.
    /// </summary>
    protected float last_attack_time;

    protected float attack_time;

    protected float attack_variance;

    protected int attack_number;

    protected Vector3 spawn_position;

    public TreeTentacle()
    {
        this.attack_time = 2f;
        this.attack_variance = 2f;
    }

    /// <summary>
    /// Base Start runs as its own coroutine, and the empty enumerator ends this one at once.
    /// </summary>
    public override IEnumerator Start()
    {
        this.StartCoroutine(base.Start());
        // Appear jitters its position around this point.
        this.spawn_position = this.transform.position;
        this.target = GameObject.FindWithTag("Player").transform;
        this.target_go = GameObject.FindWithTag("Player");
        this.dont_attack = true;
        this.ForceInvisible();
        this.state = "simmering";
        return UnityRuntimeServices.EmptyEnumerator;
    }

    public override void Update()
    {
        // Stays dormant until the player's kill count reaches enemy_count.
        if (this.player.num_kills < this.enemy_count)
            return;
        this.is_active = true;
        this.transform.animation["rise"].wrapMode = WrapMode.Once;
        this.transform.animation["descend"].wrapMode = WrapMode.Once;
        this.transform.animation["flinch"].wrapMode = WrapMode.Once;
        this.transform.animation["idle"].wrapMode = WrapMode.Once;
        this.transform.animation["death"].wrapMode = WrapMode.Once;
        this.transform.animation["attack1"].wrapMode = WrapMode.Once;
        this.transform.animation["attack2"].wrapMode = WrapMode.Once;
        // Captured before this frame's state handler can call PlayAnim.
        this.prev_anm = this.anm;
        switch (this.state)
        {
            case "simmering":
                this.StateSimmering();
                break;
            case "appearing":
                this.StateAppearing();
                break;
            case "waiting":
                this.StateWaiting();
                break;
            case "attacking":
                this.StateAttacking();
                break;
            case "retreating":
                this.StateRetreating();
                break;
            case "flinching":
                this.StateFlinching();
                break;
        }
        this.PlayAnimation();
        this.DoTiming();
    }

    /// <summary>
    /// Left empty, so only Appear leads out of this state.
    /// </summary>
    public virtual void StateSimmering()
    {
    }

    public virtual void StateWaiting()
    {
        // The cooldown threshold is rerolled each frame; with the defaults 2 and 2 it lies between
        // 2 and 4 seconds, and the target must also be within attack_distance in 2D.
        if (!(Time.time - this.last_attack_time <= this.attack_time*UnityEngine.Random.RandomRange(1f, this.attack_variance))
            &&
            !(Get2DDistance(this.transform.position, this.target.position) > this.attack_distance))
        {
            this.didhit = false;
            this.state = "attacking";
            // The integer overload excludes its upper bound, so with numberOfAttacks 2 this yields
            // 1 or 2.
            this.attack_number = UnityEngine.Random.RandomRange(1, (this.numberOfAttacks + 1));
            this.PlayAnim("attack" + this.attack_number);
        }
    }

    public virtual void StateAttacking()
    {
        if (!(this.transform.animation.IsPlaying("attack1") || this.transform.animation.IsPlaying("attack2")))
        {
            this.last_attack_time = Time.time;
            this.state = "waiting";
            this.PlayAnim("idle");
        }
    }

    public virtual void StateAppearing()
    {
        if (!this.transform.animation.IsPlaying("rise"))
        {
            this.PlayAnim("idle");
            this.dont_attack = false;
            this.state = "waiting";
        }
    }

    public virtual void StateFlinching()
    {
        if (!this.transform.animation.IsPlaying("flinch"))
        {
            this.PlayAnim("descend");
            this.ShowDirt();
            this.state = "retreating";
        }
    }

    public virtual void StateRetreating()
    {
        if (!this.transform.animation.IsPlaying("descend"))
        {
            this.dont_attack = true;
            this.ForceInvisible();
            this.state = "simmering";
        }
    }

    /// <summary>
    /// Starts the base flash as a separate coroutine and flinches right away, without waiting for
    /// it.
    /// </summary>
    public override IEnumerator Flash()
    {
        this.StartCoroutine(base.Flash());
        this.Flinch();
        return UnityRuntimeServices.EmptyEnumerator;
    }

    public virtual void Flinch()
    {
        this.PlayAnim("flinch");
        this.dont_attack = true;
        this.state = "flinching";
    }

    public virtual void Appear()
    {
        this.transform.position = new Vector3(this.spawn_position.x + UnityEngine.Random.RandomRange(-0.5f, 0.5f),
            this.spawn_position.y + UnityEngine.Random.RandomRange(-0.5f, 0.5f), this.transform.position.z);
        // Half the time the current x scale is negated, so each flip toggles the facing relative
        // to the last appearance.
        if (!(UnityEngine.Random.RandomRange((float) 0, 1f) <= 0.5f))
        {
            float flipped_x = 0 - this.transform.localScale.x;
            Vector3 scale = this.transform.localScale;
            scale.x = flipped_x;
            this.transform.localScale = scale;
        }
        this.ForceVisible();
        this.PlayAnim("rise");
        // Starting "rise" directly means StateAppearing finds it already playing on the next
        // frame.
        this.transform.animation.Play("rise");
        this.ShowDirt();
        this.state = "appearing";
    }

    public virtual void ShowDirt()
    {
        this.DoFX("debrisRockBrown", this.transform.position.x, this.transform.position.y);
        this.camera_script.DoShake((object) 0.4f);
        this.sfx.PlayOneShot(this.splash_sound);
    }
}
