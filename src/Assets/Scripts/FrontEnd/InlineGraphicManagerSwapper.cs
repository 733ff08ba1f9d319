/*
 * At start, gives the inline graphic manager PlatformManager's button sprite asset, when one is
 * attached.
 */
using UnityEngine;
using TMPro;

public class InlineGraphicManagerSwapper : MonoBehaviour {

	// Use this for initialization
	void Start () {
		InlineGraphicManager igm = GetComponent<InlineGraphicManager>();
		if(igm != null)
		{
			igm.spriteAsset = PlatformManager.buttonSpriteAsset;
		}
	}
}
