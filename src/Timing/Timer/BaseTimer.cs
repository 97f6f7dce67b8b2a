namespace BoardKings.Timing.Timer
{
    /// <summary>
    /// What a timer's callback receives: the timer that ticked.
    /// </summary>
    public abstract class BaseTimer
    {
    }
}
