// Stand-in for the Moga game-controller plug-in (a device): MogaInput answers from UnityEngine.Input, with registered Moga buttons read as joystick buttons; no controller is connected unless the host says so.
using System;
using System.Collections.Generic;
using UnityEngine;

// Moga buttons, valued as Android key codes.
public enum MogaKeyCode
{
	KEYCODE_BUTTON_A = 96, KEYCODE_BUTTON_B = 97, KEYCODE_BUTTON_X = 99, KEYCODE_BUTTON_Y = 100,
	KEYCODE_BUTTON_L1 = 102, KEYCODE_BUTTON_R1 = 103, KEYCODE_BUTTON_L2 = 104, KEYCODE_BUTTON_R2 = 105,
	KEYCODE_BUTTON_START = 108, KEYCODE_BUTTON_SELECT = 109,
	KEYCODE_BUTTON_DPAD_UP = 19, KEYCODE_BUTTON_DPAD_DOWN = 20, KEYCODE_BUTTON_DPAD_LEFT = 21, KEYCODE_BUTTON_DPAD_RIGHT = 22,
}

public enum MogaAnalogValue { AxisLeftX, AxisLeftY, AxisRightX, AxisRightY }

public class MogaInput : MonoBehaviour
{
	// Each Moga key is valued as the joystick button it reads, in the order CharacterMovement
	// registers them: A 0, B 1, X 2, Y 3, L1 4, R1 5, SELECT 6, START 7, L3 8, R3 9, L2 10, R2 11,
	// UP 12, DOWN 13, LEFT 14, RIGHT 15 (KeyCode.JoystickButton0 + value).
	public enum KeyCode
	{
		Key_A = 0, Key_B = 1, Key_X = 2, Key_Y = 3, Key_L1 = 4, Key_R1 = 5, Key_SELECT = 6, Key_START = 7,
		Key_L3 = 8, Key_R3 = 9, Key_L2 = 10, Key_R2 = 11, Key_UP = 12, Key_DOWN = 13, Key_LEFT = 14, Key_RIGHT = 15,
	}

	public enum AxisCode { X, Y, RightX, RightY, Z1, Z2 }

	// Controller states and versions are plain ints, so `== GamepadState.Connected`,
	// `== CONNECTED` and `== 1` all compare the same value.
	public static class GamepadState { public const int Disconnected = 0, Connected = 1, Connecting = 2; }
	public static class PVersion { public const int DefaultMoga = 0, MogaPro = 1; }
	public const int DISCONNECTED = GamepadState.Disconnected, CONNECTED = GamepadState.Connected;
	public const int CONTROLLER_VERSION_ICS = PVersion.DefaultMoga;  // the first (Pocket) model: L1/R1 only

	// Set by the host or a test: whether a controller is connected, and which model.
	public static bool connected;
	public static int version = PVersion.DefaultMoga;

	static readonly Dictionary<string, UnityEngine.KeyCode> buttons = new Dictionary<string, UnityEngine.KeyCode>();
	static readonly Dictionary<UnityEngine.KeyCode, UnityEngine.KeyCode> keys = new Dictionary<UnityEngine.KeyCode, UnityEngine.KeyCode>();
	static readonly Dictionary<string, object> axes = new Dictionary<string, object>();

	// The joystick button a Moga button is read from (same order as KeyCode above).
	static UnityEngine.KeyCode Joystick(MogaKeyCode code)
	{
		switch (code)
		{
			case MogaKeyCode.KEYCODE_BUTTON_A: return Joystick(KeyCode.Key_A);
			case MogaKeyCode.KEYCODE_BUTTON_B: return Joystick(KeyCode.Key_B);
			case MogaKeyCode.KEYCODE_BUTTON_X: return Joystick(KeyCode.Key_X);
			case MogaKeyCode.KEYCODE_BUTTON_Y: return Joystick(KeyCode.Key_Y);
			case MogaKeyCode.KEYCODE_BUTTON_L1: return Joystick(KeyCode.Key_L1);
			case MogaKeyCode.KEYCODE_BUTTON_R1: return Joystick(KeyCode.Key_R1);
			case MogaKeyCode.KEYCODE_BUTTON_L2: return Joystick(KeyCode.Key_L2);
			case MogaKeyCode.KEYCODE_BUTTON_R2: return Joystick(KeyCode.Key_R2);
			case MogaKeyCode.KEYCODE_BUTTON_START: return Joystick(KeyCode.Key_START);
			case MogaKeyCode.KEYCODE_BUTTON_SELECT: return Joystick(KeyCode.Key_SELECT);
			case MogaKeyCode.KEYCODE_BUTTON_DPAD_UP: return Joystick(KeyCode.Key_UP);
			case MogaKeyCode.KEYCODE_BUTTON_DPAD_DOWN: return Joystick(KeyCode.Key_DOWN);
			case MogaKeyCode.KEYCODE_BUTTON_DPAD_LEFT: return Joystick(KeyCode.Key_LEFT);
			default: return Joystick(KeyCode.Key_RIGHT);
		}
	}

	static UnityEngine.KeyCode Joystick(KeyCode code) { return UnityEngine.KeyCode.JoystickButton0 + (int)code; }

	public static int GetControllerState() { return connected ? GamepadState.Connected : GamepadState.Disconnected; }
	public static int GetControllerSupportedVersion() { return version; }

	public static void RegisterInputButton(string name, MogaKeyCode code) { buttons[name] = Joystick(code); }
	public static void RegisterInputKey(UnityEngine.KeyCode key, KeyCode code) { keys[key] = Joystick(code); }
	public static void RegisterInputAxis(string name, AxisCode axis) { axes[name] = axis; }
	public static void RegisterInputAxis(string name, MogaAnalogValue axis) { axes[name] = axis; }

	// Forgets every registration (for a host or test starting afresh).
	public static void ClearRegistrations() { buttons.Clear(); keys.Clear(); axes.Clear(); }

	// A Unity key reads as itself or as the joystick button of the Moga key registered for it; a
	// name reads as a Unity key or button name or as the joystick button of the Moga button
	// registered under it.
	static bool Read(Func<UnityEngine.KeyCode, bool> read, UnityEngine.KeyCode key)
	{
		UnityEngine.KeyCode joystick;
		return read(key) || keys.TryGetValue(key, out joystick) && read(joystick);
	}

	static bool Registered(string name, Func<UnityEngine.KeyCode, bool> read)
	{
		UnityEngine.KeyCode joystick;
		return buttons.TryGetValue(name, out joystick) && read(joystick);
	}

	public static bool GetKeyDown(UnityEngine.KeyCode key) { return Read(Input.GetKeyDown, key); }
	public static bool GetKey(UnityEngine.KeyCode key) { return Read(Input.GetKey, key); }
	public static bool GetKeyUp(UnityEngine.KeyCode key) { return Read(Input.GetKeyUp, key); }
	public static bool GetKeyDown(string name) { return Input.GetKeyDown(name) || Registered(name, Input.GetKeyDown); }
	public static bool GetKey(string name) { return Input.GetKey(name) || Registered(name, Input.GetKey); }
	public static bool GetButtonDown(string name) { return Input.GetButtonDown(name) || Registered(name, Input.GetKeyDown); }

	public static float GetAxis(string name) { return Input.GetAxis(name); }
	public static bool GetMouseButtonDown(int button) { return Input.GetMouseButtonDown(button); }
	public static Vector3 mousePosition { get { return Input.mousePosition; } }
	public static bool anyKeyDown { get { return Input.anyKeyDown; } }
}
