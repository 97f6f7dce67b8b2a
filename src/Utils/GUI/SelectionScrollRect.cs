/*
 * Tracks which child of a one-direction ScrollRect is selected by comparing the normalized scroll
 * with the last selection's position. Initialize finds the ScrollRect on this object, subscribes
 * once to its value changes, treats the children as evenly spaced over 0 to 1, and selects index
 * 0. On each scroll, once the distance from the last selection passes _partialVisibilityDelta, the
 * direction is reported once through PartialVisibilityReached. When that distance comes within
 * _selectionThreshold of one item step, the selection moves one index that way and
 * SelectionChanged fires.
 */
using System;
using MideRel.Extensions;
using MideRel.Logs;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Utils.GUI
{
    public class SelectionScrollRect : MonoBehaviour
    {
        private ScrollRect _targetScrollRect;

        /// <summary>
        /// Both values are in normalized scroll units, from 0 to 1.
        /// </summary>
        [SerializeField] private float _partialVisibilityDelta = 0.1f;
        [SerializeField] private float _selectionThreshold = 0.05f;

        private float _lastSelectionScroll;
        private float _selectionNormalizedSize;
        private bool _partialVisibilityNeeded;
        private int _maxIndex;

        public event Action SelectionChanged;
        public event Action<int> PartialVisibilityReached;

        private bool _isInitialized;

        public int SelectedIndex { get; private set; }

        public void Initialize()
        {
            _targetScrollRect = GetComponent<ScrollRect>();

            ValidateTargetScrollRect();

            // Prevents a second subscription when Initialize runs again, for example after the
            // child count changes.
            if (_isInitialized == false)
            {
                _targetScrollRect.onValueChanged.AddListener(OnScrolled);
            }

            _maxIndex = _targetScrollRect.content.childCount - 1;
            // Example: 5 children give _maxIndex 4 and a step of 0.25, so index 2 sits at 0.5.
            _selectionNormalizedSize = 1f / _maxIndex;

            ApplySelection(0);
            _isInitialized = true;
        }

        public void OnDestroy()
        {
            _targetScrollRect.onValueChanged.RemoveListener(OnScrolled);
        }

        private void OnScrolled(Vector2 currentScroll)
        {
            // A scroll that arrives before initialisation has finished runs Initialize, and that
            // event is not processed.
            if (_isInitialized == false)
            {
                Initialize();
                return;
            }

            // Distance from the last selected item's ideal position; its sign gives the direction.
            float scrollDelta = GetCurrentNormalizedScroll() - _lastSelectionScroll;

            float scrollDeltaAbsolute = Mathf.Abs(scrollDelta);
            // Mathf.Sign returns 1 for zero, so a zero delta counts as forward.
            int scrollDirection = (int) Mathf.Sign(scrollDelta);

            if (_partialVisibilityNeeded && scrollDeltaAbsolute > _partialVisibilityDelta)
            {
                PartialVisibilityReached.SafeInvoke(scrollDirection);
                _partialVisibilityNeeded = false;
            }

            // Example: a step of 0.25 and threshold 0.05 move the selection when the distance is
            // between 0.20 and 0.30.
            if (Mathf.Abs(scrollDeltaAbsolute - _selectionNormalizedSize) < _selectionThreshold)
            {
                ChangeSelection(scrollDirection);
            }
        }

        private void ChangeSelection(int direction)
        {
            int newIndex = SelectedIndex + direction;

            // A move past either end keeps the index but re-arms partial visibility, so the next
            // overshoot reports again.
            if (newIndex < 0 || newIndex > _maxIndex || newIndex == SelectedIndex)
            {
                _partialVisibilityNeeded = true;
                return;
            }

            ApplySelection(newIndex);
        }

        private void ApplySelection(int selectionIndex)
        {
            // Re-arms the partial visibility event so that it can fire once after each new
            // selection.
            _partialVisibilityNeeded = true;
            SelectedIndex = selectionIndex;

            // The baseline for later deltas is the new index's ideal position, not the actual
            // scroll value.
            _lastSelectionScroll = SelectedIndex * _selectionNormalizedSize;

            SelectionChanged.SafeInvoke();
        }

        private float GetCurrentNormalizedScroll()
        {
            if (_isInitialized == false)
            {
                return 0;
            }

            float currentNormalizedScroll = 0;
            // Horizontal takes precedence; ValidateTargetScrollRect warns when both axes or
            // neither axis is enabled.
            if (_targetScrollRect.horizontal)
            {
                currentNormalizedScroll = _targetScrollRect.horizontalNormalizedPosition;
            }
            else if (_targetScrollRect.vertical)
            {
                currentNormalizedScroll = _targetScrollRect.verticalNormalizedPosition;
            }

            return currentNormalizedScroll;
        }

        private bool ValidateTargetScrollRect()
        {
            if (_targetScrollRect == null)
            {
                JalsaVio.Log("Unable to find ScrollRect on current item, unable to function properly", LogLevelType.Warn);
                return false;
            }

            // Equal flags mean that both axes, or neither axis, are enabled.
            if (_targetScrollRect.horizontal == _targetScrollRect.vertical)
            {
                JalsaVio.Log(GetType().Name + " does support current ScrollRect setup", LogLevelType.Warn);
                return false;
            }

            return true;
        }
    }
}
