/*
 * Stores the dependency strings for one scanned driver: what it requires, what requires it, and
 * its roots. Each row is linked many-to-one to that driver's DriverScanDetails row.
 */
using System;
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// This entity class is a mapping to the table where the Driver Dependency details are stored 
    /// </summary>
    [Serializable]
    public class DriverDependency
    {
        #region Properties
        public virtual long ID { get; protected set; }
        /// <summary>
        /// Despite the name, this holds the whole DriverScanDetails object. It is stored as a
        /// foreign key and, being not lazy, is loaded with each dependency row.
        /// </summary>
        public virtual DriverScanDetails DriverDetailsID { get; set; }
        public virtual string Requires { get; set; }
        public virtual string RequiredBy { get; set; }
        public virtual string Roots { get; set; }

        #endregion
    }
    public class DriverDependencyMap : ClassMap<DriverDependency>
    {

        #region Constructors
        public DriverDependencyMap()
        {
            this.Id(x => x.ID);
            this.Map(x => x.Requires);
            this.Map(x => x.RequiredBy);
            this.Map(x => x.Roots);
            this.References<DriverScanDetails>(x => x.DriverDetailsID).Not.LazyLoad();
        }
        #endregion
    }
}
