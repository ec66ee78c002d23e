/*
 * Groups the system changes recorded for one date: startup program and service changes as lists,
 * plus software and hardware changes as nested objects.
 */
using System.Collections.Generic;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The system changes recorded for one date.
    /// </summary>
    public class SystemChangeInfo
    {
        /// <summary>
        /// The date is kept as a string, and this class does not parse it.
        /// </summary>
        public string Date { get; set; }
        public string Status { get; set; }
        public List<StartupProgramsChange> StartupProgramsChanges { get; set; }
        public List<ServiceChange> ServiceChanges { get; set; }
        public SoftwareChanges SoftwareChanges { get; set; }
        public HardwareChanges HardwareChanges { get; set; }
    }
}
