/*
 * Which quests the panel shows: regular, landmark build, landmark revert, or none.
 */
namespace BoardKings.Quests
{
    public enum QuestPanelStateType
    {
        ShowRegularQuests,
        ShowBuildLandmarkQuests,
        ShowRevertLandmarkQuests,
        DontShowAnyQuest
    }
}
