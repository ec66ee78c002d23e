using System;

namespace Torritix.DordeTor.Client.Logger
{
    /// <summary>
    /// Hands out loggers. Needs no configuration: every logger writes one line per call to
    /// standard error.
    /// </summary>
    public static class LogManager
    {
        /// <summary>
        /// Returns a logger whose lines name the given type.
        /// </summary>
        public static ILogger GetLogger(Type type)
        {
            ArgumentNullException.ThrowIfNull(type);
            return new StandardErrorLogger(type.Name);
        }
    }
}
