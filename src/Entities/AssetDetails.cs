/*
 * Persistable asset record: channel, company number, product line of business and description,
 * shipped date and modification time as longs, and two retail tag flags.
 */
using System;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    [Serializable]
    public class AssetDetails
    {
        /// <summary>
        /// Protected setter; NHibernate fills in the key.
        /// </summary>
        public virtual long ID { get; protected set; }
        public virtual string LocalChannel { get; set; }
        public virtual string CompanyNumber { get; set; }
        public virtual string ProductLOB { get; set; }
        public virtual long ShippedDate { get; set; }
        public virtual string ProductLineDesc { get; set; }
        public virtual bool RetailTag { get; set; }
        public virtual bool RetailTagRegistration { get; set; }
        public virtual long ModifiedTimeUnixFormat { get; set; }
    }
}
