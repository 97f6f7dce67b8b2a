/*
 * Marks a bunny view as the mayor, the type that lookups match on.
 */
namespace BoardKings.DependencyBunnies
{
    public class MayorDependencyBunnyView : BaseDependencyBunnyView
    {
        public override DependencyBunnyType BunnyType => DependencyBunnyType.Mayor;
    }
}
