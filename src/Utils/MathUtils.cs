using System;

namespace BoardKings.Utils
{
    public static class MathUtils
    {
        /// <summary>
        /// The long as an int, clamped to the int range instead of overflowing.
        /// </summary>
        public static int SafeConvertToInt(long value)
        {
            if (value > int.MaxValue)
            {
                return int.MaxValue;
            }
            if (value < int.MinValue)
            {
                return int.MinValue;
            }
            return (int) value;
        }

        public static bool ApproximatelyEquals(this float a, float b, float tolerance)
        {
            return Math.Abs(a - b) <= tolerance;
        }
    }
}
