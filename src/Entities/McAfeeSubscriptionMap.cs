/*
 * Maps every property of McAfeeSubscription to a column, with Id as the key. The entity stands
 * alone, with no references to other tables, and holds the status, expiry, localisation and
 * modified-time fields for one subscribed product.
 */
using Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities;
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Map class to do the database mapping for McAfeeSubscription.
    /// </summary>
    public class McAfeeSubscriptionMap : ClassMap<McAfeeSubscription>
    {
        /// <summary>
        /// Maps the database tables for McAfee subscription status.
        /// </summary>
        public McAfeeSubscriptionMap()
        {
            // The Map calls follow a different order than the entity declares its properties;
            // NHibernate binds each one by property name, not by position.
            Id(x => x.Id);
            Map(x => x.ProductSuitName);
            Map(x => x.ProductStatus);
            Map(x => x.ProductExpiryDays);
            Map(x => x.IsTrialVersion);
            Map(x => x.IsExpired);
            Map(x => x.Affid);
            Map(x => x.ExpiredSince);
            Map(x => x.ProductRegistrationStatus);
            Map(x => x.Rcode);
            Map(x => x.ReleaseVersion);
            Map(x => x.PackageId);
            Map(x => x.LocalizedProductName);
            Map(x => x.LocalizedProductSuitName);
            Map(x => x.Culture);
            Map(x => x.LCID);
            Map(x => x.ProductName);
            Map(x => x.SignatureStatus);
            Map(x => x.ProductType);
            Map(x => x.ModifiedDate);
        }
    }
}
