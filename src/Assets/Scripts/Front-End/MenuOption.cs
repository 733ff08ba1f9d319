/*
 * Base class for one entry in a scrolling menu. Derived option types override Change,
 * SetCurrentValue and CurrentValue. This base punches the left or right arrow and raises
 * changeEvent on each Change. Awake caches the RectTransform and TextMeshProUGUI on the same
 * object, and SetTexture swaps that text's font to mark the entry as selected or not.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class MenuOption : MonoBehaviour {

    public string _saveName;
    public UnityEngine.UI.Image[] arrows;

    //an event to invoke on selection
    public ActivateEvent activateEvent;

    //an event to invoke on toggle
    public ChangeEvent changeEvent;

    [HideInInspector]
    public TextMeshProUGUI _activeObj;
    [HideInInspector]
    public RectTransform _rect;
    private ScrollMenu parentMenu;
    public bool _isEnabled = true;
    public ScrollMenu ParentMenu
    {
        get { return parentMenu; }
        set { parentMenu = value; }
    }

    public virtual void Change(int amt) {
        // The punch plays only when at least two arrows are assigned: index 0 is the left arrow
        // for negative amounts, and index 1 is the right arrow for zero or positive amounts.
        if (arrows.Length > 1 && arrows[0] != null && arrows[1] != null) {
            if (amt < 0) {
                //left change
                arrows[0].transform.DOPunchScale(new Vector3(0.5f, 0.5f, 1.0f), 0.1f, 10, 1f);
            }
            else {
                //right change
                arrows[1].transform.DOPunchScale(new Vector3(0.5f, 0.5f, 1.0f), 0.1f, 10, 1f);
            }

        }

        changeEvent.Invoke();
    }

    public virtual void SetCurrentValue(int amt) {

    }

    public virtual float CurrentValue() {
        return 0f;
    }

    protected virtual void Awake() {
        _rect = GetComponent<RectTransform>();
        _activeObj = GetComponent<TextMeshProUGUI>();
    }

    private void Start() {
        if (_isEnabled) {
        }
        else {
            // A disabled option is drawn at half alpha, and Activate ignores it.
            Color color = _activeObj.color;
            color.a = 0.5f;
            _activeObj.color = color;
        }
    }

    public virtual void SetTexture(TextMeshProFont material) {
        // SetTexture can run before this object's Awake when a menu highlights it, so the text
        // component is fetched lazily here.
        if (_activeObj == null) {
            _activeObj = GetComponent<TextMeshProUGUI>();
        }

        _activeObj.font = material;
    }

    public void Activate() {
        if (_isEnabled) {
            activateEvent.Invoke();
        }
    }
}
