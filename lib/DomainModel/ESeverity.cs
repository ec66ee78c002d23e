namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// How severe an alert is.
    /// </summary>
    public enum ESeverity
    {
        None,
        Low,
        Medium,
        High,
        Critical
    }
}
