/*
 * Describes one remote player's move: start tile, step count, the landing action, and what that
 * landing changed, such as cop positions, quests, tiles, income, bunnies, collection timing,
 * landmark and cop offer price. The event service raises RemotePlayerMoved with it.
 */
using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Mingleboard.Data;
using BoardKings.RemoteEventService.Messages.Data;
using BoardKings.RemoteEventService.Messages.Players.Common;

namespace BoardKings.RemoteEventService.Messages.Players
{
    public class RemotePlayerMoveMessage : BaseRemotePlayerMessage
    {
        public RemotePlayerMoveMessage()
        {
        }

        public byte StepCount { get; set; }
        public byte StartTile { get; set; }
        /// <summary>
        /// Nullable members stay null when their value is absent from the JSON, which keeps "not
        /// sent" apart from zero.
        /// </summary>
        public byte? NewCopPosition { get; set; }
        public List<byte> NewCopPositions { get; set; }
        public RealTimeLandingActionType ActionType { get; set; }
        public List<BuildingUpgradeData> NewQuests { get; set; }
        public List<RemotePathTileData> RemoteBoardTileData { get; set; }
        public BKResource? RoundIncome { get; set; }
        public BKResource? MaxRoundIncome { get; set; }
        public byte NumberOfLostBunnies { get; set; }
        public byte NumberOfNewBunnies { get; set; }
        public long? NextCollectionUnixTimestamp { get; set; }
        public int CollectionIntervalInSeconds { get; set; }
        public int LandmarkId { get; set; }
        public int? CopOfferPrice { get; set; }

        /// <summary>
        /// Shows only the sender, the start tile and the action type; the other fields are left
        /// out.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[RemotePlayerMoveMessage:{0} FromTile={1}, ActionType={2}]", SenderPublicPlayerId, StartTile, ActionType);
        }
    }
}
