namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The state of a warranty.
    /// </summary>
    public enum EWarrantyStatus
    {
        Unknown,
        Active,
        ProPlus,
        ProSupportPlus
    }
}
