namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The kind of software scan.
    /// </summary>
    public enum ESoftwareScanType
    {
        None,
        AntiVirusDetails,
        CleanFile,
        OptimizeNetwork
    }
}
