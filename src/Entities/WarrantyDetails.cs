using System;
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Represents the warranty details.
    /// </summary>
    [Serializable]
    public class WarrantyDetails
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
        public virtual long ModifiedTimeUnixFormat { get; set; }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        public virtual string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the warranty subscription enabled status.
        /// </summary>
        public virtual bool SubscriptionEnabled { get; set; }

        /// <summary>
        /// Gets or sets the warranty elevation status.
        /// </summary>
        public virtual bool IsElevated { get; set; }

        /// <summary>
        /// Gets or sets the warranty BU Id.
        /// </summary>
        public virtual string BUId { get; set; }

        /// <summary>
        /// Gets or sets the warranty status code.
        /// </summary>
        public virtual string StatusCode { get; set; }

        /// <summary>
        /// Gets or sets the warranty last updated time in Unix time.
        /// </summary>
        public virtual long LastUpdatedTimeUnixFormat { get; set; }
    }

    /// <summary>
    /// Represents the fluent hibernate mapping configuration of <see cref="WarrantyDetails"/>.
    /// </summary>
    public class WarrantyDetailsMap : ClassMap<WarrantyDetails>
    {
        /// <summary>
        /// WarrantyList is a separate class with no map in this file; only WarrantyDetails is
        /// stored through this mapping.
        /// </summary>
        public WarrantyDetailsMap()
        {
            Id(x => x.Id);
            Map(x => x.Status);
            // The start and expiry dates are strings, so this mapping does no date parsing or
            // validation.
            Map(x => x.StartDate);
            Map(x => x.ExpiryDate);
            // There are two Unix-time columns: ModifiedTimeUnixFormat for the row and
            // LastUpdatedTimeUnixFormat for the warranty data; each must be set by the caller.
            Map(x => x.ModifiedTimeUnixFormat);
            Map(x => x.DisplayName);
            Map(x => x.SubscriptionEnabled);
            // A bool column, so an unset value is stored as false.
            Map(x => x.IsElevated);
            Map(x => x.BUId);
            Map(x => x.StatusCode);
            Map(x => x.LastUpdatedTimeUnixFormat);
        }
    }
}
