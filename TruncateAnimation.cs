/*
 * Restarts a named clip once its playback reaches a cutoff, given in seconds or, when
 * normalizedTime is set, as a fraction of the clip's length.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class TruncateAnimation : MonoBehaviour
{
    public string anim;

    public float time;

    public bool normalizedTime;

    public TruncateAnimation()
    {
        this.anim = string.Empty;
    }

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        // With normalizedTime true and time 0.5, the clip restarts from its start when halfway
        // through.
        if (this.transform.animation.IsPlaying(this.anim))
            if (this.normalizedTime)
            {
                if (this.transform.animation[this.anim].normalizedTime >= this.time)
                    this.transform.animation.Rewind(this.anim);
            }
            else if (this.transform.animation[this.anim].time >= this.time)
                this.transform.animation.Rewind(this.anim);
    }
}
