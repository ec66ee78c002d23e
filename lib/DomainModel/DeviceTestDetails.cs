using System.Collections.Generic;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The result of one device test in a hardware test history entry.
    /// </summary>
    public class DeviceTestDetails
    {
        public string Component { get; set; }
        public string Result { get; set; }
        public string ResultKey { get; set; }
        public string TestName { get; set; }
        public string ComponentKey { get; set; }
        public List<TestErrorDetails> SummarizedTestErrorDetails { get; set; }
    }
}
