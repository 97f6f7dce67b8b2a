/*
 * Serializable bundle record with public fields for id, asset bundle name and version;
 * ThemeBundleData copies its values from it.
 */
using System;

namespace BoardKings.Themes.ContentData
{
    [Serializable]
    public class ThemeRawBundleData
    {
        public int Id;
        public string AssetBundleName;
        public int Version;
    }
}
