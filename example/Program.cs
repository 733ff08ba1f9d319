// The start: does the Unity player's part. It registers the scenes, loads the boot scene and runs frames;
// left idle, the menu's attract mode starts an all-AI match, and this prints what a player would see.
// `play [seed]` takes the keyboard from standard input instead and prints the screen's texts after each line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public static class Program
{
	public static int Main(string[] args)
	{
		bool play = args.Length > 0 && args[0] == "play";
		// Outside play mode the first argument caps game time in seconds, 900 if absent.
		float cap = !play && args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 900f;
		// The second argument seeds Random in both modes; without it the seed is 7.
		Random.InitState(args.Length > 1 ? int.Parse(args[1]) : 7);
		Scenes.Register();
		Application.LoadLevel(0);
		if (play) return Play();
		Console.WriteLine("The intro movie plays, then the main menu: left idle, its attract mode starts an AI match.");

		bool matchStarted = false;
		while (Time.unscaledTime < cap)
		{
			Step();
			// Scenes from inGameStart for inGameLength count as a match; scene 1 ends the run only
			// after one, as the menu is scene 1 too.
			if (Application.loadedLevel >= SceneNumbers.inGameStart && Application.loadedLevel < SceneNumbers.inGameStart + SceneNumbers.inGameLength)
				matchStarted = true;
			else if (matchStarted && Application.loadedLevel == 1)
			{
				Console.WriteLine("[{0,6:0.0}s] Back at the main menu.", Time.unscaledTime);
				return 0;
			}
		}
		Console.WriteLine("Stopped after {0:0} s of game time (the cap), {1}.", cap, matchStarted ? "in the match" : "before any match");
		return 0;
	}

	// each line of standard input: keys that go down together (a bare name for one frame, Name:N for N seconds), or a number of seconds to wait
	static int Play()
	{
		Step();
		Print();
		string line;
		while (!Application.isQuitting && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			float wait;
			if (words.Length == 0) continue;
			// A lone number is a wait, tested before key names because Enum.TryParse would also
			// accept "5" as a key value.
			if (words.Length == 1 && float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out wait))
			{
				Run(wait);
				Print();
				continue;
			}
			Dictionary<KeyCode, float> keys = new Dictionary<KeyCode, float>();
			string unknown = words.FirstOrDefault(w =>
			{
				string[] parts = w.Split(':');
				KeyCode key;
				float hold = 0f;
				// IsDefined rejects numbers naming no key; a bare name keeps hold 0, releasing the
				// key after one frame.
				if (!Enum.TryParse(parts[0], out key) || !Enum.IsDefined(typeof(KeyCode), key) || parts.Length > 2
					|| (parts.Length == 2 && !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out hold))) return true;
				keys[key] = hold;
				return false;
			});
			if (unknown != null)
			{
				Console.WriteLine("Unknown key '{0}': line skipped.", unknown);
				continue;
			}
			foreach (KeyCode key in keys.Keys) Input.SetKey(key, true);
			float start = Time.unscaledTime;
			while (keys.Count > 0)
			{
				Step();
				// ToArray copies the due keys first, since the dictionary is changed inside the
				// loop.
				foreach (KeyCode key in keys.Where(k => Time.unscaledTime - start >= k.Value).Select(k => k.Key).ToArray())
				{
					Input.SetKey(key, false);
					keys.Remove(key);
				}
			}
			Run(1f);
			Print();
		}
		return 0;
	}

	static void Run(float seconds)
	{
		for (float end = Time.unscaledTime + seconds; Time.unscaledTime < end;) Step();
	}

	// the scene number and each text on screen (not faded out) that is new or changed since the last print; > marks each enabled menu's selected option
	static Dictionary<Object, string> shown = new Dictionary<Object, string>();
	static void Print()
	{
		Console.WriteLine("-- scene {0}", Application.loadedLevel);
		HashSet<GameObject> selected = new HashSet<GameObject>(Object.FindObjectsOfType<ScrollMenu>().Where(m => m.menuEnabled)
			.SelectMany(m => m.GetComponentsInChildren<MenuOption>().Where(o => o._activeObj != null && o._activeObj.font == m._selectedMaterial).Select(o => o.gameObject)));
		IEnumerable<(Behaviour text, string value)> texts = Object.FindObjectsOfType<TextMeshProUGUI>().Select(t => ((Behaviour)t, t.text))
			.Concat(Object.FindObjectsOfType<TextMeshPro>().Select(t => ((Behaviour)t, t.text)))
			.Concat(Object.FindObjectsOfType<UnityEngine.UI.Text>().Select(t => ((Behaviour)t, t.text)));
		foreach ((Behaviour text, string value) in texts)
		{
			CanvasGroup group = text.GetComponentInParent<CanvasGroup>();
			if (!text.enabled || string.IsNullOrEmpty(value) || (group != null && group.alpha == 0f)) continue;
			string line = (selected.Contains(text.gameObject) ? "> " : "  ") + text.name + ": " + value;
			string before;
			// Keyed by the text object, so an unchanged line prints once, and again only after it
			// has changed.
			if (shown.TryGetValue(text, out before) && before == line) continue;
			shown[text] = line;
			Console.WriteLine(line);
		}
	}

	// a frame, then in a match the banners, each round's winner and the players' status once a second
	static string round, fight;
	static float nextReport;
	static Dictionary<PlayerController, int> wins = new Dictionary<PlayerController, int>();
	static void Step()
	{
		Host.Frame();
		RoundIntro intro = Object.FindObjectOfType<RoundIntro>();
		if (intro == null) return;
		if (intro.roundMain.enabled && intro.roundMain.text != round && intro.roundMain.text != "")
			Console.WriteLine("[{0,6:0.0}s] {1}", Time.unscaledTime, round = intro.roundMain.text);
		if (intro.fightMain.enabled && intro.fightMain.text != fight && intro.fightMain.text != "")
			Console.WriteLine("[{0,6:0.0}s] {1}", Time.unscaledTime, fight = intro.fightMain.text);
		// Forgetting the fight banner once hidden lets the same text print again next round.
		if (!intro.fightMain.enabled) fight = null;

		foreach (PlayerController p in Game.inst.GetAllPlayers())
		{
			int before;
			// A player not yet seen reads as 0 wins, so a first win is reported.
			wins.TryGetValue(p, out before);
			if (p.numWins > before)
			{
				Console.WriteLine("[{0,6:0.0}s] {1} wins the round ({2} of {3})", Time.unscaledTime, p.name, p.numWins, Game.inst.NumRounds);
				if (p.numWins >= Game.inst.NumRounds) Console.WriteLine("[{0,6:0.0}s] {1} wins the match!", Time.unscaledTime, p.name);
			}
			wins[p] = p.numWins;
		}

		// nextReport starts at 0, so the first playing frame reports, then once per second of
		// unscaled time.
		if (Game.isPlaying && Time.unscaledTime >= nextReport)
		{
			nextReport = Time.unscaledTime + 1f;
			Console.WriteLine("[{0,6:0.0}s] {1}", Time.unscaledTime, string.Join(" | ", Game.inst.GetAllPlayers().Select(p =>
				string.Format("P{0} {1}: {2}", p.playerIndex + 1, p.playerSetup.characterRef.name,
					p.IsDead() ? "out" : string.Format("health {0:0} combo {1} height {2:0.0}m", p.healthMan.Health(), p.trickMan.comboScore, p.transform.position.y - Ground.Height())))));
		}
	}
}
