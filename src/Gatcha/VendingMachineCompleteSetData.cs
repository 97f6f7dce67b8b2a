namespace BoardKings.Gatcha
{
    /// <summary>
    /// The avatar whose collection completed a set, and its theme.
    /// </summary>
    public class VendingMachineCompleteSetData
    {
        public int AvatarId { get; set; }
        public int AvatarTheme { get; set; }
    }
}
