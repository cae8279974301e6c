/*
 * Tests walking, jumping and being dragged, the follow camera with its sections and shakes,
 * blocking by level geometry, parallax layers and depth sorting, all by driving the game's own
 * scripts. Most tests load a level through MovementKit, feed mouse, touch, key or axis input, then
 * advance time with Engine.Frame or Engine.Run and check positions, playing clips or camera state.
 * Input set on Input stays in effect across frames until a test changes it, so a held key or
 * button keeps acting through every later Run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The player's walk, jump and drag, the follow camera with its sections and shake, level
/// geometry, parallax layers and depth sorting, run through the game's scripts.</summary>
public class MovementTests : GameTest
{
	/// <summary>
	/// Each read searches by tag again, so it finds the player of whichever scene is loaded.
	/// </summary>
	static Transform Player { get { return GameObject.FindWithTag("Player").transform; } }
	static Animation Clips { get { return Player.animation; } }

	/// <summary>
	/// The button stays down after this returns; the one frame lets scripts see the press begin at
	/// this point.
	/// </summary>
	static void Press(float x, float y)
	{
		Input.mousePosition = new Vector3(x, y, 0);
		Input.SetMouseButton(0, true);
		Engine.Frame();
	}

	/// <summary>
	/// The release comes one frame after the press: the quick tap the jump tests count as a jump.
	/// </summary>
	static void Tap()
	{
		Press(200, 300);
		Input.SetMouseButton(0, false);
		Engine.Frame();
	}

	[Fact]
	public void DraggingTheStickWalksFacingTheWayAtTenUnitsASecondInsideTheView()
	{
		MovementKit.Level("Level 2");
		// The player starts facing left, so the later scale check shows the walk turned it to face
		// right.
		Player.localScale = new Vector3(-1, 1, 1);
		Engine.Frame();
		Press(200, 300);
		// The pointer sits 120 pixels right of where the press began; reaching x 5 after 0.5 s
		// means 10 units a second.
		Input.mousePosition = new Vector3(320, 300, 0);
		Engine.Run(0.5f);
		Assert.Equal(5f, Player.position.x, 2);
		Assert.Equal(1f, Player.localScale.x);
		Assert.True(Clips.IsPlaying("walkSwordOut"));
		Engine.Run(2f);
		// Two more seconds at that speed would pass x 25, so stopping half a unit inside the
		// camera's right edge shows the walk is held inside the view.
		Assert.Equal(MovementKit.Cam.ViewportToWorldPoint(Vector3.one).x - 0.5f, Player.position.x, 3);
		Input.SetMouseButton(0, false);
		Engine.Run(0.1f);
		Assert.True(Clips.IsPlaying("idle"));
	}

	/// <summary>
	/// Expected x after 0.5 s: full deflection gives 5, half stick gives 3.125, an axis of 0.15
	/// gives no walk, and a drag begun at (100, 700) does not walk either.
	/// </summary>
	[Theory]
	[InlineData("touch", 5f)]
	[InlineData("key", 5f)]
	[InlineData("stick", 3.125f)]
	[InlineData("deadZone", 0f)]
	[InlineData("corner", 0f)]
	public void OtherInputsWalkAtTheirDeflection(string input, float x)
	{
		MovementKit.Level("Level 2");
		Engine.Frame();
		if (input == "touch")
		{
			Input.touches = new[] { new Touch { position = new Vector2(200, 300), phase = TouchPhase.Began } };
			Engine.Frame();
			// The touch moves 120 pixels right of its start, the same drag as the mouse case.
			Input.touches = new[] { new Touch { position = new Vector2(320, 300), phase = TouchPhase.Moved } };
		}
		else if (input == "key") Input.SetKey(KeyCode.RightArrow, true);
		else if (input == "stick" || input == "deadZone") Input.SetAxis("Horizontal", input == "stick" ? 0.5f : 0.15f);
		else
		{
			Press(100, 700);
			Input.mousePosition = new Vector3(220, 700, 0);
		}
		Engine.Run(0.5f);
		Assert.Equal(x, Player.position.x, 0.01f);
	}

	[Theory]
	[InlineData("Level 2", KeyCode.UpArrow, -0.32f)]
	[InlineData("Level 8-1 Swamp", KeyCode.UpArrow, 0.3f)]
	[InlineData("Level 2", KeyCode.DownArrow, -4.4f)]
	public void WalkStaysWithinTheLevelsFloor(string scene, KeyCode key, float y)
	{
		MovementKit.Level(scene);
		// A second of holding reaches the limit; up stops at a height that differs per scene, down
		// stops at -4.4.
		Input.SetKey(key, true);
		Engine.Run(1f);
		Assert.Equal(y, Player.position.y, 3);
	}

	[Theory]
	[InlineData("lightAttack", true)]
	[InlineData("fallDown", true)]
	[InlineData("DoDeath", false)]
	public void AttacksAndFallsHoldThePlayerStillWhileTheyPlayAndDeathForGood(string what, bool movesAfter)
	{
		MovementKit.Level("Level 2");
		Engine.Frame();
		// Death goes in as a message and the others as clips. In both cases x stays 0 through 0.3
		// s, and after one more second the player walks again unless dead.
		if (what == "DoDeath") Player.SendMessage(what);
		else Clips.Play(what);
		Input.SetKey(KeyCode.RightArrow, true);
		Engine.Run(0.3f);
		Assert.Equal(0f, Player.position.x);
		Engine.Run(1f);
		Assert.Equal(movesAfter, Player.position.x > 0);
	}

	[Theory]
	[InlineData("click")]
	[InlineData("tap")]
	[InlineData("button")]
	public void AQuickTapJumpsAndASecondOneSpinsAndShakesTheCamera(string how)
	{
		MovementKit.Level("Level 2");
		PlayerPrefs.SetInt("UnlockspinJump", 1);
		Engine.Frame();
		// Two inputs in a row: the first starts jump, and the second, arriving while it plays,
		// starts spinJump and sets shake_amount.
		for (int i = 0; i < 2; i++)
		{
			if (how == "click") Tap();
			else if (how == "tap")
			{
				Input.touches = new[] { new Touch { position = new Vector2(200, 300), phase = TouchPhase.Began } };
				Engine.Frame();
				Input.touches = new[] { new Touch { position = new Vector2(200, 300), phase = TouchPhase.Ended } };
				Engine.Frame();
				// The touches are cleared so the next pass starts with a fresh Began.
				Input.touches = new Touch[0];
			}
			else Scene.PressKey(KeyCode.JoystickButton4);
			Assert.True(Clips.IsPlaying(i == 0 ? "jump" : "spinJump"));
			Assert.Equal(i == 1, MovementKit.Scroll.shake_amount > 0);
		}
	}

	[Fact]
	public void ASlowPressOrALateSecondTapOrNoUnlockGivesNoSpin()
	{
		MovementKit.Level("Level 2");
		Engine.Frame();
		Press(200, 300);
		// The button is held 0.3 s before release, too long to count as a tap, so no jump starts.
		Engine.Run(0.3f);
		Input.SetMouseButton(0, false);
		Engine.Frame();
		Assert.False(Clips.IsPlaying("jump"));
		Tap();
		// Without the unlock, the second tap leaves the plain jump playing.
		Tap();
		Assert.True(Clips.IsPlaying("jump"));
		PlayerPrefs.SetInt("UnlockspinJump", 1);
		// After 0.5 s the next tap comes too late to spin, even though the unlock is now set.
		Engine.Run(0.5f);
		Tap();
		Assert.False(Clips.IsPlaying("spinJump"));
	}

	[Fact]
	public void BeingDraggedPullsThePlayerBesideTheTargetWhateverTheInput()
	{
		MovementKit.Level("Level 2");
		Engine.Frame();
		// With the target at (5, -3) and the left arrow held, the player ends at (3.2, -3), 1.8
		// units left of the target, so the input has no effect while being dragged.
		Player.GetComponent<PlayerMovement>().GetDragged(new Vector3(5, -3, 0));
		Input.SetKey(KeyCode.LeftArrow, true);
		Engine.Run(1f);
		Assert.Equal(3.2f, Player.position.x, 0.01f);
		Assert.Equal(-3f, Player.position.y, 0.01f);
	}

	[Fact]
	public void TheCameraFollowsThePlayerUpToTheSectionsEdgeUntilACutsceneLiftsIt()
	{
		// With no kills the camera stays at x 2. Two kills let it move on to x 22. With the player
		// at the floor's bottom the camera drops only to y -0.23, and once the cutscene starts it
		// reaches x 32.
		PlayerAttack player = MovementKit.Level("Level 3-4 Mansion Kitchen", 30);
		Engine.Run(0.5f);
		Assert.Equal(new Vector3(2, 0, -10), MovementKit.Cam.transform.position);
		player.num_kills = 2;
		Engine.Run(0.5f);
		Assert.Equal(22f, MovementKit.Cam.transform.position.x);
		player.transform.position = new Vector3(30, -4.4f, 0);
		Engine.Run(0.5f);
		Assert.Equal(-0.23f, MovementKit.Cam.transform.position.y);
		GameObject.FindWithTag("CutsceneManager").GetComponent<CutsceneManager>().BeginNextCutscene(false);
		Engine.Run(0.5f);
		Assert.Equal(32f, MovementKit.Cam.transform.position.x, 2);
	}

	[Theory]
	[InlineData("Level 4-1 Forest", 1, "arrow")]
	[InlineData("Level 3-4 Mansion Kitchen", 1, "cutscene")]
	[InlineData("Level 3-4 Mansion Kitchen", 3, "key")]
	[InlineData("Level 12-3 Yokai Stream", 4, "relic")]
	[InlineData("Level 12-4 Yokai Misty Path", 3, "relic")]
	public void AClearedSectionShowsTheArrowStartsACutsceneOrDropsTheRoomsItem(string scene, int kills, string result)
	{
		PlayerAttack player = MovementKit.Level(scene, 10);
		Engine.Run(0.2f);
		player.num_kills = kills;
		// The item lands at a fixed point in each room and not at this kill location.
		player.lastEnemyKillLocation = new Vector3(40, -3, 2);
		Engine.Frame();
		GameObject item = GameObject.FindWithTag("Exit Item");
		if (result == "arrow")
		{
			Assert.NotNull(GameObject.Find("NavArrow"));
			// The arrow is still there at 3.0 s and gone by 3.2 s.
			Engine.Run(2.9f);
			Assert.NotNull(GameObject.Find("NavArrow"));
			Engine.Run(0.2f);
			Assert.Null(GameObject.Find("NavArrow"));
		}
		else if (result == "cutscene") Assert.True(Logged("Being cutscene num (not index)2"));
		else if (result == "key") Assert.Equal(new Vector3(27, -0.74f, 1.5f), item.transform.position);
		else Assert.Equal(new Vector3(24, 1, 0.1f), item.transform.position);
		// Rooms that show the arrow or start a cutscene have no Exit Item.
		Assert.Equal(result == "cutscene" || result == "arrow", item == null);
	}

	[Theory]
	[InlineData("DoPlayerShake")]
	[InlineData("DoShake")]
	public void AShakeJoltsTheCameraAndSettles(string message)
	{
		MovementKit.Level("Level 2");
		Engine.Run(1f);
		// The resting position is taken after a second, once the camera has caught up.
		Vector3 rest = MovementKit.Cam.transform.position;
		if (message == "DoShake") MovementKit.Scroll.DoShake(0.35f);
		else MovementKit.Cam.SendMessage(message);
		Engine.Frame();
		Assert.NotEqual(rest, MovementKit.Cam.transform.position);
		Engine.Run(1f);
		// Only x and y have to return to rest, to three decimals.
		Assert.Equal(rest.x, MovementKit.Cam.transform.position.x, 3);
		Assert.Equal(rest.y, MovementKit.Cam.transform.position.y, 3);
	}

	[Theory]
	[InlineData(true, false, "LevelObj", 0f, 2.5f)]
	[InlineData(false, true, "LevelObj", 2.5f, 0f)]
	[InlineData(true, true, "LevelObj", 0f, 0f)]
	[InlineData(true, false, "Untagged", 2.5f, 2.5f)]
	public void AMoveIntoLevelGeometryKeepsOnlyTheFreePart(bool wall, bool ledge, string tag, float x, float y)
	{
		// A LevelObj box at (99, 99), well away from the move, so it never blocks it.
		Scene.Make("Far", "LevelObj", 99, 99).AddComponent<BoxCollider>();
		if (wall) Box(tag, 1.5f, 0, 1, 10);
		if (ledge) Box(tag, 0, 1.5f, 10, 1);
		GameObject mover = Scene.Make("Mover", "Enemy", 0, 0);
		mover.AddComponent<AICollision>();
		Engine.Frame();
		// The move goes from the origin to (2.5, 2.5). A wall at x 1.5 cancels only the x part, a
		// ledge at y 1.5 only the y part, and both cancel the whole move. Boxes not tagged
		// LevelObj do not block.
		mover.transform.position = new Vector3(2.5f, 2.5f, 0);
		Engine.Frame();
		Assert.Equal(new Vector3(x, y, 0), mover.transform.position);
	}

	static void Box(string tag, float x, float y, float w, float h)
	{
		GameObject box = Scene.Make("Box", tag, x, y);
		box.transform.localScale = new Vector3(w, h, 1);
		box.AddComponent<BoxCollider>();
	}

	[Fact]
	public void AParallaxLayerFollowsTheCameraBySpeedPlusOffset()
	{
		Camera cam = Scene.MainCamera();
		cam.transform.position = new Vector3(4, 2, -10);
		Parallax layer = Scene.Make("Hills").AddComponent<Parallax>();
		layer.speed = 0.5f;
		layer.offset_x = 1;
		layer.offset_y = -1;
		Engine.Frame();
		// x = 4 × 0.5 + 1 = 3 and y = 2 × 0.5 − 1 = 0. After the camera moves to (10, 0): 10 × 0.5
		// + 1 = 6 and 0 × 0.5 − 1 = −1.
		Assert.Equal(new Vector3(3, 0, 0), layer.transform.position);
		cam.transform.position = new Vector3(10, 0, -10);
		Engine.Frame();
		Assert.Equal(new Vector3(6, -1, 0), layer.transform.position);
	}

	[Fact]
	public void TaggedObjectsAreDepthSortedByHeightEachFrame()
	{
		GameObject high = Scene.Make("Crate", "SortObject", 0, 3);
		GameObject low = Scene.Make("Ninja", "Enemy", 0, -1);
		GameObject mid = Scene.Make("Gen", "Companion", 0, 1);
		GameObject player = Scene.Make("Usagi", "Player", 0, 0);
		Scene.Make("Sorter").AddComponent<SortObjects>();
		Engine.Frame();
		// In height order y −1, 0, 1, 3, z is 6 plus 0.05 per place: 6, 6.05, 6.1, 6.15.
		Assert.Equal(new[] { 6f, 6.05f, 6.1f, 6.15f }, new[] { low, player, mid, high }.Select(o => (float)System.Math.Round(o.transform.position.z, 3)));
		player.transform.position = new Vector3(0, 5, 0);
		Engine.Frame();
		// z depends on rank, not height: moving the player to y 5 puts it at the top slot, 6.15,
		// and pushes the crate down to 6.1.
		Assert.Equal(6.15f, player.transform.position.z, 3);
		Assert.Equal(6.1f, high.transform.position.z, 3);
	}
}
