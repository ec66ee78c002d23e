using System;
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// This entity class is a mapping to the table where the deployment settings are stored 
    /// </summary>
    [Serializable]
    public class DeploymentSettings
    {
        #region Properties
        public virtual string Key { get; set; }
        public virtual string Value { get; set; }
        public virtual bool IsEncrypted { get; set; }
        public virtual long ModifiedTime { get; set; }
        #endregion
    }
    public class DeploymentSettingsMap : ClassMap<DeploymentSettings>
    {

        #region Constructors
        public DeploymentSettingsMap()
        {
            // The key is assigned by the caller rather than generated, so saving a new setting
            // needs Key set first and a duplicate key collides with the existing row.
            this.Id(x => x.Key).GeneratedBy.Assigned();
            this.Map(x => x.Value);
            this.Map(x => x.IsEncrypted);
            this.Map(x => x.ModifiedTime);
        }
        #endregion
    }
}
