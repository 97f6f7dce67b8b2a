/*
 * Holds the currently loaded board and the view-side wrappers built from it: path tile wrappers,
 * building tile wrappers, and a map from each path tile to the building attached to it. Initialize
 * must run first, because every modulo index below uses the loaded board's tile count. After that,
 * InitializePathTiles and InitializeBuildingsTiles fill the caches, and InitializeDefinitions
 * attaches scene definitions and computes per-tile distances and forward directions. Progression
 * level, target level and capacities are read lazily from BoardData and cached. The Own* values
 * keep a snapshot of the board loaded with no BoardOwner, so they stay readable while another
 * player's board is loaded.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.Building;
using BoardKings.Board.Data;
using BoardKings.GameCamera.Data;
using BoardKings.Layouts.Definitions;
using BoardKings.Logs;
using BoardKings.Mingleboard.Data;
using BoardKings.Path.Data;
using BoardKings.Player;
using BoardKings.Themes.Signals;
using MideRel.Logs;
using strange.extensions.injector.api;
using UnityEngine;
using BoardKings.Board.Signals;

namespace BoardKings.Board {
    public class BoardModel : IBoardModel {
        /// <summary>
        /// Path tile wrappers keyed by tile index reduced modulo PathTileCount; PathTiles builds
        /// its sorted list from these values.
        /// </summary>
        private IDictionary<int, PathTileViewData> _pathTilesCache = new Dictionary<int, PathTileViewData>();
        /// <summary>
        /// Maps a path tile index (already reduced modulo PathTileCount) to the building tile
        /// attached to it; several tiles may map to the same building.
        /// </summary>
        private IDictionary<int, BuildingTileData> _buildingAttachmentsCache = new Dictionary<int, BuildingTileData>();

        private BoardData _boardData;
        /// <summary>
        /// Sorted copy of the _pathTilesCache values, treated as stale only when its count differs
        /// from the cache's count.
        /// </summary>
        private List<PathTileViewData> _pathTiles = new List<PathTileViewData>();

        /// <summary>
        /// Null means the next getter access reads the value from BoardData.
        /// </summary>
        private int? _progressionLevel;
        private int? _targetBuildingLevel;

        private int _skin = int.MaxValue;

        private int? _copCapacity;
        private int? _gemCapacity;

        /// <summary>
        /// Snapshots of the own board, written by ApplyOwnedBoard and refreshed by the Own* getters
        /// while the own board is loaded; -1 until then.
        /// </summary>
        private int _ownProgressionLevel = -1;
        private int _ownBoardLevel = -1;
        private int _ownBoardTileCount = -1;
        private string _ownLayoutId = string.Empty;

        public BoardModel() {
        }

        #region Properties
        [Inject]
        public IInjectionBinder InjectionBinder { get; private set; }

        [Inject]
        public IBKLoggingService BkLoggingService { get; private set; }
        
        [Inject]
        public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; private set; }
        
        [Inject]
        public ChangeAppearanceRequestSignal ChangeAppearanceRequestSignal { get; private set; }


        public IEnumerable<BuildingTileData> OccupiedBuildingTiles {
            // Enumerates BuildingTiles without a null check, so it needs building tiles to have
            // been set first.
            get => BuildingTiles.Where(building => building.BuildingData.OccupiedBy != null);
        }

        public List<BuildingData> UniqueBuildingsData {
            // Keeps one BuildingData per BuildingIdentifier, taking the first tile in list order;
            // returns null before BuildingTiles is set.
            get => BuildingTiles?.GroupBy(data => data.BuildingData.BuildingIdentifier)
                .Select(datas => datas.First().BuildingData).ToList();
        }

        public IList<BuildingTileData> BuildingTiles { get; private set; }

        public IList<PathTileViewData> PathTiles {
            get {
                // Because only counts are compared, replacing a wrapper at an existing index does
                // not rebuild this list. After Initialize both are empty, and the first read after
                // InitializePathTiles rebuilds it.
                if (_pathTiles == null || _pathTiles.Count != _pathTilesCache.Count) {
                    _pathTiles = _pathTilesCache.Values.ToList();
                    _pathTiles.Sort();
                }
                return _pathTiles;
            }
        }

        public int PathTileCount {
            // Counts tiles in BoardData, not in the cache; it needs Initialize to have run, and
            // zero tiles would make the modulo lookups throw DivideByZeroException.
            get => _boardData.Tiles.Count;
        }

        public bool IsOwnBoard => BoardOwner == null;

        public int OwnProgressionLevel {
            get {
                // While another player's board is loaded, returns the stored snapshot; otherwise
                // refreshes the snapshot from ProgressionLevel.
                if(!IsOwnBoard) {
                    return _ownProgressionLevel;
                }
                _ownProgressionLevel = ProgressionLevel;
                return _ownProgressionLevel;
            }
        }

        public int ProgressionLevel {
            get {
                if(_progressionLevel != null) {
                    return _progressionLevel.Value;
                }
                if(_progressionLevel == null && BoardData != null) {
                    // For a remote board the value is returned but the cache is reset to null, so
                    // it is re-read each time and never carries over to the own board.
                    var prog = _progressionLevel = BoardData.PLevel;
                    if(!IsOwnBoard) {
                        _progressionLevel = null;
                    }
                    return prog.Value;
                }
                return 0;
            }
        }

        public int TargetBuildingLevel {
            get {
                if(_targetBuildingLevel != null) {
                    return _targetBuildingLevel.Value;
                }
                // Unlike ProgressionLevel, this caches for remote boards too; ApplyOwnedBoard and
                // SetTargetBuildingLevel also write it.
                if(_targetBuildingLevel == null &&  BoardData != null) {
                    _targetBuildingLevel = BoardData.TargetLevel;
                    return _targetBuildingLevel.Value;
                }
                return 0;
            }
        }

        public int OwnBoardLevel {
            get {
                if(!IsOwnBoard) {
                    return _ownBoardLevel;
                }
                _ownBoardLevel = BoardLevel;
                return _ownBoardLevel;
            }
        }

        public int OwnOccupiedCount { get; private set; }

        public int BoardLevel {
            get => BoardData != null ? BoardData.Level : 0;
        }

        public MinglePlayer BoardOwner { get; set; }

        public IList<RemotePathTileData> CurrenMingleTileTypeDistribution { get; set; }

        public Vector3 BoardWorldPosition { get; set; }

        public string PublicBoardId {
            get => _boardData.PublicBoardId;
        }

        /// <summary>
        /// Falls back to a name built from the tile count, e.g. 20 tiles and no LayoutId give
        /// "20TilesSquare".
        /// </summary>
        public string LayoutId => _boardData.LayoutId ?? $"{_boardData.Tiles.Count}TilesSquare";

        public string OwnLayoutId => _ownLayoutId;

        /// <summary>
        /// Reads the police building level from whichever board is loaded now; 0 when none is
        /// loaded or it has no Police building.
        /// </summary>
        public int OwnBoardPoliceLevel => GetPoliceLevel(_boardData);

        public int OwnBoardTileCount => _ownBoardTileCount;

        public int CopCapacity {
            get {
                // Once read or set, the cached value persists across Initialize, which does not
                // clear it; the same holds for TownhallGemCapacity.
                if (_copCapacity != null) {
                    return _copCapacity.Value;
                }
                if (_copCapacity == null && BoardData != null) {
                    _copCapacity = BoardData.CopCapacity;
                    return _copCapacity.Value;
                }
                return 0;
            }
            set => _copCapacity = value;
        }

        public int TownhallGemCapacity {
            get {
                if (_gemCapacity != null) {
                    return _gemCapacity.Value;
                }
                if (_gemCapacity == null && BoardData != null) {
                    _gemCapacity = BoardData.TownHallGemsCapacity;
                    return _gemCapacity.Value;
                }
                return 0;
            }
            set => _gemCapacity = value;
        }

        public BoardData BoardData {
            get => _boardData;
        }

        public DefinitionLayout DefinitionLayout { get; private set; }

        public bool IsInitialized {
            get => _boardData != null;
        }

        public int Skin {
            get => _skin;
            set => _skin = value;
        }

        [PostConstruct]
        public void PostConstruct() {
            // Runs after injection, so the signals exist; the listener reads _boardData.Skin,
            // which needs a board to have been initialized before creation finishes.
            void OnBoardCreatedConstructed() {
                ChangeAppearanceRequestSignal.Dispatch(new ChangeAppearanceRequestData {
                    CurrentSkinId = _boardData.Skin
                });
            }
            BoardCreationFinishedSignal.AddListener(OnBoardCreatedConstructed);
        }
        #endregion

        #region Methods
        /// <summary>
        /// BoardOwner must already be set, since IsOwnBoard decides which branch runs.
        /// BuildingTiles is not cleared here and keeps the previous list until SetBuildingTiles.
        /// </summary>
        public void Initialize(BoardData boardData) {
            _boardData = boardData;
            _pathTiles.Clear();
            _pathTilesCache.Clear();
            _buildingAttachmentsCache.Clear();
            if(IsOwnBoard) {
                ApplyOwnedBoard(boardData);
            } else {
                _progressionLevel = null;
            }
        }

        /// <summary>
        /// Pairs each scene definition with the wrapper at the same position in the sorted
        /// PathTiles list, so there must be at least as many wrappers as definitions. Neighbours
        /// wrap around the loop: with 4 tiles, tile 0 uses tile 3 as previous and tile 1 as next,
        /// and tile 3 uses tile 2 and tile 0.
        /// </summary>
        public void InitializeDefinitions(DefinitionLayout boardDefinition) {
            DefinitionLayout = boardDefinition;

            DefinitionTile[] tilesInScene = boardDefinition.Tiles;
            IList<PathTileViewData> pathData = PathTiles;

            int beforeTileIndex = tilesInScene.Length - 1;
            int afterTileIndex = 1;

            for(int i = 0; i < tilesInScene.Length; i++) {
                pathData[i].TileDefinition = tilesInScene[i];

                // Worked example: an offset of (3, 4, 0) gives a height penalty of sqrt(4) = 2
                // plus a flattened distance of 3, so DistanceFromPreviousTile is 5.
                Vector3 distance = tilesInScene[i].transform.position - tilesInScene[beforeTileIndex].transform.position;
                // The more sqrt, the bigger the distance between the tiles, but sqrt also emphasize the difference close by
                float heightPenalty = Mathf.Sqrt(Mathf.Abs(distance.y));
                distance.y = 0;
                pathData[i].DistanceFromPreviousTile = distance.magnitude + heightPenalty;

                // ProjectOnPlane removes the component along the tile's up axis and does not
                // re-normalize, so Forward is shorter than 1 on tilted tiles.
                Vector3 forwardDir = (tilesInScene[afterTileIndex].transform.position - tilesInScene[i].transform.position).normalized;
                // Keep it planar
                pathData[i].Forward = Vector3.ProjectOnPlane(forwardDir, tilesInScene[i].transform.up);

                beforeTileIndex = (beforeTileIndex + 1) % tilesInScene.Length;
                afterTileIndex = (afterTileIndex + 1) % tilesInScene.Length;
            }

            // CASTLE SPECIFICS
            DefinitionBuilding[] buildings = boardDefinition.Buildings;
            IList<BuildingTileData> buildingsData = BuildingTiles;

            for(int i = 0; i < buildingsData.Count; i++) {
                // Building tiles beyond the number of definitions reuse the last one; e.g. 5
                // buildings and 3 definitions give tiles 3 and 4 definition 2.
                int index = Mathf.Clamp(i, 0, buildings.Length - 1);
                var definitionBuilding = buildings[index];
                buildingsData[i].BuildingDefinition = definitionBuilding;
            }
        }

        public bool SetProgressionLevel(int plevel) {
            // True when the level changes or none was cached: a cached 5 set to 5 gives false,
            // while null set to 5 gives true.
            var dirtySkin = plevel != _progressionLevel || !_progressionLevel.HasValue;
            _progressionLevel = plevel;
            return dirtySkin;
        }

        public void SetTargetBuildingLevel(int targetLevel) {
            _targetBuildingLevel = targetLevel;
        }

        /// <summary>
        /// Each wrapper's PathTileIndex equals its list position.
        /// </summary>
        public void InitializePathTiles(List<PathTileData> tiles) {
            for(int i = 0; i < tiles.Count; i++) {
                PathTileViewData pathTile = new PathTileViewData {
                    PathTileIndex = i,
                    PathTile = tiles[i]
                };
                SetPathTile(i, pathTile);
            }
        }

        public void SetPathTile(int tileIndex, PathTileViewData pathTile) {
            // Indices wrap: with 20 tiles, index 21 stores at key 1. In C# a negative index keeps
            // its sign, so -1 stays -1.
            _pathTilesCache[tileIndex % PathTileCount] = pathTile;
        }

        public PathTileViewData GetPathTile(int tileIndex) {
            // Throws KeyNotFoundException if no wrapper was stored at the reduced index.
            return _pathTilesCache[tileIndex % PathTileCount];
        }

        /// <summary>
        /// Builds one building tile per building, then maps every path tile index to its
        /// LinkedBuildingIndex; SetBuildingTiles turns those indices into wrappers.
        /// </summary>
        public void InitializeBuildingsTiles(List<BuildingData> buildings, List<PathTileData> tiles) {
            IList<BuildingTileData> buildingTiles = CreateBuildingTiles(buildings);
            IDictionary<int, int> attachmentmap = new Dictionary<int, int>();
            for(int i = 0, tilesLength = tiles.Count; i < tilesLength; i++) {
                PathTileData pathTileData = tiles[i];
                attachmentmap.Add(i, pathTileData.LinkedBuildingIndex);
            }
            SetBuildingTiles(buildingTiles, attachmentmap);
        }

        public void SetBuildingTiles(IList<BuildingTileData> buildings, IDictionary<int, int> attachmentMap) {
            _buildingAttachmentsCache.Clear();

            BuildingTiles = buildings;
            // Create it again from the newly created list
            foreach(var attachment in attachmentMap) {
                // Each map value indexes the new list, so an out-of-range LinkedBuildingIndex
                // throws; keys that collide after the modulo keep the later entry.
                _buildingAttachmentsCache[attachment.Key % PathTileCount] = buildings[attachment.Value];
            }
        }

        public BuildingData GetBuildingById(int buildingId) {
            // Indexes BoardData.Buildings directly, not BuildingTiles; out-of-range ids log an
            // error and return null.
            if(_boardData == null || _boardData.Buildings == null || _boardData.Buildings.Count <= buildingId || buildingId < 0) {
                BkLoggingService.Log("Buildings data could not be found or invalid building id was provided",
                    LogLevelType.Error);
                return null;
            } else {
                return _boardData.Buildings[buildingId];
            }
        }

        public BuildingTileData GetFirstBuildingByType(BuildingType building) {
            return BuildingTiles?.FirstOrDefault(data => data.BuildingData.Type == building);
        }

        public MoveCameraData GetTownHallCameraZoomData() {
            Vector3 position;
            Vector3 lookAt;

            // With a door anchor, the camera looks a quarter of the anchor's up vector above the
            // door and sits one unit along its forward plus another quarter up. Otherwise it uses
            // a fixed position and needs a TownHall building tile to exist.
            if(DefinitionLayout.Anchors != null && DefinitionLayout.Anchors.TownhallDoors != null) {
                Transform doorAnchor = DefinitionLayout.Anchors.TownhallDoors;

                Vector3 offset = doorAnchor.up / 4;
                lookAt = doorAnchor.position + offset;
                position = lookAt + doorAnchor.forward + offset;
            } else {
                BuildingTileData townhall = GetFirstBuildingByType(BuildingType.TownHall);
                position = new Vector3(0, 2, 0);
                lookAt = townhall.Position + (Vector3.forward);
            }

            var data = new MoveCameraData {
                WorldPosition = position,
                LookAt = lookAt,
                Duration = 3
            };
            return data;
        }

        public int GetAttachedBuildingId(int tileIndex) {
            // Returns 0 on invalid input, which is also the value for tiles linked to building 0.
            // _boardData itself is not null-checked.
            if(_boardData.Tiles == null || _boardData.Tiles.Count <= tileIndex || tileIndex < 0) {
                BkLoggingService.Log("Tiles data could not be found or invalid tile id was provided",
                    LogLevelType.Error);
                return 0;
            } else {
                return _boardData.Tiles[tileIndex].LinkedBuildingIndex;
            }
        }

        /// <summary>
        /// Return the next index in the ordered path tiles array
        /// </summary>
        public int NextPathTileIndex(int tileIndex) {
            return (tileIndex + 1) % PathTileCount;
        }

        /// <summary>
        /// Return the next path tile in the ordered path tiles array
        /// </summary>
        public PathTileViewData NextPathTile(int tileIndex) {
            return GetPathTile(NextPathTileIndex(tileIndex));
        }

        /// <summary>
        /// Return the building that is attached to the provided tile (<see name="tileIndex"/>)
        /// </summary>
        public BuildingTileData GetAttachedBuilding(int tileIndex) {
            // No modulo is applied here, so the index must already be in range; unknown indices
            // return null.
            _buildingAttachmentsCache.TryGetValue(tileIndex, out BuildingTileData buildingType);
            return buildingType;
        }

        /// <summary>
        /// Return the model that has the provided building index attached
        /// </summary>
        public PathTileViewData GetPathTileByBuildingId(int buildingIndex) {
            if(PathTiles == null) {
                return null;
            }
            // When no attachment matches, FirstOrDefault yields a default pair whose Key is 0, so
            // tile 0 is returned. A match is the first in the dictionary's enumeration order, and
            // its key is used as a position in the sorted list.
            return PathTiles[_buildingAttachmentsCache.FirstOrDefault((x) => x.Value.BuildingIndex == buildingIndex).Key];
        }

        /// <summary>
        /// Get the key (aka the tile index) for the entry matching the provided buildingindex
        /// </summary>
        public int GetTileIndexByBuildingId(int buildingIndex) {
            // Returns 0 both for no match and for a match on tile 0.
            return _buildingAttachmentsCache.FirstOrDefault((x) => x.Value.BuildingIndex == buildingIndex).Key;
        }

        /// <summary>
        /// Return a building tile with provided building data
        /// </summary>
        public BuildingTileData GetBuildingTileByBuilding(BuildingData buildingData) {
            return BuildingTiles?.FirstOrDefault(data => data.BuildingData == buildingData);
        }

        /// <summary>
        /// Return a building tile with provided building id
        /// </summary>
        public BuildingTileData GetBuildingTileByBuildingId(int buildingIndex) {
            return BuildingTiles?.FirstOrDefault(data => data.BuildingIndex == buildingIndex);
        }

        /// <summary>
        /// Returns all the tiles a building is attached to
        /// </summary>
        public PathTileViewData[] GetAllPathTilesByBuildingId(int buildingIndex) {
            // Collects every tile linked to the building, e.g. a building linked from tiles 4 and
            // 5 returns both wrappers.
            List<PathTileViewData> pathTileArray = new List<PathTileViewData>();
            foreach(var attachment in _buildingAttachmentsCache) {
                if(attachment.Value.BuildingIndex == buildingIndex) {
                    var path = PathTiles[attachment.Key];
                    pathTileArray.Add(path);
                }
            }
            return pathTileArray.ToArray();
        }

        public int GetHouseOrderPosition(int buildingIndex) {
            return BuildingUtils.GetHouseOrderPosition(BoardData, buildingIndex);
        }

        /// <summary>
        /// A null board leaves every snapshot unchanged. The tile count is taken from the loaded
        /// BoardData rather than from ownedBoard; they are the same when Initialize calls this.
        /// </summary>
        public void ApplyOwnedBoard(BoardData ownedBoard) {
            if(ownedBoard == null) {
                return;
            }
            _ownProgressionLevel = ownedBoard.PLevel;
            _targetBuildingLevel = ownedBoard.TargetLevel;
            _ownBoardLevel = ownedBoard.Level;
            _ownLayoutId = ownedBoard.LayoutId ?? $"{ownedBoard.Tiles.Count}TilesSquare";
            _ownBoardTileCount = BoardData.Tiles.Count;
            UpdateOccupiedCount(ownedBoard);
        }

        public void UpdateOccupiedCount(BoardData ownedBoard) {
            int occupied = 0;
            // Counts buildings with any OccupiedBy value, e.g. 2 occupied out of 8 sets 2.
            foreach(var building in ownedBoard.Buildings) {
                if(building.OccupiedBy != null) {
                    occupied++;
                }
            }
            OwnOccupiedCount = occupied;
        }
        
        public byte? GetLandmarkBuildingId(int landmarkId) {
            // Searches the loaded board; returns null if no building has this landmark id or if
            // that building has no building tile.
            var building = BoardData.Buildings.Find(b => b.LandmarkId.HasValue && b.LandmarkId.Value == landmarkId);

            if (building == null) {
                return null;
            }

            var buildingTile = GetBuildingTileByBuilding(building);

            if(buildingTile == null) {
                return null;
            }

            return buildingTile.BuildingIndex;
        }

        #endregion

        #region Private methods
        private int GetPoliceLevel(BoardData boardData) {
            if(boardData == null) {
                return 0;
            }
            // Uses the first Police building; 0 when there is none.
            BuildingData building = boardData.Buildings.FirstOrDefault(b => b.Type == BuildingType.Police);
            return building != null? building.Level : 0;
        }

        private IList<BuildingTileData> CreateBuildingTiles(List<BuildingData> buildings) {
            List<BuildingTileData> buildingTiles = new List<BuildingTileData>();

            for(int i = 0; i < buildings.Count; i++) {
                var buildingTile = new BuildingTileData {
                    BuildingIndex = (byte)i,
                    BuildingData = buildings[i]
                };
                buildingTiles.Add(buildingTile);
            }

            return buildingTiles;
        }
        #endregion
    }
}
