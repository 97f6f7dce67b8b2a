/*
 * Serializable movement profiles: speeding up, slowing down, or both.
 */
using System;

namespace BoardKings.TrainSystem
{
    [Serializable]
    public enum TrainMoveType
    {
        Accelerate,
        Deccelerate,
        AccelerateDecellerate
    }
}
