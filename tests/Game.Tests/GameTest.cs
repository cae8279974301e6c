using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty engine with its own save folder and no controller.</summary>
public abstract class GameTest
{
	/// <summary>
	/// xUnit builds a new instance per test, so this constructor resets the shared static state
	/// before every test. Parallel runs are disabled above because that state is static.
	/// </summary>
	protected GameTest()
	{
		// A fresh folder per test keeps stored values from leaking between tests.
		Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString()));
		Engine.Reset();
		MCP.thisInstance = null;
		MogaInput.connected = false;
		MogaInput.version = MogaInput.PVersion.DefaultMoga;
		MogaInput.ClearRegistrations();
		// A fixed seed makes random-driven behaviour repeat from run to run.
		UnityEngine.Random.seed = 1;
	}

	protected static bool Logged(string text) { return Engine.log.Exists(l => l.Contains(text)); }

	protected static string Text(string clipObject, string child = "txt")
	{
		return GameObject.Find(clipObject).GetComponent<MovieClipBehaviour>().movieClip.getChildByName<pumpkin.text.TextField>(child).text;
	}
}
