/*
 * Shows upcoming opponent portraits side by side in a fill area, up to _maskZones.Length of them,
 * and slides them in one after another. ShowCharacters splits _totalFillWidth evenly among the
 * given sprites and hides unused zones.
 */
using UnityEngine;
using DG.Tweening;

public class NextBox : MonoBehaviour {
    //fill
    public float _totalFillWidth;
    public float _wedgeOffset;
    public RectTransform[] _maskZones;

    public Sprite[] _sprites;

    void Awake() {
        for (int i = 0; i < _maskZones.Length; i++) {
            _maskZones[i].gameObject.SetActive(false);
        }
    }

    public void ShowCharacters(Sprite[] sprites) {
        float widthPerCharacter = _totalFillWidth / sprites.Length;
        Sequence seq = DOTween.Sequence();
        //loop through masks
        for (int i = 0; i < _maskZones.Length; i++) {
            if (i >= sprites.Length) {
                _maskZones[i].gameObject.SetActive(false);
            }
            else {
                _maskZones[i].gameObject.SetActive(true);
                // Zones are laid out leftward from the anchor. With a width of 300 and 3 sprites,
                // zones sit at 0, -100 and -200, and each is 100 + _wedgeOffset wide, so
                // neighbours overlap.
                _maskZones[i].anchoredPosition = new Vector3(i * -widthPerCharacter, 0f, 0f);
                _maskZones[i].SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, widthPerCharacter + _wedgeOffset);

                // Each mask zone's first child holds the portrait image.
                RectTransform imageRect = _maskZones[i].transform.GetChild(0).GetComponent<RectTransform>();
                imageRect.GetComponent<UnityEngine.UI.Image>().sprite = sprites[i];

                // From() starts each image one zone width to the right and tweens it back into
                // place, taking 0.33 s per portrait in sequence.
                seq.Append(imageRect.DOAnchorPos(imageRect.anchoredPosition + new Vector2(widthPerCharacter + _wedgeOffset, 0f), 0.33f).From());
            }
        }
    }
}
