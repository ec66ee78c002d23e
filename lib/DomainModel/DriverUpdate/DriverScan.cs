/*
 * Holds one driver scan run as a plain property bag. Each DriverScanDetails row links back to it
 * through its DriverScan property.
 */
namespace Torritix.DordeTor.Client.DomainModel.DriverUpdate
{
    /// <summary>
    /// One driver scan run.
    /// </summary>
    public class DriverScan
    {
        public EScanSource ScanType { get; set; }
        public int AvailableDriversForUpdate { get; set; }
        public EDriverScanStatus Status { get; set; }
        public ELaunchContext LaunchContext { get; set; }
        public string SessionId { get; set; }
        /// <summary>
        /// Times here are long values, while DriverScanDetails keeps its ModifiedTime as a
        /// DateTime.
        /// </summary>
        public long StartTime { get; set; }
        public long EndTime { get; set; }
        public long ModifiedTime { get; set; }
        public long ID { get; set; }
        public long BatchId { get; set; }
    }
}
