/*
 * Stages of a rebuild quest: initial, in progress, ready to rebuild.
 */
namespace BoardKings.Building
{
    public enum RebuildQuestStateType
    {
        Initial,
        InProgress,
        ReadyToRebuild
    }
}
