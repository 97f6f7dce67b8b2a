/*
 * Answers client server requests locally for a single saved player. Most public Mock... methods
 * load the record for GetDefaultPlayerSaveId into _playerData, change resources, board, quests or
 * trial scores, call SavePlayerData and return a response made with CreateOkResponse or
 * CreateInvalidResponse. Initilize must run first, because nearly every path reads
 * _mockConfiguration. Private helpers such as RecalculatePlayerEnergy, AddPlayerKeys,
 * GetNewCopsIndex and the tournament helpers read and change _playerData, so they rely on the
 * caller having loaded it. Moves on the player's own board go through MockBoardTraverser, and
 * moves on an attacked board go through TraverseMingleBoard. Protected Internal... methods take
 * optional preset dice, cards, quests or gains, so a derived class can script outcomes that the
 * public methods otherwise leave to chance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BK.FriendConnector;
using BoardKings.FriendConnector.Communication.Requests;
using BoardKings.FriendConnector.Communication.Responses;
using BoardKings.Appsflyer;
using BoardKings.Appsflyer.Communication;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Cards;
using BoardKings.Challenge;
using BoardKings.Challenge.Data;
using BoardKings.Dice.Communication;
using BoardKings.Economy;
using BoardKings.GUI.AdminPanel.Communication;
using BoardKings.GUI.Invite.Communication;
using BoardKings.GUI.Leaderboard.Communication;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.Game.Communication;
using BoardKings.Game.Communication.Leaderboards;
using BoardKings.Game.ServerMock.Server.Utils;
using BoardKings.GUI.TrainPanel.PlayerList;
using BoardKings.Gatcha;
using BoardKings.Gatcha.Communication;
using BoardKings.GameSettings.Communications;
using BoardKings.Landmarks;
using BoardKings.Landmarks.Data;
using BoardKings.LayoutGame;
using BoardKings.Layouts;
using BoardKings.LevelUp.Communication;
using BoardKings.LoginSettings;
using BoardKings.Mingleboard;
using BoardKings.Mingleboard.Data;
using BoardKings.MiniGames.PiggyBank.Communication.ServerObjects;
using BoardKings.Multipliers;
using BoardKings.Navigation;
using BoardKings.PartyMode.Communication;
using BoardKings.Path.Data;
using BoardKings.Player;
using BoardKings.Police.Communication;
using BoardKings.Progression.Communication;
using BoardKings.Shop;
using BoardKings.Shop.Mock;
using BoardKings.Steal.Communication;
using BoardKings.Tournament;
using BoardKings.Tournament.Communication;
using BoardKings.Tournament.Data;
using BoardKings.Tutorial;
using BoardKings.Twitter;
using BoardKings.Twitter.Communication;
using BoardKings.VideoReward.Communication;
using BoardKings.Scripts.Utils;
using BoardKings.Themes;
using BoardKings.Themes.Communication;
using BoardKings.Themes.ContentData;
using BoardKings.Timing;
using BoardKings.Utils;
using BoardKings.Police;
using BoardKings.Billing.Communication;
using Police.Communication;
using MideRel.Configuration.Interfaces;
using MideRel.Extensions;
using MideRel.Logs;
using UnityEngine;

namespace BoardKings.Game.ServerMock.Server
{
	public class MockServer : IMockServer
	{
		/// <summary>
		/// Premium currency added by MockGetTwitterShareRewards and sent at login as
		/// TwitterPopupGemsReward. The value is also reused as the score offset of one login
		/// progress bar entry.
		/// </summary>
		private const int TWITTER_POPUP_PREMIUM_REWARD = 150;
		/// <summary>
		/// Highest die face. GenerateDiceThrows fills every throw with it when the target sum is
		/// large enough. GenerateRandomThrows draws with an exclusive upper bound of this plus one,
		/// so a 6 can come out.
		/// </summary>
		private const byte MAX_THROW_RESULT = 6;
		/// <summary>
		/// Number of throws in the dice list returned by RequestLayoutTransition.
		/// </summary>
		private const int TRANSITION_DICE_THROWS_NUMBER = 5;
        /// <summary>
        /// Count of random prize entries in a layout transition. The same value is also the points
        /// given for the Steal and PoliceLand tournament actions.
        /// </summary>
        private const int TRANSITION_TILE_NUMBER = 20;
        /// <summary>
        /// Subtracted from RollsToUnlockSteal on every throw on the player's own board, with the
        /// result floored at zero.
        /// </summary>
        private const int REDUCE_KING_ROLLS = 1;
        /// <summary>
        /// Size of the victim array in GenerateStealVictims and of the skin array in
        /// GetRandomSkins. The two arrays line up by index.
        /// </summary>
        private const int STEAL_VICTIM_COUNT = 3;
        /// <summary>
        /// Slot that holds the carrot king when a steal is lost or the request names no index.
        /// </summary>
        private const byte DEFULAT_KING_INDEX = 0;
        /// <summary>
        /// Number of bots generated for the login response while the player is still in the
        /// tutorial.
        /// </summary>
        private const int TUTORIAL_RANDOM_BOTS = 5;
        private const int NEXT_BUNNY_SCORE = 200;
        private const string END_TUTORIAL_STRING = "EndTutorial";
        private const string TOURNAMENT_ID = "Christmas";
        private const string TOURNAMENT_BUNDLE_ID = "Seasonal_Campaign";
        private const string CHALLENGE_ID = "Challenge";
        /// <summary>
        /// Theme granted once by CollectTournamentPrize and reported as the prize theme for the
        /// TOURNAMENT_ID leaderboard.
        /// </summary>
        private const byte TOURNAMENT_PRIZE_THEME_ID = 2;
        /// <summary>
        /// A building carrying this landmark id produces the landmark tournament actions, on both
        /// local and attack landings.
        /// </summary>
        private const byte TOURNAMENT_LANDMARK_ID = 2;
        private const byte DEFAULT_THEME_ID = 0;
        /// <summary>
        /// Premium price of the cop landing quest. MockLandingQuestPurchase subtracts it, and
        /// CreateCopLandingQuest shows it as the quest price.
        /// </summary>
        private const int COP_GEM_PRICE = 300;

        /// <summary>
        /// Save id returned by GetDefaultPlayerSaveId, so every request reads and writes the same
        /// stored record unless a derived class overrides that method.
        /// </summary>
        private const string DEFAULT_PLAYER = "default tester";

        public MockServer()
        {
		}

		/// <summary>
		/// Static cursor for GetSequentialCard. It is shared by all instances and wraps modulo the
		/// number of CardType values.
		/// </summary>
		private static int _cardIndex = 0;

		/// <summary>
		/// Card types whose data carries a ThrowResult that moves the player. IsMoveCard tests
		/// membership, and GenerateRandomMoveCard picks a random entry when no type is given.
		/// </summary>
		private static readonly CardType[] _moveCardTypes = { 
			CardType.MoveToAirPort, CardType.MoveToGo, CardType.MoveToPolice,
			CardType.MoveToSteal, CardType.ThrowDice, CardType.RainingDice,
            CardType.MoveToOccupied
        };

		/// <summary>
		/// Card types that grant resources. Each one has an entry in the mapping inside
		/// GenerateRandomResourceCard; a type added here without an entry there would make that
		/// dictionary lookup throw.
		/// </summary>
		private static readonly CardType[] _resourceCardTypes = { 
			CardType.Keys, CardType.Cop, CardType.Energy, CardType.Premium
		};

        /// <summary>
        /// Shared player record. Most requests reassign it from MockServerPlayerData.GetPlayerData
        /// before touching it, and helpers read it without reloading.
        /// </summary>
        private MockServerPlayerData _playerData;
        /// <summary>
        /// Stays null until Initilize runs, so any request made before that fails on its first
        /// configuration read.
        /// </summary>
        protected MockConfiguration _mockConfiguration;

        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }

        /// <summary>
        /// True when the player's current tile is the stored vending machine tile index.
        /// </summary>
        private bool IsCurrentlyOnVendingMachine
        {
            get { return _playerData.VendingMachineIndex == _playerData.PlayerData.CurrentTile; }
        }

        /// <summary>
        /// Must be called after ConfigurationManager is injected and before the first request,
        /// since it is the only place _mockConfiguration is set.
        /// </summary>
        public void Initilize()
        {
            _mockConfiguration = ConfigurationManager.GetConfiguration<MockConfiguration>();
        }
        
        /// <summary>
        /// Uses no preset quests and lets the configuration's GetThemes flag decide whether themes
        /// may be unlocked by the upgrade.
        /// </summary>
        public virtual ServerResponseBuildingUpgrade MockUpgrade(ServerRequestBuildingUpgrade buildingData)
        {
            return InternalUpgrade(buildingData, null, _mockConfiguration.GetThemes);
        }

        /// <summary>
        /// Energy is refilled before the upgrade handler runs, so any roll check inside it sees the
        /// time-based refill. Passing newQuests lets a derived class choose the quests that follow
        /// the upgrade.
        /// </summary>
        protected ServerResponseBuildingUpgrade InternalUpgrade(ServerRequestBuildingUpgrade buildingData,
            List<BuildingUpgradeData> newQuests = null, bool useUnlockThemes = true)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            RecalculatePlayerEnergy(_playerData.PlayerData);
            return MockBuildingUpgradeHandler.HandleMockUpgrade(_playerData, buildingData, GetLoginSettingsData(),
                ConfigurationManager, newQuests, useUnlockThemes);

        }

        /// <summary>
        /// Starts the rebuild timer of the player's quick recovery quest; a started quest keeps its start time.
        /// </summary>
        public Building.Communication.ServerResponseStartQuickRecovery MockServerRequestStartQuickRecovery(Building.Communication.ServerRequestStartQuickRecovery request)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            // A null quest list and a missing QuickRecovery quest for that building both lead to
            // the invalid response below.
            var quest = _playerData.CurrentQuests == null ? null
                : _playerData.CurrentQuests.FirstOrDefault(q => q.BuildingIndexToUpgrade == request.BuildingIndexToUpgrade
                                                                && q.QuestType == QuestType.QuickRecovery);
            if (quest == null)
            {
                return CreateInvalidResponse<Building.Communication.ServerResponseStartQuickRecovery>();
            }

            // Only the first call stamps and saves, so repeated calls return the same start time
            // and write nothing.
            if (!quest.QuickRecoveryStartedTimeStamp.HasValue)
            {
                quest.QuickRecoveryStartedTimeStamp = GetCurrentServerTimestampInTicks();
                _playerData.SavePlayerData();
            }

            var response = CreateOkResponse<Building.Communication.ServerResponseStartQuickRecovery>();
            response.QuickRecoveryStartedTimeStamp = quest.QuickRecoveryStartedTimeStamp;
            return response;
        }

        public virtual Building.ServerResponseLandingQuestPurchase MockLandingQuestPurchase(BoardKings.Quests.ServerRequestLandingQuestPurchase LandingQuestPurchaseData)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            Building.ServerResponseLandingQuestPurchase responseData = CreateOkResponse<Building.ServerResponseLandingQuestPurchase>();
            // Charges COP_GEM_PRICE and then hands out a fresh quest of the same kind, so the
            // player can buy it again on the next police landing.
            _playerData.PlayerData.Resources.PremiumCurrency -= COP_GEM_PRICE;
            // A cop is placed only if the player's current tile links to a police building and the
            // cop count allows it; otherwise this stays null.
            responseData.NewCopPosition = GetNewCopsIndexIfNeeded();
            responseData.LandingQuest = CreateCopLandingQuest();
            // The resources are cloned so the response keeps the post-purchase amounts even if the
            // player data changes later.
            responseData.CurrentResources = _playerData.PlayerData.Resources.Clone();
            _playerData.SavePlayerData();
            return responseData;
        }

        /// <summary>
        /// Builds the quest that InternalDiceThrow offers on police landings and that
        /// MockLandingQuestPurchase returns after a purchase, priced in premium only.
        /// </summary>
        private Quests.LandingQuest CreateCopLandingQuest()
        {
            return new Quests.LandingQuest
            {
                LandedBuildingType = Building.BuildingType.Police,
                Price = new Economy.BKResource
                {
                    PremiumCurrency = COP_GEM_PRICE
                }
            };
        }

		/// <summary>
		/// Returns fixed attribution values and touches no player state.
		/// </summary>
		public ServerResponseSetAttributionData MockSendAttributionData(ServerRequestSetAttributionData requestAttributionData)
		{
			ServerResponseSetAttributionData result = CreateOkResponse<ServerResponseSetAttributionData>();
			result.AppsFlyerId = "MOCK_APPSFLYER_ID";
			result.IsOrganic = true;
			result.AttributionData = new List<Appsflyer.Data.DynamicParameter>();
			return result;
		}

        public ServerResponseTwitterRewards MockGetTwitterShareRewards(ServerRequestTwitterRewards request)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            PlayerData currentPlayer = _playerData.PlayerData;
            // Each call grants the full reward; nothing records that it was already given.
            currentPlayer.Resources.PremiumCurrency += TWITTER_POPUP_PREMIUM_REWARD;
            _playerData.SavePlayerData();
            ServerResponseTwitterRewards result = CreateOkResponse<ServerResponseTwitterRewards>();
            result.CurrentResources = currentPlayer.Resources.Clone();
            return result;
        }

        public virtual ServerResponseDiceThrow MockThrow(ServerRequestThrowDice requestThrowDice)
        {
            ServerResponseDiceThrow responseData = InternalDiceThrow(requestThrowDice);
            return responseData;
        }

        /// <summary>
        /// results presets the dice, and receivedCard presets the card; its GainedResources are
        /// added to the player here, while random resource cards add their own gains when
        /// generated. withGains and withProgression are passed straight to the board traverser.
        /// </summary>
        protected ServerResponseDiceThrow InternalDiceThrow(ServerRequestThrowDice requestThrowDice,
            List<byte> results = null, CardData receivedCard = null, bool withGains = true, bool withProgression = false)
        {
            var loginSettings = GetLoginSettingsData();
            var gainedResources = BKResource.Zero;
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            RecalculatePlayerEnergy(_playerData.PlayerData);
            var currentPlayer = _playerData.PlayerData;
            var currentBoard = _playerData.BoardData;
            var responseData = CreateOkResponse<ServerResponseDiceThrow>();
            int multiplier = 1;
            // MultiplierId 0 means no multiplier. An id not found in MultiplierSetings leaves the
            // multiplier at 1. For example, id 2 set to Multiplier 3 triples traversal gains and
            // charges 3 rolls.
            if (requestThrowDice.MultiplierId != 0)
            {
                MultiplierSetting multiplierSetting = _mockConfiguration.MultiplierSetings.Find(setting => setting.MultiplierId == requestThrowDice.MultiplierId);
                if (multiplierSetting != null)
                {
                    multiplier = multiplierSetting.Multiplier;
                }
            }

            // With no multiplier one roll is used; otherwise the multiplier value is the cost,
            // which is also 1 for an unknown id.
            responseData.EnergyUsed = requestThrowDice.MultiplierId == 0 ? 1 : multiplier;
            // A debug result from the client overrides both the preset dice and the random roll.
            if (requestThrowDice.DebugDiceResult != null)
            {
                results = requestThrowDice.DebugDiceResult;
            }

            // A non-empty preset list is used as-is, whatever its length. Otherwise two dice of 1
            // to 6 are rolled, since Random.Range excludes its int upper bound of 7.
            if (!results.IsNullOrEmpty())
            {
                responseData.DiceResults = results;
            }
            else
            {
                responseData.DiceResults.Add((byte) UnityEngine.Random.Range(1, 7));
                responseData.DiceResults.Add((byte) UnityEngine.Random.Range(1, 7));
            }

            // The tiles to move are the sum of all dice; for example, 3 and 4 move seven tiles.
            int traversedTiles = 0;
            if (responseData.DiceResults != null)
            {
                foreach (int diceNumber in responseData.DiceResults)
                {
                    traversedTiles += diceNumber;
                }
            }
            // On a double, any placed landmark with the DoubleBoost bonus raises DoubleBonusFactor
            // to 3. Buildings without a landmark, or whose landmark is missing from the settings,
            // are skipped.
            bool isDouble = responseData.IsDouble();
            if(isDouble)
            {

                foreach (var building in currentBoard.Buildings)
                {
                    if(building.LandmarkId==null)
                    {
                        continue;
                    }

                    var landmarkData = loginSettings.LandmarkSettings.Landmarks.FirstOrDefault(data => data.Id == building.LandmarkId.Value);
                    if (landmarkData == null)
                    {
                        continue;
                    }
                    LandmarkBonusType bonusType = landmarkData.BonusType;
                    switch (bonusType)
                    {
                        case LandmarkBonusType.DoubleBoost:
                            responseData.DoubleBonusFactor = 3;
                            break;
                    }
                }
            }


            // The traverser gets the own board, the start tile, the step count and the multiplier,
            // and returns the landing index, the gains and the landed building type.
            var mockBoardTraverseConfig = new MockBoardTraversalConfig
            {
                BoardData = currentBoard,
                CurrentOnBoardIndex = currentPlayer.CurrentTile,
                TraversedTiles = traversedTiles,
                LoginSettings = loginSettings,
                IsDouble = isDouble,
                DoGain = withGains,
                WithProgression = withProgression,
                MockConfiguration = _mockConfiguration,
                Multiplier = multiplier
            };
            var traverseResult = MockBoardTraverser.TraverseBoard(mockBoardTraverseConfig);
            // This moves the player to the landing tile and adds the traversal gains; later steps
            // such as the cop check read the new CurrentTile.
            ApplyGameResourceToPlayerData(currentPlayer, traverseResult);
            // The traversal charges one roll; a multiplier charges the rest of what it costs.
            currentPlayer.Resources.Energy -= responseData.EnergyUsed - 1;
            responseData.PassbyBonuses = traverseResult.StepsGain;
            responseData.LandedTileBonus = traverseResult.LandGain;
            responseData.NewPosition = traverseResult.CurrentOnBoardIndex;
            responseData.CarrotKingPlayer = _playerData.CarrotKingPlayer;
            responseData.AvailableJailFine = currentPlayer.JailFinesReceived;
            // The landed tile and its building are read by the landing branches below through
            // LinkedBuildingIndex.
            var landedTile = currentBoard.Tiles[responseData.NewPosition];
            var landedBuilding = currentBoard.Buildings[landedTile.LinkedBuildingIndex];
            // The counter drops before the CarrotKing check, so the throw that brings it from 1 to
            // 0 already offers the steal skins.
            _playerData.RollsToUnlockSteal = Mathf.Max(0, _playerData.RollsToUnlockSteal - REDUCE_KING_ROLLS);
            responseData.RollsToUnlockKing = _playerData.RollsToUnlockSteal;
            // This snapshot is what the client sees. Card gains are added to it further down, and
            // a move card replaces it with its own throw's snapshot.
            responseData.CurrentResources = currentPlayer.Resources.Clone();
            responseData.LandedBuilding = traverseResult.LandedOnBuilding;
            if (responseData.LandedBuilding == BuildingType.Airport)
            {
                // On an airport landing the response gets a random destination and a fixed revenge
                // list: one entry ending in five hours, one in forty seconds and one with no
                // timer.
                responseData.RandomDestination = FakeFacebook.Friends.GetRandom();
                responseData.RevengeList = new List<RevengeListMinglePlayerEntry>
                {
                    new RevengeListMinglePlayerEntry
                    {
                        IsBonusReward = false,
                        Score = NEXT_BUNNY_SCORE,
                        Avatar = 5,
                        AvatarType = 1,
                        Name = "revenge running1",
                        AvatarSize = 1,
                        RevengeTimeEndTimeStamp = GetCurrentServerTimestampInTicks() + TimestampUtil.GetTicksFromSeconds(5*60*60)
                    },
                    new RevengeListMinglePlayerEntry
                    {
                        IsBonusReward = false,
                        Score = NEXT_BUNNY_SCORE,
                        Avatar = 5,
                        AvatarType = 1,
                        Name = "revenge running2",
                        AvatarSize = 1,
                        RevengeTimeEndTimeStamp = GetCurrentServerTimestampInTicks() + TimestampUtil.GetTicksFromSeconds(40)
                    },
                    new RevengeListMinglePlayerEntry
                    {
                        IsBonusReward = false,
                        Score = NEXT_BUNNY_SCORE,
                        Avatar = 5,
                        AvatarType = 1,
                        Name = "not friend",
                        AvatarSize = 1,
                        RevengeTimeEndTimeStamp = null
                    }
                };
            }
            else if (responseData.LandedBuilding == BuildingType.Gatcha)
            {
                // The current boxes are sent, and JustLandedOnGatcha makes the next MockBuyGatcha
                // free.
                responseData.VendingMachineBoxes = _playerData.CurrentGatchas.Cast<BaseGatchaData>().ToList();
                _playerData.JustLandedOnGatcha = true;
                responseData.IsFirstBoxPriceAllowed = true;
                responseData.TicksToNextVendingMachineRefresh = 150000000L;

            }
            else if (responseData.LandedBuilding == BuildingType.CarrotKing && _playerData.RollsToUnlockSteal <= 0)
            {
                // The steal minigame skins are offered only once the roll counter has reached
                // zero; otherwise landing on the king gives nothing here.
                responseData.CarrotKingSkins = GetRandomSkins(loginSettings);
            }
            else if (responseData.LandedBuilding == BuildingType.LandingTile)
            {
                // A landing tile pays a card only when it carries a landmark. The bonus type comes
                // from the configuration override when UseLandmarkBonusType is set, else from the
                // landmark settings, and falls back to LandEnergy when the landmark is missing.
                if (landedBuilding.LandmarkId != null)
                {
                    LandmarkBonusType landmarkBonusType = LandmarkBonusType.LandEnergy;
                    if (_mockConfiguration.UseLandmarkBonusType)
                    {
                        landmarkBonusType = _mockConfiguration.LandmarkBonusType;
                    }
                    else
                    {
                        var landmarkData =
                        loginSettings.LandmarkSettings.Landmarks.FirstOrDefault(
                            data => data.Id == landedBuilding.LandmarkId.Value);
                        if (landmarkData != null)
                        {
                            landmarkBonusType = landmarkData.BonusType;
                        }
                    }

                    

                    // Without a preset card, RainingDice gives a RainingDice move card flagged
                    // SkipCard, and Cards gives a random card; any other bonus type gives no card.
                    if (receivedCard == null)
                    {
                        if (landmarkBonusType == LandmarkBonusType.RainingDice)
                        {
                            receivedCard = GenerateRandomMoveCard(CardType.RainingDice);
                            receivedCard.SkipCard = true;
                        }
                        else if (landmarkBonusType == LandmarkBonusType.Cards)
                        {
                            receivedCard = GetRandomCard();
                        }
                    }
                    else
                    {
                        // A preset card did not add its gains on creation, so they are added to
                        // the player here.
                        currentPlayer.Resources += receivedCard.GainedResources;
                    }
                    // The card's gains are kept so they can be added to the response's resource
                    // snapshot below.
                    if (receivedCard != null)
                    {
                        responseData.Card = receivedCard;
                        gainedResources = receivedCard.GainedResources;
                    }
                }
            }
            else if (responseData.LandedBuilding == BuildingType.Card)
            {
                // A card tile always yields a card, either the preset one or a random move or
                // resource card.
                if (receivedCard == null)
                {
                    receivedCard = GetRandomCard();
                }
                else
                {
                    currentPlayer.Resources += receivedCard.GainedResources;
                }

                responseData.Card = receivedCard;
                gainedResources = receivedCard.GainedResources;
            }
            else if (responseData.LandedBuilding == BuildingType.Police)
            {
                // Every police landing offers the cop quest. Fines collected from others are paid
                // out in full and both fine fields reset to zero.
                responseData.LandingQuest = CreateCopLandingQuest();
                if (currentPlayer.JailFinesReceived.IsZero == false)
                {
                    responseData.GainedJailFineResources = currentPlayer.JailFinesReceived;
                    currentPlayer.Resources += responseData.GainedJailFineResources;
                    responseData.AvailableJailFine = BKResource.Zero;
                    currentPlayer.JailFinesReceived = BKResource.Zero;
                }
            }

            // Reads CurrentTile, which ApplyGameResourceToPlayerData already moved, so it must
            // stay after that call.
            responseData.NewCopPosition = GetNewCopsIndexIfNeeded();
            // This runs before TakeBackBuildingIfNeeded because the local-land action checks
            // OccupiedBy, which that call clears.
            responseData.TournamentActionData = GenerateTournamentActionDataForLocalLand(responseData);
            // Landing on one of the player's own buildings occupied by an attacker frees it and
            // gives back BaseBuildingScore.
            TakeBackBuildingIfNeeded(responseData);


            // Only tiles flagged with a minigame carry the configured layout game operation.
            if (landedTile.HasMiniGame)
            {
                responseData.LayoutGameOperation = _mockConfiguration.LayoutGameOperation;
            }

            // Adds the card gains to the snapshot. For a move card that has a throw, the snapshot
            // is then replaced by the resources recorded after that card's own move.
            responseData.CurrentResources += gainedResources;
            if (responseData.Card != null && responseData.Card.ThrowResult != null && IsMoveCard(responseData.Card.Type))
            {
                responseData.CurrentResources = receivedCard.ThrowResult.CurrentResources.Clone();
            }


            MockConfiguration mockConfiguration = ConfigurationManager.GetConfiguration<MockConfiguration>();
            
            // When the layout quest is enabled and a NewLayout quest exists, landing on a
            // quest-item tile collects it once and reprices the rest at 50 premium per missing
            // item. For example, with 5 required and 3 collected the price becomes 100.
            BuildingUpgradeData layoutQuest = _playerData.CurrentQuests.Find(q => q.QuestType == QuestType.NewLayout);
            if (mockConfiguration.LayoutQuestMockConfiguration.EnableLayoutQuest && layoutQuest != null)
            {
                if (_playerData.LocalLayoutQuestTiles.Contains(responseData.NewPosition))
                {
                    _playerData.LocalLayoutQuestTiles.Remove(responseData.NewPosition);
                    layoutQuest.QuestItemsBalance++;
                    layoutQuest.Price =
                        new BKResource() {PremiumCurrency = (layoutQuest.QuestItemsRequired - layoutQuest.QuestItemsBalance) * 50};
                    // The handler runs after the balance changes so it sees the new count.
                    MockBuildingUpgradeHandler.HandleMockLayoutQuest(
                        ConfigurationManager.GetConfiguration<MockConfiguration>(), _playerData);
                }

                responseData.LocalQuestItemTiles = _playerData.LocalLayoutQuestTiles;
                responseData.NewQuestItemBalance = layoutQuest.QuestItemsBalance;
                responseData.EndLayoutQuestPrice = layoutQuest.Price;
            }

            // Roll points are added on top of any landing action, so one throw can score twice.
            List<TournamentActionData> tournamentActionData = GenerateTournamentActionDataForRoll();
            if (tournamentActionData != null)
            {
                if (responseData.TournamentActionData == null)
                {
                    responseData.TournamentActionData = new List<TournamentActionData>();
                }

                responseData.TournamentActionData.AddRange(tournamentActionData);
            }
            // All changes of the throw are saved once, here.
            _playerData.SavePlayerData();
            return responseData;
        }

		public virtual ServerResponseLogin MockLogin(ServerRequestLogin requestLoginData)
		{
            // The whole login is built from the stored record plus configuration. Values such as
            // the multipliers, the landmark cap and the bunny pool are overwritten on every login.
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            _playerData.AvailableMultiplierSettings = _mockConfiguration.MultiplierSetings;
            _playerData.MultiplierId = _mockConfiguration.MultiplierId;
			if (_mockConfiguration.DontShowTwitter)
			{
				_playerData.PlayerMetaData.TwitterPopupMode = Twitter.TwitterPopupModeType.None;
			}
			// Energy is refilled before the response so the client starts with the rolls gained
			// while away.
			RecalculatePlayerEnergy(_playerData.PlayerData);
            // Quests are regenerated on every login.
            MockQuestGenerator.CreateMockQuestForMockPlayer(_playerData);
            _playerData.PlayerMetaData.IsVendingMachineUnlocked = _mockConfiguration.IsGatchUnlocked;
			_playerData.LandmarksCap = (byte)_mockConfiguration.LandmarksCap;
            _playerData.NextLandmarksCapScore = _mockConfiguration.NextLandmarksCapScore;
            _playerData.JustLandedOnGatcha = false;
			_playerData.PlayerData.FacebookId = requestLoginData.FBID;
			_playerData.PlayerData.PublicPlayerId = GetDefaultPlayerSaveId();
			// Ends the tutorial when the request asks for it.
			ApplyLoginOption(requestLoginData.EndTutorial, requestLoginData.AvatarIndex, _playerData.PlayerData);
            // Resets the collectable bunny pool; HandlePopulationResourceClaimedPreRequest later
            // moves amounts from it to the player.
            _playerData.CollectibleBunniesResources = new BKResource
            {
                PremiumCurrency = 50,
                Keys = 1000,
                Energy = 60
            };

            // Eight LevelUp milestones at the current score plus 0, 50, 100, 150, 200, 250, 300
            // and 350.
            var progressBarData = new ProgressBarData
            {
                ProgressBarEntries = new List<ProgressBarEntry>
                {
                    new ProgressBarEntry
                    {
                        Score = _playerData.PlayerData.Score,
                        PerkType = UpgradePerkType.LevelUp
                    },
                    new ProgressBarEntry
                    {
                        Score = _playerData.PlayerData.Score + 50,
                        PerkType = UpgradePerkType.LevelUp
                    },
                    new ProgressBarEntry
                    {
                        Score = _playerData.PlayerData.Score + 100,
                        PerkType = UpgradePerkType.LevelUp
                    },
                    new ProgressBarEntry
                    {
                        Score = _playerData.PlayerData.Score + TWITTER_POPUP_PREMIUM_REWARD,
                        PerkType = UpgradePerkType.LevelUp
                    },
                    new ProgressBarEntry
                    {
                        Score = _playerData.PlayerData.Score + NEXT_BUNNY_SCORE,
                        PerkType = UpgradePerkType.LevelUp
                    },
                    new ProgressBarEntry
                    {
                        Score = _playerData.PlayerData.Score + 250,
                        PerkType = UpgradePerkType.LevelUp
                    },
                    new ProgressBarEntry
                    {
                        Score = _playerData.PlayerData.Score + 300,
                        PerkType = UpgradePerkType.LevelUp
                    },
                    new ProgressBarEntry
                    {
                        Score = _playerData.PlayerData.Score + 350,
                        PerkType = UpgradePerkType.LevelUp
                    }

                }
            };
            var tournamentLoginData = GenerateMockTournamentLoginData();
            // Challenge data is built only when no tournament is active, so at most one trial
            // reaches the client.
            var challengeLoginData = tournamentLoginData == null ? GenerateMockChallengeLoginData() : null;
			_playerData.BoardData.LayoutGameData = GetMockLayoutGameData();
			_playerData.SavePlayerData();
            // Bots exist only while the player is in the tutorial; otherwise the list is null.
            var bots = _playerData.PlayerData.IsOnTutorial ? MockRandomPlayerGenerator.GenerateBots(TUTORIAL_RANDOM_BOTS) : null;
            Dictionary<string, object> analyticsProperties = new Dictionary<string, object>
            {
                { "TestInt", 1 },
                { "TestString", "TESTING123" }
            };

            // Key is a new GUID on every login. While the player is in jail, the player's own data
            // and the stored tile distribution are sent as the remote board so the client resumes
            // there.
            var response = new ServerResponseLogin
            {
                Result = ServerResponseStatusType.OK,
                Key = Guid.NewGuid().ToString(),
                Player = _playerData.PlayerData,
                MetaData = _playerData.PlayerMetaData,
                Board = _playerData.BoardData.Clone(),
                Quests = _playerData.CurrentQuests,
                ServerTimestamp = GetCurrentServerTimestampInTicks(),
                RemoteBoardOwner = _playerData.PlayerData.IsInJail ? _playerData.PlayerData : null,
                RemoteBoardTileData =
                    _playerData.PlayerData.IsInJail ? _playerData.CurrentMingleTileDistribution : null,
                CarrotKingPlayer = _playerData.CarrotKingPlayer,
                RollsToUnlockKing = _playerData.RollsToUnlockSteal,
                PlayersInTutorial = bots,
                CurrentSettings = GetLoginSettingsData(),
                FriendshipPrizeData = GetLoginFriendshipPrizeData(),
                PassByBonuses = null,
                CurrentPremiumShop = GenerateMockShop(),
                NavigationOffer = GenerateNavigationOffer(),
                FriendRequestPlayer = GenerateFriendRequestPlayer(),
                InviteMetaData = GenerateInviteMetaData(),
                ForbiddenWords = "ass|fuck",
                NameRegex = "^[0-9A-Za-z ]*$" ,
                PromotionalPopups = GenerateMockPromotionalPopupData(),
                VendingMachineState = GenerateVendingMachineState(),
                AnalyticsProperties = analyticsProperties,
                TwitterPopupGemsReward = TWITTER_POPUP_PREMIUM_REWARD,
                IdolsTypeOrder = new byte[]{ 0, 3, 2, 1 },
                ShowFriendIcon = GetShowFriendIcon(),
                RevengeTimeEndTimeStamp = GetCurrentServerTimestampInTicks() + TimestampUtil.GetTicksFromSeconds(5 * 60),
                NextLandmarksCapScore = _playerData.NextLandmarksCapScore,
                IsAbleToClickOnBuildingToShowLandmarks = _mockConfiguration.IsAbleToClickOnBuildingToShowLandmarks,
                LandmarksCap = _playerData.LandmarksCap,
                NextBunnyScore = NEXT_BUNNY_SCORE,
                CollectibleBunniesResources = _playerData.CollectibleBunniesResources,
                UpgradePerkPopupData = _playerData.CurrentAvailablePerks,
                ProgressBar = progressBarData,
                CopOfferPrice = 1000,
                TournamentLoginData = tournamentLoginData,
                ChallengeLoginData = challengeLoginData,
                LocalQuestItemTiles = _playerData.LocalLayoutQuestTiles,
                ShowLandmarkIcon = _mockConfiguration.IsHUDLandmarksButtonActive,
                AvailableMultiplierSettings = _playerData.AvailableMultiplierSettings,
                MultiplierId = _playerData.MultiplierId,
                MultiplierOORStrategy = _mockConfiguration.OutOfRollsStrategy,
                CurrentEnergySettings = _mockConfiguration.EnergySettings,
                DistrictNames = new Dictionary<DistrictType, string>
                {
                   {DistrictType.TownHall,"CAPITOL BLVD."},
                    {DistrictType.Police, "ORDER ROAD."},
                    {DistrictType.Piggy, "COINS STREET"},
                    {DistrictType.Train, "TRACK DRIVE"}
                },
                CardsIncomeMultiplier = _mockConfiguration.CardIncomeMultiplier
            };
		    return response;
		}

        private LayoutGameData GetMockLayoutGameData()
        {
            var layoutGameData = _mockConfiguration.LayoutGameData;
            // Sets the refresh to 77 seconds from now and clears PointsRefresh on the layout game
            // data taken from configuration.
            layoutGameData.LayoutGameProgression.RefreshTimestamp = TimestampUtil.GetCurrentTimestampInTicks() + TimestampUtil.GetTicksFromSeconds(77);
            layoutGameData.LayoutGameProgression.PointsRefresh = null;
            layoutGameData.LayoutGameProgression.TotalRefreshTime = 200;
            return layoutGameData;
        }

        private bool? GetShowFriendIcon()
        {
            
            // Show and Hide map to true and false; any other state sends null.
            switch (_mockConfiguration.FriendIconState)
            {
                case MockConfiguration.FriendIconStateEnum.Show:
                    return true;
                case MockConfiguration.FriendIconStateEnum.Hide:
                    return false;
                default:
                    return null;
            }
        }

        private VendingMachineState GenerateVendingMachineState()
        {
            // The first box is allowed and free, and the boxes are the player's current gatchas.
            VendingMachineState vendingMachineState = new VendingMachineState
            {
                IsFirstBoxPriceAllowed = true,
                FirstBoxPrice = BKResource.Zero,
                TicksToNextVendingMachineRefresh = 150000000L,
                VendingMachineBoxes = _playerData.CurrentGatchas.Cast<BaseGatchaData>().ToList()
            };
            return vendingMachineState;
        }


        private TournamentLoginData GenerateMockTournamentLoginData()
        {
            // Returns null when the tournament is off, which lets MockLogin fall back to challenge
            // data.
            if (!_mockConfiguration.TournamentMockConfiguration.TournamentActive)
                return null;

            // The saved score is reset to the configured one and TimeTrialStarted restarts;
            // GetTournamentLeaderboard counts the remaining time from that start.
            _playerData =  MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            _playerData.TournamnetScore = _mockConfiguration.TournamentMockConfiguration.TournamentScore;
            _playerData.TimeTrialStarted = DateTime.Now;
            _playerData.SavePlayerData();

            TournamentLoginData tournamentLoginData = new TournamentLoginData
            {
                TournamentId = TOURNAMENT_ID,
                TournamentScore = _mockConfiguration.TournamentMockConfiguration.TournamentScore,
                TournamentMinimumScore = _mockConfiguration.TournamentMockConfiguration.TournamentMinimumScore,
                TournamentDescription = _mockConfiguration.TournamentMockConfiguration.TournamentDescription,
                TournamentRemainingTimeInSeconds = _mockConfiguration.TournamentMockConfiguration.TournamentEventEndInSeconds,
                ShowTournamentBarTimerInSeconds = _mockConfiguration.TournamentMockConfiguration.TimeTillEndToShowTimerBarInSeconds,
                InTournamentLeaderboard = _mockConfiguration.TournamentMockConfiguration.InTournamentLeaderboard,
                Campaign = GetTournamentCampaign(_mockConfiguration.TournamentMockConfiguration.TournamentEventEndInSeconds),
                DamageType = 1,
                ThemeId = TOURNAMENT_PRIZE_THEME_ID,
                TournamentBundleData = new TournamentBundleData
                {
                    AssetBundleName = TOURNAMENT_BUNDLE_ID,
                    AssetBundleVersion = 1,
                    Id = TOURNAMENT_BUNDLE_ID
                }
            };

            return tournamentLoginData;
        }

        /// <summary>
        /// Always contains one active state. Complete and coming states with the same id are added
        /// when configured. EndEventTime is Unix seconds now plus timeToEnd; for example 3600 puts
        /// it one hour ahead.
        /// </summary>
        private Tournament.Data.TournamentCampaign GetTournamentCampaign(long timeToEnd)
        {

            List<TournamentState> tournaments = new List<TournamentState>
            {
              new TournamentState
              {
                  TournamentId = TOURNAMENT_ID,
                  TournamentName = TOURNAMENT_ID,
                  TournamentStartTime = (long)(DateTime
                      .UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds,
                  PrizeClaimed = false,
                  State = TournamentStateType.Active
              }
             };
            if (_mockConfiguration.TournamentMockConfiguration.SendComletedTournament)
            {
                TournamentState completeCampaign = new TournamentState
                {
                    TournamentId = TOURNAMENT_ID,
                    TournamentName = TOURNAMENT_ID,
                    TournamentStartTime = (long)(DateTime
                      .UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds,
                    PrizeClaimed = _mockConfiguration.TournamentMockConfiguration.CompleteTournamentPrizeClaimed,
                    State = TournamentStateType.Complete
                };
                tournaments.Add(completeCampaign);
            }

            if (_mockConfiguration.TournamentMockConfiguration.SendFutureTournament)
            {
                TournamentState futureCampaign = new TournamentState
                {
                    TournamentId = TOURNAMENT_ID,
                    TournamentName = TOURNAMENT_ID,
                    TournamentStartTime = (long)(DateTime
                      .UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds,
                    PrizeClaimed = false,
                    State = TournamentStateType.Coming
                };
                tournaments.Add(futureCampaign);
            }

            // One action info per configured trial action, named by the enum's ToString and worth
            // 1 point each.
            TournamentCampaign campaign = new TournamentCampaign
            {
                TournamentActionsInfo = _mockConfiguration.TournamentMockConfiguration.TrialActions.Select(
                    (x) => new TournamentActionInfo
                    {
                        ActionName = x.ToString(),
                        TournamentActionDescription = x.ToString(),
                        Points = 1
                    }).ToList(),
                Tournaments = tournaments,
                EndEventTime = (long)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds + timeToEnd
            };

            return campaign;
        }

        private ChallengeLoginData GenerateMockChallengeLoginData()
        {
            // Reached from login only when no tournament is active; resets the saved challenge
            // score and the trial start time like the tournament path.
            if (!_mockConfiguration.ChallengeMockConfiguration.ChallengeActive)
                return null;

            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            _playerData.ChallengeScore = _mockConfiguration.ChallengeMockConfiguration.ChallengeScore;
            _playerData.TimeTrialStarted = DateTime.Now;
            _playerData.SavePlayerData();

            ChallengeLoginData challengeLoginData = new ChallengeLoginData
            {
                TournamentId = CHALLENGE_ID,
                TournamentScore = _mockConfiguration.ChallengeMockConfiguration.ChallengeScore,
                TournamentMinimumScore = _mockConfiguration.ChallengeMockConfiguration.ChallengeMinimumScore,
                TournamentDescription = _mockConfiguration.ChallengeMockConfiguration.ChallengeDescription,
                TournamentRemainingTimeInSeconds = _mockConfiguration.ChallengeMockConfiguration.ChallengeEventEndInSeconds,
                ShowTournamentBarTimerInSeconds = _mockConfiguration.ChallengeMockConfiguration.TimeTillEndToShowTimerBarInSeconds,
                InTournamentLeaderboard = _mockConfiguration.ChallengeMockConfiguration.InChallengeLeaderboard,
                Campaign = GetChallengeCampaign(_mockConfiguration.ChallengeMockConfiguration.ChallengeEventEndInSeconds),
                ChallengeType = _mockConfiguration.ChallengeMockConfiguration.ChallengeType,
                StartPopup = _mockConfiguration.ChallengeMockConfiguration.StartPopup,
                EndPopup = _mockConfiguration.ChallengeMockConfiguration.EndPopup,
                TournamentBundleData = new TournamentBundleData
                {
                    AssetBundleName = TOURNAMENT_BUNDLE_ID,
                    AssetBundleVersion = 1,
                    Id = TOURNAMENT_BUNDLE_ID
                }
            };

            return challengeLoginData;
        }

        /// <summary>
        /// Holds a single active challenge state and the configured trial actions, ending timeToEnd
        /// seconds from now.
        /// </summary>
        private Tournament.Data.TournamentCampaign GetChallengeCampaign(long timeToEnd)
        {

            List<TournamentState> tournaments = new List<TournamentState>
            {
                new TournamentState
                {
                    TournamentId = CHALLENGE_ID,
                    TournamentName = CHALLENGE_ID,
                    TournamentStartTime = (long)(DateTime
                        .UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds,
                    PrizeClaimed = false,
                    State = TournamentStateType.Active
                }
            };
           
            TournamentCampaign campaign = new TournamentCampaign
            {
                TournamentActionsInfo = _mockConfiguration.ChallengeMockConfiguration.TrialActions.Select(
                    (x) => new TournamentActionInfo
                    {
                        ActionName = x.ToString(),
                        TournamentActionDescription = x.ToString(),
                        Points = 1
                    }).ToList(),
                Tournaments = tournaments,
                EndEventTime = (long)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds + timeToEnd
            };

            return campaign;
        }

        private PromotionPopupData[] GenerateMockPromotionalPopupData()
        {
            // An empty configured array is sent as null.
            if (_mockConfiguration.Promotions.IsNullOrEmpty())
                return null;

            return _mockConfiguration.Promotions;
        }

        private NavigationOffer GenerateNavigationOffer()
        {
            var navigationOffer = _mockConfiguration.NavigationOffer;
            // A timed offer ends 24 hours after the current server timestamp; an untimed one is
            // sent unchanged.
            if (navigationOffer.HasTimer)
            {
                navigationOffer.EndTime = GetCurrentServerTimestampInTicks() + TimeSpan.FromHours(24).Ticks;
            }

            return navigationOffer;
        }

        private PremiumShopData GenerateMockShop()
        {
            return _mockConfiguration.ShopSetupType.ToMockShopData();
        }

        private BasePlayer GenerateFriendRequestPlayer()
        {
            // The sample friend request is sent only when the configuration enables it; otherwise
            // null.
            if (!_mockConfiguration.ShowFriendshipInvitation)
            {
                return null;
            }

            return new BasePlayer
            {
                Name = "alksdf",
                Avatar = 3,
                PublicPlayerId = "randomid"
            };
        }

        private InviteMetaData GenerateInviteMetaData()
        {
            // The player's id is its share code; the share URL carries it escaped.
            string shareCode = _playerData.PlayerData.PublicPlayerId;
            return new InviteMetaData
            {
                ShareCode = shareCode,
                ShareURL = "https://invite.example.com/?code=" + Uri.EscapeDataString(shareCode),
                InviteMessageFormat = "Come build your town and roll against mine: {0}",
                InviteTitle = "Play with me"
            };
        }

        /// <summary>
        /// One extra bundle that MockStartIAPTransaction searches alongside the shop items.
        /// </summary>
        private ItemsBundle[] MockPossiblePurchase()
        {
            ItemsBundle[] possiblePurchases = 
            {
                ItemsBundleBuilder.CreateItemsBundle("package_4")
                        .AddPremium(10000, false)
                        .SetFormattedPrice("$39.90")
                        .SetVendorPackageId("vendor_package_4")
                        .Build()
            };

            return possiblePurchases;
        }

        private void ApplyLoginOption(bool? endTutorial, int? avatarIndex, PlayerData playerData)
        {
            // A missing or false EndTutorial leaves the player unchanged.
            if (!endTutorial.HasValue || !endTutorial.Value)
            {
                return;
            }

            // A missing avatar is logged as an error and avatar 0 is used, so the tutorial still
            // ends.
            if (!avatarIndex.HasValue)
            {
                JalsaVio.Log("Unable to finish tutorial with set avatar", LogLevelType.Error);
                avatarIndex = 0;
            }

            playerData.IsOnTutorial = false;
            playerData.Avatar = avatarIndex.Value;
        }

        public virtual ServerResponseGoToBoard MockGoToBoard(ServerRequestGoToBoard serverRequestGoToBoard)
        {
            return InternalGoToBoard(serverRequestGoToBoard);
        }

        /// <summary>
        /// Fills the NewLayout quest to its required count and charges its premium price only when
        /// the player can afford it. Otherwise the response is still OK and reports the unchanged
        /// balance.
        /// </summary>
        public ServerResponseBuyQuestItems RequestBuyQuestItems(ServerRequestBuyQuestItems request)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            var newLayoutQuest = _playerData.CurrentQuests.Find(q => q.QuestType == QuestType.NewLayout);
            if (_playerData.PlayerData.Resources.PremiumCurrency >= newLayoutQuest.Price.PremiumCurrency)
            {
                newLayoutQuest.QuestItemsBalance = newLayoutQuest.QuestItemsRequired;
                _playerData.PlayerData.Resources.PremiumCurrency -= newLayoutQuest.Price.PremiumCurrency;
                _playerData.SavePlayerData();
            }
            return new ServerResponseBuyQuestItems
            {
                CurrentResources = _playerData.PlayerData.Resources,
                NewQuestItemBalance = newLayoutQuest.QuestItemsBalance,
                Result = ServerResponseStatusType.OK
            };
        }

        public ServerResponseLayoutTransition RequestLayoutTransition(ServerRequestLayoutTransition request)
        {
            // The new board gets a regular cop on tile 0, and the saved player moves to tile 0 of
            // it.
            var transitionBoardData = TempServerMockBoardData.GenerateBoardData(GUI.TrainPanel.VendingMachine.LayoutSelctionElement.BIG_BUNNY_LAYOUT_NAME, true);
            transitionBoardData.Tiles[0].HasCop = true;
            transitionBoardData.Tiles[0].CopType = CopType.RegularCop;
            var transitionPrizes = new List<BKResource>();
			transitionPrizes.Add(new BKResource() { Energy = 10 });
			transitionPrizes.Add(new BKResource() { Keys = 1000 });
			transitionPrizes.Add(new BKResource() { PremiumCurrency = 25 });
			var prizes = transitionPrizes;
			var startingLayoutAvailablePrizes = new List<BKResource>();
            // Each of the 20 prize entries is drawn uniformly from the three prizes, so repeats
            // are expected.
            for (var i = 0; i < TRANSITION_TILE_NUMBER; i++)
            {
                startingLayoutAvailablePrizes.Add(prizes[UnityEngine.Random.Range(0, prizes.Count)]);
            }


            var response = new ServerResponseLayoutTransition
            {
                BoardExpansionState = transitionBoardData,
                NewPlayerTilePosition = 21,
                NumberOfRolls = 5,
                StartLayoutAvailablePrizes = startingLayoutAvailablePrizes,
                ThrowDiceResults = GenerateDiceThrows(transitionBoardData.Tiles.Count, TRANSITION_DICE_THROWS_NUMBER),
                Result = ServerResponseStatusType.OK
            };

            response.BoardExpansionState.Skin = 5;

            var playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            playerData.BoardData = transitionBoardData;
            playerData.PlayerData.CurrentTile = 0;
            playerData.SavePlayerData();
            return response;
        }

        /// <summary>
        /// Builds numberOfThrows dice whose sum targets numberOfTiles minus one. If that target
        /// averages six or more per throw, every die is six. Otherwise random dice are drawn and
        /// any shortfall is spread over them. For example, 40 tiles and 5 throws gives target 39
        /// and 39/5 = 7, so five sixes; 20 tiles gives target 19 and the random path.
        /// </summary>
        private List<byte> GenerateDiceThrows(int numberOfTiles, int numberOfThrows)
        {
            numberOfTiles--;
            byte[] diceThrows = new byte[numberOfThrows];
            if (numberOfTiles / numberOfThrows >= MAX_THROW_RESULT)
            {
                for (int i = 0; i < diceThrows.Length; i++)
                {
                    diceThrows[i] = MAX_THROW_RESULT;
                }
            }
            else
            {
                int totalSum = GenerateRandomThrows(numberOfTiles, numberOfThrows, diceThrows);
                int missingSum = numberOfTiles - totalSum;

                if (missingSum > 0)
                {
                    DistributeMissingThrowResult(missingSum, diceThrows);
                }
            }

            // The order is shuffled so the forced or topped-up dice are not always in the same
            // positions.
            return diceThrows.RandomShuffle().ToList();
        }


        /// <summary>
        /// Draws dice one by one. The bound shrinks to the remaining difference, and the first die
        /// is at least 2. For target 19: draws 3, 4, 5 and 2 leave 5, so the last die is drawn from
        /// 1 to 4, for example 4, giving a sum of 18 and a shortfall of 1.
        /// </summary>
        private int GenerateRandomThrows(int numberOfTiles, int numberOfThrows, byte[] diceThrows)
        {
            int totalSum = 0;
            for (int i = 0; i < numberOfThrows; i++)
            {
                int maxResult = MAX_THROW_RESULT + 1;
                int leftDifference = numberOfTiles - totalSum;
                if (leftDifference < maxResult)
                {
                    maxResult = leftDifference;
                }

                byte diceResult;
                // Once the target is reached, a 1 is still written, and DecreaseFromThrows takes 1
                // from an earlier die, so the sum stays the same.
                if (leftDifference <= 0)
                {
                    diceResult = 1;
                    totalSum--;
                    DecreaseFromThrows(diceResult, diceThrows);
                }
                else
                {
                    int minResult = i == 0 ? 2 : 1;
                    diceResult = (byte) UnityEngine.Random.Range(minResult, maxResult);
                }

                totalSum += diceResult;
                diceThrows[i] = diceResult;
            }

            return totalSum;
        }

        /// <summary>
        /// Lowers the first die from index 1 onward that is larger than diceResult by that amount;
        /// index 0 is never lowered. If none is larger, nothing changes.
        /// </summary>
        private void DecreaseFromThrows(byte diceResult, byte[] diceThrows)
        {
            for (int i = 1; i < diceThrows.Length; i++)
            {
                if (diceThrows[i] > diceResult)
                {
                    diceThrows[i] -= diceResult;
                    return;
                }
            }
        }

        /// <summary>
        /// Adds 1 at a time round-robin to dice below six and skips sixes. It stops when nothing is
        /// missing or every die has been seen at six. Example: missing 3 over 6,2,6,3,1 gives
        /// 6,3,6,4,2.
        /// </summary>
        private void DistributeMissingThrowResult(int missingSum, byte[] diceThrows)
        {
            bool[] usedIndexes = new bool[diceThrows.Length];
            int distributedSum = 0;
            int index = 0;
            while (missingSum > 0 && distributedSum < diceThrows.Length)
            {
                if (index >= diceThrows.Length)
                    index = 0;

                if (diceThrows[index] == MAX_THROW_RESULT)
                {
                    if(!usedIndexes[index])
                    {
                        usedIndexes[index] = true;
                        distributedSum++;
                    }
                }
                else
                {
                    diceThrows[index]++;
                    missingSum--;
                }

                index++;
            }
        }

		/// <summary>
		/// Returns fixed prize brackets for positions 1, 2-10, 11, 12-20, 21-40, 41-60 and 61 or
		/// higher; the last bracket has no gifts. The leaderboard id echoes the request.
		/// </summary>
		public virtual ServerResponseTournamentPrizes MockGetTournamentPrizes(ServerRequestTournamentPrizes deserializeObject)
		{
			var response =  new ServerResponseTournamentPrizes
			{
				Result = ServerResponseStatusType.OK,
				PositionPrizes = new List<PlayerTrial.Data.LeaderboardPositionPrize<PlayerTrial.Data.GiftingValuablesType>>()
					{
						new PlayerTrial.Data.LeaderboardPositionPrize<PlayerTrial.Data.GiftingValuablesType>()
						{
							GiftValuablesAmount = new List<PlayerTrial.Data.ValuableGift<PlayerTrial.Data.GiftingValuablesType>>()
							{
								new PlayerTrial.Data.ValuableGift<PlayerTrial.Data.GiftingValuablesType>()
								{
									Amount = 1,
									Valuable = PlayerTrial.Data.GiftingValuablesType.Theme
								},
								new PlayerTrial.Data.ValuableGift<PlayerTrial.Data.GiftingValuablesType>()
								{
									Amount = 100,
									Valuable = PlayerTrial.Data.GiftingValuablesType.Keys
								},
								new PlayerTrial.Data.ValuableGift<PlayerTrial.Data.GiftingValuablesType>()
								{
									Amount = 300,
									Valuable = PlayerTrial.Data.GiftingValuablesType.Premium
								},
								new PlayerTrial.Data.ValuableGift<PlayerTrial.Data.GiftingValuablesType>()
								{
									Amount = 20000,
									Valuable = PlayerTrial.Data.GiftingValuablesType.Energy
								}
							},
							Name = "First 1",
							PositionOperatorValue1 = 1
						},
						new PlayerTrial.Data.LeaderboardPositionPrize<PlayerTrial.Data.GiftingValuablesType>()
						{
							GiftValuablesAmount = new List<PlayerTrial.Data.ValuableGift<PlayerTrial.Data.GiftingValuablesType>>()
							{
								new PlayerTrial.Data.ValuableGift<PlayerTrial.Data.GiftingValuablesType>()
								{
									Amount = 50,
									Valuable = PlayerTrial.Data.GiftingValuablesType.Energy
								},
								new PlayerTrial.Data.ValuableGift<PlayerTrial.Data.GiftingValuablesType>()
								{
									Amount = 300,
									Valuable = PlayerTrial.Data.GiftingValuablesType.Keys
								},
								new PlayerTrial.Data.ValuableGift<PlayerTrial.Data.GiftingValuablesType>()
								{
									Amount = 100000,
									Valuable = PlayerTrial.Data.GiftingValuablesType.Premium
								}
							},
							Name = "Between 2-10",
							PositionOperator = PlayerTrial.Data.PositionOperatorType.Between,
							PositionOperatorValue1 = 2,
							PositionOperatorValue2 = 10
						},
						new PlayerTrial.Data.LeaderboardPositionPrize<PlayerTrial.Data.GiftingValuablesType>()
						{
							GiftValuablesAmount = new List<PlayerTrial.Data.ValuableGift<PlayerTrial.Data.GiftingValuablesType>>()
							{
								new PlayerTrial.Data.ValuableGift<PlayerTrial.Data.GiftingValuablesType>()
								{
									Amount = 1,
									Valuable = PlayerTrial.Data.GiftingValuablesType.Theme
								},
								new PlayerTrial.Data.ValuableGift<PlayerTrial.Data.GiftingValuablesType>()
								{
									Amount = 100,
									Valuable = PlayerTrial.Data.GiftingValuablesType.Keys
								}
							},
							Name = "EQUAL 11",
							PositionOperatorValue1 = 11
						},
						new PlayerTrial.Data.LeaderboardPositionPrize<PlayerTrial.Data.GiftingValuablesType>()
						{
							GiftValuablesAmount = new List<PlayerTrial.Data.ValuableGift<PlayerTrial.Data.GiftingValuablesType>>()
							{
								new PlayerTrial.Data.ValuableGift<PlayerTrial.Data.GiftingValuablesType>()
								{
									Amount = 1,
									Valuable = PlayerTrial.Data.GiftingValuablesType.Theme
								}
							},
							Name = "Between 12-20",
							PositionOperator = PlayerTrial.Data.PositionOperatorType.Between,
							PositionOperatorValue1 = 12,
							PositionOperatorValue2 = 20
						},
						new PlayerTrial.Data.LeaderboardPositionPrize<PlayerTrial.Data.GiftingValuablesType>()
						{
							GiftValuablesAmount = new List<PlayerTrial.Data.ValuableGift<PlayerTrial.Data.GiftingValuablesType>>()
							{
								new PlayerTrial.Data.ValuableGift<PlayerTrial.Data.GiftingValuablesType>()
								{
									Amount = 500000,
									Valuable = PlayerTrial.Data.GiftingValuablesType.Premium
								}
							},
							Name = "Between 21-40",
							PositionOperator = PlayerTrial.Data.PositionOperatorType.Between,
							PositionOperatorValue1 = 21,
							PositionOperatorValue2 = 40
						},
						new PlayerTrial.Data.LeaderboardPositionPrize<PlayerTrial.Data.GiftingValuablesType>()
						{
							GiftValuablesAmount = new List<PlayerTrial.Data.ValuableGift<PlayerTrial.Data.GiftingValuablesType>>()
							{
								new PlayerTrial.Data.ValuableGift<PlayerTrial.Data.GiftingValuablesType>()
								{
									Amount = 300,
									Valuable = PlayerTrial.Data.GiftingValuablesType.Premium
								},
								new PlayerTrial.Data.ValuableGift<PlayerTrial.Data.GiftingValuablesType>()
								{
									Amount = 50000,
									Valuable = PlayerTrial.Data.GiftingValuablesType.Keys
								}
							},
							Name = "Between 41-60",
							PositionOperator = PlayerTrial.Data.PositionOperatorType.Between,
							PositionOperatorValue1 = 41,
							PositionOperatorValue2 = 60
						},
						new PlayerTrial.Data.LeaderboardPositionPrize<PlayerTrial.Data.GiftingValuablesType>()
						{
							Name = "Over 61",
							PositionOperator = PlayerTrial.Data.PositionOperatorType.GreaterThanOrEqual,
							PositionOperatorValue1 = 61
						}
					},
                LeaderBoardId = deserializeObject.TournamentId
            };
            // Only the tournament leaderboard carries the prize theme id.
            if (deserializeObject.TournamentId == TOURNAMENT_ID)
            {
                response.ThemeId = TOURNAMENT_PRIZE_THEME_ID;
            }

            return response;
		}

		/// <summary>
		/// targetBoard, targetBoardDistribution and targetPlayer let a derived class choose the
		/// board to visit. Without them the player's own board is shown with its layout game
		/// removed.
		/// </summary>
		protected ServerResponseGoToBoard InternalGoToBoard(ServerRequestGoToBoard serverRequestGoToBoard,
			BoardData targetBoard = null, List<RemotePathTileData> targetBoardDistribution = null,
			MinglePlayer targetPlayer = null)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            var boardData = _playerData.BoardData;
            if (targetBoard != null)
            {
                boardData = targetBoard.Clone();
            }
            else
            {

                boardData.LayoutGameData = null;
            }
            var currentPlayer = _playerData.PlayerData;
            // The player starts on the first airport tile of the visited board; if there is none,
            // CurrentTile keeps its previous value.
            for (var i = 0; i < boardData.Tiles.Count; i++)
            {
                var pathTile = boardData.Tiles[i];
                var building = boardData.Buildings[pathTile.LinkedBuildingIndex];
                if (building.Type == BuildingType.Airport)
                {
                    currentPlayer.CurrentTile = (byte)i;
                    break;
                }
            }

            MinglePlayer owner = targetPlayer ?? currentPlayer;
            // The owner is cloned before the friend ids are applied, so the ids change only the
            // visited copy.
            owner = owner.CloneAsMinglePlayer();
            _playerData.AttackPlayerData = owner;
            if (!string.IsNullOrEmpty(serverRequestGoToBoard.FriendPublicPlayerId))
            {
                owner.PublicPlayerId = serverRequestGoToBoard.FriendPublicPlayerId;

            }

            if (!string.IsNullOrEmpty(serverRequestGoToBoard.FriendFBID))
            {
                owner.FacebookId = serverRequestGoToBoard.FriendFBID;

            }

            _playerData.AttackPlayerBoardData = boardData;

            // The tile distribution is generated from the board with the current time's ticks,
            // cast to int, as seed, unless one is given. Attack throws read it to decide what each
            // tile does.
            _playerData.CurrentMingleTileDistribution = targetBoardDistribution ?? MingleBoardUtils.DistributeMingleTiles(boardData, (int)DateTime.Now.Ticks, GetLoginSettingsData());


            _playerData.SavePlayerData();
            var responseData = CreateOkResponse<ServerResponseGoToBoard>();
            responseData.OtherPlayerBoard = boardData;
            responseData.RemoteBoardTileData = _playerData.CurrentMingleTileDistribution;
            responseData.CurrentTilePosition = currentPlayer.CurrentTile;
            responseData.OwnerPlayerData = owner;
            // The visit always offers 10 dice over 3 rounds.
            responseData.CurrentDice = 10;
            responseData.RoundsCount = 3;
            return responseData;
        }

        public virtual ServeResponsePayJailFine MockPayJailFine(ServerRequestPayJailFine request)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            // Paying moves the player out of jail to the train station. The same fine is then
            // stored as received, so it can be collected later on a police landing or through
            // MockCollectJailFine.
            _playerData.PlayerData.Resources -= _playerData.PlayerData.CurrentJailFine;
            _playerData.PlayerData.IsInJail = false;
            _playerData.PlayerData.CurrentTile = _playerData.TrainStationIndex;
            _playerData.PlayerData.JailFinesReceived = _playerData.PlayerData.CurrentJailFine;
            _playerData.SavePlayerData();

            return new ServeResponsePayJailFine
            {
                PlayerBoardData = _playerData.BoardData.Clone(),
                NewPosition = _playerData.PlayerData.CurrentTile,
                CurrentResources = _playerData.PlayerData.Resources,
                QuestList = _playerData.CurrentQuests,
                Result = ServerResponseStatusType.OK
            };
        }

        public virtual BaseServerResponseLeaderboard MockGetLeaderboard(BaseServerRequestLeaderboard deserializeObject)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            // A tournament takes precedence over a challenge; with neither, an empty leaderboard
            // of the requested type is returned.
            if(_mockConfiguration.TournamentMockConfiguration.TournamentActive)
            {
                return GetTournamentLeaderboard(deserializeObject);
            }
            else if(_mockConfiguration.ChallengeMockConfiguration.ChallengeActive)
            {
                return GetChallengeLeaderboard(deserializeObject);
            }
            return new BaseServerResponseLeaderboard()
            {
                Result = ServerResponseStatusType.OK,
                LeaderboardType = deserializeObject.LeaderboardType
            };
        }

        private BaseServerResponseLeaderboard GetTournamentLeaderboard(BaseServerRequestLeaderboard deserializeObject)
        {
            // The player is added to the generated leaderboard with the saved tournament score at
            // the configured position.
            LeaderboardPlayer myLeaderboardPlayer = new LeaderboardPlayer(_playerData.PlayerData.CloneAsBasePlayer(),
                 _playerData.TournamnetScore, _mockConfiguration.TournamentMockConfiguration.PositionInLeaderboard);
            var leaderboard = MockLeaderboardGenerator.GetTournamentLeaderboard();
            leaderboard.Add(myLeaderboardPlayer);
            // Remaining time is the refresh window minus the seconds since TimeTrialStarted; for
            // example, 600 with 120 elapsed gives 480. If the seconds do not fit in an int, the
            // fallback makes the remaining time 0.
            TimeSpan timeSpan = DateTime.Now - _playerData.TimeTrialStarted;
            int timeSpentInSeconds;
            try
            {
                timeSpentInSeconds = Convert.ToInt32(timeSpan.TotalSeconds);
            }
            catch (Exception)
            {
                timeSpentInSeconds = _mockConfiguration.TournamentMockConfiguration.TournamentEventEndOnLeaderboardRefreshInSeconds;
            }
            return new ServerResponseTournamentLeaderboard()
            {
                Result = ServerResponseStatusType.OK,
                Leaderboard = leaderboard,
                LeaderboardType = deserializeObject.LeaderboardType,
                TournamentRemainingTimeInSeconds = _mockConfiguration.TournamentMockConfiguration.TournamentEventEndOnLeaderboardRefreshInSeconds
                                                - timeSpentInSeconds,
                Campaign = GetTournamentCampaign(_mockConfiguration.TournamentMockConfiguration.TournamentEventEndOnLeaderboardRefreshInSeconds)
            };
        }

        private BaseServerResponseLeaderboard GetChallengeLeaderboard(BaseServerRequestLeaderboard deserializeObject)
        {
            // Same as the tournament leaderboard, but uses the challenge score, the challenge
            // settings and the challenge campaign.
            LeaderboardPlayer myLeaderboardPlayer = new LeaderboardPlayer(_playerData.PlayerData.CloneAsBasePlayer(),
                 _playerData.ChallengeScore, _mockConfiguration.ChallengeMockConfiguration.PositionInLeaderboard);
            var leaderboard = MockLeaderboardGenerator.GetTournamentLeaderboard();
            leaderboard.Add(myLeaderboardPlayer);
            TimeSpan timeSpan = DateTime.Now - _playerData.TimeTrialStarted;
            int timeSpentInSeconds;
            try
            {
                timeSpentInSeconds = Convert.ToInt32(timeSpan.TotalSeconds);
            }
            catch (Exception)
            {
                timeSpentInSeconds = _mockConfiguration.ChallengeMockConfiguration.ChallengeEventEndOnLeaderboardRefreshInSeconds;
            }
            return new ServerResponseTournamentLeaderboard()
            {
                Result = ServerResponseStatusType.OK,
                Leaderboard = leaderboard,
                LeaderboardType = deserializeObject.LeaderboardType,
                TournamentRemainingTimeInSeconds = _mockConfiguration.ChallengeMockConfiguration.ChallengeEventEndOnLeaderboardRefreshInSeconds
                                                - timeSpentInSeconds,
                Campaign = GetChallengeCampaign(_mockConfiguration.ChallengeMockConfiguration.ChallengeEventEndOnLeaderboardRefreshInSeconds)
            };
        }

        public virtual ServerResponseCollectTournamentPrize MockCollectTournamentPrize(ServerRequestCollectTournamentPrize deserializeObject)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            // Prizes are routed by id. An unknown id returns UnsyncedData and grants nothing.
            if (deserializeObject.TournamentId == TOURNAMENT_ID)
            {
                return CollectTournamentPrize();
            }
            else if (deserializeObject.TournamentId == CHALLENGE_ID)
            {
                return CollectChallenegePrize();
            }
            return new ServerResponseCollectTournamentPrize
            {
                Result = ServerResponseStatusType.UnsyncedData
            };
        }

        private ServerResponseCollectTournamentPrize CollectTournamentPrize()
        {
            BKResource prize = new BKResource
            {
                PremiumCurrency = 300,
                Keys = 100,
                Energy = 20000
            };
            // Grants fixed resources and adds the prize theme once. New tournament login data,
            // which also resets the score and start time, is sent only when the tournament is
            // active and a future one is configured.
            _playerData.PlayerData.Resources += prize;
            if(_playerData.PlayerMetaData.AvailableBoardSkins.Contains(TOURNAMENT_PRIZE_THEME_ID) == false)
            {
                _playerData.PlayerMetaData.AvailableBoardSkins.Add(TOURNAMENT_PRIZE_THEME_ID);
            }
            _playerData.SavePlayerData();
            return new ServerResponseCollectTournamentPrize()
            {
                Result = ServerResponseStatusType.OK,
                DeltaResources = prize,
                ThemeId = TOURNAMENT_PRIZE_THEME_ID,
                CurrentThemeId = DEFAULT_THEME_ID,
                TournamentThemeActionType = Themes.ThemeActionType.Selected,
                TournamentLoginData = _mockConfiguration.TournamentMockConfiguration.TournamentActive && _mockConfiguration.TournamentMockConfiguration.SendFutureTournament ? GenerateMockTournamentLoginData() : null
            };
        }

        private ServerResponseCollectTournamentPrize CollectChallenegePrize()
        {
            // The challenge prize grants the same resources as the tournament prize, without a
            // theme.
            BKResource prize = new BKResource
            {
                PremiumCurrency = 300,
                Keys = 100,
                Energy = 20000
            };
            _playerData.PlayerData.Resources += prize;
            _playerData.SavePlayerData();
            return new ServerResponseCollectTournamentPrize()
            {
                Result = ServerResponseStatusType.OK,
                DeltaResources = prize
            };
        }

        public virtual ServerResponseBuyGatcha MockBuyGatcha(ServerRequestBuyGatcha request)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            // First throws if no current box has the request's BuyToken.
            var purchasedGatcha = _playerData.CurrentGatchas.First(gatcha => gatcha.BuyToken == request.BuyToken);

            // The box bought right after a landing is free, and the flag is cleared so only one
            // purchase is free.
            if (_playerData.JustLandedOnGatcha)
            {
                purchasedGatcha.Price = BKResource.Zero;
                _playerData.JustLandedOnGatcha = false;
            }

            _playerData.PlayerData.Resources -= purchasedGatcha.Price;

            int skinVariation = purchasedGatcha.SkinVariation ?? 0;
            var response = CreateOkResponse<ServerResponseBuyGatcha>();
	        // A utility box grants 5000 keys and places a new cop. Its response carries the
	        // resources and cop position but no avatar.
	        if (purchasedGatcha.BoxType == BoardKings.Gatcha.GatchaBoxType.Utility)
	        {
		        _playerData.PlayerData.Resources += new BKResource() {Keys = 5000};
		        response.CurrentResources = _playerData.PlayerData.Resources;
				response.NewCopPosition = GetNewCopsIndex();
			}

            response.PurchasedBox = purchasedGatcha;
            // A debug avatar id overrides the random one picked for the box's skin variation,
            // which defaults to 0.
            var avatarId = request.DebugAvatarId ?? MockGatchaGenerator.GetRandomAvatarId(skinVariation);
            AvatarData avatar = _playerData.PlayerMetaData.AvailableAvatars.FirstOrDefault(data => data.AvatarId == avatarId);
            // A new avatar starts collected once; one already owned has its count raised. This is
            // saved for every box type.
            if (avatar == null)
            {
                avatar = new AvatarData
                {
                    AvatarId = avatarId,
                    TimesCollected = 1,
                    HighestAvailableAvatarType = 2
                };
                _playerData.PlayerMetaData.AvailableAvatars.Add(avatar);
            }
            else
            {
                avatar.TimesCollected++;
            }
            _playerData.SavePlayerData();
	        if (purchasedGatcha.BoxType != BoardKings.Gatcha.GatchaBoxType.Utility)
	        {
		        response.Avatar = avatar;
	        }

            return response;
		}

        public virtual ServerResponseAttackThrowDice MockAttackThrowDice(ServerRequestAttackThrowDice serverRequestAttackThrowDice)
        {
            ServerResponseAttackThrowDice responseData = InternalAttackDiceThrow(serverRequestAttackThrowDice);
            return responseData;
        }

        /// <summary>
        /// diceResults presets the dice and quests replaces the quests given when the player is
        /// sent home; both are optional so a derived class can script the attack.
        /// </summary>
        protected ServerResponseAttackThrowDice InternalAttackDiceThrow(ServerRequestAttackThrowDice serverRequestAttackThrowDice,
            List<byte> diceResults = null, List<BuildingUpgradeData> quests = null)
        {
            var loginSettings = GetLoginSettingsData();
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            RecalculatePlayerEnergy(_playerData.PlayerData);
            var responseData = CreateOkResponse<ServerResponseAttackThrowDice>();
            if (serverRequestAttackThrowDice.DebugDiceResult != null)
            {
                diceResults = serverRequestAttackThrowDice.DebugDiceResult;
            }

            if (!diceResults.IsNullOrEmpty())
            {
                responseData.DiceResults = diceResults;
            }
            else
            {
                // Only one die is rolled on the attacked board. A second die is added while
                // jailed, because the jail check compares the first two dice, so preset jail dice
                // need at least two entries.
                responseData.DiceResults.Add((byte)UnityEngine.Random.Range(1, 7));
                if (_playerData.PlayerData.IsInJail)
                {
                    responseData.DiceResults.Add((byte)UnityEngine.Random.Range(1, 7));
                }
            }
            // Each jail roll raises the escape count and lowers the fine by
            // JailFineReductionRatioForEachRoll per roll. With a ratio of 0.25, the fine is 75%
            // after the first roll and the fourth roll reaches 0 and releases the player. A double
            // releases at once.
            if (_playerData.PlayerData.IsInJail)
            {
                _playerData.JailEscaspeTrowCount++;
                float currentReducePrecentage = 1 - loginSettings.JailFineReductionRatioForEachRoll * _playerData.JailEscaspeTrowCount;
                if(currentReducePrecentage <= 0 || responseData.DiceResults[0] == responseData.DiceResults[1])
                {
                    ApplyGoBackResponse(responseData, quests);
                    _playerData.PlayerData.IsInJail = false;
                }
                else
                {
                    responseData.NewPosition = _playerData.PlayerData.CurrentTile;
                    _playerData.PlayerData.CurrentJailFine = loginSettings.StartingJailFine * currentReducePrecentage;
                    responseData.JailFine = _playerData.PlayerData.CurrentJailFine;
                }
                // Each jail roll costs one roll, whether or not it frees the player.
                var gainedResources = new BKResource();
                gainedResources.Energy = -1;
                _playerData.PlayerData.Resources += gainedResources;
                responseData.GainedResources = gainedResources;
                responseData.LandedTileType = MingleTileType.GoToJail;
            }
            else
            {
                // Outside jail, the dice sum is walked on the attacked board stored by
                // InternalGoToBoard.
                int traversedTiles = 0;
                foreach (int diceNumber in responseData.DiceResults)
                {
                    traversedTiles += diceNumber;
                }

                TraverseMingleBoard(responseData, _playerData.PlayerData, _playerData.AttackPlayerData, _playerData.AttackPlayerBoardData, traversedTiles, quests);
            }


            _playerData.SavePlayerData();
            return responseData;
        }

        /// <summary>
        /// Sends the player home. The own board is cloned with fresh layout game data, and quests
        /// are regenerated unless given. The player moves to the train station and the attacked
        /// board is dropped.
        /// </summary>
        private void ApplyGoBackResponse(ServerResponseAttackThrowDice responseData, List<BuildingUpgradeData> returnQuests = null)
        {
            responseData.OwnedBoardState = _playerData.BoardData.Clone();
            responseData.OwnedBoardState.LayoutGameData = GetMockLayoutGameData();
            if (returnQuests == null)
            {
                MockQuestGenerator.CreateMockQuestForMockPlayer(_playerData);
            }
            else
            {
                _playerData.CurrentQuests = returnQuests;
            }

            responseData.QuestList = _playerData.CurrentQuests;
            responseData.NewPosition = _playerData.TrainStationIndex;
            _playerData.PlayerData.CurrentTile = _playerData.TrainStationIndex;
            _playerData.AttackPlayerBoardData = null;
        }

        protected virtual ItemsBundle GetMockShopItemBundle(String jellyPackageID)
		{
			var shopData = GenerateMockShop();
			// First throws if no shop item has that package id.
			var shopItem = shopData.ShopItems.Where(item => item.JellyPackageID == jellyPackageID).First();

			return shopItem;
		}

		public virtual ServerResponsePurchaseItem MockPurchaseItem(ServerRequestPurchaseItem request)
        {
            var itemBundle = GetMockShopItemBundle(request.ItemsBundleIdToPurchase);

            var itemsPurchased = new List<PurchasedItem>();
            foreach (var purchasedItem in itemBundle.Items)
            {
                itemsPurchased.Add(new PurchasedItem() { Amount = purchasedItem.Amount, ItemType = purchasedItem.ItemType });
            }

            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            // The bundle's items are granted, then the bundle price is taken from premium
            // currency. A bundle with party mode also sets AbleToStartParty.
            GrantPurchasedResources(_playerData.PlayerData, itemsPurchased);

            _playerData.PlayerData.Resources.PremiumCurrency -= itemBundle.Price;
            if (itemBundle.PartyModeEnabled)
            {
                _playerData.PlayerData.StateFlags |= PlayerStateFlags.AbleToStartParty;
            }

            _playerData.SavePlayerData();

            var response = new ServerResponsePurchaseItem
            {
                ItemsBundleIdToPurchase = request.ItemsBundleIdToPurchase,
                ItemsPurchased = itemsPurchased,
                Result = ServerResponseStatusType.OK,
                CurrentResources = _playerData.PlayerData.Resources
            };

            return response;
        }

        public virtual ServerResponsePiggyBankMiniGame MockPiggyBankMiniGame(ServerRequestPiggyBankMiniGame request)
        {
            return InternalMockBankMiniGame(request);
        }

        protected ServerResponsePiggyBankMiniGame InternalMockBankMiniGame(ServerRequestPiggyBankMiniGame request,
            BKResource? gainedResources = null)
        {
            // By default the gain is the steal percent times 80 keys, truncated; for example 0.5
            // gives 40. The same amount is moved from the attacked player to the player.
            gainedResources = gainedResources ?? new BKResource
            {
                Keys = (int) (request.PlayerStealPercent * 80)
            };

            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            _playerData.PlayerData.Resources += gainedResources.Value;
            _playerData.AttackPlayerData.Resources -= gainedResources.Value;
            _playerData.SavePlayerData();

            var response = new ServerResponsePiggyBankMiniGame
            {
                PiggyBankStealGainResources = gainedResources.Value,
                Result = ServerResponseStatusType.OK,
                CurrentResources = _playerData.PlayerData.Resources,
                BoardOwnerResources = _playerData.AttackPlayerData.Resources
            };

            return response;
        }

        public virtual ServerResponseChangeAppearance MockChangeAppearance(ServerRequestChangeAppearance request)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            // A skin not yet owned is charged the price of every theme with that id and then added
            // to the owned skins; an owned skin is selected for free.
            if (request.SkinId != null && _playerData.PlayerMetaData.AvailableBoardSkins.Contains(request.SkinId.Value) == false)
            {
                ThemeData[] threeData = GetLoginSettingsData().VendingMachineSettings.Themes.ThemesData;
                foreach (ThemeData theme in threeData)
                {
                    if (theme.ThemeId == request.SkinId.Value)
                    {
                        _playerData.PlayerData.Resources -= theme.Price.Value;
                    }
                }
                _playerData.PlayerMetaData.AvailableBoardSkins.Add(request.SkinId.Value);
            }

            // Each optional field changes only when present; a missing field leaves the current
            // value.
            if (request.SkinId != null)
            {
                _playerData.BoardData.Skin = request.SkinId.Value;
            }

            if (request.AvatarId != null)
            {
                _playerData.PlayerData.Avatar = request.AvatarId.Value;
            }

            if (request.AvatarType != null)
            {
                _playerData.PlayerData.AvatarType = request.AvatarType.Value;
            }

            if (request.DiceId != null)
            {
                _playerData.PlayerMetaData.CurrentDice = request.DiceId.Value;
            }

            _playerData.SavePlayerData();

            var responseData = CreateOkResponse<ServerResponseChangeAppearance>();
            // The returned avatar always has size 1 and highest type 2, whatever the player owns.
            responseData.CurrentAvatar = new AvatarData()
            {
                AvatarId = _playerData.PlayerData.Avatar,
                AvatarSize = 1,
                HighestAvailableAvatarType = 2
            };
            responseData.CurrentSkinId = _playerData.BoardData.Skin;
            responseData.CurrentDiceId = _playerData.PlayerMetaData.CurrentDice;
            responseData.CurrentResources = _playerData.PlayerData.Resources.Clone();
            return responseData;
        }

        public virtual ServerResponseSteal MockStealFromKing(ServerRequestSteal request)
        {
            return InternalStealFromKing(request);
        }

        /// <summary>
        /// otherVictims, stealGains, autoWin and nextKing let a derived class script the steal.
        /// Without them, the outcome is a coin flip and the next king is random.
        /// </summary>
        protected ServerResponseSteal InternalStealFromKing(ServerRequestSteal request,
            MinglePlayer[] otherVictims = null, BKResource? stealGains = null, 
            bool autoWin = false, MinglePlayer nextKing = null)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            var loginSettings = GetLoginSettingsData();
            var response = CreateOkResponse<ServerResponseSteal>();
            response.SelectedSkinIndex = request.StealIndex;
            bool didWin = autoWin || UnityEngine.Random.Range(0, 2) == 0;
            // victims[winnerIndex] is always the current carrot king, so the default gain is
            // KingStealPercent of the king's keys, truncated. For example, 10000 keys at 0.1 gives
            // 1000.
            response.VictimsPlayers =
                GenerateStealVictims(didWin, request.StealIndex, _playerData.CarrotKingPlayer, otherVictims, out var winnerIndex);
            response.KingPlayerIndex = winnerIndex;

            BKResource gainedResources;
            if (stealGains != null)
            {
                gainedResources = stealGains.Value;
            }
            else
            {
                gainedResources = new BKResource();
                gainedResources.Keys = (long)(response.VictimsPlayers[winnerIndex].Resources.Keys * GetLoginSettingsData().KingStealPercent);
            }

            response.GainedResources = gainedResources;
            _playerData.PlayerData.Resources += gainedResources;

            // A new king replaces the old one and the roll counter is reset, so the next steal
            // needs that many throws again.
            MinglePlayer newPlayer = nextKing ?? MockRandomPlayerGenerator.GenerateMinglePlayer();
            _playerData.CarrotKingPlayer = newPlayer.CloneAsMinglePlayer();

            _playerData.RollsToUnlockSteal = loginSettings.RollsToUnlockCarrotKingMinigame;

            response.CarrotKingPlayer = _playerData.CarrotKingPlayer;
            response.RollsToUnlockKing = _playerData.RollsToUnlockSteal;
            _playerData.SavePlayerData();
            return response;
        }

        public virtual ServerResponseCollectJailFine MockCollectJailFine(BaseServerRequest originRequest)
        {
            return InternalCollectJailFine(originRequest);
        }

        protected ServerResponseCollectJailFine InternalCollectJailFine(BaseServerRequest request, BKResource? jailFine = null)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            // A preset fine overrides the stored one. Either way the stored fines reset to zero
            // after being added.
            var currentJailFine = jailFine != null ? jailFine.Value : _playerData.PlayerData.JailFinesReceived;

            _playerData.PlayerData.Resources += currentJailFine;
            _playerData.PlayerData.JailFinesReceived = BKResource.Zero;
            var response = CreateOkResponse<ServerResponseCollectJailFine>();
            response.CurrentResources = _playerData.PlayerData.Resources.Clone();
            response.GainedJailFineResources = currentJailFine;
            _playerData.SavePlayerData();
            return response;
        }

        public virtual ServerResponseGatchaState MockGetGatchaState(ServerRequestGatchaState request)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            // Every call replaces the boxes with a newly generated set, so earlier BuyTokens stop
            // matching.
            _playerData.CurrentGatchas = MockGatchaGenerator.GenerateGatchas(3,3,3, false);
            var response = CreateOkResponse<ServerResponseGatchaState>();
            response.VendingMachineBoxes = _playerData.CurrentGatchas.Cast<BaseGatchaData>().ToList();
            response.TicksToNextVendingMachineRefresh = 150000000L;
            _playerData.SavePlayerData();
            return response;
        }

		public ServerResponseUpdateSettings MockUpdateSettings(ServerRequestUpdateSettings request)
		{
			_playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
			_playerData.PlayerMetaData.IsPushEnabled = request.IsPushEnabled;

			_playerData.SavePlayerData();

			var response = CreateOkResponse<ServerResponseUpdateSettings>();

			return response;
		}

		/// <summary>
		/// Virtual so a derived class can read and write a different saved record.
		/// </summary>
		protected virtual String GetDefaultPlayerSaveId()
		{
			return DEFAULT_PLAYER;
		}

        /// <summary>
        /// Returns STEAL_VICTIM_COUNT players with the carrot king at winnerIndex. The other slots
        /// take the pre-generated victims in order, then random players.
        /// </summary>
        private MinglePlayer[] GenerateStealVictims(bool didWin, byte? stealIndex, MinglePlayer carrotKingPlayer, MinglePlayer[] preGeneratedVictims, out byte winnerIndex)
        {
            MinglePlayer[] victims = new MinglePlayer[STEAL_VICTIM_COUNT];
            // The king sits at the chosen index only for a win with an index; otherwise at
            // DEFULAT_KING_INDEX.
            winnerIndex = didWin && stealIndex.HasValue ? stealIndex.Value : DEFULAT_KING_INDEX;
            victims[winnerIndex] = carrotKingPlayer;
            int victimCounter = 0;
            for (int i = 0; i < victims.Length; i++)
            {
                if (i == winnerIndex)
                {
                    continue;
                }

                MinglePlayer victim = null;
                if (!preGeneratedVictims.IsNullOrEmpty() && victimCounter < preGeneratedVictims.Length)
                {
                    victim = preGeneratedVictims[victimCounter];
                    victimCounter++;
                }
                else
                {
                    victim = MockRandomPlayerGenerator.GenerateMinglePlayer();
                }

                //Cap player victims to have a little less keys than king so the win makes sense
                if (victim.Resources.Keys > carrotKingPlayer.Resources.Keys)
                {
                    // A victim richer than the king is lowered to the king's keys minus 0 to 9,
                    // floored at 0. For example, with the king at 500 a victim with 800 ends
                    // between 491 and 500.
                    var currentResources = victim.Resources;
                    currentResources.Keys = (long) Mathf.Max(0, carrotKingPlayer.Resources.Keys - UnityEngine.Random.Range(0, 10));
                    victim.Resources = currentResources;
                }

                victims[i] = victim;
            }

            return victims;
        }

        private void GrantPurchasedResources(PlayerData playerData, List<PurchasedItem> purchasedResources)
        {
            foreach (PurchasedItem purchasedResource in purchasedResources)
            {
                GrantPurchasedResourceToPlayer(playerData, purchasedResource);
            }
        }

        private void GrantPurchasedResourceToPlayer(PlayerData playerData, PurchasedItem purchasedResource)
        {
            long amount = purchasedResource.Amount;
            PurchaseItemType purchasedItemType = purchasedResource.ItemType;
            GrantResourcesToPlayer(playerData, purchasedItemType, amount);
        }

        /// <summary>
        /// Only keys, energy and premium are granted; any other item type is ignored. Energy and
        /// premium are set through SetLong...Safe from the long sum.
        /// </summary>
        private static void GrantResourcesToPlayer(PlayerData playerData, PurchaseItemType itemType, long amount)
        {
            switch (itemType)
            {
                case PurchaseItemType.Keys:
                    playerData.Resources.Keys += amount;
                    break;
                case PurchaseItemType.Energy:
                    playerData.Resources.SetLongEnergySafe(playerData.Resources.Energy + amount);
                    break;
                case PurchaseItemType.Premium:
                    playerData.Resources.SetLongPremiumSafe(playerData.Resources.PremiumCurrency + amount);
                    break;
            }
        }

        /// <summary>
        /// Walks one tile at a time, wrapping modulo the tile count; with 24 tiles, starting at 22,
        /// a roll of 5 visits 23, 0, 1, 2 and 3. Passing or landing on an airport sends the player
        /// home at once, and no tile result applies.
        /// </summary>
        private void TraverseMingleBoard(ServerResponseAttackThrowDice
			response, PlayerData playerData, BasePlayer attackPlayerData, BoardData boardData, int traversedTiles, List<BuildingUpgradeData> returnQuests = null)
        {
            var boardTiles = boardData.Tiles.Count;
            byte currentTile = playerData.CurrentTile;

            for (int i = 0; i < traversedTiles; i++)
            {
                currentTile = (byte)((currentTile + 1) % boardTiles);
                var tileOnRoute = boardData.Tiles[currentTile];
                var buildingOnRoute = boardData.Buildings[tileOnRoute.LinkedBuildingIndex];
                if (buildingOnRoute.Type == BuildingType.Airport)
                {
                    ApplyGoBackResponse(response, returnQuests);
                    return;
                }
            }

            // The stored tile is the position on the attacked board.
            playerData.CurrentTile = currentTile;
            response.NewPosition = currentTile;

            ApplyMingleBoardResult(response, boardData, playerData, attackPlayerData);
        }


        private void ApplyMingleBoardResult(ServerResponseAttackThrowDice response, BoardData boardData,
            PlayerData playerData, BasePlayer attackPlayerData)
        {
            var loginSettings = GetLoginSettingsData();
            // The tile's role comes from the stored distribution, but a cop standing on the tile
            // overrides it.
            MingleTileType tileType = _playerData.CurrentMingleTileDistribution[response.NewPosition].Type;
            var landedTile = boardData.Tiles[response.NewPosition];
            if (landedTile.HasCop)
            {
                tileType = MingleTileType.Cop;
            }
            response.LandedTileType = tileType;

            // Trial points are computed from the tile type before the tile's effect is applied.
            response.TournamentActionData = GenerateTournamentActionDataForMingleLand(response);

            switch (tileType)
            {
                case MingleTileType.Key:
                    response.GainedResources = loginSettings.RemoteBoardKeyResources;
                    AddPlayerKeys(playerData, loginSettings.RemoteBoardKeyResources.Keys);
                    break;
                case MingleTileType.Occupy:
                    OccupyBuilding(response, boardData, playerData, attackPlayerData, loginSettings);
                    break;
                case MingleTileType.Damage:
                    DamageBuilding(response, boardData, loginSettings, attackPlayerData);
                    break;
                case MingleTileType.Destroy:
                    DestroyBuilding(response, boardData, loginSettings, attackPlayerData);
                    break;
                case MingleTileType.PiggyBank:
                    StealPiggyBank(response, boardData, playerData, loginSettings);
                    break;
                case MingleTileType.Cop:
                    // Landing on a cop removes it from the attacked board, jails the player at the
                    // starting fine, resets the escape count and lowers CopsOnBoardAmount.
                    boardData.Tiles[playerData.CurrentTile].HasCop = false;
                    boardData.Tiles[playerData.CurrentTile].CopType = default(CopType?);
                    playerData.IsInJail = true;
                    _playerData.JailEscaspeTrowCount = 0;
                    _playerData.PlayerData.CurrentJailFine = loginSettings.StartingJailFine;
                    response.JailFine = _playerData.PlayerData.CurrentJailFine;
                    _playerData.CopsOnBoardAmount--;
                    break;
            }
		}

        private List<TournamentActionData> GenerateTournamentActionDataForRoll()
        {
            // Points are given only while a tournament or challenge is active, outside the
            // tutorial, and only if the active trial's configured actions include the action name.
            if (!HasTrialRunning() || _playerData.PlayerData.IsOnTutorial)
            {
                return null;
            }
            var tournamentAction = new TournamentAction
            {
                ActionName = "Roll",
                Points = 1,
                EventTrigger = TournamentEventTrigger.Roll
            };
            if (!TrialContains(tournamentAction.ActionName))
                return null;
            return ProcessActionByTrialType(tournamentAction);
        }

        private List<TournamentActionData> GenerateTournamentActionDataForPayFine()
        {
            if (!HasTrialRunning() || _playerData.PlayerData.IsOnTutorial)
            {
                return null;
            }
            var tournamentAction = new TournamentAction
            {
                ActionName = "PayFine",
                Points = 1,
                EventTrigger = TournamentEventTrigger.PayFine
            };
            if (!TrialContains(tournamentAction.ActionName))
                return null;
            return ProcessActionByTrialType(tournamentAction);
        }


        /// <summary>
        /// Checks run in order and later ones overwrite earlier ones. A tournament landmark is
        /// overridden by an occupied building, and both are overridden by the building type. For
        /// example, a police building holding landmark 2 scores PoliceLand for 20 points.
        /// </summary>
        private List<TournamentActionData> GenerateTournamentActionDataForLocalLand(ServerResponseDiceThrow response)
        {
            if (!HasTrialRunning() || _playerData.PlayerData.IsOnTutorial)
            {
                return null;
            }

            // Reads the player's own board at the new position.
            byte buildingIndex = this._playerData.BoardData.Tiles[response.NewPosition].LinkedBuildingIndex;
            BuildingData building = _playerData.BoardData.Buildings[buildingIndex];

            TournamentAction tournamentAction = null;

            if (building.LandmarkId == TOURNAMENT_LANDMARK_ID)
            {
                tournamentAction = new TournamentAction
                {
                    Points = 1,
                    ActionName = "LandmarkLocalLand",
                    EventTrigger = TournamentEventTrigger.PoliceLand
                };
            }

            if (building.OccupiedBy != null)
            {
                tournamentAction = new TournamentAction
                {
                    Points = 1,
                    ActionName = "ReleaseOccupy",
                    EventTrigger = TournamentEventTrigger.Release
                };
            }

            if (building.Type == BuildingType.CarrotKing && _playerData.RollsToUnlockSteal <= 0)
            {
                tournamentAction = new TournamentAction
                {
                    Points = TRANSITION_TILE_NUMBER,
                    ActionName = "Steal",
                    EventTrigger = TournamentEventTrigger.Steal
                };
            }
            else if (building.Type == BuildingType.Airport)
            {
                tournamentAction = new TournamentAction
                {
                    Points = 1,
                    ActionName = "Travel",
                    EventTrigger = TournamentEventTrigger.Travel
                };
            }
            else if (building.Type == BuildingType.Gatcha)
            {
                tournamentAction = new TournamentAction
                {
                    Points = 1,
                    ActionName = "LandVM",
                    EventTrigger = TournamentEventTrigger.LandVM
                };
            }
            else if (building.Type == BuildingType.Police)
            {
                tournamentAction = new TournamentAction
                {
                    Points = TRANSITION_TILE_NUMBER,
                    ActionName = "PoliceLand",
                    EventTrigger = TournamentEventTrigger.PoliceLand
                };
            }

            return tournamentAction != null && TrialContains(tournamentAction.ActionName) ? ProcessActionByTrialType(tournamentAction) : null;
        }

        /// <summary>
        /// Adds the points to the tournament score when a tournament is active, else to the
        /// challenge score, and saves. The player is in the leaderboard once the score reaches the
        /// minimum; for example, minimum 10 and score 9 plus 1 qualifies.
        /// </summary>
        private List<TournamentActionData> ProcessActionByTrialType(TournamentAction tournamentAction)
        {
            bool isTournament = _mockConfiguration.TournamentMockConfiguration.TournamentActive;
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            if (isTournament)
            {
                _playerData.TournamnetScore += tournamentAction.Points;
            }
            else
            {
                _playerData.ChallengeScore += tournamentAction.Points;
            }
            _playerData.SavePlayerData();
            return new List<TournamentActionData>
            {
                new TournamentActionData
                {
                    TournamentAction = tournamentAction,
                    TournamentScore = isTournament ? _playerData.TournamnetScore : _playerData.ChallengeScore,
                    TournamentId = isTournament? TOURNAMENT_ID : CHALLENGE_ID,
                    InTournamentLeaderboard = isTournament ?
                    _mockConfiguration.TournamentMockConfiguration.TournamentMinimumScore <= _playerData.TournamnetScore :
                    _mockConfiguration.ChallengeMockConfiguration.ChallengeMinimumScore <= _playerData.ChallengeScore
                }
            };
        }

        /// <summary>
        /// The landmark action is worth 8 points, but any tile type case below replaces it. A key
        /// tile has no case, so it keeps only the landmark action, if any.
        /// </summary>
        private List<TournamentActionData> GenerateTournamentActionDataForMingleLand(ServerResponseAttackThrowDice response)
        {
            if (!HasTrialRunning() || _playerData.PlayerData.IsOnTutorial)
            {
                return null;
            }

            byte buildingIndex = this._playerData.BoardData.Tiles[response.NewPosition].LinkedBuildingIndex;
            BuildingData building = _playerData.BoardData.Buildings[buildingIndex];

            TournamentAction tournamentAction = null;

            if (building.LandmarkId == TOURNAMENT_LANDMARK_ID)
            {
                tournamentAction = new TournamentAction
                {
                    Points = 8,
                    ActionName = "LandmarkMingleLand",
                    EventTrigger = TournamentEventTrigger.PoliceLand
                };
            }

            if (response.LandedTileType != null)
            {
                switch (response.LandedTileType.Value)
                {
                    case MingleTileType.Occupy:
                        tournamentAction = new TournamentAction
                        {
                            Points = 2,
                            ActionName = "Occupy",
                            EventTrigger = TournamentEventTrigger.Occupy
                        };
                        break;

                    case MingleTileType.Damage:
                        tournamentAction = new TournamentAction
                        {
                            Points = 2,
                            ActionName = "Damage",
                            EventTrigger = TournamentEventTrigger.Damage
                        };
                        break;

                    case MingleTileType.Destroy:
                        tournamentAction = new TournamentAction
                        {
                            Points = 2,
                            ActionName = "Destroy",
                            EventTrigger = TournamentEventTrigger.Destroy
                        };
                        break;

                    case MingleTileType.PiggyBank:
                        tournamentAction = new TournamentAction
                        {
                            Points = 2,
                            ActionName = "PiggyBroken",
                            EventTrigger = TournamentEventTrigger.PiggyStolen
                        };
                        break;

                    case MingleTileType.Cop:
                        tournamentAction = new TournamentAction
                        {
                            Points = 1,
                            ActionName = "CopLand",
                            EventTrigger = TournamentEventTrigger.PoliceLand
                        };
                        break;
                }
            }

            return tournamentAction != null && TrialContains(tournamentAction.ActionName) ? ProcessActionByTrialType(tournamentAction) : null;
        }

        /// <summary>
        /// The attacker occupies the building and receives DamageBuildingBonus; the owner loses
        /// BaseBuildingScore. TakeBackBuildingIfNeeded undoes the occupation on the owner's next
        /// landing there.
        /// </summary>
        private static void OccupyBuilding(ServerResponseAttackThrowDice response, BoardData boardData,
            PlayerData playerData, BasePlayer attackPlayerData, LoginSettingsData loginSettings)
        {
            var tileIndex = boardData.Tiles[response.NewPosition];
            var buildingIndex = tileIndex.LinkedBuildingIndex;
            var building = boardData.Buildings[buildingIndex];
            building.OccupiedBy = playerData.Clone();
            response.GainedResources = loginSettings.DamageBuildingBonus;
            playerData.Resources += response.GainedResources;
            response.BoardOwnerScoreDelta = -loginSettings.BaseBuildingScore;
            attackPlayerData.Score += response.BoardOwnerScoreDelta;
        }

        /// <summary>
        /// Only marks the building damaged; the keys are taken through the piggy bank minigame
        /// request.
        /// </summary>
        private void StealPiggyBank(ServerResponseAttackThrowDice targetResponse, BoardData boardData,
            PlayerData playerData, ILoginSettingsData loginSettings)
        {
            var tile = boardData.Tiles[targetResponse.NewPosition];
            var building = boardData.Buildings[tile.LinkedBuildingIndex];
            if (!building.IsDamaged)
            {
                building.IsDamaged = true;
            }
        }

        /// <summary>
        /// An intact building becomes damaged and pays the damage bonus. An already damaged one
        /// escalates to a full destroy.
        /// </summary>
        private void DamageBuilding(ServerResponseAttackThrowDice targetResponse, BoardData boardData,
            ILoginSettingsData loginSettings, BasePlayer attackPlayerData)
        {
            var tile = boardData.Tiles[targetResponse.NewPosition];
            var building = boardData.Buildings[tile.LinkedBuildingIndex];
            if (!building.IsDamaged)
            {
                building.IsDamaged = true;
                targetResponse.GainedResources = loginSettings.DamageBuildingBonus;
                _playerData.PlayerData.Resources += targetResponse.GainedResources;
                targetResponse.BoardOwnerScoreDelta = -loginSettings.BaseBuildingScore;
                attackPlayerData.Score += targetResponse.BoardOwnerScoreDelta;
                targetResponse.BuildingDamage = BuildingDamageType.Damage;
            }
            else
            {
                DestroyBuilding(targetResponse, boardData, loginSettings, attackPlayerData);
            }
		}

        /// <summary>
        /// The owner loses the building's level times BaseBuildingScore; for example, level 3 with
        /// base 10 gives minus 30. The building drops to level 0 and stays damaged.
        /// </summary>
        private void DestroyBuilding(ServerResponseAttackThrowDice response, BoardData boardData,
            ILoginSettingsData loginSettings, BasePlayer attackPlayerData)
        {
            var tile = boardData.Tiles[response.NewPosition];
            var building = boardData.Buildings[tile.LinkedBuildingIndex];
            response.GainedResources = loginSettings.DestroyBuildingBonus;
            _playerData.PlayerData.Resources += response.GainedResources;
            response.BoardOwnerScoreDelta = -building.Level * loginSettings.BaseBuildingScore;
            attackPlayerData.Score += response.BoardOwnerScoreDelta;
            response.BuildingDamage = BuildingDamageType.Destroy;

            building.Level = 0;
            building.IsDamaged = true;
		}

	    /// <summary>
	    /// Both helpers need a response type with a parameterless constructor and set only Result.
	    /// </summary>
	    protected T CreateOkResponse<T>() where T : BaseServerResponse, new()
	    {
		    var response = new T();
		    response.Result = ServerResponseStatusType.OK;
		    return response;
	    }

		protected T CreateInvalidResponse<T>() where T : BaseServerResponse, new()
		{
			var response = new T();
			response.Result = ServerResponseStatusType.InvalidRequest;
			return response;
		}

		private CardData GetRandomCard()
        {
            const int CARD_RANGE = 2;
            // Range(0, 2) gives 0 or 1, so move and resource cards are equally likely.
            int cardRange = UnityEngine.Random.Range(0, CARD_RANGE);
            if (cardRange < 1)
            {
                return GenerateRandomMoveCard();

            }
            return GenerateRandomResourceCard();
        }

        private CardData GetSequentialCard()
        {
            // Steps through every CardType value in declaration order. A value that is neither a
            // move card nor a resource card returns null.
            var possibleValues = Enum.GetValues(typeof(CardType));
            CardType nextCardType = (CardType)possibleValues.GetValue(_cardIndex);
            _cardIndex = (_cardIndex + 1) % possibleValues.Length;
            if(IsMoveCard(nextCardType))
            {
                return GenerateRandomMoveCard(nextCardType);
            }
            if(IsResourceCard(nextCardType))
            {
                return GenerateRandomResourceCard(nextCardType);
            }
            return null;
        }

        private bool IsMoveCard(CardType cardType)
        {
            return _moveCardTypes.Contains(cardType);
        }

        private bool IsResourceCard(CardType cardType)
        {
            return _resourceCardTypes.Contains(cardType);
        }

		/// <summary>
		/// Simulates a throw on the player's own board: two dice, or three for RainingDice. The
		/// player is moved and the gains applied at once; the throw response is stored on the card
		/// with a resource snapshot.
		/// </summary>
		private CardData GenerateRandomMoveCard(CardType? cardType = null)
	    {
		    _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
		    RecalculatePlayerEnergy(_playerData.PlayerData);
		    var currentPlayer = _playerData.PlayerData;
		    var currentBoard = _playerData.BoardData;
		    CardType randomMoveCardType = cardType ?? _moveCardTypes[UnityEngine.Random.Range(0, _moveCardTypes.Length)];
		    ServerResponseDiceThrow throwDiceResponse = CreateOkResponse<ServerResponseDiceThrow>();
		    throwDiceResponse.DiceResults.Add((byte) UnityEngine.Random.Range(1, 7));
		    throwDiceResponse.DiceResults.Add((byte) UnityEngine.Random.Range(1, 7));
		    if (randomMoveCardType == CardType.RainingDice)
		    {
			    throwDiceResponse.DiceResults.Add((byte) UnityEngine.Random.Range(1, 7));
		    }

		    int traversedTiles = 0;
		    foreach (int diceNumber in throwDiceResponse.DiceResults)
		    {
			    traversedTiles += diceNumber;
		    }

		    var mockBoardTraverseConfig = new MockBoardTraversalConfig
		    {
			    BoardData = currentBoard,
			    CurrentOnBoardIndex = currentPlayer.CurrentTile,
			    TraversedTiles = traversedTiles,
			    LoginSettings = GetLoginSettingsData(),
			    IsDouble = IsDouble(throwDiceResponse.DiceResults),
                MockConfiguration = _mockConfiguration
            };
		    var traverseResult = MockBoardTraverser.TraverseBoard(mockBoardTraverseConfig);
		    throwDiceResponse.PassbyBonuses = traverseResult.StepsGain;
		    throwDiceResponse.LandedTileBonus = traverseResult.LandGain;
		    throwDiceResponse.NewPosition = traverseResult.CurrentOnBoardIndex;
		    throwDiceResponse.CarrotKingPlayer = _playerData.CarrotKingPlayer;
		    ApplyGameResourceToPlayerData(currentPlayer, traverseResult);
		    throwDiceResponse.CurrentResources = currentPlayer.Resources.Clone();

			return new CardData
			{
				Type = randomMoveCardType,
				GainedResources = new BKResource(),
				NewCopPosition = 0,
				ThrowResult = throwDiceResponse
			};
		}

		private CardData GenerateRandomResourceCard(CardType? cardType = null)
	    {
		    // Fixed amounts per card: 1 roll, 1000 keys or 5 premium; a Cop card grants nothing
		    // here.
		    var resourceMapping = new Dictionary<CardType,BKResource>
		    {
			    {CardType.Energy, new BKResource {Energy = 1}},
			    {CardType.Keys, new BKResource {Keys = 1000}},
			    {CardType.Premium, new BKResource {PremiumCurrency = 5}},
			    {CardType.Cop, BKResource.Zero}
		    };
		    CardType randomResourceType = cardType ?? _resourceCardTypes[UnityEngine.Random.Range(0, _resourceCardTypes.Length)];
		    BKResource gainedResources = resourceMapping[randomResourceType];
		    _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
		    PlayerData playerData = _playerData.PlayerData;
		    // Gains are added when the card is generated, so callers add a card's GainedResources
		    // again only for preset cards.
		    playerData.Resources += gainedResources;
		    return new CardData
		    {
			    Type = randomResourceType,
			    GainedResources = gainedResources,
			    NewCopPosition = 0,
			    ThrowResult = CreateOkResponse<ServerResponseDiceThrow>()
		    };
	    }

	    private byte[] GetRandomSkins(ILoginSettingsData loginSettings)
	    {
		    byte[] carrotKingSkins = new byte[STEAL_VICTIM_COUNT];
		    for (int i = 0; i < carrotKingSkins.Length; i++)
		    {
			    // Each skin is picked independently, so the same skin can appear more than once.
			    var skinIndex = UnityEngine.Random.Range(0, loginSettings.EnabledBoardSkins.Length);
			    carrotKingSkins[i] = loginSettings.EnabledBoardSkins[skinIndex];
		    }

		    return carrotKingSkins;
	    }

		/// <summary>
		/// Moves the player and adds every traversal resource. Keys go through AddPlayerKeys, so
		/// key gains also repair a piggy bank.
		/// </summary>
		private void ApplyGameResourceToPlayerData(PlayerData playerData,
            BoardTraverseResult
                traverseResult)
        {
            playerData.CurrentTile = traverseResult.CurrentOnBoardIndex;
            playerData.Resources.Cash += traverseResult.TraverseResources.Cash;
            AddPlayerKeys(playerData, traverseResult.TraverseResources.Keys);
            playerData.Resources.PremiumCurrency += traverseResult.TraverseResources.PremiumCurrency;
            playerData.Resources.Energy += traverseResult.TraverseResources.Energy;
        }

        private void AddPlayerKeys(PlayerData playerData, long addedKeys)
        {
            playerData.Resources.Keys += addedKeys;
            TryFixPiggyBank(addedKeys);
        }

        private void TryFixPiggyBank(long addKeys)
        {
            // Only a positive key gain repairs, and only the first damaged piggy bank found.
            if (addKeys <= 0)
            {
                return;
            }

            foreach (var building in _playerData.BoardData.Buildings)
            {
                if (building.Type == BuildingType.PiggyBank && building.IsDamaged)
                {
                    building.IsDamaged = false;
                    break;
                }
            }
        }

        private byte? GetNewCopsIndexIfNeeded()
        {
            var landedOnTileIndex = _playerData.PlayerData.CurrentTile;
            var tileData = _playerData.BoardData.Tiles[landedOnTileIndex];
            var linkedBuildingIndex = tileData.LinkedBuildingIndex;
            var buildingData = _playerData.BoardData.Buildings[linkedBuildingIndex];
            var buildingType = buildingData.Type;
            // A cop is added only when the player stands on a police building and
            // CopsOnBoardAmount is 3 or less, so the count can reach 4 this way.
            if (buildingType != BuildingType.Police)
            {
                return null;
            }
            if (_playerData.CopsOnBoardAmount > 3)
            {
                return null;
            }

			return GetNewCopsIndex();
        }

	    private byte? GetNewCopsIndex()
	    {
            // Candidates are tiles without a cop, other than the train station tile and the one
            // after it. One is picked at random, given a regular cop and counted.
            var availableTiles = _playerData.BoardData.Tiles.Where(x => x.HasCop == false
            && _playerData.BoardData.Tiles.IndexOf(x) != _playerData.TrainStationIndex
            && _playerData.BoardData.Tiles.IndexOf(x) != _playerData.TrainStationIndex + 1)
                .ToList();

            var tile = availableTiles.GetRandom();
            tile.HasCop = true;
            tile.CopType = CopType.RegularCop;
            _playerData.CopsOnBoardAmount++;
            return (byte)_playerData.BoardData.Tiles.IndexOf(tile);
	    }

        private void TakeBackBuildingIfNeeded(ServerResponseDiceThrow responseData)
        {
            var tileIndex = _playerData.BoardData.Tiles[responseData.NewPosition];
            var buildingIndex = tileIndex.LinkedBuildingIndex;
            var building = _playerData.BoardData.Buildings[buildingIndex];
            // Only a building occupied by an attacker is affected; it is freed and the player's
            // score goes up by BaseBuildingScore.
            if (building.OccupiedBy == null)
            {
                return;
            }

            building.OccupiedBy = null;
            responseData.BoardOwnerScoreDelta = GetLoginSettingsData().BaseBuildingScore;
            _playerData.PlayerData.Score += responseData.BoardOwnerScoreDelta;
        }

        /// <summary>
        /// Virtual so a derived class can control time for energy refill, quest timers and revenge
        /// timers.
        /// </summary>
        protected virtual double GetCurrentServerTimestampInSeconds()
        {
            return TimestampUtil.GetCurrentTimestampInSeconds();
        }

        protected virtual long GetCurrentServerTimestampInTicks()
        {
            return TimestampUtil.GetCurrentTimestampInTicks();
        }

        /// <summary>
        /// Reads MaxEnergy from _playerData, so callers load it first. Energy already above the max
        /// gets nothing and keeps its timestamp.
        /// </summary>
        protected virtual void RecalculatePlayerEnergy(PlayerData targetPlayerData)
        {
            long currentMockTime = GetCurrentServerTimestampInTicks();
            var loginSettings = GetLoginSettingsData();

            var energySettings = MockLoginSettings.GetDefaultEnergySettings();
            
            if (targetPlayerData.Resources.Energy > _playerData.MaxEnergy)
            {
                return;
            }

            int maxPossibleEnergyGain = _playerData.MaxEnergy - targetPlayerData.Resources.Energy;
            // Example with a refill every 600 s of 1 roll, max 50 and energy 45: 1500 s give
            // (int)2.5 = 2, so energy becomes 47. The timestamp then advances 1200 s, leaving 300
            // s toward the next roll.
            double timePassedSinceLastGain = TimestampUtil.GetSecondsFromTicks(currentMockTime - targetPlayerData.LastReceivedEnergyTimestamp);
            int energyGained = (int)(timePassedSinceLastGain / energySettings.EnergyRefillDurationInSeconds) 
                * energySettings.EnergyRefillAmount;

            int actualEnergyGainFromLast = Mathf.Min(maxPossibleEnergyGain, energyGained);

            double durationUntilNextGain = energySettings.EnergyRefillDurationInSeconds - (timePassedSinceLastGain % energySettings.EnergyRefillDurationInSeconds);
            JalsaVio.Log($"Player gained {energyGained} since the last request, " +
                $"seconds since last gain were {timePassedSinceLastGain} seconds to next gain are: {durationUntilNextGain}");
            targetPlayerData.Resources.Energy += actualEnergyGainFromLast;
            // On reaching the max, the timestamp is set to now, so refilling starts counting only
            // after energy drops below the max again.
            if (targetPlayerData.Resources.Energy >= _playerData.MaxEnergy)
            {
                JalsaVio.Log($"Player energy eq/gt max, not adding any energy");

                targetPlayerData.LastReceivedEnergyTimestamp = currentMockTime;
                return;
            }
            // The timestamp moves forward by whole refill steps only, so partial progress toward
            // the next roll is kept.
            targetPlayerData.LastReceivedEnergyTimestamp +=
                actualEnergyGainFromLast / energySettings.EnergyRefillAmount * TimestampUtil.GetTicksFromSeconds(energySettings.EnergyRefillDurationInSeconds);
        }

        public ServerResponseValidate MockIAPValidate(ServerRequestValidate request)
        {
            var playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            var originalResources = playerData.PlayerData.Resources;
            ItemsBundle item = null;
            
            // Only ids mapped by MockStartIAPTransaction validate; any other id returns an invalid
            // response.
            if (!playerData.IapTransactionIdsToBundles.TryGetValue(request.TransactionId, out item))
            {
                return CreateInvalidResponse<ServerResponseValidate>();
            }

            BKResource deltaResource = new BKResource();
            // The first item's amount is always granted as premium currency.
            deltaResource.SetLongPremiumSafe(item.Items.First().Amount);

            playerData.PlayerData.Resources = originalResources + deltaResource;
            var response = CreateOkResponse<ServerResponseValidate>();
            response.CurrentResources = playerData.PlayerData.Resources;
            response.DeltaResources = deltaResource;
            if (item.PartyModeEnabled)
            {
                playerData.PlayerData.StateFlags |= PlayerStateFlags.AbleToStartParty;
                response.StateFlags = playerData.PlayerData.StateFlags;
            }
            playerData.SavePlayerData();

            return response;
        }

        public BoardKings.VideoReward.Communication.ServerResponseVideoReward MockGetVideoRewards(BoardKings.VideoReward.Communication.ServerRequestVideoReward request)
        {
            var playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            // VideosLeft never goes below zero, and a random resource card, already added to the
            // player, is returned.
            playerData.PlayerData.VideosLeft = Math.Max(0, playerData.PlayerData.VideosLeft - 1);
            playerData.SavePlayerData();
            var serverResponseVideoReward = CreateOkResponse<ServerResponseVideoReward>();
            serverResponseVideoReward.Card = GenerateRandomResourceCard();
            serverResponseVideoReward.VideosLeftCount = playerData.PlayerData.VideosLeft;
            return serverResponseVideoReward;
        }

        public ServerResponseInviteAllFriends MockRequestInviteAll(ServerRequestInviteAllFriends request)
        {
            var playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            // Grants the settings' invite-all reward on every call.
            playerData.PlayerData.Resources += GetLoginSettingsData().InviteAllRewardSettings.RewardForInviteAll;
            playerData.SavePlayerData();

            return new ServerResponseInviteAllFriends
            {
                CurrentResources = playerData.PlayerData.Resources,
                Result = ServerResponseStatusType.OK
            };
        }

        public Themes.Communication.ServerResponseUnlockTheme MockRequestUnlockTheme(Themes.Communication.ServerRequestUnlockTheme request)
        {
            var playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            // The theme is added and selected in one step, without charging.
            playerData.PlayerMetaData.AvailableBoardSkins.Add(request.ThemeId);
            playerData.BoardData.Skin = request.ThemeId;
            playerData.SavePlayerData();
            return new Themes.Communication.ServerResponseUnlockTheme
            {
                MetaData = playerData.PlayerMetaData,
                CurrentSkinId = (byte)request.ThemeId,
                Result = ServerResponseStatusType.OK
            };
        }

        public Themes.Communication.ServerResponseRefreshThemeSelection MockRequestRefreshThemes(Themes.Communication.ServerRequestRefreshThemeSelection request)
        {
            const int priceForRefresh = 10;
            var playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            var themes = MockUtils.GetRandomThemes(playerData);
            // The refresh costs 10 premium only when more than one theme is offered; otherwise it
            // is free and marked not refreshable.
            var isSelectionRefreshable = themes.Count > 1;
            var payedResources = isSelectionRefreshable ? new BKResource() { PremiumCurrency = priceForRefresh } : BKResource.Zero;
            playerData.PlayerData.Resources -= payedResources;
            playerData.SavePlayerData();
            return new Themes.Communication.ServerResponseRefreshThemeSelection
            {
                ThemeSelectionList = themes,
                IsSelectionRefreshable = isSelectionRefreshable,
                RefreshPrice = payedResources,
                CurrentResources = playerData.PlayerData.Resources
            };
        }

        public ServerResponseStartTransaction MockStartIAPTransaction(ServerRequestStartTransaction request)
        {
            // A new GUID is returned even when no bundle matches, but only matched ids are stored
            // for MockIAPValidate.
            string transcationId = Guid.NewGuid().ToString();
            PremiumShopData gameShopData = GenerateMockShop();

            ItemsBundle[] possiblePurchases = MockPossiblePurchase();
            var playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());

            try
            {
                // Searches the shop items, the extra bundle, the one-click rolls offer and the
                // special offer, and takes the first bundle with the requested package id.
                ItemsBundle item = gameShopData.ShopItems
                        .Concat(possiblePurchases)
                        .Concat(new ItemsBundle[] { gameShopData.OneClickBuyRollsOffer })
                        .Concat(new ItemsBundle[] { gameShopData.SpecialOfferData.StoreBundle })
                        .Where(bundle => bundle.JellyPackageID == request.InAppItemToPurchase)
                        .First();

                playerData.IapTransactionIdsToBundles[transcationId] = item;
                playerData.SavePlayerData();
            }
            catch (Exception)
            {
                //Item wasnt found
            }

            return new ServerResponseStartTransaction
            {
                TransactionId = transcationId
            };
        }

        public ServerResponseCancelTransaction MockCancelIAPTransaction(ServerRequestCancelTransaction request)
        {
            var playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            // Dropping the mapping makes a later validate of this id return an invalid response.
            playerData.IapTransactionIdsToBundles.Remove(request.TransactionId);
            playerData.SavePlayerData();
            return new ServerResponseCancelTransaction();
        }

        private LoginSettings.FriendshipPrizeData GetLoginFriendshipPrizeData()
        {
            var playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            // The prize list is rebuilt with random amounts of 0 to 99 on every login and stored
            // on the player record that ClaimFriendPrize reads. Only entries 2, 3 and 4 are
            // Claimable.
            playerData.FriendshipPrizeData = new LoginSettings.FriendshipPrizeData
            {
                Prizes = new List<LoginSettings.FriendInvitePrize>
                {
                    new LoginSettings.FriendInvitePrize
                    {
                        Id = "0",
                        Prize = new BKResource()
                        {
                            PremiumCurrency = UnityEngine.Random.Range(0,100)
                        },
                        Type = LoginSettings.FriendInvitePrizeType.Claimed,
                        Player = new BasePlayer
                        {
                            Name = "Base Player 3"
                        }
                    },
                    new LoginSettings.FriendInvitePrize
                    {
                        Id = "1",
                        Prize = new BKResource()
                        {
                            Keys = UnityEngine.Random.Range(0,100)
                        },
                        Type = LoginSettings.FriendInvitePrizeType.Claimed,
                        Player = new BasePlayer
                        {
                            Name = "Base Player 4"
                        }
                    },
                    new LoginSettings.FriendInvitePrize
                    {
                        Id = "2",
                        Prize = new BKResource()
                        {
                            PremiumCurrency = UnityEngine.Random.Range(0,100)
                        },
                        Type = LoginSettings.FriendInvitePrizeType.Claimable,
                        Player = new BasePlayer
                        {
                            Name = "Base Player 2"
                        }
                    },
                    new LoginSettings.FriendInvitePrize
                    {
                        Id = "3",
                        Prize = new BKResource()
                        {
                            Keys = UnityEngine.Random.Range(0,100)
                        },
                        Type = LoginSettings.FriendInvitePrizeType.Claimable,
                        Player = new BasePlayer
                        {
                            Name = "Base Player"
                        }
                    },
                    new LoginSettings.FriendInvitePrize
                    {
                        Id = "4",
                        Prize = new BKResource()
                        {
                            Energy = UnityEngine.Random.Range(0,100)
                        },
                        Type = LoginSettings.FriendInvitePrizeType.Claimable,
                        Player = new BasePlayer
                        {
                            Name = "Base Player"
                        }
                    },
                    new LoginSettings.FriendInvitePrize
                    {
                        Id = "5",
                        Prize = new BKResource()
                        {
                            Keys = UnityEngine.Random.Range(0,100)
                        },
                        Type = LoginSettings.FriendInvitePrizeType.Available,
                        Player = new BasePlayer
                        {
                            Name = "Base Player"
                        }
                    },
                    new LoginSettings.FriendInvitePrize
                    {
                        Id = "6",
                        Prize = new BKResource()
                        {
                            Keys = UnityEngine.Random.Range(0,100)
                        },
                        Type = LoginSettings.FriendInvitePrizeType.Available,
                        Player = new BasePlayer
                        {
                            Name = "Base Player"
                        }
                    },
                    new LoginSettings.FriendInvitePrize
                    {
                        Id = "7",
                        Prize = new BKResource()
                        {
                            Keys = UnityEngine.Random.Range(0,100)
                        },
                        Type = LoginSettings.FriendInvitePrizeType.Available,
                        Player = new BasePlayer
                        {
                            Name = "Base Player"
                        }
                    },
                    new LoginSettings.FriendInvitePrize
                    {
                        Id = "7",
                        Prize = new BKResource()
                        {
                            Keys = UnityEngine.Random.Range(0,100)
                        },
                        Type = LoginSettings.FriendInvitePrizeType.Available,
                        Player = new BasePlayer
                        {
                            Name = "Base Player"
                        }
                    },
                    new LoginSettings.FriendInvitePrize
                    {
                        Id = "7",
                        Prize = new BKResource()
                        {
                            Keys = UnityEngine.Random.Range(0,100)
                        },
                        Type = LoginSettings.FriendInvitePrizeType.Available,
                                                Player = new BasePlayer
                        {
                            Name = "Base Player"
                        }
                    },
                    new LoginSettings.FriendInvitePrize
                    {
                        Id = "7",
                        Prize = new BKResource()
                        {
                            Keys = UnityEngine.Random.Range(0,100)
                        },
                        Type = LoginSettings.FriendInvitePrizeType.Available,
                                                Player = new BasePlayer
                        {
                            Name = "Base Player"
                        }
                    },
                    new LoginSettings.FriendInvitePrize
                    {
                        Id = "7",
                        Prize = new BKResource()
                        {
                            Keys = UnityEngine.Random.Range(0,100)
                        },
                        Type = LoginSettings.FriendInvitePrizeType.Available,
                                                Player = new BasePlayer
                        {
                            Name = "Base Player"
                        }
                    },
                    new LoginSettings.FriendInvitePrize
                    {
                        Id = "7",
                        Prize = new BKResource()
                        {
                            Keys = UnityEngine.Random.Range(0,100)
                        },
                        Type = LoginSettings.FriendInvitePrizeType.Available,
                                                Player = new BasePlayer
                        {
                            Name = "Base Player"
                        }
                    }
                }
            };

            return playerData.FriendshipPrizeData;
        }


        /// <summary>
        /// Virtual so a derived class can supply other settings. All landing, jail, steal and
        /// landmark rules in this class read them.
        /// </summary>
        protected virtual LoginSettingsData GetLoginSettingsData()
        {
            return MockLoginSettings.GetDefaultLoginSettings();
        }

        private bool IsDouble(List<byte> diceResults)
        {
            // Exactly two equal dice count; three dice never do.
            return diceResults.Count == 2 && diceResults[0] == diceResults[1];
        }

		public ServerResponseApproveFriendRequest MockRequestApproveFriendRequest(ServerRequestApproveFriendRequest request)
		{

			// Returns a fixed new friend and changes no player state.
			return new ServerResponseApproveFriendRequest
			{
				Result = ServerResponseStatusType.OK,
                NewFriend = new BasePlayer
                {
                    Name = "Some Name",
                    PublicPlayerId = "Some ID"
                }
			};
		}

		public ServerResponseIgnoreFriendRequest MockRequestIgnoreFriendRequest(ServerRequestIgnoreFriendRequest request)
		{
			// Reports success without changing any state.
			return new ServerResponseIgnoreFriendRequest
			{
				Result = ServerResponseStatusType.OK,
                IgnoreSucceed = true
			};
		}

        public BaseServerResponse RegisterPushToken(Game.Communication.Server.ServerRequestRegisterPushToken request)
        {
            return new BaseServerResponse()
            {
                Result = ServerResponseStatusType.OK
            };
        }

        public virtual ServerResponseChooseJailAction MockServerRequestChooseJailAction(ServerRequestChooseJailAction request)
		{
			return InternalMockServerRequestChooseJailAction(request);
		}

		public BaseServerResponse MockServerRequestGetFullUpdate(BaseServerRequest request)
		{
			var response = CreateOkResponse<BaseServerResponse>();
			return response;
		}

		/// <summary>
		/// The mock has no other players sending real-time events, so no op log is ever missing.
		/// </summary>
		public BaseServerResponse MockServerRequestGetMissingOpLogs(BaseServerRequest request)
		{
			var response = CreateOkResponse<BaseServerResponse>();
			// Sends an empty list so the client finds nothing to replay.
			response.ClientMissingOpLogEntries = new List<string>();
			return response;
		}

		public BaseServerResponse MockServerMarkOffline(BaseServerRequest request)
        {
	        var response = CreateOkResponse<BaseServerResponse>();
	        return response;
        }

		public ServerResponseStartParty MockServerStartParty(ServerRequestStartParty request)
		{
			var response = CreateOkResponse<ServerResponseStartParty>();
            // The party always offers the same collectable resources and bunny visual settings.
            response.CollectiblePartyResources = new BKResource
            {
                Energy = 40,
                Keys = 10000,
                PremiumCurrency = 500
            };
		    
            response.BunniesVisualSettings = new BunniesVisualSettings
            {
                CoinsCapMinimum = 50,
                CoinsCapMaximum = 200,
                GemsCapMinimum = 10,
                GemsCapMaximum = 15,
                RollsCapMinimum = 10,
                RollsCapMaximum = 15,
                SmallEndAtPrecentage = 20,
                MinTimeToShowResourcesInSeconds = 1,
                MaxTimeToShowResourcesInSeconds = 2,
                SmallPortionsTimerMultiplier = 2,
                MoodTimerMultiplier = null,
                TimeToSetUserAsInactive = 10,
                CoinsSmallPortionsMultiplier = 0.2f,
                GemsSmallPortionsMultiplier = 0.2f,
                RollsSmallPortionsMultiplier = 0.2f,
                IsNeedShuffle = true
            };

		    var playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
		    // Starting a party uses up the flag that party-mode purchases set; without the flag,
		    // the party still starts and nothing is saved.
		    if ((playerData.PlayerData.StateFlags & PlayerStateFlags.AbleToStartParty) > 0)
		    {
		        playerData.PlayerData.StateFlags &= ~PlayerStateFlags.AbleToStartParty;
		        playerData.SavePlayerData();
		    }

            return response;
		}

		public ServerResponseLayoutGameOperation MockLayoutGameOperation(ServerRequestLayoutGameOperation request)
		{
			bool isHigh = false;
		    var playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());

			// In hit-or-miss, a hit within 0.3 of the configured position is high. In slider mode,
			// one draw in three is high.
			if (_mockConfiguration.LayoutGameOperation.LayoutGameType == LayoutGameType.HitOrMiss)
			{
				float hitPosition = request.HitPosition.Value;
				float currentStateHitPosition = _mockConfiguration.LayoutGameOperation.HitOrMissState.HitPosition;
				float difference = Mathf.Abs(hitPosition - currentStateHitPosition);
				isHigh = difference < 0.3f;
			}
			else if (_mockConfiguration.LayoutGameOperation.LayoutGameType == LayoutGameType.Slider)
			{
				isHigh = UnityEngine.Random.Range(0, 3) == 0;
			}
			// A high result moves 30 points, otherwise 10.
			var pointsDelta = isHigh ? 30 : 10;
			var progression = _mockConfiguration.LayoutGameData.LayoutGameProgression;
			// Progress moves toward EndPoints and is clamped, whichever way the range runs. For
			// example, Start 0, End 100 and current 80 with a high hit reach 100. Start 100, End 0
			// and current 20 drop to 0.
			if (progression.EndPoints < progression.StartPoints)
			{
				progression.CurrentPoints = Mathf.Clamp(progression.CurrentPoints - pointsDelta, progression.EndPoints, progression.StartPoints);
			}
			else
			{
				progression.CurrentPoints = Mathf.Clamp(progression.CurrentPoints + pointsDelta, progression.StartPoints, progression.EndPoints);
			}

			// Reaching the end pays 100 premium, 10 rolls and 1000 keys; any other step pays
			// nothing.
			bool gameCompleted = progression.CurrentPoints == progression.EndPoints;
			var prize = gameCompleted ? new BKResource {PremiumCurrency = 100, Energy = 10, Keys = 1000}: BKResource.Zero;
		    var currentResources = playerData.PlayerData.Resources + prize;
		    playerData.PlayerData.Resources = currentResources;
		    playerData.SavePlayerData();
			var response = new ServerResponseLayoutGameOperation
			{
				Result = ServerResponseStatusType.OK,
				IsHigh = isHigh,
				Prize = new LayoutGamePrizeData
				{
					Prize = prize
				},
				Progression = progression,
				CurrentResources = currentResources,
				PointsDelta = pointsDelta,
				LayoutGameCompleted = gameCompleted,
				LayoutGameReplayable = false
			};

			return response;
		}

        public BaseServerResponse MockChangePlayerState(ServerRequestChangePlayerState request)
        {
            MockServerPlayerData playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            BKResource currentResource = playerData.PlayerData.Resources;
            // Null fields keep their current values, and cash always stays unchanged.
            BKResource changeResource = new BKResource
            {
                Cash = currentResource.Cash,
                Keys = request.ChangeablePlayerFields.Resources.Keys ?? currentResource.Keys,
                PremiumCurrency = request.ChangeablePlayerFields.Resources.Gems ?? currentResource.PremiumCurrency,
                Energy = request.ChangeablePlayerFields.Resources.Rolls ?? currentResource.Energy
            };
            playerData.PlayerData.Resources = changeResource;
            playerData.SavePlayerData();
            return new BaseServerResponse
            {
                Result = ServerResponseStatusType.OK
            };
        }

        public void HandlePopulationResourceClaimedPreRequest(BaseServerResourceRequest baseServerResourceRequest)
        {
            MockServerPlayerData playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            // Moves the claimed amount from the bunny pool to the player. A request without
            // ResourcesToCollect changes nothing.
            if (baseServerResourceRequest.ResourcesToCollect != null)
            {
                playerData.PlayerData.Resources += baseServerResourceRequest.ResourcesToCollect.Value;
                playerData.CollectibleBunniesResources -= baseServerResourceRequest.ResourcesToCollect.Value;
                playerData.SavePlayerData();
            }
                
        }

        public void HandlePopulationResourceClaimedPostRequest(BaseServerPlayerResourceResponse baseServerPlayerResourceResponse)
        {
            MockServerPlayerData playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            // Reports what is left in the pool after the pre-request transfer.
            baseServerPlayerResourceResponse.ClimablePoolResources = playerData.CollectibleBunniesResources;
        }

        public ServerResponseBuyLandmark MockServerRequestBuyLandmark(ServerRequestBuyLandmark request)
        {
            var playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());

            // SingleOrDefault throws if two landmarks share the id; a missing id gives an invalid
            // response.
            var landmark = GetLoginSettingsData().LandmarkSettings.Landmarks.SingleOrDefault(data => data.Id == request.LandmarkId);
            if (landmark == null)
            {
                return CreateInvalidResponse<ServerResponseBuyLandmark>();
            }

            // The sale price applies while the landmark is on sale; the player must afford it or
            // nothing changes.
            BKResource pricePayed = landmark.IsOnSale ? landmark.SalePrice : landmark.Price;

            if (!playerData.PlayerData.Resources.CanAfford(pricePayed))
            {
                return CreateInvalidResponse<ServerResponseBuyLandmark>();
            }

            playerData.PlayerData.Resources -= pricePayed;
            playerData.PlayerMetaData.AvailableLandmarks.Add(request.LandmarkId);
            playerData.SavePlayerData();
            var response = CreateOkResponse<ServerResponseBuyLandmark>();
            response.CurrentResources = playerData.PlayerData.Resources;
            return response;
        }

        public ServerResponsePlaceLandmark MockServerRequestPlaceLandmark(ServerRequestPlaceLandmark request)
        {
            var playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            // Placement needs an owned landmark and fewer placed landmarks than LandmarksCap. It
            // overwrites any landmark already on that building.
            bool hasLandmark = playerData.PlayerMetaData.AvailableLandmarks.Contains(request.LandmarkId);
            if (hasLandmark == false)
            {
                return CreateInvalidResponse<ServerResponsePlaceLandmark>();
            }

            var landmarksCountOnBoard = playerData.BoardData.Buildings.Count(buildingData => buildingData.LandmarkId != null);

            int landmarksCap = playerData.LandmarksCap;
            if (landmarksCountOnBoard >= landmarksCap)
            {
                return CreateInvalidResponse<ServerResponsePlaceLandmark>();
            }

            BuildingData building = playerData.BoardData.Buildings[request.BuildingIndex];
            building.LandmarkId = request.LandmarkId;
            playerData.SavePlayerData();
            var response = new ServerResponsePlaceLandmark
            {
                Result = ServerResponseStatusType.OK
            };

            return response;
        }

        public ServerResponseRemoveLandmark MockServerRequestRemoveLandmark(ServerRequestRemoveLandmark request)
        {
            var playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());

            var revertPrice = GetLoginSettingsData().LandmarkSettings.RevertPrice;
            // Affordability is checked before the building is searched, so a player who cannot pay
            // gets an invalid response either way.
            if (!playerData.PlayerData.Resources.CanAfford(revertPrice))
            {
                return CreateInvalidResponse<ServerResponseRemoveLandmark>();
            }
            
            BuildingData building = playerData.BoardData.Buildings.SingleOrDefault(buildingData => buildingData.LandmarkId == request.LandmarkId);
            if (building == null)
            {
                return CreateInvalidResponse<ServerResponseRemoveLandmark>();
            }
            building.LandmarkId = null;
            playerData.PlayerData.Resources -= revertPrice;
            playerData.SavePlayerData();
            var response = CreateOkResponse<ServerResponseRemoveLandmark>();
            response.CurrentResources = playerData.PlayerData.Resources;
            return response;
        }

        /// <summary>
        /// Collects the produce of a placed landmark by its bonus type: keys or rolls (the same amounts as landing
        /// on it) or a landmark cop on one of its tiles; then its timer restarts.
        /// </summary>
        public ServerResponseCollectLandmarkReward MockServerRequestCollectLandmarkReward(ServerRequestCollectLandmarkReward request)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            var landmark = GetLoginSettingsData().LandmarkSettings.Landmarks.FirstOrDefault(data => data.Id == request.LandmarkIdToCollectFrom);
            int buildingIndex = _playerData.BoardData.Buildings.FindIndex(data => data.LandmarkId == request.LandmarkIdToCollectFrom);
            // Both the landmark settings and a building holding it must exist.
            if (landmark == null || buildingIndex < 0)
            {
                return CreateInvalidResponse<ServerResponseCollectLandmarkReward>();
            }

            BuildingData building = _playerData.BoardData.Buildings[buildingIndex];
            // A damaged or occupied building produces nothing.
            if (building.IsDamaged || building.OccupiedBy != null)
            {
                return CreateInvalidResponse<ServerResponseCollectLandmarkReward>();
            }

            RecalculatePlayerEnergy(_playerData.PlayerData);
            var response = CreateOkResponse<ServerResponseCollectLandmarkReward>();
            switch (landmark.BonusType)
            {
                case LandmarkBonusType.LandCoins:
                    _playerData.PlayerData.Resources += new BKResource { Keys = 500 };
                    break;
                case LandmarkBonusType.LandEnergy:
                    _playerData.PlayerData.Resources += new BKResource { Energy = 5 };
                    break;
                case LandmarkBonusType.CopGeneration:
                    // The cop goes on the first tile of that building without one. If every such
                    // tile has a cop, the request still succeeds without a new cop.
                    var tile = _playerData.BoardData.Tiles.FirstOrDefault(data => data.LinkedBuildingIndex == buildingIndex && !data.HasCop);
                    if (tile != null)
                    {
                        tile.HasCop = true;
                        tile.CopType = CopType.LandmarkCop;
                        _playerData.CopsOnBoardAmount++;
                        response.NewCopPosition = (byte)_playerData.BoardData.Tiles.IndexOf(tile);
                    }
                    break;
            }

            _playerData.SavePlayerData();
            response.CurrentResources = _playerData.PlayerData.Resources;
            response.FullPlayerResources = _playerData.PlayerData.Resources;
            response.CollectionIntervalInSeconds = landmark.CollectionIntervalInSeconds;
            // The next collection is allowed one interval after now.
            response.NextCollectionUnixTimestamp = GetCurrentServerTimestampInTicks()
                + TimestampUtil.GetTicksFromSeconds(landmark.CollectionIntervalInSeconds);
            return response;
        }

        /// <summary>
        /// Only reports resources; the pool transfer happens in
        /// HandlePopulationResourceClaimedPreRequest.
        /// </summary>
        public BaseServerPlayerResourceResponse MockServerRequestCollectBunniesResources(BaseServerResourceRequest request)
        {
            var playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            var response = CreateOkResponse<BaseServerPlayerResourceResponse>();
            response.CurrentResources = playerData.PlayerData.Resources;
            return response;
        }

        public ServerResponseSelectUpgradePerk MockServerRequestSelectUpgradePerk(ServerRequestSelectUpgradePerk request)
        {            
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            // A missing perk offer or an unknown BuyToken returns UnsyncedData.
            if(_playerData.CurrentAvailablePerks == null)
            {
                return new ServerResponseSelectUpgradePerk
                {
                    Result = ServerResponseStatusType.UnsyncedData
                };
            }
            var selectedPerk =_playerData.CurrentAvailablePerks.Perks.FirstOrDefault(x => x.BuyToken == request.BuyToken);
            if (selectedPerk == null)
            {
                return new ServerResponseSelectUpgradePerk
                {
                    Result = ServerResponseStatusType.UnsyncedData
                };
            }
            return HandlePerkSelection(selectedPerk);
        }

        /// <summary>
        /// Applies the chosen perk, then regenerates quests, adds BaseBuildingScore and levels up
        /// the matching dependency building.
        /// </summary>
        private ServerResponseSelectUpgradePerk HandlePerkSelection(PerkData selectedPerk)
        {
            var response = new ServerResponseSelectUpgradePerk
            {
                Result = ServerResponseStatusType.OK
            };
            switch (selectedPerk.PerkType)
            {
                case UpgradePerkType.OneTimeResources:
                    if(selectedPerk.ItemType == PurchaseItemType.Cop)
                    {
                        response.NewCopPositions = new List<byte>();
                        // Cop perks try to place Amount cops through GetNewCopsIndex.
                        for (int i = 0; i < selectedPerk.Amount; i++)
                        {
                            var copIndex = GetNewCopsIndex();
                            if(copIndex != null)
                                response.NewCopPositions.Add(copIndex.Value);
                        }
                    }
                    else
                        GrantResourcesToPlayer(_playerData.PlayerData, selectedPerk.ItemType, selectedPerk.Amount);
                    break;
                case UpgradePerkType.IncreaseCopCapacity:
                    _playerData.BoardData.CopCapacity += selectedPerk.Amount.SafeConvertToInt();
                    response.CopCapacity = _playerData.BoardData.CopCapacity;
                    break;
                case UpgradePerkType.IncreaseThGemsCapacity:
                    _playerData.BoardData.TownHallGemsCapacity += selectedPerk.Amount.SafeConvertToInt();
                    response.TownHallGemsCapacity = _playerData.BoardData.TownHallGemsCapacity;
                    break;
                case UpgradePerkType.IncreaseRollsCapacity:
                    // For example, Amount 10 raises MaxEnergy from 50 to 60. The copy on the save
                    // record is raised too, because RecalculatePlayerEnergy reads it.
                    _playerData.PlayerData.MaxEnergy += selectedPerk.Amount.SafeConvertToInt();
                    _playerData.MaxEnergy = _playerData.PlayerData.MaxEnergy;
                    response.MaxEnergy = _playerData.MaxEnergy;
                    break;
                case UpgradePerkType.Expansion:
                    response.BoardExpansionState = TempServerMockBoardData.ExpandBoard(_playerData);
                    break;
                case UpgradePerkType.NewLayout:
                    response.BoardExpansionState = TempServerMockBoardData.GenerateBoardData("Harbor_01", true);
                    break;
            }

            MockQuestGenerator.CreateMockQuestForMockPlayer(_playerData);
            response.NewQuests = _playerData.CurrentQuests;
            _playerData.PlayerData.Score += GetLoginSettingsData().BaseBuildingScore;
            response.Score = _playerData.PlayerData.Score;
            response.CurrentResources = _playerData.PlayerData.Resources;
            // Only IncreaseCopCapacity, IncreaseRollsCapacity, IncreaseThGemsCapacity and
            // IncreasePiggyBankCapacity can match a building; the other perks upgrade none.
            response.UpgradedBuildingIndex = GetUpgradedDependency(selectedPerk);
            if(response.UpgradedBuildingIndex != null)
            {
                response.NewBuildingData = _playerData.BoardData.Buildings[response.UpgradedBuildingIndex.Value];
                response.NewBuildingData.Level++;
                response.NewBuildingData.LogicalLevel++;
            }
                
            // Clearing the offer makes a second selection with the same token return UnsyncedData.
            _playerData.CurrentAvailablePerks = null;
            _playerData.SavePlayerData();
            return response;
        }

        /// <summary>
        /// Returns the index of the first dependency building whose type matches the perk, or null.
        /// </summary>
        private int? GetUpgradedDependency(PerkData selectedPerk)
        {
            var buildings = _playerData.BoardData.Buildings;
            for(int i = 0; i < buildings.Count; i++)
            {
                var building = buildings[i];
                var type = building.Type;
                if(type.IsDependency() == true && DoesBuildingTypeMatchPerk(type, selectedPerk.PerkType))
                {
                    return i;
                }
            }
            return null;
        }

        private static bool DoesBuildingTypeMatchPerk(BuildingType type, UpgradePerkType perkType)
        {
            return (type == BuildingType.Police && perkType == UpgradePerkType.IncreaseCopCapacity)
                                    || (type == BuildingType.Airport && perkType == UpgradePerkType.IncreaseRollsCapacity)
                                    || (type == BuildingType.TownHall && perkType == UpgradePerkType.IncreaseThGemsCapacity)
                                    || (type == BuildingType.PiggyBank && perkType == UpgradePerkType.IncreasePiggyBankCapacity);
        }

        private bool HasTrialRunning()
        {
            return _mockConfiguration.TournamentMockConfiguration.TournamentActive || _mockConfiguration.ChallengeMockConfiguration.ChallengeActive;
        }

        private bool TrialContains(string actionName)
        {
            // The tournament's action list is used while a tournament is active, otherwise the
            // challenge's. Names are compared by the enum's ToString.
            List<MockConfiguration.MockTrialActions> mockTrialActions = _mockConfiguration.TournamentMockConfiguration.TournamentActive ? _mockConfiguration.TournamentMockConfiguration.TrialActions
                        : _mockConfiguration.ChallengeMockConfiguration.TrialActions;
            return mockTrialActions.Any((x) => x.ToString() == actionName);
        }

		/// <summary>
		/// bakedJailAction overrides the requested action so a derived class can script it.
		/// </summary>
		protected virtual ServerResponseChooseJailAction InternalMockServerRequestChooseJailAction(ServerRequestChooseJailAction request, JailActionType? bakedJailAction = null)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            if (bakedJailAction != null)
            {
                request.ActionType = bakedJailAction.Value;
            }
            // Continue pays the current fine and keeps the tile. Any other action moves the player
            // to the train station unpaid. The player leaves jail either way, and only paying
            // scores PayFine.
            bool isContinue = request.ActionType == JailActionType.Continue;
            if (isContinue)
            {
                _playerData.PlayerData.Resources -= _playerData.PlayerData.CurrentJailFine;
            }
            else
            {
                _playerData.PlayerData.CurrentTile = _playerData.TrainStationIndex;
            }

            _playerData.PlayerData.IsInJail = false;
            _playerData.SavePlayerData();

            return new ServerResponseChooseJailAction
            {
                PlayerBoardData = _playerData.BoardData.Clone(),
                NewPosition = _playerData.PlayerData.CurrentTile,
                CurrentResources = _playerData.PlayerData.Resources,
                QuestList = _playerData.CurrentQuests,
                Result = ServerResponseStatusType.OK,
                TournamentActionData = isContinue ? GenerateTournamentActionDataForPayFine() : null
            };
        }


        public ServerResponseClaimFriendPrize ClaimFriendPrize(ServerRequestClaimFriendPrize request)
        {
            var prizeId = request.PrizeId;
            var playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            var friendshipData = playerData.FriendshipPrizeData;
            // Only an entry with the id that is still Claimable pays. It then becomes Claimed, so
            // claiming it again returns an invalid response.
            var prize = friendshipData.Prizes.Find(entry => entry.Id == prizeId && entry.Type == LoginSettings.FriendInvitePrizeType.Claimable);
            if (prize != null)
            {
                prize.Type = LoginSettings.FriendInvitePrizeType.Claimed;
                prize.Player = new BasePlayer
                {
                    Name = "Some Player"
                };
                playerData.PlayerData.Resources += prize.Prize;
                playerData.SavePlayerData();
                return new ServerResponseClaimFriendPrize
                {
                    Result = ServerResponseStatusType.OK,
                    DeltaResources = prize.Prize,
                    CurrentResources = playerData.PlayerData.Resources,
                    FriendshipPrizeData = friendshipData
                };
            }

            return new ServerResponseClaimFriendPrize
            {
                Result = ServerResponseStatusType.InvalidRequest
            };
        }

        public virtual ServerResponseListFriendshipInvites MockRequestListFriendshipInvites(ServerRequestListFriendshipInvites request)
		{
            // Returns one random friend request and changes no state.
            return new ServerResponseListFriendshipInvites
            {
                Result = ServerResponseStatusType.OK,
                FriendRequests = new List<FriendRequestData>
                {
                    new FriendRequestData
                    {
                        Player = MockRandomPlayerGenerator.GenerateBasePlayer()
                    }
                }
            };
        }

        public virtual ServerResponseListFriends MockRequestListFriends(ServerRequestListFriends request)
        {
            // The friend list is the generated global leaderboard.
            var leaderboard = MockLeaderboardGenerator.GetGlobalLeaderboard();
            return new ServerResponseListFriends
            {
                Result = ServerResponseStatusType.OK,
                Friends = leaderboard
            };
        }

        public ServerResponseSearchFriend MockServerRequestSearchFriend(ServerRequestSearchFriend request)
        {
            // Any search finds a random player.
            return new ServerResponseSearchFriend
            {
                Result = ServerResponseStatusType.OK,
                FriendData = MockRandomPlayerGenerator.GenerateMinglePlayer()
            };
        }

        public ServerResponseAddFriend MockServerRequestAddFriend(ServerRequestInvitePlayer request)
        {
            return new ServerResponseAddFriend
            {
                Result = ServerResponseStatusType.OK
            };
        }

        public ServerResponseBlockPlayer MockServerRequestBlockPlayer(ServerRequestBlockPlayer request)
        {
            return new ServerResponseBlockPlayer
            {
                Result = ServerResponseStatusType.OK
            };
        }

		public global::Police.Communication.ServerResponseBuyPoliceRefreshOffer MockServerRequestBuyPoliceRefreshOffer(
			global::Police.Communication.ServerRequestBuyPoliceRefreshOffer request)
		{
			var playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
			// Subtracts the price the client expects. The positions returned are the first
			// CopsOnBoardAmount tiles with a risk type; the board tiles themselves are not
			// changed.
			playerData.PlayerData.Resources.PremiumCurrency -= request.ExpectedPrice;
			playerData.SavePlayerData();
			var numberOfTiles = playerData.BoardData.Tiles.Where(tile => tile.RiskType != RiskType.None).Select(
				(tile) => (byte)playerData.BoardData.Tiles.GetIndexOf(tile));

			return new global::Police.Communication.ServerResponseBuyPoliceRefreshOffer
			{
				Result = ServerResponseStatusType.OK,
				CurrentResources = playerData.PlayerData.Resources,
				CopsPositions = numberOfTiles.Take(playerData.CopsOnBoardAmount).ToList()
			};
		}
	}
}
