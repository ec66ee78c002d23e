/*
 * Holds the signed-in account's tokens with two timestamps: one for the record, and
 * RefreshTokenModifiedTime kept apart for the refresh token.
 */
using System;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The tokens of the signed-in user account.
    /// </summary>
    public class MyAccountDetails
    {
        public string IdToken { get; set; }
        public string AccessToken { get; set; }
        public string RefereshToken { get; set; }
        public DateTime ModifiedTime { get; set; }
        public DateTime RefreshTokenModifiedTime { get; set; }
        public bool IsTdAccount { get; set; }
    }
}
