/*
 * Menu option that steps through a list of strings, optionally localized, or acts as a clamped
 * numeric counter. TranslatableObjectSet holds one language's option strings, and
 * LanguageManager.language indexes those sets. Awake shows defaultOption, and Change wraps the
 * index around the options array before updating the text.
 */
using UnityEngine;
using TMPro;

[System.Serializable]
public class TranslatableObjectSet {
    public string name;
    public string[] options;
}

public class MenuSelector : MenuOption {
    //text area
    public TextMeshProUGUI selectorArea;

    public TranslatableObjectSet[] translations;

    //possible options
    public string[] options;

    private int currentSelectedOption;

    //bounds
    public bool _isCounter;
    public int defaultOption;
    public int _min;
    public int _max = 999;
    //current value


    protected override void Awake() {
        SetCurrentValue(defaultOption);
        base.Awake();

    }

    public override void SetTexture(TextMeshProFont material) {
        base.SetTexture(material);
        selectorArea.font = material;
    }

    public override void Change(int amt) {
        // Wrap example with 3 options: index 2 plus 1 gives 0, and index 0 minus 1 gives 2.
        if (currentSelectedOption + amt >= options.Length) {
            currentSelectedOption = currentSelectedOption + amt - options.Length;
        }
        else if (currentSelectedOption + amt < 0) {
            currentSelectedOption = options.Length + (currentSelectedOption + amt);
        }
        else {
            currentSelectedOption += amt;
        }

        if (_isCounter) {
            // In counter mode the wrapped index is clamped to _min.._max and shown as a number.
            // Wrapping still uses options.Length, so it happens before the clamp.
            currentSelectedOption = Mathf.Clamp(currentSelectedOption, _min, _max);
            selectorArea.text = currentSelectedOption.ToString();
        }
        else {
            if (translations.Length > 0) {
                // When any translations exist, the current language's set is used instead of
                // options, so its strings must line up with options by index.
                selectorArea.text = translations[LanguageManager.language].options[currentSelectedOption];
            }
            else {
                selectorArea.text = options[currentSelectedOption];
            }
            
        }

        base.Change(amt);
    }

    public override void SetCurrentValue(int amt) {
        // Unlike Change, this does no wrapping: amt is used directly as an index unless the option
        // is a counter.
        currentSelectedOption = amt;
        if (_isCounter) {
            currentSelectedOption = Mathf.Clamp(currentSelectedOption, _min, _max);
            selectorArea.text = currentSelectedOption.ToString();
        }
        else {
            if (translations.Length > 0) {
                selectorArea.text = translations[LanguageManager.language].options[currentSelectedOption];
            }
            else {
                selectorArea.text = options[currentSelectedOption];
            }
            
        }
        base.SetCurrentValue(amt);
    }

    public override float CurrentValue() {
        return currentSelectedOption;
    }
}
