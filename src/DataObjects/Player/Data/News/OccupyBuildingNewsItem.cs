/*
 * News item for another player taking ownership of one of the player's buildings; it keeps the
 * building index from its base, shows a fixed message and counts one occupied building.
 */
using BoardKings.News;
using BoardKings.Player;

namespace DataObjects.Player.Data.News
{
    public class OccupyBuildingNewsItem : BaseBuildingNewsItem
    {
        private readonly string OCCUPY_INFO_TEXT = "Owns one of your buildings";
        public OccupyBuildingNewsItem(BasePlayer byWhom, byte buildingIndex)
            : base(byWhom, buildingIndex)
        {
        }

        public override string GetInfoText()
        {
            return OCCUPY_INFO_TEXT;
        }

        public override void UpdateNewsAnalyticParam(NewsAnalyticParams newsAnalyticParam)
        {
            newsAnalyticParam.IncreaseBuildingsOccupied();
        }
    }
}
