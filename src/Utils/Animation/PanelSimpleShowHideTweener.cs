/*
 * Slides a panel between the anchored positions of two marker rects, either tweened or instantly.
 * AnimateShowHidePanel places the panel at the start position and drives the tweener linearly from
 * 0 to 1. It reshapes that progress through the curve, lerps the panel position, and resolves the
 * returned promise when the tween completes.
 */
using RSG;
using UnityEngine;
using MideRel.JellyTween;
using static MideRel.JellyTween.Base.Easing;
using UnityEngine.Serialization;

namespace BoardKings.Utils.Animation
{
    /// <summary>
    /// Simple componenet to do show and hide animation for a panel
    /// </summary>
    public class PanelSimpleShowHideTweener : MonoBehaviour
    {
        public RectTransform ShownPosition;
        public RectTransform HiddenPosition;
        public RectTransform PanelHolderRect;
        public ValueToTween PanelTweener;
        public AnimationCurve ShowHideCurve;
        public float ShowHideAnimationTime = 0.35f;

        public IPromise AnimateShowHidePanel(bool show)
        {
            Promise tweenPromise = new Promise();
            Vector2 startPosition = show ? HiddenPosition.anchoredPosition : ShownPosition.anchoredPosition;
            Vector2 endPosition = show ? ShownPosition.anchoredPosition : HiddenPosition.anchoredPosition;
            // Snaps to the start first, so the slide always begins from the opposite end whatever
            // position the panel was in.
            PanelHolderRect.anchoredPosition = startPosition;
            PanelTweener.PlayOnStart = true;
            PanelTweener.Play(0, 1, ShowHideAnimationTime, EaseType.linear);
            PanelTweener.OnValueChanged = currentValue =>
            {
                // Vector2.Lerp clamps its factor to 0..1, so curve values outside that range hold
                // the panel at an end position instead of overshooting.
                float curveValue = ShowHideCurve.Evaluate(currentValue);
                PanelHolderRect.anchoredPosition = Vector2.Lerp(startPosition, endPosition, curveValue);
            };
            PanelTweener.OnTweenComplete = () =>
            {
                tweenPromise.Resolve();
            };

            return tweenPromise;
        }

        /// <summary>
        /// Places the panel at the end position directly, with no tween and no promise.
        /// </summary>
        public void SnapToShowHidePosition(bool show)
        {
            Vector2 snappedPosition = show ? ShownPosition.anchoredPosition : HiddenPosition.anchoredPosition;
            PanelHolderRect.anchoredPosition = snappedPosition;
        }

    }
}
