/*
 * Maps all fifteen properties of InstallDetails, with Id as the key and the rest as plain columns;
 * it has no references to other tables.
 */
using Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities;
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Use this class to read and write product details to the InstallDetails table
    /// </summary>
    public class InstallDetailsMap : ClassMap<InstallDetails>
    {
        public InstallDetailsMap()
        {
            // Id has a protected setter on the entity, so NHibernate sets it through this mapping
            // when it loads or saves a row.
            Id(x => x.Id);
            Map(x => x.InstallDateTime);
            Map(x => x.UpgradeDateTime);
            Map(x => x.Version);
            Map(x => x.UpgradedFrom);
            Map(x => x.ProjectType);
            Map(x => x.InstallDir);
            Map(x => x.InstallBinDir);
            Map(x => x.ProgramDataDir);
            Map(x => x.ProgramDataSREDir);
            Map(x => x.ProgramDataDDVDir);
            Map(x => x.ProgramDataBDBDir);
            Map(x => x.ProgramDataSARemidiationDir);
            Map(x => x.ProgramDataOSRecoveryToolDir);
            Map(x => x.Build);
        }
    }
}
