/*
 * Pairs per-resource claim counts with the total resource amount claimed.
 */
using BoardKings.Economy;

namespace BoardKings.Population
{
    public class PartyResourcesResult
    {
        public ResourceClaims PartyResourceClaims { get; set; }

        public BKResource TotalPartyResourcesClaimed { get; set; }
    }
}
