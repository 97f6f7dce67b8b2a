/*
 * Serializable settings for one upgrade animation, read by UpgradeAnimationController. Duration
 * and switchTime are in seconds, and each curve is evaluated at a time fraction from 0 to 1, with
 * yaw given as a fraction of a full turn.
 */
using System;
using UnityEngine;

namespace BoardKings.Building
{
    [Serializable]
    public class UpgradeAnimationData
    {
        [SerializeField]
        public float duration = 1F;
        [SerializeField]
        public float switchTime = 0.5F;
        [SerializeField]
        public AnimationCurve yPositionCurve = new AnimationCurve();
        [SerializeField]
        public AnimationCurve yRotationCurve = new AnimationCurve();
        /// <summary>
        /// Holds exactly three curves, one each for x, y and z scale, in that order.
        /// </summary>
        [SerializeField]
        public AnimationCurve[] scaleCurves = new[]
        {
            new AnimationCurve(),
            new AnimationCurve(),
            new AnimationCurve()
        };
    }
}
