using UnityEngine;
using System.Collections;

[System.Serializable]
public class SpecialFXManager : MonoBehaviour	
{
	private ArrayList specialFX = new ArrayList();
	public Transform hitRed;
	public Transform hitBlue;
	public Transform hitWhite;
	public Transform hitSparksWhite;
	public Transform hitFlash;
	public Transform hitRedBig;
	public Transform debrisRock;
	public Transform debrisRockBrown;
	public Transform debrisRockBrownNoStrike;
	public Transform debrisWood;
	public Transform pickupCoin;
	public Transform pickupHealth;
	
	public Transform smokePuff;
	public Transform smokePuff2;
	
	public Transform slash;
	
	public Transform ripple;
	public Transform bigRipple;
	
	public Transform flameBlueBig;
	public Transform flamePurpleBig;

	public Transform splash;
	public Transform splashBig;
	public Transform bubbles;
	
	public Transform explosion;
	
	/// <summary>
	/// Waits one frame before turning each pooled effect off, so the effects are set up first.
	/// </summary>
	public IEnumerator Start () 
	{	
		yield return new WaitForEndOfFrame();
		foreach(GameObject fx in this.specialFX)
		{
			ParticleSystem[] particles = fx.GetComponentsInChildren<ParticleSystem>(true);

			//this saves a lot of memory because particle bursts were taking up alot of space per emitter
			foreach(ParticleSystem p in particles)
			{
				// Simulates zero seconds with restart, so each emitter is reset without playing a
				// burst.
				p.Simulate(0,false,true);
			}

			//fix the light intensity change bug not triggering because SetActive is is never called.
			CFX_LightIntensityFade lightFade = fx.GetComponent<CFX_LightIntensityFade>();
			if(lightFade != null)
			{
				// Sets the stored light values back so the fade starts from its original intensity
				// and range.
				lightFade.OnOTrigger();

				//NOTE: OTrigger is pointless because it just resamples current settings, we want to set it to original setting not randomly modified ones. at this point.
				lightFade.deltaIntensity = lightFade.lastIntensity;
				lightFade.deltaRange = lightFade.lastRange;
			}

			// Pooled effects sit inactive until a StartFX call finds one by name.
			fx.SetActiveRecursively(false);
		}
	}
			
	/// <summary>
	/// Reuses only an already pooled effect and never makes a new one. Returns false when every
	/// match is active or none has this name.
	/// </summary>
	public bool StartFX(string fxName)
	{
		foreach(GameObject go in this.specialFX)
		{
			if(!go.active && go.name.Equals(fxName))
			{
				go.SetActiveRecursively(true);
				((SpecialFX)go.GetComponent(typeof(SpecialFX))).SpawnFX();
				return true;
			}
		}
		return false;
	}
	
	public void StartFX(Vector3 loc, string fxName)
	{
		// The default rotation of 270 degrees on x is used when no rotation is given.
		StartFX(loc, fxName, 270, 0, 0);
	}

	/// <summary>
	/// The rotation only applies to a new copy. A reused pooled effect keeps its own rotation.
	/// </summary>
	public bool StartFX(Vector3 loc, string fxName, float rot_x, float rot_y, float rot_z)
	{
		foreach(GameObject go in this.specialFX)
		{
			if(!go.active && go.name.Equals(fxName))
			{
				go.SetActiveRecursively(true);
				((SpecialFX)go.GetComponent(typeof(SpecialFX))).SpawnFX(loc);
				return true;
			}
		}
		//start new fx
		Transform fx_transform = this.GetType().GetField(fxName) == null ? null : (Transform)this.GetType().GetField(fxName).GetValue(this);		//cheesy transform lookup
		// The new copy is made at the origin and moved to loc afterwards. It joins specialFX
		// under the effect's name, so once it has finished a later call reuses it.
		GameObject fx = fx_transform == null ? null : (GameObject)Object.Instantiate(fx_transform.gameObject, new Vector3(0, 0, 0), Quaternion.Euler(rot_x, rot_y, rot_z));				
		
		if(fx != null)
		{
			fx.name = fxName;
			this.specialFX.Add(fx);
			fx.SetActiveRecursively(true);
			fx.transform.position = loc;
			
			return true;
		}
		else
		{
			Debug.LogWarning("WARNING: no available special effect named: " + fxName);
			return false;
		}
	}
	
	public virtual void Update()
	{
		
	}
}
