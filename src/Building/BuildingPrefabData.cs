namespace BoardKings.Building
{
    using BoardKings.Layouts.Definitions;

    /// <summary>
    /// Contains the information that we will need in order to construct a tiled building.
    /// </summary>
    public struct BuildingPrefabData
    {
        /// <summary>
        /// The building type of this building.
        /// </summary>
        public int BuildingId;

        /// <summary>
        /// The amount of tiles this building spans.
        /// </summary>
        public int TileCount;

        /// <summary>
        /// The level of this building.
        /// </summary>
        public int Level;

        /// <summary>
        /// Used for logging; lists all three fields.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[BuildingPrefabData: BuildingId={0}, TileCount={1}, Level={2}]", BuildingId, TileCount, Level);
        }
    }
}
