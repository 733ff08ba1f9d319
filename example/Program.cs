// The start: does the Unity player's part. It registers the scenes, loads the boot scene and runs frames;
// left idle, the menu's attract mode starts an all-AI match, and this prints what a player would see.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public static class Program
{
	public static int Main(string[] args)
	{
		float cap = args.Length > 0 ? float.Parse(args[0]) : 900f;
		Random.InitState(args.Length > 1 ? int.Parse(args[1]) : 7);
		Scenes.Register();
		Application.LoadLevel(0);
		Console.WriteLine("The intro movie plays, then the main menu: left idle, its attract mode starts an AI match.");

		bool matchStarted = false;
		string round = null, fight = null;
		float nextReport = 0f;
		Dictionary<PlayerController, int> wins = new Dictionary<PlayerController, int>();
		while (Time.unscaledTime < cap)
		{
			Host.Frame();
			if (Application.loadedLevel >= SceneNumbers.inGameStart && Application.loadedLevel < SceneNumbers.inGameStart + SceneNumbers.inGameLength)
				matchStarted = true;
			else if (matchStarted && Application.loadedLevel == 1)
			{
				Console.WriteLine("[{0,6:0.0}s] Back at the main menu.", Time.unscaledTime);
				return 0;
			}

			RoundIntro intro = Object.FindObjectOfType<RoundIntro>();
			if (intro == null) continue;
			if (intro.roundMain.enabled && intro.roundMain.text != round && intro.roundMain.text != "")
				Console.WriteLine("[{0,6:0.0}s] {1}", Time.unscaledTime, round = intro.roundMain.text);
			if (intro.fightMain.enabled && intro.fightMain.text != fight && intro.fightMain.text != "")
				Console.WriteLine("[{0,6:0.0}s] {1}", Time.unscaledTime, fight = intro.fightMain.text);
			if (!intro.fightMain.enabled) fight = null;

			foreach (PlayerController p in Game.inst.GetAllPlayers())
			{
				int before;
				wins.TryGetValue(p, out before);
				if (p.numWins > before)
				{
					Console.WriteLine("[{0,6:0.0}s] {1} wins the round ({2} of {3})", Time.unscaledTime, p.name, p.numWins, Game.inst.NumRounds);
					if (p.numWins >= Game.inst.NumRounds) Console.WriteLine("[{0,6:0.0}s] {1} wins the match!", Time.unscaledTime, p.name);
				}
				wins[p] = p.numWins;
			}

			if (Game.isPlaying && Time.unscaledTime >= nextReport)
			{
				nextReport = Time.unscaledTime + 1f;
				Console.WriteLine("[{0,6:0.0}s] {1}", Time.unscaledTime, string.Join(" | ", Game.inst.GetAllPlayers().Select(p =>
					string.Format("P{0} {1}: {2}", p.playerIndex + 1, p.playerSetup.characterRef.name,
						p.IsDead() ? "out" : string.Format("health {0:0} combo {1} height {2:0.0}m", p.healthMan.Health(), p.trickMan.comboScore, p.transform.position.y - Ground.Height())))));
			}
		}
		Console.WriteLine("Stopped after {0:0} s of game time (the cap), {1}.", cap, matchStarted ? "in the match" : "before any match");
		return 0;
	}
}
