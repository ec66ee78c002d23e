using FluentNHibernate.Mapping;
using System;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Class to represent the site config settings.
    /// </summary>
    [Serializable]
    public class SiteConfigSettings
    {
        /// <summary>
        /// SiteConfig key.
        /// </summary>
        public virtual string Key { get; set; }

        /// <summary>
        /// SiteConfig value.
        /// </summary>
        public virtual string Value { get; set; }
    }
    /// <summary>
    /// Represents the fluent hibernate mapping configuration of <see cref="SiteConfigSettings"/>
    /// </summary>
    public class SiteConfigSettingsMap : ClassMap<SiteConfigSettings>
    {
        /// <summary>
        /// Represents the fluent hibernate mapping configuration of <see cref="SiteConfigSettings"/>
        /// </summary>
        public SiteConfigSettingsMap()
        {
            // Key is assigned by the caller and is the whole identity, so there can be one value
            // per setting name, and the caller must set Key before saving.
            Id(x => x.Key).GeneratedBy.Assigned();
            // Value is stored as a string; any typed setting is converted to and from text outside
            // this mapping.
            Map(x => x.Value);
        }
    }
}
