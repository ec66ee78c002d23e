/*
 * Holds the state of an antivirus subscription. It carries product and suite names with their
 * localized forms, status, expiry, trial and registration flags, and locale and release data.
 */
namespace Torritix.DordeTor.Client.DomainModel.TorritixPrivacyProtect
{
    /// <summary>
    /// The state of the McAfee subscription on the device.
    /// </summary>
    public class McAfeeSubscriptionModel
    {
        public string ProductStatus { get; set; }
        public string Affid { get; set; }
        /// <summary>
        /// Expiry days and expired-since are strings, while IsExpired is a separate bool; this
        /// class derives neither from the other.
        /// </summary>
        public string ProductExpiryDays { get; set; }
        public string ExpiredSince { get; set; }
        public bool IsExpired { get; set; }
        public string ProductRegistrationStatus { get; set; }
        public bool IsTrialVersion { get; set; }
        public string ProductSuitName { get; set; }
        public string SignatureStatus { get; set; }
        public string ProductName { get; set; }
        public string ProductType { get; set; }
        public string LCID { get; set; }
        public string LocalizedProductName { get; set; }
        public string LocalizedProductSuitName { get; set; }
        public string Culture { get; set; }
        public string PackageId { get; set; }
        public string Rcode { get; set; }
        public string ReleaseVersion { get; set; }
    }
}
