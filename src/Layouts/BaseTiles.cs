/*
 * Chooses the body and progress materials for a board tile from its type, broken state and
 * occupied state. PrepareThemedMaterials fills Materials from a theme and ConfigData. The lookup
 * methods start from the default pair (regular body, config progress) and override it case by
 * case, so Materials and ConfigData must both be set before any lookup.
 */
using UnityEngine;

using BoardKings.Layouts.Theme;
using BoardKings.Layouts.Tool;
using BoardKings.Layouts.InGame;


namespace BoardKings.Layouts {
    /// <summary>
    /// A value type: GetMaterial edits its own local copy and returns it.
    /// </summary>
    public struct TileMaterials {
        public Material Body;
        public Material Progress;

        public TileMaterials( Material body, Material progress ) {
            Body = body;
            Progress = progress;
        }
    }

	public class BaseTiles : MonoBehaviour {
        public SO_TileConfigData         ConfigData;
        public TileMaterialsSet          Materials;
           
        //all theme data that is needed for tile materials and shaders
        public void PrepareThemedMaterials( ThemeTileData themeData) {
            Materials = Skinner.PrepareTileRegularMaterials( themeData, ConfigData );      
        }

        //used for signle tile initalisation
        public TileMaterials GetDefaultTileMaterials() {
            return new TileMaterials( Materials.Regular, ConfigData.Data.Materials.Progress );
        }

        //used to set materials item types
        public TileMaterials GetMaterialByState( TileContext tile ) {
            return GetMaterial( tile.BrokenState, tile.OccupyState, tile.CurrentTileType ); 
        }
        
        public TileMaterials GetMaterialByState( ToolDefinitionTile tile) {
            return GetMaterial(tile.BrokenState, tile.OccupyState, tile.Type);    
        }

        /// <summary>
        /// Regular and Empty tiles get a broken and/or occupied variant; the enum's zero value
        /// means not broken or not occupied, and the default pair stays when neither flag is set.
        /// Transition tiles are neither regular nor fixed, so only the last check changes them and
        /// their progress stays the default.
        /// </summary>
        private TileMaterials GetMaterial( TileBrokenStateType broken,  TileOccupyStateType occupy,  TileType type) {
            TileMaterials tileMaterials = GetDefaultTileMaterials();  

            if ( type.IsRegular() ) {
                if ( (broken == TileBrokenStateType.Broken) && (occupy == 0) ){
                    tileMaterials.Body       = Materials.RegularBroken;
                    tileMaterials.Progress   = ConfigData.Data.Materials.ProgressBroken;
                }
                if ( broken == 0  && occupy == TileOccupyStateType.Occupied) {
                    tileMaterials.Body       = Materials.RegularOccupyed;
                }
                if (broken == TileBrokenStateType.Broken && occupy == TileOccupyStateType.Occupied) {
                    tileMaterials.Body       = Materials.RegularBrokenOccupyed;
                    tileMaterials.Progress   = ConfigData.Data.Materials.ProgressBroken;
                }

                if (broken == TileBrokenStateType.Broken && occupy == TileOccupyStateType.Occupied) {
                    tileMaterials.Body       = Materials.RegularBrokenOccupyed;
                    tileMaterials.Progress   = ConfigData.Data.Materials.ProgressBroken;
                }
            }

            if ( type.IsFixed() ) {
                int cellIndex    = MeshHelper.TypeToCellIndex( type );
                // Each fixed material covers fifteen cell indices, and exact multiples of 15
                // belong to the lower material. Example: 14 gives 0; 15 gives 1, then 0; 16 gives
                // 1; 30 gives 2, then 1.
                int materialIndex = Mathf.FloorToInt( cellIndex / 15f );
                
                //actual progress bar atlas origin
                if ( cellIndex != 0  &&  cellIndex % 15 == 0 ) {
                    materialIndex  -= 1;
                }

                Material fixedMat = Materials.FixedMaterials[ materialIndex ];

                tileMaterials.Body       = fixedMat;

                // Uses the same index in the occupied list, so both lists need at least
                // materialIndex + 1 entries.
                if ( occupy == TileOccupyStateType.Occupied ) {
                    tileMaterials.Body       = Materials.FixedMaterialsOccupied[ materialIndex ];
                }

            }

            if (type == TileType.Transition) {
                tileMaterials.Body = Materials.Transition; 
            }

            return tileMaterials;
        }
    }
}
