/*
 * Timer bounds default to 1 and 4; the multiplier defaults to 2 and the inspector limits it to 1
 * to 10.
 */
using System;
using UnityEngine;

namespace BoardKings.Population.ObnoNo.Scripts.Classes
{
    [Serializable]
    public class PopulationTimerData
    {
        public float Min = 1;
        public float Max = 4;

        [Range(1.0f, 10.0f)]
        public float SmallPortionsTimerMultiplier = 2;
    }
}
