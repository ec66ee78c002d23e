/*
 * Summarises one scan for the history list. It gives counts of files scanned and of viruses and
 * spyware found and deleted, along with potential space recovery, optimisations available and the
 * result.
 */
using System;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The summary of one scan, as shown in the scan history.
    /// </summary>
    public class ScanResult
    {
        public string ScanName { get; set; }
        public long PotentialRecoveryInMB { get; set; }
        public long OptimizationsAvailable { get; set; }
        public long VirusDetected { get; set; }
        public long SpywareDetected { get; set; }
        public string Type { get; set; }
        public string Triggered { get; set; }
        /// <summary>
        /// FinalResult is free text, not one of the status enums.
        /// </summary>
        public string FinalResult { get; set; }
        public DateTime Time { get; set; }
        public long FilesScanned { get; set; }
        public long VirusDeleted { get; set; }
        public long SpywareDeleted { get; set; }
    }
}
