namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// How the network is reached.
    /// </summary>
    public enum EProxyOption
    {
        NoProxy,
        Default,
        Direct,
        Manual,
        Pac,
        Bits
    }
}
