using System;
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Represents an entry of the warranty list.
    /// </summary>
    [Serializable]
    public class WarrantyList
    {
        /// <summary>
        /// Gets the ID.
        /// </summary>
        public virtual int Id { get; protected set; }

        /// <summary>
        /// Gets or sets the warranty Status.
        /// </summary>
        public virtual string Status { get; set; }

        /// <summary>
        /// Gets or sets the warranty start date.
        /// </summary>
        public virtual string StartDate { get; set; }

        /// <summary>
        /// Gets or sets the warranty expiry date.
        /// </summary>
        public virtual string ExpiryDate { get; set; }

        /// <summary>
        /// Gets or sets the modified time.
        /// </summary>
        public virtual long ModifiedTime { get; set; }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        public virtual string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the warranty subscription enabled status.
        /// </summary>
        public virtual bool SubscriptionEnabled { get; set; }

        /// <summary>
        /// Gets or sets the warranty region id.
        /// </summary>
        public virtual string RegionId { get; set; }

        /// <summary>
        /// Gets or sets the warranty BU Id.
        /// </summary>
        public virtual string BUId { get; set; }

        /// <summary>
        /// Gets or sets the warranty service level code.
        /// </summary>
        public virtual string ServiceLevelCode { get; set; }

        /// <summary>
        /// Gets or sets the warranty status description.
        /// </summary>
        public virtual string StatusDescription { get; set; }
    }
}
