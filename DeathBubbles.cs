/*
 * Spawns a copy of deathBubblePrefab turned 180° about y, adds a DeathBubble to it, and calls Show
 * with the source transform and offsets; the bubble removes itself.
 */
using UnityEngine;

[System.Serializable]
public class DeathBubbles : MonoBehaviour
{
	public Transform deathBubblePrefab;

	// Use this for initialization
	public virtual void Start () {
	}

	public virtual void Show(Transform in_transform, float offset_x, float offset_y)
	{
		GameObject newBubble = (GameObject)Instantiate(deathBubblePrefab.gameObject, new Vector3(0, 0, 0), Quaternion.Euler(0, 180, 0));
		
		DeathBubble deathBubble = (DeathBubble)newBubble.AddComponent(typeof(DeathBubble));
		
		deathBubble.Show(in_transform, offset_x, offset_y);
	}

	// Update is called once per frame
	public virtual void Update () {
	}
}
