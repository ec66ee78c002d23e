/*
 * Maps DomainModel.CleanFileDetails from this Entities namespace, with RecordId as key and ID,
 * counts, megabyte sizes, description and time as columns.
 */
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    public class CleanFileDetailsMap : ClassMap<DomainModel.CleanFileDetails>
    {
        public CleanFileDetailsMap()
        {
            Id(x => x.RecordId);
            Map(x => x.ID);
            Map(x => x.AvailableCount);
            Map(x => x.SuccessCount);
            Map(x => x.ReclaimedInMB);
            Map(x => x.PotentialRecoveryInMB);
            Map(x => x.Description);
            Map(x => x.ModifiedTime);
            // The CleanFile reference is loaded eagerly.
            References(x => x.CleanFile).Not.LazyLoad();
        }
    }
}
