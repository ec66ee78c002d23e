namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The kind of service the device is under.
    /// </summary>
    public enum EServiceType
    {
        MeasuredService
    }
}
