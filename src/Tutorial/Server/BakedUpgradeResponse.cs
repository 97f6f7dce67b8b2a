/*
 * Scripted reply to a building upgrade, carrying the quests it hands out and, optionally, the
 * building to upgrade. Skipping the step sends an upgrade request to the mock server for the
 * building chosen below.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.Building;
using BoardKings.Game.ServerMock.Server;

namespace BoardKings.Tutorial.Server
{
    public class BakedUpgradeResponse : BaseBakedResponse<ServerResponseBuildingUpgrade>
    {
        public List<BuildingUpgradeData> NewQuests { get; set; }
        /// <summary>
        /// The building the step upgrades; null means the first current quest's building.
        /// </summary>
        public byte? BuildingIndexToUpgrade { get; set; }

        public BakedUpgradeResponse(BuildingUpgradeData[] newQuests, byte? buildingIndexToUpgrade = null)
        {
            // The passed array is copied into a new list, so changing NewQuests later leaves the
            // caller's array alone.
            NewQuests = new List<BuildingUpgradeData>(newQuests);
            BuildingIndexToUpgrade = buildingIndexToUpgrade;
        }

        public override void SkipStep(TutorialMockServer server, MockServerPlayerData playerData)
        {
            var request = new ServerRequestBuildingUpgrade();
            // A baked index comes first, then the building of the first current quest. With
            // neither, the request keeps its default index.
            if (BuildingIndexToUpgrade.HasValue)
            {
                request.BuildingIndexToUpgrade = BuildingIndexToUpgrade.Value;
            }
            else if (playerData.CurrentQuests != null && playerData.CurrentQuests.Any())
            {
                request.BuildingIndexToUpgrade = playerData.CurrentQuests.First().BuildingIndexToUpgrade;
            }
            server.MockUpgrade(request);
        }
    }
}
