using System;

namespace BoardKings.Layouts.Tool
{
    /// <summary>
    /// Fixed tiles share an atlas: each type has a cell, and the cell index is written into the
    /// vertex alpha (index / 255) for the tile shader.
    /// </summary>
    public static class MeshHelper
    {
        private const float ALPHA_STEPS = 255f;

        public static int TypeToCellIndex(TileType type)
        {
            return (int) type;
        }

        public static float TypeToAlpha(TileType type)
        {
            return TypeToCellIndex(type) / ALPHA_STEPS;
        }

        /// <summary>
        /// The open steal tile has its own cell, after the cells of all the types.
        /// </summary>
        public static float TypeToAlphaStealOpen()
        {
            return Enum.GetValues(typeof(TileType)).Length / ALPHA_STEPS;
        }
    }
}
