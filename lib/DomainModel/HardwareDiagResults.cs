/*
 * Holds one hardware diagnostic run with its per-device test lines; each line in
 * HardwareDiagResultDetails can point back here.
 */
using System.Collections.Generic;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// One hardware diagnostic run and its test lines.
    /// </summary>
    public class HardwareDiagResults
    {
        public EScanSource ScanSource { get; set; }
        public string IndividualScanType { get; set; }
        public long Id { get; set; }
        public EDiagnosticFlowType SourceType { get; set; }
        public ELaunchContext LaunchContext { get; set; }
        /// <summary>
        /// Null until assigned; this class does not keep the lines in step with their back
        /// references.
        /// </summary>
        public List<HardwareDiagResultDetails> HardwareDiagResultDetails { get; set; }
        public long ModifiedTime { get; set; }
        public string ScriptDuration { get; set; }
        public string ScriptResult { get; set; }
        public string ScriptResultKey { get; set; }
        public long BatchId { get; set; }
    }
}
