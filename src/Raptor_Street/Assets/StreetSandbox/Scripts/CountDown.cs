/*
 * Runs a 3-2-1-GO countdown in which each label slides in from off-screen left to the centre,
 * plays a voice cue, then slides out to the right. Tweens only change xPos, and Update copies it
 * into the anchored position every frame. The first callback fires just before GO appears, and the
 * second fires after the final voice cue stops.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class CountDown : MonoBehaviour
{
    public delegate void CountdownCallback();

    //all coutdown complete callback.

    private float startX;

	RectTransform rect;
	TextMeshProUGUI text;
	int currentNum;
    float xPos;
	
	public bool isActive { get; set; }

	// Use this for initialization
	void Awake () {
        text = GetComponent<TextMeshProUGUI>();
		rect = GetComponent<RectTransform>();
        // Starts fully off the left edge: a 200-wide label gives -960 - 100 = -1060, and the exit
        // target -startX is 1060.
        xPos = startX = -960f - rect.sizeDelta.x / 2;
		rect.anchoredPosition = new Vector3(startX, rect.anchoredPosition.y);
	}
	

	void Update () {
		rect.anchoredPosition = new Vector3(xPos, rect.anchoredPosition.y);
	}

    public void DoBegin(CountdownCallback callBack, CountdownCallback loadCallBack)
    {
        StartCoroutine(Begin(callBack, loadCallBack));
    }

    IEnumerator Begin(CountdownCallback callBack, CountdownCallback loadCallBack)
    {
        isActive = true;
        int n = 3;
        while (n > 0)
        {
            text.text = n.ToString();
            Tween countTween = DOTween.To(() => { return xPos; }, (x) => { xPos = x; }, 0, 1);
            yield return countTween.WaitForCompletion();

            AudioController.Play("vo_an_countdown");

            countTween = DOTween.To(() => { return xPos; }, (x) => {xPos = x;}, -startX, 1);
            yield return countTween.WaitForCompletion();

            // Snaps back to the left so the next number slides in from the same side.
            xPos = startX;
            rect.anchoredPosition = new Vector3(xPos, rect.anchoredPosition.y);
            n--;
        }

        callBack();
        text.text = "GO!";
        Tween goTween = DOTween.To(() => { return xPos; }, (x) => { xPos = x; }, 0, 1);
        yield return goTween.WaitForCompletion();

        AudioController.Play("vo_an_countdown");
        while(AudioController.IsPlaying("vo_an_countdown"))
        {
            //wait for voice acting to complete or get cut off if needed by the audio controller
            yield return null;
        }

        loadCallBack();
    }

    public void Cancel()
    {
        StopAllCoroutines();
        // Rewinds every DOTween tween running at the time, not just the ones started here.
        DOTween.RewindAll();
        isActive = false;
    }
}
