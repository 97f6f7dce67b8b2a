namespace BoardKings.Utils.GUI
{
    /// <summary>
    /// The two screens that ScrollContentMover swaps between.
    /// </summary>
    public enum ScrollContentScreenType
    {
        ScreenOne,
        ScreenTwo,
    }
}
