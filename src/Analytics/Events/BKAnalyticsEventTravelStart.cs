/*
 * Travel_Start session event describing the player being visited: type, id, score, progression
 * level, police balance and whether revenge is available. It keeps two forms of the travel type.
 * The public RemoteUserType string can single out suggested friends. The private enum drives the
 * reduced Facebook and AppsFlyer dictionary, which tells only friend visits from all other visits.
 * Both overrides share one helper, so they always return the same single-entry dictionary and
 * never null.
 */
using System.Collections.Generic;
using System.ComponentModel;
using BoardKings.Mingleboard.Data;
using BoardKings.Player;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventTravelStart : BaseBKAnalyticsSessionEvent
    {
        private const string TRAVEL_TO_FRIEND_EVENT_NAME = "Train_Visit_Friend";
        private const string TRAVEL_EVENT_NAME = "Train_Visit";
        private const string SUGGESTED_FRIEND_NAME = "SuggestedFriend";
        
        public int TravelId;
        public string RemoteUserType;
        public string RemoteUserId;
        public int RemotePLevel;
        public int RemoteUserScore;
        public int RemoteUserPoliceBalance;

        [DefaultValue(false)]
        public bool AvailableRevenge;

        /// <summary>
        /// Raw travel type kept for the Facebook and AppsFlyer mapping, which ignores the suggested
        /// flag.
        /// </summary>
        private readonly TravelType _remoteTravelType;

        public BKAnalyticsEventTravelStart(int travelId, TravelType remoteTravelType, BasePlayer remoteUser,
            int remoteProgressionLevel, int remotePoliceBalance, bool isSuggested, bool isBadBlood) : base("Travel_Start")
        {
            TravelId = travelId;
            // Friend with isSuggested gives "SuggestedFriend"; Friend without it gives "Friend";
            // any other type gives its enum name whatever isSuggested is.
            RemoteUserType = remoteTravelType == TravelType.Friend && isSuggested ? SUGGESTED_FRIEND_NAME : remoteTravelType.ToString();
            _remoteTravelType = remoteTravelType;
            // remoteUser is dereferenced, so it must not be null.
            RemoteUserId = remoteUser.PublicPlayerId;
            RemoteUserScore = remoteUser.Score;
            RemotePLevel = remoteProgressionLevel;
            RemoteUserPoliceBalance = remotePoliceBalance;
            // The isBadBlood argument is what sets AvailableRevenge.
            AvailableRevenge = isBadBlood;
        }

        public override Dictionary<string, object> FacebookDictionaryRepresentation()
        {
            return NonMixPanelDictionaryRepresentation();
        }

        public override Dictionary<string, object> AppsFlyerDictionaryRepresentation()
        {
            return NonMixPanelDictionaryRepresentation();
        }

        private Dictionary<string, object> NonMixPanelDictionaryRepresentation()
        {
            var addedEventDictionary = new Dictionary<string, object>();
            // A suggested friend still counts as Friend here and produces Train_Visit_Friend;
            // every other type produces Train_Visit.
            switch (_remoteTravelType)
            {
                case TravelType.Friend:
                    addedEventDictionary[EVENT_NAME_ATTRIBUTE] = TRAVEL_TO_FRIEND_EVENT_NAME;
                    break;
                default:
                    addedEventDictionary[EVENT_NAME_ATTRIBUTE] = TRAVEL_EVENT_NAME;
                    break;
            }

            return addedEventDictionary;
        }
    }
}
