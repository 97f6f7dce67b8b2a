/*
 * Full-screen input panel that turns pointer events into signals. Down, up and click are passed on
 * directly, and a press held past a threshold without dragging becomes a long press. Raycasts into
 * the 3D world on press and on release decide whether a world object was clicked or missed. Drag
 * and pointer up both end long-press eligibility.
 */
using System.Collections;
using BoardKings.GameCamera;
using BoardKings.GUI.Signals;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;

namespace BoardKings.GUI
{
    public class BackPanelView : View, IDragHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        // This is almost like camera's field of view
        // If any other camera has the bigger range, raycast hit system will fail
        private const float MAX_DISTANCE = 10000;

        [Tooltip("Which layer colliders should capture world click events? (There are colliders on the default layer that are not supposed)")]
        [SerializeField]
        private LayerMask _worldRaycastMask;

        /// <summary>
        /// Seconds a press must last, measured with Time.time, before the long-press signal fires.
        /// </summary>
        [SerializeField]
        private float _longPressTimeThreshold = 0.3f;

        [Tooltip("The time in which a click is registered as a click. Any click that is longer then that will not activate a raycast")]
        [SerializeField]
        private float maxClickTime = 1.0f;

        /// <summary>
        /// Set on pointer down and cleared by drag or pointer up; the long-press coroutine polls it
        /// each frame.
        /// </summary>
        private bool _isEligibleForLongPress;
        private float _startTouchTime;
        private Vector2 _startTouchPosition;

        [Inject]
        public BackPanelViewClickSignal BackPanelViewClickSignal { get; set; }

        [Inject]
        public BackPanelViewPointerDownSignal BackPanelViewPointerDownSignal { get; set; }

        [Inject]
        public BackPanelViewPointerUpSignal BackPanelViewPointerUpSignal { get; set; }

        [Inject]
        public BackPanelLongPressSignal BackPanelLongPressSignal { get; set; }

        [Inject]
        public BackPanelWorldObjectClickedSignal BackPanelWorldObjectClickedSignal { get; set; }

        [Inject]
        public BackPanelWorldObjectMissedSignal BackPanelWorldObjectMissedSignal { get; private set; }

        [Inject]
        public IRootCameraController RootCameraController { get; set; }
        
        /// <summary>
        /// Instance id of the transform hit on pointer down, or null when that press hit nothing.
        /// The release must hit the same transform.
        /// </summary>
        private int? _lastHitInstanceId;
        private float _clickTime;

        public void OnPointerDown(PointerEventData eventData)
        {
            BackPanelViewPointerDownSignal.Dispatch();
            _isEligibleForLongPress = true;
            _startTouchTime = Time.time;
            _startTouchPosition = eventData.position;
            // Each press starts its own coroutine, which exits once eligibility is cleared.
            // Releasing or dragging before the threshold therefore produces no long press.
            StartCoroutine(CheckDispatchLongPress());

            HandleWorldObjectClickOnPointerDown(eventData.position);
        }

        private IEnumerator CheckDispatchLongPress()
        {
            while (true)
            {
                if (!_isEligibleForLongPress)
                {
                    yield break;
                }

                // With the 0.3 s threshold, a press at 5.0 s fires on the first frame where
                // Time.time passes 5.3, and the signal carries the original press position.
                if (Time.time - _startTouchTime > _longPressTimeThreshold)
                {
                    BackPanelLongPressSignal.Dispatch(_startTouchPosition);
                    yield break;
                }

                yield return null;
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            _isEligibleForLongPress = false;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            BackPanelViewPointerUpSignal.Dispatch();
            _isEligibleForLongPress = false;

            HandleWorldObjectClickOnPointerUp(eventData.position);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            BackPanelViewClickSignal.Dispatch(eventData.position);
        }

        private void HandleWorldObjectClickOnPointerDown(Vector2 position)
        {
            RaycastHit hit;
            if (RayCast(position, out hit))
            {
                _lastHitInstanceId = hit.transform.GetInstanceID();
                _clickTime = Time.time;
            }
            else
            {
                _lastHitInstanceId = null;
            }
        }

        private void HandleWorldObjectClickOnPointerUp(Vector2 position)
        {
            var isClickOnWorld = false;

            RaycastHit hit;
            if (RayCast(position, out hit))
            {
                var t = hit.transform;
                var instanceId = t.GetInstanceID();
                // A world click needs a hit on pressing, the same transform hit on release, and a
                // release before _clickTime plus maxClickTime. For example, a press at 2.0 s and a
                // release on the same object at 2.6 s, with maxClickTime 1.0, dispatches the
                // click.
                if (_lastHitInstanceId.HasValue 
                    && instanceId == _lastHitInstanceId.Value
                    && Time.time < _clickTime + maxClickTime)
                {
                    BackPanelWorldObjectClickedSignal.Dispatch(hit);
                    isClickOnWorld = true;
                }
            }

            // Missed fires only for short presses that were not world clicks. A release at 3.5 s
            // after a press at 2.0 s sends neither signal.
            var hasDispatchMissedSignal = !isClickOnWorld && (Time.time - _startTouchTime) < maxClickTime;
            if (hasDispatchMissedSignal)
            {
                BackPanelWorldObjectMissedSignal.Dispatch();
            }

            // Cleared so the next release cannot match a hit from an earlier press.
            _lastHitInstanceId = null;
        }

        private bool RayCast(Vector2 position, out RaycastHit hit)
        {
            var ray = RootCameraController.MainCamera.ScreenPointToRay(position);
            // Only colliders on layers in _worldRaycastMask, within MAX_DISTANCE along the main
            // camera's ray, count as hits.
            return Physics.Raycast(ray, out hit, MAX_DISTANCE, _worldRaycastMask);
        }
    }
}
