/*
 * Selects whether the mayor talks about the current or the next layout.
 */
namespace BoardKings.DependencyBunnies
{
    public enum MayorChatType
    {
        CurrentLayout,
        NextLayout
    }
}
