/*
 * Serializable per-building settings: level count and grid cell count, both defaulting to zero.
 */
using System;

namespace BoardKings.Building
{
    [Serializable]
    public class BuildingConfigurationData
    {
        public int Levels { get; set; } = 0;
        public int GridCellCount { get; set; } = 0;
    }
}
