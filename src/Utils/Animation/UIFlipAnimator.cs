/*
 * Flips a UI object like a card. It tweens the local X scale to zero, swaps which face is active,
 * then tweens to the mirrored scale. Flip sets the starting faces, chains two ScaleXTo steps on
 * one shared tweener, and resolves its promise when the second half ends. A dictionary marks
 * objects that are mid-flip: a repeated Flip on such an object returns an already resolved
 * promise, and SnapToSide ignores it. SnapToSide sets the scale sign and faces for a direction
 * without animating.
 */
using System.Collections.Generic;
using RSG;
using UnityEngine;
using MideRel.JellyTween;
using static MideRel.JellyTween.Base.Easing;
using UnityEngine.Serialization;

namespace BoardKings.Utils.Animation
{
    public class UIFlipAnimator : MonoBehaviour
    {
        public enum FlipDirection
        {
            FrontToBack,
            BackToFront
        }

        public ValueToTween FlipTweener;
        public AnimationCurve FlipEasingCurve;
        public float FlipAnimationTime = 0.5f;

        /// <summary>
        /// Holds each object that is mid-flip; its entry is removed after the second scale step,
        /// just before the flip promise resolves.
        /// </summary>
        private Dictionary<GameObject, Promise> _gameObjectsCurrentlyFlipping = new Dictionary<GameObject, Promise>();

        public IPromise Flip(GameObject objectToFlip, GameObject frontFaceContent, GameObject backFaceContent, FlipDirection flipDirection)
        {
            Promise flipPromise = null;
            if (_gameObjectsCurrentlyFlipping.ContainsKey(objectToFlip))
            {  
                // An ignored request still resolves, so callers chained on the result continue at
                // once without a second flip.
                flipPromise = new Promise();
                flipPromise.Resolve();
                return flipPromise;
            }

            // Turns the back content half a turn about Y to offset the mirroring from the negative
            // X scale in the second half.
            backFaceContent.transform.rotation = Quaternion.Euler(0, -180, 0);
            Transform objectTransform = objectToFlip.transform;
            float fromXScale = objectTransform.transform.localScale.x;
            // The target is the current scale negated: starting at 1 the object goes 1 to 0, then
            // 0 to -1; a later flip goes -1 to 0, then 0 to 1.
            float toXScale = -objectTransform.transform.localScale.x;
            // In the half of the animation that is closer to the camera we need to have the front facing only, for the other 
            // half we need to have the back facing content only.
            InitFaces(frontFaceContent, backFaceContent, flipDirection);
            flipPromise = new Promise();
            ScaleXTo(objectTransform, fromXScale, 0).Then(() =>
            {
                // Faces swap at the midpoint, where X scale is zero and neither face is visible.
                SwitchContent(frontFaceContent, backFaceContent, flipDirection);
                return ScaleXTo(objectTransform, 0, toXScale);
            })
            .Finally(() => { _gameObjectsCurrentlyFlipping.Remove(objectToFlip); })
            .Then(() => flipPromise.Resolve());

            // Registered once the chain is built; the Finally step removes it after the second
            // half resolves.
            _gameObjectsCurrentlyFlipping.Add(objectToFlip, flipPromise);
            return flipPromise;
        }

        public void SnapToSide(GameObject objectToFlip, GameObject frontFaceContent, GameObject backFaceContent, FlipDirection flipDirection)
        {
            if (_gameObjectsCurrentlyFlipping.ContainsKey(objectToFlip))
            {
                return;
            }
            Transform objectTransform = objectToFlip.transform;
            // Keeps the scale's magnitude but sets its sign: positive for FrontToBack, negative
            // for BackToFront. For example, -2 becomes 2 for FrontToBack.
            objectTransform.localScale = new Vector3(GetXScaleByDirection(objectTransform, flipDirection), objectTransform.localScale.y, objectTransform.localScale.z);
            InitFaces(frontFaceContent, backFaceContent, flipDirection);
        }

        private float GetXScaleByDirection(Transform objectTransform, FlipDirection flipDirection)
        {
            float absXScale = Mathf.Abs(objectTransform.localScale.x);
            return flipDirection == FlipDirection.FrontToBack ? absXScale : -absXScale;
        }

        /// <summary>
        /// Runs one half of a flip on the shared FlipTweener and returns a promise that resolves
        /// when that tween completes.
        /// </summary>
        private Promise ScaleXTo(Transform objectTransform, float fromXScale, float toXScale)
        {
            Promise scalePromise = new Promise();
            Vector3 startScale = new Vector3(fromXScale, objectTransform.localScale.y, objectTransform.localScale.z);
            Vector3 endScale = new Vector3(toXScale, objectTransform.localScale.y, objectTransform.localScale.z);
            objectTransform.localScale = startScale;
            // Uses the shared tweener, so a flip still running on another object is first
            // completed at once; its callbacks would be replaced otherwise.
            while (FlipTweener.IsRunning)
            {
                FlipTweener.Stop(true);
            }
            FlipTweener.Play(0, 1, FlipAnimationTime, EaseType.linear);
            FlipTweener.OnValueChanged = currentValue =>
            {
                float curveValue = FlipEasingCurve.Evaluate(currentValue);
                objectTransform.localScale = Vector2.Lerp(startScale, endScale, curveValue);
            };
            FlipTweener.OnTweenComplete = () =>
            {
                // Sets the exact end scale on completion, in case the last value callback did not
                // land on it.
                objectTransform.localScale = endScale;
                scalePromise.Resolve();
            };
            return scalePromise;
        }

        private void InitFaces(GameObject frontFaceContent, GameObject backFaceContent, FlipDirection flipDirection)
        {
            // The back face is shown first only for BackToFront.
            ShowHideFaces(frontFaceContent, backFaceContent, flipDirection == FlipDirection.BackToFront);
        }

        private void SwitchContent(GameObject frontFaceContent, GameObject backFaceContent, FlipDirection flipDirection)
        {
            // The midpoint swap is the reverse: FrontToBack ends with the back face showing.
            ShowHideFaces(frontFaceContent, backFaceContent, flipDirection == FlipDirection.FrontToBack);
        }

        private void ShowHideFaces(GameObject frontFaceContent, GameObject backFaceContent, bool showBackFace)
        {
            if (showBackFace)
            {
                GameObjectUtils.SafeSetActive(frontFaceContent, false);
                GameObjectUtils.SafeSetActive(backFaceContent, true);
            }
            else
            {
                GameObjectUtils.SafeSetActive(frontFaceContent, true);
                GameObjectUtils.SafeSetActive(backFaceContent, false);
            }
        }

    }
}
