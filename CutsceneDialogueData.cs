/*
 * A line of cutscene dialogue: the actor object speaking it and its text.
 */
using UnityEngine;

[System.Serializable]
public class CutsceneDialogueData {
	public GameObject actor;
	public string text;
}
