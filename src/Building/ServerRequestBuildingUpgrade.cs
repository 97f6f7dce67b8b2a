/*
 * Upgrade request carrying the price the client expects and the byte index of the building.
 */
using BoardKings.Economy;
using BoardKings.Game.Communication;

namespace BoardKings.Building
{
    public class ServerRequestBuildingUpgrade : BaseServerResourceRequest
    {
        public BKResource ExpectedPrice { get; set; }

        public byte BuildingIndexToUpgrade;

        public ServerRequestBuildingUpgrade() { }
    }
}
