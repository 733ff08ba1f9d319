/*
 * Shows a yes/no box over a parent menu. Show clears Result, disables and hides the parent, then
 * shows and activates the box's own menu. Okay and Cancel only set Result, so a caller polls it
 * until it leaves nonSet and then calls Hide, which does not bring the parent back.
 */
using UnityEngine;

public class WarningBox : MonoBehaviour {
    public enum WarningBoxResult {
        nonSet,
        okay,
        cancel
    }

    //the yes/no menu; its two options' activate events call Okay() and Cancel()
    public ScrollMenu _menu;

    [HideInInspector]
    public WarningBoxResult Result;

    public void Show(ScrollMenu parent) {
        Result = WarningBoxResult.nonSet;
        parent.menuEnabled = false;
        parent._fullMenu.alpha = 0;

        _menu._fullMenu.gameObject.SetActive(true);
        _menu._fullMenu.alpha = 1;
        _menu.Activate(null);
    }

    public void Hide() {
        _menu.menuEnabled = false;
        _menu._fullMenu.alpha = 0;
    }

    public void Okay() {
        Result = WarningBoxResult.okay;
    }

    public void Cancel() {
        Result = WarningBoxResult.cancel;
    }
}
