/*
 * Tells FluentNHibernate how to persist the domain CleanFile type. Id becomes the identifier and
 * each other listed property becomes a column of the same name, so a property missing from this
 * list is neither saved nor loaded.
 */
using Torritix.DordeTor.Client.DomainModel;
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    public class CleanFilesMap : ClassMap<CleanFile>
    {
        public CleanFilesMap()
        {
            Id(x => x.Id);
            Map(x => x.ElapsedTime);
            Map(x => x.Status);
            Map(x => x.DIY);
            Map(x => x.ScanType);
            Map(x => x.ScanSource);
            Map(x => x.LaunchContext);
            Map(x => x.ScannedFiles);
            Map(x => x.DeletedFiles);
            Map(x => x.PotentialRecoveryInMB);
            Map(x => x.RecoveredStorageInMB);
            Map(x => x.StartTime);
            Map(x => x.EndTime);
            Map(x => x.ModifiedTime);
            Map(x => x.BatchId);
        }
    }
}
