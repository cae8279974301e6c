/*
 * An enemy that, once Place positions and activates it, moves straight toward the tagged Player
 * every frame and flips its horizontal scale to face them. When it reaches the player it hits them
 * unless a power attack is playing, then parks itself at y = -99. DoDeath instead plays a smoke
 * puff and an optional break sound and parks it at x = -9999. Start must run first, because Update
 * and DoDeath use the player, PlayerAttack and SpecialFXManager it caches.
 */
using UnityEngine;
using System.Collections;

public class Skull : InteractiveObject
{
	public AudioClip break_sound;
	private AudioSource sfx;
	
	protected Transform player;
	protected PlayerAttack player_code;
	protected SpecialFXManager specialFXManager;
	
	protected float speed = 0.1f;
	
	override public IEnumerator Start() 
	{
		sfx = (AudioSource)gameObject.AddComponent("AudioSource");
		
		player = GameObject.FindWithTag("Player").transform;
		GameObject playerControl = GameObject.FindWithTag("Player");
		player_code = (PlayerAttack)playerControl.GetComponent(typeof(PlayerAttack));
		
		specialFXManager = (SpecialFXManager)GameObject.FindGameObjectWithTag("SpecialFXManagerInGame").GetComponent(typeof(SpecialFXManager));
		// Speed is a step per frame, not per second: at 0.1 and 60 frames per second the skull
		// covers about 6 units a second.
		speed = Random.RandomRange(0.05f,0.2f);
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
	
	override public void Update()
	{
		if (!is_active) return;	
		
		Vector3 dir = player.position - transform.position;
		dir = Vector3.Normalize(dir);
		
		Vector3 pos = transform.position;
		pos.x = pos.x + dir.x * speed;
		pos.y = pos.y + dir.y * speed;
		transform.position = pos;
		
		// Facing right is a negative x scale, so the sign flips only when it disagrees with the
		// direction, and stays as it is when dir.x is zero.
		if(dir.x > 0 && transform.localScale.x > 0) //player on right
		{
			Vector3 scale = transform.localScale;
			scale.x = 0-transform.localScale.x;
			transform.localScale = scale;
		}
		else if(dir.x < 0 && transform.localScale.x < 0)//player on left
		{
			Vector3 scale = transform.localScale;
			scale.x = 0-transform.localScale.x;
			transform.localScale = scale;
		}
		
		if(Mathf.Abs(transform.position.x-player.position.x) < 1.0f && Mathf.Abs(transform.position.y-player.position.y) < 1.0f)
		{
			if(!player.animation.IsPlaying("powerattack1") &&
				!player.animation.IsPlaying("powerattack2") &&
				!player.animation.IsPlaying("powerattack3") &&
				!player.animation.IsPlaying("powerattack4"))
			{
				StartCoroutine(player_code.GetHit(true));
				player.animation.Play("flinch");
				specialFXManager.StartFX(new Vector3(transform.position.x,transform.position.y+2.0f,transform.position.z), "smokePuff");
			}
			// Whether or not the hit landed, the skull is spent and stays inactive until Place is
			// called again.
			is_active = false;
			pos = transform.position;
			pos.y = -99;
			transform.position = pos;
		}
	}
	
	virtual public void Place(float in_x, float in_y) 
	{	
		Vector3 pos = transform.position;
		pos.x = in_x;
		pos.y = in_y;
		transform.position = pos;
		
		is_active = true;
	}
	
	override public IEnumerator DoDeath()
	{
		specialFXManager.StartFX(new Vector3(transform.position.x,transform.position.y+2.0f,transform.position.z), "smokePuff");
		if(break_sound != null)
			sfx.PlayOneShot(break_sound);
			
		is_active = false;

		Vector3 pos = transform.position;
		pos.x = -9999;
		transform.position = pos;
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
}
