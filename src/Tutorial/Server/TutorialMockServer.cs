/*
 * Plays the game server's part during the tutorial, answering requests from a pre-built sequence
 * of baked responses until that sequence is used up, then deferring to the inherited mock
 * behaviour. Initialize must run first: it builds the sequence and the context handed to each
 * baked step, and keeps the real login response plus the player and board data the tutorial player
 * is built from. MockLogin creates or reloads the single tutorial save slot, replays steps before
 * the requested start pack, and returns a login assembled from that player. Each gameplay override
 * goes through PerformBakedOperation, which advances the shared sequence cursor and wraps the
 * step's internal call in its pre- and post-processing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BK.FriendConnector;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Dice.Communication;
using BoardKings.Economy;
using BoardKings.Game;
using BoardKings.Game.Communication;
using BoardKings.Game.FeatureFlags;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Game.Session;
using BoardKings.Gatcha;
using BoardKings.LoginSettings;
using BoardKings.MiniGames.PiggyBank.Communication.ServerObjects;
using BoardKings.Mingleboard.Data;
using BoardKings.Multipliers;
using BoardKings.Player;
using BoardKings.Police.Communication;
using BoardKings.Quests;
using BoardKings.Shop;
using BoardKings.Steal.Communication;
using BoardKings.Timing;
using BoardKings.Tutorial.Server.StepPackGenerators;
using BoardKings.Tutorial.Server.StepPackGenerators.Specific;
using MideRel.Utils;
using Police.Communication;

namespace BoardKings.Tutorial.Server
{
    public class TutorialMockServer : MockServer
    {
        #region consts

        /// <summary>
        /// Save slot key shared by every tutorial session; GetDefaultPlayerSaveId returns it, so
        /// login and every baked operation read and write the same stored player.
        /// </summary>
        private const string DEFAULT_PLAYER_ID = "tutorial_player";
        /// <summary>
        /// Board layout id passed to TempServerMockBoardData.GenerateBoardData when the tutorial
        /// player is generated.
        /// </summary>
        private const string TUTORIAL_PLAYER_BOARD_ID = "16TilesSquare";

        #endregion consts

        #region fields

        /// <summary>
        /// Cursor through the baked tutorial steps; each PerformBakedOperation call tries to
        /// advance it once, and RecalculatePlayerEnergy checks its IsDone flag.
        /// </summary>
        private BakedResponsesSequence _responsesSequence = null;
        /// <summary>
        /// Pack index to fast-forward to on login; zero or negative means nothing is replayed.
        /// </summary>
        private int _targetStartPackIndex;

        //tutorial actors
        private MockServerPlayerData _playerInTutorial = null;
        /// <summary>
        /// Player data taken from PlayerModel in Initialize; GenerateTutorialPlayer overwrites
        /// tile, resources, jail flag and score on it and uses it as the tutorial player's data.
        /// </summary>
        private PlayerData _externalPlayerData = null;
        /// <summary>
        /// Login board captured in Initialize; only its building at index 15 is read, to copy that
        /// building's skin onto the tutorial board.
        /// </summary>
        private BoardData _extenalBoardData = null;
        /// <summary>
        /// Handed to every baked step's PreProcess and PostProcess so steps can reach the models
        /// and the tutorial login settings.
        /// </summary>
        private TutorialServerContext _tutorialServerContext;

        /// <summary>
        /// Real server login, read only to carry vending machine settings and tutorial idol
        /// availability into the mocked login.
        /// </summary>
        private ServerResponseLogin _realLoginResponse;

        #endregion fields

        #region properties

        /// <summary>
        /// Injected dependencies; PlayerModel, TutorialModel, FeatureFlagsModel and ShopModel are
        /// read in Initialize, so injection has to happen before it runs.
        /// </summary>
        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public ISessionModel SessionModel { get; private set; }

        [Inject]
        public ITutorialModel TutorialModel { get; private set; }

        [Inject]
        public IFeatureFlagsModel FeatureFlagsModel { get; private set; }

        [Inject]
        public IShopModel ShopModel { get; private set; }

        [Inject]
        public ILoginSettingsModel ServerLoginSettingsModel { get; private set; }

        public int TargetStartPackIndex { get; set; }

        #endregion properties

        /// <summary>
        /// Prepares a tutorial run and must be called before MockLogin, which reads the sequence
        /// and the real login response set here. startSequenceId becomes the pack index MockLogin
        /// fast-forwards to.
        /// </summary>
        public void Initialize(int startSequenceId, BoardData loginBoardData, ServerResponseLogin realLoginResponse)
        {
            base.Initilize();

            // A new sequence on each call, so re-initializing restarts the step cursor from the
            // first step.
            _responsesSequence = TutorialResponsesGenerator.GenerateNoCashTutorialSequence();
            _tutorialServerContext = new TutorialServerContext
                {
                    TutorialModel = TutorialModel,
                    FeatureFlagsModel = FeatureFlagsModel,
                    ShopModel = ShopModel,
                    LoginSettings = GetLoginSettingsData()
                };

            _externalPlayerData = PlayerModel.GetPlayerDataClone();
            _extenalBoardData = loginBoardData.Clone();

            _targetStartPackIndex = startSequenceId;
            _realLoginResponse = realLoginResponse;
        }

        #region overrides

        /// <summary>
        /// The tutorial reports its own mock login settings; MockLogin and GenerateTutorialPlayer
        /// both read settings through this.
        /// </summary>
        protected override LoginSettingsData GetLoginSettingsData()
        {
            return MockLoginSettings.GetTutorialLoginSettings();
        }

        /// <summary>
        /// Builds the tutorial player's login. The stored slot is cleared only while no tutorial
        /// player has been loaded in this instance, so the first login starts from an empty save
        /// and later logins skip the clear.
        /// </summary>
        public override ServerResponseLogin MockLogin(ServerRequestLogin requestLoginData)
        {
            if (_playerInTutorial == null)
            {
                MockServerPlayerData.ClearPlayerData(GetDefaultPlayerSaveId());
            }
            // GenerateTutorialPlayer runs on every login because arguments are evaluated before
            // the call, and each run rewrites tile, resources, jail flag and score on
            // _externalPlayerData.
            _playerInTutorial = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId(), GenerateTutorialPlayer());
			_playerInTutorial.PlayerData.FacebookId = requestLoginData.FBID;

			// Persists the Facebook id into the slot before any steps are replayed.
			_playerInTutorial.SavePlayerData();

            // Runs before the response is built, so whatever the replayed steps do to
            // _playerInTutorial is in place when the fields below are read.
            PreRunSequenceToStart();

            // Starts from the tutorial settings and overlays two values from the real login, so
            // vending machine and idol offers follow the live server.
            var serverLoginSettings = GetLoginSettingsData();
            serverLoginSettings.VendingMachineSettings = _realLoginResponse.CurrentSettings.VendingMachineSettings;
            serverLoginSettings.TutorialAvailableIdolz = _realLoginResponse.CurrentSettings.TutorialAvailableIdolz;

            // RemoteBoardOwner and RemoteBoardTileData are filled only when the player is jailed,
            // otherwise both are null. The board is cloned before sending; key, session number,
            // tutorial player count and premium shop come from the session's last real login, and
            // oplog metadata starts at sequence 0.
            var response = new ServerResponseLogin
                               {
                                   Result = ServerResponseStatusType.OK,
                                   Key = SessionModel.PlayerKey,
                                   Player = _playerInTutorial.PlayerData,
                                   MetaData = _playerInTutorial.PlayerMetaData,
                                   Board = _playerInTutorial.BoardData.Clone(),
                                   Quests = _playerInTutorial.CurrentQuests,
                                   ServerTimestamp = TimestampUtil.GetCurrentTimestampInTicks(),
                                   RemoteBoardOwner = _playerInTutorial.PlayerData.IsInJail ? _playerInTutorial.PlayerData : null,
                                   RemoteBoardTileData = _playerInTutorial.PlayerData.IsInJail ? _playerInTutorial.CurrentMingleTileDistribution : null,
                                   CarrotKingPlayer = _playerInTutorial.CarrotKingPlayer,
                                   RollsToUnlockKing = _playerInTutorial.RollsToUnlockSteal,
                                   CurrentSettings = serverLoginSettings,
                                   SessionNumber = SessionModel.SessionNumber,
                                   TravelNumber = -1,
                                   PlayersInTutorial = SessionModel.LastLoginResponse.PlayersInTutorial,
                                   MostRecentOplogMetadata = new RemotePlayerOplogMetadata
                                                                 {
                                                                     SequenceNumber = 0,
                                                                     UnixTime = TimestampUtil.GetCurrentTimestampInTicks()
                                                                 },
                                   PassByBonuses = MockLoginSettings.GetProgressionPassByBonuses(),
                                   CurrentPremiumShop = SessionModel.LastLoginResponse.CurrentPremiumShop,
                                   CollectibleBunniesResources = BKResource.Zero,
                                   AvailableMultiplierSettings = _playerInTutorial.AvailableMultiplierSettings,
                                   CurrentEnergySettings = MockLoginSettings.GetDefaultEnergySettings()
                               };
            return response;
        }

        /// <summary>
        /// Replays the steps GetSequenceTo returns for the target index through SkipStep against
        /// the tutorial player, so a run can begin mid-tutorial. An index of 0 or below replays
        /// nothing.
        /// </summary>
        private void PreRunSequenceToStart()
        {
            if (_targetStartPackIndex <= 0)
            {
                return;
            }

            var preprocessedSequence = _responsesSequence.GetSequenceTo(_targetStartPackIndex);
            foreach (var bakedResponse in preprocessedSequence)
            {
                bakedResponse.SkipStep(this, _playerInTutorial);
            }
        }

        /// <summary>
        /// The dice results, card and gains flag all come from the current baked step.
        /// </summary>
        public override ServerResponseDiceThrow MockThrow(ServerRequestThrowDice requestThrowDice)
        {
            return PerformBakedOperation<ServerRequestThrowDice, BakedThorwResponse, ServerResponseDiceThrow>(requestThrowDice,
                                                                                                              request => base.MockThrow(request),
                                                                                                              (request, bakedResponse) =>
                                                                                                              InternalDiceThrow(requestThrowDice,
                                                                                                                                bakedResponse.
                                                                                                                                    DiceResults,
                                                                                                                                bakedResponse.Card,
                                                                                                                                bakedResponse.WithGains,
                                                                                                                                true));
        }

        /// <summary>
        /// Attack throws take their dice results and the quests to return from the baked step.
        /// </summary>
        public override ServerResponseAttackThrowDice MockAttackThrowDice(ServerRequestAttackThrowDice serverRequestAttackThrowDice)
        {
            return PerformBakedOperation<ServerRequestAttackThrowDice, BakedAttackThrowResponse, ServerResponseAttackThrowDice>(serverRequestAttackThrowDice,
                                                                                                                                request => base.MockAttackThrowDice(request),
                                                                                                                                (request, bakedResponse) =>
                                                                                                                                InternalAttackDiceThrow(request,
                                                                                                                                                        bakedResponse.DiceResults,
                                                                                                                                                        bakedResponse.ReturnQuests));
        }

        /// <summary>
        /// Upgrades are answered by bup, which reshapes the internal upgrade response.
        /// </summary>
        public override ServerResponseBuildingUpgrade MockUpgrade(ServerRequestBuildingUpgrade buildingData)
        {
            return PerformBakedOperation<ServerRequestBuildingUpgrade, BakedUpgradeResponse, ServerResponseBuildingUpgrade>(buildingData,
                                                                                                                            request => base.MockUpgrade(request),
                                                                                                                            bup);
        }

        /// <summary>
        /// Travel uses the baked target board, tile distribution and owner, then sets travel number
        /// to -2, dice to 10 and the visited board's bunnies to 0 on the returned response.
        /// </summary>
        public override ServerResponseGoToBoard MockGoToBoard(ServerRequestGoToBoard serverRequestGoToBoard)
        {
            return PerformBakedOperation<ServerRequestGoToBoard, BakedGoToBoardResponse, ServerResponseGoToBoard>(serverRequestGoToBoard,
                                                                                                                  request => base.MockGoToBoard(request),
                                                                                                                  (request, bakedResponse) =>
                                                                                                                      {
                                                                                                                          var response = InternalGoToBoard(request,
                                                                                                                                                           bakedResponse.TargetBoard,
                                                                                                                                                           bakedResponse.MingleTilesDistribution,
                                                                                                                                                           bakedResponse.TargetPlayer);
                                                                                                                          response.TravelNumber = -2;
                                                                                                                          response.CurrentDice = 10;
                                                                                                                          response.OtherPlayerBoard.NumberOfBunnies = 0;
                                                                                                                          return response;
                                                                                                                      });
        }

        /// <summary>
        /// The jail fine collected is the amount the baked step carries.
        /// </summary>
        public override ServerResponseCollectJailFine MockCollectJailFine(BaseServerRequest originRequest)
        {
            return PerformBakedOperation<BaseServerRequest, BakedCollectJailFineResponse, ServerResponseCollectJailFine>(originRequest,
                                                                                                                         request => base.MockCollectJailFine(originRequest),
                                                                                                                         (request, bakedResponse) =>
                                                                                                                         InternalCollectJailFine(request,
                                                                                                                                                 bakedResponse.JailFine));
        }

        /// <summary>
        /// Victims, stolen resources, win outcome and the next king all come from the baked step,
        /// so the steal result is fixed by it.
        /// </summary>
        public override ServerResponseSteal MockStealFromKing(ServerRequestSteal originRequest)
        {
            return PerformBakedOperation<ServerRequestSteal, BakedStealResponse, ServerResponseSteal>(originRequest,
                                                                                                     request => base.MockStealFromKing(originRequest),
                                                                                                     (request, bakedResponse) =>
                                                                                                     InternalStealFromKing(request,
                                                                                                                           bakedResponse.
                                                                                                                               PreGeneragedOtherVictims,
                                                                                                                           bakedResponse.StolenResources,
                                                                                                                           bakedResponse.ShouldWin,
                                                                                                                           bakedResponse.NextCarrotKing));
        }

	    /// <summary>
	    /// Always answers OK with no invites, ignoring the request; it does not go through
	    /// PerformBakedOperation, so the step cursor is not advanced.
	    /// </summary>
	    public override BoardKings.FriendConnector.Communication.Responses.ServerResponseListFriendshipInvites
		    MockRequestListFriendshipInvites(BoardKings.FriendConnector.Communication.Requests.ServerRequestListFriendshipInvites request)
	    {
		    return new BoardKings.FriendConnector.Communication.Responses.ServerResponseListFriendshipInvites()
			    {
				    Result = ServerResponseStatusType.OK,
				    FriendRequests = new List<FriendRequestData>()
			    };
	    }

		/// <summary>
		/// Likewise returns an empty friend list and leaves the step cursor untouched.
		/// </summary>
		public override BoardKings.FriendConnector.Communication.Responses.ServerResponseListFriends
			MockRequestListFriends(BoardKings.FriendConnector.Communication.Requests.ServerRequestListFriends request)
		{
			return new BoardKings.FriendConnector.Communication.Responses.ServerResponseListFriends()
			{
				Result = ServerResponseStatusType.OK,
				Friends = new List<BasePlayer>()
			};
		}

		/// <summary>
		/// Looks the bundle up in the shop model by package id; First throws
		/// InvalidOperationException when no item matches.
		/// </summary>
		protected override ItemsBundle GetMockShopItemBundle(string jellyPackageID)
        {
            return ShopModel.ShopItems.Where(item => item.JellyPackageID == jellyPackageID).First();
        }

        /// <summary>
        /// Piggy bank mini-game gains come from the baked step.
        /// </summary>
        public override ServerResponsePiggyBankMiniGame MockPiggyBankMiniGame(ServerRequestPiggyBankMiniGame originRequest)
        {
            return PerformBakedOperation<ServerRequestPiggyBankMiniGame, BakedPiggyBankMiniGameResponse, ServerResponsePiggyBankMiniGame>(originRequest,
                                                                                                                                          request => base.MockPiggyBankMiniGame(originRequest),
                                                                                                                                          (request, bakedResponse) =>
                                                                                                                                          InternalMockBankMiniGame(request,
                                                                                                                                                                   bakedResponse.GainedResources));
        }
        
        /// <summary>
        /// Passes the baked chosen jail action to the internal handler along with the request.
        /// </summary>
        public override ServerResponseChooseJailAction MockServerRequestChooseJailAction(ServerRequestChooseJailAction originRequest)
        {
            return PerformBakedOperation<ServerRequestChooseJailAction, BakedChooseJailActionResponse, ServerResponseChooseJailAction>(originRequest,
                                                                                                                                       request => base.MockServerRequestChooseJailAction(originRequest),
                                                                                                                                       (request, bakedResponse) =>
                                                                                                                                       InternalMockServerRequestChooseJailAction(request,
                                                                                                                                                                                 bakedResponse.BakedChosenAction));
        }        

        #endregion overrides

        #region private impl

        /// <summary>
        /// Builds the tutorial player: a fixed start state on the player data, metadata with the
        /// tutorial's avatars and one die, a generated board and a single first quest. Two settings
        /// sources are used: the tutorial mock settings for rolls to unlock stealing, and
        /// ServerLoginSettingsModel for level-0 capacities.
        /// </summary>
        private MockServerPlayerData GenerateTutorialPlayer()
        {
            var loginSettings = GetLoginSettingsData();

            _externalPlayerData.CurrentTile = 12;
            _externalPlayerData.LastReceivedEnergyTimestamp = TimestampUtil.GetCurrentTimestampInTicks();
            _externalPlayerData.Resources = TutorialConsts.InitialResources;
            _externalPlayerData.IsInJail = false;
            _externalPlayerData.Score = 0;

            var metaData = new PlayerMetaData
                {
                    AvailableAvatars = new List<AvatarData>(),
                    AvailableBoardSkins = new List<int> { 0 },
                    AvailableDice = new List<int> { 10 },
                    CurrentDice = 10,
                    IsPushEnabled = true,
                };

            // Each avatar id the tutorial state lists is granted once, at size 1.
            foreach (var availableAvatarId in TutorialModel.TutorialState.AvailableAvatarIds)
            {
                metaData.AvailableAvatars.Add(new AvatarData
                    {
                        AvatarId = availableAvatarId,
                        TimesCollected = 1,
                        AvatarSize = 1
                    });
            }

            // Each generation gets a new random public board id.
            var boardData = TempServerMockBoardData.GenerateBoardData(TUTORIAL_PLAYER_BOARD_ID, false);
            boardData.PublicBoardId = Guid.NewGuid().ToString();

            // Keeps the skin of the building at index 15 from the player's real login board; the
            // login board must hold an entry at that index or this throws.
            var buildingInGridSquare15 = _extenalBoardData.Buildings[15];
            boardData.Buildings[15].SkinVariation = buildingInGridSquare15.SkinVariation;

            var playerData = new MockServerPlayerData
                {
                    PlayerData = _externalPlayerData,
                    PlayerMetaData = metaData
                };

            playerData.SetBoardData(boardData);

            boardData.NumberOfBunnies = 0;
            // Capacities use the first entry of each per-level table, that is the level 0 values
            // for police, town hall and piggy bank.
            boardData.CopCapacity = ServerLoginSettingsModel.LoginSettings.CopLimitByPoliceLevel[0];
            boardData.TownHallGemsCapacity = ServerLoginSettingsModel.LoginSettings.GemLandLimitByTownHallLevel[0];
            boardData.PiggyBankLandCoinsCapacity = ServerLoginSettingsModel.LoginSettings.CoinLandLimitByPiggyLevel[0];

            playerData.CompletedQuests = 0;
            playerData.CurrentQuests = new List<BuildingUpgradeData>
                {
                    TutorialConsts.FirstTutorialQuest()
                };

            playerData.CurrentGatchas = MockGatchaGenerator.GenerateGatchas(3, 3, 3, false);
            // Rolls needed before the carrot king steal unlocks come from the tutorial settings;
            // the king itself is a generated mingle player.
            playerData.RollsToUnlockSteal = loginSettings.RollsToUnlockCarrotKingMinigame;
            playerData.CarrotKingPlayer = MockRandomPlayerGenerator.GenerateMinglePlayer();

            // Only a 1x multiplier is offered.
            playerData.AvailableMultiplierSettings = new List<MultiplierSetting>
                {
                    new MultiplierSetting { Multiplier = 1, ShowLevel = 2 }
                };

            return playerData;
        }

        /// <summary>
        /// Energy stays unchanged while baked steps remain; once the sequence reports IsDone the
        /// inherited recalculation runs.
        /// </summary>
        protected override void RecalculatePlayerEnergy(PlayerData targetPlayerData)
        {
            if (_responsesSequence.IsDone == false)
            {
                //in tutorial - no energy management
                return;
            }

            base.RecalculatePlayerEnergy(targetPlayerData);
        }

        protected override string GetDefaultPlayerSaveId()
        {
            return DEFAULT_PLAYER_ID;
        }

        #region baked response operation management

        //called from the overridden methods to decide what to do - try the operation based on baked responses, or
        //  call back into the base implementation
        private TResponse PerformBakedOperation<TRequest, TBakedResponse, TResponse>(TRequest request, Func<TRequest, TResponse> baseOperation,
            Func<TRequest, TBakedResponse, TResponse> internalOperation)
            where TRequest : BaseServerRequest
            where TBakedResponse : class, IBakedResponse
            where TResponse : BaseServerResponse, new()
        {
            // Each call consumes at most one baked step and picks one of three paths from the
            // progress result.
            ArgumentValidator.AssertNotNull(request, "request");
            ArgumentValidator.AssertNotNull(baseOperation, "baseOperation");
            ArgumentValidator.AssertNotNull(internalOperation, "internalOperation");

            // The slot is reloaded before every operation with no default player, so the step
            // works on what login and earlier steps saved.
            _playerInTutorial = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId(), null);

            TBakedResponse bakedResponse;
            // Advances the shared cursor and hands back the current step as TBakedResponse.
            var progressResult = _responsesSequence.TryProgressTutorialSequence(out bakedResponse);

            // Done: the sequence is exhausted, so the request goes to the inherited mock
            // implementation.
            if (progressResult == SequenceProgressResultType.Done)
            {
                return baseOperation(request);
            }

            // Invalid: an invalid TResponse is returned without running either hook or the
            // internal operation.
            if (progressResult == SequenceProgressResultType.Invalid)
            {
                return CreateInvalidResponse<TResponse>();
            }

            // Any other result runs the step in fixed order: PreProcess before the internal
            // operation builds the response, then PostProcess with that response.
            bakedResponse.PreProcess(_playerInTutorial, _tutorialServerContext);

            var innerResult = internalOperation(request, bakedResponse);

            bakedResponse.PostProcess(_playerInTutorial, _tutorialServerContext, innerResult);

            return innerResult;
        }

        /// <summary>
        /// Wraps InternalUpgrade with the baked new quests and clears the landmark and bunny fields
        /// from the response. Only a resulting score of exactly 5 grants a bunny: score 4 leaves
        /// NumberOfNewBunnies null, score 5 sets it to 1, writes 1 to the board's bunny count and
        /// saves the slot.
        /// </summary>
        private ServerResponseBuildingUpgrade bup(ServerRequestBuildingUpgrade request, BakedUpgradeResponse bakedResponse)
        {
            var response = InternalUpgrade(request, bakedResponse.NewQuests, false);
            response.LandmarksCap = null;
            response.NextLandmarksCapScore = null;
            response.NumberOfNewBunnies = null;
            response.NextBunnyScore = null;
            response.ShowLandmarkIcon = null;
            if (response.Score == 5)
            {
                response.NumberOfNewBunnies = 1;
                _playerInTutorial.BoardData.NumberOfBunnies = response.NumberOfNewBunnies.Value;
                _playerInTutorial.SavePlayerData();
            }

            return response;
        }

        #endregion baked response operation management

        #endregion private impl
    }
}
