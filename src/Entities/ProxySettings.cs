using FluentNHibernate.Mapping;
using System;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Represents the proxy settings related details.
    /// </summary>
    [Serializable]
    public class ProxySettings
    {
        /// <summary>
        /// Gets the ID.
        /// </summary>
        public virtual int Id { get; protected set; }

        /// <summary>
        /// Gets or sets the connection type.
        /// </summary>
        public virtual string ConnectionType { get; set; }

        /// <summary>
        /// Gets or sets the proxy type.
        /// </summary>
        public virtual string ProxyType { get; set; }

        /// <summary>
        /// Gets or sets the address.
        /// </summary>
        public virtual string Address { get; set; }

        /// <summary>
        /// Gets or sets the port.
        /// </summary>
        public virtual int Port { get; set; }

        /// <summary>
        /// Gets or sets the domain name.
        /// </summary>
        public virtual string DomainName { get; set; }

        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
        public virtual string UserName { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        public virtual string Password { get; set; }

        /// <summary>
        /// Gets or sets the modified time.
        /// </summary>
        public virtual long ModifiedTimeUnixFormat { get; set; }
    }

    /// <summary>
    /// Represents the fluent hibernate mapping configuration of <see cref="ProxySettings"/>
    /// </summary>
    public class ProxySettingsMap : ClassMap<ProxySettings>
    {
        /// <summary>
        /// One row per saved proxy configuration, keyed by a generated integer Id that callers
        /// never set.
        /// </summary>
        public ProxySettingsMap()
        {
            Id(x => x.Id);
            Map(x => x.ConnectionType);
            Map(x => x.ProxyType);
            Map(x => x.Address);
            // Port is a non-nullable int, so an unset port is stored as 0 rather than as an empty
            // column.
            Map(x => x.Port);
            Map(x => x.DomainName);
            Map(x => x.UserName);
            // Password is mapped like every other string column; this mapping adds no
            // transformation, so the value is stored exactly as the property holds it.
            Map(x => x.Password);
            // The "UnixFormat" suffix is part of the column name; changing it here breaks reads of
            // existing rows.
            Map(x => x.ModifiedTimeUnixFormat);
        }
    }
}
