/*
 * Records the installed product's version, build, project type and install time, along with the
 * folders it uses, held as plain string paths.
 */
using System;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// Version, project type and folders of the product installation.
    /// </summary>
    public class InstallDetails
    {
        public string Version { get; set; }
        public EProjectType ProjectType { get; set; }
        public string InstallDir { get; set; }
        public string InstallBinDir { get; set; }
        /// <summary>
        /// Each ProgramData path is held separately, so this class derives none of them from
        /// ProgramDataDir.
        /// </summary>
        public string ProgramDataDir { get; set; }
        public string ProgramDataSREDir { get; set; }
        public string ProgramDataDDVDir { get; set; }
        public string ProgramDataBDBDir { get; set; }
        public string ProgramDataSARemidiationDir { get; set; }
        public string ProgramDataOSRecoveryToolDir { get; set; }
        public string Build { get; set; }
        public string UpgradedFrom { get; set; }
        public DateTime InstallDateTime { get; set; }
    }
}
