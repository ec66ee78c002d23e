/*
 * A customer contact with its shipping address and contact type.
 */
namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// A contact person of the customer.
    /// </summary>
    public class CustomerContact
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string AltrenateEmail { get; set; }
        public string PrimaryNumber { get; set; }
        public string AltrenatePhoneNumber { get; set; }
        public string PreferedContactMethod { get; set; }
        public string PreferedContactTimeFrame { get; set; }
        /// <summary>
        /// CopyTo copies this reference as it is, so source and target then share one Address
        /// object.
        /// </summary>
        public Address ShippingAddress { get; set; }
        /// <summary>
        /// Copied to a string property as the member's name.
        /// </summary>
        public EContactType ContactType { get; set; }
        public string CompanyName { get; set; }
    }
}
