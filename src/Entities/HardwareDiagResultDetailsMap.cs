/*
 * Maps every property of HardwareDiagResultDetails to a column, with Id as the key and
 * HardwareDiagResults as a many-to-one link back to a parent result row, so many detail rows can
 * point at one script result.
 */
using Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities;
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Use this class to write data on HardwareDiagResultsDetails table
    /// </summary>
    public class HardwareDiagResultDetailsMap : ClassMap<HardwareDiagResultDetails>
    {
        public HardwareDiagResultDetailsMap()
        {
            Id(x => x.Id);
            Map(x => x.DeviceId);
            Map(x => x.TestName);
            Map(x => x.Type);
            Map(x => x.Description);
            Map(x => x.Capabilities);
            Map(x => x.CatagoryId);
            Map(x => x.Category);
            Map(x => x.ScriptKey);
            Map(x => x.TestDuration);
            Map(x => x.DeviceResultKey);
            Map(x => x.DeviceResult);
            Map(x => x.TestResultKey);
            Map(x => x.TestResult);
            Map(x => x.CustomerErrorCode);
            // Not.LazyLoad loads the parent HardwareDiagResults together with each detail row
            // rather than as a proxy.
            References(x => x.HardwareDiagResults).Not.LazyLoad();
        }
    }
}
