namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// One result line of a network optimisation run; stored directly through OptimizeNetworkDetailsMap, so every member is virtual.
    /// </summary>
    public class OptimizeNetworkDetails
    {
        public virtual long RecordId { get; set; }
        public virtual string ID { get; set; }
        public virtual string Description { get; set; }
        public virtual long OptimizationsAvailable { get; set; }
        public virtual long OptimizationsDone { get; set; }
        public virtual long ModifiedTime { get; set; }
        public virtual OptimizeNetwork OptimizeNetwork { get; set; }
    }
}
