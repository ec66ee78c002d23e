// Reads standins.json, the file of named values that the registry and device stand-ins answer from.
using System;
using System.IO;
using System.Text.Json;

namespace Torritix.DordeTor.Client.Utilities
{
    /// <summary>
    /// Reads named values from the flat JSON object in standins.json beside the program
    /// (AppContext.BaseDirectory). The file is read again on every call, so edits take effect at
    /// once. A missing or unreadable file, a root that is not an object, or a missing or null
    /// value all read as null.
    /// </summary>
    internal static class StandInsFile
    {
        public const string FileName = "standins.json";

        private static readonly JsonDocumentOptions Options = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip
        };

        public static string FilePath => Path.Combine(AppContext.BaseDirectory, FileName);

        /// <summary>
        /// The value's text: a JSON string's content, or the raw text of a number, true or false.
        /// The name is matched exactly first, then ignoring case. Objects and arrays read as null.
        /// </summary>
        public static string GetString(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            try
            {
                string path = FilePath;
                if (!File.Exists(path))
                {
                    return null;
                }

                using JsonDocument document = JsonDocument.Parse(File.ReadAllText(path), Options);
                if (document.RootElement.ValueKind != JsonValueKind.Object
                    || !TryGetProperty(document.RootElement, name, out JsonElement value))
                {
                    return null;
                }

                return value.ValueKind switch
                {
                    JsonValueKind.String => value.GetString(),
                    JsonValueKind.Number or JsonValueKind.True or JsonValueKind.False => value.GetRawText(),
                    _ => null
                };
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// The value as a bool: JSON true/false or the strings "true"/"false" (case-insensitive);
        /// anything else reads as false.
        /// </summary>
        public static bool GetBool(string name)
        {
            return bool.TryParse(GetString(name), out bool result) && result;
        }

        private static bool TryGetProperty(JsonElement root, string name, out JsonElement value)
        {
            if (root.TryGetProperty(name, out value))
            {
                return true;
            }

            foreach (JsonProperty property in root.EnumerateObject())
            {
                if (string.Equals(property.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    value = property.Value;
                    return true;
                }
            }

            return false;
        }
    }
}
