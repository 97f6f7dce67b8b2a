/*
 * Carries the avatar along with nullable skin and dice ids as the payload for
 * ChangeAppearanceRequestSignal.
 */
using BoardKings.Player;

namespace BoardKings.Themes.Signals
{
    public class ChangeAppearanceRequestData
    {
        public AvatarData CurrentAvatar { get; set; }
        public int? CurrentSkinId { get; set; }
        public int? CurrentDiceId { get; set; }
    }
}
