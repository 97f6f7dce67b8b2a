/*
 * Byte-backed quest progress: locked, available or done.
 */
namespace BoardKings.Building
{
    public enum QuestState : byte
    {
        Locked,
        Available,
        Done
    }
}
