using System.Collections.Generic;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// Hardware added and removed, as part of a system change record.
    /// </summary>
    public class HardwareChanges
    {
        public List<HardwareAdded> HardwareAdded { get; set; }
        public List<HardwareAdded> HardwareRemoved { get; set; }
    }
}
