/*
 * Drives one player's HUD panel. SetPlayer binds it to a PlayerController, fills in the portrait,
 * name and colours, places the panel in a screen corner and sets up the win markers. Update then
 * reads health and combo every frame, eases the two masked bars toward those fractions with
 * DOTween, and pops a cross once the player dies. SetPlayer must be called before the first
 * Update, because Update reads player without a null check.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HUDBehaviour : MonoBehaviour
{
    public Image bgRef;
    public Image portraitRef;
    public Text textRef;
    public Image comboIndicator;
    public Image deadCross;
    public Image bgPanel;
    private PlayerController player;

    public Mask healthBarMask;
    public Mask comboBarMask;

    float healthBarLength;
    /// <summary>
    /// Full bar widths are captured in Start, and Update scales them by a 0..1 fraction.
    /// </summary>
    float comboBarLength;

    public float barMovementSpeed = 2.0f;
    float oldHealthSize;
    float oldComboSize;

    float tweenHealthSize;
    float tweenComboSize;

    bool crossTriggered;

    public Image[] winMarkers;

    /// <summary>
    /// index picks the corner: 0 top-left, 1 top-right, 2 bottom-left, 3 bottom-right. A negative
    /// index leaves the authored layout alone.
    /// </summary>
    public void SetPlayer(PlayerController p, int index = -1)
    {
        player = p;
        portraitRef.sprite = player.playerSetup.characterRef.characterPortrait;
        textRef.text = player.playerSetup.characterRef.name;
        textRef.color = player.playerSetup.characterRef.playerColor;
        // player background panel
        bgPanel.color = new Color(player.playerSetup.selectionColor.r, player.playerSetup.selectionColor.g, player.playerSetup.selectionColor.b, 0.3f);

        if(index >= 0)
        {
            // sets up the anchoring of the UI elements for this player in split screen coop
            Vector2 anchorPosition = new Vector2(index % 2, 1 - index / 2);
            Vector2 anchorPos = bgRef.rectTransform.anchoredPosition;
            bgRef.rectTransform.pivot = anchorPosition;
            bgRef.rectTransform.anchorMin = anchorPosition;
            bgRef.rectTransform.anchorMax = anchorPosition;

            // Turns 0/1 into 1/-1 so the authored offset can be mirrored. For index 3 the pivot is
            // (1,0) and the factors become (-1,1), so the final position is (-x, -y) of the
            // original, pushing the panel inward from the bottom-right corner.
            anchorPosition.x = anchorPosition.x * -2 + 1;
            anchorPosition.y = anchorPosition.y * -2 + 1;

            bgRef.rectTransform.anchoredPosition = new Vector2(anchorPosition.x * anchorPos.x, anchorPosition.y * anchorPos.y * -1);
        }

        // initialise the win markers as necessary
        for (int i = 0; i < winMarkers.Length; i++)
        {
            // Markers past the round count are hidden, and markers for rounds not yet won stay
            // visible with their child fill image off. For example, with 5 markers, 3 rounds and 1
            // win, marker 0 is filled, markers 1–2 are empty and markers 3–4 are hidden.
            if (i >= Game.inst.NumRounds)
            {
                winMarkers[i].gameObject.SetActive(false);
            }
            else if (i >= player.numWins)
            {
                winMarkers[i].transform.GetChild(0).GetComponent<Image>().enabled = false;
            }
        }
    }

    public void AddWinMarker(int winIndex)
    {
        // Turns on the fill of the marker at winIndex, which must be within winMarkers.
        winMarkers[winIndex].transform.GetChild(0).GetComponent<Image>().enabled = true;
    }

    void Start()
    {
        // Widths are read before the combo mask is shrunk to zero, so the combo bar starts empty
        // while its full length is kept.
        healthBarLength = healthBarMask.rectTransform.rect.width;
        comboBarLength = comboBarMask.rectTransform.rect.width;
        comboBarMask.rectTransform.sizeDelta = new Vector2(0, comboBarMask.rectTransform.sizeDelta.y);

        comboIndicator.enabled = false;

        tweenHealthSize = 1;
        tweenComboSize = 0;
    }

    void Reset()
    {
        crossTriggered = false;
        deadCross.enabled = false;    
    }

    void Update()
    {
        float healthSize = player.healthMan.Health() / player.healthMan.startingHealth;
        float comboSize = (float)player.trickMan.comboScore / (float)player.trickMan.MaxCombo;

        if (healthSize != oldHealthSize)
        {
            oldHealthSize = healthSize;
        }

        if (comboSize != oldComboSize)
        {
            oldComboSize = comboSize;
        }

        // A speed-based tween moves tweenHealthSize toward the target at barMovementSpeed fraction
        // units per second, so 2 means a full bar in half a second. The tweened value, not the raw
        // one, sets the mask width.
        DOTween.To(() => tweenHealthSize, x => tweenHealthSize = x, healthSize, barMovementSpeed).SetSpeedBased();
        healthBarMask.rectTransform.sizeDelta = new Vector2(tweenHealthSize * healthBarLength, healthBarMask.rectTransform.sizeDelta.y);

        DOTween.To(() => tweenComboSize, x => tweenComboSize = x, comboSize, barMovementSpeed).SetSpeedBased();
        comboBarMask.rectTransform.sizeDelta = new Vector2(tweenComboSize * comboBarLength, comboBarMask.rectTransform.sizeDelta.y);

        if (player.healthMan.IsDead() && !crossTriggered)
        {
            deadCross.enabled = true;
            // From() makes the cross grow from 0.2 scale back to its authored scale with an
            // elastic ease, and crossTriggered keeps this to one play.
            deadCross.gameObject.transform.DOScale(new Vector3(0.2f, 0.2f, 0.2f), 2f).From().SetEase(Ease.OutElastic);
            crossTriggered = true;
        }
    }
}
