/*
 * On Awake, loads the splash scene by its build index when no object named "VersionNumber" exists.
 */
using UnityEngine;

public class DebugReset : MonoBehaviour {
    private void Awake() {
        GameObject v = GameObject.Find("VersionNumber");
        if (v == null)
        {
            Application.LoadLevel((int)SceneNumbers.sceneNos.GSSplash);
            return;
        }
    }
}
