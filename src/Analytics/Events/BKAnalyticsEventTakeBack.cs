/*
 * Take_Back session event recording the building involved, with its level and type, and the remote
 * user's id and travel type. All values are copied into public fields by the constructor.
 */
using BoardKings.Mingleboard.Data;
using Newtonsoft.Json;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventTakeBack : BaseBKAnalyticsSessionEvent
    {
        public int BuildingLevel;
        public string BuildingType;
        public byte BuildingTileId;
        public byte BuildingId;

        /// <summary>
        /// Default of null because a remote user id may be absent.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        public string RemoteUserId;
        public string RemoteUserType;

        public BKAnalyticsEventTakeBack(int buildingLevel, byte pathTileId,
            byte buildingTileId, string buildingType, string remoteUserId, TravelType remoteUserType) : base("Take_Back")
        {
            BuildingLevel = buildingLevel;
            BuildingType = buildingType;
            BuildingTileId = pathTileId;
            BuildingId = buildingTileId;
            RemoteUserId = remoteUserId;
            // The travel type enum is stored by name, for example Friend.
            RemoteUserType = remoteUserType.ToString();
        }
    }
}
