/*
 * Moves the transform to a tile in a jump spread over a coroutine, blending position and rotation
 * by the fraction of time elapsed. Height comes from the data's jump curve, rebuilt so it starts
 * at the current height and ends at the target height. Optional vertical and horizontal curves add
 * extra spin. The ticked callback runs on each pass and onFinished after the last one; then any
 * post-step delay is waited out.
 */
using System;
using System.Collections;
using BoardKings.Game;
using BoardKings.Player;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Utils.Animations
{
    public class Jumper : MonoBehaviour
    {
        public IEnumerator AnimateToTile(PlayerStepAnimationData animationData, Vector3 finalPosition, Quaternion finalRotation, float distanceToNextTile, float animationPlaybackSpeed = 1f, Action ticked = null, Action onFinished = null)
        {
            var animationCurve = GetAdjustedJumpCurve(animationData.JumpCurve, finalPosition.y);
            float animationPostDelay = animationData.PostStepDelay;
            // Duration scales with distance and with the speed value, so a larger value is slower;
            // for example, step 0.3 s, distance 2 and speed 1.5 give 0.9 s.
            float animationDuration = animationData.StepDuration * distanceToNextTile * animationPlaybackSpeed;
            Vector3 jumpFromPosition = transform.position;
            Quaternion fromRotation = transform.rotation;
            float elapsed = 0.0f;

            do
            {
                //- early exit
                if (elapsed > 0.0f)
                {
                    yield return null;
                }
                // Clamped so the last pass uses t of exactly 1 and the loop ends at the final
                // position and rotation.
                elapsed = Mathf.Min(elapsed + Time.deltaTime, animationDuration);
                float t = elapsed / animationDuration;
                float localHeight = animationCurve.Evaluate(t);
                Vector3 currentJumpBasePosition = Vector3.Lerp(jumpFromPosition, finalPosition, t);
                // The curve height replaces the lerped Y outright, so the curve holds absolute
                // heights.
                currentJumpBasePosition.y = localHeight;
                transform.position = currentJumpBasePosition;
                transform.rotation = Quaternion.Lerp(fromRotation, finalRotation, t);

                //- rotate player
                var verticalCurve = animationData.VerticalRotationCurve;
                // Curves with fewer than two keys are skipped. The spin is the curve value times
                // 90 degrees, added after the base rotation is reset each pass, so it does not
                // accumulate.
                if (verticalCurve != null && verticalCurve.length >= 2)
                {
                    transform.RotateAround(transform.position, transform.right, verticalCurve.Evaluate(t) * 90);
                }
                var horizontalCurve = animationData.HorizontalRotationCurve;
                if (horizontalCurve != null && horizontalCurve.length >= 2)
                {
                    transform.RotateAround(transform.position, transform.up, horizontalCurve.Evaluate(t) * 90);
                }

                ticked.SafeInvoke();
            }
            while (elapsed < animationDuration);

            onFinished.SafeInvoke();
            // apply any post animation delay
            if (animationPostDelay > 0f)
            {
                yield return new WaitForSeconds(animationPostDelay);
            }
        }

        /// <summary>
        /// The first key becomes the current height and the last the target height. Each middle key
        /// keeps its value as an offset added to the height lerped at its time. For example, going
        /// from 0 to 2, a key at time 0.5 with value 1 becomes 2.
        /// </summary>
        private AnimationCurve GetAdjustedJumpCurve(AnimationCurve additionCurve, float nextTileHeight)
        {
            var @newKeys = additionCurve.keys;
            @newKeys[0].value = transform.position.y;
            //- late sample, middle ones should always be sampled from early sample, but first and last must be exact
            for (int i = 1; i < @newKeys.Length - 1; i++)
            {
                var pos = Mathf.Lerp(transform.position.y, nextTileHeight, (float)@newKeys[i].time);
                @newKeys[i].value += pos;
            }
            @newKeys[@newKeys.Length - 1].value = nextTileHeight;
            return new AnimationCurve(@newKeys);
        }

    }
}
