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
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public long LastScanRunTimeUnixFormat { get; set; }
    }
}
