// Players moving and fighting, the AI opponents, and the collapsing building, in a live match.
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class GameplayTests : GameTest
{
	// a match from the loading screen, where each keyboard's jump joins it (left keys = player 1, right = player 2)
	static PlayerController[] Match(AILevel level, params bool[] ai)
	{
		Load(0, 1);
		Game g = Game.inst;
		for (int i = 0; i < g.players.Length; i++)
		{
			g.players[i].InGame = i < ai.Length;
			g.players[i].IsAI = i < ai.Length && ai[i];
			g.players[i].AILevel = level;
			g.players[i].characterRef = g.characters[i];
		}
		g.selectedCount = ai.Length;
		g.LoadGameMulti(SceneNumbers.inGameStart, false);
		Host.Frame();
		Press(KeyCode.LeftShift);
		Press(KeyCode.RightShift);
		g.Restart();
		Host.Run(1.5f);
		Assert.True(Game.isPlaying);
		return g.GetAllPlayers().ToArray();
	}

	static void Hold(KeyCode key, float seconds)
	{
		Input.SetKey(key, true);
		Host.Run(seconds);
		Input.SetKey(key, false);
		Host.Frame();
	}

	// walking that way while attacking: a swipe, not a ground slam
	static void Swipe(PlayerController p)
	{
		KeyCode walk = p.Direction > 0 ? KeyCode.D : KeyCode.A;
		Input.SetKey(walk, true);
		Press(KeyCode.LeftControl);
		Input.SetKey(walk, false);
	}

	static Platform Floor { get { return Game.inst.floor.GetComponent<Platform>(); } }

	[Fact]
	public void PlayerControlAndCombat_WalkStrikeSlamChargeFlipLandAndKill()
	{
		PlayerController[] p = Match(AILevel.hard, false, false);
		PlayerController a = p[0], b = p[1];
		Assert.Equal(a.playerSetup.selectionColor, a.GetComponentInChildren<SwordTrail>().GetComponent<SpriteRenderer>().color);

		float x = a.transform.position.x;
		Hold(KeyCode.A, 0.5f);
		Assert.InRange(x - a.transform.position.x, 2.9f, 3.2f);
		Assert.Equal(-1f, a.Direction);

		b.transform.position = a.transform.position + Vector3.left * 1.5f;
		Swipe(a);
		// A swipe: 10 damage and 10 combo, knocking b off its platform and upward.
		Assert.Equal(90f, b.healthMan.Health());
		Assert.Null(b.currentAttach);
		Assert.True(b.VerticalSpeed > 0);
		Assert.Equal(10, a.trickMan.comboScore);

		Host.Run(1.5f);
		b.transform.position = a.transform.position + Vector3.right * 3f;
		// Attack without walking is a ground slam, sending two power waves.
		Press(KeyCode.LeftControl);
		Assert.Equal(2, Object.FindObjectsOfType<PowerWave>().Length);
		Host.Run(0.5f);
		// A wave takes 10 more and adds 15 combo, 25 in all; its sender is unhurt.
		Assert.Equal(80f, b.healthMan.Health());
		Assert.Equal(100f, a.healthMan.Health());
		Assert.Equal(25, a.trickMan.comboScore);

		b.healthMan.SetLowHealthState();
		Host.Run(0.2f);
		Assert.True(b.Sprite.color.g < 0.8f);

		Input.SetKey(KeyCode.LeftShift, true);
		Host.Run(0.7f);
		Assert.Equal(PlayerController.playerStates.isCharging, a.GetState());
		Input.SetKey(KeyCode.LeftShift, false);
		Host.Frame();
		Assert.Equal(PlayerController.playerStates.isJumping, a.GetState());
		// Holding 0.7 s reaches the top multiplier, so release jumps at full speed.
		Assert.Equal(a.DEFAULT_JUMP_SPEED * a.jumpMultiplierMax, a.VerticalSpeed, 3);
		Host.Run(0.8f);
		Press(KeyCode.LeftShift);
		// A jump in the air is a flip; FlipChecks stays false until a landing, true again below.
		Assert.False(a.FlipChecks());
		Assert.InRange(a.VerticalSpeed, 11.5f, 12f);

		// killed in the air by a swipe that fills the combo bar
		b.healthMan.Damage(75f);
		a.trickMan.comboScore = 95;
		b.transform.position = a.transform.position + Vector3.right * a.Direction * 1.5f;
		Press(KeyCode.LeftControl);
		Assert.True(b.IsDead());
		Assert.Equal(Color.white, b.Sprite.color);
		Assert.Equal(1, Game.inst.AliveCount);
		Assert.Equal(100, a.trickMan.comboScore);
		Assert.True(a.trickMan.IsSuperAvailable);

		// Up to 300 frames to land; it lands on a platform other than the floor and is parented to
		// it.
		for (int i = 0; i < 300 && a.currentAttach == null; i++) Host.Frame();
		Assert.NotEqual(Floor, a.currentAttach);
		Assert.Equal(a.currentAttach.transform, a.transform.parent);
		Assert.True(a.FlipChecks());
	}

	[Fact]
	public void AIOpponents_ClimbOntoPlatformsAndStrikeNearPlayers()
	{
		PlayerController[] p = Match(AILevel.hard, true, true, true, true);
		float[] best = new float[p.Length];
		bool[] landed = new bool[p.Length];
		for (int f = 0; f < 480; f++)
		{
			Host.Frame();
			for (int i = 0; i < p.Length; i++)
			{
				best[i] = Mathf.Max(best[i], p[i].transform.position.y - Ground.Height());
				landed[i] |= p[i].currentAttach != null && p[i].currentAttach != Floor;
			}
		}
		// At least two AI reach a platform off the floor, and each rises more than 8 above the
		// ground.
		Assert.True(landed.Count(l => l) >= 2);
		Assert.All(best, h => Assert.True(h > 8f));
		Assert.Contains(p, c => c.healthMan.Health() < 100f);
		Assert.Contains(p, c => c.trickMan.comboScore > 0);
	}

	[Fact]
	public void CollapsingBuilding_SectionsRiseFallTurnBounceAndStrike()
	{
		PlayerController[] p = Match(AILevel.hard, false, false);
		PlayerController a = p[0], b = p[1];
		BuildingGenerator building = Object.FindObjectOfType<BuildingGenerator>();
		Transform root = building.transform.Find("Building Root");
		// one letter a section, from the end of its name: Ground Floor r, Ledge e, Floors A/B, Roof f
		string sections = "";
		// Clones end in "(Clone)", seven characters, so Length - 8 is the letter before it:
		// "Roof(Clone)" gives f.
		for (int i = 0; i < root.childCount; i++) sections += root.GetChild(i).name[root.GetChild(i).name.Length - 8];
		// Ground floor and ledge, then runs of two or three floors each closed by a ledge, a last
		// run of one to three, a ledge and the roof.
		Assert.Matches("^re([AB]{2,3}e)*[AB]{1,3}ef$", sections);
		Assert.DoesNotMatch("AA|BB", sections);
		Assert.True(BuildingGenerator.buildingHeight >= building.buildingSize.y);

		// the ground rises faster than the platforms
		Platform girder = Object.FindObjectsOfType<Platform>().First(o => o.name.StartsWith("Girder"));
		float ground = Ground.Height(), gap = girder.transform.position.y - ground;
		Host.Run(1f);
		// The ground rises about 1 per second, and the girder's gap shrinks by over 0.2.
		Assert.InRange(Ground.Height() - ground, 0.9f, 1.1f);
		Assert.True(girder.transform.position.y - Ground.Height() < gap - 0.2f);

		// landing off-centre turns a girder; sinking to the ground top bounces the player; below the ground it breaks
		girder.transform.rotation = Quaternion.identity;
		girder.transform.position = b.transform.position + new Vector3(1.5f, 3f);
		// Dropped 1.5 left of the girder's position and 2 above, so b lands off-centre.
		b.SetStartPoint(girder.transform.position + new Vector3(-1.5f, 2f), true, 1f);
		for (int i = 0; i < 180 && b.currentAttach != girder; i++) Host.Frame();
		Assert.Equal(girder, b.currentAttach);
		Host.Run(0.3f);
		Assert.True(girder.transform.eulerAngles.z > 1f && girder.transform.eulerAngles.z < 90f);
		girder.transform.rotation = Quaternion.identity;
		girder.transform.position = new Vector3(girder.transform.position.x, Ground.Height() + 0.5f);
		Host.Frame();
		Assert.Null(b.currentAttach);
		// 0.5 above the ground top, the girder throws b off into a jump.
		Assert.Equal(PlayerController.playerStates.isJumping, b.GetState());
		girder.transform.position = new Vector3(girder.transform.position.x, Ground.Height() - 1f);
		Host.Frame();
		// Unity's null test: a destroyed girder compares equal to null.
		Assert.True(girder == null);

		// a struck crate flies into the other player, hurts them and scores for its striker
		SmallObject crate = Object.FindObjectsOfType<SmallObject>().First(o => !(o is DangerousObject));
		Host.Run(2f); // b lands again
		crate.transform.position = a.transform.position + new Vector3(1.2f * a.Direction, 0.8f);
		b.transform.position = a.transform.position + new Vector3(4f * a.Direction, 0);
		Swipe(a);
		Host.Run(0.5f);
		Assert.InRange(b.healthMan.Health(), 84f, 92f); // a hit, or two as they part
		// 20 combo per whole 8 health lost: 92 left gives 20, 84 gives 40.
		Assert.Equal((100 - (int)b.healthMan.Health()) / 8 * 20, a.trickMan.comboScore);
		Effect hit = Object.FindObjectOfType<Effect>();
		Assert.Equal(a.playerSetup.selectionColor, hit.GetComponent<SpriteRenderer>().color);
		Host.Run(1f);
		Assert.True(hit == null);

		// a gas bottle just above the view shows its marker at the top edge
		DangerousObject bottle = Object.FindObjectOfType<DangerousObject>();
		bottle.GetComponent<Collider2D>().isTrigger = true;
		Camera cam = Camera.main;
		bottle.transform.position = cam.transform.position + new Vector3(2f, cam.orthographicSize + 5f, 10f);
		Host.Frame();
		Host.Frame();
		Assert.True(bottle.dangerMarker.enabled);
		// 5 above the view, the marker is held at its top edge, camera y plus orthographicSize.
		Assert.Equal(cam.transform.position.y + cam.orthographicSize, bottle.dangerMarker.transform.position.y, 1);
	}

	// the speed of a jump grows with the charge between its limits, and the flight is the arc the AI predicts
	[Theory]
	[InlineData(0.05f, 1f)]
	[InlineData(0.35f, 1.3f)]
	[InlineData(1f, 1.6f)]
	public void Jump_SpeedFollowsTheChargeAndFliesThePredictedArc(float hold, float multiplier)
	{
		PlayerController a = Match(AILevel.hard, false, false)[0];
		Hold(KeyCode.LeftShift, hold);
		float v = a.VerticalSpeed;
		Vector3 start = a.transform.position;
		Assert.InRange(v / a.DEFAULT_JUMP_SPEED, multiplier - 0.03f, multiplier + 0.03f);
		Input.SetKey(KeyCode.D, true);
		for (int i = 0; i < 30; i++) Host.Frame();
		float t = 30 * Time.deltaTime;
		// 30 frames of steady walking and gravity: x = speed·t and y = v·t + ½g·t².
		Assert.Equal(a.movementSpeed * t, a.transform.position.x - start.x, 3);
		Assert.Equal(v * t + 0.5f * Physics2D.gravity.y * t * t, a.transform.position.y - start.y, 3);
	}

	// strikes from oneself or on the dead, a dead player's flash and unknown tricks change nothing; combos never go negative
	[Fact]
	public void Strike_FromSelfOrOnTheDead_IsIgnored()
	{
		PlayerController[] p = Match(AILevel.hard, false, false);
		PlayerController a = p[0], b = p[1];
		Game.gameMode = Game.GameMode.debug;
		a.Strike(new Attack(Vector3.up, 10f, a));
		Assert.Equal(100f, a.healthMan.Health());
		Assert.Equal(Floor, a.currentAttach);

		// 150 against 100 health stops at 0, and a second strike on the dead adds nothing; b
		// enters playerOrder once.
		b.Strike(new Attack(Vector3.up, 150f, a));
		b.Strike(new Attack(Vector3.up, 10f, a));
		Assert.Equal(0f, b.healthMan.Health());
		Assert.Equal(1, Game.inst.AliveCount);
		Assert.Single(Game.inst.currentGame.playerOrder);
		b.healthMan.SetLowHealthState();
		b.transform.position = a.transform.position + Vector3.right * a.Direction * 1.5f;
		Swipe(a);
		Host.Run(0.3f);
		Assert.Equal(Color.white, b.Sprite.color);
		Assert.Equal(0, a.trickMan.comboScore);

		a.trickMan.DoTrick("NoSuchTrick");
		Assert.Equal(0, a.trickMan.comboScore);
		a.trickMan.DoTrick("Strike");
		a.trickMan.ScreenOut();
		Assert.Equal(0, a.trickMan.comboScore);
	}

	// objects are kept their radii apart, and picked by their weights
	[Fact]
	public void Building_ObjectsDoNotOverlapAndFollowTheirWeights()
	{
		Match(AILevel.hard, false, false);
		BuildingGenerator.BuildingData set = Object.FindObjectOfType<BuildingGenerator>().buildingDataSets[0];
		Transform[] objects = GameObject.Find("Objects").GetComponentsInChildren<Platform>().Select(o => o.transform).ToArray();
		// Instantiate names copies with "(Clone)"; an object from no entry gives -1 and fails the
		// test at count.
		int[] type = objects.Select(o => System.Array.FindIndex(set.objects, s => o.name == s.name + "(Clone)")).ToArray();
		int[] count = new int[set.objects.Length];
		for (int i = 0; i < objects.Length; i++)
		{
			count[type[i]]++;
			for (int j = i + 1; j < objects.Length; j++)
				Assert.True(Vector2.Distance(objects[i].position, objects[j].position) > set.objectRadius[type[i]] + set.objectRadius[type[j]] - 0.1f);
		}
		Assert.True(objects.Length > 40);
		Assert.True(count[0] > count[1] && count[1] > count[2] && count[2] > 0);
	}

	// a player walking up to an AI is attacked after the AI's level's reaction time; an unknown level has no data
	[Theory]
	[InlineData(AILevel.easy)]
	[InlineData(AILevel.medium)]
	[InlineData(AILevel.hard)]
	public void AI_AttacksANearPlayerAfterItsReactionTime(AILevel level)
	{
		PlayerController[] p = Match(level, false, true);
		AI ai = p[1].GetComponent<AI>();
		DifficultyDataSet set = Game.inst.difficultyData.GetDifficulty(level);
		set.groundSlamChance = 0f;
		ai.smallPlatformLayers = 0;
		while (!ai.DebugText.StartsWith("Attached") || p[1].currentAttach == null || ai.IsInvoking("Attack") || ai.IsInvoking("attackTimeOut")) Host.Frame();
		float start = Time.time;
		Assert.Null(Game.inst.difficultyData.GetDifficulty((AILevel)3));
		p[0].transform.position = p[1].transform.position + Vector3.right * 1.2f;
		while (!ai.GetButton((int)ControlSetup.ButtonType.attack) && Time.time < start + 2f) Host.Frame();
		Assert.InRange(Time.time - start, set.reactionTime, set.reactionTime + 0.25f);
		Assert.False(ai.IsInvoking("Attack")); // one attack was queued, and it is done
	}

	// a gas bottle that touches a player hurts and breaks; struck into them it hurts more and scores for its striker
	[Theory]
	[InlineData(false, 90f, 0)]
	[InlineData(true, 82f, 25)]
	public void DangerousObject_HurtsThePlayerItTouches(bool struck, float health, int combo)
	{
		// Touched, the bottle takes 10; struck into b it takes 18 and scores 25, and it breaks
		// either way.
		PlayerController[] p = Match(AILevel.hard, false, false);
		PlayerController a = p[0], b = p[1];
		DangerousObject bottle = Object.FindObjectOfType<DangerousObject>();
		bottle.GetComponent<Collider2D>().isTrigger = true;
		bottle.transform.rotation = Quaternion.identity;
		b.transform.position = a.transform.position + new Vector3(4f * a.Direction, 0);
		bottle.transform.position = struck ? a.transform.position + new Vector3(1.2f * a.Direction, 0.8f) : b.transform.position + Vector3.up;
		if (struck) Swipe(a);
		Host.Run(0.5f);
		Assert.Equal(health, b.healthMan.Health());
		Assert.Equal(combo, a.trickMan.comboScore);
		Assert.True(bottle == null);
	}

	// a player walks off the end of a girder and falls; girders turn no faster than their limit, ledges never
	[Fact]
	public void Platforms_EndsDropWalkersAndTurningIsLimited()
	{
		PlayerController a = Match(AILevel.hard, false, false)[0];
		Platform[] girders = Object.FindObjectsOfType<Platform>().Where(o => o.name.StartsWith("Girder")).ToArray();
		Platform girder = girders[0], turning = girders[1];
		girder.transform.rotation = Quaternion.identity;
		girder.transform.position = a.transform.position + Vector3.up * 2f;
		a.transform.parent = null;
		a.transform.position += Vector3.up * 3f;
		for (int i = 0; i < 60 && a.currentAttach != girder; i++) Host.Frame();
		Assert.Equal(girder, a.currentAttach);
		Input.SetKey(KeyCode.D, true);
		while (a.currentAttach == girder) Host.Frame();
		Input.SetKey(KeyCode.D, false);
		// a leaves within 0.2 past the right end, xExtent from the girder's centre.
		Assert.InRange(a.transform.position.x - girder.GetBounds().center.x, girder.xExtent, girder.xExtent + 0.2f);

		Platform ledge = Object.FindObjectsOfType<StaticPlatform>().First(o => o.name.StartsWith("Ledge"));
		Quaternion ledgeTurn = ledge.transform.rotation;
		turning.transform.rotation = Quaternion.identity;
		turning.Msg_AddTorque(1000f);
		ledge.Msg_AddTorque(1000f);
		Host.Run(0.5f);
		// Torque of 1000 turns it only 55 to 60 degrees in 0.5 s, at most about 120 per second; a
		// ledge never turns.
		Assert.InRange(turning.transform.eulerAngles.z, 55f, 60.1f);
		Assert.Equal(ledgeTurn, ledge.transform.rotation);
	}

	// building dust falls from the top of the view, at most maxDust at once, and new dust replaces what leaves the view
	[Fact]
	public void BuildingDust_IsCappedAndReplacedBelowTheView()
	{
		Match(AILevel.hard, false, false);
		Host.Run(3f);
		BuildingDust first = Object.FindObjectOfType<BuildingDust>();
		Assert.Equal(3, Object.FindObjectsOfType<BuildingDust>().Length);
		Assert.True(first.transform.position.y < Camera.main.transform.position.y + Camera.main.orthographicSize);
		for (int i = 0; i < 300; i++)
		{
			Host.Frame();
			Assert.True(Object.FindObjectsOfType<BuildingDust>().Length <= 3);
		}
		// The first has left the view and is gone, replaced to keep three.
		Assert.True(first == null);
		Assert.Equal(3, Object.FindObjectsOfType<BuildingDust>().Length);
	}
}
