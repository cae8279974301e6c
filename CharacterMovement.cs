/*
 * Drives an on-screen model of a MOGA gamepad from live controller input. Start maps Unity
 * joystick buttons and axis names to MogaInput codes. Update checks each frame whether a pad is
 * connected; on the first connected frame it shows the Pro or standard model, looks up that
 * model's part objects once, and from then on calls mogaUpdate every frame. mogaUpdate tilts or
 * slides the stick models, pushes buttons in on press and out on release, turns the triggers and
 * d-pad on the Pro model, and stops or resets the model's motion on button combos. On disconnect
 * the scene dims, the detecting plane shows and both models return to the start rotation.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Player/JavaScript Version")]
public class CharacterMovement : MonoBehaviour
{
	private MogaInput mogaInput;

	private GameObject aButton;

	private GameObject bButton;

	private GameObject xButton;

	private GameObject yButton;

	private GameObject startButton;

	private GameObject selectButton;

	private GameObject leftNub;

	private GameObject rightNub;

	private GameObject rightNubOrigin;

	private GameObject leftNubOrigin;

	private GameObject mogaCtrl;

	private GameObject mogaCtrlPro;

	private GameObject l1button;

	private GameObject r1button;

	private GameObject l2button;

	private GameObject r2button;

	private GameObject detectingPlane;

	private GameObject dPadBaseX;

	private GameObject dPadBaseY;

	private GameObject sceneLighting;

	/// <summary>
	/// Read from the standard model at Start and used to reset the rotation of both models.
	/// </summary>
	private Quaternion startRotation;

	private bool mogaPro;

	/// <summary>
	/// Latches after the part lookups so they run once per connection; it is cleared on disconnect.
	/// </summary>
	private bool padFound;

	/// <summary>
	/// On the Pro model these hold stick tilt angles in degrees, accumulated and kept within
	/// -20..20; on the standard model they hold only the current frame's slide distance.
	/// </summary>
	private float Nub1Vertical;

	private float Nub1Horizontal;

	private float Nub2Vertical;

	private float Nub2Horizontal;

	/// <summary>
	/// Trigger depth last applied to the model, so each frame rotates the trigger only by the
	/// change.
	/// </summary>
	private float oldR2Value;

	private float r2Trigger;

	private float oldL2Value;

	private float l2Trigger;

	public virtual void Start()
	{
		mogaInput = (MogaInput)gameObject.GetComponent(typeof(MogaInput));
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		mogaCtrl = GameObject.Find("Controller_Model");
		mogaCtrlPro = GameObject.Find("Controller_Model_Pro");
		detectingPlane = GameObject.Find("Detecting");
		sceneLighting = GameObject.Find("Directional light");
		// Controller_Model must exist in the scene at Start, because its rotation is read here.
		startRotation = mogaCtrl.transform.rotation;
		// Joystick buttons 0 to 15 become the Moga keys that mogaUpdate later tests by Unity
		// KeyCode.
		MogaInput.RegisterInputKey(KeyCode.JoystickButton0, MogaInput.KeyCode.Key_A);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton1, MogaInput.KeyCode.Key_B);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton2, MogaInput.KeyCode.Key_X);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton3, MogaInput.KeyCode.Key_Y);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton4, MogaInput.KeyCode.Key_L1);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton5, MogaInput.KeyCode.Key_R1);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton6, MogaInput.KeyCode.Key_SELECT);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton7, MogaInput.KeyCode.Key_START);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton8, MogaInput.KeyCode.Key_L3);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton9, MogaInput.KeyCode.Key_R3);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton10, MogaInput.KeyCode.Key_L2);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton11, MogaInput.KeyCode.Key_R2);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton12, MogaInput.KeyCode.Key_UP);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton13, MogaInput.KeyCode.Key_DOWN);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton14, MogaInput.KeyCode.Key_LEFT);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton15, MogaInput.KeyCode.Key_RIGHT);
		// Axis names used by mogaUpdate: left stick, right stick and the two analog triggers.
		MogaInput.RegisterInputAxis("Horizontal", MogaInput.AxisCode.X);
		MogaInput.RegisterInputAxis("Vertical", MogaInput.AxisCode.Y);
		MogaInput.RegisterInputAxis("LookHorizontal", MogaInput.AxisCode.RightX);
		MogaInput.RegisterInputAxis("LookVertical", MogaInput.AxisCode.RightY);
		MogaInput.RegisterInputAxis("L2", MogaInput.AxisCode.Z1);
		MogaInput.RegisterInputAxis("R2", MogaInput.AxisCode.Z2);
	}

	public virtual void Update()
	{
		if (MogaInput.GetControllerState() == MogaInput.GamepadState.Connected)
		{
			detectingPlane.renderer.enabled = false;
			sceneLighting.light.intensity = 0.98f;
			// Pro pad binds its parts, including the d-pad bases and the analog triggers, which
			// only the Pro branch of mogaUpdate uses.
			if (MogaInput.GetControllerSupportedVersion() == MogaInput.PVersion.MogaPro && !padFound)
			{
				mogaPro = true;
				showMogaProController(true);
				leftNub = GameObject.Find("Left_Nub_Pro");
				rightNub = GameObject.Find("Right_Nub_Pro");
				dPadBaseX = GameObject.Find("DPadX");
				dPadBaseY = GameObject.Find("DPadY");
				aButton = GameObject.Find("A_Pro");
				bButton = GameObject.Find("B_Pro");
				xButton = GameObject.Find("X_Pro");
				yButton = GameObject.Find("Y_Pro");
				startButton = GameObject.Find("Start_Pro");
				selectButton = GameObject.Find("Select_Pro");
				l1button = GameObject.Find("L1_Pro");
				r1button = GameObject.Find("R1_Pro");
				l2button = GameObject.Find("L2_Pro");
				r2button = GameObject.Find("R2_Pro");
				padFound = true;
			}
			else if (MogaInput.GetControllerSupportedVersion() == MogaInput.PVersion.DefaultMoga
					&& !padFound)
			{
				// Standard pad binds the stick origin markers that the standard branch of
				// mogaUpdate uses to recentre the sticks.
				mogaPro = false;
				showMogaProController(false);
				aButton = GameObject.Find("A");
				bButton = GameObject.Find("B");
				xButton = GameObject.Find("X");
				yButton = GameObject.Find("Y");
				startButton = GameObject.Find("Start");
				selectButton = GameObject.Find("Select");
				leftNub = GameObject.Find("Left_Stick");
				rightNub = GameObject.Find("Right_Stick");
				rightNubOrigin = GameObject.Find("RightNubOrigin");
				leftNubOrigin = GameObject.Find("LeftNubOrigin");
				l1button = GameObject.Find("Left_Trigger");
				r1button = GameObject.Find("Right_Trigger");
				padFound = true;
			}
			if (padFound)
			{
				mogaUpdate();
			}
		}
		else
		{
			// Disconnected: clearing padFound makes a reconnect run the lookups again, possibly
			// for the other model.
			sceneLighting.light.intensity = 0.4f;
			padFound = false;
			detectingPlane.renderer.enabled = true;
			mogaCtrlPro.transform.rotation = startRotation;
			mogaCtrl.transform.rotation = startRotation;
		}
	}

	public virtual void mogaUpdate()
	{
		// Both axes exactly zero counts as a centred stick: the Pro nub snaps back to the
		// controller's rotation and its angles reset, while the standard nub moves back to its
		// origin marker.
		if (MogaInput.GetAxis("Horizontal") == 0f && MogaInput.GetAxis("Vertical") == 0f)
		{
			if (mogaPro)
			{
				leftNub.transform.rotation = mogaCtrlPro.transform.rotation;
				Nub1Vertical = 0f;
				Nub1Horizontal = 0f;
			}
			else
			{
				leftNub.transform.position = leftNubOrigin.transform.position;
			}
		}
		else if (mogaPro)
		{
			// At full deflection the angle moves 2 degrees per frame (100 times 0.02), so it
			// reaches the 20-degree limit after 10 frames.
			Nub1Horizontal -= MogaInput.GetAxis("Horizontal") * 100f * 0.02f;
			Nub1Vertical += MogaInput.GetAxis("Vertical") * 100f * 0.02f;
			Nub1Vertical = ClampAngle(Nub1Vertical, -20f, 20f);
			Nub1Horizontal = ClampAngle(Nub1Horizontal, -20f, 20f);
			Quaternion rotate1 = Quaternion.Euler(Nub1Vertical, Nub1Horizontal, 0f);
			// The tilt is applied on top of the controller body's rotation, so the nub follows the
			// body as it turns.
			leftNub.transform.rotation = mogaCtrlPro.transform.rotation * rotate1;
		}
		else
		{
			// The standard nub slides by axis value times frame time each frame, so the offset
			// builds up while the stick is held and is removed only by the recentre above.
			Nub1Vertical = (0f - MogaInput.GetAxis("Vertical")) * 1 * Time.deltaTime;
			Nub1Horizontal = MogaInput.GetAxis("Horizontal") * 1 * Time.deltaTime;
			leftNub.transform.Translate(Vector3.up * Nub1Vertical);
			leftNub.transform.Translate(Vector3.left * Nub1Horizontal);
		}
		// The right stick follows the same rules as the left, using its own angle fields.
		if (MogaInput.GetAxis("LookHorizontal") == 0f && MogaInput.GetAxis("LookVertical") == 0f)
		{
			if (mogaPro)
			{
				rightNub.transform.rotation = mogaCtrlPro.transform.rotation;
				Nub2Vertical = 0f;
				Nub2Horizontal = 0f;
			}
			else
			{
				rightNub.transform.position = rightNubOrigin.transform.position;
			}
		}
		else if (mogaPro)
		{
			Nub2Horizontal -= MogaInput.GetAxis("LookHorizontal") * 100f * 0.02f;
			Nub2Vertical += MogaInput.GetAxis("LookVertical") * 100f * 0.02f;
			Nub2Vertical = ClampAngle(Nub2Vertical, -20f, 20f);
			Nub2Horizontal = ClampAngle(Nub2Horizontal, -20f, 20f);
			Quaternion rotate2 = Quaternion.Euler(Nub2Vertical, Nub2Horizontal, 0f);
			rightNub.transform.rotation = mogaCtrlPro.transform.rotation * rotate2;
		}
		else
		{
			Nub2Vertical = (0f - MogaInput.GetAxis("LookVertical")) * 1 * Time.deltaTime;
			Nub2Horizontal = MogaInput.GetAxis("LookHorizontal") * 1 * Time.deltaTime;
			rightNub.transform.Translate(Vector3.up * Nub2Vertical);
			rightNub.transform.Translate(Vector3.left * Nub2Horizontal);
		}
		if (mogaPro)
		{
			// A stick click pushes the nub 0.03 along local z and the release pulls it back by the
			// same amount.
			if (MogaInput.GetKeyDown(KeyCode.JoystickButton8))
			{
				leftNub.transform.Translate(0f, 0f, -0.03f);
			}
			if (MogaInput.GetKeyUp(KeyCode.JoystickButton8))
			{
				leftNub.transform.Translate(0f, 0f, 0.03f);
			}
			if (MogaInput.GetKeyDown(KeyCode.JoystickButton9))
			{
				rightNub.transform.Translate(0f, 0f, -0.03f);
			}
			if (MogaInput.GetKeyUp(KeyCode.JoystickButton9))
			{
				rightNub.transform.Translate(0f, 0f, 0.03f);
			}
			// Trigger value is scaled to 0..12.5 degrees; e.g. axis 0.4 gives 5, and with 2
			// applied last frame the model turns a further -3 about z, so the total turn always
			// equals minus the current depth.
			l2Trigger = MogaInput.GetAxis("L2") * 12.5f;
			l2Trigger = Mathf.Clamp(l2Trigger, 0f, 12.5f);
			if (l2Trigger != oldL2Value)
			{
				if (l2Trigger > oldL2Value)
				{
					float l2Val = l2Trigger - oldL2Value;
					l2button.transform.Rotate(0f, 0f, 0f - l2Val, Space.Self);
					oldL2Value = l2Trigger;
				}
				else if (l2Trigger < oldL2Value)
				{
					float l2Val = oldL2Value - l2Trigger;
					l2button.transform.Rotate(0f, 0f, l2Val, Space.Self);
					oldL2Value = l2Trigger;
				}
			}
			r2Trigger = MogaInput.GetAxis("R2") * 12.5f;
			r2Trigger = Mathf.Clamp(r2Trigger, 0f, 12.5f);
			if (r2Trigger != oldR2Value)
			{
				if (r2Trigger > oldR2Value)
				{
					float r2Val = r2Trigger - oldR2Value;
					r2button.transform.Rotate(0f, 0f, 0f - r2Val, Space.Self);
					oldR2Value = r2Trigger;
				}
				else if (r2Trigger < oldR2Value)
				{
					float r2Val = oldR2Value - r2Trigger;
					r2button.transform.Rotate(0f, 0f, r2Val, Space.Self);
					oldR2Value = r2Trigger;
				}
			}
			// D-pad up and down tilt the X base 7.5 degrees about z, left and right tilt the Y
			// base about x; each release undoes its press.
			if (MogaInput.GetKeyDown(KeyCode.JoystickButton12))
			{
				dPadBaseX.transform.Rotate(0f, 0f, -7.5f, Space.Self);
			}
			if (MogaInput.GetKeyUp(KeyCode.JoystickButton12))
			{
				dPadBaseX.transform.Rotate(0f, 0f, 7.5f, Space.Self);
			}
			if (MogaInput.GetKeyDown(KeyCode.JoystickButton13))
			{
				dPadBaseX.transform.Rotate(0f, 0f, 7.5f, Space.Self);
			}
			if (MogaInput.GetKeyUp(KeyCode.JoystickButton13))
			{
				dPadBaseX.transform.Rotate(0f, 0f, -7.5f, Space.Self);
			}
			if (MogaInput.GetKeyDown(KeyCode.JoystickButton14))
			{
				dPadBaseY.transform.Rotate(7.5f, 0f, 0f, Space.Self);
			}
			if (MogaInput.GetKeyUp(KeyCode.JoystickButton14))
			{
				dPadBaseY.transform.Rotate(-7.5f, 0f, 0f, Space.Self);
			}
			if (MogaInput.GetKeyDown(KeyCode.JoystickButton15))
			{
				dPadBaseY.transform.Rotate(-7.5f, 0f, 0f, Space.Self);
			}
			if (MogaInput.GetKeyUp(KeyCode.JoystickButton15))
			{
				dPadBaseY.transform.Rotate(7.5f, 0f, 0f, Space.Self);
			}
		}
		// Face, Select and Start buttons sink 0.03 along local z on press and rise on release; L1
		// and R1 move along local y instead.
		if (MogaInput.GetKeyDown(KeyCode.JoystickButton0))
		{
			aButton.transform.Translate(0f, 0f, -0.03f);
		}
		if (MogaInput.GetKeyUp(KeyCode.JoystickButton0))
		{
			aButton.transform.Translate(0f, 0f, 0.03f);
		}
		if (MogaInput.GetKeyDown(KeyCode.JoystickButton1))
		{
			bButton.transform.Translate(0f, 0f, -0.03f);
		}
		if (MogaInput.GetKeyUp(KeyCode.JoystickButton1))
		{
			bButton.transform.Translate(0f, 0f, 0.03f);
		}
		if (MogaInput.GetKeyDown(KeyCode.JoystickButton2))
		{
			xButton.transform.Translate(0f, 0f, -0.03f);
		}
		if (MogaInput.GetKeyUp(KeyCode.JoystickButton2))
		{
			xButton.transform.Translate(0f, 0f, 0.03f);
		}
		if (MogaInput.GetKeyDown(KeyCode.JoystickButton3))
		{
			yButton.transform.Translate(0f, 0f, -0.03f);
		}
		if (MogaInput.GetKeyUp(KeyCode.JoystickButton3))
		{
			yButton.transform.Translate(0f, 0f, 0.03f);
		}
		if (MogaInput.GetKeyDown(KeyCode.JoystickButton4))
		{
			l1button.transform.Translate(0f, -0.03f, 0f);
		}
		if (MogaInput.GetKeyUp(KeyCode.JoystickButton4))
		{
			l1button.transform.Translate(0f, 0.03f, 0f);
		}
		if (MogaInput.GetKeyDown(KeyCode.JoystickButton5))
		{
			r1button.transform.Translate(0f, -0.03f, 0f);
		}
		if (MogaInput.GetKeyUp(KeyCode.JoystickButton5))
		{
			r1button.transform.Translate(0f, 0.03f, 0f);
		}
		if (MogaInput.GetKeyDown(KeyCode.JoystickButton6))
		{
			selectButton.transform.Translate(0f, 0f, -0.03f);
		}
		if (MogaInput.GetKeyUp(KeyCode.JoystickButton6))
		{
			selectButton.transform.Translate(0f, 0f, 0.03f);
		}
		if (MogaInput.GetKeyDown(KeyCode.JoystickButton7))
		{
			startButton.transform.Translate(0f, 0f, -0.03f);
		}
		if (MogaInput.GetKeyUp(KeyCode.JoystickButton7))
		{
			startButton.transform.Translate(0f, 0f, 0.03f);
		}
		// A and B going down in the same frame stop the active model's spin and drift without
		// changing its pose.
		if (MogaInput.GetKeyDown(KeyCode.JoystickButton0) && MogaInput.GetKeyDown(KeyCode.JoystickButton1))
		{
			if (mogaPro)
			{
				mogaCtrlPro.rigidbody.angularVelocity = Vector3.zero;
				mogaCtrlPro.rigidbody.velocity = Vector3.zero;
			}
			else
			{
				mogaCtrl.rigidbody.angularVelocity = Vector3.zero;
				mogaCtrl.rigidbody.velocity = Vector3.zero;
			}
		}
		// Unless L1 and R1 go down in the same frame nothing more is done; if they do, the active
		// model also returns to the start rotation.
		if (!MogaInput.GetKeyDown(KeyCode.JoystickButton4) || !MogaInput.GetKeyDown(KeyCode.JoystickButton5))
		{
			return;
		}
		if (mogaPro)
		{
			mogaCtrlPro.transform.rotation = startRotation;
			mogaCtrlPro.rigidbody.angularVelocity = Vector3.zero;
			mogaCtrlPro.rigidbody.velocity = Vector3.zero;
		}
		else
		{
			mogaCtrl.transform.rotation = startRotation;
			mogaCtrl.rigidbody.angularVelocity = Vector3.zero;
			mogaCtrl.rigidbody.velocity = Vector3.zero;
		}
	}

	/// <summary>
	/// Activates one model with all its children and deactivates the other.
	/// </summary>
	public virtual void showMogaProController(bool showPad)
	{
		if (showPad)
		{
			mogaCtrl.SetActiveRecursively(false);
			mogaCtrlPro.SetActiveRecursively(true);
			return;
		}
		mogaCtrlPro.SetActiveRecursively(false);
		mogaCtrl.SetActiveRecursively(true);
	}

	/// <summary>
	/// Wraps the angle once by 360 when it is outside -360..360, then clamps it: 370 becomes 10 and
	/// stays 10 within -20..20, while -365 becomes -5.
	/// </summary>
	public virtual float ClampAngle(float angle, float min, float max)
	{
		if (!(angle >= -360f))
		{
			angle += 360f;
		}
		if (!(angle <= 360f))
		{
			angle -= 360f;
		}
		return Mathf.Clamp(angle, min, max);
	}

	public virtual void Main()
	{
	}
}
