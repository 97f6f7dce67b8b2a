/*
 * Carries the Session_Start snapshot as public fields set by the caller after construction. It
 * covers the trigger, jail state, inviter, IDFA, quality setting, bunny pool balances, the
 * landmark police flag, and the roll and police settings.
 */
using System.ComponentModel;
using BoardKings.Services;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventSessionStart : BaseBKAnalyticsSessionEvent
    {
        [DefaultValue(null)]
        public string TriggeredBy;

        public bool IsInJail;

        [DefaultValue(null)]
        public string InviterRemoteUserID;

        [DefaultValue("")]
        public string IDFA;

        /// <summary>
        /// Declares Good as the default quality, so only the other quality levels differ from the
        /// declared default.
        /// </summary>
        [DefaultValue(QualitySettingType.Good)]
        public QualitySettingType QualitySettingType;

        [DefaultValue(0)]
        public int BunniesPoolBalanceCoins;

        [DefaultValue(0)]
        public int BunniesPoolBalanceGems;

        [DefaultValue(0)]
        public int BunniesPoolBalanceRolls;

        [DefaultValue(false)]
        public bool LandmarkPolice;

        public int RollsCapacity;

        public int RollsRegenrationTime;

        public int RollsRegenrationAmount;

        public int PoliceCap;

        public BKAnalyticsEventSessionStart() : base("Session_Start")
        {
        }
    }
}
