/*
 * Describes one step of a police car's movement: where it goes, how many seconds it takes and
 * which easing curve it uses.
 */
using static MideRel.JellyTween.Base.Easing;
using UnityEngine;

namespace BoardKings.Police
{
    public struct PoliceTweenData
    {
        public Vector3 TargetPosition;
        public float TravelTime;
        public EaseType EaseType;

        public PoliceTweenData(Vector3 targetPosition, float travelTime, EaseType easeType)
        {
            this.TargetPosition = targetPosition;
            this.TravelTime = travelTime;
            this.EaseType = easeType;
        }
    }
}
