/*
 * Runs the enemy's animation-driven behaviour: hit tinting, flinch holds, attack timing, reactions
 * to being struck and scripted boss moves. The current state name lives in anm; ChangeState and
 * PlayAnim set it, and PlayAnimation turns it into clip playback and attack sounds. DoTiming reads
 * enemy_timing, a Hashtable keyed by this object's name, then by clip name, to decide when a
 * playing attack hurts the player, shakes the camera or spawns effects. Flash reacts to a hit on
 * this enemy by setting tint_time for ColorEffects and counting hits to trigger counterattacks.
 * The boss coroutines set bossTakingOver while they run and clear it when done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;

public partial class AIFollow : InteractiveObject
{

	/// <summary>
	/// Fades the tint from hit_color back to white over 0.1 s after tint_time. For example, 0.05 s
	/// after a hit the colour is halfway between the two. After the fade it writes white only if
	/// the colour is not already white.
	/// </summary>
	virtual protected void ColorEffects()
	{
		if ((Time.time - tint_time) <= 0.1f)
			mesh.renderer.material.color = Color.Lerp(hit_color, Color.white, (Time.time - tint_time)/0.1f);
		else if (mesh.renderer.material.color != Color.white)
			mesh.renderer.material.color = Color.white;
	}

	/// <summary>
	/// Freezes the hit clip partway through for flinch_hold_length seconds, then lets it finish. It
	/// resets the hold, count and clip speed when there is no state, the state's clip has stopped,
	/// or flinch_count is above 2.
	/// </summary>
	virtual protected void FlinchTiming()
	{
		if (anm == string.Empty ||
		    !transform.animation.IsPlaying(anm) ||
		    flinch_count > 2)
		{
			flinch_holding = false;
			flinch_count   = 0;
			transform.animation[hit_anim].speed = 1.0f;
			return;
		}
		if (anm != hit_anim) return;
		// Only counts of 1 and 2 reach this line, and they select the first and second hold
		// points.
		float normalized_time = flinch_hold_timing[flinch_count-1];
		// The jump to the hold point happens once per hold. Later frames only switch the speed
		// between 0 (paused) and 1 (running).
		if (!flinch_holding)
		{
			flinch_holding   = true;
			flinch_hold_time = Time.time;
			transform.animation[anm].speed = 1.0f;
			transform.animation[anm].normalizedTime = normalized_time;
			print("HOLDING");
		}
		if (flinch_holding)
		{
			if (Time.time > (flinch_hold_time + flinch_hold_length))
				transform.animation[anm].speed = 1.0f;
			else
				transform.animation[anm].speed = 0;
		}
	}

	/// <summary>
	/// Only attack states start at once. Other states are left for PlayAnimation to start.
	/// </summary>
	virtual protected void PlayAnim(string in_anim)
	{
		anm = in_anim;
		if (in_anim.Contains("attack")) transform.animation.Play(anm);
	}

	virtual protected void PlayAnimation()
	{
		// While the state is unchanged, looping states are played again. Attacks and the hit,
		// knockdown and death clips are left alone so they can run out.
		if (anm == prev_anm)
		{
			if (anm != "attack1" &&
			    anm != "attack2" &&
			    anm != "attack3" &&
			    anm != "attack4" &&
			    anm != "attack5" &&
			    anm != "attack6" &&
			    anm != hit_anim &&
			    anm != knockdown_anim &&
			    anm != death_anim) transform.animation.Play(anm);
		}
		else
		{
			// On a state change, at most one attack sound plays, chosen by the attack's number.
			if      (attack1_sound != null && anm == "attack1") sfx.PlayOneShot(attack1_sound);
			else if (attack2_sound != null && anm == "attack2") sfx.PlayOneShot(attack2_sound);
			else if (attack3_sound != null && anm == "attack3") sfx.PlayOneShot(attack3_sound);
			else if (attack4_sound != null && anm == "attack4") sfx.PlayOneShot(attack4_sound);
			else if (attack5_sound != null && anm == "attack5") sfx.PlayOneShot(attack5_sound);
			else if (attack6_sound != null && anm == "attack6") sfx.PlayOneShot(attack6_sound);
			transform.animation.Play(anm);
		}
	}

	public virtual void ForceSFXOff()
	{
		if (sfx != null) sfx.Stop();
	}

	virtual public Boolean HasTiming()
	{
		return ((enemy_timing.ContainsKey(name)) ? true : false);
	}

	/// <summary>
	/// Each entry under this name maps a clip name to a Hashtable with time, shake, type, effect,
	/// effect_x and effect_y values.
	/// </summary>
	public virtual void DoTiming()
	{
		if (!HasTiming()) return;
		Boolean did_at_least_one = false;
		foreach (DictionaryEntry attack_entry in enemy_timing[name] as Hashtable)
		{
			var      key   = attack_entry.Key as String;
			var      value = attack_entry.Value as Hashtable;
			if (!transform.animation.IsPlaying(key)) continue;
			var      hit_time  = Convert.ToSingle(value["time"]);
			var      shake     = Convert.ToSingle(value["shake"]);
			var      do_type   = value["type"] as String;
			var      effect    = value["effect"] as String;
			var      x_offset  = Convert.ToSingle(value["effect_x"]);
			var      y_offset  = Convert.ToSingle(value["effect_y"]);
			// A hit fires only within ±0.1 normalized time of the timing point; for a hit_time of
			// 0.5 that is 0.4 to 0.6.
			if (!CheckAnimationTime(key, hit_time-0.1f, hit_time+0.1f)) continue;
			// did_special_fx makes a timing window fire once. It stays set until a frame in which
			// no window matches, which clears it at the end.
			if (did_special_fx) return;
			did_at_least_one = true;
			did_special_fx   = true;
			hit_wait_before  = 0;
			// Each hit moves this entry's stored time forward by 0.15 and clears the latch, so
			// attack3 lands several hits per playback: 0.25, 0.40, 0.55, 0.70, 0.85, 1.00. At 1.00
			// the time resets to 0.25 and the latch stays set. The change is written into the
			// shared table, so it persists between playbacks.
			if (name == "moguraboss" && key == "attack3")
			{
				print(hit_time);
				if (hit_time <= 0.85f)
				{
					value["time"]  = hit_time+0.15f;
					did_special_fx = false;
				}
				else
					value["time"]  = 0.25f;
			}
			// Entries with a time of 0 never hit the player. They can still shake the camera or
			// spawn effects.
			if (hit_time != 0)
			{
				// num_times_successful_hit rises in Flash. Once it reaches 2, the next timed hit
				// becomes a kickback and the count restarts.
				if (name.Contains("obakemono_2") && (num_times_successful_hit >= 2))
				{
					num_times_successful_hit = 0;
					do_type = "kickback";
				}
				// The knockdown type calls DoPlayerHit(false, true), knockback calls (true,
				// false), kickback sets the third flag, and any other type gets a plain hit.
				if      (do_type == "knockdown") DoPlayerHit(false, true );
				else if (do_type == "knockback") DoPlayerHit(true,  false);
				else if (do_type == "kickback" ) StartCoroutine(DoPlayerHit(false, false, true));
				else                             DoPlayerHit();
				if (name == "moguraboss" && key == "attack3") didhit = false;
			}
			if (shake != 0) camera_script.DoShake(shake, 0.97f);
			if (!String.IsNullOrEmpty(effect))
				DoFX(effect, x_offset, y_offset);
		}
		if (!did_at_least_one) did_special_fx = false;
	}

	virtual public void DoFX(string in_name, float in_x_offset, float in_y_offset, float in_z_offset)
	{
		// Mirrors the x offset to match facing. A negative localScale.x flips it, and
		// reverse_animations flips it again. An offset of 2 with scale -1 and no reverse lands at
		// x - 2.
		float facingDirection = 1;
		if (transform.localScale.x<0) facingDirection = -1;
		if (reverse_animations) facingDirection = -facingDirection;
		specialFXManager.StartFX(new Vector3(transform.position.x+in_x_offset*facingDirection, transform.position.y+in_y_offset, transform.position.z+in_z_offset), in_name);
	}

	virtual public void DoFX(string in_name, float in_x_offset, float in_y_offset)
	{
		DoFX(in_name, in_x_offset, in_y_offset, -0.1f);
	}

	/// <summary>
	/// Both bounds are inclusive, and the check fails if the clip is not playing.
	/// </summary>
	virtual public Boolean CheckAnimationTime(string in_name, float in_start_time, float in_end_time)
	{
		if (!transform.animation.IsPlaying(in_name)) return false;
		if (transform.animation[in_name].normalizedTime <  in_start_time) return false;
		if (transform.animation[in_name].normalizedTime >  in_end_time)   return false;
		return true;
	}

	/// <summary>
	/// Waits 0.6 s, then spawns rock debris at the enemy's position, offset -0.1 on z.
	/// </summary>
	virtual public IEnumerator DoMoguraFX()
	{
		yield return new WaitForSeconds(0.6f);
		specialFXManager.StartFX(new Vector3(transform.position.x, transform.position.y, transform.position.z-0.1f), "debrisRockBrown");
	}

	virtual public void DoKappaFX()
	{
		print("Kappa FX go here!");
	}

	virtual public void MoguraSurface()
	{
		transform.animation.Play("surface");
		HandlePauseAnims(true);
	}

	virtual public void KappaLeap()
	{
		transform.animation.Play("leap");
		HandlePauseAnims(true);
	}

	virtual public void ForceDidHit(Boolean isActive)
	{
		didhit = isActive;
	}

	/// <summary>
	/// A blocked hit uses hit_effect and an unblocked one uses white sparks. Nothing spawns when
	/// hit_effect is empty, even for an unblocked hit, or while sasuke plays attack6.
	/// </summary>
	virtual public void DoPlayerFlash(Transform in_target, Boolean in_blocked)
	{
		var which_effect = hit_effect;
		if (!in_blocked) which_effect = "hitSparksWhite";
		if (name.Contains("sasuke")  && (transform.animation.IsPlaying("attack6"))) return;
		if (hit_effect != string.Empty) specialFXManager.StartFX(new Vector3(in_target.position.x, in_target.position.y + 2, in_target.position.z - 0.1f), which_effect);
	}

	virtual public void DoPlayerHit()
	{
		StartCoroutine(DoPlayerHit(false, false, false));
	}

	virtual public void DoPlayerHit(Boolean in_knockback, Boolean in_knockdown)
	{
		StartCoroutine(DoPlayerHit(in_knockback, in_knockdown, false));
	}

	/// <summary>
	/// Re-reads the target from whichever object is tagged Player.
	/// </summary>
	virtual public void ForceTargetInfo()
	{
		target_go       = GameObject.FindWithTag("Player");
		target          = target_go.transform;
		target_position = target.position;
	}

	/// <summary>
	/// Once the death state is set it never changes here. foxfire records the new state without
	/// playing a clip.
	/// </summary>
	virtual public void ChangeState(object in_state)
	{
		if (anm == death_anim) return;
		anm = in_state as String;
		if (name.Contains("foxfire")) return;
		transform.animation.Play(anm);
	}

	/// <summary>
	/// Lets the state name differ from the clip played, and rewinds that clip so it starts from the
	/// beginning. Unlike the one-argument version, it has no death guard.
	/// </summary>
	virtual public void ChangeState(object in_state, string in_anim)
	{
		anm = in_state as String;
		transform.animation.Rewind(in_anim);
		transform.animation.Play(in_anim);
	}

	/// <summary>
	/// Ignores hits during death or knockdown. Otherwise it plays the hurt sound and restarts the
	/// tint fade.
	/// </summary>
	override public IEnumerator Flash()
	{
		if (transform.animation.IsPlaying(death_anim) ||
		    anm == death_anim                         ||
		    transform.animation.IsPlaying(knockdown_anim) ||
		    anm == knockdown_anim) yield break;
		if (get_hit_sound != null) sfx.PlayOneShot(get_hit_sound);
		tint_time = Time.time;
		if      (do_knockdown && knockdown_anim != string.Empty)
		{
			ChangeState(knockdown_anim);
			transform.animation.Rewind();
		}
		else if (hit_anim     != string.Empty)
			ChangeState(hit_anim);
		num_times_successful_hit++;
		// Because of short-circuit evaluation, num_hits_in_a_row only rises when the name test
		// passes, and the post-increment compares the old value. So mogura digs from the second
		// hit on, never resetting here. The obakemono_2 boss counterattacks on the second hit, and
		// shadowdemon and hebi on the third; these three reset the count.
		if (name.Contains("moguraboss") && num_hits_in_a_row++ >= 1)
		{
			anm = "dig";
			transform.animation.Play("dig");
			camera_script.DoShake(0.85f, 0.97f);
			sfx.PlayOneShot(dig_sound);
		}
		else if (name.Contains("obakemono_2") && is_boss && num_hits_in_a_row++ >= 1)
		{
			anm = "attack1";
			transform.animation.Play("attack1");
			state = "attacking";
			// Sets target_position to the enemy's current x and y.
			target_position.x = transform.position.x;
			target_position.y = transform.position.y;
			num_hits_in_a_row = 0;
		}
		else if (name.Contains("shadowdemon") && num_hits_in_a_row++ >= 2)
		{
			anm = "attack2";
			transform.animation.Play("attack2");
			state = "attacking";
			target_position.x = transform.position.x;
			target_position.y = transform.position.y;
			num_hits_in_a_row = 0;
		}
		else if (name.Contains("hebi") && num_hits_in_a_row++ >= 2)
		{
			anm = "attack1";
			transform.animation.Play("attack1");
			state = "attacking";
			target_position.x = transform.position.x;
			target_position.y = transform.position.y;
			num_hits_in_a_row = 0;
		}
		
		// The two waits total 0.5 s before the method checks for a knockdown, which it then polls
		// every 0.1 s until it ends.
		yield return new WaitForSeconds(0.25f);
		yield return new WaitForSeconds(0.25f);
		if (anm != death_anim)
			while (transform.animation.IsPlaying(knockdown_anim))
				yield return new WaitForSeconds(0.1f);

		// After the hit reaction, nue is returned to idle through its NueBossAI component.
		if (name == "nue")
			((NueBossAI)gameObject.GetComponent(typeof(NueBossAI))).GoToIdle();
	}

	/// <summary>
	/// Loops clubidle for three clip lengths. Every 0.75 s it drops one of the two drop objects,
	/// picked by an even or odd random integer, 9 units above the player. stalagTimer starts at
	/// 1.0, so the first drop happens on the first frame.
	/// </summary>
	virtual public IEnumerator OgreStalagtiteRain()
	{
		var plyr = GameObject.FindWithTag("Player");

		var stalagTimer = 1.0f;
		nekobossTimer = 0;
		stalagRainBegun = true;
		transform.animation["clubidle"].wrapMode = WrapMode.Loop;

		ChangeState("clubidle");

		while(nekobossTimer < transform.animation["clubidle"].length*3){
			nekobossTimer+=Time.deltaTime;
			stalagTimer+=Time.deltaTime;

			if(stalagTimer>0.75f){
				stalagTimer = 0;
				Transform bomb = null;
				if (UnityEngine.Random.Range(0,100)%2==0)
				         bomb = (Transform)Instantiate(drop_object, new Vector3(plyr.transform.position.x, plyr.transform.position.y+9, plyr.transform.position.z), Quaternion.identity);
				else bomb = (Transform)Instantiate(drop_object2, new Vector3(plyr.transform.position.x, plyr.transform.position.y+9, plyr.transform.position.z), Quaternion.identity);
				Bomb bomb_code = (Bomb)bomb.GetComponent(typeof(Bomb));
				bomb_code.Drop(6.54f, 0.75f);
			}
			yield return new WaitForEndOfFrame();
		}

		// Ends by jumping into attack3, 0.65 s into the clip.
		ChangeState("attack3");
		transform.animation["attack3"].time = 0.65f;
		bossTakingOver = false;
	}

	virtual public IEnumerator TurnHebiAround()
	{
		// Turns are ignored within 3 s of the previous one.
		if (Time.time - lastHebiTurnAround < 3f) yield break;
		lastHebiTurnAround = Time.time;
		bossTakingOver = true;
		transform.animation["coil"].time = 0;
		transform.animation["coil"].wrapMode = WrapMode.Once;
		transform.animation.Play("coil");

		// Plays coil until half its length, flips the x scale to turn around, then waits for coil
		// to end before releasing bossTakingOver.
		while(transform.animation["coil"].time < transform.animation["coil"].length/2){
			transform.animation.Play("coil");
			yield return new WaitForEndOfFrame();
		}
		var newXScale = -1f*transform.localScale.x;
		var tempScale = transform.localScale;
		tempScale.x = newXScale;
		transform.localScale = tempScale;
		while(transform.animation.IsPlaying("coil")){ 
			yield return new WaitForEndOfFrame();
		}
		bossTakingOver = false;
	}

	virtual public void KillHebiLeap()
	{
		// Stopping by name only affects a HebiLeap started with the string form of StartCoroutine.
		StopCoroutine("HebiLeap");
	}

	/// <summary>
	/// After 1.06 s the player's position is captured, and the enemy is moved toward it while the
	/// clip time runs from 1.06 to 1.44. For example, a time of 1.25 gives a fraction of 0.5, or
	/// halfway. When the clip ends the state returns to idle.
	/// </summary>
	virtual public IEnumerator HebiLeap()
	{
		ChangeState("attack4");
		audio.PlayOneShot(attack4_sound);
		yield return new WaitForSeconds(1.06f);

		var plyr = GameObject.FindWithTag("Player");

		var startLoc = transform.position;
		var endLoc   = plyr.transform.position;

		while (transform.animation["attack4"].time < 1.44f)
		{
			transform.position = Vector3.Lerp(startLoc, endLoc, (transform.animation["attack4"].time-1.06f)/0.38f);
			yield return new WaitForEndOfFrame();
		}

		while(transform.animation.IsPlaying("attack4") == true){
			yield return new WaitForEndOfFrame();
		}

		ChangeState("idle");
	}

	/// <summary>
	/// Plays teleport forward and hides the mesh, then moves the enemy next to the player. It then
	/// shows the mesh and plays teleport in reverse, with effects at each step.
	/// </summary>
	virtual public IEnumerator NekoBossTeleport()
	{
		bossTakingOver = true;

		transform.animation["teleport"].wrapMode = WrapMode.Once;
		transform.animation["teleport"].time = 0;
		transform.animation["teleport"].speed = 1;
		transform.animation.Play("teleport");
		sfx.PlayOneShot(splash_sound);
		specialFXManager.StartFX("CFXM_CircularLightWall_MOD");

		
		yield return new WaitForSeconds(transform.animation["teleport"].length);
		
		var mesh = transform.Find("unifiedMesh").gameObject;
		mesh.renderer.enabled = false;
		specialFXManager.StartFX("CFXM_ElectricityBall_MOD");
		specialFXManager.StartFX("CFXM_ElectricityBolt_MOD");
		specialFXManager.StartFX("CFXM_Flash_MOD");
		
		
		yield return new WaitForSeconds(1.8f);
		
		var playerTransform = GameObject.FindWithTag("Player").transform;
		var newLoc          = playerTransform.position;
		// Lands 3 units on the side the player's scale sign marks as behind, then takes the
		// opposite x-scale sign to the player's.
		if (playerTransform.localScale.x<0) newLoc.x += 3;
		else                                  newLoc.x -= 3;
		transform.position = new Vector3(newLoc.x, newLoc.y, transform.position.z);

		var newXScale = -playerTransform.localScale.x;
		transform.localScale = new Vector3(newXScale, transform.localScale.y, transform.localScale.z);
		mesh.renderer.enabled = true;
		yield return new WaitForEndOfFrame();
		sfx.PlayOneShot(splash_sound);
		specialFXManager.StartFX("CFXM_CircularLightWall_MOD");
		// Reverse playback starts from the clip's end with speed -1.
		transform.animation["teleport"].time = transform.animation["teleport"].length;
		transform.animation["teleport"].speed = -1;
		transform.animation.Play("teleport");
		
		
		yield return new WaitForSeconds(transform.animation["teleport"].length);
		specialFXManager.StartFX("CFXM_ElectricityBall_MOD");
		specialFXManager.StartFX("CFXM_ElectricityBolt_MOD");
		specialFXManager.StartFX("CFXM_Flash_MOD");
		bossTakingOver = false;
	}

	/// <summary>
	/// Re-shows the mesh, which a teleport may have hidden, and places the boss at the given local
	/// x and y. It then plays idle and starts the next cutscene without its first argument set.
	/// </summary>
	virtual public void DoBossDeath(float xPos, float yPos)
	{
		var mesh  = transform.Find("unifiedMesh").gameObject;
		mesh.renderer.enabled = true;
		transform.localPosition = new Vector3(xPos,transform.localPosition.y,transform.localPosition.z);
		transform.localPosition = new Vector3(transform.localPosition.x,yPos,transform.localPosition.z);
		transform.animation.Play("idle");
		var cutsceneManager = GameObject.FindGameObjectWithTag("CutsceneManager");
		((CutsceneManager)cutsceneManager.GetComponent(typeof(CutsceneManager))).BeginNextCutscene(false);
	}
  
	/// <summary>
	/// Same as DoBossDeath, but plays the given clip instead of idle.
	/// </summary>
	virtual public void DoBossDeathSpecial(float xPos, float yPos, string anim)
	{
		var mesh  = transform.Find("unifiedMesh").gameObject;
		mesh.renderer.enabled = true;
		transform.localPosition = new Vector3(xPos,transform.localPosition.y,transform.localPosition.z);
		transform.localPosition = new Vector3(transform.localPosition.x,yPos,transform.localPosition.z);
		transform.animation.Play(anim);
		var cutsceneManager = GameObject.FindGameObjectWithTag("CutsceneManager");
		((CutsceneManager)cutsceneManager.GetComponent(typeof(CutsceneManager))).BeginNextCutscene(false);
	}

	virtual public IEnumerator ShowDeathBubble()
	{
		var death_bubbles = GameObject.FindWithTag("DeathBubbles");
		var off_x = 4.0f;
		// The bubble sits 4 units to one side, picked from the scale sign and flipped by
		// reverse_animations. yokaibird centres it, kappa uses 2, and nekoboss keeps the computed
		// offset but waits 2 s first.
		if ((transform.localScale.x > 0 && !reverse_animations) || (transform.localScale.x < 0 && reverse_animations)) off_x = -off_x;
		if (name.Contains("yokaibird")) off_x = 0;
		else if (name.Contains("nekoboss")) yield return new WaitForSeconds(2.0f);
		else if (name.Contains("kappa")) off_x = 2.0f;
		if (death_bubbles != null)
		{
			yield return new WaitForSeconds(0.3f);
			((DeathBubbles)death_bubbles.GetComponent(typeof(DeathBubbles))).Show(transform, off_x, 1.0f);
		}
	}

	/// <summary>
	/// Debug helper for bosses only. It resets hits to 0 and redraws the boss bar as floor(100 *
	/// hits / hitPoints), which is 0 here; assassin uses the second bar.
	/// </summary>
	virtual public void DBGGiveBossHealth()
	{
		if (!is_boss) { Debug.LogWarning("warning: trying to give non boss health"); return; }
		hits = 0;
		if (gameObject.name == "assassin")
			uiContainer.UpdateSecondBossBar(Mathf.FloorToInt(100*(UnityScript.Lang.UnityBuiltins.parseFloat(hits)/UnityScript.Lang.UnityBuiltins.parseFloat(hitPoints))));
		else 
			uiContainer.UpdateBossBar(Mathf.FloorToInt(100*(((float)hits)/(float)hitPoints)));
	}

}
