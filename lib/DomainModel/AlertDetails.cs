/*
 * Plain data for one alert. The recommendation starts as an empty object, while the blue-screen
 * details stay null until set.
 */
namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// One alert raised on the device, with its recommendation and state.
    /// </summary>
    public class AlertDetails
    {
        public string BatchId { get; set; }
        public string EventId { get; set; }
        /// <summary>
        /// CopyTo writes enum values such as this one as their names into string properties of the
        /// same name.
        /// </summary>
        public EEventSource EventSource { get; set; }
        public string TrapId { get; set; }
        public AlertRecommendations AlertRecommendations { get; set; } = new AlertRecommendations();
        public ESeverity Severity { get; set; }
        public string AlertMessage { get; set; }
        public long AlertTimeStamp { get; set; }
        public string Commodity { get; set; }
        public string EPpid { get; set; }
        public string EpsaValidationCode { get; set; }
        /// <summary>
        /// Nullable so an unknown answer differs from false; CopyTo skips a null here when the
        /// target property is a plain bool, leaving that target unchanged.
        /// </summary>
        public bool? RequestTechnician { get; set; }
        public EAlertStatus AlertStatus { get; set; }
        public string FusId { get; set; }
        public string CaseId { get; set; }
        public string DiagFilePath { get; set; }
        public long LastAlertSentTimestamp { get; set; }
        public string AutoCaseType { get; set; }
        public bool? ShowSkip { get; set; }
        public BsodAlertDetails BsodAlertDetails { get; set; }
        public long ModifiedTime { get; set; }
        public long Id { get; set; }
    }
}
