/*
 * Picks which button sprite set to show at startup and stores it statically. The default is pc; it
 * becomes ps4 when the first joystick is named "Wireless Controller", and the override wins when
 * enabled.
 */
using UnityEngine;
using TMPro;

public class PlatformManager : MonoBehaviour {

    public enum Platform
    {
        ps4,
        xboxOne,
        pc,
    }
    public TMPro.SpriteAsset[] buttonAssets;

    public static Platform currentPlatform;
    public static TMPro.SpriteAsset buttonSpriteAsset;

    public bool _isPlatformOverride;
    public Platform _platformOverride;

    void Awake()
    {
        currentPlatform = Platform.pc;
        string[] joystickNames = Input.GetJoystickNames();
        if(joystickNames.Length > 0 && joystickNames[0] == "Wireless Controller")
        {
            currentPlatform = Platform.ps4;
        }

        if (_isPlatformOverride)
        {
            currentPlatform = _platformOverride;
        }

        // buttonAssets must follow the enum order ps4, xboxOne, pc.
        buttonSpriteAsset = buttonAssets[(int)currentPlatform];
    }
}
