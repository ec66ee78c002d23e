namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// Who currently owns the service and what operation is running.
    /// </summary>
    public class StateInfo
    {
        public bool IsServiceBusy { get; set; }
        public ELaunchContext Context { get; set; }
        public bool IsUIBusy { get; set; }
        public EScanSource CurrentOwner { get; set; }
        public EOperationType OperationType { get; set; }
    }
}
