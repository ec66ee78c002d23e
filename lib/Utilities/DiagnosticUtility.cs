using System.Collections.Generic;
using System.Linq;
using Torritix.DordeTor.Client.DomainModel;

namespace Torritix.DordeTor.Client.Utilities
{
    /// <summary>
    /// Hardware status derived from hardware alerts.
    /// </summary>
    public static class DiagnosticUtility
    {
        /// <summary>
        /// Warning when any alert names a commodity (non-blank text); Healthy for null, empty or
        /// only blank input.
        /// </summary>
        public static EHardwareStatus GetHardwareStatus(IEnumerable<string> commodities)
        {
            return commodities != null && commodities.Any(commodity => !string.IsNullOrWhiteSpace(commodity))
                ? EHardwareStatus.Warning
                : EHardwareStatus.Healthy;
        }
    }
}
