using System;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Use this class to track the McAfee product subscription status.
    /// </summary>
    [Serializable]
    public class McAfeeSubscription
    {
        /// <summary>
        /// Id of the McAfeeSubscription object.
        /// </summary>
        public virtual int Id { get; set; }

        /// <summary>
        /// Product suit name
        /// </summary>
        public virtual string ProductSuitName { get; set; }

        /// <summary>
        /// Product subscription status
        /// </summary>
        public virtual string ProductStatus { get; set; }

        /// <summary>
        /// Product expiry days
        /// </summary>
        public virtual string ProductExpiryDays { get; set; }

        /// <summary>
        /// Is the product registration a trial
        /// </summary>
        public virtual bool IsTrialVersion { get; set; }

        /// <summary>
        /// Product subscription expired status
        /// </summary>
        public virtual bool IsExpired { get; set; }

        /// <summary>
        /// Product expiry subscription datetime
        /// </summary>
        public virtual string ExpiredSince { get; set; }

        /// <summary>
        /// Product Affid
        /// </summary>
        public virtual string Affid { get; set; }

        /// <summary>
        /// Product subscription registration status
        /// </summary>
        public virtual string ProductRegistrationStatus { get; set; }

        /// <summary>
        /// Localized product suit name
        /// </summary>
        public virtual string LocalizedProductSuitName { get; set; }

        /// <summary>
        /// Product name
        /// </summary>
        public virtual string ProductName { get; set; }

        /// <summary>
        /// Localized product name
        /// </summary>
        public virtual string LocalizedProductName { get; set; }

        /// <summary>
        /// Product LCID
        /// </summary>
        public virtual string LCID { get; set; }

        /// <summary>
        /// Product Culture
        /// </summary>
        public virtual string Culture { get; set; }

        /// <summary>
        /// Product release
        /// </summary>
        public virtual string ReleaseVersion { get; set; }

        /// <summary>
        /// Product package id
        /// </summary>
        public virtual string PackageId { get; set; }

        /// <summary>
        /// Product RCode
        /// </summary>
        public virtual string Rcode { get; set; }

        /// <summary>
        /// Signature status
        /// </summary>
        public virtual string SignatureStatus { get; set; }

        /// <summary>
        /// Product type
        /// </summary>
        public virtual string ProductType { get; set; }

        /// <summary>
        /// Product subscription last modified timestamp in Unix.
        /// </summary>
        public virtual long ModifiedDate { get; set; }
    }
}
