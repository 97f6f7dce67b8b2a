/*
 * Serializable train modes: looping, moving or idle.
 */
using System;

namespace BoardKings.TrainSystem
{
    [Serializable]
    public enum TrainModeType
    {
        Loop,
        Move,
        Idle
    }
}
