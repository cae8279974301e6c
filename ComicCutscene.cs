/*
 * Plays a frame-by-frame comic in step with a music track and lets the player replay it or move
 * on, using on-screen buttons, mouse clicks or gamepad input. Start mutes the MCP music after
 * remembering its volume, resets the clips and buttons, and fades in from the overlay. It then
 * sets comicPlaying, after which Update advances the comic and text clips together at 30 frames
 * per second. Update also shows the during-playback buttons on a click, fades them out after five
 * seconds, and moves a pointer between the two buttons of the visible set. Selections go to
 * HandleReplay, StartGame or FadeOutAndLoad; waitForButtonClickAnim blocks input while a click
 * animation or the final fade runs.
 */
using System.Collections;
using UnityEngine;
using pumpkin.display;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class ComicCutscene : MonoBehaviour
{
	/// <summary>
	/// Holds this object's MovieClipBehaviour first and is then reassigned to comicText's in Start;
	/// afterwards only mc and mcText are used.
	/// </summary>
	private MovieClipBehaviour mcb;
	private MovieClip mc;
	private MovieClip mcText;

	public AudioSource musicTrack = null;
	public GameObject fade = null;
	public GameObject duringButtons = null;
	private float duringButtonsCurTime = 0.0f;
	public GameObject endButtons = null;
	public GameObject comicText = null;
	private bool comicPlaying = false;
	/// <summary>
	/// MCP music volume read in Start before muting; HandleFade ramps the volume back up to this
	/// value.
	/// </summary>
	private float musicVol;
	public GUIText dbgText = null;

	private MogaInput mogaInput = null;

	private float updateInterval = 0.5f;
	private float accum = 0;
	private int frames = 0;
	private float totalTime = 0;
	private int numFrames = 0;
	/// <summary>
	/// Index of the frame shown by both mc and mcText, which always move together; Update compares
	/// it with numFrames.
	/// </summary>
	private int curFrame = 0;
	private float t = 0;
	private float secondsPerFrame = 0;
	/// <summary>
	/// Time gathered since the last frame step, drained in steps of secondsPerFrame by Update.
	/// </summary>
	private float curFrameTime = 0;

	private GameObject pointer = null;
	public GameObject squarePointer = null;
	public GameObject circlePointer = null;
	/// <summary>
	/// Pointer x,y over the two during-playback buttons: index 0 is the skip button (square
	/// pointer), index 1 is the replay button (circle pointer).
	/// </summary>
	private Array duringScreenCoords = new Array(
		new Vector2(60.6f, -68.9f),
		new Vector2(-118.5f, -63.0f)
	);
	/// <summary>
	/// Pointer scales matching duringScreenCoords index by index.
	/// </summary>
	private Array duringScreenScales = new Array(
		new Vector3(17.4f, 15.0f, 1.0f),
		new Vector3(28.7f, 27.5f, 1.0f)
	);
	/// <summary>
	/// Pointer x,y over the two end buttons, both marked with the circle pointer: index 0 loads the
	/// next level, index 1 replays.
	/// </summary>
	private Array endScreenCoords = new Array(
		new Vector2(11.19f, 19.3f),
		new Vector2(-52.1f, 19.3f)
	);
	private Array endScreenScales = new Array(
		new Vector3(28.7f, 27.5f, 1.0f),
		new Vector3(28.7f, 27.5f, 1.0f)
	);
	/// <summary>
	/// Always 0 or 1; it is toggled with 1 - curPointerIndex.
	/// </summary>
	private int curPointerIndex = 0;
	/// <summary>
	/// Set whenever the pointer moves and cleared only once every arrow key and both axes are back
	/// inside ±0.1, so one push moves the pointer once.
	/// </summary>
	private bool buttonDown = false;

	/// <summary>
	/// Seconds each HandleFade takes.
	/// </summary>
	public float fadeTime = 2.0f;

	/// <summary>
	/// While true, Update still advances the comic but ignores all input.
	/// </summary>
	private bool waitForButtonClickAnim = false;

	public virtual void Awake()
	{
	}

	public virtual IEnumerator Start()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			// On Android devices whose model contains one of these codes, the comic is scaled to
			// 31.3, and for level names containing "1" or "3" it is moved to a fixed position.
			if (
				SystemInfo.deviceModel.Contains("KFTT") 	||
				SystemInfo.deviceModel.Contains("KFJWI") 	||
				SystemInfo.deviceModel.Contains("KFJWA")
			)
			{
				Vector3 scale = transform.localScale;
				scale.x = 31.3f;
				scale.y = 31.3f;
				transform.localScale = scale;

				if (Application.loadedLevelName.Contains("1"))
				{
					Vector3 pos = transform.position;
					pos.x = -159.9f;
					pos.y = 120.0f;
					transform.position = pos;
				}
				else if (Application.loadedLevelName.Contains("3"))
				{
					Vector3 pos = transform.position;
					pos.x = 160.0f;
					pos.y = -120.0f;
					transform.position = pos;
				}
			}
		}

		// The music volume is read before it is set to 0, so the fade-out can restore it.
		GameObject go = GameObject.FindGameObjectWithTag("MCP");
		if(go != null)
		{
			musicVol = (go.GetComponent(typeof(MCP)) as MCP).GetMusicVolume();
			(go.GetComponent(typeof(MCP)) as MCP).SetMusicVolume(0);
			mogaInput = go.GetComponent(typeof(MogaInput)) as MogaInput;
		}


		mcb = GetComponent(typeof(MovieClipBehaviour)) as MovieClipBehaviour;
		mc = mcb.movieClip;
		numFrames = mc.getTotalFrames();
		// Runs EndMovieCallback when the clip reaches its last frame index.
		mc.addFrameScript(numFrames, EndMovieCallback);
		mc.gotoAndStop(0);

		mcb = comicText.GetComponent(typeof(MovieClipBehaviour)) as MovieClipBehaviour;
		mcText = mcb.movieClip;
		mcText.gotoAndStop(0);

		// Both button sets are reset to frame 0 before being hidden.
		Array buttons = new Array(endButtons.GetComponentsInChildren(typeof(MovieClipBehaviour)));
		buttons = buttons.Concat(duringButtons.GetComponentsInChildren(typeof(MovieClipBehaviour)));
		foreach(MovieClipBehaviour nextButton in buttons)
		{
			nextButton.movieClip.gotoAndStop(0);
		}
		
		endButtons.SetActiveRecursively(false);
		duringButtons.SetActiveRecursively(false);

		circlePointer.SetActive(false);
		squarePointer.SetActive(false);
		
		comicPlaying = false;

		if(musicTrack != null)
		{
			// Play then Pause with time 0 leaves the track paused at its start, so the Play after
			// the fade begins at 0 in step with frame 0.
			musicTrack.Play();
			musicTrack.Pause();
			musicTrack.time = 0;
		}

		// pointer must be set before HandleFade, which calls pointer.SetActive(false).
		pointer = squarePointer;
		// Waits for the overlay to go from opaque to clear over fadeTime before the comic starts.
		yield return StartCoroutine(HandleFade(1, 0, false));

		// The body runs once: it resets the frame and timing state, starts the music, and finally
		// sets comicPlaying so Update begins stepping frames.
		do
		{
			curFrame = 0;
			mc.gotoAndStop(curFrame);
			mcText.gotoAndStop(curFrame);
			t = 0;
			curFrameTime = 0;
			if(musicTrack != null)
				musicTrack.Play();
			totalTime = 0;
			
			waitForButtonClickAnim = false;
			
			comicPlaying = true;
		}while(false);
	}

	public virtual void UpdatePointer()
	{
	}

	public virtual void Update()
	{
		float input_H = MogaInput.GetAxis("Horizontal");
		float input_V = -MogaInput.GetAxis("Vertical");
		
		// Once curFrame reaches numFrames, HandleEndComic is started every frame; in this class it
		// returns at once.
		if(curFrame >= numFrames)
		{
			StartCoroutine(HandleEndComic());
		}
		
		if(comicPlaying)
		{
			// Example: a 0.1 s frame adds 0.1 to curFrameTime, and the loop then steps three
			// frames at about 0.0333 s each.
			secondsPerFrame = 0.033333335f; //1 / 30fps
			curFrameTime += Time.deltaTime;
			while(curFrameTime >= secondsPerFrame)
			{
				// Subtracting the step instead of zeroing it carries the leftover time over, so
				// the comic keeps pace with the music, even across a long hitch.
				curFrameTime -= secondsPerFrame;
				curFrame++;
				mc.gotoAndStop(curFrame);
				mcText.gotoAndStop(curFrame);
			}
		}
		
		if(waitForButtonClickAnim)
			return;
		
		if(!buttonDown)
		{
			// The "p" key and joystick button 11 act as the comic button.
			bool comicButtonClick = MogaInput.GetKeyDown("p") || MogaInput.GetKeyDown(KeyCode.JoystickButton11);
			if(MogaInput.GetMouseButtonDown(0) || comicButtonClick)
			{
				Debug.Log("<MOGA> I want to bring up the buttons now");
				// The first click during playback shows the hidden buttons with the pointer on
				// skip. It restores full alpha after any earlier fade-out and restarts the
				// five-second timer; the return skips the rest of Update.
				if(comicPlaying && !duringButtons.active)
				{
					
					duringButtons.SetActiveRecursively(true);
					curPointerIndex = 0;
					SetDuringPointer();
					foreach(Transform t in duringButtons.transform)
					{
						MovieClipBehaviour mcPart = t.gameObject.GetComponent(typeof(MovieClipBehaviour)) as MovieClipBehaviour;
						if(mcPart != null)
							mcPart.movieClip.alpha = 1.0f;
					}
					duringButtonsCurTime = 0.0f;
					return;
				}
				else
				{
					// Otherwise a ray from the mouse position picks a collider whose name contains
					// Replay or Skip, acting only if its object is active.
					RaycastHit hit;
					Ray ray = Camera.main.ScreenPointToRay(MogaInput.mousePosition);
					if (Physics.Raycast(ray, out hit, Mathf.Infinity))
					{
						Debug.Log("a");
						if(hit.collider.name.Contains("Replay"))
						{
							if(hit.collider.gameObject.active)
								StartCoroutine(HandleReplay(hit.collider.gameObject));
						}
						else if(hit.collider.name.Contains("Skip"))
						{
							if(hit.collider.gameObject.active)
								StartCoroutine(StartGame(hit.collider.gameObject));
						}
					}
				}
			
				// The comic button with either set showing fades out and loads at once, without
				// the click animation.
				if(comicButtonClick)
				{
					if(duringButtons.active || endButtons.active)
					{
						Debug.Log("b");
						StartCoroutine(FadeOutAndLoad());
					}
				}
			}
			else if(duringButtons.active)
			{
				if(MogaInput.GetKeyDown(KeyCode.LeftArrow) || MogaInput.GetKeyDown(KeyCode.RightArrow) || input_H > 0.1f || input_H < -0.1f)
				{
					// Any left or right press swaps between the two buttons; SetDuringPointer sets
					// buttonDown, so a held stick swaps only once.
					curPointerIndex = 1 - curPointerIndex;
					SetDuringPointer();
				}
				else if(MogaInput.GetKeyDown(KeyCode.Space) || MogaInput.GetKeyDown(KeyCode.JoystickButton0))
				{
					// During playback, index 0 plays the click animation on SkipButtonDuring
					// before loading, and index 1 replays.
					if(curPointerIndex == 0)
					{
						StartCoroutine(StartGame(GameObject.Find("SkipButtonDuring")));
					}
					else
					{
						StartCoroutine(HandleReplay(GameObject.Find("ReplayButtonDuring")));
					}
				}
			}
			else if(endButtons.active)
			{
				if(MogaInput.GetKeyDown(KeyCode.LeftArrow) || MogaInput.GetKeyDown(KeyCode.RightArrow) ||
					input_H > 0.1f || input_H < -0.1f)
				{
					curPointerIndex = 1 - curPointerIndex;
					SetEndPointer();
				}
				else if(MogaInput.GetKeyDown(KeyCode.Space) || MogaInput.GetKeyDown(KeyCode.JoystickButton0))
				{
					// On the end set, index 0 fades out and loads directly, and index 1 replays.
					if(curPointerIndex == 0)
					{
						StartCoroutine(FadeOutAndLoad());
					}
					else
					{
						StartCoroutine(HandleReplay(GameObject.Find("ReplayButtonEnd")));
					}
				}
			}
		}
		else //button down so check to see when it is up
		{
			// Release also requires the up and down keys and the vertical axis to be inside the
			// ±0.1 dead zone.
			if(!MogaInput.GetKey(KeyCode.LeftArrow) && !MogaInput.GetKey(KeyCode.RightArrow) &&
				!MogaInput.GetKey(KeyCode.UpArrow) && !MogaInput.GetKey(KeyCode.DownArrow) &&
				!(input_H >= 0.1f) && !(input_H <= -0.1f) &&
				!(input_V <= -0.1f) && !(input_V >= 0.1f))
			{
				buttonDown = false;
			}
		}
		
		if(duringButtons.active == true)
		{
			// Time stops gathering at 5, so the fade-out coroutine starts only once per showing;
			// showing the buttons again resets the time to 0.
			if(duringButtonsCurTime < 5)
			{
				duringButtonsCurTime += Time.deltaTime;
				
				if(duringButtonsCurTime >= 5)
				{
					StartCoroutine(HandleFadeOutDuringButtons());
				}
			}
		}
	}

	/// <summary>
	/// Sets the wait flag so no input acts during the fade. It fades the overlay to opaque while
	/// raising the music back to musicVol, clears the clip context cache, and loads FrontEnd after
	/// Comic_05 or Comic_07 and Loading otherwise.
	/// </summary>
	public virtual IEnumerator FadeOutAndLoad()
	{
		waitForButtonClickAnim = true;
		yield return StartCoroutine(HandleFade(0, 1, true));
		
		pumpkin.swf.MovieClipPlayer.clearContextCache();
		pumpkin.swf.MovieClipPlayer.clearContextCache();
		
		if(Application.loadedLevelName.Equals("Comic_05") || Application.loadedLevelName.Equals("Comic_07"))
			Application.LoadLevel("FrontEnd");
		else
			Application.LoadLevel("Loading");
	}

	public virtual IEnumerator HandleEndComic()
	{
		yield break;
	}

	/// <summary>
	/// Frame script registered in Start for the clip's last frame.
	/// </summary>
	public virtual void EndMovieCallback(pumpkin.events.CEvent arg)
	{
		//call end comic screen
		StartCoroutine(HandleEndComic());
	}

	/// <summary>
	/// Hides both pointers, shows the square one for index 0 or the circle one for index 1, and
	/// moves it to its coordinates and scale while keeping its z.
	/// </summary>
	public virtual void SetDuringPointer()
	{
		squarePointer.SetActive(false);
		circlePointer.SetActive(false);
		
		if(curPointerIndex == 0)
			pointer = squarePointer;
		else if(curPointerIndex == 1)
			pointer = circlePointer;
		
		pointer.SetActive(true);
		Vector2 coords = (Vector2)duringScreenCoords[curPointerIndex];
		Vector3 pos = pointer.transform.position;
		pos.x = coords.x;
		pos.y = coords.y;
		pointer.transform.position = pos;
		pointer.transform.localScale = (Vector3)duringScreenScales[curPointerIndex];
		buttonDown = true;
	}

	/// <summary>
	/// Same as SetDuringPointer, but the circle pointer marks both end buttons.
	/// </summary>
	public virtual void SetEndPointer()
	{
		squarePointer.SetActive(false);
		circlePointer.SetActive(true);
		
		pointer = circlePointer;
		
		pointer.SetActive(true);
		Vector2 coords = (Vector2)endScreenCoords[curPointerIndex];
		Vector3 pos = pointer.transform.position;
		pos.x = coords.x;
		pos.y = coords.y;
		pointer.transform.position = pos;
		pointer.transform.localScale = (Vector3)endScreenScales[curPointerIndex];
		buttonDown = true;
	}

	/// <summary>
	/// Lowers the alpha of each child clip by the elapsed time, reaching 0 after about one second,
	/// then hides the set. At 60 fps this takes about 60 frames.
	/// </summary>
	public virtual IEnumerator HandleFadeOutDuringButtons()
	{
		float lerpVal = 0.0f;
		pointer.SetActive(false);
		while(lerpVal < 1.0f)
		{
			lerpVal += Time.deltaTime;
			
			foreach(Transform child in duringButtons.transform)
			{
				MovieClipBehaviour buttonMCB = child.gameObject.GetComponent(typeof(MovieClipBehaviour)) as MovieClipBehaviour;
				if(buttonMCB != null)
				{
					buttonMCB.movieClip.alpha = 1.0f - lerpVal;
				}
			}
			yield return new WaitForEndOfFrame();
		}
		
		duringButtons.SetActiveRecursively(false);
	}

	/// <summary>
	/// Lerps the overlay's GUITexture alpha over fadeTime. With fadeMusicUp, it sets the volume to
	/// the same fraction of musicVol, then exactly musicVol at the end. Example: with fadeTime 2,
	/// after 1 s the alpha is halfway and the volume is half.
	/// </summary>
	public virtual IEnumerator HandleFade(float from, float to, bool fadeMusicUp)
	{
		fade.active = true;
		GUITexture guit = fade.GetComponent(typeof(GUITexture)) as GUITexture;
		MCP _mcp = GameObject.FindGameObjectWithTag("MCP").GetComponent(typeof(MCP)) as MCP;
		float lerpVal = 0.0f;
		pointer.SetActive(false);
		while(lerpVal < fadeTime)
		{
			lerpVal += Time.deltaTime;
			
			float alpha = Mathf.Lerp(from, to, lerpVal / fadeTime);
			Color guic = guit.color;
			guic.a = alpha;
			guit.color = guic;
			
			if(fadeMusicUp)
				_mcp.SetMusicVolume((lerpVal / fadeTime)* musicVol);
				
			yield return new WaitForEndOfFrame();
		}
		
		if(fadeMusicUp)
			_mcp.SetMusicVolume(musicVol);
	}
		
	/// <summary>
	/// Shows frame 2 for 0.1 s, then frame 1 for 0.05 s, blocking input throughout.
	/// </summary>
	public virtual IEnumerator HandleButtonClickAnim(MovieClip mc)
	{
		waitForButtonClickAnim = true;
		mc.gotoAndStop(2); //down frame
		yield return new WaitForSeconds(0.1f);
		mc.gotoAndStop(1); //up frame
		yield return new WaitForSeconds(0.05f);
		waitForButtonClickAnim = false;
	}

	/// <summary>
	/// comicPlaying stays true, so Update resumes stepping from frame 0.
	/// </summary>
	public virtual IEnumerator HandleReplay(GameObject button)
	{
		MovieClipBehaviour buttonMCB = button.GetComponent(typeof(MovieClipBehaviour)) as MovieClipBehaviour;
		yield return StartCoroutine(HandleButtonClickAnim(buttonMCB.movieClip));
		
		GameObject go = GameObject.FindGameObjectWithTag("MCP");
		// The comic starts again from its first frame with its music, and the buttons go away.
		curFrame = 0;
		curFrameTime = 0;
		mc.gotoAndStop(curFrame);
		mcText.gotoAndStop(curFrame);
		if(musicTrack != null)
		{
			musicTrack.time = 0;
			musicTrack.Play();
		}
		duringButtons.SetActiveRecursively(false);
		endButtons.SetActiveRecursively(false);
		pointer.SetActive(false);
	}

	/// <summary>
	/// Plays the click animation, then FadeOutAndLoad, which sets the wait flag again for the fade.
	/// </summary>
	public virtual IEnumerator StartGame(GameObject button)
	{
		MovieClipBehaviour buttonMCB = button.GetComponent(typeof(MovieClipBehaviour)) as MovieClipBehaviour;
		yield return StartCoroutine(HandleButtonClickAnim(buttonMCB.movieClip));
		
		GameObject go = GameObject.FindGameObjectWithTag("MCP");
		
		StartCoroutine(FadeOutAndLoad());
	}
}
