namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The state of a support case.
    /// </summary>
    public enum ECaseStatus
    {
        ClosedLocal
    }
}
