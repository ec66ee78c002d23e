namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// Retail tagging of the device.
    /// </summary>
    public class RetailInfo
    {
        public bool RetailTag { get; set; }
        public bool RetailTagRegistration { get; set; }
    }
}
