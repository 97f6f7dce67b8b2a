/*
 * Counts of coin, gem and energy claims. Clone copies all three fields; since the struct holds
 * only ints, plain assignment gives the same copy.
 */
namespace BoardKings.Population
{
    public struct ResourceClaims
    {
        public int TotalCoinClaims;
        public int TotalGemClaims;
        public int TotalEnergyClaims;

        public ResourceClaims Clone()
        {
            return new ResourceClaims
            {
                TotalCoinClaims = TotalCoinClaims,
                TotalEnergyClaims = TotalEnergyClaims,
                TotalGemClaims = TotalGemClaims
            };
        }
    }
}
