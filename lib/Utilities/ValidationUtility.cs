using System;
using Torritix.DordeTor.Client.DomainModel;

namespace Torritix.DordeTor.Client.Utilities
{
    /// <summary>
    /// Rules applied to warranty data.
    /// </summary>
    public static class ValidationUtility
    {
        /// <summary>
        /// True when the account is elevated and the warranty has not expired yet (ExpiryDate is
        /// now or later).
        /// </summary>
        public static bool IsElevatedAccountWithValidWarranty(WarrantyDetails warranty)
        {
            return warranty != null && warranty.IsElevated && warranty.ExpiryDate >= DateTime.Now;
        }
    }
}
