namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// File counts and sizes of one data migration run.
    /// </summary>
    public class DataMigrationCommonFiles
    {
        public string DataMigrationId { get; set; }
        public int SuccessFileCount { get; set; }
        public int SkippedFileCount { get; set; }
        public long DataTransferredInBytes { get; set; }
        public int FileBackedUpOrReplacedCount { get; set; }
        public long AlreadyExistingDataInBytes { get; set; }
    }
}
