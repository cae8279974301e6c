/*
 * Gives tagged enemies, companions, destructables, sort objects and the player z depths by their y
 * position, so objects lower on screen get a smaller z. Start gathers them once, with the player
 * last. LateUpdate re-sorts them every frame and rewrites each z as 6 + 0.05 × index.
 */
using UnityEngine;
using UnityScript.Lang;

public class SortObjects : MonoBehaviour
{
	protected Array objects;
	
	protected int num_frames;
	protected bool inited;
	
	virtual public void Start() 
	{
		objects = GameObject.FindGameObjectsWithTag("Enemy");
		objects = objects.Concat(GameObject.FindGameObjectsWithTag("Companion"));
		objects = objects.Concat(GameObject.FindGameObjectsWithTag("DestructableObject"));
		objects = objects.Concat(GameObject.FindGameObjectsWithTag("SortObject"));
		objects.push(GameObject.FindGameObjectWithTag("Player"));
		float delta = 6;
		foreach (GameObject obj in objects)
		{
			Vector3 pos = obj.transform.position;
			pos.z = delta;
			obj.transform.position = pos;
			delta += 0.1f;
		}
	}
	
	//vertical sorting
	virtual public void LateUpdate() 
	{
		bool force_first = false;
		if (!inited) {
			force_first = true;
			inited = true;
		}
		
		GameObject obj1 = null;
		GameObject obj2 = null;		
	
		// This is an exchange sort by ascending y. An object whose InteractiveObject is inactive
		// and not a cutscene character keeps its slot, except on the first frame, when every
		// object is sorted. Example: y values 2, -1 and 0 end up ordered -1, 0, 2 with z values 6,
		// 6.05 and 6.1.
		for (int i = 0; i < objects.length; i++) 
		{
			for (int j = i+1; j < objects.length; j++) 
			{
				obj1 = (GameObject)objects[i];
				InteractiveObject script1 = (InteractiveObject)obj1.GetComponent(typeof(InteractiveObject));
				if (script1 != null && !script1.is_active && !script1.isCutsceneCharacter && !force_first) {
					continue;
				}
			
				obj2 = (GameObject)objects[j];
				InteractiveObject script2 = (InteractiveObject)obj2.GetComponent(typeof(InteractiveObject));
				if (script2 != null && !script2.is_active && !script2.isCutsceneCharacter && !force_first) {
					continue;
				}
			
		
				if (obj1.transform.position.y > obj2.transform.position.y) {
					objects[i] = obj2;
					objects[j] = obj1;
				}
			}
		}
			
		for (int i = 0; i < objects.length; i++) 
		{						
			GameObject obj = null;
			obj = (GameObject)objects[i];								
			if (obj != null) {
				float delta = 6f + 0.05f * i;
				Vector3 pos = obj.transform.position;
				pos.z = delta;
				obj.transform.position = pos;
			}			
		}
	}
}
