namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// One result line of a performance tune-up run; stored directly through TunePerformanceDetailsMap, so every member is virtual.
    /// </summary>
    public class TunePerformanceDetails
    {
        public virtual long RecordId { get; set; }
        public virtual string ID { get; set; }
        public virtual string Description { get; set; }
        public virtual long OptimizationsAvailable { get; set; }
        public virtual long OptimizationsDone { get; set; }
        public virtual long ModifiedTime { get; set; }
        public virtual TunePerformance TunePerformance { get; set; }
    }
}
