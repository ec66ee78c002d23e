using System;
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Represents the system program and service changes information.
    /// </summary>
    [Serializable]
    public class SystemProgramServiceChange
    {
        /// <summary>
        /// Gets the ID.
        /// </summary>
        public virtual long Id { get; protected set; }

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// Gets or sets the Status.
        /// </summary>
        public virtual string Status { get; set; }

        /// <summary>
        /// Gets or sets the Type.
        /// </summary>
        public virtual string Type { get; set; }

        /// <summary>
        /// Gets or sets the modified time.
        /// </summary>
        public virtual long ModifiedTime { get; set; }

        /// <summary>
        /// Gets or sets the system changes.
        /// </summary>
        public virtual SystemChanges SystemChanges { get; set; }
    }

    /// <summary>
    /// Represents the fluent hibernate mapping configuration of <see cref="SystemProgramServiceChange"/>.
    /// </summary>
    public class SystemProgramServiceChangeMap : ClassMap<SystemProgramServiceChange>
    {
        /// <summary>
        /// Program and service changes share one table, told apart only by the Type string.
        /// </summary>
        public SystemProgramServiceChangeMap()
        {
            Id(x => x.Id);
            Map(x => x.Name);
            Map(x => x.Status);
            Map(x => x.Type);
            Map(x => x.ModifiedTime);
            // Eager loading keeps the parent SystemChanges readable after the session closes, at
            // the cost of a join or extra query on every load.
            References(x=>x.SystemChanges).Not.LazyLoad();
        }
    }
}
