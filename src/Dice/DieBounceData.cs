/*
 * Data for one die bounce: sequence number, hit point, reflected direction and power.
 */
using BoardKings.MultiplierEffects;
using UnityEngine;

namespace BoardKings.Dice
{
    public class DieBounceData
    {
        public byte HitSequence;
        public Vector3 HitPosition;
        public Vector3 HitInDirection;
        public DiceFxParametersPerPower FXPower;
    }
}
