/*
 * Runs the death sequence for an AI character (a regular enemy, companion, boss or cutscene
 * character) as a coroutine, then handles the related blink, drop, block, drag and respawn
 * helpers. DoDeath first marks the character dead and clears its enemies-list tag, then takes one
 * of three paths: hand a named or level-specific boss to a cutscene or DoBossDeath, stop a
 * companion after its animation, or play the death animation, drop loot, hide the body and
 * possibly advance the level. The flags already_dead and not_blinking are shared across these
 * methods: DoBlink clears not_blinking, and IAmSpawned resets already_dead so a pooled enemy can
 * die again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;

public partial class AIFollow : InteractiveObject
{
    public override IEnumerator DoDeath()
    {
        // Re-entry guard: a second call while already dead does nothing, so effects and drops
        // happen once per life.
        if (already_dead)
        {
            yield break;
        }
        if (is_companion)
        {
            uiContainer.StartCompanionReviveScroll();
        }
        already_dead = true;
        // Bosses and cutscene characters stay active so the later boss and cutscene logic on this
        // object can keep running.
        if (!is_boss && !isCutsceneCharacter)
        {
            is_active = false;
        }
        // The tag is cleared unless this is a boss in a level named "Mansion Boss" or "4-1
        // Forest". In those cases the boss keeps its tag.
        if (!is_boss || !UnityEngine.Application.loadedLevelName.Contains("Mansion Boss") && !UnityEngine.Application.loadedLevelName.Contains("4-1 Forest"))
        {
            IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(enemies);
            while (enumerator.MoveNext())
            {
                object current = enumerator.Current;
                if (!(current is UnityEngine.GameObject))
                {
                    current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(UnityEngine.GameObject));
                }
                UnityEngine.GameObject item = (UnityEngine.GameObject)current;
                // Only the entry of enemies whose transform is this character's own transform
                // loses its tag.
                if (item.transform == this.myTransform)
                {
                    item.transform.tag = "Untagged";
                    UnityRuntimeServices.Update(enumerator, item);
                }
            }
        }
        else
        {
            UnityEngine.Debug.Log("don't untag the boss");
        }
        // Bosses block UI input and send 100 to a boss bar. The character named "assassin" uses
        // the second bar. The main music then resumes.
        if (is_boss)
        {
            uiContainer.SetIgnoreUIInput(true);
            if (this.name == "assassin")
            {
                uiContainer.UpdateSecondBossBar(100);
            }
            else
            {
                uiContainer.UpdateBossBar(100);
            }
            _MCP.PlayMainMusic();
        }
        // Each boss branch below matches by level name or object name and ends the coroutine with
        // yield break. Such bosses skip the generic animation, drop and hide steps.
        if (is_boss && UnityEngine.Application.loadedLevelName.Contains("4-1 Forest"))
        {
            // The mesh is made visible again before the defeat cutscene is passed this boss.
            UnityEngine.GameObject mesh = this.transform.Find("unifiedMesh").gameObject;
            mesh.renderer.enabled = true;
            UnityEngine.GameObject cutscene_go = UnityEngine.GameObject.FindGameObjectWithTag("CutsceneManager");
            ((CutsceneManager)cutscene_go.GetComponent(typeof(CutsceneManager))).BeginNextCutsceneWithBossDefeat(false, this.transform.gameObject, 1);
            yield break;
        }
        if (is_boss && UnityEngine.Application.loadedLevelName.Contains("12-1 Yokai"))
        {
            this.DoBossDeathSpecial(-19, -5.5f, "idle1");
            yield break;
        }
        if (is_boss && UnityEngine.Application.loadedLevelName.Contains("Level 11-1"))
        {
            this.DoBossDeath(37.1f, -1.89f);
            yield break;
        }
        if (is_boss && this.transform.name.Equals("jei-1"))
        {
            this.DoBossDeath(26, -2);
            // Each jei stage passes the next camera section (3, 4, 5) after its own death
            // position.
            camera_script.ForceCurrentAndLastSectionForJei(3);
            yield break;
        }
        if (is_boss && this.transform.name.Equals("jei-2"))
        {
            this.DoBossDeath(40, -2);
            camera_script.ForceCurrentAndLastSectionForJei(4);
            yield break;
        }
        if (is_boss && this.transform.name.Equals("jei-3"))
        {
            this.DoBossDeath(52, -2);
            camera_script.ForceCurrentAndLastSectionForJei(5);
            yield break;
        }
        if (is_boss && this.transform.name.Equals("shadowdemon-1"))
        {
            this.DoBossDeath(56, -3.5f);
            yield break;
        }
        if (is_boss && this.transform.name.Equals("shadowdemon-2"))
        {
            this.DoBossDeath(53, -3.5f);
            yield break;
        }
        ChangeState(death_anim);
        // Ogre and obakemono_2 play their sound at the start of the animation. Every other
        // character with a death_sound plays it later, after the animation.
        if (this.name.Contains("ogre") || this.name.Contains("obakemono_2"))
        {
            sfx.PlayOneShot(death_sound);
        }
        if (!this.name.Contains("foxfire"))
        {
            yield return new UnityEngine.WaitForSeconds(0.25f);
        }
        if (use_death_bubble)
        {
            StartCoroutine_Auto(ShowDeathBubble());
        }
        // Polls every 0.05 s while the death animation plays. The blink starts near the end: at
        // normalized time 0.98, or 0.75 for mizuchi. not_blinking lets it start only once, and
        // companions never blink.
        while (this.transform.animation.IsPlaying(death_anim))
        {
            if (this.transform.animation[death_anim].normalizedTime > 0.98f || this.name.Contains("mizuchi") && !(this.transform.animation[death_anim].normalizedTime < 0.75f))
            {
                if (not_blinking && !is_companion)
                {
                    StartCoroutine_Auto(DoBlink());
                }
            }
            yield return new UnityEngine.WaitForSeconds(0.05f);
        }
        // Companions end here, left in place, because the revive scroll was started at the top.
        if (is_companion)
        {
            yield break;
        }
        if (!this.name.Contains("foxfire"))
        {
            yield return new UnityEngine.WaitForSeconds(0.5f);
        }
        if (this.death_sound != null && !this.name.Contains("ogre") && !this.name.Contains("obakemono_2"))
        {
            sfx.PlayOneShot(death_sound);
        }
        // A spawned undead asks the SpawnManager on the object named "shadowdemon-1" to spawn a
        // replacement, which keeps the wave going.
        if (isSpawnedEnemy && this.name.Contains("undead"))
        {
            SpawnManager spawn_manager = (SpawnManager)UnityEngine.GameObject.Find("shadowdemon-1").GetComponent(
                typeof(SpawnManager));
            spawn_manager.SpawnNewEnemy();
        }
        // Bosses in Dojo or Kitchen levels drop nothing. Every other case goes through the drop
        // logic.
        if (is_boss && (UnityEngine.Application.loadedLevelName.Contains("Dojo") || UnityEngine.Application.loadedLevelName.Contains("Kitchen")))
        {
        }
        else
        {
            UnityEngine.GameObject pickups = UnityEngine.GameObject.FindWithTag("Pickups");
            // An empty drop_type falls back to "coin".
            if (drop_type == string.Empty)
            {
                drop_type = "coin";
            }
            UnityEngine.Vector3 drop_pos = this.transform.position;
            float drop_offset = -2.5f;
            if (this.name.Contains("foxfire"))
            {
                this.DoFX("smokePuff", 0, 4f);
            }
            else
            {
                this.DoFX("smokePuff", drop_offset, 1f);
            }
            // The offset of -2.5 becomes +2.5 when the character faces the default way (scale x >=
            // 0, not reversed) or is mirrored with reversed animations. Example: x = 10, scale x =
            // 1, not reversed gives a drop x of 12.5 and a y raised by 0.5. Foxfire drops at its
            // own x.
            if (this.transform.localScale.x >= 0 && !reverse_animations || this.transform.localScale.x <= 0 && reverse_animations)
            {
                drop_offset = 0 - drop_offset;
            }
            drop_pos.x = drop_offset + this.transform.position.x;
            if (this.name.Contains("foxfire"))
            {
                drop_pos.x = this.transform.position.x;
            }
            drop_pos.y = drop_pos.y + 0.5f;
            if (is_boss)
            {
                StartCoroutine_Auto(DoBossDrop(drop_type, drop_pos));
            }
            else if (pickups != null)
            {
                if (drop_type == "coin")
                {
                    // A coin drops only if a roll in [0,1] is at most coin_drop_odds. With odds of
                    // 0.3 that is about a 30% chance. Other drop types always drop.
                    if (!(UnityEngine.Random.RandomRange(0, 1f) > this.coin_drop_odds))
                    {
                        ((Pickups)pickups.GetComponent(typeof(Pickups))).Drop(drop_type, drop_pos, this.coin_drop);
                    }
                }
                else
                {
                    ((Pickups)pickups.GetComponent(typeof(Pickups))).Drop(drop_type, drop_pos, this.coin_drop);
                }
            }
        }
        float which_side = UnityEngine.Random.Range(0, 1f);
        if (!(which_side <= 0.5f))
        {
            UnityEngine.Vector3 side_pos = this.transform.position;
            side_pos.x = UnityEngine.Random.Range(15, 25);
            this.transform.position = side_pos;
        }
        else
        {
            UnityEngine.Vector3 side_pos = this.transform.position;
            side_pos.x = UnityEngine.Random.Range(-8, -18);
            this.transform.position = side_pos;
        }
        // The body ends far off screen at x = -999 with a random low y, and is then made
        // invisible.
        UnityEngine.Vector3 hidden_pos = this.transform.position;
        hidden_pos.x = -999;
        this.transform.position = hidden_pos;
        UnityEngine.Vector3 hidden_pos_low = this.transform.position;
        hidden_pos_low.y = UnityEngine.Random.Range(0, -3);
        this.transform.position = hidden_pos_low;
        this.ForceInvisible();
        if (!is_boss && !isCutsceneCharacter)
        {
            this.transform.gameObject.active = false;
        }
        // Characters marked to restart, and all bosses, wait 2 s before the level moves on.
        // Mansion and Yokai levels stop here.
        if (restart_when_dead || is_boss)
        {
            yield return new UnityEngine.WaitForSeconds(2);
            if (UnityEngine.Application.loadedLevelName.Contains("Mansion") || UnityEngine.Application.loadedLevelName.Contains("Yokai"))
            {
                yield break;
            }
            UnityEngine.GameObject cutscene_go = UnityEngine.GameObject.FindGameObjectWithTag("CutsceneManager");
            if (cutscene_go != null)
            {
                if (UnityEngine.Application.loadedLevelName.Contains("Level 99"))
                {
                    ((CutsceneManager)cutscene_go.GetComponent(typeof(CutsceneManager))).BeginLevel99Ending();
                }
                else
                {
                    ((CutsceneManager)cutscene_go.GetComponent(typeof(CutsceneManager))).BeginNextCutscene(false);
                }
            }
            else
            {
                // With no cutscene manager, the stored progress is reset and the front end is
                // loaded.
                StorageManager.Set("CurrentLevel", string.Empty);
                StorageManager.Set("NumKills", 0);
                StorageManager.Set("CurrentCutscene", 0);
                UnityEngine.Application.LoadLevel("FrontEnd");
            }
        }
    }

    /// <summary>
    /// Drops 15 pickups while a "Pickups" object exists. Each lands within ±2 units of the drop
    /// point on x and y, carries an amount from Random.Range(1, 10), and is followed by a wait of
    /// 0.025–0.1 s.
    /// </summary>
    public virtual IEnumerator DoBossDrop(string in_drop_type, UnityEngine.Vector3 in_drop_pos)
    {
        UnityEngine.MonoBehaviour.print("BOSS DROP");
        UnityEngine.Vector3 temp_drop_pos = in_drop_pos;
        UnityEngine.GameObject pickups = UnityEngine.GameObject.FindWithTag("Pickups");
        int i = 0;
        while (i < 15 && pickups != null)
        {
            temp_drop_pos = in_drop_pos;
            temp_drop_pos.x = temp_drop_pos.x + UnityEngine.Random.RandomRange(-2f, 2f);
            temp_drop_pos.y = temp_drop_pos.y + UnityEngine.Random.RandomRange(-2f, 2f);
            ((Pickups)pickups.GetComponent(typeof(Pickups))).Drop(in_drop_type, temp_drop_pos, UnityEngine.Random.Range(1, 10));
            yield return new UnityEngine.WaitForSeconds(UnityEngine.Random.RandomRange(0.025f, 0.1f));
            i++;
        }
    }

    /// <summary>
    /// Hides the mesh for 0.02 s, then shows it for death_blink seconds, with each visible gap 0.75
    /// times the last. Starting at 0.15 s, the tenth gap is about 0.0113 s and the next would be
    /// about 0.0084 s, below 0.01, so ten blinks run. The animation then stops and the mesh stays
    /// hidden.
    /// </summary>
    public virtual IEnumerator DoBlink()
    {
        float death_blink = 0.15f;
        this.not_blinking = false;
        UnityEngine.GameObject mesh = this.transform.Find("unifiedMesh").gameObject;
        while (death_blink > 0.01f)
        {
            mesh.renderer.enabled = false;
            yield return new UnityEngine.WaitForSeconds(0.02f);
            mesh.renderer.enabled = true;
            yield return new UnityEngine.WaitForSeconds(death_blink);
            death_blink = death_blink * 0.75f;
        }
        this.transform.animation.Stop();
        mesh.renderer.enabled = false;
    }

    /// <summary>
    /// Only pausing stops the animation. Unpausing does not restart it here.
    /// </summary>
    public virtual void HandlePauseAnims(bool paused)
    {
        if (paused)
        {
            this.transform.animation.Stop();
        }
    }

    /// <summary>
    /// Ronin blocks when Random.Range(1, 5) returns 1, one value of 1 to 4, so a hit lands 3 times
    /// in 4. On a block the "block" animation plays. shadowdemon-1 is never hit, and others are not
    /// hit while bossTakingOver is set.
    /// </summary>
    public override bool IsHit()
    {
        int hit;
        if (this.name == "ronin" || this.name == "ronin_1")
        {
            int rand = UnityEngine.Random.Range(1, 5);
            UnityEngine.MonoBehaviour.print(Boo.Lang.Runtime.RuntimeServices.op_Addition("didBlock is: ", rand));
            if (rand > 1)
            {
                hit = 1;
            }
            else
            {
                myTransform.animation.Play("block");
                anm = "block";
                hit = 0;
            }
        }
        else if (this.name == "shadowdemon-1")
        {
            hit = 0;
        }
        else
        {
            if (bossTakingOver)
            {
                hit = 0;
            }
            else
            {
                hit = 1;
            }
        }
        return hit != 0;
    }

    /// <summary>
    /// Tells the target's PlayerAttack and PlayerMovement to stop being dragged by this character,
    /// then flinches. The target must carry both components. anm records the name of the animation
    /// being played.
    /// </summary>
    public virtual void DisableDrag()
    {
        PlayerAttack player_attack = (PlayerAttack)target.gameObject.GetComponent(typeof(PlayerAttack));
        player_attack.GetDragged(this.gameObject, false);        PlayerMovement player_movement = (PlayerMovement)target.gameObject.GetComponent(typeof(PlayerMovement));
        player_movement.GetDragged(this.gameObject.transform.position, false);
        this.transform.animation.Play("flinch");
        anm = "flinch";
    }

    /// <summary>
    /// Prepares a pooled or spawned enemy: it skips reaching its first spot, starts triggered, and
    /// has already_dead cleared so DoDeath will run again. Its mesh is also shown again, after
    /// DoBlink and ForceInvisible hid it.
    /// </summary>
    public virtual void IAmSpawned()
    {
        this.isSpawnedEnemy = true;
        this.reached_first_spot = true;
        this.is_triggered = true;
        already_dead = false;
        UnityEngine.GameObject meshMaster = this.transform.Find("unifiedMesh").gameObject;
        meshMaster.renderer.enabled = true;
    }
}
