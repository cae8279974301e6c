/*
 * Loads a level through InLevelUIKit, then drives UIContainer by its public calls, SendMessage and
 * clicks on the boxes the kit lays out, running the engine between steps. Results are read from
 * which objects Find returns, movie-clip frames and alpha, the text helper, StorageManager keys
 * and the engine log. Some checks reach private fields by reflection. The last tests build their
 * own scenes for death bubbles, the frame-rate counter and the device overlay.
 */
using System.Reflection;
using pumpkin.display;
using UnityEngine;
using Xunit;
using static InLevelUIKit;

/// <summary>The in-level UI: UIContainer's HUD and screens, the revive prompt, death bubbles and the debug overlays.</summary>
public class InLevelUITests : GameTest
{
	static GameObject Player { get { return GameObject.FindWithTag("Player"); } }
	/// <summary>
	/// True only while the player's "unifiedMesh" child and all its parents are active; full-screen
	/// demos hide it.
	/// </summary>
	static bool MeshShown { get { return Player.transform.Find("unifiedMesh").gameObject.activeInHierarchy; } }
	/// <summary>
	/// Reads a private instance field by name; if the field is renamed, GetField returns null and
	/// the call throws.
	/// </summary>
	static T Private<T>(object target, string field)
	{
		return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}

	[Theory]
	[InlineData(false, false)]
	[InlineData(true, true)]
	public void StartBuildsTheHudFromItsPrefabsAndHidesScreensAndBossBars(bool mcpInScene, bool moga)
	{
		// Set before loading, since start-up places the on-screen controls from it.
		MogaInput.connected = moga;
		Level("Level 2", mcpInScene);
		foreach (string prefab in new[] { "UISharedInGame(Clone)", "Black Panels(Clone)", "UIScreens(Clone)" })
			Assert.True(Shown(prefab));
		// The pad set-up is logged once, and one GUIDebug exists whether MCP and GUIDebug start in
		// the scene or are loaded.
		Assert.Single(Engine.log, l => l == "In MCP, setup Moga crap");
		Assert.Single(GameObject.FindGameObjectsWithTag("GUIDebug"));
		foreach (string screen in Screens) Assert.False(Shown(screen));
		foreach (string hidden in new[] { "BossHealth", "BossHealth1", "NavArrow", "pointer" }) Assert.False(Shown(hidden));
		Assert.Equal(0f, Clip("GameController").alpha);
		// With a pad connected the touch buttons are moved to x -99999; otherwise PauseButton
		// stays at its laid-out -6 and Button1 at 0.
		Assert.Equal(moga ? -99999f : -6f, GameObject.Find("PauseButton").transform.position.x);
		Assert.Equal(moga ? -99999f : 0f, GameObject.FindWithTag("Button1").transform.position.x);
		Assert.DoesNotContain(Engine.log, l => l.StartsWith("Error") || l.StartsWith("Exception"));
	}

	[Fact]
	public void HudUpdatesMoveTheMetersAndShowRyo()
	{
		UIContainer ui = Level("Level 2");
		ui.UpdateHealthBar(0);
		// A health of 0 shows frame 1, the first frame.
		Assert.Equal(1, Clip("UsagiHealth").getCurrentFrame());
		ui.UpdateHealthBar(57);
		Assert.Equal(57, Clip("UsagiHealth").getCurrentFrame());
		ui.UpdatePowerMeter(40);
		Assert.Equal(40, Clip("PowerMeter").getCurrentFrame());
		MovieClip boss = ui.bossHealth.GetComponent<MovieClipBehaviour>().movieClip, boss1 = ui.bossHealth1.GetComponent<MovieClipBehaviour>().movieClip;
		ui.UpdateBossBar(80);
		ui.UpdateSecondBossBar(30);
		// After the swap, UpdateBossBar drives the second clip: boss keeps 80 and boss1 goes from
		// 30 to 20.
		ui.SwapBossHealthMeters();
		ui.UpdateBossBar(20);
		Assert.Equal(80, boss.getCurrentFrame());
		Assert.Equal(20, boss1.getCurrentFrame());
		// Coins add up in "ryoAmount": 25 + 5 = 30.
		ui.AddCoin(25);
		ui.AddCoin(5);
		Assert.Equal(30, StorageManager.Get("ryoAmount"));
		Assert.Equal("30", Text("RyoText"));
		ui.ToggleNavArrow(true);
		Assert.True(Shown("NavArrow"));
		// The controller clip keeps alpha 0 while the rest take 0.5.
		ui.UpdateAllAlpha(0.5f);
		Assert.Equal(0.5f, Clip("UsagiHealth").alpha);
		Assert.Equal(0f, Clip("GameController").alpha);
	}

	[Fact]
	public void PauseFreezesEnemiesAndPlayerResumeUndoesItAndBackToMapLoadsFrontEnd()
	{
		UIContainer ui = Level("Level 2");
		GameObject bandit = GameObject.Find("bandit_1"), ignoring = GameObject.Find("bandit_2");
		// Pausing stops bandit_1's walk clip and sets the player's idle speed to 0.
		Click("PauseButton");
		Assert.True(ui.IsPaused());
		Assert.True(Shown("MainPauseScreen"));
		Assert.Equal("Mission 2: Village", Text("MissionNameText"));
		Assert.False(Shown("PauseButton"));
		Assert.False(bandit.animation.IsPlaying("walk"));
		Assert.Equal(0f, Player.animation["idle"].speed);
		Click("ResumeButton");
		Assert.False(ui.IsPaused());
		Assert.False(Shown("MainPauseScreen"));
		// Resume enables bandit_1's AIFollow and the player's scripts, though all began disabled,
		// but leaves bandit_2's off because it ignores the pause toggle.
		Assert.True(bandit.GetComponent<AIFollow>().enabled);
		Assert.False(ignoring.GetComponent<AIFollow>().enabled);
		Assert.True(Player.GetComponent<PlayerAttack>().enabled);
		Assert.True(Player.GetComponent<PlayerMovement>().enabled);
		Assert.Equal(1f, Player.animation["idle"].speed);

		// Boss music is playing before leaving, so the map load is what brings the main clip back.
		GameObject.FindWithTag("MCP").GetComponent<MCP>().PlayBossMusic();
		Click("PauseButton");
		Assert.False(Player.GetComponent<PlayerAttack>().enabled);
		Assert.False(Player.GetComponent<PlayerMovement>().enabled);
		Click("BackToMapButtonMain");
		Assert.Equal("FrontEnd", Application.loadedLevelName);
		Assert.Equal("main music", GameObject.FindWithTag("MCP").audio.clip.name);
	}

	[Fact]
	public void PowerAttackChoiceSetsTheUnlockedOneAndIgnoresLockedOnes()
	{
		// With attacks 1 and 3 unlocked, the pause screen starts by showing button 01, not 03.
		Mastery.UnlockCombo("powerattack1");
		Mastery.UnlockCombo("powerattack3");
		Level("Level 2");
		Click("PauseButton");
		Assert.False(Shown("PowerAttack03Button"));
		Click("PowerAttack01Button");
		Assert.True(Shown("PowerAttackSelectScreen"));
		// A locked attack shows at half alpha, and clicking it changes nothing: the select screen
		// stays up and no value is stored.
		Assert.Equal(0.5f, Clip("PAB_2").alpha);
		Assert.Equal(1f, Clip("PAB_3").alpha);
		Click("PAB_2");
		Assert.True(Shown("PowerAttackSelectScreen"));
		Assert.Null(StorageManager.Get("CurrentPowerAttack"));
		// Choosing 3 stores it, sets the player's private field and returns to the pause screen
		// showing button 03.
		Click("PAB_3");
		Assert.Equal(3, StorageManager.Get("CurrentPowerAttack"));
		Assert.Equal(3, Private<int>(Player.GetComponent<PlayerAttack>(), "current_power_attack"));
		Assert.True(Shown("MainPauseScreen"));
		Assert.True(Shown("PowerAttack03Button"));
		Assert.False(Shown("PowerAttack01Button"));
	}

	[Fact]
	public void SupportScreenOpensTheWebPagesAndAsksForAReview()
	{
		Level("Level 2");
		Click("PauseButton");
		Click("SupportButton");
		foreach (string button in new[] { "AboutButton", "NewsletterButton", "SuggestionButton", "RateButton" }) Click(button);
		Assert.True(Logged("EtceteraAndroid.showWebView: http://www.studio.example/about.php"));
		Assert.True(Logged("EtceteraAndroid.showWebView: http://www.gamesite.example/"));
		Assert.True(Logged("EtceteraAndroid.showWebView: http://www.gamesite.example/contact.php?userid=myusername&version=1.0.8"));
		Assert.True(Logged("EtceteraAndroid.askForReviewNow: Do you like this game? / Please review the game if you do!"));

		// Holding the stick over the last touch presses that button once, not every frame.
		int opened = Engine.log.FindAll(l => l.Contains("askForReviewNow")).Count;
		// Half a second of holding spans many frames yet adds only one review request.
		Input.SetAxis("Horizontal", 1);
		Engine.Run(0.5f);
		Input.SetAxis("Horizontal", 0);
		Engine.Run(0.2f);
		Assert.Equal(opened + 1, Engine.log.FindAll(l => l.Contains("askForReviewNow")).Count);
		Click("SupportBackButton");
		Assert.True(Shown("MainPauseScreen"));
	}

	[Fact]
	public void HelpShowsCombosDimmedWhenLockedAndTheBowDemoWithTheBow()
	{
		Mastery.UnlockCombo("tripleThreat");
		Level("Level 2");
		Click("PauseButton");
		Click("HelpButton");
		// With no pad connected, only the touch background is shown.
		Assert.True(Shown("BGTouch"));
		Assert.False(Shown("BGGameStick") || Shown("BGMogaPro") || Shown("BGMogaPocket"));
		Click("CombosButton");
		// Unlocked combos are at alpha 1, locked ones at 0.3.
		Assert.Equal(1f, Clip("TripleThreatText").alpha);
		Assert.Equal(0.3f, Clip("OverheadChop").alpha);
		Assert.Equal("Triple Threat", Text("TripleThreatText"));
		Assert.Equal("Chop,Thrust,Hack", Text("ChopThrustHackText"));
		Assert.False(Shown("BowButton"));

		// The bow button appears only after going back and reopening the combos screen with
		// "HasBow" set.
		StorageManager.Set("HasBow", 1);
		Click("CombosBackButton");
		Click("CombosButton");
		Click("BowButton");
		Assert.True(Shown("BowAndArrowScreen"));
		Assert.False(Shown("Reward"));
		// The bow demo hides the player's mesh and after 0.8 s plays "shootArrowStraight"; leaving
		// returns to the combos screen and shows the mesh again.
		Assert.False(MeshShown);
		Engine.Run(0.8f);
		Assert.True(GameObject.Find("usagi BowArrow").animation.IsPlaying("shootArrowStraight"));
		Click("ExitArrowHelpButton");
		Assert.True(Shown("CombosScreen"));
		Assert.True(MeshShown);
	}

	[Theory]
	[InlineData("tripleThreat", "You have unlocked a new combo!", "To use this combo press:", "Light_01 Light_02 Heavy_03")]
	[InlineData("spinJump", "You have unlocked a new combo!", "To use this combo double tap left thumb:", "ThumbAttackUnlock")]
	[InlineData("powerattack2", "You have unlocked a power attack!", "To use this power attack press:", "PowerMeterButton")]
	public void UnlockPopupShowsTheComboAndAClickUnpauses(string combo, string title, string howTo, string icons)
	{
		UIContainer ui = Level("Level 2");
		ui.ShowInGamePowerAttackPopup(combo);
		Engine.Run(0.1f);
		Assert.True(ui.IsPaused());
		Assert.Equal(title, Text("UnlockNameText"));
		Assert.Equal(howTo, Text("ToUseText"));
		// FindAll keeps the array order, so the icons are listed in that order: three buttons for
		// a button combo, the thumb icon for spinJump, the meter button for a power attack.
		Assert.Equal(icons, string.Join(" ", System.Array.FindAll(new[] { "Light_01", "Light_02", "Light_03", "Heavy_01", "Heavy_02", "Heavy_03",
			"ThumbAttackUnlock", "PowerMeterButton" }, Shown)));
		// The popup pauses the game, plays the UI copy and hides the player's mesh until OK is
		// clicked.
		Assert.True(GameObject.Find("usagi UI").animation.isPlaying);
		Assert.False(MeshShown);
		Click("UnlockOkButton");
		Assert.False(ui.IsPaused());
		Assert.False(Shown("AttackUnlockInGameScreen"));
		Assert.False(ui.GetUIShowingAttackUpgrade());
		Assert.True(MeshShown);
	}

	[Theory]
	[InlineData("Level 3-2 Mansion Dojo", "ExitBtn", true)]
	[InlineData("Level 4-1 Forest", "ExitArrowHelpButton", false)]
	public void BowRewardGivesTheBowAndLeadsToVictoryOnlyInLevel3(string scene, string exit, bool victory)
	{
		UIContainer ui = Level(scene);
		// Started as a coroutine; a frame later the bow is stored in "HasBow".
		ui.StartCoroutine(ui.ShowBowAndArrowScreen());
		Engine.Run(0.1f);
		Assert.Equal(1, StorageManager.Get("HasBow"));
		Assert.True(Shown("BowAndArrowScreen"));
		Click(exit);
		Assert.False(Shown("BowAndArrowScreen"));
		// Only the Level 3 dojo goes on to the victory screen, which stays paused; in Forest the
		// bow screen just closes.
		Assert.Equal(victory, Shown("VictoryScreen"));
		Assert.Equal(victory, ui.IsPaused());
	}

	[Fact]
	public void VictoryKeepsTheBestScoreShowsNewCombosThenMedalsAndGoesOn()
	{
		UIContainer ui = Level("Level 4-1 Forest");
		// The stored best of 3000 is beaten by 4500, so 4500 is written.
		StorageManager.Set("ScoreLevel 4-1 Forest", 3000);
		StorageManager.Set("ryoAmount", 120);
		Player.GetComponent<PlayerAttack>().SetCurrentScore(4500);
		ui.SendMessage("ShowVictoryScreen");
		Engine.Run(0.1f);
		Assert.Equal(4500, StorageManager.Get("ScoreLevel 4-1 Forest"));
		// Mastery for level 4 becomes 1, and a new power-attack popup comes before the victory
		// screen.
		Assert.Equal(1, Mastery.Get(4));
		Assert.Equal("You have unlocked a power attack!", Text("UnlockNameText"));
		Assert.False(Shown("VictoryScreen"));
		Click("UnlockOkButton");
		Assert.True(Shown("VictoryScreen"));
		Assert.Equal("120", Text("RyoValueUITextVictory"));
		Assert.Equal("4500", Text("TotalScoreValue"));
		// The next mastery target shown is 8000, with medal frames 1, 2 and 2.
		Assert.Equal("8000", Text("NextMasteryValue"));
		Assert.Equal(new[] { 1, 2, 2 }, System.Array.ConvertAll(new[] { "Mastery_01", "Mastery_02", "Mastery_03" }, m => Clip(m).getCurrentFrame()));
		Click("NextLevelButton");
		// Next level from Forest goes to the ad scene with exit code 3.
		Assert.Equal("Usagi Free Ad", Application.loadedLevelName);
		Assert.Equal(3, StorageManager.Get("FreeAdExitCode"));
	}

	[Theory]
	[InlineData("Level 1", 3, 1, 1, 2)]
	[InlineData("Level 3-5 Mansion Boss", 3, 0, 1, 1)]
	[InlineData("Level 12-1 Yokai Hub", 3, 1, 0, 1)]
	[InlineData("Level 12-1 Yokai Hub", 2, 1, 1, 1)]
	public void VictoryResetsHubProgressAndOpensLevelsAsCoded(string scene, int shintaiHeld, int mansionKey, int shintai, int maxLevel)
	{
		UIContainer ui = Level(scene);
		// Every key is held and relics up to shintaiHeld, so each case shows what victory clears:
		// the mansion boss clears the keys, the yokai hub clears relics only when all three are
		// held, and Level 1 clears neither while storing 2 as "maxLevelLoaded".
		for (int i = 1; i <= 3; i++)
		{
			StorageManager.Set("mansionKey_0" + i, 1);
			StorageManager.Set("shintai_0" + i, i <= shintaiHeld ? 1 : 0);
		}
		ui.SendMessage("ShowVictoryScreen");
		Engine.Run(0.1f);
		Assert.True(Shown("VictoryScreen"));
		Assert.Equal(mansionKey, StorageManager.Get("mansionKey_01"));
		Assert.Equal(shintai, StorageManager.Get("shintai_01"));
		Assert.Equal(maxLevel, StorageManager.Get("maxLevelLoaded"));
	}

	[Theory]
	[InlineData("Level 4-1 Forest", "MapButton")]
	[InlineData("Level 2", "NextLevelButton")]
	public void VictoryLeavesForTheMapAfterLevel2OrByMapButton(string scene, string button)
	{
		UIContainer ui = Level(scene);
		// Nulled so that victory runs with no boss bar.
		ui.bossHealth = null; // a level with no boss bar
		ui.SendMessage("ShowVictoryScreen");
		Engine.Run(0.1f);
		Click(button);
		Assert.Equal("Usagi Free Ad", Application.loadedLevelName);
		// Both routes go to the ad scene with exit code 1.
		Assert.Equal(1, StorageManager.Get("FreeAdExitCode"));
	}

	[Fact]
	public void Level99VictoryShowsOnlyRyoAndScore()
	{
		UIContainer ui = Level("Level 99");
		StorageManager.Set("ryoAmount", 321);
		Player.GetComponent<PlayerAttack>().SetCurrentScore(1234);
		ui.ShowLevel99VictoryScreen();
		Engine.Run(0.1f);
		Assert.True(Shown("VictoryScreen"));
		Assert.Equal("321", Text("RyoValueUITextVictory"));
		Assert.Equal("1234", Text("TotalScoreValue"));
		// Level 99 shows no mastery target, gives no mastery and stores no best score.
		Assert.Equal("0", Text("NextMasteryValue"));
		Assert.Equal(0, Mastery.Get(99));
		Assert.Null(StorageManager.Get("ScoreLevel 99"));
		Click("NextLevelButton");
		Assert.Equal(1, StorageManager.Get("FreeAdExitCode"));
	}

	[Theory]
	[InlineData("PlayAgainButton", 2, "Level 4-1 Forest")]
	[InlineData("PurchaseUpgradesButton", 1, null)]
	[InlineData("BackToMapButtonDefeat", 1, null)]
	public void DefeatLeavesForTheAdSceneWithItsExitCode(string button, int code, string playAgainLevel)
	{
		UIContainer ui = Level("Level 4-1 Forest");
		StorageManager.Set("ryoAmount", 75);
		ui.SendMessage("ShowDefeatScreen");
		Engine.Run(0.1f);
		Assert.Equal("75", Text("RyoValueUITextDefeat"));
		Click(button);
		Assert.Equal("Usagi Free Ad", Application.loadedLevelName);
		// Play again uses code 2 and stores the level to return to; the other buttons use 1 and
		// store none.
		Assert.Equal(code, StorageManager.Get("FreeAdExitCode"));
		Assert.Equal(playAgainLevel, StorageManager.Get("FreeAdPlayAgainLevel"));
	}

	[Fact]
	public void ReviveScrollPulsesWhileShownAndStopHidesIt()
	{
		UIContainer ui = Level("Level 2");
		Assert.False(Shown("ReviveScroll"));
		ui.StartCompanionReviveScroll();
		// The pulse starts at 0, crosses about 0.5 at 0.375 s, peaks near 1 at 0.75 s and is back
		// near 0 at 1.5 s.
		Assert.Equal(0f, Clip("ReviveScrollArt").alpha);
		Engine.Run(0.375f);
		Assert.InRange(Clip("ReviveScrollText").alpha, 0.45f, 0.55f);
		Engine.Run(0.375f);
		Assert.InRange(Clip("ReviveScrollArt").alpha, 0.95f, 1f);
		Engine.Run(0.75f);
		Assert.InRange(Clip("ReviveScrollArt").alpha, 0f, 0.05f);
		ui.StopCompanionReviveScroll();
		Assert.False(Shown("ReviveScroll"));
	}

	[Theory]
	[InlineData(10f, 2.9f, 0f)]
	[InlineData(2f, 1.6f, 0.9f)]
	public void DeathBubbleAppearsAtTheEnemyFadesAndGoes(float clipLength, float lastAlive, float alphaThen)
	{
		GameObject prefab = Engine.CreatePrefab("DeathBubble");
		prefab.AddComponent<Animation>().AddClip("animation", clipLength);
		GameObject mesh = new GameObject("unifiedMesh");
		mesh.transform.parent = prefab.transform;
		mesh.AddComponent<MeshRenderer>();
		DeathBubbles bubbles = Scene.Make("DeathBubbles", "DeathBubbles", 0, 0).AddComponent<DeathBubbles>();
		bubbles.deathBubblePrefab = prefab.transform;
		GameObject enemy = Scene.Make("bandit_1", "Enemy", 5, -2);
		Engine.Frame();
		bubbles.Show(enemy.transform, 1f, 3f);
		GameObject bubble = GameObject.Find("DeathBubble(Clone)");
		// With the enemy at (5, -2) and offsets 1 and 3, the bubble lands at (6, 1) with z -0.1.
		Assert.Equal(new Vector3(6, 1, -0.1f), bubble.transform.position);
		Assert.True(bubble.animation.IsPlaying("animation"));
		// With a 10 s clip the bubble is faded out at 2.9 s and gone by 3.1 s; with a 2 s clip it
		// is still at alpha 0.9 at 1.6 s and gone by 1.8 s.
		Engine.Run(lastAlive);
		Assert.True(Shown("DeathBubble(Clone)"));
		Assert.Equal(alphaThen, bubble.transform.Find("unifiedMesh").renderer.material.color.a, 2);
		Engine.Run(0.2f);
		Assert.False(Shown("DeathBubble(Clone)"));
	}

	[Theory]
	[InlineData(1f / 60, "60.0", "green")]
	[InlineData(1f / 20, "20.0", "yellow")]
	[InlineData(1f / 8, "8.0", "red")]
	public void FrameRateCounterAveragesEachIntervalAndColoursIt(float step, string fps, string colour)
	{
		// The fixed step sets each frame's time, so 1/60 gives 60 frames a second.
		Time.fixedStep = step;
		GUIDebug counter = Scene.Make("GUIDebug").AddComponent<GUIDebug>();
		Engine.Run(0.6f);
		// Nothing is drawn until DoMyWindow is called; it shows the averaged rate, coloured green
		// at 60, yellow at 20 and red at 8.
		Assert.Empty(GUI.drawn);
		counter.DoMyWindow(0);
		Assert.StartsWith(fps + " FPS v0.0", GUI.drawn[0]);
		Color expected = colour == "green" ? Color.green : colour == "yellow" ? Color.yellow : Color.red;
		Assert.Equal(expected, Private<Color>(counter, "color"));
	}

	[Fact]
	public void DeviceInfoOverlayLabelsDeviceScreenAndAspect()
	{
		// 1024 / 768 = 1.333, shown as 1.33.
		Screen.width = 1024;
		Screen.height = 768;
		Scene.MainCamera();
		Scene.Make("dbginfo").AddComponent<dbginfo>();
		Engine.Frame();
		Assert.Contains("SystemInfo.deviceModel: PC", GUI.drawn);
		Assert.Contains("SystemInfo.deviceName\t: " + SystemInfo.deviceName, GUI.drawn);
		Assert.Contains("Screen size: (1024,768)", GUI.drawn);
		Assert.Contains("aspect: 1.33", GUI.drawn);
	}
}
