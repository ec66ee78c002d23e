using Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities;
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// This class contains the mappings for MyAccountDetails
    /// </summary>
    public class MyAccountDetailsMap : ClassMap<MyAccountDetails>
    {
        /// <summary>
        /// Describes the database mappings for MyAccountDetails class.
        /// </summary>
        public MyAccountDetailsMap()
        {
            // The protected setter on Id means NHibernate assigns the key and callers cannot set
            // it themselves.
            Id(x => x.Id);
            Map(x => x.AccessToken);
            Map(x => x.ModifiedTimeUnixFormat);
            Map(x => x.RefreshToken);
            Map(x => x.IdToken);
            Map(x => x.IsTDAccount);
            Map(x => x.RefreshTokenModifiedTime);
        }
    }
}
