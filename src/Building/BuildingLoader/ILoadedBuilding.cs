/*
 * A loaded building instance with its GameObject, its offset data and a CleanUp call.
 */
using UnityEngine;

namespace BoardKings.Building.BuildingLoader
{
    public interface ILoadedBuilding
    {
        GameObject GameObject { get; }

        BuildingOffsetData BuildingOffsetData { get; }

        void CleanUp();
    }
}
