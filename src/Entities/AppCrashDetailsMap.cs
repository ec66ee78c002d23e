/*
 * Maps AppCrashDetails with Id as key; DateTime, Status and ModifiedTime are plain columns, and it
 * holds no references itself.
 */
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    public class AppCrashDetailsMap : ClassMap<AppCrashDetails>
    {
        public AppCrashDetailsMap()
        {
            Id(x => x.Id);
            Map(x => x.DateTime);
            Map(x => x.Status);
            Map(x => x.ModifiedTime);
        }
    }
}
