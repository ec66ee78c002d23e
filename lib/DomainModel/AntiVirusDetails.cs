/*
 * One finding of a scan, linked to its run through the AntiVirus reference, which CopyTo copies as
 * the same object rather than a clone.
 */
namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// One finding of an antivirus scan run.
    /// </summary>
    public class AntiVirusDetails
    {
        public long ModifiedTime { get; set; }
        public string ID { get; set; }
        public string Description { get; set; }
        public string Group { get; set; }
        public string Path { get; set; }
        public bool IsIgnore { get; set; }
        public bool IsFix { get; set; }
        public long RecordId { get; set; }
        public AntiVirus AntiVirus { get; set; }
    }
}
