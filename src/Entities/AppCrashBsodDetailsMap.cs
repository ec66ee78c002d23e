/*
 * Maps AppCrashBsodDetails with Id as key and every text field plus ModifiedTime as a column.
 */
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    public class AppCrashBsodDetailsMap : ClassMap<AppCrashBsodDetails>
    {
        public AppCrashBsodDetailsMap()
        {
            Id(x => x.Id);
            Map(x => x.Key);
            Map(x => x.Message);
            Map(x => x.Cause);
            Map(x => x.Date);
            Map(x => x.BugCheckCode);
            Map(x => x.BugCheckParams);
            Map(x => x.Driver);
            Map(x => x.DriverVersion);
            Map(x => x.Device);
            Map(x => x.ReportID);
            Map(x => x.ModifiedTime);
            // Many-to-one to the parent AppCrashDetails row, loaded eagerly with each bug-check
            // record.
            References(x => x.AppCrash).Not.LazyLoad();
        }
    }
}
