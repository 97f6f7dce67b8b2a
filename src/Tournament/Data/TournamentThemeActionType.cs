/*
 * Theme actions a tournament can request, with None as the zero value.
 */
namespace BoardKings.Tournament.Data
{
    public enum TournamentThemeActionType
    {
        None,
        LockTheme,
        Replace,
        Revert
    }
}
