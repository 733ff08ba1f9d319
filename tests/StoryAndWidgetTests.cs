// Conversations, outros and credits, audio and splash screens, debug tools and UI widgets, with the scenes that hold them built here.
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
	static string Music() { AudioObject m = AudioController.GetCurrentMusic(); return m == null ? null : m.audioID; }

	// a match whose in-game scene holds the IntroManager (as the campaign's does); chars: each player's character
	static IntroManager Match(bool single, int progress, int chat, params int[] chars)
	{
		IntroManager m = null;
		Host.RegisterScene(5, () =>
		{
			Scenes.InGame();
			m = Scenes.Make<IntroManager>("Intro Manager");
			Transform t = m.transform;
			m.panel = Scenes.Image("Panel", t);
			m.leftImage = Scenes.Image("Left", t);
			m.rightImage = Scenes.Image("Right", t);
			m.leftArrow = Scenes.Image("Arrow", Scenes.Image("Left Box", t).transform);
			m.rightArrow = Scenes.Image("Arrow", Scenes.Image("Right Box", t).transform);
			m.textArea = Scenes.Text("Text", t);
			m.singlePlayerText = new[] { new TextAsset(Scenes.Data("Text/SinglePlayerConversations.xml")) };
			m.multiplayerText = new[] { new TextAsset(Scenes.Data("Text/MultiplayerConversations.xml")) };
			m.moodSprites = new CharacterMoodSprites[4];
			for (int i = 0; i < 4; i++) m.moodSprites[i] = new CharacterMoodSprites { neutral = Scenes.Art(), happy = Scenes.Art(), shocked = Scenes.Art(), angry = Scenes.Art() };
		});
		Load(0, 1);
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
		Host.Frame();
		return m;
	}

	[Fact]
	public void J17_PreFightConversation_RunsLineByLineWithMoodsThenStartsTheRound()
	{
		IntroManager m = Match(false, 0, 1, 0, 1);
		RoundIntro round = Object.FindObjectOfType<RoundIntro>();
		Assert.Equal("After you, mademoiselle.", m.textArea.text);
		Assert.Same(m.moodSprites[0].neutral, m.leftImage.sprite);
		Assert.True(m.leftArrow.enabled && !m.rightArrow.enabled);
		Assert.False(GameObject.FindGameObjectWithTag("InGameHUD").GetComponent<Canvas>().enabled);
		Assert.Equal("", round.roundMain.text);
		Press(KeyCode.LeftShift);
		Assert.Equal("Too slow, monsieur!", m.textArea.text);
		Assert.Same(m.moodSprites[1].happy, m.rightImage.sprite);
		Assert.Equal(Game.inst.characters[1].playerColor, m.panel.color);
		Assert.True(m.rightArrow.enabled && !m.leftArrow.enabled);
		Press(KeyCode.LeftShift);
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
		if (first != null) Assert.Equal(first, m.textArea.text);
		else Assert.True(m == null);
		Assert.Equal(first == null ? "ROUND 1" : "", Object.FindObjectOfType<RoundIntro>().roundMain.text);
	}

	// the outro scene of character c (15 + c)
	static void Outro(int c)
	{
		OutroController o = Scenes.Make<OutroController>("Outro");
		o.character = (CompleteState)(1 << c);
		o._trophyToAward = TrophyManager.Trophy.CompletePhileas + c;
		o._audioPrefix = "outro_";
		o._localisedOutroAssets = new[] { new TextAsset(Scenes.Data("Text/Outro_" + (Character)c + ".txt")) };
		o._panels = new GameObject[3];
		for (int i = 0; i < 3; i++) o._panels[i] = Scenes.Make<TextMeshPro>("Text", new GameObject("Slide " + i).transform).transform.parent.gameObject;
		Scenes.Make<ScrollLoop>("Clouds");
	}

	// the credits scene (19): a camera over a rising ground, the roll, a fire marker to hide
	static void Credits(string text)
	{
		Scenes.Make<Camera>("Camera").tag = "MainCamera";
		Ground g = Scenes.Make<Ground>("Ground");
		g.moveSpeed = new Vector3(0f, 20f, 0f);
		g.gameObject.AddComponent<BoxCollider2D>();
		g.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
		CreditsController c = Scenes.Make<CreditsController>("Credits");
		c._creditObject = GameObject.Prefab("Credit");
		c._creditObject.AddComponent<TextMeshPro>();
		c._creditsText = new TextAsset(text);
		c._logos = new[] { Scenes.Art(), Scenes.Art() };
		new GameObject("Fire").tag = "FireMarker";
	}

	static void RegisterOutros()
	{
		for (int c = 0; c < 4; c++) { int k = c; Host.RegisterScene(SceneNumbers.outroStart + c, () => Outro(k)); }
		Host.RegisterScene(19, () => Credits(Scenes.Data("Text/Credits.txt")));
	}

	[Fact]
	public void J18_OutroAndCredits_SlidesSaveAndAwardThenCreditsRollBackToMenu()
	{
		RegisterOutros();
		SteamManager.Initialized = true;
		Load(0, 1);
		Game.inst.LoadOutro(0);
		Host.Frame();
		Host.Frame();
		OutroController o = Object.FindObjectOfType<OutroController>();
		string[] lines = Scenes.Data("Text/Outro_Phileas.txt").Split('\n');
		Assert.Equal("outro_music", Music());
		Assert.Equal(1, PlayerPrefs.GetInt("GameComplete"));
		Assert.Contains("CompletePhileas", SteamUserStats.Achieved);
		Assert.DoesNotContain("CompleteAll", SteamUserStats.Achieved);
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
		Assert.Equal(5, texts.Length);
		Assert.StartsWith("<color=#ff4444>Design and Programming", texts[0].text);
		Assert.EndsWith("The Skyscraper Team\r\n", texts[0].text);
		Assert.StartsWith("<color=#ff4444>Thank you for playing!", texts[4].text);
		Assert.Equal(c._logos, logos.Select(l => l.sprite));
		float y1 = texts[1].transform.position.y, y2 = texts[2].transform.position.y, logoY = logos[0].transform.position.y;
		Assert.True(y1 < logoY && logoY < y2);
		Assert.Null(GameObject.Find("Fire"));
		Host.Run(1f);
		Assert.Equal(19, Application.loadedLevel);
		Assert.True(Camera.main.transform.position.y > 10f);
		Host.Run(5f);
		Assert.Equal(1, Application.loadedLevel);
	}

	// the last character's ending completes the game; replaying a finished one does not
	[Theory]
	[InlineData(7, 3, 15, true)]
	[InlineData(7, 2, 7, false)]
	public void Outro_CompletionFlags_AwardCompleteAllOnlyWhenAllFour(int before, int c, int after, bool all)
	{
		RegisterOutros();
		SteamManager.Initialized = true;
		Load(0, 1);
		PlayerPrefs.SetInt("GameComplete", before);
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
		Host.RegisterScene(19, () => Credits(text));
		Load(0, 19);
		Host.Frame();
		CreditsController c = Object.FindObjectOfType<CreditsController>();
		Assert.Equal(texts, string.Join("|", c.GetComponentsInChildren<TextMeshPro>().Select(t => t.text)));
		Assert.Equal(logos, string.Concat(c.GetComponentsInChildren<SpriteRenderer>().Select(s => Array.IndexOf(c._logos, s.sprite))));
	}

	[Fact]
	public void ScrollLoop_WrapsToTheOtherSideAndRewinds()
	{
		ScrollLoop s = Scenes.Make<ScrollLoop>("Clouds");
		s.wrapPos = -1f;
		Host.Run(2.5f);
		Assert.Equal(0.75f, s.transform.position.x, 1);
		s.Rewind();
		Assert.Equal(0f, s.transform.position.x);
	}

	[Fact]
	public void J20_AudioAndSplash_MovieThenSplashThenMenuMusicAndInGameMusic()
	{
		Host.RegisterScene(3, () => Scenes.Make<AudioController>("Audio Scene"));
		Host.RegisterScene(0, () =>
		{
			Scenes.Boot();
			Scenes.Make<LoadAudioController>("Load Audio");
			MoviePlayer m = Scenes.Make<MoviePlayer>("Intro Movie");
			m.gameObject.AddComponent<NextScreen>().nextScene = 12;
			m.PCMovie = new MovieTexture();
			m.PCMaterial = new Material((Shader)null);
			m.plane = Scenes.Make<SpriteRenderer>("Plane").gameObject;
			m.plane.AddComponent<AudioSource>();
			m.plane.SetActive(false);
		});
		Host.RegisterScene(12, () => Scenes.Make<NextScreen>("Splash").autoAdvanceTime = 60f);
		Load(0);
		Host.Frame();
		MoviePlayer movie = Object.FindObjectOfType<MoviePlayer>();
		Assert.NotNull(GameObject.Find("Audio Scene"));
		AudioController.SetCategoryVolume("SoundFX", 0.3f);
		Host.Run(4.1f);
		Assert.True(movie.plane.activeSelf && movie.PCMovie.isPlaying);
		Assert.Same(movie.PCMovie, movie.plane.GetComponent<Renderer>().material.mainTexture);
		Assert.Equal(0.3f, movie.plane.GetComponent<AudioSource>().volume);
		Host.Run(5f);
		Assert.Equal(12, Application.loadedLevel);
		Object.FindObjectOfType<NextScreen>().nextScene = 1;
		Input.SetButton("Start", true);
		Host.Frame();
		Assert.Equal(1, Application.loadedLevel);

		SimpleAudioPlay jingle = Scenes.Make<SimpleAudioPlay>("Jingle");
		jingle.audioClipName = "jingle";
		jingle.musicName = "Menu Music";
		AudioController.SetItemLength("jingle", 1f);
		jingle.Play();
		Host.Run(0.9f);
		Assert.Null(Music());
		Host.Run(0.2f);
		Assert.Equal("Menu Music", Music());

		Game.inst.CurrentLoadLevel = 7;
		Game.inst.charactersInGame = new string[0];
		Game.inst.Restart();
		Host.Frame();
		Host.Frame();
		Assert.Equal("Music_1", Music());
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
		Host.RegisterScene(level, () => Scenes.Make<AudioListener>("Listener"));
		Load(0, 1);
		Game.inst.videoMode = video;
		AudioController.PlayMusic("Menu Music");
		Load(level);
		Host.Frame();
		Assert.Equal(music, Music());
	}

	[Fact]
	public void J21_DebugTools_SceneStartedAloneGoesToBootAndDrawingRuns()
	{
		Host.RegisterScene(0, () => { Scenes.Boot(); Object.DontDestroyOnLoad(new GameObject("VersionNumber")); });
		Host.RegisterScene(12, () =>
		{
			Scenes.Make<Camera>("Camera").tag = "MainCamera";
			Scenes.Make<DebugReset>("Debug Reset");
			Scenes.Make<DebugDrawHelper>("Debug Draw");
			Scenes.Make<DebugOptions>("Debug Options");
		});
		Load(12);
		Assert.Equal(0, Application.loadedLevel);
		Assert.NotNull(GameObject.Find("Boot"));
		Load(12);
		Assert.Equal(12, Application.loadedLevel);

		BoxCollider2D box = Scenes.Make<BoxCollider2D>("Box");
		box.size = new Vector2(2f, 4f);
		box.transform.position = new Vector3(2f, 3f);
		box.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
		Vector3[] v = DebugDrawHelper.GetVertexPositions(box.gameObject);
		Assert.Equal(0f, v[0].x, 3);
		Assert.Equal(4f, v[0].y, 3);
		Assert.Equal(4f, v[2].x, 3);
		Assert.Equal(2f, v[2].y, 3);
		DebugDrawHelper.DrawBounds2D(box, Color.red);
		DebugDrawHelper.DrawCircle(box.transform, 1f, Color.red);
		DebugDrawHelper.DrawDebugText(box.transform.position, "P1");
		Host.Frame();
	}

	// a front-end screen with the widgets
	static void Widgets(bool overridePad)
	{
		FlashText flash = Scenes.Text("Press Start", null, "PRESS START").gameObject.AddComponent<FlashText>();
		flash.flashDelay = flash.flashPeriod = 0.5f;
		Scenes.Text("Count", null).gameObject.AddComponent<CountDown>();
		StretchyBuilding b = Scenes.Make<SpriteRenderer>("Building").gameObject.AddComponent<StretchyBuilding>();
		b.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 0f);
		b.fillSprite = Scenes.Art(100, 200);
		// the top section the scene holds (made in edit mode)
		typeof(StretchyBuilding).GetField("childPrefab", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(b, Scenes.Make<SpriteRenderer>("Top Section", b.transform).gameObject);
		PlatformManager p = Scenes.Make<PlatformManager>("Platform");
		p.buttonAssets = new[] { ScriptableObject.CreateInstance<SpriteAsset>(), ScriptableObject.CreateInstance<SpriteAsset>(), ScriptableObject.CreateInstance<SpriteAsset>() };
		p._isPlatformOverride = overridePad;
		Scenes.Make<InlineGraphicManager>("Prompt").gameObject.AddComponent<InlineGraphicManagerSwapper>();
	}

	[Fact]
	public void J22_Widgets_FlashCountDownStretchAndButtonSprites()
	{
		Host.RegisterScene(12, () => Widgets(false));
		Load(0, 12);
		TextMeshProUGUI press = GameObject.Find("Press Start").GetComponent<TextMeshProUGUI>();
		Assert.False(press.enabled);
		Host.Run(0.55f);
		Assert.True(press.enabled);
		Host.Run(0.5f);
		Assert.False(press.enabled);

		CountDown count = Object.FindObjectOfType<CountDown>();
		TextMeshProUGUI number = count.GetComponent<TextMeshProUGUI>();
		int go = 0, done = 0;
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

		StretchyBuilding b = Object.FindObjectOfType<StretchyBuilding>();
		b.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 10f);
		Host.Frame();
		Assert.Equal(new[] { 0f, 2f, 4f, 6f, 8f }, b.GetComponentsInChildren<Transform>().Where(t => t.name == "Building Section").Select(t => t.position.y));
		Assert.Equal(10f, GameObject.Find("Top Section").transform.position.y);

		Assert.Equal(PlatformManager.Platform.pc, PlatformManager.currentPlatform);
		Assert.Same(Object.FindObjectOfType<PlatformManager>().buttonAssets[2], Object.FindObjectOfType<InlineGraphicManager>().spriteAsset);
	}

	[Fact]
	public void Widgets_EmptyFlashQuitsHideStopsCancelStopsShrinkTrimsOverridePicksPad()
	{
		Host.RegisterScene(12, () => Widgets(true));
		Load(0, 12);
		Assert.Null(new GameObject("Empty").AddComponent<FlashText>().GetComponent<FlashText>());
		FlashText flash = Object.FindObjectOfType<FlashText>();
		flash.Hide();
		Host.Run(1.2f);
		Assert.False(flash.GetComponent<TextMeshProUGUI>().enabled);

		CountDown count = Object.FindObjectOfType<CountDown>();
		int calls = 0;
		count.DoBegin(() => calls++, () => calls++);
		Host.Run(1f);
		count.Cancel();
		Host.Run(8f);
		Assert.Equal(0, calls);
		Assert.False(count.isActive);

		StretchyBuilding b = Object.FindObjectOfType<StretchyBuilding>();
		RectTransform r = b.GetComponent<RectTransform>();
		r.sizeDelta = new Vector2(100f, 10f);
		Host.Frame();
		r.sizeDelta = new Vector2(100f, 5f);
		Host.Frame();
		Assert.Equal(3, b.GetComponentsInChildren<Transform>().Count(t => t.name == "Building Section"));
		Assert.Equal(6f, GameObject.Find("Top Section").transform.position.y);

		Assert.Equal(PlatformManager.Platform.ps4, PlatformManager.currentPlatform);
		Assert.Same(Object.FindObjectOfType<PlatformManager>().buttonAssets[0], Object.FindObjectOfType<InlineGraphicManager>().spriteAsset);
	}
}
