using System;
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{

    /// <summary>
    /// This entity class is a mapping to the table where all the Driver Scan details are stored 
    /// </summary>
    [Serializable]
    public class DriverScan
    {
        #region Properties
        /// <summary>
        /// The protected setter leaves the key to NHibernate, which fills it when the scan is first
        /// saved.
        /// </summary>
        public virtual long ID { get; protected set; }
        public virtual string ScanType { get; set; }
        public virtual int AvailableDriversForUpdate { get; set; }
        public virtual string Status { get; set; }
        public virtual string LaunchContext { get; set; }
        public virtual long StartTime { get; set; }
        public virtual long EndTime { get; set; }
        public virtual long ModifiedTime { get; set; }
        public virtual string SessionId { get; set; }
        /// <summary>
        /// BatchID is used to tie a bunch of perform optimization/driver scan action.
        /// </summary>
        public virtual long BatchId { get; set; }
        #endregion
    }
    public class DriverScanMap : ClassMap<DriverScan>
    {

        #region Constructors
        public DriverScanMap()
        {
            // Times are stored as long values, and a scan still in progress keeps whatever EndTime
            // callers last wrote.
            this.Id(x => x.ID);
            this.Map(x => x.ScanType);
            this.Map(x => x.AvailableDriversForUpdate);
            this.Map(x => x.Status);
            this.Map(x => x.LaunchContext);
            this.Map(x => x.StartTime);
            this.Map(x => x.EndTime);
            this.Map(x => x.ModifiedTime);
            this.Map(x => x.SessionId);
            this.Map(x => x.BatchId);
        }
        #endregion
    }
}
