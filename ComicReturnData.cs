/*
 * Serializable record of cutscene, event, music volume, section, kill and score values.
 */
using UnityEngine;

[System.Serializable]
public class ComicReturnData {
	public float managerAnimTime = 0f;
	public int curCutScene = 0;
	public int curEvent = 0;
	public float musicVol;
	public int cur_sec = 0;
	public int last_sec = 0;
	public int kills = 0;
	public int curScore = 0;
}
