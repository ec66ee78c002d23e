using System;
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Represents the system software updates properties information.
    /// </summary>
    [Serializable]
    public class SystemSoftwarePropertyChanges
    {
        /// <summary>
        /// Gets the ID.
        /// </summary>
        public virtual long Id { get; protected set; }

        /// <summary>
        /// Gets or sets the localized name.
        /// </summary>
        public virtual string LocalizedName { get; set; }

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public virtual string Value { get; set; }

        /// <summary>
        /// Gets or sets the modified time.
        /// </summary>
        public virtual long ModifiedTime { get; set; }

        /// <summary>
        /// Gets or sets the software changes.
        /// </summary>
        public virtual SystemSoftwareChanges SoftwareChanges { get; set; }

    }

    /// <summary>
    /// Represents the fluent hibernate mapping configuration of <see cref="SystemSoftwarePropertyChanges"/>
    /// </summary>
    public class SystemSoftwarePropertyChangesMap : ClassMap<SystemSoftwarePropertyChanges>
    {
        /// <summary>
        /// Each property row belongs to one SystemSoftwareChanges row through the SoftwareChanges
        /// reference.
        /// </summary>
        public SystemSoftwarePropertyChangesMap()
        {
            Id(x => x.Id);
            Map(x => x.LocalizedName);
            Map(x => x.Value);
            Map(x => x.ModifiedTime);
            // Eager loading goes two levels up: the software change row and then its SystemChanges
            // parent.
            References(x => x.SoftwareChanges).Not.LazyLoad();
        }

    }
}
