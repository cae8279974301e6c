/*
 * Serializable event with start data, an action and per-actor entries.
 */
using UnityEngine;

[System.Serializable]
public class CutsceneEvent {
	public CutsceneEventSpecialCaseData[] specialCaseStartData;
	public eEventActions eventAction;
	public CutsceneEventData[] cutsceneEventData;
}
