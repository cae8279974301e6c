/*
 * Runs scripted cutscenes inside a level by stepping through the `cutscenes` array with coroutines
 * while player and enemy control is paused. Each Cutscene holds events, and each event holds
 * per-actor data. Start prepares the UI, the MCP and every actor, then opens the level in one of
 * three ways: it starts cutscene 0 after a fade, shows a keyboard help screen first in Level 1, or
 * resumes mid-cutscene after a comic. BeginCutscene pauses gameplay, lowers the letterbox bars and
 * calls BeginEvent(0). Each event runs its elements through StartEventElement, and its eventAction
 * then resumes the master animation, waits for input (Update then ends the event and starts the
 * next), walks actors by code, or hands control back through BarsUp and BeginGameplay. Most
 * methods index `cutscenes` with curCutScene and with that cutscene's curEvent and
 * curEventElementIndex, so these must be set before EndCurrentEvent or BeginNextEvent runs.
 */
using System.Collections;
using System;
using UnityEngine;

[Serializable]
public class CutsceneManager : MonoBehaviour
{
    /// <summary>
    /// The letterbox bars move only on local y: the top bar sits at 1.0 when hidden and 0.85 when
    /// shown, and the bottom bar at 0.0 and 0.15.
    /// </summary>
    public GameObject letterboxTop;
    public GameObject letterboxBottom;
    /// <summary>
    /// Overlay whose GUITexture alpha HandleFade animates; Start activates it so the level opens
    /// covered before the first fade-in.
    /// </summary>
    public GameObject fade;
    public AudioClip unsheathSound;
    /// <summary>
    /// Units per second passed to Vector3.MoveTowards in CODE_CONTROL events; at 4.0 and 60 frames
    /// per second an actor moves about 0.067 units per frame.
    /// </summary>
    public float codeWalkSpeed = 4.0f;
    /// <summary>
    /// Index into `cutscenes`, not the cutscene's one-based number; BeginCutscene sets it and
    /// ReturnFromComic restores it from the comic data.
    /// </summary>
    int curCutScene;
    public bool debugScene;
    public int debugSceneNum;
    /// <summary>
    /// Loops a clip started by the playRepeatSound special case until BEGIN_GAME or
    /// UsagiBreakJeiSpear stops it.
    /// </summary>
    public AudioSource repeatAudioSource;
    /// <summary>
    /// Indexed by playSound and playRepeatSound arguments, by the boss-defeat clip index, and
    /// directly at 9 in UsagiBreakJeiSpear.
    /// </summary>
    public AudioClip[] audioClips;
    public Cutscene[] cutscenes;
    /// <summary>
    /// True only after a WAIT_FOR_INPUT event, and the only condition under which Update polls for
    /// the advance input.
    /// </summary>
    bool waitingForInput;
    UIContainer uiContainer;
    GUITexture pressToAdvanceText;
    /// <summary>
    /// Seconds since input waiting began. A value of 9999 keeps the prompt hidden, WAIT_FOR_INPUT
    /// resets it to 0, and HandlePressToAdvance shows the prompt once it reaches 4.
    /// </summary>
    float pressToAdvanceTimer;
    SpecialFXManager specialFXManager;
    private MCP _MCP;
    /// <summary>
    /// Gates Update. BeginCutscene (when not continuing) and the comic-return paths set it;
    /// BEGIN_GAME, UsagiBreakJeiSpear and BeginLevel99Ending clear it.
    /// </summary>
    bool isCutsceneActive;
	
    [Serializable]
    public class CutsceneSaveData
    {
        public int x;
        public int y;
    }
    /// <summary>
    /// Fraction of the pre-cutscene music volume used while a cutscene plays; a volume of 0.5 ducks
    /// to 0.4.
    /// </summary>
    private float CUTSCENE_VOL_PERCENTAGE = 0.8f;

    public GameObject[] objectsToDeactivate;

    private MogaInput mogaInput;
    /// <summary>
    /// While true, LateUpdate pins forceActor01 and forceActor02 to the x and y in forceActorLoc01
    /// and forceActorLoc02 every frame; only the Level 8-1 comic return sets it, for the length of
    /// its fade-in.
    /// </summary>
    private bool forceActorLocationKludge;
    private GameObject forceActor01;
    private GameObject forceActor02;
    private Vector2 forceActorLoc01;
    private Vector2 forceActorLoc02;
    /// <summary>
    /// Set by BeginNextCutsceneWithBossDefeat so that the next BeginCutscene runs
    /// HandleBossPrologue on bossGameObject before the bars come down; both are cleared when
    /// gameplay resumes.
    /// </summary>
    private bool bossDefeatPrologue;
    private GameObject bossGameObject;
    /// <summary>
    /// Crossfade time in PlayActorAnim, also added to the wait after a one-shot animation; a value
    /// of 0 would switch PlayActorAnim to an immediate Play.
    /// </summary>
    private float FADE_LENGTH = 0.2f;
    public bool tmpDebug;
    public GameObject _jei;
    public GameObject _usagi;
    /// <summary>
    /// EndCurrentEvent sets this true; BeginLevel99Ending and UsagiBreakJeiSpear clear it so the
    /// input check in Update does not start another event.
    /// </summary>
    public bool shouldBeginNextEvent;
    /// <summary>
    /// Music volume before ducking, which BarsUp restores. BarsDown and cutscene 0 record it from
    /// the MCP, and ReturnFromComic takes it from the comic data.
    /// </summary>
    public float cutsceneStartVol;
    /// <summary>
    /// Set only by the fadeOut special case. It makes HandleFade finish with the fade overlay
    /// transparent, the FadeHack object moved to x 0 and the UI alpha at 0, and it makes BarsUp
    /// leave the UI at alpha 0.
    /// </summary>
    private bool fadeSwapHack;

    /// <summary>
    /// Finds the object tagged MCP, or else instantiates the "_MCP" prefab from Resources; if
    /// neither exists, _MCP stays null and later uses of it fail.
    /// </summary>
    public IEnumerator InitMCP()
    {
        GameObject go = GameObject.FindGameObjectWithTag("MCP");
        if (go == null)
        {
            UnityEngine.Object mcp = Resources.Load("_MCP");
            if (mcp != null)
            {
                go = (GameObject)Instantiate(mcp);
                // The component is read only after this frame ends, so callers that start this
                // coroutine without yielding on it (BeginCutscene, HandleInitialKeyboardControls)
                // still see _MCP as null until then.
                yield return new WaitForEndOfFrame();
                _MCP = (MCP)go.GetComponent(typeof(MCP));
            }
        }
        else
            _MCP = (MCP)go.GetComponent(typeof(MCP));
    }

    /// <summary>
    /// Restores the player's health through DBGGiveHealth once per loop pass for as long as the
    /// PlayerAttack component exists.
    /// </summary>
    public IEnumerator KeepUsagiAlive()
    {
        PlayerAttack pa = (PlayerAttack)GameObject.FindWithTag("Player").GetComponent(typeof(PlayerAttack));
        while (pa != null)
        {
            pa.DBGGiveHealth();
            yield return typeof(WaitForEndOfFrame);
        }
    }

    /// <summary>
    /// Mutes all audio through AudioListener.volume, then after a yield sets every tagged enemy's
    /// AIFollow hitPoints to 1 and starts KeepUsagiAlive.
    /// </summary>
    public IEnumerator SetupDebugStuff()
    {
        AudioListener.volume = 0;
        yield return typeof(WaitForEndOfFrame);
        GameObject[] objects = GameObject.FindGameObjectsWithTag("Enemy");
        AIFollow ai = null;
        foreach (GameObject obj in objects)
        {
            ai = (AIFollow)obj.GetComponent(typeof(AIFollow));
            if (ai != null)
            {
                if (!ai.is_boss)
                    ai.hitPoints = 1;
                ai.hitPoints = 1;
            }
        }
        StartCoroutine(KeepUsagiAlive());
    }

    /// <summary>
    /// Changes only the y of each bar's local position and skips a bar that is not assigned; Start
    /// uses it with the shown pair (0.85, 0.15) and the hidden pair (1.0, 0.0).
    /// </summary>
    public void SetLetterboxPos(float topY, float bottomY)
    {
        if (letterboxTop != null)
        {
            Vector3 topPos = letterboxTop.transform.localPosition;
            topPos.y = topY;
            letterboxTop.transform.localPosition = topPos;
        }
        if (letterboxBottom != null)
        {
            Vector3 bottomPos = letterboxBottom.transform.localPosition;
            bottomPos.y = bottomY;
            letterboxBottom.transform.localPosition = bottomPos;
        }
    }

    IEnumerator Start()
    {
        // The fade overlay is switched on at once so nothing shows before the fade-in coroutine
        // lowers its alpha.
        if (fade != null) fade.active = true;
        SetLetterboxPos(0.85f, 0.15f);
        waitingForInput = false;
        bossDefeatPrologue = false;
        forceActorLocationKludge = false;
        fadeSwapHack = false;
        GameObject uiGO = null;
        uiGO = GameObject.FindGameObjectWithTag("UI");
        if (uiGO != null)
        {
            uiContainer = (UIContainer)uiGO.GetComponent(typeof(UIContainer));
            // The HUD starts fully transparent; BarsUp or a fade with fadeUI later brings its
            // alpha back to 1.
            uiContainer.UpdateAllAlpha(0.0f);
        }
        // Waits for InitMCP so _MCP is set before the MogaInput lookup on the next line.
        if (_MCP == null) yield return StartCoroutine(InitMCP());
        mogaInput = (MogaInput)_MCP.gameObject.GetComponent(typeof(MogaInput));
        
        uiGO = GameObject.FindGameObjectWithTag("SpecialFXManager");
        if (uiGO != null)
            specialFXManager = (SpecialFXManager)uiGO.GetComponent(typeof(SpecialFXManager));

        GameObject actor = null;
        
        // Waits one frame before touching actors, after which every actor of every cutscene is
        // prepared up front.
        yield return new WaitForEndOfFrame();

        // For each event element of each cutscene, the actor's speech assets are silenced and its
        // AIFollow is marked as a cutscene character and forced visible. ToggleEnemies later
        // relies on that mark to switch the actor's AICollision. A null actor is logged with its
        // three indices and the loop continues.
        for(int i = 0; i < cutscenes.Length; i++)
        {
            for(int j = 0; j < cutscenes[i].cutsceneEvents.Length; j++)
            {
                for(int k = 0; k < cutscenes[i].cutsceneEvents[j].cutsceneEventData.Length; k++)
                {
                    actor = cutscenes[i].cutsceneEvents[j].cutsceneEventData[k].actor;
                    if(actor == null)
                        Debug.LogError("ERROR: null actor in cutscene event data: " + i + "," + j + "," + k);
                    else
                    {
                        ActorAssets aa = (ActorAssets)actor.GetComponentInChildren(typeof(ActorAssets));
                        if (aa != null) aa.ShutUp();
                        AIFollow aif = (AIFollow)actor.GetComponentInChildren(typeof(AIFollow));
                        if(aif != null)
                        {
                            aif.isCutsceneCharacter = true;
                            aif.ForceVisible();
                        }
                    }
                }
            }
        }

        _MCP.MusicReset();

        // The advance prompt is moved to x 0.33 and hidden; HandlePressToAdvance shows it during
        // WAIT_FOR_INPUT events.
        uiGO = GameObject.Find("PressToAdvanceText");
        if (uiGO != null)
        {
            Vector3 newPos = uiGO.transform.position;
            newPos.x = 0.33f;
            uiGO.transform.position = newPos;

            pressToAdvanceText = (GUITexture)uiGO.GetComponent(typeof(GUITexture));
            if (pressToAdvanceText != null)
            {
                pressToAdvanceText.gameObject.active = false;

                // On the iPhone player, for one device model whose screen is wider than 1024
                // pixels, the prompt's pixel inset is enlarged. Each field is written through a
                // copied Rect because pixelInset is returned as a value.
                if (Application.platform == RuntimePlatform.IPhonePlayer && SystemInfo.deviceModel == "iPad" && Screen.width > 1024)
                {
                    Rect newInset = pressToAdvanceText.pixelInset;
                    newInset.x = 21.6f;
                    pressToAdvanceText.pixelInset = newInset;

                    Rect newInset02 = pressToAdvanceText.pixelInset;
                    newInset02.y = -60.3f;
                    pressToAdvanceText.pixelInset = newInset02;

                    Rect newInset03 = pressToAdvanceText.pixelInset;
                    newInset03.width = 600;
                    pressToAdvanceText.pixelInset = newInset03;

                    Rect newInset04 = pressToAdvanceText.pixelInset;
                    newInset04.height = 64;
                    pressToAdvanceText.pixelInset = newInset04;
                }
            }
        }

        // Keeps HandlePressToAdvance from counting until a WAIT_FOR_INPUT event resets the timer
        // to 0.
        pressToAdvanceTimer = 9999;
        
        // In scenes whose names contain Mansion or Yokai, Start returns before pausing gameplay or
        // fading, so no opening cutscene begins here.
        if (Application.loadedLevelName.Contains("Mansion") || Application.loadedLevelName.Contains("Yokai")) yield break;
        // skip on secret shrine
        if(Application.loadedLevelName.Contains("Secret Shrine"))
        {
            // The secret shrine scene also skips the opening cutscene, but it hides the fade
            // overlay switched on above.
            fade.active = false;
            yield break;
        }

        // Freezes the player and disables enemy and companion AI before any cutscene path starts.
        PauseGameplay(false, true);
        // A non-null result means the scene was reloaded after a comic, so the cutscene resumes
        // where the comic began instead of starting at 0.
        ComicReturnData comicReturnData = _MCP.IsReturningFromComic();
        if(comicReturnData == null)
        {
            // In Level 1 the bars start hidden and HandleInitialKeyboardControls lowers them after
            // the help screen. Other levels keep the bars at the shown position set above and
            // start cutscene 0 after a two-second fade-in.
            if (Application.loadedLevelName.Equals("Level 1"))
            {
                SetLetterboxPos(1.0f, 0.0f);
                yield return StartCoroutine(HandleFade(1.0f, 0.0f, false));
                StartCoroutine(HandleInitialKeyboardControls());
            }
            else
            {
                yield return StartCoroutine(HandleFade(1.0f, 0.0f, false));
                StartCoroutine(BeginCutscene(0,false));
            }
        }
        else
        {
            yield return StartCoroutine(ReturnFromComic(comicReturnData));
        }
    }
	
	/// <summary>
	/// Does nothing outside a cutscene or before a WAIT_FOR_INPUT event. A mouse click, the space
	/// key or the Jump button completes every element of the current event and starts the one after
	/// it. The prompt timer is reset so the hint again waits four seconds at the next wait.
	/// </summary>
	public void Update () {
        if (!isCutsceneActive) return;

        if (waitingForInput == true)
        {
            HandlePressToAdvance();
            if (MogaInput.GetMouseButtonDown(0) || MogaInput.GetKeyDown("space") || MogaInput.GetButtonDown("Jump"))
            {
                EndCurrentEvent();
                if(shouldBeginNextEvent)
                    BeginNextEvent();

                pressToAdvanceTimer = 9999.0f;
                pressToAdvanceText.gameObject.active = false;
            }
        }
	}

    /// <summary>
    /// LateUpdate runs after Update and after animation is applied, so the pinned x and y override
    /// whatever moved these actors in the frame; z is left as it was.
    /// </summary>
    public void LateUpdate()
    {
        if (forceActorLocationKludge)
        {
            if (forceActor01 != null)
            {
                Vector3 pos01 = forceActor01.transform.position;
                pos01.x = forceActorLoc01.x;
                forceActor01.transform.position = pos01;
                pos01 = forceActor01.transform.position;
                pos01.y = forceActorLoc01.y;
                forceActor01.transform.position = pos01;
            }
            if (forceActor02 != null)
            {
                Vector3 pos02 = forceActor02.transform.position;
                pos02.x = forceActorLoc02.x;
                forceActor02.transform.position = pos02;
                pos02 = forceActor02.transform.position;
                pos02.y = forceActorLoc02.y;
                forceActor02.transform.position = pos02;
            }
        }
    }

    public int GetCurCutScene()
    {
        return curCutScene;
    }

    /// <summary>
    /// Only a boss named Hanya has a prologue; any other boss passes through with no effect. Hanya
    /// falls, turns left after 0.3 seconds, loops its death-talk animation, spawns three effects,
    /// and is moved to a fixed local position.
    /// </summary>
    public IEnumerator HandleBossPrologue()
    {
        if (bossGameObject == null)
        {
            Debug.LogError("ERROR: null bossGameObject");
            yield break;
        }
        string bossName = bossGameObject.name;
        if (bossName == "Hanya")
        {
            bossGameObject.transform.animation.Play("falldown");
            yield return new WaitForSeconds(0.3f);
            SetActorDirection(bossGameObject, eDirection.LEFT);
            bossGameObject.transform.animation["deathtalk"].wrapMode = WrapMode.Loop;
            bossGameObject.transform.animation.Play("deathtalk");
            if (specialFXManager != null) specialFXManager.StartFX(new Vector3(bossGameObject.transform.position.x, bossGameObject.transform.position.y, 0.0f), "CFXM_Explosion_BIGMOD");
            if (specialFXManager != null) specialFXManager.StartFX(new Vector3(56.45f, -1.5f, 0.0f), "CFXM_Explosion_BIGMOD");
            if (specialFXManager != null) specialFXManager.StartFX(new Vector3(56.45f, -1.5f, 2.0f), "CFXM2_GroundRockHit-Brown");
            bossGameObject.transform.localPosition = new Vector3(9.5f, -4.5f, 7.924f);
        }
    }

    /// <summary>
    /// Pans and zooms the camera for the current cutscene and shows the victory screen. It ends the
    /// cutscene state and restores player collision and UI input, but it does not call
    /// BeginGameplay. Clearing shouldBeginNextEvent keeps Update from starting another event.
    /// </summary>
    public void BeginLevel99Ending()
    {
        StartCoroutine(HandleCameraPanning(cutscenes[curCutScene].camOffset));
        StartCoroutine(HandleCameraZooming());

        uiContainer.ShowLevel99VictoryScreen();

        isCutsceneActive = false;

        GameObject plyr = GameObject.FindWithTag("Player");
        AICollision ac = (AICollision)plyr.GetComponent(typeof(AICollision));
        ac.enabled = true;
        uiContainer.SetIgnoreUIInput(false);
        shouldBeginNextEvent = false;
    }

    public void BeginNextCutsceneWithBossDefeat(bool isContinuing, GameObject boss, int audioClipIndex)
    {
        // A negative index means no clip is played.
        if(audioClipIndex >= 0)
            audio.PlayOneShot(audioClips[audioClipIndex]);
        bossDefeatPrologue = true;
        bossGameObject = boss;
        StartCoroutine(BeginCutscene(curCutScene + 1,isContinuing));
    }
    
    public void BeginNextCutscene(bool isContinuing)
    {
        // Clearing the boss fields ensures no prologue runs for a cutscene that was not started by
        // a boss defeat.
        bossDefeatPrologue = false;
        bossGameObject = null;
        StartCoroutine(BeginCutscene(curCutScene + 1,isContinuing));
    }
    
    // Cutscene is the cutscene index into the array, not the actual cutscene # in naming
    public IEnumerator BeginCutscene(int cutscene, bool isContinuing)
    {
		while (uiContainer.GetUIShowingAttackUpgrade() == true) yield return new WaitForEndOfFrame();
		
        // The log shows the one-based number, so index 4 prints 5.
        Debug.Log("Being cutscene num (not index)" + (cutscene + 1) + " continuing? " + isContinuing);

        GameObject usagi = GameObject.FindWithTag("Player");

        // If the player is dead, no cutscene starts and curCutScene keeps its old value.
        if (usagi.GetComponent<PlayerAttack>().IsDead())
        {
            Debug.Log("Usagi is dead so don't start cutscene");
            yield break;
        }

        // When called with curCutScene + 1 past the end, for example 6 with six cutscenes, the
        // decrement restores 5, so the last cutscene stays current and later lookups stay in
        // range.
        curCutScene = cutscene;
        if (curCutScene >= cutscenes.Length)
        {
            Debug.LogWarning("******************Warning: invalid cutscene: "+curCutScene);
            curCutScene--;
            yield break;
        }
        
        // Queued player actions are dropped and player collision is disabled so nothing hits the
        // player during the cutscene.
        usagi.GetComponent<PlayerAttack>().EmptyActionQueue();
        AICollision ac = (AICollision)usagi.GetComponent(typeof(AICollision));
        ac.enabled = false;
        
        
        // The pan runs alongside the rest of the setup rather than being awaited.
        StartCoroutine(HandleCameraPanning(cutscenes[curCutScene].camOffset));

        // A max_x of -9999 means the camera's maximum x is left unchanged.
        if (cutscenes[curCutScene].max_x != -9999)
        {
            ((CameraScroll)UnityEngine.Camera.mainCamera.GetComponent(typeof(CameraScroll))).SetMaxX(cutscenes[curCutScene].max_x);
        }
        // A continuing start skips pausing, the sword sheath, the boss prologue, the bars and the
        // music ducking, and keeps whatever state the previous cutscene or the comic return left.
        if (!isContinuing) // if this is a new cutscene (not continuing from comic)
        {
            // Started without waiting, so _MCP may still be null for the rest of this pass if it
            // was not already set.
            if (_MCP == null) StartCoroutine(InitMCP());

            // guard against the player touching enemies and such
            isCutsceneActive = true;
            uiContainer.SetIgnoreUIInput(true);
            
            PauseGameplay(false, true);

            // For Level 11-1, disable hebi
            if (Application.loadedLevelName.Contains("Level 11-1") && curCutScene == 5)
            {
                GameObject go = GameObject.Find("lordhebi");
                AIFollow ai = (AIFollow)go.GetComponent(typeof(AIFollow));
                ai.ForceSFXOff();
                ai.enabled = false;
            }

            // Cutscene 0 opens straight from Start, which has already placed the bars, so only the
            // music is ducked for it. Later cutscenes first wait for the sheath animation and any
            // boss prologue, then call BarsDown, which both moves the bars and ducks the music.
            if (cutscene != 0)
            {
                if (cutscenes[curCutScene].sheathSword == true)
                {
                    usagi.transform.animation.Play("sheathSword");
                    yield return new WaitForSeconds(usagi.transform.animation["sheathSword"].length);
                }
                // Add prologue to beginning of next cutscene.
                if (bossDefeatPrologue == true)
                    yield return StartCoroutine(HandleBossPrologue());

                // Show bars
                yield return StartCoroutine(BarsDown());
            }
            else
            {
                // Level 1 is excluded because its BarsDown in HandleInitialKeyboardControls has
                // already ducked the music; ducking again would take 1.0 to 0.8 and then to 0.64.
                if (!Application.loadedLevelName.Equals("Level 1")) // don't change the music
                {
                    // The music and ambient sound both drop to 80%; for example, 0.5 becomes 0.4.
                    cutsceneStartVol = _MCP.GetMusicVolume();

                    float vol = cutsceneStartVol * CUTSCENE_VOL_PERCENTAGE;
                    _MCP.SetMusicVolume(vol);
                    uiContainer.SetAmbientVol(vol);
                }
            }
        }

        // This object's own Animation holds each cutscene's master animation. It is rewound and
        // held at speed 0 until a RESUME_MASTER_ANIM event sets speed 1, and it is not played at
        // all when the first event is CODE_CONTROL.
        string animName = cutscenes[curCutScene].animName;
        // The animation may not exist.
        if (animation[animName] != null) 
        {
            animation[animName].time = 0.0f;
            if (cutscenes[curCutScene].cutsceneEvents[0].eventAction != eEventActions.CODE_CONTROL) animation.Play(animName);
            animation[animName].speed = 0.0f;
        }
        // Puts every actor listed in the cutscene's actor setups into its starting pose before the
        // first event runs.
        HandleActorSetups();

        // The first event is started but not awaited, so BeginCutscene finishes in the same frame.
        StartCoroutine(BeginEvent(0));

        // skip for level 13
        if (!Application.loadedLevelName.Contains("Level 13") || cutscene != 7)
            StartCoroutine(HandleCameraZooming());
        yield break;
    }

    /// <summary>
    /// Eases the offset toward the target by the fraction Time.deltaTime of the remaining gap each
    /// frame, then snaps once within 0.05. Going from 0 to 2 with a deltaTime of 0.02, the first
    /// frame moves the offset to 0.04. The start value is read once, so other writes to the offset
    /// during the pan are overwritten.
    /// </summary>
    public IEnumerator HandleCameraPanning(float targetOffset)
    {
        float camOffset = ((CameraScroll)UnityEngine.Camera.mainCamera.GetComponent(typeof(CameraScroll))).GetCameraOffset();
        while (camOffset != targetOffset)
        {
            camOffset += (targetOffset - camOffset) * Time.deltaTime;
            //Snap when we get close
            if (Mathf.Abs(camOffset - targetOffset) < 0.05f)
                camOffset = targetOffset; //Snap to exact point
            ((CameraScroll)UnityEngine.Camera.mainCamera.GetComponent(typeof(CameraScroll))).SetCameraOffset(camOffset);
            yield return new WaitForEndOfFrame();
        }
        yield break;
    }

    /// <summary>
    /// Shrinks the orthographic size by 4 units per second down to 5, or 5.01 in Level 8 at index
    /// 5; from 7 this takes half a second. If the size is already at or below the target, the final
    /// line sets it to the target at once.
    /// </summary>
    public IEnumerator HandleCameraZooming()
    {
        float finalOrthoSize = 5;

        if (Application.loadedLevelName.Contains("Level 8") && curCutScene == 5)
            finalOrthoSize = 5.01f;

        while (UnityEngine.Camera.mainCamera.orthographicSize > finalOrthoSize)
        {
            UnityEngine.Camera.mainCamera.orthographicSize -= Time.deltaTime * 4.0f;

            //Snap when we get close
            if (UnityEngine.Camera.mainCamera.orthographicSize < finalOrthoSize)
                UnityEngine.Camera.mainCamera.orthographicSize = finalOrthoSize; //Snap to exact point
            yield return new WaitForEndOfFrame();
        }

        // just in case
        UnityEngine.Camera.mainCamera.orthographicSize = finalOrthoSize;

        yield break;
    }

    /// <summary>
    /// Holds the "surface" animation on its first frame at speed 0 until the drawSwordMogura
    /// special case sets its speed to 1.
    /// </summary>
    public void HandleMoguraSetup(GameObject actor)
    {
        actor.transform.animation.Play("surface");
        actor.transform.animation["surface"].time = 0;
        actor.transform.animation["surface"].speed = 0.0f;
    }

    /// <summary>
    /// Applies each actor setup of the current cutscene. An actor named mogura_1 is frozen for
    /// surfacing, three animName keywords trigger special actions instead of animations, and any
    /// other name is looped from a start point. The start point is startTime as a fraction of the
    /// clip length; a 2-second clip with startTime 0.25 starts at 0.5 seconds.
    /// </summary>
    public void HandleActorSetups()
    {
        Cutscene curCutSceneData = cutscenes[curCutScene];
        if (curCutSceneData.actorSetups == null)
            return;
        for (int i = 0; i < curCutSceneData.actorSetups.Length; i++)
        {
            if (curCutSceneData.actorSetups[i].actor == null)
                Debug.LogError("ERROR: null actor in cutscene element: " + cutscenes[curCutScene].curEventElementIndex);
            else if (curCutSceneData.actorSetups[i].actor.name.Equals("mogura_1"))
                HandleMoguraSetup(curCutSceneData.actorSetups[i].actor);
            else if (curCutSceneData.actorSetups[i].animName.Equals("shutMeOffForBoss"))
            {
                ((AIFollow)curCutSceneData.actorSetups[i].actor.GetComponent(typeof(AIFollow))).ignore_pause_toggle = false;
            }
            else if (curCutSceneData.actorSetups[i].animName.Equals("killHebiLeaps"))
            {
                ((AIFollow)curCutSceneData.actorSetups[i].actor.GetComponent(typeof(AIFollow))).KillHebiLeap();
            }
            else if (curCutSceneData.actorSetups[i].animName.Equals("calculateLevelScore"))
            {
                // handle high score
                int highScore = (int)StorageManager.Get("Score" + _MCP.GetLevelSceneName((int)eLevelIndexes.DEVIL_CAVE), (object)0);
                // The setup's actor must carry PlayerAttack for this keyword.
                PlayerAttack pa = (PlayerAttack)curCutSceneData.actorSetups[i].actor.GetComponent(typeof(PlayerAttack));
                int curScore = pa.GetCurrentScore();
                if (curScore > highScore)
                    StorageManager.Set("Score" + _MCP.GetLevelSceneName((int)eLevelIndexes.DEVIL_CAVE), curScore);

                // Handle mastery
                int curLevel = _MCP.GetLevelNumByName(Application.loadedLevelName);
                // Mastery for the loaded level's number is set from the current score, and the
                // result is passed to GetNewCombos.
                Mastery.GetNewCombos(Mastery.Set(curLevel, curScore));
            }
            else
            {
                curCutSceneData.actorSetups[i].actor.transform.animation[curCutSceneData.actorSetups[i].animName].wrapMode = WrapMode.Loop;
                curCutSceneData.actorSetups[i].actor.transform.animation[curCutSceneData.actorSetups[i].animName].time = curCutSceneData.actorSetups[i].actor.transform.animation[curCutSceneData.actorSetups[i].animName].length * curCutSceneData.actorSetups[i].startTime;
                PlayActorAnim(curCutSceneData.actorSetups[i].actor, curCutSceneData.actorSetups[i].animName);
            }
        }
    }

    public bool IsCutsceneActive()
    {
        return isCutsceneActive;
    }

    /// <summary>
    /// Returns true when the current cutscene entry is null.
    /// </summary>
    public bool IgnoreMaxX()
    {
        if (cutscenes[curCutScene] == null)
        {
            Debug.Log("ERROR: null cutscene");
            return true;
        }
        return cutscenes[curCutScene].ignoreMaxX;
    }

    /// <summary>
    /// Advances the logical event position by one; BeginEvent maps that position to an element
    /// index through eventOrder.
    /// </summary>
    public void BeginNextEvent()
    {
        StartCoroutine(BeginEvent(cutscenes[curCutScene].curEvent + 1));
    }

    /// <summary>
    /// Resolves the logical event number to an event element, starts its special-case strings, runs
    /// each element in order, then performs the event's action. curEvent stores the logical
    /// position and curEventElementIndex the resolved element, which EndCurrentEvent and
    /// UsagiBreakJeiSpear read.
    /// </summary>
    public IEnumerator BeginEvent(int eventNumber)
    {
        Cutscene curCutSceneData = cutscenes[curCutScene];

        int numEvents = curCutSceneData.cutsceneEvents.Length;
        curCutSceneData.curEvent = eventNumber;
        int eventElementIndex = 0;

        // With an empty eventOrder, position and element index are the same.
        if (curCutSceneData.eventOrder.Length == 0)
        {
            eventElementIndex = eventNumber;
        }
        else
        {
            // eventOrder is a comma list of element indices; with "0,2,1", position 1 runs element
            // 2. If the count does not match the number of events, the events run in their stored
            // order, and a non-numeric entry makes int.Parse throw.
            string[] splitString = curCutSceneData.eventOrder.Split(","[0]);
            if (numEvents != splitString.Length)
            {
                Debug.LogError("ERROR: not enough elements, going in order numEvents: " + numEvents + ", eventOrder length: " + splitString.Length);
                eventElementIndex = eventNumber;
            }
            else
            {
                // Just in case
                yield return new WaitForEndOfFrame();
                eventElementIndex = int.Parse(splitString[eventNumber]);
            }
        }

        curCutSceneData.curEventElementIndex = eventElementIndex;

        // With an empty eventOrder, a BeginNextEvent after the last event arrives here and the
        // cutscene stops advancing, leaving only the warning.
        if (curCutSceneData.curEventElementIndex >= curCutSceneData.cutsceneEvents.Length)
        {
            Debug.LogWarning("WARNING: invalid cutscene event: " + curCutSceneData.curEventElementIndex);
            yield break;
        }
        CutsceneEvent curEvent = curCutSceneData.cutsceneEvents[curCutSceneData.curEventElementIndex];
        CutsceneEventData[] curEventData = curEvent.cutsceneEventData;
        int numEventElements = curEventData.Length;
        // Cleared so Update cannot advance while this event is being set up; WAIT_FOR_INPUT sets
        // it again afterwards.
        waitingForInput = false;

        // Each special-case start string is split on commas and run in parallel with the elements;
        // an empty string is logged and skipped.
        if (curEvent.specialCaseStartData != null) 
        {
            for (int i = 0; i < curEvent.specialCaseStartData.Length; i++)
            {
                if(curEvent.specialCaseStartData[i].args.Length == 0)
                    Debug.LogError("ERROR: invalid special case args: " + i);
                else
                    StartCoroutine(CutsceneSpecialCaseString(curEvent.specialCaseStartData[i].args.Split(","[0]),curEvent.specialCaseStartData[i].actor));

            }
        }

        // Elements run one after another, each awaited. A one-shot element can itself end this
        // event and start the next, and this loop then still finishes the remaining elements and
        // the action of the event it began with.
        for(int i = 0; i < numEventElements; i++)
        {
            yield return StartCoroutine(StartEventElement(curEventData[i]));
        }
        
        // The action is read from this event's own data. A SPECIAL_CASE action continues into the
        // next cutscene (isContinuing true) only when the first element's completionArg is
        // "nextCutscene".
        eEventActions eventAction = curEvent.eventAction;
        if (eventAction == eEventActions.RESUME_MASTER_ANIM)
        {
            // The master animation is resumed at speed 1 and played if it had stopped. The event
            // then advances only when another caller, such as AnimCompleteEventCallback, ends it.
            if (animation[curCutSceneData.animName] != null)
            {
                if (animation.isPlaying == false)
                    animation.Play(curCutSceneData.animName);
                animation[curCutSceneData.animName].speed = 1.0f;
            }
        }
        else if (eventAction == eEventActions.WAIT_FOR_INPUT)
        {
            // The master animation is frozen and the prompt countdown starts from 0; Update
            // advances once input arrives.
            if (animation[curCutSceneData.animName] != null)
                animation[curCutSceneData.animName].speed = 0.0f;
            waitingForInput = true;

            pressToAdvanceTimer = 0.0f;
        }
        else if (eventAction == eEventActions.BEGIN_GAME)
        {
            // Hide bars before returning to game
            yield return StartCoroutine(BarsUp());

            if (animation[curCutSceneData.animName] != null) animation.Stop(curCutSceneData.animName);

            // guard against the player touching enemies and such
            isCutsceneActive = false;
            bossDefeatPrologue = false; // no longer needed
            bossGameObject = null;

            GameObject usagi = GameObject.FindWithTag("Player");
            AICollision ac = (AICollision)usagi.GetComponent(typeof(AICollision));
            ac.enabled = true;
            // Collision state is reset so it restarts from where the player stands after the
            // cutscene.
            ac.ResetPositions();
            uiContainer.SetIgnoreUIInput(false);

            if(repeatAudioSource != null)
                repeatAudioSource.Stop();

            BeginGameplay();
            ToggleEnemies(true,true);

            EndCurrentEvent();
        }
        else if (eventAction == eEventActions.CODE_CONTROL)
        {
            // Every CODE_WALK element is marked unfinished first, so an event that was run before
            // starts its walks again.
            bool allWalksDone = true;
            Vector3 endLoc = new Vector3();

            for (int i = 0; i < numEventElements; i++)
                if (curEventData[i].cutsceneEventType == eCutsceneEventType.CODE_WALK)
                    curEventData[i].SetWalkDone(false);

            // Each frame, every unfinished walker moves toward its endLoc x and y while keeping
            // its own z. MoveTowards returns the target exactly once it is within one step, so the
            // equality test does end each walk.
            while (true)
            {
                allWalksDone = true;
                for (int i = 0; i < numEventElements; i++)
                {
                    if (curEventData[i].cutsceneEventType == eCutsceneEventType.CODE_WALK && curEventData[i].GetWalkDone() == false)
                    {
                        allWalksDone = false;
                        endLoc.x = curEventData[i].endLoc.x;
                        endLoc.y = curEventData[i].endLoc.y;
                        endLoc.z = curEventData[i].actor.transform.position.z;
                        curEventData[i].actor.transform.position = Vector3.MoveTowards(curEventData[i].actor.transform.position, endLoc, Time.deltaTime * codeWalkSpeed);
                        // On arrival the actor faces its set direction. With PLAY_ANIM, the else
                        // below belongs to the inner "shutMeOffForBoss" test: that keyword sets
                        // ignore_pause_toggle, and any other argument loops that animation.
                        if (curEventData[i].actor.transform.position == endLoc)
                        {
                            curEventData[i].SetWalkDone(true);
                            SetActorDirection(curEventData[i].actor, curEventData[i].dir);
                            if (curEventData[i].actionUponCompletion == eActorCompletionActions.PLAY_ANIM)
                                if (curEventData[i].completionArg.Equals("shutMeOffForBoss"))
                                    ((AIFollow)curEventData[i].actor.GetComponent(typeof(AIFollow))).ignore_pause_toggle = true;
                                else
                                {
                                    curEventData[i].actor.transform.animation[curEventData[i].completionArg].wrapMode = WrapMode.Loop;
                                    PlayActorAnim(curEventData[i].actor, curEventData[i].completionArg);
                                }
                        }
                    }
                }
                yield return new WaitForEndOfFrame();
                // The loop exits on the frame after all walks are done; with no CODE_WALK elements
                // it waits one frame and then advances.
                if (allWalksDone)
                {
                    break;
                }
            }
            EndCurrentEvent();
            BeginNextEvent();
        }
        else if (eventAction == eEventActions.SPECIAL_CASE)
            if (curEventData[0].completionArg.Equals("nextCutscene"))
                BeginNextCutscene(true);
    }

    /// <summary>
    /// Logs and returns for a null actor. When FADE_LENGTH is nonzero, each child named unifiedMesh
    /// is told to stop its other UV swaps for this animation before the 0.2-second crossfade. For
    /// the usagi actor's talk animation it is also told to stop the UV swap of that animation
    /// itself.
    /// </summary>
    public void PlayActorAnim(GameObject actor,string animName)
    {
        if (actor == null)
        {
            Debug.LogError("ERROR: null actor for playing anim: " + animName);
            return;
        }
        else if (FADE_LENGTH == 0.0f)
        {
            actor.transform.animation.Play(animName);
        }
        else
        {
            // Stop other UV swaps on the mesh
            foreach (Transform tfrm in actor.transform)
            {
                if (tfrm.gameObject.name == "unifiedMesh")
                {
                    tfrm.gameObject.SendMessage("StopAllOtherUVSwaps", animName);

                    if (actor.name == "usagi" && animName == "talk")
                    {
                        tfrm.gameObject.SendMessage("StopUVSwap", animName);
                    }
                }
            }

            actor.transform.animation.CrossFade(animName, FADE_LENGTH);
        }
    }

    /// <summary>
    /// Sets the actor's facing, then acts by event type. PLAY_ANIM_ONESHOT and SPECIAL_CASE return
    /// from inside their branches. SPEAK, MASTER_ANIM_CONTROL, CODE_WALK and any other type fall
    /// through to loop animToPlay at the end. A SPEAK actor without ActorAssets returns before that
    /// loop.
    /// </summary>
    public IEnumerator StartEventElement(CutsceneEventData curEventData)
    {
        GameObject actor = curEventData.actor;

        if (actor == null)
        {
            Debug.LogError("ERROR: No actor for StartEventElement");
            yield break;
        }
        SetActorDirection(actor, curEventData.dir);

        eCutsceneEventType eventType = curEventData.cutsceneEventType;
        
        if (eventType == eCutsceneEventType.SPEAK)
        {
            ActorAssets aa = (ActorAssets)actor.GetComponentInChildren(typeof(ActorAssets));

            if (aa == null)
            {
                Debug.LogWarning("Warning: null ActorAssets in actor: " + actor.name);
                yield break;
            }
            aa.ShowSpeech(curEventData.dialogueData);
        }
        else if (eventType == eCutsceneEventType.MASTER_ANIM_CONTROL)
        {
        }
        else if (eventType == eCutsceneEventType.CODE_WALK)
        {
            // The start position is recorded on the element; the actual movement is done by the
            // CODE_CONTROL loop in BeginEvent.
            curEventData.SetStartLoc(actor.transform.position);
            // Make sure the actor faces the walk direction.
            if (actor.transform.position.x < curEventData.endLoc.x) //walk right
            {
                // A negative local x scale means facing left, matching SetActorDirection, so the
                // actor is turned only when it faces away from endLoc; an endLoc at the same x
                // leaves the facing as set above.
                if (actor.transform.localScale.x < 0) // left
                    SetActorDirection(actor, eDirection.RIGHT);
            }
            else if (actor.transform.position.x > curEventData.endLoc.x) // walk left
            {
                if (actor.transform.localScale.x > 0) // right
                    SetActorDirection(actor, eDirection.LEFT);
            }
        }
        else if (eventType == eCutsceneEventType.PLAY_ANIM_ONESHOT)
        {
            switch (curEventData.animToPlay)
            {
                // One-offs
                case "flipOffHat":
                    // After 0.65 seconds this case starts the next event itself and returns
                    // without calling EndCurrentEvent.
                    actor.transform.animation.Play("flipOffHat");
                    yield return new WaitForSeconds(0.65f);
                    BeginNextEvent();

                    yield break;
                case "overheadChop" :
                    // The chop animation is started, and once it reaches 0.109 seconds the
                    // LidAnimated03 movie clip plays backwards and a gold item appears at a fixed
                    // x, half a unit in front of the actor. A missing YokaiRoom on the main camera
                    // ends the element with an error.
                    GameObject lid = GameObject.Find("LidAnimated03");
                    MovieClipBehaviour mcb = (MovieClipBehaviour)lid.GetComponent(typeof(MovieClipBehaviour));
                    YokaiRoom yokaiRoom = (YokaiRoom)UnityEngine.Camera.mainCamera.GetComponent(typeof(YokaiRoom));

                    if (yokaiRoom == null)
                    {
                        Debug.LogError("ERROR: null YokaiRoom");
                        yield break;
                    }
                    // Play the anim:
                    PlayActorAnim(actor, "overheadChop");

                    // Wait until anim starts
                    while(!actor.transform.animation.IsPlaying("overheadChop"))
                        yield return new WaitForEndOfFrame();

                    while(actor.transform.animation["overheadChop"].time < 0.109f)
                        yield return new WaitForEndOfFrame();

                    mcb.movieClip.playBackwards();
                    yokaiRoom.ShowRoomItem("GOLD",new Vector3(28.69f,0.0f,actor.transform.position.z - 0.5f));
                    break;
                case "drawSword":
                    // The wait is 0.2 seconds shorter than the clip, so the next event begins
                    // before the draw finishes.
                    actor.transform.animation[curEventData.animToPlay].wrapMode = WrapMode.Once;
                    PlayActorAnim(actor, curEventData.animToPlay);
                    yield return new WaitForSeconds(actor.transform.animation[curEventData.animToPlay].length - 0.2f);
                    break;
                case "idleFinalCutscene":
                    break;
                default:
                    // Each one-shot waits for the clip length plus FADE_LENGTH to cover the
                    // crossfade; a 1.5-second clip waits 1.7 seconds. A shadowdemon death
                    // animation also re-runs the camera zoom.
                    actor.transform.animation[curEventData.animToPlay].wrapMode = WrapMode.Once;
                    PlayActorAnim(actor, curEventData.animToPlay);
                    yield return new WaitForSeconds(actor.transform.animation[curEventData.animToPlay].length + FADE_LENGTH);
                    if (actor.name.Contains("shadowdemon") && curEventData.animToPlay.Contains("death"))
                        StartCoroutine(HandleCameraZooming());
                    break;
            }
            // The event is ended and the next one started unless completionArg is "noNextEvent".
            EndCurrentEvent();
            if (!curEventData.completionArg.Equals("noNextEvent")) BeginNextEvent();
            yield break;
        }
        else if (eventType == eCutsceneEventType.SPECIAL_CASE)
        {
            switch (curEventData.animToPlay)
            {
                // One-offs
                case "noneYokaiWall":
                    // Plays the unsheath sound and waits for the drawSword clip's length minus 0.1
                    // seconds, without playing that clip here, then switches to idle.
                    audio.PlayOneShot(unsheathSound);
                    yield return new WaitForSeconds(actor.transform.animation["drawSword"].length - 0.1f);
                    PlayActorAnim(actor, "idle");
                    break;
                case "shootArrowStraight":
                    // TrackArrowShot starts the next event on its own partway through the shot.
                    yield return StartCoroutine(TrackArrowShot(actor));
                    break;
                case "drawSword":
                    // Not awaited, so the element finishes while the draw and the return to idle
                    // continue.
                    StartCoroutine(HandleUsagiDrawSwordBeginGame(actor));
                    break;
                case "drawSwordMogura":
                    // Start the mogura surfacing, then do proper drawSword.
                    Cutscene curCutSceneData = cutscenes[curCutScene];
                    if (curCutSceneData.actorSetups == null)
                    {
                        Debug.LogError("ERROR: null actor setup data for mogura");
                        yield break;
                    }
                    for (int i = 0; i < curCutSceneData.actorSetups.Length; i++)
                    {
                        if (curCutSceneData.actorSetups[i].actor == null)
                            Debug.LogError("ERROR: null actor in cutscene element: " + cutscenes[curCutScene].curEventElementIndex);
                        else if (curCutSceneData.actorSetups[i].actor.name.Equals("mogura_1"))
                        {
                            curCutSceneData.actorSetups[i].actor.transform.animation["surface"].wrapMode = WrapMode.Once;
                            curCutSceneData.actorSetups[i].actor.transform.animation["surface"].time = 0.0f;
                            curCutSceneData.actorSetups[i].actor.transform.animation["surface"].speed = 1.0f;
                            curCutSceneData.actorSetups[i].actor.transform.animation.Play("surface");
                        }
                    }
                    StartCoroutine(HandleUsagiDrawSwordBeginGame(actor));
                    break;
                case "usagiBreakJeiSpear":
                    yield return StartCoroutine(UsagiBreakJeiSpear(actor));
                    break;
            }
            // No special case reaches EndCurrentEvent or BeginNextEvent here; advancing is left to
            // the case's own coroutine or to the event's action.
            yield break;
        }

        // A missing AnimationState is null, so only a clip that exists is looped.
        if (actor.transform.animation[curEventData.animToPlay])
        {
            actor.transform.animation[curEventData.animToPlay].wrapMode = WrapMode.Loop;
            PlayActorAnim(actor,curEventData.animToPlay);
        }
        else
            Debug.LogError("ERROR: invalid anim in cutscene: " + curEventData.animToPlay + " on character: " + actor.name);
    }


    /// <summary>
    /// Scripts one fixed exchange and then leaves the cutscene for a comic. The blocking actor
    /// (jei-3) starts its block, the player's heavy attack starts at 0.07 seconds into the block,
    /// and the block freezes at 0.37. At 0.32 seconds into the attack, sound 9 plays, effects
    /// spawn, jei-3 is swapped out for the first special-case start actor, and gameplay is resumed
    /// as in BEGIN_GAME. The screen then fades to black and Comic_06 starts, carrying the master
    /// animation time, the cutscene, the event and the player's score.
    /// </summary>
    public IEnumerator UsagiBreakJeiSpear(GameObject usagi)
    {
        Cutscene curCutSceneData = cutscenes[curCutScene];
        CutsceneEvent curEvent = curCutSceneData.cutsceneEvents[curCutSceneData.curEventElementIndex];
        // The replacement object is the actor of the current event's first special-case start
        // entry, so that event needs at least one such entry.
        GameObject jeiBlock = curEvent.specialCaseStartData[0].actor;

        _jei = GameObject.Find("jei-3");
        SetActorDirection(_jei, eDirection.LEFT);

        _usagi = usagi;

        tmpDebug = true;

        // wait until jei block animation is past a certain point, and start usagi's attack
        _jei.transform.animation.Play("block1");
        yield return new WaitForEndOfFrame();
        while (_jei.transform.animation["block1"].time < 0.07f) yield return new WaitForEndOfFrame();
        _usagi.transform.animation.Play("heavyAttack");
        while (_jei.transform.animation["block1"].time < 0.37f) yield return new WaitForEndOfFrame();
        
        _jei.transform.animation["block1"].speed = 0;

        while (usagi.transform.animation["heavyAttack"].time < 0.32f) yield return new WaitForEndOfFrame();

        audio.PlayOneShot(audioClips[9]);
        if (specialFXManager != null) specialFXManager.StartFX(new Vector3(52,1,-5),"CFXM2_GroundWoodHit");
        if (specialFXManager != null) specialFXManager.StartFX(new Vector3(52,1,-5),"CFXM_SmokeExplosion-2");
 
        // jei-3 is moved to x -9999 before being deactivated.
        Vector3 jeiPos = _jei.transform.position;
        jeiPos.x = -9999f;
        _jei.transform.position = jeiPos;
        _jei.SetActiveRecursively(false);
        jeiBlock.SetActiveRecursively(true);


        while (usagi.transform.animation.IsPlaying("heavyAttack")) yield return new WaitForEndOfFrame();
        usagi.transform.animation.Play("idle");
        yield return StartCoroutine(BarsUp());

        if (animation[curCutSceneData.animName] != null) animation.Stop(curCutSceneData.animName);

        // guard against the player touching enemies and such
        isCutsceneActive = false;
        bossDefeatPrologue = false; // no longer needed
        bossGameObject = null;

        AICollision ac = (AICollision)usagi.GetComponent(typeof(AICollision));
        ac.enabled = true;
        ac.ResetPositions();
        uiContainer.SetIgnoreUIInput(false);

        if (repeatAudioSource != null)
            repeatAudioSource.Stop();

        BeginGameplay();
        ToggleEnemies(true, true);

        EndCurrentEvent();
        // Cleared after EndCurrentEvent so no later input check starts another event.
        shouldBeginNextEvent = false;

        yield return StartCoroutine(HandleFade(0, 1, false)); // fade black
        jeiBlock.SetActiveRecursively(false);
        GameObject plyr = GameObject.FindWithTag("Player");
        PlayerAttack pa = (PlayerAttack)plyr.GetComponent(typeof(PlayerAttack));
        // ReturnFromComic later resumes at this curEvent + 1 with the master animation set to this
        // time.
        _MCP.StartComicFromCutscene("Comic_06", this.transform.animation[cutscenes[curCutScene].animName].time, curCutScene, cutscenes[curCutScene].curEvent, 5, 5, 20, pa.GetCurrentScore());
    }

    /// <summary>
    /// Plays the shot at half speed and starts the next event when the clip reaches 0.26 seconds of
    /// its own time, which is about 0.52 real seconds, without ending the current event.
    /// </summary>
    public IEnumerator TrackArrowShot(GameObject usagi)
    {
        usagi.transform.animation["shootArrowStraight"].speed = 0.5f;
        usagi.transform.animation.Play("shootArrowStraight");
        while (usagi.transform.animation.IsPlaying("shootArrowStraight") == false) yield return new WaitForEndOfFrame();
        while (usagi.transform.animation["shootArrowStraight"].time < 0.26f) yield return new WaitForEndOfFrame();
        BeginNextEvent();
    }

    /// <summary>
    /// In Level 3-1 the sword is drawn with an immediate Play after stopping the mesh's other UV
    /// swaps; other levels crossfade through PlayActorAnim. Idle starts 0.1 seconds before the clip
    /// ends.
    /// </summary>
    public IEnumerator HandleUsagiDrawSwordBeginGame(GameObject usagi)
    {
        usagi.transform.animation["drawSword"].wrapMode = WrapMode.Once;

        // Level 3-1 plays the draw sword directly
        if (Application.loadedLevelName.Contains("Level 3-1"))
        {
            Debug.Log("play draw sword");
            foreach (Transform tfrm in usagi.transform)
            {
                if (tfrm.gameObject.name == "unifiedMesh")
                {
                    tfrm.gameObject.SendMessage("StopAllOtherUVSwaps", "drawSword");
                }
            }
            usagi.transform.animation.Play("drawSword");
        }
        else
            PlayActorAnim(usagi, "drawSword");

        audio.PlayOneShot(unsheathSound);
        yield return new WaitForSeconds(usagi.transform.animation["drawSword"].length - 0.1f); //Adjust by sound compensation

        PlayActorAnim(usagi, "idle");

        yield break;
    }

    /// <summary>
    /// Every actor except a CODE_WALK one is first switched to idle so that something is playing;
    /// walkers had their completion handled on arrival. With PLAY_ANIM, completionArg is then
    /// looped if that clip exists.
    /// </summary>
    public IEnumerator CompleteEventElement(CutsceneEventData curEventData)
    {
        GameObject actor = curEventData.actor;

        if (actor == null)
        {
            Debug.LogError("ERROR: null actor for complete event");
            yield break;
        }
        // make sure we're playing something
        if (curEventData.cutsceneEventType != eCutsceneEventType.CODE_WALK)
        {
            PlayActorAnim(actor, "idle");
        }

        string animName;
        eActorCompletionActions eventCompletion = curEventData.actionUponCompletion;
        if (eventCompletion == eActorCompletionActions.PLAY_ANIM)
        {
            // In CMQ scenes, "codeStare" is played directly for every actor except fox-1, which
            // stays in idle, and the normal completion is skipped.
            if (Application.loadedLevelName.Contains("CMQ") && curEventData.completionArg == "codeStare")
            {
                if(!curEventData.actor.name.Equals("fox-1"))
                    curEventData.actor.transform.animation.Play("codeStare");
                yield break; // early
            }
            animName = curEventData.completionArg;
            if (curEventData.actor.transform.animation[animName])
            {
                curEventData.actor.transform.animation[animName].wrapMode = WrapMode.Loop;
                PlayActorAnim(curEventData.actor,animName);
            }
            else
                Debug.LogError("ERROR: invalid anim in cutscene: " + animName);
        }
    }

    /// <summary>
    /// Completes every element of the event at curEventElementIndex and marks that a next event may
    /// begin; it does not start one itself.
    /// </summary>
    public void EndCurrentEvent()
    {
        // Do a coroutine for everything so the events can all stop at the same time.

        shouldBeginNextEvent = true;

        Cutscene curCutSceneData = cutscenes[curCutScene];

        if (curCutSceneData.curEventElementIndex >= curCutSceneData.cutsceneEvents.Length)
            Debug.LogError("ERROR: messed up data in cutscene: " + curCutScene + " in element index: " + curCutSceneData.curEventElementIndex);
        
        CutsceneEvent curEvent = curCutSceneData.cutsceneEvents[curCutSceneData.curEventElementIndex];
        CutsceneEventData[] curEventData = curEvent.cutsceneEventData;
        int numEventElements = curEventData.Length;

        for (int i = 0; i < numEventElements; i++)
        {
            // CompleteEventElement never waits, so each coroutine runs to its end inside this call
            // and all actors change animation in the same frame.
            StartCoroutine(CompleteEventElement(curEventData[i]));
        }
    }

    // ANIM STUFF
    public void AnimCompleteEventCallback()
    {
        EndCurrentEvent();
        BeginNextEvent();
    }

    /// <summary>
    /// Runs one comma-separated command whose first token selects the action. playAnim,
    /// playSpecialFX, playSound, playRepeatSound, toggleMirror and shakeCamera check their token
    /// count and log and stop on a mismatch. Numbers are read with float.Parse and int.Parse, which
    /// throw on text they cannot read.
    /// </summary>
    public IEnumerator CutsceneSpecialCaseString(string[] splitString, GameObject actor)
    {
        // params: the first param is always the method, the rest depend on the method:
        // anim    "playAnim,hanya,falldownStagger,1.0f"
        // fx      "playSpecialFX,fx04,0,0,0"
        // sound   "playSound,10"
        // growl   "beginGrowl"
        if (splitString[0] == "playAnim")
        {
            if (splitString.Length != 4)
            {
                Debug.LogError("ERROR: incorrect params length: " + splitString);
                yield break;
            }
            if(actor == null)
            {
                Debug.LogError("ERROR: null actor: " + splitString[1]);
                yield break;
            }
            // The actor is the one passed in; the second token is used only in the error message
            // here and for the lookup in AnimCallbackString. "playAnim,hanya,falldownStagger,0.5"
            // loops that clip at half speed.
            actor.transform.animation[splitString[2]].wrapMode = WrapMode.Loop;
            actor.transform.animation[splitString[2]].speed = float.Parse(splitString[3]);
            PlayActorAnim(actor,splitString[2]);
        }
        else if (splitString[0] == "playSpecialFX")
        {
            if (splitString.Length != 5)
            {
                Debug.LogError("ERROR: incorrect params length: " + splitString);
                yield break;
            }

            string name = splitString[1];
            // Tokens 2 to 4 are the effect's world x, y and z.
            Vector3 loc = new Vector3(float.Parse(splitString[2]), float.Parse(splitString[3]), float.Parse(splitString[4]));
            if (specialFXManager != null) specialFXManager.StartFX(loc, name);
        }
        else if (splitString[0] == "playSound")
        {
            if (splitString.Length != 2)
            {
                Debug.LogError("ERROR: incorrect params length: " + splitString);
                yield break;
            }

            int soundIndex = int.Parse(splitString[1]);
            // An index at or past the end of audioClips, or one pointing to an empty slot, is
            // logged instead of played; "playSound,10" needs at least 11 clips.
            if (soundIndex >= audioClips.Length || audioClips[soundIndex] == null)
            {
                Debug.LogError("ERROR: incorrect sound id: " + soundIndex);
                yield break;
            }
            audio.PlayOneShot(audioClips[soundIndex]);
        }
        else if (splitString[0] == "beginGrowl")
        {
            ((NueBossAI)actor.GetComponent(typeof(NueBossAI))).ToggleRoar(true);
        }
        else if (splitString[0] == "playRepeatSound")
        {
            if (splitString.Length != 2)
            {
                Debug.LogError("ERROR: incorrect params length: " + splitString);
                yield break;
            }

            int soundIndex = int.Parse(splitString[1]);
            if (soundIndex >= audioClips.Length || audioClips[soundIndex] == null)
            {
                Debug.LogError("ERROR: incorrect sound id: " + soundIndex);
                yield break;
            }
            if (repeatAudioSource == null)
            {
                Debug.LogError("ERROR: no repeatAudioSource");
                yield break;
            }
            Debug.Log("Playcutscene repeat sound: "+soundIndex);
            // The clip loops until BEGIN_GAME or UsagiBreakJeiSpear stops repeatAudioSource.
            repeatAudioSource.clip = audioClips[soundIndex];
            repeatAudioSource.loop = true;
            repeatAudioSource.Play();
        }
        else if (splitString[0] == "pauseAnim")
        {
            if (actor == null)
            {
                Debug.LogError("ERROR: null actor for pause anim");
                yield break;
            }
            // Stops every animation on the actor.
            actor.transform.animation.Stop();
        }
        else if (splitString[0] == "toggleMirror")
        {
            if (splitString.Length != 2)
            {
                Debug.LogError("ERROR: incorrect toggleMirror params length: " + splitString);
                yield break;
            }
            if (actor == null)
            {
                Debug.LogError("ERROR: null actor for toggleMirror");
                yield break;
            }
            // Only the exact token "true" activates the actor; any other value deactivates it and
            // its children.
            actor.SetActiveRecursively(splitString[1] == "true");
        }
        else if (splitString[0] == "trackOgreHit")
        {
            // Runs on its own, so this command returns at once while the ogre hit is tracked.
            this.StartCoroutine(TrackOgreHit(actor));
        }
        else if (splitString[0] == "fadeWaterfall")
        {
            // After a fade to black, the current score is saved under "xferScore" and the secret
            // shrine cave scene is loaded.
            yield return StartCoroutine(HandleFade(0, 1, false)); // fade black
            GameObject player = GameObject.FindWithTag("Player");
            PlayerAttack pa = (PlayerAttack)player.GetComponent(typeof(PlayerAttack));
            StorageManager.Set("xferScore", pa.GetCurrentScore());
            Application.LoadLevel("Level 9-2 Secret Shrine Cave");
        }
        else if (splitString[0] == "StopEyeAnim")
        {
            if (actor == null)
            {
                Debug.LogError("ERROR: null actor for StopEyeAnim");
                yield break;
            }
            WallEye wallEye = (WallEye)actor.GetComponent(typeof(WallEye));
            if (wallEye == null)
            {
                Debug.LogError("ERROR: null WallEye");
                yield break;
            }
            // Blinking is switched off on the actor's WallEye.
            wallEye.SetIgnoreBlink(true);
        }
        else if (splitString[0] == "PryOpenEye")
        {
            if (actor == null)
            {
                Debug.LogError("ERROR: null actor for PryOpenEye");
                yield break;
            }
            MovieClipBehaviour mcb = (MovieClipBehaviour)actor.GetComponent(typeof(MovieClipBehaviour));
            if (mcb == null)
            {
                Debug.LogError("ERROR: null mcb for PryOpenEye");
                yield break;
            }
            // The actor's movie clip jumps to frame 3 and stops there.
            mcb.movieClip.gotoAndStop(3);
        }
        else if (splitString[0] == "shakeCamera")
        {
            if (splitString.Length != 3)
            {
                Debug.LogError("ERROR: incorrect params length: " + splitString);
                yield break;
            }
            float length = float.Parse(splitString[1]);
            float strength = float.Parse(splitString[2]);

            // Tokens 1 and 2 are the shake length in seconds and the peak strength.
            StartCoroutine(DoCameraShake(length, strength));
        }
        else if (splitString[0] == "warpActor")
        {
            // Tokens 1 and 2 set the actor's local x and y; the token count is not checked here.
            float x = float.Parse(splitString[1]);
            Vector3 warpPos = actor.transform.localPosition;
            warpPos.x = x;
            actor.transform.localPosition = warpPos;
            float y = float.Parse(splitString[2]);
            warpPos = actor.transform.localPosition;
            warpPos.y = y;
            actor.transform.localPosition = warpPos;
        }
        else if (splitString[0] == "fadeOut")
        {
            // The flag must be set before the fade starts so that HandleFade's final step swaps
            // the overlay for FadeHack and BarsUp keeps the UI hidden.
            fadeSwapHack = true;
            StartCoroutine(HandleFade(0, 1, true));
        }
        // param error
        else
        {
            // Unknown commands are only logged.
            Debug.LogError("ERROR: invalid paramter type: " + splitString[0]);
        }
    }

    /// <summary>
    /// The strength passed on grows in a straight line from near 0 to the peak; with length 2 and
    /// strength 0.5, one second in passes 0.25. The last frame can pass slightly more because
    /// lerpVal may overshoot length.
    /// </summary>
    public IEnumerator DoCameraShake(float length, float strength)
    {
        float lerpVal = 0; // 0-length
        while (lerpVal < length)
        {
            lerpVal += Time.deltaTime;
            ((CameraScroll)UnityEngine.Camera.mainCamera.GetComponent(typeof(CameraScroll))).DoShake(lerpVal / length * strength);
            yield return new WaitForEndOfFrame();
        }
    }

    public IEnumerator TrackOgreHit(GameObject priest)
    {
        // Waits until the ogre's attack2 clip plays and reaches 0.43 seconds, then plays the
        // priest's hit and spawns a rock effect 2 units to the priest's right.
        GameObject ogre = GameObject.Find("ogre");
        while (ogre.transform.animation.IsPlaying("attack2") == false) yield return new WaitForEndOfFrame();
        while (ogre.transform.animation["attack2"].time < 0.43f) yield return new WaitForEndOfFrame();
        priest.transform.animation.Play("ogrehit");

        // Add stone
        if (specialFXManager != null)
        {
            Vector3 pos = priest.transform.position;
            pos.x = pos.x + 2;
            specialFXManager.StartFX(pos, "CFXM2_GroundRockHit Brown");
        }
    }

    /// <summary>
    /// Splits the parameter string on commas; only playAnim looks up an actor, by the name in the
    /// second token. Every other command receives a null actor, so commands that need one log an
    /// error.
    /// </summary>
    public void AnimCallbackString(string @params)
    {
        GameObject actor = null;

        string[] splitString = @params.Split(","[0]);
        if (splitString[0].Equals("playAnim"))
            actor = GameObject.Find(splitString[1]);
        StartCoroutine(CutsceneSpecialCaseString(splitString,actor));
    }

    /// <summary>
    /// Actors with reverse_animations get the opposite direction. The x scale keeps its size,
    /// truncated to a whole number, and takes a negative sign for LEFT and a positive sign for
    /// anything else, so 45.7 becomes 45 or -45.
    /// </summary>
    public void SetActorDirection(GameObject actor, eDirection dir)
    {
        // If this is a NPC with reversed animations, swap the direction.
        AIFollow aiFollow = (AIFollow)actor.GetComponent(typeof(AIFollow));
        if (aiFollow != null && aiFollow.reverse_animations)
            dir = (dir == eDirection.LEFT ? eDirection.RIGHT : eDirection.LEFT);


        Vector3 localScale = actor.transform.localScale;
        int newX = (int)Mathf.Abs(localScale.x);
        if (dir == eDirection.LEFT)
            newX = -newX;
        localScale.x = newX;
        actor.transform.localScale = localScale;
    }

    /// <summary>
    /// Over one second the bottom bar rises from 0 to 0.15 and the top bar lowers from 1 to 0.85.
    /// Music and ambient volume fall from the current level to 80% of it, and the HUD fades from
    /// alpha 1 to 0. The current volume is first saved in cutsceneStartVol for BarsUp. Nothing
    /// moves when _MCP is null.
    /// </summary>
    public IEnumerator BarsDown()
    {
        if (_MCP != null)
        {
            float vol = _MCP.GetMusicVolume();
            cutsceneStartVol = vol;
            float lerpVal = 0;
            float bottom = 0;
            float top = 1.0f;
            float alpha = 1.0f;
            while (lerpVal < 1.0f)
            {
                lerpVal += Time.deltaTime;
                bottom = Mathf.Lerp(0, 0.15f, lerpVal);
                top = Mathf.Lerp(1.0f, 0.85f, lerpVal);
                // Mathf.Lerp clamps its t, so an overshooting last frame still lands exactly on
                // the end values.
                vol = Mathf.Lerp(cutsceneStartVol, cutsceneStartVol * CUTSCENE_VOL_PERCENTAGE, lerpVal);
                alpha = Mathf.Lerp(1.0f, 0.0f, lerpVal);
                Vector3 bottomPos = letterboxBottom.transform.localPosition;
                bottomPos.y = bottom;
                letterboxBottom.transform.localPosition = bottomPos;
                Vector3 topPos = letterboxTop.transform.localPosition;
                topPos.y = top;
                letterboxTop.transform.localPosition = topPos;

                _MCP.SetMusicVolume(vol);
                uiContainer.SetAmbientVol(vol);
                uiContainer.UpdateAllAlpha(alpha);
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Reverses BarsDown over one second, taking the volume from its current level back to
    /// cutsceneStartVol. It then sets the bars, the volume and the HUD alpha to their end values
    /// directly; the HUD stays at 0 when fadeSwapHack is set. Nothing happens when _MCP is null.
    /// </summary>
    public IEnumerator BarsUp()
    {
        if (_MCP != null)
        {
            float vol = _MCP.GetMusicVolume();
            
            float startingVol = vol;
            float lerpVal = 0;
            float bottom;
            float top;
            float alpha;
            while (lerpVal < 1.0f)
            {
                lerpVal += Time.deltaTime;
                bottom = Mathf.Lerp(0.15f, 0, lerpVal);
                top = Mathf.Lerp(0.85f, 1.0f, lerpVal);
                vol = Mathf.Lerp(startingVol, cutsceneStartVol, lerpVal);
                alpha = Mathf.Lerp(0.0f, 1.0f, lerpVal);
                Vector3 bottomPos = letterboxBottom.transform.localPosition;
                bottomPos.y = bottom;
                letterboxBottom.transform.localPosition = bottomPos;
                Vector3 topPos = letterboxTop.transform.localPosition;
                topPos.y = top;
                letterboxTop.transform.localPosition = topPos;

                _MCP.SetMusicVolume(vol);
                uiContainer.SetAmbientVol(vol);
                uiContainer.UpdateAllAlpha(alpha);
                yield return new WaitForEndOfFrame();
            }
            //hide them just to be safe
            Vector3 hiddenBottomPos = letterboxBottom.transform.localPosition;
            hiddenBottomPos.y = 0;
            letterboxBottom.transform.localPosition = hiddenBottomPos;
            Vector3 hiddenTopPos = letterboxTop.transform.localPosition;
            hiddenTopPos.y = 1;
            letterboxTop.transform.localPosition = hiddenTopPos;

            _MCP.SetMusicVolume(cutsceneStartVol);
            uiContainer.SetAmbientVol(cutsceneStartVol);
            if(!fadeSwapHack)
                uiContainer.UpdateAllAlpha(1);
            else
                uiContainer.UpdateAllAlpha(0.0f);
        }
    }

    /// <summary>
    /// Disables the player's PlayerAttack, sends ToggleEnabled false to the player object, then
    /// applies aiActive to enemies and companions.
    /// </summary>
    public void PauseGameplay(bool aiActive, bool meshActive)
    {
        GameObject plyr = GameObject.FindWithTag("Player");
        ((PlayerAttack)plyr.GetComponent(typeof(PlayerAttack))).enabled = false;
        plyr.SendMessage("ToggleEnabled", false);
        ToggleEnemies(aiActive,meshActive);
    }

    /// <summary>
    /// Re-enables only the player; enemies are switched separately with ToggleEnemies.
    /// </summary>
    public void BeginGameplay()
    {
        GameObject plyr = GameObject.FindWithTag("Player");
        ((PlayerAttack)plyr.GetComponent(typeof(PlayerAttack))).enabled = true;
        plyr.SendMessage("ToggleEnabled", true);
    }

    /// <summary>
    /// Applies aiEnabled to the AIFollow of every object tagged Enemy or Companion, skipping dead
    /// enemies but never companions. On each call, whether pausing or resuming, every companion is
    /// marked revived with its hits cleared and the revive scroll is stopped. Cutscene characters
    /// also have their AICollision switched, and its last position is reset to the current one.
    /// </summary>
    public void ToggleEnemies(bool aiEnabled,bool meshActive)
    {
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        GameObject[] companions = GameObject.FindGameObjectsWithTag("Companion");
        GameObject[] moveableGOs = new GameObject[enemies.Length + companions.Length];
        enemies.CopyTo(moveableGOs, 0);
        companions.CopyTo(moveableGOs, enemies.Length);
        AIFollow ai;

        foreach (GameObject moveableGO in moveableGOs)
        {
            ai = (AIFollow)moveableGO.GetComponent(typeof(AIFollow));
            if (ai != null)
            {
                if (!ai.already_dead || ai.is_companion)
                {
                    ai.enabled = aiEnabled;
                    if(ai.is_companion)
                    {
                        ai.revived = true;
                        ai.hits = 0;
                        ai.already_dead = false;
                        uiContainer.StopCompanionReviveScroll();
                    }
                    if(ai.isCutsceneCharacter)
                    {
                        AICollision ac = (AICollision)moveableGO.GetComponent(typeof(AICollision));
                        if(ac != null)
                        {
                            ac.enabled = aiEnabled;
                            // Just in case
                            ac.lastPosition = moveableGO.transform.position;
                        }
                    }
                }
            }
        }

        // TreeBoss will not let go of Input
        if (Application.loadedLevelName.Contains("Yokai Hub"))
        {
            // In the Yokai Hub the tree boss is switched as well, unless it has already been
            // killed.
            GameObject tree = GameObject.Find("tree");
            if (tree != null)
            {
                YokaiHub yokaiHub = (YokaiHub)UnityEngine.Camera.mainCamera.GetComponent(typeof(YokaiHub));
                if(!yokaiHub.HaveKilledTree())
                    ((TreeBoss)tree.GetComponent(typeof(TreeBoss))).enabled = aiEnabled;
            }

        }
    }

    /// <summary>
    /// The timer counts up to 4 seconds; on crossing 4 the prompt becomes visible at alpha 0. From
    /// then on its alpha rises by deltaTime each frame, reaching 1 after about one second. The
    /// timer stops counting once it passes 4.
    /// </summary>
    public void HandlePressToAdvance()
    {
        if (pressToAdvanceTimer < 4.0f)
        {
            pressToAdvanceTimer += Time.deltaTime;
            if (pressToAdvanceTimer >= 4.0f)
            {
                pressToAdvanceText.gameObject.active = true;
                Color tmpColor = pressToAdvanceText.color;
                tmpColor.a = 0.0f;
                pressToAdvanceText.color = tmpColor;
            }
        }
        else
        {
            if(pressToAdvanceText.gameObject.active == true)
            {
                if(pressToAdvanceText.color.a < 1)
                {
                    float alpha = pressToAdvanceText.color.a + Time.deltaTime;
                    Color tmpColor = pressToAdvanceText.color;
                    tmpColor.a = alpha;
                    pressToAdvanceText.color = tmpColor;
                }
            }
        }
    }

    /// <summary>
    /// Each listed object with AIFollow is moved to (-9999, -9999) and has its AI disabled, and
    /// every listed object is deactivated. The camera then jumps ahead and cutscene index 5 starts
    /// as a new cutscene.
    /// </summary>
    public void DBGHandleLevelSectionSkip()
    {
        // Deactivate stuff
        for(int i = 0; i < objectsToDeactivate.Length; i++)
        {
            AIFollow ai = null;
            ai = (AIFollow)objectsToDeactivate[i].GetComponent(typeof(AIFollow));
            if(ai != null)
            {
                Vector3 pos = objectsToDeactivate[i].transform.position;
                pos.x = -9999;
                pos.y = -9999;
                objectsToDeactivate[i].transform.position = pos;
                ai.enabled = false;
            }
            objectsToDeactivate[i].SetActiveRecursively(false);
        }

        // Do camera
        ((CameraScroll)UnityEngine.Camera.mainCamera.GetComponent(typeof(CameraScroll))).DBGCutsceneSkip(4,4, 30);

        StartCoroutine(BeginCutscene(5,false));

        
        // hack
        if (Application.loadedLevelName.Contains("Level 8-1"))
        {
            // Matches the Level 8-1 comic return: a scale of -45 faces the player left, following
            // the sign rule in SetActorDirection.
            GameObject plyr = GameObject.FindWithTag("Player");
            Vector3 scale = plyr.transform.localScale;
            scale.x = -45;
            scale.y = 45;
            plyr.transform.localScale = scale;
        }
    }

    /// <summary>
    /// Used only for Level 1. It enters the cutscene state and pauses gameplay, waits for the
    /// keyboard help screen, lowers the bars (which ducks the music), then starts cutscene 0, which
    /// skips ducking in Level 1.
    /// </summary>
    public IEnumerator HandleInitialKeyboardControls()
    {
        if (_MCP == null) StartCoroutine(InitMCP());

        isCutsceneActive = true;
        uiContainer.SetIgnoreUIInput(true);
        PauseGameplay(false, true);

        yield return StartCoroutine(uiContainer.ShowInitalKeyboardHelpScreen());
        yield return StartCoroutine(BarsDown());

        StartCoroutine(BeginCutscene(0, false));

        uiContainer.TurnOffIsWaitingControlsHack();

    }

    /// <summary>
    /// Resumes after a comic using the saved data. It restores curCutScene, the score, the camera
    /// limits and pan, the volume baseline and the zoom, then either hands control straight back in
    /// Level 13 or restarts at the event after the one that launched the comic.
    /// </summary>
    public IEnumerator ReturnFromComic(ComicReturnData comicReturnData)
    {
        Debug.Log("********************RETURN FROM COMIC: " + comicReturnData.managerAnimTime + ", " + comicReturnData.curCutScene + ", " + comicReturnData.curEvent);

        // Do this here since we stop playback on a comic

        if (Application.loadedLevelName.Contains("Level 8-1") || Application.loadedLevelName.Contains("Level 13"))
        {
            // Levels 8-1 and 13 clear the listed objects the same way DBGHandleLevelSectionSkip
            // does and move the camera sections to the values carried by the comic data.
            AIFollow ai;
            for (int i = 0; i < objectsToDeactivate.Length; i++)
            {
                ai = (AIFollow)objectsToDeactivate[i].GetComponent(typeof(AIFollow));
                if (ai != null)
                {
                    Vector3 pos = objectsToDeactivate[i].transform.position;
                    pos.x = -9999;
                    pos.y = -9999;
                    objectsToDeactivate[i].transform.position = pos;
                    ai.enabled = false;
                }
                objectsToDeactivate[i].SetActiveRecursively(false);
            }
            ((CameraScroll)UnityEngine.Camera.mainCamera.GetComponent(typeof(CameraScroll))).DBGCutsceneSkip(comicReturnData.cur_sec, comicReturnData.last_sec, comicReturnData.kills);
        }
        curCutScene = comicReturnData.curCutScene;

        // Restore player's score
        GameObject plyr = GameObject.FindWithTag("Player");
        PlayerAttack pa = (PlayerAttack)plyr.GetComponent(typeof(PlayerAttack));
        pa.SetCurrentScore(comicReturnData.curScore);

        if (cutscenes[curCutScene].max_x != -9999)
        {
            ((CameraScroll)UnityEngine.Camera.mainCamera.GetComponent(typeof(CameraScroll))).SetMaxX(cutscenes[curCutScene].max_x);
        }


        StartCoroutine(HandleCameraPanning(cutscenes[curCutScene].camOffset));
        // The music was ducked before the comic, so the saved volume is used as the level BarsUp
        // will restore.
        cutsceneStartVol = comicReturnData.musicVol;

        UnityEngine.Camera.mainCamera.orthographicSize = 5;

        // Level 13 places the player and tomoe at fixed points and readies both in idle, with the
        // player using the grasscutter. It snaps the bars to hidden and fades in with the HUD,
        // then returns control at once, running no further events.
        if (Application.loadedLevelName.Contains("Level 13"))
        {
            GameObject player = GameObject.FindWithTag("Player");
            player.transform.position = new Vector3(49.0f, -2, 6.6f);
            GameObject tomoe = GameObject.Find("tomoe");
            ((AIFollow)tomoe.GetComponent(typeof(AIFollow))).ignore_pause_toggle = false;
            tomoe.transform.position = new Vector3(48.2f, -2, 6.1f);

            ((PlayerAttack)player.GetComponent(typeof(PlayerAttack))).SetState("idle");
            ((PlayerAttack)player.GetComponent(typeof(PlayerAttack))).UseGrasscutter();
            ((AIFollow)tomoe.GetComponent(typeof(AIFollow))).ChangeState("idle");

            isCutsceneActive = true;
            uiContainer.SetIgnoreUIInput(true);
            PauseGameplay(false, true);

            // Set bars immediately
            Vector3 bottomPos = letterboxBottom.transform.localPosition;
            bottomPos.y = 0;
            letterboxBottom.transform.localPosition = bottomPos;
            Vector3 topPos = letterboxTop.transform.localPosition;
            topPos.y = 1;
            letterboxTop.transform.localPosition = topPos;

            ((CameraScroll)UnityEngine.Camera.mainCamera.GetComponent(typeof(CameraScroll))).ForceCurrentAndLastSectionForJei(5);

            yield return StartCoroutine(HandleFade(1.0f, 0.0f, true));
            isCutsceneActive = false;
            uiContainer.SetIgnoreUIInput(false);
            forceActorLocationKludge = false;
            BeginGameplay();
            ToggleEnemies(true, true);
            uiContainer.SwapBossHealthMeters();
            yield break;
        }

        // starting pos
        Vector3 startBottomPos = letterboxBottom.transform.localPosition;
        startBottomPos.y = 0.15f;
        letterboxBottom.transform.localPosition = startBottomPos;
        Vector3 startTopPos = letterboxTop.transform.localPosition;
        startTopPos.y = 0.85f;
        letterboxTop.transform.localPosition = startTopPos;

        // disable gameplay
        isCutsceneActive = true;
        uiContainer.SetIgnoreUIInput(true);
        PauseGameplay(false, true);

        // set anim manually since we don't want to actually start it playing
        string animName = cutscenes[curCutScene].animName;
        // The master animation resumes at the saved time but stays frozen at speed 0 until an
        // event resumes it.
        animation[animName].time = comicReturnData.managerAnimTime;
        animation.Play(animName);
        animation[animName].speed = 0.0f;
        HandleActorSetups();

        // continue from the event after returning from the comic
        StartCoroutine(BeginEvent(comicReturnData.curEvent + 1));

        if (Application.loadedLevelName.Contains("Level 8-1"))
        {
            // The player is pinned at (58, -1.7) facing left at scale 45, and sasuke at (51,
            // -1.7), through LateUpdate until the fade-in below ends.
            forceActor01 = GameObject.FindWithTag("Player");
            forceActorLoc01.x = 58;
            forceActorLoc01.y = -1.7f;
            Vector3 scale = forceActor01.transform.localScale;
            scale.x = -45;
            forceActor01.transform.localScale = scale;
            scale = forceActor01.transform.localScale;
            scale.y = 45;
            forceActor01.transform.localScale = scale;

            forceActor02 = GameObject.Find("sasuke");
            forceActorLoc02.x = 51;
            forceActorLoc02.y = -1.7f;
            forceActorLocationKludge = true;
        }
        if (Application.loadedLevelName.Contains("Level 6"))
        {
            // In Level 6 the master animation is stopped and the player and Sanshobo are placed at
            // fixed positions.
            animation.Stop(cutscenes[curCutScene].animName);

            GameObject player = GameObject.FindWithTag("Player");
            player.transform.position = new Vector3(-4.0f, -2.3f, 7.85f);
            GameObject sanshobo = GameObject.Find("Sanshobo");
            sanshobo.transform.position = new Vector3(2.0f, -2.5f, 7.75f);
        }

        // The pinning from Level 8-1 lasts only through this two-second fade.
        yield return StartCoroutine(HandleFade(1.0f, 0.0f, false));
        forceActorLocationKludge = false;
        yield break;
    }

    /// <summary>
    /// Steps lerpVal by deltaTime / 2, so every fade takes about two seconds, and moves the overlay
    /// alpha from `from` to `to`. With fadeUI the HUD alpha rises from 0 to 1 in either direction.
    /// When fade is null the coroutine ends at once, so callers that yield on it continue
    /// immediately.
    /// </summary>
    public IEnumerator HandleFade(float from, float to, bool fadeUI)
    {
        if (fade == null)
        {
            Debug.LogError("ERROR: null fade");
            yield break;
        }
        fade.active = true;
        GUITexture guit = (GUITexture)fade.GetComponent(typeof(GUITexture));
        float lerpVal = 0;
        float alpha = 0;

        while (lerpVal < 1.0f)
        {
            lerpVal += Time.deltaTime / 2.0f;
            float alphaVal = Mathf.Lerp(from, to, lerpVal);
            Color tmpColor = guit.color;
            tmpColor.a = alphaVal;
            guit.color = tmpColor;

            if (fadeUI == true)
            {
                alpha = Mathf.Lerp(0.0f, 1.0f, lerpVal);
                uiContainer.UpdateAllAlpha(alpha);
            }
            yield return new WaitForEndOfFrame();
        }

        // With fadeSwapHack set, the FadeHack object is moved to x 0 and the overlay and HUD are
        // made fully transparent.
        if (fadeSwapHack == true)
        {
            Vector3 fadeHackPos = GameObject.Find("FadeHack").transform.position;
            fadeHackPos.x = 0.0f;
            GameObject.Find("FadeHack").transform.position = fadeHackPos;


            Color tmpColor = guit.color;
            tmpColor.a = 0.0f;
            guit.color = tmpColor;

            uiContainer.UpdateAllAlpha(0.0f);
        }

    }
}
