/*
 * Holds one device test line of a diagnostic run. Results, durations, codes and categories are all
 * strings, and the HardwareDiagResults property links back to the run that lists this line.
 */
namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// One device test line of a hardware diagnostic run.
    /// </summary>
    public class HardwareDiagResultDetails
    {
        public string Description { get; set; }
        public string TestResultKey { get; set; }
        /// <summary>
        /// Back reference to the owning run, which also holds this line in its
        /// HardwareDiagResultDetails list.
        /// </summary>
        public HardwareDiagResults HardwareDiagResults { get; set; }
        public string DeviceResult { get; set; }
        public string DeviceResultKey { get; set; }
        public string DeviceId { get; set; }
        public string TestName { get; set; }
        public string CustomerErrorCode { get; set; }
        public string Type { get; set; }
        public string Capabilities { get; set; }
        public string CatagoryId { get; set; }
        public string Category { get; set; }
        public string ScriptKey { get; set; }
        public string TestDuration { get; set; }
        public string TestResult { get; set; }
    }
}
