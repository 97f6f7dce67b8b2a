namespace BoardKings.Gatcha
{
    public static class GatchaBoxTypeExtensions
    {
        /// <summary>
        /// Explicitly is a generic box or a theme box?
        /// </summary>
        public static bool IsThemeOrGeneric(this GatchaBoxType type)
        {
            // True only for Generic and Theme; Gold, Utility and other types are false.
            return type == GatchaBoxType.Generic || type == GatchaBoxType.Theme;
        }
    }
}
