/*
 * Snaps a horizontal ScrollRect so that a list item lines up with a reference point after the user
 * drags. OnStartDrag cancels a pending velocity wait and turns inertia on. OnEndDrag starts a
 * coroutine that clamps the content each frame and waits until horizontal speed falls below
 * _velocitySnapCap. It then turns inertia off and snaps to the item nearest _snappingCenter. A
 * snap eases the content's anchored x to the negated item x, over a duration scaled by distance,
 * and dispatches deactivate, changed and activate signals when the index changes. Initialize must
 * supply the item list before any positioning call.
 */
using System.Collections;
using System.Collections.Generic;
using BoardKings.Utils.Animation;
using MideRel.Utils;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Utils.GUI
{
    public class ScrollSnapper : MonoBehaviour
    {
        [SerializeField] private AnimationCurve _easeInCurve;
        [SerializeField] private RectTransform _contentHolder;
        [SerializeField] private Transform _snappingCenter;
        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private float _velocitySnapCap;
        [SerializeField] private float _snapRelativeDurationMin;
        [SerializeField] private float _snapRelativeDurationMax;
        [SerializeField] private bool _useProvidedMaxOutOfBounds;
        [SerializeField] private float _maxOutOfBounds;

        /// <summary>
        /// Written by SnapToItemIndex and consumed by ApplySnap, which then copies it into
        /// _currentIndex.
        /// </summary>
        private int _targetItemIndex;
        private float _currentVelocity;
        private int _currentIndex;
        private Coroutine _animationCoroutine;
        private Coroutine _velocityCoroutine;
        private List<ISnappingListItem> _scrollItems;
        private bool _currentlyEvaluatingVelocity;

        public Transform SnappingCenter
        {
            get { return _snappingCenter; }
        }

        public bool IsScrollActive
        {
            get { return _scrollRect.enabled; }
        }

        /// <summary>
        /// ItemChanged and RequestItemDeActivate fire before the move starts; RequestItemActivate
        /// fires after the move has started, or after an immediate jump.
        /// </summary>
        public readonly Signal<int> ItemChanged = new Signal<int>();
        public readonly Signal<int> RequestItemActivate = new Signal<int>();
        public readonly Signal<int> RequestItemDeActivate = new Signal<int>();

        public void Initialize(List<ISnappingListItem> scrolledItems)
        {
            _scrollItems = scrolledItems;
        }

        public void SetScrollActiveState(bool isEnabled)
        {
            _scrollRect.enabled = isEnabled;
        }

        public void ApplyContentPositionToIndex(int currentActiveIndex)
        {
            _currentIndex = currentActiveIndex;
            // Runs on the helper object, and positions the content only after two more frames have
            // ended.
            JellyMonoHelper.HelperGameObject.StartCoroutine(DelayedSetContentPosition());
        }

        private IEnumerator DelayedSetContentPosition()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            SetContentPosition(_currentIndex);
        }

        private int GetClosetItemId()
        {
            // Null until the first item seeds it with that item's horizontal world distance to the
            // centre.
            float? currentMin = null;
            int itemForMinimum = 0;

            foreach (ISnappingListItem item in _scrollItems)
            {
                float distance = Mathf.Abs(_snappingCenter.transform.position.x - item.transform.position.x);

                // For the first item only the distance is stored; itemForMinimum keeps its
                // starting 0 rather than that item's ItemIndex.
                if (currentMin.HasValue == false)
                {
                    currentMin = distance;
                }
                else
                {
                    // Only a strictly smaller stored minimum skips an item, so with equal
                    // distances the later item wins.
                    if (currentMin.Value < distance)
                        continue;

                    currentMin = distance;
                    itemForMinimum = item.ItemIndex;
                }
            }

            return itemForMinimum;
        }

        private void SetContentPosition(int id)
        {
            _contentHolder.anchoredPosition = GetItemPosition(id);
        }

        private Vector2 GetItemPosition(int id)
        {
            // The id is used as a list position; an item without a RectTransform gives
            // Vector2.zero.
            RectTransform itemRect = _scrollItems[id].transform.GetComponent<RectTransform>();
            if (itemRect == null)
                return Vector2.zero;

            // Example: an item at anchored x 600 gives content x -600, moving that item to where
            // content x 0 was.
            float itemPosition = -itemRect.anchoredPosition.x;

            return new Vector2(
                itemPosition,
                _contentHolder.anchoredPosition.y);
        }

        public void SnapToItemIndex(int itemIndex, bool immediate = false)
        {
            _targetItemIndex = itemIndex;

            // With the same index no signals are sent and the content is only re-centred.
            if (_currentIndex != _targetItemIndex)
            {
                RequestItemDeActivate.Dispatch(_currentIndex);
                ItemChanged.Dispatch(itemIndex);
            }

            ApplySnap(immediate);
        }

        public void ForceItemToCenter(int itemIndex)
        {
            _contentHolder.anchoredPosition = GetItemPosition(itemIndex);
        }

        private void ApplySnap(bool immediate = false)
        {
            Vector2 from = _contentHolder.anchoredPosition;
            Vector2 to = GetItemPosition(_targetItemIndex);

            // Example: a 540-pixel move on a 1080-pixel-wide screen gives 1.0 and so the max
            // duration; Lerp clamps, so longer moves also use the max.
            float distanceRelativeToScreen = Mathf.Abs(from.x - to.x) / (Screen.width / 2f);

            float animationDuration = Mathf.Lerp(
                _snapRelativeDurationMin,
                _snapRelativeDurationMax,
                distanceRelativeToScreen);

            // Stops a running snap so that two animations never drive the content at once.
            if (_animationCoroutine != null)
            {
                StopCoroutine(_animationCoroutine);
                _animationCoroutine = null;
            }

            if (immediate)
            {
                _contentHolder.anchoredPosition = to;
            }
            else
            {
                _animationCoroutine = StartCoroutine(BKAnimationUtils.AnimateValue(
                    animationDuration,
                    (float val, bool isDone) =>
                    {
                        float curveEvaluation = _easeInCurve.Evaluate(val);

                        // LerpUnclamped lets curve values outside 0 to 1 overshoot or undershoot
                        // the target.
                        _contentHolder.anchoredPosition = Vector2.LerpUnclamped(
                            from,
                            to,
                            curveEvaluation);
                    }));
            }

            if (_currentIndex != _targetItemIndex)
                RequestItemActivate.Dispatch(_targetItemIndex);

            // Updated only after the activate check, so that check still compares against the old
            // index.
            _currentIndex = _targetItemIndex;
        }

        private IEnumerator AwaitLowVelocityThreshold()
        {
            _currentlyEvaluatingVelocity = true;
            bool waitForLowVelosity = true;

            while (waitForLowVelosity)
            {
                CheckForBounds();

                _currentVelocity = Mathf.Abs(_scrollRect.velocity.x);

                if (_currentVelocity < _velocitySnapCap)
                {
                    waitForLowVelosity = false;
                    // Inertia off halts the ScrollRect's remaining motion so it does not fight the
                    // snap.
                    _scrollRect.inertia = false;
                }

                yield return null;
            }

            // Runs one frame after the speed check passes, since the loop yields before testing
            // again.
            SnapToItemIndex(GetClosetItemId());
            _currentlyEvaluatingVelocity = false;
        }

        public void CheckForBounds()
        {
            float maxOutOfBounds = _maxOutOfBounds;
            if (_useProvidedMaxOutOfBounds == false)
            {
                // Without the serialized bound, content may overshoot by half the screen width on
                // either side.
                maxOutOfBounds = Screen.width / 2f;
            }

            Vector2 currentAnchors = _contentHolder.anchoredPosition;

            // Example: content width 2000 and bound 540 allow x from -2540 to 540; outside that,
            // inertia is switched off and x is clamped.
            if (currentAnchors.x > maxOutOfBounds ||
                currentAnchors.x < -_contentHolder.rect.width - maxOutOfBounds)
            {
                _scrollRect.inertia = false;
            }

            currentAnchors.x = Mathf.Clamp(
                currentAnchors.x,
                -_contentHolder.rect.width - maxOutOfBounds,
                maxOutOfBounds);

            _contentHolder.anchoredPosition = currentAnchors;
        }

        public void OnStartDrag()
        {
            // Only a velocity wait is stopped here; a snap animation already running keeps going.
            if (_currentlyEvaluatingVelocity && _velocityCoroutine != null)
            {
                StopCoroutine(_velocityCoroutine);
                _velocityCoroutine = null;
                _currentlyEvaluatingVelocity = false;
            }

            _scrollRect.inertia = true;
        }

        public void OnEndDrag()
        {
            _velocityCoroutine = StartCoroutine(AwaitLowVelocityThreshold());
        }
    }
}
