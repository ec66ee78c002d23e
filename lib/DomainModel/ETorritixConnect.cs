namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The kinds of Torritix Connect records.
    /// </summary>
    public enum ETorritixConnect
    {
        TorritixConnect
    }
}
