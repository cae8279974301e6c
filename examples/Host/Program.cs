// The start: does Unity's part for the first scene, "Splash", with its MCP, then turns typed lines into
// input (click NAME, key NAME, type TEXT, wait SECONDS, quit) and prints the game's log as it runs.
// Other scenes are not built: when the title screen loads one, the log says so.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		SplashScene.Register();
		Engine.LoadScene("Splash");
		Engine.Run(0.5f);
		Console.WriteLine("Ready: click Play | click Extras | click EnterCode | type CODE | click ExtrasBack | key space | wait 1 | quit");
		string line, shown = "";
		while ((line = Console.ReadLine()) != null && Scene.Command(line))
		{
			Engine.Run(0.25f);
			GameObject result = GameObject.Find("ResultText");
			string text = result == null ? "" : result.GetComponent<MovieClipBehaviour>().movieClip.getChildByName<pumpkin.text.TextField>("txt").text;
			if (text != shown && text != "") Console.WriteLine("Result text: " + text);
			shown = text;
		}
	}
}
