/*
 * Groups one PopulationResourceRange each for coins, gems and rolls so Unity serializes them
 * together.
 */
using System;

namespace BoardKings.Population.ObnoNo.Scripts.Classes
{
    [Serializable]
    public class PopulationResourcesRanges
    {
        public PopulationResourceRange Coins;
        public PopulationResourceRange Gems;
        public PopulationResourceRange Rolls;

        public PopulationResourcesRanges()
        {
        }
    }
}
