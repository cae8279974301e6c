/*
 * Places a bubble at an offset from a source transform and plays its animation. It fades the child
 * mesh out after a delay and destroys itself once the animation is 85% through, or 3 s after Show.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class DeathBubble : MonoBehaviour
{
	private float start_time;

	public virtual void Start () {
	}

	public virtual void Show (Transform sourceTransform, float offset_x, float offset_y) {
		Vector3 pos = sourceTransform.position;
		pos.x += offset_x;
		pos.y += offset_y;
		pos.z -= 0.1f;
		this.transform.position = pos;
		this.transform.gameObject.layer = 0;
		
		this.transform.animation.Rewind("animation");
		this.transform.animation.Play("animation");
		GameObject bubble = this.transform.FindChild("unifiedMesh").gameObject;
		float fade_out_to = 0.0f;
		float fade_out_time = 1.0f;
		Hashtable fade_out_options = new Hashtable();
		fade_out_options.Add("delay", 1.5f);
		
		// Fades "unifiedMesh" to alpha 0 over 1 s after a 1.5 s delay.
		LeanTween.alpha(bubble, fade_out_to, fade_out_time, fade_out_options);
		
		start_time = Time.time;
	}

	// Update is called once per frame
	public virtual void Update () {
		// The start_time > 0 test applies the 3 s limit only after Show has run.
		if ( transform.animation["animation"].normalizedTime >= 0.85f || ((start_time > 0) && (Time.time - start_time >= 3.0f)))
		{
			UnityEngine.Object.Destroy(this.gameObject);
		}
	}
}
