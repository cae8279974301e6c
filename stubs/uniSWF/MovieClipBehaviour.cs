// Stand-in for uniSWF's MovieClipBehaviour: the component that shows a Flash movie clip on a GameObject and plays it.
using UnityEngine;

public class MovieClipBehaviour : MonoBehaviour
{
	pumpkin.display.MovieClip clip;

	// The clip this component shows, made (stopped on frame 1) the first time it is asked for.
	public pumpkin.display.MovieClip movieClip
	{
		get { if (clip == null) clip = new pumpkin.display.MovieClip { name = this.name }; return clip; }
		set { clip = value; }
	}

	// Each engine frame plays the clip one frame on.
	public void Update()
	{
		movieClip.advanceFrame();
	}
}
