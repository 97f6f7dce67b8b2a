/*
 * Holds the full set of themes as one ThemeData array.
 */
namespace BoardKings.Themes.ContentData
{
    public class Themes 
    {
        public ThemeData[] ThemesData { get; set; }
    }
}
