/*
 * Helpers for classifying buildings and deriving strings, levels, orderings and bounds from them.
 * Most take a BuildingData or BuildingType and sort it by type (house, dependency, special) and by
 * level, damage or landmark state; the identifier, progression and emptiness checks build on those
 * type tests. GetHouseOrderPosition orders houses along the board path through
 * GetPathTileIndexByBuildingId. GetBuildingBounds merges the mesh bounds under a model root into
 * one box.
 */
using BoardKings.Board.Data;
using MideRel.Utils;
using System.Linq;
using UnityEngine;
using BoardKings.Path.Data;

namespace BoardKings.Building
{
    public static class BuildingUtils
    {
        #region Constants

        /// <summary>
        /// Filled with Level, SkinVariation and Type in that order, e.g. level 3, skin 1, Regular
        /// gives "3:1:Regular".
        /// </summary>
        private const string BUILDING_DATA_IDENTIFIER = "{0}:{1}:{2}"; //level:skin:type

        /// <summary>
        /// Leaves out the skin, so dependency and special buildings share one identifier per level
        /// and type.
        /// </summary>
        private const string NON_REGULAR_BUILDING_DATA_IDENTIFIER = "{0}:{1}"; //level:type

        private const string ANALYTICS_BUILDING_TYPE_LANDMARK = "Landmark";

        #endregion

        /// <summary>
        /// Gets the building type of a building, for analytics purposes.
        /// </summary>
        public static string GetBuildingTypeForAnalytics(this BuildingData buildingData)
        {
            // A landmark id takes precedence over the building's type, so a landmark of any type
            // reports as "Landmark".
            return buildingData.LandmarkId.HasValue
                ? ANALYTICS_BUILDING_TYPE_LANDMARK
                : buildingData.Type.ToString();
        }

        /// <summary>
        /// Gets a string identifier for the asset of the specified building
        /// </summary>
        public static string GetBuildingIdentifierFromBuildingData(BuildingData buildingData)
        {
            string retVal;
			// Dependency and special types get the shorter identifier with no skin, and every
			// other type includes SkinVariation.
			if (buildingData.Type.IsDependency() || buildingData.Type.IsSpecial())
			{ 
				retVal = string.Format(NON_REGULAR_BUILDING_DATA_IDENTIFIER, buildingData.Level, buildingData.Type);
			}
			else
            { 
				retVal = string.Format(BUILDING_DATA_IDENTIFIER, buildingData.Level, buildingData.SkinVariation, buildingData.Type);
			   
			}
			return retVal;
        }

        /// <summary>
        /// Is the building a "Regular" type of a building/house?
        /// </summary>
        public static bool IsHouse(this BuildingType buildingType)
        {
            return buildingType == BuildingType.Regular;
        }

        /// <summary>
        /// Is the building a dependency building e.g. Airport or Police
        /// </summary>
        public static bool IsDependency(this BuildingType buildingType)
        {
            return       buildingType == BuildingType.Airport
                      || buildingType == BuildingType.Police
                      || buildingType == BuildingType.TownHall 
                      || buildingType == BuildingType.PiggyBank;
        }

        /// <summary>
        /// Is the building a special building such as the carrot king or the gatcha shop?
        /// </summary>
        public static bool IsSpecial(this BuildingType buildingType)
        {
            return buildingType == BuildingType.Gatcha
                || buildingType == BuildingType.CarrotKing
                || buildingType == BuildingType.Card;
        }

        /// <summary>
        /// True for any special or dependency type, and for any non-Regular building still at level
        /// 0.
        /// </summary>
        public static bool IsSpecialProgressionBuilding(BuildingData buildingData)
        {
            bool isUnbuiltRegularBuilding = IsUnbuiltNonRegularBuildings(buildingData);
            return buildingData.Type.IsSpecial() || buildingData.Type.IsDependency() || isUnbuiltRegularBuilding;
        }


        /// <summary>
        /// Is the building a corner. Must be dependency building
        /// </summary>
        public static bool IsCorner(this BuildingType buildingType)
        {
            return buildingType.IsDependency();
        }

        /// <summary>
        /// Is the building a non-regular building that is not built yet?
        /// </summary>
        public static bool IsUnbuiltNonRegularBuildings(BuildingData buildingData)
        {
            // Regular buildings never count here, even at level 0.
            return ((buildingData.Type != BuildingType.Regular) && (buildingData.Level == 0));
        }

        public static bool IsBuiltTownHall(this BuildingData buildingData)
        {
            return buildingData.Type == BuildingType.TownHall && (buildingData.Level > 0);
        }

        /// <summary>
        /// Returns 0 for a missing board or building list. Otherwise sums (level - 1) over the
        /// dependency buildings, adds 1 back and clamps at 0. For levels 2, 1, 1 and 0 that is 1 +
        /// 0 + 0 - 1 = 0, plus 1 gives 1, and a board with no dependency buildings also gives 1.
        /// </summary>
        public static int GetTutorialProgressionLevel(BoardData boardData)
        {
            if (boardData == null || boardData.Buildings == null)
            {
                return 0;
            }

            var dependnetBuildings = boardData.Buildings.Where(bd => bd.Type.IsDependency());

            const int localAdjustment = 1;

            return Mathf.Max(dependnetBuildings.Sum(bd => bd.Level - localAdjustment) + localAdjustment, 0);
        }

        /// <summary>
        /// Is the building damaged?
        /// </summary>
        public static bool IsDamaged(BuildingData buildingData)
        {
            // Requires level above 0; a damaged building at level 0 counts as destroyed instead.
            return buildingData.IsDamaged && (buildingData.Level > 0);
        }

        /// <summary>
        /// Is the building destroyed?
        /// </summary>
        public static bool IsDestroyed(this BuildingData buildingData)
        {
            return buildingData.IsDamaged && (buildingData.Level == 0);
        }

        /// <summary>
        /// Is the building spot empty ground?
        /// </summary>
        public static bool IsEmptyGround(BuildingData buildingData)
        {
			// A destroyed spot is at level 0 but is not empty ground, so it is excluded first.
			if (IsDestroyed(buildingData))
			{
				return false;
			}
			
			if (buildingData.Level == 0)
			{
				// A level 0 spot holding a landmark is not empty ground either.
				if (buildingData.LandmarkId != null)
				{
					return false;
				}
			}
			
            return buildingData.Level == 0;
        }

        /// <summary>
        /// Ranks the building among Regular buildings ordered by the index of their linked path
        /// tile. A non-house building is absent from the list, so IndexOf returns -1.
        /// </summary>
        public static int GetHouseOrderPosition(BoardData boardData, int buildingIndex)
        {
            BuildingData buildingData = boardData.Buildings[buildingIndex];
            var list = boardData.Buildings
                                .Where( b => b.Type.IsHouse() )
                                .OrderBy( b => GetPathTileIndexByBuildingId(boardData, b) )
                                .ToList();
            return list.IndexOf(buildingData);
        }

        /// <summary>
        /// Scans tiles for the first one whose LinkedBuildingIndex equals the building's position
        /// in the Buildings list. A building with no linked tile returns 0 and sorts as if it sat
        /// on the first tile.
        /// </summary>
        private static int GetPathTileIndexByBuildingId(BoardData boardData, BuildingData buildingData)
        {
            int buildingId = boardData.Buildings.IndexOf(buildingData);
            for (int i = 0; i < boardData.Tiles.Count; i++)
            {
                if (boardData.Tiles[i].LinkedBuildingIndex == buildingId)
				{
					return i;
				}
            }
            return 0;
        }

        public static string GetBuildingResourcePath(string resourceFilename)
        {
            return PathUtil.Combine("Buildings", resourceFilename);
        }

        public static BuildingType GetBuildingType(this DistrictType districtType)
        {
            // Converts by numeric value through byte, so each DistrictType maps to the
            // BuildingType with the same number.
            return (BuildingType)(byte)districtType;
        }

        public static string GetBuildingEditorAssetsRoot(bool regular)
        {
            return PathUtil.Combine("Assets", "Editor", "Buildings", regular ? "Regular" : "Dependency");
        }

        public static Bounds GetBuildingBounds(this Transform modelRoot)
        {
            // Passing true includes mesh filters on inactive children.
            var meshFilters = modelRoot.GetComponentsInChildren<MeshFilter>(true);

            var buildingBounds = new Bounds();

            var first = true;

            foreach (var meshFilter in meshFilters)
            {
                var bounds = meshFilter.sharedMesh.bounds;

                var eulerAngles = meshFilter.transform.rotation.eulerAngles;
                // Keeps the x and z rotation but drops rotation about the y axis before rotating
                // the extents.
                var freezedRotation = Quaternion.Euler(eulerAngles.x, 0, eulerAngles.z);
                var size = freezedRotation * bounds.extents * 2;

                // The center moves into world space through the transform, but the size comes only
                // from the rotated extents, so the transform's scale is not applied to it.
                bounds = new Bounds(meshFilter.transform.TransformPoint(bounds.center), size);

                // The first mesh's bounds replace the default value, so the origin-centred
                // zero-size Bounds is never merged in; with no meshes the method returns that
                // default.
                if (first)
                {
                    first = false;
                    buildingBounds = bounds;
                }

                buildingBounds.Encapsulate(bounds);
            }

            return buildingBounds;
        }
    }
}
