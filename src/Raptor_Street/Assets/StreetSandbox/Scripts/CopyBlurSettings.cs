/*
 * On start, copies downsample, blur size and iteration count from the level's blur settings onto
 * this object's Blur component, picking the entry by the chosen camera.
 */
using UnityEngine;

public class CopyBlurSettings : MonoBehaviour {

    public enum CameraChoice
    {
        Background,
        Building,
    }
    public CameraChoice _camChoice;

    Blur blurComponent;
    LevelStats levelStats;

	// Use this for initialization
	void Start () {
        blurComponent = GetComponent<Blur>();
        if (LevelStats.inst != null)
        {
            // The enum value is the index: Background reads entry 0 and Building reads entry 1.
            blurComponent.downsample = LevelStats.inst.blurSettings[(int)_camChoice].downsample;
            blurComponent.blurSize = LevelStats.inst.blurSettings[(int)_camChoice].blurSize;
            blurComponent.blurIterations = LevelStats.inst.blurSettings[(int)_camChoice].blurIterations;
        }
        else
        {
            Debug.Log("No blur settings found");
        }
	}
}
