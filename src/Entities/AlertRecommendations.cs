/*
 * Holds one serializable recommendation tied to an alert: its identifiers, code, status, message,
 * service types and replaceable unit, plus when it was made.
 */
using System;
using Torritix.DordeTor.Client.DomainModel;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    [Serializable]
    public class AlertRecommendations
    {
        #region Properties

        /// <summary>
        /// The protected setter means only this class or a subclass can assign the Id.
        /// </summary>
        public virtual long Id { get; protected set; }

        /// <summary>
        /// Back-reference to the owning alert, which links here through its AlertRecommendations
        /// property.
        /// </summary>
        public virtual AlertDetails AlertDetails { get; set; }

        public virtual string RecommendationId { get; set; }

        public virtual string ODEDiagnosticId { get; set; }

        public virtual string RecommendationCode { get; set; }

        public virtual ERecommendationStatus RecommendationStatus { get; set; }

        public virtual string RecommendationMessage { get; set; }

        public virtual EAlertServiceType ServiceType { get; set; }

        public virtual EReplacebleUnitType ReplacebleUnit { get; set; }

        public virtual EAlertServiceType RecommendedServiceType { get; set; }

        public virtual long RecommendationDateTime { get; set; }

        #endregion

        #region Constructor

        public AlertRecommendations()
        {
        }

        #endregion
    }
}
