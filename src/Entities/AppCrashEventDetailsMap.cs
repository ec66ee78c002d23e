/*
 * Maps AppCrashEventDetails with Id as key and title, detail and time as columns; the parent
 * AppCrash is loaded eagerly.
 */
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    public class AppCrashEventDetailsMap : ClassMap<AppCrashEventDetails>
    {
        public AppCrashEventDetailsMap()
        {
            Id(x => x.Id);
            Map(x => x.EventTitle);
            Map(x => x.EventDetail);
            Map(x => x.ModifiedTime);
            References(x => x.AppCrash).Not.LazyLoad();
        }
    }
}
