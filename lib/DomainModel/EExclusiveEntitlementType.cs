namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The kind of exclusive entitlement of a warranty.
    /// </summary>
    public enum EExclusiveEntitlementType
    {
        EXCL
    }
}
