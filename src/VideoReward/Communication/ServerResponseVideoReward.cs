/*
 * Server reply to a video reward request, carrying the remaining video count, the awarded card and
 * the ad provider name as settable properties.
 */
using BoardKings.Cards;
using BoardKings.Game.Communication;

namespace BoardKings.VideoReward.Communication
{
    public class ServerResponseVideoReward : BaseServerResponse
    {
        #region Constants

        #endregion

        #region Subclasses and internal types

        #endregion

        #region Events and delegates

        #endregion

        #region Serialized properties

        public int VideosLeftCount { get; set; }

        public CardData Card { get; set; }
        
        public string AdProvider { get; set; }
        #endregion

        #region Other properties

        #endregion
    }
}
