namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// An antivirus finding group the user has marked safe or unsafe.
    /// </summary>
    public class AntiVirusPreferences
    {
        public long ModifiedTime { get; set; }
        public string AvGroup { get; set; }
        public bool IsSafe { get; set; }
    }
}
