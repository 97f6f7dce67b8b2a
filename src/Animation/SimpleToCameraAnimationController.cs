/*
 * Moves and turns the object toward the camera-relative target, with one curve shaping position
 * and one shaping rotation. Both lerps clamp, so a curve value above 1 stops at the target instead
 * of overshooting.
 */
using UnityEngine;

namespace BoardKings.Animation
{
    public class SimpleToCameraAnimationController : BaseToCameraAnimationController
    {
        [SerializeField] private AnimationCurve _rotationCurve = AnimationCurve.Linear(0, 0, 1, 1);
        [SerializeField] private AnimationCurve _positionCurve = AnimationCurve.Linear(0, 0, 1, 1);

        public override void ApplyValues(float animationProgress,
            Vector3 initialPosition,
            Quaternion initialRotation,
            Vector3 targetPosition,
            Quaternion targetRotation)
        {
            // With the default linear curve, progress 0.5 puts the object halfway between the
            // start and the target.
            transform.position = Vector3.Lerp(initialPosition, targetPosition, _positionCurve.Evaluate(animationProgress));
            transform.rotation = Quaternion.Lerp(initialRotation, targetRotation, _rotationCurve.Evaluate(animationProgress));
        }
    }
}
