/*
 * Loads a theme's board, glue and tile assets from Resources and bundles them into a
 * ThemeLayoutData. ThemeLoadPathes builds the folder paths from a theme name, and LoadThemeData
 * reads each folder. GetGlueSubVariations filters the loaded glue prefabs by a glue type's name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using BoardKings.Layouts.Tool;

namespace BoardKings.Layouts.Theme {
    [ System.Serializable ]
    public class ThemeLayoutData {
        public ThemeBoardData Board;
        public ThemeTileData  Tile;
        public ThemeGlueData  Glue;
    }

    [ System.Serializable ]
    public class ThemeBoardData {
        public Material Mat;

        public ThemeBoardData( Material mat) {
            Mat = mat;
        }
    }

    [ System.Serializable ]
    public class ThemeTileData {
        
        //tyle colored base material 
        public Material RegularBase;
        public Material Fixed;
        
       
        public ThemeTileData( Material regularBaseMat, Material fixedMat   ) {
            RegularBase = regularBaseMat;
            
            Fixed            = fixedMat;
        }

    }


    [ System.Serializable ]
    public class ThemeGlueData {
        public GameObject [] Models;

        public ThemeGlueData(GameObject [] models ) {
            Models = models;
        }    
    }

    public class ThemeLoadPathes {
        //theme
        public string Theme;
        public string Board;
        public string Glue;
        public string Tiles;

        /// <summary>
        /// The sub-folder names are appended with no separator, so any separator must come from the
        /// string that GetThemePath returns.
        /// </summary>
        public ThemeLoadPathes(string themeName) {
           
            Theme       = HelperPathes.GetThemePath( themeName );
            Board       = Theme + "Board";
            Glue        = Theme + "Glue";
            Tiles       = Theme + "Tiles";
        }
    }

	public static class ThemeLoader {
     
		/// <summary>
		/// An empty board folder makes mboard[0] throw; if the folder holds several materials, only
		/// the first one returned is used.
		/// </summary>
		public static ThemeLayoutData LoadThemeData( ThemeLoadPathes paths ) {
           
            Material[] mboard            = Resources.LoadAll<Material>( paths.Board );
            Material boardMat            = mboard[0];
          
            ThemeLayoutData layoutData   = new ThemeLayoutData();
            
            ThemeBoardData boardData     = new ThemeBoardData( boardMat );
            layoutData.Board    = boardData;
            
            GameObject[] glueModels      = Resources.LoadAll<GameObject>( paths.Glue );
            ThemeGlueData glueData       = new ThemeGlueData( glueModels );
            layoutData.Glue = glueData;

            Material [] tilesMats        = Resources.LoadAll<Material>( paths.Tiles );

            // Each field takes the first tile material whose name contains the word. With no match
            // the field is null, and a name containing both words is used for both.
            Material regularBaseMat      = tilesMats.FirstOrDefault( x => x.name.Contains("Regular") );
            Material fixedMat            = tilesMats.FirstOrDefault( x => x.name.Contains("Fixed") );


            ThemeTileData tileData      = new ThemeTileData( regularBaseMat, fixedMat);
            layoutData.Tile   = tileData;
          
            return layoutData;        
        }
        
        /// <summary>
        /// Gets all SubVariations of the selected glue type
        /// </summary>
        /// <returns>List of game objects representing the glue models</returns>
        /// <param name="glueType">Glue type.</param>
        /// <param name="glueModels">Glue models.</param>
        public static GameObject[] GetGlueSubVariations( GlueItemType glueType,  GameObject[] glueModels ) {
            // The match is a case-sensitive substring test on the enum name, so a model matches
            // every glue type whose name appears anywhere in its own name. The order of glueModels
            // is kept.
            List<GameObject> subVariations = new List<GameObject>();
            foreach (var item in glueModels) {
                if ( item.name.Contains( glueType.ToString() ) ) {
                    subVariations.Add( item );
                }
            }

            return subVariations.ToArray();
        }
	}
}
