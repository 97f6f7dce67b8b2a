namespace BoardKings.Types
{
    /// <summary>
    /// Places on the board whose world position the locator service reports.
    /// </summary>
    public enum BKLocationType
    {
        Avatar,
        CurrentTile,
        CurrentBuilding,
        Train
    }
}
