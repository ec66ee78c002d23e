/*
 * Maps the WarrantyList entity with FluentNHibernate: Id becomes the primary key and each listed
 * property becomes a column under the library's default naming conventions.
 */
using FluentNHibernate.Mapping;
using System.Linq.Expressions;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    public class WarrantyListMap : ClassMap<WarrantyList>
    {
        public WarrantyListMap()
        {
            // map primary key
            Id(x => x.Id);

            // map other properties
            Map(x => x.Status);
            Map(x => x.StartDate);
            Map(x => x.ExpiryDate);
            Map(x => x.ModifiedTime);
            Map(x => x.DisplayName);
            Map(x => x.SubscriptionEnabled);
            Map(x => x.RegionId);
            Map(x => x.BUId);
            Map(x => x.ServiceLevelCode);
            // Properties not listed in this constructor are not persisted by this mapping.
            Map(x => x.StatusDescription);
        }
    }
}
