namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The state of a driver install.
    /// </summary>
    public enum EDriverInstallationStatus
    {
        NotStarted,
        Success,
        Installed,
        DownloadFailed,
        InstallationSkippedBiosPwdSet
    }
}
