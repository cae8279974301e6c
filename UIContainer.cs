/*
 * Drives the in-game HUD (health, boss, power and ryo meters) and the menu screens that pause
 * play: help, combos, bow demo, power attack selection and unlock popups, upgrades, support,
 * defeat and victory. Start instantiates the UI prefabs, caches MovieClip handles and deactivates
 * every screen. HandlePause freezes or resumes enemies, companions and the player and shows one
 * screen through curUIScreen. Update polls input and starts HandleButtonClick, which raycasts from
 * the UI camera and acts by curUIScreen, or, in the Level 1 intro, HandleIntroHackInput, which
 * tracks its own curIntroHackScreen. StorageManager holds ryo, upgrade tiers, the chosen power
 * attack and whether the bow is owned.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

// flash.display.MovieClip, flash.text.TextField, flash.text.TextFormat, etc.
using pumpkin.display;
using pumpkin.text;

[System.Serializable]
public class UIContainer : MonoBehaviour
{
	/// <summary>
	/// Currently selected pointer sprite; it starts as the object named pointer and SetPointerPos
	/// replaces it with one of uiScreenPointers.
	/// </summary>
	private GameObject pointer;
	/// <summary>
	/// Indexed by the *PointerIndex arrays: 0 is arrowPointerLeft, 1 arrowPointerRight, 2
	/// circlePointer and 3 squarePointer, as looked up in Start.
	/// </summary>
	private GameObject[] uiScreenPointers = new GameObject[4];

	/// <summary>
	/// Last frame number sent to the health bar, after UpdateHealthBar has raised 0 to 1.
	/// </summary>
	public int lastHealthVal = 0;

	/// <summary>
	/// Parallel to comboGameObjectText and walked in step with Mastery.combos by
	/// ResetUIScreenButtons; the null at index 4 makes that walk consume one combo without touching
	/// any object.
	/// </summary>
	private Array comboGameObjectNames =
		new Array("OverheadChop", "TripleHit", "ChopThrust", "DoubleSlash", null, "ChopThrustHack", "TripleThreat", "LeapingUppercut", "JumpingAttack");
	private Array comboGameObjectText =
		new Array("Overhead Chop", "Triple Hit", "Chop Thrust", "Double Slash", null, "Chop,Thrust,Hack", "Triple Threat", "Leaping Uppercut", "Jumping Attack");

	/// <summary>
	/// Cost of buying the next tier, indexed by the stored tier 0 to 4; a stored tier of 5 has no
	/// entry and InitUpgradeButton shows MAX there.
	/// </summary>
	public int[] upgradeCosts = new int[] { 200, 400, 600, 1000, 1500 };
	/// <summary>
	/// Row order of upgradeValues and upgradeBaseValues; NUM_UPGRADES is only a count.
	/// </summary>
	public enum eUpgradeTypes { DAMAGE, HEALTH, ARMOR, NUM_UPGRADES };

	/// <summary>
	/// Bonus fraction per tier, row by eUpgradeTypes and column by tier 0 to 5. BuyUpgrade displays
	/// base times one plus this, e.g. ARMOR tier 3 gives 100 * 1.3 = 130.
	/// </summary>
	public float[][] upgradeValues = new float[][]
	{
		new float[] { 0.0f, 0.250f, 0.500f, 0.750f, 1.000f, 1.500f },	// DAMAGE
		new float[] { 0.0f, 0.200f, 0.400f, 0.600f, 0.800f, 1.200f },	// HEALTH
		new float[] { 0.0f, 0.100f, 0.200f, 0.300f, 0.400f, 0.500f }	// ARMOR
	};
	/// <summary>
	/// Base stat per eUpgradeTypes row, multiplied by the tier bonus for the level text.
	/// </summary>
	public int[] upgradeBaseValues = new int[] { 100, 1000, 100 };

	/// <summary>
	/// Set while ShowInitalKeyboardHelpScreen holds the help screen open; cleared by the help Back
	/// button or TurnOffIsWaitingControlsHack.
	/// </summary>
	private bool isWaitingToStartFirstCutscene;

	/// <summary>
	/// While true, Update skips normal menu input; the Show* methods clear it once their screen is
	/// ready.
	/// </summary>
	private bool ignoreUIInput;

	/// <summary>
	/// Each screen's pointer data is three arrays read at the same curPointerIndex by
	/// SetPointerPos: world x and y, scale, and an index into uiScreenPointers. Here entry 0 puts
	/// pointer 1 at (4.66, -3.9) with scale 0.75.
	/// </summary>
	private Array helpScreenCoords = new Array(new Vector2(4.66f, -3.9f), new Vector2(5.32f, 4.72f));
	private Array helpScreenScales = new Array(new Vector3(0.75f, 0.75f, 1f), new Vector3(1f, 1f, 1f));
	private Array helpScreenPointerIndex = new Array(1, 2);

	private Array comboScreenCoords = new Array(new Vector2(5.38f, 4.54f), new Vector2(2.77f, -3.34f));
	private Array comboScreenScales = new Array(new Vector3(1f, 1f, 1f), new Vector3(2.25f, 1.43f, 1f));
	private Array comboScreenPointerIndex = new Array(2, 1);

	private Array bowAndArrowScreenCoords = new Array(new Vector2(3.78f, 3.76f));
	private Array bowAndArrowScreenScales = new Array(new Vector3(1f, 1f, 1f));
	/// <summary>
	/// Two entries against one coordinate entry; ShowBowAndArrowScreen sets curPointerIndex to 0,
	/// so it reads entry 0, which selects circlePointer.
	/// </summary>
	private Array bowAndArrowScreenPointerIndex = new Array(2, 0);

	private Array bowAndArrowAltScreenCoords = new Array(new Vector2(.84f, -1.81f));
	private Array bowAndArrowAltScreenScales = new Array(new Vector3(.76f, .74f, 1f));
	private Array bowAndArrowAltScreenPointerIndex = new Array(1, 0);

	private Array mainPauseScreenCoords = new Array(new Vector2(-2.94f, .97f), new Vector2(-1.2f, -1.24f), new Vector2(1.36f, -1.24f), new Vector2(-4.97f, 1.47f));
	private Array mainPauseScreenScales = new Array(new Vector3(1.595f, .77f, 1f), new Vector3(.695f, .7f, 1f), new Vector3(.695f, .7f, 1f), new Vector3(.57f, 1.29f, 1f));
	private Array mainPauseScreenPointerIndex = new Array(3, 3, 3, 3);

	private Array supportScreenCoords = new Array(new Vector2(.595f, .532f), new Vector2(.345f, .333f), new Vector2(.594f, .333f), new Vector2(.248f, .707f));
	private Array supportScreenScales = new Array(new Vector3(.22f, .16f, 1f), new Vector3(.22f, .16f, 1f), new Vector3(.22f, .16f, 1f), new Vector3(.05f, .02f, 1f));
	private Array supportScreenPointerIndex = new Array(3, 3, 3, 0);

	private Array selectPowerAttackScreenCoords = new Array(new Vector2(-2.69f, 1.73f), new Vector2(.22f, 1.73f), new Vector2(-2.69f, -0.43f), new Vector2(.22f, -0.43f));
	private Array selectPowerAttackScreenScales = new Array(new Vector3(.57f, 1.29f, 1f), new Vector3(.57f, 1.29f, 1f), new Vector3(.57f, 1.29f, 1f), new Vector3(.57f, 1.29f, 1f));
	private Array selectPowerAttackScreenPointerIndex = new Array(3, 3, 3, 3);

	private Array defeatScreenCoords = new Array(new Vector2(-2.94f, 1.84f), new Vector2(-2.94f, .65f), new Vector2(.06f, -.566f));
	private Array defeatScreenScales = new Array(new Vector3(1.595f, .77f, 1f), new Vector3(1.595f, .77f, 1f), new Vector3(.69f, .71f, 1f));
	private Array defeatScreenPointerIndex = new Array(3, 3, 3);

	private Array upgradesScreenCoords = new Array(new Vector2(-4.59f, -1.28f), new Vector2(-1.4f, -1.28f), new Vector2(1.7f, -1.28f), new Vector2(-4.96f, 2.71f));
	private Array upgradesScreenScales = new Array(new Vector3(.65f, .66f, 1f), new Vector3(.65f, .66f, 1f), new Vector3(.65f, .66f, 1f), new Vector3(.99f, .9f, 1f));
	private Array upgradesScreenPointerIndex = new Array(3, 3, 3, 0);

	private Array powerAttackUnlockScreenCoords = new Array(new Vector2(3.13f, 3.05f));
	private Array powerAttackUnlockScreenScales = new Array(new Vector3(1f, 1f, 1f));
	private Array powerAttackUnlockScreenPointerIndex = new Array(2, 0);

	private Array victoryScreenCoords = new Array(new Vector2(-1.68f, -.63f), new Vector2(1.27f, -.63f));
	private Array victoryScreenScales = new Array(new Vector3(.8f, .8f, 1f), new Vector3(.8f, .8f, 1f));
	private Array victoryScreenPointerIndex = new Array(3, 3);

	/// <summary>
	/// Position within the current screen's pointer arrays; the Show and Init methods set it before
	/// calling SetPointerPos.
	/// </summary>
	public int curPointerIndex;
	/// <summary>
	/// Highest pointer position on the current screen, e.g. 3 on the main pause screen when the
	/// chosen power attack is unlocked and 2 when it is locked.
	/// </summary>
	private int maxScreenPointerIndex;
	public enum eBowArrowStates { FINGER_SWIPE, SHOOTING, IDLE, NUM_BOW_ARROW_STATES };

	/// <summary>
	/// Screen shown by the intro flow, tracked apart from curUIScreen because that flow toggles
	/// screens directly instead of through SwitchToUIScreen.
	/// </summary>
	private eUIScreens curIntroHackScreen;
	/// <summary>
	/// Input latch: set when a press starts HandleButtonClick and by SetPointerPos, and cleared by
	/// Update only once keys and stick are released, so one press gives one click.
	/// </summary>
	private bool buttonDown;
	/// <summary>
	/// True while HandleIntroHackInput plays a press animation, which stops Update from starting
	/// overlapping intro handlers.
	/// </summary>
	private bool waitForButtonClick;

	/// <summary>
	/// Screen that Back returns to from Support and upgrades; set when MAIN_PAUSE or DEFEAT handles
	/// a click.
	/// </summary>
	private eUIScreens lastUIScreen;
	/// <summary>
	/// Set when the bow screen was opened from the combos list, so closing it returns to COMBOS
	/// instead of unpausing.
	/// </summary>
	private bool bowAndArrowInHelpMenus;
	/// <summary>
	/// Set by ShowBowAndArrowScreen in Level 3 scenes; closing the bow screen then goes on to the
	/// victory screen.
	/// </summary>
	private bool isBowArrowRewardScreen;

	/// <summary>
	/// Animation names indexed by attack index: row i of comboAttackChains and, for i below 10, row
	/// i of items describe the same attack. ShowInGamePowerAttackPopup(string) maps a name to its
	/// index here.
	/// </summary>
	private Array powerAttackAnimNames = new Array
	(
		"doubleHit",
		"doubleSlash",
		"spinJump",
		"LLLcombo",
		"overheadChop",
		"chopThrust",
		"chopThrustHack",
		"tripleThreat",
		"leapingUppercut",
		"jumpingAttack",
		"powerattack1",
		"powerattack2",
		"powerattack3",
		"powerattack4"
	);

	/// <summary>
	/// Up to four animations played in turn by UsagiComboAnimPlayer; NONE pads a row and sends
	/// playback back to the first entry.
	/// </summary>
	private string[][] comboAttackChains = new string[][]
	{
		new string[] { "lightAttack", "doubleHit",		"idle", "NONE" },
		new string[] { "heavyAttack", "doubleSlash",		"idle", "NONE" },
		new string[] { "spinJump",	"idle",				"NONE", "NONE" },
		new string[] { "lightAttack", "doubleHit",		"LLLcombo", "idle" },
		new string[] { "lightAttack", "overheadChop",		"idle", "NONE" },
		new string[] { "heavyAttack", "chopThrust",		"idle", "NONE" },
		new string[] { "heavyAttack", "chopThrust",		"chopThrustHack", "idle" },
		new string[] { "lightAttack", "doubleHit",		"tripleThreat", "idle" },
		new string[] { "lightAttack", "overheadChop",		"leapingUppercut", "idle" },
		new string[] { "heavyAttack", "doubleSlash",		"jumpingAttack", "idle" },
		new string[] { "powerattack1", "idle", "NONE", "NONE" },
		new string[] { "powerattack2", "idle", "NONE", "NONE" },
		new string[] { "powerattack3", "idle", "NONE", "NONE" },
		new string[] { "powerattack4", "idle", "NONE", "NONE" }
	};

	// debug purposes only
	private Array dbgPowerAttackNames = new Array
	(
		"Double Hit",
		"Double Slash",
		"Spin Jump",
		"Triple Hit",
		"Overhead Chop",
		" Chop Thrust",
		"Chop, Thrust, Hack",
		"Triple Threat",
		"Leaping Uppercut",
		"Jumping Attack",
		"Power Attack 1",
		"Power Attack 2",
		"Power Attack 3",
		"Power Attack 4"
	);

	//KEY below
	//  0 = lightAttack
	//  1 = heavyAttack
	// -1 = empty slot
	private int[][] items = new int[][]
	{
		new int[] { 0,	 0	, -1 },  // DOUBLE_HIT, 0
		new int[] { 1,	 1	, -1 },  // DOUBLE_SLASH, 1
		new int[] { -1,	 2	, -1 },  // SPIN_JUMP, 2
		new int[] { 0,	 0	, 0 },   // TRIPLE_HIT, 3
		new int[] { 0,	 1	, -1 },  // OVERHEAD_CHOP, 4
		new int[] { 1,	 0	, -1 },  // CHOP_THRUST, 5
		new int[] { 1,	 0,	  1 },   // CHOP_THRUST_HACK, 6
		new int[] { 0,	 0	, 1 },   // TRIPLE_THREAT, 7
		new int[] { 0,	 1	, 0 },   // LEAPING_UPPERCUT, 8
		new int[] { 1,	 1	, 0 }    // JUMPING_ATTACK, 9
	};

	/// <summary>
	/// Zero-based indices of unlocked power attacks in button order, -1 for unused slots, filled by
	/// InitPowerAttackSelectScreen.
	/// </summary>
	private Array powerAttackOptions = new Array(-1, -1, -1, -1);
	private int curPowerAttackIndex;

	/// <summary>
	/// True from ShowInGamePowerAttackPopup until the unlock popup closes at the end of its
	/// sequence.
	/// </summary>
	public bool uiShowingAttackUpgrade = false;
	/// <summary>
	/// -1 when no victory unlock sequence is pending; otherwise the number of unlock popups still
	/// to close before the victory screen. ShowVictoryScreen sets it and the POWER_ATTACK_UNLOCK
	/// click handler counts it down.
	/// </summary>
	public int numUnlocksToShow;
	/// <summary>
	/// Combos newly unlocked at victory, shown from the last entry backwards.
	/// </summary>
	public Array newComboList = new Array();
	/// <summary>
	/// Score kept between the ShowVictoryScreen pass that saves it and the pass that draws the
	/// victory screen.
	/// </summary>
	public int levelScore = 0;
	public bool keepShowingUsagiAnimCheck;
	public bool haveCheckedForRoninWay;

	private AudioSource ambientLoopSource;
	private Camera uiCamera;
	private GameObject usagiHealth;
	/// <summary>
	/// Each HUD GameObject field is paired with the MovieClip of its MovieClipBehaviour, cached in
	/// Start; methods null-check the clips because GetUniSWFObjectMovieClip returns null on a
	/// missing object.
	/// </summary>
	private MovieClip usagiHealthMC;
	/// <summary>
	/// Public and reassigned by SwapBossHealthMeters; ShowVictoryScreen hides whichever object it
	/// holds.
	/// </summary>
	public GameObject bossHealth;
	private MovieClip bossHealthMC;
	public GameObject bossHealth1;
	private MovieClip bossHealth1MC;
	private GameObject navArrow;
	private MovieClip navArrowMC;
	private GameObject pauseButton;
	private MovieClip pauseButtonMC;
	private GameObject ryoMeter;
	private MovieClip ryoMeterMC;
	private GameObject ryoText;
	private MovieClip ryoTextMC;
	private GameObject ryoTotalUIText;
	private MovieClip ryoVictoryTotalUITextMC;
	private MovieClip ryoDefeatTotalUITextMC;
	private GameObject totalScoreUIText;
	private MovieClip totalScoreUITextMC;
	private MovieClip ryoStoreAmtTextMC;
	private MovieClip damageUpgradeLVLTextMC;
	private MovieClip healthUpgradeLVLTextMC;
	private MovieClip armorUpgradeLVLTextMC;
	private MovieClip damageUpgradeMeterMC;
	private MovieClip healthUpgradeMeterMC;
	private MovieClip armorUpgradeMeterMC;
	private ReviveScroll reviveScroll;
	private GameObject button1;
	private MovieClip button1MC;
	private GameObject button2;
	private MovieClip button2MC;
	private GameObject gameController;
	private MovieClip gameControllerMC;
	private GameObject powerMeter;
	private MovieClip powerMeterMC;
	private GameObject pauseScreen;
	private GameObject controlsScreen;
	private GameObject controlsScreenButton;
	private bool isPaused;
	private bool isWaitingDuringControlsIntroHack;
	private MCP _MCP;
	private GUIDebug guiDebug;
	/// <summary>
	/// Indexed by eUIScreens and filled in Start, so coroutines that open a screen first wait until
	/// it is non-null.
	/// </summary>
	private GameObject[] uiScreens;
	/// <summary>
	/// Screen that HandleButtonClick acts on and whose buttons ToggleUIScreen resets.
	/// </summary>
	private eUIScreens curUIScreen;
	private MogaInput mogaInput;

	/// <summary>
	/// Finds the MCP-tagged object or instantiates the _MCP resource; after instantiating it waits
	/// for the end of the frame before reading the MCP component, so _MCP stays null for that
	/// frame. mogaInput is read from the same object in either case.
	/// </summary>
	public IEnumerator InitMCPAndMogaInput()
	{
		GameObject mcp = GameObject.FindGameObjectWithTag("MCP");
		if (mcp == null)
		{
			Object mcpPrefab = Resources.Load("_MCP");
			if (mcpPrefab != null)
			{
				mcp = (GameObject)Instantiate(mcpPrefab);
				yield return new WaitForEndOfFrame();
				_MCP = mcp.GetComponent<MCP>();
			}
		}
		else
			_MCP = mcp.GetComponent<MCP>();

		mogaInput = mcp.GetComponent<MogaInput>();
	}

	/// <summary>
	/// Same find-or-instantiate pattern for the GUIDebug object; guiDebug stays null until the
	/// end-of-frame wait passes when the prefab had to be loaded.
	/// </summary>
	public IEnumerator InitGUIDebug()
	{
		GameObject guiDebugObj = GameObject.FindGameObjectWithTag("GUIDebug");
		if (guiDebugObj == null)
		{
			Object guiDebugPrefab = Resources.Load("GUIDebug");
			if (guiDebugPrefab != null)
			{
				guiDebugObj = (GameObject)Instantiate(guiDebugPrefab);
				yield return new WaitForEndOfFrame();
				guiDebug = guiDebugObj.GetComponent<GUIDebug>();
			}
		}
		else
			guiDebug = guiDebugObj.GetComponent<GUIDebug>();
	}

	/// <summary>
	/// Returns the MovieClip under the object's MovieClipBehaviour, stopped at frame 0, or null
	/// with an error log when the object or component is missing.
	/// </summary>
	public MovieClip GetUniSWFObjectMovieClip(GameObject gameObject)
	{
		MovieClipBehaviour uniSWFMC;
		MovieClip flashMC;

		if (gameObject != null)
		{
			uniSWFMC = gameObject.GetComponent<MovieClipBehaviour>();
			if (uniSWFMC != null)
			{
				flashMC = uniSWFMC.movieClip;
				flashMC.gotoAndStop(0);
				return flashMC;
			}
			else
				Debug.LogError("ERROR: no MovieClipBehaviour in " + gameObject.name);
		}
		else
			Debug.LogError("ERROR: null uniSWFGameObject");

		return null;
	}

	/// <summary>
	/// Runs synchronously up to its one yield, so everything through deactivating the screens,
	/// uiScreens included, is set in the first frame Start runs. It loads shared prefabs, looks HUD
	/// objects up by name or tag, hides boss meters and the nav arrow, and moves the touch buttons
	/// aside when a controller is connected.
	/// </summary>
	public IEnumerator Start()
	{
		StartCoroutine(InitMCPAndMogaInput());

		isPaused = false;
		ignoreUIInput = false;
		// Only the scene named exactly Level 1 starts in intro mode, where Update sends all input
		// to HandleIntroHackInput.
		if (Application.loadedLevelName.Equals("Level 1"))
			isWaitingDuringControlsIntroHack = true;
		else
			isWaitingDuringControlsIntroHack = false;

		haveCheckedForRoninWay = false;
		// -1 means no victory unlock sequence is running; see ShowVictoryScreen.
		numUnlocksToShow = -1;
		uiShowingAttackUpgrade = false;

		// GameObject.Find only returns active objects, so these prefabs must be instantiated
		// before the lookups below.
		Instantiate(Resources.Load("UISharedInGame"));

		Instantiate(Resources.Load("Black Panels"));

		controlsScreen = GameObject.Find("ControlsScreen");
		controlsScreenButton = GameObject.Find("ControlsScreenCloseButton");

		GameObject cameraObj = GameObject.Find("UICamera");
		if (cameraObj != null)
			uiCamera = cameraObj.GetComponent<Camera>();

		usagiHealth = GameObject.Find("UsagiHealth");
		usagiHealthMC = GetUniSWFObjectMovieClip(usagiHealth);

		bossHealth = GameObject.Find("BossHealth");
		bossHealthMC = GetUniSWFObjectMovieClip(bossHealth);

		bossHealth1 = GameObject.Find("BossHealth1");
		if (bossHealth1 != null)
			bossHealth1MC = GetUniSWFObjectMovieClip(bossHealth1);

		if (bossHealth != null)
			bossHealth.active = false;
		if (bossHealth1 != null)
			bossHealth1.active = false;

		navArrow = GameObject.Find("NavArrow");
		navArrowMC = GetUniSWFObjectMovieClip(navArrow);

		// The nav arrow clip is set playing before its object is deactivated; ToggleNavArrow shows
		// it later.
		if (navArrowMC != null)
			navArrowMC.play();

		if (navArrow != null)
			navArrow.active = false;

		pauseButton = GameObject.Find("PauseButton");
		pauseButtonMC = GetUniSWFObjectMovieClip(pauseButton);

		ryoMeter = GameObject.Find("RyoMeter");
		ryoMeterMC = GetUniSWFObjectMovieClip(ryoMeter);

		ryoText = GameObject.Find("RyoText");
		if (ryoText != null)
			ryoTextMC = ryoText.GetComponent<MovieClipBehaviour>().movieClip;

		// _MCP is still null here when InitMCPAndMogaInput had to instantiate it; the ryo text is
		// then left unset until AddCoin.
		if (ryoTextMC != null && _MCP != null)
			ryoTextMC.getChildByName<TextField>("txt").text = _MCP.GetRyoAmount().ToString();

		GameObject obj = GameObject.Find("ReviveScroll");
		if (obj != null)
			reviveScroll = obj.GetComponent<ReviveScroll>();

		button1 = GameObject.FindGameObjectWithTag("Button1");
		button1MC = GetUniSWFObjectMovieClip(button1);

		button2 = GameObject.FindGameObjectWithTag("Button2");
		button2MC = GetUniSWFObjectMovieClip(button2);


		gameController = GameObject.FindWithTag("GameController");
		gameControllerMC = GetUniSWFObjectMovieClip(gameController);
		// Used without a null check, so a GameController-tagged object with a MovieClipBehaviour
		// is required; UpdateAllAlpha keeps this alpha at 0.
		gameControllerMC.alpha = 0;

		powerMeter = GameObject.Find("PowerMeter");
		powerMeterMC = GetUniSWFObjectMovieClip(powerMeter);

		Camera.mainCamera.backgroundColor = Color.black;

		// With a controller connected the on-screen buttons are moved to x = -99999 instead of
		// being deactivated, so their objects and clips stay in place.
		if (MogaInput.GetControllerState() == MogaInput.CONNECTED)
		{
			Vector3 pos;

			pos = button1.transform.position;
			pos.x = -99999;
			button1.transform.position = pos;

			pos = button2.transform.position;
			pos.x = -99999;
			button2.transform.position = pos;

			pos = pauseButton.transform.position;
			pos.x = -99999;
			pauseButton.transform.position = pos;
		}

		StartCoroutine(InitGUIDebug());

		Instantiate(Resources.Load("UIScreens"));

		// Count value standing for no screen; HandlePause replaces it with a real screen when it
		// opens one.
		curUIScreen = eUIScreens.NUM_UI_SCREENS;

		pointer = GameObject.Find("pointer");
		pointer.SetActive(false);

		uiScreenPointers[0] = GameObject.Find("arrowPointerLeft");
		uiScreenPointers[1] = GameObject.Find("arrowPointerRight");
		uiScreenPointers[2] = GameObject.Find("circlePointer");
		uiScreenPointers[3] = GameObject.Find("squarePointer");

		// All four pointer sprites start hidden; SetPointerPos enables one at a time.
		for (int i = 0; i < 4; i++)
			uiScreenPointers[i].SetActive(false);

		// Each slot is looked up by name; a missing one is logged by the deactivation loop below.
		uiScreens = new GameObject[(int)eUIScreens.NUM_UI_SCREENS];
		uiScreens[(int)eUIScreens.MAIN_PAUSE] = GameObject.Find("MainPauseScreen");
		uiScreens[(int)eUIScreens.BUY_UPGRADES] = GameObject.Find("BuyUpgradesScreen");
		uiScreens[(int)eUIScreens.PLAY] = GameObject.Find("PlayScreen");
		uiScreens[(int)eUIScreens.SUPPORT] = GameObject.Find("SupportScreen");
		uiScreens[(int)eUIScreens.DEFEAT] = GameObject.Find("DefeatScreen");
		uiScreens[(int)eUIScreens.VICTORY] = GameObject.Find("VictoryScreen");
		uiScreens[(int)eUIScreens.HELP] = GameObject.Find("HelpScreen");
		uiScreens[(int)eUIScreens.UNLOCKS] = GameObject.Find("UnlocksScreen");
		uiScreens[(int)eUIScreens.BOW_AND_ARROW] = GameObject.Find("BowAndArrowScreen");
		uiScreens[(int)eUIScreens.POWER_ATTACK_SELECT] = GameObject.Find("PowerAttackSelectScreen");
		uiScreens[(int)eUIScreens.POWER_ATTACK_UNLOCK] = GameObject.Find("AttackUnlockInGameScreen");
		uiScreens[(int)eUIScreens.COMBOS] = GameObject.Find("CombosScreen");
		uiScreens[(int)eUIScreens.UNLOCK_CODE] = GameObject.Find("UnlockCodeScreen");

		ryoTotalUIText = GameObject.Find("RyoValueUITextVictory");
		if (ryoTotalUIText != null)
			ryoVictoryTotalUITextMC = ryoTotalUIText.GetComponent<MovieClipBehaviour>().movieClip;
		else
			Debug.LogError("ERROR: null ryoTotalUIText");

		if (ryoVictoryTotalUITextMC == null)
			Debug.LogError("ERROR: null ryoVictoryTotalUITextMC");

		ryoTotalUIText = GameObject.Find("RyoValueUITextDefeat");
		if (ryoTotalUIText != null)
			ryoDefeatTotalUITextMC = ryoTotalUIText.GetComponent<MovieClipBehaviour>().movieClip;
		else
			Debug.LogError("ERROR: null ryoTotalUIText");

		if (ryoDefeatTotalUITextMC == null)
			Debug.LogError("ERROR: null ryoVictoryTotalUITextMC");

		totalScoreUIText = GameObject.Find("TotalScoreValue");
		if (totalScoreUIText != null)
			totalScoreUITextMC = totalScoreUIText.GetComponent<MovieClipBehaviour>().movieClip;
		else
			Debug.LogError("ERROR: null totalScoreUIText");

		if (totalScoreUITextMC == null)
			Debug.LogError("ERROR: null totalScoreUITextMC");

		GameObject editStyleGameObj;
		MovieClipBehaviour editStyleMCB;

		// These store and upgrade objects are dereferenced without checks, so the UIScreens prefab
		// must contain them.
		editStyleGameObj = GameObject.Find("RyoStoreText");
		editStyleMCB = editStyleGameObj.GetComponent<MovieClipBehaviour>();
		ryoStoreAmtTextMC = editStyleMCB.movieClip;

		editStyleGameObj = GameObject.Find("CurrentDamageValueText");
		editStyleMCB = editStyleGameObj.GetComponent<MovieClipBehaviour>();
		damageUpgradeLVLTextMC = editStyleMCB.movieClip;

		editStyleGameObj = GameObject.Find("CurrentHealthValueText");
		editStyleMCB = editStyleGameObj.GetComponent<MovieClipBehaviour>();
		healthUpgradeLVLTextMC = editStyleMCB.movieClip;

		editStyleGameObj = GameObject.Find("CurrentArmorValueText");
		editStyleMCB = editStyleGameObj.GetComponent<MovieClipBehaviour>();
		armorUpgradeLVLTextMC = editStyleMCB.movieClip;

		editStyleGameObj = GameObject.Find("DamageUpgradeMeter");
		editStyleMCB = editStyleGameObj.GetComponent<MovieClipBehaviour>();
		damageUpgradeMeterMC = editStyleMCB.movieClip;

		editStyleGameObj = GameObject.Find("HealthUpgradeMeter");
		editStyleMCB = editStyleGameObj.GetComponent<MovieClipBehaviour>();
		healthUpgradeMeterMC = editStyleMCB.movieClip;

		editStyleGameObj = GameObject.Find("ArmorUpgradeMeter");
		editStyleMCB = editStyleGameObj.GetComponent<MovieClipBehaviour>();
		armorUpgradeMeterMC = editStyleMCB.movieClip;

		// Screens are deactivated only after every lookup, because Find cannot see inactive
		// objects.
		for (int i = 0; i < uiScreens.Length; i++)
		{
			if (uiScreens[i] != null)
				uiScreens[i].SetActiveRecursively(false);
			else
				Debug.LogError("ERROR: null uiScreen at index: " + i);
		}

		// The end-of-frame wait in InitMCPAndMogaInput was started earlier in this frame, so _MCP
		// is assigned by the time SetAmbientVol reads it below.
		yield return new WaitForEndOfFrame();

		ambientLoopSource = GetComponent<AudioSource>();

		if (ambientLoopSource != null && ambientLoopSource.clip != null)
			SetAmbientVol(_MCP.GetMusicVolume());
	}

	// add ryo and update screen
	public void AddCoin(int numCoins)
	{
		// The label is redrawn from MCP's total after the add, not from numCoins, so it matches
		// the stored ryo.
		_MCP.AddRyo(numCoins);
		if (ryoTextMC != null)
			ryoTextMC.getChildByName<TextField>("txt").text = _MCP.GetRyoAmount().ToString();
	}

	/// <summary>
	/// Does nothing when Start found no NavArrow object.
	/// </summary>
	public void ToggleNavArrow(bool showNav)
	{
		if (navArrow == null)
			return;

		navArrow.active = showNav;
	}

	/// <summary>
	/// Health is used as the frame number of the health clip; 0 is drawn as frame 1, so health 0
	/// leaves lastHealthVal at 1.
	/// </summary>
	public void UpdateHealthBar(int health)
	{
		if (health == 0)
			health = 1;
		if (usagiHealthMC != null)
			usagiHealthMC.gotoAndStop(health);
		else
			Debug.LogError("null health bar");
		lastHealthVal = health;
	}

	/// <summary>
	/// power is used directly as the meter's frame number.
	/// </summary>
	public void UpdatePowerMeter(int power)
	{
		if (powerMeterMC != null)
			powerMeterMC.gotoAndStop(power);
		else
			Debug.Log("null power meter");
	}

	/// <summary>
	/// Fades the HUD clips together; the game controller clip is set to 0 whatever newAlpha is.
	/// </summary>
	public void UpdateAllAlpha(float newAlpha)
	{
		if (usagiHealthMC != null)
			usagiHealthMC.alpha = newAlpha;
		if (bossHealthMC != null)
			bossHealthMC.alpha = newAlpha;
		if (bossHealth1MC != null)
			bossHealth1MC.alpha = newAlpha;
		if (navArrowMC != null)
			navArrowMC.alpha = newAlpha;
		if (pauseButtonMC != null)
			pauseButtonMC.alpha = newAlpha;
		if (ryoMeterMC != null)
			ryoMeterMC.alpha = newAlpha;
		if (ryoTextMC != null)
			ryoTextMC.alpha = newAlpha;
		if (button1MC != null)
			button1MC.alpha = newAlpha;
		if (button2MC != null)
			button2MC.alpha = newAlpha;
		if (gameControllerMC != null)
			gameControllerMC.alpha = 0;
		if (powerMeterMC != null)
			powerMeterMC.alpha = newAlpha;
	}

	/// <summary>
	/// Plays the ambient loop 0.1 above the given level, e.g. 0.5 becomes 0.6; Unity keeps volume
	/// within 0 to 1, so 0.95 plays at 1.
	/// </summary>
	public void SetAmbientVol(float vol)
	{
		if (ambientLoopSource != null)
			ambientLoopSource.volume = vol + .1f;
	}

	/// <summary>
	/// health is the boss meter's frame number.
	/// </summary>
	public void UpdateBossBar(int health)
	{
		if (bossHealthMC != null)
			bossHealthMC.gotoAndStop(health);
	}

	public void UpdateSecondBossBar(int health)
	{
		if (bossHealth1MC != null)
			bossHealth1MC.gotoAndStop(health);
	}

	/// <summary>
	/// Points bossHealth at the second meter, so later UpdateBossBar calls and the hide in
	/// ShowVictoryScreen act on it; the bossHealth1 fields keep their values.
	/// </summary>
	public void SwapBossHealthMeters()
	{
		bossHealth = bossHealth1;
		bossHealthMC = bossHealth1MC;
	}

	public void StartCompanionReviveScroll()
	{
		if (reviveScroll != null)
			reviveScroll.StartReviveScroll();
	}

	public void StopCompanionReviveScroll()
	{
		if (reviveScroll != null)
			reviveScroll.StopReviveScroll();
	}

	/// <summary>
	/// Sets one screen's whole hierarchy on or off. On activation it resets the buttons of
	/// curUIScreen, not screenID; SwitchToUIScreen and HandlePause set curUIScreen first, so both
	/// name the same screen. It also writes the level name and, for HELP, hides unused control
	/// backgrounds.
	/// </summary>
	public void ToggleUIScreen(eUIScreens screenID, bool isActive)
	{
		const bool ON = true;

		if (uiScreens[(int)screenID] == null)
			Debug.LogError("ERROR: null screenID TurnOnUIScreen: " + screenID);
		else
		{
			uiScreens[(int)screenID].SetActiveRecursively(isActive);
			if (isActive == ON)
			{
				ResetUIScreenButtons(curUIScreen);

				// Looked up after activation because Find skips inactive objects.
				GameObject missionNameText = GameObject.Find("MissionNameText");
				if (missionNameText != null)
				{
					MovieClipBehaviour editStyleMCB = missionNameText.GetComponent<MovieClipBehaviour>();
					TextField currLevelTNL = editStyleMCB.movieClip.getChildByName<TextField>("txt");
					currLevelTNL.text = (string)_MCP.GetCurrentLevelScreenName();
				}

				if (screenID == eUIScreens.HELP)
					InitHelpScreen();
			}
		}
	}

	/// <summary>
	/// Puts every UIButton-tagged clip on frame 1, then applies per-screen state: lock shading and
	/// the bow button on COMBOS, the chosen power attack button on MAIN_PAUSE.
	/// </summary>
	public void ResetUIScreenButtons(eUIScreens screenID)
	{
		if (uiScreens[(int)screenID] == null)
			Debug.LogError("ERROR: null screenID ResetUIScreenButtons: " + screenID);
		else
		{
			MovieClipBehaviour[] uiButtons = uiScreens[(int)screenID].GetComponentsInChildren<MovieClipBehaviour>();
			foreach (MovieClipBehaviour uiButton in uiButtons)
			{
				if (uiButton.gameObject.CompareTag("UIButton"))
					uiButton.movieClip.gotoAndStop(1);
			}

			if (screenID == eUIScreens.COMBOS)
			{
				int index;

				index = 0;
				// index walks comboGameObjectNames in step with the non-null entries of
				// Mastery.combos; a null name consumes one combo and shows nothing, and the loop
				// stops once all nine names are used.
				foreach (string combo in Mastery.combos)
				{
					if (combo != null)
					{
						if (comboGameObjectNames[index] == null)
							index++;
						else
						{
							// updates the locked/unlocked state via the alpha
							GameObject comboGameObject = GameObject.Find((string)comboGameObjectNames[index]);
							uiButtons = comboGameObject.GetComponentsInChildren<MovieClipBehaviour>();
							foreach (MovieClipBehaviour uiButton in uiButtons)
							{
								if (uiButton.gameObject.name.Contains("Text"))
								{
									TextField comboUITNF = uiButton.movieClip.getChildByName<TextField>("txt");
									comboUITNF.text = (string)comboGameObjectText[index];
								}

								// Locked combos are drawn at 0.3 alpha, unlocked ones at full.
								if (Mastery.IsComboUnlocked(combo) == 0)
									uiButton.movieClip.alpha = 0.3f;
								else
									uiButton.movieClip.alpha = 1.0f;
							}

							index++;
							if (index >= comboGameObjectNames.length)
								break;
						}
					}
				}

				// HasBow reads 0 until ShowBowAndArrowScreen stores 1, so the bow button stays
				// hidden until then.
				int hasBow = System.Convert.ToInt32(StorageManager.Get("HasBow", 0));
				if (hasBow == 0)
					GameObject.Find("BowButton").SetActiveRecursively(false);
			}
			else if (screenID == eUIScreens.MAIN_PAUSE)
			{
				Debug.Log("SETTING UP POWER ATTACK on MAIN_PAUSE");

				// Stored values outside 1 to 4 fall back to 1.
				int curPowerAttack = System.Convert.ToInt32(StorageManager.Get("CurrentPowerAttack", 1));
				if (curPowerAttack < 1 || curPowerAttack > 4)
					curPowerAttack = 1;

				int i;

				// Only the chosen power attack's button stays active; the other three are hidden.
				for (i = 1; i <= 4; i++)
				{
					if (i != curPowerAttack)
						GameObject.Find("PowerAttack0" + i + "Button").SetActiveRecursively(false);
				}

				GameObject curButtonGO = GameObject.Find("PowerAttack0" + curPowerAttack + "Button");
				MovieClipBehaviour curButtonMCB = curButtonGO.GetComponent<MovieClipBehaviour>();

				// A locked attack is dimmed and its collider disabled so raycasts pass through it,
				// and the pointer range shrinks from 3 to 2.
				if (Mastery.IsComboUnlocked("powerattack" + curPowerAttack) == 0)
				{
					curButtonMCB.movieClip.alpha = 0.5f;
					curButtonGO.GetComponent<BoxCollider>().enabled = false;
					maxScreenPointerIndex = 2;
				}
				else
				{
					curButtonMCB.movieClip.alpha = 1.0f;
					curButtonGO.GetComponent<BoxCollider>().enabled = true;
					maxScreenPointerIndex = 3;
				}
			}
		}
	}

	/// <summary>
	/// Hides the current screen and shows the next. With no yield before its end, StartCoroutine
	/// runs it to completion at once, so the new screen is active on the caller's next line. If
	/// either slot is null it logs and leaves curUIScreen unchanged.
	/// </summary>
	public IEnumerator SwitchToUIScreen(eUIScreens nextScreenID)
	{
		if (uiScreens[(int)nextScreenID] == null)
			Debug.LogError("ERROR: null nextScreenID SwitchToMenu: " + nextScreenID);
		else if (uiScreens[(int)curUIScreen] == null)
			Debug.LogError("ERROR: null curUIScreen SwitchToMenu: " + curUIScreen);
		else
		{
			ToggleUIScreen(curUIScreen, false);
			curUIScreen = nextScreenID;
			ToggleUIScreen(curUIScreen, true);
		}
		yield break;
	}

	public bool IsPaused()
	{
		return isPaused;
	}

	/// <summary>
	/// Freezes or resumes enemies, companions and the player, then shows or hides initialScreen.
	/// isPaused is written first and every branch below reads it for the new state.
	/// </summary>
	public void HandlePause(bool paused, eUIScreens initialScreen)
	{
		const bool TURN_ON = true;

		isPaused = paused;

		Array objsArray;
		Array gameObjs;
		IEnumerator anims;
		AnimationState animState;

		// toggle enemy paused states
		gameObjs = new Array(GameObject.FindGameObjectsWithTag("Enemy"));
		GameObject[] companions = GameObject.FindGameObjectsWithTag("Companion");
		// Enemies and companions are handled in one loop over both tag lists.
		objsArray = gameObjs.Concat(companions);
		AIFollow aiFollow;
		foreach (GameObject gobj in objsArray)
		{
			aiFollow = gobj.GetComponent<AIFollow>();
			// check for animation (but no script)
			if (aiFollow != null)
			{
				// checking for already_dead on a companion that hasn't been "revived" yet (i.e. the
				// ghost has disappeared) causes the ghosts animation to stop when the pause screen is activated
				// because the ghost actually has AI and script references and we don't want to run this script on
				// the ghost until its been "revived"
				if (aiFollow.is_companion && aiFollow.already_dead == TURN_ON)
				{
					// Speed 0 holds each AnimationState in place and speed 1 resumes it, without
					// calling HandlePauseAnims.
					anims = gobj.transform.animation.GetEnumerator();
					while (anims.MoveNext())
					{
						animState = (AnimationState)anims.Current;
						animState.speed = isPaused ? 0.0f : 1.0f;
					}
				}
				else
				{
					// Keep Sanshobo's well door open while paused
					if (gobj.name.Equals("Sanshobo") &&
						gobj.transform.animation.IsPlaying("openwell"))
					{
						anims = gobj.transform.animation.GetEnumerator();
						while (anims.MoveNext())
						{
							animState = (AnimationState)anims.Current;
							animState.speed = isPaused ? 0.0f : 1.0f;
						}
						// continue also skips the AIFollow disable below, so this object's script
						// keeps running while paused.
						continue;
					}
					else
					{
						aiFollow.HandlePauseAnims(isPaused);
					}
				}

				// Objects flagged ignore_pause_toggle keep their AI enabled.
				if (!aiFollow.ignore_pause_toggle)
					aiFollow.enabled = !isPaused;
			}
		}

		//handle player state
		GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
		// The Player-tagged object and its PlayerAttack are required; neither is null-checked.
		PlayerAttack atk = playerObj.GetComponent<PlayerAttack>();
		atk.HandlePauseAnims(isPaused);
		atk.enabled = !isPaused;

		playerObj.SendMessage("ToggleEnabled", !isPaused);

		// The pause button is hidden while a pause screen is up.
		if (pauseButton != null)
			pauseButton.SetActiveRecursively(!isPaused);

		// curUIScreen is set before ToggleUIScreen so the button reset targets the screen being
		// shown; on resume the same call hides it.
		curUIScreen = initialScreen;
		ToggleUIScreen(curUIScreen, isPaused);
		// The pointer ends hidden in both directions.
		pointer.SetActive(false);
	}

	/// <summary>
	/// Press feedback: frame 2 for 0.1 s, then frame 1 and a further 0.05 s, so callers that yield
	/// on it resume after the release frame is shown.
	/// </summary>
	public IEnumerator HandleButtonClickAnim(MovieClip buttonMC)
	{
		buttonMC.gotoAndStop(2);
		yield return new WaitForSeconds(0.1f);
		buttonMC.gotoAndStop(1);
		yield return new WaitForSeconds(0.05f);
	}

	/// <summary>
	/// Disables the button's collider so raycasts skip it, shows frame 2 and labels it MAX.
	/// </summary>
	public void ShutOffUpgradeButton(GameObject button, GameObject buttonText)
	{
		button.GetComponent<BoxCollider>().enabled = false;
		button.GetComponent<MovieClipBehaviour>().movieClip.gotoAndStop(2);
		buttonText.GetComponentInChildren<MovieClipBehaviour>().movieClip.getChildByName<TextField>("txt").text = "MAX";
	}

	/// <summary>
	/// level is the stored tier: 5 maxes the button out, otherwise the label shows the next tier's
	/// cost, e.g. level 2 shows 600.
	/// </summary>
	public void InitUpgradeButton(GameObject button, GameObject buttonText, int level)
	{
		if (level == 5)
			ShutOffUpgradeButton(button, buttonText);
		else
		{
			button.GetComponent<BoxCollider>().enabled = true;
			button.GetComponent<MovieClipBehaviour>().movieClip.gotoAndStop(1);
			buttonText.GetComponent<MovieClipBehaviour>().movieClip.getChildByName<TextField>("txt").text
				= upgradeCosts[level].ToString();
		}
	}

	/// <summary>
	/// Ignores button: stores FreeAdExitCode 1 and loads the ad scene instead of showing
	/// BUY_UPGRADES.
	/// </summary>
	public IEnumerator InitBuyUpgradesScreen(GameObject button)
	{
		StorageManager.Set("FreeAdExitCode", 1);
		Application.LoadLevel("Usagi Free Ad");
		yield break;
	}

	/// <summary>
	/// Each keyword is checked on its own, so a name containing two of them runs both branches;
	/// Back returns to lastUIScreen.
	/// </summary>
	public void HandleBuyUpgradesScreen(GameObject button)
	{
		if (button.name.Contains("Armor"))
			BuyUpgrade("armorUpgradeLVL", "BuyArmorButton", "ArmorButtonText", armorUpgradeLVLTextMC, armorUpgradeMeterMC);
		if (button.name.Contains("Health"))
			BuyUpgrade("healthUpgradeLVL", "BuyHealthButton", "HealthButtonText", healthUpgradeLVLTextMC, healthUpgradeMeterMC);
		if (button.name.Contains("Damage"))
			BuyUpgrade("damageUpgradeLVL", "BuyDamageButton", "DamageButtonText", damageUpgradeLVLTextMC, damageUpgradeMeterMC);
		if (button.name.Contains("Back"))
			StartCoroutine(SwitchToUIScreen(lastUIScreen));
	}

	/// <summary>
	/// Reads the tier from smName and the ryo total from storage; only when ryo covers
	/// upgradeCosts[tier] does it deduct, update both ryo labels, store tier + 1, advance the meter
	/// and refresh the button. Example: healthUpgradeLVL 0 with 450 ryo costs 200, leaves 250,
	/// stores tier 1, shows meter frame 2 and 1000 * 1.2 = 1200. At tier 5 InitUpgradeButton has
	/// disabled the collider, so the click never arrives.
	/// </summary>
	public void BuyUpgrade(string smName, string buttonName, string buttonTextName,
						   MovieClip upgradeLVLTextMC, MovieClip upgradeMeterMC)
	{
		int upgradeTier = System.Convert.ToInt32(StorageManager.Get(smName, 0));
		int upgradeCost = upgradeCosts[upgradeTier];

		// Ryo is read from StorageManager here, not from MCP.
		int ryoAmount = System.Convert.ToInt32(StorageManager.Get("ryoAmount", 0));

		if (ryoAmount >= upgradeCost)
		{
			ryoAmount -= upgradeCost;
			ryoStoreAmtTextMC.getChildByName<TextField>("txt").text = ryoAmount.ToString();
			ryoTextMC.getChildByName<TextField>("txt").text = ryoAmount.ToString();
			StorageManager.Set("ryoAmount", ryoAmount);

			upgradeTier++;
			StorageManager.Set(smName, upgradeTier);

			// Meter frames run one above the tier: tier 1 is frame 2.
			upgradeMeterMC.gotoAndStop(upgradeTier + 1);

			// The button name picks the row of upgradeValues and upgradeBaseValues; DAMAGE is the
			// default.
			eUpgradeTypes upgradeType = eUpgradeTypes.DAMAGE;
			if (buttonName.Contains("Damage"))
				upgradeType = eUpgradeTypes.DAMAGE;
			if (buttonName.Contains("Health"))
				upgradeType = eUpgradeTypes.HEALTH;
			if (buttonName.Contains("Armor"))
				upgradeType = eUpgradeTypes.ARMOR;

			upgradeLVLTextMC.getChildByName<TextField>("txt").text =
				(upgradeBaseValues[(int)upgradeType] * (1.0f + upgradeValues[(int)upgradeType][upgradeTier])).ToString();

			InitUpgradeButton(GameObject.Find(buttonName), GameObject.Find(buttonTextName), upgradeTier);
		}

	}

	/// <summary>
	/// Leaves only the background matching the input: the game stick one is always hidden, touch is
	/// hidden with a controller connected, and of the two controller backgrounds the one not
	/// matching the reported version is hidden. Needs HELP active, as Find only sees active
	/// objects.
	/// </summary>
	public void InitHelpScreen()
	{
		// hide the game stick background
		GameObject.Find("BGGameStick").SetActiveRecursively(false);

		if (MogaInput.GetControllerState() == MogaInput.CONNECTED)
		{
			// hide touch controls if we are using the Moga
			GameObject.Find("BGTouch").SetActiveRecursively(false);

			if (MogaInput.GetControllerSupportedVersion() == MogaInput.CONTROLLER_VERSION_ICS)
				GameObject.Find("BGMogaPro").SetActiveRecursively(false);
			else
				GameObject.Find("BGMogaPocket").SetActiveRecursively(false);
		}
		else
		{
			GameObject.Find("BGMogaPro").SetActiveRecursively(false);
			GameObject.Find("BGMogaPocket").SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// Level 1 intro: shows HELP directly, without HandlePause, and waits until
	/// isWaitingToStartFirstCutscene is cleared by the help Back button or
	/// TurnOffIsWaitingControlsHack, then hides HELP. Input reaches HandleIntroHackInput meanwhile
	/// because intro mode is switched on.
	/// </summary>
	public IEnumerator ShowInitalKeyboardHelpScreen()
	{
		const bool ON = true;
		ignoreUIInput = true;
		while (uiScreens == null)
			yield return new WaitForEndOfFrame();

		curPointerIndex = 0;
		maxScreenPointerIndex = 1;
		// Pointer entry 0 on the help screen is pointer 1 at (4.66, -3.9).
		SetPointerPos(helpScreenCoords, helpScreenScales, helpScreenPointerIndex);

		curIntroHackScreen = eUIScreens.HELP;
		uiScreens[(int)eUIScreens.HELP].SetActiveRecursively(ON);
		InitHelpScreen();
		ResetUIScreenButtons(eUIScreens.HELP);

		Debug.Log("turn on intro hack");
		isWaitingDuringControlsIntroHack = ON;
		isWaitingToStartFirstCutscene = ON;
		while (isWaitingToStartFirstCutscene == ON)
			yield return new WaitForEndOfFrame();

		uiScreens[(int)eUIScreens.HELP].SetActiveRecursively(false);
		pointer.SetActive(false);
		ignoreUIInput = false;
	}

	public void SetIgnoreUIInput(bool shouldIgnore)
	{
		ignoreUIInput = shouldIgnore;
	}

	/// <summary>
	/// Reads entry curPointerIndex of the three arrays: the pointer index enables one of
	/// uiScreenPointers and makes it pointer, then x, y and scale are applied. Example: victory
	/// entry 1 selects squarePointer at (1.27, -0.63) with scale 0.8. Setting buttonDown makes
	/// Update wait for a release before the next click, and the pointer ends hidden.
	/// </summary>
	public void SetPointerPos(Array curArray, Array scaleArray, Array pointerIndexArray)
	{
		int i;

		pointer.SetActive(false);
		for (i = 0; i < 4; i++)
			uiScreenPointers[i].SetActive(i == System.Convert.ToInt32(pointerIndexArray[curPointerIndex]));
		pointer = uiScreenPointers[System.Convert.ToInt32(pointerIndexArray[curPointerIndex])];

		// Only x and y are replaced; z keeps the sprite's own depth.
		Vector2 coords = (Vector2)curArray[curPointerIndex];

		pointer.SetActive(true);
		Vector3 pos = pointer.transform.position;
		pos.x = coords.x;
		pos.y = coords.y;
		pointer.transform.position = pos;

		pointer.transform.localScale = (Vector3)scaleArray[curPointerIndex];

		buttonDown = true;

		pointer.SetActive(false);
	}

	/// <summary>
	/// Ends intro mode from outside: Update returns to normal handling and
	/// ShowInitalKeyboardHelpScreen leaves its wait and hides HELP.
	/// </summary>
	public void TurnOffIsWaitingControlsHack()
	{
		isWaitingDuringControlsIntroHack = false;
		isWaitingToStartFirstCutscene = false;
	}

	/// <summary>
	/// Intro-mode click handler, started by Update every frame while intro mode is on. On a click
	/// it raycasts against button1's layer, plays the press animation of each UIButton hit and
	/// moves between HELP, COMBOS and the bow demo, recording the screen in curIntroHackScreen.
	/// </summary>
	public IEnumerator HandleIntroHackInput()
	{
		const bool YES = true;

		if (waitForButtonClick == YES)
			yield break;

		if (MogaInput.GetMouseButtonDown(0))
		{
			MovieClipBehaviour buttonMCB;
			// Only colliders on the same layer as button1 can be hit.
			int layerMask = 1 << button1.transform.gameObject.layer;
			Ray ray;
			RaycastHit[] hits;

			ray = uiCamera.ScreenPointToRay(MogaInput.mousePosition);
			hits = Physics.RaycastAll(ray, Mathf.Infinity, layerMask);

			if (hits == null)
			{
				waitForButtonClick = false;
				yield break;
			}

			for (int i = 0; i < hits.Length; i++)
			{
				if (hits[i].collider.gameObject.CompareTag("UIButton"))
				{
					// Held true across the animation, so handlers started by Update in the
					// meantime exit at once.
					waitForButtonClick = true;
					buttonMCB = hits[i].collider.GetComponent<MovieClipBehaviour>();
					yield return StartCoroutine(HandleButtonClickAnim(buttonMCB.movieClip));
					waitForButtonClick = false;
				}
				else
					continue;

				switch (curIntroHackScreen)
				{
					case eUIScreens.HELP:
						if (hits[i].collider.name.Equals("BackButtonHelp"))
						{
							// Releases the wait in ShowInitalKeyboardHelpScreen.
							isWaitingToStartFirstCutscene = false;
							buttonDown = false;
						}
						else if (hits[i].collider.name.Equals("CombosButton"))
						{
							// Screens are toggled directly here, so curUIScreen is not changed.
							uiScreens[(int)eUIScreens.HELP].SetActiveRecursively(false);
							uiScreens[(int)eUIScreens.COMBOS].SetActiveRecursively(true);
							ResetUIScreenButtons(eUIScreens.COMBOS);
							curIntroHackScreen = eUIScreens.COMBOS;
						}
						break;

					case eUIScreens.COMBOS:
						if (hits[i].collider.name.Equals("CombosBackButton"))
						{
							uiScreens[(int)eUIScreens.HELP].SetActiveRecursively(true);
							InitHelpScreen();
							uiScreens[(int)eUIScreens.COMBOS].SetActiveRecursively(false);
							ResetUIScreenButtons(eUIScreens.HELP);
							curIntroHackScreen = eUIScreens.HELP;
						}
						else if (hits[i].collider.name.Equals("BowButton"))
						{
							uiScreens[(int)eUIScreens.COMBOS].SetActiveRecursively(false);
							uiScreens[(int)eUIScreens.BOW_AND_ARROW].SetActiveRecursively(true);
							ResetUIScreenButtons(eUIScreens.BOW_AND_ARROW);

							GameObject UIItem = GameObject.Find("Reward");
							UIItem.SetActiveRecursively(false);

							GameObject ExitItem = GameObject.Find("ExitBtn");
							ExitItem.SetActiveRecursively(false);

							GameObject bowXButtonItem = GameObject.Find("ControlHintText");
							bowXButtonItem.SetActiveRecursively(false);

							// turn off player mesh using "unifiedMesh"
							GameObject inGameCharacter = GameObject.FindGameObjectWithTag("Player");
							// The in-game player mesh is hidden while the demo animates the usagi
							// BowArrow object.
							inGameCharacter.transform.Find("unifiedMesh").gameObject.active = false;

							// Started by name so the string StopCoroutine call can end it; Unity's
							// string overload only stops coroutines started by name.
							StartCoroutine("UsagiBowArrowScreen");

							curIntroHackScreen = eUIScreens.BOW_AND_ARROW;
						}
						break;

					// Any button on the bow screen closes the demo and returns to COMBOS.
					case eUIScreens.BOW_AND_ARROW:
						StopCoroutine("UsagiBowArrowScreen");

						// turn player mesh back on using "unifiedMesh"
						GameObject inGameCharacter2 = GameObject.FindGameObjectWithTag("Player");
						inGameCharacter2.transform.Find("unifiedMesh").gameObject.active = true;

						uiScreens[(int)eUIScreens.COMBOS].SetActiveRecursively(true);
						uiScreens[(int)eUIScreens.BOW_AND_ARROW].SetActiveRecursively(false);
						ResetUIScreenButtons(eUIScreens.COMBOS);
						curIntroHackScreen = eUIScreens.COMBOS;
						break;
				}
			}
		}
	}

	/// <summary>
	/// Normal click handler, started once per press by Update. It raycasts from the pointer
	/// position through the UI camera against button1's layer. While unpaused and outside intro
	/// mode only PauseButton reacts; otherwise each UIButton hit plays its press animation and then
	/// acts by curUIScreen.
	/// </summary>
	public IEnumerator HandleButtonClick()
	{
		const bool YES = true;
		MovieClipBehaviour buttonMCB;
		int layerMask = 1 << button1.transform.gameObject.layer;
		Ray ray;
		RaycastHit[] hits;

		ray = uiCamera.ScreenPointToRay(MogaInput.mousePosition);
		hits = Physics.RaycastAll(ray, Mathf.Infinity, layerMask);

		if (hits == null)
		{
			waitForButtonClick = false;
			yield break;
		}

		for (int i = 0; i < hits.Length; i++)
		{
			// The pause button is matched by name without a tag check, so it reacts while gameplay
			// runs.
			if (isPaused == false && isWaitingDuringControlsIntroHack == false)
			{
				if (hits[i].collider.name.Equals("PauseButton"))
					HandlePause(!isPaused, eUIScreens.MAIN_PAUSE);
			}
			else if (hits[i].collider.gameObject.CompareTag("UIButton"))
			{
				buttonMCB = hits[i].collider.GetComponent<MovieClipBehaviour>();
				yield return StartCoroutine(HandleButtonClickAnim(buttonMCB.movieClip));

				// Handling depends on curUIScreen, which HandlePause and SwitchToUIScreen keep
				// current.
				switch (curUIScreen)
				{
					case eUIScreens.MAIN_PAUSE:
						// Recorded so Back on Support returns here.
						lastUIScreen = curUIScreen;

						if (hits[i].collider.name.Contains("Resume"))
							HandlePause(!isPaused, eUIScreens.MAIN_PAUSE);
						else if (hits[i].collider.name.Contains("Help"))
							StartCoroutine(SwitchToUIScreen(eUIScreens.HELP));
						else if (hits[i].collider.name.Contains("Support"))
							StartCoroutine(SwitchToUIScreen(eUIScreens.SUPPORT));
						else if (hits[i].collider.name.Contains("PowerAttack0"))
							InitPowerAttackSelectScreen();
						else if (hits[i].collider.name.Contains("BackToMapButtonMain"))
						{
							_MCP.PlayMainMusic();
							Application.LoadLevel("FrontEnd");
						}

						break;

					// Buttons open web pages or a review prompt; Back returns to lastUIScreen.
					case eUIScreens.SUPPORT:
						if (hits[i].collider.name.Contains("Back"))
							StartCoroutine(SwitchToUIScreen(lastUIScreen));
						else if (hits[i].collider.name.Contains("About"))
							EtceteraAndroid.showWebView("http://www.studio.example/about.php");
						else if (hits[i].collider.name.Contains("Newsletter"))
							EtceteraAndroid.showWebView("http://www.gamesite.example/");
						else if (hits[i].collider.name.Contains("Suggestion"))
							EtceteraAndroid.showWebView("http://www.gamesite.example/contact.php?userid=myusername&version=1.0.8");
						else if (hits[i].collider.name.Contains("Rate"))
							EtceteraAndroid.askForReviewNow("Do you like this game?", "Please review the game if you do!", false);
						break;

					case eUIScreens.DEFEAT:
						lastUIScreen = curUIScreen;

						// Play Again stores exit code 2 and the current scene name before loading
						// the ad scene.
						if (hits[i].collider.name.Contains("PlayAgainButton"))
						{
							StorageManager.Set("FreeAdExitCode", 2);
							StorageManager.Set("FreeAdPlayAgainLevel", Application.loadedLevelName);
							Application.LoadLevel("Usagi Free Ad");
						}
						else if (hits[i].collider.name.Contains("Support"))
							StartCoroutine(SwitchToUIScreen(eUIScreens.SUPPORT));
						else if (hits[i].collider.name.Contains("PurchaseUpgradesButton"))
						{
							lastUIScreen = curUIScreen;
							StartCoroutine(InitBuyUpgradesScreen(GameObject.Find("PurchaseUpgradesButton")));
						}
						else if (hits[i].collider.name.Contains("BackToMapButtonDefeat"))
						{
							_MCP.PlayMainMusic();
							StorageManager.Set("FreeAdExitCode", 1);
							Application.LoadLevel("Usagi Free Ad");
						}
						break;

					// BackButton goes to DEFEAT directly, not to lastUIScreen.
					case eUIScreens.BUY_UPGRADES:
						if (hits[i].collider.name.Contains("BackButton"))
							StartCoroutine(SwitchToUIScreen(eUIScreens.DEFEAT));
						else if (hits[i].collider.name.Contains("BuyDamageButton"))
							BuyUpgrade("damageUpgradeLVL", "BuyDamageButton", "DamageButtonText", damageUpgradeLVLTextMC, damageUpgradeMeterMC);
						else if (hits[i].collider.name.Contains("BuyHealthButton"))
							BuyUpgrade("healthUpgradeLVL", "BuyHealthButton", "HealthButtonText", healthUpgradeLVLTextMC, healthUpgradeMeterMC);
						else if (hits[i].collider.name.Contains("BuyArmorButton"))
							BuyUpgrade("armorUpgradeLVL", "BuyArmorButton", "ArmorButtonText", armorUpgradeLVLTextMC, armorUpgradeMeterMC);
						break;

					// Any button closes the unlock code screen and continues with the victory
					// flow.
					case eUIScreens.UNLOCK_CODE:

						ToggleUIScreen(eUIScreens.UNLOCK_CODE, false);
						StartCoroutine(ShowVictoryScreen());
						break;

					case eUIScreens.HELP:
						if (hits[i].collider.name.Contains("Back"))
							StartCoroutine(SwitchToUIScreen(eUIScreens.MAIN_PAUSE));
						else if (hits[i].collider.name.Contains("CombosButton"))
							StartCoroutine(SwitchToUIScreen(eUIScreens.COMBOS));
						break;

					case eUIScreens.COMBOS:
						if (hits[i].collider.name.Contains("CombosBackButton"))
							StartCoroutine(SwitchToUIScreen(eUIScreens.HELP));
						else if (hits[i].collider.name.Contains("BowButton"))
						{
							// This path uses SwitchToUIScreen, which completes at once, so the
							// Reward and ExitBtn lookups below find the now-active bow screen.
							StartCoroutine(SwitchToUIScreen(eUIScreens.BOW_AND_ARROW));
							bowAndArrowInHelpMenus = YES;

							GameObject UIItem = GameObject.Find("Reward");
							UIItem.SetActiveRecursively(false);

							GameObject ExitItem = GameObject.Find("ExitBtn");
							ExitItem.SetActiveRecursively(false);

							GameObject bowXButtonItem = GameObject.Find("ControlHintText");
							bowXButtonItem.SetActiveRecursively(false);

							// turn off player mesh using "unifiedMesh"
							GameObject inGameCharacter = GameObject.FindGameObjectWithTag("Player");
							inGameCharacter.transform.Find("unifiedMesh").gameObject.active = false;

							StartCoroutine("UsagiBowArrowScreen");
						}
						break;

					// The Level 3 reward variant goes on to the victory screen; otherwise closing
					// returns to COMBOS when opened from the help menus, else unpauses.
					case eUIScreens.BOW_AND_ARROW:
						if (isBowArrowRewardScreen == YES)
						{
							StopCoroutine("UsagiBowArrowScreen");
							ToggleUIScreen(eUIScreens.BOW_AND_ARROW, false);

							// turn player mesh back on using "unifiedMesh"
							GameObject inGameCharacter = GameObject.FindGameObjectWithTag("Player");
							inGameCharacter.transform.Find("unifiedMesh").gameObject.active = true;

							StartCoroutine(ShowVictoryScreen());
							isBowArrowRewardScreen = false;
						}
						else
						{
							StopCoroutine("UsagiBowArrowScreen");
							// turn player mesh back on using "unifiedMesh"
							GameObject inGameCharacter = GameObject.FindGameObjectWithTag("Player");
							inGameCharacter.transform.Find("unifiedMesh").gameObject.active = true;

							if (bowAndArrowInHelpMenus == YES)
							{
								StartCoroutine(SwitchToUIScreen(eUIScreens.COMBOS));
								bowAndArrowInHelpMenus = false;
							}
							else
								HandlePause(false, eUIScreens.BOW_AND_ARROW);
						}
						break;

					// The hit collider's name encodes the chosen attack; see SelectPowerAttack.
					case eUIScreens.POWER_ATTACK_SELECT:
						SelectPowerAttack(hits[i].collider.name);
						break;

					case eUIScreens.VICTORY:
						if (hits[i].collider.name.Contains("MapButton"))
						{
							StorageManager.Set("FreeAdExitCode", 1);
							Application.LoadLevel("Usagi Free Ad");
						}
						else if (hits[i].collider.name.Contains("NextLevelButton"))
						{
							// Scenes whose names contain Level 99 or Level 2 store exit code 1
							// even from Next Level; others store 3.
							if (Application.loadedLevelName.Contains("Level 99") ||
								Application.loadedLevelName.Contains("Level 2"))
							{
								StorageManager.Set("FreeAdExitCode", 1);
								Application.LoadLevel("Usagi Free Ad");
							}
							else
							{
								StorageManager.Set("FreeAdExitCode", 3);
								Application.LoadLevel("Usagi Free Ad");
							}
						}
						break;

					// Stops the looping combo animation and waits a frame before changing screens.
					case eUIScreens.POWER_ATTACK_UNLOCK:
						StopCoroutine("UsagiComboAnimPlayer");
						yield return new WaitForEndOfFrame();

						GameObject unlockCharacter = null;
						// -1 means the popup came outside the victory sequence, so closing it
						// simply unpauses.
						if (numUnlocksToShow == -1)
						{
							HandlePause(!isPaused, eUIScreens.POWER_ATTACK_UNLOCK);

							// under normal play circumstances will get reset to true in numUnlock == 0 section below
							// where it will call VictoryScreen, but since victory screen is NOT called here, need to
							// reset to true for autoplay set up
							unlockCharacter = GameObject.FindGameObjectWithTag("Player");
							unlockCharacter.transform.Find("unifiedMesh").gameObject.active = true;

							uiShowingAttackUpgrade = false;
						}
						else
						{
							// Counts the popup just closed. Example with three new combos: entries
							// 2, 1 and 0 are shown in turn, and the third close reaches 0 and
							// calls ShowVictoryScreen, which skips its unlock block because the
							// count is no longer -1.
							numUnlocksToShow--;
							if (numUnlocksToShow == 0)
							{
								ToggleUIScreen(eUIScreens.POWER_ATTACK_UNLOCK, false);
								unlockCharacter = GameObject.FindGameObjectWithTag("Player");
								unlockCharacter.transform.Find("unifiedMesh").gameObject.active = true;
								StartCoroutine(ShowVictoryScreen());
								uiShowingAttackUpgrade = false;
							}
							else
								ShowInGamePowerAttackPopup(newComboList[numUnlocksToShow - 1].ToString());
						}
						break;
				}
			}
		}
	}

	/// <summary>
	/// Endless bow demo state machine, one step per end of frame, until stopped by name.
	/// FINGER_SWIPE slides the thumb along one swipe, SHOOTING plays the shot and flies the arrow,
	/// and each cycle alternates between the straight and the upward shot.
	/// </summary>
	public IEnumerator UsagiBowArrowScreen()
	{
		const bool YES = true;
		Vector3 arrowDir;

		eBowArrowStates baState = eBowArrowStates.FINGER_SWIPE;
		GameObject plyr = GameObject.Find("usagi BowArrow");
		GameObject arrow = GameObject.Find("arrowUI");
		arrow.active = false;
		plyr.animation.Play("idle");

		GameObject howToUseText = GameObject.Find("HowToUseContentText");
		MovieClip howToUseTextMC = howToUseText.GetComponent<MovieClipBehaviour>().movieClip;
		howToUseTextMC.getChildByName<TextField>("txt").text = "Usagi can now fire arrows\nNo need to switch weapons\nSwipe side to side\nto shoot straight";

		GameObject thumb = GameObject.Find("ThumbBowArrow");
		// Per animID: start x, start y, end x and end y of the thumb swipe.
		float[][] thumbLocs = new float[][]
		{
			new float[] { -1.93f, -1.78f, 0.84f, -1.78f },
			new float[] { -0.86f, -2.47f, 0.78f, -1.0f }
		};
		// Per animID: x, y and z the arrow is reset to.
		float[][] arrowStartLocs = new float[][]
		{
			new float[] { -2.97f, -1f, 0.33f },
			new float[] { -2.93f, -0.10f, 0.33f }
		};

		string arrowAnimName = "shootArrowStraight";
		float lerpVal = 0.0f;
		float arrowShootTime = 0.0f;
		int animID = 0;

		arrowDir = new Vector3(1, 0, 0);
		while (true)
		{
			switch (baState)
			{
				case eBowArrowStates.FINGER_SWIPE:
					if (lerpVal < 1.0f)
					{
						// Rising 1.5 per second, lerpVal reaches 1 after about 0.67 s. Example for
						// animID 0 at lerpVal 0.5: x = -1.93 + (0.84 + 1.93) * 0.5 = -0.545.
						lerpVal += Time.deltaTime * 1.5f;
						thumb.transform.position = new Vector3
						(
							thumbLocs[animID][0] + (thumbLocs[animID][2] - thumbLocs[animID][0]) * lerpVal,
							thumbLocs[animID][1] + (thumbLocs[animID][3] - thumbLocs[animID][1]) * lerpVal,
							0.3728f
						);
					}
					else
					{
						plyr.animation.Play(arrowAnimName);
						baState = eBowArrowStates.SHOOTING;
						thumb.active = false;
						arrowShootTime = 0.0f;
					}
					break;

				case eBowArrowStates.SHOOTING:

					// The arrow appears once the shot animation passes 0.266 s.
					if (arrow.active == false && plyr.animation[arrowAnimName].time > 0.266f)
						arrow.active = true;

					if (plyr.animation.IsPlaying(arrowAnimName) == false)
						plyr.animation.Play("idle");

					if (arrow.active == YES)
					{
						arrowShootTime += Time.deltaTime;
						Vector3 arrowPos = arrow.transform.position;
						// 18 units per second along arrowDir; (0.707, 0.707) has length about 1,
						// so both shots move at the same speed.
						arrowPos.x += arrowDir.x * Time.deltaTime * 18.0f;
						arrowPos.y += arrowDir.y * Time.deltaTime * 18.0f;
						arrowPos.z = 0.33f;
						arrow.transform.position = arrowPos;

						// After 1.5 s of flight, about 27 units, the demo resets and switches shot
						// type.
						if (arrowShootTime > 1.5f)
						{
							baState = eBowArrowStates.FINGER_SWIPE;
							lerpVal = 0.0f;

							if (animID == 0)
							{
								arrowAnimName = "shootArrowUp";
								animID = 1;
								howToUseTextMC.getChildByName<TextField>("txt").text = "Usagi can now fire arrows\nNo need to switch weapons\nSwipe diagonal to shoot up";
								// 0.707 on both axes is a 45-degree direction, and the arrow is
								// rolled -45 degrees to match.
								arrowDir = new Vector3(.707f, .707f, 0);
								arrow.transform.rotation = Quaternion.Euler(0, 180, -45);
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
							// Changes location of arrow depending on the animation
							arrow.transform.position = new Vector3
							(
								arrowStartLocs[animID][0],
								arrowStartLocs[animID][1],
								arrowStartLocs[animID][2]
							);
							arrow.active = false;
						}
					}
					break;
			}

			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Pauses into the bow screen and starts the demo. In scenes whose name contains Level 3 it
	/// shows the reward layout and marks the screen so closing leads to victory; elsewhere it hides
	/// the reward and exit items. Storing HasBow 1 lets the combos screen show its bow button.
	/// </summary>
	public IEnumerator ShowBowAndArrowScreen()
	{
		while (uiScreens == null)
			yield return new WaitForEndOfFrame();

		HandlePause(true, eUIScreens.BOW_AND_ARROW);

		curPointerIndex = 0;
		maxScreenPointerIndex = 0;

		if (Application.loadedLevelName.Contains("Level 3"))
		{
			GameObject.Find("ControlHintText").SetActiveRecursively(false);
			GameObject.Find("ExitArrowHelpButton").SetActiveRecursively(false);
			SetPointerPos(bowAndArrowAltScreenCoords, bowAndArrowAltScreenScales, bowAndArrowAltScreenPointerIndex);
			isBowArrowRewardScreen = true;
		}
		else
		{
			GameObject.Find("Reward").SetActiveRecursively(false);
			GameObject.Find("ExitBtn").SetActiveRecursively(false);
			SetPointerPos(bowAndArrowScreenCoords, bowAndArrowScreenScales, bowAndArrowScreenPointerIndex);
			isBowArrowRewardScreen = false;
		}

		ignoreUIInput = false;

		StorageManager.Set("HasBow", 1);

		// start attack animation here...
		GameObject inGameCharacter = GameObject.FindGameObjectWithTag("Player");
		inGameCharacter.transform.Find("unifiedMesh").gameObject.active = false;

		StartCoroutine("UsagiBowArrowScreen");
	}

	/// <summary>
	/// Loops the chain in comboAttackChains[attackIndex] on the usagi UI object until stopped by
	/// name. When the current clip stops it moves to the next entry, going back to 0 after index 3
	/// or before a NONE. Example: row 3 plays lightAttack, doubleHit, LLLcombo, idle and starts
	/// over; row 2 alternates spinJump and idle.
	/// </summary>
	public IEnumerator UsagiComboAnimPlayer(int attackIndex)
	{
		GameObject plyr = GameObject.Find("usagi UI");
		int animChainIndex = 0;
		string anmPlaying = comboAttackChains[attackIndex][animChainIndex];

		// NOTE: normally done in Controller.Init()
		plyr.animation["idle"].wrapMode = WrapMode.Once;
		// Speed 3 shortens the idle gap between repeats to a third.
		plyr.animation["idle"].speed = 3.0f;
		plyr.animation["idle"].time = 0.0f;

		plyr.animation[anmPlaying].wrapMode = WrapMode.Once;
		plyr.animation[anmPlaying].time = 0.0f;
		plyr.animation.Play(anmPlaying);

		while (true)
		{
			// A finished clip is detected by IsPlaying turning false, which WrapMode.Once on idle
			// and the first clip allows.
			if (plyr.animation.IsPlaying(anmPlaying) == false)
			{
				// NONE will always be in last slot, handles non-chain anims
				if (animChainIndex == 3 || comboAttackChains[attackIndex][animChainIndex + 1] == "NONE")
					animChainIndex = 0;
				else
					animChainIndex++;

				anmPlaying = comboAttackChains[attackIndex][animChainIndex];
				plyr.animation[anmPlaying].time = 0.0f;
				plyr.animation.Play(anmPlaying);
			}

			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Lets other code see whether an unlock popup is on screen.
	/// </summary>
	public bool GetUIShowingAttackUpgrade()
	{
		return uiShowingAttackUpgrade;
	}

	/// <summary>
	/// Pauses into POWER_ATTACK_UNLOCK and fills it for attackIndex: below 10 a combo with input
	/// icons from items, 10 and above a power attack with the full power meter. It starts
	/// UsagiComboAnimPlayer by name with the same index, which the popup's click handler later
	/// stops.
	/// </summary>
	public void ShowInGamePowerAttackPopup(int attackIndex)
	{
		Debug.Log("***** show in game power attack popup with attackIndex: " + attackIndex);
		uiShowingAttackUpgrade = true;

		HandlePause(true, eUIScreens.POWER_ATTACK_UNLOCK);
		curPointerIndex = 0;
		maxScreenPointerIndex = 0;

		SetPointerPos(powerAttackUnlockScreenCoords, powerAttackUnlockScreenScales, powerAttackUnlockScreenPointerIndex);
		ignoreUIInput = false;

		GameObject inGameCharacter = GameObject.FindGameObjectWithTag("Player");
		inGameCharacter.transform.Find("unifiedMesh").gameObject.active = false;

		GameObject unlockComboNameText = GameObject.Find("UnlockNameText");
		MovieClip unlockComboNameTextMC = unlockComboNameText.GetComponent<MovieClipBehaviour>().movieClip;

		GameObject toUseText = GameObject.Find("ToUseText");
		MovieClip toUseTextMC = toUseText.GetComponent<MovieClipBehaviour>().movieClip;

		GameObject playerObj = GameObject.Find("usagi UI");
		GameObject powerMeterButton = GameObject.Find("PowerMeterButton");
		GameObject buttonRB = GameObject.Find("ButtonRB");
		GameObject buttonY = GameObject.Find("ButtonY");
		GameObject thumbObj = GameObject.Find("ThumbAttackUnlock");
		buttonRB.SetActiveRecursively(false);
		buttonY.SetActiveRecursively(false);

		if (attackIndex < 10)
		{
			unlockComboNameTextMC.getChildByName<TextField>("txt").text = "You have unlocked a new combo!";
			// Index 2 is the attack whose items row holds the bow value 2, shown by the thumb
			// icon.
			if (attackIndex == 2)
				toUseTextMC.getChildByName<TextField>("txt").text = "To use this combo double tap left thumb:";
			else
				toUseTextMC.getChildByName<TextField>("txt").text = "To use this combo press:";
		}
		else
		{
			unlockComboNameTextMC.getChildByName<TextField>("txt").text = "You have unlocked a power attack!";
			toUseTextMC.getChildByName<TextField>("txt").text = "To use this power attack press:";
		}

		// MoreCombosPlay stays visible only for index 4.
		if (attackIndex != 4)
			GameObject.Find("MoreCombosPlay").SetActiveRecursively(false);

		thumbObj.SetActiveRecursively(false);

		if (playerObj == null)
			Debug.LogError("ERROR: null player");

		keepShowingUsagiAnimCheck = true;
		StartCoroutine("UsagiComboAnimPlayer", attackIndex);

		GameObject light = null;
		GameObject heavy = null;

		if (attackIndex >= 10)
		{
			// Power attacks show no light or heavy icons.
			for (int i = 1; i <= 3; i++)
			{
				light = GameObject.Find("Light_0" + i);
				heavy = GameObject.Find("Heavy_0" + i);
				light.SetActiveRecursively(false);
				heavy.SetActiveRecursively(false);
			}

			// Frame 100 on the meter button.
			powerMeterButton.GetComponent<MovieClipBehaviour>().movieClip.gotoAndStop(100);
		}
		else
		{
			powerMeterButton.SetActiveRecursively(false);
			for (int i = 1; i <= 3; i++)
			{
				light = GameObject.Find("Light_0" + i);
				heavy = GameObject.Find("Heavy_0" + i);

				// Slot value 0 keeps the light icon, 1 the heavy icon, 2 the thumb and -1 neither.
				// Example: CHOP_THRUST_HACK (6) shows heavy, light, heavy.
				int itemIndex = items[attackIndex][i - 1]; // minus 1 for loop starting at 1!
				if (itemIndex == -1) // empty slot
				{
					light.SetActiveRecursively(false);
					heavy.SetActiveRecursively(false);
				}
				else if (itemIndex == 0) // lightAttack
					heavy.SetActiveRecursively(false);
				else if (itemIndex == 1) // heavyAttack
					light.SetActiveRecursively(false);
				else if (itemIndex == 2) // BowAttack
				{
					light.SetActiveRecursively(false);
					heavy.SetActiveRecursively(false);
					thumbObj.SetActiveRecursively(true);
				}
			}
		}
	}

	/// <summary>
	/// Routes input each frame: intro mode goes to HandleIntroHackInput; otherwise nothing happens
	/// while a press animation runs or ignoreUIInput is set, and the buttonDown latch starts
	/// HandleButtonClick once per press.
	/// </summary>
	public void Update()
	{
		if (isWaitingDuringControlsIntroHack == true)
		{
			// A new coroutine starts every frame; it exits at once while waitForButtonClick is set
			// or no mouse button is pressed.
			StartCoroutine(HandleIntroHackInput());
			return;
		}

		if (waitForButtonClick == true)
			return;

		if (ignoreUIInput) return;

		// Stick input counts once it passes 0.1 in either direction. Mouse button 6, any key or
		// the stick starts click handling, once until buttonDown is cleared below.
		if (!buttonDown && (MogaInput.GetMouseButtonDown(6) ||
			MogaInput.anyKeyDown ||
			MogaInput.GetAxis("Horizontal") < -0.1f ||
			MogaInput.GetAxis("Horizontal") > 0.1f ||
			MogaInput.GetAxis("Vertical") < -0.1f ||
			MogaInput.GetAxis("Vertical") > 0.1f))
		{
			// Set before starting the handler so the next frame does not start another.
			buttonDown = true;
			StartCoroutine(HandleButtonClick());
		}
		else if (!MogaInput.GetKey("left") &&
				 !MogaInput.GetKey("right") &&
				 !MogaInput.GetKey("up") &&
				 !MogaInput.GetKey("down") &&
				 !(MogaInput.GetAxis("Horizontal") >= 0.1f) &&
				 !(MogaInput.GetAxis("Horizontal") <= -0.1f) &&
				 !(MogaInput.GetAxis("Vertical") <= -0.1f) &&
				 !(MogaInput.GetAxis("Vertical") >= 0.1f))
		{
			// The latch clears only with every arrow key up and both axes inside ±0.1.
			buttonDown = false;
		}
	}

	/// <summary>
	/// Stores the attack number as CurrentPowerAttack, applies it to the player's PlayerAttack and
	/// returns to MAIN_PAUSE.
	/// </summary>
	public void SelectPowerAttack(string buttonName)
	{
		int newPowerAttack = buttonName[4];	// digit after "PAB_"
		// 48 is the code of '0', so the character '3' (51) becomes 3.
		newPowerAttack -= 48;

		StorageManager.Set("CurrentPowerAttack", newPowerAttack);

		PlayerAttack playerAttack = GameObject.FindWithTag("Player").GetComponent<PlayerAttack>();
		playerAttack.SetCurrentPowerAttack(newPowerAttack);

		StartCoroutine(SwitchToUIScreen(eUIScreens.MAIN_PAUSE));
	}

	/// <summary>
	/// Switches to POWER_ATTACK_SELECT, then dims and disables locked PAB buttons and packs
	/// unlocked ones into powerAttackOptions. Example: with attacks 1 and 3 unlocked, options
	/// become 0, 2, -1, -1, the pointer starts at entry 0 and maxScreenPointerIndex ends at 1.
	/// </summary>
	public void InitPowerAttackSelectScreen()
	{
		Debug.Log("INIT POWER ATTACK SELECT SCREEN!");

		maxScreenPointerIndex = 0;
		curPointerIndex = 0;
		curPowerAttackIndex = 0;

		int i;
		for (i = 0; i < 4; i++)
			powerAttackOptions[i] = -1;	// indicates empty slot

		// SwitchToUIScreen completes within this call, so the PAB buttons are active and findable
		// below.
		StartCoroutine(SwitchToUIScreen(eUIScreens.POWER_ATTACK_SELECT));
		ResetUIScreenButtons(eUIScreens.POWER_ATTACK_SELECT);

		GameObject powerAttackButton;
		MovieClipBehaviour pamcb;

		for (i = 1; i <= 4; i++)
		{
			powerAttackButton = GameObject.Find("PAB_" + i);
			pamcb = powerAttackButton.GetComponent<MovieClipBehaviour>();
			if (Mastery.IsComboUnlocked("powerattack" + i) == 0)
			{
				pamcb.movieClip.alpha = 0.5f;
				powerAttackButton.GetComponent<BoxCollider>().enabled = false;
			}
			else
			{
				pamcb.movieClip.alpha = 1.0f;
				powerAttackButton.GetComponent<BoxCollider>().enabled = true;

				powerAttackOptions[maxScreenPointerIndex] = i - 1;
				maxScreenPointerIndex++;
			}
		}

		// The pointer starts on the first unlocked attack's slot.
		curPointerIndex = System.Convert.ToInt32(powerAttackOptions[0]);
		SetPointerPos(selectPowerAttackScreenCoords, selectPowerAttackScreenScales, selectPowerAttackScreenPointerIndex);
		maxScreenPointerIndex--;	// do this for convenience when dealing with maxScreenIndex - 1 => goes out of bounds

		Debug.Log
		(
			"power attack select curPointerIndex:" + curPointerIndex +
			", maxScreenPointerIndex: " + maxScreenPointerIndex
		);

		for (int j = 0; j < 4; j++)
			Debug.Log(j + ": " + powerAttackOptions[j]);

	}

	/// <summary>
	/// Victory variant that saves nothing: writes ryo and the player's current score, pauses into
	/// VICTORY and shows Next Mastery with value 0.
	/// </summary>
	public void ShowLevel99VictoryScreen()
	{
		const bool ON = true;

		ryoVictoryTotalUITextMC.getChildByName<TextField>("txt").text = _MCP.GetRyoAmount().ToString();

		GameObject playerObj = GameObject.FindWithTag("Player");

		PlayerAttack atkScript = playerObj.GetComponent<PlayerAttack>();
		int score = atkScript.GetCurrentScore();
		totalScoreUITextMC.getChildByName<TextField>("txt").text = score.ToString();

		HandlePause(ON, eUIScreens.VICTORY);
		ignoreUIInput = false;

		GameObject nextMasteryText = GameObject.Find("NextMasteryText");
		GameObject nextMasteryValue = GameObject.Find("NextMasteryValue");
		Vector3 pos = nextMasteryText.transform.position;
		pos.x = -5.31f;
		nextMasteryText.transform.position = pos;
		nextMasteryText.GetComponent<MovieClipBehaviour>().movieClip.getChildByName<TextField>("txt").text = "Next Mastery:";
		nextMasteryValue.GetComponent<MovieClipBehaviour>().movieClip.getChildByName<TextField>("txt").text = "0";
	}

	/// <summary>
	/// Victory flow in two passes. With numUnlocksToShow at -1 it saves a higher score, records
	/// mastery and, if combos were unlocked, shows the last one's popup and exits; the unlock click
	/// handler calls back in after the final popup. Otherwise it pauses into VICTORY and fills ryo,
	/// score, next mastery and the three medals.
	/// </summary>
	public IEnumerator ShowVictoryScreen()
	{
		const bool ON = true;
		const bool OFF = false;

		while (uiScreens == null)
			yield return new WaitForEndOfFrame();

		if (bossHealth != null)
			bossHealth.active = OFF;
		int level;
		// The level number comes from the scene name: Level 12 gives Substring(6) = 12, and Level
		// 3-5 has its hyphen at 7, giving Substring(6, 1) = 3. Names must start with Level and a
		// space.
		int hyphenIndex = Application.loadedLevelName.IndexOf("-");
		if (hyphenIndex == -1)
			// "Level 99"
			level = int.Parse(Application.loadedLevelName.Substring(6));
		else
			// "Level 99-9"
			level = int.Parse(Application.loadedLevelName.Substring(6, hyphenIndex - 6));

		GameObject playerObj = GameObject.FindWithTag("Player");
		PlayerAttack atkScript = playerObj.GetComponent<PlayerAttack>();

		// == -1 makes sure we package this stuff after all new attacks are shown
		if (numUnlocksToShow == -1)
		{
			// Scores are stored under MCP's scene name for the zero-based level index.
			string levelKey = "Score" + _MCP.GetLevelSceneName(level - 1);
			int currScore = System.Convert.ToInt32(StorageManager.Get(levelKey, 0));
			int newScore = atkScript.GetCurrentScore();
			if (newScore > currScore)
				StorageManager.Set(levelKey, newScore);

			levelScore = newScore;

			newComboList.Clear();

			// save mastery to session and as return val for UniSWF
			newComboList = Mastery.GetNewCombos(Mastery.Set(level, newScore));

			// With no new combos the count becomes 0 and the victory screen is drawn in this same
			// call.
			numUnlocksToShow = newComboList.length;
			if (numUnlocksToShow > 0)
				ShowInGamePowerAttackPopup(newComboList[numUnlocksToShow - 1].ToString());

			if (numUnlocksToShow > 0)
				yield break;
		}

		// continue with victory screen...
		HandlePause(ON, eUIScreens.VICTORY);
		ignoreUIInput = false;

		curPointerIndex = 0;
		maxScreenPointerIndex = 1;
		SetPointerPos(victoryScreenCoords, victoryScreenScales, victoryScreenPointerIndex);

		if (level == 1)
			_MCP.IncrementMaxLevelOpened();

		// reset mansion data if we win the last mansion level
		if (Application.loadedLevelName.Contains("Level 3-5"))
			_MCP.ResetMansionData();

		if (Application.loadedLevelName.Contains("Level 12-1") && _MCP.HaveAllShintai())
			_MCP.ResetShintaiData();

		ryoVictoryTotalUITextMC.getChildByName<TextField>("txt").text = _MCP.GetRyoAmount().ToString();
		totalScoreUITextMC.getChildByName<TextField>("txt").text = levelScore.ToString();
		levelScore = -1;

		GameObject nextMasteryText = GameObject.Find("NextMasteryText");
		GameObject nextMasteryValue = GameObject.Find("NextMasteryValue");

		int mastery = Mastery.Get(level);

		// Mastery values outside 0 to 3 are logged and treated as 1.
		if (mastery < 0 || mastery > 3)
		{
			Debug.LogWarning("WARNING: invalid mastery: " + mastery + ", in level: " + level);
			mastery = 1;
		}

		Vector3 pos;
		// At mastery 3 the next-mastery value is hidden; otherwise it shows the threshold for the
		// next mastery times 1000.
		if (mastery == 3)
		{
			pos = nextMasteryText.transform.position;
			pos.x = -5.06f;
			nextMasteryText.transform.position = pos;
			nextMasteryText.GetComponent<MovieClipBehaviour>().movieClip.getChildByName<TextField>("txt").text = "Mastery Complete";

			nextMasteryValue.SetActiveRecursively(false);
		}
		else
		{
			pos = nextMasteryText.transform.position;
			pos.x = -5.31f;
			nextMasteryText.transform.position = pos;
			nextMasteryText.GetComponent<MovieClipBehaviour>().movieClip.getChildByName<TextField>("txt").text = "Next Mastery:";
			nextMasteryValue.GetComponent<MovieClipBehaviour>().movieClip.getChildByName<TextField>("txt").text =
				(Mastery.GetMasteryLevelValue(level - 1, mastery) * 1000).ToString();
		}

		GameObject masteryMedal;
		int masteryFrame;
		int i;
		// Medal i shows frame 1 when mastery is at least i and frame 2 otherwise; mastery 2 lights
		// medals 1 and 2.
		for (i = 1; i <= 3; i++)
		{
			masteryMedal = GameObject.Find("Mastery_0" + i);
			if (mastery < i)
				masteryFrame = 2;
			else
				masteryFrame = 1;

			masteryMedal.GetComponent<MovieClipBehaviour>().movieClip.gotoAndStop(masteryFrame);
		}
	}

	/// <summary>
	/// Pauses into DEFEAT, puts the pointer on entry 0 of three and shows the current ryo total.
	/// </summary>
	public IEnumerator ShowDefeatScreen()
	{
		while (uiScreens == null)
			yield return new WaitForEndOfFrame();

		HandlePause(true, eUIScreens.DEFEAT);

		curPointerIndex = 0;
		maxScreenPointerIndex = 2;
		SetPointerPos(defeatScreenCoords, defeatScreenScales, defeatScreenPointerIndex);

		Debug.Log("DEFEAT SCREEEN: " + _MCP.GetRyoAmount().ToString());
		ryoDefeatTotalUITextMC.getChildByName<TextField>("txt").text = _MCP.GetRyoAmount().ToString();
	}

	// assume that this will always be called after its been checked against
	// existing enums, etc. on MCP.cs side...
	public void ShowInGamePowerAttackPopup(string attackName)
	{
		// Linear search of powerAttackAnimNames: overheadChop gives index 4 and powerattack2 gives
		// 12. An unknown name logs a warning and shows nothing.
		int i;
		for (i = 0; i < powerAttackAnimNames.length; i++)
		{
			if ((string)powerAttackAnimNames[i] == attackName)
			{
				ShowInGamePowerAttackPopup(i);
				return;
			}
		}

		Debug.LogWarning("No combo named " + attackName + " is defined");
	}
}
