/*
 * Points NHibernate at Microsoft.Data.Sqlite. The provider is loaded by reflection from the names
 * given to the base constructor, so that assembly must be resolvable when the driver is built.
 */
using NHibernate.Driver;

namespace Torritix.DordeTor.Client.DataStore
{
    /// <summary>
    /// NHibernate driver for SQLite through Microsoft.Data.Sqlite, with named parameters prefixed by @.
    /// </summary>
    public class SqliteDriver : ReflectionBasedDriver
    {
        public SqliteDriver()
            : base("Microsoft.Data.Sqlite", "Microsoft.Data.Sqlite", "Microsoft.Data.Sqlite.SqliteConnection", "Microsoft.Data.Sqlite.SqliteCommand")
        {
        }

        public override bool UseNamedPrefixInSql => true;

        public override bool UseNamedPrefixInParameter => true;

        public override string NamedPrefix => "@";

        /// <summary>
        /// NHibernate keeps at most one data reader open per connection.
        /// </summary>
        public override bool SupportsMultipleOpenReaders => false;
    }
}
