/*
 * Serializable set of input axis and button names for one controller. getButtonType maps a button
 * name to jump or attack by comparing it with the stored names, and falls back to none.
 */
using UnityEngine;

[System.Serializable]
public class ControlSetup {
    public string hAxis;
    public string vAxis;
    public string jumpButton;
    public string attackButton;
    public string cancelButton;
    public string startButton;

    public enum ButtonType { jump = 0, attack = 1, none = -1 };

    public ButtonType getButtonType(string button) {
        if(button == jumpButton) {
            return ButtonType.jump;
        }
        else if(button == attackButton) {
            return ButtonType.attack;
        }
        else {
            return ButtonType.none;
        }
    }
}
