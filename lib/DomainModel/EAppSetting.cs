/*
 * Names the stored application settings, one member per setting key, with no values or types
 * attached.
 */
namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The names of the stored application settings.
    /// </summary>
    public enum EAppSetting
    {
        /// <summary>
        /// No member has an explicit value, so each one's number is its position; inserting a
        /// member shifts the numbers of all later ones.
        /// </summary>
        CURR_SCAN_ID,
        DeploymentEncryptionKey,
        DownloadNewUpdates,
        EnableAutomaticUpdates,
        EnablePushNotification,
        EncryptDecryptKey,
        IsFirstServiceStartMspCompleted,
        IsUIConnected,
        IsUpgradeServiceStartMspCompleted,
        MessageCenterDateRange,
        PreferredLanguage,
        ProtectedServiceTag,
        SALanguage,
        SDDKey,
        SYSTEM_REBOOT,
        ScanForPendingUpdates,
        SigKey,
        SubClientType
    }
}
