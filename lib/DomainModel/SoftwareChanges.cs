using System.Collections.Generic;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// Programs added, removed and changed, as part of a system change record.
    /// </summary>
    public class SoftwareChanges
    {
        public List<ProgramsAdded> ProgramsAdded { get; set; }
        public List<ProgramsAdded> ProgramsRemoved { get; set; }
        public List<ProgramsAdded> ProgramsChanged { get; set; }
    }
}
