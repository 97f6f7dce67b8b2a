/*
 * Asset wrapper that stores one ThemeLayoutData, so a theme can be kept as an asset.
 */
using UnityEngine;

using BoardKings.Layouts.Theme;

namespace BoardKings.Scriptables {
    [CreateAssetMenu( menuName = "Scriptables/Theme Layout Data" )]
	public class ScriptableThemeLayoutData : ScriptableObject {
        public ThemeLayoutData themeLayoutData;
    }
}
