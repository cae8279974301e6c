/*
 * Every ten seconds after a five-second start delay, spawns a timed copy of an effect prefab at a
 * spot chosen from the player's x position and plays its clip. Only the first entry of
 * randomVFXData is read; its location list is scanned in order, and the first location whose
 * usagiMaxX is at or above the player's x wins. If no location matches, that cycle spawns nothing.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class RandomVFXDataLoc
{
	public float usagiMaxX = 0;
	public Vector3 vfxLoc = new Vector3(0, 0, 0);
}
	
[System.Serializable]
public class RandomVFXData 
{
	public AudioClip vfxAudioClip = null;
	public GameObject vfxGameObject = null;
	
	public RandomVFXDataLoc[] randomVFXDataLoc = null;
}

[System.Serializable]
public class SpecialFXRandom : MonoBehaviour	
{
	private GameObject player;
	public AudioSource vfxAudioSource = null;
	
	public RandomVFXData[] randomVFXData = null;
	
	public IEnumerator Start () 
	{
		this.player = GameObject.FindWithTag("Player");
		if(this.player == null) {Debug.LogError("ERROR: null player in SpecialFXRandom"); yield break;}
		yield return new WaitForSeconds(5.0f);
		this.StartCoroutine(this.RandomVFXManager());
	}
	
	public IEnumerator RandomVFXManager()
	{
		while(Application.isPlaying)
		{
			// Order the location array by rising usagiMaxX. With bounds 10 and 20 and the player
			// at x = 15, the first entry fails, the second matches and the loop stops.
			for(int i = 0; i < this.randomVFXData[0].randomVFXDataLoc.Length; ++i)
			{
				if(player.transform.position.x <= this.randomVFXData[0].randomVFXDataLoc[i].usagiMaxX)
				{
					this.SpawnRandomVFX(this.randomVFXData[0].vfxGameObject, this.randomVFXData[0].vfxAudioClip, this.randomVFXData[0].randomVFXDataLoc[i].vfxLoc);
					break;				
				}
			}
			yield return new WaitForSeconds(10.0f);
		}
	}
	
	public bool SpawnRandomVFX(GameObject vfxGameObject, AudioClip clip, Vector3 loc)
	{
		// Makes a new copy each cycle and destroys it when the next cycle comes, ten seconds on.
		GameObject go = (GameObject)Object.Instantiate(vfxGameObject, new Vector3(0, 0, 0), Quaternion.identity);				
		Object.Destroy(go, 10.0f);
		
		if(go != null)
		{		
			go.SetActiveRecursively(true);
			go.transform.position = loc;
			
			if(this.vfxAudioSource != null && clip != null)
			{
				// The one shared source takes the new clip, so a clip still playing from the last
				// cycle is cut off.
				this.vfxAudioSource.clip = clip;
				this.vfxAudioSource.Play();
			}
			
			return true;
		}
		else
		{
			Debug.LogWarning("WARNING: no available special effect named: " + "batsHeavy");
			return false;
		}
	}
	
	public virtual void Update()
	{
		
	}
}
