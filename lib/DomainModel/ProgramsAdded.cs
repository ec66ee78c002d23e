using System.Collections.Generic;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// One program that was added, removed or changed.
    /// </summary>
    public class ProgramsAdded
    {
        public string ProgramName { get; set; }
        public List<ProgramsProperty> Properties { get; set; }
    }
}
