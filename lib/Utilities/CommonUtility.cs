using System;

namespace Torritix.DordeTor.Client.Utilities
{
    /// <summary>
    /// SQL text for schema upgrades of the SQLite store.
    /// </summary>
    public static class CommonUtility
    {
        /// <summary>
        /// Add gives "ALTER TABLE t ADD COLUMN c INTEGER|TEXT"; Drop gives
        /// "ALTER TABLE t DROP COLUMN c" (SQLite takes no type there, so dataType is ignored).
        /// </summary>
        public static string GenerateAlterSqlQuery(string tableName, string columnName, AlterSqlCommandType commandType, AlterSqlDataType dataType)
        {
            return commandType switch
            {
                AlterSqlCommandType.Add => $"ALTER TABLE {tableName} ADD COLUMN {columnName} {ToSqlType(dataType)}",
                AlterSqlCommandType.Drop => $"ALTER TABLE {tableName} DROP COLUMN {columnName}",
                _ => throw new ArgumentOutOfRangeException(nameof(commandType), commandType, "Unknown ALTER command.")
            };
        }

        private static string ToSqlType(AlterSqlDataType dataType)
        {
            return dataType switch
            {
                AlterSqlDataType.Integer => "INTEGER",
                AlterSqlDataType.Text => "TEXT",
                _ => throw new ArgumentOutOfRangeException(nameof(dataType), dataType, "Unknown column type.")
            };
        }
    }
}
