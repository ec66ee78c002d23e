using System;
using System.Collections.Generic;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// One entry of the hardware test history shown to the user.
    /// </summary>
    public class HardwareTestHistory
    {
        public DateTime Time { get; set; }
        public string FinalResult { get; set; }
        public string FinalResultKey { get; set; }
        public string Type { get; set; }
        public string Triggered { get; set; }
        public string ScanName { get; set; }
        public List<DeviceTestDetails> DeviceTestStatus { get; set; }
    }
}
