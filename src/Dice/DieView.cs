/*
 * Drives one die: it exposes its animator, face mapper and rotation pivot to the animation view,
 * applies skin and effect power, and detects ground bounces from its motion. Each frame, Update
 * compares the die's height with the previous frame. A change from falling to rising counts as a
 * bounce and is sent through OnDieHitGroundSignal with a counter that ResetHitSequenceCounter
 * clears for each throw.
 */
using BoardKings.MultiplierEffects;
using BoardKings.Themes.Data;
using BoardKings.Utils;
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

namespace BoardKings.Dice
{
    public class DieView : View
    {
        private enum VerticalDirectionType
        {
            Up,
            Down,
            None
        }

        /// <summary>
        /// DieMediator forwards this to the global hit signal.
        /// </summary>
        public Signal<DieBounceData> OnDieHitGroundSignal = new Signal<DieBounceData>();

        [SerializeField] private DiceFxTrail _fxTrail;
        [SerializeField] private Animator _animator;
        [SerializeField] private DieFaceMapper _faceMapper;
        [SerializeField] private Transform _rotationPivot;

        /// <summary>
        /// Starts as None, so the first frame can never count as a bounce.
        /// </summary>
        private VerticalDirectionType _lastVerticalDirection = VerticalDirectionType.None;
        private Vector3 _lastPosition;
        /// <summary>
        /// A byte counter, so it wraps to 0 after 255 bounces.
        /// </summary>
        private byte _hitCounter;
        private IDiceSkinAssets _lastSetSkin;
        private DiceFxParametersPerPower _fxParameters;

        public Animator Animator
        {
            get { return _animator; }
        }

        public DieFaceMapper DieFaceMapper
        {
            get { return _faceMapper; }
        }

        public Transform RotationPivot
        {
            get { return _rotationPivot; }
        }

        public void ResetHitSequenceCounter()
        {
            _hitCounter = 0;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void ApplyCurrentThemeToDice(IDiceSkinAssets currentDiceSkin)
        {
            // A skin instance that was already applied last time is skipped.
            if (currentDiceSkin == null || currentDiceSkin == _lastSetSkin)
            {
                return;
            }

            ThemeUtils.ChangeDiceSkin(RotationPivot.gameObject, currentDiceSkin);

            _lastSetSkin = currentDiceSkin;
        }

        public void SetPower(DiceFxParametersPerPower fxParameters)
        {
            _fxParameters = fxParameters;
            _fxTrail.SetPower(fxParameters);
        }

        private void OnContact(Vector3 currPos)
        {
            // Movement over the last frame, mirrored about the up axis; for example, (1, -2, 0)
            // becomes (1, 2, 0).
            Vector3 inVector = currPos - _lastPosition;

            Vector3 originalReflected = Vector3.Reflect(inVector, Vector3.up);

            // The hit point is the previous frame's position, the lowest point seen before rising.
            var bounceData = new DieBounceData
            {
                HitSequence = _hitCounter++,
                HitPosition = _lastPosition,
                HitInDirection = originalReflected,
                FXPower = _fxParameters
            };

            OnDieHitGroundSignal.Dispatch(bounceData);
        }

        private VerticalDirectionType CalculateVerticalDirection(Vector3 previousPosition, Vector3 currentPosition)
        {
            VerticalDirectionType currDir;

            if (currentPosition.y < previousPosition.y)
            {
                currDir = VerticalDirectionType.Down;
            }
            else if (currentPosition.y > previousPosition.y)
            {
                currDir = VerticalDirectionType.Up;
            }
            else
            {
                currDir = VerticalDirectionType.None;
            }

            return currDir;
        }

        private void Update()
        {
            VerticalDirectionType currVertDir = CalculateVerticalDirection(_lastPosition, transform.position);
            // A bounce needs the previous frame falling and this one rising, so a frame with no
            // height change in between breaks the pattern.
            bool goingDownBeforeHit = _lastVerticalDirection == VerticalDirectionType.Down;
            bool goingUp = currVertDir == VerticalDirectionType.Up;

            bool hit = goingDownBeforeHit && goingUp;

            if (hit)
            {
                OnContact(transform.position);
            }
            _lastVerticalDirection = currVertDir;
            _lastPosition = transform.position;
        }
    }
}
