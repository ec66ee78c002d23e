using System;
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Represents the system hardware changes information.
    /// </summary>
    [Serializable]
    public class SystemHardwareChanges
    {
        /// <summary>
        /// Gets the ID.
        /// </summary>
        public virtual long Id { get; protected set; }

        /// <summary>
        /// Gets or sets the Hardware type.
        /// </summary>
        public virtual string HardwareType { get; set; }

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// Gets or sets the Type.
        /// </summary>
        public virtual string Type { get; set; }

        /// <summary>
        /// Gets or sets the Description.
        /// </summary>
        public virtual string Description { get; set; }

        /// <summary>
        /// Gets or sets the Capabilities.
        /// </summary>
        public virtual string Capabilities { get; set; }

        /// <summary>
        /// Gets or sets the DeviceID.
        /// </summary>
        public virtual string DeviceID { get; set; }
        
        /// <summary>
        /// Gets or sets the Manufacturer.
        /// </summary>
        public virtual string Manufacturer { get; set; }
        
        /// <summary>
        /// Gets or sets the Model.
        /// </summary>
        public virtual string Model { get; set; }
        
        /// <summary>
        /// Gets or sets the parent device ID.
        /// </summary>
        public virtual string ParentDeviceId { get; set; }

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
    /// Represents the fluent hibernate mapping configuration of <see cref="SystemHardwareChanges"/>.
    /// </summary>
    public class SystemHardwareChangesMap : ClassMap<SystemHardwareChanges>
    {
        /// <summary>
        /// One row per changed device, tied to its SystemChanges parent through a foreign key
        /// column.
        /// </summary>
        public SystemHardwareChangesMap()
        {
            Id(x => x.Id);
            Map(x => x.HardwareType);
            Map(x => x.Name);
            Map(x => x.Type);
            Map(x => x.Description);
            Map(x => x.Capabilities);
            Map(x => x.DeviceID);
            Map(x => x.Manufacturer);
            Map(x => x.Model);
            // ParentDeviceId is a plain string, not a reference, so no foreign key links a device
            // to its parent device.
            Map(x => x.ParentDeviceId);
            Map(x => x.ModifiedTime);
            // Not.LazyLoad makes NHibernate load the SystemChanges parent together with this row,
            // so the parent can still be read after the session closes; the cost is an extra join
            // or query on every load.
            References(x=>x.SystemChanges).Not.LazyLoad();
        }

    }
}
