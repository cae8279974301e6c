/*
 * A reusable particle effect: SpawnFX moves it and restarts its ParticleSystem from time zero, and
 * Update deactivates the GameObject once the system stops playing.
 */
using UnityEngine;

public class SpecialFX : MonoBehaviour 
{
	private ParticleSystem particleFX;
		
	virtual public void Start()
	{
		particleFX = (ParticleSystem)transform.GetComponent(typeof(ParticleSystem));
	}
	
	virtual public void SpawnFX(Vector3 loc)
	{
		transform.position = loc;
		
		SpawnFX();
	}
	
	virtual public void SpawnFX()
	{
		particleFX.time = 0;
		particleFX.Play();
	}
	
	//set FX to inactive once it has finished playing
	virtual public void Update()
	{
		if(!particleFX.isPlaying)
			transform.gameObject.active = false;
	}
}
