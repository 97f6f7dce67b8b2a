/*
 * Drives a board camera. Touch gestures from a TouchInputController tilt, orbit, pinch-zoom and
 * drag it around a pivot point on the ground. Four ValueToTween components animate scripted moves,
 * FOV changes, the return to a default pose and a top-down zoom-out. Each gesture handler changes
 * the rotation, _targetDistance or _targetPosition, then UpdatePosition places the camera
 * _targetDistance behind _targetPosition along its forward axis. RecalculateTargetData rebuilds
 * that pivot from the screen-center ray after snaps and finished tweens, so gestures resume from
 * where the camera actually looks. The parameterless Initialize should run before
 * Initialize(worldCenter, maxTileCount), since SnapToDefaultPosition restores _defaultFOV, which
 * is only read there.
 */
using BitBenderGames;
using BoardKings.GameCamera.Data;
using MideRel.Extensions;
using MideRel.JellyTween;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using System.Collections.Generic;
using UnityEngine;
using static MideRel.JellyTween.Base.Easing;

namespace BoardKings.GameCamera
{
    public class GameCameraView : View, IGameCameraView
    {
        /// <summary>
        /// Distance back from the board center, along the default view direction, at which
        /// GetCameraDefault places the camera. It is copied into _currentDefaultCameraDistance,
        /// which ChangeCameraDefault can override.
        /// </summary>
        [SerializeField] private float _defaultCameraDistance = 8.0f;
        [SerializeField] private float _followingSpeed = 5.0f;

        /// <summary>
        /// Compared in degrees with Quaternion.Angle in Update. It only applies after
        /// SoftStopFollowingTarget or PanCameraTo has allowed auto-stop.
        /// </summary>
        [Tooltip("Automatically stops following if the angle to rotate is less than this number")]
        [SerializeField] private float _autoStopFollowThreshold = 1.0f;

        /// <summary>
        /// x is used at zoom 0 (farthest) and y at zoom 1. The lerped value is the fraction by
        /// which a followed point is pulled toward the board center in
        /// UpdateCurrentTargetByPosition.
        /// </summary>
        [SerializeField] private Vector2 _followRatioFromCenter = new Vector2(0.1f, 0.4f);

        [SerializeField]
        [Tooltip("Translates between zoom (0..1) to the affect on follow speed")]
        private Vector2 _zoomFollowSpeedRatio = new Vector2(0.1f, 0.9f);

        [SerializeField] private float _orbitSpeed = 100.0f;
        /// <summary>
        /// Negative, so spreading the fingers (a growing pinch value) shrinks _targetDistance.
        /// Example: a pinch delta of 0.01 in a 0.016 s frame gives 0.01 * -5000 * 0.016 = -0.8
        /// units.
        /// </summary>
        [SerializeField] private float _zoomSpeed = -5000.0f;
        /// <summary>
        /// x applies at zoom 0 and y at zoom 1, so a drag moves the pivot further per pixel when
        /// the camera is far away.
        /// </summary>
        [SerializeField] private Vector2 _dragSpeed = new Vector2(2.0f, 0.4f);
        [SerializeField] private float _tiltSpeed = 10000.0f;
        [SerializeField] private float _tweenDuration = 1.0f;
        [SerializeField] private EaseType _cameraEasing;
        /// <summary>
        /// Allowed range of _targetDistance for pinch zoom (x closest, y farthest). These are also
        /// the endpoints of the 0..1 zoom value in UpdateCurrentZoom.
        /// </summary>
        [SerializeField] private Vector2 _zoomBoundaries = new Vector2(11, 53);

        /// <summary>
        /// Half-width of the drag area around _boardCenter at full board size. UpdateBoundaries
        /// scales it by _currentBoardSize.
        /// </summary>
        [SerializeField] private float _boundaryX = 10.0f;
        [SerializeField] private float _boundaryZ = 10.0f;
        [SerializeField] private Camera _mainCamera;
        [SerializeField] private Camera _uiCamera;

        /// <summary>
        /// Also caps the deltaTime used in UpdateDrag, so one long frame cannot multiply the drag
        /// distance.
        /// </summary>
        [Tooltip("The maximum time a frame should be for drag operation. Protection versus spikes.")]
        [SerializeField]
        private float _protectionTime = 0.1f;

        /// <summary>
        /// Only used when the frame took longer than _protectionTime; the drag step is then clamped
        /// to this length before it becomes world movement.
        /// </summary>
        [Tooltip("The maximum distance we can perform a under a spike .Protection versus spikes.")]
        [SerializeField]
        private float _projectionDistance = 0.5f;

        [SerializeField] private bool _allowPlayerControl = true;
        /// <summary>
        /// x of the ground point that the zoom-out ends above; the camera height there is
        /// _cameraZoomOutDefaultHeight.
        /// </summary>
        [SerializeField] private float _cameraZoomOutXoffset = -2.5f;
        private float _cameraZoomOutDefaultHeight = 70;

        /// <summary>
        /// Rotation a scripted move ends at. Identity means "look at _targetPosition instead".
        /// RecalculateTargetData resets it to identity after every transition.
        /// </summary>
        private Quaternion _targetRotation = Quaternion.identity;
        /// <summary>
        /// Zero marks "no drag started". UpdateDrag ignores updates until ResetDrag stores a
        /// nonzero position.
        /// </summary>
        private Vector2 _lastDragPosition = Vector2.zero;
        /// <summary>
        /// Drops the y component, so drags slide the pivot over the ground plane only.
        /// </summary>
        private static readonly Vector3 _dragScale = new Vector3(1, 0, 1);
        private float _defaultFOV;
        private TouchInputController _inputCont;

        //camera data
        private Vector3 _cameraDefaultPosition;
        /// <summary>
        /// Rotation the camera had when Initialize ran; ResetCameraDefault returns to it.
        /// </summary>
        private Quaternion _originalCameraRotation;
        /// <summary>
        /// Current default-pose settings. ChangeCameraDefault overrides them and ResetCameraDefault
        /// restores the serialized values.
        /// </summary>
        private Quaternion _currentDefaultCameraRotation;
        private Vector2 _currentFollowRatioRange;
        private bool _currentAllowPlayerControlState;

        private bool _isCameraMoveActive = true; //depending on game conditions move may be blocked
        /// <summary>
        /// The ground pivot: the point the camera orbits, zooms toward and drags, and the look-at
        /// point for tweens. RecalculateTargetData, the follow logic and the tween start methods
        /// all overwrite it, so its meaning depends on which of these ran last.
        /// </summary>
        private Vector3 _targetPosition;
        private Vector3 _startCameraFromPosition;
        private Quaternion _startCameraFromRotation;

        private Vector3 _destinationCameraPosition;
        /// <summary>
        /// Distance from the camera to _targetPosition along its forward axis. It is set by the
        /// screen-center raycast and changed by pinch zoom.
        /// </summary>
        private float _targetDistance;
        private float _currentDefaultCameraDistance;
        private Vector2 _lastTiltPosition = new Vector2();

        //follow
        private Transform _followTarget;
        /// <summary>
        /// Point being followed. Each frame it is refreshed from _followTarget when a transform is
        /// assigned; otherwise it keeps the point given to PanCameraTo.
        /// </summary>
        private Vector3 _followTargetPosition;
        /// <summary>
        /// The followed point after the pull toward the board center, flattened to y = 0. Update
        /// rotates toward this point.
        /// </summary>
        private Vector3 _currentFollowPosition;
        private bool _isFollowing;
        /// <summary>
        /// When true, Update ends the follow once the remaining rotation is under
        /// _autoStopFollowThreshold.
        /// </summary>
        private bool _canAutoStopFollowing;

        //boundaries
        private Vector3 _worldCenter;
        private Vector3 _boardCenter;
        private int _maxTileCount;
        /// <summary>
        /// tilesCount / _maxTileCount, set by UpdateBoardSize. It is 0 until that is called, which
        /// collapses the drag area to the board center's x and z.
        /// </summary>
        private float _currentBoardSize;
        /// <summary>
        /// x holds the world x limit and y holds the world z limit.
        /// </summary>
        private Vector2 _currentMinBoundary;
        private Vector2 _currentMaxBoundary;

        //rotation
        private float _lastTurnAngle;
        private float _lastPinch;
        /// <summary>
        /// 0 at the farthest allowed distance and 1 at the closest; see UpdateCurrentZoom.
        /// </summary>
        private float _currentZoom;
        private float _currentZoomFollowSpeedRatio;
        private float _currentFollowRatioFromCenter;

        //tweens
        private ValueToTween _cameraGoToTween;
        private ValueToTween _cameraGoToDefaultTween;
        private ValueToTween _cameraFOVTween;
        private ValueToTween _cameraZoomOutTween;
        /// <summary>
        /// Holds all four tweens so StopAllCameraTweensExcept can stop every one except those
        /// passed in.
        /// </summary>
        private List<ValueToTween> _cameraTweens;
        /// <summary>
        /// While above zero, Update pauses following. Completion handlers decrement it, the
        /// default-position tween sets it to 1 on start and 0 on finish, and
        /// SetCurrentPositionAsDefault clears it.
        /// </summary>
        private int _activeTransitionsCount;

        private Transform _cachedTransform;

        //events
        public Signal<bool> CameraFinishedMove { get; private set; }
        public Signal CameraFinishedMoveToDefaultPosition { get; private set; }
        public Signal CameraFinishedFollowing { get; private set; }
        public Signal CameraFinishedZoomOut { get; private set; }

        //other
        private bool _isInDefaultPosition;

        /// <summary>
        /// Field of view when the return to default began; MoveCameraToDefaultPosition blends from
        /// it to _defaultFOV.
        /// </summary>
        private float _fromFOVAnimationValue;

        /// <summary>
        /// Copied from MoveCameraData and sent with CameraFinishedMove when the go-to tween
        /// completes. RecalculateTargetData resets it to false.
        /// </summary>
        private bool _releaseCameraOnFinish;

        private bool IsTransitioning
        {
            get { return _activeTransitionsCount > 0; }
        }

        /// <summary>
        /// Looks up transform once and reuses it.
        /// </summary>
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

        public bool IsFollowing
        {
            get { return _isFollowing; }
        }

        /// <summary>
        /// Called by the injection framework after construction. It stores the starting field of
        /// view and rotation as defaults, subscribes the gesture handlers to the
        /// TouchInputController on this GameObject, and adds the four tween components with their
        /// completion handlers.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            //set events
            CameraFinishedMove = new Signal<bool>();
            CameraFinishedMoveToDefaultPosition = new Signal();
            CameraFinishedFollowing = new Signal();
            CameraFinishedZoomOut = new Signal();

            // Read before any tween exists, so SnapToDefaultPosition and the return-to-default
            // tween restore the FOV the scene started with.
            _defaultFOV = _mainCamera.fieldOfView;
            _inputCont = GetComponent<TouchInputController>();
            _inputCont.OnMultiTouchPanStart += CacheTiltPosition;
            _inputCont.OnMultiTouchPanUpdate += UpdateTilt;
            _inputCont.OnMultiTouchTurnStart += ResetLastTurnAngle;
            _inputCont.OnMultiTouchTurnUpdate += UpdateCameraOrbit;
            _inputCont.OnPinchStart += ResetPinch;
            _inputCont.OnPinchUpdate += UpdatePichZoom;
            _inputCont.OnDragStart += ResetDrag;
            _inputCont.OnDragUpdate += UpdateDrag;

            _originalCameraRotation = CachedTransform.rotation;
            _currentDefaultCameraRotation = _originalCameraRotation;
            _currentDefaultCameraDistance = _defaultCameraDistance;
            _cameraDefaultPosition = GetCameraDefault();
            _currentFollowRatioRange = _followRatioFromCenter;
            _currentAllowPlayerControlState = _allowPlayerControl;

            _cameraFOVTween = gameObject.AddComponent<ValueToTween>();
            _cameraFOVTween.OnValueChanged += ChangeCameraFOV;
            // Skips RecalculateTargetData while a go-to move is still running, because that would
            // replace the _targetPosition and _targetRotation the move is still lerping toward.
            // CameraFinishedMove is sent with false here.
            _cameraFOVTween.OnTweenComplete += delegate
            {
                _activeTransitionsCount--;
                if (!_cameraGoToTween.IsRunning)
                {
                    RecalculateTargetData();
                }
                CameraFinishedMove.Dispatch(false);
            };

            //init tweens
            _cameraGoToTween = gameObject.AddComponent<ValueToTween>();
            _cameraGoToTween.OnValueChanged += MoveCameraToPosition;
            _cameraGoToTween.OnTweenComplete += delegate
            {
                // Read before RecalculateTargetData runs, because that resets
                // _releaseCameraOnFinish to false.
                bool releaseCamera = _releaseCameraOnFinish;
                _activeTransitionsCount--;
                RecalculateTargetData();
                CameraFinishedMove.Dispatch(releaseCamera);
            };

            _cameraGoToDefaultTween = gameObject.AddComponent<ValueToTween>();
            _cameraGoToDefaultTween.OnValueChanged += MoveCameraToDefaultPosition;
            _cameraGoToDefaultTween.OnTweenComplete += delegate
            {
                // Set to zero rather than decremented, because this tween starts with the count
                // forced to 1.
                _activeTransitionsCount = 0;
                RecalculateTargetData();
                _isInDefaultPosition = true;
                CameraFinishedMoveToDefaultPosition.Dispatch();
            };

            _cameraZoomOutTween = gameObject.AddComponent<ValueToTween>();
            _cameraZoomOutTween.OnValueChanged += CameraZoomOutUpdate;
            _cameraZoomOutTween.OnTweenComplete += delegate
            {
                _activeTransitionsCount--;
                RecalculateTargetData();
                CameraFinishedZoomOut.Dispatch();
            };

            _cameraTweens = new List<ValueToTween>
            {
                _cameraGoToTween,
                _cameraGoToDefaultTween,
                _cameraFOVTween,
                _cameraZoomOutTween
            };

            // Derives the first pivot and zoom from where the camera currently looks.
            RecalculateTargetData();
        }

        /// <summary>
        /// Works on a copy, so removing the exceptions leaves _cameraTweens intact; only running
        /// tweens receive Stop.
        /// </summary>
        private void StopAllCameraTweensExcept(params ValueToTween[] exceptionList)
        {
            List<ValueToTween> stopTweens = new List<ValueToTween>(_cameraTweens);

            if (!exceptionList.IsNullOrEmpty())
            {
                foreach (ValueToTween exceptionTween in exceptionList)
                {
                    stopTweens.Remove(exceptionTween);
                }
            }
            foreach (ValueToTween stopTween in stopTweens)
            {
                if (stopTween.IsRunning)
                {
                    stopTween.Stop(true);
                }
            }
        }

        /// <summary>
        /// Steps back from the board center against the default view direction. Example: identity
        /// rotation, distance 8 and the center at the origin give (0, 0, -8).
        /// </summary>
        private Vector3 GetCameraDefault()
        {
            return _boardCenter - _currentDefaultCameraRotation * Vector3.forward * _currentDefaultCameraDistance;
        }

        /// <summary>
        /// Sets both centers and the tile count, then snaps to the default pose. _currentBoardSize
        /// is not changed here, so drag limits stay as they were until UpdateBoardSize.
        /// </summary>
        public void Initialize(Vector3 worldCenter, int maxTileCount)
        {
            _worldCenter = worldCenter;
            _boardCenter = _worldCenter;
            _maxTileCount = maxTileCount;
            _isInDefaultPosition = false;
            _cameraDefaultPosition = GetCameraDefault();

            SnapToDefaultPosition();
            UpdateBoundaries();
            RecalculateTargetData();
        }


        /// <summary>
        /// Re-enables movement only if the current default allows player control; with
        /// AllowPlayerControl false, gestures stay blocked.
        /// </summary>
        public void EnableCameraMovement()
        {
            _isCameraMoveActive = _currentAllowPlayerControlState;
        }

        public void DisableCameraMovement()
        {
            _isCameraMoveActive = false;
        }

        /// <summary>
        /// Only stores the new defaults; the camera stays where it is. Clearing
        /// _isInDefaultPosition makes StartMoveCameraToDefaultPositionAndFOV animate rather than
        /// report completion at once.
        /// </summary>
        public void ChangeCameraDefault(CameraDefaultData defaultData)
        {
            _boardCenter = defaultData.BoardCenter;
            _currentDefaultCameraRotation = defaultData.CameraRotation;
            _currentDefaultCameraDistance = defaultData.DefaultCameraDistance;
            _currentFollowRatioRange = defaultData.FollowRatioFromCenter;
            _currentAllowPlayerControlState = defaultData.AllowPlayerControl;

            _cameraDefaultPosition = GetCameraDefault();
            _isInDefaultPosition = false;
        }

        /// <summary>
        /// Adopts the current pose as the default without changing _currentDefaultCameraDistance or
        /// _boardCenter. It also clears the transition count, so following can resume.
        /// </summary>
        public void SetCurrentPositionAsDefault()
        {
            _currentDefaultCameraRotation = CachedTransform.rotation;
            _cameraDefaultPosition = CachedTransform.position;
            _activeTransitionsCount = 0;
            _isInDefaultPosition = true;
        }

        public void ResetCameraDefault()
        {
            _boardCenter = _worldCenter;
            _currentDefaultCameraRotation = _originalCameraRotation;
            _currentDefaultCameraDistance = _defaultCameraDistance;
            _currentFollowRatioRange = _followRatioFromCenter;
            _currentAllowPlayerControlState = _allowPlayerControl;

            _cameraDefaultPosition = GetCameraDefault();
            _isInDefaultPosition = false;
        }

        /// <summary>
        /// Stops every other tween so only this move drives the transform, and counts the move as a
        /// transition until its completion handler runs.
        /// </summary>
        private void StartMoveCameraToPosition(MoveCameraData moveCameraData)
        {
            StopAllCameraTweensExcept(_cameraGoToTween);

            _activeTransitionsCount++;

            // Falls back to _tweenDuration when MoveCameraData leaves Duration null.
            float duration = (moveCameraData.Duration.HasValue) ? moveCameraData.Duration.Value : _tweenDuration;
            _cameraGoToTween.Play(0, 1, duration, _cameraEasing);

            _startCameraFromPosition = CachedTransform.position;
            _startCameraFromRotation = CachedTransform.rotation;
            _destinationCameraPosition = moveCameraData.WorldPosition;
            _targetPosition = moveCameraData.LookAt;
            _releaseCameraOnFinish = moveCameraData.ReleaseCameraOnFinish;
        }

        /// <summary>
        /// A given rotation replaces looking at LookAt for the whole move. Without one,
        /// _targetRotation keeps its value, which RecalculateTargetData leaves at identity.
        /// </summary>
        public void StartMoveCameraToPositionAndRotation(MoveCameraData moveCameraData)
        {
            StartMoveCameraToPosition(moveCameraData);

            if (moveCameraData.Rotation.HasValue)
            {
                _targetRotation = moveCameraData.Rotation.Value;
            }
        }

        /// <summary>
        /// Tweens actual FOV values rather than 0..1, so ChangeCameraFOV assigns the tween value
        /// directly. Other tweens keep running, and the counted transition pauses following until
        /// this one completes.
        /// </summary>
        public void StartAnimatingFOV(float fieldOfView, float? duration)
        {
            duration = duration.HasValue ? duration.Value : _tweenDuration;
            _activeTransitionsCount++;
            _cameraFOVTween.Play(_mainCamera.fieldOfView, fieldOfView, duration.Value, _cameraEasing);
        }

        /// <summary>
        /// Places the camera at once without a tween, using Rotation if given and otherwise looking
        /// at LookAt. It then rebuilds the pivot from the new view.
        /// </summary>
        public void SnapCameraToPosition(MoveCameraData moveCameraData)
        {
            _isInDefaultPosition = false;
            CachedTransform.position = moveCameraData.WorldPosition;
            var rotation = (moveCameraData.Rotation.HasValue)
                ? moveCameraData.Rotation.Value
                : Quaternion.LookRotation(moveCameraData.LookAt - CachedTransform.position, Vector3.up);

            CachedTransform.rotation = rotation;
            RecalculateTargetData();
        }

        /// <summary>
        /// Dispatches immediately when already in the default pose, so listeners such as the one
        /// added by ZoomOutCamera continue without waiting.
        /// </summary>
        public void StartMoveCameraToDefaultPositionAndFOV()
        {
            if (_isInDefaultPosition)
            {
                CameraFinishedMoveToDefaultPosition.Dispatch();
                return;
            }
            StopAllCameraTweensExcept(_cameraGoToDefaultTween);
            _cameraGoToDefaultTween.Play(0, 1, _tweenDuration, _cameraEasing);
            _fromFOVAnimationValue = _mainCamera.fieldOfView;
            // Forced to 1 because every other tween has just been stopped.
            _activeTransitionsCount = 1;
            _startCameraFromPosition = CachedTransform.position;
            _startCameraFromRotation = CachedTransform.rotation;
            // Sets _targetPosition to the point now at screen center. MoveCameraToDefaultPosition
            // blends from looking at that point to the default rotation.
            RecalculateTargetData();
        }

        public void SnapToDefaultPosition()
        {
            CachedTransform.position = _cameraDefaultPosition;
            CachedTransform.rotation = _currentDefaultCameraRotation;
            _mainCamera.fieldOfView = _defaultFOV;
            _isInDefaultPosition = true;
            RecalculateTargetData();
        }

        /// <summary>
        /// Update turns the camera toward the target's position every frame. Auto-stop stays off
        /// until SoftStopFollowingTarget, so following lasts until StopFollowingTarget is called.
        /// </summary>
        public void StartFollowTarget(Transform target)
        {
            _followTarget = target.transform;
            _isFollowing = true;
            _canAutoStopFollowing = false;
            _isInDefaultPosition = false;
            UpdateCurrentFollowPosition();
        }

        public void SoftStopFollowingTarget()
        {
            _canAutoStopFollowing = true;
        }

        /// <summary>
        /// User requests are ignored, and no signal is sent, when the current default disallows
        /// player control. When nothing is being followed, the signal is still sent so waiting
        /// listeners are released.
        /// </summary>
        public void StopFollowingTarget(bool isUserInput)
        {
            if (isUserInput && !_currentAllowPlayerControlState)
            {
                return;
            }

            if (!_isFollowing)
            {
                CameraFinishedFollowing.Dispatch();
                return;
            }

            // Rebuilds the pivot from the actual view before clearing follow state, because
            // following only rotated the camera and left _targetPosition at the followed point.
            RecalculateTargetData();
            _followTarget = null;
            _isFollowing = false;
            _canAutoStopFollowing = false;
            _currentFollowPosition = Vector3.zero;
            CameraFinishedFollowing.Dispatch();
        }

        /// <summary>
        /// Turns toward a ground point with auto-stop already enabled, so the follow ends by itself
        /// once within _autoStopFollowThreshold. UpdateCurrentFollowPosition replaces this point
        /// with _followTarget's position whenever a follow transform is set.
        /// </summary>
        public void PanCameraTo(Vector3 lookAt)
        {
            _isFollowing = true;
            _canAutoStopFollowing = true;
            _isInDefaultPosition = false;
            _followTargetPosition = lookAt;
            UpdateCurrentTargetByPosition(lookAt);
        }

        /// <summary>
        /// Example: 30 tiles out of a 60-tile maximum gives 0.5, so with _boundaryX 10 the pivot
        /// may move 5 units either side of the board center.
        /// </summary>
        public void UpdateBoardSize(int tilesCount)
        {
            _currentBoardSize = tilesCount / (float) _maxTileCount;
            UpdateBoundaries();
        }

        /// <summary>
        /// The listener is added before the move starts, because the move dispatches synchronously
        /// when the camera is already in the default pose.
        /// </summary>
        public void ZoomOutCamera()
        {
            CameraFinishedMoveToDefaultPosition.AddOnce(ZoomOutCameraAfterDefaultPositionReached);
            StartMoveCameraToDefaultPositionAndFOV();
        }

        /// <summary>
        /// Moves from the default position to a point _cameraZoomOutDefaultHeight above
        /// (_cameraZoomOutXoffset, 0, 0), aiming at the ground point directly below it.
        /// </summary>
        private void ZoomOutCameraAfterDefaultPositionReached()
        {
            _activeTransitionsCount++;
            _cameraZoomOutTween.Play(0, 1, _tweenDuration, _cameraEasing);

            _startCameraFromPosition = _cameraDefaultPosition;
            _startCameraFromRotation = CachedTransform.rotation;

            _destinationCameraPosition = new Vector3(_cameraZoomOutXoffset, _cameraZoomOutDefaultHeight, 0);
            _targetPosition = new Vector3(_cameraZoomOutXoffset, 0, 0);
        }

        public Camera GetMainCamera()
        {
            return _mainCamera;
        }

        public Camera GetUICamera()
        {
            return _uiCamera;
        }

        /// <summary>
        /// Casts the screen-center ray of the Camera on this GameObject against the horizontal
        /// plane through the world origin and takes the point at the returned distance as the new
        /// pivot. Clearing the scripted rotation and release flag makes this the reset point after
        /// each transition.
        /// </summary>
        private void RecalculateTargetData()
        {
            var plane = new Plane(Vector3.zero, Vector3.forward, Vector3.right);
            Ray ray = GetComponent<Camera>().ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
            plane.Raycast(ray, out _targetDistance);
            _targetPosition = CachedTransform.position + ray.direction*_targetDistance;
            _targetRotation = Quaternion.identity;
            _releaseCameraOnFinish = false;
            UpdateCurrentZoom();
        }

        private void UpdateCurrentZoom()
        {
            // Example with bounds 11..53: a distance of 32 gives (53 - 32) / 42 = 0.5; a distance
            // of 53 gives 0 and 11 gives 1. Mathf.Lerp clamps its t, so the derived ratios stay
            // within their ranges.
            _currentZoom = (_zoomBoundaries.y - _targetDistance) / (_zoomBoundaries.y - _zoomBoundaries.x);
            // At zoom 0.5 with the default 0.1..0.9 range this gives 0.5, against 0.9 at full
            // zoom-in.
            _currentZoomFollowSpeedRatio = Mathf.Lerp(_zoomFollowSpeedRatio.x, _zoomFollowSpeedRatio.y, _currentZoom);
            _currentFollowRatioFromCenter = Mathf.Lerp(_currentFollowRatioRange.x, _currentFollowRatioRange.y,
                _currentZoom);
        }

        private void ResetDrag(Vector3 pos)
        {
            _lastDragPosition = pos;
        }

        private void CacheTiltPosition(Vector2 startTiltPosition)
        {
            _lastTiltPosition = startTiltPosition;
        }

        private void ResetLastTurnAngle()
        {
            _lastTurnAngle = 0f;
        }

        private void ResetPinch(float pinchDistance)
        {
            _lastPinch = pinchDistance;
        }

        /// <summary>
        /// Vertical finger movement changes pitch, kept between 20 and 80 degrees, and horizontal
        /// movement changes yaw. UpdatePosition then keeps the camera at the same distance from the
        /// pivot, so it orbits around the pivot instead of turning in place.
        /// </summary>
        private void UpdateTilt(Vector2 newTilt)
        {
            if (!_isCameraMoveActive)
            {
                return;
            }

            Vector3 rotation = CachedTransform.eulerAngles;
            Vector2 delta = (_lastTiltPosition - newTilt) * _tiltSpeed * Time.deltaTime;
            rotation.x = Mathf.Clamp(rotation.x + delta.y, 20f, 80f);
            rotation.y -= delta.x;
            CachedTransform.rotation = Quaternion.Euler(rotation);

            UpdatePosition();
            _lastTiltPosition = newTilt;
        }

        private void UpdateCameraOrbit(float angle)
        {
            if (!_isCameraMoveActive)
            {
                return;
            }

            Vector3 rotation = CachedTransform.eulerAngles;
            // Uses the change since the last update. ResetLastTurnAngle zeroes the stored angle
            // when a turn starts, so the first update applies the whole reported angle.
            rotation.y -= (angle - _lastTurnAngle) * Time.deltaTime * _orbitSpeed;
            CachedTransform.rotation = Quaternion.Euler(rotation);

            UpdatePosition();
            _lastTurnAngle = angle;
        }

        private void UpdatePichZoom(float pinch)
        {
            if (!_isCameraMoveActive)
            {
                return;
            }

            float delta = pinch - _lastPinch;
            _targetDistance += delta * _zoomSpeed * Time.deltaTime;
            _targetDistance = Mathf.Clamp(_targetDistance, _zoomBoundaries.x, _zoomBoundaries.y);

            UpdateCurrentZoom();
            UpdatePosition();
            _lastPinch = pinch;
        }

        private void UpdateDrag(Vector3 currentDragPosition)
        {
            // A zero last position means no drag start was recorded; moves are also ignored while
            // camera movement is blocked.
            if (_lastDragPosition == Vector2.zero || !_isCameraMoveActive)
            {
                return;
            }

            var screenSize = new Vector2(Screen.width, Screen.height);
            // Caps the frame time at _protectionTime so one long frame does not multiply the move.
            float deltaTime = Mathf.Clamp(Time.deltaTime, 0, _protectionTime);
            // Negated so the pivot moves opposite to the finger, and scaled by a drag speed picked
            // from _dragSpeed by the current zoom.
            Vector2 deltaMove = ((Vector2)currentDragPosition - _lastDragPosition)*deltaTime*
                                Mathf.Lerp(_dragSpeed.x, _dragSpeed.y, _currentZoom)*-1;

            // Scale to screen size from screen resolution.
            deltaMove.x = (deltaMove.x*(screenSize.x)*0.6f);
            deltaMove.y = (deltaMove.y*(screenSize.y));

            //dectect a spead change and limit the transform range
            if (Time.deltaTime > _protectionTime)
            {
                // Example: a 0.3 s frame whose drag step has length 2 is cut to
                // _projectionDistance 0.5, keeping its direction.
                deltaMove = deltaMove.normalized*Mathf.Clamp(deltaMove.magnitude, 0, _projectionDistance);
            }

            // Looking straight down leaves forward with no horizontal part, so world right stands
            // in for it.
            Vector3 forward = CachedTransform.forward == Vector3.down ? Vector3.right : CachedTransform.forward;
            // _dragScale drops y so the pivot stays on the ground plane.
            _targetPosition += Vector3.Scale(_dragScale, forward * deltaMove.y + CachedTransform.right * deltaMove.x);

            // Recomputed on each drag so board center or size changes take effect; the x bounds
            // clamp world x and the y bounds clamp world z.
            UpdateBoundaries();
            _targetPosition.x = Mathf.Clamp(_targetPosition.x, _currentMinBoundary.x, _currentMaxBoundary.x);
            _targetPosition.z = Mathf.Clamp(_targetPosition.z, _currentMinBoundary.y, _currentMaxBoundary.y);

            UpdatePosition();
            _lastDragPosition = currentDragPosition;
        }

        private void UpdateBoundaries()
        {
            _currentMinBoundary.Set(_boardCenter.x - _boundaryX*_currentBoardSize,
                _boardCenter.z - _boundaryZ*_currentBoardSize);
            _currentMaxBoundary.Set(_boardCenter.x + _boundaryX*_currentBoardSize,
                _boardCenter.z + _boundaryZ*_currentBoardSize);
        }

        private void UpdatePosition()
        {
            _isInDefaultPosition = false;
            // Every gesture ends here: the camera sits _targetDistance behind the pivot along its
            // current forward axis.
            CachedTransform.position = _targetPosition - CachedTransform.forward*_targetDistance;
        }

        private void Update()
        {
            // Only the rotation follows; the position stays put, and any running transition pauses
            // following.
            if (_isFollowing && !IsTransitioning)
            {
                UpdateCurrentFollowPosition();
                Quaternion targetRotation = Quaternion.LookRotation(_currentFollowPosition - CachedTransform.position);

                //if we're requested to stop following, check if we're within the stop threshold
                if (_canAutoStopFollowing &&
                    Quaternion.Angle(targetRotation, CachedTransform.rotation) < _autoStopFollowThreshold)
                {
                    // Passes false so the player-control check in StopFollowingTarget cannot block
                    // the auto-stop.
                    StopFollowingTarget(false);
                    return;
                }

                // Lerp factor example: 0.016 s * 5 * 0.5 = 0.04 of the remaining rotation per
                // frame, so turns ease out, and they are slower when zoomed out.
                CachedTransform.rotation = Quaternion.Lerp(CachedTransform.rotation, targetRotation,
                    Time.deltaTime*_followingSpeed*_currentZoomFollowSpeedRatio);
            }
        }

        private void UpdateCurrentFollowPosition()
        {
            if (_followTarget != null)
            {
                _followTargetPosition = _followTarget.position;
            }
            UpdateCurrentTargetByPosition(_followTargetPosition);
        }

        private void UpdateCurrentTargetByPosition(Vector3 position)
        {
            // Pulls the point toward the board center. Example: target (10, 0, 0), center at the
            // origin and ratio 0.25 give 10 - 10 * 0.25 = 7.5 on x. y is then flattened and the
            // result also becomes the pivot.
            _currentFollowPosition = position + (_boardCenter - position)*_currentFollowRatioFromCenter;
            _currentFollowPosition.y = 0;
            _targetPosition = _currentFollowPosition;
        }

        private void MoveCameraToPosition(float lerpValue)
        {
            _isInDefaultPosition = false;
            CachedTransform.position = Vector3.Lerp(_startCameraFromPosition, _destinationCameraPosition, lerpValue);
            // Identity means no explicit rotation, so the camera turns toward _targetPosition from
            // its interpolated position; an explicit rotation equal to identity is treated the
            // same way.
            Quaternion targetRotation = _targetRotation != Quaternion.identity
                ? _targetRotation
                : Quaternion.LookRotation(_targetPosition - transform.position);
            CachedTransform.rotation = Quaternion.Lerp(_startCameraFromRotation, targetRotation, lerpValue);
        }

        private void CameraZoomOutUpdate(float lerpValue)
        {
            _isInDefaultPosition = false;
            // Snaps yaw to the nearest multiple of 90, so the top-down view ends axis-aligned.
            // Example: a yaw of 130 gives round(1.44) * 90 = 90.
            var deltaY = Mathf.Round(CachedTransform.eulerAngles.y/90f)*90f;
            Quaternion targetRotation = Quaternion.LookRotation(_targetPosition - transform.position);
            // A pitch of 90 looks straight down.
            Quaternion destinationQ = Quaternion.Euler(90f, deltaY, targetRotation.eulerAngles.z);
            CachedTransform.position = Vector3.Lerp(_startCameraFromPosition, _destinationCameraPosition, lerpValue);
            CachedTransform.rotation = Quaternion.Lerp(_startCameraFromRotation, destinationQ, lerpValue);
        }

        private void MoveCameraToDefaultPosition(float lerpValue)
        {
            _isInDefaultPosition = false;
            CachedTransform.position = Vector3.Lerp(_startCameraFromPosition, _cameraDefaultPosition, lerpValue);
            // Starts from looking at the pivot recorded when the return began and ends at the
            // default rotation, with the field of view blended alongside.
            CachedTransform.rotation = Quaternion.Lerp(Quaternion.LookRotation(_targetPosition - CachedTransform.position), _currentDefaultCameraRotation, lerpValue);
            _mainCamera.fieldOfView = Mathf.Lerp(_fromFOVAnimationValue, _defaultFOV, lerpValue);
        }

        private void ChangeCameraFOV(float lerpValue)
        {
            _isInDefaultPosition = false;
            _mainCamera.fieldOfView = lerpValue;
        }
    }
}
