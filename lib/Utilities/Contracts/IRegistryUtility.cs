namespace Torritix.DordeTor.Client.Utilities.Contracts
{
    /// <summary>
    /// Values the installer leaves for the service.
    /// </summary>
    public interface IRegistryUtility
    {
        /// <summary>
        /// With false: whether this is the first service start after install. With true: whether
        /// it is the first start after a repair install.
        /// </summary>
        bool IsFirstServiceStart(bool isRepair);

        /// <summary>
        /// Whether the installation was an upgrade.
        /// </summary>
        bool IsUpgrade();

        /// <summary>
        /// The named value as text, or defaultValue when it is missing.
        /// </summary>
        string GetPropertyValue(string name, string defaultValue);
    }
}
