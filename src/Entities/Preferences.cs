using FluentNHibernate.Mapping;
using System;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Class to represent the preferences details.
    /// </summary>
    [Serializable]
    public class Preferences
    {
        /// <summary>
        /// Preferences key.
        /// </summary>
        public virtual string Key { get; set; }

        /// <summary>
        /// Preferences value.
        /// </summary>
        public virtual string Value { get; set; }

    }

    /// <summary>
    /// Represents the fluent hibernate mapping configuration of <see cref="Preferences"/>
    /// </summary>
    public class PreferencesMap : ClassMap<Preferences>
    {
        /// <summary>
        /// Preferences has no surrogate ID; the Key string is the primary key.
        /// </summary>
        public PreferencesMap()
        {
            // Assigned means NHibernate never generates the key, so the caller must set Key before
            // saving, and saving a second row with an existing Key collides with the stored one.
            Id(x => x.Key).GeneratedBy.Assigned();
            Map(x => x.Value);
        }
    }
}
