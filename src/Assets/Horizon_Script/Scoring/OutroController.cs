/*
 * Plays a character's ending as a series of panels advanced with jump, then returns to the splash
 * scene. Start also records completion and awards the character's trophy, plus the all-complete
 * trophy once every character is done.
 */
using UnityEngine;
using TMPro;

public class OutroController : MonoBehaviour {
    public TrophyManager.Trophy _trophyToAward;
    public CompleteState character;
    public GameObject[] _panels;
    public TextAsset[] _localisedOutroAssets;
    string[] textStrings;
    public string _audioPrefix;
    int panelCount;
    int textCount;

    void Start()
    {
        AudioController.PlayMusic(_audioPrefix + "music");
        textCount = 0;
        textStrings = _localisedOutroAssets[LanguageManager.language].text.Split('\n');
        SetPanel(0);
        SaveLoad.inst.GameComplete(character);
        TrophyManager.AwardTrophy(_trophyToAward, Game.inst.singlePlayerIndex);

        if (SaveLoad.inst.AllCharsComplete())
        {
            TrophyManager.AwardTrophy(TrophyManager.Trophy.CompleteAll, Game.inst.singlePlayerIndex);
        }
    }

    void SetPanel(int index)
    {
        for (int i = 0; i < _panels.Length; i++)
        {
            if (i == index)
            {
                _panels[i].SetActive(true);
                // Slide sounds are numbered from one: with prefix "x", index 0 plays "xslide01".
                AudioController.Play(_audioPrefix + "slide0" + (index+1));

                TextMeshPro[] tmp = _panels[i].GetComponentsInChildren<TextMeshPro>();
                foreach (TextMeshPro tm in tmp)
                {
                    // textCount runs across panels, so lines are consumed in panel order, one per
                    // TextMeshPro child.
                    tm.text = textStrings[textCount];
                    textCount += 1;
                }
            }
            else
            {
                _panels[i].SetActive(false);
            }
        }
    }

    void Update()
    {
        if (FrontEndInput.inst.GetAnyJumpButton())
        {
            panelCount++;

            // After the last panel, the next jump leaves the outro.
            if (panelCount == _panels.Length)
            {
                Application.LoadLevel((int)SceneNumbers.sceneNos.SSSplash);
            }
            else
            {
                SetPanel(panelCount);
            }
        }
    }
}
