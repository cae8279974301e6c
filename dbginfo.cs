/*
 * Debug overlay that draws device, operating system, screen and camera-aspect details as GUI
 * labels on each OnGUI call. The labels sit at x 500, with rows 20 pixels apart starting at y 10.
 * Start, Update and Main do nothing.
 */
using UnityEngine;

[System.Serializable]
public class dbginfo : MonoBehaviour
{
	// Use this for initialization
	public void Start()
	{
	}
	
	// Update is called once per frame
	public void Update()
	{
	}
	
	public void OnGUI()
	{
		GUI.Label(new Rect(500, 10, 1000, 100), "iPhoneSettings.model: " + iPhoneSettings.model);
		GUI.Label(new Rect(500, 30, 1000, 100), "iPhoneSettings.name: " + iPhoneSettings.name);
		GUI.Label(new Rect(500, 50, 1000, 100), "iPhoneSettings.systemName: " + iPhoneSettings.systemName);
		GUI.Label(new Rect(500, 70, 1000, 100), "iPhoneSettings.systemVersion: " + iPhoneSettings.systemVersion);
		GUI.Label(new Rect(500, 90, 1000, 100), "SystemInfo.deviceModel: " + SystemInfo.deviceModel);
		GUI.Label(new Rect(500, 110, 1000, 100), "SystemInfo.deviceType: " + SystemInfo.deviceType);
		GUI.Label(new Rect(500, 130, 1000, 100), "SystemInfo.deviceName\t: " + SystemInfo.deviceName );
		GUI.Label(new Rect(500, 150, 1000, 100), "Screen size: (" + Screen.width + "," + Screen.height + ")" );
		GUI.Label(new Rect(500, 170, 1000, 100), "SystemInfo.graphicsDeviceName: " + SystemInfo.graphicsDeviceName );
		
		GUI.Label(new Rect(500, 190, 1000, 100), "Camera.mainCamera.aspect: " + Camera.mainCamera.aspect );
		
		// This truncates the aspect to two decimals. For example, 1.7777 becomes floor(177.77)/100
		// = 1.77.
		var aspect = Mathf.Floor(Camera.mainCamera.aspect * 100)/100;
		GUI.Label(new Rect(500, 210, 1000, 100), "aspect: " + aspect );
	}
	
	public void Main()
	{
	}
}
