/*
 * After the base Effect update, clamps the effect's y so it never drops below the main camera's
 * bottom edge, which is the centre y minus the orthographic size.
 */
using UnityEngine;

    public class CameraEdgeEffect : Effect {
        private Camera cam;

        protected override void Awake() {
            cam = Camera.main;
            base.Awake();
        }

        protected override void Update() {
            base.Update();
            if (transform.position.y < cam.transform.position.y - cam.orthographicSize) {
                transform.position = new Vector2(transform.position.x, cam.transform.position.y - cam.orthographicSize);
            }
        }
    }
