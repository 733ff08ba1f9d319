/*
 * Map marker that starts hidden and then animates open to show the current level's location. Awake
 * records the connector and box sizes authored in the scene as targets. Clear shrinks both to zero
 * and hides the images. PlaceAndExpand plays a sequence that grows the connector, then the box,
 * and then fills in the flag and label.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class Marker : MonoBehaviour {

    private Image _marker;
    public RectTransform _connector;
    public RectTransform _box;
    public Image _flag;
    public TextMeshProUGUI _text;
    public Sprite[] _flagSprites;

    public LocationData _locations;

    private Vector2 targetConnectorSize;
    private Vector2 targetBoxSize;

    void Awake() {
        _marker = GetComponent<Image>();
        targetConnectorSize = _connector.sizeDelta;
        targetBoxSize = _box.sizeDelta;
    }

    void Start() {
        Clear();
    }

    public void Clear() {
        _marker.enabled = false;
        _flag.enabled = false;
        _text.enabled = false;
        _box.sizeDelta = Vector2.zero;
        _connector.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0f);
    }

    //called as a chained callback after the expand
    private void ShowFlagAndText() {
        _flag.enabled = true;
        _text.enabled = true;
        // The flag sprite and the building name are both indexed by the current level's location
        // enum. The label reads as building name, a dash, and the height in metres.
        _flag.sprite = _flagSprites[(int)SinglePlayerProgress.inst.CurrentLevelData().location];
        _text.text = _locations.levels[(int)SinglePlayerProgress.inst.CurrentLevelData().location].buildingName[LanguageManager.language] +
            " - " + SinglePlayerProgress.inst.CurrentLevelData().buildingHeight.ToString() + "m";
    }

    public void PlaceAndExpand(Vector3 position) {
        Sequence seq = DOTween.Sequence();
        _marker.enabled = true; //show the marker
        //animate the connector
        seq.Append(_connector.DOSizeDelta(targetConnectorSize, .2f, false));
        // Append runs these steps one after another: 0.2 s for the connector, then 0.5 s for the
        // box, then the callback.
        seq.Append(_box.DOSizeDelta(targetBoxSize, .5f, false));
        seq.AppendCallback(ShowFlagAndText);
    }

}
