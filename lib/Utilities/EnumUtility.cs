using System;

namespace Torritix.DordeTor.Client.Utilities
{
    /// <summary>
    /// Parsing of stored enum names.
    /// </summary>
    public static class EnumUtility<T> where T : struct, Enum
    {
        /// <summary>
        /// The member the text names, as Enum.Parse does (case-sensitive); throws for null, empty
        /// or unknown text.
        /// </summary>
        public static T Parse(string value)
        {
            return Enum.Parse<T>(value);
        }

        /// <summary>
        /// The member the text names, or defaultValue for null, empty or unknown text. An exact
        /// (case-sensitive) name wins over a name that differs only in case, so enums holding both
        /// spellings keep them apart. Numeric text counts only when it is a defined value. Never
        /// throws.
        /// </summary>
        public static T TryParse(string value, T defaultValue)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return defaultValue;
            }

            if (!Enum.TryParse(value, false, out T result) && !Enum.TryParse(value, true, out result))
            {
                return defaultValue;
            }

            if (long.TryParse(value.Trim(), out _) && !Enum.IsDefined(result))
            {
                return defaultValue;
            }

            return result;
        }
    }
}
