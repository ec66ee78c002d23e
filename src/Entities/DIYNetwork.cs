/*
 * Defines a DIYNetwork row (type, status, free-text info and a numeric modified time) plus the
 * FluentNHibernate map that persists each property under its own name.
 */
using System;
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Db class for DIYNetwork
    /// </summary>
    [Serializable]
    public class DIYNetwork
    {
        #region Constructor
        /// <summary>
        /// NHibernate calls this parameterless constructor when it materialises a row.
        /// </summary>
        public DIYNetwork() { }
        #endregion

        #region Properties

        public virtual long Id { get; set; }
        public virtual string DIYType { get; set; }
        public virtual string Status { get; set; }
        public virtual string Info { get; set; }
        public virtual long ModifiedTime { get; set; }


        #endregion
    }

    /// <summary>
    /// Mapping class for DIYNetwork
    /// </summary>
    public class DIYNetworkMap : ClassMap<DIYNetwork>
    {
        #region Constructor
        public DIYNetworkMap()
        {
            this.Id(x => x.Id);
            this.Map(x => x.DIYType);
            this.Map(x => x.Status);
            this.Map(x => x.Info);
            this.Map(x => x.ModifiedTime);
        }
        #endregion
    }
}
