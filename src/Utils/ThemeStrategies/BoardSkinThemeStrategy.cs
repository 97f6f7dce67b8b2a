/*
 * Maps board mesh node names to materials in an IBoardSkinData by prefix, through one shared
 * instance. With no data it clears every renderer except those whose names start with "fixed", the
 * prefix DependencyThemeStrategy maps.
 */
using BoardKings.Themes.Data;
using UnityEngine;

namespace BoardKings.Utils.ThemeStrategies
{
    public class BoardSkinThemeStrategy : BaseThemeStrategy< IBoardSkinData >
    {
        private static BoardSkinThemeStrategy _instnace = new BoardSkinThemeStrategy();

        public static BoardSkinThemeStrategy Instance { get { return _instnace; } }

        public override bool IsNameValid(string nodeName)
        {
            return nodeName.StartsWith("colormap_diffuse") ||
                   nodeName.StartsWith("colormap_unlit") ||
                   nodeName.StartsWith("colormap_2set") ||
                   nodeName.StartsWith("theme_alpha") ||
                   nodeName.StartsWith("unlit") ||
                   nodeName.StartsWith("matcap_glass");
        }

        protected override bool InternalTryGetPlayerMaterialByName(string nodeName, IBoardSkinData skinData , out Material resultMaterial)
        {
            resultMaterial = null;
            if (skinData == null)
            {
                // Returning false keeps fixed materials in place when the board skin is cleaned;
                // for example "fixed_map_01" keeps its material, while "unlit_floor" gets null.
                if (nodeName.StartsWith("fixed"))
                {
                    return false;
                }
                return true;
            }

            // The prefixes do not overlap under StartsWith, so the order of the checks does not
            // change the result.
            if (nodeName.StartsWith("colormap_diffuse"))
            {
                resultMaterial = skinData.ColorMapDiffuse;
                return true;
            }
            else if (nodeName.StartsWith("colormap_unlit"))
            {
                resultMaterial = skinData.ColorMapUnlit;
                return true;
            }
            else if (nodeName.StartsWith("colormap_2set"))
            {
                resultMaterial = skinData.ColorMap;
                return true;
            }
            else if (nodeName.StartsWith("theme_alpha"))
            {
                // theme_alpha nodes get the same Unlit material as unlit nodes.
                resultMaterial = skinData.Unlit;
                return true;
            }
            else if (nodeName.StartsWith("unlit"))
            { 
                resultMaterial = skinData.Unlit;
                return true;
            }
            else if (nodeName.StartsWith("matcap_glass"))
            {
                resultMaterial = skinData.MatcapGlass;
                return true;
            }
            // Unmatched names return false, which leaves the renderer untouched.
            return false;
        }
    }
}
