/*
 * Left-hand counterpart of Keyboard1Profile. Left Shift jumps, Left Control fires both Attack and
 * Cancel through Action3 and Action2, and Space is Command (Start). W, A, S and D act as on/off
 * left-stick directions that feed the movement actions.
 */
using UnityEngine;
using InControl;

public class Keyboard2Profile : CustomInputDeviceProfile
{
	public Keyboard2Profile()
	{
		Name = "Keyboard Controls - Left";
		Meta = "Player keyboard controls - Left";


		ButtonMappings = new[] {
			new InputControlMapping {
				Handle = "Jump",
				Target = InputControlType.Action1,
				Source = KeyCodeButton( KeyCode.LeftShift ),
			},
			new InputControlMapping {
				Handle = "Attack-alt",
				Target = InputControlType.Action3,
				Source = KeyCodeButton( KeyCode.LeftControl ),
			},
			new InputControlMapping {
				Handle = "Cancel",
				Target = InputControlType.Action2,
				Source = KeyCodeButton( KeyCode.LeftControl ),
			},
			new InputControlMapping {
				Handle = "Start",
				Target = InputControlType.Command,
				Source = KeyCodeButton(KeyCode.Space),
			}
		};

		AnalogMappings = new[] {
			new InputControlMapping {
				Handle = "Move Up",
				Target = InputControlType.LeftStickUp,
				Source = KeyCodeButton(KeyCode.W)
			},
			
			new InputControlMapping {
				Handle = "Move Down",
				Target = InputControlType.LeftStickDown,

				Source =  KeyCodeButton(KeyCode.S)
			},
			
			new InputControlMapping {
				Handle = "Move Left",
				Target = InputControlType.LeftStickLeft,
				Source = KeyCodeButton(KeyCode.A)
			},
			
			new InputControlMapping {
				Handle = "Move Right",
				Target = InputControlType.LeftStickRight,
				Source = KeyCodeButton(KeyCode.D)
			}
		};
	}
}
