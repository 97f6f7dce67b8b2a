/*
 * A pooled track piece that exposes front and rear connection pivots so TrainTrack can chain
 * pieces end to end. It scales separate front and rear tween pivots in or out over a serialized
 * duration and resolves a promise when each tween ends. Placement moves the whole segment so that
 * a chosen pivot lands on a world point, keeping the current rotation.
 */
using System.Collections;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using UnityEngine;

namespace BoardKings.TrainSystem.Tracks
{
    public class TrainTrackSegment : MonoBehaviour, IFastPoolItem
    {
        [SerializeField] private Transform _frontConnectionPivot = null;
        [SerializeField] private Transform _rearConnectionPivot = null;
        [SerializeField] private Transform _scaleTweenPivotFront = null;
        [SerializeField] private Transform _scaleTweenPivotRear = null;
        [SerializeField] private float _scaleTweenDuration = 0.3f;

        private Transform _cachedTransform = null;

        protected Transform CachedTransform
        {
            get
            {
                if (_cachedTransform == null)
                {
                    _cachedTransform = transform;
                }

                return _cachedTransform;
            }
        }

        public Vector3 WorldPosition
        {
            get
            {
                return CachedTransform.position;
            }
            set
            {
                CachedTransform.position = value;
            }
        }

        public Vector3 RearConnectionPivotWorldPosition
        {
            get
            {
                return _rearConnectionPivot.position;
            }
        }

        public Vector3 FrontConnectionPivotWorldPosition
        {
            get
            {
                return _frontConnectionPivot.position;
            }
        }

        /// <summary>
        /// Each scale method starts its own coroutine on this object and returns its promise at
        /// once: ScaleIn runs from 0 to 1 and ScaleOut from 1 to 0 on the named pivot.
        /// </summary>
        public IPromise ScaleInFromRear()
        {
            Promise promise = new Promise();
            
            StartCoroutine(ScaleTween(_scaleTweenPivotRear, 0f, 1f, _scaleTweenDuration, promise));
            
            return promise;
        }
        
        public IPromise ScaleOutFromRear()
        {
            Promise promise = new Promise();
            
            StartCoroutine(ScaleTween(_scaleTweenPivotRear, 1f, 0f, _scaleTweenDuration, promise));
            
            return promise;
        }
        
        public IPromise ScaleInFromFront()
        {
            Promise promise = new Promise();
            
            StartCoroutine(ScaleTween(_scaleTweenPivotFront, 0f, 1f, _scaleTweenDuration, promise));
            
            return promise;
        }
        
        public IPromise ScaleOutFromFront()
        {
            Promise promise = new Promise();
            
            StartCoroutine(ScaleTween(_scaleTweenPivotFront, 1f, 0f, _scaleTweenDuration, promise));
            
            return promise;
        }

        public void PlaceByFrontConnectionPivotAt(Vector3 worldPosition)
        {
            // The pivot's offset is measured in world space, so it reflects the current rotation
            // and scale; for example, a front pivot at (0,0,2) targeted at (0,0,10) puts the
            // centre at (0,0,8).
            Vector3 frontPivotRelativeToCenter = _frontConnectionPivot.position - CachedTransform.position;
            
            CachedTransform.position = worldPosition - frontPivotRelativeToCenter;
        }

        public void PlaceByRearConnectionPivotAt(Vector3 worldPosition)
        {
            Vector3 rearPivotRelativeToCenter = _rearConnectionPivot.position - CachedTransform.position;
            
            // The offset is subtracted, as in the front-pivot method: with the rear pivot at
            // (0,0,-2) and a target of (0,0,10) the centre moves to (0,0,12), so the rear pivot
            // lands on the target.
            CachedTransform.position = worldPosition - rearPivotRelativeToCenter;
        }

        private IEnumerator ScaleTween(Transform tweened, float sourceScale, float targetScale, float duration,
                                       IPromise endPromise)
        {
            Vector3 normalizedScale = Vector3.one;
            // A zero or negative duration jumps straight to the target and resolves the promise
            // inside StartCoroutine, before the Scale method has returned it.
            if (duration <= 0f)
            {
                tweened.localScale = targetScale * normalizedScale;
                endPromise.Dispatch();
                yield break;
            }
            
            // Time.time is scaled game time, so the tween slows or pauses along with
            // Time.timeScale.
            float startTime = Time.time;
            float elapsed = 0f;
            float animationProgress = 0f;

            do
            {
                elapsed = Time.time - startTime;
                // Progress is clamped at 1; with a 0.3 s duration, a frame 0.1 s in is one third
                // of the way, and any frame at or past 0.3 s sets exactly the target.
                animationProgress = Mathf.Min(1f, elapsed / duration);

                tweened.localScale = Vector3.Lerp(sourceScale * normalizedScale, targetScale * normalizedScale, animationProgress);
                yield return null;
            } while (elapsed < duration);

            // Elapsed time is checked after yielding, so the promise resolves one frame after the
            // target scale is applied.
            endPromise.Dispatch();
        }

        #region IFastPoolItem implementation

        /// <summary>
        /// Resets both tween pivots to full scale so that a segment pooled after scaling out to
        /// zero comes back visible when this runs.
        /// </summary>
        public void OnFastInstantiate()
        {
            _scaleTweenPivotFront.localScale = Vector3.one;
            _scaleTweenPivotRear.localScale = Vector3.one;
        }

        public void OnFastDestroy()
        {
        }

        #endregion
    }
}
