// Conversations, outros and credits, audio and the intro movie, debug tools and UI widgets.
using System;
using System.Linq;
using System.Reflection;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class StoryAndWidgetTests : GameTest
{
	/// <summary>
	/// Audio ID of the music playing now, or null when none plays.
	/// </summary>
	static string Music() { AudioObject m = AudioController.GetCurrentMusic(); return m == null ? null : m.audioID; }

	// a match; chars: each player's character
	static IntroManager Match(bool single, int progress, int chat, params int[] chars)
	{
		// Loads boot and menu, seats each listed player as a CPU, and stores campaign character,
		// progress and chat setting in the save, then restarts into scene 6. chars must not be
		// empty, since chars[0] is read.
		Load(0, 1);
		Host.Frame();
		Game g = Game.inst;
		for (int i = 0; i < chars.Length; i++)
		{
			g.players[i].InGame = g.players[i].IsAI = true;
			g.players[i].characterRef = g.characters[chars[i]];
		}
		g.isSinglePlayer = single;
		SaveLoad.inst.SinglePlayerCharacterIndex = chars[0];
		SaveLoad.inst.SinglePlayerProgress = progress;
		SaveLoad.inst.settings.multiPlayerChat = chat;
		g.charactersInGame = new string[chars.Length];
		g.CurrentLoadLevel = 6;
		g.Restart();
		Host.Frame();
		IntroManager m = Object.FindObjectOfType<IntroManager>();
		Host.Frame();
		return m;
	}

	[Fact]
	public void PreFightConversation_RunsLineByLineWithMoodsThenStartsTheRound()
	{
		IntroManager m = Match(false, 0, 1, 0, 1);
		RoundIntro round = Object.FindObjectOfType<RoundIntro>();
		// The first line is spoken by the left character in its neutral mood. The HUD stays hidden
		// and the round text empty until the talk ends.
		Assert.Equal("After you, mademoiselle.", m.textArea.text);
		Assert.Same(m.moodSprites[0].neutral, m.leftImage.sprite);
		Assert.True(m.leftArrow.enabled && !m.rightArrow.enabled);
		Assert.False(GameObject.FindGameObjectWithTag("InGameHUD").GetComponent<Canvas>().enabled);
		Assert.Equal("", round.roundMain.text);
		// Each jump moves to the next line. The second shows the right speaker's happy mood on a
		// panel in character 1's colour.
		Press(KeyCode.LeftShift);
		Assert.Equal("Too slow, monsieur!", m.textArea.text);
		Assert.Same(m.moodSprites[1].happy, m.rightImage.sprite);
		Assert.Equal(Game.inst.characters[1].playerColor, m.panel.color);
		Assert.True(m.rightArrow.enabled && !m.leftArrow.enabled);
		Press(KeyCode.LeftShift);
		// Unity's == reports a destroyed object as null, so this shows the manager removed itself
		// after the last line. Only then do the round title and HUD appear, and play starts within
		// three seconds.
		Assert.True(m == null);
		Assert.Equal("ROUND 1", round.roundMain.text);
		Assert.True(GameObject.FindGameObjectWithTag("InGameHUD").GetComponent<Canvas>().enabled);
		Host.Run(3f);
		Assert.True(Game.isPlaying);
	}

	// the campaign's stage picks its conversation, three players one with three speakers; none (or chat off) starts the round at once
	[Theory]
	[InlineData(true, 2, 0, "All of you, in London?")]
	[InlineData(false, 0, 1, "Three of us and one roof.")]
	[InlineData(true, 5, 0, null)]
	[InlineData(false, 0, 0, null)]
	public void Conversation_ChosenForStageOrPlayers_ElseRoundStarts(bool single, int progress, int chat, string first)
	{
		IntroManager m = Match(single, progress, chat, 0, 1, 2);
		Host.Frame();
		// When a conversation is chosen the round title waits. When none is, for campaign stage 5
		// or chat set to 0, the manager is gone and ROUND 1 shows at once.
		if (first != null) Assert.Equal(first, m.textArea.text);
		else Assert.True(m == null);
		Assert.Equal(first == null ? "ROUND 1" : "", Object.FindObjectOfType<RoundIntro>().roundMain.text);
	}

	[Fact]
	public void OutroAndCredits_SlidesSaveAndAwardThenCreditsRollBackToMenu()
	{
		// Marks Steam as started so awards land in SteamUserStats.Achieved.
		SteamManager.Initialized = true;
		Load(0, 1);
		Game.inst.LoadOutro(0);
		Host.Frame();
		Host.Frame();
		OutroController o = Object.FindObjectOfType<OutroController>();
		string[] lines = Scenes.Data("Text/Outro_Phileas.txt").Split('\n');
		Assert.Equal("outro_music", Music());
		// Finishing character 0 sets GameComplete to 1 and awards that character's achievement but
		// not CompleteAll.
		Assert.Equal(1, PlayerPrefs.GetInt("GameComplete"));
		Assert.Contains("CompletePhileas", SteamUserStats.Achieved);
		Assert.DoesNotContain("CompleteAll", SteamUserStats.Achieved);
		// Each jump shows only the next of three panels, holding the matching line of the outro
		// text. After the third, the menu loads.
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(new[] { i == 0, i == 1, i == 2 }, o._panels.Select(p => p.activeSelf));
			Assert.Equal(lines[i], o._panels[i].GetComponentInChildren<TextMeshPro>().text);
			Press(KeyCode.LeftShift);
		}
		Assert.Equal(1, Application.loadedLevel);

		Object.FindObjectOfType<MainMenuHandler>().LoadCredits();
		Host.Frame();
		Host.Frame();
		CreditsController c = Object.FindObjectOfType<CreditsController>();
		TextMeshPro[] texts = c.GetComponentsInChildren<TextMeshPro>();
		SpriteRenderer[] logos = c.GetComponentsInChildren<SpriteRenderer>();
		// There are five text blocks, the first opening with a coloured header. The logos follow
		// _logos order, and the first sits between the second and third blocks in height.
		Assert.Equal(5, texts.Length);
		Assert.StartsWith("<color=#ff4444>Design and Programming", texts[0].text);
		Assert.EndsWith("The Skyscraper Team\r\n", texts[0].text);
		Assert.StartsWith("<color=#ff4444>Thank you for playing!", texts[4].text);
		Assert.Equal(c._logos, logos.Select(l => l.sprite));
		float y1 = texts[1].transform.position.y, y2 = texts[2].transform.position.y, logoY = logos[0].transform.position.y;
		Assert.True(y1 < logoY && logoY < y2);
		Assert.Null(GameObject.Find("Fire"));
		// Two seconds in, the credits run as scene 19 and the camera has risen above 10. Thirty
		// seconds more end them, and the menu loads.
		Host.Run(2f);
		Assert.Equal(19, Application.loadedLevel);
		Assert.True(Camera.main.transform.position.y > 10f);
		Host.Run(30f);
		Assert.Equal(1, Application.loadedLevel);
	}

	// the last character's ending completes the game; replaying a finished one does not
	[Theory]
	[InlineData(7, 3, 15, true)]
	[InlineData(7, 2, 7, false)]
	public void Outro_CompletionFlags_AwardCompleteAllOnlyWhenAllFour(int before, int c, int after, bool all)
	{
		SteamManager.Initialized = true;
		Load(0, 1);
		// GameComplete holds one bit per character. From 7 (characters 0 to 2), finishing 3 adds 8
		// to make 15 and awards CompleteAll, while finishing 2 again leaves 7.
		PlayerPrefs.SetInt("GameComplete", before);
		// Reloads the save so it reads the value just written.
		SaveLoad.inst.Load();
		Game.inst.LoadOutro(c);
		Host.Frame();
		Host.Frame();
		Assert.Equal(after, PlayerPrefs.GetInt("GameComplete"));
		Assert.Equal(all, SteamUserStats.Achieved.Contains("CompleteAll"));
	}

	// '\r' lines end a paragraph (a second one makes no empty one), '-' ends it without a new text, <logo>N adds logo N
	[Theory]
	[InlineData("a\r\n-", "a\r\n", "")]
	[InlineData("a\r\n\r\n\r\nb\r\n-", "a\r\n|b\r\n", "")]
	[InlineData("#H\r\nx\r\n\r\n<logo>1\r\n", "<color=#ff4444>H\r</color>\nx\r\n|", "1")]
	public void Credits_ParagraphsHeadersAndLogos(string text, string texts, string logos)
	{
		// Builds scene 19 as usual, then swaps in the test text for the controller to lay out.
		Host.RegisterScene(19, () => { Scenes.Credits(); Object.FindObjectOfType<CreditsController>()._creditsText = new TextAsset(text); });
		Load(0, 19);
		Host.Frame();
		CreditsController c = Object.FindObjectOfType<CreditsController>();
		// Blocks are joined with | and logos are written as their index in _logos. In the third
		// case the <logo> line starts a new block that stays empty.
		Assert.Equal(texts, string.Join("|", c.GetComponentsInChildren<TextMeshPro>().Select(t => t.text)));
		Assert.Equal(logos, string.Concat(c.GetComponentsInChildren<SpriteRenderer>().Select(s => Array.IndexOf(c._logos, s.sprite))));
	}

	[Fact]
	public void ScrollLoop_WrapsToTheOtherSideAndRewinds()
	{
		Load(0, 1);
		Game.inst.LoadOutro(1);
		Host.Frame();
		ScrollLoop s = Object.FindObjectOfType<ScrollLoop>();
		s.wrapPos = -1f; // a short loop
		// After 2.5 seconds the loop sits near 0.75 on x, to one decimal place. Rewind puts it
		// back at 0.
		Host.Run(2.5f);
		Assert.Equal(0.75f, s.transform.position.x, 1);
		s.Rewind();
		Assert.Equal(0f, s.transform.position.x);
	}

	[Fact]
	public void AudioAndSplash_MovieThenMenuMusicAndInGameMusic()
	{
		// Only the boot scene is loaded. The splash movie plays after about four seconds, and the
		// menu follows.
		Load(0);
		Host.Frame();
		MoviePlayer movie = Object.FindObjectOfType<MoviePlayer>();
		Assert.NotNull(GameObject.Find("Audio Controller"));
		// The movie plane's audio takes the SoundFX category volume set here.
		AudioController.SetCategoryVolume("SoundFX", 0.3f);
		Host.Run(4.1f);
		Assert.True(movie.plane.activeSelf && movie.PCMovie.isPlaying);
		Assert.Same(movie.PCMovie, movie.plane.GetComponent<Renderer>().material.mainTexture);
		Assert.Equal(0.3f, movie.plane.GetComponent<AudioSource>().volume);
		Host.Run(5f);
		Assert.Equal(1, Application.loadedLevel);

		// With the menu jingle cut to one second, menu music waits for it: none at 0.9 s, Menu
		// Music at 1.1 s.
		AudioController.StopMusic();
		AudioController.SetItemLength("menu_jingle", 1f);
		Object.FindObjectOfType<SimpleAudioPlay>().Play();
		Host.Run(0.9f);
		Assert.Null(Music());
		Host.Run(0.2f);
		Assert.Equal("Menu Music", Music());

		// Restarting into scene 7 with no characters switches the music to Music_1.
		Game.inst.CurrentLoadLevel = 7;
		Game.inst.charactersInGame = new string[0];
		Game.inst.Restart();
		Host.Frame();
		Host.Frame();
		Assert.Equal("Music_1", Music());
	}

	[Fact]
	public void IntroMovie_StartSkipsToMenu()
	{
		Load(0);
		Host.Run(2f);
		// Return during the movie skips to the menu on the next frame.
		Press(KeyCode.Return);
		Host.Frame();
		Assert.Equal(1, Application.loadedLevel);
	}

	// character select screens share a tune, a city has its own, other screens keep what played, video mode is silent
	[Theory]
	[InlineData(2, false, "Character Select Music")]
	[InlineData(4, false, "Character Select Music")]
	[InlineData(9, false, "Music_3")]
	[InlineData(13, false, "Menu Music")]
	[InlineData(9, true, null)]
	public void MusicPlayer_PicksMusicPerScene(int level, bool video, string music)
	{
		Load(0, 1);
		Game.inst.videoMode = video;
		Game.inst.singlePlayerIndex = 0;
		// Menu Music plays first, so a scene that keeps what played, like 13, leaves it on.
		AudioController.PlayMusic("Menu Music");
		Load(level);
		if (level > 5) Application.LoadLevelAdditive(5); // a city's listener is in the in-game scene
		Host.Frame();
		Host.Frame();
		Assert.Equal(music, Music());
	}

	[Fact]
	public void DebugTools_SceneStartedAloneGoesToBootAndDrawingRuns()
	{
		// Started alone, scene 19 gives way to the boot scene. Once the boot objects exist,
		// loading it again stays on 19.
		Load(19);
		Assert.Equal(0, Application.loadedLevel);
		Assert.NotNull(GameObject.Find("Boot"));
		Load(19);
		Assert.Equal(19, Application.loadedLevel);

		BoxCollider2D box = GameObject.Find("Ground").GetComponent<BoxCollider2D>(); // the credits' ground, turned
		box.size = new Vector2(2f, 4f);
		box.transform.position = new Vector3(2f, 3f);
		box.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
		// A 2 by 4 box at (2, 3) turned 90° spans x from 0 to 4 and y from 2 to 4. Corner 0 is
		// therefore (0, 4) and corner 2 is (4, 2).
		Vector3[] v = DebugDrawHelper.GetVertexPositions(box.gameObject);
		Assert.Equal(0f, v[0].x, 3);
		Assert.Equal(4f, v[0].y, 3);
		Assert.Equal(4f, v[2].x, 3);
		Assert.Equal(2f, v[2].y, 3);
		// The drawing helpers only have to run through a frame without error.
		DebugDrawHelper.DrawBounds2D(box, Color.red);
		DebugDrawHelper.DrawCircle(box.transform, 1f, Color.red);
		DebugDrawHelper.DrawDebugText(box.transform.position, "P1");
		Host.Frame();
	}

	static TextMeshProUGUI PressStart { get { return GameObject.Find("Press Start").GetComponentInChildren<TextMeshProUGUI>(); } }

	[Fact]
	public void Widgets_FlashCountDownStretchAndButtonSprites()
	{
		Load(0, 1);
		// Press Start is off on load, on after 1.05 s and off again a second later.
		Assert.False(PressStart.enabled);
		Host.Run(1.05f);
		Assert.True(PressStart.enabled);
		Host.Run(1f);
		Assert.False(PressStart.enabled);

		StretchyBuilding b = Object.FindObjectOfType<StretchyBuilding>();
		// Sections stack 2 units apart from 0 to 8, and the top section sits on them at 10.
		Assert.Equal(new[] { 0f, 2f, 4f, 6f, 8f }, b.GetComponentsInChildren<Transform>().Where(t => t.name == "Building Section").Select(t => t.position.y));
		Assert.Equal(10f, GameObject.Find("Top Section").transform.position.y);

		// one added bare, reset as the editor does on adding it and again after it made its own top section
		StretchyBuilding bare = new GameObject("Bare").AddComponent<StretchyBuilding>();
		bare.Reset();
		Host.Frame();
		bare.Reset();
		Assert.NotNull(bare.transform.Find("Top Section"));
		// Without an override the platform is pc, which uses buttonAssets[2] for inline button
		// sprites.
		Assert.Equal(PlatformManager.Platform.pc, PlatformManager.currentPlatform);
		Assert.Same(Object.FindObjectOfType<PlatformManager>().buttonAssets[2], Object.FindObjectOfType<InlineGraphicManager>().spriteAsset);

		Load(2);
		CountDown count = Object.FindObjectOfType<CountDown>();
		TextMeshProUGUI number = count.GetComponent<TextMeshProUGUI>();
		int go = 0, done = 0;
		// DoBegin takes a go and a done callback. The numbers change every two seconds, GO!
		// follows and fires go once, and done fires 1.5 s later.
		count.DoBegin(() => go++, () => done++);
		Host.Run(1f);
		Assert.Equal("3", number.text);
		Host.Run(2f);
		Assert.Equal("2", number.text);
		Host.Run(2f);
		Assert.Equal("1", number.text);
		Host.Run(1.5f);
		Assert.Equal("GO!", number.text);
		Assert.Equal((1, 0), (go, done));
		Host.Run(1.5f);
		Assert.Equal((1, 1), (go, done));
	}

	[Fact]
	public void Widgets_EmptyFlashQuitsHideStopsCancelStopsShrinkTrimsOverridePicksPad()
	{
		// Builds the boot scene with the platform override on, which selects ps4 below.
		Host.RegisterScene(0, () => { Scenes.Boot(); Object.FindObjectOfType<PlatformManager>()._isPlatformOverride = true; });
		Load(0, 1);
		// A FlashText added to an empty object removes itself, so the lookup finds none.
		Assert.Null(new GameObject("Empty").AddComponent<FlashText>().GetComponent<FlashText>());
		FlashText flash = Object.FindObjectOfType<PressStart>();
		// Hide stops the flashing, so Press Start stays off.
		flash.Hide();
		Host.Run(1.2f);
		Assert.False(PressStart.enabled);

		StretchyBuilding b = Object.FindObjectOfType<StretchyBuilding>();
		Host.Frame();
		// A height of 5 leaves three sections. The top section moves to 6, three sections of 2
		// above 0, and ps4 uses buttonAssets[0].
		b.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 5f);
		Host.Frame();
		Assert.Equal(3, b.GetComponentsInChildren<Transform>().Count(t => t.name == "Building Section"));
		Assert.Equal(6f, GameObject.Find("Top Section").transform.position.y);
		Assert.Equal(PlatformManager.Platform.ps4, PlatformManager.currentPlatform);
		Assert.Same(Object.FindObjectOfType<PlatformManager>().buttonAssets[0], Object.FindObjectOfType<InlineGraphicManager>().spriteAsset);

		Load(2);
		CountDown count = Object.FindObjectOfType<CountDown>();
		int calls = 0;
		count.DoBegin(() => calls++, () => calls++);
		Host.Run(1f);
		// Cancel one second in stops the countdown before either callback fires. Eight seconds
		// later it is still inactive.
		count.Cancel();
		Host.Run(8f);
		Assert.Equal(0, calls);
		Assert.False(count.isActive);
	}
}
