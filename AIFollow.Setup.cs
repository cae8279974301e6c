/*
 * Sets up an AI-driven character when it loads. Awake reads health, coin drop and damage for this
 * object from an XML stats resource, keyed by the object's name and by a mission number taken from
 * the scene name. It then applies fixed per-name and per-mission adjustments, animation wrap modes
 * and initial visibility. Start runs after Awake and looks up scene objects by tag and name (MCP,
 * effects manager, player, UI, camera, projectiles) to build the list of opponents. The remaining
 * methods turn the character's skinned meshes and UV animations on or off, set their alpha, and
 * measure distance in the XY plane.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public partial class AIFollow : InteractiveObject
{
    public override void Awake()
    {
        base.Awake();
        myTransform = gameObject.transform;

        // The mission number is the text after the first six characters of the scene name, cut at
        // the first hyphen if there is one. For example "abcdefgh05-2" gives "05" and "abcdefgh11"
        // gives "11".
        int hyphen_index = Application.loadedLevelName.IndexOf("-");
        string mission_number = string.Empty;
        // The scene name must have at least six characters before any hyphen, or Substring throws
        // ArgumentOutOfRangeException.
        if (hyphen_index == -1)
        {
            mission_number = Application.loadedLevelName.Substring(6, Application.loadedLevelName.Length - 6);
        }
        else {
            mission_number = Application.loadedLevelName.Substring(6, hyphen_index - 6);
        }

        var xml = new System.Xml.XmlDocument();
        // The stats asset must exist, because stats.text is read without a null check.
        TextAsset stats = Resources.Load("StreamingAssets/level_stats") as TextAsset;
        xml.Load(new System.IO.StringReader(stats.text));
        string my_name = gameObject.transform.name;

        // Keeps the name up to one character past the last underscore, so "kappa_1 (3)" becomes
        // "kappa_1". An underscore in the final position makes the length exceed the string and
        // Substring throws.
        if (my_name.LastIndexOf("_") != -1)
        {
            my_name = my_name.Substring(0, my_name.LastIndexOf("_") + 2);
        }

        // Runs on the already trimmed name and cuts the same way at the last hyphen, so "ninja-a5"
        // becomes "ninja-a".
        if (my_name.LastIndexOf("-") != -1)
        {
            my_name = my_name.Substring(0, my_name.LastIndexOf("-") + 2);
        }

        string enemy_type = "enemies";
        if (is_companion)
        {
            enemy_type = "companions";
        }

        // Lowercasing makes "Kappa_1" and "kappa_1" look up the same XML node.
        my_name = my_name.ToLower();
        // The base node is only tested for existence. Its contents are never read here, but
        // without it the mission stats are skipped.
        var base_node = xml.SelectSingleNode(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("//stats/", enemy_type), "/"), my_name));
        if (!RuntimeServices.EqualityOperator(base_node, null))
        {
            // For mission "05" and name "kappa_1" the path is
            // //stats/mission_enemies/mission_05/kappa_1, and each child element of that node
            // holds one stat.
            var level_node = xml.SelectSingleNode(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("//stats/mission_enemies/mission_", mission_number), "/"), my_name));
            if (!RuntimeServices.EqualityOperator(level_node, null))
            {
                // Keyed by element name, so if a child element repeats, the later value overwrites
                // the earlier one.
                var values = new Hash();
                System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(level_node);
                while (enumerator.MoveNext())
                {
                    object child = enumerator.Current;
                    if (!(child is System.Xml.XmlNode))
                    {
                        child = RuntimeServices.Coerce(child, typeof(System.Xml.XmlNode));
                    }
                    var node = ((System.Xml.XmlNode) child);
                    values[node.Name] = node.InnerText;
                    UnityRuntimeServices.Update(enumerator, node);
                }

                object health_value;
                if (!((health_value = values["health"]) is string))
                {
                    health_value = (string) RuntimeServices.Coerce(health_value, typeof(string));
                }

                string temp = (string) health_value;
                // Health is stored a hundred times larger in the XML and floored here, so "2550"
                // gives 25 hit points.
                hitPoints = Mathf.FloorToInt(UnityBuiltins.parseFloat(temp) / 100f);
                object ryo_drop_base_value;
                if (!((ryo_drop_base_value = values["ryo_drop_base"]) is string))
                {
                    ryo_drop_base_value = (string) RuntimeServices.Coerce(ryo_drop_base_value, typeof(string));
                }

                temp = (string) ryo_drop_base_value;
                // The base coin drop is floored, so "12.7" gives 12.
                coin_drop = Mathf.FloorToInt(UnityBuiltins.parseFloat(temp));
                object ryo_drop_percent_value;
                if (!((ryo_drop_percent_value = values["ryo_drop_percent"]) is string))
                {
                    ryo_drop_percent_value = (string) RuntimeServices.Coerce(ryo_drop_percent_value, typeof(string));
                }

                temp = (string) ryo_drop_percent_value;
                // The drop percent is kept as a float with no scaling.
                coin_drop_odds = UnityBuiltins.parseFloat(temp);
                object damage_value;
                if (!((damage_value = values["damage"]) is string))
                {
                    damage_value = (string) RuntimeServices.Coerce(damage_value, typeof(string));
                }

                temp = (string) damage_value;
                // Damage is (value + 10) / 10, floored, so "45" gives 5 and "0" gives 1.
                damage = Mathf.FloorToInt((UnityBuiltins.parseFloat(temp) + 10f) / 10f);
            }
            else {
                Debug.LogWarning(RuntimeServices.op_Addition(my_name, " does not have level stats!"));
            }
        }
        else {
            Debug.LogWarning(RuntimeServices.op_Addition(my_name, " does not have base stats!"));
        }

        // Backdating by five seconds makes these timestamps already five seconds old at the first
        // frame.
        last_target_time = Time.time - 5;
        last_facing_time = Time.time - 5;
        last_state_time = Time.time - 5;

        // Each clip from attack1 up to attack num_attacks must exist on the Animation component.
        // Counts above six set no further clips.
        if (num_attacks > 0)
        {
            transform.animation["attack1"].wrapMode = WrapMode.Once;
        }

        if (num_attacks > 1)
        {
            transform.animation["attack2"].wrapMode = WrapMode.Once;
        }

        if (num_attacks > 2)
        {
            transform.animation["attack3"].wrapMode = WrapMode.Once;
        }

        if (num_attacks > 3)
        {
            transform.animation["attack4"].wrapMode = WrapMode.Once;
        }

        if (num_attacks > 4)
        {
            transform.animation["attack5"].wrapMode = WrapMode.Once;
        }

        if (num_attacks > 5)
        {
            transform.animation["attack6"].wrapMode = WrapMode.Once;
        }

        if (!isCutsceneCharacter)
        {
            // Cutscene characters keep whatever start_delay they already have.
            start_delay = UnityEngine.Random.Range(0f, 0.5f);
        }

        // These overrides run after the XML values and replace them. Contains matches substrings,
        // while the == checks need the exact name. When several checks match, the later assignment
        // wins, so a name containing both "jei" and "bird" ends with damage 4.
        if (name.Contains("ronin"))
        {
            hitPoints = 24;
        }

        if (name.Contains("obakemono"))
        {
            // Matches only when the mission text is exactly "1"; a scene whose number reads "01"
            // does not match.
            if (mission_number == "1")
            {
                hitPoints = 15;
                damage = 7;
            }
        }

        if (name.Contains("nue"))
        {
            hitPoints = 50;
        }

        if (name == "assassin")
        {
            damage = 10;
        }

        if (name == "assassin2")
        {
            damage = 12;
        }

        if (name == "moguraboss")
        {
            damage = 6;
        }

        if (name.Contains("jei"))
        {
            damage = 10;
        }

        if (name.Contains("shadowdemon"))
        {
            damage = 35;
        }

        if (name.Contains("hebi"))
        {
            damage = 10;
        }

        if (name.Contains("bird"))
        {
            damage = 4;
        }

        // The mission multipliers run after the per-name damage overrides, so they scale those
        // overrides too. For example a shadowdemon in mission "5" deals 70.
        if (RuntimeServices.EqualityOperator(mission_number, "5") || RuntimeServices.EqualityOperator(mission_number, "11"))
        {
            damage *= 2;
        }

        if (mission_number == "99")
        {
            damage *= 8;
            // Writes "YO" to the console each time a mission 99 character wakes.
            MonoBehaviour.print("YO");
        }

        // ToggleVisibility flips the current enabled state rather than setting it, so the result
        // depends on how the renderers start. Mogura and non-cutscene kappa always flip. Other
        // characters flip only when enemy_count is positive and they are not companions.
        if (name.Contains("mogura_") || (name.Contains("kappa") && !isCutsceneCharacter))
        {
            ToggleVisibility(true);
            last_mogura_emerge_effect = Time.time;
        }
        else if (!isCutsceneCharacter && enemy_count > 0 && !is_companion)
        {
            ToggleVisibility(true);
        }

        if (name.Contains("kappa") && !isCutsceneCharacter)
        {
            // Non-cutscene kappa start with their AICollision component disabled when they have
            // one.
            var ai_collision = (AICollision) gameObject.GetComponent(typeof(AICollision));
            if (ai_collision != null)
            {
                ai_collision.enabled = false;
            }
        }

        if (name.Contains("shadowdemon"))
        {
            // The four Skull objects must be in the scene. GameObject.Find returns null otherwise,
            // and GetComponent then throws.
            skull_code = (Skull) GameObject.Find("Skull1").GetComponent(typeof(Skull));
            skull_code2 = (Skull) GameObject.Find("Skull2").GetComponent(typeof(Skull));
            skull_code3 = (Skull) GameObject.Find("Skull3").GetComponent(typeof(Skull));
            skull_code4 = (Skull) GameObject.Find("Skull4").GetComponent(typeof(Skull));
        }

        // Undead set attack1 and attack2 to play once whatever num_attacks is. Their damage of 10
        // is assigned after the mission multipliers, so it is never scaled.
        if (name.Contains("undead"))
        {
            transform.animation["attack1"].wrapMode = WrapMode.Once;
            transform.animation["attack2"].wrapMode = WrapMode.Once;

            if (isSpawnedEnemy)
            {
                is_active = true;
            }

            damage = 10;
        }

        // Holds null when no direct child is named "unifiedMesh".
        mesh = transform.FindChild("unifiedMesh");
    }

    public virtual void ToggleBossTakingOver(bool isActive)
    {
        bossTakingOver = isActive;
    }

    /// <summary>
    /// The coroutine has no waits, so everything here runs in its first step.
    /// </summary>
    public override System.Collections.IEnumerator Start()
    {
        var mcp_object = GameObject.FindGameObjectWithTag("MCP");
        // MCP and the effects manager are optional, but the Player, UI and MainCamera objects are
        // dereferenced without null checks.
        if (mcp_object != null)
        {
            _MCP = (MCP) mcp_object.GetComponent(typeof(MCP));
        }

        var sfxManager_object = GameObject.FindGameObjectWithTag("SpecialFXManagerInGame");
        if (sfxManager_object != null)
        {
            specialFXManager = (SpecialFXManager) sfxManager_object.GetComponent(typeof(SpecialFXManager));
        }

        // Gives each character a walk speed within 20% of moveSpeed, so a moveSpeed of 5 gives a
        // value from 4 to 6.
        walk_speed = UnityEngine.Random.Range(0.8f * moveSpeed, 1.2f * moveSpeed);
        var player_object = GameObject.FindWithTag("Player");
        player = (PlayerAttack) player_object.GetComponent(typeof(PlayerAttack));
        // Companions are checked first, so an object flagged as both companion and enemy takes the
        // companion branch. Companions target Enemy-tagged objects and start walking already
        // triggered.
        if (is_companion)
        {
            enemy_list = GameObject.FindGameObjectsWithTag("Enemy");
            transform.animation.Play(walk_anim);
            is_triggered = true;
        }
        else if (is_enemy)
        {
            // Enemies target every Companion-tagged object, with the player added at the end.
            enemy_list = GameObject.FindGameObjectsWithTag("Companion");
            enemy_list.Push(GameObject.FindWithTag("Player"));
        }

        // Ranged characters and the two neko variants share the scene's arrow and ThrowingStar
        // objects.
        if (!is_melee || name.Contains("neko_2") || name.Contains("neko_1"))
        {
            arrow = GameObject.Find("arrow");
            arrow_code = (Projectile) arrow.GetComponent(typeof(Projectile));
            throwing_star = GameObject.Find("ThrowingStar");
            throwing_star_code = (Projectile) throwing_star.GetComponent(typeof(Projectile));
        }

        if (name.Equals("nekoboss"))
        {
            throwing_star = GameObject.Find("ThrowingStar");
            throwing_star_code = (Projectile) throwing_star.GetComponent(typeof(Projectile));

            // The neko boss gets eight clones of the throwing star, created at the template's
            // position and rotation, each with its Projectile component cached.
            throwing_stars = new GameObject[8];
            throwing_stars_code = new Projectile[8];

            for (int x = 0; x < 8; x++)
            {
                throwing_stars[x] = (GameObject) UnityEngine.Object.Instantiate(throwing_star, throwing_star.transform.position, throwing_star.transform.rotation);
                throwing_stars_code[x] = (Projectile) throwing_stars[x].GetComponent(typeof(Projectile));
            }
        }

        var ui_object = GameObject.FindGameObjectWithTag("UI");
        uiContainer = (UIContainer) ui_object.GetComponent(typeof(UIContainer));
        // This is a snapshot taken at Start, so Enemy-tagged objects created later are not in it.
        enemies = GameObject.FindGameObjectsWithTag("Enemy");

        camera_script = (CameraScroll) GameObject.FindWithTag("MainCamera").GetComponent(typeof(CameraScroll));

        if (!isOppositeEnemy)
        {
            // Places the first spot on_screen_move units from the current x, so x = 20 with
            // on_screen_move = 3 gives 17. Opposite enemies mirror both the offset and the sign of
            // the speed.
            first_spot = transform.position.x - on_screen_move;
            first_speed = 0.05f;
        }
        else {
            first_spot = transform.position.x + on_screen_move;
            first_speed = -0.05f;
        }

        lookingForOgreBigSmack = false;
        lastSmackDownHits = 0;
        bossTakingOver = false;

        sfx = (AudioSource) gameObject.AddComponent("AudioSource");

        if (isCutsceneCharacter)
        {
            is_triggered = true;
        }

        if (name.Contains("kappa"))
        {
            if (!isCutsceneCharacter)
            {
                // Non-cutscene kappa are lowered by two units, and kappa_start_y records that
                // lowered height.
                var temp_pos1 = transform.position;
                temp_pos1.y = transform.position.y - 2f;
                transform.position = temp_pos1;
                kappa_start_y = transform.position.y;
            }
        }

        // Opposite enemies are moved 100 units down.
        if (isOppositeEnemy)
        {
            var temp_pos2 = transform.position;
            temp_pos2.y = transform.position.y - 100;
            transform.position = temp_pos2;
        }

        // Scale is recorded after the position changes and before any later scaling.
        original_scale_x = transform.localScale.x;
        original_scale_y = transform.localScale.y;
        yield break;
    }

    public virtual void ToggleIsTriggered(bool isActive)
    {
        is_triggered = isActive;
    }

    /// <summary>
    /// Passes false, so even cutscene characters are flipped by this overload.
    /// </summary>
    public virtual void ToggleVisibility()
    {
        ToggleVisibility(false);
    }

    /// <summary>
    /// Each call inverts the current state of every renderer and UV animation, so two calls restore
    /// the original state. The flag only matters for cutscene characters, which are skipped on the
    /// first-time call.
    /// </summary>
    public virtual void ToggleVisibility(bool in_first_time)
    {
        if (in_first_time && isCutsceneCharacter)
        {
            return; // Don't want cutscene character visible.
        }

        var skinned_meshes = this.gameObject.GetComponentsInChildren(typeof(SkinnedMeshRenderer));
        foreach (Renderer skinnedmesh in skinned_meshes)
        {
            skinnedmesh.enabled = !skinnedmesh.enabled;
        }

        var uvanims = this.gameObject.GetComponentsInChildren(typeof(UVAnim));
        foreach (UVAnim uvanim in uvanims)
        {
            uvanim.enabled = !uvanim.enabled;
        }
    }

    /// <summary>
    /// Unlike the toggle, this and ForceVisible set a fixed state no matter what the current state
    /// is.
    /// </summary>
    public virtual void ForceInvisible()
    {
        var skinned_meshes = this.gameObject.GetComponentsInChildren(typeof(SkinnedMeshRenderer));
        foreach (Renderer skinnedmesh in skinned_meshes)
        {
            skinnedmesh.enabled = false;
        }

        var uvanims = this.gameObject.GetComponentsInChildren(typeof(UVAnim));
        foreach (UVAnim uvanim in uvanims)
        {
            uvanim.enabled = false;
        }
    }

    public virtual void ForceVisible()
    {
        var skinned_meshes = this.gameObject.GetComponentsInChildren(typeof(SkinnedMeshRenderer));
        foreach (Renderer skinnedmesh in skinned_meshes)
        {
            skinnedmesh.enabled = true;
        }

        var uvanims = this.gameObject.GetComponentsInChildren(typeof(UVAnim));
        foreach (UVAnim uvanim in uvanims)
        {
            uvanim.enabled = true;
        }
    }

    /// <summary>
    /// Only skinned mesh materials get the alpha, not UV animations. Reading .material gives each
    /// renderer its own material instance.
    /// </summary>
    public virtual void SetAlpha(float in_alpha)
    {
        var skinned_meshes = this.gameObject.GetComponentsInChildren(typeof(SkinnedMeshRenderer));
        foreach (Renderer skinnedmesh in skinned_meshes)
        {
            var temp_color = skinnedmesh.material.color;
            temp_color.a = in_alpha;
            skinnedmesh.material.color = temp_color;
        }
    }

    public virtual float Get2DDistance(Vector3 in_source, Vector3 in_dest)
    {
        // Ignores z, so (0,0,5) and (3,4,-2) are 5 apart.
        return Vector2.Distance(new Vector2(in_source.x, in_source.y), new Vector2(in_dest.x, in_dest.y));
    }
}
