/*
 * Loads a fixed scene index when any Jump or Start button is pressed (if skipping is allowed) or
 * when an auto-advance countdown runs out, optionally playing a menu sound first.
 */
using UnityEngine;

public class NextScreen : MonoBehaviour {
    public int nextScene;
    public bool allowSkip = true;
    public bool playAudio = true;
    public bool autoAdvance;
    public float autoAdvanceTime;
    private float timeRemaining;

    // Use this for initialization
    void Start() {
        timeRemaining = autoAdvanceTime;
        // Locks and hides the mouse cursor while this screen is shown.
        Screen.lockCursor = true;
    }

    public void Next() {
        // The sound is played only if an AudioController instance exists.
        if (playAudio && SingletonMonoBehaviour<AudioController>.DoesInstanceExist() != null) {
            AudioController.Play("menu_characterselect");
        }

        Application.LoadLevel(nextScene);
    }

    // Update is called once per frame
    void Update() {
        if (autoAdvance) {
            // The countdown is kept in autoAdvanceTime itself. Once it reaches zero, the return
            // stops a skip press in the same frame from calling Next a second time.
            autoAdvanceTime -= Time.deltaTime;
            if (autoAdvanceTime <= 0.0f) {
                Next();
                return;
            }
        }

        if (allowSkip) {
            if (Input.GetButtonDown("Jump") ||
                Input.GetButtonDown("Jump-1") ||
                Input.GetButtonDown("Jump-2") ||
                Input.GetButtonDown("Jump-3") ||
                Input.GetButtonDown("Start") ||
                Input.GetButtonDown("Start") ||
                Input.GetButtonDown("Start-1") ||
                Input.GetButtonDown("Start-2") ||
                Input.GetButtonDown("Start-3")) {
                Next();
            }
        }
    }
}
