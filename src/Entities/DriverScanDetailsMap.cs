/*
 * Tells FluentNHibernate how to persist DriverScanDetails. The constructor declares all of it:
 * RecordID as the identifier, each listed property as its own column, and DriverScan as a
 * many-to-one link to the scan the row belongs to. Any property of DriverScanDetails left off this
 * list is neither saved nor loaded.
 */
using Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities;
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    ///  Use this class to write data on driverscandetails table
    /// </summary>
    public class DriverScanDetailsMap : ClassMap<DriverScanDetails>
    {
        public DriverScanDetailsMap()
        {
            // RecordID is the identifier, so NHibernate matches rows to objects in a session by it
            // and it must be unique per row.
            Id(x => x.RecordID);
            // The mappings from DriverTorritixVersion through BsodVersion match
            // InventoryDetailsMap property for property and in the same order.
            Map(x => x.DriverTorritixVersion);
            Map(x => x.DriverId);
            Map(x => x.DriverTitle);
            Map(x => x.DriverReleaseDate);
            Map(x => x.DriverDescription);
            Map(x => x.DriverCategory);
            Map(x => x.DriverCategoryName);
            Map(x => x.DriverType);
            Map(x => x.DriverTypeName);
            Map(x => x.RebootRequired);
            Map(x => x.CatalogVersion);
            Map(x => x.DriverImportanceLevel);
            Map(x => x.DriverUniqeID);
            Map(x => x.DriverSize);
            Map(x => x.FileName);
            Map(x => x.DownloadUrl);
            Map(x => x.ModifiedTime);
            Map(x => x.ImportantUrl);
            Map(x => x.HashAlgorithm);
            Map(x => x.HashValue);
            Map(x => x.SortOrder);
            Map(x => x.IsInventoryComponent);
            Map(x => x.ComponentIdMatchingInventory);
            Map(x => x.Dependencies);
            Map(x => x.InventoryVersion);
            Map(x => x.IsDependency);
            Map(x => x.HasDependency);
            Map(x => x.IsDockUpdate);
            Map(x => x.IsIsvLocked);
            Map(x => x.PluginId);
            Map(x => x.SharedModules);
            Map(x => x.IsBSodCausing);
            Map(x => x.IsPowerAdapterRequired);
            Map(x => x.DeviceDescription);
            Map(x => x.BsodRate);
            Map(x => x.BsodVersion);
            // These three mappings are the only ones that InventoryDetailsMap does not have.
            Map(x => x.IsBiosPasswordSet);
            Map(x => x.ReclassifiedDriverImportance);
            Map(x => x.BiosCodeStatus);
            // Not.LazyLoad makes NHibernate fetch the referenced DriverScan together with each
            // details row instead of handing back a proxy, so the scan can still be read after the
            // session that loaded the row is closed.
            References(x => x.DriverScan).Not.LazyLoad();
        }
    }
}
