/*
 * Defines one data-migration record (source machine, start and end times, status, elapsed seconds
 * and report path) and the map that persists it. The file-count and settings-count entities
 * reference it as their parent.
 */
using System;
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Entity class which maps Data migration table to store the data migration details
    /// </summary>
    [Serializable]
    public class DataMigration
    {
        #region Properties

        /// <summary>
        /// The key is a string with a public setter, so it is set in code before saving rather than
        /// produced by a numeric counter.
        /// </summary>
        public virtual string Id { get; set; }
        public virtual string ComponentType { get; set; }
        public virtual string SourcePC { get; set; }
        public virtual long StartDate { get; set; }
        public virtual long EndDate { get; set; }
        public virtual string MigrationStatus { get; set; }
        public virtual long TimeElapsedInSeconds { get; set; }
        public virtual string MigrationReportPath { get; set; }
        #endregion
    }
    public class DataMigrationMap : ClassMap<DataMigration>
    {
        public DataMigrationMap()
        {
            this.Id(x => x.Id);
            this.Map(x => x.ComponentType);
            this.Map(x => x.SourcePC);
            this.Map(x => x.StartDate);
            this.Map(x => x.EndDate);
            this.Map(x => x.MigrationStatus);
            this.Map(x => x.TimeElapsedInSeconds);
            this.Map(x => x.MigrationReportPath);
        }
    }
}
