using System;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Use this class to read and write the data on HardwareDiagResults table
    /// It stores the script results in HardwareDiagResults table
    /// </summary>
    [Serializable]
    public class HardwareDiagResults
    {
        /// <summary>
        /// Record Id
        /// </summary>
        public virtual long Id { get; set; }

        /// <summary>
        /// Script Result XML
        /// </summary>
        public virtual string ScriptResult { get; set; }

        /// <summary>
        /// Script unique result key.
        /// </summary>
        public virtual string ScriptResultKey { get; set; }

        /// <summary>
        /// Script duration
        /// </summary>
        public virtual string ScriptDuration { get; set; }

        /// <summary>
        /// Result source type
        /// </summary>
        public virtual string SourceType { get; set; }

        /// <summary>
        /// Where we can find results
        /// </summary>
        public virtual string ScanSource { get; set; }

        /// <summary>
        /// Context in which scan was launched
        /// </summary>
        public virtual string LaunchContext { get; set; }

        /// <summary>
        /// Modified time of the result.
        /// </summary>
        public virtual long ModifiedTime { get; set; }

        /// <summary>
        /// Batch Id
        /// </summary>
        public virtual long BatchId { get; set; }
    }
}
