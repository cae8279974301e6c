/*
 * Fades every MovieClipBehaviour under this object in and out in a loop while the object is
 * active. Start waits for the end of the frame, collects the clips, makes them transparent and
 * hides the object. StartReviveScroll shows the object and restarts the fade from 0.
 * StopReviveScroll hides it, which also halts Update.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ReviveScroll : MonoBehaviour {
	
	private float startAlpha;
	
	private float endAlpha;
	
	private float fadeLerpVal;
	
	private float FADE_TIME;
	
	protected System.Object reviveMCBs;
	
	public ReviveScroll () {
		FADE_TIME = 0.75f;
	}
	
	/// <summary>
	/// The clip list is gathered once here, so children added later are not faded, and
	/// StartReviveScroll relies on reviveMCBs having been filled here.
	/// </summary>
	public virtual IEnumerator Start () {
		yield return new WaitForEndOfFrame();
		reviveMCBs = gameObject.GetComponentsInChildren(typeof(MovieClipBehaviour));
		System.Collections.IEnumerator iterator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(reviveMCBs);
		while (iterator.MoveNext()) {
			object item = iterator.Current;
			if (!(item is MovieClipBehaviour)) item = Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(MovieClipBehaviour));
			MovieClipBehaviour mcb = (MovieClipBehaviour)item;
			mcb.movieClip.alpha = startAlpha;
			{
				UnityScript.Lang.UnityRuntimeServices.Update(iterator, (object)mcb);
			}
		}
		StopReviveScroll();
		yield break;
	}
	
	public virtual void  StartReviveScroll () {
		gameObject.SetActiveRecursively(true);
		fadeLerpVal = 0;
		startAlpha = 0;
		endAlpha = 1;
		MovieClipBehaviour mcb;
		System.Collections.IEnumerator iterator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(reviveMCBs);
		while (iterator.MoveNext()) {
			object item = iterator.Current;
			if (!(item is MovieClipBehaviour)) item = Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(MovieClipBehaviour));
			mcb = (MovieClipBehaviour)item;
			mcb.movieClip.alpha = startAlpha;
			{
				UnityScript.Lang.UnityRuntimeServices.Update(iterator, (object)mcb);
			}
		}
	}
	
	public virtual void  StopReviveScroll () {
		gameObject.SetActiveRecursively(false);
	}
	
	public virtual void  Update () {
		// fadeLerpVal grows by 1 every FADE_TIME seconds, so with 0.75 s the alpha reaches 0.5
		// after about 0.375 s.
		fadeLerpVal += Time.deltaTime * (1 / FADE_TIME);
		float lerp = Mathf.Lerp(startAlpha, endAlpha, fadeLerpVal);
		MovieClipBehaviour mcb;
		System.Collections.IEnumerator iterator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(reviveMCBs);
		while (iterator.MoveNext()) {
			object item = iterator.Current;
			if (!(item is MovieClipBehaviour)) item = Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(MovieClipBehaviour));
			mcb = (MovieClipBehaviour)item;
			if (mcb != null) {
				mcb.movieClip.alpha = lerp;
				{
					UnityScript.Lang.UnityRuntimeServices.Update(iterator, (object)mcb);
				}
			}
		}
		// Swapping the ends reverses the direction, so alpha runs 0 to 1 to 0 over and over; any
		// overshoot past 1 is clamped by Mathf.Lerp and then dropped by the reset to 0.
		if (fadeLerpVal >= 1) {
			fadeLerpVal = 0;
			startAlpha = 1 - startAlpha;
			endAlpha = 1 - endAlpha;
		}
	}
}
