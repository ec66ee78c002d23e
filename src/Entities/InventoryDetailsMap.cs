/*
 * Maps InventoryDetails onto its table. RecordID is the key, each listed property becomes a
 * column, and DriverScan is a many-to-one link to the scan that owns the row.
 */
using Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities;
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Use this class to write data on InventoryDetails table
    /// </summary>
    public class InventoryDetailsMap : ClassMap<InventoryDetails>
    {
        public InventoryDetailsMap()
        {
            // RecordID, not DriverId, is the identifier, and nothing here makes DriverId unique,
            // so several rows may carry the same DriverId.
            Id(x => x.RecordID);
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
            // Not.LazyLoad fetches the owning DriverScan with each row instead of a proxy, so
            // callers can read it after the session closes; DriverScanDetailsMap declares the same
            // link.
            References(x => x.DriverScan).Not.LazyLoad();
        }
    }
}
