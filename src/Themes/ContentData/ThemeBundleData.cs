/*
 * Describes a theme asset bundle by id, name and version, built either empty or from a
 * ThemeRawBundleData.
 */
using System;

namespace BoardKings.Themes.ContentData
{
    [Serializable]
    public class ThemeBundleData
    {
        public ThemeBundleData()
        {
        }

        /// <summary>
        /// rawData must not be null, since each of its fields is read directly.
        /// </summary>
        public ThemeBundleData(ThemeRawBundleData rawData)
        {
            Id = rawData.Id;
            AssetBundleName = rawData.AssetBundleName;
            Version = rawData.Version;
        }

        public int Id { get; set; }
        public string AssetBundleName { get; set; }
        public int Version { get; set; }
    }
}
