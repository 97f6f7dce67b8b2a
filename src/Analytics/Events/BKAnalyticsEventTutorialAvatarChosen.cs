/*
 * Tutorial step event for choosing an avatar; it adds the chosen avatar id to the base tutorial
 * event.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventTutorialAvatarChosen : BKAnalyticsEventTutorial
    {
        public int AvatarId;

        /// <summary>
        /// Because the step is TutorialAvatarChosen, the base class returns null for the Facebook
        /// and AppsFlyer outputs.
        /// </summary>
        public BKAnalyticsEventTutorialAvatarChosen(int avatarId) : base(TutorialEventType.TutorialAvatarChosen)
        {
            AvatarId = avatarId;
        }
    }
}
