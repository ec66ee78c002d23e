namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// How an operation was launched.
    /// </summary>
    public enum ELaunchContext
    {
        None,
        Unknown,
        Default,
        DordeTor,
        MANUAL,
        SCHEDULED
    }
}
