/*
 * Defines the InControl action set shared by all players. It has four button actions, also
 * collected in aiActions, and four directions combined into an x axis, a y axis and a two-axis
 * direction. CreateWithDefaultBindings adds gamepad and stick defaults, then sets the rebinding
 * listener's rules and logging. The keyboard profiles map keys onto the same control types, so
 * these defaults also cover keyboards.
 */
using InControl;
using UnityEngine;
using System.Collections.Generic;

public class ControlBindings : PlayerActionSet
{
	public PlayerAction Jump;
	public PlayerAction Attack;
	public PlayerAction Cancel;
	public PlayerAction Start;
	
	/// <summary>
	/// Holds only the four button actions, in creation order Jump, Attack, Cancel, Start;
	/// directions are left out.
	/// </summary>
	public List<PlayerAction> aiActions = new List<PlayerAction>();
	
	public PlayerAction Up;
	public PlayerAction Down;
	public PlayerAction Left;
	public PlayerAction Right;

	public PlayerOneAxisAction xAxis;
	public PlayerOneAxisAction yAxis;
	public PlayerTwoAxisAction direction;

	public ControlBindings()
	{
		Jump = CreatePlayerAction( "Jump" );
		aiActions.Add(Jump);
		Attack = CreatePlayerAction( "Attack" );
		aiActions.Add(Attack);
		Cancel = CreatePlayerAction( "Cancel" );
		aiActions.Add(Cancel);
		Start = CreatePlayerAction( "Start" );
		aiActions.Add(Start);
		
		Left = CreatePlayerAction( "Move Left" );
		Right = CreatePlayerAction( "Move Right" );
		Up = CreatePlayerAction( "Move Up" );
		Down = CreatePlayerAction( "Move Down" );
		
		// The negative side comes first, so Left and Down give negative values.
		xAxis = CreateOneAxisPlayerAction( Left, Right );
		yAxis = CreateOneAxisPlayerAction( Down, Up );
		
		direction = CreateTwoAxisPlayerAction( Left, Right, Down, Up );
	}
	
	public static ControlBindings CreateWithDefaultBindings()
	{
		
		var ret = new ControlBindings();
		
		ret.Jump.AddDefaultBinding( InputControlType.Action1 );
		ret.Attack.AddDefaultBinding( InputControlType.Action3 );
		// Action2 feeds both Attack and Cancel, so one press triggers both actions.
		ret.Attack.AddDefaultBinding( InputControlType.Action2 );
		ret.Cancel.AddDefaultBinding( InputControlType.Action2 );
		ret.Start.AddDefaultBinding( InputControlType.Command );
		
		ret.Left.AddDefaultBinding( InputControlType.LeftStickLeft );
		ret.Right.AddDefaultBinding( InputControlType.LeftStickRight );
		ret.Up.AddDefaultBinding( InputControlType.LeftStickUp );
		ret.Down.AddDefaultBinding( InputControlType.LeftStickDown );

		ret.Left.AddDefaultBinding( InputControlType.DPadLeft );
		ret.Right.AddDefaultBinding( InputControlType.DPadRight );
		ret.Up.AddDefaultBinding( InputControlType.DPadUp );
		ret.Down.AddDefaultBinding( InputControlType.DPadDown );
		
		// Controllers without a known profile are allowed, and rebinding keeps at most 3 bindings
		// per action.
		ret.ListenOptions.IncludeUnknownControllers = true;
		ret.ListenOptions.MaxAllowedBindings = 3;
	
		// Pressing Escape while listening stops listening without binding it; any other binding is
		// accepted.
		ret.ListenOptions.OnBindingFound = (action, binding) => 
		{
			if (binding == new KeyBindingSource( Key.Escape ))
			{
				action.StopListeningForBinding();
				return false;
			}
			
			return true;
		};

		ret.ListenOptions.OnBindingAdded += ( action, binding ) =>
		{
				Debug.Log( "Binding added... " + binding.DeviceName + ": " + binding.Name);
		};

		ret.ListenOptions.OnBindingRejected += ( action, binding, reason ) =>
		{
				Debug.Log( "Binding rejected... " + reason );
		};
		return ret;
	}
}
