using UnityEngine;

public class AutoFade : MonoBehaviour {

    public float _FadeTime = 1.0f;
    public float _FadeDelay = 1.0f;

    private float currentAlpha;
    private float alphaChange;
    private CanvasGroup textObj;
    private Transform caller;

    private float fadeTime;
    private float fadeDelay;

	// Use this for initialization
	void Start () {
        textObj = GetComponentInChildren<CanvasGroup>();
        currentAlpha = 1f;
        // Alpha falls by 1/_FadeTime per second. With _FadeTime 2 it drops 0.5 per second.
        alphaChange = 1f / _FadeTime;
        textObj.alpha = currentAlpha;
        fadeTime = _FadeTime;
        fadeDelay = _FadeDelay;
	}

    void SetCaller(Transform t)
    {
        caller = t;
    }
	
	// Update is called once per frame
	void Update () {
        // Both the delay and the fade pause while the game is not playing.
        if (!Game.isPlaying) return;

        //basically we wait until our delay time is less than zero
        if (fadeDelay > 0)
        {
            //delay the decrement of our fade time if we are in delay phase
            fadeDelay -= Time.deltaTime;
        } else
        {
            fadeTime -= Time.deltaTime;

            if (fadeTime > 0)
            {
                currentAlpha -= alphaChange * Time.deltaTime;
                textObj.alpha = currentAlpha;
            }
            else
            {
                // caller is only set through SetCaller, so without it nothing is notified.
                if (caller != null)
                {
                    caller.SendMessage("LabelDestroyed", SendMessageOptions.DontRequireReceiver);
                }

                ObjectPoolController.Destroy(gameObject);
            }
        }
	}
}
