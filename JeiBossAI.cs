/*
 * Drives a boss enemy that reuses the shared follow-and-attack fields of AIFollow and adds
 * wave-specific behaviour: leaping back in wave 1, a blocking branch in wave 2, and spawning
 * helper enemies in wave 3. Start loads the four helper prefabs into spawnEnemyArray for wave 3
 * and then runs the base start-up coroutine. tmp is the main decision routine: an entrance walk,
 * camera zoom, spawn checks, leap movement, then the attacking, retreating and flanking movement
 * states, attack selection, projectiles and animation playback. SpawnEnemies and SpawnedEnemyDead
 * share survivingSpawnEnemies and lastSpawnFallen, which together gate when the next group of
 * helpers appears.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class JeiBossAI : AIFollow
{
    /// <summary>
    /// Selects the boss's phase: 1 enables the leap-back reaction, 2 takes the first branch of
    /// IsHit, and 3 enables helper spawning.
    /// </summary>
    public int wave = default(int);
    /// <summary>
    /// True while the leapback animation carries the boss toward leapTarget. While it is set, the
    /// normal movement states are skipped.
    /// </summary>
    public bool isLeaping = false;
    public bool isDashing = false;
    /// <summary>
    /// World position the current leap lerps toward. It is set when a leap starts, 6 units to one
    /// side of the player.
    /// </summary>
    public Vector3 leapTarget = new Vector3(0,0,0);
    /// <summary>
    /// Holds the helper objects in slot order 0 to 3. It is only filled for wave 3, and its indices
    /// pair with spawnPoints in SpawnEnemies.
    /// </summary>
    public Array spawnEnemyArray = new Array();
    public GameObject spawnEnemy1 = null;
    public GameObject spawnEnemy2 = null;
    public GameObject spawnEnemy3 = null;
    public GameObject spawnEnemy4 = null;
    public int spawnEnemyMax = 4;
    /// <summary>
    /// Count of helpers placed by SpawnEnemies that have not yet reported back through
    /// SpawnedEnemyDead. A new group can only spawn while it is zero.
    /// </summary>
    private int survivingSpawnEnemies = new int();
    /// <summary>
    /// Seconds that must pass after the last helper falls before the next group may spawn.
    /// </summary>
    public int spawnTimer = 3;
    /// <summary>
    /// Time.time at which a helper last died. Zero means none has died yet, which lets the first
    /// group spawn without waiting.
    /// </summary>
    private float lastSpawnFallen = new float();
    public Vector3[] spawnPoints = null;
    /// <summary>
    /// Holds a Time.time value, not a duration. A leap is allowed only once Time.time passes it,
    /// and each leap pushes it 1.5 seconds ahead.
    /// </summary>
    public float leapTimer = 1.5f;

    /// <summary>
    /// Fills the helper array before the base start-up runs, so the lists are ready when the AI
    /// first acts. The base coroutine is started separately, so this method itself yields nothing.
    /// </summary>
    public override IEnumerator Start()
    {
        if(wave == 3)
        {
            spawnEnemyArray.Add(spawnEnemy1);
            spawnEnemyArray.Add(spawnEnemy2);
            spawnEnemyArray.Add(spawnEnemy3);
            spawnEnemyArray.Add(spawnEnemy4);
        }
        StartCoroutine(base.Start());
        return UnityRuntimeServices.EmptyEnumerator;
    }

    /// <summary>
    /// Makes one decision step per call. Movement is scaled by delta time, so each call advances
    /// the boss by one frame's worth. Several branches return early, leaving later steps such as
    /// animation playback for the next call.
    /// </summary>
    public virtual void tmp()
    {
        // retreatSide stays 1 unless the boss is left of the player, where it becomes 0. It then
        // picks which side a melee retreat lands on.
        int retreatSide = 1;


        // Does nothing while the boss is dying, knocked down, flinching from a hit, or while an
        // enemy-side character is held back until the player has at least enemy_count kills.
        if(anm == death_anim || (is_enemy && player.num_kills < enemy_count) || anm == knockdown_anim || already_dead || anm == hit_anim)
            return;

        // The player is looked up by tag on every call. Clearing following_player keeps the
        // companion-only flanking path off for the boss.
        target_go = GameObject.FindWithTag("Player");
        target = target_go.transform;
        following_player = false;

        float targetDist = Vector3.Distance(transform.position, target.position);

        if(!isCutsceneCharacter)
        {
            // Entrance trigger for a normal enemy: it starts walking once the player is within 9
            // units horizontally.
            if(!is_active && !isOppositeEnemy && !is_triggered && !reached_first_spot)
                if(Mathf.Abs(transform.position.x - target.position.x) < 9.0f)
                {
                    is_triggered = true;
                    transform.animation.Play(walk_anim);
                }

            // An opposite-side enemy triggers only after the player is more than 9 units to its
            // right. The first time, it is lifted 100 units in y.
            if(!is_active && isOppositeEnemy && !is_triggered && !reached_first_spot)
                if(target.position.x - transform.position.x > 9.0f)
                {
                    if(isOppositeEnemy && !did_opposite_enemy)
                    {
                        Vector3 raisedPosition = transform.position;
                        raisedPosition.y = raisedPosition.y + 100;
                        transform.position = raisedPosition;
                        did_opposite_enemy = true;
                    }

                    is_triggered = true;
                    transform.animation.Play(walk_anim);
                }

            // The entrance walk always moves left by first_speed * smoothDeltaTime * 100 until
            // within 0.1 of first_spot. Until that spot is reached, the call returns before any AI
            // below runs.
            if(Mathf.Abs(transform.position.x - first_spot) > 0.1f && !reached_first_spot && is_triggered)
            {
                Vector3 approachPosition = transform.position;
                approachPosition.x = approachPosition.x - first_speed * (Time.smoothDeltaTime * 100);
                transform.position = approachPosition;
                return;
            }
            else if(Mathf.Abs(transform.position.x - first_spot) <= 0.1f && is_triggered)
                reached_first_spot = true;
            else if(!reached_first_spot)
                return;
        }

        // An inactive melee boss stays dormant while the player is more than 10 units away. Once
        // past this check it stays active.
        if(!is_active && targetDist > 10.0f && is_melee)
            return;

        is_active = true;

        // Tracks the two smallest player distances among tagged entries in enemies. Untagged
        // entries are ignored, and 99999 acts as "none yet".
        if(!is_companion)
        {
            float closest_enemy_dist = 99999;
            float second_closest_enemy_dist = 99999;

            foreach(GameObject enemy in enemies)
            {
                if(enemy.transform.tag == "Untagged")
                    continue;

                float enemy_dist = Vector3.Distance(enemy.transform.position, target.position);

                if(enemy_dist < closest_enemy_dist)
                {
                    float previous_closest = closest_enemy_dist;
                    closest_enemy_dist = enemy_dist;
                    second_closest_enemy_dist = previous_closest;
                }
                else if(enemy_dist < second_closest_enemy_dist)
                    second_closest_enemy_dist = enemy_dist;

                if(closest_enemy_dist > second_closest_enemy_dist)
                {
                    float swap = closest_enemy_dist;
                    closest_enemy_dist = second_closest_enemy_dist;
                    second_closest_enemy_dist = swap;
                }
            }

            // A melee boss waits idle whenever at least two tagged enemies stand closer to the
            // player than it does, which limits how many attackers crowd the player at once.
            if(targetDist > second_closest_enemy_dist && is_melee)
            {
                if(idle_anim != string.Empty)
                    ChangeState(idle_anim);
                return;
            }
        }

        if(is_boss)
        {
            // Bosses ease the orthographic camera toward size 6.25 and show the boss health bar.
            camera_target_zoom = 6.25f;
            uiContainer.bossHealth.active = true;
        }

        if(camera_zoom != camera_target_zoom && is_boss)
        {
            // Closes 4% of the remaining gap per call. For example, from 5.0 toward 6.25 the zoom
            // becomes 5.05, then about 5.0998, approaching the target without overshooting.
            camera_zoom = camera_zoom + (camera_target_zoom - camera_zoom) * 0.04f;
            Camera.main.orthographicSize = camera_zoom;
        }

        // Wave 3 spawns a new group when no helpers are alive and either none has died yet or
        // spawnTimer seconds have passed since the last death. For example, a last death at 20 s
        // with spawnTimer 3 allows a spawn from 23 s.
        if((wave == 3 && lastSpawnFallen == 0 && survivingSpawnEnemies == 0) || (wave == 3 && ((Time.time - lastSpawnFallen) >= spawnTimer && survivingSpawnEnemies == 0)))
        {
            SpawnEnemies();
        }

        if(isLeaping)
        {
            // A leap also ends early if the leapback clip stops playing before the target is
            // reached.
            if(!transform.animation.IsPlaying("leapback"))
                isLeaping = false;

            Vector3 scale = transform.localScale;

            // During a leap, the boss faces the player by setting scale.x to ±45. A sign flip is
            // then applied for rigs whose animations are mirrored.
            if((myTransform.position.x - target.position.x) > 0)
                scale.x = -45;
            else if((myTransform.position.x - target.position.x) < 0)
                scale.x = 45;

            if(reverse_animations)
                scale.x = -scale.x;

            transform.localScale = scale;

            // The leap ends when it is within 0.1 of the target on both x and y. Because the lerp
            // covers only a fraction of the gap each call, it would otherwise creep toward the
            // target without ever quite arriving.
            if((Mathf.Abs(myTransform.position.x - leapTarget.x) < 0.1f) && (Mathf.Abs(myTransform.position.y - leapTarget.y) < 0.1f))
            {
                isLeaping = false;
                state = "idle";
                return;
            }

            // Moves the fraction deltaTime * 3 of the remaining distance each call. At 60 fps that
            // is about 5% per frame, so the leap starts fast and slows near the end.
            myTransform.position = Vector3.Lerp(myTransform.position, leapTarget, Time.deltaTime * 3);
        }
        else
        {
            Vector3 direct = new Vector3();

            if((myTransform.position.x - target.position.x) < 0)
                retreatSide = 0;

            if(is_companion && following_player)
                state = "flanking";

            if(state == "attacking" && !isLeaping)
            {
                // A zero new_position acts as "no retreat point chosen". Melee bosses always chase
                // the player directly. A ranged boss aims for a spot attack_distance - 1 away from
                // itself, on the side away from the player.
                if(is_melee || (new_position.x == 0 && new_position.y == 0))
                {
                    direct = target.position - myTransform.position;
                    target_position = target.position;

                    if(!is_melee && !is_companion)
                        if(target.position.x < myTransform.position.x)
                            target_position.x = myTransform.position.x + (attack_distance - 1);
                        else
                            target_position.x = myTransform.position.x - (attack_distance - 1);
                }
            }
            else if(state == "retreating" && !isLeaping)
            {
                // A retreat point is chosen once and then kept until new_position is cleared back
                // to zero.
                if(new_position.x == 0 && new_position.y == 0)
                {
                    new_position = target.position;

                    // Melee retreats land 8 units from the player, on the side given by
                    // retreatSide. Ranged retreats use integer offsets: 8 + Random.Range(-3, 2)
                    // gives 5 to 9 units, and 8 + Random.Range(-2, 3) gives 6 to 10 units.
                    if(is_melee)
                        if(retreatSide == 0)
                            new_position.x = new_position.x + 8;
                        else
                            new_position.x = new_position.x - 8;
                    else
                        if(target.position.x < myTransform.position.x)
                            new_position.x = new_position.x + (8 + Random.Range(-3, 2));
                        else
                            new_position.x = new_position.x - (8 + Random.Range(-2, 3));

                    // The integer Random.Range(-3, 3) gives a vertical offset from -3 to 2.
                    new_position.y = new_position.y + Random.Range(-3, 3);
                }

                direct = new_position - myTransform.position;
                target_position = new_position;
            }
            else if(state == "flanking" && !isLeaping)
            {
                // Flanking targets a point 8 units from the player, on the side opposite the way
                // the player's scale says it faces.
                direct = target.position - myTransform.position;
                new_position = target.position;

                if(target.localScale.x < 0)
                    new_position.x = new_position.x + 8.0f;
                else
                    new_position.x = new_position.x - 8.0f;

                target_position = new_position;
                direct = new_position - myTransform.position;
            }

            GameObject mainCamera = GameObject.FindWithTag("MainCamera");
            // Gets the world-space corners of the main camera's view. The target x is then held
            // within 2 units beyond the left and right edges.
            Vector3 min = mainCamera.camera.ViewportToWorldPoint(new Vector3(0, 0, mainCamera.camera.nearClipPlane));
            Vector3 max = mainCamera.camera.ViewportToWorldPoint(new Vector3(1, 1, mainCamera.camera.nearClipPlane));

            bool clamp = false;

            if(target_position.x > max.x + 2)
            {
                target_position.x = max.x + 2;
                clamp = true;
            }
            else if(target_position.x < min.x - 2)
            {
                target_position.x = min.x - 2;
                clamp = true;
            }

            // If a retreat point had to be pulled back on screen, the boss switches to flanking
            // and clears new_position, so a new point is picked next time.
            if(clamp && state == "retreating")
            {
                state = "flanking";
                new_position.x = 0;
                new_position.y = 0;
            }

            // Reaching within 1 unit of the target switches back to attacking. For a ranged boss
            // this only happens once its hit_speed cooldown has passed.
            if(Vector3.Distance(target_position, myTransform.position) < 1 && !following_player)
            {
                if(is_melee || (!is_melee && Time.time - last_hit_time > hit_speed))
                {
                    state = "attacking";
                    new_position.x = 0;
                    new_position.y = 0;
                }
            }

            direct = Vector3.Normalize(direct);

            float targetLimitedDist = Vector2.Distance(new Vector2(myTransform.position.x, myTransform.position.y), new Vector2(target_position.x, target_position.y));
            float actualTargetDist = targetLimitedDist;

            // Targets more than 30 units away (measured in x and y only) stop the step here,
            // before any attack or animation handling.
            if(targetLimitedDist > 30)
                return;

            float vertical_dist = Mathf.Abs(myTransform.position.y - target_position.y);

            // The capped distance is only used for the melee "< 5" hit check. actualTargetDist
            // keeps the real value for the attack range tests.
            if(targetLimitedDist > 10)
                targetLimitedDist = 10;

            Vector3 unscaledDirect = direct;
            // The speed is walk_speed * 5 per second along the normalised direction. unscaledDirect
            // keeps the unscaled direction for the vertical sidestep below.
            direct.x = direct.x * Time.smoothDeltaTime * walk_speed * 5;
            direct.y = direct.y * Time.smoothDeltaTime * walk_speed * 5;

            bool moved = false;

            // Moves only when more than 2 units off in x or 0.4 in y. This dead zone stops the
            // boss from jittering once it is in position.
            if(Mathf.Abs(myTransform.position.x - target_position.x) > 2 || Mathf.Abs(myTransform.position.y - target_position.y) > 0.4f)
            {
                Vector3 nextPosition = new Vector3(transform.position.x + direct.x, transform.position.y + direct.y, transform.position.z);

                // A ranged attacker already closer in x than attack_distance - 1 sidesteps
                // vertically toward the target's row at full walk speed instead of moving
                // horizontally.
                if(!is_melee && state == "attacking")
                    if(Mathf.Abs(target.position.x - transform.position.x) < (attack_distance - 1))
                    {
                        if(unscaledDirect.y < 0)
                            nextPosition.y = transform.position.y - Time.smoothDeltaTime * walk_speed * 5;
                        else
                            nextPosition.y = transform.position.y + Time.smoothDeltaTime * walk_speed * 5;
                        nextPosition.x = transform.position.x;
                    }

                if(Mathf.Abs(myTransform.position.x - target_position.x) < 2)
                    nextPosition.x = transform.position.x;

                // While not swooping, the sign of localScale.x is flipped to face the direction of
                // travel, then inverted again for rigs with mirrored animations.
                if(flying_state != "swooping")
                {
                    Vector3 scale = transform.localScale;

                    if(direct.x < 0)
                    {
                        if(transform.localScale.x > 0)
                            scale.x = -transform.localScale.x;
                    }
                    else if(direct.x > 0)
                    {
                        if(transform.localScale.x < 0)
                            scale.x = -transform.localScale.x;
                    }

                    if(reverse_animations)
                        scale.x = -scale.x;
                    transform.localScale = scale;
                }

                // Position changes only when no attack, hit, knockdown or death clip is playing.
                // moved records this for the idle/walk choice further down.
                if(!transform.animation.IsPlaying(attack_anim) && !transform.animation.IsPlaying(hit_anim) && !transform.animation.IsPlaying(knockdown_anim) && !transform.animation.IsPlaying(death_anim))
                {
                    transform.position = nextPosition;
                    moved = true;
                }
            }

            // When the player is being hit by a melee boss, the boss picks a new movement state.
            if(player.being_hit == true && is_melee == true && !isLeaping)
            {
                if(wave == 1)
                {
                    // Wave 1 splits a roll from 0 to 1 as follows: below 0.3 flanks, 0.3 to 0.6
                    // retreats, and the remaining 40% leaps back if the cooldown allows, otherwise
                    // it flanks.
                    float chance = Random.Range(0.0f, 1.0f);

                    if(chance < 0.3f)
                        state = "flanking";
                    else if(chance >= 0.3f && chance < 0.6f)
                        state = "retreating";
                    else
                    {
                        if(Time.time > leapTimer)
                        {
                            //Leapback
                            isLeaping = true;
                            transform.animation.Play("leapback");

                            //Get directions and calculate where it needs to land
                            direct = target.position - myTransform.position;
                            new_position = target.position;

                            // The landing spot is 6 units from the player, on the side opposite
                            // the player's facing.
                            if(target.localScale.x < 0)
                                new_position.x = new_position.x + 6.0f;
                            else
                                new_position.x = new_position.x - 6.0f;

                            target_position = new_position;
                            direct = new_position - myTransform.position;

                            leapTarget = new_position;
                            leapTimer = Time.time + 1.5f;

                            // Returning here skips the rest of this call, so the leapback clip
                            // started above is not replaced by the usual animation play at the
                            // end.
                            return;
                        }
                        else
                        {
                            state = "flanking";
                        }

                    }

                    frame_count = 0;
                }
                else
                {
                    // In other waves, the player being hit sends the boss to flank or retreat with
                    // even odds.
                    float chance = Random.Range(0.0f, 1.0f);

                    if(chance < 0.5f)
                        state = "flanking";
                    else
                        state = "retreating";
                }
            }

            // After more than 30 calls in a flank or retreat, the boss returns to attacking,
            // provided a ranged boss's cooldown has passed. The counter then resets.
            frame_count++;

            if(frame_count > 30 && !following_player)
            {
                if(is_melee || (!is_melee && Time.time - last_hit_time > hit_speed))
                    state = "attacking";
                frame_count = 0;
            }

            // Holds the hit clip at 0.1 seconds for as long as anm stays on the hit animation.
            if(anm == hit_anim && transform.animation[hit_anim].time >= 0.1f)
                transform.animation[hit_anim].time = 0.1f;

            // Attacks need the player inside attack_distance, no hit already registered, and the
            // boss neither dying, knocked down, following nor leaping.
            if(actualTargetDist < attack_distance && !alreadyHit && anm != death_anim && anm != knockdown_anim && !following_player && !isLeaping)
            {
                // A new attack also needs the boss to be attacking rather than flanking or
                // retreating, the hit_speed cooldown to have passed, and the player to be within
                // 0.4 vertically.
                if(state != "flanking" && state != "retreating" && ((Time.time - last_hit_time) > hit_speed) && vertical_dist < 0.4f)
                {
                    bool canAttack = true;

                    // A ranged boss will not fire when closer than attack_distance - 2.
                    if(!is_melee && actualTargetDist < (attack_distance - 2))
                        canAttack = false;

                    // While the player plays any listed attack clip, the boss holds back 90% of
                    // the time. Random.Range(0, 20) returns 0 to 19, and only 0 and 1 let it
                    // attack.
                    if(target.animation.IsPlaying("lightAttack") || target.animation.IsPlaying("heavyAttack") || target.animation.IsPlaying("LLLcombo") || target.animation.IsPlaying("doubleHit") || target.animation.IsPlaying("chopThrust") || target.animation.IsPlaying("leapingUppercut") || target.animation.IsPlaying("doubleSlash") || target.animation.IsPlaying("overheadChop") || target.animation.IsPlaying("tripleThreat") || target.animation.IsPlaying("chopThrustHack") || target.animation.IsPlaying("spinJump") || target.animation.IsPlaying("jumpingAttack") || target.animation.IsPlaying("shootArrowStraight") || target.animation.IsPlaying("shootArrowUp"))
                        if(Random.Range(0, 20) > 1)
                            canAttack = false;

                    // A melee boss within 5 units registers its hit on the player while any
                    // attack1 to attack6 clip is between 10% and 35% of its length.
                    if(is_melee && (targetLimitedDist < 5) && (Time.time - last_hit_time > hit_speed))
                        if((transform.animation.IsPlaying("attack1") && transform.animation["attack1"].normalizedTime >= 0.1f && transform.animation["attack1"].normalizedTime <= 0.35f) || (transform.animation.IsPlaying("attack2") && transform.animation["attack2"].normalizedTime >= 0.1f && transform.animation["attack2"].normalizedTime <= 0.35f) || (transform.animation.IsPlaying("attack3") && transform.animation["attack3"].normalizedTime >= 0.1f && transform.animation["attack3"].normalizedTime <= 0.35f) || (transform.animation.IsPlaying("attack4") && transform.animation["attack4"].normalizedTime >= 0.1f && transform.animation["attack4"].normalizedTime <= 0.35f) || (transform.animation.IsPlaying("attack5") && transform.animation["attack5"].normalizedTime >= 0.1f && transform.animation["attack5"].normalizedTime <= 0.35f) || (transform.animation.IsPlaying("attack6") && transform.animation["attack6"].normalizedTime >= 0.1f && transform.animation["attack6"].normalizedTime <= 0.35f))
                            DoPlayerHit();

                    // A new attack starts only when no attack or leapback clip is still running,
                    // so attacks do not restart mid-swing.
                    if(canAttack && !transform.animation.IsPlaying("attack1") && !transform.animation.IsPlaying("attack2") && !transform.animation.IsPlaying("attack3") && !transform.animation.IsPlaying("attack4") && !transform.animation.IsPlaying("attack5") && !transform.animation.IsPlaying("attack6") && !transform.animation.IsPlaying("leapback"))
                    {
                        if(is_melee)
                        {
                            // This concatenation always yields "attack1".
                            anm = "attack" + 1;
                        }
                        else
                            if(transform.name == "neko_1" || transform.name == "nekoboss")
                                anm = "attack4";
                            else if(transform.name == "ronin_1" && dragging == true)
                                anm = "attack4";
                            else
                                anm = "attack1";

                        attack_anim = anm;
                        attack_counter++;

                        // Every third attack plays the battle cry if one is assigned, for example
                        // on counts 3, 6 and 9.
                        if(attack_counter > 0 && attack_counter % 3 == 0 && battle_cry != null)
                            sfx.PlayOneShot(battle_cry);
                    }
                }

                if(is_melee || (!is_melee && Time.time - last_hit_time > hit_speed))
                {
                    state = "attacking";
                    new_position.x = 0;
                    new_position.y = 0;
                }
            }
            else if(anm != death_anim && anm != hit_anim && anm != knockdown_anim && !transform.animation.IsPlaying("attack1") && !transform.animation.IsPlaying("attack2") && !transform.animation.IsPlaying("attack3") && !transform.animation.IsPlaying("attack4") && !transform.animation.IsPlaying("attack5") && !transform.animation.IsPlaying("attack6") && !transform.animation.IsPlaying("leapback"))
                if(!moved && idle_anim != string.Empty)
                    anm = idle_anim;
                else
                    anm = walk_anim;

            // A ranged boss that is off the player's row by more than 0.4, with its cooldown
            // passed and no attack playing, walks back into the attacking state to line up.
            if(!is_melee && vertical_dist > 0.4f && Time.time - last_hit_time > hit_speed && !transform.animation.IsPlaying("attack1") && !transform.animation.IsPlaying("attack2") && !transform.animation.IsPlaying("attack3") && !transform.animation.IsPlaying("attack4") && !transform.animation.IsPlaying("attack5") && !transform.animation.IsPlaying("attack6") && !transform.animation.IsPlaying("leapback"))
            {
                anm = walk_anim;
                state = "attacking";
                new_position.x = 0;
                new_position.y = 0;
            }

            // Projectiles are released in the 45% to 50% window of the throw animation. Setting
            // last_hit_time right after starts a ranged thrower's cooldown, so one throw does not
            // release twice.
            if((is_melee || Time.time - last_hit_time > hit_speed) && ((!is_melee && transform.animation["attack1"].normalizedTime > 0.45f && transform.animation["attack1"].normalizedTime < 0.5f) || ((transform.name == "neko_1" && transform.animation["attack4"].normalizedTime > 0.45f && transform.animation["attack4"].normalizedTime < 0.5f) || (transform.name == "nekoboss" && transform.animation["attack4"].normalizedTime > 0.45f && transform.animation["attack4"].normalizedTime < 0.5f))))
            {
                // Named star throwers launch from 3 units above themselves with speed ±0.35, which
                // sets direction by facing. When facing left, the spawn point also shifts 3 units
                // left.
                if(transform.name == "neko_1" || transform.name == "nekoboss")
                {
                    Vector3 starPosition = throwing_star.transform.position;
                    starPosition.x = transform.position.x;
                    starPosition.y = transform.position.y + 3;
                    throwing_star.transform.position = starPosition;
                    throwing_star_code.is_attacking = true;

                    if(transform.localScale.x < 0)
                    {
                        throwing_star_code.speed = -0.35f;

                        starPosition.x = starPosition.x - 3;
                        throwing_star.transform.position = starPosition;
                    }
                    else
                        throwing_star_code.speed = 0.35f;
                }
                else
                {
                    // Other ranged bosses fire the arrow the same way, at speed ±0.5 and flagged
                    // as aimed at the player.
                    Vector3 arrowPosition = arrow.transform.position;
                    arrowPosition.x = transform.position.x;
                    arrowPosition.y = transform.position.y + 3;
                    arrow.transform.position = arrowPosition;
                    arrow_code.is_attacking = true;
                    arrow_code.attacking_player = true;

                    if(transform.localScale.x < 0)
                    {
                        arrow_code.speed = -0.5f;

                        arrowPosition.x = arrowPosition.x - 3;
                        arrow.transform.position = arrowPosition;
                    }
                    else
                        arrow_code.speed = 0.5f;
                }
                if(attack_sound != null)
                    sfx.PlayOneShot(attack_sound);

                last_hit_time = Time.time;
            }
            // On arriving within 2 units of a flank or retreat point in both x and y, the boss
            // idles and turns to face the player.
            if(state == "flanking" || state == "retreating")
                if(Mathf.Abs(target_position.x - myTransform.position.x) <= 2)
                    if(Mathf.Abs(target_position.y - myTransform.position.y) <= 2)
                    {
                        anm = idle_anim;
                        Vector3 scale = transform.localScale;

                        if(target.position.x < myTransform.position.x)
                        {
                            if(transform.localScale.x > 0)
                                scale.x = -transform.localScale.x;
                        }
                        else if(target.position.x > myTransform.position.x)
                            if(transform.localScale.x < 0)
                                scale.x = -transform.localScale.x;

                        if(reverse_animations)
                            scale.x = -scale.x;
                        transform.localScale = scale;
                    }

            // "block" is only a marker set by IsHit after it has already played a block clip, so
            // playing anm here would cut that clip off.
            if(anm != "block")
                transform.animation.Play(anm);
            prev_y_offset = y_offset;

            // The alternate attack sound plays during the 30% to 35% part of that clip, but only
            // if the audio source is not already busy.
            if(alternate_attack != string.Empty && transform.animation.IsPlaying(alternate_attack) && transform.animation[alternate_attack].normalizedTime > 0.3f && transform.animation[alternate_attack].normalizedTime < 0.35f)
                if(!sfx.isPlaying)
                {
                    sfx.clip = alternate_attack_sound;
                    sfx.loop = false;
                    sfx.Play();
                }


            // Shakes the camera at fixed moments, such as 50% to 55% of certain attack clips or
            // 85% to 90% of fallDown, for the characters named here.
            if((transform.name == "banditthug_1" || transform.name == "banditthug_2" || transform.name == "banditthug_3" || transform.name == "armoredbandit_2" || transform.name == "neko_2") && (transform.animation.IsPlaying("attack2") && transform.animation["attack2"].normalizedTime > 0.5f && transform.animation["attack2"].normalizedTime < 0.55f) || (transform.name == "armoredbandit_2" && transform.animation.IsPlaying("attack1") && transform.animation["attack1"].normalizedTime > 0.5f && transform.animation["attack1"].normalizedTime < 0.55f) || ((transform.name == "banditthug_1" || transform.name == "banditthug_2" || transform.name == "banditthug_3" || transform.name == "armoredbandit_2" || transform.name == "obakemono") && (transform.animation.IsPlaying("fallDown") && transform.animation["fallDown"].normalizedTime > 0.85f && transform.animation["fallDown"].normalizedTime < 0.9f) || (transform.name == "obakemono" && transform.animation.IsPlaying("attack1") && transform.animation["attack1"].normalizedTime > 0.5f && transform.animation["attack1"].normalizedTime < 0.55f) || (transform.name == "obakemono_2" && transform.animation.IsPlaying("attack2") && transform.animation["attack2"].normalizedTime > 0.5f && transform.animation["attack2"].normalizedTime < 0.55f)))
                camera_script.DoShake();

            if(didhit == true)
            {
                // didhit is cleared once no attack clip plays. While it is set, DoTiming runs on
                // every call.
                if(!transform.animation.IsPlaying("attack1") && !transform.animation.IsPlaying("attack2") && !transform.animation.IsPlaying("attack3") && !transform.animation.IsPlaying("attack4") && !transform.animation.IsPlaying("attack5") && !transform.animation.IsPlaying("attack6"))
                    didhit = false;

                print("H");
                DoTiming();
            }
        }
    }

    /// <summary>
    /// Reports whether an incoming hit lands. Returning true counts the hit. A false return plays a
    /// block clip, sets anm to "block" and, outside wave 2, also cancels a leap in progress.
    /// </summary>
    public override bool IsHit()
    {
        int blockChance = 100;
        if(wave == 2)
        {
            if(blockChance > 3)
            {
                return true;
            }
            else
            {
                int randBlock = Random.Range(1, 2);

                if(randBlock > 1)
                    myTransform.animation.Play("block1");
                else
                    myTransform.animation.Play("block2");

                anm = "block";
                return false;
            }
        }
        else
        {
            if(blockChance > 1)
            {
                return true;
            }
            else
            {
                int randBlock = Random.Range(1, 2);

                if(randBlock > 1)
                    myTransform.animation.Play("block1");
                else
                    myTransform.animation.Play("block2");

                anm = "block";
                isLeaping = false;

                return false;
            }
        }
    }

    /// <summary>
    /// Places helper slots 0 to amount at the matching spawnPoints and resets them as live, active
    /// enemies. With spawnEnemyMax 4, Random.Range(2, 4) gives 2 or 3, so 3 or 4 helpers appear.
    /// Each one adds to survivingSpawnEnemies before IAmSpawned is called on it.
    /// </summary>
    private void SpawnEnemies()
    {
        int amount = Random.Range(2, spawnEnemyMax);
        for(int i = 0; i <= amount; i++)
        {
            int randEnemy = Random.Range(1, 10);

            GameObject go = null;
            AIFollow ai = null;

            go = (GameObject)spawnEnemyArray[i];
            go.transform.position = spawnPoints[i];
            ai = go.GetComponent<AIFollow>();
            ai.is_active = true;
            ai.hits = 0;
            ai.already_dead = false;
            survivingSpawnEnemies++;
            ai.IAmSpawned();
        }
    }

    /// <summary>
    /// Bookkeeping for one fallen helper. The lowered count and the timestamp are what the wave 3
    /// spawn check in tmp reads to decide when spawnTimer has elapsed.
    /// </summary>
    public virtual void SpawnedEnemyDead()
    {
        survivingSpawnEnemies--;
        lastSpawnFallen = Time.time;
    }
}
