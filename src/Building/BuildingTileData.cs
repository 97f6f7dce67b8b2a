using BoardKings.Layouts.Definitions;

namespace BoardKings.Building
{
    using UnityEngine;

    /// <summary>
    /// A data construct based on data containted in the tile that represents the first 
    /// tile in this building.
    /// </summary>
    public class BuildingTileData
    {
        /// <summary>
        /// The index of this building on the board. This is used as a building id on the server
        /// </summary>
        public byte BuildingIndex;
        
        /// <summary>
        /// The current level and other data about the building.
        /// </summary>
        public BuildingData BuildingData;

        /// <summary>
        /// The tile / building definition containing the tile using which we want to construct a building.
        /// </summary>
        public DefinitionBuilding BuildingDefinition { get; set; }
        
        /// <summary>
        /// Needs BuildingDefinition set; the position follows the definition's transform live.
        /// </summary>
        public Vector3 Position
        {
            get { return BuildingDefinition.transform.position; }
        }
    }
}
