using System.Collections.Generic;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// What changed in the warranties of the device.
    /// </summary>
    public class WarrantyChangeDetails
    {
        public bool IsExclusiveEntitlementChanged { get; set; }
        public List<WarrantyDetails> NewWarrantyList { get; set; }
        public WarrantyDetails NewWarranty { get; set; }
        public string ExistingWarrantyStatus { get; set; }
    }
}
