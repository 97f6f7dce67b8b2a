/*
 * Reverses a string by its UTF-16 chars, so "abc" becomes "cba".
 */
using System;

namespace BoardKings.Utils.Extensions
{
    public static class StringExtensions
    {
        public static string Reverse(this string input)
        {
            char[] inputChArr = input.ToCharArray();
            Array.Reverse(inputChArr);
            return new string(inputChArr);
        }
    }
}
