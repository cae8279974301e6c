/*
 * Stops the object from passing through objects tagged LevelObj by raycasting each frame from the
 * last accepted position to the current one. On a LevelObj hit it tries a move that keeps the old
 * y, then one that keeps the old x, else snaps back. ResetPositions re-bases the ray origin.
 */
using UnityEngine;
public class AICollision : MonoBehaviour {
	public Vector3 lastPosition;
	private bool isCollidableLevel;

	// Use this for initialization
	void Start () {
		lastPosition = transform.position;
		// Checked once at start; with no LevelObj present then, Update never tests anything.
		GameObject[] levelObj = GameObject.FindGameObjectsWithTag("LevelObj");
		if (levelObj.Length>0)
		{
			isCollidableLevel = true;
		}
	}
	
	public void ResetPositions()
	{
		lastPosition = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		if (isCollidableLevel)
		{
			Vector3 dist = transform.position - lastPosition;
			Ray ray = new Ray(lastPosition,dist);
			RaycastHit hit;
			
			// Ray length equals this frame's movement, so only obstacles crossed this frame count;
			// non-LevelObj hits leave the move alone.
			if (Physics.Raycast (ray, out hit, dist.magnitude)) {
		        if (hit.collider.gameObject.tag == "LevelObj") {
					Vector3 xMoveOnly = new Vector3(transform.position.x,lastPosition.y,transform.position.z);
					Vector3 yMoveOnly = new Vector3(lastPosition.x,transform.position.y,transform.position.z);
					
					dist = xMoveOnly - lastPosition;
					ray = new Ray(lastPosition,dist);
					if (Physics.Raycast (ray, out hit, dist.magnitude)) {
						dist=yMoveOnly - lastPosition;
						ray = new Ray(lastPosition,dist);
						if (Physics.Raycast (ray, out hit, dist.magnitude)) {
							transform.position = lastPosition;
						}
						else
						{
							transform.position=yMoveOnly;
						}
					}
					else
					{
						transform.position=xMoveOnly;
					}
				}
	        }
			// Stored after any correction, so the next ray starts from the accepted position.
			lastPosition = transform.position;
		}
	}
}
