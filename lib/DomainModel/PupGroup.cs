using System.Collections.Generic;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// A group of potentially unwanted programs found by a scan.
    /// </summary>
    public class PupGroup
    {
        public string Name { get; set; }
        public string IdentifiedTime { get; set; }
        public string SafelistedTime { get; set; }
        public List<string> Path { get; set; }
        public EThreatType ThreatType { get; set; }
        public bool Status { get; set; }
    }
}
