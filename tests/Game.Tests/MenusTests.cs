/*
 * Drives the menu and level-flow scripts through scenes built by MenusKit. Each test seeds
 * StorageManager keys, loads or clicks its way through scenes while stepping the Engine clock,
 * then checks the loaded scene name, the stored keys, which objects are active, and the Logged
 * output. Most tests start from MenusKit.Boot, so the title screen's MCP is present; the promo,
 * Loading and loader tests register their own one-off scenes instead. The timings passed to
 * Engine.Run are the delays these assertions depend on, so changing a script's wait means changing
 * the matching step here.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Menus and level flow: the ad and promo screens, Loading, the MCP's progression and the level map.</summary>
public class MenusTests : GameTest
{
	/// <summary>
	/// GameObject.Find only returns active objects, so false here means either deactivated or never
	/// built.
	/// </summary>
	static bool Shown(string name) { return GameObject.Find(name) != null; }
	/// <summary>
	/// Throws if the object is inactive or absent, because Find then returns null; only use it on
	/// objects that are shown.
	/// </summary>
	static int Frame(string name) { return GameObject.Find(name).GetComponent<MovieClipBehaviour>().movieClip.getCurrentFrame(); }

	/// <summary>The title screen's Play opens the ad scene with exit code 1.</summary>
	static void OpenAd()
	{
		Scene.Command("click Play");
		// Gives the click time to load the ad scene before callers read loadedLevelName.
		Engine.Run(0.2f);
	}

	// ---- free-version ad ----

	[Fact]
	public void AdOpensTheStorePageAndClosesToTheMap()
	{
		// The map builder is registered here because closing the ad lands on FrontEnd.
		MenusKit.Boot();
		OpenAd();
		Assert.Equal("Usagi Free Ad", Application.loadedLevelName);
		// The ad scene builds a Restore button, but this flow expects it hidden.
		Assert.False(Shown("Restore"));
		MenusKit.Click("Go Button");
		Assert.True(Logged("OpenURL https://play.google.com/store/apps/details?id=com.example.actiongame"));
		MenusKit.Click("Close Button");
		Assert.Equal("FrontEnd", Application.loadedLevelName);
		// Closing resets the exit code to 0 whichever route is taken, so a stale code cannot
		// reroute a later close.
		Assert.Equal(0, StorageManager.Get("FreeAdExitCode"));
	}

	/// <summary>
	/// Code 2 goes to Loading and leaves both stored levels alone. Code 3 goes to the map, queues
	/// Level 2 and sets the arrow target to 1. Any other code, such as 7, stays in the ad, leaves
	/// the levels unchanged and still clears the code.
	/// </summary>
	[Theory]
	[InlineData(2, "Loading", "Level 6-1 Sanshobo Temple", "FrontEnd")]
	[InlineData(3, "FrontEnd", "Level 2", "Level 6-1 Sanshobo Temple")]
	[InlineData(7, "Usagi Free Ad", "Level 4-1 Forest", "Level 6-1 Sanshobo Temple")]
	public void AdCloseRoutesByItsExitCode(int code, string scene, string levelToLoad, string playAgain)
	{
		// The map builder is left out because these cases check only scene names and stored keys.
		MenusKit.Boot(false);
		OpenAd();
		// Set after OpenAd, which stores its own code of 1, so this value wins.
		StorageManager.Set("FreeAdExitCode", code);
		StorageManager.Set("FreeAdPlayAgainLevel", "Level 6-1 Sanshobo Temple");
		StorageManager.Set("LevelToLoad", "Level 4-1 Forest");
		MenusKit.Click("Close Button");
		Assert.Equal(scene, Application.loadedLevelName);
		Assert.Equal(levelToLoad, StorageManager.Get("LevelToLoad"));
		Assert.Equal(playAgain, StorageManager.Get("FreeAdPlayAgainLevel"));
		Assert.Equal(code == 3 ? 1 : -1, StorageManager.Get("LevelIndexToAnimateArrowTo"));
		Assert.Equal(0, StorageManager.Get("FreeAdExitCode"));
	}

	[Fact]
	public void AdContinueWithNoMcpLeftMakesOneAndGoesToTheNextLevel()
	{
		MenusKit.Boot(false);
		OpenAd();
		InLevelUIKit.McpPrefab();
		// Destroying the booted MCP leaves only the prefab registered above; the continue path is
		// expected to instantiate it.
		Object.DestroyImmediate(GameObject.FindWithTag("MCP"));
		StorageManager.Set("FreeAdExitCode", 3);
		MenusKit.Click("Close Button");
		Assert.Equal("FrontEnd", Application.loadedLevelName);
		Assert.Equal(1, StorageManager.Get("LevelIndexToAnimateArrowTo"));
	}

	// ---- promo screen ----

	[Fact]
	public void PromoCountsItsImpressionOpensItsPageAndClosesToSplash()
	{
		// The promo scene is not part of Boot, so each promo test registers it itself.
		Engine.RegisterScene("EVRIVIK Ad", MenusKit.Promo);
		Engine.LoadScene("EVRIVIK Ad");
		// A single frame is enough for the impression to be logged on start.
		Engine.Frame();
		Assert.True(Logged("logPageView: /evrivik/impression"));
		MenusKit.Click("Go Button");
		Assert.True(Logged("logPageView: /evrivik/click"));
		Assert.True(Logged("OpenURL http://samurai.gallery-one.example/play"));
		MenusKit.Click("Close Button");
		Assert.Equal("Splash", Application.loadedLevelName);
	}

	[Fact]
	public void PromoOnAControllerSelectOpensTheOtherPageAndStartCloses()
	{
		// With a controller connected, the promo is driven by keys instead of clicks.
		MogaInput.connected = true;
		Engine.RegisterScene("EVRIVIK Ad", MenusKit.Promo);
		Engine.LoadScene("EVRIVIK Ad");
		Scene.PressKey(KeyCode.JoystickButton6);
		Assert.True(Logged("OpenURL http://www.gallery-two.example/play?utm_source=game"));
		// Opening the page must not leave the promo; only the second key closes it.
		Assert.Equal("EVRIVIK Ad", Application.loadedLevelName);
		Scene.PressKey(KeyCode.JoystickButton7);
		Assert.Equal("Splash", Application.loadedLevelName);
	}

	// ---- Loading ----

	[Fact]
	public void LoadingLoadsTheQueuedSceneAfterAFifthOfASecond()
	{
		StorageManager.Set("LevelToLoad", "Level 2");
		Engine.RegisterScene("Loading", () => Scene.Make("Loading").AddComponent<Loading>());
		Engine.LoadScene("Loading");
		// At 0.15 s the queued scene has not loaded; by 0.25 s it has, which brackets the 0.2 s
		// delay.
		Engine.Run(0.15f);
		Assert.Equal("Loading", Application.loadedLevelName);
		Engine.Run(0.1f);
		Assert.Equal("Level 2", Application.loadedLevelName);
	}

	// ---- MCP: progression and save ----

	[Theory]
	[InlineData("Level 4-1 Forest", 0, "FrontEnd", "Level 5-1 Deep Forest", 4)]
	[InlineData("Level 7-1 Mines", 1, "FrontEnd", "Level 2", 1)]
	[InlineData("Level 13-1 Outside Cave", 0, "FrontEnd", "none", -1)]
	[InlineData("Level 99-1 EVRIVIK", 0, "Level 99-1 EVRIVIK", "none", -1)]
	public void GoToNextLevelClearsProgressAndQueuesTheNextLevel(string level, int afterAd, string scene, string next, int arrow)
	{
		MCP mcp = MenusKit.Boot(false);
		MenusKit.Load(level);
		// The "none" sentinel shows whether GoToNextLevel wrote a level at all; the last two cases
		// expect it untouched.
		StorageManager.Set("LevelToLoad", "none");
		StorageManager.Set("FreeAdButContinue", afterAd);
		// Nonzero kills and cutscene values make their reset to 0 visible.
		StorageManager.Set("NumKills", 12);
		StorageManager.Set("CurrentCutscene", 3);
		// Forest is index 3, so the next level is Deep Forest and the arrow target is 4. With
		// FreeAdButContinue set, Mines instead queues Level 2 with target 1. Outside Cave is last,
		// so nothing is queued and the target is -1. The bonus level stays in its own scene.
		mcp.StartCoroutine(mcp.GoToNextLevel());
		Engine.Frame();
		Assert.Equal(scene, Application.loadedLevelName);
		Assert.Equal(next, StorageManager.Get("LevelToLoad"));
		Assert.Equal(arrow, StorageManager.Get("LevelIndexToAnimateArrowTo"));
		Assert.Equal(0, StorageManager.Get("NumKills"));
		Assert.Equal(0, StorageManager.Get("CurrentCutscene"));
		Assert.Equal(0, StorageManager.Get("FreeAdButContinue"));
	}

	[Fact]
	public void LeavingLevel11FadesToBlackBeforeItsComic()
	{
		MCP mcp = MenusKit.Boot(false);
		MenusKit.Load("Level 11-1 Atsuta Shrine");
		GameObject cutscenes = Scene.Make("Cutscenes");
		cutscenes.tag = "CutsceneManager";
		CutsceneManager manager = cutscenes.AddComponent<CutsceneManager>();
		// The manager is disabled so only its fade texture is used; its own update logic never
		// runs.
		manager.enabled = false;
		manager.fade = Scene.Make("Fade");
		GUITexture fade = manager.fade.AddComponent<GUITexture>();
		mcp.StartCoroutine(mcp.GoToNextLevel());
		Engine.Run(1f);
		Assert.Equal("Level 11-1 Atsuta Shrine", Application.loadedLevelName);
		// One second in, the fade is about half way, and the level is still loaded.
		Assert.InRange(fade.color.a, 0.4f, 0.6f);
		Engine.Run(1.1f);
		// After 2.1 s in total the comic has loaded, and the level after Atsuta Shrine has been
		// queued for when it ends.
		Assert.Equal("Comic_05", Application.loadedLevelName);
		Assert.Equal("Level 12-1 Yokai Hub", StorageManager.Get("LevelToLoad"));
	}

	[Theory]
	[InlineData(4, "Level 4-1 Forest", 5)]
	[InlineData(4, "Level 2", 4)]
	[InlineData(13, "Level 13-1 Outside Cave", 13)]
	public void FinishingTheHighestOpenedLevelOpensTheNext(int max, string finished, int expected)
	{
		// Finishing Forest, level 4, while 4 is the highest opened raises it to 5. Finishing Level
		// 2 changes nothing because it is below the maximum. Level 13 stays at 13 since there is
		// no level after it.
		MCP mcp = MenusKit.Boot(false);
		StorageManager.Set("maxLevelLoaded", max);
		MenusKit.Load(finished);
		mcp.IncrementMaxLevelOpened();
		Assert.Equal(expected, StorageManager.Get("maxLevelLoaded"));
	}

	[Fact]
	public void LevelNamesByIndexAndSceneWithErrorsPastTheEnd()
	{
		MCP mcp = MenusKit.Boot(false);
		// Indices are zero-based: index 2 is the third level and index 12 is mission 13.
		Assert.Equal("Level 3-1 Mansion Hub", mcp.GetLevelSceneName(2));
		Assert.Equal("Mission 13: The Cave", mcp.GetLevelScreenName(12));
		mcp.SetLevelToLoadByIndex(7);
		Assert.Equal("Level 8-1 Swamp", StorageManager.Get("LevelToLoad"));
		// Index 13 is past the end: both name lookups return the string "null", and each logs an
		// error.
		Assert.Equal("null", mcp.GetLevelSceneName(13));
		Assert.Equal("null", mcp.GetLevelScreenName(13));
		mcp.SetLevelToLoadByIndex(13);
		// The invalid index leaves the previously queued Swamp level in place.
		Assert.Equal("Level 8-1 Swamp", StorageManager.Get("LevelToLoad"));
		Assert.True(Logged("Error: ERROR: invalid level GetLevelScreenName: 13"));
		Assert.True(Logged("Error: ERROR: invalid level to load: 13"));
		MenusKit.Load("Level 11-1 Atsuta Shrine");
		Assert.Equal("Mission 11: Atsuta Shrine", mcp.GetCurrentLevelScreenName());
		MenusKit.Load("Level 99-2 EVRIVIK");
		// Either bonus scene reports the same screen name.
		Assert.Equal("Bonus Level", mcp.GetCurrentLevelScreenName());
	}

	[Theory]
	[InlineData("Comic_06", true)]
	[InlineData("Comic_07", false)]
	public void ComicHandsItsReturnDataBackOnce(string comic, bool returns)
	{
		MCP mcp = MenusKit.Boot(false);
		mcp.SetMusicVolume(0.3f);
		MenusKit.Load("Level 13-1 Outside Cave");
		// The arguments map, in order, to animation time, cutscene, event, section, last section,
		// kills and score.
		mcp.StartComicFromCutscene(comic, 2.5f, 4, 1, 5, 6, 20, 4321);
		Engine.Frame();
		Assert.Equal(comic, Application.loadedLevelName);
		Assert.Equal("Level 13-1 Outside Cave", StorageManager.Get("LevelToLoad"));
		ComicReturnData back = mcp.IsReturningFromComic();
		// Comic_06 hands data back and Comic_07 does not.
		Assert.Equal(returns, back != null);
		if (returns)
		{
			// Music volume is not one of the arguments; it comes from the 0.3 set through
			// SetMusicVolume before the comic.
			Assert.Equal(new object[] { 2.5f, 4, 1, 0.3f, 5, 6, 20, 4321 },
				new object[] { back.managerAnimTime, back.curCutScene, back.curEvent, back.musicVol, back.cur_sec, back.last_sec, back.kills, back.curScore });
			// Reading the data consumes it, so a second call returns null.
			Assert.Null(mcp.IsReturningFromComic());
		}
	}

	[Fact]
	public void MansionKeysShintaiAndRyoAreKeptInTheSave()
	{
		MCP mcp = MenusKit.Boot(false);
		Assert.False(mcp.HaveAnyMansionKey() || mcp.HaveAnyShintai());
		mcp.SetHaveMansionKey(eMansionKeys.RED, true);
		mcp.SetHaveShintai(eShintai.VASE, true);
		mcp.AddRyo(150);
		mcp.AddRyo(-40);
		// RED is stored as mansionKey_02 and VASE as shintai_03. Ryo adds up signed amounts: 150 -
		// 40 = 110.
		Assert.Equal(new object[] { 1, 1, 110 }, new[] { StorageManager.Get("mansionKey_02"), StorageManager.Get("shintai_03"), StorageManager.Get("ryoAmount") });
		Assert.True(mcp.HaveMansionKey(eMansionKeys.RED) && mcp.HaveAnyMansionKey() && !mcp.HaveAllMansionKeys());
		Assert.True(mcp.HaveShintai(eShintai.VASE) && !mcp.HaveShintai(eShintai.LOCKET) && !mcp.HaveAllShintai());
		Assert.Equal(110, mcp.GetRyoAmount());
		mcp.SetHaveMansionKey(eMansionKeys.GREEN, true);
		mcp.SetHaveMansionKey(eMansionKeys.BLUE, true);
		mcp.SetHaveShintai(eShintai.CONTAINER, true);
		mcp.SetHaveShintai(eShintai.LOCKET, true);
		Assert.True(mcp.HaveAllMansionKeys() && mcp.HaveAllShintai());
		// Both resets clear every flag, so the Any checks become false again.
		mcp.ResetMansionData();
		mcp.ResetShintaiData();
		Assert.False(mcp.HaveAnyMansionKey() || mcp.HaveAnyShintai());
	}

	// ---- MCP: Moga mapping ----

	[Theory]
	[InlineData(MogaInput.PVersion.DefaultMoga, KeyCode.JoystickButton4, KeyCode.JoystickButton5, false)]
	[InlineData(MogaInput.PVersion.MogaPro, KeyCode.JoystickButton10, KeyCode.JoystickButton11, true)]
	public void FirstControllerConnectionMapsReviveFire3AndBlockByVersion(int version, KeyCode revive, KeyCode fire3, bool block)
	{
		MenusKit.Boot(false);
		MogaInput.connected = true;
		MogaInput.version = version;
		Engine.Frame();
		// Switching to the other version after the first connected frame must not change the
		// mapping, because it is fixed at first connection.
		MogaInput.version = 1 - version;
		Engine.Frame();
		Input.SetKey(revive, true);
		Input.SetKey(fire3, true);
		// JoystickButton4 is held in both cases, but Block1 reports it only under the MogaPro
		// mapping.
		Input.SetKey(KeyCode.JoystickButton4, true);
		Assert.True(MogaInput.GetButtonDown("Revive") && MogaInput.GetButtonDown("Fire3"));
		Assert.Equal(block, MogaInput.GetButtonDown("Block1"));
	}

	// ---- level map ----

	[Theory]
	[InlineData(4, 4)]
	[InlineData(14, 1)]
	public void MapShowsTheArrowsUpToTheHighestLevelOpened(int max, int shown)
	{
		MenusKit.Boot();
		StorageManager.Set("maxLevelLoaded", max);
		// Loaded after setting maxLevelLoaded so the map reads the new value at start.
		MenusKit.Load("FrontEnd");
		for (int i = 0; i < MenusKit.Arrows.Length; i++)
		{
			// With max 4 the first four arrows and labels show. A max of 14 is past the 13 arrows,
			// so it logs an error and falls back to showing only the first.
			Assert.Equal(i < shown, Shown(MenusKit.Arrows[i]));
			Assert.Equal(i < shown, Shown(MenusKit.Arrows[i] + " Label"));
		}
		Assert.Equal(max > 13, Logged("Error: ERROR: maxLevelLoaded too big: " + max));
		// The map starts with these overlays, popups and pointers deactivated.
		foreach (string hidden in new[] { "black", "_GreyOverlay", "Map", "PlayScreen", "HelpScreen", "pointer", "mapScreenButtons" })
			Assert.False(Shown(hidden), hidden);
		// MapWideScreen and HelpButton stay active.
		Assert.True(Shown("MapWideScreen") && Shown("HelpButton"));
	}

	[Theory]
	[InlineData(0, 0, null)]
	[InlineData(1, 0, "Level 99-1 EVRIVIK")]
	[InlineData(0, 1, "Level 99-2 EVRIVIK")]
	public void BonusLevelButtonShowsOnceUnlockedAndQueuesItsLevel(int evrivik, int roninWay, string level)
	{
		MenusKit.Boot();
		StorageManager.Set("EVRIVIKUnlocked", evrivik);
		StorageManager.Set("RoninWayUnlocked", roninWay);
		MenusKit.Load("FrontEnd");
		// EVRIVIKUnlocked queues bonus level 99-1 and RoninWayUnlocked queues 99-2; with neither,
		// the button is hidden and the test ends.
		Assert.Equal(level != null, Shown("EVRIVIKButton"));
		if (level == null) return;
		MenusKit.Click("EVRIVIKButton");
		Assert.Equal(level, StorageManager.Get("LevelToLoad"));
		Assert.Equal("Bonus Level", Text("MissionNameText"));
		MenusKit.Click("PlayButton");
		// PlayButton always routes the bonus level through Loading.
		Assert.Equal("Loading", Application.loadedLevelName);
	}

	[Fact]
	public void AfterTheAdTheMapMovesTheArrowOnAndStartsTheNextLevel()
	{
		MenusKit.Boot();
		OpenAd();
		StorageManager.Set("FreeAdExitCode", 3);
		// Scene.Click is used instead of MenusKit.Click so no time passes, and the next checks see
		// the map just after it loads.
		Scene.Click(GameObject.Find("Close Button"));
		Assert.Equal("FrontEnd", Application.loadedLevelName);
		// The next arrow is still hidden while the animation runs.
		Assert.False(Shown("Village"));
		Engine.Run(0.1f);
		float x = GameObject.Find("Crossroads").transform.position.x;
		// MenusKit lays out Crossroads at x -6 and Village at -4, so an x strictly between shows
		// the arrow part way along.
		Assert.True(x > -6 && x < -4, "arrow at " + x);
		Engine.Run(0.2f);
		// About 0.3 s after the map loads, the animation has finished and Level 2 is being loaded.
		Assert.Equal("Loading", Application.loadedLevelName);
		Assert.Equal("Level 2", StorageManager.Get("LevelToLoad"));
	}

	[Theory]
	[InlineData(1, "Level 1", "Comic_01")]
	[InlineData(7, "Level 8-1 Swamp", "Comic_03")]
	public void ArrowAnimationStartsLevelsOneAndEightWithTheirComic(int arrow, string level, string comic)
	{
		MenusKit.Boot();
		// Arrow targets 1 and 7 are levels one and eight, which both open a comic first.
		StorageManager.Set("LevelIndexToAnimateArrowTo", arrow);
		StorageManager.Set("LevelToLoad", level);
		MenusKit.Load("FrontEnd");
		Engine.Run(1.5f);
		Assert.Equal(comic, Application.loadedLevelName);
	}

	[Theory]
	[InlineData(1, "Next Mastery:", "8000")]
	[InlineData(3, "Mastery Complete", null)]
	public void ArrowClickOpensThePlayPopupWithTheLevelsRecord(int stars, string masteryLine, string nextMastery)
	{
		MenusKit.Boot();
		StorageManager.Set("maxLevelLoaded", 4);
		// The high score key is "Score" followed by the scene name, and the mastery key uses the
		// level number, 3 for the Mansion.
		StorageManager.Set("ScoreLevel 3-1 Mansion Hub", 4200);
		StorageManager.Set("Mastery3", stars);
		MenusKit.Load("FrontEnd");
		MenusKit.Click("Mansion");
		Assert.True(Shown("PlayScreen") && Shown("_GreyOverlay"));
		Assert.Equal("Level 3-1 Mansion Hub", StorageManager.Get("LevelToLoad"));
		Assert.Equal("Mission 3: Mansion", Text("MissionNameText"));
		Assert.Equal("4200", Text("HighScoreValueText"));
		Assert.Equal(masteryLine, Text("MLText"));
		Assert.Equal(nextMastery, Shown("MasteryValueText") ? Text("MasteryValueText") : null);
		// Earned stars show frame 1 and missing ones frame 2: with one star this is 1, 2, 2; with
		// three it is all 1.
		Assert.Equal(new[] { 1, stars >= 2 ? 1 : 2, stars >= 3 ? 1 : 2 }, new[] { Frame("Mastery_01"), Frame("Mastery_02"), Frame("Mastery_03") });
		MenusKit.Click("BackButtonPlayScreen");
		Assert.False(Shown("PlayScreen") || Shown("_GreyOverlay"));
		// Clicking a second arrow after closing the popup refills it for that level.
		MenusKit.Click("Village");
		Assert.Equal("Mission 2: Village", Text("MissionNameText"));
	}

	[Theory]
	[InlineData(1, "Crossroads", "Comic_01")]
	[InlineData(8, "Swamp", "Comic_03")]
	[InlineData(8, "Forrest", "Loading")]
	public void PlayStartsTheLevelThroughItsComic(int max, string arrow, string scene)
	{
		// Crossroads and Swamp open their comics, while Forrest, like any other level, goes
		// straight to Loading.
		MenusKit.Boot();
		StorageManager.Set("maxLevelLoaded", max);
		MenusKit.Load("FrontEnd");
		MenusKit.Click(arrow);
		MenusKit.Click("PlayButton");
		Assert.Equal(scene, Application.loadedLevelName);
	}

	[Fact]
	public void HelpLeadsToCombosTheBowDemoAndBack()
	{
		MenusKit.Boot();
		MenusKit.Load("FrontEnd");
		MenusKit.Click("HelpButton");
		Assert.True(Shown("HelpScreen") && Shown("_GreyOverlay"));
		// The controller backgrounds stay hidden, since no controller is connected in this test.
		Assert.False(Shown("BGMogaPro") || Shown("BGMogaPocket") || Shown("BGGameStick"));
		MenusKit.Click("CombosButtonHelp");
		Assert.True(Shown("CombosScreen") && !Shown("HelpScreen"));
		MenusKit.Click("BowButton");
		Assert.True(Shown("BowAndArrowScreen") && !Shown("CombosScreen"));
		Assert.False(Shown("Reward") || Shown("ExitBtn") || Shown("ControlHintText"));
		// After one second the bow demo has moved on to the straight shot, and the usage text is
		// filled in.
		Engine.Run(1f);
		Assert.True(GameObject.Find("usagi BowArrow").animation.IsPlaying("shootArrowStraight"));
		Assert.Contains("Swipe side to side", Text("HowToUseContentText"));
		MenusKit.Click("ExitArrowHelpButton");
		Assert.True(Shown("CombosScreen") && !Shown("BowAndArrowScreen"));
		MenusKit.Click("CombosBackButton");
		Assert.True(Shown("HelpScreen"));
		MenusKit.Click("BackButtonHelp");
		Assert.False(Shown("HelpScreen") || Shown("_GreyOverlay"));
		MenusKit.Click("MasteryButton");
		Assert.True(Shown("UnlocksScreen"));
	}

	[Fact]
	public void StoreGoesThroughTheAdBackToTheMapAndBackToSplashLeaves()
	{
		MenusKit.Boot();
		MenusKit.Load("FrontEnd");
		MenusKit.Click("StoreButton");
		Assert.Equal("Usagi Free Ad", Application.loadedLevelName);
		// The store reuses the ad with exit code 1, which closes back to the map.
		Assert.Equal(1, StorageManager.Get("FreeAdExitCode"));
		MenusKit.Click("Close Button");
		Assert.Equal("FrontEnd", Application.loadedLevelName);
		MenusKit.Click("BackToSplash");
		Assert.Equal("Splash", Application.loadedLevelName);
	}

	// ---- asset-bundle loader ----

	[Theory]
	[InlineData(false, "Loader Test")]
	[InlineData(true, "Level 3-1 Mansion Hub")]
	public void LoaderButtonLoadsTheMansionFromItsBundle(bool present, string scene)
	{
		string dataPath = Application.dataPath;
		// Points dataPath at a fresh temp folder so that the bundle file's presence is under the
		// test's control; the finally block restores it for later tests.
		Application.dataPath = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString());
		try
		{
			Directory.CreateDirectory(Application.dataPath);
			if (present) File.WriteAllText(Path.Combine(Application.dataPath, "Levels3Test.unity3d"), "bundle");
			Engine.RegisterScene("Loader Test", () => Scene.Make("Loader").AddComponent<LevelLoader>());
			Engine.LoadScene("Loader Test");
			// Unity's screen origin is bottom-left, so this press lands 100 pixels in from the
			// top-left corner.
			Input.mousePosition = new Vector3(100, UnityEngine.Screen.height - 100, 0);
			Input.SetMouseButton(0, true);
			Engine.Frame();
			Input.SetMouseButton(0, false);
			// Leaves 0.6 s for the bundle load and the scene change.
			Engine.Run(0.6f);
			Assert.Equal(scene, Application.loadedLevelName);
			Assert.Equal(!present, Logged("Error: Couldn't open file file://" + Application.dataPath + "/Levels3Test.unity3d"));
		}
		finally { Application.dataPath = dataPath; }
	}
}
