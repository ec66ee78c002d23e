/*
 * Maps AntiVirusPreferences with ID as key and group, safe flag and time as columns; the AntiVirus
 * reference is many-to-one and loaded eagerly.
 */
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    public class AntiVirusPreferencesMap : ClassMap<AntiVirusPreferences>
    {
        public AntiVirusPreferencesMap()
        {
            Id(x => x.ID);
            Map(x => x.AvGroup);
            Map(x => x.IsSafe);
            Map(x => x.ModifiedTime);
            References(x => x.AntiVirus).Not.LazyLoad();
        }
    }
}
