// Stand-in for Unity (UnityEngine): the player loop, messages, coroutines, scenes and Instantiate; Host is what the Unity player does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	/// The wait protocol: a coroutine that yields one resumes once keepWaiting is false.
	public abstract class CustomYieldInstruction : YieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Progress here is only 0 or 1, while Unity reports it rising as the load runs.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		/// <summary>
		/// Nothing in this stub reads this flag, so a load finishes even when it is false; in Unity
		/// a false value holds the operation at 0.9 progress and keeps isDone false.
		/// </summary>
		public bool allowSceneActivation = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		Func<bool> waiting;

		internal void Stop() { done = true; owner.coroutines.Remove(this); }

		internal void Step()
		{
			if (done || (waiting != null && waiting())) return;
			waiting = null;
			if (owner.destroyed || !owner.gameObject.activeInHierarchy) { Stop(); return; }
			bool more = false;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); }
			if (!more) { Stop(); return; }
			object y = routine.Current;
			if (y is WaitForSeconds w) { float end = Time.time + w.seconds; waiting = () => Time.time < end; }
			else if (y is Coroutine c) waiting = () => !c.done;
			else if (y is AsyncOperation op) waiting = () => !op.isDone;
			else if (y is CustomYieldInstruction cy) waiting = () => cy.keepWaiting;
			else if (y is IEnumerator e) { Coroutine inner = owner.StartCoroutine(e); waiting = () => !inner.done; }
			else waiting = World.NextFrame();
		}
	}

	internal static class World
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static HashSet<MonoBehaviour> invokers = new HashSet<MonoBehaviour>();
		internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static List<Action> loadQueue = new List<Action>();
		internal static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		internal static List<MonoBehaviour> pendingAwake;
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static Func<bool> NextFrame() { int frame = Time.frameCount; return () => Time.frameCount == frame; }

		internal static IEnumerable<GameObject> Scene() { return objects.ToArray().Where(g => g.InScene); }
		internal static IEnumerable<Object> Find(Type type)
		{
			if (type == typeof(GameObject)) return Scene().Where(g => g.activeInHierarchy);
			return Scene().Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c) && !c.destroyed);
		}

		// a call without a value (Invoke, a bare message) prefers the parameterless overload
		internal static MethodInfo Method(Type type, string name, bool bare = false)
		{
			(Type, string) key = (type, bare ? name + "()" : name);
			if (!methods.TryGetValue(key, out MethodInfo m))
			{
				for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => bare ? x.GetParameters().Length : 0).FirstOrDefault();
				methods[key] = m;
			}
			return m;
		}
		internal static object[] Args(MethodInfo m, object value) { return m.GetParameters().Length == 0 ? null : new[] { value }; }

		/// Calls a message on one behaviour; a method returning IEnumerator runs as a coroutine.
		internal static bool Call(MonoBehaviour mb, string name, object value, bool evenIfDisabled)
		{
			MethodInfo m = Method(mb.GetType(), name, value == null);
			if (m == null || mb.destroyed || (!evenIfDisabled && !mb.enabled)) return m != null;
			object result;
			try { result = m.Invoke(mb, Args(m, value)); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; } // logged, and the frame goes on, as in Unity
			if (result is IEnumerator routine) mb.StartCoroutine(routine);
			return true;
		}

		internal static void Added(MonoBehaviour mb)
		{
			behaviours.Add(mb);
			if (!mb.gameObject.InScene || !mb.gameObject.activeInHierarchy) return;
			if (pendingAwake != null) pendingAwake.Add(mb);
			else Wake(mb);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (mb.destroyed || !mb.gameObject.activeInHierarchy || !mb.gameObject.InScene) return;
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake", null, true); }
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable", null, false);
		}

		static IEnumerable<MonoBehaviour> Hierarchy(GameObject go)
		{
			return go.GetComponentsInChildren<MonoBehaviour>(true);
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			if (!go.InScene) return;
			foreach (MonoBehaviour mb in Hierarchy(go).ToArray())
			{
				if (nowActive && mb.gameObject.activeInHierarchy) { if (pendingAwake != null) pendingAwake.Add(mb); else Wake(mb); }
				else if (!nowActive && mb.awoken && mb.enabled) { Call(mb, "OnDisable", null, false); mb.StopAllCoroutines(); }
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.Skip(1).ToArray()) DestroyNow(c);
				go.transform.parentTransform?.children.Remove(go.transform);
				go.destroyed = go.transform.destroyed = true;
				objects.Remove(go);
			}
			else if (obj is Component c)
			{
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				if (c is MonoBehaviour mb && mb.awoken)
				{
					if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable", null, false);
					Call(mb, "OnDestroy", null, true);
					mb.StopAllCoroutines();
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				if (c is MonoBehaviour m) behaviours.Remove(m);
			}
			else obj.destroyed = true;
		}

		// ---- Instantiate: clone a hierarchy, pointing references inside it at the clones ----
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<MonoBehaviour> made = new List<MonoBehaviour>();
			GameObject clone = CloneObject(source, map, made);
			clone.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map) CopyFields(pair.Key, pair.Value, map);
			if (position.HasValue) clone.transform.position = position.Value;
			if (rotation.HasValue) clone.transform.rotation = rotation.Value;
			foreach (MonoBehaviour mb in made) if (mb.gameObject.activeInHierarchy) { if (pendingAwake != null) pendingAwake.Add(mb); else Wake(mb); }
			return map[original];
		}

		static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map, List<MonoBehaviour> made)
		{
			GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
			map[source] = go;
			if (source.transform is RectTransform) go.AddComponent<RectTransform>();
			map[source.transform] = go.transform;
			foreach (Component c in source.components.Skip(1))
			{
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				map[c] = copy;
				if (copy is MonoBehaviour mb) { behaviours.Add(mb); made.Add(mb); }
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CloneObject(child.gameObject, map, made);
				childCopy.transform.parentTransform = go.transform;
				go.transform.children.Add(childCopy.transform);
			}
			return go;
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			if (from is GameObject) return;
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
			for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
				foreach (FieldInfo f in Serialized(t))
					f.SetValue(to, Copy(f.GetValue(from), map));
		}

		static IEnumerable<FieldInfo> Serialized(Type t)
		{
			bool engine = t.Assembly == typeof(World).Assembly;
			return t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
				.Where(f => !f.IsNotSerialized && !f.IsInitOnly && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType));
		}

		static object Copy(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object c) ? c : o;
			if (value is Array a)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Copy(item, map));
				return copy;
			}
			if (value == null || value is string || value is Delegate || !value.GetType().IsClass || !value.GetType().IsSerializable) return value;
			object clone = Activator.CreateInstance(value.GetType(), true);
			for (Type t = value.GetType(); t != null; t = t.BaseType)
				foreach (FieldInfo f in Serialized(t)) f.SetValue(clone, Copy(f.GetValue(value), map));
			return clone;
		}

		// ---- scenes ----
		internal static void Load(int index, bool single, AsyncOperation op)
		{
			loadQueue.Add(() =>
			{
				if (single)
				{
					foreach (GameObject go in Scene().Where(g => g.transform.parent == null && !g.keep).ToArray()) DestroyNow(go);
					Application.loadedLevel = index;
				}
				pendingAwake = new List<MonoBehaviour>();
				Action build;
				if (scenes.TryGetValue(index, out build)) build();
				else Debug.LogError("Scene " + index + " is not registered");
				List<MonoBehaviour> toWake = pendingAwake;
				pendingAwake = null;
				foreach (MonoBehaviour mb in toWake) Wake(mb);
				if (op != null) op.isDone = true;
				if (single)
					foreach (MonoBehaviour mb in behaviours.ToArray())
						if (mb.gameObject.InScene && mb.gameObject.activeInHierarchy) Call(mb, "OnLevelWasLoaded", index, true);
			});
		}

		// ---- the frame ----
		static float fixedTime;

		internal static void Frame(float dt)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = dt;
			Time.unscaledTime += dt;
			Input.BeginFrame();
			StartPending();
			float scaled = dt * Time.timeScale;
			fixedTime += scaled;
			// No cap limits how many fixed steps one long frame runs here; Unity clamps the
			// frame's time to Time.maximumDeltaTime, so a large dt gives more FixedUpdate calls in
			// this stub than in Unity.
			while (fixedTime >= Time.fixedDeltaTime && Time.timeScale > 0)
			{
				fixedTime -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Phase("FixedUpdate");
				Physics2D.Step(Time.fixedDeltaTime);
			}
			Time.deltaTime = scaled;
			Time.time += scaled;
			StartPending();
			Phase("Update");
			foreach (MonoBehaviour mb in invokers.ToArray()) RunInvokes(mb);
			foreach (MonoBehaviour mb in behaviours.ToArray()) foreach (Coroutine c in mb.coroutines.ToArray()) c.Step();
			Phase("LateUpdate");
			// OnGUI is called once per frame with no GUI events; Unity calls it at least twice per
			// frame, for layout and for repaint, and again for each input event.
			Phase("OnGUI");
			EndOfFrame();
		}

		static void StartPending()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.awoken && !mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy && mb.gameObject.InScene)
				{
					mb.started = true;
					Call(mb, "Start", null, false);
				}
		}

		static void Phase(string name)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy && mb.gameObject.InScene) Call(mb, name, null, false);
		}

		static void RunInvokes(MonoBehaviour mb)
		{
			foreach (Invocation i in mb.invokes.ToArray())
			{
				if (mb.destroyed || i.due > Time.time || !mb.invokes.Contains(i)) continue;
				if (i.rate < 0) mb.invokes.Remove(i); else i.due += Mathf.Max(i.rate, 0.0001f);
				if (mb.gameObject.activeInHierarchy) Call(mb, i.method, null, true);
			}
			if (mb.invokes.Count == 0) invokers.Remove(mb);
		}

		static void EndOfFrame()
		{
			foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
				if (d.Value <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Key); }
			while (loadQueue.Count > 0)
			{
				Action load = loadQueue[0];
				loadQueue.RemoveAt(0);
				load();
			}
		}

		internal static void Clear()
		{
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			objects.Clear(); behaviours.Clear(); invokers.Clear(); destroyQueue.Clear(); loadQueue.Clear(); scenes.Clear();
			pendingAwake = null;
			fixedTime = 0;
		}
	}

	/// The host's part (what the Unity player does): register scenes, run frames, empty the world.
	public static class Host
	{
		public static void RegisterScene(int buildIndex, Action build) { World.scenes[buildIndex] = build; }
		public static void Frame(float dt = 1f / 60f) { World.Frame(dt); }
		public static void Run(float seconds, float dt = 1f / 60f)
		{
			for (float t = 0; t < seconds; t += dt) World.Frame(dt);
		}
		public static void Clear()
		{
			World.Clear();
			Time.Reset();
			Input.Clear();
			PlayerPrefs.Forget();
			Physics2D.Clear();
			Application.loadedLevel = -1;
			Application.isQuitting = false;
		}
	}
}
