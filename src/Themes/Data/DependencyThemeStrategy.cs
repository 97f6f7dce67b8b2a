/*
 * Maps mesh node names that begin with one of five fixed_ prefixes to the matching material in a
 * FixedMaterialsData, used through one shared instance. SetNodeRendererMaterial, inherited from
 * BaseThemeStrategy, calls InternalTryGetPlayerMaterialByName and writes the material into the
 * renderer only when that returns true.
 */
using BoardKings.Utils.ThemeStrategies;
using UnityEngine;

namespace BoardKings.Themes.Data
{
    public class DependencyThemeStrategy : BaseThemeStrategy<FixedMaterialsData>
    {
        /// <summary>
        /// One stateless instance is shared by all callers and is created when the type is first
        /// used.
        /// </summary>
        private static readonly DependencyThemeStrategy _instance = new DependencyThemeStrategy();

        public static DependencyThemeStrategy Instance { get { return _instance; } }

        public override bool IsNameValid(string nodeName)
        {
            return nodeName.StartsWith("fixed_map") ||
                   nodeName.StartsWith("fixed_matcap_glass") ||
                   nodeName.StartsWith("fixed_matcap_gold") ||
                   nodeName.StartsWith("fixed_matcap_metal") ||
                   nodeName.StartsWith("fixed_transparent_glass");
        }

        protected override bool InternalTryGetPlayerMaterialByName(string nodeName, FixedMaterialsData skinData, out Material resultMaterial)
        {
            resultMaterial = null;
            // With no data, every node name returns true with a null material, so the caller
            // clears every renderer it visits, not just the fixed_ ones.
            if (skinData == null)
            {
                return true;
            }

            // The five prefixes do not overlap, so the order of these checks does not change the
            // result.
            if (nodeName.StartsWith("fixed_map"))
            {
                resultMaterial = skinData.FixedMap;
                return true;
            }
            else if (nodeName.StartsWith("fixed_matcap_glass"))
            {
                resultMaterial = skinData.FixedMatcapGlass;
                return true;
            }
            else if (nodeName.StartsWith("fixed_matcap_gold"))
            {
                resultMaterial = skinData.FixedMatcapGold;
                return true;
            }
            else if (nodeName.StartsWith("fixed_matcap_metal"))
            {
                resultMaterial = skinData.FixedMatcapMetal;
                return true;
            }
            else if (nodeName.StartsWith("fixed_transparent_glass"))
            {
                resultMaterial = skinData.FixedTransparentGlass;
                return true;
            }
            // A name that matches no prefix returns false, which leaves that renderer's material
            // as it was.
            return false;
        }
    }
}
