/*
 * Maps AppSettings with the string Key as its primary key.
 */
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    public class AppSettingsMap : ClassMap<AppSettings>
    {
        public AppSettingsMap()
        {
            // Assigned generator: the caller must set Key before saving, and keys must be unique.
            Id(x => x.Key).GeneratedBy.Assigned();
            Map(x => x.Value);
            Map(x => x.IsEncrypted);
            Map(x => x.ModifiedTime);
        }
    }
}
