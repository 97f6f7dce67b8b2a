/*
 * Holds the scene's three cameras and moves the main camera between views. OnEnable falls back to
 * the first child camera when none is assigned, publishes it as the static MainGameCamera, and
 * remembers its parent so ResetCameraParent can restore it after ReparentCamera. Transitions run
 * as coroutines on this object; each eases position, rotation and field of view from the camera's
 * values at start towards a target. TransitionMainFrom first snaps the main camera onto another
 * camera's view, then eases it back to where it was.
 */
using System.Collections;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.GameCamera
{
    /// <summary>
    /// The scene's camera rig: the main game camera, the 3D effects camera and the UI camera, and the
    /// transitions of the main camera to and from other cameras.
    /// </summary>
    public class RootCamera : View, IRootCameraController
    {
        [SerializeField] private Camera _mainCamera;
        [SerializeField] private Camera _camera3DEffects;
        [SerializeField] private Camera _mainUICamera;
        [SerializeField] private float _defaultEffectDistance = 10f;
        [SerializeField] private float _maxCameraNoScaleRatio = 9f / 16f;

        private Transform _originalParent;

        public static Camera MainGameCamera { get; private set; }

        public Camera MainCamera { get { return _mainCamera; } }
        public Camera Camera3DEffects { get { return _camera3DEffects; } }
        public Camera MainUICamera { get { return _mainUICamera; } }
        public float DefaultEffectDistance { get { return _defaultEffectDistance; } }
        public float MaxCameraNoScaleRatio { get { return _maxCameraNoScaleRatio; } }

        private void OnEnable()
        {
            if (_mainCamera == null)
            {
                _mainCamera = GetComponentInChildren<Camera>();
            }
            // Assigned even when no camera was found, so the static can become null. Whichever rig
            // was enabled last sets it.
            MainGameCamera = _mainCamera;
            if (_mainCamera != null)
            {
                _originalParent = _mainCamera.transform.parent;
            }
        }

        /// <summary>
        /// Maps a UI element to a world point at the given distance in front of the main camera.
        /// Its screen point comes from the UI camera, or, when there is no UI camera, from the
        /// element's world position taken as screen coordinates.
        /// </summary>
        public Vector3 GetCanvasWorldPosition(RectTransform canvasPosition, float distanceFromMainCamera)
        {
            Vector3 screenPoint = _mainUICamera != null
                ? _mainUICamera.WorldToScreenPoint(canvasPosition.position)
                : canvasPosition.position;
            return _mainCamera.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, distanceFromMainCamera));
        }

        public float GetCameraAspectRatio()
        {
            return _mainCamera.aspect;
        }

        public void ReparentCamera(Transform newParent)
        {
            // worldPositionStays is true, so the camera keeps its world pose and only its local
            // values change.
            _mainCamera.transform.SetParent(newParent, true);
        }

        public void ResetCameraParent()
        {
            if (_mainCamera != null)
            {
                _mainCamera.transform.SetParent(_originalParent, true);
            }
        }

        public Coroutine Transition(AnimationCurve CurveEase, float processDuration, Camera fromCamera, Camera targetCamera)
        {
            // The target camera's position, rotation and field of view are read once here, so
            // moving that camera later does not change where this transition ends.
            return StartCoroutine(TransitionRoutine(CurveEase, processDuration, fromCamera,
                targetCamera.transform.position, targetCamera.transform.rotation, targetCamera.fieldOfView));
        }

        public Coroutine TransitionMainTo(AnimationCurve CurveEase, float processDuration, Camera toCamera)
        {
            return Transition(CurveEase, processDuration, _mainCamera, toCamera);
        }

        /// <summary>
        /// The main camera jumps to the other camera's view and moves back to where it was.
        /// </summary>
        public Coroutine TransitionMainFrom(AnimationCurve CurveEase, float processDuration, Camera fromCamera)
        {
            Transform mainTransform = _mainCamera.transform;
            Vector3 position = mainTransform.position;
            Quaternion rotation = mainTransform.rotation;
            float fieldOfView = _mainCamera.fieldOfView;
            // The snap happens before the coroutine starts, so TransitionRoutine reads the other
            // camera's view as its start values.
            mainTransform.position = fromCamera.transform.position;
            mainTransform.rotation = fromCamera.transform.rotation;
            _mainCamera.fieldOfView = fromCamera.fieldOfView;
            return StartCoroutine(TransitionRoutine(CurveEase, processDuration, _mainCamera, position, rotation, fieldOfView));
        }

        private IEnumerator TransitionRoutine(AnimationCurve curve, float duration, Camera movedCamera,
            Vector3 targetPosition, Quaternion targetRotation, float targetFieldOfView)
        {
            Transform movedTransform = movedCamera.transform;
            Vector3 startPosition = movedTransform.position;
            Quaternion startRotation = movedTransform.rotation;
            float startFieldOfView = movedCamera.fieldOfView;
            float elapsed = 0f;
            // With a duration of zero or less, the loop is skipped and the camera is set to the
            // target at once, inside the StartCoroutine call.
            while (elapsed < duration)
            {
                elapsed += Time.deltaTime;
                // Progress is clamped but the eased value is not, so a curve that leaves 0..1
                // overshoots the target. For example, a 0.5 s duration with 0.25 s elapsed gives
                // progress 0.5.
                float progress = Mathf.Clamp01(elapsed / duration);
                float eased = curve != null ? curve.Evaluate(progress) : progress;
                movedTransform.position = Vector3.LerpUnclamped(startPosition, targetPosition, eased);
                movedTransform.rotation = Quaternion.SlerpUnclamped(startRotation, targetRotation, eased);
                movedCamera.fieldOfView = Mathf.LerpUnclamped(startFieldOfView, targetFieldOfView, eased);
                yield return null;
            }
            // Sets the exact target after the loop, since the last frame's eased value need not
            // equal 1.
            movedTransform.position = targetPosition;
            movedTransform.rotation = targetRotation;
            movedCamera.fieldOfView = targetFieldOfView;
        }
    }
}
