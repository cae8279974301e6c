/*
 * Edit-mode component that holds a cutscene's camera settings, actor setups and events.
 * EditorUpdate previews one event: it takes the event at curEventElementIndex and, for each SPEAK
 * entry, hands that entry's dialogue to the ActorAssets on the entry's actor.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class Cutscene : MonoBehaviour {
	public float camOffset = 2.0f;
	public float max_x = -9999f;
	public bool ignoreMaxX = true;
	
	public bool sheathSword = true;
	
	public int curEvent = 0;
	public int curEventElementIndex = 0;
	public string animName;
	public string eventOrder;
	
	public CutsceneActorSetup[] actorSetups;
	public CutsceneEvent[] cutsceneEvents;
	
	
	
	public virtual void EditorUpdate(){
		GameObject go = null;
		
		if(cutsceneEvents[curEventElementIndex] == null){
			Debug.LogError("ERROR: null cutsceneEvent: " + curEventElementIndex);
		}else{
			var cut_evnts = cutsceneEvents[curEventElementIndex].cutsceneEventData;
			var n_evnts = cut_evnts.Length;
			for(var i=0; i<n_evnts; i++){
				// Only SPEAK entries are previewed, and all other event types are skipped.
				if(cut_evnts[i].cutsceneEventType != eCutsceneEventType.SPEAK){
					continue;
				}
				
				go = cut_evnts[i].actor;
				if(go == null){
					Debug.LogError("ERROR: null actor in cutscene: " + this + " event element: " + i);
				}else{
					// The search covers the actor and its children, so ActorAssets may sit on a
					// child object. Actors without one are skipped without a log.
					var assets = go.GetComponentInChildren(typeof(ActorAssets)) as ActorAssets;
					if(assets != null) assets.EditorShowSpeech(cut_evnts[i].dialogueData);
				}
			}
		}
		
		
		
	}
}
