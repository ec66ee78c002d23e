/*
 * Maps all nine properties of HardwareDiagResults, including the raw ScriptResult text, with Id as
 * the key; it declares no collection of details, so the link between the two tables is mapped only
 * from the HardwareDiagResultDetails side.
 */
using Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities;
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Use this class to write data on HardwareDiagResults table
    /// </summary>
    public class HardwareDiagResultsMap : ClassMap<HardwareDiagResults>
    {
        public HardwareDiagResultsMap()
        {
            Id(x => x.Id);
            Map(x => x.ScriptResult);
            Map(x => x.ScriptResultKey);
            Map(x => x.ScriptDuration);
            Map(x => x.SourceType);
            Map(x => x.ScanSource);
            Map(x => x.LaunchContext);
            Map(x => x.ModifiedTime);
            Map(x => x.BatchId);
        }
    }
}
