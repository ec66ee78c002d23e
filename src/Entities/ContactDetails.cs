/*
 * Defines a contact-details record and its FluentNHibernate mapping. The map's constructor names
 * each property NHibernate reads and writes, and every member is virtual so NHibernate can build
 * lazy proxies around the entity.
 */
using System;
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    [Serializable]
    public class ContactDetails
    {
        #region Properties
        /// <summary>
        /// With a protected setter, NHibernate fills the key. Application code can read it but not
        /// assign it.
        /// </summary>
        public virtual int Id { get; protected set; }
        public virtual string Type { get; set; }
        public virtual string FirstName { get; set; }
        public virtual string LastName { get; set; }
        public virtual string PrimaryEmail { get; set; }
        public virtual string AlternateEmail { get; set; }
        public virtual string PrimaryPhone { get; set; }
        public virtual string AlternatePhone { get; set; }
        public virtual string PreferedMethod { get; set; }
        public virtual string PreferedContactTime { get; set; }
        public virtual string TimeZone { get; set; }
        /// <summary>
        /// Because this is a long, the time is stored as a raw number, and the mapping does no date
        /// conversion.
        /// </summary>
        public virtual long ModifiedTimeUnixFormat { get; set; }
        #endregion
    }
    public class ContactDetailsMap : ClassMap<ContactDetails>
    {
        #region Constructors
        public ContactDetailsMap()
        {
            this.Id(x => x.Id);
            this.Map(x => x.Type);
            this.Map(x => x.FirstName);
            this.Map(x => x.LastName);
            this.Map(x => x.PrimaryEmail);
            this.Map(x => x.AlternateEmail);
            this.Map(x => x.PrimaryPhone);
            this.Map(x => x.AlternatePhone);
            this.Map(x => x.PreferedMethod);
            this.Map(x => x.PreferedContactTime);
            this.Map(x => x.TimeZone);
            this.Map(x => x.ModifiedTimeUnixFormat);
        }
        #endregion
    }
}
