/*
 * Describes an appearance change as nullable avatar, avatar type, board theme and dice ids, plus
 * whether premium may be used.
 */
namespace BoardKings.Themes.Signals
{
    public class ChangeAppearanceData
    {
        public int? AvatarId { get; set; }
        public byte? AvatarType { get; set; }
        public int? BoardThemeId { get; set; }
        public int? DiceId { get; set; }
        public bool AllowUsingPremium { get; set; }
    }
}
