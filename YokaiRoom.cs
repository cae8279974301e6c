/*
 * Start finds the MCP, the effects manager, the player and the exit item, and hides the item. It
 * then fades in, restores the score saved under "xferScore" and starts cutscene 0. ShowRoomItem
 * reveals the item with a sound, effects and a bouncing drop, and turns on the pickup check in
 * Update. Update compares a point offset from the item with a point above the player. Within 0.75
 * units, it records the shintai named by the item, hides the item, and runs FadeAndLoadHub.
 * FadeAndLoadHub fades out, stores the score under the same key and loads the hub level.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class YokaiRoom : MonoBehaviour{
	public AudioSource shintaiDropSound;
	public AudioSource shintaiPickupSound;
	
	Transform player;
	GameObject fade;
	
	GameObject exitItem;
	bool checkInput;
	private MCP _MCP;
	
	SpecialFXManager specialFXManager;
	
	private Vector3 shintaiOffsetPos;
	private Vector3 usagiOffsetPos;
	private float dist;
	private Vector3 shintaiOffsets = new Vector3(1.75f, 0, 0);
	private Vector3 usagiOffsets = new Vector3(0, 1.16f, 0);
	
	public virtual IEnumerator Start(){
		GameObject go = GameObject.FindGameObjectWithTag("MCP");

		if(go != null) _MCP = go.GetComponent(typeof(MCP)) as MCP;
		
		go = GameObject.FindGameObjectWithTag("SpecialFXManagerInGame");
		if(go != null) specialFXManager = go.GetComponent(typeof(SpecialFXManager)) as SpecialFXManager;
		
		player = GameObject.FindWithTag("Player").transform;
		exitItem = GameObject.FindGameObjectWithTag("Exit Item");
		//get rid of it
		if(exitItem != null) exitItem.active = false;
		
		checkInput = false;
		
		fade = GameObject.Find("Fade");
		// Start waits for this fade-in to finish, about two seconds, before it restores the score
		// and starts the cutscene.
		yield return StartCoroutine(HandleFade(1f, 0f));
		
		PlayerAttack playerAttack = player.GetComponent(typeof(PlayerAttack)) as PlayerAttack;
		// This is the score that FadeAndLoadHub stores just before it loads the hub.
		int xferScore = (int)StorageManager.Get("xferScore", 0);
		playerAttack.SetCurrentScore(xferScore);
		
		go = GameObject.FindGameObjectWithTag("CutsceneManager");
		StartCoroutine((go.GetComponent(typeof(CutsceneManager)) as CutsceneManager).BeginCutscene(0, false));
		
		
		
	}
	
	public virtual void ShowRoomItem(string color, Vector3 loc){
		exitItem.active = true;


		// In levels whose names contain 12-3 or 12-4, x is capped at 24. For example, a drop
		// requested at x 30 lands at x 24.
		if(Application.loadedLevelName.Contains("12-3")){
			if(loc.x > 24f){
				loc.x = 24f;
			}
		}else if(Application.loadedLevelName.Contains("12-4")){
			if(loc.x > 24f){
				loc.x = 24f;
			}
		}
		

		exitItem.transform.position = loc;
		checkInput = true;
		
		if(shintaiDropSound != null) shintaiDropSound.Play();
		
		if(!color.Equals("none") && specialFXManager != null){
			// Both effects appear 2 units right of the item. Their names are built from the
			// colour, so "red" gives CFX_Explosion_red.
			specialFXManager.StartFX(new Vector3(loc.x + 2, loc.y, loc.z), "CFX_Explosion_" + color);
			specialFXManager.StartFX(new Vector3(loc.x + 2, loc.y, loc.z), "CFX_Flash_" + color);
						
		}
		
		// The item drops 2 units over 1 second with a bouncing ease, so it settles 2 units below
		// loc.y.
		LeanTween.moveY(exitItem, exitItem.transform.position.y - 2f, 1f, new Hashtable { { "ease", new System.Func<float, float, float, float>(LeanTween.easeOutBounce) } });
	}
	
	
	
	public virtual IEnumerator FadeAndLoadHub(){
		yield return StartCoroutine(HandleFade(0f, 0.5f));
		PlayerAttack playerAttack = player.GetComponent(typeof(PlayerAttack)) as PlayerAttack;
		StorageManager.Set("xferScore", playerAttack.GetCurrentScore());
		Application.LoadLevel("Level 12-1 Yokai Hub");
	}
	
	public virtual void Update(){		
		if(checkInput==true){
			// The z value comes from the player, so depth differences do not count toward the
			// distance.
			shintaiOffsetPos = new Vector3(exitItem.transform.position.x + shintaiOffsets.x, exitItem.transform.position.y + shintaiOffsets.y, player.position.z);
			if(exitItem.name.Contains("Vase")){
				// For Vase items the point ends 0.65 units left of the item, because 1.75 - 2.4 =
				// -0.65.
				shintaiOffsetPos.x -= 2.4f;
			}
			usagiOffsetPos = new Vector3(player.position.x + usagiOffsets.x, player.position.y + usagiOffsets.y, player.position.z);
			
			Debug.DrawLine(shintaiOffsetPos, usagiOffsetPos, Color.red);
			
			dist = Vector3.Distance(shintaiOffsetPos, usagiOffsetPos);
			// Clearing checkInput below stops any repeat pickup and any second hub load on later
			// frames.
			if(dist < 0.75f){
				// These checks are independent, so a name that matches several words sets each
				// matching shintai.
				if(exitItem.name.Contains("Container")){
					_MCP.SetHaveShintai(eShintai.CONTAINER, true);
				}
				if(exitItem.name.Contains("Locket")){
					_MCP.SetHaveShintai(eShintai.LOCKET, true);
				}
				if(exitItem.name.Contains("Vase")){
					_MCP.SetHaveShintai(eShintai.VASE, true);
				}
				
				if(shintaiPickupSound != null) shintaiPickupSound.Play();
				exitItem.active = false;
				checkInput = false;
				StartCoroutine(FadeAndLoadHub());
			}
		}
	}
	
	/// <summary>
	/// lerpVal grows by half the frame time, so any fade lasts about two seconds. At 60 fps that is
	/// about 120 frames. Mathf.Lerp clamps the final overshoot to the to value.
	/// </summary>
	public virtual IEnumerator HandleFade(float from, float to){		
		fade.active = true;
		
		GUITexture guit = fade.GetComponent(typeof(GUITexture)) as GUITexture;
		
		float lerpVal = 0;
		while(lerpVal < 1f){
			lerpVal += Time.deltaTime/2;
			Color color = guit.color;
			color.a = Mathf.Lerp(from, to, lerpVal);
			guit.color = color;
			yield return new WaitForEndOfFrame();
		}
	}
}
