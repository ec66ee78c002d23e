/*
 * Describes one changed hardware item with its properties and child devices; HardwareChanges uses
 * this type for both its added and removed lists.
 */
using System.Collections.Generic;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// One hardware item that was added, removed or changed.
    /// </summary>
    public class HardwareAdded
    {
        public List<string> Capabilities { get; set; }
        public string Description { get; set; }
        public string DeviceID { get; set; }
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// A Propertiesx can hold a further Propertiesx list, so this property tree can be any
        /// depth.
        /// </summary>
        public List<Propertiesx> Properties { get; set; }
        public List<HardwareDevice> Devices { get; set; }
    }
}
