using System;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Use this class to read and write the data on InventoryDetails table
    /// It stores the Inventory details
    /// </summary>
    [Serializable]
    public class InventoryDetails
    {
        /// <summary>
        /// Record Id
        /// </summary>
        public virtual long RecordID { get; set; }

        /// <summary>
        /// Scan Id
        /// </summary>
        public virtual DriverScan DriverScan { get; set; }

        /// <summary>
        /// Description of the device
        /// </summary>
        public virtual string DeviceDescription { get; set; }

        /// <summary>
        /// The driver version on the scanned machine
        /// </summary>
        public virtual string DriverTorritixVersion { get; set; }

        /// <summary>
        /// Identifier for the driver/firmware
        /// </summary>
        public virtual string DriverId { get; set; }

        /// <summary>
        /// Driver title
        /// </summary>
        public virtual string DriverTitle { get; set; }

        /// <summary>
        /// The release date of the driver
        /// </summary>
        public virtual string DriverReleaseDate { get; set; }

        /// <summary>
        /// Driver description
        /// </summary>
        public virtual string DriverDescription { get; set; }

        /// <summary>
        /// Driver category
        /// </summary>
        public virtual string DriverCategory { get; set; }

        /// <summary>
        /// Driver type
        /// </summary>
        public virtual string DriverType { get; set; }

        /// <summary>
        /// Current version of the repository on the server.
        /// </summary>
        public virtual string CatalogVersion { get; set; }

        /// <summary>
        /// Driver importance level.
        /// </summary>
        public virtual string DriverImportanceLevel { get; set; }

        /// <summary>
        /// Driver Uniqe ID
        /// </summary>
        public virtual string DriverUniqeID { get; set; }

        /// <summary>
        /// Driver size
        /// </summary>
        public virtual string DriverSize { get; set; }

        /// <summary>
        /// Need to reboot the system after driver installation(this property will be updated after driver installation)
        /// </summary>
        public virtual bool RebootRequired { get; set; }

        /// <summary>
        /// File name of the driver exe format valid file
        /// </summary>
        public virtual string FileName { get; set; }

        /// <summary>
        /// Download the driver from ftp server using this url as link
        /// </summary>
        public virtual string DownloadUrl { get; set; }

        /// <summary>
        /// Modified time in UTC value to confirm driver changes
        /// </summary>
        public virtual long ModifiedTime { get; set; }

        /// <summary>
        /// Important url
        /// </summary>
        public virtual string ImportantUrl { get; set; }

        /// <summary>
        /// Hash algorithm
        /// </summary>
        public virtual string HashAlgorithm { get; set; }

        /// <summary>
        ///Hash value
        /// </summary>
        public virtual string HashValue { get; set; }

        /// <summary>
        /// Driver will be installed using this flag to compare with the scanned machine drivers
        /// </summary>
        public virtual bool IsInventoryComponent { get; set; }

        /// <summary>
        /// Sort order of drivers
        /// </summary>
        public virtual long SortOrder { get; set; }

        /// <summary>
        /// Corresponding Inventory Component Id for the component under review
        /// It is used to download the correct driver
        /// </summary>
        public virtual string ComponentIdMatchingInventory { get; set; }

        /// <summary>
        /// Id's of the drivers separated by ';' which needs to be installed before installing this driver
        /// </summary>
        public virtual string Dependencies { get; set; }

        /// <summary>
        /// Version of the inventory component used to fetch and compare against system.
        /// </summary>
        public virtual string InventoryVersion { get; set; }

        /// <summary>
        /// Driver flag value to confirm dependency
        /// </summary>
        public virtual bool IsDependency { get; set; }

        /// <summary>
        /// Driver flag value to confirm that it has dependencies
        /// </summary>
        public virtual bool HasDependency { get; set; }

        /// <summary>
        /// Dock update 
        /// </summary>
        public virtual bool IsDockUpdate { get; set; }

        /// <summary>
        /// Is Isv Locked
        /// </summary>
        public virtual bool IsIsvLocked { get; set; }

        /// <summary>
        /// Driver Plugin ID
        /// </summary>
        public virtual string PluginId { get; set; }

        /// <summary>
        /// Shared modules used by this driver installer
        /// </summary>
        public virtual string SharedModules { get; set; }

        /// <summary>
        /// Driver type name
        /// </summary>
        public virtual string DriverTypeName { get; set; }

        /// <summary>
        /// Driver category name
        /// </summary>
        public virtual string DriverCategoryName { get; set; }

        /// <summary>
        /// BSOD flag value
        /// </summary>
        public virtual bool IsBSodCausing { get; set; }

        /// <summary>
        /// Power adapter is required for this driver installation
        /// </summary>
        public virtual bool IsPowerAdapterRequired { get; set; }

        /// <summary>
        /// BSOD detection thresold percentage
        /// </summary>
        public virtual string BsodRate { get; set; }

        /// <summary>
        /// BSOD detection for version list
        /// </summary>
        public virtual string BsodVersion { get; set; }
    }
}
