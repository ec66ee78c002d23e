using System.Collections.Generic;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// One troubleshooting tip for a blue-screen crash.
    /// </summary>
    public class TroubleshootingSteps
    {
        public List<string> Parameters { get; set; }
        public string TipMessage { get; set; }
        public string TaskType { get; set; }
    }
}
