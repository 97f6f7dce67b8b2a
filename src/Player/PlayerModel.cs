/*
 * Wraps the current PlayerData behind the player model interface. Most properties read and write
 * straight through to that object, so apart from IsInitialized and IsOnTutorial they need
 * SetPlayerData to have run first. A score change is reported to analytics as a people update and
 * raises the highest score when exceeded. SetPlayerData also stores the energy settings used for
 * the final max energy. Outside the tutorial, it appends the public player id to a comma-separated
 * list in local storage. The clone getters return new objects built by the data's clone methods.
 */
using BoardKings.LoginSettings;
using System;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Data;
using BoardKings.Economy;
using BoardKings.Logs;
using BoardKings.Timing.Timer;
using MideRel.SaveManger;
using MideRel.Extensions;
namespace BoardKings.Player
{
    public class PlayerModel : IPlayerModel
    {
        const string UNIQUE_PUBLIC_PLAYER_IDS_KEY = "UniquePublicPlayerIds";

        #region Private Members

        /// <summary>
        /// Null until SetPlayerData runs; IsInitialized tests exactly this.
        /// </summary>
        private PlayerData _playerData;
        /// <summary>
        /// Starts at 0; it only grows through the Score setter or is replaced by SetHighestScore.
        /// </summary>
        private int _highestScore;
        private EnergySettings _energySettings;
        #endregion ( Private Members )

        #region Properties

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        #endregion

        #region IPlayerModel Implementation

        public bool IsInitialized
        {
            get { return _playerData != null; }
        }

        public string FacebookId
        {
            get { return _playerData.FacebookId; }
            set { _playerData.FacebookId = value; }
        }

        public string PublicPlayerId
        {
            get { return _playerData.PublicPlayerId; }
        }

        public int AvatarId
        {
            get { return _playerData.Avatar; }
            set { _playerData.Avatar = value; }
        }

        public AvatarType AvatarType
        {
            // The avatar type is stored as a byte on the data, so the enum is cast on each read
            // and write.
            get { return (AvatarType)_playerData.AvatarType; }
            set { _playerData.AvatarType = (byte)value; }
        }

        public AvatarSizeType AvatarSize
        {
            get { return (AvatarSizeType)_playerData.AvatarSize; }
            set { _playerData.AvatarSize = (byte)value; }
        }

        public void SetAvatarType(byte avatarType)
        {
            _playerData.AvatarType = avatarType;
        }

        public void SetAvatarSize(byte avatarSize)
        {
            _playerData.AvatarSize = avatarSize;
        }

        public int Score
        {
            get { return _playerData.Score; }
            set
            {
                // Analytics fires only on a real change, so setting the same score twice sends one
                // update.
                if (_playerData.Score != value)
                {
                    ReportScoreToAnalytics(value);
                }
                _playerData.Score = value;

                // Example: with a highest of 100, a score of 120 raises it to 120, and a later 90
                // leaves it at 120.
                if (value > _highestScore)
                {
                    _highestScore = value;
                }
            }
        }

        public int HighestScore
        {
            get { return _highestScore; }
        }

        public int BaseMaxEnergy
        {
            get { return _playerData.MaxEnergy; }
            set { _playerData.MaxEnergy = value; }
        }

        public int FinalMaxEnergy
        {
            get
            {
                // With no energy settings, nothing extra is added; for example, base 50 with a
                // delta of 10 gives 60.
                return BaseMaxEnergy + (_energySettings == null ? 0 : _energySettings.ExtraEnergyDelta);
            }
        }

        public ICyclicTimer EnergyTimer { get; set; }

        public string Name
        {
            get { return _playerData.Name; }
            set { _playerData.Name = value; }
        }

        public string FirstName
        {
            get { return _playerData.FirstName; }
        }

        public int CurrentOnBoardIndex
        {
            get { return _playerData.CurrentTile; }
            // Truncated to a byte to match PlayerData.CurrentTile.
            set { _playerData.CurrentTile = (byte)value; }
        }

        public bool IsInJail
        {
            get { return _playerData.IsInJail; }
            set { _playerData.IsInJail = value; }
        }

        public BKResource JailFine
        {
            get { return _playerData.CurrentJailFine; }
            set { _playerData.CurrentJailFine = value; }
        }

        public BKResource JailFinesReceived
        {
            get { return _playerData.JailFinesReceived; }
            set { _playerData.JailFinesReceived = value; }
        }

        public bool IsOnTutorial
        {
            // Unlike the other properties, this returns false when no data is set instead of
            // reading through a null.
            get { return _playerData != null && _playerData.IsOnTutorial; }
        }

        public bool IsMoving { get; set; }

        public bool IsInTransition { get; private set; }

        public void SetPlayerData(PlayerData playerData, EnergySettings energySettings)
        {
            _playerData = playerData;
            _energySettings = energySettings;

            // IsOnTutorial reads the data just assigned, so tutorial players' ids are never added
            // to the stored list.
            if (!IsOnTutorial)
            {
                StoreUniquePublicPlayerId(playerData.PublicPlayerId);
            }
        }

        #endregion ( IPlayerModel Implementation )

        public string GetAllUniquePublicPlayerIds()
        {
            // Loads the stored comma-separated id list, passing an empty string as the default.
            return LanviTor.Load(UNIQUE_PUBLIC_PLAYER_IDS_KEY, string.Empty);
        }

        public void SetHighestScore(int highestScore)
        {
            _highestScore = highestScore;
        }

        public PlayerData GetPlayerDataClone()
        {
            return _playerData.Clone();
        }

        public MinglePlayer GetMinglePlayerClone()
        {
            // PlayerData derives from MinglePlayer, so the full clone is returned as its base
            // type.
            return _playerData.Clone();
        }

        public BasePlayer GetBasePlayerClone()
        {
            return _playerData.CloneAsBasePlayer();
        }

        public void ToggleIsInTransition(bool isInTransition)
        {
            IsInTransition = isInTransition;
        }

        private void StoreUniquePublicPlayerId(string id)
        {
            var allUniqueIds = LanviTor.Load(UNIQUE_PUBLIC_PLAYER_IDS_KEY, string.Empty);

            if (!allUniqueIds.IsNullOrEmpty())
            {
                // Checked with a substring search over the whole joined string; with "A1, B2"
                // stored, id "B2" adds nothing, while a new id is appended after ", ".
                if (!allUniqueIds.Contains(id))//Only store unique ids
                {
                    LanviTor.SaveString(UNIQUE_PUBLIC_PLAYER_IDS_KEY, string.Concat(allUniqueIds, ", ", id), false);
                }
            }
            else
            {
                // The first id starts the list with no separator.
                LanviTor.SaveString(UNIQUE_PUBLIC_PLAYER_IDS_KEY, id, false);
            }
        }

        private void ReportScoreToAnalytics(int value)
        {
            var updateEvent =
                new BKAnalyticsComplexPeopleUpdateEvent();
            // The new score is sent as the PopulationBalance person property with a set action.
            updateEvent.RegisterPersonData(PersonProperty.PopulationBalance, value,
                MixPanelPeopleActionType.set);
            BKAnalyticsManager.SendPeopleUpdate(updateEvent);
        }
    }
}
