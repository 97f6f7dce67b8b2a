/*
 * Carries the Session_End summary as public fields that the caller fills after building the event
 * with no arguments. It covers roll and multiplier use, currencies earned and spent, bunny
 * transfers, video offers, landmark, minigame and quest totals, and the roll and police settings.
 * Fields marked with DefaultValue declare their default value; unassigned fields keep the type's
 * default, so the nullable ones stay null.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventSessionEnd : BaseBKAnalyticsSessionEvent
    {
        [DefaultValue(null)]
        public string TriggeredBy;

        public int TotalRollsInSession;
        public int Throws;
        public int MaxMultiplierUsed;
        public int MultiplierRollsUsed;
        /// <summary>
        /// This is null until the caller assigns a dictionary; no instance is created here.
        /// </summary>
        public Dictionary<int, int> MultipliersDistribution;

        [DefaultValue(0)]
        public long TotalCashEarned;

        [DefaultValue(0)]
        public int TotalGemsEarned;

        [DefaultValue(0)]
        public long TotalCoinsEarned;

        [DefaultValue(0)]
        public long TotalBunnyClaimsCoins; //Bunnies other people gave you

        [DefaultValue(0)]
        public int TotalBunnyClaimsGems; //Bunnies other people gave you

        [DefaultValue(0)]
        public int TotalBunnyClaimsRolls; //Bunnies other people gave you

        [DefaultValue(0)]
        public long TotalBunnyGivenCoins; //Bunnies you gave to friends

        [DefaultValue(0)]
        public int TotalBunnyGivenGems; //Bunnies you gave to friends

        [DefaultValue(0)]
        public int TotalBunnyGivenRolls; //Bunnies you gave to friends

        [DefaultValue(0)]
        public long CoinsUsedInSession;

        [DefaultValue(0)]
        public long CashUsedInSession;

        [DefaultValue(0)]
        public int GemsUsedInSession;

        [DefaultValue(0)]
        public int VideoOfferComplete;

        [DefaultValue(0)]
        public int VideoOfferRequested;

        [DefaultValue(0)]
        public int VideoOfferAvailable;

        /// <summary>
        /// These start values and SessionLength carry no DefaultValue attribute, unlike the earned
        /// and used totals above.
        /// </summary>
        public int PoliceAmountStart;
        public int SessionLength;
        public int RollsAmountStart;

        public long TotalCoinsEarnedPiggyBankPass;

        public long TotalCoinsEarnedPiggyBankLand;

        public int TotalGemsEarnedTownHallPass;

        public int TotalGemsEarnedTownHallLand;

        public bool IsInJail;

        /// <summary>
        /// Declares an empty string, not null, as the default IDFA value.
        /// </summary>
        [DefaultValue("")]
        public string IDFA;

        /// <summary>
        /// These landmark, police-refresh and brick totals are nullable, so an unset one stays null
        /// rather than reading as zero.
        /// </summary>
        public int? TotalLandmarksBought;

        public int? TotalLandmarksUsed;

        public int? TotalLandmarksRemoved;

        public int? TotalRollsEarnedLandmarkLand;

        public int? TotalCoinsEarnedLandmarkLand;

        public int? TotalGemsUsedRefreshPolice;

        public int? TotalBricksCollected;

        [DefaultValue(0)]
        public int BunniesPoolBalanceCoins;

        [DefaultValue(0)]
        public int BunniesPoolBalanceGems;

        [DefaultValue(0)]
        public int BunniesPoolBalanceRolls;

        [DefaultValue(false)]
        public bool LandmarkPolice;

        /// <summary>
        /// Both distributions are null until the caller assigns one, and null is also their
        /// declared default.
        /// </summary>
        [DefaultValue(null)]
        public Dictionary<int, int> DoublesByMultiplier;

        [DefaultValue(null)]
        public Dictionary<string, int> TournamentPointsDistribution;

        /// <summary>
        /// The roll and police settings use the same field names as the session start event.
        /// </summary>
        public int RollsCapacity;

        public int RollsRegenrationTime;

        public int RollsRegenrationAmount;

        public int PoliceCap;

        /// <summary>
        /// The minigame totals mirror the coins, gems and rolls fields of the minigame end event.
        /// </summary>
        [DefaultValue(0)]
        public long TotalCoinsEarnedInMiniGame;

        [DefaultValue(0)]
        public int TotalGemsEarnedInMiniGame;

        [DefaultValue(0)]
        public int TotalRollsEarnedInMiniGame;

        [DefaultValue(0)]
        public int TotalMiniGameInSession;

        [DefaultValue(0)]
        public int MonstersKilled;

        [DefaultValue(0)]
        public int QuestsCompleted;

        public BKAnalyticsEventSessionEnd() : base("Session_End")
        {
        }
    }
}
