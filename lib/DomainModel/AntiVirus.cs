/*
 * Record of one antivirus scan; AntiVirusDetails rows point back to it through their AntiVirus
 * property.
 */
namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// One antivirus scan run and its totals.
    /// </summary>
    public class AntiVirus
    {
        public long ModifiedTime { get; set; }
        /// <summary>
        /// BatchId is a long here but a string on AlertDetails, so CopyTo between the two skips it.
        /// </summary>
        public long BatchId { get; set; }
        public long Id { get; set; }
        public string Status { get; set; }
        public string ScanType { get; set; }
        public string CurrentJobId { get; set; }
        public bool IsSessionExpired { get; set; }
        public long SpywareDeleted { get; set; }
        public long VirusDeleted { get; set; }
        public long SpywareMarkedToDelete { get; set; }
        public long MarkedForDeletion { get; set; }
        public bool RebootRequired { get; set; }
        public long EndTime { get; set; }
        public long StartTime { get; set; }
        public int ElapsedTime { get; set; }
        /// <summary>
        /// DIY is a string here but a bool on CleanFile, so CopyTo copies it in neither direction
        /// between them.
        /// </summary>
        public string DIY { get; set; }
        public string LaunchContext { get; set; }
        public long FilesScanned { get; set; }
        public long VirusDetected { get; set; }
        public long SpywareDetected { get; set; }
    }
}
