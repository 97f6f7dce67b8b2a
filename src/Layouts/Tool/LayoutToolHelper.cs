/*
 * Editor-side helpers for the layout tool. HelperPathes reads folder names under the project's
 * Resources directory on disk and resolves a theme's folder through a ThemesConnections asset
 * loaded with Resources.Load. LayoutToolHelper maps board sizes to and from list indices, computes
 * placements on a circle or next to the last tile, and copies, finds or clears child transforms.
 * Skinner clones theme and config materials into new Material instances gathered in a
 * TileMaterialsSet. It also swaps a renderer's mesh according to tile type, using the "Color_Map"
 * child of a model picked by name from a caller-supplied list.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.IO;
using UnityEngine;
using BoardKings.Layouts;
using BoardKings.Layouts.Tool;

namespace BoardKings.Layouts.Tool
{
    /// <summary>
    /// Path constants plus lookups built on Application.dataPath, so the folder scans need the
    /// project's Assets folder to exist as real directories on disk.
    /// </summary>
    public class HelperPathes
    {
        public const string LayoutsFolder = "Assets/Resources/Layouts/";
        public const string ThemesPathResources = "/Resources/Themes";
        public const string RESOURCES = "Resources";
        public const string LAYOUTS = "Layouts";
        public const string Themes = "Themes";
        public const string Board = "Board";
        public const string Glue = "Glue";
        public const string Tiles = "Tiles";
        public const string Dice = "Dice";

        public const string SO_THEMES_CONNECTIONS_NAME = "ThemesConnections";
        public const string FOLDER_NAME_DICE_RECORDS = "DiceRecordings";
        public const string JSON_ASSET_NAME = "animation_data";
        public const string LAYOUT_CONFIG_NAME = "LayoutConfig";

        public const string EXPORT_LAYOUT_PREFAB_PATH = "Assets/MaxLayout/Prefabs/Export_Layout.prefab";

        /// <summary>
        /// Returns the immediate subfolder names of Assets/Resources/Themes in whatever order
        /// GetDirectories gives. DirectoryInfo.GetDirectories throws DirectoryNotFoundException if
        /// that folder is missing.
        /// </summary>
        public static List<string> GetThemesFoldersNames() {
            var directs = new DirectoryInfo(Application.dataPath + ThemesPathResources);
            var list = new List<string>();
            foreach (var item in directs.GetDirectories()) {
                list.Add(item.Name);
            }
            return list;
        }

        /// <summary>
        /// Absolute path ending in ".../Resources/Layouts" with no trailing slash, unlike the
        /// relative LayoutsFolder constant, which ends with one.
        /// </summary>
        public static string GetPathToLayoutsAbsolute() {
            return string.Format("{0}/{1}/{2}", Application.dataPath, RESOURCES, LAYOUTS);
        }

        /// <summary>
        /// Scans the same folder that GetPathToLayoutsAbsolute returns; each subfolder counts as
        /// one layout name.
        /// </summary>
        public static List<string> GetExistingLayoutNames() {
            var list = new List<string>();
            var directs = new DirectoryInfo(string.Format("{0}/{1}/{2}", Application.dataPath, RESOURCES, LAYOUTS));
            foreach (var item in directs.GetDirectories()) {
                list.Add(item.Name);
            }
            return list;
        }

        /// <summary>
        /// Takes the first Folders entry that contains themeName as a substring, so "Sea" would
        /// also match an earlier "DeepSea". With no match the result is "Themes//". Resources.Load
        /// returns null when the asset is absent, and the foreach then throws.
        /// </summary>
        public static string GetThemePath(string themeName) {
            var connections = Resources.Load<SO_ThemesConnector>(Themes + "/" + SO_THEMES_CONNECTIONS_NAME);
            var result = string.Empty;
            foreach (var item in connections.Folders) {
                if (item.Contains(themeName)) {
                    result = item;
                    break;
                }
            }
            return Themes + "/" + result +"/";
        }

        /// <summary>
        /// Same substring search as GetThemePath, but returns the bare folder entry, or an empty
        /// string when nothing matches.
        /// </summary>
        public static string GetThemeFolderName(string themeName) {
            var connections = Resources.Load<SO_ThemesConnector>(Themes + "/" + SO_THEMES_CONNECTIONS_NAME);
            var result = string.Empty;
            foreach (var item in connections.Folders) {
                if (item.Contains(themeName)) {
                    result = item;
                    break;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Component that only carries a reference to a tile; it has no behaviour of its own.
    /// </summary>
    public class HelperRedirectFocus : MonoBehaviour {
        public ToolDefinitionTile Tile;
    }

    public class LayoutToolHelper : MonoBehaviour {

        /// <summary>
        /// Returns correct size for GameBoard from index
        /// </summary>
        public static string[] BoardSizes = new string[] { "None", "16", "20", "24", "28", "32", "36" };
        /// <summary>
        /// Index 0 ("None") fails to parse, and TryParse leaves result at 0, so both returns give 0
        /// in that case; index 3 gives 24. An index outside 0..6 throws IndexOutOfRangeException.
        /// </summary>
        public static int BoardSizeIndexToSize(int index) {
            var result = 0;
            if (int.TryParse(BoardSizes[index], out result)) {
                return result;
            }
            return result;
        }

        /// <summary>
        /// Returns size index for GameBoard from selected size
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        public static int BoardSizeToSizeIndex(int size) {
            // Linear search on the string form of size: 28 matches "28" and returns 4. Any size
            // not in the list, such as 18 or 0, also returns 0, so 0 means both "None" and "not
            // found".
            var x = 0;
            foreach (var item in BoardSizes) {
                if (item == size.ToString()) {
                    return x;
                }
                x++;
            }
            return 0;
        }

        /// <summary>
        /// Return position at circular corner for object
        /// </summary>
        /// <param name="index">Object index</param>
        /// <param name="totalObjects">Object amount</param>
        /// <param name="center">Center of the circle</param>
        /// <param name="radius">Distance from the center</param>
        /// <returns>Correct position for object index at circle</returns>
        public static Vector3 GetCircularPosition(int index, int totalObjects, Vector3 center, float radius)
        {
            // Find angle for corector object
            var angleStep = 360.0f / totalObjects * index;

            // Find offset from center of the circle
            var offset = Quaternion.Euler(Vector3.up * angleStep) * Vector3.forward * radius;

            // Rotates world forward about the Y axis by 360/totalObjects*index degrees. For
            // example, totalObjects 4 and index 1 give 90°, which turns (0,0,1) into (1,0,0), so
            // the result is center + (radius,0,0). Indices past totalObjects wrap around the
            // circle. A totalObjects of 0 makes the float angle infinite or NaN instead of
            // throwing.
            return center + offset;
        }

        /// <summary>
        /// Find Vector3 position and Quaternion rotation at 4-edge explosion
        /// </summary>
        /// <param name="index">Object index in world</param>
        /// <param name="totalObjects">Total count of object in world</param>
        /// <param name="pos">Position vector</param>
        /// <param name="rot">Rotation quaternion</param>
        public static void GetRectangleTransform(int index, int totalObjects, out Vector3 pos, out Quaternion rot) {

            pos = Vector3.zero;
            rot = Quaternion.identity;
        } 

        /// <summary>
        /// Find Vector3 Position and Quaternion rotation of next tile with offset
        /// </summary>
        /// <param name="tiles">Tiles on gameboard</param>
        /// <param name="pos">Gameboard center position</param>
        /// <param name="rot">Gameboard center rotation</param>
        public static void GetContiguousTransformation(List<ToolDefinitionTile> tiles, out Vector3 pos, out Quaternion rot) {

            var resultPos = Vector3.zero;
            var resultRot = Quaternion.identity;

            // Example: a last tile at (0,0,5) facing +Z yields pos (0,0,4) and a rotation facing
            // -Z. A null list throws on Count.
            if (tiles.Count > 0) {
                // Get last tile transform data
                var lastTransform = tiles[tiles.Count - 1].transform;

                // One unit behind the last tile, facing back along it.
                resultPos = lastTransform.position - lastTransform.forward;
                resultRot = Quaternion.LookRotation(-lastTransform.forward);
            }

            // With an empty tile list the outputs are the board centre.
            pos = resultPos;
            rot = resultRot;
        }

        /// <summary>
        /// Copy position and rotation from one transform to another
        /// </summary>
        public static void CoppyTransformParams(Transform fromTransform, Transform toTransform) {
            // Copies only world position and rotation; scale and parent stay unchanged, and a null
            // on either side makes the call do nothing.
            if (fromTransform != null && toTransform != null) {
                toTransform.position = fromTransform.position;
                toTransform.rotation = fromTransform.rotation;
            }
        }

        /// <summary>
        /// Find transform in parent childs
        /// </summary>
        public static Transform FindInChilds(Transform parent, string name) {
            // GetComponentsInChildren includes parent itself and skips inactive objects by
            // default. So a matching parent name returns parent, and inactive children are never
            // found. The result is null when nothing matches.
            var all = parent.GetComponentsInChildren<Transform>();
            return all.FirstOrDefault(x => x.name == name);
        }

        /// <summary>
        /// Destroy all children GameObjects from parent 
        /// </summary>
        public static void ClearChilds(Transform parent) {
            // Children are gathered into an array first because DestroyImmediate removes each
            // child at once, which would shift childCount and indices during a direct loop.
            // DestroyImmediate is also the variant that works outside play mode.
            var list = new List<GameObject>();
            for (int i = 0; i < parent.childCount; i++) {
                list.Add(parent.GetChild(i).gameObject);
            }
            var array = list.ToArray();
            for (int i = 0; i < array.Length; i++) {
                GameObject.DestroyImmediate(array[i]);
            }
        }
    }
}

/// <summary>
/// Filled by Skinner.PrepareTileRegularMaterials. FixedMaterials and FixedMaterialsOccupied are
/// parallel arrays: entry i in both uses the config's fixed texture i.
/// </summary>
public class TileMaterialsSet {
    public Material Regular;
    public Material RegularBroken;
    public Material RegularOccupyed;
    public Material RegularBrokenOccupyed;
    public Material Transition;
    public Material[] FixedMaterials;
    public Material[] FixedMaterialsOccupied;
}

/// <summary>
/// The public constants are shader property names written onto materials; the private ones are
/// names given to the created regular materials.
/// </summary>
public class Skinner {

    public const string BREAK_TEX = "_BreakTex";
    public const string OCCUPY_TEX = "_OccupyTex";
    public const string HEIGHLIGHT_VAL = "_HighlightPow";
    public const string BOARD_MASK = "_Mask";
    public const string FIXED_MAP_ICONS = "_Colors";

    const string MAT_NAME_REGULAR = "Tile_Regular";
    const string MAT_NAME_REGULAR_BROKEN = "Tile_Broken";
    const string MAT_NAME_REGULAR_OCCUPYED = "Tile_Occupyed";
    const string MAT_NAME_REGULAR_BROKEN_OCCUPYED = "Tile_Occupyed_Broken";

    public static Material PrepareBoarMaterial(BoardKings.Layouts.Theme.ThemeBoardData themeData, Texture2D mask) {

        // Builds a new material with the theme's shader and copied properties, then sets the mask,
        // so the theme asset itself is left unchanged and every call yields a separate instance.
        var result = new Material(themeData.Mat.shader);
        result.CopyPropertiesFromMaterial(themeData.Mat);
        result.SetTexture(BOARD_MASK, mask);

        return result;
    }

    public static void SetHighlight(Renderer ren, float value) {
        // Renderer.material gives this renderer its own material copy, so the highlight changes
        // only this renderer.
        ren.material.SetFloat(HEIGHLIGHT_VAL, value);
    }

    public static TileMaterialsSet PrepareTileRegularMaterials(BoardKings.Layouts.Theme.ThemeTileData themeTileData, SO_TileConfigData ConfigData) {

        // Abstract to get
        Material transitionBase = new Material(ConfigData.Data.Materials.Transition.shader);
        // Copy of the config's transition material; no textures are changed on it afterwards.
        transitionBase.CopyPropertiesFromMaterial(ConfigData.Data.Materials.Transition);

        var bShader = themeTileData.RegularBase.shader;

        // Materials setup
        var mats = new TileMaterialsSet();

        // All four regular variants start from the theme's RegularBase shader; the names set below
        // tell them apart.
        var regular = new Material(bShader);
        var regularBroken = new Material(bShader);
        var regularOccupyed = new Material(bShader);
        var regularBrokenOccupyed = new Material(bShader);

        regular.name = MAT_NAME_REGULAR;
        regularBroken.name = MAT_NAME_REGULAR_BROKEN;
        regularOccupyed.name = MAT_NAME_REGULAR_OCCUPYED;
        regularBrokenOccupyed.name = MAT_NAME_REGULAR_BROKEN_OCCUPYED;

        // Regular
        regular.CopyPropertiesFromMaterial(themeTileData.RegularBase);

        // RegularBroken
        regularBroken.CopyPropertiesFromMaterial(regular);
        // Only the first break variation is used, so an empty Variations list throws here.
        regularBroken.SetTexture(BREAK_TEX, ConfigData.Data.BreakVariations.Variations[0]);

        // RegularOccupyed
        regularOccupyed.CopyPropertiesFromMaterial(regular);
        regularOccupyed.SetTexture(OCCUPY_TEX, ConfigData.Data.Textures.Occupy);


        // RegularBrokenOccupyed
        regularBrokenOccupyed.CopyPropertiesFromMaterial(regularBroken);
        regularBrokenOccupyed.SetTexture(OCCUPY_TEX, ConfigData.Data.Textures.Occupy);

        // Add
        mats.Regular = regular;
        mats.RegularBroken = regularBroken;
        mats.RegularOccupyed = regularOccupyed;
        mats.RegularBrokenOccupyed = regularBrokenOccupyed;
        mats.Transition = transitionBase;


        // Fixeds
        var texturesFixed = ConfigData.Data.Textures.Fixed;
        // One plain and one occupied material per fixed texture; zero textures give two empty
        // arrays.
        var materialsFixed = new Material[texturesFixed.Count];
        var materialsFixedOccupy = new Material[texturesFixed.Count];

        for (int i = 0; i < texturesFixed.Count; i++) {
            // Initial material
            var matFixed = new Material(themeTileData.Fixed.shader);
            matFixed.CopyPropertiesFromMaterial(themeTileData.Fixed);
            matFixed.SetTexture(FIXED_MAP_ICONS, texturesFixed[i]);

            materialsFixed[i] = matFixed;

            // Occupy
            var matFixedOccupy = new Material(themeTileData.Fixed.shader);
            matFixedOccupy.CopyPropertiesFromMaterial(themeTileData.Fixed);
            matFixedOccupy.SetTexture(FIXED_MAP_ICONS, texturesFixed[i]);
            matFixedOccupy.SetTexture(OCCUPY_TEX, ConfigData.Data.Textures.Occupy);

            materialsFixedOccupy[i] = matFixedOccupy;
        }

        mats.FixedMaterials = materialsFixed;
        mats.FixedMaterialsOccupied = materialsFixedOccupy;


        return mats;
    }

    public static Mesh GetTileMeshSource(string modelName, List<GameObject> tileModels) {

        // Exact name match on the model, then a search of all descendants, inactive ones included,
        // for "Color_Map". A missing model or child throws. The returned sharedMesh is the model's
        // own mesh, not a copy.
        var modelObject = tileModels.Find(x => x.name == modelName);
        var transforms = modelObject.GetComponentsInChildren<Transform>(true).ToList();
        var colorMap = transforms.Find(x => x.name == "Color_Map").gameObject;

        return colorMap.GetComponent<MeshFilter>().sharedMesh;
    }

    public static void SetUpMeshByType(Renderer rend, TileType type, bool flipUv, string modelName, List<GameObject> tileModels) {

        var meshFilter = rend.GetComponent<MeshFilter>();
        // The source mesh is looked up before the MeshFilter check, so a bad modelName throws even
        // on a renderer without a MeshFilter. The checks run regular, then fixed, then transition;
        // a type matching none of them leaves the mesh unchanged.
        var sourceMesh = GetTileMeshSource(modelName, tileModels);

        if (meshFilter != null) {
            // Regular
            if (Types.IsRegular(type)) {
                meshFilter.mesh = TilesMeshCtrl.SetRegularTile(sourceMesh, flipUv, rend.transform.position);

                return;
            }
            // Fixed
            if (Types.IsFixed(type)) {
                meshFilter.mesh = TilesMeshCtrl.SetFixedTile(sourceMesh, MeshHelper.TypeToAlpha(type), flipUv);
                return;
            }
            // Transition
            if (type == TileType.Transition) {
                // Unlike the other branches, the model's mesh is assigned without going through
                // TilesMeshCtrl.
                meshFilter.mesh = sourceMesh;
                return;
            }

        }

    }

    public static void ApplyTileTypeOpenSteal(Renderer rend, bool flipUv, string modelName, List<GameObject> tileModels) {

        // Same path as the fixed branch of SetUpMeshByType, but the alpha comes from
        // TypeToAlphaStealOpen instead of a tile type.
        var meshFilter = rend.GetComponent<MeshFilter>();
        var sourceMesh = GetTileMeshSource(modelName, tileModels);

        if (meshFilter != null) {
            meshFilter.mesh = TilesMeshCtrl.SetFixedTile(sourceMesh, MeshHelper.TypeToAlphaStealOpen(), flipUv);
            return;
        }
    }
}
