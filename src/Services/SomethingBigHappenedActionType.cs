/*
 * Whether a big event was opened or closed.
 */
namespace BoardKings.Services
{
    public enum SomethingBigHappenedActionType
    {
        Opened,
        Closed
    }
}
