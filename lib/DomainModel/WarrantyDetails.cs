/*
 * Holds one warranty's data as settable properties with no logic; WarrantyChangeDetails carries
 * these in NewWarranty and NewWarrantyList, and ValidationUtility reads IsElevated and ExpiryDate.
 */
using System;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// One warranty of the device.
    /// </summary>
    public class WarrantyDetails
    {
        public string DisplayName { get; set; }
        public DateTime StartDate { get; set; }
        /// <summary>
        /// ValidationUtility treats the warranty as unexpired while this value is at or after local
        /// DateTime.Now.
        /// </summary>
        public DateTime ExpiryDate { get; set; }
        public string ServiceLevelCode { get; set; }
        public EWarrantyStatus Status { get; set; }
        public bool SubscriptionEnabled { get; set; }
        public string BUId { get; set; }
        public string StatusCode { get; set; }
        public bool IsElevated { get; set; }
        public string RegionId { get; set; }
        public string StatusDescription { get; set; }
        public DateTime ModifiedDate { get; set; }
        public DateTime LastUpdatedDate { get; set; }
    }
}
