/*
 * Serializable per-actor cutscene step that holds the event type, actor, direction, animation,
 * dialogue, target location and completion action. A start location and a walk-done flag are kept
 * privately and reached only through the accessors.
 */
using UnityEngine;

[System.Serializable]
public class CutsceneEventData {	
	public eCutsceneEventType cutsceneEventType;
	public GameObject actor;
	public eDirection dir;
	public string animToPlay;
	public CutsceneDialogueData dialogueData;
	public Vector2 endLoc = new Vector2(0, 0);
	
	/// <summary>
	/// As a private field, this is not serialized by Unity, so it holds only values set at run time
	/// through SetStartLoc.
	/// </summary>
	private Vector3 startLoc = new Vector3(0, 0, 0);


	public eActorCompletionActions actionUponCompletion;
	public string completionArg;

	
	private bool isDone = false;
	private bool walkDone = false;
	
	public virtual void SetStartLoc(Vector3 actorLoc){
		startLoc = actorLoc;
	}
	
	public virtual Vector3 GetStartLoc(){
		return startLoc;
	}
	
	public virtual void SetWalkDone(bool isDone){
		walkDone = isDone;
	}
	
	public virtual bool GetWalkDone(){
		return walkDone;
	}
}
