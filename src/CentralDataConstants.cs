/*
 * Defines fixed string values as compile-time constants; because C# copies const values into
 * callers when they compile, changing one means rebuilding every assembly that uses it.
 */
namespace Torritix.DordeTor.Client.Plugin.CentralDataStore
{
    public static class CentralDataConstants
    {
        public const string Scan = "SCAN";
        public const string ManualContext = "MANUAL";
        public const string ScanStatusComplete = "COMPLETE";
        public const string ScheduledLaunchContext = "SCHEDULED";
        public const string SecurityForHB = "Remove Viruses and Malware";
        public const string EsupportWebContext = "WEB";
    };
}
