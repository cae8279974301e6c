/*
 * Runs an enemy's or boss's death and the neko boss's teleport as Boo generator state machines,
 * each of which Unity steps as a coroutine. Each Enumerator stores the AIFollow it acts on in
 * self, and any values it needs across yields in fields. MoveNext switches on _state. Yield(n,
 * value) records the next state and returns the wait to Unity, and YieldDefault(1) moves it to the
 * terminal state 1. The death sequence marks the object dead and plays its animation. It starts
 * the death bubble, drops pickups (the boss drop runs as its own coroutine), then hides the object
 * and may advance to a cutscene or return to the front end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Random = UnityEngine.Random;

public partial class AIFollow : InteractiveObject
{
    internal sealed partial class NekoBossTeleportGenerator : GenericGenerator<YieldInstruction>
    {
        /// <summary>
        /// Teleports the neko boss beside the player. It plays the teleport clip forward, hides the
        /// mesh, moves and turns the boss, then plays the clip in reverse to reappear.
        /// bossTakingOver stays true from the first step until the last.
        /// </summary>
        [Serializable]
        internal sealed class Enumerator : GenericGeneratorEnumerator<YieldInstruction>, IEnumerator
        {
            /// <summary>
            /// Kept from state 2 so that state 3 can re-enable the same renderer it hid.
            /// </summary>
            internal GameObject mesh;
            internal Transform player;
            /// <summary>
            /// The player's position shifted 3 units along x, toward the side the player is facing
            /// away from.
            /// </summary>
            internal Vector3 target;
            internal Vector3 positionX;
            internal Vector3 positionY;
            internal Vector3 scale;
            internal AIFollow self;

            public Enumerator(AIFollow self_)
            {
                self = self_;
            }

            /// <summary>
            /// States run default → 2 → 3 → 4 → 5, and each step waits on the yielded instruction
            /// before the next starts.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    default:
                        self.bossTakingOver = true;
                        // Resetting time and speed lets this run play forward from the start even
                        // after a previous reversed run.
                        self.transform.animation["teleport"].wrapMode = WrapMode.Once;
                        self.transform.animation["teleport"].time = 0f;
                        self.transform.animation["teleport"].speed = 1f;
                        self.transform.animation.Play("teleport");
                        self.sfx.PlayOneShot(self.splash_sound);
                        self.specialFXManager.StartFX("CFXM_CircularLightWall_MOD");
                        // Waits exactly one clip length, so the mesh is hidden only after the
                        // forward animation finishes.
                        return Yield(2, new WaitForSeconds(self.transform.animation["teleport"].length));
                    case 2:
                        mesh = self.transform.Find("unifiedMesh").gameObject;
                        mesh.renderer.enabled = false;
                        self.specialFXManager.StartFX("CFXM_ElectricityBall_MOD");
                        self.specialFXManager.StartFX("CFXM_ElectricityBolt_MOD");
                        self.specialFXManager.StartFX("CFXM_Flash_MOD");
                        // The boss stays invisible for 1.8 seconds while the electricity effects
                        // play.
                        return Yield(3, new WaitForSeconds(1.8f));
                    case 3:
                        player = GameObject.FindWithTag("Player").transform;
                        target = player.position;
                        // Player facing left (scale.x = -1) at x = 10 gives target.x = 13. Facing
                        // right (scale.x = 1) gives target.x = 7.
                        if (player.localScale.x < 0)
                        {
                            target.x = target.x + 3f;
                        }
                        else
                        {
                            target.x = target.x - 3f;
                        }
                        // Position is changed one axis at a time. x and y are copied from the
                        // target and z is kept.
                        positionX = self.transform.position;
                        positionX.x = target.x;
                        self.transform.position = positionX;
                        positionY = self.transform.position;
                        positionY.y = target.y;
                        self.transform.position = positionY;
                        scale = self.transform.localScale;
                        // Mirrors the player's facing. For player scale.x = -1 the boss gets 1, so
                        // the two face each other across the 3-unit gap.
                        scale.x = (0 - player.localScale.x);
                        self.transform.localScale = scale;
                        mesh.renderer.enabled = true;
                        // A one-frame wait lets the new position and visible mesh apply before the
                        // reappear animation starts.
                        return Yield(4, new WaitForEndOfFrame());
                    case 4:
                        self.sfx.PlayOneShot(self.splash_sound);
                        self.specialFXManager.StartFX("CFXM_CircularLightWall_MOD");
                        // Starting at the clip's end with speed -1 plays the teleport backwards,
                        // which reverses the vanish.
                        self.transform.animation["teleport"].time = self.transform.animation["teleport"].length;
                        self.transform.animation["teleport"].speed = -1f;
                        self.transform.animation.Play("teleport");
                        return Yield(5, new WaitForSeconds(self.transform.animation["teleport"].length));
                    case 5:
                        self.specialFXManager.StartFX("CFXM_ElectricityBall_MOD");
                        self.specialFXManager.StartFX("CFXM_ElectricityBolt_MOD");
                        self.specialFXManager.StartFX("CFXM_Flash_MOD");
                        // Clears the flag set in the first step once the reversed clip has run its
                        // length.
                        self.bossTakingOver = false;
                        YieldDefault(1);
                        return false;
                    case 1:
                        return false;
                }
            }
        }
    }

    /// <summary>
    /// Shows the death bubble near a dying character, found through the object tagged DeathBubbles.
    /// </summary>
    [Serializable]
    internal sealed class ShowDeathBubbleGenerator : GenericGenerator<WaitForSeconds>
    {
        internal AIFollow self;

        public ShowDeathBubbleGenerator(AIFollow self_)
        {
            self = self_;
        }

        public override IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new ShowDeathBubbleGenerator.Enumerator(self);
        }

        [Serializable]
        internal sealed class Enumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
        {
            internal GameObject bubbles;
            /// <summary>
            /// Horizontal distance passed to DeathBubbles.Show, chosen by facing and by name.
            /// </summary>
            internal float offset;
            internal AIFollow self;

            public Enumerator(AIFollow self_)
            {
                self = self_;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    default:
                        bubbles = GameObject.FindWithTag("DeathBubbles");
                        offset = 4f;
                        // The 4 is negated when scale.x > 0 without reverse_animations, or scale.x
                        // < 0 with it. Otherwise it stays positive.
                        if ((self.transform.localScale.x > 0 && !self.reverse_animations) || (self.transform.localScale.x < 0 && self.reverse_animations)) offset = (0 - offset);
                        // yokaibird gets 0 and kappa gets a fixed 2 regardless of facing. nekoboss
                        // keeps the signed 4 but waits 2 seconds first.
                        if (self.name.Contains("yokaibird"))
                        {
                            offset = 0;
                        }
                        else if (self.name.Contains("nekoboss"))
                        {
                            return Yield(2, new WaitForSeconds(2f));
                        }
                        else { if (self.name.Contains("kappa")) offset = 2f; }
                        // Every branch, including nekoboss after its wait, reaches WaitForBubbles.
                        return WaitForBubbles();
                    case 2:
                        return WaitForBubbles();
                    case 3:
                        ((DeathBubbles)(bubbles.GetComponent(typeof(DeathBubbles)))).Show(self.transform, offset, 1f);
                        YieldDefault(1);
                        return false;
                    case 1:
                        return false;
                }
            }

            /// <summary>
            /// With a bubbles object it waits 0.3 seconds and then shows the bubble in state 3.
            /// Without one it ends and nothing is shown.
            /// </summary>
            private bool WaitForBubbles()
            {
                if (bubbles != null)
                {
                    return Yield(3, new WaitForSeconds(0.3f));
                }
                YieldDefault(1);
                return false;
            }
        }
    }

    /// <summary>
    /// Handles a character's death once: bookkeeping, boss-specific exits, animation, bubble, drop,
    /// hiding and then level flow.
    /// </summary>
    [Serializable]
    internal sealed class DoDeathGenerator : GenericGenerator<WaitForSeconds>
    {
        internal AIFollow self;

        public DoDeathGenerator(AIFollow self_)
        {
            self = self_;
        }

        public override IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new DoDeathGenerator.Enumerator(self);
        }

        [Serializable]
        internal sealed class Enumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
        {
            internal GameObject enemy;
            /// <summary>
            /// Walks self.enemies to untag the entry whose transform is this character's own.
            /// </summary>
            internal IEnumerator enemyIterator;
            internal GameObject mesh;
            internal GameObject cutsceneObject;
            internal SpawnManager spawnManager;
            internal GameObject pickups;
            internal Vector3 dropPos;
            internal float dropOffset;
            /// <summary>
            /// A random 0..1 value that picks the right or left branch when the character is moved
            /// away.
            /// </summary>
            internal float side;
            internal GameObject cutsceneManager;
            internal Vector3 rightPos;
            internal Vector3 leftPos;
            internal Vector3 hiddenXPos;
            internal Vector3 hiddenYPos;
            internal AIFollow self;

            public Enumerator(AIFollow self_)
            {
                self = self_;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    default:
                        // already_dead is checked and then set, so a second call ends at once and
                        // no step is repeated.
                        if (self.already_dead) return false;
                        if (self.is_companion) self.uiContainer.StartCompanionReviveScroll();
                        self.already_dead = true;
                        // Bosses and cutscene characters stay active so their own later sequences
                        // can still run.
                        if (!self.is_boss && !self.isCutsceneCharacter)
                        self.is_active = false;

                        // In those two levels the boss keeps its tag. Elsewhere its entry in
                        // enemies is set to Untagged.
                        if (self.is_boss && (Application.loadedLevelName.Contains("Mansion Boss") || Application.loadedLevelName.Contains("4-1 Forest")))
                        {
                            Debug.Log("don't untag the boss");
                        }
                        else
                        {
                            enemyIterator = UnityRuntimeServices.GetEnumerator(self.enemies);
                            while (enemyIterator.MoveNext())
                            {
                                object current = enemyIterator.Current;
                                if (!(current is GameObject)) current = RuntimeServices.Coerce(current, typeof(GameObject));
                                enemy = (GameObject)current;
                                if (enemy.transform == self.myTransform)
                                {
                                    enemy.transform.tag = "Untagged";
                                    // Writes the modified element back through the iterator, as
                                    // UnityScript array iteration requires.
                                    UnityRuntimeServices.Update(enemyIterator, enemy);
                                }
                            }
                        }

                        if (self.is_boss)
                        {
                            self.uiContainer.SetIgnoreUIInput(true);
                            // The assassin fills the second boss bar and other bosses fill the
                            // main one. Both get 100.
                            if (self.name == "assassin") self.uiContainer.UpdateSecondBossBar(100);
                            else self.uiContainer.UpdateBossBar(100);
                            self._MCP.PlayMainMusic();
                        }
                        // The boss branches below are tried in order, and each ends the generator
                        // after handing the death to another routine. Only bosses that match none
                        // of them continue to the common animation path.
                        if (self.is_boss && Application.loadedLevelName.Contains("4-1 Forest"))
                        {
                            // The mesh is re-enabled before the defeat cutscene begins.
                            mesh = self.transform.Find("unifiedMesh").gameObject;
                            mesh.renderer.enabled = true;
                            cutsceneObject = GameObject.FindGameObjectWithTag("CutsceneManager");
                            ((CutsceneManager)(cutsceneObject.GetComponent(typeof(CutsceneManager)))).BeginNextCutsceneWithBossDefeat(false, self.transform.gameObject, 1);
                            return false;
                        }
                        if (self.is_boss && Application.loadedLevelName.Contains("12-1 Yokai"))
                        {
                            // The coordinates and idle1 state are passed through to
                            // DoBossDeathSpecial.
                            self.DoBossDeathSpecial(-19f, -5.5f, "idle1");
                            return false;
                        }
                        if (self.is_boss && Application.loadedLevelName.Contains("Level 11-1"))
                        {
                            self.DoBossDeath(37.1f, -1.89f);
                            return false;
                        }
                        // Each jei stage passes its own coordinates to DoBossDeath and a section
                        // index of 3, 4 or 5 to the camera.
                        if (self.is_boss && self.transform.name.Equals("jei-1"))
                        {
                            self.DoBossDeath(26f, -2f);
                            self.camera_script.ForceCurrentAndLastSectionForJei(3);
                            return false;
                        }
                        if (self.is_boss && self.transform.name.Equals("jei-2"))
                        {
                            self.DoBossDeath(40f, -2f);
                            self.camera_script.ForceCurrentAndLastSectionForJei(4);
                            return false;
                        }
                        if (self.is_boss && self.transform.name.Equals("jei-3"))
                        {
                            self.DoBossDeath(52f, -2f);
                            self.camera_script.ForceCurrentAndLastSectionForJei(5);
                            return false;
                        }
                        if (self.is_boss && self.transform.name.Equals("shadowdemon-1"))
                        {
                            self.DoBossDeath(56f, -3.5f);
                            return false;
                        }
                        if (self.is_boss && self.transform.name.Equals("shadowdemon-2"))
                        {
                            self.DoBossDeath(53f, -3.5f);
                            return false;
                        }
                        // The common path starts here.
                        self.ChangeState(self.death_anim);
                        // These two names hear the death sound as the animation starts.
                        // DropAndHide skips them later so it is not played twice.
                        if (self.name.Contains("ogre") || self.name.Contains("obakemono_2")) self.sfx.PlayOneShot(self.death_sound);
                        if (!self.name.Contains("foxfire"))
                        {
                            // Most characters wait 0.25 seconds before the bubble. foxfire goes
                            // straight on.
                            return Yield(2, new WaitForSeconds(0.25f));
                        }
                        return ShowBubbleAndWait();
                    case 2:
                        return ShowBubbleAndWait();
                    case 3:
                        return WaitForDeathAnimation();
                    case 4:
                        return DropAndHide();
                    case 5:
                        // After the 2-second wait in DropAndHide, Mansion and Yokai levels do
                        // nothing further here.
                        if (Application.loadedLevelName.Contains("Mansion") == true || Application.loadedLevelName.Contains("Yokai") == true)
                        {

                        }
                        else
                        {
                            // With a CutsceneManager, Level 99 goes to its ending and other levels
                            // to the next cutscene.
                            cutsceneManager = GameObject.FindGameObjectWithTag("CutsceneManager");
                            if (cutsceneManager != null)
                            {
                                if (Application.loadedLevelName.Contains("Level 99"))
                                    ((CutsceneManager)(cutsceneManager.GetComponent(typeof(CutsceneManager)))).BeginLevel99Ending();
                                else
                                    ((CutsceneManager)(cutsceneManager.GetComponent(typeof(CutsceneManager)))).BeginNextCutscene(false);
                            }
                            else
                            {
                                // Without one, saved progress is cleared and the front end is
                                // loaded.
                                StorageManager.Set("CurrentLevel", string.Empty);
                                StorageManager.Set("NumKills", 0);
                                StorageManager.Set("CurrentCutscene", 0);
                                Application.LoadLevel("FrontEnd");
                            }
                        }
                        YieldDefault(1);
                        return false;
                    case 1:
                        return false;
                }
            }

            /// <summary>
            /// Runs once, from the default state or state 2. Later polling goes through state 3
            /// only, so the bubble is never started twice.
            /// </summary>
            private bool ShowBubbleAndWait()
            {
                if (self.use_death_bubble) self.StartCoroutine_Auto(self.ShowDeathBubble());
                return WaitForDeathAnimation();
            }

            private bool WaitForDeathAnimation()
            {
                // While the death clip plays, it re-polls every 0.05 seconds via state 3.
                if (self.transform.animation.IsPlaying(self.death_anim))
                {
                    // Blinking starts near the clip's end (normalizedTime over 0.98), or from 0.75
                    // for mizuchi. It is skipped for companions and gated on not_blinking.
                    if (self.transform.animation[self.death_anim].normalizedTime > 0.98f || (self.name.Contains("mizuchi") && self.transform.animation[self.death_anim].normalizedTime >= 0.75f))
                        if (self.not_blinking && !self.is_companion) self.StartCoroutine_Auto(self.DoBlink());
                    return Yield(3, new WaitForSeconds(0.05f));
                }
                // A companion ends here with no drop and no hiding.
                if (self.is_companion)
                {
                    return false;
                }
                else if (!self.name.Contains("foxfire"))
                {
                    // Others wait 0.5 seconds after the animation stops before dropping. foxfire
                    // drops at once.
                    return Yield(4, new WaitForSeconds(0.5f));
                }
                return DropAndHide();
            }

            private bool DropAndHide()
            {
                // ogre and obakemono_2 already played this sound when the animation began.
                if (self.death_sound != null && !self.name.Contains("ogre") && !self.name.Contains("obakemono_2"))
                {
                    self.sfx.PlayOneShot(self.death_sound);
                }
                // A spawned undead asks the SpawnManager on the object named shadowdemon-1 for a
                // replacement.
                if (self.isSpawnedEnemy && self.name.Contains("undead"))
                {
                    spawnManager = ((SpawnManager)(GameObject.Find("shadowdemon-1").GetComponent(typeof(SpawnManager))));
                    spawnManager.SpawnNewEnemy();
                }
                // Bosses in Dojo or Kitchen levels drop nothing and get no smoke.
                if (self.is_boss && (Application.loadedLevelName.Contains("Dojo") || Application.loadedLevelName.Contains("Kitchen"))) { }
                else
                {
                    pickups = GameObject.FindWithTag("Pickups");
                    // An empty drop_type falls back to coin.
                    if (self.drop_type == string.Empty)
                    {
                        self.drop_type = "coin";
                    }
                    dropPos = self.transform.position;
                    // The unflipped -2.5 is used for the smoke effect. The flipped value sets the
                    // drop position.
                    dropOffset = -2.5f;

                    if (self.name.Contains("foxfire"))
                        self.DoFX("smokePuff", 0f, 4f);
                    else self.DoFX("smokePuff", dropOffset, 1f);

                    // Uses the mirror of the bubble's facing test. For scale.x < 0 without
                    // reverse_animations at x = 10, the offset becomes 2.5 and the drop lands at x
                    // = 12.5.
                    if ((self.transform.localScale.x < 0 && !self.reverse_animations) || (self.transform.localScale.x > 0 && self.reverse_animations)) dropOffset = (0 - dropOffset);
                    dropPos.x = (dropOffset + self.transform.position.x);

                    if (self.name.Contains("foxfire"))
                        dropPos.x = self.transform.position.x;

                    // Raises the drop half a unit above the character's position.
                    dropPos.y = (dropPos.y + 0.5f);
                    // Bosses drop through DoBossDrop, which looks up Pickups itself. For others a
                    // missing Pickups object means no drop.
                    if (self.is_boss)
                        self.StartCoroutine_Auto(self.DoBossDrop(self.drop_type, dropPos));
                    else if (pickups != null)
                    {
                        if (self.drop_type == "coin")
                        {
                            // Coins drop only with probability coin_drop_odds. With odds of 0.3,
                            // about three deaths in ten drop coins. Other types always drop.
                            if (Random.RandomRange(0f, 1f) <= self.coin_drop_odds)
                            {
                                ((Pickups)(pickups.GetComponent(typeof(Pickups)))).Drop(self.drop_type, dropPos, self.coin_drop);
                            }
                        }
                        else
                        {
                            ((Pickups)(pickups.GetComponent(typeof(Pickups)))).Drop(self.drop_type, dropPos, self.coin_drop);
                        }
                    }
                }
                // A side is chosen, but the next step replaces x with -999 whichever side was
                // picked.
                side = Random.Range(0f, 1f);
                if (side > 0.5f)
                {
                    rightPos = self.transform.position;
                    rightPos.x = Random.Range(15, 25);
                    self.transform.position = rightPos;
                }
                else
                {
                    leftPos = self.transform.position;
                    leftPos.x = Random.Range(-8, -18);
                    self.transform.position = leftPos;
                }
                hiddenXPos = self.transform.position;
                hiddenXPos.x = -999;
                self.transform.position = hiddenXPos;
                hiddenYPos = self.transform.position;
                // Only y differs between deaths. It comes from Random.Range(0, -3) with the
                // integer overload.
                hiddenYPos.y = Random.Range(0, -3);
                self.transform.position = hiddenYPos;
                self.ForceInvisible();
                // Bosses and cutscene characters stay active, as in the first step.
                if (!self.is_boss && !self.isCutsceneCharacter) self.transform.gameObject.active = false;
                // After a 2-second pause, restarting characters and bosses continue to the
                // level-flow step in state 5. Others end here.
                if (self.restart_when_dead || self.is_boss)
                {
                    return Yield(5, new WaitForSeconds(2));
                }
                YieldDefault(1);
                return false;
            }
        }
    }

    /// <summary>
    /// Scatters a burst of pickups around a point for a boss. The constructor arguments are copied
    /// into each enumerator.
    /// </summary>
    [Serializable]
    internal sealed class DoBossDropGenerator : GenericGenerator<WaitForSeconds>
    {
        internal string dropType;
        internal Vector3 dropPos;

        public DoBossDropGenerator(string in_drop_type, Vector3 in_drop_pos)
        {
            dropType = in_drop_type;
            dropPos = in_drop_pos;
        }

        public override IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new DoBossDropGenerator.Enumerator(dropType, dropPos);
        }

        [Serializable]
        internal sealed class Enumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
        {
            internal Vector3 pos;
            internal GameObject pickups;
            internal int count;
            internal string dropType;
            internal Vector3 dropPos;

            public Enumerator(string in_drop_type, Vector3 in_drop_pos)
            {
                dropType = in_drop_type;
                dropPos = in_drop_pos;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    default:
                        MonoBehaviour.print("BOSS DROP");
                        pos = dropPos;
                        pickups = GameObject.FindWithTag("Pickups");
                        // count is raised in state 2 after each drop, so counts 0 through 14 give
                        // 15 drops.
                        count = 0;
                        return DropNext();
                    case 2:
                        count++;
                        return DropNext();
                    case 1:
                        return false;
                }
            }

            private bool DropNext()
            {
                // If no object is tagged Pickups, the generator ends without dropping.
                if (count < 15 && pickups != null)
                {
                    pos = dropPos;
                    // Each pickup lands within ±2 units of dropPos on x and y. pos is reset first,
                    // so the offsets do not add up.
                    pos.x = (pos.x + Random.RandomRange(-2f, 2f));
                    pos.y = (pos.y + Random.RandomRange(-2f, 2f));
                    ((Pickups)(pickups.GetComponent(typeof(Pickups)))).Drop(dropType, pos, Random.Range(1, 10));
                    // The gap between drops is randomised between 0.025 and 0.1 seconds. The
                    // amount passed to Drop uses the integer Random.Range, so it is 1 to 9.
                    return Yield(2, new WaitForSeconds(Random.RandomRange(0.025f, 0.1f)));
                }
                YieldDefault(1);
                return false;
            }
        }
    }
}
