using System;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// Sales and shipping facts of the device as an asset.
    /// </summary>
    public class AssetDetails
    {
        public string CompanyNumber { get; set; }
        public string LocalChannel { get; set; }
        public string ProductLOB { get; set; }
        public DateTime ShippedDate { get; set; }
        public string ProductLineDescription { get; set; }
        public RetailInfo RetailInfo { get; set; }
    }
}
