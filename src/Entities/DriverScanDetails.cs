using System;
using FluentNHibernate.Mapping;
using Torritix.DordeTor.Client.DomainModel;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// This entity class is a mapping to the table where the Driver Scan Details are stored 
    /// </summary>
    [Serializable]
    public class DriverScanDetails
    {

        #region Properties
        /// <summary>
        /// This property holds the database ID
        /// </summary>
        public virtual long RecordID { get; set; }

        /// <summary>
        /// This property hold sthe ID mapping so as to update the parent details
        /// </summary>
        public virtual DriverScan DriverScan { get; set; }

        /// <summary>
        /// This property holds the device description
        /// </summary>
        public virtual string DeviceDescription { get; set; }

        /// <summary>
        /// This property holds the Driver Torritix version 
        /// </summary>
        public virtual string DriverTorritixVersion { get; set; }

        /// <summary>
        /// This property holds the Driver ID
        /// </summary>
        public virtual string DriverId { get; set; }

        /// <summary>
        /// This property holds the Driver title
        /// </summary>
        public virtual string DriverTitle { get; set; }

        /// <summary>
        /// This property holds the Driver release date
        /// </summary>
        public virtual string DriverReleaseDate { get; set; }

        /// <summary>
        /// This property holds the Driver description
        /// </summary>
        public virtual string DriverDescription { get; set; }

        /// <summary>
        /// This property holds the Driver category
        /// </summary>
        public virtual string DriverCategory { get; set; }

        /// <summary>
        /// This property holds the Driver type
        /// </summary>
        public virtual string DriverType { get; set; }

        /// <summary>
        /// This property holds the Catalog version
        /// </summary>
        public virtual string CatalogVersion { get; set; }

        /// <summary>
        /// This property holds the Driver importance level
        /// </summary>
        public virtual string DriverImportanceLevel { get; set; }

        /// <summary>
        /// This property holds the unique ID
        /// </summary>
        public virtual string DriverUniqeID { get; set; }

        /// <summary>
        /// This property holds the Driver size
        /// </summary>
        public virtual string DriverSize { get; set; }

        /// <summary>
        /// This property holds the Reboot requirement details
        /// </summary>
        public virtual bool RebootRequired { get; set; }

        /// <summary>
        /// This property holds the File name
        /// </summary>
        public virtual string FileName { get; set; }

        /// <summary>
        /// This property holds the Download URL of the file
        /// </summary>
        public virtual string DownloadUrl { get; set; }

        /// <summary>
        /// This property holds the Last Modified date
        /// </summary>
        public virtual long ModifiedTime { get; set; }

        /// <summary>
        /// This property holds the Important URL
        /// </summary>
        public virtual string ImportantUrl { get; set; }

        /// <summary>
        /// This property holds the Hash Algorithm used for checking the File integrity
        /// </summary>
        public virtual string HashAlgorithm { get; set; }

        /// <summary>
        /// This property holds the Hash value cross checking the File integrity
        /// </summary>
        public virtual string HashValue { get; set; }

        /// <summary>
        /// This property holds the inventory component information
        /// </summary>
        public virtual bool IsInventoryComponent { get; set; }

        /// <summary>
        /// This property holds the sort order columns
        /// </summary>
        public virtual long SortOrder { get; set; }

        /// <summary>
        /// Reference ID for Inventory
        /// </summary>
        public virtual string ComponentIdMatchingInventory { get; set; }

        /// <summary>
        /// This property holds the dependencies for this app.
        /// </summary>
        public virtual string Dependencies { get; set; }

        /// <summary>
        /// This property holds the inventory version for this driver
        /// </summary>
        public virtual string InventoryVersion { get; set; }

        /// <summary>
        /// This property holds whether the driver is dependency
        /// </summary>
        public virtual bool IsDependency { get; set; }

        /// <summary>
        /// This property holds whether the driver has any dependency
        /// </summary>
        public virtual bool HasDependency { get; set; }

        /// <summary>
        /// This property holds whether the driver is dock update component
        /// </summary>
        public virtual bool IsDockUpdate { get; set; }

        /// <summary>
        /// This property holds whether the driver is Isv Locked
        /// </summary>
        public virtual bool IsIsvLocked { get; set; }

        /// <summary>
        /// This property holds PluginId of the driver
        /// </summary>
		public virtual string PluginId { get; set; }

        /// <summary>
        /// This property holds the shared modules
        /// </summary>
        public virtual string SharedModules { get; set; }

        /// <summary>
        /// This property holds the driver type name
        /// </summary>
        public virtual string DriverTypeName { get; set; }

        /// <summary>
        /// This property holds the driver category name
        /// </summary>
        public virtual string DriverCategoryName { get; set; }

        /// <summary>
        /// This property holds whether the driver is BSod Causing or not
        /// </summary>
        public virtual bool IsBSodCausing { get; set; }

        /// <summary>
        /// This property holds whether the driver requires Power Adapter or not
        /// </summary>
        public virtual bool IsPowerAdapterRequired { get; set; }

        /// <summary>
        /// This property holds the bsod rate
        /// </summary>
        public virtual string BsodRate { get; set; }

        /// <summary>
        /// This property holds the Bsod version
        /// </summary>
        public virtual string BsodVersion { get; set; }

        /// <summary>
        /// This property holds the BIOS password set
        /// </summary>
        public virtual string IsBiosPasswordSet { get; set; }

        /// <summary>
        /// This property holds the reclassified driver importance for dordetor
        /// </summary>
        public virtual string ReclassifiedDriverImportance { get; set; }

        /// <summary>
        /// This property holds the bios code status
        /// </summary>
        public virtual EBiosCodeStatus BiosCodeStatus { get; set; }

        #endregion
    }
}
