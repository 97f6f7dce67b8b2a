namespace BoardKings
{
    /// <summary>
    /// The themes the mock vending machine draws its theme boxes from; the value is the theme's skin id.
    /// </summary>
    public enum ThemeType : byte
    {
        Island,
        Forest,
        Desert,
        Snow
    }
}
