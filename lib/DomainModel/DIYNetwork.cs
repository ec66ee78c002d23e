namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// One do-it-yourself network analysis record.
    /// </summary>
    public class DIYNetwork
    {
    }
}
