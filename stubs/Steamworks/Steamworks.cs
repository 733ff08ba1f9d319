// Stand-in for Steamworks.NET (Steamworks namespace + its SteamManager script): no Steam client; callbacks raised by the host.
using System.Collections.Generic;

namespace Steamworks {
	public struct GameOverlayActivated_t { public byte m_bActive; }

	public class Callback<T> {
		public delegate void DispatchDelegate(T param);
		static readonly List<Callback<T>> live = new List<Callback<T>>();
		DispatchDelegate func;

		public static Callback<T> Create(DispatchDelegate func) {
			var cb = new Callback<T> { func = func };
			live.Add(cb);
			return cb;
		}

		// Stand-in: deliver a callback to every one created for T (those of destroyed Unity objects are dropped).
		public static void Raise(T param) {
			// Only Unity-object targets are pruned; other callbacks stay in the static list for
			// good.
			live.RemoveAll(c => c.func.Target is UnityEngine.Object o && o == null);
			// Iterates a copy, so a handler may create callbacks during delivery.
			foreach (var c in live.ToArray()) c.func(param);
		}
	}

	public static class SteamUserStats {
		// Stand-in: achievements set so far, and how many times StoreStats was called.
		public static readonly HashSet<string> Achieved = new HashSet<string>();
		public static int StoreCount;
		/// <summary>
		/// Always true, even with SteamManager.Initialized false, unlike Steamworks.NET, which
		/// throws when Steam is not initialized.
		/// </summary>
		public static bool SetAchievement(string pchName) { Achieved.Add(pchName); return true; }
		public static bool StoreStats() { StoreCount++; return true; }
	}
}

public class SteamManager : UnityEngine.MonoBehaviour {
	// Stand-in: false unless the host or a test sets it.
	public static bool Initialized { get; set; }
}
