/*
 * Contract for the state of the board on display: board data, layout definitions, path tiles,
 * building tiles, and lookups between tile indices and building ids. The Own-prefixed properties
 * are separate from their unprefixed counterparts, such as OwnBoardLevel and BoardLevel, or
 * OwnLayoutId and LayoutId. ApplyOwnedBoard and UpdateOccupiedCount take a BoardData of their own,
 * apart from the one passed to Initialize.
 */
using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.GameCamera.Data;
using BoardKings.Mingleboard.Data;
using BoardKings.Path.Data;
using UnityEngine;
using BoardKings.Layouts.Definitions;
using BoardKings.Player;

namespace BoardKings.Board
{
    public interface IBoardModel
    {
        bool IsInitialized { get; }
        
        BoardData BoardData { get; }
        DefinitionLayout DefinitionLayout { get; }
        IList<BuildingTileData> BuildingTiles { get; }
        IEnumerable<BuildingTileData> OccupiedBuildingTiles { get; }
        List<BuildingData> UniqueBuildingsData { get; }
        IList<PathTileViewData> PathTiles { get; }
        int PathTileCount { get; }
        bool IsOwnBoard { get; }
        int OwnProgressionLevel { get; }
        int ProgressionLevel { get; }
        int TargetBuildingLevel { get; }
        int OwnBoardLevel { get; }
        int OwnOccupiedCount { get; }
        int OwnBoardPoliceLevel { get; }
        int OwnBoardTileCount { get; }
        int BoardLevel { get; }
        string PublicBoardId { get; }
        string LayoutId { get; }
        string OwnLayoutId { get; }
        int CopCapacity { get; set; }
        int TownhallGemCapacity { get; set; }

        MinglePlayer BoardOwner { get; set; }
        Vector3 BoardWorldPosition { get; set; }
        IList<RemotePathTileData> CurrenMingleTileTypeDistribution { get; set; }
        int Skin { get; set; }

        void Initialize(BoardData boardData);

        void InitializeDefinitions(DefinitionLayout boardDefinition);
        /// <summary>
        /// Returns bool rather than void, so callers can check whether the level was set.
        /// </summary>
        bool SetProgressionLevel(int plevel);
        void SetTargetBuildingLevel(int targetLevel);
        void InitializePathTiles(List<PathTileData> tiles);
        void SetPathTile(int tileIndex, PathTileViewData pathTile);
        PathTileViewData GetPathTile(int tileIndex);
        void InitializeBuildingsTiles(List<BuildingData> buildings, List<PathTileData> tiles);
        /// <summary>
        /// The building tiles and the attachment map are set in one call, which keeps the two in
        /// step for lookups such as GetAttachedBuilding.
        /// </summary>
        void SetBuildingTiles(IList<BuildingTileData> buildings, IDictionary<int, int> attachmentMap);
        BuildingData GetBuildingById(int buildingId);
        BuildingTileData GetAttachedBuilding(int tileIndex);
        BuildingTileData GetFirstBuildingByType(BuildingType building);
        MoveCameraData GetTownHallCameraZoomData();
        int GetAttachedBuildingId(int tileIndex);
        /// <summary>
        /// Returns an index, while NextPathTile returns the tile view data for the same step.
        /// </summary>
        int NextPathTileIndex(int tileIndex);
        PathTileViewData NextPathTile(int tileIndex);
        PathTileViewData GetPathTileByBuildingId(int buildingIndex);
        int GetTileIndexByBuildingId(int buildingIndex);
        BuildingTileData GetBuildingTileByBuilding(BuildingData buildingData);
        BuildingTileData GetBuildingTileByBuildingId(int buildingIndex);
        PathTileViewData[] GetAllPathTilesByBuildingId(int buildingIndex);
        int GetHouseOrderPosition(int buildingIndex);
        void ApplyOwnedBoard(BoardData ownedBoard);
        void UpdateOccupiedCount(BoardData ownedBoard);
        /// <summary>
        /// Nullable byte: a landmark id can yield no building id, so check HasValue first.
        /// </summary>
        byte? GetLandmarkBuildingId(int landmarkId);
    }
}
