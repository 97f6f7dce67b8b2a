/*
 * Turns numbers, currency amounts, dates and time spans into display strings for the UI. Most
 * number text comes from GetNumberDisplay or GetShortFormatCash, which both get a description type
 * and a numeric scale from DescriptionTypeForNumber. GetNumberDisplay formats with the current
 * culture and adds a suffix only for scales of one billion or more. GetShortFormatCash divides by
 * the scale, truncates with TruncateToSignificantDigits and prints with the invariant culture.
 * GetCommaShortFormatCash chooses between the two by a threshold, and the currency text helpers
 * wrap their output in fixed format strings.
 */
using BoardKings.Economy;
using BoardKings.Utils.Extensions;
using System;
using System.Globalization;
using UnityEngine;

namespace BoardKings.Utils
{
    public static class StringFormattingUtils
    {
        public const int SECONDS_IN_MINUTE = 60;
        /// <summary>
        /// 60 × 60 gives 3,600 seconds here, and the next line gives 24 × 3,600 = 86,400.
        /// </summary>
        public const int SECONDS_IN_HOUR = 60 * SECONDS_IN_MINUTE;
        public const int SECONDS_IN_DAY = 24 * SECONDS_IN_HOUR;
        private const long MAX_COMMA_DISPLAY = 9999; // 10k: Is the limit where we stop displaying comma formatted numbers. Formatted number display goes up to millions.

        private const string ADDITION_CURRENCY_FORMAT =         "+{0}";                 // +200
        /// <summary>
        /// The trailing 0 makes zero print as "0" rather than as an empty string; the grouping
        /// separator comes from the current culture.
        /// </summary>
        private const string COMMA_CURRENCY_FORMAT =            "###,###,###,0";        // 100,000
        private const string COMMA_TYPE_FORMAT =                "{0} {1}";              // xx GEMS
        private const string PERSENTAGE_FORMAT =                "{0}%";                 // 50%
        private const string SUFFIX_CURRENCY_FORMAT =           "\u00A0{0}";            // 5,200M good for spacing from text to currency value
        private const string SUFFIX_CURRENCY_FORMAT_NO_SPACE =  "{0}";                  // 5.2M good for make some space in UI
        private const string TICKER_HOURS_TEXT_FORMAT =         "{0:0}H {1:0}M";        // 7H 10M
        private const string TICKER_MINUTES_TEXT_FORMAT =       "{0:00}:{1:00}";        // 00:08
        private const string TICKER_DAYS_TEXT_FORMAT =          "{0:0}D {1:0}H {2:0}M";// X D X H X M

        private const string COINS =        "COINS";
        private const string ENERGY =       "ROLLS";
        private const string PREMIUM =      "GEMS";
        private const string COPS =         "COP UNITS";

        // NUMBER FORMATTING
        private const string FULL_NUMBER_FORMAT = "N0";
        private const string SHORT_NUMBER_FORMAT = "0.###"; // short: maximum of three significant digits after a decimal point
        private const string THREE_DECIMAL_NUMBER_FORMAT = "N3";// Format specifier: N3 -> a number formatted with three decimal digits

        /// <summary>
        /// Amounts up to maxCommaDisplay keep all their digits and larger ones take the short form
        /// with no space before the suffix; with the default, 9,999 takes the full path and 10,000
        /// the short one.
        /// </summary>
        public static string GetCommaShortFormatCash(long cash, long maxCommaDisplay = MAX_COMMA_DISPLAY)
        {
            if (cash > maxCommaDisplay)
            {
                return StringFormattingUtils.GetShortFormatCash(cash, maxSignificantNumbers: 3, withSpace: false);
            }
            else
            {
                return StringFormattingUtils.GetShortSuffixedNumberDisplay(cash);
            }
        }

        public static string GetShortSuffixedNumberDisplay(this long amount)
        {
            return GetNumberDisplay(amount, NumberDisplayType.Short, true);
        }

        public static string GetNumberDisplay(long amount, NumberDisplayType display, bool withPostfix = false)
        {
            var cashDisplay = string.Empty;
            var descType = amount.DescriptionTypeForNumber();
            long descNumericScale = descType.DescribedNumericScale();

            switch (display)
            {
                case NumberDisplayType.Full:
                    cashDisplay = amount.ToString(FULL_NUMBER_FORMAT);
                    break;
                // Below one billion the Short display shows the full grouped number, like Full;
                // from one billion up it divides by the scale and keeps exactly three decimals, so
                // a quotient of 1.5 prints as "1.500".
                case NumberDisplayType.Short:
                    if (amount >= 1000000000L)
                    {
                        cashDisplay = ((double)amount / descNumericScale).ToString(THREE_DECIMAL_NUMBER_FORMAT);
                    }
                    else
                    {
                        cashDisplay = amount.ToString(FULL_NUMBER_FORMAT);
                    }
                    break;
                // Any other display value leaves the text empty.
                default:
                    break;
            }


            // Even with withPostfix set, the suffix is appended only when the scale is at least
            // one billion, after a non-breaking space.
            if (withPostfix)
            {
                if (descNumericScale >= 1000000000L)
                {
                    cashDisplay += string.Format(SUFFIX_CURRENCY_FORMAT, descType.Suffix());
                }
            }

            return cashDisplay;
        }

        public static string GetShortFormatCash(this long cash, int maxSignificantNumbers = 3, bool withSpace = true)
        {
            var descType = cash.DescriptionTypeForNumber();
            long descNumericScale = descType.DescribedNumericScale();

            var descNumber = (double)cash / descNumericScale;  // number to important/significant digits !!! gets the number format we want
            descNumber = descNumber.TruncateToSignificantDigits(maxSignificantNumbers);

            var suffixFormat = withSpace ? SUFFIX_CURRENCY_FORMAT : SUFFIX_CURRENCY_FORMAT_NO_SPACE;
            // InvariantCulture keeps '.' as the decimal separator; "0.###" prints up to three
            // decimals and drops trailing zeros, so a quotient of 5.2 gives "5.2" and 5 gives "5".
            return descNumber.ToString(SHORT_NUMBER_FORMAT, CultureInfo.InvariantCulture) + string.Format(suffixFormat, descType.Suffix());
        }

        /// <summary>
        /// Uses the value's default string form with no grouping or suffix; for example 200 gives
        /// "+200".
        /// </summary>
        public static string GetAdditionCurrencyText<T>(T currency)
        {
            return string.Format(ADDITION_CURRENCY_FORMAT, currency);
        }

        /// <summary>
        /// Unlike GetAdditionCurrencyText, this goes through the short number display, so grouping
        /// applies and, for large scales, a suffix.
        /// </summary>
        public static string GetAdditionCommaCurrencyText(this long currency)
        {
            return string.Format(ADDITION_CURRENCY_FORMAT, GetShortSuffixedNumberDisplay(currency));
        }

        public static string GetPercentageText(int percentage)
        {
            return string.Format(PERSENTAGE_FORMAT, percentage);
        }

        /// <summary>
        /// Widens to long and delegates to the long overload.
        /// </summary>
        public static string GetCommaCurrency(this int currency)
        {
            return GetCommaCurrency((long) currency);
        }

        public static string GetCommaCurrency(this long currency)
        {
            return currency.ToString(COMMA_CURRENCY_FORMAT);
        }

        /// <summary>
        /// For example, a number text of "200" with Premium gives "200 GEMS".
        /// </summary>
        public static string GetTypedCommaCurrency(long currency, PurchaseItemType type)
        {
            return string.Format(COMMA_TYPE_FORMAT, GetShortSuffixedNumberDisplay(currency), GetTypeCurrency(type));
        }

        public static string GetTypeCurrency(this PurchaseItemType type)
        {
            switch (type)
            {
                case PurchaseItemType.Energy:
                    return ENERGY;

                // Keys are labelled as COINS.
                case PurchaseItemType.Keys:
                    return COINS;

                case PurchaseItemType.Premium:
                    return PREMIUM;
                case PurchaseItemType.Cop:
                    return COPS;
            }

            // Any type not listed above gets this generic label.
            return "THINGS";
        }

        /// <summary>
        /// The month abbreviation comes from the current culture, and dd pads the day, so the 1st
        /// prints as "01ST".
        /// </summary>
        public static string ToOrdinalFormatString(this DateTime dateTime)
        {
            string suffix;
            string ord = dateTime.ToString("MMM dd");

            // Days ending in 1, 2 or 3 take st, nd or rd, except 11, 12 and 13, which take th; for
            // example 22 gives "nd" and 12 gives "th".
            if (dateTime.Day % 10 == 1 && dateTime.Day != 11)
            {
                suffix = "st";
            }
            else if (dateTime.Day % 10 == 2 && dateTime.Day != 12)
            {
                suffix = "nd";
            }
            else if (dateTime.Day % 10 == 3 && dateTime.Day != 13)
            {
                suffix = "rd";
            }
            else
            {
                suffix = "th";
            }

            // For example, March 22 in an English culture becomes "MAR 22ND".
            return (ord + suffix).ToUpperInvariant();
        }

        /// <summary>
        /// With showDays and at least one day, 1 day 2 h 5 min gives "1D 2H 5M"; otherwise a span
        /// of an hour or more uses total hours, so 26 h 5 min gives "26H 5M"; shorter spans show
        /// padded minutes and seconds, so 8 s gives "00:08".
        /// </summary>
        public static string ToTimerDisplayFormat(this TimeSpan timeSpan, bool showDays = false)
        {
            if (showDays && timeSpan.TotalDays >= 1)
            {
                return string.Format(TICKER_DAYS_TEXT_FORMAT, (int)timeSpan.TotalDays, timeSpan.Hours, timeSpan.Minutes);
            }
            else if (timeSpan.TotalHours >= 1)
            {
                return string.Format(TICKER_HOURS_TEXT_FORMAT, (int)timeSpan.TotalHours, timeSpan.Minutes);
            }

            return string.Format(TICKER_MINUTES_TEXT_FORMAT, (int)timeSpan.TotalMinutes, timeSpan.Seconds);
        }
    }
}
