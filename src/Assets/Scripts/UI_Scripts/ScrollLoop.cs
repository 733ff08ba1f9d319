using UnityEngine;
using DG.Tweening;
/****************************************
 * @description - Used for scrolling parralax background parts
 * Used in the Outro and Credits
 * 
 * **************************************/ 
public class ScrollLoop : MonoBehaviour
{
    public float wrapPos = -19f;

    private float originalX;
    private bool reset;
		
	// Use this for initialization
	void Start ()
    {
        originalX = transform.position.x;
        Wrap();
	}

    public void Rewind()
    {
        transform.DOKill();
        transform.position = new Vector3(originalX, transform.position.y);
        // Cleared so the rewound object starts from originalX instead of jumping to the wrap
        // start.
        reset = false;
        Wrap();
    }

    void Wrap()
    {
        // The first call starts from the current position; every later loop jumps to the mirror of
        // wrapPos, e.g. 19 when wrapPos is -19.
        if (reset)
        {
            transform.localPosition = new Vector3(-wrapPos, 0);
        }
        // Speed-based, so 0.5 is units per second, not a duration; OnComplete starts the next
        // loop.
        transform.DOMoveX(wrapPos, 0.5f).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(Wrap);
        reset = true;
    }
}
