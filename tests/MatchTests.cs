// Match set-up, round flow, cameras, HUD and indicators; then the round-end rules, screen-outs and sudden death, the campaign's end and split screen.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Drives whole matches through the game's own menu, loading and round flow by stepping Host
/// frames, then checks what the scene holds. Match fills the PlayerSetup slots on the shared
/// Game.inst and calls LoadGameMulti. Begin restarts the match and, when asked, advances frames
/// until Game.isPlaying. Until bounds every wait at 600 frames, Kill ends a player with a
/// 999-damage strike that has no attacker, and Next waits out a round's outro before pressing jump.
/// Tests that pass play = false get the players back before the intro has run, so they can check
/// its text frame by frame.
/// </summary>
public class MatchTests : GameTest
{
	/// <summary>
	/// Read from Game.inst on every use rather than cached, so it always follows the Game that the
	/// latest load left in place.
	/// </summary>
	static Game G { get { return Game.inst; } }
	/// <summary>
	/// Searches the scene on each call and returns null once no RoundIntro exists; the campaign
	/// test depends on that after a scene change.
	/// </summary>
	static RoundIntro Intro { get { return Object.FindObjectOfType<RoundIntro>(); } }
	static Camera Cam { get { return Camera.main; } }

	// a multiplayer match of humans then AIs, from the main menu through the game's own load; optionally run until the fight starts
	static PlayerController[] Match(int humans, int ais, int rounds = 3, bool play = true)
	{
		// Loads the menu scenes first, so that G exists before its players are configured.
		Load(0, 1);
		G.NumRounds = rounds;
		// Every one of the four slots is written, so settings from an earlier load cannot leak in.
		// With humans = 1 and ais = 2, slot 0 is human, slots 1 and 2 are AI, and slot 3 is out of
		// the game.
		for (int i = 0; i < 4; i++)
		{
			PlayerSetup s = G.players[i];
			s.InGame = i < humans + ais;
			s.IsAI = i >= humans;
			s.characterRef = G.characters[i];
		}
		// Kept equal to the number of slots marked InGame.
		G.selectedCount = humans + ais;
		G.LoadGameMulti(SceneNumbers.inGameStart, false);
		return Begin(play);
	}

	// the loading screen is up: start the match as its jump would
	static PlayerController[] Begin(bool play)
	{
		Host.Frame();
		G.Restart();
		// The two frames after Restart run before the players are gathered at the end of Begin.
		Host.Frame();
		Host.Frame();
		// Only the single-player campaign shows an IntroManager conversation; at most 20 jumps are
		// pressed, so a conversation that never closes cannot hang the test.
		for (int i = 0; play && G.isSinglePlayer && i < 20 && Object.FindObjectOfType<IntroManager>() != null; i++) Press(KeyCode.LeftShift); // the campaign's conversation
		if (play) Until(() => Game.isPlaying);
		return G.GetAllPlayers().ToArray();
	}

	static void Until(Func<bool> done)
	{
		// The condition is checked before each frame, so one that is already true costs no frame
		// at all.
		for (int i = 0; !done(); i++)
		{
			// Fails the test after 600 frames instead of looping forever.
			Assert.True(i < 600, "timed out");
			Host.Frame();
		}
	}

	/// <summary>
	/// 999 damage is far more than the 100 health that players start with here.
	/// </summary>
	static void Kill(PlayerController p) { p.Strike(new Attack(Vector3.zero, 999f, null)); }
	/// <summary>
	/// A win marker's first child image is enabled only for a round that counts as won.
	/// </summary>
	static bool Tick(HUDBehaviourSlim h, int i) { return h.winMarkers[i].transform.GetChild(0).GetComponent<Image>().enabled; }

	// the round's outro plays out, then a player presses jump
	static void Next()
	{
		// 1.6 s is the same wait the round-flow test uses before the outro text is shown.
		Host.Run(1.6f);
		Press(KeyCode.LeftShift);
	}

	[Fact]
	public void MatchSetUp_EachChosenPlayerGetsHudIndicatorColourAndStart()
	{
		PlayerController[] p = Match(1, 2, 3, false);
		Host.Frame();
		Assert.Equal(3, p.Length);
		Transform canvas = GameObject.FindGameObjectWithTag("HUD Canvas").transform;
		for (int i = 0; i < 3; i++)
		{
			PlayerSetup s = G.players[i];
			Assert.Same(s, p[i].playerSetup);
			Assert.Equal(i, p[i].playerIndex);
			Assert.Equal(G.characters[i].name, G.charactersInGame[i]);
			Assert.Same(canvas, s.HudInstance.transform.parent);
			Assert.Same(G.characters[i].characterHUDPortrait, s.HudInstance.portraitRef.sprite);
			Assert.Equal("OnScreenIndicators", p[i].onScreenIndicator.transform.parent.name);
			Assert.Equal(s.selectionColor, p[i].onScreenIndicator.mainSprite.color);
			Assert.True(p[i].onScreenIndicator.mainSprite.enabled);
			Assert.Equal(s.selectionColor, p[i].GetComponentInChildren<SwordTrail>().GetComponent<SpriteRenderer>().color);
			Assert.Equal(i > 0, p[i].GetComponent<AI>().enabled);
			// x must match exactly, while y is only compared to 0 decimal places.
			Assert.Equal(LevelStats.inst._startPositions[i].x, p[i].transform.position.x);
			Assert.Equal(LevelStats.inst._startPositions[i].y, p[i].transform.position.y, 0);
		}
	}

	[Fact]
	public void RoundFlow_IntrosFightWinsNextRoundsAndMatchWon()
	{
		// With Steam marked initialised, awarded achievements are recorded in
		// SteamUserStats.Achieved, which this test checks at its end.
		SteamManager.Initialized = true;
		PlayerController[] p = Match(1, 1, 2, false);
		RoundIntro intro = Intro;
		Host.Frame();
		Assert.Equal("ROUND 1", intro.roundMain.text);
		Assert.False(Game.isPlaying);
		Until(() => intro.fightMain.enabled);
		Assert.Equal("FIGHT!", intro.fightMain.text);
		Until(() => Game.isPlaying);

		Kill(p[1]);
		Host.Frame();
		Assert.False(Game.isPlaying);
		Assert.Equal(1, p[0].numWins);
		Assert.True(Tick(p[0].playerSetup.HudInstance, 0));
		Host.Run(1.6f);
		Assert.Equal("PLAYER 1", intro.outroText.text);
		Assert.Equal("WINS!", intro.fightMain.text);
		Press(KeyCode.LeftShift);

		// round 2: everyone back, the loser of the last round on the first start point
		Assert.Equal("ROUND 2", intro.roundMain.text);
		Assert.False(p[1].IsDead());
		// The start points swap between rounds: last round's loser is at -9 and the winner at 9.
		Assert.Equal(-9f, p[1].transform.position.x);
		Assert.Equal(9f, p[0].transform.position.x);

		// a draw after a won round: jump waits for its outro
		Until(() => Game.isPlaying);
		Kill(p[0]);
		Kill(p[1]);
		Host.Frame();
		// Pressed before the draw's outro has run, so the round does not advance.
		Press(KeyCode.LeftShift);
		Assert.Equal("ROUND 2", intro.roundMain.text);
		Next();
		// A drawn round still counts as played, so the count moves on to round 3 even though
		// nobody won.
		Assert.Equal("ROUND 3", intro.roundMain.text);
		Until(() => Game.isPlaying);
		// p[1] now also has one win, which makes it 1–1 with a best of 2.
		Kill(p[0]);
		Next();

		// both one win short: the final round
		Assert.Equal("FINAL ROUND", intro.roundMain.text);
		Until(() => Game.isPlaying);
		Kill(p[1]);
		Host.Run(1.6f);
		Assert.Equal(2, p[0].numWins);
		Assert.Equal("VICTORIOUS!", intro.fightMain.text);
		Assert.Contains("FirstMatchWin", Steamworks.SteamUserStats.Achieved);
		Assert.Contains("WinFirstRound", Steamworks.SteamUserStats.Achieved);
		Press(KeyCode.LeftShift);
		Assert.True(intro._endGameMulti.menuEnabled);
		// After the match is won the loser is not restored; its health stays at 0.
		Assert.Equal(0f, p[1].healthMan.Health());
	}

	[Fact]
	public void Cameras_FollowAndClampToTheBuildingShakeParallaxAndZoomOnWin()
	{
		PlayerController[] p = Match(2, 0, 1, false);
		RectTransform layer = GameObject.Find("Skyline").GetComponent<RectTransform>();
		Until(() => Game.isPlaying);
		PlayerCamera pc = Cam.GetComponent<PlayerCamera>();
		float x0 = Cam.transform.position.x;
		// Moving both players 60 to the right pushes them past the building's right edge.
		foreach (PlayerController q in p) q.transform.position += new Vector3(60f, 0f);
		Host.Run(2f);

		// the players are far right of the building: the view stops at its edge, and never shows below the ground
		Bounds view = pc.CameraBounds();
		Vector3 at = Cam.transform.position;
		// Clamp example: the camera x is the ground's right extent at the player's height minus
		// half the view's width, so the view's edge sits on the building's edge.
		Assert.Equal(Ground.XExtents() + Ground.XOffset(p[0].transform.position.y) - view.extents.x, at.x, 1);
		Assert.True(view.min.y >= Ground.basePos - 0.01f);
		// The skyline moves half as far as the camera: a camera shift of 10 gives an anchored x of
		// 5.
		Assert.Equal((at.x - x0) * 0.5f, layer.anchoredPosition.x, 2);

		Kill(p[1]);
		Host.Frame();
		Assert.True(pc.IsZooming());
		at = Cam.transform.position;
		// The shake runs for about 0.4 s in all and then returns to the exact position it had
		// before.
		Cam.SendMessage("shake_msg", 1f);
		Host.Run(0.1f);
		Assert.NotEqual(at, Cam.transform.position);
		Host.Run(0.3f);
		Assert.Equal(at, Cam.transform.position);
	}

	[Fact]
	public void Hud_BarsFollowThePlayerWinMarkersMaxDeadCrossAndMetres()
	{
		PlayerController[] p = Match(2, 0, 2);
		HUDBehaviourSlim h0 = p[0].playerSetup.HudInstance, h1 = p[1].playerSetup.HudInstance;
		TextMeshProUGUI metres = GameObject.Find("Metres").GetComponent<TextMeshProUGUI>();
		// With 2 rounds, markers 0 and 1 are shown and marker 2 is hidden.
		Assert.True(h0.winMarkers[1].gameObject.activeSelf);
		Assert.False(h0.winMarkers[2].gameObject.activeSelf);
		Assert.False(Tick(h0, 0));
		// Both crosses are turned off first, so the later check proves that a death turns one on.
		h0.deadCross.enabled = h1.deadCross.enabled = false; // as the HUD prefab holds it

		p[1].Strike(new Attack(Vector3.zero, 50f, p[0]));
		p[0].trickMan.DoTrick("Strike");
		Host.Run(0.5f);
		Assert.Equal(100f, h1.healthBar.rectTransform.sizeDelta.x, 1);
		Assert.Equal(20f, h0.comboBar.rectTransform.sizeDelta.x, 1);
		Assert.False(h0.maxMarker.enabled);
		float roof = GameObject.FindGameObjectWithTag("BuildingTop").GetComponent<Collider2D>().bounds.max.y;
		// The text is the whole number of metres from the camera to the roof, truncated by the int
		// cast, followed by a TextMeshPro size tag.
		Assert.Equal((int)(roof - Cam.transform.position.y) + "<size=48>M</size>", metres.text);

		// A full combo bar is what enables the max marker.
		p[0].trickMan.comboScore = p[0].trickMan.MaxCombo;
		Kill(p[1]);
		Host.Frame();
		Assert.True(h0.maxMarker.enabled);
		Assert.True(h1.deadCross.enabled);
		Assert.False(h0.deadCross.enabled);
		Assert.True(Tick(h0, 0));
		Assert.False(Tick(h1, 0));

		// the super is spent: the marker goes and stops pulsing
		p[0].trickMan.comboScore = 0;
		Host.Frame();
		// The scale is sampled here and compared after 0.3 s; if it is unchanged, the pulse has
		// stopped.
		Vector3 scale = h0.maxMarker.rectTransform.localScale;
		Host.Run(0.3f);
		Assert.False(h0.maxMarker.enabled);
		Assert.Equal(scale, h0.maxMarker.rectTransform.localScale);
	}

	[Fact]
	public void Indicators_FollowPlayersOnScreen_PointAtThoseOffScreen_AndGoWhenTheyDie()
	{
		PlayerController[] p = Match(2, 0);
		AxisTest axis = Object.FindObjectOfType<AxisTest>();
		RectTransform marker = axis.axisMarker;
		axis.enabled = true;
		Input.SetKey(KeyCode.D, true);
		Host.Run(0.1f);
		Input.SetKey(KeyCode.D, false);
		Assert.Equal(100f, marker.anchoredPosition.x);

		OnScreenIndicatorHUD osi = p[1].onScreenIndicator;
		Bounds b = p[1].GetComponent<Collider2D>().bounds;
		// The indicator sits at the top-left corner of the player's collider bounds.
		Assert.Equal(new Vector3(b.min.x, b.max.y), osi.transform.position);
		Host.Run(2f);
		Assert.False(osi.mainSprite.enabled);

		// Moved 100 to the left, well outside the view.
		p[1].transform.position += new Vector3(-100f, 0f);
		Host.Run(1f);
		Bounds view = Cam.GetComponent<PlayerCamera>().CameraBounds();
		OffScreenSprite[] arrows = Object.FindObjectsOfType<OffScreenSprite>();
		Assert.False(arrows[0].GetComponent<SpriteRenderer>().enabled);
		Assert.True(arrows[1].GetComponent<SpriteRenderer>().enabled);
		// The visible arrow is pinned at 80% of the view's half-width left of centre.
		Assert.Equal(view.center.x - view.extents.x * 0.8f, arrows[1].transform.position.x, 2);
		Assert.InRange(osi.transform.position.x, view.center.x - view.extents.x * 0.8f, view.max.x);

		Kill(p[1]);
		Host.Frame();
		Host.Frame();
		// A dead player's arrow is removed, leaving only the living player's.
		Assert.Single(Object.FindObjectsOfType<OffScreenSprite>());
	}

	/// <summary>
	/// Selects how the round is ended in the theory below.
	/// </summary>
	public enum End { Draw, Roof, Timer }

	[Theory]
	[InlineData(End.Draw)]
	[InlineData(End.Roof)]
	[InlineData(End.Timer)]
	public void RoundEnd_DrawWhenNobodyIsAlive_FirstOnTheRoofWins_TimerGoesToTheHighest(End end)
	{
		SteamManager.Initialized = true;
		PlayerController[] p = Match(2, 0);
		if (end == End.Draw)
		{
			Kill(p[0]);
			Kill(p[1]);
		}
		else if (end == End.Roof)
		{
			Bounds roof = GameObject.FindGameObjectWithTag("BuildingTop").GetComponent<Collider2D>().bounds;
			// Placed 1 unit above the roof, to land on it.
			p[1].SetStartPoint(new Vector2(roof.center.x, roof.max.y + 1f), true, 1f);
		}
		else
		{
			GameObject timer = Intro.transform.parent.Find("Timer").gameObject;
			timer.GetComponent<Timer>().timeLimit = 0.3f;
			timer.SetActive(true);
			// Raising p[1] by 6 makes it the highest player when the 0.3 s limit runs out.
			p[1].SetStartPoint(p[1].transform.position + Vector3.up * 6f, true, 1f);
		}
		Host.Run(0.5f);
		Assert.False(Game.isPlaying);
		Assert.Equal(0, p[0].numWins);
		Assert.Equal(end == End.Draw ? 0 : 1, p[1].numWins);
		Assert.Equal(end == End.Roof, Steamworks.SteamUserStats.Achieved.Contains("RoofWin"));
		Next();
		Assert.Equal("ROUND 2", Intro.roundMain.text);
		// Every player starts the next round back at full health.
		Assert.True(p.All(q => q.healthMan.Health() == 100f));
	}

	[Fact]
	public void ScreenOut_CostsHealthAndCombo_RespawnsLater_SuddenDeathBringsBackAndMakesItFatal()
	{
		PlayerController[] p = Match(2, 0);
		PlayerCamera pc = Cam.GetComponent<PlayerCamera>();
		p[1].trickMan.comboScore = 30;
		// the view is high above: a player well below it has fallen out
		Cam.transform.position = new Vector3(0f, 50f, -10f);
		p[1].SetStartPoint(new Vector2(9f, 20f), true, 1f);
		Host.Frame();
		// One screen-out costs 20 health (100 to 80) and 20 combo (30 to 10), and disables the
		// player until respawnTime has passed.
		Assert.Equal(80f, p[1].healthMan.Health());
		Assert.Equal(10, p[1].trickMan.comboScore);
		Assert.False(p[1].enabled);
		Host.Run(pc.respawnTime);
		Assert.True(p[1].enabled);
		Assert.InRange(p[1].transform.position.y, pc.CameraBounds().min.y, 99f);

		Cam.transform.position = new Vector3(0f, 50f, -10f);
		p[1].SetStartPoint(new Vector2(9f, 20f), true, 1f);
		Host.Frame();
		Assert.False(p[1].enabled);
		G.currentGame.StartSuddenDeath();
		Assert.True(p[1].enabled);
		Assert.Equal("SUDDEN DEATH", Intro.roundMain.text);
		// Sudden death re-enables the screened-out player; the 60 is 80 less the 20 from this
		// second screen-out.
		Assert.Equal(60f, p[1].healthMan.Health());

		Cam.transform.position = new Vector3(0f, 50f, -10f);
		p[1].SetStartPoint(new Vector2(9f, 20f), true, 1f);
		Host.Frame();
		// Under sudden death, a screen-out kills the player, and the following frame credits the
		// round to p[0].
		Assert.True(p[1].IsDead());
		Host.Frame();
		Assert.Equal(1, p[0].numWins);
	}

	// the campaign's stage ends: a win saves the next stage (the last goes to the character's outro), a loss offers retry
	[Theory]
	[InlineData(0, true, 4, 1)]
	[InlineData(2, true, 17, -1)]
	[InlineData(0, false, 7, 0)]
	public void CampaignMatchEnd_SavesProgress_LastStageGoesToOutro_LossShowsRetryMenu(int stage, bool humanWins, int scene, int saved)
	{
		// Each case gives the stage, who wins, the scene loaded afterwards and the saved progress.
		// A win on stage 0 saves 1, a win on the last stage saves -1 and goes to scene 17, and a
		// loss leaves 0 and stays on scene 7.
		Load(0, 1);
		Press(KeyCode.LeftShift);
		SaveLoad.inst.SinglePlayerCharacterIndex = (int)Character.Jessica;
		SaveLoad.inst.SinglePlayerProgress = stage;
		G.singlePlayerIndex = 0;
		Load(4);
		Host.Run(3f);
		Press(KeyCode.LeftShift); // the stage screen starts the stage
		Assert.Equal(13, Application.loadedLevel);
		G.NumRounds = 1;
		PlayerController[] p = Begin(true);
		foreach (PlayerController q in p)
			if ((q.playerIndex == 0) != humanWins) Kill(q);
		Next();
		Assert.Equal(scene, Application.loadedLevel);
		Assert.Equal(saved, PlayerPrefs.GetInt("SinglePlayerProgress"));
		// After a win the scene changes, so Intro is null; the retry menu shows only after a loss.
		Assert.Equal(!humanWins, Intro != null && Intro._endGameSingle.menuEnabled);
	}

	[Fact]
	public void SplitScreen_EachPlayerGetsItsOwnCameraViewportHudAndParallaxLayers()
	{
		Game.camMode = Game.CameraMode.split;
		PlayerController[] p = Match(1, 1);
		// Two viewports of width 0.31640625 leave three equal margins of about 0.1224, so player 1
		// starts at about 0.1224 and player 2 at about 0.5612.
		float width = 0.31640625f, margin = (1f - 2 * width) / 3;
		for (int i = 0; i < 2; i++)
		{
			CameraBase cam = p[i].playerSetup.GameCamera;
			Camera c = cam.GetComponent<Camera>();
			HUDBehaviour hud = cam.GetComponentInChildren<HUDBehaviour>();
			// Each player's camera, HUD and parallax copy use their own layer, Camera1 or Camera2.
			int layer = LayerMask.NameToLayer("Camera" + (i + 1));
			Assert.IsType<SplitScreenCamera>(cam);
			Assert.Equal((i + 1) * margin + i * width, c.rect.x, 4);
			Assert.Equal(width, c.rect.width, 4);
			Assert.Equal(layer, cam.gameObject.layer);
			Assert.NotEqual(0, c.cullingMask & (1 << layer));
			Assert.Same(c, hud.GetComponentInChildren<Canvas>().worldCamera);
			Assert.Equal(G.characters[i].name, hud.textRef.text);
			Assert.Equal(layer, hud.gameObject.layer);
			// Index i + 1 relies on the order in which FindGameObjectsWithTag returns the tagged
			// objects.
			GameObject copy = GameObject.FindGameObjectsWithTag("ParallaxLayers")[i + 1];
			Assert.Equal(layer, copy.GetComponentInChildren<ParallaxLayer>().gameObject.layer);
			Assert.Same(G.floor.transform, copy.transform.parent);
		}
		p[1].Strike(new Attack(Vector3.zero, 50f, null));
		Host.Run(0.5f);
		Assert.Equal(100f, p[1].playerSetup.GameCamera.GetComponentInChildren<HUDBehaviour>().healthBarMask.rectTransform.sizeDelta.x, 1);
	}

	[Fact]
	public void CameraEffects_BlurCopiedFromTheLevel_DesaturateTweensSaturation()
	{
		Match(1, 1);
		Blur blur = Cam.GetComponent<Blur>();
		ColorCorrectionCurves curves = Cam.GetComponent<ColorCorrectionCurves>();
		Desaturate desaturate = Cam.GetComponent<Desaturate>();
		Assert.Equal(new[] { 2f, 5f, 3f }, new[] { blur.downsample, blur.blurSize, blur.blurIterations });
		// Saturation tweens from 1 toward 0 over about 0.3 s, so it is somewhere in between at 0.1
		// s; Resaturate brings it back to 1 over the same time.
		desaturate.Destaurate();
		Host.Run(0.1f);
		Assert.InRange(curves.saturation, 0.1f, 0.9f);
		Host.Run(0.2f);
		Assert.Equal(0f, curves.saturation);
		desaturate.Resaturate();
		Host.Run(0.3f);
		Assert.Equal(1f, curves.saturation);
	}
}
