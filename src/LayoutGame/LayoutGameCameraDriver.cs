/*
 * Moves the main camera to and from the mini game's own camera. Init must run first: it disables
 * the target camera, makes sure that camera has a PhysicsRaycaster (adding one if needed) and
 * leaves it disabled.
 */
using BoardKings.GameCamera;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BoardKings.LayoutGame {
    public class LayoutGameCameraDriver : MonoBehaviour {
        [SerializeField] private float processDuration = 2f;
        [SerializeField] private AnimationCurve CurveEase;
        
        public PhysicsRaycaster Raycaster { get; private set; }
        private Camera TargetCamera;
        private ICameraTransitioner _cameraTransitioner;
        public void Init(Camera miniGameTargetCamera, ICameraTransitioner cameraTransitioner) {
            this.TargetCamera = miniGameTargetCamera;
            TargetCamera.enabled = false;
            this._cameraTransitioner = cameraTransitioner;

            Raycaster = TargetCamera.gameObject.GetComponent<PhysicsRaycaster>();
            if (Raycaster == null) {
                Raycaster = TargetCamera.gameObject.AddComponent<PhysicsRaycaster>();
            }
            Raycaster.enabled = false;
        }

        public Coroutine Intro() {
            // Returns the transitioner's coroutine so callers can yield until the move, timed by
            // processDuration and shaped by CurveEase, finishes.
            return _cameraTransitioner.TransitionMainTo(CurveEase, processDuration, TargetCamera);
        }

        public Coroutine Outro() {
            // Physics raycasts from the mini game camera stop before the camera moves back.
            Raycaster.enabled = false;
            return _cameraTransitioner.TransitionMainFrom(CurveEase, processDuration, TargetCamera);
        }
    }
}
