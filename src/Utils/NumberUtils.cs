/*
 * Shared numeric scale constants (thresholds, display names, suffixes and color hex strings), plus
 * extensions that sort a long into a magnitude bucket and parse strings into nullable numbers with
 * a fallback.
 */
using MideRel.Extensions;

namespace BoardKings.Utils
{
    public static class NumberUtils
    {
        /// <summary>
        /// Ten to the fifteenth, built by multiplying two long literals at compile time.
        /// </summary>
        public const long QUADRILLION = 1000000000000L * 1000L;
        public const long TRILLION = 1000000000000L;
        public const long BILLION = 1000000000L;
        public const long MILLION = 1000000L;
        public const long THOUSAND = 1000L;

        public const string THOUSAND_NAME = "THOUSAND";
        public const string MILLION_NAME = "MILLION";
        public const string BILLION_NAME = "BILLION";
        public const string TRILLION_NAME = "TRILLION";
        public const string QUADRILLION_NAME = "QUADRILLION";

		public const string THOUSAND_SUFFIX = "K";
		public const string MILLION_SUFFIX = "M";
		public const string BILLION_SUFFIX = "B";
        public const string TRILLION_SUFFIX = "T";
        public const string QUADRILLION_SUFFIX = "Q";

        public const string THOUSAND_COLOR_HEX = "#904819";
        public const string MILLION_COLOR_HEX = "#904819";
        public const string BILLION_COLOR_HEX = "#4498FF";
        public const string TRILLION_COLOR_HEX = "#00C5AE";
        public const string QUADRILLION_COLOR_HEX = "#B034FF";

        public const NumberDescriptionType MIN_NUMERIC_SCALE_FOR_HIGH_NUMBER = NumberDescriptionType.Billion;

        /// <summary>
        /// Checks thresholds from largest down, so the first match wins. Billion and above use
        /// &gt;=, while Million and Thousand use &gt;. So exactly 1,000,000 yields Thousand,
        /// exactly 1,000 yields None, and exactly 1,000,000,000 yields Billion. Negative numbers
        /// yield None.
        /// </summary>
        public static NumberDescriptionType DescriptionTypeForNumber(this long num)
        {
            if (num >= QUADRILLION)
            {
                return NumberDescriptionType.QuadDrillion;
            }
            else if (num >= TRILLION)
            {
                return NumberDescriptionType.Trillion;
            }
            else if (num >= BILLION)
            {
                return NumberDescriptionType.Billion;
            }
            else if (num > MILLION)
            {
                return NumberDescriptionType.Million;
            }
            else if (num > THOUSAND)
            {
                return NumberDescriptionType.Thousand;
            }
            else
            {
                return NumberDescriptionType.None;
            }
        }

        /// <summary>
        /// Returns defaultValue for an empty string or any text long.TryParse rejects, such as
        /// "12a" or a value beyond long's range; otherwise returns the parsed number.
        /// </summary>
        public static long? LongOrDefaultValue(this string str, long? defaultValue = null)
        {
            if (str.IsNullOrEmpty())
            {
                return defaultValue;
            }

            long value;
            return !long.TryParse(str, out value) ? defaultValue : value;
        }

        /// <summary>
        /// Same rules as LongOrDefaultValue with int bounds, so "3000000000" overflows int and
        /// yields defaultValue.
        /// </summary>
        public static int? IntOrDefaultValue(this string str, int? defaultValue = null)
        {
            if (str.IsNullOrEmpty())
            {
                return defaultValue;
            }

            int value;
            return !int.TryParse(str, out value) ? defaultValue : value;
        }
    }
}
