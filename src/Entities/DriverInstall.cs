using System;
using FluentNHibernate.Mapping;
namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// This entity class is a mapping to the table where the Driver Install details are stored 
    /// </summary>
    [Serializable]
    public class DriverInstall
    {
        #region Properties
        /// <summary>
        /// Gets or sets the install id
        /// </summary>
        public virtual long ID { get; protected set; }

        /// <summary>
        /// Gets or sets the scan details
        /// </summary>
        public virtual DriverScanDetails DriverScanDetails { get; set; }

        /// <summary>
        /// Gets or sets the install type
        /// </summary>
        public virtual string InstallType { get; set; }

        /// <summary>
        /// Gets or sets the launch context
        /// </summary>
        public virtual string LaunchContext { get; set; }

        /// <summary>
        /// Gets or sets the installation status
        /// </summary>
        public virtual string InstallationStatus { get; set; }

        /// <summary>
        /// Gets or sets the Restorepoint Id
        /// </summary>
        public virtual RestorePoint RestorePoint { get; set; }

        /// <summary>
        /// Gets or sets the last modified time
        /// </summary>
        public virtual long ModifiedTime { get; set; }

        /// <summary>
        /// Gets or sets the OnecommandmInstallation ReturnCode
        /// </summary>
        public virtual string InstallationReturnCode { get; set; }

        /// <summary>
        /// Session Id
        /// </summary>
        public virtual string SessionId { get; set; }

        #endregion
    }
    /// <summary>
    /// Property order in the map differs from the class; FluentNHibernate binds by property, so the
    /// order carries no meaning.
    /// </summary>
    public class DriverInstallMap : ClassMap<DriverInstall>
    {

        #region Constructors
        public DriverInstallMap()
        {
            this.Id(x => x.ID);
            this.Map(x => x.InstallationStatus);
            this.Map(x => x.ModifiedTime);
            this.Map(x => x.InstallType);
            this.Map(x => x.LaunchContext);
            this.Map(x => x.InstallationReturnCode);
            this.Map(x => x.SessionId);
            // Both references load eagerly, so reading an install also loads its scan detail and
            // restore point in the same fetch.
            this.References(x => x.DriverScanDetails).Not.LazyLoad();
            // RestorePoint's own mapping is needed for this reference to resolve; a null value
            // leaves the foreign key column empty.
            this.References(x => x.RestorePoint).Not.LazyLoad();
        }
        #endregion
    }
}
