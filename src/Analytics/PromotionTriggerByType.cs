/*
 * Lists what opened a promotion: intro, navigation button or challenge counter.
 */
namespace BoardKings.Analytics
{
    public enum PromotionTriggerByType
    {
        Intro,
        NavigationBtn,
        ChallengeCounter
    }
}
