/*
 * Request body for changing the avatar, skin or dice; every id is nullable, so a request may leave
 * any of them unset.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Themes.Communication
{
    public class ServerRequestChangeAppearance : BaseServerResourceRequest
    {
        public int? AvatarId { get; set; }
        public byte? AvatarType { get; set; }
        public int? SkinId { get; set; }
        public int? DiceId { get; set; }
        public bool AllowUsingPremium { get; set; }
    }
}
