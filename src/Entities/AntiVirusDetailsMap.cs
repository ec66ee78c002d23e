/*
 * Maps AntiVirusDetails with RecordId as key; the ID property is a plain column, not the key.
 */
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    public class AntiVirusDetailsMap : ClassMap<AntiVirusDetails>
    {
        public AntiVirusDetailsMap()
        {
            Id(x => x.RecordId);
            Map(x => x.ID);
            Map(x => x.Description);
            Map(x => x.Path);
            Map(x => x.AvGroup);
            Map(x => x.IsIgnore);
            Map(x => x.IsFix);
            Map(x => x.ModifiedTime);

            // Many-to-one to AntiVirus, loaded eagerly instead of as a lazy proxy.
            References(x => x.AntiVirus).Not.LazyLoad();
        }
    }
}
