/*
 * Holds one performance tune-up run with the same members as OptimizeNetwork: timing, status,
 * source and counts of optimisations available and done.
 */
namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// One performance tune-up run; stored directly through TunePerformanceMap, so every member is virtual.
    /// </summary>
    public class TunePerformance
    {
        public virtual long Id { get; set; }
        public virtual long ElapsedTime { get; set; }
        public virtual string Status { get; set; }
        public virtual bool DIY { get; set; }
        public virtual string ScanType { get; set; }
        public virtual string ScanSource { get; set; }
        public virtual string LaunchContext { get; set; }
        public virtual long OptimizationsAvailable { get; set; }
        public virtual long OptimizationsDone { get; set; }
        /// <summary>
        /// StartTime, EndTime and ModifiedTime are long values, and ElapsedTime is stored on its
        /// own rather than computed from them here.
        /// </summary>
        public virtual long StartTime { get; set; }
        public virtual long EndTime { get; set; }
        public virtual long ModifiedTime { get; set; }
        public virtual long BatchId { get; set; }
    }
}
