/*
 * Lists the states an alert can be in. The members use mixed casing, so any code that matches them
 * by name must use the exact spelling.
 */
namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The processing state of an alert.
    /// </summary>
    public enum EAlertStatus
    {
        /// <summary>
        /// As the first member, this is value 0 and the default for an unassigned field.
        /// </summary>
        None,
        CaseCreated,
        DIAGNOSTIC_INITIATED,
        Pending,
        PrebootPrescanAlreadyExists,
        ProactiveAlertReceived,
        Processed,
        RESMASKED,
        RESUNMASKED,
        ReCheck,
        RecommendationAvailable,
        ResolutionStarted,
        Skipped,
        SkippedSuccess,
        SubmittedForRemediation,
        Suppressed
    }
}
