namespace Torritix.DordeTor.Client.Utilities
{
    /// <summary>
    /// Conversion of stored setting text to values.
    /// </summary>
    public static class ExtensionUtility
    {
        /// <summary>
        /// The bool the text names ("true"/"false", case-insensitive, surrounding white space
        /// ignored); defaultValue for null, empty or any other text.
        /// </summary>
        public static bool GetBoolValueFromString(this string value, bool defaultValue = false)
        {
            return bool.TryParse(value, out bool result) ? result : defaultValue;
        }
    }
}
