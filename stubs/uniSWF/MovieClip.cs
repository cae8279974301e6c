// Stand-in for the uniSWF plug-in (a Flash UI renderer): display objects, movie clips and their playhead; the Flash art itself is missing.
using System;
using System.Collections.Generic;

namespace pumpkin.events
{
	// The event handed to a frame script.
	public class CEvent
	{
		public string type;
		public object target;
		public CEvent(string type, object target) { this.type = type; this.target = target; }
	}
}

namespace pumpkin.display
{
	public class DisplayObject
	{
		public string name;
		public float alpha = 1f;
	}

	// A clip has frames 1..totalFrames and a playhead that is stopped, playing forwards or playing
	// backwards. Without the art the frame count is unknown: it is totalFrames, which the host may
	// set (defaultTotalFrames, 100, covers the game's 1..100 health and power meters and its
	// two-frame up/down buttons). Children looked up by name are blank placeholders, made once.
	public class MovieClip : DisplayObject
	{
		public static int defaultTotalFrames = 100;

		public int totalFrames = defaultTotalFrames;
		int currentFrame = 1;
		int direction;  // 1 playing forwards, -1 backwards, 0 stopped
		readonly Dictionary<int, Action<pumpkin.events.CEvent>> frameScripts = new Dictionary<int, Action<pumpkin.events.CEvent>>();
		readonly Dictionary<string, DisplayObject> children = new Dictionary<string, DisplayObject>();

		public int getCurrentFrame() { return currentFrame; }
		public int getTotalFrames() { return totalFrames; }
		public bool isPlaying { get { return direction != 0; } }
		public bool isPlayingBackwards { get { return direction < 0; } }

		public void play() { direction = 1; }
		public void playBackwards() { direction = -1; }
		public void stop() { direction = 0; }
		public void gotoAndStop(int frame) { direction = 0; GoTo(frame); }
		public void gotoAndPlay(int frame) { direction = 1; GoTo(frame); }

		// The callback runs whenever the playhead enters that frame (by playing or by goto).
		public void addFrameScript(int frame, Action<pumpkin.events.CEvent> callback)
		{
			if (callback == null) frameScripts.Remove(frame); else frameScripts[frame] = callback;
		}

		public T getChildByName<T>(string childName) where T : DisplayObject, new()
		{
			DisplayObject child;
			if (!children.TryGetValue(childName, out child) || !(child is T))
				children[childName] = child = new T { name = childName };
			return (T)child;
		}

		// One frame of playback: the playhead moves one frame in its direction and stops at the
		// first or last frame; child clips advance too.
		public void advanceFrame()
		{
			if (direction != 0)
			{
				GoTo(currentFrame + direction);
				if (direction < 0 ? currentFrame <= 1 : currentFrame >= totalFrames) direction = 0;
			}
			foreach (DisplayObject child in new List<DisplayObject>(children.Values))
				if (child is MovieClip) ((MovieClip)child).advanceFrame();
		}

		void GoTo(int frame)
		{
			frame = Math.Max(1, Math.Min(frame, Math.Max(1, totalFrames)));
			if (frame == currentFrame) return;
			currentFrame = frame;
			Action<pumpkin.events.CEvent> script;
			if (frameScripts.TryGetValue(frame, out script))
				script(new pumpkin.events.CEvent("enterFrame", this));
		}
	}
}

namespace pumpkin.text
{
	public class TextField : pumpkin.display.DisplayObject
	{
		public string text = string.Empty;
	}
}

namespace pumpkin.swf
{
	public static class MovieClipPlayer
	{
		// uniSWF frees its cached SWF data here; nothing is cached without the art.
		public static void clearContextCache() { }
	}
}
