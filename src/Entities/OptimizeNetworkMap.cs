using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities;
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Map OptimizeNetwork values to OptimizeNetwork database table
    /// </summary>
    public class OptimizeNetworkMap : ClassMap<OptimizeNetwork>
    {
        /// <summary>
        /// Constructor to map OptimizeNetwork values to OptimizeNetwork database table
        /// </summary>
        public OptimizeNetworkMap()
        {
            //Mapping properties with database table fields.
            Id(x => x.Id);
            // Id maps to the default generator, so the database supplies new keys and the detail
            // rows point to them through their OptimizeNetwork reference.
            Map(x => x.ElapsedTime);
            Map(x => x.Status);
            Map(x => x.ScanType);
            Map(x => x.DIY);
            Map(x => x.ScanSource);
            Map(x => x.LaunchContext);
            Map(x => x.OptimizationsAvailable);
            Map(x => x.OptimizationsDone);
            Map(x => x.StartTime);
            Map(x => x.EndTime);
            Map(x => x.ModifiedTime);
            Map(x => x.BatchId);
        }
    }
}
