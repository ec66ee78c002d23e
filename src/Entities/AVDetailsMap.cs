/*
 * Maps AVDetails through FluentNHibernate: Id is the key, using the default generator since none
 * is named here, and every other property is a plain column.
 */
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    public class AVDetailsMap : ClassMap<AVDetails>
    {
        public AVDetailsMap()
        {
            Id(x => x.Id);
            Map(x => x.ProductStatus);
            Map(x => x.IsMcAfeeAV);
            Map(x => x.ProductName);
            Map(x => x.SignatureStatus);
            Map(x => x.ProductType);
            Map(x => x.ModifiedDate);
        }
    }
}
