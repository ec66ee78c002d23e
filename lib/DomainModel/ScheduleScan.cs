/*
 * Describes one scheduled scan: whether it is enabled, its frequency settings, and a start and end
 * time held as strings.
 */
namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// One scheduled or automatic scan.
    /// </summary>
    public class ScheduleScan
    {
        public string ScanName { get; set; }
        public bool IsAutoScanEnabled { get; set; }
        public string FrequencyType { get; set; }
        public int FrequencyPeriod { get; set; }
        public int FrequencyTime { get; set; }
        /// <summary>
        /// A new instance gets a window of "00:00" to "23:00" unless these are set.
        /// </summary>
        public string StartTime { get; set; } = "00:00";
        public string EndTime { get; set; } = "23:00";
        public long LastScanRunTimeUnixFormat { get; set; }
    }
}
