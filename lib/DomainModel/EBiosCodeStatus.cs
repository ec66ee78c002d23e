namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The BIOS code state of a driver update.
    /// </summary>
    public enum EBiosCodeStatus
    {
        Unknown
    }
}
