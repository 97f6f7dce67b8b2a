/*
 * Server reply to a layout game operation. It adds a prize, updated progression, a high flag, an
 * optional points delta, completion and replay flags, and a completed mini-game count to the
 * player-resource response.
 */
using BoardKings.Game.Communication;

namespace BoardKings.LayoutGame
{
    public class ServerResponseLayoutGameOperation : BaseServerPlayerResourceResponse
    {
        public LayoutGamePrizeData Prize { get; set; }

        public LayoutGameProgression Progression { get; set; }

        public bool IsHigh { get; set; }

        public int? PointsDelta { get; set; }

        public bool LayoutGameCompleted { get; set; }

        public bool LayoutGameReplayable { get; set; }

        public int NumberOfCompletedMiniGames { get; set; }
    }
}
