namespace BoardKings.Game.DisplayManager
{
    /// <summary>
    /// Marks a display that the display manager lends to one borrower at a time.
    /// </summary>
    public interface IDisplayer
    {
    }
}
