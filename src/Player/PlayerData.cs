/*
 * Holds the local player's full state, plus two small holders: one for the ids that identify a
 * player and one for account metadata. PlayerData adds board tile, jail, energy, video, tutorial
 * and state flag fields on top of the mingle player and its resources. Its Clone builds a new
 * instance from a subset of fields and calls Clone on the three resource bundles.
 */
using BoardKings.Economy;
using BoardKings.GUI.TrainPanel.PlayerList;
using BoardKings.LoginSettings;
using BoardKings.Twitter;
using System;
using System.Collections.Generic;

namespace BoardKings.Player
{
    public class PlayerData : MinglePlayer
    {
        public bool CanTravelToOtherBoard;
        public long LastReceivedEnergyTimestamp;
        [Obsolete] public DateTime LastReceivedEnergyTime;
        /// <summary>
        /// Stored as a byte, so a tile index is 0 to 255; PlayerModel casts to byte when writing
        /// it.
        /// </summary>
        public byte CurrentTile;
        public string SessionToken;
        public bool IsInJail;
        public BKResource CurrentJailFine;
        /// <summary>
        /// Both jail bundles must be non-null when Clone runs, since Clone is called on each.
        /// </summary>
        public BKResource JailFinesReceived;

        public PlayerStateFlags StateFlags;

        public bool IsOnTutorial;
        public int MaxEnergy;
        public int VideosLeft;
        public long LastReceivedVideoTimestamp;
        public long? LastInviteAllBonusReceived;

        public int StartupMultiplierIndex;

        public PlayerData()
        {
        }

        public PlayerData Clone()
        {
            // Name is filled from OriginalName, not Name. Fields not listed, such as
            // CanTravelToOtherBoard, StartupMultiplierIndex, LastInviteAllBonusReceived, ImageId,
            // IsOnline and Rounds, keep their defaults in the clone.
            var clone = new PlayerData
            {
                Avatar = Avatar,
                FacebookId = FacebookId,
                Name = OriginalName,
                Resources = Resources.Clone(),
                Score = Score,
                PublicPlayerId = PublicPlayerId,
                LastReceivedEnergyTimestamp = LastReceivedEnergyTimestamp,
                CurrentTile = CurrentTile,
                SessionToken = SessionToken,
                IsInJail = IsInJail,
                CurrentJailFine = CurrentJailFine.Clone(),
                JailFinesReceived = JailFinesReceived.Clone(),
                StateFlags = StateFlags,
                IsOnTutorial = IsOnTutorial,
                MaxEnergy = MaxEnergy,
                VideosLeft = VideosLeft,
                LastReceivedVideoTimestamp = LastReceivedVideoTimestamp,
                AvatarSize = AvatarSize
            };
            return clone;
        }
    }

    /// <summary>
    /// Groups the three ids a player can be identified by; each is a settable property.
    /// </summary>
    public class PlayerIdentifierData
    {
        public PlayerIdentifierData()
        {
        }

        public string UniqueDeviceId { get; set; }

        public string ThirdPartyId { get; set; }

        public string FacebookId { get; set; }
    }

    /// <summary>
    /// Account-level metadata: available avatars, board skins, dice and landmarks, the chosen dice,
    /// the revenge list, a random attack target and a few flags.
    /// </summary>
    public class PlayerMetaData
    {
        public PlayerMetaData()
        {
        }

        public List<AvatarData> AvailableAvatars { get; set; }

        public List<int> AvailableBoardSkins { get; set; }

        public List<int> AvailableDice { get; set; }

        public int CurrentDice { get; set; }

        public bool IsVendingMachineUnlocked { get; set; }

        public List<RevengeListMinglePlayerEntry> RevengeList { get; set; }

        public BasePlayer RandomAttackTarget { get; set; }

        public bool IsPushEnabled { get; set; }

        /// <summary>
        /// Null when no Twitter popup mode is set.
        /// </summary>
        public TwitterPopupModeType? TwitterPopupMode { get; set; }

        public List<int> AvailableLandmarks { get; set; }
    }
}
