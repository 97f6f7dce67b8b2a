namespace BoardKings.Themes
{
    /// <summary>
    /// What the server did with the player's theme, sent as a plain number next to the tournament theme actions.
    /// </summary>
    public static class ThemeActionType
    {
        public const int None = 0;
        public const int Selected = 4;
    }
}
