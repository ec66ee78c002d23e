namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The state of a driver scan.
    /// </summary>
    public enum EDriverScanStatus
    {
        Completed,
        ERROR,
        NotAvailable,
        Success
    }
}
