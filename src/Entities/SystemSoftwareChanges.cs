using System;
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Represents the system software updates information.
    /// </summary>
    [Serializable]
    public class SystemSoftwareChanges
    {
        /// <summary>
        /// Gets the ID.
        /// </summary>
        public virtual long Id { get; protected set; }

        /// <summary>
        /// Gets or sets the system software changes program name.
        /// </summary>
        public virtual string ProgramName { get; set; }

        /// <summary>
        /// Gets or sets the system software changes program type.
        /// </summary>
        public virtual string ProgramType { get; set; }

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
    /// Represents the fluent hibernate mapping configuration of <see cref="SystemSoftwareChanges"/>
    /// </summary>
    public class SystemSoftwareChangesMap : ClassMap<SystemSoftwareChanges>
    {
        /// <summary>
        /// One row per changed program, tied to its SystemChanges parent.
        /// </summary>
        public SystemSoftwareChangesMap()
        {
            Id(x => x.Id);
            Map(x => x.ProgramName);
            Map(x => x.ProgramType);
            Map(x => x.ModifiedTime);
            // The parent is loaded eagerly, so reading it outside an open session does not need
            // the session.
            References(x=>x.SystemChanges).Not.LazyLoad();
        }

    }
}
