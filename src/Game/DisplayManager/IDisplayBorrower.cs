namespace BoardKings.Game.DisplayManager
{
    /// <summary>
    /// Whoever borrows a displayer from the display manager; it is known by its type.
    /// </summary>
    public interface IDisplayBorrower
    {
    }
}
