/*
 * Serializable inspector settings for one resource type; Header attributes group the int and long
 * bounds, and Range limits the multiplier to 0 to 1.
 */
using System;
using UnityEngine;

namespace BoardKings.Population.ObnoNo.Scripts.Classes
{
    [Serializable]
    public class PopulationResourceRange
    {
        public PopulationResourceType ResourceType;
        [Header("Add Portion")]
        public int DebugAddMin;
        public int DebugAddMax;
        [Header("Range Portion")]
        public long PartionMin;
        public long PartionMax;
        [Range(0.0f, 1.0f)]
        public float SmallPortionsMultiplier;
    }
}
