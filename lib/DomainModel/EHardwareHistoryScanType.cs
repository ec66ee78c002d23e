namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The scan type shown in the hardware test history.
    /// </summary>
    public enum EHardwareHistoryScanType
    {
        System
    }
}
