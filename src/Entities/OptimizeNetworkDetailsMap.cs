using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities;
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Map OptimizeNetworkDetails values to OptimizeNetworkDetails database table
    /// </summary>
    public class OptimizeNetworkDetailsMap : ClassMap<OptimizeNetworkDetails>
    {
        /// <summary>
        /// Constructor to map OptimizeNetworkDetails values to OptimizeNetworkDetails database table
        /// </summary>
        public OptimizeNetworkDetailsMap()
        {
            // Mapping properties with database table fields.
            Id(x => x.RecordId);
            // ID is an ordinary column, while the key is RecordId, so more than one row may share
            // the same ID.
            Map(x => x.ID);
            Map(x => x.Description);
            Map(x => x.OptimizationsAvailable);
            Map(x => x.OptimizationsDone);
            Map(x => x.ModifiedTime);
            // The parent OptimizeNetwork loads eagerly with each detail row, so it can be read
            // once the session is closed.
            References(x => x.OptimizeNetwork).Not.LazyLoad();
        }
    }
}
