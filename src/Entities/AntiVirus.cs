/*
 * Persistable summary of one antivirus scan run: counts of scanned files and of viruses and
 * spyware detected, deleted or marked, plus status, scan type, source, job and session fields and
 * long start, end and modification times.
 */
using System;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Serializable for binary serialization; the virtual members let NHibernate build lazy
    /// proxies.
    /// </summary>
    [Serializable]
    public class AntiVirus
    {
        /// <summary>
        /// Public setter, unlike the protected key setters on the sibling entities, so callers can
        /// assign the key.
        /// </summary>
        public virtual long Id { get; set; }
        public virtual long FilesScanned { get; set; }
        public virtual long VirusDetected { get; set; }
        public virtual long VirusDeleted { get; set; }
        public virtual long SpywareDetected { get; set; }
        public virtual long SpywareDeleted { get; set; }
        public virtual long SpywareMarkedToDelete { get; set; }
        public virtual long MarkedForDeletion { get; set; }
        public virtual long TotalUnknowns { get; set; }
        public virtual long UploadedtoSGS { get; set; }
        public virtual bool RebootRequired { get; set; }
        public virtual int ElapsedTime { get; set; }
        public virtual string Status { get; set; }
        public virtual string DIY { get; set; }
        public virtual string ScanType { get; set; }
        public virtual string ScanSource { get; set; }
        public virtual string LaunchContext { get; set; }
        public virtual string CurrentJobId { get; set; }
        public virtual bool IsSessionExpired { get; set; }
        public virtual long StartTime { get; set; }
        public virtual long EndTime { get; set; }
        public virtual long ModifiedTime { get; set; }
        public virtual long BatchId { get; set; }
    }
}
