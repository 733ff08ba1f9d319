/*
 * Two-state menu option. The state indexes _toggle: the chosen label gets the parent menu's
 * selected font and the other label gets the unselected font. Change wraps past either end, so a
 * step of 1 in either direction flips between 0 and 1.
 */
using UnityEngine;
using TMPro;

public class MenuToggle : MenuOption {
    public TextMeshProUGUI[] _toggle;

    private int currentState;

    public override void SetCurrentValue(int amt) {
        Toggle(amt);
        base.SetCurrentValue(amt);
    }

    public void Toggle(int toggleState) {
        currentState = toggleState;
        // Requires ParentMenu to be set, which ScrollMenu does during setup, and a toggleState of
        // 0 or 1.
        _toggle[toggleState].font = ParentMenu._selectedMaterial;
        _toggle[1 - toggleState].font = ParentMenu._unselectedMaterial;
        changeEvent.Invoke();
    }


    public override void Change(int amt) {
        if(currentState + amt > 1) {
            Toggle(0);
        }
        else if(currentState + amt < 0) {
            Toggle(1);
        }
        else {
            Toggle(currentState + amt);
        }

        AudioController.Play("menu_move");

        base.Change(amt);
    }

    public override float CurrentValue() {
        return currentState;
    }
}
