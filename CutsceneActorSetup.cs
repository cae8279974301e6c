/*
 * Serializable actor entry with its animation name and start time.
 */
using UnityEngine;

[System.Serializable]
public class CutsceneActorSetup {
	public GameObject actor;
	public string animName;
	public float startTime = 0f;
}
