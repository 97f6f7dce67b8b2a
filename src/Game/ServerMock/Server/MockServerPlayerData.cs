/*
 * Keeps one mock player's whole server-side state (profile, metadata, board, quests, gatchas and
 * game counters) and stores it as JSON in Unity PlayerPrefs. GetPlayerData is the entry point. It
 * checks a static in-memory cache, then PlayerPrefs, then a supplied or freshly built default. It
 * stamps the result with its save id and caches it, so later calls return the same instance. Edits
 * to that instance last only after SavePlayerData writes it back, and ClearPlayerData drops both
 * the cached and the stored copy. Board changes should go through SetBoardData so the derived tile
 * indexes stay in step with the board.
 */
using System;
using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Game.Communication.Server;
using BoardKings.LevelUp.Communication;
using BoardKings.LoginSettings;
using BoardKings.Quests;
using BoardKings.Game.ServerMock.Server.Utils;
using BoardKings.Player;
using BoardKings.Game.ServerMock;
using BoardKings.Game;
using BoardKings.Gatcha;
using BoardKings.Path.Data;
using BoardKings.Mingleboard.Data;
using BoardKings.Multipliers;
using BoardKings.Twitter;
using BoardKings.Tutorial.Server;
using MideRel.Logs;
using Newtonsoft.Json;
using UnityEngine;
using Random = UnityEngine.Random;
using BoardKings.Shop;

namespace BoardKings.Game.ServerMock.Server
{
    /// <summary>
    /// Json.NET serializes the whole object, so every public field here becomes part of the stored
    /// JSON. Fields missing from an older save keep their initializer or type default when it is
    /// read back.
    /// </summary>
    public class MockServerPlayerData
    {
        /// <summary>
        /// Storage key pattern: id "3" is stored under "SavedPlayer3".
        /// </summary>
        private const string   PLAYER_ID_FORMAT = "SavedPlayer{0}";
        /// <summary>
        /// Board id handed to the board generator when a brand-new player is built.
        /// </summary>
        private const string   DEFAULT_PLAYER_BOARD_ID = "20TilesSquare";
        /// <summary>
        /// Overwritten by GetPlayerData on every load, and used by WritePlayerDataToDisk to build
        /// the storage key, so it must be set before SavePlayerData is called.
        /// </summary>
        public  string         PlayerSaveKey;
        public  PlayerData     PlayerData;
        public  PlayerMetaData PlayerMetaData;
        public  BoardData      BoardData;

        public MinglePlayer AttackPlayerData;
        public BoardData    AttackPlayerBoardData;

        public List<RemotePathTileData>                    CurrentMingleTileDistribution;
        public List<BuildingUpgradeData>                   CurrentQuests;
        public List<int>                                   LocalLayoutQuestTiles;
        public FriendshipPrizeData                         FriendshipPrizeData;
        public int                                         CompletedQuests;
        public int                                         MingleBoardDistributionSeed;
        /// <summary>
        /// Position in BoardData.Tiles of the first tile linked to an Airport building, or 0 when
        /// there is none. Recomputed by SetBoardData.
        /// </summary>
        public byte                                        TrainStationIndex;
        /// <summary>
        /// Position in BoardData.Tiles of the first tile linked to a Gatcha building, or 0 when
        /// there is none. Recomputed by SetBoardData.
        /// </summary>
        public byte                                        VendingMachineIndex;
        public byte                                        CopsOnBoardAmount;
        public int                                         JailEscaspeTrowCount;
        public List<BoardKings.Gatcha.GatchaData>          CurrentGatchas;
        public bool                                        JustLandedOnGatcha;
        public bool                                        HasExpansionQuests;
        public MinglePlayer                                CarrotKingPlayer;
        public int                                         RollsToUnlockSteal;
        public int                                         MaxEnergy;
        /// <summary>
        /// Initializers apply to new instances only; a deserialized save overwrites them with its
        /// stored values.
        /// </summary>
        public byte                                        LandmarksCap = 3;
        public int                                         NextLandmarksCapScore = 100;
        public UpgradePerkPopupData                        CurrentAvailablePerks;
        public BKResource                                  CollectibleBunniesResources;
        public long                                        TournamnetScore;
        public long                                        ChallengeScore;
        public List<MultiplierSetting>                     AvailableMultiplierSettings;
        /// <summary>
        /// Created with the instance, so a default player always has an empty map rather than null.
        /// </summary>
        public Dictionary<string, ItemsBundle>             IapTransactionIdsToBundles = new Dictionary<string, ItemsBundle>();
        public int                                         MultiplierId;
        public DateTime                                    TimeTrialStarted;
        
        /// <summary>
        /// Static value copied into each default player's metadata by BuildDefaultPlayerData. It is
        /// not serialized with the player.
        /// </summary>
        private static TwitterPopupModeType  _twitterPopupMode = TwitterPopupModeType.OnLogin;

        /// <summary>
        /// Process-wide cache keyed by save id, created lazily in GetPlayerData. Being static, it
        /// is not part of any player's JSON.
        /// </summary>
        private static Dictionary<string, MockServerPlayerData> _savedPlayers;

        /// <summary>
        /// Writes the entire object, including boards and quests, under the key derived from
        /// PlayerSaveKey.
        /// </summary>
        public void SavePlayerData()
        {
            WritePlayerDataToDisk(this);
        }

        /// <summary>
        /// Use this instead of assigning BoardData directly; the two index fields are derived from
        /// the board and would otherwise go stale.
        /// </summary>
        public void SetBoardData(BoardData newBoard)
        {
            BoardData = newBoard;
            CalculateTrainsStationIndex();
            CalculateVendingMachineIndex();
        }

        /// <summary>
        /// Walks the tiles in order and looks up each tile's building through LinkedBuildingIndex.
        /// It stops at the first Airport. Example: if tiles 0–2 link to other building types and
        /// tile 3 links to an Airport, the result is 3.
        /// </summary>
        public void CalculateTrainsStationIndex()
        {
            // Reset first so a board without an Airport yields 0, the same value as an Airport on
            // tile 0.
            TrainStationIndex = 0;
            foreach (PathTileData tile in BoardData.Tiles)
            {
                BuildingData building = BoardData.Buildings[tile.LinkedBuildingIndex];
                if (building.Type == BuildingType.Airport)
                {
                    // foreach gives no position, so IndexOf searches the list again to find the
                    // matched tile's index.
                    TrainStationIndex = (byte)BoardData.Tiles.IndexOf(tile);
                    break;
                }
            }
        }

        /// <summary>
        /// Same scan as CalculateTrainsStationIndex, but it looks for the first Gatcha building.
        /// </summary>
        public void CalculateVendingMachineIndex()
        {
            // Reset first so a board without a Gatcha building yields 0.
            VendingMachineIndex = 0;
            foreach (PathTileData tile in BoardData.Tiles)
            {
                BuildingData building = BoardData.Buildings[tile.LinkedBuildingIndex];
                if (building.Type == BuildingType.Gatcha)
                {
                    VendingMachineIndex = (byte)BoardData.Tiles.IndexOf(tile);
                    break;
                }
            }
        }

        /// <summary>
        /// Resolution order is cache, then PlayerPrefs JSON, then defaultData, then a newly built
        /// default. A cache hit ignores defaultData entirely.
        /// </summary>
        public static MockServerPlayerData GetPlayerData(string playerSaveId, MockServerPlayerData defaultData = null)
        {
            if (_savedPlayers == null)
            {
                _savedPlayers = new Dictionary<string, MockServerPlayerData>();
            }

            MockServerPlayerData returnedPlayerData = null;
            if (!_savedPlayers.TryGetValue(playerSaveId, out returnedPlayerData))
            {
                // An absent key returns an empty string, which sends control to the default
                // branch.
                string savedJsonData = PlayerPrefs.GetString(GetPlayerStorageKey(playerSaveId));
                if (!string.IsNullOrEmpty(savedJsonData))
                {
                    returnedPlayerData = JsonConvert.DeserializeObject<MockServerPlayerData>(savedJsonData);
                }
                else
                {
                    // A caller-supplied default is used as is, as the same reference, and becomes
                    // the cached player. A new default is built only when none is given.
                    if (defaultData == null)
                    {
                        defaultData = BuildDefaultPlayerData();
                    }
                    returnedPlayerData = defaultData;
                }

                // Stamped on every path so a later SavePlayerData writes back to the key it was
                // read from, whatever the JSON contained.
                returnedPlayerData.PlayerSaveKey = playerSaveId;

                // Caching means each later call for this id returns this same object until
                // ClearPlayerData removes it.
                _savedPlayers[playerSaveId] = returnedPlayerData;
            }

            return returnedPlayerData;
        }

        /// <summary>
        /// Removes both copies, so the next GetPlayerData for this id falls back to a default
        /// player.
        /// </summary>
        public static void ClearPlayerData(string playerId)
        {
            if (_savedPlayers != null)
            {
                _savedPlayers.Remove(playerId);
            }
            
            string playerStorageKey = GetPlayerStorageKey(playerId);
            PlayerPrefs.DeleteKey(playerStorageKey);
        }

        private static void WritePlayerDataToDisk(MockServerPlayerData playerToSave)
        {
            PlayerPrefs.SetString(GetPlayerStorageKey(playerToSave.PlayerSaveKey), JsonConvert.SerializeObject(playerToSave));
        }

        private static string GetPlayerStorageKey(string playerId)
        {
            return String.Format(PLAYER_ID_FORMAT, playerId);
        }

        /// <summary>
        /// Builds a new tutorial player on the default board. It has fixed starting resources, a
        /// fixed set of avatars and dice, generated quests and gatchas, and a carrot-king opponent.
        /// </summary>
        private static MockServerPlayerData BuildDefaultPlayerData()
        {
            LoginSettingsData loginSettings = MockLoginSettings.GetDefaultLoginSettings();
            // Starts at tile 0 on the tutorial, not in jail, with Energy 50 equal to MaxEnergy 50
            // and a new random session token.
            PlayerData playerData = new PlayerData
            {
                Avatar = 0,
                FacebookId = "ckajncsjkasjkcnajksnscjknas",
                Name = "Dana K",
                Resources = new BKResource
                {
                    Cash = 0,
                    Energy = 50,
                    Keys = 200,
                    PremiumCurrency = 2000
                },
                Score = 0,
                LastReceivedEnergyTimestamp = Timing.TimestampUtil.GetCurrentTimestampInTicks(),
                CurrentTile = 0,
                SessionToken = Guid.NewGuid().ToString(),
                IsInJail = false,
                PublicPlayerId = "default_mock_player",
                IsOnTutorial = true,
                MaxEnergy = 50,
                VideosLeft = 2,
                AvatarSize = (int)AvatarSizeType.Small,
                LastReceivedVideoTimestamp = Timing.TimestampUtil.GetCurrentTimestampInTicks() - 10
            };

            // Five avatars (0, 1, 4, 12, 13), each unlocked up to Large; only board skin 0; dice
            // 10 and 11 with 11 equipped.
            PlayerMetaData playerMetaData = new PlayerMetaData
            {
                AvailableAvatars = new List<AvatarData>
                {
                    new AvatarData
                    {
                        AvatarId = 0,
                        HighestAvailableAvatarType = (int)AvatarSizeType.Large
                    },
                    new AvatarData
                    {
                        AvatarId = 1,
                        HighestAvailableAvatarType = (int)AvatarSizeType.Large
                    },
                    new AvatarData
                    {
                        AvatarId = 4,
                        HighestAvailableAvatarType = (int)AvatarSizeType.Large
                    },
                    new AvatarData
                    {
                        AvatarId = 12,
                        HighestAvailableAvatarType = (int)AvatarSizeType.Large
                    },
                    new AvatarData
                    {
                        AvatarId = 13,
                        HighestAvailableAvatarType = (int)AvatarSizeType.Large
                    }
                },
                AvailableBoardSkins = new List<int>
                {
                    0
                },
                AvailableDice = new List<int>
                {
                    10,
                    11
                },
                CurrentDice = 11,
                IsPushEnabled = true,
                TwitterPopupMode = _twitterPopupMode
            };

            BoardData initialBoardData = TempServerMockBoardData.GenerateBoardData(DEFAULT_PLAYER_BOARD_ID,true);
            foreach (BuildingData buildingData in initialBoardData.Buildings)
            {
                // Special and dependency buildings start at level 1; all other buildings keep the
                // level the generator gave them.
                if (buildingData.Type.IsSpecial() ||
                    buildingData.Type.IsDependency())
                {
                    buildingData.Level = 1;
                }
            }

            // MaxEnergy is copied from playerData, so both start at 50.
            MockServerPlayerData mockPlayerData = new MockServerPlayerData
            {
                PlayerData = playerData,
                PlayerMetaData = playerMetaData,
                MaxEnergy = playerData.MaxEnergy
            };
            // Board and derived indexes are set before quest generation, which receives the whole
            // object.
            mockPlayerData.SetBoardData(initialBoardData);

            MockQuestGenerator.CreateMockQuestForMockPlayer(mockPlayerData);

            mockPlayerData.CurrentGatchas = MockGatchaGenerator.GenerateGatchas(3, 3, 3, false);
            // The steal unlock counter starts from the default login settings'
            // RollsToUnlockCarrotKingMinigame.
            mockPlayerData.RollsToUnlockSteal = loginSettings.RollsToUnlockCarrotKingMinigame;
            mockPlayerData.CarrotKingPlayer = MockRandomPlayerGenerator.GenerateMinglePlayer();
            // Landmarks start as an empty list, assigned after the metadata object was built.
            playerMetaData.AvailableLandmarks = new List<int>();
            // A single multiplier setting: ×1 with ShowLevel 2.
            mockPlayerData.AvailableMultiplierSettings = new List<MultiplierSetting>{new MultiplierSetting{Multiplier = 1,ShowLevel = 2},};

            return mockPlayerData;
        }
    }
}
