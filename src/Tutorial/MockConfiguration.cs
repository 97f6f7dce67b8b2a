/*
 * Holds the switches for mock mode, with defaults set in the constructor that callers can override
 * through the public setters. MockBoardTraverser reads UseLandmarkBonusType and LandmarkBonusType
 * to force one landmark bonus on every landmark landing. The constructor leaves Promotions,
 * NavigationOffer, AvailablePerks, MultiplierSetings, EnergySettings, LayoutGameData and
 * LayoutGameOperation unassigned, so they stay null or default until assigned.
 */
using System.Collections.Generic;
using BoardKings.Challenge.Data;
using BoardKings.Challenge.Mock;
using BoardKings.Landmarks.Data;
using BoardKings.LayoutGame;
using BoardKings.Layouts;
using BoardKings.LoginSettings;
using BoardKings.Multipliers;
using BoardKings.Navigation;
using BoardKings.Shop.Mock;
using BoardKings.Tournament.Data;
using BoardKings.LevelUp.Communication;
using MideRel.Configuration.Interfaces;

namespace BoardKings.Tutorial
{
    public class MockConfiguration : IConfigurable
    {
        /// <summary>
        /// Most assignments restate the C# defaults, such as false, 0 and the first enum member.
        /// The values that differ are the click-to-show-landmarks flag set to true, LandmarksCap
        /// set to 3, and NextLandmarksCapScore set to 200.
        /// </summary>
        public MockConfiguration()
        {
            ShowRateUs = false;
            ShowPromotion = false;
            DontShowTwitter = false;
            IsGatchUnlocked = false;
            ShowFriendshipInvitation = false;
            MockServerResponseDelay = 0.0f;
            FriendIconState = FriendIconStateEnum.Show;
            UseLandmarkBonusType = false;
            LandmarkBonusType = LandmarkBonusType.LandEnergy;
            IsAbleToClickOnBuildingToShowLandmarks = true;
            IsHUDLandmarksButtonActive = false;
            ShopSetupType = MockShopSetupType.Default;

            LandmarksCap = 3;
            NextLandmarksCapScore = 200;

            // The tournament and challenge sub-configurations get matching values: score 200,
            // minimum 150, timings of 12, 0 and 6 seconds, and position 1. Both start inactive.
            TournamentMockConfiguration = new TournamentMockConfiguration()
            {
                TournamentActive = false,
                TournamentScore = 200,
                TournamentMinimumScore = 150,
                TournamentDescription = "Tournament",
                InTournamentLeaderboard = true,
                TournamentEventEndInSeconds = 12,
                TournamentEventEndOnLeaderboardRefreshInSeconds = 0,
                TimeTillEndToShowTimerBarInSeconds = 6,
                PositionInLeaderboard = 1,
            };

            ChallengeMockConfiguration = new ChallengeMockConfiguration()
            {
                ChallengeActive = false,
                ChallengeScore = 200,
                ChallengeMinimumScore = 150,
                ChallengeDescription = "Challenge",
                InChallengeLeaderboard = true,
                ChallengeEventEndInSeconds = 12,
                ChallengeEventEndOnLeaderboardRefreshInSeconds = 0,
                TimeTillEndToShowTimerBarInSeconds = 6,
                PositionInLeaderboard = 1,
                ChallengeType = TrialTypes.SinglePlayer,
                TrialActions = new List<MockTrialActions>(),
            };

            // Starts disabled, with 10 items required and 2 per board.
            LayoutQuestMockConfiguration = new LayoutQuestMockConfiguration()
            {
                EnableLayoutQuest = false,
                ItemsRequired = 10,
                ItemsPerBoard = 2,
                ItemsStartWith = 0,
            };

        }

        public bool ShowRateUs { get; set; }
        public PromotionPopupData[] Promotions { get; set; }
        public bool ShowPromotion { get; set; }
        public NavigationOffer NavigationOffer { get; set; }
        public bool DontShowTwitter { get; set; }
        public bool IsGatchUnlocked { get; set; }
        public bool ShowFriendshipInvitation { get; set; }

        /// <summary>
        /// Given explicit values 0, 1 and 2, so Show is also the default for a field of this type.
        /// </summary>
        public enum FriendIconStateEnum
        {
            Show = 0,
            Hide = 1,
            Hidden = 2
        }

        public FriendIconStateEnum FriendIconState { get; set; }

        /// <summary>
        /// When true, MockBoardTraverser uses LandmarkBonusType for every landmark landing and
        /// skips the per-landmark login settings.
        /// </summary>
        public bool UseLandmarkBonusType { get; set; }
        public LandmarkBonusType LandmarkBonusType { get; set; }
        public float MockServerResponseDelay { get; set; }
        public bool IsAbleToClickOnBuildingToShowLandmarks { get; set; }
        public int LandmarksCap { get; set; }
        public int NextLandmarksCapScore { get; set; }
        public bool GetThemes { get; set; }
        public bool IsHUDLandmarksButtonActive { get; set; }

        /// <summary>
        /// Pairs a perk type with an availability flag. AvailablePerks stays null until a caller
        /// assigns a list of these.
        /// </summary>
        public class AvailablePerkTypes
        {
            public AvailablePerkTypes()
            {
            }

            public UpgradePerkType PerkType { get; set; }
            public bool IsAvailable { get; set; }
        }

        public List<AvailablePerkTypes> AvailablePerks { get; set; }
        public TournamentMockConfiguration TournamentMockConfiguration { get; set; }

        public ChallengeMockConfiguration ChallengeMockConfiguration { get; set; }

        public LayoutQuestMockConfiguration LayoutQuestMockConfiguration { get; set; }

        public List<MultiplierSetting> MultiplierSetings { get; set; }
        public int MultiplierId { get; set; }
        public MultiplierOutOfRollsStrategy OutOfRollsStrategy { get; set; }
        public EnergySettings EnergySettings { get; set; }
        public LayoutGameData LayoutGameData { get; set; }
        public LayoutGameOperation LayoutGameOperation { get; set; }

        public MockShopSetupType ShopSetupType { get; set; }

        public int CardIncomeMultiplier { get; set; }
        
        #region Trial ABs

        /// <summary>
        /// The members have no explicit values, so PayFine is 0 and each later member is one more.
        /// Reordering or inserting members changes the numbers behind the existing ones.
        /// </summary>
        public enum MockTrialActions
        {
            // Trial Actions
            PayFine,
            LandmarkLocalLand,
            ReleaseOccupy,
            Steal,
            Travel,
            LandVM,
            LandmarkMingleLand,
            Occupy,
            Damage,
            Destroy,
            PiggyBroken,
            CopLand,
            Roll,
            PoliceLand
        }
        #endregion
    }
}
