/*
 * InControl profile that maps right-hand keyboard keys to gamepad controls, so ControlBindings'
 * defaults apply. Right Shift is Action1 (Jump). Right Control feeds both Action3 and Action2, so
 * it fires Attack and Cancel together. Return or Escape is Command (Start). The arrow keys drive
 * the left stick as on/off inputs.
 */
using UnityEngine;
using InControl;


public class Keyboard1Profile : CustomInputDeviceProfile
{
	public Keyboard1Profile()
	{
		Name = "Keyboard Controls - Right";
		Meta = "Player keyboard controls - Right";

		ButtonMappings = new[] {
			new InputControlMapping {
				Handle = "Jump",
				Target = InputControlType.Action1,
				Source = KeyCodeButton( KeyCode.RightShift ),
			},
			new InputControlMapping {
				Handle = "Attack-alt",
				Target = InputControlType.Action3,
				Source = KeyCodeButton(KeyCode.RightControl),
			},
			new InputControlMapping {
				Handle = "Cancel",
				Target = InputControlType.Action2,
				Source = KeyCodeButton(KeyCode.RightControl),
			},
			new InputControlMapping {
				Handle = "Start",
				Target = InputControlType.Command,
				Source = KeyCodeButton( KeyCode.Return, KeyCode.Escape ),
			}
		};

		AnalogMappings = new[] {
			new InputControlMapping {
				Handle = "Move Up",
				Target = InputControlType.LeftStickUp,
				Source = KeyCodeButton(KeyCode.UpArrow)
			},
			
			new InputControlMapping {
				Handle = "Move Down",
				Target = InputControlType.LeftStickDown,

				Source =  KeyCodeButton(KeyCode.DownArrow)
			},
			
			new InputControlMapping {
				Handle = "Move Left",
				Target = InputControlType.LeftStickLeft,
				Source = KeyCodeButton(KeyCode.LeftArrow)
			},
			
			new InputControlMapping {
				Handle = "Move Right",
				Target = InputControlType.LeftStickRight,
				Source = KeyCodeButton(KeyCode.RightArrow)
			}
		};
	}
}
