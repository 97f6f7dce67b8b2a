/*
 * Moves an object from where it stands to a pose in front of the main game camera over a set
 * duration, and resolves a promise when it arrives. StartAnimating records the starting pose, and
 * Update then advances a 0..1 progress value each frame. Update recomputes the target from the
 * camera every frame, so the target follows a moving camera. Subclasses decide in ApplyValues how
 * progress maps to position and rotation. SkipToEnd jumps to the final frame, and
 * ResetToInitialState restores the recorded pose.
 */
using System.Linq;
using MideRel.Utils;
using RSG;
using UnityEngine;

namespace BoardKings.Animation
{
    public abstract class BaseToCameraAnimationController : MonoBehaviour
    {
        private float _animationProgress = 0;
        private bool _animating;

        private Vector3 _initialPosition;
        private Vector3 _targetPosition;
        /// <summary>
        /// True from StartAnimating until the next reset; it stops ResetToInitialState from
        /// restoring a pose that was never recorded.
        /// </summary>
        private bool _positionDirty;
        
        private Quaternion _initialRotation;
        private Quaternion _targetRotation;

        [SerializeField] private float _animationDuration = 1;
        [SerializeField] private Vector3 _finalOffsetFromCamera = new Vector3(0, 0, 4);
        [SerializeField] private Vector3 _finalLocalRotation;
        
        /// <summary>
        /// Replaced on every fresh start, so a caller that holds an older promise is not tied to
        /// later runs.
        /// </summary>
        private Promise _promise = new Promise();

        public Vector3 FinalOffsetFromCamera
        {
            get { return _finalOffsetFromCamera; }
            set { _finalOffsetFromCamera = value; }
        }

        public Vector3 FinalLocalRotation
        {
            get { return _finalLocalRotation; }
            set { _finalLocalRotation = value; }
        }
        
        
        // ---------------------------------
        // Commands
        // ---------------------------------
        public IPromise StartAnimating()
        {
            // A call during a running animation keeps the original start pose and returns the same
            // promise instead of restarting.
            if (_animating)
            {
                return _promise;
            }
            _promise = new Promise();
            _positionDirty = true;
            _initialPosition = transform.position;
            _initialRotation = transform.rotation;
            _animating = true;
            RefreshFinalState();
            return _promise;
        }

        public void ResetToInitialState()
        {
            // Without a recorded pose there is nothing to restore, so repeated resets do nothing.
            if (!_positionDirty)
            {
                return;
            }
            _positionDirty = false;
            transform.position = _initialPosition;
            transform.rotation = _initialRotation;
            _animating = false;
            _animationProgress = 0;
            // A reset during an animation resolves the waiting promise so callers are not left
            // pending. The state check skips a promise that Update has already resolved.
            if (_promise.CurState == PromiseState.Pending)
            {
                _promise.Resolve();
            }
        }

        private void RefreshFinalState()
        {
            _targetPosition = CalculateTargetPosition(BoardKings.GameCamera.RootCamera.MainGameCamera.transform);
            _targetRotation = CalculateFinalRotation(BoardKings.GameCamera.RootCamera.MainGameCamera.transform.rotation);
        }

        /// <summary>
        /// Adds the offset in camera space to the camera position. With the default offset (0, 0,
        /// 4) the target lies 4 units along the camera's forward direction, and an x of 1 would
        /// move it 1 unit to the camera's right.
        /// </summary>
        public Vector3 CalculateTargetPosition(Transform cameraTransform)
        {
            var animationTargetPosition = cameraTransform.position +  new[]
                {
                    // Distance from camera
                    cameraTransform.forward * _finalOffsetFromCamera.z,

                    // Horizontal offset in camera space
                    cameraTransform.right * _finalOffsetFromCamera.x,

                    // Vertical offset in camera space
                    cameraTransform.up * _finalOffsetFromCamera.y
                }.Aggregate((Vector3 total, Vector3 current) => total + current);
            return animationTargetPosition;
        }

        /// <summary>
        /// Applies the local Euler offset after the camera rotation. An offset of (0, 180, 0), for
        /// example, turns the object's forward direction back toward the camera.
        /// </summary>
        public Quaternion CalculateFinalRotation(Quaternion cameraRotation) {
            return cameraRotation * Quaternion.Euler(_finalLocalRotation);
        }



        public void SkipToEnd()
        {
            if (!_animating)
            {
                return;
            }
            // The next Update sees progress at 1, applies the final pose and resolves the promise.
            _animationProgress = 1;
        }

        private void Update()
        {
            if (!_animating)
            {
                return;
            }
            // The target is recomputed before ticking, so camera movement during the animation
            // changes where the object ends up.
            RefreshFinalState();

            if (_animationProgress < 1f)
            {
                // With a duration of 1 and frames of about 0.016 seconds this takes about 63
                // frames. The last increment can pass 1 slightly, so one tick may receive a value
                // such as 1.01 before the final branch applies exactly 1 on the next frame.
                _animationProgress += Time.deltaTime / _animationDuration;
                AnimationTick(_animationProgress);
            }
            else
            {
                // Completion takes one extra frame after progress reaches 1. That frame applies
                // the exact end pose and resets progress to 0 so a later start begins from zero.
                AnimationTick(1f);
                _animating = false;
                _animationProgress = 0;
                _promise.Resolve();
            }
        }

        private void AnimationTick(float progress)
        {
            ApplyValues(progress, _initialPosition, _initialRotation, _targetPosition, _targetRotation);
        }

        public abstract void ApplyValues(float animationProgress,
            Vector3 initialPosition,
            Quaternion initialRotation,
            Vector3 targetPosition,
            Quaternion targetRotation);
    }
}
