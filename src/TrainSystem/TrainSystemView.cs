/*
 * Animates a train on a segmented track. It lays the track out or tears it down, and moves the
 * train between fractional track positions with easing. It also scrolls the track under the train
 * to make an endless loop. Moves, setup and cleanup run as coroutines that resolve promises on
 * completion, and the shared _isLooping flag lets a new move end a running loop. Every animation
 * frame is reported through TrainSystemAnimating with camera pivots and the train position.
 */
namespace BoardKings.TrainSystem 
{
    using UnityEngine;
    using MideRel.Extensions;
    using strange.extensions.promise.api;
    using System.Collections;
    using Tracks;
    using strange.extensions.promise.impl;
    using Themes.Data;
    using global::Utils.GUI;

    public class TrainSystemView : strange.extensions.mediation.impl.View, IScreenUIAdjustable 
    {
        [SerializeField] private TrainTrack _track;
        [SerializeField] private Train _train;

        [SerializeField] private Transform _trainCameraPivotLoop;
        [SerializeField] private Transform _trainCameraPivotMove;
        [SerializeField] private Transform _trainCameraLookAtPivotLoop;

        [SerializeField] private TrainScenary _trainScenary;

        [SerializeField]
        private TrainStationMinglePlayerSign _trainStationMinglePlayerSign;

        /// <summary>
        /// True while LoopTrainCoroutine runs; MoveTrainCoroutine clears it, which ends the loop on
        /// its next frame.
        /// </summary>
        private bool _isLooping;

        /// <summary>
        /// Base speed in units per second; MoveTrain multiplies it by the speed factor.
        /// </summary>
        [SerializeField] private float _currentTrainSpeed = 5;
        /// <summary>
        /// Number of segments added to each side by setup, and the distance behind the anchor at
        /// which the root is placed.
        /// </summary>
        [SerializeField] private int _halfTrackLength = 10;
        /// <summary>
        /// How many segment pairs setup animates in, and the count at or below which cleanup
        /// animates removals.
        /// </summary>
        [SerializeField] private int _animatedTrackSegmentCount = 10;

        public event System.Action<TrainMovementData> TrainSystemAnimating;

        public TrainStationMinglePlayerSign TrainStationMinglePlayerSign { get { return _trainStationMinglePlayerSign; } }

        public Vector3 TrackPosition { get { return _track.WorldPosition; } }
        public Transform TrainTransform { get { return _train.transform; } }

        /// <summary>
        /// Puts the root half a track length behind the anchor, facing opposite it, then shifts
        /// track and train together so the track's own position lands on the anchor. For example,
        /// with the anchor at the origin facing +z and a half length of 10, the root goes to z =
        /// -10 facing -z.
        /// </summary>
        public void SetTrackOrientation(Transform anchor)
        {
            transform.position = anchor.position - anchor.forward * _halfTrackLength;
            transform.forward = -anchor.forward;

            // Train and track get the same offset so the train keeps its place relative to the
            // track.
            Vector3 offset = anchor.position - _track.WorldPosition;
            _track.WorldPosition += offset;
            _train.WorldPosition += offset;

            _track.transform.forward = -anchor.forward;
            _train.transform.forward = -anchor.forward;
        }

        public void LoopTrain(TrainDirectionType direction)
        {
            _train.IsVisible = true;
            StartCoroutine(LoopTrainCoroutine(direction));
        }

        public void SetTrainVisible(bool isVisible)
        {
            _train.IsVisible = isVisible;
        }

        protected override void Start()
        {
            base.Start();
            // Starts hidden and empty until a setup is requested.
            CleanUp();
        }

        private IEnumerator LoopTrainCoroutine(TrainDirectionType direction)
        {
            _trainScenary.LoopInDirection(direction);
            _isLooping = true;

            float startTime = Time.time;

            if (direction == TrainDirectionType.Front)
                _train.PlayForwardAnimation();
            else
                _train.PlayReverseAnimation();

            while(_isLooping)
            {
                // Scenery follows the train while the track segments scroll past it.
                _trainScenary.WorldPosition = _train.WorldPosition;
                UpdateTrackLoop(direction);
                yield return null;
            }
        }

        public void Setup()
        {
            _train.IsVisible = false;
            _train.Idle();

            _track.Clear();
            // Each pass adds one segment at each end, so a half length of 10 gives 20 segments.
            for (int i = 0; i < _halfTrackLength; ++i)
            {
                _track.AddSegment(TrainDirectionType.Front);
                _track.AddSegment(TrainDirectionType.Back);
            }
        }

        public IPromise SetupAnimated()
        {
            Promise endPromise = new Promise();
            StartCoroutine(SetupAnimatedCoroutine(endPromise, _animatedTrackSegmentCount));
            return endPromise;
        }

        public IPromise CleanUpAnimated()
        {
            Promise endPromise = new Promise();
            StartCoroutine(CleanupAnimatedCoroutine(endPromise));
            return endPromise;
        }

        public void CleanUp()
        {
            _trainScenary.IsVisible = false;
            _train.IsVisible = false;
            _track.Clear();
        }

        public void ChangeTheme(IBoardSkinData skinData)
        {
            _trainScenary.ChangeThemeEffect(skinData.BGData, skinData.Immediate);
        }

        public void HideScenary()
        {
            _trainScenary.IsVisible = false;
        }

        private IEnumerator SetupAnimatedCoroutine(IPromise endPromise, int waitForTrackCount)
        {
            _train.IsVisible = false;
            _train.Idle();
            _track.Clear();
            for (int i = 0; i < _halfTrackLength; ++i)
            {
                // The first waitForTrackCount pairs are animated one pair at a time, each waited
                // on until neither promise is pending; any further pairs appear instantly.
                if (i < waitForTrackCount)
                {
                    IPromise frontPromise = _track.AddSegmentAnimated(TrainDirectionType.Front);
                    IPromise rearPromise = _track.AddSegmentAnimated(TrainDirectionType.Back);

                    while (frontPromise.State == BasePromise.PromiseState.Pending 
                        || rearPromise.State == BasePromise.PromiseState.Pending)
                    {
                        yield return null;
                    }
                }
                else
                {
                    _track.AddSegment(TrainDirectionType.Front);
                    _track.AddSegment(TrainDirectionType.Back);
                }
            }

            endPromise.Dispatch();
        }

        private IEnumerator CleanupAnimatedCoroutine(IPromise endPromise)
        {
            // Removes segment pairs from both ends. While more than _animatedTrackSegmentCount
            // remain they go instantly, and after that each pair animates and is waited on. For
            // example, 20 segments with an animated count of 10 drop to 10 instantly, then to 0 in
            // five animated steps. An odd count stops at one, which CleanUp clears.
            while(_track.SegmentCount > 0)
            {
                bool oneSegmentLeft = _track.SegmentCount == 1;
                bool segmentsOutOfAnimationScope = _track.SegmentCount > _animatedTrackSegmentCount;

                if (oneSegmentLeft)
                    break;

                if (segmentsOutOfAnimationScope)
                {
                    _track.RemoveSegment(TrainDirectionType.Front);
                    _track.RemoveSegment(TrainDirectionType.Back);
                }
                else
                {
                    IPromise frontPromise = _track.RemoveSegmentAnimated(TrainDirectionType.Front);
                    IPromise rearPromise = _track.RemoveSegmentAnimated(TrainDirectionType.Back);

                    while (frontPromise.State == BasePromise.PromiseState.Pending 
                           || rearPromise.State == BasePromise.PromiseState.Pending)
                    {
                        yield return null;
                    }
                }
            }

            // The promise is dispatched before CleanUp hides the train and scenery and clears the
            // track.
            endPromise.Dispatch();
            CleanUp();
        }

        private Vector3 GetDefaultTrackSegmentOffset()
        {
            // Half of the rear-minus-front vector, used as the resting segment offset that loops
            // snap back to and moves reset to.
            return (_track.RearWorldPosition - _track.FrontWorldPosition) * 0.5f;
        }

        private void UpdateTrackLoop(TrainDirectionType direction)
        {
            // The distance from the rear end to segment 1's rear end is one scroll period. Once
            // the track has drifted that far from its resting offset, it snaps back, with y
            // zeroed, so the scroll repeats.
            float frontRailDistanceToRear = Vector3.Distance(_track.RearWorldPosition, _track.GetRearWorldPositionOfSegment(1));
            float currentOffset = Vector3.Distance(_track.WorldPosition, _track.RearWorldPosition - GetDefaultTrackSegmentOffset());
            bool hitBounds = (currentOffset >= frontRailDistanceToRear);

            if (hitBounds)
            {
                Vector3 offset = GetDefaultTrackSegmentOffset();
                offset.y = 0;
                _track.SetAbsoluteOffsetForAllSegments(offset);
            }
            else
            {
                // Front scrolls segments along negative Vector3.forward and Back along positive.
                // For example, speed 5 at 0.02 s per frame moves them 0.1 units.
                int translationFactor = TrainUtil.GetIntDirection(direction);
                _track.OffsetAllSegments(translationFactor * Vector3.forward * _currentTrainSpeed * Time.deltaTime);
            }

            FireTrainSystemAnimatedEvent(TrainModeType.Loop);
        }

        public void PlaceTrainInstantlyAt(float trackPosition)
        {
            // 0 is the rear end and 1 the front end, so 0.5 puts the train midway.
            _train.WorldPosition = Vector3.Lerp(_track.RearWorldPosition, _track.FrontWorldPosition, trackPosition);
            
            _train.Idle();
            FireTrainSystemAnimatedEvent(TrainModeType.Move);
        }

        public IPromise MoveTrain(float fromTrackPosition, float toTrackPosition, TrainMoveType moveType, bool scenaryVisible = false, bool scenaryAtTarget = false, float speedFactor = 1)
        {
            _train.IsVisible = true;

            // Moving toward a higher fraction plays the forward animation and loops scenery Front;
            // equal fractions count as reverse.
            if (fromTrackPosition < toTrackPosition)
            {
                _train.PlayForwardAnimation();
                _trainScenary.LoopInDirection(TrainDirectionType.Front);
            }
            else
            {
                _train.PlayReverseAnimation();
                _trainScenary.LoopInDirection(TrainDirectionType.Back);
            }

            // Resets any scroll left by a loop so the start and end positions come from the
            // resting track layout.
            _track.SetAbsoluteOffsetForAllSegments(GetDefaultTrackSegmentOffset());

            Vector3 startPosition = Vector3.Lerp(_track.RearWorldPosition, _track.FrontWorldPosition, fromTrackPosition);
            Vector3 endPosition = Vector3.Lerp(_track.RearWorldPosition, _track.FrontWorldPosition, toTrackPosition);

            // Distance sets the duration in the coroutine, so longer moves take longer at the same
            // speed.
            float distance = Vector3.Distance(startPosition, endPosition);
            _trainScenary.IsVisible = scenaryVisible;

            Promise completionPromise = new Promise();
            StartCoroutine(MoveTrainCoroutine(completionPromise, fromTrackPosition, toTrackPosition, distance, _currentTrainSpeed * speedFactor, moveType, scenaryAtTarget));
            return completionPromise;
        }

        private IEnumerator MoveTrainCoroutine(IPromise completionPromise, float source, float target, float distance, float trainSpeed, TrainMoveType moveType, bool scenaryAtTarget)
        {
            // Clearing the flag stops a running LoopTrainCoroutine.
            _isLooping = false;
            // Duration is distance divided by speed. For example, 5 units at speed 5 with a factor
            // of 2.5 gives 0.4 s. If the distance is zero, the train is placed at the target in one
            // frame.
            float duration = distance / trainSpeed;
            float elapsed = 0;
            do
            {
                // Endpoints are recomputed each frame, so the train follows the track if the track
                // moves during the ride.
                Vector3 startPosition = Vector3.Lerp(_track.RearWorldPosition, _track.FrontWorldPosition, source);
                Vector3 endPosition = Vector3.Lerp(_track.RearWorldPosition, _track.FrontWorldPosition, target);

                if (scenaryAtTarget)
                {
                    _trainScenary.WorldPosition = endPosition;
                }
                else
                {
                    _trainScenary.WorldPosition = startPosition;
                }

                elapsed += Time.deltaTime;
                // Clamped to 1 so the last frame lands exactly on the end position; a zero
                // duration also yields 1.
                float progressionPercentage = duration > 0 ? Mathf.Min(elapsed, duration) / duration : 1f;
                float positionPercentage;
                switch(moveType)
                {
                    case TrainMoveType.Accelerate : positionPercentage = QuadIn(progressionPercentage); break;
                    case TrainMoveType.Deccelerate : positionPercentage = QuadOut(progressionPercentage); break;
                    case TrainMoveType.AccelerateDecellerate : positionPercentage = QuadInOut(progressionPercentage); break;
                    default : positionPercentage = progressionPercentage; break;
                }
                _train.WorldPosition = Vector3.Lerp(startPosition, endPosition, positionPercentage);
                
                FireTrainSystemAnimatedEvent(TrainModeType.Move);
                yield return null;
                
            } while (elapsed <= duration);

            // The loop exits on the first frame after elapsed passes duration. The train then
            // idles and an Idle frame is reported before the promise resolves.
            _train.Idle();
            FireTrainSystemAnimatedEvent(TrainModeType.Idle);
            completionPromise.Dispatch();
        }

        /// <summary>
        /// Starts slow: 0.5 maps to 0.25.
        /// </summary>
        private float QuadIn(float t)
        {
            return t*t;
        }

        /// <summary>
        /// Ends slow: t(2 - t), so 0.5 maps to 0.75.
        /// </summary>
        private float QuadOut(float t)
        {
            return -t * (t - 2);
        }

        /// <summary>
        /// Slow at both ends: 0.25 maps to 0.125, 0.5 to 0.5, and 0.75 to 0.875.
        /// </summary>
        public float QuadInOut(float t)
        {
            if((t *= 2) < 1) return 0.5f * t * t;
            return -0.5f * ((--t) * (t - 2) - 1.0f);
        }

        public void FireTrainSystemAnimatedEvent(TrainModeType moveMode)
        {
            // The move camera looks at the train itself, while the loop camera uses its own pivot.
            TrainMovementData trainMovementData = new TrainMovementData()
            {
                CameraLookAtMove = _train.WorldPosition,
                CameraLookAtLoop = _trainCameraLookAtPivotLoop.position,
                CameraPositionMove = _trainCameraPivotMove.position,
                CameraPositionLoop = _trainCameraPivotLoop.position,
                TrainPosition = _train.WorldPosition,
                TrainMode = moveMode
            };

            TrainSystemAnimating.SafeInvoke<TrainMovementData>(trainMovementData);
        }

		/// <summary>
		/// Divides the sign's scale by the ratio; for example, a ratio of 1.25 turns scale 1 into
		/// 0.8.
		/// </summary>
		public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
			_trainStationMinglePlayerSign.transform.localScale /= canvasScreenManager.GoldenAspectRatio;
        }
    }
}
