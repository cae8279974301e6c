/*
 * Runs the tap handling for a full-screen ad screen. Start finds the visit and close buttons and
 * deactivates the "Restore" object. Each left click casts a ray from the main camera and checks
 * for hits in a fixed order: restore, then visit, then close. Close reads the stored
 * "FreeAdExitCode", resets it, and uses it to choose the next step: the front end, a replay of a
 * saved level through the Loading scene, or continuing to the next level through MCP.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class UsagiFreeAd : MonoBehaviour
{
	private GameObject visit_button;

	private GameObject close_button;

	private MCP _MCP;

	public virtual void Start()
	{
		visit_button = GameObject.Find("Go Button");
		close_button = GameObject.Find("Close Button");
		GameObject.Find("Restore").SetActive(false);
	}

	public virtual System.Collections.IEnumerator InitMCP()
	{
		// Uses the tagged MCP if one exists. Otherwise it creates one from the "_MCP" resource and
		// reads its MCP component before waiting a frame, so callers can use _MCP at once.
		GameObject go = GameObject.FindGameObjectWithTag("MCP");
		if (go == null)
		{
			object mcp = null;
			mcp = Resources.Load("_MCP");
			if (!RuntimeServices.EqualityOperator(mcp, null))
			{
				object x = UnityEngine.Object.Instantiate((UnityEngine.Object)RuntimeServices.Coerce(mcp, typeof(UnityEngine.Object)));
				go = (GameObject)x;
				_MCP = (MCP)go.GetComponent(typeof(MCP));
				yield return new WaitForEndOfFrame();
			}
		}
		else
		{
			_MCP = (MCP)go.GetComponent(typeof(MCP));
		}
	}

	public virtual void Update()
	{
		RaycastHit hit = default(RaycastHit);
		if (Input.GetMouseButtonDown(0))
		{
			RaycastHit hit2 = default(RaycastHit);
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			// The restore test uses an unbounded physics raycast and matches any collider by name.
			// The two buttons are tested only against their own colliders, out to 900 units.
			if (Physics.Raycast(ray, out hit2, float.PositiveInfinity) && hit2.collider.name.Equals("Restore"))
			{
				GameObject go = GameObject.FindWithTag("MCP");
				go.SendMessage("RestorePurchase");
			}
			else if (visit_button.collider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 900f))
			{
				// Opens the store page for the game.
				print("VISIT");
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.actiongame");
			}
			else if (close_button.collider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 900f))
			{
				// Reading with a default of 0 and then writing 0 clears the code. A later close
				// with no new code set matches none of the branches and stays on this screen.
				object exitCode = StorageManager.Get("FreeAdExitCode", 0);
				StorageManager.Set("FreeAdExitCode", 0);
				print("CLOSE with exit code: " + exitCode);
				object num = exitCode;
				if (RuntimeServices.EqualityOperator(num, 1))
				{
					Application.LoadLevel("FrontEnd");
				}
				else if (RuntimeServices.EqualityOperator(num, 2))
				{
					// For play again, the saved level becomes the one the Loading scene loads
					// next, and the saved slot is reset to FrontEnd.
					StorageManager.Set("LevelToLoad", StorageManager.Get("FreeAdPlayAgainLevel"));
					StorageManager.Set("FreeAdPlayAgainLevel", "FrontEnd");
					Application.LoadLevel("Loading");
				}
				else if (RuntimeServices.EqualityOperator(num, 3))
				{
					StorageManager.Set("FreeAdButContinue", 1);
					// StartCoroutine_Auto runs InitMCP up to its first yield right away. When an
					// MCP is found or instantiated, this assigns _MCP before the next line uses
					// it.
					StartCoroutine_Auto(InitMCP());
					StartCoroutine_Auto(_MCP.GoToNextLevel());
				}
			}
		}
	}

	public virtual void Main()
	{
	}
}
