/*
 * Groups the layout tool references and the tile configuration types, and defines the TileType
 * helpers that the layout code branches on. Types maps a tile type to a building or district type
 * and classifies it. Regular and Empty count as regular, Transition as neither regular nor fixed,
 * and every other type as fixed; special and dependency types are subsets of fixed. DecoderOfTypes
 * recovers a glue type from a model name.
 */
using System.Collections.Generic;
using UnityEngine;

using BoardKings.Layouts.Tool;
using BoardKings.Path.Data;
using BoardKings.Building;

namespace BoardKings.Layouts.Tool {
    [System.Serializable]
	public class ToolLayoutConnections {

        public ToolTiles            Tiles;
        public ToolBuildings        Buildings;
        public ToolBoard            Board;
        public ToolGlue             Glue;
        public ToolMiniGame         MiniGameHolder;

        public ToolDistrictsCameras DistricstCameras;
    }

    [System.Serializable]
    public class DistrictsColorsTool {
        public Color Empty;
        public Color Police;
        public Color TownHall;
        public Color Piggy;
        public Color Train;
    }


    /// <summary>
    /// All the necessary type workers, enumerators are defined here
    /// </summary>
    public static class Types {

        /// <summary>
        /// Starts from Regular, so any type without a case, Regular itself included, maps to
        /// Regular. Train maps to Airport, Steal to CarrotKing, and both Empty and Transition to
        /// Empty.
        /// </summary>
        public static BuildingType ConvertTileTypeToBuilding( TileType tile ) {
            BuildingType type = BuildingType.Regular;

            switch ( tile ) {
                case TileType.Card:
                    type = BuildingType.Card;
                break;

                case TileType.Piggy:
                    type = BuildingType.PiggyBank;
                break;

                case TileType.Police:
                    type = BuildingType.Police;
                break;

                case TileType.Gatcha:
                    type = BuildingType.Gatcha;
                break;

                case TileType.Townhall:
                    type = BuildingType.TownHall;
                break;

                case TileType.Steal:
                    type = BuildingType.CarrotKing;
                break;

                case TileType.Train:
                    type = BuildingType.Airport;
                break;

                case TileType.Empty:
                case TileType.Transition:
                    type = BuildingType.Empty;
                break;

                default:
                break;
            }

            return type;
        }


        public static bool IsRegular( this TileType type ) {
            return type == TileType.Empty || type == TileType.Regular;
        }

        /// <summary>
        /// Example: Card is not Regular, Empty or Transition, so it is fixed. Transition is false
        /// here and also false in IsRegular.
        /// </summary>
        public static bool IsFixed( this TileType type ) {
            if (     type != TileType.Regular 
                  && type != TileType.Empty
                  && type != TileType.Transition
              ) {
                return true;
            }
            return false;
        }

        public static bool IsSpecial( this TileType type ) {
            return type == TileType.Gatcha || type == TileType.Card || type == TileType.Steal;
        }

        public static bool IsDependency( this TileType type) {
            return type == TileType.Townhall || type == TileType.Piggy || type == TileType.Police || type == TileType.Train;
        }

        /// <summary>
        /// Only the four dependency types map to a district; every other type, Empty included,
        /// gives DistrictType.Empty.
        /// </summary>
        public static DistrictType ConvertTileTypeToDistrict( TileType tile ) {
            DistrictType type = DistrictType.Empty;

            switch ( tile ) {
                case TileType.Piggy:
                    type = DistrictType.Piggy;
                break;

                case TileType.Police:
                    type = DistrictType.Police;
                break;

                case TileType.Townhall:
                    type = DistrictType.TownHall;
                break;

                case TileType.Train:
                    type = DistrictType.Train;
                break;

                default:
                break;
            }

            return type;
        }

    }

    public static class DecoderOfTypes {
        /// <summary>
        /// Walks the enum names in the order Enum.GetNames returns them (sorted by value). Returns
        /// the first name found as a case-sensitive substring of glueName, or Smal when none is
        /// found. The int cast only round-trips the parsed value.
        /// </summary>
        public static GlueItemType GlueNameToType( string glueName) {
            string [] names = System.Enum.GetNames( typeof(GlueItemType) );
            foreach (var name in names) {
                if ( glueName.Contains(name) ) {
                    return (GlueItemType)((int)System.Enum.Parse( typeof( GlueItemType) , name));
                }
            }

            return GlueItemType.Smal;
        }
    }


    /// <summary>
    /// Tile configuration data is set externaly and is used to setup the
    /// defaults of tile models being used
    /// </summary>
    [System.Serializable]
    public class TileConfigData {

        public TileConfigMaterials    Materials;
        public TileConfigTiles        Models;
        public TileConfigBreakVariations   BreakVariations;
        public TileConfigTextures     Textures;
        public TileConfigAtRiskData   AtRisk;
        public TileConfigExtras       Extras;
    }

    [System.Serializable]
    public class TileConfigAtRiskData {
        public GameObject AtRiskFab;
    }

    [System.Serializable]
    public class TileConfigExtras {
        public GameObject TextFabSteal;
        public GameObject TextFabGacha;
        public GameObject TextFabPassBy;
    }

    [System.Serializable]
    public class TileConfigMaterials {
        public Material Progress;
        public Material ProgressBroken;
        public Material Transition;
    }

    [System.Serializable]
    public class TileConfigBreakVariations {
        public List<Texture2D> Variations;
    }

    [System.Serializable]
    public class TileConfigTiles {
        /// <summary>
        /// SO_TileConfigData.RemoveNullShaips rebuilds this list without its null entries.
        /// </summary>
        public List<GameObject> Tiles;
    }

    //used for tile section
    [System.Serializable]
    public class TileConfigTextures { 
        public Texture2D Occupy;
        //a list with fixed textures being padded from last to first, like progress bar positions
        public List<Texture2D> Fixed;
    }
}
