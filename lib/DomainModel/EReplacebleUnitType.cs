namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// Who may replace the unit an alert recommends replacing.
    /// </summary>
    public enum EReplacebleUnitType
    {
        None,
        CustomerReplaceable,
        FieldReplaceable
    }
}
