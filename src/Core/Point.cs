using System;

namespace BoardKings.Core
{
    /// <summary>
    /// A whole-number size or position on a grid.
    /// </summary>
    [Serializable]
    public struct Point
    {
        public int X;
        public int Y;

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
