namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The kind of service request of a support case.
    /// </summary>
    public enum EServiceRequestType
    {
        None,
        Hardware,
        Software
    }
}
