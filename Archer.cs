/*
 * Drives an enemy archer that walks toward the object tagged "Player", faces it, pushes it when
 * close, and reacts to hits and death. Start locates the player once; each Update frame then moves
 * and picks an animation clip name held in anm. DoPlayerHit, Flash and DoDeath run as coroutines
 * and share anm and didhit with Update, so switching anm through ChangeState is what makes Update
 * stop moving or stop replacing the clip.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Archer : MonoBehaviour
{
    public Transform target;
    public int moveSpeed;
    public int rotationSpeed;
    public Transform myTransform;
    protected PlayerAttack player;
    /// <summary>
    /// While true, Update never switches to the attack clip, though the archer still walks.
    /// </summary>
    public bool alreadyHit;
    public string anm;
    public int hits;
    public float walk_speed;
    public AudioSource death_sound;
    public AudioSource hit_sound;
    public string attack_anim;
    public string walk_anim;
    public string death_anim;
    public string hit_anim;
    /// <summary>
    /// Update stays idle until the player's num_kills reaches this number.
    /// </summary>
    public int enemy_count;
    /// <summary>
    /// Set for the whole run of DoPlayerHit so the coroutine Update starts on every attack frame
    /// does nothing while one is already running.
    /// </summary>
    private bool didhit;
    public Color normal_color;
    public Color hit_color;
    /// <summary>
    /// Inspector-serialized values may replace these defaults; an empty hit_anim makes Flash skip
    /// the hit clip and its one-second hold.
    /// </summary>
    public Archer()
    {
        moveSpeed = 3;
        rotationSpeed = 3;
        anm = "walk";
        walk_speed = 1f;
        attack_anim = "Attack1";
        walk_anim = "Walk";
        death_anim = "Die";
        hit_anim = string.Empty;
        normal_color = Color.white;
        hit_color = Color.red;
    }

    public virtual void Awake()
    {
        myTransform = transform;
    }

    public virtual void Start()
    {
        target = GameObject.FindWithTag("Player").transform;
        // Replaces the default of 1 so archers sharing this script move at different speeds.
        walk_speed = Random.Range(0.8f, 1.2f);
        GameObject player_obj = GameObject.FindWithTag("Player");
        player = (PlayerAttack)player_obj.GetComponent(typeof(PlayerAttack));
    }

    public virtual void Update()
    {
        // Stays frozen during the death clip, or until enough enemies have been killed.
        if (anm == death_anim || player.num_kills < enemy_count)
        {
            return;
        }
        Vector3 direction = target.position - myTransform.position;
        direction = Vector3.Normalize(direction);
        float distance = Vector3.Distance(myTransform.position, target.position);
        var unclamped_distance = distance;
        // Beyond 20 units the archer neither moves nor changes animation.
        if (distance <= 20)
        {
            if (distance <= 10)
            {
            }
            else
            {
                // Clamping caps the step; for example at distance 15 with walk_speed 1 and a 0.02
                // s frame, direction (1,0) gives a step of 10*1*0.02*1 = 0.2 units.
                distance = 10;
            }
            direction.x = distance * direction.x * Time.smoothDeltaTime * walk_speed;
            direction.y = distance * direction.y * Time.smoothDeltaTime * walk_speed;
            // Within 2 units horizontally the archer holds position and keeps its facing.
            if (Mathf.Abs(myTransform.position.x - target.position.x) <= 2)
            {
            }
            else
            {
                Vector3 new_pos = new Vector3(transform.position.x + direction.x, transform.position.y + direction.y, transform.position.z);
                Vector3 scale = transform.localScale;
                // Flipping the sign of localScale.x mirrors the model to face the movement
                // direction; a zero x step leaves facing unchanged.
                if (direction.x < 0)
                {
                    if (transform.localScale.x > 0)
                    {
                        scale.x = 0 - transform.localScale.x;
                    }
                }
                else
                {
                    if (direction.x > 0)
                    {
                        if (transform.localScale.x < 0)
                        {
                            scale.x = 0 - transform.localScale.x;
                        }
                    }
                }
                transform.localScale = scale;
                // Position is frozen while the attack clip plays, though facing still updates.
                if (transform.animation.IsPlaying(attack_anim))
                {
                }
                else
                {
                    transform.position = new_pos;
                }
            }
            // Attacks only when the true, unclamped distance is under 7.5; the death and hit clips
            // are never overwritten here.
            if (unclamped_distance >= 7.5 || alreadyHit || anm == death_anim || anm == hit_anim)
            {
                if (anm == death_anim || anm == hit_anim)
                {
                }
                else
                {
                    anm = walk_anim;
                }
            }
            else
            {
                anm = attack_anim;
                StartCoroutine_Auto(DoPlayerHit());
            }
            transform.animation.Play(anm);
        }
    }

    public virtual System.Collections.IEnumerator DoPlayerHit()
    {
        // Also skips while the player reports being_hit, so pushes cannot stack.
        if (didhit || player.being_hit)
        {
            yield break;
        }
        didhit = true;
        yield return new WaitForSeconds(0.45f);
        // After 0.45 s the player is pushed 0.25 units away from the archer along x, then another
        // 0.45 s passes before didhit clears, allowing at most one push per 0.9 s.
        if (transform.position.x >= target.position.x)
        {
            var new_x = target.position.x - 0.25f;
            Vector3 temp_v3 = target.position;
            temp_v3.x = new_x;
            target.position = temp_v3;
        }
        else
        {
            var new_x = target.position.x + 0.25f;
            Vector3 temp_v3 = target.position;
            temp_v3.x = new_x;
            target.position = temp_v3;
        }
        yield return new WaitForSeconds(0.45f);
        didhit = false;
        yield break;
    }

    /// <summary>
    /// Coerces the state to a string and stores it in anm so Update's checks see the new clip, then
    /// plays it at once.
    /// </summary>
    public virtual void ChangeState(object in_state)
    {
        print(RuntimeServices.op_Addition("CHANGE: ", in_state));
        anm = (string)RuntimeServices.Coerce(in_state, typeof(string));
        transform.animation.Play(anm);
    }

    public virtual System.Collections.IEnumerator Flash()
    {
        // Knocks the archer back 2 units against its facing; a negative scale faces left, so it
        // moves right.
        if (transform.localScale.x < 0)
        {
            var new_x = transform.position.x + 2;
            Vector3 temp_v3 = transform.position;
            temp_v3.x = new_x;
            transform.position = temp_v3;
        }
        else
        {
            var new_x = transform.position.x - 2;
            Vector3 temp_v3 = transform.position;
            temp_v3.x = new_x;
            transform.position = temp_v3;
        }
        // Integer Random.Range excludes the maximum, so the vertical jolt is -2, -1, 0 or 1.
        var new_y = transform.position.y + Random.Range(-2, 2);
        Vector3 temp_v31 = transform.position;
        temp_v31.y = new_y;
        transform.position = temp_v31;
        // The knockback still applies to a dying archer, but the tint, sound and hit clip are
        // skipped.
        if (transform.animation.IsPlaying(death_anim) || anm == death_anim)
        {
            yield break;
        }
        UnityEngine.Transform mesh = transform.FindChild("unifiedMesh");
        // Tints the child mesh for 0.05 s to show the hit.
        mesh.renderer.material.color = hit_color;
        if (hit_sound != null)
        {
            hit_sound.Play();
        }
        if (hit_anim != string.Empty)
        {
            ChangeState(hit_anim);
        }
        yield return new WaitForSeconds(0.05f);
        mesh.renderer.material.color = normal_color;
        if (hit_anim != string.Empty)
        {
            yield return new WaitForSeconds(1);
            ChangeState(walk_anim);
        }
        yield break;
    }

    /// <summary>
    /// Holds the death clip for 2 s, during which Update does nothing, then plays the sound,
    /// resumes walking and moves the archer away, ending at x -999 with a new random y.
    /// </summary>
    public virtual System.Collections.IEnumerator DoDeath()
    {
        ChangeState(death_anim);
        yield return new WaitForSeconds(2);
        if (death_sound != null)
        {
            death_sound.Play();
        }
        ChangeState(walk_anim);
        var which_side = Random.Range(0f, 1f);
        if (which_side > 0.5f)
        {
            var new_x = Random.Range(15, 25);
            Vector3 temp_v1 = transform.position;
            temp_v1.x = new_x;
            transform.position = temp_v1;
        }
        else
        {
            var new_x = Random.Range(-8, -18);
            Vector3 temp_v2 = transform.position;
            temp_v2.x = new_x;
            transform.position = temp_v2;
        }
        Vector3 temp_v3 = transform.position;
        temp_v3.x = -999;
        transform.position = temp_v3;
        var new_y = Random.Range(0, -3);
        Vector3 temp_v4 = transform.position;
        temp_v4.y = new_y;
        transform.position = temp_v4;
        yield break;
    }

    public virtual void Main()
    {
    }
}
