namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// What started a scan.
    /// </summary>
    public enum EScanSource
    {
        None,
        Unknown,
        ADS,
        AMCaaS,
        App,
        FromEventLog,
        Local,
        Manual,
        Remote,
        Schedule,
        User
    }
}
