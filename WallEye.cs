/*
 * Makes a wall eye follow the player with its pupil and blink its lid on a timer. Start caches the
 * player and the lid's movie clip, and it logs an error and stops early if the lid, its
 * MovieClipBehaviour or the clip is missing. Each Update maps the player's position relative to
 * the eye into local pupil offsets. Unless ignoreBlink is set, the lid clip plays backwards every
 * five seconds and plays forward again once it reaches frame 1.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class WallEye : MonoBehaviour
{
	public GameObject pupil;

	public GameObject lid;

	private pumpkin.display.MovieClip lidMC;

	private Vector3 eyeOffsetPos;

	private Vector3 eyeOffsets;

	private GameObject usagi;

	private Vector3 usagiOffsetPos;

	private Vector3 usagiOffsets;

	private float dist;

	private float blinkTimer;

	private float frame1Timer;

	public bool ignoreBlink;

	public WallEye()
	{
		// Anchor shifts: the eye's centre is 0.11 below its transform, and the player's point is
		// 1.16 above its transform.
		eyeOffsets = new Vector3(0f, -0.11f, 0f);
		usagiOffsets = new Vector3(0f, 1.16f, 0f);
	}

	public virtual void Start()
	{
		usagi = GameObject.FindWithTag("Player");
		if (this.lid == null)
		{
			Debug.LogError("ERROR: null lid");
			return;
		}
		MovieClipBehaviour mcb = (MovieClipBehaviour)this.lid.GetComponent(typeof(MovieClipBehaviour));
		if (mcb == null)
		{
			Debug.LogError("ERROR: null mcb in lid");
			return;
		}
		lidMC = mcb.movieClip;
		if (RuntimeServices.EqualityOperator(lidMC, null))
		{
			Debug.LogError("ERROR: null lidMC in: " + gameObject.name);
			return;
		}
		lidMC.play();
		ignoreBlink = false;
		blinkTimer = 0f;
	}

	public virtual void SetIgnoreBlink(bool isActive)
	{
		ignoreBlink = isActive;
	}

	public virtual void Update()
	{
		usagiOffsetPos = new Vector3(usagi.transform.position.x + usagiOffsets.x, usagi.transform.position.y + usagiOffsets.y, usagi.transform.position.z);
		eyeOffsetPos = new Vector3(transform.position.x + eyeOffsets.x, transform.position.y + eyeOffsets.y, usagi.transform.position.z);
		float distY = Mathf.Abs(usagiOffsetPos.y - 0.84f);
		// Mathf.Lerp clamps its factor, so y runs from 0 to -0.27 as distY goes from 0 to 4.08.
		// For example, distY 2.04 gives -0.135.
		float y = Mathf.Lerp(0f, -0.27f, distY / 4.08f);
		float distX = usagiOffsetPos.x - eyeOffsetPos.x + 6.23f;
		// With the player 6.23 left of the eye, distX is 0 and x is -0.34. Level with the eye, the
		// factor is 0.5 and x is 0. At 6.23 right, x is 0.34.
		float value = Mathf.Lerp(-0.34f, 0.34f, distX / 12.46f);
		Vector3 pupilPos = pupil.transform.localPosition;
		pupilPos.x = value;
		pupil.transform.localPosition = pupilPos;
		// localPosition returns a copy, so each axis is read, changed and written back.
		pupilPos = pupil.transform.localPosition;
		pupilPos.y = y;
		pupil.transform.localPosition = pupilPos;
		if (ignoreBlink)
		{
			return;
		}
		blinkTimer += Time.deltaTime;
		if (blinkTimer >= 5f)
		{
			// Subtracting instead of zeroing keeps the leftover time, so blinks stay on a
			// five-second cadence.
			blinkTimer -= 5f;
			lidMC.playBackwards();
			frame1Timer = 0f;
		}
		else if (lidMC.getCurrentFrame() == 1)
		{
			frame1Timer += Time.deltaTime;
			if (frame1Timer >= 0f)
			{
				lidMC.play();
				// Setting -9999 stops further play calls while the clip sits on frame 1, until the
				// next blink resets the timer to 0.
				frame1Timer = -9999f;
			}
		}
	}
}
