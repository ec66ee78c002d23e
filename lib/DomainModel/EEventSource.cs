namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// Where an alert came from.
    /// </summary>
    public enum EEventSource
    {
        Preboot,
        SARemediation,
        WebExt
    }
}
