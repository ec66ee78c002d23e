namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// One scheduled or automatic scan.
    /// </summary>
    public class ScheduleScan
    {
        public string ScanName { get; set; }
    }
}
