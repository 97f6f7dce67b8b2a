/*
 * Animates toward the camera-relative target with six separate curves, one for each position axis
 * and one for each Euler rotation axis. All interpolation is unclamped, so a curve that goes
 * outside 0..1 makes that axis overshoot or pull back past its start. Curves set per axis let
 * position and rotation follow different timing, for example a rise on y that finishes before the
 * approach on z.
 */
using UnityEngine;

namespace BoardKings.Animation
{
    internal class SplitCurveToCameraAnimationController : BaseToCameraAnimationController
    {
        [SerializeField] private AnimationCurve _rotationXCurve = AnimationCurve.Linear(0, 0, 1, 1);
        [SerializeField] private AnimationCurve _rotationYCurve = AnimationCurve.Linear(0, 0, 1, 1);
        [SerializeField] private AnimationCurve _rotationZCurve = AnimationCurve.Linear(0, 0, 1, 1);
        [SerializeField] private AnimationCurve _positionXCurve = AnimationCurve.Linear(0, 0, 1, 1);
        [SerializeField] private AnimationCurve _positionYCurve = AnimationCurve.Linear(0, 0, 1, 1);
        [SerializeField] private AnimationCurve _positionZCurve = AnimationCurve.Linear(0, 0, 1, 1);

        public override void ApplyValues(float animationProgress,
            Vector3 initialPosition,
            Quaternion initialRotation,
            Vector3 targetPosition,
            Quaternion targetRotation)
        {
            // Each coordinate is interpolated with its own curve. A y curve returning 1.2, for
            // example, places the object 20% of the y distance beyond the target height.
            transform.position = new Vector3(
                Mathf.LerpUnclamped(initialPosition.x, targetPosition.x, _positionXCurve.Evaluate(animationProgress)),
                Mathf.LerpUnclamped(initialPosition.y, targetPosition.y, _positionYCurve.Evaluate(animationProgress)),
                Mathf.LerpUnclamped(initialPosition.z, targetPosition.z, _positionZCurve.Evaluate(animationProgress)));

            // The start and target rotations are split into single-axis rotations taken from their
            // Euler angles, and each axis is interpolated on its own curve.
            var rotationX = Quaternion.LerpUnclamped(
                Quaternion.Euler(new Vector3(initialRotation.eulerAngles.x, 0, 0)),
                Quaternion.Euler(new Vector3(targetRotation.eulerAngles.x, 0, 0)),
                _rotationXCurve.Evaluate(animationProgress));
            var rotationY = Quaternion.LerpUnclamped(
                Quaternion.Euler(new Vector3(0, initialRotation.eulerAngles.y, 0)),
                Quaternion.Euler(new Vector3(0, targetRotation.eulerAngles.y, 0)),
                _rotationYCurve.Evaluate(animationProgress));
            var rotationZ = Quaternion.LerpUnclamped(
                Quaternion.Euler(new Vector3(0, 0, initialRotation.eulerAngles.z)),
                Quaternion.Euler(new Vector3(0, 0, targetRotation.eulerAngles.z)),
                _rotationZCurve.Evaluate(animationProgress));

            // The order Y, then X, then Z rebuilds a rotation in the same order Quaternion.Euler
            // uses, so when all curves equal 1 the result matches the target's Euler angles.
            transform.rotation = rotationY * rotationX * rotationZ;
        }
    }
}
