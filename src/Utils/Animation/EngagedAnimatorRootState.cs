/*
 * Subclass of BasicAnimationState with no members; it only provides a distinct type.
 */
namespace BoardKings.Utils.Animation
{
    public class EngagedAnimatorRootState : BasicAnimationState
    {

    }
}
