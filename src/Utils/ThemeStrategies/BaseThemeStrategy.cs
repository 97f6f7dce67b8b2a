/*
 * Template for name-based strategies: SetNodeRendererMaterial asks the subclass for a material and
 * writes it only on true, so false leaves the renderer alone and true with null clears it.
 */
using UnityEngine;

namespace BoardKings.Utils.ThemeStrategies
{
    public abstract class BaseThemeStrategy<T> : IThemeStrategy<T> where T : class
    {
        public abstract bool IsNameValid(string nodeName);

        public void SetNodeRendererMaterial(Renderer renderer, string nodeName, T skinData)
        {
            Material resultMaterial;
            if (InternalTryGetPlayerMaterialByName(nodeName, skinData, out resultMaterial))
            {
                renderer.sharedMaterial = resultMaterial;
            }
        }

        protected abstract bool InternalTryGetPlayerMaterialByName(string nodeName, T skinData, out Material resultMaterial);
    }
}
