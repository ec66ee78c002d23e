namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The names of the stored site configuration settings.
    /// </summary>
    public enum ESiteConfigSettings
    {
        DeviceRegistrationStatus,
        IS_ACTIVE
    }
}
