/*
 * Defines a marker attribute for fields and an extension that reports whether two enum values
 * share any set bit.
 */
using UnityEngine;

namespace TELVEZO
{
    public class EnumFlagAttribute : PropertyAttribute
    {
        public EnumFlagAttribute()
        {
        }
    }

    public static class EnumFlagHelper
    {
        public static bool IsFlagSet<T>(this T values, T value) where T : struct
        {
            // Unboxing to int works only for enums backed by int; other backing types throw.
            var x = (int) (object) values;
            var y = (int) (object) value;
            return (x & y) != 0;
        }
    }
}
