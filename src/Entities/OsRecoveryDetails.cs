using FluentNHibernate.Mapping;
using System;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Represents Operating System Recovery details like whether the OS recovery is installed or not, OS recovery files size.
    /// </summary>
    [Serializable]
    public class OsRecoveryDetails
    {
        /// <summary>
        /// Gets the ID.
        /// </summary>
        public virtual long ID { get; protected set; }

        /// <summary>
        /// Gets or sets the need install.
        /// </summary>
        public virtual bool NeedInstall { get; set; }

        /// <summary>
        /// Gets or sets the install status.
        /// </summary>
        public virtual string SetUpStatus { get; set; }

        /// <summary>
        /// Gets or sets the Is Instant Restore Enabled.
        /// </summary>
        public virtual bool IsInstantRestoreEnabled { get; set; }

        /// <summary>
        /// Gets or sets the minimum space.
        /// </summary>
        public virtual string MinimumSpace { get; set; }

        /// <summary>
        /// Gets or sets the maximum space.
        /// </summary>
        public virtual string MaximumSpace { get; set; }

        /// <summary>
        /// Gets or sets the recommended space.
        /// </summary>
        public virtual string RecommendedSpace { get; set; }

        /// <summary>
        /// Gets or sets the used space.
        /// </summary>
        public virtual string UsedSpace { get; set; }

        /// <summary>
        /// Gets or sets the user opted space.
        /// </summary>
        public virtual string UserOptedSpace { get; set; }

        /// <summary>
        /// Gets or sets the back up exists.
        /// </summary>
        public virtual bool BackUpExists { get; set; }

        /// <summary>
        /// Gets or sets the modified time.
        /// </summary>
        public virtual long ModifiedTime { get; set; }
    }

    /// <summary>
    /// Represents the fluent hibernate mapping configuration of <see cref="OsRecoveryDetails"/>
    /// </summary>
    public class OsRecoveryDetailsMap : ClassMap<OsRecoveryDetails>
    {
        /// <summary>
        /// Every property is virtual and the ID setter is protected so NHibernate can build proxies
        /// and assign the key itself; callers never set ID, and a new row gets it only when the
        /// session saves it.
        /// </summary>
        public OsRecoveryDetailsMap()
        {
            Id(x => x.ID);
            // Each Map line adds one column named after the property; renaming a property renames
            // the column, so existing stored rows would no longer line up without a schema change.
            Map(x => x.NeedInstall);
            Map(x => x.SetUpStatus);
            Map(x => x.IsInstantRestoreEnabled);
            // The space values are mapped as strings, so the database stores them as text and
            // never checks that they are numbers or in any particular unit.
            Map(x => x.MinimumSpace);
            Map(x => x.MaximumSpace);
            Map(x => x.RecommendedSpace);
            Map(x => x.UsedSpace);
            Map(x => x.UserOptedSpace);
            Map(x => x.BackUpExists);
            // ModifiedTime is a plain long; nothing in this mapping stamps it, so it keeps
            // whatever value the caller last set, and 0 if it was never set.
            Map(x => x.ModifiedTime);
        }
    }
}
