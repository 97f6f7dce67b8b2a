/*
 * Keeps a scroll rect settled on one of its content's children. Ending a drag picks the child
 * nearest the current normalized position and eases there, while callers can jump or ease to any
 * index. Indices map evenly onto the 0 to 1 normalized range, inverted for vertical lists. Every
 * drag start, jump or focus first stops the running snap coroutine, so only one ease moves the
 * content at a time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BoardKings.Utils.GUI
{
    /// <summary>
    /// Scroll rect whose content children are elements it snaps to: after a drag it eases to the
    /// nearest element, and it can be told to focus an element, at once or over time.
    /// </summary>
    public class SnappingScrollRect : ScrollRect
    {
        [SerializeField] private float _snapDuration = 0.3f;

        /// <summary>
        /// Handle of the running SnapRoutine, kept so StopSnapping can cancel it; null when no snap
        /// runs.
        /// </summary>
        private Coroutine _snapCoroutine;

        public bool IsSnapping { get; private set; }
        public bool IsDragging { get; private set; }
        /// <summary>
        /// Always clamped when set; it is the target of the current or last snap, not where the
        /// content sits during a drag.
        /// </summary>
        public int FocusedElementIndex { get; private set; }

        private int ElementCount
        {
            // Inactive children count too; with no content there are no elements.
            get { return content != null ? content.childCount : 0; }
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            // Cancels any running ease so it does not fight the finger.
            StopSnapping();
            IsDragging = true;
            base.OnBeginDrag(eventData);
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
            IsDragging = false;
            // Example: 5 elements at horizontal position 0.6 gives 0.6 × 4 = 2.4, so element 2,
            // eased over _snapDuration.
            FocusElement(GetNearestElementIndex(), _snapDuration, 0f);
        }

        public void ImmediatelySnapToElement(int elementIndex)
        {
            StopSnapping();
            FocusedElementIndex = ClampIndex(elementIndex);
            // Clears inertia so leftover momentum does not carry the content off the element.
            StopMovement();
            SetScrollPosition(GetElementScrollPosition(FocusedElementIndex));
        }

        public void FocusElement(int elementIndex, float duration, float delay)
        {
            StopSnapping();
            FocusedElementIndex = ClampIndex(elementIndex);
            _snapCoroutine = StartCoroutine(SnapRoutine(GetElementScrollPosition(FocusedElementIndex), duration, delay));
        }

        /// <summary>
        /// After the last element it goes back to the first.
        /// </summary>
        public void FocusNextElement()
        {
            // Example: 3 elements with element 2 focused gives 0.
            int next = FocusedElementIndex + 1 < ElementCount ? FocusedElementIndex + 1 : 0;
            FocusElement(next, _snapDuration, 0f);
        }

        private IEnumerator SnapRoutine(float target, float duration, float delay)
        {
            IsSnapping = true;
            if (delay > 0f)
            {
                yield return new WaitForSeconds(delay);
            }

            // Done after the delay, so the ease starts from wherever the content is at that
            // moment.
            StopMovement();
            float start = GetScrollPosition();
            // A duration of zero or less skips the loop and sets the target at once; SmoothStep
            // eases in and out.
            for (float time = 0f; time < duration; time += Time.deltaTime)
            {
                SetScrollPosition(Mathf.Lerp(start, target, Mathf.SmoothStep(0f, 1f, time / duration)));
                yield return null;
            }
            // The last frame's time / duration can fall short of 1, so the exact target is set
            // here.
            SetScrollPosition(target);
            IsSnapping = false;
            _snapCoroutine = null;
        }

        private void StopSnapping()
        {
            if (_snapCoroutine != null)
            {
                StopCoroutine(_snapCoroutine);
                _snapCoroutine = null;
            }
            IsSnapping = false;
        }

        private int GetNearestElementIndex()
        {
            if (ElementCount <= 1)
            {
                return 0;
            }
            // Vertical position 1 is the top, so it is inverted to make index 0 the top element.
            float progress = vertical ? 1f - GetScrollPosition() : GetScrollPosition();
            return ClampIndex(Mathf.RoundToInt(progress * (ElementCount - 1)));
        }

        /// <summary>
        /// Elements are spread evenly over the normalized range; vertical lists start at the top (1).
        /// </summary>
        private float GetElementScrollPosition(int elementIndex)
        {
            // Example: 3 elements map to 0, 0.5 and 1; vertically to 1, 0.5 and 0.
            float progress = ElementCount <= 1 ? 0f : (float)elementIndex / (ElementCount - 1);
            return vertical ? 1f - progress : progress;
        }

        private float GetScrollPosition()
        {
            return vertical ? verticalNormalizedPosition : horizontalNormalizedPosition;
        }

        private void SetScrollPosition(float position)
        {
            if (vertical)
            {
                verticalNormalizedPosition = position;
            }
            else
            {
                horizontalNormalizedPosition = position;
            }
        }

        private int ClampIndex(int elementIndex)
        {
            // With no elements the range is 0 to 0, so index 0.
            return Mathf.Clamp(elementIndex, 0, Mathf.Max(0, ElementCount - 1));
        }
    }
}
