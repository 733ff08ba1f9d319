/*
 * Cursor image placed beside a selected UI element. PlaceAtParent reparents it to the element,
 * picks the left- or right-pointing sprite from the element's and the cursor's pivots, and resizes
 * it to the sprite. Lock and Unlock halve or restore its alpha.
 */
using UnityEngine;

public class SelectionCursorData : MonoBehaviour {
    private const float imgOffset = 20.6f;

    public int offset;
    public Sprite selectionCursorLeft;
    public Sprite selectionCursorRight;
    private UnityEngine.UI.Image cursorImage;
    private RectTransform thisTransform;

    void Awake() {
        cursorImage = GetComponent<UnityEngine.UI.Image>();
        thisTransform = (RectTransform)transform;
    }

    public void Hide() {
        cursorImage.enabled = false;
    }

    public void Show() {
        cursorImage.enabled = true;
    }

    public void Lock() {
        cursorImage.color = new Color(cursorImage.color.r, cursorImage.color.g, cursorImage.color.b, 0.5f);
    }

    public void Unlock() {
        cursorImage.color = new Color(cursorImage.color.r, cursorImage.color.g, cursorImage.color.b, 1f);
    }

    private Vector2 ApplyOffset(bool apply) {
        if (apply) {
            // offset counts steps of imgOffset along x: an offset of 2 gives x = 41.2.
            return new Vector2(imgOffset * offset, 0f);
        }

        return Vector2.zero;
    }

    public void PlaceAtParent(RectTransform parent) {
        transform.SetParent(parent.transform, false);

        // For a centred parent, the cursor's own pivot decides the sprite. The shift applies only
        // when offset's sign matches that side; otherwise the cursor sits at its anchor.
        if (parent.pivot.x == 0.5f) {
            if (thisTransform.pivot.x < 0.5f) {
                cursorImage.sprite = selectionCursorLeft;
                thisTransform.anchoredPosition = ApplyOffset(offset > 0);
            }
            else {
                thisTransform.anchoredPosition = ApplyOffset(offset < 0);
                cursorImage.sprite = selectionCursorRight;
            }

            cursorImage.SetNativeSize();
        }
        else if (parent.pivot.x > 0.5) {
            cursorImage.sprite = selectionCursorLeft;
            cursorImage.SetNativeSize();

            thisTransform.anchoredPosition = ApplyOffset(offset > 0);
        }
        else {
            cursorImage.sprite = selectionCursorRight;
            cursorImage.SetNativeSize();

            thisTransform.anchoredPosition = ApplyOffset(offset < 0);
        }
    }
}
