/*
 * Describes one driver update that a scan offered, as a plain property bag with no behaviour. Most
 * fields are strings, including size, release date and importance, so any parsing into numbers or
 * dates happens in the code that reads them. The row links to its scan run through DriverScan and
 * to related updates through Dependencies.
 */
using System;

namespace Torritix.DordeTor.Client.DomainModel.DriverUpdate
{
    /// <summary>
    /// One driver update found by a driver scan.
    /// </summary>
    public class DriverScanDetails
    {
        public string DriverTorritixVersion { get; set; }
        public string DriverId { get; set; }
        public string DriverTitle { get; set; }
        public string DriverReleaseDate { get; set; }
        public string DriverDescription { get; set; }
        public string DriverCategory { get; set; }
        public string DriverCategoryName { get; set; }
        public string DriverType { get; set; }
        public string DriverTypeName { get; set; }
        public string CatalogVersion { get; set; }
        public bool RebootRequired { get; set; }
        public string DriverImportanceLevel { get; set; }
        public string DriverUniqeID { get; set; }
        public string DriverSize { get; set; }
        public string FileName { get; set; }
        public string DownloadUrl { get; set; }
        public string ImportantUrl { get; set; }
        public bool IsInventoryComponent { get; set; }
        /// <summary>
        /// HashAlgorithm and HashValue are both free strings; nothing here ties the value to a
        /// particular algorithm or encoding.
        /// </summary>
        public string HashAlgorithm { get; set; }
        public string HashValue { get; set; }
        public long SortOrder { get; set; }
        public string ComponentIdMatchingInventory { get; set; }
        public string InventoryVersion { get; set; }
        public bool IsDependency { get; set; }
        public bool HasDependency { get; set; }
        public bool IsDockUpdate { get; set; }
        public bool IsIsvLocked { get; set; }
        public string SharedModules { get; set; }
        public string PluginId { get; set; }
        public bool IsBSodCausing { get; set; }
        public string BsodRate { get; set; }
        public string BsodVersion { get; set; }
        public bool IsPowerAdapterRequired { get; set; }
        public string DeviceDescription { get; set; }
        /// <summary>
        /// Though named like a flag, this is a string, unlike the bool flags around it.
        /// </summary>
        public string IsBiosPasswordSet { get; set; }
        public string ReclassifiedDriverImportance { get; set; }
        /// <summary>
        /// Null until assigned; UpdateDependency itself holds three lists of Guid, which are also
        /// null until assigned.
        /// </summary>
        public UpdateDependency Dependencies { get; set; }
        public long RecordID { get; set; }
        /// <summary>
        /// Back reference to the owning scan run; null until assigned.
        /// </summary>
        public DriverScan DriverScan { get; set; }
        public DateTime ModifiedTime { get; set; }
        public EBiosCodeStatus BiosCodeStatus { get; set; }
    }
}
