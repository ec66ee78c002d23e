using System;
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Represents the system hardware changes properties information.
    /// </summary>
    [Serializable]
    public class SystemHardwarePropertyChanges
    {
        /// <summary>
        /// Gets the ID.
        /// </summary>
        public virtual long Id { get; protected set; }

        /// <summary>
        /// Gets or sets the property key.
        /// </summary>
        public virtual string Key { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public virtual string Value { get; set; }

        /// <summary>
        /// Gets or sets the parent key.
        /// </summary>
        public virtual string ParentKey { get; set; }

        /// <summary>
        /// Gets or sets the modified time.
        /// </summary>
        public virtual long ModifiedTime { get; set; }

        /// <summary>
        /// Gets or sets the system hardware change.
        /// </summary>
        public virtual SystemHardwareChanges SystemHardwareChange { get; set; }
    }

    /// <summary>
    /// Represents the fluent hibernate mapping configuration of <see cref="SystemHardwarePropertyChanges"/>
    /// </summary>
    public class SystemHardwarePropertyChangesMap : ClassMap<SystemHardwarePropertyChanges>
    {
        /// <summary>
        /// Each property row belongs to one SystemHardwareChanges row and is loaded together with
        /// that parent.
        /// </summary>
        public SystemHardwarePropertyChangesMap()
        {
            Id(x => x.Id);
            Map(x => x.Key);
            Map(x => x.Value);
            Map(x => x.Name);
            // ParentKey is a free string with no constraint, so it is not checked against any Key.
            Map(x => x.ParentKey);
            Map(x => x.ModifiedTime);
            // The parent is fetched eagerly, and it fetches its own SystemChanges eagerly as well,
            // so loading one property row loads all three levels.
            References(x=>x.SystemHardwareChange).Not.LazyLoad();
        }

    }
}
