/*
 * Tests that play the built game scene through the Driver's taps, touches and frame steps, then
 * check the grid, the player data, the sounds and the popups. Small helpers find scene objects by
 * the names Play gives them, read whether a named sound is playing, count grid bubbles by a
 * material-name prefix, and turn the grid into a sorted string for before-and-after checks. Each
 * test first sets stock or level data on GameFixture, then calls Play, then acts with Ready,
 * Shoot, Fire, Drag or TapAt, and waits on conditions with RunUntil and a timeout. Static game
 * state such as MultiRayCast's results and PlayerControler.freezeShoot is read directly.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// More of the game scene played as a player plays it: aiming, scrolling, specials, helpers, undo, settings, the lost level.
public partial class GameplayTests
{
	/// <summary>
	/// Seventeen type-7 cells, a full top row of stones that a straight shot cannot pop.
	/// </summary>
	const string STONES = "7,7,7,7,7,7,7,7,7,7,7,7,7,7,7,7,7";

	/// <summary>
	/// Looked up again on every access, so it follows whatever scene the last Play built.
	/// </summary>
	static GamePlayUserData User { get { return Find<GamePlayUserData>("-MainComponents"); } }
	static PlayerControler Player { get { return Find<PlayerControler>("-Player_Prefab"); } }
	static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
	/// <summary>
	/// Play gives -Sounds one AudioSource child per field of GamePlaySoundCintroller, named after
	/// that field, so the sound is looked up by field name.
	/// </summary>
	static bool Playing(string sound) { return GameObject.Find("-Sounds").transform.Find(sound).audio.isPlaying; }
	/// <summary>
	/// Matches by prefix, so "yel" counts "yellow" bubbles; Grid leaves out bubbles whose collider
	/// is disabled.
	/// </summary>
	static int Count(string color) { return Grid().Count(d => d.renderer.sharedMaterial.name.StartsWith(color)); }
	/// <summary>
	/// Each entry is the bubble's type and world position, sorted so the order of the children does
	/// not matter; two equal strings mean the same bubbles sit in the same places.
	/// </summary>
	static string Layout() { return string.Join(" ", Grid().Select(d => d.BUBLE_TYPE + "@" + d.transform.position).OrderBy(s => s)); }

	static void TapAt(string name)
	{
		// Projects the object's world position to the screen and taps there, so HUD buttons are
		// hit wherever the camera puts them.
		Driver.Tap(Camera.mainCamera.WorldToScreenPoint(GameObject.Find(name).transform.position));
	}

	// a finger dragged to the right over the field turns the aim that way
	static void Drag(int steps)
	{
		// Starts from world (5, -3), the same point Fire taps.
		Vector2 p = Camera.mainCamera.WorldToScreenPoint(new Vector3(5, -3, 0));
		// For steps = 5, i runs 0..6: i 0 begins without moving, i 1..5 move 10 pixels each (50 in
		// all), and i 6 ends without moving.
		for (int i = 0; i <= steps + 1; i++)
		{
			// p is advanced before Touch reads it, so each Moved phase reports the new position.
			Driver.Touch(p += new Vector2(i == 0 || i > steps ? 0 : 10, 0), i == 0 ? TouchPhase.Began : i > steps ? TouchPhase.Ended : TouchPhase.Moved);
			// One frame per phase, so the game sees each touch phase in its own frame.
			Driver.Step();
		}
	}

	[Fact]
	public void SwapThenAShotBouncesOffTheWallWhereTheLineShows()
	{
		// One of item 10 is stocked before Play, so the scene's Start finds it; the bent aim line
		// checked below relies on it.
		GameFixture.Game.getItem(10).quantity = 1;
		Play(1, STONES);
		Ready();
		// Kept so the swap can be checked by identity with Assert.Same, not by look.
		GameObject actual = Player.actualBall, next = Player.nextBall;
		TapAt("SwitchBubblePlane");
		// the swapped bubbles come to rest on their slots, not short of them
		Driver.Run(4);
		// Four frames after the tap, each bubble must already be within 0.01 of the other's slot.
		Assert.True(Vector3.Distance(next.transform.position, Player.actualBallSlot.position) < 0.01f);
		Assert.True(Vector3.Distance(actual.transform.position, Player.nextBallSlot.position) < 0.01f);
		Driver.Run(16);
		Assert.Same(next, Player.actualBall);
		Assert.Same(actual, Player.nextBall);
		Assert.True(Playing("bubbleChanging"));

		// with the precision booster the line bends once, at the right wall
		Drag(15);
		// isDirectWay false means the aim line meets a wall before the grid; x above 9 puts that
		// point at the right wall, which Play sets at x 9.65.
		Assert.False(MultiRayCast.isDirectWay);
		Assert.True(MultiRayCast.WALL_POINT.x > 9);
		// The line's predicted end, compared below with where the bubble settles.
		Vector3 end = MultiRayCast.WALL_POINT_DIRECTION;
		Fire();
		Assert.True(Playing("shootSound"));
		float right = 0;
		// right keeps the largest x seen in flight; the wait ends once the bubble has moved right
		// of x 0 and been given a parent, that is, attached to the grid.
		Assert.True(Driver.RunUntil(() => (right = Mathf.Max(right, next.transform.position.x)) > 0 && next.transform.parent != null, 5f));
		// Having gone past x 9 shows the flight really reached the right wall rather than ending
		// on the predicted spot by another route.
		Assert.True(right > 9 && Playing("wallCollision"));
		Assert.True(Vector3.Distance(end, next.transform.position) < 0.5f);
	}

	[Fact]
	public void LayoutScrollsBetweenItsLinesAndLookUpShowsItsTop()
	{
		// Nine rows of stones, then two rows ending in yellow pairs: eleven rows, deep enough for
		// the layout to scroll up.
		Play(1, string.Join(";", Enumerable.Repeat(STONES, 9)) + ";-,-,-,-,-,-,-,0,0;-,-,-,-,-,-,-,0");
		Transform layout = GameObject.Find("-BulletsLayout").transform;
		Driver.Run(60);
		float raised = layout.position.y;
		// Raised more than 0.5, with the lowest bubble's bottom edge (centre minus 0.25) above
		// -4.6, the y of the scroll-up ray line Play places.
		Assert.True(raised > 0.5f && Grid().Min(d => d.transform.position.y) - 0.25f > -4.6f);

		// Helper1 is the "lookUp" helper in Play.
		TapAt("Helper1");
		// Looking up brings the layout back to y 0 and blocks shooting while the top is shown.
		Assert.True(Driver.RunUntil(() => layout.position.y == 0 && PlayerControler.freezeShoot, 3f));
		Assert.True(Driver.RunUntil(() => layout.position.y == raised, 5f));

		Shoot();
		// A landed shot adds a lower bubble, so the layout moves down from its raised height.
		Assert.True(Driver.RunUntil(() => layout.position.y < raised, 5f));
		Driver.Run(30);
		// The lowest bubble ends about the scroll-down line Play puts at y -3.6, within 0.25 each
		// way.
		Assert.InRange(Grid().Min(d => d.transform.position.y), -3.85f, -3.35f);
	}

	[Fact]
	public void BoosterBubblesPaintShockBurnAndFlyThrough()
	{
		// A red pair in the top row at columns 7 and 8, greens (3) at columns 6 and 8 of row 1,
		// and a yellow pair in row 2.
		Play(1, "7,7,7,7,7,7,7,1,1,7,7,7,7,7,7,7,7;-,-,-,-,-,-,3,-,3;-,-,-,-,-,-,-,0,0");
		// Index order is paint, energy, lava, meteor; the acid button is left out.
		string[] boosters = { "BuyColorBubble", "BuyEnergyBubble", "BuyLavaBubble", "BuyMeteorBubble" };
		// Each predicate is the field after the matching booster's shot; they are checked in
		// order, so each one starts from the field the previous shot left.
		System.Func<bool>[] done = {
			() => Count("yel") == 3 && Count("gre") == 1,
			() => Object.FindObjectsOfType(typeof(EnergyFxBubble)).Length == 2 && Playing("energySound"),
			() => Count("yel") == 0 && Count("gre") == 1 && Playing("lavaSound"),
			() => Count("red") == 0 && Playing("meteorSound") };
		for (int i = 0; i < 4; i++)
		{
			Ready();
			TapAt(boosters[i]);
			Shoot();
			Assert.True(Driver.RunUntil(done[i], 5f));
		}
		// The two energy effects seen after the shock shot have gone by the end.
		Assert.Empty(Object.FindObjectsOfType(typeof(EnergyFxBubble)));
	}

	[Fact]
	public void BigDropLightsTheStarsAndOpensTheAcidPlant()
	{
		// 32 stones hang from a yellow pair
		Play(1, "7,7,7,7,7,7,-,0,0,-,7,7,7,7,7,7,7;-,-,-,-,-,-,7,-,7;7,7,7,7,7,7,7,-,-,7,7,7,7,7,7,7,7;7,7,7,7,7,7,-,-,7,7,7,7,7,7,7,7,7");
		GamePlayPopUp praise = Find<GamePlayPopUp>("GamePlayPopUp");
		// Play puts StarsControler on the "Undo" object.
		StarsControler stars = Find<StarsControler>("Undo");
		GamePlayAcidController acid = Find<GamePlayAcidController>("AcidPlant");
		Shoot();
		// popup[3] holds the praise text, popup[5] the holes left.
		Assert.True(Driver.RunUntil(() => praise.popup[3].activeSelf, 5f));
		Assert.Equal("Awesome drop!", praise.popup[3].GetComponent<TextMesh>().text);
		Assert.Equal("2 holes left", praise.popup[5].GetComponent<TextMesh>().text);
		// The three star renderers all get a texture once the stars are lit.
		Assert.True(Driver.RunUntil(() => stars.starsRender.All(r => r.material.mainTexture != null), 5f));
		Assert.True(Playing("starGetSound") && Playing("groundSound") && acid.openAcid.activeSelf);

		TapAt("BuyAcidBubble");
		Driver.Run(20);
		Assert.Equal("AcidBubble(Clone)", Player.actualBall.name);
		Assert.False(acid.openAcid.activeSelf);
		// Counts before the acid shot, to show it removes bubbles and opens holes.
		int left = Grid().Count, holes = User.currentTopDropedBubbles;
		// Aims to the right of straight up.
		Drag(5);
		Fire();
		// At least two bubbles gone and at least one more top hole.
		Assert.True(Driver.RunUntil(() => Grid().Count <= left - 2 && User.currentTopDropedBubbles > holes && Playing("acidSound"), 5f));
	}

	[Fact]
	public void StartBoostersGirlShieldDinosAcidAndExtraBubblesWork()
	{
		// a stone hangs from a yellow pair straight up, another up to the right
		foreach (int item in new[] { 11, 13, 14, 28, 30 })
		{
			// These five items are stocked before Play so their start boosters are in place when
			// the scene starts.
			GameFixture.Game.getItem(item).quantity = 1;
		}
		Play(1, "7,7,7,7,7,7,-,0,0,-,7,-,0,0,-,7,7;-,-,-,-,-,-,7,-,-,-,-,-,-,7");
		GameObject dino = GameObject.Find("flyingDino_01");
		// The layout sits at x 1, so the straight shot rises at world x 4.75; a box 2 wide centred
		// at 4.25 spans 3.25..5.25 and lies across it.
		dino.transform.position = new Vector3(4.25f, -4.5f, 0);
		// A trigger, so the shot passes through the dino rather than bouncing off it.
		Set<BoxCollider>(dino, "isTrigger", true).size = new Vector3(2, 0.5f, 1);
		// One frame for the moved collider to take effect.
		Driver.Step();
		// 37 bubbles and an open acid plant show the start boosters were applied.
		Assert.True(User.playerBubbles == 37 && Find<GamePlayAcidController>("AcidPlant").openAcid.activeSelf);
		Shoot();
		Assert.True(Driver.RunUntil(() => User.playerScore >= 500 && Playing("dino3Sound"), 5f));

		Ready();
		// Aimed to the right, so the shot passes the shield Play puts at x 7.75.
		Drag(5);
		Fire();
		// Play leaves girlBubble inactive, so finding it shows the girl now offers a bubble; the
		// shield has lost one point of health.
		Assert.True(Driver.RunUntil(() => GameObject.Find("girlBubble") && Find<GamePlayShieldCotrol>("Shield").health == 29, 5f));
		Ready();
		int bubbles = User.playerBubbles;
		// The material of the bubble she offers, checked against the new shooter bubble after the
		// tap.
		string offered = Find<GirlControler>("Girl")._bubble.renderer.sharedMaterial.name;
		TapAt("GetFreeBubble");
		Driver.Run(10);
		Assert.Equal(bubbles + 1, User.playerBubbles);
		// The shooter bubble's material name must start with the offered one.
		Assert.StartsWith(offered, Player.actualBall.renderer.sharedMaterial.name);
		// Her bubble is hidden again once taken.
		Assert.False(GameObject.Find("girlBubble"));
	}

	[Fact]
	public void PaidHelpersClearTheirObstacles()
	{
		// Row 0 holds a disaster (6) at column 0, a bomb (8) at 2, a spawner (25) at 4, a crystal
		// (11) at 12 and an infection (32) at 14.
		Play(1, "6,7,8,7,25,7,-,0,0,-,7,7,11,7,32,0,7;-,-,-,-,-,-,-,-,-,-,-,-,0,-,0");
		DropTest frozen = At(12, 1), bomb = At(2, 0), disaster = At(0, 0), hatcher = At(4, 0);
		Shoot();
		// the obstacles' turn freezes a bubble and infects one, and the helpers for them light up
		Assert.True(Driver.RunUntil(() => GameObject.Find("Burst").collider.enabled && GameObject.Find("Cure").collider.enabled, 5f));
		Assert.Equal("-Ice_f", frozen.renderer.sharedMaterial.name);
		// The helper buttons are named after their component types, as Play builds them.
		foreach (string helper in new[] { "Diffuse", "Immortal", "Burst", "Cure" })
		{
			TapAt(helper);
		}
		// One frame for all four helpers to act.
		Driver.Step();
		// The bomb loses both its component and its counter text.
		Assert.True(bomb.GetComponent<ObstacleBomb>() == null && bomb.transform.FindChild("New Text") == null);
		Assert.Equal("StoneBubble(Clone)", disaster.name);
		Assert.Equal("yellow", frozen.renderer.sharedMaterial.name);
		Assert.Empty(Grid().Where(d => d.name == "Inf"));
		// Checked without stepping a frame, so Unhatch must act within the tap.
		TapAt("Unhatch");
		Assert.True(hatcher.name == "RedBubble(Clone)" && hatcher.GetComponent<ObstacleSpawn>() == null);
	}

	// every pick falls on the first of the top bubbles left, so a bubble picked once is picked again unless it has left the list
	class FirstPick : System.Random
	{
		/// <summary>
		/// Always returns the lower bound, so every ranged pick is the first choice.
		/// </summary>
		public override int Next(int min, int max) { return min; }
	}

	[Fact]
	public void MinusThreeHolesBoosterOpensThreeHoles()
	{
		// One of item 12 is stocked before Play.
		GameFixture.Game.getItem(12).quantity = 1;
		Play(1, STONES);
		// Swaps Random's private static generator for FirstPick so the holes it opens are chosen
		// the same way on every run.
		FieldInfo rng = typeof(Random).GetField("_rng", BindingFlags.NonPublic | BindingFlags.Static);
		object random = rng.GetValue(null);
		rng.SetValue(null, new FirstPick());
		try
		{
			Driver.Run(60);
		}
		finally
		{
			// Restored in finally so the swapped generator never outlives this test, even when the
			// run fails.
			rng.SetValue(null, random);
		}
		// Three of the 17 top-row bubbles removed leaves 14.
		Assert.Equal(14, Grid().Count(d => d.isMain));
	}

	[Fact]
	public void UndoTakesTheLastShotBack()
	{
		Play(1, HANGING);
		// Snapshot of the grid before the shot, compared after undo.
		string before = Layout();
		Shoot();
		// Waits until the undo helper is enabled and the shot has scored.
		Assert.True(Driver.RunUntil(() => GameObject.Find("Helper0").collider.enabled && User.playerScore > 200, 5f));
		TapAt("Helper0");
		// Undo gives the shot back, restoring the bubble count.
		Assert.True(Driver.RunUntil(() => User.playerBubbles == 30, 5f));
		Assert.Equal(before, Layout());
		// Score and top drops sum to zero once the shot is taken back.
		Assert.Equal(0, User.playerScore + User.currentTopDropedBubbles);
		Shoot();
		// The grid is playable again: the same shot pops the yellow pair at (7, 0).
		Assert.True(Driver.RunUntil(() => At(7, 0) == null, 5f));
	}

	[Fact]
	public void SensitivityTurnsTheAimFasterAndIsKept()
	{
		Play(1, STONES);
		Transform aim = GameObject.Find("TargetShooter").transform;
		Ready();
		Drag(5);
		// The aim's sideways turn after five drag steps at the default setting.
		float medium = aim.forward.x;
		TapAt("Sensivity");
		Assert.Equal("High", Find<TextMesh>("Sensivity").text);
		// The chosen sensitivity is saved on the main object's PersistentData.
		Assert.Equal(2, _main.GetComponent<PersistentData>().GetProperty("sensivityType"));
		// Aim reset before the second drag so both drags start from the same direction.
		aim.eulerAngles = new Vector3(270, 180, 0);
		Drag(5);
		// The same drag must turn the aim at least 0.1 further.
		Assert.True(aim.forward.x > medium + 0.1f);
	}

	[Fact]
	public void OutOfBubblesMoreAreBoughtForCashOrTheLevelIsLost()
	{
		// Only two bubbles for the level, so one shot nearly runs out.
		GameFixture.Config.GetLevel(1).bubblesNum = 2;
		Play(1, STONES);
		Shoot();
		Assert.True(User.buyExtraBubbles.activeSelf);
		TapAt("buyExtraBubbles");
		Driver.Run(2);
		// Buying extra bubbles brings the count to five.
		Assert.Equal(5, User.playerBubbles);
		Assert.False(User.buyExtraBubbles.activeSelf);

		// out of bubbles: five more for ten cash, and play goes on; out again, the player gives up
		System.Func<GameObject> noBubbles = () =>
		{
			// Shoots until none are left, then waits for the no-bubbles popup.
			while (User.playerBubbles > 0)
			{
				Shoot();
			}
			Assert.True(Driver.RunUntil(() => GameObject.Find("NoBubbles_popup(Clone)"), 5f));
			return GameObject.Find("NoBubbles_popup(Clone)");
		};
		GameFixture.Tap(noBubbles(), "buyBtn");
		Driver.Run(2);
		Assert.Equal(5, User.playerBubbles);
		// The server's currency after paying ten for five more bubbles.
		Assert.Equal(new[] { 1000, 35 }, GameFixture.ServerCurrency());
		GameFixture.Tap(noBubbles(), "finishBtn");
		Assert.True(Driver.RunUntil(() => GameObject.Find("Result_popup(Clone)") && !GameObject.Find("NoBubbles_popup(Clone)"), 5f));
		// A false result marks the level as lost.
		Assert.False(Find<ResultPopup>("Result_popup(Clone)").resultData.result);
	}

	// a disaster hit, or a bomb at zero, loses the level through Lose_popup: the losing Result_popup follows, and no shot after it
	[Theory]
	[InlineData("7,7,7,7,7,7,7,6,6,7,7,7,7,7,7,7,7")]
	[InlineData(OBSTACLES)]
	public void DisasterHitOrBombAtZeroLosesTheLevel(string layout)
	{
		// The first layout puts a disaster pair at columns 7 and 8, where the straight shot lands;
		// OBSTACLES has a bomb.
		Play(1, layout);
		// One frame so the bombs exist before their counters are set.
		Driver.Step();
		foreach (ObstacleBomb bomb in Object.FindObjectsOfType(typeof(ObstacleBomb)))
		{
			// One tick left, so the obstacle turn after the shot takes each bomb to zero.
			bomb.timeCounter = 1;
		}
		Shoot();
		Assert.True(Driver.RunUntil(() => GameObject.Find("Lose_popup(Clone)"), 5f));
		Assert.True(Driver.RunUntil(() => GameObject.Find("Result_popup(Clone)") && !GameObject.Find("Lose_popup(Clone)"), 5f));
		Assert.False(Find<ResultPopup>("Result_popup(Clone)").resultData.result);
		// After the loss a tap on the field must not spend a bubble.
		int bubbles = User.playerBubbles;
		Driver.Run(60);
		Fire();
		Driver.Run(30);
		Assert.Equal(bubbles, User.playerBubbles);
	}
}
