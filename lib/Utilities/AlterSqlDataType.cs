namespace Torritix.DordeTor.Client.Utilities
{
    /// <summary>
    /// SQLite column type of a column added by CommonUtility.GenerateAlterSqlQuery.
    /// </summary>
    public enum AlterSqlDataType
    {
        Integer,
        Text
    }
}
