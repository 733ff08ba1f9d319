// Stand-in for InControl (InputManager, devices, controls and custom device profiles; keyboard-only, read from UnityEngine.Input).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace InControl
{
	/// <summary>
	/// Only these thirteen control types exist in this stub; InControl's enum also names Action4
	/// and the right-stick, trigger and bumper controls, among others.
	/// </summary>
	public enum InputControlType
	{
		None, Action1, Action2, Action3, Command,
		LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight,
		DPadUp, DPadDown, DPadLeft, DPadRight
	}

	// A value in [-1, 1] read now and as of the previous update; pressed beyond the threshold.
	public abstract class OneAxisInputControl
	{
		internal const float Threshold = 0.5f;
		internal abstract float Read(bool last);
		public float Value { get { return Read(false); } }
		public bool IsPressed { get { return Mathf.Abs(Read(false)) > Threshold; } }
		public bool WasPressed { get { return IsPressed && Mathf.Abs(Read(true)) <= Threshold; } }
		public static implicit operator bool(OneAxisInputControl control) { return control != null && control.IsPressed; }
	}

	public class InputControl : OneAxisInputControl
	{
		public static readonly InputControl Null = new InputControl(InputControlType.None);
		public readonly InputControlType Target;
		float value, lastValue;
		public InputControl(InputControlType target) { Target = target; }
		internal void Update(float v) { lastValue = value; value = v; }
		internal void Reset() { value = lastValue = 0f; }
		internal override float Read(bool last) { InputManager.UpdateOnce(); return last ? lastValue : value; }
	}

	public class InputDevice
	{
		public static readonly InputDevice Null = new InputDevice(null);
		public readonly CustomInputDeviceProfile Profile;
		public string Name { get { return Profile == null ? "None" : Profile.Name; } }
		readonly Dictionary<InputControlType, InputControl> controls = new Dictionary<InputControlType, InputControl>();

		public InputDevice(CustomInputDeviceProfile profile)
		{
			Profile = profile;
			foreach (var m in Mappings()) if (!controls.ContainsKey(m.Target)) controls[m.Target] = new InputControl(m.Target);
		}

		IEnumerable<InputControlMapping> Mappings()
		{
			if (Profile == null) return Enumerable.Empty<InputControlMapping>();
			return (Profile.ButtonMappings ?? new InputControlMapping[0]).Concat(Profile.AnalogMappings ?? new InputControlMapping[0]);
		}

		public InputControl GetControl(InputControlType type)
		{
			InputControl c;
			return controls.TryGetValue(type, out c) ? c : InputControl.Null;
		}

		internal void Reset() { foreach (var c in controls.Values) c.Reset(); }

		// Samples every mapping (several mappings to one control: the strongest); true when a control went down.
		internal bool Update()
		{
			var values = controls.Keys.ToDictionary(k => k, k => 0f);
			foreach (var m in Mappings())
			{
				float v = m.Source == null ? 0f : m.Source.GetValue(this);
				if (Mathf.Abs(v) > Mathf.Abs(values[m.Target])) values[m.Target] = v;
			}
			bool pressed = false;
			foreach (var kv in values)
			{
				var c = controls[kv.Key];
				c.Update(kv.Value);
				pressed |= c.WasPressed;
			}
			return pressed;
		}
	}

	public interface InputControlSource
	{
		float GetValue(InputDevice inputDevice);
	}

	public class UnityKeyCodeSource : InputControlSource
	{
		public readonly KeyCode[] KeyCodeList;
		public UnityKeyCodeSource(params KeyCode[] keyCodeList) { KeyCodeList = keyCodeList; }
		public float GetValue(InputDevice inputDevice) { return KeyCodeList.Any(Input.GetKey) ? 1f : 0f; }
	}

	public class InputControlMapping
	{
		public string Handle = "";
		public InputControlType Target;
		public InputControlSource Source;
	}

	public abstract class CustomInputDeviceProfile
	{
		public string Name = "";
		public string Meta = "";
		public InputControlMapping[] ButtonMappings = new InputControlMapping[0];
		public InputControlMapping[] AnalogMappings = new InputControlMapping[0];
		protected static InputControlSource KeyCodeButton(params KeyCode[] keyCodeList) { return new UnityKeyCodeSource(keyCodeList); }
	}

	// Made on first use (DontDestroyOnLoad); samples the devices each frame if nothing read them earlier in it.
	public class InControlManager : MonoBehaviour
	{
		void Update() { InputManager.UpdateOnce(); }
	}

	// Devices: one per non-abstract CustomInputDeviceProfile in the loaded assemblies (and any loaded later).
	// All devices are sampled once a frame, on the first read in that frame (keyed on Time.frameCount).
	// The manager object going missing (the host emptied the world) starts over: controls released, no active device.
	public static class InputManager
	{
		static List<InputDevice> devices;
		static InControlManager manager;
		static int updatedFrame = int.MinValue;
		static InputDevice activeDevice = InputDevice.Null;

		public static InputDevice ActiveDevice { get { UpdateOnce(); return activeDevice; } }
		public static ReadOnlyCollection<InputDevice> Devices { get { UpdateOnce(); return devices.AsReadOnly(); } }

		static void Setup()
		{
			devices = new List<InputDevice>();
			AppDomain.CurrentDomain.AssemblyLoad += (s, e) => AddDevices(e.LoadedAssembly);
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies()) AddDevices(a);
		}

		static void AddDevices(Assembly assembly)
		{
			Type[] types;
			try { types = assembly.GetTypes(); }
			catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
			foreach (var t in types.Where(t => t.IsSubclassOf(typeof(CustomInputDeviceProfile)) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null).OrderBy(t => t.FullName))
				devices.Add(new InputDevice((CustomInputDeviceProfile)Activator.CreateInstance(t)));
		}

		/// <summary>
		/// In this stub, the first read in a frame sets up the devices, creates the manager object
		/// and samples every device; in InControl, an InControlManager placed in the scene drives
		/// setup and the per-frame updates.
		/// </summary>
		internal static void UpdateOnce()
		{
			if (devices == null) Setup();
			if (manager == null)
			{
				foreach (var d in devices) d.Reset();
				activeDevice = InputDevice.Null;
				updatedFrame = int.MinValue;
				var go = new GameObject("InControl");
				UnityEngine.Object.DontDestroyOnLoad(go);
				manager = go.AddComponent<InControlManager>();
			}
			if (updatedFrame == Time.frameCount) return;
			updatedFrame = Time.frameCount;
			foreach (var d in devices.ToArray()) if (d.Update()) activeDevice = d;
		}
	}
}
