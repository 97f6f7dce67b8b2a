namespace BoardKings.Building
{
    /// <summary>
    /// Stored as a byte. Empty is last, so adding a member before it shifts its value.
    /// </summary>
    public enum BuildingType : byte
    {
        Regular,
        Card,
        Airport,
        PiggyBank,
        Police,
        Gatcha,
        TownHall,
        CarrotKing,
        Empty
    }
}
