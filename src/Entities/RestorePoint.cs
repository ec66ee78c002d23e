using FluentNHibernate.Mapping;
using System;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Represents details of a restore point.
    /// </summary>
    [Serializable]
    public class RestorePoint
    {
        /// <summary>
        /// Gets the ID.
        /// </summary>
        public virtual long ID { get; protected set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// Gets or sets whether the restore point is being used for any hardware restore operation.
        /// </summary>
        public virtual bool IsUsed { get; set; }

        /// <summary>
        /// Gets or sets the sequence number of the restore point. This property denotes the order of creation of the restore point.
        /// </summary>
        public virtual uint SequenceNumber { get; set; }

        /// <summary>
        /// Gets or sets the modified time.
        /// </summary>
        public virtual long ModifiedTime { get; set; }
    }

    /// <summary>
    /// Represents the fluent hibernate mapping configuration of <see cref="RestorePoint"/>.
    /// </summary>
    public class RestorePointMap : ClassMap<RestorePoint>
    {
        /// <summary>
        /// The ID is a generated long and is separate from SequenceNumber; the order in which
        /// points were created has to be read from SequenceNumber, not from ID.
        /// </summary>
        public RestorePointMap()
        {
            Id(x => x.ID);
            Map(x => x.Name);
            Map(x => x.IsUsed);
            // SequenceNumber is a uint, so it can never be negative; how it is stored depends on
            // the database dialect in use.
            Map(x => x.SequenceNumber);
            Map(x => x.ModifiedTime);
        }
    }
}
