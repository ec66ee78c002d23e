using System;
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Represents the system changes information.
    /// </summary>
    [Serializable]
    public class SystemChanges
    {
        /// <summary>
        /// Gets the ID.
        /// </summary>
        public virtual long Id { get; protected set; }

        /// <summary>
        /// Gets or sets the system changes status.
        /// </summary>
        public virtual string Status { get; set; }

        /// <summary>
        /// Gets or sets the system changes Date.
        /// </summary>
        public virtual string Date { get; set; }

        /// <summary>
        /// Gets or sets the modified time.
        /// </summary>
        public virtual long ModifiedTime { get; set; }

    }

    /// <summary>
    /// Represents the fluent hibernate mapping configuration of <see cref="SystemChanges"/>.
    /// </summary>
    public class SystemChangesMap : ClassMap<SystemChanges>
    {
        /// <summary>
        /// SystemChanges is the parent row that the hardware, program/service and software change
        /// records refer to, so deleting a row here leaves those children pointing at a missing
        /// parent.
        /// </summary>
        public SystemChangesMap()
        {
            Id(x => x.Id);
            // Date is stored as text, so sorting by it follows string order, not date order,
            // unless the format happens to sort the same way.
            Map(x => x.Date);
            Map(x => x.Status);
            Map(x => x.ModifiedTime);
        }
    }
}
