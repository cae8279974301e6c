/*
 * Keeps one game manager alive across scenes, holding the level tables, background music,
 * controller mappings and save-data helpers built on StorageManager. The first instance to reach
 * Start becomes the static instance, survives scene loads and seeds default save values, and later
 * copies destroy themselves. Level flow passes through the "LevelToLoad" key, which
 * SetLevelToLoadByIndex, ReloadLevel, StartComicFromCutscene and GoToNextLevel write and the
 * Loading scene reads. Comic scenes hand play state back through comicReturnData and a one-shot
 * flag read by IsReturningFromComic.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MCP : MonoBehaviour {
	
	/// <summary>
	/// Holds the surviving instance; Start compares against it to destroy any later copy brought in
	/// by a newly loaded scene.
	/// </summary>
	[System.NonSerialized]
	public static object thisInstance = null; // (1) create a static reference to ourselves
	
	/// <summary>
	/// Assigned in Start from this object's AudioSource, and only on the surviving instance.
	/// </summary>
	private AudioSource musicLoop;
	public AudioClip mainMusicClip;	public AudioClip bossMusicClip;
	
	/// <summary>
	/// Scene names indexed by level number minus one, so index 2 is level 3; GetLevelNumByName
	/// depends on each name starting with the six characters "Level " followed by the number.
	/// </summary>
	private string[] levelNames = {"Level 1", "Level 2", "Level 3-1 Mansion Hub", "Level 4-1 Forest","Level 5-1 Deep Forest", "Level 6-1 Sanshobo Temple", "Level 7-1 Mines",
								"Level 8-1 Swamp", "Level 9-1 Secret Shrine", "Level 10-1 Road To Atsuta","Level 11-1 Atsuta Shrine", 
								"Level 12-1 Yokai Hub", "Level 13-1 Outside Cave"};
	
	/// <summary>
	/// Display titles kept parallel to levelNames, so both arrays must keep the same order and
	/// length; the bounds checks below compare only against levelNames.Length.
	/// </summary>
	private string[] levelScreenNames = {"Mission 1: Crossroads", "Mission 2: Village", "Mission 3: Mansion",
								"Mission 4: Forest Clearing", "Level 5: Deep Forest", "Mission 6: Sanshobo's Temple", "Mission 7: Mogura Mines",
								"Mission 8: Seaweed Village", "Mission 9: Secret Shrine", "Mission 10 - Road To Atsuta Shrine", "Mission 11: Atsuta Shrine",
								"Mission 12: Yokai Forest", "Mission 13: The Cave"};
                                                           
                                                           
    private MogaInput mogaInput;                        
                                                           
                                                           
	private GUIText evrivikDebugText;
	
	/// <summary>
	/// One object reused for every comic trip: StartComicFromCutscene overwrites its fields and
	/// IsReturningFromComic hands back this same instance.
	/// </summary>
	private ComicReturnData comicReturnData = new ComicReturnData();
	/// <summary>
	/// One-shot flag, set when leaving for a comic or when reloading late in the cave level, and
	/// cleared the first time IsReturningFromComic reads it.
	/// </summary>
	private bool backFromComic = false;
	
	/// <summary>
	/// Set the first time Update sees a connected controller, so the shoulder button mapping is
	/// registered once rather than every frame.
	/// </summary>
	private bool mogaConnected = false;
	
	/// <summary>
	/// Swaps to the boss clip only when it is not already assigned, so calling this repeatedly
	/// leaves the track running instead of restarting it; PlayMainMusic follows the same rule for
	/// the main clip.
	/// </summary>
	public void PlayBossMusic () 
	{
		if(musicLoop.clip != bossMusicClip)
		{
			musicLoop.Stop();
			musicLoop.clip = bossMusicClip;
			musicLoop.Play();
		}
	}
	
	public void PlayMainMusic () 
	{
		if(musicLoop.clip != mainMusicClip)
		{
			musicLoop.Stop();
			musicLoop.clip = mainMusicClip;
			musicLoop.Play();
		}
	}
	
	/// <summary>
	/// Unlike PlayMainMusic, always restarts the main clip from the beginning, turns looping on and
	/// sets the volume to 0.5, even if the main clip was already playing.
	/// </summary>
	public void MusicReset()
	{
		musicLoop.Stop();
		musicLoop.clip = mainMusicClip;
		musicLoop.loop = true;
		musicLoop.Play();
		SetMusicVolume(0.5f);
	}
	
	/// <summary>
	/// Awake runs on every instance, including a duplicate that Start later destroys, so these
	/// mappings are registered again whenever a scene carrying another copy loads. The shoulder
	/// buttons are left to Update because their mapping depends on the controller version reported
	/// after connection.
	/// </summary>
	public void Awake()
	{
	    Debug.Log("In MCP, setup Moga crap");
	    mogaInput = gameObject.GetComponent<MogaInput>();
	   
        MogaInput.RegisterInputAxis("Horizontal", MogaAnalogValue.AxisLeftX);
	    MogaInput.RegisterInputAxis("Vertical", MogaAnalogValue.AxisLeftY);
        
        MogaInput.RegisterInputButton("Jump", MogaKeyCode.KEYCODE_BUTTON_A);  		// 96
        MogaInput.RegisterInputButton("Fire2", MogaKeyCode.KEYCODE_BUTTON_B);		// 97
	    MogaInput.RegisterInputButton("Fire1", MogaKeyCode.KEYCODE_BUTTON_X);		// 99
        MogaInput.RegisterInputButton("Start", MogaKeyCode.KEYCODE_BUTTON_START);	// 108
        MogaInput.RegisterInputButton("Select", MogaKeyCode.KEYCODE_BUTTON_SELECT);	// 109
        
        MogaInput.RegisterInputButton("ChangePowerAttack", MogaKeyCode.KEYCODE_BUTTON_Y);	// 100
	    
	    MogaInput.RegisterInputButton("up", MogaKeyCode.KEYCODE_BUTTON_DPAD_UP);			// 19
        MogaInput.RegisterInputButton("down", MogaKeyCode.KEYCODE_BUTTON_DPAD_DOWN);		// 20
        MogaInput.RegisterInputButton("left", MogaKeyCode.KEYCODE_BUTTON_DPAD_LEFT);		// 21
        MogaInput.RegisterInputButton("right", MogaKeyCode.KEYCODE_BUTTON_DPAD_RIGHT);	// 22
	    
	    MogaInput.RegisterInputAxis("LookHorizontal", MogaAnalogValue.AxisRightX);			// 11
	    MogaInput.RegisterInputAxis("LookVertical", MogaAnalogValue.AxisRightY);			// 14
	}
	
	public void Start () 
	{
		// Keeps the device screen awake; this is set before the duplicate check, so copies set it
		// too.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		if (thisInstance != null && thisInstance != this) 
		{ 
			// The duplicate is removed at once, so the surviving instance keeps its music, comic
			// data and flags.
			DestroyImmediate(gameObject);
		} 
		else 
		{ 
			thisInstance = this;
			DontDestroyOnLoad (transform.gameObject);
			
			// Runs only for the first instance, before any save value is read through this class.
			InitGameData();
			
			musicLoop = transform.GetComponent<AudioSource>();
			backFromComic = false;
			mogaConnected = false;
		}
	}
	
	/// <summary>
	/// Parses the level number by skipping the six characters of "Level " and reading up to the
	/// first dash, or to the end when there is none: "Level 3-1 Mansion Hub" has its dash at 7,
	/// giving Substring(6, 1) = "3", and "Level 2" gives "2". A name of another form makes
	/// int.Parse or Substring throw.
	/// </summary>
	public int GetLevelNumByName (string levelName)
	{
		// assumes the level is always of form levelX or levelX-X
		// we need the X, or the integer part
		int index = levelName.IndexOf("-");
		string num = string.Empty;
		if (index == -1)
			num = levelName.Substring (6, levelName.Length - 6);
		else
			num = levelName.Substring (6, index - 6);
		return int.Parse (num);
	}
	
	public object GetCurrentLevelScreenName () {
		
		// Names containing "Level 99" get a fixed bonus title before any parsing, since
		// levelScreenNames has no entry for 99.
		if (Application.loadedLevelName.Contains("Level 99"))
		{
			return "Bonus Level";
		}
		else
		{
			int index;
			
			// Same parsing as GetLevelNumByName, and the number is one-based: "Level 12-1 Yokai
			// Hub" gives 12 and reads levelScreenNames[11], "Mission 12: Yokai Forest".
			int indexOfDash = Application.loadedLevelName.IndexOf("-");
			if (indexOfDash == -1)
				index = int.Parse(Application.loadedLevelName.Substring (6, Application.loadedLevelName.Length - 6));
			else
				index = int.Parse(Application.loadedLevelName.Substring (6, indexOfDash - 6));
			return levelScreenNames[index - 1];
		}
	}
	
	/// <summary>
	/// Takes a zero-based array index, not a level number; an index at or past the end logs an
	/// error and returns the text "null" rather than a null reference. GetLevelSceneName follows
	/// the same rule.
	/// </summary>
	public object GetLevelScreenName (int levelIndex) {
		if (levelIndex >= levelNames.Length)
		{
			Debug.LogError("ERROR: invalid level GetLevelScreenName: " + levelIndex);
			return "null";
		}
		return levelScreenNames[levelIndex];
	}
	
	public object GetLevelSceneName (int levelIndex) {
		if (levelIndex >= levelNames.Length)
		{
			Debug.LogError("ERROR: invalid level GetLevelSceneName: " + levelIndex);
			return "null";
		}
		return levelNames[levelIndex];
	}
	
	/// <summary>
	/// Stores the scene name at a zero-based index under "LevelToLoad" for the Loading scene; an
	/// index past the end only logs, leaving the stored name as it was.
	/// </summary>
	public void SetLevelToLoadByIndex (int levelIndex) {
		if (levelIndex >= levelNames.Length)
		{
			Debug.LogError("ERROR: invalid level to load: " + levelIndex);
		}
		else
		{
			StorageManager.Set("LevelToLoad", levelNames[levelIndex]);
		}
	}
	
	/// <summary>
	/// Saves the player's place in the current level, then loads the comic scene; the current scene
	/// name goes into "LevelToLoad" so a later load can return to it.
	/// </summary>
	public void StartComicFromCutscene (string comicSceneName, float managerAnimTime, 
		int curCutScene, int curEvent, int cur_sec, int last_sec, int kills, int curScore)
	{
		StorageManager.Set("LevelToLoad", Application.loadedLevelName);
		
		comicReturnData.managerAnimTime = managerAnimTime;
		comicReturnData.curCutScene = curCutScene;
		comicReturnData.curEvent = curEvent;
		comicReturnData.musicVol = musicLoop.volume;
		comicReturnData.cur_sec = cur_sec; 	// for the minimap
		comicReturnData.last_sec = last_sec; 	// for the minimap
		comicReturnData.kills = kills;
		comicReturnData.curScore = curScore;
	
		// A scene name containing "Comic_07" leaves backFromComic as it was instead of setting it.
		if (comicSceneName.Contains("Comic_07") == false) // wait for the last comic
		{
			backFromComic = true;
		}
		Application.LoadLevel(comicSceneName);
	}
	
	/// <summary>
	/// Hands back the saved comic state once: the first call after the flag is set clears it and
	/// returns comicReturnData, and later calls return null until it is set again.
	/// </summary>
	public ComicReturnData IsReturningFromComic ()
	{
		if (backFromComic == true)
		{
			backFromComic = false;
			return comicReturnData;
		}
		else
		{
			return null;
		}
	}
	
	/// <summary>
	/// Restarts the current scene by way of the Loading scene, which reads the name stored here.
	/// </summary>
	public void ReloadLevel ()
	{
		// if we are reloading the cave, we need to know waht cutscene we are finishing at
		if (Application.loadedLevelName.Contains("Level 13"))
		{
			GameObject cs_go = GameObject.FindGameObjectWithTag("CutsceneManager");
			// In the cave level, reaching cutscene 4 or later sets the flag so the reloaded level
			// receives the last saved comicReturnData; this needs an object tagged CutsceneManager
			// in the scene.
			if (cs_go.GetComponent<CutsceneManager>().GetCurCutScene() >= 4)
			{
				backFromComic = true;
			}
		}
		
		StorageManager.Set("LevelToLoad", Application.loadedLevelName);
		Application.LoadLevel("Loading");
	}
	
	/// <summary>
	/// Advances the saved highest unlocked level only when the level just finished equals it: with
	/// maxLevelLoaded at 3, finishing "Level 3-1 Mansion Hub" stores 4, while replaying level 2
	/// leaves 3. Nothing changes once the value reaches the length of levelNames.
	/// </summary>
	public void IncrementMaxLevelOpened()
	{
		int curMaxOpened = System.Convert.ToInt32(StorageManager.Get("maxLevelLoaded", 1));
		if (curMaxOpened >= levelNames.Length)
		{
			Debug.Log("already at max level");
		}
		else
		{
			// we need to test if the just finished level is equal to the max level opened
			// it may not be if we are replaying a level
			int justFinishedLevel = GetLevelNumByName(Application.loadedLevelName);
			Debug.Log("JustFinishedLevel: " + justFinishedLevel);
			Debug.Log("curMaxOpened: " + curMaxOpened);
			if (curMaxOpened == justFinishedLevel)
			{
				curMaxOpened++;
				StorageManager.Set("maxLevelLoaded", curMaxOpened);
				Debug.Log("new curMaxOpened: " + curMaxOpened);
			}
		}
	}
	
	/// <summary>
	/// Coroutine run at the end of a level: clears per-level save values, works out the next level,
	/// stores it for the front end and loads the next scene. It must be started with StartCoroutine
	/// because it may wait on a fade.
	/// </summary>
	public IEnumerator GoToNextLevel () {
		
		StorageManager.Set("CurrentLevel", "");
		StorageManager.Set("NumKills", 0);
		StorageManager.Set("CurrentCutscene", 0);
		
		StorageManager.Set("LevelIndexToAnimateArrowTo", -1);
		
		int levelIndex;
		// A stored FreeAdButContinue equal to int 1 forces level number 1, as if the first level
		// had just ended, and consumes the flag.
		if (object.Equals(StorageManager.Get("FreeAdButContinue", 0), 1))
		{
			Debug.Log("*****GoToNextLevel From Free ad");
			StorageManager.Set("FreeAdButContinue", 0);
			levelIndex = 1;
		}
		else
		{
			levelIndex = GetLevelNumByName(Application.loadedLevelName);
			Debug.Log("******GoToNextLevel Regular");
		}
		// Finishing "Level 4-1 Forest" gives 4, then index 3, so levelNames[4], "Level 5-1 Deep
		// Forest", is stored to load next and the arrow target becomes 4.
		levelIndex--; // we need to get the array index, which is the level num - 1
		
				
		if (levelIndex >= levelNames.Length)
		{
			Debug.LogError("ERROR: invalid GoToNextLevel: " + levelIndex);
			yield break;
		}
		
		// if we are at MAX_LEVEL, go to the title screen, which we will need to put 
		// in as a level
		if (levelIndex == levelNames.Length - 1)
		{
			// Reached after the last entry, "Level 13-1 Outside Cave"; no next level is stored and
			// the arrow target stays -1.
			Debug.Log("THIS IS WHERE WE WILL PUT IN THE CREDITS SCREEN");
			Application.LoadLevel("FrontEnd");
		}
		else
		{
			SetLevelToLoadByIndex(levelIndex + 1);
			
			StorageManager.Set("LevelIndexToAnimateArrowTo", levelIndex + 1);
			
			// Finishing level 11-1 goes to Comic_05 only after the cutscene manager's fade
			// coroutine completes; every other level returns to FrontEnd.
			if (Application.loadedLevelName.Contains("Level 11-1"))
			{
				// we need to fade prior
				CutsceneManager csm = 
					GameObject.FindWithTag("CutsceneManager").GetComponent<CutsceneManager>();
				yield return StartCoroutine(csm.HandleFade(0.0f, 1.0f, false));
				Application.LoadLevel("Comic_05");
			}
			else
			{
				Application.LoadLevel("FrontEnd");	
			}
		}
	}
	
	/// <summary>
	/// Both volume accessors tolerate a musicLoop that Start has not assigned: the setter does
	/// nothing and the getter returns 0.
	/// </summary>
	public void SetMusicVolume(float vol) 
	{
		if (musicLoop != null)
			musicLoop.volume = vol;
	}
	
	public float GetMusicVolume() 
	{
		if (musicLoop != null)
			return musicLoop.volume;
		return 0.0f;
	}
	
	/// <summary>
	/// Asks the main camera's MansionHub component to set up its buttons, or logs an error when the
	/// camera has none; InitYokaiHubButtons does the same for YokaiHub.
	/// </summary>
	public void InitMansionHubButtons ()
	{
		MansionHub mansionHub = Camera.mainCamera.GetComponent<MansionHub>();
		if(mansionHub == null)
			Debug.LogError("ERROR: null MansionHub");
		else
			mansionHub.InitButtons();
	}
	
	/// <summary>
	/// Flags are stored under one-based names, so enum value 0 reads "mansionKey_01"; any stored
	/// value other than null or int 0 counts as owned.
	/// </summary>
	public bool HaveMansionKey (eMansionKeys keyID)
	{
		int index = (int)keyID;
		object keyCheck = StorageManager.Get("mansionKey_0" + (index + 1));
		return keyCheck != null && !keyCheck.Equals(0);
	}
	
	public bool HaveAllMansionKeys ()
	{
		for (int i = 0; i < (int)eMansionKeys.NUM_MANSION_KEYS; i++)
		{
			object keyCheck = StorageManager.Get("mansionKey_0" + (i + 1));
			if (keyCheck == null || keyCheck.Equals(0))
				return false;
		}
		return true;
	}
	
	/// <summary>
	/// Stricter than HaveMansionKey: only a stored value equal to int 1 counts, so another nonzero
	/// value is owned for HaveMansionKey but not here.
	/// </summary>
	public bool HaveAnyMansionKey ()
	{
		for (int i = 0; i < (int)eMansionKeys.NUM_MANSION_KEYS; i++)
		{
			object keyCheck = StorageManager.Get("mansionKey_0" + (i + 1));
			if (object.Equals(keyCheck, 1))
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// Writes 1 or 0, the two values that every check above reads the same way.
	/// </summary>
	public void SetHaveMansionKey (eMansionKeys keyID, bool have)
	{
		int val = have == true ? 1 : 0;
		int index = (int)keyID;
		StorageManager.Set("mansionKey_0" + (index + 1), val);
	}
	
	/// <summary>
	/// Sets each key to 0 instead of removing it, so every check sees it as not owned.
	/// </summary>
	public void ResetMansionData()
	{
		for (int i = 0; i < (int)eMansionKeys.NUM_MANSION_KEYS; i++)
		{
			StorageManager.Set("mansionKey_0" + (i + 1), 0);
		}
	}
	
	public void InitYokaiHubButtons () 
	{
		YokaiHub yokaiHub = Camera.mainCamera.GetComponent<YokaiHub>();
		if(yokaiHub == null)
			Debug.LogError("ERROR: null YokaiHub");
		else
			yokaiHub.InitButtons();
	}
	
	/// <summary>
	/// Shintai flags follow the same storage and ownership rules as the mansion keys, under
	/// "shintai_0" plus the one-based index.
	/// </summary>
	public bool HaveShintai (eShintai shintaiID)
	{
		int index = (int)shintaiID;
		object shintaiCheck = StorageManager.Get("shintai_0" + (index + 1));
		return shintaiCheck != null && !shintaiCheck.Equals(0);
	}
	
	public bool HaveAllShintai ()
	{
		for (int i = 0; i < (int)eShintai.NUM_SHINTAI; i++)
		{
			object shintaiCheck = StorageManager.Get("shintai_0" + (i + 1));
			if (shintaiCheck == null || shintaiCheck.Equals(0))
				return false;
		}
		return true;
	}
	
	public bool HaveAnyShintai ()
	{
		for (int i = 0; i < (int)eShintai.NUM_SHINTAI; i++)
		{
			object shintaiCheck = StorageManager.Get("shintai_0" + (i + 1));
			if (object.Equals(shintaiCheck, 1))
				return true;
		}
		return false;
	}
	
	public void SetHaveShintai (eShintai shintaiID, bool have)
	{
		int val = have == true ? 1 : 0;
		int index = (int)shintaiID;
		StorageManager.Set("shintai_0" + (index + 1), val);
	}
	
	public void ResetShintaiData()
	{
		for (int i = 0; i < (int)eShintai.NUM_SHINTAI; i++)
		{
			StorageManager.Set("shintai_0" + (i + 1), 0);
		}
	}
	
	public object GetRyoAmount ()
	{
		return StorageManager.Get("ryoAmount", 0);
	}
	
	/// <summary>
	/// Read-modify-write on "ryoAmount", where a missing value counts as 0.
	/// </summary>
	public void AddRyo (int numRyo)
	{
		int curRyo = System.Convert.ToInt32(StorageManager.Get("ryoAmount", 0));
		curRyo += numRyo;
		StorageManager.Set("ryoAmount", curRyo);
	}
	
	/// <summary>
	/// Seeds each save value only when StorageManager returns null for it, so existing progress is
	/// kept; maxLevelLoaded starts at 1 so the first level is open.
	/// </summary>
	public void InitGameData ()
	{
		// this is to handle the case where the game is just starting up and we don't have any saved data
	
		// default ryoAmount to 0
		object ryoAmount = StorageManager.Get("ryoAmount");
		if (ryoAmount == null)
		{
			StorageManager.Set("ryoAmount", 0);
		}
		
		object damageUpgradeLVL = StorageManager.Get("damageUpgradeLVL");
		if (damageUpgradeLVL == null)
		{
			StorageManager.Set("damageUpgradeLVL", 0);
		}
		
		object healthUpgradeLVL = StorageManager.Get("healthUpgradeLVL");
		if (healthUpgradeLVL == null)
		{
			StorageManager.Set("healthUpgradeLVL", 0);
		}
		
		object armorUpgradeLVL = StorageManager.Get("armorUpgradeLVL");
		if (armorUpgradeLVL == null)
		{
			StorageManager.Set("armorUpgradeLVL", 0);
		}
		
		object maxLevelLoaded = StorageManager.Get("maxLevelLoaded");
		if (maxLevelLoaded == null)
		{
			StorageManager.Set("maxLevelLoaded", 1);
		}
		
		object levelIndexToAnimArrow = StorageManager.Get("LevelIndexToAnimateArrowTo");
		if (levelIndexToAnimArrow == null)
		{
			StorageManager.Set("LevelIndexToAnimateArrowTo", -1);
		}
		// Whatever the check above found, the arrow target is reset to -1 each time this runs, so
		// no pending arrow animation is kept from an earlier run.
		StorageManager.Set("LevelIndexToAnimateArrowTo", -1);
		
		
		// mansion keys
		object mansionKey01 = StorageManager.Get("mansionKey_01");
		// Only keys 01 to 03 and shintai 01 to 03 are seeded here; the Have checks treat a missing
		// value as not owned either way.
		if (mansionKey01 == null)
		{
			StorageManager.Set("mansionKey_01", 0);
		}
		object mansionKey02 = StorageManager.Get("mansionKey_02");
		if (mansionKey02 == null)
		{
			StorageManager.Set("mansionKey_02", 0);
		}
		object mansionKey03 = StorageManager.Get("mansionKey_03");
		if (mansionKey03 == null)
		{
			StorageManager.Set("mansionKey_03", 0);
		}
		
		
		// yokai shintai
		object shintai01 = StorageManager.Get("shintai_01");
		if (shintai01 == null)
		{
			StorageManager.Set("shintai_01", 0);
		}
		object shintai02 = StorageManager.Get("shintai_02");
		if (shintai02 == null)
		{
			StorageManager.Set("shintai_02", 0);
		}
		object shintai03 = StorageManager.Get("shintai_03");
		if (shintai03 == null)
		{
			StorageManager.Set("shintai_03", 0);
		}
		
		// Ronin Way Unlocked
		object roninFlag = StorageManager.Get("RoninWayUnlocked");
		if (roninFlag == null)
		{
			StorageManager.Set("RoninWayUnlocked", 0);
		}
	}
	
	/// <summary>
	/// Debug coroutine: waits for the end of the frame, then sets hitPoints to 1 on every object
	/// tagged Enemy that has an AIFollow component.
	/// </summary>
	public IEnumerator DBGOneHitPointAI ()
	{
		yield return new WaitForEndOfFrame();
		
		GameObject[] objects = GameObject.FindGameObjectsWithTag("Enemy");
		AIFollow ai = null;
		foreach (GameObject obj in objects)
		{
			ai = obj.GetComponent<AIFollow>();
			if (ai != null) 
			{
				ai.hitPoints = 1;
			}
		}
	}
	
	/// <summary>
	/// Polls until a controller first connects, then maps Revive and Fire3 once. The ICS supported
	/// version gets L1 and R1 for them, while any other version gets L2 and R2, leaving L1 and R1
	/// for Block1 and Block2.
	/// </summary>
	public void Update () 
	{
        if(mogaConnected == false && MogaInput.GetControllerState() == MogaInput.CONNECTED)
        {
            mogaConnected = true;
            if(MogaInput.GetControllerSupportedVersion() == MogaInput.CONTROLLER_VERSION_ICS)
            {
                MogaInput.RegisterInputButton("Revive", MogaKeyCode.KEYCODE_BUTTON_L1);		// 102
                MogaInput.RegisterInputButton("Fire3", MogaKeyCode.KEYCODE_BUTTON_R1);		// 103
            }
            else
            {
                Debug.Log("********* setting up block 'n stuff");
                MogaInput.RegisterInputButton("Revive", MogaKeyCode.KEYCODE_BUTTON_L2);
                MogaInput.RegisterInputButton("Fire3", MogaKeyCode.KEYCODE_BUTTON_R2);
                
                MogaInput.RegisterInputButton("Block1", MogaKeyCode.KEYCODE_BUTTON_L1);		// 102
                MogaInput.RegisterInputButton("Block2", MogaKeyCode.KEYCODE_BUTTON_R1);		// 103
            }
        }
	}
}
