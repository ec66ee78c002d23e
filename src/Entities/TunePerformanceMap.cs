/*
 * Maps the tune-performance run entity and its detail rows to database tables with Fluent
 * NHibernate. Each detail row points back to its parent run through a many-to-one reference.
 */
using Torritix.DordeTor.Client.DomainModel;
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    public class TunePerformanceDetailsMap : ClassMap<TunePerformanceDetails>
    {
        public TunePerformanceDetailsMap()
        {
            // RecordId is the primary key, so ID is an ordinary column here, and this mapping sets
            // no uniqueness rule on it.
            Id(x => x.RecordId);
            Map(x => x.ID);
            Map(x => x.Description);
            Map(x => x.OptimizationsAvailable);
            Map(x => x.OptimizationsDone);
            Map(x => x.ModifiedTime);
            // Not.LazyLoad makes NHibernate load the parent run together with each detail row
            // instead of creating a lazy proxy for it.
            References<TunePerformance>(x => x.TunePerformance).Not.LazyLoad();
        }
    }

    /// <summary>
    /// Represents the fluent hibernate mapping configuration of <see cref="TunePerformance"/>
    /// </summary>
    public class TunePerformanceMap : ClassMap<TunePerformance>
    {
        public TunePerformanceMap()
        { 
            Id(x => x.Id);
            Map(x => x.ElapsedTime);
            Map(x => x.Status);
            Map(x => x.DIY);
            Map(x => x.ScanType);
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
