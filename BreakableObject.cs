/*
 * Turns a scenery object into a breakable that yields a reward. Start poses the break animation
 * and reads a level number from the scene name. DoDeath places a flash effect and spawns coins
 * scaled by that number, random health, or a room item. It then plays the break and blinks the
 * mesh through DoBlink. Finally it moves the object off to the side and hides it.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class BreakableObject : InteractiveObject
{
	public string reward = "coin";
	public string break_anim = "destruction";
	public AudioClip break_sound;
	private AudioSource sfx;
	private int level_num;

	public override IEnumerator Start ()
	{
		is_active = true;

		MovieClipBehaviour mbh = (MovieClipBehaviour)transform.GetComponent(typeof(MovieClipBehaviour));
		if (mbh != null)
			mbh.movieClip.gotoAndStop(1);

		sfx = (AudioSource)gameObject.AddComponent("AudioSource");

		// Playing and then stopping after 0.01 seconds leaves the object posed near the start of
		// its break animation.
		transform.animation.Play(break_anim);
		yield return new WaitForSeconds(0.01f);
		transform.animation.Stop(break_anim);

		// The level number is the text after the sixth character, up to a dash if there is one:
		// "12-3" after the sixth character gives 12, and "7" gives 7.
		int dash_pos = Application.loadedLevelName.IndexOf("-");
		if (dash_pos == -1)
			level_num = int.Parse (Application.loadedLevelName.Substring (6, Application.loadedLevelName.Length - 6));
		else
			level_num = int.Parse (Application.loadedLevelName.Substring (6, dash_pos-6));
	}

	public override void Update () {}

	public override IEnumerator DoDeath ()
	{
		Transform flash_effect = GameObject.FindWithTag("Finish").transform;
		flash_effect.position = new Vector3(transform.position.x, flash_effect.position.y, flash_effect.position.z);
		flash_effect.position = new Vector3(flash_effect.position.x, transform.position.y+2, flash_effect.position.z);

		GameObject pickups = GameObject.FindWithTag("Pickups");
		
		if (reward.Equals("coin") == true)
		{
			if (pickups != null)
				((Pickups)pickups.GetComponent(typeof(Pickups))).Drop("coin", transform.position, level_num*2);
		}
		else if (reward.Equals("health") == true)
		{
			if (pickups != null)
				((Pickups)pickups.GetComponent(typeof(Pickups))).Drop("health", transform.position, UnityEngine.Random.Range(1,10));
		}
		else if (reward.Equals("key") == true)
		{
			MansionRoom mansion_room = (MansionRoom) Camera.mainCamera.GetComponent(typeof(MansionRoom));
			if (mansion_room == null)
			{
				Debug.LogError("ERROR: null MansionRoom");
				// The coroutine ends here, so no break animation, sound, blink or hiding happens
				// without a room.
				yield break;
			}

			mansion_room.ShowRoomItemAtLocation(transform.position);
		}

		transform.animation.Play(break_anim);
		if (break_sound != null)
			sfx.PlayOneShot(break_sound);

		yield return new WaitForSeconds(0.25f);

		// hide it far away
		flash_effect.position = new Vector3(-999, flash_effect.position.y, flash_effect.position.z);

		// blink for a bit
		this.StartCoroutine_Auto (DoBlink());

		yield return new WaitForSeconds(2.0f);

		// hide it far away again (just in case!)
		transform.position = new Vector3(-9999, transform.position.y, transform.position.z);

		// hide it with animation
		GameObject mesh = transform.Find("unifiedMesh").gameObject;
		// The mesh is shown again so the rewound break animation can reset its pose, then it is
		// hidden for good.
		mesh.renderer.enabled = true;

		transform.animation.Rewind(break_anim);
        transform.animation.Play(break_anim);
		yield return new WaitForSeconds(0.01f);
        transform.animation.Stop(break_anim);

		mesh.renderer.enabled = false;
	}

	public virtual IEnumerator DoBlink ()
	{
		float death_blink = 0.15f;
		GameObject mesh = transform.Find("unifiedMesh").gameObject;
		
		// The visible interval shrinks by 0.65 each cycle, from 0.15 down to about 0.011. That
		// gives seven blinks over roughly 0.55 seconds, after which the mesh stays hidden.
		while (death_blink > 0.01f)
		{
			mesh.renderer.enabled = false;
			yield return new WaitForSeconds(0.02f);
			
			mesh.renderer.enabled = true;
			yield return new WaitForSeconds(death_blink);
			
			death_blink *= 0.65f;
		}
		
		mesh.renderer.enabled = false;
	}
}
