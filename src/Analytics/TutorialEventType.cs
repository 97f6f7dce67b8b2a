/*
 * Tutorial progress events; implicit values run 0 to 5, so inserting a member renumbers the ones
 * after it.
 */
namespace BoardKings.Analytics
{
    public enum TutorialEventType
    {
        //Preload
        TutorialStart,
        TutorialChooseAvatar,
        TutorialAvatarChosen,

        //Tutorial
        TutorialFirstQuestAvailable,
        TutorialFirstVisitorLeft,

        //End
        TutorialEnd
    }
}
