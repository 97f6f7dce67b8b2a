/*
 * Holds board building tables, world layer heights and avatar scales as a configurable, plus
 * static helpers that map building types to numeric ids. GetOneBasedBuildingId gives fixed ids for
 * the named building types and derives the rest from the skin variation. GetZeroBasedBuildingId
 * shifts that id down by one. GetDependencyType maps ids 1 to 4 back to their types. GetAvatarSize
 * reads AvatarScales.
 */
using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Game.EngageButton;
using BoardKings.Game.Layers;
using BoardKings.Player;
using MideRel.Configuration.Interfaces;
using MideRel.Logs;
using UnityEngine;
namespace BoardKings.Game.Configuration
{
    public class BoardKingsConfiguration : IConfigurable
    {
        private const string THEME_NOT_EXIST_ERROR_MSG_FORMAT = "Theme does not exist, given theme index {0}";

        public Dictionary<int, List<BuildingConfigurationData>> BuildingConfiguration { get; set; }
        public Dictionary<int, List<BuildingConfigurationData>> DependencyConfiguration { get; set; }
        public Dictionary<int, List<BuildingConfigurationData>> SpecialConfiguration { get; set; }
        public Dictionary<GameLayerType, float> WorldLayers { get; set; }
        public Dictionary<AvatarSizeType, Vector3> AvatarScales { get; set; }

        /// <summary>
        ///     Returns the id of a board building, considering the skin variation.
        ///     Use <see cref="GetZeroBasedBuildingId" /> for server comms methods.
        /// </summary>
        public static byte GetOneBasedBuildingId(BuildingType buildingType, byte skinVariation)
        {
            // Airport to PiggyBank take ids 1 to 4, while Gatcha, CarrotKing and Card reuse 1 to
            // 3, so ids overlap between the two groups. The skin variation is ignored for every
            // named type.
            switch (buildingType)
            {
                case BuildingType.Airport:
                    return 1;
                case BuildingType.TownHall:
                    return 2;
                case BuildingType.Police:
                    return 3;
                case BuildingType.PiggyBank:
                    return 4;
                case BuildingType.Gatcha:
                    return 1;
                case BuildingType.CarrotKing:
                    return 2;
                case BuildingType.Card:
                    return 3;
                default:
                    // For example, a skinVariation of 2 gives 3, and 255 wraps to 0 through the
                    // byte cast.
                    return (byte)(skinVariation + 1);
            }
        }

        public static byte GetZeroBasedBuildingId(BuildingType buildingType, byte skinVariation)
        {
            return (byte)(GetOneBasedBuildingId(buildingType, skinVariation) - 1);
        }

        public static BuildingType GetDependencyType(int buildingId)
        {
            // Only ids 1 to 4 map back, so 1 to 3 always resolve to Airport, TownHall and Police,
            // and any other id yields Empty.
            switch (buildingId)
            {
                case 1:
                    return BuildingType.Airport;
                case 2:
                    return BuildingType.TownHall;
                case 3:
                    return BuildingType.Police;
                case 4:
                    return BuildingType.PiggyBank;
                default:
                    return BuildingType.Empty;
            }
        }

        public Vector3 GetAvatarSize(AvatarSizeType avatarSize)
        {
            if (AvatarScales.TryGetValue(avatarSize, out var scale))
            {
                return scale;
            }

            // A missing size is not fatal: the error is logged and Vector3.one keeps the avatar at
            // its unscaled size.
            JalsaVio.Log($"Avatar size {avatarSize} could not be found in the scales dictionary !", LogLevelType.Error);
            return Vector3.one;
        }
    }
}
