/*
 * Tracks theme asset availability after Initialize with theme data: per-theme readiness promises,
 * loaded bundles, source type, prioritized loading and a local fallback theme id.
 */
using BoardKings.Themes.ContentData;
using RSG;
using UnityEngine;

namespace BoardKings.Themes
{
    public interface IThemeAssetsProvider
    {
        void Initialize(ThemeData[] themeIds);

        bool IsThemeAvailable(int themeId);

        IPromise GetThemeReadyPromise(int themeId);

        AssetBundle GetBundleIfAvailable(int themeId);
        
        ThemeAssetsSourceType GetThemeSourceType(int themeId);

        IPromise PrioritizeThemes(params ThemeData[] themeIds);

        int GetLocalFallbackThemeId();
    }
}
