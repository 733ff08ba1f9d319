/*
 * Survives scene loads and records, in a static list, each input device whose Jump action fires.
 * Player slots are claimed in press order until every player in Game.inst has one.
 */
using UnityEngine;
using System.Collections.Generic;
using InControl;

public class ControlBinder : MonoBehaviour {
    private ControlBindings controls;

    [HideInInspector]
    public static List<InputDevice> activeDevices = new List<InputDevice>();

	// Use this for initialization
	void Awake () {
        controls = ControlBindings.CreateWithDefaultBindings();
        controls.Device = null;

        DontDestroyOnLoad(this);
	}

    public static void ResetControllerBindings()
    {
        activeDevices.Clear();
    }

    // Update is called once per frame
    void Update () {
        if (Game.inst == null)
        {
            return;
        }
        // A device already in the list is never added twice, and presses stop counting once the
        // list holds one device per player.
        if (controls.Jump && !activeDevices.Contains(InputManager.ActiveDevice) && activeDevices.Count<Game.inst.players.Length)
        {
            activeDevices.Add(InputManager.ActiveDevice);
        }
    }
}
