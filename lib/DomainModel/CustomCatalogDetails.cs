namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The custom driver catalog the device is set to use.
    /// </summary>
    public class CustomCatalogDetails
    {
        public bool DCRMEnabled { get; set; }
        public string CatalogID { get; set; }
        public string CatalogRevision { get; set; }
    }
}
