/*
 * Extends BoardExpansion with a board id, override buildings, an optional minimum building level
 * and a districts flag. The second constructor fills the base fields, truncating the tile count to
 * a byte. Is2x2BuildingTile treats the tile-to-building map as circular and reports whether either
 * neighbour maps to the same building as the given tile.
 */
using BoardKings.Building;
using BoardKings.LoginSettings;

namespace BoardKings.Board.Data {
    public class TempBoardExpansion : BoardExpansion {
        public string BoardId { get; set; }
        public BuildingType[] OverrideBuildings { get; set; }
        public byte? MinBuildingLevel { get; set; }
        public bool HasDistricts { get; set; }

        public TempBoardExpansion() {
        }

        public TempBoardExpansion(string boardId, int numberOfTiles, BuildingType[] addedBuildings, byte[] tileToBuildingMap) {
            BoardId = boardId;
            // Unchecked cast, so 300 tiles becomes 44.
            NumberOfTiles = (byte) numberOfTiles;
            AddedBuildings = addedBuildings;
            TileToBuildingMap = tileToBuildingMap;
        }

        /// <summary>
        /// With map [0,1,1,2], tile 1 gives true because tile 2 also maps to 1; tile 3 compares
        /// tile 0 (0) and tile 2 (1) and gives false.
        /// </summary>
        public bool Is2x2BuildingTile(int tileId) {
            var building = TileToBuildingMap[tileId];
            
            var next = (tileId + 1) % TileToBuildingMap.Length;
            if (TileToBuildingMap[next] == building) {
                return true;
            }
            
            // Adding Length keeps the index non-negative, so tile 0 wraps to the last tile.
            var previous = (TileToBuildingMap.Length + tileId - 1) % TileToBuildingMap.Length;
            if (TileToBuildingMap[previous] == building) {
                return true;
            }
            
            return false;
        }
    }
}
