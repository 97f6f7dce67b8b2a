/*
 * Point progress of a layout game: current, start and end points, plus a nullable refresh
 * timestamp, total refresh time and points-refresh value.
 */
using BoardKings.Economy;
using BoardKings.Cards;

namespace BoardKings.LayoutGame
{
    public class LayoutGameProgression
    {
        public int CurrentPoints { get; set; }

        public int StartPoints { get; set; }

        public int EndPoints { get; set; }

        public long? RefreshTimestamp { get; set; }

        public int? TotalRefreshTime { get; set; }

        public int? PointsRefresh { get; set; }
    }
}
