/*
 * Reasons a promotion failed; passed to SendPromotionFailEvent together with a text description.
 */
namespace BoardKings.Analytics
{
    public enum PromotionFailReasonType
    {
        General,
        TwitterBlock,
        TutorialBlock,
        FailedSetup,
        NoPromotionId,
        FailedLoading,
        DidNotFind
    }
}
