/*
 * Picks avatar skin materials from an AvatarSkinAssets by node-name prefix, through one shared
 * instance. Alpha nodes get the alpha map, plain avatar nodes get the main map, and specialmat
 * nodes get the special map.
 */
using BoardKings.Player;
using BoardKings.Themes.Data;
using UnityEngine;

namespace BoardKings.Utils.ThemeStrategies
{
    public class AvatarThemeStrategy : BaseThemeStrategy< AvatarSkinAssets >
    {
        private static readonly AvatarThemeStrategy _instance = new AvatarThemeStrategy();

        public static AvatarThemeStrategy Instance { get { return _instance; } }

        public override bool IsNameValid(string nodeName)
        {
            return nodeName.StartsWith("alpha_avatars") ||
                   nodeName.StartsWith("avatars_map_alpha") ||
                   nodeName.StartsWith("avatar_map") ||
                   nodeName.StartsWith("avatars");
        }


        protected override bool InternalTryGetPlayerMaterialByName(string nodeName, AvatarSkinAssets skinData, out Material resultMaterial)
        {
            resultMaterial = null;
            // Null skin data clears the material of every renderer visited, whatever its name.
            if (skinData == null)
            {
                return true;
            }

            // The alpha test must stay first, because "avatars_map_alpha" also begins with
            // "avatars" and would otherwise get the non-alpha map.
            if (nodeName.StartsWith("alpha_avatars") || nodeName.StartsWith("avatars_map_alpha"))
            {
                resultMaterial = skinData.PlayerSkinAlphaMap;
                return true;
            }
            else if (nodeName.StartsWith("avatar_map") || nodeName.StartsWith("avatars"))
            {
                resultMaterial = skinData.PlayerSkinMap;
                return true;
            }
            else if (nodeName.StartsWith("specialmat"))
            {
                resultMaterial = skinData.PlayerSkinSpecialMap;
                return true;
            }

            // Unmatched names return false, which leaves the renderer untouched.
            return false;
        }
    }
}
