/*
 * Pans a map panel so that a chosen location pin sits at the centre. Awake stores each pin's
 * negated local position as the panel offset that centres it. It then reparents the pins to this
 * panel, keeping their world position, and hides all pin names. CenterOnLocation tweens to that
 * offset and shows only the matching name.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;

public class SinglePlayerMap : MonoBehaviour {

    private RectTransform me;

    public RectTransform[] _pins;
    public TextMeshProUGUI[] _pinNameObjects;

    private CanvasScaler scaler;

    private Vector2[] pinPoints;

    // Use this for initialization
    void Awake() {
        scaler = transform.root.GetComponentInChildren<CanvasScaler>();
        me = GetComponent<RectTransform>();

        pinPoints = new Vector2[_pins.Length];
        //calculate pins and add children
        for(int i = 0; i < _pins.Length; i++) {
            pinPoints[i] = -_pins[i].localPosition;
            _pins[i].SetParent(transform, true);
            _pinNameObjects[i].enabled = false;
        }  
    }

    public void JumpToPosition(Vector2 pos) {
        me.localPosition = pos;
    }

    public void JumpToPosition(int index) {
        JumpToPosition(pinPoints[index]);
    }

    public bool CenterOnLocation(int index, TweenCallback callback, out Vector2 pinPos) {
        bool res = false;
        // An index past the last pin pans back to the origin and, since no name matches, hides
        // every pin name.
        if(index >= pinPoints.Length) {
            pinPos = Vector2.zero;
            res = CenterOnLocation(pinPos, callback);
        }
        else {
            res = CenterOnLocation(pinPoints[index], callback);
            pinPos = pinPoints[index];
        }


        for(int i = 0; i < _pinNameObjects.Length; i++) {
            _pinNameObjects[i].enabled = (i == index);
        }
        return res;
    }

    private bool CenterOnLocation(Vector2 pos, TweenCallback callback) {
        Tween tween = me.DOLocalMove(pos, 2f).SetEase(Ease.InOutCubic).OnComplete(callback);

        // When the panel is already within about 0.22 units (squared distance under 0.05), the
        // tween is completed at once so the callback still runs, and the method returns false.
        if (((Vector2)me.localPosition - pos).sqrMagnitude < 0.05f) {
            Debug.Log("Already at pos");
            tween.Complete();
            return false;
        }

        return true;
    }
}
