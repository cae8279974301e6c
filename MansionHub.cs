/*
 * Runs the mansion hub scene. On start it reads the mansion keys recorded in the MCP component and
 * picks one of three stages. Stage 1 (no key) plays cutscene 0 and advances to the next cutscene
 * when HandleAllEnemiesKilled is called. Stage 2 (all keys) plays cutscene 2 and shows only the
 * boss arrow after the kills. Stage -1 (some keys) skips cutscenes and shows the room arrows at
 * once. Once arrows are shown, Update checks the player's distance to each visible arrow; on
 * contact it fades out, saves the score under "xferScore" and loads the matching room scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class MansionHub : MonoBehaviour
{
	/// <summary>
	/// Found by the "Player" tag in Start. Its position is tested against the arrows in Update, and
	/// its PlayerAttack component holds the score.
	/// </summary>
	private Transform player;

	private GameObject hubArrows;

	/// <summary>
	/// Gates Update. Only InitButtons sets it to true, and it is cleared when an arrow is touched
	/// so that the level load starts once.
	/// </summary>
	private bool checkInput;

	private GameObject fade;

	private MCP _MCP;

	/// <summary>
	/// Holds 1 for no keys, 2 for all keys and -1 for some keys; HandleAllEnemiesKilled and
	/// InitButtons branch on it.
	/// </summary>
	private int stage;

	private Vector3 childOffsetPos;

	private Vector3 usagiOffsetPos;

	private float dist;

	/// <summary>
	/// Added to an arrow's position to get the point tested against the player. Because it is
	/// public, a value set in the Inspector replaces the one from the constructor.
	/// </summary>
	public Vector3 arrowOffsets;

	/// <summary>
	/// Used instead of arrowOffsets for any arrow whose name contains "Kitchen".
	/// </summary>
	private Vector3 arrowOffetsNoRot;

	/// <summary>
	/// Raises the player's test point 1.16 units above the transform position.
	/// </summary>
	private Vector3 usagiOffsets;

	public MansionHub()
	{
		arrowOffsets = new Vector3(0.71f, 1f, 0f);
		arrowOffetsNoRot = new Vector3(1.26f, -0.71f, 0f);
		usagiOffsets = new Vector3(0f, 1.16f, 0f);
	}

	/// <summary>
	/// Runs as a coroutine, so the yields push the score, camera and cutscene calls into later
	/// frames.
	/// </summary>
	public virtual IEnumerator Start()
	{
		GameObject go = GameObject.FindGameObjectWithTag("MCP");
		if (go != null)
		{
			_MCP = (MCP)go.GetComponent(typeof(MCP));
		}
		hubArrows = GameObject.Find("HubArrows");
		if (hubArrows != null)
		{
			hubArrows.SetActiveRecursively(false);
		}
		checkInput = false;
		fade = GameObject.Find("Fade");
		fade.active = false;
		player = GameObject.FindWithTag("Player").transform;
		PlayerAttack playerAttack = (PlayerAttack)player.GetComponent(typeof(PlayerAttack));
		int xferScore = default(int);
		GameObject wave1a = GameObject.Find("Wave 1a");
		GameObject wave1b = GameObject.Find("Wave 1b");
		// Started without waiting, so the fade from opaque to clear runs alongside the stage setup
		// below.
		StartCoroutine_Auto(HandleFade(1f, 0f));
		// The all-keys check comes first, so the some-keys branch is reached only when
		// HaveAllMansionKeys is false.
		if (_MCP != null && _MCP.HaveAllMansionKeys())
		{
			stage = 2;
			if (wave1a != null)
			{
				wave1a.SetActiveRecursively(false);
			}
			yield return new WaitForEndOfFrame();
			// Restores the score that a room's FadeAndLoadHub saved before returning, with 0
			// passed as the fallback.
			xferScore = RuntimeServices.UnboxInt32(StorageManager.Get("xferScore", 0));
			playerAttack.SetCurrentScore(xferScore);
			((CameraScroll)Camera.mainCamera.GetComponent(typeof(CameraScroll))).SetWave1Kills(4);
			yield return new WaitForSeconds(0.1f);
			go = GameObject.FindGameObjectWithTag("CutsceneManager");
			StartCoroutine_Auto(((CutsceneManager)go.GetComponent(typeof(CutsceneManager))).BeginCutscene(2, false));
		}
		else if (_MCP != null && _MCP.HaveAnyMansionKey())
		{
			// With some keys, the player is moved to x = -1 while keeping y and z. Both waves are
			// hidden and the arrows are shown at once, with no cutscene.
			GameObject usagi = GameObject.FindWithTag("Player");
			usagi.transform.position = new Vector3(-1f, usagi.transform.position.y, usagi.transform.position.z);
			stage = -1;
			if (wave1a != null)
			{
				wave1a.SetActiveRecursively(false);
			}
			if (wave1b != null)
			{
				wave1b.SetActiveRecursively(false);
			}
			InitButtons();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			xferScore = RuntimeServices.UnboxInt32(StorageManager.Get("xferScore", 0));
			playerAttack.SetCurrentScore(xferScore);
			// With no cutscene to run, the UI is made fully opaque and the letterbox is placed
			// directly with SetLetterboxPos(1, 0).
			go = GameObject.FindGameObjectWithTag("UI");
			((UIContainer)go.GetComponent(typeof(UIContainer))).UpdateAllAlpha(1f);
			go = GameObject.FindGameObjectWithTag("CutsceneManager");
			((CutsceneManager)go.GetComponent(typeof(CutsceneManager))).SetLetterboxPos(1f, 0f);
		}
		else
		{
			// On a first visit, tmpXferScore is reset to 0 and only Wave 1a stays active; the
			// stored xferScore is not read on this path.
			StorageManager.Set("tmpXferScore", 0);
			stage = 1;
			if (wave1b != null)
			{
				wave1b.SetActiveRecursively(false);
			}
			yield return new WaitForEndOfFrame();
			((CameraScroll)Camera.mainCamera.GetComponent(typeof(CameraScroll))).SetWave1Kills(6);
			yield return new WaitForSeconds(0.1f);
			go = GameObject.FindGameObjectWithTag("CutsceneManager");
			StartCoroutine_Auto(((CutsceneManager)go.GetComponent(typeof(CutsceneManager))).BeginCutscene(0, false));
		}
	}

	/// <summary>
	/// Stage -1 ignores the event because its arrows were already shown in Start. Stage 1 advances
	/// the cutscene, and stage 2 reveals the boss arrow.
	/// </summary>
	public virtual void HandleAllEnemiesKilled()
	{
		if (stage == -1)
		{
			return;
		}
		if (stage == 1)
		{
			GameObject go = GameObject.FindGameObjectWithTag("CutsceneManager");
			((CutsceneManager)go.GetComponent(typeof(CutsceneManager))).BeginNextCutscene(false);
		}
		else if (stage == 2)
		{
			InitButtons();
		}
	}

	/// <summary>
	/// Each comparison hides the arrow of a room whose key the player already holds.
	/// </summary>
	public virtual void InitButtons()
	{
		if (_MCP == null)
		{
			return;
		}
		if (hubArrows == null)
		{
			return;
		}
		// The parent is activated first so that GameObject.Find, which only returns active
		// objects, can locate the four arrows.
		hubArrows.SetActiveRecursively(true);
		GameObject dojoArrow = GameObject.Find("DojoArrow");
		GameObject bathArrow = GameObject.Find("BathArrow");
		GameObject kitchenArrow = GameObject.Find("KitchenArrow");
		GameObject bossArrow = GameObject.Find("BossArrow");
		if (stage == 2)
		{
			// For stage 2, every arrow is hidden again, then only the parent is reactivated and
			// the boss arrow shown, so Update can react to the boss arrow alone.
			hubArrows.SetActiveRecursively(false);
			hubArrows.active = true;
			bossArrow.SetActiveRecursively(true);
		}
		else
		{
			if (bossArrow != null)
			{
				bossArrow.SetActiveRecursively(false);
			}
			if (_MCP.HaveMansionKey(eMansionKeys.GREEN) && dojoArrow != null)
			{
				dojoArrow.SetActiveRecursively(false);
			}
			if (_MCP.HaveMansionKey(eMansionKeys.RED) && bathArrow != null)
			{
				bathArrow.SetActiveRecursively(false);
			}
			if (_MCP.HaveMansionKey(eMansionKeys.BLUE) && kitchenArrow != null)
			{
				kitchenArrow.SetActiveRecursively(false);
			}
		}
		// Turns on the contact checks in Update, which until now returns at once.
		checkInput = true;
	}

	/// <summary>
	/// Adds deltaTime/2 each frame, so the alpha moves from the from value to the to value over
	/// about two seconds. At 60 fps each step adds about 0.0083, giving roughly 120 frames. The
	/// last step may push lerpVal past 1, which Mathf.Lerp clamps.
	/// </summary>
	public virtual IEnumerator HandleFade(float from, float to)
	{
		fade.active = true;
		GUITexture guit = (GUITexture)fade.GetComponent(typeof(GUITexture));
		float lerpVal = 0;
		while (lerpVal < 1f)
		{
			lerpVal += Time.deltaTime / 2;
			guit.color = new Color(guit.color.r, guit.color.g, guit.color.b, Mathf.Lerp(from, to, lerpVal));
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Waits for the fade to black, then stores the current score under "xferScore" for the next
	/// scene. The touched arrow's name is mapped to its scene, and a name matching no case loads
	/// nothing.
	/// </summary>
	public virtual IEnumerator FadeAndLoadLevel(string levelName)
	{
		if (fade == null)
		{
			yield break;
		}
		yield return StartCoroutine_Auto(HandleFade(0f, 1f));
		PlayerAttack playerAttack = (PlayerAttack)player.GetComponent(typeof(PlayerAttack));
		StorageManager.Set("xferScore", playerAttack.GetCurrentScore());
		switch (levelName)
		{
			case "DojoArrow":
			{
				Application.LoadLevel("Level 3-2 Mansion Dojo");
				break;
			}
			case "BathArrow":
			{
				Application.LoadLevel("Level 3-3 Mansion Baths");
				break;
			}
			case "KitchenArrow":
			{
				Application.LoadLevel("Level 3-4 Mansion Kitchen");
				break;
			}
			case "BossArrow":
			{
				Application.LoadLevel("Level 3-5 Mansion Boss");
				break;
			}
		}
	}

	public virtual void Update()
	{
		if (!checkInput)
		{
			return;
		}
		// Walks the direct children of hubArrows and skips inactive ones, so arrows hidden by
		// InitButtons cannot be entered.
		IEnumerator arrowEnumerator = UnityRuntimeServices.GetEnumerator(hubArrows.transform);
		while (arrowEnumerator.MoveNext())
		{
			Transform arrow = (Transform)RuntimeServices.Coerce(arrowEnumerator.Current, typeof(Transform));
			if (!arrow.gameObject.active)
			{
				continue;
			}
			if (arrow.name.Contains("Kitchen"))
			{
				childOffsetPos = new Vector3(arrow.position.x + arrowOffetsNoRot.x, arrow.position.y + arrowOffetsNoRot.y, player.position.z);
				UnityRuntimeServices.Update(arrowEnumerator, arrow);
			}
			else
			{
				childOffsetPos = new Vector3(arrow.position.x + arrowOffsets.x, arrow.position.y + arrowOffsets.y, player.position.z);
				UnityRuntimeServices.Update(arrowEnumerator, arrow);
			}
			// Both points take the player's z, so only x and y count. For example, a player at (0,
			// 0) gives the point (0, 1.16); an arrow at (-0.71, 0.16) with arrowOffsets also gives
			// (0, 1.16), so the distance is 0 and the arrow triggers.
			usagiOffsetPos = new Vector3(player.position.x + usagiOffsets.x, player.position.y + usagiOffsets.y, player.position.z);
			dist = Vector3.Distance(childOffsetPos, usagiOffsetPos);
			if (dist < 0.75f)
			{
				// Clearing checkInput and breaking the loop makes only one arrow fire and starts
				// the load once.
				checkInput = false;
				StartCoroutine_Auto(FadeAndLoadLevel(arrow.name));
				UnityRuntimeServices.Update(arrowEnumerator, arrow);
				break;
			}
		}
	}
}
