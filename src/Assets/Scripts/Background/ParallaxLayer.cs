/*
 * Moves a UI layer by a share of the camera's movement. The camera is set either through SetCam or
 * by Start, which polls each frame until a PlayerCamera exists. Until then, ready stays false and
 * Update does nothing.
 */
using UnityEngine;
using System.Collections;

public class ParallaxLayer : MonoBehaviour {

	public float parallaxPercentage = 1.0f;
	
	public float smoothing = 100.0f;
	
	CameraBase cam;
	
	RectTransform rec;
	
	Vector2 startPos;
	Vector2 camPos;
	Vector2 camLastPos;
	
	bool ready;
	
	public void SetCam (CameraBase c) {
		rec = GetComponent<RectTransform>();
		cam = c;
		camLastPos = cam.transform.position;
		startPos = rec.anchoredPosition;
		ready = true;
	}
	
	IEnumerator Start () {
		rec = GetComponent<RectTransform>();
		while (FindObjectOfType<PlayerCamera>() == null) {
			yield return null;
		}
		cam = FindObjectOfType<PlayerCamera>();
		ready = true;
		camLastPos = cam.transform.position;
		startPos = rec.anchoredPosition;
	}
	
	// Update is called once per frame
	void Update () {
		if (ready) {
			camPos = new Vector2(cam.transform.position.x, cam.ActualHeight());
			
			// camLastPos is never updated after setup, so this is total camera travel, not
			// per-frame travel. For example, if the camera moves up 10 with a percentage of 0.5,
			// the layer sits 5 above its start.
			Vector2 parallax = (camPos - camLastPos) * parallaxPercentage;
			
			Vector2 targetPos = startPos + parallax;
			rec.anchoredPosition = targetPos;
		}
	}
}
