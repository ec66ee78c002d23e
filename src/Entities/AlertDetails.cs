/*
 * Holds one alert as a serializable record: where it came from, its severity, message and status,
 * its timestamps, case and batch identifiers, and a link to one AlertRecommendations record. Every
 * member is virtual, so a subclass can override any property.
 */
using System;
using Torritix.DordeTor.Client.DomainModel;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    [Serializable]
    public class AlertDetails
    {
        #region Properties

        /// <summary>
        /// The protected setter means only this class or a subclass can assign the Id; other code
        /// can only read it.
        /// </summary>
        public virtual long Id { get; protected set; }

        public virtual string DiagFilePath { get; set; }

        public virtual string EventId { get; set; }

        public virtual string TrapId { get; set; }

        public virtual EEventSource EventSource { get; set; }

        public virtual ESeverity Severity { get; set; }

        public virtual string AlertMessage { get; set; }

        public virtual long AlertTimeStamp { get; set; }

        public virtual string Commodity { get; set; }

        public virtual string EPpid { get; set; }

        public virtual string EpsaValidationCode { get; set; }

        public virtual bool IsEnqueued { get; set; }

        public virtual EAlertStatus AlertStatus { get; set; }

        /// <summary>
        /// Nullable, so an unset value stays null instead of defaulting to false.
        /// </summary>
        public virtual bool? RequestTechnician { get; set; }

        public virtual string CaseId { get; set; }

        public virtual long LastAlertSentTimestamp { get; set; }

        public virtual string AutoCaseType { get; set; }

        public virtual bool? ShowSkip { get; set; }

        public virtual string BatchId { get; set; }

        public virtual string FusId { get; set; }

        /// <summary>
        /// The linked record points back here through its own AlertDetails property, so the two
        /// reference each other.
        /// </summary>
        public virtual AlertRecommendations AlertRecommendations { get; set; }

        public virtual long ModifiedTime { get; set; }

        #endregion

        #region Constructor

        public AlertDetails()
        {
        }

        #endregion
    }
}
