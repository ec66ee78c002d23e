/*
 * Maps AppCrashTroubleshootingSteps with Id as key; AppCrashBsod is loaded eagerly, and since that
 * record's AppCrash is eager too, loading a step also loads its crash record.
 */
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    public class AppCrashTroubleshootingStepsMap : ClassMap<AppCrashTroubleshootingSteps>
    {
        public AppCrashTroubleshootingStepsMap()
        {
            Id(x => x.Id);
            Map(x => x.TipMessage);
            Map(x => x.TaskType);
            Map(x => x.Parameters);
            Map(x => x.ModifiedTime);
            References(x => x.AppCrashBsod).Not.LazyLoad();
        }
    }
}
