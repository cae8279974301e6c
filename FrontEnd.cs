/*
 * Runs the level-select map and its overlay screens: play, help, combos, bow-and-arrow demo and
 * upgrades. Start looks up scene objects, hides every overlay, and shows the level buttons and
 * labels up to the stored maxLevelLoaded. It can also start a one-time arrow slide toward a newly
 * reached level. Update routes mouse clicks by the name of the collider a raycast hits, while
 * UpdatePointer drives keyboard and gamepad navigation through MogaInput. Both branch on
 * curUIScreen, which is NUM_UI_SCREENS while the bare map is shown. Screen changes run as
 * coroutines that first play the button's pressed frame, and lasting values go through
 * StorageManager.
 */
using UnityEngine;
using System.Collections;

using pumpkin.display;
using pumpkin.text;
using pumpkin.swf;

[System.Serializable]
public class FrontEnd : MonoBehaviour
{
	public Texture openAllBtn;
	public Texture evrivik;
	/// <summary>
	/// True while HandleButtonClickAnim runs; Update ignores clicks during that time so a second
	/// press cannot start during the first one's animation.
	/// </summary>
	private bool waitForButtonClickAnim;
	private GameObject overlayBG;
	private GameObject missionText;
	/// <summary>
	/// These movie clips are looked up once in Start; their text is changed through a child
	/// TextField named "txt".
	/// </summary>
	private MovieClip missionTextMC;
	private MovieClip ryoStoreAmtTextMC;
	private MovieClip damageUpgradeLVLTextMC;
	private MovieClip healthUpgradeLVLTextMC;
	private MovieClip armorUpgradeLVLTextMC;
	private MovieClip damageUpgradeMeterMC;
	private MovieClip healthUpgradeMeterMC;
	private MovieClip armorUpgradeMeterMC;
	private MovieClip highScoreTextMC;
	/// <summary>
	/// Indexed by eUIScreens and sized to NUM_UI_SCREENS; Start fills only seven slots, so other
	/// entries can be null and callers must not pick those screens.
	/// </summary>
	private GameObject[] uiScreens;
	/// <summary>
	/// NUM_UI_SCREENS acts as the "no overlay, map is showing" value; code compares against it
	/// before indexing uiScreens.
	/// </summary>
	private eUIScreens curUIScreen = eUIScreens.NUM_UI_SCREENS;
	/// <summary>
	/// Set by InitMCPAndMogaInput, which may finish a frame after Start when the object has to be
	/// instantiated first.
	/// </summary>
	private MCP _MCP;
	/// <summary>
	/// Order is the level index: entry i is the GameObject name of level i's button, and its label
	/// is found as the same name plus " Label". The 13 entries match the cap of 13 in
	/// InitArrowsAndLables and the 13 map coordinates.
	/// </summary>
	private string[] levelButtonNames = new[] {			"Crossroads", 
														"Village", 
														"Mansion", 
														"Forrest", 
														"Deep Forest", 
														"Sanshobo Temple", 
														"Mines", 
														"Swamp", 
														"Secret Shrine",
														"Road To Atsuta", 
														"Atsuta Shrine",
														"Yokai Hub", 
														"Outside Cave"};
	/// <summary>
	/// Parallel to levelButtonNames; a slot stays null when Start cannot find the object by name.
	/// </summary>
	private GameObject[] levelButtons;
	private GameObject[] levelLabels;
	/// <summary>
	/// Zero-based index of the highest unlocked level, equal to maxLevelLoaded minus one.
	/// </summary>
	private int curMaxDisplayedLevelIndex;
	/// <summary>
	/// Read once from storage in Start; -1 means no arrow animation. Otherwise the button at this
	/// index minus one slides to this index's button position.
	/// </summary>
	private int levelIndexToAnimateArrowTo;
	private bool arrowAnimating;
	/// <summary>
	/// World position the sliding arrow button moves toward in Update.
	/// </summary>
	private Vector3 endLoc;
	private GameObject black;
	private MogaInput mogaInput;
	public float testAchProg;
	public int testLeadProg;
	/// <summary>
	/// The three arrays for each screen are parallel, one entry per selectable item: pointer
	/// position, pointer scale and which of uiScreenPointers to use.
	/// </summary>
	private UnityScript.Lang.Array helpScreenCoords = new UnityScript.Lang.Array(new object[]{new Vector2(91.22f, -78.2f), new Vector2(105.92f, 95.3f)});
	private UnityScript.Lang.Array helpScreenScales = new UnityScript.Lang.Array(new object[]{new Vector3(14.6f, 13.7f, 1f), new Vector3(21.6f, 22.9f, 1f)});
	private UnityScript.Lang.Array helpScreenPointerIndex = new UnityScript.Lang.Array(new object[]{1, 2});
	private UnityScript.Lang.Array combosScreenCoords = new UnityScript.Lang.Array(new object[]{new Vector2(71.4f, -69.6f), new Vector2(106.3f, 94.4f)});
	private UnityScript.Lang.Array combosScreenScales = new UnityScript.Lang.Array(new object[]{new Vector3(24.9f, 20f, 1f), new Vector3(21f, 20.8f, 1f)});
	private UnityScript.Lang.Array combosScreenPointerIndex = new UnityScript.Lang.Array(new object[]{1, 2});
	private UnityScript.Lang.Array upgradesScreenCoords = new UnityScript.Lang.Array(new object[]{new Vector2(-88f, -25.4f), new Vector2(-24.4f, -25.4f), new Vector2(37.7f, -25.4f), new Vector2(-99.16f, 55.1f)});
	private UnityScript.Lang.Array upgradesScreenScales = new UnityScript.Lang.Array(new object[]{new Vector3(11f, 13.3f, 1f), new Vector3(11f, 13.3f, 1f), new Vector3(11f, 13.3f, 1f), new Vector3(19.8f, 19.8f, 1f)});
	private UnityScript.Lang.Array upgradesScreenPointerIndex = new UnityScript.Lang.Array(new object[]{3, 3, 3, 0});
	private UnityScript.Lang.Array bowAndArrowScreenCoords = new UnityScript.Lang.Array(new object[]{new Vector2(75.1f, 77.2f)});
	private UnityScript.Lang.Array bowAndArrowScreenScales = new UnityScript.Lang.Array(new object[]{new Vector3(20.7f, 20f, 1f)});
	private UnityScript.Lang.Array bowAndArrowScreenPointerIndex = new UnityScript.Lang.Array(new object[]{2, 0});
	private UnityScript.Lang.Array playScreenCoords = new UnityScript.Lang.Array(new object[]{new Vector2(-24.9f, -22.9f), new Vector2(-99.16f, 56.4f)});
	private UnityScript.Lang.Array playScreenScales = new UnityScript.Lang.Array(new object[]{new Vector3(15.6f, 15.5f, 1f), new Vector3(19.8f, 17.9f, 1f)});
	private UnityScript.Lang.Array playScreenPointerIndex = new UnityScript.Lang.Array(new object[]{3, 0});
	/// <summary>
	/// One map pointer position per level, in level-index order; its length of 13 is the wrap size
	/// for left and right movement on the map.
	/// </summary>
	private UnityScript.Lang.Array mapScreenCoords = new UnityScript.Lang.Array(new object[]{new Vector2(-106.6f, -50.1f), new Vector2(-57.9f, -57.2f), new Vector2(-12.7f, -62f), new Vector2(33.8f, -71.7f), new Vector2(85.2f, -33.8f), new Vector2(25.2f, -20.7f), new Vector2(-17.2f, -12.6f), new Vector2(-79.8f, -15.4f), new Vector2(-99.9f, 23.4f), new Vector2(-45.1f, 30.9f), new Vector2(-8.9f, 35.5f), new Vector2(53.94f, 41.7f), new Vector2(77.3f, 8.6f)});
	/// <summary>
	/// On the map this is a level index; on an overlay it is an item index into that screen's
	/// coordinate arrays.
	/// </summary>
	private int curPointerIndex;
	/// <summary>
	/// Input latch: set when the pointer moves and cleared in UpdatePointer only once every
	/// direction is released, so a held stick or key moves the pointer one step per press.
	/// </summary>
	private bool buttonDown;
	private bool uiActive;
	/// <summary>
	/// Update adds frame time here and handles no clicks until it reaches 0.2 seconds.
	/// </summary>
	private float inputCheckCounter;
	public GameObject pointer;
	public GameObject uiScreensPointer;
	public GameObject mapScreenButtons;
	public GameObject[] uiScreenPointers;
	/// <summary>
	/// Highest item index on the current overlay, set by SetupInitalSquarePointerPosition; the
	/// upgrades screen wraps its pointer with it.
	/// </summary>
	private int maxScreenPointerIndex;
	public GUIText dbgText;
	/// <summary>
	/// Cost of the next purchase, indexed by the current upgrade level 0 to 4; level 5 is the
	/// maximum, shown as MAX.
	/// </summary>
	public int[] upgradeCosts = new int[]{200, 400, 600, 1000, 1500};
	/// <summary>
	/// One row per eUpgradeTypes value, six bonus fractions for levels 0 to 5. Damage at level 2
	/// gives 100 * (1 + 0.5) = 150.
	/// </summary>
	public float[][] upgradeValues = new float[][]{new float[]{0f, 0.25f, 0.5f, 0.75f, 1f, 1.5f}, new float[]{0f, 0.2f, 0.4f, 0.6f, 0.8f, 1.2f}, new float[]{0f, 0.1f, 0.2f, 0.3f, 0.4f, 0.5f}};
	/// <summary>
	/// Base stat per eUpgradeTypes value; health at level 1 shows 1000 * (1 + 0.2) = 1200.
	/// </summary>
	public int[] upgradeBaseValues = new int[]{100, 1000, 100};
	/// <summary>
	/// States for the looping demo in UsagiBowArrowScreen.
	/// </summary>
	public enum eBowArrowStates
	{
		FINGER_SWIPE,
		SHOOTING,
		IDLE,
		NUM_BOW_ARROW_STATES
	};
	/// <summary>
	/// Indexes the rows of upgradeValues and upgradeBaseValues, so the order must match those
	/// arrays.
	/// </summary>
	public enum eUpgradeTypes
	{
		DAMAGE,
		HEALTH,
		ARMOR,
		NUM_UPGRADES
	};
	
	/// <summary>
	/// Order matters. GameObject.Find only returns active objects, so every screen, button and
	/// label is found while still active and only then deactivated. The last step either prepares
	/// the arrow slide or shows all unlocked buttons.
	/// </summary>
	public virtual void Start()
	{
		black = GameObject.Find("black");
		black.SetActive(false);
		mapScreenButtons.SetActiveRecursively(false);
		uiScreensPointer.gameObject.SetActive(false);
		pointer.gameObject.SetActive(false);	
		mapScreenButtons.SetActiveRecursively(false);
	
		// Assumes uiScreenPointers has at least four entries.
		for(int i = 0; i < 4; i++)
			uiScreenPointers[i].SetActive(false);
		
		// When the MCP object already exists, the coroutine sets _MCP before its first yield. When
		// it has to be instantiated, _MCP stays null until a frame later.
		StartCoroutine(InitMCPAndMogaInput());
		bool isIPadScreen = false;
		if(Application.platform == RuntimePlatform.IPhonePlayer && SystemInfo.deviceModel == "iPad")
		{
			
		}
		
		if(isIPadScreen)
			GameObject.Find("MapWideScreen").SetActiveRecursively(false);
		else
			GameObject.Find("Map").SetActiveRecursively(false);

		MovieClipBehaviour buttonMCB = null;
		// Frame 1 is a button's normal look and frame 2 its pressed look, as HandleButtonClickAnim
		// uses them; every UIButton-tagged object needs a MovieClipBehaviour for this cast to
		// work.
		foreach(GameObject btn in GameObject.FindGameObjectsWithTag("UIButton")) 
		{
			buttonMCB = (MovieClipBehaviour)btn.GetComponent(typeof(MovieClipBehaviour));
			buttonMCB.movieClip.gotoAndStop(1);
		}
		
		waitForButtonClickAnim = false;
		
		// The grey overlay sits behind any open screen and stays hidden while the map is shown.
		overlayBG = GameObject.Find("_GreyOverlay");
		overlayBG.active = false;
		buttonDown = false;
		uiActive = false;
		
		missionText = GameObject.Find("MissionNameText");
		buttonMCB = (MovieClipBehaviour)missionText.GetComponent(typeof(MovieClipBehaviour));
		missionTextMC = buttonMCB.movieClip;
		
		GameObject temp = GameObject.Find("RyoStoreText");
		buttonMCB = (MovieClipBehaviour)temp.GetComponent(typeof(MovieClipBehaviour));
		ryoStoreAmtTextMC = buttonMCB.movieClip;
		
		temp = GameObject.Find("CurrentDamageValueText");
		buttonMCB = (MovieClipBehaviour)temp.GetComponent(typeof(MovieClipBehaviour));
		damageUpgradeLVLTextMC = buttonMCB.movieClip;
		
		temp = GameObject.Find("CurrentHealthValueText");
		buttonMCB = (MovieClipBehaviour)temp.GetComponent(typeof(MovieClipBehaviour));
		healthUpgradeLVLTextMC = buttonMCB.movieClip;
		
		temp = GameObject.Find("CurrentArmorValueText");
		buttonMCB = (MovieClipBehaviour)temp.GetComponent(typeof(MovieClipBehaviour));
		armorUpgradeLVLTextMC = buttonMCB.movieClip;
		
		temp = GameObject.Find("DamageUpgradeMeter");
		buttonMCB = (MovieClipBehaviour)temp.GetComponent(typeof(MovieClipBehaviour));
		damageUpgradeMeterMC = buttonMCB.movieClip;
		
		temp = GameObject.Find("HealthUpgradeMeter");
		buttonMCB = (MovieClipBehaviour)temp.GetComponent(typeof(MovieClipBehaviour));
		healthUpgradeMeterMC = buttonMCB.movieClip;
		
		temp = GameObject.Find("ArmorUpgradeMeter");
		buttonMCB = (MovieClipBehaviour)temp.GetComponent(typeof(MovieClipBehaviour));
		armorUpgradeMeterMC = buttonMCB.movieClip;
		
		temp = GameObject.Find("HighScoreValueText");
		buttonMCB = (MovieClipBehaviour)temp.GetComponent(typeof(MovieClipBehaviour));
		highScoreTextMC = buttonMCB.movieClip;
		
		curUIScreen = eUIScreens.NUM_UI_SCREENS;
		
		curPointerIndex = 0;
		// Sets the buttonDown latch so input held from the previous scene does not move the
		// pointer at once.
		SetPointerPos();
		
		// Screens are registered while still active so Find can see them; the loop below then
		// hides every one that was found.
		uiScreens = new GameObject[(int)eUIScreens.NUM_UI_SCREENS];
		//screens to turn off from the start		
		uiScreens[(int)eUIScreens.PLAY] = 			GameObject.Find("PlayScreen");
		uiScreens[(int)eUIScreens.BUY_UPGRADES] = 	GameObject.Find("BuyUpgradesScreen");
		uiScreens[(int)eUIScreens.HELP] =	 		GameObject.Find("HelpScreen");
		uiScreens[(int)eUIScreens.UNLOCKS] =	 	GameObject.Find("UnlocksScreen");
		uiScreens[(int)eUIScreens.COMBOS] = GameObject.Find("CombosScreen");
		uiScreens[(int)eUIScreens.BOW_AND_ARROW] = GameObject.Find("BowAndArrowScreen");
		uiScreens[(int)eUIScreens.UNLOCK_CODE] = GameObject.Find("UnlockCodeScreen");
		
		for(int i = 0; i < uiScreens.Length; i++)
			if(uiScreens[i] != null)
				uiScreens[i].SetActiveRecursively(false);
		
		uiScreensPointer.SetActive(false);
		
		// The bonus-level button stays visible if either flag is non-zero.
		int evrivikUnlocked = (int)StorageManager.Get("EVRIVIKUnlocked", 0);
		Debug.Log("is EVRIVIK unlocked?: " + evrivikUnlocked);
		int roninWayUnlocked = (int)StorageManager.Get("RoninWayUnlocked", 0);
		if(evrivikUnlocked == 0 && roninWayUnlocked == 0)
			GameObject.Find("EVRIVIKButton").SetActiveRecursively(false);
		
		// If the first coroutine is still waiting on a new instance, this starts a second lookup,
		// which searches by tag again.
		if(_MCP == null)
			StartCoroutine(InitMCPAndMogaInput());
		
		// Buttons and labels are found while active, then hidden; InitArrowsAndLables shows the
		// unlocked ones again.
		levelButtons = new GameObject[levelButtonNames.Length];
		levelLabels = new GameObject[levelButtonNames.Length];
		for(int i = 0; i < levelButtonNames.Length; i++)
		{
			levelButtons[i] = GameObject.Find(levelButtonNames[i]);
			if(levelButtons[i] == null)
				Debug.LogError("ERROR: null button index " + i + " named: " + levelButtonNames[i]);
			else
			{
				levelButtons[i].active = false;
				
				levelLabels[i] = GameObject.Find(levelButtonNames[i] + " Label");
				if(levelLabels[i] == null)
					Debug.LogError("ERROR: null label index " + i + " named: " + levelButtonNames[i] + " Label");
				else		
					levelLabels[i].active = false;
			}
		}
		
		// One-shot handoff from another scene: the value is reset to -1 at once so the slide plays
		// only on this load. For a value of 3, button 2 is shown and moves toward button 3's
		// position. A value of 0 is refused because there is no button at index -1.
		levelIndexToAnimateArrowTo = (int)StorageManager.Get("LevelIndexToAnimateArrowTo", -1);
		if(levelIndexToAnimateArrowTo != -1)
		{
			StorageManager.Set("LevelIndexToAnimateArrowTo", -1);	
			if(levelIndexToAnimateArrowTo == 0)
			{
				Debug.LogWarning("Warning: can't animate to spot 0");
				arrowAnimating = false;
			}
			else
			{
				arrowAnimating = true;
				levelButtons[levelIndexToAnimateArrowTo-1].active = true;	
				endLoc = levelButtons[levelIndexToAnimateArrowTo].transform.position;
				// False keeps the other buttons hidden so only the sliding button shows, while all
				// unlocked labels appear.
				InitArrowsAndLables(false);
			}
		}
		else
			InitArrowsAndLables(true);
	}
	
	/// <summary>
	/// maxLevelLoaded counts unlocked levels from 1, with a default of 1; values above 13 are
	/// logged and treated as 1. With 4, indices 0 to 3 get labels, and also visible, playing
	/// buttons when activateAllButtons is true. Each of those button and label slots must be
	/// non-null.
	/// </summary>
	public virtual void InitArrowsAndLables(bool activateAllButtons)
	{
		int lastLevelLoadedIndex = (int)StorageManager.Get("maxLevelLoaded", 1);
		if(lastLevelLoadedIndex > 13)
		{
			Debug.LogError("ERROR: maxLevelLoaded too big: " + lastLevelLoadedIndex);
			lastLevelLoadedIndex = 1;
		}
		
		curMaxDisplayedLevelIndex = lastLevelLoadedIndex-1;
		for(int i = 0; i <= curMaxDisplayedLevelIndex; i++)
		{
			if(activateAllButtons)
			{
				
				levelButtons[i].active = true;
				((MovieClipBehaviour)levelButtons[i].GetComponent(typeof(MovieClipBehaviour))).movieClip.gotoAndPlay(1);
			}
			levelLabels[i].active = true;
		}	
	}
	
	/// <summary>
	/// Shows the pressed frame for 0.1 s, the normal frame for another 0.05 s, then clears the
	/// flag. Callers yield on this so the screen change happens only after the press is seen.
	/// </summary>
	public virtual IEnumerator HandleButtonClickAnim(MovieClip buttonMC)
	{
		waitForButtonClickAnim = true;
		buttonMC.gotoAndStop(2);
		yield return new WaitForSeconds(0.1f);
		buttonMC.gotoAndStop(1);
		yield return new WaitForSeconds(0.05f);
		waitForButtonClickAnim = false;
	}
	
	/// <summary>
	/// Disabling the level buttons' colliders keeps Update's raycast from hitting map arrows behind
	/// an open overlay. It loops over all 13 slots, so a null slot would throw here.
	/// </summary>
	public virtual void ToggleArrows(bool isActive)
	{
		for(int i = 0; i < levelButtons.Length; i++)
			if(!isActive)
			{
				((MovieClipBehaviour)levelButtons[i].GetComponent(typeof(MovieClipBehaviour))).movieClip.stop();
				((BoxCollider)levelButtons[i].GetComponent(typeof(BoxCollider))).enabled = false;
			}
			else
			{
				((MovieClipBehaviour)levelButtons[i].GetComponent(typeof(MovieClipBehaviour))).movieClip.play();
				((BoxCollider)levelButtons[i].GetComponent(typeof(BoxCollider))).enabled = true;
			}
	}
	
	/// <summary>
	/// Picks one of two bonus scene names by the EVRIVIKUnlocked flag and stores it as LevelToLoad,
	/// which the Play button later reads. It shows the play screen with fixed text; the mastery
	/// stars and pointer index are left as they were.
	/// </summary>
	public virtual void ShowLevel99PlayScreen()
	{
		if((int)StorageManager.Get("EVRIVIKUnlocked", 0) != 0)
			StorageManager.Set("LevelToLoad", "Level 99-1 EVRIVIK");
		else
			StorageManager.Set("LevelToLoad", "Level 99-2 EVRIVIK");
		
		ToggleArrows(false);
		
		overlayBG.active = true;
		//play screen
		curUIScreen = eUIScreens.PLAY;
		uiScreens[(int)curUIScreen].SetActiveRecursively(true);
	
		if(missionTextMC != null)
			missionTextMC.getChildByName<TextField>("txt").text = "Bonus Level";
		// Same position and scale as the default branch in ShowPlayScreen.
		missionText.transform.localPosition = new Vector3(-0.15f, -0.64f, missionText.transform.localPosition.z);
		missionText.transform.localScale = new Vector3(0.5f, 0.5f, missionText.transform.localScale.z);
		highScoreTextMC.getChildByName<TextField>("txt").text = "0";
		GameObject masteryLabelText = GameObject.Find("MLText");
		GameObject masteryValueText = GameObject.Find("MasteryValueText");
		masteryLabelText.GetComponent<MovieClipBehaviour>().movieClip.getChildByName<TextField>("txt").text = "Next Mastery:";
		masteryValueText.GetComponent<MovieClipBehaviour>().movieClip.getChildByName<TextField>("txt").text = "0";
	}

	/// <summary>
	/// levelIndex is zero-based. The high-score key uses the level's scene name, Mastery.Get takes
	/// the one-based index, and GetMasteryLevelValue takes the zero-based one. Needs _MCP to be
	/// set.
	/// </summary>
	public virtual void ShowPlayScreen(int levelIndex)
	{
		if(levelButtons[levelIndex] == null)
			Debug.LogError("ERROR: null button at levelIndex: " + levelIndex);
		else
		{
			_MCP.SetLevelToLoadByIndex(levelIndex);
			int levelIndexPlusOne = levelIndex + 1;
			
			ToggleArrows(false);
			
			overlayBG.active = true;
			//play screen
			curUIScreen = eUIScreens.PLAY;
			uiScreens[(int)curUIScreen].SetActiveRecursively(true);
		
			if(missionTextMC != null)
				missionTextMC.getChildByName<TextField>("txt").text = (string)_MCP.GetLevelScreenName(levelIndex);
			//kinda hack now, but whatever
			if(levelIndex == (int)eLevelIndexes.SANSHOBO_TEMPLE)
			{
				missionText.transform.localPosition = new Vector3(0.35f, -0.67f, missionText.transform.localPosition.z);
				missionText.transform.localScale = new Vector3(0.45f, 0.45f, missionText.transform.localScale.z);
			}
			else if(levelIndex == (int)eLevelIndexes.ROAD_TO_ATSUTA)
			{
				missionText.transform.localPosition = new Vector3(1.06f, -0.72f, missionText.transform.localPosition.z);
				missionText.transform.localScale = new Vector3(0.38f, 0.38f, missionText.transform.localScale.z);
			}
			else
			{
				missionText.transform.localPosition = new Vector3(-0.15f, -0.64f, missionText.transform.localPosition.z);
				missionText.transform.localScale = new Vector3(0.5f, 0.5f, missionText.transform.localScale.z);
			}
			int hiScore = (int)StorageManager.Get("Score" + _MCP.GetLevelSceneName(levelIndex), 0);
			highScoreTextMC.getChildByName<TextField>("txt").text = hiScore.ToString();
			int mastery = Mastery.Get(levelIndexPlusOne);
			// Mastery outside 0 to 3 is logged and shown as 0.
			if(mastery < 0 || mastery > 3)
			{
				Debug.LogWarning("WARNING: invalid mastery: " + mastery + ", in level: " + levelIndexPlusOne);
				mastery = 0;
			}
			GameObject masteryLabelText = GameObject.Find("MLText");
			GameObject masteryValueText = GameObject.Find("MasteryValueText");
			
			// At full mastery the next-target value is hidden; otherwise the target for the
			// current mastery level is shown multiplied by 1000.
			if(mastery == 3)
			{
				masteryLabelText.GetComponent<MovieClipBehaviour>().movieClip.getChildByName<TextField>("txt").text = "Mastery Complete";
				masteryValueText.SetActiveRecursively(false);				
			}
			else
			{
				masteryLabelText.GetComponent<MovieClipBehaviour>().movieClip.getChildByName<TextField>("txt").text = "Next Mastery:";
				masteryValueText.GetComponent<MovieClipBehaviour>().movieClip.getChildByName<TextField>("txt").text = (Mastery.GetMasteryLevelValue(levelIndex,mastery) * 1000).ToString();
			}
			// Stars Mastery_01 to Mastery_03 show frame 1 when earned and frame 2 when not;
			// mastery 2 lights stars 1 and 2 only.
			for(int i = 1; i <= 3; i++)
			{
				GameObject curStar = GameObject.Find("Mastery_0" + i);
				int masteryFrame = mastery >= i ? 1 : 2;
				curStar.GetComponent<MovieClipBehaviour>().movieClip.gotoAndStop(masteryFrame);
			}
			
		   // Resets the pointer to item 0, the Play button.
		   SetupInitalSquarePointerPosition(curUIScreen);
		}
	}
	
	/// <summary>
	/// Returns from any overlay to the map after the press animation. It needs curUIScreen to be a
	/// real screen, because NUM_UI_SCREENS would index past the end of uiScreens.
	/// </summary>
	public virtual IEnumerator TurnOffScreens(GameObject button)
	{
		MovieClipBehaviour buttonMCB = (MovieClipBehaviour)button.GetComponent(typeof(MovieClipBehaviour));
		yield return StartCoroutine(HandleButtonClickAnim(buttonMCB.movieClip));
		
		ToggleArrows(true);

		overlayBG.active = false;
		pointer.SetActive(true);
		uiScreensPointer.SetActive(false);
		uiScreens[(int)curUIScreen].SetActiveRecursively(false);
		curUIScreen = eUIScreens.NUM_UI_SCREENS;
		curPointerIndex = 0;
		SetPointerPos();
	}
	
	/// <summary>
	/// Shows the black cover and waits two more frames so it is drawn before LoadLevel. It clears
	/// the movie clip context cache before loading the "Loading" scene.
	/// </summary>
	public virtual IEnumerator StartGame(GameObject button)
{
		MovieClipBehaviour buttonMCB = (MovieClipBehaviour)button.GetComponent(typeof(MovieClipBehaviour));
		yield return StartCoroutine(HandleButtonClickAnim(buttonMCB.movieClip));
		yield return typeof(WaitForEndOfFrame); 
		black.SetActive(true);
		yield return typeof(WaitForEndOfFrame); 
		yield return typeof(WaitForEndOfFrame); 
		MovieClipPlayer.clearContextCache();
		Application.LoadLevel("Loading");
	}
	
	/// <summary>
	/// Same sequence as StartGame but loads the named comic scene and leaves the movie clip cache
	/// as it is.
	/// </summary>
	public virtual IEnumerator StartComic(GameObject button, string comicName)
	{
		MovieClipBehaviour buttonMCB = (MovieClipBehaviour)button.GetComponent(typeof(MovieClipBehaviour));
		yield return StartCoroutine(HandleButtonClickAnim(buttonMCB.movieClip));
		yield return typeof(WaitForEndOfFrame); 
		black.SetActive(true);
		yield return typeof(WaitForEndOfFrame); 
		yield return typeof(WaitForEndOfFrame); 
	
		Application.LoadLevel(comicName);
	}
	
	/// <summary>
	/// Sets the item count for keyboard navigation, as maxScreenPointerIndex = items minus one.
	/// UNLOCKS and UNLOCK_CODE have no case, so they keep the previous screen's maximum.
	/// </summary>
	public virtual void SetupInitalSquarePointerPosition(eUIScreens screenID)
	{
		curPointerIndex = 0;
		switch(screenID)
		{
			case eUIScreens.HELP:
				Debug.Log("setting up pos for HELP");
				SetSquarePointerPos(helpScreenCoords, helpScreenScales, helpScreenPointerIndex);
				maxScreenPointerIndex = 1;
				break;
				
			case eUIScreens.COMBOS:
				Debug.Log("setting up pos for COMBOS");
				SetSquarePointerPos(combosScreenCoords, combosScreenScales, combosScreenPointerIndex);
				maxScreenPointerIndex = 1;
				break;
				
			case eUIScreens.BOW_AND_ARROW:
				Debug.Log("setting up pos for BOW_AND_ARROW");
				SetSquarePointerPos(bowAndArrowScreenCoords, bowAndArrowScreenScales, bowAndArrowScreenPointerIndex);
				maxScreenPointerIndex = 0;
				break;
		
			case eUIScreens.BUY_UPGRADES:
				Debug.Log("setting up pos for BUY_UPGRADES");
				SetSquarePointerPos(upgradesScreenCoords, upgradesScreenScales, upgradesScreenPointerIndex);
				maxScreenPointerIndex = 3;
				break;
				
			case eUIScreens.PLAY:
				Debug.Log("setting up pos for PLAY");
				SetSquarePointerPos(playScreenCoords, playScreenScales, playScreenPointerIndex);
				maxScreenPointerIndex = 1;
				break;
		}
	}
	
	/// <summary>
	/// Hides the old overlay if one is open, then shows the new one after the press animation. The
	/// demo coroutine is started by name so that StopCoroutine with the same string can end it;
	/// Unity stops a coroutine by name only if it was started by name.
	/// </summary>
	public virtual IEnumerator GoToScreen(eUIScreens screenID, GameObject button)
	{
		MovieClipBehaviour buttonMCB = (MovieClipBehaviour)button.GetComponent(typeof(MovieClipBehaviour));
		yield return StartCoroutine(HandleButtonClickAnim(buttonMCB.movieClip));
		ToggleArrows(false);
		
		pointer.SetActive(false);
		uiScreensPointer.SetActive(false);
		
		overlayBG.active = true;
		// Skips hiding when coming straight from the map, whose value has no uiScreens slot.
		if(curUIScreen < eUIScreens.NUM_UI_SCREENS)
			uiScreens[(int)curUIScreen].SetActiveRecursively(false);
		curUIScreen = screenID;
		
			uiScreens[(int)screenID].SetActiveRecursively(true);
		
		if(screenID == eUIScreens.BOW_AND_ARROW)
		{
			GameObject.Find("Reward").SetActiveRecursively(false);
			GameObject.Find("ExitBtn").SetActiveRecursively(false);
			GameObject.Find("ControlHintText").SetActiveRecursively(false);
			StartCoroutine("UsagiBowArrowScreen");
		}
		
		if(screenID == eUIScreens.HELP)
			InitHelpScreen();
		
		if(curUIScreen < eUIScreens.NUM_UI_SCREENS)
			SetupInitalSquarePointerPosition(curUIScreen);
	}
	
	/// <summary>
	/// As written it only sets the buttonDown latch; the three arrays are not read here.
	/// </summary>
	public virtual void SetSquarePointerPos(UnityScript.Lang.Array curArray, UnityScript.Lang.Array scaleArray, UnityScript.Lang.Array pointerIndexArray)
	{
		buttonDown = true;
	}
	
	/// <summary>
	/// As written it only sets the buttonDown latch, so input is ignored until every direction is
	/// released.
	/// </summary>
	public virtual void SetPointerPos()
	{
		buttonDown = true;
	}
	
	/// <summary>
	/// Keyboard and gamepad navigation, branching on curUIScreen. Being an iterator, its body runs
	/// only when driven, for example by StartCoroutine. Its only yield is in the upgrades back
	/// branch, which waits for the press animation.
	/// </summary>
	public virtual IEnumerator UpdatePointer()
	{
		float moveAxisX = MogaInput.GetAxis("Horizontal");
		// Negated so that positive values mean down, matching how the checks below treat them.
		float moveAxisY = -MogaInput.GetAxis("Vertical");
		if(!buttonDown)
		{
			if(curUIScreen == eUIScreens.NUM_UI_SCREENS)
			{
				int maxLevelLoaded = 0;
				// Right wraps modulo 13 and jumps back to 0 past the last unlocked level: with
				// maxLevelLoaded 3, index 2 becomes 3, and 3 + 1 > 3 resets it to 0.
				if(MogaInput.GetKey("right") || moveAxisX > 0.1f)
				{
					maxLevelLoaded = (int)StorageManager.Get("maxLevelLoaded", 1);
					curPointerIndex = (curPointerIndex + 1) % mapScreenCoords.length;
					if(curPointerIndex < 13 && curPointerIndex+1 > maxLevelLoaded)
						curPointerIndex = 0;
					SetPointerPos();
				}
				if(MogaInput.GetKey("left") || moveAxisX < -0.1f)
				{
					maxLevelLoaded = (int)StorageManager.Get("maxLevelLoaded", 1);
					// Left from 0 goes to 12; if that is locked it jumps to the last unlocked
					// level, so with maxLevelLoaded 3 it lands on 2.
					curPointerIndex = curPointerIndex != 0 ? curPointerIndex-1 : mapScreenCoords.length-1;
					if(curPointerIndex < 13 && curPointerIndex+1 > maxLevelLoaded)
						curPointerIndex = maxLevelLoaded-1;
					SetPointerPos();
				}
				// Key and joystick pairs: l or button 6 opens Help, r or button 7 the store, b or
				// button 1 the splash scene, space or button 0 the level under the pointer.
				if(MogaInput.GetKeyDown("l") || MogaInput.GetKeyDown(KeyCode.JoystickButton6))
				{
					StartCoroutine(GoToScreen(eUIScreens.HELP, GameObject.Find("HelpButton")));
				}
				else if(MogaInput.GetKeyDown("r") || MogaInput.GetKeyDown(KeyCode.JoystickButton7))
				{
					StartCoroutine(InitBuyUpgradesScreen(GameObject.Find("StoreButton")));
				}
				else if(MogaInput.GetKeyDown("b") || MogaInput.GetKeyDown(KeyCode.JoystickButton1))
				{
					// Shows the pressed frame, then loads the splash scene in the same frame.
					MovieClipBehaviour buttonMCB = (MovieClipBehaviour)GameObject.Find("BackToSplash").GetComponent(typeof(MovieClipBehaviour));
					buttonMCB.movieClip.gotoAndStop(2);
					Application.LoadLevel("Splash");
				}
				else if(MogaInput.GetKeyDown("space") || MogaInput.GetKeyDown(KeyCode.JoystickButton0))
				{
					ShowPlayScreen(curPointerIndex);
				}
			}
			else if(curUIScreen == eUIScreens.PLAY)
			{
				if(MogaInput.GetKeyDown("left") || MogaInput.GetKeyDown("right") || MogaInput.GetKeyDown("up")
					|| MogaInput.GetKeyDown("down") || moveAxisX < -0.1f || moveAxisX > 0.1f
					|| moveAxisY < -0.1f || moveAxisY > 0.1f)
				{
					// The play screen has two items, so any direction toggles between 0 (Play) and
					// 1 (Back).
					curPointerIndex = 1-curPointerIndex;
					SetSquarePointerPos(playScreenCoords, playScreenScales, playScreenPointerIndex);	
				}
				else if(MogaInput.GetKeyDown("b") || MogaInput.GetKeyDown(KeyCode.JoystickButton1) || MogaInput.GetKeyDown(KeyCode.Escape))
				{
					uiActive = false;
					StartCoroutine(TurnOffScreens(GameObject.Find("BackButtonPlayScreen")));
				}
				else if(MogaInput.GetKeyDown("space") || MogaInput.GetKeyDown(KeyCode.JoystickButton0))
				{
					if(curPointerIndex == 0)
					{
						string levelName = null;
						// An exact "Level 1" plays the first comic, any name containing "Level 8"
						// plays the third comic, and anything else starts the game. LevelToLoad
						// must be set to a string, or Equals throws.
						levelName = (string)StorageManager.Get("LevelToLoad");
						
						if(levelName.Equals("Level 1"))
							StartCoroutine(StartComic(GameObject.Find("PlayButton"), "Comic_01"));
						else if(levelName.Contains("Level 8"))
							StartCoroutine(StartComic(GameObject.Find("PlayButton"), "Comic_03"));
						else
							StartCoroutine(StartGame(GameObject.Find("PlayButton")));
					}
					else
					{
						uiActive = false;
						StartCoroutine(TurnOffScreens(GameObject.Find("BackButtonPlayScreen")));
					}
				}
			}
			else if(curUIScreen == eUIScreens.HELP)
			{
				if(MogaInput.GetKeyDown("left") || MogaInput.GetKeyDown("right") || MogaInput.GetKeyDown("up")
					|| MogaInput.GetKeyDown("down") || moveAxisX < -0.1f || moveAxisX > 0.1f
					|| moveAxisY < -0.1f || moveAxisY > 0.1f)
				{
					curPointerIndex = 1-curPointerIndex;
					SetSquarePointerPos(helpScreenCoords, helpScreenScales, helpScreenPointerIndex);	
				}
				else if(MogaInput.GetKeyDown("b") || MogaInput.GetKeyDown(KeyCode.JoystickButton1) || MogaInput.GetKeyDown(KeyCode.Escape))
				{
					uiActive = false;
					StartCoroutine(TurnOffScreens(GameObject.Find("BackButtonHelp")));
				}
				else if(MogaInput.GetKeyDown("space") || MogaInput.GetKeyDown(KeyCode.JoystickButton0))
				{
					// On Help, item 1 is Back to the map and item 0 opens Combos.
					if(curPointerIndex == 1)
					{
						uiActive = false;
						StartCoroutine(TurnOffScreens(GameObject.Find("BackButtonHelp")));
					}
					else
						StartCoroutine(GoToScreen(eUIScreens.COMBOS, GameObject.Find("CombosButtonHelp")));
				}
			}
			else if(curUIScreen == eUIScreens.COMBOS)
			{
				if(MogaInput.GetKeyDown("left") || MogaInput.GetKeyDown("right") || MogaInput.GetKeyDown("up")
					|| MogaInput.GetKeyDown("down") || moveAxisX < -0.1f || moveAxisX > 0.1f
					|| moveAxisY < -0.1f || moveAxisY > 0.1f)
				{
					curPointerIndex = 1-curPointerIndex;
					SetSquarePointerPos(combosScreenCoords, combosScreenScales, combosScreenPointerIndex);	
				}
				else if(MogaInput.GetKeyDown("b") || MogaInput.GetKeyDown(KeyCode.JoystickButton1) || MogaInput.GetKeyDown(KeyCode.Escape))
				{
					// Back from Combos goes to Help, not to the map.
					StartCoroutine(GoToScreen(eUIScreens.HELP, GameObject.Find("CombosBackButton")));
				}
				else if(MogaInput.GetKeyDown("space") || MogaInput.GetKeyDown(KeyCode.JoystickButton0))
				{
					if(curPointerIndex == 1)
					{
						StartCoroutine(GoToScreen(eUIScreens.HELP, GameObject.Find("CombosBackButton")));
					}
					else
						StartCoroutine(GoToScreen(eUIScreens.BOW_AND_ARROW, GameObject.Find("BowButton")));
				}
			}
			else if(curUIScreen == eUIScreens.BUY_UPGRADES)
			{
				if(MogaInput.GetKeyDown("left") || moveAxisX < -0.1f)
				{
					// Four items (maxScreenPointerIndex 3): left from 0 goes to 3, right from 3
					// goes to 0.
					curPointerIndex = curPointerIndex != 0 ? curPointerIndex - 1: maxScreenPointerIndex;
					SetSquarePointerPos(upgradesScreenCoords, upgradesScreenScales, upgradesScreenPointerIndex);	
				}
				else if(MogaInput.GetKeyDown("right") || moveAxisX > 0.1f)
				{
					curPointerIndex = (curPointerIndex + 1) % (maxScreenPointerIndex+1);
					SetSquarePointerPos(upgradesScreenCoords, upgradesScreenScales, upgradesScreenPointerIndex);	
				}
				else if(MogaInput.GetKeyDown("b") || MogaInput.GetKeyDown(KeyCode.JoystickButton1) || MogaInput.GetKeyDown(KeyCode.Escape))
				{
					// Closes the upgrades screen here rather than through TurnOffScreens; unlike
					// that path it does not show the map pointer or hide uiScreensPointer.
					GameObject button = GameObject.Find("BackButtonUpgrades");
					MovieClipBehaviour buttonMCB = (MovieClipBehaviour)button.GetComponent(typeof(MovieClipBehaviour));
					yield return StartCoroutine(HandleButtonClickAnim(buttonMCB.movieClip));	
					curPointerIndex = 0;
					SetPointerPos();				
					uiActive = false;
					ToggleArrows(true);
		
					overlayBG.active = false;
					uiScreens[(int)curUIScreen].SetActiveRecursively(false);
					curUIScreen = eUIScreens.NUM_UI_SCREENS;
				}
				else if(MogaInput.GetKeyDown("space") || MogaInput.GetKeyDown(KeyCode.JoystickButton0))
				{
					Debug.Log("clicked joystick on upgrades screen");
				}
			}
			else if(curUIScreen == eUIScreens.BOW_AND_ARROW)
			{
				// Confirm and back both leave the demo for Combos and stop its coroutine.
				if(MogaInput.GetKeyDown("space") || MogaInput.GetKeyDown(KeyCode.JoystickButton0)
					|| MogaInput.GetKeyDown("b") || MogaInput.GetKeyDown(KeyCode.JoystickButton1) || MogaInput.GetKeyDown(KeyCode.Escape))
				{
					StartCoroutine(GoToScreen(eUIScreens.COMBOS, GameObject.Find("ExitArrowHelpButton")));
					StopCoroutine("UsagiBowArrowScreen");
				}
			}
		}
		else if(!MogaInput.GetKey("left") && !MogaInput.GetKey("right") && !MogaInput.GetKey("up")
			 && !MogaInput.GetKey("down") && moveAxisX < 0.1f && moveAxisX > -0.1f
			 && moveAxisY > -0.1f && moveAxisY < 0.1f)
		{
			buttonDown = false;
		}
	}

	/// <summary>
	/// Same black-cover and two-frame wait as StartGame, without a button animation or cache clear;
	/// used when the arrow slide ends.
	/// </summary>
	public virtual IEnumerator HandleBlackAndLevelLoading(string levelName)
	{
		yield return typeof(WaitForEndOfFrame); 
		black.SetActive(true);
		yield return typeof(WaitForEndOfFrame); 
		yield return typeof(WaitForEndOfFrame); 
		Application.LoadLevel(levelName);
	}
	
	
	
	/// <summary>
	/// Each frame: clear debug text, stop the bow demo unless its screen is open, run the arrow
	/// slide (which skips all input), wait out the start delay, hide the pointers, then handle one
	/// click.
	/// </summary>
	public virtual void Update()
	{
		dbgText.text = string.Empty;
		
		// Stopping by name here keeps the demo from running on any other screen.
		if(curUIScreen != eUIScreens.BOW_AND_ARROW)
			StopCoroutine("UsagiBowArrowScreen");
		
		string levelName = null;
		
		// Moves the previous level's button toward endLoc at 10 units per second. MoveTowards
		// lands exactly on the target, so the equality test ends the slide; it then loads the
		// comic or game scene chosen from LevelToLoad.
		if(arrowAnimating == true)
		{
			pointer.SetActive(false);
			levelButtons[levelIndexToAnimateArrowTo-1].transform.position = Vector3.MoveTowards(levelButtons[levelIndexToAnimateArrowTo-1].transform.position, endLoc, Time.deltaTime*10);
			if(levelButtons[levelIndexToAnimateArrowTo-1].transform.position == endLoc)
			{
				arrowAnimating = false;
				levelName = (string)StorageManager.Get("LevelToLoad");

				if(levelName.Equals("Level 1"))
					StartCoroutine(HandleBlackAndLevelLoading("Comic_01"));
				else if(levelName.Contains("Level 8"))
					StartCoroutine(HandleBlackAndLevelLoading("Comic_03"));
				else
					StartCoroutine(HandleBlackAndLevelLoading("Loading"));
			}
			return;	
		}
		
		inputCheckCounter += Time.deltaTime;
		if(inputCheckCounter < 0.2f)
			return;

		// Pointer objects are hidden every frame once the start delay has passed.
		uiScreensPointer.SetActive(false);
		mapScreenButtons.SetActive(false);
		for(int i = 0; i < 4; i++)
			uiScreenPointers[i].SetActive(false);
		
		// One raycast from the main camera per click; clicks during a press animation are dropped.
		if(MogaInput.GetMouseButtonDown(0) && !waitForButtonClickAnim)
		{
			RaycastHit hit = new RaycastHit();
			Ray ray = Camera.main.ScreenPointToRay(MogaInput.mousePosition);
			if(Physics.Raycast(ray, out hit, Mathf.Infinity))
			{
				// While the upgrades screen is open every hit goes to HandleBuyUpgradesScreen
				// instead of the name switch.
				if(curUIScreen == eUIScreens.BUY_UPGRADES)
				{
					Debug.Log("handle buying upgrades" );
						StartCoroutine(HandleBuyUpgradesScreen(hit.collider.gameObject));
				}
				else
				{
					// Cases must match GameObject names exactly; the level names map to
					// eLevelIndexes, for example "Secret Shrine" to MIDGE_BOSS.
					switch(hit.collider.name)
					{
						case "Crossroads":
							ShowPlayScreen((int)eLevelIndexes.CROSSROADS);
							break;
						case "Village":
							ShowPlayScreen((int)eLevelIndexes.VILLAGE);
							break;
						case "Mansion":
							ShowPlayScreen((int)eLevelIndexes.MANSION);
							break;
						case "Forrest":
							ShowPlayScreen((int)eLevelIndexes.FORREST);
							break;
						case "Deep Forest":
							ShowPlayScreen((int)eLevelIndexes.DEEP_FORREST);
							break;
						case "Sanshobo Temple":
							ShowPlayScreen((int)eLevelIndexes.SANSHOBO_TEMPLE);
							break;
						case "Mines":
							ShowPlayScreen((int)eLevelIndexes.MINES);
							break;
						case "Swamp":
							ShowPlayScreen((int)eLevelIndexes.SWAMP);
							break;
						case "Secret Shrine":
							ShowPlayScreen((int)eLevelIndexes.MIDGE_BOSS);
							break;
						case "Road To Atsuta":
							ShowPlayScreen((int)eLevelIndexes.ROAD_TO_ATSUTA);
							break;
						case "Atsuta Shrine":
							ShowPlayScreen((int)eLevelIndexes.ATSUTA_SHRINE);
							break;
						case "Yokai Hub":
							ShowPlayScreen((int)eLevelIndexes.DEVIL_STRONGHOLD);
							break;
						case "Outside Cave":
							ShowPlayScreen((int)eLevelIndexes.DEVIL_CAVE);
							break;
						case "PlayButton":
							levelName = (string)StorageManager.Get("LevelToLoad");
							Debug.Log("clicked Play button with level name: " + levelName);
							if(levelName.Equals("Level 1"))
								StartCoroutine(StartComic(hit.collider.gameObject, "Comic_01"));
							else if(levelName.Contains("Level 8"))
								StartCoroutine(StartComic(hit.collider.gameObject, "Comic_03"));
							else
								StartCoroutine(StartGame(hit.collider.gameObject));
							break;
						// Ignored while Help is open.
						case "MasteryButton":
							if(curUIScreen != eUIScreens.HELP)
							{
								Debug.Log("in mastery button thing");
								StartCoroutine(GoToScreen(eUIScreens.UNLOCKS, hit.collider.gameObject));
							}
							break;
						case "HelpButton":
							Debug.Log("help button press");
							// Blocked from Help, Combos and the bow demo so it cannot reopen Help
							// over them.
							if(curUIScreen != eUIScreens.HELP && curUIScreen != eUIScreens.COMBOS && curUIScreen != eUIScreens.BOW_AND_ARROW)
							{
								StartCoroutine(GoToScreen(eUIScreens.HELP, hit.collider.gameObject));
							}
							break;
						case "CombosButtonHelp":
							StartCoroutine(GoToScreen(eUIScreens.COMBOS, hit.collider.gameObject));
							break;
						case "CombosBackButton":
							StartCoroutine(GoToScreen(eUIScreens.HELP, hit.collider.gameObject));
							break;
						case "BowButton":
							Debug.Log("BowButton clicked");
							StartCoroutine(GoToScreen(eUIScreens.BOW_AND_ARROW, hit.collider.gameObject));
							break;
						// Not reached from Help, Combos or the upgrades screen;
						// InitBuyUpgradesScreen leaves this scene.
						case "StoreButton":
							if(curUIScreen != eUIScreens.HELP && curUIScreen != eUIScreens.COMBOS && curUIScreen != eUIScreens.BUY_UPGRADES)
								StartCoroutine(InitBuyUpgradesScreen(hit.collider.gameObject));
							break;
						// All three back buttons return to the map through TurnOffScreens.
						case "BackButtonPlayScreen":
						case "BackButtonHelp":
						case "BackButtonUnlockCode":
							uiActive = false;
							StartCoroutine(TurnOffScreens(hit.collider.gameObject));
							break;
						case "ExitArrowHelpButton":
							Debug.Log("clicked back button on bow 'n arrow");
							StartCoroutine(GoToScreen(eUIScreens.COMBOS, hit.collider.gameObject));
							StopCoroutine("UsagiBowArrowScreen");
							break;
						case "BackToSplash":
							Debug.Log("go back to splash");
							MovieClipBehaviour buttonMCB = (MovieClipBehaviour)hit.collider.gameObject.GetComponent(typeof(MovieClipBehaviour));
							buttonMCB.movieClip.gotoAndStop(2);
							Application.LoadLevel("Splash");
							// Returns at once because the splash scene is being loaded.
							return;
						case "EVRIVIKButton":
							ShowLevel99PlayScreen();
							break;
							
						default:
							Debug.Log("No collisins here with name: " + hit.collider.name);
							break;
					}

				}
			}
		}
	}

	/// <summary>
	/// Hides the three background objects each time Help is opened.
	/// </summary>
	public virtual void InitHelpScreen()
	{
		GameObject.Find("BGMogaPro").SetActiveRecursively(false);
		GameObject.Find("BGMogaPocket").SetActiveRecursively(false);
		GameObject.Find("BGGameStick").SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Marks an upgrade as maxed: no collider, frame 2, and "MAX" as the cost text. The text clip
	/// is searched in the text object's children here, but taken from the object itself in
	/// InitUpgradeButton.
	/// </summary>
	public virtual void ShutOffUpgradeButton(GameObject button, GameObject buttonText)
	{
		((BoxCollider)button.GetComponent(typeof(BoxCollider))).enabled = false;
		((MovieClipBehaviour)button.GetComponent(typeof(MovieClipBehaviour))).movieClip.gotoAndStop(2);
		((MovieClipBehaviour)buttonText.GetComponentInChildren(typeof(MovieClipBehaviour))).movieClip.getChildByName<TextField>("txt").text = "MAX";				
	}

	/// <summary>
	/// Level 5 is the maximum and disables the button; levels 0 to 4 show the cost of the next
	/// step, so level 2 shows 600. Levels above 5 are outside upgradeCosts.
	/// </summary>
	public virtual void InitUpgradeButton(GameObject button, GameObject buttonText, int level)
	{
		if(level == 5)
		{
			ShutOffUpgradeButton(button, buttonText);			
		}
		else
		{
			((BoxCollider)button.GetComponent(typeof(BoxCollider))).enabled = true;
			((MovieClipBehaviour)button.GetComponent(typeof(MovieClipBehaviour))).movieClip.gotoAndStop(1);
			((MovieClipBehaviour)buttonText.GetComponent(typeof(MovieClipBehaviour))).movieClip.getChildByName<TextField>("txt").text = (upgradeCosts[level]).ToString();
		}
	}

	/// <summary>
	/// Stores 1 under FreeAdExitCode and loads another scene instead of showing an upgrades screen
	/// here.
	/// </summary>
	public virtual IEnumerator InitBuyUpgradesScreen(GameObject button)
	{
		StorageManager.Set("FreeAdExitCode", 1);
		Application.LoadLevel("Usagi Free Ad");
		yield break;
	}
	
	/// <summary>
	/// Matches substrings of the hit object's name after the press animation; a name containing
	/// more than one keyword runs each matching branch. Back returns to the map the same way
	/// UpdatePointer's upgrades branch does.
	/// </summary>
	public virtual IEnumerator HandleBuyUpgradesScreen(GameObject button)
	{
		Debug.Log("HandleBuy Upgrades Screen: " + curPointerIndex);
		MovieClipBehaviour buttonMCB = (MovieClipBehaviour)button.GetComponent(typeof(MovieClipBehaviour));
		yield return StartCoroutine(HandleButtonClickAnim(buttonMCB.movieClip));	
		
		if(button.name.Contains("Armor"))
		{
			BuyUpgrade("armorUpgradeLVL", "BuyArmorButton", "ArmorButtonText", armorUpgradeLVLTextMC, armorUpgradeMeterMC);
		}
		if(button.name.Contains("Health"))
		{
			BuyUpgrade("healthUpgradeLVL", "BuyHealthButton", "HealthButtonText", healthUpgradeLVLTextMC, healthUpgradeMeterMC);
		}
		if(button.name.Contains("Damage"))
		{
			BuyUpgrade("damageUpgradeLVL", "BuyDamageButton", "DamageButtonText", damageUpgradeLVLTextMC, damageUpgradeMeterMC);
		}							
		if(button.name.Contains("Back"))
		{
			curPointerIndex = 0;
			SetPointerPos();
			uiActive = false;
			ToggleArrows(true);
		
			overlayBG.active = false;
			uiScreens[(int)curUIScreen].SetActiveRecursively(false);
			curUIScreen = eUIScreens.NUM_UI_SCREENS;
		}
	}
	
	/// <summary>
	/// Damage at level 0 with 500 ryo: cost 200 leaves 300, level becomes 1, the meter goes to
	/// frame 2, and the text shows 100 * (1 + 0.25) = 125. With too little ryo nothing changes. The
	/// stored level must be 0 to 4 to index upgradeCosts.
	/// </summary>
	public virtual void BuyUpgrade(string smName, string buttonName, string buttonTextName, MovieClip upgradeLVLTextMC, MovieClip upgradeMeterMC)
	{
		int upgradeLevel = (int)StorageManager.Get(smName, 0);
		int cost = upgradeCosts[upgradeLevel];
		int ryoAmount = (int)StorageManager.Get("ryoAmount", 0);
		
		if(ryoAmount >= cost)
		{
			ryoAmount -= cost;
			
			ryoStoreAmtTextMC.getChildByName<TextField>("txt").text = ryoAmount.ToString();
			StorageManager.Set("ryoAmount", ryoAmount);
			
			upgradeLevel++;
			
			StorageManager.Set(smName, upgradeLevel);
			upgradeMeterMC.gotoAndStop(upgradeLevel+1);
			
			// The default value is DAMAGE; the last matching Contains test below decides the type.
			eUpgradeTypes curUpgrade = new eUpgradeTypes();
			
			if(buttonName.Contains("Damage"))
				curUpgrade = eUpgradeTypes.DAMAGE;
			if(buttonName.Contains("Health"))
				curUpgrade = eUpgradeTypes.HEALTH;
			if(buttonName.Contains("Armor"))
				curUpgrade = eUpgradeTypes.ARMOR;
					
			upgradeLVLTextMC.getChildByName<TextField>("txt").text = (upgradeBaseValues[(int)curUpgrade]*(1f + upgradeValues[(int)curUpgrade][upgradeLevel])).ToString();
			InitUpgradeButton(GameObject.Find(buttonName), GameObject.Find(buttonTextName), upgradeLevel);
		}
	}
	
	/// <summary>
	/// Uses the object tagged MCP if one exists. Otherwise it instantiates the _MCP prefab from
	/// Resources and waits to the end of the frame before reading its MCP component. The MogaInput
	/// component comes from the same object.
	/// </summary>
	public virtual IEnumerator InitMCPAndMogaInput()
	{
		GameObject mcpObj = GameObject.FindGameObjectWithTag("MCP");
		if(mcpObj == null)
		{
			object mcpPrefab = null;
			mcpPrefab = Resources.Load("_MCP");
			if(mcpPrefab != null)
			{
				mcpObj = (GameObject)Object.Instantiate((Object)mcpPrefab);
				yield return new WaitForEndOfFrame();
				_MCP = (MCP)mcpObj.GetComponent(typeof(MCP));
			}
		}
		else
			_MCP = (MCP)mcpObj.GetComponent(typeof(MCP));

		mogaInput = (MogaInput)mcpObj.GetComponent(typeof(MogaInput));
	}
	
	/// <summary>
	/// Looping tutorial until stopped by name. A thumb icon slides at 1.5 per second, about 0.67 s
	/// per pass, then the shoot animation plays. The arrow appears 0.266 s into that animation,
	/// flies 1.5 s at 36 units per second, and then the demo swaps between the straight and upward
	/// variants.
	/// </summary>
	public virtual IEnumerator UsagiBowArrowScreen()
	{
		eBowArrowStates baState = eBowArrowStates.FINGER_SWIPE;
		GameObject plyr = GameObject.Find("usagi BowArrow");
		GameObject arrow = GameObject.Find("arrowUI");
		arrow.active = false;
		plyr.transform.animation.Play("idle");

		GameObject howToUseText = GameObject.Find("HowToUseContentText");
		MovieClip howToUseTextMC = ((MovieClipBehaviour)howToUseText.GetComponent(typeof(MovieClipBehaviour))).movieClip;
		howToUseTextMC.getChildByName<TextField>("txt").text = "Usagi can now fire arrows\nNo need to switch weapons\nSwipe side to side\nto shoot straight";
		
		GameObject thumb = GameObject.Find("ThumbBowArrow");
		// Each thumbLocs row is start x, start y, end x, end y for one animID; each arrowStartLocs
		// row is the arrow's local x, y, z.
		float[][] thumbLocs = new float[][]{new float[]{-1.93f, -1.78f, 0.84f, -1.78f},
											new float[]{-0.86f, -2.47f, 0.78f, -1}};
		float[][] arrowStartLocs = new float[][]{new float[]{-2.97f, -1f, 0.33f},
												 new float[]{-2.93f, -0.1f, 0.33f}};
		string arrowAnimName = "shootArrowStraight";
		float lerpVal = 0;
		float arrowShootTime = 0;
		int animID = 0;
		Vector3 arrowDir = new Vector3(1, 0, 0);
		arrow.transform.localPosition = new Vector3(arrowStartLocs[animID][0], arrowStartLocs[animID][1], arrowStartLocs[animID][2]);
		
		while(true)
		{
			switch(baState)
			{
			case eBowArrowStates.FINGER_SWIPE:
				if(lerpVal < 1)
				{
					lerpVal += Time.deltaTime * 1.5f;
					// Straight-line interpolation from start to end. lerpVal can pass 1 on its
					// last step (0.99 + 0.025 = 1.015), moving the thumb about 1.5% past its end
					// point.
					thumb.transform.position = new Vector3(thumbLocs[animID][0] + (thumbLocs[animID][2] - thumbLocs[animID][0]) * lerpVal,
					                                       thumbLocs[animID][1] + (thumbLocs[animID][3] - thumbLocs[animID][1]) * lerpVal,
					                                       0.3728f);
				}
				else
				{
					plyr.transform.animation.Play(arrowAnimName);
					baState = eBowArrowStates.SHOOTING;
					thumb.active = false;
					arrowShootTime = 0;
				}
			break;
			
			case eBowArrowStates.SHOOTING:

				// Shows the arrow once the shoot animation passes 0.266 s, when the bow releases
				// on screen.
				if(!arrow.active && plyr.transform.animation[arrowAnimName].time > 0.266f)
					arrow.active = true;
				// Returns to idle when the shoot clip finishes, while the arrow keeps flying.
				if(!plyr.transform.animation.IsPlaying(arrowAnimName))
					plyr.transform.animation.Play("idle");
				
				if(arrow.active)
				{
					arrowShootTime += Time.deltaTime;
					
					arrow.transform.localPosition = new Vector3(arrow.transform.localPosition.x + arrowDir.x * Time.deltaTime * 36,
					                                            arrow.transform.localPosition.y + arrowDir.y * Time.deltaTime * 36,
																-3.85f);	
					if(arrowShootTime > 1.5f)
					{
						baState = eBowArrowStates.FINGER_SWIPE;
						lerpVal = 0;
						
						if(animID == 0)
						{
							arrowAnimName = "shootArrowUp";
							animID = 1;
							howToUseTextMC.getChildByName<TextField>("txt").text = "Usagi can now fire arrows\nNo need to switch weapons\nSwipe diagonal to shoot up";
							// 0.707 on both axes is a unit vector at 45 degrees, matching the -45
							// degree arrow rotation.
							arrowDir = new Vector3(0.707f, 0.707f, 0);
							arrow.transform.localRotation = Quaternion.Euler(0, 180, -45);
						}
						else
						{
							arrowAnimName = "shootArrowStraight";
							animID = 0;
							howToUseTextMC.getChildByName<TextField>("txt").text = "Usagi can now fire arrows\nNo need to switch weapons\nSwipe side to side\nto shoot straight";
							arrowDir = new Vector3(1, 0, 0);
							arrow.transform.rotation = Quaternion.Euler(0, 180, 0);
						}
						
						thumb.active = true;
						thumb.transform.position = new Vector3(thumbLocs[animID][0], thumbLocs[animID][1], 0.3728f);
						// Resets thumb and arrow to the new variant's start before the next swipe
						// begins.
						arrow.transform.localPosition = new Vector3(arrowStartLocs[animID][0], arrowStartLocs[animID][1], arrowStartLocs[animID][2]);
						arrow.active = false;
						
					}
				}
			break;
			}

			// Resumes once per frame; Time.deltaTime keeps the motion frame-rate independent.
			yield return new WaitForEndOfFrame();
		}
	}
}
