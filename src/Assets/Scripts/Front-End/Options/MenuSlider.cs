/*
 * Menu option drawn as a bar whose full width is split into _sliderIntervals steps. Change moves
 * the fill by the step amount, clamped to 0.._sliderIntervals. CurrentValue reports the filled
 * fraction.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class MenuSlider : MenuOption {
    public RectTransform _slider;

    public string _changeAudioString;

    public int _sliderIntervals = 10;

    private int currentSize;

    private float sliderSize;
    // Use this for initialization
    protected override void Awake() {
        // The bar's authored width counts as full: a width of 200 with 10 intervals gives 20 per
        // step.
        sliderSize = _slider.sizeDelta.x / _sliderIntervals;
        base.Awake();
    }

    public override void SetCurrentValue(int amt) {
        SetSliderSize(amt);
        base.SetCurrentValue(amt);
    }

    public override void Change(int amt) {
        
        SetSliderSize(Mathf.Clamp(currentSize + amt, 0, _sliderIntervals));

        if(_changeAudioString != string.Empty) {
            AudioController.Play(_changeAudioString);
        }
        
        base.Change(amt);
    }

    public override float CurrentValue() {
        // For example, 7 of 10 steps returns 0.7.
        return (float)currentSize / (float)_sliderIntervals;
    }

    public void SetSliderSize(int size) {
        currentSize = size;
        _slider.sizeDelta = new Vector2(size * sliderSize, _slider.sizeDelta.y);
    }
}
