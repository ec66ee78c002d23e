using FluentNHibernate.Mapping;
using System;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Represents the shipping related details.
    /// </summary>
    [Serializable]
    public class ShippingDetails
    {
        /// <summary>
        /// Gets the ID.
        /// </summary>
        public virtual int Id { get; protected set; }

        /// <summary>
        /// Gets or sets the company name.
        /// </summary>
        public virtual string CompanyName { get; set; }

        /// <summary>
        /// Gets or sets the address 1.
        /// </summary>
        public virtual string Address1 { get; set; }

        /// <summary>
        /// Gets or sets the address 2.
        /// </summary>
        public virtual string Address2 { get; set; }

        /// <summary>
        /// Gets or sets the address 3.
        /// </summary>
        public virtual string Address3 { get; set; }

        /// <summary>
        /// Gets or sets the city.
        /// </summary>
        public virtual string City { get; set; }

        /// <summary>
        /// Gets or sets the state code.
        /// </summary>
        public virtual string StateCode { get; set; }

        /// <summary>
        /// Gets or sets the state description.
        /// </summary>
        public virtual string StateDescription { get; set; }

        /// <summary>
        /// Gets or sets the country code.
        /// </summary>
        public virtual string CountryCode { get; set; }

        /// <summary>
        /// Gets or sets the zip.
        /// </summary>
        public virtual string Zip { get; set; }

        /// <summary>
        /// Gets or sets the cnpj.
        /// </summary>
        public virtual string Cnpj { get; set; }

        /// <summary>
        /// Gets or sets the ie.
        /// </summary>
        public virtual string Ie { get; set; }

        /// <summary>
        /// Gets or sets the last modified time.
        /// </summary> 
        public virtual long ModifiedTimeUnixFormat { get; set; }
    }

    /// <summary>
    /// Represents the fluent hibernate mapping configuration of <see cref="ShippingDetails"/>
    /// </summary>
    public class ShippingDetailsMap : ClassMap<ShippingDetails>
    {
        /// <summary>
        /// Every address and tax field is a nullable string with no length or format rule in this
        /// mapping, so whatever value a caller sets is what gets stored.
        /// </summary>
        public ShippingDetailsMap()
        {
            Id(x => x.Id);
            Map(x => x.CompanyName);
            Map(x => x.Address1);
            Map(x => x.Address2);
            Map(x => x.Address3);
            Map(x => x.City);
            Map(x => x.StateCode);
            Map(x => x.StateDescription);
            Map(x => x.CountryCode);
            Map(x => x.Zip);
            // Cnpj and Ie are stored as plain strings, so leading zeros and punctuation are kept
            // exactly as given.
            Map(x => x.Cnpj);
            Map(x => x.Ie);
            // The timestamp is a caller-supplied long; this mapping does not update it when a row
            // changes.
            Map(x => x.ModifiedTimeUnixFormat);
        }
    }
}
