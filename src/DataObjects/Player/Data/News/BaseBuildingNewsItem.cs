/*
 * Base for news items about one building, identified by a byte index; it adds that index to the
 * acting player and gives a fallback message that subclasses replace.
 */
using BoardKings.Player;

namespace DataObjects.Player.Data.News
{
    public abstract class BaseBuildingNewsItem : BaseNewsItem
    {
        private readonly string BASE_CLASS_INFO_TEXT = "Something happened, but we're not sure what";

        protected BaseBuildingNewsItem(BasePlayer byWhom, byte buildingIndex)
            : base(byWhom)
        {
            BuildingIndex = buildingIndex;
        }

        public byte BuildingIndex { get; set; }

        public override string GetInfoText()
        {
            return BASE_CLASS_INFO_TEXT;
        }
    }
}
