/*
 * Records per-migration file transfer totals: success and skipped file counts, bytes moved, files
 * backed up or replaced, and bytes already present. Each row points at its parent DataMigration
 * through a many-to-one reference.
 */
using FluentNHibernate.Mapping;
using System;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    public class DataMigrationCommonFiles
    {
        #region Properties

        public virtual long Id { get; protected set; }
        public virtual DataMigration DataMigration { get; set; }
        /// <summary>
        /// This is a plain column independent of the DataMigration reference, so changing one does
        /// not change the other.
        /// </summary>
        public virtual string DataMigrationId { get; set; }
        public virtual Int32 SuccessFileCount { get; set; }
        public virtual Int32 SkippedFileCount { get; set; }
        public virtual Int64 DataTransferredInBytes { get; set; }
        public virtual Int32 FileBackedUpOrReplacedCount { get; set; }
        public virtual Int64 AlreadyExistingDataInBytes { get; set; }

        #endregion
    }
    public class DataMigrationCommonFilesMap : ClassMap<DataMigrationCommonFiles>
    {
        public DataMigrationCommonFilesMap()
        {
            this.Id(x => x.Id);
            this.Map(x => x.DataMigrationId);
            this.Map(x => x.SuccessFileCount);
            this.Map(x => x.SkippedFileCount);
            this.Map(x => x.DataTransferredInBytes);
            this.Map(x => x.FileBackedUpOrReplacedCount);
            this.Map(x => x.AlreadyExistingDataInBytes);
            // Not.LazyLoad makes NHibernate fetch the parent migration together with this row,
            // instead of handing back a proxy.
            this.References(x => x.DataMigration).Not.LazyLoad();
        }
    }
}
