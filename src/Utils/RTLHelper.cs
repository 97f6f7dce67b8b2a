/*
 * Detects right-to-left text by testing only the first character against an inclusive code-point
 * range; such strings go to the Reverse extension, and empty or other strings come back unchanged.
 */
using MideRel.Extensions;
using BoardKings.Utils.Extensions;

namespace BoardKings.Utils
{
    public static class RTLHelper
    {
        private const int FIRST_RTL_CHARACTER_NUMBER = 0x5D0;
        private const int LAST_RTL_CHARACTER_NUMBER = 0x6FF;

        public static bool IsRTLChar(char c)
        {
            return c >= FIRST_RTL_CHARACTER_NUMBER && c <= LAST_RTL_CHARACTER_NUMBER;
        }

        public static string ReverseIfRTL(string input)
        {
            if (input.IsNullOrEmpty() || !IsRTLChar(input[0]))
            {
                return input;
            }

            return input.Reverse();
        }
    }
}
