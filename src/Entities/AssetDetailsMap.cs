/*
 * Maps AssetDetails with ID as key and each descriptive field, retail flag and long time value as
 * its own column, with no references to other entities.
 */
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    public class AssetDetailsMap : ClassMap<AssetDetails>
    {
        public AssetDetailsMap()
        {
            Id(x => x.ID);
            Map(x => x.LocalChannel);
            Map(x => x.CompanyNumber);
            Map(x => x.ProductLOB);
            Map(x => x.ShippedDate);
            Map(x => x.ProductLineDesc);
            Map(x => x.RetailTag);
            Map(x => x.RetailTagRegistration);
            Map(x => x.ModifiedTimeUnixFormat);
        }
    }
}
