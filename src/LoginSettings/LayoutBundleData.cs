/*
 * Serializable identifier and version of a layout bundle; it can be created empty or copied from
 * raw bundle data.
 */
using System;

namespace BoardKings.LoginSettings
{
    [Serializable]
    public class LayoutBundleData
    {
        public LayoutBundleData()
        {
        }

        /// <summary>
        /// Copies only Id and Version from the raw data.
        /// </summary>
        public LayoutBundleData(LayoutRawBundleData rawData)
        {
            Id      = rawData.Id;
            Version = rawData.Version;
        }

        public string Id { get; set; }

        public int Version { get; set; }
    }
}
