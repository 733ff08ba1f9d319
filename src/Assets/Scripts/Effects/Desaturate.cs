/*
 * Tweens the saturation of the attached ColorCorrectionCurves to 0 or back to 1. SetSpeedBased
 * makes 5 a rate per second, so a full change of 1 takes 0.2 s.
 */
using UnityEngine;
using DG.Tweening;

public class Desaturate : MonoBehaviour {

	private ColorCorrectionCurves saturationEffect;

	private void Start () {
		saturationEffect = GetComponent<ColorCorrectionCurves>();
	}

	public void Destaurate () {
		DOTween.To(() => saturationEffect.saturation, x => saturationEffect.saturation = x, 0f, 5f).SetSpeedBased();
	}

	public void Resaturate () {
		DOTween.To(() => saturationEffect.saturation, x => saturationEffect.saturation = x, 1f, 5f).SetSpeedBased();
	}
}
