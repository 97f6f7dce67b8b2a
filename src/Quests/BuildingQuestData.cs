/*
 * Data for one building quest marker: the upgrade, the tile the marker sits on, and optional
 * landmark settings.
 */
using BoardKings.Landmarks.Data;

namespace BoardKings.Quests
{
    using BoardKings.Building;
    using BoardKings.GameCamera;
    using UnityEngine;

    public class BuildingQuestData
    {
        /// <summary>
        /// Reads the tile's position, so BuildingTileData must be set before this is used.
        /// </summary>
        public Vector3 MarkerPosition
        {
            get
            {
                return BuildingTileData.Position;
            }
        }

        public BuildingUpgradeData UpgradeData;
        public BuildingTileData BuildingTileData;
        
        public LandmarkActionType? LandmarkActionType;
        public float LandmarkDelayBeforeOpen;
        public LandmarkData LandmarkData;
    }
}
