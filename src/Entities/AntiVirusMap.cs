/*
 * Maps AntiVirus through FluentNHibernate with Id as the key and each scan counter, flag, status
 * string and long time field as its own column.
 */
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    public class AntiVirusMap : ClassMap<AntiVirus>
    {
        public AntiVirusMap()
        {
            // The setter is public, yet no generator is named here, so the default generator for a
            // long key applies.
            Id(x => x.Id);
            Map(x => x.FilesScanned);
            Map(x => x.VirusDetected);
            Map(x => x.VirusDeleted);
            Map(x => x.SpywareDetected);
            Map(x => x.SpywareDeleted);
            Map(x => x.SpywareMarkedToDelete);
            Map(x => x.MarkedForDeletion);
            Map(x => x.TotalUnknowns);
            Map(x => x.UploadedtoSGS);
            Map(x => x.RebootRequired);
            Map(x => x.ElapsedTime);
            Map(x => x.Status);
            Map(x => x.DIY);
            Map(x => x.ScanType);
            Map(x => x.ScanSource);
            Map(x => x.LaunchContext);
            Map(x => x.CurrentJobId);
            Map(x => x.IsSessionExpired);
            Map(x => x.StartTime);
            Map(x => x.EndTime);
            Map(x => x.ModifiedTime);
            // BatchId is a plain long column, not a reference to another entity.
            Map(x => x.BatchId);
        }
    }
}
