/*
 * Serializable pairing of an argument string with an actor object.
 */
using UnityEngine;
[System.Serializable]
public class CutsceneEventSpecialCaseData{
	public string args;
	public GameObject actor;
}
