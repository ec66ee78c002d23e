/*
 * Holds the service and replaceable-unit choice of a recommendation, along with its code and
 * message.
 */
namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The service recommendation that belongs to an alert.
    /// </summary>
    public class AlertRecommendations
    {
        public EAlertServiceType ServiceType { get; set; }
        /// <summary>
        /// Same enum type as ServiceType, so the two can hold different members of it.
        /// </summary>
        public EAlertServiceType RecommendedServiceType { get; set; }
        public EReplacebleUnitType ReplacebleUnit { get; set; }
        public ERecommendationStatus RecommendationStatus { get; set; }
        public string ODEDiagnosticId { get; set; }
        public string RecommendationId { get; set; }
        public string RecommendationCode { get; set; }
        public string RecommendationMessage { get; set; }
    }
}
