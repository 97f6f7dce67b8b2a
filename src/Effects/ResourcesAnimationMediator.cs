/*
 * Binds the generic resource animation mediator to ResourcesAnimationView, adding no behavior.
 */
namespace BoardKings.Effects
{
    public class ResourcesAnimationMediator : BasicResourcesAnimationMediator<ResourcesAnimationView>
    {
    }
}
