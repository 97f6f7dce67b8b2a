/*
 * Gives the spawn and display transforms for each dependency bunny type.
 */
using UnityEngine;

namespace BoardKings.DependencyBunnies
{
    public interface IDependencyBunnyLocationProvider
    {
        Transform GetSpawnLocation(DependencyBunnyType type);
        Transform GetDisplayLocation(DependencyBunnyType type);
    }
}
