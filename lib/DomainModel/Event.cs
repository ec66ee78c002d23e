namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// One event log entry of an application crash.
    /// </summary>
    public class Event
    {
        public string EventDetail { get; set; }
        public string EventTitle { get; set; }
    }
}
