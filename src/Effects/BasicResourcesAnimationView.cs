/*
 * Flies pooled tokens from a world point to the spot where this view appears on screen, then
 * pulses the view and resolves the caller's promise. Each StartAnimate request spawns up to 30
 * tokens, at once or staggered, and every token runs its own coroutine that moves, scales and
 * spins it along editor curves while re-aiming each frame. Requests made while inactive are queued
 * and replayed on enable; disabling returns in-flight tokens to the pool and resolves every
 * pending promise. Initialize must run before the first animation, since spawning uses the pool it
 * sets up.
 */
using System.Collections;
using System.Collections.Generic;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.Utils;
using MideRel.Extensions;
using RSG;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Effects
{
    public class BasicResourcesAnimationView : strange.extensions.mediation.impl.View
    {
        /// <summary>
        /// Depth in front of the main camera at which the destination point is placed.
        /// </summary>
        private const float         DISTANCE_FROM_CAMERA        = 5f;
        private const int           MAX_ANIMATED_OBJECTS_COUNT  = 30;
        /// <summary>
        /// Added to the depth of the target computed once per token; the one-unit gap between it
        /// and the per-frame target gives the direction used for the token's facing.
        /// </summary>
        private const float         TARGET_POSITION_FORWARD_OFFSET = 1f;

        [SerializeField] protected AnimationResourceControl _animatedPrefab;

        [SerializeField] private ResourceType _targetResource;

        /// <summary>
        /// Fraction of the duration that may be cut at random per token; e.g. 3 s with 0.5 gives
        /// 1.5 to 3 s.
        /// </summary>
        [Range(0, 1)]
        [SerializeField] private float _randomnessDuration      = 0;
        [SerializeField] float _startUpDestinationHeight        = 10;
        /// <summary>
        /// Upper bound of the random wait between spawns; 0 spawns the whole request in one frame.
        /// </summary>
        [SerializeField] [Range(0, 1)] private float _startDelay;
        
        [Header("DURATION")] [Range(0, 20)] [SerializeField] private float _animationDuration = 3;

        [Header("MOVE")]
        [Range(0, 10)] [SerializeField] private float _maxMotionRadius = 1f;
        /// <summary>
        /// Fraction of _maxMotionRadius that may be subtracted at random; e.g. 1 and 1 give a
        /// radius anywhere from 0 to 1.
        /// </summary>
        [Range(0, 1)] [SerializeField] private float _randomnessMotionRadius = 1f;

        [Header("SCALE")]
        [Range(1, 10)] [SerializeField] private float _scaleStart = 3f;
        [Range(0.1f, 3)] [SerializeField] private float _scaleEnd = 1f;
        [Range(0, 360)] [SerializeField] private float _startRandomAngle = 360f;
        /// <summary>
        /// Full turns of the visible body about its local Y across the body-rotation curve; 1 means
        /// 0 to 360 degrees.
        /// </summary>
        [Range(0,5)] [SerializeField] private float _localRotationInRounds = 1f;
        [Range(0,1)] [SerializeField] private float _lookAtTargetRotation = 1f;
        
        [Header("ROTATION")]
        [Range(0,360)] [SerializeField] private float _startAngleOffset = 0f;
        /// <summary>
        /// Degrees added to the start angle by the end of the rotation curve, reduced at random by
        /// up to _rotationTargetRandomnes of itself.
        /// </summary>
        [Range(0,360 * 4)] [SerializeField] private float _rotationTargetAngle = 0f;
        [Range(0,1)] [SerializeField] private float _rotationTargetRandomnes = 1f;
        [SerializeField] private bool _isBillboard;

        [Header("UI DESTINATION")]
        [SerializeField] private AnimationCurve _animCurveDestinationUIAnimation = AnimationCurve.Linear(0, 0, 1, 1);
        [SerializeField] private float _animationUIDuration = 0.6f;
        /// <summary>
        /// Extra scale at the pulse peak; with 0.8 and a curve value of 1 the view reaches 1.8
        /// times its size.
        /// </summary>
        [SerializeField] private float _animationUIMultiplyer = 0.8f;

        [Header("CURVES")]
        [SerializeField] private AnimationCurve _animCurveXOffset = AnimationCurve.Linear(0, 0, 1, 0);
        [SerializeField] private AnimationCurve _animCurveAtoBprogressRemap = AnimationCurve.Linear(0, 0, 1, 1);
        [SerializeField] private AnimationCurve _animCurveRotationRemap = AnimationCurve.Linear(0, 0, 1, 1);
        [SerializeField] private AnimationCurve _animCurveBodyLocalRotation = AnimationCurve.Linear(0, 0, 1, 0);
        /// <summary>
        /// Default stays at 1, so by default tokens head straight for the target instead of the
        /// raised point.
        /// </summary>
        [SerializeField] private AnimationCurve _animCurveDirectionUpToTarget = AnimationCurve.Linear(0, 1, 1, 1);

        [SerializeField] private int _poolingCount = 20;
        
        public Camera MainCamera {get;set;}
        public Camera UICamera {get;set;}

        public ResourceType TargetResource { get { return _targetResource; } }
        
        private FastPool _animationResourcesPool;
        /// <summary>
        /// Tokens currently in flight, kept so OnDisable can send them back to the pool.
        /// </summary>
        private List<GameObject> _animatingObjects = new List<GameObject>();
        private Transform _destinationUITarget;

        /// <summary>
        /// Only the staggered spawner is tracked; a new staggered request stops the previous one,
        /// whose unspawned tokens never appear, though its promise still resolves when an already
        /// spawned token arrives.
        /// </summary>
        private Coroutine _animatingCoroutine;
        private Coroutine _animatingUICoroutine;

        private Vector3 _startWorldPoint = Vector3.zero;

        private readonly List<CachedEffectData> _cachedEffects = new List<CachedEffectData>();
        /// <summary>
        /// A set, so a promise passed in more than once is held once; entries leave when their
        /// first token arrives or on disable.
        /// </summary>
        private readonly HashSet<Promise> _pendingPromises = new HashSet<Promise>();

        public readonly Signal ObjectReachedDestinationSignal = new Signal();
        
        public void Initialize()
        {
            _animationResourcesPool = FastPoolManager.GetPool(_animatedPrefab);
            _animationResourcesPool.WarmOnLoad = true;
            _animationResourcesPool.ParentOnCache = true;
            _animationResourcesPool.PreloadCount = _poolingCount;
            _animationResourcesPool.Init(FastPoolManager.Instance.transform);
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // The object is active now, so each cached request plays instead of being cached
            // again.
            PlayCachedEffects();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            
            // Coroutines stop when the object is disabled, so tokens still in flight are sent back
            // to the pool here. Their pending promises are resolved.
            foreach (var animatingObject in _animatingObjects)
            {
                DestroyPrefab(animatingObject);
            }
            
            _animatingObjects.Clear();
            // The set is copied and cleared before resolving, so the loop does not depend on
            // anything the promise handlers change.
            var pendingPromises = new List<Promise>(_pendingPromises);
            _pendingPromises.Clear();
            foreach (var pendingPromise in pendingPromises)
            {
                if (pendingPromise.CurState == PromiseState.Pending)
                    pendingPromise.Resolve();
            }
            ClearCachedEffects();
        }

        public void StartAnimate(long count, Vector3 worldPosition, Promise promise)
        {
            // The request is queued with its promise still pending until the view is enabled
            // again.
            if (!gameObject.activeInHierarchy)
            {
                CacheEffect(count, worldPosition, promise);
                return;
            }

            // Example: an amount of 500 animates 30 tokens. A count of 0 or less spawns nothing
            // and resolves the promise at once.
            count = (long) Mathf.Min(count, MAX_ANIMATED_OBJECTS_COUNT);
            if (count <= 0)
            {
                if (promise.CurState == PromiseState.Pending)
                    promise.Resolve();
                return;
            }
            _pendingPromises.Add(promise);
            _startWorldPoint = worldPosition;

            if (_startDelay == 0)
                StartAnimatingObjectsAtOneFrame(count, promise);
            else
            {
                if (_animatingCoroutine != null)
                    StopCoroutine(_animatingCoroutine);

                _animatingCoroutine = StartCoroutine(StartAnimatingObjectsWithDelay(count, promise));
            }
        }

        private void StartAnimatingObjectsAtOneFrame(long count, Promise promise)
        {
            for (var i = 0; i < count; i++) 
            {
                var newCoin = InitPrefab();
                StartCoroutine(AnimateObject(newCoin, promise));
            }
        }

        private IEnumerator StartAnimatingObjectsWithDelay(long count, Promise promise)
        {
            var coins = 0;
            while (coins < count)
            {
                var newCoin = InitPrefab();
                StartCoroutine(AnimateObject(newCoin, promise));

                coins++;
                // Waits a random 0 to _startDelay seconds after every spawn, including the last;
                // e.g. 0.3 gives gaps of up to 0.3 s.
                yield return new WaitForSeconds(Random.Range(0, _startDelay));
            }
        }

        private AnimationResourceControl InitPrefab()
        {
            // Tokens are spawned at the request's start point with no rotation and no parent
            // given.
            var objInstance = _animationResourcesPool.FastInstantiate<AnimationResourceControl>(_startWorldPoint, Quaternion.identity, null);
            return objInstance;
        }

        private IEnumerator AnimateObject(AnimationResourceControl animatedPrefab, Promise promise)
        {
            var localTime = 0f;
            
            // A pooled token may come back with another body showing, so every body is hidden and
            // one random body is shown.
            foreach (var body in animatedPrefab.ObjectBodies)
            {
                body.gameObject.SafeSetActive(false);
            }

            animatedPrefab.transform.localScale = Vector3.one;
            _animatingObjects.Add(animatedPrefab.gameObject);

            var xOffSetObject = animatedPrefab.XOffSet;
            var visualBody = animatedPrefab.ObjectBodies.GetRandom();
            visualBody.gameObject.SafeSetActive(true);

            var startPosition = animatedPrefab.transform.position;
            var targetPosition = CalculateDestinationPoint(TARGET_POSITION_FORWARD_OFFSET);
            var worldUpStartPoint = startPosition + Vector3.up * _startUpDestinationHeight;

            var motionRadius = _maxMotionRadius - Random.Range(0, _maxMotionRadius * _randomnessMotionRadius);
            var animationDuration = _animationDuration - Random.Range(0, _animationDuration* _randomnessDuration);

            // Example: _startRandomAngle 360, offset 0, target angle 720 and randomness 1 give a
            // start of 0 to 360 degrees and an end 0 to 720 degrees past it.
            var startAngle = Random.Range(0, _startRandomAngle) + _startAngleOffset;
            var targetAngle = startAngle + _rotationTargetAngle - Random.Range(0, _rotationTargetAngle*_rotationTargetRandomnes);
            xOffSetObject.localEulerAngles = Vector3.up * startAngle;

            while (localTime < animationDuration)
            {
                // Recomputed every frame so the token follows the view's screen position and the
                // cameras if they move.
                var updatedTargetPosition = CalculateDestinationPoint(0);

                var progress = localTime / animationDuration;
                var xOffSetProgress = _animCurveXOffset.Evaluate(progress);
                var atoBprogress = _animCurveAtoBprogressRemap.Evaluate(progress);
                var rotationProgress = _animCurveRotationRemap.Evaluate(progress);
                var bodyLocalRotation = _animCurveBodyLocalRotation.Evaluate(progress);
                var directionUpToTarget = _animCurveDirectionUpToTarget.Evaluate(progress);

                // Sideways offset on the body under the spinning XOffSet parent, so the token
                // circles its path at motionRadius times the curve value.
                visualBody.localPosition = Vector3.right * (motionRadius * xOffSetProgress);
                visualBody.localScale = Vector3.Lerp(Vector3.one * _scaleStart, Vector3.one * _scaleEnd, atoBprogress);
                visualBody.localEulerAngles = Vector3.Lerp(Vector3.zero, new Vector3(0, 360 * _localRotationInRounds, 0), bodyLocalRotation);
                
                // Two blends: the aim point moves from the raised point to the target by the
                // up-to-target curve, then the token moves from its start toward that aim point by
                // the A-to-B curve; e.g. values 1 and 0.5 put it halfway from start to target.
                var animationPoint = Vector3.Lerp(worldUpStartPoint, updatedTargetPosition, directionUpToTarget);
                animatedPrefab.transform.position = Vector3.Lerp(startPosition, animationPoint, atoBprogress);

                // While the view's screen point holds still, both targets lie on one camera ray,
                // so this faces the token back along the view direction toward the camera.
                var rotation = Quaternion.LookRotation(updatedTargetPosition - targetPosition, Vector3.up);
                // Blends from a one-degree turn about Y toward that facing, weighted by the
                // up-to-target curve and _lookAtTargetRotation.
                animatedPrefab.transform.rotation = Quaternion.Lerp(Quaternion.Euler(Vector3.up), rotation, directionUpToTarget * _lookAtTargetRotation);

                xOffSetObject.localEulerAngles = Vector3.Lerp(Vector3.up * startAngle, Vector3.up * targetAngle, rotationProgress);
                
                if (_isBillboard)
                {
                    animatedPrefab.transform.LookAt(MainCamera.transform);
                }

                localTime += Time.deltaTime;
                yield return null;
            }
            
            _animatingObjects.Remove(animatedPrefab.gameObject);

            //Destroy the target object now!
            DestroyPrefab(animatedPrefab.gameObject);
            StartAnimateDestinationUIObject();

            ObjectReachedDestinationSignal.Dispatch();
            // The first token of a request to arrive removes and resolves its promise; later
            // tokens of the same request find it already resolved.
            _pendingPromises.Remove(promise);
            if (promise.CurState == PromiseState.Pending)
                promise.Resolve();
        }


        private void DestroyPrefab(GameObject obj)
        {
            _animationResourcesPool.FastDestroy(obj);
        }

        private Vector3 CalculateDestinationPoint(float _forwardOffset)
        {
            // Takes the view's screen position as the UI camera sees it and places a world point
            // under that pixel at 5 units, plus the offset, in front of the main camera.
            var innocentPointOnScreen = CalculatePositionInUICameraSpace();
            return MainCamera.ScreenToWorldPoint(new Vector3(innocentPointOnScreen.x, innocentPointOnScreen.y, DISTANCE_FROM_CAMERA+_forwardOffset));
        }

        private Vector3 CalculatePositionInUICameraSpace()
        {
            return UICamera.WorldToScreenPoint(transform.position);
        }

        private IEnumerator AnimateDestinationUIObject()
        {
            var localTime = 0f;
            while (localTime < _animationUIDuration)
            {
                var progressLinear = localTime/_animationUIDuration;
                var progressUiAnimation = _animCurveDestinationUIAnimation.Evaluate(progressLinear);
                // Scale is 1 plus the curve value times the multiplier, so a zero curve value
                // leaves the view at normal size.
                _destinationUITarget.localScale = Vector3.one * (1+progressUiAnimation*_animationUIMultiplyer);
                
                localTime += Time.deltaTime; 
                yield return null;
            }
            
            _destinationUITarget.localScale = Vector3.one;
        }

        private void StartAnimateDestinationUIObject()
        {
            _destinationUITarget = transform;
            // Each arrival restarts the pulse, so tokens landing close together keep it running
            // from the start.
            if (_animatingUICoroutine != null)
                StopCoroutine(_animatingUICoroutine);

            _animatingUICoroutine = StartCoroutine(AnimateDestinationUIObject());
        }

        private void CacheEffect(long count, Vector3 worldPosition, Promise promise)
        {
            _cachedEffects.Add(new CachedEffectData
            {
                Amount = count,
                Position = worldPosition,
                Promise = promise
            });
        }

        private void PlayCachedEffects()
        {
            foreach (var cachedEffect in _cachedEffects)
            {
                StartAnimate(cachedEffect.Amount, cachedEffect.Position, cachedEffect.Promise);
            }
            
            ClearCachedEffects();
        }

        private void ClearCachedEffects()
        {
            _cachedEffects.Clear();
        }

        private class CachedEffectData
        {
            public long Amount;
            public Vector3 Position;
            public Promise Promise;
        }
    }
}
