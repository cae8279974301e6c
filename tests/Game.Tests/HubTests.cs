/*
 * Drives the hub and room levels that HubKit builds, plus the secret shrine, the wall eye and the
 * controller demo, advancing time with Engine.Run and Engine.Frame and then checking the scene,
 * StorageManager and the engine log. Hub tests put keys or relics and "xferScore" in storage
 * before loading, so the hub's start-up reads them. They then walk the player onto an arrow and
 * check that the fade ends in the room's level with the score saved. Room tests drop the exit
 * item, walk onto it, and check its storage flag and the way back to the hub.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The hub levels and their rooms, the secret shrine, the wall eye and the controller demo.</summary>
public class HubTests : GameTest
{
	/// <summary>
	/// Listed in the order HubKit lays them out, 5 units apart from x 5: DojoArrow at x 5,
	/// BathArrow at 10, KitchenArrow at 15 and BossArrow at 20.
	/// </summary>
	static readonly string[] mansionArrows = { "DojoArrow", "BathArrow", "KitchenArrow", "BossArrow" };
	static readonly string[] yokaiArrows = { "WallArrow", "StreamArrow", "MistyPathArrow" };

	/// <summary>
	/// Keeps the given order, so every expected list must follow the array order; an arrow the hub
	/// has hidden is not found and drops out.
	/// </summary>
	static string[] Shown(string[] arrows) { return arrows.Where(a => GameObject.Find(a) != null).ToArray(); }

	/// <summary>
	/// q and -q are the same rotation, so components can't be compared one by one; |dot| is the
	/// cosine of half the angle between them, and 0.9999 lets rotations within about 1.6 degrees
	/// pass (half-angle about 0.81 degrees).
	/// </summary>
	static void Same(Quaternion expected, Quaternion actual)
	{
		float dot = expected.x * actual.x + expected.y * actual.y + expected.z * actual.z + expected.w * actual.w;
		Assert.True(Mathf.Abs(dot) > 0.9999f, "rotation " + actual.x + " " + actual.y + " " + actual.z + " " + actual.w);
	}

	/// <summary>
	/// Read from the CameraScroll that HubKit leaves disabled on the camera; the hub script sets
	/// the kill count for its first wave.
	/// </summary>
	static int Wave1Kills { get { return Camera.main.GetComponent<CameraScroll>().wave_1_kills; } }

	// ---- mansion hub ----

	[Theory]
	[InlineData("BathArrow", 0.71f, 1f, "Level 3-3 Mansion Baths")]
	[InlineData("KitchenArrow", 1.26f, -0.71f, "Level 3-4 Mansion Kitchen")]
	public void MansionHubWithSomeKeysOpensTheRoomsLeftAndLoadsTheOneWalkedOnto(string arrow, float dx, float dy, string level)
	{
		// With only key 01 held, the Dojo arrow stays hidden along with the boss arrow, leaving
		// Bath and Kitchen.
		StorageManager.Set("mansionKey_01", 1);
		StorageManager.Set("xferScore", 1234);
		HubKit.Hub<MansionHub>("Level 3-1 Mansion Hub", mansionArrows);
		Engine.Run(0.1f);
		// The hub places the player at x -1 on start and loads the carried score into it.
		Assert.Equal(-1f, HubKit.Player.transform.position.x);
		Assert.Equal(new[] { "BathArrow", "KitchenArrow" }, Shown(mansionArrows));
		// A return visit skips the opening: Wave 1a is removed and no cutscene begins.
		Assert.Null(GameObject.Find("Wave 1a"));
		Assert.Equal(1234, HubKit.Player.GetCurrentScore());
		Assert.False(HubKit.BeganCutscene(0));

		// Changing the score before leaving shows that the hub saves the live score, not the one
		// it loaded.
		HubKit.Player.SetCurrentScore(1500);
		// WalkOnto lowers the player by 1.16, so for BathArrow at x 10 the player lands at (10.71,
		// -0.16), and for KitchenArrow at x 15 at (16.26, -1.87).
		HubKit.WalkOnto(GameObject.Find(arrow).transform, dx, dy);
		// At 1.9 s the fade is almost opaque but the hub is still loaded; by 2.1 s the room has
		// replaced it.
		Engine.Run(1.9f);
		Assert.Equal("Level 3-1 Mansion Hub", Application.loadedLevelName);
		Assert.True(HubKit.Fade.color.a > 0.9f);
		Engine.Run(0.2f);
		Assert.Equal(level, Application.loadedLevelName);
		Assert.Equal(1500, StorageManager.Get("xferScore"));
	}

	[Fact]
	public void MansionHubFirstVisitPlaysTheOpeningAndMovesOnToTheNextCutsceneWithoutExits()
	{
		StorageManager.Set("xferScore", 900);
		HubKit.Hub<MansionHub>("Level 3-1 Mansion Hub", mansionArrows);
		Engine.Run(0.3f);
		Assert.True(HubKit.BeganCutscene(0));
		// The opening wave needs 6 kills, against 4 once all keys are held.
		Assert.Equal(6, Wave1Kills);
		Assert.Equal(0, StorageManager.Get("tmpXferScore"));
		Assert.Null(GameObject.Find("Wave 1b"));
		Assert.NotNull(GameObject.Find("Wave 1a"));
		// Called directly to stand for the wave being cleared.
		Camera.main.GetComponent<MansionHub>().HandleAllEnemiesKilled();
		Engine.Run(0.1f);
		// The manager has no cutscenes, so after the opening its index goes back and the follow-up
		// cutscene counts again as index 0, giving two begins.
		Assert.Equal(2, HubKit.Cutscenes(0));
		Assert.Empty(Shown(mansionArrows));
	}

	[Fact]
	public void MansionHubWithAllKeysOpensOnlyTheBossRoomOnceTheWaveIsBeaten()
	{
		// All three keys give cutscene index 2 and a four-kill wave, with every arrow hidden until
		// the wave is beaten.
		foreach (string key in new[] { "mansionKey_01", "mansionKey_02", "mansionKey_03" }) StorageManager.Set(key, 1);
		StorageManager.Set("xferScore", 2000);
		HubKit.Hub<MansionHub>("Level 3-1 Mansion Hub", mansionArrows);
		Engine.Run(0.3f);
		Assert.True(HubKit.BeganCutscene(2));
		Assert.Equal(4, Wave1Kills);
		Assert.Equal(2000, HubKit.Player.GetCurrentScore());
		Assert.Empty(Shown(mansionArrows));
		Camera.main.GetComponent<MansionHub>().HandleAllEnemiesKilled();
		// The boss arrow shows as soon as HandleAllEnemiesKilled returns, with no frame run.
		Assert.Equal(new[] { "BossArrow" }, Shown(mansionArrows));
		HubKit.WalkOnto(GameObject.Find("BossArrow").transform, 0.71f, 1f);
		Engine.Run(2.1f);
		Assert.Equal("Level 3-5 Mansion Boss", Application.loadedLevelName);
	}

	// ---- mansion rooms ----

	[Fact]
	public void MansionRoomKeyDropsAndPickingItUpRecordsItAndReturnsToTheHub()
	{
		// The room carries the score in: 0 while still fading in after 1 s, 700 once the fade has
		// cleared by 2.1 s.
		StorageManager.Set("xferScore", 700);
		MansionRoom room = HubKit.Room<MansionRoom>("Level 3-4 Mansion Kitchen", "BlueKey");
		Engine.Run(1f);
		Assert.Null(GameObject.FindWithTag("Exit Item"));
		Assert.Equal(0, HubKit.Player.GetCurrentScore());
		Engine.Run(1.1f);
		Assert.Equal(0f, HubKit.Fade.color.a);
		Assert.Equal(700, HubKit.Player.GetCurrentScore());
		Assert.True(HubKit.BeganCutscene(0));

		// Dropped at height 2, the key settles at y 0 within 1.1 s, keeping its x.
		room.ShowRoomItemAtLocation(new Vector3(10, 2, 0));
		Engine.Run(1.1f);
		GameObject key = GameObject.FindWithTag("Exit Item");
		Assert.Equal(new Vector3(10, 0, 0), key.transform.position);
		HubKit.Player.SetCurrentScore(750);
		// With no offset, one frame is enough for the pickup; the kitchen records key 03.
		HubKit.WalkOnto(key.transform, 0, 0);
		Engine.Frame();
		Assert.Null(GameObject.FindWithTag("Exit Item"));
		Assert.Equal(1, StorageManager.Get("mansionKey_03"));
		// About 2 s later the hub is back, with the 750 set before pickup saved as "xferScore".
		Engine.Run(2.1f);
		Assert.Equal("Level 3-1 Mansion Hub", Application.loadedLevelName);
		Assert.Equal(750, StorageManager.Get("xferScore"));
	}

	/// <summary>
	/// Each room clamps the item's x to its own limit: the Dojo turns 35 into 29 but leaves 28,
	/// while the Baths turn 28 into 27.
	/// </summary>
	[Theory]
	[InlineData("Level 3-2 Mansion Dojo", 35f, 29f)]
	[InlineData("Level 3-2 Mansion Dojo", 28f, 28f)]
	[InlineData("Level 3-3 Mansion Baths", 28f, 27f)]
	public void MansionRoomKeepsTheDroppedKeyInsideTheRoom(string level, float x, float kept)
	{
		MansionRoom room = HubKit.Room<MansionRoom>(level, "GreenKey");
		Engine.Frame();
		// ShowRoomItem with "none" places the item at once, so no frame runs before the check.
		room.ShowRoomItem("none", new Vector3(x, 0, 0));
		Assert.Equal(kept, GameObject.FindWithTag("Exit Item").transform.position.x);
	}

	[Fact]
	public void MansionBossRoomExitArrowQueuesLevel4AndLoadsLoading()
	{
		MansionRoom room = HubKit.Room<MansionRoom>("Level 3-5 Mansion Boss", "ExitArrow");
		Engine.Run(2.1f);
		room.ShowRoomItemAtLocation(new Vector3(3, 2, 0));
		Engine.Run(1.1f);
		// A click loads "Loading" straight away, with the next level queued in "LevelToLoad".
		Scene.Click(GameObject.Find("ExitArrow"));
		Assert.Equal("Loading", Application.loadedLevelName);
		Assert.Equal("Level 4-1 Forest", StorageManager.Get("LevelToLoad"));
	}

	// ---- yokai hub ----

	[Fact]
	public void YokaiHubWithSomeRelicsOpensThePathsLeftAndLoadsTheOneWalkedOnto()
	{
		// Holding relic 02 hides only StreamArrow, the second path.
		StorageManager.Set("shintai_02", 1);
		StorageManager.Set("xferScore", 3000);
		HubKit.Hub<YokaiHub>("Level 12-1 Yokai Hub", yokaiArrows);
		// Made after loading but before any frame, so the hub's start-up finds it and starts its 2
		// s "idle1" clip.
		Scene.Make("tree-unkillable").AddComponent<Animation>().AddClip("idle1", 2f);
		Engine.Run(0.1f);
		Assert.Equal(-1f, HubKit.Player.transform.position.x);
		Assert.Equal(new[] { "WallArrow", "MistyPathArrow" }, Shown(yokaiArrows));
		Assert.Null(GameObject.Find("Wave 2"));
		Assert.True(GameObject.Find("tree-unkillable").animation.IsPlaying("idle1"));
		Assert.Equal(3000, HubKit.Player.GetCurrentScore());
		// With only some relics held, three kills still don't count as the tree killed.
		HubKit.Player.num_kills = 3;
		Assert.False(Camera.main.GetComponent<YokaiHub>().HaveKilledTree());

		HubKit.WalkOnto(GameObject.Find("MistyPathArrow").transform, 0.71f, 1f);
		Engine.Run(2.1f);
		Assert.Equal("Level 12-4 Yokai Misty Path", Application.loadedLevelName);
		Assert.Equal(3000, StorageManager.Get("xferScore"));
	}

	[Fact]
	public void YokaiHubWithAllRelicsWakesTheTreeBossAndReportsItsDefeat()
	{
		// With all three relics the hub wakes the tree boss, removes "tree-unkillable", sets a
		// one-kill wave and begins cutscene 2.
		foreach (string relic in new[] { "shintai_01", "shintai_02", "shintai_03" }) StorageManager.Set(relic, 1);
		HubKit.Hub<YokaiHub>("Level 12-1 Yokai Hub", yokaiArrows);
		TreeBoss tree = Scene.Make("tree").AddComponent<TreeBoss>();
		tree.is_melee = true;
		tree.enemy_count = 99;
		Scene.Make("tree-unkillable");
		Engine.Run(0.2f);
		Assert.True(tree.enabled);
		Assert.Null(GameObject.Find("tree-unkillable"));
		Assert.Equal(1, Wave1Kills);
		Assert.True(HubKit.BeganCutscene(2));
		YokaiHub hub = Camera.main.GetComponent<YokaiHub>();
		// HaveKilledTree is false at no kills and turns true at the one kill the wave asks for.
		Assert.False(hub.HaveKilledTree());
		HubKit.Player.num_kills = 1;
		Assert.True(hub.HaveKilledTree());
	}

	[Fact]
	public void YokaiHubFirstVisitPlaysTheOpening()
	{
		// With nothing in storage: the opening cutscene, a five-kill wave, no Wave 2 and no paths.
		HubKit.Hub<YokaiHub>("Level 12-1 Yokai Hub", yokaiArrows);
		Engine.Run(0.1f);
		Assert.True(HubKit.BeganCutscene(0));
		Assert.Equal(5, Wave1Kills);
		Assert.Null(GameObject.Find("Wave 2"));
		Assert.Empty(Shown(yokaiArrows));
	}

	// ---- yokai rooms ----

	[Theory]
	[InlineData("Level 12-2 Yokai Wall", "ShintaiContainer", 1.75f, "shintai_01")]
	[InlineData("Level 12-4 Yokai Misty Path", "ShintaiVase", -0.65f, "shintai_03")]
	public void YokaiRoomRelicDropsAndPickingItUpRecordsItAndReturnsToTheHub(string level, string relic, float dx, string key)
	{
		YokaiRoom room = HubKit.Room<YokaiRoom>(level, relic);
		Engine.Run(2.1f);
		Assert.True(HubKit.BeganCutscene(0));
		// The relic drops from height 2 for 1.1 s before the player reaches it; dx is 1.75 for the
		// Wall container and -0.65 for the Misty Path vase.
		room.ShowRoomItem("none", new Vector3(10, 2, 0));
		Engine.Run(1.1f);
		HubKit.WalkOnto(GameObject.FindWithTag("Exit Item").transform, dx, 0);
		Engine.Frame();
		Assert.Equal(1, StorageManager.Get(key));
		Assert.Null(GameObject.FindWithTag("Exit Item"));
		Engine.Run(2.1f);
		Assert.Equal("Level 12-1 Yokai Hub", Application.loadedLevelName);
	}

	// ---- secret shrine ----

	[Theory]
	[InlineData("Level 9-1 Secret Shrine", 0)]
	[InlineData("Level 9-2 Secret Shrine Cave", 4321)]
	public void SecretShrineFadesInStartsTheCutsceneAndCarriesTheScore(string level, int score)
	{
		StorageManager.Set("xferScore", 4321);
		StorageManager.Set("tmpXferScore", 5);
		HubKit.Load(level, camera => camera.AddComponent<Level9Controller>());
		Engine.Run(1f);
		// Nothing begins during the first second of the fade-in; by 2.1 s the fade is gone and
		// cutscene 0 has begun.
		Assert.False(HubKit.BeganCutscene(0));
		Engine.Run(1.1f);
		Assert.Equal(0f, HubKit.Fade.color.a);
		Assert.True(HubKit.BeganCutscene(0));
		// Level 9-1 starts the player at 0 and clears "tmpXferScore"; Level 9-2 carries 4321 and
		// leaves "tmpXferScore" at 5.
		Assert.Equal(score, HubKit.Player.GetCurrentScore());
		Assert.Equal(score == 0 ? 0 : 5, StorageManager.Get("tmpXferScore"));
	}

	// ---- wall eye ----

	[Fact]
	public void WallEyePupilFollowsThePlayerAndTheLidBlinksEveryFiveSeconds()
	{
		WallEye eye = HubKit.Eye(true);
		Transform player = GameObject.FindWithTag("Player").transform;
		pumpkin.display.MovieClip lid = eye.lid.GetComponent<MovieClipBehaviour>().movieClip;
		player.position = new Vector3(0, -0.32f, 0);
		Engine.Frame();
		Assert.Equal(0f, eye.pupil.transform.localPosition.x, 3);
		Assert.Equal(0f, eye.pupil.transform.localPosition.y, 3);
		// Far up and to the right, the pupil stops at (0.34, -0.27); at x -6.23 on the centred
		// height it reaches -0.34 across and 0 down.
		player.position = new Vector3(40, 30, 0);
		Engine.Frame();
		Assert.Equal(new Vector3(0.34f, -0.27f, 0), eye.pupil.transform.localPosition);
		player.position = new Vector3(-6.23f, -0.32f, 0);
		Engine.Run(4.8f);
		Assert.Equal(new Vector3(-0.34f, 0, 0), eye.pupil.transform.localPosition);
		// At 4.8 s the lid is on its last frame, 10; by 5 s it plays backwards for a blink, and by
		// 5.3 s it is back at frame 10.
		Assert.Equal(10, lid.getCurrentFrame());
		Engine.Run(0.2f);
		Assert.True(lid.isPlayingBackwards);
		Engine.Run(0.3f);
		Assert.Equal(10, lid.getCurrentFrame());
		// SetIgnoreBlink holds the lid at frame 10 through the next five seconds.
		eye.SetIgnoreBlink(true);
		Engine.Run(5f);
		Assert.False(lid.isPlayingBackwards);
		Assert.Equal(10, lid.getCurrentFrame());
	}

	[Fact]
	public void WallEyeWithoutALidLogsIt()
	{
		HubKit.Eye(false);
		Engine.Frame();
		Assert.True(Logged("ERROR: null lid"));
	}

	// ---- controller demo ----

	[Theory]
	[InlineData(MogaInput.PVersion.DefaultMoga, "Controller_Model", "Controller_Model_Pro")]
	[InlineData(MogaInput.PVersion.MogaPro, "Controller_Model_Pro", "Controller_Model")]
	public void ControllerDemoDetectsThenShowsTheConnectedModel(int version, string shown, string hidden)
	{
		HubKit.ControllerDemo();
		GameObject.Find("Controller_Model").transform.rotation = Quaternion.Euler(0, 30, 0);
		Engine.Frame();
		// While detecting, the model is put back to the rotation recorded on the first frame, so
		// this change is undone by the next frame.
		GameObject.Find("Controller_Model").transform.rotation = Quaternion.Euler(10, 0, 0);
		Engine.Frame();
		Renderer detecting = GameObject.Find("Detecting").renderer;
		Assert.True(detecting.enabled);
		Assert.Equal(0.4f, GameObject.Find("Directional light").light.intensity);
		Same(Quaternion.Euler(0, 30, 0), GameObject.Find("Controller_Model").transform.rotation);
		// Setting the version and connecting hides the detecting plane and leaves only the
		// matching model findable.
		MogaInput.version = version;
		MogaInput.connected = true;
		Engine.Frame();
		Assert.False(detecting.enabled);
		Assert.NotNull(GameObject.Find(shown));
		Assert.Null(GameObject.Find(hidden));
		MogaInput.connected = false;
		Engine.Frame();
		Assert.True(detecting.enabled);
	}

	[Fact]
	public void ControllerDemoMirrorsTheProPadAndResetsOnTheShoulderButtons()
	{
		HubKit.ControllerDemo();
		MogaInput.version = MogaInput.PVersion.MogaPro;
		MogaInput.connected = true;
		Engine.Frame();
		Transform model = GameObject.Find("Controller_Model_Pro").transform;
		Transform a = GameObject.Find("A_Pro").transform, nub = GameObject.Find("Left_Nub_Pro").transform, r2 = GameObject.Find("R2_Pro").transform;

		Input.SetKey(KeyCode.JoystickButton0, true);
		Input.SetAxis("Horizontal", 1);
		Input.SetAxis("R2", 1);
		// After 0.25 s held, A_Pro is pushed 0.03 back in z, the left nub turned -20 degrees about
		// y and R2_Pro -12.5 degrees about z; one frame after release each is back at rest.
		Engine.Run(0.25f);
		Assert.Equal(-0.03f, a.position.z, 4);
		Same(Quaternion.Euler(0, -20, 0), nub.rotation);
		Same(Quaternion.Euler(0, 0, -12.5f), r2.rotation);
		Input.SetKey(KeyCode.JoystickButton0, false);
		Input.SetAxis("Horizontal", 0);
		Input.SetAxis("R2", 0);
		Engine.Frame();
		Assert.Equal(0f, a.position.z, 4);
		Same(Quaternion.identity, nub.rotation);
		Same(Quaternion.identity, r2.rotation);
		Input.SetAxis("Horizontal", 0.5f);
		Engine.Frame();
		// One frame at half deflection only turns the nub 1 degree.
		Same(Quaternion.Euler(0, -1, 0), nub.rotation);
		Input.SetAxis("Horizontal", 0);

		// Buttons 0 and 1 together zero the model's velocity; buttons 4 and 5 together put it back
		// to no rotation.
		model.rigidbody.velocity = Vector3.one;
		Input.SetKey(KeyCode.JoystickButton0, true);
		Input.SetKey(KeyCode.JoystickButton1, true);
		Engine.Frame();
		Assert.Equal(Vector3.zero, model.rigidbody.velocity);

		model.rotation = Quaternion.Euler(10, 20, 30);
		Input.SetKey(KeyCode.JoystickButton4, true);
		Input.SetKey(KeyCode.JoystickButton5, true);
		Engine.Frame();
		Same(Quaternion.identity, model.rotation);
	}
}
