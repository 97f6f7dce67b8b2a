/*
 * Remote player state layered on BasePlayer: current tile, last activity time, public id and jail
 * flag.
 */
using System;

namespace BoardKings.Player.Remote
{
    public class RemotePlayerData : BasePlayer
    {
        public byte CurrentTile { get; set; }
        public DateTime LastActive { get; set; }
        public string PublicPlayerId { get; set; }
        public bool IsInJail { get; set; }

        public RemotePlayerData() : base() {}
        /// <summary>
        /// Takes the base fields from a PlayerData through the base constructor, then copies
        /// CurrentTile from the same source.
        /// </summary>
        public RemotePlayerData(PlayerData originData) : base(originData) 
        {
            CurrentTile = originData.CurrentTile;
        }

        /// <summary>
        /// Builds a separate instance from this one's property values through an object
        /// initializer.
        /// </summary>
        public RemotePlayerData Clone() {
            var copy = new RemotePlayerData()
            {
                Avatar = Avatar,
                FacebookId = FacebookId,
                Name = Name,
                Score = Score,
                CurrentTile = CurrentTile,
                LastActive = LastActive,
                PublicPlayerId = PublicPlayerId,
                AvatarSize = AvatarSize,
            };

            return copy;
        }
    }
}
