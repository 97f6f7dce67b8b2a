/*
 * Enum helpers: one reads a custom attribute placed on an enum value, the other lists every value
 * of an enum type as a typed sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BoardKings.Utils
{
    public static class BKEnumUTils
    {
        public static T GetAttributeOfType<T>(this Enum enumVal) where T : System.Attribute
        {
            var type = enumVal.GetType();
            var memInfo = type.GetMember(enumVal.ToString());
            var attributes = memInfo[0].GetCustomAttributes(typeof(T), false);
            // Returns null when the value has no attribute of that type; only the first match is
            // returned.
            return (attributes.Length > 0) ? (T)attributes[0] : null;
        }

        public static IEnumerable<T> GetValues<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }
    }
}
