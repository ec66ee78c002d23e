/*
 * A support case; its creation, update and close dates are strings, not DateTime values.
 */
namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// A support case opened for the device.
    /// </summary>
    public class CaseDetails
    {
        public string CaseId { get; set; }
        /// <summary>
        /// CopyTo fills this enum from a string naming a member, trying exact case first.
        /// </summary>
        public EServiceRequestType ServiceRequestType { get; set; }
        public string CreatedOn { get; set; }
        public string LastUpdatedOn { get; set; }
        public string ClosedOn { get; set; }
        public string Status { get; set; }
        public bool IsClosedByUser { get; set; }
    }
}
