/*
 * Concrete view type that takes all token animation behavior unchanged from
 * BasicResourcesAnimationView.
 */
namespace BoardKings.Effects
{
    public class ResourcesAnimationView : BasicResourcesAnimationView
    {
    }
}
