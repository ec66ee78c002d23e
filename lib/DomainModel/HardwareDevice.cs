using System.Collections.Generic;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// One device beneath a changed hardware item.
    /// </summary>
    public class HardwareDevice
    {
        public List<HwDeviceProperties> HwDeviceProperties { get; set; }
        public string Description { get; set; }
        public string DeviceGUID { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
    }
}
