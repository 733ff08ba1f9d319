// Stand-in for Unity Standard Assets image effects (Blur, ColorCorrectionCurves): settings only, no drawing.
using UnityEngine;

public class Blur : MonoBehaviour {
	public int downsample = 1;
	public float blurSize = 3f;
	public int blurIterations = 2;
}

public class ColorCorrectionCurves : MonoBehaviour {
	/// <summary>
	/// Saturation changes nothing on screen here, unlike the Standard Assets effect.
	/// </summary>
	public float saturation = 1f;
}
