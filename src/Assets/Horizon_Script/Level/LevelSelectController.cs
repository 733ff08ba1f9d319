/*
 * Drives the level select screen. It builds one selection box per entry in locationInfo.levels,
 * plus a trailing box with no sprite, and parents a cursor onto the current box. Select refreshes
 * the preview images, the localized building name and the map focus, falling back to
 * defaultLocationInfo for the trailing box. Update turns the control player's stick into single
 * steps: horizontal changes the level and vertical changes a building height. The jump button
 * stores that height in Game and loads the matching in-game scene, or a random one for the
 * trailing box.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;

public class LevelSelectController : MonoBehaviour
{
    public SinglePlayerMap map;
    /// <summary>
    /// Bounds for currentBuildingHeight, which moves in steps of 50 and is clamped to this range.
    /// </summary>
    public float MIN_HEIGHT = 50;
    public float MAX_HEIGHT = 400;
    public Image bgImage;
    public Image buildingImage;
    RectTransform bgPos;
    RectTransform buildingPos;
    public TextMeshProUGUI buildingData;
    public TextMeshProUGUI buildingHeight;
    public RectTransform selectionZoneAnchor;
    public RectTransform selectionZoneCursor;
    public Image[] cursorIcons;

    public GameObject selectionBox;
    List<RectTransform> selections = new List<RectTransform>();
    public Sprite[] selectionIcons;
    float bgStartY;
    float buildStartY;
    public LocationData locationInfo;
    public LocationData.LocationInfo defaultLocationInfo;

    /// <summary>
    /// Index into selections. SetUpSelectionZone sets it to the trailing box, so the screen opens
    /// on that choice.
    /// </summary>
    int currentSelection = 0;
    
    float currentBuildingHeight = 250f;
    float hAxis;
    float vAxis;
    /// <summary>
    /// Latches set after a stick step and cleared when the axis falls back under 0.8, so holding
    /// the stick moves only once.
    /// </summary>
    bool xToggle;
    bool yToggle;

    /// <summary>
    /// Level count plus one for the trailing box. CreateNewBox reads it, so Start must set it
    /// before the zone is built.
    /// </summary>
    int availableLevels;

    void Start()
    {
        availableLevels = locationInfo.levels.Length + 1;
        bgPos = bgImage.GetComponent<RectTransform>();
        buildingPos = buildingImage.GetComponent<RectTransform>();
        bgStartY = bgPos.anchoredPosition.y;
        buildStartY = buildingPos.anchoredPosition.y;
        buildingHeight.text = ((int)currentBuildingHeight) + "<size=48>m</size>";
        // The zone must exist before Select runs, because Select parents the cursor to
        // selections[currentSelection].
        SetUpCursor();
        SetUpSelectionZone();
        Select();
    }

    RectTransform CreateNewBox(int index, Sprite spriteImg)
    {
        GameObject sBox = GameObject.Instantiate(selectionBox);
        sBox.transform.SetParent(selectionZoneAnchor.transform, false);
        Image lImage = sBox.GetComponent<Image>();
        RectTransform boxTransform = sBox.GetComponent<RectTransform>();
        if (spriteImg != null)
        {
            lImage.sprite = spriteImg;
        }
        // Centres the row on the anchor: x = -availableLevels*w/2 + (index+0.5)*w. With 3 levels
        // (4 boxes) of width 100, the boxes sit at -150, -50, 50 and 150.
        boxTransform.anchoredPosition = new Vector2((availableLevels) * boxTransform.sizeDelta.x * -0.5f + (index + 0.5f) * boxTransform.sizeDelta.x, 0);
        return boxTransform;
    }

    void PlaceCursor(int index)
    {
        selectionZoneCursor.SetParent(selections[index], false);
    }

    void Select()
    {
        PlaceCursor(currentSelection);
        // Indices past the end of levels, meaning the trailing box, use defaultLocationInfo.
        LocationData.LocationInfo info = currentSelection < locationInfo.levels.Length ? locationInfo.levels[currentSelection] : defaultLocationInfo;
        bgImage.sprite = info.previewImageBackground;
        buildingImage.sprite = info.previewImageBuilding;
        // buildingName holds one string per language, indexed by LanguageManager.language.
        buildingData.text = info.buildingName[LanguageManager.language];
        Vector2 pinPos;
        map.CenterOnLocation(currentSelection, null, out pinPos);
    }

    void SetUpCursor()
    {
        for (int i = 0; i < cursorIcons.Length; i++)
        {
            if (i == Game.inst.controlPlayerIndex)
            {
                cursorIcons[i].enabled = true;
            }
            else
            {
                cursorIcons[i].enabled = false;
            }
        }
    }

    void SetUpSelectionZone()
    {
        float totalWidth = 0;
        int index = 0;
        foreach (LocationData.LocationInfo l in locationInfo.levels)
        {
            RectTransform boxTransform = CreateNewBox(index, l.selectionImage);
            selections.Add(boxTransform);
            totalWidth += boxTransform.sizeDelta.x;
            index++;
        }

        // The extra box gets no sprite, so it keeps the selectionBox image; choosing it loads a
        // random scene in Update.
        RectTransform random = CreateNewBox(index, null);
        selections.Add(random);
        totalWidth += random.sizeDelta.x;
        index++;

        currentSelection = selections.Count - 1;
        selectionZoneAnchor.sizeDelta = new Vector2(totalWidth, selectionZoneAnchor.sizeDelta.y);
    }

    void Update()
    {
        AxisResult axisResult = FrontEndInput.inst.GetAxis(Game.inst.controlPlayerIndex, false);
        AxisResult axisResultY = FrontEndInput.inst.GetAxis(Game.inst.controlPlayerIndex,  true);
        hAxis = 0;
        vAxis = 0;
        if (axisResult != null)
        {
            hAxis = axisResult.value;
        }
        if (axisResultY != null)
        {
            vAxis = axisResultY.value;
        }

        if (xToggle)
        {
            if (Mathf.Abs(hAxis) < 0.8f)
            {
                xToggle = false;
            }
        }
        else
        {
            if (Mathf.Abs(hAxis) > 0.8f)
            {
                // Step by the stick's sign and wrap: left from 0 goes to availableLevels-1, and
                // right from the last box goes to 0.
                currentSelection += (int)Mathf.Sign(hAxis);
                if (currentSelection < 0)
                {
                    currentSelection = availableLevels - 1;
                }

                if (currentSelection == availableLevels)
                {
                    currentSelection = 0;
                }
                xToggle = true;
                Select();
            }
        }

        if (yToggle)
        {
            if (Mathf.Abs(vAxis) < 0.8f)
            {
                yToggle = false;
            }
        }
        else
        {
            if (Mathf.Abs(vAxis) > 0.8f)
            {
                // A positive vertical axis lowers the height. From the default 250, one push with
                // vAxis 0.9 gives 200, and the clamp stops it at MIN_HEIGHT and MAX_HEIGHT.
                currentBuildingHeight -= 50 * Mathf.Sign(vAxis);
                currentBuildingHeight = Mathf.Clamp(currentBuildingHeight, MIN_HEIGHT, MAX_HEIGHT);
                // Shows the whole-metre value with a smaller "m" suffix, then punches the label's
                // scale as feedback.
                buildingHeight.text = ((int)currentBuildingHeight) + "<size=48>m</size>";
                buildingHeight.transform.DOPunchScale(new Vector3(0.5f, 0.5f, 1f), 0.1f, 10, 1);
                yToggle = true;
            }
        }

        if (FrontEndInput.inst.GetJumpButton(Game.inst.controlPlayerIndex))
        {
            Game.inst.NextBuildingHeight = currentBuildingHeight;

            // Selections at or past inGameLength pick among the in-game scenes. Random.Range with
            // int bounds excludes the upper one, so the scene stays in [inGameStart,
            // inGameStart+inGameLength).
            if (currentSelection >= SceneNumbers.inGameLength)
            {
                Game.inst.LoadGameMulti(SceneNumbers.inGameStart + Random.Range(0, SceneNumbers.inGameLength));
            }
            else
            {
                Game.inst.LoadGameMulti(SceneNumbers.inGameStart + currentSelection);
            }
        }

        if (FrontEndInput.inst.GetAnyCancelButton())
        {
            Game.inst.AutoAddChars = true;
            Application.LoadLevel((int)SceneNumbers.sceneNos.CharacterSelect);
        }
    }
}
