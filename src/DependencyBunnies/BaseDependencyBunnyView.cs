/*
 * Drives a hopping bunny model for a view: it puts a bunny prefab under this object, moves it with
 * coroutines in straight hops, along paths or in one arced jump, plays weighted random idle clips,
 * and keeps a ground shadow under it every frame. Each movement method returns a promise that its
 * coroutine resolves on arrival. Every move and SetPosition first calls StopAllMovement, which
 * stops all coroutines, so a new call cancels the running move or idle loop and leaves the earlier
 * promise pending. Hop movement only advances while the animated model is raised above its
 * recorded baseline height. Changes are bracketed by BunnyChangingSignal at move start and
 * BunnyChangedSignal once the bunny is placed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Cutscenes.Action;
using BoardKings.Utils;
using MideRel.Extensions;
using RSG;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;


namespace BoardKings.DependencyBunnies
{
    /// <summary>
    /// Subclasses supply BunnyType, which keys the spawn and display locations asked from
    /// _locationProvider.
    /// </summary>
    public abstract class BaseDependencyBunnyView : View {
        [Serializable]
        public class IdleAnimation {
            #region Fields
            [SerializeField]
            private string _animationName;

            [SerializeField]
            private int _probability;

            [SerializeField]
            private float _animationDuration;

            /// <summary>
            /// Filled lazily from _animationName on the first AnimationHash read, then reused.
            /// </summary>
            private int? _animationHash;
            #endregion
            #region Properties
            /// <summary>
            /// Set only by CalculateNumberRange, so both stay zero until PlayIdleAnimations has
            /// run.
            /// </summary>
            public int RandomNumberRangeBeginning { get; private set; }
            public int RandomNumberRangeEnd { get; private set; }

            public float AnimationDuration {
                get { return _animationDuration; }
            }
            public int AnimationHash {
                get
                {
                    if (!_animationHash.HasValue) {
                        _animationHash = Animator.StringToHash(_animationName);
                    }
                    return _animationHash.Value;
                }
            }
            #endregion
            /// <summary>
            /// The range runs from previousMax up to, but not including, previousMax plus the
            /// probability. A probability of zero gives an empty range.
            /// </summary>
            public void CalculateNumberRange(int previousMax) {
                RandomNumberRangeBeginning = previousMax;
                RandomNumberRangeEnd = previousMax + _probability;
            }
        }
        #region Structs
        /// <summary>
        /// Point is where the bunny lands; EndRotation is the facing applied once it has arrived
        /// there.
        /// </summary>
        public struct BunnyPathPoint {
            #region Properties
            public Vector3 Point { get; set; }

            public Quaternion EndRotation { get; set; }
            #endregion
        }
        #endregion
        #region Fields
        /// <summary>
        /// UpdateShadow scales the shadow by 1 minus height above ground divided by this, so 0.3
        /// above ground gives 0.5 and 0.6 or more gives zero or less.
        /// </summary>
        private const float JUMP_HEIGHT_TO_SHADOW_SCALE_CORRELATION = 0.6f;
        /// <summary>
        /// Child node looked up by name in each instantiated bunny to find its shadow.
        /// </summary>
        private const string SHADOW_OBJECT_NAME = "SHADOW";
        private static readonly int JUMP_ANIMATION_PARAMETER_HASH = Animator.StringToHash("Jumping");
        private static readonly int DEFAULT_ANIMATION_STATE = Animator.StringToHash("Default");

        /// <summary>
        /// Name of the node inside the bunny prefab whose transform becomes _bunnyTransform, the
        /// model whose height gates movement.
        /// </summary>
        [SerializeField]
        private string _bunnyObjectName;
        [SerializeField]
        private GameObject _bunnyHolder;

        [SerializeField]
        private Animator _bunnyAnimator;

        [SerializeField]
        private Transform _bunnyTransform;

        [Tooltip("The offset of the holder compared to the wrapper (used to center the pivot around the bunny itself)")]
        [SerializeField]
        private Vector3 _bunnyHolderOffset;

        /// <summary>
        /// Evaluated at the model's local height above _startingY and multiplied into _moveSpeed in
        /// MoveBunnyToEndPosition.
        /// </summary>
        [Tooltip("This curve describes the speed of the bunny compared to the jump height (for many steps)")]
        [SerializeField]
        private AnimationCurve _jumpToSpeedCurve;

        /// <summary>
        /// Evaluated at normalized jump time from 0 to 1 and scaled by _maxJumpYValue.
        /// </summary>
        [Tooltip("This curve describes the Y motion when the bunny jumps from A to B (for one motion)")]
        [SerializeField]
        private AnimationCurve _longJumpCurve;


        [SerializeField]
        private float _moveSpeed;
        /// <summary>
        /// Seconds waited after a hop move or path ends before its promise resolves; JumpBunny does
        /// not wait.
        /// </summary>
        [SerializeField]
        private float _postMoveWaitDuration;
        /// <summary>
        /// Jump length in seconds used when JumpBunny is given no duration.
        /// </summary>
        [SerializeField]
        private float _jumpDuration;
        [SerializeField]
        private float _maxJumpYValue;

        [SerializeField]
        private float _shadowHeightOnGround;

        [SerializeField]
        private Transform _shadowTransform;

        [SerializeField]
        private IdleAnimation[] _idleAnimations;

        /// <summary>
        /// Null whenever no idle loop runs; StopIdleAnimations and StopAllMovement both clear it.
        /// </summary>
        private Coroutine _idleAnimationsCoroutine;

        /// <summary>
        /// Set by Spawn or InitializeInner and invoked by EndLifecycle.
        /// </summary>
        private Action _onLifecycleEnded;

        /// <summary>
        /// Local y of the model taken after each model setup; MoveBunnyToEndPosition only moves
        /// while the model is above it.
        /// </summary>
        private float _startingY;

        #endregion

        /// <summary>
        /// Set by InitializeAsDefault or Spawn; StartLocation and EndLocation read it, so it must
        /// be set before GoBackToOrigin.
        /// </summary>
        protected IDependencyBunnyLocationProvider _locationProvider;
        
        #region Signals
        public readonly Signal BunnyChangingSignal = new Signal();
        public readonly Signal BunnyChangedSignal = new Signal();
        /// <summary>
        /// Carries the animator state hash of the idle clip just started.
        /// </summary>
        public readonly Signal<int> IdleAnimationBeganPlaying = new Signal<int>();
        /// <summary>
        /// Carries the startAtPosition value passed to InitializeAsDefault.
        /// </summary>
        public readonly Signal<bool> OnInitialized = new Signal<bool>();

        public readonly Signal OnLifecycleEndedSignal = new Signal();
        #endregion

        #region Properties
        public Transform BunnyTransform
        {
            get { return _bunnyTransform; }
        }

        public abstract DependencyBunnyType BunnyType { get; }

        public Transform StartLocation
        {
            // Asked from the provider on every read, not cached.
            get { return _locationProvider.GetSpawnLocation(BunnyType); }
        }

        public Transform EndLocation
        {
            get { return _locationProvider.GetDisplayLocation(BunnyType); }
        }

        public float MoveSpeed
        {
            get { return _moveSpeed; }
        }

        public bool IsInitialized { get; private set; }
        /// <summary>
        /// Only recorded and dispatched; nothing in this class acts on it.
        /// </summary>
        public bool StartAtPosition { get; private set; }

        /// <summary>
        /// Both flags are read only by ToggleShowHideByBoardOwnership.
        /// </summary>
        public bool ShouldShowOnBoard { get; set; }
        public bool ShouldShowOnMingle { get; set; }
        #endregion
        #region Overrides
        /// <summary>
        /// An override that skips the base call stops the matching signal from being dispatched.
        /// </summary>
        protected virtual void OnBunnyChanging() {
            BunnyChangingSignal.Dispatch();
        }

        protected virtual void OnBunnyChanged() {
            BunnyChangedSignal.Dispatch();
        }


        #endregion
        #region Unity Events
        /// <summary>
        /// Runs after the frame's Update calls, so the shadow follows the model's latest position.
        /// </summary>
        private void LateUpdate() {
            UpdateShadow();
        }
        #endregion
        #region Public
        /// <summary>
        /// Order matters: OnInitialized listeners run inside InitializeInner, before the holder
        /// offset and _startingY are set. A null bunny keeps the serialized holder and its
        /// references.
        /// </summary>
        public virtual void InitializeAsDefault(IDependencyBunnyLocationProvider locationProvider, GameObject bunny = null, Action onLifecycleEnded = null, bool startAtPosition = false) {
            _locationProvider = locationProvider;
            if (bunny != null) {
                SetBunny(bunny);
            }

            InitializeInner(onLifecycleEnded, startAtPosition);

            if (_bunnyHolder != null) {
                _bunnyHolder.transform.localPosition = _bunnyHolderOffset;
            }

            _startingY = BunnyTransform.localPosition.y;
        }

        /// <summary>
        /// Unlike InitializeAsDefault, this leaves IsInitialized unchanged and dispatches no
        /// OnInitialized; SetPosition stops movement and dispatches BunnyChangedSignal.
        /// </summary>
        public void Spawn(IDependencyBunnyLocationProvider locationProvider, Vector3 spawnPoint, Quaternion rotation, Action onLifecycleEnded = null, GameObject bunny = null) {
            _locationProvider = locationProvider;
            _onLifecycleEnded = onLifecycleEnded;
            if (bunny != null) {
                SetBunny(bunny);
            }

            SetPosition(spawnPoint, rotation);
            if (_bunnyHolder != null) {
                _bunnyHolder.transform.localPosition = _bunnyHolderOffset;
            }

            _startingY = BunnyTransform.localPosition.y;
        }

        /// <summary>
        /// Hops from the display location back to the spawn location, then ends the lifecycle after
        /// the post-move wait. On an inactive object nothing happens and the lifecycle does not
        /// end.
        /// </summary>
        public void GoBackToOrigin() {
            if (!gameObject.activeSelf) {
                return;
            }
            
            MoveBunny(EndLocation, StartLocation).Then(() => {
                EndLifecycle();
            });
        }

        /// <summary>
        /// The animator speed sets how fast the model rises and falls, which also changes how often
        /// hop movement may advance.
        /// </summary>
        public void SetBunnySpeed(float speed, float animatorSpeed = 1) {
            _moveSpeed = speed;
            _bunnyAnimator.speed = animatorSpeed;
        }

        public void SwitchBunny(GameObject bunny) {
            // Read before StopIdleAnimations clears the handle.
            bool wasPlayingIdleAnimations = _idleAnimationsCoroutine != null;
            StopIdleAnimations();

            // SetBunny replaces _bunnyAnimator, so a running idle loop has to be restarted against
            // the new animator.
            SetBunny(bunny);

            if (_bunnyHolder != null) {
                _bunnyHolder.transform.localPosition = _bunnyHolderOffset;
            }

            _startingY = BunnyTransform.localPosition.y;

            if (wasPlayingIdleAnimations) {
                PlayIdleAnimations();
            }

            OnBunnyChanged();
        }

        /// <summary>
        /// Starts the bunny hopping from start to end
        /// </summary>
        /// <param name="start">
        /// start transform
        /// </param>
        /// <param name="end">
        /// End transform
        /// </param>
        /// <returns>
        /// </returns>
        public IPromise MoveBunny(Transform start, Transform end)
        {
            // The end transform's rotation becomes the final facing.
            return MoveBunny(start.position, end.position, end.rotation);
        }

        public IPromise MoveBunny(Vector3 start, Vector3 end, Quaternion endRotation) {
            // A coroutine cannot run on an inactive object, so the call resolves at once instead.
            if (!gameObject.activeSelf) {
                return Promise.Resolved();
            }

            var callbackPromise = new Promise();
            
            // Stops any earlier move and the idle loop; the earlier move's promise is left
            // pending.
            StopAllMovement();
            StartCoroutine(MoveBunnyBetweenPoints(start, end, endRotation, callbackPromise));

            return callbackPromise;
        }

        public IPromise JumpBunny(Vector3 start, Vector3 end, Vector3 forward, float? jumpDuration = null) {
            if (!gameObject.activeSelf) {
                return Promise.Resolved();
            }

            var callbackPromise = new Promise();

            StopAllMovement();
            StartCoroutine(JumpBunnyToLocation(start, end, forward, jumpDuration.HasValue ? jumpDuration.Value : _jumpDuration, callbackPromise));

            return callbackPromise;
        }

        public IPromise MoveBunnyOnPath(List<BunnyPathPoint> pathPoints) {
            // A null or empty list resolves at once; a one-point list only places the bunny and
            // waits.
            if (!gameObject.activeSelf || pathPoints.IsNullOrEmpty()) {
                return Promise.Resolved();
            }

            var callbackPromise = new Promise();

            StopAllMovement();
            StartCoroutine(MoveBunnyOnPathCoroutine(pathPoints, callbackPromise));

            return callbackPromise;
        }
        public void PlayIdleAnimations() {
            if (!gameObject.activeSelf) {
                return;
            }

            StopIdleAnimations();
            if (_idleAnimations.IsNullOrEmpty()) {
                return;
            }
            
            // Probabilities 4, 0 and 6 give ranges [0,4), [4,4) and [4,10); the zero-width entry
            // can never be chosen.
            int max = 0;
            for (int i = 0; i < _idleAnimations.Length; i++) {
                _idleAnimations[i].CalculateNumberRange(max);
                max = _idleAnimations[i].RandomNumberRangeEnd;
            }

            // If every probability is zero the roll range is 0 to 0, no entry matches, and the
            // loop only waits a frame each pass.
            _idleAnimationsCoroutine = StartCoroutine(PlayRandomIdleAnimations());
        }

        /// <summary>
        /// Sets the bunny position
        /// </summary>
        /// <param name="newPosition">
        /// The new position of the bunny
        /// </param>
        public void SetPosition(Vector3 newPosition, Quaternion newRotation)
        {
            // Stopping first keeps a running coroutine from overwriting the new pose on the next
            // frame.
            StopAllMovement();
            transform.rotation = newRotation;
            transform.position = newPosition;

            OnBunnyChanged();
        }

        public void SetPosition(Transform newPosition) {
            SetPosition(newPosition.position, newPosition.rotation);
        }

        /// <summary>
        /// Movement stops even when the bunny stays visible.
        /// </summary>
        public bool ToggleShowHideByBoardOwnership(bool isOnBoard) {
            StopAllMovement();

            bool shouldShow = isOnBoard ? ShouldShowOnBoard : ShouldShowOnMingle;
            gameObject.SetActive(shouldShow);
            return shouldShow;
        }

        public void StopAllMovement()
        {
            // Clearing the bool and then forcing the default state cuts off any jump pose or idle
            // clip in progress.
            _bunnyAnimator.SetBool(JUMP_ANIMATION_PARAMETER_HASH, false);
            StopAllCoroutines();
            _idleAnimationsCoroutine = null;
            _bunnyAnimator.Play(DEFAULT_ANIMATION_STATE);
        }

        /// <summary>
        /// Talk and any other value do nothing.
        /// </summary>
        public void PlayAnimation(BunnyAnimationType animationType) {
            switch (animationType) {
                case BunnyAnimationType.Idle:
                    PlayIdleAnimations();
                    break;
                case BunnyAnimationType.Talk:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Callback first, then the signal; both run again on each later call.
        /// </summary>
        public void EndLifecycle() {
            _onLifecycleEnded.SafeInvoke();
            OnLifecycleEndedSignal.Dispatch();
        }
        #endregion

        #region Private
        private void InitializeInner(Action onLifecycleEnded, bool startAtPosition) {
            IsInitialized = true;
            _onLifecycleEnded = onLifecycleEnded;
            StartAtPosition = startAtPosition;
            OnInitialized.Dispatch(startAtPosition);
        }

        private void UpdateShadow() {
            if (_shadowTransform == null) {
                return;
            }

            Vector3 bunnyPosition = _bunnyTransform.position;
            float deltaFromGround = bunnyPosition.y - _shadowHeightOnGround;
            _shadowTransform.position = new Vector3(bunnyPosition.x, _shadowHeightOnGround, bunnyPosition.z);
            // With the model 0.15 above the ground height, the scale is 1 - 0.15 / 0.6 = 0.75.
            _shadowTransform.localScale = Vector3.one * (1 - deltaFromGround / JUMP_HEIGHT_TO_SHADOW_SCALE_CORRELATION);
        }

        #region Coroutines
        /// <summary>
        /// Moving the bunny from the start position to the end position.
        /// </summary>
        /// <param name="startPosition">
        /// The start position for the bunny
        /// </param>
        /// <param name="endPosition">
        /// The new position for the bunny
        /// </param>
        /// <returns>
        /// </returns>
        private IEnumerator MoveBunnyBetweenPoints(Vector3 startPosition, Vector3 endPosition, Quaternion endRotation, Promise callbackPromise)
        {
            OnBunnyChanging();

            _bunnyAnimator.SetBool(JUMP_ANIMATION_PARAMETER_HASH, true);
            // The bunny snaps to the start and faces the end before hopping; if start equals end,
            // the wait below ends at once.
            transform.position = startPosition;
            Vector3 direction = (endPosition - startPosition).normalized;
            Quaternion rotation = Quaternion.LookRotation(direction);
            transform.rotation = rotation;

            // Yielding the nested enumerator runs it to completion before the next line.
            yield return MoveBunnyToEndPosition(endPosition);

            _bunnyAnimator.SetBool(JUMP_ANIMATION_PARAMETER_HASH, false);
            // Snaps to the exact end and then turns to the requested final rotation.
            transform.position = endPosition;
            transform.rotation = endRotation;

            OnBunnyChanged();

            yield return new WaitForSeconds(_postMoveWaitDuration);
            callbackPromise.Resolve();
        }

        private IEnumerator MoveBunnyOnPathCoroutine(List<BunnyPathPoint> pathPoints, Promise callbackPromise) {
            OnBunnyChanging();

            // The first point is snapped to, not hopped to, and its EndRotation is the starting
            // facing.
            BunnyPathPoint lastPoint = pathPoints.First();
            transform.position = lastPoint.Point;
            transform.rotation = lastPoint.EndRotation;

            _bunnyAnimator.SetBool(JUMP_ANIMATION_PARAMETER_HASH, true);

            for (int i = 1; i < pathPoints.Count; i++) {
                BunnyPathPoint pathPoint = pathPoints[i];
                Vector3 direction = (pathPoint.Point - lastPoint.Point).normalized;
                Quaternion rotation = Quaternion.LookRotation(direction);
                transform.rotation = rotation;
                yield return MoveBunnyToEndPosition(pathPoint.Point);
                transform.position = pathPoint.Point;
                transform.rotation = pathPoint.EndRotation;

                lastPoint = pathPoint;
            }

            _bunnyAnimator.SetBool(JUMP_ANIMATION_PARAMETER_HASH, false);
            OnBunnyChanged();

            yield return new WaitForSeconds(_postMoveWaitDuration);
            callbackPromise.Resolve();
        }
        
        private IEnumerator MoveBunnyToEndPosition(Vector3 endPosition) {
            // Vector3.MoveTowards lands exactly on the target once a step covers the remaining
            // distance, which ends this loop.
            while (transform.position != endPosition) {
                _bunnyAnimator.SetBool(JUMP_ANIMATION_PARAMETER_HASH, true);

                // The bunny only moves while the model is in the air, so ground frames of the jump
                // clip pause progress; if the model never rises, the loop keeps waiting.
                if (BunnyTransform.localPosition.y > _startingY) {
                    // With _moveSpeed 2, a curve value of 1.5 and a 0.02 s frame, the step is 0.06
                    // units.
                    float step = _moveSpeed * _jumpToSpeedCurve.Evaluate(BunnyTransform.localPosition.y - _startingY) * Time.deltaTime;
                    transform.position = Vector3.MoveTowards(transform.position, endPosition, step);
                }

                yield return null;
            }
        }

        private IEnumerator PlayRandomIdleAnimations() {
            // Uses the ranges PlayIdleAnimations computed just before starting this coroutine.
            IdleAnimation firstIdleAnimtion = _idleAnimations[0];
            IdleAnimation lastIdleAnimation = _idleAnimations[_idleAnimations.Length - 1];
            // The integer overload of Random.Range excludes its upper bound. With probabilities 3,
            // 5 and 2 it rolls 0 to 9 across the ranges [0,3), [3,8) and [8,10).
            int randomNumber = UnityEngine.Random.Range(firstIdleAnimtion.RandomNumberRangeBeginning, lastIdleAnimation.RandomNumberRangeEnd);
            // Loops until stopped; after a clip it waits the clip's duration, then one more frame
            // before the next roll.
            while (true)
            {
                IdleAnimation chosenAnimation = GetIdleAnimation(randomNumber);

                // Null only when the roll falls in no range, for example when all probabilities
                // are zero.
                if (chosenAnimation != null) {
                    // Layer -1 and normalized time 0 restart the clip from its start even if it is
                    // already playing.
                    _bunnyAnimator.Play(chosenAnimation.AnimationHash, -1, 0f);
                    IdleAnimationBeganPlaying.Dispatch(chosenAnimation.AnimationHash);
                    yield return new WaitForSeconds(chosenAnimation.AnimationDuration);
                }

                randomNumber = UnityEngine.Random.Range(firstIdleAnimtion.RandomNumberRangeBeginning, lastIdleAnimation.RandomNumberRangeEnd);
                yield return null;
            }
        }

        private IdleAnimation GetIdleAnimation(int randomNumber) {
            for (int i = 0; i < _idleAnimations.Length; i++) {
                var idleAnim = _idleAnimations[i];
                // The beginning is inclusive and the end exclusive, so a value on the border between
                // two ranges goes to the later entry. With ranges [0,3) and [3,8), a roll of 3 picks the second one.
                if (idleAnim.RandomNumberRangeBeginning <= randomNumber && idleAnim.RandomNumberRangeEnd > randomNumber) {
                    return idleAnim;
                }
            }

            return null;
        }

        private IEnumerator JumpBunnyToLocation(Vector3 startingPosition, Vector3 targetPosition, Vector3 forward, float jumpDuration, Promise callbackPromise) {
            OnBunnyChanging();

            Quaternion startingRotation = transform.rotation;
            Quaternion finalRotation = Quaternion.LookRotation(forward);
            
            float time = 0;
            while (time <= 1f) {
                // Each frame adds deltaTime divided by the duration, capped at 1; with 0.5 s and
                // 0.1 s frames time rises 0.2 per frame. The last pass can exceed 1, which both
                // Lerps clamp to the target.
                time += Mathf.Clamp01(Time.deltaTime / jumpDuration);
                transform.rotation = Quaternion.Lerp(startingRotation, finalRotation, time);

                Vector3 newPosition = Vector3.Lerp(startingPosition, targetPosition, time);
                // The first half rises from the start height and the second from the target
                // height, so when the curve returns to zero the bunny lands at the target's
                // height.
                if (time < 0.5f) {
                    newPosition.y = startingPosition.y + _maxJumpYValue * _longJumpCurve.Evaluate(time);
                } else {
                    newPosition.y = targetPosition.y + _maxJumpYValue * _longJumpCurve.Evaluate(time);
                }

                transform.position = newPosition;

                yield return null;
            }

            // Makes the facing exactly match forward, whatever the last Lerp left.
            transform.forward = forward;
            
            OnBunnyChanged();

            // Resolves right away, with no post-move wait.
            callbackPromise.Resolve();
        }
        #endregion
        #endregion

        private void StopIdleAnimations() {
            if (_idleAnimationsCoroutine != null) {
                StopCoroutine(_idleAnimationsCoroutine);
                _idleAnimationsCoroutine = null;
            }
        }

        /// <summary>
        /// A null bunny keeps the current model.
        /// </summary>
        private void SetBunny(GameObject bunny) {
            if (bunny == null) {
                return;
            }

            if (_bunnyHolder != null) {
                // The old holder is hidden first because Destroy only takes effect at the end of
                // the frame.
                _bunnyHolder.SafeSetActive(false);
                Destroy(_bunnyHolder);
            }

            // Placed at a zeroed local pose; callers then apply _bunnyHolderOffset.
            _bunnyHolder = Instantiate(bunny, transform) as GameObject;
            _bunnyHolder.transform.localPosition = Vector3.zero;
            _bunnyHolder.transform.localRotation = Quaternion.identity;

            // Animator, model and shadow are all looked up again in the new holder, so the earlier
            // references no longer apply.
            _bunnyAnimator = _bunnyHolder.GetComponent<Animator>();
            _bunnyTransform = _bunnyHolder.FindNamedNode(_bunnyObjectName);
            _shadowTransform = _bunnyHolder.FindNamedNode(SHADOW_OBJECT_NAME);
        }
    }
}
