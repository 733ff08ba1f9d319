/*
 * Drives a list of MenuOption children. Setup collects the active options and gives each a
 * back-reference, Activate reveals them and highlights the default, and Update reads axes and
 * buttons each frame. Up/down moves the highlight with wraparound, left/right passes a step to the
 * highlighted option, jump activates it, and cancel closes a closable submenu back into its
 * parent. Submenus chain through parentMenu, and opening one disables this menu's input until it
 * closes. Attract mode is reset on movement and disabled while a submenu is open.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using System.Collections.Generic;
using UMP.Prototype;

public class ScrollMenu : MonoBehaviour {
    public MenuType menuType;
    //List of menu options
    private List<MenuOption> menuOptions = new List<MenuOption>();

    public bool _disableOnStart = true;
    public MenuOption _defaultMenuOption;
    //Values that lead to menu transitions
    public bool _isClosable;
    public Behaviour _markers;

    public TextMeshProFont _selectedMaterial;

    public TextMeshProFont _unselectedMaterial;

    public ScrollMenu _subMenu;
    //Full _menu
    public CanvasGroup _fullMenu;

    private RectTransform menuRect;
    [HideInInspector]
    public bool menuEnabled;

    private int activeMenuOpt;

    private bool isSetup;

    private AttractMode attractModeController;

    private float offsetY;

    /// <summary>
    /// Set to the index of the player who last pressed jump in this menu; it is -1 until then.
    /// </summary>
    private int menuOwner = -1;
    public int MenuOwner
    {
        get { return menuOwner; }
        set { menuOwner = value; }
    }

    //parent
    [HideInInspector]
    public ScrollMenu parentMenu;

    void Awake() {
        menuRect = GetComponent<RectTransform>();
        offsetY = menuRect.anchoredPosition.y;
        attractModeController = FindObjectOfType<AttractMode>();
        if (_markers != null) {
            _markers.enabled = false;
        }
    }

    void Start() {
        SetUpMenu();
    }

    //input is read from the frame after the menu is enabled, so the press that opened it does not also act on it
    private bool wasEnabled, xToggle, yToggle;
    void Update() {
        bool ready = menuEnabled && wasEnabled;
        wasEnabled = menuEnabled;
        if (!ready) {
            return;
        }
        AxisResult y = FrontEndInput.inst.GetAnyAxis(true);
        AxisResult x = FrontEndInput.inst.GetAnyAxis(false);
        // Axis input is edge-triggered. Pushing past 0.8 acts once, and yToggle/xToggle block
        // repeats until the stick drops back under that threshold.
        if (y != null && Mathf.Abs(y.value) > 0.8f && !yToggle) {
            Change();
            // Pushing up (positive) moves to the previous option. With 4 options, index 0 and a
            // positive y gives (0 - 1 + 4) % 4 = 3. Change above has already unhighlighted the old
            // option.
            activeMenuOpt = (activeMenuOpt - (int)Mathf.Sign(y.value) + menuOptions.Count) % menuOptions.Count;
            menuOptions[activeMenuOpt].SetTexture(_selectedMaterial);
        }
        if (x != null && Mathf.Abs(x.value) > 0.8f && !xToggle) {
            menuOptions[activeMenuOpt].Change((int)Mathf.Sign(x.value));
        }
        yToggle = y != null && Mathf.Abs(y.value) > 0.8f;
        xToggle = x != null && Mathf.Abs(x.value) > 0.8f;

        if (FrontEndInput.inst.GetAnyJumpButton()) {
            MenuOwner = FrontEndInput.inst.GetPlayerIndex();
            menuOptions[activeMenuOpt].Activate();
        }
        else if (FrontEndInput.inst.GetAnyCancelButton() && _isClosable && parentMenu != null) {
            // Clearing wasEnabled as well makes a later reopen wait one more frame before it reads
            // input.
            menuEnabled = wasEnabled = false;
            parentMenu.CloseSubMenu(this);
        }
    }

    private void SetUpMenu() {
        MenuOption[] options = GetComponentsInChildren<MenuOption>();

        int i = 0;

        menuOptions.Clear();

        foreach (MenuOption opt in options) {
            //disable the resume option if we just started
            if(menuType == MenuType.RESUME && i == 0 && !SaveLoad.inst.HasSinglePlayerStarted()) {
                Destroy(opt.gameObject);
            }
            else if(opt.gameObject.activeSelf) {
                menuOptions.Add(opt);
                opt.ParentMenu = this;
            }
           

            if (_disableOnStart) {
                // Hidden options are shown again by EnableAll when the menu is activated.
                opt._activeObj.enabled = false;
            }
            i++;
        }

        isSetup = true;
    }

    void EnableAll() {
        foreach (MenuOption opt in menuOptions) {
            opt._activeObj.enabled = true;
            opt.SetTexture(_unselectedMaterial);
        }

        if (_markers != null) {
            _markers.enabled = true;
        }
    }

    void Change() {
        menuOptions[activeMenuOpt].SetTexture(_unselectedMaterial);
        AudioController.Play("menu_move");

        if (attractModeController != null) {
            attractModeController.Reset();
        }
    }

    public void ShowSubMenu() {
        // Shows the submenu's whole panel and hands it input. This menu stays disabled until
        // CloseSubMenu re-enables it.
        _subMenu._fullMenu.gameObject.SetActive(true);
        _subMenu.Activate(this);
        menuEnabled = false;

        if (attractModeController != null) {
            attractModeController.enabled = false;
        }
    }

    public void Activate(ScrollMenu parent) {
        if (!isSetup) {
            SetUpMenu();
        }

        parentMenu = parent;

        menuEnabled = true;

        EnableAll();
        // _defaultMenuOption must be one of the collected options, or IndexOf returns -1.
        activeMenuOpt = menuOptions.IndexOf(_defaultMenuOption);
        _defaultMenuOption.SetTexture(_selectedMaterial);

        AudioController.Play("menu_select");

        if (attractModeController != null) {
            attractModeController.Reset();
        }
    }

    public void CloseSubMenu(ScrollMenu subMenu) {
        // Called on the parent by the submenu itself. It re-enables subMenu.parentMenu, which is
        // this menu when the submenu was opened through ShowSubMenu.
        subMenu._fullMenu.gameObject.SetActive(false);

        if (subMenu.parentMenu != null) {
            subMenu.parentMenu.menuEnabled = true;
        }
        

        if (attractModeController != null) {
            attractModeController.enabled = true;
        }

        // Settings are saved on every submenu close, so option changes persist.
        SaveLoad.inst.SaveSettings();
    }
}
