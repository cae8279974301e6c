/*
 * Drives a side-scrolling camera that eases toward the player each frame and limits how far right
 * it may go based on wave progress. Start turns the per-wave kill counts into running totals, and
 * CheckWaveStatus compares the player's kill count against them to choose current_section and
 * max_x, the rightmost x the camera may reach. Update moves the camera through easing, clamping,
 * zoom adjustment and shake. When current_section differs from last_section, Update starts the
 * ShowNext coroutine. Depending on the scene name, ShowNext starts the next cutscene, spawns a
 * room item, notifies a hub, or shows the navigation arrow for three seconds.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class CameraScroll : MonoBehaviour
{
    private CutsceneManager cutsceneManager;
    private UIContainer uiContainer;
    /// <summary>
    /// Boxed copy of the eight wave_N_x values, indexed by current_section; read only while the
    /// camera is zoomed away from orthographic size 5.
    /// </summary>
    private Array max_x_list;

    private float target_x;
    private float target_y;

    public int wave_1_kills= 0;
    public float wave_1_x= 2f;

    public int wave_2_kills;
    public float wave_2_x= 12f;

    public int wave_3_kills;
    public float wave_3_x= 22f;

    public int wave_4_kills;
    public float wave_4_x= 32f;

    public int wave_5_kills;
    public float wave_5_x= 42f;

    public int wave_6_kills;
    public float wave_6_x= 52f;

    public int wave_7_kills;
    public float wave_7_x= 62f;

    public int wave_8_kills;
    public float wave_8_x= 72f;

    public bool use_new_shake_mode= false;
    public float shake_amount= 0;
    public float shake_falloff= 0.8f;
    /// <summary>
    /// -9919 marks "not yet set"; the first Update replaces it with the camera's integer position.
    /// </summary>
    private int last_x= -9919;
    private int last_y= -9919;
    private int current_section;
    private int last_section;
    private bool is_shaking;
    public float cameraOffset= 2f;
    private bool ignoreMaxX;
    public float max_x;

    public virtual void  Start ()
    {
        target_x = transform.position.x;
        target_y = transform.position.y;

        // Converts per-wave counts into cumulative thresholds. Example: wave_1_kills=5 and
        // wave_2_kills=3 become 4 and 7, so kills 0–4 map to section 0 and kills 5–7 map to
        // section 1.
        wave_1_kills--;
        wave_2_kills += wave_1_kills;
        wave_3_kills += wave_2_kills;
        wave_4_kills += wave_3_kills;
        wave_5_kills += wave_4_kills;
        wave_6_kills += wave_5_kills;
        wave_7_kills += wave_6_kills;
        wave_8_kills += wave_7_kills;

        GameObject tempUI = GameObject.FindGameObjectWithTag("UI");
        if (tempUI != null)
            uiContainer = tempUI.GetComponent(typeof(UIContainer)) as UIContainer;

        tempUI = GameObject.FindGameObjectWithTag("CutsceneManager");
        if (tempUI != null)
            cutsceneManager = tempUI.GetComponent(typeof(CutsceneManager)) as CutsceneManager;
        // The order must match the section numbers 0–7 assigned in CheckWaveStatus, because Update
        // indexes this list with current_section.
        max_x_list= (new float[] {wave_1_x, wave_2_x, wave_3_x, wave_4_x, wave_5_x, wave_6_x, wave_7_x, wave_8_x});
        CheckWaveStatus();
        // Syncing last_section here stops the first Update from treating the starting section as a
        // change and starting ShowNext.
        last_section= current_section;
    }

    public virtual void  SetWave1Kills ( int numKills  )
     {
        // Start reads this value only once to build the cumulative thresholds, so calling this
        // after Start changes the first threshold without shifting the later ones.
        wave_1_kills = numKills;
    }

    public virtual void SetMaxX(float max_xVal)
    {
       max_x = max_xVal; 
    }

    public virtual void SetCameraOffset(float offsetVal)
    {
        cameraOffset = offsetVal;
    }

    public virtual float GetCameraOffset()
    {
        return cameraOffset;
    }

    public virtual void  Update ()
    {
        // Integer casts truncate toward zero, so an x of -0.4 is stored as 0.
        if (last_x == -9919)
            last_x = (int)transform.position.x;
        if (last_y == -9919)
            last_y = (int)transform.position.y;

        Vector3 pos;
        // Axis input nudges the camera by up to 0.1 units per frame, but the easing below pulls it
        // back toward the target on the same frame.
        float movementInput = Input.GetAxis("Horizontal");	
        pos = transform.position;
        pos.x = transform.position.x + (movementInput * 0.1f);
        transform.position = pos;
        movementInput = Input.GetAxis("Vertical");	
        pos = transform.position;
        pos.y = transform.position.y + (movementInput * 0.1f);
        transform.position = pos;
        
        GameObject player_ = GameObject.FindWithTag("Player");
        PlayerAttack player = player_.GetComponent(typeof(PlayerAttack)) as PlayerAttack;
        Transform player_transform = player_.transform;

        target_x = player_transform.position.x+cameraOffset;
        // Vertical target is half of the player height plus 2. Example: a player at y=0 gives a
        // target of 1, which the later clamp reduces to 0.78.
        target_y = (player_transform.position.y + 2) * 0.5f;
        // When zoomed in or out from size 5, the camera aims at the current section's fixed x
        // instead of following the player.
        if(camera.orthographicSize != 5)
            target_x = RuntimeServices.UnboxSingle(max_x_list[current_section]);

        pos = transform.position;
        // Moves a quarter of the remaining distance each frame. Example: camera x=0 and target 8
        // gives 2, then 3.5, approaching 8 without overshooting.
        pos.x = transform.position.x - (transform.position.x - (target_x)) / 4;
        transform.position = pos;

        pos = transform.position;
        pos.y = transform.position.y - (transform.position.y - target_y) / 4;
        transform.position = pos;
        // While an active cutscene asks for it, wave checking and the max_x clamp are both
        // skipped, so the camera can pass the section limit.
        if (cutsceneManager != null && cutsceneManager.IsCutsceneActive() && cutsceneManager.IgnoreMaxX())
            ignoreMaxX= true;
        else
            ignoreMaxX= false;



        if(!ignoreMaxX)
        {
            // CheckWaveStatus runs every frame, so a kill that crosses a threshold raises max_x
            // and changes current_section before the comparison below.
            CheckWaveStatus();
            if(transform.position.x > max_x)
            {
                pos = transform.position;
                pos.x = max_x;
                transform.position = pos;
            }
        }

        if(current_section != last_section)
        {
            // Updating last_section right after starting the coroutine means ShowNext starts once
            // per section change.
            StartCoroutine(ShowNext()); 		
            last_section= current_section;
        }

        // These clamps run before the zoom offset below, so the final y can fall under -0.23 when
        // the camera is zoomed in.
        if(transform.position.y > 0.78f)		
        {
            pos = transform.position;
            pos.y = 0.78f;
            transform.position = pos;
        }

        if(transform.position.x < -0.5f)
        {
            pos = transform.position;
            pos.x = -0.5f;
            transform.position = pos;
        }
        if(transform.position.y < -0.23f)
        {
            pos = transform.position;
            pos.y = -0.23f;
            transform.position = pos;
        }

        // At orthographic size 5, zoom_ratio=1 and no offset is applied. At size 2.5,
        // zoom_ratio=0.5 and the camera drops by 0.5.
        float zoom_ratio = camera.orthographicSize/5.0f;
        pos = transform.position;
        // For sizes above 5, zoom_ratio is greater than 1 and this raises the camera instead of
        // lowering it.
        pos.y = transform.position.y - (1.0f-zoom_ratio);	
        transform.position = pos;


        if(camera.orthographicSize < 5){
        float facing = 1;

        // Uses the sign of the player's horizontal scale as the facing direction; any scale that
        // is not zero or greater counts as facing left.
        if(!(player_transform.localScale.x >=0)){
            facing = -1;
        }

        // zoom_blend maps size 5..2.5 onto 0..1. At size 3.75, zoom_blend=0.5 and the camera moves
        // halfway toward the player. At 2.5 it centres on the player plus a 1-unit lead in the
        // facing direction.
        float zoom_blend = camera.orthographicSize - 2.5f;
        zoom_blend /= (5 - 2.5f);
        zoom_blend = 1 - zoom_blend;

        pos = transform.position;
        pos.x = transform.position.x + ((player_transform.position.x + facing)- transform.position.x) * zoom_blend;
        transform.position = pos;

        pos = transform.position;
        pos.y = transform.position.y + ((player_transform.position.y + 2) - transform.position.y) * zoom_blend;
        transform.position = pos;
        }


        // Stored as integers after the zoom adjustment but before shake, so the random offset
        // never reaches these values.
        last_x = (int)transform.position.x;
        last_y = (int)transform.position.y;

        // Each frame adds a random offset within ±shake_amount on both axes. The easing on the
        // next frame starts from the shaken position.
        if(shake_amount >  0.01f)
        {
            pos = transform.position;
            pos.x = transform.position.x+(UnityEngine.Random.Range(-shake_amount, shake_amount));
            transform.position = pos;
            pos = transform.position;
            pos.y = transform.position.y+(UnityEngine.Random.Range(-shake_amount, shake_amount));
            transform.position = pos;

            // Example: a 0.25 amount with 0.8 falloff shakes for 15 frames (0.25, 0.2, 0.16, …)
            // until it falls below 0.01 and is zeroed.
            shake_amount = shake_amount*shake_falloff; 
        } 
        else
            shake_amount = 0;

    }
   
    /// <summary>
    /// Setting both sections together means Update sees no change and does not start ShowNext.
    /// Sections other than 3–6 leave max_x unchanged.
    /// </summary>
    public virtual void ForceCurrentAndLastSectionForJei(int section){
        current_section = section;
        last_section = section;
        if(section == 3)
            max_x = wave_4_x;
        else if(section == 4)
            max_x = wave_5_x;
        else if(section == 5)
            max_x = wave_6_x;
        else if(section == 6)
            max_x = wave_7_x;
    }
    
    public virtual void CheckWaveStatus()
    {
        GameObject player_ = GameObject.FindWithTag("Player");
        PlayerAttack player = player_.GetComponent(typeof(PlayerAttack)) as PlayerAttack;

        int num_kills = player.num_kills;
        // In "Level 13" beyond section 2, the kill thresholds are bypassed, and max_x changes only
        // through ForceCurrentAndLastSectionForJei.
        if(UnityEngine.Application.loadedLevelName.Contains("Level 13") && current_section > 2)
        {
            // The exact match means the jump to section 6 happens only on the frame the count
            // equals 24, not after it goes past 24. The cutscene is started directly because the
            // forced section change does not start ShowNext.
            if(current_section == 5 && num_kills == 24)
            {               
                ForceCurrentAndLastSectionForJei(6);
                GameObject go = GameObject.FindGameObjectWithTag("CutsceneManager");
                
                CutsceneManager cutscene_manager= go.GetComponent(typeof(CutsceneManager)) as CutsceneManager;
                cutscene_manager.BeginNextCutscene(false);
            }
            return;
        }
    
        // The first threshold the kill count does not exceed wins. A zero threshold skips that
        // wave. If the count exceeds every threshold, current_section and max_x keep their
        // previous values.
        if(num_kills <= wave_1_kills)
    	{
    		max_x = wave_1_x; 
            current_section= 0;
        }
    	else if(num_kills <= wave_2_kills && wave_2_kills != 0)
    	{
    		max_x = wave_2_x;     
            current_section= 1;
        }
    	else if(num_kills <= wave_3_kills && wave_3_kills != 0)
    	{
    		max_x = wave_3_x;     
            current_section= 2;
        }
    	else if(num_kills <= wave_4_kills && wave_4_kills != 0)
    	{
    		max_x = wave_4_x;     
            current_section= 3;
        }
    	else if(num_kills <= wave_5_kills && wave_5_kills != 0)
    	{
    		max_x = wave_5_x;     
            current_section= 4;
        }
    	else if(num_kills <= wave_6_kills && wave_6_kills != 0)
    	{
    		max_x = wave_6_x;     
            current_section= 5;
        }
    	else if(num_kills <= wave_7_kills && wave_7_kills != 0)
    	{
    		max_x = wave_7_x;     
            current_section= 6;
        }
    	else if(num_kills <= wave_8_kills && wave_8_kills != 0)
    	{
    		max_x = wave_8_x;     
            current_section= 7;
        }
    }

    public virtual void DBGCutsceneSkip( int cur_sec,  int last_sec,  int kills)
    {        
        // A last_sec that differs from cur_sec makes the next Update start ShowNext, but
        // CheckWaveStatus may first overwrite current_section from the kill count.
        current_section = cur_sec;
        last_section = last_sec;        

        GameObject player_ = GameObject.FindWithTag("Player");
        PlayerAttack player = player_.GetComponent(typeof(PlayerAttack)) as PlayerAttack;

        Debug.Log("DBGCutsceneSkip");
        player.num_kills= kills;
        // Saves the player's position and full health through StorageManager under these keys.
        StorageManager.Set("PlayerX",player.transform.position.x);
        StorageManager.Set("PlayerY",player.transform.position.y);
        StorageManager.Set("PlayerHealth",100);
    }

    public virtual void SpawnMansionKey ( string color  )
     {
        // Requires a MansionRoom on the main camera; without one, this only logs an error.
        MansionRoom mansionRoom= Camera.mainCamera.GetComponent(typeof(MansionRoom)) as MansionRoom;
        if (mansionRoom == null)
        {
            Debug.LogError("ERROR: null MansionRoom");
        }
        else
        {
            GameObject player_ = GameObject.FindWithTag("Player");
            PlayerAttack player= player_.GetComponent(typeof(PlayerAttack)) as PlayerAttack;
            // The key appears where the last enemy died, at a fixed height of -0.74 and 0.5 lower
            // on z.
            Vector3 pos= player.lastEnemyKillLocation;
            pos.y = -0.74f;
            pos.z = pos.z - 0.5f;
            mansionRoom.ShowRoomItem(color,pos);
        }
    }

    public virtual void SpawnShantai ( string color  )
     {
         YokaiRoom yokaiRoom= Camera.mainCamera.GetComponent(typeof(YokaiRoom)) as YokaiRoom;
        if (yokaiRoom == null)
        {
            Debug.LogError("ERROR: null yokaiRoom");
        }
        else
        {
            GameObject player_ = GameObject.FindWithTag("Player");
            PlayerAttack player= player_.GetComponent(typeof(PlayerAttack)) as PlayerAttack;
            Vector3 pos= player.lastEnemyKillLocation;
            pos.y = 1;
            pos.z = pos.z - 0.5f;
            // Overrides the z set on the previous line; the final z is 0.1 past the player's z, at
            // a fixed y of 1.
            pos.z= player_.transform.position.z+0.1f;
            yokaiRoom.ShowRoomItem(color,pos);
        }
    }

    public virtual void StartNextCutscene ()
     {
        // Assumes an object tagged CutsceneManager exists, with a CutsceneManager component on it.
        GameObject go = GameObject.FindGameObjectWithTag("CutsceneManager");                
        CutsceneManager cutscene_manager = go.GetComponent(typeof(CutsceneManager)) as CutsceneManager;
        cutscene_manager.BeginNextCutscene(false);
    }

    // This function shows the direction arrow for a few seconds when you've completed a wave
    public virtual IEnumerator ShowNext ()
     {
        // Only the first branch whose scene-name test matches runs, and most tests use Contains,
        // so the branch order matters when names overlap.
        print("app name: " + UnityEngine.Application.loadedLevelName + " #############################ShowNext current_section: " + current_section);
        // Both hub branches always end here, so in hub scenes the arrow never appears.
        if(UnityEngine.Application.loadedLevelName.Contains("Mansion Hub"))
        {
            
            MansionHub mansionHub = Camera.mainCamera.GetComponent(typeof(MansionHub)) as MansionHub;
            if (mansionHub != null)
            {
                mansionHub.HandleAllEnemiesKilled();
            }
            yield break;
        }
        else if(UnityEngine.Application.loadedLevelName.Contains("12-4"))
        {
            if(current_section == 3)
            {
                SpawnShantai("GREEN2");
            }
        }
        else if(UnityEngine.Application.loadedLevelName.Contains("12-2"))
        {
            if(current_section == 2)
            {
                StartNextCutscene();
                yield break;
            }
            else if(current_section == 3)
            {
                StartNextCutscene();
                yield break;
            }
        }
        else if(UnityEngine.Application.loadedLevelName.Contains("Kitchen"))
        {
            if(current_section == 1)
            {
                StartNextCutscene();
                yield break;
            }
            else if(current_section == 3)
            {
                SpawnMansionKey("BLUE");
                yield break;
            }
        }
        else if(UnityEngine.Application.loadedLevelName.Contains("Baths"))
        {
            if(current_section == 2)
            {
                StartNextCutscene();
                yield break;
            }
            else if(current_section == 3)
            {
                SpawnMansionKey("RED");
                yield break;
            }
        }
        else if(UnityEngine.Application.loadedLevelName.Contains("Dojo"))
        {
            if(current_section == 2)
            {
                StartNextCutscene();
                yield break;
            }
            else if(current_section == 3)
            {
                SpawnMansionKey("GREEN");
                yield break;
            }
        }
        else if(UnityEngine.Application.loadedLevelName.Contains("Yokai Hub"))
        {
            YokaiHub yokaiHub = Camera.mainCamera.GetComponent(typeof(YokaiHub)) as YokaiHub;
            if (yokaiHub != null)
            {
                yokaiHub.HandleBossKilled();
            }
            yield break;
        }
        else if(UnityEngine.Application.loadedLevelName.Contains("Yokai Stream"))
        {
            if(current_section == 3)
            {
                StartNextCutscene();
                yield break;
            }
            else if(current_section == 4)
            {
                SpawnShantai("GREEN2");
                yield break;
            }
        }
        else if(UnityEngine.Application.loadedLevelName.Contains("Deep Forest"))
        {
            if(current_section < 2 || current_section == 4 || current_section == 5)
            {
                StartNextCutscene();
                yield break;
            }
        }
        else if(UnityEngine.Application.loadedLevelName.Contains("EVRIVIK"))
        {
            if(current_section == 5)
            {
                StartNextCutscene();
                yield break;
            }
        }
        else if(UnityEngine.Application.loadedLevelName.Contains("9-1 Secret Shrine"))
        {
            if(current_section == 2 || current_section == 4)
            {
                StartNextCutscene();
                yield break;
            }
        }
        else if(UnityEngine.Application.loadedLevelName.Contains("10-1 Road"))
        {			
            if(current_section == 2 || current_section == 5 || current_section == 6)
            {
                StartNextCutscene();
                yield break;
            }
        }
        else if(UnityEngine.Application.loadedLevelName.Contains("9-2 Secret Shrine") || UnityEngine.Application.loadedLevelName.Contains("8-1 Swamp")
            || UnityEngine.Application.loadedLevelName.Contains("11-1 Atsuta") || UnityEngine.Application.loadedLevelName.Contains("Sanshobo Temple")
            || UnityEngine.Application.loadedLevelName.Contains("Mansion Boss"))
        {
            StartNextCutscene();
            yield break;
        }
        else if(UnityEngine.Application.loadedLevelName.Contains("4-1 Forest") || UnityEngine.Application.loadedLevelName.Contains("7-1 Mines"))
        {			
            if(current_section == 4)
            {
                StartNextCutscene();
                yield break;
            }
        }
        else if(UnityEngine.Application.loadedLevelName.Equals("Level 1"))
        {
            // This branch uses Equals, so "Level 13" does not match it and reaches its own branch
            // below. In "Level 1", every section except 2 starts a cutscene.
            if(current_section != 2)
            {
                StartNextCutscene();
                yield break;
            }
        }
        else if(UnityEngine.Application.loadedLevelName.Contains("Level 13"))
        {
            if(current_section == 2 || current_section == 3 || current_section == 4 || current_section == 5 || current_section == 6)
            {
                StartNextCutscene();
                yield break;
            }
        }
        else 
        {
            // Scene names not listed above start the next cutscene whenever a CutsceneManager
            // exists; if none exists, control falls through to the arrow.
            GameObject go = GameObject.FindGameObjectWithTag("CutsceneManager");                
            if (go != null) 
            {
                CutsceneManager cutscene_manager= go.GetComponent(typeof(CutsceneManager)) as CutsceneManager;
                cutscene_manager.BeginNextCutscene(false);
                yield break;
            }
        }
        // Reached only by branches that did not yield break. The arrow stays on for three seconds
        // and is then turned off.
        uiContainer.ToggleNavArrow(true);
		
        yield return new WaitForSeconds (3);
        uiContainer.ToggleNavArrow(false);	
    }
    public virtual void DoShake(object in_shake_amount,object in_falloff)
    {
        // The values arrive as objects and are unboxed as floats. Example: an amount of 0.5 with a
        // falloff of 0.5 falls below 0.01 after 6 shaking frames.
        shake_amount = RuntimeServices.UnboxSingle(in_shake_amount);
        shake_falloff = RuntimeServices.UnboxSingle(in_falloff);
    }
    public virtual void DoShake(object in_shake_amount)
    {
        // Default falloff is 0.8, and the parameterless overload supplies an amount of 0.25.
        DoShake(in_shake_amount, 0.8f);
    }
    public virtual void DoShake()
    {
        DoShake(0.25f);
    }
    public virtual void DoPlayerShake()
    {
        // Produces the same shake as calling DoShake() directly.
        DoShake();
    }
}
