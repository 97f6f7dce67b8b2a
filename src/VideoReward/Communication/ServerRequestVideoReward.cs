/*
 * Request body for a video reward from the server; it names what triggered the sequence and
 * carries a flag that assumes the user watched the video.
 */
using System.ComponentModel;
using BoardKings.Game.Communication;

namespace BoardKings.VideoReward.Communication
{
    public class ServerRequestVideoReward : BaseServerRequest
    {
        #region Constants

        #endregion

        #region Subclasses and internal types

        #endregion

        #region Events and delegates

        #endregion

        #region Serialized properties

        [DefaultValue(false)]
        public bool CheatAssumeUserWatchedVideo;

        public RewardVideoSequenceTriggerType TriggeredBy;

        #endregion

        #region Other properties

        #endregion
    }
}
