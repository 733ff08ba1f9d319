/*
 * Menu option that cycles through the display resolutions reported by Screen and shows the
 * selected one as width x height. Awake selects the entry that matches the current screen size
 * before the base caches its components. Change wraps the index at both ends.
 */
using UnityEngine;
using TMPro;

public class MenuResolution : MenuOption {
    public TextMeshProUGUI selectorArea;


    private int currentSelectedOption;

    private Resolution[] options;

    public Resolution currentResolution
    {
        get { return options[currentSelectedOption]; }
    }

    public bool CompareResolutions(Resolution resA, Resolution resB) {
        if (resA.width == resB.width &&
            resA.height == resB.height) {
            return true;
        }
        return false;
    }

    protected override void Awake() {
        // If no entry matches, the index stays 0 and the text is not set until the first Change.
        options = Screen.resolutions;

        for (int i = 0; i < options.Length; i++) {
            if (CompareResolutions(options[i], Screen.currentResolution)) {
                currentSelectedOption = i;
                SetCurrentValue(i);
                break;
            }
        }

        base.Awake();
    }

    private void SetText() {
        // The size tag shrinks the x separator to 48 so that only the numbers stand out.
        selectorArea.text = string.Format("{0}<size=48> x </size>{1}", options[currentSelectedOption].width, options[currentSelectedOption].height);
    }

    public override void SetTexture(TextMeshProFont material) {
        base.SetTexture(material);
        selectorArea.font = material;
    }

    public override void Change(int amt) {
        // Wrap example with 5 resolutions: index 4 plus 1 gives 0, and index 0 minus 1 gives 4.
        // This assumes the step is no larger than the list length.
        if (currentSelectedOption + amt >= options.Length) {
            currentSelectedOption = currentSelectedOption + amt - options.Length;
        }
        else if (currentSelectedOption + amt < 0) {
            currentSelectedOption = options.Length + (currentSelectedOption + amt);
        }
        else {
            currentSelectedOption += amt;
        }

        AudioController.Play("menu_move");
        SetText();
        base.Change(amt);
    }

    public override void SetCurrentValue(int amt) {
        currentSelectedOption = amt;
        SetText();
        base.SetCurrentValue(amt);
    }

    public override float CurrentValue() {
        return currentSelectedOption;
    }
}
