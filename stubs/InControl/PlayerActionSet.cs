// Stand-in for InControl (PlayerActionSet, player actions, binding sources and listen options).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	public enum Key { Escape }

	public enum BindingSourceRejectionType { }

	public abstract class BindingSource
	{
		public abstract string Name { get; }
		public abstract string DeviceName { get; }
		// The bound value on one device (0 when this source is not a control of a device).
		internal virtual float GetValue(InputDevice device, bool last) { return 0f; }
		public override bool Equals(object other) { var b = other as BindingSource; return b != null && b.GetType() == GetType() && b.Name == Name; }
		public override int GetHashCode() { return Name.GetHashCode(); }
		public static bool operator ==(BindingSource a, BindingSource b) { return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b); }
		public static bool operator !=(BindingSource a, BindingSource b) { return !(a == b); }
	}

	public class DeviceBindingSource : BindingSource
	{
		public readonly InputControlType Control;
		public DeviceBindingSource(InputControlType control) { Control = control; }
		public override string Name { get { return Control.ToString(); } }
		public override string DeviceName { get { return "Controller"; } }
		internal override float GetValue(InputDevice device, bool last) { return device.GetControl(Control).Read(last); }
	}

	/// <summary>
	/// Always reads 0 through the base GetValue, so an action bound only to keys is never pressed,
	/// unlike InControl, where a key binding follows its key.
	/// </summary>
	public class KeyBindingSource : BindingSource
	{
		public readonly Key Control;
		public KeyBindingSource(Key control) { Control = control; }
		public override string Name { get { return Control.ToString(); } }
		public override string DeviceName { get { return "Keyboard"; } }
	}

	/// <summary>
	/// Only holds the options: no action here listens for bindings, so these callbacks are never
	/// invoked, while InControl calls them during binding listening.
	/// </summary>
	public class BindingListenOptions
	{
		public bool IncludeUnknownControllers;
		public int MaxAllowedBindings;
		public Func<PlayerAction, BindingSource, bool> OnBindingFound;
		public Action<PlayerAction, BindingSource> OnBindingAdded;
		public Action<PlayerAction, BindingSource, BindingSourceRejectionType> OnBindingRejected;
	}

	public class PlayerAction : OneAxisInputControl
	{
		public readonly string Name;
		public readonly PlayerActionSet Owner;
		readonly List<BindingSource> bindings = new List<BindingSource>();
		public PlayerAction(string name, PlayerActionSet owner) { Name = name; Owner = owner; }

		public void AddDefaultBinding(InputControlType control)
		{
			var b = new DeviceBindingSource(control);
			if (!bindings.Contains(b)) bindings.Add(b);
		}

		// Nothing here starts listening for a new binding, so there is never one to stop.
		public void StopListeningForBinding() { }

		// The owner's device, or with no device set the strongest value over every device.
		internal override float Read(bool last)
		{
			float best = 0f;
			var devices = Owner.Device != null ? new[] { Owner.Device } : (IEnumerable<InputDevice>)InputManager.Devices;
			foreach (var d in devices)
				foreach (var b in bindings)
				{
					float v = b.GetValue(d, last);
					if (Mathf.Abs(v) > Mathf.Abs(best)) best = v;
				}
			return best;
		}
	}

	// positive minus negative.
	public class PlayerOneAxisAction : OneAxisInputControl
	{
		readonly PlayerAction negative, positive;
		public PlayerOneAxisAction(PlayerAction negativeAction, PlayerAction positiveAction) { negative = negativeAction; positive = positiveAction; }
		internal override float Read(bool last) { return Mathf.Clamp(positive.Read(last) - negative.Read(last), -1f, 1f); }
	}

	public class PlayerTwoAxisAction
	{
		public readonly PlayerOneAxisAction X, Y;
		public PlayerTwoAxisAction(PlayerAction left, PlayerAction right, PlayerAction down, PlayerAction up)
		{
			X = new PlayerOneAxisAction(left, right);
			Y = new PlayerOneAxisAction(down, up);
		}
	}

	public abstract class PlayerActionSet
	{
		public InputDevice Device;
		public BindingListenOptions ListenOptions = new BindingListenOptions();

		protected PlayerAction CreatePlayerAction(string name) { return new PlayerAction(name, this); }
		protected PlayerOneAxisAction CreateOneAxisPlayerAction(PlayerAction negativeAction, PlayerAction positiveAction) { return new PlayerOneAxisAction(negativeAction, positiveAction); }
		protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeXAction, PlayerAction positiveXAction, PlayerAction negativeYAction, PlayerAction positiveYAction) { return new PlayerTwoAxisAction(negativeXAction, positiveXAction, negativeYAction, positiveYAction); }
	}
}
