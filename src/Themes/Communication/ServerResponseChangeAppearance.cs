/*
 * Response to a change-appearance request with the resulting avatar, plus nullable skin and dice
 * ids.
 */
using BoardKings.Game.Communication;
using BoardKings.Player;

namespace BoardKings.Themes.Communication
{
    public class ServerResponseChangeAppearance : BaseServerPlayerResourceResponse
    {
        public AvatarData CurrentAvatar { get; set; }
        public int? CurrentSkinId { get; set; }
        public int? CurrentDiceId { get; set; }
    }
}
