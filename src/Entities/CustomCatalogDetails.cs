using System;
using FluentNHibernate.Mapping;
namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// This entity class is used to store the details of the Custom DAMM Catalog 
    /// downloaded and stored in the central data store
    /// </summary>
    [Serializable]

    public class CustomCatalogDetails
    {
        #region Properties
        public virtual long Id { get; set; }
        public virtual bool DCRMEnabled { get; set; }
        public virtual string CatalogID { get; set; }
        public virtual string CatalogRevision { get; set; }
        #endregion

    }

    public class CustomCatalogDetailsMap : ClassMap<CustomCatalogDetails>
    {
        public CustomCatalogDetailsMap()
        {
            // The key defaults to 1, which keeps this as a single-row table whose one record is
            // read and overwritten in place.
            Id(x => x.Id).Default(1);
            Map(x => x.DCRMEnabled);
            Map(x => x.CatalogID);
            Map(x => x.CatalogRevision);
        }
    }
}
