/*
 * Maps each scale to its divisor, text suffix and display colour through three parallel switches
 * over the same five scales. None and undefined values fall to neutral defaults: 1, an empty
 * suffix, or the caller's colour. Aliases share values with their base names, so they take the
 * same branches. FromHex turns the colour strings into opaque Unity colours.
 */
using UnityEngine;

namespace BoardKings.Utils
{
    /// <summary>
    /// Numeric scale, suffix and colour of each NumberDescriptionType (values from NumberUtils).
    /// </summary>
    public static class NumberDescriptionTypeExtensions
    {
        public static long DescribedNumericScale(this NumberDescriptionType type)
        {
            switch (type)
            {
                case NumberDescriptionType.Thousand: return NumberUtils.THOUSAND;
                case NumberDescriptionType.Million: return NumberUtils.MILLION;
                case NumberDescriptionType.Billion: return NumberUtils.BILLION;
                case NumberDescriptionType.Trillion: return NumberUtils.TRILLION;
                case NumberDescriptionType.QuadDrillion: return NumberUtils.QUADRILLION;
                // 1 is the neutral scale for None and any undefined value.
                default: return 1L;
            }
        }

        public static string Suffix(this NumberDescriptionType type)
        {
            switch (type)
            {
                case NumberDescriptionType.Thousand: return NumberUtils.THOUSAND_SUFFIX;
                case NumberDescriptionType.Million: return NumberUtils.MILLION_SUFFIX;
                case NumberDescriptionType.Billion: return NumberUtils.BILLION_SUFFIX;
                case NumberDescriptionType.Trillion: return NumberUtils.TRILLION_SUFFIX;
                case NumberDescriptionType.QuadDrillion: return NumberUtils.QUADRILLION_SUFFIX;
                // No suffix for None, so the number is shown bare.
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Numbers below a thousand keep the given colour.
        /// </summary>
        public static Color NumberColor(this NumberDescriptionType type, Color defaultColor = default(Color))
        {
            switch (type)
            {
                case NumberDescriptionType.Thousand: return FromHex(NumberUtils.THOUSAND_COLOR_HEX);
                case NumberDescriptionType.Million: return FromHex(NumberUtils.MILLION_COLOR_HEX);
                case NumberDescriptionType.Billion: return FromHex(NumberUtils.BILLION_COLOR_HEX);
                case NumberDescriptionType.Trillion: return FromHex(NumberUtils.TRILLION_COLOR_HEX);
                case NumberDescriptionType.QuadDrillion: return FromHex(NumberUtils.QUADRILLION_COLOR_HEX);
                default: return defaultColor;
            }
        }

        private static Color FromHex(string hex)
        {
            // TrimStart drops a leading '#', so "#RRGGBB" and "RRGGBB" parse alike as base 16.
            int rgb = System.Convert.ToInt32(hex.TrimStart('#'), 16);
            // Each byte is scaled to 0 to 1 and alpha is always 1; e.g. "FF8000" gives red 1,
            // green 128/255 ≈ 0.502 and blue 0.
            return new Color(((rgb >> 16) & 0xFF) / 255f, ((rgb >> 8) & 0xFF) / 255f, (rgb & 0xFF) / 255f, 1f);
        }
    }
}
