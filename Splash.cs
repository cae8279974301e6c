/*
 * Runs the title screen: Start picks the normal or widescreen button set, caches the movie clips
 * of the buttons and hides the extras submenu. Update raycasts taps against button colliders and
 * starts coroutines that show a pressed frame, wait a tenth of a second, then swap what is
 * visible. The enter-code path opens a touch keyboard, mirrors its text each frame, and on close
 * compares the lowercased text against fixed codes that write progress values through
 * StorageManager or PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using pumpkin.display;

[System.Serializable]
public class Splash : MonoBehaviour	
{
	/// <summary>
	/// Set true when Play is pressed. Taps are still raycast before the check in Update; only the
	/// keyboard handling after it stops.
	/// </summary>
	public bool ignoreInput = false;
	
	private string VALID_CODE = "usagimfa";
	public GUIText dbgText = null;
	public GUIText dbgText2 = null;
	
	public int lastButton = 0;
	public KeyCode lastKeyCode = 0;
	public int bleh = 0;
	
	private GameObject playButton;
	private MovieClip playButtonMC;
	
	private GameObject extrasButton;
	private MovieClip extrasButtonMC;
	
	private GameObject extrasSubmenu;
	
	private GameObject enterCodeButton;
	private MovieClip enterCodeButtonMC;
	
	private GameObject textField;
	private GameObject textFieldText;
	private MovieClip textFieldTextMC;
	private MovieClip resultTextMC;
	
	private MovieClip extrasBackButtonMC;
	
	private GameObject enterEVRIVIKCodeHere;
	
	
	
	
	private TouchScreenKeyboard keyboard = null;
	
	/// <summary>
	/// Guards the Play and Extras hits, since the submenu sits over those buttons.
	/// </summary>
	public bool extrasMenuOn = false;
	
	
	
	private MogaInput mogaInput;
	
	/// <summary>
	/// GameObject.Find skips inactive objects, and each result here is used without a null check,
	/// so every named object must exist and be active when Start runs.
	/// </summary>
	public void Start () 
	{
		Debug.Log("********* NOT in GAME STICK");
		
		GameObject mcp =  GameObject.FindGameObjectWithTag("MCP");
		mogaInput = (MogaInput)mcp.GetComponent(typeof(MogaInput));		

		keyboard = null;
		extrasMenuOn = false;
		
		// Nothing sets this true, since the platform check has an empty body, so the else branch
		// always runs and the widescreen objects are hidden.
		bool isWidescreen = false;
		
		if(Application.platform == RuntimePlatform.IPhonePlayer && SystemInfo.deviceModel != "iPad")
		{
		}
		
		if(isWidescreen)
		{
			GameObject play = GameObject.Find("Play");
			play.SetActiveRecursively(false);
			
			GameObject splash = GameObject.Find("Splash");
			splash.SetActiveRecursively(false);
			
			GameObject versionText = GameObject.Find("VersionText");
			versionText.SetActiveRecursively(false);
			
			GameObject extras = GameObject.Find("Extras");
			extras.SetActiveRecursively(false);
			
			this.extrasButton = GameObject.Find("ExtrasWideScreen");
			this.playButton = GameObject.Find("PlayWideScreen");
		}		
		else
		{
			GameObject playWideScreen = GameObject.Find("PlayWideScreen");
			playWideScreen.SetActiveRecursively(false);
			
			GameObject splashWideScreen = GameObject.Find("SplashWideScreen");
			splashWideScreen.SetActiveRecursively(false);
			
			GameObject versionTextWideScreen = GameObject.Find("VersionTextWideScreen");
			versionTextWideScreen.SetActiveRecursively(false);
	
			GameObject extrasWideScreen = GameObject.Find("ExtrasWideScreen");
			extrasWideScreen.SetActiveRecursively(false);	
			
			this.extrasButton = GameObject.Find("Extras");
			this.playButton = GameObject.Find("Play");
		}

		
		MovieClipBehaviour clip = null;
		clip = (MovieClipBehaviour)this.playButton.GetComponent(typeof(MovieClipBehaviour));
		this.playButtonMC = clip.movieClip;
		// Frame 1 is the resting look; each press coroutine switches to frame 2 before acting.
		this.playButtonMC.gotoAndStop(1);
		
		clip = (MovieClipBehaviour)this.extrasButton.GetComponent(typeof(MovieClipBehaviour));
		this.extrasButtonMC = clip.movieClip;
		this.extrasButtonMC.gotoAndStop(1);		
		
		this.extrasSubmenu = GameObject.Find("ExtrasSubmenu");
		
		
		this.enterCodeButton = GameObject.Find("EnterCode");
		clip = (MovieClipBehaviour)this.enterCodeButton.GetComponent(typeof(MovieClipBehaviour));
		this.enterCodeButtonMC = clip.movieClip;
		
		this.enterEVRIVIKCodeHere = GameObject.Find("EnterEVRIVIK");
		
		this.textField = GameObject.Find("TextField");
		
		this.textFieldText = GameObject.Find("TextFieldText");
		clip = (MovieClipBehaviour)this.textFieldText.GetComponent(typeof(MovieClipBehaviour));
		this.textFieldTextMC = clip.movieClip;
		this.textFieldTextMC.getChildByName<pumpkin.text.TextField>("txt").text = string.Empty;
		
		clip = (MovieClipBehaviour)GameObject.Find("ResultText").GetComponent(typeof(MovieClipBehaviour));
		this.resultTextMC = clip.movieClip;
		
		
		clip = (MovieClipBehaviour)GameObject.Find("ExtrasBack").GetComponent(typeof(MovieClipBehaviour));
		this.extrasBackButtonMC = clip.movieClip;		
		
		
		// Hidden only after its children were looked up above, because Find cannot reach them once
		// they are inactive.
		this.extrasSubmenu.SetActiveRecursively(false);
		
		ignoreInput = false;	
		
		Application.targetFrameRate = 60;
		StorageManager.Set("CURRENT_BUILD", 126);
		
		
	}	
	
	/// <summary>
	/// Sets ignoreInput first so keyboard handling stops during the wait, then clears kill count,
	/// cutscene and level so play starts fresh.
	/// </summary>
	public IEnumerator LoadLevelWithButtonPress()
	{
		this.ignoreInput = true;
		
		this.playButtonMC.gotoAndStop(2);
		yield return new WaitForSeconds(0.1f);
		
		PlayerPrefs.SetInt("NumKills",0);
		PlayerPrefs.SetInt("CurrentCutscene",0);
		PlayerPrefs.SetString("CurrentLevel", string.Empty);
		
		StorageManager.Set("FreeAdExitCode", 1);
		
		Application.LoadLevel("Usagi Free Ad");
	}
	
	public void ShowKeyboard()
	{
		keyboard = TouchScreenKeyboard.Open("");
	}
	
	public void ShutOffKeyboard()
	{
		keyboard = null;
	}
	
	/// <summary>
	/// Clears the shown text before opening the keyboard; Update then copies the keyboard text into
	/// the field each frame.
	/// </summary>
	public IEnumerator InitTextField()
	{
		
		this.enterCodeButtonMC.gotoAndStop(2);
		yield return new WaitForSeconds(0.1f);
		
		this.enterCodeButton.SetActiveRecursively(true);
		this.textField.SetActiveRecursively(true);
		
		this.textFieldTextMC.getChildByName<pumpkin.text.TextField>("txt").text = string.Empty;
		
		this.ShowKeyboard();		//should wait for EnterCode Button to play out
	}
	
	/// <summary>
	/// extrasMenuOn is set before the wait, so a second tap on Extras during the tenth of a second
	/// is ignored.
	/// </summary>
	public IEnumerator InitExtrasMenu()
	{		
		this.extrasMenuOn = true;
		
		this.extrasButtonMC.gotoAndStop(2);
		yield return new WaitForSeconds(0.1f);		//wait for extras button to finish animating out

		this.extrasButton.SetActiveRecursively(false);
		this.extrasSubmenu.SetActiveRecursively(true);
	
		this.textField.SetActiveRecursively(false);
		this.enterCodeButtonMC.gotoAndStop(1);
		this.extrasBackButtonMC.gotoAndStop(1);
		
		// Clears the message left by the last code attempt.
		this.resultTextMC.getChildByName<pumpkin.text.TextField>("txt").text = string.Empty;
	}
	
	
	/// <summary>
	/// extrasMenuOn is cleared only after the wait, so Play and Extras stay blocked until the
	/// submenu is gone.
	/// </summary>
	public IEnumerator ShutOffExtrasMenu()
	{
		this.extrasBackButtonMC.gotoAndStop(2);
		yield return new WaitForSeconds(0.1f);
		
		this.extrasButton.SetActiveRecursively(true);
		this.extrasButtonMC.gotoAndStop(1);
		this.extrasSubmenu.SetActiveRecursively(false);
		
		this.extrasMenuOn = false;
	}
	
	public virtual void Update()
	{		
		// Both debug texts must be assigned in the inspector; they are blanked every frame.
		dbgText.text = "";
		dbgText2.text = "";
		RaycastHit hit = new RaycastHit();
		Ray ray = new Ray();
		
		// With the extras menu closed, this key press ends Update for the frame, so a tap in the
		// same frame is not handled.
		if(MogaInput.GetKeyDown(KeyCode.JoystickButton0) || MogaInput.GetKeyDown("space"))
		{			
			if(!this.extrasMenuOn) {return;}	//hack, b/c I dont' have ordering set
		}
		if(MogaInput.GetMouseButtonDown(6) || MogaInput.GetMouseButtonDown(0))
		{					
			ray = Camera.main.ScreenPointToRay(MogaInput.mousePosition);			
			
			if(Physics.Raycast(ray, out hit, Mathf.Infinity))
			{		
				// Contains also matches the widescreen names. ExtrasBack is tested with Equals
				// before the Contains("Extras") branch, because its name contains Extras too.
				if(hit.collider.name.Contains("Play") && !this.extrasMenuOn)	//need this because extras submenu overlaps
				{
					if(this.playButtonMC != null)
					{
						StartCoroutine(this.LoadLevelWithButtonPress());
					}
				}
				else if(hit.collider.name.Equals("ExtrasBack"))
				{
					StartCoroutine(this.ShutOffExtrasMenu ());
					
				}
				else if(hit.collider.name.Contains("Extras") && !this.extrasMenuOn)
				{
					StartCoroutine(this.InitExtrasMenu());
				}
				else if(hit.collider.name.Contains("EnterCode"))
				{					
					StartCoroutine(this.InitTextField());	//allows disappear animation to finish playing
				}
			}
		}
		
		if(this.ignoreInput) {return;}
		
		
		if(keyboard != null)
		{
			// Past 13 characters the field stops updating, so typing a 14th character leaves the
			// 13-character text on screen.
			if(keyboard.text.Length <= 13)	//hack to stop character display from getting too big
				this.textFieldTextMC.getChildByName<pumpkin.text.TextField>("txt").text = keyboard.text;
			// A code is read only once the keyboard is closed, done and no longer visible, so it
			// is read once per entry.
			if(keyboard.active == false && keyboard.done == true && !TouchScreenKeyboard.visible)
			{					
				string resultText = string.Empty;
				bool keepEnterCodeButtonShowing = true;
				
				// Text is lowercased first, so a code matches in any letter case.
				if(keyboard.text.ToLower() == "usagifriend" || keyboard.text.ToLower() == "usagi friend")
				{
					resultText = "KAM level unlocked\non map screen!";
					StorageManager.Set("EVRIVIKUnlocked", 1);
					
					//should animate this into toast
					this.enterEVRIVIKCodeHere.SetActiveRecursively(false);
					this.textField.SetActiveRecursively(false);
					this.textFieldText.SetActiveRecursively(false);
					this.enterEVRIVIKCodeHere.SetActiveRecursively(false);

					this.enterCodeButton.SetActiveRecursively(false);
					keepEnterCodeButtonShowing = false;
				}
				else if(keyboard.text.ToLower() == "healthgod")
				{
					resultText = "Invincibility";					
					StorageManager.Set("healthUpgradeLVL", 100);	//may not exist if player has never played before, so create it with max val
				}
				else if(keyboard.text.ToLower() == "fightgod")		
				{
					resultText = "Damage and armor";					
					StorageManager.Set("damageUpgradeLVL", 100);	//may not exist if player has never played before, so create it with max val
					StorageManager.Set("armorUpgradeLVL", 100);
				}
				else if(keyboard.text.ToLower() == "levelgod")			//unlock ALL/NEWEST levels
				{
					// This branch leaves resultText empty, so the result field is blanked.
					StorageManager.Set("maxLevelLoaded", 13); //should be unlocked
				}
				else if(keyboard.text.ToLower() == "combogod")			//unlock ALL/NEWEST COMBO MOVES
				{		
 					// Null slots in the combo list are skipped.
 					foreach(string combo in Mastery.combos)
					{
						if(combo != null)
						{
							Mastery.UnlockCombo(combo);
						}
					}
					//while the actual combos do not exist, these are necessary to fulfill the index in the UI so the bow shows up
					Mastery.UnlockCombo("spinJump");
					Mastery.UnlockCombo("powerattack1");	//tab to show the bow graphic
					
					//should open up bow
					StorageManager.Set("CurrentPowerAttack", 1);
					StorageManager.Set("HasBow", 1);
					
				}
				else if(keyboard.text.ToLower() == "resetall")
				{
					resultText = "Progress deleted";					
					PlayerPrefs.DeleteAll();
				}
				else
				{
					resultText = "Code not recognized";
				}
				
				this.resultTextMC.getChildByName<pumpkin.text.TextField>("txt").text = resultText;
				
				// Every outcome except the unlock code puts the enter-code button back in its
				// resting frame.
				if(keepEnterCodeButtonShowing)
				{
					this.enterCodeButton.SetActiveRecursively(true);
					this.enterCodeButtonMC.gotoAndStop(1);
				}
				// Clearing the reference stops this block from running again next frame.
				this.ShutOffKeyboard();
			}
			else if(!keyboard.active && !keyboard.done)
				keyboard.active = true;
		}
	}
	
	public virtual void Main () 
	{
	}
}
