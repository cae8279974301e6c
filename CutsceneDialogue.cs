/*
 * Edit-mode component that holds a list of dialogue entries. fakeUpdate previews the entry at
 * currentElement by passing it to the ActorAssets found on that entry's actor or its children.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class CutsceneDialogue : MonoBehaviour {
	public int currentElement = 0;
	
	public CutsceneDialogueData[] dialogueData;

	
	
	// Use this for initialization
	public virtual void Start () {
	
	}
	
	// Update is called once per frame
	public virtual void Update () {
		
	}
	
	/// <summary>
	/// The checks run in order: index bound, then actor, then ActorAssets. A failing check logs an
	/// error, and no speech is shown.
	/// </summary>
	public virtual void fakeUpdate(){
		if(currentElement >= dialogueData.Length){
			Debug.LogError("ERROR: invalid dialogue index: " + currentElement);
		}else if(dialogueData[currentElement].actor == null){
			Debug.LogError("ERROR: null actor at index: " + currentElement);
		}else{
			var assets = dialogueData[currentElement].actor.GetComponentInChildren(typeof(ActorAssets)) as ActorAssets;
			if(assets == null){
				Debug.LogError("ERROR: null ActorAssets element: " + currentElement);
			}else{
				assets.EditorShowSpeech(dialogueData[currentElement]);
			}
		}
		
	}
}
