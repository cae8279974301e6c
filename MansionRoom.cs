/*
 * Runs a mansion room scene. Start hides the exit item, fades in from black, restores the score
 * carried from the hub under "xferScore" and starts cutscene 0. ShowRoomItem drops the exit item
 * at a clamped position with sound, effects and a bounce tween, and turns on the checks in Update.
 * In the boss scene, Update then waits for a mouse ray that hits ExitArrow. In other rooms it
 * waits for the player to reach the item, records the key named by the item, fades out, saves the
 * score and loads the hub.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class MansionRoom : MonoBehaviour
{
	public AudioSource keyDropSound;

	public AudioSource keyPickupSound;

	private Transform player;

	private GameObject fade;

	/// <summary>
	/// Found by the "Exit Item" tag; its name decides which key is granted on pickup.
	/// </summary>
	private GameObject exitItem;

	private bool checkInput;

	private SpecialFXManager specialFXManager;

	private MCP _MCP;

	private Vector3 keyOffsetPos;

	private Vector3 usagiOffsetPos;

	private float dist;

	/// <summary>
	/// Zero, so the item's own position is the test point.
	/// </summary>
	private Vector3 keyOffsets;

	private Vector3 usagiOffsets;

	public MansionRoom()
	{
		keyOffsets = new Vector3(0f, 0f, 0f);
		usagiOffsets = new Vector3(0f, 1.16f, 0f);
	}

	public virtual IEnumerator Start()
	{
		GameObject go = GameObject.FindGameObjectWithTag("MCP");
		if (go != null)
		{
			_MCP = (MCP)go.GetComponent(typeof(MCP));
		}
		go = GameObject.FindGameObjectWithTag("SpecialFXManagerInGame");
		if (go != null)
		{
			specialFXManager = (SpecialFXManager)go.GetComponent(typeof(SpecialFXManager));
		}
		player = GameObject.FindWithTag("Player").transform;
		exitItem = GameObject.FindGameObjectWithTag("Exit Item");
		if (exitItem != null)
		{
			exitItem.active = false;
		}
		checkInput = false;
		fade = GameObject.Find("Fade");
		// Unlike the hub, Start waits for the full fade-in before restoring the score and starting
		// the cutscene.
		yield return StartCoroutine_Auto(HandleFade(1f, 0f));
		PlayerAttack playerAttack = (PlayerAttack)player.GetComponent(typeof(PlayerAttack));
		int xferScore = RuntimeServices.UnboxInt32(StorageManager.Get("xferScore", 0));
		playerAttack.SetCurrentScore(xferScore);
		go = GameObject.FindGameObjectWithTag("CutsceneManager");
		StartCoroutine_Auto(((CutsceneManager)go.GetComponent(typeof(CutsceneManager))).BeginCutscene(0, false));
	}

	public virtual void ShowRoomItem(string color, Vector3 loc)
	{
		exitItem.active = true;
		// Clamps x to 29 in a scene whose name contains "3-2" and to 27 elsewhere. For example, x
		// = 31 becomes 29 in 3-2 and 27 in other rooms.
		if (Application.loadedLevelName.Contains("3-2") && loc.x > 29f)
		{
			loc.x = 29f;
		}
		else if (loc.x > 27f && !Application.loadedLevelName.Contains("3-2"))
		{
			loc.x = 27f;
		}
		exitItem.transform.position = loc;
		checkInput = true;
		if (keyDropSound != null)
		{
			keyDropSound.Play();
		}
		// A color of "none" skips the effects; otherwise effect names are built as
		// "CFX_Explosion_" or "CFX_Flash_" plus the color.
		if (!color.Equals("none") && specialFXManager != null)
		{
			specialFXManager.StartFX(exitItem.transform.position, "CFX_Explosion_" + color);
			specialFXManager.StartFX(exitItem.transform.position, "CFX_Flash_" + color);
		}
		Hash options = new Hash();
		options.Add("ease", new Func<float, float, float, float>(LeanTween.easeOutBounce));
		// Drops the item 2 units over 1 second with a bouncing ease.
		LeanTween.moveY(exitItem, exitItem.transform.position.y - 2f, 1f, options);
	}

	/// <summary>
	/// Gives the same drop as ShowRoomItem, but without colored effects.
	/// </summary>
	public virtual void ShowRoomItemAtLocation(Vector3 loc)
	{
		ShowRoomItem("none", loc);
	}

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

	public virtual IEnumerator FadeAndLoadHub()
	{
		yield return StartCoroutine_Auto(HandleFade(0f, 1f));
		PlayerAttack playerAttack = (PlayerAttack)player.GetComponent(typeof(PlayerAttack));
		// Saves the score so that the hub's Start can restore it.
		StorageManager.Set("xferScore", playerAttack.GetCurrentScore());
		Application.LoadLevel("Level 3-1 Mansion Hub");
	}

	public virtual void Update()
	{
		if (checkInput)
		{
			// In the boss scene, a ray is cast from the mouse position through every collider. A
			// hit on ExitArrow sets the FORREST level index on MCP and loads the Loading scene.
			if (Application.loadedLevelName.Contains("Mansion Boss"))
			{
				RaycastHit[] hits = null;
				Ray ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
				hits = Physics.RaycastAll(ray, float.PositiveInfinity);
				for (int i = 0; i < hits.Length; i++)
				{
					if (hits[i].collider.name == "ExitArrow")
					{
						_MCP.SetLevelToLoadByIndex((int)eLevelIndexes.FORREST);
						Application.LoadLevel("Loading");
					}
				}
			}
			else
			{
				// Uses the same contact test as the hub. The item point and a point 1.16 above the
				// player share the player's z, and a distance under 0.75 counts as a pickup.
				keyOffsetPos = new Vector3(exitItem.transform.position.x + keyOffsets.x, exitItem.transform.position.y + keyOffsets.y, player.position.z);
				usagiOffsetPos = new Vector3(player.position.x + usagiOffsets.x, player.position.y + usagiOffsets.y, player.position.z);
				dist = Vector3.Distance(keyOffsetPos, usagiOffsetPos);
				if (dist < 0.75f)
				{
					// Each color word in the item name is checked separately, so a name containing
					// two color words would grant both keys.
					if (exitItem.name.Contains("Green"))
					{
						_MCP.SetHaveMansionKey(eMansionKeys.GREEN, true);
					}
					if (exitItem.name.Contains("Red"))
					{
						_MCP.SetHaveMansionKey(eMansionKeys.RED, true);
					}
					if (exitItem.name.Contains("Blue"))
					{
						_MCP.SetHaveMansionKey(eMansionKeys.BLUE, true);
					}
					if (keyPickupSound != null)
					{
						keyPickupSound.Play();
					}
					exitItem.active = false;
					// Clearing checkInput makes the pickup and the hub load happen once.
					checkInput = false;
					StartCoroutine_Auto(FadeAndLoadHub());
				}
			}
		}
	}
}
