/*
 * Summary of one clean-up run, referenced by each CleanFileDetails row through its CleanFile
 * property.
 */
namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// One file clean-up run; stored directly through CleanFilesMap, so every member is virtual.
    /// </summary>
    public class CleanFile
    {
        public virtual long Id { get; set; }
        public virtual long ElapsedTime { get; set; }
        public virtual string Status { get; set; }
        /// <summary>
        /// A bool here, while AntiVirus keeps DIY as a string, so CopyTo between those types skips
        /// it.
        /// </summary>
        public virtual bool DIY { get; set; }
        public virtual string ScanType { get; set; }
        public virtual string ScanSource { get; set; }
        public virtual string LaunchContext { get; set; }
        public virtual long ScannedFiles { get; set; }
        public virtual long DeletedFiles { get; set; }
        /// <summary>
        /// PotentialRecoveryInMB and RecoveredStorageInMB are separate counts; neither is derived
        /// from the other here.
        /// </summary>
        public virtual long PotentialRecoveryInMB { get; set; }
        public virtual long RecoveredStorageInMB { get; set; }
        public virtual long StartTime { get; set; }
        public virtual long EndTime { get; set; }
        public virtual long ModifiedTime { get; set; }
        public virtual long BatchId { get; set; }
    }
}
