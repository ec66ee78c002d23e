namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The state of an alert recommendation.
    /// </summary>
    public enum ERecommendationStatus
    {
        Undefined,
        APPLICABLE,
        Automatic,
        Completed,
        Denied,
        NoAction,
        NotApplicable
    }
}
