/*
 * One record with its type, status and information kept as plain strings, plus a numeric modified
 * time.
 */
namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// One do-it-yourself network analysis record.
    /// </summary>
    public class DIYNetwork
    {
        public long Id { get; set; }
        public string DIYType { get; set; }
        public string Status { get; set; }
        public string Info { get; set; }
        public long ModifiedTime { get; set; }
    }
}
