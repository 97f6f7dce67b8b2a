using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Tournament.Data;

namespace BoardKings.Tournament.Communication
{
    /// <summary>
    /// The prize given: resources and a theme, the theme to go back to, what to do with the lent theme
    /// (a ThemeActionType or TournamentThemeActionType value), and the next tournament if one follows.
    /// </summary>
    public class ServerResponseCollectTournamentPrize : BaseServerResponse
    {
        public BKResource DeltaResources { get; set; }
        public byte? ThemeId { get; set; }
        public byte? CurrentThemeId { get; set; }
        public int TournamentThemeActionType { get; set; }
        public TournamentLoginData TournamentLoginData { get; set; }
    }
}
