using BoardKings.Themes.Signals;

namespace BoardKings.Themes
{
    /// <summary>
    /// Controls the client's flow of changing themes.
    /// </summary>
    public interface IThemeChangeService
    {
        void ChangeTheme(ThemeChangeData themeChangeData);
    }
}
