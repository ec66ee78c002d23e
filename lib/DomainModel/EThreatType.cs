namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The kind of threat a scan found.
    /// </summary>
    public enum EThreatType
    {
        Malware,
        Pup
    }
}
