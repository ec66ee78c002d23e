namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// Settings counts and sizes of one data migration run.
    /// </summary>
    public class DataMigrationSettings
    {
        public string DataMigrationId { get; set; }
        public int SuccessSettingsCount { get; set; }
        public int SkippedSettingsCount { get; set; }
        public long DataTransferredInBytes { get; set; }
    }
}
