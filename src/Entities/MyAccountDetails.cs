using System;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Use this class to read and write data to the DCF Database by MyAccountDetailsrepository class.
    /// </summary>
    [Serializable]
    public class MyAccountDetails
    {
        /// <summary>
        /// Record id for MyAccountdetails
        /// </summary>
        public virtual int Id { get; protected set; }

        /// <summary>
        /// Access token for the user.
        /// </summary>
        public virtual string AccessToken { get; set; }

        /// <summary>
        /// Id token of the user in MyAccounts.
        /// </summary>
        public virtual string IdToken { get; set; }

        /// <summary>
        /// Modified time in Unix date time
        /// </summary>
        public virtual long ModifiedTimeUnixFormat { get; set; }

        /// <summary>
        /// Refresh token for the user.
        /// </summary>
        public virtual string RefreshToken { get; set; }

        /// <summary>
        /// Access Token is TD Account or not
        /// </summary>
        public virtual bool IsTDAccount { get; set; }

        /// <summary>
        /// Refresh Token updated date
        /// </summary>
        public virtual long RefreshTokenModifiedTime { get; set; }
    }
}
