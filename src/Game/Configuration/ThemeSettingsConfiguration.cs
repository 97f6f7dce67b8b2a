/*
 * Groups the theme bundle lists used by configuration: a remote array, a local array, and a flag
 * for using the local themes in development.
 */
using BoardKings.Themes.ContentData;
using MideRel.Configuration.Interfaces;

namespace BoardKings.Game.Configuration
{
    public class ThemeSettingsConfiguration : IConfigurable
    {
        public ThemeBundleData[] RemoteThemes { get; set; }

        public ThemeBundleData[] LocalThemes { get; set; }
        public bool UseLocalThemesForDevelopment { get; set; }
    }
}
