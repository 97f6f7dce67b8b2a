using UnityEngine;

namespace BoardKings.Utils.ThemeStrategies
{
    /// <summary>
    /// Decides which nodes of a model take the skin's materials, and which material each gets.
    /// </summary>
    public interface IThemeStrategy<T> where T : class
    {
        bool IsNameValid(string nodeName);

        void SetNodeRendererMaterial(Renderer renderer, string nodeName, T skinData);
    }
}
