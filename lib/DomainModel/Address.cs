namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// A postal address of a customer contact, used as the shipping address.
    /// </summary>
    public class Address
    {
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string AddressLine3 { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string StateCode { get; set; }
        public string StateDecsription { get; set; }
        public string ZipOrPostalCode { get; set; }
        public string Cnpj { get; set; }
        public string Ie { get; set; }
        public string TimeZone { get; set; }
    }
}
