/*
 * Sets up and runs a hub scene whose layout depends on the shintai that MCP reports. If all are
 * held, Start uses stage 2: it hides the first waves and the unkillable tree, restores the carried
 * score, enables the tree boss and starts cutscene 2. If only some are held, it uses stage -1: it
 * moves the player, hides every wave, idles the unkillable tree and shows arrows for missing
 * shintai through InitButtons. If none are held, it uses stage 1: it hides wave 2 and starts
 * cutscene 0. Once InitButtons sets checkInput, Update watches how close the player is to each
 * active arrow. FadeAndLoadLevel then fades out, saves the score to "xferScore" and loads the
 * matching level. HandleFade animates the shared fade texture's alpha.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class YokaiHub : MonoBehaviour
{
	private Transform player;

	private GameObject hubArrows;

	private bool checkInput;

	private GameObject fade;

	private MCP _MCP;

	private int stage;

	private AIFollow boss;

	private Vector3 childOffsetPos;

	private Vector3 usagiOffsetPos;

	private float dist;

	private Vector3 arrowOffsets;

	private Vector3 usagiOffsets;

	public YokaiHub()
	{
		// Anchor shifts applied to each arrow and to the player before the distance test in
		// Update.
		arrowOffsets = new Vector3(0.71f, 1f, 0f);
		usagiOffsets = new Vector3(0f, 1.16f, 0f);
	}

	public virtual bool HaveKilledTree()
	{
		GameObject usagi = GameObject.FindWithTag("Player");
		PlayerAttack playerAttack = (PlayerAttack)usagi.GetComponent(typeof(PlayerAttack));
		// True only in stage 2, and only when the player has at least one kill.
		bool hammerKilledTree = stage == 2;
		if (hammerKilledTree)
		{
			hammerKilledTree = playerAttack.num_kills > 0;
		}
		return hammerKilledTree;
	}

	public virtual System.Collections.IEnumerator Start()
	{
		GameObject obj = GameObject.FindGameObjectWithTag("MCP");
		if (obj != null)
		{
			_MCP = (MCP)obj.GetComponent(typeof(MCP));
		}
		obj = GameObject.Find("tree");
		if (obj != null)
		{
			boss = (AIFollow)obj.GetComponent(typeof(AIFollow));
		}
		if (boss != null)
		{
			boss.enabled = false;
		}
		hubArrows = GameObject.Find("HubArrows");
		if (hubArrows != null)
		{
			hubArrows.SetActiveRecursively(false);
		}
		player = GameObject.FindWithTag("Player").transform;
		PlayerAttack playerAttack = (PlayerAttack)player.GetComponent(typeof(PlayerAttack));
		int xferScore = default(int);
		fade = GameObject.Find("Fade");
		fade.active = false;
		GameObject wave1a = GameObject.Find("Wave 1a");
		GameObject wave1b = GameObject.Find("Wave 1b");
		GameObject wave2 = GameObject.Find("Wave 2");
		GameObject unkillableTree = GameObject.Find("tree-unkillable");
		checkInput = false;
		// Fades in from opaque. This starts before the branch, so it runs during the waits that
		// follow.
		StartCoroutine_Auto(HandleFade(1f, 0f));
		if (_MCP != null && _MCP.HaveAllShintai())
		{
			stage = 2;
			if (wave1a != null)
			{
				wave1a.SetActiveRecursively(false);
			}
			if (wave1b != null)
			{
				wave1b.SetActiveRecursively(false);
			}
			if (unkillableTree != null)
			{
				unkillableTree.SetActiveRecursively(false);
			}
			yield return new WaitForEndOfFrame();
			xferScore = RuntimeServices.UnboxInt32(StorageManager.Get("xferScore", 0));
			playerAttack.SetCurrentScore(xferScore);
			((CameraScroll)Camera.mainCamera.GetComponent(typeof(CameraScroll))).SetWave1Kills(1);
			if (boss != null)
			{
				boss.enabled = true;
			}
			// The cutscene starts 0.1 seconds after the boss is enabled.
			yield return new WaitForSeconds(0.1f);
			obj = GameObject.FindGameObjectWithTag("CutsceneManager");
			StartCoroutine_Auto(((CutsceneManager)obj.GetComponent(typeof(CutsceneManager))).BeginCutscene(2, false));
		}
		else if (_MCP != null && _MCP.HaveAnyShintai())
		{
			GameObject usagi = GameObject.FindWithTag("Player");
			Vector3 usagiPos = usagi.transform.position;
			// In the partial stage the player is placed at x = -1.
			usagiPos.x = -1f;
			usagi.transform.position = usagiPos;
			stage = -1;
			if (wave1a != null)
			{
				wave1a.SetActiveRecursively(false);
			}
			if (wave1b != null)
			{
				wave1b.SetActiveRecursively(false);
			}
			if (wave2 != null)
			{
				wave2.SetActiveRecursively(false);
			}
			if (unkillableTree != null)
			{
				// The unkillable tree loops its idle animation at normal speed.
				unkillableTree.transform.animation["idle1"].wrapMode = WrapMode.Loop;
				unkillableTree.transform.animation["idle1"].speed = 1f;
				unkillableTree.transform.animation.Play("idle1");
			}
			// The arrows and input are enabled before the two frame waits, and the carried score
			// is restored after them.
			InitButtons();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			xferScore = RuntimeServices.UnboxInt32(StorageManager.Get("xferScore", 0));
			playerAttack.SetCurrentScore(xferScore);
			obj = GameObject.FindGameObjectWithTag("UI");
			((UIContainer)obj.GetComponent(typeof(UIContainer))).UpdateAllAlpha(1f);
			obj = GameObject.FindGameObjectWithTag("CutsceneManager");
			((CutsceneManager)obj.GetComponent(typeof(CutsceneManager))).SetLetterboxPos(1f, 0f);
		}
		else
		{
			// In stage 1 the value 0 is stored under "tmpXferScore".
			StorageManager.Set("tmpXferScore", 0);
			Debug.Log("*****************************************************************************reset xferScore to 0");
			stage = 1;
			if (wave2 != null)
			{
				wave2.SetActiveRecursively(false);
			}
			yield return new WaitForEndOfFrame();
			((CameraScroll)Camera.mainCamera.GetComponent(typeof(CameraScroll))).SetWave1Kills(5);
			obj = GameObject.FindGameObjectWithTag("CutsceneManager");
			StartCoroutine_Auto(((CutsceneManager)obj.GetComponent(typeof(CutsceneManager))).BeginCutscene(0, false));
		}
	}

	public virtual void HandleBossKilled()
	{
		if (stage == 2)
		{
			// In stage 2 the boss returns to idle when killed, before the next cutscene begins.
			boss.gameObject.transform.animation.Play("idle1");
		}
		GameObject go = GameObject.FindGameObjectWithTag("CutsceneManager");
		((CutsceneManager)go.GetComponent(typeof(CutsceneManager))).BeginNextCutscene(false);
	}

	public virtual void InitButtons()
	{
		// Returns without setting checkInput when MCP or the arrow parent is missing, so Update
		// does nothing.
		if (_MCP == null)
		{
			return;
		}
		if (hubArrows == null)
		{
			return;
		}
		hubArrows.SetActiveRecursively(true);
		GameObject vase = GameObject.Find("MistyPathArrow");
		GameObject locket = GameObject.Find("StreamArrow");
		GameObject container = GameObject.Find("WallArrow");
		// Each arrow is hidden once its shintai is held. WallArrow goes with CONTAINER,
		// StreamArrow with LOCKET and MistyPathArrow with VASE.
		if (_MCP.HaveShintai(eShintai.CONTAINER) && container != null)
		{
			container.SetActiveRecursively(false);
		}
		if (_MCP.HaveShintai(eShintai.LOCKET) && locket != null)
		{
			locket.SetActiveRecursively(false);
		}
		if (_MCP.HaveShintai(eShintai.VASE) && vase != null)
		{
			vase.SetActiveRecursively(false);
		}
		checkInput = true;
	}

	public virtual System.Collections.IEnumerator FadeAndLoadLevel(string levelName)
	{
		if (fade == null)
		{
			// With no fade object, no level is loaded.
			yield break;
		}
		// Waits for the fade to reach half alpha before saving the score and loading.
		yield return StartCoroutine_Auto(HandleFade(0f, 0.5f));
		PlayerAttack playerAttack = (PlayerAttack)player.GetComponent(typeof(PlayerAttack));
		StorageManager.Set("xferScore", playerAttack.GetCurrentScore());
		// Keyed by the arrow object's name, which Update passes in. Other names load nothing.
		switch (levelName)
		{
		case "MistyPathArrow":
			Application.LoadLevel("Level 12-4 Yokai Misty Path");
			break;
		case "StreamArrow":
			Application.LoadLevel("Level 12-3 Yokai Stream");
			break;
		case "WallArrow":
			Application.LoadLevel("Level 12-2 Yokai Wall");
			break;
		}
	}

	public virtual void Update()
	{
		if (!checkInput)
		{
			return;
		}
		// Walks the direct children of hubArrows and skips inactive ones, such as arrows that
		// InitButtons hid.
		System.Collections.IEnumerator enumerator = hubArrows.transform.GetEnumerator();
		while (enumerator.MoveNext())
		{
			Transform elem = (Transform)enumerator.Current;
			if (!elem.active)
			{
				continue;
			}
			childOffsetPos = new Vector3(elem.position.x + arrowOffsets.x, elem.position.y + arrowOffsets.y, player.position.z);
			usagiOffsetPos = new Vector3(player.position.x + usagiOffsets.x, player.position.y + usagiOffsets.y, player.position.z);
			dist = Vector3.Distance(childOffsetPos, usagiOffsetPos);
			// Example: an arrow at (2, 0) anchors at (2.71, 1). A player at (2.2, -0.16) anchors
			// at (2.2, 1.0), which gives a distance of 0.51 and triggers. At x = 1.3 the distance
			// is 1.41 and nothing happens.
			if (dist < 0.75f)
			{
				// Clearing checkInput and breaking ensures that only one level load starts.
				checkInput = false;
				StartCoroutine_Auto(FadeAndLoadLevel(elem.name));
				break;
			}
		}
	}

	public virtual System.Collections.IEnumerator HandleFade(float from, float to)
	{
		// Start deactivates the fade object, so it is activated again here.
		fade.active = true;
		GUITexture guit = (GUITexture)fade.GetComponent(typeof(GUITexture));
		float lerpVal = 0f;
		while (lerpVal < 1f)
		{
			// Alpha advances by half the frame time each frame, so a fade takes about two seconds.
			// The clamped Lerp makes the last step land exactly on the target alpha.
			lerpVal += Time.deltaTime / 2;
			Color color = guit.color;
			color.a = Mathf.Lerp(from, to, lerpVal);
			guit.color = color;
			yield return new WaitForEndOfFrame();
		}
	}
}
