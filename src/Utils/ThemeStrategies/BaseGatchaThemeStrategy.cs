/*
 * Sets materials on gatcha mesh renderers from IPlayerSkinAssets, and is shared by the lit and
 * unlit subclasses, which supply IsLit. Unlike BaseThemeStrategy, it writes to the renderer
 * itself, and for the gold box bottom lid it replaces only one slot of a multi-material renderer.
 */
using BoardKings.Player;
using BoardKings.Themes.Data;
using UnityEngine;

namespace BoardKings.Utils.ThemeStrategies
{
    public abstract class BaseGatchaThemeStrategy : IThemeStrategy< IPlayerSkinAssets > 
    {
        private const int GOLD_BOX_BUTTOM_LID_MATERIAL_INDEX = 0;

        protected abstract bool IsLit { get; }

        public bool IsNameValid(string nodeName)
        {
            return nodeName.StartsWith("alpha_avatars");
        }

        public void SetNodeRendererMaterial(Renderer renderer, string nodeName, IPlayerSkinAssets skinData)
        {
            // Without skin data, matcap_avatars nodes are left as they are and every other
            // renderer has its material cleared.
            if (skinData == null)
            {
                if (nodeName.StartsWith("matcap_avatars"))
                {
                    return;
                }

                renderer.sharedMaterial = null;
                return;
            }

            // With skin data, names that match neither prefix are left untouched.
            if (nodeName.StartsWith("alpha_avatars"))
            {
                renderer.sharedMaterial = skinData.PlayerSkinAlphaMap[AvatarType.AlphaDefault];
            }
            else if (nodeName.StartsWith("gold_box_bottom_lid"))
            {
                // Unity returns a copy of this array, so the slot is changed in the copy and the
                // array is assigned back; a renderer with no material slot is left alone.
                var materials = renderer.sharedMaterials;

                if (GOLD_BOX_BUTTOM_LID_MATERIAL_INDEX >= materials.Length)
                {
                    return;
                }

                materials[GOLD_BOX_BUTTOM_LID_MATERIAL_INDEX] = skinData.GoldBoxBottomLid;

                renderer.sharedMaterials = materials;
            }
        }

    }
}
