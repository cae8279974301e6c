/*
 * Waits 0.2 seconds, reads the scene name stored under "LevelToLoad", frees unused assets, then
 * loads that scene asynchronously.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Loading : MonoBehaviour {
	
	public IEnumerator Start ()
	{
		yield return new WaitForSeconds(0.2f);
		string levelName = (string)StorageManager.Get("LevelToLoad");
		Resources.UnloadUnusedAssets();
		Application.LoadLevelAsync(levelName);
	}
}
