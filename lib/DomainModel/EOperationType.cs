namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The operation the service is busy with.
    /// </summary>
    public enum EOperationType
    {
        None
    }
}
