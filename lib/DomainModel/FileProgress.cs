namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The install progress of one downloaded driver file.
    /// </summary>
    public class FileProgress
    {
        public long RecordID { get; set; }
        public EDriverInstallationStatus Status { get; set; }
        public int? ResultCode { get; set; }
    }
}
