namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// One Windows service whose state changed.
    /// </summary>
    public class ServiceChange
    {
        public string ServiceName { get; set; }
        public string ServiceStatus { get; set; }
    }
}
