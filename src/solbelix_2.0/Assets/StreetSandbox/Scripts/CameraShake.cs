/*
 * Shakes the main camera with DOTween, scaling duration and strength by a multiplier; a multiplier
 * of 2 gives 0.5 s at strength 6.
 */
using UnityEngine;
using DG.Tweening;

public class CameraShake : MonoBehaviour
{
    public float _shakeDuration = 0.25f;
    public float _shakeStrength = 3f;
    public int _shakeVibrato = 10;
    public float _shakeRandomness = 90f;

    Tween shakeTween;

    public void shake_msg(float multiplier ){
		if(shakeTween != null && shakeTween.IsPlaying()){
			// Rewinding a running shake returns the camera to its starting point so shakes don't
			// stack.
			shakeTween.Rewind();
		}

        shakeTween = Camera.main.DOShakePosition(_shakeDuration * multiplier, _shakeStrength * multiplier, _shakeVibrato, _shakeRandomness);
    }
}
