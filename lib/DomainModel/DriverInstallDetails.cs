/*
 * Outcome of one driver installation, with its error code, status, restore point and the scan it
 * came from.
 */
using System;
using Torritix.DordeTor.Client.DomainModel.DriverUpdate;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The outcome of installing one driver.
    /// </summary>
    public class DriverInstallDetails
    {
        public EDriverInstallationErrorCode InstallationErrorCode { get; set; }
        public RestorePoint RestorePoint { get; set; }
        /// <summary>
        /// A DateTime here, unlike the long ModifiedTime of other records, so CopyTo skips it
        /// between them.
        /// </summary>
        public DateTime ModifiedTime { get; set; }
        public EScanSource InstallType { get; set; }
        public ELaunchContext LaunchContext { get; set; }
        public EDriverInstallationStatus InstallationStatus { get; set; }
        public string SessionId { get; set; }
        public DriverScanDetails DriverScanDetails { get; set; }
    }
}
