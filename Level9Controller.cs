/*
 * Runs the level's opening and exit: fades the screen in, starts the first cutscene and carries
 * the player's score between the parts of the level through StorageManager. Once clicks are
 * enabled, clicking the waterfall arrow fades the screen out and loads the cave level.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class Level9Controller : MonoBehaviour
{
	private GameObject fade;

	private GameObject exitObject;

	private bool checkInput;

	private GameObject player;

	public virtual System.Collections.IEnumerator Start()
	{
		fade = GameObject.Find("Fade");
		fade.active = false;
		// HandleFade reactivates the Fade object; the cutscene starts only after the fade-in has
		// finished.
		yield return StartCoroutine_Auto(HandleFade(1f, 0f));
		GameObject go = GameObject.FindGameObjectWithTag("CutsceneManager");
		StartCoroutine_Auto(((CutsceneManager)go.GetComponent(typeof(CutsceneManager))).BeginCutscene(0
				, false));
		checkInput = false;
		player = GameObject.FindWithTag("Player");
		PlayerAttack playerAttack = (PlayerAttack)player.GetComponent(typeof(PlayerAttack));
		int xferScore = default(int);
		// The first part writes a zeroed transfer entry; other parts read the stored score, 0 if
		// absent, into the player.
		if (Application.loadedLevelName.Contains("Level 9-1"))
		{
			StorageManager.Set("tmpXferScore", 0);
		}
		else
		{
			xferScore = RuntimeServices.UnboxInt32(StorageManager.Get("xferScore", 0));
			playerAttack.SetCurrentScore(xferScore);
		}
	}

	public virtual System.Collections.IEnumerator HandleFade(float from, float to)
	{
		fade.active = true;
		GUITexture guit = (GUITexture)fade.GetComponent(typeof(GUITexture));
		float lerpVal = 0f;
		while (lerpVal < 1f)
		{
			// Adding half the frame time per step makes a fade last about two seconds; e.g. at
			// 0.02 s per frame it takes 100 frames.
			lerpVal += Time.deltaTime / 2f;
			Color color = guit.color;
			color.a = Mathf.Lerp(from, to, lerpVal);
			guit.color = color;
			yield return new WaitForEndOfFrame();
		}
	}

	public virtual void ToggleExitObject(bool isActive)
	{
		if (exitObject == null)
		{
			Debug.LogError(RuntimeServices.op_Addition("ERROR: null exitObject in: ", Application
					.loadedLevelName));
			return;
		}
		exitObject.active = isActive;
		// Clicks are checked only while the exit object is shown.
		checkInput = isActive;
	}

	public virtual System.Collections.IEnumerator FadeAndLoadLevel(string levelName)
	{
		if (fade == null)
		{
			yield break;
		}
		yield return StartCoroutine_Auto(HandleFade(0f, 1f));
		// The score is saved after the fade-out and before the load, and only when leaving the
		// first part.
		if (Application.loadedLevelName.Contains("Level 9-1"))
		{
			PlayerAttack playerAttack = (PlayerAttack)player.GetComponent(typeof(PlayerAttack));
			StorageManager.Set("xferScore", playerAttack.GetCurrentScore());
		}
		Application.LoadLevel("Level 9-2 Secret Shrine Cave");
	}

	public virtual void Update()
	{
		if (checkInput && Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit[] hits = null;
			hits = Physics.RaycastAll(ray, float.PositiveInfinity);
			// RaycastAll returns every collider on the ray; the first one named WaterfallArrow is
			// used, and clearing checkInput stops further clicks from starting a second
			// transition.
			for (int i = 0; i < hits.Length; i++)
			{
				RaycastHit hit = hits[i];
				string colName = hit.collider.name;
				if (colName == "WaterfallArrow")
				{
					checkInput = false;
					StartCoroutine_Auto(FadeAndLoadLevel(hit.collider.name));
					break;
				}
			}
		}
	}
}
