/*
 * Police chief view whose only addition to the base view is reporting its type as PoliceChief.
 */
using UnityEngine;

namespace BoardKings.DependencyBunnies
{
    public class PoliceChiefDependencyBunnyView : BaseDependencyBunnyView
    {
        #region Properties

        public override DependencyBunnyType BunnyType => DependencyBunnyType.PoliceChief;

        #endregion
    }
}
