/*
 * Follows the assigned character's position each frame, aiming at the world origin when none is
 * set.
 */
using UnityEngine;

public class SplitScreenCamera : CameraBase {
	
	// Update is called once per frame
	protected override void Update () {
        if (!Game.isPlaying) return;

        if (targetChar!=null){
            target = targetChar.position;
        }
        else
        {
            target = Vector3.zero;
        }

        base.Update();
	}

}
