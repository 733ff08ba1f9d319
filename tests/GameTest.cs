// Test helpers: every test starts from an empty world, with its own PlayerPrefs folder, a fixed seed and the example's scenes.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests share static state, which is why the assembly runs them one at a time.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		Host.Clear();
		// A new folder per test, so no test reads another's saves.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "brawler-tests", Guid.NewGuid().ToString("N"));
		UnityEngine.Random.InitState(1);
		Game.isPlaying = false;
		Game.camMode = Game.CameraMode.shared;
		Game.gameMode = Game.GameMode.battle;
		ControlBinder.ResetControllerBindings();
		TextFlyIn.ResetDelegates();
		SteamManager.Initialized = false;
		Steamworks.SteamUserStats.Achieved.Clear();
		((System.Collections.IList)typeof(TrophyManager).GetField("awarded", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		Scenes.Register();
	}

	public void Dispose() { Host.Clear(); }

	// loads scenes in order, as queued loads run, and runs the frame that loads them
	protected static void Load(params int[] scenes)
	{
		foreach (int scene in scenes) Application.LoadLevel(scene);
		Host.Frame();
	}

	// a key held for one frame, then released
	protected static void Press(KeyCode key)
	{
		Input.SetKey(key, true);
		Host.Frame();
		Input.SetKey(key, false);
		// The release frame lets the next Press register as a fresh key-down.
		Host.Frame();
	}
}
