/*
 * Tests the Splash title screen and its persistent MCP object by sending click and type commands
 * to the scene and checking the loaded scene, visible objects, result text and stored save values.
 * The constructor loads Splash fresh for each test, and Enter walks the Extras, EnterCode and
 * typing steps that the code tests share.
 */
using UnityEngine;
using Xunit;

/// <summary>The start: the Splash scene with its MCP, driven by the host's typed commands.</summary>
public class TitleScreenTests : GameTest
{
	/// <summary>
	/// Each test starts with Splash loaded and 0.2 s already run.
	/// </summary>
	public TitleScreenTests()
	{
		SplashScene.Register();
		Engine.LoadScene("Splash");
		Engine.Run(0.2f);
	}

	/// <summary>
	/// Opens Extras, then the code entry, then types the code, letting each step settle before the
	/// next.
	/// </summary>
	void Enter(string code)
	{
		Scene.Command("click Extras");
		Engine.Run(0.2f);
		Scene.Command("click EnterCode");
		Engine.Run(0.2f);
		Scene.Command("type " + code);
		Engine.Run(0.1f);
	}

	[Fact]
	public void PlayResetsProgressAndLoadsTheAdScene()
	{
		PlayerPrefs.SetInt("NumKills", 7);
		Scene.Command("click Play");
		// The button's clip is on frame 2 right after the click, before the scene changes.
		Assert.Equal(2, GameObject.Find("Play").GetComponent<MovieClipBehaviour>().movieClip.getCurrentFrame());
		Engine.Run(0.2f);
		Assert.Equal("Usagi Free Ad", Application.loadedLevelName);
		Assert.Equal(0, PlayerPrefs.GetInt("NumKills"));
		// NumKills set to 7 beforehand reads 0 after Play, so Play resets progress.
		Assert.Equal(1, StorageManager.Get("FreeAdExitCode"));
	}

	[Fact]
	public void ExtrasOpensTheSubmenuIgnoresPlayAndBackClosesIt()
	{
		Scene.Command("click Extras");
		Engine.Run(0.2f);
		Assert.NotNull(GameObject.Find("EnterCode"));
		Assert.Null(GameObject.Find("Extras"));
		// Play is ignored while the submenu is open, so Splash stays loaded.
		Scene.Command("click Play");
		Engine.Run(0.2f);
		Assert.Equal("Splash", Application.loadedLevelName);
		Scene.Command("click ExtrasBack");
		Engine.Run(0.2f);
		Assert.Null(GameObject.Find("ExtrasSubmenu"));
		Assert.NotNull(GameObject.Find("Extras"));
	}

	[Theory]
	[InlineData("HealthGod", "healthUpgradeLVL", 100, "Invincibility")]
	[InlineData("fightgod", "armorUpgradeLVL", 100, "Damage and armor")]
	[InlineData("levelgod", "maxLevelLoaded", 13, "")]
	[InlineData("usagifriend", "EVRIVIKUnlocked", 1, "KAM level unlocked\non map screen!")]
	public void CodesSetTheirSaveValue(string code, string key, int value, string result)
	{
		Enter(code);
		Assert.Equal(value, StorageManager.Get(key));
		Assert.Equal(result, Text("ResultText"));
	}

	[Fact]
	public void ComboGodUnlocksEveryComboAndGivesTheBow()
	{
		Enter("combogod");
		foreach (string combo in Mastery.combos)
			if (combo != null) Assert.Equal(1, Mastery.IsComboUnlocked(combo));
		Assert.Equal(1, Mastery.IsComboUnlocked("spinJump"));
		Assert.Equal(1, StorageManager.Get("HasBow"));
	}

	[Fact]
	public void ResetAllDeletesProgressAndUnknownCodesAreRejected()
	{
		StorageManager.Set("maxLevelLoaded", 9);
		Enter("resetall");
		// resetall removes the key, so Get returns null and not 0.
		Assert.Null(StorageManager.Get("maxLevelLoaded"));
		Assert.Equal("Progress deleted", Text("ResultText"));
		// The submenu is still open after a code, so EnterCode is clicked directly without going
		// through Extras.
		Scene.Command("click EnterCode");
		Engine.Run(0.2f);
		Scene.Command("type nothing");
		Engine.Run(0.1f);
		Assert.Equal("Code not recognized", Text("ResultText"));
	}

	[Fact]
	public void OneMcpSurvivesSceneLoadsWithItsMusicAndSaveDefaults()
	{
		GameObject mcp = GameObject.FindGameObjectWithTag("MCP");
		Assert.True(mcp.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(1, StorageManager.Get("maxLevelLoaded"));
		Application.LoadLevel("Splash");
		Engine.Run(0.2f);
		Assert.Single(GameObject.FindGameObjectsWithTag("MCP"));
		// The object found after the reload is the same one found before it.
		Assert.True(mcp == GameObject.FindGameObjectWithTag("MCP"));
	}

	[Fact]
	public void TheSaveSurvivesARestartTypedAndStartUpKeepsIt()
	{
		StorageManager.Set("maxLevelLoaded", 5);
		StorageManager.Set("PlayerX", 2.5f);
		StorageManager.Set("CurrentLevel", "Level 2");
		// Reset and clearing MCP.thisInstance stand for a restart, so Splash builds a new MCP. The
		// stored values come back with their types, and the unset ryoAmount reads its default of
		// 0.
		Engine.Reset();
		MCP.thisInstance = null;
		SplashScene.Register();
		Engine.LoadScene("Splash");
		Engine.Run(0.2f);
		Assert.Equal(5, StorageManager.Get("maxLevelLoaded"));
		Assert.Equal(2.5f, StorageManager.Get("PlayerX"));
		Assert.Equal("Level 2", StorageManager.Get("CurrentLevel", ""));
		Assert.Equal(0, StorageManager.Get("ryoAmount"));
	}
}
