namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// One result line of a file clean-up run; stored directly through CleanFileDetailsMap, so every member is virtual.
    /// </summary>
    public class CleanFileDetails
    {
        public virtual long RecordId { get; set; }
        public virtual string ID { get; set; }
        public virtual long AvailableCount { get; set; }
        public virtual long SuccessCount { get; set; }
        public virtual long ReclaimedInMB { get; set; }
        public virtual long PotentialRecoveryInMB { get; set; }
        public virtual string Description { get; set; }
        public virtual long ModifiedTime { get; set; }
        public virtual CleanFile CleanFile { get; set; }
    }
}
