// Stands in for the installer's Windows registry key: the values come from standins.json beside the program.
using Torritix.DordeTor.Client.Utilities.Contracts;

namespace Torritix.DordeTor.Client.Utilities
{
    /// <summary>
    /// Answers the installer questions from standins.json (read on every call). Names read:
    /// IsFirstServiceStart, IsRepairInstall, IsUpgrade, and any name given to GetPropertyValue.
    /// A missing file or value gives false, or the given default.
    /// </summary>
    public class RegistryUtility : IRegistryUtility
    {
        public RegistryUtility()
        {
        }

        /// <summary>
        /// "IsFirstServiceStart" for false, "IsRepairInstall" for true.
        /// </summary>
        public bool IsFirstServiceStart(bool isRepair)
        {
            return StandInsFile.GetBool(isRepair ? "IsRepairInstall" : "IsFirstServiceStart");
        }

        public bool IsUpgrade()
        {
            return StandInsFile.GetBool("IsUpgrade");
        }

        public string GetPropertyValue(string name, string defaultValue)
        {
            return StandInsFile.GetString(name) ?? defaultValue;
        }
    }
}
