namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The names of the stored preferences.
    /// </summary>
    public enum EPreference
    {
        IdentificationInformation
    }
}
