/*
 * Flashing prompt: on any jump or start press while its menu is closed, it opens that menu with no
 * parent and hides itself.
 */
using UnityEngine;

public class PressStart : FlashText {

    public ScrollMenu _startMenu;

    // Use this for initialization
    protected override void Update() {
        if(FrontEndInput.inst.GetAnyJumpButton() || FrontEndInput.inst.GetAnyStartButton()) {
            if(!_startMenu.menuEnabled) {
                _startMenu.Activate(null);
                gameObject.SetActive(false);
            }
        }

        base.Update();
    }
}
