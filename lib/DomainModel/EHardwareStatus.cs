namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The overall health of the hardware.
    /// </summary>
    public enum EHardwareStatus
    {
        Healthy,
        Warning
    }
}
