namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The kind of scan.
    /// </summary>
    public enum EScanType
    {
        FixScan,
        PrimaryScan,
        SCAN
    }
}
