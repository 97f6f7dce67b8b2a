/*
 * Builds a board layout in an editing scene and exports it again. Load fills the
 * ToolLayoutConnections groups from a layout config, links tiles to buildings using optional
 * server arrays, and applies the stored theme, so SaveThemeData has to run first. PrepareToSave
 * instantiates the export prefab and copies tiles, buildings, glue, anchors and district cameras
 * into it as new child objects. ConvertForExportTileConnections flattens the same groups into
 * per-tile and per-building arrays for the server. Both export paths read the lists in their
 * stored order, and Load later indexes those arrays by tile and building ids.
 */
using System.Collections.Generic;
using UnityEngine;
using BoardKings.Building;
using BoardKings.Path.Data;
using BoardKings.Themes;
using BoardKings.Themes.Data;
using BoardKings.Layouts.Definitions;

namespace BoardKings.Layouts.Tool
{
    public class ToolLayout : MonoBehaviour
    {
        /// <summary>
        /// Theme source read by Load, SetTheme and CheckForTileMaterialsIsExist; assigned through
        /// SaveThemeData.
        /// </summary>
        public IBoardSkinData ThemeData;
        /// <summary>
        /// Prefab that PrepareToSave instantiates as the export root; replaced by SetExportPrefab.
        /// </summary>
        [SerializeField] GameObject _fabLayout;
        [SerializeField] GameObject _playerMoveFab;
        [SerializeField] int _popIndexSave;
        [SerializeField] int _themeIndex;
        [SerializeField] int _layoutStartThemeIndex;
        [SerializeField] int _outerGlueSizeIndex = 5;
        public int PopIndexLoad;
        public string _nameSave;
        /// <summary>
        /// Outer glue prefab handed to the glue group each time SetTheme runs.
        /// </summary>
        GameObject _outerGluePrefab;
        // Hold actual data to edit
        public ToolLayoutConnections Connections;
        // For working with theme colors
        public ThemeType Theme;
        // Hold data for back end
        public LayoutConnectionsData ConnectionsData = new LayoutConnectionsData();

        /// <summary>
        /// Empties every editable group; ConnectionsData is not touched, so its id and name stay
        /// from the last Load.
        /// </summary>
        public void Clear()
        {
            Connections.Tiles.Clear();
            Connections.Buildings.Clear();
            Connections.Board.Clear();
            Connections.Glue.Clear();
            Connections.DistricstCameras.Clear();
        }

        public void SetExportPrefab(GameObject exportPrefab)
        {
            _fabLayout = exportPrefab;
        }

        // Insert and convert back data to export data
        public DefinitionLayout PrepareToSave()
        {
            //Fill data from groups in connections
            Connections.Buildings.GetBuildings();
            // The converters below iterate the Connections lists, so these Get calls have to run
            // before them.
            Connections.Tiles.GetTiles();
            Connections.Glue.GetGlues();
            // Spawn and get refs for holders
            GameObject fab = Instantiate(_fabLayout, Vector3.zero, Quaternion.identity);
            // Each call spawns a new instance, and the converters create new child objects under
            // its holders, so every save produces a separate copy that the caller owns.
            DefinitionLayout exportLayout = fab.GetComponent<DefinitionLayout>();
            ExportLayoutConnections exportConnections = fab.GetComponent<ExportLayoutConnections>();
            // Convert data
            exportLayout.Tiles = ConvertForExportTiles(exportConnections.Tiles.transform);
            exportLayout.Buildings = ConvertForExportBuildings(exportConnections.Buildings);
            exportLayout.Glue = ConvertForExportGlue(exportConnections.Glue.transform);
            // Insert anchors
            LayoutToolHelper.CoppyTransformParams(Connections.Board.Anchors.TrainWarp, exportLayout.Anchors.TrainWarp);
            LayoutToolHelper.CoppyTransformParams(Connections.Board.Anchors.CardPile, exportLayout.Anchors.CardPile);
            LayoutToolHelper.CoppyTransformParams(Connections.Board.Anchors.DiceLand, exportLayout.Anchors.DiceLand);
            LayoutToolHelper.CoppyTransformParams(Connections.Board.Anchors.Mayor, exportLayout.Anchors.Mayor);
            LayoutToolHelper.CoppyTransformParams(Connections.Board.Anchors.TownhallDoors, exportLayout.Anchors.TownhallDoors);
            LayoutToolHelper.CoppyTransformParams(Connections.Board.Anchors.PoliceChief, exportLayout.Anchors.PoliceChief);
            LayoutToolHelper.CoppyTransformParams(Connections.Board.Anchors.PoliceDoors, exportLayout.Anchors.PoliceDoors);
            LayoutToolHelper.CoppyTransformParams(Connections.Board.Anchors.PiggybankBunny, exportLayout.Anchors.PiggybankBunny);
            LayoutToolHelper.CoppyTransformParams(Connections.Board.Anchors.PiggyBankDoors, exportLayout.Anchors.PiggyBankDoors);
            LayoutToolHelper.CoppyTransformParams(Connections.Board.Anchors.TrainConductor, exportLayout.Anchors.TrainConductor);
            LayoutToolHelper.CoppyTransformParams(Connections.Board.Anchors.TrainStationDoors, exportLayout.Anchors.TrainStationDoors);
            // A dedicated child at the prefab origin holds the converted camera objects, so they
            // move with the exported instance.
            GameObject districtsCameras = new GameObject("DISTRICTS_CAMERAS");
            districtsCameras.transform.parent = fab.transform;
            districtsCameras.transform.localPosition = Vector3.zero;
            exportLayout.Anchors.DistrictsCameras = ConvertForExportDistrictsCameras(Connections.DistricstCameras.Cameras, districtsCameras.transform);
            return exportLayout;
        }

        /// <summary>
        /// Produces one definition per district camera (Piggy, Police, TownHall, Train), each built
        /// by ConvertToCameraDefinition under the same holder.
        /// </summary>
        public DistrictsCamerasDefinitions ConvertForExportDistrictsCameras(DistrictsCameras cameras, Transform holder)
        {
            return new DistrictsCamerasDefinitions {
                Piggy = Connections.DistricstCameras.Cameras.ConvertToCameraDefinition(Connections.DistricstCameras.Cameras.Piggy, holder),
                Police = Connections.DistricstCameras.Cameras.ConvertToCameraDefinition(Connections.DistricstCameras.Cameras.Police, holder),
                TownHall = Connections.DistricstCameras.Cameras.ConvertToCameraDefinition(Connections.DistricstCameras.Cameras.TownHall, holder),
                Train = Connections.DistricstCameras.Cameras.ConvertToCameraDefinition(Connections.DistricstCameras.Cameras.Train, holder)
            };
        }

        // Convert data from tiles base to exportable
        public DefinitionTile[] ConvertForExportTiles(Transform parent)
        {
            // Each tool tile becomes a new GameObject carrying only a DefinitionTile, in
            // Connections.Tiles.Tiles order, which is also the order
            // ConvertForExportTileConnections uses for its per-tile arrays.
            List<DefinitionTile> definitions = new List<DefinitionTile>();
            foreach (ToolDefinitionTile tile in Connections.Tiles.Tiles)
            {
                GameObject go = new GameObject(tile.name);
                go.transform.position = tile.transform.position;
                go.transform.rotation = tile.transform.rotation;
                // Position and rotation are set in world space first; Unity's parent setter keeps
                // the world pose, so the copy lands where the tool tile sits whatever the holder's
                // transform is.
                go.transform.parent = parent;

                DefinitionTile tileFromRegular = go.AddComponent<DefinitionTile>();
                tileFromRegular.Id = tile.Id;
                tileFromRegular.Type = tile.Type;
                tileFromRegular.FlipUV = tile.FlipUV;
                tileFromRegular.FlipUVProgress = tile.FlipUVProgress;
                tileFromRegular.ModelName = tile.ModelName;
                // Direction comes from the controller body's Direction transform, not from the
                // tile root's rotation set above.
                tileFromRegular.Direction = tile.Controller.Body.Direction.rotation;
                tileFromRegular.ActiveProgress = tile.ActiveProgress;
                tileFromRegular.StepData = tile.StepData;
                definitions.Add(tileFromRegular);
            }
            return definitions.ToArray();
        }

        public DefinitionGlue[] ConvertForExportGlue(Transform parent)
        {
            // Same pattern as tiles, but only the model name is carried over besides the pose.
            List<DefinitionGlue> definitions = new List<DefinitionGlue>();
            foreach (ToolGlueItem tile in Connections.Glue.Glue)
            {
                GameObject go = new GameObject(tile.name);
                go.transform.position = tile.transform.position;
                go.transform.rotation = tile.transform.rotation;
                go.transform.parent = parent;

                DefinitionGlue glue = go.AddComponent<DefinitionGlue>();
                glue.ModelName = tile.ModelName;
                definitions.Add(glue);
            }
            return definitions.ToArray();
        }

        public DefinitionBuilding[] ConvertForExportBuildings(Transform parent)
        {
            List<DefinitionBuilding> definitions = new List<DefinitionBuilding>();
            foreach (ToolBuilding building in Connections.Buildings.Buildings)
            {
                GameObject go = new GameObject(building.name);
                go.transform.position = building.transform.position;
                go.transform.rotation = building.transform.rotation;
                go.transform.parent = parent;
                DefinitionBuilding exportBuilding;

                // Dependency types export as DefinitionDependency with its three part references;
                // because it is assigned to a DefinitionBuilding variable it derives from that
                // type, and Id is set below for either kind.
                if (Types.IsDependency(building.Type))
                {
                    DefinitionDependency dependency = go.AddComponent<DefinitionDependency>();
                    dependency.Part_1 = building.part_1;
                    dependency.Part_2 = building.part_2;
                    dependency.Part_3 = building.part_3;
                    exportBuilding = dependency;
                }
                else
                {
                    exportBuilding = go.AddComponent<DefinitionBuilding>();
                }

                exportBuilding.Id = building.Id;
                definitions.Add(exportBuilding);
            }
            return definitions.ToArray();
        }

        public LayoutDefinitionServer ConvertForExportTileConnections(DefinitionLayout layout)
        {
            LayoutDefinitionServer layoutDefinitionServer = new LayoutDefinitionServer();
            LayoutDefinitionServerData layoutDefinitionServerData = new LayoutDefinitionServerData();

            // TileToBuildingMap, TileToDistrictMap and BuildingsLevels get one entry per tile in
            // tile list order, while types, broken and occupy flags get one entry per building in
            // building list order. Load reads them back by tile.Id and building.Id, so list
            // positions have to equal those ids.
            List<int> TileToBuildingMap = new List<int>(); // 2(id) - store building id
            List<BuildingType> BuildingsTypes = new List<BuildingType>(); // Building 1 type
            List<int> BuildingsLevels = new List<int>(); // Building 1 level
            List<bool> BuildingsBroken = new List<bool>();
            List<bool> BuildingsOccupy = new List<bool>();
            // The district carries over between iterations. It starts Empty and changes only at a
            // tile that has a building and a dependency type. For example, if tile 0 is such a
            // tile converting to district D, tiles 1 and 2 without one of their own also map to D,
            // while tiles before any such tile map to Empty.
            DistrictType districts = DistrictType.Empty;
            List<DistrictType> TileToDistrictMap = new List<DistrictType>();

            foreach (ToolDefinitionTile tile in Connections.Tiles.Tiles)
            {
                // Tiles without a building add a placeholder entry (-1 building), so per-tile
                // arrays stay lined up with tile ids.
                if (tile.Building != null)
                {
                    if(Types.IsDependency(tile.Type))
                    {
                        districts = Types.ConvertTileTypeToDistrict(tile.Type);
                        
                    }
                    TileToDistrictMap.Add(districts);
                    TileToBuildingMap.Add(tile.Building.Id);
                    BuildingsLevels.Add(tile.Building.LevelStart);
                }
                else
                {
                    Debug.Log("NO BUILDING!!!!!");
                    TileToDistrictMap.Add(districts);
                    // -1 marks a tile without a building, which Load skips because it only links
                    // entries above -1; the level 0 keeps BuildingsLevels the same length as the
                    // tile list.
                    TileToBuildingMap.Add(-1);
                    BuildingsLevels.Add(0);
                }
            }

            foreach (ToolBuilding building in Connections.Buildings.Buildings)
            {
                BuildingsTypes.Add(Types.ConvertTileTypeToBuilding(building.Type));
                BuildingsBroken.Add(building.isBroken);
                BuildingsOccupy.Add(building.isOccupyed);
            }

            layoutDefinitionServerData.TileToBuildingMap = TileToBuildingMap.ToArray();
            layoutDefinitionServerData.BuildingsTypes = BuildingsTypes.ToArray();
            layoutDefinitionServerData.TileToDistrictMap = TileToDistrictMap.ToArray();
            layoutDefinitionServerData.BuildingsLevels = BuildingsLevels.ToArray();
            layoutDefinitionServerData.BuildingsBroken = BuildingsBroken.ToArray();
            layoutDefinitionServerData.BuildingsOccupy = BuildingsOccupy.ToArray();
            layoutDefinitionServer.Data = layoutDefinitionServerData;
            // ConnectionsData.Id is the config id copied in by Load.
            layoutDefinitionServer.id = ConnectionsData.Id;
            return layoutDefinitionServer;
        }
        
        public void Load(SO_LayoutConnections config, LayoutDefinitionServer serverData)
        {
            DefinitionLayout layout = config.Layout;
            // Init
            ConnectionsData.Id = config.Id;
            ConnectionsData.Name = config.Name;
            ConnectionsData.Version = config.Version;
            ConnectionsData.MayorChat = config.MayorChat;
            ConnectionsData.MayorPortrait = config.MayorPortrait;
            ConnectionsData.MayorBunny = config.MayorBunny;

            // Each group builds its objects from the config layout; the tile group also needs
            // ThemeData, which SaveThemeData must have set.
            Connections.DistricstCameras.InitLoadedDistrictsCameras(layout.Anchors.DistrictsCameras);
            Connections.Tiles.Init(layout.Tiles, ThemeData.ThemeLayoutData.Tile);
            Connections.Buildings.Init(layout.Buildings);
            Connections.Board.Init(config);
            Connections.Glue.Init(layout.Glue);
            // Only the first supported game is loaded, and only when a mini game holder is
            // assigned.
            if (config != null && config.SupportedLayoutGames != null && config.SupportedLayoutGames.Count > 0 && Connections.MiniGameHolder != null)
            {
                Connections.MiniGameHolder.Init(config.SupportedLayoutGames[0]);
            }

            // SetTheme runs after the groups are built so it styles the newly created objects.
            SetTheme();

            // Link data between each other
            if (serverData != null)
            {
                // From tile to building
                foreach (ToolDefinitionTile tile in Connections.Tiles.Tiles)
                {
                    // If we connect any building
                    if (serverData.Data.TileToBuildingMap.Length > tile.Id && serverData.Data.TileToBuildingMap[tile.Id] > -1)
                    {
                        // Find returns the first building with that id. The length check skips
                        // tiles whose id lies past the end of the map.
                        tile.Building = Connections.Buildings.Buildings.Find(x => x.Id == serverData.Data.TileToBuildingMap[tile.Id]);
                        // Set building level
                        if (serverData.Data.BuildingsLevels != null)
                        {
                            // Levels are indexed by tile id, matching the per-tile export, and
                            // both the start and visual test levels get the same value.
                            tile.Building.LevelStart = serverData.Data.BuildingsLevels[tile.Id];
                            tile.Building.LevelVisualTests = serverData.Data.BuildingsLevels[tile.Id];
                        }
                        // A building shared by several tiles collects each of them, and its Type
                        // and name end up from the last such tile; building Id 3 is named
                        // "3_Building_" followed by that type.
                        tile.Building.connectedTiles.Add(tile);
                        tile.Building.Type = tile.Type;
                        tile.Building.name = tile.Building.Id + "_Building_" + tile.Building.Type;
                    }
                }
            }

            // Broken and occupied flags are indexed by building.Id, so each id must be a valid
            // position in those arrays. Without server data the loop changes nothing.
            foreach (ToolBuilding building in Connections.Buildings.Buildings)
            {
                if(serverData != null && serverData.Data.BuildingsBroken != null)
                {
                    building.SetBrokenState(serverData.Data.BuildingsBroken[building.Id], this);
                }
                if(serverData != null && serverData.Data.BuildingsOccupy != null)
                {
                    building.SetOccupyState(serverData.Data.BuildingsOccupy[building.Id], this);
                }
            }
        }
        
        /// <summary>
        /// Must run before Load and SetTheme, which both read ThemeData and the outer glue prefab.
        /// </summary>
        public void SaveThemeData(IBoardSkinData boardThemeData, GameObject outerGlue)
        {
            ThemeData = boardThemeData;
            _outerGluePrefab = outerGlue;
        }

        /// <summary>
        /// Reapplies the stored theme to board, glue, tiles and buildings, in that order, then
        /// updates the shadow color.
        /// </summary>
        public void SetTheme()
        {
            Connections.Board.SetTheme(ThemeData.ThemeLayoutData.Board);
            Connections.Glue.SetTheme(ThemeData.ThemeLayoutData.Glue, _outerGluePrefab);
            Connections.Tiles.SetTheme(ThemeData.ThemeLayoutData.Tile);
            if (ThemeData != null)
            {
                Connections.Buildings.SetTheme(ThemeData);
            }

            // Update shadow color

            ShadowSystemView_Editor shadow = FindObjectOfType<ShadowSystemView_Editor>();
            // FindObjectOfType yields a single instance, so only that one is recolored; nothing
            // happens when none exists or the theme has no shadow color.
            if (shadow != null && ThemeData.ShadowColor != null)
            {
                shadow.SetColor(ThemeData.ShadowColor.Color);
            }
        }

        /// <summary>
        /// Rebuilds the tile controller from the stored theme only when the regular tile material
        /// is missing; existing materials are left alone.
        /// </summary>
        public void CheckForTileMaterialsIsExist()
        {
            if (Connections.Tiles.Materials.Regular == null)
            {
                // Try to init once more in case its died
                Connections.Tiles.InitController(ThemeData.ThemeLayoutData.Tile);
            }
        }
    }
}
