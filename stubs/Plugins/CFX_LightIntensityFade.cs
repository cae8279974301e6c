// Stand-in for CFX_LightIntensityFade, a Cartoon FX pack script that fades an effect's light, as modified for this game.
using UnityEngine;

public class CFX_LightIntensityFade : MonoBehaviour
{
	// The intensity and range the light is set to when the effect is shown, and the last values
	// sampled from the light.
	public float deltaIntensity, lastIntensity, deltaRange, lastRange;

	void Awake() { OnOTrigger(); }

	// Samples the light's current settings (the game then copies them back into delta*).
	public void OnOTrigger()
	{
		Light light = GetComponent<Light>();
		if (light == null) return;
		deltaIntensity = lastIntensity = light.intensity;
		deltaRange = lastRange = light.range;
	}

	// Each showing starts the light from the delta* settings.
	void OnEnable()
	{
		Light light = GetComponent<Light>();
		if (light == null) return;
		light.intensity = deltaIntensity;
		light.range = deltaRange;
	}
}
