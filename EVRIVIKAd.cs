/*
 * Shows a promotion screen with a visit button and a close button, which respond to touch or mouse
 * and to a connected MogaInput controller. Awake registers the controller's Start and Select
 * buttons. Start finds both buttons by scene object name and logs an impression page view, and
 * Update polls input every frame. Visiting logs a click page view and opens an external page,
 * while closing loads the Splash scene.
 */
using UnityEngine;

[System.Serializable]
public class EVRIVIKAd : MonoBehaviour {
	
	private GameObject visit_button;
	private GameObject close_button;
	
    private MogaInput mogaInput;
	public void Awake()
	{
        mogaInput = gameObject.GetComponent<MogaInput>();
        MogaInput.RegisterInputButton("Start", MogaKeyCode.KEYCODE_BUTTON_START);		// 108
        MogaInput.RegisterInputButton("Select", MogaKeyCode.KEYCODE_BUTTON_SELECT);	// 109
    }
	
	public void Start () {
		// GameObject.Find matches by exact name, and Update reads both buttons' colliders every
		// frame, so the scene must contain objects named exactly like this.
		visit_button = GameObject.Find("Go Button");
		close_button = GameObject.Find("Close Button");
		Google.analytics.logPageView("/evrivik/impression");
	}
	
	public void Update () {
		RaycastHit hit = new RaycastHit();
		if(MogaInput.GetMouseButtonDown(0)) {
			// A touch or click becomes a ray from the main camera, tested up to 900 units against
			// the visit button first; the close button is tested only when that misses, so
			// overlapping buttons resolve to visit.
			if(visit_button.collider.Raycast(Camera.main.ScreenPointToRay( MogaInput.mousePosition ), out hit, 900))
            {
                Google.analytics.logPageView("/evrivik/click");
                print("VISIT");
                Application.OpenURL("http://samurai.gallery-one.example/play");
            }
			else if(close_button.collider.Raycast(Camera.main.ScreenPointToRay( MogaInput.mousePosition ), out hit, 900))
            {
                print("CLOSE");
                Application.LoadLevel("Splash");
            }
		}
        
        // Controller buttons are read only while MogaInput reports CONNECTED, and Start wins over
        // Select when both go down in the same frame.
        if(MogaInput.GetControllerState() == MogaInput.CONNECTED)
        {
            if(MogaInput.GetButtonDown("Start"))
                Application.LoadLevel("Splash");
            else
            if(MogaInput.GetButtonDown("Select"))
            {
                Google.analytics.logPageView("/evrivik/click");
                Application.OpenURL("http://www.gallery-two.example/play?utm_source=game&utm_medium=android&utm_campaign=play-usagi-yojimbo");
            }
            
        }
        
	}
}
