using UnityEngine;
using System.Collections;

/// <summary>
/// Sits on a cutscene actor (or a child of it) and shows what the actor says: the line is kept in
/// currentDialogue and the speech bubble is switched on, with the text in its "txt" field when the
/// bubble is a movie clip.
/// </summary>
[System.Serializable]
public class ActorAssets : MonoBehaviour {
	public GameObject speechBubble;
	// The line being said, null while the actor is quiet.
	public CutsceneDialogueData currentDialogue;

	// Only one actor talks at a time in a cutscene, so a new speaker silences the last one.
	private static ActorAssets speaker;
	// Says when the cutscene that showed the line is over.
	private CutsceneManager cutsceneManager;

	public virtual void Start()
	{
		GameObject go = GameObject.FindWithTag("CutsceneManager");
		if (go != null)
			cutsceneManager = (CutsceneManager)go.GetComponent(typeof(CutsceneManager));
	}

	public virtual void Update()
	{
		if (currentDialogue != null && cutsceneManager != null && !cutsceneManager.IsCutsceneActive())
			ShutUp();
	}

	public virtual void ShowSpeech(CutsceneDialogueData dialogue)
	{
		// A missing line changes nothing on screen; EditorShowSpeech reports it.
		if (dialogue != null)
		{
			if (speaker != null && speaker != this)
				speaker.ShutUp();
			speaker = this;
		}
		EditorShowSpeech(dialogue);
	}

	/// <summary>
	/// Shows the line without silencing anyone, so a preview can show every line of an event.
	/// </summary>
	public virtual void EditorShowSpeech(CutsceneDialogueData dialogue)
	{
		if (dialogue == null)
		{
			Debug.LogWarning("Warning: no dialogue for actor: " + name);
			return;
		}
		currentDialogue = dialogue;
		if (speechBubble != null)
		{
			speechBubble.SetActiveRecursively(true);
			MovieClipBehaviour mcb = speechBubble.GetComponent<MovieClipBehaviour>();
			if (mcb != null && mcb.movieClip != null)
				mcb.movieClip.getChildByName<pumpkin.text.TextField>("txt").text = dialogue.text;
		}
	}

	public virtual void ShutUp()
	{
		currentDialogue = null;
		if (speechBubble != null)
			speechBubble.SetActiveRecursively(false);
	}
}
