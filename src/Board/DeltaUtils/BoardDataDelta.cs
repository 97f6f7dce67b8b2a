/*
 * Compares two boards, A then B: board level, tile count and skin, then each tile and each
 * building at the same list position. Numeric deltas are B minus A, and a position present on only
 * one side gets the shared OnlyAExists or OnlyBExists marker. HasDelta and ToString then report
 * only positions with differences.
 */
using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Path.Data;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.Board.DeltaUtils
{
    public class BoardDataDelta : IDeltaComparer
    {
        /// <summary>
        /// b.Level minus a.Level; A at 3 and B at 5 give 2.
        /// </summary>
        public int LevelDelta;
        public int SizeDelta;
        public bool SkinMismatch;

        /// <summary>
        /// Keyed by list index, not by any id stored in the data.
        /// </summary>
        public Dictionary<int, BuildingDataDelta> BuildingDataDeltaByBuildingId;
        public Dictionary<int, PathTileDelta> PathTileDeltaByPathTileId;



        /// <summary>
        /// An empty delta has no entries and reports HasDelta false.
        /// </summary>
        public BoardDataDelta() {
            BuildingDataDeltaByBuildingId = new Dictionary<int, BuildingDataDelta>();
            PathTileDeltaByPathTileId = new Dictionary<int, PathTileDelta>();
        }

        public BoardDataDelta(Data.BoardData a, Data.BoardData b) : this() {
            LevelDelta = b.Level - a.Level;
            SizeDelta = b.Tiles.Count - a.Tiles.Count;
            SkinMismatch = a.Skin != b.Skin;
            
            // Covers every index of the longer list: with 17 tiles in A and 18 in B, index 17 gets
            // OnlyBExists and SizeDelta is 1.
            for (int i = 0; i < Mathf.Max(b.Tiles.Count, a.Tiles.Count); i++) {
                if (b.Tiles.Count <= i) {
                    PathTileDeltaByPathTileId[i] = PathTileDelta.OnlyAExists;
                } else if (a.Tiles.Count <= i) {
                    PathTileDeltaByPathTileId[i] = PathTileDelta.OnlyBExists;
                } else {
                    // LinkedBuildingIndexMatching is set true when the two tiles link to different
                    // buildings, and true counts as a difference.
                    PathTileDeltaByPathTileId[i] = new PathTileDelta {
                        LinkedBuildingIndexMatching = b.Tiles[i].LinkedBuildingIndex != a.Tiles[i].LinkedBuildingIndex,
                        HasCopDelta = DeltaHelper.GetBoolDelta(a.Tiles[i].HasCop, b.Tiles[i].HasCop)
                    };
                }
            }

            // Same index walk for buildings; indices past the shorter list get the shared markers.
            for (int i = 0; i < Mathf.Max(b.Buildings.Count, a.Buildings.Count); i++) {
                if (b.Buildings.Count <= i) {
                    BuildingDataDeltaByBuildingId[i] = BuildingDataDelta.OnlyAExists;
                } else if (a.Buildings.Count <= i) {
                    BuildingDataDeltaByBuildingId[i] = BuildingDataDelta.OnlyBExists;
                } else {
                    BuildingData aBuilding = a.Buildings[i];
                    BuildingData bBuilding = b.Buildings[i];

                    OccupyDelta occupyStatus;

                    // Occupancy is compared by PublicPlayerId; both unoccupied, or the same
                    // occupier id on both, gives None.
                    if (bBuilding.OccupiedBy == null && aBuilding.OccupiedBy != null) {
                        occupyStatus = OccupyDelta.AOccupiedBUnoccupied;
                    } else if (bBuilding.OccupiedBy != null && aBuilding.OccupiedBy == null) {
                        occupyStatus = OccupyDelta.BOccupiedAUnoccupied;
                    } else if (bBuilding.OccupiedBy != null 
                        && aBuilding.OccupiedBy != null 
                        && bBuilding.OccupiedBy.PublicPlayerId != aBuilding.OccupiedBy.PublicPlayerId) {
                        occupyStatus = OccupyDelta.OccupierIdMismatch;
                    } else {
                        occupyStatus = OccupyDelta.None;
                    }

                    BuildingDataDeltaByBuildingId[i] = new BuildingDataDelta {
                        LevelDelta = bBuilding.Level - aBuilding.Level,
                        SkinVariationDelta = bBuilding.SkinVariation - aBuilding.SkinVariation,
                        DamageDelta = DeltaHelper.GetBoolDelta(aBuilding.IsDamaged, bBuilding.IsDamaged),
                        OccupyStatusDelta = occupyStatus,
                    };
                }
            }
        }

        /// <summary>
        /// Lists only non-zero board fields and entries whose HasDelta is true; an identical pair
        /// prints just the header.
        /// </summary>
        public override string ToString() {
            string label = "BoardDelta:\n";
            if (LevelDelta != 0) label +=   "\tLevel mismatch: " + LevelDelta + "\n";
            if (SizeDelta != 0) label +=    "\tSize mismatch: " + SizeDelta + "\n";
            if (SkinMismatch) label +=      "\tSkin mismatch\n";

            foreach (KeyValuePair<int, PathTileDelta> kvp in PathTileDeltaByPathTileId) {
                if (kvp.Value.HasDelta) label += "\t " + kvp.Key + ": " + kvp.Value + "\n";
            }
            foreach (KeyValuePair<int, BuildingDataDelta> kvp in BuildingDataDeltaByBuildingId) {
                if (kvp.Value.HasDelta) label += "\t " + kvp.Key + ": " + kvp.Value + "\n";
            }

            return label;
        }

        /// <summary>
        /// Returns on the first difference found, checking board fields before tiles and buildings.
        /// </summary>
        public bool HasDelta {
            get {
                if (LevelDelta != 0) return true;
                if (SizeDelta != 0) return true;
                if (SkinMismatch) return true;

                foreach (PathTileDelta ptDelta in PathTileDeltaByPathTileId.Values) {
                    if (ptDelta.HasDelta) return true;
                }

                foreach (BuildingDataDelta bDataDelta in BuildingDataDeltaByBuildingId.Values) {
                    if (bDataDelta.HasDelta) return true;
                }

                return false;
            }
        }
    }
}
