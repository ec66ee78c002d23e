/*
 * Holds settings-transfer totals for one migration: migrated and skipped setting counts and bytes
 * moved. A many-to-one link to the parent DataMigration loads eagerly.
 */
using System;
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    [Serializable]
    public class DataMigrationSettings
    {
        public virtual long Id { get; protected set; }
        public virtual DataMigration DataMigration { get; set; }
        /// <summary>
        /// This is stored in its own column alongside the reference below, and NHibernate does not
        /// derive either value from the other.
        /// </summary>
        public virtual string DataMigrationId { get; set; }
        public virtual Int32 SuccessSettingsCount { get; set; }
        public virtual Int32 SkippedSettingsCount { get; set; }
        public virtual Int64 DataTransferredInBytes { get; set; }
    }
    public class DataMigrationSettingsMap : ClassMap<DataMigrationSettings>
    {
        public DataMigrationSettingsMap()
        {
            this.Id(x => x.Id);
            this.Map(x => x.DataMigrationId);
            this.Map(x => x.SuccessSettingsCount);
            this.Map(x => x.SkippedSettingsCount);
            this.Map(x => x.DataTransferredInBytes);
            this.References(x => x.DataMigration).Not.LazyLoad();
        }
    }
}
