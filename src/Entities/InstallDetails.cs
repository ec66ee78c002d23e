/*
 * Holds one record of install and upgrade information for the product: timestamps, versions,
 * project type, build and the directories it uses, persisted through InstallDetailsMap.
 */
using System;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Use this class to Store the Id and datetime of the product.
    /// </summary>
    [Serializable]
    public class InstallDetails
    {
        /// <summary>
        /// The setter is protected, so only NHibernate (which maps this as the identifier) or a
        /// subclass can assign Id; every member is virtual so that NHibernate can build proxies of
        /// this type.
        /// </summary>
        public virtual int Id { get; protected set; }

        public virtual long InstallDateTime { get; set; }

        public virtual long UpgradeDateTime { get; set; }

        public virtual string Version { get; set; }

        public virtual string UpgradedFrom { get; set; }

        public virtual string ProjectType { get; set; }

        public virtual string InstallDir { get; set; }

        public virtual string InstallBinDir { get; set; }

        public virtual string ProgramDataDir { get; set; }

        public virtual string ProgramDataSREDir { get; set; }

        public virtual string ProgramDataDDVDir { get; set; }

        public virtual string ProgramDataBDBDir { get; set; }

        public virtual string ProgramDataSARemidiationDir { get; set; }

        public virtual string ProgramDataOSRecoveryToolDir { get; set; }

        public virtual string Build { get; set; }
    }
}
