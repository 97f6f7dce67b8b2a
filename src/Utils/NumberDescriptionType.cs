namespace BoardKings.Utils
{
    /// <summary>
    /// Scale a number reaches; the plural and Key/Large names are aliases used by comparisons.
    /// </summary>
    public enum NumberDescriptionType
    {
        None,
        Thousand,
        Million,
        Billion,
        Trillion,
        QuadDrillion,

        Thousands = Thousand,
        Millions = Million,
        KeyMillion = Million,
        LargeNumber = Billion,
    }
}
