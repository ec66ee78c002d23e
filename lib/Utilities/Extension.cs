using System;
using System.Threading.Tasks;

namespace Torritix.DordeTor.Client.Utilities
{
    /// <summary>
    /// Date, task and string helpers used throughout the product. Unix time stamps are whole
    /// seconds since 1970-01-01T00:00Z. DateTime.MinValue maps to a fixed time stamp and back to
    /// DateTime.MinValue in every time zone, so it can serve as the "unset" value in storage.
    /// </summary>
    public static class Extension
    {
        private static readonly long MinValueTimeStamp =
            (DateTime.MinValue.Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond;

        private static readonly long MaxValueTimeStamp =
            (DateTime.MaxValue.Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond;

        /// <summary>
        /// Whole seconds (truncated) since the Unix epoch. Local and unspecified times are
        /// converted to UTC first; UTC times are used as they are. DateTime.MinValue gives the
        /// time stamp of 0001-01-01T00:00Z whatever its kind.
        /// </summary>
        public static long ToUnixTimeStamp(this DateTime dateTime)
        {
            if (dateTime.Ticks == DateTime.MinValue.Ticks)
            {
                return MinValueTimeStamp;
            }

            DateTime utc = dateTime.Kind == DateTimeKind.Utc ? dateTime : dateTime.ToUniversalTime();
            return (utc.Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond;
        }

        /// <summary>
        /// Local time for a Unix time stamp in seconds. Values at or below the time stamp of
        /// DateTime.MinValue give DateTime.MinValue; values beyond DateTime.MaxValue give
        /// DateTime.MaxValue. Never throws.
        /// </summary>
        public static DateTime ConvertToSystemDateTimeFromUnixTimeStamp(this long unixTimeStamp)
        {
            if (unixTimeStamp <= MinValueTimeStamp)
            {
                return DateTime.MinValue;
            }

            if (unixTimeStamp > MaxValueTimeStamp)
            {
                return DateTime.MaxValue;
            }

            DateTime utc = new DateTime(DateTime.UnixEpoch.Ticks + unixTimeStamp * TimeSpan.TicksPerSecond, DateTimeKind.Utc);
            return utc.ToLocalTime();
        }

        /// <summary>
        /// Blocks until the task completes and returns its result. A failure rethrows the task's
        /// original exception rather than an AggregateException.
        /// </summary>
        public static T GetAsyncResult<T>(this Task<T> task)
        {
            ArgumentNullException.ThrowIfNull(task);
            return task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// True or false when the text parses as a bool (case-insensitive, surrounding white space
        /// ignored); null for null or any other text.
        /// </summary>
        public static bool? ToNullableBool(this string value)
        {
            return bool.TryParse(value, out bool result) ? result : null;
        }

        /// <summary>
        /// True when the value equals (ordinal) any of the candidates. A null value is never equal.
        /// </summary>
        public static bool EqualsAny(this string value, params string[] candidates)
        {
            if (value == null || candidates == null)
            {
                return false;
            }

            foreach (string candidate in candidates)
            {
                if (string.Equals(value, candidate, StringComparison.Ordinal))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
