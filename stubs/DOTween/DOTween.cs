// Stand-in for DOTween (DG.Tweening): tweens on scaled time, advanced once a frame by an updater the package makes itself.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
	public delegate void TweenCallback();

	/// <summary>
	/// Only four of DOTween's many eases exist in this stub.
	/// </summary>
	public enum Ease { Linear, OutQuad, InOutCubic, OutElastic }
	public enum LoopType { Restart, Yoyo }

	// A tween: a position in time (elapsed, loops included) rendered onto its values.
	public abstract class Tween
	{
		internal object target;
		internal float duration, elapsed, amplitude = 1.70158f, period;
		internal int loops = 1, createdFrame;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal bool started, playing = true, complete, killed, speedBased, nested, isFrom;
		internal TweenCallback onComplete;

		internal Tween() { DOTween.Add(this); }

		internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

		internal virtual void Startup() { started = true; }
		internal abstract void Render(float local);

		internal void Goto(float full)
		{
			if (!started) Startup();
			float total = FullDuration;
			if (full > total) full = total;
			elapsed = full;
			float local = duration;
			int loop = loops - 1;
			if (full < total && duration > 0) { loop = (int)(full / duration); local = full - loop * duration; }
			if (loopType == LoopType.Yoyo && loop % 2 == 1) local = duration - local;
			Render(local);
			if (full >= total && !complete)
			{
				complete = true;
				if (!nested) killed = true;
				if (onComplete != null) onComplete();
			}
		}

		internal virtual void DoRewind()
		{
			playing = false;
			complete = false;
			elapsed = 0;
			if (started || isFrom) Render(0);
		}
	}

	public abstract class Tweener : Tween
	{
		internal abstract void DoFrom();
	}

	// A value tween through getter/setter delegates; lerp maps (start, end, eased t) to a value.
	internal sealed class TweenerCore<T> : Tweener
	{
		readonly DOGetter<T> getter;
		readonly DOSetter<T> setter;
		readonly System.Func<T, T, float, T> lerp;
		readonly System.Func<T, T, float> distance;
		T startValue, endValue;

		internal TweenerCore(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
			System.Func<T, T, float, T> lerp, System.Func<T, T, float> distance)
		{
			this.target = target; this.getter = getter; this.setter = setter; this.endValue = endValue;
			this.duration = duration; this.lerp = lerp; this.distance = distance;
		}

		internal override void Startup()
		{
			base.Startup();
			if (!isFrom) startValue = getter();
			if (speedBased && distance != null) duration = duration > 0 ? distance(startValue, endValue) / duration : 0;
		}

		internal override void Render(float local)
		{
			float t = duration > 0 ? local / duration : 1;
			setter(lerp(startValue, endValue, DOTween.Evaluate(ease, t, amplitude, period)));
		}

		internal override void DoFrom()
		{
			isFrom = true;
			startValue = endValue;
			endValue = getter();
			setter(startValue);
		}
	}

	// Children play one after another at their place on the sequence's timeline; callbacks fire when reached.
	public sealed class Sequence : Tween
	{
		class Item { public float at; public Tween tween; public TweenCallback callback; public bool fired; }
		readonly List<Item> items = new List<Item>();

		internal Sequence() { ease = Ease.Linear; }

		public Sequence Append(Tween t)
		{
			t.nested = true;
			items.Add(new Item { at = duration, tween = t });
			duration += t.FullDuration;
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback)
		{
			items.Add(new Item { at = duration, callback = callback });
			return this;
		}

		public Sequence AppendInterval(float interval) { duration += interval; return this; }

		public Sequence PrependInterval(float interval)
		{
			foreach (Item i in items) i.at += interval;
			duration += interval;
			return this;
		}

		/// <summary>
		/// A completed child is skipped and a callback fires once until the sequence is rewound, so
		/// a looping sequence does not replay its contents on each loop as DOTween does.
		/// </summary>
		internal override void Render(float local)
		{
			foreach (Item i in items)
			{
				if (local < i.at) continue;
				if (i.tween != null) { if (!i.tween.complete) i.tween.Goto(local - i.at); }
				else if (!i.fired) { i.fired = true; if (i.callback != null) i.callback(); }
			}
		}

		internal override void DoRewind()
		{
			for (int n = items.Count - 1; n >= 0; n--)
			{
				items[n].fired = false;
				if (items[n].tween != null) items[n].tween.DoRewind();
			}
			playing = false;
			complete = false;
			elapsed = 0;
		}
	}

	public static class DOTween
	{
		static readonly List<Tween> tweens = new List<Tween>();
		static DOTweenComponent updater;
		static bool made;

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return new TweenerCore<float>(null, getter, setter, endValue, duration,
				(a, b, t) => a + (b - a) * t, (a, b) => System.Math.Abs(b - a));
		}

		public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
		{
			return To(() => getter().a, x => { Color c = getter(); c.a = x; setter(c); }, endValue, duration);
		}

		public static Sequence Sequence() { return new Sequence(); }

		/// <summary>
		/// includeDelay is ignored, since this stub has no delays; DOTween also rewinds a tween's
		/// delay when it is true. Rewind below ignores it the same way.
		/// </summary>
		public static int RewindAll(bool includeDelay = true)
		{
			int n = 0;
			foreach (Tween t in tweens.ToArray())
				if (!t.killed && !t.nested) { t.DoRewind(); n++; }
			return n;
		}

		/// <summary>
		/// Internal here, so game code cannot call DOTween.Kill(target) as it can with the package.
		/// </summary>
		internal static int Kill(object target, bool complete)
		{
			int n = 0;
			foreach (Tween t in tweens.ToArray())
				if (!t.killed && !t.nested && t.target == target) { t.Kill(complete); n++; }
			return n;
		}

		// The updater lives on a hidden GameObject kept across loads; if the world was emptied, start afresh.
		internal static void Add(Tween t)
		{
			if (updater == null)
			{
				if (made) tweens.Clear();
				GameObject go = new GameObject("[DOTween]");
				go.hideFlags = HideFlags.HideAndDontSave;
				Object.DontDestroyOnLoad(go);
				updater = go.AddComponent<DOTweenComponent>();
				made = true;
			}
			t.createdFrame = Time.frameCount;
			tweens.Add(t);
		}

		// Tweens made this frame start on the next update; a tween whose target was destroyed, or that throws, is killed.
		internal static void Update(float dt)
		{
			int frame = Time.frameCount;
			foreach (Tween t in tweens.ToArray())
			{
				if (t.killed || t.nested || !t.playing || t.createdFrame == frame) continue;
				Object o = t.target as Object;
				if (t.target != null && o == null) { t.killed = true; continue; }
				try { t.Goto(t.elapsed + dt); }
				catch (System.Exception e) { t.killed = true; Debug.LogWarning("DOTween: tween killed after an error: " + e); }
			}
			tweens.RemoveAll(t => t.killed || t.nested);
		}

		internal static float Evaluate(Ease ease, float t, float a, float p)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 + 4 * (t - 1) * (t - 1) * (t - 1);
				case Ease.OutElastic:
					if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
					if (p <= 0) p = 0.3f;
					float s;
					if (a < 1) { a = 1; s = p / 4; }
					else s = p / (2 * Mathf.PI) * (float)System.Math.Asin(1 / a);
					return a * (float)System.Math.Pow(2, -10 * t) * (float)System.Math.Sin((t - s) * (2 * Mathf.PI) / p) + 1;
				default: return -t * (t - 2);
			}
		}
	}

	internal sealed class DOTweenComponent : MonoBehaviour
	{
		void Update() { DOTween.Update(Time.deltaTime); }
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

		public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
		{
			t.ease = ease; t.amplitude = amplitude; t.period = period; return t;
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			t.loops = loops; t.loopType = loopType; return t;
		}

		public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { t.speedBased = isSpeedBased; return t; }

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

		// Jumps to the given value now and tweens back to the current one.
		public static T From<T>(this T t) where T : Tweener { t.DoFrom(); return t; }
	}

	// Control calls; like the package, a null tween is ignored.
	public static class TweenExtensions
	{
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t == null || t.killed) return;
			if (complete) t.Complete();
			t.killed = true;
		}

		public static void Complete(this Tween t)
		{
			if (t == null || t.killed || t.loops < 0) return;
			t.Goto(t.FullDuration);
		}

		public static void Rewind(this Tween t, bool includeDelay = true)
		{
			if (t != null && !t.killed) t.DoRewind();
		}

		public static bool IsPlaying(this Tween t) { return t != null && !t.killed && t.playing && !t.complete; }

		public static CustomYieldInstruction WaitForCompletion(this Tween t) { return new TweenWait(t, -1); }

		// Waits until the tween has played that long (loops included), completed or been killed.
		public static CustomYieldInstruction WaitForPosition(this Tween t, float position) { return new TweenWait(t, position); }

		sealed class TweenWait : CustomYieldInstruction
		{
			readonly Tween t;
			readonly float position;
			public TweenWait(Tween t, float position) { this.t = t; this.position = position; }
			public override bool keepWaiting
			{
				get { return t != null && !t.killed && !t.complete && (position < 0 || t.elapsed < position); }
			}
		}
	}
}
