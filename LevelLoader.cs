/*
 * Puts a test button on screen that loads a scene asset bundle from the application's data folder
 * and then starts an asynchronous switch to the Mansion Hub scene.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LevelLoader : MonoBehaviour {
	
	public void OnGUI () {
		if (GUI.Button(new Rect(50, 50, 100, 100), "load scenes"))
			StartCoroutine(LoadScenes());
	}
	public IEnumerator LoadScenes () {
		string path = "file://" + Application.dataPath + "/Levels3Test.unity3d";
		Debug.Log("try to load: " + path);
		// The 2 is the cache version: a bundle already cached for this path and version is reused
		// instead of being read again.
		WWW download = WWW.LoadFromCacheOrDownload(path, 2);
		yield return download;
		if(download.error != null)
		{
			Debug.LogError(download.error);
			yield break;
		}
		AssetBundle bundle = download.assetBundle;
		yield return new WaitForSeconds(0.5f);
		Debug.Log("loaded level name BEFORE: " + Application.loadedLevelName); 
		Resources.UnloadUnusedAssets();
		Application.LoadLevelAsync("Level 3-1 Mansion Hub");
		Debug.Log("loaded level name AFTER: " + Application.loadedLevelName); 
	}
	
	public void Start () {
	
	}
	
	public void Update () {
	
	}
}
