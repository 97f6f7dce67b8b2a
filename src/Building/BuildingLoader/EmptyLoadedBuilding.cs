/*
 * Placeholder loaded building with no GameObject, a new default offset on each read and a no-op
 * cleanup; Default is a shared instance.
 */
using UnityEngine;

namespace BoardKings.Building.BuildingLoader
{
    public class EmptyLoadedBuilding : ILoadedBuilding
    {
        public static readonly EmptyLoadedBuilding Default = new EmptyLoadedBuilding();

        public GameObject GameObject => null;

        public BuildingOffsetData BuildingOffsetData => new BuildingOffsetData();

        public void CleanUp() {}
    }
}
