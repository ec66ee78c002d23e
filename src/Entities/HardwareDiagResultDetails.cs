using System;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Use this class to read and write the data on HardwareDiagResultsDetails table
    /// It stores the Device details in HardwareDiagResults table
    /// </summary>
    [Serializable]
    public class HardwareDiagResultDetails
    {
        /// <summary>
        /// Record Id
        /// </summary>
        public virtual long Id { get; set; }

        /// <summary>
        /// Reference key to HardwareDiagResults table
        /// </summary>
        public virtual HardwareDiagResults HardwareDiagResults { get; set; }

        /// <summary>
        /// DeviceId under Script tag of Result
        /// </summary>
        public virtual string DeviceId { get; set; }

        /// <summary>
        /// Test name under Script tag of Result
        /// </summary>
        public virtual string TestName { get; set; }

        /// <summary>
        /// Type under Script tag of Result
        /// </summary>
        public virtual string Type { get; set; }

        /// <summary>
        /// Description under Script tag of Result
        /// </summary>
        public virtual string Description { get; set; }

        /// <summary>
        /// Capabilities under Script tag of Result
        /// </summary>
        public virtual string Capabilities { get; set; }

        /// <summary>
        /// Category ID under Script tag of Result
        /// </summary>
        public virtual string CatagoryId { get; set; }

        /// <summary>
        /// Category of the device
        /// </summary>
        public virtual string Category { get; set; }

        /// <summary>
        /// Key under script tag
        /// </summary>
        public virtual string ScriptKey { get; set; }

        /// <summary>
        /// Test duration under device tag of Result
        /// </summary>
        public virtual string TestDuration { get; set; }

        /// <summary>
        /// Key under Device tag of test
        /// </summary>
        public virtual string DeviceResultKey { get; set; }

        /// <summary>
        /// Result value under Device tag
        /// </summary>
        public virtual string DeviceResult { get; set; }

        /// <summary>
        /// Key under Test tag of Test
        /// </summary>
        public virtual string TestResultKey { get; set; }

        /// <summary>
        /// Result value under Test tag
        /// </summary>
        public virtual string TestResult { get; set; }

        /// <summary>
        /// Customer error code according to the source.
        /// </summary>
        public virtual string CustomerErrorCode { get; set; }
    }
}
