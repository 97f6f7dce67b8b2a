/*
 * Animates its own transform toward a world-space position and rotation over a duration shaped by
 * an AnimationCurve. It returns an RSG promise that resolves when the tween finishes. Only one
 * tween runs at a time: starting another, or calling ResetToParent, stops the running coroutine
 * and rejects its promise with an "Animation aborted" exception.
 */
using strange.extensions.promise.api;
using BoardKings.Utils.RSGPromiseExtensions;
using UnityEngine;
using Debug = UnityEngine.Debug;
using PromiseState = RSG.PromiseState;

namespace BoardKings.VideoReward
{
    public class CardTweener : MonoBehaviour
    {
        RSG.Promise _currentPromise;
        Coroutine _currentCoroutine;

        #region PUBLIC

        public RSG.IPromise TweenTo(Vector3 targetPosition, Quaternion targetRotation, AnimationCurve curve, float duration)
        {
            TryAbortCurrentAnimation();
            _currentPromise = new RSG.Promise();
            _currentCoroutine = StartCoroutine(TweenToCoroutine(targetPosition, targetRotation, curve, duration));
            return _currentPromise;
        }

        public void ResetToParent()
        {
            TryAbortCurrentAnimation();
            var cachedTransform = transform;
            cachedTransform.localPosition = Vector3.zero;
            cachedTransform.localRotation = Quaternion.identity;
        }

        #endregion
        #region PRIVATE

        private void TryAbortCurrentAnimation()
        {
            if (_currentCoroutine != null)
            {
                StopCoroutine(_currentCoroutine);
                _currentCoroutine = null;
            }

            if (_currentPromise != null)
            {
                _currentPromise.RejectWithGenericException("Animation aborted");
                _currentPromise = null;
            }
        }

        private System.Collections.IEnumerator TweenToCoroutine(Vector3 targetPosition, Quaternion targetRotation, AnimationCurve curve, float duration)
        {
            float startTime = Time.time;
            float elapsed = 0;

            float tweenProgress = 0;

            var cachedTransform = transform;
            Vector3 initialPosition = cachedTransform.position;
            Quaternion initialRotation = cachedTransform.rotation;

            do
            {
                elapsed = Time.time - startTime;
                // Progress is clamped to 1, so the final frame lands exactly on curve.Evaluate(1);
                // for example, 0.25 s into a 0.5 s tween gives 0.5. Unity's Lerp calls also clamp
                // their factor, so curve values outside 0 to 1 stop at the endpoints.
                tweenProgress = Mathf.Min(elapsed / duration, 1);

                float easingProgress = curve.Evaluate(tweenProgress);

                cachedTransform.position = Vector3.Lerp(initialPosition, targetPosition, easingProgress);
                cachedTransform.rotation = Quaternion.Lerp(initialRotation, targetRotation, easingProgress);

                if (elapsed < duration)
                {
                    yield return null;
                }
            } while (elapsed < duration);

            // The field is cleared before resolving, so later abort calls do not try to reject a
            // promise that has already settled.
            var promise = _currentPromise;
            _currentPromise = null;
            promise.Resolve();
        }

        #endregion
    }
}
