using FluentNHibernate.Mapping;
using System;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Represents the registration specific details.
    /// </summary>
    [Serializable]
    public class RegistrationDetails
    {
        /// <summary>
        /// Gets the ID.
        /// </summary>
        public virtual int Id { get; protected set; }

        /// <summary>
        /// Gets or sets the connection string.
        /// </summary>
        public virtual string ConnectionString { get; set; }

        /// <summary>
        /// Gets or sets the registration ID.
        /// </summary>
        public virtual string RegistrationId { get; set; }

        /// <summary>
        /// Gets or sets the last modified time.
        /// </summary>
        public virtual long ModifiedTimeUnixFormat { get; set; }

        /// <summary>
        /// Gets or sets the IsAnonymousRegistration.
        /// </summary>
        public virtual bool IsAnonymousRegistration { get; set; }

        /// <summary>
        /// Gets or sets the StatusCode.
        /// </summary>
        public virtual string StatusCode { get; set; }

        /// <summary>
        /// Gets or sets the StatusMessage.
        /// </summary>
        public virtual string StatusMessage { get; set; }
    }

    /// <summary>
    /// Represents the fluent hibernate mapping configuration of <see cref="RegistrationDetails"/>.
    /// </summary>
    public class RegistrationDetailsMap : ClassMap<RegistrationDetails>
    {
        /// <summary>
        /// The columns are listed in a different order than the properties are declared; that is
        /// harmless because NHibernate matches columns by name, not by position.
        /// </summary>
        public RegistrationDetailsMap()
        {
            Id(x => x.Id);
            Map(x => x.RegistrationId);
            Map(x => x.ConnectionString);
            // A bool column always has a value, so a row saved without setting
            // IsAnonymousRegistration reads back as false rather than as unknown.
            Map(x => x.IsAnonymousRegistration);
            Map(x => x.ModifiedTimeUnixFormat);
            // StatusCode and StatusMessage are free text, so this mapping imposes no fixed set of
            // codes on them.
            Map(x => x.StatusCode);
            Map(x => x.StatusMessage);
        }
    }
}
