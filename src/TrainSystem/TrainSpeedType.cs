/*
 * Serializable train speeds: slow, normal or fast.
 */
using System;

namespace BoardKings.TrainSystem
{
    [Serializable]
    public enum TrainSpeedType
    {
        Slow,
        Normal,
        Fast
    }
}
