/*
 * Runs one of three modes chosen in Start. In attract mode the UI is hidden and the game restarts
 * at once. When the current load level is the LoadingScreen scene itself, the screen becomes a
 * manual how-to-play pager: each tip line has a matching screenshot, jump advances, and jump on
 * the last page or cancel returns to the splash scene. Otherwise it shows one random tip and waits
 * _loadTime seconds through Invoke. It then shows the ready text and restarts the game on jump.
 */
using UnityEngine;
using TMPro;

public class LoadingScreen : MonoBehaviour {
    public GameObject _mainArea;
    public GameObject _textBox;
    public TextAsset[] _loadingTips;
    public TextMeshProUGUI _tipArea;
    public TextMeshProUGUI _headingText;
    public float _loadTime;

    public GameObject _loadingArea;
    public GameObject _continueArea;
    public UnityEngine.UI.Image _screenShotArea;

    //Loc
    [Header("Localisation")]
    public string[] _loadingText;
    public string[] _readyText;
    public string[] _howToPlayText;

    int currentTip = -1;
    bool fakeLoadingDone = false;
    bool isManualMode = false;

    string[] options;
    Sprite[] screenTextures;

    void Start ()
    {
        if (Game.inst.isAttractMode)
        {
            _mainArea.SetActive(false);
            _textBox.SetActive(false);
            _continueArea.SetActive(false);
            _loadingArea.SetActive(true);
            Game.inst.Restart();
        }
        else
        {
            // Tips are the lines of the TextAsset for the current language. Tip i pairs with the
            // sprite "HowToPlay/i".
            options = _loadingTips[LanguageManager.language].text.Split('\n');

            if (Game.inst.CurrentLoadLevel == (int)SceneNumbers.sceneNos.LoadingScreen)
            {
                isManualMode = true;
                fakeLoadingDone = true;
                _loadingArea.SetActive(false);
                screenTextures = Resources.LoadAll<Sprite>("HowToPlay/");

                Change(0);
            }
            else
            {
                screenTextures = new Sprite[1];

                // Random.Range with int bounds excludes the upper bound, so startVal is always a
                // valid line index.
                int startVal = Random.Range(0, options.Length);
                screenTextures[0] = Resources.Load<Sprite>("HowToPlay/"+ startVal.ToString());

                Change(startVal);
                _continueArea.SetActive(false);
                _loadingArea.SetActive(true);
                Invoke("EndLoading", _loadTime);
                _headingText.text = _loadingText[LanguageManager.language];
            }
        }
    }

    void EndLoading ()
    {
        _loadingArea.SetActive(false);
        _continueArea.SetActive(true);
        fakeLoadingDone = true;
        _headingText.text = _readyText[LanguageManager.language];
    }

    void Change (int tipIndex)
    {
        currentTip = tipIndex;
        _tipArea.text = options[tipIndex];

        if(isManualMode)
        {
            _screenShotArea.sprite = screenTextures[tipIndex];
            // The format arguments are one-based: showing tip index 2 of 8 lines passes 3 and 8.
            _headingText.text = string.Format(_howToPlayText[LanguageManager.language],(tipIndex+1), options.Length);
        }
        else
        {
            _screenShotArea.sprite = screenTextures[0];
        }
    }

    void Update ()
    {
        // In timed mode, fakeLoadingDone blocks input until EndLoading has run; manual mode sets
        // it at once.
        if (fakeLoadingDone && FrontEndInput.inst.GetAnyJumpButton())
        {
            if(isManualMode)
            {
                if (currentTip == options.Length - 1)
                {
                    Application.LoadLevel((int)SceneNumbers.sceneNos.SSSplash);
                }
                else
                {
                    Change(currentTip + 1);
                }
            }
            else
            {
                Game.inst.Restart();
            }
        }

        if (isManualMode && FrontEndInput.inst.GetAnyCancelButton())
        {
            Resources.UnloadUnusedAssets();
            Application.LoadLevel((int)SceneNumbers.sceneNos.SSSplash);
        }
    }
}
