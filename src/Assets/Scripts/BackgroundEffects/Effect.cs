/*
 * A pooled animated effect that keeps its height above the moving ground, follows a fake parent
 * when one is given, and returns itself to the pool when its animation ends.
 */
using UnityEngine;

    public class Effect : MonoBehaviour {
        public bool _cameraYfix;
        private Transform fakeParent;
        private float spawnHeight;
        private float progress;
        private Animator anim;
        private Vector3 posOffset;

        public float Progress() {
            return progress;
        }

        public void SetFakeParent(Transform parent, Vector3 offset) {
            fakeParent = parent;
            posOffset = offset;
        }

        public void SetFakeParent(Transform parent) {
            SetFakeParent(parent, Vector3.zero);
        }

        protected virtual void Awake() {
            // Stored relative to the ground, so unparented effects ride along as the ground rises.
            spawnHeight = transform.position.y - Ground.Height();
            anim = GetComponent<Animator>();
            progress = 0;
        }

        protected virtual void Update() {
            progress = anim.GetCurrentAnimatorStateInfo(0).normalizedTime;
            // A normalised time of 1 or more means the current state on layer 0 has played through
            // at least once.
            if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1) {
                End();
                return;
            }

            if (transform.parent == null) {
                transform.position = new Vector3(transform.position.x, Ground.Height() + spawnHeight);
            }

            // Applied after the ground correction, so a fake parent overrides it; with _cameraYfix
            // set, y is then pinned to the camera.
            if (fakeParent != null) {
                transform.position = fakeParent.position + posOffset;
                if (_cameraYfix) {
                    transform.position = new Vector3(transform.position.x, Camera.main.transform.position.y, transform.position.z);
                }
            }
        }

        /// <summary>
        /// Returns the object through ObjectPoolController instead of destroying it outright;
        /// progress reads 1 from here on.
        /// </summary>
        public void End() {
            progress = 1;
            ObjectPoolController.Destroy(gameObject);
        }
    }
