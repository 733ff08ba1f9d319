/*
 * Slimmer player HUD. SetPlayer registers the component on the player's setup, applies the
 * player's sprites and mirrors the panel and its children for the chosen corner. Update sizes
 * sliced health and combo bars from the player's state, clamps tiny values to the smallest width
 * the sprite borders allow, and shows a pulsing marker while a super is available. Bars move
 * through speed-based DOTween tweens whose current values are read back each frame. Start must
 * have run before Update so the minimum sizes are known.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HUDBehaviourSlim : MonoBehaviour
{
    public Image bgRef;
    public Image portraitRef;
    public Image deadCross;
    public Image healthBar;
    public Image comboBar;
    public RectTransform informationGroup;
    public RectTransform informationGroupInner;
    public TextMeshProUGUI maxMarker;
    public Image playerMarker;

    private PlayerController player;

    private float healthBarLength;
    private float comboBarLength;

    public float barMovementSpeed = 2.0f;
    private float oldHealthSize;
    private float oldComboSize;

    private float tweenHealthSize;
    private float tweenComboSize;

    private bool crossTriggered;

    public Image[] winMarkers;

    /// <summary>
    /// Smallest fill fractions at which the sliced bar sprites can still draw both borders.
    /// </summary>
    private float healthMinSize;
    private float comboMinSize;
    /// <summary>
    /// Kept after SetPlayer, with each component either 1 or -1 once the corner is set.
    /// </summary>
    private Vector2 pos;

    public void SetPlayer(PlayerController p, int index = -1)
    {
        p.playerSetup.HudInstance = this;
        player = p;
        portraitRef.sprite = player.playerSetup.characterRef.characterHUDPortrait;
        bgRef.sprite = player.playerSetup.hudBackground;
        playerMarker.sprite = player.playerSetup.hudPlayerMarker;

        if (index >= 0)
        {
            // sets up the anchoring of the UI elements for this player in split screen coop
            pos = new Vector2(index % 2, 1 - index / 2);
            Vector2 anchorPos = bgRef.rectTransform.anchoredPosition;
            bgRef.rectTransform.pivot = pos;
            bgRef.rectTransform.anchorMin = pos;
            bgRef.rectTransform.anchorMax = pos;

            pos.x = pos.x * -2 + 1;
            pos.y = pos.y * -2 + 1;

            bgRef.rectTransform.anchoredPosition = new Vector2(pos.x * anchorPos.x, pos.y * anchorPos.y * -1);

            // Multiplying the x scale by pos.x flips these elements for the right column (pos.x =
            // -1) so they face inward.
            portraitRef.rectTransform.localScale = new Vector3(portraitRef.rectTransform.localScale.x * pos.x, portraitRef.rectTransform.localScale.y, 1);
            deadCross.rectTransform.localScale = new Vector3(deadCross.rectTransform.localScale.x * pos.x, deadCross.rectTransform.localScale.y, 1);
            maxMarker.rectTransform.localScale = new Vector3(maxMarker.rectTransform.localScale.x * pos.x, maxMarker.rectTransform.localScale.y, 1);
            informationGroup.localScale = new Vector3(informationGroup.localScale.x * pos.x, informationGroup.localScale.y, 1);

            // pos.y is 1 only for the bottom row (index 2 or 3). There the inner group and max
            // marker get a second horizontal flip, so for index 3 the max marker ends up unflipped
            // and for index 2 it ends up flipped.
            if (pos.y == 1)
            {
                informationGroupInner.localScale = new Vector3(informationGroupInner.localScale.x * -1, informationGroupInner.localScale.y, 1);
                maxMarker.rectTransform.localScale = new Vector3(maxMarker.rectTransform.localScale.x * -1, maxMarker.rectTransform.localScale.y, 1);
            }
        }

        // initialise the win markers as necessary
        for (int i = 0; i < winMarkers.Length; i++)
        {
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
        winMarkers[winIndex].transform.GetChild(0).GetComponent<Image>().enabled = true;
    }

    void Start()
    {
        healthBarLength = healthBar.rectTransform.rect.width;
        comboBarLength = comboBar.rectTransform.rect.width;
        comboBar.rectTransform.sizeDelta = new Vector2(0, comboBar.rectTransform.sizeDelta.y);

        tweenHealthSize = 1;
        tweenComboSize = 0;

        // border.x and border.z are the left and right slice borders in pixels. For example, 8 + 8
        // over a 200-wide bar gives 0.08, the smallest fraction the bar is drawn at.
        healthMinSize = (healthBar.sprite.border.x + healthBar.sprite.border.z) / healthBarLength;
        comboMinSize = (comboBar.sprite.border.x + comboBar.sprite.border.z) / comboBarLength;

    }

    /// <summary>
    /// Restores the bar colour that Update turns red and lets the dead cross play again.
    /// </summary>
    void Reset()
    {
        healthBar.color = Color.white;
        crossTriggered = false;
        deadCross.enabled = false;
    }

    void Update()
    {
        float healthSize = player.healthMan.Health() / player.healthMan.startingHealth;
        float comboSize = (float)player.trickMan.comboScore / (float)player.trickMan.MaxCombo;

        // Nonzero health under the minimum is drawn at the minimum width, the bar goes red and the
        // health manager is told of low health. Zero health passes through, so the bar can still
        // empty fully. This check runs every frame while the condition holds.
        if (healthSize > 0 && healthSize < healthMinSize)
        {
            healthBar.color = Color.red;
            healthSize = healthMinSize;
            player.healthMan.SetLowHealthState();
        }

        if (comboSize > 0 && comboSize < comboMinSize)
        {
            comboSize = comboMinSize;
        }

        // maxMarker.enabled doubles as the state flag, so the looping tween is started once on
        // entry and killed once on exit.
        if (player.trickMan.IsSuperAvailable && !maxMarker.enabled)
        {
            maxMarker.enabled = true;
            // Keeping the sign of the current x scale preserves the mirroring from SetPlayer while
            // the marker pulses between its current scale and 1.2 forever.
            maxMarker.rectTransform.DOScale(new Vector3(Mathf.Sign(maxMarker.rectTransform.localScale.x) * 1.2f, 1.2f, 1), 1f).SetLoops(-1, LoopType.Yoyo);
        }

        if (!player.trickMan.IsSuperAvailable && maxMarker.enabled)
        {
            maxMarker.enabled = false;
            maxMarker.rectTransform.DOKill();
        }

        // Targets here are the clamped values, so the bars ease toward the minimum rather than
        // toward the raw fraction.
        DOTween.To(() => tweenHealthSize, x => tweenHealthSize = x, healthSize, barMovementSpeed).SetSpeedBased();
        healthBar.rectTransform.sizeDelta = new Vector2(tweenHealthSize * healthBarLength, healthBar.rectTransform.sizeDelta.y);

        DOTween.To(() => tweenComboSize, x => tweenComboSize = x, comboSize, barMovementSpeed).SetSpeedBased();
        comboBar.rectTransform.sizeDelta = new Vector2(tweenComboSize * comboBarLength, comboBar.rectTransform.sizeDelta.y);


        if (player.healthMan.IsDead() && !crossTriggered)
        {
            deadCross.enabled = true;
            deadCross.gameObject.transform.DOScale(new Vector3(0.2f, 0.2f, 0.2f), 2f).From().SetEase(Ease.OutElastic);
            crossTriggered = true;
        }
    }
}
